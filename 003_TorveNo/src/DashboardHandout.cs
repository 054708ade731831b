/*
 * Builds a report handout as one HTML string and has it turned into a PDF that the shell then
 * opens. A report calls Begin for the head, stylesheet and page header, appends pieces such as KPI
 * rows, cards, side-by-side columns, bar charts and page breaks to the returned StringBuilder, and
 * finishes with End. OpenAsync runs that building step, sends the HTML to PdfService off the UI
 * thread, writes the bytes to a temp file with WriteTemp and starts that file. Text passes through
 * E for HTML encoding, and the colour constants feed both the inline styles and the stylesheet
 * from Css.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
namespace TorveNo
{
    // Renders a dashboard report as a compact PDF handout. The document is built as plain HTML and turned
    // into a PDF by the PDF service, then opened.
    internal static class DashboardHandout
    {
        // the few colours used in the document
        public const string Accent = "#0078D4", Good = "#008B5C", Warn = "#C48225", Bad = "#C8393A",
                            Text = "#1F2328", Muted = "#5F6B78", Line = "#E3E7EC", Track = "#EEF1F4";
        /// <summary>
        /// aBuildHtml runs on the calling thread; only the PDF call moves to the thread pool, and
        /// Task.Run unwraps the returned task so lPdf is the byte array itself. Any failure ends in
        /// the catch, including an empty result, a failed write or a failed start, and it is logged
        /// and shown to the user.
        /// </summary>
        public static async System.Threading.Tasks.Task OpenAsync(Window aOwner, ConnectedUser aUser, string aReportName, Func<string> aBuildHtml)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                string lHtml = aBuildHtml();
                byte[] lPdf = await System.Threading.Tasks.Task.Run(() => new PdfService().GeneratePdfAsync(lHtml, aUser));
                // A null or empty result is turned into an exception so that it takes the same
                // logging and message path as a failed call.
                if (lPdf == null || lPdf.Length == 0) throw new InvalidOperationException("empty pdf");
                string lFile = WriteTemp(aUser, aReportName, lPdf);
                // The cursor is reset before the viewer is started so the wait cursor does not
                // stay up while the other program opens; finally resets it again on every path.
                Mouse.OverrideCursor = null;
                // UseShellExecute lets the system open the .pdf with its associated program
                // instead of trying to run the file.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(lFile) { UseShellExecute = true });
            }
            catch (Exception lEx)
            {
                Mouse.OverrideCursor = null;
                DebugLog.Warn("dashboard handout: " + lEx, "Dashboard");
                // The user sees the short message plus lEx.Message, while the full exception with
                // its stack goes to the log.
                MessageDialog.Warn(aOwner, T.Or("msgCouldNotCreatePdf", "De pdf kon niet gemaakt worden.") + "\n" + lEx.Message);
            }
            finally { Mouse.OverrideCursor = null; }
        }
        /// <summary>
        /// Writes the PDF to a TorveNo folder under the temp path, named after report, club and
        /// day, for example "Members Northside 2024-03-05.pdf".
        /// </summary>
        static string WriteTemp(ConnectedUser aUser, string aReportName, byte[] aPdf)
        {
            // With no user or club the club part is empty, which leaves two spaces between report
            // and date, because Trim only clears the ends.
            string lClub = aUser?.CurrentClub?.Description ?? string.Empty;
            string lBase = aReportName + " " + lClub + " " + DateTime.Now.ToString("yyyy-MM-dd");
            // Each character that is not allowed in a file name, such as a slash in a report or
            // club name, becomes a dash, so "A/B" turns into "A-B".
            foreach (char lInvalid in Path.GetInvalidFileNameChars()) lBase = lBase.Replace(lInvalid, '-');
            lBase = lBase.Trim();
            string lDir = Path.Combine(Path.GetTempPath(), "TorveNo");
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(lDir);
            // The first try uses the plain name, and later tries add " (2)", " (3)" and so on. An
            // IOException, for example while an earlier handout with the same name is still open
            // in a viewer, moves on to the next name. From the 20th try the filter no longer
            // holds, so that exception goes up to OpenAsync, which reports it. Other exceptions
            // are not caught here.
            for (int lTry = 1; ; lTry++)
            {
                string lPath = Path.Combine(lDir, lBase + (lTry == 1 ? string.Empty : " (" + lTry + ")") + ".pdf");
                try { File.WriteAllBytes(lPath, aPdf); return lPath; }
                catch (IOException) when (lTry < 20) { }
            }
        }
        // ----------------------------------------------------------------- pieces used by the reports
        // The page: branded header with the report, the period, who made it and the club logo.
        public static StringBuilder Begin(ConnectedUser aUser, string aReportName, string aPeriod, string aTitle = null, bool aCoreNote = true)
        {
            // Returns an open builder holding the head, stylesheet and page header. The caller
            // appends the body and must finish with End, which closes body and html.
            string lClub = aUser?.CurrentClub?.Description ?? string.Empty;
            // The format receives the current time as day/month/year hours:minutes and the
            // employee's full name, which is empty when unknown.
            string lMade = string.Format(T.Or("lblHandoutMadeOn", "Gemaakt op {0} door {1}"),
                DateTime.Now.ToString("dd/MM/yyyy HH:mm"), aUser?.CurrentEmployee?.FullName ?? string.Empty);
            // the title (or the club), with the report name as an overline above it
            bool lWithTitle = !string.IsNullOrEmpty(aTitle);
            StringBuilder lOut = new StringBuilder();
            // The document title is the report name followed by the title, or by the club when no
            // title is given.
            lOut.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>").Append(E(aReportName + " " + (lWithTitle ? aTitle : lClub))).Append("</title>");
            lOut.Append("<style>").Append(Css()).Append("</style></head><body>");
            // branded header
            lOut.Append("<div class=\"topline\"></div>");
            lOut.Append("<table class=\"head\"><tr><td>");
            // With a title, the overline reads "report · club", or only the report when the club
            // is empty, and the heading is the title. Without a title, the overline is the report
            // and the heading is the club, or the report again when there is no club. For example,
            // report "Members", club "Northside" and no title give overline "Members" and heading
            // "Northside".
            lOut.Append("<div class=\"eyebrow\">").Append(E(lWithTitle && lClub.Length > 0 ? aReportName + " · " + lClub : aReportName)).Append("</div>");
            lOut.Append("<h1>").Append(E(lWithTitle ? aTitle : (lClub.Length > 0 ? lClub : aReportName))).Append("</h1>");
            lOut.Append("<div class=\"period\">").Append(E(aPeriod)).Append("</div>");
            lOut.Append("<div class=\"made\">").Append(E(lMade));
            // With aCoreNote false the made-by line ends after the name.
            if (aCoreNote) lOut.Append(" · ").Append(E(T.Or("lblFiguresAsInCore", "cijfers zoals in Core")));
            // Logo may return an empty string, which leaves the right cell empty at the fixed
            // width given by .logo.
            lOut.Append("</div></td><td class=\"logo\">").Append(Logo(aUser)).Append("</td></tr></table>");
            return lOut;
        }
        // a new page for the next part of a long handout, with a running line of report, club and period
        public static void NewPage(StringBuilder h, ConnectedUser aUser, string aReportName, string aPeriod)
        {
            // The empty div only carries the page-break rule of .page, so whatever follows starts
            // on a new PDF page.
            h.Append("<div class=\"page\"></div>");
            // Empty parts are dropped before joining, so a missing club gives "Report · Period"
            // without a doubled separator.
            h.Append("<div class=\"running\">")
             .Append(E(string.Join(" · ", new[] { aReportName, aUser?.CurrentClub?.Description ?? string.Empty, aPeriod }.Where(x => x.Length > 0))))
             .Append("</div>");
        }
        /// <summary>
        /// Closes body and html and returns the whole document, which is what the builder delegate
        /// passed to OpenAsync has to produce.
        /// </summary>
        public static string End(StringBuilder h) => h.Append("</body></html>").ToString();
        // a row of headline figures: a caption, the figure, a small comment underneath
        public static void KpisBegin(StringBuilder h) => h.Append("<table class=\"kpis\"><tr>");
        /// <summary>
        /// Each Kpi call adds one cell between KpisBegin and KpisEnd, and the fixed table layout in
        /// the stylesheet gives the cells equal widths.
        /// </summary>
        public static void KpisEnd(StringBuilder h) => h.Append("</tr></table>");
        /// <summary>
        /// An empty value shows as "-". aColor goes into the style as given, so it must be a CSS
        /// colour such as one of the constants. The delta line appears only when aDelta has text:
        /// green for a positive aTrend, red for a negative one and muted for zero.
        /// </summary>
        public static void Kpi(StringBuilder h, string aCaption, string aValue, string aSub, string aColor = Text, string aDelta = null, int aTrend = 0)
        {
            h.Append("<td><div class=\"kpi\"><div class=\"cap\">").Append(E(aCaption)).Append("</div>")
             .Append("<div class=\"val\" style=\"color:").Append(aColor).Append("\">").Append(E(string.IsNullOrEmpty(aValue) ? "-" : aValue)).Append("</div>");
            if (!string.IsNullOrEmpty(aDelta))
                h.Append("<div class=\"delta\" style=\"color:").Append(aTrend > 0 ? Good : aTrend < 0 ? Bad : Muted).Append("\">").Append(E(aDelta)).Append("</div>");
            h.Append("<div class=\"sub\">").Append(E(aSub)).Append("</div></div></td>");
        }
        // the few comments the report generates from its own figures
        public static void KeyPoints(StringBuilder h, List<string> aPoints)
        {
            // A null or empty list adds nothing, not even the heading.
            if (aPoints == null || aPoints.Count == 0) return;
            h.Append("<div class=\"card points\"><h2>").Append(E(T.Or("lblKeyPoints", "Kernpunten"))).Append("</h2><ul>");
            // Points are appended without E, so they may hold markup such as the output of B, and
            // any plain text inside a point has to be encoded when the point is built.
            foreach (string lPoint in aPoints) h.Append("<li>").Append(lPoint).Append("</li>");
            h.Append("</ul></div>");
        }
        /// <summary>
        /// Opens a card with its heading and sub line, and CardEnd closes it; the stylesheet keeps
        /// a card from breaking across pages.
        /// </summary>
        public static void CardBegin(StringBuilder h, string aTitle, string aSub)
        {
            h.Append("<div class=\"card\"><h2>").Append(E(aTitle)).Append("</h2><div class=\"sub2\">").Append(E(aSub)).Append("</div>");
        }
        public static void CardEnd(StringBuilder h) => h.Append("</div>");
        // two cards side by side on the page
        public static void TwoBegin(StringBuilder h) => h.Append("<table class=\"two\"><tr><td class=\"col\">");
        /// <summary>
        /// TwoBegin, TwoMiddle and TwoEnd are called in that order, with the content of each column
        /// between them and a 14px gap cell in the middle.
        /// </summary>
        public static void TwoMiddle(StringBuilder h) => h.Append("</td><td class=\"gap\"></td><td class=\"col\">");
        public static void TwoEnd(StringBuilder h) => h.Append("</td></tr></table>");
        public static void NoData(StringBuilder h) => h.Append(NoDataHtml());
        /// <summary>
        /// Shared by NoData, which appends it, and Columns, which returns it in place of the chart.
        /// </summary>
        static string NoDataHtml()
        {
            return "<div class=\"nodata\">" + E(T.Or("lblnodata", "Geen gegevens beschikbaar")) + "</div>";
        }
        // a short line below a block
        public static void Note(StringBuilder h, string aText) => h.Append("<div class=\"note\">").Append(E(aText)).Append("</div>");
        // A horizontal bar chart, one bar per row with its count and share.
        public static void Shares(StringBuilder h, List<(string Name, int Count)> aRows, bool aWide = false)
        {
            // Bar lengths are relative to the largest count and shares to the total. For example,
            // counts 30 and 10 give bars of 100% and 33.33% and shares of 75.0% and 25.0%. When
            // all counts are zero the bars are empty and each share shows "-".
            if (aRows == null || aRows.Count == 0) { NoData(h); return; }
            int lMax = aRows.Max(r => r.Count); int lTotal = aRows.Sum(r => r.Count);
            h.Append("<table class=\"rows\">");
            foreach (var lRow in aRows)
            {
                // aWide makes the bar cell 50% of the row instead of 26%.
                h.Append("<tr><td class=\"label\">").Append(E(lRow.Name)).Append(aWide ? "</td><td class=\"barcell wide\">" : "</td><td class=\"barcell small\">")
                 .Append(Bar(lMax > 0 ? (double)lRow.Count / lMax : 0, Accent, 10))
                 .Append("</td><td class=\"num strong\">").Append(lRow.Count.ToString("N0")).Append("</td><td class=\"num muted\">")
                 .Append(lTotal > 0 ? (lRow.Count * 100.0 / lTotal).ToString("0.0") + "%" : "-").Append("</td></tr>");
            }
            h.Append("</table>");
        }
        /// <summary>
        /// The share is clamped to 0..1 and written as a percentage with invariant culture, so CSS
        /// always sees a dot as the decimal sign; 0.33333 becomes width:33.33%.
        /// </summary>
        public static string Bar(double aShare, string aColor, int aHeight)
        {
            double lPct = Math.Max(0, Math.Min(1, aShare)) * 100;
            return "<div class=\"track\" style=\"height:" + aHeight + "px\"><div class=\"fill\" style=\"height:" + aHeight + "px;width:" + lPct.ToString("0.##", CultureInfo.InvariantCulture) + "%;background:" + aColor + "\"></div></div>";
        }
        // A vertical bar chart, as an SVG: a value axis with round gridlines, one bar per column with its value
        // above it and the column name below it.
        public static string Columns(IList<string> aLabels, IList<double> aValues, Func<double, string> aFormat, string aColor, int aHeight, bool aLastRunning = true)
        {
            // Only as many columns are drawn as both lists have entries for, and a null or empty
            // list gives the no-data block.
            int lCount = Math.Min(aLabels?.Count ?? 0, aValues?.Count ?? 0);
            if (lCount == 0) return NoDataHtml();
            // The 22 units at the top leave room for the value above the highest bar and the 26 at
            // the bottom for the column names, so with aHeight 220 the bars get 172.
            double lInside = aHeight - 22 - 26;                 // the drawing area, top and bottom set aside
            const double lWidth = 900;
            // The axis top is at least 1, so all-zero or negative data still gives a usable scale
            // without dividing by zero. For example, values 10, 37 and 23 give lTop 37,
            // NiceStep(9.25) is 10 and lAxisTop is 40, which draws gridlines at 0, 10, 20, 30 and
            // 40.
            double lTop = Math.Max(1, aValues.Take(lCount).Max());
            double lStep = NiceStep(lTop / 4);
            double lAxisTop = Math.Ceiling(lTop / lStep) * lStep;
            CultureInfo inv = CultureInfo.InvariantCulture;
            // SVG coordinates use invariant culture, while the axis values below use the current
            // culture because they are text for the reader.
            string F(double v) => v.ToString("0.##", inv);
            StringBuilder s = new StringBuilder();
            // The view box is 960 wide: the plot runs from x 52 to 952, with the axis labels
            // right-aligned at 44, and width 100% scales it to the page.
            s.Append("<svg xmlns=\"http://www.w3.org/2000/svg\" viewBox=\"0 0 ").Append(F(960)).Append(' ').Append(aHeight).Append("\" width=\"100%\" style=\"display:block\">");
            // the gridlines with their values, the bottom one stronger
            for (double lValue = 0; lValue <= lAxisTop + lStep / 2; lValue += lStep)
            {
                // A value maps to y by its share of lAxisTop, with 0 at the bottom of the drawing
                // area and lAxisTop at y 22. The half step of slack in the loop condition keeps
                // rounding in the repeated additions from dropping the top gridline.
                double lY = 22 + lInside - lValue / lAxisTop * lInside;
                s.Append("<line x1=\"").Append(F(52)).Append("\" x2=\"").Append(F(952)).Append("\" y1=\"").Append(F(lY)).Append("\" y2=\"").Append(F(lY))
                 .Append("\" stroke=\"").Append(lValue == 0 ? "#C9D1D9" : Line).Append("\" stroke-width=\"1\"/>");
                s.Append("<text x=\"").Append(F(44)).Append("\" y=\"").Append(F(lY + 4)).Append("\" font-size=\"11\" fill=\"").Append(Muted).Append("\" text-anchor=\"end\">")
                 .Append(E(lValue.ToString("#,0.#", CultureInfo.CurrentCulture))).Append("</text>");
            }
            // the bars; the last column runs on when the period is not over
            double lSlot = lWidth / lCount;
            // Each column gets an equal slot, and the bar fills 62% of it but never more than 48.
            // With 12 columns the slot is 75, the bar 46.5 and the value text 12; from 13 columns
            // the slot falls below 70 and the text to 10.
            double lBarWidth = Math.Min(48, lSlot * 0.62);
            int lValueSize = lSlot < 70 ? 10 : 12;
            for (int i = 0; i < lCount; i++)
            {
                double lValue = aValues[i];
                double lLeft = 52 + i * lSlot + (lSlot - lBarWidth) / 2;
                // A negative value is drawn as no bar, but its formatted value is still written
                // just above the baseline.
                double lBarHeight = Math.Max(0, lValue) / lAxisTop * lInside;
                double lToY = 22 + lInside - lBarHeight;
                // With aLastRunning the last bar is drawn at 45% opacity.
                string lFill = aLastRunning && i == lCount - 1 ? "0.45" : "1";
                // A zero-height bar gets no rect, but its value and name are still written.
                if (lBarHeight > 0)
                    s.Append("<rect x=\"").Append(F(lLeft)).Append("\" y=\"").Append(F(lToY)).Append("\" width=\"").Append(F(lBarWidth))
                     .Append("\" height=\"").Append(F(lBarHeight)).Append("\" rx=\"3\" fill=\"").Append(aColor).Append("\" fill-opacity=\"").Append(lFill).Append("\"/>");
                s.Append("<text x=\"").Append(F(lLeft + lBarWidth / 2)).Append("\" y=\"").Append(F(lToY - 6)).Append("\" font-size=\"").Append(lValueSize)
                 .Append("\" font-weight=\"700\" fill=\"").Append(Text).Append("\" text-anchor=\"middle\">").Append(E(aFormat(lValue))).Append("</text>");
                s.Append("<text x=\"").Append(F(lLeft + lBarWidth / 2)).Append("\" y=\"").Append(F(aHeight - 8)).Append("\" font-size=\"11\" fill=\"").Append(Muted)
                 .Append("\" text-anchor=\"middle\">").Append(E(aLabels[i])).Append("</text>");
            }
            s.Append("</svg>");
            return s.ToString();
        }
        // a round step for the value axis
        static double NiceStep(double aRaw)
        {
            // Picks 1, 2, 2.5, 5 or 10 times the power of ten at or below aRaw, whichever is the
            // smallest that is not below it. For example, 9.25 gives power 1, fraction 9.25 and
            // step 10, and 0.3 gives power 0.1, factor 5 and step 0.5. A step under 1 is raised to
            // 0.5, so 0.12 first gives 0.2 and then 0.5.
            if (aRaw <= 0) return 1;
            double lPower = Math.Pow(10, Math.Floor(Math.Log10(aRaw)));
            double lFraction = aRaw / lPower;
            double lFactor = lFraction <= 1 ? 1 : lFraction <= 2 ? 2 : lFraction <= 2.5 ? 2.5 : lFraction <= 5 ? 5 : 10;
            return Math.Max(lPower < 1 ? 0.5 : 1, lFactor * lPower);
        }
        static string Logo(ConnectedUser aUser)
        {
            try
            {
                // The club image is re-encoded as PNG and embedded as a data address, so the HTML
                // carries the picture itself; any failure just leaves the logo out.
                Club lClub = aUser?.CurrentClub;
                if (lClub == null || !lClub.HasImage || lClub.Image == null) return string.Empty;
                using MemoryStream lMs = new MemoryStream();
                lClub.Image.Save(lMs, System.Drawing.Imaging.ImageFormat.Png);
                return "<img src=\"data:image/png;base64," + Convert.ToBase64String(lMs.ToArray()) + "\" alt=\"\">";
            }
            catch { return string.Empty; }
        }
        /// <summary>
        /// Formats with the current culture, so Pct(3, 8) gives "37.5%", with a comma in cultures
        /// that use one; a zero or negative whole gives "-".
        /// </summary>
        public static string Pct(double aPart, double aWhole) => aWhole > 0 ? (aPart * 100 / aWhole).ToString("0.0") + "%" : "-";
        /// <summary>
        /// Null becomes an empty string, so missing values can be passed in directly.
        /// </summary>
        public static string E(string s) => WebUtility.HtmlEncode(s ?? string.Empty);
        /// <summary>
        /// Produces encoded text in bold, markup that KeyPoints can take because it appends points
        /// as they are.
        /// </summary>
        public static string B(string s) => "<b>" + E(s) + "</b>";
        static string Css()
        {
            // The class names here match those the pieces above write. .card avoids page breaks
            // inside a card, and .page forces a break before itself, which NewPage relies on.
            return
"html,body{margin:0;padding:0;}" +
"body{font-family:'Segoe UI',Arial,sans-serif;color:" + Text + ";font-size:13px;line-height:1.35;}" +
"table{border-collapse:collapse;width:100%;}td{vertical-align:top;padding:0;}" +
".topline{height:5px;background:" + Accent + ";border-radius:2px;}" +
".head{margin-bottom:18px;}.head td{padding-top:16px;}" +
".eyebrow{font-size:13px;font-weight:600;color:" + Accent + ";}" +
"h1{font-size:30px;font-weight:700;margin:2px 0 4px 0;}" +
".period{font-size:15px;color:" + Text + ";}" +
".made{font-size:11.5px;color:" + Muted + ";margin-top:4px;}" +
".logo{text-align:right;width:180px;vertical-align:middle;}.logo img{max-width:170px;max-height:70px;}" +
/* KPI row: border-spacing, not cell padding, so the first and the last column line up with the card below */
".kpis{border-collapse:separate;border-spacing:12px 0;margin:0 -12px 16px -12px;width:calc(100% + 24px);table-layout:fixed;}" +
".kpi{border:1px solid " + Line + ";border-radius:10px;padding:14px 16px;}" +
".kpi .cap{font-size:12px;font-weight:600;color:" + Muted + ";}" +
".kpi .val{font-size:32px;font-weight:700;margin:4px 0 2px 0;white-space:nowrap;}" +
".kpi .delta{font-size:12px;font-weight:600;margin-bottom:2px;}" +
".kpi .sub{font-size:12px;color:" + Muted + ";}" +
".card{border:1px solid " + Line + ";border-radius:10px;padding:14px 18px 12px 18px;margin-bottom:14px;page-break-inside:avoid;break-inside:avoid;}" +
"h2{font-size:15px;font-weight:700;margin:0;}" +
".sub2{font-size:12px;color:" + Muted + ";margin:2px 0 10px 0;}" +
".points ul{margin:8px 0 2px 0;padding-left:18px;}.points li{margin-bottom:4px;font-size:13.5px;}" +
".rows td{padding:5px 0;border-bottom:1px solid " + Track + ";vertical-align:middle;}.rows tr:last-child td{border-bottom:0;}" +
".rows .th td{font-size:11px;color:" + Muted + ";padding-top:0;}" +
".label{width:28%;padding-right:12px !important;}.funnel .label{width:22%;}.funnel .barcell{width:40%;}" +
".barcell{padding-right:14px !important;}" +
".barcell.small{width:26%;padding-left:14px !important;}" +
".barcell.wide{width:50%;padding-left:14px !important;}" +
".num{text-align:right;white-space:nowrap;padding-left:12px !important;}.strong{font-weight:700;}" +
".muted{color:" + Muted + ";}.good{color:" + Good + ";}.bad{color:" + Bad + ";}" +
".big{font-size:28px;font-weight:700;margin:4px 0 10px 0;}" +
".track{background:" + Track + ";border-radius:3px;overflow:hidden;}" +
".fill{border-radius:3px;}" +
".dot{display:inline-block;width:8px;height:8px;border-radius:2px;margin-right:4px;}" +
".note{font-size:11px;color:" + Muted + ";margin-top:2px;}" +
".nodata{color:" + Muted + ";padding:18px 0;text-align:center;}" +
".two{table-layout:fixed;}.two .gap{width:14px;}.two .col .label{width:auto;}" +
".page{page-break-before:always;break-before:page;height:0;}" +
".running{font-size:11.5px;color:" + Muted + ";border-bottom:1px solid " + Line + ";padding-bottom:6px;margin-bottom:14px;}" +
"svg text{font-family:'Segoe UI',Arial,sans-serif;}";
        }
    }
}
