/*
 * Builds and shows the popup that lets the user pick one sub-item of a POS item, and updates the
 * status bar and keyboard shortcuts of the main view model. Item_PosItem_SubItems_SubItemsDesign
 * turns the item's SubItems list into a ScrollViewer holding a three-column grid of tiles, and
 * each active tile forwards a mouse press to ProcessSelectedPosItem. ShowPopup wraps that
 * ScrollViewer in a new popup window with an optional add button that passes the shared
 * infolistpositem field to AddPosItem, plus a close button. SetInformation refreshes the login
 * display, message icon and text, then calls SetBackButtonText and SetSalesToday in that order.
 * ProcessCmdKey maps single keys to locking, closing, a debug toggle, an upgrade run and an admin
 * check-in.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Media;
using Colors = System.Windows.Media.Colors;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Club_BarTender_Wpf.Customs;


namespace Club_BarTender_Wpf.ViewsModel
{
    public partial class MainViewModel : BaseViewModel
    {
         /// <summary>
         /// Bound text; the setter raises PropertyChanged on every assignment, even when the value
         /// is unchanged.
         /// </summary>
         public string TablesText
         {
               get { return _TablesText; }
               set { _TablesText = value; OnPropertyChanged("TablesText"); }
         }

         /// <summary>
         /// Bound count; like TablesText, every set notifies the view without comparing against the
         /// old value.
         /// </summary>
         public int EmployeeTableCount
         {
               get { return _EmployeeTableCount; }
               set { _EmployeeTableCount = value; OnPropertyChanged("EmployeeTableCount"); }
         }

        /// <summary>
        /// Returns a scrollable grid with one tile per entry of item.SubItems.SubItems, or null
        /// when any step throws. The caller passes the result straight to ShowPopup, which ignores
        /// null.
        /// </summary>
        public ScrollViewer Item_PosItem_SubItems_SubItemsDesign(PosItem item)
        {

            // One 40% black brush is shared by every caption, stock and price backdrop of every
            // tile, so changing it here restyles them all.
            var opacity = new SolidColorBrush(Colors.Black) { Opacity = 0.4 };
            try {
                var subItemPopupScrollViewer = new ScrollViewer
                {
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Visible,
                    MaxHeight = 500,
                    MaxWidth = 580,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Visible
                };
                // The description tag identifies the popup content; the tiles inside get their own
                // tags further down.
                subItemPopupScrollViewer.Tag = item.Description;
                Grid grid = new Grid();
                int numberOfColumns = 3;
                // Rows come from a ceiling division over three columns, e.g. 7 sub-items give (7 +
                // 2) / 3 = 3 rows. If any link in the chain is null the sum is null and ?? yields
                // 0.
                int numberOfRows = (item?.SubItems?.SubItems?.Count + numberOfColumns - 1) / numberOfColumns ?? 0;
                int currentColumn = 0;
                int currentRow = 0;
                // At least five equal-star rows are always created, so with 4 sub-items (2 needed
                // rows) the tiles sit in the top two of five rows and the popup keeps a consistent
                // height.
                for (int i = 0; i < Math.Max(numberOfRows, 5); i++)
                {
                    RowDefinition subItemRowDef = new RowDefinition
                    {
                        Height = new GridLength(2, GridUnitType.Star),
                    };
                    grid.RowDefinitions.Add(subItemRowDef);
                }
                for (int i = 0; i < numberOfColumns; i++)
                {
                    ColumnDefinition subColumnDef = new ColumnDefinition
                    {
                        Width = new GridLength(2, GridUnitType.Star)
                    };
                    grid.ColumnDefinitions.Add(subColumnDef);
                }

                // Tiles are laid out in list order; currentRow and currentColumn advance at the
                // end of each pass.
                foreach (PosItem items in item.SubItems.SubItems)
                {
                    // imageUri is not a local of this method; it is set only for tiles with an
                    // image and read only in the matching HasImage branch below, so stale values
                    // from earlier tiles are never displayed.
                    if (items.HasImage)
                        imageUri = LoadImage(items.ImageRaw);
                    var layout = SelectedPosPoint.GetPosLayout();
                    var itemGrid = new Grid();
                    itemGrid.HorizontalAlignment = HorizontalAlignment.Stretch;
                    itemGrid.VerticalAlignment = VerticalAlignment.Stretch;
                    BitmapImage headerImage = null;
                    // Only one header icon is chosen, by the first true condition: inactive, then
                    // having its own sub-items, then having infos, then being a coupon. An item
                    // matching none gets no icon.
                    if (!items.Active)
                    {
                        headerImage = new BitmapImage(new Uri("pack://application:,,,/Resources/hand.png"));
                    }
                    else if (items.SubItems.SubItems.Count > 0)
                    {
                        headerImage = new BitmapImage(new Uri("pack://application:,,,/Resources/star.png"));
                    }
                    else if (items.Infos.Infos.Count > 0)
                    {
                        headerImage = new BitmapImage(new Uri("pack://application:,,,/Resources/fire.png"));
                    }
                    else if (items.IsCoupon)
                    {
                        headerImage = new BitmapImage(new Uri("pack://application:,,,/Resources/gift.png"));
                    }
                    var colorborderbutton = new Border
                    {
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        BorderThickness = new Thickness(1),
                        BorderBrush = new SolidColorBrush(Colors.LightGray),
                        Margin = new Thickness(10),
                        Padding = new Thickness(5),
                        Background = new SolidColorBrush(Colors.White),
                        CornerRadius = new CornerRadius(10),
                        Tag = items.Description
                    };
                    // Each tile gets its own ScaleTransform, captured by both mouse handlers, so
                    // hovering animates only that tile. The 0.5, 0.5 origin makes it grow around
                    // its centre.
                    var scaleTransform = new ScaleTransform(1, 1);
                    colorborderbutton.RenderTransform = scaleTransform;
                    colorborderbutton.RenderTransformOrigin = new Point(0.5, 0.5);
                    colorborderbutton.MouseEnter += (s, e) =>
                    {
                        if (s is Border border)
                        {
                            border.Cursor = Cursors.Hand;
                            // The animation sets only To, so it starts from whatever scale is
                            // current; moving the mouse in and out quickly reverses smoothly
                            // instead of jumping.
                            var scaleUp = new System.Windows.Media.Animation.DoubleAnimation
                            {
                                To = 1.05,
                                Duration = TimeSpan.FromMilliseconds(150),
                                EasingFunction = new System.Windows.Media.Animation.QuadraticEase
                                {
                                    EasingMode = System.Windows.Media.Animation.EasingMode.EaseOut
                                }
                            };
                            // Calling BeginAnimation replaces any running animation on the same
                            // property, which is why the leave handler can override a grow that is
                            // still in progress.
                            scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleUp);
                            scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleUp);
                        }
                    };

                    // MouseLeave - Scale back to normal
                    colorborderbutton.MouseLeave += (s, e) =>
                    {
                        if (s is Border border)
                        {
                            border.Cursor = Cursors.Arrow;
                            var scaleDown = new System.Windows.Media.Animation.DoubleAnimation
                            {
                                To = 1.0,
                                Duration = TimeSpan.FromMilliseconds(150),
                                EasingFunction = new System.Windows.Media.Animation.QuadraticEase
                                {
                                    EasingMode = System.Windows.Media.Animation.EasingMode.EaseOut
                                }
                            };

                            scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleDown);
                            scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleDown);
                        }
                    };
                    // The fixed 160 x 200 size keeps every tile the same size whatever the outer
                    // grid cell provides.
                    Grid buttoninnergrid = new Grid
                    {
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        VerticalAlignment = VerticalAlignment.Stretch,
                        Height = 200,
                        Width = 160
                    };

                    colorborderbutton.Child = buttoninnergrid;

                    // Three rows (auto, star, auto) and three columns (auto, star, auto): row 0
                    // holds header and price, row 2 the caption, and the image spans all three
                    // rows in the middle column behind them.
                    buttoninnergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    buttoninnergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                    buttoninnergrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });

                    buttoninnergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                    buttoninnergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    buttoninnergrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
                    if (items.HasImage)
                    {
                        // Fill stretches the picture to the whole middle column without keeping
                        // its aspect ratio.
                        Image image = new Image
                        {
                            Source = imageUri,
                            Stretch = System.Windows.Media.Stretch.Fill
                        };
                        buttoninnergrid.Children.Add(image);
                        Grid.SetRow(image, 0);
                        Grid.SetRowSpan(image, 3);
                        Grid.SetColumn(image, 1);
                    }
                    // The caption sits on the shared translucent brush at the bottom of the tile
                    // so the white text stays readable over the image.
                    var itemTextBorder = new Border
                    {
                        Padding = new Thickness(5),
                        Background = opacity,
                        VerticalAlignment = VerticalAlignment.Bottom,
                        HorizontalAlignment = HorizontalAlignment.Stretch,
                        CornerRadius = new CornerRadius(5, 5, 5, 5),
                        Margin = new Thickness(5),
                    };
                    TextBlock itemTextBlock = new TextBlock
                    {
                        Text = items.ShortDescription,
                        Foreground = new SolidColorBrush(Colors.White),
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    itemTextBorder.Child = itemTextBlock;
                    buttoninnergrid.Children.Add(itemTextBorder);
                    Grid.SetRow(itemTextBorder, 2);
                    Grid.SetColumn(itemTextBorder, 0);
                    Grid.SetColumnSpan(itemTextBorder, 3);

                    var itemHeader = new StackPanel
                    {
                        Orientation = System.Windows.Controls.Orientation.Horizontal,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(4, 4, 4, 4)
                    };
                    var button_Image_Border = new Border
                    {
                        CornerRadius = new CornerRadius(5),
                        Background = opacity,
                    };
                    var itemHeaderImage = new Image { VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(5), MinWidth = 12, MaxHeight = 12 };

                    // Stock text is empty when the item has no stock. Its colour comes from
                    // checkColourStatuscolour only in StockEnabled mode; in any other mode the
                    // number is drawn transparent and so is invisible.
                    var stockTextBlock = new TextBlock
                    {
                        Text = items.HasStock ? items.Stock.ToString() : string.Empty,
                        Foreground = items.StockMode == PosItem.StockModeType.StockEnabled ? checkColourStatuscolour(items.Stock, items.MinimumStock) : new SolidColorBrush(Colors.Transparent),
                        VerticalAlignment = VerticalAlignment.Center,
                        FontSize = 12,
                        Margin = new Thickness(5, 0, 0, 0)
                    };

                    // The icon container is added only when an icon was chosen, while the stock
                    // text is always added, so it moves left when there is no icon.
                    if (headerImage != null)
                    {
                        itemHeaderImage.Source = headerImage;
                        button_Image_Border.Child = itemHeaderImage;
                        itemHeader.Children.Add(button_Image_Border);
                    }
                    itemHeader.Children.Add(stockTextBlock);
                    buttoninnergrid.Children.Add(itemHeader);
                    Grid.SetRow(itemHeader, 0);
                    Grid.SetColumn(itemHeader, 0);
                    Grid.SetColumnSpan(itemHeader, 3);


                    // The price badge shares row 0 with the header, spanning columns 0 and 1 and
                    // aligned right, while the header spans all three columns aligned left.
                    var priceborder = new Border
                    {
                        CornerRadius = new CornerRadius(5),
                        Background = opacity,
                        Margin = new Thickness(4, 4, 4, 4),
                        HorizontalAlignment = HorizontalAlignment.Right
                    };

                    var priceTag = new StackPanel
                    {
                        Orientation = System.Windows.Controls.Orientation.Horizontal,
                        HorizontalAlignment = HorizontalAlignment.Right,

                    };

                    // Currency is shown through changeCurrencySign and cost with two decimals,
                    // e.g. Currency "EUR" and TotalCost 3.5 give "€ 3.50".
                    var priceTagText = new TextBlock
                    {
                        Text = $"{changeCurrencySign(items.Currency)} {items.TotalCost:0.00}",
                        Foreground = new SolidColorBrush(Colors.White),
                        Margin = new Thickness(5),
                        FontSize = 12
                    };

                    priceborder.Child = priceTag;
                    priceTag.Children.Add(priceTagText);
                    buttoninnergrid.Children.Add(priceborder);
                    Grid.SetRow(priceborder, 0);
                    Grid.SetColumn(priceborder, 0);
                    Grid.SetColumnSpan(priceborder, 2);

                    // The Tag now holds the PosItem itself, replacing the description assigned in
                    // the initializer.
                    colorborderbutton.Tag = items;

                    // The lambda captures this iteration's items, so each tile processes its own
                    // sub-item. Any mouse button triggers it, and inactive sub-items ignore the
                    // press.
                    colorborderbutton.MouseDown += (s, e) =>
                    {
                        if (items.Active)
                        {
                            ProcessSelectedPosItem(items);
                        }
                    };

                    grid.Children.Add(colorborderbutton);
                    Grid.SetRow(colorborderbutton, currentRow);
                    Grid.SetColumn(colorborderbutton, currentColumn);

                    // With a single sub-item numberOfRows is 1, so the tile spans one row and all
                    // three columns, centring it across the popup width.
                    if (item.SubItems.SubItems.Count == 1)
                    {
                        Grid.SetRowSpan(colorborderbutton, numberOfRows);
                        Grid.SetColumnSpan(colorborderbutton, numberOfColumns);
                    }

                    // Tiles fill left to right and wrap after three, e.g. the fifth sub-item lands
                    // in row 1, column 1.
                    currentColumn++;

                    if (currentColumn >= numberOfColumns)
                    {
                        currentColumn = 0;
                        currentRow++;
                    }
                }

                subItemPopupScrollViewer.Content = grid;
                return subItemPopupScrollViewer;
            }
            catch (Exception ex)
            {
                // The error is reported and null returned, so ShowPopup shows nothing.
                HandleGeneralError(ex, "Item_PosItem_SubItems_SubItemsDesign");
                return null;
            }
        }

        /// <summary>
        /// Shows the given content in a new non-modal popup window. Nothing happens when
        /// scrollViewer is null.
        /// </summary>
        public void ShowPopup(ScrollViewer scrollViewer, Boolean showOkButton, bool IsBlurEffect = true)
        {
            Window popupWindow;
            try
            {
                if (scrollViewer == null)
                {
                    return;
                }
                // Scroll bars are hidden here, overriding the Visible setting from the builder;
                // with Hidden the content can still scroll.
                scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                UserControl userControl = new UserControl();
                // The UserControl is handed to the window before it has content; parentGrid is
                // assigned to it only after the full layout is built.
                popupWindow = CustomPopupWindow.Create(userControl, IsBlurEffect);

                // Find the other active window in the application
                var activeWindow = System.Windows.Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive && w.IsVisible && w != System.Windows.Application.Current.MainWindow && w != popupWindow);
                // If another window exists, set it as the owner of the PopupWindow
                if (activeWindow != null)
                {
                    // Making the other active window the owner keeps the popup above it and ties
                    // its minimising to that window.
                    popupWindow.Owner = activeWindow;
                }

                Grid parentGrid = new Grid
                {
                    Margin = new Thickness(0),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                };

                // Define columns in Grid.
                parentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                // The fixed 50-unit second column holds the round close button beside the content.
                parentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

                Border borderBackground = new Border
                {
                    BorderThickness = new Thickness(1),
                    Padding = new Thickness(0),
                    CornerRadius = new CornerRadius(10),
                    Effect = new System.Windows.Media.Effects.DropShadowEffect
                    {
                        BlurRadius = 18,
                        ShadowDepth = 0,
                        Opacity = 0.6,
                        Color = Colors.Black
                    }
                };

                // Resource references, unlike direct brushes, follow later changes to those
                // resource keys, e.g. a theme switch.
                borderBackground.SetResourceReference(Border.BackgroundProperty, "SelectedItemBackGround");
                borderBackground.SetResourceReference(Border.BorderBrushProperty, "SeparatorBackground");


                // The content and then the button row are stacked vertically inside the shadowed
                // border.
                StackPanel containerPanel = new StackPanel
                {
                    Margin = new Thickness(10),
                };
                containerPanel.Children.Add(scrollViewer);

                Grid buttonPanel = new Grid
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Margin = new Thickness(10, 20, 20, 0)
                };

                // Check if OK button should be displayed
                if (showOkButton)
                {
                    // Only created when showOkButton is true; without it the popup can only be
                    // dismissed through the close controls.
                    Button okButton = new Button
                    {
                        Width = 100,
                        Height = 35,
                        Margin = new Thickness(2),
                        Foreground = new SolidColorBrush(Colors.White),
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Style = (Style)Application.Current.Resources["KeypadButtonStyle"],
                    };

                    TextBlock okTextBlock = new TextBlock
                    {
                        Text = Translate("btnAdd"),
                        FontWeight = FontWeights.Medium,
                        FontSize = 12,
                        Padding = new Thickness(0),
                    };
                    okButton.Content = okTextBlock;
                    okButton.SetResourceReference(System.Windows.Controls.Control.BackgroundProperty, "EnterKeyBackGround");
                    // Adds infolistpositem only when it is set, then closes the popup and asks for
                    // focus on the member id box. If AddPosItem throws, the error is reported and
                    // the popup stays open.
                    okButton.Click += (s, args) =>
                    {
                        try
                        {
                            if (infolistpositem != null)
                                AddPosItem(infolistpositem);

                            popupWindow.Close();
                            IsMemberIdTextBoxFocused = true;
                        }
                        catch (Exception ex)
                        {
                            HandleGeneralError(ex, "ShowPopup");
                        }
                    };

                    buttonPanel.Children.Add(okButton);
                }
                containerPanel.Children.Add(buttonPanel);
                borderBackground.Child = containerPanel;
                Grid.SetColumn(borderBackground, 0);
                parentGrid.Children.Add(borderBackground);


                // Round backdrop in column 1 that carries the close button; clicking the border
                // itself also closes the window but, unlike the close button, does not set
                // IsMemberIdTextBoxFocused.
                Border CUstomCloseButton = new Border
                {
                    Width = 40,
                    Height = 40,
                    CornerRadius = new CornerRadius(20),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(0, 0, 0, 0),
                    Cursor = Cursors.Hand,
                };
                CUstomCloseButton.SetResourceReference(Border.BackgroundProperty, "SelectedItemBackGround");

                var closeButton = new Button
                {
                    Background = Brushes.Transparent,
                    BorderThickness = new Thickness(0),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Style = (Style)Application.Current.Resources["KeypadButtonStyle"],
                };

                closeButton.SetResourceReference(Control.ForegroundProperty, "Foreground");
                // Closing through this button also returns focus to the member id box, like the
                // add button.
                closeButton.Click += (s, e) =>
                {
                    popupWindow.Close();
                    IsMemberIdTextBoxFocused = true;
                };
                var closebuttonpanel = new StackPanel
                {
                    Orientation = System.Windows.Controls.Orientation.Horizontal,
                    Margin = new Thickness(0)
                };
                // The glyph is drawn by an inner borderless, transparent button so it keeps the
                // Foreground resource colour.
                var closeText = new Button
                {
                    Content = "⨉",
                    Width = 30,
                    Height = 30,
                    
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    BorderThickness = new Thickness(0),
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    FontWeight = FontWeights.Bold,
                    FontSize = 18,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    Background = Brushes.Transparent,
                    BorderBrush = Brushes.Transparent,
                };
                closeText.SetResourceReference(Control.ForegroundProperty, "Foreground");
                closebuttonpanel.Children.Add(closeText);
                closeButton.Content = closebuttonpanel;
                CUstomCloseButton.Child = closeButton;
                CUstomCloseButton.MouseLeftButtonDown += (object s, MouseButtonEventArgs args) =>
                {
                    popupWindow.Close();
                };
                Grid.SetColumn(CUstomCloseButton, 1);
                parentGrid.Children.Add(CUstomCloseButton);

                // Add popup content.
                userControl.Content = parentGrid;

                // The blur overlay is shown on every activation, not only the first, and hidden
                // once the window has closed.
                popupWindow.Activated += (s, e) => BlurOverlayCache.Show();
                popupWindow.Closed += (s, e) => BlurOverlayCache.Hide();

                // Show is non-modal: ShowPopup returns at once and the selection or close happens
                // later in the handlers above.
                popupWindow.Show();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "ShowPopup");
            }
        }

        /// <summary>
        /// Unpacks a packed 32-bit ARGB value, e.g. 0xFF336699 gives A 255, R 51, G 102, B 153.
        /// Masking with 255 keeps each channel correct even when the int is negative.
        /// </summary>
        private SolidColorBrush changecolour(int colorValue)
        {
            int A = (colorValue >> 24) & 255;
            int R = (colorValue >> 16) & 255;
            int G = (colorValue >> 8) & 255;
            int B = colorValue & 255;
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb((byte)A, (byte)R, (byte)G, (byte)B));
        }

        /// <summary>
        /// Red only when a positive minimum is set and stock is below it, e.g. stock 2 with minimum
        /// 5; a minimum of 0 or less always gives green.
        /// </summary>
        private SolidColorBrush checkColourStatuscolour(int stock, int minstock)
        {
            if (minstock > 0 && stock < minstock)
            {
                return new SolidColorBrush(Colors.Red);
            }
            else
            {
                return new SolidColorBrush(Colors.Green);
            }
        }


        /// <summary>
        /// Only "EUR" is mapped to a symbol; any other code, e.g. "USD", is returned unchanged.
        /// </summary>
        public string changeCurrencySign(string sign)
        {
            return sign == "EUR" ? "€" : sign;
        }

        /// <summary>
        /// Handles single-key shortcuts and always returns false, whichever key was pressed.
        /// </summary>
        public bool ProcessCmdKey(Key keyData)
        {
            switch (keyData)
            {
                case Key.L:
                    // L locks the application.
                    LockApplication();
                    break;
                case Key.E:
                    // E runs the close command with a null parameter.
                    CloseCommand.Execute(null);
                    break;
                case Key.D:
                    // D flips the debug mode between on and off; turning it on writes an empty
                    // debug entry, turning it off closes and clears the debug window if one
                    // exists.
                    ClubLogon.ClientSettings.DebugMode = ((ClubLogon.ClientSettings.DebugMode == DebugModeType.DebugOn) ? DebugModeType.DebugOff : DebugModeType.DebugOn);
                    if (ClubLogon.ClientSettings.DebugMode == DebugModeType.DebugOn)
                    {
                        ((App)System.Windows.Application.Current).AddDebugLog("", default(System.Drawing.Color), "ProcessCmdKey");
                    }
                    else if (((App)System.Windows.Application.Current).mDebugFormWindow != null)
                    {
                        ((App)System.Windows.Application.Current).mDebugFormWindow.Close();
                        ((App)System.Windows.Application.Current).mDebugFormWindow = null;
                    }
                    break;
                case Key.U:
                    // U announces the upgrade first, then runs it from the application base
                    // directory and writes its returned text to the debug log.
                    SetInformation("Club Upgrader started...", MessageType.Information, true);
                    AddDebugLog(ConnectedUser.UpgradeTorveNoClients(AppDomain.CurrentDomain.BaseDirectory, ConnectedUser.ClientEdition.Dallemex), default(System.Drawing.Color), "ProcessCmdKey");
                    break;
                default:
                    {
                        // The admin key is read from a parameter on every unmatched key.
                        // A missing value or one that is not a Key name matches no key.
                        if (Enum.TryParse(GetParameterValue("admin_mode_char"), true, out Key authKey) && keyData == authKey)
                        {
                            // Every window other than the main window and the debug window is
                            // closed before checking in.
                            foreach (Window logonWindow in System.Windows.Application.Current.Windows)
                            {
                                if (logonWindow != System.Windows.Application.Current.MainWindow)
                                {
                                    if (((App)System.Windows.Application.Current).mDebugFormWindow == null || (logonWindow != ((App)System.Windows.Application.Current).mDebugFormWindow))
                                        logonWindow.Close();
                                }
                            }
                            // After the admin check-in the view is flagged as locked.
                            CheckInEmployee("1", false, null);
                            IsLock = true;
                        }
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// Updates the status area for a new message; the bool parameter only decides whether the
        /// information sound is played.
        /// </summary>
        public void SetInformation(string aInfo, MessageType messageType = MessageType.Information, bool PlayWavResource = true)
        {
            try
            {
                AddDebugLog("SetInformation: " + aInfo, default(System.Drawing.Color), "SetInformation");
                // Reset "employee " text on new SetInformation.
                if (CurrentEmployee == null)
                {
                    // Without a current employee the login area shows "Locked", the lock image and
                    // a disabled login button; otherwise it shows the employee name and the user
                    // image.
                    LogginEmployee = "Locked";

                    var lockImage = new BitmapImage();
                    lockImage.BeginInit();
                    // Decoding at a width of 300 pixels keeps the bitmap small whatever the source
                    // image size.
                    lockImage.DecodePixelWidth = 300;
                    lockImage.UriSource = new Uri("pack://application:,,,/Resources/lock_white.png");
                    lockImage.EndInit();
                    LoginEmployeeImage = lockImage;
                    IsLoginButtonEnabled = false;
                    LockIconVisibility = Visibility.Visible;
                    EmployeeInitialVisibility = Visibility.Collapsed;
                }
                else
                {
                    LogginEmployee = CurrentEmployee.FullName;

                    var userImage = new BitmapImage();
                    userImage.BeginInit();
                    userImage.DecodePixelWidth = 300;
                    userImage.UriSource = new Uri("pack://application:,,,/Resources/user.png");
                    userImage.EndInit();
                    LoginEmployeeImage = userImage;
                    IsLoginButtonEnabled = true;
                    LockIconVisibility = Visibility.Collapsed;
                    EmployeeInitialVisibility = Visibility.Visible;
                }

                if (PlayWavResource)
                {
                    // The base qualifier is required because the bool parameter named
                    // PlayWavResource hides the method of the same name inside this body.
                    base.PlayWavResource("information.wav");
                }

                // Only Information, Error and Warning change the icon; any other message type
                // leaves the previous icon and visibilities as they were.
                if (messageType == MessageType.Information)
                {
                    InfoIcon = new BitmapImage(new Uri("pack://application:,,,/Resources/info.png"));
                    LastMessageErrorWarningIconVisibility = Visibility.Collapsed;
                    LastMessageInfoIconVisibility = Visibility.Visible;

                }
                else if (messageType == MessageType.Error)
                {
                    InfoIcon = new BitmapImage(new Uri("pack://application:,,,/Resources/Error.png"));
                    LastMessageErrorWarningIconVisibility = Visibility.Visible;
                    LastMessageInfoIconVisibility = Visibility.Collapsed;
                }
                else if (messageType == MessageType.Warning)
                {
                    InfoIcon = new BitmapImage(new Uri("pack://application:,,,/Resources/warning.png"));
                    LastMessageErrorWarningIconVisibility = Visibility.Visible;
                    LastMessageInfoIconVisibility = Visibility.Collapsed;
                }

                if (string.IsNullOrEmpty(aInfo)) // This could happen after a fetch item in cart failure for member.
                {
                    LastTextVisibility = Visibility.Collapsed;
                }
                else
                {
                    LastTextVisibility = Visibility.Visible;
                    LastText = aInfo;
                }


                // The back button text and today's sales are refreshed after every message, after
                // the login state above has been set.
                SetBackButtonText();
                SetSalesToday();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SetInformation");
            }
        }

        /// <summary>
        /// Shows the last used member name only when no member id is entered and the loaded member
        /// is the default bar member.
        /// </summary>
        private void SetBackButtonText()
        {
            try
            {
                if (string.IsNullOrEmpty(MemberId))
                {
                    // The default member id is read as an integer parameter, e.g. "100" matches
                    // mMember.MemberId 100; a missing or non-numeric value fails TryParse and the
                    // text is hidden.
                    if (mMember != null && int.TryParse(GetParameterValue("bar_default_member_id"), out int defaultMemberId) && mMember.MemberId == defaultMemberId)
                    {
                        MemberIdText = mLastMemberNameUsed;
                        MemberIdTextVisibility = Visibility.Visible;
                    }
                    else
                    {
                        MemberIdText = string.Empty;
                        MemberIdTextVisibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    // Any typed member id hides the last member name.
                    MemberIdText = string.Empty;
                    MemberIdTextVisibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SetBackButtonText");
            }
        }
    }
}
