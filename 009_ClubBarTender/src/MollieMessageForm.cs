/*
 * Creates an order for one member and amount, sends it to a card payment terminal, then polls the
 * order until it is paid or cancelled. The constructor only stores the member, amount and text.
 * The Load handler clears the message label and calls SendAmount, which creates and saves the
 * order and sends it to the terminal. Each timer tick, every 3000 ms as set in the designer,
 * blinks the picture and calls CheckOrder. CheckOrder reloads the order by id, closes with OK on
 * PAID, and on CANCELLED offers the close button. The fields _order and _cancelled carry this
 * state between ticks.
 */
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.IO.Ports;

namespace ClubBarTender
{
    public partial class MollieMessageForm : BasePopForm
    {
        /// <summary>
        /// Nothing is sent here; the order is created only when the form loads.
        /// </summary>
        public MollieMessageForm(int aMemberId, double aAmount, string aText) //CTOR
        {
            Load += MessageForm_Load;
            mBanksysAmount = 0;
            _cancelled = false;
            InitializeComponent();
            mMemberId = aMemberId;
            mBanksysAmount = aAmount;
            _text = aText;
        }
        /// <summary>
        /// Each call adds a new line, so messages pile up in the label until Load clears it.
        /// </summary>
        public void AddInfo(string aText)
        {
            this.lblMessage.Text += "\r\n" + aText;
        }
        /// <summary>
        /// The timer is stopped first so that no pending tick runs CheckOrder after the dialog is
        /// cancelled.
        /// </summary>
        internal override void btnCancel_Click(object sender, EventArgs e)
        {
            AddInfo("CANCELLED");
            Timer1.Stop();
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cursor = Cursors.Default;
            this.Close();
        }
        /// <summary>
        /// OK is never re-enabled in this class. The close button is only re-enabled after a
        /// terminal error or a cancelled order.
        /// </summary>
        private void MessageForm_Load(object sender, System.EventArgs e)
        {
            this.ToolStripHeader.Text = Translate("lblpaymentterminal");
            this.ToolStripHeader.Image = ClubBarTender.My.Resources.Resources.Credit_Card;
            this.ToolStripButton1.Visible = false;
            btnOK.Enabled = false;
            btnClose.Enabled = false;
            btnClose.Visible = true;

            this.lblMessage.Text = "";
            SendAmount();
            Timer1.Start();
        }
        public void CheckOrder()
        {
            // The timer is stopped during the reload so ticks cannot overlap. It restarts only
            // when there is no order yet or the status is neither PAID nor CANCELLED; for example,
            // a status of OPEN keeps polling.
            Timer1.Stop();
            if (_order != null)
            {
                _order = new Order(ConnectedUser, _order.Id);
                // The status text is compared case-sensitively with the enum name.
                if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(_order.Status, Order.OrderStatus.PAID.ToString(), false) == 0)
                {
                    AddInfo("Transaction PAID");
                    this.DialogResult = System.Windows.Forms.DialogResult.OK;
                    Close();
                    return;
                }
                else
                    if (Operators.CompareString(_order.Status, Order.OrderStatus.CANCELLED.ToString(), false) == 0)
                {
                    // The timer stays stopped here, so the dialog waits for the close button.
                    AddInfo(Translate("LBLCANCELLED"));
                    btnClose.Visible = true;
                    btnClose.Enabled = true;
                    _cancelled = true;
                    return;
                }

            }
            Timer1.Start();
        }

        private void SendAmount()
        {
            // The order is saved with a single item of quantity 1 at the full amount before it is
            // sent. For an order with id 57 and an empty text, the item text becomes "Order 57".
            _order = ConnectedUser.OrderFactory.Add(mMemberId, Club.Id, "", "TERMINAL", "", "");
            AddDebugLog(string.Format("Order {0} created", _order.Id), default(Color));
            if (_text.Length == 0)
                _text = string.Format("Order {0}", _order.Id);
            _order.AddOrderItem(Order.OrderItemType.POSITEM, 0, 1, System.Convert.ToDecimal(mBanksysAmount), _text, null, null, "", null);
            _order.Amount = (decimal)mBanksysAmount;
            _order.Update();
            AddInfo(Translate("LBLAMOUNT") + string.Format(": {0}", ConnectedUser.RoundMoneyCurrency(_order.Amount)));
            Drabezo.TorveNo.BusinessLayer.ReturnModel return_model;
            // A non-empty terminal id in the client settings takes priority over the
            // mollie_terminal_id parameter.
            if (ClientSettings.MollieTerminalId.Length > 0)
            {
                return_model = _order.SendToTerminal(ClientSettings.MollieTerminalId);
                AddInfo(Translate("lblConnectedTo", ClientSettings.MollieTerminalId, "", ""));
            }
            else
            {
                return_model = _order.SendToTerminal(GetParameterValue("mollie_terminal_id"));
                AddInfo(Translate("lblConnectedTo", GetParameterValue("mollie_terminal_id"), "", ""));

            }
            if (return_model.ReturnCode != ReturnCodes.OK)
            {
                // The close button is offered on error, but polling still starts below.
                AddInfo(string.Format("Error: {0}", return_model.Message));
                btnClose.Visible = true;
                btnClose.Enabled = true;
            }
            else
            {
                AddInfo(string.Format("Status: {0}", return_model.Message));
                // This hides the close button while the order is pending at the terminal.
                btnClose.Visible = false;
            }
            Timer1.Start();
        }

        private void Timer1_Tick(object sender, EventArgs e)
        {
            if (_cancelled)
            {
                this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
                Close();
            }
            // The picture toggles each tick, so it blinks at the timer interval.
            PictureBox1.Visible = !PictureBox1.Visible;
            CheckOrder();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // A closed dialog is not disposed, so polling is stopped here or it would go on.
            Timer1.Stop();
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }

        internal override ToolStripButton btnClose
        {
            get
            {
                return base.btnClose;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The Click handler is moved from the old button to the new one, so btnClose_Click
                // stays attached exactly once.
                EventHandler eventHandler = this.btnClose_Click;
                var tempBtn = base.btnClose;

                if (tempBtn != null)
                {
                    tempBtn.Click -= eventHandler;
                }
                base.btnClose = value;
                tempBtn = base.btnClose;
                if (tempBtn != null)
                {
                    tempBtn.Click += eventHandler;
                }
            }
        }
        private readonly int mMemberId;
        internal double mBanksysAmount;
        /// <summary>
        /// This is null until SendAmount runs, and CheckOrder skips the reload while it is null.
        /// </summary>
        public Order _order = null;
        bool _cancelled;
        public string _text;
    }
}
