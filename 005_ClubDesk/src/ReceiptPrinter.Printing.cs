using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Draws the desk's tickets (sale receipt, QR tickets, terminal ticket, cash slip, day state,
    /// reservation ticket) with GDI+ in hundredths of an inch and sends them to a Windows printer
    /// or, for an IP name, through <see cref="IpTicketPrinter"/>. Every ticket is a list of rows.
    /// </summary>
    internal static class ReceiptPrinter
    {
        private const float Width = 290f;
        private const float L = 8f;
        private const float R = 282f;

        private sealed class Row
        {
            public string Left = string.Empty;
            public string Right = string.Empty;
            public bool Bold, Center, Big, Dash, Mono;
            public byte[] Image;
            public int ImageSize = 128;
        }

        // ------------------------------------------------------------------ sale receipt

        public static bool Print(ReceiptModel m)
        {
            return Print(m, out _);
        }

        public static bool Print(ReceiptModel m, out string error)
        {
            if (m == null) { error = T.Get("msgNoPrinterSet"); return false; }
            return PrintRows(m.PrinterName, ReceiptRows(m), Math.Max(1, m.Copies), out error);
        }

        /// <summary>The receipt drawn on a bitmap at screen resolution, for the layout preview.</summary>
        public static Bitmap RenderPreview(ReceiptModel m)
        {
            List<Row> rows = ReceiptRows(m);
            float h = Measure(rows);
            var bmp = new Bitmap((int)Width + 1, (int)Math.Ceiling(h) + 1);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.PageUnit = GraphicsUnit.Pixel;
                g.Clear(Color.White);
                Draw(g, rows);
            }
            return bmp;
        }

        /// <summary>Folds lines with the same article, price, VAT, discount and note into one line.</summary>
        internal static void AggregateLines(List<ReceiptLineModel> lines)
        {
            if (lines == null || lines.Count < 2) return;
            var result = new List<ReceiptLineModel>();
            foreach (ReceiptLineModel l in lines)
            {
                ReceiptLineModel same = result.FirstOrDefault(x => x.Name == l.Name && x.VatPercent == l.VatPercent
                    && x.ReductionPercent == l.ReductionPercent && (x.Note ?? "") == (l.Note ?? "")
                    && UnitPrice(x) == UnitPrice(l) && Math.Sign(x.Quantity) == Math.Sign(l.Quantity));
                if (same == null) { result.Add(l); continue; }
                same.Quantity += l.Quantity;
                same.Total += l.Total;
            }
            lines.Clear();
            lines.AddRange(result);
        }

        private static decimal UnitPrice(ReceiptLineModel l) => l.Quantity == 0 ? l.Total : Math.Round(l.Total / l.Quantity, 4);

        private static List<Row> ReceiptRows(ReceiptModel m)
        {
            var rows = new List<Row>();
            byte[] logo = m.LogoImage ?? (File.Exists(m.LogoPath ?? "") ? File.ReadAllBytes(m.LogoPath) : null);
            if (logo != null && m.LogoOnTop) rows.Add(new Row { Image = logo, ImageSize = m.LogoW > 0 ? Math.Min(m.LogoW, 270) : 200 });
            foreach (string h in m.HeaderLines ?? new string[0]) rows.Add(new Row { Left = h, Center = true });
            if (logo != null && !m.LogoOnTop) rows.Add(new Row { Image = logo, ImageSize = m.LogoW > 0 ? Math.Min(m.LogoW, 270) : 200 });
            if (!string.IsNullOrEmpty(m.Title)) rows.Add(new Row { Left = m.Title, Center = true, Bold = true, Big = true });
            if (!string.IsNullOrEmpty(m.SubTitle)) rows.Add(new Row { Left = m.SubTitle, Center = true });
            rows.Add(new Row { Dash = true });
            rows.Add(new Row { Left = m.When.ToString("dd/MM/yyyy HH:mm"), Right = m.BillId > 0 ? "#" + m.BillId : string.Empty });
            if (m.CustomerId > 0 || !string.IsNullOrEmpty(m.CustomerName))
                rows.Add(new Row { Left = m.CustomerName ?? string.Empty, Right = m.CustomerId > 0 ? m.CustomerId.ToString() : string.Empty });
            if (m.Lockers != null && m.Lockers.Count > 0) rows.Add(new Row { Left = string.Join(", ", m.Lockers) });
            if (!m.QrOnly)
            {
                rows.Add(new Row { Dash = true });
                foreach (ReceiptLineModel l in m.Lines)
                {
                    rows.Add(new Row { Left = l.Quantity + " x " + l.Name, Right = m.IsKitchen ? string.Empty : Money(m.Currency, l.Total), Bold = m.IsKitchen, Big = m.IsKitchen });
                    if (l.ReductionPercent > 0 && !m.IsKitchen) rows.Add(new Row { Left = "   -" + l.ReductionPercent.ToString("0.##") + "%" });
                    if (!string.IsNullOrWhiteSpace(l.Note)) rows.Add(new Row { Left = "   " + l.Note });
                }
                if (!m.IsKitchen)
                {
                    rows.Add(new Row { Dash = true });
                    rows.Add(new Row { Left = m.TotalQuantity + " art.", Right = Money(m.Currency, m.TotalAmount), Bold = true, Big = true });
                    if (m.Payments.Count > 0)
                        foreach (ReceiptPayModel p in m.Payments)
                            rows.Add(new Row { Left = p.Name ?? string.Empty, Right = p.AmountVisible ? Money(m.Currency, p.Amount) : string.Empty });
                    else if (!string.IsNullOrEmpty(m.PayMethodName))
                        rows.Add(new Row { Left = m.PayMethodName, Right = Money(m.Currency, m.TotalAmount) });
                    if (m.Vat.Count > 0)
                    {
                        rows.Add(new Row { Dash = true });
                        foreach (ReceiptVatModel v in m.Vat)
                            rows.Add(new Row { Left = "BTW " + v.Percent.ToString("0.##") + "%" + (v.HasDetail ? "  " + v.AmountExVat.ToString("N2") : string.Empty), Right = Money(m.Currency, v.Amount) });
                    }
                    if (m.ShowCredit) rows.Add(new Row { Left = string.IsNullOrEmpty(m.CreditLabel) ? "Saldo" : m.CreditLabel, Right = Money(m.Currency, m.CustomerCredit) });
                }
            }
            foreach (ReceiptQrModel q in m.QrCodes ?? new List<ReceiptQrModel>())
            {
                if (q?.Image == null || q.Image.Length == 0) continue;
                rows.Add(new Row { Dash = true });
                if (!string.IsNullOrWhiteSpace(q.Article)) rows.Add(new Row { Left = q.Article, Center = true, Bold = true });
                if (!string.IsNullOrEmpty(q.Caption)) rows.Add(new Row { Left = q.Caption, Center = true });
                else if (!string.IsNullOrEmpty(q.ValidUntil)) rows.Add(new Row { Left = T.Get("lblCheckInValidUntilShort", q.ValidUntil), Center = true });
                rows.Add(new Row { Image = q.Image });
            }
            if (m.AccessQr != null && m.AccessQr.Length > 0) rows.Add(new Row { Image = m.AccessQr });
            if (!string.IsNullOrEmpty(m.EmployeeFirstName)) rows.Add(new Row { Left = m.EmployeeFirstName, Center = true });
            foreach (string f in (m.FooterLines ?? new string[0]).Concat(m.FunctionFooterLines ?? new string[0]))
                rows.Add(new Row { Left = f, Center = true });
            return rows;
        }

        // ------------------------------------------------------------------ QR and terminal tickets

        /// <summary>Each QR code on a ticket of its own; returns how many were printed.</summary>
        public static int PrintQrTickets(string printerName, List<ReceiptQrModel> qrs, string[] headerLines, string customerName = "", int customerId = 0)
        {
            if (qrs == null || string.IsNullOrWhiteSpace(printerName)) return 0;
            int count = 0;
            foreach (ReceiptQrModel q in qrs)
            {
                if (q?.Image == null || q.Image.Length == 0) continue;
                var ticket = new ReceiptModel
                {
                    PrinterName = printerName, QrOnly = true, Title = q.Article ?? string.Empty,
                    HeaderLines = headerLines ?? new string[0], CustomerName = customerName ?? string.Empty,
                    CustomerId = customerId, When = DateTime.Now
                };
                ticket.QrCodes.Add(new ReceiptQrModel { Image = q.Image, Caption = q.Caption, ValidUntil = q.ValidUntil });
                if (Print(ticket)) count++;
            }
            return count;
        }

        /// <summary>The ticket text that the payment terminal made, printed as it is in a fixed-width font.</summary>
        public static bool PrintTerminalTicket(string aPrinterName, string aTicket, out string aError)
        {
            if (string.IsNullOrWhiteSpace(aTicket)) { aError = string.Empty; return false; }
            var rows = aTicket.Replace("\r", string.Empty).Split('\n').Select(s => new Row { Left = s, Mono = true }).ToList();
            return PrintRows(aPrinterName, rows, 1, out aError);
        }

        // ------------------------------------------------------------------ cash slip

        public static bool PrintCashSlip(CashSlipModel m, out string error)
        {
            if (m == null) { error = string.Empty; return false; }
            var rows = new List<Row>();
            foreach (string h in m.HeaderLines ?? new string[0]) rows.Add(new Row { Left = h, Center = true });
            rows.Add(new Row { Left = m.Title ?? string.Empty, Center = true, Bold = true, Big = true });
            rows.Add(new Row { Dash = true });
            rows.Add(new Row { Left = m.When.ToString("dd/MM/yyyy HH:mm"), Right = m.PosPointName ?? string.Empty });
            if (!string.IsNullOrEmpty(m.EmployeeName)) rows.Add(new Row { Left = m.EmployeeName });
            if (m.Counts.Count > 0)
            {
                rows.Add(new Row { Dash = true });
                foreach (CashSlipCountLine c in m.Counts.Where(x => x.Count != 0))
                    rows.Add(new Row { Left = c.Count + " x " + c.Label, Right = Money(m.Currency, c.Amount) });
            }
            rows.Add(new Row { Dash = true });
            rows.Add(new Row { Left = m.Title ?? string.Empty, Right = Money(m.Currency, m.Amount), Bold = true, Big = true });
            if (m.ExpectedCash.HasValue)
            {
                rows.Add(new Row { Left = "Verwacht", Right = Money(m.Currency, m.ExpectedCash.Value) });
                rows.Add(new Row { Left = "Verschil", Right = Money(m.Currency, m.Difference), Bold = true });
            }
            if (!string.IsNullOrWhiteSpace(m.Note)) { rows.Add(new Row { Dash = true }); rows.Add(new Row { Left = m.Note }); }
            return PrintRows(m.PrinterName, rows, 1, out error);
        }

        // ------------------------------------------------------------------ day state

        public static bool PrintDayState(DayStateModel m, string printerName, out string error)
        {
            if (m == null) { error = string.Empty; return false; }
            return PrintRows(printerName, DayStateRows(m), 1, out error);
        }

        /// <summary>The day state on an A4 sheet: the ticket rows drawn at twice the size, over as many pages as needed.</summary>
        public static bool PrintDayStateA4(DayStateModel m, string printerName, out string error)
        {
            error = null;
            if (m == null) { error = string.Empty; return false; }
            if (string.IsNullOrWhiteSpace(printerName)) { error = T.Get("msgNoPrinterSet"); return false; }
            List<Row> rows = DayStateRows(m);
            try
            {
                using (var doc = new PrintDocument())
                {
                    doc.DocumentName = "Dagstaat " + m.ReportNo;
                    doc.PrinterSettings.PrinterName = printerName;
                    if (!doc.PrinterSettings.IsValid) { error = T.Get("msgPrinterNotInstalled", printerName); return false; }
                    doc.PrintController = new StandardPrintController();
                    int next = 0;
                    doc.PrintPage += (s, e) =>
                    {
                        e.Graphics.TranslateTransform(e.MarginBounds.Left, e.MarginBounds.Top);
                        e.Graphics.ScaleTransform(2f, 2f);
                        float limit = e.MarginBounds.Height / 2f;
                        int count = 0;
                        float h = 0;
                        while (next + count < rows.Count && h + RowHeight(rows[next + count]) <= limit) { h += RowHeight(rows[next + count]); count++; }
                        if (count == 0 && next < rows.Count) count = 1;
                        Draw(e.Graphics, rows.GetRange(next, count));
                        next += count;
                        e.HasMorePages = next < rows.Count;
                    };
                    doc.Print();
                }
                return true;
            }
            catch (Exception ex) { error = ex.Message; return false; }
        }

        /// <summary>The day state ticket as a PDF file (one page holding the drawn ticket).</summary>
        public static bool SaveDayStatePdf(DayStateModel m, string path, out string error)
        {
            error = null;
            if (m == null) { error = string.Empty; return false; }
            try
            {
                List<Row> rows = DayStateRows(m);
                const float scale = 3f;
                float h = Measure(rows);
                using (var bmp = new Bitmap((int)(Width * scale) + 1, (int)Math.Ceiling(h * scale) + 1))
                {
                    bmp.SetResolution(300, 300);
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.PageUnit = GraphicsUnit.Pixel;
                        g.Clear(Color.White);
                        g.ScaleTransform(scale, scale);
                        Draw(g, rows);
                    }
                    File.WriteAllBytes(path, ImagePdf(bmp, Width * 0.72f, h * 0.72f));
                }
                return true;
            }
            catch (Exception ex) { error = ex.Message; return false; }
        }

        private static List<Row> DayStateRows(DayStateModel m)
        {
            var rows = new List<Row>();
            string c = m.Currency;
            foreach (string h in m.HeaderLines ?? new string[0]) rows.Add(new Row { Left = h, Center = true });
            rows.Add(new Row { Left = (m.IsFinal ? "Dagstaat" : "Tussentijdse dagstaat") + (string.IsNullOrEmpty(m.ReportNo) ? "" : " " + m.ReportNo), Center = true, Bold = true, Big = true });
            rows.Add(new Row { Left = m.PosPointName ?? string.Empty, Center = true });
            rows.Add(new Row { Left = m.PeriodFrom.ToString("dd/MM/yyyy HH:mm") + " - " + m.PeriodTo.ToString("dd/MM/yyyy HH:mm"), Center = true });
            if (!string.IsNullOrEmpty(m.EmployeeName)) rows.Add(new Row { Left = m.EmployeeName, Center = true });
            rows.Add(new Row { Dash = true });
            rows.Add(new Row { Left = "Tickets " + m.TicketCount + (m.TicketCount > 0 ? " (#" + m.FirstBill + " - #" + m.LastBill + ")" : ""), Right = Money(c, m.TotalAmount), Bold = true });
            rows.Add(new Row { Left = "Gemiddeld ticket", Right = Money(c, m.AverageTicket) });
            if (m.RefundCount > 0) rows.Add(new Row { Left = "Terugbetalingen " + m.RefundCount, Right = Money(c, m.RefundAmount) });
            rows.Add(new Row { Dash = true });
            foreach (DayStateItem i in m.Items) rows.Add(new Row { Left = i.Qty + " x " + i.Name, Right = Money(c, i.Amount) });
            rows.Add(new Row { Left = m.TotalQty + " art.", Right = Money(c, m.TotalAmount), Bold = true });
            rows.Add(new Row { Dash = true });
            foreach (DayStatePay p in m.Pays) rows.Add(new Row { Left = p.Name + " (" + p.Count + ")", Right = Money(c, p.Amount) });
            rows.Add(new Row { Left = "Ontvangen", Right = Money(c, m.TotalReceived), Bold = true });
            rows.Add(new Row { Dash = true });
            foreach (DayStateVat v in m.Vat)
                rows.Add(new Row { Left = "BTW " + v.Rate.ToString("0.##") + "%  " + v.Excl.ToString("N2"), Right = Money(c, v.Vat) });
            rows.Add(new Row { Left = "Totaal BTW", Right = Money(c, m.TotalVat), Bold = true });
            if (m.StartBalance.HasValue || m.EndBalance.HasValue)
            {
                rows.Add(new Row { Dash = true });
                if (m.StartBalance.HasValue) rows.Add(new Row { Left = "Startbalans", Right = Money(c, m.StartBalance.Value) });
                rows.Add(new Row { Left = "Cash verkopen", Right = Money(c, m.CashSales) });
                rows.Add(new Row { Left = "In/uit lade", Right = Money(c, m.MoneyInOut) });
                rows.Add(new Row { Left = "Verwacht in lade", Right = Money(c, m.ExpectedCash), Bold = true });
                if (m.CountedCash.HasValue)
                {
                    rows.Add(new Row { Left = "Geteld", Right = Money(c, m.CountedCash.Value) });
                    rows.Add(new Row { Left = "Verschil", Right = Money(c, m.CashDifference), Bold = true });
                }
                if (m.EndBalance.HasValue) rows.Add(new Row { Left = "Eindbalans", Right = Money(c, m.EndBalance.Value) });
            }
            if (!string.IsNullOrEmpty(m.ClosedBy)) { rows.Add(new Row { Dash = true }); rows.Add(new Row { Left = m.ClosedBy, Center = true }); }
            rows.Add(new Row { Left = m.When.ToString("dd/MM/yyyy HH:mm"), Center = true });
            return rows;
        }

        // ------------------------------------------------------------------ reservation ticket

        public static bool PrintReservationTicket(ReservationTicketModel m, string printerName)
        {
            if (m == null) return false;
            var rows = new List<Row>();
            foreach (string h in m.HeaderLines ?? new string[0]) rows.Add(new Row { Left = h, Center = true });
            if (!string.IsNullOrEmpty(m.ClubName)) rows.Add(new Row { Left = m.ClubName, Center = true, Bold = true });
            if (!string.IsNullOrEmpty(m.MemberLine)) rows.Add(new Row { Left = m.MemberLine, Center = true });
            foreach (ReservationTicketLine i in m.Items)
            {
                rows.Add(new Row { Dash = true });
                rows.Add(new Row { Left = i.Activity, Center = true, Bold = true, Big = true });
                foreach (string s in new[] { i.DateLine, i.TimeLine, i.LocationLine, i.PlacesLine, i.BookedLine })
                    if (!string.IsNullOrEmpty(s)) rows.Add(new Row { Left = s, Center = true });
            }
            if (!string.IsNullOrEmpty(m.StatusText)) { rows.Add(new Row { Dash = true }); rows.Add(new Row { Left = m.StatusText, Center = true }); }
            foreach (string f in m.FooterLines ?? new string[0]) rows.Add(new Row { Left = f, Center = true });
            rows.Add(new Row { Left = m.When.ToString("dd/MM/yyyy HH:mm"), Center = true });
            return PrintRows(printerName, rows, 1, out _);
        }

        // ------------------------------------------------------------------ drawing

        private static string Money(string currency, decimal amount)
        {
            return ((currency ?? string.Empty) + " " + amount.ToString("N2")).Trim();
        }

        private static Font FontOf(Row r)
        {
            if (r.Mono) return new Font("Consolas", 8f);
            return new Font("Arial", r.Big ? 11f : 8.5f, r.Bold ? FontStyle.Bold : FontStyle.Regular);
        }

        private static float RowHeight(Row r)
        {
            if (r.Dash) return 10f;
            if (r.Image != null) return r.ImageSize + 8f;
            if (r.Mono) return 15f;
            return r.Big ? 22f : 17f;
        }

        private static float Measure(List<Row> rows) => rows.Sum(r => RowHeight(r)) + 20f;

        private static void Draw(Graphics g, List<Row> rows)
        {
            float y = 4f;
            using (var dash = new Pen(Color.Black, 1f) { DashStyle = DashStyle.Dash })
            using (var right = new StringFormat { Alignment = StringAlignment.Far })
            using (var center = new StringFormat { Alignment = StringAlignment.Center })
            {
                foreach (Row r in rows)
                {
                    if (r.Dash) g.DrawLine(dash, L, y + 5f, R, y + 5f);
                    else if (r.Image != null)
                    {
                        try
                        {
                            using (var ms = new MemoryStream(r.Image))
                            using (Image img = Image.FromStream(ms))
                            {
                                float w = r.ImageSize, h = r.ImageSize * img.Height / (float)Math.Max(1, img.Width);
                                if (h > r.ImageSize) { w = w * r.ImageSize / h; h = r.ImageSize; }
                                g.DrawImage(img, (Width - w) / 2f, y + 4f, w, h);
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        using (Font f = FontOf(r))
                        {
                            if (r.Center) g.DrawString(r.Left ?? string.Empty, f, Brushes.Black, new RectangleF(L, y, R - L, RowHeight(r)), center);
                            else
                            {
                                g.DrawString(r.Left ?? string.Empty, f, Brushes.Black, L, y);
                                if (!string.IsNullOrEmpty(r.Right)) g.DrawString(r.Right, f, Brushes.Black, R, y, right);
                            }
                        }
                    }
                    y += RowHeight(r);
                }
            }
        }

        private static bool PrintRows(string printerName, List<Row> rows, int copies, out string error)
        {
            error = null;
            if (string.IsNullOrWhiteSpace(printerName)) { error = T.Get("msgNoPrinterSet"); return false; }
            int height = (int)Math.Ceiling(Measure(rows));
            try
            {
                if (IpTicketPrinter.IsIp(printerName))
                    return IpTicketPrinter.PrintRendered(printerName, (int)Width, height, g => Draw(g, rows), copies);
                using (var doc = new PrintDocument())
                {
                    doc.DocumentName = "Ticket";
                    doc.PrinterSettings.PrinterName = printerName;
                    if (!doc.PrinterSettings.IsValid) { error = T.Get("msgPrinterNotInstalled", printerName); return false; }
                    doc.PrintController = new StandardPrintController();
                    doc.DefaultPageSettings.PaperSize = new PaperSize("Ticket", (int)Width, height);
                    doc.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
                    doc.PrintPage += (s, e) => Draw(e.Graphics, rows);
                    for (int i = 0; i < copies; i++) doc.Print();
                }
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                DebugLog.Warn("ticket op '" + printerName + "' niet geprint: " + ex.Message, "ReceiptPrinter");
                return false;
            }
        }

        /// <summary>A one-page PDF holding the bitmap as a JPEG image, the page sized in points.</summary>
        private static byte[] ImagePdf(Bitmap bmp, float widthPt, float heightPt)
        {
            byte[] jpg;
            using (var ms = new MemoryStream()) { bmp.Save(ms, ImageFormat.Jpeg); jpg = ms.ToArray(); }
            string w = widthPt.ToString("0.##", CultureInfo.InvariantCulture), h = heightPt.ToString("0.##", CultureInfo.InvariantCulture);
            string content = "q " + w + " 0 0 " + h + " 0 0 cm /Im0 Do Q";
            var pdf = new MemoryStream();
            var offsets = new List<long>();
            Action<string> write = s => { byte[] b = Encoding.ASCII.GetBytes(s); pdf.Write(b, 0, b.Length); };
            write("%PDF-1.4\n");
            offsets.Add(pdf.Position); write("1 0 obj << /Type /Catalog /Pages 2 0 R >> endobj\n");
            offsets.Add(pdf.Position); write("2 0 obj << /Type /Pages /Kids [3 0 R] /Count 1 >> endobj\n");
            offsets.Add(pdf.Position); write("3 0 obj << /Type /Page /Parent 2 0 R /MediaBox [0 0 " + w + " " + h + "] /Resources << /XObject << /Im0 4 0 R >> >> /Contents 5 0 R >> endobj\n");
            offsets.Add(pdf.Position); write("4 0 obj << /Type /XObject /Subtype /Image /Width " + bmp.Width + " /Height " + bmp.Height + " /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length " + jpg.Length + " >> stream\n");
            pdf.Write(jpg, 0, jpg.Length); write("\nendstream endobj\n");
            offsets.Add(pdf.Position); write("5 0 obj << /Length " + content.Length + " >> stream\n" + content + "\nendstream endobj\n");
            long xref = pdf.Position;
            write("xref\n0 6\n0000000000 65535 f \n");
            foreach (long o in offsets) write(o.ToString("0000000000") + " 00000 n \n");
            write("trailer << /Size 6 /Root 1 0 R >>\nstartxref\n" + xref + "\n%%EOF\n");
            return pdf.ToArray();
        }
    }
}
