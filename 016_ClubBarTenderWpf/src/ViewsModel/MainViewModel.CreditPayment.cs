/*
 * Settles the current cart against the selected member's stored credit.
 * CheckSelectedMemeberAndCart is a guard: when no member is selected or the cart is empty, it
 * shows a small popup beside the control that raised it and returns false. PayItemsWithCredit
 * reloads the member and sums the cart, then stops dispatcherTimer. It checks the resulting
 * balance against the bartender_min_negative_credit parameter and creates one bill. It then walks
 * the cart lines to debit credit and record sales, with gift cards and credit top-ups handled
 * apart. Finally it sends the bill, adds member points, empties the cart, restarts the timer and
 * resets the member.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Views;
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Colors = System.Windows.Media.Colors;

namespace Club_BarTender_Wpf.ViewsModel;

public partial class MainViewModel : BaseViewModel
{
    /// <summary>
    /// Returns true when there is nothing to check: if CurrentMainViewModel or its
    /// CalculationPageViewModel is null, no check runs. A missing member is tested before an empty
    /// cart, so at most one message appears. Any exception during the check gives false.
    /// </summary>
    public bool CheckSelectedMemeberAndCart(object sender)
    {
        try
        {
            if (CurrentMainViewModel != null && CurrentMainViewModel.CalculationPageViewModel != null)
            {
                if (CurrentMainViewModel.mMember == null)
                {
                    ShowContextMessage(Translate("msgPleaseSelectMember"));

                    return false;
                }

                if (CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem.Count == 0)
                {
                    ShowContextMessage(Translate("msgEmptyCart"));

                    return false;
                }
            }

            return true;
        }
        catch (Exception)
        {
            return false;
        }

        // Builds a context menu with one item holding the message text and an OK button that
        // closes the menu. The menu is opened only when sender is a UIElement to anchor it to;
        // otherwise it is built but never shown.
        void ShowContextMessage(string text)
        {
            var textBlock = new TextBlock { Text = text, Margin = new Thickness(10) };
            var contextMenu = new ContextMenu { Style = (Style)Application.Current.Resources["RoundedContextMenu"] };
            var okButton = new Button { Content = Translate("btnOK") };
            okButton.Click += (o, args) => contextMenu.IsOpen = false;

            var panel = new StackPanel();
            panel.Children.Add(textBlock);
            panel.Children.Add(okButton);

            // FindResource throws when the key is missing; because this helper runs inside the
            // outer try, such a throw makes the check return false.
            var menuItem = new MenuItem { Style = (Style)Application.Current.FindResource("KeypadButtonStyle"), Header = panel };
            contextMenu.Items.Add(menuItem);

            if (sender is UIElement element)
            {
                contextMenu.PlacementTarget = element;
                contextMenu.IsOpen = true;
            }
        }
    }

    public void PayItemsWithCredit()
    {
        try
        {
            // Nothing happens unless TestConnection.TestSqlConnection reports a usable connection
            // and CurrentMainViewModel is set.
            if (TestConnection.TestSqlConnection())
            {
                if (CurrentMainViewModel != null)
                {
                    Loading = true;

                    mPayMethodDescription = Translate("LBLCREDIT");

                    // The member is read again by id so that Credit holds the stored balance
                    // before the limit check. MemberId goes through ToString and long.TryParse and
                    // back to int for the Member constructor.
                    if (CurrentMainViewModel.mMember != null)
                    {
                        if (long.TryParse(CurrentMainViewModel.mMember.MemberId.ToString(), out long id))
                        {
                            CurrentMainViewModel.mMember = new Member(ConnectedUser, (int)id);
                        }
                    }

                    // total sums UpdatedItemPrice over every cart line, including gift cards,
                    // top-ups and redeemed coupons. memberPointsPrice later collects only sold
                    // lines with a positive item id.
                    decimal total = 0;

                    var coupons = new List<Coupon>();

                    decimal memberPointsPrice = 0;

                    foreach (var o in CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem)
                    {
                        total += o.UpdatedItemPrice;

                        if (o.IsCoupon && o.IsUseCoupon)
                        {
                            var coupon = new Coupon(ConnectedUser, o.CouponInfo.Id);

                            coupons.Add(coupon);
                        }
                    }

                    // The timer is started again near the end of the normal path; the early
                    // returns below do not restart it.
                    dispatcherTimer.Stop();

                    // total turns negative so it can be added to Credit as a debit, for example a
                    // 12.50 cart gives -12.50.
                    total = -1 * total;

                    var negative = GetParameterValue("bartender_min_negative_credit");

                    // min is the allowed overdraft as a positive number. An empty or non-integer
                    // parameter means 0, so credit may not go below zero.
                    var min = 0;

                    if (!string.IsNullOrEmpty(negative)
                        && int.TryParse(negative, out int min_negative))
                    {
                        min = min_negative;
                    }
                    else
                    {
                        min = 0;
                    }

                    // Example: Credit 10, cart 25, min 20 gives 10 + (-25) = -15. That is not
                    // below -20, so payment goes on; with min 10 it is refused.
                    if (CurrentMainViewModel.mMember.Credit + total < (min * -1))
                    {

                        // The refusal shows min in a blocking dialog. No bill or credit change has
                        // been written at this point.
                        var messageFormUserControl = new MessageFormUserControl(string.Format(Translate("msgMinCreditReached"), min.ToString()), false, null, false);
                        var cpw = CustomPopupWindow.Create(messageFormUserControl);
                        messageFormUserControl.Tag = cpw;
                        cpw.ShowDialog();

                        Loading = false;

                        return;
                    }

                    var items = string.Empty;

                    foreach (var qtyItem in CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem)
                    {
                        items += qtyItem.QuantityText + " " + qtyItem.ItemName + ", ";
                    }

                    items = items.Substring(0, items.Length - 2);

                    if (items.Length > 250)
                    {
                        items = items.Substring(0, 250);
                    }

                    CheckPrintTicket();

                    // One timestamp is taken for the whole payment and passed to every
                    // SellItemAsync call, so all sold lines share the same bill date.
                    System.DateTime billCreatedDate = DateTime.Now;

                    // The bill is created for the positive cart total by negating total again,
                    // tied to the member, POS point and club.
                    var bill = ConnectedUser.BillFactory.AddNewBill(-1 * total, CurrentMainViewModel.mMember.MemberId, CurrentMainViewModel.SelectedPosPoint.Id, Club.Id, CurrentEmployee.FullName);

                    // A single line for the whole bill amount is inserted with the employee name
                    // and today's date.
                    bill.InsertItem(bill.Amount, CurrentEmployee.FullName, 0, DateTime.Today, null, "", Club.Id);

                    // Each line takes one of three branches: gift card, credit top-up, or regular
                    // article. Regular lines flagged IsUseCoupon are skipped.
                    foreach (var m in CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem)
                    {
                        if (m.IsItemGiftCard)
                        {
                            // Both '.' and ',' are replaced by the DecimalSeparator() result
                            // before parsing. If IsNum rejects the text the method returns, after
                            // the bill and any earlier lines were already written.
                            string price = m.ItemPrice.ToString().Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());
                            if (!IsNum(price, out _))
                            {
                                Loading = false;
                                return;
                            }

                            decimal amount = Convert.ToDecimal(price);

                            int itemId = m.ItemId;
                            int quantity = Convert.ToInt32(m.QuantityText);
                            decimal vat = Convert.ToDecimal(m.Vat);
                            // Lines with IsAddCoupon use revenue id 1 and sequence 0 instead of
                            // the article's own values.
                            int revenueInternalId = m.IsAddCoupon == false ? m.RevenueId : 1;
                            int sequenceNo = m.IsAddCoupon == false ? m.SequenceNo : 0;

                            string itemName = m.ItemName;
                            string extraInfoTag = string.Empty;
                            decimal itemPrice = m.UpdatedItemPrice;
                            // Stock is tracked only for non-coupon lines whose ItemInfo exists and
                            // reports HasStock.
                            bool hasStock = m.IsAddCoupon == false && (m.ItemInfo != null ? m.ItemInfo.HasStock : false);

                            // Only the text before the first newline is kept as the item name,
                            // trimmed.
                            if (itemName.Contains("\n"))
                            {
                                int pos = itemName.IndexOf("\n");

                                itemName = itemName.Substring(0, pos).Trim();
                            }

                            if (!string.IsNullOrWhiteSpace(m.ExtraInfoTag))
                            {
                                extraInfoTag = m.ExtraInfoTag.Trim();
                            }

                            // A new coupon worth amount is created and kept in mCoupon; its Id and
                            // Key are read below.
                            mCoupon = ConnectedUser.CouponFactory.Add(amount, CurrentEmployee.FullName);

                            // When webshop_coupon_item_id parses as an integer, the gift card is
                            // sold like an article against credit. Otherwise a POS payment is
                            // recorded for the coupon id with amount.
                            if (int.TryParse(GetParameterValue("webshop_coupon_item_id"), out int webShopCouponPostindId))
                            {
                                // The card is debited for its own price only.
                                var paymentId = CurrentMainViewModel.mMember.AddCredit(-1 * itemPrice, null, itemName, CurrentEmployee.FullName, CurrentMainViewModel.SelectedPosPoint.Id, Club.Id);

                                CurrentMainViewModel.CalculationPageViewModel.SellItemAsync(
                                        itemPrice,
                                        billCreatedDate,
                                        paymentId,
                                        null,
                                        itemId,
                                        itemName,
                                        quantity,
                                        revenueInternalId,
                                        vat,
                                        sequenceNo,
                                        true,
                                        extraInfoTag,
                                        hasStock,
                                        "",
                                        null,
                                        null,
                                        0,
                                        bill.Id
                        );

                                // Only lines with a positive item id count toward member points.
                                if (itemId > 0)
                                {
                                    memberPointsPrice += itemPrice;
                                }
                            }
                            else
                            {
                                // Unlike the branch above, no member credit is changed here.
                                ConnectedUser.PaymentFactory.PayPosItem(0, string.Format("{0} {1}", Translate("lblcoupon"), mCoupon.Id), 1, amount, 1, decimal.Zero, Club.Id, 0, CurrentEmployee.FullName, CurrentMainViewModel.SelectedPosPoint.Id, null, null, null, mCoupon.Id);
                            }

                            // For lines opened from the coupon form, the new coupon key is shown
                            // in the information bar and then in a blocking popup. After that, the
                            // form's own ticket check runs.
                            if (m.CouponFormUserControlViewModel != null)
                            {
                                var couponMessage = Translate("lblcoupon") + ":" + " " + mCoupon.Key;
                                CurrentMainViewModel.RefreshToday();

                                CurrentMainViewModel.SetInformation(couponMessage, MessageType.Information);

                                var messageFormUserControl = new MessageFormUserControl(couponMessage, true, null, true);
                                messageFormUserControl.Background = new SolidColorBrush(Colors.Transparent);
                                
                                var cpw = CustomPopupWindow.Create(messageFormUserControl);
                                messageFormUserControl.Tag = cpw;
                                cpw.ShowDialog();

                                m.CouponFormUserControlViewModel.CheckPrintTicket();
                            }
                        }
                        else if (m.IsItemAddCredit)
                        {
                            string price = m.ItemPrice.ToString().Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());

                            // Convert.ToDecimal reads the text with the current culture, which is
                            // why the separators were normalised first. Text it cannot read throws
                            // and goes to HandleGeneralError.
                            decimal parsedPriceDecimal = Convert.ToDecimal(price);
                            
                            // Paid from credit: this line's price is debited as its payment and
                            // then added as the top-up.
                            CurrentMainViewModel.mMember.AddCredit(-1 * parsedPriceDecimal, null, m.ItemName, CurrentEmployee.FullName, CurrentMainViewModel.SelectedPosPoint.Id, Club.Id);
                            CurrentMainViewModel.mMember.AddCredit(parsedPriceDecimal, null, m.ItemName, CurrentEmployee.FullName, CurrentMainViewModel.SelectedPosPoint.Id, Club.Id);

                            // The message uses the normalised price text and the current pay
                            // method's description.
                            CurrentMainViewModel.SetInformation(Translate("msgAddedToCreditOf", price.ToString() + " " + ConnectedUser.Currency, CurrentMainViewModel.mMember.FullName, CurrentMainViewModel.mPayMethod.Description), MessageType.Information);

                            // The cash drawer opens only if the current pay method asks for it.
                            if (CurrentMainViewModel.mPayMethod.OpenDrawer)
                            {
                                CurrentMainViewModel.OpenDrawer();
                            }

                            // Both the calculation page and the main view model refresh their
                            // credit display. The status text gets the current short time
                            // appended.
                            calculationPageViewModel?.setCredit();

                            var message = CurrentMainViewModel.LastText + " " + "[" + DateTime.Now.ToShortTimeString() + "]";

                            CurrentMainViewModel.SetCredit();

                            CurrentMainViewModel.RefreshToday();
                            CurrentMainViewModel.SetInformation(message, MessageType.Information);

                            // Ticket printing for the top-up is handed to the credit form's view
                            // model.
                            m.CreditFormUserControlViewModel.CheckPrintTicket();
                        }
                        else
                        {
                            // Lines being redeemed as coupons are neither sold nor debited here,
                            // though their price still counted in total.
                            if (!m.IsUseCoupon)
                            {
                                // Add-coupon lines are sold with item id -1, so they never earn
                                // member points.
                                var itemId = m.IsAddCoupon == false ? m.ItemId : -1;
                                var quantity = Convert.ToInt32(m.QuantityText);
                                var vat = Convert.ToDecimal(m.Vat);
                                var revenueInternalId = m.IsAddCoupon == false ? m.RevenueId : 1;
                                var sequenceNo = m.IsAddCoupon == false ? m.SequenceNo : 0;

                                string itemName = m.ItemName;
                                string extraInfoTag = string.Empty;
                                decimal itemPrice = m.UpdatedItemPrice;
                                bool hasStock = m.IsAddCoupon == false && m.ItemInfo != null ? m.ItemInfo.HasStock : false;

                                if (itemName.Contains("\n"))
                                {
                                    int pos = itemName.IndexOf("\n");

                                    itemName = itemName.Substring(0, pos).Trim();
                                }

                                if (!string.IsNullOrWhiteSpace(m.ExtraInfoTag))
                                {
                                    extraInfoTag = m.ExtraInfoTag.Trim();
                                }

                                // Each regular article is debited on its own line; total keeps
                                // the cart sum.
                                var debit = -1 * itemPrice;

                                // AddCredit returns the payment id that links the sale record to
                                // this debit.
                                var paymentId = CurrentMainViewModel.mMember.AddCredit(debit, null, itemName, CurrentEmployee.FullName, CurrentMainViewModel.SelectedPosPoint.Id, Club.Id);

                                CurrentMainViewModel.CalculationPageViewModel.SellItemAsync(
                                    itemPrice,
                                    billCreatedDate,
                                    paymentId,
                                    null,
                                    itemId,
                                    itemName,
                                    quantity,
                                    revenueInternalId,
                                    vat,
                                    sequenceNo,
                                    true,
                                    extraInfoTag,
                                    hasStock,
                                    "", null, null, 0, bill.Id);

                                if (itemId > 0)
                                {
                                    memberPointsPrice += itemPrice;
                                }
                            }
                        }
                    }

                    // The bill is sent only after all lines are processed, using the POS point id.
                    bill.Send2Touchsystems(CurrentMainViewModel.SelectedPosPoint.Id);

                    // Points are added once for the summed price, only when the feature is enabled
                    // and the sum is nonzero.
                    if (ConnectedUser.EnableMemberPoints())
                    {
                        if (memberPointsPrice != decimal.Zero)
                        {
                            CurrentMainViewModel.mMember.AddPointsForPosItemPayment(memberPointsPrice, Translate("lblArticles"), CurrentEmployee.FullName);
                        }
                    }

                    // Negated back to a positive amount for the message, the cart total.
                    total = -1 * total;

                    // The message shows the total rounded by RoundMoneyCurrency and the member's
                    // name, with the short time appended.
                    var paidMessage = string.Format(Translate("msgPayedViaCreditOf"), ConnectedUser.RoundMoneyCurrency(total),
                                          CurrentMainViewModel.mMember.FullName);

                    paidMessage += " " + "[" + DateTime.Now.ToShortTimeString() + "]";

                    SetCredit();

                    // The cart is emptied by replacing the collection, and RefreshTotalAmounts
                    // then recomputes the totals shown.
                    CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem = new ObservableCollection<AddedPosItemCustomControl>();
                    SentTotableButtonVisibility = Visibility.Collapsed;
                    CurrentMainViewModel.CalculationPageViewModel.RefreshTotalAmounts();

                    SetSalesToday();

                    // Undo is enabled according to the employee's AllowBarUndo flag.
                    IsUnoButtonEnabled = CurrentEmployee.AllowBarUndo;

                    dispatcherTimer.Start();

                    // The member selection is reset before the paid message is set.
                    SetMemberDefault();

                    SetInformation(paidMessage, MessageType.Information);
                    
                    // Pay methods are reloaded only when CalculationPageViewModel is set, and
                    // Loading is cleared last.
                    CalculationPageViewModel?.SetPayMethods();

                    Loading = false;
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception in the payment goes to HandleGeneralError with the method name; the
            // steps after the failing one are not run.
            HandleGeneralError(ex, "PayItemsWithCredit");
        }
    }
}
