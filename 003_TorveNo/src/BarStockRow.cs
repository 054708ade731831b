/*
 * Wraps one stock DataRow as a bindable, editable row whose values live in the DataRow itself, so
 * unsaved changes are visible through the row's Original and current versions. Reads convert
 * non-integer or DBNull cells to null. Text setters accept valid numbers only and flag invalid
 * input. Write changes a cell and raises change notifications for every derived value. Dirty
 * checks compare the current value with the Original version.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;

namespace TorveNo
{
    // Een DataRow uit StockLines-GetData maar dan zelf wijzigbaar: de view
    // binddt op min_stock en de stockkolom.
    internal sealed class BarStockRow : INotifyPropertyChanged
    {
        public const double BarLength = 110;

        /// <summary>
        /// Names the column that holds stock, so the same class serves tables whose stock column
        /// differs.
        /// </summary>
        private readonly string _stockColumn;
        /// <summary>
        /// Raw text as typed; kept so invalid input stays visible instead of reverting to the
        /// stored number.
        /// </summary>
        private string _minText;
        private string _stockText;

        public BarStockRow(DataRow aRow, string aStockColumn, string aClubName = null)
        {
            Row = aRow;
            _stockColumn = aStockColumn;
            ClubName = aClubName ?? string.Empty;
        }

        public DataRow Row { get; }

        public int ItemId => Row["item_id"] is int n ? n : 0;

        public string PosName => PosStockUi.Text(Row["pos_name"]);

        public decimal? Cost => Row["cost"] is decimal d ? d : (decimal?)null;

        public decimal PurchaseCost => Row["purchase_cost"] is decimal d ? d : 0m;
        public decimal? PurchaseCostValue => Row["purchase_cost"] is decimal d ? d : (decimal?)null;

        /// <summary>
        /// Owner is 0 when the table has no "owner" column or the value is not an integer.
        /// </summary>
        public int Owner => Row.Table.Columns.Contains("owner") && Row["owner"] is int n ? n : 0;

        public string ClubName { get; }

        public int? MinStock
        {
            get => Row["min_stock"] is int n ? n : (int?)null;
            set => Write("min_stock", value);
        }

        public int? Stock
        {
            get => Row[_stockColumn] is int n ? n : (int?)null;
            set => Write(_stockColumn, value);
        }

        // Alleen geldige tekst wordt overgenomen; ongeldige tekst wordt gemarkeerd.
        public string MinStockText
        {
            get => _minText ?? (MinStock?.ToString() ?? string.Empty);
            set
            {
                _minText = value ?? string.Empty;
                // Only a successful parse writes to the DataRow; invalid text changes nothing but
                // the flag.
                if (PosStockUi.TryNumber(_minText, out int? n)) { MinStockInvalid = false; MinStock = n; }
                else MinStockInvalid = true;
                Changed(nameof(MinStockInvalid));
            }
        }

        public string StockText
        {
            get => _stockText ?? (Stock?.ToString() ?? string.Empty);
            set
            {
                _stockText = value ?? string.Empty;
                // Same rule as MinStockText: the stock cell changes only when the text parses.
                if (PosStockUi.TryNumber(_stockText, out int? n)) { StockInvalid = false; Stock = n; }
                else StockInvalid = true;
                Changed(nameof(StockInvalid));
            }
        }

        public bool MinStockInvalid { get; private set; }
        public bool StockInvalid { get; private set; }
        public bool HasInvalid => MinStockInvalid || StockInvalid;

        public bool IsMinDirty => Differs("min_stock");
        public bool IsStockDirty => Differs(_stockColumn);
        public int DirtyCount => (IsMinDirty ? 1 : 0) + (IsStockDirty ? 1 : 0);

        /// <summary>
        /// Needs both values; stock exactly at the minimum is not low on screen.
        /// </summary>
        public bool IsLow => Stock.HasValue && MinStock.HasValue && Stock.Value < MinStock.Value;

        // Zelfde grens maar in de print: daar is stock gelijk aan het minimum ook low.
        public bool IsLowOnPaper => Stock.HasValue && MinStock.HasValue && Stock.Value <= MinStock.Value;

        // Balk: 110px, vol bij dubbel minimum of meer.
        public bool HasBar => Stock.HasValue && MinStock > 0;

        /// <summary>
        /// Stock is measured against twice the minimum and clamped to 0..1 before scaling: stock 15
        /// with minimum 10 gives 15/20 = 0.75, so 82.5 px; stock 30 gives a full 110; negative
        /// stock gives 0.
        /// </summary>
        public double BarFill
        {
            get
            {
                if (!HasBar) return 0;
                double f = (double)Stock.Value / (2 * Math.Max(MinStock.Value, 1));
                return Math.Max(0.0, Math.Min(1.0, f)) * BarLength;
            }
        }

        // Gewijzigd en nog niet weggeschreven.
        public bool IsModified => Row.RowState == DataRowState.Modified && DirtyCount > 0;

        private bool Differs(string aColumn)
        {
            // Unchanged rows and rows without an Original version, such as newly added rows, never
            // count as dirty.
            if (Row.RowState != DataRowState.Modified || !Row.HasVersion(DataRowVersion.Original))
                return false;
            return !object.Equals(Row[aColumn, DataRowVersion.Original], Row[aColumn]);
        }

        private void Write(string aColumn, int? aValue)
        {
            int? current = Row[aColumn] is int n ? n : (int?)null;
            // Setting the same value does nothing, so it neither marks the row modified nor raises
            // notifications.
            if (current == aValue) return;
            // Null is stored as DBNull, which the getters read back as null.
            Row[aColumn] = aValue.HasValue ? (object)aValue.Value : DBNull.Value;
            Changed(aColumn == "min_stock" ? nameof(MinStock) : nameof(Stock));
            // Raises notifications for every value derived from the cell, because the bindings
            // cannot detect those changes on their own.
            Changed(aColumn == "min_stock" ? nameof(IsMinDirty) : nameof(IsStockDirty));
            Changed(nameof(DirtyCount));
            Changed(nameof(IsLow));
            Changed(nameof(HasBar));
            Changed(nameof(BarFill));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void Changed([CallerMemberName] string aName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(aName));
    }
}
