/*
 * Lets a desk user pick a member for a calling dialog by searching, by scanning, or from today's
 * check-ins or reservations. The pick is reported through SelectedId, UseDefault and DialogResult.
 * On load, the check-in and reservation lists are built once on a background task and handed to
 * the UI thread, which sets the ready flags and fills the tab counts. Typing restarts a 250 ms
 * timer, and its tick calls UpdateList, which either runs a server search off the UI thread or
 * shows the cached list for the current tab. The chosen tab is kept in a static field, and Enter
 * runs ResolveScan's chain of lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Doorzoek alle leden.
    /// Tabs: vandaag ingecheckt / reservaties vandaag / alle leden.
    /// </summary>
    public partial class MemberSearchWindow : Window
    {
        /// <summary>
        /// May be null: the background lists then come from the Sample methods, SearchHits returns
        /// nothing and Enter is ignored.
        /// </summary>
        private readonly ConnectedUser _cu;
        private readonly int _clubId;

        /// <summary>
        /// Read by the caller after ShowDialog. It is 0 when the default customer was chosen, and
        /// it stays 0 on cancel.
        /// </summary>
        public int SelectedId { get; private set; }
        public bool UseDefault { get; private set; }

        // achtergrondlijsten voor de tabbladen
        private List<MemberHitVm> _checkins;
        /// <summary>
        /// Set on the UI thread only after the background load, so while it is false UpdateList
        /// shows a loading label instead of an empty list.
        /// </summary>
        private bool _checkinsReady;
        private List<MemberHitVm> _reservations;
        private bool _reservationsReady;

        // 0 ingecheckt · 1 reservaties · 2 alle leden — onthouden over aanroepen heen
        private int _tab;
        /// <summary>
        /// Static, so the last tab carries over to the next window in the same process; RestoreTab,
        /// which search-only windows skip, reads it at load.
        /// </summary>
        private static int _lastTab;
        /// <summary>
        /// When true, OnLoaded skips the background lists and _tab is fixed at 2.
        /// </summary>
        private readonly bool _searchOnly;

        /// <summary>
        /// aRequireMember only takes effect when aSearchOnly is false, since search-only already
        /// hides the footer. The default label is stored in btnDefault.Tag, not in its content.
        /// </summary>
        public MemberSearchWindow(ConnectedUser cu, int clubId,
                                  string aTitle = null, string aDefaultLabel = null,
                                  bool aSearchOnly = false, bool aRequireMember = false)
        {
            InitializeComponent();

            _cu = cu;
            _clubId = clubId;
            _searchOnly = aSearchOnly;

            if (!string.IsNullOrEmpty(aTitle)) lblHeaderTitle.Text = aTitle;
            if (!string.IsNullOrEmpty(aDefaultLabel)) btnDefault.Tag = aDefaultLabel;

            // Geen anonieme shortcut — "Annuleren" als enige uitweg
            if (aRequireMember && !aSearchOnly)
            {
                pnlFooter.Visibility = Visibility.Collapsed;
                pnlResults.Margin = new Thickness(0, 0, 0, 18);
            }

            // Enkel zoeken: tabs + footer weg, tabblad "alle leden"
            if (aSearchOnly)
            {
                pnlTabs.Visibility = Visibility.Collapsed;
                pnlFooter.Visibility = Visibility.Collapsed;
                pnlResults.Margin = new Thickness(0, 6, 0, 18);
                // With _tab at 2, UpdateList shows the search prompt instead of a cached list
                // whenever fewer than two characters are typed.
                _tab = 2;
            }

            // Each tick stops the timer first, so a burst of typing gives one UpdateList call 250
            // ms after the last keystroke. Stopping on Closed keeps a pending tick from running
            // after the window is gone.
            _debounce.Tick += (s, e) => { _debounce.Stop(); UpdateList(); };
            Loaded += OnLoaded;
            Closed += (s, e) => _debounce.Stop();
        }

        /// <summary>
        /// Field initializers run before the constructor body, so the timer already exists when the
        /// constructor subscribes to Tick.
        /// </summary>
        private readonly DispatcherTimer _debounce = new DispatcherTimer
        { Interval = TimeSpan.FromMilliseconds(250) };

        // ---------------- Init ----------------

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            DebugLog.Method($"club {_clubId}{(_searchOnly ? " · search-only" : string.Empty)}");
            txtSearch.Focus();
            // Search-only needs no background lists; UpdateList just shows the prompt or searches.
            if (_searchOnly)
            {
                UpdateList();
                return;
            }
            // RestoreTab runs before the lists exist, so any UpdateList it triggers shows the
            // loading label.
            RestoreTab();
            // Both lists are built on a pool thread because each row loads its member, which would
            // otherwise block the window. The results are assigned inside Dispatcher.Invoke
            // because the fields and labels belong to the UI thread.
            Task.Run(() =>
            {
                var ci = _cu != null ? BuildCheckins(_cu, _clubId) : SampleCheckins();
                var rs = _cu != null ? BuildReservations(_cu, _clubId) : SampleReservations();
                Dispatcher.Invoke(() =>
                {
                    _checkins = ci;
                    _checkinsReady = true;
                    _reservations = rs;
                    _reservationsReady = true;
                    lblTabCheckedIn.Text = _checkins.Count.ToString();
                    lblTabReservations.Text = _reservations.Count.ToString();
                    // If text has been typed meanwhile, the view is left alone so search results
                    // are not replaced by the tab list.
                    if (string.IsNullOrWhiteSpace(txtSearch.Text)) UpdateList();
                });
            });
        }

        /// <summary>
        /// Any stored value other than 1 or 2, including the initial 0, selects the check-ins tab.
        /// </summary>
        private void RestoreTab()
        {
            switch (_lastTab)
            {
                case 1: tabReservations.IsChecked = true; break;
                case 2: tabAll.IsChecked = true; break;
                default: tabCheckedIn.IsChecked = true; break;
            }
        }

        // ---------------- Filtering ----------------

        private void Tab_Checked(object sender, RoutedEventArgs e)
        {
            DebugLog.Method($"tab {(sender as FrameworkElement)?.Tag as string}");
            string t = (sender as FrameworkElement)?.Tag as string;
            // The tab index comes from the button's Tag string, for example a Tag of "1" selects
            // reservations. A missing or non-numeric Tag keeps the current tab but still
            // refreshes.
            if (t != null && int.TryParse(t, out int v)) { _tab = v; _lastTab = v; }
            UpdateList();
        }

        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            DebugLog.Method($"q '{(txtSearch.Text ?? string.Empty).Trim()}'");
            // Stop followed by Start restarts the full 250 ms interval, so the list updates only
            // once typing pauses.
            _debounce.Stop();
            _debounce.Start();
        }

        /// <summary>
        /// Chooses among four views. A query of two or more characters runs a server search,
        /// whatever the tab. With less text, the "all members" tab shows a prompt. Otherwise the
        /// chosen tab shows a loading label or its cached list.
        /// </summary>
        private void UpdateList()
        {
            DebugLog.Method($"tab {_tab} · q '{(txtSearch.Text?.Trim() ?? string.Empty)}'");
            string q = txtSearch.Text?.Trim() ?? string.Empty;

            // Bij een zoekopdracht telt enkel de zoekopdracht (server-side).
            if (q.Length >= 2)
            {
                // A search ignores the tab cache, so the section header and loading label are
                // hidden.
                lblCheckinHeader.Visibility = Visibility.Collapsed;
                lblLoading.Visibility = Visibility.Collapsed;

                // The search runs off the UI thread. When its result arrives, it is dropped if the
                // box text has changed, so a slower, older search cannot overwrite a newer one.
                Task.Run(() =>
                {
                    List<MemberHitVm> hits = SearchHits(q);
                    Dispatcher.Invoke(() =>
                    {
                        if ((txtSearch.Text?.Trim() ?? string.Empty) != q) return; // intussen andere zoekopdracht
                        icResults.ItemsSource = hits;
                        lblEmpty.Text = T.Get("msgNoMembersFound");
                        lblEmpty.Visibility = hits.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
                    });
                });
                return;
            }

            // Zonder zoekopdracht & "alle leden": er is niets waarop te lijsten.
            if (_tab == 2)
            {
                // Example: typing just "a" on this tab clears the list and shows the prompt rather
                // than searching.
                icResults.ItemsSource = null;
                lblCheckinHeader.Visibility = Visibility.Collapsed;
                lblLoading.Visibility = Visibility.Collapsed;
                lblEmpty.Text = T.Get("msgSearchMemberByNameOrNumber");
                lblEmpty.Visibility = Visibility.Visible;
                return;
            }

            bool isRes = _tab == 1;
            bool ready = isRes ? _reservationsReady : _checkinsReady;

            // This happens when the tab is opened before the background load has finished; the
            // later Dispatcher.Invoke calls UpdateList again if the box is empty.
            if (!ready)
            {
                icResults.ItemsSource = null;
                lblCheckinHeader.Visibility = Visibility.Collapsed;
                lblEmpty.Visibility = Visibility.Collapsed;
                lblLoading.Text = isRes ? "Reservaties laden…" : "Check-ins laden…";
                lblLoading.Visibility = Visibility.Visible;
                return;
            }

            List<MemberHitVm> src = isRes ? _reservations : _checkins;
            if (src == null) src = new List<MemberHitVm>();
            var list = src;

            icResults.ItemsSource = list;
            lblLoading.Visibility = Visibility.Collapsed;
            lblSectionIcon.Text = isRes ? "\uEFD6" : "\uEA77"; // Calendar / Time
            lblSectionText.Text = isRes ? "RESERVATIES VANDAAG" : "VANDAAG INGECHECKT";
            // The header with its count shows only when there are rows; otherwise the empty
            // message takes its place.
            lblCheckinCount.Text = list.Count.ToString();
            lblCheckinHeader.Visibility = list.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            lblEmpty.Text = isRes ? "Geen reservaties vandaag" : "Niemand ingecheckt vandaag";
            lblEmpty.Visibility = list.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        // ---------------- Search ----------------

        /// <summary>De aktieve zoekopdracht — server-side, maximaal 20 leden.</summary>
        private List<MemberHitVm> SearchHits(string q)
        {
            DebugLog.Method($"q '{q}' · club {_clubId}");
            // Returns an empty list when there is no connected user. On an exception it returns
            // whatever hits were added before the failure.
            var hits = new List<MemberHitVm>();

            if (_cu != null)
            {
                try
                {
                    var hitsSmall = _cu.MemberFactory.Search(q, 0, 20, false);
                    // Tier holds the other club's name here, not a subscription as in the check-in
                    // list.
                    if (hitsSmall != null)
                        foreach (MemberSmallModel m in hitsSmall)
                        hits.Add(new MemberHitVm
                        {
                            Id = m.Id,
                            FullName = m.FullName,
                            Credit = m.Credit,
                            Blocked = m.Blocked,
                            Tier = OtherClubName(m.OwnerId)
                        });
                }
                catch (Exception) { }
            }

            return hits;
        }

        /// <summary>De andere club waarmee dit lid verrekent — null als het bij de eigen club hoort.</summary>
        private string OtherClubName(int aOwnerId)
        {
            // An owner id of zero or below, or equal to this club, gives null. For example, with
            // _clubId 5, an owner of 7 yields club 7's description, and lookup failures give null.
            if (aOwnerId <= 0 || aOwnerId == _clubId) return null;
            try { return _cu.Clubs.FindByClubId(aOwnerId)?.Description; }
            catch (Exception) { return null; }
        }

        // ---------------- Backgrounds ----------------

        /// <summary>
        /// De check-ins van vandaag aan de balie — de laatste per lid — met krediet- en
        /// abonnementsstatus.
        /// </summary>
        private static List<MemberHitVm> BuildCheckins(ConnectedUser cu, int clubId)
        {
            DebugLog.Method($"club {clubId}");
            var rows = new List<MemberHitVm>();
            try
            {
                var biz = new MemberCheckIns(cu);
                List<MemberCheckIn> taps = biz.GetDeskCheckIns(clubId);
                // A null result gives no rows. Sorting newest first and then grouping keeps each
                // member's newest tap, because GroupBy preserves source order inside a group; for
                // taps at 09:10 and 14:30 for one member, 14:30 is kept.
                if (taps != null)
                {
                    // Enkel de laatste check-in per lid.
                    var latest = taps.OrderByDescending(x => x.CheckInTime).GroupBy(x => x.MemberId)
                                     .Select(g => g.First()).ToList();
                    foreach (var t in latest)
                    {
                        // CheckInTime is formatted in 24-hour HH:mm, e.g. 14:05.
                        var vm = new MemberHitVm
                        {
                            Id = t.MemberId,
                            FullName = t.FullName,
                            CheckInTime = t.CheckInTime.ToString("HH:mm"),
                            CheckInMessage = t.CheckInMessage,
                            CheckInResult = t.Status
                        };
                        // One Member load per row. Tier comes from the current subscription, and
                        // DerivedStatus is filled only when the tap has no message. If the load
                        // fails, the row keeps only the tap data.
                        try
                        {
                            var m = new Member(cu, t.MemberId);
                            vm.Credit = m.Credit;
                            vm.Blocked = m.Blocked;
                            vm.Tier = m.CurrentSubscription?.Subscription?.Description;
                            // Zonder boodschap: status afgeleid uit het lid.
                            if (string.IsNullOrWhiteSpace(vm.CheckInMessage))
                                vm.DerivedStatus = PosCheckinsLoader.StatusOf(m);
                        }
                        catch (Exception) { }

                        rows.Add(vm);
                    }
                }
            }
            catch (Exception) { }
            // A failure outside the per-row try returns the rows built up to that point.
            return rows;
        }

        /// <summary>
        /// Used when there is no connected user, so the tab shows its empty message.
        /// </summary>
        private static List<MemberHitVm> SampleCheckins()
        {
            return new List<MemberHitVm>();
        }

        /// <summary>Wie hier vandaag gereserveerd heeft — één rij per lid.</summary>
        private static List<MemberHitVm> BuildReservations(ConnectedUser cu, int clubId)
        {
            DebugLog.Method($"club {clubId}");
            var rows = new List<MemberHitVm>();
            try
            {
                List<Reservation> res = new MemberReservations(cu).GetBartenderReservations(clubId);
                // One row per member, however many reservations that member has today.
                foreach (var grp in res.GroupBy(r => r.MemberId))
                {
                    // Ordering by start time makes the first reservation supply the id and name,
                    // and puts the subline in time order, e.g. "18:00 Lunch · 20:00 Dinner".
                    var ordered = grp.OrderBy(r => r.StartTime).ToList();
                    Reservation first = ordered[0];
                    // "20:00 Dinner B3" — alle reservaties vandaag voor dat lid, oplopend.
                    string sub = string.Join(" · ", ordered.Select(r => $"{r.StartTime:HH:mm} {r.Description}"));
                    // Present is true if any of the member's reservations is marked present.
                    var vm = new MemberHitVm
                    {
                        Id = first.MemberId,
                        FullName = first.FullName,
                        ResSubline = sub,
                        Present = grp.Any(r => r.Present)
                    };
                    // Only credit and blocked state are loaded here; no Tier is set for
                    // reservations.
                    try
                    {
                        var m = new Member(cu, first.MemberId);
                        vm.Credit = m.Credit;
                        vm.Blocked = m.Blocked;
                    }
                    catch (Exception) { }
                    rows.Add(vm);
                }
            }
            catch (Exception) { }
            return rows;
        }

        private static List<MemberHitVm> SampleReservations()
        {
            return new List<MemberHitVm>();
        }

        // ---------------- Picks ----------------

        private void Row_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method($"member {((sender as FrameworkElement)?.Tag as MemberHitVm)?.Id}");
            // The clicked element's Tag carries its MemberHitVm. Setting DialogResult ends the
            // modal dialog.
            if ((sender as FrameworkElement)?.Tag is MemberHitVm h)
            {
                SelectedId = h.Id;
                DialogResult = true;
            }
        }

        private void Search_KeyDown(object sender, KeyEventArgs e)
        {
            DebugLog.Method($"key {e.Key} · '{txtSearch.Text?.Trim() ?? string.Empty}'");
            // Only Enter acts, and only with a connected user. The raw text is resolved as a scan
            // or id, independent of the results currently shown.
            if (e.Key != Key.Return || _cu == null) return;
            string code = txtSearch.Text?.Trim() ?? string.Empty;
            if (code.Length == 0) return;

            Member m = ResolveScan(_cu, code);
            if (m != null)
            {
                SelectedId = m.MemberId;
                DialogResult = true;
            }
            else
            {
                // On no match, the message is shown and the current results stay in place.
                lblEmpty.Text = T.Get("msgNotRecognisedTypeOrScan");
                lblEmpty.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Scan-aware lookup:
        /// kaart → MifareId → rijksregister → MemberId. Returns null when nothing matches.
        /// </summary>
        public static Member ResolveScan(ConnectedUser cu, string code)
        {
            DebugLog.Method($"code '{code}'");
            // The lookups run in a fixed order and the first match wins, so a code that is both a
            // card barcode and a member number resolves by the barcode.
            if (cu == null || string.IsNullOrWhiteSpace(code)) return null;
            code = code.Trim();

            // Eerst het expliciete kaarttype — lukt dat niet, dan probeert de keten hieronder verder.
            try { return new Member(cu, code, IdType.Barcode); }
            catch (BLException) { }
            catch (Exception) { }

            // A chip lookup that returns no id, or throws, falls through to the national-id step.
            try
            {
                int? byChip = MemberChips.ResolveMemberIdByMifare(cu, code);
                if (byChip.HasValue) return new Member(cu, byChip.Value);
            }
            catch (Exception) { }

            try
            {
                int? byNationalId = cu.MemberFactory.GetMemberIdByNationalId(code);
                if (byNationalId.HasValue) return new Member(cu, byNationalId.Value);
            }
            catch (Exception) { }

            // Last, a purely numeric code is tried as a member id, e.g. "1042" gives member 1042.
            // A code like "A12" skips this step and yields null.
            if (int.TryParse(code, out int memberId))
            {
                try { return new Member(cu, memberId); }
                catch (BLException) { }
                catch (Exception) { }
            }

            return null;
        }

        private void NewGuest_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method($"club {_clubId}");
            var w = new GuestWindow(_cu, _clubId) { Owner = this };
            // Only a confirmed guest dialog with a positive CreatedId selects the new guest;
            // otherwise this window stays open.
            if (w.ShowDialog() == true && w.CreatedId > 0)
            {
                SelectedId = w.CreatedId;
                DialogResult = true;
            }
        }

        private void DefaultCustomer_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method();
            // UseDefault tells the caller to ignore SelectedId, which is set to 0.
            UseDefault = true;
            SelectedId = 0;
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // SelectedId and UseDefault keep their initial values, 0 and false.
            DialogResult = false;
        }
    }
}
