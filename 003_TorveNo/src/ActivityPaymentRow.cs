/*
 * Wraps a MemberPayment for one editable row. The pay method and description are copied into local
 * fields, an edit sets Dirty only when the value really changes and the payment is not invoiced,
 * and Save writes the fields back and calls Update.
 */
using System;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    // Weergave-wrapper rond MemberPayment voor een rij in ActivityEditWindow.
    internal sealed class ActivityPaymentRow : ObservableObject
    {
        private int _payMethodId;
        private string _description;

        public ActivityPaymentRow(MemberPayment aPayment)
        {
            Payment = aPayment;
            _payMethodId = aPayment.PayMethodId;
            // A null description is shown and stored as an empty string, so the comparison in Set
            // never sees null.
            _description = aPayment.Description ?? string.Empty;
        }

        public MemberPayment Payment { get; }

        public int MemberId => Payment.MemberId;
        public int? OrderId => Payment.OrderId;
        public decimal Amount => Payment.TotalAmount;
        public DateTime CreatedOn => Payment.CreatedOn;

        /// Zodra een betaling aan een factuur gekoppeld is, is zij onaantastbaar: betaalmethode en
        /// omschrijving blijven dan staan.
        public bool IsReadOnly => Payment.IsInvoiced;

        public bool Dirty { get; private set; }

        public int PayMethodId
        {
            get => _payMethodId;
            // Dirty becomes true only when Set reports a change, so setting the same pay method
            // again leaves the row clean.
            set { if (!IsReadOnly && Set(ref _payMethodId, value)) Dirty = true; }
        }

        public string Description
        {
            get => _description;
            // A null value is turned into an empty string before the comparison, so null and ""
            // count as the same value.
            set { if (!IsReadOnly && Set(ref _description, value ?? string.Empty)) Dirty = true; }
        }

        internal void Save()
        {
            // Clean or invoiced rows are skipped, so Save can be called on every row without extra
            // writes.
            if (!Dirty || IsReadOnly) return;
            Payment.PayMethodId = _payMethodId;
            Payment.Description = _description;
            Payment.Update();
            // Dirty is cleared only after Update returns, so a row whose Update throws stays dirty
            // and is written again on the next Save.
            Dirty = false;
        }
    }
}
