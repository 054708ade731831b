/*
 * Shows a modal, read-only grid of log rows from a caller-supplied loader, with free-text search,
 * per-column value filters and, for change logs, value cells drawn as picture, switch or text. The
 * static openers build the window for one kind of log, plug in a loader and a delete callback
 * through the fluent With… methods, and call ShowDialog. On Loaded, Reload pulls a DataTable, puts
 * its DefaultView in the grid and calls ApplyFilter. ApplyFilter turns the search text and the
 * _valueFilters sets into one RowFilter expression, then refreshes the header icons and the row
 * count. A key chord toggles an admin mode whose button and context menu delete the selected rows
 * through the callback and then reload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
   /// <summary>
   /// Het venster met een wijzigingen- of systeemlog. Je kunt er zoeken, per kolom op waarde
   /// filteren en foto's bekijken. In beheermodus kun je regels wissen.
   /// </summary>
   public sealed class HistoryWindow : Window
   {
      /// <summary>
      /// Header object for a filterable column. It is the DataContext of the header template, so
      /// the template's text binds to Text and the funnel icon's trigger binds to Active. Property
      /// names the DataTable column that the value menu and the row filter work on.
      /// </summary>
      public sealed class FilterHeader : ObservableObject
      {
         public string Text { get; set; }
         public string Property { get; set; }
         private bool _active;
         /// <summary>
         /// ApplyFilter sets this to whether _valueFilters holds an entry for Property. It is
         /// written through the base Set helper, and the filter icon's DataTrigger binds to it.
         /// </summary>
         public bool Active
         {
            get { return _active; }
            set { Set(ref _active, value); }
         }
         public override string ToString() { return Text; }
      }

      private readonly ConnectedUser _user;
      /// <summary>
      /// Called on every Reload, so it must be re-runnable: once when the window loads and again
      /// after each delete.
      /// </summary>
      private readonly Func<DataTable> _load;
      /// <summary>
      /// DefaultView of the last loaded table, or null when the loader returned null. Filtering,
      /// counting and the member link list all read it.
      /// </summary>
      private DataView _view;
      /// <summary>
      /// Names the row column whose value is handed to _deleteLine. Both stay null unless
      /// WithAdminDelete got a name and a callback, and while _deleteLine is null the admin chord
      /// does nothing.
      /// </summary>
      private string _deleteId;
      private Action<int> _deleteLine;
      /// <summary>
      /// True while admin mode is on; DeleteSelected refuses to run without it.
      /// </summary>
      private bool _admin;
      private ChangeLogValueKinds _kinds;
      /// <summary>
      /// Sentinel used in the value-filter sets and menu for null or zero-length cells, so they
      /// form one menu entry distinct from any real text. ApplyFilter turns it back into '' for the
      /// IN list.
      /// </summary>
      private const string Empty = "\x1";

      private readonly DataGrid _grid = new DataGrid();
      private readonly TextBox _search = new TextBox();
      private readonly TextBlock _count = new TextBlock();
      private readonly Button _delete = new Button();
      /// <summary>
      /// Maps a column name to the set of values ticked for it. A column with no key is unfiltered,
      /// and an emptied set is removed rather than kept, so a key always means at least one chosen
      /// value.
      /// </summary>
      private readonly Dictionary<string, HashSet<string>> _valueFilters = new Dictionary<string, HashSet<string>>();
      /// <summary>
      /// Every FilterHeader made by MakeFilterHeader, kept so ApplyFilter can update each Active
      /// flag.
      /// </summary>
      private readonly List<FilterHeader> _headers = new List<FilterHeader>();

      /// <param name="aLoad">haalt de data op; wordt bij het openen en na wissen aangeroepen</param>
      public HistoryWindow(Window aOwner, ConnectedUser aUser, Func<DataTable> aLoad,
         IEnumerable<HistoryColumn> aColumns = null, double aWidth = 820, string aSubject = null)
      {
         _user = aUser;
         // A null loader throws before any UI is built, since Reload has nothing else to call.
         _load = aLoad ?? throw new ArgumentNullException("aLoad");
         Owner = aOwner;
         Title = T.Or("ttlHistoryChanges", "Wijzigingen");
         // The extra 24 is added to the requested width, so the default 820 opens the window 844
         // wide.
         Width = aWidth + 24;
         Height = 600;
         MinWidth = 620;
         MinHeight = 360;
         WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
         ShowInTaskbar = false;
         UseLayoutRounding = true;
         FontFamily = new FontFamily("Segoe UI");
         SetResourceReference(BackgroundProperty, "CardGridHeader"); // het grid-scherm-oppervlak
         SetResourceReference(TextElement.ForegroundProperty, "CardGridText");
         try { Icon = AppIcons.Source("Sales/history.png"); } catch { }
         // Build runs after Title is set because it copies Title into the header text. Columns are
         // added afterwards, into the grid that Build has already placed.
         Content = Build(aSubject);
         // With no column list the change-log layout is used; MakeColumn turns each definition
         // into a text, value or filter-header column.
         foreach (HistoryColumn c in aColumns ?? ChangeColumns)
            _grid.Columns.Add(MakeColumn(c));
         PreviewKeyDown += Window_PreviewKeyDown;
         // Loading waits for Loaded, after the With… calls made on the new instance, so value
         // kinds, the member column and the delete id are in place for the first Reload. Focus
         // then goes to the search box so typing filters at once.
         Loaded += delegate { Reload(); _search.Focus(); };
      }

      public static void Member(Window aOwner, ConnectedUser aUser, int aMemberId)
      {
         // Each opener follows one pattern: a loggings object for one record, a loader lambda over
         // its GetData, delete by that log's own id column, then a modal ShowDialog.
         MemberLoggings loggings = new MemberLoggings(aUser, aMemberId);
         new HistoryWindow(aOwner, aUser, () => loggings.GetData()).WithAdminDelete("history_sequence_no",
            id => loggings.Delete(id)).ShowDialog();
      }

      public static void MemberSubscription(Window aOwner, ConnectedUser aUser, int aPaySequence)
      {
         MemberSubscriptionLoggings loggings = new MemberSubscriptionLoggings(aUser, aPaySequence);
         // Same as Member, with a 780 default width.
         new HistoryWindow(aOwner, aUser, () => loggings.GetData(), null, 780).WithAdminDelete("history_sequence_no",
            id => loggings.Delete(id)).ShowDialog();
      }

      public static void MemberSuspension(Window aOwner, ConnectedUser aUser, int aSuspensionId)
      {
         MemberSuspensionLoggings loggings = new MemberSuspensionLoggings(aUser, aSuspensionId);
         // The suspension log takes its delete id from history_sequence, not history_sequence_no.
         new HistoryWindow(aOwner, aUser, () => loggings.GetData(), null, 760).WithAdminDelete("history_sequence",
            id => loggings.Delete(id)).ShowDialog();
      }

      public static void Invoice(Window aOwner, ConnectedUser aUser, int aInvoiceId)
      {
         InvoiceLoggings loggings = new InvoiceLoggings(aUser, aInvoiceId);
         new HistoryWindow(aOwner, aUser, () => loggings.GetData()).WithAdminDelete("logging_seq_no",
            id => loggings.Delete(id)).ShowDialog();
      }

      public static void Lead(Window aOwner, ConnectedUser aUser, int aSaleId)
      {
         SaleLoggings loggings = new SaleLoggings(aUser, aSaleId);
         new HistoryWindow(aOwner, aUser, () => loggings.GetData()).WithAdminDelete("history_sequence_no",
            id => loggings.Delete(id)).ShowDialog();
      }

      public static void SalesOrder(Window aOwner, ConnectedUser aUser, int aSalesOrderId)
      {
         SalesOrderLoggings loggings = new SalesOrderLoggings(aUser, aSalesOrderId);
         // Replaces the first two change columns (logged_on, emp_name) with created_on and
         // created_by, and keeps value_type, old_value and new_value. With no logged_on column,
         // Reload leaves the rows in loader order.
         new HistoryWindow(aOwner, aUser, () => loggings.GetData(), new[] { new HistoryColumn("created_on", "lblDate", "Datum") { Width = 150, Filter = false, Format = "dd/MM/yyyy HH:mm:ss" },
            new HistoryColumn("created_by", "lblEmployee", "Medewerker") { Width = 190 } }.Concat(ChangeColumns.Skip(2))).WithAdminDelete("history_id",
            id => loggings.Delete(id)).ShowDialog();
      }

      /// <summary>Historie van een afspraak, met een klikbare lidnummerkolom.</summary>
      public static void CalendarItem(Window aOwner, ConnectedUser aUser, int aCalendarItemId)
      {
         CalendarItemLoggings loggings = new CalendarItemLoggings(aUser, aCalendarItemId);
         // WithMemberLink comes after the constructor has added the columns, because it places the
         // new column relative to emp_name.
         new HistoryWindow(aOwner, aUser, () => loggings.GetData(), null, 900).WithMemberLink().WithAdminDelete(
            "calendar_sequence_no", id => loggings.Delete(id)).ShowDialog();
      }

      /// <summary>Het beheerscherm, met de waarden die op de entity lopen.</summary>
      public static void Entity(Window aOwner, ConnectedUser aUser, string aEntityType, int aEntityId, string aSubject)
      {
         ChangeLoggings loggings = new ChangeLoggings(aUser, aEntityType, aEntityId);
         // Without WithValueKinds every value cell is plain text. Here the entity type decides
         // which value_type entries count as pictures or switches.
         new HistoryWindow(aOwner, aUser, () => loggings.GetData(), null, aSubject: aSubject)
            .WithValueKinds(ChangeLogValueKinds.ForEntity(aUser, aEntityType))
            .WithAdminDelete("logging_seq_no", id => loggings.Delete(id)).ShowDialog();
      }

      /// <summary>Herkent foto en schakelaar aan het waardetype; de rest wordt
      /// platgeslagen tot één lijn (zie ValueCell).</summary>
      public HistoryWindow WithValueKinds(ChangeLogValueKinds aKinds)
      {
         // ValueCell reads this at conversion time, so it affects every cell rendered after it is
         // set.
         _kinds = aKinds;
         return this;
      }

      /// <summary>Voegt de lidnummerkolom toe na de medewerkerkolom; een klik opent het lid.</summary>
      public HistoryWindow WithMemberLink()
      {
         // A template column is used instead of a text column so a click handler can be attached
         // to each generated TextBlock.
         FrameworkElementFactory lTemplate = new FrameworkElementFactory(typeof(TextBlock));
         lTemplate.SetBinding(TextBlock.TextProperty, new Binding("[member_id]"));
         lTemplate.SetValue(FrameworkElement.StyleProperty, Application.Current.TryFindResource("ExeGridLinkText"));
         lTemplate.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
         lTemplate.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(MemberLink_Click));
         DataGridTemplateColumn lColumn = new DataGridTemplateColumn()
         {
            Header = T.Or("lblmemberid", "Lidnr.").ToUpper(CultureInfo.CurrentCulture),
            CellTemplate = new DataTemplate() { VisualTree = lTemplate },
            Width = 70,
            SortMemberPath = "member_id"
         };
         // With ChangeColumns, emp_name is at index 1, so the link column lands at index 2,
         // between employee and type. Without emp_name it goes to index 1, or to 0 in an empty
         // grid.
         DataGridColumn lAfter = _grid.Columns.FirstOrDefault(c => c.SortMemberPath == "emp_name");
         _grid.Columns.Insert(lAfter != null ? _grid.Columns.IndexOf(lAfter) + 1 : Math.Min(1, _grid.Columns.Count), lColumn);
         return this;
      }

      /// <summary>Maakt wissen mogelijk in beheermodus (zie AdminHotkey): via de knop in de
      /// werkbalk of het contextmenu op de regels.</summary>
      public HistoryWindow WithAdminDelete(string aIdProperty, Action<int> aDelete)
      {
         // Missing arguments leave the window without delete support instead of throwing, and the
         // admin chord then stays inert.
         if (string.IsNullOrEmpty(aIdProperty) || aDelete == null)
            return this;
         _deleteId = aIdProperty;
         _deleteLine = aDelete;
         return this;
      }

      // ---------------- opbouw ----------------

      /// <summary>Titelrij met zoekveld, verwijderknop en aantal; daaronder het grid in een kader.</summary>
      private UIElement Build(string aSubject)
      {
         // The header docks on top, and the grid card, added last, fills the rest of the outer
         // DockPanel.
         DockPanel lForm = new DockPanel() { Margin = new Thickness(20, 16, 20, 20) };
         DockPanel lHeader = new DockPanel() { Margin = new Thickness(0, 0, 0, 12), LastChildFill = true };
         DockPanel.SetDock(lHeader, Dock.Top);

         StackPanel lBar = new StackPanel() { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
         // The bar is docked right before the titles are added, so with LastChildFill the titles
         // take the remaining width and trim.
         DockPanel.SetDock(lBar, Dock.Right);
         Border lSearchBorder = new Border()
         {
            Width = 240,
            Height = 30,
            CornerRadius = new CornerRadius(15),
            BorderThickness = new Thickness(1),
            VerticalAlignment = VerticalAlignment.Center
         };
         lSearchBorder.SetResourceReference(Border.BackgroundProperty, "GridRow");
         lSearchBorder.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
         DockPanel lSearch = new DockPanel() { Margin = new Thickness(10, 0, 10, 0) };
         PackIconLucide lMagnify = new PackIconLucide()
         {
            Kind = PackIconLucideKind.Search,
            Width = 14,
            Height = 14,
            VerticalAlignment = VerticalAlignment.Center
         };
         lMagnify.SetResourceReference(Control.ForegroundProperty, "Text3");
         lSearch.Children.Add(lMagnify);
         _search.BorderThickness = new Thickness(0);
         _search.Background = Brushes.Transparent;
         _search.VerticalContentAlignment = VerticalAlignment.Center;
         _search.SetResourceReference(Control.ForegroundProperty, "CardGridText");
         _search.ToolTip = T.Or("BTNSEARCH", "Zoeken");
         TextBlock lHint = new TextBlock()
         {
            Text = T.Or("BTNSEARCH", "Zoeken") + "…",
            IsHitTestVisible = false,
            VerticalAlignment = VerticalAlignment.Center,
            Margin = new Thickness(2, 0, 0, 0),
            FontSize = 13
         };
         lHint.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
         // The hint shows only while the box is empty. Every keystroke re-runs ApplyFilter, so
         // filtering is live with no search button.
         _search.TextChanged += delegate { lHint.Visibility = _search.Text.Length == 0 ? Visibility.Visible : Visibility.Collapsed; ApplyFilter(); };
         Grid lSearchGrid = new Grid() { Margin = new Thickness(6, 0, 0, 0) };
         // The hint goes into the Grid cell before the transparent text box, so the box lies on
         // top and the hint, not hit-testable, shows through it.
         lSearchGrid.Children.Add(lHint);
         lSearchGrid.Children.Add(_search);
         lSearch.Children.Add(lSearchGrid);
         lSearchBorder.Child = lSearch;
         lBar.Children.Add(lSearchBorder);

         // Verwijderen is alleen zichtbaar in beheermodus.
         _delete.Style = (Style)Application.Current.TryFindResource("ExeFlatButton");
         _delete.Margin = new Thickness(8, 0, 0, 0);
         // Stays collapsed until SetAdminMode turns admin mode on.
         _delete.Visibility = Visibility.Collapsed;
         StackPanel lDeleteContent = new StackPanel() { Orientation = Orientation.Horizontal };
         System.Windows.Shapes.Path lDeleteIcon = new System.Windows.Shapes.Path() { Margin = new Thickness(0, 0, 7, 0) };
         lDeleteIcon.SetResourceReference(FrameworkElement.StyleProperty, "ExeDeleteIcon"); // het papierbak-icoon uit de rest van beheer
         lDeleteContent.Children.Add(lDeleteIcon);
         lDeleteContent.Children.Add(new TextBlock() { Text = T.Or("btnRemove", "Verwijderen"), VerticalAlignment = VerticalAlignment.Center });
         _delete.Content = lDeleteContent;
         _delete.Click += delegate { DeleteSelected(); };
         lBar.Children.Add(_delete);

         _count.Margin = new Thickness(14, 0, 0, 0);
         _count.VerticalAlignment = VerticalAlignment.Center;
         _count.SetResourceReference(FrameworkElement.StyleProperty, "ExeScreenSubtitle");
         lBar.Children.Add(_count);
         lHeader.Children.Add(lBar);

         StackPanel lTitles = new StackPanel() { VerticalAlignment = VerticalAlignment.Center };
         TextBlock lTitle = new TextBlock() { Text = Title };
         lTitle.SetResourceReference(FrameworkElement.StyleProperty, "ExeScreenTitle");
         lTitles.Children.Add(lTitle);
         if (!string.IsNullOrWhiteSpace(aSubject))
         {
            TextBlock lSubject = new TextBlock() { Text = aSubject, Margin = new Thickness(0, 2, 0, 0), TextTrimming = TextTrimming.CharacterEllipsis };
            lSubject.SetResourceReference(FrameworkElement.StyleProperty, "ExeScreenSubtitle");
            lTitles.Children.Add(lSubject);
         }
         lHeader.Children.Add(lTitles);
         lForm.Children.Add(lHeader);

         _grid.Style = (Style)Application.Current.TryFindResource("ExeCardGrid");
         _grid.AlternatingRowBackground = null;
         _grid.AlternationCount = 0;
         _grid.RowHeight = 34;
         _grid.AutoGenerateColumns = false;
         _grid.IsReadOnly = true;
         _grid.CanUserAddRows = false;
         _grid.CanUserDeleteRows = false;
         // Rows can't be edited, but several can be selected for DeleteSelected and copied without
         // headers.
         _grid.SelectionMode = DataGridSelectionMode.Extended;
         _grid.SelectionUnit = DataGridSelectionUnit.FullRow;
         _grid.ClipboardCopyMode = DataGridClipboardCopyMode.ExcludeHeader;
         Border lCard = new Border() { Child = _grid };
         lCard.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGridCard");
         lForm.Children.Add(lCard);
         return lForm;
      }

      // ---------------- kolommen ----------------

      /// <summary>Vertaalde koptekst in hoofdletters (T.Or: valt terug op de standaardtekst).</summary>
      private static string HeaderText(HistoryColumn c) { return T.Or(c.Key, c.Fallback).ToUpper(CultureInfo.CurrentCulture); }

      /// <summary>Bindingprefix "[x]": ook veldnamen met streepje of spatie kloppen zo.</summary>
      private DataGridColumn MakeColumn(HistoryColumn c)
      {
         if (c.Value)
            return MakeValueColumn(c);
         Binding lBinding = new Binding("[" + c.Property + "]");
         // Applied as StringFormat, so logged_on shows as dd/MM/yyyy HH:mm:ss.
         if (c.Format != null)
            lBinding.StringFormat = c.Format;
         // De cel trimt; bij een vullende kolom toont de tooltip de hele waarde.
         Style lCell = new Style(typeof(TextBlock));
         lCell.Setters.Add(new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis));
         lCell.Setters.Add(new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
         // Only fill columns get the full value as a tooltip; fixed columns just trim.
         if (c.Fill)
            lCell.Setters.Add(new Setter(FrameworkElement.ToolTipProperty, new Binding("[" + c.Property + "]")));
         // Width rule: a fill column is star-sized with a minimum of 120. Otherwise Width is used,
         // and 0 gives 120; for example, emp_name gets 190.
         DataGridTextColumn lColumn = new DataGridTextColumn()
         {
            Binding = lBinding,
            ElementStyle = lCell,
            SortMemberPath = c.Property,
            Width = c.Fill ? new DataGridLength(1, DataGridLengthUnitType.Star) : new DataGridLength(c.Width > 0 ? c.Width : 120),
            MinWidth = c.Fill ? 120 : 40
         };
         // Filterable columns get a FilterHeader object plus a template; the others get plain
         // uppercase text.
         lColumn.Header = c.Filter ? MakeFilterHeader(lColumn, c) : HeaderText(c);
         return lColumn;
      }

      /// <summary>Waardekolom: de cel krijgt de waarde en het waardetype en wordt door
      /// <see cref="ValueCell"/> getoond als foto, schakelaar of tekst.</summary>
      private DataGridColumn MakeValueColumn(HistoryColumn c)
      {
         // The converter holds the window so it can read _kinds when each cell is converted.
         MultiBinding lBinding = new MultiBinding() { Converter = new ValueCell(this) };
         lBinding.Bindings.Add(new Binding("[" + c.Property + "]"));
         // FallbackValue null lets a table without value_type still convert, with a null type,
         // which yields text cells.
         lBinding.Bindings.Add(new Binding("[value_type]") { FallbackValue = null });
         FrameworkElementFactory lTemplate = new FrameworkElementFactory(typeof(ContentPresenter));
         lTemplate.SetBinding(ContentPresenter.ContentProperty, lBinding);
         lTemplate.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
         // Always star-sized. SortMemberPath allows sorting and also puts the column in
         // ShownProperties, so the search covers it.
         return new DataGridTemplateColumn()
         {
            Header = HeaderText(c),
            CellTemplate = new DataTemplate() { VisualTree = lTemplate },
            SortMemberPath = c.Property,
            Width = new DataGridLength(1, DataGridLengthUnitType.Star),
            MinWidth = 120
         };
      }

      /// <summary>Koptekst met filterknopje; het icoon kleurt in het accent als het filter actief is.</summary>
      private object MakeFilterHeader(DataGridTextColumn aColumn, HistoryColumn c)
      {
         FilterHeader lHeader = new FilterHeader() { Text = HeaderText(c), Property = c.Property };
         // Registered so ApplyFilter can flag it. The returned object becomes the column Header
         // and thus the template's DataContext.
         _headers.Add(lHeader);
         FrameworkElementFactory lPanel = new FrameworkElementFactory(typeof(DockPanel));
         lPanel.SetValue(DockPanel.LastChildFillProperty, true);
         FrameworkElementFactory lButton = new FrameworkElementFactory(typeof(Button));
         lButton.SetValue(DockPanel.DockProperty, Dock.Right);
         lButton.SetValue(UIElement.FocusableProperty, false);
         lButton.SetValue(FrameworkElement.CursorProperty, Cursors.Hand);
         lButton.SetValue(FrameworkElement.MarginProperty, new Thickness(6, 0, 0, 0));
         lButton.SetValue(Control.PaddingProperty, new Thickness(2));
         lButton.SetValue(Control.TemplateProperty, FlatTemplate());
         lButton.SetValue(FrameworkElement.ToolTipProperty, T.Or("lblFilter", "Filter"));
         // Handling the preview press keeps it from reaching the column header, so clicking the
         // funnel doesn't also sort. The header object is found through the clicked button's
         // DataContext, since the factory template has no direct reference to it.
         lButton.AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(delegate(object s, MouseButtonEventArgs e)
         {
            e.Handled = true;
            FilterHeader lBoundHeader = (s as FrameworkElement)?.DataContext as FilterHeader;
            if (lBoundHeader != null)
               ShowValueFilter((FrameworkElement)s, lBoundHeader.Property);
         }));
         FrameworkElementFactory lIcon = new FrameworkElementFactory(typeof(PackIconLucide));
         lIcon.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.Filter);
         lIcon.SetValue(FrameworkElement.WidthProperty, 11.0);
         lIcon.SetValue(FrameworkElement.HeightProperty, 11.0);
         Style lIconStyle = new Style(typeof(PackIconLucide));
         lIconStyle.Setters.Add(new Setter(Control.ForegroundProperty, new DynamicResourceExtension("Text3")));
         // When Active is true, the icon switches from Text3 to the Accent brush.
         DataTrigger lActive = new DataTrigger() { Binding = new Binding("Active"), Value = true };
         lActive.Setters.Add(new Setter(Control.ForegroundProperty, new DynamicResourceExtension("Accent")));
         lIconStyle.Triggers.Add(lActive);
         lIcon.SetValue(FrameworkElement.StyleProperty, lIconStyle);
         lButton.AppendChild(lIcon);
         lPanel.AppendChild(lButton);
         FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
         lText.SetBinding(TextBlock.TextProperty, new Binding("Text"));
         lText.SetValue(FrameworkElement.StyleProperty, Application.Current.TryFindResource("ExeGridHeaderText"));
         lText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
         lText.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
         lPanel.AppendChild(lText);
         aColumn.HeaderTemplate = new DataTemplate() { VisualTree = lPanel };
         return lHeader;
      }

      /// <summary>Knop zonder default-chrome.</summary>
      private static ControlTemplate FlatTemplate()
      {
         ControlTemplate lTemplate = new ControlTemplate(typeof(Button));
         FrameworkElementFactory lBorder = new FrameworkElementFactory(typeof(Border));
         // A transparent background makes the whole padded area hit-testable. Padding flows in
         // through the TemplateBinding, and the ContentPresenter shows the icon.
         lBorder.SetValue(Border.BackgroundProperty, Brushes.Transparent);
         lBorder.SetValue(Border.PaddingProperty, new TemplateBindingExtension(Control.PaddingProperty));
         lBorder.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
         lTemplate.VisualTree = lBorder;
         return lTemplate;
      }

      // ---------------- gegevens en filter ----------------

      private void Reload()
      {
         Cursor = Cursors.Wait;
         try
         {
            DataTable lTable = _load();
            // A null table gives a null view, which empties the grid and shows a count of 0.
            _view = lTable?.DefaultView;
            // Nieuwste bovenaan.
            if (_view != null && lTable.Columns.Contains("logged_on"))
               _view.Sort = "logged_on DESC";
            _grid.ItemsSource = _view;
            // RowFilter lives on the view, so the current search and value filters are reapplied
            // to each newly loaded one.
            ApplyFilter();
         }
         catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
         finally { Cursor = null; }
      }

      /// <summary>Menu met de waarden die er in de kolom voorkomen; het rijenfilter
      /// wordt dan een IN ('a','b') op CONVERT zodat ook getallen en datums meedoen.</summary>
      private void ShowValueFilter(FrameworkElement aAnchor, string aProperty)
      {
         // Does nothing when no data is loaded or the column isn't in the table.
         if (_view?.Table == null || !_view.Table.Columns.Contains(aProperty))
            return;
         // Deleted rows are skipped. For the values "Jan", null, "" and "anna", null and "" both
         // become Empty. After Distinct, Empty sorts first as "", then "anna" and "Jan"
         // case-insensitively, so the menu reads (Alles), separator, (Leeg), anna, Jan.
         List<string> lValues = _view.Table.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted).Select(
            r => r[aProperty] == DBNull.Value ? Empty : Convert.ToString(r[aProperty])).Select(
            v => v.Length == 0 ? Empty : v).Distinct().OrderBy(v => v == Empty ? string.Empty : v,
            StringComparer.CurrentCultureIgnoreCase).ToList();
         HashSet<string> lSelected;
         // lSelected stays null when the column has no filter, which checks (Alles).
         _valueFilters.TryGetValue(aProperty, out lSelected);
         ContextMenu lMenu = new ContextMenu() { PlacementTarget = aAnchor, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom, StaysOpen = true };
         MenuItem lAll = new MenuItem() { Header = T.Or("lblAll", "(Alles)"), IsCheckable = true, IsChecked = lSelected == null, StaysOpenOnClick = false };
         // (Alles) drops the column's set, and its menu closes on click.
         lAll.Click += delegate { _valueFilters.Remove(aProperty); ApplyFilter(); };
         lMenu.Items.Add(lAll);
         lMenu.Items.Add(new Separator());
         foreach (string lValue in lValues)
         {
            // StaysOpenOnClick lets several values be ticked in one go. IsCheckable flips
            // IsChecked before Click runs, so the handler reads the new state.
            MenuItem lItem = new MenuItem()
            {
               Header = lValue == Empty ? T.Or("lblEmpty", "(Leeg)") : lValue,
               IsCheckable = true,
               IsChecked = lSelected != null && lSelected.Contains(lValue),
               StaysOpenOnClick = true
            };
            lItem.Click += delegate
            {
               HashSet<string> lCurrent;
               // The set is created on the first tick of a column.
               if (!_valueFilters.TryGetValue(aProperty, out lCurrent))
                  _valueFilters[aProperty] = lCurrent = new HashSet<string>();
               if (lItem.IsChecked)
                  lCurrent.Add(lValue);
               else
                  lCurrent.Remove(lValue);
               // Unticking the last value removes the entry, which equals choosing (Alles), and
               // re-checks (Alles).
               if (lCurrent.Count == 0)
                  _valueFilters.Remove(aProperty);
               lAll.IsChecked = !_valueFilters.ContainsKey(aProperty);
               ApplyFilter();
            };
            lMenu.Items.Add(lItem);
         }
         // Opens below the funnel button that was clicked.
         lMenu.IsOpen = true;
      }

      /// <summary>Filter bij elke wijziging: zoeken + filtercellen.</summary>
      private void ApplyFilter()
      {
         // With no data only the count is refreshed, and it shows 0.
         if (_view?.Table == null)
         {
            SetCount();
            return;
         }
         DataTable lTable = _view.Table;
         List<string> lPredicates = new List<string>();
         // The search is trimmed, so a whitespace-only search adds no predicate.
         string lQuery = _search.Text.Trim();
         if (lQuery.Length > 0)
         {
            // The search "50%" becomes '%50[%]%'. Each visible column in the table adds "[col]
            // LIKE" that pattern for string columns, or a CONVERT to string first for others, and
            // the column parts are ORed.
            string lAny = "'%" + EscapeLike(lQuery) + "%'";
            List<string> lAnyParts = new List<string>();
            foreach (string lProperty in ShownProperties().Where(lTable.Columns.Contains))
               lAnyParts.Add(lTable.Columns[lProperty].DataType == typeof(string)
                  ? "[" + lProperty + "] LIKE " + lAny
                  : "CONVERT([" + lProperty + "], 'System.String') LIKE " + lAny);
            if (lAnyParts.Count > 0)
               lPredicates.Add("(" + string.Join(" OR ", lAnyParts) + ")");
         }
         // Filters for columns missing from the current table are skipped but kept in
         // _valueFilters.
         foreach (KeyValuePair<string, HashSet<string>> lFilter in _valueFilters.Where(
            x => lTable.Columns.Contains(x.Key)))
         {
            // A set {Empty, "it's"} gives ISNULL(CONVERT([col], 'System.String'), '') IN
            // ('','it''s'). ISNULL maps null cells to '', so they match the Empty entry.
            IEnumerable<string> lValues = lFilter.Value.Select(
               v => "'" + (v == Empty ? string.Empty : v.Replace("'", "''")) + "'");
            lPredicates.Add("ISNULL(CONVERT([" + lFilter.Key + "], 'System.String'), '') IN (" + string.Join(",", lValues) + ")");
         }
         // Search and value filters are ANDed, and an empty list clears the filter. An expression
         // the view rejects clears the filter, so all rows show.
         try { _view.RowFilter = string.Join(" AND ", lPredicates); }
         catch { _view.RowFilter = string.Empty; }
         foreach (FilterHeader lHeader in _headers)
            lHeader.Active = _valueFilters.ContainsKey(lHeader.Property);
         SetCount();
      }

      /// <summary>
      /// Uses SortMemberPath as the column name, so only visible columns with a sort path take part
      /// in the search.
      /// </summary>
      private IEnumerable<string> ShownProperties()
      {
         return _grid.Columns.Where(c => c.Visibility == Visibility.Visible).Select(c => c.SortMemberPath).Where(p => !string.IsNullOrEmpty(p));
      }

      /// <summary>Tekst in een like-patroon: ' wordt verdubbeld, en %, *, [ en ] gaan tussen
      /// haken, zodat ingetypte tekens letterlijk gezocht worden en het filter geen
      /// syntaxfout krijgt.</summary>
      private static string EscapeLike(string aText)
      {
         StringBuilder lBuilder = new StringBuilder(aText.Length + 8);
         foreach (char lChar in aText)
         {
            switch (lChar)
            {
               case '\'':
                  lBuilder.Append("''");
                  break;
               case '%':
               case '*':
               case '[':
               case ']':
                  // Wrapping in brackets makes the character literal; for example, "50%" becomes
                  // "50[%]".
                  lBuilder.Append('[').Append(lChar).Append(']');
                  break;
               default:
                  lBuilder.Append(lChar);
                  break;
            }
         }
         return lBuilder.ToString();
      }

      private void SetCount()
      {
         // Counts the rows that pass the current RowFilter, or 0 with no view.
         _count.Text = ClubUtilities.ResolvePlural(T.Get("msgRecordsFound", _view?.Count ?? 0, string.Empty, string.Empty), _view?.Count ?? 0);
      }

      /// <summary>Lidnummerkoppeling: opent het lid, met de andere leden uit de lijst erbij.</summary>
      private void MemberLink_Click(object sender, MouseButtonEventArgs e)
      {
         DataRowView lRow = (sender as FrameworkElement)?.DataContext as DataRowView;
         // Rows without a member id, ids that fail conversion and negative ids are ignored.
         if (lRow == null || lRow["member_id"] == DBNull.Value)
            return;
         int lMemberId;
         try { lMemberId = Convert.ToInt32(lRow["member_id"]); } catch { return; }
         if (lMemberId < 0)
            return;
         // The other ids come from the current view, so they are filtered and sorted, with
         // duplicates removed. They are passed with the clicked id to the open delegate; a null
         // delegate means nothing happens.
         List<int> lOthers = _view.Cast<DataRowView>().Where(x => x["member_id"] != DBNull.Value).Select(
            x => Convert.ToInt32(x["member_id"])).Distinct().ToList();
         ShellLinks.OpenMemberWindow?.Invoke(lMemberId, lOthers);
      }

      /// <summary>Esc wist eerst de zoektekst, dan sluiten; de beheerchord (AdminHotkey)
      /// schakelt de beheermodus.</summary>
      private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
      {
         // Esc works in two steps: the first press clears a non-empty search, the next closes the
         // window.
         if (e.Key == Key.Escape)
         {
            e.Handled = true;
            if (_search.Text.Length > 0)
               _search.Clear();
            else
               Close();
            return;
         }
         // The chord counts only when a delete callback exists, and it toggles the mode.
         if (_deleteLine != null && AdminHotkey.IsChord(e, _user))
         {
            e.Handled = true;
            SetAdminMode(!_admin);
         }
      }

      /// <summary>Aan: verwijderknop in de werkbalk plus contextmenu op de rijen;
      /// uit: knop weg en geen contextmenu.</summary>
      private void SetAdminMode(bool aOn)
      {
         _admin = aOn;
         _delete.Visibility = aOn ? Visibility.Visible : Visibility.Collapsed;
         if (!aOn)
         {
            _grid.ContextMenu = null;
            return;
         }
         // A new menu is built each time admin mode is switched on. Its Opened handler relabels
         // the item with the current selection count, such as "Verwijderen (3)", and disables it
         // at 0.
         ContextMenu lMenu = new ContextMenu();
         MenuItem lDelete = new MenuItem() { Icon = AppIcons.Element("Trash2", 15) };
         lDelete.Click += delegate { DeleteSelected(); };
         lMenu.Items.Add(lDelete);
         lMenu.Opened += delegate
         {
            int lCount = _grid.SelectedItems.Count;
            lDelete.Header = string.Format("{0} ({1})", T.Or("btnRemove", "Verwijderen"), lCount);
            lDelete.IsEnabled = lCount > 0;
         };
         _grid.ContextMenu = lMenu;
      }

      /// <summary>Geselecteerde regels wissen (alleen beheer): eerst bevestigen, daarna opnieuw
      /// lezen.</summary>
      private void DeleteSelected()
      {
         try
         {
            // Runs only in admin mode with a callback and a selection; the toolbar button and the
            // context menu both go through here.
            if (!_admin || _deleteLine == null || _grid.SelectedItems.Count == 0)
               return;
            // Nothing is deleted unless the user confirms.
            if (!MessageDialog.Ask(this, T.Get("msgAskDelRecords")))
               return;
            // Ids are collected into a list before any callback runs. Rows lacking the id column
            // or holding a null id are skipped, and each id is deleted on its own.
            foreach (int lId in _grid.SelectedItems.OfType<DataRowView>().Where(
               r => r.Row.Table.Columns.Contains(_deleteId) && r[_deleteId] != DBNull.Value).Select(
               r => Convert.ToInt32(r[_deleteId])).ToList())
               _deleteLine(lId);
            // One Reload follows all deletes. If a callback throws, ids already deleted stay
            // deleted, Reload is skipped and the error is shown.
            Reload();
         }
         catch (Exception ex) { MessageDialog.Warn(this, ex.Message); }
      }

      // ---------------- kolomdefinities ----------------

      /// <summary>Wijzigingenlogboek: oude en nieuwe waarde lopen via <see cref="ValueCell"/>.</summary>
      public static IReadOnlyList<HistoryColumn> ChangeColumns { get; } = new[]
      {
         new HistoryColumn("logged_on", "lblDate", "Datum") { Width = 150, Filter = false, Format = "dd/MM/yyyy HH:mm:ss" },
         new HistoryColumn("emp_name", "lblEmployee", "Medewerker") { Width = 190 },
         new HistoryColumn("value_type", "lbltype", "Type") { Width = 160 },
         new HistoryColumn("old_value", "lbloldvalue", "Oude waarde") { Fill = true, Filter = false, Value = true },
         new HistoryColumn("new_value", "lblnewvalue", "Nieuwe waarde") { Fill = true, Filter = false, Value = true }
      };

      /// <summary>Systeemlog: omschrijving, datum en aanmaker.</summary>
      public static IReadOnlyList<HistoryColumn> LogColumns { get; } = new[]
      {
         new HistoryColumn("log_text", "lbldescription", "Omschrijving") { Fill = true, Filter = false },
         new HistoryColumn("logged_on", "lbldate", "Datum") { Width = 140, Filter = false, Format = "dd-MM-yyyy HH:mm:ss" },
         new HistoryColumn("created_by", "lblcreatedby", "Aangemaakt door") { Width = 180 }
      };

      /// <summary>
      /// Wat er in een waardecel staat: een lege waarde gedimd, een foto als miniatuur,
      /// een schakelaar met aan/uit erachter, en anders tekst op één lijn met de hele tekst
      /// in de tooltip.
      /// </summary>
      private sealed class ValueCell : IMultiValueConverter
      {
         /// <summary>
         /// Kept to read the window's _kinds on each conversion.
         /// </summary>
         private readonly HistoryWindow _owner;
         /// <summary>
         /// Static, so it is shared by all converters and windows, with case-insensitive keys; this
         /// class never clears it.
         /// </summary>
         private static readonly Dictionary<string, ImageSource> Thumbs = new Dictionary<string, ImageSource>(StringComparer.OrdinalIgnoreCase);

         public ValueCell(HistoryWindow aOwner) { _owner = aOwner; }

         public object Convert(object[] aValues, Type aTargetType, object aParameter, CultureInfo aCulture)
         {
            // Null, DBNull and an unresolved binding all become "", and anything else becomes its
            // string form.
            string lValue = aValues.Length > 0 && aValues[0] != null && aValues[0] != DBNull.Value && aValues[0] != DependencyProperty.UnsetValue ? System.Convert.ToString(aValues[0]) : string.Empty;
            // value_type as a string, or null when missing or not a string.
            string lType = (aValues.Length > 1 ? aValues[1] as string : null);
            ChangeLogValueKinds lKinds = _owner._kinds;
            // Whitespace-only values also count as empty and show as a dimmed placeholder.
            if (string.IsNullOrWhiteSpace(lValue))
               return Muted("(" + T.Or("lblEmptyValue", "leeg") + ")");
            // The value itself is shown as the hash, while the kinds object resolves it to a file
            // path for the thumbnail.
            if (lKinds != null && lKinds.IsPicture(lType))
               return Picture(lValue, lKinds.PictureFile(lValue));
            // Only "0" or "1" get the suffix: "1" shows as "1 (aan)". A switch value such as "2"
            // falls through to plain text.
            if (lKinds != null && lKinds.IsSwitch(lType) && (lValue == "0" || lValue == "1"))
            {
               TextBlock lSwitch = Text(lValue);
               Run lRun = new Run(" (" + (lValue == "1" ? T.Or("lblOn", "aan") : T.Or("lblOff", "uit")) + ")");
               lRun.SetResourceReference(TextElement.ForegroundProperty, "Text3");
               lSwitch.Inlines.Add(lRun);
               return lSwitch;
            }
            // Leesbaar: de enters uit de waarde. De tooltip voert de hele tekst, want de cel knipt.
            TextBlock lText = Text(lValue.Replace("\r\n", " ").Replace('\n', ' ').Replace('\r', ' '));
            // The tooltip keeps the original line breaks, wrapped at 480 wide.
            lText.ToolTip = new TextBlock() { Text = lValue, TextWrapping = TextWrapping.Wrap, MaxWidth = 480 };
            return lText;
         }

         private static TextBlock Text(string aText)
         {
            // Base cell text: one line, trimmed with an ellipsis, in the grid text brush. Muted
            // builds on it.
            TextBlock lText = new TextBlock() { Text = aText, TextTrimming = TextTrimming.CharacterEllipsis, VerticalAlignment = VerticalAlignment.Center, FontSize = 12.667 };
            lText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            return lText;
         }

         private static TextBlock Muted(string aText)
         {
            // Same as Text, with the Text3 brush instead.
            TextBlock lText = Text(aText);
            lText.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            return lText;
         }

         private static UIElement Picture(string aHash, string aFile)
         {
            StackPanel lPanel = new StackPanel() { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            // Miniatuur op een vlakje met afgeronde hoeken; de grotere versie verschijnt in de
            // tooltip. Zonder leesbaar bestand een icoon, met de hash als tooltip.
            Border lThumb = new Border() { Width = 22, Height = 22, CornerRadius = new CornerRadius(4), VerticalAlignment = VerticalAlignment.Center };
            RoundedClip.SetRadius(lThumb, 4);
            lThumb.SetResourceReference(Border.BackgroundProperty, "Surface2");
            // Decoded 44 pixels wide for the 22-wide box.
            ImageSource lSource = Load(aFile, 44);
            if (lSource != null)
            {
               lThumb.Child = new Image() { Source = lSource, Stretch = Stretch.UniformToFill };
               RenderOptions.SetBitmapScalingMode(lThumb.Child, BitmapScalingMode.HighQuality);
               // A 480-wide copy feeds the tooltip, shown at most 240 square; if it fails, the
               // thumbnail is used instead.
               ImageSource lFull = Load(aFile, 480);
               Border lHolder = new Border() { Child = new Image() { Source = lFull ?? lSource, MaxWidth = 240, MaxHeight = 240, Stretch = Stretch.Uniform } };
               RoundedClip.SetRadius(lHolder, 6);
               lPanel.ToolTip = lHolder;
            }
            else
            {
               PackIconLucide lStamp = new PackIconLucide()
               {
                  Kind = PackIconLucideKind.ImageOff,
                  Width = 13,
                  Height = 13,
                  HorizontalAlignment = HorizontalAlignment.Center,
                  VerticalAlignment = VerticalAlignment.Center
               };
               lStamp.SetResourceReference(Control.ForegroundProperty, "Text3");
               lThumb.Child = lStamp;
               // Without a readable image, the tooltip shows the raw value.
               lPanel.ToolTip = aHash;
            }
            lPanel.Children.Add(lThumb);
            // The lowercase caption follows the box in both cases.
            TextBlock lCaption = Muted(T.Or("lblpicture", "Afbeelding").ToLower(CultureInfo.CurrentCulture));
            lCaption.Margin = new Thickness(8, 0, 0, 0);
            lPanel.Children.Add(lCaption);
            return lPanel;
         }
         /// <summary>Ingeladen en tot de gevraagde breedte verkleind, gecachet over de
         /// vensters heen (het grid herbouwt de cellen bij elke sortering).</summary>
         private static ImageSource Load(string aFile, int aPixels)
         {
            // An empty path gives null, which makes Picture show the no-image icon.
            if (string.IsNullOrEmpty(aFile))
               return null;
            // Sizes are cached apart: one file yields the keys "path|44" and "path|480".
            string lKey = aFile + "|" + aPixels;
            if (Thumbs.TryGetValue(lKey, out ImageSource lCached))
               return lCached;
            ImageSource lSource = null;
            try
            {
               BitmapImage lImage = new BitmapImage();
               lImage.BeginInit();
               // OnLoad reads the whole file during EndInit, so decode errors surface inside this
               // try. Freezing makes the image immutable so any window can share it.
               lImage.CacheOption = BitmapCacheOption.OnLoad;
               lImage.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
               // The path must form an absolute URI; anything else throws and yields null.
               lImage.UriSource = new Uri(aFile, UriKind.Absolute);
               lImage.DecodePixelWidth = aPixels;
               lImage.EndInit();
               lImage.Freeze();
               lSource = lImage;
            }
            catch { lSource = null; }
            // Failures are cached as null too, so a missing file isn't retried at the same size.
            Thumbs[lKey] = lSource;
            return lSource;
         }

         public object[] ConvertBack(object aValue, Type[] aTargetTypes, object aParameter, CultureInfo aCulture)
         {
            // The cells are display-only, so converting back is not supported.
            throw new NotSupportedException();
         }
      }
   }
}
