/*
 * Final uninstall screen: a title and one Exit button that raises Continue for the owner to act
 * on.
 */
using System.Collections.Generic;

namespace Dawn.Gooey
{
    public class UninstallFinishContentPanel : ContentPanel
    {
        public UninstallFinishContentPanel()
        {
            Children.Add(new TitleTextBlock(fb.t("Uninstall Complete",
                ctx:
                "Title text on the 'Oculus software and drivers have been uninstalled' screen, displayed immediately before the application quits."
            )));
        }

        /// <summary>
        /// Builds a new Exit button on each call; its label comes from L10n.Exit.
        /// </summary>
        public override List<SleekTextButton> GetButtons()
        {
            var exitButton = new SleekTextButton { Text = L10n.Exit };
            exitButton.Click += delegate { OnContinue(); };

            return new List<SleekTextButton>
            {
                exitButton
            };
        }

        /// <summary>
        /// Reported as the uninstall_complete step with a continue progression; HelpCenterUri keeps
        /// the base default.
        /// </summary>
        public override string AnalyticsWaterfallStep => @"uninstall_complete";
        public override string AnalyticsProgressionType => @"continue";
    }
}
