/*
 * Lets a member change the options on an existing subscription: one list shows the options they
 * already pay for, the other shows options of the subscription they do not have yet. The
 * constructor fills both lists from the shared MemberChoice.GlobalValues state. Each selection
 * handler stores its selection in addOptions or removeOptions and rebuilds txtOverview from both.
 * The Next command writes additions and removals to a MemberSubscription loaded by id, then shows
 * a prompt whose answer goes to ExitForm. ExitForm clears the shared state and empties the
 * navigation history.
 */
using Drabezo.TorveNo.BusinessLayer;
using ClubTablet.Base;
using ClubTablet.Customs;
using ClubTablet.Helpers;
using ClubTablet.Models;
using ClubTablet.Utilities;
using ClubTablet.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using InputType = ClubTablet.Helpers.InputType;

namespace ClubTablet.ViewModels
{
    /// <summary>
    /// Reads and clears MemberChoice.GlobalValues, so CurrentMemberSub and CurrentMember must be
    /// set before this view model is created and used.
    /// </summary>
    public class UpgradeWindowViewModel : BaseViewModel
    {
        /// <summary>
        /// Descriptions of every non-null option the member already has, including zero-amount
        /// ones. filloptions uses them to hide owned options from lstbxCurrentOptions, and the
        /// removal handler joins them for the overview.
        /// </summary>
        private List<string> Currentoptions;
        public UpgradeWindowViewModel()
        {
            // Runs at construction, so a missing CurrentMemberSub surfaces as an exception passed
            // to HandleGeneralError rather than a throw from the constructor.
            filloptions();
            

        }

        #region Properties
        private ObservableCollection<SubscriptionOptionModel> _lstbxAvailableOptions;
        /// <summary>
        /// Filled with the member's existing options whose Amount is above zero; entries carry the
        /// member option in opt1, and selecting one marks it for removal.
        /// </summary>
        public ObservableCollection<SubscriptionOptionModel> lstbxAvailableOptions
        {
            get { return _lstbxAvailableOptions; }

            set
            {
                _lstbxAvailableOptions = value;
                OnPropertyChanged(nameof(lstbxAvailableOptions));
            }
        }

        private ObservableCollection<SubscriptionOptionModel> _lstbxAvailableOptionsSelectedItems;
        /// <summary>
        /// btnNext_Click deletes each option in this collection; null or empty means nothing is
        /// removed.
        /// </summary>
        public ObservableCollection<SubscriptionOptionModel> lstbxAvailableOptionsSelectedItems
        {
            get { return _lstbxAvailableOptionsSelectedItems; }

            set
            {
                _lstbxAvailableOptionsSelectedItems = value;
                OnPropertyChanged(nameof(lstbxAvailableOptionsSelectedItems));
            }
        }

        private ObservableCollection<SubscriptionOptionModel> _lstbxCurrentOptions;
        /// <summary>
        /// Filled with subscription options the member does not have yet; entries carry the option
        /// in opt, and selecting one marks it for addition.
        /// </summary>
        public ObservableCollection<SubscriptionOptionModel> lstbxCurrentOptions
        {
            get { return _lstbxCurrentOptions; }

            set
            {
                _lstbxCurrentOptions = value;
                OnPropertyChanged(nameof(lstbxCurrentOptions));
            }
        }

        private ObservableCollection<SubscriptionOptionModel> _lstbxCurrentOptionsSelectedItems;
        /// <summary>
        /// When null, btnNext_Click skips the whole addition step; when empty, CurrentOptions is
        /// reset to an empty list.
        /// </summary>
        public ObservableCollection<SubscriptionOptionModel> lstbxCurrentOptionsSelectedItems
        {
            get { return _lstbxCurrentOptionsSelectedItems; }

            set
            {
                _lstbxCurrentOptionsSelectedItems = value;
                OnPropertyChanged(nameof(lstbxCurrentOptionsSelectedItems));
            }
        }

        /// <summary>
        /// Last selections from the two selection handlers, kept so that either handler can rebuild
        /// the overview with both lists.
        /// </summary>
        private List<SubscriptionOption>addOptions;
        private List<SubscriptionOption> removeOptions;

        private string _txtOverview = string.Empty;
        /// <summary>
        /// Text produced by BuildSubscriptionOverviewMessage, replaced whenever either list's
        /// selection changes.
        /// </summary>
        public string txtOverview
        {
            get { return _txtOverview; }
            set
            {
                _txtOverview = value;
                OnPropertyChanged(nameof(txtOverview));
            }
        }



        #endregion

        #region Methods
        /// <summary>
        /// Builds both lists from scratch each call, replacing the collections so bindings see new
        /// instances.
        /// </summary>
        private void filloptions()
        {
            try
            {
                Currentoptions = new List<string>();
                lstbxAvailableOptions = new ObservableCollection<SubscriptionOptionModel>();
                

                // Every non-null option is recorded as owned, but only those with a positive
                // Amount become removable entries.
                foreach(MemberOption opt in MemberChoice.GlobalValues.CurrentMemberSub.Options)
                {
                    if(opt == null || opt.Option ==null)
                    {
                        continue;
                    }
                    Currentoptions.Add(opt.Option.Description);
                    if(opt.Amount > 0)
                    {
                        SubscriptionOptionModel model = new SubscriptionOptionModel();
                        // The amount is formatted with "0.##", so 12.50 shows as "Sauna  €12.5"
                        // and 10 as "€10".
                        model.Description = opt.Option.Description + "  €" + opt.Amount.ToString("0.##");
                        model.opt1 = opt;
                        lstbxAvailableOptions.Add(model);
                    }
                }
                lstbxCurrentOptions = new ObservableCollection<SubscriptionOptionModel>();
                // The sort key uses ?. so an option with a null Option sorts without throwing.
                foreach (SubscriptionOption opti in (MemberChoice.GlobalValues.CurrentMemberSub.Subscription.GetOptions().OrderBy(t => t.Option?.Description)))
                {
                    // Ownership is matched by description text, not by id, so any subscription
                    // option whose description equals an owned one is hidden.
                    if (Currentoptions.Contains(opti.Option.Description))
                    {
                        continue;
                    }

                    if (string.IsNullOrWhiteSpace(opti?.Option?.Description))
                    {
                        continue;
                    }

                    // Options whose description contains "Student" are hidden only for members
                    // older than 25; a member aged exactly 25 still sees them.
                    if (opti.Option.Description.Contains("Student") && MemberChoice.GlobalValues.CurrentMember.Age > 25)
                    {
                        continue;
                    }
                    SubscriptionOptionModel optiondisplay = new SubscriptionOptionModel();
                    // Price is the fixed Amount when HasAmount is set, otherwise a percentage of
                    // the base amount from get_Amount(false); for example a base of 40 with
                    // Percentage 25 gives 40 × 0.25 = 10, shown as "€10".
                    optiondisplay.Description = opti.Option.Description + "  €" + ((opti.HasAmount ? opti.Amount : (MemberChoice.GlobalValues.CurrentMemberSub.Subscription.get_Amount(false) * (opti.Percentage / 100M)))).ToString("0.##");
                    optiondisplay.opt = opti;
                    lstbxCurrentOptions.Add(optiondisplay);
                    
                }

            }
            catch (Exception x)
            {
                // Any failure, including a missing subscription, stops filling here, leaving the
                // lists as far as they got.
                HandleGeneralError(x, "filloptions");
            }
        }

        /// <summary>
        /// Handler for MyDialogViewModel.LastPromptvalue; the dialog passes the user's reply as a
        /// string.
        /// </summary>
        private void ExitForm(string returnvalue = null)
        {
            try
            {
                if (CurrentMainViewModel == null)
                {
                    return;
                }

                // Unsubscribing before the reply check means a declined prompt also detaches the
                // handler, so a later unrelated prompt will not trigger this exit.
                MyDialogViewModel.LastPromptvalue -= ExitForm;

                // A reply of "False" (the No answer of an OkNok prompt) keeps the form open with
                // its state intact.
                if (returnvalue == "False")
                {
                    return;
                }

                // Navigation and the shared state belong to the UI, so the cleanup is run through
                // the application dispatcher.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Clear runs before the reference is dropped so anything still holding the old
                    // GlobalValues object sees it emptied.
                    MemberChoice.GlobalValues.Clear();
                    MemberChoice.GlobalValues = null;

                    // Steps back to the first journal entry, then removes back entries until
                    // RemoveBackEntry returns null, leaving an empty history.
                    if (CurrentMainViewModel.NavigationService.CanGoBack || CurrentMainViewModel.NavigationService.CanGoForward)
                    {
                        while (CurrentMainViewModel.NavigationService.CanGoBack)
                        {
                            CurrentMainViewModel.NavigationService.GoBack();

                        }
                        var v = CurrentMainViewModel.NavigationService.RemoveBackEntry();

                        while (v != null)
                        {
                            v = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                        }
                    }
                });
            }
            catch (Exception x)
            {
                HandleGeneralError(x, "ExitForm");
            }
        }
        #endregion Methods

        #region Commands

        private ICommand _HomeCommand;
        /// <summary>
        /// Each command is created on first access and cached in its backing field, so bindings
        /// always get the same instance.
        /// </summary>
        public ICommand HomeCommand => _HomeCommand ?? (_HomeCommand = new CommandHandler(delegate (object param)
        {
            btnHome_Click();
        }, true));

        private ICommand _BackCommand;
        public ICommand BackCommand => _BackCommand ?? (_BackCommand = new CommandHandler(delegate (object param)
        {
            btnBack_Click();
        }, true));

        private ICommand _NextCommand;
        public ICommand NextCommand => _NextCommand ?? (_NextCommand = new CommandHandler(delegate (object param)
        {
            btnNext_Click();
        }, true));

        /// <summary>
        /// ExitForm is attached before the OkNok prompt is shown so it receives the user's answer.
        /// </summary>
        private void btnHome_Click()
        {
            try
            {
                MyDialogViewModel.LastPromptvalue += ExitForm;
                MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("AreYouSureClose", GlobalValues.GlobalLanguage), "", "", InputType.OkNok);
            }
            catch (Exception x)
            {
                HandleGeneralError(x, "btnHome_Click");
            }
        }


        /// <summary>
        /// Plain back navigation; selections and shared state are left unchanged.
        /// </summary>
        private void btnBack_Click()
        {
            try
            {
                if (CurrentMainViewModel == null)
                {
                    return;
                }
                CurrentMainViewModel.NavigationService.GoBack();
            }
            catch (Exception x)
            {
                HandleGeneralError(x, "btnBack_Click");
            }
        }

        /// <summary>
        /// Applies additions first and removals second, then confirms and navigates; a failure at
        /// any step skips the remaining steps through HandleGeneralError.
        /// </summary>
        private void btnNext_Click()
        {
            try
            {
                Subscription Sub = MemberChoice.GlobalValues.CurrentMemberSub.Subscription;
                // Sub is the in-memory subscription definition used for pricing; sub is a fresh
                // MemberSubscription loaded by id, and all writes go through it.
                MemberSubscription sub = new MemberSubscription(TorveNoUtility.user, MemberChoice.GlobalValues.CurrentMemberSub.Id);

                // The selected additions are always copied into CurrentOptions, even when the
                // subscription has no id yet.
                if (lstbxCurrentOptionsSelectedItems != null)
                {
                    List<SubscriptionOption> options = new List<SubscriptionOption>();
                    if (lstbxCurrentOptionsSelectedItems.Count > 0)

                    {
                        foreach (SubscriptionOptionModel model in lstbxCurrentOptionsSelectedItems)
                        {
                            options.Add(model.opt);
                        }
                        MemberChoice.GlobalValues.CurrentOptions = options;
                    }
                    else
                    {
                        MemberChoice.GlobalValues.CurrentOptions = new List<SubscriptionOption>();
                    }

                    if (MemberChoice.GlobalValues.CurrentMemberSub == null)
                    {
                        return;
                    }

                    // Only a stored subscription (Id above zero) has options written; otherwise
                    // the selection stays in CurrentOptions alone.
                    if (MemberChoice.GlobalValues.CurrentMemberSub.Id > 0)
                    {

                        decimal OptAmount = 0;
                        if (MemberChoice.GlobalValues.CurrentOptions != null)
                        {
                            foreach (SubscriptionOption opt in MemberChoice.GlobalValues.CurrentOptions)
                            {
                                // Same pricing rule as filloptions: a fixed Amount, or a
                                // percentage of get_Amount(false).
                                decimal optPrice = opt.HasAmount ? opt.Amount : (Sub.get_Amount(false) * (opt.Percentage / 100M));
                                sub.AddOption(optPrice, opt.OptionId, GlobalValues.CreatedBy, false);
                                OptAmount += optPrice;
                                // AddFutureOption receives this option's own amount. With amounts
                                // 5 and 3, the calls get 5 and then 3.
                                MemberChoice.GlobalValues.CurrentMember.Subscriptions.AddFutureOption(Sub.Id, opt.OptionId, optPrice, sub.BeginDate, GlobalValues.CreatedBy);
                            }
                        }

                        // The total passed to UpdateSubscription is the new option prices plus
                        // sub.OptionsAmount as sub holds it at this point; new options of 5 and 3
                        // with OptionsAmount 10 give 18.
                        OptAmount += sub.OptionsAmount;
                        sub.UpdateSubscription(sub.SubscriptionAmount,
                            OptAmount, sub.ProRataAmount,
                            sub.BeginDate, sub.EndDate, sub.Note, sub.Reference, sub.PayMethodId, GlobalValues.CreatedBy, sub.AutoExtend, sub.AutoEndDate, sub.MaxVisitsLeft, sub.ActionDiscount, sub.ActionId);

                    }
                }

                // Removals start from sub.OptionsAmount and subtract each removed option's stored
                // Amount, saving after every removal; from 18, removing 5 then 3 saves 13 and then
                // 10.
                if (lstbxAvailableOptionsSelectedItems != null && lstbxAvailableOptionsSelectedItems.Count>0)
                {
                    decimal OptAmount = 0;

                    OptAmount += sub.OptionsAmount;
                    foreach (SubscriptionOptionModel Optionmodel in lstbxAvailableOptionsSelectedItems)
                    {
                        sub.DeleteOption(Optionmodel.opt1.OptionId);
                        // Uses the Amount stored on the member option, not a price recalculated
                        // from a percentage.
                        OptAmount -= Optionmodel.opt1.Amount;
                        MemberChoice.GlobalValues.CurrentMember.Subscriptions.DeleteFutureOptions(Sub.Id, Optionmodel.opt1.OptionId, sub.BeginDate, GlobalValues.CreatedBy);
                        sub.UpdateSubscription(sub.SubscriptionAmount, OptAmount, sub.ProRataAmount, sub.BeginDate, sub.EndDate, sub.Note, sub.Reference, sub.PayMethodId, GlobalValues.CreatedBy, sub.AutoExtend, sub.AutoEndDate, sub.MaxVisitsLeft, sub.ActionDiscount, sub.ActionId);
                    }

                }
                // ExitForm handles the reply to this Ok prompt and clears shared state unless the
                // reply is "False".
                MyDialogViewModel.LastPromptvalue += ExitForm;
                MyDialogViewModel.Prompt("Subscription: " + MemberChoice.GlobalValues.CurrentMemberSub.Subscription.Description + " updated" , "", "", InputType.Ok);
                if (CurrentMainViewModel != null)
                {
                    // MemberChoice is constructed with false and pushed as the next page.
                    CurrentMainViewModel.NavigationService.Navigate(new MemberChoice(false));

                }

            }
            catch (Exception x)
            {
                HandleGeneralError(x, "btnNext_Click");
            }
        }
        #endregion Commands



        /// <summary>
        /// Maps the selected entries to their SubscriptionOption and stores them as addOptions,
        /// keeping the last removeOptions for the overview.
        /// </summary>
        public void lstbxCurrentOptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try 
            {
                if (lstbxCurrentOptionsSelectedItems == null)
                {
                    return;
                }

                List<SubscriptionOption> selectedoptions = lstbxCurrentOptionsSelectedItems.Cast<SubscriptionOptionModel>().ToList().Select(t => t.opt).ToList();
                addOptions = selectedoptions;

                MemberSubscription sub = MemberChoice.GlobalValues.CurrentMemberSub;
                string subPeriod = LSAboConversion.PeriodNotation(sub.BeginDate, sub.EndDate);

                // This header string fills the options slot of the overview; a subscription "Gold"
                // with a total of 45 gives "Gold (€45/" followed by the period notation and ")".
                string currentOptionsDescriptions = sub.Subscription.Description + " " +
                    string.Format("(€{0:0.##}/{1})",
                        sub.TotalAmount,
                        subPeriod);
                txtOverview = BuildSubscriptionOverviewMessage(sub, currentOptionsDescriptions, addOptions, removeOptions);
            }
            catch (Exception x)
            {
                HandleGeneralError(x, "lstbxCurrentOptions_SelectionChanged");
            }
        }

        /// <summary>
        /// Builds the removal list and the overview; the current-options text is the joined owned
        /// descriptions from Currentoptions.
        /// </summary>
        public void lstbxvailableOptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (lstbxAvailableOptionsSelectedItems == null)
                {
                    return;
                }
                string proRateString;

                if (Currentoptions.Any())
                {
                    // string.Join never returns null here, so the ?? fallback does not change the
                    // result.
                    proRateString = string.Join(", ", Currentoptions) ?? "";
                }
                else
                {
                    proRateString = string.Empty;
                }
                var sub = MemberChoice.GlobalValues.CurrentMemberSub;

                // Pairs every selected entry with every option in the subscription's option list
                // for GlobalValues.currentOwner and keeps pairs with equal OptionId. An entry with
                // no match adds nothing; one with several matches adds each, and prices then come
                // from the subscription's list.
                List<SubscriptionOption> selectedRemoveddoptions = lstbxAvailableOptionsSelectedItems.Cast<SubscriptionOptionModel>()
          .SelectMany(model => sub.Subscription.get_OptionList(GlobalValues.currentOwner), (model, opt) => new { model, opt })
          .Where(c => c.opt.OptionId == c.model.opt1.OptionId)
          .Select(c => c.opt)
          .ToList();
                removeOptions = selectedRemoveddoptions;

                txtOverview = BuildSubscriptionOverviewMessage(sub, proRateString, addOptions, removeOptions);

            }
            catch (Exception x)
            {
                HandleGeneralError(x, "lstbxvailableOptions_SelectionChanged");
            }
        }


        /// <summary>
        /// Reads only its arguments and the subscription passed in, so both selection handlers can
        /// call it with their own header text.
        /// </summary>
        public string BuildSubscriptionOverviewMessage(MemberSubscription currentSub, string currentOptionsDescriptions, List<SubscriptionOption> addOptions, List<SubscriptionOption> removeOptions)
        {

            // Get subscription details
            string subPeriod = LSAboConversion.PeriodNotation(currentSub.BeginDate, currentSub.EndDate);
            // The text "options" line appears only for a non-empty string; each added option
            // becomes a "+" line and each removed one a "-" line, showing its Amount with "0.##".
            decimal totalAmount = currentSub.TotalAmount;

            // Build current options description text
            string currentOptionsDescriptionText = (currentOptionsDescriptions != null && currentOptionsDescriptions.Any())
                ? "Huidige Opties: " + string.Join(", ", new[] { currentOptionsDescriptions }) + Environment.NewLine
                :string.Empty;

            // Add new options
            string addedOptionsText = (addOptions != null && addOptions.Any())
             ? "+" + string.Join(Environment.NewLine + "+", addOptions.Select(o => $"{o.Option.Description} ( €{o.Amount:0.##} )")) + Environment.NewLine
                : string.Empty;

            // Remove options
            string removedOptionsText = (removeOptions != null && removeOptions.Any())
                ? "-" + string.Join(Environment.NewLine + "-", removeOptions.Select(o => $"{o.Option.Description} ( €{o.Amount:0.##} )")) + Environment.NewLine
                : string.Empty;
            // Each list's value comes from LSAboConversion.OptionsSummary for the subscription; a
            // null or empty list counts as zero.
            decimal optionsaddedamount = (addOptions != null && addOptions.Any())?(LSAboConversion.OptionsSummary(currentSub.Subscription,addOptions)):decimal.Zero;
            decimal optionsremovedamount = (removeOptions != null && removeOptions.Any())?(LSAboConversion.OptionsSummary(currentSub.Subscription,removeOptions)):decimal.Zero; 

            // For example a total of 45, added options summing to 10 and removed ones to 5 give 45
            // + 10 − 5 = 50.
            decimal FinalAmount = totalAmount + optionsaddedamount - optionsremovedamount;
            // Build final message
            string message =
                $"Huidig abo: " + currentSub.Subscription.Description
                + " " +
                $"(€{totalAmount:0.##}/{subPeriod})"
                +
                $"{Environment.NewLine}" +
                currentOptionsDescriptionText +
                addedOptionsText+
                removedOptionsText +
                $"€{FinalAmount:0.##}/{subPeriod}";

            // Layout: header line with total and period, optional options line, "+" lines, "−"
            // lines, then the final amount per period.
            return message;

        }
}
}
