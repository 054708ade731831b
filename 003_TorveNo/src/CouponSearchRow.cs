/*
 * Holds one coupon row for the search grid. Identity fields are plain properties. Changes to the
 * editable amounts, dates and texts set Changed, and Done is worked out from Remainder and
 * ExpiryDate.
 */
using System;

namespace TorveNo
{
    public class CouponSearchRow : ObservableObject, IEditedRow
    {
        private Decimal _amount, _remainder;
        private DateTime? _expiryDate; 
        private String _note, _personalMsg;
        private Boolean _changed;

        public Int32 Id { get; set; }
        public String Key { get; set; }
        public Int32? MemberId { get; set; }
        public String MemberName { get; set; }
        public DateTime? CreatedOn { get; set; }
        public String CreatedBy { get; set; }
        public Int32? BillId { get; set; }
        public Int32? OrderId { get; set; }

        public Decimal Amount { get => this._amount; set { if (this.Set(ref this._amount, value)) this.Changed = true; } }
        /// <summary>
        /// Done reads the remainder, so its change notice is raised here as well.
        /// </summary>
        public Decimal Remainder { get => this._remainder; set { if (this.Set(ref this._remainder, value)) { this.Changed = true; this.OnPropertyChanged(nameof(this.Done)); } } }
        public DateTime? ExpiryDate 
        { get => this._expiryDate; set { if (this.Set(ref this._expiryDate, value)) { this.Changed = true; this.OnPropertyChanged(nameof(this.Done)); } } }
        /// <summary>
        /// Null is stored as an empty string, so setting null over an empty note counts as no
        /// change.
        /// </summary>
        public String Note { get => this._note; set { if (this.Set(ref this._note, value ?? "")) this.Changed = true; } }
        public String PersonalMsg { get => this._personalMsg; set { if (this.Set(ref this._personalMsg, value ?? "")) this.Changed = true; } }
        public Boolean Changed { get => this._changed; set => this.Set(ref this._changed, value); }
        /// <summary>
        /// Done when nothing remains or the expiry date is before today. Remainder 5 expiring
        /// yesterday is done; remainder 5 expiring today is not.
        /// </summary>
        public Boolean Done => (this._remainder <= 0) || (this._expiryDate.HasValue && this._expiryDate.Value.Date < DateTime.Today);
    }
}
