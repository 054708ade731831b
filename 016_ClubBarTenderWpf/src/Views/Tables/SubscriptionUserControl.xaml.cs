/*
 * Code-behind for a view backed by a SubscriptionViewModel, which reacts to clicks on subscription
 * tiles. Clicking an existing subscription does nothing if the calculation page already holds an
 * item for it. Otherwise it makes sure a member is checked in, falling back to a configured
 * default member id, and then opens a reminder popup for that subscription. Clicking the add tile
 * runs the main view model's AddSubscriptionCommand. Any exception from either handler goes to
 * HandleGeneralError.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.ViewsModel.Tables;
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;

namespace Club_BarTender_Wpf.Views.Tables
{
    public partial class SubscriptionUserControl : BaseUserControl
    {
        public SubscriptionUserControl()
        {
            InitializeComponent();
            DataContext = new SubscriptionViewModel();
        }

        /// <summary>
        /// Returns null if DataContext has been replaced with anything other than a
        /// SubscriptionViewModel.
        /// </summary>
        public SubscriptionViewModel viewModel => DataContext as SubscriptionViewModel;
        private void SubscriptionTemplate_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender is System.Windows.Controls.Border b)
                {
                    if (b.DataContext is MemberSubscriptionModel subscriptionModel)
                    {
                        // An item is treated as already added when its PaySequenceNo equals the
                        // subscription's Id. For example, with subscription Id 42 already present,
                        // a second click on that tile opens nothing.
                        foreach (var addedPosItem in CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem)
                        {
                            if (addedPosItem != null && addedPosItem.PaySequenceNo == subscriptionModel.MemberSubscription.Id)
                                return;
                        }
                        // With no member selected, the "bar_default_member_id" parameter must
                        // parse as an int. If it is missing or not numeric, the click is dropped
                        // with no popup.
                        if (CurrentMainViewModel.mMember == null)
                        {
                            var memberId = 0;
                            if (int.TryParse(GetParameterValue("bar_default_member_id"), out memberId))
                                CurrentMainViewModel.CheckIn(memberId.ToString(), true, false, true);
                            else return;
                        }
                        // The reminder control is built from the tile's MemberSubscription, not
                        // from the whole tile model.
                        var SubscriptionReminder = new SubscriptionReminderUserControl(subscriptionModel.MemberSubscription);
                       

                        CurrentMainViewModel?.ShowPopUp(Translate("lblRemainder"), SubscriptionReminder, true, true, viewModel);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(SubscriptionTemplate_MouseDown));
            }
        }

        private void AddSubscriptionTemplate_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender is System.Windows.Controls.Border b)
                {
                    // Only tiles flagged IsAddButton react; any other tile bound to this handler
                    // is ignored.
                    if (b.DataContext is MemberSubscriptionModel subscriptionModel && subscriptionModel.IsAddButton)
                    {
                        CurrentMainViewModel?.AddSubscriptionCommand?.Execute(null);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(AddSubscriptionTemplate_MouseDown));
            }
        }
    }
}
