/*
 * Rebuilds Excel formula text for the cells of a revenue report from its DataTable, so the
 * exported sheet can carry formulas next to the values. For a cell, For first finds the contiguous
 * block of revenue rows (positive revenue_id) and the Total, Excl. VAT and VAT rows in the four
 * rows after it. It then picks a formula by the cell's row and column: block sums, VAT splits, row
 * sums across the % columns, running cash sums, or per-payment-method sums. Every formula is
 * recomputed from the table and returned only if it matches the cell's own amount. Otherwise, or
 * on any exception, the cell gets an empty string. ExcelSheetMap turns table rows and grid columns
 * into sheet row numbers and column letters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace TorveNo
{
    /// <summary>De formules voor omzetrapport-cellen — zelfde bedragen en dezelfde teksten als de grid,
    /// maar dan vanuit de DataTable (werkt ook wanneer het rapport niet op het beeldscherm staat).</summary>
    internal sealed class RevenueExcelFormulas
    {
        readonly DataTable _t;
        readonly Dictionary<string, DataGridColumn> _columns;
        readonly Dictionary<int, string> _payNames;
        /// <summary>
        /// The label texts are read once when the instance is built. Rows are recognised by
        /// comparing their trimmed description with them.
        /// </summary>
        readonly string _total = T.Get("lblTotal"), _exVat = T.Get("lblExVat"), _vat = T.Get("lblVat"),
            _cash = T.Get("lblCashBalance"), _paidCredit = T.Get("lblPaidWithCredit"), _credit = T.Get("lblcredit");

        public RevenueExcelFormulas(DataTable aTable, IEnumerable<DataGridColumn> aColumns, Dictionary<int, string> aPayNames)
        {
            _t = aTable;
            // Keys grid columns by SortMemberPath, which must equal the DataTable column name.
            // Columns without a path are dropped, and for duplicate paths the first column wins.
            _columns = aColumns.Where(c => !string.IsNullOrEmpty(c.SortMemberPath)).GroupBy(c => c.SortMemberPath).ToDictionary(g => g.Key, g => g.First());
            _payNames = aPayNames ?? new Dictionary<int, string>();
        }

        /// <summary>De formule voor één cel, of lege tekst als die niet met zekerheid op te stellen is.</summary>
        public string For(int aRow, DataGridColumn aColumn, ExcelSheetMap aMap)
        {
            try
            {
                var path = aColumn?.SortMemberPath;
                if (_t == null || string.IsNullOrEmpty(path) || !_t.Columns.Contains(path) || !aMap.Has(aRow) || !aMap.Has(aColumn)) return string.Empty;
                var amount = Amount(aRow, path);
                if (!amount.HasValue) return string.Empty;

                // het aaneengesloten blok omzetregels
                var from = -1; var until = -1;
                // Takes the first run of rows with revenue_id > 0 and stops at the first row after
                // it that is not one.
                for (var r = 0; r < _t.Rows.Count; r++)
                {
                    var revenue = RevenueId(r);
                    if (revenue.HasValue && revenue.Value > 0) { if (from < 0) from = r; until = r; }
                    else if (from >= 0) break;
                }
                // A block of a single row gets no formula.
                if (from < 0 || until <= from) return string.Empty;
                var total = -1; var exVat = -1; var vat = -1;
                // Only the four rows right after the block are searched, and each label keeps its
                // first match.
                for (var r = until + 1; r < _t.Rows.Count && r <= until + 4; r++)
                {
                    var label = Description(r);
                    if (total < 0 && label == _total) total = r;
                    else if (exVat < 0 && label == _exVat) exVat = r;
                    else if (vat < 0 && label == _vat) vat = r;
                }
                if (total < 0) return string.Empty;
                // For example column C with table rows mapped to sheet rows 5–12 gives "C5:C12".
                var letter = aMap.Column(aColumn); var block = letter + aMap.Row(from) + ":" + letter + aMap.Row(until);
                var blockSum = 0m;
                for (var r = from; r <= until; r++) blockSum += Amount(r, path).GetValueOrDefault();
                var isTotals = path == "total"; var rate = VatRate(path);

                // de drie regels onder het blok
                if (aRow == total) return Formula("SUM(" + block + ")", blockSum, amount.Value);
                // At a 9 % rate the divisor is 1.09, giving "SUM(C5:C12)/1.09". InvariantCulture
                // keeps the decimal point that Excel formulas expect.
                if (aRow == exVat && rate.HasValue) return rate.Value == 0 ? Formula("SUM(" + block + ")", blockSum, amount.Value) : Formula("SUM(" + block + ")/" + (1 + rate.Value / 100m).ToString(CultureInfo.InvariantCulture), blockSum / (1 + rate.Value / 100m), amount.Value);
                if (aRow == vat && rate.HasValue && exVat >= 0) return Formula(letter + aMap.Row(total) + "-" + letter + aMap.Row(exVat), Amount(total, path).GetValueOrDefault() - Amount(exVat, path).GetValueOrDefault(), amount.Value);
                // in de totaalkolom: Excl. BTW / BTW tellen de %-kolommen van die rij op
                if (isTotals && (aRow == exVat || aRow == vat))
                {
                    // The range runs from the first to the last exported % column, but the value
                    // check sums only the % columns themselves.
                    string first = null, last = null; var rowSum = 0m;
                    foreach (DataColumn c in _t.Columns)
                    {
                        if (!VatRate(c.ColumnName).HasValue) continue;
                        if (!_columns.TryGetValue(c.ColumnName, out var col) || !aMap.Has(col)) continue;
                        first = first ?? aMap.Column(col); last = aMap.Column(col); rowSum += Amount(aRow, c.ColumnName).GetValueOrDefault();
                    }
                    if (first == null) return string.Empty;
                    return Formula("SUM(" + first + aMap.Row(aRow) + ":" + last + aMap.Row(aRow) + ")", rowSum, amount.Value);
                }
                // All remaining cases exist only in the total column.
                if (!isTotals) return string.Empty;

                // oplopende som voor "In kas", en per betaalwijze (en "betaald met ClubCard credit" → credit)
                var description = Description(aRow);
                // The cash row adds up every cell from the Total row down to the row above it:
                // Total at sheet row 13 and cash at 15 give "C13+C14".
                if (description == _cash && aRow > total && aRow <= total + 4)
                {
                    var refs = new List<string>(); var sum = 0m;
                    for (var r = total; r < aRow; r++) { refs.Add(letter + aMap.Row(r)); sum += Amount(r, path).GetValueOrDefault(); }
                    return Formula(string.Join("+", refs), sum, amount.Value);
                }
                var id = RevenueId(aRow);
                string pay = null;
                // A negative revenue_id marks a payment line, and its negation keys the payment
                // name: −3 looks up _payNames[3].
                if (id.HasValue && id.Value < 0) _payNames.TryGetValue(-id.Value, out pay);
                else if (description != _total && HasPayLineAbove(aRow, total))
                {
                    // Other lines below a payment line are matched by label: a leading Total
                    // prefix and trailing asterisks are removed, and the paid-with-credit label
                    // maps to the credit column.
                    var label = description; if (label.StartsWith(_total + " ")) label = label.Substring(_total.Length + 1);
                    label = label.TrimEnd('*').Trim();
                    pay = label == _paidCredit.TrimEnd('*') ? _credit : label;
                }
                // The payment name must also be a grid column, whose block total is summed.
                if (!string.IsNullOrEmpty(pay) && _columns.TryGetValue(pay, out var payColumn))
                {
                    if (!aMap.Has(payColumn)) return string.Empty;
                    var letterPay = aMap.Column(payColumn);
                    var sum = 0m;
                    for (var r = from; r <= until; r++) sum += Amount(r, pay).GetValueOrDefault();
                    return Formula("SUM(" + letterPay + aMap.Row(from) + ":" + letterPay + aMap.Row(until) + ")", sum, amount.Value);
                }
                // A later Total row adds up the payment lines from the first negative-id row.
                // Empty, asterisk-marked and non-numeric rows are left out.
                if (description == _total && aRow > total)
                {
                    // totaal van de betaalregels: de bedragen vanaf de eerste betaalregel onder het totaal
                    var first = -1;
                    for (var r = total + 1; r < aRow; r++)
                    {
                        var rev = RevenueId(r);
                        if (rev.HasValue && rev.Value < 0) { first = r; break; }
                    }
                    if (first < 0) return string.Empty;
                    var refs = new List<string>(); var sum = 0m;
                    for (var r = first; r < aRow; r++)
                    {
                        var label = Description(r);
                        if (label.Length == 0 || label.EndsWith("*")) continue;     // lege of met * gemarkeerde regels tellen niet mee
                        if (!Amount(r, path).HasValue) continue;
                        refs.Add(letter + aMap.Row(r)); sum += Amount(r, path).GetValueOrDefault();
                    }
                    if (refs.Count == 0) return string.Empty;
                    return Formula(string.Join("+", refs), sum, amount.Value);
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("omzetrapport excel-formule: " + ex.Message, "Revenue");
                return string.Empty;
            }
        }

        bool HasPayLineAbove(int aRow, int aTotalIndex)
        {
            for (var r = aTotalIndex + 1; r < aRow; r++)
            {
                var id = RevenueId(r);
                if (id.HasValue && id.Value < 0) return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts the formula only if its recomputed value is within half a cent of the cell's
        /// amount.
        /// </summary>
        static string Formula(string aFormula, decimal aExpected, decimal aValue) => Math.Abs(aExpected - aValue) <= 0.005m ? aFormula : string.Empty;

        decimal? Amount(int aRow, string aColumn)
        {
            // Only decimal, double and float values count. Any other type, DBNull included, gives
            // null, which the sums treat as 0.
            if (aRow < 0 || aRow >= _t.Rows.Count || !_t.Columns.Contains(aColumn)) return null;
            var value = _t.Rows[aRow][aColumn];
            switch (value)
            {
                case decimal d: return d;
                case double d: return (decimal)d;
                case float d: return (decimal)d;
                default: return null;
            }
        }

        int? RevenueId(int aRow)
        {
            // Reads the id through its string form, so any numeric storage type parses. Text that
            // does not parse gives null.
            var value = _t.Rows[aRow]["revenue_id"];
            if (value == null || value is DBNull) return null;
            return int.TryParse(Convert.ToString(value), out var id) ? id : (int?)null;
        }

        string Description(int aRow) => Convert.ToString(_t.Rows[aRow]["description"] ?? string.Empty).Trim();

        /// <summary>BTW-percentage uit een kolomnaam als "9 %" / "BTW 9 %"; null als dit geen %-kolom is.</summary>
        public static decimal? VatRate(string aColumn)
        {
            // "9 %" gives the head "9" and a rate of 9. Current-culture parsing is tried before
            // invariant.
            if (string.IsNullOrEmpty(aColumn) || !aColumn.EndsWith(" %")) return null;
            var head = aColumn.Substring(0, aColumn.Length - 2).Trim();
            if (decimal.TryParse(head, NumberStyles.Any, CultureInfo.CurrentCulture, out var v) || decimal.TryParse(head, NumberStyles.Any, CultureInfo.InvariantCulture, out v)) return v;
            return null;
        }

    }
}
