/*
 * Drives a bar point-of-sale screen on top of a BarViewModel. The constructor hands the view model
 * callbacks that open modal dialogs owned by this window. BuildPage redraws a grid of product
 * tiles for the selected group whenever the group, the edit mode or the page size changes. In
 * normal mode a tile click reaches the view model on mouse release; in edit mode the same mouse
 * handlers drag tiles to other cells and corner grips resize them, and BuildPage then redraws
 * everything. Around that sit member lookup with type-ahead names loaded off the UI thread, a tile
 * search that falls back to barcode lookup, digit shortcuts for the selected cart line, payment
 * buttons, and a card-terminal collect path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    public partial class BarView : UserControl
    {
        /// <summary>
        /// Used as the corner radius of slots, markers and the edit frame. It also equals the two
        /// 5-pixel host margins together, so subtracting it from a cell span makes the hover marker
        /// line up with the tile: 2 cells of 150 give a 290-wide marker.
        /// </summary>
        private const double Gap = 10;
        /// <summary>
        /// The pointer must move at least 4 device-independent pixels on one axis before a press in
        /// edit mode turns into a drag. Any smaller movement stays a click that only selects the
        /// tile.
        /// </summary>
        private const double DragStart = 4;

        private readonly BarViewModel _vm;
        private readonly ConnectedUser _user;
        /// <summary>
        /// The group currently laid out on the page. Only BuildPage assigns it. The cell arithmetic
        /// and the timer tick both read it, and both treat null as an empty one-by-one page.
        /// </summary>
        private BarGroupVm _shown;
        /// <summary>
        /// The tile that carries the edit overlay. It is set on every mouse release in edit mode,
        /// and cleared on a group change, an edit-mode toggle or a removal.
        /// </summary>
        private BarTileVm _editTile;
        /// <summary>
        /// The host grid that captured the mouse on a press in edit mode. It stays null whenever no
        /// press is in progress, and the move and release handlers check it first.
        /// </summary>
        private FrameworkElement _drag;
        /// <summary>
        /// _start is the press point in page coordinates, used for the drag threshold. _grab is the
        /// press point inside the host, so the ghost keeps the grabbed spot under the cursor.
        /// </summary>
        private Point _start;
        private Point _grab;
        private bool _dragging;
        /// <summary>
        /// Both the ghost and the hover marker exist only while a drag is under way. They live in
        /// dragOverlay, and EndDrag removes them.
        /// </summary>
        private Border _ghost;
        private Rectangle _hover;
        /// <summary>
        /// The grip that holds capture, and the tile's rectangle at the moment of the press as
        /// firstRow, firstColumn, lastRow, lastColumn, all 1-based and inclusive.
        /// </summary>
        private FrameworkElement _grip;
        private int[] _gripFrom;

        /// <summary>
        /// Raised after a reload, an initialise or a point switch, and relayed from the view
        /// model's own event, so the owner can refresh whatever lists the groups.
        /// </summary>
        public event Action GroupsChanged;

        public BarViewModel Vm { get { return _vm; } }

        /// <summary>Leden (nummer, naam) voor de automatische aanvulling van de invoer.</summary>
        private List<(int Id, string Name)> _memberNames;
        /// <summary>
        /// Set while a load of member names is running, so repeated keystrokes start no second
        /// query.
        /// </summary>
        private bool _memberNamesLoading;

        public BarView(ConnectedUser aUser, ClientSettings aSettings)
        {
            // This must come before the wiring below, which refers to named elements such as
            // pageScroll and txtMember.
            InitializeComponent();
            _user = aUser;
            // Each callback opens a dialog owned by Owner and returns its answer to the view
            // model. The lambdas read _vm lazily, so using it inside its own initializer is fine
            // once the dialogs actually open.
            _vm = new BarViewModel(aUser, aSettings)
            {
                RequestAmount = r => BarAmountWindow.Ask(Owner, r),
                ChooseSubItems = item => BarSubItemWindow.Show(Owner, _user, item, sub => _vm.AddItem(sub)),
                ChooseInfos = item => BarInfoWindow.Ask(Owner, item),
                ChooseDiscount = current => BarDiscountWindow.Ask(Owner, _user, current, _vm.Selected?.Name, _vm.Selected?.Gross ?? 0m,
                    _vm.Cart.Where(c => !c.IsCoupon).Sum(c => c.Gross), _vm.Cart.Any(c => c.HasDiscount)),
                ChooseCoupon = () => BarCouponWindow.Ask(Owner, _user),
                ChooseTenders = (rest, vouchers) => BarPayWindow.Ask(Owner, _user, _vm.Member, rest, vouchers, r => _vm.Received = r),
                CollectOnDevice = Collect,
                PaymentDone = (amount, member, pay, total, received, change) => BarPaymentDoneWindow.Show(Owner, amount, member, pay, total, received, change),
                SearchMember = () => BarMemberPickWindow.Ask(Owner, _user),
                OpenMember = (id, credit) =>
                {
                    // A credit request opens the member window on its "credit" tab when that link
                    // exists. Otherwise it falls back to the plain member window, and when both
                    // links are null nothing opens.
                    if (credit && ShellLinks.OpenMemberWindowOnTab is not null)
                    {
                        ShellLinks.OpenMemberWindowOnTab(id, "credit");
                        return;
                    }
                    ShellLinks.OpenMemberWindow?.Invoke(id, null);
                },
                Ask = text => MessageDialog.Ask(Owner, text, null),
                Warn = text => MessageDialog.Warn(Owner, text, null),
                Inform = text => ShellLinks.Inform?.Invoke(text)
            };
            // From here on the view model drives the visuals: property changes redraw the page or
            // the pay row, a page-size change rebuilds the grid, and any change to the pay methods
            // rebuilds the buttons.
            _vm.PropertyChanged += Vm_PropertyChanged;
            _vm.PageSizeChanged += BuildPage;
            _vm.GroupsChanged += () => GroupsChanged?.Invoke();
            _vm.PayMethods.CollectionChanged += (s, e) => BuildPayButtons();
            DataContext = _vm;
            // The tile grid is refitted whenever the scroll viewer's size changes, because the
            // page size depends on the viewport.
            pageScroll.SizeChanged += (s, e) => FitPage();
            // The hint under the member box shows only while the box is empty.
            txtMember.TextChanged += (s, e) => lblMemberHint.Visibility = txtMember.Text.Length == 0 ? Visibility.Visible : Visibility.Collapsed;
            _timers.Tick += Timers_Tick;
            // The per-second timer runs only while the control is loaded, so ticks never reach a
            // detached view. Focus starts in the member box.
            Loaded += (s, e) =>
            {
                _timers.Start();
                txtMember.Focus();
            };
            Unloaded += (s, e) => _timers.Stop();
        }

        /// <summary>Venster waarboven de dialogen openen.</summary>
        private Window Owner => Window.GetWindow(this) ?? System.Windows.Application.Current?.MainWindow;

        /// <summary>Herlaadt kiosk, betaalmethodes en de totalenkaart; bij <paramref name="aStock"/> ook de voorraad (duurder).</summary>
        public void Reload(bool aStock = false)
        {
            // An open layout edit is abandoned the same way the cancel button does it, because the
            // layout is about to be reloaded.
            if (_vm.EditMode)
                _vm.ExitEditMode(false);
            if (aStock)
            {
                // Meerdere kassa's verkopen ieder op hun eigen kassapunt; een gemeenschappelijke voorraad
                // haalt alleen op moment van inloggen vers op, daartussendoor even ophalen.
                try { _user.PosItems?.RefreshMultiClubStock(); }
                catch (Exception exc) { DebugLog.Warn("bar: multiclub-voorraad: " + exc.Message, "Bar"); }
            }
            // The point list is rebuilt from the user. If that fails, the failure is logged and
            // the list may stay partly filled.
            _vm.PosPoints.Clear();
            try
            {
                foreach (PosPoint pos in _user.PosPoints)
                    _vm.PosPoints.Add(pos);
            }
            catch (Exception exc) { DebugLog.Warn("bar: kassapunten: " + exc.Message, "Bar"); }

            // The point is chosen in this order: the current point's id or 1, then the client
            // setting overrides it when present, then id 1, then the first point. For example, a
            // setting of 3 with only points 1 and 2 available selects point 1.
            int pointId = _vm.Point?.Id ?? 1;
            try { pointId = (System.Windows.Application.Current as App)?.ClientSettings?.PosPointId ?? pointId; } catch { }
            var point = _vm.PosPoints.FirstOrDefault(p => p.Id == pointId)
                     ?? _vm.PosPoints.FirstOrDefault(p => p.Id == 1)
                     ?? _vm.PosPoints.FirstOrDefault();
            // With no points at all, only the layout is loaded.
            if (point is not null)
                _vm.ChoosePosPoint(point);
            else
                _vm.LoadLayout();

            _vm.LoadPayMethods();
            _vm.RefreshAccess();
            // The cached member names are dropped, so the next suggestion loads a fresh list.
            ForgetMemberNames();
            BuildPage();
            GroupsChanged?.Invoke();
        }

        /// <summary>Leest de betaalmethodes opnieuw in (voor bv. de terugkeer uit de betaalmethodes-beheer-tab).</summary>
        public void ReloadPayMethods()
        {
            _vm.LoadPayMethods();
            _vm.RefreshAccess();
        }

        /// <summary>All members, loaded once off the UI thread.</summary>
        private async void LoadMemberNames()
        {
            // A load already in flight is left alone; UpdateMemberSuggestions will be called again
            // when it finishes.
            if (_memberNamesLoading)
                return;
            _memberNamesLoading = true;
            // Club id 0 is used when there is no current club.
            int club = _user.CurrentClub?.Id ?? 0;
            try
            {
                // The query runs on a worker thread. The await resumes on the UI thread, so the
                // field and the popup are touched only there. Rows without a name, or with a blank
                // one, are skipped, and names are trimmed.
                _memberNames = await Task.Run(() => new CheckInDesk(_user).MemberQuickPick(club).Rows
                    .Cast<Drabezo.TorveNo.DataLayer.DLGeneral.STMEMBERQUICKPICKRow>()
                    .Where(r => !r.IsfullnameNull() && r.fullname.Trim().Length > 0)
                    .Select(r => (r.member_id, r.fullname.Trim())).ToList());
                // Vulde de gebruiker in de tussentijd al een woord: de aanvulling alsnog tonen.
                if (IsLoaded && txtMember.IsKeyboardFocusWithin)
                    UpdateMemberSuggestions();
            }
            catch (Exception exc)
            {
                DebugLog.Warn("bar: ledennamen: " + exc.Message, "Bar");
            }
            finally
            {
                // This is reset even after a failure. _memberNames then stays null, so the next
                // keystroke retries the load.
                _memberNamesLoading = false;
            }
        }

        /// <summary>Laadt de namenlijst bij de volgende aanvulling opnieuw in (lid toegevoegd/verwijderd).</summary>
        private void ForgetMemberNames() => _memberNames = null;

        /// <summary>
        /// Every edit of the member box re-runs the suggestion search.
        /// </summary>
        private void Member_TextChanged(object sender, TextChangedEventArgs e) => UpdateMemberSuggestions();

        /// <summary>Toont voor de getypte tekst de leden wier naam die tekst bevat &#x2014; de aanvulling bij het typen.</summary>
        private void UpdateMemberSuggestions()
        {
            // At least two characters are needed, and all-digit input is left to number or barcode
            // lookup. So "12" closes the popup while "Jo" is searched.
            string text = txtMember.Text.Trim();
            if (text.Length < 2 || text.All(char.IsDigit))
            {
                memberSuggestPopup.IsOpen = false; // vanaf de eerste letter, niet bij losse cijfers
                return;
            }
            // The first qualifying keystroke only starts the load. When the load completes, it
            // calls back here to open the popup.
            if (_memberNames is null)
            {
                // Eerste aanvulling: namenlijst inladen, de invoer zelf is meteen al bruikbaar.
                LoadMemberNames();
                memberSuggestPopup.IsOpen = false;
                return;
            }
            // The culture compare with IgnoreNonSpace lets a typed "e" match an accented "é" as
            // well, and IgnoreCase removes case differences.
            var compare = CultureInfo.CurrentCulture.CompareInfo;
            // Overal in de naam; namen die met de tekst beginnen komen eerst.
            var matches = _memberNames
                .Select(n => (n.Id, n.Name, Index: compare.IndexOf(n.Name, text, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace)))
                .Where(n => n.Index >= 0)
                .OrderBy(n => n.Index == 0 ? 0 : 1).ThenBy(n => n.Name, StringComparer.CurrentCultureIgnoreCase)
                .Take(15)
                .Select(n => new RecordSuggestion { Key = n.Id, Text = n.Name, Detail = "#" + n.Id })
                .ToList();
            if (matches.Count == 0)
            {
                memberSuggestPopup.IsOpen = false;
                return;
            }
            // The first row is preselected, so Enter picks it straight away.
            memberSuggestList.ItemsSource = matches;
            memberSuggestList.SelectedIndex = 0;
            memberSuggestPopup.IsOpen = true;
        }

        /// <summary>Pijltjes kiezen uit de aanvullijst; Enter kiest de gemarkeerde naam (anders gaat de Enter gewoon door naar het lid).</summary>
        private void Member_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Keys are only intercepted while the popup is open. Otherwise Enter falls through to
            // Member_KeyDown and the typed text is looked up.
            if (!memberSuggestPopup.IsOpen)
                return;
            int count = memberSuggestList.Items.Count;
            switch (e.Key)
            {
                case Key.Down:
                    // The selection is clamped at both ends. The popup only opens with at least
                    // one match, so count - 1 is never negative here.
                    memberSuggestList.SelectedIndex = Math.Min(count - 1, memberSuggestList.SelectedIndex + 1);
                    break;
                case Key.Up:
                    memberSuggestList.SelectedIndex = Math.Max(0, memberSuggestList.SelectedIndex - 1);
                    break;
                case Key.Escape:
                    memberSuggestPopup.IsOpen = false;
                    break;
                // Enter is swallowed only when a suggestion is actually picked. Otherwise the
                // popup closes and Enter continues to the lookup handler. Either way this returns
                // before the scroll-and-handle tail below.
                case Key.Return:
                    if (memberSuggestList.SelectedItem is RecordSuggestion pick)
                    {
                        PickMemberSuggestion(pick);
                        e.Handled = true;
                    }
                    else
                        memberSuggestPopup.IsOpen = false;
                    return;
                default:
                    return;
            }
            // Arrow keys and Escape end here: the selection is scrolled into view and the key is
            // marked handled, so the caret in the box does not move.
            if (memberSuggestList.SelectedItem is not null)
                memberSuggestList.ScrollIntoView(memberSuggestList.SelectedItem);
            e.Handled = true;
        }

        private void MemberSuggest_Click(object sender, MouseButtonEventArgs e)
        {
            // Klik op een item van de aanvullijst: dat lid kiezen.
            if ((e.OriginalSource as FrameworkElement)?.DataContext is RecordSuggestion suggestion)
                PickMemberSuggestion(suggestion);
        }

        /// <summary>Kiest het aangevulde lid en zet de focus terug op de invoer.</summary>
        private void PickMemberSuggestion(RecordSuggestion suggestion)
        {
            // Clearing the box raises TextChanged with empty text, which would close the popup
            // anyway; closing first keeps it shut in the meantime.
            memberSuggestPopup.IsOpen = false;
            txtMember.Clear();
            // Only a positive integer key selects a member; anything else just clears the box and
            // refocuses it.
            if (suggestion?.Key is int id && id > 0)
                _vm.SetMemberId(id);
            txtMember.Focus();
        }

        /// <summary>Vult de kassa bij het laden van de pagina.</summary>
        public void Initialise(bool aRefreshStock = true)
        {
            // The page and the pay row are built explicitly here, rather than waiting for
            // property-change notifications.
            _vm.Initialise(aRefreshStock);
            BuildPage();
            BuildPayButtons();
            GroupsChanged?.Invoke();
        }

        /// <summary>Toont de tab van de gegeven bargroep.</summary>
        public void ShowGroup(int aGroupId) => _vm.SelectGroup(aGroupId);

        #region Vm events
        private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // The overlay tile belongs to the old group, so it is dropped before the new group
                // is drawn.
                case nameof(BarViewModel.SelectedGroup):
                    _editTile = null;
                    BuildPage();
                    break;
                // Any change of the member shown by the view model empties the input box.
                case nameof(BarViewModel.MemberIdText):
                    txtMember.Text = string.Empty;
                    break;
                // Toggling edit mode clears the search, because search results hide the page. The
                // rebuild adds or removes the empty drop cells and the overlay.
                case nameof(BarViewModel.EditMode):
                    _editTile = null;
                    ClearSearch();
                    BuildPage();
                    break;
                // These three flags decide which pay buttons exist and whether they are enabled.
                case nameof(BarViewModel.CanSell):
                case nameof(BarViewModel.ShowCredit):
                case nameof(BarViewModel.HasMorePay):
                    BuildPayButtons();
                    break;
            }
        }
        #endregion

        #region Page building
        /// <summary>Ververst elke seconde de timertegels van de getoonde tab.</summary>
        private readonly DispatcherTimer _timers = new DispatcherTimer { Interval = System.TimeSpan.FromSeconds(1) };

        /// <summary>
        /// Only the timer tiles of the group on screen are refreshed. With no group shown, the
        /// enumeration is empty.
        /// </summary>
        private void Timers_Tick(object sender, EventArgs e)
        {
            foreach (var tile in _shown?.Tiles.Where(x => x.IsTimer) ?? Enumerable.Empty<BarTileVm>())
                tile.RefreshTimer();
        }

        /// <summary>Maakt de mand van de geselecteerde tab (plus de vaste blokken) zichtbaar.</summary>
        private void BuildPage()
        {
            // A drag in progress is ended first, because its host and overlay children are about
            // to be removed.
            EndDrag();
            page.Children.Clear();
            page.RowDefinitions.Clear();
            page.ColumnDefinitions.Clear();
            _shown = _vm.SelectedGroup;
            // The "no layout" label stays hidden while search results are visible, since those
            // cover the page.
            lblNoLayout.Visibility = _shown is null && searchScroll.Visibility != Visibility.Visible ? Visibility.Visible : Visibility.Collapsed;
            if (_shown is null)
                return; // nog geen lay-out: de pagina reserveert zelfs geen cellen, de lege pagina legt het zonder meer uit
            // Rows and columns use default star sizing, so each gets an equal share of the page
            // size that FitPage sets.
            for (int r = 0; r < _shown.Rows; r++)
                page.RowDefinitions.Add(new RowDefinition());
            for (int c = 0; c < _shown.Columns; c++)
                page.ColumnDefinitions.Add(new ColumnDefinition());
            // Elke cel minimaal 130x130; past de pagina niet in het venster, dan scrolt ze.
            page.MinWidth = _shown.Columns * 130;
            page.MinHeight = _shown.Rows * 130;
            // This runs after the minimum sizes are set, because FitPage compares the viewport
            // against them.
            FitPage();

            // Cells are 1-based in the view model and 0-based in the Grid, hence r - 1 and c - 1.
            // Empty cells are added before the tiles, so tiles draw above them.
            if (_vm.EditMode) // lege cellen oplichten, anders kan je niet zien waar je een items kan plaatsen
                for (int r = 1; r <= _shown.Rows; r++)
                    for (int c = 1; c <= _shown.Columns; c++)
                        if (_vm.TileAt(_shown, r, c) is null)
                        {
                            var slot = EmptyCell();
                            Grid.SetRow(slot, r - 1);
                            Grid.SetColumn(slot, c - 1);
                            page.Children.Add(slot);
                        }

            foreach (var tile in _shown.Tiles)
            {
                // Each tile is wrapped in a host Grid. The transparent background makes the whole
                // host hit-testable, and the Tag carries the tile for the mouse handlers and
                // FindHost. The 5-pixel margin produces the gap between tiles.
                var content = new ContentControl { Content = tile, ContentTemplate = (DataTemplate)FindResource("TileTemplate") };
                var host = new Grid { Margin = new Thickness(5), Tag = tile, Background = Brushes.Transparent };
                host.Children.Add(content);
                if (_vm.EditMode)
                {
                    host.Cursor = Cursors.SizeAll; // slepen verplaatst het onderdeel, het doelwit wordt gemarkeerd
                    // Only the selected tile gets the overlay. ZIndex 5 lifts it above its
                    // neighbours, so the overlay that reaches past the host edge is not covered.
                    if (ReferenceEquals(tile, _editTile))
                    {
                        host.Children.Add(EditOverlay(host, tile));
                        Panel.SetZIndex(host, 5);
                    }
                }
                else
                    host.Cursor = Cursors.Hand;
                Place(host, tile);
                host.MouseLeftButtonDown += Tile_MouseDown;
                host.MouseMove += Tile_MouseMove;
                host.MouseLeftButtonUp += Tile_MouseUp;
                // If capture is lost during a press, the drag state is reset. EndDrag nulls _drag
                // before it releases capture itself, so that release does not re-enter here.
                host.LostMouseCapture += (s, _) => { if (ReferenceEquals(_drag, s)) EndDrag(); };
                page.Children.Add(host);
            }
        }

        /// <summary>Schaalt de pagina naar de beschikbare ruimte; is die kleiner dan de minimummaat, dan scrolt de pagina. Opnieuw berekend bij elke grootteverandering.</summary>
        private void FitPage()
        {
            // Before the first layout the width is 0, so this returns; the SizeChanged wiring
            // calls it again later.
            if (pageScroll.ActualWidth <= 0) return;
            // 12 pixels are kept free and the result is floored to whole pixels. For example, a
            // viewport of 812 by 600 with 4 columns and 5 rows gives width 800 against a minimum
            // of 520 (no horizontal bar) and height 588 against 650 (vertical bar).
            double width = Math.Floor(pageScroll.ActualWidth - 12);
            double height = Math.Floor(pageScroll.ActualHeight - 12);
            bool vScroll = page.MinHeight > height;
            bool hScroll = page.MinWidth > width;
            // De scrollbars komen uit de eigen ruimte, zodat de laatste rij nooit pas zichtbaar wordt bij de eerste wielbeweging.
            if (vScroll) width -= SystemParameters.VerticalScrollBarWidth;
            if (hScroll) height -= SystemParameters.HorizontalScrollBarHeight;
            // The page never shrinks below its minimum. A bar set to Disabled instead of Auto
            // makes the viewer hand the page exactly the viewport size on that axis.
            page.Width = Math.Max(page.MinWidth, width);
            page.Height = Math.Max(page.MinHeight, height);
            pageScroll.VerticalScrollBarVisibility = vScroll ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled;
            pageScroll.HorizontalScrollBarVisibility = hScroll ? ScrollBarVisibility.Auto : ScrollBarVisibility.Disabled;
        }

        private void Place(FrameworkElement aHost, BarTileVm tile)
        {
            // Out-of-range positions are clamped into the grid and spans are trimmed to fit. With
            // 4 columns, a tile at Column 3 with ColumnSpan 5 gets column index 2 and span min(4 -
            // 2, 5) = 2.
            int rows = Math.Max(1, _shown?.Rows ?? 1), columns = Math.Max(1, _shown?.Columns ?? 1);
            int row = Math.Min(rows, Math.Max(1, tile.Row)) - 1;
            int column = Math.Min(columns, Math.Max(1, tile.Column)) - 1;
            Grid.SetRow(aHost, row);
            Grid.SetColumn(aHost, column);
            Grid.SetRowSpan(aHost, Math.Max(1, Math.Min(rows - row, tile.RowSpan)));
            Grid.SetColumnSpan(aHost, Math.Max(1, Math.Min(columns - column, tile.ColumnSpan)));
        }

        /// <summary>Lege cel (bewerkfunctie) waarop je een onderdeel kan neerzetten.</summary>
        private FrameworkElement EmptyCell()
        {
            // The cell is not hit-testable, so it never takes mouse input. Drop targets are
            // computed from coordinates by CellAt.
            var cell = new Grid { Margin = new Thickness(5), IsHitTestVisible = false };
            var slot = new Rectangle
            {
                RadiusX = Gap,
                RadiusY = Gap,
                Opacity = 0.55,
                StrokeThickness = 1.5,
                StrokeDashArray = new DoubleCollection { 4, 3 }
            };
            slot.SetResourceReference(Shape.FillProperty, "Surface2");
            slot.SetResourceReference(Shape.StrokeProperty, "BorderStrong");
            cell.Children.Add(slot);
            var label = new StackPanel { HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            var icon = new PackIconLucide { Kind = PackIconLucideKind.Plus, Width = 24, Height = 24, HorizontalAlignment = HorizontalAlignment.Center };
            icon.SetResourceReference(Control.ForegroundProperty, "Text3");
            label.Children.Add(icon);
            var text = new TextBlock { Text = T.Or("lblDropHere", "Sleep hierheen"), FontSize = 11, FontWeight = FontWeights.SemiBold, Margin = new Thickness(0, 6, 0, 0), HorizontalAlignment = HorizontalAlignment.Center };
            text.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            label.Children.Add(text);
            cell.Children.Add(label);
            return cell;
        }

        /// <summary>Overlay op het aangeklikte onderdeel in bewerkfunctie: kader, verplaatshandvat, verwijderknop en de hoekgrepen om te vergroten.</summary>
        private FrameworkElement EditOverlay(FrameworkElement aHost, BarTileVm tile)
        {
            // The negative margin lets the overlay reach 9 pixels past the host, so the corner
            // grips straddle the tile corners. The frame's margin of 9 brings its border back onto
            // the host edge.
            var overlay = new Grid { Margin = new Thickness(-9) };
            var frame = new Border { Margin = new Thickness(9), CornerRadius = new CornerRadius(Gap), BorderThickness = new Thickness(2), IsHitTestVisible = false };
            frame.SetResourceReference(Border.BorderBrushProperty, "Accent");
            overlay.Children.Add(frame);
            // The move handle is decoration only. Dragging runs through the host's own mouse
            // handlers.
            var handle = new Border { Width = 26, Height = 26, CornerRadius = new CornerRadius(7), HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(15), IsHitTestVisible = false };
            handle.SetResourceReference(Border.BackgroundProperty, "Surface2");
            var handleIcon = new PackIconLucide { Kind = PackIconLucideKind.Move, Width = 16, Height = 16, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            handleIcon.SetResourceReference(Control.ForegroundProperty, "Text2");
            handle.Child = handleIcon;
            overlay.Children.Add(handle);
            var remove = new Border { Width = 30, Height = 30, CornerRadius = new CornerRadius(8), HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(14), Cursor = Cursors.Hand, ToolTip = T.Or("btndelete", "Verwijderen") };
            remove.SetResourceReference(Border.BackgroundProperty, "BgElev");
            remove.SetResourceReference(Border.BorderBrushProperty, "Border");
            remove.BorderThickness = new Thickness(1);
            remove.MouseEnter += (s, _) => remove.SetResourceReference(Border.BackgroundProperty, "BadSoft");
            remove.MouseLeave += (s, _) => remove.SetResourceReference(Border.BackgroundProperty, "BgElev");
            var removeIcon = new PackIconLucide { Kind = PackIconLucideKind.Trash2, Width = 16, Height = 16, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center, IsHitTestVisible = false };
            removeIcon.SetResourceReference(Control.ForegroundProperty, "Bad");
            remove.Child = removeIcon;
            // The press is marked handled, so the host's mouse-down does not start a drag capture.
            // The page is then redrawn without the tile.
            remove.MouseLeftButtonDown += (s, e) => { e.Handled = true; _vm.RemoveTile(tile); _editTile = null; BuildPage(); };
            overlay.Children.Add(remove);

            // A corner's first letter picks the vertical side and its second letter the horizontal
            // side. Grip_MouseMove switches on the same tag.
            foreach (string corner in new[] { "NW", "NE", "SW", "SE" })
            {
                var grip = new Rectangle
                {
                    Width = 14,
                    Height = 14,
                    RadiusX = 3,
                    RadiusY = 3,
                    Tag = corner,
                    Margin = new Thickness(2),
                    HorizontalAlignment = corner[1] == 'W' ? HorizontalAlignment.Left : HorizontalAlignment.Right,
                    VerticalAlignment = corner[0] == 'N' ? VerticalAlignment.Top : VerticalAlignment.Bottom,
                    Cursor = corner == "NW" || corner == "SE" ? Cursors.SizeNWSE : Cursors.SizeNESW
                };
                grip.SetResourceReference(Shape.FillProperty, "Accent");
                // The host and the tile reach the grip through this closure. Move and release work
                // from the shared _grip and _gripFrom fields instead.
                grip.MouseLeftButtonDown += (s, e) => Grip_MouseDown((FrameworkElement)s, aHost, tile, e);
                grip.MouseMove += Grip_MouseMove;
                grip.MouseLeftButtonUp += Grip_MouseUp;
                overlay.Children.Add(grip);
            }
            return overlay;
        }
        #endregion

        #region Edit layout (drag-drop on the mouse)
        /// <summary>Breedte/hoogte van één cel van de pagina.</summary>
        private double CellW => page.ActualWidth / Math.Max(1, _shown?.Columns ?? 1);
        private double CellH => page.ActualHeight / Math.Max(1, _shown?.Rows ?? 1);

        /// <summary>Rij/kolom (<see cref="BarTileVm.Row"/>/<see cref="BarTileVm.Column"/>, vanaf 1) onder een punt in de pagina.</summary>
        private void CellAt(Point aPoint, out int aRow, out int aColumn)
        {
            // The result is clamped to the grid, so a captured pointer dragged outside the page
            // maps to the nearest edge cell. With CellW 150, X = 320 gives floor(2.13) + 1 =
            // column 3.
            aColumn = Math.Max(1, Math.Min(_shown?.Columns ?? 1, (int)Math.Floor(aPoint.X / CellW) + 1));
            aRow = Math.Max(1, Math.Min(_shown?.Rows ?? 1, (int)Math.Floor(aPoint.Y / CellH) + 1));
        }

        private void Tile_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!_vm.EditMode)
                return; // het doorklikken gebeurt pas bij het loslaten (sleep en klik blijven gescheiden)
            _drag = (FrameworkElement)sender;
            _start = e.GetPosition(page);
            _grab = e.GetPosition(_drag);
            _dragging = false;
            // Capturing keeps move and release events coming to this host even after the pointer
            // leaves it. Handled stops the press from bubbling further.
            _drag.CaptureMouse();
            e.Handled = true;
        }

        private void Tile_MouseMove(object sender, MouseEventArgs e)
        {
            // Only the host that captured the press reacts to movement.
            if (!_vm.EditMode || _drag is null || _drag != sender)
                return;
            var here = e.GetPosition(page);
            if (!_dragging)
            {
                // A drag starts only once the pointer has moved at least DragStart pixels on one
                // axis.
                if (Math.Abs(here.X - _start.X) < DragStart && Math.Abs(here.Y - _start.Y) < DragStart)
                    return; // een klik, geen sleep: de loslating selecteert het onderdeel
                _dragging = true;
                // Children[0] is the ContentControl with the tile template; the overlay, if
                // present, is added after it.
                var visual = ((Grid)_drag).Children[0];
                // Spook: een kopie van het onderdeel zoals hij op dit moment eruitziet (1:1, los van de lay-out).
                _ghost = new Border
                {
                    Width = _drag.ActualWidth,
                    Height = _drag.ActualHeight,
                    Opacity = .85,
                    Background = new VisualBrush(visual) { Stretch = Stretch.None, AlignmentX = AlignmentX.Left, AlignmentY = AlignmentY.Top }
                };
                _hover = new Rectangle { StrokeThickness = 2, StrokeDashArray = new DoubleCollection { 4, 3 }, RadiusX = Gap, RadiusY = Gap, Visibility = Visibility.Collapsed };
                _hover.SetResourceReference(Shape.StrokeProperty, "Accent");
                // The marker is added before the ghost, so the ghost draws on top.
                dragOverlay.Children.Add(_hover);
                dragOverlay.Children.Add(_ghost);
                _drag.Opacity = .3; // het bronvak staat nog op zijn plaats, als holle schil
            }
            // Het spook volgt de muis, vastgehouden op het punt waar het vak werd vastgepakt.
            Canvas.SetLeft(_ghost, here.X - _grab.X);
            Canvas.SetTop(_ghost, here.Y - _grab.Y);
            // The marker uses the target tile's own Row, Column and spans, not just the cell under
            // the pointer, so a multi-cell tile is outlined whole.
            var dragged = (BarTileVm)_drag.Tag;
            CellAt(here, out int row, out int column);
            var target = _vm.TileAt(_shown, row, column);
            // Hovering over the dragged tile itself shows no target.
            if (ReferenceEquals(target, dragged))
            {
                _hover.Visibility = Visibility.Collapsed;
                return;
            }
            // Markeert het hele doelwit (ook over meerdere cellen); een lege cel wordt als 1x1 gemarkeerd.
            int tileRow = target?.Row ?? row, tileColumn = target?.Column ?? column;
            int tileRows = target?.RowSpan ?? 1, tileColumns = target?.ColumnSpan ?? 1;
            // The 5-pixel offset and the Gap subtraction mirror the host margins. Target column 2
            // with span 2 and CellW 150 gives left 155 and width 290.
            Canvas.SetLeft(_hover, (tileColumn - 1) * CellW + 5);
            Canvas.SetTop(_hover, (tileRow - 1) * CellH + 5);
            _hover.Width = Math.Max(0, tileColumns * CellW - Gap);
            _hover.Height = Math.Max(0, tileRows * CellH - Gap);
            _hover.Visibility = Visibility.Visible;
        }

        private void Tile_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var tile = (BarTileVm)((FrameworkElement)sender).Tag;
            if (!_vm.EditMode)
            {
                // Outside edit mode, a click sells or opens the tile on release.
                _vm.TileClicked(tile);
                return;
            }
            // In edit mode, a release without a recorded press is ignored.
            if (_drag is null)
                return;

            // The drag flag is read before EndDrag resets it.
            bool dragging = _dragging;
            var here = e.GetPosition(page);
            EndDrag();
            e.Handled = true;
            // Both a plain click and a drag leave the released tile selected with its overlay.
            _editTile = tile; // aangeklikt onderdeel krijgt overlay (verwijderen + vergroten)
            if (dragging)
            {
                CellAt(here, out int row, out int column);
                // The drop cell is the one under the pointer, not under the ghost's corner.
                // MoveTile decides what an occupied target means.
                _vm.MoveTile(tile, row, column);
            }
            // The page is always rebuilt, because the overlay and possibly the tile positions
            // changed.
            BuildPage();
        }

        private void EndDrag()
        {
            if (_drag is not null)
            {
                // _drag is cleared before capture is released, so the LostMouseCapture handler
                // finds no active drag.
                var drag = _drag;
                _drag = null;
                drag.Opacity = 1;
                if (drag.IsMouseCaptured)
                    drag.ReleaseMouseCapture();
            }
            _dragging = false;
            // The overlay is emptied even when the press never became a drag.
            dragOverlay.Children.Clear();
            _ghost = null;
            _hover = null;
        }

        /// <summary>Greep in een hoek van het geselecteerde onderdeel: slepen vergroot/verkleint het in die richting (rijen en kolommen).</summary>
        private void Grip_MouseDown(FrameworkElement aGrip, FrameworkElement aHost, BarTileVm tile, MouseButtonEventArgs e)
        {
            if (!_vm.EditMode)
                return;
            // Bij het verslepen van een hoek wordt de overliggende hoek het anker: de sleepbeweging snapt op de cel onder de muis.
            _grip = aGrip;
            // For example, a tile at Row 2, Column 3 with RowSpan 2 and ColumnSpan 1 stores [2, 3,
            // 3, 3].
            _gripFrom = new[] { tile.Row, tile.Column, tile.Row + tile.RowSpan - 1, tile.Column + tile.ColumnSpan - 1 };
            // ZIndex 10 keeps the growing tile above neighbours it now overlaps.
            Panel.SetZIndex(aHost, 10); // boven de aangrenzende onderdelen tijdens het vergroten
            aGrip.CaptureMouse();
            e.Handled = true;
        }

        private void Grip_MouseMove(object sender, MouseEventArgs e)
        {
            // Only the grip that holds capture resizes.
            if (_grip is null || !ReferenceEquals(_grip, sender))
                return;
            // The grip sits inside the overlay inside the host, so the walk up the visual tree
            // finds the tile's host.
            var host = FindHost(_grip);
            if (host is null)
                return;
            var tile = (BarTileVm)host.Tag;
            CellAt(e.GetPosition(page), out int row, out int column);
            int fromRow = _gripFrom[0], fromColumn = _gripFrom[1], toRow = _gripFrom[2], toColumn = _gripFrom[3];
            int newRow, newColumn, newRows, newColumns;
            // The corner opposite the grip stays fixed, and the pointer can't cross it: the span
            // bottoms out at one cell. For SE from [2, 3, 3, 3] with the pointer at row 4, column
            // 5, the result is Row 2, Column 3, 3 rows, 3 columns. A pointer at row 1 instead
            // gives Max(1, 2) = 2, so 1 row.
            switch ((string)_grip.Tag)
            {
                case "NW":
                    newRow = Math.Min(row, toRow);
                    newColumn = Math.Min(column, toColumn);
                    newRows = toRow - newRow + 1;
                    newColumns = toColumn - newColumn + 1;
                    break;
                case "NE":
                    newRow = Math.Min(row, toRow);
                    newRows = toRow - newRow + 1;
                    newColumn = fromColumn;
                    newColumns = Math.Max(column, fromColumn) - fromColumn + 1;
                    break;
                case "SW":
                    newRow = fromRow;
                    newRows = Math.Max(row, fromRow) - fromRow + 1;
                    newColumn = Math.Min(column, toColumn);
                    newColumns = toColumn - newColumn + 1;
                    break;
                default: // SE
                    newRow = fromRow;
                    newColumn = fromColumn;
                    newRows = Math.Max(row, fromRow) - fromRow + 1;
                    newColumns = Math.Max(column, fromColumn) - fromColumn + 1;
                    break;
            }

            // When the resize is accepted, only this host is re-placed. A full rebuild would
            // remove the captured grip mid-drag.
            if (_vm.TryResize(tile, newRow, newColumn, newRows, newColumns))
                Place(host, tile);
        }

        private void Grip_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_grip is null)
                return;
            // Capture is released and the overlay is recreated by the rebuild, which also resets
            // the raised ZIndex.
            var grip = _grip;
            _grip = null;
            grip.ReleaseMouseCapture();
            e.Handled = true;
            BuildPage();
        }

        /// <summary>Zoekt boven een element de houder van het onderdeel die rechtstreeks op de pagina staat.</summary>
        private FrameworkElement FindHost(DependencyObject aStart)
        {
            var current = aStart;
            // The walk stops at the first element that carries a tile in its Tag and sits directly
            // on the page. Grips carry a string Tag, so they are passed over. The result is null
            // if the walk leaves the tree.
            while (current is not null && !(current is FrameworkElement element && element.Tag is BarTileVm && VisualTreeHelper.GetParent(element) == page))
                current = VisualTreeHelper.GetParent(current);
            return current as FrameworkElement;
        }
        #endregion

        #region Toolbar/search/member handlers
        /// <summary>
        /// The arguments are row and column deltas. The grid is rebuilt through the PageSizeChanged
        /// event.
        /// </summary>
        private void ColumnsDown_Click(object sender, RoutedEventArgs e) => _vm.ChangePageSize(0, -1);
        private void ColumnsUp_Click(object sender, RoutedEventArgs e) => _vm.ChangePageSize(0, 1);
        private void RowsDown_Click(object sender, RoutedEventArgs e) => _vm.ChangePageSize(-1, 0);
        private void RowsUp_Click(object sender, RoutedEventArgs e) => _vm.ChangePageSize(1, 0);
        #endregion

        #region Zoeken tegels
        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Emptying the search restores the page. The "no layout" label returns only when no
            // group is shown.
            var text = txtSearch.Text.Trim();
            if (text.Length == 0)
            {
                searchScroll.Visibility = Visibility.Collapsed;
                lblNoResults.Visibility = Visibility.Collapsed;
                pageScroll.Visibility = Visibility.Visible;
                lblNoLayout.Visibility = _shown is null ? Visibility.Visible : Visibility.Collapsed;
                searchResults.ItemsSource = null;
                return;
            }
            // Results replace the page. An empty list shows the no-results label instead.
            var list = _vm.SearchTiles(text);
            searchResults.ItemsSource = list;
            pageScroll.Visibility = Visibility.Collapsed;
            lblNoLayout.Visibility = Visibility.Collapsed;
            searchScroll.Visibility = list.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            lblNoResults.Visibility = list.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Search_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                ClearSearch();
                e.Handled = true;
                return;
            }
            if (e.Key != Key.Return)
                return;
            e.Handled = true;
            // Enter acts on a single result by clicking it. With no results, the raw untrimmed
            // text is looked up as a member number or barcode. Several results only swallow the
            // key.
            var results = searchResults.ItemsSource as List<BarTileVm>;
            if (results is not null && results.Count == 1)
            {
                _vm.TileClicked(results[0]);
                ClearSearch();
            }
            else if (results is null || results.Count == 0) // niets gevonden: als barcode opzoeken
            {
                // The text is read before ClearSearch empties the box.
                string text = txtSearch.Text;
                ClearSearch();
                _vm.Lookup(text);
            }
        }

        private void SearchTile_Click(object sender, MouseButtonEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is BarTileVm tile)
                _vm.TileClicked(tile);
        }

        private void ClearSearch()
        {
            // This writes only when there is text, so an already empty box raises no extra
            // TextChanged.
            if (txtSearch is not null && txtSearch.Text.Length > 0)
                txtSearch.Text = string.Empty;
        }
        #endregion

        #region Tab acties
        public void RenameGroup(int aGroupId)
        {
            // An unknown id is ignored. A cancelled dialog returns null and leaves the name
            // unchanged.
            var group = _vm.Groups.FirstOrDefault(x => x.GroupId == aGroupId);
            if (group is null)
                return;
            string name = MessageDialog.AskText(Owner, T.Or("lblRenameTab", "Tab hernoemen"), group.Name, T.Or("lblname", "Naam"));
            if (name is not null)
                _vm.RenameGroup(aGroupId, name);
        }

        public void ColorGroup(int aGroupId)
        {
            var group = _vm.Groups.FirstOrDefault(x => x.GroupId == aGroupId);
            if (group is null)
                return;
            // The palette starts from the group's current colour and reports the picked ARGB value
            // back to the view model.
            ColorPalette.Show(null, BarViewModel.GroupArgb(group), false, true, argb => _vm.SetGroupColor(aGroupId, argb));
        }

        /// <summary>Toont het contextmenu '+': eerst de bestaande bargroepen van dit account die op geen enkele tab staan, daaronder de aanmaak van een gloednieuwe.</summary>
        public void ShowAddGroupMenu()
        {
            // The menu is available only in edit mode. Its first entry is a disabled header above
            // the groups that have no page yet.
            if (!_vm.EditMode)
                return;
            var menu = new ContextMenu { Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint };
            var existing = _vm.GroupsWithoutPage();
            if (existing.Count > 0)
            {
                menu.Items.Add(new MenuItem { Header = T.Or("lblChooseExistingBarGroup", "Kies een bestaande bargroep"), IsEnabled = false, FontWeight = FontWeights.SemiBold });
                foreach (var group in existing)
                {
                    var lGroup = group;
                    var conintem = new MenuItem { Header = group.Description };
                    conintem.Click += (_, _) => _vm.AddGroup(lGroup);
                    menu.Items.Add(conintem);
                }
                menu.Items.Add(new Separator());
            }
            var add = new MenuItem { Header = T.Or("lblAddNewBarGroup", "Nieuwe bargroep toevoegen"), Icon = new PackIconLucide { Kind = PackIconLucideKind.Plus, Width = 14, Height = 14 } };
            add.Click += (_, _) =>
            {
                string name = MessageDialog.AskText(Owner, T.Or("lblAddNewBarGroup", "Nieuwe bargroep toevoegen"), string.Empty, T.Or("lblname", "Naam"));
                if (name is not null)
                    _vm.AddNewGroup(name);
            };
            menu.Items.Add(add);
            menu.IsOpen = true;
        }
        #endregion

        #region Lid
        /// <summary>Enter zoekt de invoer op (lidnummer of barcode).</summary>
        private void Member_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter acts. The box is cleared before the lookup, so it is already empty if the
            // lookup opens a dialog.
            if (e.Key != Key.Return)
                return;
            e.Handled = true;
            string text = txtMember.Text;
            txtMember.Clear();
            _vm.Lookup(text);
        }

        /// <summary>Dubbelklik op het lidvakje: een getypt lidnummer opent dat lid, anders de fiche van het huidige lid.</summary>
        private void Member_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A typed positive number opens that member and makes them current. Any other text
            // falls back to the current member's file, opened with false, whereas the avatar
            // passes true.
            if (int.TryParse(txtMember.Text.Trim(), out int memberId) && memberId > 0)
            {
                // Een getypt nummer opent meteen dat lid en maakt het het huidige lid.
                ShellLinks.OpenMemberWindow?.Invoke(memberId, null);
                _vm.SetMemberId(memberId);
                txtMember.Clear();
                return;
            }
            _vm.OpenMemberFile(false);
        }

        /// <summary>Naar het vorige lid.</summary>
        private void Previous_Click(object sender, RoutedEventArgs e)
        {
            _vm.PreviousMember();
            txtMember.Clear();
        }
        #endregion

        #region Lid zoeken, bijvullen en fiche
        /// <summary>Zoekt een lid op.</summary>
        private void Search_Click(object sender, RoutedEventArgs e)
        {
            _vm.SearchMembers();
        }

        /// <summary>Kassakrediet bijvullen.</summary>
        private void TopUp_Click(object sender, RoutedEventArgs e)
        {
            _vm.AddCreditTopUp();
        }

        private void Avatar_Click(object sender, MouseButtonEventArgs e)
        {
            _vm.OpenMemberFile(true);
            txtMember.Clear();
        }
        #endregion

        #region Mandlijnen
        /// <summary>
        /// The result is null when the sender's DataContext is not a cart line. The quantity and
        /// removal handlers pass that null straight on.
        /// </summary>
        private static BarCartLine LineOf(object sender)
            => (sender as FrameworkElement)?.DataContext as BarCartLine;

        private void Line_Click(object sender, MouseButtonEventArgs e)
        {
            var line = LineOf(sender);
            if (line is not null)
                _vm.Select(line);
        }

        private void LineMinus_Click(object sender, RoutedEventArgs e)
            => _vm.ChangeQuantity(LineOf(sender), -1);

        private void LinePlus_Click(object sender, RoutedEventArgs e)
            => _vm.ChangeQuantity(LineOf(sender), 1);

        private void LineQuantity_Click(object sender, RoutedEventArgs e)
            => _vm.AskQuantity(LineOf(sender));

        private void LineRemove_Click(object sender, RoutedEventArgs e)
            => _vm.RemoveLine(LineOf(sender));
        #endregion

        #region Sneltoetsen (cijfers voor de geselecteerde lijn)
        private void View_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Shortcuts are skipped while any TextBox has focus, while a modifier key is held, and
            // in edit mode.
            if (Keyboard.FocusedElement is TextBox || Keyboard.Modifiers != ModifierKeys.None || _vm.EditMode)
                return;
            // Both key rows map to a digit, for example D7 to 7 and NumPad3 to 3; any other key
            // gives -1. A digit only applies when a line is selected.
            int digit = e.Key >= Key.D0 && e.Key <= Key.D9 ? e.Key - Key.D0
                      : e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9 ? e.Key - Key.NumPad0
                      : -1;
            if (digit < 0 || _vm.Selected is null)
                return;
            _vm.Digit(digit);
            e.Handled = true;
        }
        #endregion

        #region Betalingsknoppen
        /// <summary>Bouwt de onderste rij betaalknoppen: de snelle betaalmethodes, het clubsaldo en de Meer-knop voor de overige methodes.</summary>
        private void BuildPayButtons()
        {
            // This returns while the row element does not exist yet.
            if (payRow is null)
                return;
            payRow.Children.Clear();
            // The buttons are rebuilt from scratch. Each one is enabled only while CanSell holds,
            // and a change to CanSell triggers a rebuild.
            foreach (var method in _vm.QuickPayMethods)
            {
                var pay = method;
                var payLabel = new TextBlock
                {
                    Text = method.Name,
                    VerticalAlignment = VerticalAlignment.Center,
                    TextTrimming = TextTrimming.CharacterEllipsis
                };
                var conintem = new Button
                {
                    Style = (Style)FindResource("PayButton"),
                    Content = payLabel,
                    IsEnabled = _vm.CanSell,
                    ToolTip = method.Name
                };
                conintem.Click += (_, _) => _vm.PayWith(pay.Pay);
                payRow.Children.Add(conintem);
            }
            // The credit button appears only while ShowCredit holds.
            if (_vm.ShowCredit)
            {
                var credit = new Button
                {
                    Style = (Style)FindResource("PayButton"),
                    Content = T.Or("LBLCREDIT", "Clubsaldo"),
                    IsEnabled = _vm.CanSell,
                    ToolTip = T.Or("BTNPAYWITHCREDIT", "Betalen met clubsaldo")
                };
                credit.Click += (_, _) => _vm.PayWithCredit();
                payRow.Children.Add(credit);
            }
            if (_vm.HasMorePay)
            {
                var moreLabel = new StackPanel { Orientation = Orientation.Horizontal };
                moreLabel.Children.Add(new TextBlock { Text = T.Or("lblMore", "Meer"), VerticalAlignment = VerticalAlignment.Center });
                var moreChevron = new PackIconLucide { Kind = PackIconLucideKind.ChevronRight, Width = 14, Height = 14, Margin = new Thickness(5, 1, 0, 0), VerticalAlignment = VerticalAlignment.Center };
                moreChevron.SetResourceReference(Control.ForegroundProperty, "Text3");
                moreLabel.Children.Add(moreChevron);
                var more = new Button
                {
                    Style = (Style)FindResource("PayButton"),
                    Content = moreLabel
                };
                // The More button stays enabled. The entries in its menu carry the CanSell state
                // instead.
                more.Click += (_, _) => MorePay_Click(more);
                payRow.Children.Add(more);
            }
        }

        /// <summary>Menu met de overige betaalmethodes en de cadeaubon.</summary>
        private void MorePay_Click(Button aAnchor)
        {
            // The menu is built fresh on each click, so it reflects the current methods and
            // CanSell. It opens 4 pixels above the button.
            var menu = new ContextMenu { PlacementTarget = aAnchor, Placement = System.Windows.Controls.Primitives.PlacementMode.Top, VerticalOffset = -4 };
            foreach (var method in _vm.MorePayMethods)
            {
                var pay = method;
                var item = new MenuItem
                {
                    Header = method.Name,
                    MinWidth = 220,
                    Height = 40,
                    FontSize = 13.5,
                    IsEnabled = _vm.CanSell,
                    Icon = method.HasImage
                        ? new Image { Source = method.Image, Width = 18, Height = 18 }
                        : AppIcons.Element("Wallet", 18)
                };
                item.Click += (_, _) => _vm.PayWith(pay.Pay);
                menu.Items.Add(item);
            }
            if (_vm.ShowCoupon)
            {
                // A separator is added only when payment methods precede the coupon.
                if (menu.Items.Count > 0)
                    menu.Items.Add(new Separator());
                var coupon = new MenuItem { Header = T.Or("lblcoupon", "Cadeaubon"), MinWidth = 220, Height = 40, FontSize = 13.5, Icon = new PackIconLucide { Kind = PackIconLucideKind.Gift, Width = 16, Height = 16 } };
                coupon.Click += (_, _) => _vm.UseCoupon();
                menu.Items.Add(coupon);
            }
            menu.IsOpen = true;
        }
        #endregion

        #region Acties (korting, cadeaubon, undo, lade, bonnetje)
        private void Checkout_Click(object sender, RoutedEventArgs e) => _vm.Checkout();
        private void Discount_Click(object sender, RoutedEventArgs e) => _vm.Discount();
        private void SellCoupon_Click(object sender, RoutedEventArgs e) => _vm.AddNewCoupon();
        private void Undo_Click(object sender, RoutedEventArgs e) => _vm.Undo();
        private void Drawer_Click(object sender, RoutedEventArgs e) => _vm.OpenDrawer();
        private void Ticket_Click(object sender, RoutedEventArgs e) => _vm.Reprint();
        #endregion

        #region Middenblok (geld in/uit, kassapunt, bewerkfunctie)
        private void Money_Click(object sender, RoutedEventArgs e) => _vm.MoneyInOut(true);

        private void PosPoint_Click(object sender, RoutedEventArgs e)
        {
            // The current point is shown checked. Picking a point refreshes the page and notifies
            // group listeners, since the layout follows the chosen point.
            var menu = new ContextMenu { PlacementTarget = btnPosPoint, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
            foreach (var pos in _vm.PosPoints)
            {
                var point = pos;
                var conintem = new MenuItem { Header = pos.Description, IsCheckable = true, IsChecked = _vm.Point?.Id == pos.Id, MinWidth = 200, Height = 36 };
                conintem.Click += (_, _) => { _vm.ChoosePosPoint(point); BuildPage(); GroupsChanged?.Invoke(); };
                menu.Items.Add(conintem);
            }
            menu.IsOpen = true;
        }

        private void EditLayout_Click(object sender, RoutedEventArgs e)
        {
            // Edit mode needs CanSettings and starts only once. Search is cleared because it hides
            // the page.
            if (!_vm.CanSettings || _vm.EditMode)
                return;
            ClearSearch();
            _vm.EnterEditMode();
        }

        /// <summary>
        /// Ready keeps the layout changes (true); Cancel discards them (false).
        /// </summary>
        private void EditReady_Click(object sender, RoutedEventArgs e) => _vm.ExitEditMode(true);
        private void EditCancel_Click(object sender, RoutedEventArgs e) => _vm.ExitEditMode(false);
        #endregion

        #region Betaalterminal
        private DeviceResult Collect(PayMethod aPay, decimal aAmount)
        {
            // Member id 0 is used when no member is current.
            int member = _vm.Member?.MemberId ?? 0;
            // This terminal type needs its URL configured; without it a warning shows and an
            // unpaid result is returned. Otherwise a modal wait window decides, and only a true
            // dialog result counts as paid.
            if (aPay.TerminalType == PayMethod.TerminalTypes.ShopMaster)
            {
                if (!ShopMasterWaitWindow.IsConfigured())
                {
                    MessageDialog.Warn(Owner, "ShopMasterUrl (shopmaster_url) not configured", null);
                    return new DeviceResult();
                }
                var paid = new ShopMasterWaitWindow(_user, member, aAmount) { Owner = Owner }.ShowDialog();
                return new DeviceResult { Paid = paid == true };
            }
            // The result has no transaction id, note or pay method.
            if (!TerminalGateway.IsConfigured(_user))
                return new DeviceResult { Paid = true }; // geen betaalterminal geconfigureerd: als betaald beschouwen
            var result = TerminalGateway.Run(Owner, _user, member, aAmount);
            // A failed or cancelled terminal run returns an empty result.
            if (!result.Paid)
                return new DeviceResult();
            var device = new DeviceResult { Paid = true, TransactionId = result.TransactionId };
            // Betaalmethode zoeken die bij het kaartmerk past; merk en kaart komen in de notitie.
            string brand = (result.Brand ?? string.Empty).Trim();
            if (brand.Length > 0)
            {
                string card = (result.Card ?? string.Empty).Trim();
                device.Note = card.Length > 0 ? brand + ": " + card : brand;
                try
                {
                    var methods = _user.PayMethods.Cast<PayMethod>().ToList();
                    device.Pay = methods.FirstOrDefault(p => string.Equals(p.Description, brand, StringComparison.OrdinalIgnoreCase))
                              ?? methods.FirstOrDefault(p => p.Description.Length > 0 && brand.ToUpperInvariant().Contains(p.Description.ToUpperInvariant()));
                }
                catch { }
            }
            return device;
        }
        #endregion

        #region Scanner
        /// <summary>Verwerkt een gescande barcode.</summary>
        public void Scanned(string aText) => _vm.Lookup(aText);
        #endregion
    }
}
