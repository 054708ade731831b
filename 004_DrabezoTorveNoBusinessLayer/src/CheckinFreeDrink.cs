using System;
using System.Globalization;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The member's complimentary drink at check-in: the configured item, with the quantity
    /// taken from the member's booking of that day.
    ///
    /// Configuration (club parameters): the item id, plus an optional date/time: only a
    /// booking made on or before that date/time grants the drink. Empty or unparsable = always.
    /// Without an item id the whole feature is off.
    /// </summary>
    public sealed class CheckinFreeDrink
    {
        public const string ParameterItemId = "checkin_free_drink_item_id";
        public const string ParameterBookedBefore = "checkin_free_drink_booked_before";

        private CheckinFreeDrink() { }

        public PosItem Item { get; private set; }

        /// <summary>Units granted by the booking.</summary>
        public int Quantity { get; private set; }

        /// <summary>The booking that grants the drink.</summary>
        public Reservation Reservation { get; private set; }

        /// <summary>Units of this item the member already has on the POS main tab.</summary>
        public int AlreadyOnTab { get; private set; }

        /// <summary>Units the member still claims now (granted minus already placed).</summary>
        public int Remaining => Math.Max(0, Quantity - AlreadyOnTab);

        /// <summary>
        /// The member's complimentary drink for <paramref name="aDate"/> (defaults to today), or
        /// null when the feature is off, the member has no booking for that day, or
        /// it was booked after the configured cutoff.
        /// </summary>
        public static CheckinFreeDrink For(ConnectedUser aConnectedUser, int aMemberId, DateTime aDate = default(DateTime))
        {
            if (aConnectedUser == null || aMemberId <= 0)
            {
                return null;
            }
            // The default date stands for "not given" and means today.
            if (aDate == default(DateTime))
            {
                aDate = DateTime.Today;
            }

            // Any error while reading configuration or bookings yields no drink rather than
            // failing check-in.
            try
            {
                int lItemId;
                // A missing, non-numeric, zero or negative item id turns the feature off.
                if (!Int32.TryParse(aConnectedUser.GetParameterValue(ParameterItemId, 0), out lItemId) || lItemId <= 0)
                {
                    return null;
                }

                PosItem lItem = aConnectedUser.PosItems?.FindById(lItemId);
                if (lItem == null)
                {
                    return null;
                }

                // Cutoff: only bookings made on or before this time grant the drink.
                DateTime lBookedBefore = DateTime.MaxValue;
                string lCutoff = aConnectedUser.GetParameterValue(ParameterBookedBefore, 0);
                // An empty cutoff keeps MaxValue; an unparsable one is reset to MaxValue because
                // TryParse overwrites it with MinValue on failure.
                if (!String.IsNullOrWhiteSpace(lCutoff)
                    && !DateTime.TryParse(lCutoff, CultureInfo.InvariantCulture, DateTimeStyles.None, out lBookedBefore))
                {
                    lBookedBefore = DateTime.MaxValue;
                }

                // The member's bookings of that day, the largest quantity first.
                MemberReservations lReservations = new MemberReservations(aConnectedUser, aMemberId, aDate);
                // Only live bookings starting on that day with a known log type count; the
                // comparison with BookedOn is inclusive.
                Reservation lBooking = lReservations.Items
                    .Where(r => r != null && !r.Cancelled && r.StartTime.Date == aDate.Date
                        && r.LogType != LogType.Undefined && r.BookedOn <= lBookedBefore)
                    .OrderByDescending(r => r.Quantity)
                    .FirstOrDefault();
                // A booking with no units grants nothing.
                if (lBooking == null || lBooking.Quantity <= 0)
                {
                    return null;
                }

                return new CheckinFreeDrink
                {
                    Item = lItem,
                    Quantity = lBooking.Quantity,
                    Reservation = lBooking,
                    AlreadyOnTab = CountOnTab(aConnectedUser, aMemberId, lItemId)
                };
            }
            catch
            {
                return null;
            }
        }

        // Units of the item the member already has on the main tab (table 1)
        private static int CountOnTab(ConnectedUser aConnectedUser, int aMemberId, int aItemId)
        {
            try
            {
                // Falls back to loading table 1 directly when it is not in the cached table list.
                PosTable lMainTab = aConnectedUser.PosTables?.FindById(1) ?? new PosTable(aConnectedUser, 1);
                lMainTab.RefreshItems();

                // Only lines without an employee id belong to the member; a line with quantity 0
                // or less still counts as one unit, e.g. quantities 0 and 2 give 3.
                return lMainTab.GetLines()
                    .Where(l => l.EmpId == null && l.MemberId == aMemberId && l.ItemId == aItemId)
                    .Sum(l => Math.Max(1, l.Quantity));
            }
            catch
            {
                // A tab that cannot be read counts as empty, so the full quantity stays claimable.
                return 0;
            }
        }
    }
}
