/*
 * Runs a split-payment screen where the cashier spreads a cart total over several payment-method
 * rows, a member-credit row and a coupon amount, then books the sale. The keypad buttons edit
 * whichever row box last took focus. An empty box is prefilled on focus with what is still owed,
 * AdjustCashTextbox keeps the first row equal to the total minus the others, and
 * UpdatePayButtonState allows paying only when the rows add up to the cart total. btnPay_Click
 * reads the rows into six numbered slots plus a credit amount and charges terminal-bound slots
 * first. It then creates a bill, splits every article line across the slots in order and records
 * each piece as a sale. Afterwards it awards member points, opens the drawer if a method asks for
 * it, and resets the main view model for the next order.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.ViewsModel;
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Club_BarTender_Wpf.Views
{
    public partial class SplitePaymentUserControl : BaseUserControl
    {
        /// <summary>
        /// Typed reference to the same view model that the constructor sets as DataContext;
        /// UpdatePayButtonState writes IsPayButtonEnabled through it.
        /// </summary>
        private SplitePaymentUserControlViewModel dataContext;
        /// <summary>
        /// Clear buttons that already have handlers. HashSet.Add returns false for a button seen
        /// before, so TextBox_Loaded and TextBox_PreviewKeyDown, which run many times, attach the
        /// Click and TextChanged handlers only once per button.
        /// </summary>
        private readonly HashSet<Button> _wiredClearButtons = new HashSet<Button>();
        /// <summary>
        /// Box that the keypad buttons edit. Either GotFocus handler sets it, and it keeps pointing
        /// at the last box after that box loses focus. While it is null the keypad does nothing.
        /// </summary>
        private TextBox? _focusedTextBox;
        /// <summary>
        /// Slots 1 to 6 hold the methods of the first six method rows, in list order, as read by
        /// btnPay_Click; the allocation loop spends slot 1 first and slot 6 last.
        /// </summary>
        PayMethod? mPaymethode1;
        PayMethod? mPaymethode2;
        PayMethod? mPaymethode3;
        PayMethod? mPaymethode4;
        PayMethod? mPaymethode5;
        PayMethod? mPaymethode6;
        /// <summary>
        /// Coupon amount for this payment; it starts at 0. When positive, btnPay_Click counts it as
        /// one extra payment source and spends all of it in a single piece, after every slot and
        /// the credit, on the method from GetPayMethodCoupon.
        /// </summary>
        decimal mCouponTotal = 0;
        /// <summary>
        /// Bill lines to write: one per slotted method row and one for a positive credit amount. It
        /// is rebuilt from empty on every pay click.
        /// </summary>
        private List<PayMethodLine> mPayMethodLines;
        public SplitePaymentUserControl()
        {
            InitializeComponent();
            // The new view model is stored both as DataContext for the XAML bindings and in
            // dataContext for typed access. The pay label text comes from Translate with
            // surrounding whitespace trimmed.
            DataContext = dataContext = new SplitePaymentUserControlViewModel();
            lblpay.Content = Translate("lblpay").Trim();
        }

        private void btnPopupClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tag holds the window hosting this control. When Tag is null or not a Window, the
                // click does nothing.
                if (Tag != null)
                {
                    if (Tag is Window window)
                    {
                        window.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, $"btnPopupClose_Click");
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every keypad press first checks the database connection. When the check fails
                // the key is ignored and nothing is typed.
                if (!Helpers.TestConnection.TestSqlConnection())
                {
                    return;
                }
                // Keys go to the box that last had focus; before any box is focused there is
                // nowhere to type.
                if (_focusedTextBox == null)
                {
                    return;
                }
                // The button's own Content is the text typed, so one handler serves every key. An
                // empty or missing label is ignored.
                var pressedButton = sender as Button;
                var buttonContent = pressedButton?.Content?.ToString();
                if (string.IsNullOrEmpty(buttonContent))
                {
                    return;
                }
                // Eğer seçili metin varsa önce onu sil
                if (_focusedTextBox.SelectionLength > 0)
                {
                    // A selection is replaced by the key text, as when typing over it. Example:
                    // text 12.50 with 50 selected (start 3, length 2) and key 7 gives 12.7, with
                    // the caret at 3 + 1 = 4.
                    int selectionStart = _focusedTextBox.SelectionStart;
                    _focusedTextBox.Text = _focusedTextBox.Text.Remove(selectionStart, _focusedTextBox.SelectionLength)
                                                              .Insert(selectionStart, buttonContent);
                    // The caret is placed explicitly after the text is rebuilt, so the next key
                    // lands right after this one.
                    _focusedTextBox.CaretIndex = selectionStart + buttonContent.Length;
                }
                else
                {
                    // Without a selection the key is inserted at the caret. Example: text 125 with
                    // the caret at 2 and key 0 gives 1205, with the caret at 3.
                    int currentIndex = _focusedTextBox.CaretIndex;
                    _focusedTextBox.Text = _focusedTextBox.Text.Insert(currentIndex, buttonContent);
                    _focusedTextBox.CaretIndex = currentIndex + buttonContent.Length;
                }
                // Right-aligned boxes get an immediate layout pass after their text changes.
                if (_focusedTextBox.TextAlignment == TextAlignment.Right)
                {
                    _focusedTextBox.UpdateLayout();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, $"Button_Click");
            }
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // There is nothing to delete when no box was focused or the box is empty.
                if (_focusedTextBox == null || _focusedTextBox.Text.Length == 0)
                {
                    return;
                }
                // Seçili metin varsa, onu temizle
                if (_focusedTextBox.SelectionLength > 0)
                {
                    // Assigning an empty string to SelectedText removes the whole selection in one
                    // step.
                    _focusedTextBox.SelectedText = string.Empty;
                }
                else
                {
                    // Otherwise the character before the caret is removed. Example: text 45.6 with
                    // the caret at 4 becomes 45. with the caret at 3. With the caret at 0 nothing
                    // changes.
                    int currentIndex = _focusedTextBox.CaretIndex;
                    if (currentIndex > 0)
                    {
                        _focusedTextBox.Text = _focusedTextBox.Text.Remove(currentIndex - 1, 1);
                        _focusedTextBox.CaretIndex = currentIndex - 1;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, $"btnBack_Click");
            }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    // Each box takes keyboard focus as it loads.
                    Keyboard.Focus(textBox);
                    // Clear butonunu bul ve event handler'larını ekle
                    var clearButton = textBox.Template.FindName("ClearButton", textBox) as Button;
                    // Add returns false for a button that is already wired, so repeated Loaded
                    // events do not stack handlers.
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        // Clear butonu tıklama olayı
                        clearButton.Click += (s, args) =>
                        {
                            // Clearing empties the box. The TextChanged handler attached next
                            // collapses the button when the text is empty and shows it otherwise,
                            // and it only runs on later text changes.
                            textBox.Clear();
                        };
                        // TextChanged olayı
                        textBox.TextChanged += (s, args) =>
                        {
                            // Metin varsa butonu göster, yoksa gizle
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(TextBox_Loaded));
            }
        }
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    // Runs the same wiring as TextBox_Loaded, on every key press. After a button's
                    // first pass the HashSet check skips it, so only the focus call has an effect.
                    Keyboard.Focus(textBox);
                    var clearButton = textBox.Template.FindName("ClearButton", textBox) as Button;
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        clearButton.Click += (s, args) =>
                        {
                            textBox.Clear();
                        };
                        textBox.TextChanged += (s, args) =>
                        {
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(TextBox_PreviewKeyDown));
            }
        }
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    // Records the box for the keypad, and moves the caret to the end so that keys
                    // add to an existing amount.
                    _focusedTextBox = textBox;
                    if (!string.IsNullOrWhiteSpace(textBox.Text))
                    {
                        _focusedTextBox.CaretIndex = textBox.Text.Length;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(TextBox_GotFocus));
            }
        }
        /// <summary>
        /// Depth-first search of the visual tree. It checks each child before descending into it
        /// and returns the first match, or null when the parent is null or nothing matches. Because
        /// of this pre-order, the first Grid or TextBox in tree order is the one returned, and
        /// btnPay_Click and the sum helpers use it to pick one box per row.
        /// </summary>
        public static T? FindChild<T>(DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }
            var childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < childCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child != null && child is T t)
                {
                    return t;
                }
                var childOfChild = FindChild<T>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }
            return null;
        }
        private async void btnPay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Everything below reads and writes the main view model, so without one the click
                // does nothing.
                if (CurrentMainViewModel is null)
                {
                    return;
                }
                // The hosting window is closed before the payment is processed.
                if (Tag != null)
                {
                    if (Tag is Window window)
                    {
                        window.Close();
                    }
                }
                // Loading stays on until the finally block clears it or, on the credit-limit path,
                // until CreditLimitMessage_Closed runs when the message closes.
                CurrentMainViewModel.Loading = true;
                // Set to true when any slotted row's method has OpenDrawer set, whatever its
                // amount. The drawer opens once, at the end.
                bool openDrawer = false;
                mPayMethodLines = new List<PayMethodLine>();
                // Amounts read for slots 1 to 6. The allocation loop later spends them down as
                // article lines use them, and spends totalCredit, the credit row's amount, in the
                // same way.
                decimal total1 = 0, total2 = 0, total3 = 0, total4 = 0, total5 = 0, total6 = 0;
                decimal totalCredit = 0;
                // Local copy of the coupon amount, so the loop can zero it once used without
                // changing the field.
                var mCoupon = mCouponTotal;
                // Counts payment sources: one for a positive coupon, one per slotted method row
                // and one per credit row, whether or not their amounts are zero. Above 1, each
                // article line is split across sources; otherwise each line is booked whole on a
                // single source.
                var checkCount = 0;
                string mcouponDesc = string.Empty;
                // Holds the id from the last terminal payment that returned one. It is passed to
                // the method pieces and to the split credit pieces booked below.
                int? transactionId = null;
                // Sum of the pieces booked on a payment method for lines with a positive item id;
                // it feeds the points award whose last argument is false.
                decimal totalCreditValue = 0;
                // Sum of the pieces booked on member credit for lines with a positive item id; it
                // feeds the points award whose last argument is true.
                decimal posTotalPaymentValue = 0;
                if (mCouponTotal > 0)
                {
                    checkCount++;
                }
                // Number of the next method slot. Only method rows advance it, so a credit row
                // does not use up a slot.
                int p = 1;
                if (AllPayListControl != null)
                {
                    string split = string.Empty;
                    foreach (var item in AllPayListControl.Items)
                    {
                        // ContainerFromItem returns null for an item whose container has not been
                        // generated. Such rows are skipped and count as nothing.
                        var container = AllPayListControl.ItemContainerGenerator.ContainerFromItem(item) as ContentPresenter;
                        if (container == null)
                        {
                            continue;
                        }
                        var grid = FindChild<Grid>(container);
                        // A row is a method row when its first Grid is tagged with a
                        // PayMentMethods that holds a method. Any other row goes to the else
                        // branch and is read as the member-credit amount.
                        if (grid != null && grid.Tag is PayMentMethods payMethod && payMethod.paymentMethod != null)
                        {
                            var textBox = FindChild<TextBox>(container);
                            // An empty or blank box counts as 0 for that row.
                            if (textBox != null && !string.IsNullOrWhiteSpace(textBox.Text))
                            {
                                split = textBox.Text;
                            }
                            else
                            {
                                split = "0";
                            }
                            // p picks one of the six blocks below, which repeat the same steps for
                            // slots 1 to 6. A seventh or later method row matches none of them, so
                            // its amount is not recorded.
                            if (p == 1)
                            {
                                mPaymethode1 = payMethod.paymentMethod;
                                // decimal.Parse throws on text that is not a number in the current
                                // culture. The catch then reports it and finally clears Loading,
                                // and no bill has been made at this point.
                                total1 = decimal.Parse(split);
                                checkCount++;
                                // Only a slot whose method sends to the terminal and whose amount
                                // is positive is charged through PayByTerminal, which is awaited
                                // before the next row is read. A failed result ends the whole
                                // payment here, before any bill exists, and finally then clears
                                // Loading.
                                if (mPaymethode1.SendTerminal == true && total1 > 0)
                                {
                                    var result = await CurrentMainViewModel.PayByTerminal(total1);
                                    if (CurrentMainViewModel is not null && !result.IsSuccess)
                                    {
                                        return;
                                    }
                                    // Each successful terminal result that carries an id
                                    // overwrites the previous one.
                                    if (result.TransactionId.HasValue)
                                    {
                                        transactionId = result.TransactionId.Value;
                                    }
                                }
                                if (mPaymethode1.OpenDrawer == true)
                                {
                                    openDrawer = true;
                                }
                                // Each slotted row adds a bill line, even when its amount is 0.
                                PayMethodLine payMethodLine = new PayMethodLine()
                                {
                                    Total = total1,
                                    Discription = mPaymethode1.Description,
                                    ID = mPaymethode1.Id
                                };
                                mPayMethodLines.Add(payMethodLine);
                            }
                            // Slots 2 to 6 repeat slot 1's steps for the second to sixth method
                            // rows.
                            if (p == 2)
                            {
                                mPaymethode2 = payMethod.paymentMethod;
                                total2 = decimal.Parse(split);
                                checkCount++;
                                if (mPaymethode2.SendTerminal == true && total2 > 0)
                                {
                                    var result = await CurrentMainViewModel.PayByTerminal(total2);
                                    if (CurrentMainViewModel is not null && !result.IsSuccess)
                                    {
                                        return;
                                    }
                                    if (result.TransactionId.HasValue)
                                    {
                                        transactionId = result.TransactionId.Value;
                                    }
                                }
                                if (mPaymethode2.OpenDrawer == true)
                                {
                                    openDrawer = true;
                                }
                                PayMethodLine payMethodLine = new PayMethodLine()
                                {
                                    Total = total2,
                                    Discription = mPaymethode2.Description,
                                    ID = mPaymethode2.Id
                                };
                                mPayMethodLines.Add(payMethodLine);
                            }
                            if (p == 3)
                            {
                                mPaymethode3 = payMethod.paymentMethod;
                                total3 = decimal.Parse(split);
                                checkCount++;
                                if (mPaymethode3.SendTerminal == true && total3 > 0)
                                {
                                    var result = await CurrentMainViewModel.PayByTerminal(total3);
                                    if (CurrentMainViewModel is not null && !result.IsSuccess)
                                    {
                                        return;
                                    }
                                    if (result.TransactionId.HasValue)
                                    {
                                        transactionId = result.TransactionId.Value;
                                    }
                                }
                                if (mPaymethode3.OpenDrawer == true)
                                {
                                    openDrawer = true;
                                }

                                PayMethodLine payMethodLine = new PayMethodLine()
                                {
                                    Total = total3,
                                    Discription = mPaymethode3.Description,
                                    ID = mPaymethode3.Id
                                };
                                mPayMethodLines.Add(payMethodLine);
                            }
                            if (p == 4)
                            {
                                mPaymethode4 = payMethod.paymentMethod;
                                total4 = decimal.Parse(split);
                                checkCount++;
                                if (mPaymethode4.SendTerminal == true && total4 > 0)
                                {
                                    var result = await CurrentMainViewModel.PayByTerminal(total4);
                                    if (CurrentMainViewModel is not null && !result.IsSuccess)
                                    {
                                        return;
                                    }
                                    if (result.TransactionId.HasValue)
                                    {
                                        transactionId = result.TransactionId.Value;
                                    }
                                }
                                if (mPaymethode4.OpenDrawer == true)
                                {
                                    openDrawer = true;
                                }
                                PayMethodLine payMethodLine = new PayMethodLine()
                                {
                                    Total = total4,
                                    Discription = mPaymethode4.Description,
                                    ID = mPaymethode4.Id
                                };
                                mPayMethodLines.Add(payMethodLine);
                            }
                            if (p == 5)
                            {
                                mPaymethode5 = payMethod.paymentMethod;
                                total5 = decimal.Parse(split);
                                checkCount++;
                                if (mPaymethode5.SendTerminal == true && total5 > 0)
                                {
                                    var result = await CurrentMainViewModel.PayByTerminal(total5);
                                    if (CurrentMainViewModel is not null && !result.IsSuccess)
                                    {
                                        return;
                                    }
                                    if (result.TransactionId.HasValue)
                                    {
                                        transactionId = result.TransactionId.Value;
                                    }
                                }
                                if (mPaymethode5.OpenDrawer == true)
                                {
                                    openDrawer = true;
                                }
                                PayMethodLine payMethodLine = new PayMethodLine()
                                {
                                    Total = total5,
                                    Discription = mPaymethode5.Description,
                                    ID = mPaymethode5.Id
                                };
                                mPayMethodLines.Add(payMethodLine);
                            }
                            if (p == 6)
                            {
                                mPaymethode6 = payMethod.paymentMethod;
                                total6 = decimal.Parse(split);
                                checkCount++;
                                if (mPaymethode6.SendTerminal == true && total6 > 0)
                                {
                                    var result = await CurrentMainViewModel.PayByTerminal(total6);
                                    if (CurrentMainViewModel is not null && !result.IsSuccess)
                                    {
                                        return;
                                    }
                                    if (result.TransactionId.HasValue)
                                    {
                                        transactionId = result.TransactionId.Value;
                                    }
                                }
                                if (mPaymethode6.OpenDrawer == true)
                                {
                                    openDrawer = true;
                                }
                                PayMethodLine payMethodLine = new PayMethodLine()
                                {
                                    Total = total6,
                                    Discription = mPaymethode6.Description,
                                    ID = mPaymethode6.Id
                                };
                                mPayMethodLines.Add(payMethodLine);
                            }
                            // Advances only after a method row, so the next method row fills the
                            // next slot.
                            p++;
                        }
                        else
                        {
                            // Credit row: its amount replaces the amount of any earlier credit
                            // row.
                            var textBox = FindChild<TextBox>(container);
                            if (textBox != null && !string.IsNullOrWhiteSpace(textBox.Text))
                            {
                                split = textBox.Text;
                            }
                            else
                            {
                                split = "0";
                            }
                            // Convert.ToDecimal also parses with the current culture, and it
                            // throws on non-numeric text in the same way as decimal.Parse.
                            totalCredit = Convert.ToDecimal(split);
                            checkCount++;
                            // A zero credit amount still counts in checkCount, but it adds no bill
                            // line and needs no limit check.
                            if (totalCredit > 0)
                            {
                                // The allowed negative balance comes from a parameter. If the
                                // parameter is missing or not an integer, TryParse leaves
                                // min_credit at 0, so the balance may not fall below zero.
                                Int32.TryParse(GetParameterValue("bartender_min_negative_credit"), out int min_credit);
                                // Example: credit 20, a credit amount of 50 and min_credit 25 give
                                // 20 - 50 = -30, which is below -25, so the payment stops. With
                                // min_credit 40 it goes on. ShowDialog is modal, so the return
                                // only runs after the message closes.
                                if ((CurrentMainViewModel.mMember.Credit - totalCredit) < ((-1) * min_credit))
                                {
                                    var popupContent = new MessageFormUserControl(string.Format(Translate("msgMinCreditReached"), min_credit.ToString()), false, null);
                                    var popupWindow = CustomPopupWindow.Create(popupContent, true);
                                    // CreditLimitMessage_Closed turns Loading off when the message
                                    // closes, because this return skips the normal flow.
                                    popupWindow.Closed += CreditLimitMessage_Closed;
                                    popupWindow.ShowDialog();
                                    return;
                                }
                                else
                                {
                                    // A positive credit amount within the limit adds one bill line
                                    // with id 0 and the translated credit label.
                                    PayMethodLine payMethodLine = new PayMethodLine()
                                    {
                                        Total = totalCredit,
                                        Discription = Translate("lblCredit"),
                                        ID = 0
                                    };
                                    mPayMethodLines.Add(payMethodLine);
                                }
                            }
                        }
                    }
                    // One timestamp shared by every sale record of this payment.
                    DateTime ontime = DateTime.Now;
                    var lastModificationString = string.Empty;
                    if (lastModificationString == string.Empty)
                    {
                        lastModificationString = mcouponDesc;
                    }
                    // The bill is created for the cart's full price, the member, the POS point and
                    // the club. Every sale record below links to it through bill.Id.
                    var bill = ConnectedUser.BillFactory.AddNewBill(CurrentMainViewModel.CalculationPageViewModel.TotalAddedItemPrice, CurrentMainViewModel.mMember.MemberId, CurrentMainViewModel.SelectedPosPoint.Id, Club.Id, CurrentEmployee.FullName);
                    // Writes each collected payment line onto the bill as an item dated today.
                    foreach (var payLine in mPayMethodLines)
                    {
                        bill.InsertItem(payLine.Total, CurrentEmployee.FullName, payLine.ID, DateTime.Today, null, "", Club.Id, null);
                    }
                    // Articles flagged IsUseCoupon are skipped and produce no sale record.
                    foreach (var addedItem in CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem)
                    {
                        if (!addedItem.IsUseCoupon)
                        {
                            int itemID = addedItem.ItemId;
                            // QuantityText must convert to an int. Non-numeric text throws into
                            // the catch, which leaves the bill and any records already written in
                            // place.
                            int items = Convert.ToInt32(addedItem.QuantityText);
                            decimal vat = addedItem.Vat;
                            int revenueId = addedItem.RevenueId;
                            int paySequenceNo = addedItem.PaySequenceNo;
                            int mSequenceNbr = addedItem.SequenceNbr;
                            bool revenue = addedItem.Revenue;
                            string description = addedItem.ItemName;
                            string extraItemInfo = string.Empty;
                            // The amount this article line must be covered by.
                            decimal lineTotal = addedItem.UpdatedItemPrice;
                            bool isCredit = false;
                            // isCredit is true only for stocked items that are not coupon
                            // additions; lines without ItemInfo keep false.
                            if (addedItem.ItemInfo != null)
                            {
                                isCredit = !addedItem.IsAddCoupon && addedItem.ItemInfo.HasStock ? true : false;
                            }
                            // Only the first line of a multi-line name is kept. Example: the name
                            // Cola, a newline, then 0.5 l becomes Cola.
                            if (description.Contains("\n"))
                            {
                                int index = description.IndexOf("\n");
                                description = description.Substring(0, index).Trim();
                            }
                            if (!string.IsNullOrWhiteSpace(addedItem.ExtraInfoTag))
                            {
                                extraItemInfo = addedItem.ExtraInfoTag.Trim();
                            }
                            // With more than one source, each line is cut into pieces, one per
                            // source used, in a fixed order: slots 1 to 6, then credit, then
                            // coupon. The slot amounts are shared across lines, so later lines get
                            // what earlier lines left.
                            if (checkCount > 1)
                            {
                                decimal total = 0;
                                decimal sequenceTotal = 0;
                                PayMethod? payMethod = null;
                                bool firstSequence = true;
                                var firstSequenceNr = 0;
                                sequenceTotal = 0;
                                List<Coupon> coupons = null;
                                // Each pass takes as much as the first nonempty source can give.
                                // Example: a 30 line with 20 in slot 1 and 50 in slot 2. Pass one
                                // books 20 on slot 1 and zeroes it. Pass two books the remaining
                                // 10 on slot 2 and leaves 40 there for the next line.
                                while (total < lineTotal)
                                {
                                    firstSequenceNr = firstSequenceNr + 1;
                                    // A source that covers the rest of the line pays exactly the
                                    // rest and keeps the remainder. A source that covers only part
                                    // gives everything it has and is set to 0.
                                    if (total1 >= (lineTotal - total))
                                    {
                                        sequenceTotal = lineTotal - total;
                                        total1 = total1 - (lineTotal - total);
                                        total += (lineTotal - total);
                                        payMethod = mPaymethode1;
                                    }
                                    else if (total1 > 0)
                                    {
                                        total += total1;
                                        sequenceTotal = total1;
                                        total1 = 0;
                                        payMethod = mPaymethode1;
                                    }
                                    else if (total2 >= (lineTotal - total))
                                    {
                                        sequenceTotal = lineTotal - total;
                                        total2 = total2 - (lineTotal - total);
                                        total += (lineTotal - total);
                                        payMethod = mPaymethode2;
                                    }
                                    else if (total2 > 0)
                                    {
                                        total += total2;
                                        sequenceTotal = total2;
                                        total2 = 0;
                                        payMethod = mPaymethode2;
                                    }
                                    else if (total3 >= (lineTotal - total))
                                    {
                                        sequenceTotal = lineTotal - total;
                                        total3 = total3 - (lineTotal - total);
                                        total += (lineTotal - total);
                                        payMethod = mPaymethode3;
                                    }
                                    else if (total3 > 0)
                                    {
                                        total += total3;
                                        sequenceTotal = total3;
                                        total3 = 0;
                                        payMethod = mPaymethode3;
                                    }
                                    else if (total4 >= (lineTotal - total))
                                    {
                                        sequenceTotal = lineTotal - total;
                                        total4 = total4 - (lineTotal - total);
                                        total += (lineTotal - total);
                                        payMethod = mPaymethode4;
                                    }
                                    else if (total4 > 0)
                                    {
                                        total += total4;
                                        sequenceTotal = total4;
                                        total4 = 0;
                                        payMethod = mPaymethode4;
                                    }
                                    else if (total5 >= (lineTotal - total))
                                    {
                                        sequenceTotal = lineTotal - total;
                                        total5 = total5 - (lineTotal - total);
                                        total += (lineTotal - total);
                                        payMethod = mPaymethode5;
                                    }
                                    else if (total5 > 0)
                                    {
                                        total += total5;
                                        sequenceTotal = total5;
                                        total5 = 0;
                                        payMethod = mPaymethode5;
                                    }
                                    else if (total6 >= (lineTotal - total))
                                    {
                                        sequenceTotal = lineTotal - total;
                                        total6 = total6 - (lineTotal - total);
                                        total += (lineTotal - total);
                                        payMethod = mPaymethode6;
                                    }
                                    else if (total6 > 0)
                                    {
                                        total += total6;
                                        sequenceTotal = total6;
                                        total6 = 0;
                                        payMethod = mPaymethode6;
                                    }
                                    else if (totalCredit >= (lineTotal - total))
                                    {
                                        // Credit pieces set payMethod to null, which sends them to
                                        // the member-credit booking below.
                                        sequenceTotal = lineTotal - total;
                                        totalCredit = totalCredit - (lineTotal - total);
                                        total += (lineTotal - total);
                                        payMethod = null;
                                    }
                                    else if (totalCredit > 0)
                                    {
                                        total += totalCredit;
                                        sequenceTotal = totalCredit;
                                        totalCredit = 0;
                                        payMethod = null;
                                    }
                                    else if (mCoupon > 0)
                                    {
                                        // The coupon is spent in one piece even when it is larger
                                        // than what is left of the line, so total can pass
                                        // lineTotal and the while condition then ends the loop.
                                        total += mCoupon;
                                        sequenceTotal = mCoupon;
                                        payMethod = GetPayMethodCoupon();
                                        mCoupon = 0;
                                    }
                                    else
                                    {
                                        // No source has anything left, so the rest of the line
                                        // stays unbooked.
                                        break;
                                    }
                                    // Only the first piece carries the quantity; later pieces pass
                                    // 0, so the items are not counted twice.
                                    if (firstSequence == false)
                                    {
                                        items = 0;
                                    }
                                    // A credit piece first debits the member, then records the
                                    // sale with the returned sale id, no method id and revenue set
                                    // to true.
                                    if (payMethod == null)
                                    {
                                        // AddCredit gets the negated amount. Example: a 12.50
                                        // piece is passed as -12.50.
                                        var mSaleId = CurrentMainViewModel.mMember.AddCredit((-1) * sequenceTotal, null, description, CurrentEmployee.FullName, CurrentMainViewModel.SelectedPosPoint.Id, Club.Id, null, null);
                                        CurrentMainViewModel.CalculationPageViewModel.SellItemAsync(sequenceTotal,
                                                                                                                                                                ontime, mSaleId, null, itemID, description, items,
                                                                                                                                                                revenueId, vat, paySequenceNo, true, extraItemInfo,
                                                                                                                                                                isCredit, string.Empty, transactionId, null, 0, bill.Id);
                                        if (itemID > 0)
                                        {
                                            posTotalPaymentValue += sequenceTotal;
                                        }
                                    }
                                    else
                                    {
                                        // Once a non-revenue method pays a piece, revenue stays
                                        // false for the later pieces of this line, because the
                                        // flag is set per line.
                                        if (payMethod.IsRevenue == false)
                                        {
                                            revenue = false;
                                        }
                                        // A method piece passes the method id, the article's
                                        // sequence number, the last terminal id and the bill id.
                                        CurrentMainViewModel.CalculationPageViewModel.SellItemAsync(sequenceTotal, ontime, null, payMethod.Id, itemID, description, items, revenueId, vat, paySequenceNo, revenue, extraItemInfo,
                                            isCredit, lastModificationString, transactionId, coupons, mSequenceNbr, bill.Id);
                                        if (itemID > 0)
                                        {
                                            totalCreditValue += sequenceTotal;
                                        }
                                    }
                                    firstSequence = false;
                                    // Safety check to prevent infinite loops
                                    if (total == lineTotal || firstSequenceNr > 100)
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // With at most one row counted, a line is charged to credit only
                                // when every slot is 0. If a slot holds an amount, the line is
                                // booked on that slot's method.
                                PayMethod paymethod = null;
                                // The first slot with a nonzero amount is used whether or not it
                                // covers lineTotal, and the whole line is booked on it. Example:
                                // only slot 1 read, holding 15, and a 40 line gives a sale of 40
                                // on that method.
                                if (total1 != 0)
                                {
                                    paymethod = mPaymethode1;
                                }
                                else if (total2 != 0)
                                {
                                    paymethod = mPaymethode2;
                                }
                                else if (total3 != 0)
                                {
                                    paymethod = mPaymethode3;
                                }
                                else if (total4 != 0)
                                {
                                    paymethod = mPaymethode4;
                                }
                                else if (total5 != 0)
                                {
                                    paymethod = mPaymethode5;
                                }
                                else if (total6 != 0)
                                {
                                    paymethod = mPaymethode6;
                                }
                                if (paymethod == null)
                                {
                                    // Debits the member for the whole line and records the sale
                                    // without a terminal id.
                                    var mSaleId = CurrentMainViewModel.mMember.AddCredit((-1) * lineTotal, null, description, CurrentEmployee.FullName, CurrentMainViewModel.SelectedPosPoint.Id, Club.Id, null, null);
                                    CurrentMainViewModel.CalculationPageViewModel.SellItemAsync(lineTotal, ontime, mSaleId, null, itemID, description, items, revenueId, vat, paySequenceNo, true, extraItemInfo,
                                        isCredit, string.Empty, null, null, 0, bill.Id);
                                    // Each line booked on credit in this branch adds its own
                                    // credit line to mPayMethodLines.
                                    PayMethodLine payMethodLine = new PayMethodLine()
                                    {
                                        Total = lineTotal,
                                        Discription = Translate("lblCredit"),
                                        ID = 0
                                    };
                                    mPayMethodLines.Add(payMethodLine);
                                    if (itemID > 0)
                                    {
                                        posTotalPaymentValue += lineTotal;
                                    }
                                }
                                else
                                {
                                    // The line's revenue flag is passed through unless the
                                    // method's IsRevenue is false.
                                    CurrentMainViewModel.CalculationPageViewModel.SellItemAsync(lineTotal, ontime, null, paymethod.Id, itemID, description, items, revenueId, vat, paySequenceNo, revenue && paymethod.IsRevenue != false, extraItemInfo,
                                        isCredit, lastModificationString, transactionId, null, mSequenceNbr, bill.Id);
                                    if (itemID > 0)
                                    {
                                        totalCreditValue += lineTotal;
                                    }
                                }
                            }
                        }
                    }

                    // Sends the bill once every article line has been recorded.
                    bill.Send2Touchsystems(CurrentMainViewModel.SelectedPosPoint.Id);
                    // EnableMemberPoints(0) gates both awards. Method-paid and credit-paid amounts
                    // are awarded separately and told apart by the last argument.
                    if (ConnectedUser.EnableMemberPoints(0) && totalCreditValue != 0)
                    {
                        CurrentMainViewModel.mMember.AddPointsForPosItemPayment(totalCreditValue, Translate("lblArticles"), CurrentEmployee.FullName, false);
                    }
                    if (ConnectedUser.EnableMemberPoints(0) && posTotalPaymentValue != 0)
                    {
                        CurrentMainViewModel.mMember.AddPointsForPosItemPayment(posTotalPaymentValue, Translate("lblArticles"), CurrentEmployee.FullName, true);
                    }
                    // The drawer opens once even when several methods asked for it.
                    if (openDrawer == true)
                    {
                        CurrentMainViewModel.OpenDrawer();
                    }
                    // The calls from here on reset the screen for the next order: the cart is
                    // emptied, totals are refreshed, the chosen method and received amount are
                    // cleared, credit and today's sales are reloaded and the default member is
                    // restored.
                    CurrentMainViewModel.CheckPrintTicket(null);
                    CurrentMainViewModel.CalculationPageViewModel.clearCart();
                    CurrentMainViewModel.CalculationPageViewModel.RefreshTotalAmounts();
                    CurrentMainViewModel.mPayMethod = null;
                    // Undo is enabled or disabled according to the employee's AllowBarUndo right.
                    CurrentMainViewModel.IsUnoButtonEnabled = CurrentEmployee.AllowBarUndo;
                    CurrentMainViewModel.SetCredit();
                    CurrentMainViewModel.SetSalesToday();
                    CurrentMainViewModel.SetMemberDefault();
                    CurrentMainViewModel.mReceivedAmount = decimal.Zero;
                    CurrentMainViewModel.SetInformation("", BaseViewModel.MessageType.Information, true);
                    // Records the time of this action.
                    CurrentMainViewModel.mLastActionTimeStamp = DateTime.Now;
                    split = null;
                }
            }
            catch (Exception ex)
            {
                // Reports any exception, such as a parse failure or a booking error. Steps after
                // the failing one are not run.
                HandleGeneralError(ex, nameof(btnPay_Click));
            }
            finally
            {
                // Runs on every exit, including the early returns, so Loading is cleared whenever
                // the view model exists.
                if (CurrentMainViewModel != null)
                {
                    CurrentMainViewModel.Loading = false;
                }
            }
        }

        private void splitBillTextboxes_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    // Records the box for the keypad, as TextBox_GotFocus does, and moves the
                    // caret to the end.
                    _focusedTextBox = textBox;
                    if (!string.IsNullOrWhiteSpace(textBox.Text))
                    {
                        _focusedTextBox.CaretIndex = textBox.Text.Length;
                    }
                    // Border'ı bul
                    Border parentBorder = FindParent<Border>(textBox);
                    // The border is gray on the light theme and white otherwise; LostFocus sets it
                    // back to transparent.
                    if (parentBorder != null)
                    {
                        // Tema durumuna göre kenarlık rengini belirle
                        parentBorder.BorderBrush = CurrentMainViewModel.IsLightTheme ? Brushes.Gray : Brushes.White;
                        parentBorder.BorderThickness = new Thickness(1);
                    }
                    // TextBox'ın Tag'ındaki KeyboardUserControl'ü bul ve güncelle
                    if (textBox.Tag is KeyBoardUserControl keyboard)
                    {
                        // The keypad is switched to numeric input with amount validation for this
                        // box.
                        keyboard.SetFocusedTextBox(textBox, KeyboardType.Numeric, InputValidationType.Amount);
                    }
                    // Split bill toplam kontrolü
                    if (decimal.TryParse(CurrentMainViewModel?.CalculationPageViewModel.TotalAmountText?.Split(' ')[1], out decimal total))
                    {
                        // Sum of every other row, used to prefill this one.
                        decimal currentSum = CalculateSumExcludingTextbox(textBox);
                        if (string.IsNullOrWhiteSpace(textBox.Text))
                        {
                            // An empty box is prefilled with what is still owed. Example: a total
                            // of 50.00 with 30 in the other rows gives 20.00. With 60 in the other
                            // rows, Math.Max gives 0.00. When exactly nothing is owed the box
                            // stays empty.
                            decimal remainingAmount = total - currentSum;
                            textBox.Text = remainingAmount != 0 ? Math.Max(0, remainingAmount).ToString("0.00") : string.Empty;
                            if (!string.IsNullOrWhiteSpace(textBox.Text))
                            {
                                textBox.CaretIndex = textBox.Text.Length;
                            }
                        }
                        // The first row is then recomputed from the others; see AdjustCashTextbox.
                        AdjustCashTextbox(total);
                    }
                }
                // Also runs when the sender is not a TextBox.
                UpdatePayButtonState();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "splitBillTextboxes_GotFocus");
            }
        }

        private void splitBillTextboxes_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    Border parentBorder = FindParent<Border>(textBox);
                    if (parentBorder != null)
                    {
                        // Keeps thickness 1, the same as when focused, so only the colour changes.
                        parentBorder.BorderBrush = Brushes.Transparent;
                        parentBorder.BorderThickness = new Thickness(1);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "splitBillTextboxes_LostFocus");
            }
        }
        /// <summary>
        /// Adds up the parsed amounts of every row except the given box. Empty or non-numeric rows,
        /// and rows without a generated container, add nothing. Example: rows of 10, 20 (excluded)
        /// and 5.50 give 15.50.
        /// </summary>
        private decimal CalculateSumExcludingTextbox(TextBox excludedTextBox)
        {
            decimal sum = 0;
            foreach (var item in AllPayListControl.Items)
            {
                var container = AllPayListControl.ItemContainerGenerator.ContainerFromItem(item) as ContentPresenter;
                // FindChild returns null for a null container or grid, so this chain gives no box
                // instead of throwing.
                var textBox = FindChild<TextBox>(FindChild<Grid>(container));
                if (textBox != null && textBox != excludedTextBox && decimal.TryParse(textBox.Text, out decimal value))
                {
                    sum += value;
                }
            }
            return sum;
        }
        /// <summary>
        /// Treats the first row as the cash row and sets it to the total minus the other rows'
        /// amounts.
        /// </summary>
        private void AdjustCashTextbox(decimal totalAmount)
        {
            decimal sumOtherThanCash = 0;
            TextBox cashTextBox = null;
            // Remembered so that focus can be put back after the cash box is rewritten.
            var focusedElement = Keyboard.FocusedElement;
            for (int i = 0; i < AllPayListControl.Items.Count; i++)
            {
                var item = AllPayListControl.Items[i];
                var container = AllPayListControl.ItemContainerGenerator.ContainerFromItem(item) as ContentPresenter;
                if (container != null)
                {
                    var grid = FindChild<Grid>(container);
                    if (grid != null && grid.Tag is PayMentMethods payMethod)
                    {
                        var textBox = FindChild<TextBox>(grid);
                        if (textBox != null)
                        {
                            if (i == 0) // Cash textbox is the first item
                            {
                                cashTextBox = textBox;
                            }
                            else
                            {
                                // Other rows add their parsed amounts; blank or non-numeric rows
                                // add 0.
                                if (!string.IsNullOrWhiteSpace(textBox.Text) && decimal.TryParse(textBox.Text, out decimal value))
                                {
                                    sumOtherThanCash += value;
                                }
                            }
                        }
                    }
                }
            }
            if (cashTextBox != null)
            {
                // Example: a total of 80.00 with other rows of 30 and 20 gives 30.00. If the
                // others reach 80 or more, the cash box is emptied instead of showing 0 or a
                // negative amount. An amount typed straight into the first row is replaced by this
                // value.
                decimal requiredCash = totalAmount - sumOtherThanCash;
                // Setting Text raises TextChanged when the string differs, so TextBox_TextChanged
                // calls this method again, and that pass computes the same value.
                cashTextBox.Text = requiredCash <= 0 ? string.Empty : requiredCash.ToString("0.00");
                Border parentBorder = FindParent<Border>(cashTextBox);
                if (parentBorder != null)
                {
                    parentBorder.BorderBrush = Brushes.White;
                    // The cash row's border is hidden with zero thickness, unlike the 1 used for
                    // other rows.
                    parentBorder.BorderThickness = new Thickness(0);
                }
                if (focusedElement is UIElement element)
                {
                    // Puts focus back on the element that had it before the cash box was
                    // rewritten.
                    element.Focus();
                }
            }
        }
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    Border parentBorder = FindParent<Border>(textBox);
                    if (parentBorder != null)
                    {
                        // Any edit shows a white border, whatever the theme.
                        parentBorder.BorderBrush = Brushes.White;
                        parentBorder.BorderThickness = new Thickness(1);
                    }
                    if (textBox.Tag is KeyBoardUserControl keyboard)
                    {
                        // Points the box's keypad at it again on every change.
                        keyboard.SetFocusedTextBox(textBox, KeyboardType.Numeric, InputValidationType.Amount);
                    }
                    // TotalAmountText is split on spaces and its second token is parsed as the
                    // total, so it has to read as a sign, a space and the amount. Text without a
                    // space throws on the index and goes to the catch. A second token that is not
                    // a number skips this block.
                    if (decimal.TryParse(CurrentMainViewModel?.CalculationPageViewModel.TotalAmountText?.Split(' ')[1], out decimal total))
                    {
                        // Both branches recompute the cash row. When the box is empty the method
                        // returns right away, so caret placement and UpdatePayButtonState are
                        // skipped for that change.
                        if (textBox.Text == string.Empty || textBox.Text == null)
                        {
                            AdjustCashTextbox(total);
                            return;
                        }
                        else
                        {
                            AdjustCashTextbox(total);
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(textBox.Text))
                    {
                        // Keeps the caret at the end after each change.
                        textBox.CaretIndex = textBox.Text.Length;
                    }
                }
                // Also runs when the total cannot be parsed.
                UpdatePayButtonState();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "TextBox_TextChanged");
            }
        }
        private void UpdatePayButtonState()
        {
            // Pay is enabled only when the rows add up to the cart total within less than 0.01.
            // Example: a total of 45.00 with rows of 20 and 25.00 enables it, while rows of 20 and
            // 24.99 differ by 0.01 and keep it disabled. When the total cannot be parsed the state
            // is left unchanged.
            if (decimal.TryParse(CurrentMainViewModel?.CalculationPageViewModel.TotalAmountText?.Split(' ')[1], out decimal total))
            {
                decimal splitBillTotals = 0;
                // Blank and non-numeric rows count as 0; rows whose container has not been
                // generated are left out.
                foreach (var item in AllPayListControl.Items)
                {
                    var container = AllPayListControl.ItemContainerGenerator.ContainerFromItem(item) as ContentPresenter;
                    var grid = FindChild<Grid>(container);
                    if (grid != null)
                    {
                        var textBox = FindChild<TextBox>(grid);
                        if (textBox != null && decimal.TryParse(textBox.Text, out decimal textBoxValue))
                        {
                            splitBillTotals += textBoxValue;
                        }
                    }
                }
                bool isEnabled = Math.Abs(splitBillTotals - total) < 0.01m;
                dataContext.IsPayButtonEnabled = isEnabled;
            }
        }
        private void CreditLimitMessage_Closed(object? sender, EventArgs e)
        {
            // Runs when the credit-limit message window that btnPay_Click subscribes it to closes,
            // and clears Loading.
            CurrentMainViewModel.Loading = false;
        }
    }
}
