/*
 * Runs one card purchase on a network payment terminal from a modal form and records its progress
 * in a transaction table. Loading the form creates or reuses a transaction row, then SendAmount
 * opens a new terminal client and sends the amount in cents. Incoming terminal messages are passed
 * to the UI thread and classified by ProcessMessage, which sets DialogResult to OK or Cancel and
 * closes the form. All paths share one client field that DisconnectClient tears down, whether on
 * cancel, on failure or when the form closes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using PayWorld.API;
using PayWorld.API.Messages.Pos;

namespace ClubBarTender
{
    public partial class BankTerminalPaxForm
    {
        /// <summary>
        /// Id of the transaction row all status updates target; 0 means none yet, in which case
        /// Me_Load inserts one.
        /// </summary>
        internal int mTransid = 0;
        /// <summary>
        /// Amount in euros; SendAmount converts it to whole cents.
        /// </summary>
        internal double mBanksysAmount = 0;
        private readonly string mTicketBanksys = string.Empty;
        internal Drabezo.TorveNo.DataLayer.DLPos.STTRANSACTIONRow mTransactionRow;
        private readonly string mText;
        private readonly int mMemberId;
        private readonly bool mShowMessages;
        /// <summary>
        /// The only live terminal connection; it is null when no connection is open, and SendAmount
        /// replaces it on each send.
        /// </summary>
        private PayWorldTcpClient _activePayWorldClient;

        public BankTerminalPaxForm(string aDescription, int aMemberId, double aAmount, bool aShowMessages, int aTransactionId = 0)
        {
            // The handlers are wired before InitializeComponent, so loading and closing always
            // reach Me_Load and the disconnect in BankTerminalPaxForm_Closing.
            Load += new EventHandler(Me_Load);
            Closing += new CancelEventHandler(BankTerminalPaxForm_Closing);
            AddDebugLog("BankTerminalPaxForm.New()");
            InitializeComponent();
            mText = aDescription;
            lblMessage.Text = aDescription;
            mMemberId = aMemberId;
            mBanksysAmount = aAmount;
            mShowMessages = aShowMessages;
            mTransid = aTransactionId;
        }

        public void AddInfo(string aText)
        {
            // Adds each message as a new line below the existing label text, so the label keeps a
            // running history.
            lblMessage.Text = lblMessage.Text + "\r\n" + aText;
            AddDebugLog(aText);
        }

        internal override void btnCancel_Click(object sender, EventArgs e)
        {
            AddDebugLog("BankTerminalPaxForm.btnCancel_Click()");
            DisconnectClient();
            // Marks the row cancelled with -1 only if a row exists; with id 0 nothing is written.
            if (mTransid > 0)
                ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(DateAndTime.Now, My.MyProject.Computer.Name, "", "", Translate("LBLCANCELLED"), -1, "", "Pax", mTransid);

            DialogResult = DialogResult.Cancel;
            Cursor = Cursors.Default;
            Close();
        }

        /// <summary>
        /// Each teardown step has its own try block, so a failure in one still lets the next run.
        /// The field is cleared at the end, so a second call returns at once, as when cancel is
        /// followed by the Closing handler.
        /// </summary>
        private void DisconnectClient()
        {
            if (_activePayWorldClient is null)
                return;
            try
            {
                _activePayWorldClient.ContinueListening = false;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                AddDebugLog(ex);
                ProjectData.ClearProjectError();
            }

            try
            {
                _activePayWorldClient.Abort("Disconnect");
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                AddDebugLog(ex);
                ProjectData.ClearProjectError();
            }

            try
            {
                _activePayWorldClient.Dispose();
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                AddDebugLog(ex);
                ProjectData.ClearProjectError();
            }

            // Cleared even if Abort or Dispose threw, so the failed client is never reused.
            _activePayWorldClient = null;
        }

        private void Me_Load(object sender, EventArgs e)
        {
            ToolStripHeader.Text = "Pax Terminal";
            ToolStripHeader.Image = My.Resources.Resources.Credit_Card;
            Timer1.Start();
            AddInfo(Translate("LBLNOTCONNECTED"));
            // With no terminal IP configured, the form only shows a hint: no row is created and
            // nothing is sent.
            if (ClientSettings.BankTerminalIp.Length == 0)
                AddInfo("Please provide IP address bank terminal in ini-file [io] section.");
            else
            {
                if (mTransid == 0)
                {
                    // Before inserting, rows for this computer name are passed to
                    // UpdateSetCancelled, so only the new row is left to track.
                    ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateSetCancelled(My.MyProject.Computer.Name);
                    int? id = ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.Insert(mMemberId, (decimal)mBanksysAmount, DateAndTime.Now, CurrentEmployee.FullName, My.MyProject.Computer.Name,
                        Club.Id, default, My.MyProject.Computer.Name, "", "", "", 0, "Pax", "");
                    // If Insert returns null, mTransid stays 0 and SendAmount still sends the
                    // amount.
                    if (id is object)
                    {
                        mTransid = (int)id;
                        AddDebugLog("New transaction Id: " + mTransid);
                    }
                }
                else
                {
                    AddDebugLog("Existing transaction Id: " + mTransid);
                }

                SendAmount();
            }
        }

        private void SendAmount()
        {
            AddDebugLog("BankTerminalPaxForm.SendAmount()");
            // Rounds to whole cents: 12.5 gives 1250. The checked cast throws on a negative
            // amount; this line sits outside the try below, so the exception leaves SendAmount.
            ulong paxAmount = checked((ulong)Math.Round(mBanksysAmount * 100d));
            var request = new FinancialTrxRequest
            {
                posId = ClientSettings.PosPointId.ToString(),
                trxData = new TransactionData
                {
                    amount = paxAmount,
                    currency = CurrencyType.EUR,
                    transactionType = PayWorld.API.Helpers.TransactionType.Purchase
                }
            };
            // Writes status 1 and the main form's current error text before the connection is
            // opened.
            ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(default, My.MyProject.Computer.Name, "", "", My.MyProject.Forms.Main.mBanksysError, 1, "", "Pax", mTransid);
            try
            {
                // Drops any earlier connection, so only one client ever listens.
                DisconnectClient();
                _activePayWorldClient = new PayWorldTcpClient(ClientSettings.BankTerminalIp, 50000, 60000);
                AddInfo(Translate("lblConnectedTo", ClientSettings.BankTerminalIp, "", ""));
                // The handler is attached before the request goes out, so a quick reply from the
                // terminal is not missed.
                _activePayWorldClient.MessageReceived += PayWorldClient_MessageReceived;
                _activePayWorldClient.SendMessage(PayWorld.API.Helpers.XmlHelper.PosXmlSerialize(request));
                AddInfo($"Transaction {mTransid} sent to {ClientSettings.BankTerminalIp}");
            }
            catch (Exception ex)
            {
                // A connect or send failure writes -1 with the exception text, tears down the
                // client and closes the form with Cancel.
                ProjectData.SetProjectError(ex);
                ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(DateAndTime.Now, My.MyProject.Computer.Name, "", "", ex.Message, -1, "", "Pax", mTransid);
                AddDebugLog(ex);
                DisconnectClient();
                if (mShowMessages)
                    ShowStandardError(ex, "", "");
                DialogResult = DialogResult.Cancel;
                Close();
                ProjectData.ClearProjectError();
            }
        }

        private void PayWorldClient_MessageReceived(object sender, EventArgs e)
        {
            AddDebugLog("PayWorldClient_MessageReceived");
            // Reads the text from the client that raised the event, not from the field, which a
            // later send may have replaced.
            string msg = ((PayWorldTcpClient)sender).LastMassageReveived;
            // Printer notifications are dropped here and never reach ProcessMessage.
            if (msg.Contains("printerNotification"))
                return;
            // Invoke runs ProcessMessage on the form's UI thread and blocks this handler until it
            // returns, so form controls are only touched from that thread.
            Invoke(new UpdateProgressDelegate(ProcessMessage), msg);
        }

        internal delegate void UpdateProgressDelegate(string message);

        private void ProcessMessage(string message)
        {
            AddDebugLog(message);
            // Anything that is not an XML document is only logged.
            if (string.IsNullOrEmpty(message) || !message.StartsWith("<?xml"))
                return;
            try
            {
                string err = "";
                // All tag checks are case-insensitive. The error check comes first, so a message
                // that also contains a display notification is still treated as an error.
                if (message.ToLower().Contains("errornotification"))
                {
                    try
                    {
                        var sErr = PayWorld.API.Helpers.XmlHelper.PosXmlDeserialize<ErrorNotification>(message);
                        err = sErr.errorText;
                    }
                    catch (Exception)
                    {
                        // If the error cannot be parsed, the raw XML itself becomes the error
                        // text.
                        err = message;
                    }

                    _activePayWorldClient.ContinueListening = false;
                    AddDebugLog(err);
                    // The row gets the error text before the empty-text fallback below, so an
                    // empty error is stored as an empty string.
                    ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(DateAndTime.Now, My.MyProject.Computer.Name, "", "", err, -1, "", "Pax", mTransid);
                    if (string.IsNullOrEmpty(err))
                        err = "ERROR";
                    if (mShowMessages)
                    {
                        MessageBox.Show(err, "Pax Terminal", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }

                    AddInfo(err);
                    DialogResult = DialogResult.Cancel;
                    Close();
                }
                else if (message.ToLower().Contains("displaynotification"))
                {
                    // A display notification ends the payment only when it contains one of these
                    // two success texts in any case; any other display text keeps the client
                    // listening for the next message.
                    if (message.ToUpper().Contains("TRANSACTION OK") || message.ToUpper().Contains("TRANSACTIE OK"))
                    {
                        _activePayWorldClient.ContinueListening = false;
                        AddDebugLog("Transaction PAID");
                        My.MyProject.Forms.Main.mBanksysBrand = "";
                        My.MyProject.Forms.Main.mBanksysCard = "";
                        My.MyProject.Forms.Main.mBanksysError = "";
                        AddInfo(message);
                        // The brand and card arguments are the two fields just set to empty
                        // strings, so the row is written with status 2 and empty brand and card.
                        ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(DateAndTime.Now, My.MyProject.Computer.Name, My.MyProject.Forms.Main.mBanksysBrand,
                            My.MyProject.Forms.Main.mBanksysCard, "", 2, "", "Pax", mTransid);
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                    else
                    {
                        _activePayWorldClient.ContinueListening = true;
                    }
                }
                else if (message.ToLower().Contains("financialtrxresponse"))
                {
                    // Success is tested on the raw text for a zero result element. Any other
                    // result, including a missing element, counts as declined.
                    if (message.ToLower().Contains("<trxresult>0</trxresult>"))
                    {
                        _activePayWorldClient.ContinueListening = false;
                        AddDebugLog("Transaction PAID");
                        My.MyProject.Forms.Main.mBanksysBrand = "";
                        My.MyProject.Forms.Main.mBanksysCard = "";
                        My.MyProject.Forms.Main.mBanksysError = "";
                        AddInfo(message);
                        ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(DateAndTime.Now, My.MyProject.Computer.Name, My.MyProject.Forms.Main.mBanksysBrand,
                            My.MyProject.Forms.Main.mBanksysCard, "", 2, "", "Pax", mTransid);
                        DialogResult = DialogResult.OK;
                        Close();
                    }
                    else
                    {
                        AddDebugLog("Transaction DECLINED");
                        AddInfo("Transaction declined");
                        // On a decline the client stops listening and the form closes with Cancel.
                        _activePayWorldClient.ContinueListening = false;
                        if (mShowMessages)
                        {
                            MessageBox.Show("Transaction DECLINED", "Pax Terminal", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }

                        DialogResult = DialogResult.Cancel;
                        Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception while handling a message only appears in the label and the log; the
                // form stays open and the client is not torn down.
                ProjectData.SetProjectError(ex);
                AddInfo("Error: " + ex.Message);
                AddDebugLog(ex);
                ProjectData.ClearProjectError();
            }
        }

        private void Timer1_Tick(object sender, EventArgs e)
        {
            // Each tick flips the picture's visibility, which makes it blink while the form waits.
            PictureBox1.Visible = !PictureBox1.Visible;
        }

        private void BankTerminalPaxForm_Closing(object sender, CancelEventArgs e)
        {
            AddDebugLog("BankTerminalPaxForm.Closing()");
            // Covers every way the form can close, including the Close calls in ProcessMessage and
            // SendAmount, so no client outlives the form.
            DisconnectClient();
        }
    }
}
