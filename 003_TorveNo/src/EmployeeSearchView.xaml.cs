/*
 * Drives the employee search screen around an EmployeeSearchViewModel that the constructor creates
 * and sets as DataContext. Tapping an employee number or opening a row passes that employee's id
 * to ShellLinks, together with the ids of every row currently in the result list, in list order.
 * The Tasks action and the SMS, e-mail and notification actions work on the rows selected in the
 * screen control. The selection is read when an action runs, not when its menu is built.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>The employee search screen — the filters, the employees found, and tasks and messages for the selected ones.</summary>
    public partial class EmployeeSearchView : UserControl
    {
        /// <summary>
        /// Assigned once in the constructor; Ids() reads its Rows on every call, so the list always
        /// matches the current results.
        /// </summary>
        private readonly EmployeeSearchViewModel _vm;

        // tap on the employee number: the search order, not just the row
        private System.Collections.Generic.List<int> Ids() => _vm.Rows.Select(r => r.Id).ToList();
        private void Id_Click(object sender, MouseButtonEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is EmployeeSearchRow lRow)
            {
                // Handled is set only when the tapped element is bound to an EmployeeSearchRow, so
                // other taps still reach the grid.
                e.Handled = true;
                ShellLinks.OpenEmployee(lRow.Id, Ids());
            }
        }
        private void Row_Open(object aRow)
        {
            // OpenEmployeeWindow is a nullable delegate; when nothing is assigned, opening a row
            // does nothing.
            if (aRow is EmployeeSearchRow lRow) ShellLinks.OpenEmployeeWindow?.Invoke(lRow.Id, Ids());
        }

        // a new task for the selected employees
        private void Tasks_Click(object sender, RoutedEventArgs e)
        {
            // If the running application is not an App, or has no connected user, NewTask gets
            // null and opens nothing.
            NewTask((Application.Current as App)?.ConnectedUser);
        }
        private void NewTask(ConnectedUser u)
        {
            // Ids of 0 or below are dropped, so a selection made only of such rows counts as
            // empty.
            var lIds = screen.Selected<EmployeeSearchRow>().Select(r => r.Id).Where(i => i > 0).ToList();
            // With no user or no usable id, nothing opens and no warning is shown.
            if (u == null || lIds.Count == 0) return;
            new EmployeeTaskEditWindow(Window.GetWindow(this), u, lIds).ShowDialog();
        }
        // the Message button's dropdown, below the button
        private void Message_Click(object sender, RoutedEventArgs e)
        {
            var u = (Application.Current as App)?.ConnectedUser;
            if (u == null) return;
            // A new menu is built on every click and placed under the button.
            var lMenu = new ContextMenu { PlacementTarget = btnMessage, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
            // Each item checks the selection only when clicked; with nothing selected it warns
            // with msgNoRowsSelected and skips its action.
            void lItem(string aKey, string aFallback, string aIcon, Action aClick)
            {
                var m = new MenuItem { Header = T.Or(aKey, aFallback), Icon = RecordMenu.Icon(aIcon) };
                m.Click += (s, a) =>
                {
                    if (screen.Selected<EmployeeSearchRow>().Count == 0) { MessageDialog.Warn(Window.GetWindow(this), T.Get("msgNoRowsSelected")); return; }
                    aClick();
                };
                lMenu.Items.Add(m);
            }
            // SMS only when the logged-on user may send it
            if (u.CurrentEmployee?.AllowSms ?? false) lItem("lblSendSMS", "SMS versturen", "Sales/SMS3.png", () => MessageComposer.ToEmployees(Window.GetWindow(this), u, screen.Selected<EmployeeSearchRow>().Select(r => r.Id), MessageKind.Sms));
            // E-mail and notification items are always added, whatever the user's rights.
            lItem("lblSendEmail", "E-mail versturen", "Sales/New_message.png", () => MessageComposer.ToEmployees(Window.GetWindow(this), u, screen.Selected<EmployeeSearchRow>().Select(r => r.Id), MessageKind.Email));
            lItem("lblsendnotification", "Notificatie versturen", "Sales/cp_app_2.png", () => PushMessageWindow.ForEmployees(Window.GetWindow(this), u, screen.Selected<EmployeeSearchRow>().Select(r => r.Id)));
            lMenu.IsOpen = true;
        }

        // the row menu: tasks and messages for the selected employees
        private void RowMenu(SearchRowMenu m, ConnectedUser u)
        {
            var lEmp = u.CurrentEmployee;
            // The Tasks item follows AllowTasks and is false when the user has no current
            // employee.
            m.Item("lblTasks", "Taken", "Invoices/accept_32_square.png", () => NewTask(u), lEmp?.AllowTasks ?? false, true);
            m.Separator();
            // the composer gets all selected employees
            m.Item("lblSendSMS", "SMS versturen", "Sales/SMS3.png", () => MessageComposer.ToEmployees(Window.GetWindow(this), u, screen.Selected<EmployeeSearchRow>().Select(r => r.Id), MessageKind.Sms), lEmp?.AllowSms ?? false, true);
            m.Item("lblSendEmail", "E-mail versturen", "Sales/New_message.png", () => MessageComposer.ToEmployees(Window.GetWindow(this), u, screen.Selected<EmployeeSearchRow>().Select(r => r.Id), MessageKind.Email), true, true);
            m.Item("lblsendnotification", "Notificatie versturen", "Sales/cp_app_2.png", () => PushMessageWindow.ForEmployees(Window.GetWindow(this), u, screen.Selected<EmployeeSearchRow>().Select(r => r.Id)), true, true);
        }
        public EmployeeSearchView(ConnectedUser aUser)
        {
            InitializeComponent();
            // Set before the view model exists; the delegate captures aUser and builds the menu
            // each time the screen asks for it.
            screen.RowMenu = m => RowMenu(m, aUser);
            // Warnings raised by the view model appear as dialogs owned by the window that holds
            // this view.
            _vm = new EmployeeSearchViewModel(aUser) { Warn = text => MessageDialog.Warn(Window.GetWindow(this), text) };
            DataContext = _vm;
        }
    }
}
