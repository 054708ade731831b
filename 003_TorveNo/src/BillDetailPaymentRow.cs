using System;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Een regel met een betaling op de rekening, in het geheugen tot ze wordt opgeslagen.
    /// </summary>
    public sealed class BillDetailPaymentRow : ObservableObject
    {
        private int _payId;
        private decimal _amount;
        private DateTime _bookDate;
        private string _note;

        /// <summary>Vertaler betaalwijze-id → omschrijving.</summary>
        internal Func<int, string> PayName;
        /// <summary>Geldweergave mét valuta en decimalen van de club.</summary>
        internal Func<decimal, string> Money;

        /// <summary>De bestaande bill-betaling; <c>null</c> bij een nieuwe regel.</summary>
        public BillItem Item { get; }
        /// <summary>
        /// A row without a BillItem has not been saved yet.
        /// </summary>
        public bool IsNew => Item == null;
        public bool IsDirty { get; private set; }

        /// <summary>Wie de betaling aangemaakt heeft.</summary>
        public string CreatedBy { get; }

        /// <summary>Meldt dat deze regel wijzigde.</summary>
        public event Action Changed;

        /// <summary>Een bestaande bill-betaling (<see cref="BillItem"/>).</summary>
        public BillDetailPaymentRow(BillItem aItem)
        {
            Item = aItem;
            _payId = aItem.PayMethodId;
            _amount = aItem.Amount;
            _bookDate = aItem.BookDate;
            _note = aItem.Note ?? string.Empty;
            CreatedBy = aItem.CreatedBy ?? string.Empty;
        }

        /// <summary>Een nieuwe regel.</summary>
        public BillDetailPaymentRow(int aPayId, decimal aAmount, DateTime aBookDate, string aCreatedBy)
        {
            _payId = aPayId;
            _amount = aAmount;
            _bookDate = aBookDate;
            _note = string.Empty;
            CreatedBy = aCreatedBy ?? string.Empty;
            // A new row starts dirty, so it gets saved even when it is never edited.
            IsDirty = true;
        }

        /// <summary>De betaalwijze.</summary>
        public int PayId
        {
            get => _payId;
            set { if (Set(ref _payId, value)) Edited(); }
        }

        /// <summary>Het bedrag.</summary>
        public decimal Amount
        {
            get => _amount;
            set { if (Set(ref _amount, value)) Edited(); }
        }

        /// <summary>De boekdatum.</summary>
        public DateTime BookDate
        {
            get => _bookDate;
            // Only the date part is stored; a change of time alone doesn't count as an edit.
            set { if (Set(ref _bookDate, value.Date)) Edited(); }
        }

        public string Note
        {
            get => _note;
            // Null is stored as an empty string, so null and "" compare equal and do not mark the
            // row dirty.
            set { if (Set(ref _note, value ?? string.Empty)) Edited(); }
        }

        /// <summary>
        /// The converters are optional; without them the raw id and a two-decimal amount are shown.
        /// </summary>
        public string PayText => PayName?.Invoke(_payId) ?? _payId.ToString();
        public string AmountText => Money?.Invoke(_amount) ?? _amount.ToString("N2");

        private void Edited()
        {
            // Raised only when Set reports a real change; the text properties are recomputed from
            // the fields, so they are notified by hand.
            IsDirty = true;
            OnPropertyChanged(nameof(PayText));
            OnPropertyChanged(nameof(AmountText));
            Changed?.Invoke();
        }
    }
}
