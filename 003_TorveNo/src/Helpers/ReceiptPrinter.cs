/*
 * Turns receipt data into printed tickets, PDFs and preview images, all drawn with GDI+. Print and
 * PrintQrTickets build a ReceiptModel page whose size comes from CalcSize, and Render draws it.
 * The page then goes either to a network printer through IpTicketPrinter, when the printer name is
 * an IP address, or to an installed Windows printer through PrintDocument. PrintTerminalTicket
 * takes a different path: it prints the terminal's own text line by line in Consolas. RenderPdf
 * and RenderPreview reuse Render on an in-memory bitmap and crop it at the last inked row with
 * LastInkRow; RenderPdf then wraps the pixels in a hand-built one-page PDF.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo.Helpers
{
    /// <summary>
    /// Every drawing routine shares the same coordinate frame. Units are hundredths of an inch on a
    /// printer page and pixels on a plain bitmap. Content runs horizontally from L to R, and a
    /// float cursor y grows downward.
    /// </summary>
    internal static class ReceiptPrinter
    {
        /// <summary>1 rij van de FEC-terminal (Consolas 8pt).</summary>
        private const float TerminalLineHeight = 15f;
        /// <summary>
        /// Left edge of all ticket text and separator lines. RenderPdf also uses it, times the
        /// pixel scale, as the bottom margin it keeps below the last ink.
        /// </summary>
        private const float L   = 12f;
        /// <summary>
        /// Right edge used for right-aligned amounts, so the usable width is R - L = 276, which is
        /// also the logo width passed to TicketHeaderRenderer.
        /// </summary>
        private const float R   = 288f;
        /// <summary>
        /// Horizontal centre for centred text and the QR images, halfway across a 300-unit width.
        /// </summary>
        private const float MID = 150f;
        /// <summary>
        /// Used only as the pixel width of the preview bitmap in RenderPreview.
        /// </summary>
        private const int   PdfDpi   = 300;
        /// <summary>
        /// In RenderPdf this is both the drawn width in hundredths of an inch (300, i.e. 3 inches)
        /// and the bitmap resolution in dpi.
        /// </summary>
        private const float PdfWidth = 300f;

        // ------------------------------------------------------------------
        // Ticket printen.
        // Het ticket wordt rechtstreeks getekend met GDI+. Een netwerkprinter
        // (IP-adres) krijgt het getekende ticket via IpTicketPrinter; een lokale
        // Windows-printer via PrintDocument.Print() met de StandardPrintController,
        // zonder driverdialog.
        // ------------------------------------------------------------------
        public static bool Print(ReceiptModel m)
        {
            // A null model or a blank printer name returns false and only logs the reason; nothing
            // is thrown.
            if (m == null || string.IsNullOrWhiteSpace(m.PrinterName)) { Log("ticket niet geprint: geen printer ingesteld"); return false; }

            // A printer name that parses as an IP address skips the installed-printer check,
            // because such a printer is not a Windows printer.
            if (IpTicketPrinter.IsIp(m.PrinterName))
            {
                try
                {
                    PaperSize lSize = CalcSize(m);
                    // The ticket is drawn through a callback, so IpTicketPrinter decides the
                    // target surface; copies below 1 (including 0) are raised to 1. The success
                    // log line below is written whatever lOk holds.
                    bool lOk = IpTicketPrinter.PrintRendered(m.PrinterName, lSize.Width, lSize.Height,
                        g => Render(g, m), Math.Max(1, m.Copies));
                    Log("ticket naar netwerkprinter '" + m.PrinterName + "' (" + m.Lines.Count + " regels)");
                    return lOk;
                }
                catch (Exception excp) { Log("ticket printen op '" + m.PrinterName + "' mislukt: " + excp.Message); return false; }
            }

            // Only installed Windows printers reach the PrintDocument path; an unknown name is
            // logged and returns false.
            if (!ReceiptHost.ExistsPrinter(m.PrinterName)) { Log("ticket niet geprint: printer '" + m.PrinterName + "' niet geïnstalleerd"); return false; }

            try
            {
                using (PrintDocument lDoc = new PrintDocument())
                {
                    lDoc.DocumentName = "Ticket";
                    lDoc.PrinterSettings.PrinterName               = m.PrinterName;
                    // StandardPrintController prints without the progress dialog that the default
                    // controller shows.
                    lDoc.PrintController      = new StandardPrintController();
                    lDoc.DefaultPageSettings.PaperSize = CalcSize(m);
                    // Each Print() call raises PrintPage once, and Render draws a single page,
                    // since HasMorePages is left false.
                    lDoc.PrintPage += delegate(object aSender, PrintPageEventArgs aE) { Render(aE.Graphics, m); };
                    int lCop = Math.Max(1, m.Copies);
                    // Copies are made by printing the whole document again, so two copies are two
                    // separate print jobs.
                    for (int i = 0; i < lCop; i++) lDoc.Print();
                }
                Log("ticket geprint op '" + m.PrinterName + "' (" + m.Lines.Count + " regels, " + Math.Max(1, m.Copies) + " kopie(s))");
                return true;
            }
            catch (Exception excp) { Log("ticket printen op '" + m.PrinterName + "' mislukt: " + excp.Message); return false; }
        }

        // ------------------------------------------------------------------
        // QR-codes afdrukken: elke code komt op een eigen ticket.
        // Geeft het aantal geprinte codes terug.
        // ------------------------------------------------------------------
        public static int PrintQrTickets(string printerName, List<ReceiptQrModel> qrs, string[] headerLines, string customerName, int customerId)
        {
            // Returns 0 without printing when there are no codes, no printer name, or a non-IP
            // printer that is not installed.
            if (qrs == null || qrs.Count == 0) return 0;
            if (string.IsNullOrWhiteSpace(printerName)) return 0;
            if (!IpTicketPrinter.IsIp(printerName) && !ReceiptHost.ExistsPrinter(printerName)) return 0;

            int lCount = 0;
            foreach (ReceiptQrModel q in qrs)
            {
                // Null entries and entries without image bytes are skipped and not counted.
                if (q == null || q.Image == null || q.Image.Length == 0) continue;
                // Each code becomes a QrOnly ticket, so Render skips totals, payments and VAT, and
                // the article appears as the title instead of above the code.
                ReceiptModel lTicket = new ReceiptModel
                {
                    PrinterName  = printerName,
                    QrOnly       = true,
                    Title        = q.Article ?? string.Empty,
                    HeaderLines  = headerLines ?? new string[0],
                    CustomerName = customerName ?? string.Empty,
                    CustomerId   = customerId,
                    When         = DateTime.Now
                };
                lTicket.QrCodes.Add(q);
                // Only tickets for which Print returned true are counted, e.g. three codes where
                // one print fails gives 2.
                if (Print(lTicket)) lCount++;
            }
            return lCount;
        }

        // ------------------------------------------------------------------
        // Het ticket dat de FEC-terminal zelf opmaakt (correcte BTW, footer,
        // fiscale data). Wij printen enkel deze tekst af, in Consolas 8pt op 450 breed.
        // ------------------------------------------------------------------

        /// <summary>
        /// Print het ticket dat de FEC-terminal zelf opmaakt, in Consolas 8pt
        /// op een pagina van 450 breed.
        /// Geeft false + foutomschrijving als niet geprint kon worden.
        /// </summary>
        public static bool PrintTerminalTicket(string aPrinterName, string aTicket, out string aError)
        {
            aError = null;
            // The text is checked before the printer, so an empty ticket reports the missing text
            // even when no printer is set.
            string[] lLines = TerminalTicketLines(aTicket);
            if (lLines.Length == 0) { aError = "geen tickettekst van de terminal"; return false; }
            if (string.IsNullOrWhiteSpace(aPrinterName)) { aError = T("msgNoPrinterSet", "Geen printer ingesteld"); return false; }
            // The installed-printer check is skipped for IP names here too, matching Print.
            if (!IpTicketPrinter.IsIp(aPrinterName) && !ReceiptHost.ExistsPrinter(aPrinterName))
            {
                aError = "printer '" + aPrinterName + "' niet geïnstalleerd";
                Log("terminalticket niet geprint: " + aError);
                return false;
            }
            // The page height is computed once and shared by both the network and the local path.
            int lHeight = TerminalTicketHeight(lLines);
            if (IpTicketPrinter.IsIp(aPrinterName))
            {
                // een netwerkprinter: het ticket tekenen met GDI+ en via IpTicketPrinter versturen
                try
                {
                    // A single copy is always sent. When PrintRendered returns false without
                    // throwing, aError stays null and nothing is logged.
                    bool lOk = IpTicketPrinter.PrintRendered(aPrinterName,
                        450, lHeight, g => RenderTerminalTicket(g, lLines), 1);
                    return lOk;
                }
                catch (Exception excp)
                {
                    aError = excp.Message;
                    Log("terminalticket naar netwerkprinter '" + aPrinterName + "' mislukt: " + excp.Message);
                    return false;
                }
            }
            try
            {
                using (PrintDocument lDoc = new PrintDocument())
                {
                    lDoc.DocumentName = "Terminalticket";
                    lDoc.PrinterSettings.PrinterName               = aPrinterName;
                    lDoc.PrintController      = new StandardPrintController();
                    // A custom paper size 450 wide and as tall as the line count needs, so the
                    // driver does not cut the ticket at a standard page length.
                    lDoc.DefaultPageSettings.PaperSize = new PaperSize("terminalticket", 450, lHeight);
                    lDoc.PrintPage += delegate(object aSender, PrintPageEventArgs aE)
                                      {
                                          RenderTerminalTicket(aE.Graphics, lLines);
                                      };
                    lDoc.Print();
                }
                Log("terminalticket geprint op '" + aPrinterName + "'");
                return true;
            }
            catch (Exception excp)
            {
                aError = excp.Message;
                Log("terminalticket printen op '" + aPrinterName + "' mislukt: " + excp.Message);
                return false;
            }
        }

        /// <summary>De regels van het FEC-ticket; lege randregels weg.</summary>
        static string[] TerminalTicketLines(string aTicket)
        {
            // CRLF and lone CR are both normalised to LF before splitting. Blank lines at the
            // start and end are dropped, but blank lines inside are kept. Null or whitespace-only
            // input yields an empty array.
            List<string> lLines = (aTicket ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n').Split('\n').ToList();
            while (lLines.Count > 0 && lLines[0].Trim().Length == 0) lLines.RemoveAt(0);
            while (lLines.Count > 0 && lLines[lLines.Count - 1].Trim().Length == 0) lLines.RemoveAt(lLines.Count - 1);
            return lLines.ToArray();
        }

        /// <summary>Hoogte van de 'pagina' voor het terminalticket, met boven- en onderrand.</summary>
        static int TerminalTicketHeight(string[] aLines)
        {
            // 14 units of top margin, plus 15 per line, plus 34 below. For 20 lines: 14 + 300 =
            // 314, plus 34 gives 348.
            return (int)Math.Ceiling(14f + aLines.Length * TerminalLineHeight) + 34;
        }

        /// <summary>Het terminalticket zoals hij op de FEC-terminal staat.</summary>
        static void RenderTerminalTicket(Graphics g, string[] aLines)
        {
            using (Font       lFont  = new Font("Consolas", 8f, FontStyle.Regular))
            using (SolidBrush lBrush = new SolidBrush(Color.Black))
            using (StringFormat lFmt = new StringFormat(StringFormatFlags.NoWrap))
            {
                float lY = 14f;
                foreach (var lLine in aLines)
                {
                    // Each line sits 15 units below the previous one, in a 276-wide box with 4
                    // extra units of height so descenders are not cut. With NoWrap, text wider
                    // than the box is clipped rather than wrapped.
                    g.DrawString(lLine, lFont, lBrush, new RectangleF(L, lY, R - L, TerminalLineHeight + 4f), lFmt);
                    lY += TerminalLineHeight;
                }
            }
        }

        /// <summary>Forwardt naar ReceiptHost.AddDebugLog.</summary>
        private static void Log(string aText) { ReceiptHost.AddDebugLog(aText, "ReceiptPrinter"); }

        private static string T(string aId, string aFallback)
        {
            // The text comes from ReceiptBuilder.Text by id, with aFallback as the default.
            return ReceiptBuilder.Text(aId, aFallback);
        }

        /// <summary>Papierformaat van het ticket, 450 breed - de hoogte volgt uit de inhoud.</summary>
        private static PaperSize CalcSize(ReceiptModel m)
        {
            // Estimates the height by counting rows. Each counted item gets 27 units, plus 6 extra
            // rows for the total, separators and similar. Example: 3 lines, 2 header lines, 1
            // footer, 1 VAT rate and 1 payment give 8 + 6 = 14 rows, i.e. 378.
            int lItems = m.Lines.Count
                       + (m.HeaderLines != null ? m.HeaderLines.Length : 0)
                       + (m.FooterLines != null ? m.FooterLines.Length : 0)
                       + m.Vat.Count + m.Payments.Count + m.Extras.Count
                       + 6; // totaal, scheidingslijnen, QR-codes...
            // Hoogte van het logo meetellen, zodat de pagina klopt.
            int lLogoH = 0;
            // The logo is loaded here only to measure it at the drawable width 276; Render loads
            // it again to draw it.
            if (m.LogoPath != null || m.LogoImage != null)
                using (Image lImg = TicketHeaderRenderer.LoadLogo(m.LogoPath, m.LogoImage))
                    lLogoH = TicketHeaderRenderer.LogoHeight(lImg, m.LogoOnTop, m.LogoWidthPct, 276f);
            // per QR-code: titel + code + de geldigheid eronder
            int lQrH = (m.QrCodes != null && m.QrCodes.Count > 0) ? m.QrCodes.Count * 215 + 90 : 0;
            // 340 units of fixed space are added on top. One QR code adds 215 + 90 = 305, so the
            // example above without a logo gives 378 + 340 + 305 = 1023. The height is an upper
            // estimate, which RenderPdf and RenderPreview trim at the last ink.
            int lHeight = lItems * 27 + 340 + lLogoH + lQrH;
            return new PaperSize("ticket", 450, lHeight);
        }

        /// <summary>
        /// Whole percentages drop their decimals (21 gives "21%"). Others use at most two decimals
        /// in the current culture, so 5.5 gives "5,5%" under a Dutch culture.
        /// </summary>
        private static string VatLabel(decimal pct) { return (pct % 1 == 0 ? ((int)pct).ToString() : pct.ToString("0.##")) + "%"; }

        // Regels met hetzelfde product, btw, korting, notitie en eenheidsprijs samenvoegen.
        internal static void AggregateLines(List<ReceiptLineModel> lines)
        {
            if (lines == null || lines.Count < 2) return;
            var result = new List<ReceiptLineModel>();
            foreach (ReceiptLineModel l in lines)
            {
                // The unit price is rounded to cents before comparing; a zero quantity uses the
                // line total as its unit price.
                decimal unit = l.Quantity != 0 ? Math.Round(l.Total / l.Quantity, 2) : l.Total;
                ReceiptLineModel match = null;
                foreach (ReceiptLineModel ex in result) {
                    decimal exUnit = ex.Quantity != 0 ? Math.Round(ex.Total / ex.Quantity, 2) : ex.Total;
                    // Null names and notes count as equal to empty. Example: "Cola" 1 x 2.50 and
                    // "Cola" 2 x 5.00 both have unit 2.50 and merge into 3 x 7.50.
                    if ((ex.Name ?? "") == (l.Name ?? "")
                        && ex.VatPercent == l.VatPercent && ex.ReductionPercent == l.ReductionPercent
                        && (ex.Note ?? "") == (l.Note ?? "") && exUnit == unit)
                    { match = ex; break; }
                }
                // Merging changes the first matching line object itself, so any caller holding
                // that instance sees the new Quantity and Total. Unmatched lines keep their
                // first-seen order.
                if (match != null) { match.Quantity += l.Quantity; match.Total += l.Total; }
                else result.Add(l);
            }
            // The list is refilled in place, so the caller's reference now holds the merged lines.
            lines.Clear();
            lines.AddRange(result);
        }

        private static void Dashed(Graphics g, Pen dash, float y) { g.DrawLine(dash, L, y, R, y); }

        // Hartje op een bepaalde plaats (cx,cy) - gebruikt onderaan het ticket.
        private static void Heart(Graphics g, Pen pen, float cx, float cy, float s)
        {
            using (var path = new GraphicsPath())
            {
                // Two mirrored Bezier curves run from the bottom point (cx, cy + s) up to the
                // notch at (cx, cy - 0.3s): first the left half, then the right. With s = 8 the
                // shape is about 16 units tall.
                path.AddBezier(cx, cy + s, cx - s * 1.15f, cy + s * 0.05f, cx - s * 0.75f, cy - s * 0.95f, cx, cy - s * 0.3f);
                path.AddBezier(cx, cy - s * 0.3f, cx + s * 0.75f, cy - s * 0.95f, cx + s * 1.15f, cy + s * 0.05f, cx, cy + s);
                g.DrawPath(pen, path);
            }
        }

        private static void Render(Graphics g, ReceiptModel m)
        {
            using (Font fNormal   = new Font("Segoe UI", 8.5f, FontStyle.Regular))
            using (Font fBold     = new Font("Segoe UI", 8.5f, FontStyle.Bold))
            using (Font fItalic   = new Font("Segoe UI", 8f, FontStyle.Italic))
            using (Font fBigBold  = new Font("Segoe UI", 14f, FontStyle.Bold))
            using (Font fTotal    = new Font("Segoe UI", 10.5f, FontStyle.Regular))
            using (Font fSmall    = new Font("Segoe UI", 8f, FontStyle.Regular))
            using (Font fKitchen  = new Font("Segoe UI", 19f, FontStyle.Bold))
            using (Font fHuge    = new Font("Segoe UI", 12f, FontStyle.Bold))
            using (SolidBrush black = new SolidBrush(Color.Black))
            using (Pen dash  = new Pen(Color.Black, 1f) { DashStyle = DashStyle.Custom, DashPattern = new float[] { 4f, 3.5f } })
            using (Pen lightP = new Pen(Color.FromArgb(150, 150, 150), 1f))
            using (Pen boldP  = new Pen(Color.Black, 1.4f))
            using (StringFormat right  = new StringFormat { Alignment     = StringAlignment.Far })
            using (StringFormat center = new StringFormat { Alignment     = StringAlignment.Center })
            using (StringFormat noWrap = new StringFormat(StringFormatFlags.NoWrap))
            using (StringFormat wrap   = new StringFormat())
            {
                // The y cursor starts 14 units down. Every block draws at y and then advances it,
                // so the order of the blocks below is the order on paper.
                g.SmoothingMode = SmoothingMode.AntiAlias;
                float y = 14;

                // Titel, logo, ondertitel en kopregels via TicketHeaderRenderer.
                using (Image lLogo = TicketHeaderRenderer.LoadLogo(m.LogoPath, m.LogoImage))
                    y = TicketHeaderRenderer.Draw(g, L, R, y, m.Title, m.SubTitle,
                        m.HeaderLines, lLogo, m.LogoOnTop, m.LogoWidthPct,
                        black, fBigBold, fTotal, fSmall);

                // Date on the left and time on the right share one row, both in the current
                // culture's short format.
                Dashed(g, dash, y); y += 20;
                g.DrawString(m.When.ToShortDateString(), fNormal, black, L, y);
                g.DrawString(m.When.ToShortTimeString(), fNormal, black, R, y, right);
                y += 22;

                // The ticket number row appears only for a positive BillId, and the customer row
                // only when a name is set.
                if (m.BillId > 0) { g.DrawString(T("btnTicket", "Ticket") + " #" + m.BillId, fBold, black, L, y); y += 22; }
                if (!string.IsNullOrEmpty(m.CustomerName)) { g.DrawString(m.CustomerName + " [" + m.CustomerId + "]", fNormal, black, L, y); y += 22; }

                // The separator above the items is drawn only when there are items, e.g. not on a
                // QR-only ticket.
                if (m.Lines.Count > 0) { y += 6; Dashed(g, dash, y); y += 22; }

                foreach (ReceiptLineModel lLine in m.Lines)
                {
                    // Kitchen tickets use the larger 12pt bold font and no price column. That lets
                    // the name use the full width; otherwise 74 units are kept free for the
                    // amount.
                    Font lLineFont = m.IsKitchen ? fHuge : fBold;
                    const float lQtyColW = 34f;
                    float lNameX = L + lQtyColW + 8;
                    float nameW = m.IsKitchen ? R - lNameX : R - lNameX - 74;
                    g.DrawString(lLine.Quantity + " x", lLineFont, black, L, y);
                    RectangleF nameBox = new RectangleF(lNameX, y, nameW, 60);
                    g.DrawString(lLine.Name ?? "", lLineFont, black, nameBox, wrap);
                    // The name wraps inside a box 60 units high. The cursor then moves by the
                    // measured wrapped height, but at least 20, so a long name pushes the next
                    // line down.
                    float nameH = g.MeasureString(lLine.Name ?? "", lLineFont, (int)nameW).Height;
                    if (!m.IsKitchen) g.DrawString(m.Currency + " " + lLine.Total.ToString("N2"), fNormal, black, R, y + 2, right);
                    y += Math.Max(nameH, 20);
                    if (lLine.ReductionPercent > 0 && !m.IsKitchen) { g.DrawString(T("lblDiscount", "korting") + " -" + lLine.ReductionPercent + "%", fItalic, black, lNameX, y); y += 18; }
                    if (!string.IsNullOrWhiteSpace(lLine.Note)) { g.DrawString("+ " + lLine.Note.Trim(), fItalic, black, new RectangleF(lNameX, y, nameW, 40), wrap); y += g.MeasureString("+ " + lLine.Note.Trim(), fItalic, (int)nameW).Height; }
                    y += 10;
                }

                // Kitchen and QR-only tickets skip every money block: total, payments, VAT, extras
                // and credit.
                if (!m.IsKitchen && !m.QrOnly)
                {
                    y += 6; g.DrawLine(lightP, L, y, R, y); y += 20;
                    g.DrawString(T("lbltotal", "Totaal").ToUpper(), fKitchen, black, L, y);
                    g.DrawString(m.Currency + " " + m.TotalAmount.ToString("N2"), fKitchen, black, R, y, right);
                    y += 40;

                    y += 8; Dashed(g, dash, y); y += 20;
                    string lPayHdr = T("lblPayMethod", "Betaald met");
                    // The first payment amount is drawn on the header row and later amounts on
                    // their own name rows. When there are no payment rows, the single
                    // PayMethodName is shown with the full total, or without an amount if the
                    // total is 0.
                    if (m.Payments.Count > 0)
                    {
                        g.DrawString(lPayHdr, fBold, black, L, y);
                        bool lFirst = true;
                        foreach (ReceiptPayModel rp in m.Payments)
                        {
                            if (rp.AmountVisible) g.DrawString(m.Currency + " " + rp.Amount.ToString("N2"), fNormal, black, R, lFirst ? y : y + 20, right);
                            y += 20; lFirst = false;
                            g.DrawString(rp.Name ?? "", fNormal, black, L, y);
                        }
                        y += 24;
                    }
                    else if (!string.IsNullOrWhiteSpace(m.PayMethodName))
                    {
                        g.DrawString(lPayHdr, fBold, black, L, y);
                        if (m.TotalAmount != 0) g.DrawString(m.Currency + " " + m.TotalAmount.ToString("N2"), fNormal, black, R, y, right);
                        y += 20; g.DrawString(m.PayMethodName, fNormal, black, L, y); y += 24;
                    }

                    if (m.Vat.Count > 0)
                    {
                        y += 4; Dashed(g, dash, y); y += 20;
                        // Text lookup tries two ids before the fallback; the rates are then listed
                        // one per row via VatLabel.
                        g.DrawString(ReceiptBuilder.Text(new[] { "lblVatIncluded", "lblVat" }, "BTW inbegrepen"), fBold, black, L, y); y += 20;
                        foreach (ReceiptVatModel v in m.Vat)
                        {
                            g.DrawString(VatLabel(v.Percent), fNormal, black, L, y);
                            g.DrawString(m.Currency + " " + v.Amount.ToString("N2"), fNormal, black, R, y, right);
                            y += 20;
                        }
                        y += 4;
                    }

                    foreach (ReceiptPayModel rp in m.Extras)
                    {
                        g.DrawString(rp.Name ?? "", fBold, black, L, y);
                        if (rp.AmountVisible) g.DrawString(m.Currency + " " + rp.Amount.ToString("N2"), fBold, black, R, y, right);
                        y += 24;
                    }

                    if (m.ShowCredit)
                    {
                        g.DrawString(T("lblCredit", "Klantsaldo"), fNormal, black, L, y);
                        g.DrawString(m.Currency + " " + m.CustomerCredit.ToString("N2"), fNormal, black, R, y, right);
                        y += 24;
                    }
                }

                // The QR block is also drawn on kitchen tickets; only entries with image bytes
                // take space.
                if (m.QrCodes != null && m.QrCodes.Count > 0)
                {
                    y += 8; Dashed(g, dash, y); y += 22;
                    int lRendered = 0;
                    foreach (ReceiptQrModel q in m.QrCodes)
                    {
                        if (q == null || q.Image == null || q.Image.Length == 0) continue;
                        // The line under the article is the caption if set, else "valid until"
                        // plus the date, else nothing.
                        string lHeadline = !string.IsNullOrEmpty(q.Caption) ? q.Caption
                            : !string.IsNullOrEmpty(q.ValidUntil)
                            ? (T("LBLVALIDUNTIL", "Geldig tot") + " " + q.ValidUntil) : "";
                        // op een gewoon ticket het artikel boven de QR-code
                        if (!m.QrOnly && !string.IsNullOrWhiteSpace(q.Article)) { g.DrawString(q.Article, fBold, black, MID, y, center); y += 22; }
                        if (lHeadline.Length > 0) { g.DrawString(lHeadline, fNormal, black, MID, y, center); y += 22; }
                        try
                        {
                            // The code is drawn 128 units square starting at x = 86, which centres
                            // it on MID (86 + 64 = 150). Undecodable bytes are silently skipped.
                            using (MemoryStream ms = new MemoryStream(q.Image))
                            using (Image lImg = Image.FromStream(ms)) 
                                g.DrawImage(lImg, new Rectangle((int)L + 74, (int)y, 128, 128));
                        }
                        catch { }
                        // The cursor advances and the code counts as rendered even when decoding
                        // failed, so the scan hints below still appear.
                        y += 128 + 8;
                        lRendered++;
                    }
                    if (lRendered > 0)
                    {
                        g.DrawString(T("lblQRcodeDistance", "Houd de QR-code voor de scanner"), fNormal, black, MID, y, center); y += 20;
                        g.DrawString(T("lblQRCode1perPerson", "1 QR-code per persoon"), fNormal, black, MID, y, center); y += 24;
                    }
                }

                // Footer lines and the employee line are left off kitchen tickets.
                if (!m.IsKitchen)
                {
                    bool lHasFooter   = m.FooterLines != null && m.FooterLines.Any(f => !string.IsNullOrWhiteSpace(f));
                    bool lHasEmployee = !string.IsNullOrWhiteSpace(m.EmployeeFirstName);
                    // The separator is drawn once when either a footer or an employee name exists.
                    if (lHasFooter | lHasEmployee)
                    {
                        y += 6; Dashed(g, dash, y); y += 20;
                        if (lHasFooter)
                        {
                            // The heart is centred 8 units below the separator row, and 26 units
                            // are reserved before the footer text.
                            Heart(g, boldP, MID, y + 8, 8);
                            y += 26;
                            bool lFirstLine = true;
                            foreach (string lFoot in m.FooterLines)
                            {
                                if (string.IsNullOrWhiteSpace(lFoot)) continue;
                                // Blank footer lines are skipped. The first printed one is bold
                                // and takes 22 units, the rest 20.
                                g.DrawString(lFoot.Trim(), lFirstLine ? fBold : fNormal, black, MID, y, center);
                                y += lFirstLine ? 22 : 20;
                                lFirstLine = false;
                            }
                        }
                        if (lHasEmployee)
                        {
                            y += 6;
                            g.DrawString(ReceiptBuilder.HelpedBy(m.EmployeeFirstName), fSmall, black, MID, y, center);
                            y += 20;
                        }
                    }
                }
            }
        }

        /// <summary>Het ticket als pdf - een GDI+-beeld in een pdf met enkel flate - niet via de printerspool.</summary>
        public static byte[] RenderPdf(ReceiptModel m)
        {
            if (m == null) return null;
            PaperSize lSize = CalcSize(m);
            // het ticket is getekend in 1/100 inch; op 300 dpi is dat 3 pixels per eenheid
            float lD = 3f;
            // 300 hundredths of an inch at 3 pixels each gives a 900-pixel-wide bitmap; the height
            // scales the same way from CalcSize.
            int lW = (int)Math.Ceiling(PdfWidth * lD);             // breedte van het beeld in pixels
            int lH = (int)Math.Ceiling(lSize.Height * lD);         // hoogte van het beeld in pixels
            using (Bitmap bmp = new Bitmap(lW, lH, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
              // At 300 dpi, one hundredth of an inch is exactly 3 pixels, which matches lD.
              bmp.SetResolution(PdfWidth, PdfWidth);
              using (Graphics lG = Graphics.FromImage(bmp))
              {
                lG.Clear(Color.White);
                // Inch units with a 0.01 scale let Render use the same coordinates as on a printer
                // page.
                lG.PageUnit = GraphicsUnit.Inch;
                lG.PageScale= 0.01f;                               // 1 eenheid = 1/100 inch
                lG.SmoothingMode     = SmoothingMode.AntiAlias;
                lG.InterpolationMode = InterpolationMode.HighQualityBicubic;
                lG.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                // After drawing, the bitmap is cut to the last ink row plus 12 × 3 = 36 pixels,
                // but never past its full height. The PDF page size follows in points: 900 × 72 /
                // 300 = 216 pt wide.
                Render(lG, m);
              }
                // na de laatste inktrij enkel een kleine onderrand, geen lege pagina
                int lRows = Math.Min(lH, LastInkRow(bmp) + 1 + (int)(L * lD));
                // de pagina in pdf-punten (72/inch)
                return RasterPdf(bmp, lRows, (lW * 72f / PdfWidth), (lRows * 72f / PdfWidth));
            }
        }

        /// <summary>Het ticket zoals het op papier staat, als beeld.</summary>
        public static Bitmap RenderPreview(ReceiptModel m)
        {
            if (m == null) return null;
            PaperSize lSize = CalcSize(m);
            // Here the Graphics keeps pixel units, so one ticket unit is one pixel and the
            // 288-wide content fits the 300-pixel bitmap.
            int lW = PdfDpi;                                       // breedte van het voorbeeld in pixels
            using (Bitmap bmp = new Bitmap(lW, lSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                using (Graphics lG = Graphics.FromImage(bmp))
                {
                    lG.Clear(Color.White);
                    lG.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                    Render(lG, m);
                }
                // het beeld bijsnijden op de laatste getekende rij: de lege pagina niet in het beeld
                int lRows = Math.Max(60, Math.Min(lSize.Height, LastInkRow(bmp) + 14));
                // The bitmap is cut at the last ink row plus 14, at least 60 rows and at most the
                // page height. The clone is returned, so the caller owns and must dispose it,
                // while the full-size bitmap is disposed here.
                return bmp.Clone(new Rectangle(0, 0, lW, lRows), bmp.PixelFormat);
            }
        }

        /// <summary>De allerlaatste rij van het beeld waarop er iets getekend staat (minder dan 250).</summary>
        private static int LastInkRow(Bitmap aBmp)
        {
            // Locking as 24bpp RGB makes every row Width × 3 bytes, the layout the scan below
            // expects.
            var lData = aBmp.LockBits(new Rectangle(0, 0, aBmp.Width, aBmp.Height),
                                      System.Drawing.Imaging.ImageLockMode.ReadOnly,
                                      System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            try
            {
                byte[] lRow = new byte[aBmp.Width * 3];
                for (int lY = aBmp.Height - 1; lY >= 0; lY--)
                {
                    // Scans from the bottom row upward and stops at the first row with any colour
                    // byte under 250, so faint anti-aliased edges above 250 count as blank.
                    Marshal.Copy(lData.Scan0 + lY * lData.Stride, lRow, 0, lRow.Length);
                    for (int lI = 0; lI < lRow.Length; lI++)
                        if (lRow[lI] < 250) return lY;         // er staat iets gekleurd op deze rij
                }
                // A bitmap with no ink returns 0, so callers still keep their bottom margin or
                // minimum height.
                return 0;
            }
            finally { aBmp.UnlockBits(lData); }
        }

        // Minimale pdf met het beeld als één FlateDecode-afbeelding op een pagina van aW x aH punten;
        // enkel de eerste aRows rijen van het beeld.
        private static byte[] RasterPdf(Bitmap aBmp, int aRows, float aW, float aH)
        {
            // The image stream is built first because its byte length must go into the image
            // dictionary.
            byte[] lImg = ZlibRgb(aBmp, aRows);
            var inv = System.Globalization.CultureInfo.InvariantCulture;
            string lWs = aW.ToString("0.##", inv);
            string lHs = aH.ToString("0.##", inv);
            // The content stream scales the unit image to aW × aH points from the origin and
            // paints it as /Im0.
            string lCont = "q " + lWs + " 0 0 " + lHs + " 0 0 cm /Im0 Do Q";
            var lAscii = System.Text.Encoding.ASCII;

            using (var lPdf = new MemoryStream())
            {
                // Local helpers write ASCII text straight into the stream. Obj records each
                // object's start offset for the cross-reference table.
                void Raw(string s) { byte[] b = lAscii.GetBytes(s); lPdf.Write(b, 0, b.Length); }
                var lOffsets = new List<long>();
                // Objects must be written in numeric order 1 to 5, since the xref lists offsets in
                // the order they were recorded.
                void Obj(string s) { lOffsets.Add(lPdf.Position); Raw(s); }

                // Object 1 is the catalog, 2 the page tree, 3 the single page whose MediaBox
                // equals the drawn size, 4 the image and 5 the content stream.
                Raw("%PDF-1.4\n");
                Obj("1 0 obj\n<< /Type /Catalog /Pages 2 0 R >>\nendobj\n");
                Obj("2 0 obj\n<< /Type /Pages /Kids [3 0 R] /Count 1 >>\nendobj\n");
                Obj("3 0 obj\n<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + lWs + " " + lHs
                    + "] /Resources << /XObject << /Im0 4 0 R >> >> /Contents 5 0 R >>\nendobj\n");
                // The image height is aRows and not the bitmap height, so only the cropped rows
                // are declared.
                Obj(string.Format(CultureInfo.InvariantCulture,
                    "4 0 obj\n<< /Type /XObject /Subtype /Image /Width {0} /Height {1} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /FlateDecode /Length {2} >>\nstream\n",
                    aBmp.Width, aRows, lImg.Length));
                lPdf.Write(lImg, 0, lImg.Length);
                Raw("\nendstream\nendobj\n");
                Obj(string.Format(CultureInfo.InvariantCulture,
                    "5 0 obj\n<< /Length {0} >>\nstream\n{1}\nendstream\nendobj\n", lCont.Length, lCont));

                // startxref must point at the byte where the xref keyword begins.
                long lXref = lPdf.Position;
                // One entry per object plus the free entry 0, e.g. 5 objects give 6, which is also
                // the trailer's /Size.
                Raw(string.Format(CultureInfo.InvariantCulture, "xref\n0 {0}\n", lOffsets.Count + 1));
                Raw("0000000000 65535 f \n");
                // Offsets are written as ten-digit, zero-padded numbers followed by generation
                // 00000 and the in-use flag n.
                foreach (long lOff in lOffsets) Raw(lOff.ToString("0000000000") + " 00000 n \n");
                Raw(string.Format(CultureInfo.InvariantCulture,
                    "trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", lOffsets.Count + 1, lXref));
                return lPdf.ToArray();
            }
        }

        /// <summary>De eerste aRows rijen van het beeld als DEFLATE-gecomprimeerde, ongefilterde RGB-pixels (zlib-formaat).</summary>
        private static byte[] ZlibRgb(Bitmap aBmp, int aRows)
        {
            // Only the first aRows rows are locked, so the cropped bottom is never read.
            var lData = aBmp.LockBits(new Rectangle(0, 0, aBmp.Width, aRows),
                                      System.Drawing.Imaging.ImageLockMode.ReadOnly,
                                      System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            try
            {
                using (var lOut = new MemoryStream())
                {
                    // 2-byte zlib-header + DEFLATE-stroom + 4-byte Adler-32 van de ongecomprimeerde data.
                    lOut.WriteByte(0x78); lOut.WriteByte(0x9C);
                    // Adler-32 starts with A = 1 and B = 0 and is updated over the same bytes that
                    // go into the DeflateStream.
                    uint lA = 1, lB = 0;
                    var lRow = new byte[aBmp.Width * 3];
                    using (var ds = new DeflateStream(lOut, CompressionLevel.Optimal, leaveOpen: true))
                    {
                        for (int lY = 0; lY < aRows; lY++)
                        {
                            Marshal.Copy(lData.Scan0 + lY * lData.Stride, lRow, 0, lRow.Length);
                            // GDI+ stores 24bpp pixels as blue, green, red; swapping bytes 0 and 2
                            // gives the RGB order PDF's DeviceRGB expects.
                            for (int lX = 0; lX < lRow.Length; lX += 3)   // GDI+ 24bpp BGR -> PDF RGB
                            {
                                byte t = lRow[lX]; lRow[lX] = lRow[lX + 2]; lRow[lX + 2] = t;
                            }
                            foreach (byte lPx in lRow)
                            {
                                // Each byte adds to A, and each new A adds to B, both modulo
                                // 65521, the largest prime below 65536.
                                lA = (lA + lPx) % 65521; lB = (lB + lA) % 65521;
                            }
                            ds.Write(lRow, 0, lRow.Length);
                        }
                    }
                    // The DeflateStream is disposed before this line, so all compressed data is
                    // flushed ahead of the four checksum bytes, written most significant first.
                    uint lAdler = (lB << 16) | lA;                 // Adler-32 in big-endian
                    lOut.WriteByte((byte)(lAdler >> 24)); lOut.WriteByte((byte)(lAdler >> 16));
                    lOut.WriteByte((byte)(lAdler >> 8));  lOut.WriteByte((byte)lAdler);
                    return lOut.ToArray();
                }
            }
            finally { aBmp.UnlockBits(lData); }
        }
    }
}
