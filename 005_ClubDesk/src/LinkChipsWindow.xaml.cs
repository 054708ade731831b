/*
 * Edits the set of wristband chips linked to one member, where each row pairs a chip with an
 * optional child member and an optional locker, and guests of the member can be chosen as owners
 * of newly scanned chips. On Loaded it takes over the scanner and eID modal sinks, restoring the
 * previous ones on Closed, then loads the rows and records a baseline snapshot. Scans, typed UIDs,
 * guest search, eID cards and the row buttons change only the in-memory _rows and _guests. Nothing
 * is stored until Ok_Click builds the desired list, checks removals against the open account and
 * passes it with the baseline to SaveMemberChips.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    // "Armbandjes en lockers beheren": a modal in the search flow. Bandje = chip + child + locker
    // as one unit: 'Bandje +' registers the next armband for the selected owner.
    public partial class LinkChipsWindow : Window
    {
        /// <summary>
        /// Bound to icChips. Edits replace an item by index instead of changing it, and Key carries
        /// a row's identity across those replacements.
        /// </summary>
        private readonly ObservableCollection<ChipRowVm> _rows = new ObservableCollection<ChipRowVm>();
        /// <summary>
        /// Rebuilt in full by RebuildOwnerChips: the host chip (Id 0) first, then one chip per
        /// guest, then a trailing add chip.
        /// </summary>
        private readonly ObservableCollection<OwnerChipVm> _owners = new ObservableCollection<OwnerChipVm>();
        /// <summary>
        /// Guests attached to this member, including guests that have no chip yet; Ok_Click saves
        /// those as entries with ChipId 0.
        /// </summary>
        private readonly List<GuestHitVm> _guests = new List<GuestHitVm>();

        /// <summary>
        /// When null, every handler takes its no-connection branch and nothing is read from or
        /// written to the database.
        /// </summary>
        private readonly ConnectedUser _cu;
        private readonly int _memberId;
        private readonly int _clubId;
        private readonly string _hostFirstName;
        /// <summary>
        /// Copied from the club_desk_add_childs parameter; when true, AddUid skips the checks for a
        /// chip held by another member or used as a member card.
        /// </summary>
        private readonly bool _skipChecks;

        // Taken over the scanner dispatch while we are up.
        private Func<string, bool> _prevSink;
        /// <summary>
        /// Both previous sinks are put back in the Closed handler.
        /// </summary>
        private Func<EidData, bool> _prevEidSink;
        /// <summary>
        /// Stops a second Loaded from wiring again, which would store this window's own handler as
        /// the previous sink and leave it installed after closing.
        /// </summary>
        private bool _sinksWired;
        /// <summary>
        /// True while the EidWindow dialog is open; any card read during that time is swallowed by
        /// OnEid.
        /// </summary>
        private bool _eidBusy;
        /// <summary>
        /// RebuildOwnerChips resets it to 0 when the guest it points to is no longer in _guests.
        /// </summary>
        private int _ownerTarget;                 // 0 = the host owns new bandjes
        /// <summary>
        /// One ChipEdit per loaded row, holding chip, child and locker only; Ok_Click uses it to
        /// detect removals and hands it to SaveMemberChips.
        /// </summary>
        private List<PosCheckinsLoader.ChipEdit> _baseline;
        private bool _loadFailed;                 // the bandjes load errored → Save must refuse

        /// <summary>
        /// Becomes true only after a successful save, so the caller can check it after ShowDialog
        /// returns.
        /// </summary>
        public bool Changed { get; private set; }
        /// <summary>
        /// Set once in the constructor and never changed afterwards.
        /// </summary>
        public System.Windows.Visibility LockerVisibility { get; }

        public LinkChipsWindow(ConnectedUser cu, int memberId, string memberName)
        {
            InitializeComponent();
            _cu = cu;
            _memberId = memberId;
            // Falls back to 0 when there is no user or no current club.
            _clubId = cu?.CurrentClub?.Id ?? 0;

            lblMember.Text = memberName;
            // First space-separated word of the name, e.g. "Anna de Vries" gives "Anna"; it is
            // used in the host owner label and passed to EidWindow.ForGuest.
            _hostFirstName = (memberName ?? string.Empty).Split(' ').FirstOrDefault() ?? "Dit lid";
            icChips.ItemsSource = _rows;
            icOwners.ItemsSource = _owners;

            // Locker column follows enable_lockers; preview builds always show it.
            LockerVisibility = App.UiPreview
                ? System.Windows.Visibility.Visible
                : (cu?.GetParameterValue("enable_lockers", 0) == "1"
                    ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);

            bool skip = false;
            // If reading the parameter throws, skip stays false and the chip checks remain on.
            try { skip = cu?.GetParameterValue("club_desk_add_childs", 0) == "1"; } catch { }
            _skipChecks = skip;

            // The sinks are wired and the rows loaded once the window is shown, after the UID box
            // has focus.
            Loaded += (s, e) =>
            {
                txtUid.Focus();
                if (!_sinksWired)
                {
                    _sinksWired = true;
                    // Keeping the previous sink lets a window that was already open get scans back
                    // when this one closes.
                    _prevSink = ScannerDispatch.ModalSink;
                    ScannerDispatch.ModalSink = OnScan;
                    _prevEidSink = EidDispatch.ModalSink;
                    EidDispatch.ModalSink = OnEid;
                }
                LoadRows();
            };
            // Restores both sinks on every close, whether by Save, Cancel or the window frame.
            Closed += (s, e) =>
            {
                ScannerDispatch.ModalSink = _prevSink;
                EidDispatch.ModalSink = _prevEidSink;
            };
        }

        // Load the member's armbandjes and the guests they already own (distinct non-host children).
        private void LoadRows()
        {
            // A reload discards all unsaved edits and replaces the baseline, so later diffs
            // compare against this load.
            _rows.Clear();
            _guests.Clear();
            _baseline = new List<PosCheckinsLoader.ChipEdit>();
            if (_cu != null)
            {
                // The out flag records a failed load; any rows that did come back are still shown.
                foreach (var r in PosCheckinsLoader.LoadMemberChips(_cu, _memberId, out _loadFailed))
                {
                    _rows.Add(new ChipRowVm
                    {
                        ChipId = r.ChipId,
                        Uid = r.Uid,
                        ChildMemberId = r.ChildMemberId,
                        ChildName = r.ChildName,
                        LockerId = r.LockerId,
                        LockerDoor = r.LockerDoor
                    });
                    // Only chip, child and locker go into the baseline; UID and names are not
                    // compared on save.
                    _baseline.Add(new PosCheckinsLoader.ChipEdit
                    {
                        ChipId = r.ChipId,
                        ChildMemberId = r.ChildMemberId,
                        LockerId = r.LockerId
                    });
                }
                // The rows remain editable after a failed load, but Ok_Click refuses to save.
                if (_loadFailed)
                    ShowError(T.Get("msgWristbandsLoadFailedSaveOff"));
            }
            // Guests are derived from rows that have a child. A child holding two chips yields one
            // guest, because of the id check below.
            foreach (var r in _rows.Where(r => r.HasChild))
            {
                if (_guests.All(g => g.Id != r.ChildMemberId))
                    _guests.Add(new GuestHitVm { Id = r.ChildMemberId, Name = r.ChildName });
            }
            // Runs after the guests are filled, so an owner target that is no longer a guest falls
            // back to the host.
            RebuildOwnerChips();
            RefreshList();
        }

        private void RefreshList()
        {
            // Called after every change to _rows or _guests that affects the counts; with 3 rows
            // the header reads "GEKOPPELDE BANDJES · 3".
            lblEmpty.Visibility = _rows.Count == 0
                ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            lblCount.Text = _rows.Count == 0
                ? "GEKOPPELDE BANDJES" : "GEKOPPELDE BANDJES · " + _rows.Count;
            // The guest note is shown as soon as at least one guest exists, with or without a
            // chip.
            pnlGuestNote.Visibility = _guests.Count > 0
                ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        private void ShowError(string message)
        {
            // A failure to play the sound is ignored so the message is still shown.
            try { SoundService.Play("Error.wav"); } catch { }
            lblError.Text = message;
            lblError.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Only hides the label; its text stays until the next ShowError.
        /// </summary>
        private void ClearError() => lblError.Visibility = System.Windows.Visibility.Collapsed;

        private void FocusUid()
        {
            // Sets both logical and keyboard focus so that typing and Enter land in the UID box
            // after a dialog or a button click.
            txtUid.Focus();
            Keyboard.Focus(txtUid);
        }

        // Re-find a row snapshot in the live collection (it may have been replaced during a pick).
        private ChipRowVm Relocate(ChipRowVm row) => _rows.FirstOrDefault(r => r.Key == row.Key);

        #region 2. Koppel — for wie is het bandje

        /// <summary>
        /// Recreates every owner chip from _guests and _ownerTarget, which keeps the Active flags
        /// in line with the current target.
        /// </summary>
        private void RebuildOwnerChips()
        {
            // If the selected guest was removed, new bandjes go to the host again.
            if (_guests.All(g => g.Id != _ownerTarget))
                _ownerTarget = 0;
            _owners.Clear();
            // The chip whose Id equals _ownerTarget is marked Active; with target 0 that is the
            // host chip.
            _owners.Add(new OwnerChipVm { Id = 0, Label = _hostFirstName + " (dit lid)", Active = _ownerTarget == 0 });
            foreach (var g in _guests)
                _owners.Add(new OwnerChipVm
                {
                    Id = g.Id,
                    Label = string.IsNullOrWhiteSpace(g.Name) ? "#" + g.Id : g.Name,
                    IsGuest = true,
                    Active = _ownerTarget == g.Id
                });
            // The add chip has Id 0 like the host chip, but OwnerChip_Click tests IsAdd first, so
            // it never selects the host.
            _owners.Add(new OwnerChipVm { IsAdd = true, Label = "+ Gast toevoegen" });
        }

        private void OwnerChip_Click(object sender, RoutedEventArgs e)
        {
            // Each chip button carries its view model in Tag.
            if ((sender as FrameworkElement)?.Tag is not OwnerChipVm chip) return;
            ClearError();
            if (chip.IsAdd)
            {
                // The add chip toggles the guest picker. Opening it resets the search text, the
                // hits and the no-hits label.
                pnlGuestPicker.Visibility = pnlGuestPicker.Visibility == System.Windows.Visibility.Visible
                    ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
                if (pnlGuestPicker.Visibility == System.Windows.Visibility.Visible)
                {
                    txtGuest.Text = string.Empty;
                    icGuestHits.ItemsSource = null;
                    lblGuestNoHits.Visibility = System.Windows.Visibility.Collapsed;
                    txtGuest.Focus();
                    Keyboard.Focus(txtGuest);
                }
                else
                    FocusUid();
                return;
            }
            // Choosing an owner only affects chips scanned afterwards; rows that already exist
            // keep their child.
            _ownerTarget = chip.Id;
            foreach (var o in _owners)
                o.Active = !o.IsAdd && o.Id == chip.Id;
            FocusUid();
        }

        private void RemoveGuest_Click(object sender, RoutedEventArgs e)
        {
            var chip = (sender as FrameworkElement)?.Tag as OwnerChipVm;
            if (chip == null || !chip.IsGuest) return;
            e.Handled = true; // the parent chip must not switch to this guest
            ClearError();
            // Removing a guest also drops every row linked to that guest, chip included; on save
            // those baseline chips count as removed.
            _guests.RemoveAll(g => g.Id == chip.Id);
            foreach (var gone in _rows.Where(r => r.ChildMemberId == chip.Id).ToList())
                _rows.Remove(gone);
            // If the removed guest was the owner target, the rebuild moves the target back to the
            // host.
            RebuildOwnerChips();
            RefreshList();
            FocusUid();
        }

        #endregion

        #region 3. Gast toevoegen

        private void GuestSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Searching starts at 2 trimmed characters; anything shorter clears the hit list and
            // hides the no-hits label.
            string term = (txtGuest.Text ?? string.Empty).Trim();
            if (term.Length < 2)
            {
                icGuestHits.ItemsSource = null;
                lblGuestNoHits.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
            List<GuestHitVm> hits;
            if (_cu == null)
                hits = new List<GuestHitVm>();
            else
            {
                try
                {
                    // Hits with a non-positive id, the host and existing guests are filtered out
                    // after the search, then at most 5 are kept, so fewer than 5 can show even
                    // when the search found more.
                    hits = _cu.MemberFactory.Search(term, 0, 10, false)
                        .Where(m => m.Id > 0 && m.Id != _memberId && _guests.All(g => g.Id != m.Id))
                        .Take(5)
                        .Select(m => new GuestHitVm { Id = m.Id, Name = m.FullName })
                        .ToList();
                }
                catch { hits = new List<GuestHitVm>(); }
            }
            // A failed search shows up as an empty hit list with the no-hits label.
            icGuestHits.ItemsSource = hits;
            lblGuestNoHits.Visibility = hits.Count == 0
                ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        private void GuestHit_Click(object sender, RoutedEventArgs e)
        {
            // The name from the search hit is passed along, so AddGuest does not load the member
            // again.
            if ((sender as FrameworkElement)?.Tag is not GuestHitVm hit) return;
            AddGuest(hit.Id, hit.Name);
        }

        // Open the guest form in front; on save the new customer becomes a guest exactly as if it
        // had been picked from search.
        private void NewClient_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _memberId, "NewClient_Click");
            ClearError();
            if (_cu == null) { AddGuest(841569, "Nieuwe Klant"); return; } // demo no-op path
            // The host's e-mail address is passed to the guest form.
            var win = new GuestWindow(_cu, _clubId, HostEmail()) { Owner = this };
            bool ok = win.ShowDialog() == true;
            // A cancelled form or a non-positive CreatedId adds nothing and only returns focus to
            // the UID box.
            if (!ok || win.CreatedId <= 0) { FocusUid(); return; }
            // No name is passed, so AddGuest loads the member to get the name and the blocked
            // warning.
            AddGuest(win.CreatedId);
        }

        // e-mailadres van het gastvrouw-/hostlid (voor de club_email_default-modus)
        private string HostEmail()
        {
            // Returns null without a connection or a positive member id, and also when loading the
            // member throws; the failure is logged.
            if (_cu == null || _memberId <= 0) return null;
            try { return new Drabezo.TorveNo.BusinessLayer.Member(_cu, _memberId).EmailAddress; }
            catch (Exception ex) { DebugLog.Warn("e-mailadres hoofdboeker lezen mislukt: " + ex.Message, "Guest"); return null; }
        }

        /// <summary>
        /// Adds a guest and makes it the owner target, so the next scanned chip goes to that guest.
        /// Non-positive ids are ignored, and the host or an existing guest is rejected with an
        /// error.
        /// </summary>
        private void AddGuest(int guestId, string guestName = null)
        {
            if (guestId <= 0) return;
            if (guestId == _memberId)
            {
                ShowError(T.Get("msgMemberIsTheHost"));
                return;
            }
            if (_guests.Any(g => g.Id == guestId))
            {
                ShowError(T.Get("msgCustomerAlreadyGuest", guestId));
                return;
            }
            // The member is loaded only when no name was given and a connection exists.
            if (guestName == null && _cu != null)
            {
                try
                {
                    var m = new Member(_cu, guestId);
                    guestName = m.FullName;
                    // A blocked member only triggers a warning; the guest is still added below.
                    if (m.Blocked)
                        ShowError(string.IsNullOrWhiteSpace(m.BlockMessage)
                            ? T.Get("msgCustomerBlockedWarn")
                            : T.Get("msgCustomerBlockedWarnReason", m.BlockMessage));
                }
                catch { guestName = "Klant nr niet gevonden!"; }
            }
            // If the lookup failed, the guest is still added, under the fixed "not found" name.
            _guests.Add(new GuestHitVm { Id = guestId, Name = guestName });
            _ownerTarget = guestId;
            RebuildOwnerChips();
            RefreshList();
            // The picker is closed and its search text cleared, ready for the next guest.
            pnlGuestPicker.Visibility = System.Windows.Visibility.Collapsed;
            txtGuest.Text = string.Empty;
            FocusUid();
        }

        #endregion

        #region 1. Bandje (+ 3. de bandje registreren)

        // USB-reader text burst; we deliver on the UI thread either way.
        private bool OnScan(string code)
        {
            // The sink can be called off the UI thread; Dispatcher.Invoke runs the call on the UI
            // thread synchronously and passes its result back.
            if (!Dispatcher.CheckAccess())
                return Dispatcher.Invoke(() => OnScan(code));
            AddUid(code);
            // Always returns true after AddUid, unlike OnEid, which returns false while the window
            // is not active.
            return true;
        }

        // Real eID card → a guest only. Known by national number → the record is updated from the
        // card and the guest is added. Unknown → EidWindow.ForGuest; "Nieuwe klant" creates the
        // customer from the card and adds it as a guest.
        private bool OnEid(EidData eid)
        {
            if (!Dispatcher.CheckAccess())
                return Dispatcher.Invoke(() => OnEid(eid));
            // With no card, or with a card dialog already open, the read is dropped but still
            // reported as true.
            if (eid == null || _eidBusy) return true;
            // Another modal on top of us also receives the card; only handle it while we are active.
            if (!IsActive) return false;
            DebugLog.Method(eid.FullName + " · host " + _memberId, "OnEid");
            ClearError();
            if (_cu == null) { AddGuest(841570, eid.FullName); return true; }
            int matchedId;
            // A null result from the national-number lookup becomes 0, meaning the card matches no
            // known customer.
            try { matchedId = _cu.MemberFactory.GetMemberIdByNationalId(eid.NationalId) ?? 0; }
            catch (Exception ex)
            {
                DebugLog.Warn("eID-opzoeken mislukt: " + ex.Message, "Scanner");
                ShowError(T.Get("msgEidLookupFailed"));
                return true;
            }
            // The card holder being the host is rejected before any dialog opens.
            if (matchedId > 0 && matchedId == _memberId)
            {
                ShowError(T.Get("msgMemberIsTheHost"));
                return true;
            }
            // A card holder who is already a guest is rejected the same way.
            if (matchedId > 0 && _guests.Any(g => g.Id == matchedId))
            {
                ShowError(T.Get("msgCustomerAlreadyGuest", matchedId));
                return true;
            }
            string matchedName = null;
            if (matchedId > 0)
            {
                // If loading the matched member fails, "#" plus the id is shown as the name
                // instead.
                try { matchedName = new Member(_cu, matchedId).FullName; } catch { matchedName = "#" + matchedId; }
            }

            // The finally block clears the flag on every exit path, including the early returns
            // and exceptions.
            _eidBusy = true;
            try
            {
                var win = EidWindow.ForGuest(eid, _hostFirstName, matchedName);
                win.Owner = this;
                // A cancelled dialog, or any choice other than AddAsGuest, ends without changes.
                if (win.ShowDialog() != true || win.Choice != EidChoice.AddAsGuest)
                {
                    FocusUid();
                    return true;
                }
                // The employee's name is passed to the card update and creation calls; it is empty
                // when no employee is set.
                string who = _cu.CurrentEmployee?.FullName ?? string.Empty;
                if (matchedId > 0)
                {
                    // Update the record from the card (fields + foto), then attach as guest.
                    try
                    {
                        var m = new Member(_cu, matchedId);
                        // If the update from the card fails, an error is shown but the guest is
                        // still added; if loading throws, the failure is logged and the name found
                        // earlier is used.
                        if (!EidDispatch.ApplyEidToMember(m, eid, who))
                            ShowError(T.Get("msgUpdateFromCardFailed"));
                        matchedName = m.FullName;
                    }
                    catch (Exception ex) { DebugLog.Warn("eID-bijwerken mislukt: " + ex.Message, "Scanner"); }
                    AddGuest(matchedId, matchedName);
                    return true;
                }
                // Mandatory fields gate the creation.
                string emailToUse;
                // If the mandatory e-mail step is cancelled, no customer is created.
                if (!MemberMandatoryFields.TryAskEmail(this, _cu, _clubId, out emailToUse, HostEmail()))
                {
                    FocusUid();
                    return true;
                }
                // Unknown → create the customer from the card and add it as a guest.
                int newId = EidDispatch.CreateMemberFromEid(_cu, eid, who, _clubId, out var createErr, emailToUse);
                // A non-positive id means creation failed; the message includes createErr when
                // there is one.
                if (newId <= 0)
                {
                    ShowError(string.IsNullOrEmpty(createErr) ? T.Get("lblCreateFailed") : T.Get("msgCreateFailedReason", createErr));
                    return true;
                }
                // The name from the card is passed, so AddGuest skips the lookup.
                AddGuest(newId, eid.FullName);
                return true;
            }
            finally { _eidBusy = false; }
        }

        private void AddUid(string uid)
        {
            // Surrounding whitespace is trimmed, and an empty UID is ignored.
            uid = (uid ?? string.Empty).Trim();
            if (uid.Length == 0) return;
            ClearError();
            // ownerName stays null when the host is the target, and also when the target is not
            // found among the guests.
            string ownerName = _ownerTarget == 0
                ? null : _guests.FirstOrDefault(g => g.Id == _ownerTarget)?.Name;

            // Without a connection the row is added or filled straight away, with no checks.
            if (_cu == null)
            {
                // Preview: no DB — behave as a successful registration (demo chip-id).
                var pend = _rows.FirstOrDefault(r => r.IsPending && r.ChildMemberId == _ownerTarget);
                var added = new ChipRowVm
                {
                    ChipId = 21204057,
                    Uid = uid,
                    ChildMemberId = _ownerTarget,
                    ChildName = ownerName,
                    LockerId = pend?.LockerId,
                    LockerDoor = pend?.LockerDoor ?? 0
                };
                // A pending row for the same owner gets the new chip and keeps its Key and locker;
                // otherwise the row is appended.
                if (pend != null)
                {
                    added.Key = pend.Key;
                    _rows[_rows.IndexOf(pend)] = added;
                }
                else
                    _rows.Add(added);
                txtUid.Text = string.Empty;
                RefreshList();
                FocusUid();
                return;
            }

            try
            {
                // The UID is turned into a chip id first, so the duplicate and ownership checks
                // below can compare chip ids.
                int chipId = new Chips(_cu).GetOrRegister(uid);
                // A chip counts as already added when the chip id matches or the UID matches
                // ignoring case, e.g. "ab12" and "AB12".
                if (_rows.Any(r => r.ChipId == chipId || string.Equals(r.Uid, uid, StringComparison.OrdinalIgnoreCase)))
                {
                    ShowError(T.Get("msgWristbandAlreadyAdded", chipId));
                    return;
                }
                if (!_skipChecks)
                {
                    // A chip held by anyone other than the host or the current owner target is
                    // refused; a chip held by either of those may be added again.
                    int? held = MemberChips.MemberIdByChipId(_cu, chipId);
                    if (held.HasValue && held.Value != _memberId && held.Value != _ownerTarget)
                    {
                        ShowError(T.Get("msgWristbandAlreadyLinked", chipId.ToString(), held.Value.ToString()));
                        return;
                    }
                    try
                    {
                        // The UID is also looked up as a member barcode; if it belongs to another
                        // member, it cannot become a bandje.
                        var asCard = new Member(_cu, uid, IdType.Barcode, true);
                        if (asCard != null && asCard.MemberId != _memberId && asCard.MemberId != _ownerTarget)
                        {
                            ShowError(T.Get("msgWristbandUsedAsMemberCard", asCard.MemberId));
                            return;
                        }
                    }
                    catch (BLException) { /* unknown uid = fine */ }
                    catch { }
                }
                // Like the no-connection branch: a row flagged IsPending for the same owner is
                // filled in place, keeping its Key and locker; otherwise a new row is appended.
                var pending = _rows.FirstOrDefault(r => r.IsPending && r.ChildMemberId == _ownerTarget);
                var row = new ChipRowVm
                {
                    ChipId = chipId,
                    Uid = uid,
                    ChildMemberId = _ownerTarget,
                    ChildName = ownerName,
                    LockerId = pending?.LockerId,
                    LockerDoor = pending?.LockerDoor ?? 0
                };
                if (pending != null)
                {
                    row.Key = pending.Key;
                    _rows[_rows.IndexOf(pending)] = row;
                }
                else
                    _rows.Add(row);
                // The UID box is cleared only when the chip is added; after an error the text
                // stays so it can be corrected.
                txtUid.Text = string.Empty;
                RefreshList();
            }
            catch (Exception ex)
            {
                // Lookup or registration failures end up here and show the exception message.
                ShowError(T.Get("msgAddWristbandFailed", ex.Message));
            }
            finally
            {
                // Focus returns to the UID box on every path, including the early returns after an
                // error.
                FocusUid();
            }
        }

        private void Add_Click(object sender, RoutedEventArgs e) => AddUid(txtUid.Text);

        private void Uid_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter in the UID box works like the add button.
            if (e.Key == Key.Return) AddUid(txtUid.Text);
        }

        // "Klant": pick who is attached to this bandje (after scanning/adding it) — search + New client.
        private void RowKlant_Click(object sender, RoutedEventArgs e)
        {
            // The Tag instance can be replaced while the dialog is open, so it is treated only as
            // a snapshot and looked up again afterwards.
            if ((sender as FrameworkElement)?.Tag is not ChipRowVm snapshot) return;
            ClearError();
            if (_cu == null)
            {
                // No DB: toggle a demo client on the row.
                int i0 = _rows.IndexOf(snapshot);
                if (i0 >= 0)
                    _rows[i0] = new ChipRowVm
                    {
                        ChipId = snapshot.ChipId,
                        Uid = snapshot.Uid,
                        LockerId = snapshot.LockerId,
                        LockerDoor = snapshot.LockerDoor,
                        ChildMemberId = snapshot.HasChild ? 0 : 841569,
                        ChildName = snapshot.HasChild ? null : "Sofie Peeters"
                    };
                return;
            }
            // The scanner sink stays active while this dialog is open, so rows can be replaced in
            // the meantime; this is why Relocate is used after it closes.
            var win = new MemberSearchWindow(_cu, _clubId, "Klant voor dit bandje", "Dit lid zelf") { Owner = this };
            bool ok = win.ShowDialog() == true;
            FocusUid();
            if (!ok) return;
            // The row is found again by Key; if it was removed in the meantime, the pick is
            // dropped with an error.
            var current = Relocate(snapshot);
            if (current == null)
            {
                ShowError(T.Get("msgRowChangedRetry"));
                return;
            }
            int childId = win.SelectedId;
            // Picking the client the row already has changes nothing.
            if (childId == current.ChildMemberId) return;
            string picked = null;
            // 0 = dit lid; a found client = that client; it replaces the row's previous client on save.
            if (childId > 0)
            {
                try
                {
                    var m = new Member(_cu, childId);
                    picked = m.FullName;
                    if (m.Blocked)
                        ShowError(string.IsNullOrWhiteSpace(m.BlockMessage)
                            ? T.Get("msgCustomerBlockedWarn")
                            : T.Get("msgCustomerBlockedWarnReason", m.BlockMessage));
                }
                catch { picked = "Klant nr niet gevonden!"; }
            }
            // The replacement keeps Key, chip and locker; only the child changes, and its name is
            // null when the host (0) was picked.
            int idx = _rows.IndexOf(current);
            if (idx >= 0)
                _rows[idx] = new ChipRowVm
                {
                    Key = current.Key,
                    ChipId = current.ChipId,
                    Uid = current.Uid,
                    LockerId = current.LockerId,
                    LockerDoor = current.LockerDoor,
                    ChildMemberId = childId,
                    ChildName = picked
                };
            // A picked client (id > 0) becomes a guest here.
            if (childId > 0 && _guests.All(g => g.Id != childId))
                _guests.Add(new GuestHitVm { Id = childId, Name = picked });
            // A newly picked client was added as a guest just above, so the owner chips and the
            // note are rebuilt.
            RebuildOwnerChips();
            RefreshList();
        }

        // Pick which locker this bandje unlocks.
        private void Locker_Click(object sender, RoutedEventArgs e)
        {
            // Only rows that already have a chip can get a locker.
            var row = (sender as FrameworkElement)?.Tag as ChipRowVm;
            if (row == null) return;
            ClearError();
            if (!row.HasChip)
            {
                ShowError(T.Get("msgScanWristbandForRowFirst"));
                return;
            }
            if (_cu == null)
            {
                // Without a connection the locker is toggled between none and a fixed locker.
                int i0 = _rows.IndexOf(row);
                if (i0 >= 0)
                    _rows[i0] = new ChipRowVm
                    {
                        ChipId = row.ChipId,
                        Uid = row.Uid,
                        ChildMemberId = row.ChildMemberId,
                        ChildName = row.ChildName,
                        LockerId = row.HasLocker ? (int?)null : 7,
                        LockerDoor = row.HasLocker ? 0 : 7
                    };
                return;
            }
            // The dialog is told whether the row already has a locker.
            var win = new LockerPickerWindow(_cu, row.HasLocker) { Owner = this };
            bool ok = win.ShowDialog() == true;
            FocusUid();
            if (!ok) return;
            // As in RowKlant_Click, the row may have been replaced during the dialog, so it is
            // looked up again by Key.
            row = Relocate(row);
            if (row == null)
            {
                ShowError(T.Get("msgRowChangedRetry"));
                return;
            }
            int picked = win.SelectedLockerId;    // 0 = none, negative = nothing to do
            if (picked < 0) return;
            // 0 becomes null, which clears the locker from the row.
            int? lockerId = picked == 0 ? (int?)null : picked;
            // A locker may be on only one row: if row A already has locker 12, picking 12 for row
            // B shows an error. The reference comparison works because row is the live instance
            // after Relocate.
            if (lockerId.HasValue && _rows.Any(r => r != row
                    && (r.LockerId ?? 0) == lockerId.Value))
            {
                ShowError(T.Get("msgLockerAlreadyChosenOnRow"));
                return;
            }
            int door = 0;
            if (lockerId.HasValue)
            {
                // If the door lookup fails or finds nothing, the door number stays 0 but the
                // locker is still set.
                try { door = _cu.Lockers.FindById(lockerId.Value)?.DoorNumber ?? 0; }
                catch { }
            }
            // The row is replaced keeping its Key, chip and child, with the new locker and door.
            int i = _rows.IndexOf(row);
            if (i >= 0)
                _rows[i] = new ChipRowVm
                {
                    Key = row.Key,
                    ChipId = row.ChipId,
                    Uid = row.Uid,
                    ChildMemberId = row.ChildMemberId,
                    ChildName = row.ChildName,
                    LockerId = lockerId,
                    LockerDoor = door
                };
        }

        /// <summary>
        /// Removes the row from the list only; Ok_Click decides later whether the removal needs the
        /// open-account check.
        /// </summary>
        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            var row = (sender as FrameworkElement)?.Tag as ChipRowVm;
            if (row == null) return;
            ClearError();
            _rows.Remove(row);
            RefreshList();
            FocusUid();
        }

        #endregion

        #region Save / Cancel

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _memberId + " · rows " + _rows.Count + " · guests " + _guests.Count, "Ok_Click");
            ClearError();
            if (_cu == null)
            {
                // Without a connection there is nothing to store, so the window just closes and
                // Changed stays false.
                Close(); // no-data build: nothing to persist
                return;
            }
            if (_loadFailed)
            {
                ShowError(T.Get("msgWristbandsLoadFailedSaveBlocked"));
                return; // load errored → rows may be incomplete; never diff toward a delete
            }
            // One ChipEdit for each row, with the same three fields as the baseline.
            var desired = _rows.Select(r => new PosCheckinsLoader.ChipEdit
            {
                ChipId = r.ChipId,
                ChildMemberId = r.ChildMemberId,
                LockerId = r.LockerId
            }).ToList();
            // A guest with no row is still stored, as an entry with ChipId 0.
            foreach (var g in _guests)
            {
                if (_rows.All(r => r.ChildMemberId != g.Id))
                    desired.Add(new PosCheckinsLoader.ChipEdit { ChipId = 0, ChildMemberId = g.Id });
            }
            // Deleting/detaching a child must not lock the host out of their open POS account.
            // Only when something is being removed entirely (a child reassignment elsewhere keeps
            // the tile working); fail closed when the balance is unknown.
            bool removingSomething = _baseline.Any(b =>
                b.ChipId > 0 && desired.All(d => d.ChipId != b.ChipId)
                && !desired.Any(d => d.ChipId > 0 && d.ChildMemberId == b.ChildMemberId));
            // A removal counts only when a baseline chip is missing from desired and its child has
            // no other chip there. Example: baseline chip 5 for child 7; if desired has no chip 5
            // and no chip for child 7, it counts, but if chip 9 now belongs to child 7, it does
            // not.
            if (removingSomething)
            {
                // If the balance cannot be read, saving is refused. With open lines it is refused
                // too; the message shows the amount when it is positive and the line count
                // otherwise.
                decimal open = PosCheckinsLoader.OpenAccountAmount(_cu, _memberId, out bool balanceOk, out int openLines);
                if (!balanceOk)
                {
                    ShowError(T.Get("msgWristbandsOpenAccountUnknown"));
                    return;
                }
                if (openLines > 0)
                {
                    ShowError(open > 0
                        ? T.Get("msgWristbandsOpenAccountBlocked", Currency.Fmt(open))
                        : T.Get("msgWristbandsOpenAccountBlockedLines", openLines));
                    return;
                }
            }
            // On success the window marks Changed and closes. On failure it stays open with the
            // rows and baseline unchanged, so the user can try again.
            if (PosCheckinsLoader.SaveMemberChips(_cu, _memberId, desired, _baseline, out var err))
            {
                Changed = true;
                Close();
            }
            else
                ShowError(err ?? T.Get("lblSaveFailed"));
        }

        /// <summary>
        /// Closing through Cancel discards every edit; Changed stays false.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e) => Close();

        #endregion
    }
}
