/*
 * Shows the screen after a finished mandatory update: just a title and one Next button, which
 * hands control back through the inherited OnContinue.
 */
using System.Collections.Generic;
using System.Windows;

namespace Dawn.Gooey {
	public class FinishUpdateContentPanel : ContentPanel {
		public override string AnalyticsWaterfallStep => "upgrade_complete";
		public override string AnalyticsProgressionType => "continue";

		public FinishUpdateContentPanel() {
			Children.Add(new TitleTextBlock(
				fb.t("Link Software Updated", "Title text on the 'Link software and drivers have been updated' screen, displayed after a mandatory update has finished.", null)));
		}

		/// <summary>
		/// Builds a fresh button and handler on each call, so the host gets new instances every
		/// time it asks.
		/// </summary>
		public override List<SleekTextButton> GetButtons() {
			SleekTextButton nextButton = new SleekTextButton { Text = L10n.Next };
			nextButton.Click += (sender, args) => {
				OnContinue();
			};

			return new List<SleekTextButton> { nextButton };
		}
	}
}
