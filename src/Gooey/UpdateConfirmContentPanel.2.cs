/*
 * Tells the user an update is required and offers Cancel and Update. Update moves on through
 * OnContinue and Cancel raises the Cancel event. The panel supplies its own help link, which
 * DawnPanel passes to the status bar when the panel is shown.
 */
using System;
using System.Collections.Generic;

namespace Dawn.Gooey
{
    public class UpdateConfirmContentPanel : ContentPanel
    {
        public override string AnalyticsWaterfallStep { get { return "upgrade_welcome"; } }
        public override string AnalyticsProgressionType { get { return "auto"; } }
        public event EventHandler Cancel;
        public override string HelpCenterUri { get { return "https://support.vendor.example/368436820641415/"; } }

        public UpdateConfirmContentPanel()
        {
            Children.Add(new TitleTextBlock(fb.t("Update Required", "Title text on the 'you must update Oculus software and drivers to continue' screen.", null)));
            Children.Add(new BodyTextBlock(fb.t("Please update your Oculus software so that you can experience VR. If you cancel, you won’t be able to use Oculus.", "Body text on the 'you must update Oculus software and drivers to continue' screen.", null)));
        }

        public override List<SleekTextButton> GetButtons()
        {
            var cancel = new SleekTextButton { Text = L10n.Cancel, IsPrimary = false };
            cancel.Click += (sender, args) => OnCancel();

            var button = new SleekTextButton { Text = OrphanStrings.Buttons.Update };
            button.Click += (sender, args) => OnContinue();
            return new List<SleekTextButton> { cancel, button };
        }

        /// <summary>
        /// As on the repair screen, a missing subscriber means the cancel click has no effect.
        /// </summary>
        protected virtual void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }
    }
}
