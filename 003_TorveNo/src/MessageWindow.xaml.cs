/*
 * Shows one message in a dialog that a static factory sets up for one of four cases: a sent item,
 * an outbox item, a reply to a received SMS, or a composed mail under review. Each factory fills
 * the window through the shared helpers SetCcBcc, SetSubject, SetBody and AddAttachments and
 * chooses which fields are editable. The private fields the factories set (_isSms, _sentMail,
 * _composed) then decide what Send_Click does. A composed mail gets the edits written into its
 * model, and a sent mail is resent here through MessageComposer. In every other case the window
 * only sets ResendRequested and exposes ToText, BodyText, SaveCopy and UseHomeClub for the caller
 * to act on after it closes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Drabezo.TorveNo.BusinessLayer.General.Mail;

namespace TorveNo
{
    /// <summary>
    /// Compact mail-venster.
    /// - Verzonden SMS:  'Opnieuw versturen', telefoonnummer bewerkbaar, teller tot 640.
    /// - Verzonden mail: 1-op-1 opnieuw versturen, adres en body read-only.
    /// - Uitbox:         read-only, zonder verzendknop.
    /// - SMS-antwoord en opgestelde mail.
    /// </summary>
    public partial class MessageWindow : Window
    {
        /// <summary>
        /// Switches on the character counter in UpdateCount; it is set for SMS sent items and for
        /// SMS replies.
        /// </summary>
        private bool _isSms;
        /// <summary>
        /// True only when the sender combo received a home-club entry at index 0, so index 0 can be
        /// read as the home club.
        /// </summary>
        private bool _hasHomeClubOption;
        /// <summary>
        /// Set only for sent items that are not SMS; when it is non-null, Send_Click resends this
        /// item directly.
        /// </summary>
        private SentItem _sentMail;

        public bool ResendRequested { get; private set; }
        public string ToText { get { return txtTo.Text; } }
        public string BodyText { get { return txtBody.Text; } }
        public bool SaveCopy { get { return chkSaveCopy.IsChecked.GetValueOrDefault(); } }

        /// <summary>
        /// Gebruiker koos 'namens homeclub' (alleen zinvol in multi-club modus).
        /// </summary>
        public bool UseHomeClub { get; private set; }

        /// <summary>
        /// When non-null, the window reviews a composed mail and ApplyComposed writes the edits
        /// into this object.
        /// </summary>
        private Drabezo.TorveNo.BusinessLayer.Sales.ComposedMail _composed;
        /// <summary>
        /// Outer HTML captured once the editable document has loaded. It stays null if that step
        /// failed, and ApplyComposed then keeps the original body.
        /// </summary>
        private string _htmlAtStart;

        private MessageWindow()
        {
            InitializeComponent();
            // Keeps UseHomeClub in step with the sender choice, so it is true only when the
            // home-club option exists and is selected.
            cmbFrom.SelectionChanged += (s, e) =>
            {
                UseHomeClub = _hasHomeClubOption && cmbFrom.SelectedIndex == 0;
            };
        }

        /// <summary>
        /// SMS sent items hand the edited number and text back through ResendRequested, while mail
        /// sent items are resent by Send_Click itself.
        /// </summary>
        public static MessageWindow ForSentItem(SentItem aItem)
        {
            var w = new MessageWindow();
            w.ShowFrom(false);
            w.txtTo.Text = aItem.RecipientAddress;
            // Only a phone number (no '@') may be edited before resending; an e-mail address stays
            // fixed.
            w.txtTo.IsReadOnly = !IsSmsAddress(aItem.RecipientAddress);
            w.SetCcBcc(aItem.CCRecipientAddress, aItem.BCCRecipientAddress);
            w.SetSubject(aItem.Subject);

            w.SetBody(aItem.BodyForDisplay);
            w.AddAttachments(aItem.Files, aItem.AttachmentName, aItem.Attachment);

            // A recipient without '@' whose body looks like HTML still takes the mail branch.
            if (IsSmsAddress(aItem.RecipientAddress) && !IsHtml(aItem.BodyForDisplay))
            {
                w._isSms = true;
                w.lblSend.Text = T.Or("lblSendAgainCaption", "Opnieuw versturen");
                // The counter is filled here because SetBody ran while _isSms was still false.
                w.UpdateCount();
            }
            else
            {
                w.txtBody.IsReadOnly = true;
                // Storing the item routes Send_Click to MessageComposer.Resend instead of handing
                // the text back to the caller.
                w._sentMail = aItem;
                w.lblSend.Text = T.Or("lblSendAgainCaption", "Opnieuw versturen");
            }
            return w;
        }

        /// <summary>
        /// True nadat 'Opnieuw versturen' gelukt is.
        /// </summary>
        public bool MailResent { get; private set; }

        public static MessageWindow ForOutboxItem(OutboxItem aItem)
        {
            var w = new MessageWindow();
            w.ShowFrom(false);
            w.txtTo.Text = aItem.RecipientAddress;
            w.txtTo.IsReadOnly = true;
            w.SetCcBcc(aItem.CCRecipientAddress, aItem.BCCRecipientAddress);
            w.SetSubject(aItem.Subject);
            w.SetBody(aItem.Body);
            w.txtBody.IsReadOnly = true;
            w.AddAttachments(aItem.Files, aItem.AttachmentName, aItem.Attachment);
            // Outbox items cannot be sent from this window.
            w.btnSend.Visibility = Visibility.Collapsed;
            return w;
        }

        /// <summary>
        /// Antwoord op een ontvangen SMS, te versturen via homeclub of mobiel.
        /// </summary>
        public static MessageWindow ForSmsReply(string aTo, ConnectedUser aUser)
        {
            var w = new MessageWindow();
            w._isSms = true;
            w.ShowFrom(true);

            w.cmbFrom.Items.Add(T.Get("lblmobile"));

            bool multiClub = false;
            // Reading IsMultiClubMode may throw; any exception is treated as single-club mode.
            try { multiClub = aUser != null && aUser.IsMultiClubMode; } catch { }
            if (multiClub)
            {
                // Inserting at 0 puts the home club first, which is the index UseHomeClub depends
                // on. Multi-club mode yields [home club, mobile], otherwise only [mobile].
                w.cmbFrom.Items.Insert(0, T.Get("lblusehomeclub"));
                w._hasHomeClubOption = true;
            }
            w.cmbFrom.SelectedIndex = 0;
            // Selecting index 0 already triggers the handler; this line sets the default
            // explicitly: true in multi-club mode, false otherwise.
            w.UseHomeClub = w._hasHomeClubOption;

            w.txtTo.Text = aTo;
            w.txtTo.IsReadOnly = true;
            w.SetCcBcc(string.Empty, string.Empty);
            // A null subject hides the subject row, just as empty cc and bcc hide those rows.
            w.SetSubject(null);
            w.lstAttachments.Visibility = Visibility.Collapsed;
            w.UpdateCount();
            w.Loaded += (s, e) => w.txtBody.Focus();
            return w;
        }

        /// <summary>
        /// Nakijken van een opgestelde mail: cc, bcc en onderwerp zijn bewerkbaar.
        /// </summary>
        public static MessageWindow ForComposedMail(string aTo, ComposedMail aMail, ConnectedUser aUser)
        {
            var w = new MessageWindow();
            w._composed = aMail;
            w.ShowFrom(false);

            w.txtTo.Text = aTo ?? string.Empty;
            w.txtTo.IsReadOnly = true;
            w.txtCc.Text = aMail.CCRecipients ?? string.Empty;
            w.txtBcc.Text = aMail.BCCRecipients ?? string.Empty;

            w.txtCc.IsReadOnly = false;
            w.txtBcc.IsReadOnly = false;
            w.txtSubject.Text = aMail.Subject ?? string.Empty;
            w.txtSubject.IsReadOnly = false;

            w.SetBody(aMail.Body);

            if (IsHtml(aMail.Body))
            {
                // Na het laden het document bewerkbaar maken en de begin-HTML onthouden,
                // zodat we bij het verzenden zien of de gebruiker iets wijzigde.
                w.webBody.LoadCompleted += (s, e) =>
                {
                    try
                    {
                        dynamic doc = w.webBody.Document;
                        doc.designMode = "On";
                        w._htmlAtStart = (string)doc.documentElement.outerHTML;
                    }
                    catch (Exception ex)
                    {
                        DebugLog.Warn("mail aanpassen: " + ex.Message, "Mail");
                    }
                };
            }
            // Failures while loading the stored files are swallowed, so the mail still opens with
            // at most the single FileName/FileContent attachment.
            EmailFiles files = null;
            try
            {
                if (aMail.FileId.HasValue)
                    files = new EmailFiles(aUser, aMail.FileId.Value);
            }
            catch { }
            w.AddAttachments(files, aMail.FileName, aMail.FileContent);

            w.Loaded += (s, e) => w.txtSubject.Focus();
            return w;
        }

        /// <summary>
        /// Neemt de aanpassingen over in het te verzenden model. Geeft false terug
        /// bij een lege body of wanneer de HTML niet uitgelezen kon worden.
        /// </summary>
        private bool ApplyComposed()
        {
            _composed.Subject = txtSubject.Text;
            _composed.CCRecipients = txtCc.Text.Trim();
            _composed.BCCRecipients = txtBcc.Text.Trim();

            // The check uses the model's body, not the text box, because an HTML body is edited
            // inside the WebBrowser and txtBody is hidden then.
            if (IsHtml(_composed.Body))
            {
                try
                {
                    dynamic doc = webBody.Document;
                    string html = (string)doc.documentElement.outerHTML;

                    // Alleen overnemen wanneer er daadwerkelijk iets wijzigde.
                    if (_htmlAtStart != null && html != _htmlAtStart)
                        _composed.Body = html;
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("mail aanpassen: " + ex.Message, "Mail");
                    MessageDialog.Warn(this, ex.Message);
                    return false;
                }
            }
            else
            {
                // A blank plain-text body makes Send_Click return, so the window stays open
                // without a message.
                if (string.IsNullOrWhiteSpace(txtBody.Text))
                    return false;
                _composed.Body = txtBody.Text;
            }
            return true;
        }

        private static bool IsSmsAddress(string aAddress)
        {
            // Any non-empty address without '@' is treated as an SMS number; null or empty is not.
            return !string.IsNullOrEmpty(aAddress) && !aAddress.Contains("@");
        }

        private static bool IsHtml(string aText)
        {
            // Only a shape test: after trimming, the text must start with '<' and end with '>'. So
            // "<b>x</b>" counts as HTML, but "Hi <b>x</b>" is plain text.
            return !string.IsNullOrEmpty(aText) && aText.TrimStart().StartsWith("<") && aText.TrimEnd().EndsWith(">");
        }

        private void ShowFrom(bool aVisible)
        {
            lblFrom.Visibility = aVisible ? Visibility.Visible : Visibility.Collapsed;
            rowFrom.Visibility = aVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetCcBcc(string aCc, string aBcc)
        {
            // The cc and bcc rows are shown or hidden together: a non-empty cc with an empty bcc
            // still shows all four elements.
            bool visible = !string.IsNullOrEmpty(aCc) || !string.IsNullOrEmpty(aBcc);
            txtCc.Text = aCc ?? string.Empty;
            txtBcc.Text = aBcc ?? string.Empty;
            foreach (UIElement element in new UIElement[] { lblCc, txtCc, lblBcc, txtBcc })
                element.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetSubject(string aSubject)
        {
            bool visible = !string.IsNullOrEmpty(aSubject);
            txtSubject.Text = aSubject ?? string.Empty;
            lblSubject.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            txtSubject.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetBody(string aBody)
        {
            string body = aBody ?? string.Empty;
            if (IsHtml(body))
            {
                // HTML goes to the WebBrowser and the text box is hidden without being cleared.
                txtBody.Visibility = Visibility.Collapsed;
                webBody.Visibility = Visibility.Visible;

                // Tenzij het bericht zelf X-UA-Compatible zet, de WebBrowser in IE=edge laten renderen.
                string html = body.IndexOf("X-UA-Compatible", StringComparison.OrdinalIgnoreCase) < 0
                    ? "<meta http-equiv=\"X-UA-Compatible\" content=\"IE=edge\"><meta charset=\"utf-8\">" + body
                    : body;
                // The document is only available after LoadCompleted, which is why ForComposedMail
                // reads it in that handler.
                webBody.NavigateToString(html);
            }
            else
            {
                txtBody.Text = body;
            }
        }

        private void AddAttachments(EmailFiles aFiles, string aSingleName, byte[] aSingle)
        {
            var items = new List<Attachment>();
            // Errors while enumerating the collection are swallowed; files read before the error
            // stay in the list.
            try
            {
                if (aFiles != null)
                    foreach (EmailFile f in aFiles)
                        items.Add(new Attachment { Name = f.FileName, Content = f.Attachment });
            }
            catch { }
            // The single attachment comes after the collection and is added only when both its
            // name and its content are present.
            if (!string.IsNullOrEmpty(aSingleName) && aSingle != null)
                items.Add(new Attachment { Name = aSingleName, Content = aSingle });

            lstAttachments.ItemsSource = items;
            lstAttachments.Visibility = items.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Attachment_Click(object sender, RoutedEventArgs e)
        {
            // The Attachment comes from the Tag of the clicked element; any other sender, or an
            // attachment without content, is ignored.
            var att = (sender as FrameworkElement) != null ? (sender as FrameworkElement).Tag as Attachment : null;
            if (att == null || att.Content == null) return;
            try
            {
                // Each click writes into a new GUID-named folder under the temp directory, so two
                // attachments with the same name do not overwrite each other.
                string path = Path.Combine(Path.GetTempPath(), "TorveNo", Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(path);
                // Invalid file-name characters become underscores, so "a:b.pdf" turns into
                // "a_b.pdf"; a null name becomes "attachment".
                string name = Path.Combine(path, string.Join("_", (att.Name ?? "attachment").Split(Path.GetInvalidFileNameChars())));
                File.WriteAllBytes(name, att.Content);
                // UseShellExecute opens the file with the application associated with its
                // extension.
                Process.Start(new ProcessStartInfo(name) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(this, ex.Message);
            }
        }

        private void Body_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateCount();
        }

        private void UpdateCount()
        {
            if (!_isSms)
            {
                lblCount.Text = string.Empty;
                return;
            }
            // Counts plain characters against 640; for example, 12 typed characters show "12 /
            // 640".
            lblCount.Text = txtBody.Text.Length + " / 640";
        }

        private void Send_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order: composed mail first, then sent mail, and only otherwise the
            // reply or SMS path.
            if (_composed != null)
            {
                if (!ApplyComposed())
                    return;
                // Setting DialogResult closes the dialog; the edits are already in the
                // ComposedMail.
                DialogResult = true;
                return;
            }
            if (_sentMail != null)
            {
                // Resend does the sending itself; if it returns false, the window stays open and
                // no flag is set.
                if (MessageComposer.Resend(this, null, _sentMail))
                {
                    MailResent = true;
                    DialogResult = true;
                }
                return;
            }
            // An empty body or recipient leaves the window open without feedback.
            if (string.IsNullOrWhiteSpace(txtBody.Text) || string.IsNullOrWhiteSpace(txtTo.Text))
                return;
            // Het werkelijke versturen doet de beller.
            ResendRequested = true;
            DialogResult = true;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// One row of the attachment list; Content holds the raw bytes that Attachment_Click writes
        /// to disk.
        /// </summary>
        public sealed class Attachment
        {
            public string Name { get; set; }
            public byte[] Content { get; set; }
        }
    }

}
