namespace ClubUpgrader
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class TouchDialog : global::System.Windows.Forms.Form
    {
        // Form overrides dispose to clean up the component list.
        [global::System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components is not null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Required by the Windows Form Designer
        private global::System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.txtText = new global::System.Windows.Forms.Label();
            this.Timer2 = new global::System.Windows.Forms.Timer(components);
            this.PictureBox1 = new global::System.Windows.Forms.PictureBox();
            this.PictureBox2 = new global::System.Windows.Forms.PictureBox();
            ((global::System.ComponentModel.ISupportInitialize)this.PictureBox1).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)this.PictureBox2).BeginInit();
            this.SuspendLayout();
            // 
            // txtText
            // 
            this.txtText.Anchor = global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Left | global::System.Windows.Forms.AnchorStyles.Right;
            this.txtText.BackColor = global::System.Drawing.Color.Transparent;
            this.txtText.Font = new global::System.Drawing.Font("Tahoma", 12F, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, global::Microsoft.VisualBasic.CompilerServices.Conversions.ToByte("0"));
            this.txtText.ForeColor = global::System.Drawing.Color.Black;
            this.txtText.Location = new global::System.Drawing.Point(12, 9);
            this.txtText.Name = "txtText";
            this.txtText.Size = new global::System.Drawing.Size(530, 74);
            this.txtText.TabIndex = 32;
            this.txtText.Text = "TEXT 123";
            // 
            // Timer2
            // 
            this.Timer2.Interval = 1;
            // 
            // PictureBox1
            // 
            this.PictureBox1.BackColor = global::System.Drawing.Color.Transparent;
            this.PictureBox1.Dock = global::System.Windows.Forms.DockStyle.Bottom;
            this.PictureBox1.Image = global::ClubUpgrader.My.Resources.Resources.ajax_loader__1_;
            this.PictureBox1.Location = new global::System.Drawing.Point(0, 100);
            this.PictureBox1.Margin = new global::System.Windows.Forms.Padding(30);
            this.PictureBox1.Name = "PictureBox1";
            this.PictureBox1.Padding = new global::System.Windows.Forms.Padding(10);
            this.PictureBox1.Size = new global::System.Drawing.Size(556, 61);
            this.PictureBox1.TabIndex = 36;
            this.PictureBox1.TabStop = false;
            // 
            // PictureBox2
            // 
            this.PictureBox2.Image = global::ClubUpgrader.My.Resources.Resources.cp_app_2;
            this.PictureBox2.Location = new global::System.Drawing.Point(502, 114);
            this.PictureBox2.Name = "PictureBox2";
            this.PictureBox2.Size = new global::System.Drawing.Size(48, 41);
            this.PictureBox2.SizeMode = global::System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.PictureBox2.TabIndex = 37;
            this.PictureBox2.TabStop = false;
            // 
            // TouchDialog
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = global::System.Drawing.Color.RoyalBlue;
            this.BackgroundImageLayout = global::System.Windows.Forms.ImageLayout.Center;
            this.ClientSize = new global::System.Drawing.Size(556, 161);
            this.ControlBox = false;
            this.Controls.Add(this.PictureBox2);
            this.Controls.Add(this.txtText);
            this.Controls.Add(this.PictureBox1);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TouchDialog";
            this.Opacity = 0.85d;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = global::System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            ((global::System.ComponentModel.ISupportInitialize)this.PictureBox1).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)this.PictureBox2).EndInit();
            this.ResumeLayout(false);
        }

        internal virtual global::System.Windows.Forms.Label txtText { get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set; }

        private global::System.Windows.Forms.Timer _Timer2;

        internal virtual global::System.Windows.Forms.Timer Timer2
        {
            get
            {
                return _Timer2;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                global::System.EventHandler value1 = Timer2_Tick;
                global::System.Windows.Forms.Timer temp1 = _Timer2;
                if (temp1 is not null)
                    temp1.Tick -= value1;
                _Timer2 = value;
                temp1 = _Timer2;
                if (temp1 is not null)
                    temp1.Tick += value1;
            }
        }

        internal virtual global::System.Windows.Forms.PictureBox PictureBox1 { get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set; }

        internal virtual global::System.Windows.Forms.PictureBox PictureBox2 { get; [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set; }
    }
}
