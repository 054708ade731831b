/*
 * Prints a revenue report DataTable, or saves it as a PDF, using System.Drawing printing. The
 * private constructor sorts the table's columns into three groups: VAT-rate columns,
 * payment-method columns, and other split columns. Preview and SavePdf each build one instance,
 * hook its PrintPage handler to a PrintDocument and let the print system call it once per page.
 * PrintPage keeps its position in _row and the footer number in _page between calls. It draws rows
 * until the page is full, sets HasMorePages, and resets _row to zero after the last page. When any
 * column group is enabled, grid lines are drawn around the columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Win32;
using WIN_FORMS = System.Windows.Forms;

namespace TorveNo
{
    /// <summary>
    /// Omzetrapport op papier/pdf.
    /// </summary>
    internal sealed class RevenueReportPrint
    {
        /// <summary>
        /// Static fonts shared by every instance and every page.
        /// </summary>
        private static readonly Font F8 = new Font("Segoe UI", 8f, FontStyle.Regular, GraphicsUnit.Point);
        private static readonly Font F8Bold = new Font("Segoe UI", 8f, FontStyle.Bold, GraphicsUnit.Point);
        private static readonly Font F8Italic = new Font("Segoe UI", 8f, FontStyle.Italic, GraphicsUnit.Point);
        private static readonly Font F10Bold = new Font("Segoe UI", 10f, FontStyle.Bold, GraphicsUnit.Point);
        private static readonly Font F12Bold = new Font("Segoe UI", 12f, FontStyle.Bold, GraphicsUnit.Point);

        private readonly ConnectedUser _user;
        private readonly DataTable _t;
        /// <summary>
        /// Each tuple pairs the DataTable column name (Item1, used to read cell values) with the
        /// header text printed above that column (Item2).
        /// </summary>
        private readonly List<Tuple<string, string>> _vatColumns, _payColumns, _splitColumns;
        private readonly string _creditColumn;
        private readonly bool _vat, _details, _invoiced;
        private readonly string _title, _dateLine;

        /// <summary>
        /// Index of the next table row to print; it survives between PrintPage calls so that a
        /// following page resumes where the previous one stopped.
        /// </summary>
        private int _row;
        /// <summary>
        /// Page number shown in the footer; PrintFooter increments it once per page.
        /// </summary>
        private int _page = 1;

        private RevenueReportPrint(ConnectedUser aUser, DataTable aTable, bool aVat, bool aDetails, bool aInvoiced,
                                   DateTime aFrom, DateTime aTo)
        {
            _user = aUser;
            _t = aTable;
            _vat = aVat;
            _details = aDetails;
            _invoiced = aInvoiced;
            // With no user or club, an empty description is appended, so the title ends in a
            // trailing space.
            _title = T.Or("lblRevenueReport", "Omzetrapport") + " " + (aUser?.CurrentClub?.Description ?? string.Empty);
            // A single date is shown when both ends are equal, otherwise a range; the comparison
            // includes the time of day.
            _dateLine = T.Get("lbldate") + " " + aFrom.ToShortDateString()
                      + (aFrom != aTo ? " - " + aTo.ToShortDateString() : string.Empty);

            // Payment-method descriptions decide which columns count as payment columns; if aUser
            // is null or PayMethods throws, the set stays empty.
            HashSet<string> methods = new HashSet<string>(StringComparer.Ordinal);
            try
            {
                foreach (PayMethod m in aUser.PayMethods)
                    methods.Add(m.Description);
            }
            catch
            {
                // geen betaalwijzen geladen: geen aparte betaalwijze-kolommen
            }

            _creditColumn = T.Get("lblcredit");
            string noPayMethod = T.Get("lblNoPaymethod");

            _vatColumns = new List<Tuple<string, string>>();
            _payColumns = new List<Tuple<string, string>>();
            _splitColumns = new List<Tuple<string, string>>();
            // Classification order matters: skipped names first, then a recognised VAT rate, then
            // a known payment method, and everything else except the credit column becomes a split
            // column. The credit column is printed separately under details. A VAT column named
            // "21,00 %" gets the header "21%" after the three replacements.
            foreach (DataColumn c in aTable.Columns)
            {
                string name = c.ColumnName;
                if (RevenueReportViewModel.IsHiddenColumn(name) || name == "description" || name == "total"
                    || name == "EXVAT" || name == noPayMethod)
                    continue;

                if (RevenueExcelFormulas.VatRate(name) != null)
                    _vatColumns.Add(Tuple.Create(name, name.Replace(",00", "").Replace(".00", "").Replace(" %", "%")));
                else if (methods.Contains(name))
                    _payColumns.Add(Tuple.Create(name, name));
                else if (name != _creditColumn)
                    _splitColumns.Add(Tuple.Create(name, c.Caption));
            }
        }

        /// <summary>Printvoorbeeld van het rapport.</summary>
        public static void Preview(System.Windows.Window aOwner, ConnectedUser aUser, DataTable aTable, bool aVat,
                                   bool aDetails, bool aInvoiced, DateTime aFrom, DateTime aTo)
        {
            // Without any installed printer the report object is never built.
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                MessageDialog.Warn(aOwner, T.Or("msgNoPrinters", "Er is geen printer geïnstalleerd."));
                return;
            }

            RevenueReportPrint print = new RevenueReportPrint(aUser, aTable, aVat, aDetails, aInvoiced, aFrom, aTo);
            using (PrintDocument pd = new PrintDocument())
            using (WIN_FORMS.PrintPreviewDialog dlg = new WIN_FORMS.PrintPreviewDialog())
            {
                pd.DocumentName = T.Or("lblRevenueReport", "Omzetrapport");
                dlg.ShowIcon = false;
                dlg.Document = pd;
                dlg.Width = 1000;
                dlg.Height = 800;
                // Details and invoiced add wide column groups, so those reports print in
                // landscape.
                pd.DefaultPageSettings.Landscape = aDetails || aInvoiced;
                pd.PrintPage += print.PrintPage;
                // Resets position and page number after each print run, so a preview render
                // followed by a print from the dialog starts again at the first row and page 1.
                pd.EndPrint += (s, e) => { print._row = 0; print._page = 1; };
                dlg.ShowDialog();
            }
        }

        /// <summary>Rapport schrijven als PDF: Windows "Afdrukken naar PDF" via het standaard afdrukproces.</summary>
        public static void SavePdf(System.Windows.Window aOwner, ConnectedUser aUser, DataTable aTable, bool aVat,
                                   bool aDetails, bool aInvoiced, DateTime aFrom, DateTime aTo)
        {
            // The PDF route depends on the Windows PDF printer being installed; the name is
            // matched case-insensitively.
            bool hasPdf = PrinterSettings.InstalledPrinters.Cast<string>()
                .Any(n => string.Equals(n, "Microsoft Print to PDF", StringComparison.OrdinalIgnoreCase));
            if (!hasPdf)
            {
                MessageDialog.Warn(aOwner, T.Or("msgNoPdfPrinter",
                    "\"Microsoft Print to PDF\" is niet geïnstalleerd op deze pc."));
                return;
            }

            // Builds the default file name from the period: one yyyy-MM-dd date, or two joined by
            // an underscore when the dates differ.
            string period = aFrom.ToString("yyyy-MM-dd") + (aFrom != aTo ? "_" + aTo.ToString("yyyy-MM-dd") : string.Empty);
            SaveFileDialog dlg = new SaveFileDialog
            {
                Filter = "PDF (*.pdf)|*.pdf",
                DefaultExt = ".pdf",
                FileName = T.Or("lblRevenueReport", "Omzetrapport") + " " + period + ".pdf"
            };
            // ShowDialog returns a nullable bool; anything other than true, including cancel,
            // aborts before printing.
            if (dlg.ShowDialog(aOwner) != true)
                return;

            RevenueReportPrint print = new RevenueReportPrint(aUser, aTable, aVat, aDetails, aInvoiced, aFrom, aTo);
            using (PrintDocument pd = new PrintDocument())
            {
                pd.DocumentName = T.Or("lblRevenueReport", "Omzetrapport");
                // The PDF printer writes its output to the path chosen in the dialog instead of
                // prompting for a file name.
                pd.PrinterSettings.PrinterName = "Microsoft Print to PDF";
                pd.PrinterSettings.PrintToFile = true;
                pd.PrinterSettings.PrintFileName = dlg.FileName;
                pd.DefaultPageSettings.Landscape = aDetails || aInvoiced;
                pd.PrintController = new StandardPrintController(); // geen afdrukvenster/voortgang tijdens PDF
                pd.PrintPage += print.PrintPage;
                pd.Print();
            }

            try
            {
                // Opens the finished PDF with the shell's default application; a failure is only
                // logged.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(dlg.FileName)
                { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                DebugLog.Warn("omzetrapport-pdf openen: " + ex.Message, "Pos");
            }
        }

        private string Money(object v)
        {
            // Null and DBNull become an empty cell; other values are converted to double and
            // formatted with two decimals in the current culture.
            return v is DBNull || v == null ? string.Empty : Convert.ToDouble(v).ToString("N2");
        }

        private string Line(DataRow r)
        {
            // A DBNull description becomes an empty string through Convert.ToString.
            return Convert.ToString(r["description"] ?? string.Empty).Trim();
        }

        private bool IsRule(string aLine)
        {
            // Rows whose description equals one of these four translated labels are treated as
            // total rows: bold, with a horizontal line above them.
            return aLine == T.Get("lblTotal") || aLine == T.Get("lblCashBalance")
                || aLine == T.Get("lblvat") || aLine == T.Get("lblexvat");
        }

        /// <summary>
        /// Called once per page by the print system. It draws the header, footer and rows starting
        /// at _row, collects line positions while drawing, and draws the grid at the end.
        /// </summary>
        private void PrintPage(object sender, PrintPageEventArgs ev)
        {
            Graphics g = ev.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

            // For wide reports, both axes are scaled uniformly so the estimated table width fits
            // the printable height. For example, an estimate of 1200 against an available 1000
            // gives a factor of about 0.83 for everything drawn afterwards.
            if (_details || _invoiced)
            {
                int tableWidth = TableRight(ev);
                int available = (int)Math.Round(ev.PageSettings.PrintableArea.Height - 5);
                if (tableWidth > available)
                    g.ScaleTransform((float)available / tableWidth, (float)available / tableWidth);
            }

            // One text line is the font height plus 4 units of spacing.
            float lineHeight = F8.GetHeight(g) + 4;
            float x = ev.MarginBounds.Left;
            // Starts 50 above the top margin, matching the title position in PrintHeader.
            float y = ev.MarginBounds.Top - 50;
            int ypos = 1;
            var bottoms = new List<int>();
            var splitPositions = new List<int>();
            bool autoLines = false;
            int tableRight = 0;
            int lastRowBottom = 0;
            // A row whose top lies below this limit is still drawn, but it ends the page.
            int maxY = ev.PageSettings.Bounds.Height - 100;

            // On the first page the title and date line are drawn, and the table's top line goes
            // below the date; ypos ends at 4. Later pages draw only the logo, put the top line at
            // a fixed offset and also start with ypos 4.
            if (_row == 0)
            {
                ypos++;
                PrintHeader(ev, _title);
                float f = y + ypos * lineHeight;
                g.DrawString(_dateLine, F10Bold, Brushes.Black, x, f);
                ypos++;
                f = y + ypos * lineHeight;
                bottoms.Add((int)Math.Round(f + 5));
                ypos++;
            }
            else
            {
                PrintHeader(ev, string.Empty);
                bottoms.Add((int)Math.Round(y + 52));
                ypos += 3;
            }

            // The footer is drawn before the rows so the current page number is printed before
            // _page is increased.
            PrintFooter(ev);

            using (StringFormat rightAlign = new StringFormat { Alignment = StringAlignment.Far })
            using (StringFormat splitFrame = new StringFormat
            {
                LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Center,
                Trimming = StringTrimming.EllipsisPath
            })
            {
                // Grid lines and column headers are only needed when at least one extra column
                // group is shown.
                bool hasBoxes = _vat || _details || _invoiced;
                for (int i = _row; i < _t.Rows.Count; i++)
                {
                    DataRow r = _t.Rows[i];
                    // _row is advanced before drawing, so after a page break it already points to
                    // the first row of the next page.
                    _row++;
                    float ys = y + 30 + ypos * lineHeight;
                    string line = Line(r);
                    string total = Money(r["total"]);

                    // A total row first records a line between the previous row and itself, then
                    // moves down one line before drawing.
                    if (IsRule(line))
                    {
                        bottoms.Add((int)Math.Round(ys + 8)); // lijn boven de totaalregel
                        ypos++;
                        ys = y + 30 + ypos * lineHeight;
                        g.DrawString(line, F8Bold, Brushes.Black, x, ys);
                        g.DrawString(total, F8Bold, Brushes.Black, x + 300, ys, rightAlign);
                    }
                    else
                    {
                        g.DrawString(line, F8, Brushes.Black, x, ys);
                        g.DrawString(total, F8, Brushes.Black, x + 300, ys, rightAlign);
                    }

                    // Tracks the bottom of the last drawn row; the grid's bottom line and vertical
                    // lines end here.
                    lastRowBottom = (int)Math.Round(ys + 17);
                    // Value columns are right-aligned on pos, which starts 375 right of the left
                    // margin and advances 70 per column. With a left margin of 100, two VAT
                    // columns sit at 475 and 545, and the next group starts at 645 after the extra
                    // 30.
                    int pos = (int)Math.Round(x + 375);

                    // Headers and divider positions are collected only on the first row of each
                    // page, when autoLines is still false. The divider at pos - 70 closes the left
                    // side of the first VAT column.
                    if (_vat)
                    {
                        if (!autoLines)
                            splitPositions.Add(pos - 70); // openingslijn voor de eerste BTW-kolom
                        foreach (var col in _vatColumns)
                        {
                            g.DrawString(Money(r[col.Item1]), F8, Brushes.Black, pos, ys, rightAlign);
                            if (!autoLines)
                            {
                                g.DrawString(col.Item2, F8, Brushes.Black,
                                    new Rectangle(pos - 50, (int)Math.Round(y + 55), 50, 25), splitFrame);
                                splitPositions.Add(pos);
                                tableRight = pos;
                            }
                            pos += 70;
                        }
                        pos += 30;
                    }

                    // The opening divider is added here only if the VAT group has not already
                    // added one.
                    if (_details)
                    {
                        if (!autoLines && !_vat)
                            splitPositions.Add(pos - 70);
                        foreach (var col in _payColumns)
                        {
                            g.DrawString(Money(r[col.Item1]), F8, Brushes.Black, pos, ys, rightAlign);
                            if (!autoLines)
                            {
                                Rectangle cell = new Rectangle(pos - 70, (int)Math.Round(y + 60), 70, 16);
                                // Clipping keeps a long payment-method header inside its 70-wide
                                // cell instead of spilling into the neighbouring column.
                                g.SetClip(cell);
                                g.DrawString(col.Item2, F8, Brushes.Black, cell, splitFrame);
                                g.ResetClip();
                                splitPositions.Add(pos);
                                tableRight = pos;
                            }
                            pos += 70;
                        }
                        // The credit column is printed only when the table has it, with an italic
                        // header.
                        if (_t.Columns.Contains(_creditColumn))
                        {
                            g.DrawString(Money(r[_creditColumn]), F8, Brushes.Black, pos, ys, rightAlign);
                            if (!autoLines)
                            {
                                g.DrawString(_creditColumn, F8Italic, Brushes.Black,
                                    new Rectangle(pos - 69, (int)Math.Round(y + 56), 69, 24), splitFrame);
                                splitPositions.Add(pos);
                                tableRight = pos;
                            }
                            pos += 70;
                        }
                    }

                    if (_invoiced)
                    {
                        // The opening divider is added only if neither earlier group was printed.
                        if (!autoLines && !_vat && !_details)
                            splitPositions.Add(pos - 70);
                        foreach (var col in _splitColumns)
                        {
                            g.DrawString(Money(r[col.Item1]), F8, Brushes.Black, pos, ys, rightAlign);
                            if (!autoLines)
                            {
                                Rectangle cell = new Rectangle(pos - 70, (int)Math.Round(y + 60), 70, 16);
                                g.SetClip(cell);
                                g.DrawString(col.Item2, F8, Brushes.Black, cell, splitFrame);
                                g.ResetClip();
                                splitPositions.Add(pos);
                                tableRight = pos;
                            }
                            pos += 70;
                        }
                    }

                    // After the first row on a page, the line under the headers is recorded and
                    // autoLines stops further header drawing on this page.
                    if (!autoLines && hasBoxes)
                    {
                        bottoms.Add((int)Math.Round(y + 80));
                        autoLines = true;
                    }

                    ypos++;
                    // The page break is checked after the row is drawn; HasMorePages makes the
                    // print system call PrintPage again.
                    if (ys > maxY)
                    {
                        ev.HasMorePages = true;
                        break;
                    }
                }

                // Draws the grid. Horizontal lines go at each recorded height, plus one under the
                // last row; vertical lines run from the topmost recorded line down to the last
                // row, at the left edge, the right edge and every column divider.
                if (hasBoxes && tableRight > 0 && bottoms.Count > 0)
                {
                    // lijnen zonder anti-aliasing
                    var previousMode = g.SmoothingMode;
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                    int downTo = bottoms.Min();
                    foreach (int yy in bottoms.Distinct())
                        g.DrawLine(Pens.Black, x, yy, tableRight, yy);
                    g.DrawLine(Pens.Black, x, lastRowBottom, tableRight, lastRowBottom);
                    g.DrawLine(Pens.Black, x, downTo, x, lastRowBottom);
                    g.DrawLine(Pens.Black, tableRight, downTo, tableRight, lastRowBottom);
                    foreach (int p in splitPositions.Distinct())
                        g.DrawLine(Pens.Black, p, downTo, p, lastRowBottom);
                    g.SmoothingMode = previousMode;
                }
            }

            // After the final page, the position is reset so the next print run starts from the
            // first row.
            if (!ev.HasMorePages)
                _row = 0;
        }

        /// <summary>
        /// Estimates the table's right edge only to decide the scaling in PrintPage. It adds 50 per
        /// VAT column plus 30, and 80 per payment or split column. For example, with a left margin
        /// of 100, two VAT and three payment columns give 475 + 130 + 240 = 845.
        /// </summary>
        private int TableRight(PrintPageEventArgs ev)
        {
            int right = ev.MarginBounds.Left + 375;
            if (_vat)
                right += _vatColumns.Count * 50 + 30;
            if (_details)
                right += _payColumns.Count * 80;
            if (_invoiced)
                right += _splitColumns.Count * 80;
            return right;
        }

        /// <summary>
        /// A logo.bmp file in the content folder takes precedence over the club image. Both are
        /// placed at the right margin plus offsetX minus the image width, and offsetY above the top
        /// margin; the offsets come from club parameters.
        /// </summary>
        private void PrintHeader(PrintPageEventArgs ev, string aTitle)
        {
            float x = ev.MarginBounds.Left;
            int y = ev.MarginBounds.Top;
            int offsetX = ParamInt("logo_offset_x", 50);
            int offsetY = ParamInt("logo_offset_y", 75);

            try
            {
                string logoPath = ClientFolders.Content("logo.bmp");
                if (File.Exists(logoPath))
                {
                    using (Image logo = Image.FromFile(logoPath))
                        ev.Graphics.DrawImage(logo, ev.MarginBounds.Right + offsetX - logo.Width, ev.MarginBounds.Y - offsetY);
                }
                else if (_user?.CurrentClub?.HasImage == true && _user.CurrentClub.Image != null)
                {
                    Image img = _user.CurrentClub.Image;
                    int w = img.Width, h = img.Height;
                    // A wider club image is scaled to 50 units wide while keeping its proportions;
                    // for example, 200×100 becomes 50×25.
                    if (w > 50)
                    {
                        h = (int)Math.Round(h * 50.0 / w);
                        w = 50;
                    }
                    ev.Graphics.DrawImage(img, ev.MarginBounds.Right + offsetX - w, ev.MarginBounds.Y - offsetY, w, h);
                }
            }
            catch
            {
                // logo mag ontbreken: rapport blijft leesbaar zonder logo
            }

            // On later pages aTitle is empty, so only the logo is shown.
            ev.Graphics.DrawString(aTitle, F12Bold, Brushes.Black, x, y - 50);
        }

        private void PrintFooter(PrintPageEventArgs ev)
        {
            // The footer sits 60 above the page bottom: the employee name on the left, the page
            // number starting at the horizontal centre, and the print time near the right edge.
            Rectangle bounds = ev.PageBounds;
            float y = bounds.Height - 60;

            string user = _user?.CurrentEmployee?.FullName ?? string.Empty;
            ev.Graphics.DrawString(user, F8, Brushes.Black, ev.MarginBounds.Left + 15, y);
            ev.Graphics.DrawString(DateTime.Now.ToString("dd-MM-yyyy HH:mm"), F8, Brushes.Black, bounds.Width - 150, y);
            ev.Graphics.DrawString(_page.ToString(), F8, Brushes.Black, bounds.Width / 2f, y);

            _page++;
        }

        /// <summary>
        /// Reads a club-scoped parameter, using club id 0 when there is no club. A value that is
        /// not an integer, a missing user or any exception falls back to aDefault.
        /// </summary>
        private int ParamInt(string aName, int aDefault)
        {
            try
            {
                int v;
                return int.TryParse(_user.GetParameterValue(aName, _user.CurrentClub?.Id ?? 0), out v) ? v : aDefault;
            }
            catch
            {
                return aDefault;
            }
        }
    }
}
