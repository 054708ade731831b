/*
 * Wraps one typed invoice line row and exposes its columns as properties that read and write that
 * row directly, so every change lands in the row itself. One constructor wraps an existing row;
 * the other builds a new row from a price, quantity, description, VAT and short code. Text getters
 * and ReductionPerc turn a null column into an empty string or 0. The Has and Is properties tell
 * callers which numeric columns are filled and may be read.
 */
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class InvoiceLine : BusinessObject
    {
        private readonly STINVOICELINERow _row;

        public int Id
        {
            get { return _row.line_seq_no; }
        }

        public bool HasVat
        {
            get { return !_row.IsvatNull(); }
        }

        public bool HasQuantity
        {
            get { return !_row.IsquantityNull(); }
        }

        public bool HasUnitPrice
        {
            get { return !_row.Isunit_priceNull(); }
        }

        public bool IsEmptyRow
        {
            // VAT and description are not checked here, so a line with quantity, unit price and
            // total set but no VAT is not empty.
            get { return _row.IsquantityNull() || _row.Isline_totalNull() || _row.Isunit_priceNull(); }
        }

        public bool IsDescriptionNull
        {
            get { return _row.IsdescriptionNull(); }
        }

        public bool IsOmittedFromUbl
        {
            // The short-circuit reads line_total only after IsEmptyRow has confirmed it is not
            // null. Example: a blank description with total 0 is omitted, while a blank
            // description with total 5 is kept.
            get { return IsEmptyRow || (string.IsNullOrWhiteSpace(Description) && _row.line_total == 0); }
        }

        public InvoiceLine(ConnectedUser aConnectedUser, STINVOICELINERow aData)
        {
            this.ConnectedUser = aConnectedUser;
            this._row = aData;
        }

        public InvoiceLine(ConnectedUser aConnectedUser, decimal aUnitPrice = 0, string aDescription="", decimal? aVat = 0, int aQuantity=1, string aShortCode = "")
        {

            // The total is the unit price times the quantity; 3 at 2.50 gives 7.50, and
            // 0 at 2.50 gives 0.
            decimal lLineTotal = aUnitPrice * aQuantity;

            this.ConnectedUser = aConnectedUser;
            var lData = new STINVOICELINEDataTable();
            // The new row takes its columns from lData but is not added to it, so it stays
            // detached and lData only supplies the schema.
            this._row = lData.NewSTINVOICELINERow();

            this._row.invoice_id = 0;
            this._row.line_seq_no = 1;
            this._row.quantity = aQuantity;
            this._row.description = aDescription;
            this._row.unit_price = aUnitPrice;
            // A null VAT leaves the column unset.
            if (aVat.HasValue)
                this._row.vat = aVat.Value;
            this._row.line_total = lLineTotal;
            this._row.SHORTCODE = aShortCode;
        }

        public string GLAccount
        {
            get { return _row.Isgl_accountNull() ? string.Empty : _row.gl_account; }
            set { _row.gl_account = value; }
        }

        /// <summary>
        /// The getters of UnitPriceExVat, Quantity, VatPerc and TotalExVat have no null guard, and
        /// a typed row throws on a null column. Callers therefore check HasUnitPrice, HasQuantity,
        /// HasVat or HasTotalExVat first.
        /// </summary>
        public decimal UnitPriceExVat
        {
            get { return _row.unit_price; }
            set { _row.unit_price = value; }
        }

        /// <summary>
        /// Example: a unit price of 20 with reduction 15 takes off 20 * 15 / 100 = 3, giving 17. A
        /// null reduction returns the unit price unchanged.
        /// </summary>
        public decimal UnitPriceExVatWithReduction
        {
            get
            {
                var reduction = 0.0m;
                if (!_row.Isreduction_percNull())
                {
                    reduction = _row.unit_price * _row.reduction_perc / 100;
                }
                return _row.unit_price - reduction;
            }
        }

        public decimal Quantity
        {
            get { return _row.quantity; }
            set { _row.quantity = value; }
        }

        public decimal VatPerc
        {
            get { return _row.vat; }
            set { _row.vat = value; }
        }

        public bool HasTotalExVat
        {
            get { return !_row.Isline_totalNull(); }
        }

        public decimal TotalExVat
        {
            get { return _row.line_total; }
            set { _row.line_total = value; }
        }

        public string Description
        {
            get { return _row.IsdescriptionNull() ? string.Empty : _row.description; }
            set { _row.description = value; }
        }

        public int ReductionPerc
        {
            get { return _row.Isreduction_percNull() ? 0 : _row.reduction_perc; }
            set { _row.reduction_perc = value; }
        }

        public string ShortCode
        {
            get { return _row.IsSHORTCODENull() ? string.Empty : _row.SHORTCODE; }
            set { _row.SHORTCODE = value; }
        }
    }
}
