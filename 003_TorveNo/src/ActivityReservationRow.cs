/*
 * Wraps one activity booking row as a bindable row for an editable grid. The constructor copies
 * the data row's columns into fields, turning database nulls into empty strings, 0 or null. Text
 * properties bound to editable cells parse input through TryInt or TryMoney. On bad input they
 * raise PropertyChanged so the cell shows the old value again; on a real change they report the
 * column's label key through Edited. The internal Set methods update values from code without
 * calling Edited. Status and payment labels are derived properties, refreshed together by
 * RaiseLabels.
 */
using System;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;

namespace TorveNo
{
    internal sealed class ActivityReservationRow : ObservableObject
    {
        /// <summary>
        /// True only while the constructor runs; Raise checks it so that no edit is reported during
        /// loading.
        /// </summary>
        readonly bool _loading;

        public ActivityReservationRow(ConnectedUser aUser, STMEMBERSETRow aRow)
        {
            _loading = true;
            Row = aRow;
            // The Reservation is built from the same data row; NeedsPayment later writes the
            // current paid amount into it to ask whether payment is still due.
            Reservation = new Reservation(aUser, aRow, null);
            Id = aRow.set_sequence_no;
            _memberId = aRow.member_id;
            // A null sale id becomes 0, which IsSale treats as a member booking and not a sale.
            SaleId = aRow.Issale_idNull() ? 0 : aRow.sale_id;
            _name = aRow.IsnameNull() ? string.Empty : aRow.name;
            _quantity = aRow.quantity;
            _present = aRow.present;
            _cancelled = aRow.cancelled;
            // Paid and amount stay null when their column is null, so an unset amount can be told
            // apart from 0.
            _paid = aRow.Isamount_chargedNull() ? new decimal?() : aRow.amount_charged;
            _amount = aRow.IsamountNull() ? new decimal?() : aRow.amount;
            // Reading ticket_printed may throw; in that case the ticket counts as not printed.
            try
            {
                TicketPrinted = aRow.ticket_printed;
            }
            catch
            {
                TicketPrinted = false;
            }
            BookedOn = aRow.Isbooked_onNull() ? new DateTime?() : aRow.booked_on;
            CancelledOn = aRow.Iscancelled_onNull() ? new DateTime?() : aRow.cancelled_on;
            BookingStatus = aRow.Isbooking_statusNull() ? string.Empty : aRow.booking_status;
            CreatedBy = aRow.Iscreated_byNull() ? string.Empty : aRow.created_by;
            Confirmation = aRow.IsconfirmationNull() ? new DateTime?() : aRow.confirmation;
            ReminderSent = aRow.Isreminder_sentNull() ? new DateTime?() : aRow.reminder_sent;
            _popupAnswer = aRow.Ispopup_answerNull() ? string.Empty : aRow.popup_answer;
            _note = aRow.IsnoteNull() ? string.Empty : aRow.note;
            OrderId = aRow.Isweb_order_idNull() ? new int?() : aRow.web_order_id;
            LogType = aRow.log_type;
            Refunded = aRow.IsrefundedNull() ? new DateTime?() : aRow.refunded;
            // Sale rows use icon code -1 instead of their log type.
            Icon = ActivityIcons.LogType(IsSale ? -1 : LogType);
            _loading = false;
        }

        /// <summary>
        /// Edited receives the row and the label key of the changed column; NotNumeric fires when
        /// typed text cannot be parsed.
        /// </summary>
        internal Action<ActivityReservationRow, string> Edited;
        internal Action NotNumeric;
        private Brush _subBack, _subFore;
        private int _memberId;
        private string _name;
        private int _quantity;
        private bool _present;
        private bool _cancelled;
        private decimal? _paid;
        private decimal? _amount;
        private string _popupAnswer;
        private string _note;
        private bool _showPayState;
        private string _subText = string.Empty;

        public STMEMBERSETRow Row { get; }
        public Reservation Reservation { get; }
        /// <summary>set_sequence_no.</summary>
        public int Id { get; }
        public int SaleId { get; }
        public bool IsSale => SaleId > 0;
        public int LogType { get; }
        public ImageSource Icon { get; }
        public bool TicketPrinted { get; set; }
        public DateTime? BookedOn { get; }
        public DateTime? CancelledOn { get; }
        public string BookingStatus { get; set; }
        public string CreatedBy { get; }
        public DateTime? Confirmation { get; }
        public DateTime? ReminderSent { get; }
        public int? OrderId { get; }
        public DateTime? Refunded { get; }
        public string OrderText => OrderId.HasValue ? OrderId.Value.ToString() : string.Empty;

        /// <summary>
        /// Cancelled takes precedence over Present: a cancelled row reports Cancelled even if it
        /// was marked present.
        /// </summary>
        public string StatusKind
        {
            get
            {
                if (Cancelled)
                {
                    return "Cancelled";
                }
                return Present ? "Present" : "Booked";
            }
        }
        public string StatusText
        {
            get
            {
                if (Cancelled)
                {
                    return T.Or("LBLCANCELLED", "Geannuleerd");
                }
                return Present ? "✓ " + T.Or("lblpresent", "Aanwezig") : T.Or("lblFpBooked", "Geboekt");
            }
        }

        /// <summary>
        /// Empty unless the pay state is shown and the row is not cancelled; otherwise Open when
        /// NeedsPayment is true, else Paid.
        /// </summary>
        public string PayKind => ShowPayState && !Cancelled
            ? (NeedsPayment ? "Open" : "Paid") : string.Empty;
        public string PayText
        {
            get
            {
                if (!ShowPayState || Cancelled)
                {
                    return string.Empty;
                }
                if (!NeedsPayment)
                {
                    return T.Or("LBLPAYED", "Betaald");
                }
                // The open amount is amount minus paid, with nulls counted as 0 and never below
                // zero: amount 25.00 and paid 10.00 give 15.00. When nothing remains, the label
                // has no figure.
                decimal lOpen = Math.Max(0m, (Amount ?? 0m) - (Paid ?? 0m));
                return T.Or("lblToPay", "Te betalen") + (lOpen > 0 ? " " + Money(lOpen) : string.Empty);
            }
        }

        /// <summary>
        /// Member rows show their id, or nothing when the id is 0 or less; sale rows show the lead
        /// prefix with the sale id.
        /// </summary>
        public string MemberIdSmall
        {
            get
            {
                if (!IsSale)
                {
                    return _memberId > 0 ? _memberId.ToString() : string.Empty;
                }
                return SaleId > 0 ? "lead " + SaleId : string.Empty;
            }
        }

        public string SubText
        {
            get
            {
                return _subText;
            }
            private set
            {
                Set(ref _subText, value ?? string.Empty);
            }
        }
        public Brush SubBack
        {
            get
            {
                return _subBack;
            }
            private set
            {
                Set(ref _subBack, value);
            }
        }
        public Brush SubFore
        {
            get
            {
                return _subFore;
            }
            private set
            {
                Set(ref _subFore, value);
            }
        }
        /// <summary>
        /// Each of the three setters raises its own change notification; none of them calls Edited.
        /// </summary>
        internal void SetSubStatus(string aText, Brush aBack, Brush aFore)
        {
            SubBack = aBack;
            SubFore = aFore;
            SubText = aText;
        }
        /// <summary>
        /// Refreshes every derived label; it is called after each change to Present, Cancelled, the
        /// paid amount or ShowPayState.
        /// </summary>
        void RaiseLabels()
        {
            OnPropertyChanged(nameof(StatusKind));
            OnPropertyChanged(nameof(StatusText));
            OnPropertyChanged(nameof(PayKind));
            OnPropertyChanged(nameof(PayText));
        }

        private void Raise(string aColumn)
        {
            if (!_loading)
            {
                Edited?.Invoke(this, aColumn);
            }
        }

        /// <summary>
        /// Blank input is valid and gives 0. Anything else must parse as an integer in the current
        /// culture; otherwise NotNumeric is raised and false is returned.
        /// </summary>
        private bool TryInt(string aText, out int aValue)
        {
            aValue = 0;
            string lText = (aText ?? string.Empty).Trim();
            if (lText.Length == 0)
            {
                return true;
            }
            if (int.TryParse(lText, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out aValue))
            {
                return true;
            }
            NotNumeric?.Invoke();
            return false;
        }

        /// <summary>
        /// Works like TryInt, except that blank input gives null, which clears the amount, and
        /// parsing goes through DecimalInput.
        /// </summary>
        private bool TryMoney(string aText, out decimal? aValue)
        {
            aValue = null;
            string lText = (aText ?? string.Empty).Trim();
            if (lText.Length == 0)
            {
                return true;
            }
            if (DecimalInput.TryParse(lText, out decimal lValue))
            {
                aValue = lValue;
                return true;
            }
            NotNumeric?.Invoke();
            return false;
        }

        public int MemberId => _memberId;
        /// <summary>
        /// Blank text sets the member id to 0. Sale rows ignore edits. Bad input raises the
        /// property again so the cell goes back to the old value.
        /// </summary>
        public string MemberIdText
        {
            get
            {
                return IsSale ? string.Empty : _memberId.ToString();
            }
            set
            {
                if (IsSale)
                {
                    return;
                }
                if (!TryInt(value, out int lVal))
                {
                    OnPropertyChanged(nameof(MemberIdText));
                    return;
                }
                if (lVal == _memberId)
                {
                    return;
                }
                _memberId = lVal;
                OnPropertyChanged(nameof(MemberIdText));
                Raise("lblmemberid");
            }
        }

        /// <summary>
        /// Only sale rows accept a lead id. A valid, positive and different number is stored in
        /// NewSaleId, while SaleId keeps the loaded value, so this getter still shows the loaded
        /// id. Zero, blank, negative or unchanged input is refused by refreshing the cell.
        /// </summary>
        public string LeadIdText
        {
            get
            {
                return !IsSale ? string.Empty : SaleId.ToString();
            }
            set
            {
                if (!IsSale)
                {
                    OnPropertyChanged(nameof(LeadIdText));
                    return;
                }
                if (!TryInt(value, out int lVal))
                {
                    OnPropertyChanged(nameof(LeadIdText));
                    return;
                }
                if (lVal == SaleId || lVal <= 0)
                {
                    OnPropertyChanged(nameof(LeadIdText));
                    return;
                }
                NewSaleId = lVal;
                Raise("lblLeadId");
                OnPropertyChanged(nameof(LeadIdText));
            }
        }

        public int NewSaleId { get; private set; }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (Set(ref _name, value ?? string.Empty))
                {
                    Raise("lblName");
                }
            }
        }
        public int Quantity => _quantity;
        /// <summary>
        /// Any integer is accepted, including 0 from blank input; an unchanged value reports
        /// nothing.
        /// </summary>
        public string QuantityText
        {
            get
            {
                return _quantity.ToString();
            }
            set
            {
                if (!TryInt(value, out int lVal))
                {
                    OnPropertyChanged(nameof(QuantityText));
                    return;
                }
                if (lVal == _quantity)
                {
                    return;
                }
                _quantity = lVal;
                OnPropertyChanged(nameof(QuantityText));
                Raise("lblQuantity");
            }
        }

        public bool Present
        {
            get
            {
                return _present;
            }
            set
            {
                if (Set(ref _present, value))
                {
                    RaiseLabels();
                    Raise("lblpresent");
                }
            }
        }

        public bool Cancelled
        {
            get
            {
                return _cancelled;
            }
            set
            {
                // Cancelling also greys the row and refreshes the status and pay labels.
                if (Set(ref _cancelled, value))
                {
                    OnPropertyChanged(nameof(IsGreyed));
                    RaiseLabels();
                    Raise("lblCancelled");
                }
            }
        }
        public decimal? Paid
        {
            get
            {
                return _paid;
            }
        }
        /// <summary>
        /// Shown with two decimals in N2 format; blank input clears the paid amount. A change
        /// refreshes NeedsPayment and the labels before reporting the edit.
        /// </summary>
        public string PaidText
        {
            get
            {
                return _paid.HasValue ? _paid.Value.ToString("N2") : string.Empty;
            }
            set
            {
                if (!TryMoney(value, out decimal? lVal))
                {
                    OnPropertyChanged(nameof(PaidText));
                    return;
                }
                // Nullable comparison: null equals only null, so clearing a value that was set
                // counts as a change.
                if (lVal == _paid)
                {
                    return;
                }
                _paid = lVal;
                OnPropertyChanged(nameof(PaidText));
                OnPropertyChanged(nameof(NeedsPayment));
                RaiseLabels();
                Raise("LBLPAYED");
            }
        }
        /// <summary>
        /// The Set methods below apply values from code: they notify the bindings but never call
        /// Edited.
        /// </summary>
        internal void SetPaid(decimal? aValue)
        {
            _paid = aValue;
            OnPropertyChanged(nameof(PaidText));
            OnPropertyChanged(nameof(NeedsPayment));
            RaiseLabels();
        }
        internal void SetPresent(bool aValue)
        {
            _present = aValue;
            OnPropertyChanged(nameof(Present));
            RaiseLabels();
        }
        internal void SetCancelled(bool aValue)
        {
            _cancelled = aValue;
            OnPropertyChanged(nameof(Cancelled));
            OnPropertyChanged(nameof(IsGreyed));
            RaiseLabels();
        }
        internal void SetName(string aValue)
        {
            _name = aValue ?? string.Empty;
            OnPropertyChanged(nameof(Name));
        }
        internal void SetMemberId(int aValue)
        {
            _memberId = aValue;
            OnPropertyChanged(nameof(MemberIdText));
            OnPropertyChanged(nameof(MemberIdSmall));
        }
        public decimal? Amount
        {
            get
            {
                return _amount;
            }
        }
        public string AmountText
        {
            get
            {
                return _amount.HasValue ? _amount.Value.ToString("N2") : string.Empty;
            }
            set
            {
                if (!TryMoney(value, out decimal? lVal))
                {
                    OnPropertyChanged(nameof(AmountText));
                    return;
                }
                if (lVal == _amount)
                {
                    return;
                }
                _amount = lVal;
                OnPropertyChanged(nameof(AmountText));
                Raise("lblamount2");
            }
        }
        /// <summary>
        /// Updates the amount from code without reporting an edit.
        /// </summary>
        internal void SetAmount(decimal? aValue)
        {
            _amount = aValue;
            OnPropertyChanged(nameof(AmountText));
        }
        public string PopupAnswer
        {
            get
            {
                return _popupAnswer;
            }
            set
            {
                if (Set(ref _popupAnswer, value ?? string.Empty))
                {
                    Raise("lblOptions");
                }
            }
        }
        public string Note
        {
            get
            {
                return _note;
            }
            set
            {
                if (Set(ref _note, value ?? string.Empty))
                {
                    Raise("lblnote");
                }
            }
        }
        public bool IsGreyed => _cancelled;
        public bool ShowPayState
        {
            get
            {
                return _showPayState;
            }
            set
            {
                if (Set(ref _showPayState, value))
                {
                    OnPropertyChanged(nameof(NeedsPayment));
                    RaiseLabels();
                }
            }
        }
        /// <summary>
        /// False when the pay state is hidden, the row is cancelled or no paid amount is set.
        /// Otherwise it copies the paid amount into Reservation.AmountCharged and returns
        /// NeedsToBePaid, so reading this property changes the Reservation. Any exception gives
        /// false.
        /// </summary>
        public bool NeedsPayment
        {
            get
            {
                if (!ShowPayState || _cancelled || !_paid.HasValue)
                {
                    return false;
                }
                try
                {
                    Reservation.AmountCharged = _paid;
                    return Reservation.NeedsToBePaid;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Formats the open amount in PayText; it defaults to two decimals and, being a static
        /// field, can be replaced for all rows at once.
        /// </summary>
        internal static Func<decimal, string> Money = aValue => aValue.ToString("N2");
        } // class ActivityReservationRow
} // namespace TorveNo
