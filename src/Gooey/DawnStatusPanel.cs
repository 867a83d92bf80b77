/*
 * Draws the status strip as a horizontal row: help link, then spinner, then status text. DawnPanel
 * drives it through the setter-only properties and the two help center methods. The nested
 * HelpCenter keeps the current link target, so the link text can be rebuilt later without passing
 * the target again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Daybreak.Gooey;

namespace Dawn.Gooey {
	public class DawnStatusPanel : StackPanel {
		const double SpinnerAnimationDuration = 1;

		readonly SleekImage _loadingSpinner;
		readonly TextBlock _statusText;
		readonly HelpCenter _helpCenter;

		public bool IsSpinnerVisible {
			// Hidden rather than Collapsed keeps the spinner's space, so the status text doesn't
			// shift when the spinner appears.
			set => _loadingSpinner.Visibility = value ? Visibility.Visible : Visibility.Hidden;
		}

		public string StatusText {
			set => _statusText.Text = value;
		}

		public void UpdateHelpCenter() {
			_helpCenter.Update();
		}

		/// <summary>
		/// Stores the target and rebuilds the link; UpdateHelpCenter rebuilds the link with the
		/// stored target instead.
		/// </summary>
		public void SetHelpCenterUri(string uri) {
			_helpCenter.Update(uri);
		}

		public DawnStatusPanel() {
			Orientation = Orientation.Horizontal;

			_helpCenter = new HelpCenter {
				Margin = new Thickness(24, 0, 0, 0),
				VerticalAlignment = VerticalAlignment.Center
			};

			Children.Add(_helpCenter);

			_loadingSpinner = new SleekImage(Assets.AssetUri("loading-spinner.png")) {
				VerticalAlignment = VerticalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Left,
				Margin = new Thickness(36, 0, 0, 0),
				UseLayoutRounding = true,
				Visibility = Visibility.Hidden
			};

			Children.Add(_loadingSpinner);

			// The rotation starts on Loaded and runs forever, one full turn per second around the
			// image centre, even while the spinner is hidden; each Loaded installs a fresh
			// RotateTransform.
			_loadingSpinner.Loaded += (sender, args) => {
				DoubleAnimation animation = new DoubleAnimation {
					From = 0,
					To = 360,
					BeginTime = TimeSpan.FromSeconds(0),
					Duration = TimeSpan.FromSeconds(SpinnerAnimationDuration),
					RepeatBehavior = RepeatBehavior.Forever
				};

				_loadingSpinner.RenderTransform = new RotateTransform();
				_loadingSpinner.RenderTransformOrigin = new Point(.5, .5);
				_loadingSpinner.RenderTransform
					.BeginAnimation(RotateTransform.AngleProperty, animation);
			};

			_statusText = new TextBlock {
				VerticalAlignment = VerticalAlignment.Center,
				Margin = new Thickness(8, 0, 0, 0),
				Style = Assets.StatusTextStyle()
			};

			Children.Add(_statusText);
		}

		public class HelpCenter : LinkBlock {
			private string Uri;

			public HelpCenter() {
				Update("https://support.oculus.com/rift/");
			}

			public void Update(string uri) {
				Uri = uri;
				Update();
			}

			/// <summary>
			/// Link.Style is set after UpdateLink on every call, so it applies to whatever Link
			/// holds once that call returns.
			/// </summary>
			public void Update() {
				UpdateLink(fb.t("Help Center", "Link to the Oculus help center website", null), Uri);

				Link.Style = Assets.HelpCenterStyle();
			}

			protected override void OnMouseEnter(MouseEventArgs e) {
				base.OnMouseEnter(e);

				Link.Foreground = new SolidColorBrush(Colors.White);
			}

			/// <summary>
			/// Restores the resting colour that OnMouseEnter replaced with white.
			/// </summary>
			protected override void OnMouseLeave(MouseEventArgs e) {
				base.OnMouseLeave(e);

				Link.Foreground = new SolidColorBrush(Colours.Black4);
			}
		}
	}
}
