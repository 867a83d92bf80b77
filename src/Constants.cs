/*
 * Holds the installer's fixed values in one place: offline-install cab names, package names and
 * the manifest filename, the registered window message, the help link, a network concurrency
 * limit, release-channel names, version strings, and the step and progression labels used for
 * analytics. Nested static classes group the values by topic. DawnWindow compares incoming window
 * messages against Win32.WmShowDawn.
 */
namespace Dawn
{
    using System.Collections.Generic;
    using Daybreak.Services.Metrics;
    using Daybreak.Win32;

    public static class Constants
    {
        /// <summary>
        /// This installer's gestalt: the installed copy's and the setup config's are compared against it.
        /// </summary>
        public const int Gestalt = 2;

        public static class OfflineInstall
        {
            /// <summary>
            /// These two names are read-only properties rather than const fields, so other
            /// assemblies read them at run time instead of copying the literal into their own
            /// build.
            /// </summary>
            public static string ConfigCab
            {
                get { return "OculusSetup.cab"; }
            }

            public static string DataCabPrefix
            {
                get { return "OculusSetupData"; }
            }
        }

        public static class Librarian
        {
            public const string LibrarianPackage = "oculus-librarian";

            public const string RuntimePackage = "oculus-runtime";

            public const string DriversPackage = "oculus-drivers";

            public const string HomePackage = "oculus-home";

            public const string ClientPackage = "oculus-client";

            public const string RedistInstallerPackge = "oculus-redistributable-installer";

            public const string WorldsPackage = "oculus-worlds";

            public const string DashPackage = "oculus-dash";

            public const string ManifestFilename = "manifest.json";

            /// <summary>
            /// Only the runtime, drivers and redistributable-installer packages are in this set.
            /// The set uses the default string comparer, so a membership test needs an exact,
            /// case-sensitive match of the package name.
            /// </summary>
            public static HashSet<string> CriticalPackages = new HashSet<string>()
            {
                RuntimePackage,
                DriversPackage,
                RedistInstallerPackge,
            };
        }

        /// <summary>
        /// WmShowDawn is assigned once, when this class is first touched, and DawnWindow.WndProc
        /// checks every incoming message against that value.
        /// </summary>
        public static class Win32
        {
            /// <summary>
            /// Value to be used as WndProc Msg.
            /// </summary>
            public static readonly int WmShowDawn = WinMessages.RegisterWindowMessage("WM_SHOW_DAWN");
        }

        public static class HelpCenter
        {
            public const string DefaultLink = "https://help.example/rift/";
        }

        public static class Network
        {
            public const int MaxConcurrency = 12;
        }

        public static class ReleaseChannels
        {
            public const string Live = "LIVE";

            public const string NoUpdates = "NO_UPDATES";
        }

        public static class Version
        {
            /// <summary>
            /// The detailed string is the short one with a fourth component of 0 added, so the two
            /// have to be changed together.
            /// </summary>
            public const string DawnVersionString = "1.74.0";

            public const string DawnDetailedVersionString = "1.74.0.0";
        }
    }

    /// <summary>
    /// Labels are lowercase snake_case strings, kept apart from Constants so the analytics step
    /// names live in one type.
    /// </summary>
    public static class AnalyticsConstants
    {
        public static class ProgressionType
        {
            public const string Auto = "auto";
            public const string Continue = "continue";
        }

        public static class Step
        {
            public const string UninstallWelcome = "uninstall_welcome";
            public const string UninstallComplete = "uninstall_complete";
            public const string InstallWelcome = "install_welcome";
            public const string InstallTerms = "install_terms";
            public const string InstallVerifyRequirements = "install_verify_requirements";
            public const string InstallSelectAppLibrary = "install_select_app_library";
            public const string InstallConfirm = "install_confirm";
            public const string InstallDownload = "install_download";
            public const string InstallSetup = "install_setup";
            public const string InstallComplete = "install_complete";
            public const string UpgradeWelcome = "upgrade_welcome";
            public const string UpgradeComplete = "upgrade_complete";
            /// <summary>
            /// The label differs from the member name, so a search for this step has to use both
            /// "AlreadyInstalledWelcome" and "repair_welcome".
            /// </summary>
            public const string AlreadyInstalledWelcome = "repair_welcome";
            public const string RepairConfirm = "repair_confirm";
            public const string Error = "error";
            public const string Cancel = "cancel";
        }
    }
}
