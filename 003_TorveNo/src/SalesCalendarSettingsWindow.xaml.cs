/*
 * Edits the settings of one sales calendar of the current club through the calendar object:
 * description, start and stop time, time slot, mirrors and the employees linked to it. The
 * constructor picks the club's first calendar or adds an empty one, builds a command bar and two
 * stacked tab pages, then LoadData fills every control from the calendar. LoadData sets
 * _employeesUnread and _mirrorsUnread when a part cannot be read, and Save then leaves that stored
 * part alone. Save checks the description and both times before writing anything, then updates the
 * calendar, applies the mirror differences and replaces the employee list. Empty clears the
 * calendar after a question and keeps the window open.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Drabezo.TorveNo.DataLayer;
using MahApps.Metro.IconPacks;
using Calendar = Drabezo.TorveNo.BusinessLayer.Sales.Calendar;

namespace TorveNo
{
	/// <summary>
	/// Venster met de instellingen van de saleskalender: omschrijving, uren, tijdsinterval, spiegels en personeel.
	/// De instellingen gaan rechtstreeks naar de database.
	/// </summary>
	internal sealed class SalesCalendarSettingsWindow : ConfigWindow
	{
		#region EIGENSCHAPPEN

		/// <summary>
		/// True als de instellingen opgeslagen werden of de kalender geleegd werd.
		/// </summary>
		public bool Saved { get; private set; }

		/// <summary>
		/// True als de kalender geleegd werd.
		/// </summary>
		public bool Emptied { get; private set; }

		#endregion

		#region OPEN BARE

		/// <summary>
		/// Of de instellingen geopend mogen worden: een aangemelde medewerker met het recht op de
		/// saleskalender-instellingen.
		/// </summary>
		public static bool CanOpen(ConnectedUser aUser)
		{
			// A null user or a missing current employee gives false, and so does an employee id of
			// 0.
			var lEmployee = aUser?.CurrentEmployee;
			return lEmployee != null && lEmployee.EmployeeId != 0 && lEmployee.AllowSalesSettings;
		}

		#endregion

		#region PRIVATE

		private readonly ConnectedUser _user;
		private readonly Calendar _calendar;
		/// <summary>
		/// Holds one row per employee of the club or without club. The grid shows it through
		/// _employeeView, but Save reads the whole collection, including rows the filter hides.
		/// </summary>
		private readonly ObservableCollection<SalesCalendarSettingsEmployeeRow> _employees = new ObservableCollection<SalesCalendarSettingsEmployeeRow>();
		/// <summary>
		/// Starts true, so the employee grid opens filtered. The filter button flips it.
		/// </summary>
		private bool _onlyActive = true;
		private ICollectionView _employeeView;
		/// <summary>
		/// Set by LoadData when either the calendar's employees or the club's employee rows could
		/// not be read. Save then skips replacing the stored employees.
		/// </summary>
		private bool _employeesUnread;
		/// <summary>
		/// Set when filling the mirror combos fails. Save then skips SaveMirrors.
		/// </summary>
		private bool _mirrorsUnread;

		// pagina-elementen
		private readonly Button _save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
		/// <summary>
		/// Build sets the caption, and LoadData enables the button only for employees with the
		/// sales right.
		/// </summary>
		private readonly Button _empty = ConfigCode.TextButton(null);
		private readonly TextBox _description = new TextBox();
		/// <summary>
		/// Shows the calendar id in square brackets next to the description.
		/// </summary>
		private readonly TextBlock _id = new TextBlock();
		private readonly TextBox _from = new TextBox();
		private readonly TextBox _to = new TextBox();
		private readonly ComboBox _slot = new ComboBox();
		private readonly MultiSelectCombo _mirrorSales = new MultiSelectCombo();
		private readonly MultiSelectCombo _mirrorPlanner = new MultiSelectCombo();
		private readonly DataGrid _grid = new DataGrid();
		private readonly RadioButton _settingsTab = new RadioButton();
		private readonly RadioButton _employeesTab = new RadioButton();
		private readonly TextBlock _employeesCaption = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
		private readonly TextBlock _filterCaption = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
		private readonly PackIconLucide _filterIcon = new PackIconLucide
		{
			Width = 14, Height = 14, Margin = new Thickness(0, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center
		};
		/// <summary>
		/// Both pages sit in one Grid. ShowTab collapses the page whose tab is not chosen.
		/// </summary>
		private FrameworkElement _settingsPage;
		private FrameworkElement _employeesPage;

		#endregion

		#region CONSTRUCTIE

		/// <summary>
		/// Opent de eerste saleskalender van de club, of maakt er een nieuwe aan als er nog geen is.
		/// </summary>
		public SalesCalendarSettingsWindow(Window aOwner, ConnectedUser aUser)
		{
			_user = aUser;
			// Without a current club, id 0 is used both to look up and to add the calendar.
			var lClubId = aUser.CurrentClub?.Id ?? 0;
			var lFactory = new CalendarFactory(aUser);
			var lCalendars = lFactory.GetCalendars(lClubId);
			// With no calendar for the club, a new one with an empty description is added, so the
			// window always has a calendar to edit. Save sets its owner while its Id is still 0.
			_calendar = lCalendars.Count > 0 ? lCalendars[0] : lFactory.Add(string.Empty, lClubId);

			Owner = aOwner;
			var lDesc = SafeDescription();
			// A new calendar has an empty description, so the title falls back to the translated
			// calendar caption.
			Title     = lDesc.Length > 0 ? lDesc : T.Or("btncalendar", "Kalender");

			Width = 780; Height = 580; MinWidth = 640; MinHeight = 420;
			WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
			// A missing icon resource must not stop the window from opening.
			try { Icon = AppIcons.Source("Settings/preferences.ico"); } catch { /* icoon optioneel */ }

			// de pagina's scrollen zelf
			ContentScrolls = false;
			// Build must run before LoadData, because LoadData fills controls and a grid that
			// Build has placed.
			Content = Build();
			LoadData();
			// SaveRequested comes from the base window and runs the same Save as the button.
			SaveRequested += Save;
			// Escape closes without saving, so Saved stays false.
			PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
			// Once the window is shown, the caret goes to the end of the loaded description.
			Loaded += (s, e) => { _description.Focus(); _description.CaretIndex = _description.Text.Length; };
		}

		private string SafeDescription()
		{
			// Any failure reading the description gives an empty string. The title, the form and
			// the Empty question all use this method.
			try { return _calendar.Description ?? string.Empty; } catch { return string.Empty; }
		}

		#endregion

		#region OPBOUW

		private UIElement Build()
		{
			// opdrachtbalk
			var lBar = new StackPanel { Orientation = Orientation.Horizontal };
			_save.IsEnabled = true;
			_save.Click += (s, e) => Save();
			lBar.Children.Add(_save);
			var lCancel = ConfigCode.TextButton(T.Or("btnNeoCancel", "Annuleren"));
			lCancel.Click += (s, e) => Close();
			lBar.Children.Add(lCancel);
			lBar.Children.Add(ConfigCode.Sep());
			_empty.Content = IconText(new PackIconLucide { Kind = PackIconLucideKind.Eraser, Width = 14, Height = 14 },
									  T.Or("BTNEMPTY", "Alles legen"));
			_empty.Click  += (s, e) => Empty();
			lBar.Children.Add(_empty);
			CommandBar = lBar;

			var lTabBar = new StackPanel { Orientation = Orientation.Horizontal };
			lTabBar.Children.Add(Tab(_settingsTab, new TextBlock { Text = T.Or("chkSettings", "Instellingen") }));
			lTabBar.Children.Add(Tab(_employeesTab, _employeesCaption));
			Tabs = lTabBar;

			var lPages = new Grid();
			_settingsPage  = BuildSettingsPage();
			_employeesPage = BuildEmployeesPage();
			lPages.Children.Add(_settingsPage);
			lPages.Children.Add(_employeesPage);
			// Checking one tab unchecks the other because they share a group name, so one Checked
			// handler per tab is enough to switch pages.
			_settingsTab.Checked += (s, e) => ShowTab();
			_employeesTab.Checked += (s, e) => ShowTab();
			_settingsTab.IsChecked = true;
			ShowTab();
			return lPages;
		}

		private static StackPanel IconText(FrameworkElement aIcon, string aText)
		{
			var lPanel = new StackPanel { Orientation = Orientation.Horizontal };
			// The icon's margin and alignment are overwritten so every icon-and-text pair lines up
			// the same way.
			aIcon.Margin = new Thickness(0, 0, 6, 0);
			aIcon.VerticalAlignment = VerticalAlignment.Center;
			lPanel.Children.Add(aIcon);
			lPanel.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center });
			return lPanel;
		}

		/// <summary>Tab-knop in de stijl van een configuratiepagina.</summary>
		private static RadioButton Tab(RadioButton aTab, TextBlock aCaption)
		{
			aTab.SetResourceReference(StyleProperty, "ConfigTab");
			// The shared group name makes the two tab buttons mutually exclusive.
			aTab.GroupName = "salescalendarsettingstabs";
			aCaption.SetResourceReference(StyleProperty, "ConfigTabText");
			aTab.Content = aCaption;
			return aTab;
		}

		/// <summary>De actieve tab wordt getoond - de andere pagina klapt dicht.</summary>
		private void ShowTab()
		{
			// IsChecked is a nullable bool, so only an explicit true shows the employees page.
			// False or null shows the settings page.
			var lEmployees = _employeesTab.IsChecked == true;
			if (_settingsPage != null) _settingsPage.Visibility = lEmployees ? Visibility.Collapsed : Visibility.Visible;
			if (_employeesPage != null) _employeesPage.Visibility = lEmployees ? Visibility.Visible : Visibility.Collapsed;
		}

		private static TextBlock FormLabel(string aText, bool aMain = false)
		{
			var lLabel = new TextBlock { Text = aText };
			// aMain picks the main label style, which is used only for the required description.
			lLabel.SetResourceReference(StyleProperty, aMain ? "ConfigLabelMain" : "ConfigLabel");
			return lLabel;
		}

		/// <summary>Veld in het raster, over het opgegeven aantal kolommen.</summary>
		private static TField Field<TField>(TField aField, int aSpan) where TField : UIElement
		{
			// ConfigForm reads this span to lay the field over that many columns.
			ConfigForm.SetSpan(aField, aSpan);
			return aField;
		}

		private FrameworkElement BuildSettingsPage()
		{
			var lForm = new ConfigForm { HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
			lForm.Children.Add(new ConfigSection { Text = T.Or("lblgeneral", "Algemeen") });

			_description.SetResourceReference(StyleProperty, "ConfigText");
			_description.MaxLength = 50;
			// Capitalises the first character typed into an empty description.
			_description.PreviewTextInput += Description_PreviewTextInput;
			// de markering van het ontbrekende veld verdwijnt zodra er tekst is
			_description.TextChanged += (s, e) => { if (_description.Text.Length > 0) _description.Tag = null; };
			var lDescLabel = FormLabel(T.Or("lblDescription", "Omschrijving"), aMain: true);
			// A styled " *" run after the label marks the description as required.
			var lRequired = new System.Windows.Documents.Run(" *");
			lRequired.SetResourceReference(FrameworkContentElement.StyleProperty, "ConfigRequired");
			lDescLabel.Inlines.Add(lRequired);
			lForm.Children.Add(lDescLabel);
			lForm.Children.Add(Field(_description, 3));
			_id.SetResourceReference(StyleProperty, "ConfigNote");
			_id.Margin = new Thickness(4, 0, 0, 0);
			lForm.Children.Add(Field(_id, 1));

			// uren op de minuut nauwkeurig
			foreach (var lTimeBox in new[] { _from, _to })
			{
				lTimeBox.SetResourceReference(StyleProperty, "ConfigText");
				// Five characters is enough for a time such as "23:59".
				lTimeBox.MaxLength = 5;
				lTimeBox.HorizontalContentAlignment = HorizontalAlignment.Center;
				lTimeBox.PreviewKeyDown += Time_PreviewKeyDown;
				lTimeBox.LostFocus += Time_LostFocus;
				InputFilter.SetMode(lTimeBox, InputFilterMode.Time);
			}
			lForm.Children.Add(FormLabel(T.Or("lblFrom", "Van")));
			lForm.Children.Add(Field(_from, 1));
			lForm.Children.Add(FormLabel(T.Or("lblTo", "Tot")));
			lForm.Children.Add(Field(_to, 1));

			// tijdsinterval
			_slot.SetResourceReference(StyleProperty, "ConfigCombo");
			// The combo items follow the order of Slots, so LoadData and Save map the selected
			// index straight to a Slots entry.
			foreach (var lSlot in Slots) _slot.Items.Add(lSlot.Label);
			lForm.Children.Add(FormLabel(T.Or("lblTimespan", "Tijdsinterval")));
			lForm.Children.Add(Field(_slot, 1));
			var lMinute = new TextBlock { Text = "min" };
			lMinute.SetResourceReference(StyleProperty, "ConfigNote");
			lForm.Children.Add(Field(lMinute, 1));

			// spiegels naar andere saleskalenders en kalendergroepen
			lForm.Children.Add(FormLabel(T.Or("lblmirrorleads", "Mirror Leads")));
			lForm.Children.Add(Field(_mirrorSales, 4));
			lForm.Children.Add(FormLabel(T.Or("lblMirrors", "Mirror Calendars")));
			lForm.Children.Add(Field(_mirrorPlanner, 4));

			// With Focusable false, the scroll viewer stays out of the keyboard tab order.
			return new ScrollViewer
			{
				Content                       = lForm,
				VerticalScrollBarVisibility   = ScrollBarVisibility.Auto,
				HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
				Focusable                     = false
			};
		}

		private FrameworkElement BuildEmployeesPage()
		{
			// personeel - standaard alleen de actieve medewerkers
			var lTable = new DockPanel();
			var lTool = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
			DockPanel.SetDock(lTool, Dock.Top);
			var lFilter = ConfigCode.TextButton(null);
			var lFilterStack = new StackPanel { Orientation = Orientation.Horizontal };
			lFilterStack.Children.Add(_filterIcon);
			lFilterStack.Children.Add(_filterCaption);
			lFilter.Content = lFilterStack;
			// Toggles between the active filter and no filter. ApplyEmployeeFilter then refreshes
			// the view and updates the button's caption and icon.
			lFilter.Click += (s, e) => { _onlyActive = !_onlyActive; ApplyEmployeeFilter(); };
			lTool.Children.Add(lFilter);
			// menu om alle medewerkers te selecteren of te deselecteren
			var lSelect = ConfigCode.IconButton(PackIconLucideKind.CircleCheck, T.Or("lblSelectAll", "Alles selecteren"));
			var lMenu = new ContextMenu();
			var lAll = new MenuItem { Header = T.Or("lblSelectAll", "Alles selecteren"), Icon = new PackIconLucide { Kind = PackIconLucideKind.CheckCheck, Width = 14, Height = 14 } };
			lAll.Click += (s, e) => SetAllEmployees(true);
			var lNone = new MenuItem { Header = T.Or("lbldeselect", "Niets selecteren"), Icon = new PackIconLucide { Kind = PackIconLucideKind.Square, Width = 14, Height = 14 } };
			lNone.Click += (s, e) => SetAllEmployees(false);
			lMenu.Items.Add(lAll);
			lMenu.Items.Add(lNone);
			// A plain click opens the menu below the button, so it does not depend on a right
			// click.
			lSelect.Click += (s, e) => { lMenu.PlacementTarget = lSelect; lMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom; lMenu.IsOpen = true; };
			lTool.Children.Add(lSelect);
			lTable.Children.Add(lTool);

			_grid.AutoGenerateColumns = false;
			_grid.CanUserAddRows = false;
			_grid.CanUserDeleteRows = false;
			// IsReadOnly blocks cell editing. The checkbox lives in the cell template and writes
			// Included through its own two-way binding.
			_grid.IsReadOnly = true;
			_grid.SelectionMode = DataGridSelectionMode.Single;
			_grid.HeadersVisibility = DataGridHeadersVisibility.Column;
			var lCheckFactory = new FrameworkElementFactory(typeof(CheckBox));
			lCheckFactory.SetResourceReference(StyleProperty, "ExeCheckBox");
			lCheckFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
			lCheckFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
			// With UpdateSourceTrigger.PropertyChanged, each click on a checkbox is written to the
			// row at once.
			lCheckFactory.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty,
									 new Binding("Included") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
			_grid.Columns.Add(new DataGridTemplateColumn
			{
				Header = string.Empty,
				CellTemplate = new DataTemplate { VisualTree = lCheckFactory },
				Width = 44,
				SortMemberPath = "Included"
			});
			// niet-actieven grijs
			var lNameStyle = new Style(typeof(TextBlock));
			lNameStyle.Setters.Add(new Setter(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center));
			// Rows whose Active is false show their name in light grey.
			var lInactive = new DataTrigger { Binding = new Binding("Active"), Value = false };
			lInactive.Setters.Add(new Setter(TextBlock.ForegroundProperty, Brushes.LightGray));
			lNameStyle.Triggers.Add(lInactive);
			_grid.Columns.Add(new DataGridTextColumn
			{
				Header  = T.Or("lblname", "Naam"),
				Binding = new Binding("Name"),
				Width   = new DataGridLength(1, DataGridLengthUnitType.Star),
				ElementStyle = lNameStyle
			});

			lTable.Children.Add(ConfigCode.GridCard(_grid));
			return lTable;
		}

		#endregion

		#region DATA

		private void LoadData()
		{
			var lDescription = SafeDescription();
			// For example, calendar id 12 shows as "[12]".
			_id.Text                  = string.Format("[{0}]", _calendar.Id);
			_description.Text         = lDescription;
			// Hours and minutes become a TimeSpan and then text. For example, 9 and 5 give "9:05".
			_from.Text                = TimeText(new TimeSpan(_calendar.StartHour, _calendar.StartMinute, 0));
			_to.Text                  = TimeText(new TimeSpan(_calendar.StopHour, _calendar.StopMinute, 0));
			// A stored Timespan that is not in Slots gives index -1, which leaves the combo empty.
			// Save then keeps the stored value.
			var lIndex = Array.FindIndex(Slots, s => s.Value == _calendar.Timespan);
			_slot.SelectedIndex = lIndex;
			PopulateMirrorCombos();

			// het personeel van de kalender
			var lClubId   = _user.CurrentClub?.Id ?? 0;
			var lReached  = 0;
			HashSet<int> lIncluded;
			try
			{
				// If the employees cannot be read, the count stays 0 and nobody is marked
				// included; saving then leaves the calendar's employees as they are stored.
				var lCurrent = _calendar.Employees.ToList();
				lReached     = lCurrent.Count;
				lIncluded    = new HashSet<int>(lCurrent.Select(e => e.EmployeeId));
			}
			catch (Exception lEx)
			{
				DebugLog.Warn("saleskalender-instellingen: personeel kalender: " + lEx.Message, "SalesCalendar");
				lIncluded = new HashSet<int>();
				_employeesUnread = true;
			}
			// het aantal personeelsleden van de kalender in de tab
			_employeesCaption.Text = string.Format("{0} ({1})", T.Or("BTNEMPLOYEES", "Personeel"), lReached);

			// alle personeelsleden van de club of zonder club
			try
			{
				// GetData(false) supplies the rows. Deleted rows and ids of 0 or less are skipped.
				foreach (DLEmployee.STEMPRow lRow in _user.Employees.GetData(false).Rows)
				{
					if (lRow.RowState == System.Data.DataRowState.Deleted || lRow.emp_id <= 0) continue;
					// With no current club, lClubId is 0, so only rows without a club remain.
					if (lRow.home_owner_id != 0 && lRow.home_owner_id != lClubId) continue;
					Employee lEmployee = null;
					// If the employee cannot be found, the row still appears with its name but
					// counts as inactive, so the active filter hides it unless it is included.
					try { lEmployee = _user.Employees.FindById(lRow.emp_id); } catch { /* naam volstaat */ }
					_employees.Add(new SalesCalendarSettingsEmployeeRow
					{
						EmpId    = lRow.emp_id,
						Name     = Convert.ToString(lRow["fullname"], CultureInfo.CurrentCulture),
						Active   = lEmployee != null && lEmployee.Active,
						Included = lIncluded.Contains(lRow.emp_id)
					});
				}
			}
			catch (Exception lEx)
			{
				DebugLog.Warn("saleskalender-instellingen: personeel: " + lEx.Message, "SalesCalendar");
				_employeesUnread = true;
			}
			// The default view carries the filter, so the grid and SetAllEmployees see the same
			// rows.
			_employeeView      = CollectionViewSource.GetDefaultView(_employees);
			_grid.ItemsSource  = _employeeView;
			ApplyEmployeeFilter();
			// legen alleen met salesrecht
			_empty.IsEnabled = _user.CurrentEmployee?.AllowSales ?? false;
		}

		private void PopulateMirrorCombos()
		{
			try
			{
				// kalendergroepen en de andere saleskalenders, op omschrijving
				foreach (var lGroup in _user.CalendarGroups.CalendarGroupList.OrderBy(g => g.Description))
					_mirrorPlanner.Items.Add(new MultiSelectItem { Id = lGroup.Id, Text = lGroup.Description });
				// The calendar being edited is left out of its own mirror choices.
				foreach (var lCal in _user.SalesCalendars.Where(c => c.Id != _calendar.Id).OrderBy(c => c.Description))
					_mirrorSales.Items.Add(new MultiSelectItem { Id = lCal.Id, Text = lCal.Description });

				var lPlannerSel = _calendar.Mirrors.PlannerCalendarIds.ToList();
				// de gekoppelde kalendergroep telt ook als geselecteerde spiegel
				if (_calendar.LinkedCalGroupId > 0 && !lPlannerSel.Contains(_calendar.LinkedCalGroupId))
					lPlannerSel.Add(_calendar.LinkedCalGroupId);
				// Select takes the ids as objects. For example, stored planner mirrors {4} and
				// linked group 7 select both 4 and 7.
				_mirrorPlanner.Select(lPlannerSel.Cast<object>());
				_mirrorSales.Select(_calendar.Mirrors.SalesCalendarIds.Cast<object>());
			}
			catch (Exception lEx)
			{
				// A failure at any point, even after some items were added, marks the mirrors
				// unread, so nothing from the combos is saved.
				DebugLog.Warn("saleskalender-instellingen: spiegels: " + lEx.Message, "SalesCalendar");
				_mirrorsUnread = true;
			}
		}

		/// <summary>'Actief' toont alleen actieve of geselecteerde medewerkers, 'Geen filter' toont iedereen.</summary>
		private void ApplyEmployeeFilter()
		{
			if (_employeeView != null)
			{
				// A ticked but inactive row stays visible, so the active filter never hides a
				// selection. A null filter shows every row.
				_employeeView.Filter = _onlyActive
					? o => o is SalesCalendarSettingsEmployeeRow lRow && (lRow.Included || lRow.Active)
					: (Predicate<object>)null;
				_employeeView.Refresh();
			}

			// The caption and icon follow _onlyActive even when the view does not exist yet.
			_filterCaption.Text  = _onlyActive ? T.Or("CHKACTIVE", "Actief") : T.Or("btnNoFilter", "Geen filter");
			_filterIcon.Kind     = _onlyActive ? PackIconLucideKind.Filter : PackIconLucideKind.FilterX;
		}

		/// <summary>Zet alle getoonde medewerkers aan of uit.</summary>
		private void SetAllEmployees(bool aSelected)
		{
			if (_employeeView == null) return;

			// Only rows that pass the current filter change; hidden rows keep their Included
			// value, which Save still writes. ToList takes a snapshot before the values change.
			foreach (SalesCalendarSettingsEmployeeRow lRow in _employeeView.Cast<SalesCalendarSettingsEmployeeRow>().ToList())
				lRow.Included = aSelected;
		}

		#endregion

		#region INGAVEN

		// eerste letter van de omschrijving als hoofdletter
		private void Description_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Only the very first input into an empty box is changed.
			if (_description.Text.Length != 0 || string.IsNullOrEmpty(e.Text)) return;
			var lUpper = e.Text.ToUpper(CultureInfo.CurrentCulture);
			// Input without an upper-case form, such as digits, passes through unchanged.
			if (lUpper == e.Text) return;
			// Handling the event drops the typed text, and the upper-case version is set instead.
			// For example, "a" becomes "A", with the caret after it.
			e.Handled        = true;
			_description.Text = lUpper;
			_description.CaretIndex = _description.Text.Length;
		}

		private static string TimeText(TimeSpan aTime)
		{
			// Adding the time to today's date lets "H:mm" format it without a leading zero. For
			// example, 14:30 gives "14:30" and 9:05 gives "9:05".
			return (DateTime.Today.Add(aTime)).ToString("H:mm", CultureInfo.InvariantCulture);
		}

		private static bool TryTime(TextBox aBox, out TimeSpan aTime)
		{
			// Dots and "h" act as separators, so "9.30" and "9h30" both become "9:30".
			var lText = (aBox.Text ?? string.Empty).Trim().Replace('.', ':').Replace('h', ':');
			if (lText.Length > 0 && lText.IndexOf(':') < 0 && lText.Length <= 2) lText += ":00";     // '9' → '9:00'
			// For example, "1745" is split before its last two digits into "17:45".
			if (lText.Length >= 3 && lText.Length <= 4 && lText.IndexOf(':') < 0)                     // '930' → '9:30'
				lText = lText.Substring(0, lText.Length - 2) + ":" + lText.Substring(lText.Length - 2);
			// The formats accept one- or two-digit hours and minutes. A time of one day or more is
			// rejected.
			if (TimeSpan.TryParseExact(lText, new[] { "h\\:mm", "hh\\:mm", "h\\:m" }, CultureInfo.InvariantCulture, out aTime)
				&& aTime < TimeSpan.FromDays(1)) return true;
			// On failure the time is zero, and Time_PreviewKeyDown starts counting from it.
			aTime = TimeSpan.Zero;
			return false;
		}

		/// <summary>Pijltjestoets op het veld: een minuut vooruit of terug, met Shift een uur.</summary>
		private void Time_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (!(sender is TextBox lBox) || (e.Key != Key.Up && e.Key != Key.Down)) return;
			// Unreadable text counts as 0:00, so pressing Up on a bad field gives "0:01".
			TryTime(lBox, out var lTime);
			var lStep = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift
						? TimeSpan.FromHours(1) : TimeSpan.FromMinutes(1);
			lTime     = (e.Key == Key.Up ? lTime + lStep : lTime - lStep);
			// Wraps around midnight. For example, 0:00 minus a minute gives -1, then (-1 + 1440) %
			// 1440 = 1439, which is 23:59; 23:30 plus an hour gives 1470 % 1440 = 30, which is
			// 0:30.
			lTime     = TimeSpan.FromMinutes(((lTime.TotalMinutes % 1440) + 1440) % 1440);
			lBox.Text = TimeText(lTime);
			lBox.CaretIndex = lBox.Text.Length;
			lBox.Tag  = null;
			// The new value may push the other time field along.
			KeepOrder(lBox);
			// Handling the key stops the arrow from also moving the caret or focus.
			e.Handled = true;
		}

		/// <summary>Een herkend uur wordt netjes getoond, een niet-herkend uur markeert het veld.</summary>
		private void Time_LostFocus(object sender, RoutedEventArgs e)
		{
			if (!(sender is TextBox lBox)) return;
			if (TryTime(lBox, out var lTime))
			{
				// A recognised entry is rewritten in the H:mm form and its mark cleared before
				// KeepOrder compares the fields.
				lBox.Text = TimeText(lTime);                                  // "9" → "9:00"
				lBox.Tag  = null;
				KeepOrder(lBox);
			}
			else lBox.Tag = true;         // uur niet herkend
		}

		/// <summary>'Van' nooit na 'Tot' - het gewijzigde uur trekt het andere uur mee.</summary>
		private void KeepOrder(TextBox aChanged)
		{
			// If either field cannot be read, neither field is moved.
			if (!TryTime(_from, out var lFrom) || !TryTime(_to, out var lTo)) return;
			// For example, setting From to 18:00 while To is 17:00 makes To 18:00, and setting To
			// to 8:00 while From is 9:00 makes From 8:00.
			if (aChanged == _from && lFrom > lTo) { _to.Text = TimeText(lFrom); _to.Tag = null; }
			else if (aChanged == _to && lTo < lFrom) { _from.Text = TimeText(lTo); _from.Tag = null; }
		}

		#endregion

		#region OPSLAAN EN LEGEN

		private void Save()
		{
			// omschrijving verplicht en uren herkend - pas daarna de database
			var lDescription = _description.Text ?? string.Empty;
			// Each failed check switches to the settings tab and focuses the field. Nothing is
			// written until all checks pass.
			if (lDescription.Length == 0)
			{
				_description.Tag = true;
				_settingsTab.IsChecked = true;
				_description.Focus();
				return;
			}
			_description.Tag = null;
			if (!TryTime(_from, out var lFrom)) { _from.Tag = true; _settingsTab.IsChecked = true; _from.Focus(); return; }
			if (!TryTime(_to, out var lTo)) { _to.Tag = true; _settingsTab.IsChecked = true; _to.Focus(); return; }

			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				_calendar.Description = lDescription;
				// A calendar whose Id is still 0 gets the current club as owner, or 0 without a
				// club.
				if (_calendar.Id == 0) _calendar.OwnerId = _user.CurrentClub?.Id ?? 0;
				_calendar.StartHour   = lFrom.Hours;  _calendar.StopHour   = lTo.Hours;
				_calendar.StartMinute = lFrom.Minutes; _calendar.StopMinute = lTo.Minutes;
				// With no slot selected, the calendar keeps its Timespan.
				if (_slot.SelectedIndex >= 0 && _slot.SelectedIndex < Slots.Length) _calendar.Timespan = Slots[_slot.SelectedIndex].Value;
				// Update runs before the mirrors and employees are written. If a later step
				// throws, what Update wrote stays, and the window stays open with a warning.
				_calendar.Update();

				// Mirrors are compared with the list the calendar holds now, not the one loaded at
				// opening, so only the difference is added or removed; when they could not be read
				// on opening, the stored mirrors stay as they are.
				if (!_mirrorsUnread) SaveMirrors();

				// personeel - volledig vervangen, tenzij het bij het openen niet gelezen kon worden
				if (!_employeesUnread)
				{
					// All links are removed first, then every included row is added back,
					// including rows hidden by the filter.
					_calendar.RemoveAllEmployees();
					foreach (var lRow in _employees)
					{
						if (lRow.Included) _calendar.AddEmployee(lRow.EmpId);
					}
				}
			}
			catch (Exception lException)
			{
				Mouse.OverrideCursor = null;
				DebugLog.Warn("saleskalender-instellingen: opslaan: " + lException, "SalesCalendar");
				MessageDialog.Warn(this, lException.Message);
				return;
			}
			finally { Mouse.OverrideCursor = null; }

			// Saved is set and the window closed only after every step has succeeded.
			Saved = true;
			Close();
		}

		/// <summary>Spiegels bijwerken per soort bron: nieuwe toevoegen, weggehaalde verwijderen.</summary>
		private void SaveMirrors()
		{
			// OfType<int> keeps only the integer ids from each combo's selection.
			var lSelPlanner = _mirrorPlanner.SelectedIds.OfType<int>().ToList();
			var lSelSales   = _mirrorSales.SelectedIds.OfType<int>().ToList();
			var lCurPlanner = _calendar.Mirrors.PlannerCalendarIds.ToList();
			var lCurSales   = _calendar.Mirrors.SalesCalendarIds.ToList();

			// Planner and sales mirrors are compared separately. For example, selected planner ids
			// {4, 7} against current {4, 9} add 7 and remove 9, and leave 4 untouched. A linked
			// group that is selected but not stored as a mirror is added here.
			foreach (var lId in lSelPlanner.Where(id => !lCurPlanner.Contains(id)).ToList())
				_calendar.AddMirror(MirrorSourceType.Planner, lId);
			foreach (var lId in lCurPlanner.Where(id => !lSelPlanner.Contains(id)).ToList())
				_calendar.RemoveMirror(MirrorSourceType.Planner, lId);
			foreach (var lId in lSelSales.Where(id => !lCurSales.Contains(id)).ToList())
				_calendar.AddMirror(MirrorSourceType.Sales, lId);
			foreach (var lId in lCurSales.Where(id => !lSelSales.Contains(id)).ToList())
				_calendar.RemoveMirror(MirrorSourceType.Sales, lId);
		}

		/// <summary>Leegt de kalender na bevestiging, zonder de instellingen op te slaan.</summary>
		private void Empty()
		{
			// The sales right is checked again here, not only through the button's enabled state.
			if (_user.CurrentEmployee?.AllowSales != true) return;
			var lDescription = SafeDescription();
			var lQuestion = T.Get("msgEmptyCalendar", lDescription);
			// When T.Get returns the key itself, the question is built from the button caption and
			// the description instead.
			if (lQuestion == "msgEmptyCalendar") lQuestion = T.Or("BTNEMPTY", "Alles legen") + ": " + lDescription + "?";
			if (!MessageDialog.Ask(this, lQuestion)) return;

			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				// Edits made in the form are not saved, and the window stays open after cleaning.
				_calendar.Clean();
				Emptied = true;
				Saved   = true;   // de kalender moet herladen worden
			}
			catch (Exception lException)
			{
				// The warning shows the exception message, while the log keeps the full exception.
				// Emptied and Saved stay unchanged.
				Mouse.OverrideCursor = null;
				DebugLog.Warn("saleskalender-instellingen: legen: " + lException, "SalesCalendar");
				MessageDialog.Warn(this, lException.Message);
			}
			finally { Mouse.OverrideCursor = null; }
		}

		#endregion

		#region HULPTYPES

		/// <summary>Tijdsintervallen in minuten met hun waarde in de kalender.</summary>
		private static readonly (string Label, int Value)[] Slots =
		{
			("5", 0x4000),
			("10", 0x1000),
			("15", 0x0800),
			("20", 0x0400),
			("30", 0x0200),
			("60", 0x0100)
		};

		#endregion
	}
}
