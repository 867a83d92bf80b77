/*
 * Base for panels that end in a numbered choice instead of a plain continue; subclasses call
 * OnChoice and report DefaultChoice.
 */
using System;

namespace Dawn.Gooey
{
    public abstract class ChoiceContentPanel : ContentPanel
    {
        public event EventHandler<PanelChoiceArgs> Choice;

        protected virtual void OnChoice(int choice)
        {
            var args = new PanelChoiceArgs(choice);
            Choice?.Invoke(this, args);
        }

        public abstract int DefaultChoice { get; }
    }
}
