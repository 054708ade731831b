using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.IconPacks;

namespace ClubMaintenance
{
    // The themed message dialog, used instead of the system MessageBox and the input box.
    public partial class MessageDialog : Window
    {
        /// <summary>
        /// Set only by the Cancel button, so the Yes/No/Cancel entry points can tell Cancel apart
        /// from No; both close with DialogResult false.
        /// </summary>
        private bool _cancelled;

        private MessageDialog(Window aOwner, string aTitle, string aText, bool aQuestion, bool aWarning)
        {
            InitializeComponent();

            // Centred over the given or the active window; without one, an unowned dialog
            // centred on the screen.
            Window lOwner = OwnerFor(aOwner);

            if (lOwner != null)
            {
                Owner = lOwner;
            }
            else
            {
                // Without an owner the dialog would have no taskbar entry and could be lost behind
                // other windows, so it shows in the taskbar and centres on the screen instead.
                ShowInTaskbar = true;
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            lblTitle.Text = aTitle;
            lblText.Text = aText;
            // An empty body text is collapsed so that its top margin leaves no gap under the
            // title.
            lblText.Visibility = string.IsNullOrEmpty(aText) ? Visibility.Collapsed : Visibility.Visible;

            if (aWarning)
            {
                icon.Kind = PackIconLucideKind.TriangleAlert;
                icon.SetResourceReference(System.Windows.Controls.Control.ForegroundProperty, "Warn");
                iconBox.SetResourceReference(Border.BackgroundProperty, "WarnSoft");
            }

            btnYes.Content = aQuestion ? T.Get("BTNYES") : T.Get("BTNOK");
            btnNo.Content = T.Get("BTNNO");
            btnNo.Visibility = aQuestion ? Visibility.Visible : Visibility.Collapsed;

            // WindowStyle None leaves no title bar, so the whole window is the drag area.
            MouseLeftButtonDown += (s, e) =>
            {
                if (e.ButtonState == System.Windows.Input.MouseButtonState.Pressed)
                {
                    // DragMove throws when the mouse button is no longer pressed by the time it
                    // runs; a failed drag is ignored.
                    try { DragMove(); } catch { }
                }
            };
        }

        // The given owner when visible, else the active visible window, else MainWindow when
        // it is visible.
        private static Window OwnerFor(Window aOwner)
        {
            // An invisible owner is rejected: WPF throws when a dialog is owned by a window that
            // has not been shown.
            if (aOwner != null && aOwner.IsVisible)
                return aOwner;

            Application lApp = Application.Current;

            if (lApp == null)
                return null;

            foreach (Window lWindow in lApp.Windows)
            {
                if (lWindow.IsActive && lWindow.IsVisible)
                    return lWindow;
            }

            // Null here leads the constructor to the unowned, screen-centred case.
            return (lApp.MainWindow != null && lApp.MainWindow.IsVisible) ? lApp.MainWindow : null;
        }

        private void Yes_Click(object sender, RoutedEventArgs e) { DialogResult = true; }
        private void No_Click(object sender, RoutedEventArgs e) { DialogResult = false; }
        private void Cancel_Click(object sender, RoutedEventArgs e) { _cancelled = true; DialogResult = false; }

        #region ------------------------- Static entry points -------------------------

        // Yes / No / Cancel. Null when the dialog was cancelled or closed; otherwise true on
        // Yes and false on No.
        public static bool? AskYesNoCancel(Window aOwner, string aTitle, string aText = null)
        {
            MessageDialog lDialog = new MessageDialog(aOwner, aTitle, aText, true, true);

            lDialog.btnCancel.Content    = T.Get("btncancel");
            lDialog.btnCancel.Visibility = Visibility.Visible;
            // Escape and the close button must give Cancel (null), not No; only one button can be
            // IsCancel, so it moves from No to Cancel.
            lDialog.btnCancel.IsCancel   = true;
            lDialog.btnNo.IsCancel       = false;

            bool? lResult = lDialog.ShowDialog();

            // Cancel sets DialogResult false like No, so the flag is checked first; a window
            // closed any other way leaves lResult null.
            return (lDialog._cancelled || ! lResult.HasValue) ? (bool?)null : lResult.Value;
        }

        // A choice with the caller's own button captions and a Cancel button. Null when
        // cancelled or closed; otherwise true on the first and false on the second choice.
        public static bool? AskChoice(Window aOwner, string aTitle, string aText, string aYes, string aNo)
        {
            MessageDialog lDialog = new MessageDialog(aOwner, aTitle, aText, true, false);

            // The card sizes to the caller's captions, from 400 wide, while the body text still
            // wraps at 520.
            lDialog.card.Width        = double.NaN;
            lDialog.card.MinWidth     = 400;
            lDialog.lblText.MaxWidth  = 520;

            lDialog.btnYes.Content       = aYes;
            lDialog.btnNo.Content        = aNo;
            lDialog.btnCancel.Content    = T.Get("btncancel");
            lDialog.btnCancel.Visibility = Visibility.Visible;
            lDialog.btnCancel.IsCancel   = true;
            // As in AskYesNoCancel, Escape maps to Cancel rather than to the second choice.
            lDialog.btnNo.IsCancel       = false;

            bool? lResult = lDialog.ShowDialog();

            return (lDialog._cancelled || ! lResult.HasValue) ? (bool?)null : lResult.Value;
        }

        // A Yes / No question. Returns true on Yes, false on No or on close.
        public static bool Ask(Window aOwner, string aTitle, string aText = null)
        {
            // Closing the window gives a null DialogResult, which counts as No here.
            return (new MessageDialog(aOwner, aTitle, aText, true, false).ShowDialog() == true);
        }

        // A Yes / No warning question with No as the default (Enter) answer, the safe option
        // for a destructive confirmation. Returns true on Yes.
        public static bool AskDefaultNo(Window aOwner, string aTitle, string aText = null)
        {
            MessageDialog lDialog = new MessageDialog(aOwner, aTitle, aText, true, true);

            // Both IsDefault flags are swapped so Enter answers No; focus also goes to No once the
            // window is loaded, so a stray key press does not confirm.
            lDialog.btnYes.IsDefault = false;
            lDialog.btnNo.IsDefault = true;
            lDialog.Loaded += (s, e) => lDialog.btnNo.Focus();

            return (lDialog.ShowDialog() == true);
        }

        // A warning notice with an OK button.
        public static void Warn(Window aOwner, string aTitle, string aText = null)
        {
            new MessageDialog(aOwner, aTitle, aText, false, true).ShowDialog();
        }

        // A text input, themed like every other dialog.
        // Returns the typed text, or null when cancelled.
        public static string AskText(Window aOwner, string aTitle, string aValue, string aText = null)
        {
            MessageDialog lDialog = new MessageDialog(aOwner, aTitle, aText, true, false);

            lDialog.btnYes.Content = T.Get("BTNOK");
            lDialog.btnNo.Content = T.Get("btncancel");
            lDialog.txtInput.Text = aValue ?? string.Empty;
            lDialog.txtInput.Visibility = Visibility.Visible;
            // The text is selected on open so typing replaces the given value at once.
            lDialog.Loaded += (s, e) => { lDialog.txtInput.Focus(); lDialog.txtInput.SelectAll(); };

            // Text typed before a cancel is discarded; an empty entry confirmed with OK returns an
            // empty string, not null.
            return lDialog.ShowDialog() == true ? lDialog.txtInput.Text : null;
        }

        // An information notice with an OK button.
        public static void Info(Window aOwner, string aTitle, string aText = null)
        {
            new MessageDialog(aOwner, aTitle, aText, false, false).ShowDialog();
        }

        #endregion
    }
}
