/*
 * Defines the installer's error screens. Each ErrorContent subclass supplies a title, a body and
 * an optional array of link targets. GetPanel turns these into an ErrorPanel, which shows the text
 * and a single Quit button. The [text](n) tokens in a Description are numbered to match positions
 * in that class's Uris array, so the two must change together. Classes with no tokens return null
 * for Uris.
 */
using System;
using System.Collections.Generic;

namespace Dawn.Gooey
{
    public class ErrorPanel : ContentPanel
    {
        /// <summary>
        /// This reports the fixed step name "error" whatever message the panel shows.
        /// </summary>
        public override string AnalyticsWaterfallStep { get { return "error"; } }
        public override string AnalyticsProgressionType { get { return "auto"; } }

        /// <summary>
        /// uris may be null. A null Uri[] from an ErrorContent binds straight to the params
        /// parameter, so BodyTextBlock receives null rather than an empty array.
        /// </summary>
        public ErrorPanel(string title, string description, params Uri[] uris)
        {
            Children.Add(new TitleTextBlock(title));
            Children.Add(new BodyTextBlock(description, uris));
        }

        /// <summary>
        /// The single Quit button signals through OnContinue, the same path other panels use for
        /// their forward button, so the host decides what follows.
        /// </summary>
        public override List<SleekTextButton> GetButtons()
        {
            var button = new SleekTextButton { Text = L10n.Quit };
            button.Click += (sender, args) => OnContinue();
            return new List<SleekTextButton> { button };
        }
    }

    public abstract class ErrorContent
    {
        /// <summary>
        /// All three properties are read at call time, so the text comes out in the language active
        /// then. Each call builds a new panel and new Uri objects.
        /// </summary>
        public ErrorPanel GetPanel()
        {
            return new ErrorPanel(Title, Description, Uris);
        }

        public abstract string Title { get; }
        public abstract string Description { get; }
        public abstract Uri[] Uris { get; }
    }

    public class OutdatedInstallerErrorContent : ErrorContent
    {
        public override string Title { get { return fb.t("Update Required", "Title text on a 'you must download a newer version of this application to continue' error screen.", null); } }
        public override string Description { get { return fb.t("Looks like you’re using an old version of Oculus Setup. To continue, download the latest version at [oculus.com/setup](0).", "Body text on an error screen. Text between brackets will be linkified to the download page (the English text displays a URL, but the text does not affect the link). (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", null); } }
        /// <summary>
        /// This single address serves the lone (0) token in Description.
        /// </summary>
        public override Uri[] Uris { get { return new[] { new Uri("https://www.vendor.example/setup") }; } }
    }

    /// <summary>
    /// This class and the others whose body has no [text](n) token return null for Uris rather than
    /// an empty array.
    /// </summary>
    public class ConnectionFailureErrorContent : ErrorContent
    {
        public override string Title { get { return fb.t("Can’t Connect", "Title text on a network connection error screen.", null); } }
        public override string Description { get { return fb.t("Looks like we can’t reach the Oculus server. Please check your connection.", "Body text on a network connection error screen.", null); } }
        public override Uri[] Uris { get { return null; } }
    }

    public class UnsupportedCpuErrorContent : ErrorContent
    {
        public override string Title { get { return fb.t("Unsupported CPU", "Title text on a 'your computer is unsupported and installation cannot continue' screen.", null); } }
        public override string Description { get { return fb.t("Oculus requires a CPU with SSE 4.2 support.", "Body text on a 'your computer is unsupported and installation cannot continue' screen.", null); } }
        public override Uri[] Uris { get { return null; } }
    }

    public class MissingHotfixesErrorContent : ErrorContent
    {
        /// <summary>
        /// It shares its title with OutdatedInstallerErrorContent, although the cause and the body
        /// differ.
        /// </summary>
        public override string Title { get { return fb.t("Update Required", "Title text on a 'you must install Windows updates to continue' error screen.", null); } }

        public override string Description
        {
            get
            {
                // The body has two tokens, (0) and (1), and each is tied to the address at the
                // same index in Uris below.
                return fb.t("Oculus Setup requires the [KB2670838](0) and [KB3033929](1) Windows 7 hotfixes. Please install these updates and run Oculus Setup again.", "Body text on a 'you must install Windows updates to continue' error screen. Text between brackets will be linkified to the appropriate Microsoft website. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", null);
            }
        }

        public override Uri[] Uris
        {
            get
            {
                // Order matters here: the first address serves the (0) token and the second serves
                // the (1) token.
                return new[]
                {
                    new Uri("https://www.microsoft.com/en-us/download/details.aspx?id=36805"),
                    new Uri("https://www.microsoft.com/en-us/download/details.aspx?id=46148")
                };
            }
        }
    }

    public class OldRuntimeInstalledErrorContent : ErrorContent
    {
        public override string Title { get { return fb.t("Uninstall Software", "Title text on a 'you must uninstall old Oculus software to continue' error screen.", null); } }
        public override string Description { get { return fb.t("Looks like you have an old version of Oculus Runtime installed. To continue, please uninstall the old version, and then restart your computer and Oculus Setup.", "Body text on a 'you must uninstall old Oculus software to continue' error screen.", null); } }
        public override Uri[] Uris { get { return null; } }
    }

    public class RebootNeededErrorContent : ErrorContent
    {
        public override string Title { get { return fb.t("Restart Computer", "Title text on a 'you must reboot your computer to continue' error screen.", null); } }
        public override string Description { get { return fb.t("To continue, please restart your computer and then restart Oculus Setup.", "Body text on a 'you must reboot your computer to continue' error screen.", null); } }
        public override Uri[] Uris { get { return null; } }
    }

    public class InsufficientDiskSpaceErrorContent : ErrorContent
    {
        /// <summary>
        /// This holds the text for the {required_space} placeholder. It is stored as given, with no
        /// parsing or unit conversion here.
        /// </summary>
        private readonly string _space;

        public InsufficientDiskSpaceErrorContent(string space)
        {
            _space = space;
        }

        public override string Title { get { return fb.t("Not Enough Space", "Title text on a 'your system drive is full' error screen.", null); } }

        public override string Description
        {
            // The dictionary key must equal the name inside the braces. For example, with space
            // "12 GB" the entry {"required_space", "12 GB"} is supplied for the {required_space}
            // token.
            get { return fb.t("Oculus requires {required_space} on your system drive to set up. To continue, please make sure you have sufficient space on your system drive or choose a different drive with more space. Visit Oculus Support to [learn how](0).", "Body text on a 'your system drive is full' error screen. {required_space} is a substitution token and will be replaced by a filesize. Text between brackets will be linkified to an Oculus Support page. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", new Dictionary<string, string>{{"required_space", _space}}); }
        }

        /// <summary>
        /// This is the same address IneligibleDriveSelectedErrorContent uses, and in each class it
        /// serves the (0) token.
        /// </summary>
        public override Uri[] Uris { get { return new[] { new Uri("https://short.vendor.example/28091") }; } }
    }

    public class IneligibleDriveSelectedErrorContent : ErrorContent
    {
        public override string Title { get { return fb.t("Ineligible Drive Selected", "Title text on a 'the drive you have selected is full' error screen.", null); } }

        public override string Description
        {
            // It reads _space, which is declared below. Field order does not matter in C#, and the
            // constructor sets the field before any read.
            get { return fb.t("The drive you selected doesn’t meet the requirements for installation. Oculus requires {required_space} on an internal NTFS drive. Please select a different drive, or visit Oculus Support to [learn more](0).", "Body text on a 'the drive you have selected is full' error screen. {required_space} is a substitution token and will be replaced by a filesize. Text between brackets will be linkified to an Oculus Support page. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", new Dictionary<string, string>{{"required_space", _space}}); }
        }

        public override Uri[] Uris { get { return new[] { new Uri("https://short.vendor.example/28091") }; } }

        private readonly string _space;

        public IneligibleDriveSelectedErrorContent(string space)
        {
            _space = space;
        }
    }

    public class BadOsVersionErrorContent : ErrorContent
    {
        public override string Title { get { return fb.t("Upgrade Required", "Title text on a 'your version of Windows is incompatible with Oculus' error screen.", null); } }
        public override string Description { get { return fb.t("Oculus Setup requires a 64-bit version of either Windows 7 SP1, Windows 8.1, or Windows 10. To continue, please upgrade Windows.", "Body text on a 'your version of Windows is incompatible with Oculus' error screen.", null); } }

        public override Uri[] Uris { get { return null; } }
    }

    public class InstallFailedErrorContent : ErrorContent
    {
        /// <summary>
        /// It shares its title with RebootNeededErrorContent and UnknownErrorContent, so only the
        /// body tells these screens apart.
        /// </summary>
        public override string Title { get { return fb.t("Restart Computer", "Title text on an 'installation failed, please reboot and try again' error screen.", null); } }
        public override string Description { get { return fb.t("Sorry, we encountered an error during installation. Please restart your computer and try running Oculus Setup again. If you still experience issues, contact [Oculus Support](0).", "Body text on an 'installation failed, please reboot and try again' error screen. Text between brackets will be linkified to an Oculus Support page. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", null); } }
        /// <summary>
        /// InstallFailed, InstallFailedAV, DownloadFailed, AlreadyUninstalled and Unknown all link
        /// their (0) token to this same address.
        /// </summary>
        public override Uri[] Uris { get { return new[] { new Uri("https://support.vendor.example") }; } }
    }

    public class InstallFailedAVErrorContent : ErrorContent
    {
        public override string Title { get { return fb.t("Install Blocked", "Title text on an 'installation was prevented by your antivirus software, please disable it and try again' error screen.", null); } }
        public override string Description { get { return fb.t("Your computer has antivirus software that has blocked Oculus from installing. Please disable this software and try again. If this issue persists, contact [Oculus Support](0).", "Body text on an 'installation was prevented by your antivirus software, please disable it and try again' error screen. Text between brackets will be linkified to an Oculus Support page. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", null); } }
        public override Uri[] Uris { get { return new[] { new Uri("https://support.vendor.example") }; } }
    }

    public class DownloadFailedErrorContent : ErrorContent
    {
        public override string Title { get { return fb.t("Check Connection", "Title text on an 'installation failed because the network connection was lost, please check your connection and try again' error screen.", null); } }
        public override string Description { get { return fb.t("Sorry, we encountered an error during installation. Please check your connection and try running Oculus Setup again. If you still experience issues, contact [Oculus Support](0).", "Body text on an 'installation failed because the network connection was lost, please check your connection and try again' error screen. Text between brackets will be linkified to an Oculus Support page. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", null); } }
        public override Uri[] Uris { get { return new[] { new Uri("https://support.vendor.example") }; } }
    }

    public class AlreadyUninstalledErrorContent : ErrorContent
    {
        public override string Title { get { return fb.t("Already Uninstalled", "Title text on an error screen displayed when the Oculus uninstaller is launched when Oculus is not installed.", null); } }
        public override string Description { get { return fb.t("Oculus Setup is already uninstalled. If you’re having trouble, please contact [Oculus Support](0).", "Body text on an error screen displayed when the Oculus uninstaller is launched when Oculus is not installed. Text between brackets will be linkified to an Oculus Support page. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", null); } }
        public override Uri[] Uris { get { return new[] { new Uri("https://support.vendor.example") }; } }
    }

    public class UnknownErrorContent : ErrorContent
    {
        /// <summary>
        /// This screen is generic: going by the notes passed with the text, neither title nor body
        /// names a particular cause.
        /// </summary>
        public override string Title { get { return fb.t("Restart Computer", "Title text on a generic 'something went wrong, please reboot and try again' error screen.", null); } }
        public override string Description { get { return fb.t("Sorry, we encountered an error. Please restart your computer and try running Oculus Setup again. If you still experience issues, contact [Oculus Support](0).", "Body text on a generic 'something went wrong, please reboot and try again' error screen. Text between brackets will be linkified to an Oculus Support page. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", null); } }
        public override Uri[] Uris { get { return new[] { new Uri("https://support.vendor.example") }; } }
    }
}
