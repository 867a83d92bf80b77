// Stand-in for the maker's shared library: the top-right minimise and close buttons of a
// borderless window.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Daybreak.Gooey
{
    public class SleekCaptionBar : StackPanel
    {
        readonly Button _closeButton;

        public event EventHandler MinimiseClick;
        public event EventHandler CloseClick;

        public bool IsCloseButtonEnabled
        {
            get => _closeButton.IsEnabled;
            set => _closeButton.IsEnabled = value;
        }

        public SleekCaptionBar()
        {
            Orientation = Orientation.Horizontal;
            HorizontalAlignment = HorizontalAlignment.Right;
            VerticalAlignment = VerticalAlignment.Top;

            var minimiseButton = CaptionButton("\u2013");
            minimiseButton.Click += (s, a) => MinimiseClick?.Invoke(this, EventArgs.Empty);
            Children.Add(minimiseButton);

            _closeButton = CaptionButton("\u2715");
            _closeButton.Click += (s, a) => CloseClick?.Invoke(this, EventArgs.Empty);
            Children.Add(_closeButton);
        }

        static Button CaptionButton(string glyph) => new Button
        {
            Content = glyph,
            Width = 46,
            Height = 32,
            Foreground = Brushes.White,
            Background = Brushes.Transparent,
            BorderThickness = new Thickness(0)
        };
    }
}
