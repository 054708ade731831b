/*
 * Sets up and runs the Windows Forms application. Main applies the text-rendering default and
 * starts the run, and the constructor configures startup, shutdown and the main form. The Startup
 * handler stops a duplicate copy and installs the exception handler. Once ConnectedUser is
 * assigned, the class is the shared access point for parameters, the current club, client settings
 * and translations, which all read through that user. It also gives data grids a common look and
 * optional row numbers.
 */
using Drabezo.TorveNo.BusinessLayer;
namespace ClubServer.My
{
	internal class MyApplication : global::Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase
	{
		internal global::Drabezo.TorveNo.BusinessLayer.ConnectedUser ConnectedUser;
		private Drabezo.TorveNo.Logon.ClientSettings mClientSettings;

		// Methods
		[global::System.STAThread()]
		internal static void Main(string[] Args)
		{
			try
			{
				global::System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(UseCompatibleTextRendering);
			}
			finally
			{
			}
			MyProject.Application.Run(Args);
		}
		public global::Microsoft.VisualBasic.ApplicationServices.StartupEventArgs AppStartupEvent;
		// Fields
		internal global::System.Drawing.Color mRowSelectionColor = global::System.Drawing.Color.LightBlue;
		public System.DateTime LastTestConnectionTimestamp = System.DateTime.Now;

		// Constructor
		[global::System.Diagnostics.DebuggerStepThrough()]
		public MyApplication() : base(global::Microsoft.VisualBasic.ApplicationServices.AuthenticationMode.Windows)
		{
			// Multiple instances are allowed at this level, and duplicate runs are caught in the
			// Startup handler instead.
			IsSingleInstance = false;
			EnableVisualStyles = true;
			SaveMySettingsOnExit = false;
			ShutdownStyle = global::Microsoft.VisualBasic.ApplicationServices.ShutdownMode.AfterMainFormCloses;
			Startup += new global::Microsoft.VisualBasic.ApplicationServices.StartupEventHandler(MyApplication_Startup);
			Shutdown += new global::Microsoft.VisualBasic.ApplicationServices.ShutdownEventHandler(MyApplication_Shutdown);
		}
		// Methods
		[global::System.Diagnostics.DebuggerStepThrough()]
		protected override void OnCreateMainForm()
		{
			MainForm = MyProject.Forms.Main;
		}
		[global::System.Diagnostics.DebuggerStepThrough()]
		protected override bool OnInitialize(global::System.Collections.ObjectModel.ReadOnlyCollection<string> commandLineArgs)
		{
			MinimumSplashScreenDisplayTime = 0;
			return base.OnInitialize(commandLineArgs);
		}
		private void MyApplication_Shutdown(object sender, System.EventArgs e)
		{
		}
		private void MyApplication_Startup(object sender, global::Microsoft.VisualBasic.ApplicationServices.StartupEventArgs e)
		{
			AppStartupEvent = e;
            // If two or more processes named "Club Server" exist and the first two run from the
            // same executable file, startup is cancelled and this copy exits. Copies started from
            // different folders keep running.
            if (System.Diagnostics.Process.GetProcessesByName("Club Server").Length > 1)
            {
                 if (System.Diagnostics.Process.GetProcessesByName("Club Server")[0].MainModule.FileName == System.Diagnostics.Process.GetProcessesByName("Club Server")[1].MainModule.FileName)
                {
                    e.Cancel = true;
                    return;
                }
            }

            // Registered only after the duplicate check, so a cancelled startup never installs the
            // handler.
            var lOnThreadException = new CustomExceptionHandler();
			MyProject.Application.UnhandledException += new global::Microsoft.VisualBasic.ApplicationServices.UnhandledExceptionEventHandler(lOnThreadException.OnThreadException);
		}
		private bool logonPageActive = true;
		private bool result = false;

		//Properties
		public Parameters Parameters
		{
			// ConnectedUser must be assigned before this or any other member that reads it is
			// used.
			get { return ConnectedUser.Parameters; }
		}

		public Club Club
		{ get 
			{
				// The club is built on first access and cached on the connected user. A load with
				// a positive Id and a positive ClubMemberId copies the member id into
				// ClientSettings.ClubId. On a BLException with DBOwnerNotFound the owner falls
				// back to 1 before one retry. Other BLExceptions retry once with the owner
				// unchanged, and an exception from the retry propagates to the caller.
				if (ConnectedUser.CurrentClub is null)
				{
					try
					{
						ConnectedUser.CurrentClub = new Club(ConnectedUser,ClientSettings.DbOwner);
						if (ConnectedUser.CurrentClub.Id > 0 && ConnectedUser.CurrentClub.ClubMemberId >0)
						{ClientSettings.ClubId = ConnectedUser.CurrentClub.ClubMemberId; }
					}
					catch (BLException blex)
					{ if (blex.ErrorCode == ReturnCodes.DBOwnerNotFound){ClientSettings.DbOwner = 1; }
					ConnectedUser.CurrentClub = new Club(ConnectedUser,ClientSettings.DbOwner);
					}
					
				}
				return ConnectedUser.CurrentClub;
			}
		}

		public Drabezo.TorveNo.Logon.ClientSettings ClientSettings
		{
			get {
				// Created on first use and reused afterwards.
				if (mClientSettings is null) { mClientSettings = new Drabezo.TorveNo.Logon.ClientSettings(true); }
				return mClientSettings; }
		}

		public string Translate(string aId)
		{ return ConnectedUser.LanguageResources.Translate(aId); }

		public string Translate(string aId, string aArg1, string aArg2 = "", string aArg3 = "")
		{ return ConnectedUser.LanguageResources.Translate(aId, ConnectedUser.CultureId, aArg1, aArg2, aArg3, ""); 
		}

		

		public string GetParameterValue(string aParameterName)
		{ return Parameters.GetParameterValue(aParameterName, 0, false); }

		
		/// <summary>
		/// Row headers are fixed at 48 pixels so the numbers painted by DataGridView_RowPostPaint
		/// have room; that handler is attached only when aShowRowNumbers is true.
		/// </summary>
		internal void InitDataGridView(System.Windows.Forms.DataGridView aDatagridView, bool aShowRowNumbers = true)
		{
			aDatagridView.AllowUserToResizeRows = false;
			aDatagridView.RowHeadersWidth = 48;
			aDatagridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			aDatagridView.DefaultCellStyle.SelectionBackColor = mRowSelectionColor;
			aDatagridView.DefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
			aDatagridView.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
			if (aShowRowNumbers)
			{ aDatagridView.RowPostPaint += DataGridView_RowPostPaint; }
		}

		private void DataGridView_RowPostPaint(object sender, System.Windows.Forms.DataGridViewRowPostPaintEventArgs e)
		{
			using (System.Drawing.SolidBrush aSolidBrush = new System.Drawing.SolidBrush(((System.Windows.Forms.DataGridView)sender).RowHeadersDefaultCellStyle.ForeColor))
			{
				var aRow = ((System.Windows.Forms.DataGridView)sender).Rows[e.RowIndex];
				var aGraphics = e.Graphics;
				var aFont = ((System.Windows.Forms.DataGridView)sender).DefaultCellStyle.Font;
				// Selected rows get a bold copy of the grid font, and only that copy is disposed
				// afterwards because the default font belongs to the grid.
				if (aRow.Selected == true)
				{ aFont=new System.Drawing.Font(aFont.FontFamily, aFont.Size, System.Drawing.FontStyle.Bold); }
				// Numbers are 1-based, so the row at index 0 shows "1", drawn 10 pixels right of
				// and 4 pixels below the row's top-left corner.
				aGraphics.DrawString((e.RowIndex + 1).ToString(), aFont, aSolidBrush, e.RowBounds.Location.X +10,e.RowBounds.Location.Y+4);
				if (aRow.Selected == true)
				{ aFont.Dispose(); }
				aSolidBrush.Dispose();
				aGraphics = null;
			}
		}
	}
}
