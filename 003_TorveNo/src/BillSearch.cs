/*
 * Holds the data for one POS bill and the payment lines shown when the bill is expanded. Only
 * Revenue and Reason mark the bill as edited. The loading and payment-list setters keep the
 * NoPayments flag in step for the detail view.
 */
using Drabezo.TorveNo.BusinessLayer;
using System.Collections.Generic;

namespace TorveNo
{
    /// <summary>One POS bill (member_bill) with expandable payments.</summary>
    public class BillSearchRow : ObservableObject, IEditedRow
    {
        public int Id { get; set; }
        public int? MemberId { get; set; }
        public string FullName { get; set; }
        public decimal Amount { get; set; }
        public System.DateTime? CreatedOn { get; set; }
        public System.DateTime? BookDate { get; set; }
        public string CreatedBy { get; set; }
        public string PosPoint { get; set; }
        /// <summary>
        /// Starts as an empty list, so a bill with no payment names shows nothing rather than null.
        /// </summary>
        public System.Collections.Generic.List<string> PayNames { get; set; } = new System.Collections.Generic.List<string>();
        public int? InvoiceId { get; set; }

        private bool _revenue;
        /// <summary>
        /// Only a real change sets Changed, so the flag tracks edits to Revenue and Reason alone.
        /// </summary>
        public bool Revenue { get => _revenue; set { if (Set(ref _revenue, value)) Changed = true; } }
        private string _reason;
        /// <summary>
        /// A null reason is stored as an empty string.
        /// </summary>
        public string Reason { get => _reason; set { if (Set(ref _reason, value ?? "")) Changed = true; } }
        private bool _changed;
        public bool Changed { get => _changed; set => Set(ref _changed, value); }

        public int PosPointId { get; set; }

        private bool _healthCheck;
        /// <summary>
        /// HealthCheck and PosDifference use plain Set, so changing them never marks the bill as
        /// edited.
        /// </summary>
        public bool HealthCheck { get => _healthCheck; set => Set(ref _healthCheck, value); }

        private decimal? _posDifference;
        public decimal? PosDifference { get => _posDifference; set => Set(ref _posDifference, value); }

        private bool _isExpanded;
        public bool IsExpanded { get => _isExpanded; set => Set(ref _isExpanded, value); }

        private bool _paymentsLoading;
        /// <summary>
        /// NoPayments depends on the loading state, so it is re-raised whenever loading starts or
        /// ends.
        /// </summary>
        public bool PaymentsLoading { get => _paymentsLoading; set { if (Set(ref _paymentsLoading, value)) OnPropertyChanged(nameof(NoPayments)); } }

        private List<BillPaymentLine> _payments;
        /// <summary>
        /// A null list means payments were never loaded, which keeps NoPayments false, while an
        /// empty list after loading makes it true.
        /// </summary>
        public List<BillPaymentLine> Payments { get => _payments; set { if (Set(ref _payments, value)) OnPropertyChanged(nameof(NoPayments)); } }

        /// <summary>Finished, empty list → "no payments available" in the expanded detail.</summary>
        public bool NoPayments => !_paymentsLoading && _payments != null && _payments.Count == 0;
    }

    /// <summary>Payment line shown in the expanded bill.</summary>
    public class BillPaymentLine
    {
        public System.DateTime? CreatedOn { get; set; }
        public decimal Amount { get; set; }
        public string PayName { get; set; }
        public int? InvoiceId { get; set; }
    }
}
