using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon.Customs;
using Microsoft.Win32;

namespace Club_Desk
{
	/// <summary>
	/// The table overview. Tapping a table opens its popup (Close / Articles / Checkout /
	/// Start order / Rename / Clear); in edit mode the tables are moved and resized on the floor.
	/// </summary>
	public partial class OpenView : UserControl, IReloadableScreen
	{
		// Drag on the floor: 20 px grid.
		private const double SnapStep = 20;
		private TableVm _drag;
		private Point _dragOffset;             // pointer - item origin

		// Table tapped outside edit mode: acted upon on mouse-up.
		private TableVm _tapTile;

		// Table pick for an order: the page switches to tables with a banner;
		// a tap chooses.
		private Action<TableVm> _pick;

		#region Tafel sleep / randen vastpakken

		// Hoeken vastpakken: een klik dicht bij een hoek van de tafel verandert
		// de maat, elders wordt de tafel verplaatst.
		private enum RzCorner { None, TL, TR, BL, BR }
		private RzCorner _rz = RzCorner.None;
		private double _rzX, _rzY, _rzW, _rzH;   // positie/maat aan het begin van het pakken
		private Point _rzStart;                  // cursor aan het begin van het pakken
		private const double EdgeGrab = 18;      // px — onder die afstand van de rand is het een hoek
		private const double MinTable = 20;      // kleinste maat van een tafel
		private const double MinFloorScale = 0.8; // nooit onder 80% van de vlakte

		#endregion

		private readonly DispatcherTimer _changeTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(30) };

		public OpenView()
		{
			InitializeComponent();
			var vm = new OpenViewModel();
			vm.EditTabRequested += EditTab;
			vm.SettleTabRequested += SettleTab;
			vm.FloorSaveFailed += msg => ConfirmWindow.Info(Window.GetWindow(this),
				T.Get("lblEditFloorPlan"), msg, "OK", "\uF083", "Bad");
			DataContext = vm;

			// Veranderingen door andere posten: zolang dit scherm zichtbaar is,
			// om de 30 s stil vergelijken.
			_changeTimer.Tick += ChangeTimer_Tick;
			IsVisibleChanged += (s, e) =>
			{
				// When the screen becomes hidden, the timer stops and any pending table pick is
				// abandoned.
				if ((bool)e.NewValue)
				{
					// Coming back to this screen: reload right away.
					Vm?.Reload();

					_changeTimer.Start();
				}
				else { _changeTimer.Stop(); EndPick(); }
			};
		}

		private OpenViewModel Vm => DataContext as OpenViewModel;

		/// <summary>Reloads the tables.</summary>
		public void Reload() => Vm?.Reload();

		private void ChangeTimer_Tick(object sender, EventArgs e)
		{
			// The check is skipped while a drag, a pending tap, the table popup or a modal window
			// is active. A reload then could replace the items those refer to.
			if (_tapTile != null && Mouse.LeftButton == MouseButtonState.Released) _tapTile = null;
			if (!IsVisible || _drag != null || _tapTile != null || popTable.IsOpen
				|| ComponentDispatcher.IsThreadModal) return;   // MessageBox open
			Vm?.ReloadIfChangedElsewhere();
		}

		/// <summary>
		/// Opens the order of <paramref name="tab"/> (already occupied tab),
		/// so articles etc. can be edited again.
		/// </summary>
		private void EditTab(TabVm tab)
		{
			if (tab == null) return;

			var dialog = new TabEditWindow(
				(Application.Current as App)?.ConnectedUser, tab)
			{ Owner = Window.GetWindow(this) };
			dialog.ShowDialog();
			if (dialog.CheckoutRequested) SettleTab(tab); else Vm?.Reload();
		}

		/// <summary>
		/// Checkout for <paramref name="tab"/>.
		/// </summary>
		private void SettleTab(TabVm tab)
		{
			if (tab == null) return;
			var dialog = new CheckoutWindow(tab) { Owner = Window.GetWindow(this) };
			// When the checkout window reports a denied lock, no dialog is shown and no reload is
			// done.
			if (dialog.LockDenied) return;
			dialog.ShowDialog();
			Vm?.Reload();
		}

		// ------------------- floor: moving and resizing tables ------------------

		private void Tile_Down(object sender, MouseButtonEventArgs e)
		{
			if (!(sender is FrameworkElement fe) || !(fe.DataContext is TableVm item)) return;
			var vm = Vm;

			// Edit mode: move / resize the item around the floor.
			if (vm != null && vm.EditMode)
			{
				// This commits the name typed for the previous item before SelectTable changes the
				// item that txtFloorName is bound to.
				CommitFloorName();           // the renamed item is committed
				vm.SelectTable(item);        // when another item is selected
				_drag = item;

				// Grabbing near a corner resizes, elsewhere the table is moved.
				_rz = HitCorner(e.GetPosition(fe), fe.ActualWidth, fe.ActualHeight);
				if (_rz != RzCorner.None)
				{
					// These are the start position and size. ResizeMove always works from these,
					// not from the live values.
					_rzX = item.X; _rzY = item.Y; _rzW = item.W; _rzH = item.H;
					_rzStart = e.GetPosition(floorRoot);
				}
				else
				{
					var p = e.GetPosition(floorRoot);
					// This is the pointer's distance from the item origin at grab time. Tile_Move
					// subtracts it so the tile does not jump to the cursor.
					_dragOffset = new Point(p.X - item.X, p.Y - item.Y);
				}

				fe.CaptureMouse();
				e.Handled = true;
				return;
			}

			// Not in edit mode: decorations and disabled tables do nothing.
			// A tap only remembers the table (actions follow on mouse-up).
			if (item.IsDecoration || item.IsDisabledTable) { e.Handled = true; return; }
			_tapTile = item;
			e.Handled = true;
		}

		// The popup's DataContext is the tapped TableVm: its buttons act on the
		// table that was tapped, not on whatever is selected later.
		private TableVm PopupTable => popTable.DataContext as TableVm;

		private void OpenTablePopup(TableVm tv, FrameworkElement target)
		{
			popTable.DataContext = tv;
			popTable.PlacementTarget = target;
			popTable.IsOpen = true;
		}

		private void TablePopupClose_Click(object sender, RoutedEventArgs e)
		{
			popTable.IsOpen = false;
		}

		private void EditArticles_Click(object sender, RoutedEventArgs e)
		{
			// The popup's table is read before closing the popup, so the action applies to the
			// tapped table.
			var tv = PopupTable;
			popTable.IsOpen = false;
			if (tv?.Table == null) { Toast(T.Get("msgNoOrderOnThisTable")); return; }
			var dialog = new TabEditWindow((Application.Current as App)?.ConnectedUser,
				tv.Table,
				tv.Label)
			{ Owner = Window.GetWindow(this) };
			dialog.ShowDialog();
			if (dialog.CheckoutRequested)
			{
				// Checkout only follows when the edit window asked for it. The reload below runs
				// in every case.
				var cw = new CheckoutWindow(tv.Table, tv.Label) { Owner = Window.GetWindow(this) };
				if (!cw.LockDenied) cw.ShowDialog();
			}
			Vm?.Reload();
		}

		private void Checkout_Click(object sender, RoutedEventArgs e)
		{
			var tv = PopupTable;
			popTable.IsOpen = false;
			if (tv?.Table == null) { Toast(T.Get("msgNoOrderOnThisTable")); return; }
			var dialog = new CheckoutWindow(tv.Table, tv.Label) { Owner = Window.GetWindow(this) };
			if (dialog.LockDenied) return;
			dialog.ShowDialog();
			Vm?.Reload();
		}
		private void StartOrder_Click(object sender, RoutedEventArgs e)
		{
			GoToSell(T.Get("msgTableOpenedInSales"));
		}

		/// <summary>Clears the tapped table after confirmation.</summary>
		private void EmptyTable_Click(object sender, RoutedEventArgs e)
		{
			var tv = PopupTable;
			popTable.IsOpen = false;
			// A table without an order has nothing to delete, so it gets the same "cleared"
			// message.
			if (tv?.Table == null) { Toast(T.Get("msgTableCleared")); return; }   // free table: nothing to clear

			// Confirm first: Clear table / Cancel.
			var children = tv.Items?.Count ?? 0;
			if (!ConfirmWindow.Ask(Window.GetWindow(this),
				    T.Get("lblClearTable"),
				    T.Get("msgClearTableAsk", tv.Label, children.ToString(), Currency.Fmt(tv.Total)),
				    T.Get("lblClearTable"),
				    "Annuleren",
				    "\uE16C",
				    "Warn"))
				return;

			// Clear = delete the order lines, then free the table.
			var user = ((App)Application.Current).ConnectedUser;
			try
			{
				var emp = user?.CurrentEmployee;
				if (emp != null) tv.Table.DeleteItems(emp, "Tafel leegmaken");
				tv.SetFree();
				Vm?.RefreshCounts();
				Toast(T.Get("msgTableCleared"));
			}
			catch (Exception ex)
			{
				Toast(T.Get("msgClearFailedReason", ex.Message, "", ""));
			}
		}

		private void Rename_Click(object sender, RoutedEventArgs e)
		{
			var tv = PopupTable;
			popTable.IsOpen = false;
			if (tv == null) return;

			var dlg = new TextInputWindow(T.Get("lblRenameTable"),
				tv.CustomLabel ?? string.Empty, null, null, true, null, null)
			{ Owner = Window.GetWindow(this) };
			if (dlg.ShowDialog() != true) return;

			// The name is saved directly: the tile label then reads the name.
			SaveTableName(tv, dlg.Value);
			if (dlg.Value.Length > 0) Toast(T.Get("msgTableRenamedTo", dlg.Value));
		}

		/// <summary>
		/// Save the free-text name directly to the table.
		/// </summary>
		private static void SaveTableName(TableVm tv, string name)
		{
			// An empty name clears CustomLabel (null), while the stored Description becomes an
			// empty string. A failed save is only logged, and the label keeps its new value.
			tv.CustomLabel = string.IsNullOrEmpty(name) ? null : name;
			if (tv.Table == null) return;
			try
			{
				((BaseEntity)tv.Table).Description = name ?? string.Empty;
				tv.Table.Update();
			}
			catch (Exception ex)
			{
				DebugLog.Warn("tafelnaam bewaren mislukt: " + ex.Message, "Open");
			}
		}

		private void AddTable_Click(object sender, RoutedEventArgs e) => Vm?.AddElement(false);
		private void AddDecoration_Click(object sender, RoutedEventArgs e) => Vm?.AddElement(true);

		/// <summary>
		/// Click on the empty floor: deselect, and an open item name is committed.
		/// </summary>
		private void Floor_Down(object sender, MouseButtonEventArgs e)
		{
			if (Vm?.EditMode != true) return;
			CommitFloorName();
			Vm.SelectTable(null);
		}

		/// <summary>Change the layout type of the selected table.</summary>
		private void LayoutTile_Click(object sender, RoutedEventArgs e)
		{
			if (!((sender as FrameworkElement)?.DataContext is FloorLayoutOption opt) || Vm == null) return;
			if (!Vm.SetSelectedType(opt.LayoutType, out var err)) { if (err != null) Toast(err); }
		}

		private void RotateLeft_Click(object sender, RoutedEventArgs e) { Vm?.RotateSelected(-15); }
		private void RotateRight_Click(object sender, RoutedEventArgs e) { Vm?.RotateSelected(15); }
		private void SeatsMinus_Click(object sender, RoutedEventArgs e) { Vm?.ChangeSelectedSeats(-1); }
		private void SeatsPlus_Click(object sender, RoutedEventArgs e) { Vm?.ChangeSelectedSeats(+1); }

		private void ColorSwatch_Click(object sender, RoutedEventArgs e)
		{
			if ((sender as FrameworkElement)?.DataContext is int color) Vm?.SetSelectedColor(color);
		}

		/// <summary>Shared picker for the per-table picture and the room background.</summary>
		private byte[] PickPicture()
		{
			var dlg = new OpenFileDialog { Filter = "Image Files|*.jpg;*.jpeg;*.png;*.gif;*.tif;*.bmp" };
			if (dlg.ShowDialog(Window.GetWindow(this)) != true) return null;
			try
			{
				byte[] bytes = File.ReadAllBytes(dlg.FileName);

				// Fail fast with a message instead of failing inside the model.
				if (PosLayoutRenderer.FromBytes(bytes) == null) throw new InvalidOperationException(dlg.FileName);
				return bytes;
			}
			catch (Exception ex)
			{
				// Unreadable or not an image: log it and tell the user.
				DebugLog.Warn("plattegrond: afbeelding niet leesbaar: " + ex.Message, "Floor");
				Toast(ex.Message);
				return null;
			}
		}

		private void PickTablePicture_Click(object sender, RoutedEventArgs e)
		{
			if (PickPicture() is byte[] bytes) Vm?.SetSelectedPicture(bytes);
		}

		private void RemoveTablePicture_Click(object sender, RoutedEventArgs e)
			=> Vm?.SetSelectedPicture(null);

		private void PickRoomBackground_Click(object sender, RoutedEventArgs e)
		{
			if (PickPicture() is byte[] bytes) Vm?.SetRoomBackground(bytes);
		}

		private void RemoveRoomBackground_Click(object sender, RoutedEventArgs e)
			=> Vm?.SetRoomBackground(null);

		private void PrintTableQr_Click(object sender, RoutedEventArgs e)
		{
			string err = Vm?.PrintSelectedQr();
			if (!string.IsNullOrEmpty(err)) Toast(err);
		}

		/// <summary>Cijfer-invoervelden (vlaktemaat): letters nooit toelaten.
		/// Alleen preview-tekst, dus plakken komt langs de normale validatie.</summary>
		private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
			=> e.Handled = !e.Text.All(char.IsDigit);

		/// <summary>Enter in a size box commits the room size.</summary>
		private void RoomSize_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return) return;
			CommitRoomSize();
			e.Handled = true;   // no Enter sound
		}

		private void RoomSize_LostFocus(object sender, RoutedEventArgs e) => CommitRoomSize();

		private void CommitRoomSize()
		{
			var vm = Vm;
			if (vm?.SelectedRoom == null) return;

			// Invalid box: the stored size stays.
			double w = double.TryParse(txtRoomWidth.Text, out double pw) ? pw : vm.SelectedRoom.Width;
			double h = double.TryParse(txtRoomHeight.Text, out double ph) ? ph : vm.SelectedRoom.Height;
			// Nothing happens when the size is unchanged, so Enter and a lost focus right after it
			// save once.
			if (w == vm.SelectedRoom.Width && h == vm.SelectedRoom.Height) return;   // enter without change: nothing

			vm.SetRoomSize(w, h);
			// The OneWay binding does not push the typed text back, so the boxes are refilled from
			// the room as it is after SetRoomSize.
			txtRoomWidth.Text = vm.SelectedRoom.Width.ToString();
			txtRoomHeight.Text = vm.SelectedRoom.Height.ToString();
		}

		private void CancelFloorEdit_Click(object sender, RoutedEventArgs e)
		{
			var vm = Vm;
			if (vm == null) return;

			// Only ask when there is something to lose: opening the editor and
			// leaving it unchanged does not warn.
			CommitFloorName();   // a typed name counts as a change
			// Without changes, the editor is left without a question.
			if (vm.HasFloorChanges && !ConfirmWindow.Ask(
				    Window.GetWindow(this),
				    T.Get("msgFloorDiscardChanges"),
				    null,
				    T.Get("btnDontSave"),
				    T.Get("BTNCANCEL"),
				    "\uF083",
				    "Warn"))
				return;

			vm.CancelEdit();
		}

		/// <summary>Duplicates the selected item.</summary>
		private void CopyFloorItem_Click(object sender, RoutedEventArgs e)
		{
			// The copy is made after the typed name is committed, so it carries that name.
			CommitFloorName();   // a typed name is committed before copying
			Vm?.CopySelected();
		}

		/// <summary>Removes the selected table/decoration.</summary>
		private void RemoveFloorItem_Click(object sender, RoutedEventArgs e)
		{
			if (Vm == null) return;
			if (!Vm.RemoveSelected(out string err) && err != null) Toast(err);
		}

		// ------------- editing the selected item: name + per-item picture ---------------

		// Name of the selected tile: committed on Enter and when the box
		// loses focus.
		private void FloorName_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return) return;
			CommitFloorName();
			e.Handled = true;   // no Enter sound
		}

		private void FloorName_LostFocus(object sender, RoutedEventArgs e) => CommitFloorName();

		private void CommitFloorName()
		{
			// Only tables take a name here, and decorations are skipped.
			if (Vm?.SelectedTable == null || !Vm.SelectedTable.IsTable) return;
			Vm.RenameSelected(txtFloorName.Text);
		}

		/// <summary>Switch to Sell and show <paramref name="toast"/> there.</summary>
		private void GoToSell(string toast)
		{
			popTable.IsOpen = false;
			if (Window.GetWindow(this) is MainWindow mw)
			{
				mw.GoToSell();
				mw.Toast(toast);
			}
		}

		// ------------------- table pick for an order ------------------

		/// <summary>
		/// Pick a table for an order: the banner shows <paramref name="summary"/>, the
		/// tables are shown and a tap hands the table to <paramref name="onPicked"/>.
		/// </summary>
		public void BeginPick(string summary, Action<TableVm> onPicked)
		{
			DebugLog.Method(summary);
			popTable.IsOpen = false;
			_pick = onPicked;
			lblPickSummary.Text = summary ?? string.Empty;
			pickBanner.Visibility = Visibility.Visible;
			// This switches the page to the tables so the pick can be made.
			Vm?.ShowTablesCommand.Execute(null);
		}

		private void EndPick()
		{
			_pick = null;
			pickBanner.Visibility = Visibility.Collapsed;
		}

		private void PickCancel_Click(object sender, RoutedEventArgs e)
		{
			DebugLog.Method(null);
			EndPick();
			(Window.GetWindow(this) as MainWindow)?.GoToSell();
		}

		/// <summary>Hands the tapped table to the pending pick. A free table without a
		/// name first asks for one.</summary>
		private void FinishPick(TableVm tv)
		{
			DebugLog.Method("table " + (tv?.Table?.Id ?? 0));
			// The callback is copied first because EndPick clears _pick before it is called.
			var pick = _pick;
			if (pick == null || tv == null) return;
			if (tv.Table == null) { Toast(T.Get("msgNoOrderOnThisTable")); return; }

			string name = (((BaseEntity)tv.Table).Description ?? string.Empty).Trim();
			// Only a free table asks for a name, and it asks when the name is empty or the layout
			// type is 0. Cancelling the dialog leaves the pick active.
			if (!tv.Occ && (name.Length == 0 || tv.LayoutType == PosTableLayout.LayoutShapeNone))
			{
				var dlg = new TextInputWindow(T.Get("LBLNAME"), name, null, "\uEAC6", true, null, null)
				{ Owner = Window.GetWindow(this) };
				if (dlg.ShowDialog() != true) return;
				// The table is only saved when the entered name differs from the current
				// description.
				if (dlg.Value != name) SaveTableName(tv, dlg.Value);
			}

			EndPick();
			pick(tv);
		}

		private void Toast(string message)
		{
			(Window.GetWindow(this) as MainWindow)?.Toast(message);
		}

		// ------------------- floor size ------------------

		private void FloorScroll_Changed(object sender, ScrollChangedEventArgs e)
		{
			// Only viewport size changes refit; plain scrolling does not.
			if (e.ViewportWidthChange != 0 || e.ViewportHeightChange != 0) FitFloor();
		}

		private void FloorRoot_SizeChanged(object sender, SizeChangedEventArgs e) => FitFloor();

		/// <summary>The floor fills the visible area, but never shrinks below
		/// <see cref="MinFloorScale"/> of its real size (then it scrolls).</summary>
		private void FitFloor()
		{
			var vm = Vm;
			if (vm == null) return;
			// The floor fills the viewport but never goes below 80% of the room. For example,
			// viewport 600 and room 1000 give 800, and the rest scrolls.
			floorBox.Width = Math.Max(floorScroll.ViewportWidth, vm.FloorWidth * MinFloorScale);
			floorBox.Height = Math.Max(floorScroll.ViewportHeight, vm.FloorHeight * MinFloorScale);
		}

		// ------------------- dragging ------------------

		private void Tile_Move(object sender, MouseEventArgs e)
		{
			if (_drag == null)
			{
				// Edit mode hover: the cursor shows a corner (resize) or the tile (move).
				if (Vm?.EditMode == true && sender is FrameworkElement fe)
					fe.Cursor = CursorFor(HitCorner(e.GetPosition(fe), fe.ActualWidth, fe.ActualHeight));
				return;
			}

			if (_rz != RzCorner.None) { ResizeMove(e); return; }

			var vm = Vm;
			var p = e.GetPosition(floorRoot);
			// The offset keeps the point that was grabbed under the cursor. Snapping applies to
			// the item origin, not to the pointer.
			double x = Snap(p.X - _dragOffset.X);
			double y = Snap(p.Y - _dragOffset.Y);
			// With no view model the room size counts as 0, so Clamp pins the item at 0.
			_drag.X = Clamp(x, 0, (vm?.RoomWidth ?? 0) - _drag.W);
			_drag.Y = Clamp(y, 0, (vm?.RoomHeight ?? 0) - _drag.H);
		}

		private void ResizeMove(MouseEventArgs e)
		{
			var vm = Vm;
			var p = e.GetPosition(floorRoot);
			// The grab and the current position are both taken in floorRoot coordinates, so the
			// delta is in room units whatever the Viewbox scale.
			double dx = p.X - _rzStart.X;
			double dy = p.Y - _rzStart.Y;
			// Left corners move x and shrink w as dx grows. Right corners only change w. The same
			// applies to top/bottom with y and h.
			bool left = _rz == RzCorner.TL || _rz == RzCorner.BL;
			bool top = _rz == RzCorner.TL || _rz == RzCorner.TR;

			// Every move recomputes position and size from the values saved at grab time plus the
			// total cursor delta. This avoids drift that would build up from snapping each step.
			double x = _rzX, y = _rzY, w = _rzW, h = _rzH;
			if (left) { x = _rzX + dx; w = _rzW - dx; } else w = _rzW + dx;
			if (top) { y = _rzY + dy; h = _rzH - dy; } else h = _rzH + dy;

			x = Snap(x); y = Snap(y); w = Snap(w); h = Snap(h);

			// Minimum size: the opposite edge stays where it was.
			if (w < MinTable) { if (left) x = _rzX + _rzW - MinTable; w = MinTable; }
			if (h < MinTable) { if (top) y = _rzY + _rzH - MinTable; h = MinTable; }

			// Stay inside the room.
			double roomW = vm?.RoomWidth ?? 0;
			double roomH = vm?.RoomHeight ?? 0;
			// A negative x is cut off the width, so the far edge does not move. For example, x −20
			// and w 80 become x 0 and w 60.
			if (x < 0) { w += x; x = 0; }
			if (y < 0) { h += y; y = 0; }
			// The right and bottom edges are only clipped when the room size is known (> 0). This
			// clipping can bring w or h below MinTable again.
			if (roomW > 0 && x + w > roomW) w = roomW - x;
			if (roomH > 0 && y + h > roomH) h = roomH - y;

			_drag.X = x;
			_drag.Y = y;
			_drag.W = w;
			_drag.H = h;
		}

		private static RzCorner HitCorner(Point local, double w, double h)
		{
			// A tile not yet laid out (size 0) is never a corner, so a grab on it always moves.
			if (w <= 0 || h <= 0) return RzCorner.None;
			bool left = local.X <= EdgeGrab;
			// On a tile narrower than 2 × EdgeGrab (36 px), left and right can both be true, and
			// the checks below then pick TL or BL first.
			bool right = local.X >= w - EdgeGrab;
			bool top = local.Y <= EdgeGrab;
			bool bottom = local.Y >= h - EdgeGrab;
			if (top && left) return RzCorner.TL;
			if (top && right) return RzCorner.TR;
			if (bottom && left) return RzCorner.BL;
			if (bottom && right) return RzCorner.BR;
			return RzCorner.None;
		}

		private static Cursor CursorFor(RzCorner c)
		{
			switch (c)
			{
				case RzCorner.TL:
				case RzCorner.BR:
					return Cursors.SizeNWSE;
				case RzCorner.TR:
				case RzCorner.BL:
					return Cursors.SizeNESW;
				default:
					return Cursors.SizeAll;
			}
		}

		private void Tile_Up(object sender, MouseButtonEventArgs e)
		{
			// Mouse-up ends both a move and a resize and releases the capture taken in Tile_Down.
			if (_drag != null)
			{
				(sender as FrameworkElement)?.ReleaseMouseCapture();
				_drag = null;
				_rz = RzCorner.None;
				e.Handled = true;
				return;
			}

			// A tap only acts when the same tile saw the mouse-down outside edit mode. _tapTile is
			// cleared before dispatching, so one tap acts once.
			if (_tapTile == null) return;
			var tv = _tapTile;
			_tapTile = null;
			var fe = sender as FrameworkElement;

			// Deferred until this mouse-up has been handled.
			if (_pick != null)
				Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => FinishPick(tv)));
			else
				Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() => OpenTablePopup(tv, fe)));
			e.Handled = true;
		}

		/// <summary>
		/// Rounds to the nearest multiple of SnapStep. Math.Round rounds halves to even, so 29 →
		/// 20, 31 → 40, 30 → 40 (1.5 → 2) and 50 → 40 (2.5 → 2).
		/// </summary>
		private static double Snap(double v) => Math.Round(v / SnapStep) * SnapStep;

		private static double Clamp(double v, double min, double max)
		{
			// When the item is wider or taller than the room, max < min and the item is pinned to
			// 0 rather than going negative. For example, room 100 and item 120 give max −20, so
			// the result is 0.
			if (max < min) return min;
			if (v < min) return min;
			if (v > max) return max;
			return v;
		}
	}
}
