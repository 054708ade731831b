/*
 * Prints check-in tickets on a lane printer through System.Drawing printing. PrintReservations
 * first checks that a printer is installed and that the member has reservations due. It then
 * prints either one page per due reservation through RenderOneReservation, or a single page
 * listing all of them through RenderReservations. Both paths call PrintTicket on each reservation
 * they print and skip reservations whose TicketPrinted is set. PrintQr prints a short-lived access
 * ticket with a QR code. Every page goes through Print, and parameters come from Param and
 * ParamInt, which turn any lookup failure into an empty string or zero.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// The reservation ticket and the QR access ticket printed in the lane.
    /// </summary>
    internal static class CheckInTickets
    {
        private const string FontName = "Segoe UI";

        /// <summary>
        /// Counts rendered QR pages for the life of the process and is passed to GetQrText, so the
        /// first QR ticket gets 1, the next 2, and so on.
        /// </summary>
        private static int _qrSequence;

        /// <summary>
        /// Reservation ticket. Two formats depending on the parameter
        /// checkin_ticket_multiple: one ticket per open reservation, or a single ticket
        /// with every open reservation.
        /// </summary>
        public static void PrintReservations(ConnectedUser aUser, ClientSettings aSettings, ClientDisplay aPoint, Member aMember)
        {
            // Any exception, including one from the printer driver, is logged as a warning and is
            // not rethrown to the caller.
            try
            {
                if (PrinterSettings.InstalledPrinters.Count == 0)
                {
                    DebugLog.Info("PrintReservations: geen printers", "CheckIn");
                    return;
                }
                // Early exit when nothing is due; the loops below still filter each reservation
                // individually.
                if (aMember.Reservations.CountReservationsNowShouldPrint == 0)
                {
                    DebugLog.Info("PrintReservations: niets af te drukken", "CheckIn");
                    return;
                }

                // A null settings object gives an empty printer name, which Print leaves unset so
                // the system default printer is used.
                string lPrinter = aSettings?.TicketPrinter ?? string.Empty;
                string lPrintText = aPoint?.PrintText ?? string.Empty;
                // Look-ahead window: with 30 and a current time of 10:00, a reservation starting
                // at 10:20 qualifies and one at 10:45 does not; a missing or non-numeric value
                // gives 0, so only reservations that have already started qualify.
                int lMinutes = ParamInt(aUser, "checkin_reservation_minutes");

                // Only the exact value "1" selects one ticket per reservation; any other value,
                // including empty, falls through to the combined ticket.
                if (Param(aUser, "checkin_ticket_multiple") == "1")
                {
                    /* one ticket per reservation: each print marks its ticket, so
                     * the loop prints each open reservation exactly once */
                    foreach (Reservation lReservation in aMember.Reservations)
                    {
                        if (!lReservation.CalendarItem.CalendarGroup.PrintTicket)
                            continue;
                        // Due means it starts within the window, has not ended yet and has no
                        // ticket printed.
                        if (!(lReservation.StartTime <= DateTime.Now.AddMinutes(lMinutes) && lReservation.EndDate > DateTime.Now && !lReservation.TicketPrinted))
                            continue;
                        // Item and quantity are captured in locals for the page delegate, which
                        // runs inside Print before the next iteration.
                        CalendarItem lItem = lReservation.CalendarItem;
                        int lQuantity = lReservation.Quantity;
                        Print(lPrinter, delegate (object s, PrintPageEventArgs e)
                        {
                            RenderOneReservation(e.Graphics, aUser, aMember, lItem, lQuantity, lPrintText);
                        });
                        // Marked only after Print returns; if Print throws, the catch ends the
                        // whole loop and this reservation stays unmarked.
                        lReservation.PrintTicket();
                    }
                    // Returns so the combined ticket is not printed as well.
                    return;
                }

                // Filtering and PrintTicket calls for the combined ticket happen inside the page
                // handler.
                Print(lPrinter, delegate (object s, PrintPageEventArgs e)
                {
                    RenderReservations(e.Graphics, aUser, aMember, lMinutes, lPrintText);
                });
            }
            catch (Exception ex)
            {
                DebugLog.Warn("PrintReservations mislukt: " + ex.Message, "CheckIn");
            }
        }

        /// <summary>One single ticket with every reservation</summary>
        private static void RenderReservations(Graphics g, ConnectedUser aUser, Member aMember, int aMinutes, string aPrintText)
        {
            using (Font lMain = new Font(FontName, 12, FontStyle.Bold))
            using (Font lSmall = new Font(FontName, 8, FontStyle.Regular))
            using (Font lItalic = new Font(FontName, 8, FontStyle.Italic))
            using (StringFormat lFormat = new StringFormat())
            {
                // Starts at 24 so the club name sits at x 60, to the right of the default 50-wide
                // logo.
                float y = 24;
                g.DrawString(aUser.CurrentClub?.Description ?? string.Empty, lMain, Brushes.Black, 60, y, lFormat);
                // DrawLogo may move y below a configured logo; without a configured size it leaves
                // y as is.
                y = DrawLogo(g, aUser, y);

                foreach (Reservation lReservation in aMember.Reservations)
                {
                    // Same due test as the per-reservation path, with the group's PrintTicket flag
                    // folded in.
                    if (!(lReservation.StartTime <= DateTime.Now.AddMinutes(aMinutes) && lReservation.EndDate > DateTime.Now && lReservation.CalendarItem.CalendarGroup.PrintTicket && !lReservation.TicketPrinted))
                        continue;
                    // Each reservation block advances y by 100 (35+25+20+20): two blocks from y 24
                    // end at 224 before the separator.
                    y += 35;
                    DrawEventIcon(g, new Rectangle(5, (int)Math.Round(y + 2), 15, 15));
                    g.DrawString(lReservation.Description, lMain, Brushes.Black, 25, y, lFormat);
                    y += 25;
                    g.DrawString(T.Get("lblAktivityOnBetween", lReservation.StartTime.ToShortDateString(), lReservation.StartTime.ToString("HH:mm"), lReservation.EndDate.ToString("HH:mm")), lSmall, Brushes.Black, 5, y, lFormat);
                    y += 20;
                    g.DrawString(ClubUtilities.ResolvePlural(T.Get("lblPlaces"), lReservation.Quantity) + " " + lReservation.Quantity, lSmall, Brushes.Black, 5, y, lFormat);
                    y += 20;
                    g.DrawString(T.Get("lblBookedOn") + " " + lReservation.BookedOn.ToString("dd-MM-yyyy HH:mm"), lItalic, Brushes.Black, 5, y, lFormat);
                    // The reservation is marked while the page is being drawn.
                    lReservation.PrintTicket();
                }

                y += 40;
                g.DrawLine(Pens.Red, 5, y, 300, y);

                /* the member line optionally in a bigger size */
                Font lStatus = lItalic;
                // A size of 0, missing or non-numeric keeps the 8-point italic font.
                int lSize = ParamInt(aUser, "print_ticket_fontsize_checkinstatus");
                if (lSize > 0)
                    lStatus = new Font(FontName, lSize, FontStyle.Italic);
                try
                {
                    y += 20;
                    g.DrawString(T.Get("lblmemberid") + " " + aMember.MemberId + "  " + aMember.FullName, lStatus, Brushes.Black, 5, y, lFormat);
                    /* status message: print_ticket_show_status=0 hides it */
                    y += 20;
                    // Any value other than "0", including an empty one, shows the status message.
                    if (Param(aUser, "print_ticket_show_status") != "0")
                        y = DrawSplit(g, aMember.CheckInMessage, lStatus, y, lFormat);
                }
                finally
                {
                    // Disposes only a font created here; lItalic belongs to its using block and is
                    // still needed for the print text below.
                    if (!ReferenceEquals(lStatus, lItalic))
                        lStatus.Dispose();
                }

                /* free text of the check-in point */
                if (!string.IsNullOrEmpty(aPrintText))
                {
                    y += 25;
                    // The returned y is not needed because nothing is drawn after the free text.
                    DrawSplit(g, aPrintText, lItalic, y, lFormat);
                }
            }
        }

        /// <summary>
        /// One ticket for a single reservation: logo, booking status when it is today,
        /// club, event icon, description, activity times, places, booked on and member id.
        /// </summary>
        private static void RenderOneReservation(Graphics g, ConnectedUser aUser, Member aMember, CalendarItem aItem, int aQuantity, string aPrintText)
        {
            using (Font lMain = new Font(FontName, 12, FontStyle.Bold))
            using (Font lSmall = new Font(FontName, 8, FontStyle.Regular))
            using (Font lItalic = new Font(FontName, 8, FontStyle.Italic))
            {
                float y = 24;
                /* logo (5, 5, 50, 50) */
                string lLogo = ClientFolders.Content("logo_ticket.bmp");
                // The logo is always drawn at 5,5,50,50 here; ticket_logo_size and the club image
                // fallback are used only by DrawLogo.
                if (File.Exists(lLogo))
                {
                    using (Bitmap lImage = (Bitmap)ClubUtilities.ReadImageFromFile(lLogo))
                    {
                        // A file that cannot be read as an image leaves the logo out.
                        if (lImage != null)
                            g.DrawImage(lImage, new Rectangle(5, 5, 50, 50));
                    }
                }
                /* status: only on the same day */
                if (aItem.StartTime.Date == DateTime.Today)
                {
                    // The status text is drawn with the right-to-left flag from origin x 290, and
                    // only when the item starts today.
                    using (StringFormat lFormat = new StringFormat(StringFormatFlags.DirectionRightToLeft))
                        g.DrawString(T.Get("lblbookingstatus").ToUpper(), lMain, Brushes.Black, 290, 10, lFormat);
                }

                g.DrawString(aUser.CurrentClub?.Description ?? string.Empty, lMain, Brushes.Black, 60, y);
                y += 35;
                DrawEventIcon(g, new Rectangle(5, (int)(y + 2), 15, 15));
                g.DrawString(aItem.Description, lMain, Brushes.Black, 25, y);
                y += 35;
                g.DrawString(T.Get("lblAktivityOnBetween", aItem.StartTime.ToShortDateString(), aItem.StartTime.ToString("HH:mm"), aItem.StopTime.ToString("HH:mm")), lSmall, Brushes.Black, 5, y);
                y += 20;
                g.DrawString(ClubUtilities.ResolvePlural(T.Get("lblPlaces"), aQuantity) + " " + aQuantity, lSmall, Brushes.Black, 5, y);
                y += 20;
                // Prints the current time, because only the item and quantity of the reservation
                // are passed in.
                g.DrawString(T.Get("lblBookedOn") + " " + DateTime.Now.ToString("dd-MM-yyyy HH:mm"), lSmall, Brushes.Black, 5, y);
                y += 25;
                g.DrawLine(Pens.Red, 5, y, 300, y);
                y += 10;
                g.DrawString(T.Get("lblmemberid") + " " + aMember.MemberId + "  " + aMember.FullName, lItalic, Brushes.Black, 5, y);
                // The status goes 15 below the member line; DrawSplit returns the y of its last
                // line, so the free text lands 25 below that.
                if (Param(aUser, "print_ticket_show_status") != "0")
                    y = DrawSplit(g, aMember.CheckInMessage, lItalic, y + 15, null);
                if (!string.IsNullOrWhiteSpace(aPrintText))
                    DrawSplit(g, aPrintText, lItalic, y + 25, null);
            }
        }

        /// <summary>
        /// QR access ticket: club, validity (15 minutes from now) and the QR code.
        /// </summary>
        public static void PrintQr(ConnectedUser aUser, ClientSettings aSettings)
        {
            // Unlike reservations, an empty QR printer name means no QR ticket at all, not the
            // default printer.
            string lPrinter = aSettings?.QRCodeButtonPrinter ?? string.Empty;
            if (lPrinter.Length == 0)
                return;
            if (PrinterSettings.InstalledPrinters.Count == 0)
            {
                DebugLog.Warn("PrintQr: geen printers", "CheckIn");
                return;
            }

            try
            {
                Print(lPrinter, delegate (object s, PrintPageEventArgs e)
                {
                    // Incremented per page drawn, inside the page handler.
                    _qrSequence++;
                    // Valid for 15 minutes from render time: rendered at 14:05, the ticket reads
                    // valid until 14:20.
                    DateTime lValidUntil = DateTime.Now.AddMinutes(15);
                    using (Font lFont = new Font(FontName, 12, FontStyle.Regular))
                    using (StringFormat lFormat = new StringFormat())
                    {
                        float y = 0;
                        Club lClub = aUser.CurrentClub;
                        e.Graphics.DrawString(lClub?.Description ?? string.Empty, lFont, Brushes.Black, 5, y, lFormat);
                        y += 25;
                        e.Graphics.DrawString(T.Get("LBLVALIDUNTIL") + ": " + lValidUntil.ToString("dd-MM-yy HH:mm"), lFont, Brushes.Black, 5, y, lFormat);
                        y += 25;
                        // The QR text carries the sequence number, the current time and the
                        // validity end; the image is 128x128 at y 50, below the two text lines.
                        using (Image lQr = ClubUtilities.GetQrImage(lClub.GetQrText(_qrSequence, DateTime.Now, lValidUntil, 0, 0, null)))
                            e.Graphics.DrawImage(lQr, new Rectangle(5, (int)Math.Round(y), 128, 128));
                    }
                });
            }
            catch (Exception ex)
            {
                DebugLog.Warn("PrintQr mislukt: " + ex.Message, "CheckIn");
            }
        }

        /// <summary>
        /// PrintDocument.Print raises PrintPage on this thread before returning, so the render
        /// delegate has finished when Print returns; the shown handlers never set HasMorePages, so
        /// each document is one page.
        /// </summary>
        internal static void Print(string aPrinter, PrintPageEventHandler aRender)
        {
            using (PrintDocument lDocument = new PrintDocument())
            {
                if (!string.IsNullOrEmpty(aPrinter))
                    lDocument.PrinterSettings.PrinterName = aPrinter;
                lDocument.PrintController = new StandardPrintController();
                lDocument.PrintPage += aRender;
                lDocument.Print();
            }
        }

        /// <summary>
        /// Prints the club logo and returns the new DrawString origin.
        /// Logo position/size come from parameter ticket_logo_size ("X;Y;W;H"), which
        /// falls back when missing or malformed. ClientFolders.Content("logo_ticket.bmp")
        /// wins over the Club image. With a configured size, the text moves below the logo.
        /// </summary>
        private static float DrawLogo(Graphics g, ConnectedUser aUser, float y)
        {
            // Default logo area, used when ticket_logo_size is missing or malformed.
            Rectangle lRect = new Rectangle(5, 5, 50, 50);
            bool lCustomSize = TryLogoSize(aUser, ref lRect);
            string lLogo = ClientFolders.Content("logo_ticket.bmp");
            if (File.Exists(lLogo))
            {
                // With a configured size the text moves below the logo: "10;10;80;40" gives y =
                // 10+40+22 = 72.
                if (lCustomSize)
                    y = lRect.Y + lRect.Height + 22;
                using (Bitmap lImage = (Bitmap)ClubUtilities.ReadImageFromFile(lLogo))
                {
                    if (lImage != null)
                        g.DrawImage(lImage, lRect);
                }
            }
            else if (aUser.CurrentClub?.Image != null)
            {
                // Without a configured size the club image is drawn into a zero-size rectangle, so
                // nothing shows and y gains 0 below.
                if (!lCustomSize)
                    lRect = new Rectangle(0, 0, 0, 0);
                else
                    y = lRect.Y + lRect.Height + 22;
                // Drawn from a new Bitmap made from the club image, disposed after drawing.
                using (Bitmap lImage = new Bitmap(aUser.CurrentClub.Image))
                    g.DrawImage(lImage, lRect);
                // With a configured size y is already below the logo and grows again by
                // Height+Top: "10;10;80;40" gives 72, then 122.
                y += lRect.Height + lRect.Top;
            }
            return y;
        }

        /// <summary>Reads "X;Y;W;H" from the parameter ticket_logo_size</summary>
        private static bool TryLogoSize(ConnectedUser aUser, ref Rectangle aRect)
        {
            // A missing parameter yields one empty part and fails the test, so aRect keeps its
            // default.
            string[] lParts = Param(aUser, "ticket_logo_size").Split(';');
            int lX, lY, lW, lH;
            // Needs exactly four integer parts: "5;5;60" or "5;5;a;60" returns false.
            if (lParts.Length == 4 && int.TryParse(lParts[0], out lX) && int.TryParse(lParts[1], out lY) && int.TryParse(lParts[2], out lW) && int.TryParse(lParts[3], out lH))
            {
                aRect = new Rectangle(lX, lY, lW, lH);
                return true;
            }
            return false;
        }

        private static void DrawEventIcon(Graphics g, Rectangle aRect)
        {
            try
            {
                // A null stream means no icon; any exception while loading or drawing is
                // swallowed, so the ticket continues without the icon.
                System.Windows.Resources.StreamResourceInfo lInfo = AppIcons.ResourceStream("Sales/event_32.png", 64);
                if (lInfo == null)
                    return;
                using (Stream lStream = lInfo.Stream)
                using (Image lPicture = Image.FromStream(lStream))
                    g.DrawImage(lPicture, aRect);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Status message may be longer than one ticket line: text over 50 chars
        /// is printed on two lines.
        /// </summary>
        internal static float DrawSplit(Graphics g, string aText, Font aFont, float y, StringFormat aFormat)
        {
            // Null or whitespace text draws nothing and returns y unchanged.
            if (string.IsNullOrWhiteSpace(aText))
                return y;
            // A 70-character text prints its first 50 characters plus "-" at y and the remaining
            // 20 at y+15; the returned value is the y of the last line drawn. Text over 100
            // characters still takes two lines, the second one longer.
            if (aText.Length > 50)
            {
                Draw(g, aText.Substring(0, 50) + "-", aFont, y, aFormat);
                y += 15;
                Draw(g, aText.Substring(50), aFont, y, aFormat);
            }
            else
                Draw(g, aText, aFont, y, aFormat);
            return y;
        }

        private static void Draw(Graphics g, string aText, Font aFont, float y, StringFormat aFormat)
        {
            // A null format uses the DrawString overload without StringFormat; x is always 5.
            if (aFormat != null)
                g.DrawString(aText, aFont, Brushes.Black, 5, y, aFormat);
            else
                g.DrawString(aText, aFont, Brushes.Black, 5, y);
        }

        private static string Param(ConnectedUser aUser, string aName)
        {
            try
            {
                // Club id 0 is used when no club is current; a null value or any exception becomes
                // an empty string, so callers can compare without null checks.
                return aUser.GetParameterValue(aName, aUser.CurrentClub?.Id ?? 0) ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        private static int ParamInt(ConnectedUser aUser, string aName)
        {
            int lValue;
            // Non-numeric or empty values give 0.
            return int.TryParse(Param(aUser, aName), out lValue) ? lValue : 0;
        }
    }
}
