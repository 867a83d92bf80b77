/*
 * Shows the closing screen after a required update. It has a title only and a single Next button
 * that moves on through OnContinue, and it reports itself to analytics as "upgrade_complete" with
 * progression type "continue".
 */
using System.Collections.Generic;

namespace Dawn.Gooey
{
    public class FinishUpdateContentPanel : ContentPanel
    {
        public override string AnalyticsWaterfallStep { get { return "upgrade_complete"; } }
        public override string AnalyticsProgressionType { get { return "continue"; } }

        public FinishUpdateContentPanel()
        {
            Children.Add(new TitleTextBlock(fb.t("Oculus Software Updated", "Title text on the 'Oculus software and drivers have been updated' screen, displayed after a mandatory update has finished.", null)));
        }

        public override List<SleekTextButton> GetButtons()
        {
            var button = new SleekTextButton { Text = L10n.Next };
            button.Click += (sender, args) => OnContinue();
            return new List<SleekTextButton> { button };
        }
    }
}
