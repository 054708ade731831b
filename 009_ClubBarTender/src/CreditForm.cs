/*
 * Lets the current member's club credit be topped up. On load it shows the member's name, picture
 * and current credit, and places up to five of the user's pay methods that have access to this
 * club and are used in the bar on the bottom toolbar buttons. Typing a numeric amount enables
 * those buttons. Clicking one may first run a terminal payment, then adds the credit, reports it
 * on the main form, may open the drawer and prints a ticket. mPaymethod carries the chosen
 * method's description from the click to the ticket drawing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
    [DesignerGenerated()]
    public partial class CreditForm : BasePopForm
    {
        private IContainer components;

        [AccessedThroughProperty("lblCurrentCredit")] private Label _lblCurrentCredit;

        [AccessedThroughProperty("ToolTip1")] private ToolTip _ToolTip1;

        [AccessedThroughProperty("PrintTicket")] private PrintDocument _PrintTicket;

        [AccessedThroughProperty("lblName")] private Label _lblName;

        /// <summary>
        /// Set in BtnPay_Click just before the ticket is printed and read by PrintTicket_PrintPage
        /// for the amount line; it stays null until a pay button is clicked.
        /// </summary>
        private string mPaymethod;

        public CreditForm()
        {
            this.Load += CreditForm_Load;
            InitializeComponent();
        }

        [DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {

            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        [DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();

            ToolTip1 = new ToolTip(components);

            PrintTicket = new PrintDocument();
            lblCurrentCredit = new Label();
            lblName = new Label();
            SuspendLayout();
            // 
            // PrintTicket
            // 
            PrintTicket.DocumentName = "Ticket";
            // 
            // lblCurrentCredit
            // 
            lblCurrentCredit.AutoSize = true;
            lblCurrentCredit.BackColor = Color.Transparent;
            lblCurrentCredit.Font = new Font("Segoe UI", 14F);
            lblCurrentCredit.ForeColor = Color.White;
            lblCurrentCredit.Location = new Point(18, 135);
            lblCurrentCredit.Name = "lblCurrentCredit";
            lblCurrentCredit.Size = new Size(133, 25);
            lblCurrentCredit.TabIndex = 36;
            lblCurrentCredit.Text = "Huidig Krediet";
            lblCurrentCredit.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblName
            // 
            lblName.BackColor = Color.Transparent;
            lblName.Font = new Font("Segoe UI", 14F);
            lblName.ForeColor = Color.Transparent;
            lblName.Location = new Point(18, 85);
            lblName.Name = "lblName";
            lblName.Size = new Size(702, 30);
            lblName.TabIndex = 229;
            lblName.Text = "Label1";
            // 
            // CreditForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Gray;
            ClientSize = new Size(1246, 700);
            ControlBox = false;
            Controls.Add(lblName);
            Controls.Add(lblCurrentCredit);
            Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point,  ((byte)(0)));
            Location = new Point(0, 0);
            Name = "CreditForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Club krediet Aanpassen";
            Controls.SetChildIndex(this.lblCurrentCredit, 0);
            Controls.SetChildIndex(this.lblName, 0);
            ResumeLayout(false);
            PerformLayout();
        }

        internal virtual Label lblCurrentCredit
        {
            get
            {
                return _lblCurrentCredit;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblCurrentCredit = value;
            }
        }

        internal virtual ToolTip ToolTip1
        {
            get
            {
                return _ToolTip1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolTip1 = value;
            }
        }

        internal virtual PrintDocument PrintTicket
        {
            get
            {
                return _PrintTicket;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Detaches the handler from the old document and attaches it to the new one, so
                // PrintPage on whichever document is current runs PrintTicket_PrintPage and a
                // replaced document keeps no stale subscription.
                PrintPageEventHandler value_Appl = PrintTicket_PrintPage;

                if (_PrintTicket != null)
                    _PrintTicket.PrintPage -= value_Appl;
                _PrintTicket = value;
                if (_PrintTicket != null)
                    _PrintTicket.PrintPage += value_Appl;
            }
        }

        internal virtual Label lblName
        {
            get
            {
                return _lblName;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblName = value;
            }
        }

        private void CreditForm_Load(object sender, EventArgs e)
        {
            // Counts qualifying pay methods and picks the button slot: 1 uses btnBill, 2 uses
            // btnRemove, and 3 to 5 use the toolbar item named ToolStripButtonLeft plus the count,
            // for example ToolStripButtonLeft3.
            int i = 0;
            ToolStripHeader.Text = Translate("ttlAdjustCredit");
            ToolStripHeader.Image = My.Resources.Resources.Euro;
            ToolStripLabel1.Visible = true;
            ToolStripSeparator1.Visible = true;
            ToolStripTextBox1.Visible = true;
            ToolStripSeparator1.Visible = true;
            ToolStripLabel1.Text = Translate("lblAmountToAdd");
            NumKeyboard.Visible = true;
            btnClear.Visible = true;
            PictureTop.Visible = true;
            PictureTop.Image = My.MyProject.Forms.Main.mMember.Image;
            lblName.Text = My.MyProject.Forms.Main.mMember.FullName;
            btnOK.Visible = false;
            foreach ( PayMethod pm in ConnectedUser.PayMethods)
            {
                if (pm.HasClubAccess(Club.Id) && pm.UsedInBar)
                {
                    i = checked((int)(i + 1L));
                    ToolStripButton btn;
                    if (i == 1)
                        btn = btnBill;
                    else if (i == 2)
                        btn = btnRemove;
                    else
                    {
                        btn = (ToolStripButton)BottomToolstrip.Items[string.Format("ToolStripButtonLeft{0}", i)];
                    }

                    btn.Image = pm.Image;
                    btn.Text = pm.Description;
                    btn.Tag = pm;
                    btn.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
                    btn.Visible = true;
                    btn.Alignment = ToolStripItemAlignment.Right;
                    // Pay buttons start disabled; ToolStripTextBox1_TextChanged enables them once
                    // the typed amount is numeric.
                    btn.Enabled = false;
                    btn.Click += BtnPay_Click;
                    // Stops after the fifth qualifying method, since only five button slots exist;
                    // further methods get no button.
                    if (i == 5)
                        break;
                }
            }

            SetCredit();
            // A negative credit pre-fills the amount that brings it back to zero, for example a
            // credit of -12.50 fills in 12.50. Setting the text raises TextChanged, so the pay
            // buttons become enabled.
            if (My.MyProject.Forms.Main.mMember.Credit < 0m)
                ToolStripTextBox1.Text = (My.MyProject.Forms.Main.mMember.Credit * -1m).ToString();
            ToolStripTextBox1.Focus();
        }

        private void BtnPay_Click(object sender, EventArgs e)
        {
            string typedText = ToolStripTextBox1.Text;
            double parsed = 0d;
            // Non-numeric input leaves the form open and does nothing.
            if (!IsNum(typedText, ref parsed)) return;
            // Both '.' and ',' are replaced with whatever DecimalSeparator returns before
            // conversion; if it returns ",", then "7.50" becomes "7,50".
            var amountText = ToolStripTextBox1.Text.Replace(".", DecimalSeparator())
                .Replace(",", DecimalSeparator());

            decimal amount = Conversions.ToDecimal(amountText);
            // The clicked button's Tag holds the PayMethod stored there during Load.
            PayMethod method = (PayMethod)NewLateBinding.LateGet(sender, null, "tag", new object[0], null, null, null);
            mPaymethod = method.Description;
            int? result = null;
            if (method.SendTerminal)
            {
                // When the method goes through a terminal and PayByTerminal returns false, the
                // click returns before any credit is added.
                if (!My.MyProject.Forms.Main.PayByTerminal(amount, ref result))
                    return;
            }

            My.MyProject.Forms.Main.mMember.AddCredit(amount, method.Id, My.MyProject.Forms.Main.Text, CurrentEmployee.FullName, My.MyProject.Forms.Main.mPosPoint.Id, Club.Id);
            My.MyProject.Forms.Main.SetInformation(Translate("msgAddedToCreditOf", amountText + " " + ConnectedUser.Currency, My.MyProject.Forms.Main.mMember.FullName, mPaymethod));
            if (method.OpenDrawer)
                My.MyProject.Forms.Main.OpenDrawer();
            // Printing comes after AddCredit, so the ticket reads mMember.Credit as it is after
            // that call.
            CheckPrintTicket();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Prints only when the SQL connection test passes, a ticket printer name is set, printing
        /// is enabled on the main form, and that name exactly matches an installed printer (binary
        /// comparison, so case matters).
        /// </summary>
        private void CheckPrintTicket()
        {
            if (!TestConnection.TestSqlConnection())
                return;
            if (My.MyProject.Forms.Main.mPosPoint.TicketPrinter.Length > 0 &
                My.MyProject.Forms.Main.mPrintEnabled)
            {
                foreach ( string InstalledPrinter in System.Drawing.Printing.PrinterSettings.InstalledPrinters)
                {
                    if (Operators.CompareString(InstalledPrinter,
                            My.MyProject.Forms.Main.mPosPoint.TicketPrinter, false) == 0)
                    {
                        PrintTicket.PrinterSettings.PrinterName = My.MyProject.Forms.Main.mPosPoint.TicketPrinter;
                        // Print raises PrintPage, which draws the ticket in PrintTicket_PrintPage.
                        PrintTicket.Print();
                        break;
                    }
                }
            }
        }

        private void PrintTicket_PrintPage(object sender, PrintPageEventArgs ev)
        {
            // Layout is top-down with a running y: the logo sits at 5,5 in a 50 by 50 box, the
            // club name at x 60 beside it, and the other lines at x 5.
            float yPos = 0.0f;

            float leftMargin = ev.MarginBounds.Left;
            float topMargin = ev.MarginBounds.Top;
            string line = null;
            Font printFont1 = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular);
            Font printFont2 = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Italic);
            Font printFont3 = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold);
            var brsh = new SolidBrush(Color.Black);

            try
            {
                Bitmap img;
                if (File.Exists(ClientFolders.Content("logo_ticket.bmp")))
                {
                    img = (Bitmap)Image.FromFile(ClientFolders.Content("logo_ticket.bmp"));
                    if (img != null)
                    {
                        var destRect = new Rectangle(5, 5, 50, 50);
                        ev.Graphics.DrawImage(img, destRect);
                        img.Dispose();
                    }
                }


                // Trace: club name at y 24, ticket and POS line at 56, then y is 66 and each
                // header row adds 20, so the first row lands at 86 and the second at 106.
                yPos = 24f;
                line = My.MyProject.Application.Club.Description;
                ev.Graphics.DrawString(line, printFont3, brsh, 60f,
                    yPos, new StringFormat());
                yPos += 32f;
                line = My.MyProject.Application.Translate("btnTicket") + " " +
                       My.MyProject.Forms.Main.mPosPoint.Description;
                ev.Graphics.DrawString(line, printFont1, brsh, 5f,
                    yPos, new StringFormat());
                yPos += 10.0f;
                // Rows are split on '\r' and trimmed, so a '\n' left over from "\r\n" line breaks
                // is removed before drawing.
                var Rows = My.MyProject.Application.Club.TicketHeader.Split('\r');
                foreach (var rr in Rows)
                {
                    yPos += 20f;
                    ev.Graphics.DrawString(rr.Trim(), printFont1, brsh, 5f,
                        yPos, new StringFormat());
                }

                yPos += 30f;
                line = Translate("lblcustomer") + ": " + My.MyProject.Forms.Main.mMember.FullName;
                ev.Graphics.DrawString(line, printFont1, brsh, 5f,
                    yPos, new StringFormat());
                yPos += 20f;
                line = Translate("lblmemberid") + ": " + My.MyProject.Forms.Main.mMember.MemberId.ToString();
                ev.Graphics.DrawString(line, printFont1, brsh, 5f,
                    yPos, new StringFormat());
                yPos += 20f;
                // The amount shown is the raw text box text, not the separator-normalised text
                // used for the conversion.
                line = Translate("btnadd") + " " + ToolStripTextBox1.Text + " " +
                       My.MyProject.Application.GetParameterValue("currency") + " / " + mPaymethod;
                ev.Graphics.DrawString(line, printFont1, brsh, 5f,
                    yPos, new StringFormat());
                yPos += 20f;
                // Reads the member's credit again when the page is drawn.
                line = Translate("lblcredit") + ": " + ConnectedUser.RoundMoneyNoRuleCurrency(My.MyProject.Forms.Main.mMember.Credit);
                ev.Graphics.DrawString(line, printFont1, brsh, 5f,
                    yPos, new StringFormat());
                yPos += 30f;
                var _Rows = My.MyProject.Application.Club.TicketFooter.Split('\r');

                for (var j = 0; j < _Rows.Length; j++)
                {
                    var rr = _Rows[j];
                    // Footer rows are spaced 16 apart, tighter than the 20 used for header rows.
                    yPos += 16.0f;
                    ev.Graphics.DrawString(rr.Trim(), printFont1, brsh, 5f,
                        (float)(yPos), new StringFormat());
                }

                yPos += 30f;
                ev.Graphics.DrawString(Translate("lbldate") + " " + DateAndTime.Now.ToShortDateString() + " " + DateAndTime.Now.ToShortTimeString() + " / " + CurrentEmployee.FullName, printFont1, brsh, 5f,
                    yPos, new StringFormat());
                brsh.Dispose();
                printFont1.Dispose();
                printFont2.Dispose();
                printFont3.Dispose();
            }
            catch (Exception ex)
            {
                // Any failure while drawing, such as an unreadable logo file, is shown through
                // ShowStandardError instead of leaving the print handler.
                ProjectData.SetProjectError(ex);
                base.ShowStandardError(ex, "", "");
                ProjectData.ClearProjectError();
            }
        }

        private void SetCredit()
        {
            // Rebuilds the label from the translated caption followed by the rounded credit, so
            // repeated calls do not keep appending.
            lblCurrentCredit.Text = Translate("lblCurrentCredit");
            {
                var withBlock = lblCurrentCredit;
                withBlock.Text += " " +
                                  ConnectedUser.RoundMoneyNoRuleCurrency(My.MyProject.Forms.Main.mMember.Credit);
            }
            // Negative credit is shown in red and zero or positive credit in white.
            if (My.MyProject.Forms.Main.mMember.Credit < 0m)
                lblCurrentCredit.ForeColor = Color.Red;
            else
            {
                lblCurrentCredit.ForeColor = Color.White;
            }
        }

        /// <summary>
        /// Disables all five pay buttons. A key press is raised before the text changes, so the
        /// buttons stay off until ToolStripTextBox1_TextChanged checks the new text.
        /// </summary>
        private void textbox1_KeyPress(object sender, KeyPressEventArgs e)
        {
            btnBill.Enabled = false;
            btnRemove.Enabled = false;
            ToolStripButtonLeft3.Enabled = false;
            ToolStripButtonLeft4.Enabled = false;
            ToolStripButtonLeft5.Enabled = false;
        }

        /// <summary>
        /// Each of the five pay buttons is enabled exactly when the current text passes IsNum.
        /// parsed is reset before each call because it is passed by reference.
        /// </summary>
        internal override void ToolStripTextBox1_TextChanged(object sender, EventArgs e)
        {
            base.ToolStripTextBox1_TextChanged(RuntimeHelpers.GetObjectValue(sender), e);
            double parsed = 0d;
            btnBill.Enabled = IsNum(ToolStripTextBox1.Text, ref parsed);
            parsed = 0d;
            btnRemove.Enabled = IsNum(ToolStripTextBox1.Text, ref parsed);
            parsed = 0d;
            ToolStripButtonLeft3.Enabled = IsNum(ToolStripTextBox1.Text, ref parsed);
            parsed = 0d;
            ToolStripButtonLeft4.Enabled = IsNum(ToolStripTextBox1.Text, ref parsed);
            parsed = 0d;
            ToolStripButtonLeft5.Enabled = IsNum(ToolStripTextBox1.Text, ref parsed);
        }
    }
}
