/*
 * Builds the wizard window's layout: a caption bar, a background gradient, a content view with a
 * status strip beneath it, and a button panel. The Content setter is the single entry point for
 * changing screens. It logs the outgoing panel, swaps in the new one and loads that panel's
 * buttons and help link into the shared button and status panels. The setter-only properties pass
 * their values straight to the caption bar and status panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Daybreak.Gooey;

namespace Dawn.Gooey {
	public class DawnPanel : Grid {
		readonly Grid _underlayGrid;
		readonly Grid _contentGrid;
		readonly DawnButtonPanel _buttonPanel;
		readonly DawnContentView _contentView;
		readonly DawnStatusPanel _statusPanel;
		readonly SleekCaptionBar _captionBar;

		public ContentPanel Content {
			get => _contentView.Content;
			set {
				// Log the waterfall step of the content we're about to leave.
				if (_contentView.Content != null) {
					DawnAnalytics.LogWaterfallStep(_contentView.Content);
				}

				// Swap out the new content.
				_contentView.Content = value;

				// When null is set, the previous screen's buttons and help link stay as they were.
				if (value != null) {
					// Update the button panel from the new content's buttons.
					_buttonPanel.Buttons = value.GetButtons();

					// Update the help center link.
					_statusPanel.SetHelpCenterUri(value.HelpCenterUri);
				}
			}
		}

		public bool IsCloseButtonEnabled {
			set => _captionBar.IsCloseButtonEnabled = value;
		}

		public bool IsSpinnerVisible {
			set => _statusPanel.IsSpinnerVisible = value;
		}

		public string StatusText {
			set => _statusPanel.StatusText = value;
		}

		public void OnLanguageChanged() {
			_statusPanel.UpdateHelpCenter();
		}

		public DawnPanel(Window window) {
			Background = Brushes.Black;

			_captionBar = new SleekCaptionBar();
			_captionBar.MinimiseClick += (s, a) => {
				window.WindowState = WindowState.Minimized;
			};
			_captionBar.CloseClick += (s, a) => {
				window.Close();
			};
			// The stacking order is underlay 0, content grid 10 and caption bar 9001, so the
			// caption bar draws above everything else.
			SetZIndex(_captionBar, 9001);

			Children.Add(_captionBar);

			_underlayGrid = new Grid();
			SetZIndex(_underlayGrid, 0);

			Children.Add(_underlayGrid);

			_underlayGrid.Background = new ImageBrush(new BitmapImage(Assets.AssetUri("gradient.png")));

			_contentGrid = new Grid();
			SetZIndex(_contentGrid, 10);

			_contentGrid.RowDefinitions.Add(new RowDefinition {
				Height = new GridLength(1, GridUnitType.Star)
			});
			_contentView = new DawnContentView {
				Margin = new Thickness(96, 84, 0, 0),
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Center,
				Width = 392
			};
			SetRow(_contentView, 0);
			_contentGrid.Children.Add(_contentView);

			_contentGrid.RowDefinitions.Add(new RowDefinition {
				Height = new GridLength(72)
			});
			_statusPanel = new DawnStatusPanel();
			SetRow(_statusPanel, 1);
			_contentGrid.Children.Add(_statusPanel);

			// Gets no z-index, so it sits at 0 with the underlay; because it is added later, it
			// draws above the underlay but below the content grid. Since _contentGrid sets no
			// Background, clicks on its empty areas reach these buttons.
			_buttonPanel = new DawnButtonPanel();

			Children.Add(_buttonPanel);
			Children.Add(_contentGrid);
		}
	}
}
