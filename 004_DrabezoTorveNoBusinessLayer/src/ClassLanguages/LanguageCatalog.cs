using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.ClassLanguages
{
    /// <summary>
    /// The languages a class can be given in: two-letter codes, their names in the languages of
    /// the program, and the lists of codes stored as text ("NL,FR").
    /// </summary>
    public static class LanguageCatalog
    {
        // Name of each language in Dutch, French, English and German.
        private static readonly Dictionary<string, string[]> mNames = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "NL", new[] { "Nederlands", "Néerlandais", "Dutch", "Niederländisch" } },
            { "FR", new[] { "Frans", "Français", "French", "Französisch" } },
            { "EN", new[] { "Engels", "Anglais", "English", "Englisch" } },
            { "DE", new[] { "Duits", "Allemand", "German", "Deutsch" } },
            { "ES", new[] { "Spaans", "Espagnol", "Spanish", "Spanisch" } },
            { "IT", new[] { "Italiaans", "Italien", "Italian", "Italienisch" } },
            { "PT", new[] { "Portugees", "Portugais", "Portuguese", "Portugiesisch" } },
            { "PL", new[] { "Pools", "Polonais", "Polish", "Polnisch" } },
            { "TR", new[] { "Turks", "Turc", "Turkish", "Türkisch" } },
            { "AR", new[] { "Arabisch", "Arabe", "Arabic", "Arabisch" } }
        };

        /// <summary>
        /// The languages a club offers while it chose none.
        /// </summary>
        public static readonly IReadOnlyList<string> DefaultEnabled = new[] { "NL", "FR", "EN" };

        /// <summary>
        /// A known code in capitals, or null for an empty or unknown one.
        /// </summary>
        public static string Normalize(string aCode)
        {
            if (string.IsNullOrWhiteSpace(aCode)) return null;
            string lCode = aCode.Trim().ToUpperInvariant();
            if (lCode.Length > 2 && (lCode[2] == '-' || lCode[2] == '_')) lCode = lCode.Substring(0, 2);
            return mNames.ContainsKey(lCode) ? lCode : null;
        }

        /// <summary>
        /// The known codes of a stored list, in order, each once.
        /// </summary>
        public static List<string> ParseList(string aText)
        {
            if (string.IsNullOrWhiteSpace(aText)) return new List<string>();
            return aText.Split(new[] { ',', ';', ' ', '|' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(Normalize).Where(c => c != null).Distinct().ToList();
        }

        /// <summary>
        /// The name of a language in the language of the reader (NL, FR, EN or DE; others read English).
        /// </summary>
        public static string Name(string aCode, string aReaderLanguage)
        {
            string lCode = Normalize(aCode);
            if (lCode == null) return aCode ?? string.Empty;
            int lIndex;
            switch ((aReaderLanguage ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "NL": lIndex = 0; break;
                case "FR": lIndex = 1; break;
                case "DE": lIndex = 3; break;
                default: lIndex = 2; break;
            }
            return mNames[lCode][lIndex];
        }

        /// <summary>
        /// The names of the languages joined: "Nederlands, Engels".
        /// </summary>
        public static string NamesText(IEnumerable<string> aCodes, string aReaderLanguage)
        {
            return string.Join(", ", (aCodes ?? Enumerable.Empty<string>()).Select(Normalize).Where(c => c != null).Distinct().Select(c => Name(c, aReaderLanguage)));
        }
    }
}
