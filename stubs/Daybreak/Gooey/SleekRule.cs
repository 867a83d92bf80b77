// Stand-in for the maker's shared library: a thin horizontal rule.
using System.Windows.Controls;
using System.Windows.Media;

namespace Daybreak.Gooey
{
    public class SleekRule : Border
    {
        public SleekRule()
        {
            Height = 1;
            Background = new SolidColorBrush(Colours.Black4);
        }
    }
}
