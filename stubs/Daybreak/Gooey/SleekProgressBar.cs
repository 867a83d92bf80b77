// Stand-in for the maker's shared library: a progress bar driven by a 0 to 1 fraction.
using System.Windows.Controls;
using System.Windows.Media;

namespace Daybreak.Gooey
{
    public class SleekProgressBar : ProgressBar
    {
        public SleekProgressBar()
        {
            Minimum = 0;
            Maximum = 1;
            Height = 4;
            Foreground = Brushes.White;
            Background = new SolidColorBrush(Color.FromRgb(0x44, 0x47, 0x4C));
            BorderThickness = new System.Windows.Thickness(0);
        }

        public double ProgressValue
        {
            get => Value;
            set => Value = value;
        }
    }
}
