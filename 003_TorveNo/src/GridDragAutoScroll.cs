using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

namespace TorveNo
{
    // Auto-scrolls a DataGrid while its own row selection is being dragged past the
    // top or bottom edge, extending the selection as it scrolls (the range runs from
    // the row where the drag began to the row the scroll has reached).
    //
    // HOW: a plain left-button press on a row starts the drag. Once the pointer
    // moves, the mouse is captured so the moves keep coming when it leaves the
    // grid. Past the rows' top or bottom edge a timer scrolls; an edge further
    // away scrolls faster, one row per step out to four. The timer keeps stepping
    // while the pointer idles there.
    //
    // Only a plain row-selection drag is taken up: Ctrl/Shift-drags, grids that
    // are not in extended selection mode and grids in cell mode keep their native
    // behavior.
    public static class GridDragAutoScroll
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached(
                "IsEnabled", typeof(bool), typeof(GridDragAutoScroll),
                new PropertyMetadata(false, (d, e) =>
                {
                    if (d is DataGrid lGrid && e.NewValue is true) Hook(lGrid);
                }));

        public static bool GetIsEnabled(DependencyObject d) => (bool)d.GetValue(IsEnabledProperty);
        public static void SetIsEnabled(DependencyObject d, bool aValue) => d.SetValue(IsEnabledProperty, aValue);

        private sealed class State
        {
            public int Anchor = -1;       // where the drag started: the range's one fixed end
            public int Edge = -1;         // the range's other end: the pointer's row, or the last one scrolled into
            public int Direction;          // 0 = not scrolling, else -1 / +1: the way the grid is scrolling
            public int Step = 1;           // rows per step of the scroll: the further past the edge, the faster
            public bool Dragging;
            public DispatcherTimer Timer;
        }

        private static void Hook(DataGrid aGrid)
        {
            // Input priority lets the ticks run alongside mouse input; at 60 ms a step of 4 rows
            // moves about 66 rows a second.
            State lState = new State { Timer = new DispatcherTimer(DispatcherPriority.Input) { Interval = TimeSpan.FromMilliseconds(60) } };
            lState.Timer.Tick += (_, __) => Tick(aGrid, lState);

            aGrid.PreviewMouseLeftButtonDown += (s, e) =>
            {
                // A new press always begins from a stopped timer and no drag, whatever the last
                // drag left behind.
                Stop(lState);
                lState.Dragging = false;

                if (aGrid.SelectionMode != DataGridSelectionMode.Extended) return;

                // Cell mode and modified (ctrl / shift) presses are left to the grid.
                if (aGrid.SelectionUnit == DataGridSelectionUnit.Cell) return;
                if ((Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Shift)) != 0) return;

                DataGridRow lRow = FindParent<DataGridRow>(e.OriginalSource as DependencyObject);
                if (lRow == null) return;
                // A row can contain a scroll bar of its own, such as one in a details area, and
                // pressing that must not start a selection drag.
                if (FindParent<ScrollBar>(e.OriginalSource as DependencyObject) != null) return; // the bar's own drag

                // The anchor is an index into Items, so the new-item placeholder row and items no
                // longer in the view cannot begin a drag.
                int lIndex = IndexOf(aGrid, lRow);
                if (lIndex < 0) return;

                // Not captured on the press; the capture only starts once the
                // pointer moves with the button held.
                lState.Anchor = lState.Edge = lIndex;
                lState.Dragging = true;
            };

            // While dragging, the mouse is captured so the moves keep coming once
            // the pointer leaves the grid. Above or below the rows the scroll runs;
            // over the rows it stops and the range follows the row under the pointer.
            aGrid.PreviewMouseMove += (s, e) =>
            {
                if (!lState.Dragging) return;

                // The release can happen without a button-up reaching the grid, so a move with the
                // button up ends the drag here.
                if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
                {
                    End(lState);
                    if (aGrid.IsMouseCaptured) aGrid.ReleaseMouseCapture();
                    return;
                }

                FrameworkElement lRows = RowsArea(aGrid);
                if (lRows == null) return;

                // SubTree capture still sends the events to the grid's own children, so
                // OriginalSource can still be a row while the pointer is over the grid.
                if (Mouse.Captured == null) Mouse.Capture(aGrid, CaptureMode.SubTree);

                double lY = e.GetPosition(lRows).Y;
                double lHeight = lRows.ActualHeight;
                // The distance past the edge, in pixels from the rows area, sets the speed on
                // every move, so the scroll speeds up or slows down as the pointer moves while the
                // timer runs.
                if (lY > lHeight)              Start(lState, 1, lY - lHeight);
                else if (lY < 0)               Start(lState, -1, -lY);
                else
                {
                    Stop(lState);

                    // Follow the pointer again when it is over a row of this grid;
                    // anywhere else the range's end stays where it was.
                    DataGridRow lHover = FindParent<DataGridRow>(e.OriginalSource as DependencyObject);
                    // The row has to belong to this grid, so a row of a nested grid inside a
                    // details area does not move the edge.
                    if (lHover != null && FindParent<DataGrid>(lHover) == aGrid)
                    {
                        int lIndex = IndexOf(aGrid, lHover);
                        if (lIndex >= 0) lState.Edge = lIndex;
                    }
                }
            };

            // The mouse is captured once the drag moves, so its release comes here;
            // the capture is given up only for a drag that took it.
            aGrid.PreviewMouseLeftButtonUp += (s, e) =>
            {
                // Read before End clears Dragging; a press that never moved took no capture, so
                // none is released.
                bool lDrag = lState.Dragging && aGrid.IsMouseCaptured;
                End(lState);
                if (lDrag) aGrid.ReleaseMouseCapture();
            };

            // Losing the capture with the button up ends the drag, even though no
            // move or button-up reaches the grid in that case.
            aGrid.LostMouseCapture += (s, e) =>
            {
                // The button is read from Mouse, not from the event, because the capture loss
                // carries no button state.
                if (Mouse.LeftButton != System.Windows.Input.MouseButtonState.Pressed) End(lState);
                else if (lState.Dragging)
                {
                    // Still dragging with the button held: take the capture back
                    // once nothing else holds it.
                    aGrid.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Posted so it runs after whatever took the capture has finished; it is
                        // checked again then, since the button may have come up by that time.
                        if (lState.Dragging && Mouse.Captured == null
                            && Mouse.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                            Mouse.Capture(aGrid, CaptureMode.SubTree);
                    }), DispatcherPriority.Input);
                }
            };
            // Stops the timer so it does not keep ticking for a grid that is no longer shown.
            aGrid.Unloaded += (s, e) => End(lState);
        }

        // The speed follows how far past the edge the pointer has gone; the timer is
        // started only if it is not already running.
        private static void Start(State aState, int aDirection, double aDistance)
        {
            aState.Direction = aDirection;
            // Beyond 80 px past the edge gives 4 rows a step, beyond 30 px gives 2, otherwise 1;
            // for example 50 px gives 2.
            aState.Step = aDistance > 80 ? 4 : aDistance > 30 ? 2 : 1;
            if (!aState.Timer.IsEnabled) aState.Timer.Start();
        }

        private static void Stop(State aState)
        {
            aState.Direction = 0;
            aState.Timer.Stop();
        }

        private static void End(State aState)
        {
            Stop(aState);
            aState.Dragging = false;
        }

        // One step of the scroll: Step rows further out, in the grid's current order.
        private static void Tick(DataGrid aGrid, State aState)
        {
            if (!aState.Dragging || aState.Direction == 0
                || Mouse.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
            {
                End(aState);
                if (Mouse.LeftButton != System.Windows.Input.MouseButtonState.Pressed && aGrid.IsMouseCaptured)
                    aGrid.ReleaseMouseCapture();
                return;
            }

            int lCount = aGrid.Items.Count;
            // Items can shrink during a drag, for example from a filter or a removal, and the
            // anchor may then fall outside the list.
            if (lCount == 0 || aState.Anchor < 0 || aState.Anchor >= lCount)
            {
                End(aState);
                return;
            }

            // Walk from the current end of the range to the new one, both clamped
            // to the list, adding rows moving away from the anchor.
            int lOld = Math.Max(0, Math.Min(lCount - 1, aState.Edge));
            // Clamped so a step of 4 with 2 rows left moves only 2; at either end of the list no
            // rows are added.
            int lNew = Math.Max(0, Math.Min(lCount - 1, lOld + aState.Direction * aState.Step));
            if (lNew == lOld) return; // already at the end of the list

            int lAnchor = aState.Anchor;
            for (int i = lOld; i != lNew; i += aState.Direction)
            {
                int lNext = i + aState.Direction;
                // A step that moves further from the anchor adds the row being entered; a step
                // toward the anchor removes the row being left. With anchor 5 and an edge at 8
                // going up, the steps drop rows 8, 7 and 6.
                if (Math.Abs(lNext - lAnchor) > Math.Abs(i - lAnchor))
                {
                    object lItem = aGrid.Items[lNext];
                    if (!aGrid.SelectedItems.Contains(lItem)) aGrid.SelectedItems.Add(lItem);
                }
                else
                {
                    // Walking back toward the anchor releases the rows the range had
                    // already taken on its way out.
                    object lItem = aGrid.Items[i];
                    if (aGrid.SelectedItems.Contains(lItem)) aGrid.SelectedItems.Remove(lItem);
                }
            }

            // Edge is updated only after the range is changed, so the next tick walks on from the
            // row that was actually reached.
            aState.Edge = lNew;
            aGrid.ScrollIntoView(aGrid.Items[lNew]);
        }

        // The index of a row's item within the grid's own items - the display order
        // while the grid is sorted / filtered / grouped. The new-item placeholder has none.
        private static int IndexOf(DataGrid aGrid, DataGridRow aRow)
        {
            object lItem = aRow.Item;
            if (lItem == null || lItem == CollectionView.NewItemPlaceholder) return -1;
            return aGrid.Items.IndexOf(lItem);
        }

        // The grid's own scroll viewer (its ScrollContentPresenter when it has one),
        // so the drag is measured against the rows' extent - not against the grid's,
        // which also takes in its header row.
        private static FrameworkElement RowsArea(DataGrid aGrid)
        {
            ScrollViewer lViewer = FindChild<ScrollViewer>(aGrid);
            if (lViewer == null) return null;
            // Falls back to the viewer itself when its template has no presenter by that name; the
            // header row then counts as part of the rows area.
            return lViewer.Template?.FindName("PART_ScrollContentPresenter", lViewer) as FrameworkElement ?? lViewer;
        }

        private static T FindParent<T>(DependencyObject aChild) where T : DependencyObject
        {
            while (aChild != null && !(aChild is T))
            {
                aChild = aChild is System.Windows.Media.Visual || aChild is System.Windows.Media.Media3D.Visual3D
                    ? System.Windows.Media.VisualTreeHelper.GetParent(aChild)
                    : LogicalTreeHelper.GetParent(aChild);
            }
            return aChild as T;
        }

        private static T FindChild<T>(DependencyObject aParent) where T : DependencyObject
        {
            for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(aParent); i++)
            {
                DependencyObject lChild = System.Windows.Media.VisualTreeHelper.GetChild(aParent, i);
                if (lChild is T lHit) return lHit;
                T lNested = FindChild<T>(lChild);
                if (lNested != null) return lNested;
            }
            return null;
        }
    }
}
