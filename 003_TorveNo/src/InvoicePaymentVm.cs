/*
 * Wraps one payment row so list edits write straight into it, and the row is the only place state
 * is kept. Each setter returns early when the value is unchanged; otherwise it stores the value in
 * the row, raises a property-change notification and then fires Changed.
 */
using Drabezo.TorveNo.DataLayer;
using System;

namespace TorveNo
{
    // Payment-list VM wrapping one payment row.
    public class InvoicePaymentVm : ObservableObject
    {
        public event Action Changed;

        public DLPos.STINVOICEPAYMENTRow Row { get; }

        public InvoicePaymentVm(DLPos.STINVOICEPAYMENTRow aRow) { Row = aRow; }

        public decimal Amount
        {
            get { return Row.amount; }
            set
            {
                if (Row.amount == value) return;
                Row.amount = value;
                OnPropertyChanged(nameof(Amount));
                Changed?.Invoke();
            }
        }

        public int PayId
        {
            get { return Row.pay_id; }
            set
            {
                if (Row.pay_id == value) return;
                Row.pay_id = value;
                OnPropertyChanged(nameof(PayId));
                Changed?.Invoke();
            }
        }

        /// <summary>Free text.</summary>
        public string Note
        {
            // Reads the column by name with as string, so a null note (DBNull) comes back as empty
            // text.
            get { return Row["note"] as string ?? string.Empty; }
            set
            {
                // Compares through the getter, so setting null on an empty note counts as no
                // change.
                if (Note == (value ?? string.Empty)) return;
                Row.note = value ?? string.Empty;
                OnPropertyChanged(nameof(Note));
                Changed?.Invoke();
            }
        }

        public DateTime CreatedOn { get { return Row.created_on; } }

        // Date part of the creation moment; changing it keeps the time of day.
        public DateTime? CreatedDate
        {
            get { return Row.created_on.Date; }
            set
            {
                // A null date is ignored and leaves the stored moment as it is.
                if (value == null || value.Value.Date == Row.created_on.Date) return;
                // Example: 09:30 on the 3rd set to the 5th becomes 09:30 on the 5th.
                Row.created_on = value.Value.Date + Row.created_on.TimeOfDay;
                OnPropertyChanged(nameof(CreatedDate));
                OnPropertyChanged(nameof(CreatedOn));
                Changed?.Invoke();
            }
        }

        public string CreatedBy { get { return Row.Iscreated_byNull() ? string.Empty : Row.created_by; } }
    }
}
