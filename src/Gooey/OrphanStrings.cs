// This is a bucket for strings that don't have a good place outside of their own library.

using System.Windows;

namespace Dawn.Gooey
{
    /// <summary>
    /// Every property here is expression-bodied, so each read calls fb.t again instead of returning
    /// a cached string.
    /// </summary>
    public static class OrphanStrings
    {
        /// <summary>
        /// Title used for the installer window.
        /// </summary>
        public static string WindowTitle =>
            fb.t("Oculus Setup",
                ctx:
                "Window title for the Oculus Setup application."
            );

        /// <summary>
        /// This title and ExitConfirmationAlertBoxText form the pair of texts for the Yes/No dialog
        /// shown when the user tries to quit.
        /// </summary>
        public static string ExitConfirmationAlertBoxTitle =>
            fb.t("Confirm",
                ctx:
                "Title text of a Yes/No dialog box."
            );
        public static string ExitConfirmationAlertBoxText =>
            fb.t("Are you sure you want to exit?",
                ctx:
                "Body of a Yes/No dialog box, displayed when the user attempts to quit the application."
            );

        /// <summary>
        /// Shared title for the install confirmation screen and the installing screen, so changing
        /// it changes both.
        /// </summary>
        public static string InstallTitle =>
            fb.t("Install Oculus Software",
                ctx:
                "Title text on confirm installation and downloading/installing screens."
            );

        /// <summary>
        /// Status texts shown beside an indeterminate spinner: Working for short tasks, CleaningUp
        /// while a cancelled install reverts its work, and VerifyingSystemSetup while requirements
        /// are confirmed.
        /// </summary>
        public static class StatusTexts
        {
            public static string Working =>
                fb.t("Working…",
                    ctx:
                    "Status text, displayed alongside an indeterminate progress spinner; displayed while the installer performs short chunks of work."
                );
            public static string CleaningUp =>
                fb.t("Cleaning up…",
                    ctx:
                    "Status text, displayed alongside an indeterminate progress spinner; displayed when an installation is cancelled, while the installer reverts its work."
                );
            public static string VerifyingSystemSetup =>
                fb.t("Verifying system setup…",
                    ctx:
                    "Status text, displayed alongside an indeterminate progress spinner; displayed while the installer confirms the computer meets install requirements."
                );
        }

        /// <summary>
        /// Button labels for acting on an existing installation. UninstallConfirmContentPanel uses
        /// Uninstall for its confirm button.
        /// </summary>
        public static class Buttons
        {
            public static string Repair =>
                fb.t("Repair",
                    ctx:
                    "Button label to repair (reinstall, preserving data) an existing Oculus installation."
                );
            /// <summary>
            /// Also the confirm label on the uninstall confirmation screen.
            /// </summary>
            public static string Uninstall =>
                fb.t("Uninstall",
                    ctx:
                    "Button label to uninstall an existing Oculus installation."
                );
            public static string Update =>
                fb.t("Update",
                    ctx:
                    "Button label to update an existing Oculus installation."
                );
            /// <summary>
            /// This label is for launching the existing installation, which also exits the
            /// installer.
            /// </summary>
            public static string OpenOculus =>
                fb.t("Open Oculus",
                    ctx:
                    "Button label to launch the existing Oculus installation, exiting the installer."
                );
        }
    }
}
