using System;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubServer
{
    /// <summary>
    /// The history of the server's log (General.STSERVICELOGGING): the rows of the last days, newest
    /// first, with the number of days to show and a button that empties the log.
    /// </summary>
    public class ServiceLoggingForm : Form
    {
        private readonly DataGridView mGrid = new DataGridView();
        private readonly NumericUpDown mDays = new NumericUpDown();
        private readonly Button mDeleteAll = new Button();
        private ServiceLoggings mLoggings;

        public ServiceLoggingForm()
        {
            Text = "Service logging";
            Width = 900;
            Height = 600;
            StartPosition = FormStartPosition.CenterScreen;

            var lTop = new FlowLayoutPanel() { Dock = DockStyle.Top, Height = 34 };
            mDays.Minimum = 1;
            mDays.Maximum = 365;
            mDays.Value = 1;
            mDays.Width = 60;
            mDays.ValueChanged += (s, e) => LoadRows();
            mDeleteAll.Text = "Delete all";
            mDeleteAll.AutoSize = true;
            mDeleteAll.Click += DeleteAll_Click;
            lTop.Controls.Add(new Label() { Text = "Days", AutoSize = true, Padding = new Padding(0, 6, 0, 0) });
            lTop.Controls.Add(mDays);
            lTop.Controls.Add(mDeleteAll);

            mGrid.Dock = DockStyle.Fill;
            mGrid.ReadOnly = true;
            mGrid.AllowUserToAddRows = false;
            mGrid.AllowUserToDeleteRows = false;
            mGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            Controls.Add(mGrid);
            Controls.Add(lTop);

            Load += (s, e) => LoadRows();
        }

        private void LoadRows()
        {
            try
            {
                mLoggings = new ServiceLoggings(ClubServer.My.MyProject.Application.ConnectedUser, (int)mDays.Value);
                var lView = mLoggings.GetData().DefaultView;
                lView.Sort = "created_on DESC";
                mGrid.DataSource = lView;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void DeleteAll_Click(object sender, EventArgs e)
        {
            if (mLoggings is null || MessageBox.Show("Delete the whole service log?", Text, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            mLoggings.DeleteAll();
            LoadRows();
        }
    }
}
