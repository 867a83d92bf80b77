/*
 * Supplies the installer's UI resources: pack URIs for images in the Assets folder, copying of
 * embedded manifest resources to disk, and factory methods that build WPF styles for status text,
 * help links and install-section headings. The styles share the Colours.Black4 brush colour and
 * RegularFontFamily. The font is written as Daybreak.Gooey.Assets because a bare Assets inside
 * this class would resolve to this class.
 */
using Daybreak.Core;
using Daybreak.Gooey;
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Media.Animation;

namespace Dawn.Gooey
{
    public static class Assets
    {
        /// <summary>
        /// The filename is appended to a WPF pack URI for the application's Assets folder, so
        /// "logomark.png" becomes the resource at Assets/logomark.png in the application package.
        /// </summary>
        public static Uri AssetUri(string filename) => new Uri($"pack://application:,,,/Assets/{filename}");

        public static void ExtractAsset(string destinationDir, string assetName)
        {
            Lumberjack.Log(Lumberjack.Severity.Debug, $"Extracting asset '{assetName}'.");

            // FileMode.Create overwrites any existing file of the same name.
            using (var stream = new FileStream(Path.Combine(destinationDir, assetName), FileMode.Create))
            using (var source = Assembly.GetExecutingAssembly().GetManifestResourceStream($"Dawn.Assets.{assetName}"))
            {
                // GetManifestResourceStream returns null for an unknown name, so the copy is
                // skipped and the destination file is left empty.
                source?.CopyTo(stream);
            }
        }

        /// <summary>
        /// Each call builds a new Style. BlockLineHeight with a LineHeight of 24 gives every
        /// wrapped line the same 24-unit height whatever the font metrics, and the margin adds 12
        /// below each block.
        /// </summary>
        public static Style StatusTextStyle() =>
            new Style(typeof(TextBlock))
            {
                Setters =
                {
                    new Setter(TextBlock.ForegroundProperty, new SolidColorBrush(Colours.Black4)),
                    new Setter(TextBlock.FontFamilyProperty, Daybreak.Gooey.Assets.RegularFontFamily),
                    new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap),
                    new Setter(TextBlock.FontSizeProperty, 16d),
                    new Setter(FrameworkElement.MarginProperty, new Thickness(0, 0, 0, 12)),
                    new Setter(TextBlock.LineStackingStrategyProperty, LineStackingStrategy.BlockLineHeight),
                    new Setter(TextBlock.LineHeightProperty, 24d),
                }
            };

        /// <summary>
        /// Targets Hyperlink, so the setters use TextElement properties rather than TextBlock ones.
        /// </summary>
        public static Style HelpCenterStyle() =>
            new Style(typeof(Hyperlink))
            {
                Setters =
                {
                    new Setter(TextElement.FontSizeProperty, 16d),
                    new Setter(TextElement.ForegroundProperty, new SolidColorBrush(Colours.Black4)),
                    new Setter(TextElement.FontWeightProperty, FontWeights.Normal),
                    new Setter(TextElement.FontFamilyProperty, Daybreak.Gooey.Assets.RegularFontFamily),
                }
            };

        /// <summary>
        /// Builds a small semi-bold heading style at size 12;
        /// InstallConfirmContentPanel.InstallSectionTextBlock applies it.
        /// </summary>
        public static Style InstallSectionStyle() =>
            new Style(typeof(TextBlock))
            {
                Setters =
                {
                    new Setter(TextBlock.FontFamilyProperty, Daybreak.Gooey.Assets.RegularFontFamily),
                    new Setter(TextBlock.ForegroundProperty, new SolidColorBrush(Colours.Black4)),
                    new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap),
                    new Setter(TextBlock.FontSizeProperty, 12d),
                    new Setter(TextBlock.FontWeightProperty, FontWeights.SemiBold),
                }
            };
    }
}
