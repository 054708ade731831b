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
                int member_id = global::Microsoft.VisualBasic.CompilerServices.Conversions.ToInteger(DataGridViewMemberTables.Rows[e.RowIndex].Cells[this.member_id.Name].Value);
                global::Drabezo.TorveNo.BusinessLayer.Member m = GetMemberCached(member_id);
                if (m.Present)
                    e.Graphics.DrawImage(global::ClubBarTender.My.Resources.Resources.greenball1, e.RowBounds.Location.X + 2, e.RowBounds.Location.Y + 20);
            }
        }

        private void SetFilter()
        {
            if (txtFilterMemberTables.Text.Length > 0)
            {
                foreach (global::System.Windows.Forms.DataGridViewRow r in DataGridViewMemberTables.Rows)
                {
                    if ((r.Cells["fullname"].Value.ToString()).ToUpper().Contains(txtFilterMemberTables.Text.ToUpper().Trim()))
                        r.Visible = true;
                    else
                        r.Visible = false;
                }
            }
            else
            {
                foreach (global::System.Windows.Forms.DataGridViewRow r in DataGridViewMemberTables.Rows)
                    r.Visible = true;
            }
        }

        public delegate void AddItemEventHandler(global::Drabezo.TorveNo.BusinessLayer.PosItem aItem);

        public delegate void AddSubscritionItemEventHandler(int aPaySequenceNo, string aName,
            decimal aAmount, decimal aVat, int aRevenueId, bool aRevenue);
        public delegate void ShowOtherPanelEventHandler();
    }
}
