// Stand-in for the maker's shared library: the locales that the setup offers.
using System;
using System.Collections.Generic;

namespace Daybreak.i18n
{
    public static class Locales
    {
        /// <summary>
        /// Each locale's BCP 47 code, English name, region and own name.
        /// </summary>
        public static Dictionary<string, Tuple<string, string, string, string>> All { get; } = new Dictionary<string, Tuple<string, string, string, string>>
        {
            { "en-US", Tuple.Create("en-US", "English", "United States", "English (US)") },
            { "fr-FR", Tuple.Create("fr-FR", "French", "France", "Français") },
        };

        /// <summary>
        /// The locales offered, the source language (en-US) first.
        /// </summary>
        public static IEnumerable<string> Supported { get; } = new[] { "en-US", "fr-FR" };
    }
}
