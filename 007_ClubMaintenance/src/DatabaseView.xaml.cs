/*
 * Shows details and health for the connected user's database, and lets an admin repair modules.
 * Activate does the first size read and health check once; later reads come from Refresh, the
 * largest-tables dialog and Check. Size values and checks are fetched on worker threads, and the
 * controls are set after each await, back on the UI thread. RunChecks fills _modules, and
 * BindModules turns that list into ModuleRow items whose CanRepair depends on the admin flag, so
 * SetAdminMode only has to rebind. Repair runs a module's script, audits a success and then runs
 * the checks again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using MahApps.Metro.IconPacks;

namespace ClubMaintenance
{
	// Database: name, server and creation date, the database size against its maximum as a
	// bar (red under 5% / orange under 10% remaining, otherwise green), the largest tables,
	// and the results of the database checks and the modules, with repair in admin mode.
	public partial class DatabaseView : UserControl, IMaintenanceScreen
	{
		private readonly ConnectedUser _user;
		private readonly MainWindow _main;
		/// <summary>
		/// Set on the first Activate, so switching back to this screen does not reload it; after
		/// that, reloads come only from the buttons.
		/// </summary>
		private bool _loaded;
		private bool _adminMode;
		/// <summary>
		/// Filled by RunChecks on a worker thread and read by BindModules. It stays empty until the
		/// first check finishes, so an earlier SetAdminMode binds an empty list.
		/// </summary>
		private List<HealthModule> _modules = new List<HealthModule>();

		public DatabaseView(ConnectedUser aUser, MainWindow aMain)
		{
			InitializeComponent();
			_user = aUser;
			_main = aMain;
			lblName.Text = _user.DatabaseName;
			lblServer.Text = _user.DatabaseServer;
		}

		public void Activate()
		{
			if (_loaded)
				return;
			_loaded = true;
			Load();
			RunChecks();
		}

		public void SetAdminMode(bool aOn)
		{
			_adminMode = aOn;
			BindModules();
		}

		private void Refresh_Click(object sender, RoutedEventArgs e)
		{
			Load();
		}

		private async void Load()
		{
			try
			{
				lblCreatedOn.Text = _user.CreatedOn.ToString("g");
			}
			catch
			{
				lblCreatedOn.Text = "-";
			}

			decimal lSize = 0, lMax = 0;
			bool lReadOk;
			try
			{
				// Both values are read off the UI thread. If either read fails, the exception is
				// logged and the size shows "-".
				await System.Threading.Tasks.Task.Run(() => { lSize = _user.Database.DatabaseSize; lMax = _user.Database.DatabaseMaxSize; });
				lReadOk = true;
			}
			catch (Exception lEx)
			{
				(System.Windows.Application.Current as App)?.LogException(lEx);
				lReadOk = false;
			}

			// A zero or negative maximum leaves only the size text. This also keeps the divisions
			// below from dividing by zero.
			if (!lReadOk || lMax <= 0)
			{
				lblSize.Text = lReadOk ? GridHelper.FormatGb(lSize) : "-";
				lblMaxSize.Text = lblRemaining.Text = "-";
				return; // no maximum: no usage bar.
			}
			decimal lRemaining = lMax - lSize;
			// Percent remaining: a 10 GB maximum with 9.6 GB used gives 0.4 GB and 4 %, so Bad;
			// 9.2 GB used gives 8 %, so Warn.
			decimal lPercent = (decimal.Divide(lRemaining, lMax)) * 100;
			lblSize.Text = GridHelper.FormatGb(lSize);
			lblMaxSize.Text = GridHelper.FormatGb(lMax);
			lblRemaining.Text = GridHelper.FormatGb(lRemaining);
			string lLevel = lPercent < 5 ? "Bad" : (lPercent < 10 ? "Warn" : "Good");
			lblRemaining.SetResourceReference(TextBlock.ForegroundProperty, lLevel);
			// The bar uses the Accent brush where the label uses Good, with the same 5 % and 10 %
			// limits.
			barUsage.SetResourceReference(Control.ForegroundProperty, lPercent < 5 ? "Bad" : (lPercent < 10 ? "Warn" : "Accent"));
			// Usage is clamped to 0..100 for the bar because the size can exceed the maximum. The
			// percent text below is not clamped, so 11 of 10 GB shows 110 %.
			barUsage.Value = (double)Math.Min(100M, Math.Max(0M, (decimal.Divide(lSize, lMax)) * 100));
			lblPercent.Text = Math.Round(decimal.Divide(lSize, lMax) * 100, 1) + " %";
		}

		private void LargestTables_Click(object sender, RoutedEventArgs e)
		{
			LargestTablesWindow lDialog = new LargestTablesWindow(_user) { Owner = System.Windows.Window.GetWindow(this) };
			lDialog.ShowDialog();
			// The size is read again once the modal dialog closes.
			Load();
		}

		private void Check_Click(object sender, RoutedEventArgs e)
		{
			RunChecks();
		}

		private async void RunChecks()
		{
			lblChecking.Visibility = Visibility.Visible;
			// The list is emptied while the checks run, so old results do not stand next to the
			// Checking label.
			lstChecks.ItemsSource = null;
			try
			{
				DatabaseHealth lHealth = new DatabaseHealth(_user);
				List<HealthCheck> lChecks = null;
				// One DatabaseHealth gives both the checks and the module list. If this throws,
				// the warning is shown and the check list stays empty.
				await System.Threading.Tasks.Task.Run(() => { lChecks = lHealth.RunDatabaseChecks(); _modules = lHealth.GetModules(); });
				lstChecks.ItemsSource = HealthText.Rows(lChecks);
				BindModules();
			}
			catch (Exception lEx)
			{
				MessageDialog.Warn(System.Windows.Window.GetWindow(this), T.Get("lblError"), lEx.Message);
			}
			finally
			{
				lblChecking.Visibility = Visibility.Collapsed;
			}
		}

		private void BindModules()
		{
			// Modules sort by Status descending, then by name. A present module with Outdated
			// true, false or null reads as outdated, current or present; a missing one reads as
			// missing or optionally missing. Repair is offered only in admin mode, for a module
			// with a script that is missing or outdated.
			lstModules.ItemsSource = _modules.OrderByDescending(m => m.Status).ThenBy(m => m.ObjectName)
				.Select(m => new ModuleRow
				{
					Module = m,
					StatusText = m.Exists ? (m.Outdated == true ? T.Get("lblModuleOutdated") : (m.Outdated == false ? T.Get("lblModuleCurrent") : T.Get("lblModulePresent"))) : T.Get(m.Required ? "lblModuleMissing" : "lblModuleMissingOptional"),
					CanRepair = _adminMode && m.Script != null && (!m.Exists || m.Outdated == true)
				}).ToList();
		}

		private async void Repair_Click(object sender, RoutedEventArgs e)
		{
			// Admin mode and the script are checked again rather than trusting the button's state.
			// The row comes from the clicked button's DataContext.
			if (!_adminMode || !((sender as System.Windows.FrameworkElement)?.DataContext is ModuleRow lRow) || lRow.Module.Script == null)
				return;
			if (!MessageDialog.AskDefaultNo(System.Windows.Window.GetWindow(this), T.Get("msgRepairModule", lRow.Name, _user.DatabaseName)))
				return;

			System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
			bool lOk = false;
			try
			{
				// Runs on a worker thread with a new DatabaseHealth; an exception is shown and
				// leaves lOk false.
				lOk = await System.Threading.Tasks.Task.Run(() => new DatabaseHealth(_user).RepairModule(lRow.Module.Script));
			}
			catch (Exception lEx)
			{
				System.Windows.Input.Mouse.OverrideCursor = null;
				MessageDialog.Warn(System.Windows.Window.GetWindow(this), T.Get("lblError"), lEx.Message);
			}
			finally
			{
				System.Windows.Input.Mouse.OverrideCursor = null;
			}
			if (lOk)
				Audit.Log(_user, "auditModuleRepaired", lRow.Module.Outdated == true ? T.Get("lblModuleOutdated") : T.Get("lblModuleMissing"), lRow.Name);

			if (lOk)
				_main.ShowNotice(T.Get("msgModuleRepaired", lRow.Name), PackIconLucideKind.Check);
			else
				MessageDialog.Warn(System.Windows.Window.GetWindow(this), T.Get("msgWarning"), T.Get("msgModuleRepairFailed", lRow.Name));
			// The checks run again whether or not the repair worked, so statuses and Repair
			// buttons show the new state.
			RunChecks();
		}
	}

	// One module line: the module with its status text and whether Repair applies.
	public class ModuleRow
	{
		public HealthModule Module { get; set; }
		public string Name => Module.ObjectName;
		public string StatusText { get; set; }
		/// <summary>
		/// Uses the same resource keys that Load uses for its colours: Error gives Bad, Warning
		/// gives Warn, any other status Good.
		/// </summary>
		public string Dot => Module.Status == HealthStatus.Error ? "Bad" : (Module.Status == HealthStatus.Warning ? "Warn" : "Good");
		public bool CanRepair { get; set; }
	}
}
