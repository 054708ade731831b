/*
 * Lets a user edit the access rules of one subscription at one check-in point, or of one option,
 * as rows of a shared access-details table. ShowForSubscription or ShowForOption builds the window
 * through Open. The window loads the matching table rows into SubscriptionAccessDetailRow
 * wrappers, binds them to the grid and is shown modally. Edits change the wrapped DataRows
 * directly, except times, which stay as text until Save validates them, writes them back and
 * updates the table. Add and Remove change both the table and the grid collection so they stay in
 * step, and every close refreshes the user's cached accesses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
	// Edits when a subscription or option gives access, per day and
	// check-in point. For an option the check-in point is chosen per row;
	// for a subscription it is fixed by the display the window was opened for.
	internal sealed partial class SubscriptionAccessDetailWindow : ConfigWindow
	{
		/// <summary>
		/// Holds only the rows shown in the grid and must mirror this window's DataRows in
		/// _details, so Add and Remove update both.
		/// </summary>
		private readonly ObservableCollection<SubscriptionAccessDetailRow> _rows = new ObservableCollection<SubscriptionAccessDetailRow>();
		private readonly ConnectedUser _user;
		private readonly int _subscriptionId;
		private readonly int _displayId;
		private readonly int _optionId;
		/// <summary>
		/// One table object loads the rows, receives new and deleted rows, and sends every change
		/// in Update.
		/// </summary>
		private readonly SubscriptionAccessDetails _details;

		private SubscriptionAccessDetailWindow(Window aOwner, ConnectedUser aUser, int aSubscriptionId, int aDisplayId, int aOptionId, string aName)
		{
			_user = aUser;
			_subscriptionId = aSubscriptionId;
			_displayId = aDisplayId;
			_optionId = aOptionId;
			_details = new SubscriptionAccessDetails(aUser);
			// Only an option needs the list of check-in points, because a subscription's point is
			// fixed by _displayId.
			if (IsOption)
			{
				// Failing to read the displays is logged and leaves just the empty entry, so the
				// window still opens.
				try
				{
					foreach (ClientDisplay lDisplay in _user.ClientDisplays)
					{
						Displays.Add(new KeyValuePair<int, string>(lDisplay.Id, lDisplay.Description));
					}
				}
				catch (Exception ex)
				{
					DebugLog.Warn("toegangsdetails: klantenschermen: " + ex.Message, "Subscriptions");
				}
			}
			// Displays is filled before the XAML is built, since a List gives no change notice to
			// bindings that read it later.
			InitializeComponent();
			// A hidden or missing owner cannot act as parent, so the window is centred on screen
			// instead.
			if (aOwner != null && aOwner.IsVisible)
			{
				Owner = aOwner;
			}
			else
			{
				WindowStartupLocation = WindowStartupLocation.CenterScreen;
			}
			Present(aName);
			LoadData();
			// The collection is bound only after loading, and SetEmpty runs afterwards, so the
			// empty notice matches the loaded rows.
			grid.ItemsSource = _rows;
			SetEmpty();
			// The cached subscription accesses are refreshed when leaving.
			Closing += (s, e) =>
			{
				try
				{
					_user.SubscriptionAccesses.Refresh();
				}
				catch (Exception ex)
				{
					DebugLog.Warn("toegangsdetails: verversen: " + ex.Message, "Subscriptions");
				}
			};
			// Escape closes the window, unless a text box has the focus.
			PreviewKeyDown += (s, e) =>
			{
				// A focused text box keeps Escape, so leaving a time box does not also close the
				// window.
				if (e.Key == Key.Escape && !(Keyboard.FocusedElement is TextBox))
				{
					e.Handled = true;
					Close();
				}
			};

			// Requests from the base window take the same paths as the buttons.
			SaveRequested += Save;
			AddRequested += Add;
		}

		/// <summary>
		/// Read by Open after ShowDialog returns; set only after a successful update.
		/// </summary>
		public bool Saved { get; private set; }

		/// <summary>
		/// The key is the value stored in day_of_week; Add uses 0, all days, for new entries.
		/// </summary>
		public List<KeyValuePair<int, string>> Days { get; } = new List<KeyValuePair<int, string>>
		{
			new KeyValuePair<int, string>(0, T.Or("lblalldays", "Alle dagen")),
			new KeyValuePair<int, string>(1, T.Or("lblmonday", "Maandag")),
			new KeyValuePair<int, string>(2, T.Or("lbltuesday", "Dinsdag")),
			new KeyValuePair<int, string>(3, T.Or("lblwednesday", "Woensdag")),
			new KeyValuePair<int, string>(4, T.Or("lblthursday", "Donderdag")),
			new KeyValuePair<int, string>(5, T.Or("lblfriday", "Vrijdag")),
			new KeyValuePair<int, string>(6, T.Or("lblsaturday", "Zaterdag")),
			new KeyValuePair<int, string>(7, T.Or("lblsunday", "Zondag")),
			new KeyValuePair<int, string>(8, T.Or("lblweekdays", "Weekdagen")),
			new KeyValuePair<int, string>(9, T.Or("lblweekend", "Weekend")),
		};

		/// <summary>
		/// The leading 0 entry with empty text stands for no check-in point, matching DisplayId,
		/// which stores 0 as DBNull.
		/// </summary>
		public List<KeyValuePair<int, string>> Displays { get; } = new List<KeyValuePair<int, string>>
		{
			new KeyValuePair<int, string>(0, string.Empty),
		};

		/// <summary>
		/// A window opened for a subscription passes 0 as option id, so any positive id means an
		/// option.
		/// </summary>
		private bool IsOption
		{
			get { return _optionId > 0; }
		}

		private void Present(string aName)
		{
			string lObject = IsOption ? T.Or("lblOptionWord", "optie") + " " + aName : aName;
			Title = MemberHeader.WindowTitle(T.Or("tabaccess", "Toegang"), lObject);
			txtIntro.Text = IsOption
				? T.Or("lblAccessOptionIntro", "Wanneer de optie toegang geeft, per dag en check-in punt.")
				: T.Or("lblAccessSubscriptionIntro", "Wanneer het abonnement toegang geeft op dit check-in punt, per dag.");
			txtHelp.Text = T.Or("lblAccessRulesCheckInHelp", "Uitgeschakeld = grijs. Uren als u:mm (bv. 7:00); leeg = geen grens. Bij een abonnementstype vervalt de kolom Check-in punt (dat ligt vast).");
			// An option chooses the check-in point per row; for a subscription
			// the point is fixed.
			grid.Columns[4].Visibility = IsOption ? Visibility.Visible : Visibility.Collapsed;
			// Column 5 is the reverse of column 4, so exactly one of the two is shown.
			grid.Columns[5].Visibility = IsOption ? Visibility.Collapsed : Visibility.Visible;
		}

		private void LoadData()
		{
			// Rows already marked deleted in the shared table are skipped, and Belongs keeps only
			// this window's entries.
			foreach (DataRow lRow in _details.GetData(false).Rows)
			{
				if (lRow.RowState != DataRowState.Deleted && Belongs(lRow))
				{
					_rows.Add(new SubscriptionAccessDetailRow(lRow));
				}
			}
		}

		private bool Belongs(DataRow aRow)
		{
			if (IsOption)
			{
				// A DBNull id fails the int test, so rows without an option never match.
				return aRow["option_id"] is int && (int)aRow["option_id"] == _optionId;
			}
			// A subscription entry must match both the subscription and the check-in point; an
			// entry of the same subscription at another point stays out.
			return aRow["sub_id"] is int && (int)aRow["sub_id"] == _subscriptionId
					&& aRow["display_id"] is int && (int)aRow["display_id"] == _displayId;
		}

		private void SetEmpty()
		{
			txtEmpty.Visibility = _rows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
		}

		// A time box that still has the focus is written to its row first.
		private void CommitEdits()
		{
			// Add, Remove and Save call this first, so text still being typed is normalised and
			// reaches the row before the change or check; "5" becomes "5:00".
			if (Keyboard.FocusedElement is TextBox lBox)
			{
				Normalize(lBox);
				lBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
			}
		}

		private void Grid_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// The row of the focused cell becomes the selected row.
			if (e.NewFocus is FrameworkElement lCell && lCell.DataContext is SubscriptionAccessDetailRow lRow && !ReferenceEquals(grid.SelectedItem, lRow))
			{
				// Keeps the grid selection on the row being typed in, even when a cell gets focus
				// without a row click.
				grid.SelectedItem = lRow;
			}
		}

		private void Time_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// The text before this input decides whether a colon is still allowed.
			string lCurrent = (sender as TextBox)?.Text ?? string.Empty;
			string lText = e.Text ?? string.Empty;
			for (int lIndex = 0; lIndex < lText.Length; lIndex++)
			{
				char lChar = lText[lIndex];
				// Digits and control characters always pass.
				if (char.IsControl(lChar) || char.IsDigit(lChar))
				{
					continue;
				}
				// One colon is allowed; any other character, or a second colon, rejects the whole
				// input, so "7a" cannot be typed but "7:30" can.
				if (lChar != ':' || lCurrent.Contains(":"))
				{
					e.Handled = true;
					return;
				}
			}
		}

		// A bare hour such as "5" becomes "5:00".
		private void Time_LostFocus(object sender, RoutedEventArgs e)
		{
			// Normalising before UpdateSource means the row receives "5:00" rather than "5".
			if (sender is TextBox lBox)
			{
				Normalize(lBox);
				lBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
			}
		}

		private static void Normalize(TextBox aBox)
		{
			string lText = aBox.Text ?? string.Empty;
			// An empty box means no limit and is left as it is.
			if (lText.Length == 0)
			{
				return;
			}
			int lHour;
			// Text of four or more characters with a colon is already h:mm; otherwise a whole
			// number from 0 to 23 gets ":00", so "23" becomes "23:00", while "24" or "7:0" stay
			// unchanged and later fail validation.
			if ((lText.Length < 4 || lText.Contains(":") == false) && int.TryParse(lText, out lHour) && lHour >= 0 && lHour <= 23)
			{
				aBox.Text = lHour + ":00";
			}
		}

		private void Save_Click(object sender, RoutedEventArgs e)
		{
			Save();
		}

		private void Cancel_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		private void Add_Click(object sender, RoutedEventArgs e)
		{
			Add();
		}

		private void RemoveRow_Click(object sender, RoutedEventArgs e)
		{
			// The button sits in a row, so its DataContext is the entry to remove.
			if ((sender as FrameworkElement)?.DataContext is SubscriptionAccessDetailRow lRow)
			{
				Remove(lRow);
			}
		}

		// The new entry gets the subscription and display, or the option,
		// the window was opened for.
		private void Add()
		{
			try
			{
				CommitEdits();
				_details.AddNew();
				// The new entry is taken as the last row in Added state after AddNew; if there is
				// none, the grid is left unchanged.
				DataRow lAdded = _details.GetData(false).Rows.Cast<DataRow>().LastOrDefault(r => r.RowState == DataRowState.Added);
				if (lAdded == null)
				{
					return;
				}
				// Defaults are all days, owner 0 and active, with no times set.
				lAdded["day_of_week"] = 0;
				lAdded["owner_id"] = 0;
				lAdded["active"] = true;
				// These are the fields Belongs checks, so the new row also matches this window's
				// filter.
				if (IsOption)
				{
					lAdded["option_id"] = _optionId;
				}
				else
				{
					lAdded["sub_id"] = _subscriptionId;
					lAdded["display_id"] = _displayId;
				}
				SubscriptionAccessDetailRow lNew = new SubscriptionAccessDetailRow(lAdded);
				_rows.Add(lNew);
				grid.SelectedItem = lNew;
				// Selecting and scrolling show the new row even when the grid is long.
				grid.ScrollIntoView(lNew);
				SetEmpty();
			}
			catch (Exception ex)
			{
				// The full exception goes to the log and only its message to the user; the window
				// stays open.
				DebugLog.Warn("toegangsdetails: toevoegen: " + ex.ToString(), "Subscriptions");
				MessageDialog.Warn(this, ex.Message);
			}
		}

		// The row is marked as deleted and removed on save.
		private void Remove(SubscriptionAccessDetailRow aRow)
		{
			try
			{
				CommitEdits();
				// A row added in this session is detached from the table by Delete; a loaded row
				// stays marked until Update in Save.
				aRow.Row.Delete();
				_rows.Remove(aRow);
				// Selection moves to the last remaining row; with none left, only the empty notice
				// changes.
				SubscriptionAccessDetailRow lPrevious = _rows.LastOrDefault();
				if (lPrevious != null)
				{
					grid.SelectedItem = lPrevious;
				}
				SetEmpty();
			}
			catch (Exception ex)
			{
				DebugLog.Warn("toegangsdetails: verwijderen: " + ex.ToString(), "Subscriptions");
				MessageDialog.Warn(this, ex.Message);
			}
		}

		private void Save()
		{
			CommitEdits();
			// Every row is checked before anything is written, so one bad time blocks the whole
			// save and leaves the table untouched; the first bad row is selected.
			SubscriptionAccessDetailRow lInvalid = _rows.FirstOrDefault(r => r.StartInvalid || r.EndInvalid);
			if (lInvalid != null)
			{
				grid.SelectedItem = lInvalid;
				grid.ScrollIntoView(lInvalid);
				MessageDialog.Warn(this, T.Or("msgInvalidTimeFormat", "Een uur is niet geldig. Gebruik u:mm, bv. 7:00."));
				return;
			}
			try
			{
				foreach (SubscriptionAccessDetailRow lRow in _rows)
				{
					// Times are written only now, as TimeSpan or DBNull.
					lRow.ApplyTimes();
				}
				_details.Update();
				// The cached access details are reloaded on next use.
				_user.SubscriptionAccessesDetails = null;
			}
			catch (Exception ex)
			{
				// On failure the window stays open and Saved stays false, so the user can correct
				// and save again.
				DebugLog.Warn("toegangsdetails: opslaan: " + ex.ToString(), "Subscriptions");
				MessageDialog.Warn(this, ex.Message);
				return;
			}
			// Set before Close, so Open reports true once ShowDialog returns.
			Saved = true;
			Close();
		}

		// Opens the window modally and tells whether it was saved.
		public static bool ShowForSubscription(Window aOwner, ConnectedUser aUser, int aSubscriptionId, int aDisplayId)
		{
			string lName;
			try
			{
				// The display's description names the window; a missing display or failed lookup
				// leaves the name empty.
				lName = aUser.ClientDisplays.FindById(aDisplayId)?.Description ?? string.Empty;
			}
			catch
			{
				lName = string.Empty;
			}
			// Option id 0 makes IsOption false.
			return Open(() => new SubscriptionAccessDetailWindow(aOwner, aUser, aSubscriptionId, aDisplayId, 0, lName), aOwner);
		}

		public static bool ShowForOption(Window aOwner, ConnectedUser aUser, int aOptionId)
		{
			string lName;
			try
			{
				lName = aUser.Options.FindById(aOptionId)?.Description ?? string.Empty;
			}
			catch
			{
				lName = string.Empty;
			}
			// Subscription and display ids are 0, so Belongs filters on option_id alone.
			return Open(() => new SubscriptionAccessDetailWindow(aOwner, aUser, 0, 0, aOptionId, lName), aOwner);
		}

		private static bool Open(Func<SubscriptionAccessDetailWindow> aCreate, Window aOwner)
		{
			SubscriptionAccessDetailWindow lWindow;
			// The wait cursor covers construction, which loads the data; finally resets it on both
			// paths before the dialog appears.
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				lWindow = aCreate();
			}
			catch (Exception ex)
			{
				Mouse.OverrideCursor = null;
				DebugLog.Warn("toegangsdetails: openen: " + ex.ToString(), "Subscriptions");
				// A failed construction is reported and counts as not saved.
				MessageDialog.Warn(aOwner, ex.Message);
				return false;
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
			// ShowDialog blocks until the window closes, so Saved is final here.
			lWindow.ShowDialog();
			return lWindow.Saved;
		}
	}

	// An access entry as the grid edits it; the times are kept as text
	// until the save writes them back to the row.
	internal sealed class SubscriptionAccessDetailRow : INotifyPropertyChanged
	{
		/// <summary>
		/// Raw text of the time boxes, kept apart from the row so invalid input survives until Save
		/// checks it.
		/// </summary>
		private string _start;
		private string _end;

		public SubscriptionAccessDetailRow(DataRow aRow)
		{
			Row = aRow;
			// A DBNull time formats to null, giving an empty box.
			_start = Format(aRow["start_time"]);
			_end = Format(aRow["end_time"]);
		}

		public DataRow Row { get; }

		public event PropertyChangedEventHandler PropertyChanged;

		public bool Active
		{
			// A DBNull flag reads as inactive.
			get { return Row["active"] is bool lValue && lValue; }
			set
			{
				Row["active"] = value;
				Changed(nameof(Active));
			}
		}

		// 0 is stored as no check-in point.
		public int DisplayId
		{
			get { return Row["display_id"] is int lValue ? lValue : 0; }
			set
			{
				Row["display_id"] = value > 0 ? (object)value : DBNull.Value;
				Changed(nameof(DisplayId));
			}
		}

		public int DayOfWeek
		{
			get { return Row["day_of_week"] is int lValue ? lValue : 0; }
			set
			{
				Row["day_of_week"] = value;
				Changed(nameof(DayOfWeek));
			}
		}

		public string Start
		{
			get { return _start; }
			set
			{
				_start = value;
				Changed(nameof(Start));
				// The invalid flag is raised too, so bindings on StartInvalid follow each edit.
				Changed(nameof(StartInvalid));
			}
		}

		public string End
		{
			get { return _end; }
			set
			{
				_end = value;
				Changed(nameof(End));
				Changed(nameof(EndInvalid));
			}
		}

		public bool StartInvalid
		{
			// Computed on every read from the current text.
			get { return !IsValid(_start); }
		}

		public bool EndInvalid
		{
			get { return !IsValid(_end); }
		}

		// Empty, a bare hour or h:mm.
		private static bool IsValid(string aValue)
		{
			if (string.IsNullOrEmpty(aValue))
			{
				return true;
			}
			// Four or more characters with a colon must be exactly hour:minute, so "7:30" passes
			// while "7:60" and "7:3:0" fail; shorter text must be a bare hour, so "7:0" fails.
			if (aValue.Length >= 4 && aValue.Contains(":"))
			{
				string[] lParts = aValue.Split(':');
				return lParts.Length == 2 && int.TryParse(lParts[0], out int lHour) && int.TryParse(lParts[1], out int lMinute)
						&& lHour >= 0 && lHour <= 23 && lMinute >= 0 && lMinute < 60;
			}
			return int.TryParse(aValue, out int lSingle) && lSingle >= 0 && lSingle <= 23;
		}

		// Only the time fields are written back to the row.
		public void ApplyTimes()
		{
			// Setting fields on a deleted row throws, so such rows are skipped.
			if (Row.RowState == DataRowState.Deleted || Row.RowState == DataRowState.Detached)
			{
				return;
			}
			// Parse gives null for empty text, which is stored as DBNull, meaning no limit.
			Row["start_time"] = (object)Parse(_start) ?? DBNull.Value;
			Row["end_time"] = (object)Parse(_end) ?? DBNull.Value;
		}

		private static string Format(object aValue)
		{
			if (aValue is TimeSpan lTime)
			{
				// Only hours and minutes are shown, with minutes padded, so 7 hours 5 minutes
				// becomes "7:05".
				return $"{lTime.Hours}:{lTime.Minutes:00}";
			}
			return null;
		}

		private static TimeSpan? Parse(string aText)
		{
			string lText = aText;
			// A bare hour such as "7" is first turned into "7:00".
			if (!string.IsNullOrEmpty(lText) && int.TryParse(lText, out int lHours) && lHours > 0 && lHours < 23)
			{
				lText = lText + ":00";
			}
			// Text still without a colon, or of three characters or fewer, gives null.
			if (lText != null && lText.Contains(":") && lText.Length > 3)
			{
				try
				{
					// A non-numeric part makes Convert throw, and the catch turns that into null.
					int lHour = Convert.ToInt32(lText.Split(':')[0], CultureInfo.InvariantCulture);
					int lMinute = Convert.ToInt32(lText.Split(':')[1], CultureInfo.InvariantCulture);
					return new TimeSpan(lHour, lMinute, 0);
				}
				catch
				{
				}
			}
			return null;
		}

		private void Changed(string aName)
		{
			// Nothing is raised until the grid has subscribed.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(aName));
		}
	}
}
