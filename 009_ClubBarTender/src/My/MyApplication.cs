using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Microsoft.VisualBasic.ApplicationServices;

namespace ClubBarTender.My
{
	/// <summary>
	/// The till's application object: its start (Main, OnCreateMainForm -> Main) and what every form
	/// shares through MyProject.Application: the logged-on user, club and settings, the bartender on
	/// duty, the card terminal, fonts and the small helpers the forms call.
	/// </summary>
	internal class MyApplication : WindowsFormsApplicationBase
	{
		internal ConnectedUser ConnectedUser;
		internal Employee CurrentEmployee;
		internal CTEPDotNetLib.Terminal BanksysTerminal;
		internal CTEPDotNetLib.Service TerminalService;
		internal StartupEventArgs AppStartArgs;
		// Employee id or barcode given on the command line; MainAsync checks the employee in with it.
		internal string lEmployee = string.Empty;
		internal int mStartUpEmployeeId = 0;
		internal bool KeyBoardVisible = false;
		internal CheckInClient mClientCheckInWindow;
		// Members loaded once are kept here, so scanning a member again does not reload him.
		internal List<Member> mMembers = new List<Member>();
		internal string CultureId = null;
		internal Color mRowSelectionColor = Color.LightBlue;
		private Drabezo.TorveNo.Logon.ClientSettings mClientSettings;

		internal Font FontTahoma8Regular;
		internal Font FontTahoma10Regular;
		internal Font FontTahoma12Regular;
		internal Font FontTahoma8Bold;
		internal Font FontTahoma10Bold;
		internal Font FontTahoma12Bold;

		[STAThread()]
		internal static void Main(string[] Args)
		{
			Application.SetCompatibleTextRenderingDefault(UseCompatibleTextRendering);
			MyProject.Application.Run(Args);
		}

		public MyApplication() : base(AuthenticationMode.Windows)
		{
			IsSingleInstance = false;
			EnableVisualStyles = true;
			SaveMySettingsOnExit = false;
			ShutdownStyle = ShutdownMode.AfterMainFormCloses;
			Startup += MyApplication_Startup;
			Shutdown += MyApplication_Shutdown;
		}

		protected override void OnCreateMainForm()
		{
			MainForm = MyProject.Forms.Main;
		}

		private void MyApplication_Startup(object sender, StartupEventArgs e)
		{
			AppStartArgs = e;
			FontTahoma8Regular = new Font("Tahoma", 8f, FontStyle.Regular, GraphicsUnit.Point, 0);
			FontTahoma10Regular = new Font("Tahoma", 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
			FontTahoma12Regular = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			FontTahoma8Bold = new Font("Tahoma", 8f, FontStyle.Bold, GraphicsUnit.Point, 0);
			FontTahoma10Bold = new Font("Tahoma", 10f, FontStyle.Bold, GraphicsUnit.Point, 0);
			FontTahoma12Bold = new Font("Tahoma", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
		}

		private void MyApplication_Shutdown(object sender, EventArgs e)
		{
			try
			{
				TerminalService?.stopService();
				TerminalService = null;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>The club of the logged-on user (set by ConnectedUser on logon).</summary>
		internal Club Club
		{
			get
			{
				return ConnectedUser?.CurrentClub;
			}
		}

		/// <summary>This till's settings (ini file), read once.</summary>
		internal Drabezo.TorveNo.Logon.ClientSettings ClientSettings
		{
			get
			{
				if (mClientSettings is null)
					mClientSettings = new Drabezo.TorveNo.Logon.ClientSettings(true);
				return mClientSettings;
			}
		}

		public string Translate(string aId)
		{
			if (ConnectedUser == null || string.IsNullOrEmpty(aId))
				return "";
			if (CultureId == null)
				CultureId = ConnectedUser.CultureId;
			return ConnectedUser.LanguageResources.Translate(aId, CultureId);
		}

		public string Translate(string aId, string aArg1, string aArg2 = "", string aArg3 = "")
		{
			return ConnectedUser.LanguageResources.Translate(aId, ConnectedUser.CultureId, aArg1, aArg2, aArg3, "");
		}

		public string GetParameterValue(string aParameterName)
		{
			return ConnectedUser.Parameters.GetParameterValue(aParameterName, Club.Id, false);
		}

		public void AddDebugLog(Exception ex)
		{
			AddDebugLog(ex.Message, Color.Red);
		}

		/// <summary>
		/// Writes a line to clubbartender.log in the data folder while the till's debug mode is on.
		/// </summary>
		public void AddDebugLog(string aText, Color aColor = default)
		{
			try
			{
				if (ClientSettings.DebugMode == DebugModeType.Off)
					return;
				byte[] lBytes = new UTF8Encoding().GetBytes(DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss:fff  ") + aText + "\r\n");
				using (var lStream = new FileStream(ClientFolders.Data(new string[] { "clubbartender.log" }), FileMode.Append))
					lStream.Write(lBytes, 0, lBytes.Length);
			}
			catch (Exception)
			{
			}
		}

		public void ShowStandardError(Exception ex, string aTitle)
		{
			AddDebugLog(ex);
			MessageBox.Show(ex.Message, string.IsNullOrEmpty(aTitle) ? Translate("ttlTorveNo") : aTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>Plays a sound file of the till (".\sounds\..."); a missing file or sound card is ignored.</summary>
		public void PlayWavResource(string aFileName)
		{
			try
			{
				using (var lPlayer = new System.Media.SoundPlayer(aFileName))
					lPlayer.Play();
			}
			catch (Exception ex)
			{
				AddDebugLog("PlayWavResource " + aFileName + ": " + ex.Message);
			}
		}

		public bool IsNum(object aValue, ref double aReturn)
		{
			if (aValue is null || aValue == DBNull.Value)
				return false;
			return double.TryParse(Convert.ToString(aValue), out aReturn);
		}

		/// <summary>Gives a control rounded corners.</summary>
		public void RoundMe(Control aControl)
		{
			const int lRadius = 20;
			var lPath = new GraphicsPath();
			lPath.AddArc(0, 0, lRadius, lRadius, 180, 90);
			lPath.AddArc(aControl.Width - lRadius, 0, lRadius, lRadius, 270, 90);
			lPath.AddArc(aControl.Width - lRadius, aControl.Height - lRadius, lRadius, lRadius, 0, 90);
			lPath.AddArc(0, aControl.Height - lRadius, lRadius, lRadius, 90, 90);
			lPath.CloseFigure();
			aControl.Region = new Region(lPath);
		}

		public void DrawRoundedRectangle(Graphics objGraphics, int m_intxAxis, int m_intyAxis, int m_intWidth, int m_intHeight, Pen aPen)
		{
			int lRadius = m_intHeight < 60 ? 14 : 28;
			var lPath = new GraphicsPath();
			lPath.AddArc(m_intxAxis, m_intyAxis, lRadius, lRadius, 180, 90);
			lPath.AddArc(m_intxAxis + m_intWidth - lRadius - 1, m_intyAxis, lRadius, lRadius, 270, 90);
			lPath.AddArc(m_intxAxis + m_intWidth - lRadius - 1, m_intyAxis + m_intHeight - lRadius - 1, lRadius, lRadius, 0, 90);
			lPath.AddArc(m_intxAxis, m_intyAxis + m_intHeight - lRadius - 1, lRadius, lRadius, 90, 90);
			lPath.CloseFigure();
			objGraphics.DrawPath(aPen, lPath);
		}

		/// <summary>The till's grids: whole rows selected, no editing, touch-sized rows.</summary>
		internal void InitDatawindow(DataGridView aDataGridView)
		{
			aDataGridView.AllowUserToAddRows = false;
			aDataGridView.AllowUserToDeleteRows = false;
			aDataGridView.AllowUserToResizeRows = false;
			aDataGridView.ReadOnly = true;
			aDataGridView.MultiSelect = false;
			aDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			aDataGridView.RowHeadersVisible = false;
			aDataGridView.RowTemplate.Height = 30;
			aDataGridView.DefaultCellStyle.SelectionBackColor = mRowSelectionColor;
			aDataGridView.DefaultCellStyle.SelectionForeColor = Color.Black;
		}

		/// <summary>Scrolls a grid one screen down (touch screens have no scroll wheel).</summary>
		internal void PageDown(DataGridView aDataGridView)
		{
			if (aDataGridView.RowCount == 0)
				return;
			int lVisible = Math.Max(1, aDataGridView.DisplayedRowCount(false));
			aDataGridView.FirstDisplayedScrollingRowIndex = Math.Min(aDataGridView.RowCount - 1, aDataGridView.FirstDisplayedScrollingRowIndex + lVisible);
		}

		/// <summary>Scrolls a grid one screen up.</summary>
		internal void PageUp(DataGridView aDataGridView)
		{
			if (aDataGridView.RowCount == 0)
				return;
			int lVisible = Math.Max(1, aDataGridView.DisplayedRowCount(false));
			aDataGridView.FirstDisplayedScrollingRowIndex = Math.Max(0, aDataGridView.FirstDisplayedScrollingRowIndex - lVisible);
		}
	}
}
