/*
 * Base for each installer screen. It is a StackPanel that raises Continue, supplies its footer
 * buttons, and names its analytics step and progression type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Dawn.Gooey
{
    public abstract class ContentPanel : StackPanel
    {
        public event EventHandler Continue;

        protected virtual void OnContinue()
        { Continue?.Invoke(this, EventArgs.Empty); }

        /// <summary>
        /// Returns a new empty list on each call unless a subclass overrides it.
        /// </summary>
        public virtual List<SleekTextButton> GetButtons()
        { return new List<SleekTextButton>(); }

        public virtual string HelpCenterUri => @"https://support.vendor.example/rift/";
        public abstract string AnalyticsWaterfallStep { get; }
        public abstract string AnalyticsProgressionType { get; }
    }
}
