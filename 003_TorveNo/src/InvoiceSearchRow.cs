/*
 * Holds one invoice-search grid row for WPF binding. Most properties are plain auto-properties,
 * but Remainder, Printed, InterfacedOn and PeppolStatus go through the inherited Set helper so
 * bound views hear about their edits. CopyFrom refreshes an existing row in place from a newly
 * loaded one and then raises a single notification covering everything.
 */
using System;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// View model for one row in the invoice-search result grid. <see cref="Remainder"/>, <see cref="Printed"/>,
    /// <see cref="InterfacedOn"/> and <see cref="PeppolStatus"/> raise change notifications; a change of
    /// <see cref="Remainder"/> also notifies <see cref="RemainderRed"/>.
    /// </summary>
    public class InvoiceSearchRow : ObservableObject
    {
        /// <summary>
        /// Backing fields for the four notifying properties; CopyFrom writes these directly to skip
        /// per-property events.
        /// </summary>
        private decimal _remainder;
        private bool _printed;
        private DateTime? _interfacedOn;
        private string _peppol;

        public int Id { get; set; }
        public string Customer { get; set; }
        public int? MemberId { get; set; }
        public InvoiceType Type { get; set; }
        public string TypeText { get; set; }
        public Brush TypeBack { get; set; }
        public Brush TypeFore { get; set; }
        public int StatusId { get; set; }
        public string StatusText { get; set; }
        public Brush RowBrush { get; set; }
        /// <summary>
        /// Derived and never notified on its own, so a RowBrush change only reaches bindings
        /// through CopyFrom's all-properties notification.
        /// </summary>
        public bool HasRowBrush { get { return RowBrush != null; } }
        public string ClubName { get; set; }
        public DateTime? ValidFrom { get; set; }
        public DateTime? ValidTo { get; set; }
        public string VatNumber { get; set; }
        public decimal Amount { get; set; }
        public decimal Remainder
        {
            get { return _remainder; }
            set
            {
                // RemainderRed depends on _remainder, so it is re-notified only when Set reports
                // that the value actually changed.
                if (Set(ref _remainder, value, "Remainder"))
                {
                    OnPropertyChanged("RemainderRed");
                }
            }
        }
        /// <summary>
        /// Strictly greater than 0.01: a remainder of 0.01 or any negative amount gives false,
        /// while 0.02 gives true.
        /// </summary>
        public bool RemainderRed { get { return _remainder > 0.01m; } }
        public decimal VatAmount { get; set; }
        public bool Printed { get { return _printed; } set { Set(ref _printed, value, "Printed"); } }
        public string Template { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? InterfacedOn { get { return _interfacedOn; } set { Set(ref _interfacedOn, value, "InterfacedOn"); } }
        public string StructuredMsg { get; set; }
        public string PeppolStatus { get { return _peppol; } set { Set(ref _peppol, value, "PeppolStatus"); } }
        public DateTime? PeppolSentOn { get; set; }
        public string Note { get; set; }

        /// <summary>
        /// Copies all values except <see cref="Id"/> from another row and notifies a change of all properties.
        /// </summary>
        public void CopyFrom(InvoiceSearchRow a)
        {
            Customer = a.Customer;
            MemberId = a.MemberId;
            Type = a.Type;
            TypeText = a.TypeText;
            TypeBack = a.TypeBack;
            TypeFore = a.TypeFore;
            StatusId = a.StatusId;
            StatusText = a.StatusText;
            RowBrush = a.RowBrush;
            ClubName = a.ClubName;
            ValidFrom = a.ValidFrom;
            ValidTo = a.ValidTo;
            VatNumber = a.VatNumber;
            Amount = a.Amount;
            // Written to the field instead of the setter, so no separate Remainder or RemainderRed
            // event fires here.
            _remainder = a.Remainder;
            VatAmount = a.VatAmount;
            _printed = a.Printed;
            Template = a.Template;
            CreatedBy = a.CreatedBy;
            _interfacedOn = a.InterfacedOn;
            StructuredMsg = a.StructuredMsg;
            _peppol = a.PeppolStatus;
            PeppolSentOn = a.PeppolSentOn;
            Note = a.Note;
            // An empty property name tells WPF bindings that every property changed, which also
            // refreshes derived ones such as HasRowBrush and RemainderRed.
            OnPropertyChanged(string.Empty);
        }
    }
}
