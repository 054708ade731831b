/*
 * Routes the selected sidebar key to the screen shown in screenHost, creating many screens on
 * first use and wiring their events back to the shell view model; a key that no case handles shows
 * the placeholder. It also mirrors the bar's groups into the sidebar and lets the user reorder
 * them by dragging sidebar items while bar edit mode is on. The drag state lives in the _nav
 * fields: press arms it, move draws a ghost and an insertion line, and release or EndNavDrag
 * clears it. The rest drives the top menu popup: placement, current-item marks, report search with
 * per-group limits, recent reports, keyboard keys, and closing popups on outside clicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TorveNo
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Checks the key cases in a fixed order and stops at the first that matches. A null view
        /// model or an empty selection yields an empty key, which matches no case and ends at the
        /// placeholder.
        /// </summary>
        private void UpdateScreen()
        {
            string lKey = _vm?.SelectedItem?.Key ?? string.Empty;
            // Leave is called only when home is the hosted content right now, so switching between
            // two other screens never calls it.
            if (lKey != "HOME"
                && _home != null && screenHost.Content == _home)
            {
                _home.Vm.Leave();
            }

            if (lKey == "HOME")
            {
                screenHost.Content = Home;
                placeholder.Visibility = Visibility.Collapsed;
                // The refresh task is started but not awaited, so the home screen is shown before
                // its data has been reloaded.
                _home.Vm.RefreshAsync();
                return;
            }

            // Every key starting with MAIL shares one MailView, built once from the mail model.
            // ShowFolder receives the full key, prefix included.
            if (lKey.StartsWith("MAIL") && _vm.Mail != null)
            {
                if (_mailView == null)
                {
                    _mailView = new MailView(_vm.Mail, _connectedUser);
                    _mailView.NoticeRequested += (text) => { _vm.Notice = text; };
                }
                screenHost.Content = _mailView;
                placeholder.Visibility = Visibility.Collapsed;
                _mailView.ShowFolder(lKey);
                return;
            }

            // ShowSalesOrderScreen returns true when it has shown a screen for this key, and the
            // method then stops.
            if (ShowSalesOrderScreen(lKey)) return;

            if (lKey == "DASHBOARDSALES")
            {
                if (_salesDashboard == null)
                {
                    _salesDashboard = new SalesDashboardView(_connectedUser, (Application.Current as App)?.ClientSettings);
                    _salesDashboard.NotAvailable += notice => _vm.Notice = notice + ": " + T.Get("msgNotAvailableYet");
                    _salesDashboard.OpenLead += OpenLead;
                    _salesDashboard.OpenLeadWindow += OpenLeadWindow;
                    // Selects the SEARCHSALES sidebar item through the normal command. The status
                    // filter is then applied at ApplicationIdle, so the selection has been handled
                    // before ShowStatus runs. If no module holds that item, nothing happens.
                    _salesDashboard.OpenSearch += (status, emp) =>
                    {
                        SidebarItemVm lSearchItem = _vm.Modules
                            .SelectMany(m => m.Groups)
                            .SelectMany(g => g.Items)
                            .FirstOrDefault(i => i.Key == "SEARCHSALES");
                        if (lSearchItem == null) return;
                        _vm.SelectItemCommand.Execute(lSearchItem);
                        Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            _salesSearch?.ShowStatus(status, emp);
                        }));
                    };
                    // The module is taken once from the selection at creation time, so from then
                    // on the dashboard's busy state always drives that same module's loading
                    // indicator.
                    SidebarModuleVm lModule = _vm.SelectedItem?.Module;
                    if (lModule != null && _salesDashboard.DataContext is SalesDashboardViewModel lBoard)
                    {
                        lBoard.PropertyChanged += (s, e) =>
                        {
                            if (e.PropertyName != nameof(SalesDashboardViewModel.IsBusy)) return;
                            if (lBoard.IsBusy) lModule.BeginLoading(); else lModule.EndLoading();
                        };
                    }
                }
                screenHost.Content = _salesDashboard;
                placeholder.Visibility = Visibility.Collapsed;
                _salesDashboard.RefreshAsync();
                return;
            }

            if (lKey == "LEADSDASHBOARD")
            {
                if (_leadsDashboard == null) _leadsDashboard = new LeadsDashboardView(_connectedUser);
                screenHost.Content = _leadsDashboard;
                placeholder.Visibility = Visibility.Collapsed;
                return;
            }

            if (lKey == "SALEOVERVIEW")
            {
                if (_salesTimeline == null) _salesTimeline = new SalesTimelineView(_connectedUser);
                screenHost.Content = _salesTimeline;
                placeholder.Visibility = Visibility.Collapsed;
                return;
            }

            // The calendar id follows the prefix, e.g. "NodeCalendar_12" calls ShowCalendar(12). A
            // suffix that does not parse as an int still shows the planner, but ShowCalendar is
            // not called.
            if (lKey.StartsWith("NodeCalendar_"))
            {
                if (_planner == null)
                {
                    _planner = new PlannerCalendarView(_connectedUser);
                    if (_planner.DataContext is PlannerCalendarViewModel lPlanner)
                    {
                        lPlanner.PropertyChanged += (s, e) =>
                        {
                            if (e.PropertyName != nameof(PlannerCalendarViewModel.IsBusy)) return;
                            // Unlike the dashboard, the PagePlanner module is looked up again on
                            // each busy change instead of being captured once.
                            var lModule = _vm?.Modules.FirstOrDefault(m => m.Key == "PagePlanner");
                            if (lModule == null) return;
                            if (lPlanner.IsBusy) lModule.BeginLoading(); else lModule.EndLoading();
                        };
                    }
                }
                screenHost.Content = _planner;
                placeholder.Visibility = Visibility.Collapsed;

                int lCalendarId;
                if (int.TryParse(lKey.Substring("NodeCalendar_".Length), out lCalendarId))
                {
                    _planner.ShowCalendar(lCalendarId);
                }
                return;
            }

            // Both keys share one roster view, and Show runs on every visit.
            if ((lKey == "CALEMP") || (lKey == "OVERVIEWCALEMP"))
            {
                if (_roster == null) _roster = new EmployeeRosterView(_connectedUser);
                screenHost.Content = _roster;
                placeholder.Visibility = Visibility.Collapsed;
                _roster.Show();
                return;
            }

            if (lKey == "CALENDARSALES")
            {
                if (_salesCalendar == null)
                {
                    _salesCalendar = new SalesCalendarView(_connectedUser);
                    HookSalesCalendarLabel(_salesCalendar);
                }
                screenHost.Content = _salesCalendar;
                placeholder.Visibility = Visibility.Collapsed;
                _salesCalendar.ShowCalendar();
                return;
            }

            if (lKey == "MAINTAINSALES")
            {
                screenHost.Content = Leads;
                placeholder.Visibility = Visibility.Collapsed;
                // A blank sale tab is added only when the canvas has no tabs and _openingLead is
                // not set, so coming back to this screen does not pile up empty tabs.
                if (!_openingLead && !_leads.HasTabs) _leads.AddSale(0, null);
                return;
            }

            if (lKey.StartsWith("BARGROUP_"))
            {
                // While _barOpening is set, the method returns before touching the host, so the
                // current content stays in place.
                if (_barOpening) return;
                screenHost.Content = Bar;
                placeholder.Visibility = Visibility.Collapsed;
                int lGroupId;
                // For example, "BARGROUP_0", the fallback item built by SyncBarSidebar, calls
                // ShowGroup(0). Access rights are refreshed whether or not the id parsed.
                if (int.TryParse(lKey.Substring("BARGROUP_".Length), out lGroupId))
                {
                    _bar.ShowGroup(lGroupId);
                }
                _bar.Vm.RefreshAccess();
                return;
            }

            if (lKey == "MAINTAININVOICE")
            {
                screenHost.Content = Invoices;
                placeholder.Visibility = Visibility.Collapsed;
                return;
            }

            if (lKey == "MAINTAINMEMBER")
            {
                screenHost.Content = Members;
                placeholder.Visibility = Visibility.Collapsed;
                return;
            }

            if (lKey == "MAINTAINEMP")
            {
                screenHost.Content = Employees;
                placeholder.Visibility = Visibility.Collapsed;
                return;
            }

            // SearchScreenFor is asked before the three search keys below, so those branches run
            // only for keys it returns null for.
            UserControl lSearch = SearchScreenFor(lKey);
            if (lSearch != null)
            {
                screenHost.Content = lSearch;
                placeholder.Visibility = Visibility.Collapsed;
                return;
            }

            if (lKey == "SEARCHINVOICELINE")
            {
                if (_invoiceLineSearch == null)
                {
                    _invoiceLineSearch = new InvoiceLineSearchView(_connectedUser);
                    _invoiceLineSearch.OpenInvoice += OpenInvoice;
                    _invoiceLineSearch.OpenInvoiceWindow += OpenInvoiceWindow;
                }
                screenHost.Content = _invoiceLineSearch;
                placeholder.Visibility = Visibility.Collapsed;
                return;
            }

            if (lKey == "SEARCHINVOICE")
            {
                if (_invoiceSearch == null)
                {
                    _invoiceSearch = new InvoiceSearchView(_connectedUser, (Application.Current as App)?.ClientSettings);
                    _invoiceSearch.NotAvailable += notice => _vm.Notice = notice + ": " + T.Get("msgNotAvailableYet");
                    _invoiceSearch.OpenInvoice += OpenInvoice;
                    _invoiceSearch.OpenInvoiceWindow += OpenInvoiceWindow;
                }
                screenHost.Content = _invoiceSearch;
                placeholder.Visibility = Visibility.Collapsed;
                return;
            }

            if (lKey == "SEARCHSALES")
            {
                if (_salesSearch == null)
                {
                    _salesSearch = new SalesSearchView(_connectedUser, (Application.Current as App)?.ClientSettings);
                    _salesSearch.NotAvailable += notice => _vm.Notice = notice + ": " + T.Get("msgNotAvailableYet");
                    _salesSearch.OpenLead += OpenLead;
                    _salesSearch.OpenLeadWindow += OpenLeadWindow;
                }
                screenHost.Content = _salesSearch;
                placeholder.Visibility = Visibility.Collapsed;
                return;
            }

            // No case matched, so the host is emptied and the placeholder shows.
            screenHost.Content = null;
            placeholder.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Builds the canvas and hooks its notices and count changes on first access. Every later
        /// access returns that same instance.
        /// </summary>
        private LeadsCanvasView Leads
        {
            get
            {
                if (_leads == null)
                {
                    _leads = new LeadsCanvasView(_connectedUser, (Application.Current as App)?.ClientSettings);
                    _leads.NotAvailable += notice => _vm.Notice = notice + ": " + T.Get("msgNotAvailableYet");
                    _leads.CountChanged += () => _vm.RefreshBadges();
                }
                return _leads;
            }
        }

        /// <summary>
        /// Builds the bar on first access. Its handlers are hooked before Initialise runs, and _bar
        /// is already assigned by then, so a GroupsChanged raised during initialisation already
        /// reaches SyncBarSidebar.
        /// </summary>
        private BarView Bar
        {
            get
            {
                if (_bar == null)
                {
                    _bar = new BarView(_connectedUser, (Application.Current as App)?.ClientSettings);
                    _bar.Vm.CheckedIn = () => _checkIn?.ReloadAndShowLast();
                    _bar.GroupsChanged += SyncBarSidebar;
                    _bar.Initialise(!_barPreloaded);
                    HookBarBadge(_bar);
                }
                return _bar;
            }
        }

        /// <summary>
        /// Rebuilds the bar pages in the sidebar with one item per bar group. An item takes the
        /// group's colour when its brush is a SolidColorBrush; otherwise the colour is null. Along
        /// with the items it passes the selected group's key and the edit mode.
        /// </summary>
        private void SyncBarSidebar()
        {
            if (_bar == null || _vm == null) return;
            var lVm = _bar.Vm;

            var lItems = new List<SidebarItemVm>();
            foreach (var lGroup in lVm.Groups)
            {
                lItems.Add(SidebarCatalog.BarItem(lGroup.GroupId, lGroup.Name, (lGroup.Color as System.Windows.Media.SolidColorBrush)?.Color));
            }

            // With no groups outside edit mode, one fallback item keyed BARGROUP_0 keeps the bar
            // module reachable. In edit mode an empty list is passed.
            if (lItems.Count == 0 && !lVm.EditMode)
            {
                // The result of TryGlyph is ignored, so the out values are used whether or not a
                // glyph was found.
                SidebarIcons.TryGlyph("cashier_new", out var lKind, out var lGlyphColor);
                lItems.Add(new SidebarItemVm
                {
                    Key = "BARGROUP_0",
                    Text = T.Get("lblBarModule"),
                    Tooltip = T.Get("lblBarModule"),
                    Glyph = lKind,
                    GlyphColor = lGlyphColor
                });
            }

            _vm.SetBarPages(lItems, lVm.SelectedGroup?.Key, lVm.EditMode);
        }

        /// <summary>
        /// Like the rename and colour handlers below, acts only on BARGROUP_ keys while the bar
        /// exists, and ignores a suffix that is not numeric.
        /// </summary>
        private void OnSidebarItemRemove(SidebarItemVm aItem)
        {
            string lKey = aItem?.Key;
            if (_bar == null || lKey == null || !lKey.StartsWith("BARGROUP_")) return;
            if (int.TryParse(lKey.Substring("BARGROUP_".Length), out int lGroup)) _bar.Vm.RemoveGroup(lGroup);
        }

        private void OnSidebarItemRename(SidebarItemVm aItem)
        {
            string lKey = aItem?.Key;
            if (_bar == null || lKey == null || !lKey.StartsWith("BARGROUP_")) return;
            if (int.TryParse(lKey.Substring("BARGROUP_".Length), out int lGroup)) _bar.RenameGroup(lGroup);
        }

        private void OnSidebarItemColor(SidebarItemVm aItem)
        {
            string lKey = aItem?.Key;
            if (_bar == null || lKey == null || !lKey.StartsWith("BARGROUP_")) return;
            if (int.TryParse(lKey.Substring("BARGROUP_".Length), out int lGroup)) _bar.ColorGroup(lGroup);
        }

        private void OnSidebarGroupAdd(SidebarGroupVm aGroup) => _bar?.ShowAddGroupMenu();

        /// <summary>
        /// Clears any earlier drag first, then arms a new one only for a removable item while bar
        /// edit mode is on. It walks up the visual tree to the nearest ItemsControl, whose item
        /// indexes are used on move and on release. The start point is kept in navHost coordinates
        /// for the drag threshold. The grab point is kept relative to the item, so the ghost keeps
        /// its offset under the pointer.
        /// </summary>
        private void NavItem_PreviewDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _navDrag = null;
            if ((sender as FrameworkElement)?.DataContext is not SidebarItemVm lItem) return;
            if (!lItem.CanRemove || _bar == null || !_bar.Vm.EditMode) return;
            _navDrag = lItem;
            _navSource = (FrameworkElement)sender;
            _navList = null;
            for (DependencyObject lWalk = _navSource; lWalk != null && _navList == null; lWalk = VisualTreeHelper.GetParent(lWalk))
            {
                _navList = lWalk as ItemsControl;
            }
            _navStart = e.GetPosition(navHost);
            _navGrab = e.GetPosition(_navSource);
            _navDragging = false;
        }

        private void NavItem_PreviewMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Only the pressed item drives the drag, and only while the left button is still down.
            if (_navDrag == null || _navList == null || sender != _navSource || e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
            {
                return;
            }
            Point lPoint = e.GetPosition(navHost);
            Point lOrigin = _navSource.TranslatePoint(new Point(0, 0), navHost);
            if (!_navDragging)
            {
                // Movement under 6 units on both axes still counts as a click, so no ghost appears
                // and release does not reorder anything.
                if (System.Math.Abs(lPoint.X - _navStart.X) < 6 && System.Math.Abs(lPoint.Y - _navStart.Y) < 6) return;
                _navDragging = true;
                // The snapshot is sized in device pixels, e.g. a 200×40 item at 150% scaling gives
                // a 300×60 bitmap. Each side is at least 1 pixel, so an item not yet laid out
                // still gets a valid bitmap.
                double lW = _navSource.ActualWidth, lH = _navSource.ActualHeight;
                var lDpi = VisualTreeHelper.GetDpi(_navSource);
                var lBitmap = new System.Windows.Media.Imaging.RenderTargetBitmap(
                    System.Math.Max(1, (int)System.Math.Ceiling(lW * lDpi.DpiScaleX)),
                    System.Math.Max(1, (int)System.Math.Ceiling(lH * lDpi.DpiScaleY)),
                    lDpi.PixelsPerInchX, lDpi.PixelsPerInchY, System.Windows.Media.PixelFormats.Pbgra32);
                var lVis = new DrawingVisual();
                using (DrawingContext lDc = lVis.RenderOpen()) lDc.DrawRectangle(new VisualBrush(_navSource), null, new Rect(0, 0, lW, lH));
                lBitmap.Render(lVis);
                _navGhost = new Border { Width = lW, Height = lH, Opacity = 0.85, Background = new System.Windows.Media.ImageBrush(lBitmap) };
                _navLine = new System.Windows.Shapes.Rectangle { Height = 2, RadiusX = 1, RadiusY = 1, Width = System.Math.Max(0, lW - 16) };
                _navLine.SetResourceReference(System.Windows.Shapes.Shape.FillProperty, "NavAccent");
                navOverlay.Children.Add(_navLine);
                navOverlay.Children.Add(_navGhost);
                _navSource.Opacity = 0.3;
                // With the mouse captured, move and up events keep coming to the source item even
                // after the pointer leaves it.
                _navSource.CaptureMouse();
            }
            if (_navGhost == null || _navLine == null) return;
            Canvas.SetLeft(_navGhost, lOrigin.X);
            Canvas.SetTop(_navGhost, lPoint.Y - _navGrab.Y);
            double lLineY = 0;
            // The target is the first container whose vertical middle lies below the pointer, and
            // the line goes on that container's top. Example: tops 0, 40 and 80, each 40 high,
            // with the pointer at y=50 give index 1 and a line at 40. When the pointer is below
            // every middle, the target stays Count and the line sits under the last container
            // found. Containers that were not generated are skipped.
            int lTargetI = _navList.Items.Count;
            double lLineYv = 0;
            for (int lI = 0; lI < _navList.Items.Count; lI++)
            {
                if (_navList.ItemContainerGenerator.ContainerFromIndex(lI) is not FrameworkElement lContainer) continue;
                double lTop = lContainer.TranslatePoint(new Point(0, 0), navHost).Y;
                lLineYv = lTop + lContainer.ActualHeight;
                if (lPoint.Y < lTop + lContainer.ActualHeight / 2) { lTargetI = lI; lLineYv = lTop; break; }
            }
            _navInsert = lTargetI; lLineY = lLineYv;
            Canvas.SetLeft(_navLine, lOrigin.X + 8);
            Canvas.SetTop(_navLine, lLineY - 1);
        }

        private void NavItem_PreviewUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_navDrag == null) return;
            bool lDragged = _navDragging;
            // The source index and insert position are read before EndNavDrag, which clears
            // _navList and resets _navInsert to -1.
            int lFrom = _navList?.Items.IndexOf(_navDrag) ?? -1;
            int lInsert = _navInsert;
            EndNavDrag();
            // A press that never crossed the threshold falls through as a normal click. A real
            // drag marks the release handled, so the item is not also activated.
            if (!lDragged) return;
            e.Handled = true;
            if (lFrom < 0 || lInsert < 0) return;
            // Insert positions count the dragged item itself, so a move downward subtracts one.
            // From index 1, insert 3 moves the item to 2, while insert 1 or 2 both leave it at 1,
            // so nothing moves.
            int lTo = lInsert > lFrom ? lInsert - 1 : lInsert;
            if (lTo != lFrom) _bar?.Vm.MoveGroup(lFrom, lTo);
        }

        /// <summary>
        /// Each step checks for null fields, so this also runs when no drag was armed. Resetting
        /// _navInsert to -1 makes release ignore any stale target.
        /// </summary>
        private void EndNavDrag()
        {
            if (_navSource != null)
            {
                _navSource.Opacity = 1;
                if (_navSource.IsMouseCaptured) _navSource.ReleaseMouseCapture();
            }
            navOverlay.Children.Clear();
            _navGhost = null;
            _navLine = null;
            _navDrag = null;
            _navSource = null;
            _navList = null;
            _navDragging = false;
            _navInsert = -1;
        }

        private void HelpSignedOut_Click(object sender, RoutedEventArgs e)
        {
            TopTabVm lTab = _vm?.TopTabs.FirstOrDefault(t => t.Key == "MNUHELP");
            if (lTab == null) return;
            // A second click on the help button closes the menu when it is already open on the
            // help tab.
            if (topMenu.IsOpen && topMenu.DataContext == lTab) { topMenu.IsOpen = false; return; }
            ShowTopMenu(lTab, btnHelpSignedOut);
        }

        /// <summary>
        /// Marks only aTab as active and flags its items whose key equals the selected sidebar key.
        /// Placement depends on the anchor: beside it, below a head button, right-aligned under any
        /// other anchor, or below the side navigation when there is no anchor. Opening the menu
        /// also closes the nav flyout.
        /// </summary>
        private void ShowTopMenu(TopTabVm aTab, UIElement aAnchor = null, bool aBeside = false)
        {
            foreach (var lOther in _vm.TopTabs) lOther.IsActive = lOther == aTab;
            RefreshSupportItem();
            string lCurrent = _vm.SelectedItem?.Key;
            foreach (var lItem in aTab.Groups.SelectMany(g => g.Items).Concat(aTab.Footer))
            {
                lItem.IsCurrent = lCurrent != null && lItem.Key == lCurrent;
            }
            // A reports tab always opens with its recent list rebuilt, every group cut back to its
            // limit, and the search cleared.
            if (aTab.IsReports)
            {
                RefreshRecentReports(aTab);
                foreach (var lGroup in aTab.Groups) lGroup.ShowAll = false;
                aTab.Search = string.Empty;
                ApplyReportFilter(aTab);
            }
            topMenu.DataContext = aTab;
            topMenu.PlacementTarget = aAnchor ?? sideNav;
            navFlyout.IsOpen = false;
            if (aBeside)
            {
                topMenu.Placement = PlacementMode.Right;
                topMenu.CustomPopupPlacementCallback = null;
                topMenu.HorizontalOffset = -4;
                topMenu.VerticalOffset = -12;
            }
            else if (IsHeadButton(aAnchor))
            {
                topMenu.Placement = PlacementMode.Bottom;
                topMenu.CustomPopupPlacementCallback = null;
                topMenu.HorizontalOffset = 0;
                topMenu.VerticalOffset = 4;
            }
            else if (aAnchor != null)
            {
                topMenu.HorizontalOffset = -10;
                topMenu.VerticalOffset = -2;
                topMenu.Placement = PlacementMode.Custom;
                // Lines up the popup's right edge with the anchor's right edge and its top with
                // the anchor's bottom; the offsets set above are then applied.
                topMenu.CustomPopupPlacementCallback = (popup, target, offset) => new[]
                {
                    new CustomPopupPlacement(new Point(target.Width - popup.Width, target.Height), PopupPrimaryAxis.Horizontal)
                };
            }
            else
            {
                topMenu.Placement = PlacementMode.Bottom;
            }
            topMenu.IsOpen = true;

            if (aTab.IsReports)
            {
                // Focus is set at Input priority, so the popup content has been created before the
                // search box is focused.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action(() =>
                {
                    txtReportSearch.Focus();
                    Keyboard.Focus(txtReportSearch);
                }));
            }
        }

        /// <summary>
        /// Closing the menu lets the view model sync the top tabs again.
        /// </summary>
        private void TopMenu_Closed(object sender, EventArgs e) => _vm?.SyncTopTabs();

        private void FocusFirstMenuItem()
        {
            var lItem = FindVisual<Button>(topMenu.Child, b => b.DataContext is TopMenuItemVm && b.IsVisible);
            if (lItem != null) { lItem.Focus(); Keyboard.Focus(lItem); }
        }

        /// <summary>
        /// Searches depth-first, testing each child before going into it, and returns the first
        /// match. A null root, or no match at all, returns null.
        /// </summary>
        private static T FindVisual<T>(DependencyObject aRoot, Func<T, bool> aMatch) where T : DependencyObject
        {
            if (aRoot == null) return null;
            for (int lI = 0; lI < VisualTreeHelper.GetChildrenCount(aRoot); lI++)
            {
                var lChild = VisualTreeHelper.GetChild(aRoot, lI);
                if (lChild is T lHit && aMatch(lHit)) return lHit;
                var lDeeper = FindVisual(lChild, aMatch);
                if (lDeeper != null) return lDeeper;
            }
            return null;
        }

        /// <summary>
        /// Return on a focused button clicks that button. From the search box, Down moves focus to
        /// the first visible item, and Return clicks that item. The search box is not a Button, so
        /// the first case never catches it.
        /// </summary>
        private void TopMenu_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && Keyboard.FocusedElement is Button lFocused)
            {
                lFocused.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, lFocused));
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Down && Keyboard.FocusedElement == txtReportSearch)
            {
                FocusFirstMenuItem();
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Return && Keyboard.FocusedElement == txtReportSearch)
            {
                var lFirst = FindVisual<Button>(topMenu.Child, b => b.DataContext is TopMenuItemVm && b.IsVisible);
                lFirst?.RaiseEvent(new RoutedEventArgs(Button.ClickEvent, lFirst));
                e.Handled = true;
            }
        }

        private void ReportSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (topMenu.DataContext is TopTabVm lTab && lTab.IsReports) ApplyReportFilter(lTab);
        }

        /// <summary>
        /// Opening one group in full runs the filter again, so that group's items are no longer
        /// capped and its "show all" text is removed.
        /// </summary>
        private void TopMenuShowAll_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is not TopMenuGroupVm lGroup ||
                topMenu.DataContext is not TopTabVm lTab) return;
            lGroup.ShowAll = true;
            ApplyReportFilter(lTab);
        }

        /// <summary>
        /// Matches the trimmed term as a case-insensitive substring of each item's text. With no
        /// term, a group with Limit above 0 that is not ShowAll shows only its first Limit items,
        /// plus a "show all" text that carries the total. For example, Limit 5 with 8 items shows 5
        /// and reports 8. Limit 0 means no cap. With a term, every match is shown and there is no
        /// "show all" text. A group with no matches is hidden.
        /// </summary>
        private static void ApplyReportFilter(TopTabVm aTab)
        {
            string lTerm = (aTab.Search ?? string.Empty).Trim();
            foreach (var lGroup in aTab.Groups)
            {

                int lMatches = 0;

                foreach (var lItem in lGroup.Items)
                {
                    bool lMatch = lTerm.Length == 0
                        || (lItem.Text ?? string.Empty).IndexOf(lTerm, StringComparison.CurrentCultureIgnoreCase) >= 0;
                    if (lMatch) lMatches++;
                    lItem.IsVisible = lMatch && (lTerm.Length > 0 || lGroup.Limit == 0 || lGroup.ShowAll || lMatches <= lGroup.Limit);
                }
                lGroup.MoreText = lTerm.Length == 0 && lGroup.Limit > 0 && !lGroup.ShowAll && lMatches > lGroup.Limit
                    ? (T.Or("btnSiteShowAllCount", "Toon alle {0}").Replace("{0}", lMatches.ToString()) + "…") : null;
                lGroup.IsVisible = lMatches > 0;
            }
        }

        private void RefreshRecentReports(TopTabVm aTab)
        {
            // The recent group is the first one with Limit 0. It is refilled in the order of the
            // stored recent ids, using copies of Report-tagged items from the limited groups. An
            // id with no matching item is skipped.
            TopMenuGroupVm lRecent = aTab.Groups.FirstOrDefault(g => g.Limit == 0);
            if (lRecent == null) return;
            List<TopMenuItemVm> lReports = aTab.Groups
                .Where(g => g.Limit > 0)
                .SelectMany(g => g.Items)
                .Where(i => i.Tag is Drabezo.TorveNo.BusinessLayer.Report)
                .ToList();
            lRecent.Items.Clear();
            foreach (int lId in SidebarCatalog.RecentReportIds(_connectedUser))
            {
                TopMenuItemVm lReport = lReports.FirstOrDefault(i => ((Drabezo.TorveNo.BusinessLayer.Report)i.Tag).Id == lId);
                if (lReport != null)
                {
                    lRecent.Items.Add(new TopMenuItemVm { Key = "REPORT", Text = lReport.Text, Tag = lReport.Tag });
                }
            }
        }

        /// <summary>
        /// Closes each open popup when the click starts outside both the popup and its anchor. The
        /// user menu stays open while the start-screen drop-down is open. The search popup is
        /// closed through CloseSearch instead of being hidden directly.
        /// </summary>
        private void Window_PreviewMouseDownCloseTopMenu(object sender, MouseButtonEventArgs e)
        {
            var lSource = e.OriginalSource as DependencyObject;
            if (searchPopup.IsOpen && !IsWithin(lSource, searchHost)) CloseSearch();
            if (userMenu.IsOpen && !cmbStartScreen.IsDropDownOpen && !IsWithin(lSource, userMenu.Child) && !IsWithin(lSource, btnUserCard))
            {
                userMenu.IsOpen = false;
            }
            if (navFlyout.IsOpen && !IsWithin(lSource, navFlyout.Child) && !IsWithin(lSource, navFlyout.PlacementTarget))
            {
                navFlyout.IsOpen = false;
            }
            if (settingsPanel.IsOpen && !IsWithin(lSource, settingsPanel.Child) && !IsWithin(lSource, _settingsAnchor))
            {
                settingsPanel.IsOpen = false;
            }
            if (!topMenu.IsOpen) return;
            if (IsWithin(lSource, topMenu.Child) || IsWithin(lSource, topMenu.PlacementTarget)) return;
            topMenu.IsOpen = false;
        }

        /// <summary>
        /// Walks up from aChild and uses the visual parent for visuals, falling back to the logical
        /// parent where the visual chain ends. Non-visual elements use the logical parent only. A
        /// null aChild returns false.
        /// </summary>
        private static bool IsWithin(DependencyObject aChild, DependencyObject aParent)
        {
            DependencyObject lWalk = aChild;
            while (lWalk != null)
            {
                if (lWalk == aParent) return true;
                lWalk = lWalk is Visual || lWalk is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(lWalk) ?? LogicalTreeHelper.GetParent(lWalk)
                    : LogicalTreeHelper.GetParent(lWalk);
            }
            return false;
        }

        /// <summary>
        /// An item with children only toggles its expansion and leaves the menu open. Any other
        /// item closes the menu, and RunTopMenu runs afterwards at Input priority.
        /// </summary>
        private void TopMenuItem_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is not TopMenuItemVm lItem) return;
            if (lItem.HasChildren)
            {
                lItem.IsExpanded = !lItem.IsExpanded;
                return;
            }
            topMenu.IsOpen = false;
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action(() =>
            {
                RunTopMenu(lItem);
            }));
        }
    }
}
