namespace ClubBarTender
{
    public partial class BarLayoutCtrl : BaseCtrl
    {
        private void txtFilterMemberTables_TextChanged(object sender, System.EventArgs e)
        {
            SetFilter();
        }

        private void DataGridViewMemberTables_RowPostPaint(object sender, global::System.Windows.Forms.DataGridViewRowPostPaintEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                int memberId = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(DataGridViewMemberTables.Rows[e.RowIndex].Cells[this.member_id.Name].Value);
                global::Drabezo.TorveNo.BusinessLayer.Member member = GetMemberCached(memberId);
                if (member.Present)
                    e.Graphics.DrawImage(global::ClubBarTender.My.Resources.Resources.greenball1, e.RowBounds.Location.X + 2, e.RowBounds.Location.Y + 20);
            }
        }

        private void SetFilter()
        {
            if (txtFilterMemberTables.Text.Length > 0)
            {
                foreach (global::System.Windows.Forms.DataGridViewRow row in DataGridViewMemberTables.Rows)
                {
                    if ((row.Cells["fullname"].Value.ToString()).ToUpper().Contains(txtFilterMemberTables.Text.ToUpper().Trim()))
                        row.Visible = true;
                    else
                        row.Visible = false;
                }
            }
            else
            {
                foreach (global::System.Windows.Forms.DataGridViewRow row in DataGridViewMemberTables.Rows)
                    row.Visible = true;
            }
        }

        public delegate void AddItemEventHandler(global::Drabezo.TorveNo.BusinessLayer.PosItem aItem);

        public delegate void AddSubscritionItemEventHandler(int aPaySequenceNo, string aName,
            decimal aAmount, decimal aVat, int aRevenueId, bool aRevenue);
        public delegate void ShowOtherPanelEventHandler();
    }
}
