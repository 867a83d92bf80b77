/*
 * Shows the mandatory-update prompt: a title and body built in the constructor, plus Cancel and
 * Update buttons that the host fetches through GetButtons. Update goes through the inherited
 * OnContinue, while Cancel raises this class's own Cancel event, so the host must subscribe to
 * Cancel separately to learn that the user refused.
 */
using System.Collections.Generic;
using System.Windows;

namespace Dawn.Gooey {
	public class UpdateConfirmContentPanel : ContentPanel {
		/// <summary>
		/// Raised only by the Cancel button; with no subscriber, clicking Cancel has no effect in
		/// this class.
		/// </summary>
		public event System.EventHandler Cancel;

		public override string AnalyticsWaterfallStep => "upgrade_welcome";
		public override string AnalyticsProgressionType => "auto";

		public override string HelpCenterUri => "https://www.meta.com/help/quest/articles/headsets-and-accessories/oculus-rift-s/install-app-for-link/";

		public UpdateConfirmContentPanel() {
			Children.Add(new TitleTextBlock(
				fb.t("Update Required", "Title text on the 'you must update Link software and drivers to continue' screen.", null)));
			Children.Add(new BodyTextBlock(
				fb.t("Please update your Link software so that you can experience VR. If you cancel, you won’t be able to use Link.", "Body text on the 'you must update Link software and drivers to continue' screen.", null)));
		}

		public override List<SleekTextButton> GetButtons() {
			SleekTextButton cancelButton = new SleekTextButton {
				Text = L10n.Cancel,
				IsPrimary = false
			};
			cancelButton.Click += (sender, args) => {
				OnCancel();
			};

			SleekTextButton updateButton = new SleekTextButton { Text = OrphanStrings.Buttons.Update };
			updateButton.Click += (sender, args) => {
				OnContinue();
			};

			return new List<SleekTextButton> { cancelButton, updateButton };
		}

		protected virtual void OnCancel() {
			Cancel?.Invoke(this, System.EventArgs.Empty);
		}
	}
}
