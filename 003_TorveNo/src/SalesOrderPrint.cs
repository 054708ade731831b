/*
 * Prints the given confirmations as one print document, one page for each. Print keeps only
 * positive ids and stops when there is no user, no id or no installed printer. It then shows the
 * print dialog and calls document.Print, which raises PrintPage once for each page. PrintPage
 * loads the order at _index and draws the logo, title, customer and order details, and a striped
 * table of lines with a quantity total. It then advances _index and asks for another page until
 * every id is printed. The shared _index is reset before printing, and the handler is detached in
 * finally on success, failure or cancel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FontStyle = System.Drawing.FontStyle;
using Forms = System.Windows.Forms;

namespace TorveNo
{
    // ================================================================
    //  Print a box of confirmations.
    // ================================================================
    //  One document, one page per confirmation.
    internal sealed class SalesOrderPrint
    {
        private readonly Drabezo.TorveNo.BusinessLayer.ConnectedUser _user;
        private readonly List<int> _ids;
        /// <summary>
        /// Position in _ids of the next page to draw, reset by Print and advanced by PrintPage.
        /// </summary>
        private int _index;

        private SalesOrderPrint(Drabezo.TorveNo.BusinessLayer.ConnectedUser aUser, List<int> aIds)
        {
            _user = aUser;
            _ids = aIds;
        }

        public static void Print(Window aOwner, Drabezo.TorveNo.BusinessLayer.ConnectedUser aUser, IEnumerable<int> aOrderIds)
        {
            // A null sequence counts as empty, and ids of zero or below are dropped, so a list of
            // only such ids returns before any dialog.
            var lIds = (aOrderIds ?? Enumerable.Empty<int>()).Where(i => i > 0).ToList();
            if (aUser == null || lIds.Count == 0) return;

            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                MessageDialog.Warn(aOwner, T.Or("msgNoPrinters", "Er is geen printer geïnstalleerd."));
                return;
            }

            var print = new SalesOrderPrint(aUser, lIds);
            using (var document = new PrintDocument())
            {
                document.DocumentName = T.Get("lblOrders");

                using (var dialog = new Forms.PrintDialog { Document = document, UseEXDialog = true })
                {
                    // The finally below detaches the handler even when the dialog is cancelled.
                    document.PrintPage += print.PrintPage;
                    try
                    {
                        if (dialog.ShowDialog() != Forms.DialogResult.OK) return;

                        Mouse.OverrideCursor = Cursors.Wait;
                        // The counter is reset so that the first page drawn is for the first id.
                        print._index = 0;
                        document.Print();
                    }
                    catch (Exception ex)
                    {
                        // Any exception thrown while printing, including one from loading an order
                        // in PrintPage, is shown as a warning and not passed on.
                        MessageDialog.Warn(aOwner, ex.Message);
                    }
                    finally
                    {
                        document.PrintPage -= print.PrintPage;
                        Mouse.OverrideCursor = null;
                    }
                }
            }
        }

        private void PrintPage(object sender, PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;
            // Each page loads its order anew from the id at _index.
            var lOrder = new Drabezo.TorveNo.BusinessLayer.SalesOrder(_user, _ids[_index]);

            using (var titleFont = new Font("Segoe UI", 16, FontStyle.Bold))
            using (var labelFont = new Font("Segoe UI", 9, FontStyle.Bold))
            using (var normalFont = new Font("Segoe UI", 9, FontStyle.Regular))
            using (var cellFmt = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.LineLimit)
            { Trimming = StringTrimming.EllipsisCharacter, LineAlignment = StringAlignment.Center })
            using (var centerFmt = new StringFormat
            { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
            using (var rightFmt = new StringFormat
            { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
            using (var headerBrush = new SolidBrush(Color.FromArgb(230, 230, 230)))
            using (var stripeBrush = new SolidBrush(Color.FromArgb(245, 245, 245)))
            {
                float left = e.MarginBounds.Left;
                float right = e.MarginBounds.Right;
                float totalW = right - left;
                float y = e.MarginBounds.Top;

                // Owner logo, top left.
                Image lOwnerLogo = null;
                // A failure to read the logo is swallowed, and the page is printed without it.
                try { lOwnerLogo = lOrder.Owner?.Image; } catch { }
                if (lOwnerLogo != null)
                    g.DrawImage(lOwnerLogo, left, y, 48, 48);

                // The document title of the status.
                string lTitle = lOrder.Status?.DocumentTitle ?? string.Empty;
                g.DrawString(lTitle, titleFont, Brushes.Black, new RectangleF(left, y + 12, totalW, titleFont.GetHeight(g)), rightFmt);
                // This reserves a 64-unit band that holds the 48-unit logo and the title drawn 12
                // units below the top.
                y += 64;

                float lineH = normalFont.GetHeight(g) + 4;

                void Pair(string aLabel, string aValue, float aY)
                {
                    g.DrawString(aLabel, labelFont, Brushes.Black, new RectangleF(left, aY, 90, lineH), cellFmt);
                    g.DrawString(aValue ?? string.Empty, normalFont, Brushes.Black, new RectangleF(left + 92, aY, totalW * 0.45f, lineH), cellFmt);
                }

                // The status name comes from the user's status list by StatusId, and is empty when
                // no status matches.
                string lStatusName = _user.SalesOrderStatusses.FindById(lOrder.StatusId)?.Description ?? string.Empty;
                string lName = string.Empty;
                string lAddress = string.Empty;
                // If the member can't be read, the name and address stay empty; if FullName
                // succeeds but FullAddress fails, the name is kept.
                try { lName = lOrder.Member.FullName; lAddress = lOrder.Member.FullAddress; } catch { }

                Pair("Customer ID:", lOrder.MemberId.ToString(), y);
                Pair("Customer:", lName, y + lineH);
                Pair("Address:", lAddress, y + 2 * lineH);

                // The order details are right-aligned on the same three rows as the customer pairs
                // on the left.
                g.DrawString($"Order ID: {lOrder.Id}", normalFont, Brushes.Black, new RectangleF(left, y, totalW, lineH), rightFmt);
                g.DrawString($"Date: {lOrder.OrderDate:dd-MM-yyyy}", normalFont, Brushes.Black, new RectangleF(left, y + lineH, totalW, lineH), rightFmt);
                g.DrawString("Status: " + lStatusName, normalFont, Brushes.Black, new RectangleF(left, y + 2 * lineH, totalW, lineH), rightFmt);

                y += 3 * lineH + 24;

                float rowH = normalFont.GetHeight(g) + 10;
                // Shortcode takes 30 percent of the width, description 55 and quantity the
                // remaining 15; on a 600-unit width that is 180, 330 and 90.
                float scW = totalW * 0.30f;
                float dW = totalW * 0.55f;
                float qX = left + scW + dW;
                float qW = totalW - scW - dW;

                g.FillRectangle(headerBrush, left, y, totalW, rowH);
                g.DrawString("ShortName", labelFont, Brushes.Black, new RectangleF(left + 6, y, scW - 8, rowH), cellFmt);
                g.DrawString("Description", labelFont, Brushes.Black, new RectangleF(left + scW + 6, y, dW - 8, rowH), cellFmt);
                g.DrawString("Quantity", labelFont, Brushes.Black, new RectangleF(qX, y, qW, rowH), centerFmt);
                y += rowH;

                int lTotal = 0;
                bool lStripe = false;
                foreach (var r in lOrder.Lines.STSALESORDERITEM)
                {
                    // Every second row is shaded, starting with the second.
                    if (lStripe)
                        g.FillRectangle(stripeBrush, left, y, totalW, rowH);

                    // A missing quantity counts as 0, and the value is rounded to a whole number
                    // before it is shown and summed.
                    int lQty = r.IsquantityNull() ? 0 : Convert.ToInt32(r.quantity);
                    lTotal += lQty;

                    g.DrawString(r.IsshortcodeNull() ? string.Empty : r.shortcode, normalFont, Brushes.Black, new RectangleF(left + 6, y, scW - 8, rowH), cellFmt);
                    g.DrawString(r["item_description"] as string ?? string.Empty, normalFont, Brushes.Black, new RectangleF(left + scW + 6, y, dW - 8, rowH), cellFmt);
                    g.DrawString(lQty.ToString(), normalFont, Brushes.Black, new RectangleF(qX, y, qW, rowH), centerFmt);
                    y += rowH;
                    lStripe = !lStripe;
                }

                g.FillRectangle(headerBrush, left, y, totalW, rowH);
                // The total label is right-aligned across the first two columns, so that it sits
                // next to the quantity sum.
                g.DrawString(T.Get("lblTotal"), labelFont, Brushes.Black, new RectangleF(left, y, scW + dW - 8, rowH), rightFmt);
                g.DrawString(lTotal.ToString(), labelFont, Brushes.Black, new RectangleF(qX, y, qW, rowH), centerFmt);
            }

            _index++;
            // The printer keeps asking for pages until the last id has been drawn.
            e.HasMorePages = _index < _ids.Count;
        }
    }
}
