/*
 * Shows a modal dialog that offers three ways to get a member's subscription contract signed:
 * email, SMS or a signal to a tablet. The constructor runs Fill, which writes the member's contact
 * details into the labels and enables only the channels that can work. Each channel handler calls
 * the subscription's send method and, on success, closes the dialog through Done with a message
 * that OfferAfterSale passes to its toast callback. Failures show in lblErr and leave the dialog
 * open, except for the tablet signal, whose errors are only logged.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Presenteer het te ondertekenen contract rechtstreeks aan de klant.
    /// E-mail (BL SendContractSignMail), SMS (BL SendContractSignSms) of signaal naar tablet
    /// (MemberSubscription.SendSignalRContract).
    /// </summary>
    public partial class ContractSignWindow : Window
    {
        private readonly ConnectedUser _cu;
        private readonly MemberSubscription _sub;
        public string Result { get; private set; }

        public ContractSignWindow(ConnectedUser cu, MemberSubscription sub)
        {
            InitializeComponent();
            _cu = cu;
            _sub = sub;
            Fill();
        }

        /// <summary>
        /// Falls back to 0 when there is no connected user or current employee, and that 0 is
        /// passed on to the send methods.
        /// </summary>
        private int EmployeeId =>
            _cu?.CurrentEmployee?.Id ?? 0;

        private void Fill()
        {
            // Without a subscription the labels get fixed text and the buttons keep their default
            // enabled state.
            if (_sub == null)
            {
                lblSub.Text = "Emma Janssens · All-in jaarabonnement";
                lblEmail.Text = "emma.janssens@example.com";
                lblMobile.Text = "0470 12 34 56";
                return;
            }

            Member m = _sub.Member;
            lblSub.Text = $"{m.FullName} · {_sub.Subscription?.Description}";

            bool validEmail = m.HasValidEmail;
            lblEmail.Text = validEmail ? m.EmailAddress : T.Get("msgInvalidEmail");
            btnEmail.IsEnabled = validEmail;

            bool smsProvider = false;
            // An exception while checking for an SMS provider counts as having no provider.
            try { smsProvider = _cu.HasSMSProvider; } catch { smsProvider = false; }

            bool validMobile = m.HasValidMobileNbr;
            // The missing-provider text takes priority over the mobile check, so with no provider
            // the number is never shown; with a provider but an invalid number, the no-number text
            // appears and btnSms stays disabled.
            lblMobile.Text = !smsProvider
                ? T.Get("msgNoSmsProvider")
                : (validMobile ? m.MobileNumber : T.Get("lblNoMobileNumber"));
            btnSms.IsEnabled = smsProvider && validMobile;

            bool cloudAvailable = false;
            try
            {
                // Tablet signing is offered if either the owner's base URL or the
                // web_contractbaseurl parameter is non-empty; any exception leaves it unavailable.
                cloudAvailable = _cu.GetBaseUrlCore(_sub.OwnerId, false).Length > 0
                                 || (_cu.GetParameterValue("web_contractbaseurl", 0) ?? string.Empty).Length > 0;
            }
            catch { }
            btnCloud.IsEnabled = cloudAvailable;
        }

        private void Email_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("pay_sequence " + _sub?.Id, "Email_Click");
            // With no subscription the dialog still closes and reports success without sending
            // anything.
            if (_sub == null) { Done(T.Get("msgmessagesent")); return; }
            try
            {
                // On failure, err holds a text key that T.Get turns into the message shown;
                // exceptions are shown the same way, and the dialog stays open.
                if (_sub.SendContractSignMail(EmployeeId, out var err))
                    Done(T.Get("msgmessagesent"));
                else
                    ShowError(T.Get(err));
            }
            catch (Exception ex) { ShowError(ex.Message); }
        }

        private void Sms_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("pay_sequence " + _sub?.Id, "Sms_Click");
            if (_sub == null) { Done(T.Get("msgmessagesent")); return; }
            try
            {
                if (_sub.SendContractSignSms(EmployeeId, out var err))
                    Done(T.Get("msgmessagesent"));
                else
                    ShowError(T.Get(err));
            }
            catch (Exception ex) { ShowError(ex.Message); }
        }

        private void Cloud_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("pay_sequence " + _sub?.Id, "Cloud_Click");
            if (_sub == null || _cu?.CurrentEmployee == null) { Done(T.Get("msgmessagesent")); return; }
            // The task is not awaited, so the dialog closes at once and a later failure is only
            // logged. The current club's id is used, or the owner id when there is no current
            // club.
            SignalTabletAsync(_sub, _cu.CurrentClub?.Id ?? _sub.OwnerId, _cu.CurrentEmployee);
            Done(T.Get("msgmessagesent"));
        }

        private static async Task SignalTabletAsync(MemberSubscription sub, int clubId, Employee employee)
        {
            try
            {
                await sub.SendSignalRContract(clubId, employee);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("contract: cloud sign: " + ex.Message, "Contract");
            }
        }

        /// <summary>
        /// Closes with false and leaves Result null, so OfferAfterSale shows no toast.
        /// </summary>
        private void Later_Click(object sender, RoutedEventArgs e) =>
            DialogResult = false;

        private void Done(string message)
        {
            // Callers read Result after ShowDialog returns true.
            Result = message;
            DialogResult = true;
        }

        private void ShowError(string message)
        {
            DebugLog.Warn("contract: " + message, "Contract");
            lblErr.Text = message;
            lblErr.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Na een verkoop: vraag of het contract meteen getekend wordt.
        /// Een onzichtbaar owner-venster wordt niet gebruikt. Niets bij geen contract of
        /// geen geldige betaalsequentie.
        /// </summary>
        public static void OfferAfterSale(Window owner, ConnectedUser cu, int paySequence,
                                          Member member, Action<string> toast)
        {
            if (cu == null || paySequence <= 0) return;
            try
            {
                MemberSubscription sub = new MemberSubscription(cu, paySequence, member);
                // Without a contract HTML id there is nothing to sign, so no dialog appears.
                if (string.IsNullOrEmpty(sub.Subscription?.ContractHtmlId)) return;

                var win = new ContractSignWindow(cu, sub);
                if (owner != null && owner.IsVisible) win.Owner = owner;
                // The toast runs only when a channel finished through Done, not after Later or
                // after closing the window.
                if (win.ShowDialog() == true && !string.IsNullOrEmpty(win.Result)
                    && toast != null)
                    toast(win.Result);
            }
            catch (Exception ex)
            {
                // Any failure, including loading the subscription, is logged and the method
                // returns without a dialog.
                DebugLog.Warn("contract na verkoop: " + ex.Message, "Contract");
            }
        }
    }
}
