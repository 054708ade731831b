/*
 * Prints booking tickets for reservations, either automatically at check-in or on request for one
 * row. PrintForCheckIn asks Due for unprinted, running or upcoming reservations and resolves a
 * printer through TicketPrinter. It then builds the header, footer, member line and status text
 * once. Depending on checkin_ticket_multiple it hands them to PrintPerReservation or
 * PrintCombined. Both turn reservations into lines through Line, and both call Stamp only after
 * the print call for those reservations reports success. PrintOne follows the same steps for a
 * single reservation and returns a message instead of a count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace Club_Desk
{
    /// <summary>
    /// Booking ticket printed at check-in for the member's unticketed reservations
    /// that are due. Driven by club parameters:
    ///   checkin_ticket_multiple   — 1 = one ticket per reservation, 0 = combined
    ///   checkin_reservation_minutes — due-now window
    /// </summary>
    public class ReservationTicketModel
    {
        /// <summary>
        /// Header and footer default to empty arrays rather than null.
        /// </summary>
        public string[] HeaderLines  = Array.Empty<string>();
        public string   ClubName     = string.Empty;
        public List<ReservationTicketLine> Items = new List<ReservationTicketLine>();
        public string   MemberLine   = string.Empty;
        public string   StatusText   = string.Empty;  // check-in-bericht van het lid
        public string[] FooterLines  = Array.Empty<string>();
        /// <summary>
        /// Set when the model is created; every caller here overwrites it with DateTime.Now anyway.
        /// </summary>
        public DateTime When         = DateTime.Now;
    }

    /// <summary>
    /// Fields that have nothing to show stay empty strings. For example, PlacesLine is empty for
    /// one person, and LocationLine is empty without a room or employee.
    /// </summary>
    public class ReservationTicketLine
    {
        public string Activity     = string.Empty;
        public string DateLine     = string.Empty;
        public string TimeLine     = string.Empty;
        public string LocationLine = string.Empty;
        public string PlacesLine   = string.Empty;
        public string BookedLine   = string.Empty;
    }

    internal static class PosReservationTickets
    {
        /// <summary>
        /// Print the booking tickets for everything the member has that is due.
        /// No unprinted reservation → nothing; no ticket printer configured →
        /// warning message; any printer hiccup → warning message, stamp only
        /// actually printed rows.
        /// Returns the number of tickets produced.
        /// </summary>
        public static int PrintForCheckIn(ConnectedUser cu, Member member, out string aWarning)
        {
            DebugLog.Method($"member {member?.MemberId ?? 0}", "PrintForCheckIn");
            aWarning = string.Empty;
            if (cu == null || member == null || member.MemberId <= 0) return 0;

            List<Reservation> due;
            // A failure while collecting reservations is only logged; the caller gets 0 and no
            // warning text.
            try { due = Due(cu, member); }
            catch (Exception e)
            {
                DebugLog.Warn("reservaties voor ticket lezen mislukt: " + e.Message, "ResTicket");
                return 0;
            }
            // With nothing due, the printer is not looked up and no warning is given.
            if (due.Count == 0) return 0;

            string printer = TicketPrinter();
            if (string.IsNullOrWhiteSpace(printer))
            {
                DebugLog.Info("reservatietickets overgeslagen: geen ticketprinter ingesteld", "ResTicket");
                aWarning = T.Get("msgNoTicketPrinterSet");
                return 0;
            }

            string[] header = SellViewModel.TicketHeaderLines(cu);
            string[] footer = SellViewModel.TicketFooterLines(cu);
            string   club   = ((BaseEntity)cu.CurrentClub)?.Description ?? string.Empty;
            // Any parameter value other than "0" shows the member's check-in message.
            string   status = cu.GetParameterValue("print_ticket_show_status", 0) != "0" ? SafeCheckInMessage(member) : string.Empty;
            string   who    = member.FullName + "  ·  #" + member.MemberId;

            // Only the exact value "1" selects one bon per reservation; every other value bundles.
            bool multiple = cu.GetParameterValue("checkin_ticket_multiple", 0) == "1";
            bool failed   = false;
            // The result counts bons, not reservations. Three due reservations printed combined
            // return 1, while per reservation they return up to 3.
            int  printed  = multiple
                ? PrintPerReservation(due, header, footer, club, who, status, printer, out failed)
                : PrintCombined(due, header, footer, club, who, status, printer, out failed);

            // The warning is set whenever any step failed, even when some bons did print.
            if (failed) aWarning = T.Get("msgReservationTicketsNotPrinted");
            DebugLog.Info("reservatietickets: " + printed + " bon(nen) voor " + due.Count +
                          " reservatie(s) op '" + printer + "' · modus " + (multiple ? "per reservatie" : "gebundeld"), "ResTicket");
            return printed;
        }

        /// <summary>
        /// Manual (re)print of one reservation from its row. Stamps the
        /// reservation after a successful print.
        /// Returns an empty string on success, a message box text on failure.
        /// </summary>
        public static string PrintOne(ConnectedUser cu, Member member, Reservation r)
        {
            DebugLog.Method($"member {member?.MemberId ?? 0} · res {r?.Id ?? 0}", "PrintOne");
            if (cu == null || member == null || r == null) return T.Get("msgReservationTicketPrintFailed");

            string printer = TicketPrinter();
            if (string.IsNullOrWhiteSpace(printer)) return T.Get("msgNoTicketPrinterSet");

            ReservationTicketModel ticket;
            try
            {
                bool  showStatus = cu.GetParameterValue("print_ticket_show_status", 0) != "0";
                ticket           = new ReservationTicketModel
                {
                    HeaderLines  = SellViewModel.TicketHeaderLines(cu),
                    FooterLines  = SellViewModel.TicketFooterLines(cu),
                    ClubName     = ((BaseEntity)cu.CurrentClub)?.Description ?? string.Empty,
                    MemberLine   = member.FullName + "  ·  #" + member.MemberId,
                    StatusText   = showStatus ? SafeCheckInMessage(member) : string.Empty,
                    When         = DateTime.Now
                };
                ticket.Items.Add(Line(r));
            }
            catch (Exception e)
            {
                DebugLog.Warn("reservatieticket opbouwen mislukt (res " + r.Id + "): " + e.Message, "ResTicket");
                return T.Get("msgReservationTicketPrintFailed");
            }

            // The reservation is stamped only when the printer call reports success. A manual
            // reprint stamps again, even if the reservation was already stamped.
            if (!ReceiptPrinter.PrintReservationTicket(ticket, printer))
            {
                DebugLog.Warn("reservatieticket niet geprint (res " + r.Id + ") op '" + printer + "'", "ResTicket");
                return T.Get("msgReservationTicketPrintFailed");
            }

            Stamp(r);
            DebugLog.Info("reservatieticket handmatig geprint (res " + r.Id + ") op '" + printer + "'", "ResTicket");
            return string.Empty;
        }

        /// <summary>One bon per reservation. Stops at the first printer hiccup.</summary>
        private static int PrintPerReservation(List<Reservation> due, string[] header, string[] footer,
            string clubName, string memberLine, string status, string printer, out bool aFailed)
        {
            aFailed = false;
            int printed = 0;
            // A line that cannot be built skips only that reservation, but a failed print stops
            // the loop. For example, with three due and the second print failing, the result is 1
            // and the third is never tried or stamped.
            foreach (var r in due)
            {
                ReservationTicketModel ticket;
                try
                {
                    ticket = new ReservationTicketModel
                    {
                        HeaderLines = header, FooterLines = footer, ClubName = clubName, MemberLine = memberLine,
                        StatusText = status, When = DateTime.Now
                    };
                    ticket.Items.Add(Line(r));
                }
                catch (Exception e)
                {
                    DebugLog.Warn("reservatieticket opbouwen mislukt (res " + r.Id + "): " + e.Message, "ResTicket");
                    aFailed = true;
                    continue;
                }

                if (!ReceiptPrinter.PrintReservationTicket(ticket, printer))
                {
                    DebugLog.Warn("reservatieticket niet geprint (res " + r.Id + ") — gestopt", "ResTicket");
                    aFailed = true;
                    break;
                }
                printed++;
                Stamp(r);
            }
            return printed;
        }

        /// <summary>
        /// All the member's due reservations on one bon, in one print call.
        /// Known limitation: if that single call ever fails, nothing is stamped
        /// and check-in re-prints on the next scan.
        /// </summary>
        private static int PrintCombined(List<Reservation> due, string[] header, string[] footer,
            string clubName, string memberLine, string status, string printer, out bool aFailed)
        {
            aFailed = false;
            var ticket = new ReservationTicketModel
            {
                HeaderLines = header, FooterLines = footer, ClubName = clubName, MemberLine = memberLine,
                StatusText = status, When = DateTime.Now
            };
            // Tracks only the reservations whose line made it onto the bon, so only those get
            // stamped.
            var bLines = new List<Reservation>();
            foreach (var r in due)
            {
                try { ticket.Items.Add(Line(r)); bLines.Add(r); }
                catch (Exception e)
                {
                    DebugLog.Warn("reservatieregel opbouwen mislukt (res " + r.Id + "): " + e.Message, "ResTicket");
                    aFailed = true;
                }
            }
            // If every line failed to build, nothing is printed; aFailed is already true at this
            // point.
            if (ticket.Items.Count == 0) return 0;

            if (!ReceiptPrinter.PrintReservationTicket(ticket, printer))
            {
                DebugLog.Warn("gebundeld reservatieticket niet geprint", "ResTicket");
                aFailed = true;
                return 0;
            }
            foreach (var r in bLines) Stamp(r);
            return 1;
        }

        private static void Stamp(Reservation r)
        {
            // A failed stamp is only logged; the ticket still counts as printed for the caller.
            try { r.PrintTicket(); }
            catch (Exception e) { DebugLog.Warn("ticket_printed zetten mislukt (res " + r.Id + "): " + e.Message, "ResTicket"); }
        }

        private static string TicketPrinter()
        {
            // Without the desk application's settings there is no printer, so callers report that
            // no ticket printer is set.
            var cs = (Application.Current as App)?.ClientSettings;
            if (cs == null) return string.Empty;
            // The reservation printer is tried first, then the ticket printer, then the bar ticket
            // printer. Values are trimmed, so a name of only spaces counts as unset.
            string p = Safe(() => cs.ReservationPrinter);
            if (p.Length > 0) return p;
            p = Safe(() => cs.TicketPrinter);
            if (p.Length > 0) return p;
            return Safe(() => cs.BarTicketPrinter);
        }

        private static string Safe(Func<string> aRead)
        {
            // Both a null value and an exception from the settings read become an empty string.
            try { return (aRead() ?? string.Empty).Trim(); }
            catch { return string.Empty; }
        }

        private static List<Reservation> Due(ConnectedUser cu, Member member)
        {
            int minutes = 0;
            // An unparsable parameter leaves minutes at 0.
            int.TryParse(cu.GetParameterValue("checkin_reservation_minutes", 0), out minutes);
            var now = DateTime.Now;
            var until = now.AddMinutes(minutes);
            // This is the last tick of today.
            var endOfToday = now.Date.AddDays(1).AddTicks(-1);
            // The window always reaches the end of today, so the minutes only matter when they
            // cross midnight. At 14:00 with 30 minutes, until becomes the end of the day; at 23:50
            // with 30 minutes, it stays 00:20 tomorrow.
            if (until < endOfToday) until = endOfToday;

            var all = new MemberReservations(cu, member.MemberId, DateTime.MinValue);
            // Keeps reservations that start by the window's end and have not yet ended, so
            // finished ones today and bookings on later days outside the window are left out.
            return all.Where(r => r != null
                    && !r.Cancelled
                    && !r.TicketPrinted
                    && r.StartTime <= until
                    && r.StopTime > now
                    && GroupPrintsTicket(r))
                .OrderBy(r => r.StartTime)
                .ToList();
        }

        /// <summary>
        /// Group/calendar level opt-in (CalendarGroup.PrintTicket). Condition
        /// evaluates to true only when the group flag is set. No group = no bon.
        /// </summary>
        private static bool GroupPrintsTicket(Reservation r)
        {
            // A missing calendar item or group, or an exception while reading them, means no bon.
            try { return r.CalendarItem?.CalendarGroup?.PrintTicket == true; }
            catch { return false; }
        }

        private static string SafeCheckInMessage(Member member)
        {
            try { return member.CheckInMessage ?? string.Empty; }
            catch { return string.Empty; }
        }

        private static ReservationTicketLine Line(Reservation r)
        {
            var item = r.CalendarItem;
            // A quantity of zero or less counts as one person, and the persons line appears only
            // above one.
            int qty  = r.Quantity > 0 ? r.Quantity : 1;
            return new ReservationTicketLine
            {
                Activity     = string.IsNullOrWhiteSpace(item?.Description) ? T.Get("lblActivity") : item.Description,
                DateLine     = LongDate(r.StartTime),
                TimeLine     = r.StartTime.ToString("HH:mm") + " - " + r.StopTime.ToString("HH:mm"),
                LocationLine = Where(r),
                PlacesLine   = qty > 1 ? T.Get("lblPersonsCount", qty) : string.Empty,
                BookedLine   = T.Get("msgBookedOnAt", r.BookedOn.ToString("dd/MM/yyyy"), r.BookedOn.ToString("HH:mm"))
            };
        }

        private static string LongDate(DateTime d)
        {
            // The culture's weekday name comes first and gets its first letter upper-cased; the
            // length check guards the indexing.
            string s = d.ToString("dddd d MMMM", CultureInfo.CurrentCulture);
            return s.Length == 0 ? s : char.ToUpper(s[0], CultureInfo.CurrentCulture) + s.Substring(1);
        }

        /// <summary>Room plus employee, when the reservation has them. Best-effort.</summary>
        private static string Where(Reservation r)
        {
            try
            {
                string room = r.Room?.Description;
                // The employee name is read only when the reservation reports having an employee.
                string emp  = r.HasEmployee ? r.Employee?.FullName : null;
                // With both present, the result is "room · with employee"; otherwise whichever one
                // exists; otherwise empty, including after any exception.
                if (!string.IsNullOrWhiteSpace(room) && !string.IsNullOrWhiteSpace(emp))
                    return room + "  ·  " + T.Get("lblWithEmployee", emp);
                if (!string.IsNullOrWhiteSpace(room)) return room;
                if (!string.IsNullOrWhiteSpace(emp))  return T.Get("lblWithEmployee", emp);
            }
            catch { }
            return string.Empty;
        }
    }
}
