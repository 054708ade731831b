using System;
using System.Drawing;
using System.Windows.Forms;

namespace ClubBarTender
{
	/// <summary>
	/// A message on the till's touch screen. With aOnlyOk it only informs (OK); otherwise it asks,
	/// and OK or Cancel is the answer (DialogResult). The second form shows a payment: the text,
	/// the amount to pay, the money received and the change.
	/// </summary>
	public class MessageForm : BasePopForm
	{
		private readonly bool mOnlyOk;
		private readonly Label lblMessage;

		public MessageForm(string aText, bool aOnlyOk = false)
		{
			mOnlyOk = aOnlyOk;
			lblMessage = new Label
			{
				Dock = DockStyle.Fill,
				Font = new Font("Segoe UI", 20f),
				ForeColor = Color.White,
				TextAlign = ContentAlignment.MiddleCenter,
				Text = aText
			};
			Controls.Add(lblMessage);
			lblMessage.BringToFront();
			Name = "MessageForm";
			Load += MessageForm_Load;
		}

		public MessageForm(string aText, string aTotalLabel, string aReceivedLabel, string aReturnLabel, string aTotal, string aReceived, string aReturned)
			: this(aText + Environment.NewLine + Environment.NewLine
				+ aTotalLabel + ": " + aTotal + Environment.NewLine
				+ aReceivedLabel + ": " + aReceived + Environment.NewLine
				+ aReturnLabel + ": " + aReturned, true)
		{
		}

		private void MessageForm_Load(object sender, EventArgs e)
		{
			ToolStripHeader.Text = Translate("ttlTorveNo");
			ToolStripLabel1.Visible = false;
			ToolStripSeparator1.Visible = false;
			ToolStripTextBox1.Visible = false;
			btnClear.Visible = false;
			NumKeyboard.Visible = false;
			KeyBoardPanel.Visible = false;
			PictureTop.Visible = false;
			btnOK.Visible = true;
			btnClose.Visible = !mOnlyOk;
			btnOK.Select();
		}
	}
}
