/*
 * Confirmation screen shown before installing. It states the required disk space, shows a help
 * link, and lets the user pick an install folder from one candidate per drive. The picker is built
 * by the nested InstallLocationController and found again by name when Continue fires. OnContinue
 * stores the chosen path in installPath before the base class raises Continue, so listeners can
 * read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Daybreak.Gooey;
using Daybreak.Win32;

namespace Dawn.Gooey
{
    public class InstallConfirmContentPanel : ContentPanel
    {
        /// <summary>
        /// Builds the location picker and fills it with one candidate install path per drive.
        /// </summary>
        private class InstallLocationController
        {
            public DawnComboBox InstallLocationPicker;

            public InstallLocationController()
            {
                // OnContinue finds the picker by the name "boxLocation" through FindLogicalNode,
                // so the two strings must match.
                InstallLocationPicker = new DawnComboBox(Assets.AssetUri("foldericon.png")) {Name = "boxLocation"};

                // Projects each entry of listDriveInfo to a path. The system drive maps to a fixed
                // subfolder under ProgramFilesPath, and any other drive maps to that subfolder at
                // its root. For example, a drive whose RootDirectory is D:\ gives D:\ followed by
                // the subfolder name.
                var diskpaths = InstallLocations.listDriveInfo.Select(x => (
                    x.Name == InstallLocations.SystemDrive
                        ? $@"{InstallLocations.ProgramFilesPath}\Oculus\"
                        : $@"{x.RootDirectory}Oculus\")).ToList();


                InstallLocationPicker.Source = diskpaths;
            }
        }

        public class InstallSectionTextBlock : System.Windows.Controls.TextBlock
        {
            public InstallSectionTextBlock(string text)
            {
                Text = text;
                Style = Assets.InstallSectionStyle();
            }
        }

        /// <summary>
        /// Only OnContinue assigns this property. The constructor argument of the same name only
        /// preselects the picker, so the property is null until Continue is triggered.
        /// </summary>
        public string installPath { get; private set; }

        public InstallConfirmContentPanel(long requiredBytes, string installPath)
        {
            Children.Add(new TitleTextBlock(OrphanStrings.InstallTitle));
            // FormatByteSize turns requiredBytes into a size string that fills the required_space
            // token.
            Children.Add(new BodyTextBlock(fb.t("The Oculus app needs at least {required_space} of space.",
                ctx:
                "Body text on the final 'confirm you want to install Oculus software and drivers' screen. {required_space} is a substitution token and will be replaced by a filesize.",
                tokens: new Dictionary<string, string> {{"required_space", Shlwapi.FormatByteSize(requiredBytes)}})));

            Children.Add(new LinkBlock(
                fb.t("Learn more", ctx: "Link to the Help Center page"),
                "http://go.vendor.example/61321"));

            Children.Add(new SleekRule {Margin = new Thickness(0, 24, 0, 18)});
            Children.Add(new InstallSectionTextBlock(fb.t("LOCATION",
                ctx:
                "Heading of the section that specifies where the app will be installed. A folder path appears below this block of text. Needs to be uppercased.")));

            var locationController = new InstallLocationController();
            // Sets spacing of 24 above the picker and 42 below it.
            locationController.InstallLocationPicker.Margin = new Thickness(0, 24, 0, 42);
            // A path not in the list preselects the first entry.
            locationController.InstallLocationPicker.SelectedIndex =
                Math.Max(0, locationController.InstallLocationPicker.Source.IndexOf(installPath));
            Children.Add(locationController.InstallLocationPicker);
        }

        protected override void OnContinue()
        {
            // Finds the picker by the name given in InstallLocationController.
            var installLocationPicker  = LogicalTreeHelper.FindLogicalNode(this, "boxLocation") as DawnComboBox;
            // Source holds the full paths, so the selected index returns a path and not a display
            // label.
            installPath = installLocationPicker.Source[installLocationPicker.SelectedIndex];

            // This call runs last so that Continue handlers see the updated installPath.
            base.OnContinue();
        }

        /// <summary>
        /// Builds a new Install Now button on each call; clicking it runs OnContinue, which records
        /// the path.
        /// </summary>
        public override List<SleekTextButton> GetButtons()
        {
            var installButton = new SleekTextButton {Text = fb.t("Install Now",
                ctx:
                "Button label to immediately begin installing Oculus software and drivers.")};
            installButton.Click += delegate { OnContinue(); };

            return new List<SleekTextButton>
            {
                installButton
            };
        }

        public override string HelpCenterUri => @"https://support.vendor.example/1829158827315721/";
        public override string AnalyticsWaterfallStep => @"install_confirm";
        public override string AnalyticsProgressionType => @"continue";
    }
}
