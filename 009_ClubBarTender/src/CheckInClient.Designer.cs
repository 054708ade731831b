using ClubBarTender.My;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ClubBarTender
{
    [DesignerGenerated()]
    public partial class CheckInClient : BaseForm
    {

        // Form overrides dispose to clean up the component list.
        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle DataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle DataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle DataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckInClient));
            lblTop = new System.Windows.Forms.Label();
            lblBottom = new System.Windows.Forms.Label();
            TimerClientCheckIn = new System.Windows.Forms.Timer(components);
            lblMsgMiddle = new System.Windows.Forms.Label();
            PictureMember = new System.Windows.Forms.PictureBox();
            lblClientCheckInStatus2 = new System.Windows.Forms.Label();
            lblClientCheckInStatus3 = new System.Windows.Forms.Label();
            lblClientCheckInStatus4 = new System.Windows.Forms.Label();
            PictureBoxFingerPrint = new System.Windows.Forms.PictureBox();
            ProgressBarFingerPrints = new System.Windows.Forms.ProgressBar();
            LabelImage = new System.Windows.Forms.Label();
            DataGridViewTableItems = new DataGridView();
            clientquantity = new DataGridViewTextBoxColumn();
            clientposname = new DataGridViewTextBoxColumn();
            clientcost = new DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)PictureMember).BeginInit();
            ((System.ComponentModel.ISupportInitialize)PictureBoxFingerPrint).BeginInit();
            ((System.ComponentModel.ISupportInitialize)DataGridViewTableItems).BeginInit();
            SuspendLayout();
            // 
            // lblTop
            // 
            lblTop.Anchor = (((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)) | System.Windows.Forms.AnchorStyles.Right);
            lblTop.AutoSize = true;
            lblTop.BackColor = System.Drawing.Color.Transparent;
            lblTop.Font = new System.Drawing.Font("Comic Sans MS", 27.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)0));
            lblTop.Location = new System.Drawing.Point(0, 0);
            lblTop.Name = "lblTop";
            lblTop.Size = new System.Drawing.Size(50, 52);
            lblTop.TabIndex = 0;
            lblTop.Text = "...";
            // 
            // lblBottom
            // 
            lblBottom.BackColor = System.Drawing.Color.Transparent;
            lblBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            lblBottom.Font = new System.Drawing.Font("Comic Sans MS", 21.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)0));
            lblBottom.Location = new System.Drawing.Point(0, 502);
            lblBottom.Name = "lblBottom";
            lblBottom.Size = new System.Drawing.Size(853, 63);
            lblBottom.TabIndex = 1;
            lblBottom.Text = "...";
            // 
            // lblMsgMiddle
            // 
            lblMsgMiddle.Anchor = (((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            lblMsgMiddle.BackColor = System.Drawing.Color.Transparent;
            lblMsgMiddle.Font = new System.Drawing.Font("Comic Sans MS", 21.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)0));
            lblMsgMiddle.ImageAlign = System.Drawing.ContentAlignment.BottomLeft;
            lblMsgMiddle.Location = new System.Drawing.Point(84, 94);
            lblMsgMiddle.Name = "lblMsgMiddle";
            lblMsgMiddle.Size = new System.Drawing.Size(504, 237);
            lblMsgMiddle.TabIndex = 2;
            lblMsgMiddle.Text = "...";
            // 
            // PictureMember
            // 
            PictureMember.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
            PictureMember.Location = new Point(594, 0);
            PictureMember.Name = "PictureMember";
            PictureMember.Size = new Size(259, 188);
            PictureMember.SizeMode = PictureBoxSizeMode.Zoom;
            PictureMember.TabIndex = 3;
            PictureMember.TabStop = false;
            // 
            // lblClientCheckInStatus2
            // 
            lblClientCheckInStatus2.BackColor = System.Drawing.Color.Transparent;
            lblClientCheckInStatus2.Dock = System.Windows.Forms.DockStyle.Bottom;
            lblClientCheckInStatus2.Font = new System.Drawing.Font("Comic Sans MS", 21.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)0));
            lblClientCheckInStatus2.Location = new System.Drawing.Point(0, 343);
            lblClientCheckInStatus2.Name = "lblClientCheckInStatus2";
            lblClientCheckInStatus2.Size = new System.Drawing.Size(853, 53);
            lblClientCheckInStatus2.TabIndex = 4;
            // 
            // lblClientCheckInStatus3
            // 
            lblClientCheckInStatus3.BackColor = System.Drawing.Color.Transparent;
            lblClientCheckInStatus3.Dock = System.Windows.Forms.DockStyle.Bottom;
            lblClientCheckInStatus3.Font = new System.Drawing.Font("Comic Sans MS", 21.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)0));
            lblClientCheckInStatus3.Location = new System.Drawing.Point(0, 449);
            lblClientCheckInStatus3.Name = "lblClientCheckInStatus3";
            lblClientCheckInStatus3.Size = new System.Drawing.Size(853, 53);
            lblClientCheckInStatus3.TabIndex = 5;
            // 
            // lblClientCheckInStatus4
            // 
            lblClientCheckInStatus4.BackColor = System.Drawing.Color.Transparent;
            lblClientCheckInStatus4.Dock = System.Windows.Forms.DockStyle.Bottom;
            lblClientCheckInStatus4.Font = new System.Drawing.Font("Comic Sans MS", 21.75f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)0));
            lblClientCheckInStatus4.Location = new System.Drawing.Point(0, 396);
            lblClientCheckInStatus4.Name = "lblClientCheckInStatus4";
            lblClientCheckInStatus4.Size = new System.Drawing.Size(853, 53);
            lblClientCheckInStatus4.TabIndex = 6;
            // 
            // PictureBoxFingerPrint
            // 
            PictureBoxFingerPrint.Anchor = (AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right));
            PictureBoxFingerPrint.Location = new Point(315, 187);
            PictureBoxFingerPrint.Name = "PictureBoxFingerPrint";
            PictureBoxFingerPrint.Size = new Size(273, 202);
            PictureBoxFingerPrint.SizeMode = PictureBoxSizeMode.Zoom;
            PictureBoxFingerPrint.TabIndex = 7;
            PictureBoxFingerPrint.TabStop = false;
            // 
            // ProgressBarFingerPrints
            // 
            ProgressBarFingerPrints.Dock = DockStyle.Bottom;
            ProgressBarFingerPrints.Location = new Point(0, 565);
            ProgressBarFingerPrints.Name = "ProgressBarFingerPrints";
            ProgressBarFingerPrints.Size = new Size(853, 10);
            ProgressBarFingerPrints.Step = 1;
            ProgressBarFingerPrints.Style = ProgressBarStyle.Continuous;
            ProgressBarFingerPrints.TabIndex = 8;
            ProgressBarFingerPrints.Visible = false;
            // 
            // LabelImage
            // 
            LabelImage.BackColor = System.Drawing.Color.Transparent;
            LabelImage.Font = new Font("Comic Sans MS", 21.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            LabelImage.Image = ClubBarTender.My.Resources.Resources.Error64;
            LabelImage.ImageAlign = ContentAlignment.BottomLeft;
            LabelImage.Location = new Point(0, 94);
            LabelImage.Name = "LabelImage";
            LabelImage.Size = new Size(78, 74);
            LabelImage.TabIndex = 9;
            // 
            // DataGridViewTableItems
            // 
            DataGridViewTableItems.AllowUserToAddRows = false;
            DataGridViewTableItems.AllowUserToDeleteRows = false;
            DataGridViewTableItems.Anchor = (AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right));
            DataGridViewTableItems.BackgroundColor = System.Drawing.Color.White;
            DataGridViewTableItems.BorderStyle = BorderStyle.None;
            DataGridViewTableItems.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            DataGridViewTableItems.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            DataGridViewTableItems.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            DataGridViewTableItems.ColumnHeadersVisible = false;
            DataGridViewTableItems.Columns.AddRange(new DataGridViewColumn[] { clientquantity, clientposname, clientcost });
            DataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            DataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            DataGridViewCellStyle1.Font = new Font("Segoe UI", 18f);
            DataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            DataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.White;
            DataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            DataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            DataGridViewTableItems.DefaultCellStyle = DataGridViewCellStyle1;
            DataGridViewTableItems.EnableHeadersVisualStyles = false;
            DataGridViewTableItems.GridColor = System.Drawing.Color.DodgerBlue;
            DataGridViewTableItems.Location = new Point(0, 189);
            DataGridViewTableItems.MultiSelect = false;
            DataGridViewTableItems.Name = "DataGridViewTableItems";
            DataGridViewTableItems.ReadOnly = true;
            DataGridViewTableItems.RowHeadersVisible = false;
            DataGridViewTableItems.RowTemplate.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            DataGridViewTableItems.RowTemplate.DefaultCellStyle.Font = new Font("Segoe UI", 21.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
            DataGridViewTableItems.RowTemplate.DefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            DataGridViewTableItems.RowTemplate.DefaultCellStyle.SelectionBackColor = System.Drawing.Color.White;
            DataGridViewTableItems.RowTemplate.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            DataGridViewTableItems.RowTemplate.Height = 40;
            DataGridViewTableItems.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DataGridViewTableItems.ShowEditingIcon = false;
            DataGridViewTableItems.Size = new Size(704, 264);
            DataGridViewTableItems.TabIndex = 142;
            // 
            // clientquantity
            // 
            DataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleRight;
            clientquantity.DefaultCellStyle = DataGridViewCellStyle2;
            clientquantity.HeaderText = "clientquantity";
            clientquantity.Name = "clientquantity";
            clientquantity.ReadOnly = true;
            // 
            // clientposname
            // 
            clientposname.HeaderText = "clientposname";
            clientposname.Name = "clientposname";
            clientposname.ReadOnly = true;
            clientposname.Width = 350;
            // 
            // clientcost
            // 
            clientcost.DataPropertyName = "cost1";
            DataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleRight;
            DataGridViewCellStyle3.Format = "C2";
            DataGridViewCellStyle3.NullValue = null;
            clientcost.DefaultCellStyle = DataGridViewCellStyle3;
            clientcost.HeaderText = "cost1";
            clientcost.Name = "clientcost";
            clientcost.ReadOnly = true;
            clientcost.Width = 200;
            // 
            // CheckInClient
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new System.Drawing.Size(853, 575);
            Controls.Add(DataGridViewTableItems);
            Controls.Add(lblClientCheckInStatus2);
            Controls.Add(LabelImage);
            Controls.Add(PictureBoxFingerPrint);
            Controls.Add(lblClientCheckInStatus4);
            Controls.Add(lblClientCheckInStatus3);
            Controls.Add(lblBottom);
            Controls.Add(ProgressBarFingerPrints);
            Controls.Add(PictureMember);
            Controls.Add(lblTop);
            Controls.Add(lblMsgMiddle);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "CheckInClient";
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.Manual;
            Tag = "*";
            ((System.ComponentModel.ISupportInitialize)PictureMember).EndInit();
            ((System.ComponentModel.ISupportInitialize)PictureBoxFingerPrint).EndInit();
            ((System.ComponentModel.ISupportInitialize)DataGridViewTableItems).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        [AccessedThroughProperty("lblTop")]
        private System.Windows.Forms.Label _lblTop;

        public virtual System.Windows.Forms.Label lblTop
        {
            get
            {
                return _lblTop;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblTop = value;
            }
        }

        [AccessedThroughProperty("lblBottom")]
        private System.Windows.Forms.Label _lblBottom;

        internal virtual System.Windows.Forms.Label lblBottom
        {
            get
            {
                return _lblBottom;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var value_Paint = new PaintEventHandler(lblBottom_Paint);

                if (_lblBottom != null)
                {
                    _lblBottom.Paint -= value_Paint;
                }

                _lblBottom = value;
                if (_lblBottom != null)
                {
                    _lblBottom.Paint += value_Paint;
                }
            }
        }

        [AccessedThroughProperty("TimerClientCheckIn")]
        private System.Windows.Forms.Timer _TimerClientCheckIn;

        internal virtual System.Windows.Forms.Timer TimerClientCheckIn
        {
            get
            {
                return _TimerClientCheckIn;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value_Tick = new EventHandler(TimerClientCheckIn_Tick);

                if (_TimerClientCheckIn != null)
                {
                    _TimerClientCheckIn.Tick -= value_Tick;
                }

                _TimerClientCheckIn = value;
                if (_TimerClientCheckIn != null)
                {
                    _TimerClientCheckIn.Tick += value_Tick;
                }
            }
        }

        [AccessedThroughProperty("lblMsgMiddle")]
        private System.Windows.Forms.Label _lblMsgMiddle;

        internal virtual System.Windows.Forms.Label lblMsgMiddle
        {
            get
            {
                return _lblMsgMiddle;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblMsgMiddle = value;
            }
        }

        [AccessedThroughProperty("PictureMember")]
        private PictureBox _PictureMember;

        internal virtual PictureBox PictureMember
        {
            get
            {
                return _PictureMember;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _PictureMember = value;
            }
        }

        [AccessedThroughProperty("lblClientCheckInStatus2")]
        private Label _lblClientCheckInStatus2;

        internal virtual Label lblClientCheckInStatus2
        {
            get
            {
                return _lblClientCheckInStatus2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblClientCheckInStatus2 = value;
            }
        }

        [AccessedThroughProperty("lblClientCheckInStatus3")]
        private Label _lblClientCheckInStatus3;

        internal virtual Label lblClientCheckInStatus3
        {
            get
            {
                return _lblClientCheckInStatus3;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblClientCheckInStatus3 = value;
            }
        }

        [AccessedThroughProperty("lblClientCheckInStatus4")]
        private Label _lblClientCheckInStatus4;

        internal virtual Label lblClientCheckInStatus4
        {
            get
            {
                return _lblClientCheckInStatus4;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblClientCheckInStatus4 = value;
            }
        }

        [AccessedThroughProperty("PictureBoxFingerPrint")]
        private PictureBox _PictureBoxFingerPrint;

        internal virtual PictureBox PictureBoxFingerPrint
        {
            get
            {
                return _PictureBoxFingerPrint;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _PictureBoxFingerPrint = value;
            }
        }

        [AccessedThroughProperty("ProgressBarFingerPrints")]
        private ProgressBar _ProgressBarFingerPrints;

        internal virtual ProgressBar ProgressBarFingerPrints
        {
            get
            {
                return _ProgressBarFingerPrints;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ProgressBarFingerPrints = value;
            }
        }

        [AccessedThroughProperty("LabelImage")]
        private Label _LabelImage;

        internal virtual Label LabelImage
        {
            get
            {
                return _LabelImage;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _LabelImage = value;
            }
        }

        [AccessedThroughProperty("DataGridViewTableItems")]
        private DataGridView _DataGridViewTableItems;

        internal virtual DataGridView DataGridViewTableItems
        {
            get
            {
                return _DataGridViewTableItems;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _DataGridViewTableItems = value;
            }
        }

        [AccessedThroughProperty("clientquantity")]
        private DataGridViewTextBoxColumn _clientquantity;

        internal virtual DataGridViewTextBoxColumn clientquantity
        {
            get
            {
                return _clientquantity;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _clientquantity = value;
            }
        }

        [AccessedThroughProperty("clientposname")]
        private DataGridViewTextBoxColumn _clientposname;

        internal virtual DataGridViewTextBoxColumn clientposname
        {
            get
            {
                return _clientposname;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _clientposname = value;
            }
        }

        [AccessedThroughProperty("clientcost")]
        private DataGridViewTextBoxColumn _clientcost;

        internal virtual DataGridViewTextBoxColumn clientcost
        {
            get
            {
                return _clientcost;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _clientcost = value;
            }
        }
    }
}
