/*
 * Runs a bar point-of-sale screen. It loads the pages and tiles of the chosen sale point's layout,
 * builds a cart of lines for one member, and settles that cart against vouchers, member credit,
 * card terminals and other pay methods. The UI calls the public methods and fills the delegate
 * fields (Ask, Warn, RequestAmount, ChooseTenders, CollectOnDevice and others), which this class
 * calls whenever it needs a choice or has something to report. Initialise runs first to pick the
 * sale point, groups, pay methods and member. Checkout, PayWith and PayWithCredit all end in
 * Settle, whose _settling flag freezes member and cart while SettleCore books the bill, prints and
 * resets. A separate edit mode snapshots pages and tiles, lets the user change them, and then
 * either saves or restores.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// Most read-only properties have no backing field and are computed on each read, so every
    /// method that changes their inputs raises their names by hand through OnPropertyChanged (see
    /// Totals, MemberChanged and RefreshAccess).
    /// </summary>
    public sealed class BarViewModel : ObservableObject
    {
        /// <summary>
        /// Every lookup, booking and parameter read goes through _user; the club and employee are
        /// read from it again on each access through the Club and Emp properties below.
        /// </summary>
        readonly ConnectedUser _user;
        /// <summary>
        /// May be null; each read or write of PosPointId is null-checked and wrapped in try, so a
        /// settings failure never stops the screen from loading.
        /// </summary>
        readonly ClientSettings _settings;

        /// <summary>
        /// The sale point whose layout, ticket printer and id drive tiles, receipts and bookings;
        /// it stays null when the user has no sale points, and PosPointId then falls back to 1.
        /// </summary>
        PosPoint _point;
        /// <summary>
        /// Customer of the current sale; AddItem, the top-up, voucher and pay actions and
        /// SettleCore refuse to go on while it is null (see RequireMember).
        /// </summary>
        Member _member;

        /// <summary>
        /// Pages shown as tabs, each holding its tiles; LoadLayout rebuilds it, and edit mode
        /// reorders, adds and removes entries until ExitEditMode saves or restores them.
        /// </summary>
        public ObservableCollection<BarGroupVm> Groups { get; } = new ObservableCollection<BarGroupVm>();
        /// <summary>
        /// Lines of the sale being built; its CollectionChanged handler, set in the constructor,
        /// keeps totals, access flags and the customer display in step.
        /// </summary>
        public ObservableCollection<BarCartLine> Cart { get; } = new ObservableCollection<BarCartLine>();
        /// <summary>
        /// Only pay methods with access for the current club and with ShowMemberSub set; the first
        /// two are the quick buttons.
        /// </summary>
        public ObservableCollection<BarPayMethodVm> PayMethods { get; } = new ObservableCollection<BarPayMethodVm>();
        /// <summary>
        /// Filled from the user's sale points by Initialise; an exception while reading them leaves
        /// the list empty.
        /// </summary>
        public ObservableCollection<PosPoint> PosPoints { get; } = new ObservableCollection<PosPoint>();

        /// <summary>
        /// -1 means there is no previous member; SetMemberId and ClearMember store the outgoing
        /// member id here so PreviousMember can switch back.
        /// </summary>
        int _previousMemberId = -1;

        public BarViewModel(ConnectedUser aUser, ClientSettings aSettings)
        {
            _user = aUser;
            _settings = aSettings;
            // Any add, remove or clear of the cart re-hooks line change handlers, raises the
            // totals and refreshes access flags, because CanSell depends on Cart.Count.
            Cart.CollectionChanged += delegate { CartChanged(); };
        }

        Club Club { get { return _user.CurrentClub; } }
        /// <summary>
        /// 0 when no club is current; this 0 is then used for parameter reads, pay method access
        /// and bookings alike.
        /// </summary>
        int ClubId { get { return Club?.Id ?? 0; } }
        Employee Emp { get { return _user.CurrentEmployee; } }
        string EmpName { get { return Emp?.FullName ?? string.Empty; } }
        /// <summary>
        /// Falls back to 1, the same default Initialise uses when the stored sale point is not
        /// available.
        /// </summary>
        int PosPointId { get { return _point?.Id ?? 1; } }

        /// <summary>
        /// A null value or any exception gives an empty string, so each caller's check takes its
        /// default branch when a parameter is missing: ShowCoupon stays on unless the value is "0",
        /// while CanDiscount stays off unless it is "1".
        /// </summary>
        string Param(string aName)
        {
            try { return _user.GetParameterValue(aName, ClubId) ?? string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Formatting lives in BarCartLine.Money so cart lines and totals show amounts the same
        /// way; aRule is passed through unchanged.
        /// </summary>
        static string Money(decimal d, bool aRule = false)
        {
            return BarCartLine.Money(d, aRule);
        }

        /// <summary>
        /// Lowercases only the first character in the current culture, so a label such as "Opladen"
        /// becomes "opladen" when it follows other text; null and empty strings are returned
        /// unchanged.
        /// </summary>
        static string Lower(string s)
        {
            return string.IsNullOrEmpty(s) ? s : s.Substring(0, 1).ToLower(CultureInfo.CurrentCulture) + s.Substring(1);
        }

        /// <summary>
        /// Builds the quick amounts for the received-money prompt: for each step of 10, 50 and 100,
        /// the next multiple strictly above the total, with duplicates dropped. A total of zero or
        /// less gives an empty array.
        /// </summary>
        public static decimal[] RoundUps(decimal aTotal)
        {
            List<decimal> lResult = new List<decimal>();
            if (aTotal <= 0)
                return lResult.ToArray();

            foreach (decimal step in new[] { 10m, 50m, 100m })
            {
                // For 23.40 the steps give 30, 50 and 100. For 50.00 the 10-step ceiling is 50,
                // which is not above the total, so it becomes 60; the 50-step gives 100 the same
                // way, and the 100-step's 100 is then a duplicate, so the result is 60 and 100.
                decimal lUp = Math.Ceiling(aTotal / step) * step;
                if (lUp <= aTotal)
                    lUp += step;

                // Duplicates appear when a larger step lands on a value a smaller one already
                // produced, as in the 50.00 example.
                if (!lResult.Contains(lUp))
                    lResult.Add(lUp);
            }

            return lResult.ToArray();
        }

        /// <summary>
        /// Searches the tiles of all pages: a tile matches when its name contains the text, or when
        /// its item barcode equals the text exactly, case-insensitively. An empty or blank text
        /// returns an empty list rather than every tile.
        /// </summary>
        public List<BarTileVm> SearchTiles(string aText)
        {
            string lText = (aText ?? string.Empty).Trim();
            if (lText.Length == 0)
                return new List<BarTileVm>();

            // Alle artikelen van alle tabs, ook die niet op het scherm staan.
            CompareInfo lCompare = CultureInfo.CurrentCulture.CompareInfo;
            // IgnoreNonSpace makes accents and other diacritics count as equal, so "cafe" finds
            // "Café"; IgnoreCase makes the name match case-insensitive.
            const CompareOptions lOptions = CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace;

            // An item placed on several pages appears once: GroupBy on ItemId keeps the first tile
            // in page order, and the final list is sorted by name in the current culture.
            List<BarTileVm> lResult = Groups
                .SelectMany(g => g.Tiles)
                .Where(x => lCompare.IndexOf(x.Name ?? string.Empty, lText, lOptions) >= 0
                            || string.Equals((x.Item.Barcode ?? string.Empty).Trim(), lText, StringComparison.OrdinalIgnoreCase))
                .GroupBy(x => x.ItemId)
                .Select(x => x.First())
                .OrderBy(x => x.Name, StringComparer.CurrentCultureIgnoreCase)
                .ToList();

            return lResult;
        }

        public PosPoint Point { get { return _point; } }

        public string PointName { get { return _point?.Description ?? string.Empty; } }

        public string EmployeeName { get { return EmpName; } }

        /// <summary>
        /// Lets the UI show a sale point chooser only when there is more than one point to choose
        /// from.
        /// </summary>
        public bool HasSeveralPoints { get { return PosPoints.Count > 1; } }

        /// <summary>
        /// Sets up the screen for the current user: the sale point list, the chosen point,
        /// optionally fresh multi-club stock, then layout, pay methods and the starting member,
        /// followed by change notifications for the header properties.
        /// </summary>
        public void Initialise(bool aRefreshStock = true)
        {
            // Cleared first so a repeated Initialise does not duplicate points; an exception while
            // enumerating is swallowed and leaves whatever points were added by then.
            PosPoints.Clear();
            try
            {
                foreach (PosPoint p in _user.PosPoints)
                    PosPoints.Add(p);
            }
            catch { }

            // The stored sale point id is used when it can be read, and 1 otherwise.
            int lId = 1;
            try { lId = _settings?.PosPointId ?? 1; } catch { }

            // A stored id that is not among the user's points is replaced by 1 both here and in
            // the settings, so the next start does not look for it again.
            if (!PosPoints.Any(p => p.Id == lId))
            {
                lId = 1;
                try { if (_settings != null) _settings.PosPointId = 1; } catch { }
            }

            // Falls back to the first point when id 1 is not in the list either; with no points at
            // all _point stays null.
            _point = PosPoints.FirstOrDefault(p => p.Id == lId) ?? PosPoints.FirstOrDefault();

            // A stock refresh failure is only logged, so the screen still opens with the stock
            // figures it already has.
            if (aRefreshStock)
            {
                try { _user.PosItems.RefreshMultiClubStock(); }
                catch (Exception ex) { DebugLog.Warn("bar: multiclub-voorraad: " + ex.Message, "Bar"); }
            }

            // LoadLayout needs _point, which is set just above. SetInitialMember does nothing when
            // a member is already chosen, so a second Initialise keeps the current customer.
            LoadLayout();
            LoadPayMethods();
            SetInitialMember();

            OnPropertyChanged(nameof(Point));
            OnPropertyChanged(nameof(PointName));
            OnPropertyChanged(nameof(EmployeeName));
            OnPropertyChanged(nameof(HasSeveralPoints));
        }

        /// <summary>Laadt tegels, betaalmodi en afbeeldingen in het geheugen, zodat
        /// het scherm daarna sneller verschijnt.</summary>
        public static void Preload(ConnectedUser aUser, ClientSettings aSettings)
        {
            // Repeats Initialise's choice of sale point on a static path without changing the
            // settings, then walks the layout's groups and tiles so their data is fetched before
            // any view model exists.
            if (aUser == null)
                return;

            List<PosPoint> lPoints = new List<PosPoint>();
            try { foreach (PosPoint p in aUser.PosPoints) { lPoints.Add(p); } } catch { }

            int lId = 1;
            try { lId = aSettings?.PosPointId ?? 1; } catch { }

            // Same rule as Initialise: the stored id, or 1, and otherwise the first point.
            PosPoint lPoint = lPoints.FirstOrDefault(p => p.Id == lId) ?? lPoints.FirstOrDefault();

            try { aUser.PosItems.RefreshMultiClubStock(); }
            catch (Exception ex) { DebugLog.Warn("bar: voorlading voorraad: " + ex.Message, "Bar"); }

            try
            {
                // Every step of the walk is wrapped in try, so a broken group or tile is skipped
                // and only a failure of the whole walk is logged.
                PosLayout lLayout = lPoint?.Layout;
                if (lLayout != null)
                {
                    foreach (LayoutGroup lGroup in lLayout.LayoutGroups())
                    {
                        if (lGroup == null) continue;

                        try { aUser.PosGroups?.FindById(lGroup.GroupId); } catch { }

                        foreach (LayoutGroupItem lTile in new LayoutGroupItems(aUser, lLayout.Id, lGroup.GroupId))
                        {
                            try
                            {
                                PosItem lItem = lTile?.PosItem;
                                if (lItem != null && lItem.HasImage)
                                    _ = lItem.ImageRaw;
                            }
                            catch { }
                        }
                    }
                }

                foreach (PayMethod lPay in aUser.PayMethods) { }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("bar: voorlading: " + ex.Message, "Bar");
            }
        }

        /// <summary>
        /// Switches sale point: the choice is stored in the settings first, then only the layout is
        /// reloaded; cart, member and pay methods stay as they are. A null point is ignored.
        /// </summary>
        public void ChoosePosPoint(PosPoint aPoint)
        {
            if (aPoint == null)
                return;

            try { if (_settings != null) _settings.PosPointId = aPoint.Id; }
            catch { }

            _point = aPoint;
            LoadLayout();
            OnPropertyChanged(nameof(Point));
            OnPropertyChanged(nameof(PointName));
        }

        /// <summary>
        /// Rebuilds Groups from the current point's layout and tries to keep the page that was
        /// selected before the reload.
        /// </summary>
        public void LoadLayout()
        {
            // The key is captured before Groups.Clear so the same page can be selected again after
            // the rebuild.
            string lSelected = SelectedGroup?.Key;
            Groups.Clear();

            PosLayout lLayout = null;
            try { lLayout = _point?.Layout; }
            catch (Exception ex) { DebugLog.Warn("bar: lay-out: " + ex.Message, "Bar"); }

            // Without a point or layout the screen shows no pages, and the selection is cleared so
            // PageRows and PageColumns read 0.
            if (lLayout == null)
            {
                SelectedGroup = null;
                return;
            }

            // Pages follow the order in which LayoutGroups returns them.
            foreach (LayoutGroup lGroup in lLayout.LayoutGroups())
            {
                if (lGroup == null)
                    continue;

                PosGroup lPosGroup = null;
                try { lPosGroup = _user.PosGroups?.FindById(lGroup.GroupId); }
                catch { }

                // A layout entry whose bar group no longer exists is logged and skipped rather
                // than shown as an empty page.
                if (lPosGroup == null)
                {
                    DebugLog.Warn("bar: groep " + lGroup.GroupId + " bestaat niet meer", "Bar");
                    continue;
                }

                // A row or column count of 0 or less is shown as 1, so each page grid has at least
                // one cell.
                BarGroupVm lGroupVm = new BarGroupVm()
                {
                    LayoutId = lLayout.Id,
                    GroupId = lGroup.GroupId,
                    Name = lPosGroup.Description,
                    Rows = lGroup.RowCount > 0 ? lGroup.RowCount : 1,
                    Columns = lGroup.ColumnCount > 0 ? lGroup.ColumnCount : 1,
                    Color = GroupBrush(lPosGroup)
                };

                // Tiles come from a fresh LayoutGroupItems for this layout and group; tiles whose
                // item cannot be read are skipped.
                foreach (LayoutGroupItem lTile in new LayoutGroupItems(_user, lLayout.Id, lGroup.GroupId))
                {
                    PosItem lItem = null;
                    try { lItem = lTile?.PosItem; }
                    catch { }

                    if (lItem == null)
                        continue;

                    // Items whose data row is marked Deleted are left out; if reading the row
                    // state throws, the tile is kept.
                    try
                    {
                        if (lItem._row.RowState == System.Data.DataRowState.Deleted)
                            continue;
                    }
                    catch { }

                    BarTileVm lTileVm = new BarTileVm(lItem, lTile);
                    lGroupVm.Tiles.Add(lTileVm);
                }

                Groups.Add(lGroupVm);
            }

            // Falls back to the first page when the old page is gone, or when nothing was selected
            // before.
            SelectedGroup = Groups.FirstOrDefault(x => x.Key == lSelected) ?? Groups.FirstOrDefault();
        }

        /// <summary>
        /// Turns a bar group's stored colour into a frozen WPF brush, or null when the group has no
        /// colour or the conversion fails.
        /// </summary>
        static System.Windows.Media.Brush GroupBrush(PosGroup g)
        {
            try
            {
                if (!g.HasColor)
                    return null;

                // Only the red, green and blue parts are used, so the brush is always opaque
                // whatever alpha the stored value has.
                System.Drawing.Color c = System.Drawing.Color.FromArgb(g.Color);
                SolidColorBrush lBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(c.R, c.G, c.B));
                // Freeze makes the brush immutable, which lets WPF share it and use it off the UI
                // thread.
                lBrush.Freeze();

                return lBrush;
            }
            catch { return null; }
        }

        BarGroupVm _selectedGroup;

        /// <summary>
        /// Selecting a page marks exactly that page as IsSelected and raises PageRows and
        /// PageColumns, which follow the selected page.
        /// </summary>
        public BarGroupVm SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                // When Set reports no change, the flags and page size notifications are skipped.
                if (!Set(ref _selectedGroup, value))
                    return;

                foreach (BarGroupVm lGroup in Groups)
                    lGroup.IsSelected = (lGroup == value);

                OnPropertyChanged(nameof(PageRows));
                OnPropertyChanged(nameof(PageColumns));
            }
        }

        /// <summary>
        /// An unknown group id leaves the current page selected.
        /// </summary>
        public void SelectGroup(int aGroupId)
        {
            SelectedGroup = Groups.FirstOrDefault(g => g.GroupId == aGroupId) ?? SelectedGroup;
        }

        /// <summary>
        /// Refreshes every tile of the item on every page: stock items reload their stock for the
        /// club, timer items reload their timer state, and each tile then updates its display even
        /// if the reload threw.
        /// </summary>
        public void RefreshItem(int aItemId)
        {
            foreach (BarTileVm lTile in Groups.SelectMany(g => g.Tiles).Where(t => t.ItemId == aItemId))
            {
                try
                {
                    if (lTile.Item.StockMode == PosItem.StockModeType.StockEnabled)
                        lTile.Item.RefreshStock(ClubId);
                    else if (lTile.Item.Timer)
                        lTile.Item.RefreshStopped();
                }
                catch { }

                lTile.Refresh();
            }
        }

        /// <summary>
        /// Rebuilds the pay buttons from the user's pay methods; a failure is logged and leaves the
        /// methods added so far.
        /// </summary>
        public void LoadPayMethods()
        {
            PayMethods.Clear();

            try
            {
                foreach (PayMethod lPay in _user.PayMethods)
                {
                    // Only methods with access for the current club and with ShowMemberSub set are
                    // offered at the bar.
                    if (lPay.HasClubAccess(ClubId) && lPay.ShowMemberSub)
                        PayMethods.Add(new BarPayMethodVm(lPay));
                }
            }
            catch (Exception ex) { DebugLog.Warn("bar: betaalwijzen: " + ex.Message, "Bar"); }

            // QuickPayMethods, MorePayMethods and HasMorePay are computed from PayMethods, so they
            // are raised here by hand.
            OnPropertyChanged(nameof(QuickPayMethods));
            OnPropertyChanged(nameof(MorePayMethods));
            OnPropertyChanged(nameof(HasMorePay));
        }

        /// <summary>
        /// With pay methods A, B, C and D, A and B are the quick buttons and C and D go into the
        /// "more" list.
        /// </summary>
        public List<BarPayMethodVm> QuickPayMethods { get { return PayMethods.Take(2).ToList(); } }
        public List<BarPayMethodVm> MorePayMethods { get { return PayMethods.Skip(2).ToList(); } }
        /// <summary>
        /// The "more" menu is also shown with only two methods when vouchers are enabled, because
        /// the voucher action lives there.
        /// </summary>
        public bool HasMorePay { get { return PayMethods.Count > 2 || ShowCoupon; } }

        // Rechten van de ingelogde medewerker.
        public bool CanSell { get { return (Emp?.AllowBarTender ?? false) && Cart.Count > 0; } }
        public bool ShowCredit { get { return Club?.EnableMemberCredit ?? false; } }
        /// <summary>
        /// Requires CanSell as well, so discount is never offered on an empty cart or to an
        /// employee who may not sell.
        /// </summary>
        public bool CanDiscount { get { return CanSell && Param("bar_enable_discount") == "1"; } }

        // Parameter bartender_enable_coupon.
        public bool ShowCoupon { get { return Param("bartender_enable_coupon") != "0"; } }
        /// <summary>
        /// ShowUndo and CanUndo give the same value; both depend only on the employee's bar undo
        /// right.
        /// </summary>
        public bool ShowUndo { get { return Emp?.AllowBarUndo ?? false; } }
        public bool CanSettings { get { return Emp?.AllowPosSetting ?? false; } }
        /// <summary>
        /// A reprint needs a stored receipt and a ticket printer name on the sale point that
        /// matches an installed printer.
        /// </summary>
        public bool CanReprint { get { return (_lastReceipt != null) && ExistsPrinter(_point?.TicketPrinter); } }
        public bool CanUndo { get { return ShowUndo; } }

        /// <summary>
        /// The printer name is compared trimmed and case-insensitively against the installed
        /// printers; a blank name or any exception gives false.
        /// </summary>
        static bool ExistsPrinter(string aName)
        {
            if (string.IsNullOrWhiteSpace(aName))
                return false;
            try { return System.Drawing.Printing.PrinterSettings.InstalledPrinters.Cast<string>().Any(p => string.Equals(p.Trim(), aName.Trim(), StringComparison.OrdinalIgnoreCase)); }
            catch { return false; }
        }

        /// <summary>
        /// Raises every access flag together, because they depend on the employee, the cart and
        /// parameters, and nothing else raises them; CartChanged calls it on every cart change.
        /// </summary>
        public void RefreshAccess()
        {
            OnPropertyChanged(nameof(CanSell));
            OnPropertyChanged(nameof(ShowCredit));
            OnPropertyChanged(nameof(CanDiscount));
            OnPropertyChanged(nameof(ShowCoupon));
            OnPropertyChanged(nameof(ShowUndo));
            OnPropertyChanged(nameof(CanSettings));
            OnPropertyChanged(nameof(CanReprint));
            OnPropertyChanged(nameof(CanUndo));
            OnPropertyChanged(nameof(EmployeeName));
            OnPropertyChanged(nameof(HasMorePay));
            OnPropertyChanged(nameof(CheckoutText));
        }

        /// <summary>
        /// The Member properties below are computed from _member on each read; MemberChanged raises
        /// them all when the member is set or cleared.
        /// </summary>
        public Member Member { get { return _member; } }
        public bool HasMember { get { return _member != null; } }
        /// <summary>
        /// Without a member, the name shows the "no member selected" text.
        /// </summary>
        public string MemberName { get { return _member?.FullName ?? T.Or("msgNoMemberSelected", "Geen lid geselecteerd"); } }
        /// <summary>
        /// Empty without a member; otherwise the member id as plain text.
        /// </summary>
        public string MemberIdText { get { return _member == null ? string.Empty : _member.MemberId.ToString(); } }

        /// <summary>
        /// Empty without a member. A balance of exactly zero shows the no-credit text; any other
        /// value, negative ones included, fills {0} with RoundMoneyCurrency. A failed credit read
        /// is treated as zero.
        /// </summary>
        public string MemberBalance
        {
            get
            {
                if (_member == null)
                    return string.Empty;

                decimal lBalance = 0;
                try { lBalance = _member.Credit; }
                catch { }

                return lBalance == 0 ? T.Or("lblNotEnoughCredit", "Geen club saldo")
                                     : T.Or("lblTotalCredit", "Saldo: {0}").Replace("{0}", _user.RoundMoneyCurrency(lBalance));
            }
        }

        /// <summary>
        /// Gives two letters from the first two words of the name, one letter for a single-word
        /// name, and "?" without a member or with a blank name.
        /// </summary>
        public string MemberInitials
        {
            get
            {
                string lName = (_member?.FullName ?? string.Empty).Trim();
                if (lName.Length == 0)
                    return "?";

                // Extra spaces are dropped by RemoveEmptyEntries, so "ab  cd ef" gives "AC" and
                // "ab" gives "A".
                string[] lParts = lName.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                return (lParts.Length >= 2 ? lParts[0].Substring(0, 1) + lParts[1].Substring(0, 1) : lName.Substring(0, 1)).ToUpperInvariant();
            }
        }

        /// <summary>
        /// Null without a member, without an image, or when the image bytes cannot be converted.
        /// </summary>
        public ImageSource MemberPhoto
        {
            get
            {
                try
                {
                    return _member != null && _member.HasImage ? CheckInIcons.FromBytes(_member.ImageRaw) : null;
                }
                catch { return null; }
            }
        }

        /// <summary>
        /// True once any member has been replaced, so the "previous member" button appears.
        /// </summary>
        public bool HasPrevious { get { return _previousMemberId >= 0; } }

        /// <summary>
        /// Empty when there is no member or the club has member credit turned off; a failed credit
        /// read shows 0.
        /// </summary>
        public string MemberCreditText
        {
            get
            {
                if (_member == null || !ShowCredit)
                    return string.Empty;

                decimal lCredit = 0;
                try { lCredit = _member.Credit; }
                catch { }

                return (T.Or("LBLCREDIT", "Clubsaldo")) + " " + Money(lCredit, false);
            }
        }

        /// <summary>
        /// Set by RequireMember when an action needs a member and none is chosen, so the UI can
        /// flag the member field; cleared on every member change.
        /// </summary>
        bool _memberMissing;
        public bool MemberMissing { get { return _memberMissing; } set { Set(ref _memberMissing, value); } }

        /// <summary>
        /// Raises every property that depends on _member and then updates the customer display, so
        /// the display shows the cart together with the member's balance.
        /// </summary>
        void MemberChanged()
        {
            MemberMissing = false;
            OnPropertyChanged(nameof(Member)); OnPropertyChanged(nameof(HasMember));
            OnPropertyChanged(nameof(MemberName));
            OnPropertyChanged(nameof(MemberIdText));
            OnPropertyChanged(nameof(MemberBalance));
            OnPropertyChanged(nameof(MemberCreditText)); 
            OnPropertyChanged(nameof(MemberInitials));
            OnPropertyChanged(nameof(MemberPhoto));
            OnPropertyChanged(nameof(HasPrevious));
            ShowOnCustomerDisplay();
        }

        /// <summary>
        /// Replaces the current member and refreshes everything that depends on it; it is ignored
        /// during settling so bookings stay with the member they were checked for.
        /// </summary>
        public void SetMember(Member aMember)
        {
            // De verkochte artikelen en de gekozen klant horen bij elkaar: na
            // het starten van het afrekenen wordt de klant niet meer gewisseld.
            if (_settling)
            {
                DebugLog.Info("bar: klant wisselen genegeerd, er wordt afgerekend", "Bar");
                return;
            }

            // The member is stored before MemberChanged, because MemberChanged reads _member to
            // raise the dependent properties and to update the display.
            _member = aMember;
            MemberChanged();

            // Pas tonen bij een echte klant.
            if (aMember != null && aMember.MemberId > 0)
            {
                // MemberChanged has just shown the cart on the display; a real member (id above 0)
                // replaces that with the member view, and the flag is cleared so a later empty
                // cart does not blank the member view.
                CustomerDisplay.ShowMember(aMember);
                _displayShowsCart = false;
            }
        }

        /// <summary>
        /// Loads a member by id. It returns false and warns when the id does not exist or the
        /// lookup throws; otherwise the outgoing member becomes the previous one and the new member
        /// is set.
        /// </summary>
        public bool SetMemberId(int aId)
        {
            try
            {
                // The id is checked before a Member is built, so a typed or scanned number that
                // matches nobody gives a clear warning.
                if (!_user.MemberFactory.ExistsId(aId))
                {
                    Warn?.Invoke(T.Get("msgMemberNotFound", aId.ToString(), "", ""));
                    return false;
                }

                // Choosing the same member again keeps the stored previous member, so reloading
                // the current member does not overwrite it.
                if (_member != null && _member.MemberId != aId)
                    _previousMemberId = _member.MemberId;

                SetMember(new Member(_user, aId));
                return true;
            }
            catch (Exception ex)
            {
                Warn?.Invoke(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The member chosen when nobody is selected, from bar_default_member_id; a value that does
        /// not parse or is negative means no default, while 0 is accepted.
        /// </summary>
        int? DefaultMemberId
        {
            get
            {
                int lId;
                return int.TryParse(Param("bar_default_member_id"), out lId) && lId >= 0 ? (int?)lId : null;
            }
        }

        /// <summary>
        /// Sets the default member only when no member is chosen yet; without a default it still
        /// raises the member properties so the UI shows the empty state.
        /// </summary>
        public void SetInitialMember()
        {
            if (_member != null)
                return;

            int? lDefaultId = DefaultMemberId;
            if (!lDefaultId.HasValue)
            {
                MemberChanged();
                return;
            }

            // A default id that cannot be loaded leaves the screen with no member and a warning
            // naming the parameter.
            try { _member = new Member(_user, lDefaultId.Value); }
            catch
            {
                _member = null;
                Warn?.Invoke("Default bar member (bar_default_member_id) not found");
            }

            MemberChanged();
        }

        /// <summary>
        /// Clears the member after a sale or on request: the outgoing id is kept as previous, and
        /// the default member, if configured, takes its place.
        /// </summary>
        public void ClearMember()
        {
            if (_member != null)
                _previousMemberId = _member.MemberId;

            _member = null;

            int? lDefaultId = DefaultMemberId;
            if (lDefaultId.HasValue)
            {
                try { _member = new Member(_user, lDefaultId.Value); }
                catch
                {
                    _member = null;
                    Warn?.Invoke(string.Format("Default bar member {0} (bar_default_member_id) not found", lDefaultId));
                }
            }

            MemberChanged();
        }

        /// <summary>
        /// Goes through SetMemberId, which stores the current member as previous, so pressing it
        /// twice switches between the same two members.
        /// </summary>
        public void PreviousMember()
        {
            if (_previousMemberId >= 0)
                SetMemberId(_previousMemberId);
        }

        // Het gezochte lid wordt hier doorgegeven.
        public Func<int?> SearchMember;

        /// <summary>
        /// SearchMember returns the chosen member id, or null when the search is cancelled; a
        /// returned id is loaded through SetMemberId.
        /// </summary>
        public void SearchMembers()
        {
            int? lId = SearchMember?.Invoke();
            if (lId.HasValue)
                SetMemberId(lId.Value);
        }

        /// <summary>
        /// Handles a scanned or typed text in a fixed order: an item barcode adds that item, then a
        /// number of at most ten digits is taken as a member id, then the text is searched as a
        /// member name.
        /// </summary>
        public void Lookup(string aText)
        {
            string lText = (aText ?? string.Empty).Trim();
            if (lText.Length == 0)
                return;

            int lId;
            try
            {
                // An item barcode wins over a member id, so "12345" adds the item with that
                // barcode if one exists, and only otherwise selects member 12345.
                PosItem lItem = _user.PosItems.Cast<PosItem>().FirstOrDefault(p => !string.IsNullOrEmpty(p.Barcode) && string.Equals(p.Barcode.Trim(), lText, StringComparison.OrdinalIgnoreCase));
                if (lItem != null)
                {
                    AddItem(lItem);
                    return;
                }
            }
            catch { }

            // A ten-digit number larger than int.MaxValue fails TryParse and falls through to the
            // name search.
            if (lText.Length <= 10 && lText.All(char.IsDigit) && int.TryParse(lText, out lId))
            {
                SetMemberId(lId);
                return;
            }

            try
            {
                // The 0 is passed to GetMembersByName as is; a null result is treated as no
                // matches.
                List<MemberSmallModel> lFound = _user.MemberFactory.GetMembersByName(lText, 0) ?? new List<MemberSmallModel>();
                List<MemberSmallModel> lExact = lFound.Where(m => string.Equals((m.FullName ?? string.Empty).Trim(), lText, StringComparison.CurrentCultureIgnoreCase)).ToList();

                // One exact full-name match wins even among several hits; otherwise only a single
                // hit is accepted, so an ambiguous name warns instead of picking someone.
                MemberSmallModel lResult = lExact.Count == 1 ? lExact[0] : lFound.Count == 1 ? lFound[0] : null;
                if (lResult != null)
                    SetMemberId(lResult.Id);
                else
                    Warn?.Invoke(T.Get("msgMemberNotFound", lText, "", ""));
            }
            catch (Exception ex)
            {
                Warn?.Invoke(ex.Message);
            }
        }

        /// <summary>
        /// Ask shows a question and returns true on confirmation. When it is null, RemoveSelected
        /// does not restart a timer and Undo does nothing.
        /// </summary>
        public Func<string, bool> Ask;
        public Action<string> Warn;
        public Action<string> Inform;
        public Action CheckedIn;
        /// <summary>
        /// Gets the member id and whether the credit part should be opened.
        /// </summary>
        public Action<int, bool> OpenMember;

        /// <summary>
        /// Opens the member file through the UI callback and then reloads the same member, so
        /// changes made there (such as credit) show on the bar screen.
        /// </summary>
        public void OpenMemberFile(bool aCredit)
        {
            if (_member == null || _member.MemberId <= 0)
                return;

            OpenMember?.Invoke(_member.MemberId, aCredit);
            // The id is the same, so SetMemberId keeps the previous member and only builds a fresh
            // Member.
            SetMemberId(_member.MemberId);
        }

        /// <summary>
        /// Returns whether a member is chosen; when not, it sets MemberMissing so the UI can show
        /// why the action did nothing.
        /// </summary>
        bool RequireMember()
        {
            if (_member != null)
                return true;

            MemberMissing = true;
            return false;
        }

        /// <summary>
        /// A tile click outside edit mode: deleted items are ignored, timer items start or stop
        /// their timer, and other items go into the cart.
        /// </summary>
        public void TileClicked(BarTileVm aTile)
        {
            if (aTile == null || EditMode)
                return;

            PosItem lItem = aTile.Item;
            try
            {
                if (lItem._row.RowState == System.Data.DataRowState.Deleted)
                    return;
            }
            catch { }

            // A stopped timer is started (only when a member is chosen) and nothing is sold. A
            // running timer is stopped and then falls through to AddItem, which prices the elapsed
            // minutes.
            if (lItem.Timer)
            {
                try
                {
                    if (!lItem.TimerRunning())
                    {
                        if (_member != null)
                            lItem.StartTimer(_member.MemberId);

                        aTile.RefreshTimer();
                        return;
                    }

                    lItem.StopTimer();
                    aTile.RefreshTimer();
                }
                catch (Exception ex)
                {
                    Warn?.Invoke(ex.Message);
                    return;
                }
            }

            AddItem(lItem);
        }

        /// <summary>
        /// Builds a cart line for an item. It sets the price (fixed, alternative or asked), applies
        /// timer minutes, asks for sub-items or required information, looks up the status discount,
        /// and then either raises the quantity of a matching line or adds a new one.
        /// </summary>
        public void AddItem(PosItem aItem)
        {
            if (aItem == null)
                return;

            // During settling the cart is frozen, so an item added by a scan or a click is
            // ignored.
            if (_settling)
            {
                DebugLog.Info("bar: artikel toevoegen genegeerd, er wordt afgerekend", "Bar");
                return;
            }

            if (!RequireMember())
                return;

            string lName = aItem.Description;
            decimal lAmount;

            // Asked prices may be negative; cancelling the prompt (a null result) adds nothing.
            if (aItem.AskPrice)
            {
                AmountResult r = RequestAmount?.Invoke(new AmountRequest
                {
                    Title = T.Or("lblFreeamount", "Vrij bedrag"),
                    Subtitle = aItem.Description,
                    AllowNegative = true,
                    Primary = v => T.Or("lblAddToSale", "Toevoegen aan verkoop") + " · " + Money(v)
                });

                if (r == null)
                    return;

                lAmount = r.Amount;
            }
            else
            {
                // The alternative cost replaces the total cost whenever the item has one.
                lAmount = aItem.HasAltCost ? aItem.AltCost : aItem.TotalCost;
            }

            if (aItem.Timer)
            {
                try
                {
                    // The unit price counts per minute: 30 elapsed minutes at 0.50 give 15.00, and
                    // the line name gets "30 min." appended. If the timer times cannot be read,
                    // the plain unit price is kept.
                    decimal lMinutes = _user.RoundMoney((decimal)(aItem.TimerStopped - aItem.TimerStarted).TotalMinutes);
                    lAmount = _user.RoundMoney(lAmount * lMinutes);
                    lName = lName + " " + lMinutes + " min.";
                }
                catch { }
            }

            // Optionele subartikelen.
            try
            {
                // Items with sub-items are handed to ChooseSubItems and not added here, even after
                // a price prompt.
                if (aItem.SubItems.SubItems.Count > 0)
                {
                    ChooseSubItems?.Invoke(aItem);
                    return;
                }
            }
            catch { }

            // Verplichte informatie.
            List<PosItemInfo> lInfos = new List<PosItemInfo>();
            try
            {
                // Each chosen information text goes on a new line of the name and adds its extra
                // amount to the unit price; cancelling the choice (null) adds nothing.
                if (aItem.Infos.Infos.Count > 0)
                {
                    lInfos = ChooseInfos?.Invoke(aItem);
                    if (lInfos == null)
                        return;

                    foreach (PosItemInfo lInfo in lInfos)
                    {
                        lName += "\r\n" + lInfo.InfoText;
                        lAmount += lInfo.ExtraAmount;
                    }
                }
            }
            catch { }

            // The discount is looked up on the final unit amount, after timer and information
            // surcharges.
            decimal lPerc = StatusDiscount(aItem, lAmount);

            // Een bestaande lijn met hetzelfde artikel, prijs en korting wordt één lijn met een aantal.
            BarCartLine lExisting = Cart.FirstOrDefault(c => !c.IsCoupon && c.PosName == lName
                && c.ItemId == (aItem.IsCoupon ? -1 : aItem.Id) && c.Unit == lAmount && c.Discount == lPerc);

            // A line merges only when name (info texts and timer minutes included), item id, unit
            // price and discount all match, so the same drink with another surcharge or discount
            // stays a separate line.
            if (lExisting != null)
            {
                lExisting.Quantity++;
                Select(lExisting);
                return;
            }

            // Voucher items are stored with ItemId -1, and a timer item keeps its id in
            // TimerItemId so RemoveSelected can offer to restart the timer.
            BarCartLine lLine = new BarCartLine
            {
                ItemId = aItem.IsCoupon ? -1 : aItem.Id,
                Item = aItem,
                PosName = lName,
                Unit = lAmount,
                Discount = lPerc,
                Vat = aItem.Vat1,
                RevenueId = aItem.RevenueId,
                Revenue = aItem.Revenue,
                Popup = aItem.Popup,
                PopupDefault = aItem.PopupDefault,
                TimerItemId = aItem.Timer ? aItem.Id : 0
            };

            Cart.Add(lLine);
            Select(lLine);
        }

        /// <summary>Korting op aankoop volgens de status van het lid.</summary>
        decimal StatusDiscount(PosItem aItem, decimal aGross)
        {
            // Vouchers and sales without a member get no status discount, and a lookup failure
            // gives 0 rather than blocking the sale.
            if (aItem.IsCoupon || _member == null)
                return 0;

            try { return _user.PosItemStatuses.ReductionPercFor(aGross, aItem.Id, _member.StatusId); }
            catch { return 0; }
        }

        /// <summary>Abonnement of beurtenkaart.</summary>
        public void AddSubscriptionItem(int aPaySequenceNo, string aName, decimal aAmount, decimal aVat, int aRevenueId, bool aRevenue)
        {
            // Eén abonnement in het mandje: dubbele barcodescan geeft geen tweede termijn.
            if (Cart.Any(c => c.PaySequenceNo == aPaySequenceNo))
                return;

            // ItemId 0 and the pay sequence number mark the line as a subscription instalment,
            // which SettleCore books on the subscription; no stock is taken off.
            BarCartLine lLine = new BarCartLine
            {
                ItemId = 0,
                PaySequenceNo = aPaySequenceNo,
                PosName = aName,
                Unit = aAmount,
                Vat = aVat,
                RevenueId = aRevenueId,
                Revenue = aRevenue,
                SubstractStock = false
            };

            Cart.Add(lLine);
            Select(lLine);
        }

        /// <summary>Openstaand bedrag van een reservatie.
        /// false als de reservatie niet betaalbaar is of niets meer openstaat.</summary>
        public bool AddReservationItem(int aSetSequenceNo)
        {
            // A reservation already in the cart is not added twice.
            if (Cart.Any(c => c.SetSequenceNo == aSetSequenceNo))
                return false;

            try
            {
                // The reservation is loaded without a member here; its own member id decides which
                // member the sale is for.
                Reservation lRes = new Reservation(_user, aSetSequenceNo, (Member)null);
                if (!lRes.HasProgram || !lRes.CalendarItem.HasCost)
                {
                    Warn?.Invoke(T.Get("msgReservationNotPayable"));
                    return false;
                }

                // A stored amount is used as is; otherwise cost with reduction times quantity. For
                // cost 12 and quantity 3 the total is 36; with 10 already charged, 26 is open, and
                // the line gets quantity 3 at a unit of 26 / 3.
                decimal lTotal = lRes.Amount ?? _user.RoundMoney(lRes.CalendarItem.CostWithReduction(lRes.Member) * lRes.Quantity);
                decimal lOpen = lTotal - (lRes.AmountCharged ?? 0);
                if (lOpen <= 0)
                {
                    Warn?.Invoke(T.Get("msgReservationPaidAlready"));
                    return false;
                }

                // Eén verkoop is voor één klant: heeft de reservatie een
                // ander lid, dan wordt dat lid gekozen als er niets anders in het mandje zit.
                if (_member != null && _member.MemberId != lRes.MemberId)
                {
                    // With another member chosen and an empty cart, the reservation's member
                    // replaces them; with lines in the cart the reservation is refused, so one
                    // bill never mixes two members.
                    if (Cart.Count > 0)
                    {
                        Warn?.Invoke(T.Get("msgReservationOtherMember"));
                        return false;
                    }
                    SetMemberId(lRes.MemberId);
                }
                else if (_member == null)
                {
                    SetMemberId(lRes.MemberId);
                }

                // A quantity of 0 or less is stored as 1, and the unit is divided by the same
                // value, so quantity times unit is always the open amount.
                BarCartLine lLine = new BarCartLine
                {
                    ItemId = 0,
                    SetSequenceNo = aSetSequenceNo,
                    Quantity = Math.Max(1, lRes.Quantity),
                    PosName = lRes.CalendarItem.Description,
                    Unit = lOpen / Math.Max(1, lRes.Quantity),
                    Vat = lRes.CalendarItem.Program?.Vat ?? 0,
                    RevenueId = lRes.CalendarItem.Program?.RevenueId ?? 0,
                    Revenue = true,
                    SubstractStock = false
                };

                Cart.Add(lLine);
                Select(lLine);
                return true;
            }
            catch (Exception ex)
            {
                Warn?.Invoke(ex.Message);
                return false;
            }
        }

        BarCartLine _selected;
        /// <summary>
        /// Only Select changes it, which also keeps the lines' IsSelected flags in step.
        /// </summary>
        public BarCartLine Selected
        {
            get { return _selected; }
            private set { Set(ref _selected, value); }
        }

        /// <summary>
        /// Marks one line as selected and clears the flag on the rest; passing null deselects all
        /// lines.
        /// </summary>
        public void Select(BarCartLine aLine)
        {
            foreach (BarCartLine lLine in Cart)
                lLine.IsSelected = (lLine == aLine);

            Selected = aLine;
        }

        /// <summary>
        /// Removes the selected line and selects its neighbour: after removing index 2 the line at
        /// index 1 is selected, after removing index 0 the new first line is.
        /// </summary>
        public void RemoveSelected()
        {
            BarCartLine lLine = Selected;
            if (lLine == null)
                return;

            // Timerartikel: vragen of de timer verder mag lopen.
            if (lLine.TimerItemId > 0 && Ask != null && Ask(T.Get("lblContinueTimer", lLine.Name, "", "")))
            {
                try
                {
                    lLine.Item?.ReStartTimer();
                    RefreshItem(lLine.TimerItemId);
                }
                catch { }
            }

            // The index is taken before removal so the neighbour can be found; Math.Min keeps it
            // within the shorter cart.
            int lIndex = Cart.IndexOf(lLine);
            Cart.Remove(lLine);
            Select(Cart.Count == 0 ? null : Cart[Math.Min(Math.Max(0, lIndex - 1), Cart.Count - 1)]);
        }

        /// <summary>
        /// Changes a line's quantity by a delta, within 1 to 999; a change that would leave that
        /// range is ignored, and the line is selected either way.
        /// </summary>
        public void ChangeQuantity(BarCartLine aLine, int aDelta)
        {
            if (aLine == null || !Cart.Contains(aLine))
                return;

            Select(aLine);

            // Lines that do not allow quantity changes, or that have a quantity of 0 or less, keep
            // their quantity.
            if (!aLine.CanChangeQuantity || aLine.Quantity <= 0)
                return;

            // From quantity 1 with a delta of -1 the result 0 is refused; removing the line is a
            // separate action.
            int lValue = aLine.Quantity + aDelta;
            if (lValue < 1 || lValue > 999)
                return;

            aLine.Quantity = lValue;
        }

        /// <summary>Vraagt het aantal en zet de gekozen lijn op dat aantal.</summary>
        public void AskQuantity(BarCartLine aLine)
        {
            if (aLine == null || !Cart.Contains(aLine))
                return;

            Select(aLine);

            if (!aLine.CanChangeQuantity || aLine.Quantity <= 0)
                return;

            AmountResult lResult = RequestAmount?.Invoke(new AmountRequest
            {
                Title = T.Or("LBLQUANTITY", "Aantal"),
                Subtitle = aLine.Name,
                WholeNumber = true,
                Start = aLine.Quantity,
                Primary = v => T.Or("btnApply", "Toepassen")
            });

            if (lResult == null)
                return;

            // The entered amount is rounded to a whole number; a result outside 1 to 999 leaves
            // the quantity unchanged.
            int lValue = (int)Math.Round(lResult.Amount);
            if (lValue >= 1 && lValue <= 999)
                aLine.Quantity = lValue;
        }

        /// <summary>
        /// Goes through RemoveSelected so the timer question and the neighbour selection apply here
        /// too.
        /// </summary>
        public void RemoveLine(BarCartLine aLine)
        {
            if (aLine == null || !Cart.Contains(aLine))
                return;

            Select(aLine);
            RemoveSelected();
        }

        /// <summary>Getallen toetsen: de getypte cijfers op de gekozen lijn.
        /// Opeenvolgende cijfers binnen twee seconden vormen één aantal.</summary>
        DateTime _lastDigit = DateTime.MinValue;

        /// <summary>
        /// Typing digits sets the selected line's quantity. A digit within two seconds of the
        /// previous one is appended: quantity 2 then 5 gives 25, while 5 typed later gives 5.
        /// </summary>
        public void Digit(int aDigit)
        {
            BarCartLine lLine = Selected;
            if (lLine == null || !lLine.CanChangeQuantity || lLine.Quantity <= 0)
                return;

            string lText = aDigit.ToString();
            // The two-second window counts from the last digit, accepted or not, so quick typing
            // keeps appending.
            if (_lastDigit.AddSeconds(2) > DateTime.Now)
                lText = lLine.Quantity.ToString() + lText;

            _lastDigit = DateTime.Now;

            int lValue;
            // More than three digits is refused (25 then 0 then 1 would be 2501), as is a lone 0,
            // so the quantity stays between 1 and 999.
            if (lText.Length > 3 || lText == "0" || !int.TryParse(lText, out lValue) || lValue <= 0)
                return;

            lLine.Quantity = lValue;
        }

        /// <summary>
        /// Applies a discount percentage chosen by the UI, on the selected line or on every line;
        /// voucher lines never get one.
        /// </summary>
        public void Discount()
        {
            if (!CanDiscount)
                return;

            if (Selected == null || !Cart.Contains(Selected))
                return;

            // The UI gets the selected line's current discount as the starting value and returns
            // the new percentage and whether it applies to all lines.
            Tuple<decimal, bool> lResult = ChooseDiscount?.Invoke(Selected.Discount);
            if (lResult == null)
                return;

            // Op alle lijnen of alleen op de gekozen lijn, cadeaubonnen niet.
            List<BarCartLine> lLines = lResult.Item2
                ? Cart.Where(c => !c.IsCoupon).ToList()
                : new List<BarCartLine> { Selected };

            // The IsCoupon check also covers the selected line when "only this line" was chosen
            // and that line is a voucher.
            foreach (BarCartLine lLine in lLines)
            {
                if (lLine != null && !lLine.IsCoupon)
                    lLine.Discount = lResult.Item1;
            }
        }

        /// <summary>Clubsaldo opladen.</summary>
        public void AddCreditTopUp()
        {
            // A credit top-up needs a member, because SettleCore adds the credit to that member.
            if (!RequireMember())
                return;

            decimal lCredit = 0;
            try { lCredit = _member.Credit; }
            catch { }

            // The preview shows the balance after topping up; for a balance of 5 and an entered 20
            // it shows 25.
            AmountResult lResult = RequestAmount?.Invoke(new AmountRequest
            {
                Title = T.Or("LBLCREDIT", "Clubsaldo") + " " + Lower(T.Or("lblTopup", "Opladen")),
                Subtitle = _member.FullName + " · " + Lower(T.Or("LBLCREDIT", "Clubsaldo")) + " " + Money(lCredit),
                ShowNote = true,
                QuickAmounts = new[] { 10m, 20m, 50m, 100m },
                KeypadOnTap = true,
                Preview = v => T.Or("lblNewBalanceAfterTopUp", "Nieuw saldo na opladen") + ": " + Money(lCredit + v),
                Primary = v => Money(v) + " " + Lower(T.Or("lblTopup", "Opladen"))
            });

            // Zero, negative or cancelled amounts add nothing.
            if (lResult == null || lResult.Amount <= 0)
                return;

            // ItemId -2 marks the top-up line; no VAT, no revenue and no stock, and an optional
            // note is added on a new line of the name.
            BarCartLine lLine = new BarCartLine
            {
                ItemId = -2,
                PosName = T.Or("lblAddingCredit", "Krediet toevoegen") + (string.IsNullOrWhiteSpace(lResult.Note) ? string.Empty : "\r\n" + lResult.Note.Trim()),
                Unit = lResult.Amount,
                Vat = 0,
                Revenue = false,
                SubstractStock = false
            };

            Cart.Add(lLine);
            Select(lLine);
        }

        /// <summary>Cadeaubon verkopen.</summary>
        public void AddNewCoupon()
        {
            // De cadeaubon wordt voor deze klant geboekt.
            if (!RequireMember())
                return;

            // Same prompt shape as the top-up; the note goes to the voucher line's Note field
            // rather than its name.
            AmountResult lResult = RequestAmount?.Invoke(new AmountRequest
            {
                Title = T.Or("lblSellGiftVoucher", "Cadeaubon verkopen"),
                Subtitle = _member.FullName,
                ShowNote = true,
                QuickAmounts = new[] { 10m, 20m, 50m, 100m },
                KeypadOnTap = true,
                Primary = v => T.Or("lblCreateGiftVoucherAmount", "Cadeaubon aanmaken · {0}").Replace("{0}", Money(v))
            });

            if (lResult == null || lResult.Amount <= 0)
                return;

            // ItemId -1 marks a new voucher to be created at settling; the note becomes the
            // voucher description in BookNewCoupon.
            BarCartLine lLine = new BarCartLine
            {
                ItemId = -1,
                PosName = T.Or("lblcoupon", "Cadeaubon"),
                Note = lResult.Note ?? string.Empty,
                Unit = lResult.Amount,
                Vat = 0,
                RevenueId = 1,
                SubstractStock = false
            };

            Cart.Add(lLine);
            Select(lLine);
        }

        /// <summary>
        /// Adds a voucher chosen by the UI as a payment line; the same voucher twice only selects
        /// the existing line.
        /// </summary>
        public void UseCoupon()
        {
            // De bon wordt voor deze klant geboekt.
            if (!RequireMember())
                return;

            Coupon lCoupon = ChooseCoupon?.Invoke();
            if (lCoupon == null)
                return;

            // Voucher lines carry the voucher id in ItemId, which is how the duplicate is found.
            BarCartLine lExisting = Cart.FirstOrDefault(x => x.IsCoupon && x.ItemId == lCoupon.Id);
            if (lExisting != null)
            {
                Select(lExisting);
                return;
            }

            // The voucher line has a fixed negative total equal to the voucher's remainder;
            // SettleCore later caps what is really taken off at the amount due.
            BarCartLine lLine = new BarCartLine
            {
                ItemId = lCoupon.Id,
                IsCoupon = true,
                Coupon = lCoupon,
                PosName = T.Or("lblcoupon", "Cadeaubon") + "\r\n" + lCoupon.Key,
                FixedTotal = _user.RoundMoney(-lCoupon.Remainder),
                SubstractStock = false
            };

            Cart.Add(lLine);
            Select(lLine);
        }

        /// <summary>
        /// Net total of all lines, voucher lines included, so vouchers already lower it.
        /// </summary>
        public decimal Total { get { return Cart.Sum(c => c.Total); } }
        public string TotalText { get { return Money(Total, true); } }

        /// <summary>
        /// Sum of the lines' gross amounts; DiscountTotal is the difference between Subtotal and
        /// Total.
        /// </summary>
        public decimal Subtotal { get { return Cart.Sum(c => c.Gross); } }
        public string SubtotalText { get { return Money(Subtotal); } }

        /// <summary>
        /// Positive only when discounts lower the total; for gross 20 and total 18 it is 2, shown
        /// as "−" and the amount.
        /// </summary>
        public decimal DiscountTotal { get { return Subtotal - Total; } }
        public bool HasDiscountTotal { get { return DiscountTotal > 0; } }
        public string DiscountTotalText { get { return "−" + Money(DiscountTotal); } }

        /// <summary>
        /// The button text shows the total only when the cart has lines.
        /// </summary>
        public string CheckoutText { get { return T.Or("lbltocashier", "Afrekenen").Trim() + (Cart.Count > 0 ? " · " + TotalText : string.Empty); } }

        /// <summary>
        /// Cash handed over by the customer; reset to 0 by AskReceived and after each sale.
        /// </summary>
        decimal _received;
        public decimal Received
        {
            get { return _received; }
            set { if (Set(ref _received, value)) Totals(); }
        }

        /// <summary>
        /// HasReceived is true for any non-zero amount.
        /// </summary>
        public bool HasReceived { get { return _received != 0; } }
        public string ReceivedText { get { return Money(_received, true); } }
        /// <summary>
        /// Change is received minus total: 50 received on a total of 23.40 shows 26.60.
        /// </summary>
        public string ChangeText { get { return Money(_received - Total, true); } }
        public bool CartEmpty { get { return Cart.Count == 0; } }

        /// <summary>
        /// Removing and then adding the handler keeps exactly one subscription per line, however
        /// often the cart changes.
        /// </summary>
        void CartChanged()
        {
            foreach (BarCartLine lLine in Cart)
            {
                lLine.PropertyChanged -= Line_Changed;
                lLine.PropertyChanged += Line_Changed;
            }

            Totals();
            OnPropertyChanged(nameof(CartEmpty));
            RefreshAccess();
        }

        /// <summary>
        /// Only a change of a line's Total affects the sums, so other property changes are ignored.
        /// </summary>
        void Line_Changed(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BarCartLine.Total))
                Totals();
        }

        /// <summary>
        /// True while the customer display shows the cart, so an empty cart blanks the display only
        /// when this class put the cart there.
        /// </summary>
        bool _displayShowsCart;

        /// <summary>
        /// Raises every total and amount text together and updates the customer display.
        /// </summary>
        void Totals()
        {
            OnPropertyChanged(nameof(Total));
            OnPropertyChanged(nameof(TotalText));
            OnPropertyChanged(nameof(SubtotalText));
            OnPropertyChanged(nameof(HasDiscountTotal));
            OnPropertyChanged(nameof(DiscountTotalText));
            OnPropertyChanged(nameof(CheckoutText));
            OnPropertyChanged(nameof(HasReceived));
            OnPropertyChanged(nameof(ReceivedText));
            OnPropertyChanged(nameof(ChangeText));
            ShowOnCustomerDisplay();
        }

        /// <summary>
        /// Asks for the cash handed over, offering RoundUps of the total as quick amounts. Received
        /// is reset first, so a cancelled prompt leaves it at 0.
        /// </summary>
        public void AskReceived()
        {
            Received = 0;
            decimal lTotal = Total;

            AmountResult lResult = RequestAmount?.Invoke(new AmountRequest
            {
                Title = T.Or("lblmoneyreceived", "Bedrag ontvangen"),
                Subtitle = T.Or("lblTotal", "Totaal") + " " + Money(lTotal, true),
                QuickAmounts = RoundUps(lTotal),
                Primary = v => Money(v) + " " + Lower(T.Or("lblreceived", "Ontvangen"))
            });

            if (lResult != null)
                Received = lResult.Amount;
        }

        /// <summary>
        /// Shows the cart lines, total and member balance on the customer display, or blanks it
        /// when the cart empties.
        /// </summary>
        void ShowOnCustomerDisplay()
        {
            if (Cart.Count == 0)
            {
                // Alleen leegmaken als het winkelmandje hier getoond werd.
                if (_displayShowsCart)
                    CustomerDisplay.ShowCart(new List<Tuple<int, string, decimal>>(), 0, null);

                _displayShowsCart = false;
                return;
            }

            _displayShowsCart = true;
            decimal? lBalance = null;

            try
            {
                // The balance is shown only for a real member with a non-zero credit; a failed
                // read just leaves it out.
                if (_member != null && _member.MemberId > 0 && _member.Credit != 0)
                    lBalance = _user.RoundMoneyNoRule(_member.Credit);
            }
            catch { }

            CustomerDisplay.ShowCart(Cart.Select(c => Tuple.Create(c.Quantity, c.PosName, c.Total)).ToList(), Total, lBalance);
        }

        /// <summary>
        /// Pays with one method. A voucher method adds a voucher and settles only if vouchers then
        /// cover everything; other methods settle the rest in one tender, after asking for the cash
        /// received when needed.
        /// </summary>
        public void PayWith(PayMethod aPay)
        {
            if (!CanSell || aPay == null)
                return;

            if (!RequireMember())
                return;

            if (aPay.IsCoupon)
            {
                // The count before and after tells whether UseCoupon really added a voucher;
                // picking one already in the cart only selects it and does not settle.
                int lBefore = Cart.Count(c => c.IsCoupon);

                UseCoupon();

                // Dekt de gekozen bon alles, dan direct afrekenen.
                if (Cart.Count(c => c.IsCoupon) > lBefore && RestAfterVouchers(out decimal lVouchers) <= 0)
                    Settle(new List<BarTender>(), null);

                return;
            }

            // The rest after vouchers is what this one method pays.
            decimal lRest = RestAfterVouchers(out decimal lPayed);

            // Cash is asked for only once per sale and not when nothing is left to pay.
            if (aPay.AskReceived && _received == 0 && lRest != 0)
                AskReceived();

            // With a single tender SettleCore sets its amount again from its own voucher
            // calculation.
            Settle(new List<BarTender> { new BarTender(aPay, lRest) }, null);
        }

        /// <summary>
        /// Pays the rest from member credit with a tender that has no pay method; the credit label
        /// is passed as the pay name on the ticket.
        /// </summary>
        public void PayWithCredit()
        {
            if (!CanSell || !RequireMember() || Emp == null)
                return;

            decimal lPayed;
            Settle(new List<BarTender> { new BarTender(null, RestAfterVouchers(out lPayed)) }, T.Or("lblcredit", "Krediet"));
        }

        // Tijdens het afrekenen worden klant en mandje niet gewijzigd.
        bool _settling;

        /// <summary>
        /// ChooseSubItems takes over the adding of items that have sub-items.
        /// </summary>
        public Action<PosItem> ChooseSubItems;
        public Func<PosItem, List<PosItemInfo>> ChooseInfos;
        public Func<decimal, Tuple<decimal, bool>> ChooseDiscount;
        public Func<Coupon> ChooseCoupon;
        /// <summary>
        /// Gets the rest to pay and the voucher amount, and returns the split tenders; null or an
        /// empty list cancels the checkout.
        /// </summary>
        public Func<decimal, decimal, List<BarTender>> ChooseTenders;
        /// <summary>
        /// Collects an amount on a terminal. The result says whether it was paid and may carry
        /// another pay method, a note and a transaction id.
        /// </summary>
        public Func<PayMethod, decimal, DeviceResult> CollectOnDevice;
        /// <summary>
        /// Gets paid amount, member name, pay name, total, received and change as texts, and
        /// returns true when the ticket should be printed again.
        /// </summary>
        public Func<string, string, string, string, string, string, bool> PaymentDone;
        /// <summary>
        /// A null result means the prompt was cancelled; each caller then stops without changing
        /// anything.
        /// </summary>
        public Func<AmountRequest, AmountResult> RequestAmount;

        /// <summary>
        /// Main pay button: with one pay method it pays with that method; with vouchers covering
        /// everything it settles without tenders; otherwise the UI chooses a split.
        /// </summary>
        public void Checkout()
        {
            if (Emp == null || !RequireMember())
                return;

            if (Cart.Count == 0)
            {
                // Zonder artikelen kan niets afgerekend worden.
                Inform?.Invoke(T.Get("msgNothingToPay"));
                return;
            }

            decimal lRest = RestAfterVouchers(out decimal lVouchers);
            // With a single method, PayWith also asks for cash when the method needs it and
            // applies CanSell.
            if (PayMethods.Count == 1)
            {
                // Eén betaalmethode: direct boeken zonder split-scherm.
                PayWith(PayMethods[0].Pay);
                return;
            }

            // Alleen cadeaubonnen: de verrekening boekt de bons en opbrengsten, geen betalingen.
            if (lRest <= 0 && lVouchers > 0)
            {
                Settle(new List<BarTender>(), null);
                return;
            }

            // The split screen gets the rest after vouchers and the voucher amount.
            List<BarTender> lParts = ChooseTenders?.Invoke(lRest, lVouchers);
            if (lParts == null || lParts.Count == 0)
                return;

            Settle(lParts, null);
        }

        /// <summary>
        /// Returns the amount due after vouchers and puts the usable voucher amount in aVouchers.
        /// Items of 30 with vouchers worth 50 give 30 used and 0 due; items of -5 give 0 used and
        /// -5 due.
        /// </summary>
        decimal RestAfterVouchers(out decimal aVouchers)
        {
            decimal lTotal = Cart.Where(c => !c.IsCoupon).Sum(c => c.Total);
            decimal lVouchers = Cart.Where(c => c.IsCoupon).Sum(c => -c.Total);

            // Cadeaubonnen dekken ten hoogste het aankoopbedrag.
            aVouchers = Math.Min(Math.Max(0, lTotal), lVouchers);
            return lTotal - aVouchers;
        }

        /// <summary>
        /// Runs SettleCore with _settling set, so the member and cart cannot change and a second
        /// settle cannot start while it runs; the finally clears the flag on every return and
        /// exception.
        /// </summary>
        void Settle(List<BarTender> aParts, string aTicketPay)
        {
            if (_settling)
                return;

            _settling = true;
            try
            {
                SettleCore(aParts, aTicketPay);
            }
            finally
            {
                _settling = false;
            }
        }

        /// <summary>
        /// Books the sale. It checks the payment rules, takes off voucher amounts, collects
        /// terminal payments, creates the bill with its payment rows, and books each cart line
        /// against the payments in order. Then it expires used vouchers, prints and resets. The
        /// catch rolls back or reports, depending on how far booking got.
        /// </summary>
        void SettleCore(List<BarTender> aParts, string aTicketPay)
        {
            // Called with an empty cart, it returns without booking anything.
            if (Cart.Count == 0)
                return;

            if (!RequireMember())
                return;

            // Zonder verbinding wordt niet afgerekend.
            if (!ConnectionGuard.Test())
                return;

            // Voucher lines pay for the regular lines; only the regular lines are booked as sales.
            List<BarCartLine> lRegular = Cart.Where(c => !c.IsCoupon).ToList();
            List<BarCartLine> lCoupons = Cart.Where(c => c.IsCoupon).ToList();
            decimal lTotal = lRegular.Sum(l => l.Total);
            int lMemberId = _member.MemberId;

            // Zero tenders are dropped unless they are credit, so a credit tender keeps the credit
            // rules even before its amount is set.
            List<BarTender> lParts = (aParts ?? new List<BarTender>()).Where(p => p.Amount != 0 || p.IsCredit).ToList();
            bool lCreditPart = lParts.Any(p => p.IsCredit);
            // Vouchers cannot pay for a new voucher or for a top-up, and credit cannot pay for a
            // top-up or a new voucher; each rule stops with a warning before anything is booked.
            if (lCoupons.Count > 0)
            {
                if (lRegular.Any(l => l.IsNewCoupon))
                {
                    Warn?.Invoke(T.Or("msgVoucherNotPaidByVoucher", "Een nieuwe cadeaubon kan niet met een cadeaubon betaald worden."));
                    return;
                }
            }

            // Clubsaldo kan niet met een cadeaubon opgeladen worden.
            if (lCoupons.Count > 0)
            {
                if (lRegular.Any(l => l.IsCreditTopUp))
                {
                    Warn?.Invoke(T.Or("msgTopUpNotPaidByVoucher", "Krediet opladen kan niet met een cadeaubon."));
                    return;
                }
            }

            if (lCreditPart)
            {
                if (lRegular.Any(l => l.IsCreditTopUp))
                {
                    Warn?.Invoke(T.Or("msgTopUpNotPaidByCredit", "Krediet opladen kan niet met krediet."));
                    return;
                }
            }

            if (lCreditPart)
            {
                if (lRegular.Any(l => l.IsNewCoupon))
                {
                    Warn?.Invoke(T.Or("msgVouchersNotPaidByCredit", "Een cadeaubon kan niet met krediet betaald worden."));
                    return;
                }
            }

            // Voucher amounts to take off, in cart order, each capped at what is still due.
            List<Tuple<Coupon, decimal>> lBurned = new List<Tuple<Coupon, decimal>>();
            decimal lVoucherLeft = Math.Max(0, lTotal);

            foreach (BarCartLine lLine in lCoupons)
            {
                Coupon lCoupon;
                try { lCoupon = new Coupon(_user, lLine.ItemId); }
                catch (Exception ex) { Warn?.Invoke(ex.Message); return; }

                if (lCoupon.IsExpired || lCoupon.Remainder <= 0)
                {
                    Warn?.Invoke((T.Or("lblexpired", "Vervallen")) + ": " + lCoupon.Key);
                    return;
                }

                // For a due of 30 with vouchers of 20 and 25, the first gives 20 and the second
                // 10, leaving 15 on the second voucher; a voucher that would give nothing is left
                // out.
                decimal lUsed = Math.Min(lVoucherLeft, _user.RoundMoney(lCoupon.Remainder));
                if (lUsed > 0) lBurned.Add(Tuple.Create(lCoupon, lUsed));

                lVoucherLeft -= lUsed;
            }

            // What the tenders must cover after vouchers.
            decimal lMoney = lTotal - lBurned.Sum(v => v.Item2);

            // A single tender always takes the full remaining amount, whatever it was built with.
            if (lParts.Count == 1)
            {
                lParts[0].Amount = lMoney;
            }
            else if (lParts.Count > 1)
            {
                // A split must add up, after rounding, to the amount left after vouchers;
                // otherwise it warns with that amount and stops.
                if (_user.RoundMoney(lParts.Sum(p => p.Amount)) != _user.RoundMoney(lMoney))
                {
                    Warn?.Invoke(T.Or("msgSplitNotBalanced", "De betalingen komen niet overeen met het te betalen bedrag {0}.").Replace("{0}", Money(lMoney)));
                    return;
                }
            }

            // Without tenders only a sale fully covered by vouchers, or one of zero, can go on.
            if (lParts.Count == 0 && lMoney != 0)
            {
                Warn?.Invoke(T.Get("msgNothingToPay"));
                return;
            }

            decimal lCreditTotal = lParts.Where(p => p.IsCredit).Sum(p => p.Amount);

            // Het minimale negatieve saldo geldt ook bij een gesplitste betaling.
            if (lCreditTotal != 0)
            {
                // Member credit may go below zero only down to minus
                // bartender_min_negative_credit, which counts as 0 when it does not parse. With
                // credit 5, a credit part of 20 and a minimum of 10, 5 - 20 = -15 is below -10, so
                // the sale is refused.
                int lMin;
                int.TryParse(Param("bartender_min_negative_credit"), out lMin);
                decimal lCredit = 0;
                try { lCredit = _member.Credit; }
                catch { }
                if (lCredit - lCreditTotal < -lMin)
                {
                    Warn?.Invoke(T.Get("msgMinCreditReached", lMin.ToString(), "", ""));
                    return;
                }
            }

            // Each tender whose pay method asks for a note gets a prompt; a later answer replaces
            // an earlier one, and cancelling stops the sale before anything is taken off.
            string lNote = string.Empty;

            // Betaalwijzen met een notitie vragen die op.
            foreach (BarTender lPart in lParts.Where(p => p.Pay != null && p.Pay.ShowNote))
            {
                AmountResult lNoteResult = RequestAmount?.Invoke(new AmountRequest
                {
                    Title = lPart.Pay.Description,
                    Subtitle = T.Or("lblNeoNote", "Opmerking"),
                    ShowAmount = false,
                    ShowNote = true,
                    Primary = v => T.Or("btnNeoContinue", "Doorgaan")
                });

                if (lNoteResult == null)
                    return;

                lNote = lNoteResult.Note ?? string.Empty;
            }

            // Vouchers actually taken off so far; this list is what RefundVouchers gives back if
            // the sale stops.
            List<Tuple<Coupon, decimal>> lUsedVouchers = new List<Tuple<Coupon, decimal>>();

            // lCollected is the terminal money already taken, lFinalized means every line is
            // booked, and lBooked means something was booked outside the payment rows. The catch
            // uses all three to choose between rolling back and asking for a manual check.
            decimal lCollected = 0;
            Bill lBill = null;
            bool lFinalized = false;
            bool lBooked = false;
            int? lTransactionId = null;
            List<Coupon> lNewCoupons = new List<Coupon>();
            string lWebNote = string.Empty;

            try
            {
                // Cadeaubonnen afboeken; lukt dat niet, dan het al afgeboekte terugboeken.
                foreach (Tuple<Coupon, decimal> lBurnedCoupon in lBurned)
                {
                    // When taking an amount off a voucher fails, the vouchers already taken off
                    // are refunded and the sale stops before any terminal or bill work.
                    if (!lBurnedCoupon.Item1.SubstractAmount(lBurnedCoupon.Item2))
                    {
                        RefundVouchers(lUsedVouchers);
                        Warn?.Invoke(T.Or("msgGiftVoucherInsufficientSaleCancelled", "Onvoldoende saldo op cadeaubon {0}; verkoop geannuleerd.").Replace("{0}", lBurnedCoupon.Item1.Key));
                        return;
                    }
                    lUsedVouchers.Add(lBurnedCoupon);
                }

                // Terminalbetalingen eerst innen, voor er iets geboekt wordt.
                foreach (BarTender lTerm in lParts.ToList().Where(p => p.Pay != null && p.Pay.SendTerminal && p.Amount > 0))
                {
                    // Zonder afhandeling geldt de betaling als geslaagd.
                    DeviceResult lDevice = CollectOnDevice?.Invoke(lTerm.Pay, lTerm.Amount);
                    if (lDevice == null)
                        lDevice = new DeviceResult { Paid = true };

                    // A failed terminal payment refunds the vouchers and stops with nothing
                    // booked; when an earlier terminal part was already paid, the member history
                    // and a warning say that amount must be paid back by hand.
                    if (!lDevice.Paid)
                    {
                        RefundVouchers(lUsedVouchers);

                        if (lCollected > 0)
                        {
                            LogMember($"Gesplitste betaling gestopt bij {lTerm.Pay.Description} NADAT {Money(lCollected)} op het toestel geïnd was. Niets geboekt, bedrag handmatig terugbetalen.");
                            Warn?.Invoke(T.Or("msgSplitStoppedAfterCollected", "Gestopt bij {0} nadat {1} al op de terminal geïnd was: niets geboekt, terugbetalen.").Replace("{0}", lTerm.Pay.Description).Replace("{1}", Money(lCollected)));
                        }

                        return;
                    }

                    // Counted before the next terminal so a later failure can report exactly what
                    // was already taken.
                    lCollected += lTerm.Amount;

                    // Koos het toestel een andere betaalwijze, dan die gebruiken.
                    if (lDevice.Pay != null && lDevice.Pay.Id != lTerm.Pay.Id)
                    {
                        // The loop walks a copy of lParts, so replacing this entry with the pay
                        // method chosen on the device keeps the enumeration valid.
                        int lIndex = lParts.IndexOf(lTerm);
                        lParts[lIndex] = new BarTender(lDevice.Pay, lTerm.Amount);
                    }

                    if (!string.IsNullOrEmpty(lDevice.Note))
                        lWebNote = lDevice.Note;

                    if (lDevice.TransactionId.HasValue)
                        lTransactionId = lDevice.TransactionId;
                }

                // Zonder eigen notitie de notitie van het toestel.
                if (lNote.Length == 0)
                    lNote = lWebNote;

                // Pay method id used for voucher payment rows; 0 when there is none or it cannot
                // be read.
                int lCouponPayId = 0;
                try { lCouponPayId = _user.PayMethods.GetPayMethodCoupon()?.Id ?? 0; } 
                catch { }

                // From here on a bill exists, so a failure either rolls back this bill or reports
                // its id.
                lBill = _user.BillFactory.AddNewBill(lTotal, lMemberId, PosPointId, ClubId, EmpName);

                int lRows = 0;

                // One payment row per voucher used and one per tender; the tender rows carry the
                // terminal note.
                foreach (Tuple<Coupon, decimal> lVoucher in lBurned)
                {
                    lBill.InsertItem(lVoucher.Item2, EmpName, lCouponPayId, _user.Now.Date, null,
                        (T.Or("lblcoupon", "Cadeaubon")) + " " + lVoucher.Item1.Key, ClubId, lVoucher.Item1.Id);
                    lRows++;
                }

                foreach (BarTender lTro in lParts)
                {
                    lBill.InsertItem(lTro.Amount, EmpName, lTro.IsCredit ? 0 : lTro.Pay.Id, _user.Now.Date, null,
                        lWebNote, ClubId, null);
                    lRows++;
                }

                // Een bon zonder betalingen krijgt een lege regel.
                if (lRows == 0)
                    lBill.InsertItem(0, EmpName, lCouponPayId, _user.Now.Date, null, string.Empty, ClubId, null);

                // Per betaling: betaalwijze, cadeaubon, kredietvlag en bedrag.
                List<Tuple<int, int?, int?, decimal>> lPool = new List<Tuple<int, int?, int?, decimal>>();

                // The pool lists every payment in the order lines use them: vouchers first, then
                // tenders. Each entry holds pay method id, voucher id, a credit flag and the
                // rounded amount.
                foreach (Tuple<Coupon, decimal> lVoucher in lBurned)
                    lPool.Add(Tuple.Create(lCouponPayId, (int?)lVoucher.Item1.Id, (int?)null, _user.RoundMoney(lVoucher.Item2)));

                foreach (BarTender lTro in lParts)
                    lPool.Add(Tuple.Create(lTro.IsCredit ? _user.CreditPurchasePayId : lTro.Pay.Id, (int?)null, lTro.IsCredit ? 1 : (int?)null, _user.RoundMoney(lTro.Amount)));

                // Pay method used when there are no payments at all: the first tender's method,
                // else the credit pay method when a credit tender exists, else the voucher method.
                int lFallbackPay = lParts.FirstOrDefault()?.Pay?.Id ?? (lParts.Any(p => p.IsCredit) ? _user.CreditPurchasePayId : lCouponPayId);

                // lLeft and lIdx are shared by all cart lines, so each line continues where the
                // previous one stopped in the pool.
                List<decimal> lLeft = lPool.Select(t => t.Item4).ToList();
                int lIdx = 0;

                // Splits one line amount over the pool. For a pool of voucher 20 and cash 30 with
                // two lines of 25, the first line gets 20 from the voucher and 5 cash, and the
                // second gets the remaining 25 cash.
                List<Tuple<int, decimal>> Allocate(decimal aAmount)
                {
                    List<Tuple<int, decimal>> out2 = new List<Tuple<int, decimal>>();

                    // Nul, negatief of geen betalingen: op de huidige betaling.
                    decimal lKasBonnetje = _user.RoundMoney(aAmount);

                    // A zero or negative amount takes nothing from the pool and is put on the
                    // current payment; with an empty pool it gets index -1, which PayOf maps to
                    // the fallback pay method.
                    if (lKasBonnetje <= 0 || lPool.Count == 0)
                    {
                        out2.Add(Tuple.Create(lPool.Count == 0 ? -1 : Math.Min(lIdx, lPool.Count - 1), lKasBonnetje));
                        return out2;
                    }

                    decimal raw = lKasBonnetje;
                    while (raw > 0)
                    {
                        // When the pool runs out the remainder goes on the last payment, so every
                        // cent of the line is still booked.
                        if (lIdx >= lPool.Count)
                        {
                            // Niets meer over: de rest op de laatste betaling.
                            out2.Add(Tuple.Create(lPool.Count - 1, raw));
                            break;
                        }

                        decimal used = Math.Min(raw, lLeft[lIdx]);
                        // A fully used payment is skipped instead of producing a zero share.
                        if (used <= 0) { lIdx++; continue; }

                        out2.Add(Tuple.Create(lIdx, used));
                        lLeft[lIdx] = _user.RoundMoney(lLeft[lIdx] - used);
                        raw = _user.RoundMoney(raw - used);

                        if (lLeft[lIdx] <= 0) lIdx++;
                    }

                    return out2;
                }

                // These map a share's pool index to its pay method, voucher and credit flag; index
                // -1 gives the fallback method, no voucher and no credit.
                int PayOf(int poolIndex) => poolIndex >= 0 ? lPool[poolIndex].Item1 : lFallbackPay;
                int? CouponOf(int poolIndex) => poolIndex >= 0 ? lPool[poolIndex].Item2 : (int?)null;
                bool IsCredit(int poolIndex) => poolIndex >= 0 ? lPool[poolIndex].Item3.HasValue : false;
                // Total of real item lines (positive ItemId), used for member points.
                decimal lBarterAmount = 0;

                // Elk artikel apart boeken.
                foreach (BarCartLine lAdd in lRegular)
                {
                    // The lines are booked in cart order, which decides which payments each line
                    // uses.
                    List<Tuple<int, decimal>> lParts2 = Allocate(lAdd.Total);
                    string lOption = lAdd.OptionText;

                    // A new voucher is created and sold in one step through BookNewCoupon, using
                    // the pay method of its largest share.
                    if (lAdd.IsNewCoupon)
                    {
                        lBooked = true;
                        lNewCoupons.Add(BookNewCoupon(lAdd, PayOf(Dominant(lParts2)), lBill.Id, lMemberId, lTransactionId));
                    }
                    else if (lAdd.IsCreditTopUp)
                    {
                        // Clubsaldo opladen en aan de bon koppelen.
                        int lAfterTop = _member.AddCredit(lAdd.Total, PayOf(Dominant(lParts2)), lAdd.OptionText.Length > 0 ? lAdd.OptionText : lAdd.Name, EmpName, PosPointId, ClubId, null, null);
                        // The top-up is booked for the whole line total, and the credit entry is
                        // tied to the bill.
                        _member.SetCreditBill(lAfterTop, lBill.Id, _user.Now.Date);

                        lBooked = true;
                    }
                    else if (lAdd.SetSequenceNo > 0)
                    {
                        // Reservatie: per betaling op de reservatie boeken.
                        Reservation lRes = new Reservation(_user, lAdd.SetSequenceNo, (Member)null);

                        // Every share is paid on the reservation. A credit share first subtracts
                        // member credit and pays with the credit pay method; other shares pay with
                        // their own method and voucher.
                        foreach (Tuple<int, decimal> lPart in lParts2)
                        {
                            if (IsCredit(lPart.Item1))
                            {
                                int lSeq = _member.SubstractCredit(lPart.Item2, lAdd.Name, EmpName, PosPointId, ClubId, lAdd.SetSequenceNo);
                                lBooked = true;
                                _member.SetCreditBill(lSeq, lBill.Id, _user.Now.Date);

                                lRes.Pay(lPart.Item2, _user.CreditPurchasePayId, EmpName, "Bar " + PosPointId.ToString() + " " + lNote, null, null, PosPointId, lBill.Id, null, lSeq);
                            }
                            else
                            {
                                lRes.Pay(lPart.Item2, PayOf(lPart.Item1), EmpName, "Bar " + PosPointId.ToString() + " " + lNote, null, CouponOf(lPart.Item1), PosPointId, lBill.Id, null, null);
                            }

                            lBooked = true;
                        }

                        lBooked = true;
                    }
                    else if (lAdd.PaySequenceNo > 0)
                    {
                        // Abonnement: per betaling een betaling op het abonnement.
                        MemberSubscription lSub = new MemberSubscription(_user, lAdd.PaySequenceNo, _member);

                        // Every share becomes a payment on the subscription. A credit share
                        // subtracts member credit and pays with the credit pay method, which must
                        // exist.
                        foreach (Tuple<int, decimal> lPart in lParts2)
                        {
                            PayMethod lPay = IsCredit(lPart.Item1) ? null : _user.PayMethods.FindById(PayOf(lPart.Item1));

                            if (lPay == null)
                            {
                                int lSeq = _member.SubstractCredit(lPart.Item2, lAdd.Name, EmpName, PosPointId, ClubId, null);
                                lBooked = true;
                                _member.SetCreditBill(lSeq, lBill.Id, _user.Now.Date);

                                lPay = _user.PayMethods.FindById(_user.CreditPurchasePayId)
                                    ?? throw new InvalidOperationException("Geen betaalwijze voor clubsaldo");
                            }

                            // The subscription's pay method follows the share's method unless that
                            // is the voucher method; a failure here does not stop the payment.
                            try { if (!lPay.IsCoupon) lSub.UpdatePayMethodId(lPay.Id); }
                            catch { }

                            lSub.AddPayment(lPay, ClubId, EmpName, lPart.Item2, _user.Now, "Bar " + PosPointId.ToString() + " " + lNote,
                                null, "", null, false, CouponOf(lPart.Item1), null, PosPointId, lTransactionId, lBill.Id);
                            lBooked = true;
                        }

                        lBooked = true;
                    }
                    else
                    {
                        // Artikel: één verkooppost per betaling van dit artikel; het aantal staat op de grootste.
                        int lMain = lParts2.Select((p, i) => new { Part = p, Index = i }).OrderByDescending(x => x.Part.Item2).First().Index;

                        // One sale row per share, and only the largest share (lMain) carries the
                        // quantity, so two shares of a 3-piece line book quantity 3 once and 0
                        // once.
                        for (int lIndex = 0; lIndex < lParts2.Count; lIndex++)
                        {
                            Tuple<int, decimal> lPart = lParts2[lIndex];
                            int? lCreditSeq = null;

                            if (IsCredit(lPart.Item1))
                            {
                                lCreditSeq = _member.SubstractCredit(lPart.Item2, lAdd.Name, EmpName, PosPointId, ClubId, null);
                                _member.SetCreditBill(lCreditSeq.Value, lBill.Id, _user.Now.Date);
                                lBooked = true;
                            }

                            // The sale counts as revenue only when the line is revenue and every
                            // tender is either credit or a revenue method; credit shares pass
                            // their credit entry instead of a pay method.
                            _user.PaymentFactory.SellPosItem(lMemberId, lPart.Item2, lCreditSeq,
                                lCreditSeq.HasValue ? (int?)null : PayOf(lPart.Item1),
                                PosPointId, lAdd.ItemId, lAdd.Name, lIndex == lMain ? lAdd.Quantity : 0,
                                lAdd.Revenue && lParts.All(p => p.Pay == null || p.Pay.IsRevenue), lAdd.RevenueId, lAdd.Vat, ClubId, EmpName,
                                lBill.Id, null, null, lNote, lOption, null, null, CouponOf(lPart.Item1), null, lTransactionId,
                                null, (lAdd.Discount > 0 ? (decimal?)lAdd.Discount : null));
                        }

                        // Stock is taken off only for real items marked for it; a stock failure is
                        // logged and the sale still stands.
                        if (lAdd.ItemId > 0)
                        {
                            lBarterAmount += lAdd.Total;

                            if (lAdd.SubstractStock)
                            {
                                try { (lAdd.Item ?? new PosItem(_user, lAdd.ItemId)).SubstractStock(lAdd.Quantity, ClubId); }
                                catch (Exception ex) { DebugLog.Warn("bar: voorraad " + lAdd.ItemId + ": " + ex.Message, "Bar"); }

                                RefreshItem(lAdd.ItemId);
                            }
                        }
                    }
                }

                // Set before the post-booking steps, so from here a failure only finishes the
                // reset and reports; the bill is never rolled back.
                lFinalized = true;

                // Opgebruikte cadeaubonnen laten vervallen.
                ExpireEmptyVouchers(lUsedVouchers);
                lUsedVouchers.Clear();

                // Points are earned on item lines only, when the club has member points on; a
                // failure is only logged.
                try
                {
                    if (lBarterAmount != 0 && _user.EnableMemberPoints(ClubId))
                        _member.AddPointsForPosItemPayment(lBarterAmount, T.Or("lblArticles", "Artikels"), EmpName, lCreditPart);
                }
                catch (Exception ex) { DebugLog.Warn("bar: punten: " + ex.Message, "Bar"); }

                try { lBill.Send2Touchsystems(PosPointId); }
                catch (Exception ex) { DebugLog.Warn("bar: touchsystems: " + ex.Message, "Bar"); }

                // Without a given pay name the ticket uses the single tender's name when there are
                // no vouchers; otherwise the voucher label and the tender names are joined with "
                // + ", duplicates dropped.
                string lTicketPay = aTicketPay;
                if (lTicketPay == null)
                    lTicketPay = (lParts.Count == 1 && lBurned.Count == 0) ? lParts[0].Name
                        : string.Join(" + ", lBurned.Select(v => T.Or("lblcoupon", "Cadeaubon")).Concat(lParts.Select(p => p.Name)).Distinct());

                string lPayName = lTicketPay;

                // Printing runs before the reset, because it reads the member and the sale point.
                PrintTickets(lRegular, lPayName, lBurned, lParts);

                foreach (Coupon lNewCoupon in lNewCoupons)
                    CouponTicket(lNewCoupon);

                // Kassalade openen bij een betaalwijze die dat vraagt.
                if (lParts.Any(p => p.Pay != null && p.Pay.OpenDrawer))
                    TorveNo.Helpers.CashDrawer.Open(true);

                // The amounts and member are captured before ResetAfterSale, which clears the cart
                // and replaces the member with the default.
                decimal lPayed = lMoney;
                string lReceived = _received > 0 ? Money(_received) : null;
                string lChange = _received > 0 ? Money(_received - lMoney) : null;
                string lMemberName = _member.FullName;
                Member lDone = _member;

                ResetAfterSale();
                AutoCheckIn(lDone);

                // The UI shows the summary; when it returns true the stored ticket is printed
                // again.
                if (PaymentDone?.Invoke(Money(lPayed), lMemberName, lPayName, Money(lTotal), lReceived, lChange) == true)
                    Reprint();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("bar: afrekenen mislukt: " + ex.Message, "Bar");

                // Is er nog niets definitief geboekt, dan de bon terugdraaien.
                bool lRolled = false;

                // Rollback is tried only for a bill whose lines were not all booked and where
                // nothing was booked outside the payment rows; it deletes those rows and marks the
                // bill as no revenue.
                if (lBill != null && !lFinalized && !lBooked)
                {
                    try
                    {
                        _user.PaymentFactory.DeleteByBillId(lBill.Id);
                        lBill.SetRevenue(false, "Afrekenen mislukt");
                        lRolled = true;
                    }
                    catch (Exception rollback)
                    {
                        DebugLog.Warn("bar: rollback bon " + lBill.Id + ": " + rollback.Message, "Bar");
                    }
                }

                // Vouchers go back after a rollback, or when the failure came before the bill was
                // created; otherwise they stay taken off and are reported.
                if (lRolled || (!lFinalized && !lBooked && lBill == null))
                    RefundVouchers(lUsedVouchers);


                // A failure after all lines were booked still empties the cart, since the sale
                // exists, and warns with the bill id.
                if (lFinalized)
                {
                    // De verkoop is geboekt: mandje leegmaken en melden.
                    ResetAfterSale();
                    Warn?.Invoke(T.Or("msgSaleBookedFinaliseFailed", "Verkoop geboekt (bon {0}), maar afwerken mislukte: {2}").Replace("{0}", lBill?.Id.ToString()).Replace("{1}", string.Empty).Replace("{2}", ex.Message));
                    return;
                }

                // After a rollback the warning says whether terminal money was already taken and
                // must be paid back by hand.
                if (lRolled)
                {
                    if (lCollected > 0)
                    {
                        LogMember($"Verkoop teruggedraaid (bon {lBill.Id}) NADAT {Money(lCollected)} op het toestel geïnd was: {ex.Message}. Bedrag handmatig terugbetalen.");
                        Warn?.Invoke($"Afrekenen mislukt, bon {lBill.Id} teruggedraaid, maar {Money(lCollected)} werd al op de terminal geïnd: handmatig terugbetalen. ({ex.Message})");
                    }
                    else
                    {
                        Warn?.Invoke($"Afrekenen mislukt, niets geboekt (bon {lBill.Id} teruggedraaid): {ex.Message}");
                    }
                    return;
                }

                // A bill that could not be rolled back is reported as needing a manual check and
                // must not be settled again.
                if (lBill != null)
                {
                    LogMember($"Verkoop mislukt op bon {lBill.Id} nadat er al geboekt was: {ex.Message}. Rekening handmatig nakijken, NIET opnieuw afrekenen.");
                    Warn?.Invoke($"Afrekenen mislukt op bon {lBill.Id} nadat er al geboekt was. Niet opnieuw afrekenen, nakijken: {ex.Message}");
                }
                else if (lCollected > 0)
                {
                    LogMember($"Afrekenen mislukt NADAT {Money(lCollected)} op het toestel geïnd was: {ex.Message}. Niets geboekt, bedrag handmatig terugbetalen.");
                    Warn?.Invoke($"Afrekenen mislukt, niets geboekt, maar {Money(lCollected)} werd al op de terminal geïnd: handmatig terugbetalen. ({ex.Message})");
                }
                else
                {
                    Warn?.Invoke(ex.Message);
                }
            }
        }

        /// <summary>
        /// Creates a voucher for a new-voucher line and books its sale on the bill. The note, or
        /// else the line name, becomes the description, and a member id of 0 or less is stored as
        /// no member.
        /// </summary>
        Coupon BookNewCoupon(BarCartLine aLine, int aPayId, int aBillId, int aMemberId, int? aTransactionId = null)
        {
            Coupon lNew = _user.CouponFactory.Add(aLine.Total, EmpName,
                string.IsNullOrWhiteSpace(aLine.Note) ? aLine.Name : aLine.Note, null, ClubId, aBillId,
                aMemberId > 0 ? (int?)aMemberId : null);

            // Het webshopartikel voor cadeaubonnen bepaalt artikel en opbrengstgroep.
            PosItem lCouponItem = null;

            int lItemId;
            // The item from webshop_coupon_item_id, when set and found, gives the sale row its
            // item, description, revenue flag and VAT; without it the row has item 0, no revenue
            // and VAT 0.
            if (int.TryParse(Param("webshop_coupon_item_id"), out lItemId) && lItemId > 0)
            {
                try { lCouponItem = _user.PosItems.FindById(lItemId); }
                catch { }
            }

            // An unknown revenue group id is replaced by the lowest positive group id, if there is
            // one.
            int lRevenueId = lCouponItem?.RevenueId ?? aLine.RevenueId;
            if (_user.RevenueGroups?.FindById(lRevenueId) == null)
                lRevenueId = _user.RevenueGroups?.List.OrderBy(r => r.Id).FirstOrDefault(r => r.Id > 0)?.Id ?? lRevenueId;

            _user.PaymentFactory.SellPosItem(aMemberId, aLine.Total, null, aPayId, PosPointId,
                lCouponItem?.Id ?? 0, (lCouponItem?.Description ?? aLine.Name) + " " + lNew.Id, 1, lCouponItem?.Revenue ?? false,
                lRevenueId, lCouponItem?.Vat1 ?? 0, ClubId, EmpName,
                aBillId, null, null, (T.Or("lblcoupon", "Cadeaubon")) + " " + lNew.Id, "", null, null, null, lNew.Id, aTransactionId);

            return lNew;
        }

        /// <summary>
        /// Gives back voucher amounts by subtracting the negative amount from a freshly loaded
        /// voucher. Refunded entries leave the list; failures stay in it and are warned about and
        /// written to the member's history.
        /// </summary>
        void RefundVouchers(List<Tuple<Coupon, decimal>> aBurned)
        {
            foreach (Tuple<Coupon, decimal> lVoucher in aBurned.ToList())
            {
                bool lOk = false;
                try { lOk = new Coupon(_user, lVoucher.Item1.Id).SubstractAmount(-lVoucher.Item2); }
                catch (Exception ex) { DebugLog.Warn("bar: bon " + lVoucher.Item1.Id + " terugboeken: " + ex.Message, "Bar"); }

                if (lOk)
                {
                    aBurned.Remove(lVoucher);
                    continue;
                }

                // Terugboeken mislukt: melden en in de historiek van het lid zetten.
                Warn?.Invoke("Cadeaubon " + lVoucher.Item1.Key + ": " + Money(lVoucher.Item2) + " afgeboekt maar NIET teruggeboekt.");
                LogMember(string.Format("Cadeaubon {0}: {1} afgeboekt maar NIET teruggeboekt na afbreken", lVoucher.Item1.Id, Money(lVoucher.Item2)));
            }
        }

        // Opgebruikte cadeaubonnen vervallen vandaag.
        void ExpireEmptyVouchers(List<Tuple<Coupon, decimal>> aBurned)
        {
            // Each voucher is reloaded so its remainder after this sale is used; one with nothing
            // left gets today as its last valid date.
            foreach (Tuple<Coupon, decimal> lVoucher in aBurned)
            {
                try
                {
                    Coupon lCoupon = new Coupon(_user, lVoucher.Item1.Id);
                    if (lCoupon.Remainder > 0)
                        continue;

                    lCoupon.ValidTo = _user.Now.Date;
                    lCoupon.Update();
                }
                catch (Exception ex) { DebugLog.Warn("bar: vervaldatum bon " + lVoucher.Item1.Id + ": " + ex.Message, "Bar"); }
            }
        }

        /// <summary>
        /// Writes a line to the current member's history; any failure is swallowed so logging never
        /// breaks a sale.
        /// </summary>
        void LogMember(string aText)
        {
            try { _member?.AddHistoryLog(EmpName, "TorveNo - BAR", aText, "NEE"); }
            catch { }
        }

        /// <summary>
        /// Order matters: the cart and cash are cleared and totals raised while the member is still
        /// set, then ClearMember switches to the default member and the display's client area is
        /// blanked.
        /// </summary>
        void ResetAfterSale()
        {
            Cart.Clear();

            Select(null);
            _received = 0;

            Totals();
            ClearMember();
            CustomerDisplay.Current?.ClearClientArea();
        }

        /// <summary>Na een geslaagde verkoop het lid automatisch inchecken.</summary>
        void AutoCheckIn(Member aMember)
        {
            // Only when bar_auto_checkin_member is "1", for a real member (id above 0) who is not
            // checked in yet.
            if (Param("bar_auto_checkin_member") != "1" || aMember == null || aMember.MemberId <= 0)
                return;

            try
            {
                if (aMember.IsCheckedIn)
                    return;

                ClientDisplay lDisplay = null;
                // The display from the settings is used when it exists, else display 3 when it
                // exists, else none.
                int lPreferred = _settings?.TorveNoDisplayId ?? 0;
                if (_user.ClientDisplays.Contains(lPreferred))
                    lDisplay = _user.ClientDisplays.FindById(lPreferred);
                else if (_user.ClientDisplays.Contains(3))
                    lDisplay = _user.ClientDisplays.FindById(3);

                aMember.CheckIn(false, 0, lDisplay, Club, null, false, EmpName);
                CheckedIn?.Invoke();
            }
            catch (Exception ex) { DebugLog.Warn("bar: automatisch inchecken: " + ex.Message, "Bar"); }
        }

        /// <summary>
        /// Builds the sale receipt with lines, VAT totals and payments, keeps it for Reprint,
        /// prints QR tickets for items that need them, and prints the receipt when the sale point
        /// prints tickets. Every failure is only logged.
        /// </summary>
        void PrintTickets(List<BarCartLine> aLines, string aPayName, List<Tuple<Coupon, decimal>> aVouchers, List<BarTender> aParts)
        {
            try
            {
                var lReceipt = TorveNo.Helpers.ReceiptBuilder.New(_point?.TicketPrinter ?? string.Empty,
                    TorveNo.Helpers.ReceiptBuilder.Text("btnTicket", "Ticket") + " " + _point?.Description, "");

                TorveNo.Helpers.ReceiptBuilder.SetCustomer(lReceipt, _member, true);

                Dictionary<decimal, decimal> lVat = new Dictionary<decimal, decimal>();
                decimal lTotalAmount = 0;

                List<Tuple<PosItem, int>> lQrItems = new List<Tuple<PosItem, int>>();

                foreach (BarCartLine lLine in aLines)
                {
                    lReceipt.Lines.Add(new TorveNo.Helpers.ReceiptLineModel
                    {
                        Quantity = lLine.Quantity,
                        Name = lLine.Name,
                        Note = string.Join(" ", lLine.Options),
                        Total = _user.RoundMoney(lLine.Total),
                        VatPercent = lLine.Vat,
                        ReductionPercent = lLine.Discount
                    });

                    decimal lGross = lLine.Total;

                    decimal lShare2 = 0;
                    decimal lVat2 = 0;

                    // A subscription whose default cost has a second VAT part splits the line over
                    // both rates: with costs 60 and 40 out of 100 and a line total of 50, 30 goes
                    // to the line VAT and 20 to the second rate.
                    if (lLine.PaySequenceNo > 0)
                    {
                        try
                        {
                            Subscription lSubscription = new MemberSubscription(_user, lLine.PaySequenceNo, (Member)null).Subscription;

                            decimal? lCost2 = lSubscription.DefaultCostVat2;
                            if (lCost2.HasValue && lCost2.Value != 0)
                            {
                                decimal lTot = lSubscription.DefaultCostTotal;
                                if (lTot != 0)
                                {
                                    lGross = lSubscription.DefaultCostVat1.Value / lTot * lLine.Total;
                                    lShare2 = lCost2.Value / lTot * lLine.Total;
                                    lVat2 = lSubscription.Vat2.Value;
                                }
                            }
                        }
                        catch { }
                    }

                    TorveNo.Helpers.ReceiptBuilder.AddVat(lVat, lLine.Vat, lGross);
                    TorveNo.Helpers.ReceiptBuilder.AddVat(lVat, lVat2, lShare2);

                    lTotalAmount += lLine.Total;
                    lReceipt.TotalQuantity += lLine.Quantity;

                    // Items are looked up again by id to see whether they print QR codes; a lookup
                    // failure only skips the QR tickets.
                    if (lLine.ItemId > 0)
                    {
                        try
                        {
                            PosItem lItem = _user.PosItems.FindById(lLine.ItemId);
                            if (lItem != null && lItem.PrintQRCode)
                            {
                                // Each item with a QR code gets QR tickets for its own quantity.
                                lQrItems.Add(Tuple.Create(lItem, lLine.Quantity));
                            }
                        }
                        catch { }
                    }
                }

                lReceipt.TotalAmount = _user.RoundMoney(lTotalAmount);

                foreach (var lEntry in lVat.OrderBy(x => x.Key))
                    lReceipt.Vat.Add(new TorveNo.Helpers.ReceiptVatModel { Percent = lEntry.Key, Amount = lEntry.Value });

                lReceipt.PayMethodName = aPayName;

                // Separate payment lines appear only for a split or when vouchers were used;
                // otherwise the pay name alone is enough.
                if (aVouchers.Count > 0 || aParts.Count > 1)
                {
                    foreach (Tuple<Coupon, decimal> lVoucher in aVouchers)
                    {
                        lReceipt.Payments.Add(new TorveNo.Helpers.ReceiptPayModel { Name = (T.Or("lblcoupon", "Cadeaubon")) + " " + lVoucher.Item1.Key, Amount = _user.RoundMoney(lVoucher.Item2) });
                    }

                    foreach (BarTender lTro in aParts)
                    {
                        lReceipt.Payments.Add(new TorveNo.Helpers.ReceiptPayModel { Name = lTro.Name, Amount = _user.RoundMoney(lTro.Amount) });
                    }
                }

                // Gelijke lijnen samenvoegen op het ticket.
                if (Param("bar_aggregate_ticket") != "0")
                    TorveNo.Helpers.ReceiptPrinter.AggregateLines(lReceipt.Lines);

                // Het ticket bewaren om te herdrukken.
                _lastReceipt = lReceipt;
                // The receipt is stored before printing, so Reprint works even when the sale point
                // does not print tickets automatically.
                OnPropertyChanged(nameof(CanReprint));

                // QR-tickets voor artikelen met een QR-code.
                foreach (Tuple<PosItem, int> lQr in lQrItems)
                    if (lQr.Item2 > 0)
                        QrTickets(lQr.Item1, lQr.Item2);

                // QR tickets are printed before this; the copy count comes from
                // bar_print_tickets_nbr.
                if (_point?.PrintTicket == true)
                {
                    lReceipt.Copies = TorveNo.Helpers.ReceiptBuilder.Copies("bar_print_tickets_nbr");
                    TorveNo.Helpers.ReceiptPrinter.Print(lReceipt);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("bar: ticket: " + ex.Message, "Bar");
            }
        }

        /// <summary>
        /// Prints one QR ticket per unit sold, each valid from now for qr_code_duration_minutes (60
        /// when the value does not parse); without a member nothing is printed.
        /// </summary>
        void QrTickets(PosItem aItem, int aCount)
        {
            if (_member == null)
                return;

            int lMinutes;
            if (!int.TryParse(Param("qr_code_duration_minutes"), out lMinutes))
                lMinutes = 60;

            List<TorveNo.Helpers.ReceiptQrModel> lCodes = new List<TorveNo.Helpers.ReceiptQrModel>();

            // Each code gets its own validity time taken at creation, so codes printed in one loop
            // may differ by seconds.
            for (int i = 0; i < aCount; i++)
            {
                DateTime lValidTill = DateTime.Now.AddMinutes(lMinutes);
                QrCode lCode = _member.GetQrCode(EmpName, lValidTill, aItem.Id);

                lCodes.Add(new TorveNo.Helpers.ReceiptQrModel
                {
                    Image = ClubUtilities.GetQrImageRaw(lCode.QrString),
                    ValidUntil = lValidTill.ToString("HH:mm"),
                    Article = aItem.Description
                });
            }

            TorveNo.Helpers.ReceiptPrinter.PrintQrTickets(
                _point?.TicketPrinter ?? string.Empty, lCodes,
                TorveNo.Helpers.ReceiptBuilder.TicketHeaderLines(),
                _member.FullName, _member.MemberId);
        }

        /// <summary>
        /// Shows the new voucher's id and key, then either opens an A4 PDF or prints a voucher
        /// receipt.
        /// </summary>
        void CouponTicket(Coupon c)
        {
            try
            {
                Inform?.Invoke($"{(T.Or("lblcoupon", "Cadeaubon"))} {c.Id}: {c.Key}");

                // With coupon_print_a4 set to "1" no receipt is printed, even when the PDF is
                // empty.
                if (Param("coupon_print_a4") == "1")
                {
                    byte[] lPdf = c.GetA4Pdf();
                    if (lPdf != null && lPdf.Length > 0)
                    {
                        // PDF in de tijdelijke map openen.
                        string lPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), $"coupon_{c.Id}.pdf");
                        System.IO.File.WriteAllBytes(lPath, lPdf);
                        Process.Start(new ProcessStartInfo(lPath) { UseShellExecute = true });
                    }
                    return;
                }

                var lReceipt = TorveNo.Helpers.ReceiptBuilder.New(_point?.TicketPrinter ?? string.Empty,
                    TorveNo.Helpers.ReceiptBuilder.Text("btnTicket", "Ticket") + " " + _point?.Description, "");

                decimal lTotal = _user.RoundMoney(c.Amount);

                lReceipt.Lines.Add(new TorveNo.Helpers.ReceiptLineModel
                {
                    Quantity = 1,
                    Name = $"{(T.Or("lblcoupon", "Cadeaubon"))} {c.Id}",
                    Note = "CODE: " + c.Key,
                    Total = lTotal,
                });

                lReceipt.TotalQuantity = 1;
                lReceipt.TotalAmount = lTotal;

                // The QR code with the voucher key is added unless print_ticket_qr_code_coupon is
                // "0".
                if (Param("print_ticket_qr_code_coupon") != "0")
                {
                    lReceipt.QrCodes.Add(new TorveNo.Helpers.ReceiptQrModel
                    {
                        Image = ClubUtilities.GetQrImageRaw(c.Key),
                        Caption = (T.Or("lblcode", "Code")) + ": " + c.Key
                    });
                }

                TorveNo.Helpers.ReceiptPrinter.Print(lReceipt);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("bar: bonticket: " + ex.Message, "Bar");
            }
        }

        /// <summary>
        /// Last sale receipt; replaced after each sale and kept after the cart is reset.
        /// </summary>
        TorveNo.Helpers.ReceiptModel _lastReceipt;

        /// <summary>
        /// Prints the stored receipt once; its copy count is set to 1 in place, so later reprints
        /// also print one copy.
        /// </summary>
        public void Reprint()
        {
            if (_lastReceipt == null)
                return;

            try
            {
                _lastReceipt.Copies = 1;
                TorveNo.Helpers.ReceiptPrinter.Print(_lastReceipt);
            }
            catch (Exception ex) { Warn?.Invoke(ex.Message); }
        }

        public void OpenDrawer()
        {
            TorveNo.Helpers.CashDrawer.Open(true);
        }

        /// <summary>
        /// Records a cash movement in or out of the drawer. The prompt may change the direction, so
        /// the result's direction is used and an outgoing amount is booked negative.
        /// </summary>
        public void MoneyInOut(bool aIn)
        {
            if (Emp == null)
                return;

            AmountResult lResult = RequestAmount?.Invoke(new AmountRequest
            {
                Title = T.Or("lblMoneyInOut", "Kasmutaties"),
                AskDirection = true,
                DirectionIn = aIn,
                Reasons = new[] { T.Or("lblreturnmoney", "Wisselgeld"), T.Or("lblCashSkim", "Afroming"), T.Or("lblAdjusting", "Correctie") },
                ShowNote = true,
                QuickAmounts = new[] { 10m, 20m, 50m, 100m },
                KeypadOnTap = true,
                PrimaryDirection = (v, lIn) => T.Or(lIn ? "lblAmountIntoDrawer" : "lblAmountOutOfDrawer", lIn ? "{0} in kassa" : "{0} uit kassa").Replace("{0}", Money(v))
            });

            if (lResult == null || lResult.Amount == 0)
                return;

            aIn = lResult.In;

            try
            {
                // A null result counts as success; only an explicit non-success code stops before
                // the drawer opens.
                ReturnModel lReturn = _user.MoneyFactory.AddMoney(aIn ? lResult.Amount : -lResult.Amount, Emp, Club, PosPointId, lResult.Note ?? string.Empty);
                if (lReturn != null && lReturn.ReturnCode != ReturnCodes.Success)
                {
                    Warn?.Invoke(lReturn.Message);
                    return;
                }

                TorveNo.Helpers.CashDrawer.Open(true);
            }
            catch (Exception ex) { Warn?.Invoke(ex.Message); }
        }

        /// <summary>
        /// Reverses what is still open on the last sale made today at this sale point, after
        /// confirmation. Subscription and reservation payments are listed but left alone.
        /// </summary>
        public void Undo()
        {
            if (!ShowUndo)
                return;

            try
            {
                UndoTransactionModel lUndo = _user.PaymentFactory.GetLastTransactionToday(PosPointId, ClubId);
                if (lUndo == null)
                {
                    Inform?.Invoke(T.Or("msgNothingToUndo", "Er is vandaag nog niets verkocht aan deze kassa."));
                    return;
                }

                CounterbookBillModel lBill = _user.PaymentFactory.GetCounterbookBill(lUndo.PosSequenceId, ClubId);
                // Open lines are those with quantity left to reverse; the lines of the last
                // transaction that were already reversed are not offered again.
                List<CounterbookLineModel> lOpen = lBill.OpenLines.ToList();

                // Abonnementstermijnen en reservaties worden niet aan de bar ongedaan gemaakt.
                List<CounterbookLineModel> lFlow = lBill.Lines.Where(l => (l.IsSubscription || l.IsReservation) && !l.IsCounterbook).ToList();
                string lFlowText = lFlow.Count == 0 ? string.Empty
                    : (T.Or("msgBarUndoOwnFlow", "Een betaalde termijn van een abonnement of een reservatie wordt niet ongedaan gemaakt aan de bar; corrigeer die in de betalingen van het lid of in de planner:") + Environment.NewLine
                        + string.Join(Environment.NewLine, lFlow.Select(l => "• " + (l.Quantity > 1 ? l.Quantity.ToString() + " x " : string.Empty) + l.ItemName + "  " + _user.RoundMoneyCurrency(l.Amount))));

                if (lOpen.Count == 0)
                {
                    // Niets meer open dat aan de bar ongedaan kan worden.
                    if (lFlow.Count > 0)
                        Warn?.Invoke(lFlowText);
                    else
                        Inform?.Invoke(T.Or("msgNothingToUndo", "Er is vandaag nog niets verkocht aan deze kassa."));
                    return;
                }

                string lDesc = string.Join(", ", lOpen.Select(l => l.RemainingQuantity.ToString() + " " + l.ItemName));
                // Lines paid with credit show how much credit goes back, computed for their
                // remaining quantity.
                decimal lCredit = lOpen.Where(l => l.PaidWithCredit).Sum(l => l.AmountFor(l.RemainingQuantity));
                string lConfirm = lCredit > 0
                    ? T.Get("msgBarRemoveAndAddCredit", lDesc, _user.RoundMoneyCurrency(lCredit), lUndo.MemberName)
                    : T.Get("msgBarRemove", lDesc, lUndo.MemberName, "");

                if (lFlow.Count > 0)
                    lConfirm += Environment.NewLine + Environment.NewLine + lFlowText;

                // Without an Ask callback nothing is reversed.
                if (Ask == null || !Ask(lConfirm))
                    return;

                // The reversal is done once per pay method, voucher and credit flag, so each group is
                // refunded to the way it was paid.
                foreach (IGrouping<(bool PaidWithCredit, int PayId, int CouponId), CounterbookLineModel> lGroup in lOpen.GroupBy(l => (l.PaidWithCredit, l.PayId, l.CouponId)))
                {
                    // A group without its own voucher takes the voucher of the bill payment with
                    // the same pay method, if any.
                    CounterbookPaymentModel lPayment = lBill.Payments.FirstOrDefault(p => p.PayId == lGroup.Key.PayId);

                    CounterbookRequest lRequest = new CounterbookRequest
                    {
                        RefundToCredit = lGroup.Key.PaidWithCredit,
                        RefundPayId = lGroup.Key.PayId,
                        RefundCouponId = lGroup.Key.CouponId > 0 ? lGroup.Key.CouponId : lPayment?.CouponId ?? 0,
                        Reason = T.Or("lblUndoBar", "Ongedaan (bar)"),
                        EmployeeName = EmpName,
                        OwnerId = ClubId,
                        PosPointId = PosPointId
                    };

                    foreach (CounterbookLineModel lLine in lGroup)
                        lRequest.Lines.Add(new KeyValuePair<int, int>(lLine.PosSequenceId, lLine.RemainingQuantity));

                    _user.PaymentFactory.Counterbook(lRequest);
                }

                // Refreshes credit only when the current member is the one whose sale was
                // reversed, then raises all member properties.
                try { if (_member != null && _member.MemberId == lUndo.MemberId) _member.RefreshCredit(); }
                catch { }

                MemberChanged();
                Inform?.Invoke(T.Or("lblUndoBar", "Ongedaan") + ": " + lDesc);
            }
            catch (Exception ex) { Warn?.Invoke(ex.Message); }
        }

        bool _editMode;
        /// <summary>
        /// Changed only by EnterEditMode and ExitEditMode; TileClicked ignores clicks while it is
        /// on.
        /// </summary>
        public bool EditMode { get { return _editMode; } private set { Set(ref _editMode, value); } }

        /// <summary>
        /// GroupsChanged fires on any page change in edit mode, PageSizeChanged when the selected
        /// page's grid size changes.
        /// </summary>
        public event Action GroupsChanged;
        public event Action PageSizeChanged;

        // Paginagrootte bij het begin van het bewerken.
        readonly Dictionary<BarGroupVm, int[]> _sizeSnapshot = new Dictionary<BarGroupVm, int[]>();

        // Verwijderde tegels met hun plaats; pas bij het bewaren echt verwijderd.
        readonly List<Tuple<BarGroupVm, BarTileVm, int>> _removed = new List<Tuple<BarGroupVm, BarTileVm, int>>();

        // Verwijderde en toegevoegde pagina's, pas bij het bewaren doorgevoerd.
        readonly List<Tuple<BarGroupVm, int>> _removedGroups = new List<Tuple<BarGroupVm, int>>();
        /// <summary>
        /// New pages, which have no layout entry yet; SavePages creates them, and on cancel they
        /// simply drop out with the restored order.
        /// </summary>
        readonly List<BarGroupVm> _addedGroups = new List<BarGroupVm>();
        /// <summary>
        /// Page order at the start of editing; cancel rebuilds Groups from it, which also brings
        /// back removed pages and drops added ones.
        /// </summary>
        readonly List<BarGroupVm> _orderSnapshot = new List<BarGroupVm>();
        /// <summary>
        /// Names at the start of editing, used both to find renamed pages and to restore them.
        /// </summary>
        readonly Dictionary<BarGroupVm, string> _nameSnapshot = new Dictionary<BarGroupVm, string>();
        /// <summary>
        /// Colours at the start of editing; SavePages compares brush references, so only a newly
        /// set brush counts as a change.
        /// </summary>
        readonly Dictionary<BarGroupVm, System.Windows.Media.Brush> _colorSnapshot = new Dictionary<BarGroupVm, System.Windows.Media.Brush>();
        /// <summary>
        /// Counts down from 0, so each new page gets a unique negative temporary id (-1, -2, ...)
        /// until SavePages replaces it.
        /// </summary>
        int _newGroupId;
        /// <summary>
        /// Set by MoveGroup; forces SavePages to renumber the page order.
        /// </summary>
        bool _orderChanged;

        /// <summary>
        /// Starts editing for employees with the settings right by taking a snapshot of every tile
        /// position and span, page size, order, name and colour, so ExitEditMode can tell what
        /// changed or restore it.
        /// </summary>
        public void EnterEditMode()
        {
            if (!CanSettings || EditMode)
                return;

            foreach (BarTileVm lTile in Groups.SelectMany(g => g.Tiles))
                lTile.Snapshot = new[] { lTile.Row, lTile.Column, lTile.RowSpan, lTile.ColumnSpan };

            _sizeSnapshot.Clear();
            foreach (BarGroupVm lGroup in Groups)
                _sizeSnapshot[lGroup] = new[] { lGroup.Rows, lGroup.Columns };

            _removed.Clear();
            _removedGroups.Clear();
            _addedGroups.Clear();
            _orderSnapshot.Clear();
            _orderSnapshot.AddRange(Groups);
            _orderChanged = false;
            _nameSnapshot.Clear();
            foreach (BarGroupVm lGroup in Groups)
                _nameSnapshot[lGroup] = lGroup.Name;
            _colorSnapshot.Clear();
            foreach (BarGroupVm lPage in Groups)
                _colorSnapshot[lPage] = lPage.Color;

            EditMode = true;
            GroupsChanged?.Invoke();
        }

        /// <summary>
        /// Ends editing. Saving writes changed tiles, page sizes, removed tiles and page changes;
        /// cancelling restores the snapshot. Both paths then clear all snapshots and tracking
        /// lists.
        /// </summary>
        public void ExitEditMode(bool aSave)
        {
            if (!EditMode)
                return;

            // Tegels die tegenover vóór het bewerken veranderd zijn.
            var lChangedTiles = Groups.SelectMany(g => g.Tiles).Where(t => t.Snapshot != null
                && (t.Snapshot[0] != t.Row || t.Snapshot[1] != t.Column || t.Snapshot[2] != t.RowSpan || t.Snapshot[3] != t.ColumnSpan)).ToList();

            // Pagina's waarvan het aantal rijen of kolommen veranderde.
            var lChangedGroups = Groups.Where(g => !_addedGroups.Contains(g) && _sizeSnapshot.TryGetValue(g, out int[] sn)
                && (sn[0] != g.Rows || sn[1] != g.Columns)).ToList();

            // Een wijziging van de tabs bouwt de pagina's opnieuw op.
            bool lPageLayoutChanged = _removedGroups.Count > 0 || _addedGroups.Count > 0 || _orderChanged
                || _nameSnapshot.Any(kv => kv.Key.Name != kv.Value)
                || _colorSnapshot.Any(kv => kv.Key.Color != kv.Value);

            // All saves run in one try, so a failure warns and leaves the saves done before it in
            // place.
            if (aSave)
            {
                try
                {
                    foreach (BarTileVm lTile in lChangedTiles)
                    {
                        lTile.Layout.Row = lTile.Row;
                        lTile.Layout.Column = lTile.Column;
                        lTile.Layout.RowSpan = lTile.RowSpan;
                        lTile.Layout.ColumnSpan = lTile.ColumnSpan;

                        lTile.Layout.Update();
                    }

                    // Added pages are excluded from the size changes because SavePages writes
                    // their size when it creates their layout entry.
                    foreach (BarGroupVm lGroup in lChangedGroups)
                    {
                        LayoutGroup lLink = _user.PosLayoutGroups.FindByLayoutAndGroupId(lGroup.LayoutId, lGroup.GroupId);
                        if (lLink == null)
                            continue;

                        lLink.RowCount = lGroup.Rows;
                        lLink.ColumnCount = lGroup.Columns;
                        lLink.Update(EmpName);
                    }

                    // Removed tiles are deleted from the layout items only now, in one Update
                    // after all deletes.
                    if (_removed.Count > 0)
                    {
                        foreach (Tuple<BarGroupVm, BarTileVm, int> lRemoved in _removed)
                            _user.PosLayoutGroupItems.Delete(lRemoved.Item1.LayoutId, lRemoved.Item1.GroupId, lRemoved.Item2.ItemId);

                        _user.PosLayoutGroupItems.Update();
                    }

                    // De tegels worden bij het volgende gebruik opnieuw geladen.
                    _user.PosLayoutGroupItems = null;

                    // Page changes are saved after the tiles, and LoadLayout below then rebuilds
                    // the pages from the stored data.
                    if (lPageLayoutChanged)
                        SavePages();
                }
                catch (Exception ex) { Warn?.Invoke(ex.Message); }
            }
            else
            {
                // Alles terug naar de momentopname van vóór het bewerken.
                Groups.Clear();

                // The order snapshot is put back first, so restored names, colours and tiles land
                // on the original page objects.
                foreach (BarGroupVm lGroup in _orderSnapshot)
                    Groups.Add(lGroup);

                foreach (KeyValuePair<BarGroupVm, string> kv in _nameSnapshot)
                    kv.Key.Name = kv.Value;

                foreach (KeyValuePair<BarGroupVm, System.Windows.Media.Brush> kv in _colorSnapshot)
                    kv.Key.Color = kv.Value;

                // The selected page may have been added during editing; then the first restored
                // page is selected.
                if (SelectedGroup == null || !Groups.Contains(SelectedGroup))
                    SelectedGroup = Groups.FirstOrDefault();

                // Reinserted in reverse order so earlier indexes stay right: from A, B, C,
                // removing B and then C (both at index 1), putting C back at 1 and then B at 1
                // gives A, B, C again.
                for (int i = _removed.Count - 1; i >= 0; i--)
                {
                    Tuple<BarGroupVm, BarTileVm, int> lRemoved = _removed[i];
                    lRemoved.Item1.Tiles.Insert(Math.Min(lRemoved.Item3, lRemoved.Item1.Tiles.Count), lRemoved.Item2);
                }

                // Tiles that came back from the removed list also have snapshots, so they return
                // to their old cells too.
                foreach (BarTileVm lTile in Groups.SelectMany(g => g.Tiles).Where(t => t.Snapshot != null))
                {
                    lTile.Row = lTile.Snapshot[0];
                    lTile.Column = lTile.Snapshot[1];
                    lTile.RowSpan = lTile.Snapshot[2];
                    lTile.ColumnSpan = lTile.Snapshot[3];
                }

                // Only pages found changed are reset; pages added during editing are gone already.
                foreach (BarGroupVm lGroup in lChangedGroups)
                {
                    lGroup.Rows = _sizeSnapshot[lGroup][0];
                    lGroup.Columns = _sizeSnapshot[lGroup][1];
                }
            }

            // Snapshots are cleared on both paths so the next edit session starts from scratch.
            foreach (BarTileVm lTile in Groups.SelectMany(g => g.Tiles))
                lTile.Snapshot = null;

            _sizeSnapshot.Clear();
            _removed.Clear();
            _removedGroups.Clear();
            _addedGroups.Clear();
            _orderSnapshot.Clear();
            _orderChanged = false;
            _nameSnapshot.Clear();
            _colorSnapshot.Clear();
            EditMode = false;

            // Na het bewaren van gewijzigde pagina's de lay-out opnieuw laden.
            if (aSave && lPageLayoutChanged)
                LoadLayout();
            // Raised in every case so the UI redraws the pages after saving or cancelling.
            GroupsChanged?.Invoke();
        }

        /// <summary>Bewaart paginanamen, kleuren, volgorde en verwijderde of toegevoegde pagina's.</summary>
        void SavePages()
        {
            // Gewijzigde naam of kleur.
            foreach (BarGroupVm lGroup in Groups.Where(x => x.GroupId > 0
                && ((_nameSnapshot.TryGetValue(x, out string was) && was != x.Name)
                    || (_colorSnapshot.TryGetValue(x, out System.Windows.Media.Brush wasColor) && !ReferenceEquals(wasColor, x.Color)))))
            {
                // Saved only for pages with a real group id whose name or colour changed; a colour
                // of 0 (no colour) leaves the stored colour as it is.
                PosGroup lPosGroup = _user.PosGroups.FindById(lGroup.GroupId);
                if (lPosGroup != null)
                {
                    lPosGroup.Description = lGroup.Name;
                    int lColor = GroupArgb(lGroup);
                    if (lColor != 0) lPosGroup.Color = lColor;
                    lPosGroup.Update(EmpName);
                }
            }

            // A removed page only loses its layout entry; the bar group itself stays.
            foreach (Tuple<BarGroupVm, int> lRemoved in _removedGroups)
            {
                LayoutGroup lLink = _user.PosLayoutGroups.FindByLayoutAndGroupId(lRemoved.Item1.LayoutId, lRemoved.Item1.GroupId);
                lLink?.Delete(EmpName);
            }

            foreach (BarGroupVm lGroup in _addedGroups)
            {
                // Een nieuwe bargroep eerst aanmaken.
                if (lGroup.GroupId < 0)
                {
                    // A new group is found again by its name after the update, which works because
                    // AddNewGroup and RenameGroup keep names unique; if it is not found, the page
                    // is skipped.
                    PosGroup lNew = _user.PosGroups.AddNew();
                    lNew.Description = lGroup.Name;
                    if (GroupArgb(lGroup) != 0) lNew.Color = GroupArgb(lGroup);
                    _user.PosGroups.Update();

                    PosGroup lFound = _user.PosGroups.List.FirstOrDefault(x => string.Equals(x.Description, lGroup.Name, StringComparison.OrdinalIgnoreCase));
                    if (lFound == null)
                        continue;

                    lGroup.GroupId = lFound.Id;
                }

                // The new layout entry takes the page's current position, its size and the real
                // group id.
                LayoutGroup lLink = (LayoutGroup)(object)_user.PosLayoutGroups.AddNew();
                lLink.LayoutId = lGroup.LayoutId;
                lLink.GroupId = lGroup.GroupId;
                lLink.SequenceNo = Groups.IndexOf(lGroup) + 1;
                lLink.RowCount = lGroup.Rows;
                lLink.ColumnCount = lGroup.Columns;
                lLink.Update(EmpName);
            }

            // Tabblad houdt zijn volgorde bij in SequenceNo.
            int lSequence = 1;
            // Every page is renumbered from 1 in the current order, and only entries whose number
            // differs are updated.
            foreach (BarGroupVm lGroup in Groups)
            {
                LayoutGroup lLink = _user.PosLayoutGroups.FindByLayoutAndGroupId(lGroup.LayoutId, lGroup.GroupId);
                if (lLink != null && lLink.SequenceNo != lSequence)
                {
                    lLink.SequenceNo = lSequence;
                    lLink.Update(EmpName);
                }

                lSequence++;
            }
        }

        /// <summary>
        /// Removes a page in edit mode, only when it has no tiles; a page that already existed is
        /// remembered with its position so SavePages can delete it.
        /// </summary>
        public void RemoveGroup(int aGroupId)
        {
            if (!EditMode)
                return;

            BarGroupVm lGroup = Groups.FirstOrDefault(x => x.GroupId == aGroupId);
            if (lGroup == null)
                return;

            // Tiles have to be removed first, so removing a page never drops tiles silently.
            if (lGroup.Tiles.Count > 0)
            {
                Warn?.Invoke(T.Or("msgEmptyTabFirst", "Maak eerst de tab leeg"));
                return;
            }

            int lIndex = Groups.IndexOf(lGroup);

            // Een nieuwe tab verdwijnt gewoon; een bestaande pas bij het bewaren.
            if (!_addedGroups.Remove(lGroup))
                _removedGroups.Add(Tuple.Create(lGroup, lIndex));

            Groups.Remove(lGroup);

            // The page now at the same index is selected, or the last page when the removed one
            // was last.
            if (SelectedGroup == lGroup || SelectedGroup == null)
                SelectedGroup = Groups.ElementAtOrDefault(Math.Min(lIndex, Groups.Count - 1));

            GroupsChanged?.Invoke();
        }

        /// <summary>Kleur van een tabblad; pas bij het bewaren opgeslagen.</summary>
        public void SetGroupColor(int aGroupId, int aArgb)
        {
            // A colour of 0 is ignored, because GroupArgb uses 0 for no colour.
            if (!EditMode || aArgb == 0)
                return;

            BarGroupVm lGroup = Groups.FirstOrDefault(x => x.GroupId == aGroupId);
            if (lGroup == null)
                return;

            lGroup.Color = ColorPalette.ToBrush(aArgb);

            GroupsChanged?.Invoke();
        }

        /// <summary>Argb-kleur van een tabblad, zoals ze bewaard wordt.</summary>
        public static int GroupArgb(BarGroupVm g)
        {
            // Returns 0 when the page has no solid colour brush, which is how callers tell there
            // is nothing to save.
            return (g?.Color as System.Windows.Media.SolidColorBrush) == null ? 0 : ColorPalette.ToArgb(((System.Windows.Media.SolidColorBrush)g.Color).Color);
        }

        /// <summary>
        /// Renames a page in edit mode; blank names and names used by another bar group or page are
        /// refused.
        /// </summary>
        public void RenameGroup(int aGroupId, string aName)
        {
            if (!EditMode)
                return;

            BarGroupVm lGroup = Groups.FirstOrDefault(x => x.GroupId == aGroupId);
            if (lGroup == null)
                return;

            string lName = (aName ?? string.Empty).Trim();
            if (lName.Length == 0)
            {
                Warn?.Invoke(T.Or("msgFillInName", "Vul een naam in."));
                return;
            }

            if (lName == lGroup.Name)
                return;

            // Een naam van een bargroep mag maar één keer voorkomen.
            bool lTaken;
            // A failure while reading the existing groups counts as no clash; the check on the
            // pages on screen below still applies.
            try { lTaken = _user.PosGroups.List.Any(x => x.Id != lGroup.GroupId && string.Equals(x.Description, lName, StringComparison.OrdinalIgnoreCase)); }
            catch { lTaken = false; }

            if (lTaken || Groups.Any(x => x != lGroup && string.Equals(x.Name, lName, StringComparison.OrdinalIgnoreCase)))
            {
                Warn?.Invoke(T.Or("msgBarGroupNameExists", "Er bestaat al een bargroep met deze naam."));
                return;
            }

            lGroup.Name = lName;
            GroupsChanged?.Invoke();
        }

        /// <summary>
        /// Moves a page within the tab order in edit mode; a target outside the range is clamped,
        /// so moving to 99 puts the page last.
        /// </summary>
        public void MoveGroup(int aFrom, int aTo)
        {
            if (!EditMode || aFrom < 0 || aFrom >= Groups.Count)
                return;

            aTo = Math.Max(0, Math.Min(Groups.Count - 1, aTo));
            if (aFrom == aTo)
                return;

            Groups.Move(aFrom, aTo);
            _orderChanged = true;
            GroupsChanged?.Invoke();
        }

        /// <summary>Bargroepen die al bestaan maar nog geen pagina hebben in deze lay-out.</summary>
        public List<PosGroup> GroupsWithoutPage()
        {
            // Bar groups already on a page are left out; the result is sorted by name, or empty
            // when the list cannot be read.
            HashSet<int> lTaken = new HashSet<int>(Groups.Select(g => g.GroupId));

            try { return _user.PosGroups.List.Where(g => g != null && !lTaken.Contains(g.Id)).OrderBy(g => g.Description, StringComparer.CurrentCultureIgnoreCase).ToList(); }
            catch { return new List<PosGroup>(); }
        }

        // Lay-out voor een nieuwe pagina.
        int NewPageLayoutId
        {
            get
            {
                // New pages join the layout of the existing pages, then that of a removed page,
                // then the sale point's layout.
                BarGroupVm lGroup = Groups.FirstOrDefault();
                if (lGroup != null)
                    return lGroup.LayoutId;

                // Geen pagina's meer: de lay-out van een verwijderde pagina of van de kassa.
                return _removedGroups.FirstOrDefault()?.Item1.LayoutId ?? SafeLayoutId();
            }
        }

        /// <summary>
        /// Returns 0 when there is no layout or reading it fails; AddPage then refuses the new
        /// page.
        /// </summary>
        int SafeLayoutId()
        {
            try { return _point?.Layout?.Id ?? 0; }
            catch { return 0; }
        }

        /// <summary>Een bestaande bargroep als pagina toevoegen.</summary>
        public void AddGroup(PosGroup aGroup)
        {
            // Adding a group that already has a page is ignored.
            if (!EditMode || aGroup == null || Groups.Any(g => g.GroupId == aGroup.Id))
                return;

            // Eerder verwijderd: dezelfde pagina terugzetten.
            Tuple<BarGroupVm, int> lOwn = _removedGroups.FirstOrDefault(r => r.Item1.GroupId == aGroup.Id);
            // A page removed in this session is put back as the same object, so it is neither
            // deleted nor created when saving.
            if (lOwn != null)
            {
                _removedGroups.Remove(lOwn);
                AddPage(lOwn.Item1, false);
                return;
            }

            // Other groups get a new page with default size, marked as added.
            AddPage(new BarGroupVm { GroupId = aGroup.Id, Name = aGroup.Description, Color = GroupBrush(aGroup) }, true);
        }

        /// <summary>
        /// Adds a page for a bar group that does not exist yet; names already used by a bar group
        /// or a new page are refused.
        /// </summary>
        public void AddNewGroup(string aName)
        {
            if (!EditMode)
                return;

            string lName = (aName ?? string.Empty).Trim();
            if (lName.Length == 0)
            {
                Warn?.Invoke(T.Or("msgFillInName", "Vul een naam in."));
                return;
            }

            // De naam mag nog niet bestaan.
            bool lTaken;
            try { lTaken = _user.PosGroups.List.Any(x => string.Equals(x.Description, lName, StringComparison.OrdinalIgnoreCase)); }
            catch { lTaken = false; }

            if (lTaken || _addedGroups.Any(x => string.Equals(x.Name, lName, StringComparison.OrdinalIgnoreCase)))
            {
                Warn?.Invoke(T.Or("msgBarGroupNameExists", "Er bestaat al een bargroep met deze naam."));
                return;
            }

            // Een nieuwe bargroep krijgt een tijdelijk negatief id; pas bij het bewaren aangemaakt.
            AddPage(new BarGroupVm { GroupId = --_newGroupId, Name = lName }, true);
        }

        /// <summary>
        /// New pages get the layout id, a 3-row by 5-column grid and are tracked as added; restored
        /// pages keep their own values. Both become the selected page.
        /// </summary>
        void AddPage(BarGroupVm g, bool aNew)
        {
            if (aNew)
            {
                g.LayoutId = NewPageLayoutId;
                if (g.LayoutId <= 0)
                {
                    Warn?.Invoke(T.Or("msgNoLayoutForBarPoint", "Deze kassa heeft geen lay-out."));
                    return;
                }

                g.Rows = 3;
                g.Columns = 5;
                _addedGroups.Add(g);
            }

            Groups.Add(g);
            SelectedGroup = g;
            GroupsChanged?.Invoke();
        }

        /// <summary>
        /// Takes a tile off its page in edit mode and remembers page, tile and index, so cancelling
        /// can put it back.
        /// </summary>
        public void RemoveTile(BarTileVm aTile)
        {
            if (!EditMode || aTile == null)
                return;

            BarGroupVm lGroup = Groups.FirstOrDefault(x => x.Tiles.Contains(aTile));
            if (lGroup == null)
                return;

            // Pas bij het bewaren doorgevoerd (ExitEditMode).
            _removed.Add(Tuple.Create(lGroup, aTile, lGroup.Tiles.IndexOf(aTile)));
            lGroup.Tiles.Remove(aTile);
        }

        /// <summary>Is een gebied vrij op het grid van een pagina? Tegels in aExcept tellen niet mee.</summary>
        public bool RegionFree(BarGroupVm g, int aRow, int aColumn, int aRowSpan, int aColumnSpan, params BarTileVm[] aExcept)
        {
            // Positions are 1-based and the region must lie inside the grid: on a 3-row page a
            // tile at row 3 with span 2 ends at row 4 and is refused.
            if (g == null || aRow < 1 || aColumn < 1 || aRow + aRowSpan - 1 > g.Rows || aColumn + aColumnSpan - 1 > g.Columns)
                return false;

            foreach (BarTileVm lTile in g.Tiles)
            {
                if (aExcept != null && Array.IndexOf(aExcept, lTile) >= 0)
                    continue;

                // Two rectangles overlap when each starts before the other ends on both axes: a
                // 1x1 region at row 2, column 2 overlaps a 2x2 tile at row 1, column 1.
                if (aRow < lTile.Row + lTile.RowSpan && lTile.Row < aRow + aRowSpan
                    && aColumn < lTile.Column + lTile.ColumnSpan && lTile.Column < aColumn + aColumnSpan)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the tile covering a cell, spans included, or null; a null page also gives null.
        /// </summary>
        public BarTileVm TileAt(BarGroupVm g, int aRow, int aColumn)
        {
            return g?.Tiles.FirstOrDefault(p => aRow >= p.Row && aRow < p.Row + p.RowSpan && aColumn >= p.Column && aColumn < p.Column + p.ColumnSpan);
        }

        /// <summary>
        /// Moves a tile to a cell. On a free cell the tile must fit there; on an occupied cell the
        /// two tiles swap places when each fits in the other's spot.
        /// </summary>
        public bool MoveTile(BarTileVm aTile, int aRow, int aColumn)
        {
            BarGroupVm g = Groups.FirstOrDefault(x => x.Tiles.Contains(aTile));
            if (g == null)
                return false;

            BarTileVm lOccupant = TileAt(g, aRow, aColumn);

            // Dropping a tile on itself is not a move.
            if (ReferenceEquals(lOccupant, aTile))
                return false;

            // Bezet: de twee tegels wisselen van plaats, als beide passen.
            if (lOccupant != null)
            {
                int lSourceRow = aTile.Row, lSourceColumn = aTile.Column;
                int lTargetRow = lOccupant.Row, lTargetColumn = lOccupant.Column;

                // Both tiles are left out of the checks, so they do not block each other while
                // swapping.
                if (!RegionFree(g, lTargetRow, lTargetColumn, aTile.RowSpan, aTile.ColumnSpan, aTile, lOccupant)
                    || !RegionFree(g, lSourceRow, lSourceColumn, lOccupant.RowSpan, lOccupant.ColumnSpan, aTile, lOccupant))
                {
                    Warn?.Invoke(T.Or("msgSwapDoesNotFit", "Deze tegels passen niet op elkaars plaats."));
                    return false;
                }

                aTile.Row = lTargetRow;
                aTile.Column = lTargetColumn;
                lOccupant.Row = lSourceRow;
                lOccupant.Column = lSourceColumn;

                return true;
            }

            if (!RegionFree(g, aRow, aColumn, aTile.RowSpan, aTile.ColumnSpan, aTile))
            {
                Warn?.Invoke(T.Or("msgNoRoomThere", "Daar is geen plaats voor deze tegel."));
                return false;
            }

            aTile.Row = aRow;
            aTile.Column = aColumn;

            return true;
        }

        /// <summary>
        /// Sets a tile's position and span when the new area is free apart from the tile itself;
        /// spans below 1 are refused.
        /// </summary>
        public bool TryResize(BarTileVm aTile, int aRow, int aColumn, int aRowSpan, int aColumnSpan)
        {
            BarGroupVm g = Groups.FirstOrDefault(x => x.Tiles.Contains(aTile));
            if (g == null || aRowSpan < 1 || aColumnSpan < 1)
                return false;

            // An unchanged size counts as success without checking.
            if (aRow == aTile.Row && aColumn == aTile.Column && aRowSpan == aTile.RowSpan && aColumnSpan == aTile.ColumnSpan)
                return true;

            if (!RegionFree(g, aRow, aColumn, aRowSpan, aColumnSpan, aTile))
                return false;

            aTile.Row = aRow;
            aTile.Column = aColumn;
            aTile.RowSpan = aRowSpan;
            aTile.ColumnSpan = aColumnSpan;

            return true;
        }

        /// <summary>Grootte van de getoonde pagina aanpassen.</summary>
        public void ChangePageSize(int aRows, int aColumns)
        {
            // Grows or shrinks the selected page by a delta, within 1 to 12 rows and 1 to 10
            // columns.
            BarGroupVm lGroup = SelectedGroup;
            if (!EditMode || lGroup == null)
                return;

            int lRows = lGroup.Rows + aRows;
            int lColumns = lGroup.Columns + aColumns;

            // From 12 rows, growing by 1 is refused; from 1 column, shrinking by 1 is refused.
            if (lRows < 1 || lColumns < 1 || lRows > 12 || lColumns > 10)
                return;

            // Verkleinen mag niet als er een tegel buiten zou vallen.
            if (lGroup.Tiles.Any(p => p.Row + p.RowSpan - 1 > lRows || p.Column + p.ColumnSpan - 1 > lColumns))
            {
                Warn?.Invoke(T.Or("msgCellOccupied", "Er staat nog een tegel in die rij of kolom."));
                return;
            }

            lGroup.Rows = lRows;
            lGroup.Columns = lColumns;

            OnPropertyChanged(nameof(PageRows));
            OnPropertyChanged(nameof(PageColumns));
            PageSizeChanged?.Invoke();
        }

        /// <summary>
        /// Both read 0 without a selected page.
        /// </summary>
        public int PageRows { get { return SelectedGroup?.Rows ?? 0; } }
        public int PageColumns { get { return SelectedGroup?.Columns ?? 0; } }

        /// <summary>
        /// Returns the pool index of the largest share; with equal shares the first one wins,
        /// because OrderByDescending keeps the original order for ties.
        /// </summary>
        static int Dominant(List<Tuple<int, decimal>> parts) => parts.OrderByDescending(p => p.Item2).First().Item1;
    }
}
