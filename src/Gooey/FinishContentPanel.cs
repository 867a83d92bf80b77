/*
 * Completion screen that shows a title and body and offers a single Next button, which raises
 * Continue.
 */
using System.Collections.Generic;

namespace Dawn.Gooey
{
    public class FinishContentPanel : ContentPanel
    {
        public FinishContentPanel()
        {
            Children.Add(new TitleTextBlock(fb.t("Installed",
                ctx:
                "Title text on the 'Oculus software and drivers have been installed' screen.")));
            Children.Add(new BodyTextBlock(fb.t("Next you’ll create an Oculus account and set up your headset.",
                ctx:
                "Body text on the 'Oculus software and drivers have been installed' screen.")));
        }

        /// <summary>
        /// Builds a new button on each call, and the Click handler is attached to that button only.
        /// Clicking it calls OnContinue.
        /// </summary>
        public override List<SleekTextButton> GetButtons()
        {
            var nextButton = new SleekTextButton { Text = L10n.Next };
            nextButton.Click += delegate { OnContinue(); };

            return new List<SleekTextButton>
            {
                nextButton
            };
        }

        /// <summary>
        /// This screen overrides the base help link and reports install_complete as its analytics
        /// step, with a continue progression.
        /// </summary>
        public override string HelpCenterUri => @"https://support.vendor.example/1829158827315721/";
        public override string AnalyticsWaterfallStep => @"install_complete";
        public override string AnalyticsProgressionType => @"continue";
    }
}
