/*
 * Defines the error screens the setup can show. Each ErrorContent subclass supplies a title, a
 * description and an optional list of link targets. GetPanel turns these into an ErrorPanel whose
 * body receives the description together with those targets. ErrorPanel offers one Quit button
 * that goes through the inherited OnContinue, so leaving an error page reaches the host the same
 * way as moving on from any other screen. Callers pick the subclass that matches the failure and
 * show the panel it returns.
 */
using System;
using System.Collections.Generic;

namespace Dawn.Gooey {
	/// <summary>
	/// Generic error screen; the title and description arrive already prepared, so this class adds
	/// no text of its own.
	/// </summary>
	public class ErrorPanel : ContentPanel {
		public override string AnalyticsWaterfallStep => "error";
		public override string AnalyticsProgressionType => "auto";

		/// <summary>
		/// Callers may pass any number of link targets. When an array variable that holds null is
		/// passed, as ErrorContent does for pages without links, the params array itself is null
		/// rather than an array containing one null.
		/// </summary>
		public ErrorPanel(string title, string description, params Uri[] uris) {
			Children.Add(new TitleTextBlock(title));
			Children.Add(new BodyTextBlock(description, uris));
		}

		/// <summary>
		/// The single button is labelled Quit but fires OnContinue; what quitting means is left to
		/// whatever handles the continuation.
		/// </summary>
		public override List<SleekTextButton> GetButtons() {
			SleekTextButton quitButton = new SleekTextButton { Text = L10n.Quit };
			quitButton.Click += (sender, args) => {
				OnContinue();
			};

			return new List<SleekTextButton> { quitButton };
		}
	}

	/// <summary>
	/// Base for one error page's content. Subclasses only supply the three values below, and
	/// GetPanel is the one place they are combined.
	/// </summary>
	public abstract class ErrorContent {
		public abstract string Title { get; }
		public abstract string Description { get; }
		/// <summary>
		/// Entry n is the target for the [text](n) token in Description, so the length and order of
		/// this array must agree with the tokens. Null means the description has no links.
		/// </summary>
		public abstract Uri[] Uris { get; }

		/// <summary>
		/// Reads each property at call time and builds a new panel on every call, so two panels
		/// from the same content share nothing.
		/// </summary>
		public ErrorPanel GetPanel() {
			return new ErrorPanel(Title, Description, Uris);
		}
	}

	/// <summary>
	/// Used when this setup program must be replaced by a newer one; its one link target is token 0
	/// in the description.
	/// </summary>
	public class OutdatedInstallerErrorContent : ErrorContent {
		public override string Title =>
			fb.t("Update Required", "Title text on a 'you must download a newer version of this application to continue' error screen.", null);

		public override string Description =>
			fb.t("Looks like you’re using an old version of Link Setup. To continue, download the latest version at [https://www.meta.com/quest/setup/](0).", "Body text on an error screen. Text between brackets will be linkified to the download page (the English text displays a URL, but the text does not affect the link). (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", null);

		public override Uri[] Uris => new[] {
			new Uri("https://www.meta.com/quest/setup/")
		};
	}

	/// <summary>
	/// Plain text only: the description has no link tokens, which matches the null Uris.
	/// </summary>
	public class ConnectionFailureErrorContent : ErrorContent {
		public override string Title =>
			fb.t("Can’t Connect", "Title text on a network connection error screen.", null);

		public override string Description =>
			fb.t("Looks like we can’t reach the Link server. Please check your connection.", "Body text on a network connection error screen.", null);

		public override Uri[] Uris => null;
	}

	/// <summary>
	/// No links; the page states a CPU feature requirement and offers nothing to act on except
	/// quitting.
	/// </summary>
	public class UnsupportedCpuErrorContent : ErrorContent {
		public override string Title =>
			fb.t("Unsupported CPU", "Title text on a 'your computer is unsupported and installation cannot continue' screen.", null);

		public override string Description =>
			fb.t("Link requires a CPU with SSE 4.2 support.", "Body text on a 'your computer is unsupported and installation cannot continue' screen.", null);

		public override Uri[] Uris => null;
	}

	/// <summary>
	/// The description holds two link tokens, 0 and 1, so Uris lists two targets in that same
	/// order; swapping them would point each hotfix name at the other one's page.
	/// </summary>
	public class MissingHotfixesErrorContent : ErrorContent {
		public override string Title =>
			fb.t("Update Required", "Title text on a 'you must install Windows updates to continue' error screen.", null);

		public override string Description =>
			fb.t("Link Setup requires the [KB2670838](0) and [KB3033929](1) Windows 7 hotfixes. Please install these updates and run Link Setup again.", "Body text on a 'you must install Windows updates to continue' error screen. Text between brackets will be linkified to the appropriate Microsoft website. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", null);

		public override Uri[] Uris => new[] {
			new Uri("https://www.microsoft.com/en-us/download/details.aspx?id=36805"),
			new Uri("https://www.microsoft.com/en-us/download/details.aspx?id=46148")
		};
	}

	/// <summary>
	/// No links; the text tells the user to remove the older runtime, then restart both the
	/// computer and this setup.
	/// </summary>
	public class OldRuntimeInstalledErrorContent : ErrorContent {
		public override string Title =>
			fb.t("Uninstall Software", "Title text on a 'you must uninstall old Link software to continue' error screen.", null);

		public override string Description =>
			fb.t("Looks like you have an old version of Link Runtime installed. To continue, please uninstall the old version, and then restart your computer and Link Setup.", "Body text on a 'you must uninstall old Link software to continue' error screen.", null);

		public override Uri[] Uris => null;
	}

	/// <summary>
	/// No links; it has the same title text as the install-failed and unknown error pages but no
	/// support link.
	/// </summary>
	public class RebootNeededErrorContent : ErrorContent {
		public override string Title =>
			fb.t("Restart Computer", "Title text on a 'you must reboot your computer to continue' error screen.", null);

		public override string Description =>
			fb.t("To continue, please restart your computer and then restart Link Setup.", "Body text on a 'you must reboot your computer to continue' error screen.", null);

		public override Uri[] Uris => null;
	}

	/// <summary>
	/// The required size is fixed at construction and inserted into the description wherever the
	/// {required_space} token appears.
	/// </summary>
	public class InsufficientDiskSpaceErrorContent : ErrorContent {
		/// <summary>
		/// Text for the size, passed in already formatted; for example, a value of "2 GB" would
		/// appear where the token is.
		/// </summary>
		readonly string _space;

		public InsufficientDiskSpaceErrorContent(string space) {
			_space = space;
		}

		public override string Title =>
			fb.t("Not Enough Space", "Title text on a 'your system drive is full' error screen.", null);

		/// <summary>
		/// The dictionary key must spell the token name inside the braces exactly, because that key
		/// is the only tie between the value and its place in the text.
		/// </summary>
		public override string Description =>
			fb.t("Link requires {required_space} on your system drive to set up. To continue, please make sure you have sufficient space on your system drive or choose a different drive with more space. Visit Quest Support to [learn how](0).", "Body text on a 'your system drive is full' error screen. {required_space} is a substitution token and will be replaced by a filesize. Text between brackets will be linkified to a Meta Quest Support page. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", new Dictionary<string, string> { { "required_space", _space } });

		/// <summary>
		/// Shares its single link target with IneligibleDriveSelectedErrorContent.
		/// </summary>
		public override Uri[] Uris => new[] { new Uri("https://ocul.us/28091") };
	}

	/// <summary>
	/// Uses the same size substitution as InsufficientDiskSpaceErrorContent, for when the drive the
	/// user chose cannot take the install.
	/// </summary>
	public class IneligibleDriveSelectedErrorContent : ErrorContent {
		readonly string _space;

		public override string Title =>
			fb.t("Ineligible Drive Selected", "Title text on a 'the drive you have selected is full' error screen.", null);

		public override string Description =>
			fb.t("The drive you selected doesn’t meet the requirements for installation. Link requires {required_space} on an internal NTFS drive. Please select a different drive, or visit Quest Support to [learn more](0).", "Body text on a 'the drive you have selected is full' error screen. {required_space} is a substitution token and will be replaced by a filesize. Text between brackets will be linkified to a Meta Quest Support page. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", new Dictionary<string, string> { { "required_space", _space } });

		public override Uri[] Uris => new[] { new Uri("https://ocul.us/28091") };

		/// <summary>
		/// The constructor comes after the properties here, but member order makes no difference:
		/// _space is set before any property can be read.
		/// </summary>
		public IneligibleDriveSelectedErrorContent(string space) {
			_space = space;
		}
	}

	/// <summary>
	/// No links; the text lists the supported Windows versions.
	/// </summary>
	public class BadOsVersionErrorContent : ErrorContent {
		public override string Title =>
			fb.t("Upgrade Required", "Title text on a 'your version of Windows is incompatible with Link' error screen.", null);

		public override string Description =>
			fb.t("Link Setup requires a 64-bit version of either Windows 7 SP1, Windows 8.1, or Windows 10. To continue, please upgrade Windows.", "Body text on a 'your version of Windows is incompatible with Link' error screen.", null);

		public override Uri[] Uris => null;
	}

	/// <summary>
	/// Shown after a failed install. Its one link, token 0, goes to the general support page that
	/// the antivirus, download and already-uninstalled pages also use.
	/// </summary>
	public class InstallFailedErrorContent : ErrorContent {
		public override string Title =>
			fb.t("Restart Computer", "Title text on an 'installation failed, please reboot and try again' error screen.", null);

		public override string Description =>
			fb.t("Sorry, we encountered an error during installation. Please restart your computer and try running Link Setup again. If you still experience issues, contact [Quest Support](0).", "Body text on an 'installation failed, please reboot and try again' error screen. Text between brackets will be linkified to a Meta Quest Support page. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", null);

		public override Uri[] Uris => new[] { new Uri("https://www.meta.com/help/quest/") };
	}

	/// <summary>
	/// Same layout as InstallFailedErrorContent, for an install that antivirus software blocked.
	/// </summary>
	public class InstallFailedAVErrorContent : ErrorContent {
		public override string Title =>
			fb.t("Install Blocked", "Title text on an 'installation was prevented by your antivirus software, please disable it and try again' error screen.", null);

		public override string Description =>
			fb.t("Your computer has antivirus software that has blocked Link from installing. Please disable this software and try again. If this issue persists, contact [Quest Support](0).", "Body text on an 'installation was prevented by your antivirus software, please disable it and try again' error screen. Text between brackets will be linkified to a Meta Quest Support page. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", null);

		public override Uri[] Uris => new[] { new Uri("https://www.meta.com/help/quest/") };
	}

	/// <summary>
	/// Same single support link, for an install that failed because of a connection problem.
	/// </summary>
	public class DownloadFailedErrorContent : ErrorContent {
		public override string Title =>
			fb.t("Check Connection", "Title text on an 'installation failed because the network connection was lost, please check your connection and try again' error screen.", null);

		public override string Description =>
			fb.t("Sorry, we encountered an error during installation. Please check your connection and try running Link Setup again. If you still experience issues, contact [Quest Support](0).", "Body text on an 'installation failed because the network connection was lost, please check your connection and try again' error screen. Text between brackets will be linkified to a Meta Quest Support page. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", null);

		public override Uri[] Uris => new[] { new Uri("https://www.meta.com/help/quest/") };
	}

	/// <summary>
	/// Used when uninstall is started while nothing is installed.
	/// </summary>
	public class AlreadyUninstalledErrorContent : ErrorContent {
		public override string Title =>
			fb.t("Already Uninstalled", "Title text on an error screen displayed when the Link uninstaller is launched when Link is not installed.", null);

		public override string Description =>
			fb.t("Link Setup is already uninstalled. If you’re having trouble, please contact [Quest Support](0).", "Body text on an error screen displayed when the Link uninstaller is launched when Link is not installed. Text between brackets will be linkified to a Meta Quest Support page. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", null);

		public override Uri[] Uris => new[] { new Uri("https://www.meta.com/help/quest/") };
	}

	/// <summary>
	/// Generic page whose text names no specific cause; it shares its title with the reboot and
	/// install-failed pages.
	/// </summary>
	public class UnknownErrorContent : ErrorContent {
		public override string Title =>
			fb.t("Restart Computer", "Title text on a generic 'something went wrong, please reboot and try again' error screen.", null);

		public override string Description =>
			fb.t("Sorry, we encountered an error. Please restart your computer and try running Link Setup again. If you still experience issues, contact [Quest Support](0).", "Body text on a generic 'something went wrong, please reboot and try again' error screen. Text between brackets will be linkified to a Meta Quest Support page. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)", null);

		public override Uri[] Uris => new[] { new Uri("https://www.meta.com/help/quest/") };
	}
}
