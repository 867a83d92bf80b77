/*
 * Shows a borderless, fixed-size, centred window that first fades a logo in and out on a black
 * background. When that finishes, it swaps its content to the main panel and fades the panel in.
 * CloseEnabled can block closing and also sets the panel's close button to match. A hook on the
 * window handle calls ShowWindow when the registered WM_SHOW_DAWN message arrives, and dragging
 * anywhere on the window moves it.
 */
namespace Dawn.Gooey
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using Dawn;
    using Daybreak.Gooey;

    public class DawnWindow : SleekWindow
    {
        public readonly DawnPanel MainPanel;

        /// <summary>
        /// Value is in seconds. The splash waits half of it (0.6 s), fades in over 1.2 s and back
        /// out over another 1.2 s, so the main panel appears about 3 s after load.
        /// </summary>
        private const double AnimationDuration = 1.2f;

        /// <summary>
        /// Makes OnLoaded build the splash only once, so a repeated Loaded event can't restart it.
        /// </summary>
        private bool _loaded;

        public bool CloseEnabled
        {
            get
            {
                return _closeEnabled;
            }

            set
            {
                _closeEnabled = value;
                MainPanel.IsCloseButtonEnabled = value;
            }
        }

        private bool _closeEnabled = true;

        public DawnWindow()
        {
            Width = 1024;
            Height = 768;
            ResizeMode = ResizeMode.CanMinimize;
            WindowStyle = WindowStyle.None;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Background = Brushes.Black;
            Loaded += OnLoaded;
            // The panel is built now but only becomes Content after the splash completes.
            MainPanel = new DawnPanel(this);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (!CloseEnabled)
            {
                // Cancel is set before base.OnClosing raises the Closing event, so any handler
                // already sees the close as cancelled.
                e.Cancel = true;
            }

            base.OnClosing(e);
        }

        protected override void OnMouseDrag(MouseEventArgs e)
        {
            // The window has no title bar because its style is None, so a drag on any area moves
            // it.
            DragMove();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_loaded)
            {
                return;
            }

            _loaded = true;

            var image = new SleekImage(Assets.AssetUri("logomark.png"))
            {
                UseLayoutRounding = true,
            };

            // Starting at opacity 0 keeps the logo hidden during the 0.6 s BeginTime delay.
            var grid = new Grid()
            {
                Opacity = 0,
            };
            grid.Children.Add(image);

            var splashAnimation = new DoubleAnimation
            {
                AutoReverse = true,
                EasingFunction = new PowerEase { EasingMode = EasingMode.EaseInOut },
                From = 0,
                To = 1,
                Duration = new Duration(TimeSpan.FromSeconds(
                    AnimationDuration)),
                BeginTime = TimeSpan.FromSeconds(
                    AnimationDuration * 0.5),
            };
            // With AutoReverse, Completed fires only after the reverse pass, once the logo has
            // faded back out.
            splashAnimation.Completed += OnSplashCompleted;

            Content = grid;
            grid.BeginAnimation(OpacityProperty, splashAnimation);
        }

        private void OnSplashCompleted(object sender, EventArgs e)
        {
            // Setting opacity to 0 before the swap keeps the panel from showing at full opacity
            // for a frame before its fade starts.
            MainPanel.Opacity = 0;
            var foregroundAnimation = new DoubleAnimation
            {
                EasingFunction = new PowerEase { EasingMode = EasingMode.EaseInOut },
                From = 0,
                To = 1,
                Duration = new Duration(TimeSpan.FromSeconds(
                    AnimationDuration)),
            };

            Content = MainPanel;
            MainPanel.BeginAnimation(OpacityProperty, foregroundAnimation);
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // The hook is added only when the window is backed by an HwndSource; without one,
            // WM_SHOW_DAWN is never seen.
            if (PresentationSource.FromVisual(this) is HwndSource source)
            {
                source.AddHook(WndProc);
            }
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == Constants.Win32.WmShowDawn)
            {
                ShowWindow();
            }
            // handled is left false and zero is returned, so every message, this one included,
            // still goes on to normal processing.
            return IntPtr.Zero;
        }
    }
}
