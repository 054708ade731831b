/*
 * Lets the user drag a PosTableItem, which is an element's DataContext, around a Canvas that the
 * element carries in its Tag. Setting the EnableDrag attached property to true hooks the element's
 * preview mouse events, and setting it to false unhooks them. Mouse down records where the click
 * fell inside the item and captures the mouse. Mouse move repositions the item, kept within the
 * bar layout size read from the application's main view model, and changes the cursor to match the
 * direction. Mouse up snaps the item to nearby items, converts its geometry back to table units
 * and saves it. The drag state lives in static fields that every element using the behaviour
 * shares.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Club_BarTender_Wpf.Customs
{
    public static class DragDropBehavior
    {
        /// <summary>
        /// Defaults to false, and OnEnableDragChanged runs whenever the value changes on an
        /// element.
        /// </summary>
        public static readonly DependencyProperty EnableDragProperty =
DependencyProperty.RegisterAttached("EnableDrag", typeof(bool), typeof(DragDropBehavior), new PropertyMetadata(false, OnEnableDragChanged));



        public static bool GetEnableDrag(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableDragProperty);
        }

        public static void SetEnableDrag(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableDragProperty, value);
        }

        /// <summary>
        /// Objects that are not UIElements are ignored. Handlers are added when the value becomes
        /// true and removed when it becomes false.
        /// </summary>
        private static void OnEnableDragChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement element)
            {
                if ((bool)e.NewValue)
                {
                    element.PreviewMouseLeftButtonDown += Element_MouseLeftButtonDown;
                    element.PreviewMouseMove += Element_MouseMove;
                    element.PreviewMouseLeftButtonUp += Element_MouseLeftButtonUp;
                }
                else
                {
                    element.PreviewMouseLeftButtonDown -= Element_MouseLeftButtonDown;
                    element.PreviewMouseMove -= Element_MouseMove;
                    element.PreviewMouseLeftButtonUp -= Element_MouseLeftButtonUp;
                }
            }
        }



        /// <summary>
        /// Holds the click's offset inside the item, not an absolute point. For example, a click at
        /// (150,80) on an item at Left 100, Top 60 gives (50,20).
        /// </summary>
        private static Point _startPoint;
        private static bool _isDragging;
        private static PosTableItem _draggedButton;
        private static Canvas canvas;

        private static void Element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is FrameworkElement element)
            {
                if (element.DataContext is PosTableItem button)
                {


                    // A fixed item clears the shared state so the following move and up handlers
                    // do nothing.
                    if (button.CanMove)
                    {
                        _isDragging = true;
                        _draggedButton = button;
                        canvas = element.Tag as Canvas;
                        Point clickPoint = e.GetPosition(canvas); // Get the position inside the Canvas
                        _startPoint = new Point(clickPoint.X - _draggedButton.Left, clickPoint.Y - _draggedButton.Top);
                        // Capturing keeps move and up events arriving at this element even when
                        // the pointer leaves it during the drag.
                        element.CaptureMouse();


                      
                        Mouse.OverrideCursor = Cursors.SizeAll;

                    }
                    else
                    {
                        _isDragging = false;
                        _draggedButton = null;
                        Mouse.OverrideCursor = null;
                    }




                }
            }
        }

        private static void Element_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isDragging && _draggedButton != null && sender is FrameworkElement element)
            {
                Point currentPosition = e.GetPosition(canvas); // Get the position inside the Canvas
                // Subtracting the stored offset keeps the grab point under the pointer. Continuing
                // the example, a pointer at (200,90) gives newLeft 150 and newTop 70.
                double newLeft = currentPosition.X - _startPoint.X;
                double newTop = currentPosition.Y - _startPoint.Y;

                // Calculate the distance to the new position
                double deltaX = newLeft - _draggedButton.Left;
                // The deltas compare the proposed position with the current one and are used only
                // to pick the cursor. Equal magnitudes, including no movement, fall through to
                // SizeAll.
                double deltaY = newTop - _draggedButton.Top;

                // Determine the direction and change the cursor accordingly
                if (Math.Abs(deltaX) > Math.Abs(deltaY))
                {
                    // Horizontal movement
                    Mouse.OverrideCursor = Cursors.SizeWE; // Horizontal resize cursor
                }
                else if (Math.Abs(deltaY) > Math.Abs(deltaX))
                {
                    // Vertical movement
                    Mouse.OverrideCursor = Cursors.SizeNS; // Vertical resize cursor
                }
                else
                {
                    // Movement in both directions
                    Mouse.OverrideCursor = Cursors.SizeAll; // Move cursor
                }



                double maxHeight = ((App)App.Current).CurrentMainViewModel.MainTableViewModel.BarLayoutHeight;


                double maxWidth = ((App)App.Current).CurrentMainViewModel.MainTableViewModel.BarLayoutWidth;


                // Clamps the item so it stays fully inside the layout. With maxWidth 800 and Width
                // 100, a newLeft of 750 becomes 700 and a negative one becomes 0. If the item is
                // wider than the layout, the outer Max gives 0.
                _draggedButton.Left = Math.Max(0, Math.Min(newLeft, maxWidth - _draggedButton.Width));
                _draggedButton.Top = Math.Max(0, Math.Min(newTop, maxHeight - _draggedButton.Height));
            }
        }

        private static void Element_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The flag is cleared before the sender checks, and _draggedButton is reset afterwards
            // even when those checks fail.
            if (_isDragging)
            {
                _isDragging = false;

                if (sender is FrameworkElement element)
                {
                    if (element.DataContext is PosTableItem button)
                    {

                        element.ReleaseMouseCapture();



                      
                        // Restore the original cursor
                        Mouse.OverrideCursor = null;




                        // Each other item in Buttons, told apart by PosTable Id, snaps edges and
                        // size when they differ by less than 5. For example, Left 203 against 200
                        // becomes 200. A later item in the list can override an earlier snap.
                        foreach (var buttonAll in button.Buttons)
                        {
                            if (buttonAll != null)
                            {



                                var otherButton = buttonAll;
                                if (otherButton.PosTable.Id != button.PosTable.Id)
                                {
                                    // Snap to other buttons if close enough
                                    if (Math.Abs(otherButton.Left - button.Left) < 5)
                                    {
                                        button.Left = otherButton.Left;
                                    }
                                    if (Math.Abs(otherButton.Top - button.Top) < 5)
                                    {
                                        button.Top = otherButton.Top;
                                    }
                                    if (Math.Abs(otherButton.Width - button.Width) < 5)
                                    {
                                        button.Width = otherButton.Width;
                                    }
                                    if (Math.Abs(otherButton.Height - button.Height) < 5)
                                    {
                                        button.Height = otherButton.Height;
                                    }
                                }
                            }

                        }

                        // Dividing by the factors converts screen units back to stored table
                        // units, and the int cast truncates. For example, Left 200 with
                        // WidthFactor 2.5 stores X 80.
                        button.PosTable.X = (int)(button.Left / (double)button.WidthFactor);
                        button.PosTable.Y = (int)(button.Top / (double)button.HeightFactor);
                        button.PosTable.Width = (int)(button.Width / (double)button.WidthFactor);
                        button.PosTable.Height = (int)(button.Height / (double)button.HeightFactor);
                        // The converted geometry is saved through the table's own Update method.
                        button.PosTable.Update();

                    }
                }
                // Clearing the dragged item stops any further move events from moving it.
                _draggedButton = null;
            }
        }

    }

}
