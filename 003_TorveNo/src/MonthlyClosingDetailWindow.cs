/*
 * Shows a DataTable of monthly-closing detail lines in a read-only grid window and can export the
 * same rows to an .xlsx workbook. The constructor builds one grid column per table column. A
 * string column named "Status" becomes a coloured chip drawn by the StatusChip converter. Decimal
 * columns get two decimals, and decimal and int columns are right-aligned. The grid and the export
 * both read the table's DefaultView. Two plain row classes sit beside the window.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo {
  public sealed class MonthlyClosingLogLine {
    public string Time { get; set; }
    public string Message { get; set; }
    public bool IsError { get; set; }
  }

  /// <summary>
  /// Toont een detaillijst van de maandafsluiting in een eigen venster: dynamische
  /// grootte en volledig sorteerbare kolomgrid.
  /// </summary>
  internal sealed class MonthlyClosingDetailWindow : ConfigWindow {
    /// <summary>
    /// Never null: a null argument is replaced by an empty table, so the row count and column loops
    /// below still work and just produce nothing.
    /// </summary>
    private readonly DataTable _table;
    private readonly string _title;
    private const string StatusColumn = "Status";

    public MonthlyClosingDetailWindow(Window aOwner, string aTitle, DataTable aTable) {
      _title = aTitle ?? string.Empty;
      _table = aTable ?? new DataTable();
      Owner = aOwner;
      // Only without an owner is the window centred on the screen; with an owner the default
      // startup location applies.
      if (aOwner == null) WindowStartupLocation = WindowStartupLocation.CenterScreen;
      // A failing icon lookup is swallowed, so a missing resource never stops the window from
      // opening.
      try {
        Icon = AppIcons.Source("PosConfig/gear.png", null);
      } catch { }
      Title = _title;
      Width = 940;
      Height = 560;
      MinWidth = 600;
      MinHeight = 400;
      ContentScrolls = false;

      // Commandorij: links Excel, rechts het aantal lijnen (enkelvoud/meervoud uit de taaldata).
      DockPanel bar = new DockPanel();
      // The row count is passed twice: once to pick the singular or plural text, then to fill {0};
      // for example, 3 rows with the fallback text give "3 lijnen".
      var lCount = ConfigCode.Note(string.Format(ClubUtilities.ResolvePlural(
        T.Or("lblMonthlyClosingLineCount", "{0} lijnen"), _table.Rows.Count), _table.Rows.Count));
      lCount.VerticalAlignment = VerticalAlignment.Center;
      // The count is docked right before the button is added, because the last DockPanel child
      // takes the remaining space; the button's left alignment keeps it at the left edge of that
      // space.
      DockPanel.SetDock(lCount, Dock.Right);
      bar.Children.Add(lCount);
      var bExcel = ConfigCode.TextButton("Excel");
      bExcel.ToolTip = "Exporteren naar Excel";
      bExcel.HorizontalAlignment = HorizontalAlignment.Left;
      bExcel.Click += (s, e) => Export();
      bar.Children.Add(bExcel);
      CommandBar = bar;

      var grid = new DataGrid();
      grid.AutoGenerateColumns = false;
      grid.CanUserAddRows = false;
      grid.CanUserDeleteRows = false;
      var card = ConfigCode.GridCard(grid);
      grid.IsReadOnly = true;

      foreach (DataColumn col in _table.Columns) {
        // Only a string-typed column named exactly "Status" gets the chip; a template column has
        // no Binding, so SortMemberPath is what keeps it sortable.
        if (col.ColumnName == StatusColumn && col.DataType == typeof(string)) {
          // Statuskolom als kleur-chip (groen = gaat mee, rood = valt weg).
          grid.Columns.Add(new DataGridTemplateColumn {
            Header = col.ColumnName,
            SortMemberPath = col.ColumnName,
            Width = new DataGridLength(1.6, DataGridLengthUnitType.Star),
            MinWidth = 120,
            CellTemplate = StatusChipTemplate(col.ColumnName)
          });
          continue;
        }
        // The indexer path "[name]" reads the cell from each DataRowView by column name.
        var binding = new Binding("[" + col.ColumnName + "]");
        // N2 shows two decimals with group separators, e.g. 1234.5 becomes 1,234.50 in an English
        // culture; int columns are aligned right below but not formatted.
        if (col.DataType == typeof(decimal)) binding.StringFormat = "N2";
        var textCol = new DataGridTextColumn {
          Header = col.ColumnName,
          Binding = binding,
          SortMemberPath = col.ColumnName,
          Width = new DataGridLength(1, DataGridLengthUnitType.Star),
          MinWidth = 60
        };
        if (col.DataType == typeof(decimal) || col.DataType == typeof(int)) { textCol.ElementStyle = RightText(); }
        grid.Columns.Add(textCol);
      }
      grid.ItemsSource = _table.DefaultView;

      Content = card;

      // Escape is marked handled before closing so it is not processed further.
      PreviewKeyDown += (s, e) => {
        if (e.Key == System.Windows.Input.Key.Escape) { e.Handled = true; Close(); }
      };
    }

    /// <summary>
    /// Every binding in the chip reads the same column value, and the converter parameter picks
    /// which part to return: the style, the visibility or the text.
    /// </summary>
    private static DataTemplate StatusChipTemplate(string aColumn) {
      var path = "[" + aColumn + "]";
      // Border als wortel zodat de chip verborgen wordt bij een lege status.
      var border = new FrameworkElementFactory(typeof(Border));
      border.SetBinding(FrameworkElement.StyleProperty, new Binding(path) { Converter = StatusChip.Instance, ConverterParameter = StatusChip.StylePart });
      border.SetBinding(UIElement.VisibilityProperty, new Binding(path) { Converter = StatusChip.Instance, ConverterParameter = StatusChip.VisibilityPart });
      // The tooltip shows the raw status text, without the converter.
      border.SetBinding(FrameworkElement.ToolTipProperty, new Binding(path));
      border.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 2, 0, 2));
      var text = new FrameworkElementFactory(typeof(TextBlock));
      text.SetBinding(TextBlock.TextProperty, new Binding(path) { Converter = StatusChip.Instance, ConverterParameter = StatusChip.TextPart });
      text.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
      border.AppendChild(text);
      return new DataTemplate { VisualTree = border };
    }

    /// <summary>Kleur-chip per status: gaat mee groen, valt weg rood, let op oranje, rest grijs.</summary>
    private sealed class StatusChip : IValueConverter {
      /// <summary>
      /// One shared instance serves all bindings; Convert keeps no state between calls.
      /// </summary>
      public static readonly StatusChip Instance = new StatusChip();
      private static readonly string[] GoesThrough = new[] { "Wordt geïnd", "Factuur wordt gemaakt", "Wordt aangerekend" };
      private const string Dropped = "Valt weg:";
      private const string Attention = "Let op:";
      public const string StylePart = "style";
      public const string TextPart = "text";
      public const string VisibilityPart = "visibility";
      public object Convert(object aValue, Type aTargetType, object aParameter, CultureInfo aCulture) {
        // Null or non-string values become empty, which falls through to grey, an empty label and
        // a collapsed chip.
        var s = (aValue as string ?? string.Empty).Trim();
        string key;
        string label;
        // Prefixes are tested in this order. Example: "Wordt geïnd (SEPA)" has '(' at index 12,
        // Substring(13) is "SEPA)", and TrimEnd leaves "SEPA", giving the label "mee · SEPA";
        // without a '(' the label is just "mee".
        if (GoesThrough.Any(g => s.StartsWith(g, StringComparison.OrdinalIgnoreCase))) {
          var detail = s.IndexOf('(');
          key = "ChipGreen";
          label = T.Or("lblMonthlyClosingIncluded", "mee") + (detail > 0 ? " · " + s.Substring(detail + 1).TrimEnd(')').Trim() : "");
        } else if (s.StartsWith(Dropped, StringComparison.OrdinalIgnoreCase)) {
          key = "ChipRed";
          // The text after the prefix becomes the detail, e.g. "Valt weg: geen mandaat" gives
          // "valt weg · geen mandaat".
          label = T.Or("lblMonthlyClosingDroppedChip", "valt weg") + " · " + s.Substring(Dropped.Length).Trim();
        } else if (s.StartsWith(Attention, StringComparison.OrdinalIgnoreCase)) {
          key = "ChipOrange";
          label = T.Or("lblMonthlyClosingAttention", "let op") + " · " + s.Substring(Attention.Length).Trim();
        } else {
          key = "ChipGrey";
          label = s;
        }
        switch (aParameter as string) {
          // Without an application, or when the key is not found, this is null and the border
          // keeps its default look.
          case StylePart: return Application.Current?.TryFindResource(key) as Style;
          // Visibility depends only on whether the trimmed status is non-empty.
          case VisibilityPart: return s.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
          default: return label;
        }
      }
      /// <summary>
      /// The bindings are only read, so nothing is written back.
      /// </summary>
      public object ConvertBack(object aValue, Type aTargetType, object aParameter, CultureInfo aCulture) {
        return Binding.DoNothing;
      }
    }

    /// <summary>
    /// A new Style is built for each column that asks for one.
    /// </summary>
    private static Style RightText() {
      return new Style(typeof(TextBlock)) {
        Setters = {
          new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right),
          new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center)
        }
      };
    }

    private void Export() {
      try {
        var client = (System.Windows.Application.Current as App)?.ClientSettings;
        string folder = null;
        try {
          // Reading the saved folder may fail; that is ignored. An empty or missing folder falls
          // back to the user's Documents folder.
          folder = client?.SaveAsFolder?.TrimEnd('\\');
        } catch { }
        if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder)) folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        var safeName = _title;
        // Characters that are invalid in a file name become spaces; a blank result falls back to
        // "Export".
        foreach (var ch in Path.GetInvalidFileNameChars()) safeName = safeName.Replace(ch, ' ');

        var save = new Microsoft.Win32.SaveFileDialog {
          InitialDirectory = folder,
          FileName = (string.IsNullOrWhiteSpace(safeName) ? "Export" : safeName.Trim()) + ".xlsx",
          DefaultExt = ".xlsx",
          Filter = "Excel (*.xlsx)|*.xlsx"
        };
        // A cancelled dialog returns before anything is written.
        if (save.ShowDialog(this) != true) return;

        using (var wb = new ClosedXML.Excel.XLWorkbook()) {
          var wsName = _title;
          // Excel sheet names may not contain these characters and may not exceed 31 characters,
          // so the title is cleaned and cut to fit.
          foreach (var ch in ":\\/?*[]") wsName = wsName.Replace(ch, ' ');
          if (wsName.Length > 31) wsName = wsName.Substring(0, 31);
          var ws = wb.Worksheets.Add(string.IsNullOrWhiteSpace(wsName) ? "Export" : wsName);

          // Row 1 holds the bold column names, and the data starts at row 2.
          for (var c = 0; c < _table.Columns.Count; c++) {
            ws.Cell(1, c + 1).Value = _table.Columns[c].ColumnName;
            ws.Cell(1, c + 1).Style.Font.SetBold();
          }
          var excelRow = 2;
          // Rows come from the same DefaultView the grid is bound to, so a row filter or sort on
          // that view also applies here.
          foreach (DataRowView rowView in _table.DefaultView) {
            for (var c = 0; c < _table.Columns.Count; c++) {
              var cell = ws.Cell(excelRow, c + 1);
              var val = rowView[c];
              // Null and DBNull cells are left empty in the sheet.
              if (val == null || val is DBNull) continue;
              // Dates, numbers and booleans are written as typed values, so Excel keeps them as
              // real dates and numbers. Anything else, including the status, is written as its raw
              // text rather than the chip label.
              switch (val) {
                case DateTime dt: cell.Value = dt; cell.Style.DateFormat.Format = "dd/MM/yyyy HH:mm"; break;
                case int i: cell.Value = i; break;
                case decimal d: cell.Value = d; break;
                case double db: cell.Value = db; break;
                case bool b: cell.Value = b; break;
                default: cell.Value = val.ToString(); break;
              }
            }
            excelRow++;
          }
          // Column widths are fitted only after all rows are filled, so they match the full
          // content.
          for (var c = 1; c <= _table.Columns.Count; c++) ws.Column(c).AdjustToContents();
          wb.SaveAs(save.FileName);
        }
        try {
          // The chosen folder is stored only after a successful save; a failure to store it is
          // ignored.
          if (client != null) client.SaveAsFolder = Path.GetDirectoryName(save.FileName);
        } catch { }
      } catch (Exception exc) {
        DebugLog.Warn("maandafsluiting: exporteren: " + exc, "MonthlyClosing");
        MessageDialog.Warn(this, "Exporteren", exc.Message);
      }
    }
  }

  /// <summary>Klantenlijst-rij met selectievinkje.</summary>
  public sealed class MonthlyClosingClientRow : ObservableObject {
    public Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing.MollieInvoiceClient Client { get; set; }
    public int MemberId { get; set; }
    public string ClientId { get; set; }
    private bool _selected;
    /// <summary>
    /// Selected and Name store through the base class's Set helper, unlike the plain
    /// auto-properties above.
    /// </summary>
    public bool Selected { get { return _selected; } set { Set(ref _selected, value); } }
    private string _name = string.Empty;
    /// <summary>
    /// A null name is stored as an empty string, so Name never returns null.
    /// </summary>
    public string Name { get { return _name; } set { Set(ref _name, value ?? string.Empty); } }
  }
}
