/*
 * Asks the user to confirm a repair with Cancel and Repair buttons. Repair advances through the
 * base OnContinue. Cancel raises this class's own Cancel event, so a host must subscribe to it to
 * react to a cancel.
 */
using System;
using System.Collections.Generic;

namespace Dawn.Gooey
{
    public class RepairConfirmContentPanel : ContentPanel
    {
        public override string AnalyticsWaterfallStep { get { return "repair_confirm"; } }
        public override string AnalyticsProgressionType { get { return "auto"; } }
        public event EventHandler Cancel;

        public RepairConfirmContentPanel()
        {
            Children.Add(new TitleTextBlock(fb.t("Repair Oculus?", "Title text on the final 'confirm you want to repair (reinstall, preserving data) your existing Oculus software and drivers' screen.", null)));
            Children.Add(new BodyTextBlock(fb.t("Repairing Oculus will reinstall all of your Oculus software. Once the install is complete, Oculus will automatically restart and your VR experiences will remain accessible through your library.", "Body text on the final 'confirm you want to repair (reinstall, preserving data) your existing Oculus software and drivers' screen.", null)));
        }

        public override List<SleekTextButton> GetButtons()
        {
            var cancel = new SleekTextButton { Text = L10n.Cancel, IsPrimary = false };
            cancel.Click += (sender, args) => OnCancel();

            var button = new SleekTextButton { Text = OrphanStrings.Buttons.Repair };
            button.Click += (sender, args) => OnContinue();
            return new List<SleekTextButton> { cancel, button };
        }

        /// <summary>
        /// Cancel is raised only when something has subscribed; with no handler, a cancel click
        /// does nothing. The method is virtual so subclasses can change what a cancel does.
        /// </summary>
        protected virtual void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }
    }
}
