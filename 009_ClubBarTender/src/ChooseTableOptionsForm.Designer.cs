using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using ClubBarTender.My.Resources;


namespace ClubBarTender
{
    [DesignerGenerated]
    public partial class ChooseTableOptionsForm : BaseForm
    {
        internal virtual Button btnCancel
        {
            get
            {
                return this._btnCancel;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = btnCancel_Click;
                Button btnCancel = this._btnCancel;
                if (btnCancel != null)
                {
                    btnCancel.Click -= value2;
                }

                this._btnCancel = value;
                btnCancel = this._btnCancel;
                if (btnCancel != null)
                {
                    btnCancel.Click += value2;
                }
            }
        }

        internal virtual Button btnBill
        {
            get
            {
                return this._btnBill;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = btnBill_Click;
                Button btnBill = this._btnBill;
                if (btnBill != null)
                {
                    btnBill.Click -= value2;
                }

                this._btnBill = value;
                btnBill = this._btnBill;
                if (btnBill != null)
                {
                    btnBill.Click += value2;
                }
            }
        }

        internal virtual Button btnEdit
        {
            get
            {
                return this._btnEdit;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = btnEdit_Click;
                Button btnEdit = this._btnEdit;
                if (btnEdit != null)
                {
                    btnEdit.Click -= value2;
                }

                this._btnEdit = value;
                btnEdit = this._btnEdit;
                if (btnEdit != null)
                {
                    btnEdit.Click += value2;
                }
            }
        }

        internal virtual Button btnAdd
        {
            get
            {
                return this._btnAdd;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = btnAdd_Click;
                Button btnAdd = this._btnAdd;
                if (btnAdd != null)
                {
                    btnAdd.Click -= value2;
                }

                this._btnAdd = value;
                btnAdd = this._btnAdd;
                if (btnAdd != null)
                {
                    btnAdd.Click += value2;
                }
            }
        }

        internal virtual Label lblsubitems
        {
            get
            {
                return this._lblsubitems;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._lblsubitems = value;
            }
        }

        internal virtual Button lblClear
        {
            get
            {
                return this._lblClear;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = lblClear_Click;
                Button lblClear = this._lblClear;
                if (lblClear != null)
                {
                    lblClear.Click -= value2;
                }

                this._lblClear = value;
                lblClear = this._lblClear;
                if (lblClear != null)
                {
                    lblClear.Click += value2;
                }
            }
        }

        internal virtual Button btnChangeName
        {
            get
            {
                return this._btnChangeName;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = btnChangeName_Click;
                Button btnChangeName = this._btnChangeName;
                if (btnChangeName != null)
                {
                    btnChangeName.Click -= value2;
                }

                this._btnChangeName = value;
                btnChangeName = this._btnChangeName;
                if (btnChangeName != null)
                {
                    btnChangeName.Click += value2;
                }
            }
        }

        internal virtual Panel Panel1
        {
            get
            {
                return this._Panel1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                this._Panel1 = value;
            }
        }

		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

        [DebuggerStepThrough]
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ChooseTableOptionsForm));
            this.lblsubitems = new Label();
            this.lblClear = new Button();
            this.btnBill = new Button();
            this.btnCancel = new Button();
            this.btnEdit = new Button();
            this.btnAdd = new Button();
            this.btnChangeName = new Button();
            this.Panel1 = new Panel();
            this.Panel1.SuspendLayout();
            SuspendLayout();
            this.lblsubitems.BackColor = Color.Transparent;
            this.lblsubitems.Dock = DockStyle.Top;
            this.lblsubitems.Font = new Font("Segoe UI", 14f);
            this.lblsubitems.ForeColor = Color.Coral;
            this.lblsubitems.Location = new Point(0, 0);
            this.lblsubitems.Name = "lblsubitems";
            this.lblsubitems.Size = new Size(414, 30);
            this.lblsubitems.TabIndex = 5;
            this.lblsubitems.Text = "lblextrainfo";
            this.lblsubitems.TextAlign = ContentAlignment.MiddleCenter;
            this.lblClear.BackColor = Color.DarkGray;
            this.lblClear.DialogResult = DialogResult.Cancel;
            this.lblClear.FlatAppearance.BorderColor = Color.DarkSlateGray;
            this.lblClear.FlatAppearance.BorderSize = 0;
            this.lblClear.FlatStyle = FlatStyle.Flat;
            this.lblClear.Font = new Font("Segoe UI", 12f);
            this.lblClear.ForeColor = Color.White;
            this.lblClear.Image = Resources.Clean;
            this.lblClear.ImageAlign = ContentAlignment.MiddleLeft;
            this.lblClear.Location = new Point(37, 215);
            this.lblClear.Name = "lblClear";
            this.lblClear.Size = new Size(343, 45);
            this.lblClear.TabIndex = 6;
            this.lblClear.Text = "lblClear";
            this.lblClear.UseVisualStyleBackColor = false;
            this.btnBill.BackColor = Color.DarkGray;
            this.btnBill.DialogResult = DialogResult.Cancel;
            this.btnBill.FlatAppearance.BorderColor = Color.DarkSlateGray;
            this.btnBill.FlatAppearance.BorderSize = 0;
            this.btnBill.FlatStyle = FlatStyle.Flat;
            this.btnBill.Font = new Font("Segoe UI", 12f);
            this.btnBill.ForeColor = Color.White;
            this.btnBill.Image = Resources.Cashier;
            this.btnBill.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnBill.Location = new Point(37, 165);
            this.btnBill.Name = "btnBill";
            this.btnBill.Size = new Size(343, 45);
            this.btnBill.TabIndex = 4;
            this.btnBill.Text = "Afrekenen";
            this.btnBill.UseVisualStyleBackColor = false;
            this.btnCancel.BackColor = Color.DarkGray;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.FlatAppearance.BorderColor = Color.DarkSlateGray;
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = FlatStyle.Flat;
            this.btnCancel.Font = new Font("Segoe UI", 12f);
            this.btnCancel.ForeColor = Color.White;
            this.btnCancel.Image = Resources.Delete;
            this.btnCancel.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnCancel.Location = new Point(37, 316);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(343, 45);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnEdit.BackColor = Color.DarkGray;
            this.btnEdit.DialogResult = DialogResult.Cancel;
            this.btnEdit.FlatAppearance.BorderColor = Color.DarkSlateGray;
            this.btnEdit.FlatAppearance.BorderSize = 0;
            this.btnEdit.FlatStyle = FlatStyle.Flat;
            this.btnEdit.Font = new Font("Segoe UI", 12f);
            this.btnEdit.ForeColor = Color.White;
            this.btnEdit.Image = Resources.Shopping_Cart_01;
            this.btnEdit.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnEdit.Location = new Point(37, 115);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new Size(343, 45);
            this.btnEdit.TabIndex = 3;
            this.btnEdit.Text = "Bewerken";
            this.btnEdit.UseVisualStyleBackColor = false;
            this.btnAdd.BackColor = Color.DarkGray;
            this.btnAdd.DialogResult = DialogResult.Cancel;
            this.btnAdd.FlatAppearance.BorderColor = Color.DarkSlateGray;
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatStyle = FlatStyle.Flat;
            this.btnAdd.Font = new Font("Segoe UI", 12f);
            this.btnAdd.ForeColor = Color.White;
            this.btnAdd.Image = (Image)resources.GetObject("btnAdd.Image");
            this.btnAdd.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnAdd.Location = new Point(37, 65);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new Size(343, 45);
            this.btnAdd.TabIndex = 2;
            this.btnAdd.Text = "Toevoegen";
            this.btnAdd.UseVisualStyleBackColor = false;
            this.btnChangeName.BackColor = Color.DarkGray;
            this.btnChangeName.DialogResult = DialogResult.Cancel;
            this.btnChangeName.Enabled = false;
            this.btnChangeName.FlatAppearance.BorderColor = Color.DarkSlateGray;
            this.btnChangeName.FlatAppearance.BorderSize = 0;
            this.btnChangeName.FlatStyle = FlatStyle.Flat;
            this.btnChangeName.Font = new Font("Segoe UI", 12f);
            this.btnChangeName.ForeColor = Color.White;
            this.btnChangeName.Image = Resources.TextEdit;
            this.btnChangeName.ImageAlign = ContentAlignment.MiddleLeft;
            this.btnChangeName.Location = new Point(37, 265);
            this.btnChangeName.Name = "btnChangeName";
            this.btnChangeName.Size = new Size(343, 45);
            this.btnChangeName.TabIndex = 7;
            this.btnChangeName.Text = "Naam Wijzigen";
            this.btnChangeName.UseVisualStyleBackColor = false;
            this.Panel1.Controls.Add(this.btnAdd);
            this.Panel1.Controls.Add(this.lblsubitems);
            this.Panel1.Controls.Add(this.btnChangeName);
            this.Panel1.Controls.Add(this.btnEdit);
            this.Panel1.Controls.Add(this.btnCancel);
            this.Panel1.Controls.Add(this.lblClear);
            this.Panel1.Controls.Add(this.btnBill);
            this.Panel1.Dock = DockStyle.Fill;
            this.Panel1.Location = new Point(0, 0);
            this.Panel1.Name = "Panel1";
            this.Panel1.Size = new Size(414, 399);
            this.Panel1.TabIndex = 8;
            this.AutoScaleDimensions = new SizeF(6f, 13f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.SlateGray;
            this.ClientSize = new Size(414, 399);
            base.Controls.Add(this.Panel1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChooseTableOptionsForm";
            this.Opacity = 0.98;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "msgChooseSubscription";
            this.Panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        private IContainer components;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("btnCancel")]
        private Button _btnCancel;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("btnBill")]
        private Button _btnBill;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("btnEdit")]
        private Button _btnEdit;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("btnAdd")]
        private Button _btnAdd;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("lblsubitems")]
        private Label _lblsubitems;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("lblClear")]
        private Button _lblClear;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("btnChangeName")]
        private Button _btnChangeName;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Panel1")]
        private Panel _Panel1;

        private readonly PosTableButton mPostablebutton;

        private readonly PosTableMemberButton mMembertablebutton;

        private readonly PosTableEmployeeButton mEmployeetablebutton;
    }
}
