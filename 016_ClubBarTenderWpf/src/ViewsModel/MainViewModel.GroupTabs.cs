/*
 * Builds one sale page for each menu group from the layout of the selected POS point. For each
 * menu with a positive GroupId it makes a Grid with the layout's row and column counts, fills it
 * with one tile per layout item, wraps it in a SalePage and stores that page on the menu. Each
 * tile is a ClippingBorder holding the item's image, a status badge, stock and timer text, its
 * price and a description bar. When CanArticleMove is on, mouse handlers captured per tile drag a
 * tile with a translate transform and snap it to the cell under the pointer, or stretch its row
 * and column spans. The new 1-based position or spans are then written back through the layout
 * item's Update, while the shared _layoutOp field mirrors the operation in progress.
 */
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.Views;
using System;
using System.Collections.Concurrent;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Colors = System.Windows.Media.Colors;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Task = System.Threading.Tasks.Task;

namespace Club_BarTender_Wpf.ViewsModel
{
    public partial class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Must run on the WPF UI thread, because it creates and attaches UI elements and assigns
        /// SelectedMenu directly.
        /// </summary>
        public void DesignGroupTabAsync()
        {
            try
            {
                // With no menus at all, the else branch below replaces the current page with an
                // empty SalePage instead.
                if (Menus != null && Menus.Count > 0)
                {
                    foreach (MenuModel SelectedMenuitem in Menus)
                    {
                        // Menus with a GroupId of 0 or below have no layout group and keep
                        // whatever Page they already had.
                        if (SelectedMenuitem.GroupId > 0)
                        {
                            // FirstOrDefault can return null when the layout has no group for this
                            // GroupId; such a menu is then skipped and gets no page.
                            var layoutGroupForPosPoint = SelectedPosPoint.GetPosLayout().LayoutGroups().Where(x => x.GroupId == SelectedMenuitem.GroupId).FirstOrDefault();
                            if (layoutGroupForPosPoint == null)
                                continue;
                            // Tag carries the GroupId of the group shown. A Transparent
                            // background, unlike a null one, makes the empty cells hit-testable
                            // too, so the whole area takes mouse and drop events.
                            Grid groupGrid = new Grid
                            {
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                VerticalAlignment = VerticalAlignment.Stretch,
                                Tag = SelectedMenuitem.GroupId,
                                AllowDrop = true,
                                Background = Brushes.Transparent
                            };


                            // Every row and column gets an equal star share, so a layout of 4 rows
                            // on a 400-pixel-tall page gives 100-pixel rows whatever the window
                            // size.
                            for (int i = 0; i < layoutGroupForPosPoint.RowCount; i++)
                            {
                                groupGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                            }

                            for (int i = 0; i < layoutGroupForPosPoint.ColumnCount; i++)
                            {
                                groupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                            }

                            // The grid-line overlay is added only in edit mode and only with at
                            // least one row and column, since WPF rejects spans of 0. It covers
                            // every cell at ZIndex 9999, above a dragged tile raised to 1000.
                            if (this.CanArticleMove && layoutGroupForPosPoint.RowCount > 0 && layoutGroupForPosPoint.ColumnCount > 0)
                            {
                                var gridLines = new LayoutGridLines();
                                Grid.SetRow(gridLines, 0);
                                Grid.SetColumn(gridLines, 0);
                                Grid.SetRowSpan(gridLines, layoutGroupForPosPoint.RowCount);
                                Grid.SetColumnSpan(gridLines, layoutGroupForPosPoint.ColumnCount);
                                Panel.SetZIndex(gridLines, 9999);
                                groupGrid.Children.Add(gridLines);
                            }

                            // Each item that passes the check below becomes one tile; the rest are
                            // skipped without notice.
                            foreach (var item in layoutGroupForPosPoint.LayoutItems)
                            {


                                // Layout items use 1-based Row and Column (see the -1 when placing
                                // the tile and the +1 when saving a move), so comparing them with
                                // the counts directly keeps the tile inside the grid. Items
                                // without a PosItem are skipped.
                                if (item.PosItem != null && item.Row <= layoutGroupForPosPoint.RowCount && item.Column <= layoutGroupForPosPoint.ColumnCount)
                                {
                                    // Only one status icon is shown, chosen by the first match in
                                    // this order: inactive, has sub-items, has infos, coupon,
                                    // timer. For example, an active coupon item that also has
                                    // infos shows the fire icon, not the gift. An item matching
                                    // none gets no badge.
                                    BitmapImage imgsourceStatus = null;

                                    if (!item.PosItem.Active)
                                    {
                                        imgsourceStatus = new BitmapImage(new Uri("pack://application:,,,/Resources/hand.png"));
                                    }
                                    else if (item.PosItem.SubItems.SubItems.Count > 0)
                                    {
                                        imgsourceStatus = new BitmapImage(new Uri("pack://application:,,,/Resources/star.png"));
                                    }
                                    else if (item.PosItem.Infos.Infos.Count > 0)
                                    {
                                        imgsourceStatus = new BitmapImage(new Uri("pack://application:,,,/Resources/fire.png"));
                                    }
                                    else if (item.PosItem.IsCoupon)
                                    {

                                        imgsourceStatus = new BitmapImage(new Uri("pack://application:,,,/Resources/gift.png"));

                                    }
                                    else if (item.PosItem.Timer)
                                    {
                                        imgsourceStatus = new BitmapImage(new Uri("pack://application:,,,/Resources/White_Timer.png"));
                                    }

                                    // Tag holds the layout item itself, which the mouse-up handler
                                    // reads back to save the position or spans. Inactive items are
                                    // drawn at 40 % opacity.
                                    ClippingBorder subBorder = new ClippingBorder()
                                    {
                                        HorizontalAlignment = HorizontalAlignment.Stretch,
                                        VerticalAlignment = VerticalAlignment.Stretch,
                                        Margin = new Thickness(5),
                                        BorderThickness = new Thickness(1),
                                        CornerRadius = new CornerRadius(5),
                                        Tag = item,
                                        ClipToBounds = true,
                                        Opacity = item.PosItem.Active ? 1 : 0.4
                                    };

                                    // SetResourceReference keeps the brushes tied to the named
                                    // resources, so replacing those resources repaints existing
                                    // tiles. A background colour stored on the layout item
                                    // overrides the resource background.
                                    subBorder.SetResourceReference(Border.BorderBrushProperty, "PosItemBorder");
                                    if (item.HasBackGroundColor)
                                        subBorder.Background = changecolour(item.BackGroundColor);
                                    else
                                        subBorder.SetResourceReference(Border.BackgroundProperty, "SelectedItemBackGround");

                                    // Scale is first and translate second in the group, with the
                                    // origin at the centre. The hover zoom therefore grows the
                                    // tile evenly around its middle, and the drag offset is
                                    // applied after scaling, in unscaled pixels.
                                    var scaleTransform = new ScaleTransform(1.0, 1.0);
                                    var dragTransform = new TranslateTransform();

                                    var transformGroup = new TransformGroup();
                                    transformGroup.Children.Add(scaleTransform);
                                    transformGroup.Children.Add(dragTransform);

                                    subBorder.RenderTransform = transformGroup;
                                    subBorder.RenderTransformOrigin = new Point(0.5, 0.5);

                                    // Handled stays false in these handlers so the same mouse
                                    // events still reach SubBorder_MouseDown and any handlers
                                    // further up the tree.
                                    subBorder.MouseEnter += (s, e) =>
                                    {
                                        e.Handled = false;
                                        if (s is Border border)
                                        {
                                            if (this.CanArticleMove)
                                                border.Cursor = Cursors.SizeAll;
                                            // Inactive tiles get no zoom; active ones scale to 105
                                            // % over 150 ms. In edit mode the cursor is SizeAll,
                                            // otherwise a hand.
                                            if (item.PosItem.Active)
                                            {
                                                border.Cursor = this.CanArticleMove ? Cursors.SizeAll : Cursors.Hand;
                                                var animation = new DoubleAnimation
                                                {
                                                    To = 1.05,
                                                    Duration = TimeSpan.FromMilliseconds(150),
                                                    EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut }
                                                };
                                                // Starting a new animation on the same property
                                                // replaces the running one from its current value,
                                                // so quick enter and leave reverse smoothly instead
                                                // of jumping.
                                                scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
                                                scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, animation);
                                            }
                                        }
                                    };

                                    // Leaving always animates back to scale 1.0 and resets the
                                    // cursor to the arrow, also for inactive tiles that never
                                    // grew.
                                    subBorder.MouseLeave += (s, e) =>
                                    {
                                        e.Handled = false;
                                        if (s is Border border)
                                        {
                                            border.Cursor = Cursors.Arrow;
                                            var animation = new DoubleAnimation
                                            {
                                                To = 1.0,
                                                Duration = TimeSpan.FromMilliseconds(150),
                                                EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut }
                                            };
                                            scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
                                            scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, animation);
                                        }
                                    };

                                    subBorder.MouseDown += SubBorder_MouseDown;

                                    // These three locals are captured by the closures below, so
                                    // each tile keeps its own drag state: whether a press is
                                    // active, the last pointer position in the parent grid, and
                                    // the operation chosen at mouse-down.
                                    bool isMouseDown = false;
                                    Point dragStartPoint = new Point();
                                    LayoutEditOp activeOp = LayoutEditOp.None;

                                    subBorder.MouseLeftButtonDown += (s, e) =>
                                    {
                                        e.Handled = false;

                                        // Check if the click originated from the More button
                                        if (e.OriginalSource is FrameworkElement originalElement && originalElement.Name == "MoreButton")
                                        {
                                            // If the click is from the More button, perform its specific operation
                                            if (item.PosItem.Active)
                                            {
                                                // The editor opens only for active items; a click on
                                                // the button of an inactive tile still returns here
                                                // and never starts a drag.
                                                PerformMoreButtonOperation(item.PosItem);
                                            }
                                            return;
                                        }

                                        // Outside edit mode nothing else happens in this handler.
                                        if (this.CanArticleMove)
                                        {
                                            var b = (Border)s;

                                            // Determine which operation from the click position.
                                            Point clickPos = e.GetPosition(subBorder);
                                            // The operation, a move or one of the resize kinds, is
                                            // fixed once at mouse-down from where on the tile the
                                            // click landed, and mirrored into the shared _layoutOp
                                            // field that mouse-up clears again.
                                            activeOp = ResolveLayoutOp(subBorder, clickPos);
                                            _layoutOp = activeOp;

                                            // Set the active border's ZIndex to ensure it moves above others
                                            Panel.SetZIndex(b, 1000);
                                            // The start point is taken relative to the parent
                                            // grid, the same frame the move handler measures in.
                                            // Capturing the mouse keeps move and up events coming
                                            // to this tile even when a fast drag leaves it.
                                            isMouseDown = true;
                                            dragStartPoint = e.GetPosition(subBorder.Parent as UIElement);
                                            subBorder.CaptureMouse();
                                        }
                                    };

                                    subBorder.MouseMove += (s, e) =>
                                    {
                                        e.Handled = false;

                                        // The handlers stay attached when edit mode is off, but
                                        // they then ignore movement.
                                        if (!this.CanArticleMove)
                                            return;

                                        // Without a press in progress the handler only sets the
                                        // cursor for the zone under the pointer, so the user sees
                                        // whether a press would move or resize.
                                        if (!isMouseDown || e.LeftButton != MouseButtonState.Pressed)
                                        {
                                            // Not dragging / resizing: update cursor to reflect hover zone.
                                            Point hoverPos = e.GetPosition(subBorder);
                                            subBorder.Cursor = LayoutCursorFor(ResolveLayoutOp(subBorder, hoverPos));
                                            return;
                                        }

                                        var grid = subBorder.Parent as Grid;
                                        var border = subBorder;

                                        if (grid == null || border == null)
                                            return;

                                        // A move leaves Grid.Row and Grid.Column untouched during
                                        // the drag and shifts only the TranslateTransform; the
                                        // cell is decided on release.
                                        if (activeOp == LayoutEditOp.Move)
                                        {
                                            // Move: translate the Border without changing Grid.Row / Grid.Column.
                                            Point currentPoint = e.GetPosition(grid);
                                            // dx and dy are incremental: dragStartPoint is reset
                                            // to the current point at the end of each event, so
                                            // each call adds only the distance since the previous
                                            // one.
                                            double dx = currentPoint.X - dragStartPoint.X;
                                            double dy = currentPoint.Y - dragStartPoint.Y;

                                            double newTransformX = dragTransform.X + dx;
                                            double newTransformY = dragTransform.Y + dy;

                                            // Evaluate boundaries to prevent the Border from leaving the grid.
                                            Point currentPosInGrid = border.TransformToAncestor(grid).Transform(new Point(0, 0));
                                            // The projected top-left corner is clamped into 0 to
                                            // grid size minus tile size. Example: grid 400 wide,
                                            // tile 100 wide at X 280, dx 50 gives projectedX 330 >
                                            // maxX 300, so the transform is pulled back by 30 and
                                            // the tile stops flush with the right edge.
                                            double projectedX = currentPosInGrid.X + dx;
                                            double projectedY = currentPosInGrid.Y + dy;

                                            double minX = 0;
                                            double minY = 0;
                                            double maxX = grid.ActualWidth - border.ActualWidth;
                                            double maxY = grid.ActualHeight - border.ActualHeight;

                                            if (projectedX < minX) newTransformX += (minX - projectedX);
                                            if (projectedX > maxX) newTransformX -= (projectedX - maxX);
                                            if (projectedY < minY) newTransformY += (minY - projectedY);
                                            if (projectedY > maxY) newTransformY -= (projectedY - maxY);

                                            dragTransform.X = newTransformX;
                                            dragTransform.Y = newTransformY;

                                            dragStartPoint = currentPoint;
                                        }
                                        else
                                        {
                                            // Resize: Row fixed, only update RowSpan/ColumnSpan.
                                            Point currentPosInGrid = e.GetPosition(grid);
                                            // A resize keeps the tile's top-left cell fixed and
                                            // derives the spans from the cell under the pointer.
                                            int pointerRow = GetRowFromPoint(currentPosInGrid, grid.RowDefinitions);
                                            int pointerCol = GetColumnFromPoint(currentPosInGrid, grid.ColumnDefinitions);

                                            int currentRow = Grid.GetRow(border);
                                            int currentCol = Grid.GetColumn(border);

                                            // Spans are capped so the tile cannot reach past the
                                            // last row or column. Example: 5 columns, tile at
                                            // column 1, pointer over column 3 gives min(4, 3 - 1 +
                                            // 1) = 3 columns; dragging left of the start column
                                            // gives 1, never less.
                                            int maxRowSpan = Math.Max(1, grid.RowDefinitions.Count - currentRow);
                                            int maxColSpan = Math.Max(1, grid.ColumnDefinitions.Count - currentCol);

                                            // ResizeBR changes both spans, ResizeR only the width
                                            // and ResizeB only the height. Any other operation,
                                            // None included, changes nothing in this branch.
                                            if (activeOp == LayoutEditOp.ResizeR || activeOp == LayoutEditOp.ResizeBR)
                                            {
                                                int newColSpan = Math.Max(1, Math.Min(maxColSpan, pointerCol - currentCol + 1));
                                                Grid.SetColumnSpan(border, newColSpan);
                                            }
                                            if (activeOp == LayoutEditOp.ResizeB || activeOp == LayoutEditOp.ResizeBR)
                                            {
                                                int newRowSpan = Math.Max(1, Math.Min(maxRowSpan, pointerRow - currentRow + 1));
                                                Grid.SetRowSpan(border, newRowSpan);
                                            }
                                        }
                                    };

                                    subBorder.MouseLeftButtonUp += (s, e) =>
                                    {
                                        e.Handled = false;

                                        if (!this.CanArticleMove)
                                            return;

                                        // A release with no press that started in edit mode is
                                        // ignored.
                                        if (!isMouseDown) return;

                                        // The flag is cleared and capture released before any
                                        // layout work, so an exception from Update below cannot
                                        // leave the tile holding the mouse.
                                        isMouseDown = false;
                                        subBorder.ReleaseMouseCapture();

                                        if (activeOp == LayoutEditOp.Move)
                                        {
                                            // Move: reset transform and update Grid.Row / Grid.Column.
                                            dragTransform.X = 0;
                                            // Zeroing the translation puts the tile back at its
                                            // cell before it is reassigned, so the visual drag
                                            // offset is not carried onto the new cell.
                                            dragTransform.Y = 0;

                                            // FindParent walks up the visual tree to the page grid
                                            // the tile sits in.
                                            var grid = FindParent<Grid>(subBorder);
                                            if (grid != null)
                                            {
                                                Point posInGrid = e.GetPosition(grid);
                                                // The target cell is the one under the release
                                                // point, not the one under the tile's top-left
                                                // corner.
                                                int targetRow = GetRowFromPoint(posInGrid, grid.RowDefinitions);
                                                int targetColumn = GetColumnFromPoint(posInGrid, grid.ColumnDefinitions);

                                                int rowSpan = Grid.GetRowSpan(subBorder);
                                                int colSpan = Grid.GetColumnSpan(subBorder);

                                                // Clamping keeps the whole span inside the grid.
                                                // Example: with 4 rows, a tile spanning 2 rows
                                                // dropped over row 3 lands at row min(4 - 2, 3) = 2;
                                                // drops left of or above the grid end at 0.
                                                targetRow = Math.Max(0, Math.Min(grid.RowDefinitions.Count - rowSpan, targetRow));
                                                targetColumn = Math.Max(0, Math.Min(grid.ColumnDefinitions.Count - colSpan, targetColumn));

                                                Grid.SetRow(subBorder, targetRow);
                                                Grid.SetColumn(subBorder, targetColumn);

                                                // Grid indices are 0-based and the layout item's are
                                                // 1-based, hence the +1. Update is called on every
                                                // drop, even when the cell did not change.
                                                if (subBorder.Tag is LayoutGroupItem layoutItem)
                                                {
                                                    layoutItem.Row = targetRow + 1;
                                                    layoutItem.Column = targetColumn + 1;
                                                    layoutItem.Update();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Resize: persist updated RowSpan/ColumnSpan.
                                            if (subBorder.Tag is LayoutGroupItem layoutItem)
                                            {
                                                // The spans are read back from the Grid, where the
                                                // move handler has already applied and capped them.
                                                layoutItem.RowSpan = Grid.GetRowSpan(subBorder);
                                                layoutItem.ColumnSpan = Grid.GetColumnSpan(subBorder);
                                                layoutItem.Update();
                                            }
                                        }

                                        // Reset ZIndex to original value
                                        Panel.SetZIndex(s as Border, 0);
                                        // Both the tile's own operation and the shared field are
                                        // cleared so the next press starts with no operation.
                                        activeOp = LayoutEditOp.None;
                                        _layoutOp = LayoutEditOp.None;
                                    };



                                    // The content grid has rows Auto, Star, Auto and columns Auto,
                                    // Star, so the top row and left column size to their badges
                                    // and the rest fills the tile.
                                    Grid content = new Grid
                                    {
                                        HorizontalAlignment = HorizontalAlignment.Stretch,
                                        VerticalAlignment = VerticalAlignment.Stretch,
                                        Background = new SolidColorBrush(Colors.Transparent)
                                    };
                                    subBorder.Child = content;

                                    content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                                    content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

                                    content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                                    content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                                    content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });





                                    // The image covers the first two rows and both columns. It is
                                    // added before the overlays, so they draw on top of it in the
                                    // same cells.
                                    if (item.PosItem.HasImage)
                                    {
                                        var image = new Image
                                        {
                                            Source = GetBitmapAsync(item.PosItem.ImageRaw),
                                            Stretch = Stretch.Uniform,
                                        };

                                        // PictureSizeMode maps to WPF Stretch: Center fills and
                                        // crops (UniformToFill), Stretch fills and distorts, Zoom
                                        // fits the whole picture. Any other mode shows the bitmap
                                        // at its natural size.
                                        switch (item.PosItem.PictureSizeMode)
                                        {
                                            case PosItem.SizeMode.Center:
                                                image.Stretch = Stretch.UniformToFill;
                                                break;
                                            case PosItem.SizeMode.Stretch:
                                                image.Stretch = Stretch.Fill;
                                                break;
                                            case PosItem.SizeMode.Zoom:
                                                image.Stretch = Stretch.Uniform;
                                                break;
                                            default:
                                                image.Stretch = Stretch.None;
                                                break;
                                        }


                                        content.Children.Add(image);
                                        Grid.SetRow(image, 0);
                                        Grid.SetColumn(image, 0);
                                        Grid.SetRowSpan(image, 2);
                                        Grid.SetColumnSpan(image, 2);
                                    }


                                    // A 30-pixel strip across the top row at 40 % opacity, placed
                                    // under the status panel and price badge added after it.
                                    Border topLeftBackGround = new Border
                                    {
                                        HorizontalAlignment = HorizontalAlignment.Stretch,
                                        VerticalAlignment = VerticalAlignment.Top,
                                        Height = 30,
                                        Opacity = 0.4,

                                    };

                                    content.Children.Add(topLeftBackGround);
                                    Grid.SetRow(topLeftBackGround, 0);
                                    Grid.SetColumn(topLeftBackGround, 0);
                                    Grid.SetColumnSpan(topLeftBackGround, 2);



                                    // The top-left panel holds, in this order, the status badge,
                                    // the timer text for timer items and the stock count.
                                    StackPanel stackPanelTopLeft = new StackPanel
                                    {
                                        Orientation = Orientation.Horizontal,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Center,
                                        Margin = new Thickness(4, 4, 4, 4),
                                    };

                                    // The badge is a rounded border with a 40 % black fill that
                                    // will hold the status image.
                                    Border boder = new Border()
                                    {
                                        CornerRadius = new CornerRadius(5),
                                        Background = new SolidColorBrush(Colors.Black) { Opacity = 0.4 }
                                    };


                                    // Width and Height ask for 25 px, but MaxHeight caps the
                                    // height at 18, and the image's default uniform stretch keeps
                                    // the icon's aspect within that.
                                    Image imgSTatus = new Image
                                    {
                                        VerticalAlignment = VerticalAlignment.Top,
                                        Margin = new Thickness(5),
                                        MinWidth = 18,
                                        MaxHeight = 18,
                                        Width = 25,
                                        Height = 25,
                                    };

                                    // The stock text is empty when the item has no stock. In any
                                    // mode other than StockEnabled it is drawn transparent, so the
                                    // count is present but not visible; otherwise its colour comes
                                    // from comparing Stock with MinimumStock.
                                    TextBlock txtiteemstock = new TextBlock()
                                    {
                                        Text = item.PosItem.HasStock ? item.PosItem.Stock.ToString() : string.Empty,
                                        Foreground = item.PosItem.StockMode == PosItem.StockModeType.StockEnabled ? checkColourStatuscolour(item.PosItem.Stock, item.PosItem.MinimumStock) : new SolidColorBrush(Colors.Transparent),
                                        VerticalAlignment = VerticalAlignment.Center,
                                        FontSize = 12,
                                        FontWeight = FontWeights.Medium,
                                        Margin = new Thickness(5, 0, 0, 0),
                                    };

                                    // The badge is added only when a status icon was chosen above.
                                    if (imgsourceStatus != null)
                                    {
                                        imgSTatus.Source = imgsourceStatus;
                                        boder.Child = imgSTatus;
                                        stackPanelTopLeft.Children.Add(boder);
                                    }

                                    // Timer items get a hidden red placeholder "00:00" next to the
                                    // badge; its Tag string sets it apart from the stock TextBlock
                                    // in the same panel.
                                    if (item.PosItem.Timer)
                                    {
                                        var TimerTxtBox = new TextBlock()
                                        {
                                            Width = 60,
                                            Height = 25,
                                            VerticalAlignment = VerticalAlignment.Center,
                                            HorizontalAlignment = HorizontalAlignment.Left,
                                            Margin = new Thickness(4, 0, 0, 0),
                                            Text = "00:00",
                                            FontSize = 14,
                                            FontWeight = FontWeights.Medium,
                                            Visibility = Visibility.Hidden,
                                            Foreground = Brushes.Red,
                                            Background = Brushes.Transparent,
                                            Tag = "TimerTextBox"
                                        };

                                        stackPanelTopLeft.Children.Add(TimerTxtBox);
                                    }
                                    // The stock text is added last, so it follows the badge and
                                    // the timer text.
                                    stackPanelTopLeft.Children.Add(txtiteemstock);
                                    content.Children.Add(stackPanelTopLeft);
                                    Grid.SetRow(stackPanelTopLeft, 0);
                                    Grid.SetColumn(stackPanelTopLeft, 0);

                                    // The price badge goes in the star column of the top row,
                                    // aligned right.
                                    Border costBorder = new Border()
                                    {
                                        CornerRadius = new CornerRadius(5),
                                        Margin = new Thickness(4, 4, 4, 4),
                                        HorizontalAlignment = HorizontalAlignment.Right,
                                        Background = new SolidColorBrush(Colors.Black) { Opacity = 0.4 }
                                    };
                                    StackPanel costPanel = new StackPanel
                                    {
                                        Orientation = Orientation.Horizontal,
                                        HorizontalAlignment = HorizontalAlignment.Right
                                    };

                                    // The price is the currency sign, a space and TotalCost with
                                    // two decimals, so a cost of 3.5 shows as "3.50" after the
                                    // sign.
                                    TextBlock txtCost = new TextBlock()
                                    {
                                        Text = changeCurrencySign(item.PosItem.Currency) + " " + item.PosItem.TotalCost.ToString("0.00"),
                                        Foreground = Brushes.White,
                                        Margin = new Thickness(5),
                                        FontSize = 12,
                                        FontWeight = FontWeights.Medium,
                                    };

                                    costBorder.Child = costPanel;
                                    costPanel.Children.Add(txtCost);
                                    content.Children.Add(costBorder);
                                    Grid.SetRow(costBorder, 0);
                                    Grid.SetColumn(costBorder, 1);

                                    // The description bar sits in the star row, aligned to its
                                    // bottom and spanning both columns. Its Auto second column
                                    // holds the More button, so the description takes the
                                    // remaining width and trims with an ellipsis.
                                    var lowerLeftBackGround = new Grid
                                    {
                                        Background = new SolidColorBrush(Colors.Black) { Opacity = 0.4 },
                                        VerticalAlignment = VerticalAlignment.Bottom,
                                        HorizontalAlignment = HorizontalAlignment.Stretch,
                                        Margin = new Thickness(4),
                                        Cursor = Cursors.Hand,
                                    };

                                    lowerLeftBackGround.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                                    lowerLeftBackGround.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                                    // The description is trimmed of surrounding spaces and centred
                                    // in its column.
                                    var txtShortDescription = new TextBlock()
                                    {
                                        Text = $"{item.PosItem.ShortDescription.Trim()}",
                                        Foreground = Brushes.White,
                                        VerticalAlignment = VerticalAlignment.Center,
                                        HorizontalAlignment = HorizontalAlignment.Center,
                                        FontSize = 12,
                                        TextAlignment = TextAlignment.Center,
                                        FontWeight = FontWeights.Medium,
                                        Margin = new Thickness(4, 2, 2, 2),
                                        TextTrimming = TextTrimming.CharacterEllipsis,
                                    };

                                    Grid.SetColumn(txtShortDescription, 0);
                                    lowerLeftBackGround.Children.Add(txtShortDescription);

                                    // The More button is a named TextBlock, not a Button: the
                                    // tile's left-button handler recognises it by the name
                                    // "MoreButton" on the event source. It is collapsed outside
                                    // edit mode, so it can only be clicked while tiles are
                                    // editable.
                                    var moreButton = new TextBlock
                                    {
                                        Text = "⋯",
                                        Foreground = Brushes.White,
                                        VerticalAlignment = VerticalAlignment.Center,
                                        HorizontalAlignment = HorizontalAlignment.Right,
                                        FontSize = 16,
                                        Padding = new Thickness(5),
                                        FontWeight = FontWeights.ExtraBlack,
                                        Margin = new Thickness(0, 0, 4, 0),
                                        Cursor = Cursors.Hand,
                                        Visibility = this.CanArticleMove ? Visibility.Visible : Visibility.Collapsed,
                                        Name = "MoreButton"
                                    };

                                    Grid.SetColumn(moreButton, 1);
                                    lowerLeftBackGround.Children.Add(moreButton);


                                    content.Children.Add(lowerLeftBackGround);
                                    Grid.SetRow(lowerLeftBackGround, 1);
                                    Grid.SetColumn(lowerLeftBackGround, 0);
                                    Grid.SetColumnSpan(lowerLeftBackGround, 2);

                                    // Layout rows and columns are 1-based, so an item at Row 1,
                                    // Column 1 goes to grid cell (0, 0).
                                    groupGrid.Children.Add(subBorder);
                                    Grid.SetRow(subBorder, item.Row - 1);
                                    Grid.SetColumn(subBorder, item.Column - 1);
                                    // WPF rejects spans below 1 with an exception, so a stored
                                    // span of zero or less falls back to a single cell instead of
                                    // aborting the whole page.
                                    try
                                    {
                                        Grid.SetRowSpan(subBorder, item.RowSpan);
                                    }
                                    catch
                                    {
                                        Grid.SetRowSpan(subBorder, 1);
                                    }

                                    try
                                    {
                                        Grid.SetColumnSpan(subBorder, item.ColumnSpan);
                                    }
                                    catch (Exception)
                                    {
                                        Grid.SetColumnSpan(subBorder, 1);
                                    }
                                }
                            }


                            // The finished grid is wrapped in a SalePage and stored on the menu,
                            // replacing any page it had before.
                            var view = new SalePage(groupGrid);

                            SelectedMenuitem.Page = view;

                            // Unless SelectItemIsOption is set, the selection is applied again
                            // after each page is built: the first menu when SelectItemOnRefresh is
                            // true, otherwise the menu that was selected before.
                            if (!SelectItemIsOption)
                            {
                                if (SelectItemOnRefresh)
                                {
                                    this.SelectedMenu = menus.FirstOrDefault();
                                }
                                else
                                {
                                    this.SelectedMenu = this.PreviousSelectedMenu;
                                }
                            }
                        }
                    }

                    // The flag goes back to true after every rebuild that had menus, so a request
                    // to keep the previous menu lasts for one rebuild only.
                    SelectItemOnRefresh = true;
                }
                else
                {
                    if (this.SelectedPage != null)
                    {
                        // With no menus, the current page is replaced by an empty SalePage.
                        SelectedPage.Navigate(new SalePage());
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception in any group ends the whole rebuild here, so later menus keep their
                // old Page and SelectItemOnRefresh is not reset.
                HandleGeneralError(ex, nameof(DesignGroupTabAsync));
            }
        }

        /// <summary>
        /// Opens the article editor for the item as a modal popup. The control's Tag is set to its
        /// window, and ShowDialog blocks until that window closes. A null item does nothing.
        /// </summary>
        private void PerformMoreButtonOperation(PosItem posItem)
        {
            try
            {
                if (posItem != null)
                {
                    EditArticleUserControl editArticleUserControl = new EditArticleUserControl(posItem);
                    editArticleUserControl.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
                    Window window = CustomPopupWindow.Create(editArticleUserControl, true);
                    editArticleUserControl.Tag = window;
                    window.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(PerformMoreButtonOperation));
            }
        }

        /// <summary>
        /// Walks up the visual tree one parent at a time and returns the first ancestor of type T,
        /// or null once the root is passed. The starting element itself is never returned.
        /// </summary>
        private T FindParent<T>(System.Windows.DependencyObject child) where T : System.Windows.DependencyObject
        {
            var parent = VisualTreeHelper.GetParent(child);
            if (parent == null) return null;
            if (parent is T typedParent) return typedParent;
            return FindParent<T>(parent);
        }

        /// <summary>
        /// Returns the index of the first row whose running ActualHeight total is greater than
        /// point.Y. Example: three rows of 50 px and Y = 120 give totals 50, 100, 150, so row 2.
        /// Points above the grid give 0, points below it give the last index, and an empty
        /// collection gives -1.
        /// </summary>
        private int GetRowFromPoint(Point point, RowDefinitionCollection rows)
        {
            double totalHeight = 0;
            for (int i = 0; i < rows.Count; i++)
            {
                totalHeight += rows[i].ActualHeight;
                if (point.Y < totalHeight) return i;
            }
            return rows.Count - 1; // Default to last row if beyond
        }
    }
}
