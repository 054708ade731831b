/*
 * Provides a search screen for sale steps. It sets the view model as DataContext with a warning
 * dialog, and opens the lead of a clicked or opened row together with all sale ids from the view
 * model. The same messaging menu (SMS, e-mail, notification) serves both the screen's row context
 * menu and a drop-down under btnMessage. Each menu action acts on the sale ids of the rows
 * selected when it is clicked.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Zoekscherm voor verkoopstappen.
    /// </summary>
    public partial class SaleStepSearchView : UserControl
    {
        private readonly SaleStepSearchViewModel _vm;
        /// <summary>
        /// Kept for Message_Click, which builds the menu after the constructor has finished.
        /// </summary>
        private readonly ConnectedUser _user;

        public SaleStepSearchView(ConnectedUser aUser)
        {
            InitializeComponent();

            // The row menu callback uses aUser directly, because _user is only assigned further
            // down.
            screen.RowMenu = menu => RowMenu(new SearchRowMenuHost(menu), aUser);
            _vm = new SaleStepSearchViewModel(aUser) { Warn = text => MessageDialog.Warn(Window.GetWindow(this), text) };
            DataContext = _vm;
            _user = aUser;
        }

        private void Sale_Click(object sender, MouseButtonEventArgs e)
        {
            var r = (sender as FrameworkElement)?.DataContext as SaleStepSearchRow;
            // Only rows with a positive SaleId open a lead. Handled stops the click from going any
            // further.
            if (r != null && r.SaleId > 0)
            {
                e.Handled = true;
                ShellLinks.OpenLead?.Invoke(r.SaleId, _vm.SaleIds());
            }
        }

        private void Row_Open(object aRow)
        {
            // Opens the lead in a separate window instead of using OpenLead.
            if (aRow is SaleStepSearchRow r && r.SaleId > 0) ShellLinks.OpenLeadWindow?.Invoke(r.SaleId, _vm.SaleIds());
        }

        /// <summary>
        /// SMS / E‑mail / notificatie op de geselecteerde rijen.
        /// </summary>
        private void Message_Click(object sender, RoutedEventArgs e)
        {
            // A new menu is built on every click and opened below the button.
            var cm = new ContextMenu { PlacementTarget = btnMessage, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
            var host = new SearchRowMenuHost(cm);
            RowMenu(host, _user);
            cm.IsOpen = true;
        }

        private void RowMenu(SearchRowMenuHost m, ConnectedUser u)
        {
            // SMS passes the employee's AllowSms flag where the e-mail and notification items pass
            // true. The selection is read inside each lambda, so it is taken at the moment of the
            // click.
            m.Item("lblSendSMS", "SMS versturen", "Sales/SMS3.png", () => MessageComposer.ToSales(Window.GetWindow(this), u, screen.Selected<SaleStepSearchRow>().Select(r => r.SaleId), MessageKind.Sms), u?.CurrentEmployee?.AllowSms == true, true);
            m.Item("lblSendEmail", "E-mail versturen", "Sales/New_message.png", () => MessageComposer.ToSales(Window.GetWindow(this), u, screen.Selected<SaleStepSearchRow>().Select(r => r.SaleId), MessageKind.Email), true, true);
            m.Item("lblsendnotification", "Notificatie versturen", "Sales/cp_app_2.png", () => PushMessageWindow.ForSales(Window.GetWindow(this), u, screen.Selected<SaleStepSearchRow>().Select(r => r.SaleId)), true, true);
        }
    }
}
