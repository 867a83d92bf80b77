/*
 * Hosts one ContentPanel at a time inside a grid. The Content setter swaps panels at once through
 * SetContent. SetContentAnimated instead slides and fades the old panel out, then the new one in,
 * building both storyboards with the shared TransitionAnimation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Dawn.Gooey {
	public class DawnContentView : Grid {
		const double AnimationDuration = 0.5;
		const double SlideDistance = 40;

		ContentPanel _content;

		public ContentPanel Content {
			get => _content;
			set => SetContent(value);
		}

		/// <summary>
		/// Removes the old panel before adding the new one, so the grid never holds two panels;
		/// passing null just empties the view.
		/// </summary>
		void SetContent(ContentPanel newContent) {
			if (_content != null) {
				Children.Remove(_content);

				_content = null;
			}

			if (newContent != null) {
				Children.Add(newContent);

				_content = newContent;
			}
		}

		/// <summary>
		/// Each panel is disabled while it animates so it can't be clicked mid-transition. _content
		/// is assigned only when the entrance storyboard completes.
		/// </summary>
		void SetContentAnimated(ContentPanel newContent) {
			Action entrance = () => {
				newContent.IsEnabled = false;

				Children.Add(newContent);

				Storyboard transitionIn = TransitionInAnimation(newContent);
				transitionIn.Completed += (s, e) => {
					newContent.IsEnabled = true;
					_content = newContent;
				};
				transitionIn.Begin();
			};

			if (_content == null) {
				if (newContent != null) {
					entrance();
				}

				return;
			}

			_content.IsEnabled = false;

			Storyboard transitionOut = TransitionOutAnimation(_content);
			transitionOut.Completed += (s, e) => {
				Children.Remove(_content);

				_content.IsEnabled = true;
				_content = null;

				if (newContent != null) {
					entrance();
				}
			};
			transitionOut.Begin();
		}

		static Storyboard TransitionInAnimation(ContentPanel content) =>
			TransitionAnimation(content, true);

		static Storyboard TransitionOutAnimation(ContentPanel content) =>
			TransitionAnimation(content, false);

		/// <summary>
		/// Inwards, the panel moves from 40 px to the right back to 0 and fades from 0 to 1 with an
		/// ease-out. Outwards, it moves from 0 to 40 px to the left and fades from 1 to 0 with an
		/// ease-in. Each takes 0.5 s.
		/// </summary>
		static Storyboard TransitionAnimation(ContentPanel content, bool inwards) {
			Storyboard storyboard = new Storyboard();

			PowerEase easingFunction = new PowerEase {
				EasingMode = inwards ? EasingMode.EaseOut : EasingMode.EaseIn
			};

			DoubleAnimation slideAnimation = new DoubleAnimation {
				EasingFunction = easingFunction,
				From = inwards ? SlideDistance : 0,
				To = inwards ? 0 : -SlideDistance,
				Duration = TimeSpan.FromSeconds(AnimationDuration)
			};
			// A new TranslateTransform replaces any RenderTransform the panel had, so the property
			// path below has an X value to animate.
			content.RenderTransform = new TranslateTransform();
			Storyboard.SetTarget(slideAnimation, content);
			Storyboard.SetTargetProperty(slideAnimation, new PropertyPath("RenderTransform.(TranslateTransform.X)"));
			storyboard.Children.Add(slideAnimation);

			DoubleAnimation opacityAnimation = new DoubleAnimation {
				EasingFunction = easingFunction,
				From = inwards ? 0 : 1,
				To = inwards ? 1 : 0,
				Duration = TimeSpan.FromSeconds(AnimationDuration)
			};
			Storyboard.SetTarget(opacityAnimation, content);
			Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(OpacityProperty));
			storyboard.Children.Add(opacityAnimation);

			return storyboard;
		}
	}
}
