/*
 * Lists recent logins from a Logins query. Load builds a DataView sorted by seq_no descending, and
 * every change of the days box reloads it. The filter only sets RowFilter on that view.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace ClubMaintenance
{
	// Logins: the logins of the last N days, newest first. "More ..." widens the period by a
	// day. The filter works on the loaded data (name, application, device, login used and
	// error), so it never reloads.
	public partial class LoginsView : UserControl, IMaintenanceScreen
	{
		private readonly ConnectedUser _user;
		private DataView _view;
		/// <summary>
		/// Set last in the constructor. Load does nothing until then, so a days TextChanged raised
		/// before _user is assigned is ignored.
		/// </summary>
		private bool _ready;

		public LoginsView(ConnectedUser aUser)
		{
			InitializeComponent();
			GridHelper.BindCount(grid, lblCount);
			_user = aUser;
			_ready = true;
		}

		public void Activate()
		{
			Load();
		}

		public void SetAdminMode(bool aOn)
		{
		}

		/// <summary>
		/// Empty, non-numeric or negative text counts as 0 days.
		/// </summary>
		private int Days => int.TryParse(txtDays.Text, out int lValue) && lValue >= 0 ? lValue : 0;

		private void Load()
		{
			if (!_ready)
				return;
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				int lDays = Days;
				// Starts N days before today and passes N + 2 as the second value; for example, 3
				// days gives today minus 3 and 5.
				Logins lLogins = new Logins(_user, DateTime.Today.AddDays(-lDays), lDays + 2);
				_view = lLogins.GetData().DefaultView;
				_view.Sort = "seq_no DESC";
				ApplyFilter();
				grid.ItemsSource = _view;
			}
			catch (Exception lEx)
			{
				MessageDialog.Warn(System.Windows.Window.GetWindow(this), T.Get("lblError"), lEx.Message);
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
		}

		private void ApplyFilter()
		{
			if (_view == null)
				return;
			// The escaped text is matched as LIKE '*text*' against five columns, and a match in
			// any one of them keeps the row. An empty filter clears RowFilter.
			string lNeedle = GridHelper.EscapeLike(txtFilter.Text.Trim());
			_view.RowFilter = string.IsNullOrEmpty(lNeedle) ? string.Empty
				: "fullname LIKE '*" + lNeedle + "*' OR app_name LIKE '*" + lNeedle + "*' OR device_id LIKE '*" + lNeedle + "*' OR login_used LIKE '*" + lNeedle + "*' OR error_msg LIKE '*" + lNeedle + "*'";
			lblCount.Text = T.Get("msgRecordsFound", _view.Count);
		}

		private void Refresh_Click(object sender, RoutedEventArgs e)
		{
			Load();
		}

		private void Days_TextChanged(object sender, TextChangedEventArgs e)
		{
			Load();
		}

		private void Days_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Rejects typed input that contains a non-digit. Pasted text bypasses this event, and
			// Days reads anything unparsable as 0.
			e.Handled = !e.Text.All(char.IsDigit);
		}

		private void More_Click(object sender, RoutedEventArgs e)
		{
			// Changing the text raises Days_TextChanged, which reloads.
			txtDays.Text = (Days + 1).ToString();
		}

		private void Filter_TextChanged(object sender, TextChangedEventArgs e)
		{
			ApplyFilter();
		}
	}
}
