/*
 * Handles the sidebar's planner calendars and the sales calendar. A double-click on an entry opens
 * its settings window, and ShowPlannerCalendarMenu offers add, copy and undelete for calendar
 * groups. After such a change, ShowPlannerCalendars rebuilds the calendar entries and picks what
 * to select and navigate to. Each action checks the employee's AllowPlannerUpdate or
 * AllowSalesSettings flag itself. The sales-calendar part drops the cached view after a settings
 * change and keeps the sidebar label equal to the view model's Title.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using MahApps.Metro.IconPacks;
using TorveNo.Helpers;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using static TorveNo.Helpers.FingerPrintReader;

namespace TorveNo
{
    public partial class MainWindow
    {
        private void NavItem_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left || _vm == null || _vm.IsLocked) return;
            SidebarItemVm lItem = (sender as FrameworkElement)?.DataContext as SidebarItemVm;
            // The event is marked handled only when a settings window actually opened, so other
            // double-clicks keep their normal handling.
            if (lItem != null && OpenItemSettings(lItem)) e.Handled = true;
        }

        private bool OpenItemSettings(SidebarItemVm aItem)
        {
            string lKey = aItem?.Key ?? string.Empty;
            // Keys look like "NodeCalendar_12", which yields id 12. "NodeCalendar_0" or a
            // non-numeric suffix falls through to the sales check.
            if (lKey.StartsWith("NodeCalendar_") && int.TryParse(lKey.Substring("NodeCalendar_".Length), out int lId) && lId != 0) {
                EditCalendarGroup(lId);
                return true;
            }
            if (lKey == "CALENDARSALES" && (_connectedUser.CurrentEmployee?.AllowSalesSettings ?? false)) {
                EditSalesCalendarSettings();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false without showing anything when the view is locked or the employee may not
        /// update the planner, so the caller can react to that.
        /// </summary>
        private bool ShowPlannerCalendarMenu(int aCalGroupId)
        {
            if (_vm == null || _vm.IsLocked) return false;
            Employee lEmployee = _connectedUser.CurrentEmployee;
            if (lEmployee == null || !lEmployee.AllowPlannerUpdate) return false;
            int lId = aCalGroupId;
            string lWord = T.Get("btncalendar").ToLower();

            ContextMenu lMenu = new ContextMenu() { Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint };

            MenuItem lAdd = new MenuItem() { Header = T.Get("btnAdd") + " " + lWord, Icon = new PackIconLucide() { Kind = PackIconLucideKind.Plus, Width = 14, Height = 14, Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0x16, 0xA3, 0x4A)) } };
            lAdd.Click += (s, a) => AddCalendarGroup();
            lMenu.Items.Add(lAdd);

            // Copy is offered only for a real group; id 0 gets add and undelete only.
            if (lId != 0) {
                int lCopyId = lId;
                MenuItem lCopy = new MenuItem() { Header = T.Get("lblCopy") + " " + lWord, Icon = new PackIconLucide() { Kind = PackIconLucideKind.Copy, Width = 14, Height = 14 } };
                lCopy.Click += (s, a) => CopyCalendarGroup(lCopyId);
                lMenu.Items.Add(lCopy);
            }

            lMenu.Items.Add(new Separator());

            MenuItem lUndelete = new MenuItem() { Header = T.Get("lblundodelete"), Icon = new PackIconLucide() { Kind = PackIconLucideKind.RotateCcw, Width = 14, Height = 14 } };
            lUndelete.Click += (s, a) => UndeleteCalendarGroups();
            lMenu.Items.Add(lUndelete);

            lMenu.IsOpen = true;
            return true;
        }

        private void AddCalendarGroup()
        {
            if (!(_connectedUser.CurrentEmployee?.AllowPlannerUpdate ?? false)) return;
            CalendarGroupWindow lWindow;
            // Id 0 opens the window for a new group. A construction failure is shown to the user
            // and nothing else happens.
            try { lWindow = new CalendarGroupWindow(this, _connectedUser, 0); }
            catch (Exception ex) { DebugLog.Warn("kalender toevoegen: " + ex, "Planner"); MessageDialog.Warn(this, ex.Message, null); return; }
            lWindow.ShowDialog();
            if (!lWindow.Saved) return;
            int lNewId = lWindow.CalGroupId;
            // When the window reports no id, the club's last id is looked up. If that lookup fails
            // too, the id stays 0, and ShowPlannerCalendars then keeps the current or first
            // calendar.
            if (lNewId == 0) {
                try { lNewId = new CalendarGroupFactory(_connectedUser).GetLastId(_connectedUser.CurrentClub.Id); }
                catch (Exception ex) { DebugLog.Warn("kalender: laatste id: " + ex.Message, "Planner"); }
            }
            ShowPlannerCalendars(lNewId);
        }

        private void CopyCalendarGroup(int aCalGroupId)
        {
            Employee lEmployee = _connectedUser.CurrentEmployee;
            if (lEmployee == null || !lEmployee.AllowPlannerUpdate || aCalGroupId == 0) return;
            try {
                CalendarGroup lCalendar = new CalendarGroup(_connectedUser, aCalGroupId);
                if (!MessageDialog.Ask(this, T.Get("msgConfirmCopy", lCalendar.Description, "", ""))) return;
                ReturnModel lResult;
                // The wait cursor is cleared in finally, so it is reset even if Copy throws.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                try { lResult = lCalendar.Copy(lEmployee); }
                finally { System.Windows.Input.Mouse.OverrideCursor = null; }
                if (lResult.ReturnCode != ReturnCodes.OK) { MessageDialog.Warn(this, lResult.Message, null); return; }
                ShowPlannerCalendars(lResult.IdCreated);
                // BalloonInfo is preferred for the toast, with Message used as the fallback; no
                // toast appears when both are empty.
                string lToast = !string.IsNullOrEmpty(lResult.BalloonInfo) ? lResult.BalloonInfo : lResult.Message;
                if (!string.IsNullOrEmpty(lToast)) ShowToast("TorveNo", lCalendar.Description, lToast);
            }
            catch (Exception ex) { DebugLog.Warn("kalender kopiëren: " + ex, "Planner"); MessageDialog.Warn(this, ex.Message, null); }
        }

        private void UndeleteCalendarGroups()
        {
            if (!(_connectedUser.CurrentEmployee?.AllowPlannerUpdate ?? false)) return;
            CalendarUndeleteWindow lWindow;
            try { lWindow = new CalendarUndeleteWindow(this, _connectedUser); }
            catch (Exception ex) { DebugLog.Warn("kalender terugzetten: " + ex, "Planner"); MessageDialog.Warn(this, ex.Message, null); return; }
            lWindow.ShowDialog();
            // After a restore, the list is rebuilt with 0, which keeps the current selection when
            // it still exists.
            if (lWindow.Saved) ShowPlannerCalendars(0);
        }

        private void EditCalendarGroup(int aCalGroupId)
        {
            CalendarGroupWindow lWindow;
            // If the window cannot be built, the calendars are reloaded with 0, so a group missing
            // from the list is replaced by the open or first one.
            try { lWindow = new CalendarGroupWindow(this, _connectedUser, aCalGroupId); }
            catch (Exception ex) {
                DebugLog.Warn("kalender openen: " + ex.Message, "Planner");
                MessageDialog.Warn(this, ex.Message, null);
                ShowPlannerCalendars(0);
                return;
            }
            lWindow.ShowDialog();
            // After a delete, -1 rebuilds the entries without navigating, and the search screen is
            // then opened explicitly.
            if (lWindow.Deleted) {
                ShowPlannerCalendars(-1);
                _vm.Navigate("SEARCHCAL");
            }
            else
                ShowPlannerCalendars(aCalGroupId);
        }

        private void ShowPlannerCalendars(int aShowCalGroupId)
        {
            // Clearing CalendarGroups and the planner's resources drops the cached calendar data
            // before the entries are rebuilt.
            try { _connectedUser.CalendarGroups = null; } catch (Exception ex) { DebugLog.Warn("kalenders: " + ex.Message, "Planner"); }
            _planner?.ForgetResources();
            if (_vm == null) return;
            List<SidebarItemVm> lItems = SidebarCatalog.PlannerCalendarItems(_connectedUser);
            // A positive id selects that calendar. Zero keeps the open calendar if it is still
            // listed, otherwise the first entry, or null if none. A negative id gives no key.
            string lKey = aShowCalGroupId > 0 ? "NodeCalendar_" + aShowCalGroupId : null;
            if (aShowCalGroupId == 0) {
                string lOpen = _vm.SelectedItem?.Key;
                lKey = lOpen != null && lOpen.StartsWith("NodeCalendar_") && lItems.Exists(i => i.Key == lOpen) ? lOpen : (lItems.Count > 0 ? lItems[0].Key : null);
            }
            _vm.SetPlannerCalendars(lItems, lKey);
            // Negative ids only rebuild the list. Otherwise the chosen key is opened, and a key no
            // longer in the list, such as "NodeCalendar_7" for a group just removed elsewhere,
            // leads to SEARCHCAL.
            if (aShowCalGroupId < 0) return;
            if (lKey != null && lItems.Exists(i => i.Key == lKey))
                _vm.Navigate(lKey);
            else
                _vm.Navigate("SEARCHCAL");
        }

        private void EditSalesCalendarSettings()
        {
            if (!(_connectedUser.CurrentEmployee?.AllowSalesSettings ?? false)) return;
            SalesCalendarSettingsWindow lWindow;
            try { lWindow = new SalesCalendarSettingsWindow(this, _connectedUser); }
            catch (Exception ex) { DebugLog.Warn("saleskalender instellingen: " + ex, "SalesCalendar"); MessageDialog.Warn(this, ex.Message, null); return; }
            lWindow.ShowDialog();
            if (!lWindow.Saved) return;
            // The cached view is dropped first, so the label update and redisplay below do not
            // reuse the old instance.
            ResetSalesCalendar();
            try { _vm?.SetItemText("CALENDARSALES", SidebarCatalog.SalesCalendarLabel(_connectedUser, _connectedUser.CurrentClub)); } catch (Exception ex) { DebugLog.Warn("saleskalender: naam: " + ex.Message, "SalesCalendar"); }
            // The screen is only redisplayed when the sales calendar is the selected entry.
            if (_vm?.SelectedItem?.Key == "CALENDARSALES") ShowSelectedScreen();
        }

        private void ResetSalesCalendar()
        {
            // The view is detached from the host only when it is the one on display.
            if (_salesCalendar != null && screenHost.Content == _salesCalendar)
                screenHost.Content = null;
            _salesCalendar = null;
        }

        private void HookSalesCalendarLabel(SalesCalendarView aView)
        {
            SalesCalendarViewModel lVm = (aView?.DataContext as SalesCalendarViewModel);
            if (lVm == null) return;
            // The _salesCalendar == aView check makes handlers of views replaced by
            // ResetSalesCalendar do nothing. Empty titles never overwrite the label.
            lVm.PropertyChanged += (s, e) => {
                if (e.PropertyName == nameof(SalesCalendarViewModel.Title) && _salesCalendar == aView && !string.IsNullOrEmpty(lVm.Title))
                    _vm?.SetItemText("CALENDARSALES", lVm.Title);
            };
        }
    }
}
