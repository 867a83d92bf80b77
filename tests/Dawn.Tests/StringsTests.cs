/*
 * Checks that placeholder tokens in a description are filled in while link tokens are kept. A
 * second test checks that switching the locale changes the translated strings and that switching
 * back restores English.
 */
using Dawn.Gooey;
using Daybreak.i18n;
using Xunit;

namespace Dawn.Tests
{
    public class StringsTests
    {
        [Fact]
        public void TokensAreReplacedAndLinkTokensStay()
        {
            var description = new InsufficientDiskSpaceErrorContent("1.50 GB").Description;

            Assert.StartsWith("Link requires 1.50 GB on your system drive", description);
            Assert.EndsWith("[learn how](0).", description);
        }

        [Fact]
        public void TheSelectedLocaleTranslatesWhatItsTableHolds()
        {
            Localisation.SetLocale("fr-FR");
            try
            {
                Assert.Equal("Programme d’installation de Link", OrphanStrings.WindowTitle);
                Assert.Equal("Quitter", L10n.Quit);
                Assert.Equal("Can’t Connect", new ConnectionFailureErrorContent().Title);
            }
            finally
            {
                // Restoring en-US in finally leaves later tests with English even when an
                // assertion fails.
                Localisation.SetLocale("en-US");
            }
            Assert.Equal("Link Setup", OrphanStrings.WindowTitle);
        }
    }
}
