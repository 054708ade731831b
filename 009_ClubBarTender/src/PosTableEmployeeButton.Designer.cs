using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using ClubBarTender.My;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
    [DesignerGenerated]
    public class PosTableEmployeeButton : Button
    {
        private IContainer components;
        public Employee mEmployee;
        private decimal mTotal;

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.ResumeLayout(false);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
        }

        public PosTableEmployeeButton(Employee aEmployee)
        {
            Paint += button_Paint;
            mTotal = 0m;
            InitializeComponent();
            mEmployee = aEmployee;
            RefreshItems();
            SetLayout();
        }

        private void SetLayout()
        {
            FlatStyle = FlatStyle.Flat;
            TextAlign = ContentAlignment.BottomCenter;
            BackgroundImageLayout = ImageLayout.Zoom;
            BackgroundImage = ((BaseImageEntity)mEmployee).Image;
        }

        public void RefreshItems()
        {
            Invalidate();
        }

        public decimal Total
        {
            get => mTotal;
            set
            {
                mTotal = value;
                Invalidate();
            }
        }

        public override string Text
        {
            get => "";
            set
            {
            }
        }

        private void button_Paint(object sender, PaintEventArgs e)
        {
            PosTableEmployeeButton btngProduct = (PosTableEmployeeButton)sender;
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            e.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            if (decimal.Compare(mTotal, decimal.Zero) != 0)
            {
                Brush brush = Brushes.Red;
                e.Graphics.DrawString(Conversions.ToString(Math.Round(mTotal, My.MyProject.Application.ConnectedUser.NumberOfDecimals)), btngProduct.Font, brush, 5f, 5f);
            }

            var stringFormat = new StringFormat
            {
                Alignment = StringAlignment.Center
            };
            var solidBrush = new SolidBrush(Color.FromArgb(128, 0, 0, 0));
            var rectangle = new Rectangle(0, Height - 22, Width, 22);
            e.Graphics.FillRectangle(solidBrush, rectangle);
            e.Graphics.DrawString(mEmployee.FullName,MyProject.Application.FontTahoma10Regular, Brushes.White, (float)Width / 2f, Height - 22, stringFormat);
            solidBrush.Dispose();
            if (mEmployee.get_IsCheckedIn(0))
                e.Graphics.DrawImage(My.Resources.Resources.greenball1, Width - 20, 4);
        }
    }
}
