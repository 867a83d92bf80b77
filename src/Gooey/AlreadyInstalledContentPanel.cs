/*
 * Shows the first installer screen when an install already exists and reports the user's pick as
 * an int through the inherited OnChoice. The constructor adds the buttons straight into the
 * panel's own children instead of returning them from GetButtons. The showOnlyRepair flag decides
 * which buttons appear and which one is primary.
 */
using System.Windows;

namespace Dawn.Gooey {
	public class AlreadyInstalledContentPanel : ChoiceContentPanel {
		/// <summary>
		/// Members take the implicit values Cancel 0, Launch 1, Uninstall 2 and Repair 3. These
		/// ints are what OnChoice receives and what DefaultChoice returns, so reordering the
		/// members changes what every handler sees.
		/// </summary>
		public enum AlreadyInstalledChoices {
			Cancel,
			Launch,
			Uninstall,
			Repair
		}

		public override string AnalyticsWaterfallStep => "repair_welcome";
		public override string AnalyticsProgressionType => "auto";
		/// <summary>
		/// Evaluates to 3, the Repair value, whichever buttons showOnlyRepair leaves on screen.
		/// </summary>
		public override int DefaultChoice => (int)AlreadyInstalledChoices.Repair;

		public override string HelpCenterUri => "https://www.meta.com/help/";

		public AlreadyInstalledContentPanel(bool showOnlyRepair) {
			Children.Add(new TitleTextBlock(
				fb.t("Already Installed", "Title text on the first screen displayed when starting the installer, if Link software and drivers have already been installed.", null)));
			Children.Add(new BodyTextBlock(
				fb.t("Looks like you’ve already installed Link.", "Body text on the first screen displayed when starting the installer, if Link software and drivers have already been installed.", null)));

			SleekTextButton quitButton = new SleekTextButton { Text = L10n.Quit, IsPrimary = false };
			quitButton.Click += (sender, args) => {
				OnChoice((int)AlreadyInstalledChoices.Cancel);
			};

			SleekTextButton launchButton =
				new SleekTextButton { Text = OrphanStrings.Buttons.OpenOculus, IsPrimary = false };
			launchButton.Click += (sender, args) => {
				OnChoice((int)AlreadyInstalledChoices.Launch);
			};

			SleekTextButton uninstallButton = new SleekTextButton { Text = OrphanStrings.Buttons.Uninstall, IsPrimary = false };
			uninstallButton.Click += (sender, args) => {
				OnChoice((int)AlreadyInstalledChoices.Uninstall);
			};

			SleekTextButton repairButton = new SleekTextButton { Text = OrphanStrings.Buttons.Repair, IsPrimary = false };
			repairButton.Click += (sender, args) => {
				OnChoice((int)AlreadyInstalledChoices.Repair);
			};

			// With the flag set, only Repair (made primary) and Quit are added, Repair first.
			// Otherwise all four appear in the order Quit, Launch, Uninstall, Repair, with Quit as
			// the primary button.
			if (showOnlyRepair) {
				repairButton.IsPrimary = true;
				Children.Add(repairButton);
				Children.Add(quitButton);
			} else {
				quitButton.IsPrimary = true;
				Children.Add(quitButton);
				Children.Add(launchButton);
				Children.Add(uninstallButton);
				Children.Add(repairButton);
			}
		}
	}
}
