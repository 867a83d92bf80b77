/*
 * Terms screen with two outcomes: Agree raises Continue and Decline raises this panel's own Cancel
 * event. The body text holds link tokens numbered 0 and 1, which pair by position with the two
 * Uris passed alongside it.
 */
using System;
using System.Collections.Generic;

namespace Dawn.Gooey
{
    public class TermsOfServiceContentPanel : ContentPanel
    {
        public event EventHandler Cancel;

        public TermsOfServiceContentPanel()
        {
            // These strings go through fb.t_legal, not the fb.t used by other screens.
            Children.Add(new TitleTextBlock(fb.t_legal(@"Review Terms and Conditions",
                ctx:
                @"Title text on the Privacy Policy & Terms of Service screen."
            )));
            // The Uri array is matched to the tokens by index. Index 0 must be the privacy link
            // for (0) and index 1 the terms link for (1), so reordering either side breaks the
            // pairing.
            Children.Add(new BodyTextBlock(fb.t_legal("I’ve read and agree to the Oculus [Privacy Policy](0) and [Terms of Service](1).",
                ctx:
                @"Body text on the Privacy Policy & Terms of Service screen. Text between brackets will be linkified; the (0) denotes the Privacy Policy link, (1) the ToS link. (Tokens of the form [text](number) need to be translated, where 'text' can be replaced by localised text, and the brackets and parenthesised number must remain adjacent and unchanged.)"),
                new Uri[] { new Uri("https://www.vendor.example/privacy/"), new Uri("https://www.vendor.example/terms/") }));
        }

        public override List<SleekTextButton> GetButtons()
        {
            // Decline is non-primary and comes first in the returned list, ahead of Agree.
            var cancelButton = new SleekTextButton
            {
                Text = fb.t_legal("Decline",
                    ctx:
                    "Button label to reject privacy policy / terms of service."),
                IsPrimary = false
            };
            // Decline goes to Cancel, not Continue, so the owner must subscribe to both events.
            cancelButton.Click += delegate { OnCancel(); };

            var agreeButton = new SleekTextButton
            {
                Text = fb.t_legal("Agree",
                    ctx:
                    @"Button label to accept privacy policy / terms of service.")
            };
            agreeButton.Click += delegate { OnContinue(); };

            return new List<SleekTextButton>
            {
                cancelButton, agreeButton
            };
        }

        /// <summary>
        /// Raises Cancel with empty args; if nothing is subscribed, the click has no effect.
        /// </summary>
        protected virtual void OnCancel()
        { Cancel?.Invoke(this, EventArgs.Empty); }

        /// <summary>
        /// HelpCenterUri is not overridden, so the base default link applies here.
        /// </summary>
        public override string AnalyticsWaterfallStep => @"install_terms";
        public override string AnalyticsProgressionType => @"continue";
    }
}
