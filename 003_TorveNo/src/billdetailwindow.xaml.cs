/*
 * Shows one bill in a modal window on top of BillDetailViewModel: Open checks its input, loads the
 * model and shows the dialog, then returns whether anything was saved. The window sends the
 * model's questions and warnings to its own message dialogs, maps buttons and shortcuts onto the
 * model's actions, and offers to save pending changes when it closes.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Media.Effects;
using TorveNo.Helpers;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    public partial class BillDetailWindow : Window
    {
        private readonly BillDetailViewModel _vm;
        private readonly ConnectedUser _user;

        public bool Changed { get { return _vm.HasChanges; } }

        private BillDetailWindow(Window aOwner, ConnectedUser aUser, BillDetailViewModel aVm)
        {
            InitializeComponent();
            Owner = aOwner;
            // Without an owner the window centers on the screen.
            if (aOwner == null) WindowStartupLocation = WindowStartupLocation.CenterScreen;
            _user = aUser;
            _vm = aVm;
            // These replace the owner-based Warn that Open set, now that the window exists to own
            // the dialogs.
            _vm.Ask = text => MessageDialog.Ask(this, text);
            _vm.Warn = text => MessageDialog.Warn(this, text);
            Title = _vm.Title;
            DataContext = _vm;

            // Ctrl+S saves only when saving is allowed; Escape closes through OnClosing, which may
            // still offer to save.
            PreviewKeyDown += ((s, e) =>
            {
                if (e.Key == Key.S
                    && Keyboard.Modifiers == ModifierKeys.Control
                    && _vm.CanSave)
                {
                    e.Handled = true;
                    Save_Click(this, null);
                }
                else if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    Close();
                }
            });
        }

        public static bool Open(Window aOwner, ConnectedUser aUser, int aBillId)
        {
            if (aUser == null || aBillId <= 0) return false;
            // Warn is set before Load so that a failed load can still show its message over the
            // owner.
            var vm = new BillDetailViewModel(aUser, aBillId)
            {
                Warn = text => MessageDialog.Warn(aOwner, text)
            };
            if (!vm.Load()) return false;
            var window = new BillDetailWindow(aOwner, aUser, vm);
            window.ShowDialog();
            return window.Changed;
        }

        /// <summary>
        /// A TextBox binding normally updates its source when focus leaves, so this pushes the
        /// focused box's text first; otherwise a shortcut save or a close would miss the last typed
        /// value.
        /// </summary>
        private static void CommitEdits()
        {
            if (Keyboard.FocusedElement is TextBox tb)
                tb.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            CommitEdits();
            // The wait cursor is reset in finally even when Save throws.
            Mouse.OverrideCursor = Cursors.Wait;
            try { _vm.Save(); }
            finally { Mouse.OverrideCursor = null; }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) => Close();

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            CommitEdits();
            _vm.Add();
        }

        private void RemoveLine_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is the payment row it was drawn for.
            if ((sender as FrameworkElement)?.DataContext is BillDetailPaymentRow row)
                _vm.Remove(row);
        }

        private void Member_Click(object sender, RoutedEventArgs e)
        {
            if (_vm.MemberId <= 0) return;
            // The window delegate is preferred; the plain OpenMember delegate is called without a
            // null check.
            if (ShellLinks.OpenMemberWindow != null)
                ShellLinks.OpenMemberWindow(_vm.MemberId, null);
            else
                ShellLinks.OpenMember(_vm.MemberId, null);
        }

        private void Invoice_Click(object sender, RoutedEventArgs e)
        {
            if (_vm.InvoiceId <= 0) return;
            if (ShellLinks.OpenInvoiceWindow != null)
                ShellLinks.OpenInvoiceWindow(_vm.InvoiceId, null);
            else
                ShellLinks.OpenInvoice?.Invoke(_vm.InvoiceId, null);
        }

        private void Pdf_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            byte[] bytes;
            // Only the cursor reset guards this call, so an exception from building the PDF
            // propagates from the handler.
            try { bytes = BillReceipt.Pdf(_user, _vm.BillId); }
            finally { Mouse.OverrideCursor = null; }
            if (bytes == null || bytes.Length == 0)
            {
                MessageDialog.Warn(this, T.Or("msgBillPdfFailed",
                    "De PDF van dit ticket kon niet gemaakt worden."));
                return;
            }
            try
            {
                // The PDF goes to the user's Downloads folder as ticket_{id}.pdf, replacing any
                // earlier file, and opens with the shell's default handler.
                string downloads = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                string file = Path.Combine(downloads, string.Format("ticket_{0}.pdf", _vm.BillId));
                File.WriteAllBytes(file, bytes);
                var info = new ProcessStartInfo(file);
                info.UseShellExecute = true;
                Process.Start(info);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("ticket-pdf " + _vm.BillId + ": " + ex.Message, "Pos");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            CommitEdits();
            // Saving is offered only when something is pending and the employee may record
            // payments; the close goes ahead even if Save fails.
            if (_vm.HasPendingChanges && _vm.AllowMemberPay
                && MessageDialog.Ask(this, T.Get("msgSaveChanges")))
                _vm.Save();
            base.OnClosing(e);
        }
    }
}
