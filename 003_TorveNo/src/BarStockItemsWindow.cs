/*
 * Shows and edits the individual pieces of one stock article: each piece is a row with its own
 * sequence number, room, employee and member. The constructor loads the article and its piece
 * table, fills the room lists, builds the command bar and grid, and then binds the rows. The grid
 * edits rows through BarStockItemsRow wrappers, and every change made that way reaches the table
 * held by _items. Saving writes that table back through _items.Update, and adding pieces goes
 * through _items.AddPieces and is followed by a full rebind. QR labels and the Excel export both
 * work on the rows currently in the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo;

/// <summary>
/// Stukken: de losse stuks van 1 artikel met ieder hun eigen volgnummer, ruimte,
/// medewerker en lid (STSTOCKITEM). "Stuks toevoegen" voegt n stuks toe, elk met
/// een eigen volgnummer. Een stuk bij een lid telt niet als in stock.
/// </summary>
internal sealed class BarStockItemsWindow : ConfigWindow
{
    /// <summary>
    /// The PosItem supplies the article description used in the title, the header and every printed
    /// label.
    /// </summary>
    private readonly ConnectedUser _user;
    private readonly PosItem _posItem;
    /// <summary>
    /// Holds the piece table, and both saving and adding pieces go through it, so the grid rows and
    /// this object share the same DataRows.
    /// </summary>
    private readonly StockItems _items;
    private readonly DataGrid _grid = PosStockUi.Grid();
    private readonly TextBox _quantity = new() { Width = 56, Text = "1" };
    /// <summary>
    /// Rooms offered in the add menu; stays empty unless the user has more than one room, and then
    /// adding needs no room choice.
    /// </summary>
    private readonly List<KeyValuePair<int, string>> _rooms = new();
    /// <summary>
    /// Room choices for the per-row combo box: always a blank entry with a null key first, then
    /// every room of the user.
    /// </summary>
    private readonly List<KeyValuePair<int?, string>> _roomChoices = new();
    private readonly TextBlock _inStock = new();
    private readonly TextBlock _atMembers = new();
    private readonly TextBlock _clubLine = new();

    /// <summary>
    /// Current row wrappers; each one carries a PropertyChanged subscription that Bind removes
    /// before it replaces the list.
    /// </summary>
    private List<BarStockItemsRow> _lines = new();
    private Button? _add;
    private Button? _qr;
    /// <summary>
    /// Starts as a suggested file name and afterwards holds the last saved export path, which is
    /// offered again on the next export.
    /// </summary>
    private string _lastExcel;

    public BarStockItemsWindow(Window aOwner, ConnectedUser aUser, int aItemId)
    {
        _user = aUser;
        _posItem = new PosItem(aUser, aItemId);
        _items = new StockItems(aUser, aItemId);
        // InitRooms must run before BuildBar because the bar reads _rooms to decide on the
        // dropdown chevron. BuildContent must run before Bind because Bind fills the grid and the
        // counter text blocks it creates.
        PosStockUi.Setup(this, aOwner, 980, 560, 780, 420, "pack://application:,,,/Resources/Settings/preferences.ico");
        ConfigCode.UseConfigLook(this);
        ContentScrolls = false;
        Title = T.Or("lblPieces", "Stuks") + " · " + _posItem.Description;
        _lastExcel = T.Or("lblPieces", "Stuks") + " " + _posItem.Description;
        InitRooms();
        CommandBar = BuildBar();
        Content = BuildContent(_posItem.Description);
        Bind();
        // The same Save is used for the save request and for saving before the window closes, so
        // both paths commit pending cell edits first.
        SaveRequested += Save;
        SaveBeforeClose = Save;
        AddRequested += Add_Click;
    }

    // De Border "body" van de template krijgt de kleur van de gridkop.
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        if (GetTemplateChild("body") is Border border)
        {
            // A resource reference rather than a fixed brush, so the body follows a theme change
            // of CardGridHeader.
            border.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
        }
    }

    // Commandobalk: opslaan en sluiten links; aantal / stuks toevoegen / QR /
    // Excel in de rechter helft.
    private UIElement BuildBar()
    {
        var bar = new StackPanel { Orientation = Orientation.Horizontal };
        // De knop blijft bedienbaar en sluit het venster na het opslaan.
        var save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
        save.IsEnabled = true;
        save.Click += (_, _) => Save();
        bar.Children.Add(save);
        bar.Children.Add(ConfigCode.Sep());

        _quantity.SetResourceReference(StyleProperty, "ConfigText");
        _quantity.TextAlignment = TextAlignment.Right;
        _quantity.Margin = new Thickness(0, 0, 6, 0);
        _quantity.VerticalAlignment = VerticalAlignment.Center;
        _quantity.ToolTip = T.Or("LBLQUANTITY", "Aantal");
        AutomationPropertiesName(_quantity, T.Or("LBLQUANTITY", "Aantal"));
        // Alleen cijfers in het aantal.
        _quantity.PreviewTextInput += (_, e) => e.Handled = !e.Text.All(char.IsDigit);
        // Clears the invalid-input flag that AddPieces sets on Tag as soon as the user types
        // again.
        _quantity.TextChanged += (_, _) => _quantity.Tag = null;
        bar.Children.Add(_quantity);

        _add = ConfigCode.Add(T.Or("lblAddPieces", "Stuks toevoegen"), true);
        _add.ToolTip = T.Or("lblAddPiecesHelp", "Voegt het aantal stuks toe, elk met een eigen volgnummer") + " (Ctrl+N)";
        // With several rooms the add button opens a room menu, and a chevron in its caption shows
        // that.
        if (_rooms.Count > 0)
        {
            // Kaart-contract: de stack achter de tekst, nooit een los icoon.
            if (_add.Content is StackPanel incCaption)
            {
                incCaption.Children.Add(new PackIconLucide
                {
                    Kind = PackIconLucideKind.ChevronDown,
                    Width = 12,
                    Height = 12,
                    Margin = new Thickness(6, 0, 0, 0),
                    VerticalAlignment = VerticalAlignment.Center
                });
            }
        }
        // Ctrl+N reaches the same Add_Click through AddRequested, which the constructor wires up.
        _add.Click += (_, _) => Add_Click();
        bar.Children.Add(_add);
        bar.Children.Add(ConfigCode.Sep());

        _qr = PosStockUi.TextIconButton(PackIconLucideKind.QrCode, T.Or("lblQrCodeCaption", "QR-code"));
        _qr.ToolTip = T.Or("lblPiecesQrHelp", "Drukt per geselecteerd stuk een etiket op de QR-printer van deze pc");
        _qr.Click += (_, _) => PrintQrCodes();
        bar.Children.Add(_qr);
        // The Excel button gets ConfigCode.Green as an extra argument, which the QR button does
        // not.
        var excel = PosStockUi.TextIconButton(PackIconLucideKind.FileSpreadsheet, T.Or("msgExcelList", "Excel"), ConfigCode.Green);
        excel.Click += (_, _) => Excel();
        bar.Children.Add(excel);
        return bar;
    }

    // Toegankelijke naam voor schermlezers.
    private static void AutomationPropertiesName(DependencyObject aElement, string aName) =>
        AutomationProperties.SetName(aElement, aName);

    // Artikel en tellers bovenaan, rooster in de kaart; QR-hint onder aan.
    private UIElement BuildContent(string aArticle)
    {
        var pane = new DockPanel();
        var head = new DockPanel { Margin = new Thickness(2, 0, 2, 12) };
        var chips = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
        var inBorder = new Border { Child = _inStock, Margin = new Thickness(0, 0, 6, 0) };
        inBorder.SetResourceReference(StyleProperty, "ChipGreen");
        var atBorder = new Border { Child = _atMembers };
        atBorder.SetResourceReference(StyleProperty, "ChipOrange");
        chips.Children.Add(inBorder);
        chips.Children.Add(atBorder);
        DockPanel.SetDock(chips, Dock.Right);
        head.Children.Add(chips);
        var ident = new WrapPanel { VerticalAlignment = VerticalAlignment.Center };
        var article = new TextBlock
        {
            Text = aArticle ?? string.Empty,
            FontSize = 16,
            FontWeight = FontWeights.Bold,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(0, 0, 10, 0)
        };
        article.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
        ident.Children.Add(article);
        _clubLine.FontSize = 12.5;
        _clubLine.VerticalAlignment = VerticalAlignment.Center;
        _clubLine.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
        ident.Children.Add(_clubLine);
        head.Children.Add(ident);
        DockPanel.SetDock(head, Dock.Top);
        pane.Children.Add(head);

        var qrNote = ConfigCode.Note(T.Or("lblPiecesQrNote", "QR-code drukt per geselecteerd stuk een etiket op de QR-printer van deze pc (#nummer-datum)."));
        qrNote.Margin = new Thickness(2, 10, 2, 0);
        DockPanel.SetDock(qrNote, Dock.Bottom);
        pane.Children.Add(qrNote);
        BuildGrid();
        pane.Children.Add(ConfigCode.GridCard(_grid));
        return pane;
    }

    private void BuildGrid()
    {
        // Extended selection lets the QR print handle several pieces at once; the checkbox column
        // below drives the same selection.
        _grid.SelectionMode = DataGridSelectionMode.Extended;
        _grid.RowHeight = 42;
        // Checkbox per regel.
        _grid.Columns.Add(new DataGridTemplateColumn
        {
            Header = string.Empty,
            CellTemplate = PosStockUi.CellTemplate("<CheckBox Style='{DynamicResource ConfigCheck}' HorizontalAlignment='Center' Focusable='False' IsChecked='{Binding IsSelected, RelativeSource={RelativeSource AncestorType=DataGridRow}, Mode=TwoWay}' />"),
            Width = 44,
            CanUserSort = false,
            CanUserResize = false
        });
        // Sequence numbers use a monospaced font on top of the CardCellText style, so the digits
        // line up in the column.
        var idCellStyle = new Style(typeof(TextBlock), (Style)TryFindResource("CardCellText"));
        idCellStyle.Setters.Add(new Setter(TextBlock.FontFamilyProperty, new FontFamily("Consolas")));
        idCellStyle.Setters.Add(new Setter(TextBlock.FontSizeProperty, 13.0));
        _grid.Columns.Add(new DataGridTextColumn
        {
            Header = T.Or("lblsequenceno", "Volgnummer"),
            Binding = new Binding("SequenceNo") { Mode = BindingMode.OneWay, StringFormat = "#{0}" },
            ElementStyle = idCellStyle,
            Width = 110,
            IsReadOnly = true
        });
        // The room combo sits in the normal cell template, so its changes bypass CellEditEnding;
        // Line_PropertyChanged marks the record dirty for RoomId instead.
        _grid.Columns.Add(new DataGridTemplateColumn
        {
            Header = T.Or("lblRoom", "Ruimte"),
            CellTemplate = PosStockUi.CellTemplate("<ComboBox Style='{DynamicResource ConfigCombo}' Height='30' ItemsSource='{Binding Rooms}' DisplayMemberPath='Value' SelectedValuePath='Key' SelectedValue='{Binding RoomId, UpdateSourceTrigger=PropertyChanged}' />"),
            SortMemberPath = "RoomName",
            Width = new DataGridLength(1, DataGridLengthUnitType.Star),
            MinWidth = 180
        });
        // Medewerkers als keuzelijst.
        var employees = new List<KeyValuePair<int, string>>();
        // If the employees cannot be read, the failure is only logged and the employee column
        // still appears, with no choices.
        try
        {
            foreach (var employee in _user.Employees)
            {
                employees.Add(new KeyValuePair<int, string>(employee.EmployeeId, employee.FullName));
            }
        }
        catch (Exception aEx)
        {
            DebugLog.Warn("stukken: medewerkers: " + aEx.Message, "PosStock");
        }
        _grid.Columns.Add(ComboColumn(T.Or("lblEmployee", "Medewerker"), employees, "EmployeeId", 170));
        // Lid: bij wie het stuk is; zonder lid staat het in stock.
        var atMember = "<Grid VerticalAlignment='Center'><Border x:Name='chip' Style='{DynamicResource ChipOrange}'><TextBlock>"
            + "<Run Text='" + PosStockUi.Xml(T.Or("lblMemberWord", "Lid")) + " ' /><Run Text='{Binding MemberId, Mode=OneWay}' />"
            + "</TextBlock></Border><TextBlock x:Name='none' Visibility='Collapsed' Foreground='{DynamicResource CardGridMuted}' Text='" + PosStockUi.Xml("(" + T.Or("lblInStockLower", "in stock") + ")") + "' /></Grid>"
            + "<DataTemplate.Triggers><DataTrigger Binding='{Binding HasMember}' Value='False'><Setter TargetName='chip' Property='Visibility' Value='Collapsed' /><Setter TargetName='none' Property='Visibility' Value='Visible' /></DataTrigger></DataTemplate.Triggers>";
        _grid.Columns.Add(new DataGridTemplateColumn
        {
            Header = T.Or("lblAtMember", "Bij lid"),
            CellTemplate = PosStockUi.CellTemplate(atMember),
            CellEditingTemplate = PosStockUi.CellTemplate("<TextBox Style='{DynamicResource ConfigText}' Height='28' MaxLength='10' TextAlignment='Right' Text='{Binding MemberId, UpdateSourceTrigger=PropertyChanged}' />"),
            SortMemberPath = "MemberId",
            Width = 120
        });
        var muted = (Style)TryFindResource("CardCellMuted");
        _grid.Columns.Add(new DataGridTextColumn
        {
            Header = T.Or("lblChanged", "Gewijzigd"),
            Binding = new Binding("ModifiedText") { Mode = BindingMode.OneWay },
            ElementStyle = muted,
            Width = 230,
            IsReadOnly = true
        });
        // Filters typed text for any TextBox inside the grid, which in practice is the member
        // editor, so only digits get in. handledEventsToo makes it run even when another handler
        // already handled the event.
        _grid.AddHandler(DataGrid.PreviewTextInputEvent, new TextCompositionEventHandler((_, e) =>
        {
            if (PosStockUi.FindParent<TextBox>(e.OriginalSource as DependencyObject) != null)
            {
                if (!e.Text.All(char.IsDigit))
                {
                    e.Handled = true;
                }
            }
        }), handledEventsToo: true);
        _grid.CellEditEnding += (_, e) =>
        {
            // Only committed edits mark the record dirty; a cancelled edit leaves the state as it
            // was.
            if (e.EditAction == DataGridEditAction.Commit)
            {
                RecordState = ConfigRecordState.Dirty;
            }
        };
        // Selection changes keep the QR button's count and enabled state current.
        _grid.SelectionChanged += (_, _) => ShowSelection();
    }

    // Keuzelijst-kolom die de tekst (Value) toont en de sleutel (Key) bindt.
    private static DataGridComboBoxColumn ComboColumn(string aHeader, List<KeyValuePair<int, string>> aItems, string aPath, double aWidth)
    {
        // The item template shows the Value text in the drop-down, while SelectedValuePath binds
        // the Key to the row property named by aPath.
        var factory = new FrameworkElementFactory(typeof(TextBlock));
        factory.SetBinding(TextBlock.TextProperty, new Binding("Value"));
        factory.SetValue(TextBlock.FontSizeProperty, 12.667);
        var style = new Style(typeof(ComboBox));
        style.Setters.Add(new Setter(ItemsControl.ItemTemplateProperty, new DataTemplate { VisualTree = factory }));
        return new DataGridComboBoxColumn
        {
            Header = aHeader,
            ItemsSource = aItems,
            SelectedValuePath = "Key",
            SelectedValueBinding = new Binding(aPath) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
            Width = aWidth,
            MinWidth = aWidth,
            ElementStyle = style,
            EditingElementStyle = style
        };
    }

    private void InitRooms()
    {
        _rooms.Clear();
        // De ruimte per stuk is optioneel: een leeg keuze voorop.
        _roomChoices.Clear();
        // The null entry lets a piece have no room at all.
        _roomChoices.Add(new KeyValuePair<int?, string>(null, string.Empty));
        try
        {
            foreach (var room in _user.Rooms)
            {
                _roomChoices.Add(new KeyValuePair<int?, string>(room.Id, room.Description));
                // _rooms is filled only when there is more than one room. With 3 rooms,
                // _roomChoices gets 4 entries and _rooms 3; with 1 room, _roomChoices gets 2 and
                // _rooms none.
                if (_user.Rooms.Count > 1)
                {
                    _rooms.Add(new KeyValuePair<int, string>(room.Id, room.Description));
                }
            }
        }
        catch (Exception aEx)
        {
            // On failure the lists keep whatever entries were added before the exception, and the
            // window still opens.
            DebugLog.Warn("stukken: ruimtes: " + aEx.Message, "PosStock");
        }
    }

    // Stukken verversen en tonen: alleen stuks die niet verwijderd zijn.
    private void Bind()
    {
        // Unsubscribes the old wrappers so rows from an earlier bind no longer update the counters
        // or dirty state.
        foreach (var line in _lines)
        {
            line.PropertyChanged -= Line_PropertyChanged;
        }
        var lines = new List<BarStockItemsRow>();
        foreach (DLPos.STSTOCKITEMRow row in _items.GetData().Rows)
        {
            // Deleted rows stay in the table until the update, but they are not shown; DataRow
            // does not allow reading the values of a deleted row.
            if (row.RowState != DataRowState.Deleted)
            {
                lines.Add(new BarStockItemsRow(row, _roomChoices));
            }
        }
        Show(lines);
    }

    // Lijst tonen met de clubnamen en de tellers.
    private void Show(List<BarStockItemsRow> aLines)
    {
        _lines = aLines;
        foreach (var line in _lines)
        {
            line.PropertyChanged += Line_PropertyChanged;
        }
        // The grid gets a new list instance, so the display is rebuilt rather than updated in
        // place.
        _grid.ItemsSource = _lines;
        // Clubnamen van de eigenaars; zonder eigenaar de huidige club.
        var offices = _lines.Select(l => l.OwnerId)
            .Where(o => o > 0)
            .Distinct()
            .ToList();
        var officeNames = new List<string>();
        try
        {
            foreach (var officeId in offices)
            {
                var name = _user.Clubs.FindById(officeId)?.Description;
                if (!string.IsNullOrEmpty(name))
                {
                    officeNames.Add(name);
                }
            }
            // When no owner club name is found, the current club's name is used instead.
            if (officeNames.Count == 0 && !string.IsNullOrEmpty(_user.CurrentClub?.Description))
            {
                officeNames.Add(_user.CurrentClub.Description);
            }
        }
        catch
        {
            // De clubnamen zijn garnering bij de lijsttitel.
        }
        var ownNumber = T.Or("lblPiecesOwnNumber", "elk stuk heeft een eigen volgnummer");
        _clubLine.Text = officeNames.Count > 0
            ? string.Join(", ", officeNames) + " · " + ownNumber
            : ownNumber;
        ShowCounts();
        ShowSelection();
    }

    // Lid gewijzigd: tellers bijwerken; ruimte gewijzigd: te bewaren.
    private void Line_PropertyChanged(object? aSender, System.ComponentModel.PropertyChangedEventArgs aE)
    {
        // Only a member change affects the counters, because a piece with a member is not counted
        // as in stock.
        if (aE.PropertyName == nameof(BarStockItemsRow.MemberId))
        {
            ShowCounts();
        }
        if (aE.PropertyName == nameof(BarStockItemsRow.RoomId))
        {
            RecordState = ConfigRecordState.Dirty;
        }
    }

    private void ShowCounts()
    {
        var atMembers = _lines.Count(l => l.HasMember);
        // Pieces without a member count as in stock. With 10 rows of which 4 have a member, this
        // shows 6 in stock and 4 at members, each with a plural form resolved for its own count.
        _inStock.Text = string.Format(ClubUtilities.ResolvePlural(T.Or("lblNInStock", "{0} in stock"), _lines.Count - atMembers), _lines.Count - atMembers);
        _atMembers.Text = string.Format(ClubUtilities.ResolvePlural(T.Or("lblNAtMembers", "{0} bij leden"), atMembers), atMembers);
    }

    // De QR-knop telt de selectie ("QR-code (n)") en is uit zonder selectie.
    private void ShowSelection()
    {
        // The guard covers any call made before BuildBar has created the button.
        if (_qr is null)
        {
            // Nog in constructie: de eerste weergave loopt al langs deze weg.
            return;
        }
        var count = _grid.SelectedItems.Count;
        // The caption with a count, such as "QR-code (3)", is written into the button's text block
        // when PosStockUi.ButtonCaption finds one.
        if (PosStockUi.ButtonCaption(_qr) is TextBlock caption)
        {
            caption.Text = T.Or("lblQrCodeCaption", "QR-code") + (count > 0 ? " (" + count + ")" : string.Empty);
        }
        _qr.IsEnabled = count > 0;
    }

    // Typtekst staat nog in de cel tot deze vastgelegd wordt.
    private void CommitEdits()
    {
        // Commits the cell first and then the row; otherwise text still being typed would not
        // reach the DataRow before Update, or it would be lost when Bind replaces the items.
        _grid.CommitEdit(DataGridEditingUnit.Cell, true);
        _grid.CommitEdit(DataGridEditingUnit.Row, true);
    }

    private void Save()
    {
        CommitEdits();
        try
        {
            // On failure the error is logged and shown, and the window stays open with the edits
            // in place; only a successful update closes it.
            _items.Update();
        }
        catch (Exception aEx)
        {
            DebugLog.Warn("stukken: opslaan: " + aEx, "PosStock");
            MessageDialog.Warn(this, aEx.Message);
            return;
        }
        CloseSaved();
    }

    // Met meerdere ruimtes kiest de gebruiker eerst de ruimte in een menu.
    private void Add_Click()
    {
        if (_rooms.Count > 0)
        {
            // The menu opens below the add button, and each item adds pieces to its own room.
            // Nothing is added until an item is clicked.
            var menu = new ContextMenu { PlacementTarget = _add, Placement = PlacementMode.Bottom };
            foreach (var room in _rooms)
            {
                var lRoom = room;
                var item = new MenuItem { Header = new TextBlock { Text = lRoom.Value } };
                item.Click += (_, _) => AddPieces(lRoom.Key);
                menu.Items.Add(item);
            }
            menu.IsOpen = true;
            return;
        }

        // With no rooms, or just one, the pieces are added without a room.
        AddPieces(null);
    }

    // n stuks toevoegen in de gekozen ruimte, met de ingelogde medewerker en de
    // huidige club. Ieder stuk krijgt een eigen volgnummer.
    private void AddPieces(int? aRoomId)
    {
        // A quantity that does not parse, such as an empty box, clears the box, flags it through
        // Tag, puts focus back on it and adds nothing.
        if (!int.TryParse(_quantity.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out var after))
        {
            _quantity.Clear();
            _quantity.Tag = true;
            _quantity.Focus();
            return;
        }
        try
        {
            // Pending grid edits are committed first, because Bind afterwards replaces the rows.
            CommitEdits();
            var employee = _user.CurrentEmployee;
            Mouse.OverrideCursor = Cursors.Wait;
            // Without a current employee, the id 0 and an empty name are passed; without a current
            // club, the club id 0 is passed.
            _items.AddPieces(after, aRoomId, employee?.EmployeeId ?? 0, employee?.FullName ?? string.Empty, _user.CurrentClub?.Id ?? 0);
            // A rebind shows the new pieces with the sequence numbers they were given.
            Bind();
            // De hoeveelheid blijft staan.
            return;
        }
        catch (Exception aEx)
        {
            Mouse.OverrideCursor = null;
            DebugLog.Warn("stukken: toevoegen: " + aEx, "PosStock");
            MessageDialog.Warn(this, aEx.Message);
            return;
        }
        finally
        {
            // The wait cursor is always reset, whether the add succeeds or fails.
            Mouse.OverrideCursor = null;
        }
    }

    private void Excel()
    {
        DataGridColumn? first = _grid.Columns.Count > 0 ? _grid.Columns[0] : null;
        try
        {
            if (first != null)
            {
                // The checkbox column is hidden during the export and made visible again in
                // finally, even when the export fails.
                first.Visibility = Visibility.Collapsed;
            }
            var path = ExcelExport.Save(this, _grid, _lastExcel, (Application.Current as App)?.ClientSettings, T.Or("lblStock", "Stock"));
            if (path != null)
            {
                // A null path keeps the previous name, so the next export offers the same
                // suggestion.
                _lastExcel = path;
            }
        }
        catch (Exception aEx)
        {
            DebugLog.Warn("stukken: excel: " + aEx.Message, "PosStock");
            MessageDialog.Warn(this, aEx.Message);
        }
        finally
        {
            if (first != null)
            {
                first.Visibility = Visibility.Visible;
            }
        }
    }

    private void PrintQrCodes()
    {
        bool installed;
        try
        {
            // Reading the installed printers can throw; that case is treated as having no printer.
            installed = PrinterSettings.InstalledPrinters.Count > 0;
        }
        catch
        {
            installed = false;
        }
        if (!installed)
        {
            MessageDialog.Warn(this, T.Get("msgNoPrinter"));
            return;
        }
        // The QR printer comes from the client settings, or an empty name when none is configured.
        var printer = (Application.Current as App)?.ClientSettings?.QRCodePrinter ?? string.Empty;
        DebugLog.Info("StartPrinting QR Code(s) on " + printer, "PosStock");
        // Iterates over a copy of the selection, one print call per piece, and skips rows that are
        // deleted or detached.
        foreach (var row in _grid.SelectedItems.OfType<BarStockItemsRow>().ToList())
        {
            if (row.Row.RowState == DataRowState.Deleted || row.Row.RowState == DataRowState.Detached)
            {
                continue;
            }
            // The item for the row supplies the QR payload and the sequence number printed on the
            // label.
            var item = _items.Item(row.Row);
            try
            {
                CheckInTickets.Print(printer, (_, e) =>
                {
                    // Etiket: QR-code links; artikel, volgnummer en datum van vandaag rechts.
                    using (var qr = ClubUtilities.GetQrImage(item.QRCode()))
                    {
                        // The QR image fills 100 by 100 units at the top left, and all text starts
                        // at x 110, to its right.
                        e.Graphics.DrawImage(qr, new System.Drawing.Rectangle(0, 0, 100, 100));
                    }
                    using (var fontDescription = new System.Drawing.Font("Segoe UI", 10, System.Drawing.FontStyle.Regular))
                    using (var fontSequence = new System.Drawing.Font("Segoe UI", 8, System.Drawing.FontStyle.Regular))
                    using (var font = new System.Drawing.Font("Segoe UI", 6, System.Drawing.FontStyle.Regular))
                    using (var stringFormat = new System.Drawing.StringFormat())
                    {
                        // Vertical layout: description at 10, sequence at 35, a rule at 55 from x
                        // 110 to 300, and footer lines at 60 and 75.
                        float currentY = 10;
                        e.Graphics.DrawString(_posItem.Description ?? string.Empty, fontDescription, System.Drawing.Brushes.Black, 110, currentY, stringFormat);
                        currentY += 25;
                        // Prints "#" and the sequence number, followed by today's date as day,
                        // month and four-digit year with no separators.
                        e.Graphics.DrawString("#" + item.SequenceNo.ToString() + "-" + DateTime.Today.ToString("ddMMyyyy", CultureInfo.InvariantCulture), fontSequence, System.Drawing.Brushes.Black, 110, currentY, stringFormat);
                        currentY += 25;
                        e.Graphics.DrawLine(System.Drawing.Pens.Black, 110, currentY - 5, 300, currentY - 5);
                        e.Graphics.DrawString("Sample Sports BV", font, System.Drawing.Brushes.Black, 110, currentY, stringFormat);
                        currentY += 15;
                        e.Graphics.DrawString("www.samplesports.example", font, System.Drawing.Brushes.Black, 110, currentY, stringFormat);
                    }
                });
            }
            catch (Exception aEx)
            {
                // The first failed print shows a warning and stops, so the remaining selected
                // pieces are not printed.
                DebugLog.Warn("stukken: qr afdrukken: " + aEx.Message, "PosStock");
                MessageDialog.Warn(this, aEx.Message);
                return;
            }
        }
    }
}
