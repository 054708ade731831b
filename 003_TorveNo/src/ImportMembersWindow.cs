/*
 * Reads the first worksheet of an Excel file into rows of cell values, shows one row per header
 * column with a mapping target the user can change, and hands the sheet plus mappings to
 * MemberImport to import members or leads on a background task; it can also import pictures from a
 * chosen folder. Two fields carry the state: _sheet is set by ReadFile and is required by the
 * member and lead imports, and _busy blocks closing, Escape and re-entry while also disabling the
 * controls through SetButtons. Import messages arrive on the worker thread through LogFromImport
 * and are queued to the dispatcher. FlushLog waits for them before the result dialog appears, and
 * Saved becomes true after any import that finishes without throwing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo {

  /// <summary>
  /// Importeert leden, leads en foto's uit een Excel-bestand of een map met foto's.
  /// </summary>
  internal sealed class ImportMembersWindow : Window {

    /// <summary>
    /// Supplies the club (AllowSales, Id) and the current employee, and is passed to every
    /// MemberImport.
    /// </summary>
    private readonly ConnectedUser _user;

    /// <summary>
    /// Set to true after any import finishes without an exception and never set back to false.
    /// </summary>
    public bool Saved {
      get; private set;
    }

    /// <summary>
    /// Holds one row per cell of the sheet's first row, in sheet column order, so Mapping() yields
    /// a list aligned by index with each object[] row.
    /// </summary>
    private readonly ObservableCollection<ImportMembersColumnRow> _columns = new ObservableCollection<ImportMembersColumnRow>();
    /// <summary>
    /// Rows are only appended on the UI thread, through AddLog.
    /// </summary>
    private readonly ObservableCollection<ImportMembersLogRow>    _log     = new ObservableCollection<ImportMembersLogRow>();

    private readonly DataGrid _columnsGrid = new DataGrid();
    private readonly DataGrid _logGrid     = new DataGrid();
    /// <summary>
    /// Accepts digits only, by typing or pasting, and is parsed by MaxRecords.
    /// </summary>
    private readonly TextBox  _max         = new TextBox();

    private MenuItem                   _onlyWithoutSubscription;
    private DataGridComboBoxColumn     _mappingColumn;
    private Button                     _read;
    private Button                     _importMembers, _importLeads, _importPictures, _optionsButton;
    private readonly ContextMenu       _options = new ContextMenu();

    /// <summary>
    /// Holds the whole first worksheet with the header row at index 0; it is null until a read
    /// succeeds and is reset to null when a read starts or fails.
    /// </summary>
    private List<object[]> _sheet;
    /// <summary>
    /// True while a read or import runs; it is changed only through SetBusy so the controls stay in
    /// step.
    /// </summary>
    private bool           _busy;

    /// <summary>
    /// Build must run before SetButtons, because SetButtons uses the buttons that Build assigns.
    /// </summary>
    public ImportMembersWindow(Window aOwner, ConnectedUser aUser) {
      _user = aUser;

      Title = T.Or("ttlImportMembers", "Leden importeren");
      MemberConfigUi.SetupWindow(this, aOwner, "Invoices/gear.png", 1100, 720, 840, 520);
      Content = Build();
      SetButtons();

      // Cancelling the close keeps the window alive while a background task still posts log rows
      // and awaits back into it.
      Closing    += (s, e) => {
        // Tijdens de handeling mag het venster niet sluiten.
        if (_busy) {
          e.Cancel = true;
        }
      };
      // While a cell is being edited, Escape is left to the grid so it cancels the mapping edit
      // instead of closing the window.
      PreviewKeyDown += (s, e) => {
        if (e.Key == Key.Escape && !_busy && !IsEditingCell()) {
          e.Handled = true;
          Close();
        }
      };
    }

    /// <summary>
    /// Places the toolbar at the top, then a grid with the column mapping on the left and the log
    /// on the right, separated by a splitter.
    /// </summary>
    private UIElement Build() {
      DockPanel lPanel = new DockPanel { Margin = new Thickness(12) };
      lPanel.Children.Add(MemberConfigUi.ScreenTitle(Title));

      StackPanel lBar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
      DockPanel.SetDock(lBar, Dock.Top);

      PackIconLucide lExcelIcon = new PackIconLucide();
      lExcelIcon.SetResourceReference(StyleProperty, "ExeExcelGlyph");
      _read = MemberConfigUi.BarButton(T.Or("btnImportMembers1", "Inlezen"), lExcelIcon);
      _read.Margin = new Thickness(0, 0, 16, 0);
      _read.Click += (s, e) => ReadFile();
      lBar.Children.Add(_read);

      _importMembers = MemberConfigUi.BarButton(T.Or("btnImportMembers2", "Import leden"), BarIcon(PackIconLucideKind.Users));
      _importMembers.Click += (s, e) => ImportMembers();
      lBar.Children.Add(_importMembers);

      _importLeads = MemberConfigUi.BarButton(T.Or("lblSalesModule", "Import leads"), BarIcon(PackIconLucideKind.Users));
      _importLeads.Click += (s, e) => ImportLeads();
      // The leads button is shown only when the current club allows sales; a null club hides it.
      _importLeads.Visibility = _user.CurrentClub?.AllowSales == true ? Visibility.Visible : Visibility.Collapsed;
      lBar.Children.Add(_importLeads);

      _importPictures = MemberConfigUi.BarButton(T.Or("lblpictures", "Import foto's"), BarIcon(PackIconLucideKind.PersonStanding));
      _importPictures.Click += (s, e) => ImportPictures();
      lBar.Children.Add(_importPictures);

      Image lGear = new Image { Width = 16, Height = 16, Source = MemberConfigUi.Png("SubscriptionMaintain/preferences.png") };
      _optionsButton = MemberConfigUi.BarButton(T.Or("lbloptions", "Opties"), lGear);
      // The drop arrow is added only when BarButton returned a StackPanel as content; otherwise
      // the button shows no arrow.
      if (_optionsButton.Content is StackPanel lButtonPanel) {
        System.Windows.Shapes.Path lArrow = new System.Windows.Shapes.Path();
        lArrow.SetResourceReference(StyleProperty, "ExeDropArrow");
        lButtonPanel.Children.Add(lArrow);
      }
      _optionsButton.Margin = new Thickness(16, 0, 6, 0);
      _onlyWithoutSubscription = new MenuItem { Header = T.Or("chkOnlywhenNoSubs", "Enkel zonder lidmaatschap"), IsCheckable = true };
      _options.Items.Add(_onlyWithoutSubscription);
      _options.PlacementTarget = _optionsButton;
      _options.Placement       = PlacementMode.Bottom;
      // A left click opens the options menu below the button; the checkable item is read when a
      // member import starts.
      _optionsButton.Click     += (s, e) => _options.IsOpen = true;
      lBar.Children.Add(_optionsButton);

      TextBlock lLabel = MemberConfigUi.PickerLabel(T.Or("lblMaxRecordsCaption", "Max records"));
      lLabel.Margin = new Thickness(24, 0, 8, 0);
      lBar.Children.Add(lLabel);
      _max.SetResourceReference(StyleProperty, "ExeTextBox");
      _max.Width               = 110;
      _max.TextAlignment       = TextAlignment.Right;
      _max.VerticalAlignment   = VerticalAlignment.Center;
      // Rejects any typed text containing a non-digit, so "-" or "." can never enter the box.
      _max.PreviewTextInput   += (s, e) => {
        if (!e.Text.All(char.IsDigit)) {
          e.Handled = true;
        }
      };
      DataObject.AddPastingHandler(_max, (s, e) => {
        string lText = e.DataObject.GetDataPresent(DataFormats.Text) ? e.DataObject.GetData(DataFormats.Text) as string : null;
        // A pasted value is checked after trimming, so " 25 " is accepted and MaxRecords trims it
        // again.
        if (lText == null || !lText.Trim().All(char.IsDigit)) {
          e.CancelCommand();
        }
      });
      lBar.Children.Add(_max);

      lPanel.Children.Add(lBar);

      // De kolommen en hun mapping links, het verslag van de handeling rechts.
      Grid lGrid = new Grid();
      // Left column starts at 420 pixels, the splitter column is 8 wide, and the log takes the
      // rest; both panes keep at least 260.
      lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(420), MinWidth = 260 });
      lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(8) });
      lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MinWidth = 260 });
      BuildColumnsGrid();
      Border lColumnsCard = MemberConfigUi.GridCard(_columnsGrid);
      Grid.SetColumn(lColumnsCard, 0);
      lGrid.Children.Add(lColumnsCard);
      // PreviousAndNext makes dragging resize the mapping and log columns against each other.
      GridSplitter lSplitter = new GridSplitter {
        Width               = 8,
        HorizontalAlignment = HorizontalAlignment.Stretch,
        VerticalAlignment   = VerticalAlignment.Stretch,
        Background          = Brushes.Transparent,
        ResizeBehavior      = GridResizeBehavior.PreviousAndNext
      };
      Grid.SetColumn(lSplitter, 1);
      lGrid.Children.Add(lSplitter);
      BuildLogGrid();
      Border lLogCard = MemberConfigUi.GridCard(_logGrid);
      Grid.SetColumn(lLogCard, 2);
      lGrid.Children.Add(lLogCard);
      lPanel.Children.Add(lGrid);

      return lPanel;
    }

    private static PackIconLucide BarIcon(PackIconLucideKind aKind) {
      PackIconLucide lIcon = new PackIconLucide { Kind = aKind };
      lIcon.SetResourceReference(StyleProperty, "ExeBarGlyph");
      lIcon.Width  = 16;
      lIcon.Height = 16;
      return lIcon;
    }

    /// <summary>
    /// The first column shows the header text read-only; the second is a combo box bound to the
    /// row's Mapping, offering MemberImport.MappingTargets.
    /// </summary>
    private void BuildColumnsGrid() {
      MemberConfigUi.StyleGrid(_columnsGrid);
      _columnsGrid.ItemsSource = _columns;
      _columnsGrid.Columns.Add(new DataGridTextColumn { Header = T.Or("LBLCOLUMN", "Kolom"), Binding = new Binding("Column"), IsReadOnly = true, Width = 170 });

      // The same small-font item template is used for display and editing, so the cell looks the
      // same when the combo opens.
      FrameworkElementFactory lItem = new FrameworkElementFactory(typeof(TextBlock));
      lItem.SetBinding(TextBlock.TextProperty, new Binding());
      lItem.SetValue(TextBlock.FontSizeProperty, 10.667);
      Style lComboStyle = new Style(typeof(ComboBox));
      lComboStyle.Setters.Add(new Setter(ItemsControl.ItemTemplateProperty, new DataTemplate { VisualTree = lItem }));

      _mappingColumn = new DataGridComboBoxColumn {
        Header              = "Mapping",
        ItemsSource         = MemberImport.MappingTargets,
        SelectedItemBinding = new Binding("Mapping") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
        Width               = new DataGridLength(1, DataGridLengthUnitType.Star),
        MinWidth            = 180,
        ElementStyle        = lComboStyle,
        EditingElementStyle = lComboStyle
      };
      _columnsGrid.Columns.Add(_mappingColumn);

      // Starts editing on the first click of a mapping cell. Cells that are already editing,
      // read-only (the whole grid is while busy) or in another column are left to the default
      // handling.
      _columnsGrid.PreviewMouseLeftButtonDown += (s, e) => {
        DataGridCell lCell = FindParent<DataGridCell>(e.OriginalSource as DependencyObject);
        if (lCell == null || lCell.IsEditing || lCell.IsReadOnly || lCell.Column != _mappingColumn) {
          return;
        }
        if (!lCell.IsFocused) {
          lCell.Focus();
        }
        // Selecting the row before BeginEdit makes the edit apply to the clicked row and not to
        // the previously selected one.
        _columnsGrid.SelectedItem = lCell.DataContext;
        _columnsGrid.BeginEdit(e);
      };
      // Together with the mouse handler above, this opens the drop-down on the same click that
      // starts the edit.
      _columnsGrid.PreparingCellForEdit += (s, e) => {
        // Eén klik moet volstaan om de lijst te openen.
        if (e.EditingElement is ComboBox lCombo) {
          lCombo.IsDropDownOpen = true;
        }
      };
    }

    private void BuildLogGrid() {
      MemberConfigUi.StyleGrid(_logGrid);
      _logGrid.IsReadOnly  = true;
      _logGrid.ItemsSource = _log;
      Style lStyle = new Style(typeof(DataGridRow));
      // Row colours come from each log row's Kind through two converters, one for the background
      // and one for the text.
      lStyle.Setters.Add(new Setter(Control.BackgroundProperty, new Binding("Kind") { Converter = new KindBrush(false) }));
      lStyle.Setters.Add(new Setter(Control.ForegroundProperty, new Binding("Kind") { Converter = new KindBrush(true) }));
      _logGrid.RowStyle = lStyle;
      _logGrid.Columns.Add(new DataGridTextColumn { Header = "Info", Binding = new Binding("Text"), Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
    }

    /// <summary>
    /// Read, pictures, options and the maximum need only an idle window; members and leads also
    /// need a loaded sheet. The mapping grid is read-only while busy.
    /// </summary>
    private void SetButtons() {
      bool lLoaded         = _sheet != null;
      _read.IsEnabled            = !_busy;
      _importMembers.IsEnabled   = !_busy && lLoaded;
      _importLeads.IsEnabled     = !_busy && lLoaded;
      _importPictures.IsEnabled  = !_busy;
      _optionsButton.IsEnabled   = !_busy;
      _max.IsEnabled             = !_busy;
      _columnsGrid.IsReadOnly    = _busy;
    }

    private void SetBusy(bool aBusy) {
      _busy         = aBusy;
      // A null cursor restores the window's normal cursor.
      Cursor        = aBusy ? Cursors.Wait : null;
      SetButtons();
    }

    /// <summary>De escape moet dan vooral bij het bewerken van de mapping helpen.</summary>
    private bool IsEditingCell() {
      // Walks up from the focused element, so focus inside the combo box of an editing cell also
      // counts.
      return FindParent<DataGridCell>(Keyboard.FocusedElement as DependencyObject)?.IsEditing == true;
    }

    /// <summary>De openstaande mapping mag niet verloren gaan als er wordt geïmporteerd.</summary>
    private void CommitEdits() {
      // Commits the cell first and then the row, so a pending combo selection reaches the row's
      // Mapping before Mapping() reads it.
      _columnsGrid.CommitEdit(DataGridEditingUnit.Cell, true);
      _columnsGrid.CommitEdit(DataGridEditingUnit.Row, true);
    }

    private int MaxRecords() {
      // "25" gives 25, while empty text, "0" or a value too large for an int such as "9999999999"
      // gives 0.
      return int.TryParse((_max.Text ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out int lValue) && lValue > 0 ? lValue : 0;
    }

    /// <summary>
    /// A null text becomes empty; scrolling keeps the newest message in view. This method must run
    /// on the UI thread.
    /// </summary>
    private void AddLog(string aText, MemberImportLogKind aKind) {
      ImportMembersLogRow lRow = new ImportMembersLogRow { Text = aText ?? string.Empty, Kind = aKind };
      _log.Add(lRow);
      _logGrid.ScrollIntoView(lRow);
    }

    /// <summary>De handeling loopt in een taak, de meldingen worden op de dispatcher geboekt.</summary>
    private void LogFromImport(string aText, MemberImportLogKind aKind) {
      // BeginInvoke only queues the row, so the import thread never waits for the UI.
      Dispatcher.BeginInvoke((Action)delegate { AddLog(aText, aKind); }, System.Windows.Threading.DispatcherPriority.Background);
    }

    /// <summary>De laatste meldingen moeten in de grid belanden vooraleer het venster sluit.</summary>
    private Task FlushLog() {
      // Queues an empty action at the same Background priority as the log rows; when it completes,
      // every row queued before it has been added.
      return Dispatcher.InvokeAsync(delegate { }, System.Windows.Threading.DispatcherPriority.Background).Task;
    }

    private void ShowError(string aWhat, Exception ex) {
      // The full exception goes to the debug log, and only its message is shown to the user.
      DebugLog.Warn("leden importeren: " + aWhat + ": " + ex, "Members");
      MessageDialog.Warn(this, ex.Message);
    }

    /// <summary>
    /// Lets the user pick a file, reads it on a worker thread, and builds the column list from the
    /// first row.
    /// </summary>
    private async void ReadFile() {
      Microsoft.Win32.OpenFileDialog lDialog = new Microsoft.Win32.OpenFileDialog { Filter = "Excel Files (*.xls(x))|*.xls;*.xlsx", FilterIndex = 1 };
      if (lDialog.ShowDialog(this) != true) {
        return;
      }
      string  lPath      = lDialog.FileName;
      bool    lOldFormat = string.Equals(Path.GetExtension(lPath), ".xls", StringComparison.OrdinalIgnoreCase);
      // GetTypeFromProgID returns null when Excel is not registered; .xlsx files do not need it.
      if (lOldFormat && Type.GetTypeFromProgID("Excel.Application") == null) {
        // Alleen het oude formaat vergt Excel.
        MessageDialog.Warn(this, T.Get("msgWordNotInstalled"));
        return;
      }

      // Everything is cleared before reading, so a failed read leaves no sheet and no columns, and
      // the import buttons stay disabled.
      _log.Clear();
      _columns.Clear();
      _sheet = null;
      SetBusy(true);
      try {
        // Awaiting from the UI thread brings the rest of the method back onto it, so filling
        // _columns is safe.
        List<object[]> lSheet = await Task.Run(() => lOldFormat ? ReadWithExcel(lPath) : ReadWithClosedXml(lPath));
        _sheet = lSheet;
        int lColumns = lSheet.Count > 0 ? lSheet[0].Length : 0;
        for (int i = 0; i < lColumns; i++) {
          object lTitle = lSheet[0][i];
          _columns.Add(new ImportMembersColumnRow() {
            Column  = lTitle == null ? "EMPTY" : Convert.ToString(lTitle, CultureInfo.CurrentCulture),
            Mapping = lTitle == null ? string.Empty : MemberImport.GuessMapping(lTitle)
          });
        }
      } catch (Exception ex) {
        _sheet = null;
        ShowError("inlezen", ex);
      } finally {
        SetBusy(false);
      }
    }

    /// <summary>
    /// Reads only the first worksheet's used range, row by row; every row has the same length, and
    /// a sheet with no used range gives an empty list.
    /// </summary>
    private static List<object[]> ReadWithClosedXml(string aPath) {
      List<object[]> lRows = new List<object[]>();
      // FileShare.ReadWrite lets the file be read while another process still has it open for
      // writing.
      using (FileStream lStream = new FileStream(aPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
      using (ClosedXML.Excel.XLWorkbook lWorkbook = new ClosedXML.Excel.XLWorkbook(lStream)) {
        ClosedXML.Excel.IXLRange lUsed = lWorkbook.Worksheet(1).RangeUsed();
        if (lUsed == null) {
          return lRows;
        }
        int lRowCount    = lUsed.RowCount();
        int lColumnCount = lUsed.ColumnCount();
        // Indices are relative to the used range, so empty rows and columns before it are not
        // included; a range starting at C3 puts C3 at row 0, index 0.
        for (int i = 1; i <= lRowCount; i++) {
          object[] lRow = new object[lColumnCount];
          for (int c = 1; c <= lColumnCount; c++) {
            lRow[c - 1] = CellValue(lUsed.Cell(i, c));
          }
          lRows.Add(lRow);
        }
      }
      return lRows;
    }

    /// <summary>De getoonde waarde van de cel: een formulecel haalt de berekende waarde.</summary>
    private static object CellValue(ClosedXML.Excel.IXLCell aCell) {
      ClosedXML.Excel.XLCellValue lValue;
      // The cached formula result is preferred; if reading it throws, the plain value is used, and
      // if that throws too the cell counts as empty.
      try { lValue = aCell.CachedValue; } catch { try { lValue = aCell.Value; } catch { return null; } }
      if (lValue.IsBlank) {
        return null;
      }
      if (lValue.IsBoolean) {
        return lValue.GetBoolean();
      }
      if (lValue.IsNumber) {
        return lValue.GetNumber();
      }
      if (lValue.IsDateTime) {
        return lValue.GetDateTime();
      }
      if (lValue.IsTimeSpan) {
        // A time span becomes a fraction of days, so 6 hours gives 0.25.
        return lValue.GetTimeSpan().TotalDays;
      }
      if (lValue.IsText) {
        return lValue.GetText();
      }
      if (lValue.IsError) {
        // An error cell is kept as its error name in text rather than being dropped.
        return lValue.GetError().ToString();
      }
      return lValue.ToString();
    }

    // Het oude formaat openen vergt Microsoft Excel, dat laat gebonden via COM wordt
    // aangesproken; de COM-objecten worden in alle gevallen vrijgegeven.

    private static List<object[]> ReadWithExcel(string aPath) {
      // The thread culture is set to en-US for the COM calls and restored in the finally block,
      // even when opening fails.
      List<object[]> lRows = new List<object[]>();
      CultureInfo   lCulture  = Thread.CurrentThread.CurrentCulture;
      dynamic       lApp      = null;
      dynamic       lWorkbook = null;
      dynamic       lSheet    = null;
      dynamic       lRange    = null;
      try {
        Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
        lApp               = Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application"));
        lApp.Visible       = false;
        lApp.DisplayAlerts = false;
        // The workbook is opened read-only, and alerts are off so Excel shows no dialog on the
        // hidden instance.
        lWorkbook          = lApp.Workbooks.Open(aPath, true, ReadOnly: true);
        lSheet             = lWorkbook.Worksheets[1];
        lRange             = lSheet.UsedRange;
        object lValues     = lRange.Value;
        // A multi-cell UsedRange returns a 2D array that can start at 1; with bounds 1..3 a row
        // gets length 3 and cell c goes to index c - 1.
        if (lValues is object[,] lData) {
          int lFirstRow    = lData.GetLowerBound(0);
          int lLastRow     = lData.GetUpperBound(0);
          int lFirstColumn = lData.GetLowerBound(1);
          int lLastColumn  = lData.GetUpperBound(1);
          for (int r = lFirstRow; r <= lLastRow; r++) {
            object[] lRow = new object[lLastColumn - lFirstColumn + 1];
            for (int c = lFirstColumn; c <= lLastColumn; c++) {
              // DBNull becomes null, matching how the ClosedXML reader reports blank cells.
              lRow[c - lFirstColumn] = lData[r, c] is DBNull ? null : lData[r, c];
            }
            lRows.Add(lRow);
          }
        } else if (lValues != null) {
          // A single-cell range returns a scalar, which becomes one row with one column.
          lRows.Add(new object[] { lValues });
        }
      } finally {
        // Casting to object keeps the null check from being dispatched dynamically to the COM
        // object.
        if ((object)lWorkbook != null) {
          try { lWorkbook.Close(false); } catch { }
        }
        if ((object)lApp != null) {
          try { lApp.Quit(); } catch { }
        }
        // Releases range, sheet, workbook and application in that order, each in its own try, so
        // one failure does not skip the others.
        foreach (object lObject in new object[] { lRange, lSheet, lWorkbook, lApp }) {
          try { if (lObject != null && System.Runtime.InteropServices.Marshal.IsComObject(lObject)) { System.Runtime.InteropServices.Marshal.FinalReleaseComObject(lObject); } } catch { }
        }
        Thread.CurrentThread.CurrentCulture = lCulture;
      }
      return lRows;
    }

    /// <summary>
    /// Returns one target per sheet column in column order; null mappings become empty strings.
    /// </summary>
    private List<string> Mapping() {
      return _columns.Select(c => c.Mapping ?? string.Empty).ToList();
    }

    private string EmployeeName() {
      return _user.CurrentEmployee?.FullName ?? string.Empty;
    }

    /// <summary>
    /// Returns 0 when there is no current club.
    /// </summary>
    private int OwnerId() {
      return _user.CurrentClub?.Id ?? 0;
    }

    /// <summary>
    /// Everything the worker needs is captured on the UI thread first, because the task must not
    /// touch controls.
    /// </summary>
    private async void ImportMembers() {
      if (_sheet == null || _busy) {
        return;
      }
      CommitEdits();
      List<string> lMapping   = Mapping();
      // The auto-create question is asked only when some column is mapped to "SUBSCRIPTION".
      bool         lAutoCreate = lMapping.Contains("SUBSCRIPTION") && MessageDialog.Ask(this, T.Or("msgAutoCreateSubscriptionTypes", "Ontbrekende abonnementstypes automatisch aanmaken?"));
      bool         lOnlyWithout = _onlyWithoutSubscription.IsChecked;
      int          lMax         = MaxRecords();
      string       lEmployee    = EmployeeName();
      int          lOwner       = OwnerId();
      // The import works on this local reference, not on the field.
      List<object[]> lSheet     = _sheet;
      SetBusy(true);
      try {
        int lCount = await Task.Run(() => new MemberImport(_user, lSheet, lMapping, LogFromImport).ImportMembers(lAutoCreate, lOnlyWithout, lMax, lEmployee, lOwner));
        await FlushLog();
        Saved = true;
        // Busy is cleared before the result dialog, so the controls are usable again while it is
        // shown.
        SetBusy(false);
        MessageDialog.Info(this, ClubUtilities.ResolvePlural(T.Get("msgMembersImported", lCount), lCount));
      } catch (Exception ex) {
        await FlushLog();
        SetBusy(false);
        ShowError("leden", ex);
      }
    }

    /// <summary>
    /// Works like the member import, but without the subscription options.
    /// </summary>
    private async void ImportLeads() {
      if (_sheet == null || _busy) {
        return;
      }
      CommitEdits();
      List<string> lMapping = Mapping();
      int          lMax     = MaxRecords();
      string       lEmployee = EmployeeName();
      int          lOwner    = OwnerId();
      List<object[]> lSheet  = _sheet;
      SetBusy(true);
      try {
        int lCount = await Task.Run(() => new MemberImport(_user, lSheet, lMapping, LogFromImport).ImportLeads(lMax, lEmployee, lOwner));
        await FlushLog();
        Saved = true;
        SetBusy(false);
        MessageDialog.Info(this, ClubUtilities.ResolvePlural(T.Get("msgprospectscreated", lCount), lCount));
      } catch (Exception ex) {
        await FlushLog();
        SetBusy(false);
        ShowError("leads", ex);
      }
    }

    /// <summary>
    /// Needs no loaded sheet; a cancelled or empty folder choice does nothing.
    /// </summary>
    private async void ImportPictures() {
      if (_busy) {
        return;
      }
      string lFolder;
      using (System.Windows.Forms.FolderBrowserDialog lDialog = new System.Windows.Forms.FolderBrowserDialog()) {
        lFolder = lDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? lDialog.SelectedPath : null;
      }
      if (string.IsNullOrEmpty(lFolder)) {
        return;
      }
      SetBusy(true);
      try {
        // LoadImage is passed to MemberImport as the loader for each picture file.
        await Task.Run(() => new MemberImport(_user, LogFromImport).ImportPictures(lFolder, LoadImage));
        await FlushLog();
        Saved = true;
      } catch (Exception ex) {
        await FlushLog();
        ShowError("foto's", ex);
      } finally {
        SetBusy(false);
      }
    }

    /// <summary>
    /// Laadt een afbeelding; wat GDI+ niet kan lezen, wordt via WPF eerst naar PNG omgezet.
    /// </summary>
    private static System.Drawing.Image LoadImage(string aFile) {
      // The bytes are read once and reused, so the fallback decoder does not read the file a
      // second time.
      byte[] lBytes = File.ReadAllBytes(aFile);
      try {
        using (MemoryStream lMemoryStream = new MemoryStream(lBytes))
        using (System.Drawing.Image lImage = System.Drawing.Image.FromStream(lMemoryStream)) {
          // Een kopie, zodat de afbeelding los staat van de stream.
          return new System.Drawing.Bitmap(lImage);
        }
      } catch (Exception ex) when (ex is ArgumentException || ex is OutOfMemoryException || ex is System.Runtime.InteropServices.ExternalException) {
        // GDI+ kan dit formaat niet lezen; WPF zet het om naar PNG.
        using (MemoryStream lMemoryStream = new MemoryStream(lBytes)) {
          // OnLoad decodes the whole frame right away, before the stream is disposed.
          BitmapFrame lFrame = BitmapFrame.Create(lMemoryStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
          PngBitmapEncoder lEncoder = new PngBitmapEncoder();
          lEncoder.Frames.Add(lFrame);
          using (MemoryStream lPngStream = new MemoryStream()) {
            lEncoder.Save(lPngStream);
            lPngStream.Position = 0;
            using (System.Drawing.Image lPngImage = System.Drawing.Image.FromStream(lPngStream)) {
              return new System.Drawing.Bitmap(lPngImage);
            }
          }
        }
      }
    }

    /// <summary>
    /// Starts with aChild itself and returns null if no ancestor of TParent is found. Visual and 3D
    /// elements follow the visual tree, and others follow the logical tree, because content
    /// elements such as a Run are not Visuals.
    /// </summary>
    private static TParent FindParent<TParent>(DependencyObject aChild) where TParent : DependencyObject {
      DependencyObject lParent = aChild;
      while (lParent != null) {
        if (lParent is TParent lTyped) {
          return lTyped;
        }
        lParent = lParent is Visual || lParent is System.Windows.Media.Media3D.Visual3D
          ? VisualTreeHelper.GetParent(lParent)
          : LogicalTreeHelper.GetParent(lParent);
      }
      return null;
    }

    /// <summary>
    /// Gives error rows a red background, new-subscription-type rows gold and every other
    /// non-default kind green, all with dark text. The brushes are frozen so they can be shared
    /// across rows.
    /// </summary>
    private sealed class KindBrush : System.Windows.Data.IValueConverter {
      private static Brush Frozen(Color aColor) {
        SolidColorBrush lBrush = new SolidColorBrush(aColor);
        lBrush.Freeze();
        return lBrush;
      }
      private static readonly Brush Error  = Frozen(Color.FromRgb(0xfc, 0xcf, 0xcf));
      private static readonly Brush Gold   = Frozen(Color.FromRgb(0xff, 0xe5, 0x8f));
      private static readonly Brush Green  = Frozen(Color.FromRgb(0xd9, 0xf5, 0xa8));
      private static readonly Brush Dark   = Frozen(Color.FromRgb(0x1e, 0x28, 0x37));
      private readonly bool _foreground;
      public KindBrush(bool aForeground) {
        _foreground = aForeground;
      }
      public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
        // A default kind or a non-kind value returns UnsetValue, so the row keeps the grid's
        // normal colours.
        if (!(value is MemberImportLogKind lKind) || lKind == default(MemberImportLogKind)) {
          return DependencyProperty.UnsetValue;
        }
        if (_foreground) {
          return Dark;
        }
        return lKind == MemberImportLogKind.Error ? Error : lKind == MemberImportLogKind.NewSubscriptionType ? Gold : Green;
      }
      public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
        // The binding is one-way; nothing is ever written back to the log row.
        return Binding.DoNothing;
      }
    }
  }
}
