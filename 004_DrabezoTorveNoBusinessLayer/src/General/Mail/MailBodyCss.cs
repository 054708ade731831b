/*
 * Removes inline CSS declarations that have no visible effect from the style attributes of an HTML
 * mail body. StripNoOpStyles finds each double- or single-quoted style attribute and passes its
 * value to CleanDeclarations. CleanDeclarations splits the value with SplitDeclarations and asks
 * IsNoOp which declarations to drop. IsNoOp drops properties that are always ignored or set to a
 * listed initial value, and the attribute is then rebuilt or removed. A second group of initial
 * values is dropped only when the style also contains one of the DumpFingerprints names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
    public static class MailBodyCss
    {
        /// <summary>
        /// The lead group captures the whitespace before style, so a removed attribute takes that
        /// space with it. The value group holds the text between the quotes, which cannot contain
        /// the quote character that opened it.
        /// </summary>
        private static readonly Regex StyleAttribute = new Regex(
            @"(?<lead>\s+)style\s*=\s*(?:""(?<value>[^""]*)""|'(?<value>[^']*)')",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// These properties are dropped whatever their value.
        /// </summary>
        private static readonly HashSet<string> AlwaysNoOp = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "caret-color",
            "-webkit-tap-highlight-color",
            "orphans",
            "widows"
        };

        /// <summary>
        /// These properties are dropped only when the value equals one of the listed values,
        /// ignoring case. Both 0 and 0px are listed where either form can appear.
        /// </summary>
        private static readonly Dictionary<string, string[]> InitialValues = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "-webkit-text-size-adjust", new[] { "auto" } },
            { "-webkit-text-stroke-width", new[] { "0", "0px" } },
            { "font-feature-settings", new[] { "normal" } },
            { "font-kerning", new[] { "auto" } },
            { "font-optical-sizing", new[] { "auto" } },
            { "font-size-adjust", new[] { "none" } },
            { "font-variant", new[] { "normal" } },
            { "font-variant-alternates", new[] { "normal" } },
            { "font-variant-caps", new[] { "normal" } },
            { "font-variant-east-asian", new[] { "normal" } },
            { "font-variant-emoji", new[] { "normal" } },
            { "font-variant-ligatures", new[] { "normal" } },
            { "font-variant-numeric", new[] { "normal" } },
            { "font-variant-position", new[] { "normal" } },
            { "font-variation-settings", new[] { "normal" } },
            { "font-width", new[] { "normal" } },
            { "text-decoration-thickness", new[] { "auto" } },
            { "text-decoration-style", new[] { "solid" } },
        };

        // These properties are only dropped at their initial value when the
        // dump fingerprints are present, so a style written by hand is kept.
        private static readonly Dictionary<string, string[]> InitialValuesInDump = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "text-indent", new[] { "0", "0px" } },
            { "text-transform", new[] { "none" } },
            { "word-spacing", new[] { "0", "0px", "normal" } },
            { "white-space", new[] { "normal" } },
            { "letter-spacing", new[] { "normal" } },
            { "text-decoration-line", new[] { "none" } },
        };

        /// <summary>
        /// If any of these names appears anywhere in the style text, the style counts as a dump and
        /// InitialValuesInDump applies to it.
        /// </summary>
        private static readonly string[] DumpFingerprints = new[]
        {
            "-webkit-tap-highlight-color",
            "caret-color",
            "font-variant-ligatures",
            "font-optical-sizing",
            "-webkit-text-stroke-width",
        };

        public static string StripNoOpStyles(string aHtml)
        {
            if (string.IsNullOrEmpty(aHtml)) return aHtml;
            // If the text contains no "style" at all, the regex pass can be skipped.
            if (aHtml.IndexOf("style", StringComparison.OrdinalIgnoreCase) < 0) return aHtml;

            var lChanged = false;
            var lResult = StyleAttribute.Replace(aHtml, match =>
            {
                var lCleaned = CleanDeclarations(match.Groups["value"].Value);
                // A null result means no declaration was dropped, so the attribute is kept
                // character for character.
                if (lCleaned == null) return match.Value;

                lChanged = true;
                // Every declaration was dropped, so the whole attribute is removed, including its
                // leading whitespace.
                if (lCleaned.Length == 0) return string.Empty;

                // The closing quote is the match's last character, so the rebuilt attribute keeps
                // its original quote style. Spacing around = is normalized to style=.
                var lQuote = match.Value[match.Value.Length - 1];
                return match.Groups["lead"].Value + "style=" + lQuote + lCleaned + lQuote;
            });
            // When no attribute changed, the original string instance is returned rather than the
            // rebuilt one.
            return lChanged ? lResult : aHtml;
        }

        private static string CleanDeclarations(string aStyle)
        {
            var lDeclarations = SplitDeclarations(aStyle);
            // This is a plain substring check on the raw text, so a fingerprint name appearing
            // inside a value also counts.
            var lIsDump = DumpFingerprints.Any(f => aStyle.IndexOf(f, StringComparison.OrdinalIgnoreCase) >= 0);

            var lKept = new List<string>(lDeclarations.Count);
            foreach (var lDeclaration in lDeclarations)
            {
                if (IsNoOp(lDeclaration, lIsDump)) continue;
                lKept.Add(lDeclaration.Trim());
            }

            // Equal counts mean nothing was removed. For example, "color:red; caret-color:auto"
            // splits into two declarations, one is kept, and the result is "color:red;".
            if (lKept.Count == lDeclarations.Count) return null;
            if (lKept.Count == 0) return string.Empty;
            // Kept declarations are trimmed, joined with ';' and given a trailing ';'.
            return string.Join(";", lKept) + ";";
        }

        private static bool IsNoOp(string aDeclaration, bool aIsDump)
        {
            var lColon = aDeclaration.IndexOf(':');
            // With no colon, or a colon at position 0, there is no property name, so the
            // declaration is kept.
            if (lColon <= 0) return false;

            var lProperty = aDeclaration.Substring(0, lColon).Trim();
            var lValue = aDeclaration.Substring(lColon + 1).Trim();

            if (AlwaysNoOp.Contains(lProperty)) return true;
            if (InitialValues.TryGetValue(lProperty, out var lCandidates) && Matches(lValue, lCandidates)) return true;
            // The dump-only values are checked last and only when aIsDump is set.
            return aIsDump && InitialValuesInDump.TryGetValue(lProperty, out lCandidates) && Matches(lValue, lCandidates);
        }

        private static bool Matches(string aValue, string[] aCandidates)
        {
            return aCandidates.Any(c => string.Equals(aValue, c, StringComparison.OrdinalIgnoreCase));
        }

        // A ';' inside parentheses, a quoted string or an entity must not split
        // a declaration.
        private static List<string> SplitDeclarations(string aStyle)
        {
            var lDeclarations = new List<string>();
            var lCurrent = new StringBuilder();
            var lParens = 0;
            var lQuote = '\0';

            for (int i = 0; i < aStyle.Length; i++)
            {
                var lChar = aStyle[i];

                // An entity such as &quot; is copied whole, so its ';' does not end the
                // declaration and its quote does not open a string.
                if (lChar == '&')
                {
                    var lEntityEnd = EntityEnd(aStyle, i);
                    if (lEntityEnd > i)
                    {
                        lCurrent.Append(aStyle, i, lEntityEnd - i + 1);
                        i = lEntityEnd;
                        continue;
                    }
                }
                // Inside a quoted string, only the matching closing quote is acted on.
                if (lQuote != '\0')
                {
                    if (lChar == lQuote) lQuote = '\0';
                }
                else if (lChar == '"' || lChar == '\'')
                {
                    lQuote = lChar;
                }
                else if (lChar == '(')
                {
                    lParens++;
                }
                else if (lChar == ')' && lParens > 0)
                {
                    lParens--;
                }
                else if (lChar == ';' && lParens == 0)
                {
                    AddDeclaration(lDeclarations, lCurrent);
                    continue;
                }

                lCurrent.Append(lChar);
            }
            // Flushes the last declaration, which may have no trailing ';'.
            AddDeclaration(lDeclarations, lCurrent);
            return lDeclarations;
        }

        private static void AddDeclaration(List<string> aList, StringBuilder aCurrent)
        {
            // Pieces that are only whitespace, such as the text after a trailing ';', are skipped.
            // Kept pieces are not trimmed here.
            if (aCurrent.ToString().Trim().Length > 0) aList.Add(aCurrent.ToString());
            aCurrent.Clear();
        }

        private static int EntityEnd(string aText, int aStart)
        {
            // Looks at most 11 characters past the '&' and returns the index of ';' only if at
            // least one letter, digit or '#' comes before it. For example, "&amp;" starting at 0
            // gives 4, while "&;" or "& x" gives -1.
            var lMax = Math.Min(aText.Length, aStart + 12);
            for (int i = aStart + 1; i < lMax; i++)
            {
                var lChar = aText[i];
                if (lChar == ';') return i > aStart + 1 ? i : -1;
                if (!char.IsLetterOrDigit(lChar) && lChar != '#') return -1;
            }
            return -1;
        }
    }
}
