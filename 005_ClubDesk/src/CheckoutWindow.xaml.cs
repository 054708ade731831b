using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Settles an open account in a dialog: a member's tab (with the gift vouchers and action code
    /// queued on the member card), a tab of the floor or a table. The lines move into a sale that is
    /// paid with the till's tenders; a cancel puts them back where they came from.
    /// One station settles an account at a time: a second checkout of the same account is refused.
    /// </summary>
    public partial class CheckoutWindow : Window
    {
        private readonly SellViewModel _vm;
        private readonly Mutex _lock;
        private readonly Func<bool> _putBack;
        private bool _paid;

        /// <summary>The account is being settled elsewhere; the window is not to be shown.</summary>
        public bool LockDenied { get; }

        /// <summary>The member's tab, with the gift vouchers and the action code given on the member card.</summary>
        public CheckoutWindow(CheckinVm c, IEnumerable<string> couponCodes, string actionCode)
            : this("member" + (c?.MemberId ?? 0), c?.Name)
        {
            if (LockDenied || c == null) return;
            _vm.LoadTab(c.MemberId, null);
            ApplyCodes(couponCodes, actionCode);
            _putBackMember = true;
        }

        /// <summary>An open tab of the floor (a member's or an employee's).</summary>
        public CheckoutWindow(TabVm tab)
            : this("tab" + (tab?.EmpId.HasValue == true ? "e" + tab.EmpId : "m" + tab?.MemberId), tab?.DisplayName)
        {
            if (LockDenied || tab == null) return;
            _vm.LoadTab(tab.MemberId, tab.EmpId);
            if (tab.EmpId.HasValue)
            {
                Employee staff = null;
                try { staff = (Application.Current as App)?.ConnectedUser?.Employees?.FindById(tab.EmpId.Value); } catch { }
                _putBackStaff = staff;
            }
            else _putBackMember = true;
        }

        /// <summary>The order on a table.</summary>
        public CheckoutWindow(PosTable table, string label)
            : this("table" + (table?.Id ?? 0), label)
        {
            if (LockDenied || table == null) return;
            _vm.LoadTableOrder(table);
            _putBackTable = table;
            _putBackLabel = label;
        }

        private bool _putBackMember;
        private Employee _putBackStaff;
        private PosTable _putBackTable;
        private string _putBackLabel;

        private CheckoutWindow(string lockKey, string title)
        {
            InitializeComponent();
            bool created;
            _lock = new Mutex(true, "ClubDesk_Checkout_" + lockKey, out created);
            LockDenied = !created;
            if (LockDenied)
            {
                DebugLog.Info("afrekenen " + lockKey + " geweigerd: al bezig", "Checkout");
                _lock.Dispose();
                _lock = null;
                return;
            }
            lblTitle.Text = T.Get("LBLCHECKOUT") + (string.IsNullOrWhiteSpace(title) ? string.Empty : " · " + title);
            _vm = new SellViewModel();
            _vm.Paid += msg => Dispatcher.Invoke(() => { _paid = true; (Owner as MainWindow)?.Toast(msg); DialogResult = true; });
            _vm.Failed += msg => Dispatcher.Invoke(() => ShowMessage(msg));
            _vm.RequestTerminalPayment = (memberId, amount) =>
                TerminalGateway.Run(this, (Application.Current as App)?.ConnectedUser, memberId, amount).Paid;
            _vm.RequestShopMasterPayment = (memberId, amount) =>
            {
                if (!ShopMasterWaitWindow.IsConfigured()) return true;
                return new ShopMasterWaitWindow((Application.Current as App)?.ConnectedUser, memberId, amount) { Owner = this }.ShowDialog() == true;
            };
            _vm.ConfirmTerminalSend = (tenderName, amount) => ConfirmWindow.Ask(this,
                T.Get("lblTerminalPayment"), T.Get("msgSendToTerminalAsk", Currency.Fmt(amount), tenderName),
                T.Get("lblSendVerb"), "Annuleren", "\uE8A1", "Accent");
            _vm.BlockedByCardInReader = () => EidPresentWindow.Blocks(this, T.Get("lbltocashier"));
            DataContext = _vm;
        }

        /// <summary>Gift vouchers by their key go on the sale as payments; an action code is shown for the cashier to apply.</summary>
        private void ApplyCodes(IEnumerable<string> couponCodes, string actionCode)
        {
            var cu = (Application.Current as App)?.ConnectedUser;
            if (cu != null && couponCodes != null)
            {
                foreach (string key in couponCodes)
                {
                    try { _vm.ApplyCoupon(new Coupon(cu, key)); }
                    catch (Exception ex) { DebugLog.Warn("cadeaubon " + key + " niet toegepast: " + ex.Message, "Checkout"); }
                }
            }
            if (!string.IsNullOrWhiteSpace(actionCode))
                ShowMessage(T.Get("msgActioncodeUseAtCheckout", actionCode));
        }

        private void ShowMessage(string text)
        {
            lblMessage.Text = text ?? string.Empty;
            lblMessage.Visibility = string.IsNullOrEmpty(text) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) => Close();

        /// <summary>An unpaid checkout puts the lines back on the tab or table they came from.</summary>
        protected override void OnClosed(EventArgs e)
        {
            if (_vm != null && !_paid && _vm.HasItems)
            {
                try
                {
                    bool ok = _putBackTable != null ? _vm.SendToTable(_putBackTable, _putBackLabel)
                        : _putBackStaff != null ? _vm.SendToStaffTab(_putBackStaff)
                        : _putBackMember && _vm.SendToMemberTab();
                    if (!ok) DebugLog.Warn("afrekenen geannuleerd: regels niet teruggezet", "Checkout");
                }
                catch (Exception ex) { DebugLog.Warn("afrekenen geannuleerd: terugzetten mislukt: " + ex.Message, "Checkout"); }
            }
            if (_lock != null)
            {
                try { _lock.ReleaseMutex(); } catch { }
                _lock.Dispose();
            }
            base.OnClosed(e);
        }
    }
}
