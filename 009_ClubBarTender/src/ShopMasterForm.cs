/*
 * Records a pending payment in the transaction table, sends the amount as an XML debit request
 * over HTTP POST, then polls every three seconds until the terminal reports that the requested
 * amount was received. The constructor first calls UpdateSetCancelled for this computer, then
 * inserts and reloads the new row, and then sends the debit. The timer drives CheckTransaction,
 * which closes the form with OK once IsPayed succeeds. Cancelling sends a cancel command and
 * writes status -1. Every network call goes through SendClubRequest, which returns an empty string
 * on failure.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
	[global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated]
	public class ShopMasterForm : BasePopForm
	{
		private global::System.ComponentModel.IContainer components;

		[DebuggerNonUserCode]
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Timer1 is enabled here with a 3000 ms interval. Assigning Timer1 through its property is
		/// what attaches Timer1_Tick.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblMessage = new System.Windows.Forms.Label();
			this.Timer1 = new System.Windows.Forms.Timer(this.components);
			this.PictureBox1 = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// lblMessage
			// 
			this.lblMessage.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))))
			;
			this.lblMessage.BackColor = System.Drawing.Color.Transparent;
			this.lblMessage.Font = new System.Drawing.Font("Segoe UI", 16F);
			this.lblMessage.ForeColor = System.Drawing.Color.White;
			this.lblMessage.Location = new System.Drawing.Point(8, 88);
			this.lblMessage.Name = "lblMessage";
			this.lblMessage.Size = new System.Drawing.Size(605, 358);
			this.lblMessage.TabIndex = 36;
			this.lblMessage.Text = "-";
			// 
			// Timer1
			// 
			this.Timer1.Enabled = true;
			this.Timer1.Interval = 3000;
			// 
			// PictureBox1
			// 
			this.PictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PictureBox1.BackColor = System.Drawing.Color.Transparent;
			this.PictureBox1.Image = global::ClubBarTender.My.Resources.Resources.Cashier;
			this.PictureBox1.Location = new System.Drawing.Point(546, 88);
			this.PictureBox1.Name = "PictureBox1";
			this.PictureBox1.Size = new System.Drawing.Size(48, 48);
			this.PictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.PictureBox1.TabIndex = 270;
			this.PictureBox1.TabStop = false;
			// 
			// ShopMasterForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Gray;
			this.ClientSize = new System.Drawing.Size(629, 533);
			this.ControlBox = false;
			this.Controls.Add(this.PictureBox1);
			this.Controls.Add(this.lblMessage);
			this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
			this.Name = "ShopMasterForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Club krediet Aanpassen";
			this.Controls.SetChildIndex(this.lblMessage, 0);
			this.Controls.SetChildIndex(this.PictureBox1, 0);
			((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		internal virtual System.Windows.Forms.Label lblMessage
		{
			get
			{
				return _lblMessage;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblMessage = value;
			}
		}

		private System.Windows.Forms.Label _lblMessage;

		internal virtual System.Windows.Forms.Timer Timer1
		{
			get
			{
				return _Timer1;
			}
			// The setter detaches Timer1_Tick from the previous timer and attaches it to the new
			// one, so only the currently assigned timer raises ticks.
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler obj = Timer1_Tick;
				System.Windows.Forms.Timer timer = _Timer1;
				if (timer != null)
				{
					timer.Tick -= obj;
				}
				_Timer1 = value;
				timer = _Timer1;
				if (timer != null)
				{
					timer.Tick += obj;
				}
			}
		}

		private System.Windows.Forms.Timer _Timer1;

		internal virtual System.Windows.Forms.PictureBox PictureBox1
		{
			get
			{
				return _PictureBox1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PictureBox1 = value;
			}
		}

		private System.Windows.Forms.PictureBox _PictureBox1;

		/// <summary>
		/// The debit request goes out from the constructor, before the form is shown. If FillById
		/// returns anything but exactly one row, mTransactionRow stays null and the cancel path
		/// skips its database update.
		/// </summary>
		public ShopMasterForm(string aDescription, decimal aAmount, Drabezo.TorveNo.BusinessLayer.Member aMember)
		{
			this.Load += MessageForm_Load;
			InitializeComponent();
			mText = aDescription;
			lblMessage.Text = aDescription;
			mAmount = aAmount;
			mMember = aMember;
			ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateSetCancelled(
				My.MyProject.Computer.Name);
			// The insert returns the id of the row just inserted; it becomes the
			// TransactionReference sent to the terminal.
			mTransactionId = ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.Insert(
				mMember.MemberId,
				new decimal?(mAmount),
				DateAndTime.Now,
				CurrentEmployee.FullName,
				My.MyProject.Computer.Name,
				Club.Id,
				default(DateTime?),
				"",
				"",
				"",
				"",
				0,
				"",
				"ShopMaster");
			var TRANSACTIONDataTable = new Drabezo.TorveNo.DataLayer.DLPos.STTRANSACTIONDataTable();
			ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.FillById(TRANSACTIONDataTable, mTransactionId);
			if (TRANSACTIONDataTable.Rows.Count == 1)
				mTransactionRow = TRANSACTIONDataTable[0];
			SendAmount(mAmount);
		}

		/// <summary>
		/// Appends the text on a new line below the current message.
		/// </summary>
		public void AddInfo(string aText)
		{
			lblMessage.Text = $"{lblMessage.Text}\r\n{aText}";
		}

		/// <summary>
		/// The cancel command is sent even when no row was loaded. The row is then marked with
		/// status -1 and the translated cancelled text.
		/// </summary>
		internal override void btnCancel_Click(
			object sender,
			EventArgs e)
		{
			SendCancel();
			if (mTransactionRow != null)
				ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(
					new DateTime?(DateAndTime.Now),
					My.MyProject.Computer.Name,
					"",
					"",
					Translate("LBLCANCELLED"),
					-1,
					mTransactionRow.serial_no,
					mTransactionRow.model,
					mTransactionRow.transaction_id);
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void MessageForm_Load(
			object sender,
			EventArgs e)
		{
			// Math.Round uses banker's rounding by default, so 12.345 is shown as 12.34.
			ToolStripHeader.Text = $"ShopMaster: {Math.Round(mAmount, 2)} EUR";
			ToolStripHeader.Image = My.Resources.Resources.Cashier;
			ToolStripButton1.Visible = false;
			My.MyProject.Application.AddDebugLog(
				"Waiting for ShopMaster",
				default(Color));
			// This replaces the description that the constructor placed in the label.
			lblMessage.Text = "Waiting for ShopMaster..";
			btnOK.Enabled = false;
			btnClose.Text = Translate("btnCancel");
			Timer1.Start();
		}

		/// <summary>
		/// On success the row is stored with status 2, keyed by mTransactionId rather than by the
		/// loaded row.
		/// </summary>
		private void CheckTransaction()
		{
			if (IsPayed())
			{
				ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(
					new DateTime?(DateAndTime.Now),
					My.MyProject.Computer.Name,
					"",
					"",
					"",
					2,
					"",
					"ShopMaster",
					mTransactionId);
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void Timer1_Tick(
			object sender,
			EventArgs e)
		{
			CheckTransaction();
			// Toggling the picture on each tick makes it blink while the form waits.
			PictureBox1.Visible = !PictureBox1.Visible;
		}

		internal int mTransactionId;

		internal Drabezo.TorveNo.DataLayer.DLPos.STTRANSACTIONRow mTransactionRow;

		internal Drabezo.TorveNo.BusinessLayer.Member mMember;

		private readonly string mText;

		private readonly decimal mAmount;

		/// <summary>
		/// The amount is converted to whole eurocents, so 12.50 becomes 1250. The member's name
		/// goes into TransactionIssuer and the inserted id goes into TransactionReference.
		/// </summary>
		private void SendAmount(decimal aAmount)
		{
			string AmountEurocent = Math.Round(aAmount * 100m, 0).ToString();
			SendClubRequest(
				"<?xml version='1.0'?>\r\n<DebitRequest xmlns='http://download.antenor.eu/APS/ShopmasterXML' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='http://download.antenor.eu/APS/ShopmasterXML  http://download.antenor.eu/APS/ShopmasterXML/ASMP.xsd' asmpversion='1.0'>\r\n"
				+ $"<Transaction><AmountRequested units='eurocent'>{AmountEurocent}</AmountRequested><TransactionIssuer>{mMember.FullName}</TransactionIssuer><TransactionReference>{mTransactionId}</TransactionReference></Transaction>"
				+ "\r\n</DebitRequest >\r\n");
		}

		/// <summary>
		/// Posts the XML as UTF-8 and returns the reply starting at its first '&lt;'. Any exception
		/// stops Timer1 and shows the standard error, which ends polling. The result is then an
		/// empty string.
		/// </summary>
		private string SendClubRequest(string aXML)
		{
			string result;
			try
			{
				AddDebugLog("SendClubRequest Input: " + aXML, default(Color));
				string Url = ClientSettings.ShopMasterUrl;
				WebRequest WebRequest = WebRequest.Create(Url);
				WebRequest.Method = "POST";
				byte[] Bytes = Encoding.UTF8.GetBytes(aXML);
				WebRequest.ContentType = "application/xml";
				WebRequest.ContentLength = (long)Bytes.Length;
				var WebRequestStream = WebRequest.GetRequestStream();
				WebRequestStream.Write(Bytes, 0, Bytes.Length);
				WebRequestStream.Close();
				var WebResponse = WebRequest.GetResponse();
				string Answer;
				using (var ResponseStream = WebResponse.GetResponseStream())
				{
					using (var ResponseReader = new StreamReader(ResponseStream, Encoding.UTF8))
					{
						Answer = ResponseReader.ReadToEnd();
						AddDebugLog("SendClubRequest Return: " + Answer, default(Color));
						// Text before the XML is dropped, so a reply such as "OK <State/>" becomes
						// "<State/>". A reply with no '<' at all returns an empty string.
						if (!Answer.Trim().StartsWith("<"))
						{
							if (Answer.Contains("<"))
							{
								int pos = Answer.IndexOf("<");
								Answer = Answer.Substring(pos);
							}
							else
							{
								result = "";
								return result;
							}
						}
						WebResponse.Close();
						WebRequestStream.Flush();
						WebRequestStream.Dispose();
						WebResponse.Dispose();
						WebRequest = null;
						result = Answer;
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				Timer1.Stop();
				My.MyProject.Application.ShowStandardError(ex, "");
				result = "";
				ProjectData.ClearProjectError();
			}
			return result;
		}

		/// <summary>
		/// The reply to the cancel command is ignored.
		/// </summary>
		private void SendCancel()
		{
			SendClubRequest(
				"<?xml version='1.0'?>\r\n<CommandRequest xmlns='http://download.antenor.eu/APS/ShopmasterXML' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='http://download.antenor.eu/APS/ShopmasterXML  http://download.antenor.eu/APS/ShopmasterXML/ASMP.xsd' asmpversion='1.0'>\r\n<Cancel>1</Cancel>\r\n</CommandRequest>\r\n");
		}

		/// <summary>
		/// Amount stays 0 unless the reply mentions AmountReceived (in any case) and holds a
		/// numeric value. The result is an exact comparison, so a partial or larger amount keeps
		/// polling. If the requested amount is zero, a reply without an amount already counts as
		/// paid.
		/// </summary>
		private bool IsPayed()
		{
			bool result;
			try
			{
				string Answer = SendClubRequest(
					"<?xml version='1.0'?>\r\n<StateRequest xmlns='http://download.antenor.eu/APS/ShopmasterXML' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xsi:schemaLocation='http://download.antenor.eu/APS/ShopmasterXML  http://download.antenor.eu/APS/ShopmasterXML/ASMP.xsd' asmpversion='1.0'>\r\n<StateType>101</StateType>\r\n</StateRequest>\r\n");
				AddDebugLog(Answer, default(Color));
				decimal Amount = 0m;
				if (Answer.ToUpper().Contains("AMOUNTRECEIVED"))
				{
					var XmlDocument = new XmlDocument();
					// Line breaks are turned into spaces before the reply is parsed.
					Answer = Answer.Replace("\r\n", " ");
					XmlDocument.LoadXml(Answer);
					var NamespaceManager = new XmlNamespaceManager(XmlDocument.NameTable);
					NamespaceManager.AddNamespace(
						string.Empty,
						"http://download.antenor.eu/APS/ShopmasterXML");
					if (Information.IsNumeric(XmlDocument.GetElementsByTagName("AmountReceived")[0].InnerText))
					{
						// The received value is in eurocents, so 1250 becomes 12.50. It passes
						// through double before becoming a decimal.
						Amount = (decimal)Convert.ToDouble(XmlDocument.GetElementsByTagName("AmountReceived")[0].InnerText) / 100m;
						lblMessage.Text = $"ShopMaster ontvangen {Amount} EURO";
					}
				}
				result = decimal.Compare(Amount, mAmount) == 0;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				AddDebugLog(ex.Message, Color.Red);
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}
	}
}
