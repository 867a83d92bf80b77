/*
 * A horizontal strip anchored bottom-right that holds a panel's footer buttons.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Dawn.Gooey {
    class DawnButtonPanel : StackPanel {
        public List<SleekTextButton> Buttons {
            // Write-only. Assigning a list removes every existing child and then adds the buttons
            // in list order; a null list throws when the loop enumerates it.
            set {
                Children.Clear();
                foreach (SleekTextButton button in value) {
                    Children.Add(button);
                }
            }
        }

        public DawnButtonPanel() {
            Orientation = Orientation.Horizontal;
            HorizontalAlignment = HorizontalAlignment.Right;
            VerticalAlignment = VerticalAlignment.Bottom;
            Margin = new Thickness(0, 0, 12, 18);
        }
    }
}
