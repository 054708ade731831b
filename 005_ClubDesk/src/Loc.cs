using System.Windows;
using System.Windows.Markup;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Runtime translation for the WPF client: ConnectedUser.LanguageResources
    /// .Translate(resourceId, cultureId), with the baked-in LocNl texts as fallback
    /// when the key is unknown or no user is connected.
    /// </summary>
    public static class T
    {
        /// <summary>Translated client label; falls back to the baked-in text when
        /// the key is unknown or the connection isn't up yet.</summary>
        public static string Get(string aId)
        {
            // An empty id yields an empty string, not the id itself.
            if (string.IsNullOrEmpty(aId)) return string.Empty;
            var live = Lookup(aId);
            if (!string.IsNullOrEmpty(live)) return live;
            // A key unknown both live and in LocNl is shown as the raw id.
            return LocNl.Map.TryGetValue(aId, out var nl) ? nl : aId;
        }

        /// <summary>Translated label with {0}/{1}/{2} placeholders replaced.</summary>
        public static string Get(string aId, string aArg1, string aArg2 = "", string aArg3 = "")
        {
            if (string.IsNullOrEmpty(aId)) return string.Empty;
            // The live lookup fills the placeholders itself; only the LocNl fallback goes through
            // Format.
            var live = Lookup(aId, aArg1, aArg2, aArg3);
            if (!string.IsNullOrEmpty(live)) return live;
            return LocNl.Map.TryGetValue(aId, out var nl) ? Format(nl, aArg1, aArg2, aArg3) : aId;
        }

        public static string Get(string aId, int aArg1, string aArg2 = "", string aArg3 = "")
            => Get(aId, aArg1.ToString(), aArg2, aArg3);

        /// <summary>4-argument variant ({3}), for the handful of sentences that carry one.</summary>
        public static string Get(string aId, string aArg1, string aArg2, string aArg3, string aArg4)
        {
            if (string.IsNullOrEmpty(aId)) return string.Empty;
            // This lookup passes no arguments, so both the live and the fallback text are filled
            // locally. On a miss TryGetValue resets live to null, and the raw id is returned
            // instead.
            var live = Lookup(aId);
            if (string.IsNullOrEmpty(live) && !(LocNl.Map.TryGetValue(aId, out live))) return aId;
            // "{3}" is replaced after {0}..{2}, so an argument that contains "{3}" is substituted
            // too.
            return Format(live, aArg1, aArg2, aArg3).Replace("{3}", aArg4 ?? string.Empty);
        }

        /// <summary>Baked-in fallback text only, without a live lookup.</summary>
        public static string Nl(string aId)
            => LocNl.Map.TryGetValue(aId, out var nl) ? nl : aId;

        private static string Lookup(string aId)
        {
            // With no App instance or no connection the lookup returns null, and the caller falls
            // back to LocNl.
            var cu = (System.Windows.Application.Current as App)?.ConnectedUser;
            if (cu is null) return null;
            // Any exception from Translate counts as "no translation" and triggers the fallback.
            try { return Unescape(cu.LanguageResources.Translate(aId, cu.CultureId)); }
            catch { return null; }
        }

        private static string Lookup(string aId, string aArg1, string aArg2, string aArg3)
        {
            var cu = (System.Windows.Application.Current as App)?.ConnectedUser;
            if (cu is null) return null;
            // The fourth argument slot is always sent empty.
            try { return Unescape(cu.LanguageResources.Translate(aId, cu.CultureId, aArg1, aArg2, aArg3, "")); }
            catch { return null; }
        }

        // Translations may arrive HTML-escaped ("&lt;b&gt;"); the client shows plain
        // text, so the common entities are unescaped after translation.
        private static string Unescape(string aText)
        {
            if (string.IsNullOrEmpty(aText) || aText.IndexOf('&') < 0) return aText;
            // "&amp;" goes last. "&amp;lt;" therefore ends as the literal "&lt;" rather than "<".
            return aText.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"")
                        .Replace("&#39;", "'").Replace("&apos;", "'").Replace("&nbsp;", " ")
                        .Replace("&amp;", "&");
        }

        /// <summary>Substitutes {0}/{1}/{2} by plain replacement, so texts with other
        /// braces or missing placeholders never throw as string.Format would.</summary>
        private static string Format(string aText, string aArg1, string aArg2, string aArg3)
        {
            if (string.IsNullOrEmpty(aText)) return aText;
            // Example: "{0} of {1}" with "3" and "5" gives "3 of 5". Unmatched braces or "{3}" are
            // left as they are.
            return aText.Replace("{0}", aArg1 ?? string.Empty)
                        .Replace("{1}", aArg2 ?? string.Empty)
                        .Replace("{2}", aArg3 ?? string.Empty);
        }
    }

    /// <summary>XAML markup -- Text="{t:T cardFree}".
    /// Cur="true" appends the active currency symbol. Paren appends a translated word,
    /// lower-cased, in parentheses; ParenText appends the value as-is in parentheses.
    /// Upper="true" upper-cases the result.</summary>
    [MarkupExtensionReturnType(typeof(string))]
    public class TExtension : MarkupExtension
    {
        public TExtension() { }
        public TExtension(string aId) { Id = aId; }
        [ConstructorArgument("aId")]
        public string Id { get; set; }
        public bool Cur { get; set; }
        public string Paren { get; set; }
        public string ParenText { get; set; }
        public bool Upper { get; set; }

        public override object ProvideValue(System.IServiceProvider aServiceProvider)
        {
            // The text is fixed when the XAML is loaded. A later connection or culture change does
            // not update it.
            var s = T.Get(Id);
            // The parts are appended in a fixed order: label, (paren word), (paren text), currency
            // symbol. Upper then applies to all of them.
            if (!string.IsNullOrEmpty(Paren)) s = s + " (" + T.Get(Paren).ToLower() + ")";
            if (!string.IsNullOrEmpty(ParenText)) s = s + " (" + ParenText + ")";
            if (Cur) s = s + " " + Currency.Symbol;
            return Upper ? s.ToUpper() : s;
        }
    }
}
