/*
 * Builds the article tile grid for the sale page, handles clicks on those tiles, and sends the
 * current order lines to a table, member or employee. DesignAutoSuggestArticleTab keeps the layout
 * items whose descriptions appear in a match list, lays them out as tiles in a six-column grid,
 * and hands that grid to the SalePage shown in SelectedPage. AddItemsToTable walks
 * calculationPageViewModel.AddedArticlesItem, books each new row, collects print lines in
 * mPrintTableTicket, subtracts stock and then clears the rows. Timed items share the posItemTimer,
 * timerTextBox and PosTimerCounter fields, which track one timer display at a time. Small helpers
 * map pointer positions to grid columns, layout edit operations and cursors.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Colors = System.Windows.Media.Colors;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.Views;
using Club_BarTender_Wpf.ViewsModel.Tables;

namespace Club_BarTender_Wpf.ViewsModel;

public partial class MainViewModel : BaseViewModel
{
    /// <summary>
    /// Adds up the actual column widths from left to right and returns the first column whose right
    /// edge lies beyond point.X. Example: widths 100, 100, 100 and X = 150 give x = 100 after
    /// column 0, which is not past 150, then x = 200 after column 1, so the result is 1. A point
    /// past the last edge returns the last index, and with no columns the result is -1.
    /// </summary>
    private int GetColumnFromPoint(Point point, ColumnDefinitionCollection columns)
    {
        var x = 0.0;
        for (var i = 0; i < columns.Count; i++)
        {
            x += columns[i].ActualWidth;
            if (point.X < x) return i;
        }

        return columns.Count - 1;
    }

    /// <summary>
    /// A position within LayoutEdgeMargin of the right or bottom edge counts as a resize, and the
    /// corner case is tested first so that it wins. Example: an element 200 wide with a margin of
    /// 10 and X = 195 is near the right edge, which gives ResizeR, or ResizeBR if Y is also near
    /// the bottom. Anything else is a move.
    /// </summary>
    private LayoutEditOp ResolveLayoutOp(FrameworkElement el, Point pos)
    {
        var nearRight = pos.X >= el.ActualWidth - LayoutEdgeMargin;
        var nearBottom = pos.Y >= el.ActualHeight - LayoutEdgeMargin;
        if (nearRight && nearBottom) return LayoutEditOp.ResizeBR;
        if (nearRight) return LayoutEditOp.ResizeR;
        if (nearBottom) return LayoutEditOp.ResizeB;
        return LayoutEditOp.Move;
    }

    /// <summary>
    /// ResizeBR, ResizeR and ResizeB get the diagonal, horizontal and vertical size cursors. Move
    /// and any other value fall to SizeAll.
    /// </summary>
    private Cursor LayoutCursorFor(LayoutEditOp op)
    {
        switch (op)
        {
            case LayoutEditOp.ResizeBR: return Cursors.SizeNWSE;
            case LayoutEditOp.ResizeR: return Cursors.SizeWE;
            case LayoutEditOp.ResizeB: return Cursors.SizeNS;
            default: return Cursors.SizeAll;
        }
    }

    /// <summary>
    /// ArticlesItemsList holds the descriptions to show and LayoutGroupItem holds the candidate
    /// tiles. Any exception goes to HandleGeneralError, and in that case the page is left as it
    /// was.
    /// </summary>
    public void DesignAutoSuggestArticleTab(string querySubbmited, List<string> ArticlesItemsList,
        List<LayoutGroupItem> LayoutGroupItem)
    {
        try
        {
            // When both lists are null, the SalePage gets its salePage.cachedLayout back instead
            // of a new grid.
            if (ArticlesItemsList == null && LayoutGroupItem == null)
            {
                var frames = SelectedPage;
                if (frames?.Content is SalePage salePage1) salePage1.SetPosItems(salePage1.cachedLayout);
                return;
            }

            // A null match list leaves the current page untouched.
            // LayoutGroupItem is enumerated below without a null check, so it must be non-null
            // once there is a match list.
            if (ArticlesItemsList == null) return;

            // SuggestedNamelist records the descriptions already used, so only the first layout
            // item with a given description becomes a tile, even if several layout items share
            // that description.
            ObservableCollection<LayoutGroupItem> SuggesteditemsList = new();
            ObservableCollection<string> SuggestedNamelist = new();

            foreach (var item in LayoutGroupItem)
                if (ArticlesItemsList.Contains(item.PosItem.Description) &&
                    !SuggestedNamelist.Contains(item.PosItem.Description))
                {
                    SuggesteditemsList.Add(item);
                    SuggestedNamelist.Add(item.PosItem.Description);
                }
            var grid = new Grid();
            var columns = 6;
            // Rows are rounded up. Example: 7 matches over 6 columns give 2 rows, and 12 matches
            // give exactly 2.
            var rowsNeeded = (int)Math.Ceiling((double)SuggesteditemsList.Count / columns);
            // With one or two rows of tiles the grid still gets five equal star rows, so the tiles
            // fill the top rows at a fifth of the height rather than stretching over the whole
            // page. Zero matches give rowsNeeded 0 and a grid with no rows. Three or more rows get
            // exactly that many rows.
            if (rowsNeeded == 1 || rowsNeeded == 2)
                for (var i = 0; i < 5; i++)
                {
                    var rowDef = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };
                    grid.RowDefinitions.Add(rowDef);
                }
            else
                for (var i = 0; i < rowsNeeded; i++)
                {
                    var rowDef = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };
                    grid.RowDefinitions.Add(rowDef);
                }

            for (var i = 0; i < columns; i++)
            {
                var colDef = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
                grid.ColumnDefinitions.Add(colDef);
            }

            var currentColumn = 0;
            var currentRow = 0;

            foreach (var item in SuggesteditemsList)
            {
                // The badge icon takes the first case that matches, in this order: an inactive
                // item gets the hand, then items with sub items get the star, then items with
                // infos get the fire, then coupons get the gift. An item matching none of these
                // has no badge.
                BitmapImage icon = null;

                if (!item.PosItem.Active)
                    icon = new BitmapImage(new Uri("pack://application:,,,/Resources/hand.png"));
                else if (item.PosItem.SubItems.SubItems.Count > 0)
                    icon = new BitmapImage(new Uri("pack://application:,,,/Resources/star.png"));
                else if (item.PosItem.Infos.Infos.Count > 0)
                    icon = new BitmapImage(new Uri("pack://application:,,,/Resources/fire.png"));
                else if (item.PosItem.IsCoupon)
                    icon = new BitmapImage(new Uri("pack://application:,,,/Resources/gift.png"));

                // Tag carries the layout item, and SubBorder_MouseDown1 reads it back on click. A
                // tile without its own colour gets the fixed dark background.
                var subBorder = new ClippingBorder
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Background = item.HasBackGroundColor
                        ? changecolour(item.BackGroundColor)
                        : (SolidColorBrush)new BrushConverter().ConvertFrom("#2D2D2D"),
                    Margin = new Thickness(5),
                    BorderThickness = new Thickness(1),
                    CornerRadius = new CornerRadius(5),
                    Tag = item
                };

                // Each tile has its own ScaleTransform, which the hover closures capture. The
                // centre origin makes the tile grow from its middle instead of from its top-left
                // corner.
                var scaleTransform = new ScaleTransform(1, 1);
                subBorder.RenderTransform = scaleTransform;
                subBorder.RenderTransformOrigin = new Point(0.5, 0.5);

                // On hover the tile scales to 1.05 over 150 ms, and on leave it scales back to 1.
                // The animations set only a target value, so each one starts from the current
                // scale and a quick enter and leave blends smoothly.
                subBorder.MouseEnter += (s, e) =>
                {
                    if (s is Border senderBorder)
                    {
                        senderBorder.Cursor = Cursors.Hand;
                        var scaleAnimation = new DoubleAnimation
                        {
                            To = 1.05,
                            Duration = TimeSpan.FromMilliseconds(150),
                            EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut }
                        };
                        scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleAnimation);
                        scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleAnimation);
                    }
                };

                subBorder.MouseLeave += (s, e) =>
                {
                    if (s is Border senderBorder)
                    {
                        senderBorder.Cursor = Cursors.Arrow;
                        var scaleAnimation = new DoubleAnimation
                        {
                            To = 1,
                            Duration = TimeSpan.FromMilliseconds(150),
                            EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut }
                        };
                        scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleAnimation);
                        scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleAnimation);
                    }
                };

                // These tiles use SubBorder_MouseDown1, which handles plain selection only. The
                // timer handling lives in SubBorder_MouseDown.
                subBorder.MouseDown += SubBorder_MouseDown1;


                var nestedGrid = new Grid
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Background = new SolidColorBrush(Colors.Transparent)
                };

                subBorder.Child = nestedGrid;

                // The inner layout has three rows (auto, star, auto) and two columns (auto, star).
                // The header sits in row 0, the name sits in row 1, and the picture spans rows 0
                // and 1 across both columns as a backdrop.
                nestedGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                nestedGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                nestedGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                nestedGrid.ColumnDefinitions.Add(new ColumnDefinition
                    { Width = new GridLength(1, GridUnitType.Auto) });
                nestedGrid.ColumnDefinitions.Add(new ColumnDefinition
                    { Width = new GridLength(1, GridUnitType.Star) });

                if (item.PosItem.HasImage)
                {
                    var imageControl = new Image { Source = GetBitmapAsync(item.PosItem.ImageRaw) };

                    // Maps the item's picture mode to WPF stretch: Center fills and crops
                    // (UniformToFill), Stretch distorts to fit (Fill), and Zoom fits whole
                    // (Uniform). Any other mode keeps the natural size.
                    switch (item.PosItem.PictureSizeMode)
                    {
                        case PosItem.SizeMode.Center:
                            imageControl.Stretch = Stretch.UniformToFill;
                            break;
                        case PosItem.SizeMode.Stretch:
                            imageControl.Stretch = Stretch.Fill;
                            break;
                        case PosItem.SizeMode.Zoom:
                            imageControl.Stretch = Stretch.Uniform;
                            break;
                        default:
                            imageControl.Stretch = Stretch.None;
                            break;
                    }

                    nestedGrid.Children.Add(imageControl);
                    Grid.SetRow(imageControl, 0);
                    Grid.SetColumn(imageControl, 0);
                    Grid.SetRowSpan(imageControl, 2);
                    Grid.SetColumnSpan(imageControl, 2);
                }

                var topRowBorder = new Border
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Top,
                    Height = 30,
                    Opacity = 0.4
                };

                nestedGrid.Children.Add(topRowBorder);
                Grid.SetRow(topRowBorder, 0);
                Grid.SetColumn(topRowBorder, 0);
                Grid.SetColumnSpan(topRowBorder, 2);

                var leftStackPanel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(4)
                };

                var leftBorder = new Border
                {
                    CornerRadius = new CornerRadius(5),
                    Background = new SolidColorBrush(Colors.Black) { Opacity = 0.4 }
                };

                var leftImage = new Image
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(5),
                    MinWidth = 11,
                    MaxHeight = 11
                };

                // The stock count is blank when the item has no stock. Its colour comes from
                // CheckColourStatusColour, using stock and minimum stock, only when stock tracking
                // is enabled; otherwise it is transparent, so the number is not visible.
                var stockTextBlock = new TextBlock
                {
                    Text = item.PosItem.HasStock ? item.PosItem.Stock.ToString() : string.Empty,
                    Foreground = item.PosItem.StockMode == PosItem.StockModeType.StockEnabled
                        ? CheckColourStatusColour(item.PosItem.Stock, item.PosItem.MinimumStock)
                        : new SolidColorBrush(Colors.Transparent),
                    VerticalAlignment = VerticalAlignment.Center,
                    FontSize = 11,
                    FontWeight = FontWeights.Bold,
                    Margin = new Thickness(5, 0, 0, 0)
                };

                // The dark badge holding the icon is added only when an icon was chosen, while the
                // stock text is always added after it.
                if (icon != null)
                {
                    leftImage.Source = icon;
                    leftBorder.Child = leftImage;
                    leftStackPanel.Children.Add(leftBorder);
                }

                leftStackPanel.Children.Add(stockTextBlock);
                nestedGrid.Children.Add(leftStackPanel);
                Grid.SetRow(leftStackPanel, 0);
                Grid.SetColumn(leftStackPanel, 0);

                var rightBorder = new Border
                {
                    CornerRadius = new CornerRadius(5),
                    Background = new SolidColorBrush(Colors.Black) { Opacity = 0.4 },
                    Margin = new Thickness(4),
                    HorizontalAlignment = HorizontalAlignment.Right
                };

                var rightStackPanel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Right
                };

                // The price label is the currency sign, a space and TotalCost with two decimals.
                // Example: 3.5 is shown as 3.50 after the sign.
                var currencyTextBlock = new TextBlock
                {
                    Text = changeCurrencySign(item.PosItem.Currency) + " " +
                           item.PosItem.TotalCost.ToString("0.00"),
                    Margin = new Thickness(5),
                    FontSize = 10
                };
                // A resource reference instead of a fixed brush lets the label follow a later
                // change of the "Foreground" resource.
                currencyTextBlock.SetResourceReference(TextBlock.ForegroundProperty, "Foreground");
                rightBorder.Child = rightStackPanel;
                rightStackPanel.Children.Add(currencyTextBlock);
                nestedGrid.Children.Add(rightBorder);
                Grid.SetRow(rightBorder, 0);
                Grid.SetColumn(rightBorder, 1);

                var itemNameStackPanel = new StackPanel
                {
                    Background = new SolidColorBrush(Colors.Black) { Opacity = 0.4 },
                    Margin = new Thickness(4),
                    VerticalAlignment = VerticalAlignment.Bottom,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Opacity = 0.8
                };

                var itemNameTextBlock = new TextBlock
                {
                    Text = item.PosItem.ShortDescription,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    FontSize = 10,
                    Margin = new Thickness(0, 4, 0, 4)
                };
                itemNameTextBlock.SetResourceReference(TextBlock.ForegroundProperty, "Foreground");
                itemNameStackPanel.Children.Add(itemNameTextBlock);
                nestedGrid.Children.Add(itemNameStackPanel);
                Grid.SetRow(itemNameStackPanel, 1);
                Grid.SetColumn(itemNameStackPanel, 0);
                Grid.SetColumnSpan(itemNameStackPanel, 2);
                // Places the tile in the outer grid at the current cell.
                grid.Children.Add(subBorder);
                Grid.SetRow(subBorder, currentRow);
                Grid.SetColumn(subBorder, currentColumn);
                // The cursor fills each row left to right and wraps after column 5. Example: the
                // seventh tile lands at row 1, column 0.
                currentColumn++;
                if (currentColumn >= columns)
                {
                    currentColumn = 0;
                    currentRow++;
                }
            }

            // The grid is only shown when the selected frame hosts a SalePage. isCachedRequired is
            // set before SetPosItems hands over the grid.
            var frame = SelectedPage;
            if (frame?.Content is SalePage salePage)
            {
                salePage.isCachedRequired = true;
                salePage.SetPosItems(grid);
            }
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex, "DesignAutoSuggestArticleTab");
        }
    }


    /// <summary>
    /// Only tiles tagged with an active layout item react, and the click is passed to
    /// ProcessSelectedPosItem. Clicks on inactive (hand) tiles are ignored.
    /// </summary>
    private void SubBorder_MouseDown1(object sender, MouseButtonEventArgs e)
    {
        try
        {
            if (sender is Border senderBorder)
                if (senderBorder.Tag is LayoutGroupItem posItemRow && posItemRow.PosItem.Active)
                    ProcessSelectedPosItem(posItemRow.PosItem);
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex, "SubBorder_MouseDown1");
        }
    }


    /// <summary>
    /// Books the pending order rows. The destination is chosen by argument: an employee first, then
    /// a member, otherwise the table button. The method is async void, so callers cannot await it,
    /// and all failures end in HandleGeneralError.
    /// </summary>
    public async void AddItemsToTable(PosTableItem aPosTableButton = null, Member aMember = null, Employee aEmployee = null)
    {
        try
        {
            // This return happens before Loading is set. The empty-order return below happens
            // after, and the finally block clears Loading on both paths.
            if (!TestConnection.TestSqlConnection()) return;
            Loading = true;
            mLastActionTimeStamp = DateTime.Now;

            if (CurrentMainViewModel.calculationPageViewModel.AddedArticlesItem.Count == 0) return;


            // The table with id 1 receives member and employee lines, and its next ticket sequence
            // numbers the print ticket for every destination, including a real table.
            var lTable = ConnectedUser.PosTables.FindById(1);
            mPrintTableTicket = new PrintTableTicket();
            mPrintTableTicket.TicketNumber = lTable.GetNextTicketSequenceNo();
            var lCounter = 0;


            foreach (var lRow in CurrentMainViewModel.calculationPageViewModel.AddedArticlesItem)
            {
                // Subscription rows are skipped entirely and do not count toward lCounter.
                if (lRow.IsSubscription) continue;
                var lItemId = lRow.ItemId;
                // A quantity text that is not a whole number throws here, and the error is
                // reported through HandleGeneralError.
                var lQuantity = Convert.ToInt32(lRow.QuantityText);
                var lName = lRow.ItemName.Trim();
                var lVat = lRow.Vat;
                var lRevenueId = lRow.RevenueId;
                var lExtraInfo = lRow.ExtraInfoTag;
                var lSequenceNo = lRow.SequenceNo;

                decimal lPrice;
                lPrice = 0;
                var lReduction = new decimal?();
                if (lRow.Discount > 0) lReduction = lRow.Discount;

                // Rows with a SequenceNo of 1 or more are not booked again and are not counted.
                // Only new rows are added, printed and taken off stock.
                if (lSequenceNo < 1)
                {
                    lCounter++;
                    // Text after the first line break in the name replaces ExtraInfoTag as the
                    // extra info. Example: "Cola" and "no ice" on two lines become name "Cola" and
                    // extra info "no ice".
                    if (lName.Contains(Environment.NewLine))
                    {
                        var p = lName.IndexOf(Environment.NewLine, StringComparison.Ordinal);
                        lExtraInfo = lName.Substring(p).Trim();
                        lName = lName.Substring(0, p).Trim();
                    }

                    PosItem lPosItem = null;

                    var lPrinter = string.Empty;
                    // An ItemId of 0 or less means no catalogue item, so there is no PosItem and
                    // the printer stays empty.
                    if (lItemId > 0) lPosItem = ConnectedUser.PosItems.FindById(lItemId);
                    if (lPosItem != null) lPrinter = lPosItem.Printer;
                    // The popup note starts as the item's default. When the popup is enabled a
                    // dialog is shown, and an empty or null answer keeps the default.
                    string lPopup = lRow.ItemInfo != null ? lRow.ItemInfo.PopupDefault.Trim() : string.Empty;
                    if (lRow.ItemInfo != null && lRow.ItemInfo.Popup)
                    {
                        var popupResult = await ShowPopupAndWaitAsync(lPosItem, lRow.ItemInfo.PopupDefault.Trim());
                        if (!string.IsNullOrEmpty(popupResult))
                            lPopup = popupResult;
                    }
                    

                    // lPrice is the unit price. Each AddItem call below receives it multiplied by
                    // the quantity as the line total.
                    lPrice = lRow.ItemPrice;
                    if (aEmployee != null)
                    {
                        int defaultemployeeMemberId;

                        // A parsed default member id is also the member id booked on employee
                        // lines. If it does not parse, that id is 0 and no staff reduction
                        // applies.
                        var isDefaultEmployeeMemberId =
                            int.TryParse(GetParameterValue("bar_default_member_id"), out defaultemployeeMemberId);

                        // The staff reduction applies only when the default member id parameter
                        // parses and the row has no discount of its own. The parameter is kept as
                        // a percentage, and the price is reduced by that value divided by 100.
                        // Example: parameter 20 gives lReduction 20, and a price of 10.00
                        // becomes 8.00.
                        if (isDefaultEmployeeMemberId && (lReduction == null || lReduction.Value == 0))
                        {
                            lReduction = Convert.ToDecimal(GetParameterValue("bar_default_reduction_emp"));
                            lPrice -= lPrice * lReduction.Value / 100;
                        }

                        lTable.AddItem(lItemId, lName, lQuantity, lPrice * Convert.ToInt32(lRow.QuantityText),
                            defaultemployeeMemberId, CurrentEmployee.FullName, lVat, lRevenueId, lPopup, lExtraInfo,
                            Club.Id, aEmployee.EmployeeId, mPrintTableTicket.TicketNumber, lPrinter, lReduction);
                    }
                    else if (aMember != null)
                    {
                        lTable.AddItem(lItemId, lName, lQuantity, lPrice * Convert.ToInt32(lRow.QuantityText),
                            aMember.MemberId, CurrentEmployee.FullName, lVat, lRevenueId, lPopup, lExtraInfo, Club.Id, null,
                            mPrintTableTicket.TicketNumber, lPrinter, lReduction);
                    }
                    else
                    {
                        // With neither an employee nor a member, aPosTableButton must be given.
                        // This is the only branch that sets the ticket's TableId.
                        mPrintTableTicket.TableId = aPosTableButton.PosTable.Id;
                        aPosTableButton.PosTable.AddItem(lItemId, lName, lQuantity,
                            lPrice * Convert.ToInt32(lRow.QuantityText), 0, CurrentEmployee.FullName, lVat,
                            lRevenueId, lPopup,
                            lExtraInfo, Club.Id, null, mPrintTableTicket.TicketNumber, lPrinter, lReduction);
                    }

                    var printLineTableTicketLine = new PrintLineTableTicketLine();
                    printLineTableTicketLine.Quantity = lQuantity;
                    printLineTableTicketLine.Description = lName;
                    printLineTableTicketLine.ExtraInfo = lExtraInfo;
                    printLineTableTicketLine.Printer = lPrinter;
                    // Total holds the unit price after any staff reduction, not the
                    // quantity-multiplied amount passed to AddItem.
                    printLineTableTicketLine.Total = lPrice;
                    mPrintTableTicket.Lines.Add(printLineTableTicketLine);


                    // Stock is reduced for catalogue items by the booked quantity, and the table
                    // view reloads that item from the database when it exists.
                    if (lItemId > 0)
                    {
                        lPosItem.SubstractStock(lQuantity, Club.Id);
                        if (CurrentMainViewModel != null && CurrentMainViewModel.MainTableViewModel != null)
                        {
                            CurrentMainViewModel.MainTableViewModel.RefreshFromDB(lItemId);
                        }
                    }
                    
                    lPosItem = null;
                }
            }

            // Only one confirmation is shown, chosen in the order table, member, employee, and it
            // reports lCounter, the number of newly booked rows. The employee branch also
            // refreshes the employee list.
            if (aPosTableButton != null)
            {
                aPosTableButton.RefreshItems(null);
                SetInformation(
                    Translate("lblBaraddedtoTable",
                        lCounter.ToString(),
                        aPosTableButton.PosTable.Description, "") + $" [{DateTime.Now.ToShortTimeString()}]",
                    MessageType.Information, true);
            }
            else if (aMember != null)
            {
                SetInformation(
                    Translate("lblBaraddedtoTable",
                        lCounter.ToString(),
                        aMember.FullName, "") + $" [{DateTime.Now.ToShortTimeString()}]",
                    MessageType.Information, true);
            }
            else if (aEmployee != null)
            {
                SetInformation(
                    Translate("lblBaraddedtoTable",
                        lCounter.ToString(),
                        aEmployee.FullName, "") + $" [{DateTime.Now.ToShortTimeString()}]",
                    MessageType.Information, true);
                CurrentMainViewModel.MainTableViewModel.setEmployees();
            }


            // A new empty collection replaces the order rows instead of clearing the old one, and
            // the totals are recalculated afterwards.
            CurrentMainViewModel.calculationPageViewModel.AddedArticlesItem =
                new ObservableCollection<AddedPosItemCustomControl>();

            SentTotableButtonVisibility = Visibility.Collapsed;
            CurrentMainViewModel.calculationPageViewModel.RefreshTotalAmounts();
        }


        catch (Exception ex)
        {
            HandleGeneralError(ex, "AddItemsToTable");
        }

        finally
        {
            Loading = false;
        }
    }

    /// <summary>
    /// ShowDialog blocks until the popup closes, so the task source is already completed when
    /// awaited and the method finishes without yielding. It returns the note if OK was pressed,
    /// otherwise null. The mFree field points at the form only while the dialog is open.
    /// </summary>
    private async Task<string> ShowPopupAndWaitAsync(PosItem lPosItem, string popupDefaultText)
    {
        var tcs = new TaskCompletionSource<string>();
        mFree = new FreeFormUserControl(popupDefaultText, lPosItem, true);

        var popupWindow = CustomPopupWindow.Create(mFree, true);
        mFree.Tag = popupWindow;

        popupWindow.ShowDialog();

        // Resolve the popup result
        if (mFree?.DataContext is FreeFormUserControlViewModel lFreeFormUserControlViewModel)
        {
            if (lFreeFormUserControlViewModel.IsOkButtonPressed)
            {
                tcs.SetResult(lFreeFormUserControlViewModel.Note);
            }
            else
            {
                tcs.SetResult(null);
            }
        }
        else
        {
            tcs.SetResult(null);
        }

        mFree = null;
        return await tcs.Task;
    }

    /// <summary>
    /// Acts only when CanArticleMove is false, and leaves e.Handled false so the event keeps
    /// routing. Items without a timer are selected directly. For timed items a first click starts
    /// the timer, but only when a member is set. A second click stops it, resets the counter and
    /// then selects the item.
    /// </summary>
    private void SubBorder_MouseDown(object sender, MouseButtonEventArgs e)
    {
        try
        {
            e.Handled = false;
            if (CanArticleMove == false)
            {
                if (sender is Border senderBorder)
                    if (senderBorder.Tag is LayoutGroupItem posItemRow && posItemRow.PosItem.Active)
                    {
                        if (posItemRow.PosItem.Timer == false)
                        {
                            ProcessSelectedPosItem(posItemRow.PosItem);
                        }
                        else
                        {
                            // Finds the tile's TextBlock tagged "TimerTextBox" and keeps it in a
                            // field, because the Tick handler writes to it.
                            timerTextBox = FindChildByTag<TextBlock>(senderBorder, "TimerTextBox");
                            if (posItemRow.PosItem.TimerRunning() == false)
                            {
                                if (mMember != null)
                                {
                                    posItemTimer = new DispatcherTimer();
                                    posItemTimer.Interval = TimeSpan.FromSeconds(1);
                                    posItemRow.PosItem.StartTimer(mMember.MemberId);
                                    timerTextBox.Visibility = Visibility.Visible;
                                    posItemTimer.Start();
                                    // The Tick handler is attached right after Start, which is
                                    // early enough because the first tick only fires one second
                                    // later.
                                    posItemTimer.Tick += PosItemTimer_Tick;
                                }
                            }
                            else
                            {
                                posItemRow.PosItem.StopTimer();
                                timerTextBox.Visibility = Visibility.Collapsed;
                                // The counter is reset before the item is processed so that the
                                // next timed item starts counting from zero.
                                PosTimerCounter = TimeSpan.Zero;
                                if (posItemTimer != null)
                                {
                                    posItemTimer.Stop();
                                    posItemTimer = null;
                                }

                                ProcessSelectedPosItem(posItemRow.PosItem);
                            }
                        }
                    }
            }
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex, "SubBorder_MouseDown");
        }
    }

    /// <summary>
    /// Raises a change notification on every set, including repeated values, so bindings refresh
    /// each second.
    /// </summary>
    public TimeSpan PosTimerCounter
    {
        get => _PosTimerCounter;
        set
        {
            _PosTimerCounter = value;
            OnPropertyChanged("PosTimerCounter");
        }
    }

    /// <summary>
    /// Adds one second per tick and shows minutes and seconds. Example: 75 seconds show as 01:15.
    /// Hours are not shown, so 3700 seconds display as 01:40.
    /// </summary>
    private void PosItemTimer_Tick(object sender, EventArgs e)
    {
        PosTimerCounter += TimeSpan.FromSeconds(1);
        timerTextBox.Text = PosTimerCounter.ToString(@"mm\:ss");
    }


    /// <summary>
    /// Depth-first search of the visual tree. Each child is tested before its own children are
    /// searched, and the first match in child order wins. Tags are compared with Equals. A null
    /// parent or no match gives null.
    /// </summary>
    public static T FindChildByTag<T>(DependencyObject parent, object tag) where T : FrameworkElement
    {
        if (parent == null) return null;

        var childCount = VisualTreeHelper.GetChildrenCount(parent);
        for (var i = 0; i < childCount; i++)
        {
            var child = VisualTreeHelper.GetChild(parent, i);
            if (child is T typedChild && typedChild.Tag != null && typedChild.Tag.Equals(tag)) return typedChild;

            var result = FindChildByTag<T>(child, tag);
            if (result != null) return result;
        }

        return null;
    }
}
