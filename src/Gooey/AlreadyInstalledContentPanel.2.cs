/*
 * Builds the first screen shown when the software is already present. Each button reports a
 * numeric choice through OnChoice, and showOnlyRepair narrows the offer to Repair or Cancel. The
 * constructor adds the title, body and buttons straight into Children rather than returning them
 * for a separate button panel.
 */
using System.Windows;

namespace Dawn.Gooey
{
    public class AlreadyInstalledContentPanel : ChoiceContentPanel
    {
        /// <summary>
        /// Each button passes its member cast to int, so the values follow declaration order:
        /// Cancel 0, Launch 1, Uninstall 2, Repair 3. Reordering the members changes the numbers
        /// that handlers receive and the default below.
        /// </summary>
        public enum AlreadyInstalledChoices { Cancel, Launch, Uninstall, Repair }
        public override string AnalyticsWaterfallStep { get { return "repair_welcome"; } }
        public override string AnalyticsProgressionType { get { return "auto"; } }
        public override int DefaultChoice { get { return (int)AlreadyInstalledChoices.Repair; } }

        /// <summary>
        /// This replaces the default help link while this screen is shown, because DawnPanel hands
        /// it to the status bar when the panel becomes Content.
        /// </summary>
        public override string HelpCenterUri { get { return "https://support.vendor.example/248898085828772/"; } }

        public AlreadyInstalledContentPanel(bool showOnlyRepair)
        {
            Children.Add(new TitleTextBlock(fb.t("Already Installed", "Title text on the first screen displayed when starting the installer, if Oculus software and drivers have already been installed.", null)));
            Children.Add(new BodyTextBlock(fb.t("Looks like you’ve already installed Oculus.", "Body text on the first screen displayed when starting the installer, if Oculus software and drivers have already been installed.", null)));

            var cancel = new SleekTextButton { Text = L10n.Quit, IsPrimary = false };
            cancel.Click += (sender, args) => OnChoice((int)AlreadyInstalledChoices.Cancel);

            var launch = new SleekTextButton { Text = OrphanStrings.Buttons.OpenOculus, IsPrimary = false };
            launch.Click += (sender, args) => OnChoice((int)AlreadyInstalledChoices.Launch);

            var uninstall = new SleekTextButton { Text = OrphanStrings.Buttons.Uninstall, IsPrimary = false };
            uninstall.Click += (sender, args) => OnChoice((int)AlreadyInstalledChoices.Uninstall);

            var repair = new SleekTextButton { Text = OrphanStrings.Buttons.Repair, IsPrimary = false };
            repair.Click += (sender, args) => OnChoice((int)AlreadyInstalledChoices.Repair);

            // When repair-only, just two buttons are added as children: Repair first and marked
            // primary, then Cancel.
            if (showOnlyRepair)
            {
                repair.IsPrimary = true;
                Children.Add(repair);
                Children.Add(cancel);
            }
            else
            {
                // Otherwise Cancel is the primary button and all four follow in enum order.
                cancel.IsPrimary = true;
                Children.Add(cancel);
                Children.Add(launch);
                Children.Add(uninstall);
                Children.Add(repair);
            }
        }
    }
}
