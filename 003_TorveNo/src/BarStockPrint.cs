/*
 * Prints the stock list through a Windows Forms print dialog, spreading rows over as many pages as
 * needed. Print checks that a printer is installed, shows the dialog and hooks PrintPage, which is
 * raised once per page. The instance fields _row and _page carry the next row and the page number
 * from one PrintPage call to the next. The first page gets a dated title, and every page gets a
 * logo and a footer. EndPrint resets both counters, so the same instance starts again at row 0 on
 * page 1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    // Eigen printer-dialog en layout voor de voorraadlijst.
    internal sealed class BarStockPrint
    {
        /// <summary>
        /// The 9-point height also sets the line spacing of the rows.
        /// </summary>
        private static readonly Font F9 = new Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point);
        private static readonly Font F8 = new Font("Segoe UI", 8F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point);
        private static readonly Font F12Bold = new Font("Segoe UI", 12F, System.Drawing.FontStyle.Bold, GraphicsUnit.Point);

        private readonly ConnectedUser _user;
        private readonly IList<BarStockRow> _rows;
        private readonly bool _multiClub;
        /// <summary>
        /// Index of the next row to print; 0 means a print job is starting, which is why the title
        /// is drawn only then.
        /// </summary>
        private int _row;
        /// <summary>
        /// Page number for the next footer; PrintFooter increments it after drawing.
        /// </summary>
        private int _page = 1;

        private BarStockPrint(ConnectedUser aUser, IList<BarStockRow> aRows, bool aMultiClub)
        {
            _user = aUser; _rows = aRows; _multiClub = aMultiClub;
        }

        public static void Print(Window aOwner, ConnectedUser aUser, IList<BarStockRow> aRows, bool aMultiClub)
        {
            // Stops before the dialog opens when there is no printer to choose.
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                MessageDialog.Warn(aOwner, T.Or("msgNoPrinters", "Er is geen printer geïnstalleerd."));
                return;
            }
            var printer = new BarStockPrint(aUser, aRows, aMultiClub);
            using (var doc = new PrintDocument { DocumentName = T.Or("lblStock", "Stock") })
            using (var dialog = new System.Windows.Forms.PrintDialog { Document = doc, UseEXDialog = true })
            {
                if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
                // Copies the chosen printer and settings into the document before printing.
                doc.PrinterSettings = dialog.PrinterSettings;
                doc.PrintPage += printer.PrintPage;
                // Resets the counters even when printing ends early, so a later print starts
                // fresh.
                doc.EndPrint += delegate { printer._row = 0; printer._page = 1; };
                doc.Print();
            }
        }

        private void PrintPage(object sender, PrintPageEventArgs ev)
        {
            var g = ev.Graphics;
            float left = ev.MarginBounds.Left;
            float top = ev.MarginBounds.Top;
            float height = F9.GetHeight(g);
            // Rows start one line below the top margin; on the first page two extra lines leave
            // room for the title, so with a 15-unit line the first row is drawn at top + 45.
            int line = 1;

            if (_row == 0)
            {
                DateTime now;
                // Falls back to the local clock when the user's time cannot be read.
                try { now = _user.Now; } catch { now = DateTime.Now; }
                PrintHeader(ev, T.Or("lblStock", "Stock") + " " + now.ToString("dd/MM/yyyy"));
                line += 2;
                _page = 1;
            }
            else
                PrintHeader(ev, string.Empty);
            // The footer is drawn before the rows, so _page is already incremented while the rows
            // of this page are printed.
            PrintFooter(ev);

            using (var right = new StringFormat { Alignment = StringAlignment.Far })
            using (var rtl = new StringFormat(StringFormatFlags.DirectionRightToLeft))
            {
                for (int i = _row; i < _rows.Count; i++)
                {
                    float y = top + line * height;
                    // Stops when the next line would cross the bottom margin less one line; _row
                    // still points at row i, so the next page resumes there.
                    if (y > ev.MarginBounds.Bottom - height)
                    {
                        ev.HasMorePages = true;
                        return;
                    }
                    _row++;
                    BarStockRow row = _rows[i];
                    // Multi-club prints mark a row red only when both values exist and stock is at
                    // or below the minimum; otherwise a missing minimum counts as 0, so stock 0
                    // with no minimum is red here but black in a multi-club print.
                    Brush brush = _multiClub ? (row.IsLowOnPaper ? Brushes.Red : Brushes.Black)
                        : (row.Stock.HasValue && row.Stock.Value <= (row.MinStock ?? 0) ? Brushes.Red : Brushes.Black);
                    // Multi-club shows a minimum of 0 as "0"; otherwise both 0 and null print as
                    // "-".
                    string min = _multiClub ? (row.MinStock?.ToString() ?? "-")
                        : (((row.MinStock ?? 0) == 0) ? "-" : row.MinStock.Value.ToString());
                    string stock = row.Stock?.ToString() ?? "-";

                    // The running number is drawn right to left from x + 10, so it ends at that
                    // point; minimum and stock are right-aligned at 280 and 350.
                    g.DrawString((i + 1).ToString(), F9, Brushes.DarkGray, left + 10, y, rtl);
                    g.DrawString(row.PosName, F9, brush, left + 25, y);
                    g.DrawString(min, F9, brush, left + 280, y, right);
                    g.DrawString(stock, F9, brush, left + 350, y, right);
                    line++;
                }
            }
            // Reached only after the last row, so the job ends here and _row is ready for a new
            // job.
            _row = 0;
            ev.HasMorePages = false;
        }

        private void PrintHeader(PrintPageEventArgs ev, string aTitle)
        {
            // Logo offsets come from club parameters, defaulting to 50 and 75.
            int offsetX = ParamInt("logo_offset_x", 50);
            int offsetY = ParamInt("logo_offset_y", 75);
            try
            {
                string file = ClientFolders.Content("logo.bmp");
                // A logo.bmp file in the content folder is drawn at its own size; otherwise the
                // club image is scaled to at most 50 wide while keeping its ratio, so 200x80
                // becomes 50x20.
                if (File.Exists(file))
                {
                    using (var image = Image.FromFile(file))
                        ev.Graphics.DrawImage(image, ev.MarginBounds.Right + offsetX - image.Width, ev.MarginBounds.Y - offsetY);
                }
                else if (_user?.CurrentClub?.HasImage == true)
                {
                    var image = _user.CurrentClub.Image;
                    if (image != null)
                    {
                        int w = image.Width; int h = image.Height;
                        if (w > 50) { h = (int)Math.Round(h * 50.0 / w); w = 50; }
                        ev.Graphics.DrawImage(image, ev.MarginBounds.Right + offsetX - w, ev.MarginBounds.Y - offsetY, w, h);
                    }
                }
            }
            catch { }

            // Continuation pages pass an empty title and get no title.
            if (!string.IsNullOrEmpty(aTitle))
                ev.Graphics.DrawString(aTitle, F12Bold, Brushes.Black,
                    ev.MarginBounds.Left, ev.MarginBounds.Top - 50);
        }

        private void PrintFooter(PrintPageEventArgs ev)
        {
            Rectangle bounds = ev.PageBounds;
            // Placed 60 units above the page's bottom edge, measured from the page bounds rather
            // than the margins.
            float y = bounds.Height - 60;
            DateTime now;
            try { now = _user.Now; } catch { now = DateTime.Now; }
            ev.Graphics.DrawString(_user?.CurrentEmployee?.FullName ?? string.Empty, F8, Brushes.Black, ev.MarginBounds.Left + 15, y);
            ev.Graphics.DrawString(now.ToString("dd-MM-yyyy HH:mm"), F8, Brushes.Black, bounds.Width - 150, y);
            ev.Graphics.DrawString(_page.ToString(), F8, Brushes.Black, bounds.Width / 2f, y);
            _page++;
        }

        private int ParamInt(string aName, int aDefault)
        {
            try
            {
                int clubId = _user.CurrentClub?.Id ?? 0;
                // Reads the parameter for the current club (id 0 if there is none); text that does
                // not parse, or any exception, gives the default.
                return int.TryParse(_user.GetParameterValue(aName, clubId), out int v) ? v : aDefault;
            }
            catch { return aDefault; }
        }
    }
}
