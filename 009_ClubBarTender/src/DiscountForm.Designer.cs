using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ClubBarTender.My;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
    [DesignerGenerated]
    public class DiscountForm : BasePopForm
    {
        private IContainer components;
        private PosPayButton _btn30;
        private PosPayButton _btn25;
        private PosPayButton _btn20;
        private PosPayButton _btn0;
        private PosPayButton _btn50;
        private PosPayButton _btn10;
        private CheckBox _lblAllLines;
        public int mDiscount;
        public bool mAll;

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            lblAllLines = new CheckBox();
            btn10 = new PosPayButton();
            btn50 = new PosPayButton();
            btn30 = new PosPayButton();
            btn25 = new PosPayButton();
            btn20 = new PosPayButton();
            btn0 = new PosPayButton();
            base.SuspendLayout();
            lblAllLines.AutoSize = true;
            lblAllLines.BackColor = Color.Transparent;
            lblAllLines.Font = new Font("Segoe UI", 14.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblAllLines.Location = new Point(16, 198);
            lblAllLines.Name = "lblAllLines";
            lblAllLines.Size = new Size(114, 28);
            lblAllLines.TabIndex = 48;
            lblAllLines.Text = "lblAllLines";
            lblAllLines.UseVisualStyleBackColor = false;
            btn10.Anchor = AnchorStyles.None;
            btn10.BackColor = Color.DarkGray;
            btn10.BackgroundImageLayout = ImageLayout.Stretch;
            btn10.FlatAppearance.BorderSize = 0;
            btn10.FlatStyle = FlatStyle.Flat;
            btn10.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn10.ImageAlign = ContentAlignment.BottomRight;
            btn10.Location = new Point(115, 86);
            btn10.Name = "btn10";
            btn10.Size = new Size(96, 96);
            btn10.TabIndex = 47;
            btn10.Text = "10%";
            btn10.UseVisualStyleBackColor = false;
            btn50.Anchor = AnchorStyles.None;
            btn50.BackColor = Color.DarkGray;
            btn50.BackgroundImageLayout = ImageLayout.Stretch;
            btn50.FlatAppearance.BorderSize = 0;
            btn50.FlatStyle = FlatStyle.Flat;
            btn50.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn50.ImageAlign = ContentAlignment.BottomRight;
            btn50.Location = new Point(523, 86);
            btn50.Name = "btn50";
            btn50.Size = new Size(96, 96);
            btn50.TabIndex = 44;
            btn50.Text = "50%";
            btn50.UseVisualStyleBackColor = false;
            btn30.Anchor = AnchorStyles.None;
            btn30.BackColor = Color.DarkGray;
            btn30.BackgroundImageLayout = ImageLayout.Stretch;
            btn30.FlatAppearance.BorderSize = 0;
            btn30.FlatStyle = FlatStyle.Flat;
            btn30.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn30.ImageAlign = ContentAlignment.BottomRight;
            btn30.Location = new Point(421, 86);
            btn30.Name = "btn30";
            btn30.Size = new Size(96, 96);
            btn30.TabIndex = 40;
            btn30.Text = "30%";
            btn30.UseVisualStyleBackColor = false;
            btn25.Anchor = AnchorStyles.None;
            btn25.BackColor = Color.DarkGray;
            btn25.BackgroundImageLayout = ImageLayout.Stretch;
            btn25.FlatAppearance.BorderSize = 0;
            btn25.FlatStyle = FlatStyle.Flat;
            btn25.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn25.ImageAlign = ContentAlignment.BottomRight;
            btn25.Location = new Point(319, 86);
            btn25.Name = "btn25";
            btn25.Size = new Size(96, 96);
            btn25.TabIndex = 39;
            btn25.Text = "25%";
            btn25.UseVisualStyleBackColor = false;
            btn20.Anchor = AnchorStyles.None;
            btn20.BackColor = Color.DarkGray;
            btn20.BackgroundImageLayout = ImageLayout.Stretch;
            btn20.FlatAppearance.BorderSize = 0;
            btn20.FlatStyle = FlatStyle.Flat;
            btn20.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn20.ImageAlign = ContentAlignment.BottomRight;
            btn20.Location = new Point(217, 86);
            btn20.Name = "btn20";
            btn20.Size = new Size(96, 96);
            btn20.TabIndex = 38;
            btn20.Text = "20%";
            btn20.UseVisualStyleBackColor = false;
            btn0.Anchor = AnchorStyles.None;
            btn0.BackColor = Color.DarkGray;
            btn0.BackgroundImageLayout = ImageLayout.Stretch;
            btn0.FlatAppearance.BorderSize = 0;
            btn0.FlatStyle = FlatStyle.Flat;
            btn0.Font = new Font("Segoe UI", 14.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn0.ImageAlign = ContentAlignment.BottomRight;
            btn0.Location = new Point(13, 86);
            btn0.Name = "btn0";
            btn0.Size = new Size(96, 96);
            btn0.TabIndex = 37;
            btn0.Text = "0%";
            btn0.UseVisualStyleBackColor = false;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Gray;
            base.ClientSize = new Size(985, 655);
            base.ControlBox = false;
            base.Controls.Add(btn0);
            base.Controls.Add(btn20);
            base.Controls.Add(btn25);
            base.Controls.Add(btn30);
            base.Controls.Add(btn50);
            base.Controls.Add(btn10);
            base.Controls.Add(lblAllLines);
            Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.Location = new Point(0, 0);
            base.Name = "DiscountForm";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterScreen;
            Text = "";
            base.Controls.SetChildIndex(lblAllLines, 0);
            base.Controls.SetChildIndex(btn10, 0);
            base.Controls.SetChildIndex(btn50, 0);
            base.Controls.SetChildIndex(btn30, 0);
            base.Controls.SetChildIndex(btn25, 0);
            base.Controls.SetChildIndex(btn20, 0);
            base.Controls.SetChildIndex(btn0, 0);
            base.ResumeLayout(false);
            PerformLayout();
        }
    
        internal virtual PosPayButton btn30
        {
            get => _btn30;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = btnPay4_Click;
                PosPayButton btn = _btn30;
                if (btn != null)
                {
                    btn.Click -= value2;
                }

                _btn30 = value;
                btn = _btn30;
                if (btn != null)
                {
                    btn.Click += value2;
                }
            }
        }

        internal virtual PosPayButton btn25
        {
            get => _btn25;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = btnPay3_Click;
                PosPayButton btn = _btn25;
                if (btn != null)
                {
                    btn.Click -= value2;
                }

                _btn25 = value;
                btn = _btn25;
                if (btn != null)
                {
                    btn.Click += value2;
                }
            }
        }

        internal virtual PosPayButton btn20
        {
            get => _btn20;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = btnPay2_Click;
                PosPayButton btn = _btn20;
                if (btn != null)
                {
                    btn.Click -= value2;
                }

                _btn20 = value;
                btn = _btn20;
                if (btn != null)
                {
                    btn.Click += value2;
                }
            }
        }

        internal virtual PosPayButton btn0
        {
            get => _btn0;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = btnPay1_Click;
                PosPayButton btn = _btn0;
                if (btn != null)
                {
                    btn.Click -= value2;
                }

                _btn0 = value;
                btn = _btn0;
                if (btn != null)
                {
                    btn.Click += value2;
                }
            }
        }

        internal virtual PosPayButton btn50
        {
            get => _btn50;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = btnPay5_Click;
                PosPayButton btn = _btn50;
                if (btn != null)
                {
                    btn.Click -= value2;
                }

                _btn50 = value;
                btn = _btn50;
                if (btn != null)
                {
                    btn.Click += value2;
                }
            }
        }

        internal virtual PosPayButton btn10
        {
            get => _btn10;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler value2 = PosPayButton1_Click;
                PosPayButton btn = _btn10;
                if (btn != null)
                {
                    btn.Click -= value2;
                }

                _btn10 = value;
                btn = _btn10;
                if (btn != null)
                {
                    btn.Click += value2;
                }
            }
        }

        internal virtual CheckBox lblAllLines
        {
            get => _lblAllLines;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = lblAllLines_CheckedChanged;
                CheckBox checkBox = _lblAllLines;
                if (checkBox != null)
                {
                    checkBox.CheckedChanged -= eventHandler;
                }

                _lblAllLines = value;
                checkBox = _lblAllLines;
                if (checkBox != null)
                {
                    checkBox.CheckedChanged += eventHandler;
                }
            }
        }

        private void DiscountForm_Load(object sender, EventArgs e)
        {
            lblAllLines.Text = Translate("lblalllines");
            btnOK.Visible = false;
            ToolStripHeader.Text = Translate("lblDiscount");
            ToolStripHeader.Image = (Image)My.Resources.Resources.Discount;
        }

        private void btnPay1_Click(object sender, EventArgs e)
        {
            mDiscount = 0;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void PosPayButton1_Click(object sender, EventArgs e)
        {
            mDiscount = Convert.ToInt32(mAmounts[0]);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnPay2_Click(object sender, EventArgs e)
        {
            mDiscount = Convert.ToInt32(mAmounts[1]);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnPay3_Click(object sender, EventArgs e)
        {
            mDiscount = Convert.ToInt32(mAmounts[2]);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnPay4_Click(object sender, EventArgs e)
        {
            mDiscount = Convert.ToInt32(mAmounts[3]);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnPay5_Click(object sender, EventArgs e)
        {
            mDiscount = Convert.ToInt32(mAmounts[4]);
            DialogResult = DialogResult.OK;
            Close();
        }

        private List<decimal> mAmounts;
        
        private void LoadReductionAmounts()
        {
            mAmounts = new List<decimal>();
            string[] array = GetParameterValue("bar_reduction_amounts").Split(';');
            foreach (var num in array)
            {
                var text = num.Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());
                double val = 0;
                if (!IsNum(text, ref val))
                {
                    MessageBox.Show("No reductions found or incorrect configuration.", "Error");
                    break;
                }

                var str = num.Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());
                mAmounts.Add(Conversions.ToDecimal(str));
            }

            if (mAmounts.Count > 0)
            {
                btn10.Text = mAmounts[0].ToString() + "%";
            }
            else
            {
                btn10.Visible = false;
            }

            if (mAmounts.Count > 1)
            {
                btn20.Text = mAmounts[1].ToString() + "%";
            }
            else
            {
                btn20.Visible = false;
            }

            if (mAmounts.Count > 2)
            {
                btn25.Text = mAmounts[2].ToString() + "%";
            }
            else
            {
                btn25.Visible = false;
            }

            if (mAmounts.Count > 3)
            {
                btn30.Text = mAmounts[3].ToString() + "%";
            }
            else
            {
                btn30.Visible = false;
            }

            if (mAmounts.Count > 4)
            {
                btn50.Text = mAmounts[4].ToString() + "%";
            }
            else
            {
                btn50.Visible = false;
            }
        }

        public DiscountForm(decimal aCurrentDisount)
        {
            Load += DiscountForm_Load;
            mDiscount = 0;
            mAll = false;
            InitializeComponent();
            LoadReductionAmounts();
            if (decimal.Compare(aCurrentDisount, decimal.Zero) == 0)
            {
                btn0.Enabled = false;
                btn0.Image = (Image)My.Resources.Resources.Check;
            }
            else if (mAmounts.Count > 0 && decimal.Compare(aCurrentDisount, mAmounts[0]) == 0)
            {
                btn10.Enabled = false;
                btn10.Image = (Image)My.Resources.Resources.Check;
            }
            else if (mAmounts.Count > 1 && decimal.Compare(aCurrentDisount, mAmounts[1]) == 0)
            {
                btn20.Enabled = false;
                btn20.Image = (Image)My.Resources.Resources.Check;
            }
            else if (mAmounts.Count > 2 && decimal.Compare(aCurrentDisount, mAmounts[2]) == 0)
            {
                btn25.Enabled = false;
                btn25.Image = (Image)My.Resources.Resources.Check;
            }
            else if (mAmounts.Count > 3 && decimal.Compare(aCurrentDisount, mAmounts[3]) == 0)
            {
                btn30.Enabled = false;
                btn30.Image = (Image)My.Resources.Resources.Check;
            }
            else if (mAmounts.Count > 4 && decimal.Compare(aCurrentDisount, mAmounts[4]) == 0)
            {
                btn50.Enabled = false;
                btn50.Image = (Image)My.Resources.Resources.Check;
            }
        }

        private void lblAllLines_CheckedChanged(object sender, EventArgs e)
        {
            mAll = lblAllLines.Checked;

            if (mAll)
            {
                btn0.Enabled = true;
                btn10.Enabled = true;
                btn30.Enabled = true;
                btn20.Enabled = true;
                btn25.Enabled = true;
                btn50.Enabled = true;
            }
        }
    }
}
