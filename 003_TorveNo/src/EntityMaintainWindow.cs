/*
 * A generic maintenance window that edits a BaseEntities list in a DataGrid, with an optional
 * active flag, sequence number, description and club column. Bind copies the entities into _items
 * and shows them. ApplyFilter narrows the view by search text and active state and updates the row
 * count, the empty overlay and the delete button. Add and Remove go through the entity list,
 * rebind and set _edited, while SetButtons combines that flag with ConfigChanges.HasRealChanges to
 * enable saving. Save checks descriptions and the optional validator, then calls Update and
 * closes; any other close may prompt to save and then calls Refresh on the entity list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Condition = System.Windows.Condition;

namespace TorveNo
{
	/// <summary>Generiek CRUD-scherm voor een BaseEntities-lijst (omschrijving + sequence).</summary>
	internal sealed partial class EntityMaintainWindow<TEntity> : ConfigWindow where TEntity : global::Drabezo.TorveNo.BusinessLayer.BusinessObject, global::Drabezo.TorveNo.BusinessLayer.IEntity
	{
		private readonly ConnectedUser _user;
		private readonly BaseEntities<TEntity> _entities;
		/// <summary>
		/// Optional extra check run by Save after the description check; a non-empty returned
		/// string blocks the save and is shown as a warning.
		/// </summary>
		private readonly Func<string> _validate;

		private readonly DataGrid _grid;
		private readonly Button _save;
		private readonly TextBlock _subtitle;
		private readonly Button _remove;
		private readonly TextBlock _removeText;
		private readonly TextBlock _count;
		private readonly TextBox _search;
		private readonly CheckBox _showInactive;
		private readonly EmptyState _empty;
		/// <summary>
		/// Null when TEntity has no public "Active" property; the filter only uses it when its type
		/// is bool.
		/// </summary>
		private readonly System.Reflection.PropertyInfo _activeProperty;

		/// <summary>
		/// Snapshot of _entities.Items that the grid is bound to; it is rebuilt only by Bind, so
		/// Add and Remove must rebind to show their changes.
		/// </summary>
		private List<TEntity> _items = new List<TEntity>();
		/// <summary>
		/// Set by Add and Remove and never cleared, so saving stays enabled even when
		/// HasRealChanges reports nothing.
		/// </summary>
		private bool _edited;
		/// <summary>
		/// Set only by a successful Save just before Close, so Window_Closing neither prompts nor
		/// calls Refresh.
		/// </summary>
		private bool _closingDecided;

		public bool Saved { get; private set; }

		public MahApps.Metro.IconPacks.PackIconLucideKind EmptyIcon
		{
			get { return _empty.Icon; }
			set { _empty.Icon = value; }
		}

		/// <summary>
		/// Order matters: the controls are created first because BuildCommandBar and BuildContent
		/// use them, the standard columns come before aExtraColumns so extra columns are appended
		/// after them, and Bind runs last to fill the grid.
		/// </summary>
		public EntityMaintainWindow(Window aOwner, ConnectedUser aUser, BaseEntities<TEntity> aEntities, string aTitle, Action<DataGrid> aExtraColumns = null, Func<string> aValidate = null)
		{
			_user = aUser;
			_entities = aEntities;
			_validate = aValidate;
			Owner = aOwner;
			Title = aTitle ?? string.Empty;
			try
			{
				// A non-blank title from the entity list replaces aTitle; if ScreenTitle throws,
				// aTitle is kept.
				var _sys = _entities.ScreenTitle();
				if (!string.IsNullOrWhiteSpace(_sys)) Title = _sys;           // "Services onderhoud" etc. van het systeem
			}
			catch { }

			_grid = new DataGrid();
			_save = new Button();
			_subtitle = new TextBlock();
			_remove = new Button();
			_removeText = new TextBlock { VerticalAlignment = VerticalAlignment.Center };
			_count = new TextBlock { VerticalAlignment = VerticalAlignment.Center, FontSize = 12.5, Margin = new Thickness(0, 0, 12, 0) };
			_search = new TextBox { Width = 190, Margin = new Thickness(0, 0, 12, 0), Visibility = Visibility.Collapsed };
			_showInactive = new CheckBox { IsChecked = true, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 12, 0), Visibility = Visibility.Collapsed };
			_empty = new EmptyState { Icon = MahApps.Metro.IconPacks.PackIconLucideKind.Inbox, Visibility = Visibility.Collapsed };
			_activeProperty = typeof(TEntity).GetProperty("Active");

			// startgrootte, nooit kleiner dan het minimum
			Width = 700;
			Height = 560;
			MinWidth = 480;
			MinHeight = 360;
			WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
			try { Icon = AppIcons.Source("Settings/preferences.ico"); } catch { }
			ContentScrolls = false;
			CommandBar = BuildCommandBar();
			Content = BuildContent();
			AddColumns();
			if (aExtraColumns != null) aExtraColumns(_grid);
			Bind();
			// Sizing waits until SourceInitialized, when the command bar can be measured and the
			// rows are bound.
			SourceInitialized += delegate { SizeToColumns(); SizeToRows(); };

			// A save request from the base window follows the same enabled state as the save
			// button.
			SaveRequested += delegate { if (_save.IsEnabled) Save(); };
			AddRequested += Add;
			Closing += Window_Closing;
			// Escape goes through Close, so the unsaved-changes prompt in Window_Closing still
			// applies.
			PreviewKeyDown += delegate (object s, KeyEventArgs e) { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
		}

		/// <summary>
		/// Builds the toolbar: save, cancel, add, delete and an optional translations button on the
		/// left, and the row count, search box and inactive checkbox on the right; the dock is also
		/// kept in _bar for SizeToColumns.
		/// </summary>
		private UIElement BuildCommandBar()
		{
			var _left = new StackPanel { Orientation = Orientation.Horizontal };

			_save.SetResourceReference(Button.StyleProperty, "ConfigPrimary");
			_save.Content = CommandContent(MahApps.Metro.IconPacks.PackIconLucideKind.Save, T.Or("btnSaveAndClose", "Opslaan en sluiten"));
			_save.ToolTip = "Ctrl+S";
			// Starts disabled; SetButtons or MarkEdited enable it.
			_save.IsEnabled = false;
			_save.Click += delegate { Save(); };
			_left.Children.Add(_save);

			var _cancel = new Button { Content = T.Or("btnNeoCancel", "Annuleren"), ToolTip = "Esc" };
			_cancel.SetResourceReference(Button.StyleProperty, "ConfigButton");
			_cancel.Click += delegate { Close(); };
			_left.Children.Add(_cancel);

			_left.Children.Add(Separator());
			var _add = new Button
			{
				ToolTip = "Ctrl+N",
				Content = CommandContent(MahApps.Metro.IconPacks.PackIconLucideKind.Plus, T.Or("btnAdd", "Toevoegen"),
					new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0x2E, 0x7D, 0x32))),
			};
			_add.SetResourceReference(Button.StyleProperty, "ConfigButton");
			_add.Click += delegate { Add(); };
			_left.Children.Add(_add);

			var _removePanel = CommandContent(MahApps.Metro.IconPacks.PackIconLucideKind.Trash2, null);
			_removeText.Text = T.Or("btndelete", "Verwijderen");
			_removePanel.Children.Add(_removeText);
			_remove.Content = _removePanel;
			_remove.SetResourceReference(Button.StyleProperty, "ConfigDanger");
			_remove.IsEnabled = false;
			_remove.Click += delegate { Remove(); };
			_left.Children.Add(_remove);

			// The translations button is added only when some public instance property of TEntity
			// carries TranslatableAttribute.
			bool _translatable = typeof(TEntity).GetProperties(BindingFlags.Instance | BindingFlags.Public).Any(p => p.GetCustomAttribute<TranslatableAttribute>() != null);
			if (_translatable)
			{
				_left.Children.Add(Separator());
				var _trans = new Button { ToolTip = T.Or("lblTranslations", "Vertalingen"), Content = Glyph(MahApps.Metro.IconPacks.PackIconLucideKind.Languages) };
				AutomationProperties.SetName(_trans, T.Or("lblTranslations", "Vertalingen"));
				_trans.SetResourceReference(Button.StyleProperty, "ConfigIconButton");
				_trans.Click += delegate { Translate(); };
				_left.Children.Add(_trans);
			}

			var _right = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
			_count.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
			_right.Children.Add(_count);
			_search.SetResourceReference(Control.StyleProperty, "CardSearchBox");
			_search.Tag = T.Or("lblSearchDots", "Zoeken…");
			_search.TextChanged += delegate { ApplyFilter(); };
			_right.Children.Add(_search);
			_showInactive.Content = T.Or("lblShowInactive", "Inactieve tonen");
			_showInactive.Checked += delegate { ApplyFilter(); };
			_showInactive.Unchecked += delegate { ApplyFilter(); };
			_right.Children.Add(_showInactive);

			var _dock = new DockPanel { LastChildFill = false };
			DockPanel.SetDock(_left, Dock.Left);
			_dock.Children.Add(_left);
			DockPanel.SetDock(_right, Dock.Right);
			_dock.Children.Add(_right);
			_bar = _dock;
			return _dock;
		}

		/// <summary>
		/// Set by BuildCommandBar and measured by SizeToColumns to keep the window wide enough for
		/// the toolbar.
		/// </summary>
		private DockPanel _bar;

		private UIElement BuildContent()
		{
			var _panel = new DockPanel();

			string _sub = null;
			// A failing ScreenSubtitle is ignored, and the info header is added only for a
			// non-blank subtitle; SizeToRows checks the subtitle text to add its height.
			try { _sub = _entities.ScreenSubtitle(); } catch { }
			if (!string.IsNullOrWhiteSpace(_sub))
			{
				var _head = new DockPanel { Margin = new Thickness(2, 0, 2, 10) };
				var _icon = new MahApps.Metro.IconPacks.PackIconLucide
				{
					Kind = MahApps.Metro.IconPacks.PackIconLucideKind.Info,
					Width = 14,
					Height = 14,
					Margin = new Thickness(0, 1, 8, 0),
					VerticalAlignment = VerticalAlignment.Top,
					Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0x52, 0x60, 0x6D)),
				};
				DockPanel.SetDock(_icon, Dock.Left);
				_head.Children.Add(_icon);
				_subtitle.Text = _sub;
				_subtitle.TextWrapping = TextWrapping.Wrap;
				_subtitle.FontSize = 12;
				_subtitle.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
				_head.Children.Add(_subtitle);
				DockPanel.SetDock(_head, Dock.Top);
				_panel.Children.Add(_head);
			}

			_grid.SetResourceReference(Control.StyleProperty, "ExeCardGrid");      // zelfde grid als alle kaartlijsten
			_grid.AutoGenerateColumns = false;
			_grid.CanUserAddRows = false;
			_grid.CanUserDeleteRows = false;
			_grid.SelectionMode = DataGridSelectionMode.Extended;
			_grid.RowHeight = 32;

			// CellEditEnding fires before the edited value reaches the entity, so SetButtons is
			// queued to run afterwards.
			_grid.CellEditEnding += delegate { SetButtonsLater(); };
			_grid.PreviewTextInput += Grid_PreviewTextInput;                       // sequence: enkel cijfers
			_grid.SelectionChanged += delegate { SetRemoveButton(); };
			// Rode rand bij een leeg omschrijvingsveld:
			// niet tijdens het gewone invullen – enkel na een mislukte opslag.
			_grid.Tag = false;
			var _gridHost = new Grid();
			_gridHost.Children.Add(_grid);
			_empty.Title = T.Or("lblListEmptyTitle", "Nog niets in deze lijst");
			_empty.Text = T.Or("msgListEmptyAddHint", "Klik op Toevoegen om er een aan te maken.");
			// The overlay ignores hit testing so clicks pass through to the grid underneath.
			_empty.IsHitTestVisible = false;
			_gridHost.Children.Add(_empty);
			var _card = new Border { Child = _gridHost };
			_card.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGridCard");
			_panel.Children.Add(_card);
			return _panel;
		}

		private static StackPanel CommandContent(MahApps.Metro.IconPacks.PackIconLucideKind aKind, string aText, System.Windows.Media.Brush aIconBrush = null)
		{
			var _icon = new MahApps.Metro.IconPacks.PackIconLucide
			{
				Kind = aKind,
				Width = 14,
				Height = 14,
				Margin = new Thickness(0, 0, 6, 0),
				VerticalAlignment = VerticalAlignment.Center,
			};
			if (aIconBrush != null) _icon.Foreground = aIconBrush;
			var _panel = new StackPanel { Orientation = Orientation.Horizontal };
			_panel.Children.Add(_icon);
			if (aText != null) _panel.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center });
			return _panel;
		}

		private static MahApps.Metro.IconPacks.PackIconLucide Glyph(MahApps.Metro.IconPacks.PackIconLucideKind aKind)
		{
			var _icon = new MahApps.Metro.IconPacks.PackIconLucide { Kind = aKind };
			_icon.SetResourceReference(FrameworkElement.StyleProperty, "ConfigGlyph");
			return _icon;
		}

		private static System.Windows.Shapes.Rectangle Separator()
		{
			var _sep = new System.Windows.Shapes.Rectangle();
			_sep.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSep");
			return _sep;
		}

		private void AddColumns()
		{
			// Column order is Active, SequenceNo, Description, then Club, each shown only when the
			// entity list reports that field.
			if (_entities.HasActive)
			{
				var _active = new DataGridCheckBoxColumn
				{
					Header = T.Or("chkActive", "Actief"),
					Binding = new Binding("Active") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
					Width = 66,
				};
				_grid.Columns.Add(_active);
				// Inactieve rijen in grijs
				var _rowStyle = new Style(typeof(DataGridRow), TryFindResource("ExeCardGridRow") as Style);
				var _trigger = new DataTrigger { Binding = new Binding("Active"), Value = false };
				_trigger.Setters.Add(new Setter(Control.ForegroundProperty, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0x9A, 0xA5, 0xB1))));
				_rowStyle.Triggers.Add(_trigger);
				_grid.RowStyle = _rowStyle;
				// A click inside a checkbox commits the cell at once, so the new Active value is
				// written without first leaving the cell.
				_grid.PreviewMouseLeftButtonDown += delegate (object s, MouseButtonEventArgs e)
				{ if (FindParent<CheckBox>(e.OriginalSource as DependencyObject) != null) _grid.CommitEdit(DataGridEditingUnit.Cell, true); };
			}
			if (_entities.HasSequenceNo)
			{
				var _alignment = new Style(typeof(TextBlock));
				_alignment.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right));

				// Null shows as an empty cell and a failed binding as 0; editing is capped at
				// three characters, and Grid_PreviewTextInput allows only digits, so values stay
				// within 0–999.
				var _sequence = new DataGridTextColumn
				{
					Header = T.Or("lblsequenceno", "Volgorde"),
					Binding = new Binding("SequenceNo") { TargetNullValue = string.Empty, FallbackValue = 0 },
					Width = 72,
					ElementStyle = _alignment,
					EditingElementStyle = MaxLength(3),
				};
				_grid.Columns.Add(_sequence);
			}

			// Star-sized column that takes the remaining width, with a cell style that draws the
			// red border for a blank description.
			var _desc = new DataGridTextColumn
			{
				Header = T.Or("lbldescription", "Omschrijving"),
				Binding = new Binding("Description") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
				Width = new DataGridLength(1, DataGridLengthUnitType.Star),
				MinWidth = 220,
				CellStyle = EmptyDescriptionStyle(),
			};
			_grid.Columns.Add(_desc);

			if (_entities.HasOwnerId)     // OwnerId = clubId
			{
				DataView _clubs = null;
				// If loading clubs fails, the error is logged and the column has no items to
				// choose from.
				try { _clubs = _user.Clubs.GetData(true).DefaultView; } catch (Exception aEx) { DebugLog.Warn("onderhoud: clubs: " + aEx.Message, "Entity"); }
				_grid.Columns.Add(new DataGridComboBoxColumn
				{
					Header = T.Or("lblclub", "Club"),
					ItemsSource = _clubs,
					SelectedValuePath = "owner",                     // veld "owner" bevat het clubId, niet het id
					DisplayMemberPath = "name",
					SelectedValueBinding = new Binding("OwnerId"),
					Width = 200,
				});
			}
		}

		/// <summary>
		/// Finds the CellStyle set by the ExeCardGrid style or any style in its BasedOn chain and
		/// builds on it, adding a red 2-pixel border when the description is blank and the owning
		/// grid's Tag is true.
		/// </summary>
		private Style EmptyDescriptionStyle()
		{
			Style _base = null;
			for (Style _style = System.Windows.Application.Current?.TryFindResource("ExeCardGrid") as Style; _style != null && _base == null; _style = _style.BasedOn)
				_base = _style.Setters.OfType<Setter>().FirstOrDefault(x => x.Property == DataGrid.CellStyleProperty)?.Value as Style;
			var _style2 = new Style(typeof(DataGridCell), _base);
			var _trigger = new MultiDataTrigger();
			_trigger.Conditions.Add(new Condition(new Binding("Description") { Converter = BlankConverter.Instance }, true));
			// Binds to the Tag of the nearest DataGrid ancestor, which Save sets to true after a
			// failed save.
			_trigger.Conditions.Add(new Condition(new Binding("Tag") { RelativeSource = new System.Windows.Data.RelativeSource(System.Windows.Data.RelativeSourceMode.FindAncestor, typeof(DataGrid), 1) }, true));
			_trigger.Setters.Add(new Setter(Control.BorderBrushProperty, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0xC8, 0x1E, 0x1E))));
			_trigger.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(2)));
			_style2.Triggers.Add(_trigger);
			return _style2;
		}

		private sealed class BlankConverter : IValueConverter
		{
			public static readonly BlankConverter Instance = new BlankConverter();
			/// <summary>
			/// Any value that is not a string, including null, counts as blank.
			/// </summary>
			public object Convert(object v, Type t, object p, System.Globalization.CultureInfo c) { return string.IsNullOrWhiteSpace(v as string); }
			/// <summary>
			/// Used only for one-way conditions, so nothing is written back.
			/// </summary>
			public object ConvertBack(object v, Type t, object p, System.Globalization.CultureInfo c) { return Binding.DoNothing; }
		}

		private static Style MaxLength(int aLength)
		{
			return new Style(typeof(TextBox))
			{
				Setters = { new Setter(TextBox.MaxLengthProperty, aLength) },
			};
		}

		private void Bind()
		{
			// Reloads _items from the entity list; Add and Remove call this after changing the
			// entity list.
			_items = _entities.Items.ToList();
			_grid.ItemsSource = null;
			_grid.ItemsSource = _items;
			// Search appears at 12 or more rows, or while it still holds text, so an active filter
			// can still be cleared when the list gets shorter.
			_search.Visibility = _items.Count >= 12 || _search.Text.Length > 0 ? Visibility.Visible : Visibility.Collapsed;
			// The inactive checkbox is shown only when the list has an Active flag and the
			// entity's Active property is a bool.
			_showInactive.Visibility = _entities.HasActive && _activeProperty?.PropertyType == typeof(bool) ? Visibility.Visible : Visibility.Collapsed;
			ApplyFilter();
			SetButtons();
		}

		private bool IsRowActive(TEntity aItem)
		{
			// A missing or non-bool property, or a failing read, counts as active, so such rows
			// are never hidden.
			try { return _activeProperty == null || _activeProperty.PropertyType != typeof(bool) || (bool)_activeProperty.GetValue(aItem); }
			catch { return true; }
		}

		private void ApplyFilter()
		{
			var _view = CollectionViewSource.GetDefaultView(_grid.ItemsSource);
			if (_view == null) return;
			string _q = (_search.Text ?? string.Empty).Trim();
			// When the checkbox is hidden, inactive rows are always shown.
			bool _inactive = _showInactive.Visibility != Visibility.Visible || _showInactive.IsChecked.GetValueOrDefault();
			_view.Filter = delegate (object o)
			{
				var _row = o as TEntity;
				if (_row == null) return false;
				if (!_inactive && !IsRowActive(_row)) return false;
				// Matches a case-insensitive substring of Description using the current culture;
				// an empty query matches every row.
				return _q.Length == 0 || (_row.Description ?? string.Empty).IndexOf(_q, StringComparison.CurrentCultureIgnoreCase) >= 0;
			};
			_view.Refresh();
			// Example: 20 items with 5 left after filtering gives the "{0} van {1} rijen" text
			// with 5 and 20; the plural form is chosen by the total, not by the shown count.
			int _shown = _view.Cast<object>().Count();
			_count.Text = _shown == _items.Count
				? ClubUtilities.ResolvePlural(T.Or("lblRowsCount", "{0} rijen"), _items.Count).Replace("{0}", _items.Count.ToString())
				: ClubUtilities.ResolvePlural(T.Or("lblRowsOfCount", "{0} van {1} rijen"), _items.Count).Replace("{0}", _shown.ToString()).Replace("{1}", _items.Count.ToString());
			// Depends on the total item count, so a search with no hits shows an empty grid
			// without the overlay.
			_empty.Visibility = _items.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
			SetRemoveButton();
		}

		private void SetRemoveButton()
		{
			int _n = _grid.SelectedItems.OfType<TEntity>().Count();
			_remove.IsEnabled = _n > 0;
			// Example: three selected rows give "Verwijderen (3)"; a single row shows the plain
			// label.
			_removeText.Text = T.Or("btndelete", "Verwijderen") + (_n > 1 ? " (" + _n + ")" : string.Empty);
		}

		// Venster schaalt naar het aantal rijen (begrensd).
		private void SizeToRows()
		{
			// The row count is clamped to 6–16. Example: 10 items without subtitle gives 266 + 320
			// = 586 pixels; 2 items gives 266 + 6 × 32 = 458, which the 480 minimum raises to 480.
			int _rows = Math.Max(6, Math.Min(_items.Count, 16));
			double _chrome = 230 + (_subtitle.Text.Length > 0 ? 44 : 0) + 36;         // titelbalk + knoppenbalk + (uitleg) + rand
			double _needed = _chrome + _rows * 32.0;
			Height = Math.Max(480, Math.Min(_needed, SystemParameters.WorkArea.Height - 60));
		}

		// Venster schaalt naar de werkelijke kolombreedtes.
		private void SizeToColumns()
		{
			// 104 covers the fixed space outside the columns; star columns count as at least 260,
			// so Active 66 + Sequence 72 + Description 260 gives 502.
			double _cols = 104;
			foreach (DataGridColumn _c in _grid.Columns)
			{
				// DisplayValue can still be 0 before layout, in which case the declared width is
				// used.
				_cols += _c.Width.IsStar ? Math.Max(_c.MinWidth, 260) : (_c.Width.DisplayValue > 0 ? _c.Width.DisplayValue : _c.Width.Value);
			}
			_bar.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
			// The window is also made wide enough for the measured toolbar plus 264 pixels.
			_cols = Math.Max(_cols, _bar.DesiredSize.Width + 40 + 24 + 200);
			// Clamped to the work area less 40, but MinWidth wins if the work area is smaller.
			Width = Math.Max(MinWidth, Math.Min(_cols, SystemParameters.WorkArea.Width - 40));
		}

		private void SetButtons()
		{
			bool _dirty;
			// A failing change check counts as no change, so only _edited can enable saving in
			// that case.
			try { _dirty = ConfigChanges.HasRealChanges(_entities.GetData(false)); }
			catch { _dirty = false; }
			_save.IsEnabled = _dirty || _edited;
			RecordState = _save.IsEnabled ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
		}

		private void SetButtonsLater()
		{
			// Background priority runs SetButtons after the pending edit work on the dispatcher is
			// done.
			Dispatcher.BeginInvoke(new Action(SetButtons), System.Windows.Threading.DispatcherPriority.Background);
		}

		private void MarkEdited()
		{
			_edited = true;
			_save.IsEnabled = true;
			RecordState = ConfigRecordState.Dirty;
		}

		private void Grid_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Every keystroke in the grid also queues a refresh of the save state.
			SetButtonsLater();
			var _col = _grid.CurrentColumn as DataGridTextColumn;
			// In the SequenceNo column, input that contains any non-digit character is rejected;
			// other columns are not affected.
			if (_col != null && (_col.Binding as Binding)?.Path?.Path == "SequenceNo" && !e.Text.All(char.IsDigit)) e.Handled = true;
		}

		private void CommitEdits()
		{
			// Commits the cell first so its value reaches the entity, then ends the row edit.
			_grid.CommitEdit(DataGridEditingUnit.Cell, true);
			_grid.CommitEdit(DataGridEditingUnit.Row, true);
		}

		private void Save()
		{
			CommitEdits();
			// Checks all items, including rows hidden by the filter, which is why the search is
			// cleared and inactive rows are shown before selecting the blank row.
			var _empty = _items.FirstOrDefault(i => string.IsNullOrWhiteSpace(i.Description));
			if (_empty != null)
			{
				_grid.Tag = true;                                  // nu pas de verplichte rode rand tonen
				if (!string.IsNullOrEmpty(_search.Text)) _search.Text = string.Empty;
				// If the box was unchecked, this raises Checked and so reruns ApplyFilter.
				_showInactive.IsChecked = true;
				// Rebuilds the rows so the red-border trigger sees the new Tag value.
				_grid.Items.Refresh();
				_grid.SelectedItem = _empty;
				_grid.ScrollIntoView(_empty);
				MessageDialog.Warn(this, T.Or("msgDescriptionRequired", "Vul een omschrijving in."));
				return;
			}
			if (_validate != null)
			{
				string _msg = null;
				// An exception thrown by the validator is shown as the validation message.
				try { _msg = _validate(); } catch (Exception aEx) { _msg = aEx.Message; }
				if (!string.IsNullOrEmpty(_msg)) { MessageDialog.Warn(this, _msg); return; }
			}
			try
			{
				// If Update throws, the error is logged and shown, and the window stays open with
				// its edits.
				_entities.Update();
			}
			catch (Exception aEx)
			{
				DebugLog.Warn("onderhoud: opslaan: " + aEx, "Entity");
				MessageDialog.Warn(this, aEx.Message);
				return;
			}
			Saved = true;
			_closingDecided = true;
			Close();
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// Pending edits are committed and the save state recomputed first, so an edit still
			// open in a cell counts as a change.
			if (!_closingDecided && !Saved) { CommitEdits(); SetButtons(); }
			if (!_closingDecided && !Saved && _save.IsEnabled)
			{
				// AskChoice returns true for save, false for discard, and null to cancel closing.
				switch (MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null,
					T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"))) // OK=opslaan · nee=weggooien
				{
					case true:
						e.Cancel = true;
						// The close is cancelled and Save is queued, because WPF does not allow
						// Close while Closing is in progress; Save closes the window itself when
						// it succeeds and leaves it open when a check fails.
						Dispatcher.BeginInvoke(new Action(Save));
						return;
					case false: break;
					default: e.Cancel = true; return;               // geen keuze: annuleren
				}
			}
			// Every close that does not come from a successful save calls Refresh on the entity
			// list, including discard and closes with no changes; a failure is only logged.
			if (!Saved)
			{
				try { _entities.Refresh(); }
				catch (Exception aEx) { DebugLog.Warn("onderhoud: verversen: " + aEx.Message, "Entity"); }
			}
		}

		private void Add()
		{
			try
			{
				CommitEdits();
				// Clears the search so the new row, whose description is blank, is not filtered
				// out.
				if (_search.Text.Length > 0) _search.Text = string.Empty;
				var _item = _entities.AddNew();
				Bind();
				_grid.SelectedItem = _item;
				_grid.ScrollIntoView(_item);
				// Prefers the column bound to Description and falls back to the first column.
				var _descColumn = _grid.Columns.FirstOrDefault(c => (c as DataGridBoundColumn)?.Binding is Binding b && b.Path?.Path == "Description") ?? _grid.Columns.FirstOrDefault();
				if (_descColumn != null)
				{
					_grid.CurrentCell = new DataGridCellInfo(_item, _descColumn);
					_grid.Focus();
					// BeginEdit is deferred until the grid has built the row for the new item.
					Dispatcher.BeginInvoke(new Action(() => _grid.BeginEdit()), System.Windows.Threading.DispatcherPriority.Background);
				}
				// Enables saving even though the new row may still be blank; Save then rejects the
				// blank description.
				MarkEdited();
			}
			catch (Exception aEx)
			{
				DebugLog.Warn("onderhoud: toevoegen: " + aEx, "Entity");
				MessageDialog.Warn(this, aEx.Message);
			}
		}

		private void Remove()
		{
			try
			{
				CommitEdits();
				var _sel = _grid.SelectedItems.OfType<TEntity>().ToList();
				if (_sel.Count == 0) return;                     // geen prompt zonder selectie
				// A single row is named, with "-" for a blank description; several rows are
				// counted.
				string _question = _sel.Count == 1
					? T.Or("msgDeleteRowNamed", "'{0}' verwijderen?").Replace("{0}", string.IsNullOrWhiteSpace(_sel[0].Description) ? "-" : _sel[0].Description)
					: ClubUtilities.ResolvePlural(T.Or("msgDeleteRows", "{0} rijen verwijderen?"), _sel.Count).Replace("{0}", _sel.Count.ToString());
				if (!MessageDialog.Ask(this, _question)) return;
				// in gebruik → overslaan
				var _kept = new List<string>();
				bool _removed = false;
				// Delete returning false leaves that item in place and records its description.
				foreach (var _item in _sel) { if (_entities.Delete(_item.Id)) _removed = true; else _kept.Add(_item.Description); }
				// The grid is rebound and saving enabled only if at least one item was actually
				// removed.
				if (_removed) { Bind(); MarkEdited(); }
				// Kept descriptions are listed only when more than one row was selected.
				if (_kept.Count > 0)
					MessageDialog.Warn(this, T.Get("mskSubInUseCannotDelete") + (_sel.Count > 1 ? System.Environment.NewLine + string.Join(", ", _kept) : string.Empty));
			}
			catch (Exception aEx)
			{
				DebugLog.Warn("onderhoud: verwijderen: " + aEx, "Entity");
				MessageDialog.Warn(this, aEx.Message);
			}
		}

		private static TParent FindParent<TParent>(DependencyObject aChild) where TParent : DependencyObject
		{
			while (aChild != null)
			{
				var _parent = aChild as TParent;
				if (_parent != null) return _parent;
				// Visual nodes are walked through the visual tree and other nodes through the
				// logical tree; the starting element itself is checked first.
				aChild = aChild is System.Windows.Media.Visual ? System.Windows.Media.VisualTreeHelper.GetParent(aChild) : LogicalTreeHelper.GetParent(aChild);
			}
			return null;
		}
	}
}
