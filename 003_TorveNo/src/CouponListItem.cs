/*
 * Wraps one coupon data row as a grid item that turns its raw columns into display text, a
 * remaining-balance bar and a status. Every value is recomputed from the row on each read. A
 * deleted or detached row yields empty or zero values instead of being read. The money formatter
 * and the comparison date come from the caller. Refresh tells bound views to reread everything
 * after the row changes.
 */
using System;
using System.Data;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace TorveNo
{
    /// <summary>
    /// Grid rij voor het couponbeheer.
    /// De toestand (Geldig / Verlopen / Opgebruikt) spreekt voor zich.
    /// </summary>
    public sealed class CouponListItem : ObservableObject
    {
        private readonly Func<decimal, string> _money;
        private readonly DateTime _today;

        public CouponListItem(STCOUPONRow aRow, Func<decimal, string> aMoney, DateTime aToday)
        {
            Row = aRow;
            _money = aMoney;
            _today = aToday;
        }

        public STCOUPONRow Row { get; }

        /// <summary>
        /// Every accessor checks this first, so a removed row shows blanks, zeros and Valid instead
        /// of reading its columns.
        /// </summary>
        private bool Live => Row.RowState != DataRowState.Deleted && Row.RowState != DataRowState.Detached;
        private decimal Amount => Live && !Row.IsNull("amount") ? Row.amount : 0m;
        private decimal Rest => Live && !Row.IsNull("remainder") ? Row.remainder : 0m;

        public string Code => Live && !Row.Ischeck_keyNull() ? Row.check_key : "";

        public bool HasCustomer => Live && !Row.Ismember_idNull() && Row.member_id > 0;
        /// <summary>
        /// A customer with a blank name is shown as the member label plus the id, for example "Lid
        /// 42".
        /// </summary>
        public string CustomerText => !HasCustomer
            ? T.Or("lblNoCustomer", "(geen klant)")
            : (Row.Ismember_nameNull() || string.IsNullOrWhiteSpace(Row.member_name)
                ? T.Or("lblmember", "Lid") + " " + Row.member_id
                : Row.member_name.Trim());

        public bool HasAmount => Amount > 0m;
        /// <summary>Resterend / oorspronkelijk, in geldformaat (vb. "18,40 / 30,00").</summary>
        public string RestOfAmountText => _money(Rest) + " / " + _money(Amount);
        /// <summary>Breedte van de balk (fractie van 280px).</summary>
        public double RestBarWidth => Amount > 0m ? 280 * (double)Math.Max(0m, Math.Min(1m, Rest / Amount)) : 0;

        public CouponStatus Status
        {
            get
            {
                if (!Live) return CouponStatus.Valid;
                // Spending is checked before expiry, so a spent and expired coupon shows UsedUp. A
                // coupon with no positive amount never counts as used up.
                if (Amount > 0m && Rest <= 0m) return CouponStatus.UsedUp;
                // Only the date part is compared, so a coupon expiring on _today itself is still
                // Valid.
                if (!Row.IsNull("expiry_date") && Row.expiry_date.Date < _today) return CouponStatus.Expired;
                return CouponStatus.Valid;
            }
        }

        public string StatusText => Status switch
        {
            CouponStatus.Expired => T.Or("lblExpiredCoupon", "Verlopen"),
            CouponStatus.UsedUp => T.Or("lblUsedUp", "Opgebruikt"),
            _ => T.Or("lblValid", "Geldig"),
        };

        public void Refresh()
        {
            // Row itself is not announced; only the derived properties are.
            foreach (var p in new[] { nameof(Code), nameof(HasCustomer), nameof(CustomerText), nameof(HasAmount),
                nameof(RestOfAmountText), nameof(RestBarWidth), nameof(Status), nameof(StatusText) })
                OnPropertyChanged(p);
        }
    }
}
