/*
 * Lays out the installer window and swaps its step panels. DawnPanel stacks a caption bar, a
 * background image layer, a button panel and a two-row grid that holds a DawnContentView above a
 * DawnStatusPanel. Assigning DawnPanel.Content logs the outgoing step to analytics and places the
 * new panel in the content view. It then copies the new panel's buttons and help link into the
 * other two panels. DawnContentView can swap panels at once or with a slide-and-fade transition.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Daybreak.Gooey;

namespace Dawn.Gooey
{
    public class DawnContentView : Grid
    {
        /// <summary>
        /// These feed TransitionAnimation, so every transition lasts 0.5 seconds and moves the
        /// panel 40 units sideways.
        /// </summary>
        private const double AnimationDuration = 0.5;
        private const double SlideDistance = 40;

        private ContentPanel _content;

        public ContentPanel Content
        {
            get { return _content; }
            set { SetContent(value); }
        }

        /// <summary>
        /// This swap is immediate: the old panel is removed before the new one is added, so the
        /// grid never holds two. Passing null just clears the view.
        /// </summary>
        private void SetContent(ContentPanel newContent)
        {
            if (_content != null)
            {
                Children.Remove(_content);
                _content = null;
            }

            if (newContent != null)
            {
                Children.Add(newContent);
                _content = newContent;
            }
        }

        /// <summary>
        /// The outgoing panel slides left and fades out, and it is removed once its storyboard
        /// completes. Only then does the incoming panel slide in from the right. Both panels are
        /// disabled while moving, so their buttons ignore clicks mid-transition. _content stays
        /// null from the end of the exit until the entrance completes, so Content reads null during
        /// the entrance.
        /// </summary>
        private void SetContentAnimated(ContentPanel newContent)
        {
            Action entrance = () =>
            {
                newContent.IsEnabled = false;
                Children.Add(newContent);
                var storyboard = TransitionInAnimation(newContent);
                storyboard.Completed += (s, e) =>
                {
                    newContent.IsEnabled = true;
                    _content = newContent;
                };
                storyboard.Begin();
            };

            // With nothing shown there is no exit to play. A null target in that case leaves the
            // view empty.
            if (_content == null)
            {
                if (newContent != null) entrance();
                return;
            }

            _content.IsEnabled = false;
            var exitStoryboard = TransitionOutAnimation(_content);
            exitStoryboard.Completed += (s, e) =>
            {
                Children.Remove(_content);
                // The panel is re-enabled after removal, so the same instance is not left disabled
                // if it is shown again later.
                _content.IsEnabled = true;
                _content = null;

                if (newContent != null) entrance();
            };
            exitStoryboard.Begin();
        }

        private static Storyboard TransitionInAnimation(ContentPanel content)
        {
            return TransitionAnimation(content, true);
        }

        private static Storyboard TransitionOutAnimation(ContentPanel content)
        {
            return TransitionAnimation(content, false);
        }

        /// <summary>
        /// This builds one storyboard that animates TranslateTransform.X and Opacity together.
        /// Inwards: X goes 40 to 0 and opacity 0 to 1 with ease-out, decelerating into place.
        /// Outwards: X goes 0 to -40 and opacity 1 to 0 with ease-in, accelerating away. Both
        /// animations share one PowerEase instance.
        /// </summary>
        private static Storyboard TransitionAnimation(ContentPanel content, bool inwards)
        {
            var storyboard = new Storyboard();
            var easing = new PowerEase { EasingMode = inwards ? EasingMode.EaseOut : EasingMode.EaseIn };

            //slider animation
            var sliderAnimation = new DoubleAnimation
            {
                EasingFunction = easing,
                From = inwards ? SlideDistance : 0,
                To = inwards ? 0 : -SlideDistance,
                Duration = TimeSpan.FromSeconds(AnimationDuration)
            };

            // A fresh TranslateTransform replaces any existing RenderTransform, because the
            // property path below only resolves when the transform is a TranslateTransform.
            content.RenderTransform = new TranslateTransform();
            Storyboard.SetTarget(sliderAnimation, content);
            Storyboard.SetTargetProperty(sliderAnimation, new PropertyPath("RenderTransform.(TranslateTransform.X)"));
            storyboard.Children.Add(sliderAnimation);

            //fade animation
            var fadeAnimation = new DoubleAnimation
            {
                EasingFunction = easing,
                From = inwards ? 0f : 1f,
                To = inwards ? 1f : 0f,
                Duration = TimeSpan.FromSeconds(AnimationDuration)
            };
            Storyboard.SetTarget(fadeAnimation, content);
            Storyboard.SetTargetProperty(fadeAnimation, new PropertyPath(OpacityProperty));
            storyboard.Children.Add(fadeAnimation);

            return storyboard;
        }
    }

    public class DawnPanel : Grid
    {
        private readonly Grid _underlayGrid;
        private readonly Grid _contentGrid;
        private readonly DawnButtonPanel _buttonPanel;
        private readonly DawnContentView _contentView;
        private readonly DawnStatusPanel _statusPanel;
        private readonly SleekCaptionBar _captionBar;

        public ContentPanel Content
        {
            get { return _contentView.Content; }
            set
            {
                // The step being left is logged before the swap, using the outgoing panel's own
                // analytics values.
                if (_contentView.Content != null)
                {
                    DawnAnalytics.LogWaterfallStep(_contentView.Content);
                }

                // This uses DawnContentView's immediate swap, not the animated one.
                _contentView.Content = value;

                // A null value clears the view but leaves the previous buttons and help link in
                // place.
                if (value != null)
                {
                    _buttonPanel.Buttons = value.GetButtons();
                    _statusPanel.SetHelpCenterUri(value.HelpCenterUri);
                }
            }
        }

        public bool IsCloseButtonEnabled
        {
            set { _captionBar.IsCloseButtonEnabled = value; }
        }

        public bool IsSpinnerVisible
        {
            set { _statusPanel.IsSpinnerVisible = value; }
        }
        public string StatusText
        {
            set { _statusPanel.StatusText = value; }
        }

        /// <summary>
        /// This rebuilds the help link text for the current language and keeps the stored address.
        /// </summary>
        public void OnLanguageChanged()
        {
            _statusPanel.UpdateHelpCenter();
        }

        public DawnPanel(Window window)
        {
            Background = System.Windows.Media.Brushes.Black;

            // Caption Panel
            _captionBar = new SleekCaptionBar();
            _captionBar.MinimiseClick += (s, a) => window.WindowState = WindowState.Minimized;
            _captionBar.CloseClick += (s, a) => window.Close();
            // The caption bar at 9001 stays above everything; the content grid sits at 10 and the
            // underlay at 0.
            SetZIndex(_captionBar, 9001);
            Children.Add(_captionBar);

            // Underlay Grid
            _underlayGrid = new Grid();
            SetZIndex(_underlayGrid, 0);
            Children.Add(_underlayGrid);

            _underlayGrid.Background = new ImageBrush(new BitmapImage(Assets.AssetUri("gradient.png")));

            // Content Grid
            _contentGrid = new Grid();
            SetZIndex(_contentGrid, 10);

            //first row is the content view, second one is the status bar
            _contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            // The step panel sits 96 from the left and 84 from the top, with a fixed width of 392.
            // It is centred vertically in the star row, which takes all the height left after the
            // 72-high status row.
            _contentView = new DawnContentView
            {
                Margin = new Thickness(96, 84, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Width = 392
            };
            Grid.SetRow(_contentView, 0);
            _contentGrid.Children.Add(_contentView);

            _contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(72) });
            _statusPanel = new DawnStatusPanel();
            Grid.SetRow(_statusPanel, 1);
            _contentGrid.Children.Add(_statusPanel);


            // The button panel keeps the default ZIndex of 0. Because it is added after the
            // underlay, it draws above the background but beneath the content grid.
            _buttonPanel = new DawnButtonPanel();
            Children.Add(_buttonPanel);

            Children.Add(_contentGrid);
        }
    }

    public class DawnStatusPanel : StackPanel
    {
        private const double SpinnerAnimationDuration = 1.0f;

        private readonly SleekImage _loadingSpinner;
        private readonly TextBlock _statusText;
        private readonly HelpCenter _helpCenter;

        public bool IsSpinnerVisible
        {
            set
            {
                // Hidden, unlike Collapsed, keeps the spinner's space in the row, so the status
                // text does not shift when the spinner toggles.
                _loadingSpinner.Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
        }

        public string StatusText
        {
            set { _statusText.Text = value; }
        }

        public void UpdateHelpCenter()
        {
            _helpCenter.Update();
        }

        public void SetHelpCenterUri(string uri)
        {
            _helpCenter.Update(uri);
        }

        public DawnStatusPanel()
        {
            Orientation = Orientation.Horizontal;

            _helpCenter = new HelpCenter { Margin = new Thickness(24, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center };
            Children.Add(_helpCenter);

            _loadingSpinner = new SleekImage(Assets.AssetUri("loading-spinner.png"))
            {
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(36, 0, 0, 0),
                UseLayoutRounding = true,
                Visibility = Visibility.Hidden
            };
            Children.Add(_loadingSpinner);
            // The rotation starts once the image is loaded. A RotateTransform about the image
            // centre is driven from 0 to 360 degrees every second and repeats forever.
            _loadingSpinner.Loaded += (sender, args) =>
            {
                var animation = new DoubleAnimation
                {
                    From = 0,
                    To = 360,
                    BeginTime = TimeSpan.FromSeconds(0),
                    Duration = TimeSpan.FromSeconds(SpinnerAnimationDuration),
                    RepeatBehavior = RepeatBehavior.Forever
                };
                _loadingSpinner.RenderTransform = new RotateTransform();
                _loadingSpinner.RenderTransformOrigin = new Point(0.5, 0.5);
                _loadingSpinner.RenderTransform.BeginAnimation(RotateTransform.AngleProperty, animation);
            };

            _statusText = new TextBlock
            {
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(8, 0, 0, 0),
                Style = Assets.StatusTextStyle()
            };
            Children.Add(_statusText);
        }

        /// <summary>
        /// The address is kept in Uri so that Update() can rebuild the label, for example after a
        /// language change, without the caller passing the address again.
        /// </summary>
        public class HelpCenter : LinkBlock
        {
            private string Uri;

            /// <summary>
            /// This default address holds until a panel supplies its own through SetHelpCenterUri.
            /// </summary>
            public HelpCenter()
            {
                Update("https://support.vendor.example/rift/");
            }

            public void Update(string uri)
            {
                Uri = uri;
                Update();
            }

            public void Update()
            {
                UpdateLink(fb.t("Help Center", "Link to the Oculus help center website", null), Uri);
                Link.Style = Assets.HelpCenterStyle();
            }

            /// <summary>
            /// Hovering turns the link white, and leaving restores Colours.Black4.
            /// </summary>
            protected override void OnMouseEnter(MouseEventArgs e)
            {
                base.OnMouseEnter(e);
                Link.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
            }

            protected override void OnMouseLeave(MouseEventArgs e)
            {
                base.OnMouseLeave(e);
                Link.Foreground = new SolidColorBrush(Colours.Black4);
            }
        }
    }
}
