/*
 * Defines the wizard's screens as StackPanels that build their own content and hand the host a
 * list of buttons to show. Every screen reports completion through the shared Continue event;
 * screens that can be backed out of raise a separate Cancel, and ChoiceContentPanel adds an
 * integer Choice event. Each screen also names an analytics step, a progression type and a
 * help-centre address. The welcome screen switches locale and raises LanguageChanged, the confirm
 * screen records the chosen folder before continuing, and the installing screen turns byte counts
 * and percentages into progress.
 */
using Dawn.Preflight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Daybreak.Core;
using Daybreak.i18n;
using Daybreak.Win32;
using Daybreak.Gooey;

namespace Dawn.Gooey
{
    /// <summary>
    /// Carries the index of the option picked on a ChoiceContentPanel.
    /// </summary>
    public class PanelChoiceArgs : EventArgs
    {
        public int Choice { get; private set; }
        public PanelChoiceArgs(int choice) { Choice = choice; }
    }

    public abstract class ContentPanel : StackPanel
    {
        /// <summary>
        /// Single completion signal for every screen, raised from button clicks through OnContinue,
        /// which subclasses may override to capture state before the event fires.
        /// </summary>
        public event EventHandler Continue;

        protected virtual void OnContinue()
        {
            Continue?.Invoke(this, EventArgs.Empty);
        }

        public abstract string AnalyticsWaterfallStep { get; }
        public abstract string AnalyticsProgressionType { get; }
        /// <summary>
        /// The default is an empty list, so a screen without an override shows no buttons. The
        /// overrides here build new buttons on each call, except the welcome screen, which reuses
        /// one.
        /// </summary>
        public virtual List<SleekTextButton> GetButtons() => new List<SleekTextButton>();
        /// <summary>
        /// Screens that don't override this point to the general support page.
        /// </summary>
        public virtual string HelpCenterUri => "https://support.brightfield.example/rift/";
    }

    public abstract class ChoiceContentPanel : ContentPanel
    {
        public abstract int DefaultChoice { get; }

        public event EventHandler<PanelChoiceArgs> Choice;

        /// <summary>
        /// Wraps the index in PanelChoiceArgs; when no handler is attached nothing is raised.
        /// </summary>
        protected virtual void OnChoice(int choice)
        {
            var args = new PanelChoiceArgs(choice);
            Choice?.Invoke(this, args);
        }
    }

    public class UninstallConfirmContentPanel : ContentPanel
    {
        /// <summary>
        /// Raised by the Cancel button and kept apart from Continue, so the host can tell backing
        /// out from confirming the uninstall.
        /// </summary>
        public event EventHandler Cancel;

        public UninstallConfirmContentPanel()
        {
            Children.Add(new TitleTextBlock(fb.t("Uninstall Link?", "Title text on the 'confirm you want to uninstall Link software and drivers' screen.")));
            Children.Add(new BodyTextBlock(fb.t("Are you sure you want to uninstall? This will remove all Link software and drivers, as well as any apps you’ve downloaded through the Link Store.", "Body text on the 'Uninstall Link?' confirmation screen.")));
        }

        /// <summary>
        /// Cancel comes first, so in the right-aligned button row the primary Uninstall button ends
        /// up rightmost.
        /// </summary>
        public override List<SleekTextButton> GetButtons()
        {
            var cancelButton = new SleekTextButton
            {
                Text = L10n.Cancel,
                IsPrimary = false
            };
            cancelButton.Click += (sender, args) => { OnCancel(); };
            var uninstallButton = new SleekTextButton { Text = OrphanStrings.Buttons.Uninstall };
            uninstallButton.Click += (sender, args) => { OnContinue(); };
            return new List<SleekTextButton> { cancelButton, uninstallButton };
        }

        protected virtual void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        public override string AnalyticsWaterfallStep => "uninstall_welcome";

        public override string AnalyticsProgressionType => "auto";
    }

    public class UninstallFinishContentPanel : ContentPanel
    {
        public UninstallFinishContentPanel()
        {
            Children.Add(new TitleTextBlock(fb.t("Uninstall Complete", "Title text on the 'Link software and drivers have been uninstalled' screen, displayed immediately before the application quits.")));
        }

        /// <summary>
        /// Exit only raises Continue; closing the application is left to whoever handles that
        /// event.
        /// </summary>
        public override List<SleekTextButton> GetButtons()
        {
            var exitButton = new SleekTextButton { Text = L10n.Exit };
            exitButton.Click += (sender, args) => { OnContinue(); };
            return new List<SleekTextButton> { exitButton };
        }

        public override string AnalyticsWaterfallStep => "uninstall_complete";

        public override string AnalyticsProgressionType => "continue";
    }

    public class WelcomeContentPanel : ContentPanel
    {
        /// <summary>
        /// Kept as fields so UpdateStrings can relabel the same controls in place when the language
        /// changes.
        /// </summary>
        readonly TitleTextBlock _titleBlock;
        readonly BodyTextBlock _bodyBlock;
        readonly SleekTextButton _continueButton;

        /// <summary>
        /// Builds the language picker and applies a new locale as soon as its selection changes.
        /// </summary>
        private class LocaleController
        {
            public DawnComboBox LocalePicker { get; }
      
            public LocaleController()
            {
                LocalePicker = new DawnComboBox(Assets.AssetUri("language.png"));
                var locales = Locales.Supported.ToList();
                // Names come from the fourth tuple item of each Locales.All entry, listed in
                // Locales.Supported order, so picker positions and locale codes line up by index.
                var localeNames = locales.Select(bcp47 => Locales.All[bcp47].Item4).ToList();
                // IndexOf gives -1 when the active locale is not in the supported list.
                var localeIndex = locales.IndexOf(Localisation.SelectedLocale);

                LocalePicker.Source = localeNames;
                LocalePicker.SelectedIndex = localeIndex;
                LocalePicker.SelectionChanged += (s, a) =>
                    {
                        var newIdx = LocalePicker.SelectedIndex;
                        // The picker index maps back to a locale code through the same ordered
                        // list the names were built from.
                        Localisation.SetLocale(locales[newIdx]);
                    };
            }
        }        

        /// <summary>
        /// Raised after this panel has relabelled itself, so handlers can refresh text that lives
        /// outside it.
        /// </summary>
        public event EventHandler LanguageChanged;

        public WelcomeContentPanel()
        {
            var logo = new SleekImage(Assets.AssetUri("MetaLogo.png"))
            {
                UseLayoutRounding = true,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            Children.Add(logo);
            Children.Add(new SleekRule
            {
                Margin = new Thickness(0.0, 48.0, 0.0, 0.0),
            });

            var localeController = new LocaleController();
            // Added after the controller's own handler, so the locale has already been switched
            // when UpdateStrings reads every label again.
            localeController.LocalePicker.SelectionChanged += (s, a) =>
                {
                    UpdateStrings();
                    LanguageChanged?.Invoke(this, EventArgs.Empty);
                };
            localeController.LocalePicker.Margin = new Thickness(0.0, 24.0, 0.0, 42.0);
            Children.Add(localeController.LocalePicker);

            _titleBlock = new TitleTextBlock();
            Children.Add(_titleBlock);
            _bodyBlock = new BodyTextBlock();
            Children.Add(_bodyBlock);

            // Not added to Children; the host shows it through GetButtons, which always returns
            // this same instance, so relabelling it here also updates the visible button.
            _continueButton = new SleekTextButton();
            _continueButton.Click += (sender, args) => { OnContinue(); };

            // Fills the labels for the locale active at construction; later calls come only from
            // picker changes.
            UpdateStrings();
        }

        private void UpdateStrings()
        {
            _titleBlock.Text = fb.t("Welcome to Link", "Title text on the first screen displayed when starting the installer.");
            // The {newline} token is replaced with a line feed, splitting the text onto two lines.
            _bodyBlock.Text = fb.t("First, you'll install the Brightfield Quest Link app. After that, you'll create a Brightfield account and set up your hardware. {newline}Make sure you’re connected to the internet to begin.", "Body text on the first screen displayed when starting the installer. {newline} is a substitution token and will be replaced by a line break.", new Dictionary<string, string> { { "newline", "\n" } });
            _continueButton.Text = fb.t("Get Started", "Button label to advance to the next screen, on the first screen displayed when starting the installer.");
        }

        public override List<SleekTextButton> GetButtons()
        {
            return new List<SleekTextButton> { _continueButton };
        }

        public override string AnalyticsWaterfallStep => "install_welcome";

        public override string AnalyticsProgressionType => "auto";
    }

    public class TermsOfServiceContentPanel : ContentPanel
    {
        /// <summary>
        /// Raised by Decline; Agree raises Continue instead.
        /// </summary>
        public event EventHandler Cancel;

        public TermsOfServiceContentPanel()
        {
            Children.Add(new TitleTextBlock(fb.t_legal("Review Terms and Conditions", "Title text on the Privacy Policy & Terms of Service screen.")));
            // The two Uri arguments are given in the order of the numbered link tokens: privacy
            // policy for (0), terms of service for (1).
            Children.Add(new BodyTextBlock(
                fb.t_legal("I’ve read and agree to the Supplemental Brightfield [Privacy Policy](0) and [Terms of Service](1).", "Body text on the Privacy Policy & Terms of Service screen. Text between brackets will be linkified; the (0) denotes the Privacy Policy link, (1) the ToS link. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)"),
                new Uri("https://www.brightfield.example/legal/privacy-policy/"),
                new Uri("https://www.brightfield.example/legal/supplemental-terms-of-service/")
            ));
        }

        public override List<SleekTextButton> GetButtons()
        {
            var cancelButton = new SleekTextButton
            {
                Text = fb.t_legal("Decline", "Button label to reject privacy policy / terms of service."),
                IsPrimary = false
            };
            cancelButton.Click += (sender, args) => { OnCancel(); };
            var continueButton = new SleekTextButton { Text = fb.t_legal("Agree", "Button label to accept privacy policy / terms of service.") };
            continueButton.Click += (sender, args) => { OnContinue(); };
            return new List<SleekTextButton> { cancelButton, continueButton };
        }

        protected virtual void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        public override string AnalyticsWaterfallStep => "install_terms";

        public override string AnalyticsProgressionType => "continue";
    }

    public class InstallConfirmContentPanel : ContentPanel
    {
        /// <summary>
        /// Heading block for a settings section, styled with the small semi-bold section style.
        /// </summary>
        public class InstallSectionTextBlock : TextBlock
        {
            public InstallSectionTextBlock(string text)
            {
                Text = text;
                Style = Assets.InstallSectionStyle();
            }
        }

        /// <summary>
        /// Offers one candidate folder per drive in InstallLocations.listDriveInfo, in that order.
        /// The system drive uses the Program Files path plus the product folder; any other drive
        /// uses its root, so D:\ yields D:\ followed by the folder name and a trailing backslash.
        /// </summary>
        private class InstallLocationController
        {
            public DawnComboBox InstallLocationPicker;

            public InstallLocationController()
            {
                InstallLocationPicker = new DawnComboBox(Assets.AssetUri("foldericon.png"));
                // OnContinue finds the picker by this name, so renaming it here breaks the lookup
                // there.
                InstallLocationPicker.Name = "boxLocation"; // for sake of lookup later

                var locationList = InstallLocations.listDriveInfo.Select(x =>
                    x.Name == InstallLocations.SystemDrive ? InstallLocations.ProgramFilesPath + @"\Oculus\"
                        : x.RootDirectory + "Oculus\\").ToList();

                InstallLocationPicker.Source = locationList;
            }
        }

        public override string AnalyticsWaterfallStep => "install_confirm";

        public override string AnalyticsProgressionType => "continue";

        /// <summary>
        /// Stays null until the user continues and OnContinue fills it from the picker; the
        /// constructor parameter of the same name only preselects an entry and is not stored.
        /// </summary>
        public string installPath { get; private set; }

        public InstallConfirmContentPanel(long requiredBytes, string installPath)
        {
            Children.Add(new TitleTextBlock(OrphanStrings.InstallTitle));
            Children.Add(new BodyTextBlock(
                fb.t("The Brightfield Quest Link app needs at least {required_space} of space.", "Body text on the final 'confirm you want to install Link software and drivers' screen. {required_space} is a substitution token and will be replaced by a filesize.",
                    new Dictionary<string, string> { { "required_space", Shlwapi.FormatByteSize(requiredBytes) } })
            ));
            Children.Add(new LinkBlock(
                fb.t("Learn more", "Link to the Help Center page"),
                "https://www.brightfield.example/help/quest/articles/headsets-and-accessories/oculus-rift-s/install-app-for-link/"
            ));
            Children.Add(new SleekRule() { Margin = new Thickness(0.0, 24.0, 0.0, 18.0) });

            var installSectionTextBlock = new InstallSectionTextBlock(fb.t("LOCATION", "Heading of the section that specifies where the app will be installed. A folder path appears below this block of text. Needs to be uppercased."));
            Children.Add(installSectionTextBlock);

            var installLocationCtrler = new InstallLocationController();
            installLocationCtrler.InstallLocationPicker.Margin = new Thickness(0.0, 24.0, 0.0, 42.0);
            // Preselection needs an exact string match with a list entry, trailing backslash
            // included; when nothing matches, the first entry is preselected.
            installLocationCtrler.InstallLocationPicker.SelectedIndex =
                Math.Max(0, installLocationCtrler.InstallLocationPicker.Source.IndexOf(installPath));

            Children.Add(installLocationCtrler.InstallLocationPicker);
        }

        /// <summary>
        /// Records the selected folder before raising Continue, so handlers of that event can read
        /// installPath.
        /// </summary>
        protected override void OnContinue()
        {
            // The picker is found by name in the logical tree because the panel keeps no field for
            // it.
            var box = LogicalTreeHelper.FindLogicalNode(this, "boxLocation") as DawnComboBox;
            installPath = box.Source[box.SelectedIndex];
            base.OnContinue();
        }

        public override List<SleekTextButton> GetButtons()
        {
            var continueButton = new SleekTextButton { Text = fb.t("Install Now", "Button label to immediately begin installing Link software and drivers.") };
            continueButton.Click += (sender, args) => { OnContinue(); };
            return new List<SleekTextButton> { continueButton };
        }

        public override string HelpCenterUri => "https://www.brightfield.example/help/quest/articles/headsets-and-accessories/oculus-rift-s/install-app-for-link/";
    }

    public class InstallingContentPanel : ContentPanel
    {
        public override string AnalyticsWaterfallStep => "install_download";

        public override string AnalyticsProgressionType => "continue";

        public override string HelpCenterUri => "https://www.brightfield.example/help/quest/articles/headsets-and-accessories/oculus-rift-s/install-app-for-link/";

        /// <summary>
        /// Sets the bar to the downloaded fraction and writes "done / total", adding the rate only
        /// when one is known; for 50 MB of 200 MB the bar reads 0.25.
        /// </summary>
        public void SetDownloadProgress(long bytesDownloaded, long? bytesPerSecond)
        {
            ProgressBar.ProgressValue = (double) bytesDownloaded/TotalBytes;

            var status = $"{Shlwapi.FormatByteSize(bytesDownloaded)} / {Shlwapi.FormatByteSize(TotalBytes)}";
            if (bytesPerSecond != null)
            {
                // Appends a separator, the rate as a byte size and the localised seconds
                // abbreviation, giving a status of the form "done / total ⋅ rate / s".
                status += $" ⋅ {Shlwapi.FormatByteSize(bytesPerSecond.Value)} / {SecondsAbbriviation}";
            }

            StatusBlock.Text = status;
        }

        /// <summary>
        /// Write-only switch, and assigning false does nothing. True empties the bar and replaces
        /// the byte status with an installing message for the install phase that follows.
        /// </summary>
        public bool FinishedDownloading
        {
            set
            {
                if (value)
                {
                    ProgressBar.ProgressValue = 0.0;
                    StatusBlock.Text = fb.t("Installing…", "Brief status text on the 'finished downloading, now installing Link software and drivers' screen, displayed below an indeterminate progressbar.");
                }
            }
        }
        /// <summary>
        /// As a field initialiser, the abbreviation is fetched once when the panel is created and
        /// keeps that text for the panel's lifetime.
        /// </summary>
        private string SecondsAbbriviation = fb.t("s", "abbreviation for 'second'. This will be used to display download speed and will be preceeded by a measure of data size, e.g. '10 MB / s'");
        /// <summary>
        /// Takes a percentage from 0 to 100 and scales it to the same 0 to 1 fraction the download
        /// uses: 40 becomes 0.4.
        /// </summary>
        public void OnInstallPercentUpdated(float percent)
        {
            ProgressBar.ProgressValue = percent / 100;
        }

        /// <summary>
        /// totalDownloadBytes is the denominator for every later SetDownloadProgress call.
        /// </summary>
        public InstallingContentPanel(long totalDownloadBytes)
        {
            TotalBytes = totalDownloadBytes;

            TitleBlock = new TitleTextBlock(OrphanStrings.InstallTitle);
            Children.Add(TitleBlock);

            ProgressBar = new SleekProgressBar();
            Children.Add(ProgressBar);

            // Uses the shared library's progress status style, not this project's StatusTextStyle.
            StatusBlock = new TextBlock { Style = Daybreak.Gooey.Assets.ProgressStatusTextStyle() };
            Children.Add(StatusBlock);
        }

        SleekProgressBar ProgressBar { get; }

        TextBlock TitleBlock { get; }

        TextBlock StatusBlock { get; }

        long TotalBytes { get; }
    }

    public class FinishContentPanel : ContentPanel
    {
        public FinishContentPanel()
        {
            Children.Add(new TitleTextBlock(fb.t("Installed", "Title text on the 'Link software and drivers have been installed' screen.")));
            Children.Add(new BodyTextBlock(fb.t("Next you’ll create a Brightfield account and set up your headset.",
                "Body text on the Link software and drivers have been installed' screen.")));
        }

        public override List<SleekTextButton> GetButtons()
        {
            // Next only raises Continue; the host decides which screen follows.
            var nextButton = new SleekTextButton { Text = L10n.Next };
            nextButton.Click += (sender, args) => { OnContinue(); };
            return new List<SleekTextButton> { nextButton };
        }
        public override string AnalyticsWaterfallStep => "install_complete";

        public override string AnalyticsProgressionType => "continue";

        public override string HelpCenterUri => "https://www.brightfield.example/help/quest/articles/headsets-and-accessories/oculus-rift-s/install-app-for-link/";
    }
}
