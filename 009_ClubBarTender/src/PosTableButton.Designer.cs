using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Timers;
using System.Windows.Forms;
namespace ClubBarTender
{
    [DesignerGenerated()]
    public partial class PosTableButton : System.Windows.Forms.Button
    {

        // Control overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components is object)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.ResumeLayout(false);
        }
        public PosTable PosTable;
        private readonly bool mShow = true;

        // Methods and functions go here
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }
        private decimal mTotal;
        public bool IsSelected = false;
        public PosTableButton(PosTable aPosTable, DLPos.STPOSTABLEITEMDataTable aItems)
        {
            base.Paint += new PaintEventHandler(button_Paint);
            this.SizeChanged += new EventHandler(PosTableButton_SizeChanged);

            // This call is required by the Windows Form Designer.
            InitializeComponent();
            PosTable = aPosTable;
            if (Screen.PrimaryScreen.Bounds.Width < 1280)
                this.Font = ClubBarTender.My.MyProject.Application.FontTahoma8Regular;
            this.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            SetLayout();
            RefreshItems(aItems);
        }

        public void RefreshItems(DLPos.STPOSTABLEITEMDataTable aItems = null)
        {
            mTotal = 0.0m;
            if (aItems is null)
            {
                PosTable.RefreshItems();
                aItems = PosTable.Items;
            }

            foreach (var o in aItems)
            {
                if (o.table_id == PosTable.Id)
                    mTotal = decimal.Add(mTotal, o.amount);
            }
            this.Invalidate();
        }

        public PosTableButton(int aPosTableId)
        {
            base.Paint += new PaintEventHandler(button_Paint);
            this.SizeChanged += new EventHandler(PosTableButton_SizeChanged);

            // This call is required by the Windows Form Designer.
            InitializeComponent();
            PosTable = ClubBarTender.My.MyProject.Application.ConnectedUser.PosTables.FindById(aPosTableId);
            SetLayout();
            RefreshItems();
        }
        internal void SetLayout()
        {
            this.FlatStyle = FlatStyle.Flat;
            this.BackgroundImageLayout = ImageLayout.Stretch;
            this.BackColor = System.Drawing.Color.Transparent;
            if (PosTable.LayoutType == 1)
                this.BackgroundImage = ClubBarTender.My.Resources.Resources.table2;
            else if (PosTable.LayoutType == 2)
                this.BackgroundImage = ClubBarTender.My.Resources.Resources.table2V;
            else if (PosTable.LayoutType == 3)
                this.BackgroundImage = ClubBarTender.My.Resources.Resources.table4;
            else if (PosTable.LayoutType == 4)
                this.BackgroundImage = ClubBarTender.My.Resources.Resources.table2x2;
            else if (PosTable.LayoutType == 5)
                this.BackgroundImage = ClubBarTender.My.Resources.Resources.table2x2V;
            else if (PosTable.LayoutType == 6)
                this.BackgroundImage = ClubBarTender.My.Resources.Resources.table6;
            else if (PosTable.LayoutType == 7)
                this.BackgroundImage = ClubBarTender.My.Resources.Resources.table6V;
            else if (PosTable.LayoutType == 8)
                this.BackgroundImage = ClubBarTender.My.Resources.Resources.table4R;
            else if (PosTable.LayoutType == 9)
                this.BackgroundImage = ClubBarTender.My.Resources.Resources.table2R;
            else if (PosTable.LayoutType == 10)
                this.BackgroundImage = ClubBarTender.My.Resources.Resources.Flower;
            else if (PosTable.LayoutType == 11)
                this.BackgroundImage = ClubBarTender.My.Resources.Resources.Plant;
            else if (PosTable.LayoutType == 12)
                this.BackgroundImage = ClubBarTender.My.Resources.Resources.table2RV;
            else
            {
                this.BackgroundImage = PosTable.Picture;
            }

            if (PosTable.HasColor)
                this.BackColor = System.Drawing.Color.FromArgb((int)PosTable.Color);
            if (this.BackgroundImage != null)
                this.FlatAppearance.BorderSize = 0;
            this.FlatAppearance.MouseOverBackColor = System.Drawing.Color.DarkGray;
            this.FlatAppearance.MouseDownBackColor = System.Drawing.Color.DarkGray;
        }

        public override string Text
        {
            get
            {
                if (PosTable.Data.RowState == DataRowState.Detached | PosTable.Data.RowState == DataRowState.Deleted)
                    return string.Empty;
                else if (PosTable.Active == false)
                {
                    return string.Empty;
                }
                else
                    return string.Empty;
            }

            set
            {
                PosTable.Description = value;
            }
        }

        private void button_Paint(object sender, PaintEventArgs e)
        {
            var button = (PosTableButton)sender;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            if (decimal.Compare(mTotal, 0.0m) != 0)
                e.Graphics.DrawString(decimal.Round(mTotal, ClubBarTender.My.MyProject.Application.ConnectedUser.NumberOfDecimals).ToString(), button.Font, Brushes.Red, 5f, 2f);
            if ((bool)PosTable.Active)
            {
                var format = new StringFormat() { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                var rectText = new RectangleF(3f, 3f, checked(this.Width - 3), checked(this.Height - 3));
                e.Graphics.DrawString(PosTable.Description, button.Font, Brushes.Black, rectText, format);
            }

            if (PosTable.LayoutType > 0 & IsSelected)
            {
                var p = new Pen(Brushes.Black, 1);
                if ((this.Height < 60))
                    ClubBarTender.My.MyProject.Application.DrawRoundedRectangle(e.Graphics, 0, 0, this.Width, this.Height, p);
                else
                {
                    ClubBarTender.My.MyProject.Application.DrawRoundedRectangle(e.Graphics, 0, 0, this.Width, this.Height, p);
                }

                p.Dispose();
            }
        }

        private void PosTableButton_SizeChanged(object sender, EventArgs e)
        {
            if (PosTable.LayoutType > 0)
                ClubBarTender.My.MyProject.Application.RoundMe(this);
        }
    }
}
