using Microsoft.VisualBasic;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;


namespace ClubBarTender
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public partial class MollieMessageForm : BasePopForm
	{
		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
            }
			base.Dispose(disposing);
		}

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.Runtime.CompilerServices.AccessedThroughProperty("lblMessage")]
		private Label _lblMessage;

		internal virtual Label lblMessage
        {
			get {
				return this._lblMessage;
            }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				this._lblMessage = value;
            }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.Runtime.CompilerServices.AccessedThroughProperty("PictureBox1")]
		private PictureBox _PictureBox1;

		internal virtual PictureBox PictureBox1
        {
			get {
				return this._PictureBox1;
            }

			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				this._PictureBox1 = value;
            }
		}

		[global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
		[global::System.Runtime.CompilerServices.AccessedThroughProperty("Timer1")]
		private Timer _Timer1;

		internal virtual Timer Timer1
        {
			get {
				return this._Timer1;
            }
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				EventHandler eventHandler = this.Timer1_Tick;
				Timer timer1Tick = this._Timer1;
				if (timer1Tick != null) {
					timer1Tick.Tick -= eventHandler;
                }
				this._Timer1 = value;
				timer1Tick = this._Timer1;
				if (timer1Tick != null) {
					timer1Tick.Tick += eventHandler;
                }
			}
		}

        //NOTE: The following procedure is required by the Windows Form Designer
        //It can be modified using the Windows Form Designer.  
        //Do not modify it using the code editor.
        [DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.PictureBox1 = new PictureBox();
			this.lblMessage = new Label();
			this.Timer1 = new Timer(components);
			((System.ComponentModel.ISupportInitialize)this.PictureBox1).BeginInit();
			this.SuspendLayout();
			//
			//PictureBox1
			//
			this.PictureBox1.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.PictureBox1.BackColor = Color.Transparent;
			this.PictureBox1.Image = ClubBarTender.My.Resources.Resources.mollieterminal;
			this.PictureBox1.Location = new Point(444, 88);
			this.PictureBox1.Name = "PictureBox1";
			this.PictureBox1.Size = new Size(173, 159);
			this.PictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
			this.PictureBox1.TabIndex = 41;
			this.PictureBox1.TabStop = false;
			//
			//lblMessage
			//
			this.lblMessage.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
			this.lblMessage.BackColor = Color.Transparent;
			this.lblMessage.Font = new Font("Segoe UI", 16f);
			this.lblMessage.ForeColor = Color.White;
			this.lblMessage.Location = new Point(8, 88);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new Size(605, 358);
			this.lblMessage.TabIndex = 36;
			this.lblMessage.Text = "-";
			//
			//Timer1
			//
			this.Timer1.Enabled = true;
			this.Timer1.Interval = 3000;
			//
			//MollieMessageForm
			//
			this.AutoScaleDimensions = new SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.Gray;
			this.ClientSize = new Size(629, 533);
			this.ControlBox = false;
			this.Controls.Add(this.PictureBox1);
			this.Controls.Add(this.lblMessage);
			this.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.Name = "MollieMessageForm";
			this.ShowIcon = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Club krediet Aanpassen";
			this.Controls.SetChildIndex(this.lblMessage, 0);
			this.Controls.SetChildIndex(this.PictureBox1, 0);
			((System.ComponentModel.ISupportInitialize)this.PictureBox1).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
