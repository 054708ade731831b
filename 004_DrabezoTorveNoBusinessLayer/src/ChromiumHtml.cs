using System;
using System.Text.RegularExpressions;

namespace Drabezo.TorveNo.BusinessLayer
{
    // The Html side of the pdf pipeline: the page geometry is decided here
    // rather than in each HTML file and each caller.

    internal static class ChromiumHtml
    {
        // The document is laid out at a fixed pixel width and zoomed so that
        // this width fills the printable width of an A4 page.

        private const double LayoutWidthPx = 1024;
        /// <summary>
        /// 1024 px at 96 px per inch is 768 pt, so the zoom below maps the layout width onto the
        /// printable width.
        /// </summary>
        private const double LayoutWidthPt = 768;
        private const double PageWidthPt = 595.28;   // A4
        private const double PageMarginPt = 10;

        /// <summary>
        /// Example: (595.28 - 2 * 10) / 768 = 575.28 / 768 ≈ 0.7491, formatted as "0.7491".
        /// Invariant culture keeps the decimal point a dot, which CSS needs whatever the thread
        /// culture is.
        /// </summary>
        private static readonly string PageRule =
              "@page { size: A4; margin: "
            + PageMarginPt.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "pt; }"
            + " html { width: "
            + LayoutWidthPx.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "px;"
            + " zoom: "
            + ((PageWidthPt - 2 * PageMarginPt) / LayoutWidthPt).ToString("0.####", System.Globalization.CultureInfo.InvariantCulture) + "; }";

        // Chromium drops background colours when printing unless asked.
        private const string ColorRule =
              "@media print { *, *::before, *::after {"
            + " -webkit-print-color-adjust: exact !important;"
            + " print-color-adjust: exact !important; } }";

        // The class that marks the element the signature is written into.
        internal const string SignatureSlotClass = "cp-contract-signature-slot";

        /// <summary>
        /// Adds the page style and, when the document has none, a title. A null document is treated
        /// as empty and so comes back wrapped in a bare HTML shell.
        /// </summary>
        internal static string ForDocument(string aHtml)
        {
            return InjectStyle(aHtml ?? string.Empty, BuildStyle(aHtml));
        }

        // Builds the signed contract: page style, a header with the text and
        // the club logo at the start of the body, and the signature.

        internal static string ForSignedContract(string aContractHtml, string aHeaderText, byte[] aClubLogo, byte[] aSignature)
        {
            string lHtml = aContractHtml ?? string.Empty;
            // The style is built from the original contract, so a title check sees only the
            // template's own title.
            lHtml = InjectStyle(lHtml, BuildStyle(lHtml) + SignedContractStyle());
            // The header goes in after the style, so a fragment without a body gets its header
            // before the wrapped document.
            lHtml = InjectAfterBodyStart(lHtml, BuildHeader(aHeaderText, aClubLogo));

            // The signature goes into the template's slot. A template without
            // the slot still gets a signature, at the end of the document.
            lHtml = PlaceSignatureInSlot(lHtml, aSignature) ?? InjectBeforeBodyEnd(lHtml, BuildSignature(aSignature));

            return lHtml;
        }

        // Inserts the signature image right after the opening tag of the slot
        // element. Returns null when there is no signature or no slot.

        internal static string PlaceSignatureInSlot(string aHtml, byte[] aSignature)
        {
            // A null or empty signature yields no URI, and then the caller appends nothing at the
            // end either.
            string lUri = DataUri(aSignature);
            if (lUri == null || string.IsNullOrEmpty(aHtml))
            {
                return null;
            }

            Match lSlot = SignatureSlot.Match(aHtml);
            if (!lSlot.Success)
            {
                return null;
            }

            // The image goes right after the slot's opening tag, so it lands inside the slot
            // element. Only the first matching slot is used.
            return aHtml.Insert(lSlot.Index + lSlot.Length,
                "<img src=\"" + lUri + "\" alt=\"\""
                    + " style=\"display:block;max-width:100%;max-height:80px;width:auto;height:auto\">");
        }

        private static string BuildStyle(string aHtml)
        {
            System.Text.StringBuilder lStyle = new System.Text.StringBuilder("<style>");
            lStyle.Append(PageRule);
            lStyle.Append(ColorRule);
            lStyle.Append("</style>");

            // A document without a title of its own gets one.

            if (!HasOwnTitle(aHtml))
            {
                // This title is plain text and is added only when no "<title" text appears
                // anywhere in the document.
                lStyle.Append("<title>TorveNo</title>");
            }

            return lStyle.ToString();
        }

        private static string SignedContractStyle()
        {
            // The header sits in the flow at the start of the body; the
            // signature block is kept together on one page.

            return "<style>"
                + ".cp-contract-header { display: table; width: 100%; margin-bottom: 10px; }"
                + ".cp-contract-header-text { display: table-cell; vertical-align: middle; text-align: left; font-family: Helvetica, Arial, sans-serif; font-size: 10pt; color: #444; }"
                + ".cp-contract-header-logo { display: table-cell; vertical-align: middle; text-align: right; width: 80pt; }"
                + ".cp-contract-header-logo img { max-width: 70pt; max-height: 60pt; }"
                + ".cp-contract-signature { margin-top: 10px; text-align: right; page-break-inside: avoid; }"
                + ".cp-contract-signature img { width: 200pt; }"
                + "</style>";
        }

        /// <summary>
        /// The header text is HTML-encoded. The logo cell is left out when no logo bytes are given,
        /// and the text cell stays.
        /// </summary>
        private static string BuildHeader(string aHeaderText, byte[] aClubLogo)
        {
            string lLogo = DataUri(aClubLogo);

            System.Text.StringBuilder lHeader = new System.Text.StringBuilder("<div class=\"cp-contract-header\">");
            lHeader.Append("<div class=\"cp-contract-header-text\">").Append(HtmlEncode(aHeaderText)).Append("</div>");
            if (lLogo != null)
            {
                lHeader.Append("<div class=\"cp-contract-header-logo\"><img src=\"").Append(lLogo).Append("\" alt=\"\"></div>");
            }
            lHeader.Append("</div>");

            return lHeader.ToString();
        }

        private static string BuildSignature(byte[] aSignature)
        {
            string lUri = DataUri(aSignature);
            return lUri == null
                ? string.Empty
                : "<div class=\"cp-contract-signature\"><img src=\"" + lUri + "\" alt=\"\"></div>";
        }

        private static bool HasOwnTitle(string aHtml)
        {
            // This is a plain case-insensitive text search, so "<title" inside a script or comment
            // also counts.
            return !string.IsNullOrEmpty(aHtml) && aHtml.IndexOf("<title", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static string InjectStyle(string aHtml, string aStyle)
        {
            // Styles go before the first "</head" when there is one. Without it they go right
            // after the "<body ...>" tag.
            int lHead = IndexOfTag(aHtml, "</head");
            if (lHead >= 0)
            {
                return aHtml.Insert(lHead, aStyle);
            }

            int lBody = IndexOfTagEnd(aHtml, "<body");
            if (lBody >= 0)
            {
                return aHtml.Insert(lBody, aStyle);
            }

            // A bare fragment gets a html wrapper of its own.
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\">" + aStyle + "</head><body>" + aHtml + "</body></html>";
        }

        private static string InjectAfterBodyStart(string aHtml, string aFragment)
        {
            if (string.IsNullOrEmpty(aFragment))
            {
                return aHtml;
            }

            int lBody = IndexOfTagEnd(aHtml, "<body");
            // With no body tag the fragment is put at the very start.
            return lBody < 0 ? aFragment + aHtml : aHtml.Insert(lBody, aFragment);
        }

        private static string InjectBeforeBodyEnd(string aHtml, string aFragment)
        {
            if (string.IsNullOrEmpty(aFragment))
            {
                return aHtml;
            }

            int lBody = IndexOfTag(aHtml, "</body");
            // With no closing body tag the fragment is appended at the end.
            return lBody < 0 ? aHtml + aFragment : aHtml.Insert(lBody, aFragment);
        }

        private static int IndexOfTag(string aHtml, string aTag)
        {
            return string.IsNullOrEmpty(aHtml) ? -1 : aHtml.IndexOf(aTag, StringComparison.OrdinalIgnoreCase);
        }

        private static int IndexOfTagEnd(string aHtml, string aTag)
        {
            int lStart = IndexOfTag(aHtml, aTag);
            if (lStart < 0)
            {
                return -1;
            }

            // The search starts at the tag itself, so the index points just past its closing '>'.
            // A tag with no '>' counts as not found.
            int lEnd = aHtml.IndexOf('>', lStart);
            return lEnd < 0 ? -1 : lEnd + 1;
        }

        internal static string DataUri(byte[] aImage)
        {
            if (aImage == null || aImage.Length == 0)
            {
                return null;
            }

            return "data:" + MediaType(aImage) + ";base64," + Convert.ToBase64String(aImage);
        }

        /// <summary>
        /// The type is guessed from leading magic bytes. Anything unrecognised is labelled PNG.
        /// </summary>
        private static string MediaType(byte[] aImage)
        {
            if (StartsWith(aImage, 0x89, 0x50, 0x4E, 0x47)) return "image/png";
            if (StartsWith(aImage, 0xFF, 0xD8, 0xFF)) return "image/jpeg";
            if (StartsWith(aImage, 0x47, 0x49, 0x46, 0x38)) return "image/gif";
            if (StartsWith(aImage, 0x42, 0x4D)) return "image/bmp";
            return "image/png";
        }

        private static bool StartsWith(byte[] aImage, params int[] aMagic)
        {
            // Data shorter than the signature never matches, which keeps the indexing in range.
            if (aImage.Length < aMagic.Length)
                return false;

            for (int lLoop = 0; lLoop < aMagic.Length; lLoop++)
            {
                if (aImage[lLoop] != aMagic[lLoop])
                    return false;
            }

            return true;
        }

        private static string HtmlEncode(string aText)
        {
            // Quotes are encoded too, so the text could also be used inside an attribute. Single
            // quotes are left as they are.
            return string.IsNullOrEmpty(aText)
                ? string.Empty
                : aText.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;");
        }

        /// <summary>
        /// Matches a div, td, span or p whose class list contains the slot class as a whole word
        /// among other classes, with either quote style, in any case.
        /// </summary>
        private static readonly Regex SignatureSlot = new Regex(
            "<(?:div|td|span|p)\\b[^>]*\\bclass\\s*=\\s*[\"'](?:[^\"']*\\s)?"
            + SignatureSlotClass + "(?:\\s[^\"']*)?[\"'][^>]*>",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);
    }
}
