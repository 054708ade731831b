/*
 * Lets the user pick an .xlsx file and writes a DataGrid's visible columns and rows into it with
 * ClosedXML. Save picks a start folder from the settings, shows the save dialog, and writes an
 * optional title row and a bold header row. It then writes one sheet row per grid item. Before any
 * cell is written, an ExcelSheetMap records each column's sheet number and each item's sheet row.
 * The optional formula callback receives that map, so a formula can refer to any other cell. Plain
 * cell values come from ValueOf, which walks each column's binding path on the item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ClosedXML.Excel;
using Drabezo.TorveNo.Logon;
using Microsoft.Win32;


namespace TorveNo {

    /// <summary>
    /// Maps grid columns to 1-based sheet column numbers and item indexes to sheet row numbers, so
    /// a formula callback can build A1 references.
    /// </summary>
    public sealed class ExcelSheetMap {

        /// <summary>
        /// Keyed by column instance, so the lookup only works for the same DataGridColumn objects
        /// that were passed to SetColumn.
        /// </summary>
        private readonly Dictionary<DataGridColumn, int> _columns = new Dictionary<DataGridColumn, int>();
        private readonly Dictionary<int, int>            _rows    = new Dictionary<int, int>();

        /// <summary>
        /// Registering a column a second time overwrites its earlier number.
        /// </summary>
        internal void SetColumn(DataGridColumn aColumn, int aSheetColumn) {
            _columns[aColumn] = aSheetColumn;
        }

        internal void SetRow(int aItem, int aSheetRow) {
            _rows[aItem] = aSheetRow;
        }

        /// <summary>
        /// A null column counts as absent, so Column returns an empty string for it.
        /// </summary>
        public bool Has(DataGridColumn aColumn) {
            return aColumn != null && _columns.ContainsKey(aColumn);
        }

        public bool Has(int aItem) {
            return _rows.ContainsKey(aItem);
        }

        /// <summary>
        /// Converts the 1-based number to letters in base 26 without a zero digit. For example, 28
        /// gives n=27, which yields 'B', then n=0, which yields 'A', so the result is "AB". For 26,
        /// the loop yields only "Z".
        /// </summary>
        public string Column(DataGridColumn aColumn) {
            if(!Has(aColumn)) {
                return string.Empty;
            }
            string letter = string.Empty;
            for(int n = _columns[aColumn] - 1; n >= 0; n = (n / 26) - 1) {
                letter = ((char)('A' + (n % 26))) + letter;
            }
            return letter;
        }

        /// <summary>
        /// Returns 0 for an unregistered item, which is never a valid sheet row.
        /// </summary>
        public int Row(int aItem) {
            return Has(aItem) ? _rows[aItem] : 0;
        }
    }

    public static class ExcelExport {

        /// <summary>
        /// Returns null when there is no grid or the dialog is cancelled; otherwise it returns the
        /// saved file name without its folder. An exception from SaveAs reaches the caller, and the
        /// folder is then not remembered.
        /// </summary>
        public static string Save(Window aOwner, DataGrid aGrid, string aFileName, ClientSettings aSettings, string aSheetName = null, string aTitle = null, Func<int, DataGridColumn, ExcelSheetMap, string> aFormulaFor = null) {
            if(aGrid == null) {
                return null;
            }
            string folder = null;
            try {
                // Trailing backslashes are trimmed. Any exception while reading the setting leaves
                // folder null, so the Personal folder is used.
                folder = aSettings?.SaveAsFolder?.TrimEnd('\\');
            } catch {
            }
            if(string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) {
                folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            string fileName = string.IsNullOrWhiteSpace(aFileName) ? "Export" : aFileName;
            if(!fileName.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase)) {
                fileName += ".xlsx";
            }
            SaveFileDialog dialog = new SaveFileDialog() {
                InitialDirectory = folder,
                FileName         = fileName,
                DefaultExt       = ".xlsx",
                Filter           = "Excel " + T.Or("lblFiles", "bestanden") + " (*.xlsx)|*.xlsx"
            };
            if(dialog.ShowDialog(aOwner) != true) {
                return null;
            }
            // Hidden and collapsed columns are skipped. Ordering by DisplayIndex keeps the order
            // the user sees after reordering columns.
            List<DataGridColumn> columns = aGrid.Columns.Where(c => c.Visibility == Visibility.Visible).OrderBy(c => c.DisplayIndex).ToList();
            using(XLWorkbook workbook = new XLWorkbook()) {
                // The sheet name is passed through Safe, because ClosedXML rejects names with
                // forbidden characters or more than 31 characters.
                IXLWorksheet sheet = workbook.Worksheets.Add(string.IsNullOrWhiteSpace(aSheetName) ? "Export" : Safe(aSheetName));
                // A title takes row 1 and pushes the header down to row 2.
                int headerRow = 1;
                if(!string.IsNullOrEmpty(aTitle)) {
                    sheet.Cell(1, 1).Value = aTitle;
                    sheet.Cell(1, 1).Style.Font.SetBold();
                    headerRow = 2;
                }
                ExcelSheetMap map = new ExcelSheetMap();
                for(int c = 0; c < columns.Count; c++) {
                    IXLCell cell = sheet.Cell(headerRow, c + 1);
                    cell.Value = HeaderText(columns[c]);
                    cell.Style.Font.SetBold();
                    map.SetColumn(columns[c], c + 1);
                }
                // When GridValueFilter.HasFilter is true, rows come from aGrid.Items, the grid's
                // view. Otherwise they come from ItemsSource, or from Items if no source is set.
                IEnumerable source = GridValueFilter.HasFilter(aGrid) ? aGrid.Items as IEnumerable : aGrid.ItemsSource ?? aGrid.Items;
                List<object> items = new List<object>();
                foreach(object o in source) {
                    // Skips the blank new-row placeholder that an editable grid adds.
                    if(o != CollectionView.NewItemPlaceholder) {
                        items.Add(o);
                    }
                }
                // Every item's row is registered before any cell is written, so the callback for
                // item 0 can already refer to the last item. Item i lands on row headerRow+1+i;
                // with a title, item 0 is on row 3.
                for(int i = 0; i < items.Count; i++) {
                    map.SetRow(i, headerRow + 1 + i);
                }
                int row = headerRow + 1;
                for(int i = 0; i < items.Count; i++) {
                    object item = items[i];
                    for(int c = 0; c < columns.Count; c++) {
                        IXLCell cell = sheet.Cell(row, c + 1);
                        // A non-empty formula wins, and the item's value is then not read at all.
                        string formula = aFormulaFor != null ? aFormulaFor(i, columns[c], map) : null;
                        if(!string.IsNullOrEmpty(formula)) {
                            cell.FormulaA1 = formula;
                            continue;
                        }
                        object value = ValueOf(item, columns[c]);
                        // A null or DBNull value leaves the cell empty.
                        if(value == null) {
                            continue;
                        }
                        // Only these types become typed cells. Any other type, such as long or an
                        // enum, is written as its ToString text.
                        if(value is DateTime) { cell.Value = (DateTime)value; cell.Style.DateFormat.Format = "dd/MM/yyyy HH:mm"; }
                        else if(value is int) cell.Value = (int)value;
                        else if(value is decimal) cell.Value = (decimal)value;
                        else if(value is double) cell.Value = (double)value;
                        else if(value is bool) cell.Value = (bool)value;
                        else cell.Value = value.ToString();
                    }
                    row++;
                }
                // Widths are fitted only after all rows are written, so they cover the full
                // content.
                for(int c = 1; c <= columns.Count; c++) {
                    sheet.Column(c).AdjustToContents();
                }
                workbook.SaveAs(dialog.FileName);
            }
            try {
                // Remembers the chosen folder as the start folder for the next export.
                if(aSettings != null) {
                    aSettings.SaveAsFolder = Path.GetDirectoryName(dialog.FileName);
                }
            } catch {
            }
            return Path.GetFileName(dialog.FileName);
        }

        private static string HeaderText(DataGridColumn aColumn) {
            // A non-string header, such as a UI element, becomes its ToString text, and a null
            // header becomes an empty string.
            return aColumn.Header as string ?? Convert.ToString(aColumn.Header) ?? string.Empty;
        }

        /// <summary>
        /// Replaces each character that ClosedXML rejects in sheet names with a space, then cuts
        /// the name to 31 characters.
        /// </summary>
        private static string Safe(string s) {
            foreach(char c in ":\\/?*[]") {
                s = s.Replace(c, ' ');
            }
            return s.Length > 31 ? s.Substring(0, 31) : s;
        }

        /// <summary>
        /// Uses the column's Binding path or, for unbound columns, SortMemberPath, and follows it
        /// segment by segment. Any missing step yields null. For example, "Customer.Fields[code]"
        /// reads Customer, then Fields, then Fields' string indexer with "code".
        /// </summary>
        private static object ValueOf(object aItem, DataGridColumn aColumn) {
            string path;
            Binding binding = (aColumn as DataGridBoundColumn)?.Binding as Binding;
            path = binding != null ? binding.Path?.Path : aColumn.SortMemberPath;
            if(string.IsNullOrEmpty(path) || aItem == null) {
                return null;
            }
            object current = aItem;
            foreach(string segment in path.Split('.')) {
                if(current == null) {
                    return null;
                }
                string property = segment;
                string index = null;
                int bracket = segment.IndexOf('[');
                if(bracket >= 0 && segment.EndsWith("]")) {
                    property = segment.Substring(0, bracket);
                    // Takes the text between the brackets. For "Fields[code]", bracket is 6 and
                    // the length is 12, so Substring(7, 4) gives "code".
                    index = segment.Substring(bracket + 1, segment.Length - bracket - 2);
                }
                // A segment that starts with '[' has an empty property part, so only the index is
                // applied to the current object.
                if(property.Length > 0) {
                    // DataRowView rows are read by column name; a column the table lacks yields
                    // null instead of throwing.
                    if(current is DataRowView row) {
                        current = row.Row.Table.Columns.Contains(property) ? row[property] : null;
                    } else {
                        // The property name is matched case-sensitively, and an unknown property
                        // yields null.
                        PropertyDescriptor descriptor = TypeDescriptor.GetProperties(current).Find(property, false);
                        current = descriptor?.GetValue(current);
                    }
                }
                if(index != null && current != null) {
                    if(current is DataRowView dataRowView) {
                        current = dataRowView.Row.Table.Columns.Contains(index) ? dataRowView[index] : null;
                    } else {
                        // Only an indexer with a single string parameter is looked up, and the
                        // bracket text is always passed as a string.
                        PropertyInfo indexer = current.GetType().GetProperty("Item", new Type[] { typeof(string) });
                        current = indexer?.GetValue(current, new object[] { index });
                    }
                }
            }
            return current is DBNull ? null : current;
        }
    }
}
