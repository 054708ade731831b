/*
 * Lets the user enter an amount to pay against a member subscription's remaining balance, capped
 * at that remainder. On OK it adds a subscription line to the calculation page's added articles.
 * The constructor sets the cap and prefills the amount from the rounded Remainder, and the
 * Reminder setter enforces the cap on every assignment. Ok builds the line, refreshes totals,
 * recolors the buttons of a SubscriptionViewModel held in GenericPopUp.Tag, and closes the popup.
 */
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Club_BarTender_Wpf.ViewsModel.Tables
{
    public class SubscriptionReminderUserControlViewModel : BaseViewModel
    {
        private MemberSubscription lMemberSubscription;
        private decimal maxAmount;
        private ICommand closeCommand;
        private ICommand okCommand;
        private ICommand clearAmount;
        private string reminder = string.Empty;

        public string Reminder
        {
            get => reminder;
            set
            {
                reminder = value;
                // Text that parses to more than maxAmount is replaced by maxAmount converted to a
                // string, so with a cap of 25.50, typing 30 falls back to 25.50. Text that does
                // not parse, including empty text, is kept unchanged.
                if (decimal.TryParse(value, out decimal identAmount) && identAmount > maxAmount)
                {
                    reminder = Convert.ToString(maxAmount);
                }
                OnPropertyChanged(nameof(Reminder));
            }
        }
        public SubscriptionReminderUserControlViewModel(MemberSubscription memberSubscription )
        {
            lMemberSubscription = memberSubscription;
            // With a null subscription, maxAmount stays 0 and Reminder stays empty. Ok then only
            // closes the popup.
            if (lMemberSubscription != null)
            {
                maxAmount = ConnectedUser.RoundMoneyNoRule(lMemberSubscription.Remainder);
                Reminder = ConnectedUser.RoundMoneyNoRule(lMemberSubscription.Remainder).ToString();
            }
        }
        public ICommand CloseCommand => closeCommand ??= new CommandHandler((param) =>
        {
            HidePopUp();
        }, true);
        public ICommand OkCommand => okCommand ??= new CommandHandler((param) =>
        {
            Ok();
        }, true);
        public void Ok()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }

                if (CurrentMainViewModel == null)
                {
                    return;
                }
                if (CurrentMainViewModel.CalculationPageViewModel == null)
                {
                    return;
                }
                // Records this action's time on the main view model before the line is built.
                CurrentMainViewModel.mLastActionTimeStamp = DateTime.Now;

                if (lMemberSubscription != null)
                {
                    AddedArticleTag secondTag = new AddedArticleTag()
                    {
                        Discription = lMemberSubscription.Subscription.Description,
                        AddedSubItems = 0,
                        AddedSubItemslist = null

                    };

                    // Decimal.Parse(Reminder) throws on empty or non-numeric text, for example
                    // after ClearAmount. The catch below then handles it and HidePopUp is skipped.
                    // The ex-VAT price divides out the VAT rate: 121 with a rate of 21 gives 121 *
                    // 100 / 121 = 100.
                    AddedPosItemCustomControl lAddedpositem = new AddedPosItemCustomControl()
                    {
                        ItemId = 0,
                        PaySequenceNo = lMemberSubscription.Id,
                        ItemInfo = null,
                        RevenueId = lMemberSubscription.Subscription.RevenueId,
                        Revenue = lMemberSubscription.Subscription.Revenue,
                        SubstractStock = false,
                        IsDiscountButtonEnabled = false,
                        SequenceNo = 0,
                        IsAskPrice = false,
                        Tag = secondTag,
                        IsQuantityEditable = false,
                        ItemName = lMemberSubscription.Subscription.Description,
                        ItemPrice = Decimal.Parse(Reminder),
                        ItemCurrency = lMemberSubscription.Currency,
                        Vat = (decimal)lMemberSubscription.Subscription.Vat1,
                        ItemPriceExVat = Decimal.Parse(Reminder) * 100 / (100 + (decimal)lMemberSubscription.Subscription.Vat1),
                        QuantityText = "1", // zou 0 moeten zijn maar achter de schermen moet wel 1 zijn
                        IsSubscription = true,
                    };

                    // A collection is created when none exists, so the add below always has a
                    // target.
                    if (CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem == null)
                    {
                        CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem = new ObservableCollection<AddedPosItemCustomControl>();
                    }
                    CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem.Add(lAddedpositem);
                    CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem = CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem;
                    // Totals are recalculated after the line is added, so they include the
                    // subscription amount.
                    CurrentMainViewModel.CalculationPageViewModel.RefreshTotalAmounts();

                    // When the popup's Tag holds the subscription list view model, its entries
                    // matching lines now in the article list are marked selected.
                    if (GenericPopUp.Tag != null)
                    {
                        if (GenericPopUp.Tag is SubscriptionViewModel lpopupVM)
                        {
                            lpopupVM.ColorSubscriptionButtons();
                        }
                    }
                }


                HidePopUp();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, MethodBase.GetCurrentMethod()?.Name);
            }
        }
        public ICommand ClearAmount => clearAmount ??= new CommandHandler((param) =>
        {
            Reminder = string.Empty;
        }, true);
    }
}
