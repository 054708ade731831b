using System;
using System.Drawing;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubBarTender
{
	/// <summary>
	/// The details of the member of the sale: picture, name, address, mobile, e-mail, current
	/// subscription, check-in status, note and a block message when he is blocked.
	/// </summary>
	public class MemberDetailsForm : BasePopForm
	{
		private readonly Member mMember;
		private readonly Label lblDetails;

		public MemberDetailsForm(Member aMember)
		{
			mMember = aMember;
			lblDetails = new Label
			{
				Dock = DockStyle.Fill,
				Font = new Font("Segoe UI", 16f),
				ForeColor = Color.White,
				Padding = new Padding(20),
				TextAlign = ContentAlignment.TopLeft
			};
			Controls.Add(lblDetails);
			lblDetails.BringToFront();
			Name = "MemberDetailsForm";
			Load += MemberDetailsForm_Load;
		}

		private static string Line(string aLabel, string aValue)
		{
			return aLabel + ": " + (string.IsNullOrWhiteSpace(aValue) ? "_ _" : aValue) + Environment.NewLine;
		}

		private void MemberDetailsForm_Load(object sender, EventArgs e)
		{
			ToolStripHeader.Text = mMember.FullName;
			ToolStripHeader.Image = My.Resources.Resources.FindUser;
			ToolStripLabel1.Visible = false;
			ToolStripSeparator1.Visible = false;
			ToolStripTextBox1.Visible = false;
			btnClear.Visible = false;
			NumKeyboard.Visible = false;
			KeyBoardPanel.Visible = false;
			btnOK.Visible = true;
			PictureTop.Visible = true;
			PictureTop.SizeMode = PictureBoxSizeMode.Zoom;
			PictureTop.Image = mMember.Image;
			lblDetails.Text = Line("#", mMember.MemberId.ToString())
				+ Line(Translate("lblname"), mMember.FullName)
				+ Line(Translate("lbladdress"), mMember.FullAddress)
				+ Line(Translate("lblmobile"), mMember.MobileNumber)
				+ Line(Translate("lblemail"), mMember.EmailAddress)
				+ Line(Translate("lblsubscription"), mMember.CurrentSub)
				+ Line(Translate("lblstatus"), mMember.CheckInMultiMessageLine)
				+ Line(Translate("lblnote"), mMember.Note)
				+ (mMember.Blocked ? Environment.NewLine + mMember.BlockMessage : string.Empty);
			lblDetails.ForeColor = mMember.Blocked ? Color.OrangeRed : Color.White;
		}
	}
}
