/*
 * Runs one card sale on a payment terminal through CTEPDotNetLib and records it as a row in the
 * TRANSACTION table. On Load, or when UpdateTerminalInUIThread hands over a terminal, the form
 * checks the terminal stored on the application object and calls SendAmount. SendAmount inserts
 * the row once, keeps its id in mTransid, sends a SaleTransaction with mySaleResult as callback
 * and disables Close and OK. The two callback methods use BeginInvoke to run SaleResult or
 * CancelTransaction on the form's thread. Those handlers update the row and the main form's result
 * fields, then either close with OK or re-enable the buttons.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using CTEPDotNetLib;
using CTEPDotNetLib.Transactions;
using CTEPDotNetLib.Transactions.Retail;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
	/// <summary>
	/// The caller reads the outcome from DialogResult: OK only after a successful sale, Cancel when
	/// the user presses Close.
	/// </summary>
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
	public class BanksysDllForm : BasePopForm
	{
		/// <summary>
		/// Owns Timer1, so disposing the container also disposes the blink timer.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Both delegate types exist so the callbacks can pass the handler to BeginInvoke.
		/// </summary>
		public delegate void CancelTransactionDelegate(CancelRetailResult result);
		public delegate void mySaleResultDelegate(SaleResult result);

		[DebuggerNonUserCode()]
		protected override void Dispose(bool disposing)
		{
				if (disposing && components is object)
				{
					components.Dispose();
				}
			
			base.Dispose(disposing);
		}

		/// <summary>
		/// Timer1 is enabled here with a 3000 ms interval, so the picture starts toggling every 3
		/// seconds; the message label is anchored on all four sides and grows with the form.
		/// </summary>
		private void InitializeComponent()
		{

			//Required by the Windows Form Designer
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BanksysMessageForm));
			PictureBox1 = new PictureBox();
			lblMessage = new Label();
			Timer1 = new Timer(components);
			((System.ComponentModel.ISupportInitialize)PictureBox1).BeginInit();
			SuspendLayout();
			// 
			// PictureBox1
			// 
			PictureBox1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			PictureBox1.BackColor = Color.Transparent;
			PictureBox1.Image = (Image)resources.GetObject("PictureBox1.Image");
			PictureBox1.Location = new Point(444, 88);
			PictureBox1.Name = "PictureBox1";
			PictureBox1.Size = new Size(173, 159);
			PictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
			PictureBox1.TabIndex = 41;
			PictureBox1.TabStop = false;
			// 
			// lblMessage
			// 
			lblMessage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			lblMessage.BackColor = Color.Transparent;
			lblMessage.Font = new Font("Segoe UI", 16.0f);
			lblMessage.ForeColor = Color.White;
			lblMessage.Location = new Point(8, 88);
			lblMessage.Name = "lblMessage";
			lblMessage.Size = new Size(605, 358);
			lblMessage.TabIndex = 36;
			lblMessage.Text = "-";
			// 
			// Timer1
			// 
			Timer1.Enabled = true;
			Timer1.Interval = 3000;
			// 
			// BanksysMessageForm
			// 
			AutoScaleDimensions = new SizeF(6.0f, 13.0f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.Gray;
			ClientSize = new Size(629, 533);
			ControlBox = false;
			Controls.Add(PictureBox1);
			Controls.Add(lblMessage);
			Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			Location = new Point(0, 0);
			Name = "BanksysMessageForm";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Club krediet Aanpassen";
			Controls.SetChildIndex(lblMessage, 0);
			Controls.SetChildIndex(PictureBox1, 0);
			((System.ComponentModel.ISupportInitialize)PictureBox1).EndInit();
			ResumeLayout(false);
			PerformLayout();
		}

		internal virtual Label lblMessage { get; set; }

		internal virtual PictureBox PictureBox1 { get; set; }

		private Timer _Timer1;

		/// <summary>
		/// Replacing the timer moves the Tick subscription from the old instance to the new one, so
		/// only one timer drives Timer1_Tick.
		/// </summary>
		internal virtual Timer Timer1
		{
			get => _Timer1;
			set
			{
				var withEventsField_1 = _Timer1;
				if (withEventsField_1 != null)
				{
					withEventsField_1.Tick -= Timer1_Tick;
				}

				_Timer1 = value;
				if (_Timer1 != null)
				{
					_Timer1.Tick += Timer1_Tick;
				}
			}
		}

		private readonly string mText;
		internal Drabezo.TorveNo.DataLayer.DLPos.STTRANSACTIONRow mTransactionRow = default;
		private readonly int mMemberId = -1;
		
		private readonly bool mShowMessages = false;
		/// <summary>
		/// Zero means no TRANSACTION row exists yet for this form; SendAmount replaces it with the
		/// id returned by Insert and reuses it on later sends.
		/// </summary>
		private int mTransid = 0;
		/// <summary>
		/// Amount passed to the terminal as a double and stored in the row as a decimal.
		/// </summary>
		internal double mBanksysAmount = 0d;
		private readonly string mTicketBanksys = "";
		/// <summary>
		/// Handlers are attached before InitializeComponent, and the member id and amount are set
		/// before Load can call SendAmount.
		/// </summary>
		public BanksysDllForm(int aMemberId, double aAmount)
		{
			Load += MessageForm_Load;
			Closing += BankTerminalForm_Closing;

			InitializeComponent();
			mMemberId = aMemberId;
			mBanksysAmount = aAmount;
			ToolStripButton1.Visible = false;
		}

		public void AddInfo(string aText)
		{
			// Each message goes on a new line below the designer's initial "-" and is also written
			// to the debug log.
			lblMessage.Text = lblMessage.Text + "\r\n" + aText;
			AddDebugLog(aText);
		}

		/// <summary>
		/// Three outcomes: an empty port setting or no terminal object leaves only Close enabled; a
		/// terminal object shows its model and identifier and sends the amount at once.
		/// </summary>
		private void MessageForm_Load(object sender, EventArgs e)
		{
			ToolStripHeader.Text = "Banksys";
			ToolStripHeader.Image = ClubBarTender.My.Resources.Resources.Credit_Card;
			Timer1.Start();
			AddInfo(Translate("LBLNOTCONNECTED"));
			if (ClientSettings.ComPortBanksys.Length == 0)
			{
				AddInfo("Port not configured, please provide serial port or TCP/IP port number");
				btnClose.Enabled = true;
			}
			else
			{
				if (((object)ClubBarTender.My.MyProject.Application.BanksysTerminal) == null)
				{
					btnClose.Enabled = true;
				}
				else
				{
					AddInfo(Translate("lblConnectedTo", ClubBarTender.My.MyProject.Application.BanksysTerminal.model() + " " + ClubBarTender.My.MyProject.Application.BanksysTerminal.identifier()));
					SendAmount();
				}
			}
		}

		private void Timer1_Tick(object sender, EventArgs e)
		{
    		// Flipping visibility on each tick makes the picture blink with the timer interval.
    		PictureBox1.Visible = ! PictureBox1.Visible;
		}

		public void UpdateTerminalInUIThread(Terminal terminal)
		{
            // Stored on the application object, so SendAmount and later forms use this terminal.
            ClubBarTender.My.MyProject.Application.BanksysTerminal = terminal;
			try
			{

				AddInfo(Translate("lblConnectedTo", ClubBarTender.My.MyProject.Application.BanksysTerminal.model()));
				AddInfo("Terminal Identifier " + ClubBarTender.My.MyProject.Application.BanksysTerminal.identifier());
			}
			catch (Exception ex)
			{
				// A failure while reading model or identifier is only logged; SendAmount still
				// runs and performs its own null and connection checks.
				ProjectData.SetProjectError(ex);
				AddDebugLog(ex);
				ProjectData.ClearProjectError();
			}

			SendAmount();
		}

		public void CancelTransaction(CancelRetailResult result)
		{
			// Any non-null error whose code is not NO_ERROR counts as a failure; either way the
			// form stays open and only Close is re-enabled.
			if ((result.error() is object) && result.error().code() != CancelRetailResult.Return.NO_ERROR)
			{
				AddInfo(string.Format("Error: {0}", result.error().description()));
			}
			else
			{
				AddInfo("Transaction cancelled");
			}
            
			btnClose.Enabled = true;
		}

		/// <summary>
		/// On failure the form stays open with Close and OK enabled and the row gets status -1. On
		/// success the card brand and identifier are saved, the row gets status 2, and the form
		/// closes with OK.
		/// </summary>
		public void SaleResult(SaleResult result)
		{   
			if ((result.error() is object) && result.error().code() != CTEPDotNetLib.Transactions.Retail.SaleResult.Return.NO_ERROR)
			{
				try
				{
                    ClubBarTender.My.MyProject.Forms.Main.mBanksysError = result.error().description();
					// The label shows the full description because it is added before truncation.
					AddInfo("Result: " + ClubBarTender.My.MyProject.Forms.Main.mBanksysError);
					// Only the first 50 characters are kept for the main form and the database; a
					// 72-character description is stored as characters 0 to 49.
					if (ClubBarTender.My.MyProject.Forms.Main.mBanksysError.Length > 50)
                        ClubBarTender.My.MyProject.Forms.Main.mBanksysError = ClubBarTender.My.MyProject.Forms.Main.mBanksysError.Substring(0, 50);

					// Close and OK are enabled before the update, so they stay usable if it throws.
					btnClose.Enabled = true;
					btnOK.Enabled = true;

					ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(DateAndTime.Now, ClubBarTender.My.MyProject.Computer.Name, "", "", ClubBarTender.My.MyProject.Forms.Main.mBanksysError, -1, ClubBarTender.My.MyProject.Application.BanksysTerminal.identifier(), ClubBarTender.My.MyProject.Application.BanksysTerminal.model(), mTransid);
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					ShowStandardError(ex);
					ProjectData.ClearProjectError();
				}

			}
			else
			{
				AddInfo("Transaction completed");
                ClubBarTender.My.MyProject.Forms.Main.mBanksysBrand = result.cardBrandName();
                ClubBarTender.My.MyProject.Forms.Main.mBanksysCard = result.cardBrandIdentifier();
                ClubBarTender.My.MyProject.Forms.Main.mBanksysError = "";
				try
				{
					// Status 2 marks a completed sale; the empty string clears any earlier error
					// text in the row.
					ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(DateAndTime.Now, ClubBarTender.My.MyProject.Computer.Name, ClubBarTender.My.MyProject.Forms.Main.mBanksysBrand, ClubBarTender.My.MyProject.Forms.Main.mBanksysCard, "", 2, ClubBarTender.My.MyProject.Application.BanksysTerminal.identifier(), ClubBarTender.My.MyProject.Application.BanksysTerminal.model(), mTransid);
				}
				catch (Exception ex)
				{
					ProjectData.SetProjectError(ex);
					ShowStandardError(ex);
					ProjectData.ClearProjectError();
				}
				// Placed after the catch, so a paid sale still closes with OK even when the
				// database update threw.
				DialogResult = DialogResult.OK;
				Close();
			}

        }

		/// <summary>
		/// BeginInvoke queues SaleResult on the form's thread and returns at once, so the callback
		/// can be invoked from any thread.
		/// </summary>
		public void mySaleResult(SaleResult result)
		{
			mySaleResultDelegate del = SaleResult;
		BeginInvoke(del, (object)(result));
		}

		/// <summary>
		/// Same queuing as mySaleResult, for a cancel result.
		/// </summary>
		public void myCancelRetailResultDelegate(CancelRetailResult result)
		{
			CancelTransactionDelegate del = CancelTransaction;
			BeginInvoke(del , (object)(result));
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Stops with only Close enabled when there is no terminal or it is not connected.
		/// Otherwise the row is created on the first call only; if Insert returns null, mTransid
		/// stays 0 and the next call inserts again.
		/// </summary>
		private void SendAmount()
		{
			AddDebugLog("SendAmount");
			if (((object)ClubBarTender.My.MyProject.Application.BanksysTerminal) == null)
			{
				AddInfo("Terminal not initialised");
				btnClose.Enabled = true;
				return;
			}

			if (! ClubBarTender.My.MyProject.Application.BanksysTerminal.connected())
			{
				AddInfo(Translate("LBLNOTCONNECTED"));
				btnClose.Enabled = true;
				return;
			}

			if (mTransid == 0)
			{
				// Runs before the insert, so whatever it changes for this computer's rows cannot
				// touch the row inserted next.
				ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateSetCancelled(ClubBarTender.My.MyProject.Computer.Name);

				// The insert returns the id of this form's own row.
				int? lastTransId = ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.Insert(mMemberId, Convert.ToDecimal(mBanksysAmount), DateAndTime.Now, CurrentEmployee.FullName, ClubBarTender.My.MyProject.Computer.Name, Club.Id, null, ClubBarTender.My.MyProject.Computer.Name, "", "", "", 0, ClubBarTender.My.MyProject.Application.BanksysTerminal.model(), ClubBarTender.My.MyProject.Application.BanksysTerminal.identifier());
				if (lastTransId != null)
				{
					this.mTransid = (int) lastTransId;
					AddDebugLog("New transaction Id: " + mTransid);
				}
			}
			else
			{
				AddDebugLog("Existing transaction Id: " + mTransid);
			}

			var saleTransaction = new SaleTransaction();

			/* Set delegate */
			saleTransaction.set(mySaleResult);
			saleTransaction.setMerchantText(Translate("lblhelpedby", CurrentEmployee.FirstName));
			saleTransaction.send(ClubBarTender.My.MyProject.Application.BanksysTerminal, SaleAction.REGULAR, mBanksysAmount);
			// After sending, only SaleResult's failure branch or CancelTransaction re-enables
			// these buttons.
			btnClose.Enabled = false;
			btnOK.Enabled = false;
			AddInfo(string.Format("Transaction {0} for {1} EUR sent to {2}", mTransid, mBanksysAmount, ClubBarTender.My.MyProject.Application.BanksysTerminal.model()));
			// Status 1 marks the sale as sent; the date argument is null here, while the result
			// handlers pass the current time.
			ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(null, ClubBarTender.My.MyProject.Computer.Name, "", "", ClubBarTender.My.MyProject.Forms.Main.mBanksysError, 1, ClubBarTender.My.MyProject.Application.BanksysTerminal.identifier(), ClubBarTender.My.MyProject.Application.BanksysTerminal.model(), mTransid);
		}

		private void BankTerminalForm_Closing(object sender, CancelEventArgs e)
		{
		}

		/// <summary>
		/// Replacing the Close button moves the click subscription to the new button so
		/// btnClose_Click keeps firing.
		/// </summary>
		internal override ToolStripButton btnClose
		{
			get => base.btnClose;
			set
			{
				var withEventsField__btnClose = base.btnClose;
				if (withEventsField__btnClose is object)
				{
					withEventsField__btnClose.Click -= btnClose_Click;
				}

                base.btnClose = value;
				withEventsField__btnClose = base.btnClose;
				if (withEventsField__btnClose is object)
				{
					withEventsField__btnClose.Click += btnClose_Click;
				}
			}
		}
	}
}
