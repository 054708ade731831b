/*
 * Shows one editable row per closed period held by _days and saves the whole set at once. Edits
 * are tracked in two places: the local _edited flag for typing, toggles, adds and removes, and
 * _days.IsChanged for values already written through bindings. Save commits the focused time box,
 * calls _days.Update and reloads every row. It then asks the user object to refresh and sends the
 * door rules on a background task. Closing while dirty asks whether to save; if the user declines,
 * _days is reloaded so the unsaved edits are dropped.
 */
using System;
using Drabezo.TorveNo.BusinessLayer;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace TorveNo
{
	/// <summary>
	///     Beher van de feestdagen: periodes dat de club gesloten is, per bereik. Een
	///     feestdag in het verleden toont grijs zoals de opendeurtijden. Opslaan zet
	///     de hele deurregeling opnieuw door.
	/// </summary>
	internal sealed class ClubHolidaysWindow : ConfigWindow
	{
		private readonly ConnectedUser _user;
		private readonly Drabezo.TorveNo.BusinessLayer.Days _days;
		private readonly Button _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
		private readonly StackPanel _list = new StackPanel();
		private List<KeyValuePair<int, string>> _clubItems = new List<KeyValuePair<int, string>>();
		private GridLength[] _widths;
		/// <summary>
		/// Once set, Changed stops re-checking the save button, because the button has already been
		/// enabled by MarkEdited.
		/// </summary>
		private bool _edited;
		/// <summary>
		/// Set only after a successful Save, so the Closing handler skips its dirty check and its
		/// prompt.
		/// </summary>
		private bool _closing;
		public bool Saved { get; private set; }

		public ClubHolidaysWindow(Window aOwner, ConnectedUser aUser)
		{
			_user = aUser;
			_days = aUser.Days;
			string lTitle = T.Or("lblholidays", "Feestdagen");
			try
			{
				// A non-blank title from _days replaces the translated default; any exception
				// keeps the default.
				string lAccess = _days.ScreenTitle();
				if (!string.IsNullOrWhiteSpace(lAccess)) lTitle = lAccess;
			}
			catch { }
			CouponScreenParts.InitWindow(this, aOwner, lTitle, 900, 560, "Settings/preferences.ico");
			MinWidth = 760;
			MinHeight = 400;
			ContentScrolls = false;
			// Clubs are loaded before any row is built because every row's club combo is filled
			// from _clubItems.
			LoadClubs();
			CommandBar = BuildCommandBar();
			Content = Build(Subtitle());
			RefreshData();
			// Saves only while the save button is enabled, so nothing is written when no change
			// was detected.
			SaveRequested += () => { if (_save.IsEnabled && Save()) Close(); };
			Closing += (s, e) =>
			{
				if (Saved || _closing) return;
				// Commits a typed time that has not yet lost focus, so it counts toward the dirty
				// check below.
				CommitEdits();
				bool lDirty = _edited;
				try { lDirty = lDirty || _days.IsChanged; } catch { }
				if (lDirty && MessageDialog.Ask(this, T.Get("msgSaveChanges")))
				{
					// A failed save cancels the close, so the user's edits stay on screen.
					if (!Save()) { e.Cancel = true; return; }
				}
				else if (lDirty)
				{
					// Declining the prompt reloads _days, discarding the changes that bindings
					// have already written into it.
					try { _days.Refresh(); }
					catch (Exception x) { DebugLog.Warn("feestdagen: verversen: " + x.Message, "Settings"); }
				}
			};
		}

		private UIElement BuildCommandBar()
		{
			_save.Click += (s, e) => { if (Save()) Close(); };
			Button lCancel = ConfigCode.TextButton(T.Or("btnNeoCancel", "Annuleren"));
			lCancel.Click += (s, e) => Close();
			Button lAdd = ClubRuleList.AddButton(T.Or("btnAddHoliday", "Feestdag"));
			lAdd.Click += (s, e) => Add();
			return ClubRuleList.CommandBar(new UIElement[] { _save, lCancel }, new UIElement[] { lAdd });
		}

		private string Subtitle()
		{
			string lAccess = null;
			try { lAccess = _days?.ScreenSubtitle(); }
			catch { }
			return string.IsNullOrWhiteSpace(lAccess)
				? T.Or("lblHolidaysSubtitle", "Periodes dat de club gesloten is; met uren = enkel tussen die uren.")
				: lAccess;
		}

		private UIElement Build(string aSubtitle)
		{
			// Seven columns, matching the seven header labels and the seven controls BuildRow
			// places in each row; the empty last label heads the delete-button column.
			_widths = new[] { new GridLength(1, GridUnitType.Star), new GridLength(130), new GridLength(130), new GridLength(80), new GridLength(80), new GridLength(64), new GridLength(28) };
			var lLabels = new[] { T.Or("lblClub", "Club"), T.Or("lblFrom", "Van"), T.Or("lblTo", "Tot"), T.Or("lblstart", "Start"), T.Or("lblend", "Einde"), T.Or("lblEveryYear", "Elk jaar"), string.Empty };
			string lHelp = T.Or("msgHolidaysHelp", "Voorbije periodes zijn grijs. Leeg uur = hele dag. Opslaan zet de deurregels opnieuw door.");
			return ClubRuleList.Layout(aSubtitle, ClubRuleList.Header(_widths, lLabels), _list, lHelp);
		}

		private void LoadClubs()
		{
			try
			{
				// Each club row gives its owner number as the key and its name as the text. An
				// exception only logs, leaving the list partly filled or empty.
				foreach (DataRow lRow in _user.Clubs.GetData(true).Rows)
					_clubItems.Add(new KeyValuePair<int, string>(Convert.ToInt32(lRow["owner"], CultureInfo.InvariantCulture), Convert.ToString(lRow["name"], CultureInfo.CurrentCulture)));
			}
			catch (Exception x) { DebugLog.Warn("feestdagen: clubs: " + x.Message, "Settings"); }
		}

		private UIElement BuildRow(Day aDay)
		{
			var lClub = ClubRuleList.Combo(_clubItems, aDay, nameof(Day.OwnerId));
			lClub.SelectionChanged += (s, e) => Changed();
			var lFrom = ClubRuleList.Date(aDay, nameof(Day.ValidFrom));
			lFrom.SelectedDateChanged += (s, e) => Changed();
			var lUntil = ClubRuleList.Date(aDay, nameof(Day.ValidUntil));
			var lStart = TimeBox(aDay, nameof(Day.StartTimeText));
			var lEnd = TimeBox(aDay, nameof(Day.EndTimeText));
			var lYearly = new CheckBox
			{
				IsChecked = aDay.IsYearly,
				VerticalAlignment = VerticalAlignment.Center,
				ToolTip = T.Or("lblEveryYear", "Elk jaar")
			};
			lYearly.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSwitch");
			lYearly.Click += (s, e) => { aDay.IsYearly = lYearly.IsChecked == true; MarkEdited(); };
			Button lDelete = ClubRuleList.BinButton();
			lDelete.Click += (s, e) => Remove(aDay);
			Border lRow = ClubRuleList.Row(_widths, new UIElement[] { lClub, lFrom, lUntil, lStart, lEnd, lYearly, lDelete });
			// A period whose end date has passed is shown at half opacity.
			lRow.Opacity = Expired(aDay) ? 0.5 : 1d;
			// Een nieuwe einddatum maakt de periode mogelijk weer toekomstig.
			lUntil.SelectedDateChanged += (s, e) =>
			{
				// Posted to the dispatcher, so Expired is evaluated after this handler has
				// returned rather than during the date change.
				Dispatcher.BeginInvoke((Action)(() => lRow.Opacity = Expired(aDay) ? 0.5 : 1d));
				Changed();
			};
			return lRow;
		}

		/// <summary>
		///     Een periode is voorbij wanneer de einddatum in het verleden ligt; een
		///     volledig oude tegel toont verdoofd.
		/// </summary>
		private static bool Expired(Day aDay)
		{
			// A period ending yesterday is expired, one ending today is not, and a period with no
			// end date is never expired.
			return aDay.ValidUntil.HasValue && aDay.ValidUntil.Value < DateTime.Today;
		}

		private TextBox TimeBox(Day aDay, string aPath)
		{
			TextBox lBox = ClubRuleList.Time(aDay, aPath, false);
			// Any keystroke marks the window as edited at once, while the bound value is only
			// pushed when the box loses focus.
			lBox.PreviewTextInput += (s, e) => MarkEdited();
			lBox.LostKeyboardFocus += (s, e) => CommitTime(lBox);
			return lBox;
		}

		/// <summary>
		///     Zet de ingevoerde tijd door naar de Day-entiteit.
		/// </summary>
		private void CommitTime(TextBox aBox)
		{
			BindingExpression lExpression = aBox.GetBindingExpression(TextBox.TextProperty);
			if (lExpression == null) return;
			// Writes the text into the Day, then reads it back so the box shows the value as the
			// Day now holds it.
			lExpression.UpdateSource();
			lExpression.UpdateTarget();
			Changed();
		}

		private void RefreshData()
		{
			try
			{
				_days.Refresh();
				Bind();
			}
			catch (Exception x)
			{
				DebugLog.Warn("feestdagen: laden: " + x, "Settings");
				MessageDialog.Warn(this, x.Message);
			}
			// After a reload, local edits no longer count, so the save button follows
			// _days.IsChanged alone.
			_edited = false;
			SetButtons();
		}

		private void Bind()
		{
			var lDays = _days.Items.ToList();
			ShowRows(lDays);
		}

		private void ShowRows(System.Collections.Generic.IEnumerable<Day> aDays)
		{
			_list.Children.Clear();
			foreach (Day lDay in aDays) _list.Children.Add(BuildRow(lDay));
		}

		private void CommitEdits()
		{
			if (Keyboard.FocusedElement is TextBox lTime && ClubRuleList.IsTime(lTime))
				CommitTime(lTime);
			// Clears focus only when it sits inside this window, so the focused control loses
			// keyboard focus before the caller reads or saves data.
			if (Keyboard.FocusedElement is Visual lFocus && IsAncestorOf(lFocus))
				Keyboard.ClearFocus();
		}

		private void SetButtons()
		{
			bool lDbDirty;
			// If the change check throws, it is treated as no change.
			try { lDbDirty = _days.IsChanged; } catch { lDbDirty = false; }
			_save.IsEnabled = lDbDirty || _edited;
			RecordState = _save.IsEnabled ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
		}

		private void Changed()
		{
			if (_edited) return;
			// Deferred, so the button state is read after this event has been handled; it is
			// re-checked inside in case MarkEdited ran first.
			Dispatcher.BeginInvoke((Action)(() => { if (!_edited) SetButtons(); }));
		}

		private void MarkEdited()
		{
			_edited = true;
			_save.IsEnabled = true;
			RecordState = ConfigRecordState.Dirty;
		}

		private bool Save()
		{
			CommitEdits();
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				_days.Update();
				// Reloading after the update rebuilds the rows and resets _edited.
				RefreshData();
				try { _user.RefreshMyTorveNo("DAYS"); }
				catch (Exception x) { DebugLog.Warn("feestdagen: mycp: " + x.Message, "Settings"); }
				// The door rules are sent only after the update has succeeded.
				PushAccessGates(_user);
			}
			catch (Exception x)
			{
				Mouse.OverrideCursor = null;
				DebugLog.Warn("feestdagen: opslaan: " + x, "Settings");
				MessageDialog.Warn(this, x.Message);
				return false;
			}
			finally { Mouse.OverrideCursor = null; }
			Saved = true;
			// Lets the Close call that follows a save skip the unsaved-changes prompt.
			_closing = true;
			return true;
		}

		internal static void PushAccessGates(ConnectedUser aUser)
		{
			string lToken;
			// Reads the token for the current club, or for club 0 when there is none; an exception
			// or a null result yields an empty string.
			try { lToken = aUser.GetParameterValue("web_interface_token", aUser.CurrentClub?.Id ?? 0) ?? string.Empty; }
			catch { lToken = string.Empty; }
			// Fire and forget: the caller does not wait, and failures are only logged.
			Task.Run(async () =>
			{
				try { await new ClubAccessGates(aUser).GetClubAccessGates(lToken).ConfigureAwait(false); }
				catch (Exception x) { DebugLog.Warn("toegangscontrole: doorsturen: " + x.Message, "Settings"); }
			});
		}

		private void Add()
		{
			try
			{
				CommitEdits();
				// The new Day is added to _days, then all rows are rebuilt from its items.
				_days.AddNew();
				Bind();
				ClubRuleList.FocusLast(_list);
				MarkEdited();
			}
			catch (Exception x)
			{
				DebugLog.Warn("feestdagen: toevoegen: " + x, "Settings");
				MessageDialog.Warn(this, x.Message);
			}
		}

		private void Remove(Day aDay)
		{
			try
			{
				CommitEdits();
				// A null Day or an id of zero or below is ignored, and a false result from Delete
				// also leaves the rows and edit state unchanged.
				if (aDay == null || aDay.Id <= 0) return;
				if (!_days.Delete(aDay.Id)) return;
				Bind();
				MarkEdited();
			}
			catch (Exception x)
			{
				DebugLog.Warn("feestdagen: verwijderen: " + x, "Settings");
				MessageDialog.Warn(this, x.Message);
			}
		}
	}
}
