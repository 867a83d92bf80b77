/*
 * Shows the last confirmation before a repair reinstall, with Cancel and Repair buttons. Repair
 * proceeds through the inherited OnContinue. Cancel raises this class's own Cancel event, which
 * the host must handle separately because Cancel sends no other signal.
 */
using System.Collections.Generic;
using System.Windows;

namespace Dawn.Gooey {
	public class RepairConfirmContentPanel : ContentPanel {
		/// <summary>
		/// With no subscriber, a Cancel click does nothing in this class.
		/// </summary>
		public event System.EventHandler Cancel;

		public override string AnalyticsWaterfallStep => "repair_confirm";
		public override string AnalyticsProgressionType => "auto";

		public RepairConfirmContentPanel() {
			Children.Add(new TitleTextBlock(
				fb.t("Repair Link?", "Title text on the final 'confirm you want to repair (reinstall, preserving data) your existing Link software and drivers' screen.", null)));
			Children.Add(new BodyTextBlock(
				fb.t("Repairing Link will reinstall all of your Link software. Once the install is complete, Link will automatically restart and your VR experiences will remain accessible through your library.", "Body text on the final 'confirm you want to repair (reinstall, preserving data) your existing Link software and drivers' screen.", null)));
		}

		/// <summary>
		/// Cancel is listed before Repair, and only Cancel is explicitly set non-primary; Repair
		/// keeps the button's default.
		/// </summary>
		public override List<SleekTextButton> GetButtons() {
			SleekTextButton cancelButton = new SleekTextButton {
				Text = L10n.Cancel,
				IsPrimary = false
			};
			cancelButton.Click += (sender, args) => {
				OnCancel();
			};

			SleekTextButton repairButton = new SleekTextButton { Text = OrphanStrings.Buttons.Repair };
			repairButton.Click += (sender, args) => {
				OnContinue();
			};

			return new List<SleekTextButton> { cancelButton, repairButton };
		}

		protected virtual void OnCancel() {
			Cancel?.Invoke(this, System.EventArgs.Empty);
		}
	}
}
