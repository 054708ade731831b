using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace TorveNo
{
    /// <summary>
    /// Prints the reservations for one calendar day - every activity and its bookings, in time
    /// order - through the same document engine (<c>ReservationPrint</c>) that renders the
    /// per-reservation confirmation.
    /// Which day, which items and the wait-list numbers all come from the planner's own view
    /// model.
    /// Without an item a day report is printed; with one its reservations are printed.
    /// </summary>
    static class PlannerPrint
    {
        /// <param name="aOnly">
        /// Print THIS item's reservations only, as the reservation confirmation of that
        /// activity, instead of the day report.
        /// </param>
        public static void Preview(Window aOwner, PlannerCalendarViewModel aVm, DateTime aDate, PlannerBlock aOnly)
        {
            // Assigned on every path that leaves the try block; the catch returns before the
            // preview, so the document is never read unassigned.
            ReservationPrintDocument aDocument;

            try
            {
                //the blocks that carry reservations - bookable activities - on the shown day,
                //chronological
                List<PlannerBlock> aBlocks = aOnly == null
                    ? aVm.Blocks
                        .Where(aB => aB.Feed.Kind == PlannerFeedKind.Activity && aB.Start.Date == aDate.Date)
                        .OrderBy(aB => aB.Start)
                        .ToList()
                    : new List<PlannerBlock> { aOnly };
                var aSections = new List<ReservationPrintSection>();
                int aReservations = 0;
                int aPresent = 0;
                // Blocks without an item or with a cancelled feed get no section, so a single-item
                // call on such a block ends with zero sections and falls through to an empty day
                // report.
                foreach (PlannerBlock aBlock in aBlocks.Where(aB => aB.Item != null && !aB.Feed.Cancelled))
                {
                    // A null result from the feed is treated as no bookings, so the section is
                    // still printed with a count of zero.
                    List<PlannerReservationLine> aLines = aVm.Feed.ReservationLines(aBlock.Item.Id) ?? new List<PlannerReservationLine>();
                    // Counts seats, not lines: a line with a quantity of 3 adds 3 to the section
                    // and to the day total.
                    int aCount = aLines.Sum(aL => aL.Quantity);

                    aReservations += aCount;
                    // Only checked-in lines count towards the present total, by quantity as well,
                    // so it never exceeds the reservation total.
                    aPresent += aLines.Where(aL => aL.Present).Sum(aL => aL.Quantity);

                    aSections.Add(ReservationPrint.ActivitySection(
                        aBlock.Item,
                        EmployeeName(aVm.User, aBlock.Item),
                        aBlock.Item.SafeRoomDescription,
                        aBlock.Feed.WaitingCount,
                        ReservationPrint.AccentOf(aBlock),
                        aLines.Select(aL => ReservationPrint.BookingRow(aL.MemberId, aL.SaleId, aL.Name, aL.Quantity, aL.Present, aL.PopupAnswer)).ToList(),
                        aCount));
                }

                // The confirmation layout is used only when the requested item produced exactly
                // one section; anything else is printed as a day report.
                if (aOnly?.Item != null && aSections.Count == 1)
                {
                    aDocument = ReservationPrint.ActivityDocument(aOnly.Item, aVm.Title, aSections[0]);
                }
                else
                {
                    aDocument = new ReservationPrintDocument
                    {
                        Title = T.Or("lblReservations", "Reservaties"),
                        Subtitle = ReservationPrint.Join(aDate.ToString("dddd d MMMM yyyy"), aVm.Title),
                        DocumentName = T.Get("lblReservationsForAll", aDate.ToShortDateString(), "", ""),

                        Columns = ReservationPrint.BookingColumns(),
                        MainColumn = 1,
                        Sections = aSections
                    };
                    // The activity tile counts printed sections, so skipped or cancelled blocks
                    // are not included.
                    aDocument.Stats.Add(Tuple.Create(aSections.Count, T.Or("lblPrintActivities", "activiteiten")));
                    aDocument.Stats.Add(Tuple.Create(aReservations, T.Or("lblPrintReservations", "reservaties")));
                    aDocument.Stats.Add(Tuple.Create(aPresent, T.Or("lblPrintCheckedIn", "aanwezig")));
                }
            }
            catch (Exception error)
            {
                // Any failure while building the document is shown as a warning and nothing is
                // previewed.
                MessageDialog.Warn(aOwner, error.Message, null);
                return;
            }

            ReservationPrint.Preview(aOwner, aVm.User, aDocument);
        }

        /// <summary>
        /// The employee of an activity, by name; null when the item has none or when the
        /// employee cannot be resolved.
        /// </summary>
        static string EmployeeName(ConnectedUser aUser, CalendarItem aItem)
        {
            // Returns early so that EmployeeId.Value is only read when the item reports an
            // employee.
            if (!aItem.HasEmployee) return null;

            try
            {
                // A lookup that finds no one gives null through the null-conditional operator; a
                // lookup that throws is also turned into null, so a missing trainer never stops
                // the print.
                return aUser.Employees.FindById(aItem.EmployeeId.Value)?.FullName;
            }
            catch
            {
                return null;
            }
        }
    }
}
