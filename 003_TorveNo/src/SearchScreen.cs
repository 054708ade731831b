/*
 * Provides a templated WPF search screen whose template binds the dependency properties below for
 * its title, filter cards, results, empty, no-results and loading states, and action buttons.
 * OnApplyTemplate picks up the named parts and wires the Search, Add, Remove, Excel and Clear
 * buttons to the ISearchViewModel found in DataContext. SyncButtons recomputes which of those
 * buttons are visible whenever a flag that affects them changes. On Loaded the first DataGrid in
 * Results is attached, and one background dispatcher tick later every filter field is read into a
 * text snapshot that serves as the baseline. Input events and view-model changes restart a 150 ms
 * timer, after which Clear is enabled only when the current snapshot differs from that baseline,
 * and each filter card gets a badge counting its changed fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>Template voor “Element toevoegen”-schermen en gelijkaardige: titel · toolbar(rechts)
    /// / scrollbaar formulier met uitklapbare filterrijen naast elkaar / onderaan telblok links +
    /// rechts een actie-kolom (Zoeken · Toevoegen · Wissen boven Lijst · Printen · Excel) die
    /// op hoogte uitlijnt met het filterkaartje. Inhoud komt uit de inhoudscontrol zelf; in de
    /// code behind alleen DataContext en de gebruikelijke events.</summary>
    [System.Windows.Markup.ContentProperty(nameof(Results))]
    public class SearchScreen : Control
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            nameof(Title), typeof(string), typeof(SearchScreen));

        public static readonly DependencyProperty ToolbarRightProperty = DependencyProperty.Register(
            nameof(ToolbarRight), typeof(object), typeof(SearchScreen));

        public static readonly DependencyProperty CountTextProperty = DependencyProperty.Register(
            nameof(CountText), typeof(string), typeof(SearchScreen));

        public static readonly DependencyProperty CountExtraProperty = DependencyProperty.Register(
            nameof(CountExtra), typeof(object), typeof(SearchScreen));

        public static readonly DependencyProperty ActionsProperty = DependencyProperty.Register(
            nameof(Actions), typeof(object), typeof(SearchScreen));

        /// <summary>Actieknoppen helemaal op het einde van de stapel.</summary>
        public static readonly DependencyProperty TrailingActionsProperty = DependencyProperty.Register(
            nameof(TrailingActions), typeof(object), typeof(SearchScreen));

        /// <summary>Excel komt na Actions en Print (achteraan) i.p.v. vóór de eigen
        /// actieknoppen.</summary>
        public static readonly DependencyProperty ExcelAfterActionsProperty = DependencyProperty.Register(
            nameof(ExcelAfterActions), typeof(bool), typeof(SearchScreen), new PropertyMetadata(false));

        /// <summary>De Print-knop; zijn zichtbaarheid bepaalt mee of het uitvoerblok
        /// getoond wordt.</summary>
        public static readonly DependencyProperty PrintActionProperty = DependencyProperty.Register(
            nameof(PrintAction), typeof(object), typeof(SearchScreen), new PropertyMetadata(null,
                (d, e) => ((SearchScreen)d).PrintActionChanged(e.OldValue as UIElement, e.NewValue as UIElement)));

        public static readonly DependencyProperty FiltersProperty = DependencyProperty.Register(
            nameof(Filters), typeof(object), typeof(SearchScreen));

        /// <summary>Kopregel boven de filters, binnen de kaart.</summary>
        public static readonly DependencyProperty FilterCaptionProperty = DependencyProperty.Register(
            nameof(FilterCaption), typeof(string), typeof(SearchScreen));

        public static readonly DependencyProperty FilterHeaderRightProperty = DependencyProperty.Register(
            nameof(FilterHeaderRight), typeof(object), typeof(SearchScreen));

        /// <summary>Extra kaartjes naast het filterkaartje (een rij-container eronder).</summary>
        public static readonly DependencyProperty ExtraFiltersProperty = DependencyProperty.Register(
            nameof(ExtraFilters), typeof(object), typeof(SearchScreen));

        public static readonly DependencyProperty ResultsProperty = DependencyProperty.Register(
            nameof(Results), typeof(object), typeof(SearchScreen));

        /// <summary>
        /// Defaults to true, so the screen reports itself as empty until the view model or a
        /// binding says otherwise.
        /// </summary>
        public static readonly DependencyProperty IsEmptyProperty = DependencyProperty.Register(
            nameof(IsEmpty), typeof(bool), typeof(SearchScreen), new PropertyMetadata(true));

        public static readonly DependencyProperty IsLoadingProperty = DependencyProperty.Register(
            nameof(IsLoading), typeof(bool), typeof(SearchScreen));

        public static readonly DependencyProperty EmptyTitleProperty = DependencyProperty.Register(
            nameof(EmptyTitle), typeof(string), typeof(SearchScreen));

        public static readonly DependencyProperty EmptyTextProperty = DependencyProperty.Register(
            nameof(EmptyText), typeof(string), typeof(SearchScreen));

        /// <summary>
        /// With no value set, the empty state uses the Lucide Search icon kind.
        /// </summary>
        public static readonly DependencyProperty EmptyIconProperty = DependencyProperty.Register(
            nameof(EmptyIcon), typeof(PackIconLucideKind), typeof(SearchScreen),
            new PropertyMetadata(PackIconLucideKind.Search));

        public static readonly DependencyProperty NoResultsTitleProperty = DependencyProperty.Register(
            nameof(NoResultsTitle), typeof(string), typeof(SearchScreen));

        public static readonly DependencyProperty NoResultsTextProperty = DependencyProperty.Register(
            nameof(NoResultsText), typeof(string), typeof(SearchScreen));

        /// <summary>True zodra er al een zoekopdracht is uitgevoerd (leeg of niet) — scheidt
        /// “nog geen zoekopdracht” (standaard-leeg-statuscontrol) van “wél gezocht, geen
        /// resultaten” (geen-resultaten-statuscontrol).</summary>
        public static readonly DependencyProperty HasSearchedProperty = DependencyProperty.Register(
            nameof(HasSearched), typeof(bool), typeof(SearchScreen));

        public static readonly DependencyProperty LoadingTextProperty = DependencyProperty.Register(
            nameof(LoadingText), typeof(string), typeof(SearchScreen));

        /// <summary>
        /// A change re-runs SyncButtons, because Add, Remove and their two separators are shown
        /// only while HasRows and ShowAddRemove are both true.
        /// </summary>
        public static readonly DependencyProperty HasRowsProperty = DependencyProperty.Register(
            nameof(HasRows), typeof(bool), typeof(SearchScreen), new PropertyMetadata(false,
                (d, e) => ((SearchScreen)d).SyncButtons()));

        /// <summary>
        /// When false, Search returns before calling the view model, so the Search button, Enter in
        /// a filter and SearchNow all do nothing.
        /// </summary>
        public static readonly DependencyProperty CanSearchProperty = DependencyProperty.Register(
            nameof(CanSearch), typeof(bool), typeof(SearchScreen), new PropertyMetadata(true));

        /// <summary>
        /// Defaults to false, so the Excel button stays collapsed until both CanExcel and ShowExcel
        /// are true.
        /// </summary>
        public static readonly DependencyProperty CanExcelProperty = DependencyProperty.Register(
            nameof(CanExcel), typeof(bool), typeof(SearchScreen), new PropertyMetadata(false,
                (d, e) => ((SearchScreen)d).SyncButtons()));

        /// <summary>
        /// Only controls the visibility of the Clear button; whether it is enabled follows the
        /// filter snapshot comparison in UpdateClear.
        /// </summary>
        public static readonly DependencyProperty CanClearProperty = DependencyProperty.Register(
            nameof(CanClear), typeof(bool), typeof(SearchScreen), new PropertyMetadata(true,
                (d, e) => ((SearchScreen)d).SyncButtons()));

        public static readonly DependencyProperty ShowAddRemoveProperty = DependencyProperty.Register(
            nameof(ShowAddRemove), typeof(bool), typeof(SearchScreen), new PropertyMetadata(true,
                (d, e) => ((SearchScreen)d).SyncButtons()));

        /// <summary>
        /// Together with CanExcel this decides Excel's visibility, which in turn decides whether
        /// the output block is shown.
        /// </summary>
        public static readonly DependencyProperty ShowExcelProperty = DependencyProperty.Register(
            nameof(ShowExcel), typeof(bool), typeof(SearchScreen), new PropertyMetadata(true,
                (d, e) => ((SearchScreen)d).SyncButtons()));

        /// <summary>Het weergaveregime van dit zoekscherm: bepaalt via
        /// <see cref="TorveNo.SearchColumns"/> welke kolommen het resultaatgrid toont.</summary>
        public static readonly DependencyProperty LayoutViewProperty = DependencyProperty.Register(
            nameof(LayoutView), typeof(ViewType), typeof(SearchScreen), new PropertyMetadata(ViewType.NoLayout));

        /// <summary>
        /// Template parts found in OnApplyTemplate; each is null when the template lacks that part,
        /// and every use checks for null first.
        /// </summary>
        private Button? _add;
        private Button? _remove;
        private Button? _excel;
        private Button? _clear;
        private FrameworkElement? _sepAdd;
        private FrameworkElement? _sepRemove;
        /// <summary>
        /// Container for the Excel and Print buttons; SyncButtons collapses it when neither of them
        /// is visible.
        /// </summary>
        private FrameworkElement? _output;
        /// <summary>
        /// The first DataGrid found in Results; it is set once by AttachGrid and is never replaced
        /// afterwards.
        /// </summary>
        private DataGrid? _grid;
        /// <summary>
        /// Path returned by the last export that returned a value; it is offered as the file name
        /// on the next export.
        /// </summary>
        private string? _lastExcel;
        /// <summary>
        /// Joined snapshot of all filter fields taken after load and after each Clear; while it is
        /// null, ScheduleClear does nothing and UpdateClear keeps Clear enabled.
        /// </summary>
        private string? _filterBaseline;
        /// <summary>
        /// Per-card entry lists taken at the same moments as the snapshot; UpdateCardBadges
        /// compares each card's current entries against these.
        /// </summary>
        private Dictionary<CollapsibleCard, List<string>>? _cardBaselines;

        public string Title {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public object ToolbarRight {
            get => GetValue(ToolbarRightProperty);
            set => SetValue(ToolbarRightProperty, value);
        }

        public string CountText {
            get => (string)GetValue(CountTextProperty);
            set => SetValue(CountTextProperty, value);
        }

        public object CountExtra {
            get => GetValue(CountExtraProperty);
            set => SetValue(CountExtraProperty, value);
        }

        public object Actions {
            get => GetValue(ActionsProperty);
            set => SetValue(ActionsProperty, value);
        }

        public object TrailingActions {
            get => GetValue(TrailingActionsProperty);
            set => SetValue(TrailingActionsProperty, value);
        }

        public bool ExcelAfterActions {
            get => (bool)GetValue(ExcelAfterActionsProperty);
            set => SetValue(ExcelAfterActionsProperty, value);
        }

        public object PrintAction {
            get => GetValue(PrintActionProperty);
            set => SetValue(PrintActionProperty, value);
        }

        public object Filters {
            get => GetValue(FiltersProperty);
            set => SetValue(FiltersProperty, value);
        }

        public string FilterCaption {
            get => (string)GetValue(FilterCaptionProperty);
            set => SetValue(FilterCaptionProperty, value);
        }

        public object FilterHeaderRight {
            get => GetValue(FilterHeaderRightProperty);
            set => SetValue(FilterHeaderRightProperty, value);
        }

        public object ExtraFilters {
            get => GetValue(ExtraFiltersProperty);
            set => SetValue(ExtraFiltersProperty, value);
        }

        public object Results {
            get => GetValue(ResultsProperty);
            set => SetValue(ResultsProperty, value);
        }

        public bool IsEmpty {
            get => (bool)GetValue(IsEmptyProperty);
            set => SetValue(IsEmptyProperty, value);
        }

        public bool IsLoading {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        public string EmptyTitle {
            get => (string)GetValue(EmptyTitleProperty);
            set => SetValue(EmptyTitleProperty, value);
        }

        public string EmptyText {
            get => (string)GetValue(EmptyTextProperty);
            set => SetValue(EmptyTextProperty, value);
        }

        public PackIconLucideKind EmptyIcon {
            get => (PackIconLucideKind)GetValue(EmptyIconProperty);
            set => SetValue(EmptyIconProperty, value);
        }

        public string NoResultsTitle {
            get => (string)GetValue(NoResultsTitleProperty);
            set => SetValue(NoResultsTitleProperty, value);
        }

        public string NoResultsText {
            get => (string)GetValue(NoResultsTextProperty);
            set => SetValue(NoResultsTextProperty, value);
        }

        public bool HasSearched {
            get => (bool)GetValue(HasSearchedProperty);
            set => SetValue(HasSearchedProperty, value);
        }

        public string LoadingText {
            get => (string)GetValue(LoadingTextProperty);
            set => SetValue(LoadingTextProperty, value);
        }

        public bool HasRows {
            get => (bool)GetValue(HasRowsProperty);
            set => SetValue(HasRowsProperty, value);
        }

        public bool CanSearch {
            get => (bool)GetValue(CanSearchProperty);
            set => SetValue(CanSearchProperty, value);
        }

        public bool CanExcel {
            get => (bool)GetValue(CanExcelProperty);
            set => SetValue(CanExcelProperty, value);
        }

        public bool CanClear {
            get => (bool)GetValue(CanClearProperty);
            set => SetValue(CanClearProperty, value);
        }

        public bool ShowAddRemove {
            get => (bool)GetValue(ShowAddRemoveProperty);
            set => SetValue(ShowAddRemoveProperty, value);
        }

        public bool ShowExcel {
            get => (bool)GetValue(ShowExcelProperty);
            set => SetValue(ShowExcelProperty, value);
        }

        public ViewType LayoutView {
            get => (ViewType)GetValue(LayoutViewProperty);
            set => SetValue(LayoutViewProperty, value);
        }

        /// <summary>Dubbelklik op de rij opent het item.</summary>
        public event Action<object>? RowOpen;

        /// <summary>Zodra het resultaatgrid gekoppeld is.</summary>
        public event Action<DataGrid>? GridReady;

        /// <summary>
        /// Backing field for RowMenu; the menu's Opened handler reads this field each time the menu
        /// opens, so a later assignment takes effect on the next opening.
        /// </summary>
        private Action<SearchRowMenu>? _rowMenu;

        /// <summary>Bouwt bij elk openen het contextmenu van het resultaatgrid op.</summary>
        public Action<SearchRowMenu>? RowMenu {
            get => _rowMenu;
            // Assigning before the grid exists only stores the callback; AttachGrid later
            // reassigns it so that the menu is created then.
            set { _rowMenu = value; AttachRowMenu(); }
        }

        private void AttachRowMenu()
        {
            // A grid that already has a context menu keeps it, so the menu is created at most once
            // per grid.
            if (_grid == null || _rowMenu == null || _grid.ContextMenu != null) {
                return;
            }
            ContextMenu menu = new ContextMenu();
            menu.Opened += (s, e) => {
                // The items are rebuilt from scratch on every opening, so the callback always sees
                // the current selection.
                menu.Items.Clear();

                SearchRowMenu row = new SearchRowMenu(menu);
                try {
                    // An exception from the callback is logged as a warning instead of escaping
                    // the Opened event, and Tidy still runs on whatever items were added.
                    _rowMenu(row);            // vullend (door menumethoden)
                } catch(Exception ex) { DebugLog.Warn("rijmenu: " + ex.Message, "Search"); }
                // When Tidy returns false the menu is closed again right after it has opened.
                if (!row.Tidy()) {
                    menu.IsOpen = false;
                }
            };
            _grid.ContextMenu = menu;
        }

        /// <summary>Geselecteerde rijen, getypt — leeg bij onmogelijke cast of lege grid.</summary>
        public List<T> Selected<T>() =>
            _grid?.SelectedItems.OfType<T>().ToList() ?? new List<T>();

        /// <summary>
        /// Null whenever DataContext does not implement ISearchViewModel; Search and ExportExcel
        /// then return without doing anything.
        /// </summary>
        private ISearchViewModel? Vm => DataContext as ISearchViewModel;

        static SearchScreen()
        {
            // Makes the control look up its default style, and with it the template carrying the
            // PART_ names, by its own type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SearchScreen), new FrameworkPropertyMetadata(typeof(SearchScreen)));
        }

        public SearchScreen()
        {
            // Loaded can fire again after an unload; AttachGrid returns once _grid is set, and
            // StyleExtraFilterCards leaves cards that already carry the filter-card style alone.
            Loaded += (s, e) => { AttachGrid(); StyleExtraFilterCards();
                                  // The print visibility handler is hooked again on every load, after
                                  // being released on unload; removing first avoids a double hook.
                                  if (PrintAction is UIElement pa) {
                                      // Passing the same element as old and new value removes the
                                      // visibility handler and then adds it back, which re-hooks
                                      // it after an Unloaded released it.
                                      PrintActionChanged(pa, pa);
                                  }
                                  // The baseline waits for Background priority so other Loaded
                                  // handlers and bindings can set their defaults first; the null
                                  // check limits this to the first load.
                                  if (_filterBaseline == null) Dispatcher.BeginInvoke(new Action(() => {
                                      _filterBaseline = FilterSnapshot(); TakeCardBaselines(); UpdateClear();
                                  }), DispatcherPriority.Background); };

            // The timer stops itself on its first tick, so each burst of events leads to a single
            // UpdateClear.
            _clearTimer.Tick += (s, e) => { _clearTimer.Stop(); UpdateClear(); };
            // The static descriptor would otherwise keep this screen alive through the handler.
            Unloaded += (s, e) => {
                if (PrintAction is UIElement pa) {
                    VisibilityDescriptor.RemoveValueChanged(pa, PrintVisibilityChanged);
                }
            };
            // These routed events bubble up from any descendant, including the results grid;
            // UpdateClear only reads filter fields, so unrelated events merely cause a comparison
            // that finds no change.
            AddHandler(TextBoxBase.TextChangedEvent, new RoutedEventHandler((s, e) => ScheduleClear()));
            AddHandler(Selector.SelectionChangedEvent, new RoutedEventHandler((s, e) => ScheduleClear()));
            AddHandler(ToggleButton.CheckedEvent, new RoutedEventHandler((s, e) => ScheduleClear()));
            AddHandler(ToggleButton.UncheckedEvent, new RoutedEventHandler((s, e) => ScheduleClear()));
            AddHandler(DatePicker.SelectedDateChangedEvent, new RoutedEventHandler((s, e) => ScheduleClear()));

            // Following the view model's PropertyChanged means filter changes made in code, not
            // only typed input, also reschedule the Clear check; the old view model is unhooked so
            // it no longer drives this screen.
            DataContextChanged += (s, e) => {
                if (e.OldValue is System.ComponentModel.INotifyPropertyChanged oldVm) oldVm.PropertyChanged -= Vm_PropertyChanged;
                if (e.NewValue is System.ComponentModel.INotifyPropertyChanged newVm) newVm.PropertyChanged += Vm_PropertyChanged;
            };

            // Enter in een filter = zelfde als op Zoeken drukken.
            PreviewKeyDown += (s, e) => {
                // Only Enter in a single-line TextBox qualifies; a TextBox that accepts returns
                // keeps Enter for a new line.
                if (e.Key != Key.Return || !(e.OriginalSource is TextBox tb) || tb.AcceptsReturn) {
                    return;
                }
                // Enter in a TextBox outside the filter areas, for example inside the results, is
                // left to that control.
                if (!IsInFilters(tb)) {
                    return;
                }
                // eerst de binding bijwerken, zodat de zoekopdracht de getypte tekst ziet
                tb.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                // Marking the key as handled stops Enter from also reaching the TextBox or a
                // default button.
                e.Handled = true;
                Search(SearchMode.New);
            };
        }

        /// <summary>De extra filterkaartjes uit <see cref="ExtraFilters"/> hebben hun eigen
        /// generic-stijl — hier de standaard ExeFilterCard-stijl over heen als er niets
        /// voor hen is ingesteld (zoals PART_FilterCard in de template zelf).</summary>
        private void StyleExtraFilterCards()
        {
            if (!(ExtraFilters is DependencyObject root)) {
                return;
            }
            // Cards whose style is exactly this generic resource are treated like cards with no
            // style of their own.
            object? generic = TryFindResource("ExeCollapsibleCard");
            // Iterative depth-first walk over the logical tree below ExtraFilters.
            Stack<DependencyObject> todo = new Stack<DependencyObject>();
            todo.Push(root);
            while (todo.Count > 0) {
                DependencyObject node = todo.Pop();
                if (node is CollapsibleCard card) {
                    // A card that has its own local style other than the generic one keeps it.
                    if (card.ReadLocalValue(FrameworkElement.StyleProperty)
                            == DependencyProperty.UnsetValue || card.Style == generic) {
                        // A resource reference, unlike a copied style, follows later changes to
                        // the "ExeFilterCard" resource.
                        card.SetResourceReference(FrameworkElement.StyleProperty, "ExeFilterCard");
                        // Only the bottom margin becomes 8; the other three sides keep their
                        // current values.
                        card.Margin = new Thickness(card.Margin.Left, card.Margin.Top,
                                                    card.Margin.Right, 8);
                    }
                }
                // The walk also descends into cards, so nested cards are restyled as well.
                foreach (DependencyObject child in LogicalTreeHelper.GetChildren(node).OfType<DependencyObject>()) {
                    todo.Push(child);
                }
            }
        }

        private void Vm_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            ScheduleClear();
        }

        private void ScheduleClear()
        {
            // Without the Clear part or before the first baseline there is nothing to compare
            // against.
            if (_clear == null || _filterBaseline == null) {
                return;
            }
            // Stopping and restarting pushes the tick to 150 ms after the last event of a burst.
            _clearTimer.Stop();      // debounce — golven van events komen vlak na elkaar
            _clearTimer.Start();
        }

        private void UpdateClear()
        {
            if (_clear == null) {
                return;
            }
            // Example: a baseline of "T:" that is now "T:abc" no longer matches, so Clear is
            // enabled; typing the text away again makes it match and disables Clear.
            _clear.IsEnabled = _filterBaseline == null
                || !string.Equals(FilterSnapshot(), _filterBaseline, StringComparison.Ordinal);
            // Card badges are refreshed on the same debounced tick as the Clear button.
            UpdateCardBadges();
        }

        private string FilterSnapshot()
        {
            // Base filters come first and extra filters second; the whole joined string is
            // compared, so the order of fields has to stay stable between snapshots.
            return string.Join(";", FilterEntries(Filters).Concat(FilterEntries(ExtraFilters)));
        }

        /// <summary>Waarden van alle formuliervelden onder een filterstam, in boom-volgorde.
        /// Enkelvoudige invoervelden (PeriodFilter/MultiSelectCombo/DatePicker/ComboBox/TextBox)
        /// worden niet verder doorlopen.</summary>
        private static List<string> FilterEntries(object? root) {
            var lList = new List<string>();
            RECURSE(root);
            return lList;
            void RECURSE(object? o) {
                // Logical children that are not dependency objects, such as plain strings, add no
                // entry.
                if (!(o is DependencyObject dp)) return;
                // Each field type gets its own letter prefix; leaf inputs return so their internal
                // children are not read, for example "T:abc" for a TextBox or "C:2|" for a
                // non-editable ComboBox at index 2.
                switch (dp) {
                    case PeriodFilter pf:
                        PeriodSelection? s = pf.Selection;
                        // A null selection still adds an entry, "P:|||", so the number of entries
                        // stays the same.
                        lList.Add("P:" + $"{s?.Period}|{s?.From}|{s?.To}|{s?.Month}");
                        return;
                    case MultiSelectCombo ms:
                        // ItemsSource is preferred over Items, and only the Ids of checked items
                        // are joined with commas.
                        lList.Add("M:" + string.Join(",", (ms.ItemsSource ?? ms.Items)
                                                            .Where(i => i.IsChecked).Select(i => i.Id)));
                        return;
                    case DatePicker dpick:
                        lList.Add("D:" + $"{dpick.SelectedDate}");
                        return;
                    case ComboBox cb:
                        // The text is included only for an editable ComboBox, because there typed
                        // text can differ from the selected index; for example index -1 with text
                        // "ab" gives "C:-1|ab".
                        lList.Add("C:" + $"{cb.SelectedIndex}" + "|" + (cb.IsEditable ? cb.Text : null));
                        return;
                    case TextBox tb:
                        lList.Add("T:" + $"{tb.Text}");
                        return;
                    case ToggleButton tgg:
                        // IsChecked formats as "True" or "False", and a null gives "K:".
                        lList.Add("K:" + tgg.IsChecked);
                        // Unlike the cases above, break continues into the children, so inputs
                        // placed inside a toggle button are read as well.
                        break;
                }
                // The walk follows the logical tree only; elements that exist only in a control's
                // template are not read.
                foreach (var i in LogicalTreeHelper.GetChildren(dp)) {
                    RECURSE(i);
                }
            }
        }

        /// <summary>Per kaartje een <see cref="CollapsibleCard.FilterBadge"/> dat het aantal
        /// gewijzigde filtervelden toont (t.o.v. de toestand na het laden of het laatste
        /// “Wissen”), of null als het ongewijzigd is.</summary>
        private void UpdateCardBadges()
        {
            // Before the first baseline every card is still considered unchanged.
            if (_cardBaselines == null) {
                return;
            }
            foreach (var (card, root) in FilterCards()) {
                // A card that is missing from the baseline dictionary is skipped, and its badge
                // keeps whatever value it had.
                if (_cardBaselines.TryGetValue(card, out List<string>? baseline)) {
                    List<string> current = FilterEntries(root);
                    int n = 0;
                    // Entries are compared by position; each differing position counts once, and
                    // positions present in only one of the lists count as well. Example: baseline
                    // [T:a, C:0|] and current [T:b, C:0|] give n = 1.
                    for (int i = 0; i < Math.Max(current.Count, baseline.Count); i++) {
                        if (i >= current.Count || i >= baseline.Count
                            || !string.Equals(current[i], baseline[i], StringComparison.Ordinal)) {
                            n++;
                        }
                    }
                    // Null removes the badge; for two or more changes, n is inserted into the text
                    // in place of "{0}".
                    card.FilterBadge = n == 0 ? null
                        : n == 1 ? T.Or("lblOneFilter", "1 filter")
                        : T.Or("lblNFilters", "{0} filters").Replace("{0}", n.ToString());
                }
            }
        }

        /// <summary>Alle filterkaartjes met hun formuliervelden-stam: het basis-kaartje
        /// (<see cref="Filters"/>) en eventuele extra kaartjes (<see cref="ExtraFilters"/>) —
        /// dezelfde verzameling als <see cref="FilterSnapshot"/>.</summary>
        private IEnumerable<(CollapsibleCard card, object? root)> FilterCards() {
            // The base card only exists once the template has been applied; its fields are read
            // from Filters rather than from the card's own content.
            if (GetTemplateChild("PART_FilterCard") is CollapsibleCard basisKaart) {
                yield return (basisKaart, Filters);
            }
            // Without extra filters only the base card is returned.
            if (!(ExtraFilters is DependencyObject root)) {
                yield break;
            }
            Stack<DependencyObject> todo = new Stack<DependencyObject>();
            todo.Push(root);
            while (todo.Count > 0) {
                DependencyObject node = todo.Pop();
                // The walk stops at each card and uses that card's Content, so cards nested inside
                // a card are not returned separately. The traversal order is the same on every
                // call, which keeps baselines and current values aligned.
                if (node is CollapsibleCard card) {
                    yield return (card, card.Content);
                } else {
                    foreach (DependencyObject child in LogicalTreeHelper.GetChildren(node).OfType<DependencyObject>()) {
                        todo.Push(child);
                    }
                }
            }
        }

        /// <summary>De toestanden van alle filterkaartjes vastleggen als “standaardwaarden”
        /// — na het laden (Dispatcher-tik na Loaded, zodat alle loaded-handlers eerst hun
        /// defaults hebben gezet) en na elke “Wissen”.</summary>
        private void TakeCardBaselines() {
            // A fresh dictionary replaces the old one, so cards that are no longer present drop
            // out.
            _cardBaselines = new Dictionary<CollapsibleCard, List<string>>();
            foreach (var (card, root) in FilterCards()) {
                _cardBaselines[card] = FilterEntries(root);
            }
        }

        /// <summary>Of een element binnen <see cref="Filters"/> of <see cref="ExtraFilters"/> ligt.</summary>
        private bool IsInFilters(DependencyObject d)
        {
            DependencyObject? baseCard = Filters as DependencyObject;
            DependencyObject? extraCard = ExtraFilters as DependencyObject;
            // Walks up from the element: the visual parent for Visuals, otherwise the logical
            // parent. It returns true when either filter root is reached and false at the top of
            // the tree.
            while (d != null) {
                if (ReferenceEquals(d, baseCard) || (extraCard != null && ReferenceEquals(d, extraCard))) {
                    return true;
                }
                d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
            }
            return false;
        }

        /// <summary>
        /// A DispatcherTimer ticks on the UI thread, so UpdateClear can touch controls directly.
        /// </summary>
        private readonly DispatcherTimer _clearTimer = new DispatcherTimer {Interval = TimeSpan.FromMilliseconds(150)};

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            // Standaardteksten; een waarde of binding uit XAML wint.
            Default(EmptyTitleProperty, T.Or("lblSearchNotYetTitle", "Nog geen resultaten"));
            Default(EmptyTextProperty, T.Or("lblSearchNotYetHelp", "Kies je filters en klik bovenaan op “Zoeken”."));
            Default(NoResultsTitleProperty, T.Or("lblSearchNoResultsTitle", "Geen resultaten gevonden"));
            Default(NoResultsTextProperty, T.Or("lblSearchNoResultsHelp", "Pas je filtercriteria aan of wis één of meerdere filters."));
            Default(LoadingTextProperty, T.Or("lblpleasewait", "Even geduld..."));

            Default(FilterCaptionProperty, T.Or("Filtercriteria", "Filtercriteria"));

            if (GetTemplateChild("PART_SearchText") is TextBlock st) {
                st.Text = T.Or("BTNSEARCH", "Zoeken");
            }
            if (GetTemplateChild("PART_ClearText") is TextBlock ct) {
                ct.Text = T.Or("BTNCLEAR", "Wissen");
            }

            if (GetTemplateChild("PART_Search") is Button search) {
                // A click on Search runs the same new search as Enter in a filter field.
                search.Click += (s, e) => Search(SearchMode.New);
            }
            if (GetTemplateChild("PART_Clear") is Button clear) {
                // Storing the Clear part lets the debounce logic run; until then ScheduleClear
                // returns immediately.
                _clear = clear;
                clear.ToolTip = $"{T.Or("BTNCLEAR", "Wissen")} · { T.Or("lblclearfilter", "Zoekfilter leegmaken") }";
                AutomationProperties.SetName(clear, T.Or("BTNCLEAR", "Wissen"));
                // The view model clears its filters and the grid's value filter is cleared as
                // well; the baseline is then taken again after a background tick, so Clear becomes
                // disabled and the badges disappear once the defaults are back.
                clear.Click += (s, e) => { Vm?.ClearFilters(); GridValueFilter.Clear(_grid);
                                           // na Clear de nieuwe toestand vastleggen zodra de defaults gezet zijn
                                           Dispatcher.BeginInvoke(new Action(() => {
                                               _filterBaseline = FilterSnapshot(); TakeCardBaselines(); UpdateClear();   // nieuwe standaardwaarden
                                           }), DispatcherPriority.Background); };
            }
            // Missing parts stay null; SyncButtons and the event wiring check for null before use.
            _add = GetTemplateChild("PART_Add") as Button;
            _remove = GetTemplateChild("PART_Remove") as Button;
            _excel = GetTemplateChild("PART_Excel") as Button;
            _sepAdd = GetTemplateChild("PART_SepAdd") as FrameworkElement;
            _sepRemove = GetTemplateChild("PART_SepRemove") as FrameworkElement;
            _output = GetTemplateChild("PART_Output") as FrameworkElement;
            if (_add != null) {
                _add.ToolTip = $"{ T.Or("lbladdtosearch", "Toevoegen aan zoekresultaat") }";
                _add.Click += (s, e) => Search(SearchMode.Add);
            }
            if (_remove != null) {
                _remove.ToolTip = $"{ T.Or("lblremovefromsearch", "Verwijderen uit zoekresultaat") }";
                _remove.Click += (s, e) => Search(SearchMode.Extract);
            }
            if (_excel != null) {
                _excel.ToolTip = $"{ T.Or("msgExcelList", "Excel") }";
                _excel.Click += (s, e) => ExportExcel();
            }
            // Brings the freshly found parts in line with the current property values, which may
            // have been set before the template was applied.
            SyncButtons();
        }

        /// <summary>Template-teksten zijn alleen standaard — een waarde of binding uit XAML
        /// wint.</summary>
        private void Default(DependencyProperty property, string text)
        {
            // SetCurrentValue keeps the default as a current value, so a later local value or
            // binding can still replace it.
            if (GetValue(property) == null && BindingOperations
                    .GetBindingExpressionBase(this, property) == null) {
                SetCurrentValue(property, text);
            }
        }

        private void SyncButtons()
        {
            // Example: HasRows true and ShowAddRemove false collapses Add, Remove and both
            // separators.
            Visibility v = HasRows && ShowAddRemove ? Visibility.Visible : Visibility.Collapsed;
            if (_add != null) {
                _add.Visibility = v;
            }
            if (_remove != null) {
                _remove.Visibility = v;
            }
            if (_sepAdd != null) {
                _sepAdd.Visibility = v;
            }
            if (_sepRemove != null) {
                _sepRemove.Visibility = v;
            }

            if (_excel != null) {
                _excel.Visibility = CanExcel && ShowExcel ? Visibility.Visible : Visibility.Collapsed;
            }
            if (_clear != null) {
                _clear.Visibility = CanClear ? Visibility.Visible : Visibility.Collapsed;
            }
            // Uitvoerblok helemaal weg als er geen Excel- of Printknop zichtbaar is.
            if (_output != null) {
                // This reads the Excel visibility that was just set above, so Excel has to be
                // updated before the output block. The block is visible when Excel is visible or
                // the PrintAction element is visible.
                _output.Visibility = _excel?.Visibility == Visibility.Visible
                    || PrintAction is UIElement pa && pa.Visibility == Visibility.Visible
                    ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void PrintActionChanged(UIElement? aOld, UIElement? aNew)
        {
            // The descriptor holds a reference to the handler on each element, so the old element
            // is unhooked before the new one is hooked.
            if (aOld != null) {
                VisibilityDescriptor.RemoveValueChanged(aOld, PrintVisibilityChanged);
            }
            if (aNew != null) {
                VisibilityDescriptor.AddValueChanged(aNew, PrintVisibilityChanged);
            }
            // Recomputes at once, because the new Print element's visibility can change whether
            // the output block is shown.
            SyncButtons();
        }
        private void PrintVisibilityChanged(object? sender, EventArgs e) => SyncButtons();
        /// <summary>
        /// One shared descriptor for UIElement.Visibility, used to watch the visibility of the
        /// Print element.
        /// </summary>
        private static readonly DependencyPropertyDescriptor VisibilityDescriptor =
            DependencyPropertyDescriptor.FromProperty(UIElement.VisibilityProperty, typeof(UIElement));

        /// <summary>
        /// Async void: callers continue before the search finishes, and any exception from
        /// SearchAsync is shown as a warning dialog instead of propagating.
        /// </summary>
        private async void Search(SearchMode aMode)
        {
            if (Vm == null || !CanSearch) {
                return;
            }
            try {
                await Vm.SearchAsync(aMode);
            } catch (Exception ex) {
                MessageDialog.Warn(Window.GetWindow(this), ex.Message);
            }
        }

        /// <summary>Rechtstreekse zoek-trigger, buiten de knoppen om.</summary>
        public void SearchNow() => Search(SearchMode.New);

        public void ExportExcel()
        {
            // Export needs both an attached grid and a view model.
            if (_grid == null || Vm == null) {
                return;
            }
            try {
                var app = Application.Current as App;
                // The suggested name is the last saved path, or the view model's ExportName the
                // first time; the application's client settings are passed when the current
                // application is an App.
                string? saved = ExcelExport.Save(Window.GetWindow(this), _grid,
                    _lastExcel ?? Vm.ExportName,
                    app?.ClientSettings,
                    Vm.ExportName, null, null);
                // A null result leaves the previous path as the suggestion for the next export.
                if (saved != null) {
                    _lastExcel = saved;
                }
            } catch (Exception ex) { MessageDialog.Warn(Window.GetWindow(this), ex.Message); }
        }

        /// <summary>The results may be a panel holding the grid beside its toolbar and filters.</summary>
        private static DataGrid? FirstGrid(DependencyObject? a) =>
            a == null ? null : LogicalTreeHelper.GetChildren(a).OfType<DependencyObject>().Select(c => c as DataGrid ?? FirstGrid(c)).FirstOrDefault(g => g != null);

        /// <summary>Koppelt het resultaatgrid uit <see cref="Results"/>: kolommen, waardefilter,
        /// telling, dubbelklik en contextmenu. Is er geen DataGrid (of al gekoppeld) → niets.</summary>
        private void AttachGrid()
        {
            // Results can be the grid itself or a container holding it; once a grid is attached,
            // later calls do nothing.
            if (_grid != null || !((Results as DataGrid ?? FirstGrid(Results as DependencyObject)) is DataGrid grid)) {
                return;
            }
            _grid = grid;
            // Columns are set up with the LayoutView value at the moment of attaching.
            SearchColumns.Attach(grid, LayoutView, (Application.Current as App)?.ConnectedUser, true);
            GridValueFilter.Attach(grid, null);
            // De telling volgt de selectie in het resultaat.
            grid.SelectionChanged += (s, e) => Vm?.UpdateCount(grid.SelectedItems);
            grid.MouseDoubleClick += (s, e) => {
                // A double click on link-styled text is ignored here, because that click is
                // already handled by the link itself.
                if (e.OriginalSource is TextBlock hit && hit.Style == TryFindResource("ExeGridLinkText")) {
                    return;   // dezelfde click triggert de link-handler ervoor
                }
                // Double clicks that do not land inside a row, such as on headers or the empty
                // area, open nothing.
                if (ItemsControl.ContainerFromElement(grid, e.OriginalSource as DependencyObject)
                        is DataGridRow row && row.Item != null) {
                    RowOpen?.Invoke(row.Item);
                }
            };
            // Rechtsmuisklik: de rij eronder wordt geselecteerd vóór het contextmenu opent;
            // buiten een rij geen menu.
            grid.ContextMenuOpening += (s, e) => {
                // Climbs from the clicked element until it reaches a row, a column header or the
                // grid itself.
                DependencyObject? node = e.OriginalSource as DependencyObject;
                while (node != null && !(node is DataGridRow) && !(node is DataGridColumnHeader) && !ReferenceEquals(node, grid)) {
                    node = node is Visual ? VisualTreeHelper.GetParent(node) : LogicalTreeHelper.GetParent(node);
                }
                // On headers and on empty space the menu is suppressed by handling the event.
                if (!(node is DataGridRow row)) {
                    e.Handled = true;     // lege ruimte onder de rijen — geen menu
                    return;
                }
                // Right-clicking an unselected row makes it the only selection, while a
                // right-click inside an existing multi-selection keeps it, so the menu acts on all
                // selected rows.
                if (!row.IsSelected) {
                    grid.SelectedItems.Clear();
                    row.IsSelected = true;
                }
            };
            // The self-assignment runs the setter, which calls AttachRowMenu now that _grid is
            // set.
            RowMenu = RowMenu;    // al toegewezen? Dan ook op het nieuwe grid hangen
            // Listeners are told about the grid only after columns, filters and handlers are all
            // in place.
            GridReady?.Invoke(grid);
        }
    }
}
