/*
 * Records the current member's subscriptions, options, intro fee and note, then collects payment
 * by card terminal, by QR dialog or at the desk. The pay-method commands set
 * GlobalValues.PayNowMethod and the paywithqr flag. The Next command runs AddSubContract,
 * AddBlocked and the terminal call on a BackgroundWorker, then either runs HandlePayment or opens
 * the OnlinePayment dialog when QR was chosen. The subsadded, blockadded and taskfinished flags
 * let a repeated Next press skip finished work, so a rejected or timed-out card payment can be
 * retried without adding records twice. All data comes from the shared GlobalValues session, and
 * labels are updated from worker threads through the application dispatcher.
 */
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLPos;
using ClubTablet.Base;
using ClubTablet.Customs;
using ClubTablet.Helpers;
using ClubTablet.Utilities;
using ClubTablet.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Cache;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using static ClubTablet.Utilities.TorveNoUtility;
using PayMethod = ClubTablet.Helpers.PayMethod;
using PayMethods = ClubTablet.Helpers.PayMethods;

namespace ClubTablet.ViewModels;
// Inside the namespace, so GlobalValues names the shared session before the type of that name.
using static ClubTablet.Views.MemberChoice;

public class PaymentViewModel : Base.BaseViewModel
{
    /// <summary>
    /// Sets up the screen from the session amount: with nothing due it finishes right away, and
    /// otherwise it waits for a pay method. The exit timer is created here but runs only after
    /// payment handling ends.
    /// </summary>
    public PaymentViewModel()
    {
        timer = new DispatcherTimer();
        timer.Interval = TimeSpan.FromMinutes(2);
        timer.Tick += Timer_Tick;

        // The 0.## format drops trailing zeros, so 49.5 shows as €49.5 and 50 shows as €50.
        PaymentLabelContent = $"{Utilities.Translate.TranslateCodeBehind("AmountToPay", GlobalValues.GlobalLanguage)}: €{GlobalValues.totalamountpaynow:0.##}" + Environment.NewLine;
        // A zero amount skips the method choice and goes straight to block updates and
        // HandlePayment. If HandlePayment leaves taskfinished set, a later Next press calls
        // ExitForm instead of adding subscriptions.
        if (GlobalValues.totalamountpaynow == 0)
        {
            GlobalValues.CreatedMembers.Clear();
            AddPDF();
            AddBlocked();
            HandlePayment();
            PaymentLabelContent += Utilities.Translate.TranslateCodeBehind("AboSuccesfullyAdded", GlobalValues.GlobalLanguage) + Environment.NewLine;
            btnNextVisibility = Visibility.Visible;
            if (GlobalValues.IsNewMember)
                btnAddMonthVisibility = Visibility.Visible;
            timer.Start();
        }
        else
        {
            PaymentLabelContent += Utilities.Translate.TranslateCodeBehind("ChoosePayment", GlobalValues.GlobalLanguage) + Environment.NewLine;
            if (GlobalValues.IsNewMember)
                btnAddMonthVisibility = Visibility.Visible;
        }

        NextLabelContent = Utilities.Translate.TranslateCodeBehind("NextLabel", GlobalValues.GlobalLanguage);
    }

    //Vars
    private List<int> paynowabo = new List<int>();
    /// <summary>
    /// Set once payment handling completes; while it is set, the pay-method buttons do nothing and
    /// Next exits. HandlePayment clears it again after a timeout or reject so that Next retries.
    /// </summary>
    private bool taskfinished = false;
    private bool pdfadded = false;
    /// <summary>
    /// Set at the end of AddSubContract so that a retried Next press does not create the records
    /// again.
    /// </summary>
    private bool subsadded = false;
    /// <summary>
    /// Set once AddBlocked has run, so block changes are applied once per screen.
    /// </summary>
    private bool blockadded = false;
    private bool paylater = false;
    /// <summary>
    /// Set only by the QR button; it skips the terminal call and HandlePayment in DoWork, so that
    /// the completion handler can open the dialog instead.
    /// </summary>
    private bool paywithqr = false;
    /// <summary>
    /// Set only when the QR dialog reports success, so HandlePayment writes the success line
    /// instead of the desk message.
    /// </summary>
    private bool paywithqrsucceeded = false;

    /// <summary>
    /// Exits the screen two minutes after payment handling ends. It is set to null on tick, on exit
    /// and on the free-month page, so every later Start must tolerate null.
    /// </summary>
    private DispatcherTimer timer;

    #region StringProperties

    private string _NextLabelContent = "";

    public string NextLabelContent
    {
        get { return _NextLabelContent; }
        set { _NextLabelContent = value; OnPropertyChanged(); }
    }

    private Visibility _btnNextVisibility = Visibility.Collapsed;

    /// <summary>
    /// Starts Collapsed; shown once a pay method is chosen or when nothing is due.
    /// </summary>
    public Visibility btnNextVisibility
    {
        get { return _btnNextVisibility; }
        set { _btnNextVisibility = value; OnPropertyChanged(); }
    }

    private Visibility _btnAddMonthVisibility;

    /// <summary>
    /// Shown only for new members, and after payment only when no free month has been added yet.
    /// </summary>
    public Visibility btnAddMonthVisibility
    {
        get { return _btnAddMonthVisibility; }
        set { _btnAddMonthVisibility = value; OnPropertyChanged(); }
    }

    private string _PaymentLabelContent = "";

    public string PaymentLabelContent
    {
        get { return _PaymentLabelContent; }
        set { _PaymentLabelContent = value; OnPropertyChanged(); }
    }

    private Visibility _btnBackVisibility;

    /// <summary>
    /// Set Hidden once payment handling ends, so the screen can then only be left through Next or
    /// the timer.
    /// </summary>
    public Visibility btnBackVisibility
    {
        get { return _btnBackVisibility; }
        set { _btnBackVisibility = value; OnPropertyChanged(); }
    }
    #endregion

    #region ButtonClick

    /// <summary>
    /// While payment is not finished, runs record creation and the payment step on a
    /// BackgroundWorker with the progress view shown. After taskfinished is set, the same button
    /// exits the screen.
    /// </summary>
    private void btnNext_Click()
    {
        try
        {
            // Cleared on every press, before either branch runs.
            GlobalValues.CreatedMembers.Clear();
            if (!taskfinished)
            {
                var bw = new BackgroundWorker();
                // Runs on a worker thread, so the UI updates made inside HandlePayment go through
                // the dispatcher.
                bw.DoWork += (c, d) =>
                {
                    AddSubContract();
                    // AddSubContract catches its own errors and leaves subsadded false, so a
                    // failure stops here before blocking or charging; the next press tries again.
                    if (!subsadded)
                        return;
                    AddPDF();
                    AddBlocked();
                    // Card path: the terminal connector gets the amount due plus TotalKorting. For
                    // example, 45 due with 5 korting sends 50. SendToTerminal then sends the
                    // trigger text to the terminal.
                    if (new List<PayMethod>() { PayMethod.Bancontact, PayMethod.CreditCard }.Contains(GlobalValues.PayNowMethod) && !paywithqr)
                    {
                        //Send amount to BC Kiosk
                        ClubTablet.Utilities.TorveNoUtility.BCConnector(GlobalValues.totalamountpaynow + GlobalValues.TotalKorting, GlobalValues.CurrentMember);
                        SendToTerminal();
                    }
                    // For QR, HandlePayment runs later in the completion handler, and only after
                    // the dialog reports success.
                    if (!paywithqr)
                        HandlePayment();
                };
                // Raised on the thread that started the worker (here the UI thread), so the modal
                // dialog can be shown directly.
                bw.RunWorkerCompleted += (c, d) =>
                {
                    CurrentMainViewModel?.HideProgressView();
                    if (paywithqr && subsadded)
                    {
                        List<int> aboids = null;
                        // When the subscription method is not a pay-now method, the dialog gets
                        // the ids of every record with Remainder > 0 that is not in paynowabo.
                        // Otherwise it gets null.
                        if (!PayMethods.PayNowMethods.Contains(GlobalValues.SubPayMethod))
                        {
                            aboids = new List<int>();
                            foreach (MemberSubscription abo in GlobalValues.CurrentMember.Subscriptions.Items.Where(t => t.Remainder > 0 && !paynowabo.Contains(t.Id)))
                            {
                                aboids.Add(abo.Id);
                            }
                        }
                        OnlinePayment onlinePayment = new OnlinePayment(aboids);
                        onlinePayment.ShowDialog();
                        if (onlinePayment.paymentsucceeded)
                        {
                            paywithqrsucceeded = true;
                            HandlePayment();
                        }
                    }
                };
                // Shown before the worker starts and hidden in the completion handler on both
                // paths.
                CurrentMainViewModel?.ShowProgressView();
                bw.RunWorkerAsync();
            }
            else
                ExitForm();
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex);
        }
    }

    /// <summary>
    /// Asks for confirmation and attaches ExitForm to the prompt result. ExitForm detaches itself
    /// on its first call, and a "False" answer keeps the screen open.
    /// </summary>
    private void btnBack_Click()
    {
        try
        {
            MyDialogViewModel.Prompt($"{Utilities.Translate.TranslateCodeBehind("AreYouSureClose", GlobalValues.GlobalLanguage)}", "", "", ClubTablet.Helpers.InputType.OkNok);
            MyDialogViewModel.LastPromptvalue += ExitForm;
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex);
        }
    }

    /// <summary>
    /// Detaches ExitForm from any open back prompt and stops the exit timer, so neither clears the
    /// session while the free-month page is shown.
    /// </summary>
    private void btnMonth_Click()
    {
        try
        {
            MyDialogViewModel.LastPromptvalue -= ExitForm;
            Application.Current.Dispatcher.Invoke(() => { timer?.Stop(); timer = null; });
            CurrentMainViewModel.NavigationService.Navigate(new AddFreeMonth() { VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Center });
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex);
        }
    }
    #endregion

    #region Voids

    /// <summary>
    /// Creates the subscription records and picks a branch from the first option and first
    /// subscription id. It then adds the intro fee, the member note and an optional free month. The
    /// records are written only while subsadded is false, and subsadded is set at the end; an
    /// exception is reported and leaves the flag false.
    /// </summary>
    private void AddSubContract()
    {
        try
        {
            if (!subsadded)
            {
                bool allpaid = false;
                decimal d = 0;
                // A Cash subscription method takes the pay-now method unless that is Empty. For
                // example, Cash with a card pay-now method becomes the card method.
                if (GlobalValues.SubPayMethod == PayMethod.Cash)
                    GlobalValues.SubPayMethod = GlobalValues.PayNowMethod == PayMethod.Empty ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod;

                // The fixed-term branch needs at least one option whose first entry has OptionId
                // 1, the subscription method Cash or the card method tested here, and a first
                // subscription id from the listed six.
                if (GlobalValues.CurrentOptions.Count != 0 && (GlobalValues.SubPayMethod == PayMethod.Cash || GlobalValues.SubPayMethod == PayMethod.Bancontact) && GlobalValues.CurrentOptions[0].OptionId == 1 && new List<int>() { 37, 134, 87, 38, 135, 88 }.Contains(GlobalValues.CurrentSubs[0].Id))
                {
                    if (GlobalValues.CurrentSubs[0].Id == 37 || GlobalValues.CurrentSubs[0].Id == 134 || GlobalValues.CurrentSubs[0].Id == 87)
                    {
                        // Overwrites the first option's amount. The loop below uses this amount as
                        // the option price only when HasAmount is true.
                        GlobalValues.CurrentOptions[0].Amount = -20;
                        // Each of ids 37, 134 and 87 is replaced by subscription 37 before the
                        // records are written.
                        GlobalValues.CurrentSubs[0] = GetSubscription(37);

                        // For example, alloptionsprice 5 with contractduration 12 gives 60, which
                        // is passed to MemberOptions.
                        var OptionsToPay = GlobalValues.alloptionsprice * GlobalValues.contractduration;
                        var BeginOne = GlobalValues.subbegin;
                        // One year less one day: a start on the 10th ends on the 9th of the same
                        // month a year later.
                        var EndOne = BeginOne.AddYears(1).AddDays(-1);

                        foreach (var sub in GlobalValues.CurrentSubs.Where(t => t.SubscriptionType == SubType.Subscription))
                        {
                            // The first record written gets PayNowMethod unless that is Empty, and
                            // every later record gets SubPayMethod. Only the first record's id
                            // goes into paynowabo.
                            var paymethod = allpaid ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod != PayMethod.Empty ? GlobalValues.PayNowMethod : GlobalValues.SubPayMethod;
                            var result = GlobalValues.CurrentMember.Subscriptions.AddSubscription(sub.Id, GlobalValues.currentOwner, 792, new MemberOptions(OptionsToPay), 0, BeginOne, EndOne, "", "", (int)paymethod, GlobalValues.CreatedBy, true, null);
                            if (!allpaid)
                                paynowabo.Add(result.IdCreated);
                            allpaid = true;

                            foreach (var opt in GlobalValues.CurrentOptions)
                            {
                                // A percentage option costs periodprice × Percentage / 100, for
                                // example 40 × 25 / 100 = 10. Otherwise the option's own Amount is
                                // used.
                                var blockOptionPrice = opt.HasAmount == false ? GlobalValues.periodprice * opt.Percentage / 100 : opt.Amount;
                                GlobalValues.CurrentMember.Subscriptions.AddOption(result.IdCreated, GlobalValues.currentOwner, blockOptionPrice, opt.OptionId, GlobalValues.CreatedBy);
                            }
                        }
                    }
                    else if (GlobalValues.CurrentSubs[0].Id == 38 || GlobalValues.CurrentSubs[0].Id == 135 || GlobalValues.CurrentSubs[0].Id == 88)
                    {
                        GlobalValues.CurrentOptions[0].Amount = -20;
                        GlobalValues.CurrentSubs[0] = GetSubscription(38);

                        var OptionsToPay = GlobalValues.alloptionsprice * GlobalValues.contractduration;
                        var BeginOne = GlobalValues.subbegin;
                        // Two years less one day, the two-year counterpart of the branch above.
                        var EndOne = BeginOne.AddYears(2).AddDays(-1);

                        foreach (var sub in GlobalValues.CurrentSubs.Where(t => t.SubscriptionType == SubType.Subscription))
                        {
                            var paymethod = allpaid ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod != PayMethod.Empty ? GlobalValues.PayNowMethod : GlobalValues.SubPayMethod;
                            // Unlike the one-year branch, this records id 38 with price 1392
                            // whatever sub.Id is.
                            var result = GlobalValues.CurrentMember.Subscriptions.AddSubscription(38, GlobalValues.currentOwner, 1392, new MemberOptions(OptionsToPay), 0, BeginOne, EndOne, "", "", (int)paymethod, GlobalValues.CreatedBy, true, null);
                            if (!allpaid)
                                paynowabo.Add(result.IdCreated);
                            allpaid = true;

                            foreach (var opt in GlobalValues.CurrentOptions)
                            {
                                var blockOptionPrice = opt.HasAmount == false ? GlobalValues.periodprice * opt.Percentage / 100 : opt.Amount;
                                GlobalValues.CurrentMember.Subscriptions.AddOption(result.IdCreated, GlobalValues.currentOwner, blockOptionPrice, opt.OptionId, GlobalValues.CreatedBy);
                            }
                        }
                    }
                }
                else if (GlobalValues.CurrentSubs[0].Id == 370 || GlobalValues.CurrentSubs[0].Id == 372 || GlobalValues.CurrentSubs[0].Id == 373)
                {
                    DateTime Begin = GlobalValues.subbegin;
                    DateTime End = Begin.AddYears(1).AddDays(-1);
                    // Read before the replacement below, so this holds the DefaultCostTotal of the
                    // original subscription.
                    var SelectedOptions = GlobalValues.CurrentSubs[0].DefaultCostTotal;
                    switch (GlobalValues.CurrentSubs[0].Id)
                    {
                        case 370:
                            GlobalValues.CurrentSubs[0] = GetSubscription(37);
                            break;
                        case 372:
                            GlobalValues.CurrentSubs[0] = GetSubscription(134);
                            break;
                        case 373:
                            GlobalValues.CurrentSubs[0] = GetSubscription(87);
                            break;
                    }
                    // For example, a replacement DefaultCostTotal of 30 and an original total of
                    // 300 give 30 × 12 − 300 = 60.
                    var OptionsToPay = GlobalValues.CurrentSubs[0].DefaultCostTotal * 12 - SelectedOptions;
                    foreach (var sub in GlobalValues.CurrentSubs.Where(t => t.SubscriptionType == SubType.Subscription))
                    {
                        var paymethod = allpaid ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod != PayMethod.Empty ? GlobalValues.PayNowMethod : GlobalValues.SubPayMethod;
                        // Option amount is optionsprice × Quantity, less 5 % of it, less
                        // OptionsToPay. For example, 10 × 12 = 120, and 120 − 6 − 60 = 54.
                        MemberOptions options = new MemberOptions(GlobalValues.optionsprice * GlobalValues.currentsub.Quantity - GlobalValues.optionsprice * GlobalValues.currentsub.Quantity / 100 * 5 - OptionsToPay);
                        // The price is twelve times the replacement's DefaultCostTotal. Unlike the
                        // earlier branches, the last argument is the next day instead of null.
                        var result = GlobalValues.CurrentMember.Subscriptions.AddSubscription(sub.Id, GlobalValues.currentOwner, (GlobalValues.CurrentSubs[0].DefaultCostTotal * 12), options, 0, Begin, End, $"Extra Korting totaalBetaler!!", "", (int)paymethod, GlobalValues.CreatedBy, false, DateTime.Now.AddDays(1));
                        if (!allpaid)
                            paynowabo.Add(result.IdCreated);
                        allpaid = true;
                        foreach (var opt in GlobalValues.CurrentOptions)
                        {
                            // The option with Id 745 is booked at −OptionsToPay, for example −60;
                            // every other option gets the same amount as the MemberOptions above.
                            if (opt.Id == 745)
                                GlobalValues.CurrentMember.Subscriptions.AddOption(result.IdCreated, GlobalValues.currentOwner, -OptionsToPay, opt.OptionId, GlobalValues.CreatedBy);
                            else
                                GlobalValues.CurrentMember.Subscriptions.AddOption(result.IdCreated, GlobalValues.currentOwner, GlobalValues.optionsprice * GlobalValues.currentsub.Quantity - GlobalValues.optionsprice * GlobalValues.currentsub.Quantity / 100 * 5 - OptionsToPay, opt.OptionId, GlobalValues.CreatedBy);
                        }
                    }
                }
                else if (GlobalValues.CurrentSubs[0].Id == 374 || GlobalValues.CurrentSubs[0].Id == 375 || GlobalValues.CurrentSubs[0].Id == 376)
                {
                    DateTime Begin = GlobalValues.subbegin;
                    DateTime End = Begin.AddYears(2).AddDays(-1);
                    var SelectedOptions = GlobalValues.CurrentSubs[0].DefaultCostTotal;
                    switch (GlobalValues.CurrentSubs[0].Id)
                    {
                        case 374:
                            GlobalValues.CurrentSubs[0] = GetSubscription(38);
                            break;
                        case 375:
                            GlobalValues.CurrentSubs[0] = GetSubscription(135);
                            break;
                        case 376:
                            GlobalValues.CurrentSubs[0] = GetSubscription(88);
                            break;
                    }

                    // For example, 30 × 24 − 300 = 420.
                    var OptionsToPay = GlobalValues.CurrentSubs[0].DefaultCostTotal * 24 - SelectedOptions;
                    foreach (var sub in GlobalValues.CurrentSubs.Where(t => t.SubscriptionType == SubType.Subscription))
                    {
                        var paymethod = allpaid ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod != PayMethod.Empty ? GlobalValues.PayNowMethod : GlobalValues.SubPayMethod;
                        MemberOptions options = new MemberOptions(GlobalValues.optionsprice * GlobalValues.currentsub.Quantity - GlobalValues.optionsprice * GlobalValues.currentsub.Quantity / 100 * 5 - OptionsToPay);
                        // The note text here also carries the OptionsToPay value.
                        var result = GlobalValues.CurrentMember.Subscriptions.AddSubscription(sub.Id, GlobalValues.currentOwner, (GlobalValues.CurrentSubs[0].DefaultCostTotal * 24), options, 0, Begin, End, $"Extra Korting totaalBetaler!! {OptionsToPay}", "", (int)paymethod, GlobalValues.CreatedBy, false, DateTime.Now.AddDays(1));
                        if (!allpaid)
                            paynowabo.Add(result.IdCreated);
                        allpaid = true;
                        foreach (var opt in GlobalValues.CurrentOptions)
                        {
                            // The option with Id 6 gets −OptionsToPay. The other options also
                            // subtract TotalKorting, for example 120 − 6 − 420 − 10 = −316.
                            if (opt.Id == 6)
                                GlobalValues.CurrentMember.Subscriptions.AddOption(result.IdCreated, GlobalValues.currentOwner, -OptionsToPay, opt.OptionId, GlobalValues.CreatedBy);
                            else
                                GlobalValues.CurrentMember.Subscriptions.AddOption(result.IdCreated, GlobalValues.currentOwner, GlobalValues.optionsprice * GlobalValues.currentsub.Quantity - GlobalValues.optionsprice * GlobalValues.currentsub.Quantity / 100 * 5 - OptionsToPay - GlobalValues.TotalKorting, opt.OptionId, GlobalValues.CreatedBy);
                        }
                    }
                }
                else if (GlobalValues.CurrentOptions.Count != 0 && GlobalValues.CurrentOptions[0].OptionId == 1)
                {
                    if (GlobalValues.CurrentSubs[0].Id == 87 || GlobalValues.CurrentSubs[0].Id == 134)
                    {
                        var currentDate = GlobalValues.subbegin;
                        // Each pass writes the records for the period that starts at currentDate.
                        // currentDate then moves to the day after currentsub's computed end, so
                        // the loop ends only if CalculateEndDate moves forward. allpaid carries
                        // over between passes, so only the first period's record uses
                        // PayNowMethod, and none of these ids go into paynowabo.
                        while (currentDate < GlobalValues.subend)
                        {
                            foreach (var sub in GlobalValues.CurrentSubs.Where(t => t.SubscriptionType == SubType.Subscription))
                            {
                                var paymethod = allpaid ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod != PayMethod.Empty ? GlobalValues.PayNowMethod : GlobalValues.SubPayMethod;
                                MemberOptions options = new MemberOptions(GlobalValues.alloptionsprice);
                                // Ids 87 and 134 are recorded as 37. The price comes from
                                // currentsub, and the end date is the subscription's computed end
                                // truncated to the date.
                                var result = GlobalValues.CurrentMember.Subscriptions.AddSubscription(37, GlobalValues.currentOwner,
                                    GlobalValues.currentsub.get_Amount(true), options,
                                    0, currentDate, CleanDateTime(sub.CalculateEndDate(currentDate, GlobalValues.CurrentMember.OwnerId)).Date,
                                    "", "", (int)paymethod, GlobalValues.CreatedBy, true, null);
                                allpaid = true;

                                foreach (var opt in GlobalValues.CurrentOptions)
                                {
                                    var blockOptionPrice = opt.HasAmount == false ? GlobalValues.periodprice * opt.Percentage / 100 : opt.Amount;
                                    GlobalValues.CurrentMember.Subscriptions.AddOption(result.IdCreated, GlobalValues.currentOwner, blockOptionPrice, opt.OptionId, GlobalValues.CreatedBy);
                                }
                            }

                            currentDate = CleanDateTime(GlobalValues.currentsub.CalculateEndDate(currentDate, GlobalValues.CurrentMember.OwnerId));
                            currentDate = currentDate.Date.AddDays(1);
                        }
                    }
                    else if (GlobalValues.CurrentSubs[0].Id == 88 || GlobalValues.CurrentSubs[0].Id == 135)
                    {
                        var currentDate = GlobalValues.subbegin;
                        while (currentDate < GlobalValues.subend)
                        {
                            foreach (var sub in GlobalValues.CurrentSubs.Where(t => t.SubscriptionType == SubType.Subscription))
                            {
                                var paymethod = allpaid ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod != PayMethod.Empty ? GlobalValues.PayNowMethod : GlobalValues.SubPayMethod;
                                MemberOptions options = new MemberOptions(GlobalValues.alloptionsprice);
                                // Ids 88 and 135 are recorded as 38, with the same period stepping
                                // as above.
                                var result = GlobalValues.CurrentMember.Subscriptions.AddSubscription(38, GlobalValues.currentOwner,
                                    GlobalValues.currentsub.get_Amount(true), options,
                                    0, currentDate, CleanDateTime(sub.CalculateEndDate(currentDate, GlobalValues.CurrentMember.OwnerId)).Date,
                                    "", "", (int)paymethod, GlobalValues.CreatedBy, true, null);
                                allpaid = true;

                                foreach (var opt in GlobalValues.CurrentOptions)
                                {
                                    var blockOptionPrice = opt.HasAmount == false ? GlobalValues.periodprice * opt.Percentage / 100 : opt.Amount;
                                    GlobalValues.CurrentMember.Subscriptions.AddOption(result.IdCreated, GlobalValues.currentOwner, blockOptionPrice, opt.OptionId, GlobalValues.CreatedBy);
                                }
                            }

                            currentDate = CleanDateTime(GlobalValues.currentsub.CalculateEndDate(currentDate, GlobalValues.CurrentMember.OwnerId));
                            currentDate = currentDate.Date.AddDays(1);
                        }
                    }
                    else
                    {
                        var currentDate = GlobalValues.subbegin;
                        while (currentDate < GlobalValues.subend)
                        {
                            foreach (var sub in GlobalValues.CurrentSubs.Where(t => t.SubscriptionType == SubType.Subscription))
                            {
                                var paymethod = allpaid ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod != PayMethod.Empty ? GlobalValues.PayNowMethod : GlobalValues.SubPayMethod;
                                MemberOptions options = new MemberOptions(GlobalValues.alloptionsprice);
                                // Any other subscription keeps its own id.
                                var result = GlobalValues.CurrentMember.Subscriptions.AddSubscription(sub.Id, GlobalValues.currentOwner,
                                    GlobalValues.currentsub.get_Amount(true), options,
                                    0, currentDate, CleanDateTime(sub.CalculateEndDate(currentDate, GlobalValues.CurrentMember.OwnerId)).Date,
                                    "", "", (int)paymethod, GlobalValues.CreatedBy, true, null);
                                allpaid = true;

                                foreach (var opt in GlobalValues.CurrentOptions)
                                {
                                    var blockOptionPrice = opt.HasAmount == false ? GlobalValues.periodprice * opt.Percentage / 100 : opt.Amount;
                                    GlobalValues.CurrentMember.Subscriptions.AddOption(result.IdCreated, GlobalValues.currentOwner, blockOptionPrice, opt.OptionId, GlobalValues.CreatedBy);
                                }
                            }

                            currentDate = CleanDateTime(GlobalValues.currentsub.CalculateEndDate(currentDate, GlobalValues.CurrentMember.OwnerId));
                            currentDate = currentDate.Date.AddDays(1);
                        }
                    }
                }

                //Add intro
                if (GlobalValues.currentsub.GetInstap() != null)
                {
                    // Intro price is overrideextrakost ?? (amount − extrainstapdiscount), because
                    // ?? binds more loosely than minus. For example, amount 50 with discount 10
                    // gives 40, and an override of 25 gives 25 whatever the discount. The record
                    // starts and ends on subbegin, and its id goes into paynowabo so the QR list
                    // leaves it out.
                    var instapsub = GlobalValues.currentsub.GetInstap();
                    MemberOptions options = new MemberOptions(0);
                    var result = GlobalValues.CurrentMember.Subscriptions.AddSubscription(instapsub.Id, GlobalValues.currentOwner, GlobalValues.overrideextrakost ?? instapsub.get_Amount(false) - GlobalValues.extrainstapdiscount,
                       options, 0,
                       GlobalValues.subbegin, GlobalValues.subbegin, string.Join(Environment.NewLine, GlobalValues.ExtraSubMessage),
                       "", (int)(GlobalValues.PayNowMethod != PayMethod.Empty ? GlobalValues.PayNowMethod : GlobalValues.SubPayMethod), GlobalValues.CreatedBy, false, null);
                    // d holds the intro price, which the note reports as an entry-fee line when it
                    // is above zero.
                    d += GlobalValues.overrideextrakost ?? instapsub.get_Amount(false) - GlobalValues.extrainstapdiscount;
                    paynowabo.Add(result.IdCreated);
                }
                if (GlobalValues.AddNote)
                {
                    // Lines are added after the existing note, with a newline only when the note
                    // is not blank. The promo end is subbegin plus PromoPeriod less one day, and
                    // the last line gives subend as the contract end. Info2 and the note are then
                    // saved through Update.
                    GlobalValues.CurrentMember.Note = $"{GlobalValues.CurrentMember.Note}" +
                    $"{(string.IsNullOrWhiteSpace(GlobalValues.CurrentMember.Note) ? "" : Environment.NewLine)}" +
                    $"{(d > 0 ? $"{DateTime.Now:dd/MM/yyyy HH:mm} {Utilities.Translate.TranslateCodeBehind("EntryFee", GlobalValues.GlobalLanguage)} = €{d:0.00}" + Environment.NewLine : "")}" +
                    $"{DateTime.Now:dd/MM/yyyy HH:mm} {GlobalValues.currentpromo} van {GlobalValues.subbegin:dd/MM/yyyy} {Utilities.Translate.TranslateCodeBehind("tot", GlobalValues.GlobalLanguage)} {GlobalValues.subbegin.Add(GlobalValues.PromoPeriod).AddDays(-1):dd/MM/yyyy}" +
                    $"{Environment.NewLine}{DateTime.Now:dd/MM/yyyy HH:mm} {Utilities.Translate.TranslateCodeBehind("ContractEnd", GlobalValues.GlobalLanguage)}: {GlobalValues.subend:dd/MM/yyyy}";
                    GlobalValues.CurrentMember.Info2 = GlobalValues.CreatedBy;
                    GlobalValues.CurrentMember.Update(GlobalValues.CreatedBy);
                }

                // Adds free record 377 from the day after LastSubscriptionValidUntil to one month
                // after it. The note text is added with no separator. The flag is cleared so that
                // HandlePayment shows the month button again for new members.
                if(GlobalValues.AddFreeMonth)
                {
                    var options = new MemberOptions(0);
                    GlobalValues.CurrentMember.Subscriptions.AddSubscription(377, GlobalValues.currentOwner,
                    0, options, 0, GlobalValues.CurrentMember.LastSubscriptionValidUntil.AddDays(1), GlobalValues.CurrentMember.LastSubscriptionValidUntil.AddMonths(1), "Promo - Gratis Maand bij Aanbrengen Bestaand Lid", "", (int)(GlobalValues.PayNowMethod != PayMethod.Empty ? GlobalValues.PayNowMethod : GlobalValues.SubPayMethod), GlobalValues.CreatedBy, false, null);

                    GlobalValues.CurrentMember.Note += $"Gratis Maand Promo bij aanbrengen Nieuw Lid";
                    GlobalValues.CurrentMember.Update("Kiosk");
                    GlobalValues.AddFreeMonth = false;
                }
            }
            // Set outside the inner check, so a pass that matched no branch also counts as done.
            // It is skipped only when an exception reaches the catch.
            subsadded = true;
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex);
        }
    }

    /// <summary>
    /// Unwraps the nullable date; a null value throws InvalidOperationException, which
    /// AddSubContract's catch reports.
    /// </summary>
    public DateTime CleanDateTime(DateTime? myDate)
    {
        return myDate.Value;
    }

    /// <summary>
    /// Runs once per screen. Pending BlockMessage lines are joined, the member is blocked, and the
    /// list is replaced so they are not applied again. With no pending lines, an existing block is
    /// lifted only when its message contains "Double member of" as a substring.
    /// </summary>
    private void AddBlocked()
    {
        try
        {
            if (!blockadded)
            {
                if (GlobalValues.BlockMessage.Any())
                {
                    GlobalValues.CurrentMember.UpdateBlocked(true, string.Join(Environment.NewLine, GlobalValues.BlockMessage), GlobalValues.CreatedBy);
                    GlobalValues.BlockMessage = new List<string>();
                }
                else
                {
                    if (GlobalValues.CurrentMember.Blocked && GlobalValues.CurrentMember.BlockMessage.Contains("Double member of"))
                        GlobalValues.CurrentMember.UpdateBlocked(false, null, GlobalValues.CreatedBy);
                }
                blockadded = true;
            }
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex);
        }
    }

    /// <summary>
    /// The card path polls the terminal status and only then books the payment. The other path just
    /// reports the result and ends. It is called from DoWork, from the QR completion handler and
    /// from the constructor, so every label change goes through the dispatcher.
    /// </summary>
    private void HandlePayment()
    {
        try
        {
            if (new List<PayMethod>() { PayMethod.Bancontact, PayMethod.CreditCard }.Contains(GlobalValues.PayNowMethod) && !paywithqr)
            {
                TorveNoUtility.TransactionStatus vCurrentStatus = TorveNoUtility.TransactionStatus.Open;

                Application.Current.Dispatcher.Invoke(() =>
                {
                    PaymentLabelContent += $"{DateTime.Now:dd/MM/yyyy HH:mm:ss} {Utilities.Translate.TranslateCodeBehind("WaitingForPayment", GlobalValues.GlobalLanguage)}{Environment.NewLine}...";
                });

                DateTime vStarted = DateTime.Now;
                // Polls while fewer than 90 seconds have passed since vStarted and no final status
                // has arrived. For example, after 45 seconds, Now − 90 s is still before vStarted,
                // so polling continues.
                while (vStarted > DateTime.Now.AddSeconds(-90) && !taskfinished)
                {
                    STTRANSACTIONRow vPaymentStatus = TorveNoUtility.GetPaymentStatus(GlobalValues.CurrentMember);
                    // A missing status or a null amount ends polling early. If nothing else had
                    // arrived, the status stays Open, which leads to the timeout message and a
                    // retry.
                    if (vPaymentStatus == null || vPaymentStatus.IsamountNull())
                        break; //Ongeldige payment info -> timeout

                    vPaymentStatus.amount = vPaymentStatus.amount + GlobalValues.TotalKorting;
                    var status = vPaymentStatus.transaction_status;
                    // While the transaction is still Open, the trigger is sent to the terminal
                    // again on every poll.
                    if (status == ((int)TransactionStatus.Open))
                        SendToTerminal();

                    // A label line is written only when the status changes, so repeated Open polls
                    // add nothing.
                    if ((int)vCurrentStatus != status)
                    {
                        vCurrentStatus = (TransactionStatus)status;
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            PaymentLabelContent += $"{DateTime.Now:dd/MM/yyyy HH:mm:ss} PaymentStatus : {vCurrentStatus}{Environment.NewLine}";
                        });
                    }
                    Thread.Sleep(2000);
                    // OK and Reject both end the loop through taskfinished; 2 seconds pass between
                    // polls.
                    if (vCurrentStatus == TorveNoUtility.TransactionStatus.OK)
                        taskfinished = true;
                    if (vCurrentStatus == TorveNoUtility.TransactionStatus.Reject)
                        taskfinished = true;
                }

                if (vCurrentStatus == TorveNoUtility.TransactionStatus.Open)
                {
                    //Timeout
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        PaymentLabelContent += $"{DateTime.Now:dd/MM/yyyy HH:mm:ss} {Utilities.Translate.TranslateCodeBehind("BancontactTimeout", GlobalValues.GlobalLanguage)}{Environment.NewLine}";
                    });
                }

                if (vCurrentStatus == TorveNoUtility.TransactionStatus.OK)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        //payment done
                        PaymentSucceeded();
                    });
                }

                // After a timeout or a reject, taskfinished is cleared and the method returns. The
                // method buttons stay active, and Next runs the worker again. Records and blocks
                // are not rewritten, because their flags are already set.
                if (vCurrentStatus == TorveNoUtility.TransactionStatus.Open || vCurrentStatus == TorveNoUtility.TransactionStatus.Reject)
                {
                    //retry payment
                    taskfinished = false;
                    return;
                }

                // Reached after OK, or after a final status other than Open or Reject.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    NextLabelContent = "Exit";
                });

                if (GlobalValues.IsNewMember && !GlobalValues.AddFreeMonth)
                    btnAddMonthVisibility = Visibility.Visible;
                taskfinished = true;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    btnBackVisibility = Visibility.Hidden;
                });
                timer.Start();
            }
            else
            {
                // Non-card path, which covers cash, pay later and QR. A successful QR payment is
                // reported; otherwise, when an amount is due, the member is sent to an employee
                // with the chosen method named.
                if (paywithqr && paywithqrsucceeded)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        PaymentLabelContent += $"{DateTime.Now:dd/MM/yyyy HH:mm:ss} {Utilities.Translate.TranslateCodeBehind("PaymentSucceeded", GlobalValues.GlobalLanguage)}{Environment.NewLine}";
                    });
                }
                else if (GlobalValues.totalamountpaynow > 0)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        PaymentLabelContent += $"{DateTime.Now:dd/MM/yyyy HH:mm:ss} {Utilities.Translate.TranslateCodeBehind("GoToEmployeeToHandlePayment", GlobalValues.GlobalLanguage)} {GlobalValues.PayNowMethod}{Environment.NewLine}";
                    });
                }

                // Marks payment handling as done, so Next now exits and the method buttons do
                // nothing.
                taskfinished = true;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (GlobalValues.IsNewMember && !GlobalValues.AddFreeMonth)
                        btnAddMonthVisibility = Visibility.Visible;
                });
                // Both calls are queued in order, so Hidden is applied after Collapsed and is the
                // value that remains.
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    NextLabelContent = "Exit";
                    btnBackVisibility = Visibility.Collapsed;
                }));
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    btnBackVisibility = Visibility.Hidden;
                }));

                // The timer can already be null after an exit or after opening the free-month
                // page, and ?. skips the start then.
                timer?.Start();
            }
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex);
        }
    }

    /// <summary>
    /// Spreads totalamountpaynow over the member's records that start on or after subbegin.
    /// Non-subscription records come first, because false sorts before true, and then records are
    /// taken by BeginDate. Each record gets the smaller of its Remainder and what is left. For
    /// example, 100 with an intro at 30 and a subscription at 90 pays 30, then 70.
    /// </summary>
    private void PaymentSucceeded()
    {
        try
        {
            var totalamount = GlobalValues.totalamountpaynow;

            foreach (MemberSubscription abo in GlobalValues.CurrentMember.Subscriptions.Items.Where(t => t.BeginDate >= GlobalValues.subbegin).OrderBy(t => t.SubscriptionType == SubType.Subscription).ThenBy(t => t.BeginDate))
            {
                var amounttopay = abo.Remainder < totalamount ? abo.Remainder : totalamount;
                totalamount -= amounttopay;
                if (totalamount >= 0)
                    abo.AddPayment(PayMethods.ToTorveNo(GlobalValues.PayNowMethod), GlobalValues.currentOwner, GlobalValues.CreatedBy, amounttopay, DateTime.Now, GlobalValues.CreatedBy);
            }
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex);
        }
    }

    /// <summary>
    /// Builds a new UDP client on each call and reads the terminal address from the member
    /// parameter for currentOwner. It sends the fixed text to port 11001. Errors are reported and
    /// not rethrown, so the polling loop continues.
    /// </summary>
    private void SendToTerminal()
    {
        try
        {
            UDPClient udpclient = new UDPClient(null);
            string string_IP = GlobalValues.CurrentMember.GetParameterValue("banksys_terminal_ipaddress", GlobalValues.currentOwner);
            string BCLOAD = "BANKSYS DEBIT";
            udpclient.Send(BCLOAD, string_IP, 11001);
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex);
        }
    }

    private void AddPDF()
    {
    }
    #endregion

    #region  Events

    /// <summary>
    /// A DispatcherTimer ticks on the UI thread, so the Invoke below runs ExitForm synchronously.
    /// </summary>
    private void Timer_Tick(object sender, EventArgs e)
    {
        try
        {
            if (GlobalValues != null)
                GlobalValues.CreatedMembers.Clear();
            Application.Current.Dispatcher.Invoke(() => { ExitForm(); });
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex);
        }
        finally
        {
            // The timer is stopped and the reference dropped after the first tick. Timer?.Start
            // elsewhere then skips a restart.
            (sender as DispatcherTimer)?.Stop();
            timer = null;
        }
    }

    /// <summary>
    /// returnvalue is the prompt answer: "False" keeps the screen, and a direct call passes null.
    /// ExitForm detaches itself first, so each back prompt triggers it at most once. It then clears
    /// the session, stops the timer and rewinds navigation.
    /// </summary>
    private void ExitForm(string returnvalue = null)
    {
        try
        {
            if (CurrentMainViewModel == null) return;
            MyDialogViewModel.LastPromptvalue -= ExitForm;
            if (returnvalue == "False")
                return;
            Application.Current.Dispatcher.Invoke(() =>
            {
                timer?.Stop();
                timer = null;
                GlobalValues.Clear();

                if (CurrentMainViewModel.NavigationService != null)
                {
                    if (CurrentMainViewModel.NavigationService.CanGoBack || CurrentMainViewModel.NavigationService.CanGoForward)
                    {
                        // Goes back to the first page, then removes back entries until
                        // RemoveBackEntry returns null, which happens once the journal is empty.
                        while (CurrentMainViewModel.NavigationService.CanGoBack)
                        {
                            CurrentMainViewModel.NavigationService.GoBack();
                        }
                        var removedentry = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                        while (removedentry != null)
                        {
                            removedentry = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                        }
                    }
                }
            });
            if (GlobalValues.AddFreeMonth)
            {
                GlobalValues.AddFreeMonth = false;
                Application.Current.Dispatcher.DisableProcessing().Dispose();
            }
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex);
        }
    }

    /// <summary>
    /// Pay later uses Cash as the pay-now method, so HandlePayment takes the desk path. The label
    /// shows the pay-later text instead of the method name. Ignored once payment is finished.
    /// </summary>
    private void PayLaterButton_Click()
    {
        try
        {
            if (!taskfinished)
            {
                GlobalValues.PayNowMethod = PayMethod.Cash;
                btnNextVisibility = Visibility.Visible;
                paywithqr = false;
                paylater = true;

                PaymentLabelContent += $"{Utilities.Translate.TranslateCodeBehind("YouHaveChosen", GlobalValues.GlobalLanguage)} {Utilities.Translate.TranslateNow("PayLaterLabel", GlobalValues.GlobalLanguage)}. {Utilities.Translate.TranslateCodeBehind("PressNextToConfirm", GlobalValues.GlobalLanguage)}{Environment.NewLine}";
            }
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex);
        }
    }

    /// <summary>
    /// Same method as pay later, but the label names the PayNowMethod value itself.
    /// </summary>
    private void CashButton_Click()
    {
        try
        {
            if (!taskfinished)
            {
                GlobalValues.PayNowMethod = PayMethod.Cash;
                btnNextVisibility = Visibility.Visible;
                paywithqr = false;
                paylater = false;

                PaymentLabelContent += $"{Utilities.Translate.TranslateCodeBehind("YouHaveChosen", GlobalValues.GlobalLanguage)} {GlobalValues.PayNowMethod}. {Utilities.Translate.TranslateCodeBehind("PressNextToConfirm", GlobalValues.GlobalLanguage)}{Environment.NewLine}";
            }
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex);
        }
    }

    /// <summary>
    /// Sets the card method together with paywithqr, so Next opens the QR dialog instead of calling
    /// the terminal and polling.
    /// </summary>
    private void MollieButton_Click()
    {
        try
        {
            if (!taskfinished)
            {
                GlobalValues.PayNowMethod = PayMethod.Bancontact;
                btnNextVisibility = Visibility.Visible;
                paywithqr = true;
                paylater = false;

                PaymentLabelContent += $"{Utilities.Translate.TranslateCodeBehind("YouHaveChosen", GlobalValues.GlobalLanguage)} QR. {Utilities.Translate.TranslateCodeBehind("PressNextToConfirm", GlobalValues.GlobalLanguage)}{Environment.NewLine}";
            }
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex);
        }
    }


    /// <summary>
    /// Sets the card method without QR, so Next uses the terminal and HandlePayment polls its
    /// status. Unlike the other method buttons, it adds no label line.
    /// </summary>
    private void BCButton_Click()
    {
        try
        {
            if (!taskfinished)
            {
                GlobalValues.PayNowMethod = PayMethod.Bancontact;
                btnNextVisibility = Visibility.Visible;
                paywithqr = false;
                paylater = false;
            }
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex);
        }
    }
    #endregion

    #region commands
    /// <summary>
    /// Each command is created on first access and then reused; the command parameter is ignored.
    /// </summary>
    private ICommand _BackCommand;
    public ICommand BackCommand
    {
        get
        {
            return _BackCommand ?? (_BackCommand = new CommandHandler(param => btnBack_Click(), true));
        }
    }

    private ICommand _NextCommand;
    public ICommand NextCommand
    {
        get
        {
            return _NextCommand ?? (_NextCommand = new CommandHandler(param => btnNext_Click(), true));
        }
    }

    private ICommand _MonthCommand;
    public ICommand MonthCommand
    {
        get
        {
            return _MonthCommand ?? (_MonthCommand = new CommandHandler(param => btnMonth_Click(), true));
        }
    }

    private ICommand _PayLaterCommand;
    public ICommand PayLaterCommand
    {
        get
        {
            return _PayLaterCommand ?? (_PayLaterCommand = new CommandHandler(param => PayLaterButton_Click(), true));
        }
    }

    private ICommand _CashCommand;
    public ICommand CashCommand
    {
        get
        {
            return _CashCommand ?? (_CashCommand = new CommandHandler(param => CashButton_Click(), true));
        }
    }
    private ICommand _MollieButtonCommand;
    public ICommand MollieButtonCommand
    {
        get
        {
            return _MollieButtonCommand ?? (_MollieButtonCommand = new CommandHandler(param => MollieButton_Click(), true));
        }
    }

    private ICommand _BCButtonCommand;
    public ICommand BCButtonCommand
    {
        get
        {
            return _BCButtonCommand ?? (_BCButtonCommand = new CommandHandler(param => BCButton_Click(), true));
        }
    }
    #endregion
}
