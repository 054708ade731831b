/*
 * Two dialogs edit a ClubAction. The first loads the action's use rows into a DataTable, looks up
 * member names once, and lists the rows newest first in a read-only grid. A per-row button marks a
 * row deleted after confirmation, and nothing goes back until Save or a confirmed close calls
 * UpdateActionUses. The second edits the action's birthday rule: a mode plus before/after day
 * counts kept within 0..31, which are enabled only for the "on the birthday" mode. Both windows
 * track pending changes and guard closing with a save / don't save / cancel prompt.
 */
namespace TorveNo
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Globalization;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;
	using Drabezo.TorveNo.BusinessLayer;
	using Drabezo.TorveNo.DataLayer;
	using MahApps.Metro.IconPacks;

	/// <summary>The action use details: who used it and when, with a per-row wipe.</summary>
	internal sealed class SubscriptionActionUsesWindow : ConfigWindow
	{
		/// <summary>
		/// Source of the use rows and the object whose UpdateActionUses writes the pending wipes.
		/// </summary>
		private readonly ClubAction _action;
		/// <summary>
		/// Rows wiped by Wipe stay in this table in the Deleted state until Persist, so loops over
		/// Rows must skip them.
		/// </summary>
		private DataTable _uses;
		/// <summary>
		/// Starts empty so NameConverter and Wipe still work when the name lookup fails or returns
		/// null.
		/// </summary>
		private Dictionary<int, string> _names = new Dictionary<int, string>();
		private DataGrid _grid;
		private Button _save;
		private TextBlock _count;
		/// <summary>
		/// Set once closing is settled, so the Close call made by Save or an answered prompt does
		/// not ask again in Window_Closing.
		/// </summary>
		private bool _closeConfirmed;

		public bool Saved { get; private set; }

		public SubscriptionActionUsesWindow(Window aOwner, ConnectedUser aUser, int aActionId)
		{
			_action = new ClubAction(aUser, aActionId);
			_uses = _action.GetActionUses;

			Owner = aOwner;
			if (aOwner == null) WindowStartupLocation = WindowStartupLocation.CenterScreen;

			try
			{
				// Only boxed ints above zero are kept: OfType drops DBNull and other types, and
				// Distinct drops repeats, so ids 5, 5, DBNull and 0 give [5].
				var lMemberIds = _uses.Rows.Cast<DataRow>()
					.Select(r => r["member_id"])
					.OfType<int>()
					.Where(i => i > 0)
					.Distinct()
					.ToList();
				_names = aUser.MemberFactory.GetNamesByIds(lMemberIds) ?? _names;
			}
			catch (Exception e)
			{
				DebugLog.Warn("actiegebruik: namen: " + e.Message, "Actions");
			}

			Init(_action.Description);
		}

		private void Init(string aName)
		{
			// With an empty description the title falls back to the translated word for action,
			// followed by " · " and the usage label.
			Title = (string.IsNullOrWhiteSpace(aName) ? T.Or("lblAction", "Actie") : aName) + " · " + T.Or("lblUsageLower", "gebruik");
			Width = Math.Min(680, SystemParameters.WorkArea.Width);
			Height = Math.Min(560, SystemParameters.WorkArea.Height);
			MinWidth = 520;
			MinHeight = 380;

			ContentScrolls = false;
			StackPanel lActions = new StackPanel { Orientation = Orientation.Horizontal };
			// The button's IsEnabled doubles as the dirty flag: Wipe sets it, and SaveRequested
			// and Window_Closing read it.
			_save = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
			_save.Click += (s, e) => Save();
			lActions.Children.Add(_save);
			Button lCancel = ConfigCode.TextButton(T.Or("btnCancel", "Annuleren"));
			lCancel.Click += (s, e) => Close();
			lActions.Children.Add(lCancel);
			CommandBar = lActions;

			DockPanel lRoot = new DockPanel();
			_count = new TextBlock { FontSize = 13, Margin = new Thickness(2, 0, 0, 10) };
			_count.SetResourceReference(TextBlock.ForegroundProperty, "CardGridHeaderText");
			DockPanel.SetDock(_count, Dock.Top);
			lRoot.Children.Add(_count);

			TextBlock lHelp = ConfigCode.Note(T.Or("lblWipeUseHelp", "↺ = gebruik wissen: het lid kan een eenmalige code opnieuw gebruiken (met bevestiging)."));
			lHelp.FontSize = 12;
			lHelp.Margin = new Thickness(2, 10, 0, 0);
			DockPanel.SetDock(lHelp, Dock.Bottom);
			lRoot.Children.Add(lHelp);

			_grid = new DataGrid();
			MemberConfigUi.StyleGrid(_grid);
			_grid.IsReadOnly = true;
			_grid.Columns.Add(MemberLinkColumn());
			DataGridTextColumn lNameColumn = new DataGridTextColumn
			{
				Header = T.Or("lblname", "Naam"),
				Binding = new Binding("member_id") { Converter = new NameConverter(this) },
				Width = new DataGridLength(1, DataGridLengthUnitType.Star),
				MinWidth = 160
			};
			_grid.Columns.Add(lNameColumn);
			_grid.Columns.Add(MemberConfigUi.TextColumn(T.Or("lblusedon", "Gebruikt op"), "used_on", 150, 0, new MemberConfigCellConverter(2), "g", false));
			_grid.Columns.Add(WipeColumn());
			// Added last, so the DockPanel gives the grid card the space left between the count
			// above and the help text below.
			lRoot.Children.Add(MemberConfigUi.GridCard(_grid));

			Content = lRoot;
			if (_uses != null)
				_grid.ItemsSource = new DataView(_uses, string.Empty, "used_on DESC", DataViewRowState.CurrentRows);
			SetCount();

			// A save request only acts while a wipe is pending.
			SaveRequested += () =>
			{
				if (_save.IsEnabled) Save();
			};
			Closing += Window_Closing;
			// Escape goes through Close, so Window_Closing can still ask about unsaved wipes.
			PreviewKeyDown += (s, e) =>
			{
				if (e.Key == Key.Escape) { e.Handled = true; Close(); }
			};
		}

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			if (GetTemplateChild("body") is Border lBody)
				lBody.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
		}

		private void SetCount()
		{
			// Counts the rows the view shows, which excludes wiped rows; zero shows the "not used
			// yet" text instead.
			int lCount = _grid.Items.Count;
			_count.Text = lCount == 0
				? T.Or("lblNotUsedYet", "Nog niet gebruikt")
				: string.Format(ClubUtilities.ResolvePlural(T.Or("lblUsedTimes", "{0} keer gebruikt"), lCount), lCount);
		}

		/// <summary>Member number opens that member.</summary>
		private DataGridTemplateColumn MemberLinkColumn()
		{
			FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
			lText.SetBinding(TextBlock.TextProperty, new Binding("member_id"));
			lText.SetResourceReference(FrameworkElement.StyleProperty, "ExeGridLinkText");
			lText.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler((s, e) =>
			{
				// Only a row with a positive int member id opens a member; the click is marked
				// handled only then.
				if ((s as FrameworkElement)?.DataContext is DataRowView lRow && lRow["member_id"] is int lMemberId && lMemberId > 0)
				{
					e.Handled = true;
					OpenMember(lMemberId);
				}
			}));
			return new DataGridTemplateColumn
			{
				Header = T.Or("lblMemberNr", "Lid nr."),
				CellTemplate = new DataTemplate { VisualTree = lText },
				Width = 90
			};
		}

		/// <summary>Per-row wipe: the action may be used again by this member.
		/// Pending until Save.</summary>
		private DataGridTemplateColumn WipeColumn()
		{
			FrameworkElementFactory lButton = new FrameworkElementFactory(typeof(Button));
			lButton.SetResourceReference(FrameworkElement.StyleProperty, "CardRowButton");
			lButton.SetValue(FrameworkElement.ToolTipProperty, T.Or("lblWipeUse", "Gebruik wissen"));
			// Not focusable, so clicking it leaves keyboard focus where it was.
			lButton.SetValue(UIElement.FocusableProperty, false);
			FrameworkElementFactory lIcon = new FrameworkElementFactory(typeof(PackIconLucide));
			lIcon.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.Undo2);
			lIcon.SetValue(FrameworkElement.WidthProperty, 14.0);
			lIcon.SetValue(FrameworkElement.HeightProperty, 14.0);
			lButton.AppendChild(lIcon);
			lButton.AddHandler(Button.ClickEvent, new RoutedEventHandler((s, e) =>
			{
				if ((s as FrameworkElement)?.DataContext is DataRowView lRow) Wipe(lRow);
			}));
			lButton.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
			return new DataGridTemplateColumn
			{
				Header = string.Empty,
				CellTemplate = new DataTemplate { VisualTree = lButton },
				Width = 60,
				CanUserResize = false
			};
		}

		private void OpenMember(int aMemberId)
		{
			// Collects the distinct member ids of the remaining rows in table order and passes
			// them along with the chosen member. Deleted rows are skipped because reading a field
			// of a Deleted row throws.
			List<int> lIds = new List<int>();
			foreach (DataRow lRow in _uses.Rows)
				if (lRow.RowState != DataRowState.Deleted && lRow["member_id"] is int lId && !lIds.Contains(lId))
					lIds.Add(lId);
			// OpenMemberWindow is used when it is set; otherwise OpenMember is used.
			if (ShellLinks.OpenMemberWindow != null)
				ShellLinks.OpenMemberWindow(aMemberId, lIds);
			else
				ShellLinks.OpenMember(aMemberId, lIds);
		}

		private void Wipe(DataRowView aRow)
		{
			// Builds the confirmation subject: id 42 with a known name gives "name (42)", an id
			// without a name gives "42", and a non-int id gives an empty string.
			string lWho = aRow["member_id"] is int lId
				? (_names.TryGetValue(lId, out string lName) && !string.IsNullOrWhiteSpace(lName) ? $"{lName} ({lId})" : lId.ToString())
				: string.Empty;
			if (!MessageDialog.Ask(this,
				T.Or("msgWipeUse", "Dit gebruik wissen?"),
				string.Format(T.Or("msgWipeUseText", "{0} kan een eenmalige code daarna opnieuw gebruiken. Dit wordt pas weggeschreven bij Opslaan en sluiten."), lWho))) return;
			// Delete only marks the row; the change reaches storage only through Persist.
			aRow.Row.Delete();
			_save.IsEnabled = true;
			RecordState = ConfigRecordState.Dirty;
			SetCount();
		}

		private void Save()
		{
			// If saving fails, the window stays open with the warning shown and Saved stays false.
			if (!Persist()) return;
			_closeConfirmed = true;
			Close();
		}

		private bool Persist()
		{
			try
			{
				_action.UpdateActionUses();
			}
			catch (Exception e)
			{
				// Logs the full exception and shows the user only its message.
				DebugLog.Warn("actiegebruik: opslaan: " + e, "Actions");
				MessageDialog.Warn(this, e.Message, null);
				return false;
			}
			Saved = true;
			return true;
		}

		/// <summary>Name converter bound to this window (needs the loaded name dictionary).</summary>
		private sealed class NameConverter : IValueConverter
		{
			private readonly SubscriptionActionUsesWindow _window;
			public NameConverter(SubscriptionActionUsesWindow aWindow) { _window = aWindow; }
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
				=> value is int lId && _window._names.TryGetValue(lId, out string lName) && !string.IsNullOrWhiteSpace(lName) ? lName : "-";
			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
				=> Binding.DoNothing;
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// With nothing pending, or closing already settled, the window closes without a
			// prompt.
			if (_closeConfirmed || !_save.IsEnabled) return;
			bool? lChoice = MessageDialog.AskChoice(this,
				T.Or("msgSaveChanges", "Wijzigingen opslaan?"),
				null,
				T.Or("btnSave", "Opslaan"),
				T.Or("btnDontSave", "Niet opslaan"));
			// A null choice means the prompt was dismissed, so closing is cancelled. Save with a
			// failed Persist also keeps the window open, and "don't save" closes and drops the
			// wipes.
			if (lChoice == null) { e.Cancel = true; return; }
			if (lChoice == true && !Persist()) { e.Cancel = true; return; }
			_closeConfirmed = true;
		}
	}

	/// <summary>The day window of an action: when a subscription holder may come
	/// to it (no rule = always).</summary>
	internal sealed class SubscriptionActionBirthdayWindow : ConfigWindow
	{
		/// <summary>Max. days before/after in the day rule.</summary>
		private const int MaxDays = 31;

		private readonly ClubAction _action;
		private ComboBox _mode;
		private TextBox _before;
		private TextBox _after;
		private SettingRow _beforeRow;
		private SettingRow _afterRow;
		/// <summary>
		/// True while the constructor fills the fields, so their change events do not count as user
		/// edits.
		/// </summary>
		private bool _loading;
		private bool _changed;
		private bool _closeConfirmed;

		/// <summary>
		/// True only when the rule was written from the closing prompt; the Save button signals
		/// through DialogResult instead.
		/// </summary>
		public bool SavedOnClose { get; private set; }

		public SubscriptionActionBirthdayWindow(Window aOwner, ConnectedUser aUser, Drabezo.TorveNo.DataLayer.DLMember.STACTIONRow aRow)
		{
			_action = new ClubAction(aUser, aRow);
			Owner = aOwner;
			if (aOwner == null) WindowStartupLocation = WindowStartupLocation.CenterScreen;
			string lName = null;
			// A failing Description only loses the name line above the card.
			try { lName = _action.Description; } catch { /* name is cosmetic */ }

			Init(lName);

			_loading = true;
			// Stored values are clamped into the field range, so 40 shows as 31 and -3 as 0; the
			// mode index is clamped to 0..3, one for each combo item.
			_before.Text = Math.Min(MaxDays, Math.Max(0, _action.BirthdayDaysBefore)).ToString(CultureInfo.CurrentCulture);
			_after.Text = Math.Min(MaxDays, Math.Max(0, _action.BirthdayDaysAfter)).ToString(CultureInfo.CurrentCulture);
			_mode.SelectedIndex = Math.Max(0, Math.Min(3, (int)_action.BirthdayMode));
			_loading = false;
			// SelectionChanged already ran during loading, but it counted no change; this call
			// sets the day rows for the loaded mode.
			SetDayFields();
		}

		private void Init(string aName)
		{
			Title = T.Or("LBLBIRTHDAY", "Verjaardag");
			Width = 500;
			SizeToContent = SizeToContent.Height;
			ResizeMode = ResizeMode.NoResize;

			StackPanel lActions = new StackPanel { Orientation = Orientation.Horizontal };
			Button lSave = ConfigCode.Primary("btnSaveAndClose", "Opslaan en sluiten");
			lSave.IsEnabled = true;
			lSave.Click += (s, e) => Save();
			lActions.Children.Add(lSave);
			Button lCancel = ConfigCode.TextButton(T.Or("btnCancel", "Annuleren"));
			lCancel.Click += (s, e) => Close();
			lActions.Children.Add(lCancel);
			CommandBar = lActions;

			_mode = new ComboBox { Width = 260 };
			_mode.SetResourceReference(FrameworkElement.StyleProperty, "ConfigCombo");
			_mode.Items.Add(T.Or("lblnone", "(geen)"));
			_mode.Items.Add(T.Or("lblbirthdayday", "Op de verjaardag"));
			_mode.Items.Add(T.Or("lblbirthdayweek", "In de week van de verjaardag"));
			_mode.Items.Add(T.Or("lblbirthdaymonth", "In de maand van de verjaardag"));
			_mode.SelectionChanged += (s, e) => { SetDayFields(); Changed(); };
			_before = DaysField();
			_after = DaysField();

			StackPanel lRoot = new StackPanel();
			if (!string.IsNullOrWhiteSpace(aName))
			{
				TextBlock lTitle = ConfigCode.Note(aName);
				lTitle.Margin = new Thickness(2, 0, 0, 10);
				lRoot.Children.Add(lTitle);
			}
			StackPanel lStack = new StackPanel();
			lStack.Children.Add(new SettingRow { Title = T.Or("lblValid", "Geldig"), Content = _mode, IsFirst = true });
			_beforeRow = new SettingRow { Title = T.Or("lbldaysbeforebirthday", "Dagen voor de verjaardag"), Content = _before };
			lStack.Children.Add(_beforeRow);
			_afterRow = new SettingRow { Title = T.Or("lbldaysafterbirthday", "Dagen na de verjaardag"), Content = _after };
			lStack.Children.Add(_afterRow);
			lRoot.Children.Add(new SettingsCard { Title = T.Or("LBLBIRTHDAY", "Verjaardag"), Content = lStack });
			TextBlock lHelp = ConfigCode.Note(T.Or("lblBirthdayDaysHelp", "Dagen enkel bij \"Op de verjaardag\". Week = ISO-week (ma–zo)."));
			lHelp.FontSize = 12;
			lHelp.Margin = new Thickness(2, 10, 0, 0);
			lRoot.Children.Add(lHelp);
			Content = lRoot;

			SaveRequested += Save;
			Closing += Window_Closing;
			PreviewKeyDown += (s, e) =>
			{
				// While the drop-down is open, Escape is left to close the list instead of the
				// window.
				if (e.Key == Key.Escape && !_mode.IsDropDownOpen) { e.Handled = true; Close(); }
			};
			Loaded += (s, e) => _mode.Focus();
		}

		private TextBox DaysField()
		{
			// Two characters and a digit-only input filter allow up to 99, which Days then clamps
			// to 31.
			TextBox lField = new TextBox { Width = 100, MaxLength = 2 };
			lField.SetResourceReference(FrameworkElement.StyleProperty, "ConfigNumber");
			ConfigForm.SetSuffix(lField, T.Or("lbldays", "dagen"));
			lField.PreviewTextInput += (s, e) => { if (!MemberConfigUi.IsDigits(e.Text)) e.Handled = true; };
			lField.TextChanged += (s, e) => Changed();
			return lField;
		}

		private void Changed()
		{
			if (!_loading) _changed = true;
		}

		private void SetDayFields()
		{
			// Index 1 is the "on the birthday" item; the week and month modes take no day counts.
			bool lDayMode = _mode.SelectedIndex == 1;
			_beforeRow.IsEnabled = lDayMode;
			_afterRow.IsEnabled = lDayMode;
		}

		private static int Days(TextBox aField)
		{
			// Text that does not parse gives 0 and numbers are clamped: "45" gives 31 and "" gives
			// 0.
			return int.TryParse(aField.Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out int lValue)
				? Math.Min(MaxDays, Math.Max(0, lValue)) : 0;
		}

		private void Save()
		{
			WriteRule();
			_closeConfirmed = true;
			// Setting DialogResult closes a window shown with ShowDialog; _closeConfirmed is set
			// first so Window_Closing lets it go.
			DialogResult = true;
		}

		private void WriteRule()
		{
			// The combo index becomes the mode, and -1 (no selection) is raised to 0; day counts
			// are kept only for Day mode and set to 0 for the others.
			ActionBirthdayMode lMode = (ActionBirthdayMode)Math.Max(0, _mode.SelectedIndex);
			bool lDayMode = lMode == ActionBirthdayMode.Day;
			_action.BirthdayMode = lMode;
			_action.BirthdayDaysBefore = lDayMode ? Days(_before) : 0;
			_action.BirthdayDaysAfter = lDayMode ? Days(_after) : 0;
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			if (_closeConfirmed || !_changed) return;
			bool? lChoice = MessageDialog.AskChoice(this,
				T.Or("msgSaveChanges", "Wijzigingen opslaan?"),
				null,
				T.Or("btnSave", "Opslaan"),
				T.Or("btnDontSave", "Niet opslaan"));
			if (lChoice == null) { e.Cancel = true; return; }
			_closeConfirmed = true;
			// "Save" writes the rule into the ClubAction and raises SavedOnClose, because
			// DialogResult is not set on this path; "don't save" closes without writing.
			if (lChoice == true) { WriteRule(); SavedOnClose = true; }
		}
	}
}
