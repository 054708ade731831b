using System;
using System.Drawing;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubBarTender
{
	/// <summary>
	/// The members checked in today (MemberCheckIns.GetBartenderCheckIns); the one
	/// chosen (OK or a double tap) becomes the member of the sale.
	/// </summary>
	public class CheckInTodayListForm : BasePopForm
	{
		private readonly DataGridView DataGridViewCheckIns;

		public CheckInTodayListForm()
		{
			DataGridViewCheckIns = new DataGridView
			{
				Dock = DockStyle.Fill,
				Font = new Font("Segoe UI", 14f),
				Name = "DataGridViewCheckIns"
			};
			DataGridViewCheckIns.Columns.Add("member_id", "#");
			DataGridViewCheckIns.Columns.Add("full_name", "");
			DataGridViewCheckIns.Columns.Add("check_in", "");
			DataGridViewCheckIns.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			DataGridViewCheckIns.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) btnOK_Click(s, e); };
			Controls.Add(DataGridViewCheckIns);
			DataGridViewCheckIns.BringToFront();
			Name = "CheckInTodayListForm";
			Load += CheckInTodayListForm_Load;
		}

		private void CheckInTodayListForm_Load(object sender, EventArgs e)
		{
			ToolStripHeader.Text = Translate("NodeSearchCheckIn");
			ToolStripHeader.Image = My.Resources.Resources.FindUser;
			ToolStripLabel1.Visible = false;
			ToolStripSeparator1.Visible = false;
			ToolStripTextBox1.Visible = false;
			btnClear.Visible = false;
			NumKeyboard.Visible = false;
			KeyBoardPanel.Visible = false;
			PictureTop.Visible = false;
			btnOK.Visible = true;
			My.MyProject.Application.InitDatawindow(DataGridViewCheckIns);
			DataGridViewCheckIns.Columns[1].HeaderText = Translate("lblname");
			DataGridViewCheckIns.Columns[2].HeaderText = Translate("lbltime");
			var lCheckIns = new MemberCheckIns(ConnectedUser).GetBartenderCheckIns(Club.Id);
			if (lCheckIns is null)
				return;
			foreach (var lCheckIn in lCheckIns)
				DataGridViewCheckIns.Rows.Add(lCheckIn.MemberId, lCheckIn.FullName, lCheckIn.CheckInTime.ToString("HH:mm"));
		}

		internal override void btnOK_Click(object sender, EventArgs e)
		{
			if (DataGridViewCheckIns.SelectedRows.Count > 0)
			{
				string lMemberId = Convert.ToString(DataGridViewCheckIns.SelectedRows[0].Cells[0].Value);
				base.btnOK_Click(sender, e);
				My.MyProject.Forms.Main.CheckIn(lMemberId, false, false, false);
				return;
			}
			base.btnOK_Click(sender, e);
		}
	}
}
