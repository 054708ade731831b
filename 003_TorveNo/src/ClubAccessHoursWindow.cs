/*
 * Edits either the club opening-hour rules or the access gate rules in one window, chosen by the
 * aGates flag. The constructor loads one DataTable from ClubAccesses or ClubAccessGates and wraps
 * each live row in a ClubAccessHoursRow kept in _rows. The visible list is rebuilt from _rows
 * whenever the club filter changes or a rule is added or removed. Time cells are checked as they
 * lose focus, and every action first commits the focused time box. Saving applies the times,
 * updates the table, clears the user's cached rules and refreshes MyTorveNo, then closes with
 * Saved set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Settings -> Preferences -> Opening Hours. Every opening rule is editable in one screen.
    /// The same screen serves the access gate rules, which belong to a client display
    /// instead of a club and have a validity period.
    /// </summary>
    internal sealed class ClubAccessHoursWindow : ConfigWindow
    {
        private readonly Button _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
        private readonly ConnectedUser _user;
        private readonly ClubAccesses _accesses;
        /// <summary>
        /// Exactly one of _accesses and _gateRules is created, matching _gates. Every branch on
        /// _gates must use the matching one.
        /// </summary>
        private readonly ClubAccessGates _gateRules;
        /// <summary>
        /// Club preselected in the picker, and the owner written into every new rule.
        /// </summary>
        private readonly int _ownerId;
        private readonly bool _gates;
        private readonly bool _multiClub;
        private readonly ComboBox _club = new ComboBox();
        private readonly StackPanel _list = new StackPanel();
        /// <summary>
        /// The table returned by GetData. Add expects AddNew to append its new row here, and Update
        /// is called on the same business object.
        /// </summary>
        private DataTable _table;
        /// <summary>
        /// One wrapper per non-deleted row. Listing, filtering and Save go through this list rather
        /// than through _table.
        /// </summary>
        private readonly List<ClubAccessHoursRow> _rows = new List<ClubAccessHoursRow>();
        private List<KeyValuePair<int, string>> _clubItems = new List<KeyValuePair<int, string>>();
        private List<KeyValuePair<int, string>> _displayItems = new List<KeyValuePair<int, string>>();
        private List<KeyValuePair<int, string>> _dayItems = new List<KeyValuePair<int, string>>();
        /// <summary>
        /// Set once in Build and shared by the header and every row, so the cell order in BuildRow
        /// must match the column order built there.
        /// </summary>
        private GridLength[] _widths;

        /// <summary>
        /// True when something was saved, so the caller should leave its dropdown closed.
        /// </summary>
        public bool Saved { get; private set; }
        /// <summary>
        /// The order matters. LoadLists fills the combo items before rows are built,
        /// BuildCommandBar sets up _club before LoadData fills it, and Build sets _widths before
        /// LoadData calls ShowRows.
        /// </summary>
        public ClubAccessHoursWindow(Window aOwner, ConnectedUser aUser, int aOwnerId, bool aGates)
        {
            _user = aUser;
            _ownerId = aOwnerId;
            _gates = aGates;
            // If the multi-club check throws, the window falls back to the single-club layout.
            try { _multiClub = aUser.IsMultiClubMode; }
            catch { _multiClub = false; }
            IScreenInfo lInfo;
            if (aGates)
            {
                _gateRules = new ClubAccessGates(aUser);
                _table = _gateRules.GetData(false);
                lInfo = _gateRules;
            }
            else
            {
                _accesses = new ClubAccesses(aUser);
                _table = _accesses.GetData(false);
                lInfo = _accesses;
            }
            string lTitle = aGates ? T.Or("lblaccessgatecontrol", "Toegangscontrole") : T.Or("lblOpeningHours", "Openingsuren");
            try
            {
                // A non-blank title from the business object replaces the translated default, and
                // any failure keeps the default.
                string lScreenTitle = lInfo.ScreenTitle(null);
                if (!string.IsNullOrWhiteSpace(lScreenTitle)) lTitle = lScreenTitle;
            }
            catch { }
            // The gate layout is wider (1140 instead of 820) to fit the dot, location and date
            // columns.
            CouponScreenParts.InitWindow(this, aOwner, lTitle, aGates ? 1140 : 820, aGates ? 540 : 520, "Settings/preferences.ico");
            MinWidth = aGates ? 900 : 640;
            MinHeight = 360;
            ContentScrolls = false;
            LoadLists();
            CommandBar = BuildCommandBar();
            Content = Build(Subtitle(lInfo));
            LoadData();
            _save.IsEnabled = true;
            _save.ToolTip = null;
            // Only for opening hours: closing refreshes the subscription accesses whether or not
            // anything was saved, and a failure is only logged.
            if (!aGates) Closing += delegate (object sender, System.ComponentModel.CancelEventArgs e)
            {
                try { _user.SubscriptionAccesses.Refresh(); }
                catch (Exception lException) { DebugLog.Warn("openingsuren: verversen: " + lException.Message, "Settings"); }
            };
        }
        private UIElement BuildCommandBar()
        {
            _save.Click += delegate (object sender, RoutedEventArgs e) { Save(); };
            Button lCancel = ConfigCode.TextButton(T.Or("btnNeoCancel", "Annuleren"));
            lCancel.Click += delegate (object sender, RoutedEventArgs e) { Close(); };
            Button lAdd = ClubRuleList.AddButton(T.Or("btnAddRule", "Regel"));
            lAdd.Click += delegate (object sender, RoutedEventArgs e) { Add(); };
            List<UIElement> lExtra = new List<UIElement>();
            // The club picker exists only in multi-club mode, and its items are filled later in
            // LoadData.
            if (_multiClub)
            {
                _club.SetResourceReference(StyleProperty, "ConfigCombo");
                _club.Width = 180;
                _club.Margin = new Thickness(0, 0, 6, 0);
                _club.DisplayMemberPath = "Value";
                _club.SelectedValuePath = "Key";
                _club.VerticalAlignment = VerticalAlignment.Center;
                _club.ToolTip = T.Or("lblclub2", "Club");
                lExtra.Add(_club);
            }
            lExtra.Add(lAdd);
            return ClubRuleList.CommandBar(new UIElement[] { _save, lCancel }, lExtra);
        }
        private string Subtitle(IScreenInfo aInfo)
        {
            string lSubtitle = null;
            try { lSubtitle = aInfo == null ? null : aInfo.ScreenSubtitle(null); }
            catch { }
            // Without a usable subtitle from the business object, a fixed text matching the mode
            // is used.
            if (!string.IsNullOrWhiteSpace(lSubtitle)) return lSubtitle;
            return _gates
                ? T.Or("lblAccessGateSubtitle", "Wanneer de deur opengaat, per check-in punt en periode.")
                : T.Or("lblOpeningHoursSubtitle", "Wanneer leden binnen mogen, per club en dag.");
        }
        private UIElement Build(string aSubtitle)
        {
            // Column order is dot, club, location, start date, end date, day, start, end and bin.
            // With gates in multi-club mode the widths are 14, 170, *, 130, 130, 150, 80, 80 and
            // 28.
            List<GridLength> lWidths = new List<GridLength>();
            List<string> lCaptions = new List<string>();
            if (_gates)
            {
                // The active-now dot has its own header less column.
                lWidths.Add(new GridLength(14));
                lCaptions.Add(string.Empty);
            }
            if (_multiClub)
            {
                // Without gates the club column takes the star width. With gates the location
                // column takes it and the club column is fixed at 170.
                lWidths.Add(_gates ? new GridLength(170) : new GridLength(1, GridUnitType.Star));
                lCaptions.Add(T.Or("lblclub", "Club"));
            }
            if (_gates)
            {
                lWidths.Add(new GridLength(1, GridUnitType.Star));
                lCaptions.Add(T.Or("lblLocation", "Locatie"));
                lWidths.Add(new GridLength(130));
                lCaptions.Add(T.Or("lblStartDate", "Startdatum"));
                lWidths.Add(new GridLength(130));
                lCaptions.Add(T.Or("LBLENDDATE", "Einddatum"));
            }
            // Without gate or club columns the day column takes the extra room.
            lWidths.Add(new GridLength(_gates || _multiClub ? 150 : 220));
            lCaptions.Add(T.Or("lbldayofweek", "Dag"));
            lWidths.Add(new GridLength(80));
            lCaptions.Add(T.Or("lblstart", "Start"));
            lWidths.Add(new GridLength(80));
            lCaptions.Add(T.Or("lblend", "Einde"));
            // The last column has no caption and holds the delete button of each row.
            lWidths.Add(new GridLength(28));
            lCaptions.Add(string.Empty);
            _widths = lWidths.ToArray();
            string lHelp = _gates
                ? T.Or("msgAccessGateHelp", "● = deze regel laat nu binnen. Opslaan zet de regels door naar de deurhardware.")
                : T.Or("msgOpeningHoursHelp", "Dag: maandag … zondag, Weekdagen, Weekend of Alle dagen. Een uur zonder minuten mag (7 = 07:00). Opslaan meldt het aan MyTorveNo.");
            return ClubRuleList.Layout(aSubtitle, ClubRuleList.Header(_widths, lCaptions), _list, lHelp);
        }
        /// <summary>
        /// Every call is guarded so a failing reader leaves its list empty.
        /// </summary>
        private void LoadLists()
        {
            if (_multiClub)
            {
                try
                {
                    foreach (DataRow lRow in _user.Clubs.GetData(true).Rows)
                    {
                        // Each club item pairs the owner id, read invariantly, with the club name.
                        _clubItems.Add(new KeyValuePair<int, string>(Convert.ToInt32(lRow["owner"], System.Globalization.CultureInfo.InvariantCulture), Convert.ToString(lRow["name"], System.Globalization.CultureInfo.CurrentCulture)));
                    }
                }
                catch (Exception lException) { DebugLog.Warn("openingsuren: clubs: " + lException.Message, "Settings"); }
            }
            if (_gates)
            {
                // Entry 0 with empty text comes first, so rules without a location, and rules
                // reset in LoadData, show an empty choice.
                _displayItems.Add(new KeyValuePair<int, string>(0, string.Empty));
                try
                {
                    foreach (ClientDisplay lDisplay in _user.ClientDisplays)
                        _displayItems.Add(new KeyValuePair<int, string>(lDisplay.Id, lDisplay.Description));
                }
                catch (Exception lException) { DebugLog.Warn("toegangscontrole: locaties: " + lException.Message, "Settings"); }
            }
            // Outside any try, so a failure here stops the constructor.
            _dayItems = ClubRuleList.DayItems();
        }
        private UIElement BuildRow(ClubAccessHoursRow aRow)
        {
            List<UIElement> lCells = new List<UIElement>();
            // Cells are added in the same order as the columns in Build, and only for the same
            // flags.
            if (_gates) lCells.Add(ClubRuleList.ActiveDot(aRow, "ActiveNow"));
            if (_multiClub) lCells.Add(ClubRuleList.Combo(_clubItems, aRow, "OwnerId"));
            if (_gates)
            {
                lCells.Add(ClubRuleList.Combo(_displayItems, aRow, "DisplayId"));
                lCells.Add(ClubRuleList.Date(aRow, "DateStart"));
                lCells.Add(ClubRuleList.Date(aRow, "DateEnd"));
            }
            lCells.Add(ClubRuleList.Combo(_dayItems, aRow, "DayOfWeek"));
            lCells.Add(TimeBox(aRow, "Start"));
            lCells.Add(TimeBox(aRow, "End"));
            Button lBin = ClubRuleList.BinButton();
            lBin.Click += delegate (object sender, RoutedEventArgs e) { Remove(aRow); };
            lCells.Add(lBin);
            return ClubRuleList.Row(_widths, lCells);
        }
        private TextBox TimeBox(ClubAccessHoursRow aRow, string aPath)
        {
            // Every time box gets the focus-loss check, so a value is validated before focus moves
            // on.
            TextBox lBox = ClubRuleList.Time(aRow, aPath, true);
            lBox.PreviewLostKeyboardFocus += TimeBox_PreviewLostKeyboardFocus;
            return lBox;
        }
        private void TimeBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!(sender is TextBox lBox)) return;
            // An invalid value keeps the focus within this window so the error shows.
            if (CommitTime(lBox)) return;
            if (e.NewFocus is Visual lFocus && IsAncestorOf(lFocus)) e.Handled = true;
        }
        /// <summary>
        /// Validates and writes back one time cell.
        /// </summary>
        private static bool CommitTime(TextBox aBox)
        {
            // An invalid value gets a red border and its binding is not updated, so the row keeps
            // its last valid time.
            if (!TryNormaliseTime(aBox.Text, out string lValue))
            {
                aBox.SetResourceReference(BorderBrushProperty, "ChipRedText");
                return false;
            }
            aBox.ClearValue(BorderBrushProperty);
            // The normalised text, for example "7" becoming "7:00", is written before UpdateSource
            // so the row receives that form.
            if (aBox.Text != lValue) aBox.Text = lValue;
            aBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
            return true;
        }
        private static bool TryNormaliseTime(string aText, out string aValue)
        {
            aValue = aText ?? string.Empty;
            // Empty text is valid, so a time can be cleared.
            if (aValue.Length == 0) return true;
            // A value shorter than four chars or without a colon is a whole hour (7 -> 7:00).
            if (aValue.Length < 4 || !aValue.Contains(":"))
            {
                if (int.TryParse(aValue, out int lHour) && lHour >= 0 && lHour <= 23)
                {
                    aValue = lHour + ":00";
                    return true;
                }
                return false;
            }
            string[] lParts = aValue.Split(':');
            // "07:30" passes and is kept as typed, without reformatting. "7:60" fails on the
            // minutes, and "7:30:00" fails because it has three parts.
            return lParts.Length == 2 && int.TryParse(lParts[0], out int lH) && int.TryParse(lParts[1], out int lM) && lH >= 0 && lH <= 23 && lM >= 0 && lM < 60;
        }
        /// <summary>
        /// The table is kept for every club; the rows are filtered to the selected one.
        /// </summary>
        private void LoadData()
        {
            try
            {
                foreach (DataRow lRow in _table.Rows)
                {
                    // Rows already marked deleted in the table get no wrapper.
                    if (lRow.RowState == DataRowState.Deleted) continue;
                    AddRow(new ClubAccessHoursRow(lRow, _gates, _user));
                }
                if (_gates)
                {
                    List<int> lIds = _displayItems.Select(delegate (KeyValuePair<int, string> d) { return d.Key; }).ToList();
                    // A rule whose check-in point no longer exists stays visible with an empty location.
                    foreach (ClubAccessHoursRow lRow2 in _rows)
                        if (!lIds.Contains(lRow2.DisplayId)) lRow2.DisplayId = 0;
                }
            }
            catch (Exception lException)
            {
                DebugLog.Warn("openingsuren: laden: " + lException, "Settings");
                MessageDialog.Warn(this, lException.Message, null);
            }
            if (_multiClub)
            {
                List<KeyValuePair<int, string>> lOwners = new List<KeyValuePair<int, string>>();
                // Key 0 means no filter, so choosing "Multi-Club" shows the rules of all clubs.
                lOwners.Add(new KeyValuePair<int, string>(0, "Multi-Club"));
                try
                {
                    Employee lEmployee = _user.CurrentEmployee;
                    foreach (Club lClub in _user.Clubs)
                    {
                        if (!lClub.Active) continue;
                        // Only active clubs are offered, limited to those the employee may access.
                        // Without a current employee, every active club is offered.
                        if (lEmployee == null || lEmployee.HasClubAccess(lClub.Id)) lOwners.Add(new KeyValuePair<int, string>(lClub.Id, lClub.Description));
                    }
                }
                catch (Exception lException) { DebugLog.Warn("openingsuren: clubkeuze: " + lException.Message, "Settings"); }
                _club.ItemsSource = lOwners;
                // If _ownerId is not in the list, for example an inactive club, index 0 is chosen
                // and all rules show.
                int lSelect = _ownerId > 0 ? lOwners.FindIndex(delegate (KeyValuePair<int, string> i) { return i.Key == _ownerId; }) : 0;
                _club.SelectedIndex = lSelect >= 0 ? lSelect : 0;
                // Subscribed after the initial selection, so setting SelectedIndex does not run
                // SetFilter. ShowRows below draws the first list.
                _club.SelectionChanged += delegate (object sender, SelectionChangedEventArgs e) { SetFilter(); };
            }
            ShowRows();
        }
        /// <summary>
        /// With gates, any change to a row refreshes its active-now dot.
        /// </summary>
        private void AddRow(ClubAccessHoursRow aRow)
        {
            // Only gate rows get the handler, since only they show the active-now dot.
            if (_gates) aRow.PropertyChanged += delegate (object sender, System.ComponentModel.PropertyChangedEventArgs e)
            {
                // Notifying inside ActiveNow would recurse into itself.
                if (e.PropertyName != "ActiveNow") aRow.NotifyActive();
            };
            _rows.Add(aRow);
        }
        private int FilterOwner()
        {
            // No picker in single-club, and an empty filter shows every row.
            return _multiClub && _club.SelectedValue is int lValue ? lValue : 0;
        }
        private void ShowRows()
        {
            // All row controls are recreated from the wrappers each time, so edits must already be
            // in the wrappers before this runs.
            _list.Children.Clear();
            int lOwner = FilterOwner();
            foreach (ClubAccessHoursRow lRow in _rows)
            {
                if (lOwner <= 0 || lRow.OwnerId == lOwner) _list.Children.Add(BuildRow(lRow));
            }
        }
        private void SetFilter()
        {
            try
            {
                // Commits first because rebuilding discards the focused box, and its uncommitted
                // text would be lost.
                CommitEdits();
                ShowRows();
            }
            catch (Exception lException) { DebugLog.Warn("openingsuren: filter: " + lException.Message, "Settings"); }
        }
        /// <summary>
        /// Writes back the focused time box and takes the focus out of this window's rows.
        /// </summary>
        private void CommitEdits()
        {
            // An invalid value is not written, so the row keeps its previous time, and the box is
            // recreated without it on the next rebuild.
            if (Keyboard.FocusedElement is TextBox lBox && ClubRuleList.IsTime(lBox)) CommitTime(lBox);
            // Focus is cleared only when it lies inside this window, so focus elsewhere is left
            // alone.
            if (Keyboard.FocusedElement is Visual lFocus && IsAncestorOf(lFocus)) Keyboard.ClearFocus();
        }
        private void Add()
        {
            try
            {
                CommitEdits();
                if (_gates) _gateRules.AddNew();
                else _accesses.AddNew();
                // The newest added row.
                DataRow lNew = _table.Rows.Cast<DataRow>().LastOrDefault(delegate (DataRow r) { return r.RowState == DataRowState.Added; });
                if (lNew == null) return;
                // New rules start on day 0 for the window's club; gate rules open the gate.
                lNew["day_of_week"] = 0;
                lNew["owner_id"] = _ownerId;
                if (_gates) lNew["display_id"] = 0;
                if (_gates) lNew["open_gate"] = true;
                AddRow(new ClubAccessHoursRow(lNew, _gates, _user));
                ShowRows();
                // After the rebuild the new rule is the last row shown, so focus goes there.
                ClubRuleList.FocusLast(_list);
            }
            catch (Exception lException)
            {
                DebugLog.Warn("openingsuren: toevoegen: " + lException, "Settings");
                MessageDialog.Warn(this, lException.Message, null);
            }
        }
        private void Remove(ClubAccessHoursRow aRow)
        {
            try
            {
                CommitEdits();
                // DataRow.Delete removes an Added row from the table outright. An existing row is
                // only marked Deleted, so Update can remove it from the store.
                aRow.Row.Delete();
                // Taking the wrapper out of _rows keeps the row off the list and out of ApplyTimes
                // during Save.
                _rows.Remove(aRow);
                ShowRows();
            }
            catch (Exception lException)
            {
                DebugLog.Warn("openingsuren: verwijderen: " + lException, "Settings");
                MessageDialog.Warn(this, lException.Message, null);
            }
        }
        private void Save()
        {
            // Commits first so the focused box's text reaches its row before the times are
            // applied.
            CommitEdits();
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Every remaining wrapper applies its times before the table is written.
                foreach (ClubAccessHoursRow lRow in _rows) lRow.ApplyTimes();
                if (_gates)
                {
                    _gateRules.Update();
                    // After a successful update, the user's cached rule collections are cleared.
                    _user.ClubAccessGates = null;
                }
                else
                {
                    _accesses.Update();
                    _user.Clubs.ClubAccesses = null;
                    _user.ClubAccesses = null;
                }
                // A failing MyTorveNo refresh only logs; the save still counts as done.
                try { _user.RefreshMyTorveNo("CLUB"); }
                catch (Exception lException) { DebugLog.Warn("openingsuren: mycp: " + lException.Message, "Settings"); }
                // Only for gates, and after the MyTorveNo refresh. A failure here reaches the
                // outer catch, so the window stays open.
                if (_gates) ClubHolidaysWindow.PushAccessGates(_user);
            }
            catch (Exception lException)
            {
                // The cursor is reset before the warning dialog, so the dialog does not show the
                // wait cursor. The finally block resets it again.
                Mouse.OverrideCursor = null;
                DebugLog.Warn("openingsuren: opslaan: " + lException, "Settings");
                MessageDialog.Warn(this, lException.Message, null);
                return;
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // Saved is set and the window closes only when nothing threw. After an error the
            // window stays open with its edits.
            Saved = true;
            Close();
        }
    }
}
