/*
 * Drives the main window's navigation shell. Clicks and keys on side-nav rows, footer buttons and
 * home-screen links are routed through InvokeNode, TogglePanel or ToggleSettingsPanel. These open
 * one of the shared popups (navFlyout, topMenu, settingsPanel, userMenu) or hand the work to the
 * view model through Open, Navigate or a command. Because the popups are shared, each path closes
 * the ones that compete with it before opening its own, and several steps are deferred through
 * Dispatcher.BeginInvoke until the popup has closed or layout has run. Row lookups walk the visual
 * tree, so they only see rows that are present and visible, and the lazily built Home view wires
 * its events back into these same handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.Utilities.General;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace TorveNo
{
    public partial class MainWindow : Window
    {
        #region Navigatie

        /// <summary>
        /// Central router for a navigation node. aAnchor is the element that triggered it and is
        /// used to place popups; it may be null, and then fallbacks such as sideNav are used.
        /// </summary>
        private void InvokeNode(NavNodeVm aNode, FrameworkElement aAnchor)
        {
            // Returning early on a null node lets callers pass a FirstOrDefault result straight
            // in.
            if (aNode == null || _vm == null)
            {
                return;
            }

            // In rail mode any node with children is treated as a parent whatever its Kind, so it
            // opens the flyout instead of acting. For example, a Screen node with children lands
            // in the Parent case.
            switch (aNode.HasChildren && _vm.Nav.IsRail ? NavKind.Parent : aNode.Kind)
            {
                case NavKind.Parent:
                    if (_vm.Nav.IsRail)
                    {
                        // Read before closing: clicking the node whose flyout is already showing
                        // acts as a toggle and only closes it.
                        bool lSame = navFlyout.IsOpen && navFlyout.DataContext == aNode;
                        // The flyout is closed before DataContext and PlacementTarget change, so
                        // it reopens with the new node and anchor instead of being updated while
                        // open.
                        navFlyout.IsOpen = false;
                        if (lSame)
                        {
                            return;
                        }
                        navFlyout.DataContext = aNode;
                        navFlyout.PlacementTarget = aAnchor ?? sideNav;
                        navFlyout.IsOpen = true;
                    }
                    else
                    {
                        // Outside rail mode, parents expand or collapse inline in the tree and the
                        // flyout is not used.
                        _vm.Nav.Expand(aNode, !aNode.IsExpanded);
                    }
                    break;
                case NavKind.Screen:
                    // Opening a screen dismisses both flyouts.
                    navFlyout.IsOpen = false;
                    topMenu.IsOpen = false;
                    _vm.Open(aNode.Item);
                    break;
                case NavKind.Command:
                    navFlyout.IsOpen = false;
                    topMenu.IsOpen = false;
                    // The command item is captured into a local so that the deferred lambda does
                    // not read aNode later.
                    TopMenuItemVm lItem = aNode.Command;
                    // Deferred to Input priority, so RunTopMenu runs after this click and the
                    // popup closing have been processed.
                    Dispatcher.BeginInvoke(new Action(() => RunTopMenu(lItem)),
                        System.Windows.Threading.DispatcherPriority.Input);
                    break;
                default:
                    navFlyout.IsOpen = false;
                    // Any other kind is routed by its Action string; an unknown action only closes
                    // the flyout.
                    switch (aNode.Action)
                    {
                        case "HOME":
                            _vm.Navigate("HOME");
                            break;
                        case "CHECKIN":
                            ShowCheckIn(logSearch: true);
                            break;
                        case "BAR":
                            // Only the non-action bartender module is selected; if there is none,
                            // the click does nothing.
                            SidebarModuleVm bar = _vm.Modules.FirstOrDefault(m => m.Key == "PageBartender" && !m.IsAction);
                            if (bar != null)
                            {
                                _vm.SelectModuleCommand.Execute(bar);
                            }
                            break;
                        case "BARACTION":
                            OnBarAction();
                            break;
                        case "REPORTS":
                            // If no tab has this key, TogglePanel receives null and returns
                            // without effect.
                            TogglePanel(_vm.TopTabs.FirstOrDefault(t => t.Key == "NodeReports"), aAnchor);
                            break;
                        case "SETTINGS":
                            ToggleSettingsPanel(aNode, aAnchor);
                            break;
                        case "HELP":
                            TogglePanel(_vm.TopTabs.FirstOrDefault(t => t.Key == "MNUHELP"), aAnchor);
                            break;
                    }
                    break;
            }
        }

        #endregion

        #region Instellingen-paneel (doorzoekbaar)

        /// <summary>
        /// Opens the searchable settings popup next to the side nav, or closes it if it is already
        /// open. aNode stays highlighted while the panel is open.
        /// </summary>
        private void ToggleSettingsPanel(NavNodeVm aNode, FrameworkElement aAnchor)
        {
            if (settingsPanel.IsOpen)
            {
                settingsPanel.IsOpen = false;
                return;
            }
            topMenu.IsOpen = false;
            navFlyout.IsOpen = false;
            // Anchor fallback order: the given element, then the node's row in the side nav, then
            // the settings button if it is shown, else the side nav itself.
            FrameworkElement lAnchor = aAnchor ?? RowOf(aNode)
                ?? (btnNavSettings.IsVisible ? (FrameworkElement)btnNavSettings : sideNav);
            _settingsNode = aNode;
            // Clearing the text and the filter makes every settings item visible again each time
            // the panel opens.
            txtSettingsSearch.Text = string.Empty;
            _vm.Nav.FilterSettings(string.Empty);
            lblSettingsNone.Visibility = Visibility.Collapsed;
            // Width is the window width minus the nav width and 40, clamped to 420..900. A
            // 1400-wide window with a 240 nav gives 1120, capped to 900; a 600-wide window gives
            // 320, raised to 420.
            settingsCard.Width = Math.Max(420, Math.Min(900, ActualWidth - sideNav.ActualWidth - 40));
            _settingsAnchor = lAnchor;
            // Relative placement on root means the offsets set by PlaceSettingsPanel are in root
            // coordinates.
            settingsPanel.PlacementTarget = root;
            settingsPanel.Placement = PlacementMode.Relative;
            // Placed once before opening, using the estimated height, and again at Loaded priority
            // once the card has a real ActualHeight.
            PlaceSettingsPanel();
            settingsPanel.IsOpen = true;
            Dispatcher.BeginInvoke(new Action(PlaceSettingsPanel),
                System.Windows.Threading.DispatcherPriority.Loaded);
            if (aNode != null)
            {
                // Stays selected while the panel is open; SettingsPanel_Closed clears it.
                aNode.IsSelected = true;
            }
            // Focus is set after the popup is shown, so typing goes straight into the search box.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                txtSettingsSearch.Focus();
                Keyboard.Focus(txtSettingsSearch);
            }), System.Windows.Threading.DispatcherPriority.Input);
        }

        // Paneel naast de zij-nav, met de onderrand ter hoogte van het anker.
        private void PlaceSettingsPanel()
        {
            // Falls back to sideNav when no anchor was recorded.
            FrameworkElement lAnchor = _settingsAnchor ?? sideNav;
            double lBottom;
            try
            {
                // Bottom edge of the anchor in root coordinates. TranslatePoint throws
                // InvalidOperationException when the two elements share no visual tree, and then
                // root's full height is used.
                lBottom = lAnchor.TranslatePoint(new Point(0, lAnchor.ActualHeight), root).Y;
            }
            catch (InvalidOperationException)
            {
                lBottom = root.ActualHeight;
            }
            // The card may use the space above the anchor's bottom minus 46 and 8, but never less
            // than 200. For example, lBottom 600 gives a MaxHeight of 546.
            settingsCard.MaxHeight = Math.Max(200, lBottom - 46 - 8);
            // Before the first layout ActualHeight is 0, so MaxHeight serves as the height
            // estimate.
            double lHeight = settingsCard.ActualHeight > 0 ? settingsCard.ActualHeight : settingsCard.MaxHeight;
            settingsPanel.HorizontalOffset = sideNav.ActualWidth + 8 - 10;
            // The card's bottom lines up with the anchor's bottom while its top stays at 54 or
            // lower, and both offsets are shifted by 10. For example, lBottom 600 and height 300
            // give 600-300=300, minus 10 = 290.
            settingsPanel.VerticalOffset = Math.Max(54, lBottom - lHeight) - 10;
        }

        /// <summary>
        /// Undoes the highlight set by ToggleSettingsPanel, then re-syncs the nav selection to the
        /// currently selected item.
        /// </summary>
        private void SettingsPanel_Closed(object sender, EventArgs e)
        {
            if (_settingsNode != null)
            {
                _settingsNode.IsSelected = false;
            }
            _settingsNode = null;
            _vm?.Nav.Sync(_vm.SelectedItem);
        }

        private void SettingsSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_vm == null)
            {
                return;
            }
            // FilterSettings reports whether anything matched; the no-results label is shown only
            // when nothing did.
            bool lHits = _vm.Nav.FilterSettings(txtSettingsSearch.Text);
            lblSettingsNone.Visibility = lHits ? Visibility.Collapsed : Visibility.Visible;
        }

        private void SettingsItem_Click(object sender, RoutedEventArgs e)
        {
            // Each settings row's DataContext is its node; a click from anything else is ignored.
            NavNodeVm lNode = (sender as FrameworkElement)?.DataContext as NavNodeVm;
            if (lNode == null)
            {
                return;
            }
            // As in InvokeNode's Command case, the panel closes first and the command runs
            // deferred at Input priority.
            settingsPanel.IsOpen = false;
            TopMenuItemVm lItem = lNode.Command;
            Dispatcher.BeginInvoke(new Action(() => RunTopMenu(lItem)),
                System.Windows.Threading.DispatcherPriority.Input);
        }

        /// <summary>
        /// Escape closes the panel from anywhere inside it; Return and Down act only while the
        /// search box has focus.
        /// </summary>
        private void SettingsPanel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                settingsPanel.IsOpen = false;
                e.Handled = true;
            }
            else if (Keyboard.FocusedElement == txtSettingsSearch && (e.Key == Key.Return || e.Key == Key.Down))
            {
                // Return/omlaag: het eerste zichtbare item
                Button lFirst = FindVisual<Button>(settingsPanel.Child, b => b.DataContext is NavNodeVm && b.IsVisible);
                // The predicate skips rows that are not visible, so the first row that survives
                // the current filter is chosen.
                if (lFirst != null)
                {
                    if (e.Key == Key.Return)
                    {
                        // Return raises Click on that row, which runs SettingsItem_Click as if it
                        // had been clicked.
                        lFirst.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, lFirst));
                    }
                    else
                    {
                        // Down moves focus into the list so further keys act on the rows.
                        lFirst.Focus();
                        Keyboard.Focus(lFirst);
                    }
                    // Marked handled only when a row was found, so with no results the key keeps
                    // its normal behaviour.
                    e.Handled = true;
                }
            }
        }

        #endregion

        #region Nav-groepen (in-/uitklappen)

        private void NavGroupHeader_Click(object sender, RoutedEventArgs e)
        {
            // Handled stops the click from bubbling to handlers on enclosing elements.
            e.Handled = true;
            NavNodeVm lNode = (sender as FrameworkElement)?.DataContext as NavNodeVm;
            if (lNode != null)
            {
                _vm?.Nav.ToggleGroup(lNode);
            }
        }

        private void NavGroupBlock_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            NavGroupVm lGroup = (sender as FrameworkElement)?.DataContext as NavGroupVm;
            if (lGroup != null)
            {
                // Group blocks carry a NavGroupVm rather than a node, and toggle through
                // ToggleNavGroup.
                _vm?.Nav.ToggleNavGroup(lGroup);
            }
        }

        private void NavChevron_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            NavNodeVm lNode = (sender as FrameworkElement)?.DataContext as NavNodeVm;
            if (lNode != null && _vm != null)
            {
                // Unlike InvokeNode, the chevron toggles expansion directly, even in rail mode.
                _vm.Nav.Expand(lNode, !lNode.IsExpanded);
            }
        }

        #endregion

        #region Top-menu-flyout (klik-open)

        /// <summary>
        /// Opens the top-menu flyout for a tab, or closes it when that same tab is already showing.
        /// </summary>
        private void TogglePanel(TopTabVm aTab, FrameworkElement aAnchor)
        {
            if (aTab == null)
            {
                return;
            }
            if (topMenu.IsOpen && topMenu.DataContext == aTab)
            {
                topMenu.IsOpen = false;
                return;
            }
            // A tab with no groups and no footer items is never opened.
            if (aTab.Groups.Count == 0 && aTab.Footer.Count == 0)
            {
                return;
            }

            bool lReports = aTab.Key == "NodeReports";
            // Without an explicit anchor, Help and Reports fall back to their header buttons when
            // those are visible.
            if (aAnchor == null && aTab.Key == "MNUHELP" && btnNavHelp.IsVisible)
            {
                aAnchor = btnNavHelp;
            }
            if (aAnchor == null && lReports && btnNavReports.IsVisible)
            {
                aAnchor = btnNavReports;
            }

            // Next fallback is the footer row with the matching action, then the first footer row;
            // if neither has a visible row, sideNav is used.
            Button lHead = RowOf(_vm.Nav.FooterNodes.FirstOrDefault(n => n.Action == (lReports ? "REPORTS" : "HELP")))
                ?? RowOf(_vm.Nav.FooterNodes.FirstOrDefault());
            // The last argument is false only when the anchor is one of the two header buttons.
            ShowTopMenu(aTab, aAnchor ?? lHead ?? sideNav, !IsHeadButton(aAnchor));
        }

        private bool IsHeadButton(UIElement aAnchor)
        {
            return aAnchor != null && (aAnchor == btnNavHelp || aAnchor == btnNavReports);
        }

        private void NavHelp_Click(object sender, RoutedEventArgs e)
        {
            TogglePanel(_vm?.TopTabs.FirstOrDefault(t => t.Key == "MNUHELP"), btnNavHelp);
        }

        private void NavReports_Click(object sender, RoutedEventArgs e)
        {
            TogglePanel(_vm?.TopTabs.FirstOrDefault(t => t.Key == "NodeReports"), btnNavReports);
        }

        private void NavSettings_Click(object sender, RoutedEventArgs e)
        {
            // The panel needs the footer's SETTINGS node to highlight, so nothing opens without
            // it.
            NavNodeVm lNode = _vm?.Nav.FooterNodes.FirstOrDefault(n => n.Action == "SETTINGS");
            if (lNode != null)
            {
                ToggleSettingsPanel(lNode, btnNavSettings);
            }
        }

        #endregion

        #region Navigatiekolom (links) — klik, toetsenbord, verzamelingen

        private void NavNode_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Only a left double-click acts, and not while the view model is locked.
            if (e.ChangedButton != MouseButton.Left || _vm == null || _vm.IsLocked)
            {
                return;
            }
            if ((sender as FrameworkElement)?.DataContext is NavNodeVm lNode && lNode.Item != null)
            {
                // Handled is set only when OpenItemSettings reports that it acted, so otherwise
                // the event continues.
                if (OpenItemSettings(lNode.Item))
                {
                    e.Handled = true;
                }
            }
        }

        private void NavNode_RightUp(object sender, MouseButtonEventArgs e)
        {
            NavNodeVm lNode = (sender as FrameworkElement)?.DataContext as NavNodeVm;
            // Only the PLANNER node and its direct children react to the right button being
            // released.
            if (lNode == null || lNode.Key != "PLANNER" && lNode.Parent?.Key != "PLANNER")
            {
                return;
            }
            int lYear = 0;
            string lKey = lNode.Item?.Key ?? string.Empty;
            if (lKey.StartsWith("NodeCalendar_"))
            {
                // The year is read from keys of the form NodeCalendar_<number>; for example,
                // NodeCalendar_12 gives 12. Any other key, or a suffix that does not parse, leaves
                // 0.
                int.TryParse(lKey.Substring("NodeCalendar_".Length), out lYear);
            }
            if (ShowPlannerCalendarMenu(lYear))
            {
                e.Handled = true;
            }
        }

        private void NavNode_KeyDown(object sender, KeyEventArgs e)
        {
            Button lRow = sender as Button;
            // Rows may carry either a node or a group; anything else, or an unset view model, is
            // ignored.
            if (lRow == null || (!(lRow.DataContext is NavNodeVm) && !(lRow.DataContext is NavGroupVm)) || _vm == null)
            {
                return;
            }
            // Rows tagged "header" take part only in Up/Down movement.
            if ("header".Equals(lRow.Tag) && e.Key != Key.Up && e.Key != Key.Down)
            {
                return;
            }
            NavNodeVm lNode = lRow.DataContext as NavNodeVm;
            switch (e.Key)
            {
                case Key.Up:
                case Key.Down:
                    // Rows are gathered from whichever tree holds the focused row, so movement
                    // stays inside the flyout or inside the side nav.
                    List<Button> lRows = VisibleRows(lRow);
                    int lIndex = lRows.IndexOf(lRow);
                    if (lIndex < 0)
                    {
                        break;
                    }
                    // Clamped, not wrapping: with 5 rows, Down on index 4 stays on 4 and Up on
                    // index 0 stays on 0.
                    int lNext = (e.Key == Key.Down) ? Math.Min(lRows.Count - 1, lIndex + 1) : Math.Max(0, lIndex - 1);
                    lRows[lNext].Focus();
                    lRows[lNext].BringIntoView();
                    e.Handled = true;
                    break;
                case Key.Right:
                    // Right expands inline; in rail mode it opens the flyout through InvokeNode
                    // instead.
                    if (lNode.HasChildren && !_vm.Nav.IsRail)
                    {
                        _vm.Nav.Expand(lNode, true);
                        e.Handled = true;
                    }
                    else if (lNode.HasChildren)
                    {
                        InvokeNode(lNode, lRow);
                        e.Handled = true;
                    }
                    break;
                case Key.Left:
                    // Left collapses an expanded node first. Otherwise it collapses the parent and
                    // moves focus to the parent's row, unless the flyout is open.
                    if (lNode.HasChildren && lNode.IsExpanded)
                    {
                        _vm.Nav.Expand(lNode, false);
                        e.Handled = true;
                    }
                    else if (lNode.Parent != null && !navFlyout.IsOpen)
                    {
                        _vm.Nav.Expand(lNode.Parent, false);
                        RowOf(lNode.Parent)?.Focus();
                        e.Handled = true;
                    }
                    break;
            }
        }

        // Zichtbare knoppen in visuele volgorde — de trees (zijnav of flyout).
        private List<Button> VisibleRows(DependencyObject aFrom)
        {
            List<Button> lRows = new List<Button>();
            // Rows come from the flyout only when it is open and contains the starting element.
            if (navFlyout.IsOpen && navFlyout.Child != null && IsWithin(aFrom, navFlyout.Child))
            {
                CollectRows(navFlyout.Child, lRows);
            }
            else
            {
                // Main list first, then footer, so Down from the last main row reaches the first
                // footer row.
                CollectRows(lstNav, lRows);
                CollectRows(lstNavFooter, lRows);
            }
            return lRows;
        }

        /// <summary>
        /// Depth-first walk that adds, in child order, each visible button bound to a node or
        /// group. It does not descend into a matching button, so buttons nested inside a row are
        /// not collected separately.
        /// </summary>
        private static void CollectRows(DependencyObject aRoot, List<Button> aRows)
        {
            if (aRoot == null)
            {
                return;
            }
            int lCount = VisualTreeHelper.GetChildrenCount(aRoot);
            for (int i = 0; i < lCount; i++)
            {
                DependencyObject lChild = VisualTreeHelper.GetChild(aRoot, i);
                if (lChild is Button lBtn && (lBtn.DataContext is NavNodeVm || lBtn.DataContext is NavGroupVm)
                    && lBtn.IsVisible)
                {
                    aRows.Add(lBtn);
                }
                else
                {
                    CollectRows(lChild, aRows);
                }
            }
        }

        // De knop (rij) van een node in de zij-nav.
        private Button RowOf(NavNodeVm aNode)
        {
            if (aNode == null)
            {
                return null;
            }
            List<Button> lRows = new List<Button>();
            CollectRows(lstNav, lRows);
            CollectRows(lstNavFooter, lRows);
            // Matched by reference on DataContext. Returns null when the node has no visible row
            // in the side nav, for instance under a collapsed parent.
            return lRows.FirstOrDefault(b => b.DataContext == aNode);
        }

        private void CloseShellPopups()
        {
            topMenu.IsOpen = false;
            searchPopup.IsOpen = false;
            navFlyout.IsOpen = false;
            settingsPanel.IsOpen = false;
            // The user menu is left open while cmbStartScreen's dropdown is open.
            if (!cmbStartScreen.IsDropDownOpen)
            {
                userMenu.IsOpen = false;
            }
        }

        private void ToggleRail_Click(object sender, RoutedEventArgs e)
        {
            // InvokeNode opens the flyout only in rail mode, so it is closed before the mode is
            // toggled.
            navFlyout.IsOpen = false;
            _vm?.Nav.ToggleRail();
        }

        private void RailSearch_Click(object sender, RoutedEventArgs e)
        {
            OpenNavSearch();
        }

        private void CrumbHome_Click(object sender, RoutedEventArgs e)
        {
            _vm?.Navigate("HOME");
        }

        private void UserCard_Click(object sender, RoutedEventArgs e)
        {
            // The user menu is only available to a signed-in user; a second click closes it.
            if (_vm == null || !_vm.IsSignedIn)
            {
                return;
            }
            if (userMenu.IsOpen)
            {
                userMenu.IsOpen = false;
                return;
            }
            string lStatus = _footer?.ConnectionText ?? string.Empty;
            // Joins the role and the connection text with " · " and skips blank parts; with an
            // empty status only the role is shown.
            txtUserMenuSub.Text = string.Join(" · ",
                new[] { _vm.EmployeeRole, lStatus }.Where(x => !string.IsNullOrWhiteSpace(x)));
            // _syncingTheme makes Theme_SelectionChanged ignore this programmatic selection, so
            // opening the menu does not re-apply the theme.
            _syncingTheme = true;
            AppTheme lTheme = (Application.Current as App)?.Theme ?? AppTheme.Dark;
            string lTag = lTheme.ToString();
            // Each combo item holds a theme's enum name in its Tag. Dark is assumed when the
            // application is not an App.
            cmbTheme.SelectedItem = cmbTheme.Items.OfType<ComboBoxItem>().FirstOrDefault(i => (string)i.Tag == lTag);
            _syncingTheme = false;
            userMenu.IsOpen = true;
        }

        private void Theme_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignores the sync done by UserCard_Click and any selection that is not a
            // ComboBoxItem.
            if (_syncingTheme || !(cmbTheme.SelectedItem is ComboBoxItem lItem))
            {
                return;
            }
            // The Tag text is parsed back to AppTheme; a tag that does not parse is ignored.
            if (Enum.TryParse((string)lItem.Tag, out AppTheme lTheme))
            {
                (Application.Current as App)?.SetTheme(lTheme);
                UpdateThemeButton();
            }
        }

        private void SwitchEmployee_Click(object sender, RoutedEventArgs e)
        {
            userMenu.IsOpen = false;
            // Runs the view model's lock command after closing the menu.
            _vm?.LockCommand.Execute(null);
        }

        private void SignOut_Click(object sender, RoutedEventArgs e)
        {
            userMenu.IsOpen = false;
            // Same steps as SwitchEmployee_Click: the menu closes, then LockCommand runs.
            _vm?.LockCommand.Execute(null);
        }

        #endregion

        #region Navigatie

        /// <summary>
        /// Built on first access and cached in _home, so every later read returns the same instance
        /// and its handlers are attached only once.
        /// </summary>
        private HomeView Home
        {
            get
            {
                if (_home != null)
                {
                    return _home;
                }
                // Collects planner years from planner item keys with a positive number after
                // NodeCalendar_; other keys are skipped.
                List<int> lPlannerYears = new List<int>();
                SidebarModuleVm lPlanner = _vm.Modules.FirstOrDefault(m => m.Key == "PagePlanner");
                if (lPlanner != null)
                {
                    foreach (SidebarItemVm lItem in lPlanner.Groups.SelectMany(g => g.Items))
                    {
                        if (lItem.Key.StartsWith("NodeCalendar_")
                            && int.TryParse(lItem.Key.Substring("NodeCalendar_".Length), out int lYear)
                            && lYear > 0)
                        {
                            lPlannerYears.Add(lYear);
                        }
                    }
                }
                // HasScreen and GetSelectedPlannerYear are passed as delegates, so the home view
                // model can call them when it needs to.
                _home = new HomeView(new HomeViewModel(_connectedUser, _vm.Nav,
                    _vm.HasScreen,
                    lPlannerYears,
                    GetSelectedPlannerYear));
                _home.LinkRequested += OnHomeLink;
                _home.AttentionRequested += OnHomeAttention;
                _home.NewMemberRequested += OpenNewMember;
                _home.CheckInRequested += () => ShowCheckIn();
                _home.BarRequested += () =>
                {
                    // Picks the first node anywhere in the nav with a BAR or BARACTION action and
                    // routes it through InvokeNode with no anchor, the same way a click would.
                    NavNodeVm lBar = _vm.Nav.AllNodes().FirstOrDefault(n => n.Action == "BAR" || n.Action == "BARACTION");
                    if (lBar != null)
                    {
                        InvokeNode(lBar, null);
                    }
                };
                _home.SearchRequested += OpenNavSearch;
                // Task changes on the home view refresh the view model's tasks.
                _home.TaskToggled += () => _vm.RefreshTasks();
                return _home;
            }
        }

        /// <summary>
        /// Start-scherm → actie. Schermen via Navigate; TAKEN is géén scherm,
        /// maar een venster; planning-knoppen gaan naar de agendaplanner.
        /// </summary>
        private void OnHomeLink(string aKey)
        {
            switch (aKey)
            {
                case "TASKS":
                    // Tasks on the home view are refreshed only while it is the content shown in
                    // screenHost.
                    _vm.TasksCommand.Execute(null);
                    if (screenHost.Content == _home)
                    {
                        _home.Vm.RefreshTasks();
                    }
                    break;
                case "CHECKIN":
                    ShowCheckIn(logSearch: true);
                    break;
                default:
                    // PLANNER, or a calendar key without a screen of its own, opens the first
                    // planner item. Any other key navigates only if a screen exists for it, and
                    // does nothing otherwise.
                    if (aKey == "PLANNER" || (aKey.StartsWith("NodeCalendar_") && !_vm.HasScreen(aKey)))
                    {
                        SidebarModuleVm lPlanner = _vm.Modules.FirstOrDefault(m => m.Key == "PagePlanner");
                        SidebarItemVm lItem = lPlanner?.Groups.SelectMany(g => g.Items).FirstOrDefault();
                        if (lItem != null)
                        {
                            _vm.Open(lItem);
                        }
                    }
                    else if (_vm.HasScreen(aKey))
                    {
                        _vm.Navigate(aKey);
                    }
                    break;
            }
        }

        /// <summary>
        /// Openstaande balans/rij op het start-scherm → dat scherm op de juiste
        /// preset openen: 'openstaande balans' of de openstaande verzamelfacturen.
        /// </summary>
        private void OnHomeAttention(HomeAttentionRow aRow)
        {
            // Rows whose link key has no screen are ignored.
            if (!_vm.HasScreen(aRow.LinkKey))
            {
                return;
            }
            _vm.Navigate(aRow.LinkKey);
            // The preset is applied at ApplicationIdle, after the navigation has been processed;
            // if the screen is not in _screens by then, nothing happens.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!_screens.TryGetValue(aRow.LinkKey, out UserControl lScreen))
                {
                    return;
                }
                // A preset only applies when the cached screen has the matching type.
                switch (aRow.Preset)
                {
                    case AttentionPreset.PaySequences:
                        if (lScreen is SubscriptionSearchView lSubscriptions)
                        {
                            lSubscriptions.ShowPaySequences(aRow.PaySequences);
                        }
                        break;
                    case AttentionPreset.OpenBalances:
                        if (lScreen is MemberSearchView lMembers)
                        {
                            lMembers.ShowOpenBalances();
                        }
                        break;
                }
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Start-scherm bij de opstart/wissel van werknemer: bij een nieuwe
        /// werknemer en start-keuze 'incheck' naar de incheck.
        /// </summary>
        private void OpenStartWindow()
        {
            // 0 stands for nobody signed in.
            int lEmployee = _vm != null && _vm.IsSignedIn ? _connectedUser.CurrentEmployee.Id : 0;
            // Only a switch to a different, non-zero employee counts, so opening again for the
            // same employee does not trigger check-in.
            bool lChanged = lEmployee != 0 && lEmployee != _startWindowEmployee;
            _startWindowEmployee = lEmployee;
            if (lChanged && _vm.Nav.StartChoice.Key == "CHECKIN")
            {
                // Check-in is deferred to ApplicationIdle so it runs after the current work has
                // settled.
                Dispatcher.BeginInvoke(new Action(() => ShowCheckIn()),
                    System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Returns null when no screen is cached under the key, or when the cached one has a
        /// different type.
        /// </summary>
        private SubscriptionSearchView CachedSubscriptionSearch =>
            _screens.TryGetValue("SEARCHSUBS", out UserControl lScreen) ? lScreen as SubscriptionSearchView : null;

        private SubscriptionDashboardView CachedSubscriptionDashboard =>
            _screens.TryGetValue("SUBSDASHBOARD", out UserControl lScreen) ? lScreen as SubscriptionDashboardView : null;

        private void OpenSubscriptionMaintain()
        {
            // Only one maintenance window at a time: a second call brings the existing one to the
            // front.
            if (_subscriptionWindow != null)
            {
                _subscriptionWindow.Activate();
                return;
            }
            SubscriptionMaintainWindow lWindow = new SubscriptionMaintainWindow(this, _connectedUser);
            _subscriptionWindow = lWindow;
            // The Closed handler clears the field, which SubscriptionMaintainCanLeave relies on.
            lWindow.Closed += (_, e) => _subscriptionWindow = null;
            // ShowDialog blocks until the window closes. Only then are the cached subscription
            // screens reloaded, and only if something changed.
            lWindow.ShowDialog();
            if (lWindow.SubscriptionsChanged)
            {
                Quietly(() => CachedSubscriptionSearch?.LoadSubscriptionTypes(), "abonnementstypes");
                Quietly(() => CachedSubscriptionDashboard?.Reload(), "abonnementendashboard");
            }
        }

        private MemberSearchView CachedMemberSearch =>
            _screens.TryGetValue("SEARCHMEMBER", out UserControl lScreen) ? lScreen as MemberSearchView : null;

        private void AfterMemberStatusesSaved()
        {
            // Refreshes the member search filter lists only if that screen is cached.
            Quietly(() => CachedMemberSearch?.RefreshFilterLists(), "statussen");
        }

        private void AfterSubscriptionGroupsSaved()
        {
            // Each refresh is wrapped on its own, so a failure in one does not skip the other.
            Quietly(() => CachedMemberSearch?.RefreshFilterLists(), "groepen");
            Quietly(() => CachedSubscriptionSearch?.RefreshGroups(), "groepen");
        }

        private void AfterSubscriptionOptionsSaved()
        {
        }

        private void AfterSubscriptionActionsSaved()
        {
        }

        /// <summary>
        /// Asks an open maintenance window to close. Returns true when none is open or its Closed
        /// handler cleared the field, and false when the close did not go through.
        /// </summary>
        private bool SubscriptionMaintainCanLeave()
        {
            SubscriptionMaintainWindow lWindow = _subscriptionWindow;
            if (lWindow == null)
            {
                return true;
            }
            try
            {
                lWindow.Close();
                return _subscriptionWindow == null;
            }
            catch (Exception lEx)
            {
                // An exception during closing is logged and still allows leaving.
                DebugLog.Warn("abonnementen: verlaten: " + lEx.Message, "Subscriptions");
                return true;
            }
        }

        private void AfterInvoiceRelationsSaved()
        {
            // Each refresh runs separately through Quietly; targets that are null are skipped by
            // the ?. call.
            Quietly(() => _invoices?.RefreshDossiers(), "dossiers");
            Quietly(() => _invoiceSearch?.RefreshRelations(), "dossiers");
            Quietly(() => _invoiceLineSearch?.RefreshRelations(), "dossiers");
        }

        /// <summary>Verversen is nooit een reden om een actie om te gooien.</summary>
        private static void Quietly(Action aAction, string aWhat)
        {
            try
            {
                aAction();
            }
            catch (Exception lEx)
            {
                // The failure is logged under the Shell category with aWhat and the exception
                // message, and is not rethrown.
                DebugLog.Warn("verversen " + aWhat + ": " + lEx.Message, "Shell");
            }
        }

        private void Account_Click(object sender, RoutedEventArgs e)
        {
            // Clicks on the account element open the account menu.
            ShowAccountMenu();
        }

        #endregion
    }
}
