/*
 * Waits on screen while another process handles a card transaction, polling its row by id on every
 * timer tick. CheckTransaction shows who is processing the row and asks Main to re-send the debit
 * request while the row is still open. It closes the form with OK once the status is anything
 * else. Cancel loads the row if needed and writes status -1.
 */
using System;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
    public partial class BanksysMessageForm
    {
        private readonly string mText;
        /// <summary>
        /// Id of the polled row. mTransactionRow caches the last single row read for it.
        /// </summary>
        internal int mTransactionId;
        internal Drabezo.TorveNo.DataLayer.DLPos.STTRANSACTIONRow mTransactionRow;

        public BanksysMessageForm(string aDescription, int aTransactionId)
        {
            Load += new EventHandler(MessageForm_Load);
            InitializeComponent();
            mText = aDescription;
            lblMessage.Text = aDescription;
            mTransactionId = aTransactionId;
        }

        public void AddInfo(string aText)
        {
            lblMessage.Text = lblMessage.Text + "\r\n" + aText;
        }

        internal override void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel can come before any tick has loaded the row, so it is fetched here. If no
            // single row matches, nothing is written.
            if (mTransactionRow is null)
            {
                var table = new Drabezo.TorveNo.DataLayer.DLPos.STTRANSACTIONDataTable();
                ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.FillById(table, mTransactionId);
                if (table.Rows.Count == 1)
                    mTransactionRow = table[0];
            }

            if (mTransactionRow is object)
                ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(DateAndTime.Now, My.MyProject.Computer.Name, "", "", Translate("LBLCANCELLED"), -1,
                    mTransactionRow.serial_no, mTransactionRow.model, mTransactionRow.transaction_id);

            DialogResult = DialogResult.Cancel;
            Cursor = Cursors.Default;
            Close();
        }

        private void MessageForm_Load(object sender, EventArgs e)
        {
            ToolStripHeader.Text = "Banksys";
            ToolStripHeader.Image = My.Resources.Resources.Credit_Card;
            Timer1.Start();
        }

        private void CheckTransaction()
        {
            // Without a working SQL connection the tick does nothing, and the form keeps waiting.
            if (!TestConnection.TestSqlConnection())
                return;
            var table = new Drabezo.TorveNo.DataLayer.DLPos.STTRANSACTIONDataTable();
            ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.FillById(table, mTransactionId);
            if (table.Rows.Count == 1)
            {
                mTransactionRow = table[0];
                // While processing, the message shows the model and processed_by, or only
                // processed_by when model is empty.
                if (mTransactionRow.transaction_status == (int)TransactionStatus.InProcessing) // started
                {
                    if (mTransactionRow.model.Length > 0)
                    {
                        lblMessage.Text = mText + "\r\nProcessing by " + mTransactionRow.model + " on [" + mTransactionRow.processed_by + "]..";
                    }
                    else
                    {
                        lblMessage.Text = mText + "\r\nProcessing by " + mTransactionRow.processed_by + "..";
                    }
                }
                else if (mTransactionRow.transaction_status == (int)TransactionStatus.Open || mTransactionRow.transaction_status == (int)TransactionStatus.InProcessing) // not started
                {
                    // For an open row the debit message goes to Main on every tick until the
                    // status changes.
                    lblMessage.Text = mText + "\r\nTransaction not started or other transaction in progress..";
                    My.MyProject.Application.AddDebugLog("Transaction not started (Re-sending UDP message)..");
                    My.MyProject.Forms.Main.SendMessage("", "BANKSYS DEBIT", 11001);
                }
                else
                {
                    // Any other status counts as finished. The timer is stopped before closing, so
                    // no further poll runs.
                    Timer1.Stop();
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            else
            {
                // A missing or duplicated row keeps the timer running and the form open, showing
                // this text.
                My.MyProject.Application.AddDebugLog("Transaction not found!");
                lblMessage.Text = mText + "\r\nTransaction not found!";
            }
        }

        private void Timer1_Tick(object sender, EventArgs e)
        {
            CheckTransaction();
            PictureBox1.Visible = !PictureBox1.Visible;
        }
    }
}
