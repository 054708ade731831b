#pragma warning disable 1591

namespace ClubBarTender
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class PayForm : global::ClubBarTender.BasePopForm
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
        private System.ComponentModel.IContainer components;

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ToolTip1 = new System.Windows.Forms.ToolTip(components);
            PictureBox5 = new System.Windows.Forms.PictureBox();
            PictureBox5.Click += new System.EventHandler(PictureBox5_Click);
            PictureBox4 = new System.Windows.Forms.PictureBox();
            PictureBox4.Click += new System.EventHandler(PictureBox4_Click);
            PictureBox3 = new System.Windows.Forms.PictureBox();
            PictureBox3.Click += new System.EventHandler(PictureBox3_Click);
            PictureBox2 = new System.Windows.Forms.PictureBox();
            PictureBox2.Click += new System.EventHandler(PictureBox2_Click);
            PictureBox1 = new System.Windows.Forms.PictureBox();
            PictureBox1.Click += new System.EventHandler(PictureBox1_Click);
            Label5 = new System.Windows.Forms.Label();
            Label4 = new System.Windows.Forms.Label();
            Label3 = new System.Windows.Forms.Label();
            Label2 = new System.Windows.Forms.Label();
            Label1 = new System.Windows.Forms.Label();
            txtPaid5 = new System.Windows.Forms.TextBox();
            txtPaid4 = new System.Windows.Forms.TextBox();
            txtPaid3 = new System.Windows.Forms.TextBox();
            txtPaid2 = new System.Windows.Forms.TextBox();
            txtPaid1 = new System.Windows.Forms.TextBox();
            txtcredit = new System.Windows.Forms.TextBox();
            lblcredit = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)PictureBox5).BeginInit();
            ((System.ComponentModel.ISupportInitialize)PictureBox4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)PictureBox3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)PictureBox2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)PictureBox1).BeginInit();
            SuspendLayout();
            PictureBox5.Location = new System.Drawing.Point(303, 356);
            PictureBox5.Name = "PictureBox5";
            PictureBox5.Size = new System.Drawing.Size(64, 64);
            PictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            PictureBox5.TabIndex = 241;
            PictureBox5.TabStop = false;
            PictureBox5.Visible = false;
            PictureBox4.Location = new System.Drawing.Point(303, 289);
            PictureBox4.Name = "PictureBox4";
            PictureBox4.Size = new System.Drawing.Size(64, 64);
            PictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            PictureBox4.TabIndex = 240;
            PictureBox4.TabStop = false;
            PictureBox4.Visible = false;
            PictureBox3.Location = new System.Drawing.Point(303, 223);
            PictureBox3.Name = "PictureBox3";
            PictureBox3.Size = new System.Drawing.Size(64, 64);
            PictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            PictureBox3.TabIndex = 239;
            PictureBox3.TabStop = false;
            PictureBox3.Visible = false;
            PictureBox2.Location = new System.Drawing.Point(303, 156);
            PictureBox2.Name = "PictureBox2";
            PictureBox2.Size = new System.Drawing.Size(64, 64);
            PictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            PictureBox2.TabIndex = 238;
            PictureBox2.TabStop = false;
            PictureBox2.Visible = false;
            PictureBox1.Location = new System.Drawing.Point(303, 88);
            PictureBox1.Name = "PictureBox1";
            PictureBox1.Size = new System.Drawing.Size(64, 64);
            PictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            PictureBox1.TabIndex = 237;
            PictureBox1.TabStop = false;
            PictureBox1.Visible = false;
            Label5.Font = new System.Drawing.Font("Segoe UI", 16F);
            Label5.ForeColor = System.Drawing.Color.White;
            Label5.Location = new System.Drawing.Point(13, 367);
            Label5.Name = "Label5";
            Label5.Size = new System.Drawing.Size(163, 38);
            Label5.TabIndex = 236;
            Label5.Text = "Label1";
            Label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            Label5.Visible = false;
            Label4.Font = new System.Drawing.Font("Segoe UI", 16F);
            Label4.ForeColor = System.Drawing.Color.White;
            Label4.Location = new System.Drawing.Point(13, 304);
            Label4.Name = "Label4";
            Label4.Size = new System.Drawing.Size(163, 38);
            Label4.TabIndex = 235;
            Label4.Text = "Label1";
            Label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            Label4.Visible = false;
            Label3.Font = new System.Drawing.Font("Segoe UI", 16F);
            Label3.ForeColor = System.Drawing.Color.White;
            Label3.Location = new System.Drawing.Point(13, 240);
            Label3.Name = "Label3";
            Label3.Size = new System.Drawing.Size(163, 38);
            Label3.TabIndex = 234;
            Label3.Text = "Label1";
            Label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            Label3.Visible = false;
            Label2.Font = new System.Drawing.Font("Segoe UI", 16F);
            Label2.ForeColor = System.Drawing.Color.White;
            Label2.Location = new System.Drawing.Point(13, 171);
            Label2.Name = "Label2";
            Label2.Size = new System.Drawing.Size(163, 38);
            Label2.TabIndex = 233;
            Label2.Text = "Label1";
            Label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            Label2.Visible = false;
            Label1.Font = new System.Drawing.Font("Segoe UI", 16F);
            Label1.ForeColor = System.Drawing.Color.White;
            Label1.Location = new System.Drawing.Point(13, 102);
            Label1.Name = "Label1";
            Label1.Size = new System.Drawing.Size(163, 38);
            Label1.TabIndex = 232;
            Label1.Text = "Label1";
            Label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            Label1.Visible = false;
            txtPaid5.BackColor = System.Drawing.Color.White;
            txtPaid5.Font = new System.Drawing.Font("Segoe UI", 16F);
            txtPaid5.ForeColor = System.Drawing.Color.Black;
            txtPaid5.Location = new System.Drawing.Point(186, 369);
            txtPaid5.MaxLength = 6;
            txtPaid5.Name = "txtPaid5";
            txtPaid5.Size = new System.Drawing.Size(111, 36);
            txtPaid5.TabIndex = 49;
            txtPaid5.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtPaid5.Visible = false;
            txtPaid4.BackColor = System.Drawing.Color.White;
            txtPaid4.Font = new System.Drawing.Font("Segoe UI", 16F);
            txtPaid4.ForeColor = System.Drawing.Color.Black;
            txtPaid4.Location = new System.Drawing.Point(186, 303);
            txtPaid4.MaxLength = 6;
            txtPaid4.Name = "txtPaid4";
            txtPaid4.Size = new System.Drawing.Size(111, 36);
            txtPaid4.TabIndex = 48;
            txtPaid4.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtPaid4.Visible = false;
            txtPaid3.BackColor = System.Drawing.Color.White;
            txtPaid3.Font = new System.Drawing.Font("Segoe UI", 16F);
            txtPaid3.ForeColor = System.Drawing.Color.Black;
            txtPaid3.Location = new System.Drawing.Point(186, 237);
            txtPaid3.MaxLength = 6;
            txtPaid3.Name = "txtPaid3";
            txtPaid3.Size = new System.Drawing.Size(111, 36);
            txtPaid3.TabIndex = 47;
            txtPaid3.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtPaid3.Visible = false;
            txtPaid2.BackColor = System.Drawing.Color.White;
            txtPaid2.Font = new System.Drawing.Font("Segoe UI", 16F);
            txtPaid2.ForeColor = System.Drawing.Color.Black;
            txtPaid2.Location = new System.Drawing.Point(186, 170);
            txtPaid2.MaxLength = 6;
            txtPaid2.Name = "txtPaid2";
            txtPaid2.Size = new System.Drawing.Size(111, 36);
            txtPaid2.TabIndex = 46;
            txtPaid2.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtPaid2.Visible = false;
            txtPaid1.BackColor = System.Drawing.Color.SteelBlue;
            txtPaid1.Font = new System.Drawing.Font("Segoe UI", 16F);
            txtPaid1.ForeColor = System.Drawing.Color.Black;
            txtPaid1.Location = new System.Drawing.Point(186, 103);
            txtPaid1.MaxLength = 6;
            txtPaid1.Name = "txtPaid1";
            txtPaid1.Size = new System.Drawing.Size(111, 36);
            txtPaid1.TabIndex = 45;
            txtPaid1.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtPaid1.Visible = false;
            txtcredit.BackColor = System.Drawing.Color.White;
            txtcredit.Font = new System.Drawing.Font("Segoe UI", 16F);
            txtcredit.ForeColor = System.Drawing.Color.Black;
            txtcredit.Location = new System.Drawing.Point(186, 436);
            txtcredit.MaxLength = 6;
            txtcredit.Name = "txtcredit";
            txtcredit.Size = new System.Drawing.Size(111, 36);
            txtcredit.TabIndex = 270;
            txtcredit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            lblcredit.Font = new System.Drawing.Font("Segoe UI", 16F);
            lblcredit.ForeColor = System.Drawing.Color.White;
            lblcredit.Location = new System.Drawing.Point(13, 434);
            lblcredit.Name = "lblcredit";
            lblcredit.Size = new System.Drawing.Size(163, 38);
            lblcredit.TabIndex = 271;
            lblcredit.Text = "Label1";
            lblcredit.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Gray;
            ClientSize = new System.Drawing.Size(1097, 685);
            ControlBox = false;
            Controls.Add(txtcredit);
            Controls.Add(lblcredit);
            Controls.Add(PictureBox1);
            Controls.Add(PictureBox2);
            Controls.Add(PictureBox3);
            Controls.Add(PictureBox4);
            Controls.Add(txtPaid1);
            Controls.Add(txtPaid2);
            Controls.Add(Label1);
            Controls.Add(txtPaid3);
            Controls.Add(txtPaid4);
            Controls.Add(txtPaid5);
            Controls.Add(Label2);
            Controls.Add(Label3);
            Controls.Add(Label4);
            Controls.Add(Label5);
            Controls.Add(PictureBox5);
            Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            Location = new System.Drawing.Point(0, 0);
            Name = "PayForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Club krediet Aanpassen";
            Controls.SetChildIndex(PictureBox5, 0);
            Controls.SetChildIndex(Label5, 0);
            Controls.SetChildIndex(Label4, 0);
            Controls.SetChildIndex(Label3, 0);
            Controls.SetChildIndex(Label2, 0);
            Controls.SetChildIndex(txtPaid5, 0);
            Controls.SetChildIndex(txtPaid4, 0);
            Controls.SetChildIndex(txtPaid3, 0);
            Controls.SetChildIndex(Label1, 0);
            Controls.SetChildIndex(txtPaid2, 0);
            Controls.SetChildIndex(txtPaid1, 0);
            Controls.SetChildIndex(PictureBox4, 0);
            Controls.SetChildIndex(PictureBox3, 0);
            Controls.SetChildIndex(PictureBox2, 0);
            Controls.SetChildIndex(PictureBox1, 0);
            Controls.SetChildIndex(lblcredit, 0);
            Controls.SetChildIndex(txtcredit, 0);
            ((System.ComponentModel.ISupportInitialize)PictureBox5).EndInit();
            ((System.ComponentModel.ISupportInitialize)PictureBox4).EndInit();
            ((System.ComponentModel.ISupportInitialize)PictureBox3).EndInit();
            ((System.ComponentModel.ISupportInitialize)PictureBox2).EndInit();
            ((System.ComponentModel.ISupportInitialize)PictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        internal virtual System.Windows.Forms.ToolTip ToolTip1 { get; set; }

        internal virtual System.Windows.Forms.TextBox txtPaid5 { get; set; }
        internal virtual System.Windows.Forms.TextBox txtPaid4 { get; set; }
        internal virtual System.Windows.Forms.TextBox txtPaid3 { get; set; }
        internal virtual System.Windows.Forms.TextBox txtPaid2 { get; set; }
        internal virtual System.Windows.Forms.TextBox txtPaid1 { get; set; }
        internal virtual System.Windows.Forms.PictureBox PictureBox5 { get; set; }

        internal virtual System.Windows.Forms.PictureBox PictureBox4 { get; set; }

        internal virtual System.Windows.Forms.PictureBox PictureBox3 { get; set; }

        internal virtual System.Windows.Forms.PictureBox PictureBox2 { get; set; }

        internal virtual System.Windows.Forms.PictureBox PictureBox1 { get; set; }

        internal virtual System.Windows.Forms.Label Label5 { get; set; }
        internal virtual System.Windows.Forms.Label Label4 { get; set; }
        internal virtual System.Windows.Forms.Label Label3 { get; set; }
        internal virtual System.Windows.Forms.Label Label2 { get; set; }
        internal virtual System.Windows.Forms.Label Label1 { get; set; }
        internal virtual System.Windows.Forms.TextBox txtcredit { get; set; }

        internal virtual System.Windows.Forms.Label lblcredit { get; set; }
    }
}

#pragma warning restore 1591
