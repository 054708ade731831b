/*
 * Shows the club's web-shop orders for a chosen period in an editable grid. Around the grid are a
 * search box, status quick filters, per-column value filters, totals tiles and a footer with shown
 * and selected sums. The constructor builds the interface and reads the club names first, then
 * LoadData creates an Orders object for the period and binds its table's DefaultView to the grid.
 * ApplyFilter turns the search text, value filters and status group into one RowFilter string and
 * ends in UpdateCounts, which recomputes the tiles from all non-deleted rows and refreshes the
 * footer. Edits and deletions set _changed and show the save button; AskSaveChanges runs before
 * every reload and on closing, and a failed save keeps the flag set so the reload or close is
 * abandoned.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// Scherm 'Orders': webshop-bestellingen van de club binnen een periode. De gegevens
    /// komen uit het <see cref="Orders"/>-busobject.
    /// </summary>
    internal sealed class OrdersWindow : ConfigWindow
    {
        private readonly DataGrid _grid = new DataGrid();
        private readonly ConnectedUser _user;
        private readonly TextBox _search = new TextBox();
        private readonly TextBlock _subtitle = new TextBlock();
        private readonly TextBlock _shown = new TextBlock();
        private readonly TextBlock _selection = new TextBlock();
        private readonly Button _save;
        private readonly PeriodSelection _period = new PeriodSelection(SearchPeriod.Today);
        /// <summary>
        /// Maps a table column name to the set of raw values ticked in that column's header filter,
        /// each in invariant string form, with the Empty sentinel standing for null or blank cells.
        /// A missing key means no filter on that column; an empty set is never kept, because
        /// ShowValueFilter removes the key when the last tick goes.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> _valueFilters = new Dictionary<string, HashSet<string>>();
        /// <summary>
        /// Every header made by FilterColumn, so ApplyFilter can set each header's Active flag and
        /// thereby colour its funnel.
        /// </summary>
        private readonly List<OrdersFilterHeader> _headers = new List<OrdersFilterHeader>();
        /// <summary>
        /// Owner id to club name, filled in the constructor before AddColumns; its count decides
        /// whether the club column is shown by default and offered in the column menu.
        /// </summary>
        private readonly Dictionary<int, string> _clubNames = new Dictionary<int, string>();
        private DataGridColumn _dateColumn;
        private DataGridColumn _paymentIdColumn;
        private DataGridColumn _clubColumn;

        /// <summary><c>null</c> = alle statussen, anders de hoofdfilter (aantal, omzet, open, mislukt).</summary>
        private OrderStatusGroup? _group;
        /// <summary>
        /// Replaced on every LoadData that gets past its checks; it stays null until the first
        /// load, which Save, Remove and AskSaveChanges test for.
        /// </summary>
        private Orders _orders;
        /// <summary>
        /// The DefaultView of the loaded table; its RowFilter carries every active filter and its
        /// Count is the number of rows shown in the footer.
        /// </summary>
        private DataView _view;
        /// <summary>
        /// Quick-filter radio buttons keyed by QuickKey, so -1 is the 'all' option; UpdateCounts
        /// rewrites their captions with counts.
        /// </summary>
        private readonly Dictionary<int, RadioButton> _quick = new Dictionary<int, RadioButton>();
        private readonly TextBlock _kpiCountCaption = new TextBlock();
        private readonly TextBlock _kpiCount = new TextBlock();
        private readonly TextBlock _kpiPaid = new TextBlock();
        private readonly TextBlock _kpiOpen = new TextBlock();
        private readonly TextBlock _kpiFailed = new TextBlock();
        /// <summary>
        /// Set by cell edits, typing in the grid and Remove; unlike _orders.IsChanged it also
        /// catches an edit that has not reached the table yet. LoadData stops, and the Closing
        /// handler cancels, while it is still true after AskSaveChanges.
        /// </summary>
        private bool _changed;
        /// <summary>
        /// True while a reload caused by a period change waits on the dispatcher, so further change
        /// notifications in the meantime queue no second reload.
        /// </summary>
        private bool _reloadQueued;
        /// <summary>
        /// Becomes true only after the first LoadData in the Loaded handler, so period changes made
        /// before the window is shown trigger no load.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// True when the loaded range spans more than one calendar year; the date converter reads
        /// it on every conversion to decide whether to print the year.
        /// </summary>
        private bool _multiYear;
        /// <summary>
        /// Stays 2 when the user's setting cannot be read; AmountColumn reads it while building the
        /// edit format, so it must be set before AddColumns runs.
        /// </summary>
        private int _decimals = 2;
        /// <summary>
        /// Sentinel used in the value filters for a null or empty cell, so both fold into one
        /// '(Leeg)' menu entry; ApplyFilter turns it back into an empty string inside the filter
        /// expression.
        /// </summary>
        private const string Empty = "\u0001";

        /// <summary>
        /// Builds the command bar, tiles, footer and grid, reads the club names, adds the columns
        /// and wires the events; the orders themselves are only loaded once the window raises
        /// Loaded.
        /// </summary>
        public OrdersWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            Owner = aOwner;
            // Without an owner there is nothing to centre on, so the window centres on the screen
            // instead.
            if (aOwner == null)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            // A missing icon must not stop the window from opening, so any failure is swallowed.
            try { Icon = AppIcons.Source(@"PosArticles/shopping_basket.png"); } catch { }
            Title = T.Or("lblOrders", "Orders");
            Width = 1280;
            Height = 720;
            MinWidth = 900;
            MinHeight = 460;
            ContentScrolls = false;
            try { _decimals = _user.NumberOfDecimals; } catch { }

            // Hidden until MarkChanged or SetButtons finds something to save; Ctrl+S and the menu
            // item depend on this visibility.
            _save = BarButton("ConfigPrimary", IconText(PackIconLucideKind.Save, T.Or("btnSave", "Opslaan")), "Ctrl+S", (s, e) => Save());
            _save.Visibility = Visibility.Collapsed;

            // The right-docked button group is added first, so the title and filters added after
            // it take the remaining width on the left.
            DockPanel bar = new DockPanel { LastChildFill = true };
            StackPanel page = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            DockPanel.SetDock(page, Dock.Right);
            page.Children.Add(_save);
            Button lRefresh = BarButton("ConfigIconButton", Glyph(PackIconLucideKind.RefreshCw), T.Or("lblreload", "Vernieuwen") + " (F5)", (s, e) => LoadData());
            RefreshSpin.OnButton(lRefresh);
            page.Children.Add(lRefresh);
            Button lMore = BarButton("ConfigIconButton", Glyph(PackIconLucideKind.Menu), T.Or("lblMore", "Meer"), null);
            lMore.Click += (s, e) => ShowMoreMenu(lMore);
            page.Children.Add(lMore);
            bar.Children.Add(page);

            // Titel én alle filters in één rij, geen scheiding ertussen.
            StackPanel left = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            TextBlock title = new TextBlock
            {
                Text = T.Or("lblOrders", "Orders"),
                FontSize = 18,
                FontWeight = FontWeights.SemiBold,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 14, 0)
            };
            title.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            // The subtitle block is never placed in the layout; its text, set in LoadData, only
            // appears as the title's tooltip.
            title.SetBinding(ToolTipProperty, new Binding("Text") { Source = _subtitle });
            left.Children.Add(title);
            left.Children.Add(new PeriodFilter { Selection = _period, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 10, 0) });
            left.Children.Add(SearchPill());
            left.Children.Add(QuickFilter());
            bar.Children.Add(left);

            CommandBar = bar;

            // The tiles dock to the top and the footer to the bottom before the grid card is
            // added, because the last child of a DockPanel fills what is left.
            DockPanel content = new DockPanel();
            FrameworkElement kpis = (FrameworkElement)Kpis();
            DockPanel.SetDock(kpis, Dock.Top);
            content.Children.Add(kpis);

            DockPanel footer = new DockPanel { Margin = new Thickness(4, 8, 4, 0) };
            DockPanel.SetDock(footer, Dock.Bottom);
            foreach (TextBlock block in new[] { _shown, _selection })
            {
                block.FontSize = 12;
                block.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            }
            // Docking the selection sum to the right before adding _shown lets the shown-count
            // text take the rest of the footer.
            DockPanel.SetDock(_selection, Dock.Right);
            footer.Children.Add(_selection);
            footer.Children.Add(_shown);
            content.Children.Add(footer);

            Border card = CardGrid(_grid);
            _grid.SelectionMode = DataGridSelectionMode.Extended;
            _grid.RowHeight = 38;
            // Any committed cell edit or any typed character in the grid marks the window changed,
            // even before the value reaches the table.
            _grid.CellEditEnding += (s, e) => MarkChanged();
            _grid.PreviewTextInput += (s, e) => MarkChanged();
            _grid.SelectionChanged += (s, e) => UpdateFooter();
            _grid.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            content.Children.Add(card);
            Content = content;

            // Ctrl+S from the base window only saves when the save button is visible, which is the
            // sign that there is something to save.
            SaveRequested += () => { if (_save.IsVisible) Save(); };

            // Clubs eerst; de kolommen hebben de clubnamen nodig.
            try
            {
                // Rows without an owner value are skipped, and a later row with the same owner
                // overwrites the earlier name. A failure is only logged, leaving the list empty
                // and the club column hidden.
                foreach (DataRow lRow in _user.Clubs.GetData(true).Rows)
                {
                    if (lRow["owner"] != DBNull.Value)
                    {
                        _clubNames[Convert.ToInt32(lRow["owner"])] = Convert.ToString(lRow["name"]);
                    }
                }
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("orders: clubs: " + lEx.Message, "Pos");
            }

            // Must follow the club loop, since the club column's default visibility depends on how
            // many clubs were found.
            AddColumns();
            _period.PropertyChanged += Period_PropertyChanged;
            // LoadData runs before _loaded is set, so period changes made during this first load
            // do not queue a second one.
            Loaded += (s, e) => { LoadData(); _loaded = true; _search.Focus(); };
            // AskSaveChanges leaves _changed true only when the user chose to save and saving
            // failed; the window then stays open with its edits.
            Closing += (s, e) => { AskSaveChanges(); e.Cancel = _changed; };
            PreviewKeyDown += Window_PreviewKeyDown;
        }

        /// <summary>
        /// Builds a rounded search box in which the hint text lies beneath a borderless,
        /// transparent text box in the same grid cell.
        /// </summary>
        private UIElement SearchPill()
        {
            Border lBox = new Border
            {
                Width = 260,
                Height = 32,
                CornerRadius = new CornerRadius(6),
                BorderThickness = new Thickness(1),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 12, 0)
            };
            lBox.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
            lBox.SetResourceReference(Border.BorderBrushProperty, "CardToolBorder");
            DockPanel lRow = new DockPanel { Margin = new Thickness(10, 0, 10, 0) };
            PackIconLucide lGlyph = new PackIconLucide { Kind = PackIconLucideKind.Search, Width = 14, Height = 14, VerticalAlignment = VerticalAlignment.Center };
            lGlyph.SetResourceReference(Control.ForegroundProperty, "Text3");
            lRow.Children.Add(lGlyph);
            Grid lFields = new Grid { Margin = new Thickness(6, 0, 0, 0) };
            // The hint ignores hit testing, so clicks on it reach the text box underneath.
            TextBlock lHint = new TextBlock
            {
                Text = T.Or("lblSearchOrdersMollie", "Zoek op lid, order of Mollie-id…"),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(3, 0, 0, 0),
                IsHitTestVisible = false
            };
            lHint.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            _search.BorderThickness = new Thickness(0);
            _search.Background = Brushes.Transparent;
            _search.VerticalContentAlignment = VerticalAlignment.Center;
            _search.ToolTip = T.Or("BTNSEARCH", "Zoeken");
            // Every keystroke toggles the hint and rebuilds the row filter at once; there is no
            // delay between typing and filtering.
            _search.TextChanged += (s, e) =>
            {
                lHint.Visibility = _search.Text.Length == 0 ? Visibility.Visible : Visibility.Collapsed;
                ApplyFilter();
            };
            lFields.Children.Add(lHint);
            lFields.Children.Add(_search);
            lRow.Children.Add(lFields);
            lBox.Child = lRow;
            return lBox;
        }

        /// <summary>
        /// Creates an 'all' option and one radio button per status group, all sharing one group
        /// name so only one can be checked; 'all' starts checked to match _group being null. The
        /// captions with counts are written later by UpdateCounts.
        /// </summary>
        private UIElement QuickFilter()
        {
            StackPanel lPanel = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (OrderStatusGroup? lGroup in new OrderStatusGroup?[] { null, OrderStatusGroup.Paid, OrderStatusGroup.Open, OrderStatusGroup.Failed })
            {
                RadioButton lOption = new RadioButton { GroupName = "orderquick", IsChecked = lGroup == null, Focusable = true };
                lOption.SetResourceReference(FrameworkElement.StyleProperty, "CompactSegment");
                OrderStatusGroup? l = lGroup;
                lOption.Checked += (s, e) => SetGroup(l);
                _quick[QuickKey(lGroup)] = lOption;
                lPanel.Children.Add(lOption);
            }
            Border lBorder = new Border { Child = lPanel };
            lBorder.SetResourceReference(FrameworkElement.StyleProperty, "CompactSegments");
            return lBorder;
        }

        /// <summary>
        /// Maps the 'all' option, null, to -1 and each group to its enum value, giving _quick a
        /// non-nullable key.
        /// </summary>
        private static int QuickKey(OrderStatusGroup? aGroup)
        {
            return aGroup == null ? -1 : (int)aGroup.Value;
        }

        /// <summary>
        /// Called by both the radio buttons and the tiles. Checking the matching radio button
        /// raises Checked, which calls back here with the same group; the equality test at the top
        /// ends that second call before it filters again.
        /// </summary>
        private void SetGroup(OrderStatusGroup? aGroup)
        {
            if (_group == aGroup)
            {
                return;
            }
            _group = aGroup;
            if (_quick.TryGetValue(QuickKey(aGroup), out RadioButton lButton) && lButton.IsChecked != true)
            {
                lButton.IsChecked = true;
            }
            ApplyFilter();
        }

        /// <summary>De vier KPI's bovenaan; een tegel doet meteen dezelfde filter als de bijbehorende snelfilter.</summary>
        private UIElement Kpis()
        {
            // The negative side margins cancel the 5-pixel outer margins of the first and last
            // tile, so the row of tiles lines up with the grid edges.
            UniformGrid lGrid = new UniformGrid
            {
                Columns = 4,
                Rows = 1,
                Margin = new Thickness(-5, 0, -5, 12)
            };
            // The count tile has a null group, so clicking it clears the status filter; its
            // caption is set at the end of LoadData.
            lGrid.Children.Add(Kpi(_kpiCountCaption, null, _kpiCount));
            lGrid.Children.Add(Kpi(new TextBlock { Text = T.Or("lblOrderStatusPaid", "Betaald") }, OrderStatusGroup.Paid, _kpiPaid, "ChipGreenText"));
            lGrid.Children.Add(Kpi(new TextBlock { Text = T.Or("lblOrderStatusOpen", "Open") }, OrderStatusGroup.Open, _kpiOpen));
            lGrid.Children.Add(Kpi(
                new TextBlock { Text = T.Or("lblFailedExpiredError", "Mislukt / verlopen / fout") },
                OrderStatusGroup.Failed,
                _kpiFailed,
                null,
                "ChipRedText"));
            return lGrid;
        }

        /// <summary>
        /// aValueBrush colours the large number and aEdgeBrush the card border, each by resource
        /// key with a default. The paid tile gets a green number and the failed tile a red edge.
        /// Clicking the card calls SetGroup with aGroup, which also checks the matching quick
        /// filter.
        /// </summary>
        private UIElement Kpi(TextBlock aCaption, OrderStatusGroup? aGroup, TextBlock aValue, string aValueBrush = null, string aEdgeBrush = null)
        {
            Border lCard = new Border
            {
                CornerRadius = new CornerRadius(10),
                BorderThickness = new Thickness(1),
                Padding = new Thickness(16, 10, 16, 10),
                Margin = new Thickness(5, 0, 5, 0),
                Cursor = Cursors.Hand
            };
            lCard.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
            lCard.SetResourceReference(Border.BorderBrushProperty, aEdgeBrush ?? "CardGridBorder");
            aCaption.FontSize = 12.5;
            aCaption.SetResourceReference(TextBlock.ForegroundProperty, "CardGridHeaderText");
            aValue.FontSize = 22;
            aValue.FontWeight = FontWeights.SemiBold;
            aValue.Margin = new Thickness(0, 2, 0, 0);
            aValue.SetResourceReference(TextBlock.ForegroundProperty, aValueBrush ?? "CardGridText");
            lCard.Child = new StackPanel { Children = { aCaption, aValue } };
            lCard.MouseLeftButtonUp += (s, e) => SetGroup(aGroup);
            return lCard;
        }

        /// <summary>
        /// Builds a new context menu on every click, so the save state, the column ticks and the
        /// selection count are read fresh each time.
        /// </summary>
        private void ShowMoreMenu(FrameworkElement aAnchor)
        {
            ContextMenu lMenu = new ContextMenu { PlacementTarget = aAnchor, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
            MenuItem lSave = new MenuItem
            {
                Header = T.Or("lblSaveChanges", "Wijzigingen opslaan"),
                InputGestureText = "Ctrl+S",
                IsEnabled = _save.IsVisible
            };
            lSave.Click += (s, e) => Save();
            lMenu.Items.Add(lSave);

            MenuItem lColumns = new MenuItem { Header = T.Or("lblColumns", "Kolommen") };
            foreach (DataGridColumn lColumn in _grid.Columns)
            {
                OrdersFilterHeader lHeader = lColumn.Header as OrdersFilterHeader;
                string lText = lHeader != null ? lHeader.Text : Convert.ToString(lColumn.Header);
                // Columns with an empty header, the select and copy columns, are not offered.
                // Neither is the club column while fewer than two clubs exist, which matches its
                // hidden default.
                if (string.IsNullOrWhiteSpace(lText) || (lColumn == _clubColumn && _clubNames.Count < 2))
                {
                    continue;
                }
                DataGridColumn col = lColumn;
                MenuItem lItem = new MenuItem
                {
                    Header = lText,
                    IsCheckable = true,
                    IsChecked = lColumn.Visibility == Visibility.Visible,
                    StaysOpenOnClick = true
                };
                // StaysOpenOnClick lets several columns be toggled in one visit; each click sets
                // the column's visibility from the new check state, which also changes which
                // columns the search covers.
                lItem.Click += (s, e) => col.Visibility = lItem.IsChecked ? Visibility.Visible : Visibility.Collapsed;
                lColumns.Items.Add(lItem);
            }
            lMenu.Items.Add(lColumns);

            lMenu.Items.Add(new Separator());
            // The delete caption and its enabled state use the selection count when the menu
            // opens; for example three selected rows give 'Verwijderen (3)', and none disables the
            // item.
            int lSelected = _grid.SelectedItems.Count;
            MenuItem lDelete = new MenuItem
            {
                Header = string.Format(T.Or("lblDeleteN", "Verwijderen ({0})"), lSelected),
                IsEnabled = lSelected > 0
            };
            lDelete.SetResourceReference(Control.ForegroundProperty, "ChipRedText");
            lDelete.Click += (s, e) => Remove();
            lMenu.Items.Add(lDelete);
            lMenu.IsOpen = true;
        }

        /// <summary>
        /// Columns are added in display order, and the four wrapped by FilterColumn get a funnel in
        /// their header. The payment-id column starts hidden but can be turned on from the column
        /// menu; ApplyFilter always searches payment_id either way.
        /// </summary>
        private void AddColumns()
        {
            _grid.Columns.Add(SelectColumn());
            _grid.Columns.Add(OrderColumn());
            // The date text depends on _multiYear, passed as a function so each conversion sees
            // the current range. Sorting uses the raw created_on value, so the order is
            // chronological rather than by the displayed text.
            _dateColumn = new DataGridTextColumn
            {
                Header = T.Or("lbldate", "Datum"),
                Binding = new Binding("[created_on]")
                {
                    Converter = new OrderDateConverter(() => _multiYear),
                    Mode = BindingMode.OneWay
                },
                SortMemberPath = "created_on",
                IsReadOnly = true,
                Width = 104
            };
            _grid.Columns.Add(_dateColumn);
            _grid.Columns.Add(MemberColumn());
            _grid.Columns.Add(FilterColumn(LabelColumn("lblOrderSource", "Bron", "created_by", "source", 150), "created_by"));
            _grid.Columns.Add(FilterColumn(TextColumn("LBLPAYWAY", "Betaalwijze", "payment_method", 120), "payment_method"));
            _grid.Columns.Add(FilterColumn(StatusColumn(), "order_status"));
            _grid.Columns.Add(AmountColumn());
            _grid.Columns.Add(MemoColumn());
            _paymentIdColumn = TextColumn("LBLIDENTIFICATION", "Mollie-id", "payment_id", 170);
            _paymentIdColumn.Visibility = Visibility.Collapsed;
            _grid.Columns.Add(_paymentIdColumn);

            // De clubkolom standaard zichtbaar met alléén jouw clubs; verborgen als het er maar één is.
            _clubColumn = FilterColumn(ClubColumn(), "owner_id");
            _clubColumn.Visibility = _clubNames.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
            _grid.Columns.Add(_clubColumn);
            _grid.Columns.Add(CopyColumn());
        }

        /// <summary>
        /// Plain text column bound by indexer to a row field; a width of zero or less keeps the
        /// grid's default width.
        /// </summary>
        private static DataGridTextColumn TextColumn(string aKey, string aFallback, string aField, double aWidth)
        {
            DataGridTextColumn lColumn = new DataGridTextColumn
            {
                Header = T.Or(aKey, aFallback),
                Binding = new Binding("[" + aField + "]") { Converter = new PosConfigCellConverter(null, typeof(string)) },
                SortMemberPath = aField
            };
            if (aWidth > 0)
            {
                lColumn.Width = aWidth;
            }
            return lColumn;
        }

        /// <summary>Kolom met de leesbare tekst van een code (zoals de bron), met de ruwe waarde als tooltip.</summary>
        private static DataGridTemplateColumn LabelColumn(string aKey, string aFallback, string aField, string aKind, double aWidth)
        {
            FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
            lText.SetBinding(TextBlock.TextProperty, new Binding("[" + aField + "]")
            {
                Converter = new OrderLabelConverter(),
                ConverterParameter = aKind
            });
            lText.SetBinding(ToolTipProperty, new Binding("[" + aField + "]"));
            lText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            lText.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            return new DataGridTemplateColumn
            {
                Header = T.Or(aKey, aFallback),
                CellTemplate = new DataTemplate { VisualTree = lText },
                Width = aWidth,
                SortMemberPath = aField,
                IsReadOnly = true
            };
        }

        /// <summary>
        /// Each row's checkbox is bound two-way to the IsSelected of its DataGridRow, so ticking a
        /// box and selecting the row are the same thing, and the footer's selection sum follows.
        /// The header checkbox selects or clears every row. Neither box takes focus, so the
        /// keyboard stays with the grid.
        /// </summary>
        private DataGridTemplateColumn SelectColumn()
        {
            FrameworkElementFactory lFactory = new FrameworkElementFactory(typeof(CheckBox));
            lFactory.SetValue(FocusableProperty, false);
            lFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            lFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            lFactory.SetResourceReference(FrameworkElement.StyleProperty, "ConfigCheck");
            lFactory.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsSelected")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGridRow), 1),
                Mode = BindingMode.TwoWay
            });
            FrameworkElementFactory lHeader = new FrameworkElementFactory(typeof(CheckBox));
            lHeader.SetValue(FocusableProperty, false);
            lHeader.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            lHeader.SetValue(ToolTipProperty, T.Or("lblSelectAll", "Alles selecteren"));
            lHeader.SetResourceReference(FrameworkElement.StyleProperty, "ConfigCheck");
            lHeader.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
            {
                if (((CheckBox)s).IsChecked == true)
                {
                    _grid.SelectAll();
                }
                else
                {
                    _grid.UnselectAll();
                }
            }));
            return new DataGridTemplateColumn
            {
                Header = string.Empty,
                HeaderTemplate = new DataTemplate { VisualTree = lHeader },
                CellTemplate = new DataTemplate { VisualTree = lFactory },
                Width = 40,
                IsReadOnly = true,
                CanUserResize = false,
                CanUserSort = false
            };
        }

        /// <summary>Nummer van de order; een klik opent de bestelling.</summary>
        private static DataGridTemplateColumn OrderColumn()
        {
            FrameworkElementFactory lFactory = new FrameworkElementFactory(typeof(TextBlock));
            lFactory.SetBinding(TextBlock.TextProperty, new Binding("[order_id]"));
            // The link style is looked up once, from application resources, when the column is
            // built.
            lFactory.SetValue(FrameworkElement.StyleProperty, Application.Current.TryFindResource("ExeGridLinkText"));
            lFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            // The handler is static; it finds the window from the clicked element in order to pass
            // on the owner and user.
            lFactory.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(OrderLink_Click));
            return new DataGridTemplateColumn
            {
                Header = T.Or("lblOrder", "Order"),
                CellTemplate = new DataTemplate { VisualTree = lFactory },
                Width = 70,
                SortMemberPath = "order_id",
                IsReadOnly = true
            };
        }

        /// <summary>Naam van het lid, of 'Gast' zonder lid, met het lidnummer ernaast.</summary>
        private DataGridTemplateColumn MemberColumn()
        {
            FrameworkElementFactory lStack = new FrameworkElementFactory(typeof(StackPanel));
            lStack.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            lStack.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

            FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
            // The text is set through a style setter instead of a local value, because a local
            // value would outrank the guest trigger; only this way can the trigger swap in 'Gast'.
            Style lMemberStyle = new Style(typeof(TextBlock), Application.Current.TryFindResource("ExeGridLinkText") as Style);
            lMemberStyle.Setters.Add(new Setter(TextBlock.TextProperty, new Binding("[fullname]")));
            // For a guest the trigger replaces the name, drops the link colour and underline and
            // restores the arrow cursor, so nothing looks clickable; MemberLink_Click ignores such
            // rows as well.
            DataTrigger lGuestTrigger = new DataTrigger
            {
                Binding = new Binding("[member_id]") { Converter = new OrderMemberConverter(), ConverterParameter = "guest" },
                Value = true
            };
            lGuestTrigger.Setters.Add(new Setter(TextBlock.TextProperty, T.Or("lblGuest", "Gast")));
            lGuestTrigger.Setters.Add(new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("CardGridText")));
            lGuestTrigger.Setters.Add(new Setter(TextBlock.TextDecorationsProperty, null));
            lGuestTrigger.Setters.Add(new Setter(CursorProperty, Cursors.Arrow));
            lMemberStyle.Triggers.Add(lGuestTrigger);
            lText.SetValue(FrameworkElement.StyleProperty, lMemberStyle);
            lText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            lText.AddHandler(MouseLeftButtonUpEvent, new MouseButtonEventHandler(MemberLink_Click));
            lStack.AppendChild(lText);

            FrameworkElementFactory lNumber = new FrameworkElementFactory(typeof(TextBlock));
            // Beside the name the member number is shown, and nothing for guests; for example
            // member_id 42 shows '42', while 0 or null shows nothing.
            lNumber.SetBinding(TextBlock.TextProperty, new Binding("[member_id]")
            {
                Converter = new OrderMemberConverter(),
                ConverterParameter = "number"
            });
            lNumber.SetValue(MarginProperty, new Thickness(6, 0, 0, 0));
            lNumber.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            lStack.AppendChild(lNumber);

            return new DataGridTemplateColumn
            {
                Header = T.Or("lblmember", "Lid"),
                CellTemplate = new DataTemplate { VisualTree = lStack },
                Width = new DataGridLength(1.2, DataGridLengthUnitType.Star),
                MinWidth = 170,
                SortMemberPath = "fullname",
                IsReadOnly = true
            };
        }

        /// <summary>Status als pil; bij bewerken een keuzelijst om handmatig te wijzigen.</summary>
        private static DataGridTemplateColumn StatusColumn()
        {
            FrameworkElementFactory lBorder = new FrameworkElementFactory(typeof(Border));
            // The converter with 'chip' returns the Style of the pill border, so its look follows
            // the status code.
            lBorder.SetBinding(StyleProperty, new Binding("[order_status]")
            {
                Converter = new OrderLabelConverter(),
                ConverterParameter = "chip"
            });
            lBorder.SetBinding(ToolTipProperty, new Binding("[order_status]"));
            FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
            lText.SetBinding(TextBlock.TextProperty, new Binding("[order_status]")
            {
                Converter = new OrderLabelConverter(),
                ConverterParameter = "status"
            });
            lBorder.AppendChild(lText);

            // Editing uses an editable combo box of the known status codes, so a code outside the
            // list can still be typed; the value is written to the row when focus leaves.
            FrameworkElementFactory lEdit = new FrameworkElementFactory(typeof(ComboBox));
            lEdit.SetValue(ItemsControl.ItemsSourceProperty, OrderLabels.StatusCodes.ToList());
            lEdit.SetValue(ComboBox.IsEditableProperty, true);
            lEdit.SetBinding(ComboBox.TextProperty, new Binding("[order_status]") { UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });
            return new DataGridTemplateColumn
            {
                Header = T.Or("lblstatus", "Status"),
                CellTemplate = new DataTemplate { VisualTree = lBorder },
                CellEditingTemplate = new DataTemplate { VisualTree = lEdit },
                Width = 160,
                SortMemberPath = "order_status"
            };
        }

        /// <summary>Totaal als geld in de valuta van de webclub, rechts en tabulair uitgelijnd.</summary>
        private DataGridTemplateColumn AmountColumn()
        {
            // Display goes through Money, adding the currency and the user's decimals; with
            // currency 'EUR' and two decimals, 12.5 is shown as 'EUR 12.50' in a culture with a
            // decimal point.
            FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
            lText.SetBinding(TextBlock.TextProperty, new Binding("[total_amount]")
            {
                Converter = new OrderMoneyConverter(this),
                Mode = BindingMode.OneWay
            });
            lText.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
            lText.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            lText.SetValue(Typography.NumeralAlignmentProperty, FontNumeralAlignment.Tabular);

            FrameworkElementFactory lEdit = new FrameworkElementFactory(typeof(TextBox));
            lEdit.SetBinding(TextBox.TextProperty, new Binding("[total_amount]")
            {
                Converter = new PosConfigCellConverter("F" + _decimals, typeof(decimal)),
                UpdateSourceTrigger = UpdateSourceTrigger.LostFocus
            });
            lEdit.SetValue(TextBox.TextAlignmentProperty, TextAlignment.Right);
            return new DataGridTemplateColumn
            {
                Header = T.Or("lblamount", "Bedrag"),
                CellTemplate = new DataTemplate { VisualTree = lText },
                CellEditingTemplate = new DataTemplate { VisualTree = lEdit },
                Width = 100,
                SortMemberPath = "total_amount"
            };
        }

        private static DataGridTemplateColumn MemoColumn()
        {
            // As in the member column, text and tooltip come from style setters so that the empty
            // trigger can replace them.
            Style lMemoStyle = new Style(typeof(TextBlock));
            lMemoStyle.Setters.Add(new Setter(TextBlock.TextProperty, new Binding("[memo]")));
            lMemoStyle.Setters.Add(new Setter(ToolTipProperty, new Binding("[memo]")));
            lMemoStyle.Setters.Add(new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis));
            lMemoStyle.Setters.Add(new Setter(VerticalAlignmentProperty, VerticalAlignment.Center));
            DataTrigger lEmptyTrigger = new DataTrigger
            {
                Binding = new Binding("[memo]") { Converter = new OrderMemberConverter(), ConverterParameter = "empty" },
                Value = true
            };
            // A null or whitespace memo shows '-' in a muted colour and has no tooltip.
            lEmptyTrigger.Setters.Add(new Setter(TextBlock.TextProperty, "-"));
            lEmptyTrigger.Setters.Add(new Setter(Control.ForegroundProperty, new DynamicResourceExtension("CardGridDone")));
            lEmptyTrigger.Setters.Add(new Setter(ToolTipProperty, null));
            lMemoStyle.Triggers.Add(lEmptyTrigger);
            FrameworkElementFactory lFactory = new FrameworkElementFactory(typeof(TextBlock));
            lFactory.SetValue(FrameworkElement.StyleProperty, lMemoStyle);
            FrameworkElementFactory lEdit = new FrameworkElementFactory(typeof(TextBox));
            lEdit.SetBinding(TextBox.TextProperty, new Binding("[memo]")
            {
                Converter = new PosConfigCellConverter(null, typeof(string)),
                UpdateSourceTrigger = UpdateSourceTrigger.LostFocus
            });
            return new DataGridTemplateColumn
            {
                Header = T.Or("lblnote", "Memo"),
                CellTemplate = new DataTemplate { VisualTree = lFactory },
                CellEditingTemplate = new DataTemplate { VisualTree = lEdit },
                Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                MinWidth = 140,
                SortMemberPath = "memo"
            };
        }

        /// <summary>Kopieert het Mollie-referentienummer naar het klembord.</summary>
        private static DataGridTemplateColumn CopyColumn()
        {
            FrameworkElementFactory lButton = new FrameworkElementFactory(typeof(Button));
            lButton.SetResourceReference(FrameworkElement.StyleProperty, "ConfigIconButton");
            lButton.SetValue(MarginProperty, new Thickness(0));
            lButton.SetValue(WidthProperty, 28.0);
            lButton.SetValue(HeightProperty, 26.0);
            lButton.SetValue(FocusableProperty, false);
            // The tooltip shows the payment id that a click would copy.
            lButton.SetBinding(ToolTipProperty, new Binding("[payment_id]"));
            // Alleen tonen als er een id is om te kopiëren; anders is de knop verborgen.
            lButton.SetBinding(VisibilityProperty, new Binding("[payment_id]")
            {
                Converter = new OrderMemberConverter(),
                ConverterParameter = "hasvalue"
            });
            FrameworkElementFactory lGlyph = new FrameworkElementFactory(typeof(PackIconLucide));
            lGlyph.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.Copy);
            lGlyph.SetValue(WidthProperty, 13.0);
            lGlyph.SetValue(HeightProperty, 13.0);
            lGlyph.SetResourceReference(Control.ForegroundProperty, "Text3");
            lButton.AppendChild(lGlyph);
            lButton.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(CopyPaymentId_Click));
            return new DataGridTemplateColumn
            {
                Header = string.Empty,
                CellTemplate = new DataTemplate { VisualTree = lButton },
                Width = 46,
                IsReadOnly = true,
                CanUserResize = false,
                CanUserSort = false
            };
        }

        /// <summary>
        /// Reads the id from the row behind the clicked button; rows without an id return silently.
        /// A clipboard failure is logged rather than shown, and in both cases the click is marked
        /// handled so the grid does not also act on it.
        /// </summary>
        private static void CopyPaymentId_Click(object sender, RoutedEventArgs e)
        {
            DataRowView lRow = (sender as FrameworkElement)?.DataContext as DataRowView;
            if (lRow == null)
            {
                return;
            }
            string lId = Convert.ToString(lRow["payment_id"], CultureInfo.InvariantCulture);
            if (string.IsNullOrWhiteSpace(lId))
            {
                return;
            }
            try
            {
                Clipboard.SetText(lId);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("orders: kopiëren: " + lEx.Message, "Pos");
            }
            e.Handled = true;
        }

        /// <summary>Kiezen mag alleen uit jouw eigen clubs.</summary>
        private DataGridComboBoxColumn ClubColumn()
        {
            // If the clubs cannot be read, the items source stays null and the drop-down is empty,
            // while the stored owner_id is left as it is.
            DataView lClubs = null;
            try
            {
                lClubs = _user.Clubs.GetData(true).DefaultView;
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("orders: clubs: " + lEx.Message, "Pos");
            }
            Style lStyle = new Style(typeof(ComboBox));
            // Binds the combo box font size to that of the enclosing grid, so this column matches
            // the others in both display and edit mode.
            lStyle.Setters.Add(new Setter(FontSizeProperty, new Binding("FontSize")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGrid), 1)
            }));
            return new DataGridComboBoxColumn
            {
                Header = T.Or("lblclubname", "Club"),
                ItemsSource = lClubs,
                SelectedValuePath = "owner",
                DisplayMemberPath = "name",
                SelectedValueBinding = new Binding("[owner_id]"),
                SortMemberPath = "owner_id",
                Width = 160,
                ElementStyle = lStyle,
                EditingElementStyle = lStyle
            };
        }

        /// <summary>Knop in de kolomkop waarachter de waardenlijst zit met vinkjes.</summary>
        private DataGridColumn FilterColumn(DataGridColumn aColumn, string aField)
        {
            // The column header becomes an OrdersFilterHeader that carries the caption and the
            // table column to filter on; the header template below binds to its Text and Active.
            OrdersFilterHeader lHeader = new OrdersFilterHeader { Text = Convert.ToString(aColumn.Header), Property = aField };
            _headers.Add(lHeader);
            aColumn.Header = lHeader;

            FrameworkElementFactory lPanel = new FrameworkElementFactory(typeof(DockPanel));
            lPanel.SetValue(DockPanel.LastChildFillProperty, true);

            FrameworkElementFactory lButton = new FrameworkElementFactory(typeof(Button));
            lButton.SetValue(DockPanel.DockProperty, Dock.Right);
            lButton.SetValue(FocusableProperty, false);
            lButton.SetValue(CursorProperty, Cursors.Hand);
            lButton.SetValue(MarginProperty, new Thickness(6, 0, 0, 0));
            lButton.SetValue(PaddingProperty, new Thickness(2));
            // A bare template with a transparent border replaces the button chrome; the
            // transparent background keeps the whole padded area clickable.
            ControlTemplate lTemplate = new ControlTemplate(typeof(Button));
            FrameworkElementFactory lBorder = new FrameworkElementFactory(typeof(Border));
            lBorder.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            lBorder.SetValue(Border.PaddingProperty, new TemplateBindingExtension(PaddingProperty));
            lBorder.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            lTemplate.VisualTree = lBorder;
            lButton.SetValue(TemplateProperty, lTemplate);
            lButton.SetValue(ToolTipProperty, T.Or("lblFilter", "Filter"));
            // Handling the preview press stops it from reaching the column header, so opening the
            // filter does not also sort the column.
            lButton.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler((s, e) =>
            {
                e.Handled = true;
                OrdersFilterHeader lCell = (s as FrameworkElement)?.DataContext as OrdersFilterHeader;
                if (lCell != null)
                {
                    ShowValueFilter((FrameworkElement)s, lCell.Property);
                }
            }));
            FrameworkElementFactory lGlyph = new FrameworkElementFactory(typeof(PackIconLucide));
            lGlyph.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.Funnel);
            lGlyph.SetValue(WidthProperty, 11.0);
            lGlyph.SetValue(HeightProperty, 11.0);
            Style lGlyphStyle = new Style(typeof(PackIconLucide));
            lGlyphStyle.Setters.Add(new Setter(Control.ForegroundProperty, new DynamicResourceExtension("Text3")));
            // The funnel turns to the accent colour while the header's Active flag is set, which
            // ApplyFilter keeps in step with _valueFilters.
            DataTrigger lActive = new DataTrigger { Binding = new Binding("Active"), Value = true };
            lActive.Setters.Add(new Setter(Control.ForegroundProperty, new DynamicResourceExtension("Accent")));
            lGlyphStyle.Triggers.Add(lActive);
            lGlyph.SetValue(FrameworkElement.StyleProperty, lGlyphStyle);
            lButton.AppendChild(lGlyph);
            lPanel.AppendChild(lButton);

            FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
            lText.SetBinding(TextBlock.TextProperty, new Binding("Text"));
            lText.SetValue(FrameworkElement.StyleProperty, Application.Current.TryFindResource("ExeGridHeaderText"));
            lText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            lText.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            lPanel.AppendChild(lText);
            aColumn.HeaderTemplate = new DataTemplate { VisualTree = lPanel };
            return aColumn;
        }

        /// <summary>
        /// One user action can change several properties of the period selection. Only the first
        /// change queues a reload at background priority, and the flag is cleared just before
        /// LoadData runs, so the whole burst causes a single load.
        /// </summary>
        private void Period_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_loaded || _reloadQueued)
            {
                return;
            }
            _reloadQueued = true;
            Dispatcher.BeginInvoke(new Action(() => { _reloadQueued = false; LoadData(); }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Asks to save pending changes first; if saving failed, the old data stays and nothing is
        /// loaded.
        /// </summary>
        private void LoadData()
        {
            AskSaveChanges();
            if (_changed)
            {
                return;
            }
            // Without a complete range nothing is loaded.
            if (!_period.HasRange)
            {
                return;
            }
            (DateTime lFrom, DateTime lTo) = _period.Range();
            // A start after the end is corrected by moving the end to the start, and this call
            // returns without loading.
            if (lFrom > lTo)
            {
                _period.To = _period.From;
                return;
            }
            _multiYear = lFrom.Year != lTo.Year;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Each load creates a new Orders object for the range, replacing the earlier one
                // together with any edits it still held.
                _orders = new Orders(_user, lFrom, lTo);
                try
                {
                    // A failure while building the subtitle is ignored so it cannot stop the
                    // orders from showing.
                    _subtitle.Text = _orders.ScreenSubtitle() ?? string.Empty;
                }
                catch { }
                _view = _orders.GetData.DefaultView;
                // Removing before adding keeps a single subscription even if the same view
                // instance comes back.
                _view.ListChanged -= View_ListChanged;
                _view.ListChanged += View_ListChanged;
                _grid.ItemsSource = _view;
                ApplyFilter();
            }
            catch (Exception lEx)
            {
                // A load failure is logged and shown; the flag, buttons and caption below are
                // still reset.
                DebugLog.Warn("orders: laden: " + lEx, "Pos");
                MessageDialog.Warn(this, lEx.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            _changed = false;
            SetButtons();
            // Trim drops the trailing space when PeriodName is empty, so a custom range gives
            // 'Orders' instead of 'Orders '.
            _kpiCountCaption.Text = string.Format(T.Or("lblOrdersInPeriod", "Orders {0}"), PeriodName()).Trim();
        }

        /// <summary>
        /// Any change in the view's list, such as an edited amount or status, recomputes the tiles
        /// and footer.
        /// </summary>
        private void View_ListChanged(object sender, ListChangedEventArgs e)
        {
            UpdateCounts();
        }

        /// <summary>De periode achter 'Orders', zo kort mogelijk ('vandaag', 'gisteren', 'deze week'...).</summary>
        private string PeriodName()
        {
            // Only these five periods have a word; every other period returns empty text.
            switch (_period.Period)
            {
                case SearchPeriod.Today:
                    return T.Or("lblToday", "Vandaag").ToLower();
                case SearchPeriod.Yesterday:
                    return T.Or("lblyesterday", "Gisteren").ToLower();
                case SearchPeriod.ThisWeek:
                    return T.Or("lblthisweek", "Deze week").ToLower();
                case SearchPeriod.ThisMonth:
                    return T.Or("lblthismonth", "Deze maand").ToLower();
                case SearchPeriod.LastMonth:
                    return T.Or("lbllastmonth", "Vorige maand").ToLower();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Lists the column's distinct values from every non-deleted row of the table, not only the
        /// rows now shown, so values hidden by other filters can still be ticked.
        /// </summary>
        private void ShowValueFilter(FrameworkElement aAnchor, string aProperty)
        {
            if (_view?.Table == null || !_view.Table.Columns.Contains(aProperty))
            {
                return;
            }
            // Null and empty cells both become the Empty sentinel and form one entry; the list
            // sorts by caption ignoring case, and the empty entry, sorted as an empty string,
            // comes first.
            List<string> lValues = _view.Table.Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted)
                .Select(r => r[aProperty] == DBNull.Value ? Empty : Convert.ToString(r[aProperty], CultureInfo.InvariantCulture))
                .Select(v => v.Length == 0 ? Empty : v)
                .Distinct()
                .OrderBy(v => v == Empty ? string.Empty : Caption(aProperty, v), StringComparer.CurrentCultureIgnoreCase)
                .ToList();
            // A missing set here means no filter on this column, which leaves '(Alles)' checked.
            _valueFilters.TryGetValue(aProperty, out HashSet<string> lSelected);
            ContextMenu lMenu = new ContextMenu { PlacementTarget = aAnchor, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom, StaysOpen = true };
            MenuItem lAll = new MenuItem { Header = T.Or("lblAll", "(Alles)"), IsCheckable = true, IsChecked = lSelected == null };
            // '(Alles)' drops the column's filter completely, whatever was ticked before.
            lAll.Click += (s, e) => { _valueFilters.Remove(aProperty); ApplyFilter(); };
            lMenu.Items.Add(lAll);
            lMenu.Items.Add(new Separator());
            foreach (string lValue in lValues)
            {
                string value = lValue;
                MenuItem lItem = new MenuItem
                {
                    Header = lValue == Empty ? T.Or("lblEmpty", "(Leeg)") : Caption(aProperty, lValue),
                    IsCheckable = true,
                    IsChecked = lSelected != null && lSelected.Contains(lValue),
                    StaysOpenOnClick = true
                };
                // Ticking adds the raw value and unticking removes it. When the last tick goes the
                // key is removed, so an empty choice means no filter rather than no rows; ticking
                // two values and then unticking both brings back every row.
                lItem.Click += (s, e) =>
                {
                    if (!_valueFilters.TryGetValue(aProperty, out HashSet<string> lSet))
                    {
                        _valueFilters[aProperty] = lSet = new HashSet<string>();
                    }
                    if (lItem.IsChecked)
                    {
                        lSet.Add(value);
                    }
                    else
                    {
                        lSet.Remove(value);
                    }
                    if (lSet.Count == 0)
                    {
                        _valueFilters.Remove(aProperty);
                    }
                    // Keeps '(Alles)' in step while the menu stays open.
                    lAll.IsChecked = !_valueFilters.ContainsKey(aProperty);
                    ApplyFilter();
                };
                lMenu.Items.Add(lItem);
            }
            lMenu.IsOpen = true;
        }

        /// <summary>De klantvriendelijke tekst bij een ruwe code of id.</summary>
        private string Caption(string aProperty, string aValue)
        {
            // Club ids show the club name when they parse and are known, otherwise the raw id;
            // status and source codes go through OrderLabels; other values show unchanged.
            switch (aProperty)
            {
                case "owner_id":
                    if (int.TryParse(aValue, out int lOwner) && _clubNames.TryGetValue(lOwner, out string lClubName))
                    {
                        return lClubName;
                    }
                    return aValue;
                case "order_status":
                    return OrderLabels.StatusText(aValue);
                case "created_by":
                    return OrderLabels.SourceText(aValue);
                default:
                    return aValue;
            }
        }

        /// <summary>
        /// Rebuilds the RowFilter from scratch on each call: the search, each value filter and the
        /// status group become separate conditions joined with AND.
        /// </summary>
        private void ApplyFilter()
        {
            if (_view?.Table == null)
            {
                return;
            }
            List<string> lFilters = new List<string>();
            string lSearch = (_search.Text ?? string.Empty).Trim();
            if (lSearch.Length > 0)
            {
                // The escaped search text is wrapped in % on both sides, so it matches anywhere in
                // a value.
                string lLike = "'%" + EscapeLike(lSearch) + "%'";
                List<string> lAlternatives = new List<string>();
                // Searches the sort field of every visible column plus four fields that are
                // searched even when hidden, keeping only names the table has and each once;
                // columns without a sort path, the select and copy columns, drop out.
                foreach (string lColumn in _grid.Columns.Where(c => c.Visibility == Visibility.Visible)
                    .Select(c => c.SortMemberPath)
                    .Concat(new[] { "fullname", "payment_id", "member_id", "created_by" })
                    .Where(p => !string.IsNullOrEmpty(p) && _view.Table.Columns.Contains(p))
                    .Distinct())
                {
                    // Non-string columns are converted to text first; searching '12' gives, for
                    // order_id, CONVERT([order_id], 'System.String') LIKE '%12%', which matches
                    // 12, 112 and 1203. The alternatives are joined with OR.
                    lAlternatives.Add(_view.Table.Columns[lColumn].DataType == typeof(string)
                        ? "[" + lColumn + "] LIKE " + lLike
                        : "CONVERT([" + lColumn + "], 'System.String') LIKE " + lLike);
                }
                if (lAlternatives.Count > 0)
                {
                    lFilters.Add("(" + string.Join(" OR ", lAlternatives) + ")");
                }
            }
            // Value filters for columns the current table lacks are skipped.
            foreach (KeyValuePair<string, HashSet<string>> lFilter in _valueFilters.Where(x => _view.Table.Columns.Contains(x.Key)))
            {
                // Each ticked value becomes a quoted literal with apostrophes doubled, and the
                // Empty sentinel becomes ''. Because the column side goes through CONVERT and
                // ISNULL, '' matches both null and empty cells; ticks on 'x' and '(Leeg)' give IN
                // ('x','').
                string lValues = string.Join(",", lFilter.Value.Select(v => "'" + (v == Empty ? string.Empty : v.Replace("'", "''")) + "'"));
                lFilters.Add("ISNULL(CONVERT([" + lFilter.Key + "], 'System.String'), '') IN (" + lValues + ")");
            }
            if (_group != null && _view.Table.Columns.Contains("order_status"))
            {
                string lListed = string.Join(",", OrderLabels.CodesOf(_group.Value).Select(c => "'" + c + "'"));
                // 'Open' is alles behalve betaald en mislukt, ook onbekende codes.
                if (_group == OrderStatusGroup.Open)
                {
                    string lOthers = string.Join(",", OrderLabels.CodesOf(OrderStatusGroup.Paid)
                        .Concat(OrderLabels.CodesOf(OrderStatusGroup.Failed)).Select(c => "'" + c + "'"));
                    lFilters.Add("ISNULL([order_status], '') NOT IN (" + lOthers + ")");
                }
                else
                {
                    lFilters.Add("ISNULL([order_status], '') IN (" + lListed + ")");
                }
            }
            try
            {
                // An expression the DataView rejects clears the filter, so every row is shown
                // instead of an error.
                _view.RowFilter = string.Join(" AND ", lFilters);
            }
            catch
            {
                _view.RowFilter = string.Empty;
            }
            foreach (OrdersFilterHeader lHeader in _headers)
            {
                lHeader.Active = _valueFilters.ContainsKey(lHeader.Property);
            }
            // Tiles and footer follow every filter change.
            UpdateCounts();
        }

        /// <summary>
        /// Counts and sums come from every non-deleted row of the loaded table, not the filtered
        /// view; search and filters change the footer but not the tiles or quick-filter counts.
        /// </summary>
        private void UpdateCounts()
        {
            List<DataRow> lRows = _view?.Table?.Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted)
                .ToList();
            if (lRows == null)
            {
                lRows = new List<DataRow>();
            }
            // A null amount counts as zero.
            decimal Amount(DataRow r) => r["total_amount"] == DBNull.Value ? 0 : Convert.ToDecimal(r["total_amount"], CultureInfo.InvariantCulture);
            List<DataRow> all = lRows;
            List<DataRow> lPaid = lRows.Where(r => OrderLabels.StatusGroup(StatusOf(r)) == OrderStatusGroup.Paid).ToList();
            List<DataRow> lOpen = lRows.Where(r => OrderLabels.StatusGroup(StatusOf(r)) == OrderStatusGroup.Open).ToList();
            List<DataRow> lFailed = lRows.Where(r => OrderLabels.StatusGroup(StatusOf(r)) == OrderStatusGroup.Failed).ToList();

            // Indexes _quick directly; all four keys exist because the constructor builds the
            // quick filter before anything can call here.
            _quick[QuickKey(null)].Content = string.Format("{0} ({1})", T.Or("lblAll2", "Alle"), all.Count);
            _quick[QuickKey(OrderStatusGroup.Paid)].Content = string.Format("{0} ({1})", T.Or("lblOrderStatusPaid", "Betaald"), lPaid.Count);
            _quick[QuickKey(OrderStatusGroup.Open)].Content = string.Format("{0} ({1})", T.Or("lblOrderStatusOpen", "Open"), lOpen.Count);
            _quick[QuickKey(OrderStatusGroup.Failed)].Content = string.Format("{0} ({1})", T.Or("lblOrderStatusFailed", "Mislukt"), lFailed.Count);

            _kpiCount.Text = all.Count.ToString(CultureInfo.CurrentCulture);
            // De omzet is wat betaald is; open en mislukt staan ernaast en nooit mee.
            _kpiPaid.Text = Money(lPaid.Sum(Amount));
            // Open and failed tiles show count and sum together; three open orders of 10 each,
            // with 'EUR' and two decimals, show '3 · EUR 30.00'.
            _kpiOpen.Text = lOpen.Count + " · " + Money(lOpen.Sum(Amount));
            _kpiFailed.Text = lFailed.Count + " · " + Money(lFailed.Sum(Amount));
            // The failed number turns red only while at least one failed order is loaded.
            _kpiFailed.SetResourceReference(TextBlock.ForegroundProperty, lFailed.Count > 0 ? "ChipRedText" : "CardGridText");
            UpdateFooter();
        }

        private void UpdateFooter()
        {
            // total counts the non-deleted table rows and shown counts the rows passing the
            // RowFilter; 40 loaded rows and a search leaving 12 give '12 van 40 orders getoond',
            // with the plural form chosen from the total.
            int total = _view?.Table?.Rows.Cast<DataRow>().Count(r => r.RowState != DataRowState.Deleted) ?? 0;
            int shown = _view?.Count ?? 0;
            _shown.Text = string.Format(ClubUtilities.ResolvePlural(T.Or("lblNOfMOrdersShown", "{0} van {1} orders getoond"), total), shown, total);
            List<DataRowView> selected = _grid.SelectedItems.OfType<DataRowView>().ToList();
            // Sums the selected rows with null as zero; the text is empty when nothing is
            // selected.
            decimal lSelected = selected.Sum(r => r["total_amount"] == DBNull.Value ? 0 : Convert.ToDecimal(r["total_amount"], CultureInfo.InvariantCulture));
            _selection.Text = selected.Count == 0
                ? string.Empty
                : string.Format(T.Or("lblSelectionSum", "Selectie ({0}): {1}"), selected.Count, Money(lSelected));
        }

        /// <summary>Geld in de valuta van de webclub.</summary>
        internal string Money(decimal aValue)
        {
            // Prefixes the currency and a space when there is one, then formats with group
            // separators and _decimals decimals in the current culture; 'EUR' with two decimals
            // turns 1234.5 into 'EUR 1,234.50' in an English culture. A currency that cannot be
            // read leaves only the number.
            string lCurrency = string.Empty;
            try
            {
                lCurrency = _user.Currency ?? string.Empty;
            }
            catch { }
            return (lCurrency.Length > 0 ? lCurrency + " " : string.Empty) + aValue.ToString("N" + _decimals, CultureInfo.CurrentCulture);
        }

        /// <summary>Wild-cards binnen rowfilters zijn sterretjes, en voor de rest moeten gewone tekens tussen `[` en `]`.</summary>
        private static string EscapeLike(string aText)
        {
            // Wraps %, *, [ and ] in brackets so the filter treats them as literal characters, and
            // doubles apostrophes for the quoted literal; "50%" becomes "50[%]" and "O'Brien"
            // becomes "O''Brien".
            System.Text.StringBuilder lBuilder = new System.Text.StringBuilder(aText.Length + 8);
            foreach (char lChar in aText)
            {
                switch (lChar)
                {
                    case '%':
                    case '*':
                    case '[':
                    case ']':
                        lBuilder.Append('[').Append(lChar).Append(']');
                        break;
                    case '\'':
                        lBuilder.Append("''");
                        break;
                    default:
                        lBuilder.Append(lChar);
                        break;
                }
            }
            return lBuilder.ToString();
        }

        /// <summary>
        /// Commits the open cell and then its row, so a value still held in an editing control
        /// reaches the table before changes are checked or saved.
        /// </summary>
        private void CommitEdits()
        {
            _grid.CommitEdit(DataGridEditingUnit.Cell, true);
            _grid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        /// <summary>
        /// Sets the flag, shows the save button and marks the record dirty in one step; only
        /// SetButtons, Save or a reload clear these again.
        /// </summary>
        private void MarkChanged()
        {
            _changed = true;
            _save.Visibility = Visibility.Visible;
            RecordState = ConfigRecordState.Dirty;
        }

        /// <summary>
        /// Bases the button and record state on the Orders object's own change tracking, not on
        /// _changed.
        /// </summary>
        private void SetButtons()
        {
            bool lChanged = _orders?.IsChanged == true;
            _save.Visibility = lChanged ? Visibility.Visible : Visibility.Collapsed;
            RecordState = lChanged ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
        }

        /// <summary>
        /// Commits edits first so that typing in progress counts. It asks only when orders are
        /// loaded and either the flag or the Orders object shows a change.
        /// </summary>
        private void AskSaveChanges()
        {
            CommitEdits();
            if (_orders == null || (!_changed && !_orders.IsChanged))
            {
                return;
            }
            if (MessageDialog.Ask(this, T.Get("msgSaveChanges")))
            {
                // A failed save keeps _changed true, which makes LoadData stop and the Closing
                // handler cancel.
                if (!Save())
                {
                    _changed = true;
                    return;
                }
            }
            // The flag is reset after a no or a successful save, so the same question does not
            // come again.
            _changed = false;
        }

        /// <summary>
        /// Without loaded orders nothing is saved and false is returned. Otherwise it commits open
        /// edits, writes through Orders.Update, clears the flag and refreshes the buttons and
        /// tiles. On failure the error is logged and shown, the grid keeps the edits and false
        /// tells AskSaveChanges to keep the flag.
        /// </summary>
        private bool Save()
        {
            if (_orders == null)
            {
                return false;
            }
            CommitEdits();
            try
            {
                _orders.Update();
                _changed = false;
                SetButtons();
                UpdateCounts();
                return true;
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("orders: opslaan: " + lEx, "Pos");
                MessageDialog.Warn(this, lEx.Message);
                return false;
            }
        }

        private void Remove()
        {
            if (_orders == null)
            {
                return;
            }
            try
            {
                CommitEdits();
                // Only selected rows with a positive order id are taken; if none remain, the
                // method returns before asking.
                List<int> orderIds = _grid.SelectedItems.OfType<DataRowView>()
                    .Where(r => r["order_id"] != DBNull.Value)
                    .Select(r => Convert.ToInt32(r["order_id"], CultureInfo.InvariantCulture))
                    .Where(i => i > 0)
                    .ToList();
                if (orderIds.Count == 0)
                {
                    return;
                }
                if (!MessageDialog.Ask(this, T.Or("msgAskDelRecords", "Wil je de geselecteerde records verwijderen?")))
                {
                    return;
                }
                // Each id goes to Orders.Delete; the flag set here makes MarkChanged show the save
                // button below.
                foreach (int lOrderId in orderIds)
                {
                    _orders.Delete(lOrderId);
                    _changed = true;
                }
                // After deleting, the last row in the grid is selected and scrolled into view.
                object lLast = _grid.Items.Cast<object>().LastOrDefault();
                if (lLast != null)
                {
                    _grid.SelectedItem = lLast;
                    _grid.ScrollIntoView(lLast);
                }
                if (_changed)
                {
                    MarkChanged();
                }
                UpdateCounts();
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("orders: verwijderen: " + lEx, "Pos");
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        /// <summary>
        /// Rows without a member, or with a member id of zero or less (the guest rows), open
        /// nothing and leave the click unhandled.
        /// </summary>
        private void MemberLink_Click(object sender, MouseButtonEventArgs e)
        {
            DataRowView lRow = (sender as FrameworkElement)?.DataContext as DataRowView;
            if (lRow == null || lRow["member_id"] == DBNull.Value)
            {
                return;
            }
            int lMemberId;
            if (!int.TryParse(Convert.ToString(lRow["member_id"], CultureInfo.InvariantCulture), out lMemberId) || lMemberId <= 0)
            {
                return;
            }
            // Collects the distinct positive member ids of the rows passing the current filter, in
            // the view's order, and passes them along with the clicked id, so the opened member
            // view receives the same set of members.
            List<int> lFiltered = _view.Cast<DataRowView>()
                .Where(x => x["member_id"] != DBNull.Value)
                .Select(x => Convert.ToInt32(x["member_id"], CultureInfo.InvariantCulture))
                .Where(i => i > 0)
                .Distinct()
                .ToList();
            e.Handled = true;
            // Uses the window opener when one is set and otherwise falls back to OpenMember.
            if (ShellLinks.OpenMemberWindow != null)
            {
                ShellLinks.OpenMemberWindow(lMemberId, lFiltered);
            }
            else
            {
                ShellLinks.OpenMember(lMemberId, lFiltered);
            }
        }

        /// <summary>
        /// Static so it can be attached in the column template; it reaches the window through
        /// Window.GetWindow to pass owner and user, and passes nulls when the element is not inside
        /// an OrdersWindow. A missing or non-positive id opens nothing.
        /// </summary>
        private static void OrderLink_Click(object sender, MouseButtonEventArgs e)
        {
            DataRowView lRow = (sender as FrameworkElement)?.DataContext as DataRowView;
            if (lRow == null || lRow["order_id"] == DBNull.Value)
            {
                return;
            }
            int lOrderId;
            if (!int.TryParse(Convert.ToString(lRow["order_id"], CultureInfo.InvariantCulture), out lOrderId) || lOrderId <= 0)
            {
                return;
            }
            e.Handled = true;
            OrdersWindow lWindow = Window.GetWindow(sender as DependencyObject) as OrdersWindow;
            WebOrderWindow.Open(lWindow, lWindow?._user, lOrderId);
        }

        /// <summary>Status van een rij; leeg als <c>order_status</c> NULL is.</summary>
        internal static string StatusOf(DataRow aRow)
        {
            return aRow["order_status"] == DBNull.Value ? string.Empty : Convert.ToString(aRow["order_status"], CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// F5 reloads through LoadData, which asks about unsaved changes first.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F5)
            {
                e.Handled = true;
                LoadData();
                return;
            }
            if (e.Key != Key.Escape)
            {
                return;
            }
            // While a cell is being edited, Escape is left to the grid so it cancels the edit
            // instead of clearing the search or closing the window.
            if (PosConfigUi.FindParent<DataGridCell>(Keyboard.FocusedElement as DependencyObject)?.IsEditing == true)
            {
                return;
            }
            e.Handled = true;
            // Escape first clears a non-empty search; only a press with an empty search closes the
            // window, which runs the Closing check for unsaved changes.
            if (_search.Text.Length > 0)
            {
                _search.Clear();
                return;
            }
            Close();
        }

        /// <summary>
        /// The style is set by resource reference so theme changes apply; the tooltip and click
        /// handler are only attached when given.
        /// </summary>
        private static Button BarButton(string aStyle, object aContent, string aToolTip, RoutedEventHandler aClick)
        {
            Button lButton = new Button { Content = aContent };
            lButton.SetResourceReference(FrameworkElement.StyleProperty, aStyle);
            if (!string.IsNullOrEmpty(aToolTip))
            {
                lButton.ToolTip = aToolTip;
            }
            if (aClick != null)
            {
                lButton.Click += aClick;
            }
            return lButton;
        }

        private static UIElement IconText(PackIconLucideKind aKind, string aText)
        {
            return new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Children =
                {
                    new PackIconLucide { Kind = aKind, Width = 14, Height = 14, Margin = new Thickness(0, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center },
                    new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center }
                }
            };
        }

        private static PackIconLucide Glyph(PackIconLucideKind aKind)
        {
            PackIconLucide lIcon = new PackIconLucide { Kind = aKind };
            lIcon.SetResourceReference(FrameworkElement.StyleProperty, "ConfigGlyph");
            return lIcon;
        }

        /// <summary>
        /// Applies the card styles and turns off generated columns and the grid's own row adding
        /// and deleting, so rows are removed only through Remove.
        /// </summary>
        private static Border CardGrid(DataGrid aGrid)
        {
            aGrid.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGrid");
            aGrid.AutoGenerateColumns = false;
            aGrid.CanUserAddRows = false;
            aGrid.CanUserDeleteRows = false;
            Border lCard = new Border { Child = aGrid };
            lCard.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGridCard");
            return lCard;
        }

        /// <summary>
        /// Datum en tijd: binnen het jaar zonder het jaar (korter in de kolom), anders met het jaar,
        /// in de CurrentCulture.
        /// </summary>
        private sealed class OrderDateConverter : IValueConverter
        {
            /// <summary>
            /// Read on every conversion rather than stored, so a reload that changes the year span
            /// shows up without rebuilding the column.
            /// </summary>
            private readonly Func<bool> _withYear;

            public OrderDateConverter(Func<bool> aWithYear)
            {
                _withYear = aWithYear;
            }

            public object Convert(object aValue, Type aTargetType, object aParameter, CultureInfo aCulture)
            {
                // Anything that is not a DateTime, such as DBNull, shows as empty text.
                if (!(aValue is DateTime lDate))
                {
                    return string.Empty;
                }
                // The slash in the pattern is replaced by the current culture's date separator;
                // the year is added only when the range spans years.
                return lDate.ToString(_withYear() ? "dd/MM/yyyy HH:mm" : "dd/MM HH:mm", CultureInfo.CurrentCulture);
            }

            public object ConvertBack(object aValue, Type aTargetType, object aParameter, CultureInfo aCulture)
            {
                // Display only; nothing is written back to the row.
                return Binding.DoNothing;
            }
        }

        /// <summary>
        /// Bedrag in de valuta van de webclub, in het aantal decimalen dat de gebruiker heeft ingesteld.
        /// </summary>
        private sealed class OrderMoneyConverter : IValueConverter
        {
            /// <summary>
            /// Holds the window so each conversion reads the currency and decimals through Money.
            /// </summary>
            private readonly OrdersWindow _owner;

            public OrderMoneyConverter(OrdersWindow aOwner)
            {
                _owner = aOwner;
            }

            public object Convert(object aValue, Type aTargetType, object aParameter, CultureInfo aCulture)
            {
                // Null and DBNull show as empty text rather than a zero amount.
                return (aValue == null || aValue == DBNull.Value) ? string.Empty : _owner.Money(System.Convert.ToDecimal(aValue, CultureInfo.InvariantCulture));
            }

            public object ConvertBack(object aValue, Type aTargetType, object aParameter, CultureInfo aCulture)
            {
                return Binding.DoNothing;
            }
        }

        /// <summary>
        /// Lid of gast (<c>member_id</c> leeg of 0) voor de kolom 'Lid'; daarnaast 'hasvalue' voor de
        /// kopieerknop en 'empty' voor de memo-kolom.
        /// </summary>
        private sealed class OrderMemberConverter : IValueConverter
        {
            public object Convert(object aValue, Type aTargetType, object aParameter, CultureInfo aCulture)
            {
                // Null or DBNull becomes empty text, and any text that is not a positive integer
                // counts as a guest, such as '0', '' or 'abc'.
                string lText = (aValue == null || aValue == DBNull.Value) ? string.Empty : System.Convert.ToString(aValue, CultureInfo.InvariantCulture);
                bool lGuest = !int.TryParse(lText, out int lId) || lId <= 0;
                // 'guest' and 'empty' return booleans for the DataTriggers, 'number' returns the
                // id text or nothing, and 'hasvalue' returns a Visibility for the copy button; any
                // other parameter returns the text itself.
                switch (aParameter as string)
                {
                    case "guest":
                        return lGuest;
                    case "number":
                        return lGuest ? string.Empty : lText;
                    case "hasvalue":
                        return string.IsNullOrWhiteSpace(lText) ? Visibility.Collapsed : Visibility.Visible;
                    case "empty":
                        return string.IsNullOrWhiteSpace(lText);
                }
                return lText;
            }

            public object ConvertBack(object aValue, Type aTargetType, object aParameter, CultureInfo aCulture)
            {
                return Binding.DoNothing;
            }
        }
    }
}
