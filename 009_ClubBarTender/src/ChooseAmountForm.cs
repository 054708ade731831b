/*
 * A pop-up for entering an amount of money received, which either takes a typed value or offers
 * six preset buttons for 5, 10, 20, 50, 100 and 200. Each preset handler stores its value in
 * mAmount, writes it into the inherited ToolStripTextBox1 and then clicks the inherited btnOK in
 * code. The TextChanged override parses the text box and keeps btnOK enabled only while the text
 * is numeric, also copying the parsed value into mAmount. The Load handler shows the inherited
 * keypad, amount field and clear button, and starts with btnOK disabled, so OK stays unusable
 * until a numeric amount appears.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace ClubBarTender
{
    [DesignerGenerated()]
    public class ChooseAmountForm : BasePopForm
    {
        private System.ComponentModel.IContainer components;
        private Button _Button100EUR;
        private Button _Button50EUR;
        private Button _Button20EUR;
        private Button _Button10EUR;
        private Button _Button5EURO;
        private Button _Button200EUR;

        // Form overrides dispose to clean up the component list.
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit Dispose (disposing true); the base
            // dispose runs in every case.
            if (disposing && components is object)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ChooseAmountForm));
            Button100EUR = new Button();
            Button50EUR = new Button();
            Button20EUR = new Button();
            Button10EUR = new Button();
            Button5EURO = new Button();
            Button200EUR = new Button();
            SuspendLayout();
            Button100EUR.BackColor = System.Drawing.Color.MediumAquamarine;
            Button100EUR.BackgroundImage = (System.Drawing.Image)resources.GetObject("Button100EUR.BackgroundImage");
            Button100EUR.BackgroundImageLayout = ImageLayout.Stretch;
            Button100EUR.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
            Button100EUR.FlatAppearance.BorderSize = 0;
            Button100EUR.FlatStyle = FlatStyle.Flat;
            Button100EUR.Font = new System.Drawing.Font("Comic Sans MS", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Button100EUR.ForeColor = System.Drawing.Color.White;
            Button100EUR.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            Button100EUR.Location = new System.Drawing.Point(348, 260);
            Button100EUR.Name = "Button100EUR";
            Button100EUR.Size = new System.Drawing.Size(300, 140);
            Button100EUR.TabIndex = 3;
            Button100EUR.UseVisualStyleBackColor = false;
            Button50EUR.BackColor = System.Drawing.Color.MediumAquamarine;
            Button50EUR.BackgroundImage = (System.Drawing.Image)resources.GetObject("Button50EUR.BackgroundImage");
            Button50EUR.BackgroundImageLayout = ImageLayout.Stretch;
            Button50EUR.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
            Button50EUR.FlatAppearance.BorderSize = 0;
            Button50EUR.FlatStyle = FlatStyle.Flat;
            Button50EUR.Font = new System.Drawing.Font("Comic Sans MS", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Button50EUR.ForeColor = System.Drawing.Color.White;
            Button50EUR.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            Button50EUR.Location = new System.Drawing.Point(30, 417);
            Button50EUR.Name = "Button50EUR";
            Button50EUR.Size = new System.Drawing.Size(300, 140);
            Button50EUR.TabIndex = 4;
            Button50EUR.UseVisualStyleBackColor = false;
            Button20EUR.BackColor = System.Drawing.Color.MediumAquamarine;
            Button20EUR.BackgroundImage = (System.Drawing.Image)resources.GetObject("Button20EUR.BackgroundImage");
            Button20EUR.BackgroundImageLayout = ImageLayout.Stretch;
            Button20EUR.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
            Button20EUR.FlatAppearance.BorderSize = 0;
            Button20EUR.FlatStyle = FlatStyle.Flat;
            Button20EUR.Font = new System.Drawing.Font("Comic Sans MS", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Button20EUR.ForeColor = System.Drawing.Color.White;
            Button20EUR.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            Button20EUR.Location = new System.Drawing.Point(30, 264);
            Button20EUR.Name = "Button20EUR";
            Button20EUR.Size = new System.Drawing.Size(300, 140);
            Button20EUR.TabIndex = 5;
            Button20EUR.UseVisualStyleBackColor = false;
            Button10EUR.BackColor = System.Drawing.Color.MediumAquamarine;
            Button10EUR.BackgroundImage = (System.Drawing.Image)resources.GetObject("Button10EUR.BackgroundImage");
            Button10EUR.BackgroundImageLayout = ImageLayout.Stretch;
            Button10EUR.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
            Button10EUR.FlatAppearance.BorderSize = 0;
            Button10EUR.FlatStyle = FlatStyle.Flat;
            Button10EUR.Font = new System.Drawing.Font("Comic Sans MS", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Button10EUR.ForeColor = System.Drawing.Color.White;
            Button10EUR.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            Button10EUR.Location = new System.Drawing.Point(348, 108);
            Button10EUR.Name = "Button10EUR";
            Button10EUR.Size = new System.Drawing.Size(300, 140);
            Button10EUR.TabIndex = 6;
            Button10EUR.UseVisualStyleBackColor = false;
            Button5EURO.BackColor = System.Drawing.Color.MediumAquamarine;
            Button5EURO.BackgroundImage = (System.Drawing.Image)resources.GetObject("Button5EURO.BackgroundImage");
            Button5EURO.BackgroundImageLayout = ImageLayout.Stretch;
            Button5EURO.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
            Button5EURO.FlatAppearance.BorderSize = 0;
            Button5EURO.FlatStyle = FlatStyle.Flat;
            Button5EURO.Font = new System.Drawing.Font("Comic Sans MS", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Button5EURO.ForeColor = System.Drawing.Color.White;
            Button5EURO.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            Button5EURO.Location = new System.Drawing.Point(30, 108);
            Button5EURO.Name = "Button5EURO";
            Button5EURO.Size = new System.Drawing.Size(300, 140);
            Button5EURO.TabIndex = 7;
            Button5EURO.UseVisualStyleBackColor = false;
            Button200EUR.BackColor = System.Drawing.Color.MediumAquamarine;
            Button200EUR.BackgroundImage = (System.Drawing.Image)resources.GetObject("Button200EUR.BackgroundImage");
            Button200EUR.BackgroundImageLayout = ImageLayout.Stretch;
            Button200EUR.FlatAppearance.BorderColor = System.Drawing.Color.DarkSlateGray;
            Button200EUR.FlatAppearance.BorderSize = 0;
            Button200EUR.FlatStyle = FlatStyle.Flat;
            Button200EUR.Font = new System.Drawing.Font("Comic Sans MS", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Button200EUR.ForeColor = System.Drawing.Color.White;
            Button200EUR.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            Button200EUR.Location = new System.Drawing.Point(348, 417);
            Button200EUR.Name = "Button200EUR";
            Button200EUR.Size = new System.Drawing.Size(300, 140);
            Button200EUR.TabIndex = 9;
            Button200EUR.UseVisualStyleBackColor = false;
            AutoScaleDimensions = new System.Drawing.SizeF(7.0f, 15.0f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Gray;
            ClientSize = new System.Drawing.Size(1036, 775);
            Controls.Add(Button200EUR);
            Controls.Add(Button20EUR);
            Controls.Add(Button5EURO);
            Controls.Add(Button10EUR);
            Controls.Add(Button100EUR);
            Controls.Add(Button50EUR);
            Font = new System.Drawing.Font("Segoe UI", 9.0f);
            Location = new System.Drawing.Point(0, 0);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ChooseAmountForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "msgChooseSubscription";
            Controls.SetChildIndex(Button50EUR, 0);
            Controls.SetChildIndex(Button100EUR, 0);
            Controls.SetChildIndex(Button10EUR, 0);
            Controls.SetChildIndex(Button5EURO, 0);
            Controls.SetChildIndex(Button20EUR, 0);
            Controls.SetChildIndex(Button200EUR, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Click is wired through this setter. Assigning a new button first detaches
        /// Button100EUR_Click from the old one and then attaches it to the new one, so
        /// InitializeComponent's assignment is what connects the handler. Synchronized locks on the
        /// form instance while the swap happens.
        /// </summary>
        internal virtual Button Button100EUR
        {
            get
            {
                return _Button100EUR;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = Button100EUR_Click;
                if (_Button100EUR is object)
                {
                    _Button100EUR.Click -= eventHandler;
                }

                _Button100EUR = value;
                if (_Button100EUR is object)
                {
                    _Button100EUR.Click += eventHandler;
                }
            }
        }

        internal virtual Button Button50EUR
        {
            get
            {
                return _Button50EUR;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The handler bound here is Button50EUR_Click_1, not a method named without the
                // suffix.
                EventHandler eventHandler = Button50EUR_Click_1;
                if (_Button50EUR is object)
                {
                    _Button50EUR.Click -= eventHandler;
                }

                _Button50EUR = value;
                if (_Button50EUR is object)
                {
                    _Button50EUR.Click += eventHandler;
                }
            }
        }

        internal virtual Button Button20EUR
        {
            get
            {
                return _Button20EUR;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = Button20EUR_Click;
                if (_Button20EUR is object)
                {
                    _Button20EUR.Click -= eventHandler;
                }

                _Button20EUR = value;
                if (_Button20EUR is object)
                {
                    _Button20EUR.Click += eventHandler;
                }
            }
        }

        internal virtual Button Button10EUR
        {
            get
            {
                return _Button10EUR;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = Button10EUR_Click;
                if (_Button10EUR is object)
                {
                    _Button10EUR.Click -= eventHandler;
                }

                _Button10EUR = value;
                if (_Button10EUR is object)
                {
                    _Button10EUR.Click += eventHandler;
                }
            }
        }

        internal virtual Button Button5EURO
        {
            get
            {
                return _Button5EURO;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Button5EURO is wired to Button5EUR_Click; the property and handler names differ.
                EventHandler eventHandler = Button5EUR_Click;
                if (_Button5EURO is object)
                {
                    _Button5EURO.Click -= eventHandler;
                }

                _Button5EURO = value;
                if (_Button5EURO is object)
                {
                    _Button5EURO.Click += eventHandler;
                }
            }
        }

        internal virtual Button Button200EUR
        {
            get
            {
                return _Button200EUR;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler eventHandler = Button200EUR_Click;
                if (_Button200EUR is object)
                {
                    _Button200EUR.Click -= eventHandler;
                }

                _Button200EUR = value;
                if (_Button200EUR is object)
                {
                    _Button200EUR.Click += eventHandler;
                }
            }
        }

        /// <summary>
        /// Holds the chosen amount for the caller to read; set by a preset button or by a
        /// successful parse in the TextChanged override.
        /// </summary>
        public decimal mAmount = 0;
        private readonly bool mShopMasterMode = false;

        /// <summary>
        /// Load is subscribed before InitializeComponent runs, and the mode flag is stored after
        /// it.
        /// </summary>
        public ChooseAmountForm(bool aShopMasterMOde = false)
        {
            Load += ChooseAmountForm_Load;
            InitializeComponent();
            mShopMasterMode = aShopMasterMOde;
        }

        private void ChooseAmountForm_Load(object sender, EventArgs e)
        {
            // The header and amount label take their text from Translate at load time rather than
            // from the designer.
            ToolStripHeader.Text = Translate("lblmoneyreceived");
            NumKeyboard.Visible = true;
            ToolStripLabel1.Visible = true;
            ToolStripSeparator1.Visible = true;
            ToolStripTextBox1.Visible = true;
            btnClear.Visible = true;
            ToolStripLabel1.Text = Translate("lblamount");
            // OK starts disabled so that an empty amount cannot be confirmed.
            btnOK.Enabled = false;
        }

        private void Button100EUR_Click(object sender, EventArgs e)
        {
            mAmount = 100m;
            ToolStripTextBox1.Text = mAmount.ToString();
            // PerformClick raises Click only when btnOK is enabled and visible, so this relies on
            // the text change above having enabled OK through the TextChanged override.
            btnOK.PerformClick();
        }

        private void Button50EUR_Click_1(object sender, EventArgs e)
        {
            mAmount = 50m;
            ToolStripTextBox1.Text = mAmount.ToString();
            btnOK.PerformClick();
        }

        private void Button20EUR_Click(object sender, EventArgs e)
        {
            mAmount = 20m;
            ToolStripTextBox1.Text = mAmount.ToString();
            btnOK.PerformClick();
        }

        private void Button10EUR_Click(object sender, EventArgs e)
        {
            mAmount = 10m;
            ToolStripTextBox1.Text = mAmount.ToString();
            btnOK.PerformClick();
        }

        private void Button5EUR_Click(object sender, EventArgs e)
        {
            mAmount = 5m;
            ToolStripTextBox1.Text = mAmount.ToString();
            btnOK.PerformClick();
        }

        private void Button200EUR_Click(object sender, EventArgs e)
        {
            mAmount = 200m;
            ToolStripTextBox1.Text = mAmount.ToString();
            btnOK.PerformClick();
        }

        internal override void ToolStripTextBox1_TextChanged(object sender, EventArgs e)
        {
            base.ToolStripTextBox1_TextChanged(RuntimeHelpers.GetObjectValue(sender), e);
            // Both '.' and ',' are replaced by the value of DecimalSeparator(), so an entry typed
            // with either separator is brought to one form before IsNum checks it; for example
            // "12.5" and "12,5" become the same string.
            string val = ToolStripTextBox1.Text.Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());
            double d = 0.0;
            if (IsNum(val, ref d))
            {
                btnOK.Enabled = true;
                // mAmount is updated only on a numeric entry; on a failed parse it keeps its
                // previous value while OK is disabled.
                mAmount = Conversions.ToDecimal(val);
            }
            else
            {
                btnOK.Enabled = false;
            }
        }
    }
}
