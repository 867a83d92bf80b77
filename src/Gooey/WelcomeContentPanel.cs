/*
 * First installer screen: a logo, a language picker, and a title, body and Get Started button
 * whose texts come from UpdateStrings. A picker change runs two SelectionChanged handlers.
 * LocaleController's handler, subscribed first, sets the locale. The panel's handler then reruns
 * UpdateStrings and raises LanguageChanged so owners can refresh their own text. The continue
 * button is not a child of the panel; GetButtons hands it to the owner.
 */
using Daybreak.Gooey;
using Daybreak.i18n;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Dawn.Gooey
{
    public class WelcomeContentPanel : ContentPanel
    {
        private readonly TitleTextBlock _titleBlock;
        private readonly BodyTextBlock _bodyBlock;
        private readonly SleekTextButton _continueButton;

        /// <summary>
        /// Runs at construction and after each language change. It needs all three fields assigned,
        /// so the constructor calls it last.
        /// </summary>
        private void UpdateStrings()
        {
            _titleBlock.Text = fb.t("Welcome to Oculus",
                ctx:
                "Title text on the first screen displayed when starting the installer.");
            // The {newline} token is given "\n", so the body breaks onto a second line at that
            // point.
            _bodyBlock.Text = fb.t("First, you'll install the Oculus app. After that, you'll create an Oculus account and set up your hardware. {newline}Make sure you’re connected to the internet to begin.",
                ctx:
                "Body text on the first screen displayed when starting the installer. {newline} is a substitution token and will be replaced by a line break.",
                tokens: new Dictionary<string, string> { { "newline", "\n" } });
            _continueButton.Text = fb.t("Get Started",
                ctx:
                "Button label to advance to the next screen, on the first screen displayed when starting the installer.");
        }

        private class LocaleController {
            public DawnComboBox LocalePicker { get; }

            public LocaleController() {
                LocalePicker = new DawnComboBox(Assets.AssetUri("language.png"));

                // locales and localeDisplayNames are parallel lists, so picker index i always
                // stands for locales[i]. Each display name is the fourth tuple item of that
                // locale's entry in Locales.All.
                var locales = Daybreak.i18n.Locales.Supported.ToList();
                var localeDisplayNames = locales.Select(bcp47 => Daybreak.i18n.Locales.All[bcp47].Item4).ToList();
                // IndexOf gives -1 when SelectedLocale is not in Supported.
                var initialIndex = locales.IndexOf(Daybreak.i18n.Localisation.SelectedLocale);

                LocalePicker.Source = localeDisplayNames;
                LocalePicker.SelectedIndex = initialIndex;

                LocalePicker.SelectionChanged += (s, a) =>
                {
                    int index = LocalePicker.SelectedIndex;
                    // Maps the picked row back through the parallel list; for example, choosing
                    // the third name sets locales[2].
                    Daybreak.i18n.Localisation.SetLocale(locales[index]);
                };
            }
        }

        public event EventHandler LanguageChanged;

        public WelcomeContentPanel()
        {
            var logomarkImage = new SleekImage(Assets.AssetUri("logomark.png"))
            {
                UseLayoutRounding = true,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Children.Add(logomarkImage);

            Children.Add(new SleekRule { Margin = new Thickness(0, 48, 0, 0) });

            var localeController = new LocaleController();
            // Subscribed after the controller's own handler, so the new locale is already set when
            // UpdateStrings runs.
            localeController.LocalePicker.SelectionChanged += (s, a) =>
            {
                UpdateStrings();
                LanguageChanged?.Invoke(this, EventArgs.Empty);
            };
            localeController.LocalePicker.Margin = new Thickness(0, 24, 0, 42);
            Children.Add(localeController.LocalePicker);

            _titleBlock = new TitleTextBlock();
            Children.Add(_titleBlock);
            _bodyBlock = new BodyTextBlock();
            Children.Add(_bodyBlock);

            // The click handler is attached once, here. The button is not added to Children;
            // GetButtons returns it instead.
            _continueButton = new SleekTextButton();
            _continueButton.Click += delegate { OnContinue(); };

            UpdateStrings();
        }

        /// <summary>
        /// Returns the same button instance on every call, so text set later by UpdateStrings shows
        /// on the button the owner already holds.
        /// </summary>
        public override List<SleekTextButton> GetButtons() =>
            new List<SleekTextButton> { _continueButton };

        public override string AnalyticsWaterfallStep => @"install_welcome";
        public override string AnalyticsProgressionType => @"auto";
    }
}
