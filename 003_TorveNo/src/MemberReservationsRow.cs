/*
 * Builds the display rows for a member's reservations tab from STMEMBERSET data rows. The static
 * From method copies nullable columns into plain fields and resolves room, employee and calendar
 * names through a Lookups instance. It also decides whether the row still has to be paid, and any
 * failed lookup leaves an empty string or false instead of throwing. Lookups loads three
 * id-to-name dictionaries once in its constructor, logging and skipping any source that fails, so
 * it must exist before From is called and can serve many rows. The read-only text properties then
 * format those fields for display.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    /// <summary>
    /// Eén reservatie of gevolgde activiteit van het lid, op het tabblad Reservaties.
    /// </summary>
    public class MemberReservationsRow
    {
        public int Id { get; set; }
        public int CalId { get; set; }
        public int LogType { get; set; }
        public ImageSource Icon { get; set; }
        public bool Present { get; set; }
        public bool Cancelled { get; set; }
        public string Description { get; set; }
        public int Quantity { get; set; }
        /// <summary>Aangerekend bedrag, null indien niet aangerekend.</summary>
        public decimal? AmountCharged { get; set; }
        public string Room { get; set; }
        public string Employee { get; set; }
        public DateTime Start { get; set; }
        public DateTime Stop { get; set; }
        public DateTime? BookedOn { get; set; }
        public string Calendar { get; set; }
        public string BookingStatus { get; set; }
        /// <summary>
        /// Niet-geannuleerde, aangerekende reservatie die nog betaald moet worden.
        /// </summary>
        public bool NeedsToBePaid { get; set; }

        // ---- weergave ---

        public string StartText { get { return ShortDate(Start, "ddd ") + Start.ToString(" HH:mm"); } }
        public string StopText
        {
            // Only the time is shown when stop falls on the same calendar day as start, so 10:00
            // to 11:30 gives "11:30". A stop after midnight also gets its date, as "dd/MM HH:mm".
            get { return Stop.Date == Start.Date ? Stop.ToString("HH:mm") : ShortDate(Stop, "") + Stop.ToString(" HH:mm"); }
        }
        /// <summary>
        /// A missing booking moment shows as "-" instead of a date.
        /// </summary>
        public string BookedOnText { get { return BookedOn == null ? "-" : ShortDate(BookedOn.Value, "") + BookedOn.Value.ToString(" HH:mm"); } }
        public string EmployeeText
        {
            get { return string.IsNullOrWhiteSpace(Employee) ? "-" : Employee; }
        }
        /// <summary>
        /// True in exactly the cases where EmployeeText falls back to "-": null, empty or
        /// whitespace.
        /// </summary>
        public bool NoEmployee { get { return string.IsNullOrWhiteSpace(Employee); } }
        public string CalendarTip
        {
            // Returns null rather than an empty label when no calendar name was resolved.
            get { return string.IsNullOrWhiteSpace(Calendar) ? null : T.Or("BTNCALENDAR", "Kalender") + ": " + Calendar; }
        }
        /// <summary>Stijl-sleutel voor de status-badge: Booked / Present / Cancelled.</summary>
        public string StatusKind
        {
            get
            {
                // Cancelled is checked first, so a cancelled row that is also marked present still
                // reports "Cancelled".
                if (Cancelled)
                    return "Cancelled";
                return Present ? "Present" : "Booked";
            }
        }
        public string StatusText
        {
            get
            {
                if (Cancelled)
                    return T.Or("lblCancelled", "Geannuleerd");
                return Present ? T.Or("LBLPRESENT", "Aanwezig") : T.Or("lblStatusBooked", "Geboekt");
            }
        }
        public string StatusTip
        {
            // A whitespace-only status becomes null, the same as a missing one.
            get { return string.IsNullOrWhiteSpace(BookingStatus) ? null : BookingStatus; }
        }
        public bool NoAmount { get { return AmountCharged == null; } }
        /// <summary>
        /// N2 formats with the current culture and two decimals; an uncharged row shows "-".
        /// </summary>
        public string PaidText { get { return AmountCharged == null ? "-" : AmountCharged.Value.ToString("N2"); } }

        private static string ShortDate(DateTime aDate, string aDayFormat)
        {
            // The year is left out for dates in the current year. With aDayFormat "ddd " a date
            // this year gives the day abbreviation plus "dd/MM", while a date from another year
            // gets "dd/MM/yyyy". Day names follow the current culture.
            return aDate.ToString(aDate.Year == DateTime.Today.Year ? aDayFormat + "dd/MM" : aDayFormat + "dd/MM/yyyy", CultureInfo.CurrentCulture);
        }

        internal static MemberReservationsRow From(ConnectedUser aUser, DLMember.STMEMBERSETRow r, Lookups aLookups)
        {
            MemberReservationsRow myResult = new MemberReservationsRow
            {
                Id = r.set_sequence_no,
                CalId = r.cal_id,
                LogType = r.log_type,
                Present = r.present,
                Cancelled = r.cancelled,
                Description = r.Iscal_descriptionNull() ? string.Empty : r.cal_description,
                Quantity = r.quantity,
                AmountCharged = r.Isamount_chargedNull() ? (decimal?)null : r.amount_charged,
                Start = r.start_date,
                Stop = r.stop_date,
                BookedOn = r.Isbooked_onNull() ? (DateTime?)null : r.booked_on,
                BookingStatus = r.Isbooking_statusNull() ? string.Empty : r.booking_status
            };
            // Log type 9 borrows the icon of log type 5; every other type uses its own.
            myResult.Icon = ActivityIcons.LogType(myResult.LogType == 9 ? 5 : myResult.LogType);
            try
            {
                // Name already returns an empty string for unknown ids, so this catch only covers
                // exceptions raised while reading the row's column.
                myResult.Room = Lookups.Name(aLookups.Rooms, r.room_id);
            }
            catch
            {
                myResult.Room = string.Empty;
            }
            try
            {
                // A null employee id gives an empty string, which EmployeeText then shows as "-".
                myResult.Employee = r.Iscal_emp_idNull() ? string.Empty : Lookups.Name(aLookups.Employees, r.cal_emp_id);
            }
            catch
            {
                myResult.Employee = string.Empty;
            }
            try
            {
                myResult.Calendar = Lookups.Name(aLookups.Calendars, r.cal_group_id);
            }
            catch
            {
                myResult.Calendar = string.Empty;
            }
            try
            {
                // Because of short-circuiting, a Reservation is only constructed for non-cancelled
                // rows with a charged amount. Any exception from it counts as nothing to pay.
                myResult.NeedsToBePaid = !myResult.Cancelled
                    && myResult.AmountCharged != null
                    && new Reservation(aUser, r, null).NeedsToBePaid;
            }
            catch
            {
                myResult.NeedsToBePaid = false;
            }
            return myResult;
        }

        /// <summary>
        /// Naam-caches voor zalen, personeel en kalenders; een fout bij het laden
        /// laat de rij zelf nooit mislukken.</summary>
        internal sealed class Lookups
        {
            /// <summary>
            /// Maps ids to display names; Fill keeps the first name seen for each id.
            /// </summary>
            public readonly Dictionary<int, string> Rooms = new Dictionary<int, string>();
            public readonly Dictionary<int, string> Employees = new Dictionary<int, string>();
            public readonly Dictionary<int, string> Calendars = new Dictionary<int, string>();

            /// <summary>
            /// Each source is loaded in its own try, so a failure leaves only that dictionary empty
            /// while the others still load. Names from the failed source then resolve to empty
            /// strings.
            /// </summary>
            public Lookups(ConnectedUser aUser)
            {
                try
                {
                    Fill(Rooms, aUser.Rooms.GetData(false), "room_id", "room_name");
                }
                catch (Exception myE)
                {
                    DebugLog.Warn("reservaties lid: zalen: " + myE.Message, "Members");
                }
                try
                {
                    Fill(Employees, aUser.Employees.GetData(true), "emp_id", "fullname");
                }
                catch (Exception myE)
                {
                    DebugLog.Warn("reservaties lid: personeel: " + myE.Message, "Members");
                }
                try
                {
                    Fill(Calendars, aUser.CalendarGroups.GetData(true), "cal_group_id", "cal_group_description");
                }
                catch (Exception myE)
                {
                    DebugLog.Warn("reservaties lid: kalenders: " + myE.Message, "Members");
                }
            }

            private static void Fill(Dictionary<int, string> aMap, System.Data.DataTable aTable, string aId, string aName)
            {
                // A null table or one lacking either column leaves the map untouched.
                if (aTable == null || !aTable.Columns.Contains(aId) || !aTable.Columns.Contains(aName))
                    return;
                foreach (System.Data.DataRow myRow in aTable.Rows)
                {
                    // Deleted rows are skipped because their current values cannot be read, and
                    // rows without an id are skipped too.
                    if (myRow.RowState == System.Data.DataRowState.Deleted || myRow[aId] == DBNull.Value)
                        continue;
                    int myId = Convert.ToInt32(myRow[aId]);
                    // For a duplicate id the first name is kept; a null name is stored as an empty
                    // string.
                    if (!aMap.ContainsKey(myId))
                        aMap[myId] = myRow[aName] == DBNull.Value ? string.Empty : Convert.ToString(myRow[aName]);
                }
            }

            public static string Name(Dictionary<int, string> aMap, int aId)
            {
                string myResult;
                // An unknown id returns an empty string instead of throwing.
                return aMap.TryGetValue(aId, out myResult) ? myResult : string.Empty;
            }
        }
    }
}
