// Stand-in for the maker's shared library: a window that reports mouse drags and can be brought
// forward.
using System.Windows;
using System.Windows.Input;

namespace Daybreak.Gooey
{
    public class SleekWindow : Window
    {
        /// <summary>Called for each mouse move while the left button is held.</summary>
        protected virtual void OnMouseDrag(MouseEventArgs e)
        {
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                OnMouseDrag(e);
            }
        }

        public void ShowWindow()
        {
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            Activate();
        }
    }
}
