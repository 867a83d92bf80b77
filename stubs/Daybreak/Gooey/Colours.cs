// Stand-in for the maker's shared library: its colour palette, only the colour the program uses.
using System.Windows.Media;

namespace Daybreak.Gooey
{
    public static class Colours
    {
        /// <summary>Light grey for text on the dark background.</summary>
        public static Color Black4 => Color.FromRgb(0xBE, 0xC3, 0xC9);
    }
}
