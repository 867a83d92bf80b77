/*
 * Lays out a screen's buttons in one horizontal row pinned to the bottom-right corner of its
 * container, inset by fixed margins.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Dawn.Gooey
{
    internal class DawnButtonPanel : StackPanel
    {
        /// <summary>
        /// Write-only: each assignment removes every previous child and adds the given buttons left
        /// to right in list order.
        /// </summary>
        public List<SleekTextButton> Buttons
        {
            set
            {
                Children.Clear();
                foreach (var button in value)
                {
                    Children.Add(button);
                }
            }
        }

        public DawnButtonPanel()
        {
            Orientation = Orientation.Horizontal;
            HorizontalAlignment = HorizontalAlignment.Right;
            VerticalAlignment = VerticalAlignment.Bottom;
            Margin = new Thickness(0.0, 0.0, 12.0, 18.0);
        }
    }
}
