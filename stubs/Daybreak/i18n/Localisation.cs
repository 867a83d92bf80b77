// Stand-in for the maker's shared library: the locale that the setup's strings are shown in.
using System.Linq;

namespace Daybreak.i18n
{
    public static class Localisation
    {
        public static string SelectedLocale { get; private set; } = "en-US";

        /// <summary>
        /// Selects locale; a locale not in Locales.Supported is ignored.
        /// </summary>
        public static void SetLocale(string locale)
        {
            if (Locales.Supported.Contains(locale))
            {
                SelectedLocale = locale;
            }
        }
    }
}
