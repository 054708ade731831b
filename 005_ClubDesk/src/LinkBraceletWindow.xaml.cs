using System;
using System.Windows;
using System.Windows.Input;

namespace Club_Desk
{
    /// <summary>
    /// Bandje koppelen zonder codelijn: de balie leest de pas zelf met de handscanner in dit vak
    /// in (en sluit daarmee) of typt het nummer in. Resultaat: <see cref="Uid"/> na
    /// <see cref="Window.DialogResult"/> = true.
    /// </summary>
    public partial class LinkBraceletWindow : Window
    {
        /// <summary>
        /// Scan receiver that was active before this window opened; restored on Closed so nested
        /// dialogs hand scans back in order.
        /// </summary>
        private Func<string, bool> _prevSink;

        public string Uid { get; private set; }

        public LinkBraceletWindow(string memberName)
        {
            InitializeComponent();
            lblMember.Text = memberName;
            Loaded += (s, e) => txtUid.Focus();
            // Zolang dit scherm open is, komen scans hier terecht: de gescande code landt in
            // dit vak en sluit het scherm zoals "OK". Bij sluiten krijgt de vorige ontvanger
            // de scans terug.
            Loaded += (s, e) =>
            {
                // Hooked in Loaded rather than the constructor so a window that is built but never
                // shown does not take over the scanner.
                _prevSink = ScannerDispatch.ModalSink;
                ScannerDispatch.ModalSink = OnScan;
            };
            Closed += (s, e) => ScannerDispatch.ModalSink = _prevSink;
        }

        private bool OnScan(string code)
        {
            // Scans may arrive off the UI thread; the call is marshalled synchronously so the bool
            // result still reaches the dispatcher.
            if (!Dispatcher.CheckAccess())
                return Dispatcher.Invoke(() => OnScan(code));
            code = (code ?? string.Empty).Trim();
            // Returning false on a blank scan tells the dispatcher this window did not consume it.
            if (code.Length == 0)
                return false;
            txtUid.Text = code;
            Ok_Click(this, null);
            return true;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("uid '" + (txtUid.Text ?? string.Empty).Trim() + "'");
            string uid = (txtUid.Text ?? string.Empty).Trim();
            // Empty input keeps the window open; Uid is only set together with DialogResult true.
            if (uid.Length == 0)
                return;
            Uid = uid;
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;

        private void Uid_KeyDown(object sender, KeyEventArgs e)
        {
            DebugLog.Method("key " + e.Key + " · '" + (txtUid.Text ?? string.Empty).Trim() + "'");
            // Scanners usually end a code with Enter, so a scan typed into the box also confirms
            // here.
            if (e.Key == Key.Return)
                Ok_Click(sender, e);  // Enter na de scan of na typen = "OK"
        }
    }
}
