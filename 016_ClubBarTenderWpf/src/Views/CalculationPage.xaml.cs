/*
 * Code-behind for a point-of-sale calculation view that gates payment, split-bill and article
 * actions and builds small message popups in code. Paying first tests the SQL connection and adds
 * up the cart. If used coupons cover the total, it switches to the coupon pay method. It then asks
 * for a pay method if none is chosen, and passes CheckSelectedMemeberAndCart before calling the
 * view model. Split bill goes through the same member and cart check before opening a modal
 * window. Clicking an article opens ContextPopup, which is registered with PopupManagerService and
 * closed by a window-level PreviewMouseDown handler that detaches itself.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.ViewsModel;
using Drabezo.TorveNo.BusinessLayer;
using  System.Runtime;
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Colors = System.Windows.Media.Colors;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// Interaction logic for CalculationPage.xaml
    /// </summary>
    public partial class CalculationPage : BaseUserControl
    {
        public Popup dialog;
        /// <summary>
        /// TextBox_Loaded and TextBox_TextChanged both run for the same text box, so this set makes
        /// sure each clear button gets its handlers only once. HashSet.Add returns false for a
        /// button already stored, and that skips the wiring.
        /// </summary>
        private readonly HashSet<Button> _wiredClearButtons = new HashSet<Button>();
        public bool isContentDialogAlreadyOpen = false;
        /// <summary>
        /// Created in code rather than taken from the XAML; CalculateTotalTextBoxValues walks its
        /// Items, so with no items added the split total is 0.
        /// </summary>
        public ListView listView = new ListView();
        public CalculationPage()
        {
            InitializeComponent();
        }

        #region Methods

        /// <summary>
        /// Attached to the host window by ArticleList_MouseLeftButtonUp while ContextPopup is
        /// shown. Being a tunnelling Preview event, it sees every press in the window before the
        /// target element does, so a press anywhere closes the popup.
        /// </summary>
        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (ContextPopup.IsOpen)
                {
                    ContextPopup.IsOpen = false;
                    PopupManagerService.Instance.UnregisterPopup(ContextPopup);
                    var window = Window.GetWindow(ContextPopup);
                    // The handler removes itself, so at most one subscription stays on the window
                    // and the next opening of the popup adds a single fresh one.
                    window.PreviewMouseDown -= Window_PreviewMouseDown;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,
                                             "Window_PreviewMouseDown");
            }
        }

        /// <summary>
        /// Marks the press as handled so the bubbling MouseDown stops here and elements further up
        /// the tree don't react to presses inside the popup.
        /// </summary>
        private void Popup_MouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
        }

        private async void Pay_MouseDown(object sender, MouseButtonEventArgs e)
        {
			try
			{
				// A failed connection test ends the payment with no message from this method.
				if (!TestConnection.TestSqlConnection())
				{
					return;
				}
				//parsing the actual data context instad of writing bindings to specific vars!
				CalculationViewModel vm = this.DataContext as CalculationViewModel;
				if (vm != null)
				{
					// An empty cart skips the coupon check, and the pay method stays whatever was
					// selected before.
					if (vm.AddedArticlesItem.Count > 0)
					{
						decimal originalSum = 0;
						decimal couponSum = 0;
						List<Coupon> couponList = new List<Coupon>();
						Coupon coupon;
						// Used coupons add their remaining balance and every other line adds its
						// UpdatedItemPrice. Example: lines of 30 and 20 plus a used coupon with
						// remainder 60 give originalSum 50 and couponSum 60. Since 50 - 60 = -10
						// <= 0, the coupon pay method is forced. With a remainder of 40 the
						// difference is 10, and the selected method is left as it was.
						foreach (AddedPosItemCustomControl addedPosItemCustomControl in vm.AddedArticlesItem)
						{
							if (addedPosItemCustomControl.IsCoupon && addedPosItemCustomControl.IsUseCoupon)
							{
								// A Coupon is built from the connected user and the coupon id, and
								// its Remainder is the amount added to couponSum.
								coupon = new Coupon(ConnectedUser, addedPosItemCustomControl.CouponInfo.Id);
								couponList.Add(coupon);
								couponSum += coupon.Remainder;
							}
							else
							{
								originalSum += addedPosItemCustomControl.UpdatedItemPrice;
							}
						}
						// An exact cover (difference 0) also selects the coupon pay method.
						if (originalSum - couponSum <= 0)
						{
							vm.SelectedSinglePayMethod = new PayMentMethods
							{
								paymentMethod = GetPayMethodCoupon(),
								CurrencySign = ConnectedUser.Currency
							};
						}
					}
					// With no pay method, a one-item context menu is shown above the clicked
					// element, and the method returns without paying.
					if (vm.SelectedSinglePayMethod == null)
					{
						TextBlock msgTxt = new TextBlock
						{
							Text = Translate("msgselectpaymethod"),
							Margin = new Thickness(10),
							TextWrapping = TextWrapping.Wrap,
							HorizontalAlignment = HorizontalAlignment.Center
						};

						Button okButton = new Button
						{
							Content = Translate("btnOK"),
							Margin = new Thickness(10),
							HorizontalAlignment = HorizontalAlignment.Center
						};

						StackPanel panel = new StackPanel
						{
							Orientation = Orientation.Vertical,
							HorizontalAlignment = HorizontalAlignment.Center
						};
						panel.Children.Add(msgTxt);
						panel.Children.Add(okButton);

						MenuItem menuItem = new MenuItem
						{
							StaysOpenOnClick = true,
							Style = (Style)Application.Current.FindResource("MenuItemStyle"),
							Header = panel
						};

						ContextMenu contextMenu = new ContextMenu
						{
							Placement = System.Windows.Controls.Primitives.PlacementMode.Top,
							PlacementTarget = sender as UIElement,
							Style = (Style)Application.Current.Resources["RoundedContextMenu"],
							StaysOpen = true
						};
						contextMenu.Items.Add(menuItem);
						okButton.Click += (s, args) => { contextMenu.IsOpen = false; };
						// Awaiting the 10 ms delay hands control back to the dispatcher, so the
						// menu opens after the current mouse-down has finished.
						await Task.Delay(10);
						contextMenu.IsOpen = true;
						return;
					}
					// The member and cart check runs last. It shows its own message and returns
					// false when payment must not go ahead.
					if (CheckSelectedMemeberAndCart(sender))
					{
						await vm.PayWithSinglePayMethodAsync();
					}
				}
			}
			catch (Exception ex)
			{
				HandleGeneralError(ex, "Pay_MouseDown"); 
				
			}
        }
		
        /// <summary>
        /// Returns false, and shows a message below sender, when no member is selected or the cart
        /// is empty, in that order. Returns true when the DataContext is not a
        /// CalculationViewModel. If sender is not a UIElement, the message is not shown but the
        /// result is still false.
        /// </summary>
        public bool CheckSelectedMemeberAndCart(object sender)
        {
            try
            {
                var viewModel = this.DataContext as CalculationViewModel;
                if (viewModel != null)
                {
                    if (CurrentMainViewModel.mMember == null)
                    {
                        var memberTextBlock = new TextBlock
                        {
                            Text = Translate("msgPleaseSelectMember"),
                            Margin = new Thickness(10)
                        };
                        // A resource reference, rather than a fixed brush, keeps the text colour
                        // in step with the current "Foreground" resource.
                        memberTextBlock.SetResourceReference(TextBlock.ForegroundProperty, "Foreground");

                        var contextMenu = new ContextMenu
                        {
                            Style = (Style)Application.Current.Resources["RoundedContextMenu"],
                            StaysOpen = true,
                            Focusable = false
                        };

                        var memberOkButton = new Button
                        {
                            Content = Translate("btnOK")
                        };

                        memberOkButton.Click += (s, args) => contextMenu.IsOpen = false;

                        var menuItemPanel = new StackPanel();
                        menuItemPanel.Children.Add(memberTextBlock);
                        menuItemPanel.Children.Add(memberOkButton);

                        var menuItem = new MenuItem
                        {
                            Style = (Style)Application.Current.FindResource("KeypadButtonStyle"),
                            Header = menuItemPanel,
                            Focusable = false
                        };

                        contextMenu.Items.Add(menuItem);

                        UIElement element = sender as UIElement;
                        if (element != null)
                        {
                            contextMenu.PlacementTarget = element;
                            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                            contextMenu.IsOpen = true;
                        }
                        // Each false return clears the main view model's Loading flag before
                        // reporting the failure.
                        CurrentMainViewModel.Loading = false;
                        return false;
                    }

                    if (viewModel.AddedArticlesItem.Count == 0)
                    {
                        var cartTextBlock = new TextBlock
                        {
                            Text = Translate("msgEmptyCart"),
                            Margin = new Thickness(10)
                        };
                        cartTextBlock.SetResourceReference(TextBlock.ForegroundProperty, "Foreground");

                        var contextMenu = new ContextMenu
                        {
                            Style = (Style)Application.Current.Resources["RoundedContextMenu"],
                            StaysOpen = true,
                            Focusable = false
                        };

                        var cartOkButton = new Button
                        {
                            Content = Translate("btnOK")
                        };

                        cartOkButton.Click += (s, args) => contextMenu.IsOpen = false;

                        var menuItemPanel = new StackPanel();
                        menuItemPanel.Children.Add(cartTextBlock);
                        menuItemPanel.Children.Add(cartOkButton);

                        var menuItem = new MenuItem
                        {
                            Style = (Style)Application.Current.FindResource("MenuItemStyle"),
                            Header = menuItemPanel,
                            Focusable = false
                        };

                        contextMenu.Items.Add(menuItem);

                        UIElement element = sender as UIElement;
                        if (element != null)
                        {
                            contextMenu.PlacementTarget = element;
                            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                            contextMenu.IsOpen = true;
                        }
                        CurrentMainViewModel.Loading = false;
                        return false;
                    }

                    return true;
                }
                // Without a CalculationViewModel there is nothing to check, so callers go ahead.
                return true;
            }
            catch (Exception)
            {
                // Exceptions are not passed to HandleGeneralError here. They only clear Loading
                // and count as a failed check.
                CurrentMainViewModel.Loading = false;
                return false;
            }
        }

        /// <summary>
        /// Runs synchronously despite its name. It builds a centred, fading popup that opens at
        /// once, with a bold title block, a text box limited to 200 characters, and OK and Close
        /// buttons.
        /// </summary>
        public void AskNoteAsync()
        {
            try
            {
                var scrollViewer = new ScrollViewer
                {
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                    VerticalAlignment = VerticalAlignment.Top,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Visible
                };

                var textBox = new TextBox
                {
                    Background = new SolidColorBrush(Colors.White),
                    MaxLength = 200,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };

                scrollViewer.Content = textBox;

                var txtCommentTitle = new TextBlock
                {
                    FontWeight = FontWeights.Bold,
                    FontSize = 16,
                    Margin = new Thickness(10)
                };

                var okButton = new Button
                {
                    Content = Translate("btnOK"),
                    HorizontalAlignment = HorizontalAlignment.Center
                };

                var closeButton = new Button
                {
                    Content = Translate("BTNCLOSE"),
                    HorizontalAlignment = HorizontalAlignment.Center
                };

                StackPanel panel = new StackPanel();
                panel.Children.Add(txtCommentTitle);
                panel.Children.Add(scrollViewer);
                panel.Children.Add(okButton);
                panel.Children.Add(closeButton);

                var messagePopup = new System.Windows.Controls.Primitives.Popup
                {
                    IsOpen = true,
                    Placement = System.Windows.Controls.Primitives.PlacementMode.Center,
                    AllowsTransparency = true,
                    PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Fade // Set popup animation
                };

                Border border = new Border();
                border.BorderBrush = Brushes.Black;
                border.BorderThickness = new Thickness(1);
                border.Background = Brushes.White;
                border.Padding = new Thickness(10);
                border.Child = panel;
                messagePopup.Child = border;

                // Both buttons only close the popup.
                okButton.Click += (sender, args) =>
                {
                    messagePopup.IsOpen = false;
                };

                closeButton.Click += (sender, args) =>
                {
                    messagePopup.IsOpen = false;
                };

                CurrentMainViewModel.IsMemberIdTextBoxFocused = true;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,
                                             "AskNoteAsync");
            }
        }

        /// <summary>
        /// Hands straight to the view model's received-amount prompt. Unlike payment, there is no
        /// connection test or member and cart check first.
        /// </summary>
        private async void Recieved_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.DataContext != null)
                {
                    CalculationViewModel vm = this.DataContext as CalculationViewModel;
                    if (vm != null) await vm.AskRecivedAmountAsync(null, false);
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,
                                             "Recieved_MouseDown");
            }
        }

        private void SplitBill_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }
                if (CurrentMainViewModel == null)
                    return;
                // The split-bill window opens only when the main view model, its calculation view
                // model and the member and cart check all allow it.
                if (CurrentMainViewModel.CalculationPageViewModel != null)
                {
                    if (CheckSelectedMemeberAndCart(sender))
                    {
                        SplitePaymentUserControl splitePaymentUserControl = new SplitePaymentUserControl();
                        var window = CustomPopupWindow.Create(splitePaymentUserControl, true);
                        // The hosting window is stored in Tag, giving the split control a
                        // reference to it. ShowDialog blocks until that window closes.
                        splitePaymentUserControl.Tag = window;
                        window.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,
                                             "SplitBill_MouseDown");
            }
        }

        /// <summary>
        /// Attaches the Click and TextChanged handlers to the template's clear button, once per
        /// button.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    // Focus moves to the text box on every text change.
                    Keyboard.Focus(textBox);
                    // FindName returns null when the template has no ClearButton, and such boxes
                    // are skipped.
                    var clearButton = (Button)textBox.Template.FindName("ClearButton", textBox);
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        clearButton.Click += (s, args) => textBox.Clear();
                        // Visibility is updated only on later text changes. Clicking clear empties
                        // the text, which raises TextChanged and collapses the button.
                        textBox.TextChanged += (s, args) =>
                        {
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,
                                             "TextBox_TextChanged");
            }
        }

        /// <summary>
        /// Identical to TextBox_TextChanged; whichever of the two runs first for a box wires its
        /// clear button, through the shared set.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    Keyboard.Focus(textBox);
                    var clearButton = (Button)textBox.Template.FindName("ClearButton", textBox);
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        clearButton.Click += (s, args) => textBox.Clear();
                        textBox.TextChanged += (s, args) =>
                        {
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,
                                             "TextBox_Loaded");
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    // Builds the text as it would look with the typed characters inserted at the
                    // caret, then blocks the input unless that text parses as a double or holds
                    // exactly one '.' that is not the last character. Example: typing "a" after
                    // "12" gives "12a", which does not parse and has no '.', so it is blocked.
                    string text = textBox.Text.Insert(textBox.SelectionStart, e.Text);
                    if (!double.TryParse(text, out _) && !(text.Count(c => c == '.') == 1 && !text.EndsWith(".")))
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,
                                             "TextBox_PreviewTextInput");
            }
        }

        private void SplitPaymetPaymentsTextChange(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    // A failed parse leaves 0. TotalAmountText is split on spaces, and its second
                    // token is read as the amount.
                    decimal.TryParse(textBox.Text, out decimal currentValue);
                    currentValue = Math.Round(currentValue, 2);
                    // CalculateTotalTextBoxValues rewrites every non-empty split box to two
                    // decimals. Where that changes the text, it raises TextChanged on that box
                    // again.
                    decimal totalTextBoxValues = CalculateTotalTextBoxValues();
                    decimal totalAmount = 0.00M;
                    decimal.TryParse(CurrentMainViewModel?.CalculationPageViewModel.TotalAmountText.Split(' ')[1], out totalAmount);
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,
                                             "SplitPaymetPaymentsTextChange");
            }
        }

        private void splitBillTextboxes_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The total is taken from the second space-separated token of TotalAmountText, and
                // a failed parse gives 0.
                decimal.TryParse(CurrentMainViewModel?.CalculationPageViewModel.TotalAmountText.Split(' ')[1], out var totalAmount);
                decimal totalTextBoxValues = CalculateTotalTextBoxValues();
                if (sender is TextBox textBox)
                {
                    if (textBox.Tag != null)
                    {
                        // A KeyBoardUserControl stored in Tag is pointed at this box as a numeric
                        // amount field.
                        if (textBox.Tag is KeyBoardUserControl keyBoardUserControl)
                        {
                            keyBoardUserControl.SetFocusedTextBox(textBox, KeyboardType.Numeric, InputValidationType.Amount);
                        }
                    }
                    // An empty box is prefilled with the part of the total not yet assigned.
                    // Example: a total of 100.00 with other boxes at 30.00 and 25.50 fills in
                    // "44.50". When the sums already match, the box stays empty.
                    if (string.IsNullOrWhiteSpace(textBox.Text) && totalAmount != totalTextBoxValues)
                        textBox.Text = (totalAmount - totalTextBoxValues).ToString("0.00");
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,
                                             "splitBillTextboxes_GotFocus");
            }
        }

        /// <summary>
        /// Sums the TextBox children placed directly in each ListViewItem's Grid content. Items
        /// that are not ListViewItems, content that is not a Grid, and empty boxes are skipped.
        /// </summary>
        private decimal CalculateTotalTextBoxValues()
        {
            decimal totalTextBoxValues = 0;
            foreach (var item in listView.Items)
            {
                if (item is ListViewItem listViewItem)
                {
                    if (listViewItem.Content is Grid grid)
                    {
                        foreach (var child in grid.Children)
                        {
                            if (child is TextBox textBox && !string.IsNullOrEmpty(textBox.Text))
                            {
                                // Unparseable text counts as 0. Each counted box is rewritten in
                                // two-decimal form, so "12.5" becomes "12.50" and "abc" becomes
                                // "0.00".
                                decimal.TryParse(textBox.Text, out var textBoxValue);
                                textBox.Text = textBoxValue.ToString("0.00");
                                totalTextBoxValues += textBoxValue;
                            }
                        }
                    }
                }
            }

            return totalTextBoxValues;
        }

        /// <summary>
        /// On Enter, picks the first entry of the member list, if any, as both the list box
        /// selection and the selected member. The member is chosen first: selecting the entry in
        /// the list makes the control clear its text, which empties MemberList.
        /// </summary>
        private void AutoCompleteTextBoxUserControl_EnterKeyPressedChanged(object sender, EventArgs e)
        {
            try
            {
                if (CurrentMainViewModel == null)
                    return;
                if (CurrentMainViewModel.CalculationPageViewModel == null)
                    return;
                // A null or empty member list leaves the current selection untouched.
                if (sender is AutoCompleteTextBoxUserControl autoCompleteTextBoxUserControl && CurrentMainViewModel.CalculationPageViewModel.MemberList != null && CurrentMainViewModel.CalculationPageViewModel.MemberList.Count > 0)
                {
                    CurrentMainViewModel.CalculationPageViewModel.SelectedMember = CurrentMainViewModel.CalculationPageViewModel.MemberList[0];
                    autoCompleteTextBoxUserControl.ListBoxSelectedItem = CurrentMainViewModel.CalculationPageViewModel.MemberList[0];
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,
                                             "AutoCompleteTextBoxUserControl_EnterKeyPressedChanged");
            }
        }

        /// <summary>
        /// Forwards to the selected line's own discount handler with null arguments. Nothing
        /// happens if the selection is not an AddedPosItemCustomControl.
        /// </summary>
        private void StackDiscount_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (ArticleList.SelectedItem != null)
                {
                    (ArticleList.SelectedItem as AddedPosItemCustomControl)?.Discount_MouseDown(null, null);
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,
                                             "StackDiscount_MouseLeftButtonDown");
            }
        }

        private void stackEditArticle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (ArticleList.SelectedItem != null)
                {
                    // The form gets the selected line, or null if the selection is not an
                    // AddedPosItemCustomControl.
                    EditQuantityForm editQuantityForm = new EditQuantityForm(ArticleList.SelectedItem as AddedPosItemCustomControl);
                    var window = CustomPopupWindow.Create(editQuantityForm, true);
                    editQuantityForm.Tag = window;
                    // Show, rather than ShowDialog, opens the edit window without blocking the
                    // page.
                    window.Show();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,
                                             "stackEditArticle_MouseLeftButtonDown");
            }
        }

        /// <summary>
        /// The selected line removes itself through DeletePosItem, given the main view model.
        /// </summary>
        private void stackDeleteArticle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (ArticleList.SelectedItem != null)
                {
                    (ArticleList.SelectedItem as AddedPosItemCustomControl)?.DeletePosItem(ArticleList.SelectedItem as AddedPosItemCustomControl, CurrentMainViewModel);
                    // Once the cart is empty, the button that removes a selected article is
                    // hidden.
                    if (CurrentMainViewModel != null && CurrentMainViewModel.CalculationPageViewModel != null && CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem != null &&
                        CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem.Count == 0)
                        CurrentMainViewModel.RemoveSelectedArticleButtonVisibility = Visibility.Collapsed; ;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,
                                             "stackDeleteArticle_MouseLeftButtonDown");
            }
        }

        private void ArticleList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Any popup from an earlier selection is closed before the buttons are set up for
                // the new one.
                ContextPopup.IsOpen = false;
                if (sender is ListView listView && listView.SelectedItem != null)
                {
                    AddedPosItemCustomControl selectedArticle = ArticleList.SelectedItem as AddedPosItemCustomControl;
                    // The discount and edit buttons, each with its separator, are shown only when
                    // the selected line allows that action.
                    if (selectedArticle.IsDiscountButtonEnabled)
                    {
                        btnDiscount.Visibility = Visibility.Visible;
                        disCountSeprator.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        btnDiscount.Visibility = Visibility.Collapsed;
                        disCountSeprator.Visibility = Visibility.Collapsed;
                    }

                    if (selectedArticle.IsQuantityEditable)
                    {
                        btnEditArticle.Visibility = Visibility.Visible;
                        EditArticleSeprator.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        btnEditArticle.Visibility = Visibility.Collapsed;
                        EditArticleSeprator.Visibility = Visibility.Collapsed;
                    }

                    // The container can be null when the row has no generated ListViewItem, and
                    // then no popup is shown.
                    if (listView.ItemContainerGenerator.ContainerFromItem(listView.SelectedItem) is ListViewItem selectedItem)
                    {
                        Point position = selectedItem.PointToScreen(new Point(0, selectedItem.ActualHeight));
                        var window = Window.GetWindow(listView);
                        Point clickPosition = window.PointFromScreen(position);
                        // Relative placement puts the popup 200 px to the right of the row's
                        // top-left corner and 5 px below its bottom edge.
                        ContextPopup.PlacementTarget = selectedItem;
                        ContextPopup.Placement = PlacementMode.Relative;
                        ContextPopup.HorizontalOffset = 200;
                        ContextPopup.VerticalOffset = selectedItem.ActualHeight + 5;
                        ContextPopup.StaysOpen = true;
                        ContextPopup.AllowsTransparency = true;
                        // Registered with the popup manager while open; Window_PreviewMouseDown
                        // unregisters it on the next press.
                        PopupManagerService.Instance.RegisterPopup(ContextPopup);
                        ContextPopup.IsOpen = true;
                        // Each opening adds one window subscription, and Window_PreviewMouseDown
                        // removes it when it closes the popup.
                        window.PreviewMouseDown += Window_PreviewMouseDown;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex,
                                             "ArticleList_MouseLeftButtonUp");
            }
        }
        #endregion
    }
}
