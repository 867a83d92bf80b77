// Stand-in for the maker's shared library: an image shown at its own size.
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Daybreak.Gooey
{
    public class SleekImage : Image
    {
        public SleekImage(Uri source)
        {
            Source = new BitmapImage(source);
            Stretch = Stretch.None;
        }
    }
}
