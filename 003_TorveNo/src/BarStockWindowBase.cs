/*
 * Shared base for the ordinary stock window and the multi-club overview: a derived constructor
 * calls Init, which fills _rows through the abstract LoadRows and then builds the command bar, the
 * filters and the grid, whose columns come from the derived AddColumns. The grid shows a
 * ListCollectionView over _rows, filtered by the search text through the overridable InScope and
 * by the below-minimum segment. Each filter change, and each MinStock or Stock change on a row,
 * runs Recalc, which refreshes the KPI tiles, the change chip, the save button and the empty
 * state. Save checks every row, hands each modified row to the derived SaveRow, records its item
 * id, then sets Saved and closes.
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
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// Gedeeld door het gewone stockvenster en het meerclub-overzicht: alles wat hetzelfde is aan
    /// de grid, de stand, het opslaan, afdrukken en exporteren, met de prijzen in het ingestelde
    /// muntsymbool.
    /// </summary>
    internal abstract class BarStockWindowBase : ConfigWindow
    {
        /// <summary>
        /// Set once in the constructor; it supplies the club, the stock data, the number and
        /// currency settings and the employee name used when saving.
        /// </summary>
        protected readonly ConnectedUser _user;

        /// <summary>
        /// Shows _view rather than _rows directly; editing goes through the TextBoxes in the cell
        /// templates, not through DataGrid edit mode.
        /// </summary>
        protected readonly DataGrid _grid = PosStockUi.Grid();

        /// <summary>
        /// Recalc enables this only while at least one row reports IsModified; the SaveRequested
        /// handler checks the same flag.
        /// </summary>
        protected readonly Button _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");

        /// <summary>
        /// Search text; InScope matches it as a case-insensitive substring of the article name.
        /// </summary>
        protected readonly TextBox _filter = new TextBox { Width = 260, Margin = new Thickness(0, 0, 16, 0) };

        /// <summary>
        /// Every row from LoadRows; the grid sees only the filtered view, but the change count, the
        /// save loop, the print and the below-minimum segment label all work on this full list.
        /// </summary>
        protected readonly List<BarStockRow> _rows = new List<BarStockRow>();

        /// <summary>
        /// Standard .NET numeric format; with NumberOfDecimals 3 the constructor makes it "N3", and
        /// "N2" stays if reading that setting throws.
        /// </summary>
        protected string _money = "N2";
        /// <summary>
        /// Filled by Save without duplicates; ids of rows written before a failing row stay in the
        /// list even though the window does not close.
        /// </summary>
        public List<int> ChangedItemIds { get; } = new List<int>();   // artikelen die echt gewijzigd zijn opgeslagen
        /// <summary>
        /// Kept when the currency lookup throws or returns null.
        /// </summary>
        protected string _currency = "€";

        /// <summary>
        /// Both buttons share one group, so checking one unchecks the other; only _segLow's state
        /// is read in Matches.
        /// </summary>
        private readonly RadioButton _segAll = new RadioButton { GroupName = "stockLow", IsChecked = true,
                                                                 BorderThickness = new Thickness(0) };
        private readonly RadioButton _segLow = new RadioButton { GroupName = "stockLow" };

        /// <summary>
        /// The three KPI values are written only by Recalc.
        /// </summary>
        private readonly TextBlock _kpiCount = new TextBlock();
        private readonly TextBlock _kpiLow = new TextBlock();
        private readonly TextBlock _kpiValue = new TextBlock();

        /// <summary>
        /// Recalc rewrites this note each time, adding how many stocked rows have no purchase
        /// price.
        /// </summary>
        private readonly TextBlock _kpiValueNote = new TextBlock();

        /// <summary>
        /// Orange chip with the number of unsaved changes, hidden while that number is zero.
        /// </summary>
        private readonly Border _changes = new Border
        {
            Visibility = Visibility.Collapsed
        };

        private readonly TextBlock _changesText = new TextBlock { FontWeight = FontWeights.SemiBold };

        // Onthouden tussen exports.
        private string _lastExcel;
        /// <summary>
        /// Shown by Recalc whenever the filtered view has no rows.
        /// </summary>
        private readonly EmptyState _empty = new EmptyState
        {
            Icon = PackIconLucideKind.PackageOpen,
            Visibility = Visibility.Collapsed
        };
        /// <summary>
        /// Kept so Excel can hide the bar column during an export and restore it afterwards.
        /// </summary>
        private DataGridTemplateColumn _barColumn;
        protected DataGridTextColumn _clubColumn;
        /// <summary>
        /// Null until BuildUi creates it; ApplyFilter and Recalc both tolerate that, since filter
        /// events can fire before the view exists.
        /// </summary>
        protected ListCollectionView _view;

        /// <summary>
        /// True only after every modified row was saved without an exception; Open returns this
        /// value.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Neither loads rows nor builds the UI; the derived constructor calls Init for that, so
        /// the abstract members are not called from here.
        /// </summary>
        protected BarStockWindowBase(Window aOwner, ConnectedUser aUser, double aWidth, double aMinWidth)
        {
            _user = aUser;
            // Fixed height 620 with minimum height 480; the width and minimum width come from the
            // derived class.
            PosStockUi.Setup(this, aOwner, aWidth, 620, aMinWidth, 480,
                             "pack://application:,,,/Resources/Settings/preferences.ico");
            ConfigCode.UseConfigLook(this);

            ContentScrolls = false;
            try
            {
                // For example, two decimals give "N2"; any exception leaves the default.
                _money = "N" + aUser.NumberOfDecimals;
            }
            catch
            {
            }

            try
            {
                // A null symbol falls back to the euro sign, and an exception keeps the field's
                // default.
                _currency = Trends.GetCurrencySymbol(aUser.Currency) ?? "€";
            }
            catch
            {
            }
        }

        /// <summary>
        /// Must add rows to _rows; it runs before BuildUi, which subscribes to and views only the
        /// rows present at that time.
        /// </summary>
        protected abstract void LoadRows();

        /// <summary>
        /// Called from BuildGrid after the row style is set, so derived columns appear in the order
        /// they are added.
        /// </summary>
        protected abstract void AddColumns();

        /// <summary>
        /// Called once per modified row, with the current employee's name or an empty string.
        /// </summary>
        protected abstract void SaveRow(BarStockRow aRow, string aEmployee);

        /// <summary>
        /// Order matters: LoadRows must come before BuildUi, because BuildUi subscribes to each
        /// row's PropertyChanged and builds the view over _rows.
        /// </summary>
        protected void Init()
        {
            Title = PosStockUi.ScreenTitle(_user?.PosStock, T.Or("lblStock", "Stock"));
            LoadRows();
            BuildUi();
        }

        // ---- Opbouw
        protected void BuildUi()
        {
            // BuildFilters also calls the AddBarPickers hook, so derived pickers exist before the
            // grid is built.
            CommandBar = BuildCommandBar();
            RecordBar = BuildFilters();

            BuildGrid();

            // Body: kentallen boven, hulptekst daaronder, rest de grid.
            var body = new DockPanel();

            var kpis = new UniformGrid { Columns = 3, Rows = 1, Margin = new Thickness(0, 0, -10, 12) };
            kpis.Children.Add(PosStockUi.KpiTile(T.Or("lblStockArticles", "Stockartikels"), _kpiCount));
            kpis.Children.Add(PosStockUi.KpiTile(T.Or("lblBelowMinimum", "Onder minimum"), _kpiLow));
            // Base text only; Recalc replaces it with the same text plus a count of rows without a
            // purchase price.
            _kpiValueNote.Text = T.Or("lblStockValueHelp", "aankoopprijs × stock");
            kpis.Children.Add(PosStockUi.KpiTile(T.Or("lblStockValue", "Stockwaarde"), _kpiValue, _kpiValueNote));
            DockPanel.SetDock(kpis, Dock.Top);
            body.Children.Add(kpis);

            var help = new StackPanel { Margin = new Thickness(2, 10, 2, 0) };
            var subtitle = ConfigCode.Subtitle(_user?.PosStock);
            subtitle.Margin = new Thickness(0, 0, 0, 2);
            help.Children.Add(subtitle);
            help.Children.Add(ConfigCode.Note(T.Or("lblStockListHelp",
                "Stock en min. stock bewerk je in de lijst; gewijzigde vakjes kleuren oranje tot je opslaat. Elke wijziging komt in de stockhistoriek.")));
            DockPanel.SetDock(help, Dock.Bottom);
            body.Children.Add(help);

            var area = new Grid();
            area.Children.Add(ConfigCode.GridCard(_grid));
            _empty.Title = T.Or("msgNoStockArticles", "Geen stockartikels gevonden.");
            area.Children.Add(_empty);
            body.Children.Add(area);

            Content = body;

            // Only rows loaded so far are subscribed; a row added to _rows later would not trigger
            // Recalc when edited.
            foreach (var row in _rows)
                row.PropertyChanged += Row_PropertyChanged;

            // The predicate is called for each row on every Refresh and delegates to Matches.
            _view = new ListCollectionView(_rows) { Filter = obj => obj is BarStockRow row && Matches(row) };
            _grid.ItemsSource = _view;
            // First Refresh and Recalc, which fill the KPIs, the segment label and the save button
            // state.
            ApplyFilter();

            // The save request only acts while the save button is enabled, that is while some row
            // is modified.
            SaveRequested += () =>
            {
                if (_save.IsEnabled)
                    Save();
            };
            // Typing can start in the search box as soon as the window opens.
            Loaded += (s, e) => _filter.Focus();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Colours the template's body part with the CardGridHeader resource when that part
            // exists.
            if (GetTemplateChild("body") is Border body)
                body.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
        }

        private UIElement BuildCommandBar()
        {
            var bar = new DockPanel { LastChildFill = true };

            _changes.SetResourceReference(FrameworkElement.StyleProperty, "ChipOrange");
            _changes.Child = _changesText;
            DockPanel.SetDock(_changes, Dock.Right);
            bar.Children.Add(_changes);

            var left = new StackPanel { Orientation = Orientation.Horizontal };
            _save.Click += (s, e) => Save();
            left.Children.Add(_save);
            left.Children.Add(ConfigCode.Sep());
            left.Children.Add(OutputGroup.Create(Print, null, Excel));

            // Hook for extra buttons from derived windows; the base adds none.
            AddBarButtons(left);

            bar.Children.Add(left);
            return bar;
        }

        // ---- Filters
        private UIElement BuildFilters()
        {
            var filters = new StackPanel { Orientation = Orientation.Horizontal };

            _filter.SetResourceReference(FrameworkElement.StyleProperty, "CardSearchBox");
            _filter.Tag = T.Or("lblSearchArticle", "Artikel zoeken…");
            _filter.ToolTip = T.Or("BTNSEARCH", "Zoeken");
            _filter.VerticalAlignment = VerticalAlignment.Center;
            // Each keystroke refilters and recalculates.
            _filter.TextChanged += (s, e) => ApplyFilter();
            filters.Children.Add(_filter);

            AddBarPickers(filters);

            _segAll.Content = T.Or("lblall", "Alle");
            // Both segments get the same Checked handler; because they share a group, a switch
            // checks exactly one of them and so refilters once.
            var buttons = new RadioButton[] { _segAll, _segLow };
            foreach (var button in buttons)
            {
                button.SetResourceReference(FrameworkElement.StyleProperty, "CardSegment");
                button.Checked += (s, e) => ApplyFilter();
            }

            var inner = new StackPanel { Orientation = Orientation.Horizontal };
            inner.Children.Add(_segAll);
            inner.Children.Add(_segLow);

            var segments = new Border { Child = inner };
            segments.SetResourceReference(FrameworkElement.StyleProperty, "CardSegments");
            filters.Children.Add(segments);

            return filters;
        }

        /// Welke waarde een rij wegschrijft: het vak als het gewijzigd is — ook naar 0 of leeg, dat
        /// betekent wissen —, anders de actuele stand, of het vak als die er niet is.
        protected static int? StockToWrite(BarStockRow aRow, PosItem aItem, int aOwner)
        {
            // A changed stock field always wins, including an empty one, which is written as null.
            if (aRow.IsStockDirty)
                return aRow.Stock;

            // An unchanged field is re-read from the item for aOwner; if the shown stock is 12 but
            // the item now holds 9, 9 is written, and the shown 12 is used only when the refresh
            // returns no value.
            var current = aItem.RefreshStock(aOwner);
            return current.HasValue ? current : aRow.Stock;
        }

        protected virtual void AddBarButtons(StackPanel aBar)
        {
        }

        /// Extra keuzelijsten naast het zoekveld.
        protected virtual void AddBarPickers(StackPanel aBar)
        {
        }


        /// Wat er gebeurt als de gekozen rij wisselt.
        protected virtual void SelectionChanged()
        {
        }

        /// Scope (het overzicht: de gekozen club) naast de zoektekst; gelijk aan "zoektekst leeg"
        /// waar die er niet is.
        protected virtual bool InScope(BarStockRow aRow)
        {
            // An empty search matches every row; otherwise "cola" matches "Coca-Cola" under
            // current-culture ignore-case. An override replaces this whole test.
            return _filter.Text.Length == 0
                || aRow.PosName.IndexOf(_filter.Text, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        private bool Matches(BarStockRow aRow)
        {
            if (!InScope(aRow))
                return false;

            // A null IsChecked counts as unchecked, so only an explicitly checked below-minimum
            // segment limits the rows to IsLow.
            return !_segLow.IsChecked.GetValueOrDefault() || aRow.IsLow;
        }

        protected void ApplyFilter()
        {
            // Refresh re-runs Matches for every row; Recalc then recounts from the new view.
            _view?.Refresh();
            Recalc();
        }

        // ---- Grid
        private void BuildGrid()
        {
            // Prevents DataGrid edit mode; the template TextBoxes bind straight to the row and
            // stay editable.
            _grid.IsReadOnly = true;

            // Fixed height so the 30-pixel input boxes and the bar with its label fit in every
            // row.
            _grid.RowHeight = 42;
            _grid.CanUserSortColumns = true;
            // Registered with handledEventsToo, so text input is checked even when another handler
            // has already marked it handled.
            _grid.AddHandler(UIElement.PreviewTextInputEvent, new TextCompositionEventHandler(Grid_PreviewTextInput), true);

            // Focusing a TextBox inside a row makes that row the selection, so SelectionChanged
            // and CurrentRow follow the field being typed in.
            _grid.AddHandler(UIElement.GotKeyboardFocusEvent, new KeyboardFocusChangedEventHandler((s, e) =>
            {
                var row = PosStockUi.FindParent<DataGridRow>(e.OriginalSource as DependencyObject);
                if (row != null && !ReferenceEquals(_grid.SelectedItem, row.Item))
                {
                    _grid.SelectedItem = row.Item;
                }
            }), true);

            _grid.SelectionChanged += (s, e) => SelectionChanged();

            // Rode rand op rijen waar de stand op of onder het minimum zit.
            var style = new Style(typeof(DataGridRow), TryFindResource("ExeCardGridRow") as Style);
            style.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(3, 0, 0, 0)));
            style.Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.Transparent));
            var low = new DataTrigger { Binding = new Binding(nameof(BarStockRow.IsLow)), Value = true };
            low.Setters.Add(new Setter(Control.BorderBrushProperty, new DynamicResourceExtension("ChipRedText")));
            style.Triggers.Add(low);
            _grid.RowStyle = style;

            AddColumns();
        }

        protected DataGridTextColumn ArticleColumn()
        {
            // Article names are shown in semibold on top of the CardCellText style.
            var text = new Style(typeof(TextBlock), TryFindResource("CardCellText") as Style);
            text.Setters.Add(new Setter(TextBlock.FontWeightProperty, FontWeights.SemiBold));

            return new DataGridTextColumn
            {
                Header = T.Or("lblarticle", "Artikel"),
                Binding = new Binding(nameof(BarStockRow.PosName)) { Mode = BindingMode.OneWay },
                Width = new DataGridLength(1, DataGridLengthUnitType.Star),
                MinWidth = 200,
                IsReadOnly = true,
                ElementStyle = text
            };
        }


        protected DataGridTextColumn MoneyColumn(string aKey, string aFallback, string aPath)
        {
            // The format combines the currency and the number format, for example "€ {0:N2}"
            // showing 1.5 as "€ 1.50" in the current culture.
            var column = PosStockUi.NumberColumn(T.Or(aKey, aFallback), aPath, 105, 0, _currency + " {0:" + _money + "}", true, true);
            // A null price shows as "-" instead of an empty cell.
            if (column.Binding is Binding b)
                b.TargetNullValue = "-";

            column.HeaderStyle = TryFindResource("CardHeaderRight") as Style;
            return column;
        }


        protected DataGridTemplateColumn MinStockColumn()
        {
            // Passes false: min. stock is neither bold nor turns red on low stock.
            return NumberFieldColumn(T.Or("LBLMINSTOCK", "Min. stock"), nameof(BarStockRow.MinStock), nameof(BarStockRow.MinStockText),
                nameof(BarStockRow.IsMinDirty), nameof(BarStockRow.MinStockInvalid), false);
        }

        protected DataGridTemplateColumn StockColumn(string aKey)
        {
            // Passes true: stock is semibold and turns red while the row is low.
            return NumberFieldColumn(T.Or(aKey, "Stock"), nameof(BarStockRow.Stock), nameof(BarStockRow.StockText),
                nameof(BarStockRow.IsStockDirty), nameof(BarStockRow.StockInvalid), true);
        }

        private DataGridTemplateColumn NumberFieldColumn(string aHeader, string aValuePath, string aTextPath,
                                                         string aDirtyPath, string aInvalidPath, bool aStock)
        {
            // De stock vetgedrukt en rood als de stand op of onder het minimum zit.
            var template = "<TextBox x:Name='box' Style='{DynamicResource ConfigNumber}' Height='30' MaxLength='6' Margin='0' FontSize='13'" + (aStock ? " FontWeight='SemiBold'" : string.Empty)
                           + " Text='{Binding " + aTextPath + ", UpdateSourceTrigger=PropertyChanged}' />"
                           + "<DataTemplate.Triggers>"
                           + (aStock
                              ? "<DataTrigger Binding='{Binding IsLow}' Value='True'><Setter TargetName='box' Property='Foreground' Value='{DynamicResource ChipRedText}' /></DataTrigger>"
                              : string.Empty)
                           + "<DataTrigger Binding='{Binding " + aDirtyPath + "}' Value='True'><Setter TargetName='box' Property='Background' Value='{DynamicResource ChipOrangeBg}' /><Setter TargetName='box' Property='BorderBrush' Value='{DynamicResource ChipOrangeBorder}' /></DataTrigger>"
                           + "<DataTrigger Binding='{Binding " + aInvalidPath + "}' Value='True'><Setter TargetName='box' Property='Background' Value='{DynamicResource ChipRedBg}' /><Setter TargetName='box' Property='BorderBrush' Value='{DynamicResource ChipRedText}' /><Setter TargetName='box' Property='ToolTip' Value='" + PosStockUi.Xml(T.Or("msgNotNumeric", "Geen geldig getal.")) + "' /></DataTrigger>"
                           + "</DataTemplate.Triggers>";
            // Sorting uses the numeric value path rather than the text, so 9 sorts before 10.
            return new DataGridTemplateColumn
            {
                Header = aHeader,
                HeaderStyle = TryFindResource("CardHeaderRight") as Style,
                CellTemplate = PosStockUi.CellTemplate(template),
                SortMemberPath = aValuePath,
                Width = 96
            };
        }


        protected DataGridTemplateColumn BarColumn()
        {
            // Smal: alleen het balkje, rood met "onder minimum" eronder als de stand te laag is.
            var template = "<StackPanel x:Name='panel' VerticalAlignment='Center'><Grid Width='" + 110.0.ToString(CultureInfo.InvariantCulture) + "' Height='6' HorizontalAlignment='Left'><Border CornerRadius='3' Background='{DynamicResource ChipGreyBg}' /><Border x:Name='fill' CornerRadius='3' HorizontalAlignment='Left' Width='{Binding BarFill}' Background='{DynamicResource Good}' /></Grid>"
                           + "<TextBlock x:Name='low' Visibility='Collapsed' Margin='0,3,0,0' FontSize='11' FontWeight='SemiBold' Foreground='{DynamicResource ChipRedText}' Text='" + PosStockUi.Xml(T.Or("lblBelowMinimum", "Onder minimum").ToLower(CultureInfo.CurrentCulture)) + "' /></StackPanel>"
                           + "<DataTemplate.Triggers>"
                           + "<DataTrigger Binding='{Binding HasBar}' Value='False'><Setter TargetName='panel' Property='Visibility' Value='Collapsed' /></DataTrigger>"
                           + "<DataTrigger Binding='{Binding IsLow}' Value='True'><Setter TargetName='fill' Property='Background' Value='{DynamicResource ChipRedText}' /><Setter TargetName='low' Property='Visibility' Value='Visible' /></DataTrigger>"
                           + "</DataTemplate.Triggers>";
            var column = new DataGridTemplateColumn
            {
                Header = string.Empty,
                CellTemplate = PosStockUi.CellTemplate(template),
                CanUserSort = false,
                Width = 134
            };
            // Stored so Excel can hide this column while exporting.
            _barColumn = column;
            return column;
        }

        protected DataGridTextColumn ClubColumn()
        {
            var style = TryFindResource("CardCellMuted") as Style;
            var column = new DataGridTextColumn { Header = T.Or("lblclubname", "Club") };
            column.Binding = new Binding(nameof(BarStockRow.ClubName)) { Mode = BindingMode.OneWay };
            column.Width = 140;
            column.IsReadOnly = true;
            column.ElementStyle = style;
            // Stored in _clubColumn as well as returned, so derived windows can reach the column
            // later.
            return _clubColumn = column;
        }

        private void Grid_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Alleen cijfers in de vakjes.
            if (PosStockUi.FindParent<TextBox>(e.OriginalSource as DependencyObject) != null
                && !PosStockUi.IsDigits(e.Text, true))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The selected row first, else the grid's current row; null when neither is a stock row.
        /// </summary>
        protected BarStockRow CurrentRow => _grid.SelectedItem as BarStockRow ?? _grid.CurrentItem as BarStockRow;

        private void Row_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only MinStock and Stock changes recalculate; the view is not refreshed here, so an
            // edited row stays visible until the next filter change.
            if (e.PropertyName == nameof(BarStockRow.MinStock) || e.PropertyName == nameof(BarStockRow.Stock))
                Recalc();
        }

        // ---- Titelbalk: kentallen (zichtbaar in scope) en wat er nog te bewaren is

        private void Recalc()
        {
            // Can run before BuildUi through filter events; it does nothing then.
            if (_view == null)
                return;

            // Snapshot of the rows that pass the current filters.
            var visible = _view.Cast<BarStockRow>().ToList();

            // Counts by InScope only, ignoring the segment, so the label shows the same number
            // whether All or Below minimum is selected.
            var belowMinimum = _rows.Count(r => r.IsLow && InScope(r));
            _segLow.Content = T.Or("lblBelowMinimum", "Onder minimum") + " (" + belowMinimum + ")";

            _kpiCount.Text = visible.Count.ToString();
            var low = visible.Count(r => r.IsLow);
            _kpiLow.Text = low.ToString();

            // The low count turns red while it is above zero; otherwise the style's colour comes
            // back.
            if (low > 0) _kpiLow.SetResourceReference(TextBlock.ForegroundProperty, "ChipRedText");
            else         _kpiLow.ClearValue(TextBlock.ForegroundProperty);

            // Zonder aankoopprijs telt niet mee; het aantal staat meteen bij de waarde.
            var stocked = visible.Where(r => r.Stock.GetValueOrDefault() > 0).ToList();
            var value = stocked.Where(r => r.PurchaseCostValue != null).Sum(r => r.PurchaseCostValue.Value * r.Stock.Value);
            var without = stocked.Count(r => r.PurchaseCostValue == null);

            _kpiValue.Text = _currency + " " + value.ToString(_money);
            _kpiValueNote.Text = T.Or("lblStockValueHelp", "aankoopprijs × stock") +
                                 (without > 0 ? " · " + string.Format(ClubUtilities.ResolvePlural(T.Or("lblNWithoutPurchasePrice", "{0} zonder aankoopprijs"), without), without) : string.Empty);

            // Summed over all rows, not only visible ones; a row with both stock and min. stock
            // changed counts twice.
            var changes = _rows.Sum(r => r.DirtyCount);
            // Exactly one change uses its own key; any other count goes through plural resolution.
            _changesText.Text = changes == 1
                ? T.Or("lblOneChange", "1 wijziging")
                : string.Format(ClubUtilities.ResolvePlural(T.Or("lblNChanges", "{0} wijzigingen"), changes), changes);
            _changes.Visibility = changes > 0 ? Visibility.Visible : Visibility.Collapsed;

            // Enabled by IsModified on the rows, not by the change count.
            _save.IsEnabled = _rows.Any(r => r.IsModified);
            _empty.Visibility = visible.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Save()
        {
            // One invalid field in any row blocks the whole save, and nothing is written.
            if (_rows.Any(r => r.HasInvalid))
            {
                MessageDialog.Warn(this, T.Or("msgNotNumeric", "Geen geldig getal."));
                return;
            }

            var employee = string.Empty;
            // An empty employee name is passed when there is no current employee or reading it
            // throws.
            try { employee = _user.CurrentEmployee?.FullName ?? string.Empty; } catch { }

            try
            {
                // Rows are written one by one from a snapshot; an exception stops at that row,
                // leaves earlier rows written, keeps the window open and leaves Saved false.
                foreach (var row in _rows.Where(x => x.IsModified).ToList())
                {
                    SaveRow(row, employee);
                    if (!ChangedItemIds.Contains(row.ItemId))
                        ChangedItemIds.Add(row.ItemId);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("stock: opslaan: " + ex, "PosStock");
                MessageDialog.Warn(this, ex.Message);
                return;
            }

            // Reached only when every modified row was written.
            Saved = true;
            Close();
        }

        // ---- Exporteren en afdrukken
        private void Excel()
        {
            // Het balkje hoort niet in de export.
            var visibility = _barColumn?.Visibility ?? Visibility.Visible;
            try
            {
                if (_barColumn != null)
                    _barColumn.Visibility = Visibility.Collapsed;

                // The name suggested is the last path returned, or "Stock" at first; a null result
                // keeps the previous suggestion.
                var saved = ExcelExport.Save(this, _grid, _lastExcel ?? T.Or("lblStock", "Stock"),
                                             (System.Windows.Application.Current as App)?.ClientSettings,
                                             T.Or("lblStock", "Stock"));
                if (saved != null)
                    _lastExcel = saved;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("stock: excel: " + ex.Message, "PosStock");
                MessageDialog.Warn(this, ex.Message);
            }
            finally
            {
                if (_barColumn != null)
                    _barColumn.Visibility = visibility;
            }
        }

        private void Print()
        {
            try
            {
                // Prints every loaded row regardless of the filters, and tells the print whether
                // this is the multi-club overview.
                BarStockPrint.Print(this, _user, _rows, this is BarStockMultiClubWindow);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("stock: afdrukken: " + ex.Message, "PosStock");
                MessageDialog.Warn(this, ex.Message);
            }
        }
    }
}
