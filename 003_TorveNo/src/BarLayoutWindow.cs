using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
	/// <summary>
	/// "Bar layout": designs a till layout per tab ("groep"). It defines the tabs of a layout, their grid
	/// size and the tiles of each tab, and arranges the tiles on a grid preview.
	/// Tiles reference a PosItem, so the caption and picture are taken from the article; the layout only
	/// decides where a tile sits, how many cells it spans, its background colour and whether its name shows.
	///
	/// The grid here is a grid of *cells*: a tile occupies a whole number of cells (row, column +
	/// rowspan/columnspan), which is exactly what the database stores.
	///
	/// Click a free cell → a tile is added in that cell.  Drag a tile with the mouse to move it, drag its
	/// right/bottom edge to make it span more cells.
	///
	/// A layout edit is its own draft: Save persists the structure and notifies the other tills; leaving
	/// with unsaved changes asks whether to keep them.
	/// </summary>
	internal sealed class BarLayoutWindow : ConfigWindow
	{
		private const int NumericMax = 99;
		private const double EdgeMargin = 12;  // the resize edge of a tile, also the spacing between the cards

		private readonly ConnectedUser _user;
		private readonly bool _licensed = true;  // bar licence — rows are view-only without it
		private readonly Button _save = ConfigCode.Primary("btnSave", "Opslaan");
		private readonly ConfigRecordPicker _layoutPicker = new ConfigRecordPicker { Margin = new Thickness(0, 0, 8, 0) };
		private readonly Button _previous = ConfigCode.PreviousButton();
		private readonly Button _next = ConfigCode.NextButton();
		private readonly TextBlock _position = ConfigCode.NavPosition();
		private readonly DataGrid _groupGrid = PosStockUi.Grid();
		private readonly DataGrid _itemGrid = PosStockUi.Grid();
		private readonly SettingsCard _groupCard = new SettingsCard();
		private readonly SettingsCard _itemCard = new SettingsCard();
		private readonly SettingsCard _previewCard = new SettingsCard();
		private readonly Canvas _surface = new Canvas { ClipToBounds = true };
		private readonly Canvas _lines = new Canvas();
		private List<KeyValuePair<int, string>> _groupChoices = new List<KeyValuePair<int, string>>();
		private List<KeyValuePair<int, string>> _itemChoices = new List<KeyValuePair<int, string>>();
		private List<KeyValuePair<int, string>> _layouts = new List<KeyValuePair<int, string>>();
		private DataGridTextColumn _rowColumn;
		private DataGridTextColumn _colColumn;
		private DataGridTemplateColumn _groupColumn;
		private DataGridTemplateColumn _articleColumn;
		private DataRowView _dragGroup;  // the tab that is being moved with the group grid's drag handle
		private LayoutGroups _groups;
		private LayoutGroupItems _items;
		private DLPos.STPOSLAYOUTGROUPDataTable _groupTable;
		private DLPos.STPOSLAYOUTGROUPITEMDataTable _itemTable;
		private int _layoutId;
		private int _groupId;               // the group whose items are shown — to find it after a reload
		private bool _groupsChanged;
		private bool _layoutChanged;
		private bool _busy;                 // a programmatic change of the grids
		private bool _previewPending;       // a refresh of the preview has been queued

		// The drag on the preview.  A move shifts the tile by whole cells, a resize stretches it over
		// whole cells.
		private enum EditOp { None, Move, ResizeR, ResizeB, ResizeBR }
		private EditOp _op;
		private Border _dragTile;           // the tile that is being moved or resized
		private Point _dragOffset;          // where in the tile it was grabbed — kept while moving

		/// <summary>True once this window has saved.</summary>
		public bool Saved { get; private set; }

		/// <param name="aOwner">The Windows owner.</param>
		/// <param name="aUser">The connected user.</param>
		public BarLayoutWindow(Window aOwner, ConnectedUser aUser)
		{
			_user = aUser;
			PosStockUi.Setup(this, aOwner, 1180, 720, 860, 520, "pack://application:,,,/Resources/PosArticles/cup.png");
			ConfigCode.UseConfigLook(this);
			// The grids share the height themselves — nothing may scroll away.
			ContentScrolls = false;

			Title = PosStockUi.ScreenTitle(aUser?.PosLayouts, T.Or("LBLBARLAYOUT", "Bar layout"));
			// If reading the club fails, editing stays allowed.
			try { _licensed = aUser.CurrentClub?.BarLicensed ?? true; } catch { }
			CommandBar = BuildBar();
			RecordBar = BuildRecordBar();
			var lContent = new DockPanel();
			var lHelp = ConfigCode.Subtitle(aUser?.PosLayouts);
			DockPanel.SetDock(lHelp, Dock.Bottom);
			lContent.Children.Add(lHelp);
			lContent.Children.Add(BuildContent());
			Content = lContent;

			LoadChoices();
			LoadLayouts(0);

			// Same keystrokes as the Configuration card they belong to.
			SaveRequested += delegate { if (_save.IsEnabled) Save_Click(); };
			PreviousRequested += delegate { if (_previous.IsEnabled) StepLayout(-1); };
			NextRequested += delegate { if (_next.IsEnabled) StepLayout(1); };
			// The cell size depends on the surface size, so every resize redraws the preview.
			_surface.SizeChanged += delegate { ShowLayout(); };
			Closing += Window_Closing;
		}

		// ---------------------------------------------------------------------
		// Layout
		// ---------------------------------------------------------------------

		private UIElement BuildBar()
		{
			var lBar = new StackPanel { Orientation = Orientation.Horizontal };
			_save.Click += delegate { Save_Click(); };
			lBar.Children.Add(_save);
			lBar.Children.Add(ConfigCode.Sep());
			var lManage = ConfigCode.TextButton(T.Or("lblManageLayouts", "Layouts beheren") + " ›");
			lManage.ToolTip = T.Or("lbledit", "Bewerken") + ": " + T.Or("LBLBARLAYOUT", "Bar layout");
			lManage.Click += delegate { EditLayouts_Click(); };
			lBar.Children.Add(lManage);
			return lBar;
		}

		private UIElement BuildRecordBar()
		{
			var lBar = new StackPanel { Orientation = Orientation.Horizontal, Children = { ConfigCode.BarLabel(T.Or("LBLBARLAYOUT", "Bar layout")) } };
			_layoutPicker.TextOf = delegate (object aObject)
			{
				return aObject is KeyValuePair<int, string> l ? l.Value ?? string.Empty : string.Empty;
			};
			_layoutPicker.Picked += delegate (object aObject)
			{
				if (aObject is KeyValuePair<int, string> l)
				{
					SelectLayout(l.Key);
				}
			};
			lBar.Children.Add(_layoutPicker);
			_previous.Click += delegate { StepLayout(-1); };
			lBar.Children.Add(_previous);
			lBar.Children.Add(_position);
			_next.Click += delegate { StepLayout(1); };
			lBar.Children.Add(_next);
			return lBar;
		}

		private UIElement BuildContent()
		{
			// Left: the tabs and their tiles in grids, right: the preview — always the current tab.
			var lGrid = new Grid
			{
				ColumnDefinitions = {
					new ColumnDefinition { Width = new GridLength(560), MinWidth = 380 },
					new ColumnDefinition { Width = new GridLength(16) },
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MinWidth = 260 }
				}
			};

			var lLeft = new Grid();
			lLeft.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			lLeft.RowDefinitions.Add(new RowDefinition { Height = new GridLength(12) });
			lLeft.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star), MinHeight = 180 });
			// The tab card takes at most half of the height, the tile card the rest.
			lLeft.SizeChanged += delegate (object aSender, SizeChangedEventArgs aE)
			{
				// The tab card gets at most half the height, but never less than 180 px, so at
				// least a few tabs stay visible.
				_groupCard.MaxHeight = Math.Max(180, (aE.NewSize.Height - EdgeMargin) / 2);
			};
			BuildGroupGrid();
			_groupCard.Title = T.Or("lblTabs", "Tabbladen");
			_groupCard.Note = T.Or("lblTabsOrderHelp", "Volgorde = slepen.");
			_groupCard.Content = GridPanel(_groupGrid, T.Or("lblTab", "Tabblad"), delegate ()
			{
				AddGroup_Click();
			});
			lLeft.Children.Add(_groupCard);

			BuildItemGrid();
			_itemCard.Content = GridPanel(_itemGrid, T.Or("lblBarButton", "Knop"), delegate ()
			{
				AddItem_Click(0, 0);
			});
			Grid.SetRow(_itemCard, 2);
			lLeft.Children.Add(_itemCard);
			lGrid.Children.Add(lLeft);

			// The divider between the two columns.
			var lSplitter = new GridSplitter { Width = 16, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Stretch, Background = Brushes.Transparent, ResizeDirection = GridResizeDirection.Columns };
			Grid.SetColumn(lSplitter, 1);
			lGrid.Children.Add(lSplitter);

			var lPreview = new DockPanel { Margin = new Thickness(16, EdgeMargin, 16, 14) };
			var lHelp = ConfigCode.Note(T.Or("lblBarLayoutPreviewHelp", "Sleep de rand van een knop om hem over meer vakken te laten lopen. Klik op een leeg vak = knop toevoegen."));
			lHelp.Margin = new Thickness(0, 10, 0, 0);
			DockPanel.SetDock(lHelp, Dock.Bottom);
			lPreview.Children.Add(lHelp);
			var lStack = new Grid();
			lStack.Children.Add(_lines);   // the empty cells BEHIND the tiles
			lStack.Children.Add(_surface);
			lPreview.Children.Add(lStack);
			_previewCard.Content = lPreview;
			Grid.SetColumn(_previewCard, 2);
			lGrid.Children.Add(_previewCard);
			return lGrid;
		}

		/// <summary>A small action to add a row, under the grid.</summary>
		private UIElement GridPanel(DataGrid aGrid, string aAddText, System.Action aAdd)
		{
			var lPanel = new DockPanel();
			var lAdd = new Button { Margin = new Thickness(12, 6, 0, 8), HorizontalAlignment = HorizontalAlignment.Left };
			var lContent = new TextBlock { Text = "+ " + aAddText };
			lContent.SetResourceReference(StyleProperty, "CardLink");
			lAdd.Content = lContent;
			lAdd.Template = PlainButtonTemplate();
			lAdd.Cursor = Cursors.Hand;
			lAdd.Click += delegate { aAdd(); };
			lAdd.IsEnabled = _licensed;
			DockPanel.SetDock(lAdd, Dock.Bottom);
			lPanel.Children.Add(lAdd);

			aGrid.BorderThickness = new Thickness(0);
			aGrid.Background = Brushes.Transparent;
			lPanel.Children.Add(aGrid);
			return lPanel;
		}

		/// <summary>The small buttons are plain ones — the card grid's look, not a big button.</summary>
		private static ControlTemplate PlainButtonTemplate()
		{
			var lTemplate = new ControlTemplate(typeof(Button));
			var lBorder = new FrameworkElementFactory(typeof(Border));
			lBorder.SetValue(Border.BackgroundProperty, Brushes.Transparent);
			lBorder.SetValue(Border.PaddingProperty, new Thickness(4, 2, 4, 2));
			var lPresenter = new FrameworkElementFactory(typeof(ContentPresenter));
			lPresenter.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
			lPresenter.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
			lBorder.AppendChild(lPresenter);
			lTemplate.VisualTree = lBorder;
			var lDisabled = new Trigger { Property = IsEnabledProperty, Value = false };
			lDisabled.Setters.Add(new Setter(OpacityProperty, 0.4));
			lTemplate.Triggers.Add(lDisabled);
			return lTemplate;
		}

		/// <summary>A delete button to put in a grid cell.</summary>
		private DataGridTemplateColumn RemoveColumn(System.Action<DataRowView> aRemove)
		{
			var lButton = new FrameworkElementFactory(typeof(Button));
			lButton.SetValue(Control.TemplateProperty, PlainButtonTemplate());
			lButton.SetValue(CursorProperty, Cursors.Hand);
			lButton.SetValue(FocusableProperty, false);
			lButton.SetValue(IsEnabledProperty, _licensed);
			lButton.SetValue(ToolTipProperty, T.Or("btndelete", "Verwijderen"));
			var lIcon = new FrameworkElementFactory(typeof(PackIconLucide));
			lIcon.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.Trash2);
			lIcon.SetValue(WidthProperty, 14.0);
			lIcon.SetValue(HeightProperty, 14.0);
			lIcon.SetResourceReference(ForegroundProperty, "CardGridMuted");
			lButton.AppendChild(lIcon);
			lButton.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(delegate (object aSender, RoutedEventArgs aE)
			{
				aE.Handled = true;
				if (aSender is FrameworkElement lElement && lElement.DataContext is DataRowView lRow)
				{
					aRemove(lRow);
				}
			}));
			return new DataGridTemplateColumn { CellTemplate = new DataTemplate { VisualTree = lButton }, Width = 48, CanUserResize = false };
		}

		private void BuildGroupGrid()
		{
			// The drag of a tab is started with its drag handle — an ordinary drag over a row would fight
			// the click that selects it.
			_groupGrid.SelectionChanged += delegate (object aSender, SelectionChangedEventArgs aE)
			{
				// Selection events bubble up from the combo boxes inside the cells; only the
				// grid's own change counts as choosing another tab.
				if (ReferenceEquals(aE.OriginalSource, _groupGrid))
				{
					GroupGrid_SelectionChanged();
				}
			};
			_groupGrid.Columns.Add(GripColumn());
			_groupColumn = ComboColumn(T.Or("lblGroup", "Groep"), "group_id", delegate () { return _groupChoices; }, GroupCombo_Changed);
			_groupColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
			_groupColumn.MinWidth = 150;
			_groupGrid.Columns.Add(_groupColumn);
			_groupGrid.Columns.Add(StepperColumn(Capital(T.Or("lblRows", "Rijen")), "rowcount"));
			_groupGrid.Columns.Add(StepperColumn(Capital(T.Or("lblColumns", "Kolommen")), "columncount"));
			// The delete acts on the selection. Selecting the clicked row can be refused by the
			// selection handler when the person cancels saving, and then nothing is deleted.
			_groupGrid.Columns.Add(RemoveColumn(delegate (DataRowView lRow) { if (!ReferenceEquals(_groupGrid.SelectedItem, lRow)) _groupGrid.SelectedItem = lRow; if (ReferenceEquals(_groupGrid.SelectedItem, lRow)) RemoveGroup_Click(); }));
			_groupGrid.PreviewMouseMove += GroupGrid_DragMove;
			_groupGrid.PreviewMouseLeftButtonUp += delegate (object aSender, MouseButtonEventArgs aE)
			{
				if (_dragGroup != null)
				{
					EndGroupDrag();
					aE.Handled = true;
				}
			};
			_groupGrid.LostMouseCapture += delegate (object aSender, MouseEventArgs aE)
			{
				if (_dragGroup != null)
				{
					EndGroupDrag();
				}
			};
		}

		/// <summary>The Dutch captions come lower-case — as a header they start with a capital.</summary>
		private static string Capital(string aText)
		{
			return string.IsNullOrEmpty(aText) ? string.Empty : char.ToUpper(aText[0]) + aText.Substring(1);
		}

		private void BuildItemGrid()
		{
			_itemGrid.SelectionChanged += delegate (object aSender, SelectionChangedEventArgs aE)
			{
				// Same filter as the group grid, so a combo in a tile row does not redraw the
				// preview.
				if (ReferenceEquals(aE.OriginalSource, _itemGrid))
				{
					SchedulePreview();
				}
			};
			_itemGrid.PreviewTextInput += delegate (object aSender, TextCompositionEventArgs aE)
			{
				NumericInput(_itemGrid, aE, delegate (DataGridColumn aColumn)
				{
					return ReferenceEquals(aColumn, _rowColumn) || ReferenceEquals(aColumn, _colColumn);
				});
			};
			_itemGrid.CellEditEnding += delegate (object aSender, DataGridCellEditEndingEventArgs aE)
			{
				NumericEditEnding(aE, ReferenceEquals(aE.Column, _rowColumn) || ReferenceEquals(aE.Column, _colColumn));
			};
			_articleColumn = ComboColumn(T.Or("lblArticle", "Artikel"), "item_id", delegate () { return _itemChoices; }, ArticleCombo_Changed);
			_articleColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
			_articleColumn.MinWidth = 170;
			_itemGrid.Columns.Add(_articleColumn);
			_rowColumn = PosStockUi.NumberColumn(T.Or("lblRow", "Rij"), "[row]", 52, 2, null, false, false);
			_itemGrid.Columns.Add(_rowColumn);
			_colColumn = PosStockUi.NumberColumn(T.Or("lblColumn", "Kolom"), "[column]", 62, 2, null, false, false);
			_itemGrid.Columns.Add(_colColumn);
			_itemGrid.Columns.Add(ShowNameColumn());
			_itemGrid.Columns.Add(PosStockUi.ColorColumn(T.Or("lblBackgroundColor", "Achtergrond"), "backgroundcolor", 108, delegate (DataRowView lRow, int aArgb)
			{
				lRow.Row["backgroundcolor"] = aArgb;
				_itemGrid.Items.Refresh();
				MarkItems();
			}));
			_itemGrid.Columns.Add(RemoveColumn(delegate (DataRowView lRow)
			{
				// Select the row first — the delete works on the selection.
				_itemGrid.SelectedItem = lRow;
				RemoveItem_Click();
			}));
		}

		/// <summary>
		/// Whether the name is shown — a switch, not a checkbox. A click toggles directly without a
		/// commit, so OneWay-bind and write the DataRow on the click.
		/// </summary>
		private DataGridTemplateColumn ShowNameColumn()
		{
			var lBox = new FrameworkElementFactory(typeof(CheckBox));
			lBox.SetResourceReference(StyleProperty, "ConfigSwitch");
			lBox.SetValue(FocusableProperty, false);
			lBox.SetValue(IsEnabledProperty, _licensed);
			lBox.SetBinding(ToggleButton.IsCheckedProperty, new Binding("[show_name]") { Mode = BindingMode.OneWay });
			lBox.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(delegate (object aSender, RoutedEventArgs aE)
			{
				var lBox2 = aSender as CheckBox;
				// The switch is bound OneWay, so the row is written here. Rows that are deleted or
				// detached can no longer be written.
				if (lBox2?.DataContext is DataRowView lRow && lRow.Row.RowState != DataRowState.Deleted && lRow.Row.RowState != DataRowState.Detached)
				{
					lRow.Row["show_name"] = (lBox2.IsChecked == true);
					MarkItems();
				}
			}));
			return new DataGridTemplateColumn { Header = T.Or("lblName", "Naam"), CellTemplate = new DataTemplate { VisualTree = lBox }, Width = 70 };
		}

		/// <summary>The handle at the front of a tab row to drag it to another place; a click elsewhere selects the tab.</summary>
		private DataGridTemplateColumn GripColumn()
		{
			var lGrip = new FrameworkElementFactory(typeof(Border));
			lGrip.SetValue(Border.BackgroundProperty, Brushes.Transparent);
			lGrip.SetValue(CursorProperty, _licensed ? Cursors.SizeNS : null);
			lGrip.SetValue(ToolTipProperty, T.Or("lblDragToReorder", "Sleep om de volgorde te wijzigen"));
			lGrip.SetValue(Border.PaddingProperty, new Thickness(2, 6, 2, 6));
			var lIcon = new FrameworkElementFactory(typeof(PackIconLucide));
			lIcon.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.GripVertical);
			lIcon.SetValue(WidthProperty, 14.0);
			lIcon.SetValue(HeightProperty, 14.0);
			lIcon.SetResourceReference(ForegroundProperty, "CardGridMuted");
			lGrip.AppendChild(lIcon);
			lGrip.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(delegate (object aSender, MouseButtonEventArgs aE)
			{
				if (!_licensed || !((aSender as FrameworkElement)?.DataContext is DataRowView lRow))
				{
					return;
				}
				// Open cell edits are committed first, because re-sorting the view while a cell is
				// in edit mode could throw or lose the edit.
				CommitEdits();
				_dragGroup = lRow;
				// The grid, not the grip, takes the capture, so PreviewMouseMove keeps arriving
				// while the mouse leaves the small handle or the row.
				_groupGrid.CaptureMouse();
				aE.Handled = true;
			}));
			return new DataGridTemplateColumn { CellTemplate = new DataTemplate { VisualTree = lGrip }, Width = 34, CanUserResize = false };
		}

		/// <summary>The tab follows the mouse from row to row — as long as the button is held, wherever it is.</summary>
		private void GroupGrid_DragMove(object sender, MouseEventArgs e)
		{
			if (_dragGroup == null)
			{
				return;
			}
			if (e.LeftButton != MouseButtonState.Pressed)
			{
				// If the button is no longer pressed, the release happened where no mouse-up
				// reached the grid, so the drag is ended here.
				EndGroupDrag();  // the release happened outside the window
				return;
			}
			var lRow = PosStockUi.FindParent<DataGridRow>(_groupGrid.InputHitTest(e.GetPosition(_groupGrid)) as DependencyObject)?.Item as DataRowView;
			if (lRow == null || lRow.Row == _dragGroup.Row)
			{
				return;
			}
			// The order is taken from the DefaultView, sorted on tab_seq, so it is what the grid
			// shows. Moving the dragged row to the hovered index and renumbering gives one row
			// shift per mouse-move.
			var lRows = _groupTable.DefaultView.Cast<DataRowView>().Select(v => v.Row).ToList();
			int lFrom = lRows.IndexOf(_dragGroup.Row);
			int lTo = lRows.IndexOf(lRow.Row);
			if (lFrom < 0 || lTo < 0)
			{
				return;
			}
			lRows.RemoveAt(lFrom);
			lRows.Insert(lTo, _dragGroup.Row);
			// Writing tab_seq re-sorts the view and can move the selection. _busy keeps
			// GroupGrid_SelectionChanged from reloading tiles halfway through the drag, and
			// KeepSelectedGroup then puts the selection back.
			_busy = true;
			try
			{
				// New order, consecutive from 1 — the order in which the till shows the tabs.
				for (int i = 0; i < lRows.Count; i++)
				{
					// Rows that already have the right number are skipped, so each move only
					// changes the rows that actually shifted.
					if (lRows[i]["tab_seq"] is int lSeq && lSeq == i + 1)
					{
						continue;
					}
					lRows[i]["tab_seq"] = i + 1;
				}
				KeepSelectedGroup();
			}
			catch (Exception lE)
			{
				DebugLog.Warn("layout: volgorde: " + lE.Message, "PosStock");
			}
			finally
			{
				_busy = false;
			}
		}

		private void EndGroupDrag()
		{
			_dragGroup = null;
			if (_groupGrid.IsMouseCaptured)
			{
				_groupGrid.ReleaseMouseCapture();
			}
			_busy = true;
			try
			{
				KeepSelectedGroup();
			}
			finally
			{
				_busy = false;
			}
		}

		/// <summary>The selection moved to another row — back to the tab that was selected.</summary>
		private void KeepSelectedGroup()
		{
			// A group id of 0 means nothing was selected before, so there is nothing to restore.
			if (_groupId <= 0 || CurrentGroupId == _groupId)
			{
				return;
			}
			var lRow = _groupTable.DefaultView.Cast<DataRowView>().FirstOrDefault(delegate (DataRowView r) { return r.Row["group_id"] is int n && n == _groupId; });
			if (lRow != null)
			{
				_groupGrid.SelectedItem = lRow;
			}
		}

		/// <summary>A counter for rows and columns: a −, the number, a +.</summary>
		private DataGridTemplateColumn StepperColumn(string aHeader, string aField)
		{
			var lBox = new FrameworkElementFactory(typeof(Border));
			lBox.SetValue(Border.CornerRadiusProperty, new CornerRadius(5));
			lBox.SetValue(Border.BorderThicknessProperty, new Thickness(1));
			lBox.SetResourceReference(Border.BorderBrushProperty, "CardToolBorder");
			lBox.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
			lBox.SetValue(HeightProperty, 26.0);
			lBox.SetValue(WidthProperty, 84.0);
			lBox.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
			var lPanel = new FrameworkElementFactory(typeof(DockPanel));
			lPanel.SetValue(DockPanel.LastChildFillProperty, true);
			lPanel.AppendChild(StepButton("−", aField, -1, Dock.Left));
			lPanel.AppendChild(StepButton("+", aField, 1, Dock.Right));
			var lText = new FrameworkElementFactory(typeof(TextBlock));
			lText.SetBinding(TextBlock.TextProperty, new Binding("[" + aField + "]") { Mode = BindingMode.OneWay });
			lText.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);
			lText.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
			lText.SetValue(TextBlock.FontWeightProperty, FontWeights.SemiBold);
			lPanel.AppendChild(lText);
			lBox.AppendChild(lPanel);
			return new DataGridTemplateColumn { Header = aHeader, CellTemplate = new DataTemplate { VisualTree = lBox }, Width = 108 };
		}

		private FrameworkElementFactory StepButton(string aGlyph, string aField, int aDelta, Dock aDock)
		{
			var lButton = new FrameworkElementFactory(typeof(Button));
			lButton.SetValue(Control.TemplateProperty, PlainButtonTemplate());
			lButton.SetValue(CursorProperty, Cursors.Hand);
			lButton.SetValue(FocusableProperty, false);
			lButton.SetValue(WidthProperty, 24.0);
			lButton.SetValue(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Center);
			lButton.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
			lButton.SetResourceReference(Control.ForegroundProperty, "CardGridHeaderText");
			lButton.SetValue(DockPanel.DockProperty, aDock);
			lButton.SetValue(IsEnabledProperty, _licensed);
			lButton.SetValue(ContentControl.ContentProperty, aGlyph);
			lButton.SetValue(FontWeightProperty, FontWeights.Bold);
			lButton.SetValue(FontSizeProperty, 13.0);
			lButton.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(delegate (object aSender, RoutedEventArgs aE)
			{
				if (!((aSender as FrameworkElement)?.DataContext is DataRowView lRow2)) return;
				// Between 1 and the maximum.
				int lValue = lRow2.Row[aField] is int n ? n : 0;
				// The counter stays within 1 to NumericMax; a missing value counts as 0, so +
				// gives 1.
				int lNew = Math.Max(1, Math.Min(NumericMax, lValue + aDelta));
				if (lNew == lValue)
				{
					return;
				}
				lRow2.Row[aField] = lNew;
				MarkGroups();
				aE.Handled = true;
			}));
			return lButton;
		}

		private DataGridTemplateColumn ComboColumn(string aHeader, string aField, Func<List<KeyValuePair<int, string>>> aChoices, Action<DataRowView, ComboBox, int> aChanged)
		{
			var lCombo = new FrameworkElementFactory(typeof(ComboBox));
			lCombo.SetResourceReference(StyleProperty, "ExeComboBox");
			lCombo.SetValue(MarginProperty, new Thickness(2, 1, 2, 1));
			lCombo.SetValue(HeightProperty, 24.0);
			lCombo.SetValue(ItemsControl.DisplayMemberPathProperty, "Value");
			lCombo.SetValue(Selector.SelectedValuePathProperty, "Key");
			lCombo.SetValue(IsEnabledProperty, _licensed);
			// The items are built when the cell is shown the first time.
			lCombo.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(delegate (object aSender, RoutedEventArgs aE)
			{
				// The choices are set only once per combo, because cells get re-used. The binding
				// is set after ItemsSource, otherwise the selected value could not be matched yet.
				if (!(aSender as ComboBox is ComboBox lCombo2 && lCombo2.ItemsSource == null)) return;
				lCombo2.ItemsSource = aChoices();
				lCombo2.SetBinding(Selector.SelectedValueProperty, new Binding("[" + aField + "]") { Mode = BindingMode.OneWay });
			}));
			lCombo.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(delegate (object aSender, SelectionChangedEventArgs aE)
			{
				aE.Handled = true;
				// Handled keeps the combo's change from reaching the grid's own SelectionChanged.
				if (!(aSender is ComboBox lCombo2) || !(lCombo2.DataContext is DataRowView lRow) || !(lCombo2.SelectedValue is int lId)) return;
				if (lRow.Row.RowState == DataRowState.Deleted || lRow.Row.RowState == DataRowState.Detached) return;  // the row is gone
				// Setting the binding also raises SelectionChanged; if the value is the same as
				// the row's, the write is skipped so loading does not count as an edit.
				if (lRow.Row[aField] is int lPrior && lPrior == lId) return;  // the value did not change
				aChanged(lRow, lCombo2, lId);
			}));
			return new DataGridTemplateColumn { Header = aHeader, CellTemplate = new DataTemplate { VisualTree = lCombo } };
		}

		// ---------------------------------------------------------------------
		// Load / save — a layout edit is its own draft
		// ---------------------------------------------------------------------

		private void LoadChoices()
		{
			try { _groupChoices = _user.PosGroups.List.Select(g => new KeyValuePair<int, string>(g.Id, g.Description)).ToList(); }
			catch (Exception lE) { DebugLog.Warn("layout: groepen: " + lE.Message, "PosStock"); }
			try
			{
				_itemChoices = _user.PosItems.List.Where(i => i.Active).Select(i => new KeyValuePair<int, string>(i.Id, i.Description)).OrderBy(i => i.Value ?? string.Empty, StringComparer.CurrentCultureIgnoreCase).ToList();
			}
			catch (Exception lE) { DebugLog.Warn("layout: artikels: " + lE.Message, "PosStock"); }
		}

		private void LoadLayouts(int aSelect)
		{
			var lList = new List<KeyValuePair<int, string>>();
			try
			{
				_user.PosLayouts.Refresh();
				foreach (PosLayout lLayout in _user.PosLayouts)
				{
					lList.Add(new KeyValuePair<int, string>(lLayout.Id, lLayout.Description));
				}
			}
			catch (Exception lE) { DebugLog.Warn("layout: lijst: " + lE.Message, "PosStock"); }
			_layouts = lList;
			// The requested layout, else the first one; without layouts there is nothing to design.
			_layoutPicker.SetItems(_layouts);
			// A key of 0 or less means no layout was requested, so the first one is taken. With no
			// layouts, _layoutId stays 0 and the tables stay empty.
			int lIndex = aSelect > 0 ? _layouts.FindIndex(delegate (KeyValuePair<int, string> l) { return l.Key == aSelect; }) : -1;
			if (lIndex < 0 && _layouts.Count > 0)
			{
				lIndex = 0;
			}
			_layoutId = lIndex >= 0 ? _layouts[lIndex].Key : 0;
			ShowLayoutPosition();
			LoadGroups(0);
		}

		private void ShowLayoutPosition()
		{
			int lIndex = _layouts.FindIndex(delegate (KeyValuePair<int, string> l) { return l.Key == _layoutId; });
			_layoutPicker.Selected = lIndex >= 0 ? (object)_layouts[lIndex] : null;
			_position.Text = lIndex >= 0 ? (lIndex + 1) + " / " + _layouts.Count : string.Empty;
			_previous.IsEnabled = lIndex > 0;
			_next.IsEnabled = lIndex >= 0 && lIndex < _layouts.Count - 1;
		}

		/// <summary>
		/// The tabs of the current layout as a raw data table; selects the given group, else the first one.
		/// </summary>
		private void LoadGroups(int aSelectGroup)
		{
			// The handlers are detached from the old table so edits to a table that is no longer
			// shown do not mark this one as changed.
			if (_groupTable != null)
			{
				_groupTable.RowChanged -= GroupTable_RowChanged;
				_groupTable.RowDeleted -= GroupTable_RowChanged;
			}
			_groups = null;
			_groupTable = new DLPos.STPOSLAYOUTGROUPDataTable();
			if (_layoutId > 0)
			{
				try
				{
					_groups = new LayoutGroups(_user, _layoutId);
					_groupTable = (DLPos.STPOSLAYOUTGROUPDataTable)_groups.GetData(false);
				}
				catch (Exception lE)
				{
					DebugLog.Warn("layout: tabs: " + lE.Message, "PosStock");
					MessageDialog.Warn(this, lE.Message);
				}
			}
			_groupTable.RowChanged += GroupTable_RowChanged;
			_groupTable.RowDeleted += GroupTable_RowChanged;
			// Loading fills the table and raises RowChanged, so the flag is reset after the
			// handlers are attached.
			_groupsChanged = false;

			// The order the till shows the tabs in.
			_busy = true;
			try
			{
				_groupTable.DefaultView.Sort = "tab_seq";
			}
			catch (Exception lE)
			{
				DebugLog.Warn("layout: sortering: " + lE.Message, "PosStock");
			}
			_groupGrid.ItemsSource = _groupTable.DefaultView;
			// The requested group if it is still there, else the first tab, else none.
			var lSelected = _groupTable.DefaultView.Cast<DataRowView>().FirstOrDefault(delegate (DataRowView r) { return r.Row["group_id"] is int lId && lId == aSelectGroup; })
				?? _groupTable.DefaultView.Cast<DataRowView>().FirstOrDefault();
			_groupGrid.SelectedItem = lSelected;
			if (lSelected != null)
			{
				_groupGrid.ScrollIntoView(lSelected);
			}
			_busy = false;

			LoadItems();
		}

		/// <summary>The group that is selected, or null.</summary>
		private DataRowView CurrentGroupRow
		{
			get { return _groupGrid.SelectedItem as DataRowView; }
		}

		/// <summary>The selected group's id, or 0 when none is selected or it is deleted.</summary>
		private int CurrentGroupId
		{
			get
			{
				var lRow = CurrentGroupRow;
				return lRow == null || lRow.Row.RowState == DataRowState.Deleted || lRow.Row.RowState == DataRowState.Detached ? 0 : lRow.Row["group_id"] is int lId ? lId : 0;
			}
		}

		/// <summary>The tiles of the selected group in the grid — rebinds when the layout or group selection changes.</summary>
		private void LoadItems()
		{
			if (_itemTable != null)
			{
				_itemTable.RowChanged -= ItemTable_RowChanged;
				_itemTable.RowDeleted -= ItemTable_RowChanged;
			}
			// The group is remembered so a reload or re-sort can select it again.
			_groupId = CurrentGroupId;
			_items = null;
			_itemTable = new DLPos.STPOSLAYOUTGROUPITEMDataTable();
			if (_layoutId > 0 && _groupId > 0)
			{
				try
				{
					_items = new LayoutGroupItems(_user, _layoutId, _groupId);
					_itemTable = (DLPos.STPOSLAYOUTGROUPITEMDataTable)_items.GetData(false);
				}
				catch (Exception lE)
				{
					DebugLog.Warn("layout: knoppen: " + lE.Message, "PosStock");
					MessageDialog.Warn(this, lE.Message);
				}
			}
			_itemTable.RowChanged += ItemTable_RowChanged;
			_itemTable.RowDeleted += ItemTable_RowChanged;
			// As with the groups, rows loaded from the database do not count as edits.
			_layoutChanged = false;

			// The choice list names every active article — also ones that were inactivated while they were
			// in the layout, so that the tile keeps its text in the combo instead of an empty one.
			AddUsedInactiveChoices();
			_itemGrid.ItemsSource = _itemTable.DefaultView;

			SetButtons();
			ShowLayout();
		}

		/// <summary>Add the articles used in the current layout to the choice list that are no longer active.</summary>
		private void AddUsedInactiveChoices()
		{
			if (_user == null || _itemTable == null)
			{
				return;
			}
			var lChosen = new HashSet<int>(_itemChoices.Select(c => c.Key));
			foreach (DataRow lRow in _itemTable.Rows)
			{
				if (lRow.RowState == DataRowState.Deleted)
				{
					continue;
				}
				if (!(lRow["item_id"] is int lItemId) || lChosen.Contains(lItemId))
				{
					continue;
				}
				var lItem = _user.PosItems.List.FirstOrDefault(delegate (PosItem i) { return i.Id == lItemId; });
				if (lItem != null)
				{
					_itemChoices.Add(new KeyValuePair<int, string>(lItemId, lItem.Description));
					lChosen.Add(lItemId);
				}
			}
		}


		/// <summary>The card titles: the tab's name, its number of tiles and its grid size.</summary>
		private void ShowCaptions()
		{
			string lName = (_groupChoices.FirstOrDefault(delegate (KeyValuePair<int, string> g) { return g.Key == _groupId; }).Value ?? string.Empty).Trim();
			int lCount = _itemTable?.Rows.Cast<DataRow>().Count(delegate (DataRow r) { return r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached; }) ?? 0;
			_itemCard.Title = string.Format(T.Or("lblButtonsInTab", "Knoppen in \"{0}\" ({1})"), lName, lCount);
			_previewCard.Title = lName.Length > 0 ? T.Or("lblExampleLayout", "Voorbeeld") + " · " + lName : T.Or("lblExampleLayout", "Voorbeeld");

			var lGroup = CurrentGroupRow;
			if (lGroup != null && lGroup.Row.RowState != DataRowState.Deleted && lGroup.Row.RowState != DataRowState.Detached)
			{
				int lRows = Math.Max(1, lGroup.Row["rowcount"] is int n ? n : 1);
				int lCols = Math.Max(1, lGroup.Row["columncount"] is int m ? m : 1);
				_previewCard.Note = string.Format(T.Or("lblBarLayoutPreviewSize", "{0} rijen × {1} kolommen · zo ziet de kassa het tabblad."), lRows, lCols);
			}
			else
			{
				_previewCard.Note = null;
			}
		}

		/// <summary>Only real edits count — Commit, Rollback and no-op actions are not changes.</summary>
		private void GroupTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			if (e.Action == DataRowAction.Commit || e.Action == DataRowAction.Nothing || e.Action == DataRowAction.Rollback)
			{
				return;
			}
			MarkGroups();
		}

		private void ItemTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			if (e.Action == DataRowAction.Commit || e.Action == DataRowAction.Nothing || e.Action == DataRowAction.Rollback)
			{
				return;
			}
			MarkItems();
		}

		private void MarkGroups()
		{
			_groupsChanged = true;
			SetButtons();
			SchedulePreview();
		}

		private void MarkItems()
		{
			_layoutChanged = true;
			SetButtons();
			SchedulePreview();
		}

		private bool IsChanged { get { return _groupsChanged || _layoutChanged; } }

		private void SetButtons()
		{
			_save.IsEnabled = _licensed && IsChanged;
			RecordState = IsChanged ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
		}

		private void CommitEdits()
		{
			foreach (DataGrid lGrid in new[] { _groupGrid, _itemGrid })
			{
				lGrid.CommitEdit(DataGridEditingUnit.Cell, true);
				lGrid.CommitEdit(DataGridEditingUnit.Row, true);
			}
		}

		/// <summary>
		/// Persists the tab structure and the tiles of the current tab, and notifies the other tills — a layout edit is its own draft.
		/// </summary>
		private bool SaveCore()
		{
			// Pending cell edits are committed first, otherwise the value being typed would not be
			// saved.
			CommitEdits();
			// Without the licence, there is no edit to persist.
			if (!_licensed)
			{
				return false;
			}
			try
			{
				_groups?.Update();
				// Tiles are saved only while a tab is selected; with no tab, _items belongs to a
				// group that is no longer shown.
				if (_items != null && CurrentGroupRow != null)
				{
					_items.Update();
				}
			}
			catch (Exception lE)
			{
				DebugLog.Warn("layout: opslaan: " + lE, "PosStock");
				MessageDialog.Warn(this, lE.Message);
				return false;
			}
			try
			{
				// The cached collections of the user are stale now.
				_user.PosLayoutGroups = null;
				_user.PosLayoutGroupItems = null;
			}
			catch
			{
			}
			// The flags are reset only after both updates succeed; a failure keeps the draft and
			// reports false to the caller.
			_groupsChanged = false;
			_layoutChanged = false;
			Saved = true;
			try
			{
				// Lets the other tills pick up the new layout.
				_user.RefreshMyTorveNo("POSLAYOUT");
			}
			catch (Exception lE)
			{
				DebugLog.Warn("layout: mycp: " + lE.Message, "PosStock");
			}
			return true;
		}

		private void Save_Click()
		{
			int lGroup = CurrentGroupId;
			// After saving, the tables are reloaded with the same tab selected, so new rows get
			// their stored state and keys.
			if (!SaveCore()) return;
			LoadGroups(lGroup);
		}

		private bool AskSave(out bool aSaved)
		{
			aSaved = false;
			// Without changes or without the licence there is nothing to ask, and moving away is
			// always allowed.
			if (!IsChanged || !_licensed)
			{
				return true;
			}
			// Answering no discards the changes; leaving still goes ahead.
			if (!MessageDialog.Ask(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?")))
			{
				return true;
			}
			// When the save fails, do not move away — else the changes would be lost.
			if (!SaveCore()) return false;
			aSaved = true;
			return true;
		}

		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (!AskSave(out _))
			{
				// Do not lose changes without a choice.
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Switches to another layout; unsaved changes are offered saving first.
		/// </summary>
		private void SelectLayout(int aLayoutId)
		{
			if (aLayoutId == _layoutId)
			{
				return;
			}
			if (!AskSave(out _))
			{
				return;
			}
			_layoutId = aLayoutId;
			ShowLayoutPosition();
			LoadGroups(0);
		}

		private void StepLayout(int aDelta)
		{
			int lIndex = _layouts.FindIndex(delegate (KeyValuePair<int, string> l) { return l.Key == _layoutId; }) + aDelta;
			if (lIndex >= 0 && lIndex < _layouts.Count)
			{
				SelectLayout(_layouts[lIndex].Key);
			}
		}

		// ---------------------------------------------------------------------
		// Layouts — the shared maintenance window
		// ---------------------------------------------------------------------

		/// <summary>Layouts beheren — unsaved changes are offered saving; afterwards the list is reloaded.</summary>
		private void EditLayouts_Click()
		{
			if (!AskSave(out _))
			{
				return;
			}
			int lGroup = CurrentGroupId;
			try
			{
				EntityMaintain.Show(this, _user, _user.PosLayouts, T.Or("LBLBARLAYOUT", "Bar layout"));
			}
			catch (Exception lE)
			{
				DebugLog.Warn("layout: lijst: " + lE.Message, "PosStock");
				MessageDialog.Warn(this, lE.Message);
			}
			// The layout list can change in the maintenance window. If the current layout still
			// exists, its tab is selected again; otherwise LoadLayouts has already moved to the
			// first one.
			int lLayout = _layoutId;
			LoadLayouts(lLayout);
			if (_layoutId == lLayout && lGroup > 0)
			{
				LoadGroups(lGroup);
			}
		}

		// ---------------------------------------------------------------------
		// The groups
		// ---------------------------------------------------------------------

		private void GroupGrid_SelectionChanged()
		{
			if (_busy)
			{
				return;
			}
			// Tile edits belong to one tab. Before another tab's tiles are loaded, unsaved tile
			// edits have to be saved or given up.
			int lGroup = CurrentGroupId;
			// Re-selecting the current group must not wipe the unsaved tile edits.
			if (lGroup == _groupId && _items != null)
			{
				return;
			}
			if (_layoutChanged)
			{
				if (!AskSave(out bool lSaved))
				{
					return;
				}
				// After a save, LoadGroups rebuilds both tables and selects the new group;
				// LoadItems alone would still work on the old group table.
				if (lSaved)
				{
					LoadGroups(lGroup);
					return;
				}
			}
			LoadItems();
		}

		private void GroupCombo_Changed(DataRowView aRow, ComboBox aCombo, int aGroupId)
		{
			// A group may appear only once per layout. The combo is reset from the row, because
			// its binding is OneWay and would otherwise keep the clicked value.
			if (_groupTable.Rows.Cast<DataRow>().Any(delegate (DataRow r) { return r.RowState != DataRowState.Deleted && r != aRow.Row && r["group_id"] is int lId && lId == aGroupId; }))
			{
				MessageDialog.Warn(this, T.Or("msgUniqueKey", "Deze waarde bestaat al."));
				// "Reset" the combo — otherwise it would keep the clicked value.
				BindingOperations.GetBindingExpression(aCombo, Selector.SelectedValueProperty)?.UpdateTarget();
				return;
			}
			try
			{
				aRow.Row["group_id"] = aGroupId;
				MarkGroups();
			}
			catch (Exception lE)
			{
				DebugLog.Warn("layout: groep: " + lE.Message, "PosStock");
				MessageDialog.Warn(this, lE.Message);
				BindingOperations.GetBindingExpression(aCombo, Selector.SelectedValueProperty)?.UpdateTarget();
				return;
			}
			// Another group means other tiles — select the row or reload its tiles.
			if (!ReferenceEquals(_groupGrid.SelectedItem, aRow))
			{
				_groupGrid.SelectedItem = aRow;
			}
			else
			{
				GroupGrid_SelectionChanged();
			}
		}

		private void AddGroup_Click()
		{
			CommitEdits();
			// New tabs need a loaded layout, and with no groups in the list there is nothing to
			// add.
			if (_groups == null || _groupChoices.Count == 0)
			{
				return;
			}
			// Adding a tab selects it, which would replace the tile table, so unsaved tiles are
			// handled first.
			if (_layoutChanged)
			{
				if (!AskSave(out bool lSaved))
				{
					return;
				}
				if (lSaved)
				{
					LoadGroups(CurrentGroupId);
				}
			}
			// The first group that is not yet in this layout.
			var lUsed = new HashSet<int>(_groupTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r["group_id"] is int).Select(r => (int)r["group_id"]));
			int lFree = 0;
			try
			{
				// The first group in the user's list that is not in this layout yet.
				// FirstOrDefault gives 0 when all of them are used, which is reported as a
				// duplicate.
				lFree = _user.PosGroups.Select(g => g.Id).FirstOrDefault(delegate (int aId) { return !lUsed.Contains(aId); });
			}
			catch
			{
			}
			if (lFree <= 0)
			{
				MessageDialog.Warn(this, T.Or("msgUniqueKey", "Deze waarde bestaat al."));
				return;
			}
			try
			{
				// A new tab starts with a 1×1 grid.
				var lGroup = (LayoutGroup)_groups.AddNew();
				lGroup.LayoutId = _layoutId;
				lGroup.GroupId = lFree;
				lGroup.ColumnCount = 1;
				lGroup.RowCount = 1;
			}
			catch (Exception lE)
			{
				DebugLog.Warn("layout: tab toevoegen: " + lE.Message, "PosStock");
				MessageDialog.Warn(this, lE.Message);
				return;
			}
			// The new row is found by group and layout, because AddNew goes through the collection
			// and returns no DataRowView.
			var lAdded = _groupTable.DefaultView.Cast<DataRowView>().FirstOrDefault(delegate (DataRowView r) { return r.Row["group_id"] is int id && id == lFree && r.Row["layout_id"] is int la && la == _layoutId; });
			if (lAdded == null)
			{
				return;
			}
			_groupGrid.SelectedItem = lAdded;
			_groupGrid.ScrollIntoView(lAdded);
			OpenPicker(_groupGrid, _groupColumn, lAdded);
		}

		private void RemoveGroup_Click()
		{
			CommitEdits();
			if (!MessageDialog.Ask(this, T.Or("msgAskDelRecords", "Geselecteerde gegevens verwijderen?")))
			{
				return;
			}
			var lRow = CurrentGroupRow;
			if (lRow == null)
			{
				MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
				return;
			}
			// _busy blocks the selection handler while the deleted row leaves the view. LoadItems
			// then runs once for the row that is selected afterwards, which is the last one, or
			// none when the table is empty.
			_busy = true;
			try
			{
				lRow.Row.Delete();
			}
			catch (Exception lE)
			{
				DebugLog.Warn("layout: tab verwijderen: " + lE.Message, "PosStock");
				MessageDialog.Warn(this, lE.Message);
			}
			var lLast = _groupTable.DefaultView.Cast<DataRowView>().LastOrDefault();
			_groupGrid.SelectedItem = lLast;
			_busy = false;
			_groupsChanged = true;
			LoadItems();
		}

		// ---------------------------------------------------------------------
		// The tiles
		// ---------------------------------------------------------------------

		private void ArticleCombo_Changed(DataRowView aRow, ComboBox aCombo, int aItemId)
		{
			// One article may appear only once per tab. On a duplicate, UpdateTarget sets the
			// combo back to the value stored in the row.
			if (_itemTable.Rows.Cast<DataRow>().Any(delegate (DataRow r) { return r.RowState != DataRowState.Deleted && r != aRow.Row && r["item_id"] is int lId && lId == aItemId; }))
			{
				MessageDialog.Warn(this, T.Or("msgUniqueKey", "Deze waarde bestaat al."));
				BindingOperations.GetBindingExpression(aCombo, Selector.SelectedValueProperty)?.UpdateTarget();
				return;
			}
			try
			{
				aRow.Row["item_id"] = aItemId;
				MarkItems();
			}
			catch (Exception lE)
			{
				DebugLog.Warn("layout: artikel: " + lE.Message, "PosStock");
				MessageDialog.Warn(this, lE.Message);
				BindingOperations.GetBindingExpression(aCombo, Selector.SelectedValueProperty)?.UpdateTarget();
			}
		}

		/// <summary>
		/// Adds a tile with the first unused article — in the given cell, or without one in the first free cell of the tab.
		/// </summary>
		private void AddItem_Click(int aRow = 0, int aColumn = 0)
		{
			CommitEdits();
			if (_items == null || _groupId <= 0)
			{
				MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
				return;
			}
			var lUsed = new HashSet<int>(_itemTable.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Deleted && r["item_id"] is int).Select(r => (int)r["item_id"]));
			// The first article in the choice list, which is sorted by name, that this tab does
			// not use yet. If every article is used, nothing is added, without a message.
			int lFree = _itemChoices.Select(c => c.Key).FirstOrDefault(delegate (int aId) { return !lUsed.Contains(aId); });
			if (lFree <= 0)
			{
				return;
			}
			int lRow;
			int lColumn;
			// A zero row or column means there is no clicked cell, as with the "+" under the grid,
			// so a free cell is searched for.
			if (aRow <= 0 || aColumn <= 0)
			{
				var lPosition = FindNewItemSlot();
				lRow = lPosition.Item1;
				lColumn = lPosition.Item2;
			}
			else
			{
				lRow = aRow;
				lColumn = aColumn;
			}
			try
			{
				// A new tile spans 1 × 1 and shows its name. Column comes before row in this call.
				_items.AddNew(_layoutId, _groupId, lFree, lColumn, lRow, 1, 1, true, null, null);
			}
			catch (Exception lE)
			{
				DebugLog.Warn("layout: knop toevoegen: " + lE.Message, "PosStock");
				MessageDialog.Warn(this, lE.Message);
				return;
			}
			// The new row, by its article.
			var lAdded = _itemTable.DefaultView.Cast<DataRowView>().FirstOrDefault(delegate (DataRowView r) { return r.Row["item_id"] is int id && id == lFree; });
			if (lAdded == null)
			{
				return;
			}
			_itemGrid.SelectedItem = lAdded;
			_itemGrid.ScrollIntoView(lAdded);
			OpenPicker(_itemGrid, _articleColumn, lAdded);
		}

		/// <summary>
		/// A grid cell of the tab without tile or tile-span. A tile can span several rows or columns, so
		/// the new one has to stay clear of every cell of them, not only of its top-left one; when nothing
		/// fits, the top-left of the grid is used.
		/// </summary>
		private (int Item1, int Item2) FindNewItemSlot()
		{
			int lRows = 1;
			int lCols = 1;
			var lGroup = CurrentGroupRow;
			if (lGroup != null)
			{
				lRows = Math.Max(1, lGroup.Row["rowcount"] is int n ? n : 1);
				lCols = Math.Max(1, lGroup.Row["columncount"] is int m ? m : 1);
			}
			// Every cell a tile spans is marked, not only its top-left one, so a new tile never
			// lands inside a wide or tall tile.
			var lOccupied = new HashSet<(int, int)>();
			foreach (DataRow r in _itemTable.Rows)
			{
				if (r.RowState == DataRowState.Deleted || !(r["item_id"] is int))
				{
					continue;
				}
				int lHeight = r["rowspan"] is int lH ? lH : 1;
				int lWidth = r["columnspan"] is int lW ? lW : 1;
				int lTop = r["row"] is int lY ? lY : 1;
				int lLeft = r["column"] is int lX ? lX : 1;
				for (int dr = 0; dr < lHeight; dr++)
				{
					for (int dc = 0; dc < lWidth; dc++)
					{
						lOccupied.Add((lTop + dr, lLeft + dc));
					}
				}
			}
			bool IsFree(int aRow, int aColumn) { return aRow >= 1 && aRow <= lRows && aColumn >= 1 && aColumn <= lCols && !lOccupied.Contains((aRow, aColumn)); }
			// First next to the last tile: right of it, then below it; else the first free cell, row by row.
			DataRow lLast = null;
			foreach (DataRow r in _itemTable.Rows)
			{
				if (r.RowState != DataRowState.Deleted && r["item_id"] is int)
				{
					lLast = r;
				}
			}
			// With no tiles, the start is (0, 0); then both neighbour tests fail the bounds check
			// and the search goes row by row from (1, 1).
			int lStartRow = lLast != null && lLast["row"] is int ly ? ly : 0;
			int lStartColumn = lLast != null && lLast["column"] is int lx ? lx : 0;
			if (IsFree(lStartRow, lStartColumn + 1))
			{
				return (lStartRow, lStartColumn + 1);
			}
			if (IsFree(lStartRow + 1, lStartColumn))
			{
				return (lStartRow + 1, lStartColumn);
			}
			for (int y = 1; y <= lRows; y++)
			{
				for (int x = 1; x <= lCols; x++)
				{
					if (IsFree(y, x))
					{
						return (y, x);
					}
				}
			}
			// A full grid still gets a tile at (1, 1), on top of the one there; the person can
			// move it afterwards.
			return (1, 1);
		}

		private void RemoveItem_Click()
		{
			CommitEdits();
			if (!(_itemGrid.SelectedItem is DataRowView lRow) || _items == null)
			{
				MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
				return;
			}
			try
			{
				if (lRow.Row["item_id"] is int lItemId)
				{
					// Through the collection, so it knows the tile is gone.
					_items.Delete(_layoutId, _groupId, lItemId);
				}
				else
				{
					lRow.Row.Delete();
				}
			}
			catch (Exception lE)
			{
				DebugLog.Warn("layout: knop verwijderen: " + lE.Message, "PosStock");
				MessageDialog.Warn(this, lE.Message);
			}
			// Mark as changed right away.
			_layoutChanged = true;
			SetButtons();
			ShowLayout();
		}

		/// <summary>
		/// Row and column cells are plain number cells — digits only, nothing above the maximum.
		/// </summary>
		private void NumericInput(DataGrid aGrid, TextCompositionEventArgs aE, Func<DataGridColumn, bool> aIsNumeric)
		{
			if (!aIsNumeric(aGrid.CurrentColumn))
			{
				return;
			}
			if (!PosStockUi.IsDigits(aE.Text, false))
			{
				aE.Handled = true;
				return;
			}
			// Over the maximum, given the part of the value that will remain.
			if (aE.OriginalSource is TextBox lBox && int.TryParse(lBox.Text.Substring(0, lBox.SelectionStart) + aE.Text + lBox.Text.Substring(lBox.SelectionStart + lBox.SelectionLength), out int lValue) && lValue > NumericMax)
			{
				aE.Handled = true;
			}
		}

		private void NumericEditEnding(DataGridCellEditEndingEventArgs aE, bool aNumeric)
		{
			if (aE.EditAction != DataGridEditAction.Commit || !aNumeric || !(aE.EditingElement is TextBox lBox))
			{
				return;
			}
			// Text can also arrive by pasting, which skips the keystroke check, so the final value
			// is checked again here.
			if (!PosStockUi.TryNumber(lBox.Text, out int? lValue) || !lValue.HasValue)
			{
				MessageDialog.Warn(this, T.Or("msgNotNumeric", "Geen geldig getal."));
				aE.Cancel = true;
				return;
			}
			if (lValue.Value > NumericMax)
			{
				MessageDialog.Warn(this, T.Get("msgValueTooHigh", NumericMax, "", ""));
				aE.Cancel = true;
			}
		}

		// ---------------------------------------------------------------------
		// The layout drawing — coalesced, so a grid edit does not keep redrawing
		// ---------------------------------------------------------------------

		/// <summary>Refreshes the preview a single time after the current operation.</summary>
		private void SchedulePreview()
		{
			// Many row changes in one action, such as a reorder or a renumber, lead to a single
			// redraw at Background priority.
			if (_previewPending)
			{
				return;
			}
			_previewPending = true;
			Dispatcher.BeginInvoke((Action)(() =>
			{
				_previewPending = false;
				ShowLayout();
			}), System.Windows.Threading.DispatcherPriority.Background);
		}

		/// <summary>
		/// The size of one grid cell in the preview and the grid's row/column counts, read from the
		/// selected group row.  One grid cell of the preview equals one grid cell on the till.
		/// </summary>
		private bool Geometry(out int aCols, out int aRows, out double aColWidth, out double aRowHeight)
		{
			aCols = aRows = 1;
			aColWidth = aRowHeight = 0;
			var lGroup = CurrentGroupRow;
			if (lGroup == null || lGroup.Row.RowState == DataRowState.Deleted || lGroup.Row.RowState == DataRowState.Detached)
			{
				return false;
			}
			int lRows = Math.Max(1, lGroup.Row["rowcount"] is int n ? n : 1);
			int lCols = Math.Max(1, lGroup.Row["columncount"] is int m ? m : 1);
			aRows = lRows;
			aCols = lCols;
			// not visible yet — draw with next SizeChanged
			double lWidth = _surface.ActualWidth;
			double lHeight = _surface.ActualHeight;
			// Before layout the surface measures 0 × 0; the SizeChanged handler in the constructor
			// redraws once it has a real size.
			if (lWidth < 10 || lHeight < 10)
			{
				return false;
			}
			// Leaves room for the margin at the right and bottom edges.
			aColWidth = (lWidth - 7.0) / lCols;
			aRowHeight = (lHeight - 5.0) / lRows;
			return true;
		}

		/// <summary>
		/// Redraws the whole preview from the item table: tiles first, then a dashed empty cell for
		/// every (row, column) of the grid that no tile covers. It is skipped while a tile is being
		/// dragged, because clearing the surface would remove the Border that holds the mouse
		/// capture.
		/// </summary>
		private void ShowLayout()
		{
			if (_dragTile != null)
			{
				return;  // the drag continues with Tile_MouseMove — redrawing would kick the captured tile away
			}
			ShowCaptions();
			_surface.Children.Clear();
			_lines.Children.Clear();
			if (!Geometry(out int lCols, out int lRows, out double lColW, out double lRowH))
			{
				return;
			}
			// The 1-based (row, column) cells covered by a tile; the others get an empty cell to click.
			var lOccupied = new HashSet<(int, int)>();
			// The tile of the selected row is drawn highlighted.
			DataRow lSelectedRow = (_itemGrid.SelectedItem as DataRowView)?.Row;
			foreach (DataRow lRow in _itemTable.Rows)
			{
				// Only tiles of this layout with an article are drawn; deleted rows are still in
				// Rows and have to be skipped by their state.
				if (lRow.RowState == DataRowState.Deleted || !(lRow["item_id"] is int lItemId) || !(lRow["layout_id"] is int lLayoutId) || lLayoutId != _layoutId)
				{
					continue;
				}
				PosItem lArticle = null;
				try { lArticle = _user?.PosItems.FindById(lItemId); } catch { }
				// An article that FindById does not return gets no tile, and its cells stay free
				// to click. The choice list is only used as a name source when there is no user.
				string lName = lArticle?.Description ?? (_user == null ? _itemChoices.FirstOrDefault(c => c.Key == lItemId).Value : null);
				if (lName == null)
				{
					continue;
				}
				var lTile = MakeTile(lRow, lArticle, lName, ReferenceEquals(lRow, lSelectedRow));
				Place(lTile, lRow, lColW, lRowH);
				_surface.Children.Add(lTile);
				// Missing or zero spans count as one cell. The covered cells are recorded so no
				// empty cell is drawn under a tile.
				int lColSpan = System.Math.Max(1, Int(lRow, "columnspan"));
				int lRowSpan = System.Math.Max(1, Int(lRow, "rowspan"));
				int lColumn = Int(lRow, "column");
				int lRow0 = Int(lRow, "row");
				for (int dr = 0; dr < lRowSpan; dr++)
				{
					for (int dc = 0; dc < lColSpan; dc++)
					{
						lOccupied.Add((lRow0 + dr, lColumn + dc));
					}
				}
			}
			// Every free (row, column) of the grid.
			for (int lGridRow = 1; lGridRow <= lRows; lGridRow++)
			{
				for (int lGridColumn = 1; lGridColumn <= lCols; lGridColumn++)
				{
					if (!lOccupied.Contains((lGridRow, lGridColumn)))
					{
						_lines.Children.Add(EmptyCell(lGridRow, lGridColumn, lColW, lRowH));
					}
				}
			}
		}

		/// <summary>
		/// One free cell of the layout grid: a dashed frame with a plus; a click adds a tile there.
		/// </summary>
		private UIElement EmptyCell(int aRow, int aColumn, double aColW, double aRowH)
		{
			double lWidth = Math.Max(4, (int)(aColW - 5));
			double lHeight = Math.Max(4, (int)(aRowH - 5));
			var lFrame = new System.Windows.Shapes.Rectangle { Width = lWidth, Height = lHeight, RadiusX = 6, RadiusY = 6, StrokeThickness = 1, StrokeDashArray = new DoubleCollection { 4, 3 } };
			lFrame.SetResourceReference(System.Windows.Shapes.Shape.StrokeProperty, "CardToolBorder");
			var lPlus = new TextBlock { Text = "+", FontSize = 16, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
			lPlus.SetResourceReference(TextBlock.ForegroundProperty, "CardGridDone");
			var lLabel = new Grid { Width = lWidth, Height = lHeight, Background = Brushes.Transparent, Cursor = _licensed ? Cursors.Hand : null, ToolTip = _licensed ? T.Or("lblAddPosButtonHere", "Knop toevoegen in dit vak") : null };
			lLabel.Children.Add(lFrame);
			lLabel.Children.Add(lPlus);
			lLabel.MouseEnter += delegate (object aSender, MouseEventArgs aE)
			{
				if (_licensed) lFrame.SetResourceReference(System.Windows.Shapes.Shape.StrokeProperty, "CardPrimary");
			};
			lLabel.MouseLeave += delegate (object aSender, MouseEventArgs aE)
			{
				lFrame.SetResourceReference(System.Windows.Shapes.Shape.StrokeProperty, "CardToolBorder");
			};
			lLabel.MouseLeftButtonUp += delegate (object aSender, MouseButtonEventArgs aE)
			{
				if (!_licensed || _dragTile != null) return;
				aE.Handled = true;
				AddItem_Click(aRow, aColumn);
			};
			Canvas.SetLeft(lLabel, (int)((aColumn - 1) * aColW + 5));
			Canvas.SetTop(lLabel, (int)((aRow - 1) * aRowH + 5));
			return lLabel;
		}

		private static int Int(DataRow aRow, string aColumn, int aDefault = 1)
		{
			return aRow[aColumn] is int lInt ? lInt : aDefault;
		}

		private static void Place(Border aTile, DataRow aRow, double aColW, double aRowH)
		{
			// Each tile is 5 px smaller than the cells it covers and starts 5 px into its first
			// cell, which leaves a gap between neighbours. A span of 2 at 100 px gives 2 × 100 − 5
			// = 195 px wide, and column 3 starts at 2 × 100 + 5 = 205.
			aTile.Width = Math.Max(4, (int)(aColW * Math.Max(1, Int(aRow, "columnspan")) - 5));
			aTile.Height = Math.Max(4, (int)(aRowH * Math.Max(1, Int(aRow, "rowspan")) - 5));
			Canvas.SetLeft(aTile, (int)((Math.Max(1, Int(aRow, "column")) - 1) * aColW + 5));
			Canvas.SetTop(aTile, (int)((Math.Max(1, Int(aRow, "row")) - 1) * aRowH + 5));
		}

		private Border MakeTile(DataRow aRow, PosItem aItem, string aName, bool aSelected)
		{
			// The tile's own background colour, else the theme's.
			bool lShowName = aRow["show_name"] is bool lBool && lBool;
			// A colour of 0 means the tile has no colour of its own and uses the theme background.
			bool lArticleColour = aRow["backgroundcolor"] is int lColor && lColor != 0;
			var lBox = new Border { CornerRadius = new CornerRadius(6), BorderThickness = new Thickness(aSelected ? 2 : 1), ClipToBounds = true, Tag = aRow, ToolTip = aName };
			if (lArticleColour)
			{
				lBox.Background = ColorPalette.ToBrush((int)aRow["backgroundcolor"]);
			}
			else
			{
				lBox.SetResourceReference(Border.BackgroundProperty, "ExeMutedSurface");  // follows light and dark mode
			}
			lBox.SetResourceReference(Border.BorderBrushProperty, aSelected ? "CardPrimary" : "CardGridBorder");

			var lPanel = new Grid();
			// Picture: fitted by default, stretched or unscaled as the article's size mode says.
			ImageSource lPicture = null;
			try
			{
				if (aItem != null && aItem.HasImage)
				{
					lPicture = PosStockUi.ToImage(aItem.ImageRaw, 200);
				}
			}
			catch
			{
			}
			if (lPicture != null)
			{
				Stretch lStretch = Stretch.Uniform;
				try
				{
					if (aItem.PictureSizeMode == PosItem.SizeMode.Stretch)
					{
						lStretch = Stretch.Fill;
					}
					else if (aItem.PictureSizeMode == PosItem.SizeMode.Zoom)
					{
						lStretch = Stretch.None;
					}
				}
				catch
				{
				}
				lPanel.Children.Add(new Image { Source = lPicture, Stretch = lStretch, Margin = new Thickness(2) });
			}

			// The caption at the bottom — when the row's "show_name" is set.
			if (lShowName)
			{
				var lText = new TextBlock { Text = aName, FontSize = 11, FontWeight = FontWeights.SemiBold, TextTrimming = TextTrimming.CharacterEllipsis, TextAlignment = TextAlignment.Center, Margin = new Thickness(4, 2, 4, 3) };
				// The caption has its own colour if one is set; on a picture it is white over a
				// dark band; on a coloured tile it is dark text; otherwise it follows the theme.
				if (aRow["forecolor"] is int lTextColor && lTextColor != 0)
				{
					lText.Foreground = ColorPalette.ToBrush(lTextColor);
				}
				else if (lPicture != null)
				{
					lText.Foreground = Brushes.White;
				}
				else if (lArticleColour)
				{
					lText.Foreground = new SolidColorBrush(System.Windows.Media.Color.FromRgb(31, 41, 55));
				}
				else
				{
					lText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
				}
				var lFooter = new Border { VerticalAlignment = VerticalAlignment.Bottom, Child = lText, Background = lPicture != null ? new SolidColorBrush(System.Windows.Media.Color.FromArgb(0x99, 0, 0, 0)) : Brushes.Transparent };
				lPanel.Children.Add(lFooter);
			}

			lBox.Child = lPanel;

			lBox.MouseLeftButtonDown += Tile_MouseDown;
			lBox.MouseMove += Tile_MouseMove;
			lBox.MouseLeftButtonUp += Tile_MouseUp;
			lBox.LostMouseCapture += delegate (object aSender, MouseEventArgs aE)
			{
				// Capture can be lost without a mouse-up, for example on a window switch. The drag
				// then ends without writing to the row.
				if (ReferenceEquals(_dragTile, aSender)) EndDrag(false);
			};
			return lBox;
		}

		/// <summary>What the mouse is over in the tile — a cursor and at the end what the drag does.</summary>
		private static EditOp Detect(FrameworkElement aTile, Point aLocal)
		{
			// The outer EdgeMargin pixels on the right and at the bottom are resize handles; the
			// rest of the tile moves it. If both apply, as in the corner, it resizes both ways.
			bool lRight = aLocal.X >= aTile.ActualWidth - EdgeMargin;   // the right resize edge
			bool lBottom = aLocal.Y >= aTile.ActualHeight - EdgeMargin; // the bottom one
			if (lRight && lBottom)
			{
				return EditOp.ResizeBR;
			}
			if (lRight)
			{
				return EditOp.ResizeR;
			}
			if (lBottom)
			{
				return EditOp.ResizeB;
			}
			return EditOp.Move;
		}

		private static Cursor CursorFor(EditOp aOp)
		{
			switch (aOp)
			{
				case EditOp.ResizeR:
					return Cursors.SizeWE;
				case EditOp.ResizeB:
					return Cursors.SizeNS;
				case EditOp.ResizeBR:
					return Cursors.SizeNWSE;
				default:
					return Cursors.SizeAll;
			}
		}

		private void Tile_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (!_licensed || !(sender is Border lTile))
			{
				return;
			}
			_op = Detect(lTile, e.GetPosition(lTile));
			_dragTile = lTile;
			_dragOffset = e.GetPosition(lTile);
			lTile.CaptureMouse();
			Panel.SetZIndex(lTile, 10);
			SelectItemRow(lTile.Tag as DataRow);
			e.Handled = true;
		}

		private void Tile_MouseMove(object sender, MouseEventArgs e)
		{
			if (!(sender is Border lTile))
			{
				return;
			}
			// Only the cursor at the edges otherwise.
			if (!ReferenceEquals(_dragTile, lTile))
			{
				lTile.Cursor = _licensed ? CursorFor(Detect(lTile, e.GetPosition(lTile))) : null;
				return;
			}
			if (!Geometry(out int lCols, out int lRows, out double lColW, out double lRowH))
			{
				return;
			}
			if (_op == EditOp.Move)
			{
				Point lPoint = e.GetPosition(_surface);
				// While moving, the tile follows the mouse freely inside the surface; the offset
				// keeps the point where it was grabbed under the cursor. It only snaps to a cell
				// on release.
				double lX = Math.Max(0, Math.Min(_surface.ActualWidth - lTile.Width, lPoint.X - _dragOffset.X));
				double lY = Math.Max(0, Math.Min(_surface.ActualHeight - lTile.Height, lPoint.Y - _dragOffset.Y));
				Canvas.SetLeft(lTile, lX);
				Canvas.SetTop(lTile, lY);
				return;  // the grid position (and only that) changes on release — the size stays
			}
			// Resize: at least one cell, not past the edge of the surface.
			Point lLocal = e.GetPosition(lTile);
			double lTileLeft = Canvas.GetLeft(lTile);
			double lTileTop = Canvas.GetTop(lTile);
			// The smallest resize is one cell minus the 5 px gap, which matches the size Place
			// gives a one-cell tile.
			double lMin = Math.Round(lColW - 5);
			double lHMin = Math.Round(lRowH - 5);
			double lMaxW = _surface.ActualWidth - lTileLeft - 5;
			double lMaxH = _surface.ActualHeight - lTileTop - 5;
			if (_op == EditOp.ResizeR || _op == EditOp.ResizeBR)
			{
				lTile.Width = Math.Max(lMin, Math.Min(lMaxW, lLocal.X));
			}
			if (_op == EditOp.ResizeB || _op == EditOp.ResizeBR)
			{
				lTile.Height = Math.Max(lHMin, Math.Min(lMaxH, lLocal.Y));
			}
		}

		private void Tile_MouseUp(object sender, MouseButtonEventArgs e)
		{
			if (_dragTile == null)
			{
				return;
			}
			EndDrag(true);
			e.Handled = true;
		}

		/// <summary>Releases the mouse and, with mouse-up, writes the move or the resize to the data row.</summary>
		private void EndDrag(bool aApply)
		{
			// The drag state is cleared before the capture is released. ReleaseMouseCapture raises
			// LostMouseCapture, which calls EndDrag(false) again; with _dragTile already null,
			// that call returns at once.
			Border lTile = _dragTile;
			EditOp lOp = _op;
			_dragTile = null;
			_op = EditOp.None;
			if (lTile == null)
			{
				return;
			}
			if (lTile.IsMouseCaptured)
			{
				lTile.ReleaseMouseCapture();
			}
			Panel.SetZIndex(lTile, 0);
			// The row is written only on a real mouse-up, for a row that still exists, and while
			// the grid has a size; a lost capture only puts the tile back by redrawing.
			if (aApply
				&& lTile.Tag is DataRow lRow
				&& lRow.RowState != DataRowState.Deleted && lRow.RowState != DataRowState.Detached
				&& Geometry(out int lCols, out int lRows, out double lColW, out double lRowH))
			{
				try
				{
					bool lChanged = false;
					if (lOp == EditOp.Move)
					{
						// A move keeps the cell span — the tile lands in the cell nearest to where it was dropped.
						int lGridRow = Math.Max(1, Math.Min(lRows, (int)Math.Round((Canvas.GetTop(lTile) - 5) / lRowH) + 1));
						int lGridColumn = Math.Max(1, Math.Min(lCols, (int)Math.Round((Canvas.GetLeft(lTile) - 5) / lColW) + 1));
						if (Int(lRow, "row") != lGridRow)
						{
							lRow["row"] = lGridRow;
							lChanged = true;
						}
						if (Int(lRow, "column") != lGridColumn)
						{
							lRow["column"] = lGridColumn;
							lChanged = true;
						}
					}
					else if (lOp != EditOp.None)
					{
						// A resize covers whole cells — at least one, not beyond the grid's edge.
						int lNewColSpan = Math.Max(1, (int)Math.Round(lTile.Width / lColW));
						int lNewRowSpan = Math.Max(1, (int)Math.Round(lTile.Height / lRowH));
						// The span is capped so the tile ends at the last column. A tile in column
						// 4 of a 5-column grid can span at most 5 − 4 + 1 = 2 columns; Max(1, …)
						// keeps a tile that lies outside the grid at span 1.
						lNewColSpan = Math.Min(Math.Max(1, lCols - Int(lRow, "column") + 1), lNewColSpan);
						lNewRowSpan = Math.Min(Math.Max(1, lRows - Int(lRow, "row") + 1), lNewRowSpan);
						if (Int(lRow, "columnspan") != lNewColSpan)
						{
							lRow["columnspan"] = lNewColSpan;
							lChanged = true;
						}
						if (Int(lRow, "rowspan") != lNewRowSpan)
						{
							lRow["rowspan"] = lNewRowSpan;
							lChanged = true;
						}
					}
					if (lChanged)
					{
						MarkItems();
					}
				}
				catch (Exception lE)
				{
					DebugLog.Warn("layout: slepen: " + lE.Message, "PosStock");
				}
			}
			// Either way — redraw the tile from the actual data.
			ShowLayout();
		}

		/// <summary>The tile that is clicked in the preview is selected in the grid.</summary>
		private void SelectItemRow(DataRow aRow)
		{
			if (aRow == null)
			{
				return;
			}
			var lRow = _itemTable.DefaultView.Cast<DataRowView>().FirstOrDefault(delegate (DataRowView v) { return v.Row == aRow; });
			if (lRow == null)
			{
				return;
			}
			_itemGrid.SelectedItem = lRow;
			_itemGrid.ScrollIntoView(lRow);
		}

		/// <summary>Opens the cell's combo once after the new row has been drawn — one click instead of two.</summary>
		private void OpenPicker(DataGrid aGrid, DataGridColumn aColumn, DataRowView aRow)
		{
			// This runs after the new row's cell has been generated; before then GetCellContent
			// returns null.
			Dispatcher.BeginInvoke((Action)(() =>
			{
				try
				{
					aGrid.UpdateLayout();
					aGrid.ScrollIntoView(aRow, aColumn);
					var lContent = aColumn.GetCellContent(aRow);
					if (lContent != null)
					{
						var lCombo = FindChild<ComboBox>(lContent);
						if (lCombo != null)
						{
							lCombo.Focus();
							lCombo.IsDropDownOpen = true;
						}
					}
				}
				catch (Exception lE)
				{
					DebugLog.Warn("layout: kiezer: " + lE.Message, "PosStock");
				}
			}), System.Windows.Threading.DispatcherPriority.Background);
		}

		/// <summary>
		/// Depth-first search; the parent is returned when it already has the requested type.
		/// </summary>
		private static TChild FindChild<TChild>(DependencyObject aParent) where TChild : DependencyObject
		{
			if (aParent == null)
			{
				return null;
			}
			if (aParent is TChild lChild)
			{
				return lChild;
			}
			for (int i = 0, n = System.Windows.Media.VisualTreeHelper.GetChildrenCount(aParent); i < n; i++)
			{
				var lResult = FindChild<TChild>(System.Windows.Media.VisualTreeHelper.GetChild(aParent, i));
				if (lResult != null)
				{
					return lResult;
				}
			}
			return null;
		}
	}
}
