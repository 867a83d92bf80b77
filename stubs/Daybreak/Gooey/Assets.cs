// Stand-in for the maker's shared library: its shared font and text style.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Daybreak.Gooey
{
    public static class Assets
    {
        public static FontFamily RegularFontFamily => new FontFamily("Segoe UI");

        /// <summary>Small status text below a progress bar.</summary>
        public static Style ProgressStatusTextStyle() => new Style(typeof(TextBlock))
        {
            Setters =
            {
                new Setter(TextBlock.FontFamilyProperty, RegularFontFamily),
                new Setter(TextBlock.ForegroundProperty, new SolidColorBrush(Colours.Black4)),
                new Setter(TextBlock.FontSizeProperty, 14.0),
                new Setter(FrameworkElement.MarginProperty, new Thickness(0.0, 12.0, 0.0, 0.0))
            }
        };
    }
}
