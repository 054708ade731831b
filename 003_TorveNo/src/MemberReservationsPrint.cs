using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    internal static class MemberReservationsPrint
    {
        /// <summary>Print or export the reservation rows currently shown by the member's reservations grid.</summary>
        public static void Preview(Window aOwner, ConnectedUser aUser, string aTitle,
            IList<MemberReservationsRow> aRows)
        {
            var rows = aRows ?? new List<MemberReservationsRow>();
            // An empty list has no period; Min and Max would throw on an empty sequence.
            var period = rows.Count == 0 ? null
                : rows.Min(r => r.Start).ToString("d MMMM yyyy") + " – " + rows.Max(r => r.Start).ToString("d MMMM yyyy");

            var document = new ReservationPrintDocument
            {
                Title = aTitle ?? string.Empty,
                Subtitle = ReservationPrint.Join(T.Or("lblReservations", "Reservaties"), period),
                Columns = new List<ReservationPrintColumn>
                {
                    new ReservationPrintColumn { Header = T.Or("lblPrintDay", "Dag"), Weight = .20f },
                    new ReservationPrintColumn { Header = T.Or("lblPrintHours", "Uur"), Weight = .15f, Muted = true },
                    new ReservationPrintColumn { Header = T.Or("lblPrintActivity", "Activiteit"), Weight = .40f },
                    new ReservationPrintColumn { Header = T.Get("lblEmployee"), Weight = .25f, Muted = true }
                },
                MainColumn = 2
            };
            document.Stats.Add(Tuple.Create(rows.Count, T.Or("lblPrintReservations", "reservaties")));
            // The two stats count all rows and the rows marked present, cancelled rows included.
            document.Stats.Add(Tuple.Create(rows.Count(r => r.Present), T.Or("lblPrintCheckedIn", "aanwezig")));
            document.Sections.Add(new ReservationPrintSection
            {
                Card = false,
                Rows = rows.Select(r => new ReservationPrintRow
                {
                    Cells = new[]
                    {
                        r.Start.ToString("ddd dd-MM-yyyy"),
                        r.Stop.Date == r.Start.Date ? ReservationPrint.Hours(r.Start, r.Stop) : r.Start.ToString("HH:mm"),
                        r.Description ?? string.Empty,
                        r.Employee ?? string.Empty
                    },
                    Suffix = ReservationPrint.Join(
                        r.Quantity > 1 ? ClubUtilities.ResolvePlural(T.Get("lblPlaces"), r.Quantity) + " " + r.Quantity : null,
                        r.Cancelled ? T.Or("lblPrintCancelled", "geannuleerd") : null),
                    Present = r.Present
                }).ToList()
            });
            ReservationPrint.Preview(aOwner, aUser, document);
        }
    }
}
