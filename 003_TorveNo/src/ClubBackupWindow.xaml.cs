/*
 * Lets the user pick one of the server's backup devices, add or drop devices, run a database
 * backup and set the warning days and auto backup, all read from and written back to club
 * parameters and client settings. LoadScreen fills the combo box and applies the club group policy
 * and hosting; Start runs DatabaseBackup.Backup on a worker task and BackupFinished records the
 * date, closing the window in auto mode. The _filling and _adding flags make
 * Devices_SelectionChanged ignore selection changes the code causes itself, and _busy blocks a
 * second start and the closing of the window. Settings are saved only in Window_Closed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using WinForms = System.Windows.Forms;

namespace TorveNo
{
	// Club backup: devices, destination, auto backup and the warning days.
	public partial class ClubBackupWindow : Window
	{
		/// <summary>
		/// Marks the device combo box as invalid; SetDeviceError(false) clears these back to the
		/// style's values.
		/// </summary>
		private static readonly Brush ErrorBackground = new SolidColorBrush(Color.FromRgb(253, 226, 225)); // #FDE2E1
		private static readonly Brush ErrorBorder = new SolidColorBrush(Color.FromRgb(229, 57, 53)); // #E53935
		/// <summary>
		/// Range kept by ClampWarning for the warning days.
		/// </summary>
		private const int WarningMin = 0;
		private const int WarningMax = 1000;

		private readonly ConnectedUser _user;
		private readonly DatabaseBackup _backup;
		private readonly ClientSettings _settings;
		private readonly int _clubId;
		private readonly bool _auto;

		// a new device is being entered
		private bool _adding;

		// busy with DatabaseBackup.Backup
		private bool _busy;

		// 'GetDevices' did not fail
		private bool _devicesLoaded;

		// the combo box is being filled
		private bool _filling;

		public bool CloseApplication { get; private set; }

		// A backup ran.
		public bool BackupDone { get; private set; }

		public ClubBackupWindow(Window aOwner, ConnectedUser aUser, bool aAuto = false)
		{
			InitializeComponent();
			Owner = aOwner;
			if (aOwner == null)
			{
				WindowStartupLocation = WindowStartupLocation.CenterScreen;
			}

			_user = aUser;
			_backup = new DatabaseBackup(aUser);
			// Null when the running application is not App; every use checks for null.
			_settings = (Application.Current as App)?.ClientSettings;
			// 0 when there is no user or no current club; Param passes it as the club id.
			_clubId = aUser?.CurrentClub?.Id ?? 0;
			_auto = aAuto;
			LoadScreen();

			// Auto backup: start once the window is loaded
			Loaded += (s, e) =>
			{
				// Policy '2' shows the window without starting, even in auto mode.
				if (_auto && Policy != "2")
				{
					Start();
				}
			};
			Closing += (s, e) =>
			{
				// Cancelling while a backup runs keeps the window open until Start or
				// BackupFinished clear _busy.
				if (_busy)
				{
					e.Cancel = true;
				}
			};
			Closed += Window_Closed;
			PreviewKeyDown += Window_PreviewKeyDown;
		}

		// A club parameter, '' when GetParameterValue fails.
		private string Param(string aName)
		{
			try
			{
				// A missing parameter and a failing lookup both give '', so callers cannot tell
				// them apart.
				return _user.GetParameterValue(aName, _clubId) ?? string.Empty;
			}
			catch
			{
				return string.Empty;
			}
		}

		// The backup is managed by the hosting.
		private bool Hosted
		{
			get { return Param("backup_hosted") == "1"; }
		}

		// Second character of 'club_group_policy', '0' when missing. '2' is view only.
		private string Policy
		{
			get
			{
				string lValue = Param("club_group_policy");
				// For example '12' gives '2'; '1' or '' gives '0'.
				return lValue.Length > 1 ? lValue.Substring(1, 1) : "0";
			}
		}

		// Inserts a missing parameter that has a value, updates it otherwise.
		private void UpdateParameter(string aValue, string aName)
		{
			// An empty value for a missing parameter is not inserted but goes to Update.
			if (aValue.Length > 0 && !_user.Parameters.HasParameter(aName, 0, false))
			{
				_user.Parameters.Insert(aName, aValue, 0, "", "", true);
			}
			else
			{
				_user.Parameters.Update(aValue, aName, string.Empty, 0);
			}
		}

		private string LastBackupCaption
		{
			get { return T.Or("lblLastBackup", "Laatste backup:"); }
		}

		private void LoadScreen()
		{
			txtExplanation.Text = T.Or("LBLBACKUPEXPLAINATION", string.Empty);
			string lPolicy = Policy;
			// Any policy other than '0' replaces the explanation.
			if (lPolicy != "0")
			{
				txtExplanation.Text = "Overruled by Club Server";
			}

			// The list must be filled before the stored device can be selected; DeviceChanged then
			// shows its location and sets the buttons.
			FillBackupDevices();
			SelectDevice(Param("backup_device"));
			DeviceChanged();

			// Set after DeviceChanged, so the stored setting shows even when DeviceChanged
			// unchecked the box for a blank device.
			chkAutoBackup.IsChecked = _settings?.AutoBackup ?? false;

			int lWarning = 7;
			// Read with the invariant culture and rounded to even, so '7.6' gives 8 and '2.5'
			// gives 2; the clamp turns '-3' into 0 and '2000' into 1000.
			if (double.TryParse(Param("database_backup_warning_days"), NumberStyles.Float, CultureInfo.InvariantCulture, out var lParsed))
			{
				lWarning = (int)Math.Round(lParsed);
			}
			txtWarning.Text = ClampWarning(lWarning).ToString();

			string lLast = string.Empty;
			try
			{
				// Read with club 0, the same id UpdateParameter writes with in BackupFinished.
				lLast = _user.Parameters.GetParameterValue("database_last_backup", 0, true) ?? string.Empty;
			}
			catch (Exception e)
			{
				DebugLog.Warn("backup: laatste backup: " + e.Message, "Backup");
			}
			txtLastBackup.Text = LastBackupCaption + (lLast.Length > 0 ? " " + lLast : string.Empty);

			if (lPolicy == "2")
			{
				// view only: every configuration control is hidden
				txtLocation.Visibility = Visibility.Collapsed;
				btnFindFolder.Visibility = Visibility.Collapsed;
				btnAdd.Visibility = Visibility.Collapsed;
				btnRemove.Visibility = Visibility.Collapsed;
				btnStart.Visibility = Visibility.Collapsed;
				txtPath.Visibility = Visibility.Collapsed;
				capFolder.Visibility = Visibility.Collapsed;
				cmbBackupDevices.IsEnabled = false;
				capWarning.Visibility = Visibility.Collapsed;
				txtWarning.Visibility = Visibility.Collapsed;
				chkAutoBackup.Visibility = Visibility.Collapsed;
			}

			else if (_auto)
			{
				Title = T.Or("ttlAutoBackup", "Automatische backup");
			}

			// Checked after the policy, so hosting disables adding, removing and the panel in
			// every mode.
			bool lHosted = Hosted;
			btnAdd.IsEnabled = !lHosted;
			btnRemove.IsEnabled = !lHosted;
			pnlCard.IsEnabled = !lHosted;
			if (lHosted)
			{
				txtExplanation.Text = "Backup configured by hosting";
			}
		}

		// The server's backup devices between a blank entry and 'NOBACKUP'. When 'GetDevices' fails the
		// failure is logged.
		private void FillBackupDevices()
		{
			// The blank first entry is what SelectDevice falls back to for an unknown name.
			var lList = new List<string> { string.Empty };
			try
			{
				lList.AddRange(_backup.GetDevices());
				_devicesLoaded = true;
			}
			catch (Exception e)
			{
				_devicesLoaded = false;
				DebugLog.Warn("backup: devices: " + e.Message, "Backup");
			}
			// Added even when GetDevices fails, so the list then holds only the blank entry and
			// 'NOBACKUP'.
			lList.Add("NOBACKUP");

			// Any SelectionChanged raised while the source is swapped is ignored by
			// Devices_SelectionChanged.
			_filling = true;
			try
			{
				cmbBackupDevices.ItemsSource = lList;
			}
			finally
			{
				_filling = false;
			}
		}

		// Selects the device by name, the blank entry when it is unknown.
		private void SelectDevice(string aName)
		{
			var lList = cmbBackupDevices.ItemsSource as List<string> ?? new List<string>();
			// Case-insensitive; a null or empty name matches the blank entry.
			var lKnown = lList.FirstOrDefault(i => string.Equals(i, aName ?? string.Empty, StringComparison.OrdinalIgnoreCase));
			_filling = true;
			try
			{
				if (lKnown != null)
				{
					cmbBackupDevices.SelectedItem = lKnown;
				}
				else
				{
					cmbBackupDevices.SelectedIndex = lList.Count > 0 ? 0 : -1; // the blank entry
				}
			}
			finally
			{
				_filling = false;
			}
		}

		// The typed text while adding, the selected entry otherwise
		private string DeviceText
		{
			// While adding, the combo box is editable with an empty list, so only its typed text
			// holds the new name.
			get { return _adding ? (cmbBackupDevices.Text ?? string.Empty) : (cmbBackupDevices.SelectedItem as string) ?? string.Empty; }
		}

		// The device's path on the server, '' when it cannot be read.
		private string ServerLocation(string aDevice)
		{
			try
			{
				return _backup.GetDevicePath(aDevice);
			}
			catch (Exception e)
			{
				DebugLog.Warn("backup: locatie: " + e.Message, "Backup");
				return string.Empty;
			}
		}

		// Shows the location; without a device auto backup is off and start and remove are disabled
		private void DeviceChanged()
		{
			string lDevice = DeviceText;
			txtLocation.Text = ServerLocation(lDevice);
			// A blank device unchecks auto backup here and disables start and remove until a
			// device is chosen.
			if (string.IsNullOrEmpty(lDevice))
			{
				chkAutoBackup.IsChecked = false;
				btnStart.IsEnabled = false;
				btnRemove.IsEnabled = false;
				return;
			}
			btnStart.IsEnabled = true;
			btnRemove.IsEnabled = true;
		}

		private void Devices_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			// In add mode the list is empty and the typed text is not a selection, so nothing is
			// shown.
			if (_filling || _adding)
			{
				return;
			}
			SetDeviceError(false);
			DeviceChanged();
		}

		private void SetDeviceError(bool aError)
		{
			if (aError)
			{
				cmbBackupDevices.Background = ErrorBackground;
				cmbBackupDevices.BorderBrush = ErrorBorder;
			}
			else
			{
				cmbBackupDevices.ClearValue(Control.BackgroundProperty);
				cmbBackupDevices.ClearValue(Control.BorderBrushProperty);
			}
		}

		private void Start_Click(object sender, RoutedEventArgs e) => Start();

		// Runs the backup off the UI thread; the window stays busy until it ends.
		private async void Start()
		{
			// Blocks a second run from the button while an auto backup is still in progress.
			if (_busy)
			{
				return;
			}
			string lDevice = DeviceText;
			// A blank device marks the combo box and opens its list instead of starting.
			if (string.IsNullOrEmpty(lDevice))
			{
				SetDeviceError(true);
				cmbBackupDevices.IsDropDownOpen = true;
				return;
			}
			SetDeviceError(false);

			// _busy also keeps the window from closing until the backup ends.
			_busy = true;
			pnlCard.IsEnabled = false;
			btnStart.IsEnabled = false;
			btnAdd.IsEnabled = false;
			btnRemove.IsEnabled = false;
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				// The await resumes on the UI thread, so the catch and BackupFinished can update
				// controls; lDevice was read before the task started.
				string lResult = await System.Threading.Tasks.Task.Run(() => _backup.Backup(lDevice));
				DebugLog.Info("backup: " + _user.DatabaseName + " -> " + lResult, "Backup");
			}
			catch (Exception e)
			{
				// On failure the state is restored here, because BackupFinished is not reached.
				_busy = false;
				pnlCard.IsEnabled = true;
				btnStart.IsEnabled = true;
				btnAdd.IsEnabled = !Hosted;
				btnRemove.IsEnabled = !Hosted;
				Mouse.OverrideCursor = null;
				DebugLog.Warn("backup: " + e, "Backup");

				// An upper-cased message containing 'CANNOT OPEN' or 'LE CHEMIN' is treated as a
				// missing location; Dutch text is shown only when the client language is 'NL'.
				string lMessage = (e.Message ?? string.Empty).ToUpperInvariant();
				bool lLocation = lMessage.Contains("CANNOT OPEN") || lMessage.Contains("LE CHEMIN");
				if (lLocation && string.Equals(_settings?.Language, "NL", StringComparison.OrdinalIgnoreCase))
				{
					MessageDialog.Warn(this, "Backup", "Bestandslocatie van <" + lDevice + "> bestaat niet." +
						Environment.NewLine + "Controleer of folder bestaat en of de (externe) schijf of memory stick is aangesloten.");
				}
				else if (lLocation)
				{
					MessageDialog.Warn(this, "Backup", "The location <" + lDevice + "> does not exist." +
						Environment.NewLine + "Check if the external disk or memory stick is connected and has sufficient storage available.");
				}
				else
				{
					MessageDialog.Warn(this, e.Message);
				}
				return;
			}
			BackupFinished(lDevice);
		}

		private void BackupFinished(string aDevice)
		{
			// The date is the user's current date in the short format of the current culture.
			string lDate = _user.Today.ToShortDateString();
			try
			{
				// A failure to store the date is reported, but the window is still reset below.
				UpdateParameter(lDate, "database_last_backup");
			}
			catch (Exception e)
			{
				DebugLog.Warn("backup: database_last_backup: " + e.Message, "Backup");
				MessageDialog.Warn(this, e.Message);
			}

			// _busy must be false before Close, or the Closing handler would cancel it.
			_busy = false;
			BackupDone = true;
			bool lHosted = Hosted;
			btnStart.IsEnabled = true;
			btnAdd.IsEnabled = !lHosted;
			btnRemove.IsEnabled = !lHosted;
			pnlCard.IsEnabled = !lHosted;
			txtLastBackup.Text = LastBackupCaption + " " + lDate;
			Mouse.OverrideCursor = null;

			// Auto mode closes without a message; Window_Closed then saves the settings.
			if (_auto)
			{
				Close();
				return;
			}
			Title = T.Or("ttlClubBackup", "Backup");
			MessageDialog.Info(this, T.Get("msgBackupFinished", aDevice, "", ""));
		}

		// Add. First click fills the path, second click validates and adds the device.
		private void Add_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Runs on every click; it resets the list and makes the box editable only on the
				// first one, so text typed before the second click is kept.
				EnterAddMode();
				if (string.IsNullOrEmpty(txtPath.Text))
				{
					// An empty path marks the first click: a default path is offered and the user
					// is asked to type a name.
					txtPath.Text = "C:\\Backup";
					cmbBackupDevices.Text = string.Empty;
					cmbBackupDevices.Focus();
					MessageDialog.Info(this, T.Get("msgChooseBackup"));
					return;
				}
				string lName = cmbBackupDevices.Text ?? string.Empty;
				if (string.IsNullOrEmpty(lName))
				{
					SetDeviceError(true);
					MessageDialog.Warn(this, T.Get("msgNotAllFieldsFilledIn"));
					cmbBackupDevices.Focus();
					return;
				}
				SetDeviceError(false);
				string lPath = txtPath.Text.Trim();
				try
				{
					// The name is the typed text and the path is trimmed; the club's
					// 'backup_filename' parameter goes with them.
					_backup.AddDevice(lName, lPath, Param("backup_filename"));
				}
				catch (Exception ex)
				{
					DebugLog.Warn("backup: device toevoegen: " + ex.Message, "Backup");
					string lMessage = ex.Message ?? string.Empty;
					// The error message is searched for the path, then for the name, to mark the
					// field it refers to; the Tag on txtPath marks the path as wrong.
					if (lMessage.Contains(txtPath.Text))
					{
						txtPath.Tag = true;
						txtPath.Focus();
					}
					else if (lMessage.Contains(lName))
					{
						SetDeviceError(true);
						cmbBackupDevices.Focus();
					}
					MessageDialog.Warn(this, lMessage);
					return;
				}

				SetDeviceError(false);
				txtPath.Tag = null;
				// Add mode must end before the list is refilled, or the editable, empty box would
				// stay in place.
				LeaveAddMode();
				FillBackupDevices();
				SelectDevice(lName);
				DeviceChanged();
				MessageDialog.Info(this, "Backup Device <" + lName + "> " + T.Get("BTNREADY"));
				btnStart.IsEnabled = true;
				btnRemove.IsEnabled = true;
				txtPath.Clear();
			}
			catch (Exception err)
			{
				DebugLog.Warn("backup: toevoegen: " + err, "Backup");
				MessageDialog.Warn(this, err.Message);
			}
		}

		private void EnterAddMode()
		{
			txtAddCaption.Text = T.Or("LBLCREATION", "Aanmaken");
			txtPath.Visibility = Visibility.Visible;
			btnFindFolder.Visibility = Visibility.Visible;
			txtLocation.Visibility = Visibility.Collapsed;
			if (!_adding)
			{
				// Only the first entry into add mode swaps in an empty list, so the typed name is
				// not cleared again.
				_adding = true;
				_filling = true;
				try
				{
					cmbBackupDevices.ItemsSource = new List<string>();
					cmbBackupDevices.IsEditable = true;
				}
				finally
				{
					_filling = false;
				}
			}
			btnStart.IsEnabled = false;
			icoRemove.Visibility = Visibility.Collapsed;
			// While adding, the remove button acts as undo of the add.
			icoUndo.Visibility = Visibility.Visible;
			txtRemoveCaption.Text = T.Or("BTNUNDOADD", "Ongedaan maken");
			btnRemove.IsEnabled = true;
		}

		private void LeaveAddMode()
		{
			_adding = false;
			txtPath.Visibility = Visibility.Collapsed;
			btnFindFolder.Visibility = Visibility.Collapsed;
			txtLocation.Visibility = Visibility.Visible;
			_filling = true;
			try
			{
				// Cleared under _filling so the combo box change is not taken as a selection.
				cmbBackupDevices.Text = string.Empty;
				cmbBackupDevices.IsEditable = false;
			}
			finally
			{
				_filling = false;
			}
			txtAddCaption.Text = T.Or("btnAdd", "Toevoegen");
			txtRemoveCaption.Text = T.Or("btnRemove", "Verwijderen");
			icoRemove.Visibility = Visibility.Visible;
			icoUndo.Visibility = Visibility.Collapsed;
		}

		// Remove / undo of add. Removing asks for confirmation first.
		private void Remove_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Undo restores the server list and the stored 'backup_device' rather than the
				// device that was shown before.
				if (_adding)
				{
					LeaveAddMode();
					txtPath.Clear();
					txtPath.Tag = null;
					SetDeviceError(false);
					btnStart.IsEnabled = true;
					btnRemove.IsEnabled = true;
					FillBackupDevices();
					SelectDevice(Param("backup_device"));
					DeviceChanged();
					return;
				}
				string lDevice = DeviceText;
				if (string.IsNullOrEmpty(lDevice))
				{
					cmbBackupDevices.IsDropDownOpen = true;
					return;
				}
				if (!MessageDialog.Ask(this, T.Or("lblRemove", "Verwijderen"), "Backup Device <" + lDevice + ">"))
				{
					return;
				}
				try
				{
					// A failing drop is reported, but the list is still refilled and the blank
					// entry selected.
					_backup.DropDevice(lDevice);
				}
				catch (Exception ex)
				{
					DebugLog.Warn("backup: device verwijderen: " + ex.Message, "Backup");
					MessageDialog.Warn(this, ex.Message);
				}
				FillBackupDevices();
				SelectDevice(string.Empty);
				DeviceChanged();
			}
			catch (Exception err)
			{
				DebugLog.Warn("backup: verwijderen: " + err, "Backup");
				MessageDialog.Warn(this, err.Message);
			}
		}

		private void FindFolder_Click(object sender, RoutedEventArgs e)
		{
			using (var lDialog = new WinForms.FolderBrowserDialog { ShowNewFolderButton = true })
			{
				// The browser starts at the typed path; choosing a folder clears the error mark on
				// it.
				lDialog.SelectedPath = txtPath.Text ?? string.Empty;
				if (lDialog.ShowDialog() == WinForms.DialogResult.OK)
				{
					txtPath.Text = lDialog.SelectedPath;
					txtPath.Tag = null;
				}
			}
		}

		private static int ClampWarning(int aValue)
		{
			// For example -5 gives 0 and 1500 gives 1000.
			return Math.Max(WarningMin, Math.Min(WarningMax, aValue));
		}

		// 0 to 1000, 14 when the box holds no number
		private int WarningDays()
		{
			// For example '' or 'abc' gives 14 and '1200' gives 1000.
			return int.TryParse(txtWarning.Text.Trim(), out int lValue) ? ClampWarning(lValue) : 14;
		}

		private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Rejects any typed text with a non-digit, so a minus sign or a decimal point never
			// gets in.
			e.Handled = !e.Text.All(char.IsDigit);
		}

		private void Warning_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Up && e.Key != Key.Down)
			{
				return;
			}
			// Up and Down step by one within the range: '1000' with Up stays 1000, and an empty
			// box with Down gives 13.
			txtWarning.Text = ClampWarning(WarningDays() + (e.Key == Key.Up ? 1 : -1)).ToString();
			txtWarning.CaretIndex = txtWarning.Text.Length;
			e.Handled = true;
		}

		// Empty or out of range puts a valid value back
		private void Warning_LostFocus(object sender, RoutedEventArgs e)
		{
			string lNew = WarningDays().ToString();
			if (txtWarning.Text != lNew)
			{
				txtWarning.Text = lNew;
			}
		}

		// The admin chord enables the panel, Escape closes
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// The chord re-enables the buttons and the panel that hosting disabled.
			if (AdminHotkey.IsChord(e, _user))
			{
				btnAdd.IsEnabled = true;
				btnRemove.IsEnabled = true;
				pnlCard.IsEnabled = true;
				e.Handled = true;
				return;
			}
			// While the list is open, Escape is left to the combo box to close it instead of the
			// window.
			if (e.Key == Key.Escape && !cmbBackupDevices.IsDropDownOpen)
			{
				e.Handled = true;
				Close();
			}
		}

		// Saves the warning days, the device and the auto backup setting
		private void Window_Closed(object sender, EventArgs e)
		{
			Mouse.OverrideCursor = null;
			// Nothing is saved while a new device is still being typed, or when the device list
			// could not be read, since DeviceText would then not be a device from the server.
			if (CloseApplication || _adding || !_devicesLoaded)
			{
				return;
			}
			try
			{
				UpdateParameter(WarningDays().ToString(), "database_backup_warning_days");
				UpdateParameter(DeviceText, "backup_device");
			}
			catch (Exception ex)
			{
				DebugLog.Warn("backup: parameters: " + ex.Message, "Backup");
			}
			try
			{
				if (_settings != null)
				{
					_settings.AutoBackup = chkAutoBackup.IsChecked == true;
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("backup: autobackup: " + ex.Message, "Backup");
			}
		}

	}
}
