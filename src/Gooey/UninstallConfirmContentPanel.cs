/*
 * Uninstall confirmation screen. Cancel raises its own Cancel event, and Uninstall raises
 * Continue. The texts warn that the software, drivers and downloaded apps will be removed.
 */
using System;
using System.Collections.Generic;

namespace Dawn.Gooey
{
    public class UninstallConfirmContentPanel : ContentPanel
    {
        public event EventHandler Cancel;

        public UninstallConfirmContentPanel()
        {
            Children.Add(new TitleTextBlock(fb.t("Uninstall Oculus?",
                ctx:
                "Title text on the 'confirm you want to uninstall Oculus software and drivers' screen."
            )));
            Children.Add(new BodyTextBlock(fb.t("Are you sure you want to uninstall? This will remove all Oculus software and drivers, as well as any apps you’ve downloaded through the Oculus Store.",
                ctx:
                "Body text on the 'Uninstall Oculus?' confirmation screen."
            )));
        }

        /// <summary>
        /// Builds both buttons on each call. Cancel is non-primary and listed before the Uninstall
        /// button.
        /// </summary>
        public override List<SleekTextButton> GetButtons()
        {
            var cancelButton = new SleekTextButton { Text = L10n.Cancel, IsPrimary = false };
            cancelButton.Click += delegate { OnCancel(); };
            var uninstallButton = new SleekTextButton { Text = OrphanStrings.Buttons.Uninstall };
            uninstallButton.Click += delegate { OnContinue(); };

            return new List<SleekTextButton>
            {
                cancelButton, uninstallButton
            };
        }

        /// <summary>
        /// Raises Cancel with empty args; with no subscribers nothing happens.
        /// </summary>
        protected virtual void OnCancel()
        { Cancel?.Invoke(this, EventArgs.Empty); }

        public override string AnalyticsWaterfallStep => @"uninstall_welcome";
        /// <summary>
        /// Reports an auto progression, while most install screens report continue.
        /// </summary>
        public override string AnalyticsProgressionType => @"auto";
    }
}
