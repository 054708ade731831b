using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using System;

namespace TorveNo
{
    // One editable invoice line.
    public class InvoiceLineVm : ObservableObject
    {
        /// <summary>
        /// Raised after every load, edit or recalculation so an owner can refresh totals. Load
        /// raises it more than once.
        /// </summary>
        public event Action Changed;
        /// <summary>
        /// Raised only for operator edits of the shortcode, never while Load or Recalc holds _busy.
        /// </summary>
        public event Action<InvoiceLineVm> ShortcodeEntered;

        public int? PosSequenceId { get; set; }
        /// <summary>Bookkeeping GL account; null when none is set.</summary>
        public string GlAccount { get; set; }

        private string _shortcode = "", _description = "";
        private decimal? _quantity, _unitPrice, _vat, _priceIncl, _lineTotal;
        private int? _discount;
        /// <summary>
        /// Re-entrancy guard. While set, Recalc does nothing and ShortcodeEntered is suppressed.
        /// </summary>
        private bool _busy;

        public string Shortcode
        {
            get { return _shortcode; }
            set
            {
                // Null is stored as an empty string, so Fill can take the length without a null
                // check.
                if (Set(ref _shortcode, value ?? string.Empty))
                {
                    Changed?.Invoke();
                    if (!_busy) ShortcodeEntered?.Invoke(this);
                }
            }
        }
        public string Description
        {
            get { return _description; }
            set { if (Set(ref _description, value ?? string.Empty)) Changed?.Invoke(); }
        }

        public decimal? Quantity
        {
            get { return _quantity; }
            set { if (Set(ref _quantity, value)) Recalc(nameof(Quantity)); }
        }
        public decimal? UnitPrice
        {
            get { return _unitPrice; }
            set { if (Set(ref _unitPrice, value)) Recalc(nameof(UnitPrice)); }
        }
        public decimal? Vat
        {
            get { return _vat; }
            set { if (Set(ref _vat, value)) Recalc(nameof(Vat)); }
        }
        public decimal? PriceIncl
        {
            get { return _priceIncl; }
            set { if (Set(ref _priceIncl, value)) Recalc(nameof(PriceIncl)); }
        }
        // A note entry is a line that is not priced—free text only.
        public bool IsNote { get { return !InvoiceLineCalc.IsPriced(_quantity, _unitPrice, _vat); } }
        public int? Discount
        {
            get { return _discount; }
            set { if (Set(ref _discount, value)) Recalc(nameof(Discount)); }
        }
        public decimal? LineTotal
        {
            get { return _lineTotal; }
            // Only Recalc, Load and SetField write this, so it is always derived and never typed.
            private set { Set(ref _lineTotal, value); }
        }

        /// <summary>(Re)loads this line's field set and prices without triggering
        /// recalculation. Price incl. VAT needs price and VAT; line total needs price
        /// and quantity; otherwise they stay null.</summary>
        public void Load(string aShortcode, string aDescription,
            decimal? aQuantity, decimal? aUnitPrice, decimal? aVat, int? aDiscount = null)
        {
            // Fields are assigned directly rather than through the setters, so no Recalc runs on
            // half-loaded values. _busy also stops the Shortcode setter from raising
            // ShortcodeEntered.
            _busy = true;
            try
            {
                Shortcode = aShortcode;
                Description = aDescription;
                _quantity = aQuantity;
                _unitPrice = aUnitPrice;
                _vat = aVat;
                _discount = aDiscount;
                _priceIncl = (aUnitPrice != null && aVat != null)
                    ? InvoiceLineCalc.PriceIncl(aUnitPrice.Value, aVat.Value) : (decimal?)null;
                _lineTotal = (aUnitPrice != null && aQuantity != null)
                    ? InvoiceLineCalc.LineTotal(aUnitPrice.Value, aQuantity, aDiscount) : (decimal?)null;
                // Bindings get notified once per property after all fields are consistent, instead
                // of once per intermediate state.
                foreach (string p in new[] { nameof(Quantity), nameof(UnitPrice), nameof(Vat),
                    nameof(PriceIncl), nameof(Discount), nameof(LineTotal), nameof(IsNote) })
                    OnPropertyChanged(p);
            }
            finally { _busy = false; }
            Changed?.Invoke();
        }

        // Bookkeepers expect a line's total to equal quantity × price − discount.
        // Re-derive the untouched side so the model never stores a total that
        // contradicts its components.
        // PriceIncl: typing main price incl. - price ex. VAT and line total reacalculated
        // Quantity: typing qty - price incl. VAT and line total reacalculated
        // Price ex. VAT: typing price ex. vat. recalculate incl. VAT
        // Vat: if price ex. vat exists and change occurs, recalculate price incl. vat
        private void Recalc(string aEdited)
        {
            // SetField below writes fields without going through the setters, and this guard also
            // covers any handler that writes back during notification.
            if (_busy) return;
            _busy = true;
            try
            {
                // Derive the net unit price from the price incl. VAT.
                if (aEdited == nameof(PriceIncl) && _priceIncl != null && _vat != null)
                {
                    // The net price is derived and the typed gross price is kept. Without VAT the
                    // branch is skipped and nothing else is touched.
                    SetField(ref _unitPrice,
                        InvoiceLineCalc.PriceExcl(_priceIncl.Value, _vat.Value), nameof(UnitPrice));
                    // _unitPrice is non-null here because it was just assigned above.
                    SetField(ref _lineTotal,
                        InvoiceLineCalc.LineTotal(_unitPrice.Value, _quantity, _discount),
                        nameof(LineTotal));
                }
                // VAT change with a known price: keep the net price, refresh incl-VAT.
                // Without a net price: derive it and the line total from incl-VAT if known.
                else if (aEdited == nameof(Vat))
                {

                    // An existing net price takes precedence over an existing gross price when VAT
                    // changes.
                    if (_unitPrice != null && _vat != null)
                    { 
                        SetField(ref _priceIncl,
                            InvoiceLineCalc.PriceIncl(_unitPrice.Value, _vat.Value), nameof(PriceIncl));
                        if (_quantity != null)
                            SetField(ref _lineTotal,
                                InvoiceLineCalc.LineTotal(_unitPrice.Value, _quantity, _discount), nameof(LineTotal));
                    } else if (_priceIncl != null && _vat != null)
                    {
                        SetField(ref _unitPrice,
                            InvoiceLineCalc.PriceExcl(_priceIncl.Value, _vat.Value), nameof(UnitPrice));
                        SetField(ref _lineTotal,
                        InvoiceLineCalc.LineTotal(_unitPrice.Value, _quantity, _discount), nameof(LineTotal));
                    }
                }
                else if (aEdited != nameof(PriceIncl))
                {
                    // Reached for Quantity, UnitPrice and Discount edits. The line total here also
                    // requires VAT, so an unpriced-VAT line shows no total.
                    if (_unitPrice != null && _vat != null && _quantity != null)
                    {
                        SetField(ref _lineTotal, InvoiceLineCalc.LineTotal(_unitPrice.Value, _quantity, _discount),
                                nameof(LineTotal));
                        SetField(ref _priceIncl, InvoiceLineCalc.PriceIncl(_unitPrice.Value, _vat.Value),
                            nameof(PriceIncl));
                    }
                    else
                    {
                        // Missing quantity, price or VAT clears the total. The gross price
                        // survives only when price and VAT are both present.
                        SetField(ref _lineTotal, null, nameof(LineTotal)); 
                        if (_unitPrice == null || _vat == null)
                        {
                            SetField(ref _priceIncl, null, nameof(PriceIncl));
                        }
                    }
                }
                // Any edit can turn the line into a note or back, so IsNote is re-announced every
                // time.
                OnPropertyChanged(nameof(IsNote));
            }
            finally { _busy = false; }
            Changed?.Invoke();
        }

        private void SetField(ref decimal? aField, decimal? aValue, string aName)
        {
            // Decimal equality ignores scale, so 1.0 and 1.00 count as equal and raise no
            // notification.
            if (aField == aValue) return;
            aField = aValue;
            OnPropertyChanged(aName);
        }

        // Writes the VM into a DataTable-derived DLPos row.
        public void Fill(DLPos.STINVOICELINERow aRow)
        {
            aRow.description = _description;
            // The stored shortcode is cut to its first 20 characters. For example, 25 characters
            // are stored as the first 20.
            aRow.SHORTCODE = _shortcode.Length > 20 ? _shortcode.Substring(0, 20) : _shortcode;
            if (_discount != null) aRow.reduction_perc = _discount.Value;
            else aRow.Setreduction_percNull();
            if (PosSequenceId != null) aRow.pos_sequence_id = PosSequenceId.Value;
            else aRow.Setpos_sequence_idNull();
            if (GlAccount != null) aRow.gl_account = GlAccount;
            else aRow.Setgl_accountNull();

            // Lines without quantity and price carry no amounts in the data model.
            if (_quantity != null && _unitPrice != null)
            {
                aRow.quantity = _quantity.Value;
                aRow.unit_price = _unitPrice.Value;
                // A priced line without VAT is written with VAT 0 rather than null.
                aRow.vat = _vat ?? 0;
                // The total is recomputed here instead of copying _lineTotal, which stays null
                // when VAT is missing. This keeps a row with quantity and price from getting a
                // null total.
                aRow.line_total = InvoiceLineCalc.LineTotal(_unitPrice.Value, _quantity, _discount);
            }
            else
            {
                aRow.SetquantityNull();
                aRow.Setunit_priceNull();
                aRow.SetvatNull();
                aRow.Setline_totalNull();
            }
        }

        public static InvoiceLineVm From(DLPos.STINVOICELINERow r)
        {
            // These two properties are set before Load, and Load leaves them untouched.
            var vm = new InvoiceLineVm
            {
                PosSequenceId = r.Ispos_sequence_idNull() ? (int?)null : r.pos_sequence_id,
                GlAccount = r.Isgl_accountNull() ? null : r.gl_account,
            };
            vm.Load(
                r.IsSHORTCODENull() ? string.Empty : r.SHORTCODE,
                r.IsdescriptionNull() ? string.Empty : r.description,
                r.IsquantityNull() ? (decimal?)null : r.quantity,
                r.Isunit_priceNull() ? (decimal?)null : r.unit_price,
                r.IsvatNull() ? (decimal?)null : r.vat,
                r.Isreduction_percNull() ? (int?)null : r.reduction_perc);
            return vm;
        }
    }
}
