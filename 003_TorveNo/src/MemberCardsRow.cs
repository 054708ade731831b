using System;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    // Eén badge-rij. Stored = al opgeslagen; IsEdited = opgeslagen rij met gewijzigde Barcode.
    internal sealed class MemberCardsRow : ObservableObject
    {
        private string _barcode;

        // Wordt aangeroepen bij elke wijziging van Barcode.
        public Action Changed;

        public MemberCard Card { get; set; }
        public bool Stored { get; set; }
        public DateTime? LastUsed { get; set; }
        public string Original { get; set; } = string.Empty;
        public string Error { get; set; } = string.Empty;

        public string Barcode
        {
            get { return _barcode; }
            // Null is stored as empty so comparisons with Original never see null. Changed fires
            // only when Set reports a real change, so assigning the same value again does not
            // raise it.
            set { if (Set(ref _barcode, value ?? string.Empty)) { Changed?.Invoke(); } }
        }

        public bool IsNew { get { return !Stored; } }
        /// <summary>
        /// Ordinal comparison: a change in letter case alone counts as an edit. New rows are never
        /// reported as edited.
        /// </summary>
        public bool IsEdited { get { return Stored && !string.Equals(_barcode, Original, StringComparison.Ordinal); } }
    }
}
