/*
 * Shows one member's record in a modal WPF window and lets the desk act on it: check-in or
 * checkout, a running tab, codes, notes, linked wristbands and card, status, language and contact
 * data. LoadMember runs on Loaded and fills the header, visit badge, photo, subscriptions, today's
 * bookings, bracelets and tab from the business layer, keeping the loaded record in _member. Tab
 * edits go to the POS table with id 1, filtered to lines that carry this member's id and no
 * employee id; RefreshTab rebuilds the list and totals after every change. Scanned codes and eID
 * reads are redirected here while the window is loaded and handed back when it closes. Product,
 * activity, catalogue, group and note lists load on first use and are guarded by flags. The caller
 * reads the results through the public properties and the CheckedIn event after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Unitouch;

namespace Club_Desk
{
    public partial class MemberDetailWindow : Window
    {
        /// <summary>
        /// Connection used for every business-layer call; where it is null most handlers only
        /// update the screen, and RunCheckIn marks the row as checked in locally.
        /// </summary>
        private readonly ConnectedUser _cu;
        /// <summary>
        /// The list row this window was opened for. It is never null after the constructor and is
        /// changed in place (Name, OpenTab, MarkCheckedIn), so the caller's list sees the new
        /// values.
        /// </summary>
        private readonly CheckinVm _row;
        /// <summary>
        /// When true, a top-up is handed back through TopUpAmount instead of being put on the tab
        /// here.
        /// </summary>
        private readonly bool _sellContext;
        /// <summary>
        /// Null when there is no connection or the first load threw; member-dependent sections then
        /// stay hidden or fall back.
        /// </summary>
        private Member _member;
        /// <summary>
        /// Set at the end of LoadMember. The status and language handlers ignore selection events
        /// until then, so filling the controls does not write the same values back to the member.
        /// </summary>
        private bool _loaded;

        /// <summary>
        /// Number of linked chips counted by RefreshBracelets; zero, combined with a club that
        /// requires a wristband, blocks check-in.
        /// </summary>
        private int _braceletCount;

        /// <summary>
        /// True when guests on this account are inside although the member is not; the footer then
        /// offers checkout.
        /// </summary>
        private bool _guestsInside;

        /// <summary>
        /// Line count from the last RefreshTab; the settle-tab button is shown only when it is
        /// above zero and the member is not inside.
        /// </summary>
        private int _tabLineCount;
        /// <summary>
        /// Keeps the tab editor visible with zero lines once the user has started a tab or added
        /// anything.
        /// </summary>
        private bool _tabStarted;

        /// <summary>
        /// Read once in the constructor; SyncUnitouchTab does nothing when it is false.
        /// </summary>
        private bool _utEnabled;

        /// <summary>
        /// Entitlement found by the last RefreshFreeDrinkMemo, reset to null there first;
        /// FreeDrink_Click acts on this snapshot.
        /// </summary>
        private CheckinFreeDrink _freeDrink;

        /// <summary>
        /// Background import started by SyncUnitouchTab; another sync is skipped while this task is
        /// not completed.
        /// </summary>
        private System.Threading.Tasks.Task _utSync;

        /// <summary>
        /// Set before loading, so a failed load is not retried and the lists stay empty for the
        /// life of the window.
        /// </summary>
        private bool _productsLoaded;

        /// <summary>
        /// Both flags also tell ReloadActivityLists which lists have been loaded and therefore need
        /// reloading after a booking change.
        /// </summary>
        private bool _activitiesLoaded;
        private bool _catalogueLoaded;

        /// <summary>
        /// Source shown in the quick-add area: 0 articles, 1 today's activities, 2 full activity
        /// catalogue, matching PtSrcVm.Kind.
        /// </summary>
        private int _quickSource;
        /// <summary>
        /// Null until the tab panel is opened for the first time, which is when BuildSourceTabs
        /// runs.
        /// </summary>
        private List<PtSrcVm> _sourceTabs;
        /// <summary>
        /// Category whose articles are shown with an empty search; null means all products.
        /// </summary>
        private CategoryVm _quickCategory;

        /// <summary>
        /// Cap on article chips shown with an empty search; search results are capped separately at
        /// 24.
        /// </summary>
        private const int MaxQuickChips = 100;

        /// <summary>
        /// Once set, EnsureGroup keeps the current group unless asked to force a reload.
        /// </summary>
        private bool _groupLoaded;

        /// <summary>
        /// Activity the who-picker is open for; null whenever the picker is hidden.
        /// </summary>
        private ActivityVm _whoActivity;

        /// <summary>
        /// Contact values as last saved or loaded, trimmed; UpdateContactDirty compares the text
        /// boxes against them.
        /// </summary>
        private string _savedEmail = string.Empty;
        private string _savedMobile = string.Empty;

        /// <summary>
        /// Set at the start of LoadNotes so that RefreshNoteBadge, reached again from LoadNotes,
        /// does not reload.
        /// </summary>
        private bool _notesLoaded;

        /// <summary>
        /// Message of the last exception in AddToTab, read by ApplyVoucher to explain why the
        /// voucher item did not reach the tab.
        /// </summary>
        private string _lastAddError;

        /// <summary>
        /// Set by ApplyVoucher around its AddToTab call so only the voucher's own message is shown.
        /// </summary>
        private bool _suppressAddToast;

        /// <summary>
        /// True when the last AddToTab raised the quantity of an existing line; ApplyVoucher needs
        /// it because the line count does not grow in that case.
        /// </summary>
        private bool _lastAddMerged;

        /// <summary>
        /// Handlers that were installed before this window; Closed puts them back.
        /// </summary>
        private Func<string, bool> _prevSink;
        private Func<EidData, bool> _prevEidSink;
        /// <summary>
        /// Loaded can be raised more than once; without this guard a second pass would save this
        /// window's own handler as the previous one.
        /// </summary>
        private bool _sinksWired;
        /// <summary>
        /// Blocks a second eID read from starting while the dialogs of the first one are open.
        /// </summary>
        private bool _eidBusy;

        /// <summary>
        /// Lists start empty so filters and counts work before anything is loaded.
        /// </summary>
        private List<ProductVm> _products = new List<ProductVm>();
        private List<ActivityVm> _activities = new List<ActivityVm>();
        private List<ActivityGroupVm> _catalogue = new List<ActivityGroupVm>();
        private List<CategoryVm> _categories = new List<CategoryVm>();
        private List<GroupMemberVm> _group = new List<GroupMemberVm>();
        /// <summary>
        /// One collection bound to icNotes for the life of the window; it is only cleared and
        /// refilled, never replaced, so the binding stays.
        /// </summary>
        private readonly System.Collections.ObjectModel.ObservableCollection<NoteVm> _notes
            = new System.Collections.ObjectModel.ObservableCollection<NoteVm>();

        /// <summary>
        /// Coupon keys accepted by ApplyCoupon, each key at most once ignoring case; no tab line is
        /// made for them here.
        /// </summary>
        public List<string> PendingCouponCodes { get; } = new List<string>();


        /// <summary>
        /// Outcomes the caller reads after the dialog closes.
        /// </summary>
        public bool CheckoutRequested     { get; private set; }
        public bool CheckInDone           { get; private set; }
        public bool GuestsCheckedIn       { get; private set; }
        public int  CheckInPersons        { get; private set; }
        /// <summary>
        /// Raised after a successful check-in with the number of persons checked in.
        /// </summary>
        public event Action<int> CheckedIn;
        /// <summary>
        /// Set only in sell context, just before the window closes.
        /// </summary>
        public decimal? TopUpAmount       { get; private set; }
        /// <summary>
        /// Set when bracelet links or the member's name changed, telling the caller to reload its
        /// row.
        /// </summary>
        public bool LinksChanged          { get; private set; }

        /// <summary>
        /// sellContext decides whether a top-up is returned to the caller or booked directly on the
        /// tab.
        /// </summary>
        public MemberDetailWindow(ConnectedUser cu, CheckinVm row, bool sellContext = false)
        {
            InitializeComponent();
            _cu = cu;
            // A missing row becomes a placeholder with member id 0, which makes the member-only
            // features skip themselves.
            _row = row ?? new CheckinVm { MemberId = 0, Name = "?" };
            _sellContext = sellContext;
            _utEnabled = UnitouchService.IsEnabled(cu);

            // Preview handler so shop shortcut keys are seen before the focused control takes
            // them.
            PreviewKeyDown += Member_PreviewKeyDown;

            Loaded += (s, e) =>
            {
                if (_sinksWired) return;
                _sinksWired = true;

                // The current sinks are saved and replaced, so scanner codes and eID reads come to
                // this window while it is open.
                _prevSink = ScannerDispatch.ModalSink;
                ScannerDispatch.ModalSink = OnScannedCode;
                _prevEidSink = EidDispatch.ModalSink;
                EidDispatch.ModalSink = OnEid;
            };
            // Restores the saved sinks, also when they were null before this window opened.
            Closed += (s, e) =>
            {
                ScannerDispatch.ModalSink = _prevSink;
                EidDispatch.ModalSink = _prevEidSink;
            };

            // Added after the sink handler, so the sinks are already redirected when the member
            // loads.
            Loaded += (s, e) => LoadMember();
        }

        /// <summary>
        /// Employee name passed to business calls and tab lines; empty when no one is signed in.
        /// </summary>
        private string Employee
        {
            get { return _cu?.CurrentEmployee?.FullName ?? string.Empty; }
        }


        /// <summary>
        /// Fills the header from the row first so it shows even when loading the member fails.
        /// Bracelets are counted before UpdateCheckinFooter because the footer reads
        /// _braceletCount, and today's reservations go on the tab before RefreshTab so they show
        /// up. ReloadAfterEid runs this again.
        /// </summary>
        private void LoadMember()
        {
            DebugLog.Method("member " + _row?.MemberId + " · " + _row?.Name,
                            "LoadMember", DebugLog.Caller());
            lblInitials.Text = _row.Initials;
            lblName.Text     = _row.Name;
            lblNumber.Text   = _row.Num;
            RefreshCheckedInHeader();

            if (_cu != null)
            {
                // A failed load shows the error and leaves _member as it was, which is null on the
                // first load.
                try { _member = new Member(_cu, _row.MemberId, aCheckInInfoNeeded: false); }
                catch (Exception ex) { ShowError(T.Get("msgLoadMemberFailed", ex.Message)); }
                ShowMemberPhoto();
            }

            RefreshVisitBadge();

            if (_member != null)
            {
                lblCredit.Text = Currency.Fmt(_member.Credit);

                // The top-up button needs both the club and the employee to allow member credit.
                btnTopUp.Visibility = TopUpAllowed() ? Visibility.Visible : Visibility.Collapsed;

                // The plan pill is shown only when the current subscription has a non-blank
                // description.
                var plan = _member.CurrentSubscription?.Subscription?.Description;
                if (!string.IsNullOrWhiteSpace(plan))
                {
                    lblPlan.Text = plan;
                    plnPill.Visibility = Visibility.Visible;
                }

                txtEmail.Text  = _member.EmailAddress;
                txtMobile.Text = _member.MobileNumber;
                // Snapshots the loaded contact values so the save button starts disabled.
                MarkContactSaved();

                SelectLanguage(_member.LanguageId);
                ShowCard(_member.Barcode);
            }

            LoadSubscriptions();
            LoadTodaysBookings();

            // Order matters here: reservations are added to the tab, then the tab is drawn, then
            // the background sync may add more lines.
            RefreshBracelets();
            AddTodaysReservationsToTab();
            RefreshTab();
            SyncUnitouchTab();

            LoadStatuses();

            // On the first call this loads the notes, so the memo band is filled when the window
            // opens.
            RefreshNoteBadge();

            // Lockers show when App.UiPreview is set or the club parameter enable_lockers is
            // exactly "1"; the default 0 hides them.
            bool lockers = App.UiPreview
                           || _cu?.GetParameterValue("enable_lockers", 0) == "1";
            lblLocker.Visibility  = lockerGrid.Visibility = lockers
                ? Visibility.Visible : Visibility.Collapsed;

            // Guests are looked up only when the member is not checked in; a checked-in member
            // already gives checkout mode.
            if (!_row.IsCheckedIn && _cu != null)
                _guestsInside = PosCheckinsLoader.AccountHasPresent(_cu, _row.MemberId);
            UpdateCheckinFooter();

            // From here on the selection handlers write changes to the member and RefreshTab
            // updates the footer.
            _loaded = true;
        }

        /// <summary>
        /// The checked-in line uses the row's formatted time and is hidden when the row is not
        /// checked in.
        /// </summary>
        private void RefreshCheckedInHeader()
        {
            if (_row.IsCheckedIn)
            {
                lblCheckedIn.Text = T.Get("msgCheckedInAt", _row.TimeFmt);
                lblCheckedIn.Visibility = Visibility.Visible;
            }
            else
            {
                lblCheckedIn.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// With App.UiPreview the badge depends on the id: even ids show a visit five days ago, odd
        /// ids show a first visit. A failed lookup hides the pill instead of calling it a first
        /// visit.
        /// </summary>
        private void RefreshVisitBadge()
        {
            DateTime? previous;
            if (App.UiPreview)
                ShowVisitBadge(_row?.MemberId % 2 == 0 ? DateTime.Today.AddDays(-5) : (DateTime?)null);
            else if (_member == null)
                visitPill.Visibility = Visibility.Collapsed;
            else
            {
                try { previous = _member.PreviousVisit(); }
                catch (Exception ex)
                {
                    DebugLog.Warn("vorig bezoek ophalen mislukt: " + ex.Message, "MemberDetail");
                    visitPill.Visibility = Visibility.Collapsed;
                    return;
                }
                ShowVisitBadge(previous);
            }
        }

        /// <summary>
        /// A null date means no previous visit and gets the accent colours and the first-visit
        /// label; otherwise the muted colours and a relative date.
        /// </summary>
        private void ShowVisitBadge(DateTime? aPrevious)
        {
            bool first = aPrevious == null;
            visitPill.Background      = (Brush)FindResource(first ? "AccentSoft" : "Surface2");
            icoVisit.Foreground       =
            lblVisit.Foreground       = (Brush)FindResource(first ? "Accent" : "Text2");
            icoVisit.Text             = first ? "\uf09a" : "\uefd6";
            lblVisit.Text             = first
                ? T.Get("lblFirstVisit")
                : T.Get("lblLastVisit") + " · " + FormatVisitDate(aPrevious.Value);
            visitPill.Visibility      = Visibility.Visible;
        }

        /// <summary>
        /// Counts whole calendar days between today and the visit date. A difference of 0 or 1
        /// gives the yesterday label, 2 to 6 gives "days ago" (3 days back gives 3), and 7 or more
        /// prints day, short month and year in the current culture.
        /// </summary>
        private static string FormatVisitDate(DateTime aVisit)
        {
            int days = (int)(DateTime.Today - aVisit.Date).TotalDays;
            if (days <= 1) return T.Get("lblYesterday");
            if (days < 7)  return T.Get("msgDaysAgo", days);
            return aVisit.ToString("d MMM yyyy");
        }

        /// <summary>
        /// Decodes the member photo into the avatar. OnLoad caching reads the whole stream inside
        /// EndInit, so the MemoryStream can be disposed right after, and Freeze makes the bitmap
        /// read-only. The avatar grows to 56×70 with the clip matching the corner radius of 14. Any
        /// decode error keeps the initials.
        /// </summary>
        private void ShowMemberPhoto()
        {
            try
            {
                byte[] bytes = _member?.ImageRaw;
                if (bytes == null || bytes.Length == 0) return;

                var bmp = new System.Windows.Media.Imaging.BitmapImage();
                using (var ms = new MemoryStream(bytes))
                {
                    bmp.BeginInit();
                    bmp.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    bmp.StreamSource = ms;
                    bmp.EndInit();
                    bmp.Freeze();
                }
                imgPhoto.Source            = bmp;
                imgPhoto.Visibility        = Visibility.Visible;
                lblInitials.Visibility     = Visibility.Collapsed;
                avatarBorder.Width         = 56;
                avatarBorder.Height        = 70;
                avatarBorder.CornerRadius  = new CornerRadius(14);
                imgPhoto.Clip = new RectangleGeometry(new Rect(0, 0, 56, 70), 14, 14);
            }
            catch { /* corrupt image — keep initials */ }
        }

        /// <summary>
        /// Can fire while the XAML is still loading, before the panels exist, hence the null check.
        /// The Tag holds "0", "1" or "2" for overview, tab and notes.
        /// </summary>
        private void ProfTab_Checked(object sender, RoutedEventArgs e)
        {
            if (pnlOverview == null) return;
            string t = (sender as FrameworkElement)?.Tag as string;
            int tab;
            if (t == null || !int.TryParse(t, out tab)) return;
            DebugLog.Method("tab " + tab, "ProfTab_Checked", DebugLog.Caller());
            pnlOverview.Visibility   = tab == 0 ? Visibility.Visible : Visibility.Collapsed;
            pnlTabPanel.Visibility   = tab == 1 ? Visibility.Visible : Visibility.Collapsed;
            pnlNotesPanel.Visibility = tab == 2 ? Visibility.Visible : Visibility.Collapsed;
            if (tab == 1)
            {
                // The tab panel builds its source strip on first open and then redraws the
                // quick-add area.
                if (_sourceTabs == null) BuildSourceTabs();
                RefreshQuick();
            }
            else if (tab == 2)
                EnsureNotes();
        }

        /// <summary>
        /// Looks up POS table id 1 on every access; null when there is no connection or no such
        /// table. All tab reads and writes in this window go through it.
        /// </summary>
        private PosTable Bar
        {
            get { return _cu?.PosTables?.FindById(1); }
        }

        /// <summary>
        /// Loads products and categories once for the POS point in App.ClientSettings, or point 1
        /// when none is set. An exception resets both lists to empty.
        /// </summary>
        private void EnsureProducts()
        {
            if (_productsLoaded) return;
            _productsLoaded = true;
            if (_cu != null)
            {
                try
                {
                    int pos = (System.Windows.Application.Current as App)?.ClientSettings?.PosPointId ?? 1;
                    PosLayoutLoader.TryLoad(_cu, pos, out _categories, out _products);
                }
                catch
                {
                    _products   = new List<ProductVm>();
                    _categories = new List<CategoryVm>();
                }
            }
        }

        /// <summary>
        /// Category rules in order: no category gives all products, a category with its own Items
        /// returns those, any id other than "fav" filters on CatId ignoring case, and "fav" returns
        /// products flagged Fav.
        /// </summary>
        private IEnumerable<ProductVm> ArticlesFor(CategoryVm aCategory)
        {
            var all = _products ?? new List<ProductVm>();
            if (aCategory == null) return all;
            if (aCategory.Items != null && aCategory.Items.Count > 0)
                return aCategory.Items;
            if (!string.Equals(aCategory.Id, "fav", StringComparison.OrdinalIgnoreCase))
                return all.Where(p => p != null
                    && string.Equals(p.CatId, aCategory.Id, StringComparison.OrdinalIgnoreCase));
            return all.Where(p => p != null && p.Fav);
        }

        /// <summary>
        /// Adds one source tab per named category, or a single articles tab with no category when
        /// there are none. The two activity tabs are added only under App.UiPreview, or when
        /// activities are allowed and the member id is real. The first tab is selected, and the
        /// strip is hidden when it holds only one tab.
        /// </summary>
        private void BuildSourceTabs()
        {
            EnsureProducts();
            var tabs = new List<PtSrcVm>();
            foreach (var cat in _categories ?? new List<CategoryVm>())
                if (cat != null && !string.IsNullOrWhiteSpace(cat.Name))
                    tabs.Add(new PtSrcVm { Name = cat.Name, Kind = 0, Category = cat });
            if (tabs.Count == 0)
                tabs.Add(new PtSrcVm { Name = T.Get("lblArticles"), Kind = 0 });

            bool reservations = App.UiPreview
                || (PosActivitiesLoader.Allowed(_cu) && _row.MemberId > 0);
            if (reservations)
            {
                tabs.Add(new PtSrcVm { Name = T.Get("lblActivitiesToday"), Kind = 1 });
                tabs.Add(new PtSrcVm { Name = T.Get("lblAllActivities"),   Kind = 2 });
            }

            _sourceTabs      = tabs;
            _quickSource     = 0;
            _quickCategory   = tabs[0].Category;
            tabs[0].IsSelected = true;
            icPtSource.ItemsSource = tabs;
            icPtSource.Visibility  = tabs.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
            DebugLog.Info("rekening-tabs: "
                + string.Join(" · ", tabs.Select(t => t.Name).ToArray()), "MemberDetail");
        }

        /// <summary>
        /// Loads the host and linked partners used for booking and for today's reservations. When
        /// nothing is found, the host alone is added, so the group is never empty afterwards.
        /// </summary>
        private void EnsureGroup(bool aForce = false)
        {
            if (_groupLoaded && !aForce) return;
            _groupLoaded = true;
            if (_cu != null && _member != null)
                _group = PosActivitiesLoader.LoadGroup(_cu, _member, _row.Name);
            if (_group.Count == 0)
                _group.Add(new GroupMemberVm
                {
                    MemberId = _row.MemberId, IsHost = true,
                    Name = _row.Name, Initials = _row.Initials,
                });
        }

        /// <summary>
        /// The group is loaded first because today's activity list is built for every person in it.
        /// </summary>
        private void EnsureActivities(bool aForce = false)
        {
            if (_activitiesLoaded && !aForce) return;
            _activitiesLoaded = true;
            EnsureGroup();
            if (_cu != null)
                _activities = PosActivitiesLoader.LoadToday(_cu, _member, _group);
        }

        /// <summary>
        /// Loads the full activity catalogue once, or again when forced.
        /// </summary>
        private void EnsureCatalogue(bool aForce = false)
        {
            if (_catalogueLoaded && !aForce) return;
            _catalogueLoaded = true;
            if (_cu != null)
                _catalogue = PosActivitiesLoader.LoadAllActivities(_cu, _member);
        }

        /// <summary>
        /// Runs only for a checked-in member with a connection and with the reservations-to-tab
        /// setting on. It collects the host plus each partner with a real id; a partner that fails
        /// to load is skipped. Any other failure is only logged, so opening the window goes on.
        /// </summary>
        private void AddTodaysReservationsToTab()
        {
            if (_cu == null || _member == null || _row == null || !_row.IsCheckedIn) return;
            if (!PosActivitiesLoader.AddReservationsEnabled(_cu)) return;
            try
            {
                EnsureGroup();
                var who = new List<Member> { _member };
                foreach (var g in _group.Where(g => !g.IsHost && g.MemberId > 0))
                    try { who.Add(new Member(_cu, g.MemberId, aCheckInInfoNeeded: false)); }
                    catch { }
                PosActivitiesLoader.AddTodaysReservations(_cu, _member, who, Employee);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("reservaties op de rekening zetten mislukt: " + ex.Message,
                              "Activities");
            }
        }

        /// <summary>
        /// Rebuilds the tab list from table lines for this member with no employee id. A quantity
        /// of 0 or less counts as 1 at the full amount; otherwise the unit price is amount divided
        /// by quantity, so 3 at 7.50 gives 2.50 each. Paid, coupon, partial, Unitouch, activity and
        /// paid-reservation lines cannot use the plus and minus buttons.
        /// </summary>
        private void RefreshTab()
        {
            DebugLog.Method("member " + _row?.MemberId,
                            "RefreshTab", DebugLog.Caller());
            var lines = new List<PtLineVm>();
            if (_cu != null)
            {
                try
                {
                    var bar = Bar;
                    if (bar != null)
                    {
                        // Reloads the table's lines from the store before they are read.
                        bar.RefreshItems();
                        foreach (var l in bar.GetLines().Where(l => !l.EmpId.HasValue && l.MemberId == _row.MemberId))
                            lines.Add(new PtLineVm
                            {
                                SequenceNo = l.SequenceNo,
                                Name  = l.ItemName,
                                Qty   = l.Quantity > 0 ? l.Quantity : 1,
                                Unit  = l.Quantity > 0 ? l.Amount / l.Quantity : l.Amount,
                                CanStep = !l.PaySequenceNo.HasValue
                                    && !TabEditWindow.IsCouponLine(l)
                                    && !TabEditWindow.IsPartialLine(l)
                                    && !TabEditWindow.IsUnitouchLine(l)
                                    && !TabEditWindow.IsUnitouchCounterbookLine(l)
                                    && !PosActivitiesLoader.IsActivityLine(l)
                                    && !PosActivitiesLoader.IsPaidReservationLine(l),
                                IsPaidReservation
                                    = PosActivitiesLoader.IsPaidReservationLine(l),
                                IsCoupon       = TabEditWindow.IsCouponLine(l),
                                PaySequenceNo  = l.PaySequenceNo ?? 0,
                                IsPartial      = TabEditWindow.IsPartialLine(l),
                                IsUnitouch     = TabEditWindow.IsUnitouchLine(l),
                                CalId = PosActivitiesLoader.IsActivityLine(l) ? (l.CalId ?? 0) : 0,
                                ResMemberId = PosActivitiesLoader.IsActivityLine(l)
                                    ? PosActivitiesLoader.ReservationMemberId(l) : 0,
                            });
                    }
                }
                catch { /* lines unavailable — empty tab */ }
            }
            // The total is stored on the row as well, so the caller's list shows the new open
            // amount.
            decimal tab = lines.Sum(r => r.Total);
            _row.OpenTab = tab;
            _tabLineCount = lines.Count;

            icPtLines.ItemsSource = null;
            icPtLines.ItemsSource = lines;
            lblPtNoLines.Visibility = lines.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            // Counts pieces, not lines: lines of 2 and 1 give "3 items".
            int itemCount = lines.Sum(r => r.Qty);
            lblPtTitle.Text = lines.Count > 0
                ? "Lopende rekening · " + itemCount + (itemCount == 1 ? " item" : " items")
                : "Lopende rekening";
            lblPtTotal.Text = Currency.Fmt(tab);
            tabTabBadge.Visibility = lines.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            lblTabBadge.Text       = Currency.Fmt(tab);

            // The editor replaces the empty-state panel once there are lines or the tab was
            // started.
            bool show = lines.Count > 0 || _tabStarted;
            pnlTabEmpty.Visibility  = show ? Visibility.Collapsed : Visibility.Visible;
            pnlTabEditor.Visibility = show ? Visibility.Visible : Visibility.Collapsed;

            RefreshFreeDrinkMemo();
            // During the first load LoadMember updates the footer itself at the end, so this waits
            // for _loaded.
            if (_loaded) UpdateCheckinFooter();
        }

        /// <summary>
        /// Clears the memo and looks up a free-drink entitlement for a real member. With drinks
        /// remaining it shows the entitlement and an add button for that number; with none
        /// remaining it shows the quantity already on the tab and hides the button.
        /// </summary>
        private void RefreshFreeDrinkMemo()
        {
            if (pnlFreeDrink == null) return;
            _freeDrink = null;
            pnlFreeDrink.Visibility = Visibility.Collapsed;

            if (_cu == null || _row == null || _row.MemberId <= 0) return;
            _freeDrink = CheckinFreeDrink.For(_cu, _row.MemberId);
            if (_freeDrink == null) return;

            int qty = _freeDrink.Quantity;
            int remaining = _freeDrink.Remaining;
            lblFreeDrink.Text = remaining > 0
                ? T.Get("msgFreeDrinkEntitled", remaining, _freeDrink.Item.Description)
                : T.Get("msgFreeDrinkOnTab", qty, _freeDrink.Item.Description);
            lblFreeDrinkSub.Text = T.Get("msgFreeDrinkBookedOn",
                                         _freeDrink.Reservation.BookedOn.ToString("dd-MM-yyyy"));
            lblFreeDrinkBtn.Text = T.Get("btnFreeDrinkAdd", remaining);
            btnFreeDrink.Visibility = remaining > 0 ? Visibility.Visible : Visibility.Collapsed;
            pnlFreeDrink.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Puts every remaining free drink on the tab as one line linked to the reservation's
        /// calendar id. For example, 2 remaining at 3.00 gives quantity 2 and amount 6.00.
        /// </summary>
        private void FreeDrink_Click(object sender, RoutedEventArgs e)
        {
            CheckinFreeDrink fd = _freeDrink;
            if (fd == null || fd.Remaining <= 0 || _cu == null) return;

            int remaining = fd.Remaining;
            PosItem item = fd.Item;
            try
            {
                PosTable bar = Bar;
                if (bar == null) return;
                // Set before the add so the editor stays visible afterwards.
                _tabStarted = true;
                bar.AddItem(item.Id, item.Description, remaining, item.TotalCost * remaining,
                            _row.MemberId, Employee, item.Vat1, item.RevenueId,
                            aPopup: string.Empty, aExtraInfo: string.Empty, _cu.CurrentClub?.Id ?? 0, aCalId: fd.Reservation?.CalendarId, aEmployeeId: null, aTicketNo: 0, aPrinter: string.Empty);
                // An inactive table is switched on and saved once it holds a line.
                if (!bar.Active) { bar.Active = true; bar.Update(); }

                try
                {
                    // Runs after the line is stored; a failure here does not undo the tab line.
                    UnitouchService.QueuePromoPush(
                        _cu, _row.MemberId, item.Id, remaining);
                }
                catch { /* de reservatie staat al in de club DB */ }

                Toast(T.Get("msgFreeDrinkAdded", remaining, item.Description));
            }
            catch (Exception ex)
            {
                Toast(T.Get("msgAddFailedReason", ex.Message));
                return;
            }
            // Reached only after a successful add; RefreshTab also redraws the free-drink memo.
            RefreshTab();
        }

        /// <summary>
        /// Imports Unitouch lines for this member in the background. It needs the panel, a
        /// connection, a real member and the feature on, and it does nothing while a previous run
        /// is busy. The connection, member id and table id, 1 when there is no table, are copied
        /// into locals before Task.Run.
        /// </summary>
        private void SyncUnitouchTab()
        {
            if (pnlUtSync == null) return;
            if (_cu == null || _row == null || _row.MemberId <= 0) return;
            if (!_utEnabled) return;
            if (_utSync != null && !_utSync.IsCompleted) return;
            DebugLog.Method("member " + _row.MemberId, "SyncUnitouchTab", DebugLog.Caller());

            // Shows the in-progress state before the task starts.
            ShowUtSync("\ue5d5", "Text3", T.Get("msgKassaSyncing"));
            var cu = _cu;
            int memberId = _row.MemberId;
            int tableId = Bar?.Id ?? 1;
            _utSync = System.Threading.Tasks.Task.Run(() =>
            {
                int imported = 0;
                string warn = null;
                try { imported = UnitouchService.ImportForCheckout(cu, memberId, tableId, out warn); }
                catch (Exception ex)
                {
                    warn = T.Get("msgKassaSyncFailed");
                    DebugLog.Warn("Unitouch-sync mislukt: " + ex.Message, "MemberDetail");
                }
                int done = imported;
                string warning = warn;
                // Sends the result back to the UI thread; the window's controls must not be
                // touched from the worker.
                Dispatcher.BeginInvoke((Action)(() => UnitouchSyncFinished(done, warning)));
            });
        }

        /// <summary>
        /// A warning replaces the status and is also shown as a toast when the tab editor is not
        /// visible. On success the status shows the time and the number of imported lines, and the
        /// tab is redrawn only when lines came in.
        /// </summary>
        private void UnitouchSyncFinished(int aImported, string aWarning)
        {
            if (pnlUtSync == null) return;
            if (aWarning != null)
            {
                DebugLog.Warn("Unitouch-sync: " + aWarning, "MemberDetail");
                ShowUtSync("\uf083", "Bad", aWarning);
                if (pnlTabEditor.Visibility != Visibility.Visible) Toast(aWarning);
                return;
            }
            DebugLog.Info("Unitouch-sync klaar: " + aImported + " lijn(en)", "MemberDetail");
            string when = DateTime.Now.ToString("HH:mm");
            ShowUtSync("\uf0be", "Good", aImported > 0
                ? T.Get("msgKassaSyncedNew", when, aImported.ToString())
                : T.Get("msgKassaSynced", when));
            if (aImported > 0) RefreshTab();
        }

        /// <summary>
        /// A colour key that is not found keeps the icon's current brush; the label always takes
        /// the icon's brush.
        /// </summary>
        private void ShowUtSync(string aGlyph, string aColourKey, string aText)
        {
            icoUtSync.Text = aGlyph;
            icoUtSync.Foreground = TryFindResource(aColourKey) as Brush ?? icoUtSync.Foreground;
            lblUtSync.Foreground = icoUtSync.Foreground;
            lblUtSync.Text = aText;
            pnlUtSync.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Marks the click handled so it does not reach the elements underneath, then starts a
        /// manual sync.
        /// </summary>
        private void UtSync_Click(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            SyncUnitouchTab();
        }

        /// <summary>
        /// Starts an empty tab: the editor shows, the product list loads, and focus goes to the
        /// search box.
        /// </summary>
        private void StartTab_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _row?.MemberId,
                            "StartTab_Click", DebugLog.Caller());
            _tabStarted = true;
            EnsureProducts();
            RefreshTab();
            RefreshQuick();
            txtPtSearch.Focus();
        }

        private void PtInc_Click(object sender, RoutedEventArgs e) { PtStep(sender, +1); }
        private void PtDec_Click(object sender, RoutedEventArgs e) { PtStep(sender, -1); }

        /// <summary>
        /// Changes the quantity of a tab line by one. A result below 1 is ignored, so minus never
        /// removes a line. Activity lines go through the reservation; other lines get amount = unit
        /// × quantity rounded by RoundMoney, so 2.50 going from 2 to 3 gives 7.50.
        /// </summary>
        private void PtStep(object sender, int delta)
        {
            var l = (sender as FrameworkElement)?.Tag as PtLineVm;
            if (l == null) return;
            // Lines of a kind that blocks quantity changes get a message instead.
            if (!l.StepEnabled)
            {
                Toast(T.Get("msgTypeCannotChangeQty"));
                return;
            }
            int qty = l.Qty + delta;
            if (qty < 1) return;
            if (l.IsActivity)
            {
                PtStepPlaces(l, qty);
                return;
            }
            if (_cu != null && Bar != null)
            {
                try { Bar.UpdateItemQuantity(l.SequenceNo, qty, _cu.RoundMoney(l.Unit * qty)); }
                catch (Exception ex) { Toast(T.Get("msgChangeFailed", ex.Message)); return; }
            }
            RefreshTab();
        }

        /// <summary>
        /// Changes the reservation's places first and then sets the tab line to the total the
        /// reservation returned. If the line update throws, the reservation is set back to the old
        /// quantity; the result of that rollback is not checked. On success the activity lists,
        /// bookings and tab are reloaded.
        /// </summary>
        private void PtStepPlaces(PtLineVm l, int qty)
        {
            if (_cu == null || Bar == null) return;
            // A line booked for a partner carries that partner's id; otherwise the host's id is
            // used.
            int resMemberId = l.ResMemberId > 0 ? l.ResMemberId : _row.MemberId;
            int oldQty = l.Qty;
            decimal total;
            string err;

            if (!PosActivitiesLoader.ChangeQuantity(_cu, resMemberId, l.CalId, qty, out total, out err))
            {
                BookError(T.Get("msgChangeFailed", err));
                return;
            }
            try
            {
                Bar.UpdateItemQuantity(l.SequenceNo, qty, total);
            }
            catch (Exception ex)
            {
                decimal rb; string e2;
                PosActivitiesLoader.ChangeQuantity(_cu, resMemberId, l.CalId, oldQty, out rb, out e2);
                BookError(T.Get("msgChangeFailed", ex.Message));
                return;
            }
            ReloadActivityLists();
            LoadTodaysBookings();
            RefreshTab();
            if (_quickSource != 0) RefreshQuick();
        }

        /// <summary>
        /// Lines from Unitouch, partial payments and paid reservations cannot be deleted. Coupons,
        /// subscriptions and activities need confirmation when connected. A subscription is deleted
        /// before its line, and the line stays if that fails. The coupon and the reservation are
        /// removed only after the line is gone.
        /// </summary>
        private void PtDelete_Click(object sender, RoutedEventArgs e)
        {
            var l = (sender as FrameworkElement)?.Tag as PtLineVm;
            if (l == null) return;
            if (l.IsUnitouch) { Toast(T.Get("msgUnitouchLineReadOnly")); return; }
            if (l.IsPartial)  { Toast(T.Get("msgPartialPaymentCannotDelete")); return; }
            if (l.IsPaidReservation) { Toast(T.Get("msgPaidReservationLineReadOnly")); return; }
            if (l.IsCoupon && _cu != null
                && !ConfirmWindow.Ask(this, T.Get("lblRemoveGiftVoucher"),
                    "De cadeaubon zelf wordt ook uit het systeem verwijderd. Doorgaan?",
                    "Verwijderen", "Annuleren", "\ue8f6", "Warn"))
                return;
            if (l.IsSubscription && _cu != null
                && !ConfirmWindow.Ask(this, T.Get("lblRemoveSubscription"),
                    T.Get("msgRemoveSubscriptionAlsoMembership", l.Name),
                    T.Get("btndelete"), "Annuleren", "\uea67", "Warn"))
                return;
            if (l.IsActivity && _cu != null
                && !ConfirmWindow.Ask(this, T.Get("lblRemoveActivity"),
                    T.Get("msgRemoveActivityAlsoReservation", l.Name),
                    T.Get("btndelete"), "Annuleren", "\uefd6", "Warn"))
                return;
            if (_cu != null && Bar != null)
            {
                if (l.IsSubscription)
                {
                    try
                    {
                        // The line's PaySequenceNo is the id of the member subscription it bills,
                        // as set by SellMembership_Click.
                        var del = new Member(_cu, _row.MemberId).Subscriptions
                                                                .Delete(l.PaySequenceNo, Employee,
                                                                        _cu.CurrentClub?.Id ?? 0);
                        if (del == null || del.ReturnCode != ReturnCodes.Success)
                        { Toast(del != null && !string.IsNullOrEmpty(del.Message)
                                  ? T.Get("msgDeleteFailedReason", del.Message) : T.Get("msgDeleteFailed")); return; }
                    }
                    catch (Exception ex)
                    { Toast(T.Get("msgDeleteFailedReason", ex.Message)); return; }
                }
                try { Bar.DeleteItem(l.SequenceNo, l.Name, _cu.CurrentEmployee); }
                catch (Exception ex) { Toast(T.Get("msgDeleteFailedReason", ex.Message)); return; }
                if (l.IsSubscription) ReloadSubscriptions();
                if (l.IsCoupon)
                {
                    // The coupon id is read from the line name; 0 or less means there is no coupon
                    // to delete.
                    int cpId = TabEditWindow.CouponIdFromName(l.Name);
                    if (cpId > 0)
                    {
                        try { new Coupon(_cu, cpId).Delete(); Toast(T.Get("msgGiftVoucherAlsoDeleted", cpId)); }
                        catch (Exception ex) { Toast(T.Get("msgDeleteGiftVoucherFailed", ex.Message)); }
                    }
                }
                if (l.IsActivity)
                {
                    int resMemberId = l.ResMemberId > 0 ? l.ResMemberId : _row.MemberId;
                    string aerr;
                    // The result of the unbooking is reported, but the tab line is already deleted
                    // either way.
                    if (PosActivitiesLoader.Unbook(_cu, resMemberId, l.CalId, out aerr))
                        Toast(T.Get("msgReservationRemoved", l.Name));
                    else
                        Toast(T.Get("msgRemoveReservationFailed", aerr));
                    ReloadActivityLists();
                    LoadTodaysBookings();
                }
            }
            RefreshTab();
            // The activity lists may have changed, so they are redrawn unless articles are
            // showing.
            if (_quickSource != 0) RefreshQuick();
        }

        /// <summary>
        /// Only lists that were already loaded are reloaded; the others load on first use.
        /// </summary>
        private void ReloadActivityLists()
        {
            if (_activitiesLoaded) EnsureActivities(aForce: true);
            if (_catalogueLoaded) EnsureCatalogue(aForce: true);
        }

        private void PtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The hint shows only while the search box is empty.
            lblPtSearchHint.Visibility = string.IsNullOrEmpty(txtPtSearch.Text)
                ? Visibility.Visible : Visibility.Collapsed;
            RefreshQuick();
        }

        /// <summary>
        /// Can fire during XAML loading, before the scroll areas exist, hence the null checks.
        /// </summary>
        private void PtSource_Checked(object sender, RoutedEventArgs e)
        {
            if (scrPtQuick == null || scrPtActs == null || scrPtCats == null) return;
            var tab = (sender as FrameworkElement)?.Tag as PtSrcVm;
            if (tab == null) return;
            DebugLog.Method("bron " + tab.Kind + " · " + tab.Name,
                            "PtSource_Checked", DebugLog.Caller());
            SelectSource(tab);
        }

        /// <summary>
        /// Loads the list the chosen source needs, sets the matching search hint and redraws.
        /// </summary>
        private void SelectSource(PtSrcVm aTab)
        {
            if (aTab == null) return;
            _quickSource   = aTab.Kind;
            _quickCategory = aTab.Category;
            if (aTab.Kind == 1) EnsureActivities();
            else if (aTab.Kind == 2) EnsureCatalogue();
            lblPtSearchHint.Text = T.Get(aTab.Kind == 0 ? "msgSearchArticleToAdd"
                : aTab.Kind == 1 ? "msgSearchActivityToAdd" : "msgSearchActivityCatalogue");
            RefreshQuick();
        }

        /// <summary>
        /// With an empty search, shows the current category's articles, capped at MaxQuickChips.
        /// With search text, searches all products regardless of category for a case-insensitive
        /// match in the name, capped at 24. Nameless and null products never show.
        /// </summary>
        private void RefreshQuick()
        {
            if (_quickSource == 1) { RefreshActivities(); return; }
            if (_quickSource == 2) { RefreshCatalogue(); return; }
            scrPtQuick.Visibility = Visibility.Visible;
            scrPtActs.Visibility  = Visibility.Collapsed;
            scrPtCats.Visibility  = Visibility.Collapsed;
            string q = (txtPtSearch.Text ?? string.Empty).Trim();

            IEnumerable<ProductVm> src = q.Length == 0
                ? ArticlesFor(_quickCategory)
                : _products ?? new List<ProductVm>();
            src = src.Where(p => p != null && !string.IsNullOrWhiteSpace(p.Name));

            if (q.Length == 0)
            {
                // The category name is the header only when the source strip is hidden and the
                // category has a name.
                lblPtQuickHeader.Text = ((icPtSource.Visibility == Visibility.Visible
                        || string.IsNullOrWhiteSpace(_quickCategory?.Name))
                    ? T.Get("lblQuickAdd")
                    : _quickCategory.Name).ToUpper();
                src = src.Take(MaxQuickChips);
            }
            else
            {
                lblPtQuickHeader.Text = T.Get("lblResults").ToUpper();
                src = src.Where(p => p.Name.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0)
                         .Take(24);
            }

            icPtQuick.ItemsSource = src
                .Select(p => new PtQuickVm { Product = p, Name = p.Name, PriceFmt = Currency.Fmt(p.Price) })
                .ToList();
        }

        /// <summary>
        /// The search text is trimmed and lower-cased, then matched as an ordinal substring of each
        /// activity's Haystack.
        /// </summary>
        private void RefreshActivities()
        {
            scrPtQuick.Visibility = Visibility.Collapsed;
            scrPtCats.Visibility  = Visibility.Collapsed;
            scrPtActs.Visibility  = Visibility.Visible;
            string q = (txtPtSearch.Text ?? string.Empty).Trim().ToLowerInvariant();
            var list = _activities.Where(a => a != null
                && (q.Length == 0 || (a.Haystack ?? string.Empty).Contains(q))).ToList();
            lblPtQuickHeader.Text = T.Get(q.Length == 0 ? "lblActivitiesToday" : "lblResults").ToUpper();
            icPtActs.ItemsSource  = list;
            lblPtNoActs.Visibility = list.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Same matching as RefreshActivities, run over the catalogue groups.
        /// </summary>
        private void RefreshCatalogue()
        {
            scrPtQuick.Visibility = Visibility.Collapsed;
            scrPtActs.Visibility  = Visibility.Collapsed;
            scrPtCats.Visibility  = Visibility.Visible;
            string q = (txtPtSearch.Text ?? string.Empty).Trim().ToLowerInvariant();
            var list = _catalogue.Where(a => a != null
                && (q.Length == 0 || (a.Haystack ?? string.Empty).Contains(q))).ToList();
            lblPtQuickHeader.Text = T.Get(q.Length == 0 ? "lblAllActivities" : "lblResults").ToUpper();
            icPtCats.ItemsSource  = list;
            lblPtNoCats.Visibility = list.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Asks for a price on the number pad when the group requires it or has no positive price;
        /// the pad starts at the price, or at 0. Cancelling or a negative amount stops; zero is
        /// accepted.
        /// </summary>
        private void PtActivityGroup_Click(object sender, RoutedEventArgs e)
        {
            var g = (sender as FrameworkElement)?.Tag as ActivityGroupVm;
            if (g == null) return;
            DebugLog.Method(g.LabelFmt + " · " + Currency.Fmt(g.Price),
                            "PtActivityGroup_Click", DebugLog.Caller());
            decimal price = g.Price;
            if (g.AskPrice || price <= 0m)
            {
                var np = new NumPadWindow(g.LabelFmt, NumPadMode.Amount,
                                          price > 0m ? price : 0m) { Owner = this };
                if (np.ShowDialog() != true) return;
                price = np.Value;
                if (price < 0m) return;
            }
            AddActivitySaleToTab(g, price);
        }

        /// <summary>
        /// Adds the product as one piece at its listed price; AddToTab decides whether it joins an
        /// existing line.
        /// </summary>
        private void PtQuickAdd_Click(object sender, RoutedEventArgs e)
        {
            var q = (sender as FrameworkElement)?.Tag as PtQuickVm;
            if (q == null || q.Product == null) return;
            AddToTab(q.Product.Item, q.Product.Name, q.Product.Price);
        }

        /// <summary>
        /// An activity already booked is refused. With more than one person in the group the
        /// who-picker opens; otherwise the single entry, the host, is booked.
        /// </summary>
        private void PtActivityAdd_Click(object sender, RoutedEventArgs e)
        {
            var a = (sender as FrameworkElement)?.Tag as ActivityVm;
            if (a == null) return;
            DebugLog.Method("cal " + a.CalId + " · " + a.Name,
                            "PtActivityAdd_Click", DebugLog.Caller());
            if (a.AlreadyBooked)
            {
                Toast(T.Get("msgActivityAlreadyBooked", a.Name));
                return;
            }
            EnsureGroup();
            if (_group.Count > 1) ShowWhoPicker(a);
            else BookActivityFor(a, _group.FirstOrDefault());
        }

        /// <summary>
        /// Lists every group member; those already in the activity's BookedMemberIds cannot be
        /// picked and show the reserved label.
        /// </summary>
        private void ShowWhoPicker(ActivityVm a)
        {
            _whoActivity = a;
            lblPtWho.Text   = T.Get("msgWhoIsThisFor", a.LabelFmt);
            icPtWho.ItemsSource = _group.Select(p => new PtWhoVm
            {
                Person   = p,
                Name     = p.Name + (p.IsHost ? "" : ""),
                Initials = p.Initials,
                CanBook  = !a.BookedMemberIds.Contains(p.MemberId),
                StateFmt = a.BookedMemberIds.Contains(p.MemberId)
                            ? T.Get("lblReserved") : string.Empty,
            }).ToList();
            pnlPtWho.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Puts the message in the error line and in the tab's status strip.
        /// </summary>
        private void BookError(string message)
        {
            ShowError(message);
            PtStatus(message, ok: false);
        }

        private void PtWhoCancel_Click(object sender, RoutedEventArgs e)
        {
            HideWhoPicker();
        }

        /// <summary>
        /// Clears the picker's activity and list along with hiding it.
        /// </summary>
        private void HideWhoPicker()
        {
            _whoActivity = null;
            pnlPtWho.Visibility = Visibility.Collapsed;
            icPtWho.ItemsSource = null;
        }

        private void PtWho_Click(object sender, RoutedEventArgs e)
        {
            var who = (sender as FrameworkElement)?.Tag as PtWhoVm;
            if (who != null) BookWho(who);
        }

        /// <summary>
        /// Books the chosen person, then looks up the reloaded copy of the activity. If it can
        /// still be booked, the picker opens again with the new booked ids so another person can be
        /// added; otherwise it closes.
        /// </summary>
        private void BookWho(PtWhoVm who)
        {
            if (who == null || _whoActivity == null) return;
            if (!who.CanBook) return;
            var a = _whoActivity;
            BookActivityFor(a, who.Person);
            var fresh = _activities?.FirstOrDefault(x => x != null && x.CalId == a.CalId);
            if (fresh != null && fresh.Bookable) ShowWhoPicker(fresh);
            else HideWhoPicker();
        }

        /// <summary>
        /// Books an activity for one person and puts it on the host's tab. Without a connection it
        /// only redraws the list. A partner is loaded by id and the host uses the loaded member.
        /// Book returns null with an error text on failure, and a booking without an amount falls
        /// back to the activity's price.
        /// </summary>
        private void BookActivityFor(ActivityVm a, GroupMemberVm p)
        {
            if (a == null) return;
            if (_cu != null)
            {
                if (_member == null || p == null)
                {
                    Toast(T.Get("msgActivityNeedsMember"));
                    return;
                }
                var target = _member;
                if (!p.IsHost)
                {
                    try { target = new Member(_cu, p.MemberId, aCheckInInfoNeeded: false); }
                    catch (Exception ex)
                    { BookError(T.Get("msgBookActivityFailed", a.Name, ex.Message)); return; }
                }

                string err;
                var res = PosActivitiesLoader.Book(_cu, target, a.CalId, out err);
                if (res == null) { BookError(T.Get("msgBookActivityFailed", a.Name, err)); return; }
                decimal price = res.Amount ?? a.Price;
                AddActivityToTab(a, price, p);
                PtStatus(p.IsHost
                    ? T.Get("msgActivityBooked", a.LabelFmt)
                    : T.Get("msgActivityBookedFor", a.LabelFmt, p.Name), ok: true);
                (Owner as MainWindow)?.Toast(p.IsHost
                    ? T.Get("msgActivityBooked", a.LabelFmt)
                    : T.Get("msgActivityBookedFor", a.LabelFmt, p.Name));
                ReloadActivityLists();
                LoadTodaysBookings();
            }
            RefreshQuick();
        }

        /// <summary>
        /// Adds one piece to the tab. An item without a price prompt joins an existing line with
        /// the same item id for this member when that line is unpaid, undiscounted and not a
        /// coupon, partial or Unitouch line. 2 pieces at 5.00 become 3 at 7.50 (unit 2.50).
        /// Otherwise a new line of one piece is added; with no item, item id, VAT and revenue are
        /// 0. The POS owner id comes from CurrentClub.Id.
        /// </summary>
        private void AddToTab(PosItem item, string name, decimal price)
        {
            _tabStarted = true;
            _lastAddMerged = false;
            if (_cu != null && Bar != null)
            {
                try
                {
                    int posPointId = _cu.CurrentClub?.Id ?? 0;
                    PosTable bar = Bar;

                    PosTableLine existing = null;
                    if (item != null && !item.AskPrice)
                        existing = bar.GetLines().FirstOrDefault(l =>
                            l.ItemId == item.Id && !l.EmpId.HasValue
                            && l.MemberId == _row.MemberId && !l.PaySequenceNo.HasValue
                            && l.ReductionPerc.GetValueOrDefault() == 0m
                            && !TabEditWindow.IsCouponLine(l) && !TabEditWindow.IsPartialLine(l)
                            && !TabEditWindow.IsUnitouchLine(l)
                            && !TabEditWindow.IsUnitouchCounterbookLine(l));

                    if (existing != null)
                    {
                        int qty = (existing.Quantity > 0 ? existing.Quantity : 1) + 1;
                        decimal unit = existing.Quantity > 0
                            ? existing.Amount / existing.Quantity : existing.Amount;
                        bar.UpdateItemQuantity(existing.SequenceNo, qty, unit * qty);
                        _lastAddMerged = true;
                    }
                    else
                    {
                        bar.AddItem(aItemId: item?.Id ?? 0, aItemName: name, aQuantity: 1,
                                    aAmount: price, aMemberId: _row.MemberId, aEmpName: Employee,
                                    aVat: item?.Vat1 ?? 0m, aRevenueId: item?.RevenueId ?? 0,
                                    aPopup: string.Empty, aExtraInfo: string.Empty, aOwnerId: posPointId, aEmployeeId: null, aTicketNo: 0, aPrinter: string.Empty);
                    }


                    if (!bar.Active) { bar.Active = true; bar.Update(); }

                    // Sends one piece; a failure here does not undo the tab line.
                    try
                    {
                        UnitouchService.QueuePromoPush(
                            _cu, _row.MemberId, item?.Id ?? 0, 1);
                    }
                    catch { /* de rekening-lijn staat al in de club DB */ }
                }
                catch (Exception ex)
                {

                    // A failed add stops before RefreshTab, so the tab shows the same lines as
                    // before.
                    _lastAddError = ex.Message;
                    if (!_suppressAddToast)
                        Toast(T.Get("msgAddFailedReason", ex.Message));
                    return;
                }
            }
            RefreshTab();

            // After a merge the message shows the total pieces now on the tab.
            if (!_suppressAddToast)
                PtStatus(_lastAddMerged
                    ? T.Get("msgItemAddedToAccountQty", name, Currency.Fmt(price), QtyOnTab(item, name).ToString())
                    : T.Get("msgItemAddedToAccount", name, Currency.Fmt(price)), ok: true);
        }

        /// <summary>
        /// Finds the first line for this member with the item's id, or with the same name ignoring
        /// case when there is no item. It returns that line's quantity, 1 when that is 0 or less,
        /// and 1 when no line is found or the lookup throws.
        /// </summary>
        private int QtyOnTab(PosItem item, string name)
        {
            try
            {
                PosTableLine l = Bar?.GetLines().FirstOrDefault(ln =>
                    !ln.EmpId.HasValue && ln.MemberId == _row.MemberId
                    && (item != null ? ln.ItemId == item.Id
                                     : string.Equals(ln.ItemName, name, StringComparison.OrdinalIgnoreCase)));
                if (l == null) return 1;
                return l.Quantity > 0 ? l.Quantity : 1;
            }
            catch { return 1; }
        }

        /// <summary>
        /// Adds an activity line with item id 0, source "RESERVATION" and the activity's set and
        /// calendar ids; its CalId marks it as an activity line in RefreshTab. For a partner the
        /// label gets the partner's name and the extra info becomes "RES#" plus the partner's id. A
        /// failure reports that the booking exists but is not on the bill.
        /// </summary>
        private void AddActivityToTab(ActivityVm a, decimal price, GroupMemberVm p = null)
        {
            _tabStarted = true;
            if (_cu != null && Bar != null)
            {
                try
                {
                    int posPointId = _cu.CurrentClub?.Id ?? 0;
                    PosTable bar = Bar;
                    bool forPartner = p != null && !p.IsHost && p.MemberId > 0;
                    string label = forPartner ? a.LabelFmt + " · " + p.Name : a.LabelFmt;
                    string subText = forPartner ? "RES#" + p.MemberId : string.Empty;
                    bar.AddItem(aItemId: 0, aItemName: label, aQuantity: 1, aAmount: price,
                                aMemberId: _row.MemberId, aEmpName: Employee,
                                aVat: a.Vat, aRevenueId: a.RevenueId,
                                aPopup: string.Empty, aExtraInfo: subText, aOwnerId: posPointId,
                                aPosSource: "RESERVATION", aSetId: a.SetId, aCalId: a.CalId, aEmployeeId: null, aTicketNo: 0, aPrinter: string.Empty);
                    if (!bar.Active) { bar.Active = true; bar.Update(); }
                }
                catch (Exception ex)
                {
                    ShowError(T.Get("msgActivityBookedNotOnBill", a.Name, ex.Message));
                    return;
                }
            }
            RefreshTab();
        }

        /// <summary>
        /// The text window runs the callback on each entry: null closes it and keeps the success
        /// message, any other text is shown and keeps it open. The toast follows only when the
        /// dialog closed with a captured message.
        /// </summary>
        private void PtVoucher_Click(object sender, RoutedEventArgs e)
        {
            string success = null;

            var win = new TextInputWindow(
                T.Get("lblVoucherCode"), string.Empty,
                code =>
                {
                    string msg;
                    if (TryCode(code, out msg) == CodeResult.Applied)
                    {
                        success = msg;        // gelukt → resultaat ophalen
                        return null;          // ⇒ venster sluit
                    }
                    return string.IsNullOrWhiteSpace(msg) ? T.Get("msgCodeNotRecognisedCheckout", code) : msg; // blijf open
                },
                glyph: "\ue8f6") { Owner = this };

            if (win.ShowDialog() == true && !string.IsNullOrWhiteSpace(success))
                Toast(success);
        }

        /// <summary>
        /// Scanner input may arrive off the UI thread, so the call is repeated synchronously on the
        /// dispatcher to return its answer. False lets the scanner dispatch handle an unknown code
        /// elsewhere; a rejected code plays the error sound; true means the code was used here.
        /// </summary>
        private bool OnScannedCode(string code)
        {
            if (!Dispatcher.CheckAccess())
                return (bool)Dispatcher.Invoke(new Func<string, bool>(OnScannedCode), code);
            string msg;
            var result = TryCode(code, out msg);
            if (result == CodeResult.NotRecognised) return false;   // laat door richting vensterbewerking
            if (result == CodeResult.Rejected)
            {
                try { SoundService.Play(@"Error.wav"); } catch { }
            }
            if (!string.IsNullOrWhiteSpace(msg)) Toast(msg);
            return true;
        }


        /// <summary>
        /// Handles an eID card read while this window is open. It runs on the UI thread, ignores
        /// reads while busy, and needs a loaded member with a real id. The national id is looked
        /// up: a card owned by another member offers to open that record, and otherwise the
        /// differences are shown for confirmation and applied. _eidBusy is reset in finally on
        /// every path.
        /// </summary>
        private bool OnEid(EidData eid)
        {
            if (!Dispatcher.CheckAccess())
                return (bool)Dispatcher.Invoke(new Func<EidData, bool>(OnEid), eid);
            if (eid == null || _eidBusy) return true;
            if (!IsActive) return false;                  // een wizard/dialoog heeft de scanner
            DebugLog.Method(eid.FullName + " · fiche " + _row?.MemberId,
                            "OnEid", DebugLog.Caller());
            if (_cu == null || _member == null || _row == null || _row.MemberId <= 0)
            {
                FicheNotice(T.Get("msgEidNeedsRealMember"), ok: false);
                return true;
            }

            int ownerId;
            // No owner found gives 0, which is treated like a card not yet linked to anyone.
            try { ownerId = _cu.MemberFactory.GetMemberIdByNationalId(eid.NationalId) ?? 0; }
            catch (Exception ex)
            {
                DebugLog.Warn("eID-opzoeken mislukt: " + ex.Message, "Scanner");
                FicheNotice(T.Get("msgEidLookupFailed"), ok: false);
                return true;
            }

            _eidBusy = true;
            try
            {
                if (ownerId > 0 && ownerId != _row.MemberId)
                {
                    string againstName;
                    // When the other member cannot be loaded, the dialog shows "#" and the id
                    // instead of a name.
                    try { againstName = new Member(_cu, ownerId, aCheckInInfoNeeded: false).FullName; }
                    catch { againstName = "#" + ownerId; }
                    var clash = EidWindow.ForOwnedByOther(eid, againstName);
                    clash.Owner = this;
                    if (clash.ShowDialog() == true && clash.Choice == EidChoice.OpenMatched)
                        OpenOtherFiche(ownerId);
                    return true;
                }

                // Nothing differs between the card and the record, so there is nothing to confirm.
                var changes = EidDispatch.EidChanges(_member, eid);
                if (changes.Count == 0)
                {
                    FicheNotice(T.Get("msgEidNothingToUpdate", _member.FullName), ok: true);
                    return true;
                }

                var upd = EidWindow.ForUpdate(eid, _member.FullName, changes);
                upd.Owner = this;
                if (upd.ShowDialog() != true || upd.Choice != EidChoice.UpdateCurrent)
                    return true;

                if (!EidDispatch.ApplyEidToMember(_member, eid, Employee))
                {
                    FicheNotice(T.Get("msgUpdateFromCardFailed"), ok: false);
                    return true;
                }
                ReloadAfterEid();
                FicheNotice(T.Get("msgFicheUpdatedFromCard", _row.Name), ok: true);
                return true;
            }
            finally { _eidBusy = false; }
        }

        /// <summary>
        /// Copies the updated name to the row, flags LinksChanged so the caller reloads it, and
        /// runs LoadMember again; a failure is only logged.
        /// </summary>
        private void ReloadAfterEid()
        {
            try
            {
                _row.Name = _member.FullName;
                LinksChanged = true;
                LoadMember();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("fiche herladen na eID mislukt: " + ex.Message, "Scanner");
            }
        }

        /// <summary>
        /// Resolves the shell and the connection before closing, because they are needed after this
        /// window is gone. Close can be cancelled by the unsaved-contact question in OnClosing,
        /// which leaves the window visible. The other record opens at Background priority, so this
        /// window finishes closing first.
        /// </summary>
        private void OpenOtherFiche(int aMemberId)
        {
            var shell = Owner as MainWindow
                ?? System.Windows.Application.Current?.MainWindow as MainWindow;
            var cu = _cu;
            Close();
            if (IsVisible) return;   // sluiten werd geannuleerd
            if (shell == null || cu == null) return;
            System.Windows.Application.Current?.Dispatcher?.BeginInvoke(
                new Action(() =>
                {
                    try { shell.OpenMemberFiche(new Member(cu, aMemberId, aCheckInInfoNeeded: false)); }
                    catch (Exception ex)
                    { DebugLog.Warn("andere fiche openen mislukt: " + ex.Message, "Scanner"); }
                }),
                System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>Zichtbare melding voor kaartcode/eID.</summary>
        private void FicheNotice(string message, bool ok)
        {
            // A resource reference keeps the colour in step with the theme resources.
            lblErr.Text = message;
            lblErr.SetResourceReference(TextBlock.ForegroundProperty, ok ? "Good" : "Bad");
            lblErr.Visibility = Visibility.Visible;
            PtStatus(message, ok);
        }

        /// <summary>Bekeken/toegepast door barcode, coupon, voucher of actiecode.</summary>
        private CodeResult TryCode(string code, out string aMessage)
        {
            // Tries a code as voucher, then coupon, then action code. Dashes and spaces are
            // removed for the voucher check, so "1234-5678-90123" gives 13 digits and is looked up
            // as a voucher. A BLException means no match and moves on; any other lookup error
            // rejects the code.
            aMessage = null;
            code = (code ?? string.Empty).Trim();
            DebugLog.Method("code '" + code + "' · member " + _row?.MemberId,
                            "TryCode", DebugLog.Caller());
            if (_cu == null || code.Length == 0) return CodeResult.NotRecognised;

            string digits = code.Replace("-", "").Replace(" ", "");
            long voucherCode;
            if (digits.Length == 13 && long.TryParse(digits, out voucherCode))
            {
                Voucher v = null;
                try { v = new Voucher(_cu, voucherCode); }
                catch (BLException) { /* geen voucher */ }
                catch (Exception ex)
                {
                    DebugLog.Warn("voucher opzoeken mislukt: " + ex.Message, "MemberDetail");
                    aMessage = T.Get("msgVoucherLookupFailed");
                    return CodeResult.Rejected;
                }
                if (v != null) return ApplyVoucher(v, out aMessage);
            }

            Coupon c = null;
            // The coupon lookup uses the trimmed code as typed, dashes and spaces included.
            try { c = new Coupon(_cu, code); }
            catch (BLException) { c = null; }
            catch (Exception ex)
            {
                DebugLog.Warn("cadeaubon opzoeken mislukt: " + ex.Message, "MemberDetail");
                aMessage = T.Get("msgGiftVoucherLookupFailed");
                return CodeResult.Rejected;
            }
            if (c != null) return ApplyCoupon(c, out aMessage);

            ClubAction action = null;
            // A failed action lookup is only logged and ends as an unknown code.
            try { action = new Actions(_cu).FindByPromoCode(code); }
            catch (Exception ex)
            {
                DebugLog.Warn("actiecode opzoeken mislukt: " + ex.Message, "MemberDetail");
            }
            if (action != null) return ApplyActionCode(action, out aMessage);

            aMessage = T.Get("msgCodeNotRecognisedCheckout", code);
            return CodeResult.NotRecognised;
        }

        /// <summary>
        /// Action code accepted in this window, for the caller to use at checkout; only one is
        /// allowed.
        /// </summary>
        public string PendingActionCode { get; private set; }

        /// <summary>
        /// Refuses a second action code. It asks the action for a refusal key using the member id,
        /// the birth date looked up for a real member, and the connection's clock. The max-uses
        /// message gets UseCount; the other messages get the code.
        /// </summary>
        private CodeResult ApplyActionCode(ClubAction aAction, out string aMessage)
        {
            string promocode = aAction.PromoCode;
            if (!string.IsNullOrWhiteSpace(PendingActionCode))
            {
                aMessage = T.Get("msgActioncodeAlreadyOnBill", PendingActionCode);
                return CodeResult.Rejected;
            }

            DateTime? memberBirth = null;
            if (_row != null && _row.MemberId > 0)
                memberBirth = PosCheckinsLoader.BirthDateForAction(_cu, aAction, _row.MemberId);

            string refusalKey = aAction.GetDeskRefusalKey(_row?.MemberId ?? 0, memberBirth, _cu.Now);
            if (refusalKey != null)
            {
                aMessage = refusalKey == "msgPromocodeMaxUses"
                    ? T.Get(refusalKey, aAction.UseCount) : T.Get(refusalKey, promocode);
                return CodeResult.Rejected;
            }

            PendingActionCode = promocode;
            try { SoundService.Play(@"Ding.wav"); } catch { }
            aMessage = T.Get("msgActioncodeUseAtCheckout", promocode);
            return CodeResult.Applied;
        }

        /// <summary>
        /// Needs a readable, non-blank key that is not already pending, ignoring case. The coupon
        /// is valid up to and including the ValidTo day and must have a balance above zero. An
        /// accepted key is only queued; the balance is used at checkout.
        /// </summary>
        private CodeResult ApplyCoupon(Coupon c, out string aMessage)
        {
            string key;
            try { key = c.Key; } catch { key = string.Empty; }
            if (string.IsNullOrWhiteSpace(key))
            {
                aMessage = T.Get("msgGiftVoucherNotAdded");
                return CodeResult.Rejected;
            }
            if (PendingCouponCodes.Any(x => string.Equals(x, key, StringComparison.OrdinalIgnoreCase)))
            {
                aMessage = T.Get("msgSameGiftVoucherOnce");
                return CodeResult.Rejected;
            }
            if (c.ValidTo.Date < DateTime.Today)
            {
                aMessage = T.Get("msgGiftVoucherExpiredOn", c.Id, c.ValidTo.ToString("dd/MM/yyyy"));
                return CodeResult.Rejected;
            }
            if (c.Remainder <= 0m)
            {
                aMessage = T.Get("msgGiftVoucherNoBalance", c.Id);
                return CodeResult.Rejected;
            }
            PendingCouponCodes.Add(key);
            try { SoundService.Play(@"Ding.wav"); } catch { }
            aMessage = T.Get("msgGiftVoucherUseAtCheckout", c.Id, Currency.Fmt(c.Remainder));
            return CodeResult.Applied;
        }

        /// <summary>
        /// Refuses a single-use voucher already used, one outside its dates (both end days count),
        /// or one not allowed today; the refusal names the weekday in the nl-BE culture. The
        /// voucher's item must exist. Success is judged by comparing this member's line count
        /// before and after the add. Before 3 and after 3 without a merge means failure.
        /// </summary>
        private CodeResult ApplyVoucher(Voucher v, out string aMessage)
        {
            if (v.SingleUse && v.UsedOn.HasValue)
            {
                aMessage = T.Get("msgVoucherAlreadyUsedOn", v.Id.ToString(), v.UsedOn.Value.ToString("dd/MM/yyyy HH:mm"));
                return CodeResult.Rejected;
            }
            if (v.ValidFrom.Date > DateTime.Today)
            {
                aMessage = T.Get("msgVoucherValidFrom", v.Id.ToString(), v.ValidFrom.ToString("dd/MM/yyyy"));
                return CodeResult.Rejected;
            }
            if (v.ValidTo.Date < DateTime.Today)
            {
                aMessage = T.Get("msgVoucherWasValidUntil", v.Id.ToString(), v.ValidTo.ToString("dd/MM/yyyy"));
                return CodeResult.Rejected;
            }
            if (!SellViewModel.VoucherAllowedToday(v))
            {
                aMessage = T.Get("msgVoucherNotOnThisDay", v.Id.ToString(),
                    DateTime.Today.ToString("dddd", CultureInfo.GetCultureInfo("nl-BE")));
                return CodeResult.Rejected;
            }

            PosItem item = null;
            try { item = _cu.PosItems?.FindById(v.ItemId); }
            catch (Exception ex) { DebugLog.Warn("voucher-artikel opzoeken mislukt: " + ex.Message, "MemberDetail"); }
            if (item == null)
            {
                aMessage = T.Get("msgVoucherItemNotFound", v.ItemId);
                return CodeResult.Rejected;
            }

            int before = Bar?.GetLines().Count(l => !l.EmpId.HasValue && l.MemberId == _row.MemberId) ?? 0;
            tabTab.IsChecked = true;    // zodat het toegevoegde artikel zichtbaar is
            _lastAddError = null;
            // Toasts are muted during the add so the voucher message is the only one shown;
            // finally clears the flag again.
            _suppressAddToast = true;
            try { AddToTab(item, item.ShortDescription, item.TotalCost); }
            finally { _suppressAddToast = false; }
            int after = Bar?.GetLines().Count(l => !l.EmpId.HasValue && l.MemberId == _row.MemberId) ?? 0;
            if (after == before && !_lastAddMerged)
            {
                DebugLog.Warn("voucher niet gestempeld: artikel kwam niet op de rekening",
                              "MemberDetail");
                aMessage = T.Get("msgVoucherAddItemFailed", _lastAddError ?? item.ShortDescription);
                return CodeResult.Rejected;
            }

            // The item is already on the tab at this point, so a failure to mark the voucher as
            // used is only logged and the voucher is still reported as added.
            try
            {
                v.UsedOn = DateTime.Now;
                string prev;
                try { prev = v.Note ?? string.Empty; } catch { prev = string.Empty; }
                // The note is appended after any existing note and trimmed, naming the member id
                // or, for id 0, the register.
                v.Note = (prev + (_row.MemberId > 0
                    ? T.Get("msgUsedByCustomerNr", _row.MemberId)
                    : T.Get("msgUsedAtRegister"))).Trim();
                v.Update();
            }
            catch (Exception ex)
            {

                DebugLog.Warn("voucher afboeken mislukt: " + ex.Message, "MemberDetail");
            }
            aMessage = T.Get("msgVoucherAdded", v.Id.ToString(), item.ShortDescription);
            return CodeResult.Applied;
        }

        /// <summary>
        /// Sells a catalogue activity without a booking. It joins an unpaid, undiscounted line for
        /// this member with item id 0, the same name (case-sensitive) and no calendar id. A merge
        /// keeps the existing unit price rounded by RoundMoney: 1 at 12.00 plus a new 15.00 gives 2
        /// at 24.00. Otherwise a new line is added at the given price.
        /// </summary>
        private void AddActivitySaleToTab(ActivityGroupVm g, decimal price)
        {
            _tabStarted = true;
            if (_cu != null && Bar != null)
            {
                try
                {
                    int posPointId = _cu.CurrentClub?.Id ?? 0;
                    PosTable bar = Bar;
                    string name = g.LabelFmt;   // = itemOmschrijving in de kassa
                    PosTableLine existing = bar.GetLines().FirstOrDefault(l =>
                        !l.EmpId.HasValue && l.MemberId == _row.MemberId
                        && l.ItemId == 0 && string.Equals(l.ItemName, name, StringComparison.Ordinal)
                        && !l.PaySequenceNo.HasValue && l.CalId.GetValueOrDefault() == 0
                        && l.ReductionPerc.GetValueOrDefault() == 0m
                        && !TabEditWindow.IsCouponLine(l)
                        && !TabEditWindow.IsPartialLine(l));
                    if (existing != null)
                    {
                        int qty = (existing.Quantity > 0 ? existing.Quantity : 1) + 1;
                        decimal unit = existing.Quantity > 0
                            ? existing.Amount / existing.Quantity : existing.Amount;
                        bar.UpdateItemQuantity(existing.SequenceNo, qty, _cu.RoundMoney(unit * qty));
                    }
                    else
                    {
                        bar.AddItem(aItemId: 0, aItemName: name, aQuantity: 1, aAmount: price,
                                    aMemberId: _row.MemberId, aEmpName: Employee,
                                    aVat: g.Vat, aRevenueId: g.RevenueId,
                                    aPopup: string.Empty, aExtraInfo: string.Empty, aOwnerId: posPointId, aEmployeeId: null, aTicketNo: 0, aPrinter: string.Empty);
                    }
                    if (!bar.Active) { bar.Active = true; bar.Update(); }
                }
                catch (Exception ex)
                {
                    Toast(T.Get("msgAddFailedReason", ex.Message));
                    return;
                }
            }
            // The status and the owner's toast show the price passed in, also when the line was
            // merged at the existing unit price.
            PtStatus(T.Get("msgPutOnBill", g.LabelFmt, Currency.Fmt(price)), ok: true);
            (Owner as MainWindow)?.Toast(T.Get("msgPutOnBill", g.LabelFmt, Currency.Fmt(price)));
            RefreshTab();
        }

        /// <summary>
        /// Acts only on keys that PosShortcut maps and that resolve to an item; it switches to the
        /// tab and adds the item at its total cost. Marking the key handled stops it reaching the
        /// focused control.
        /// </summary>
        private void Member_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (PosShortcut.FromKey(e.Key) == null) return;
            PosItem item = PosShortcut.Find(_cu, e.Key);
            if (item == null) return;
            DebugLog.Method(e.Key + " -> " + item.Description, "Member_PreviewKeyDown", DebugLog.Caller());
            tabTab.IsChecked = true;
            AddToTab(item, item.ShortDescription, item.TotalCost);
            e.Handled = true;
        }

        private void EnsureNotes()
        {
            // The shared collection is bound only once, then loaded if needed.
            if (icNotes.ItemsSource == null) icNotes.ItemsSource = _notes;
            if (!_notesLoaded) LoadNotes();
        }

        /// <summary>
        /// Imports the member's memo field into files first and refreshes them when at least one
        /// was imported. It then lists each file with a non-blank description. A failure to list
        /// shows a message and leaves whatever was added before it.
        /// </summary>
        private void LoadNotes()
        {
            _notesLoaded = true;
            _notes.Clear();
            if (_member != null)
            {
                try
                {
                    if (new MemberMemoImport(_cu).Import(_member.MemberId, _member.Note) > 0)
                        _member.Files.Refresh();
                }
                catch (Exception ex) { DebugLog.Warn("notes: memo import: " + ex.Message, "Member"); }
                try
                {
                    foreach (var f in _member.Files)
                        if (!string.IsNullOrWhiteSpace(f.Description)) _notes.Add(ToVm(f));
                }
                catch (Exception ex)
                {
                    Toast(T.Get("msgLoadMemberFailed", ex.Message));
                }
            }
            SortNotes();
            RefreshNotesUi();
        }

        /// <summary>
        /// Read is stored inverted: an unread file shows as pinned. Placeholder creation dates
        /// become null so the note has no date.
        /// </summary>
        private NoteVm ToVm(MemberFile f)
        {
            string author;
            try { author = f.CreatedBy ?? string.Empty; } catch { author = string.Empty; }
            var vm = new NoteVm
            {
                File   = f,
                Author = author,
                By     = ResolveAuthor(author),
                Date   = MemberMemoImport.IsNoDate(f.CreatedOn)
                            ? (DateTime?)null : f.CreatedOn,
                Text   = f.Description,
                Pinned = !f.Read,
            };
            return vm;
        }

        /// <summary>
        /// Blank gives the unknown-author label; stamp initials are matched to an employee's
        /// initials ignoring case and replaced by the full name; anything else, or no match, is
        /// returned as given.
        /// </summary>
        private string ResolveAuthor(string aAuthor)
        {
            string a = (aAuthor ?? string.Empty).Trim();
            if (a.Length == 0) return T.Get("lblMpUnknownAuthor");
            if (NoteVm.IsStampInitials(a))
            {
                try
                {
                    var emp = _cu?.Employees?.FirstOrDefault(x =>
                        string.Equals(x.Initials, a, StringComparison.OrdinalIgnoreCase));
                    if (!string.IsNullOrEmpty(emp?.FullName)) return emp.FullName;
                }
                catch { /* zachte lookup */ }
            }
            return a;
        }

        /// <summary>
        /// Notes with no file behind them, made without a member, count as saved. On failure the
        /// files and the list are reloaded, so the passed note is no longer in the list, and
        /// callers stop on false.
        /// </summary>
        private bool SaveNote(NoteVm aNote)
        {
            if (_member == null || aNote.File == null) return true;
            try
            {
                aNote.File.Description = aNote.Text;
                aNote.File.Read = !aNote.Pinned;   // Read=false ⇒ gepind / alert
                _member.Files.Update();
                return true;
            }
            catch (Exception ex)
            {
                Toast(T.Get("msgSaveNoteFailed", ex.Message));
                _member.Files.Refresh();
                LoadNotes();
                return false;
            }
        }

        /// <summary>
        /// Pinned first, then newest date with undated last, then higher file id. The collection is
        /// refilled in place to keep the binding.
        /// </summary>
        private void SortNotes()
        {
            var sorted = _notes
                .OrderByDescending(n => n.Pinned)
                .ThenByDescending(n => n.Date ?? DateTime.MinValue)
                .ThenByDescending(n => n.File?.Id ?? 0)
                .ToList();
            _notes.Clear();
            foreach (var n in sorted) _notes.Add(n);
        }

        private void RefreshNotesUi()
        {
            // Header, pinned count and empty state all come from the current list.
            int pinned = _notes.Count(n => n.Pinned);
            lblNotesHeader.Text = _notes.Count == 0 ? "NOTITIES" : "NOTITIES · " + _notes.Count;
            pnlPinnedBadge.Visibility = pinned > 0 ? Visibility.Visible : Visibility.Collapsed;
            lblPinnedBadge.Text = pinned + " gepind";
            pnlNotesEmpty.Visibility = _notes.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            RefreshNoteBadge();
        }

        /// <summary>
        /// The first call loads the notes; LoadNotes ends by calling back here with the flag set,
        /// so the badge and memo band are drawn once. Pinned notes give the accent colours.
        /// </summary>
        private void RefreshNoteBadge()
        {
            if (!_notesLoaded) { LoadNotes(); return; }
            int count  = _notes.Count;
            int pinned = _notes.Count(n => n.Pinned);
            tabNotesBadge.Visibility = count > 0 ? Visibility.Visible : Visibility.Collapsed;
            lblNotesBadge.Text       = count.ToString();
            tabNotesBadge.Background = (Brush)TryFindResource(pinned > 0 ? "AccentSoft" : "Surface2")
                                       ?? tabNotesBadge.Background;
            lblNotesBadge.Foreground = (Brush)TryFindResource(pinned > 0 ? "Accent" : "Text2")
                                       ?? lblNotesBadge.Foreground;
            RefreshMemoBand();
        }

        /// <summary>
        /// Shows up to MemoBandMax notes worth showing: only pinned ones in list order when any
        /// exist, otherwise the newest. The remainder is counted as more, so 2 pinned and 4 other
        /// notes show 2 lines and "4 more".
        /// </summary>
        private void RefreshMemoBand()
        {
            var lines = new List<MemoBandVm>();
            var worth = _notes.Where(IsWorthShowing).ToList();
            int total = worth.Count;
            IEnumerable<NoteVm> ordered = worth.Any(n => n.Pinned)
                ? worth.Where(n => n.Pinned)
                : worth.OrderByDescending(n => n.Date ?? DateTime.MinValue);
            foreach (var n in ordered.Take(MemoBandMax))
                lines.Add(new MemoBandVm
                {
                    Meta   = BandMeta(n),
                    Text   = OneLine(n.Text),
                    Pinned = n.Pinned,
                });

            icMemoBand.ItemsSource  = lines;
            pnlMemoBand.Visibility  = lines.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            int more = total - lines.Count;
            lblMemoMore.Text = more > 1 ? T.Get("msgMoreNotes", more)
                : more == 1 ? T.Get("msgMoreNote") : string.Empty;
            lblMemoMore.Visibility  = more > 0 ? Visibility.Visible : Visibility.Collapsed;

            bool any = lines.Any(l => l.Pinned);
            icoMemo.SetResourceReference(Border.BackgroundProperty,
                                         any ? "WarnSoft" : "Surface2");
            icoMemoGlyph.SetResourceReference(TextBlock.ForegroundProperty,
                                         any ? "Warn" : "Text2");
            icoMemoGlyph.Text       = any ? "\uf083" : "\ue88e";
        }

        /// <summary>
        /// Texts under 3 characters after trimming, and the fixed sign-up marker text, are left out
        /// of the band.
        /// </summary>
        private static bool IsWorthShowing(NoteVm aNote)
        {
            string t = (aNote?.Text ?? string.Empty).Trim();
            if (t.Length < 3) return false;
            if (t.Equals("MyTorveNo SignUp", StringComparison.OrdinalIgnoreCase)) return false;
            return true;
        }

        /// <summary>
        /// Initials "?" count as missing. Both parts give "initials · dd/MM"; otherwise whichever
        /// is there, or empty.
        /// </summary>
        private static string BandMeta(NoteVm aNote)
        {
            string by = aNote?.Initials;
            if (by == "?") by = null;
            string d  = aNote?.Date?.ToString("dd/MM");
            if (!string.IsNullOrEmpty(by) && d != null) return by + " · " + d;
            return by ?? d ?? string.Empty;
        }

        /// <summary>
        /// Line breaks and tabs become spaces and runs of spaces shrink to one, so the text fits
        /// one band line.
        /// </summary>
        private static string OneLine(string aText)
        {
            string s = (aText ?? string.Empty).Replace("\r\n", " ").Replace("\n", " ").Replace("\t", " ");
            while (s.Contains("  ")) s = s.Replace("  ", " ");
            return s.Trim();
        }

        /// <summary>
        /// Checking the notes tab raises ProfTab_Checked, which loads and shows the notes panel.
        /// </summary>
        private void MemoBand_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _row?.MemberId, "MemoBand_Click", DebugLog.Caller());
            tabNotes.IsChecked = true;
        }

        private void NoteDraft_TextChanged(object sender, TextChangedEventArgs e)
        {
            lblNoteHint.Visibility = string.IsNullOrEmpty(txtNote.Text)
                ? Visibility.Visible : Visibility.Collapsed;
            // Whitespace alone keeps the add button disabled, while any text hides the hint.
            btnAddNote.IsEnabled = !string.IsNullOrWhiteSpace(txtNote.Text);
        }

        /// <summary>
        /// Line endings are stored as CRLF. A new file is not pinned. Without a member the note
        /// exists only on screen. On a save failure the list is reloaded from the store and the
        /// draft stays in the box.
        /// </summary>
        private void NoteAdd_Click(object sender, RoutedEventArgs e)
        {
            string text = (txtNote.Text ?? string.Empty).Trim();
            if (text.Length == 0) return;
            DebugLog.Method("member " + _row?.MemberId, "NoteAdd_Click", DebugLog.Caller());
            NoteVm vm;
            if (_member != null)
            {
                try
                {
                    var mf = _member.Files.AddNew(Employee, _cu.Now);
                    mf.Description = text.Replace("\r\n", "\n").Replace("\n", "\r\n");
                    mf.Read = true;                 // niet gepind, niet alert
                    _member.Files.Update();
                    vm = ToVm(mf);
                }
                catch (Exception ex)
                {
                    Toast(T.Get("msgSaveNoteFailed", ex.Message));
                    _member.Files.Refresh();        // het mislukte rij-object loslaten
                    LoadNotes();
                    return;
                }
            }
            else
            {
                vm = new NoteVm { Author = Employee, By = ResolveAuthor(Employee),
                                  Date = DateTime.Now, Text = text };
            }
            _notes.Insert(0, vm);
            SortNotes();
            txtNote.Text = string.Empty;
            RefreshNotesUi();
            Toast(T.Get("msgNoteAdded"));
        }

        /// <summary>
        /// Toggles first, then saves; when saving fails the list was reloaded, so sorting is
        /// skipped.
        /// </summary>
        private void NotePin_Click(object sender, RoutedEventArgs e)
        {
            var n = (sender as FrameworkElement)?.Tag as NoteVm;
            if (n == null) return;
            DebugLog.Method("pin " + (!n.Pinned), "NotePin_Click", DebugLog.Caller());
            n.Pinned = !n.Pinned;
            if (!SaveNote(n)) return;        // collectie herladen door SaveNote
            SortNotes();
            RefreshNotesUi();
        }

        /// <summary>
        /// Only one note is in edit mode at a time; the edit text starts as a copy of the saved
        /// text.
        /// </summary>
        private void NoteEdit_Click(object sender, RoutedEventArgs e)
        {
            var n = (sender as FrameworkElement)?.Tag as NoteVm;
            if (n == null) return;
            foreach (var o in _notes) o.IsEditing = false;
            n.EditText = n.Text;
            n.IsEditing = true;
        }

        private void NoteEditCancel_Click(object sender, RoutedEventArgs e)
        {
            var n = (sender as FrameworkElement)?.Tag as NoteVm;
            if (n != null) n.IsEditing = false;
        }

        /// <summary>
        /// Empty text and read-only files are refused. The text is normalised to CRLF and saved; on
        /// failure the list is reloaded and edit mode is left as it was.
        /// </summary>
        private void NoteEditSave_Click(object sender, RoutedEventArgs e)
        {
            var n = (sender as FrameworkElement)?.Tag as NoteVm;
            if (n == null) return;
            string text = (n.EditText ?? string.Empty).Trim();
            if (text.Length == 0) { Toast(T.Get("msgNoteCannotBeEmpty")); return; }
            DebugLog.Method(null, "NoteEditSave_Click", DebugLog.Caller());
            if (n.File?.IsReadOnly ?? false) { Toast(T.Get("msgMpNoteReadOnly")); return; }
            n.Text = text.Replace("\r\n", "\n").Replace("\n", "\r\n");
            if (!SaveNote(n)) return;
            n.IsEditing = false;
            RefreshMemoBand();
            Toast(T.Get("msgNoteSaved"));
        }

        /// <summary>
        /// Read-only files are refused, and deletion needs confirmation. The store is updated
        /// before the note leaves the list; a note without a file is only removed from the screen.
        /// </summary>
        private void NoteDelete_Click(object sender, RoutedEventArgs e)
        {
            var n = (sender as FrameworkElement)?.Tag as NoteVm;
            if (n == null) return;
            DebugLog.Method(null, "NoteDelete_Click", DebugLog.Caller());
            if (n.File?.IsReadOnly ?? false) { Toast(T.Get("msgMpNoteReadOnly")); return; }
            if (!ConfirmWindow.Ask(this, T.Get("lblDeleteNote"),
                T.Get("msgNoteDeletedPermanently"),
                T.Get("lblRemove"), "Annuleren", "\ue92e", "Warn"))
                return;
            if (_member != null && n.File != null)
            {
                try
                {
                    _member.Files.Delete(n.File.Id);
                    _member.Files.Update();
                }
                catch (Exception ex)
                {
                    Toast(T.Get("msgSaveNoteFailed", ex.Message));
                    _member.Files.Refresh();   // MarkDeleted alleen in geheugen; herladen
                    LoadNotes();
                    return;
                }
            }
            _notes.Remove(n);
            RefreshNotesUi();
        }

        /// <summary>
        /// Checkout mode applies when the member or their guests are inside; then the main button
        /// is always enabled. Otherwise check-in is disabled when no bracelet is linked and the
        /// club requires one. The re-check-in button shows only in checkout mode. Settle-tab shows
        /// only outside it with tab lines.
        /// </summary>
        private void UpdateCheckinFooter()
        {
            bool blocked = _braceletCount == 0 && PosCheckinsLoader.WristbandRequired(_cu);
            bool checkout = _row.IsCheckedIn || _guestsInside;

            if (checkout)
            {
                lblFootCiIcon.Text  = "\ue9ba";
                lblFootCiText.Text  = T.Get("LBLCHECKOUT");
                btnCheckinFooter.IsEnabled = true;
                btnCheckinFooter.ToolTip   = null;
            }
            else
            {
                lblFootCiIcon.Text  = "\uea77";
                lblFootCiText.Text  = T.Get("LBLCHECKIN");
                btnCheckinFooter.IsEnabled = !blocked;
                btnCheckinFooter.ToolTip   = blocked ? "Koppel eerst een polsband" : null;
            }
            btnRecheckin.Visibility = checkout ? Visibility.Visible : Visibility.Collapsed;
            btnRecheckin.IsEnabled  = !blocked;
            btnRecheckin.ToolTip    = blocked
                ? "Koppel eerst een polsband"
                : (_row.IsCheckedIn ? T.Get("msgCheckInAgainHint") : null);

            // The template is applied first so its "rt" text block can be found and relabelled.
            btnRecheckin.ApplyTemplate();
            var rt = btnRecheckin.Template?.FindName("rt", btnRecheckin) as TextBlock;
            if (rt != null)
                rt.Text = _row.IsCheckedIn ? T.Get("lblCheckInAgain") : T.Get("LBLCHECKIN");
            btnSettleTab.Visibility = !checkout && _tabLineCount > 0
                ? Visibility.Visible : Visibility.Collapsed;

            // Icon and label colour follow the main button's enabled state.
            string fg = btnCheckinFooter.IsEnabled ? "OnAccent" : "Text3";
            lblFootCiIcon.SetResourceReference(TextBlock.ForegroundProperty, fg);
            lblFootCiText.SetResourceReference(TextBlock.ForegroundProperty, fg);
        }

        private void CheckinFooter_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _row?.MemberId
                            + " · checkedIn " + _row?.IsCheckedIn
                            + " · gasten binnen " + _guestsInside,
                            "CheckinFooter_Click", DebugLog.Caller());
            // In checkout mode the window closes with true and CheckoutRequested set; the caller
            // performs the checkout.
            if (_row.IsCheckedIn || _guestsInside)
            {
                CheckoutRequested = true;
                CloseDialog(true);
                return;
            }
            RunCheckIn();
        }

        /// <summary>
        /// Closes with CheckoutRequested set so the caller settles the tab for a member who is not
        /// inside.
        /// </summary>
        private void SettleTab_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _row?.MemberId + " · lijnen " + _tabLineCount + " · niet binnen",
                            "SettleTab_Click", DebugLog.Caller());
            CheckoutRequested = true;
            CloseDialog(true);
        }

        private void Recheckin_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _row?.MemberId + " · re-check-in",
                            "Recheckin_Click", DebugLog.Caller());
            RunCheckIn();
        }

        /// <summary>
        /// Repeats the wristband check because the footer state can be stale. Without a connection
        /// the row is marked checked in locally for 1 person. CheckinFlow returns true when the
        /// member was checked in; false with persons above 0 means only guests went in, which also
        /// switches the footer to checkout.
        /// </summary>
        private void RunCheckIn()
        {
            if (_braceletCount == 0 && PosCheckinsLoader.WristbandRequired(_cu))
            {
                Toast(T.Get("msgLinkWristbandFirst"));
                return;
            }
            if (_member == null)
            {
                if (_cu != null)
                {
                    ShowError(T.Get("msgMemberNotLoaded"));
                    return;
                }
                CheckInDone = true;
                CheckInPersons = 1;
                _row.MarkCheckedIn(DateTime.Now);
                RefreshCheckedInHeader();
                UpdateCheckinFooter();
                CheckedIn?.Invoke(1);
                return;
            }
            int persons;
            if (CheckinFlow.Run(this, _cu, _member, _row, Toast, out persons))
            {
                CheckInDone = true;
                CheckInPersons = persons;
                _row.MarkCheckedIn(DateTime.Now);
                RefreshCheckedInHeader();
                UpdateCheckinFooter();
                RefreshTab();
                CheckedIn?.Invoke(persons);
            }
            else if (persons > 0)
            {
                _guestsInside = true;
                GuestsCheckedIn = true;
                UpdateCheckinFooter();
                RefreshTab();
            }
        }

        /// <summary>
        /// The shell is resolved before closing, because Owner is read from this window; the sale
        /// then starts in the shell for this member.
        /// </summary>
        private void StartSale_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _row?.MemberId, "StartSale_Click", DebugLog.Caller());
            var shell = Owner as MainWindow
                ?? System.Windows.Application.Current?.MainWindow as MainWindow;
            CloseDialog(false);
            if (shell == null) return;
            shell.SellToMember(_row.MemberId, _row.Name);
        }

        /// <summary>
        /// Without a member or connection a sample list is shown and nothing is sold. Otherwise:
        /// pick a card, configure it, look up an action discount, create the subscription, and bill
        /// its Remainder as a tab line with PaySequenceNo set to the new id. That id lets
        /// PtDelete_Click delete the subscription with the line.
        /// </summary>
        private void SellMembership_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _row?.MemberId, "SellMembership_Click", DebugLog.Caller());
            if (_member == null || _cu == null)
            {
                var fallback = new AddMembershipWindow(new List<SubCardVm>
                {
                    new SubCardVm { Title = "All-In Formula",            Badge = "Maandelijks", PriceFmt = "€ 160,00", Kind = "sub" },
                    new SubCardVm { Title = "1 Month Prepaid",           Badge = "Prepaid",     PriceFmt = "€ 100,00", Kind = "sub" },
                    new SubCardVm { Title = "Subscription with 20 visits", Badge = "20 beurten", PriceFmt = "€ 150,00", Kind = "visits" },
                }) { Owner = this };
                fallback.ShowDialog();
                return;
            }

            var pick = new AddMembershipWindow(SellViewModel.GetSellableCards(_cu, _member))
            {
                Owner = this
            };
            if (pick.ShowDialog() != true) return;

            var sub = pick.SelectedSub as Subscription;
            if (sub == null) return;

            int posPointId = _cu.CurrentClub?.Id ?? 0;

            var cfg = new SubConfigWindow(sub, _member, posPointId, pick.SelectedPrice) { Owner = this };
            if (cfg.ShowDialog() != true) return;

            try
            {
                var emp = _cu.CurrentEmployee;
                decimal? discount;
                int? actionId;
                string actionName;
                SellViewModel.GetSubscriptionAction(_cu, sub.Id, cfg.Begin, cfg.Price, out discount, out actionId, out actionName);

                var res = _member.Subscriptions.AddSubscription(
                    sub.Id,
                    posPointId,
                    cfg.Price,
                    new MemberOptions(0m),
                    cfg.Prorata,
                    cfg.Begin,
                    cfg.End,
                    " ",
                    "",
                    0,
                    emp?.FullName ?? string.Empty,
                    sub.HasPayPeriod,
                    cfg.AutoEnd,
                    cfg.Visits,
                    cfg.Visits,
                    discount,
                    actionId,
                    "",
                    employee: emp);

                // A failed create stops here, so nothing is put on the tab.
                if (res == null || res.ReturnCode != ReturnCodes.Success)
                {
                    ShowError(res != null && !string.IsNullOrEmpty(res.Message)
                        ? T.Get("msgCreateSubscriptionFailedReason", res.Message)
                        : T.Get("msgCreateSubscriptionFailed"));
                    return;
                }

                int newMsId = res.IdCreated;
                var ms = new MemberSubscription(_cu, newMsId, _member);
                decimal charge = ms.Remainder;
                string desc = ms.Subscription?.Description ?? sub.Description;

                try
                {
                    // Table 1 is created when the connection does not hold it yet; Update runs
                    // every time so the new line is saved.
                    var bar = _cu.PosTables?.FindById(1) ?? new PosTable(_cu, 1);
                    bar.AddItem(
                        aItemId: 0,
                        aItemName: desc,
                        aQuantity: 1,
                        aAmount: charge,
                        aMemberId: _row.MemberId,
                        aEmpName: emp?.FullName ?? string.Empty,
                        aVat: sub.Vat1 ?? 0m,
                        aRevenueId: sub.RevenueId,
                        aPopup: string.Empty,
                        aExtraInfo: string.Empty,
                        aOwnerId: posPointId,
                        aPaySequenceNo: newMsId, aEmployeeId: null, aTicketNo: 0, aPrinter: string.Empty);
                    if (!bar.Active)
                    {
                        bar.Active = true;
                    }
                    bar.Update();
                    bar.RefreshItems();
                    RefreshTab();

                    ReloadSubscriptions();

                    Toast(T.Get("msgPutOnBill", desc, Currency.Fmt(charge))
                        + (discount.HasValue ? T.Get("msgActionDiscountSuffix", actionName, Currency.Fmt(discount.Value)) : ""));
                }
                catch (Exception billEx)
                {
                    // The subscription stays created when billing fails; the message names the
                    // amount that still has to be charged.
                    ShowError(T.Get("msgSubCreatedNotOnBill", desc, Currency.Fmt(charge), billEx.Message));
                }


                // The contract offer follows whether or not the bill line was added.
                ContractSignWindow.OfferAfterSale(this, _cu, newMsId, _member, msg => Toast(msg));
            }
            catch (Exception ex)
            {
                ShowError(T.Get("msgSellSubscriptionFailed", ex.Message));
            }
        }

        /// <summary>
        /// Needs a loaded member with a real id, and both the club and the employee must allow
        /// member credit; any exception counts as not allowed.
        /// </summary>
        private bool TopUpAllowed()
        {
            if (_member == null || _member.MemberId <= 0) return false;
            try
            {
                return (_cu?.CurrentClub?.EnableMemberCredit ?? false)
                    && (_cu?.CurrentEmployee?.AllowMemberCredit ?? false);
            }
            catch { return false; }
        }

        /// <summary>
        /// A cancelled dialog or an amount of 0 or less does nothing. In sell context the amount
        /// goes back to the caller and the window closes.
        /// </summary>
        private void TopUp_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _row?.MemberId, "TopUp_Click", DebugLog.Caller());
            decimal current = _member?.Credit ?? 0m;
            var win = new TopUpWindow(_member?.FullName ?? _row?.Name, current) { Owner = this };
            if (win.ShowDialog() != true || win.Amount <= 0m) return;

            if (_sellContext)
            {
                TopUpAmount = win.Amount;      // MainWindow neemt het over
                CloseDialog(false);
                return;
            }
            DirectTopUp(win.Amount);
        }

        /// <summary>
        /// Puts the top-up on the tab as a fixed-name line with VAT and revenue id 0. The row's
        /// open amount is raised directly instead of redrawing the tab, because the window closes
        /// on success.
        /// </summary>
        private void DirectTopUp(decimal amount)
        {
            DebugLog.Method("member " + _member?.MemberId + " · " + Currency.Fmt(amount),
                            "DirectTopUp", DebugLog.Caller());
            if (_member == null || _member.MemberId <= 0)
            {

                ShowError(T.Get("msgTopUpNeedsMember"));
                return;
            }
            try
            {
                string emp = _cu?.CurrentEmployee?.FullName ?? string.Empty;
                int posPointId = _cu?.CurrentClub?.Id ?? 0;
                var bar = _cu.PosTables?.FindById(1) ?? new PosTable(_cu, 1);
                bar.AddItem(
                    aItemId: 0,
                    aItemName: "Clubsaldo opladen",
                    aQuantity: 1,
                    aAmount: amount,
                    aMemberId: _row.MemberId,
                    aEmpName: emp,
                    aVat: 0m,
                    aRevenueId: 0,
                    aPopup: string.Empty,
                    aExtraInfo: string.Empty,
                    aOwnerId: posPointId, aEmployeeId: null, aTicketNo: 0, aPrinter: string.Empty);
                if (!bar.Active)
                {
                    bar.Active = true;
                }
                bar.Update();
                bar.RefreshItems();
                _row.OpenTab += amount;
                Toast(T.Get("msgPutOnBillTopUp", Currency.Fmt(amount)));
                CloseDialog(false);
            }
            catch (Exception ex)
            {
                ShowError(T.Get("msgPutOnBillFailed", ex.Message));
            }
        }


        /// <summary>
        /// After a change to the links, everything tied to linked people is reloaded: bracelets,
        /// footer, group, activities, bookings and the quick list.
        /// </summary>
        private void AddBracelet_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _row?.MemberId, "AddBracelet_Click", DebugLog.Caller());
            var win = new LinkChipsWindow(_cu, _row.MemberId, _row.Name + " · " + _row.Num) { Owner = this };
            win.ShowDialog();
            if (win.Changed)
            {
                LinksChanged = true;
                RefreshBracelets();
                UpdateCheckinFooter();
                EnsureGroup(aForce: true);
                ReloadActivityLists();
                LoadTodaysBookings();
                RefreshQuick();
            }
        }

        /// <summary>
        /// Without a loaded member only the tile changes. A card owned by another member needs
        /// confirmation. Their stored barcode must match the code (trimmed, ignoring case), and is
        /// then reset to their default. Ownership is checked again before the card is given to this
        /// member.
        /// </summary>
        private void LinkCard_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _row?.MemberId, "LinkCard_Click", DebugLog.Caller());
            var dlg = new LinkBraceletWindow(_row.Name + " · " + _row.Num) { Owner = this };
            if (dlg.ShowDialog() != true || string.IsNullOrWhiteSpace(dlg.Uid)) return;

            string code = dlg.Uid.Trim();
            if (_member == null) { ShowCard(code); return; }

            try
            {
                var existing = CardOwner(code);
                if (existing != null && existing.MemberId != _row.MemberId)
                {
                    if (!ConfirmWindow.Ask(this, T.Get("lblTakeOverMemberCard"),
                        T.Get("msgTakeOverMemberCard", existing.FullName, _row.Name),
                        T.Get("btnTakeOver"), "Annuleren", "\uea67", "Warn")) return;
                    if (!string.Equals((existing.Barcode ?? string.Empty).Trim(), code,
                                       StringComparison.OrdinalIgnoreCase))
                    { ShowError(T.Get("msgCardInUseBy", existing.FullName)); return; }
                    existing.Barcode = DefaultCard(existing);
                    existing.Update(Employee);
                    // Checks that the other member really released the card before it is assigned
                    // here.
                    var now = CardOwner(code);
                    if (now != null && now.MemberId != _row.MemberId)
                    { ShowError(T.Get("msgCardInUseBy", now.FullName)); return; }
                    DebugLog.Info("lidkaart " + code + " overgenomen van lid "
                        + existing.MemberId + " naar " + _row.MemberId, "Fiche");
                }
                _member.Barcode = code;
                _member.Update(Employee);
                ShowCard(code);
                Toast(T.Get("msgMemberCardLinked"));
            }
            catch (Exception ex)
            { ShowError(T.Get("msgLinkFailed", ex.Message)); }
        }

        /// <summary>
        /// Lets code outside the class draw the card tile without the link flow.
        /// </summary>
        internal void PreviewShowCard(string code) => ShowCard(code);

        /// <summary>
        /// Null when no member has this barcode or the lookup throws.
        /// </summary>
        private Member CardOwner(string code)
        {
            try
            {
                return new Member(_cu, code, IdType.Barcode);
            }
            catch { return null; }
        }

        /// <summary>
        /// Without a member only the tile is cleared. A barcode that is blank or equal to the
        /// default is not a real card, so nothing is unlinked; otherwise it is set back to the
        /// default after confirmation.
        /// </summary>
        private void UnlinkCard_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _row?.MemberId, "UnlinkCard_Click", DebugLog.Caller());
            if (_member == null) { ShowCard(null); return; }      // gasten: enkel de tegel
            if (!IsRealCard(_member.Barcode)) { ShowCard(_member.Barcode); return; }   // niets te ontkoppelen
            if (!ConfirmWindow.Ask(this, T.Get("lblUnlinkMemberCard"),
            T.Get("msgUnlinkMemberCard", _row.Name),
            T.Get("lblUnlink"), "Annuleren", "\uea67", "Warn")) return;
            try
            {
                _member.Barcode = DefaultCard(_member);   // de standaardwaarde is geen echte kaart
                _member.Update(Employee);
                ShowCard(_member.Barcode);
                Toast(T.Get("msgMemberCardUnlinked"));
            }
            catch (Exception ex)
            { ShowError(T.Get("msgUnlinkFailed", ex.Message)); }
        }

        /// <summary>
        /// Counts chips with a positive id. When none are found but the row says a bracelet is
        /// linked, the count becomes 1, and the label picks the one, many or none text.
        /// </summary>
        private void RefreshBracelets()
        {
            DebugLog.Method("member " + _row?.MemberId, "RefreshBracelets", DebugLog.Caller());
            int n = 0;
            if (_cu != null)
            {
                try
                {
                    foreach (var ch in PosCheckinsLoader.LoadMemberChips(_cu, _row.MemberId))
                        if (ch.ChipId > 0) n++;
                }
                catch { /* geen chips zichtbaar — val terug op de checkin-vlag */ }
            }
            if (n == 0 && _row.HasBracelet) n = 1;
            _braceletCount = n;
            lblBracelets.Text = n == 1 ? T.Get("msgWristbandLinkedOne")
                : n > 1 ? T.Get("msgWristbandsLinkedCount", n)
                : T.Get("msgNoWristbandLinked");
            SetIdState(icoBracelet, icoBraceletGlyph, "\ue1bb", n > 0);
        }

        /// <summary>
        /// Default barcode is the club's idcard_barcode_prefix parameter followed by the member id,
        /// so prefix "P" and id 42 give "P42".
        /// </summary>
        private static string DefaultCard(Member m)
            => m == null ? string.Empty
               : (m.GetParameterValue("idcard_barcode_prefix", m.OwnerId) ?? string.Empty) + m.MemberId;

        /// <summary>
        /// A non-blank code counts as a real card unless it equals the member's default barcode,
        /// compared trimmed and ignoring case; without a member any non-blank code counts.
        /// </summary>
        private bool IsRealCard(string code)
            => !string.IsNullOrWhiteSpace(code) && (_member == null
               || !string.Equals(code.Trim(), DefaultCard(_member), StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// A real card whose UID does not look like a Mifare UID gets the invalid-UID text and an
        /// unlinked icon, but can still be unlinked.
        /// </summary>
        private void ShowCard(string code)
        {
            bool real = IsRealCard(code);
            bool valid = real && ScannerDispatch.LooksLikeMifare(code.Trim());
            lblCard.Text = !real ? T.Get("msgNoMemberCardLinked")
                : valid ? T.Get("msgMemberCardLinkedOne")
                : T.Get("msgMemberCardInvalidUid");
            lblCard.ToolTip = real ? code.Trim() : null;       // de volledige UID bij hover
            btnUnlinkCard.Visibility = real ? Visibility.Visible : Visibility.Collapsed;
            SetIdState(icoCard, icoCardGlyph, "\uea67", valid);
        }

        /// <summary>
        /// A linked tile gets the good colours and the shared linked glyph; an unlinked one shows
        /// its own icon.
        /// </summary>
        private void SetIdState(Border tile, TextBlock glyph, string icon, bool linked)
        {
            tile.SetResourceReference(Border.BackgroundProperty, linked ? "GoodSoft" : "Surface2");
            glyph.SetResourceReference(TextBlock.ForegroundProperty, linked ? "Good" : "Text2");
            glyph.Text = linked ? "\ue668" : icon;
        }

        /// <summary>
        /// One status row per subscription; a failure leaves the rows built so far, and the panel
        /// hides when there are none.
        /// </summary>
        private void LoadSubscriptions()
        {
            var rows = new List<SubStatusVm>();
            if (_cu != null && _member != null)
            {
                try
                {
                    foreach (var s in _member.MemberSubscriptionList)
                        if (s != null) rows.Add(BuildSubStatus(s));
                }
                catch (Exception ex)
                { DebugLog.Warn("abonnementen laden mislukt: " + ex.Message, "MemberDetail"); }
            }
            icSubs.ItemsSource  = rows;
            pnlSubs.Visibility  = rows.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Clears _member.MemberLoader before reading the list again; a failure there is only
        /// logged and the list is still rebuilt.
        /// </summary>
        private void ReloadSubscriptions()
        {
            if (_member != null)
            {
                try { _member.MemberLoader = null; }
                catch (Exception ex) { DebugLog.Warn("abonnementen herladen mislukt: " + ex.Message, "MemberDetail"); }
            }
            LoadSubscriptions();
        }

        /// <summary>
        /// Only visit-limited subscriptions change colour: 0 or fewer turns left is bad, 1 to 3 is
        /// a warning, so 2 left gives Warn. An open amount shows only when above zero.
        /// </summary>
        private static SubStatusVm BuildSubStatus(MemberSubStatusResult s)
        {
            string key = "Good";
            if (s.SubscriptionType == (int)SubType.VisitsLimited)
            {
                if (s.TurnsLeft <= 0)      key = "Bad";
                else if (s.TurnsLeft <= 3) key = "Warn";
            }
            return new SubStatusVm
            {
                Description = string.IsNullOrWhiteSpace(s.Description) ? T.Get("lblSubscription") : s.Description,
                Period1     = s.PeriodInfo1,
                Period2     = s.PeriodInfo2,
                TurnsInfo   = s.TurnsLeftInfo,
                TurnsKey    = key,
                OpenFmt     = s.Remainder > 0m ? Currency.Fmt(s.Remainder) : string.Empty,
            };
        }

        /// <summary>
        /// Gathers today's non-cancelled reservations for each group member with a real id,
        /// skipping a member whose load fails, and sorts them by start time. The host's rows carry
        /// no person name.
        /// </summary>
        private void LoadTodaysBookings()
        {
            var rows = new List<BookingVm>();
            if (_cu != null && _row.MemberId > 0)
            {
                EnsureGroup();                                   // ook gekoppelde partners
                var now = DateTime.Now;
                var today = now.Date;
                foreach (var g in _group)
                {
                    if (g == null || g.MemberId <= 0) continue;
                    try
                    {
                        foreach (var r in new MemberReservations(_cu, g.MemberId).Where(
                                     r => r != null && !r.Cancelled && r.StartTime.Date == today))
                        {
                            var b = BuildBooking(r, now);
                            b.MemberId   = g.MemberId;
                            b.PersonName = g.IsHost ? null : g.Name;
                            rows.Add(b);
                        }
                    }
                    catch (Exception ex)
                    { DebugLog.Warn("reservaties laden mislukt voor lid " + g.MemberId + ": " + ex.Message, "MemberDetail"); }
                }
                rows = rows.OrderBy(b => b.Res?.StartTime ?? DateTime.MaxValue).ToList();
            }
            icBookings.ItemsSource = rows;
            pnlBookings.Visibility =
                rows.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Before the start the booking is planned, before the stop it is running, after that it is
        /// finished and faded to 0.55. 10:00 to 11:30 gives "90 min"; a negative length shows 0 and
        /// a quantity of 0 shows 1 person.
        /// </summary>
        private static BookingVm BuildBooking(Reservation r, DateTime now)
        {
            string location = string.Empty;
            try
            {
                string room = r.Room?.Description;
                string coach = r.HasEmployee ? r.Employee?.FullName : null;
                if (!string.IsNullOrWhiteSpace(room) && !string.IsNullOrWhiteSpace(coach))
                    location = room + " · met " + coach;
                else if (!string.IsNullOrWhiteSpace(room))
                    location = room;
                else if (!string.IsNullOrWhiteSpace(coach))
                    location = "met " + coach;
            }
            catch { }
            // The status texts are fixed strings here, unlike most labels in this window.
            string state; string key; double opacity = 1d;
            if (now < r.StartTime)          { state = "Gepland";   key = "Accent"; }
            else if (now < r.StopTime)      { state = "Bezig";     key = "Good"; }
            else { state = "Afgelopen"; key = "Text3"; opacity = 0.55d; }
            int mins = (int)(r.StopTime - r.StartTime).TotalMinutes;
            return new BookingVm
            {
                Time        = r.StartTime.ToString("HH:mm"),
                DurationFmt = (mins > 0 ? mins : 0) + " min",
                Activity    = string.IsNullOrWhiteSpace(r.Description) ? "Reservatie" : r.Description,
                Location    = location,
                StatusText  = state,
                StatusKey   = key,
                CardOpacity = opacity,
                Persons     = r.Quantity > 0 ? r.Quantity : 1,
                Res         = r,
            };
        }

        /// <summary>
        /// Prints for the member who owns the reservation, loading a partner when needed; an empty
        /// error text means the print succeeded.
        /// </summary>
        private void PrintBookingTicket_Click(object sender, RoutedEventArgs e)
        {
            var b = (sender as FrameworkElement)?.Tag as BookingVm;
            if (b == null) return;
            DebugLog.Method("res " + (b.Res?.Id ?? 0) + " · member " + b.MemberId,
                            "PrintBookingTicket_Click", DebugLog.Caller());
            if (_cu == null || _member == null || b.Res == null)
            { Toast(T.Get("msgMemberNotLoaded")); return; }

            var printFor = _member;
            if (b.MemberId > 0 && b.MemberId != _member.MemberId)
            {
                try { printFor = new Member(_cu, b.MemberId, aCheckInInfoNeeded: false); }
                catch (Exception ex)
                {
                    DebugLog.Warn("gast " + b.MemberId + " laden mislukt: " + ex.Message, "MemberDetail");
                    Toast(T.Get("msgReservationTicketPrintFailed"));
                    return;
                }
            }

            string err = PosReservationTickets.PrintOne(_cu, printFor, b.Res);
            Toast(string.IsNullOrEmpty(err)
                  ? T.Get("msgReservationTicketPrinted") : err);
        }

        /// <summary>
        /// Null or unknown codes select NL. Checking a button raises Lang_Checked, which ignores it
        /// before _loaded or when the value is unchanged.
        /// </summary>
        private void SelectLanguage(string langId)
        {
            switch ((langId ?? "NL").ToUpperInvariant())
            {
                case "FR": langFR.IsChecked = true; break;
                case "DE": langDE.IsChecked = true; break;
                case "EN": langEN.IsChecked = true; break;
                default:   langNL.IsChecked = true; break;
            }
        }

        /// <summary>
        /// The "Geen status" entry with id 0 is always first; active statuses other than 0 follow.
        /// An unknown current id selects the first entry. The panel hides only when there is
        /// nothing to pick and the member has no status.
        /// </summary>
        private void LoadStatuses()
        {
            DebugLog.Method("member " + _row?.MemberId + " · status " + (_member?.StatusId ?? 0),
                            "LoadStatuses", DebugLog.Caller());
            var items = new List<StatusItem> { new StatusItem { Id = 0, Name = "Geen status" } };
            int currentId = 0;
            if (_cu != null)
            {
                try
                {
                    foreach (var s in new Statusses(_cu).GetList(false).Where(s => s.Active && s.Id != 0))
                        items.Add(new StatusItem { Id = s.Id, Name = s.Description });
                    currentId = _member?.StatusId ?? 0;
                }
                catch { /* leave the default "Geen status" */ }
            }

            cmbStatus.ItemsSource = items;
            cmbStatus.SelectedItem = items.FirstOrDefault(i => i.Id == currentId) ?? items[0];
            pnlStatus.Visibility  = items.Count == 1 && currentId == 0
                ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Writes the new status only after loading and only when it differs, so setting the
        /// selection in LoadStatuses saves nothing.
        /// </summary>
        private void Status_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DebugLog.Method("member " + _row?.MemberId + " · status "
                            + ((cmbStatus.SelectedItem as StatusItem)?.Id ?? 0),
                            "Status_SelectionChanged", DebugLog.Caller());
            if (!_loaded || _member == null || !(cmbStatus.SelectedItem is StatusItem item)) return;
            if (_member.StatusId == item.Id) return;

            try
            {
                _member.StatusId = item.Id;
                _member.Update(Employee);
                Toast(T.Get("msgStatusSaved"));
            }
            catch (Exception ex)
            {
                ShowError(T.Get("msgSaveStatusFailed", ex.Message));
            }
        }

        /// <summary>
        /// The language code comes from the button's Tag; an unchanged value is not written again.
        /// </summary>
        private void Lang_Checked(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _row?.MemberId + " · "
                            + ((sender as FrameworkElement)?.Tag as string),
                            "Lang_Checked", DebugLog.Caller());
            if (!_loaded || _member == null) return;
            if (!(((sender as FrameworkElement)?.Tag) is string id)) return;
            if (string.Equals(_member.LanguageId, id, StringComparison.OrdinalIgnoreCase)) return; // recompute reentry

            try
            {
                _member.UpdateLanguageId(id);
                Toast(T.Get("msgLanguageSaved"));
            }
            catch (Exception ex)
            {
                ShowError(T.Get("msgSaveLanguageFailed", ex.Message));
            }
        }

        /// <summary>
        /// Without a member the edits are only marked saved. The email check runs first, and both
        /// fields are saved trimmed before the snapshot is taken.
        /// </summary>
        private void SaveContact_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _row?.MemberId, "SaveContact_Click", DebugLog.Caller());
            if (_member == null) { MarkContactSaved(); return; }   // guest preview

            string emailError = MemberMandatoryFields.CheckEmail(
                _cu, _cu?.CurrentClub?.Id ?? 0, txtEmail.Text);
            if (emailError != null)
            {
                ShowError(emailError);
                txtEmail.Focus();
                return;
            }
            try
            {
                _member.UpdateEmailAddress((txtEmail.Text ?? string.Empty).Trim(), Employee);
                _member.UpdateMobile((txtMobile.Text ?? string.Empty).Trim(), Employee);
                MarkContactSaved();
                Toast(T.Get("msgContactSaved"));
            }
            catch (Exception ex)
            {
                ShowError(T.Get("msgSaveFailedReason", ex.Message));
            }
        }

        private void MarkContactSaved()
        {
            _savedEmail  = (txtEmail.Text  ?? string.Empty).Trim();
            _savedMobile = (txtMobile.Text ?? string.Empty).Trim();
            UpdateContactDirty();
        }

        private void Contact_TextChanged(object sender, TextChangedEventArgs e) => UpdateContactDirty();

        /// <summary>
        /// Trimmed values are compared, so trailing spaces alone do not make the form dirty.
        /// </summary>
        private void UpdateContactDirty()
        {
            bool dirty = (txtEmail.Text  ?? string.Empty).Trim() != _savedEmail
                      || (txtMobile.Text ?? string.Empty).Trim() != _savedMobile;
            btnSave.IsEnabled = dirty;
            pnlSave.Visibility  = dirty ? Visibility.Visible   : Visibility.Collapsed;
            pnlSaved.Visibility = dirty ? Visibility.Collapsed : Visibility.Visible;
            pnlDirty.Visibility = dirty ? Visibility.Visible   : Visibility.Collapsed;
        }

        /// <summary>
        /// The error line stays until a toast hides it.
        /// </summary>
        private void ShowError(string message)
        {
            lblErr.Text = message;
            lblErr.SetResourceReference(TextBlock.ForegroundProperty, "Bad");
            lblErr.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Forwards every toast to the owner window as well; the strip here uses the warning style.
        /// </summary>
        private void Toast(string message)
        {
            lblErr.Visibility = Visibility.Collapsed;   // a toast clears the error line
            PtStatus(message, ok: false);
            (Owner as MainWindow)?.Toast(message);
        }

        /// <summary>
        /// Blank text hides the strip. The single timer is created on first use and restarted for
        /// each message, so the latest message stays 8 seconds.
        /// </summary>
        private void PtStatus(string aMessage, bool ok = true)
        {
            if (pnlPtStatus == null || lblPtStatus == null) return;
            if (string.IsNullOrWhiteSpace(aMessage)) { pnlPtStatus.Visibility = Visibility.Collapsed; return; }
            lblPtStatus.Text = aMessage;
            icoPtStatus.Text = ok ? "\uf0be" : "\ue88e";
            string brush = ok ? "Good" : "Warn";
            pnlPtStatus.SetResourceReference(Border.BackgroundProperty,  ok ? "GoodSoft" : "WarnSoft");
            pnlPtStatus.SetResourceReference(Border.BorderBrushProperty, brush);
            icoPtStatus.SetResourceReference(TextBlock.ForegroundProperty, brush);
            lblPtStatus.SetResourceReference(TextBlock.ForegroundProperty, brush);
            pnlPtStatus.Visibility = Visibility.Visible;
            if (_ptStatusTimer == null)
            {
                _ptStatusTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(8) };
                _ptStatusTimer.Tick += (s, e) =>
                {
                    _ptStatusTimer.Stop();
                    if (pnlPtStatus != null) pnlPtStatus.Visibility = Visibility.Collapsed;
                };
            }
            _ptStatusTimer.Stop();
            _ptStatusTimer.Start();
        }

        /// <summary>
        /// One shared timer for the status strip, created in PtStatus.
        /// </summary>
        private DispatcherTimer _ptStatusTimer;
        private bool _skipCloseGuard;   // door een knop bewust ná de keuzevraag afgesloten
        /// <summary>
        /// Maximum number of notes shown in the memo band.
        /// </summary>
        private const int MemoBandMax = 3;

        /// <summary>
        /// Asks about unsaved contact edits first; CloseDialog then skips the same question in
        /// OnClosing.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            if (!ConfirmDiscardContact()) return;
            CloseDialog(false);
        }

        /// <summary>Wil de gebruiker de niet-opgeslagen contactwijzigingen verwerpen?
        /// Geen wijzigingen ⇒ altijd sluiten zonder vraag.</summary>
        private bool ConfirmDiscardContact()
        {
            // The save button is enabled only while the contact fields differ from the saved
            // snapshot.
            if (btnSave?.IsEnabled != true) return true;
            return ConfirmWindow.Ask(this, T.Get("lblUnsavedChanges"),
                T.Get("msgContactChangedNotSaved", _row.Name),
                T.Get("lblCloseWithoutSaving"), T.Get("lblstepback"),
                "\uf083", "Warn");
        }

        /// <summary>
        /// Catches closes that bypass CloseDialog, such as the title-bar button or Close(), and
        /// asks about unsaved contact edits.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!_skipCloseGuard && !ConfirmDiscardContact())
            {
                e.Cancel = true;
                return;
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// DialogResult can only be set on a window shown with ShowDialog and closes it; otherwise
        /// it throws InvalidOperationException and the window is closed plainly.
        /// </summary>
        private void CloseDialog(bool result)
        {
            _skipCloseGuard = true;
            try { DialogResult = result; }
            catch (InvalidOperationException) { Close(); }
        }

        /// <summary>
        /// One row in the who-picker; HasState shows the reserved label.
        /// </summary>
        private class PtWhoVm
        {
            public GroupMemberVm Person;
            public string Name { get; set; }
            public string Initials { get; set; }
            public bool CanBook { get; set; }
            public string StateFmt { get; set; }
            public bool HasState => !string.IsNullOrEmpty(StateFmt);
        }

        /// <summary>
        /// ToString supplies the text the status combo box shows.
        /// </summary>
        private class StatusItem
        {
            public int Id;
            public string Name;
            public override string ToString() => Name;
        }

        /// <summary>
        /// One tab line on screen. Total is unit times pieces, and any PaySequenceNo above 0 marks
        /// a subscription line. Activity lines can step even though CanStep is false, and minus
        /// needs more than one piece.
        /// </summary>
        private class PtLineVm
        {
            public int SequenceNo;
            public string Name { get; set; }
            public int Qty { get; set; }
            public decimal Unit { get; set; }
            public decimal Total => Unit * Qty;
            public bool CanStep { get; set; }
            public bool StepEnabled => CanStep || IsActivity;
            public bool CanDec => StepEnabled && Qty > 1;
            public bool IsCoupon { get; set; }
            public int PaySequenceNo { get; set; }
            public bool IsSubscription => PaySequenceNo > 0;
            public bool IsPartial { get; set; }
            public bool IsUnitouch { get; set; }
            public int CalId { get; set; }
            public int ResMemberId { get; set; }
            public bool IsActivity => CalId > 0;
            public bool IsPaidReservation { get; set; }
            public string UnitFmt => Currency.Fmt(Unit) + " / stuk";
            public string TotalFmt => Currency.Fmt(Total);
        }

        /// <summary>
        /// One quick-add chip; the shortcut text comes from the product.
        /// </summary>
        private class PtQuickVm
        {
            public ProductVm Product;
            public string Name { get; set; }
            public string PriceFmt { get; set; }
            public string Shortcut => Product?.Shortcut ?? string.Empty;
            public bool HasShortcut => Product?.HasShortcut ?? false;
        }

        /// <summary>
        /// One source tab; Set raises change notification, so the selected tab updates its look.
        /// </summary>
        public class PtSrcVm : ObservableObject
        {
            private bool _selected;
            public string Name { get; set; }
            public int Kind { get; set; }
            public CategoryVm Category { get; set; }
            public bool IsSelected
            {
                get { return _selected; }
                set { Set(ref _selected, value, nameof(IsSelected)); }
            }
        }

        /// <summary>
        /// NotRecognised lets a scanned code pass on to other handlers, Rejected consumes it with a
        /// message, and Applied consumes it after use.
        /// </summary>
        private enum CodeResult
        {
            NotRecognised = 0,
            Rejected = 1,
            Applied = 2,
        }
    }
}
