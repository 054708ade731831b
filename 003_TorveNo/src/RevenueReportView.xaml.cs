/*
 * Shows the view model's revenue DataTable in a DataGrid whose columns are rebuilt each time the
 * model raises DataChanged. Amount columns get money text and red negatives, and VAT, cash/invoice
 * and pay-method columns are tagged with a group caption. UpdateBand draws these captions on a
 * canvas above the grid, lined up with column widths and horizontal scroll. Selecting cells sends
 * their sum to the view model, and print, PDF and Excel buttons export the current data. The last
 * Excel path is reused until new data arrives.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon.Customs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace TorveNo
{
  public partial class RevenueReportView : UserControl
  {
    readonly RevenueReportViewModel _vm;
    readonly ConnectedUser _user;
    /// <summary>
    /// Set after a successful Excel save and cleared in BuildColumns, so repeated exports of the
    /// same data propose the same file.
    /// </summary>
    string _lastExcel;                               //onthouden ExcelPath languit
    /// <summary>
    /// The computed difference column, or null when the data has no differences.
    /// </summary>
    DataGridColumn _diffColumn;                      //tijdelijk verbergen bij Excel
    /// <summary>
    /// Group caption per amount column; columns with no entry break up the band and get no caption.
    /// </summary>
    readonly Dictionary<DataGridColumn, string> _groups = new Dictionary<DataGridColumn, string>();

    public RevenueReportView(ConnectedUser aUser)
    {
      InitializeComponent();
      _user = aUser;
      _vm   = new RevenueReportViewModel(aUser);
      // Both dialogs use this control's window as owner.
      _vm.Warn     = aText => MessageDialog.Warn(Window.GetWindow(this), aText);
      _vm.Ask      = aText => MessageDialog.Ask(Window.GetWindow(this), aText);
      _vm.DataChanged += BuildColumns;
      DataContext = _vm;
      period.MonthChoiceText = T.Or("LBLMONTHLY", "Maandelijks");
    }

    /// <summary>
    /// Resets all state tied to the old columns first; clearing _bandKey forces the next UpdateBand
    /// to redraw. When there is no table the band is still updated so old captions disappear.
    /// </summary>
    void BuildColumns()
    {
      grid.Columns.Clear();
      _groups.Clear();
      _diffColumn = null;
      _bandKey = null;
      _lastExcel = null;                               //nieuwe ontvangsten = nieuwe sheet
      DataTable aTable = _vm.Data;
      BuildRowStyle();
      if (aTable == null)
      {
        UpdateBand();
        return;
      }

      // The description column always comes first; the others follow the table's column order.
      grid.Columns.Add(new DataGridTextColumn
      {
        Header = T.Or("lblrevenueGroup", "Omzetgroep"),
        Binding = new Binding("[description]"),
        SortMemberPath = "description",
        Width = 220
      });

      foreach (DataColumn aCol in aTable.Columns)
      {
        if (RevenueReportViewModel.IsHiddenColumn(aCol.ColumnName) || aCol.ColumnName == "description") continue;
        string aHeader = aCol.ColumnName == "total"
          ? T.Or("lbltotal2", "Totaal")
          : (string.IsNullOrEmpty(aCol.Caption) ? aCol.ColumnName : aCol.Caption);
        // The indexer binding reads the row by column name, and SortMemberPath is also the name
        // Grid_SelectedCellsChanged uses to read cell values.
        DataGridTextColumn aAmount = new DataGridTextColumn
        {
          Header = aHeader,
          Binding = new Binding("[" + aCol.ColumnName + "]") { Converter = new MoneyText(_vm) },
          SortMemberPath = aCol.ColumnName,
          ElementStyle = AmountStyle(new Binding("[" + aCol.ColumnName + "]") { Converter = IsNegative.Instance },
                                     "ChipRedText"),
          Width = new DataGridLength(1, DataGridLengthUnitType.Auto),
          MinWidth = 90
        };
        grid.Columns.Add(aAmount);
        // All VAT columns and EXVAT share one caption, as do the two invoiced columns and the pay
        // columns, so adjacent columns of one kind merge into one band entry.
        if (RevenueReportViewModel.IsVatColumn(aCol) || aCol.ColumnName == "EXVAT")
          _groups[aAmount] = T.Or("lblVatRate", "BTW-tarief").ToUpperInvariant();
        else if (aCol.ColumnName == "__invoiced" || aCol.ColumnName == "__not_invoiced")
          _groups[aAmount] = (T.Or("lblnotinvoiced", "Kas") + "/" + T.Or("lblinvoiced", "Factuur")).ToUpperInvariant();
        else if (RevenueReportViewModel.IsPayColumn(aCol))
          _groups[aAmount] = T.Or("lblPayMethod", "Betaalwijze").ToUpperInvariant() + " (" +
                             T.Or("lblDetails1", "Details") + ")";
      }
      if (_vm.HasDifferences)
      {
        // Binds the whole row because the view model computes the difference from the row. It has
        // no SortMemberPath, so selection sums skip it.
        _diffColumn = new DataGridTextColumn
        {
          Header = T.Or("lblDifference", "Verschil"),
          Binding = new Binding(".") { Converter = new DiffText(_vm) },
          ElementStyle = AmountStyle(new Binding(".") { Converter = new DiffNonZero(_vm) },
                                     "ChipOrangeText"),
          Width = new DataGridLength(1, DataGridLengthUnitType.Auto),
          MinWidth = 90,
        };
        grid.Columns.Add(_diffColumn);
      }
      UpdateBand();
    }

    /// <summary>
    /// Based on the right-aligned cell style, with tabular numerals so digits line up. The trigger
    /// sets the text to the given brush resource when aFlag yields true.
    /// </summary>
    Style AmountStyle(Binding aFlag, string aBrush)
    {
      Style aStyle = new Style(typeof(TextBlock), TryFindResource("ExeCellRight") as Style);
      aStyle.Setters.Add(new Setter(System.Windows.Documents.Typography.NumeralAlignmentProperty, System.Windows.FontNumeralAlignment.Tabular));
      DataTrigger aTrigger = new DataTrigger { Binding = aFlag, Value = true };
      aTrigger.Setters.Add(new Setter(TextBlock.ForegroundProperty, new System.Windows.DynamicResourceExtension(aBrush)));
      aStyle.Triggers.Add(aTrigger);
      return aStyle;
    }

    /// <summary>
    /// Rows whose FontStyle value is BOLD or ITALIC get that font, and rows the view model marks as
    /// band rows get the header background.
    /// </summary>
    void BuildRowStyle()
    {
      Style aStyle = new Style(typeof(DataGridRow), TryFindResource(typeof(DataGridRow)) as Style);
      DataTrigger aBold = new DataTrigger { Binding = new Binding("[FontStyle]"), Value = "BOLD" };
      aBold.Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
      DataTrigger aItalic = new DataTrigger { Binding = new Binding("[FontStyle]"), Value = "ITALIC" };
      aItalic.Setters.Add(new Setter(Control.FontStyleProperty, FontStyles.Italic));
      DataTrigger aBand = new DataTrigger { Binding = new Binding(".") { Converter = new BandRow(_vm) }, Value = true };
      aBand.Setters.Add(new Setter(Control.BackgroundProperty, new System.Windows.DynamicResourceExtension("CardGridHeader")));
      aStyle.Triggers.Add(aBold);
      aStyle.Triggers.Add(aItalic);
      aStyle.Triggers.Add(aBand);
      grid.RowStyle = aStyle;
    }

    /// <summary>
    /// Layout passes can come often; the key check in UpdateBand skips the rebuild when nothing
    /// moved.
    /// </summary>
    void Grid_LayoutUpdated(object sender, EventArgs e)
    {
      UpdateBand();
    }

    string _bandKey;
    ScrollViewer _scroll;

    /// <summary>
    /// Walks visible columns in display order and merges runs of equal captions. The running x
    /// starts at minus the scroll offset, so positions are on screen. Example at scroll 0 with
    /// widths 220 (no group), 90 VAT, 90 VAT, 100 pay: the VAT run gives X 220, width 180, and pay
    /// gives X 400, width 100. Runs without a caption are never added.
    /// </summary>
    void UpdateBand()
    {
      // Cached once found; before the grid's template exists the search returns null and is
      // retried on the next call.
      if (_scroll == null) _scroll = FindChild<ScrollViewer>(grid);
      double horizontal = -(_scroll?.HorizontalOffset ?? 0);
      var aGroups = new List<(string Name, double X, double Width)>();
      string aCurrent = null;
      double aStart = 0, aWidth = 0;
      foreach (DataGridColumn aCol in grid.Columns.Where(c => c.Visibility == Visibility.Visible).OrderBy(c => c.DisplayIndex))
      {
        double aColWidth = aCol.ActualWidth;
        _groups.TryGetValue(aCol, out string aGroup);
        if (aCurrent != null && aCurrent == aGroup) { aWidth += aColWidth; horizontal += aColWidth; continue; }
        if (aCurrent != null) aGroups.Add((aCurrent, aStart, aWidth));
        aCurrent = aGroup;
        aStart = horizontal;
        aWidth = aColWidth;
        horizontal += aColWidth;
      }
      if (aCurrent != null) aGroups.Add((aCurrent, aStart, aWidth));
      // Names with rounded positions form the key, so sub-pixel changes do not rebuild the band.
      var aKey = string.Join("|", aGroups.Select(p => p.Name + "@" + Math.Round(p.X) + "+" + Math.Round(p.Width)));
      if (aKey == _bandKey) return;
      _bandKey = aKey;
      band.Children.Clear();
      band.Visibility = aGroups.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
      foreach (var aGroup in aGroups)
      {
        TextBlock aText = new TextBlock
        {
          Text = aGroup.Name,
          FontSize = 10,
          FontWeight = FontWeights.SemiBold,
          TextAlignment = TextAlignment.Center,
          TextTrimming = TextTrimming.CharacterEllipsis,
          Margin = new Thickness(0, 3, 0, 2)
        };
        aText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridHeaderText");
        Border aBorder = new Border
        {
          Width = Math.Max(0, aGroup.Width - 12),
          BorderThickness = new Thickness(0, 0, 0, 1),
          Child = aText
        };
        aBorder.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
        Canvas.SetLeft(aBorder, aGroup.X + 6);
        Canvas.SetTop(aBorder, 0);
        band.Children.Add(aBorder);
      }
    }

    /// <summary>
    /// Depth-first search that returns the first descendant of the type, or null for a null parent
    /// or no match.
    /// </summary>
    static TChild FindChild<TChild>(DependencyObject aParent) where TChild : DependencyObject
    {
      if (aParent == null) return null;
      for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(aParent); i++)
      {
        DependencyObject aChild = System.Windows.Media.VisualTreeHelper.GetChild(aParent, i);
        if (aChild is TChild aTyped) return aTyped;
        TChild aFound = FindChild<TChild>(aChild);
        if (aFound != null) return aFound;
      }
      return null;
    }

    /// <summary>
    /// Counts every selected cell but only sums decimal or double values read through the column's
    /// SortMemberPath. Selecting only description or difference cells therefore reports 0, and an
    /// empty selection reports null.
    /// </summary>
    void Grid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
    {
      decimal aSum = 0;
      int aCount = 0;
      foreach (DataGridCellInfo aCell in grid.SelectedCells)
      {
        aCount++;
        string aPath = aCell.Column?.SortMemberPath;
        if (string.IsNullOrEmpty(aPath)) continue;
        DataRowView aRow = aCell.Item as DataRowView;
        if (aRow == null || !aRow.Row.Table.Columns.Contains(aPath)) continue;
        object aValue = aRow[aPath];
        if (aValue is decimal aDec) aSum += aDec;
        else if (aValue is double aDouble) aSum += (decimal)aDouble;
      }
      _vm.SetSelectedTotal(aCount > 0 ? (decimal?)aSum : null);
    }

    void Print_Click(object sender, RoutedEventArgs e)
    {
      // Print and PDF pass the searched options and report period from the view model; any
      // exception becomes a warning.
      if (_vm.Data == null) return;
      try { RevenueReportPrint.Preview(Window.GetWindow(this), _user, _vm.Data, _vm.SearchedVat, _vm.SearchedDetails, _vm.SearchedInvoiced, _vm.ReportFrom, _vm.ReportTo); }
      catch (Exception aEx) { MessageDialog.Warn(Window.GetWindow(this), aEx.Message); }
    }

    void Pdf_Click(object sender, RoutedEventArgs e)
    {
      if (_vm.Data == null) return;
      try { RevenueReportPrint.SavePdf(Window.GetWindow(this), _user, _vm.Data, _vm.SearchedVat, _vm.SearchedDetails, _vm.SearchedInvoiced, _vm.ReportFrom, _vm.ReportTo); }
      catch (Exception aEx) { MessageDialog.Warn(Window.GetWindow(this), aEx.Message); }
    }

    void Excel_Click(object sender, RoutedEventArgs e)
    {
      if (_vm.Data == null) return;
      try
      {
        Dictionary<int, string> aPayNames = new Dictionary<int, string>();
        // Pay-method names are optional: a failure here leaves the map as it was and the export
        // continues.
        try { foreach (PayMethod aPay in _user.PayMethods) aPayNames[aPay.Id] = aPay.Description; }
        catch { }
        RevenueExcelFormulas aFormulas = new RevenueExcelFormulas(_vm.Data, grid.Columns, aPayNames);
        // The finally block shows the column again even when the save throws.
        if (_diffColumn != null) _diffColumn.Visibility = Visibility.Collapsed;   //rekenkolom hoort niet in het rekenblad
        try
        {
          string aSaved = ExcelExport.Save(Window.GetWindow(this), grid, _lastExcel ?? _vm.ExportName, (Application.Current as App)?.ClientSettings, _vm.ExcelSheet, _vm.ExcelTitle, aFormulas.For);
          // A null result keeps the earlier path.
          if (aSaved != null) _lastExcel = aSaved;
        }
        finally { if (_diffColumn != null) _diffColumn.Visibility = Visibility.Visible; }
      }
      catch (Exception aEx) { MessageDialog.Warn(Window.GetWindow(this), aEx.Message); }
    }

    /// <summary>
    /// Decimal and double values go through SignedMoney; anything else, such as DBNull, shows as
    /// empty text.
    /// </summary>
    sealed class MoneyText : IValueConverter
    {
      readonly RevenueReportViewModel _vm;
      public MoneyText(RevenueReportViewModel aVm) { _vm = aVm; }
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        if (value is decimal aDec) return _vm.SignedMoney(aDec);
        if (value is double aDouble) return _vm.SignedMoney((decimal)aDouble);
        return string.Empty;
      }
      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        return Binding.DoNothing;
      }
    }

    //negatieve bedragen (creditnota's/retouren) rood tussen de andere bedragen
    sealed class IsNegative : IValueConverter
    {
      /// <summary>
      /// Stateless, so a single shared instance serves every column.
      /// </summary>
      public static readonly IsNegative Instance = new IsNegative();
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        if (value is decimal aDec) return aDec < 0;
        if (value is double aDouble) return aDouble < 0;
        // Non-numeric values such as DBNull are never colored.
        return false;
      }
      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        return Binding.DoNothing;
      }
    }

    //het verschil op die rij; leeg als er geen is
    sealed class DiffText : IValueConverter
    {
      readonly RevenueReportViewModel _vm;
      public DiffText(RevenueReportViewModel aVm) { _vm = aVm; }
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        // Items that are not DataRowView pass a null row to DifferenceOf.
        decimal? aDiff = _vm.DifferenceOf((value as DataRowView)?.Row);
        return aDiff.HasValue ? _vm.SignedMoney(aDiff.Value) : string.Empty;
      }
      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        return Binding.DoNothing;
      }
    }

    //oranje vanaf een verschil, anders het gewone bedrag
    sealed class DiffNonZero : IValueConverter
    {
      readonly RevenueReportViewModel _vm;
      public DiffNonZero(RevenueReportViewModel aVm) { _vm = aVm; }
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        decimal? aDiff = _vm.DifferenceOf((value as DataRowView)?.Row);
        // Differences below one cent stay uncolored; for example, 0.004 gives false and 0.01 gives
        // true.
        return aDiff.HasValue && Math.Abs(aDiff.Value) >= 0.01m;
      }
      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        return Binding.DoNothing;
      }
    }

    sealed class BandRow : IValueConverter
    {
      readonly RevenueReportViewModel _vm;
      public BandRow(RevenueReportViewModel aVm) { _vm = aVm; }
      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        // The result drives the band background trigger in BuildRowStyle.
        return _vm.IsBandRow((value as DataRowView)?.Row);
      }
      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
        return Binding.DoNothing;
      }
    }
  }
}
