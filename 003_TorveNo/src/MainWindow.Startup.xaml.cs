using System;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
	public partial class MainWindow : Window
	{
		// Zet de focus in het zoekvak.
		public static readonly RoutedCommand FocusSearch = new RoutedCommand();

		private static readonly Geometry RestoreGlyph = FrozenGlyph("M4 4V3a2 2 0 0 1 2-2h5a2 2 0 0 1 2 2v5a2 2 0 0 1-2 2h-1 M3 4h5a2 2 0 0 1 2 2v5a2 2 0 0 1-2 2H3a2 2 0 0 1-2-2V6a2 2 0 0 1 2-2Z");
		private static readonly Geometry MaximizeGlyph = FrozenGlyph("M3 1h8a2 2 0 0 1 2 2v8a2 2 0 0 1-2 2H3a2 2 0 0 1-2-2V3a2 2 0 0 1 2-2Z");

		internal void PlaceOnStartupScreen(ClientSettings aSettings)
		{
			try
			{
				var screens = System.Windows.Forms.Screen.AllScreens;
				int idx = aSettings?.TorveNoScreenId ?? -1;
				DebugLog.Info($"Screens: {screens.Length} TorveNoScreenId: {idx}", "Startup");
				// With one screen, no setting, or an index out of range, the default startup
				// placement is kept.
				if (screens.Length <= 1 || idx < 0 || idx >= screens.Length) return;

				// Screen bounds are in device pixels, while WPF positions windows in
				// device-independent units. The ratio of the primary screen's pixel width to its
				// WPF width gives the scale factor; at 150% scaling a 2880 px wide screen becomes
				// 1920 units.
				var r = screens[idx].Bounds; // GDI-pixels; WPF gebruikt DIP (96 dpi = 1): bij schaling omrekenen,
				// anders opent het venster half buiten het beeld.
				double scale = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / SystemParameters.PrimaryScreenWidth;
				// A zero or odd system width would give NaN, infinity or a negative scale. In that
				// case unscaled pixels are used rather than placing the window at nonsense
				// coordinates.
				if (double.IsNaN(scale) || double.IsInfinity(scale) || scale <= 0) scale = 1.0;
				double left = r.Left / scale, top = r.Top / scale, width = r.Width / scale, height = r.Height / scale;
				WindowStartupLocation = WindowStartupLocation.Manual;
				WindowState = WindowState.Normal;
				// Eerst binnen het doelscherm passend maken, dan centreren op dat scherm.
				Width = Math.Min(Width, Math.Max(400, width - 40));
				Height = Math.Min(Height, Math.Max(300, height - 40));
				Left = left + (width - Width) / 2;
				Top = top + (height - Height) / 2;
				DebugLog.Info($"Found screen: {idx} X: {r.X} Y: {r.Y}", "Startup");
				// Maximizing only after Loaded makes the window maximize on the monitor it was
				// just centred on. Setting Maximized earlier would skip the manual placement.
				Loaded += Maximize;
			}
			catch (Exception ex)
			{
				DebugLog.Warn("screen: " + ex.Message, "Startup");
			}

			void Maximize(object s, RoutedEventArgs l)
			{
				// The handler is removed first so that a later Loaded event cannot maximize the
				// window again.
				Loaded -= Maximize;
				WindowState = WindowState.Maximized;
			}
		}

		// --- Na het opstarten: licentiedatum + clubserver + heartbeat + versiecontrole ----
		internal void AfterStartup()
		{
			// Licentie: waarschuwing als de licentie bijna of al verlopen is.
			string license = SetLicenseDateNotice();
			// If the club gives no notice, any licence text left over from startup is shown
			// instead. That text is cleared so it appears only once.
			if (license.Length == 0) license = AppStartup.PendingLicenseInfo ?? string.Empty;
			AppStartup.PendingLicenseInfo = string.Empty;
			if (license.Length > 0)
				ShowLicenseToast(T.Or("ttlLicense", "Licentie"), _connectedUser?.CurrentClub?.Description ?? string.Empty, license);

			// Club Server starten: alleen waar de parameter club_server_auto_start_pc_name op deze machine staat.
			try
			{
				// Both sides are compared upper-cased and trimmed. An empty or failed parameter
				// never equals a machine name, so the server is not started.
				if (StartupParam("club_server_auto_start_pc_name").ToUpper().Trim()
					== Environment.MachineName.ToUpper().Trim())
				{
					RunClubServer();
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("Club Server: " + ex.Message, "Startup");
			}

			// Terugkerende licentie-heartbeat (elke 30s, niet bij administratiemodus).
			if (!AppStartup.AdministrationMode) StartHeartbeatTimer();

			// Klantenscherm bij de check-in: eenmaal na het aanmelden.
			CustomerDisplay.Startup();

			// Minimale clientversie: na het eerste hertekenen vragen om te upgraden.
			Dispatcher.BeginInvoke(new Action(CheckMinimumVersion), DispatcherPriority.ApplicationIdle);

			// De kassa vooraf laden, zodat die daarna sneller verschijnt.
			Dispatcher.BeginInvoke(new Action(PreloadBar), DispatcherPriority.ApplicationIdle);
		}

		// Only the bar screen of this program (Internal mode) is preloaded, and only before it is first opened.
		private void PreloadBar()
		{
			if (_bar != null || Bartender.Mode(_connectedUser) != BartenderMode.Internal) return;
			BarViewModel.Preload(_connectedUser, (Application.Current as App)?.ClientSettings);
			_barPreloaded = true;
		}

		// Geeft de licentietekst terug (leeg als alles in orde is) en zet die meteen als tooltip op de accountknop.
		internal string SetLicenseDateNotice()
		{
			string text = string.Empty;
			var club = _connectedUser?.CurrentClub;
			try
			{
				// A year of 1900 or earlier is treated as having no licence date, so no notice is
				// shown.
				if (club != null && club.LicenseDate.Year > 1900)
				{
					if (club.LicenseExpired)
						text = T.Get("msgLicenseExpired", club.Description, club.LicenseDate.ToLongDateString(), "");
					else if (club.LicenseDate <= DateTime.Today.AddDays(3))
						text = T.Get("msgLicenseDaysValid", club.Description,
							(club.LicenseDate.Date - DateTime.Today).TotalDays.ToString(), "");
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("licence notice: " + ex.Message, "License");
			}

			text = text ?? string.Empty;
			btnAccount.ToolTip = text.Length > 0 ? text : null;
			return text;
		}

		// Start "Club Server.exe" als dat proces nog niet draait; wacht niet op afsluiten.
		private void RunClubServer()
		{
			// The Process objects from the lookup are disposed right after counting, since only
			// their existence matters.
			var existing = System.Diagnostics.Process.GetProcessesByName("Club Server");
			bool running = existing.Length > 0;
			foreach (var p in existing) p.Dispose();
			if (running) return;

			string exe = ClientFolders.App("Club Server.exe");
			try
			{
				// Disposing the Process releases only the handle; the started server keeps
				// running.
				using var process = new System.Diagnostics.Process();
				process.StartInfo.FileName = exe;
				DebugLog.Info(exe, "Startup");
				process.Start();
			}
			catch (Exception ex)
			{
				MessageDialog.Warn(this, "Club Server.exe", ex.Message);
			}
		}

		// --- Heartbeat-timer: elke 30s, hoogstens om de 6u een heartbeat --
		private void StartHeartbeatTimer()
		{
			// This guard keeps a second call from creating a second timer.
			if (_heartbeatTimer != null) return;
			_heartbeatTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(30) };
			_heartbeatTimer.Tick += HeartbeatTimer_Tick;
			_heartbeatTimer.Start();
			// On close the timer is stopped and unhooked so ticks no longer touch a closed window.
			Closed += (_, _) =>
			{
				if (_heartbeatTimer == null) return;
				_heartbeatTimer.Stop();
				_heartbeatTimer.Tick -= HeartbeatTimer_Tick;
				_heartbeatTimer = null;
			};
		}

		private void HeartbeatTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				// The timer fires every 30 seconds, but a heartbeat goes out at most once per 6
				// hours.
				if (DateTime.Now.Subtract(_lastHeartbeatCheck).TotalHours <= 6d) return; // niet vaker dan 6u
				// The send is also delayed until the user has been idle for more than 60 seconds.
				if (ClubUtilities.Win32.GetIdleTime() <= 60) return; // gebruiker nog actief

				// The check time is updated before the policy check. A policy that blocks sending
				// still waits another 6 hours before it is checked again.
				_lastHeartbeatCheck = DateTime.Now;
				// Alleen als het tweede teken van club_group_policy "0" is.
				string policy = StartupParam("club_group_policy");
				// A policy shorter than two characters never sends.
				if (policy.Length > 1 && policy.Substring(1, 1) == "0")
				{
					var club = _connectedUser?.CurrentClub;
					if (club != null && club.Id > 0)
					{
						club.SendHeartbeat();
						SetLicenseDateNotice();
					}
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("heartbeat: " + ex.Message, "License");
			}
		}

		// --- Minimale clientversie vs parameter ----------
		internal void CheckMinimumVersion()
		{
			try
			{
				string minimumVersion = StartupParam("version_min_torveno_wpf");
				string runningVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

				if (!ClubUtilities.IsVersionBelowMinimum(runningVersion, minimumVersion)) return;

				var settings = (System.Windows.Application.Current as App)?.ClientSettings;
				// Accepting sets the next upgrade prompt interval to 365 days; refusing is logged
				// and adds 30 days to the interval.
				if (MessageDialog.Ask(this, T.Get("msgUpgrade")))
				{
					DebugLog.Info("UpgradeTorveNoClients", "Upgrade");
					DebugLog.Info(AppUpdate.Run(_connectedUser, ConnectedUser.ClientEdition.TorveNo), "Upgrade");
					if (settings != null) settings.UpgradeAskDialogDays = 365;
				}
				else
				{
					_connectedUser.InsertLoggingInformation("Refused by " + _connectedUser.CurrentEmployee?.FullName
						+ " | Version " + runningVersion + " | minimum " + minimumVersion, "Upgrade");
					if (settings != null) settings.UpgradeAskDialogDays += 30;
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("minimum version: " + ex.Message, "Upgrade");
			}
		}

		// Parameterwaarde voor de huidige club; fout of ontbrekend = "".
		private string StartupParam(string aName)
		{
			// A missing user or club falls back to club id 0. Any exception yields an empty
			// string, so callers need no null checks.
			try { return _connectedUser?.GetParameterValue(aName, _connectedUser.CurrentClub?.Id ?? 0) ?? string.Empty; }
			catch { return string.Empty; }
		}

		// --- Check-in window ---
		private void WireCheckIn(CheckInWindow aWindow)
		{
			// Klik op een persoon in de feed: het lid openen in het MemberWindow.
			aWindow.OpenMemberAlongside += id => OpenMemberWindow(id, null, false);
			// Ingecheckt lid doorgeven aan de open BAR.
			aWindow.MemberCheckedIn += CheckInSelectInBar;
			// Gescande code als artikel in de BAR proberen.
			aWindow.BarArticle = CheckInBarArticle;
			// Een gescande personeelsbadge meldt die medewerker aan.
			aWindow.Vm.EmployeeScanned += SignInEmployee;
			// Het aantal aanwezigen volgt meteen op de incheckbadge.
			aWindow.Vm.CountChanged += n => _vm?.SetCheckInBadge(n);
		}

		// Is de BAR nu in beeld? Eén waarheid: de open pagina zelf.
		private bool CheckInBarShown => _bar != null && screenHost.Content == _bar;

		// Koppel een ingecheckt lid aan de open BAR (parameter bar_checkin_select_member).
		private void CheckInSelectInBar(Member aMember)
		{
			try
			{
				if (aMember == null || !CheckInBarShown) return; // geen open BAR: niets koppelen
				string v = _connectedUser.GetParameterValue("bar_checkin_select_member", _connectedUser.CurrentClub?.Id ?? 0);
				// Only the exact value "1" enables linking the member to the BAR.
				if (v != "1") return;
				_bar.Vm.SetMember(aMember);
			}
			catch (Exception ex) { DebugLog.Warn("bar_checkin_select_member: " + ex.Message, "CheckIn"); }
		}

		// Geeft de op de check-in gescande code als artikel aan de BAR door; true = herkend als artikel.
		private bool CheckInBarArticle(string aCode)
		{
			if (string.IsNullOrEmpty(aCode) || !CheckInBarShown) return false;
			try
			{
				foreach (PosItem pos in _connectedUser.PosItems)
				{
					string barcode = pos.Barcode ?? string.Empty;
					// Matching ignores case. Items without a barcode are skipped so that they can
					// never match.
					if (barcode.Length > 0 && string.Equals(barcode, aCode, StringComparison.OrdinalIgnoreCase))
					{
						_bar.Vm.AddItem(pos);
						DebugLog.Info("barcode ok for " + pos.Description, "CheckIn");
						return true;
					}
				}
			}
			catch (Exception ex) { DebugLog.Warn("bar barcode " + aCode + ": " + ex.Message, "CheckIn"); }
			// Returning false lets the check-in handle the code as a normal scan.
			return false; // niet herkend: de check-in gaat zelf door
		}

		// --- Na het (her)tekenen van de klantendisplays ---
		private void AfterClientDisplays()
		{
			try { _footer?.RefreshCheckInPoint(); }
			catch (Exception ex) { DebugLog.Warn("check-in punten: " + ex.Message, "CheckIn"); }
			_checkIn?.RefreshAccess();
			// Klantendisplay sluiten en opnieuw toepassen.
			if (CustomerDisplay.Current != null) { CustomerDisplay.Close(); CustomerDisplay.Apply(); }
		}

		// Check-in via vingerafdruk: toont het check-in venster en laat het de registratie doen.
		private bool CheckInFromFinger(int id, out bool aCheckedOut)
		{
			aCheckedOut = false;
			ShowCheckIn(false);
			// ShowCheckIn may not create the window, so a null check-in window is reported as not
			// checked in.
			return _checkIn != null && _checkIn.CheckInFromFinger(id, out aCheckedOut);
		}

		// Badge van de verkoopmodule in de zijbalk.
		private int? SalesBadge()
		{
			var vm = _vm;
			if (vm == null) return null;
			return vm.Modules.FirstOrDefault(m => m.Key == "PageSales")?.Badge;
		}

		private sealed class AppMenuAction
		{
			public string Icon;
			public Action Run;
		}

		private sealed class NewLeadCard
		{
			public int Id;
			public string Name;
			public string Title;
			public string SubTitle;
		}
	}
}
