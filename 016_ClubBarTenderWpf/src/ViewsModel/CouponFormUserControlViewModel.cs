/*
 * Collects an amount and an optional note for a coupon sale and turns them into one gift-card line
 * in the cart of the calculation page. The Amount setter enables the OK button only while the text
 * is not blank. The OK command sets IsOkButtonPressed, raises RequestClose and then adds the line.
 * The amount is checked as a number only at that last step. The cart line keeps a reference back
 * to this view model, and CheckPrintTicket only forwards to the main view model. Errors are passed
 * to HandleGeneralError with the method name rather than thrown.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using System;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Input;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class CouponFormUserControlViewModel : BaseViewModel
    {
        #region Declares
        private bool _IsOkButtonEnabled;
        private bool _IsOkButtonPressed;
        private string _Amount = string.Empty;
        private string _Note = string.Empty;
        #endregion

        /// <summary>
        /// Raised by Close so that whatever shows this form can dismiss it; with no subscriber,
        /// Close does nothing.
        /// </summary>
        public event Action RequestClose;
        #region Constructor
        public CouponFormUserControlViewModel()
        {
        }
        #endregion

        #region Properties
        public string Amount
        {
            get { return _Amount; }
            set
            {
                // Enablement depends only on blank versus non-blank: "abc" enables OK, and
                // AddItemToCart later rejects it without any message.
                _Amount = value;
                if (!String.IsNullOrWhiteSpace(value))
                {
                    IsOkButtonEnabled = true;
                }
                else
                {
                    IsOkButtonEnabled = false;
                }
                OnPropertyChanged("Amount");
            }
        }
        public string Note
        {
            get { return _Note; }
            set
            {
                _Note = value;
                OnPropertyChanged("Note");
            }
        }
        public bool IsOkButtonEnabled
        {
            get { return _IsOkButtonEnabled; }
            set
            {
                _IsOkButtonEnabled = value;
                OnPropertyChanged("IsOkButtonEnabled");
            }
        }
        public bool IsOkButtonPressed
        {
            get { return _IsOkButtonPressed; }
            set
            {
                _IsOkButtonPressed = value;
                OnPropertyChanged("IsOkButtonPressed");
            }
        }

        #endregion

        #region Methods
        public void Close()
        {
            // Copying to a local before invoking means a subscriber removed between the null check
            // and the call cannot cause a null invocation.
            var handler = RequestClose;
            handler?.Invoke();
        }
        public void CheckPrintTicket()
        {
            try
            {
                // Does nothing when no main view model is set.
                CurrentMainViewModel?.CheckPrintTicket();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CheckPrintTicket");
            }
        }

        private void AddItemToCart()
        {
            try
            {
                // Each guard returns silently, so pressing OK with no main view model or no
                // calculation page closes the popup without adding anything.
                if (CurrentMainViewModel == null) { return; }
                if (CurrentMainViewModel.CalculationPageViewModel == null) { return; }

                // A blank amount adds nothing.
                if (String.IsNullOrEmpty(Amount)) { return; }
                if (String.IsNullOrWhiteSpace(Amount)) { return; }

                // Both '.' and ',' are mapped to the separator returned by DecimalSeparator, so
                // "12,50" and "12.50" are treated the same; input such as "1.234,50" ends up with
                // two separators before IsNum sees it.
                string AmountConverted = Amount.Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());
                // Only the success flag is used; the decimal below is parsed again from the same
                // converted text.
                if (!IsNum(AmountConverted, out double AmountNum)) { return; }

                Decimal AddAmount = Convert.ToDecimal(AmountConverted);

                // The description is built from two translated labels and is reused as the item
                // name.
                var tag = new Models.AddedArticleTag() { Discription = $"{Translate("BTNADD")} {Translate("lblcoupon")}" };
                // The line is fixed at quantity 1, with zero VAT, no discount and no quantity
                // editing, and it carries the note and a back-reference to this view model.
                var newArticle = new AddedPosItemCustomControl()
                {
                    IsItemGiftCard = true,
                    IsAskPrice = false,
                    Tag = tag,
                    ItemName = tag.Discription,
                    ItemPrice = AddAmount,
                    ItemCurrency = ConnectedUser.Currency,
                    DataContext = CurrentMainViewModel,
                    ItemPriceExVat = Decimal.Zero,
                    Vat = Decimal.Zero,
                    QuantityText = "1",
                    IsDiscountButtonEnabled = false,
                    IsQuantityEditable = false,
                    IsAddCoupon = false,
                    CouponFormUserControlViewModel = this,
                    ItemNote = Note,
                    RevenueId = 1
                };

                // The backing collection is created on first use, so the first item of an empty
                // cart can be added.
                if (CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem == null) { CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem = new ObservableCollection<AddedPosItemCustomControl>(); }

                CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem.Add(newArticle);
                // The same collection is assigned back through the property and totals are
                // refreshed, so the calculation page updates after the add.
                CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem = CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem;

                CurrentMainViewModel.CalculationPageViewModel.RefreshTotalAmounts();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "AddItemToCart");
            }
        }
        #endregion

        #region Commands

        #region CloseCommand
        ICommand closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                return closeCommand ?? (closeCommand = new CommandHandler(
                  param =>
                  {
                      OnPopupClose(param);
                      return;
                  },
                  true));
            }
        }
        private void OnPopupClose(object parameter)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "OnPopupClose");
            }
        }
        #endregion

        #region OkCommand
        ICommand okCommand;
        public ICommand OkCommand
        {
            get
            {
                return okCommand ?? (okCommand = new CommandHandler(
                  param =>
                  {
                      // Order matters: the flag is set, RequestClose listeners run, and only then
                      // is the line added to the cart.
                      IsOkButtonPressed = true;

                      Close();

                      AddItemToCart();
                  },
                  true));
            }
        }
        #endregion

        #endregion
    }
}
