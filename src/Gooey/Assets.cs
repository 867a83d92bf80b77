/*
 * Supplies the wizard's shared resources: pack URIs for bundled images, copying of embedded
 * resources to disk, three text styles and the strings no single screen owns. Every style method
 * builds a new Style on each call, and every string property runs its lookup again on each read,
 * so nothing here is cached or shared between controls.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Daybreak.Core;
using Daybreak.Gooey;

namespace Dawn.Gooey
{
    public static class Assets
    {
        /// <summary>
        /// The file name is appended to the Assets folder of the application's own resources as
        /// given, with no escaping or checking.
        /// </summary>
        public static Uri AssetUri(string filename) => new Uri("pack://application:,,,/Assets/" + filename);

        /// <summary>
        /// Copies the embedded resource named "Dawn.Assets." plus assetName into a file of the same
        /// name in destinationDir. FileMode.Create truncates any existing file first, and when no
        /// resource has that name the stream is null, so the call still leaves a zero-length file
        /// behind.
        /// </summary>
        public static void ExtractAsset(string destinationDir, string assetName)
        {
            Lumberjack.Log(Lumberjack.Severity.Debug, $"Extracting asset '{assetName}'.");

            var filepath = Path.Combine(destinationDir, assetName);
            using (var output = new FileStream(filepath, FileMode.Create))
            using (var resource = Assembly.GetExecutingAssembly().GetManifestResourceStream("Dawn.Assets." + assetName))
            {
                resource?.CopyTo(output);
            }
        }

        /// <summary>
        /// Status paragraphs: 16-unit wrapped text with a fixed 24-unit line height, so line
        /// spacing stays even whatever the font metrics, and a 12-unit gap below each paragraph.
        /// </summary>
        public static Style StatusTextStyle() => new Style(typeof(TextBlock))
        {
            Setters =
            {
                new Setter(TextBlock.ForegroundProperty, new SolidColorBrush(Colours.Black4)),
                new Setter(TextBlock.FontFamilyProperty, Daybreak.Gooey.Assets.RegularFontFamily),
                new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap),
                new Setter(TextBlock.FontSizeProperty, 16.0),
                new Setter(FrameworkElement.MarginProperty, new Thickness(0.0, 0.0, 0.0, 12.0)),
                new Setter(TextBlock.LineStackingStrategyProperty, LineStackingStrategy.BlockLineHeight),
                new Setter(TextBlock.LineHeightProperty, 24.0)
            }
        };

        /// <summary>
        /// Matches the status style's size, colour and font so a help-centre hyperlink blends into
        /// the surrounding text at normal weight.
        /// </summary>
        public static Style HelpCenterStyle() => new Style(typeof(Hyperlink))
        {
            Setters =
            {
                new Setter(TextElement.FontSizeProperty, 16.0),
                new Setter(TextElement.ForegroundProperty, new SolidColorBrush(Colours.Black4)),
                new Setter(TextElement.FontWeightProperty, FontWeights.Normal),
                new Setter(TextElement.FontFamilyProperty, Daybreak.Gooey.Assets.RegularFontFamily)
            }
        };

        /// <summary>
        /// Small 12-unit semi-bold style, used for section headings such as the install-location
        /// label.
        /// </summary>
        public static Style InstallSectionStyle() => new Style(typeof(TextBlock))
        {
            Setters =
            {
                new Setter(TextBlock.FontFamilyProperty, Daybreak.Gooey.Assets.RegularFontFamily),
                new Setter(TextBlock.ForegroundProperty, new SolidColorBrush(Colours.Black4)),
                new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap),
                new Setter(TextBlock.FontSizeProperty, 12.0),
                new Setter(TextBlock.FontWeightProperty, FontWeights.SemiBold)
            }
        };
    }

    /// <summary>
    /// Each member is expression-bodied, so the translation lookup runs on every read and a value
    /// read after the locale changes comes from a new lookup.
    /// </summary>
    public static class OrphanStrings
    {
        public static string WindowTitle => fb.t("Link Setup", "Window title for the Link Setup application.");

        public static string ExitConfirmationAlertBoxTitle => fb.t("Confirm", "Title text of a Yes/No dialog box.");

        public static string ExitConfirmationAlertBoxText => fb.t("Are you sure you want to exit?", "Body of a Yes/No dialog box, displayed when the user attempts to quit the application.");

        public static string InstallTitle => fb.t("Install Link Software", "Title text on confirm installation and downloading/installing screens.");
        
        public static class StatusTexts
        {
            public static string Working => fb.t("Working…", "Status text, displayed alongside an indeterminate progress spinner; displayed while the installer performs short chunks of work.");
            public static string CleaningUp => fb.t("Cleaning up…", "Status text, displayed alongside an indeterminate progress spinner; displayed when an installation is cancelled, while the installer reverts its work.");
            public static string VerifyingSystemSetup => fb.t("Verifying system setup…", "Status text, displayed alongside an indeterminate progress spinner; displayed while the installer confirms the computer meets install requirements.");
        }

        public static class Buttons
        {
            public static string Repair => fb.t("Repair", "Button label to repair (reinstall, preserving data) an existing Link installation.");

            public static string Uninstall => fb.t("Uninstall", "Button label to uninstall an existing Link installation.");

            public static string Update => fb.t("Update", "Button label to update an existing Link installation.");

            public static string OpenOculus => fb.t("Open Link", "Button label to launch the existing Link installation, exiting the installer.");
        }
    }
}
