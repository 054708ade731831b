/*
 * Drives the point-of-sale screen: a product tile grid with category tabs that can be edited by
 * dragging, plus the cart, customer choice and checkout buttons. The constructor builds a
 * SellViewModel and gives it delegates that open the number pad, payment, picker and invoice
 * dialogs, so the view model asks for input without owning any windows. Two layout passes run on
 * resize and on view-model changes. UpdateTileFlow switches between the fixed design grid and a
 * scrolling flow of tiles. UpdateCartDensity picks a roomy or compact cart and may cap the tender
 * list's height. Edit mode uses mouse capture plus per-gesture field groups for moving tiles,
 * resizing them from corner grips and reordering tab pills, and each group is cleared when its
 * gesture ends.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Club_Desk
{
    /// <summary>
    /// Verkoopscherm: snelknoppenraster met tabbladen (bewerkbaar), winkelmand, klantkeuze en afrekenen.
    /// </summary>
    public partial class SellView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Minimum cell size for the design grid before tiles switch to the scrolling flow. A grid
        /// without photos may use much lower cells. Also the target tile width and minimum tile
        /// height used once the flow is shown.
        /// </summary>
        private const double FlowMinCellWidth = 104;
        private const double FlowMinCellHeight = 96;
        private const double FlowMinCellHeightNoPhoto = 40;
        private const double FlowTileWidth = 132;
        private const double FlowTileMinHeight = 118;
        /// <summary>
        /// Below this control width the cart column takes its narrower width.
        /// </summary>
        private const double NarrowWidth = 1000;
        private const double CartWidth = 380;
        private const double CartNarrowWidth = 340;
        /// <summary>
        /// Sorted view over vm.GridItems that feeds the flow layout, so tiles appear in the same
        /// reading order as on the grid.
        /// </summary>
        private readonly ListCollectionView _flowView;
        /// <summary>
        /// Cart density thresholds: the order list must fit this many lines at the given line
        /// height to stay in the roomy or compact layout.
        /// </summary>
        private const int RoomyMinLines = 4;
        private const int CompactMinLines = 3;
        private const double RoomyLineHeight = 57;
        private const double CompactLineHeight = 49;
        /// <summary>
        /// Extra height kept free whenever a tender asks for the received amount, because that row
        /// has to fit as well.
        /// </summary>
        private const double CashRowReserve = 54;
        /// <summary>
        /// Fraction of a tender row left visible under the last full row when the tender list is
        /// capped, so a part-visible row shows there is more to scroll.
        /// </summary>
        private const double TenderPeek = 0.45;
        /// <summary>
        /// Height, width and tender count from the last density pass. A repeat pass with the same
        /// values is skipped.
        /// </summary>
        private string _cartDensityKey;
        /// <summary>
        /// Tile-move state, valid from Tile_EditDown until CleanupDrag. _grabOffset is the press
        /// point inside the tile, and _dragging only turns true after the pointer passes the
        /// threshold.
        /// </summary>
        private ProductVm _dragTile;
        private FrameworkElement _dragSource;
        private ContentPresenter _dragPresenter;
        private Border _ghost;
        private Rectangle _hoverRect;
        private Point _grabOffset;
        private bool _dragging;
        /// <summary>
        /// Tile-resize state. The original row, column and spans are saved on grip press so each
        /// move rebuilds the geometry from them, not from the last attempt.
        /// </summary>
        private ProductVm _resizeTile;
        private string _resizeCorner;
        private FrameworkElement _resizeSource;
        private int _origRow0, _origCol0, _origRowSpan, _origColSpan;
        /// <summary>
        /// Tab-pill drag state. _pillStart is measured in icPills coordinates for the threshold,
        /// and _pillGrab is the press point inside the pill for placing the ghost.
        /// </summary>
        private CategoryVm _dragPill;
        private Button _pillSource;
        private Point _pillStart;
        private Point _pillGrab;
        private Border _pillGhost;
        private bool _pillDragging;

        public SellView()
        {
            InitializeComponent();
            var vm = new SellViewModel();
            // Marshals the sale-completed message onto this control's dispatcher before showing
            // the toast and refreshing the cash header on the main window.
            vm.Paid += msg => Dispatcher.Invoke(() =>
            {
                if (Club_Desk.MainWindow.GetWindow(this) is MainWindow mw)
                {
                    mw.Toast(msg);
                    mw.RefreshCashHeader();
                }
            });
            vm.Failed += msg => Dispatcher.Invoke(() =>
            {
                if (Club_Desk.MainWindow.GetWindow(this) is MainWindow mw) mw.Toast(msg);
            });

            // BeginInvoke queues the contract offer instead of running it inline, so the raising
            // code continues before the signing flow opens.
            vm.MembershipSold += (paySeq, member) => Dispatcher.BeginInvoke(new Action(() =>
                ContractSignWindow.OfferAfterSale(Club_Desk.MainWindow.GetWindow(this),
                    (Application.Current as App)?.ConnectedUser, paySeq, member,
                    msg => (Club_Desk.MainWindow.GetWindow(this) as MainWindow)?.Toast(msg))));

            // Each Request* delegate lets the view model open a modal dialog and get back a value,
            // or null or false when the user cancels.
            vm.RequestNumber = delegate(string title, NumPadMode mode, decimal initial)
            {
                var pad = new NumPadWindow(title, mode, initial)
                {
                    Owner = Club_Desk.MainWindow.GetWindow(this)
                };
                // Returns null when the pad is cancelled, so callers can tell "no input" from an
                // entered zero.
                return pad.ShowDialog() == true ? (decimal?)pad.Value : null;
            };
            vm.RequestTerminalPayment = delegate(int memberId, decimal amount)
            {
                return TerminalGateway.Run(Club_Desk.MainWindow.GetWindow(this),
                    (Application.Current as App)?.ConnectedUser,
                    memberId, amount).Paid;
            };
            // When the wait window is not configured, this returns true at once and the payment
            // goes on without a dialog.
            vm.RequestShopMasterPayment = delegate(int memberId, decimal amount)
            {
                if (!ShopMasterWaitWindow.IsConfigured())
                    return true;
                var wait = new ShopMasterWaitWindow(
                    (Application.Current as App)?.ConnectedUser, memberId, amount)
                {
                    Owner = Club_Desk.MainWindow.GetWindow(this)
                };
                return wait.ShowDialog() == true;
            };
            // ActiveOwner is used here because the sub-item and info pickers can open while
            // another dialog is already in front.
            vm.RequestSubItems = delegate(PosItem parent, string articleName, Func<PosItem, bool> onPick)
            {
                var picker = new SubItemPickerWindow(parent, articleName, onPick)
                {
                    Owner = ActiveOwner()
                };
                picker.ShowDialog();
            };
            vm.RequestInfos = delegate(PosItem item, string articleName)
            {
                var picker = new InfoPickerWindow(item, articleName) { Owner = ActiveOwner() };
                return picker.ShowDialog() == true ? picker.SelectedInfos : null;
            };
            vm.RequestVoucherAmount = delegate
            {
                var win = new GiftVoucherWindow() { Owner = Club_Desk.MainWindow.GetWindow(this) };
                return win.ShowDialog() == true ? Tuple.Create(win.Amount, win.PersonalMsg) : null;
            };

            vm.RequestCoupon = delegate
            {
                var win = new CouponWindow((Application.Current as App)?.ConnectedUser)
                {
                    Owner = Club_Desk.MainWindow.GetWindow(this)
                };
                return win.ShowDialog() == true ? win.AcceptedCoupon : null;
            };


            vm.ConfirmTerminalSend = (tenderName, amount) => ConfirmWindow.Ask(Club_Desk.MainWindow.GetWindow(this),
                T.Get("lblTerminalPayment"), T.Get("msgSendToTerminalAsk", Currency.Fmt(amount), tenderName),
                T.Get("lblSendVerb"), "Annuleren", "\uE8A1", "Accent");
            vm.BlockedByCardInReader = () => EidPresentWindow.Blocks(Club_Desk.MainWindow.GetWindow(this), T.Get("lbltocashier"));

            // Three cases. In preview or without a connected user, a demo invoice window opens
            // with no user. A walk-in sale first asks which customer to invoice. Otherwise the
            // sale's own member is invoiced.
            vm.RequestInvoiceDetails = delegate (string payNowLabel, bool payLaterPossible)
            {
                var owner = Club_Desk.MainWindow.GetWindow(this);
                if (App.UiPreview || !(Application.Current is App app) || app.ConnectedUser == null)
                {
                    var demo = new InvoiceWindow(null, null, false) { Owner = owner };
                    demo.SetPaymentChoice(payNowLabel, payLaterPossible);
                    return demo.ShowDialog() == true ? demo.Details : null;
                }
                int memberId = vm.SaleMemberId;
                if (vm.IsWalkInSale)
                {
                    int club = app.ConnectedUser.CurrentClub?.Id ?? 0;
                    var pick = new MemberSearchWindow(app.ConnectedUser, club, T.Get("lblInvoiceForWhichCustomer"), null, false, true)
                    {
                        Owner = owner
                    };
                    // Cancelling the customer search, or leaving it without a valid id, drops the
                    // invoice request as a whole.
                    if (pick.ShowDialog() != true || pick.SelectedId <= 0)
                        return null;
                    memberId = pick.SelectedId;
                }
                var row = new CheckinVm { MemberId = memberId };
                var win = new InvoiceWindow(app.ConnectedUser, row, true)
                {
                    Owner = owner
                };
                win.SetPaymentChoice(payNowLabel, payLaterPossible);
                return win.ShowDialog() == true ? win.Details : null;
            };

            DataContext = vm;
            Loaded += SellView_Loaded;

            // ListCollectionView wraps the same GridItems collection. Its sort by Row0 then Col0
            // lines up the flow with the grid, for example (0,0), (0,1), (1,0).
            _flowView = new ListCollectionView(vm.GridItems);
            _flowView.SortDescriptions.Add(new SortDescription(nameof(ProductVm.Row0), ListSortDirection.Ascending));
            _flowView.SortDescriptions.Add(new SortDescription(nameof(ProductVm.Col0), ListSortDirection.Ascending));
            icFlow.ItemsSource = _flowView;

            // Row and column counts, search state, edit mode and photo presence all change either
            // cell size or which layout is visible, so each of them reruns UpdateTileFlow.
            vm.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(SellViewModel.CurrentRowCount)
                    || e.PropertyName == nameof(SellViewModel.CurrentColumnCount)
                    || e.PropertyName == nameof(SellViewModel.IsSearching)
                    || e.PropertyName == nameof(SellViewModel.IsEditMode)
                    || e.PropertyName == nameof(SellViewModel.GroupHasPhotos))
                    UpdateTileFlow();
            };
            SizeChanged += (s, e) => UpdateTileFlow();

            // Adding or removing tenders changes the cart footer's height, so density is measured
            // again. The tender count is also part of the density key.
            vm.Tenders.CollectionChanged += (s, e) => UpdateCartDensity();
        }

        /// <summary>
        /// Het actieve, zichtbare venster bovenop het hoofdvenster, anders het hoofdvenster zelf.
        /// </summary>
        private Window ActiveOwner()
        {
            // Takes the last active, visible window other than the main window, so a picker stacks
            // on top of whatever dialog is currently in front, and falls back to the main window.
            var main = Club_Desk.MainWindow.GetWindow(this);
            return Application.Current?.Windows.OfType<Window>()
                       .LastOrDefault(w => w.IsActive && w.IsVisible && !ReferenceEquals(w, main))
                   ?? main;
        }

        private void SellView_Loaded(object sender, RoutedEventArgs e)
        {
            Club_Desk.DebugLog.Method(null, nameof(SellView_Loaded));
            // The edit-tiles button shows in preview, or when the current employee has
            // AllowPosSetting.
            var uiPreview = Club_Desk.App.UiPreview;
            try
            {
                if ((Application.Current as App)?.ConnectedUser?.CurrentEmployee is Employee cashier
                    && cashier.AllowPosSetting)
                    uiPreview = true;
            }
            catch { }
            btnEditTiles.Visibility = uiPreview ? Visibility.Visible : Visibility.Collapsed;
        }

        // ------------------------------------------------------------------ Snelknoppen — tegelweergave

        public static readonly DependencyProperty FlowColumnsProperty =
            DependencyProperty.Register(nameof(FlowColumns), typeof(int), typeof(SellView),
                new PropertyMetadata(4));
        public int FlowColumns
        {
            get => (int)GetValue(FlowColumnsProperty);
            set => SetValue(FlowColumnsProperty, value);
        }
        public static readonly DependencyProperty FlowTileHeightProperty =
            DependencyProperty.Register(nameof(FlowTileHeight), typeof(double), typeof(SellView),
                new PropertyMetadata(FlowTileMinHeight));
        public double FlowTileHeight
        {
            get => (double)GetValue(FlowTileHeightProperty);
            set => SetValue(FlowTileHeightProperty, value);
        }

        private void ProductHost_SizeChanged(object sender, SizeChangedEventArgs e) => UpdateTileFlow();

        /// <summary>
        /// Fits the grid cells to the product area minus padding, then decides whether tiles "slip"
        /// into the flow. Example: an area 822 by 510 gives 800 by 500 after padding. With 8
        /// columns that is 800/8 − 12 = 88 px per cell, below the 104 minimum, so outside edit mode
        /// the flow gets max(2, (int)(800/132)) = 6 columns and height max(118, 800/6 × 0.9) = 120.
        /// </summary>
        private void UpdateTileFlow()
        {
            var vm = Vm;
            if (vm is null || ActualWidth <= 0)
                return;
            // The cart column width is set before the product area is measured, because that width
            // changes how much room the product area gets.
            colCart.Width = new GridLength(ActualWidth < NarrowWidth ? CartNarrowWidth : CartWidth);

            double areaWidth = productHost.ActualWidth - 22, areaHeight = productHost.ActualHeight - 10;
            if (areaWidth <= 0 || areaHeight <= 0) return;
            double cellWidth = areaWidth / Math.Max(1, vm.CurrentColumnCount) - 12;
            double cellHeight = areaHeight / Math.Max(1, vm.CurrentRowCount) - 12; // 6px marge boven + onder
            double minHeight = vm.GroupHasPhotos ? FlowMinCellHeight : FlowMinCellHeightNoPhoto;

            // Edit mode always keeps the design grid, so tiles can still be dragged and resized
            // even when cells fall below the minimum size.
            bool tilesSlip = !vm.IsEditMode
                && (cellWidth < FlowMinCellWidth || cellHeight < minHeight);
            if (tilesSlip)
            {
                // A ListCollectionView does not re-sort when an item's Row0 or Col0 changes, so
                // the view is refreshed just as the flow is about to appear, to pick up layout
                // edits.
                if (flowScroll.Visibility != Visibility.Visible)
                    _flowView?.Refresh();
                double regionWidth = productHost.ActualWidth - 22;
                FlowColumns = Math.Max(2, (int)(regionWidth / FlowTileWidth));
                FlowTileHeight = Math.Max(FlowTileMinHeight, regionWidth / FlowColumns * 0.9);
            }
            designHost.Visibility = tilesSlip ? Visibility.Collapsed : Visibility.Visible;
            // While searching, both the grid and the flow are hidden, so only the search results
            // remain.
            flowScroll.Visibility = tilesSlip && !vm.IsSearching ? Visibility.Visible : Visibility.Collapsed;
        }

        // ------------------------------------------------------------------ Winkelmand — dichtheid

        public static readonly DependencyProperty CartCompactProperty =
            DependencyProperty.Register(nameof(CartCompact), typeof(bool), typeof(SellView),
                new PropertyMetadata(false));
        public bool CartCompact
        {
            get => (bool)GetValue(CartCompactProperty);
            set => SetValue(CartCompactProperty, value);
        }

        public static readonly DependencyProperty CartMeasuringProperty =
            DependencyProperty.Register(nameof(CartMeasuring), typeof(bool), typeof(SellView),
                new PropertyMetadata(false));
        public bool CartMeasuring
        {
            get => (bool)GetValue(CartMeasuringProperty);
            set => SetValue(CartMeasuringProperty, value);
        }

        private void CartAside_SizeChanged(object sender, SizeChangedEventArgs e) => UpdateCartDensity();

        /// <summary>
        /// Tries the roomy layout first, then the compact one. If even compact leaves fewer than 3
        /// order lines, the tender list's height is capped. CartMeasuring stays true for the whole
        /// pass and is reset in finally, so it also clears on each early return.
        /// </summary>
        private void UpdateCartDensity()
        {
            var vm = Vm;
            if (vm is null || cartAside.ActualHeight <= 0 || cartAside.ActualWidth <= 0)
                return;
            string key = cartAside.ActualHeight.ToString("0") + "|" + cartAside.ActualWidth.ToString("0") + "|"
            + vm.Tenders.Count.ToString();
            if (key == _cartDensityKey)
                return;
            _cartDensityKey = key;
            CartMeasuring = true;
            try
            {
                // Any earlier cap is removed first, so the tender list reports its full height
                // while the layout is measured.
                tenderScroll.MaxHeight = double.PositiveInfinity;
                CartCompact = false;
                double room = OrderListRoom(vm);
                if (room >= RoomyMinLines * RoomyLineHeight)
                    return;
                CartCompact = true;
                room = OrderListRoom(vm);
                if (room >= CompactMinLines * CompactLineHeight)
                    return;
                // Tenders are laid out three to a row, so this rounds up. For example, 7 tenders
                // give (7+2)/3 = 3 rows.
                int rows = (vm.Tenders.Count + 2) / 3;
                double contentHeight = tenderList.DesiredSize.Height;
                if (rows < 2 || contentHeight <= 0)
                    return;
                double itemRow = contentHeight / rows;
                // Adding the tender list's own height back to room gives the height it could share
                // with the order list, after keeping 3 compact lines. Example: room 100, content
                // 150, 3 rows (50 each): (100+150−147)/50 − 0.45 = 1.61, floor 1, plus 0.45 = 1.45
                // rows, so MaxHeight becomes 72.5.
                double visibleRows = Math.Max(1, Math.Floor((room + contentHeight - CompactMinLines * CompactLineHeight) / itemRow - TenderPeek))
                    + TenderPeek;
                if (visibleRows < rows)
                    tenderScroll.MaxHeight = visibleRows * itemRow;
            }
            finally
            {
                CartMeasuring = false; // in ieder geval
            }
        }

        /// <summary>
        /// Forces a layout pass so each DesiredSize reflects the roomy or compact setting just
        /// applied. It then subtracts the summed fixed parts from the cart's height to get the room
        /// left for order lines.
        /// </summary>
        private double OrderListRoom(SellViewModel vm)
        {
            cartAside.UpdateLayout();
            double fixedHeight = cartHeader.DesiredSize.Height
                - subButtons.DesiredSize.Height
                + cartToolbar.DesiredSize.Height
                + cartFooter.DesiredSize.Height
                - couponScroll.DesiredSize.Height
                - couponRest.DesiredSize.Height
                - cashRow.DesiredSize.Height;
            if (vm.Tenders.Any(t => t.AskReceived))
                fixedHeight += CashRowReserve;
            return cartAside.ActualHeight - fixedHeight;
        }

        private SellViewModel Vm => DataContext as SellViewModel;

        private void OpenMemberDetail_Click(object sender, RoutedEventArgs e)
        {
            // Opens the member detail dialog for the selected customer and then acts on what the
            // dialog reports: checkout, desk reload, credit top-up.
            Club_Desk.DebugLog.Method("member " + (Vm?.SelectedMember?.MemberId ?? 0), nameof(OpenMemberDetail_Click));
            var vm = Vm;
            var customer = vm?.SelectedMember;
            if (customer is null || customer.MemberId <= 0)
                return;
            var app = Application.Current as App;
            var row = new CheckinVm { MemberId = customer.MemberId, Name = customer.FullName };
            // Fills in the check-in row's details before the dialog opens. A failure here still
            // opens the dialog with only the id and name.
            try { PosCheckinsLoader.Enrich(app?.ConnectedUser, row); } catch { }
            var win = new MemberDetailWindow(app?.ConnectedUser, row, true)
            {
                Owner = Club_Desk.MainWindow.GetWindow(this)
            };
            win.ShowDialog();
            // The member's status is refreshed after the dialog closes, because the dialog may
            // have changed it.
            vm.RefreshMemberStatus();
            var mw = Club_Desk.MainWindow.GetWindow(this) as MainWindow;
            if (win.CheckoutRequested)
            {
                var checkoutRow = row;
                // A guest's checkout is moved to the host's tab when the host is present. The host
                // is the logged-on member if that id is set, otherwise the member the guest came
                // with. The guest's own row is kept when the host's row cannot be loaded.
                int hostId = row.LoggedOnMemberId > 0 ? row.LoggedOnMemberId
                    : row.IsGuest ? row.GuestOfMemberId
                    : 0;
                if (hostId > 0 && hostId != row.MemberId && MainWindow.HostIsPresent(app?.ConnectedUser, hostId))
                {
                    Club_Desk.DebugLog.Info("verkoop-checkout: gast " + row.MemberId + " → rekening van host " + hostId, "Sell");
                    checkoutRow = PosCheckinsLoader.RowForMember(app?.ConnectedUser, hostId) ?? row;
                }
                // Checkout does not run while EidPresentWindow.Blocks returns true.
                if (!EidPresentWindow.Blocks(mw, T.Get("LBLCHECKOUT")))
                {
                    var checkout = new CheckoutWindow(checkoutRow, win.PendingCouponCodes, win.PendingActionCode)
                    {
                        Owner = mw
                    };
                    // If the checkout window could not get its lock, it is never shown. The member
                    // is only checked out when the dialog is confirmed.
                    if (!checkout.LockDenied && checkout.ShowDialog() == true)
                    {
                        PosCheckinsLoader.CheckOut(app?.ConnectedUser, checkoutRow.MemberId);
                        mw?.Toast(T.Get("msgCheckedOutName", checkoutRow.Name));
                    }
                }
            }
            // The desk is reloaded after any check-in, guest, link or checkout change the dialog
            // reports, whether or not the checkout was completed.
            if (win.CheckInDone || win.GuestsCheckedIn || win.LinksChanged || win.CheckoutRequested)
                mw?.ReloadDesk();
            // The toast only appears when the view model accepted the top-up into the cart.
            if (win.TopUpAmount.HasValue && vm.AddCreditTopUp(win.TopUpAmount.Value))
                (Club_Desk.MainWindow.GetWindow(this) as MainWindow)?.Toast(T.Get("msgTopUpAdded", Currency.Fmt(win.TopUpAmount.Value)));
        }

        private void EditLayout_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, nameof(EditLayout_Click));
            var vm = Vm;
            if (vm is null) return;
            vm.ToggleEditMode();
            // Swaps the button's icon glyph to match the new edit mode.
            icEditTiles.Text = vm.IsEditMode ? "\uE668" : "\uE99B";
        }
        private void ColLess_Click(object sender, RoutedEventArgs e) => Vm?.ChangeColumns(-1);
        private void ColMore_Click(object sender, RoutedEventArgs e) => Vm?.ChangeColumns(+1);
        private void RowLess_Click(object sender, RoutedEventArgs e) => Vm?.ChangeRows(-1);
        private void RowMore_Click(object sender, RoutedEventArgs e) => Vm?.ChangeRows(+1);

        private void AddExisting_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, nameof(AddExisting_Click));
            var vm = Vm;
            if (vm is null) return;
            var app = Application.Current as App;
            // Ids of the items already on the grid are passed to the picker. Tiles without an Item
            // are left out. Each picked row is added to the layout at once through the callback.
            var placed = new HashSet<int>(vm.GridItems.Where(p => p.Item != null).Select(p => p.Item.Id));
            var win = new ArticlePickerWindow(app?.ConnectedUser, (row, _) => vm.AddExistingToLayout(row.Item), placed, true, false)
            {
                Owner = Club_Desk.MainWindow.GetWindow(this)
            };
            win.ShowDialog();
        }

        internal void AddByShortcut(PosItem item) => Vm?.AddByShortcut(item);

        private void NewArticle_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, nameof(NewArticle_Click));
            var vm = Vm;
            if (vm is null)
                return;
            // The editor calls back into vm.CreateArticle, which reports failure through its error
            // out parameter.
            var win = new ArticleEditWindow(
                (App.Current as App)?.ConnectedUser,
                (NewArticleData data, out string error) => vm.CreateArticle(data, out error))
            {
                Owner = Club_Desk.MainWindow.GetWindow(this)
            };
            win.ShowDialog();
        }

        private void OpenArticleEditor(ProductVm p)
        {
            DebugLog.Method("item " + p?.Id, nameof(OpenArticleEditor));
            var vm = Vm;
            // Because && binds tighter than ||, a tile without an Item is only rejected outside
            // preview. In preview, the editor also opens for sample tiles that have no Item.
            if (vm is null || p is null || p.Item is null && !App.UiPreview)
                return;
            var win = new ArticleEditWindow(
                (App.Current as App)?.ConnectedUser,
                p.Item,
                (int itemId, NewArticleData data, out string error) => vm.EditArticle(itemId, data, out error))
            {
                Owner = Club_Desk.MainWindow.GetWindow(this)
            };
            win.ShowDialog();
        }

        // ------------------------------------------------------------------ Slepen (tegels, tabbladen)

        private static T FindAncestor<T>(DependencyObject d) where T : class
        {
            // Walks up the visual tree, starting with d itself, and returns null if no ancestor is
            // of type T.
            while (d is not null && d is not T)
                d = VisualTreeHelper.GetParent(d);
            return d as T;
        }

        // -------------------------------------------------------- tegel verplaatsen

        private void Tile_EditDown(object sender, MouseButtonEventArgs e)
        {
            DebugLog.Method("tile " + ((sender as FrameworkElement)?.DataContext as ProductVm)?.Id, nameof(Tile_EditDown));
            var vm = Vm;
            var grid = sender as FrameworkElement;
            var p = grid?.DataContext as ProductVm;
            // Only tiles that are part of the current grid can be moved, and only in edit mode.
            if (vm is null || !vm.IsEditMode || p is null || !vm.GridItems.Contains(p))
                return;

            // Handles the press so the tile's normal click does not also fire. The enclosing
            // ContentPresenter is the element that is measured and copied for the ghost. Without
            // one, the gesture is dropped.
            e.Handled = true;
            _dragTile = p;
            _dragSource = grid;
            _dragPresenter = FindAncestor<ContentPresenter>(grid);
            if (_dragPresenter is null)
            {
                _dragTile = null;
                return;
            }
            _grabOffset = e.GetPosition(_dragPresenter);
            _dragging = false;
            // Mouse capture keeps move and up events coming to this tile even when the pointer
            // leaves it.
            grid.CaptureMouse();
        }

        private void Tile_EditMove(object sender, MouseEventArgs e)
        {
            // Moves are ignored unless a press started here and the capture is still held.
            if (_dragTile is null || _dragSource is null || !_dragSource.IsMouseCaptured)
                return;

            Point posInGrid = e.GetPosition(icGrid);
            if (!_dragging)
            {
                var posInTile = e.GetPosition(_dragPresenter);
                // The drag starts only after the pointer moves 4 px or more on either axis from
                // the press point. Releasing before that counts as a click.
                if (Math.Abs(posInTile.X - _grabOffset.X) < 4 && Math.Abs(posInTile.Y - _grabOffset.Y) < 4)
                    return; // nog geen versleepactie
                _dragging = true;

                // The ghost is a semi-transparent copy of the tile made with a VisualBrush. It
                // does not take hit tests, so hit testing still reaches the grid beneath it.
                _ghost = new Border
                {
                    Width = _dragPresenter.ActualWidth,
                    Height = _dragPresenter.ActualHeight,
                    Background = new VisualBrush(_dragPresenter),
                    Opacity = 0.85,
                    IsHitTestVisible = false
                };
                _hoverRect = new Rectangle
                {
                    Stroke = (Brush)FindResource("Accent"),
                    StrokeThickness = 2,
                    StrokeDashArray = new DoubleCollection { 4, 3 },
                    RadiusX = 13,
                    RadiusY = 13,
                    IsHitTestVisible = false,
                    Visibility = Visibility.Hidden
                };
                dragOverlay.Children.Add(_hoverRect);
                dragOverlay.Children.Add(_ghost);
                _dragPresenter.Opacity = 0.3;
            }

            // The ghost keeps the same offset from the pointer as the original press point had
            // inside the tile.
            Canvas.SetLeft(_ghost, posInGrid.X - _grabOffset.X);
            Canvas.SetTop(_ghost, posInGrid.Y - _grabOffset.Y);

            if (CellFromPoint(posInGrid, out int r, out int c))
            {
                var size = CellSize();
                var target = Vm.TileAt(r, c);
                double left, top, w, h;
                // Hovering another tile outlines that tile's whole span. Otherwise only the single
                // cell under the pointer is outlined.
                if (target is not null && !ReferenceEquals(target, _dragTile))
                {
                    left = target.Col0 * size.Width;
                    top = target.Row0 * size.Height;
                    w = target.ColSpan * size.Width;
                    h = target.RowSpan * size.Height;
                }
                else
                {
                    left = c * size.Width;
                    top = r * size.Height;
                    w = size.Width;
                    h = size.Height;
                }
                // The 6 px inset on each side matches the tile margin, so the outline sits on the
                // visible tile.
                Canvas.SetLeft(_hoverRect, left + 6);
                Canvas.SetTop(_hoverRect, top + 6);
                _hoverRect.Width = Math.Max(0, w - 12);
                _hoverRect.Height = Math.Max(0, h - 12);
                _hoverRect.Visibility = Visibility.Visible;
            }
            else
            {
                _hoverRect.Visibility = Visibility.Hidden;
            }
        }

        private void Tile_EditUp(object sender, MouseButtonEventArgs e)
        {
            DebugLog.Method("tile " + _dragTile?.Id, nameof(Tile_EditUp));
            if (_dragTile is null)
                return;
            // Copies the state it needs before CleanupDrag clears the fields.
            var dragged = _dragTile;
            bool wasDragging = _dragging;
            var pos = e.GetPosition(icGrid);

            _dragSource?.ReleaseMouseCapture();
            CleanupDrag();

            if (wasDragging)
            {
                // A drop outside the grid does nothing. The tile keeps its place.
                if (CellFromPoint(pos, out int r, out int c))
                    Vm?.DropTile(dragged, r, c);
            }
            else
            {
                // A press and release without a drag opens the article editor for that tile.
                OpenArticleEditor(dragged);
            }
        }

        /// <summary>
        /// Removes the ghost and outline, restores the tile's opacity and resets every move field,
        /// so the next press starts clean.
        /// </summary>
        private void CleanupDrag()
        {
            if (_ghost is not null)
                dragOverlay.Children.Remove(_ghost);
            if (_hoverRect is not null)
                dragOverlay.Children.Remove(_hoverRect);
            if (_dragPresenter is not null)
                _dragPresenter.Opacity = 1;
            _ghost = null;
            _hoverRect = null;
            _dragTile = null;
            _dragSource = null;
            _dragPresenter = null;
            _dragging = false;
        }

        /// <summary>
        /// Max(1, …) avoids a division by zero while the row or column count is 0.
        /// </summary>
        private Size CellSize()
            => new Size(
                icGrid.ActualWidth / Math.Max(1, Vm.CurrentColumnCount),
                icGrid.ActualHeight / Math.Max(1, Vm.CurrentRowCount));

        /// <summary>
        /// Maps a point in icGrid to a cell and returns false outside the grid. Example: 800 px
        /// wide with 4 columns gives 200 px cells, so x = 799 is column 3. x = 800 would compute 4,
        /// so it is clamped to the last column.
        /// </summary>
        private bool CellFromPoint(Point pos, out int r, out int c)
        {
            var vm = Vm;
            r = c = 0;
            if (vm is null || icGrid.ActualWidth < 1 || icGrid.ActualHeight < 1)
                return false;
            if (pos.X < 0 || pos.Y < 0 || pos.X > icGrid.ActualWidth || pos.Y > icGrid.ActualHeight)
                return false;
            var size = CellSize();
            c = Math.Min(vm.CurrentColumnCount - 1, (int)(pos.X / size.Width));
            r = Math.Min(vm.CurrentRowCount - 1, (int)(pos.Y / size.Height));
            return true;
        }

        // ------------------------------------------------------------------ tegel van het raster halen

        private void TileRemove_Down(object sender, MouseButtonEventArgs e)
        {
            DebugLog.Method("tile " + ((sender as FrameworkElement)?.DataContext as ProductVm)?.Id, nameof(TileRemove_Down));
            // The press is always marked handled, even when the tile is not on the grid, so it
            // never reaches the tile's move or click handlers.
            e.Handled = true;
            var p = (sender as FrameworkElement)?.DataContext as ProductVm;
            if (p is not null && Vm is not null && Vm.GridItems.Contains(p))
                Vm.RemoveTile(p);
        }

        // --------------------------------------------------------- handgreepjes (tegel vergroten/verkleinen)

        private void Grip_Down(object sender, MouseButtonEventArgs e)
        {
            DebugLog.Method("tile " + ((sender as FrameworkElement)?.DataContext as ProductVm)?.Id, nameof(Grip_Down));
            var vm = Vm;
            var grip = sender as FrameworkElement;
            var p = grip?.DataContext as ProductVm;
            if (vm is null || !vm.IsEditMode || p is null || !vm.GridItems.Contains(p))
                return;

            e.Handled = true;
            _resizeTile = p;
            // The grip's Tag names the corner being dragged. Any value other than NW, NE or SW is
            // treated as SE.
            _resizeCorner = grip.Tag as string;
            _resizeSource = grip;
            _origRow0 = p.Row0; _origCol0 = p.Col0; _origRowSpan = p.RowSpan; _origColSpan = p.ColSpan;
            grip.CaptureMouse();
        }

        private void Grip_Move(object sender, MouseEventArgs e)
        {
            if (_resizeTile is null || _resizeSource is null || !_resizeSource.IsMouseCaptured)
                return;
            if (!CellFromPoint(e.GetPosition(icGrid), out int r, out int c))
                return;

            // Last row and column the tile covered before the resize. These are the anchors that
            // north and west grips resize against.
            int oldEnd = _origRow0 + _origRowSpan - 1;
            int oldEndC = _origCol0 + _origColSpan - 1;
            int row0 = _origRow0, col0 = _origCol0, rowSpan = _origRowSpan, colSpan = _origColSpan;

            switch (_resizeCorner)
            {
                // The opposite corner stays fixed and the tile never shrinks below one cell.
                // Example: Row0 2 with RowSpan 2 gives oldEnd 3. Dragging NW to row 5 gives row0 =
                // min(5,3) = 3 and rowSpan 1. Dragging SE to row 1 gives max(1, 0) = 1.
                case "NW":
                    row0 = Math.Min(r, oldEnd); col0 = Math.Min(c, oldEndC);
                    rowSpan = oldEnd - row0 + 1;
                    colSpan = oldEndC - col0 + 1;
                    break;
                case "NE":
                    row0 = Math.Min(r, oldEnd);
                    rowSpan = oldEnd - row0 + 1;
                    colSpan = Math.Max(1, c - col0 + 1);
                    break;
                case "SW":
                    col0 = Math.Min(c, oldEndC);
                    colSpan = oldEndC - col0 + 1;
                    rowSpan = Math.Max(1, r - row0 + 1);
                    break;
                default: // "SE"
                    rowSpan = Math.Max(1, r - row0 + 1);
                    colSpan = Math.Max(1, c - col0 + 1);
                    break;
            }

            // TryResize is called on every move with the full geometry. Its outcome is not checked
            // here.
            Vm?.TryResize(_resizeTile, row0, col0, rowSpan, colSpan);
        }

        private void Grip_Up(object sender, MouseButtonEventArgs e)
        {
            DebugLog.Method("tile " + _resizeTile?.Id, nameof(Grip_Up));
            if (_resizeTile is null)
                return;
            e.Handled = true;
            _resizeSource?.ReleaseMouseCapture();
            // The resize is committed only when the grip is released.
            Vm?.CommitTile(_resizeTile);
            _resizeTile = null;
            _resizeSource = null;
            _resizeCorner = null;
        }

        // --------------------------------------------------------------- tabblad verplaatsen

        private void Pill_Down(object sender, MouseButtonEventArgs e)
        {
            DebugLog.Method("pill " + ((sender as FrameworkElement)?.DataContext as CategoryVm)?.Id, nameof(Pill_Down));
            var vm = Vm;
            if (vm is null || !vm.IsEditMode)
                return;
            _dragPill = (sender as FrameworkElement)?.DataContext as CategoryVm;
            _pillSource = sender as Button;
            // Capture is not taken on press, so a plain click still reaches the pill button and
            // selects the tab.
            _pillStart = e.GetPosition(icPills);
            if (_pillSource is not null)
                _pillGrab = e.GetPosition(_pillSource);
            _pillDragging = false;
        }

        private void Pill_Move(object sender, MouseEventArgs e)
        {
            if (_dragPill is null || _pillSource is null || e.LeftButton != MouseButtonState.Pressed)
                return;
            var pos = e.GetPosition(icPills);
            if (!_pillDragging)
            {
                // The pill drag threshold is 8 px, twice the tile threshold. Capture and the ghost
                // only begin once it is passed.
                if (Math.Abs(pos.X - _pillStart.X) < 8 && Math.Abs(pos.Y - _pillStart.Y) < 8)
                    return; // nog geen versleepactie
                _pillDragging = true;
                _pillSource.CaptureMouse();
                _pillGhost = new Border
                {
                    Width = _pillSource.ActualWidth,
                    Height = _pillSource.ActualHeight,
                    Background = new VisualBrush(_pillSource),
                    Opacity = 0.85,
                    IsHitTestVisible = false
                };
                pillOverlay.Children.Add(_pillGhost);
                _pillSource.Opacity = 0.35;
            }
            var posInOverlay = e.GetPosition(pillOverlay);
            Canvas.SetLeft(_pillGhost, posInOverlay.X - _pillGrab.X);
            Canvas.SetTop(_pillGhost, posInOverlay.Y - _pillGrab.Y);
        }

        private void Pill_Up(object sender, MouseButtonEventArgs e)
        {
            DebugLog.Method("pill " + _dragPill?.Id, nameof(Pill_Up));
            if (_dragPill is null)
                return;
            var dragged = _dragPill;
            var source = _pillSource;
            bool wasDragging = _pillDragging;
            // The fields are cleared before the release is handled, so a later event sees no
            // active pill drag.
            _dragPill = null; _pillSource = null; _pillDragging = false;
            if (_pillGhost is not null)
            {
                pillOverlay.Children.Remove(_pillGhost);
                _pillGhost = null;
            }
            if (source is not null)
            {
                source.ReleaseMouseCapture();
                source.Opacity = 1;
            }
            // A plain click is left unhandled so the button's own click still works.
            if (!wasDragging)
                return; // een klik zonder slepen
            e.Handled = true;

            var pos = e.GetPosition(icPills);
            // Hit tests at the release point and walks up the visual parents to the first element
            // bound to a category other than the one being dragged.
            DependencyObject hit = icPills.InputHitTest(pos) as DependencyObject;
            CategoryVm targetCat = null;
            while (hit is not null)
            {
                if (hit is FrameworkElement fe)
                {
                    var cat = fe.DataContext as CategoryVm;
                    if (cat is not null && !ReferenceEquals(cat, dragged))
                    {
                        targetCat = cat;
                        break;
                    }
                }
                hit = VisualTreeHelper.GetParent(hit);
            }
            // When nothing was hit, for example in a gap between pills, a release within 24 px
            // above or below the pill strip still picks the nearest pill.
            if (targetCat is null && pos.Y > -24 && pos.Y < icPills.ActualHeight + 24)
                targetCat = NearestPill(pos, dragged);
            if (targetCat is not null)
                Vm?.ReorderCategory(dragged, targetCat);
        }

        /// <summary>
        /// Picks the pill closest to pos. The vertical gap weighs 10000 per pixel, so the nearest
        /// row wins and then the nearest centre within it. Example: a pill in the same row with its
        /// centre 30 px away scores 30, while a pill in the row 5 px above, centred exactly on pos,
        /// scores 50000.
        /// </summary>
        private CategoryVm NearestPill(Point pos, CategoryVm skip)
        {
            var vm = Vm;
            if (vm is null)
                return null;
            CategoryVm best = null;
            double bestScore = double.MaxValue;
            foreach (var cat in vm.Categories)
            {
                if (ReferenceEquals(cat, skip))
                    continue;
                // Categories without a generated container have no position to compare, so they
                // are skipped.
                if (icPills.ItemContainerGenerator.ContainerFromItem(cat) is not FrameworkElement fe)
                    continue;
                var o = fe.TranslatePoint(new Point(0, 0), icPills);
                double dy = pos.Y < o.Y ? o.Y - pos.Y : pos.Y > o.Y + fe.ActualHeight ? pos.Y - (o.Y + fe.ActualHeight) : 0;
                double score = dy * 10000 + Math.Abs(pos.X - (o.X + fe.ActualWidth / 2));
                if (score < bestScore)
                {
                    bestScore = score;
                    best = cat;
                }
            }
            return best;
        }

        private void PillRename_Down(object sender, MouseButtonEventArgs e)
        {
            DebugLog.Method("pill " + ((sender as FrameworkElement)?.DataContext as CategoryVm)?.Id, nameof(PillRename_Down));
            e.Handled = true;
            // Any pill drag begun by the same press is cancelled so the rename press is not read
            // as a drag.
            _dragPill = null;
            _pillSource = null;
            _pillDragging = false;
            var cat = (sender as FrameworkElement)?.DataContext as CategoryVm;
            var vm = Vm;
            if (vm is null || !vm.IsEditMode || cat is null)
                return;
            // The dialog is queued at Input priority rather than opened inside the mouse-down
            // handler.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var win = new TextInputWindow("Tab hernoemen", cat.Name)
                {
                    Owner = Club_Desk.MainWindow.GetWindow(this)
                };
                if (win.ShowDialog() == true)
                    vm.RenameCategory(cat, win.Value);
            }), DispatcherPriority.Input);
        }

        private void PillDelete_Down(object sender, MouseButtonEventArgs e)
        {
            DebugLog.Method("pill " + ((sender as FrameworkElement)?.DataContext as CategoryVm)?.Id, nameof(PillDelete_Down));
            e.Handled = true;
            // Any pending pill drag is cleared for the same reason as on rename. Removal happens
            // at once, with no confirmation here.
            _dragPill = null;
            _pillSource = null;
            _pillDragging = false;

            var cat = (sender as FrameworkElement)?.DataContext as CategoryVm;
            var vm = Vm;
            if (vm is null || !vm.IsEditMode || cat is null)
                return;
            vm.RemoveCategory(cat);
        }

        private void AddTab_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, nameof(AddTab_Click));
            var vm = Vm;
            if (vm is null)
                return;
            // The picker offers groups that have no tab yet, and can create a new one through
            // vm.CreatePosGroup. Only a confirmed choice adds a tab.
            var win = new GroupPickerWindow(vm.GroupsWithoutTab(), (string name, out string error) => vm.CreatePosGroup(name, out error))
            {
                Owner = Club_Desk.MainWindow.GetWindow(this)
            };
            if (win.ShowDialog() == true && win.Selected is not null)
                vm.AddCategoryTab(win.Selected);
        }

        private void SelectClient_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, nameof(SelectClient_Click));
            var vm = this.DataContext as SellViewModel;
            if (vm == null)
                return;
            var app = Application.Current as App;
            // Without a live connection, or in preview, a sample member is picked and no search is
            // opened.
            if (Club_Desk.App.UiPreview || app?.ConnectedUser == null)
            {
                vm.PickSampleMember();
                return;
            }
            int club = app.ConnectedUser.CurrentClub?.Id ?? 0;
            var win = new MemberSearchWindow(app.ConnectedUser, club, null, null, false, false)
            {
                Owner = Club_Desk.MainWindow.GetWindow(this)
            };
            if (win.ShowDialog() == true)
            {
                // The search dialog can return either "use the default customer" or a member id.
                // An id of 0 or less selects nobody.
                if (win.UseDefault)
                    vm.SelectDefaultCustomer();
                else if (win.SelectedId > 0)
                    vm.PickMember(win.SelectedId);
            }
        }

        private void ProductSearch_KeyDown(object sender, KeyEventArgs e)
        {
            DebugLog.Method("key " + e.Key + " · search '" + (this.DataContext as SellViewModel)?.Search + "'", nameof(ProductSearch_KeyDown));
            if (e.Key != Key.Return)
                return;
            // Only Enter triggers a scan. The key is marked handled only when ScanProduct returns
            // true, so an Enter that matches nothing is still passed on.
            if (this.DataContext is SellViewModel vm && vm.ScanProduct(vm.Search))
                e.Handled = true;
        }

        private void ScanBarcode_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("search '" + (this.DataContext as SellViewModel)?.Search + "'", nameof(ScanBarcode_Click));
            var vm = this.DataContext as SellViewModel;
            if (vm is null)
                return;
            // With text in the search box the button scans that text. With an empty box it only
            // focuses the box.
            if (!string.IsNullOrWhiteSpace(vm.Search))
            {
                vm.ScanProduct(vm.Search);
                return;
            }
            txtProductSearch.Focus();
        }

        private void LineTag_Click(object sender, RoutedEventArgs e)
            => (this.DataContext as SellViewModel)?.EditLineDiscount((sender as FrameworkElement)?.DataContext as CartLineVm);

        private void PrintTicket_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(null, nameof(PrintTicket_Click));
            // The toast reports whether a receipt copy was printed or there was nothing to
            // reprint.
            bool copy = (this.DataContext as SellViewModel)?.ReprintLast() ?? false;
            (Club_Desk.MainWindow.GetWindow(this) as MainWindow)?.Toast(T.Get(
                copy ? "msgReceiptReprinted" : "msgNoReceiptToReprint"));
        }

        private void GiftVoucher_Click(object sender, RoutedEventArgs e)
            => (this.DataContext as SellViewModel)?.AddGiftVoucher();

        private void SellMembership_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + ((this.DataContext as SellViewModel)?.SelectedMember?.MemberId ?? 0), nameof(SellMembership_Click));
            var vm = this.DataContext as SellViewModel;
            if (vm is null)
                return;
            // Two steps: pick a card and price, then configure it for the selected member. Only a
            // confirmed configuration is added to the sale.
            var picker = new AddMembershipWindow(vm.GetSellableCards())
            {
                Owner = Club_Desk.MainWindow.GetWindow(this)
            };
            if (picker.ShowDialog() != true)
                return;
            if (picker.SelectedSub is not Subscription sub)
                return;
            var config = new SubConfigWindow(sub, vm.SelectedMember, vm.CurrentClubId, picker.SelectedPrice)
            {
                Owner = Club_Desk.MainWindow.GetWindow(this)
            };
            if (config.ShowDialog() == true)
                vm.SellMembershipConfigured(sub, config.Price, config.Prorata, config.Begin,
                    config.End, config.AutoEnd, config.Visits);
        }

        private void PayOutstanding_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + ((this.DataContext as SellViewModel)?.SelectedMember?.MemberId ?? 0), nameof(PayOutstanding_Click));
            var vm = this.DataContext as SellViewModel;
            if (vm is null)
                return;
            // Only rows tagged with a MemberSubscription are added to the cart. The amount comes
            // from the dialog's callback.
            var win = new OutstandingPaymentsWindow(vm.OutstandingTotalFmt, vm.GetOutstandingRows(),
                (object tag, decimal amount) =>
                {
                    if (tag is MemberSubscription ms)
                        vm.AddOutstandingToCart(ms, amount);
                })
            {
                Owner = Club_Desk.MainWindow.GetWindow(this)
            };
            win.ShowDialog();
        }

        // ------------------------------------------------------------------ Bestelling doorsturen / parkeren

        private void TableButton_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("regels " + ((this.DataContext as SellViewModel)?.CartCount ?? 0), nameof(TableButton_Click));
            var vm = this.DataContext as SellViewModel;
            if (vm is null || !vm.HasItems)
                return;
            var app = Application.Current as App;
            // When connected and hosted in MainWindow, the floor plan picks the table. After
            // sending, it returns to the sell screen. The list dialog below is the fallback.
            if (!App.UiPreview && app?.ConnectedUser != null
                && Club_Desk.MainWindow.GetWindow(this) is MainWindow openTable)
            {
                openTable.PickTableForOrder($"{vm.CartCount} items · {vm.TotalFmt}",
                    tv => { vm.SendToTable(tv.Table, tv.Label); openTable.GoToSell(); });
                return;
            }
            var pool = new List<SendTableVm>();
            if (!App.UiPreview && app?.ConnectedUser != null)
            {
                // Tables without a description are labelled "T" plus their id. IsOpen follows
                // whether the table already has items.
                foreach (var t in PosFloorLoader.LoadAllTables(app.ConnectedUser))
                    pool.Add(new SendTableVm
                    {
                        Label = string.IsNullOrWhiteSpace(t.Description) ? "T" + t.Id : t.Description,
                        IsOpen = t.HasItems,
                        Table = t
                    });
            }
            else
            {
                // In preview, four sample tables are listed: T6, T8, T10 and T12. They have no
                // Table object.
                for (int n = 6; n <= 12; n += 2)
                    pool.Add(new SendTableVm { Label = "T" + n, IsOpen = false, Table = null });
            }
            var win = new SendToTableWindow(
                $"{vm.CartCount} items · {vm.TotalFmt} · kies een tafel", pool)
            {
                Owner = Club_Desk.MainWindow.GetWindow(this)
            };
            if (win.ShowDialog() == true && win.Selected != null)
                vm.SendToTable(win.Selected.Table, win.Selected.Label);
        }

        private void MemberTabButton_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + ((this.DataContext as SellViewModel)?.SelectedMember?.MemberId ?? 0) + " · regels " + ((this.DataContext as SellViewModel)?.CartCount ?? 0), nameof(MemberTabButton_Click));
            var vm = this.DataContext as SellViewModel;
            if (vm is null || !vm.HasItems)
                return;
            // An order can only go on account when a customer is selected, and only after the
            // question is confirmed.
            if (!vm.HasMember)
            {
                ConfirmWindow.Info(Club_Desk.MainWindow.GetWindow(this), T.Get("lblChooseCustomer"),
                    T.Get("msgSelectCustomerFirst"), "OK", "\uF0D3", "Warn");
                return;
            }
            if (!ConfirmWindow.Ask(Club_Desk.MainWindow.GetWindow(this), T.Get("lblOnAccount"),
                    "Ben je zeker dat je deze bestelling (" + vm.CartCount + " items · " + vm.TotalFmt + ") op de rekening van " + vm.Customer.Name + " wil zetten?",
                    T.Get("lblOnAccount"), "Annuleren", "\uE540", "Accent"))
                return;
            vm.SendToMemberTab();
        }

        private void StaffTabButton_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("regels " + ((this.DataContext as SellViewModel)?.CartCount ?? 0), nameof(StaffTabButton_Click));
            var vm = this.DataContext as SellViewModel;
            if (vm is null || !vm.HasItems)
                return;
            // The staff tab goes to whichever employee logs in through the dialog.
            var win = new EmployeeLoginWindow((Application.Current as App).ConnectedUser, true)
            {
                Owner = Club_Desk.MainWindow.GetWindow(this)
            };
            if (win.ShowDialog() == true)
                vm.SendToStaffTab(win.Result);
        }

        private void ParkButton_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("regels " + ((this.DataContext as SellViewModel)?.CartCount ?? 0), nameof(ParkButton_Click));
            var vm = this.DataContext as SellViewModel;
            if (vm is null || !vm.HasItems)
                return;
            // The customer name is read before Park runs, so the toast names the customer of the
            // order that was just parked.
            var cname = vm.Customer?.Name;
            if (vm.Park())
                (Club_Desk.MainWindow.GetWindow(this) as MainWindow)?.Toast(!string.IsNullOrWhiteSpace(cname) ? T.Get("msgOrderParkedName", cname) : T.Get("msgOrderParked"));
        }

        private void SplitButton_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("regels " + ((this.DataContext as SellViewModel)?.CartCount ?? 0), nameof(SplitButton_Click));
            var vm = this.DataContext as SellViewModel;
            if (vm is null || !vm.HasItems)
                return;
            // With nothing left to pay, a toast replaces the split dialog. A split is only applied
            // when the dialog returns at least one part.
            if (vm.AmountDue <= 0)
            {
                (Club_Desk.MainWindow.GetWindow(this) as MainWindow)?.Toast(T.Get("msgSplitNothingToDivide"));
                return;
            }
            var win = new SplitPayWindow(vm.AmountDue, vm.SplitTenders) { Owner = Club_Desk.MainWindow.GetWindow(this) };
            if (win.ShowDialog() == true && win.Result != null && win.Result.Count > 0)
                vm.PaySplit(win.Result);
        }

        private void ParkedButton_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("geparkeerd " + ParkedOrders.Items.Count, nameof(ParkedButton_Click));
            var vm = this.DataContext as SellViewModel;
            if (vm is null || ParkedOrders.Items.Count == 0)
                return;
            var rows = new List<SubPickRow>();
            // Each parked order becomes a row: the customer name or a walk-in label, the item
            // count, the time it was parked with the employee when one is known, and the total.
            // The ParkedOrder itself is kept as the Tag so the chosen row can be unparked.
            foreach (ParkedOrder p in ParkedOrders.Items)
            {
                rows.Add(new SubPickRow
                {
                    Title = string.IsNullOrWhiteSpace(p.Customer?.Name) ? T.Get("lblWalkIn") : p.Customer.Name,
                    Subtitle = p.Count + " items · " + p.ParkedAt.ToString("HH:mm") + (string.IsNullOrWhiteSpace(p.EmployeeName) ? "" : " · " + p.EmployeeName),
                    AmountFmt = Currency.Fmt(p.Total),
                    Amount = p.Total,
                    Tag = p
                });
            }
            var win = new SubPickerWindow(T.Get("lblParkedOrders"), rows, "\uE1A2") { Owner = Club_Desk.MainWindow.GetWindow(this) };
            if (win.ShowDialog() == true && win.SelectedTag is ParkedOrder po)
                vm.Unpark(po);
        }
    }
}
