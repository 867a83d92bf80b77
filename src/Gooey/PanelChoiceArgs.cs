/*
 * Carries the integer raised by ChoiceContentPanel.Choice; the value is set once, in the
 * constructor.
 */
using System;

namespace Dawn.Gooey
{
    public class PanelChoiceArgs : EventArgs
    {
        public int Choice { get; private set; }

        public PanelChoiceArgs(int choice)
        {
            Choice = choice;
        }
    }
}
