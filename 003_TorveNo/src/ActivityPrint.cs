/*
 * Prints activity material: a preview of an activity's booking list, one QR label per booked
 * place, and a ticket for a single reservation. PreviewList drops cancelled bookings, builds a
 * section and a document through ReservationPrint, and passes the document to its Preview. If
 * building fails, the error is logged and shown, and no preview opens. PrintQrCodes and
 * PrintTicket create one PrintDocument per page, set it to the named printer, and draw the page in
 * a PrintPage handler (PrintQrPage or PrintTicketPage). The ticket page stacks its lines with a
 * running y offset, using Wrapped for long messages and Picture for an embedded icon.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using FontStyle = System.Drawing.FontStyle;

namespace TorveNo
{
    internal static class ActivityPrint
    {
        /// <summary>
        /// These fonts are created once, are static and shared by every page handler, and are sized
        /// in points.
        /// </summary>
        static readonly Font F12 = new Font("Segoe UI", 12, FontStyle.Regular, GraphicsUnit.Point);
        static readonly Font F12Bold = new Font("Segoe UI", 12, FontStyle.Bold, GraphicsUnit.Point);
        static readonly Font F8 = new Font("Segoe UI", 8, FontStyle.Regular, GraphicsUnit.Point);
        static readonly Font F8Italic = new Font("Segoe UI", 8, FontStyle.Italic, GraphicsUnit.Point);

        /// <summary>
        /// Returns true when at least one printer is installed; otherwise it warns over the owner
        /// window and returns false, so callers can stop before creating any print job.
        /// </summary>
        public static bool HasPrinters(Window aOwner)
        {
            if (PrinterSettings.InstalledPrinters.Count > 0)
            {
                return true;
            }
            MessageDialog.Warn(aOwner, T.Or("msgNoPrinters", "Er is geen printer geïnstalleerd."));
            return false;
        }

        public static void PreviewList(Window aOwner, ConnectedUser aUser, CalendarItem aItem, string aEmployeeName, IList<ActivityReservationRow> aRows, int aWaiting)
        {
            ReservationPrintDocument lDocument;
            try
            {
                // A cancelled activity prints with no bookings at all; otherwise only rows that
                // are not cancelled themselves are listed.
                List<ActivityReservationRow> lLive = aItem.Cancelled
                    ? new List<ActivityReservationRow>() : aRows.Where(r => !r.Cancelled).ToList();
                // The head count sums Quantity rather than counting rows, so bookings for 2 and 3
                // places give 5.
                int lCount = lLive.Sum(r => r.Quantity);
                string lGroupDescription = null;
                // Reading the group description may throw; a failure here only leaves the
                // description null and does not stop the print.
                try { lGroupDescription = aItem.CalendarGroup?.Description; }
                catch { }

                var lSection = ReservationPrint.ActivitySection(
                    aItem, aEmployeeName, aItem.SafeRoomDescription, aWaiting,
                    ReservationPrint.DefaultAccent,
                    lLive.Select(r => ReservationPrint.BookingRow(r.MemberId, r.SaleId, r.Name, r.Quantity, r.Present, r.PopupAnswer))
                        .ToList(),
                    lCount);
                lDocument = ReservationPrint.ActivityDocument(aItem, lGroupDescription, lSection);
            }
            catch (Exception aException)
            {
                DebugLog.Warn("activiteit: lijst afdrukken: " + aException, "Activity");
                MessageDialog.Warn(aOwner, aException.Message);
                return;
            }
            // Preview is called outside the try, so exceptions it raises are not caught by this
            // method.
            ReservationPrint.Preview(aOwner, aUser, lDocument);
        }

        public static void PrintQrCodes(Window aOwner, string aPrinter, IList<ActivityReservationRow> aRows)
        {
            if (!HasPrinters(aOwner))
            {
                return;
            }
            try
            {
                // Only the first row is printed; any further rows in aRows are not used, and an
                // empty list prints nothing.
                ActivityReservationRow lRow = aRows.FirstOrDefault();
                if (lRow == null)
                {
                    return;
                }
                DebugLog.Info("StartPrinting QR Code on " + aPrinter, "Activity");
                // One print job is sent per place: a row with Quantity 3 sends three documents,
                // with ticket numbers 1, 2 and 3. A quantity of 0 or less prints nothing.
                for (int lTicket = 1; lTicket <= lRow.Quantity; lTicket++)
                {
                    // A for-loop variable is a single variable shared by all iterations, so the
                    // handler captures this per-iteration copy instead.
                    int lCurrentTicket = lTicket;
                    using (var lDocument = new PrintDocument { PrintController = new StandardPrintController() })
                    {
                        lDocument.PrinterSettings.PrinterName = aPrinter;
                        lDocument.PrintPage += (s, ev) => PrintQrPage(ev, lRow, lCurrentTicket);
                        lDocument.Print();
                    }
                }
            }
            catch (Exception aException)
            {
                DebugLog.Warn("activiteit: QR afdrukken: " + aException, "Activity");
                MessageDialog.Warn(aOwner, aException.Message);
            }
        }

        static void PrintQrPage(PrintPageEventArgs ev, ActivityReservationRow aRow, int aTicket)
        {
            // Every text line is drawn in a rectangle as wide as the paper, with centred
            // alignment, and y moves down by fixed steps between lines.
            PaperSize lSize = ev.PageSettings.PaperSize;
            var lReservation = aRow.Reservation;
            float y = 20;
            using (StringFormat lCenter = new StringFormat { LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Center })
            {
                ev.Graphics.DrawString(lReservation.FullName + " [" + lReservation.MemberId + "]", F12Bold, Brushes.Black,
                    new Rectangle(5, (int)y, lSize.Width, 18), lCenter);
                y += 30;
                // The image is requested for this ticket number and disposed as soon as it is
                // drawn.
                using (Image lImage = lReservation.GetQrImage(aTicket))
                {
                    // The 64×64 image is centred by starting 32 units left of half the paper
                    // width; on a width of 300 it starts at x 118.
                    ev.Graphics.DrawImage(lImage, new Rectangle((int)Math.Round(lSize.Width / 2.0 - 32), (int)y, 64, 64));
                }
                y += 75;
                var lCalendarItem = lReservation.CalendarItem;
                ev.Graphics.DrawString(string.Format("{0} {1:HH:mm}-{2:HH:mm}",
                    lCalendarItem.Description, lCalendarItem.StartTime, lCalendarItem.StopTime), F12, Brushes.Black,
                    new Rectangle(5, (int)y, lSize.Width, 18), lCenter);
                y += 25;
                // Shows the place counter, for example 2/3 for the second of three places.
                ev.Graphics.DrawString(T.Get("lblPlaces") + " " + aTicket + "/" + aRow.Quantity, F12, Brushes.Black,
                    new Rectangle(5, (int)y, lSize.Width, 18), lCenter);
            }
        }

        public static void PrintTicket(ConnectedUser aUser, string aPrinter, Reservation aReservation, ClientDisplay aPoint)
        {
            DebugLog.Info("StartPrinting Ticket on " + aPrinter, "Activity");
            using (var lDocument = new PrintDocument { PrintController = new StandardPrintController() })
            {
                lDocument.PrinterSettings.PrinterName = aPrinter;
                lDocument.PrintPage += (s, ev) => PrintTicketPage(ev, aUser, aReservation, aPoint);
                lDocument.Print();
            }
        }

        /// <summary>
        /// Draws the ticket from top to bottom, with y as the running vertical position, advanced
        /// by fixed amounts after each line; most text starts at x 5.
        /// </summary>
        static void PrintTicketPage(PrintPageEventArgs ev, ConnectedUser aUser, Reservation aReservation, ClientDisplay aPoint)
        {
            Graphics g = ev.Graphics;
            float y = 24;
            CalendarItem lCalendarItem = aReservation.CalendarItem;
            // The right-to-left format is used only for the status banner, which is drawn at x
            // 290.
            using (StringFormat lRight = new StringFormat(StringFormatFlags.DirectionRightToLeft))
            {
                // The logo is optional: a missing file is skipped, and any read or draw error is
                // swallowed so that the rest of the ticket still prints.
                string lLogo = ClientFolders.Content("logo_ticket.bmp");
                if (File.Exists(lLogo))
                {
                    try
                    {
                        using (Image lImage = ClubUtilities.ReadImageFromFile(lLogo))
                        {
                            if (lImage != null)
                            {
                                g.DrawImage(lImage, new Rectangle(5, 5, 50, 50));
                            }
                        }
                    }
                    catch
                    {
                    }
                }
                // The banner appears only when the activity starts on the same calendar day as
                // aUser.Now.
                if (lCalendarItem.StartTime.Date == aUser.Now.Date)
                {
                    g.DrawString(T.Get("lblbookingstatus").ToUpper(), F12Bold, Brushes.Black, 290, 10, lRight);
                }
                g.DrawString(aUser.CurrentClub?.Description ?? string.Empty, F12Bold, Brushes.Black, 60, y);
                y += 35;
                // Picture returns null on any failure, in which case the icon is left out.
                using (Image lImage = Picture("Sales/event_32.png"))
                {
                    if (lImage != null)
                    {
                        g.DrawImage(lImage, new Rectangle(5, (int)y + 2, 15, 15));
                    }
                }
                g.DrawString(lCalendarItem.Description, F12Bold, Brushes.Black, 25, y);
                y += 35;
                g.DrawString(T.Get("lblAktivityOnBetween",
                    lCalendarItem.StartTime.ToString("dd/MM/yyyy"),
                    lCalendarItem.StartTime.ToString("HH:mm"),
                    lCalendarItem.StopTime.ToString("HH:mm")),
                    F8, Brushes.Black, 5, y);
                y += 20;
                // The label is put in plural form according to the quantity, and then the number
                // is appended.
                g.DrawString(ClubUtilities.ResolvePlural(T.Get("lblPlaces"), aReservation.Quantity) + " " + aReservation.Quantity, F8, Brushes.Black, 5, y);
                y += 20;
                g.DrawString(T.Get("lblBookedOn") + " " + aUser.Now.ToString("dd-MM-yyyy HH:mm"), F8, Brushes.Black, 5, y);
                y += 25;
                g.DrawLine(Pens.Red, 5, y, 300, y);
                y += 10;
                g.DrawString(T.Get("lblmemberid") + " " + aReservation.MemberId + "  " + aReservation.FullName, F8Italic, Brushes.Black, 5, y);
                // The check-in message stays empty if loading the member fails; Wrapped then draws
                // nothing and returns the offset it was given.
                string lCheckInMessage = string.Empty;
                try
                {
                    lCheckInMessage = new Member(aUser, aReservation.MemberId, true).CheckInMessage;
                }
                catch
                {
                }
                y = Wrapped(g, lCheckInMessage, y + 15);
                // Extra text from the display point is printed only when it is not blank; its
                // returned y is not used because it is the last item.
                string lText = aPoint?.PrintText ?? string.Empty;
                if (!string.IsNullOrWhiteSpace(lText))
                {
                    y += 10;
                    Wrapped(g, lText, y + 15);
                }
            }
        }

        /// <summary>
        /// Draws italic text at x 5 starting from y and returns the y below it. Text of up to 50
        /// characters takes one line. Longer text is cut once at character 50, with a hyphen, and
        /// all the rest goes on a second line, so 120 characters give lines of 50 and 70. Blank
        /// text draws nothing and returns y unchanged.
        /// </summary>
        static float Wrapped(Graphics g, string aText, float y)
        {
            if (string.IsNullOrWhiteSpace(aText))
            {
                return y;
            }
            if (aText.Length > 50)
            {
                g.DrawString(aText.Substring(0, 50) + "-", F8Italic, Brushes.Black, 5, y);
                y += 15;
                g.DrawString(aText.Substring(50), F8Italic, Brushes.Black, 5, y);
            }
            else
            {
                g.DrawString(aText, F8Italic, Brushes.Black, 5, y);
            }
            return y + 15;
        }

        /// <summary>
        /// Loads an embedded icon and returns an independent Bitmap, or null if the resource is
        /// missing or any step throws.
        /// </summary>
        static Image Picture(string aPath)
        {
            try
            {
                var lResource = AppIcons.ResourceStream(aPath ?? "", 64);
                if (lResource == null)
                {
                    return null;
                }
                using (Stream lStream = lResource.Stream)
                using (Image lImage = Image.FromStream(lStream))
                {
                    // Image.FromStream needs its stream to stay open for the life of the image, so
                    // a Bitmap copy is returned before both are disposed.
                    return new Bitmap(lImage);
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
