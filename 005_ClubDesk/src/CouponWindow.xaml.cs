/*
 * Dialog that reads a gift-coupon code from the keyboard or the scanner, looks the coupon up and
 * closes with DialogResult true once it passes the checks. While shown, it takes over
 * ScannerDispatch.ModalSink so scans land in OnScan, and it puts the previous sink back when it
 * closes. Enter, the OK button and a scan all go through Ok_Click. That method either fills the
 * Coupon properties through Accept or shows the reason through Fail and keeps the dialog open.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    public partial class CouponWindow : Window
    {
        /// <summary>Id van de cadeaubon (1 zonder verbinding).</summary>
        public int CouponId { get; private set; }

        /// <summary>Label op de bon-regel.</summary>
        public string CouponLabel { get; private set; }

        /// <summary>
        /// Balance and expiry of the accepted coupon; meaningful only after DialogResult is true.
        /// </summary>
        public decimal CouponRemainder { get; private set; }
        public DateTime CouponValidTo { get; private set; }

        /// <summary>De opgezochte cadeaubon (null zonder verbinding).</summary>
        public Coupon AcceptedCoupon { get; private set; }

        private readonly ConnectedUser _cu;
        /// <summary>
        /// Caller check on the coupon id, run after the built-in checks; a non-null result is shown
        /// as the error.
        /// </summary>
        private readonly Func<int, string> _extraValidate;

        /// <summary>
        /// Sink active before this dialog, restored on Closed; _sinkOwned ensures the takeover and
        /// its undo each happen once.
        /// </summary>
        private Func<string, bool> _prevSink;
        private bool _sinkOwned;

        public CouponWindow(ConnectedUser cu, Func<int, string> extraValidate = null)
        {
            InitializeComponent();
            _cu = cu;
            _extraValidate = extraValidate;

            Loaded += (s, e) =>
            {
                txtCode.Focus();
                if (_sinkOwned) return;   // terugkerende Loaded → niet nogmaals overnemen
                _prevSink = ScannerDispatch.ModalSink;
                ScannerDispatch.ModalSink = OnScan;
                _sinkOwned = true;
            };
            Closed += (s, e) =>
            {
                if (_sinkOwned) { ScannerDispatch.ModalSink = _prevSink; _sinkOwned = false; }
            };
        }

        /// <summary>
        /// Codescan: code in het veld zetten en accepteren zoals ✓ (= Enter).
        /// </summary>
        private bool OnScan(string code)
        {
            DebugLog.Method("scan '" + code + "'");
            // Every scan returns true, blank ones included; codes are trimmed and upper-cased,
            // then follow the same path as the OK button.
            if (string.IsNullOrWhiteSpace(code)) return true;
            txtCode.Text = code.Trim().ToUpperInvariant();
            txtCode.CaretIndex = txtCode.Text.Length;
            Ok_Click(this, null);
            return true;
        }

        private void Code_KeyDown(object sender, KeyEventArgs e)
        {
            DebugLog.Method($"key {e.Key} · '" + (txtCode.Text ?? string.Empty).Trim() + "'");
            if (e.Key == Key.Return) Ok_Click(sender, e);
            else if (e.Key == Key.Escape) DialogResult = false;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("code '" + (txtCode.Text ?? string.Empty).Trim() + "'");
            string code = (txtCode.Text ?? string.Empty).Trim();
            if (code.Length == 0) { Fail("Scan of typ eerst de code van de cadeaubon."); return; }

            // Without a connected user there is no lookup: fixed values (id 1, amount 50, six
            // months ahead) are accepted and AcceptedCoupon stays null.
            if (_cu == null)
            {
                Accept(1, code, 50m, DateTime.Today.AddMonths(6));   // WPF-designer: fictief
                return;
            }
            Coupon coupon;
            // A BLException from the Coupon constructor means an unknown code; any other exception
            // shows its own message.
            try { coupon = new Coupon(_cu, code); }
            catch (BLException)
            {
                Fail("Cadeaubon “" + code + "” is niet gevonden in het systeem.");
                return;
            }
            catch (Exception ex)
            {
                Fail("Opzoeken mislukt: " + ex.Message);
                return;
            }
            // Checks run in order expired, empty balance, caller check, and only the first failure
            // is shown.
            if (coupon.IsExpired) { Fail("Cadeaubon is verlopen op " + coupon.ValidTo.ToString("dd/MM/yyyy") + "."); return; }
            if (coupon.Remainder <= 0m) { Fail("Cadeaubon heeft geen saldo meer."); return; }
            string extraErr = _extraValidate?.Invoke(coupon.Id);
            if (extraErr != null) { Fail(extraErr); return; }
            AcceptedCoupon = coupon;
            // The label is the coupon number when positive, otherwise the coupon key.
            Accept(coupon.Id, coupon.CouponNumber > 0 ? coupon.CouponNumber.ToString() : coupon.Key,
                   coupon.Remainder, coupon.ValidTo);
        }

        private void Accept(int id, string label, decimal remainder, DateTime validTo)
        {
            CouponId = id;
            CouponLabel = label;
            CouponRemainder = remainder;
            CouponValidTo = validTo;
            // Setting DialogResult closes the dialog, which fires Closed and restores the scanner
            // sink.
            DialogResult = true;
        }

        private void Fail(string message)
        {
            lblError.Text = message;
            lblError.Visibility = Visibility.Visible;
            brdCode.BorderBrush = (System.Windows.Media.Brush)FindResource("Bad");
            // Selecting the text lets the next scan or keystroke replace the rejected code.
            txtCode.SelectAll();
            txtCode.Focus();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) { DialogResult = false; }
    }
}
