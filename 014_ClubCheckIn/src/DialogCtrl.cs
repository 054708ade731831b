/*
 * Shows a sky-blue message strip: a large bold label that fills almost the whole control, with a
 * 60x60 info picture drawn at its lower-right corner. Callers pass a message to SetText, which
 * puts the text in the label, makes the control visible and raises it above the other controls in
 * its parent. The properties only wrap their backing fields. Their setters are synchronized, and
 * they hold no other logic.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ClubCheckIn.My.Resources;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubCheckIn
{
    [DesignerGenerated()]
    public class DialogCtrl : UserControl
    {
        // UserControl overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components is object)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        // Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            txtDialog = new Label();
            ColorDialog1 = new ColorDialog();
            PictureBox2 = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)PictureBox2).BeginInit();
            SuspendLayout();
            // 
            // txtDialog
            // 
            txtDialog.Anchor = (AnchorStyles)((int)AnchorStyles.Top + (int)AnchorStyles.Right + (int)AnchorStyles.Bottom + (int)AnchorStyles.Left);
            txtDialog.BackColor = Color.SkyBlue;
            txtDialog.Font = new Font("Segoe UI", 15.75f, FontStyle.Bold);
            txtDialog.ForeColor = Color.Black;
            txtDialog.ImageAlign = ContentAlignment.MiddleRight;
            txtDialog.Location = new Point(11, 5);
            txtDialog.Name = "txtDialog";
            txtDialog.Size = new Size(780, 137);
            txtDialog.TabIndex = 37;
            txtDialog.Tag = "*";
            // 
            // PictureBox2
            // 
            PictureBox2.Anchor = (AnchorStyles)(AnchorStyles.Right | AnchorStyles.Bottom);
            PictureBox2.Image = Resources.Info1;
            PictureBox2.Location = new Point(732, 84);
            PictureBox2.Name = "PictureBox2";
            PictureBox2.Size = new Size(60, 60);
            PictureBox2.SizeMode = PictureBoxSizeMode.StretchImage;
            PictureBox2.TabIndex = 39;
            PictureBox2.TabStop = false;
            // 
            // DialogCtrl
            // 
            AutoScaleDimensions = new SizeF(6.0f, 13.0f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.SkyBlue;
            Controls.Add(PictureBox2);
            Controls.Add(txtDialog);
            Name = "DialogCtrl";
            Size = new Size(799, 150);
            ((System.ComponentModel.ISupportInitialize)PictureBox2).EndInit();
            ResumeLayout(false);
        }

        public DialogCtrl()
        {

            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("txtDialog")]
        private Label _txtDialog;

        /// <summary>
        /// The label is anchored on all four sides, so it grows with the control. Its 780x137 size
        /// leaves a margin inside the control's 799x150.
        /// </summary>
        internal virtual Label txtDialog
        {
            get
            {
                return _txtDialog;
            }

            // Synchronized on an instance member means the setter locks on this control, so
            // assignments run one at a time; the getter takes no lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _txtDialog = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("ColorDialog1")]
        private ColorDialog _ColorDialog1;

        internal virtual ColorDialog ColorDialog1
        {
            get
            {
                return _ColorDialog1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ColorDialog1 = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("PictureBox2")]
        private PictureBox _PictureBox2;

        /// <summary>
        /// The picture is anchored right and bottom, so it stays at the lower-right corner when the
        /// control is resized. Because it is added to Controls before the label, it is drawn on top
        /// of the label.
        /// </summary>
        internal virtual PictureBox PictureBox2
        {
            get
            {
                return _PictureBox2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _PictureBox2 = value;
            }
        }

        /// <summary>
        /// Each call overwrites the previous message rather than adding to it. Making the control
        /// visible and calling BringToFront means a control that was hidden, or covered by
        /// siblings, appears in front again.
        /// </summary>
        public void SetText(string atext)
        {
            txtDialog.Text = atext;
            Visible = true;
            BringToFront();
        }
    }
}
