/*
 * Edits access groups in memory and writes them only when saving. The left list shows one
 * AuthorisationGroupItem per stored group. The selected group (Current) drives two panes: rights,
 * built as cards from AuthorisationCatalog parts, and access moments, kept as
 * AuthorisationRuleItem rows with a week chart. Every user edit goes through MarkDirty, which
 * enables saving. The shared _syncing flag is raised around programmatic control updates so that
 * their change events are not taken for user edits. Save first deletes or rewrites stored rules,
 * then writes rights and groups, and only after that inserts new rules using each group's Id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Autorisatiegroepen: alle wijzigingen blijven in het geheugen tot "Opslaan" ze wegschrijft.
    /// </summary>
    public partial class AuthorisationGroupWindow : ConfigWindow
    {
        /// <summary>
        /// Supplies parameters, clubs and employees, and is told to reload its own groups after a
        /// save.
        /// </summary>
        private readonly ConnectedUser _user;
        private readonly AccessGroups _groups;
        private readonly AccessGroupClubAccesses _accesses;
        /// <summary>
        /// Read once in the constructor; it decides whether rules and the filter work per club or
        /// only with club 0 ("all clubs").
        /// </summary>
        private readonly bool _multiClub;

        /// <summary>
        /// Source list behind _groupView. Validate and Save walk this list, so removed groups drop
        /// out of both.
        /// </summary>
        private readonly List<AuthorisationGroupItem> _items = new List<AuthorisationGroupItem>();
        /// <summary>
        /// Stored rules of groups removed in this session; Save deletes their rows before it
        /// handles any other group.
        /// </summary>
        private readonly List<AccessGroupClubAccess> _rulesOfRemovedGroups = new List<AccessGroupClubAccess>();
        /// <summary>
        /// Every checkbox and section switch built for the current part, each paired with its
        /// right. BuildCards rebuilds it, and RefreshRightStates, AllOn and AllOff act only on
        /// these entries.
        /// </summary>
        private readonly List<(ToggleButtonRef Toggle, AuthorisationRightDef Def)> _shown = new List<(ToggleButtonRef Toggle, AuthorisationRightDef Def)>();

        /// <summary>
        /// Group list view filtered by the search box; it is re-evaluated on every Refresh.
        /// </summary>
        private ICollectionView _groupView;
        /// <summary>
        /// Rebuilt for each selected group in ShowAccess and filtered by the club filter.
        /// </summary>
        private ICollectionView _ruleView;
        /// <summary>
        /// Raised while code sets control values; handlers that see it skip SetRight, MarkDirty and
        /// selection rebuilds.
        /// </summary>
        private bool _syncing;
        /// <summary>
        /// Chosen rights part. It stays the same when another group is selected, and ShowRights
        /// moves it only when a search has no hit in it.
        /// </summary>
        private AuthorisationPartDef _part;

        /// <summary>De clubs die een regel kan krijgen.</summary>
        public List<KeyValuePair<int, string>> RuleClubs { get; } = new List<KeyValuePair<int, string>>();

        /// <summary>Opslaan is gelukt.</summary>
        public bool Saved { get; private set; }

        /// <summary>Alleen in multiclubmode mag een moment voor één club gelden; anders geldt het voor alle clubs.</summary>
        public Visibility ClubVisibility { get; }

        /// <summary>De dagen die een regel kan krijgen.</summary>
        public List<KeyValuePair<int, string>> RuleDays { get; } = new List<KeyValuePair<int, string>>
        {
            new KeyValuePair<int, string>(0, T.Or("lblalldays", "Alle dagen")),
            new KeyValuePair<int, string>(1, T.Or("lblmonday", "Maandag")),
            new KeyValuePair<int, string>(2, T.Or("lbltuesday", "Dinsdag")),
            new KeyValuePair<int, string>(3, T.Or("lblwednesday", "Woensdag")),
            new KeyValuePair<int, string>(4, T.Or("lblthursday", "Donderdag")),
            new KeyValuePair<int, string>(5, T.Or("lblfriday", "Vrijdag")),
            new KeyValuePair<int, string>(6, T.Or("lblsaturday", "Zaterdag")),
            new KeyValuePair<int, string>(7, T.Or("lblsunday", "Zondag")),
            new KeyValuePair<int, string>(8, T.Or("lblweekdays", "Weekdagen")),
            new KeyValuePair<int, string>(9, T.Or("lblweekend", "Weekend"))
        };

        /// <summary>
        /// The club mode and ClubVisibility are set before InitializeComponent because
        /// ClubVisibility is get-only and raises no change notification, so XAML bindings must find
        /// its final value at load time.
        /// </summary>
        public AuthorisationGroupWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            // If reading the mode throws, the window falls back to single-club behaviour.
            try { _multiClub = aUser.IsMultiClubMode; }
            catch { _multiClub = false; }
            ClubVisibility = _multiClub ? Visibility.Visible : Visibility.Collapsed;

            InitializeComponent();
            Owner = aOwner;
            WindowStartupLocation = aOwner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;

            // The wait cursor covers loading; the finally block resets it even when a
            // business-layer constructor throws.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                _groups = new AccessGroups(aUser);
                _accesses = new AccessGroupClubAccesses(aUser);
                // A custom title is optional: an exception or a blank result keeps the title from
                // the XAML.
                try
                {
                    var title = _groups.ScreenTitle();
                    if (!string.IsNullOrWhiteSpace(title))
                        Title = title;
                }
                catch
                {
                }
                // These are static flags on AuthorisationGroupItem, shared by every instance, so
                // they are set before LoadGroups creates any item. Param returns an empty string
                // on failure, which makes Vouchers false.
                AuthorisationGroupItem.Vouchers = Param("enable_vouchers") == "1";
                AuthorisationGroupItem.Forms = Drabezo.TorveNo.BusinessLayer.Forms.FormsModule.IsEnabled(aUser);

                // LoadGroups selects the first group, and the selection handler reads ClubFilter
                // from cmbClubFilter, so the club list must be filled first.
                LoadClubs();
                LoadGroups();
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }

            // Escape sluit het scherm.
            PreviewKeyDown += (s, e) =>
            {
                // The key is marked handled so that no other control also reacts to Escape.
                if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    Close();
                }
            };
            // The save shortcut works only once MarkDirty has enabled the button.
            SaveRequested += () => { if (btnSave.IsEnabled) Save(); };
            // Niet opgeslagen wijzigingen opslaan als het venster dichtgaat.
            SaveBeforeClose = Save;
            // The base class's add request creates a group just as the New button does.
            AddRequested += AddGroup;
        }

        /// <summary>
        /// Reads a parameter for the current club, or for club 0 when no club is set. A null result
        /// or an exception both give an empty string, so callers compare against text without null
        /// checks.
        /// </summary>
        private string Param(string aName)
        {
            try { return _user.GetParameterValue(aName, _user.CurrentClub?.Id ?? 0) ?? string.Empty; }
            catch { return string.Empty; }
        }

        // ------------------------------------------------------------ laden

        private void LoadClubs()
        {
            // Key 0 ("all clubs") is always the first rule club. In single-club mode it is the
            // only one, so every rule shows as applying to all clubs.
            string lAll = T.Or("lblAllClubs", "Alle clubs");
            RuleClubs.Add(new KeyValuePair<int, string>(0, lAll));
            if (!_multiClub)
                return;

            try
            {
                // Only rows with owner > 0 are added, so key 0 is never listed twice. A conversion
                // error, for example a DBNull owner, stops the loop; it is logged and the clubs
                // added so far are kept.
                foreach (DataRow lRow in _user.Clubs.GetData(true).Rows)
                {
                    int lOwner = Convert.ToInt32(lRow["owner"], System.Globalization.CultureInfo.InvariantCulture);
                    if (lOwner > 0)
                        RuleClubs.Add(new KeyValuePair<int, string>(lOwner, Convert.ToString(lRow["name"], System.Globalization.CultureInfo.CurrentCulture)));
                }
            }
            catch (Exception lEx) { DebugLog.Warn("autorisatiegroepen: clubs: " + lEx.Message, "Employee"); }

            // Filter: enkel de actieve vestigingen waar de medewerker toegang toe heeft.
            var lFilter = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(0, lAll) };
            // The filter list is built separately from RuleClubs: inactive clubs are skipped, and
            // so are clubs the current employee has no access to. With no current employee, every
            // active club is listed.
            try
            {
                var lEmployee = _user.CurrentEmployee;
                foreach (var lClub in _user.Clubs)
                {
                    if (!lClub.Active)
                        continue;
                    if (lEmployee != null && !lEmployee.HasClubAccess(lClub.Id))
                        continue;
                    lFilter.Add(new KeyValuePair<int, string>(lClub.Id, lClub.Description));
                }
            }
            catch (Exception lEx) { DebugLog.Warn("autorisatiegroepen: clubfilter: " + lEx.Message, "Employee"); }
            // Index 0 is the "all clubs" entry with value 0, which ClubFilter reads as no
            // filtering. The panel is shown only here, because single-club mode returned earlier.
            cmbClubFilter.ItemsSource = lFilter;
            cmbClubFilter.SelectedIndex = 0;
            clubFilterPanel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Builds one item per live group row, including its employee count and its stored rules,
        /// then shows the filtered list and selects the first group.
        /// </summary>
        private void LoadGroups()
        {
            // Hoeveel medewerkers aan elke groep hangen.
            var lEmployees = new Dictionary<int, int>();
            try
            {
                // Counts employees per group id: three employees with AccessGroupId 5 give {5: 3}.
                // If counting throws, it is logged and loading goes on with the counts gathered so
                // far.
                foreach (Employee lEmployee in _user.Employees)
                    if (lEmployee.AccessGroupId.HasValue)
                        lEmployees[lEmployee.AccessGroupId.Value] = lEmployees.TryGetValue(lEmployee.AccessGroupId.Value, out int lCount) ? lCount + 1 : 1;
            }
            catch (Exception lEx) { DebugLog.Warn("autorisatiegroepen: medewerkers tellen: " + lEx.Message, "Employee"); }

            // All stored rules are fetched once and then split per group by AccessId.
            var lAccesses = _accesses.List;
            foreach (DataRow lRow in _groups.GetData(false).Rows)
            {
                // Fields of a deleted DataRow cannot be read in their current version, so deleted
                // rows are skipped before access_id is read.
                if (lRow.RowState == DataRowState.Deleted)
                    continue;
                int lId = Convert.ToInt32(lRow["access_id"], System.Globalization.CultureInfo.InvariantCulture);
                // Rows without a matching AccessGroup object get no item.
                AccessGroup lGroup = _groups.FindById(lId);
                if (lGroup == null)
                    continue;

                var lItem = new AuthorisationGroupItem(lGroup, lRow, lEmployees.TryGetValue(lId, out int lCount) ? lCount : 0);
                foreach (var lRule in lAccesses.Where(x => x.AccessId == lId))
                    lItem.Rules.Add(new AuthorisationRuleItem(lRule));
                // On load, a group counts as restricted exactly when it has at least one stored
                // rule.
                lItem.InitRestricted(lItem.Rules.Count > 0);
                // Handlers are attached before the item enters the list, so edits can never go
                // unnoticed.
                Track(lItem);
                _items.Add(lItem);
            }

            _groupView = new ListCollectionView(_items);
            // Matching uses DisplayName, while the Name property is what gets edited.
            _groupView.Filter = o => o is AuthorisationGroupItem lItem && Matches(lItem.DisplayName, txtGroupSearch.Text);
            lstGroups.ItemsSource = _groupView;
            UpdateGroupsHead();
            // Selecting an item runs Groups_SelectionChanged, which fills both detail panes.
            if (_items.Count > 0)
                lstGroups.SelectedIndex = 0;
        }

        /// <summary>
        /// Wijzigingen aan naam, kleur en regels tellen mee voor "Opslaan".
        /// </summary>
        private void Track(AuthorisationGroupItem aItem)
        {
            // Only Name and Color changes mark the window dirty; other item properties are
            // ignored, and changes made while _syncing is raised are ignored too.
            aItem.PropertyChanged += (s, e) =>
            {
                if (_syncing)
                    return;
                if (e.PropertyName == nameof(AuthorisationGroupItem.Name) || e.PropertyName == nameof(AuthorisationGroupItem.Color))
                    MarkDirty();
            };
            // Rules added later, by AddRule, AccessChoice or Duplicate, get the same handler as
            // the rules that were loaded.
            aItem.Rules.CollectionChanged += (s, e) =>
            {
                if (e.NewItems != null)
                    foreach (AuthorisationRuleItem lRule in e.NewItems)
                        TrackRule(aItem, lRule);
            };
            // Rules already present when the item is tracked.
            foreach (AuthorisationRuleItem lRule in aItem.Rules)
                TrackRule(aItem, lRule);
        }

        private void TrackRule(AuthorisationGroupItem aItem, AuthorisationRuleItem aRule)
        {
            // Any property change on a rule flags the group's rules for Save and recomputes its
            // access state. The week chart and error line are redrawn only when the group is the
            // one shown. RulesChanged is set even while _syncing is raised; only MarkDirty checks
            // the flag.
            aRule.PropertyChanged += (s, e) =>
            {
                aItem.RulesChanged = true;
                aItem.RefreshAccess();
                MarkDirty();
                if ((object)aItem == Current)
                {
                    DrawWeek();
                    UpdateRuleError();
                }
            };
        }

        /// <summary>
        /// A blank search matches everything. Otherwise the trimmed search must appear anywhere in
        /// the text, ignoring case in the current culture: "  kas " matches "Kassa". Null text
        /// counts as empty.
        /// </summary>
        private static bool Matches(string aText, string aSearch) =>
            string.IsNullOrWhiteSpace(aSearch) || (aText ?? string.Empty).IndexOf(aSearch.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0;

        private AuthorisationGroupItem Current => lstGroups.SelectedItem as AuthorisationGroupItem;

        /// <summary>
        /// The header shows the total number of groups, not the number left by the search filter.
        /// </summary>
        private void UpdateGroupsHead() =>
            lblGroupsHead.Text = T.Or("lblAuthorisationGroups", "Autorisatiegroepen").ToUpper(System.Globalization.CultureInfo.CurrentCulture)
                + " (" + _items.Count + ")";

        /// <summary>
        /// Also sets the base class record state, which is what makes closing the window offer to
        /// save.
        /// </summary>
        private void MarkDirty()
        {
            if (_syncing)
                return;
            btnSave.IsEnabled = true;
            RecordState = ConfigRecordState.Dirty;
        }

        /// <summary>Filtert de groepenlijst.</summary>
        private void GroupSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Refreshing can filter out the selected item, which leaves Current null.
            _groupView?.Refresh();
            // De geselecteerde groep verdwijnt soms uit de filter; de lijst volgt ze dan.
            if (Current == null && !lstGroups.Items.IsEmpty)
                lstGroups.SelectedIndex = 0;
        }

        // ------------------------------------------------------------ links: groepenlijst

        private void Groups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Rebuilds the detail pane for the new selection. A group can be removed only when no
            // employee is linked to it; otherwise the tooltip names how many are linked.
            AuthorisationGroupItem lItem = Current;
            detail.DataContext = lItem;
            detail.IsEnabled = lItem != null;
            btnDuplicate.IsEnabled = lItem != null;
            btnRemove.IsEnabled = lItem != null && lItem.Employees == 0;
            btnRemove.ToolTip = lItem != null && lItem.Employees > 0
                ? string.Format(T.Or("msgGroupStillLinked", "Nog gekoppeld aan {0}"), lItem.EmployeesText)
                : null;
            ShowRights();
            ShowAccess();
        }

        private void New_Click(object sender, RoutedEventArgs e) => AddGroup();

        /// <summary>
        /// The business layer creates the group and its row, AddItem wraps it, and Select puts the
        /// cursor in the name box. A failure is logged and shown, and the list is left as it was.
        /// </summary>
        private void AddGroup()
        {
            try
            {
                AccessGroup lGroup = _groups.AddNew();
                AuthorisationGroupItem lItem = AddItem(lGroup);
                Select(lItem);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("autorisatiegroepen: nieuw: " + lEx, "Employee");
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private void Duplicate_Click(object sender, RoutedEventArgs e)
        {
            AuthorisationGroupItem lSource = Current;
            if (lSource == null)
                return;
            try
            {
                // A copy takes the access level, the colour, the rights and the moments. The name
                // gets a suffix and is cut to 50 characters: a 46-character name plus " (kopie)"
                // is 54 long and keeps its first 50.
                AccessGroup lGroup = _groups.AddNew();
                lGroup.AccessLevel = lSource.Group.AccessLevel ?? string.Empty;
                string lName = lSource.Name + " " + T.Or("lblFormCopySuffix", "(kopie)");
                lGroup.Description = lName.Length > 50 ? lName.Substring(0, 50) : lName;

                AuthorisationGroupItem lItem = AddItem(lGroup);
                // AddItem has already marked the window dirty; _syncing keeps the copy steps from
                // running MarkDirty again for each change.
                _syncing = true;
                try
                {
                    lItem.Color = lSource.Color;
                    lItem.CopyRights(lSource);
                    foreach (AuthorisationRuleItem lRule in lSource.Rules)
                        lItem.Rules.Add(new AuthorisationRuleItem(lRule.OwnerId, lRule.Day, lRule.Start, lRule.End));
                    lItem.InitRestricted(lSource.Restricted);
                    // Adding a rule raises no rule property change, so RulesChanged is set here so
                    // that Save handles the copied moments.
                    lItem.RulesChanged = true;
                    lItem.RefreshAccess();
                }
                finally
                {
                    _syncing = false;
                }
                Select(lItem);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("autorisatiegroepen: dupliceren: " + lEx, "Employee");
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private AuthorisationGroupItem AddItem(AccessGroup aGroup)
        {
            // Finds the row just created for the group: the last added row whose access_id equals
            // the group's Id. Last throws when there is none, and the callers catch that.
            DataRow lRow = _groups.GetData(false).Rows.Cast<DataRow>()
                .Last(r => r.RowState == DataRowState.Added && Convert.ToInt32(r["access_id"], System.Globalization.CultureInfo.InvariantCulture) == aGroup.Id);
            var lItem = new AuthorisationGroupItem(aGroup, lRow, 0);
            Track(lItem);
            _items.Add(lItem);
            // The search is cleared so the new group is not hidden by the filter.
            txtGroupSearch.Text = string.Empty;
            _groupView.Refresh();
            UpdateGroupsHead();
            MarkDirty();
            return lItem;
        }

        /// <summary>
        /// Selects the group, scrolls it into view and opens the rights tab.
        /// </summary>
        private void Select(AuthorisationGroupItem aItem)
        {
            lstGroups.SelectedItem = aItem;
            lstGroups.ScrollIntoView(aItem);
            tabRights.IsChecked = true;
            // Meteen de naam intypen, zonder te moeten klikken.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Runs at Input priority, after the selection has updated bindings and layout, so
                // the name box of the new group takes the focus.
                txtName.Focus();
                txtName.SelectAll();
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        /// <summary>
        /// Removes the selected group from the business layer at once; its rules are only collected
        /// here and are deleted in Save.
        /// </summary>
        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            AuthorisationGroupItem lItem = Current;
            if (lItem == null)
                return;
            try
            {
                // A false result means the group is still in use. Nothing has changed at that
                // point, so the method returns after the message.
                if (!_groups.Delete(lItem.Id))
                {
                    MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete"));
                    return;
                }
                // De regels verdwijnen mee in de databank.
                _rulesOfRemovedGroups.AddRange(lItem.Rules.Where(r => r.Stored != null).Select(r => r.Stored));
                // Stored rules the user had already removed from this group must also be deleted,
                // because the group's own RemovedRules list leaves with the group.
                _rulesOfRemovedGroups.AddRange(lItem.RemovedRules);

                // The same position is reselected, clamped to the list: removing the last of four
                // groups (index 3) selects index 2.
                int lIndex = lstGroups.SelectedIndex;
                _items.Remove(lItem);
                _groupView.Refresh();
                UpdateGroupsHead();
                MarkDirty();
                if (!lstGroups.Items.IsEmpty)
                    lstGroups.SelectedIndex = Math.Min(Math.Max(lIndex, 0), lstGroups.Items.Count - 1);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("autorisatiegroepen: verwijderen: " + lEx, "Employee");
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private void Color_Click(object sender, RoutedEventArgs e)
        {
            AuthorisationGroupItem lItem = Current;
            if (lItem == null)
                return;
            // The palette callback sets Color, whose change event then marks the window dirty.
            ColorPalette.Show(btnColor, lItem.Color, false, true, argb => lItem.Color = argb);
        }

        // ------------------------------------------------------------ rechts: omschakelen

        private void DetailTab_Checked(object sender, RoutedEventArgs e)
        {
            // The handler can run while either page is still null during XAML loading; it does
            // nothing until both exist.
            if (pageRights == null || pageAccess == null)
                return;
            bool lRights = tabRights.IsChecked == true;
            pageRights.Visibility = lRights ? Visibility.Visible : Visibility.Collapsed;
            pageAccess.Visibility = lRights ? Visibility.Collapsed : Visibility.Visible;
            // The access page is rebuilt each time it is shown, so it reflects rights changed in
            // the meantime.
            if (!lRights)
                ShowAccess();
        }

        // ------------------------------------------------------------ rechts: rechten

        private string RightSearch => txtRightSearch.Text ?? string.Empty;

        /// <summary>
        /// A right matches when its own label or its section title matches, so searching a section
        /// title shows every right in that section.
        /// </summary>
        private bool RightMatches(AuthorisationRightDef aDef, AuthorisationSectionDef aSection) =>
            Matches(aDef.Label, RightSearch) || Matches(aSection.Title, RightSearch);

        /// <summary>
        /// True when at least one shown right in any section of the part matches the search.
        /// </summary>
        private bool PartHasHit(AuthorisationPartDef aPart) =>
            aPart.Sections.Any(s => s.All.Where(AuthorisationGroupItem.Shown).Any(d => RightMatches(d, s)));

        /// <summary>Toont rechts het gekozen deel, of meteen resultaten als er gezocht wordt.</summary>
        private void ShowRights()
        {
            // With no part chosen yet, the first part is used. While searching, a part without
            // hits is swapped for the first part that has hits, or kept if no part has any.
            AuthorisationGroupItem lItem = Current;
            if (_part == null)
                _part = AuthorisationCatalog.Parts[0];
            bool lSearching = !string.IsNullOrWhiteSpace(RightSearch);
            if (lSearching && !PartHasHit(_part))
                _part = AuthorisationCatalog.Parts.FirstOrDefault(PartHasHit) ?? _part;

            // Count reads "on / shown", for example "3 / 8", and stays empty when no group is
            // selected. Hit marks the parts that contain search results.
            var lRows = AuthorisationCatalog.Parts.Select(p => new PartRow
            {
                Part = p,
                Title = p.Title,
                Count = lItem == null ? string.Empty : (lItem.CountOn(p.All) + " / " + AuthorisationGroupItem.CountShown(p.All)),
                Hit = lSearching && PartHasHit(p)
            }).ToList();

            // The earlier value is restored instead of false, because a caller may already have
            // raised the flag. While it is raised, setting SelectedItem does not make
            // Parts_SelectionChanged rebuild the cards a second time.
            bool lWas = _syncing;
            _syncing = true;
            try
            {
                lstParts.ItemsSource = lRows;
                lstParts.SelectedItem = lRows.FirstOrDefault(r => r.Part == _part);
            }
            finally
            {
                _syncing = lWas;
            }
            BuildCards();
        }

        private void Parts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores selections made by code and clicks that yield no PartRow.
            if (_syncing || !(lstParts.SelectedItem is PartRow lRow))
                return;
            _part = lRow.Part;
            BuildCards();
            rightsScroll.ScrollToTop();
        }

        private void RightSearch_TextChanged(object sender, TextChangedEventArgs e) => ShowRights();

        // ------------------------------------------------------------ rechts: het gekozen deel

        private void BuildCards()
        {
            // Clears the list of shown rights first, so it always matches the controls now on
            // screen.
            _shown.Clear();
            rightsCards.Children.Clear();
            if (Current == null || _part == null)
                return;

            lblPartTitle.Text = _part.Title;
            foreach (AuthorisationSectionDef lSection in _part.Sections)
            {
                // A section gets a card when a shown right in it matches the search, or when its
                // main right matches.
                var lRights = lSection.Rights.Where(AuthorisationGroupItem.Shown).Where(d => RightMatches(d, lSection)).ToList();
                bool lMain = lSection.Main != null && RightMatches(lSection.Main, lSection);
                if (lRights.Count == 0 && !lMain)
                    continue;

                // The main right is shown as a switch in the card header and is left out of the
                // columns.
                var lCard = new SettingsCard { Title = lSection.Title, Margin = new Thickness(0, 0, 0, 12) };
                if (lSection.Main != null)
                    lCard.Aside = MainSwitch(lSection);
                lCard.Content = RightsColumns(lSection, lRights);
                rightsCards.Children.Add(lCard);
            }

            // When the search leaves no card, a note takes their place.
            if (rightsCards.Children.Count == 0)
                rightsCards.Children.Add(new TextBlock
                {
                    Text = T.Or("lblNoRightsFound", "Geen rechten gevonden."),
                    Style = (Style)FindResource("Muted"),
                    Margin = new Thickness(4, 8, 0, 0)
                });
            // Controls are created without a state; this sets their checked and enabled states
            // from the group.
            RefreshRightStates();
        }

        /// <summary>Het hoofdrecht van een onderdeel als schakelaar in de kopbalk.</summary>
        private UIElement MainSwitch(AuthorisationSectionDef aSection)
        {
            // The text block starts empty; RefreshRightStates fills it with the on or off wording.
            var lPanel = new StackPanel { Orientation = Orientation.Horizontal };
            var lText = new TextBlock
            {
                FontSize = 12,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 10, 0)
            };
            lText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");

            // The switch has no Content, which ToggleButtonRef.IsSwitch uses to tell it apart from
            // ordinary rights. Its automation name stands in for the missing visible label.
            var lSwitch = new CheckBox();
            lSwitch.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSwitch");
            AutomationProperties.SetName(lSwitch, aSection.Main.Label);
            // Click fires only on user input, so IsChecked changes made in RefreshRightStates do
            // not call SetRight.
            lSwitch.Click += (s, e) => SetRight(aSection.Main, lSwitch.IsChecked == true);
            lPanel.Children.Add(lText);
            lPanel.Children.Add(lSwitch);

            _shown.Add((new ToggleButtonRef(lSwitch, lText), aSection.Main));
            return lPanel;
        }

        /// <summary>De rechten zelf: per regel een vinkje, en wat het vraagt even verderop.</summary>
        private UIElement RightsColumns(AuthorisationSectionDef aSection, List<AuthorisationRightDef> aRights)
        {
            // Keys of the rights placed in this card; only these can serve as parents.
            var lInCard = new HashSet<string>(aRights.Select(d => d.Key));

            // Wie een andere rechtenwaarde vraagt die in dezelfde kaart staat, hangt eronder
            // (het hoofdrecht van de kaart telt niet).
            AuthorisationRightDef Parent(AuthorisationRightDef d) =>
                d.Requires.Select(AuthorisationCatalog.Find)
                    .FirstOrDefault(p => p != null && p != aSection.Main && lInCard.Contains(p.Key));

            // Depth first: a right is added, then each right whose parent it is, one level deeper.
            // If A needs nothing, B needs A and C needs B, the block is (A,0), (B,1), (C,2).
            void Collect(List<(AuthorisationRightDef Def, int Level)> aBlock, AuthorisationRightDef aDef, int aLevel)
            {
                aBlock.Add((aDef, aLevel));
                foreach (AuthorisationRightDef lChild in aRights.Where(x => Parent(x) == aDef))
                    Collect(aBlock, lChild, aLevel + 1);
            }

            // Elke boom blijft in één kolom; de bomen vullen eerst de linker kolom tot de helft.
            var lBlocks = aRights.Where(x => Parent(x) == null)
                .Select(d => { var block = new List<(AuthorisationRightDef Def, int Level)>(); Collect(block, d, 0); return block; })
                .ToList();
            // Three columns: left rights, a 16-pixel gap, right rights.
            var lGrid = new Grid { Margin = new Thickness(16, 12, 16, 6) };
            lGrid.ColumnDefinitions.Add(new ColumnDefinition());
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition());
            var lLeft = new StackPanel();
            var lRight = new StackPanel();
            Grid.SetColumn(lRight, 2);
            lGrid.Children.Add(lLeft);
            lGrid.Children.Add(lRight);

            // Whole blocks go into the left column while it holds fewer rows than half the total,
            // rounded up. With blocks of 3, 2 and 2 rows, the total is 7 and half is 4: the first
            // block goes left (3), the second too since 3 < 4 (5), and the third goes right.
            int lTotal = lBlocks.Sum(b => b.Count);
            int lLeftCount = 0;
            foreach (var lBlock in lBlocks)
            {
                var lColumn = lLeftCount < (lTotal + 1) / 2 ? lLeft : lRight;
                foreach (var cs in lBlock)
                    lColumn.Children.Add(RightRow(aSection, cs.Def, cs.Level));
                lLeftCount += lBlock.Count;
            }
            return lGrid;
        }

        /// <summary>Een recht als vinkje, met de rechten die het vraagt ernaast.</summary>
        private UIElement RightRow(AuthorisationSectionDef aSection, AuthorisationRightDef aDef, int aLevel)
        {
            // Each tree level indents the row by 24 pixels.
            var lRow = new WrapPanel { Margin = new Thickness(aLevel * 24, 0, 0, 10) };
            var lBox = new CheckBox { Content = aDef.Label };
            lBox.SetResourceReference(FrameworkElement.StyleProperty, "ConfigCheck");
            lBox.Click += (s, e) => SetRight(aDef, lBox.IsChecked == true);
            lRow.Children.Add(lBox);

            // Wat het hoofdrecht van de kaart al meebrengt, wordt niet vermeld.
            var lImplied = new HashSet<string>();
            // The card's main right and what it requires are left out of the "requires" text,
            // since turning the card on already brings them.
            if (aSection.Main != null)
            {
                lImplied.Add(aSection.Main.Key);
                foreach (string lRequired in aSection.Main.Requires)
                    lImplied.Add(lRequired);
            }
            // Required keys that the catalog cannot find are dropped from the text.
            var lMissing = aDef.Requires.Where(r => !lImplied.Contains(r))
                .Select(AuthorisationCatalog.Find).Where(d => d != null).ToList();
            TextBlock lExtra = null;
            if (lMissing.Count > 0)
            {
                lExtra = new TextBlock
                {
                    Text = string.Format(T.Or("lblRequiresRight", "vereist {0}"), string.Join(", ", lMissing.Select(d => d.Label))),
                    FontSize = 11.5,
                    Margin = new Thickness(10, 1, 0, 0),
                    TextWrapping = TextWrapping.Wrap,
                    VerticalAlignment = VerticalAlignment.Center
                };
                lExtra.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
                lRow.Children.Add(lExtra);
            }
            // Extra stays null when nothing needs mentioning; RefreshRightStates checks for that.
            _shown.Add((new ToggleButtonRef(lBox, lExtra), aDef));
            return lRow;
        }

        /// <summary>Het vinkje van een recht, met de tekst ernaast.</summary>
        private sealed class ToggleButtonRef
        {
            public ToggleButtonRef(CheckBox aBox, TextBlock aExtra) { Box = aBox; Extra = aExtra; }
            public CheckBox Box { get; }
            public TextBlock Extra { get; }
            /// <summary>
            /// Only MainSwitch creates a checkbox without Content.
            /// </summary>
            public bool IsSwitch => Box.Content == null;
        }

        /// <summary>Een deel in de lijst links van de rechten.</summary>
        private sealed class PartRow
        {
            public AuthorisationPartDef Part { get; set; }
            public string Title { get; set; }
            /// <summary>
            /// Holds display text that AfterRightsChanged overwrites in place. The class raises no
            /// change notification, so the list needs Items.Refresh to show it.
            /// </summary>
            public string Count { get; set; }
            public bool Hit { get; set; }
        }

        /// <summary>
        /// Ignored when no group is selected or while code is setting the checkboxes.
        /// </summary>
        private void SetRight(AuthorisationRightDef aDef, bool aOn)
        {
            AuthorisationGroupItem lItem = Current;
            if (lItem == null || _syncing)
                return;
            lItem.Set(aDef.Key, aOn);
            MarkDirty();
            AfterRightsChanged();
        }

        /// <summary>
        /// Brings everything that depends on the rights up to date: item texts, checkbox states,
        /// part counts, and the gate note when the access page is visible.
        /// </summary>
        private void AfterRightsChanged()
        {
            AuthorisationGroupItem lItem = Current;
            if (lItem == null)
                return;
            lItem.RefreshTexts();
            RefreshRightStates();
            if (lstParts.ItemsSource is List<PartRow> lRows)
            {
                foreach (PartRow lRow in lRows)
                    lRow.Count = lItem.CountOn(lRow.Part.All) + " / " + AuthorisationGroupItem.CountShown(lRow.Part.All);
                lstParts.Items.Refresh();
                bool lWas = _syncing;
                _syncing = true;
                try
                {
                    // Items.Refresh can disturb the selection, so the current part is reselected
                    // with _syncing raised; this keeps the handler from rebuilding the cards and
                    // scrolling to the top.
                    lstParts.SelectedItem = lRows.FirstOrDefault(r => r.Part == _part);
                }
                finally
                {
                    _syncing = lWas;
                }
            }
            // The gate note depends on a right, so it is refreshed when the access page is
            // visible; ShowAccess refreshes it otherwise.
            if (pageAccess.Visibility == Visibility.Visible)
                UpdateGateNote();
        }

        /// <summary>
        /// De vinkjes en het "wat het vraagt"-woord krijgen hun staat van de groep –
        /// alleen de zichtbare, want het volledige deel zit al vastgelegd in het model.
        /// </summary>
        private void RefreshRightStates()
        {
            // Checked follows the group's value for the key; enabled follows whether its required
            // rights are available. Unavailable rights stay visible but cannot be clicked.
            AuthorisationGroupItem lItem = Current;
            if (lItem == null || _part == null)
                return;
            bool lWas = _syncing;
            _syncing = true;
            try
            {
                foreach ((ToggleButtonRef r, AuthorisationRightDef lDef) in _shown)
                {
                    bool lOn = lItem.Get(lDef.Key);
                    bool lOpen = lItem.IsAvailable(lDef);
                    r.Box.IsChecked = lOn;
                    r.Box.IsEnabled = lOpen;
                    if (r.Extra != null)
                    {
                        // A switch's text describes the on or off state of the section. For an
                        // ordinary right, the "requires" text is dimmed to 0.6 opacity while the
                        // right is unavailable.
                        if (r.IsSwitch)
                            r.Extra.Text = lOn ? T.Or("lblSectionOn", "toegang tot het onderdeel") : T.Or("lblSectionOff", "uit – rechten die ervan afhangen zijn niet beschikbaar");
                        else
                            r.Extra.Opacity = lOpen ? 1 : 0.6;
                    }
                }
            }
            finally
            {
                _syncing = lWas;
            }
            int lOn0 = lItem.CountOn(_part.All);
            int lTotal = AuthorisationGroupItem.CountShown(_part.All);
            // The count covers the whole part, not only the rows that match the search, and uses
            // the plural form chosen for the total.
            lblPartCount.Text = string.Format(ClubUtilities.ResolvePlural(T.Or("lblNOfMRights", "{0} van {1} rechten"), lTotal), lOn0, lTotal);
        }

        private void AllOn_Click(object sender, MouseButtonEventArgs e)
        {
            AuthorisationGroupItem lItem = Current;
            if (lItem == null)
                return;
            // Herhaal tot het niets meer oplevert: een recht gaat pas AAN als wat het vraagt
            // beschikbaar is, dus kunnen sommige pas in een later rondje openvallen.
            var lDefs = _shown.Select(x => x.Def).ToList();
            // Repeats passes until one turns nothing on. If B needs A and B comes first, the first
            // pass skips B and turns A on, and the second pass turns B on. The last pass sets
            // nothing and ends the loop.
            bool lAgain = true;
            while (lAgain)
            {
                lAgain = false;
                // Where is evaluated lazily during the loop, so a right made available earlier in
                // the same pass is already caught in that pass.
                foreach (AuthorisationRightDef lDef in lDefs.Where(d => !lItem.Get(d.Key) && lItem.IsAvailable(d)))
                {
                    lItem.Set(lDef.Key, true);
                    lAgain = true;
                }
            }
            MarkDirty();
            AfterRightsChanged();
        }

        private void AllOff_Click(object sender, MouseButtonEventArgs e)
        {
            AuthorisationGroupItem lItem = Current;
            if (lItem == null)
                return;
            // Turns every shown right off in one pass, with no availability check.
            foreach (AuthorisationRightDef lDef in _shown.Select(x => x.Def).ToList())
                lItem.Set(lDef.Key, false);
            MarkDirty();
            AfterRightsChanged();
        }

        // ------------------------------------------------------------ rechts: wanneer

        private void ShowAccess()
        {
            // The radio buttons are set with _syncing raised so AccessChoice_Checked does not read
            // them as a user choice. With no group, "always" is shown and the rule list is
            // cleared.
            AuthorisationGroupItem lItem = Current;
            bool lWas = _syncing;
            _syncing = true;
            try
            {
                rbAlways.IsChecked = lItem == null || !lItem.Restricted;
                rbRestricted.IsChecked = lItem != null && lItem.Restricted;
            }
            finally
            {
                _syncing = lWas;
            }
            restrictedPanel.Visibility = lItem != null && lItem.Restricted ? Visibility.Visible : Visibility.Collapsed;
            if (lItem == null)
            {
                lstRules.ItemsSource = null;
                return;
            }
            // A new view is made for each group's rule collection, filtered on the selected club;
            // club filter 0 shows every rule.
            _ruleView = new ListCollectionView(lItem.Rules);
            _ruleView.Filter = o => o is AuthorisationRuleItem lRule && (ClubFilter <= 0 || lRule.OwnerId == ClubFilter);
            lstRules.ItemsSource = _ruleView;
            UpdateGateNote();
            UpdateRuleError();
            DrawWeek();
        }

        /// <summary>
        /// 0 means no filtering: it is returned in single-club mode, for the "all clubs" entry and
        /// when nothing is selected.
        /// </summary>
        private int ClubFilter
        {
            get
            {
                if (!_multiClub)
                    return 0;
                return cmbClubFilter.SelectedValue is int lId ? lId : 0;
            }
        }

        private void ClubFilter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The rule list and the week chart both follow the club filter.
            _ruleView?.Refresh();
            DrawWeek();
        }

        private void UpdateGateNote()
        {
            AuthorisationGroupItem lItem = Current;
            // The note is shown while the selected group lacks the chkOpenGate right.
            gateNote.Visibility = lItem != null && !lItem.Get("chkOpenGate")
                ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Shown when any rule of the group, including rules hidden by the club filter, reports an
        /// error.
        /// </summary>
        private void UpdateRuleError() =>
            lblRuleError.Visibility = Current != null && Current.Rules.Any(r => r.HasError)
                ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Kiest tussen "Altijd toegang" en "Enkel op de ingestelde momenten".
        /// Wie beperkt zonder momenten krijgt meteen een lege regel.
        /// </summary>
        private void AccessChoice_Checked(object sender, RoutedEventArgs e)
        {
            // Both radio buttons raise Checked, so a choice that matches the current state is
            // ignored.
            AuthorisationGroupItem lItem = Current;
            if (_syncing || lItem == null)
                return;
            bool lRestricted = rbRestricted.IsChecked == true;
            if (lRestricted == lItem.Restricted)
                return;
            // Switching to "always" when moments exist needs confirmation. If the user declines,
            // the restricted button is checked again with _syncing raised so this handler does not
            // run again. The rules stay in memory; Save deletes their stored rows when the group
            // is not restricted.
            if (!lRestricted && lItem.Rules.Count > 0 && !MessageDialog.Ask(this,
                    T.Or("lblAlwaysAccessTitle", "Altijd toegang"),
                    T.Or("msgAlwaysAccessClearsMoments", "De momenten van deze groep worden gewist bij het opslaan. Doorgaan?")))
            {
                _syncing = true;
                try { rbRestricted.IsChecked = true; }
                finally { _syncing = false; }
                return;
            }
            lItem.Restricted = lRestricted;
            // A restricted group with no moments gets an empty rule for all days (day 0), for the
            // filtered club or 0, so there is a row to fill in.
            if (lRestricted && lItem.Rules.Count == 0)
                lItem.Rules.Add(new AuthorisationRuleItem(Math.Max(ClubFilter, 0), 0, string.Empty, string.Empty));
            MarkDirty();
            ShowAccess();
        }

        private void AddRule_Click(object sender, RoutedEventArgs e)
        {
            AuthorisationGroupItem lItem = Current;
            if (lItem == null)
                return;
            // The new rule belongs to the filtered club, so it stays visible in the filtered list.
            var lRule = new AuthorisationRuleItem(Math.Max(ClubFilter, 0), 0, string.Empty, string.Empty);
            lItem.Rules.Add(lRule);
            // Adding a rule raises no rule property change, so RulesChanged must be set here for
            // Save to insert it.
            lItem.RulesChanged = true;
            lItem.RefreshAccess();
            MarkDirty();
            _ruleView?.Refresh();
            DrawWeek();
            // De cursor in de eerste uur-box van de nieuwe regel.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Runs at Input priority, after the list has generated the new row's container, so
                // the rule's first text box can take the focus.
                if (lstRules.ItemContainerGenerator.ContainerFromItem(lRule) is FrameworkElement lContainer)
                    FindChildren<TextBox>(lContainer).FirstOrDefault()?.Focus();
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        private void RemoveRule_Click(object sender, RoutedEventArgs e)
        {
            AuthorisationGroupItem lItem = Current;
            // The rule comes from the DataContext of the clicked button in its row.
            if (lItem == null || !(sender is FrameworkElement lButton && lButton.DataContext is AuthorisationRuleItem lRule))
                return;
            lItem.Rules.Remove(lRule);
            // Only rules that have a stored row need deleting in Save; unsaved rules are simply
            // dropped.
            if (lRule.Stored != null)
                lItem.RemovedRules.Add(lRule.Stored);
            lItem.RulesChanged = true;
            lItem.RefreshAccess();
            MarkDirty();
            UpdateRuleError();
            DrawWeek();
        }

        /// <summary>Zet een ingetypt uur in de vaste notatie.</summary>
        private void Time_LostFocus(object sender, RoutedEventArgs e)
        {
            // Empty text is left as is. Text that cannot be parsed is also left as typed, and
            // Validate rejects it later through Bad.
            if (!(sender is TextBox lBox) || string.IsNullOrWhiteSpace(lBox.Text))
                return;
            TimeSpan? lValue = AuthorisationRuleItem.Parse(lBox.Text);
            if (lValue != null)
                lBox.Text = AuthorisationRuleItem.Format(lValue);
        }

        /// <summary>
        /// Walks the visual tree depth first in pre-order and yields matches lazily, so
        /// FirstOrDefault stops at the first text box.
        /// </summary>
        private static IEnumerable<T> FindChildren<T>(DependencyObject aRoot) where T : DependencyObject
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(aRoot); i++)
            {
                DependencyObject lChild = System.Windows.Media.VisualTreeHelper.GetChild(aRoot, i);
                if (lChild is T lMatch)
                    yield return lMatch;
                foreach (T lNested in FindChildren<T>(lChild))
                    yield return lNested;
            }
        }

        private void WeekGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The bars scale with the width, so only width changes larger than half a pixel redraw
            // the chart.
            if (Math.Abs(e.NewSize.Width - e.PreviousSize.Width) > .5)
                DrawWeek();
        }

        /// <summary>De grafiek "wanneer is iemand toegelaten per dag".</summary>
        private void DrawWeek()
        {
            // Rebuilds the whole chart: seven day rows of 24 pixels, then an hour axis. Column 0
            // (36 pixels) holds the day names and column 1 holds the bars.
            weekGrid.Children.Clear();
            weekGrid.RowDefinitions.Clear();
            weekGrid.ColumnDefinitions.Clear();
            AuthorisationGroupItem lItem = Current;
            if (lItem == null)
                return;

            weekGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36) });
            weekGrid.ColumnDefinitions.Add(new ColumnDefinition());
            // Width for the bars, floored at 0 before the first layout pass.
            double lWidth = Math.Max(weekGrid.ActualWidth - 36, 0);

            var lRules = lItem.Rules.Where(r => ClubFilter <= 0 || r.OwnerId == ClubFilter).ToList();
            string[] lDays = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
            for (int lRow = 0; lRow < 7; lRow++)
            {
                weekGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(24) });
                var lName = new TextBlock
                {
                    Text = lDays[(lRow + 1) % 7].TrimEnd('.').ToLower(System.Globalization.CultureInfo.CurrentCulture),
                    FontSize = 12,
                    VerticalAlignment = VerticalAlignment.Center
                };
                lName.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
                Grid.SetRow(lName, lRow);
                weekGrid.Children.Add(lName);

                var lCanvas = new Canvas { Height = 12, VerticalAlignment = VerticalAlignment.Center, ClipToBounds = true };
                var lBar = new System.Windows.Shapes.Rectangle { Width = lWidth, Height = 12, RadiusX = 3, RadiusY = 3 };
                lBar.SetResourceReference(System.Windows.Shapes.Shape.FillProperty, "CardGridHeader");
                lCanvas.Children.Add(lBar);
                // A rule is drawn on a row when Days() contains that row's index and the rule has
                // no error.
                foreach (AuthorisationRuleItem lRule in lRules.Where(r => r.Days().Contains(lRow) && !r.HasError))
                {
                    // Hours are clamped to 0–24, and empty or reversed ranges draw nothing. With a
                    // bar width of 480, 8 to 17 gives left 480·8/24 = 160 and width 480·9/24 =
                    // 180.
                    double lFrom = Math.Max(0, Math.Min(24, lRule.FromHours));
                    double lTo = Math.Max(0, Math.Min(24, lRule.ToHours));
                    if (lTo <= lFrom)
                        continue;
                    var lSegment = new System.Windows.Shapes.Rectangle
                    {
                        Width = lWidth * (lTo - lFrom) / 24,
                        Height = 12,
                        RadiusX = 3,
                        RadiusY = 3,
                        ToolTip = lRule.Start + " – " + lRule.End
                    };
                    lSegment.SetResourceReference(System.Windows.Shapes.Shape.FillProperty, "CardPrimary");
                    Canvas.SetLeft(lSegment, lWidth * lFrom / 24);
                    lCanvas.Children.Add(lSegment);
                }
                Grid.SetRow(lCanvas, lRow);
                Grid.SetColumn(lCanvas, 1);
                weekGrid.Children.Add(lCanvas);
            }

            weekGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            var lAxis = new Grid();
            // The labels at 6, 12 and 18 are moved 6 pixels left of their hour, 0 stays at the
            // left edge, and 24 is right-aligned.
            foreach (int lHour in new[] { 0, 6, 12, 18, 24 })
            {
                var lLabel = new TextBlock
                {
                    Text = lHour.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    FontSize = 11,
                    HorizontalAlignment = lHour == 24 ? HorizontalAlignment.Right : HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Bottom
                };
                lLabel.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
                if (lHour > 0 && lHour < 24)
                    lLabel.Margin = new Thickness(lWidth * lHour / 24 - 6, 0, 0, 0);
                lAxis.Children.Add(lLabel);
            }
            Grid.SetRow(lAxis, 7);
            Grid.SetColumn(lAxis, 1);
            weekGrid.Children.Add(lAxis);
        }

        // ------------------------------------------------------------ opslaan of annuleren

        private void Cancel_Click(object sender, RoutedEventArgs e) => Close();

        private void Save_Click(object sender, RoutedEventArgs e) => Save();

        /// <summary>
        /// Stops at the first failing group: selects it, opens the tab with the problem, and warns.
        /// Moments are checked only for restricted groups, and an empty hour counts as valid here.
        /// </summary>
        private bool Validate()
        {
            foreach (AuthorisationGroupItem lItem in _items)
            {
                if (string.IsNullOrWhiteSpace(lItem.Name))
                {
                    Show(lItem, false);
                    MessageDialog.Warn(this, T.Or("msgGroupNameRequired", "Geef de groep een naam."));
                    txtName.Focus();
                    return false;
                }
                if (lItem.Restricted && lItem.Rules.Any(r => r.HasError || Bad(r.Start) || Bad(r.End)))
                {
                    Show(lItem, true);
                    MessageDialog.Warn(this, T.Or("msgCheckMoments", "Controleer de momenten: een uur is ongeldig of Tot ligt niet na Van."));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True only for text that is not blank and cannot be parsed.
        /// </summary>
        private static bool Bad(string s) => !string.IsNullOrWhiteSpace(s) && AuthorisationRuleItem.Parse(s) == null;

        /// <summary>
        /// The search is cleared first; otherwise the filter could hide the group being selected.
        /// </summary>
        private void Show(AuthorisationGroupItem aItem, bool aAccess)
        {
            txtGroupSearch.Text = string.Empty;
            lstGroups.SelectedItem = aItem;
            lstGroups.ScrollIntoView(aItem);
            (aAccess ? tabAccess : tabRights).IsChecked = true;
        }

        /// <summary>
        /// Schrijft alles weg; lukt het niet, dan blijft het scherm open met de fout.
        /// </summary>
        private void Save()
        {
            // A TextBox binding writes back on LostFocus by default, so the focused box is pushed
            // by hand; otherwise the last typed value would not be saved.
            if (Keyboard.FocusedElement is TextBox lFocused)
                lFocused.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            if (!Validate())
                return;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Stored rules are deleted through their rows in this table and are written with
                // one Update afterwards.
                DataTable lClubTable = _accesses.GetData(false);
                bool lRulesTouched = false;

                void DeleteStored(AccessGroupClubAccess aRule)
                {
                    // Matches on accessclub_id against the rule's Id and skips rows already
                    // deleted, so a rule listed twice is deleted once. If no row is found, nothing
                    // happens.
                    DataRow lRow = lClubTable.Rows.Cast<DataRow>()
                        .FirstOrDefault(r => r.RowState != DataRowState.Deleted && Convert.ToInt32(r["accessclub_id"], System.Globalization.CultureInfo.InvariantCulture) == aRule.Id);
                    if (lRow == null)
                        return;
                    lRow.Delete();
                    lRulesTouched = true;
                }

                // Verwijderde groepen: hun regels.
                foreach (AccessGroupClubAccess lRule in _rulesOfRemovedGroups)
                    DeleteStored(lRule);

                // For each group with changed rules: its removed rules are deleted, and its stored
                // rules are rewritten when it is restricted or deleted when it has "always"
                // access.
                foreach (AuthorisationGroupItem lItem in _items.Where(x => x.RulesChanged))
                {
                    foreach (AccessGroupClubAccess lRule in lItem.RemovedRules)
                        DeleteStored(lRule);
                    foreach (AuthorisationRuleItem lRule in lItem.Rules.Where(x => x.Stored != null))
                    {
                        if (lItem.Restricted)
                            lRule.WriteTo(lRule.Stored, lItem.Id);
                        else
                            DeleteStored(lRule.Stored);
                    }
                    // Set for every changed group, even one with nothing left to write.
                    lRulesTouched = true;
                }
                if (lRulesTouched)
                    _accesses.Update();

                // Rights are written into every group's row, changed or not, and then all groups
                // are stored with one Update.
                foreach (AuthorisationGroupItem lItem in _items)
                    lItem.WriteRights();

                _groups.Update();

                // New rules are added only after the groups update and are written with each
                // group's Id at that point. Groups set to "always" get no new rules.
                bool lNewRules = false;
                foreach (AuthorisationGroupItem lItem in _items.Where(x => x.RulesChanged && x.Restricted))
                    foreach (AuthorisationRuleItem lRule in lItem.Rules.Where(x => x.Stored == null))
                    {
                        lRule.WriteTo(_accesses.AddNew(), lItem.Id);
                        lNewRules = true;
                    }
                if (lNewRules)
                    _accesses.Update();

                // De groepen van de ingelogde gebruiker opnieuw laten inlezen.
                _user.AccessGroups = null;
                // The user's own groups are reset and reloaded, since the saved rights may apply
                // to the logged-in user. Subscription accesses are refreshed only when moments
                // changed, and a failure there is only logged.
                _user.RefreshMyTorveNo("EMPLOYEE");
                if (lRulesTouched || lNewRules)
                {
                    try { _user.SubscriptionAccesses.Refresh(); }
                    catch (Exception lEx) { DebugLog.Warn("autorisatiegroepen: verversen: " + lEx.Message, "Employee"); }
                }
            }
            catch (Exception lEx)
            {
                // On failure the window stays open, Saved stays false, and the dirty state is kept
                // so the user can try again.
                Mouse.OverrideCursor = null;
                DebugLog.Warn("autorisatiegroepen: opslaan: " + lEx, "Employee");
                MessageDialog.Warn(this, lEx.Message);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // Reached only after a successful save: the record is marked clean before CloseSaved,
            // so the window does not ask to save again on close.
            Saved = true;
            RecordState = ConfigRecordState.None;
            CloseSaved();
        }
    }
}
