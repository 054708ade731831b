using System;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// One payment of the selected subscription line. The grid edits it in place: each change goes
    /// into the payment and is reported through Edited, so the line counts as changed.
    /// </summary>
    public class MemberPaymentRowVm : ObservableObject
    {
        public MemberPayment Payment { get; set; }
        public int? BatchId { get; set; }
        public DateTime CreatedOn { get; set; }
        public string Employee { get; set; }
        /// <summary>Told of each edit; true when it counts as a change of the line.</summary>
        public Action<bool> Edited { get; set; }
        /// <summary>Gives the name of a pay method id.</summary>
        public Func<int, string> PayMethodName { get; set; }

        private bool _revenue;
        public bool Revenue { get { return _revenue; } set { if (Set(ref _revenue, value)) Write(() => Payment.Revenue = value); } }

        private decimal _amount;
        public decimal Amount { get { return _amount; } set { if (Set(ref _amount, value)) Write(() => Payment.TotalAmount = value); } }

        private string _note;
        public string Note { get { return _note; } set { if (Set(ref _note, value)) Write(() => Payment.Note = value ?? string.Empty); } }

        private string _payMethod;
        public string PayMethod { get { return _payMethod; } set { Set(ref _payMethod, value); } }

        public int PayMethodId
        {
            get { return Payment?.PayMethodId ?? 0; }
            set
            {
                if (Payment == null || Payment.PayMethodId == value) return;
                Payment.PayMethodId = value;
                PayMethod = PayMethodName?.Invoke(value) ?? string.Empty;
                OnPropertyChanged();
                Edited?.Invoke(true);
            }
        }

        // Values set while the row is built (Payment not yet there, or Edited not yet set) are not edits.
        private void Write(Action aWrite)
        {
            if (Payment == null || Edited == null) return;
            aWrite();
            Edited(true);
        }
    }
}
