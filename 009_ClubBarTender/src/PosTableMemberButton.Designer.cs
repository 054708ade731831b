using Drabezo.TorveNo.BusinessLayer;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
namespace ClubBarTender
{
    [DesignerGenerated()]
    public partial class PosTableMemberButton : System.Windows.Forms.Button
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
            this.ResumeLayout(false);
        }
        public Member mMember;

        // Methods and functions go here
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }
        private decimal mTotal = 0.0m;
        public PosTableMemberButton(Member aMember)
        {
            base.Paint += new PaintEventHandler(button_Paint);

            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // Add any initialization after the InitializeComponent() call
            mMember = aMember;
            RefreshItems();
            SetLayout();
        }

        private void SetLayout()
        {
            this.FlatStyle = FlatStyle.Flat;
            this.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.BackgroundImageLayout = ImageLayout.Zoom;
            this.BackgroundImage = mMember.Image;
        }

        public void RefreshItems()
        {
            this.Invalidate();
        }

        public decimal Total
        {
            get
            {
                return mTotal;
            }

            set
            {
                mTotal = value;
                this.Invalidate();
            }
        }

        public override string Text
        {
            get
            {
                return "";
            }

            set
            {
            }
        }

        private void button_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            var button = (PosTableMemberButton)sender;
            var brush = Brushes.Red;
            if (decimal.Compare(mTotal, 0.0m) != 0)
                e.Graphics.DrawString(decimal.Round(mTotal, ClubBarTender.My.MyProject.Application.ConnectedUser.NumberOfDecimals).ToString(), button.Font, brush, 5f, 5f);
            var format = new StringFormat() { Alignment = StringAlignment.Center };
            var brush1 = new SolidBrush(Color.FromArgb(128, 0, 0, 0));
            var rectBorder = new Rectangle(0, checked(this.Height - 22), this.Width, 22);
            e.Graphics.FillRectangle(brush1, rectBorder);
            e.Graphics.DrawString(mMember.FullName, ClubBarTender.My.MyProject.Application.FontTahoma12Bold, Brushes.White, (float)(this.Width / 2d), checked(this.Height - 22), format);
            brush1.Dispose();
            checked { e.Graphics.DrawString(mMember.MemberId.ToString(), ClubBarTender.My.MyProject.Application.FontTahoma8Bold, Brushes.Blue, this.Width - 3f, button.Height - 35, new StringFormat(StringFormatFlags.DirectionRightToLeft)); }
            if ((bool)mMember.IsCheckedIn)
                e.Graphics.DrawImage(ClubBarTender.My.Resources.Resources.greenball1, checked(this.Width - 20), 4);
        }
    }
}
