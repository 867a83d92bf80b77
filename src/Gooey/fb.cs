/*
 * Looks up the program's strings in the selected locale. Each locale other than the source
 * language (en-US) has a table shipped inside the executable as the embedded resource
 * "Dawn.Strings.<locale>.json": one JSON object mapping a source text to its translation. Without a
 * table, or a text missing from it, the source text is used. After the lookup every {name} token
 * is replaced by its value; [text](n) link tokens are left for BodyTextBlock.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Daybreak.i18n;
using Newtonsoft.Json;

namespace Dawn.Gooey
{
    public static class fb
    {
        static readonly Dictionary<string, Dictionary<string, string>> Tables = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Starts in the machine's UI language when it is supported; otherwise the default stays.
        /// </summary>
        public static void InitializeFbt(Flags flags)
        {
            var uiLocale = CultureInfo.CurrentUICulture.Name;
            if (Locales.Supported.Contains(uiLocale))
            {
                Localisation.SetLocale(uiLocale);
            }
        }

        /// <summary>
        /// ctx describes the text for translators; it plays no part in the lookup.
        /// </summary>
        public static string t(string text, string ctx, Dictionary<string, string> tokens = null)
        {
            string translated;
            var result = Table(Localisation.SelectedLocale).TryGetValue(text, out translated) ? translated : text;
            if (tokens != null)
            {
                foreach (var token in tokens)
                {
                    result = result.Replace("{" + token.Key + "}", token.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Legal texts come from the same tables.
        /// </summary>
        public static string t_legal(string text, string ctx, Dictionary<string, string> tokens = null) => t(text, ctx, tokens);

        /// <summary>
        /// Reads a locale's table once; a locale without one gets an empty table.
        /// </summary>
        static Dictionary<string, string> Table(string locale)
        {
            lock (Tables)
            {
                Dictionary<string, string> table;
                if (!Tables.TryGetValue(locale, out table))
                {
                    table = new Dictionary<string, string>();
                    using (var stream = typeof(fb).Assembly.GetManifestResourceStream("Dawn.Strings." + locale + ".json"))
                    {
                        if (stream != null)
                        {
                            using (var reader = new StreamReader(stream))
                            {
                                table = JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd());
                            }
                        }
                    }
                    Tables[locale] = table;
                }
                return table;
            }
        }
    }
}
