/*
 * Acts as the WPF application object and as the shared hub that other code reaches through
 * Application.Current. It holds the logon, the connected user, the club, the payment terminal
 * objects, the fonts and the debug window. At start-up it requires the configuration file and
 * claims a named mutex so that a second copy exits. It then copies and loads the DLLs from the lib
 * folder, points assembly resolution at that folder and builds the GDI+ fonts. Three global
 * exception hooks switch debug mode on and log each error to the debug window, a log file and the
 * connected user's error logging. On exit it disposes the fonts and stops the terminal service and
 * terminal.
 */
using System;
using System.Windows;
using Drabezo.TorveNo.Logon;
using Drabezo.TorveNo.BusinessLayer;
using System.Drawing;
using System.Drawing.Text;
using Club_BarTender_Wpf.Customs;
using CTEPDotNetLib;
using System.Threading;
using Club_BarTender_Wpf.Views;
using Club_BarTender_Wpf.ViewsModel;
using System.Threading.Tasks;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;



namespace Club_BarTender_Wpf
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application, IDisposable
    {
		public int PopupWindowCount;
		public Terminal BanksysTerminal;
        public Service TerminalService;

		public Window GenericPopUp { get; set; } 
        public ClubLogon ClubLogon { get; set; } 
        public ConnectedUser ConnectedUser { get; set; }
        public Club Club { get; set; }

        public Window keyboardPopup = null;
		public IntPtr Handle { get; set; }
		public int mStartUpEmployeeId = 0;

		public String CultureId = null;
		public List<Member> mMembers { get; set; } = new List<Member>();
		public string lEmployee = string.Empty;
		public DebugFormWindow mDebugFormWindow = null;
		/// <summary>
		/// Every font field below is built from this family in OnStartup, so they stay null until
		/// start-up has run.
		/// </summary>
		public System.Drawing.FontFamily FontFamily = new System.Drawing.FontFamily("Segoe UI");
		public System.Drawing.Font FontTahoma6Regular = null;
		public System.Drawing.Font FontTahoma8Regular = null;
		public System.Drawing.Font FontTahoma9Regular = null;
		public System.Drawing.Font FontTahoma10Regular = null;
		public System.Drawing.Font FontTahoma12Regular = null;
		public System.Drawing.Font FontTahoma14Regular = null;
		public System.Drawing.Font FontTahoma16Regular = null;
		public System.Drawing.Font FontTahoma8Bold = null;
		public System.Drawing.Font FontTahoma10Bold = null;
		public System.Drawing.Font FontTahoma12Bold = null;
		public System.Drawing.Font FontTahoma14Bold = null;
		public System.Drawing.Font FontTahoma16Bold = null;
        public System.Drawing.Font FontTahoma8Italic = null;
        /// <summary>
        /// Kept in a field so the mutex created with initial ownership in OnStartup stays
        /// referenced, and its name stays claimed, for the life of the process.
        /// </summary>
        public Mutex singleInstanceMutex { get; set; }

        /// <summary>
        /// Takes and at once releases a second machine-wide named mutex, distinct from the
        /// single-instance one. WaitOne blocks for as long as another process holds that name, and
        /// any exception from creating or waiting on it is swallowed.
        /// </summary>
        private void SignalOtherInstancesToExit()
        {
            try
            {
                var namedMutex = new Mutex(false, "BarTenderWpfSignal");
                namedMutex.WaitOne();
                namedMutex.ReleaseMutex();
            }
            catch (Exception)
            {
            }
        }

        #region Constructor

        /// <summary>
        /// Hooks three exception sources: the UI dispatcher, any thread in the AppDomain, and task
        /// exceptions that were never observed. Together they catch errors wherever they are
        /// raised.
        /// </summary>
        public App()
        {
			DispatcherUnhandledException += App_DispatcherUnhandledException;
			AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
			System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
		}

		/// <summary>
		/// Setting Handled keeps the application running after a UI-thread exception. Debug mode is
		/// forced On before logging because AddDebugLog returns at once while it is Off. If
		/// ClubLogon or ConnectedUser is still null, the throw is swallowed by the catch, so
		/// nothing more is logged.
		/// </summary>
		private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
            try
            {
                e.Handled = true;
                ClubLogon.ClientSettings.DebugMode = DebugModeType.On;
                AddDebugLog(e.Exception.Message, moduleName: "App_DispatcherUnhandledException");
                ConnectedUser.InsertLoggingError(e.Exception, "App_DispatcherUnhandledException");
            }
            catch (Exception ex)
            {
            }
        }

		/// <summary>
		/// This event cannot mark the exception as handled, so it only logs. ExceptionObject can be
		/// a non-Exception object, and that case is skipped entirely.
		/// </summary>
		private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			try
			{
				if (e.ExceptionObject is Exception)
				{
					Exception ex = (Exception)e.ExceptionObject;

					ClubLogon.ClientSettings.DebugMode = DebugModeType.On;
					AddDebugLog(ex, "CurrentDomain_UnhandledException");
                    ConnectedUser.InsertLoggingError(ex.Message, "CurrentDomain_UnhandledException",false);
                }
			}
			catch (Exception ex)
			{
			}
		}

		/// <summary>
		/// SetObserved marks the faulted task's exception as handled for the task scheduler. The
		/// logging around it uses the same debug-mode override as the other handlers.
		/// </summary>
		private void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
		{
            try
            {
                ClubLogon.ClientSettings.DebugMode = DebugModeType.On;
                AddDebugLog(e.Exception.Message);
                e.SetObserved();
                ConnectedUser.InsertLoggingError(e.Exception, "TaskScheduler_UnobservedTaskException");
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region TextTranslation        

		/// <summary>
		/// Swaps themes by replacing only the first merged dictionary whose Source contains
		/// "Theme", a case-sensitive match, and leaving all other dictionaries in place. The new
		/// dictionary is added at the end of the list, where WPF lookup gives it precedence over
		/// the earlier merged dictionaries.
		/// </summary>
		public void ChangeTheme(Uri themeUri)
		{
			var mergedDictionaries = this.Resources.MergedDictionaries;

			// Find and remove only the theme dictionary
			var currentTheme = mergedDictionaries.FirstOrDefault(d =>
				d.Source != null && d.Source.OriginalString.Contains("Theme"));
			if (currentTheme != null)
				mergedDictionaries.Remove(currentTheme);

			// Add the new theme
			var newTheme = new ResourceDictionary { Source = themeUri };
			mergedDictionaries.Add(newTheme);
		}


		/// <summary>
		/// Returns an empty string when no user is connected or the id is empty. On the first
		/// successful call it caches the user's culture in CultureId, which later calls then reuse.
		/// </summary>
		public string Translate(string aId)
        {
            if (ConnectedUser == null || string.IsNullOrEmpty(aId))
            {
                return "";
            }

            if (CultureId == null)
            {
                CultureId = ConnectedUser.CultureId;
            }

            return ConnectedUser.LanguageResources.Translate(aId, CultureId);
        }

        /// <summary>
        /// Passes CultureId exactly as it currently stands to the lookup, along with up to three
        /// arguments; the unused ones default to empty strings.
        /// </summary>
        public string Translate(string aId, string aArg1, string aArg2 = "", string aArg3 = "")
        {
            return ConnectedUser.LanguageResources.Translate(aId, CultureId, aArg1, aArg2, aArg3);
		}
		
	   /// <summary>
	   /// Formats 0.5 in the current culture and takes the character at index 1. For example, "0.5"
	   /// gives "." and "0,5" gives ",".
	   /// </summary>
	   public string DecimalSeparator()
        {
			decimal number = 0.5M;
			string numberString = number.ToString(System.Globalization.CultureInfo.CurrentCulture);
			string decimalSeparator = numberString.Substring(1, 1);

			return decimalSeparator;
		}
		#endregion

		#region Start Up

		/// <summary>
		/// Copies each *.dll in the lib folder into the base directory, overwriting files that
		/// already exist. A failed copy is written to the console and the loop moves on to the next
		/// file.
		/// </summary>
		private void CopyDllsToOutput()
        {
            var libPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lib");
            var targetPath = AppDomain.CurrentDomain.BaseDirectory;
            if (Directory.Exists(libPath))
            {
                foreach (var dll in Directory.GetFiles(libPath, "*.dll"))
                {
                    string destFile = Path.Combine(targetPath, Path.GetFileName(dll));
                    try
                    {
                        File.Copy(dll, destFile, true);
                        Console.WriteLine($"Copied: {dll} -> {destFile}");
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Error copying {dll}: {ex.Message}");
                    }
                }
                Console.WriteLine("All DLLs copied to bin\\Debug\\.");
            }
            else
            {
                Console.WriteLine("lib folder not found in bin\\Debug.");
            }
        }

        /// <summary>
        /// Loads every lib assembly up front. A failed load is reported on the console and does not
        /// stop the remaining files from loading.
        /// </summary>
        private void LoadAllDllsFromLib()
        {
            var libPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lib");
            if (Directory.Exists(libPath))
            {
                foreach (var dll in Directory.GetFiles(libPath, "*.dll"))
                {
                    try
                    {
                        System.Reflection.Assembly.LoadFrom(dll);
                        Console.WriteLine($"Loaded: {dll}");
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"Failed to load {dll}: {ex.Message}");
                    }
                }
            }
            else
            {
                Console.WriteLine("lib folder not found.");
            }
        }

        private System.Reflection.Assembly ResolveAssembly(object sender, ResolveEventArgs args)
        {
            var libPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lib");
            var assemblyName = new System.Reflection.AssemblyName(args.Name).Name + ".dll";
            var assemblyPath = Path.Combine(libPath, assemblyName);
            if (File.Exists(assemblyPath))
                return System.Reflection.Assembly.LoadFrom(assemblyPath);
            return null;
        }

        //Start UP
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Exits with code 1 before any other start-up work if the .config file that belongs to
            // the executable is absent.
            string configFilePath = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            if (!File.Exists(configFilePath))
            {
                MessageBox.Show($"Configuration file is missing. The application cannot start.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Environment.Exit(1);
            }

           // Requests initial ownership of the name. A false createdNew means another process
           // already created the mutex, so this copy disposes its handle and exits with code 1.
           singleInstanceMutex = new Mutex(true, "BarTenderWpf", out bool createdNew);

           if (!createdNew)
           {
               SignalOtherInstancesToExit();
               singleInstanceMutex.Dispose();
               Environment.Exit(1);
               return;
           }
            // Copy all DLLs from lib to output directory
            CopyDllsToOutput();

            // Load all DLLs from lib folder
            LoadAllDllsFromLib();
            // Registered after the eager copy and load, so only assemblies that are still
            // unresolved afterwards fall back to a lookup in lib.
            AppDomain.CurrentDomain.AssemblyResolve += (s, a) => ResolveAssembly(s, a);
            FontTahoma6Regular = new System.Drawing.Font(FontFamily, 6, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FontTahoma8Regular = new System.Drawing.Font(FontFamily, 8, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FontTahoma9Regular = new System.Drawing.Font(FontFamily, 9, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FontTahoma10Regular = new System.Drawing.Font(FontFamily, 10, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FontTahoma12Regular = new System.Drawing.Font(FontFamily, 12, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FontTahoma14Regular = new System.Drawing.Font(FontFamily, 14, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FontTahoma16Regular = new System.Drawing.Font(FontFamily, 16, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FontTahoma8Bold = new System.Drawing.Font(FontFamily, 8, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FontTahoma10Bold = new System.Drawing.Font(FontFamily, 10, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FontTahoma12Bold = new System.Drawing.Font(FontFamily, 12, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FontTahoma14Bold = new System.Drawing.Font(FontFamily, 14, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FontTahoma16Bold = new System.Drawing.Font(FontFamily, 16, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FontTahoma8Italic = new System.Drawing.Font(FontFamily, 8, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		}
        #endregion

        #region Debug

        /// <summary>
        /// Routes exceptions through the string overload in red. CallerMemberName fills moduleName
        /// with the caller's name unless one is passed explicitly.
        /// </summary>
        public void AddDebugLog(Exception ex, [CallerMemberName] string moduleName = "")
        {
            AddDebugLog(ex.Message, System.Drawing.Color.Red, moduleName);
        }

        /// <summary>
        /// Does nothing while debug mode is Off. It reopens the debug window when that window is
        /// missing or hidden. Empty text skips the window but still writes a timestamped line to
        /// the file. Any failure, including a null ClubLogon, is swallowed.
        /// </summary>
        public void AddDebugLog(string aText, System.Drawing.Color aColor = default(System.Drawing.Color), [CallerMemberName] string moduleName = "")
        {
            try
            {
                if (((App)Application.Current).ClubLogon.ClientSettings.DebugMode == DebugModeType.Off)
                {
                    return;
                }

                if (mDebugFormWindow == null || !mDebugFormWindow.IsVisible)
                {
                    mDebugFormWindow = new DebugFormWindow();
                    mDebugFormWindow.Show();
                }

                if (aText.Length > 0)
                {
                    // The default Color value means no colour was given, so the window's own
                    // default styling is used.
                    if (aColor == default(System.Drawing.Color))
                    {
                        mDebugFormWindow.AddLog(aText, moduleName);
                    }
                    else
                    {
                        mDebugFormWindow.AddLog(aText, aColor, moduleName);
                    }
                }

                AddTextLoggingFile(aText);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Appends one UTF-8 line per call, such as "05-03-2024 14:07:09:123  text", followed by
        /// CRLF, to clubbartender.log under the client data folder. If the file does not exist yet,
        /// it is created.
        /// </summary>
        private void AddTextLoggingFile(string aText)
        {
            try
            {
                FileStream lStream;
                string lFileName = ClientFolders.Data(new string[] { "clubbartender.log" });
                if (File.Exists(lFileName))
                {
                    lStream = new FileStream(lFileName, FileMode.Append);
                }
                else
                {
                    lStream = new FileStream(lFileName, FileMode.OpenOrCreate);
                }

                byte[] lBytes = new UTF8Encoding().GetBytes(DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss:fff  ") + aText + "\r\n");
                lStream.Write(lBytes, 0, lBytes.Length);
                lStream.Dispose();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region ShutDown

        /// <summary>
        /// Each shutdown step has its own catch, so a failure while stopping the service does not
        /// skip the terminal disposal. The outer catch covers base.OnExit and the font disposal.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
		{
			try
			{
				base.OnExit(e);
				Dispose();
				if(TerminalService!=null)
                {
					try
					{
						TerminalService.stopService();
						TerminalService = null;
					}
                    catch (Exception)                    
					{
					}
                }
				if (BanksysTerminal != null)
                {
					try
					{
						BanksysTerminal.Dispose();
						BanksysTerminal = null;
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Releases the GDI+ handles behind the fonts created in OnStartup. The null-conditional
		/// calls allow this to run even if start-up never built the fonts.
		/// </summary>
		public void Dispose()
		{
			FontTahoma6Regular?.Dispose();
			FontTahoma8Regular?.Dispose();
			FontTahoma10Regular?.Dispose();
			FontTahoma12Regular?.Dispose();
			FontTahoma14Regular?.Dispose();
			FontTahoma16Regular?.Dispose();
			FontTahoma8Bold?.Dispose();
			FontTahoma10Bold?.Dispose();
			FontTahoma12Bold?.Dispose();
			FontTahoma14Bold?.Dispose();
			FontTahoma16Bold?.Dispose();
			FontTahoma8Italic?.Dispose();
		}


        /// <summary>
        /// WPF objects have thread affinity, so a call from a background thread is marshalled onto
        /// the dispatcher. It returns null when no Application exists or the main window is not a
        /// MainWindow.
        /// </summary>
        public MainWindow CurrentMainWindow
        {
            get
            {
                System.Windows.Application app = System.Windows.Application.Current;
                if (app == null) return null;

                var dispatcher = app.Dispatcher;
                if (dispatcher == null) return null;

                if (!dispatcher.CheckAccess())
                {
                    return dispatcher.Invoke(() => app.MainWindow as MainWindow);
                }

                return app.MainWindow as MainWindow;
            }
        }

        /// <summary>
        /// Builds on CurrentMainWindow and reads DataContext on the window's own dispatcher thread.
        /// The result is null when there is no window or when its DataContext is not a
        /// MainViewModel.
        /// </summary>
        public MainViewModel CurrentMainViewModel
        {
            get
            {
                MainWindow window = CurrentMainWindow;
                if (window == null) return null;

                var dispatcher = window.Dispatcher;
                if (dispatcher != null && !dispatcher.CheckAccess())
                {
                    return dispatcher.Invoke(() => window.DataContext as MainViewModel);
                }

                return window.DataContext as MainViewModel;
            }
        }

        #endregion

        #region Drawing 

        /// <summary>
        /// lRadius is used as the side of each corner arc's bounding square, so the straight edges
        /// are inset by half of it. For example, with a height of 40 the value drops to 14, and the
        /// edges stop 7 pixels short of each corner.
        /// </summary>
        public void DrawRoundedRectangle(Graphics objGraphics, int m_intxAxis, int m_intyAxis, int m_intWidth, int m_intHeight, Pen aPen)
		{
			int lRadius = 28;
			if (m_intHeight < 60)
			{
				lRadius = 14;
			}
			RectangleF topLeftCorner = new RectangleF(m_intxAxis, m_intyAxis, m_intWidth, m_intHeight);
			RectangleF arc = new RectangleF(topLeftCorner.Location, new SizeF(lRadius, lRadius));
			objGraphics.DrawArc(aPen, arc, 180, 90);
			objGraphics.DrawLine(aPen, m_intxAxis + (lRadius / 2), m_intyAxis, m_intxAxis + m_intWidth - (lRadius / 2), m_intyAxis);

			// top-right arc  
			arc.X = topLeftCorner.Right - lRadius;
			objGraphics.DrawArc(aPen, arc, 270, 90);
			objGraphics.DrawLine(aPen, m_intxAxis + m_intWidth, m_intyAxis + (lRadius / 2), m_intxAxis + m_intWidth, m_intyAxis + m_intHeight - (lRadius / 2));

			// bottom-right arc  
			arc.Y = topLeftCorner.Bottom - lRadius;
			objGraphics.DrawArc(aPen, arc, 0, 90);
			objGraphics.DrawLine(aPen, m_intxAxis + (lRadius / 2), m_intyAxis + m_intHeight, m_intxAxis + m_intWidth - (lRadius / 2), m_intyAxis + m_intHeight);

			// bottom-left arc  
			arc.X = topLeftCorner.Left;
			objGraphics.DrawArc(aPen, arc, 90, 90);
			objGraphics.DrawLine(aPen, m_intxAxis, m_intyAxis + (lRadius / 2), m_intxAxis, m_intyAxis + m_intHeight - (lRadius / 2));
		}

		#endregion

	}
}
