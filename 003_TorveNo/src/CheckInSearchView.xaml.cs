/*
 * Hosts the check-in search results. The constructor builds the view model with ask and warn
 * callbacks that open dialogs owned by this control's window, registers the result filter keyed on
 * member id, and feeds a status chart from the view model's rows. Row changes queue one background
 * chart refresh through a pending flag that RefreshChart clears. Printing colours rows by check-in
 * status, and both delete paths pass the screen's selected rows to the view model.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
	public partial class CheckInSearchView : UserControl
	{
		private readonly CheckInSearchViewModel _vm;
		private readonly ConnectedUser _user;

		public CheckInSearchView(ConnectedUser aUser)
		{
			InitializeComponent();
			screen.RowMenu = m => RowMenu(m, aUser);
			_vm = new CheckInSearchViewModel(aUser)
			{
				Ask = new Func<string, bool>(text => MessageDialog.Ask(Window.GetWindow(this), text)),
				Warn = text => MessageDialog.Warn(Window.GetWindow(this), text)
			};
			DataContext = _vm;
			SearchFilterOnFilter.Register(aUser, SearchMemberSource.CheckIns, _vm.Rows, r => r.MemberId);
			chart.SetModes(SearchChartData.CheckInModes());
			chart.ModeChanged += RefreshChart;
			// Removing the handler before adding it keeps exactly one subscription when Loaded
			// fires more than once; the chart is also redrawn at once so it matches rows loaded
			// while the control was away.
			Loaded += (s, e) => { _vm.Rows.CollectionChanged -= Rows_CollectionChanged; _vm.Rows.CollectionChanged += Rows_CollectionChanged; RefreshChart(); };
			Unloaded += (s, e) => _vm.Rows.CollectionChanged -= Rows_CollectionChanged;
			_user = aUser;
			// The picture column follows the view model: each HasPictures change shows or hides
			// it.
			_vm.PropertyChanged += (s, e) => { if (e.PropertyName == "HasPictures") ShowPictures(_vm.HasPictures); };
		}

		/// <summary>
		/// The picture column stays off the grid when no row has a checkin image; it
		/// shows at a height that reads as a picture.
		/// </summary>
		private void ShowPictures(bool aShow)
		{
			colPicture.Visibility = aShow ? Visibility.Visible : Visibility.Collapsed;
			// ClearValue rather than a fixed number, so the grid falls back to its style or
			// default row height when pictures go away.
			if (aShow) grid.RowHeight = 150;
			else grid.ClearValue(DataGrid.RowHeightProperty);
		}

		private void Rows_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// While a refresh is queued, further changes are ignored. RefreshChart resets the flag
			// before filling, so changes that arrive during or after a fill queue a new one.
			if (_chartPending) return;
			_chartPending = true;
			// One refresh per burst of row changes rather than per row added.
			Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(RefreshChart));
		}

		private bool _chartPending;

		private void RefreshChart()
		{
			_chartPending = false;
			SearchChartData.FillCheckIns(chart.Chart, _vm.Rows, chart.Mode);
		}

		private void Print_Click(object sender, RoutedEventArgs e)
		{
			SearchGridPrint.Print(Window.GetWindow(this), T.Get("lblResults"), screen.Results as DataGrid, null, new SearchGridPrintOptions { DocumentName = T.Get("lblCheckIn"), RowColor = o => o is CheckInSearchRow wRow ? PrintColour(wRow.Status) : null });
		}

		/// <summary>
		/// Returns null for white and colourless statuses, so those rows keep the grid
		/// colours; violet prints as a fixed magenta, any other status as its web fore colour.
		/// </summary>
		private static System.Drawing.Color? PrintColour(CheckInResultType aStatus)
		{
			var wStatus = Colors.GetColorWeb(aStatus);
			// Violet is swapped for the fixed colour (206, 61, 206).
			if (wStatus == System.Drawing.Color.Violet) return System.Drawing.Color.FromArgb(206, 61, 206);
			// Alpha 0 is a fully transparent colour, treated like white as "no print colour".
			if (wStatus.A == 0 || wStatus == System.Drawing.Color.White) return null;
			return Colors.GetForeColorWeb(aStatus);
		}

		private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e) { e.Handled = !e.Text.All(char.IsDigit); }

		private void PickMember_Click(object sender, RoutedEventArgs e)
		{
			var wId = BarMemberPickWindow.Ask(Window.GetWindow(this), _user);
			// A cancelled pick (null) or an id of zero or less leaves the number filter untouched.
			if (wId != null && wId.Value > 0) _vm.Number = wId.Value.ToString();
		}

		private void Member_Click(object sender, MouseButtonEventArgs e)
		{
			// Rows without a member id return without setting Handled, so the click keeps
			// bubbling.
			if (!(((sender as FrameworkElement)?.DataContext is CheckInSearchRow wRow) && wRow.MemberId.HasValue)) return;
			e.Handled = true;
			ShellLinks.OpenMember(wRow.MemberId.Value);
		}

		private void Delete_Click(object sender, RoutedEventArgs e) { _vm.Delete(screen.Selected<CheckInSearchRow>()); }

		private void RowMenu(SearchRowMenu m, ConnectedUser u)
		{
			// The final argument gates the item on the AllowCheckInDelete right; with no current
			// employee it counts as not allowed.
			m.Item("btnRemove", "Verwijderen", "Sales/delete2.png", () => _vm.Delete(screen.Selected<CheckInSearchRow>()), true, u.CurrentEmployee?.AllowCheckInDelete ?? false);
		}
	}
}
