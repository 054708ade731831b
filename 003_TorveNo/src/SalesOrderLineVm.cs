/*
 * Holds one editable confirmation line and keeps its total in step with quantity, unit price and
 * discount. Every setter goes through Set, which reports whether the value really changed. A
 * change to quantity, price or discount recomputes LineTotal through Total and raises Changed. A
 * shortcode change raises Changed and then ShortcodeEntered. Load fills every field at once with
 * _busy set, so nothing is recomputed and ShortcodeEntered does not fire, and it raises Changed
 * once at the end. From builds a line from a data row through Load, and Fill writes the line back
 * to a row.
 */
using System;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    // ================================================================
    //  One line of a confirmation, as it is typed into the grid.
    // ================================================================
    public sealed class SalesOrderLineVm : ObservableObject
    {
        private string _shortcode = "";
        private string _description = "";
        private decimal? _quantity;
        private decimal? _unitPrice;
        private decimal? _lineTotal;
        private int? _discount;
        /// <summary>
        /// While true, Recalc does nothing and a shortcode change raises no ShortcodeEntered; only
        /// Load sets it.
        /// </summary>
        private bool _busy;

        public int PosItemId { get; set; }

        public event Action Changed;

        /// <summary>
        /// Raised when the shortcode changes, except while a line is being loaded.
        /// </summary>
        public event Action<SalesOrderLineVm> ShortcodeEntered;

        public string Shortcode
        {
            get => _shortcode;
            // Null is stored as an empty string, and both events fire only when the value actually
            // differs.
            set { if (Set(ref _shortcode, value ?? string.Empty)) { Changed?.Invoke(); if (!_busy) ShortcodeEntered?.Invoke(this); } }
        }

        public string Description
        {
            get => _description;
            set { if (Set(ref _description, value ?? string.Empty)) Changed?.Invoke(); }
        }

        public decimal? Quantity
        {
            get => _quantity;
            set { if (Set(ref _quantity, value)) Recalc(); }
        }

        public decimal? UnitPrice
        {
            get => _unitPrice;
            set { if (Set(ref _unitPrice, value)) Recalc(); }
        }

        public int? Discount
        {
            get => _discount;
            set { if (Set(ref _discount, value)) Recalc(); }
        }

        public decimal? LineTotal
        {
            get => _lineTotal;
            // Outside Load only Recalc sets this, so it matches Total of the current price,
            // quantity and discount.
            private set => Set(ref _lineTotal, value);
        }

        /// <summary>
        /// The formula - unit price times quantity, less the discount in
        /// percent.
        /// </summary>
        public static decimal? Total(decimal? aUnitPrice, decimal? aQuantity, int? aDiscount)
        {
            // A missing price or quantity gives no total, and a missing discount counts as zero;
            // for example 12.50 times 4 is 50, and with a 10 percent discount 50 minus 5 gives 45.
            if (!aUnitPrice.HasValue || !aQuantity.HasValue) return null;
            decimal lGross = aUnitPrice.Value * aQuantity.Value;
            return lGross - (lGross * (aDiscount ?? 0) / 100m);
        }

        public void Load(string aShortcode, string aDescription, decimal? aQuantity, decimal? aUnitPrice, int? aDiscount, decimal? aLineTotal)
        {
            _busy = true;
            try
            {
                Shortcode = aShortcode;
                Description = aDescription;
                // These are written straight to the fields so that Recalc cannot replace the
                // stored total; the notifications are raised below instead.
                _quantity = aQuantity;
                _unitPrice = aUnitPrice;
                _discount = aDiscount;
                // A stored line total wins over the formula, but only when there is a unit price;
                // without one the total is null whatever the row held.
                _lineTotal = aUnitPrice.HasValue ? (aLineTotal ?? Total(aUnitPrice, aQuantity, aDiscount)) : (decimal?)null;
                OnPropertyChanged(nameof(Quantity));
                OnPropertyChanged(nameof(UnitPrice));
                OnPropertyChanged(nameof(Discount));
                OnPropertyChanged(nameof(LineTotal));
            }
            finally { _busy = false; }
            // This is raised after _busy is cleared, once for the whole load.
            Changed?.Invoke();
        }

        private void Recalc()
        {
            if (_busy) return;
            LineTotal = Total(_unitPrice, _quantity, _discount);
            Changed?.Invoke();
        }

        public void Fill(DLPos.STSALESORDERITEMRow aRow)
        {
            var r = aRow;
            r.item_description = _description;
            // The stored shortcode is cut to its first 50 characters.
            r.shortcode = _shortcode.Length > 50 ? _shortcode.Substring(0, 50) : _shortcode;
            r.pos_item_id = PosItemId;
            if (_quantity.HasValue) r.quantity = _quantity.Value; else r.SetquantityNull();
            if (_unitPrice.HasValue) r.unit_price = _unitPrice.Value; else r.Setunit_priceNull();
            if (_discount.HasValue) r.reduction_perc = _discount.Value; else r.Setreduction_percNull();
            // As in Load, the total is kept only alongside a unit price.
            if (_unitPrice.HasValue && _lineTotal.HasValue) r.line_total = _lineTotal.Value; else r.Setline_totalNull();
        }

        public static SalesOrderLineVm From(DLPos.STSALESORDERITEMRow r)
        {
            var lLine = new SalesOrderLineVm { PosItemId = r.pos_item_id };
            // The description is read by column name with as string, so a DBNull value becomes an
            // empty string.
            lLine.Load(r.IsshortcodeNull() ? string.Empty : r.shortcode,
                       r["item_description"] as string ?? string.Empty,
                       r.IsquantityNull() ? (decimal?)null : r.quantity,
                       r.Isunit_priceNull() ? (decimal?)null : r.unit_price,
                       r.Isreduction_percNull() ? (int?)null : r.reduction_perc,
                       r.Isline_totalNull() ? (decimal?)null : r.line_total);
            return lLine;
        }
    }
}
