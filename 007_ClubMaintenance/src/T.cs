using System;
using System.Windows;
using System.Windows.Markup;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance {
    public static class T {
        /// The resource string for a language id. {0}..{2} filled by position; a missing resource
        /// string falls back to the built-in Dutch table, missing that to the id itself.
        public static string Get(string aId) {
            // An empty id yields an empty string rather than falling through to the id, so a XAML
            // extension without Id shows nothing.
            if (string.IsNullOrEmpty(aId)) {
                return string.Empty;
            }
            // The connected user's language resources first, the built-in Dutch table after.
            string vText = Lookup(aId);
            if (!string.IsNullOrEmpty(vText)) {
                return vText;
            }
            string vNl;
            // This overload returns the Dutch text without substitution, so any {0} in it stays
            // literal.
            return LocNl.Map.TryGetValue(aId, out vNl) ? vNl : aId;
        }

        public static string Get(string aId, string aArg1, string aArg2 = "", string aArg3 = "") {
            if (string.IsNullOrEmpty(aId)) {
                return string.Empty;
            }
            // An empty translation counts as missing and falls back to the Dutch table like a
            // missing one.
            string vText = Lookup(aId, aArg1, aArg2, aArg3);
            if (!string.IsNullOrEmpty(vText)) {
                return vText;
            }
            string vNl;
            // Only {0} to {2} are substituted in the Dutch fallback; the id itself is returned
            // without arguments.
            return LocNl.Map.TryGetValue(aId, out vNl) ? Format(vNl, aArg1, aArg2, aArg3) : aId;
        }

        /// Int convenience wrapper: T.Get("msgX", aCount).
        public static string Get(string aId, int aArg1, string aArg2 = "", string aArg3 = "") {
            return Get(aId, aArg1.ToString(), aArg2, aArg3);
        }

        /// Translate with a caller-supplied fallback text instead of the id.
        public static string Or(string aId, string aFallback) {
            string vText = Lookup(aId);
            if (!string.IsNullOrEmpty(vText)) {
                return vText;
            }
            string vNl;
            // The ?? is needed because Dictionary.TryGetValue throws on a null key, while Lookup
            // only forwards the id to the language resources.
            return LocNl.Map.TryGetValue(aId ?? string.Empty, out vNl) ? vNl : aFallback;
        }

        /// The id of the language the maintenance tool runs in: the language in the client
        /// settings if there is one, else the connected user's culture.
        public static string LanguageId {
            get {
                App vApp = Application.Current as App;
                string vCulture = null;
                // Any failure while reading the client settings counts as no language setting, and
                // the user's culture is used.
                try {
                    vCulture = vApp?.ClientSettings?.Language;
                }
                catch {
                }
                if (!string.IsNullOrEmpty(vCulture)) {
                    return vCulture;
                }
                try {
                    return vApp?.ConnectedUser?.CultureId;
                }
                catch {
                    return null;
                }
            }
        }

        static string Lookup(string aId) {
            // Before anyone signs in there is no ConnectedUser, and every text comes from the
            // Dutch table or the id.
            ConnectedUser vUser = (Application.Current as App)?.ConnectedUser;
            if (vUser == null) {
                return null;
            }
            try {
                return Unescape(vUser.LanguageResources.Translate(aId, LanguageId));
            }
            catch {
                return null;  // offline / no connection - the Dutch fallback keeps the UI readable
            }
        }

        // Translation and argument substitution in one call to the language resources.
        static string Lookup(string aId, string aArg1, string aArg2, string aArg3) {
            ConnectedUser vUser = (Application.Current as App)?.ConnectedUser;
            if (vUser == null) {
                return null;
            }
            try {
                // The trailing empty string fills a fourth argument slot of Translate that this
                // class never uses.
                return Unescape(vUser.LanguageResources.Translate(aId, LanguageId, aArg1, aArg2, aArg3, ""));
            }
            catch {
                return null;
            }
        }

        // Translations may arrive HTML-escaped; a desktop label should show the plain text.
        // `&amp;` goes last so that it cannot create new entities.
        static string Unescape(string aText) {
            // Most texts contain no '&', and they are returned as the same instance without
            // building new strings.
            if (string.IsNullOrEmpty(aText) || aText.IndexOf('&') < 0) {
                return aText;
            }
            return aText.Replace("&lt;", "<")
                        .Replace("&gt;", ">")
                        .Replace("&quot;", "\"")
                        .Replace("&#39;", "'")
                        .Replace("&apos;", "'")
                        .Replace("&nbsp;", " ")
                        .Replace("&amp;", "&");
        }

        static string Format(string aText, string aArg1, string aArg2, string aArg3) {
            if (string.IsNullOrEmpty(aText)) {
                return aText;
            }
            // Replace, not string.Format: a placeholder with no matching arg would throw,
            // leaving {0} literal is the visible bug report.
            return aText.Replace("{0}", aArg1 ?? string.Empty)
                        .Replace("{1}", aArg2 ?? string.Empty)
                        .Replace("{2}", aArg3 ?? string.Empty);
        }
    }

    [MarkupExtensionReturnType(typeof(string))]
    public class TExtension : MarkupExtension {
        public TExtension() {
        }

        public TExtension(string aId) {
            Id = aId;
        }

        [ConstructorArgument("aId")]
        public string Id { get; set; }

        /// Uppercase the result (buttons/nav-items).
        public bool Upper { get; set; }

        /// Fallback text when no translation is found; when set, T.Or(Id, Or) is used.
        public string Or { get; set; }

        public override object ProvideValue(IServiceProvider aServiceProvider) {
            // Or is checked against null, not empty, so Or="" yields an empty label when no
            // translation exists.
            string vText = Or != null ? T.Or(Id, Or) : T.Get(Id);
            return Upper ? vText.ToUpper() : vText;
        }
    }
}
