#pragma warning disable 1591

namespace ClubBarTender
{
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class ChooseInfoForm : global::System.Windows.Forms.Form
    {
        // Form overrides dispose to clean up the component list.
        [global::System.Diagnostics.DebuggerNonUserCode()]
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
        [global::System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.lblextrainfo = new global::System.Windows.Forms.Label();
            this.btnCancel = new global::System.Windows.Forms.Button();
            this.btnOK = new global::System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblextrainfo
            // 
            this.lblextrainfo.BackColor = global::System.Drawing.Color.Transparent;
            this.lblextrainfo.Dock = global::System.Windows.Forms.DockStyle.Top;
            this.lblextrainfo.Font = new global::System.Drawing.Font("Segoe UI", 14.25f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblextrainfo.ForeColor = global::System.Drawing.Color.White;
            this.lblextrainfo.Location = new global::System.Drawing.Point(0, 0);
            this.lblextrainfo.Name = "lblextrainfo";
            this.lblextrainfo.Size = new global::System.Drawing.Size(368, 34);
            this.lblextrainfo.TabIndex = 2;
            this.lblextrainfo.Text = "lblextrainfo";
            this.lblextrainfo.TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = global::System.Drawing.Color.DarkGray;
            this.btnCancel.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderColor = global::System.Drawing.Color.DarkSlateGray;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new global::System.Drawing.Font("Segoe UI", 12f);
            this.btnCancel.ForeColor = global::System.Drawing.Color.White;
            this.btnCancel.Image = global::ClubBarTender.My.Resources.Resources.Delete;
            this.btnCancel.ImageAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new global::System.Drawing.Point(4, 141);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new global::System.Drawing.Size(177, 45);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            // 
            // btnOK
            // 
            this.btnOK.BackColor = global::System.Drawing.Color.DarkGray;
            this.btnOK.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;
            this.btnOK.FlatAppearance.BorderColor = global::System.Drawing.Color.DarkSlateGray;
            this.btnOK.FlatAppearance.BorderSize = 0;
            this.btnOK.FlatStyle = global::System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Font = new global::System.Drawing.Font("Segoe UI", 12f);
            this.btnOK.ForeColor = global::System.Drawing.Color.White;
            this.btnOK.Image = global::ClubBarTender.My.Resources.Resources.Check;
            this.btnOK.ImageAlign = global::System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOK.Location = new global::System.Drawing.Point(187, 141);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new global::System.Drawing.Size(177, 45);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = false;
            // 
            // ChooseInfoForm
            // 
            this.AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = global::System.Drawing.Color.SteelBlue;
            this.ClientSize = new global::System.Drawing.Size(368, 198);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblextrainfo);
            this.FormBorderStyle = global::System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseInfoForm";
            this.Opacity = 0.98d;
            this.ShowInTaskbar = false;
            this.StartPosition = global::System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "msgChooseSubscription";
            this.ResumeLayout(false);
        }

        internal virtual global::System.Windows.Forms.Label lblextrainfo
        {
            get
            {
                return _lblextrainfo;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                this._lblextrainfo = value;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Runtime.CompilerServices.AccessedThroughProperty("lblextrainfo")]
        private global::System.Windows.Forms.Label _lblextrainfo;

        internal virtual global::System.Windows.Forms.Button btnCancel
        {
            get
            {
                return _btnCancel;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnCancel != null)
                    this._btnCancel.Click -= this.btnCancel_Click;
                this._btnCancel = value;
                if (_btnCancel != null)
                    this._btnCancel.Click += this.btnCancel_Click;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnCancel")]
        private global::System.Windows.Forms.Button _btnCancel;

        internal virtual global::System.Windows.Forms.Button btnOK
        {
            get
            {
                return _btnOK;
            }

            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                if (_btnOK != null)
                    this._btnOK.Click -= this.btnOK_Click;
                this._btnOK = value;
                if (_btnOK != null)
                    this._btnOK.Click += this.btnOK_Click;
            }
        }

        [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        [global::System.Runtime.CompilerServices.AccessedThroughProperty("btnOK")]
        private global::System.Windows.Forms.Button _btnOK;
    }
}
