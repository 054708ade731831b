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
    public class PosGroupButton : Button
    {
        private IContainer components;
        public PosGroup mPosGroup;
        private bool mSelected;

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

        public PosGroupButton(PosGroup aPosGroup)
        {
            mSelected = false;
            InitializeComponent();
            mPosGroup = aPosGroup;
            Text = mPosGroup.Description;
            FlatStyle = FlatStyle.Flat;
            Height = 40;
            Left = 0;
            TextImageRelation = TextImageRelation.ImageBeforeText;
            TextAlign = ContentAlignment.MiddleLeft;
            FlatAppearance.BorderSize = 0;
            ForeColor = Color.White;
        }

        public bool Selected
        {
            get => mSelected;
            set
            {
                mSelected = value;
                Invalidate();
                if (mSelected)
                {
                    BackColor = Color.DeepSkyBlue;
                }
                else
                {
                    BackColor = Color.Transparent;
                }
            }
        }
    }
}
