/*
 * Shows a modal confirm or notice dialog through three static entry points: Ask, AskWithAck and
 * Info. Each builds the window through Create, which attaches the owner and then calls Setup to
 * fill the text, icon and colour. Each then shows it modally and logs the question with the chosen
 * button's text. AskWithAck also shows a checkbox and keeps the confirm button disabled until it
 * is ticked. Info passes no cancel text, so only one button remains.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Club_Desk
{
    public partial class ConfirmWindow : Window
    {
        public ConfirmWindow()
        {
            InitializeComponent();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;
        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // Second guard besides the disabled button: while the acknowledgement box is shown,
            // confirming does nothing until it is ticked.
            if (chkAck.Visibility == Visibility.Visible && chkAck.IsChecked != true)
            {
                return;
            }
            DialogResult = true;
        }
        /// <summary>
        /// Only wired to the checkbox, which is visible only in AskWithAck; unticking disables
        /// confirm again.
        /// </summary>
        private void Ack_Changed(object sender, RoutedEventArgs e) => btnConfirm.IsEnabled = chkAck.IsChecked == true;

        private void Setup(string? title, string? message, string confirmText, string? cancelText,
            string? glyph, string tone)
        {
            // Null title or message becomes empty text; an empty or whitespace message also hides
            // the message block so it takes no space.
            lblTitle.Text = title ?? string.Empty;
            lblMsg.Text = message ?? string.Empty;
            lblMsg.Visibility = string.IsNullOrWhiteSpace(message) ? Visibility.Collapsed : Visibility.Visible;
            txtConfirm.Text = confirmText ?? "OK";
            // With no glyph the icon keeps whatever text the markup gives it.
            if (!string.IsNullOrEmpty(glyph))
            {
                icoGlyph.Text = glyph;
            }
            // Looks up the tone as a brush resource, falling back to "Accent" when the tone is
            // empty or does not resolve to a Brush; if neither is found both backgrounds become
            // null.
            var brush = TryFindResource(string.IsNullOrEmpty(tone) ? "Accent" : tone) as Brush
                        ?? TryFindResource("Accent") as Brush;
            icoTile.Background = brush;
            btnConfirm.Background = brush;
            // A null cancel text means a single-button notice: cancel is collapsed and confirm
            // moves to column 0 spanning three columns to fill the row. An empty string still
            // shows the cancel button.
            if (cancelText == null)
            {
                btnCancel.Visibility = Visibility.Collapsed;
                Grid.SetColumn(btnConfirm, 0);
                Grid.SetColumnSpan(btnConfirm, 3);
            }
            else
            {
                txtCancel.Text = cancelText;
            }
        }

        private static ConfirmWindow Create(Window? owner, string? title, string? message,
            string confirmText, string? cancelText, string? glyph, string tone)
        {
            var win = new ConfirmWindow();
            // WPF refuses an owner window that has not been shown yet, so a hidden or null owner
            // leaves the dialog unowned.
            if (owner != null && owner.IsVisible)
            {
                win.Owner = owner;
            }
            win.Setup(title, message, confirmText, cancelText, glyph, tone);
            return win;
        }

        /// <summary>True bij bevestigen, false bij annuleren.</summary>
        public static bool Ask(Window? owner, string? title, string? message,
            string confirmText = "OK", string cancelText = "Annuleren",
            string? glyph = null, string tone = "Accent")
        {
            var win = Create(owner, title, message, confirmText, cancelText, glyph, tone);
            var r = win.ShowDialog() == true;
            // Logs the text of the button that matches the outcome, e.g. "Annuleren" when the
            // dialog is closed without confirming.
            DebugLog.Ui($"VRAAG: {title} — {message}  =>  {(r ? confirmText : cancelText)}", "ConfirmWindow");
            return r;
        }

        /// <summary>Bevestiging pas na het aanvinken van een vakje.</summary>
        public static bool AskWithAck(Window? owner, string? title, string? message,
            string ackText, string confirmText, string cancelText = "Annuleren",
            string? glyph = null, string tone = "Warn")
        {
            var win = Create(owner, title, message, confirmText, cancelText, glyph, tone);
            win.txtAck.Text = ackText ?? string.Empty;
            win.chkAck.Visibility = Visibility.Visible;
            // Must follow Create, because Setup does not touch the enabled state; Ack_Changed
            // re-enables it once the box is ticked.
            win.btnConfirm.IsEnabled = false;
            var r = win.ShowDialog() == true;
            DebugLog.Ui($"VRAAG: {title} — {message}  =>  {(r ? confirmText : cancelText)}", "ConfirmWindow");
            return r;
        }

        /// <summary>Melding met enkel een OK-knop.</summary>
        public static void Info(Window? owner, string? title, string? message,
            string okText = "OK", string? glyph = null, string tone = "Warn")
        {
            // Logged before showing, since a notice has no outcome to record.
            DebugLog.Ui($"INFO: {title} — {message}", "ConfirmWindow");
            Create(owner, title, message, okText, null, glyph, tone).ShowDialog();
        }
    }
}
