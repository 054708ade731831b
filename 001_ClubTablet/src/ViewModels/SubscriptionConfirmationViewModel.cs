/*
 * Backs the subscription confirmation page. It turns the choice already held in the shared session
 * object GlobalValues into price and date labels, and switches between pay-now and
 * PayMethod.Cofidis payment; pay-now swaps the first subscription for a counterpart id and records
 * a discount. Assigning StartDate, from the constructor or a binding, reruns
 * DatePicker_SelectedDateChanged, ResetInfo and CheckRadioButton. The Next commands run
 * btnNext_Click, which has RecordConfirmedSubscriptions check the member's IBAN (prompting and
 * resuming through AskIBAN) and create the subscription, option, entry-fee and promo rows with
 * their contract text, then opens a webcam, contract or payment page. Home asks for confirmation,
 * after which ExitForm clears the session.
 */
using Drabezo.TorveNo.BusinessLayer;
using ClubTablet.Base;
using ClubTablet.Helpers;
using ClubTablet.Utilities;
using ClubTablet.Views;
using OpenIbanSharp.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Windows.Threading;
using InputType = ClubTablet.Helpers.InputType;
using PayMethod = ClubTablet.Helpers.PayMethod;
using Signature = ClubTablet.Utilities.Signature;

namespace ClubTablet.ViewModels
{
    // Inside the namespace, so GlobalValues names the shared session before the type of that name.
    using static ClubTablet.Views.MemberChoice;
    /// <summary>
    /// View model bound to the confirmation page. Almost every value it reads and writes lives in
    /// GlobalValues, which the other pages share. The fields here hold only the promo window, the
    /// discount on display, the prompt gates and the label texts that the bindings read through the
    /// notifying properties below.
    /// </summary>
    public class SubscriptionConfirmationViewModel : BaseViewModel
    {
        /// <summary>
        /// Set true by DatePicker_SelectedDateChanged, and nothing in this class sets it back to
        /// false. Until it is true, CheckRadioButton leaves both Next buttons as they are. The
        /// constructor assigns StartDate through its setter, so the flag is already true when the
        /// constructor's own CheckRadioButton call runs.
        /// </summary>
        public bool dateselected = false;

        /// <summary>
        /// Window in which CheckRadioButton offers the combined free-month and free-entry promo.
        /// The promo applies when startpromo is at or before now and now is before endpromo, so the
        /// end is exclusive. A missing or unparsable setting leaves that side of the window open.
        /// For example, with only specialpromoend set, the promo is offered from the earliest
        /// possible moment until that end.
        /// </summary>
        DateTime startpromo;
        DateTime endpromo;

        /// <summary>
        /// Discount that AddPayNowDiscount computes when it swaps in a pay-now counterpart, and
        /// that DeletePayNowDiscount sets back to zero. ResetInfo shows its absolute value. A value
        /// of exactly zero makes ResetInfo fall back to the session discounts instead.
        /// </summary>
        decimal totalkorting = 0;

        /// <summary>
        /// Both Next buttons start hidden. In this class only CheckRadioButton makes one of them
        /// visible, and only after a start date has been selected.
        /// </summary>
        Visibility _btnNextVisibility = Visibility.Hidden;
        Visibility _btnNextWithPromoVisibility = Visibility.Hidden;
        bool _IsNextButtonEnabled;
        bool _IsNowChecked;
        bool _IsCofidisChecked;
        string _lblStopDateContent;
        string _lblBasePriceContent;
        string _lblOptionsContent;
        string _lblOptionsPriceContent;
        string _lblInstapContent;
        string _lblDiscountContent;
        string _lblTotalPriceContent;
        string _lblPeriodicCostContent;
        string _lblPayNowContent;
        string _lblCurrentPromoContent;
        bool _IsBackButtonEnabled;
        bool _btnNextWithPromoIsEnabled;
        bool _btnNextIsEnabled;
        /// <summary>
        /// These backing fields are assigned directly, so the StartDate setter's side effects
        /// (label refresh and button checks) do not run while fields are initialised. They run
        /// later, when the constructor assigns StartDate.
        /// </summary>
        DateTime? _StartDate = DateTime.Now;
        DateTime? _EndDate = DateTime.Now;
        string _SelectedSubscription = string.Empty;
        bool _IsFreeInstapChecked;

        /// <summary>
        /// Built on every call, so it uses the language in effect at the moment a contract entry is
        /// created. It reads GlobalLanguage from the ClubTablet.Utilities.GlobalValues type, named
        /// in full, not from the session object that the bare name GlobalValues refers to in this
        /// class.
        /// </summary>
        string SubscriptionTemplatePath() { return ClientFolders.Content($"LS - New Abonnement {ClubTablet.Utilities.GlobalValues.GlobalLanguage}.docx"); }
        bool askdom = true;
        /// <summary>
        /// btnNext_Click reads this flag before and after recording, to tell whether an IBAN answer
        /// arrived and ran the flow again in between. Once AskIBAN clears it, later passes in this
        /// view model skip the IBAN check.
        /// </summary>
        bool askiban = true;

        /// <summary>
        /// Collects the IdCreated values of the promo row, the first subscription row of the
        /// pay-now year and two-year branches, and the entry-fee row. This class only ever adds to
        /// the list, so entries from repeated passes accumulate.
        /// </summary>
        List<int> paynowabo = new();


        #region constructor
        /// <summary>
        /// Prepares the page for a visit: reads the promo window, picks the start date, resets
        /// payment to PayMethod.Cofidis, removes any pay-now swap left in the session, and then
        /// sets the Next buttons.
        /// </summary>
        public SubscriptionConfirmationViewModel()
        {

            // The promo window must be read before StartDate is assigned. The setter runs
            // CheckRadioButton, which compares the current time against startpromo and endpromo.
            if (!DateTime.TryParse(ConfigurationManager.AppSettings["specialpromostart"], out startpromo)) { startpromo = DateTime.MinValue; }
            if (!DateTime.TryParse(ConfigurationManager.AppSettings["specialpromoend"], out endpromo)) { endpromo = DateTime.MaxValue; }

            btnNextVisibility = Visibility.Hidden;
            btnNextWithPromoVisibility = Visibility.Hidden;

            IsNextButtonEnabled = false;
            // The start is the later of now and the end date of the member's last subscription;
            // with no last subscription or no end date, it is now. An end date ten days ahead
            // starts the new subscription on that same end date, while an end date last week
            // starts it today. Because this goes through the setter, dateselected becomes true and
            // the labels refresh while SubPayMethod still holds its earlier value.
            StartDate = GlobalValues.CurrentMember.LastSubscription?.EndDate == null ? DateTime.Now : ((DateTime)GlobalValues.CurrentMember.LastSubscription?.EndDate < DateTime.Now ? DateTime.Now : (DateTime)GlobalValues.CurrentMember.LastSubscription?.EndDate);
            ResetInfo();
            // PayMethod.Cofidis is the default on each visit. DeletePayNowDiscount then maps any
            // counterpart id in CurrentSubs[0] back to its base id, zeroes the discount and
            // removes the PayNowOptions, so a pay-now choice from an earlier visit does not carry
            // over.
            GlobalValues.SubPayMethod = PayMethod.Cofidis;
            DeletePayNowDiscount();
            // Runs last so the buttons reflect the reverted subscription. Since dateselected is
            // already true, it also calls ResetInfo, which now ticks the PayMethod.Cofidis radio
            // button.
            CheckRadioButton();
        }
        #endregion constructor

        #region Properties
        public DateTime? StartDate
        {
            get
            {
                return _StartDate;
            }
            set
            {
                _StartDate = value;
                // The selection handler is called directly with null arguments, so every
                // assignment, from a binding or from code, refreshes the labels and buttons. The
                // field is written first so the handler reads the new value. A null date makes
                // ResetInfo return early, but CheckRadioButton still runs.
                DatePicker_SelectedDateChanged(null, null); //Event triggered
                OnPropertyChanged("StartDate");
            }
        }

        public DateTime? EndDate
        {
            get
            {
                return _EndDate;
            }
            set
            {
                _EndDate = value;
                OnPropertyChanged("EndDate");
            }
        }



        #region next buttons
        //hide or show
        public Visibility btnNextVisibility
        {
            get
            {
                return _btnNextVisibility;
            }
            set
            {
                _btnNextVisibility = value;
                OnPropertyChanged("btnNextVisibility");
            }
        }

        public Visibility btnNextWithPromoVisibility
        {
            get
            {
                return _btnNextWithPromoVisibility;
            }
            set
            {
                _btnNextWithPromoVisibility = value;
                OnPropertyChanged("btnNextWithPromoVisibility");
            }
        }
        #endregion

        /// <summary>
        /// Only the constructor sets this, to false. The Next button state that CheckRadioButton
        /// changes is btnNextIsEnabled, which is a separate property.
        /// </summary>
        public bool IsNextButtonEnabled
        {
            get
            {
                return _IsNextButtonEnabled;
            }
            set
            {
                _IsNextButtonEnabled = value;
                OnPropertyChanged("IsNextButtonEnabled");
            }
        }

        /// <summary>
        /// Ticked by ResetInfo when SubPayMethod is Cash, and by rdbNow_Checked. The setter has no
        /// side effects, so ticking it from the view does not apply the pay-now discount;
        /// rdbNow_Checked does that.
        /// </summary>
        public bool IsNowChecked
        {
            get
            {
                return _IsNowChecked;
            }
            set
            {
                _IsNowChecked = value;
                OnPropertyChanged("IsNowChecked");
            }
        }

        /// <summary>
        /// Ticked by ResetInfo when SubPayMethod is PayMethod.Cofidis, and by rdbCofidis_Checked.
        /// Like IsNowChecked, the setter only stores the value and notifies.
        /// </summary>
        public bool IsCofidisChecked
        {
            get
            {
                return _IsCofidisChecked;
            }
            set
            {
                _IsCofidisChecked = value;
                OnPropertyChanged("IsCofidisChecked");
            }
        }



        /// <summary>
        /// The label properties from here on are display-only strings. ResetInfo fills them, and
        /// CheckRadioButton also writes the entry-fee label. Writing them changes nothing in the
        /// session.
        /// </summary>
        public string lblStopDateContent
        {
            get
            {
                return _lblStopDateContent;
            }
            set
            {
                _lblStopDateContent = value;
                OnPropertyChanged("lblStopDateContent");
            }
        }

        public string lblBasePriceContent
        {
            get
            {
                return _lblBasePriceContent;
            }
            set
            {
                _lblBasePriceContent = value;
                OnPropertyChanged("lblBasePriceContent");
            }
        }

        /// <summary>
        /// Holds the description of GlobalValues.currentsub as of the last ResetInfo.
        /// </summary>
        public string SelectedSubscription
        {
            get
            {
                return _SelectedSubscription;
            }
            set
            {
                _SelectedSubscription = value;
                OnPropertyChanged("SelectedSubscription");
            }
        }

        public string lblOptionsContent
        {
            get
            {
                return _lblOptionsContent;
            }
            set
            {
                _lblOptionsContent = value;
                OnPropertyChanged("lblOptionsContent");
            }
        }

        public string lblOptionsPriceContent
        {
            get
            {
                return _lblOptionsPriceContent;
            }
            set
            {
                _lblOptionsPriceContent = value;
                OnPropertyChanged("lblOptionsPriceContent");
            }
        }

        public string lblInstapContent
        {
            get
            {
                return _lblInstapContent;
            }
            set
            {
                _lblInstapContent = value;
                OnPropertyChanged("lblInstapContent");
            }
        }

        public string lblDiscountContent
        {
            get
            {
                return _lblDiscountContent;
            }
            set
            {
                _lblDiscountContent = value;
                OnPropertyChanged("lblDiscountContent");
            }
        }

        public string lblTotalPriceContent
        {
            get
            {
                return _lblTotalPriceContent;
            }
            set
            {
                _lblTotalPriceContent = value;
                OnPropertyChanged("lblTotalPriceContent");
            }
        }

        public string lblPeriodicCostContent
        {
            get
            {
                return _lblPeriodicCostContent;
            }
            set
            {
                _lblPeriodicCostContent = value;
                OnPropertyChanged("lblPeriodicCostContent");
            }
        }

        public string lblPayNowContent
        {
            get
            {
                return _lblPayNowContent;
            }
            set
            {
                _lblPayNowContent = value;
                OnPropertyChanged("lblPayNowContent");
            }
        }

        /// <summary>
        /// Shows GlobalValues.currentpromo as of the last ResetInfo. It can lag behind a promo
        /// change made without a refresh, such as the one btnNextWithPromo_Click makes after its
        /// last ResetInfo.
        /// </summary>
        public string lblCurrentPromoContent
        {
            get { return _lblCurrentPromoContent; }
            set
            {
                _lblCurrentPromoContent = value;
                OnPropertyChanged("lblCurrentPromoContent");
            }
        }

        /// <summary>
        /// Disabled while RecordConfirmedSubscriptions waits for an IBAN, and enabled again once a
        /// pass gets past that check.
        /// </summary>
        public bool IsBackButtonEnabled
        {
            get
            {
                return _IsBackButtonEnabled;
            }
            set
            {
                _IsBackButtonEnabled = value;
                OnPropertyChanged("IsBackButtonEnabled");
            }
        }

        /// <summary>
        /// CheckRadioButton enables this together with btnNextWithPromoVisibility inside the promo
        /// window and disables it outside the window.
        /// </summary>
        public bool btnNextWithPromoIsEnabled
        {
            get
            {
                return _btnNextWithPromoIsEnabled;
            }
            set
            {
                _btnNextWithPromoIsEnabled = value;
                OnPropertyChanged("btnNextWithPromoIsEnabled");
            }
        }

        /// <summary>
        /// CheckRadioButton enables this outside the promo window. Inside the window it keeps its
        /// previous value.
        /// </summary>
        public bool btnNextIsEnabled
        {
            get
            {
                return _btnNextIsEnabled;
            }
            set
            {
                _btnNextIsEnabled = value;
                OnPropertyChanged("btnNextIsEnabled");
            }
        }
        

        /// <summary>
        /// The handler runs before PropertyChanged is raised, so the labels it refreshes are
        /// already updated when the check box state is announced. Every assignment runs one of the
        /// two handlers, even when the value does not change. Assigning false in
        /// btnNextWithPromo_Click therefore restores the default promo settings before that method
        /// overrides them.
        /// </summary>
        public bool IsFreeInstapChecked
        {
            get
            {
                return _IsFreeInstapChecked;
            }
            set
            {
                _IsFreeInstapChecked = value;
                if (value)
                    chckFreeInstap_Checked();
                else
                    chckFreeInstap_Unchecked();
                
                OnPropertyChanged("IsFreeInstapChecked");
            }
        }
        #endregion Properties

        #region Functions

        #region button functions
        /// <summary>
        /// Removes the block message that AskIBAN adds for a rejected IBAN before navigating back.
        /// Without a main view model there is nowhere to navigate, so nothing happens.
        /// </summary>
        private void btnBack_Click()
        {
            try
            {
                if (CurrentMainViewModel == null) { return; }
                GlobalValues.BlockMessage.Remove("IBAN controleren.");
                CurrentMainViewModel.NavigationService.GoBack();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnBack_Click");
            }
        }

        /// <summary>
        /// Handles the answer to a dialog whose choices are the translated DirectDebitLabel and
        /// CofidisLabel texts. It detaches itself first, so each answer is handled once. Then, on
        /// the UI thread, it maps the answer to PayMethod.Dom or PayMethod.Cofidis, clears askdom
        /// and runs btnNext_Click again. The comparison uses the current GlobalLanguage, so an
        /// answer only matches if it is in that language.
        /// </summary>
        private void AskDom(string dom)
        {
            try
            {
                MyDialogViewModel.LastPromptvalue -= AskDom;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (dom == Translate.TranslateNow("DirectDebitLabel", GlobalValues.GlobalLanguage))
                    {
                        GlobalValues.SubPayMethod = PayMethod.Dom;
                    }
                    else if (dom == Translate.TranslateNow("CofidisLabel", GlobalValues.GlobalLanguage))
                    {
                        GlobalValues.SubPayMethod = PayMethod.Cofidis;
                    }
                    else
                    {
                        // This return leaves only the lambda. For any other answer, the pay method
                        // and askdom stay as they were and Next does not run again.
                        return;
                    }
                    askdom = false;
                    btnNext_Click();
                });
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "AskDom");
            }
        }

        /// <summary>
        /// Handles the IBAN typed into the prompt that RecordConfirmedSubscriptions opens. After
        /// detaching itself, it runs on the UI thread. An empty or invalid IBAN, or one whose parse
        /// yields no bic, only adds the block message; a good IBAN is saved with its bic through
        /// UpdateSepa. In both cases askiban is cleared and btnNext_Click runs again, so the prompt
        /// does not reappear.
        /// </summary>
        private void AskIBAN(string iban)
        {
            try
            {
                MyDialogViewModel.LastPromptvalue -= AskIBAN;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (string.IsNullOrEmpty(iban) || !Validate.ValidateBankAccount(iban))
                    {
                        GlobalValues.BlockMessage.Add("IBAN controleren.");
                    }
                    else
                    {

                        // Passing ValidateBankAccount is not enough to save. The parsed result
                        // must also be valid and carry a "bic" entry in BankData, and that value
                        // is passed to UpdateSepa with the IBAN.
                        BankResponse res = Validate.ParseIBAN(iban);
                        if (res.IsValid && res.BankData.TryGetValue("bic", out string bic))
                        {
                            GlobalValues.CurrentMember.UpdateSepa(GlobalValues.CurrentMember.MemberId.ToString(), iban, bic, false, DateTime.Now, true, GlobalValues.CreatedBy);
                        }
                        else
                        {
                            GlobalValues.BlockMessage.Add("IBAN controleren.");
                        }
                    }
                    askiban = false;
                    btnNext_Click();
                });
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "AskIBAN");
            }
        }

        /// <summary>
        /// The Next and Next-with-promo commands and both prompt handlers all call this method. It
        /// records the subscriptions, then sends the user to the first outstanding step: a picture
        /// still to take, otherwise the first contract to sign, otherwise payment.
        /// </summary>
        private void btnNext_Click()
        {
            try
            {
                if (CurrentMainViewModel == null) { return; }
                // RecordConfirmedSubscriptions runs through the dispatcher before navigating, so it must finish building
                // GlobalValues.Pictures and GlobalValues.Contracts before the checks below read
                // them. When it asked for the IBAN and returned early, the answer (AskIBAN) has
                // run btnNext_Click again, which recorded and navigated, so this run stops here.
                bool askedIban = askiban;
                Application.Current.Dispatcher.Invoke(RecordConfirmedSubscriptions);
                if (askedIban && !askiban) { return; }

                // A picture is outstanding when it neither succeeded nor was refused. Only the
                // first such picture gets a WebcamPage; the break stops after one navigation.
                if (GlobalValues.Pictures.Where(t => !t.succeeded && !t.refused).Any())
                {
                    foreach (RequiredPictures item in GlobalValues.Pictures.Where(t => !t.succeeded && !t.refused))
                    {
                        CurrentMainViewModel.NavigationService.Navigate(new WebcamPage(item));
                        break;
                    }
                }
                else if (GlobalValues.Contracts != null && GlobalValues.Contracts.Count > 0)
                {
                    // Only the first contract is opened. RecordConfirmedSubscriptions replaces
                    // Contracts with a one-item list each time it builds a contract, so that item
                    // belongs to the last row of the pass that produced contract text.
                    CurrentMainViewModel.NavigationService.Navigate(new Contract(GlobalValues.Contracts[0]));
                }
                else
                {
                    // With no outstanding picture and no contract, for example when no created row
                    // had a template in the current language, the flow goes straight to payment.
                    CurrentMainViewModel.NavigationService.Navigate(new Payment());
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnNext_Click");
            }
            finally
            {
                // Runs on every exit, including the early returns and after errors. The loading
                // state set in RecordConfirmedSubscriptions is cleared and the overlay is hidden
                // even when the IBAN prompt interrupted recording.
                Loading = false;
                CurrentMainWindow?.HideOverlay();
            }
        }

        /// <summary>
        /// Writes the member's new rows for the confirmed choice. After the IBAN gate it creates,
        /// in this order: the one-month promo row, the subscription rows chosen by pay method and
        /// subscription id, the entry-fee row, an optional note and an optional free month. For
        /// each created row whose template exists in the current language, it fills in the contract
        /// text and replaces Contracts with that single entry.
        /// </summary>
        private void RecordConfirmedSubscriptions()
        {
            // Holds the filled contract text of the most recently handled row; each step
            // overwrites it.
            string subcontract = null;
            // Emptied at the start of every pass, so a second pass, such as the one AskIBAN
            // triggers, does not keep contracts or pictures from the first.
            GlobalValues.Contracts = new List<RequiredContracts>();
            GlobalValues.Pictures.Clear();
            // askiban starts true and only AskIBAN sets it false, so the IBAN check runs at most
            // once per prompt cycle. AskIBAN calls btnNext_Click again, which re-enters RecordConfirmedSubscriptions past
            // this block even when the entered IBAN failed validation. In that case only the "IBAN
            // controleren." block message records the failure.
            if (askiban)
            {
                // The back button stays disabled while the IBAN prompt is open. It is enabled
                // again once a later pass gets past this check.
                IsBackButtonEnabled = false;
                var iban = GlobalValues.CurrentMember.IBAN;

                // The second half repeats the non-empty test. The condition amounts to: no IBAN,
                // or an IBAN that fails ValidateBankAccount.
                if (string.IsNullOrEmpty(iban) || (!string.IsNullOrEmpty(iban) && !Validate.ValidateBankAccount(iban)))
                {
                    // Only the message key differs between a missing and an invalid IBAN. Both
                    // paths attach AskIBAN before prompting, so the typed answer comes back to it.
                    if (string.IsNullOrEmpty(iban))
                    {
                        MyDialogViewModel.LastPromptvalue += AskIBAN;
                        MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("NOIBAN", GlobalValues.GlobalLanguage), "", "BE", InputType.Text);
                    }
                    else
                    {
                        MyDialogViewModel.LastPromptvalue += AskIBAN;
                        MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("WRONGIBAN", GlobalValues.GlobalLanguage), "", "BE", InputType.Text);
                    }
                    // Nothing is written on this path. When the answer arrives, AskIBAN starts the
                    // pass that creates the rows, with askiban cleared.
                    return;
                }
            }

            // Loading is set only after the IBAN check has passed; btnNext_Click clears it in its
            // finally block.
            Loading = true;
            IsBackButtonEnabled = true;
            // Decides the pay method of subscription rows in the loops below. The first row uses
            // SubPayMethod. Later rows use PayNowMethod, unless it is PayMethod.Empty, in which
            // case they use SubPayMethod again. For example, SubPayMethod Cash with PayNowMethod
            // Bancontact gives Cash for the first row and Bancontact for the rest.
            bool createddom = false;
            // Sums the entry fee for the note. Only the entry-fee step adds to it, so it stays
            // zero when currentsub has no entry fee.
            decimal entryFeeTotal = 0;

            // Together with the else-if below, this creates a promo row whenever PromoPeriod is
            // positive. This branch differs only in passing the member's language and a
            // single-space text. When the first option is 1 but PromoPeriod is zero, neither
            // branch runs.
            if (GlobalValues.CurrentOptions.Count > 0 && GlobalValues.CurrentOptions[0].OptionId == 1)
            {
                if (GlobalValues.PromoPeriod > TimeSpan.Zero)
                {
                    MemberOptions lvl1 = new(0);
                    // A member without a language id gets an empty language argument.
                    string lang = "";
                    if (!string.IsNullOrEmpty(GlobalValues.CurrentMember.LanguageId))
                    {
                        lang = GlobalValues.CurrentMember.LanguageId;
                    }
                    // The promo row has amount zero, the promo name as its text, and runs from
                    // subbegin for one month minus a day; a start on the 15th ends on the 14th of
                    // the next month. Its pay method is PayNowMethod, or SubPayMethod when
                    // PayNowMethod is Empty.
                    var values = GlobalValues.CurrentMember.Subscriptions.AddSubscription(GlobalValues.currentsub.Id, GlobalValues.currentOwner, 0, lvl1, 0, GlobalValues.subbegin, GlobalValues.subbegin.AddMonths(1).AddDays(-1), GlobalValues.currentpromo, " ", (int)(GlobalValues.PayNowMethod == PayMethod.Empty ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod), GlobalValues.CreatedBy, false, null, aLanguageId: lang);

                    // Contract text is built only when AddSubscription reports an id above zero;
                    // the row is then reloaded by that id.
                    if (values.IdCreated > 0)
                    {
                        MemberSubscription newSub = new(TorveNoUtility.user, values.IdCreated);

                        if (newSub != null)
                        {
                            newSub.Contract();

                            string tid = newSub.Subscription.ContractHtmlId;

                            if (!string.IsNullOrEmpty(tid))
                            {

                                // A contract entry is added only if the row's subscription has a
                                // template id, a template exists for that id in the session
                                // language and owner, and ReplaceWithSubscriptionInfo fills it
                                // into non-empty text. If any of these fails, the row adds no
                                // contract. Every later row follows the same steps.
                                if (HasHtml(tid, GlobalValues.GlobalLanguage.ToString(), newSub.OwnerId))
                                {
                                    string html = GetHtml(tid, newSub.OwnerId);
                                    subcontract = newSub.ReplaceWithSubscriptionInfo(html.ToString());
                                    if (!string.IsNullOrEmpty(subcontract))
                                    {
                                        // Replacing the list instead of appending drops any
                                        // contract from an earlier row of this pass, so Contracts
                                        // ends with at most one entry.
                                        GlobalValues.Contracts = new List<RequiredContracts>();
                                        GlobalValues.Contracts.Add(new RequiredContracts
                                        {
                                            name = "Contract",
                                            originalpath = SubscriptionTemplatePath(),
                                            Content = subcontract,
                                            MemberSubscription = newSub,
                                            signatures = new List<Signature>
                                                            {
                                                                new Signature
                                                                {
                                                                    Description = "Member/membre",
                                                                    member = GlobalValues.CurrentMember,
                                                                    dy = 1460,
                                                                    dx = 430,
                                                                },

                                                            },
                                            scrollvalue = 500,
                                            member = GlobalValues.CurrentMember,
                                            allowskip = false,
                                        });
                                    }
                                }
                            }
                        }
                    }
                    // Every selected option is attached to the promo row with amount zero.
                    foreach (SubscriptionOption opt in GlobalValues.CurrentOptions)
                    {
                        GlobalValues.CurrentMember.Subscriptions.AddOption(values.IdCreated, GlobalValues.currentOwner, 0, opt.OptionId, GlobalValues.CreatedBy);
                    }

                    // Moves subbegin one month past StartDate, for example from the 15th to the
                    // 15th of the next month. The entry-fee row and the note then start after the
                    // promo month, while the subscription loops further down start from StartDate.
                    GlobalValues.subbegin = (DateTime)StartDate.Value.AddMonths(1);
                    paynowabo.Add(values.IdCreated);
                }
            }
            else if (GlobalValues.PromoPeriod > TimeSpan.Zero)
            {
                MemberOptions lvl1 = new(0);
                var currentsub = GlobalValues.currentsub;
                // Same promo row as in the branch above, but with no language argument and an
                // empty text.
                var values = GlobalValues.CurrentMember.Subscriptions.AddSubscription(currentsub.Id, GlobalValues.currentOwner, 0, lvl1, 0, GlobalValues.subbegin, GlobalValues.subbegin.AddMonths(1).AddDays(-1), GlobalValues.currentpromo, "", (int)(GlobalValues.PayNowMethod == PayMethod.Empty ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod), GlobalValues.CreatedBy, false, null);

                if (values.IdCreated > 0)
                {
                    MemberSubscription newSub = new(TorveNoUtility.user, values.IdCreated);

                    if (newSub != null)
                    {
                        newSub.Contract();

                        string tid = newSub.Subscription.ContractHtmlId;

                        if (!string.IsNullOrEmpty(tid))
                        {

                            if (HasHtml(tid, GlobalValues.GlobalLanguage.ToString(), newSub.OwnerId))
                            {
                                string html = GetHtml(tid, newSub.OwnerId);
                                subcontract = newSub.ReplaceWithSubscriptionInfo(html.ToString());
                                if (!string.IsNullOrEmpty(subcontract))
                                {
                                    GlobalValues.Contracts = new List<RequiredContracts>();
                                    GlobalValues.Contracts.Add(new RequiredContracts
                                    {
                                        name = "Contract",
                                        originalpath = SubscriptionTemplatePath(),
                                        Content = subcontract,
                                        MemberSubscription = newSub,
                                        signatures = new List<Signature>
                                                            {
                                                                new Signature
                                                                {
                                                                    Description = "Member/membre",
                                                                    member = GlobalValues.CurrentMember,
                                                                    dy = 1460,
                                                                    dx = 430,
                                                                },

                                                            },
                                        scrollvalue = 500,
                                        member = GlobalValues.CurrentMember,
                                        allowskip = false,
                                    });
                                }
                            }
                        }
                    }
                }

                foreach (SubscriptionOption opt in GlobalValues.CurrentOptions)
                {
                    GlobalValues.CurrentMember.Subscriptions.AddOption(values.IdCreated, GlobalValues.currentOwner, 0, opt.OptionId, GlobalValues.CreatedBy);
                }
                // Same one-month shift of subbegin as in the branch above, and the promo row's id
                // is collected the same way.
                GlobalValues.subbegin = (DateTime)StartDate.Value.AddMonths(1);
                paynowabo.Add(values.IdCreated);
            }
            // With PayMethod.Cofidis none of the subscription branches below runs, so the pass
            // creates only the promo, entry-fee, note and free-month rows.
            if (GlobalValues.SubPayMethod == PayMethod.Cofidis)
            {
            }
            else if (GlobalValues.CurrentOptions.Count > 0 && (GlobalValues.SubPayMethod == PayMethod.Cash || GlobalValues.SubPayMethod == PayMethod.Bancontact) && GlobalValues.CurrentOptions[0].OptionId == 1 && new List<int>() { 37, 134, 87, 38, 135, 88 }.Contains(GlobalValues.CurrentSubs[0].Id))
            {
                // The pay-now year and two-year branches only run for Cash or Bancontact when
                // option 1 is the first option. Any other choice with options goes on to the
                // pay-now mapping and period branches below.
                if (GlobalValues.SubPayMethod == PayMethod.Cash || GlobalValues.SubPayMethod == PayMethod.Bancontact)
                {
                    if (GlobalValues.CurrentOptions[0].OptionId == 1)
                    {
                        //YEAR
                        if (GlobalValues.CurrentSubs[0].Id == 37
                            || GlobalValues.CurrentSubs[0].Id == 134
                            || GlobalValues.CurrentSubs[0].Id == 87)
                        {
                            // For all three year ids, the first option's Amount becomes -20 and
                            // CurrentSubs[0] is replaced by subscription 37, so the rows here and
                            // every later reader of CurrentSubs see 37.
                            GlobalValues.CurrentOptions[0].Amount = -20;
                            GlobalValues.CurrentSubs[0] = null;
                            GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(37);
                            // Option total for the whole contract: alloptionsprice times
                            // contractduration; for example, 10 and 12 give 120.
                            decimal totaloptions = GlobalValues.alloptionsprice * GlobalValues.contractduration;
                            var begindate = StartDate;
                            // A one-year term ending the day before the same date a year later: a
                            // start on the 15th ends on the 14th, twelve months on.
                            // begindate.Value throws if StartDate is null, and btnNext_Click's
                            // catch reports it.
                            var enddate = begindate.Value.AddYears(1).AddDays(-1);
                            // One row per Subscription-type entry of CurrentSubs, each priced at
                            // twelve times the DefaultCostTotal of CurrentSubs[0]; for example, 30
                            // gives 360.
                            foreach (Subscription sub in GlobalValues.CurrentSubs.Where(t => t.SubscriptionType == SubType.Subscription))
                            {
                                PayMethod paym = !createddom ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod == PayMethod.Empty ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod;
                                MemberOptions lvl12 = new(totaloptions);
                                var values = GlobalValues.CurrentMember.Subscriptions.AddSubscription(sub.Id, GlobalValues.currentOwner, GlobalValues.CurrentSubs[0].DefaultCostTotal * 12, lvl12, 0, begindate.Value, enddate, "", "", (int)paym, GlobalValues.CreatedBy, aAutoExtend: false, aAutoEndDate: null);
                                if (values.IdCreated > 0)
                                {
                                    MemberSubscription newSub = new(TorveNoUtility.user, values.IdCreated);

                                    if (newSub != null)
                                    {
                                        newSub.Contract();

                                        string tid = newSub.Subscription.ContractHtmlId;

                                        if (!string.IsNullOrEmpty(tid))
                                        {

                                            if (HasHtml(tid, GlobalValues.GlobalLanguage.ToString(), newSub.OwnerId))
                                            {
                                                string html = GetHtml(tid, newSub.OwnerId);
                                                subcontract = newSub.ReplaceWithSubscriptionInfo(html.ToString());
                                                if (!string.IsNullOrEmpty(subcontract))
                                                {
                                                    GlobalValues.Contracts = new List<RequiredContracts>();
                                                    GlobalValues.Contracts.Add(new RequiredContracts
                                                    {
                                                        name = "Contract",
                                                        originalpath = SubscriptionTemplatePath(),
                                                        Content = subcontract,
                                                        MemberSubscription = newSub,
                                                        signatures = new List<Signature>
                                                            {
                                                                new Signature
                                                                {
                                                                    Description = "Member/membre",
                                                                    member = GlobalValues.CurrentMember,
                                                                    dy = 1460,
                                                                    dx = 430,
                                                                },

                                                            },
                                                        scrollvalue = 500,
                                                        member = GlobalValues.CurrentMember,
                                                        allowskip = false,
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                                // Only the first row's id is collected, because createddom is set
                                // right after this check.
                                if (!createddom)
                                {
                                    paynowabo.Add(values.IdCreated);
                                }
                                createddom = true;
                                foreach (SubscriptionOption opt in GlobalValues.CurrentOptions)
                                {
                                    // An option without a fixed amount costs a percentage of
                                    // periodprice; for example, 25 percent of 40 gives 10.
                                    // Otherwise its stored Amount is used, and for the first
                                    // option that Amount was set to -20 above.
                                    decimal amt = !opt.HasAmount ? GlobalValues.periodprice * opt.Percentage / 100 : opt.Amount;
                                    GlobalValues.CurrentMember.Subscriptions.AddOption(values.IdCreated, GlobalValues.currentOwner, amt, opt.OptionId, GlobalValues.CreatedBy);
                                }
                            }
                        }
                        //TWO YEAR
                        else if (GlobalValues.CurrentSubs[0].Id == 38
                                || GlobalValues.CurrentSubs[0].Id == 135
                                || GlobalValues.CurrentSubs[0].Id == 88)
                        {
                            // Two-year variant: subscription 38 replaces the chosen id, the price
                            // is twenty-four times DefaultCostTotal, and the term ends the day
                            // before the date two years later.
                            GlobalValues.CurrentOptions[0].Amount = -20;
                            GlobalValues.CurrentSubs[0] = null;
                            GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(38);
                            decimal totaloptions = GlobalValues.alloptionsprice * GlobalValues.contractduration;
                            var begindate = StartDate;
                            var enddate = begindate.Value.AddYears(2).AddDays(-1);
                            foreach (Subscription sub in GlobalValues.CurrentSubs.Where(t => t.SubscriptionType == SubType.Subscription))
                            {
                                PayMethod paym = !createddom ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod == PayMethod.Empty ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod;
                                MemberOptions lvl12 = new(totaloptions);
                                // In this branch every row is created with id 38, not sub.Id.
                                var values = GlobalValues.CurrentMember.Subscriptions.AddSubscription(38, GlobalValues.currentOwner, GlobalValues.CurrentSubs[0].DefaultCostTotal * 24, lvl12, 0, begindate.Value, enddate, "", "", (int)paym, GlobalValues.CreatedBy, aAutoExtend: false, aAutoEndDate: null);

                                if (values.IdCreated > 0)
                                {
                                    MemberSubscription newSub = new(TorveNoUtility.user, values.IdCreated);

                                    if (newSub != null)
                                    {
                                        newSub.Contract();

                                        string tid = newSub.Subscription.ContractHtmlId;

                                        if (!string.IsNullOrEmpty(tid))
                                        {

                                            if (HasHtml(tid, GlobalValues.GlobalLanguage.ToString(), newSub.OwnerId))
                                            {
                                                string html = GetHtml(tid, newSub.OwnerId);
                                                subcontract = newSub.ReplaceWithSubscriptionInfo(html.ToString());
                                                if (!string.IsNullOrEmpty(subcontract))
                                                {
                                                    GlobalValues.Contracts = new List<RequiredContracts>();
                                                    GlobalValues.Contracts.Add(new RequiredContracts
                                                    {
                                                        name = "Contract",
                                                        originalpath = SubscriptionTemplatePath(),
                                                        Content = subcontract,
                                                        MemberSubscription = newSub,
                                                        signatures = new List<Signature>
                                                            {
                                                                new Signature
                                                                {
                                                                    Description = "Member/membre",
                                                                    member = GlobalValues.CurrentMember,
                                                                    dy = 1460,
                                                                    dx = 430,
                                                                },

                                                            },
                                                        scrollvalue = 500,
                                                        member = GlobalValues.CurrentMember,
                                                        allowskip = false,
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                                if (!createddom)
                                {
                                    paynowabo.Add(values.IdCreated);
                                }
                                createddom = true;
                                foreach (SubscriptionOption opt in GlobalValues.CurrentOptions)
                                {
                                    decimal amt = !opt.HasAmount ? GlobalValues.periodprice * opt.Percentage / 100 : opt.Amount;
                                    GlobalValues.CurrentMember.Subscriptions.AddOption(values.IdCreated, GlobalValues.currentOwner, amt, opt.OptionId, GlobalValues.CreatedBy);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Ids 370, 372 and 373 are the counterparts that AddPayNowDiscount swaps in for
                // 37, 134 and 87. The counterpart's DefaultCostTotal is kept in cur,
                // CurrentSubs[0] is mapped back to its base id, and totalGratisOptie is twelve
                // base prices minus cur: base 30 and cur 300 give 360 - 300 = 60.
                if (GlobalValues.CurrentSubs[0].Id == 370 || GlobalValues.CurrentSubs[0].Id == 372 || GlobalValues.CurrentSubs[0].Id == 373)
                {
                    var begindate = StartDate;
                    var enddate = begindate.Value.AddYears(1).AddDays(-1);
                    var cur = GlobalValues.CurrentSubs[0].DefaultCostTotal;
                    if (GlobalValues.CurrentSubs[0].Id == 370)
                    {
                        GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(37);
                    }
                    else if (GlobalValues.CurrentSubs[0].Id == 372)
                    {
                        GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(134);
                    }
                    else if (GlobalValues.CurrentSubs[0].Id == 373)
                    {
                        GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(87);
                    }
                    var totalGratisOptie = (GlobalValues.CurrentSubs[0].DefaultCostTotal * 12) - cur;

                    foreach (Subscription sub in GlobalValues.CurrentSubs.Where(t => t.SubscriptionType == SubType.Subscription))
                    {
                        PayMethod paym = !createddom ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod == PayMethod.Empty ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod;
                        // The option total is optionsprice times Quantity, minus five percent of
                        // that, minus totalGratisOptie: optionsprice 20 and Quantity 10 give 200 -
                        // 10 - 60 = 130.
                        MemberOptions lvl13 = new((GlobalValues.optionsprice * GlobalValues.currentsub.Quantity) - ((GlobalValues.optionsprice * GlobalValues.currentsub.Quantity) / 100 * 5) - totalGratisOptie);
                        // These rows carry a fixed discount text and an auto end date one day from
                        // now. The price is twelve times the mapped-back base price.
                        var values = GlobalValues.CurrentMember.Subscriptions.AddSubscription(sub.Id, GlobalValues.currentOwner, GlobalValues.CurrentSubs[0].DefaultCostTotal * 12, lvl13, 0, begindate.Value, enddate, "Extra Korting totaalBetaler!!", "", (int)paym, GlobalValues.CreatedBy, aAutoExtend: false, aAutoEndDate: DateTime.Now.AddDays(1));

                        if (values.IdCreated > 0)
                        {
                            MemberSubscription newSub = new(TorveNoUtility.user, values.IdCreated);

                            if (newSub != null)
                            {
                                newSub.Contract();

                                string tid = newSub.Subscription.ContractHtmlId;

                                if (!string.IsNullOrEmpty(tid))
                                {

                                    if (HasHtml(tid, GlobalValues.GlobalLanguage.ToString(), newSub.OwnerId))
                                    {
                                        string html = GetHtml(tid, newSub.OwnerId);
                                        subcontract = newSub.ReplaceWithSubscriptionInfo(html.ToString());
                                        if (!string.IsNullOrEmpty(subcontract))
                                        {
                                            GlobalValues.Contracts = new List<RequiredContracts>();
                                            GlobalValues.Contracts.Add(new RequiredContracts
                                            {
                                                name = "Contract",
                                                originalpath = SubscriptionTemplatePath(),
                                                Content = subcontract,
                                                MemberSubscription = newSub,
                                                signatures = new List<Signature>
                                                            {
                                                                new Signature
                                                                {
                                                                    Description = "Member/membre",
                                                                    member = GlobalValues.CurrentMember,
                                                                    dy = 1460,
                                                                    dx = 430,
                                                                },

                                                            },
                                                scrollvalue = 500,
                                                member = GlobalValues.CurrentMember,
                                                allowskip = false,
                                            });
                                        }
                                    }
                                }
                            }
                        }
                        if (!createddom)
                        {
                            paynowabo.Add(values.IdCreated);
                        }
                        createddom = true;
                        foreach (SubscriptionOption opt in GlobalValues.CurrentOptions)
                        {
                            // Options are matched on opt.Id here, not OptionId. The option with Id
                            // 745 receives minus totalGratisOptie; every other option receives the
                            // discounted option total computed for lvl13.
                            if (opt.Id == 745)
                                GlobalValues.CurrentMember.Subscriptions.AddOption(values.IdCreated, GlobalValues.currentOwner, 0 - totalGratisOptie, opt.OptionId, GlobalValues.CreatedBy);
                            else
                                GlobalValues.CurrentMember.Subscriptions.AddOption(values.IdCreated, GlobalValues.currentOwner, (GlobalValues.optionsprice * GlobalValues.currentsub.Quantity) - ((GlobalValues.optionsprice * GlobalValues.currentsub.Quantity) / 100 * 5) - totalGratisOptie, opt.OptionId, GlobalValues.CreatedBy);

                        }
                    }
                }
                else if (GlobalValues.CurrentSubs[0].Id == 374 || GlobalValues.CurrentSubs[0].Id == 375 || GlobalValues.CurrentSubs[0].Id == 376)
                {
                    // The two-year counterparts 374, 375 and 376 map back to 38, 135 and 88.
                    // totalGratisOptie uses twenty-four base prices, for example 24 x 30 - 600 =
                    // 120, and the row text includes that amount.
                    var begindate = StartDate;
                    var enddate = begindate.Value.AddYears(2).AddDays(-1);
                    var cur = GlobalValues.CurrentSubs[0].DefaultCostTotal;
                    if (GlobalValues.CurrentSubs[0].Id == 374)
                    {
                        GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(38);
                    }
                    else if (GlobalValues.CurrentSubs[0].Id == 375)
                    {
                        GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(135);
                    }
                    else if (GlobalValues.CurrentSubs[0].Id == 376)
                    {
                        GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(88);
                    }
                    var totalGratisOptie = (GlobalValues.CurrentSubs[0].DefaultCostTotal * 24) - cur;

                    foreach (Subscription sub in GlobalValues.CurrentSubs.Where(t => t.SubscriptionType == SubType.Subscription))
                    {
                        PayMethod paym = !createddom ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod == PayMethod.Empty ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod;
                        MemberOptions lvl13 = new((GlobalValues.optionsprice * GlobalValues.currentsub.Quantity) - ((GlobalValues.optionsprice * GlobalValues.currentsub.Quantity) / 100 * 5) - totalGratisOptie);
                        var values = GlobalValues.CurrentMember.Subscriptions.AddSubscription(sub.Id, GlobalValues.currentOwner, GlobalValues.CurrentSubs[0].DefaultCostTotal * 24, lvl13, 0, begindate.Value, enddate, $"Extra Korting totaalBetaler!! {totalGratisOptie}", "", (int)paym, GlobalValues.CreatedBy, aAutoExtend: false, aAutoEndDate: DateTime.Now.AddDays(1));

                        if (values.IdCreated > 0)
                        {
                            MemberSubscription newSub = new(TorveNoUtility.user, values.IdCreated);

                            if (newSub != null)
                            {
                                newSub.Contract();

                                string tid = newSub.Subscription.ContractHtmlId;

                                if (!string.IsNullOrEmpty(tid))
                                {

                                    if (HasHtml(tid, GlobalValues.GlobalLanguage.ToString(), newSub.OwnerId))
                                    {
                                        string html = GetHtml(tid, newSub.OwnerId);
                                        subcontract = newSub.ReplaceWithSubscriptionInfo(html.ToString());
                                        if (!string.IsNullOrEmpty(subcontract))
                                        {
                                            GlobalValues.Contracts = new List<RequiredContracts>();
                                            GlobalValues.Contracts.Add(new RequiredContracts
                                            {
                                                name = "Contract",
                                                originalpath = SubscriptionTemplatePath(),
                                                Content = subcontract,
                                                MemberSubscription = newSub,
                                                signatures = new List<Signature>
                                                            {
                                                                new Signature
                                                                {
                                                                    Description = "Member/membre",
                                                                    member = GlobalValues.CurrentMember,
                                                                    dy = 1460,
                                                                    dx = 430,
                                                                },

                                                            },
                                                scrollvalue = 500,
                                                member = GlobalValues.CurrentMember,
                                                allowskip = false,
                                            });
                                        }
                                    }
                                }
                            }
                        }
                        if (!createddom)
                        {
                            paynowabo.Add(values.IdCreated);
                        }
                        createddom = true;
                        foreach (SubscriptionOption opt in GlobalValues.CurrentOptions)
                        {
                            // Matched on opt.Id again, this time against 6. Every other option
                            // also has GlobalValues.TotalKorting subtracted; a TotalKorting of
                            // -150, as in the AddPayNowDiscount example, raises each such amount
                            // by 150.
                            if (opt.Id == 6)
                                GlobalValues.CurrentMember.Subscriptions.AddOption(values.IdCreated, GlobalValues.currentOwner, 0 - totalGratisOptie, opt.OptionId, GlobalValues.CreatedBy);
                            else
                                GlobalValues.CurrentMember.Subscriptions.AddOption(values.IdCreated, GlobalValues.currentOwner, (GlobalValues.optionsprice * GlobalValues.currentsub.Quantity) - ((GlobalValues.optionsprice * GlobalValues.currentsub.Quantity) / 100 * 5) - totalGratisOptie - GlobalValues.TotalKorting, opt.OptionId, GlobalValues.CreatedBy);
                        }
                    }
                }
                else if (GlobalValues.CurrentOptions.Count > 0 && GlobalValues.CurrentOptions[0].OptionId == 1)
                {
                    //YEAR
                    if (GlobalValues.CurrentSubs[0].Id == 87 || GlobalValues.CurrentSubs[0].Id == 134)
                    {
                        // Reached when option 1 is first but the Cash or Bancontact branch did not
                        // apply. Ids 87 and 134 get consecutive periods from StartDate until
                        // subend, and each period is created as subscription 37.
                        var begindate = StartDate;
                        // A null StartDate makes the lifted comparison false, so no rows are
                        // created. Otherwise each iteration starts the day after the previous
                        // period's end, computed from currentsub, until a start reaches subend.
                        while (begindate < GlobalValues.subend)
                        {
                            foreach (Subscription sub in GlobalValues.CurrentSubs.Where(t => t.SubscriptionType == SubType.Subscription))
                            {
                                PayMethod paym = !createddom ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod == PayMethod.Empty ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod;
                                MemberOptions lvl12 = new(GlobalValues.alloptionsprice);
                                // Priced with currentsub.get_Amount(true) and ended at
                                // sub.CalculateEndDate for this period's start, with .Date
                                // dropping the time part.
                                var values = GlobalValues.CurrentMember.Subscriptions.AddSubscription(37, GlobalValues.currentOwner, GlobalValues.currentsub.get_Amount(true), lvl12, 0, begindate.Value, CleanDateTime(sub.CalculateEndDate(begindate.Value, GlobalValues.CurrentMember.OwnerId)).Date, "", "", (int)paym, GlobalValues.CreatedBy, aAutoExtend: false, aAutoEndDate: null);
                                if (values.IdCreated > 0)
                                {
                                    MemberSubscription newSub = new(TorveNoUtility.user, values.IdCreated);

                                    if (newSub != null)
                                    {
                                        newSub.Contract();

                                        string tid = newSub.Subscription.ContractHtmlId;

                                        if (!string.IsNullOrEmpty(tid))
                                        {

                                            if (HasHtml(tid, GlobalValues.GlobalLanguage.ToString(), newSub.OwnerId))
                                            {
                                                string html = GetHtml(tid, newSub.OwnerId);
                                                subcontract = newSub.ReplaceWithSubscriptionInfo(html.ToString());
                                                if (!string.IsNullOrEmpty(subcontract))
                                                {
                                                    GlobalValues.Contracts = new List<RequiredContracts>();
                                                    GlobalValues.Contracts.Add(new RequiredContracts
                                                    {
                                                        name = "Contract",
                                                        originalpath = SubscriptionTemplatePath(),
                                                        Content = subcontract,
                                                        MemberSubscription = newSub,
                                                        signatures = new List<Signature>
                                                            {
                                                                new Signature
                                                                {
                                                                    Description = "Member/membre",
                                                                    member = GlobalValues.CurrentMember,
                                                                    dy = 1460,
                                                                    dx = 430,
                                                                },

                                                            },
                                                        scrollvalue = 500,
                                                        member = GlobalValues.CurrentMember,
                                                        allowskip = false,
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                                // From here on, rows in this loop use the PayNowMethod rule
                                // described at createddom.
                                createddom = true;
                                foreach (SubscriptionOption opt in GlobalValues.CurrentOptions)
                                {
                                    decimal amt = !opt.HasAmount ? GlobalValues.periodprice * opt.Percentage / 100 : opt.Amount;
                                    GlobalValues.CurrentMember.Subscriptions.AddOption(values.IdCreated, GlobalValues.currentOwner, amt, opt.OptionId, GlobalValues.CreatedBy);
                                }
                                if (!createddom)
                                {
                                    paynowabo.Add(values.IdCreated);
                                }
                            }
                            // The next start is the day after this period's end; a period ending
                            // on the 14th makes the next one begin on the 15th.
                            begindate = CleanDateTime(GlobalValues.currentsub.CalculateEndDate(begindate.Value, GlobalValues.CurrentMember.OwnerId)).Date.AddDays(1);
                        }
                    }
                    //TWO YEAR
                    else if (GlobalValues.CurrentSubs[0].Id == 88 || GlobalValues.CurrentSubs[0].Id == 135)
                    {
                        // Two-year counterpart of the loop above, for ids 88 and 135.
                        var begindate = StartDate;
                        while (begindate < GlobalValues.subend)
                        {
                            foreach (Subscription sub in GlobalValues.CurrentSubs.Where(t => t.SubscriptionType == SubType.Subscription))
                            {
                                PayMethod paym = !createddom ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod == PayMethod.Empty ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod;
                                MemberOptions lvl12 = new(GlobalValues.alloptionsprice);
                                // Each period is created as subscription 38, priced and ended by
                                // the same rule as in the year loop.
                                var values = GlobalValues.CurrentMember.Subscriptions.AddSubscription(38, GlobalValues.currentOwner, GlobalValues.currentsub.get_Amount(true), lvl12, 0, begindate.Value, CleanDateTime(sub.CalculateEndDate(begindate.Value, GlobalValues.CurrentMember.OwnerId)).Date, "", "", (int)paym, GlobalValues.CreatedBy, aAutoExtend: false, aAutoEndDate: null);

                                if (values.IdCreated > 0)
                                {
                                    MemberSubscription newSub = new(TorveNoUtility.user, values.IdCreated);

                                    if (newSub != null)
                                    {
                                        newSub.Contract();

                                        string tid = newSub.Subscription.ContractHtmlId;

                                        if (!string.IsNullOrEmpty(tid))
                                        {

                                            if (HasHtml(tid, GlobalValues.GlobalLanguage.ToString(), newSub.OwnerId))
                                            {
                                                string html = GetHtml(tid, newSub.OwnerId);
                                                subcontract = newSub.ReplaceWithSubscriptionInfo(html.ToString());
                                                if (!string.IsNullOrEmpty(subcontract))
                                                {
                                                    GlobalValues.Contracts = new List<RequiredContracts>();
                                                    GlobalValues.Contracts.Add(new RequiredContracts
                                                    {
                                                        name = "Contract",
                                                        originalpath = SubscriptionTemplatePath(),
                                                        Content = subcontract,
                                                        MemberSubscription = newSub,
                                                        signatures = new List<Signature>
                                                            {
                                                                new Signature
                                                                {
                                                                    Description = "Member/membre",
                                                                    member = GlobalValues.CurrentMember,
                                                                    dy = 1460,
                                                                    dx = 430,
                                                                },

                                                            },
                                                        scrollvalue = 500,
                                                        member = GlobalValues.CurrentMember,
                                                        allowskip = false,
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                                createddom = true;
                                foreach (SubscriptionOption opt in GlobalValues.CurrentOptions)
                                {
                                    decimal amt = !opt.HasAmount ? GlobalValues.periodprice * opt.Percentage / 100 : opt.Amount;
                                    GlobalValues.CurrentMember.Subscriptions.AddOption(values.IdCreated, GlobalValues.currentOwner, amt, opt.OptionId, GlobalValues.CreatedBy);
                                }
                                if (!createddom)
                                {
                                    paynowabo.Add(values.IdCreated);
                                }
                            }
                            begindate = CleanDateTime(GlobalValues.currentsub.CalculateEndDate(begindate.Value, GlobalValues.CurrentMember.OwnerId)).Date.AddDays(1);
                        }
                    }
                }
                else
                {
                    // All other cases that reach this point. Each Subscription-type entry of
                    // CurrentSubs gets one row per period under its own id, priced with
                    // currentsub.get_Amount(true), until a period start reaches subend.
                    var begindate = StartDate;
                    while (begindate < GlobalValues.subend)
                    {
                        foreach (Subscription sub in GlobalValues.CurrentSubs.Where(t => t.SubscriptionType == SubType.Subscription))
                        {
                            PayMethod paym = !createddom ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod == PayMethod.Empty ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod;
                            MemberOptions lvl12 = new(GlobalValues.alloptionsprice);
                            var values = GlobalValues.CurrentMember.Subscriptions.AddSubscription(sub.Id, GlobalValues.currentOwner, GlobalValues.currentsub.get_Amount(true), lvl12, 0, begindate.Value, CleanDateTime(sub.CalculateEndDate(begindate.Value, GlobalValues.CurrentMember.OwnerId)).Date, "", "", (int)paym, GlobalValues.CreatedBy, aAutoExtend: false, aAutoEndDate: null);

                            if (values.IdCreated > 0)
                            {
                                MemberSubscription newSub = new(TorveNoUtility.user, values.IdCreated);

                                if (newSub != null)
                                {
                                    newSub.Contract();

                                    string tid = newSub.Subscription.ContractHtmlId;

                                    if (!string.IsNullOrEmpty(tid))
                                    {

                                        if (HasHtml(tid, GlobalValues.GlobalLanguage.ToString(), newSub.OwnerId))
                                        {
                                            string html = GetHtml(tid, newSub.OwnerId);
                                            subcontract = newSub.ReplaceWithSubscriptionInfo(html.ToString());
                                            if (!string.IsNullOrEmpty(subcontract))
                                            {
                                                GlobalValues.Contracts = new List<RequiredContracts>();
                                                GlobalValues.Contracts.Add(new RequiredContracts
                                                {
                                                    name = "Contract",
                                                    originalpath = SubscriptionTemplatePath(),
                                                    Content = subcontract,
                                                    MemberSubscription = newSub,
                                                    signatures = new List<Signature>
                                                            {
                                                                new Signature
                                                                {
                                                                    Description = "Member/membre",
                                                                    member = GlobalValues.CurrentMember,
                                                                    dy = 1460,
                                                                    dx = 430,
                                                                },

                                                            },
                                                    scrollvalue = 500,
                                                    member = GlobalValues.CurrentMember,
                                                    allowskip = false,
                                                });
                                            }
                                        }
                                    }
                                }

                            }
                            createddom = true;
                            foreach (SubscriptionOption opt in GlobalValues.CurrentOptions)
                            {
                                decimal amt = !opt.HasAmount ? GlobalValues.periodprice * opt.Percentage / 100 : opt.Amount;
                                GlobalValues.CurrentMember.Subscriptions.AddOption(values.IdCreated, GlobalValues.currentOwner, amt, opt.OptionId, GlobalValues.CreatedBy);
                            }
                            if (!createddom)
                            {
                                paynowabo.Add(values.IdCreated);
                            }
                        }
                        begindate = CleanDateTime(GlobalValues.currentsub.CalculateEndDate(begindate.Value, GlobalValues.CurrentMember.OwnerId)).Date.AddDays(1);
                    }
                }
            }

            // An entry-fee row is added only when currentsub has one. It starts and ends on
            // subbegin, which after the promo shift is a month past StartDate. Its text is the
            // ExtraSubMessage lines joined by newlines.
            if (TorveNoUtility.GetInstap(GlobalValues.currentsub) != null)
            {
                var instap = TorveNoUtility.GetInstap(GlobalValues.currentsub);
                MemberOptions lvl1 = new(0);
                // ?? binds more loosely than -, so the amount is overrideextrakost when that is
                // set, otherwise the entry-fee amount minus extrainstapdiscount. An override of 0
                // gives 0; no override with 50 and 10 gives 40. The discount is never taken off an
                // override.
                var values = GlobalValues.CurrentMember.Subscriptions.AddSubscription(instap.Id, GlobalValues.currentOwner, GlobalValues.overrideextrakost ?? instap.get_Amount(false) - GlobalValues.extrainstapdiscount, lvl1, 0, GlobalValues.subbegin, GlobalValues.subbegin, String.Join(Environment.NewLine, GlobalValues.ExtraSubMessage), "", (int)(GlobalValues.PayNowMethod == PayMethod.Empty ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod), GlobalValues.CreatedBy, aAutoExtend: false, aAutoEndDate: null);

                if (values.IdCreated > 0)
                {
                    MemberSubscription newSub = new(TorveNoUtility.user, values.IdCreated);

                    if (newSub != null)
                    {
                        newSub.Contract();

                        string tid = newSub.Subscription.ContractHtmlId;

                        if (!string.IsNullOrEmpty(tid))
                        {

                            if (HasHtml(tid, GlobalValues.GlobalLanguage.ToString(), newSub.OwnerId))
                            {
                                string html = GetHtml(tid, newSub.OwnerId);
                                subcontract = newSub.ReplaceWithSubscriptionInfo(html.ToString());
                                if (!string.IsNullOrEmpty(subcontract))
                                {
                                    // If the entry-fee row yields contract text, it replaces any
                                    // contract built from the subscription rows.
                                    GlobalValues.Contracts = new List<RequiredContracts>();
                                    GlobalValues.Contracts.Add(new RequiredContracts
                                    {
                                        name = "Contract",
                                        originalpath = SubscriptionTemplatePath(),
                                        Content = subcontract,
                                        MemberSubscription = newSub,
                                        signatures = new List<Signature>
                                                            {
                                                                new Signature
                                                                {
                                                                    Description = "Member/membre",
                                                                    member = GlobalValues.CurrentMember,
                                                                    dy = 1460,
                                                                    dx = 430,
                                                                },

                                                            },
                                        scrollvalue = 500,
                                        member = GlobalValues.CurrentMember,
                                        allowskip = false,
                                    });
                                }
                            }
                        }
                    }
                }



                // The same amount goes into the note's entry-fee sum, and the row's id joins
                // paynowabo.
                entryFeeTotal = entryFeeTotal + (GlobalValues.overrideextrakost ?? instap.get_Amount(false) - GlobalValues.extrainstapdiscount);
                paynowabo.Add(values.IdCreated);
            }


            // The note gets, after a newline if it already has text: an entry-fee line only when
            // entryFeeTotal is above zero, a promo line from subbegin through subbegin plus
            // PromoPeriod minus a day, and a contract-end line with subend. Each line is stamped
            // with the current time. A 30-day PromoPeriod starting on the 1st ends on the 30th.
            // The member is then saved with CreatedBy as Info2.
            if (GlobalValues.AddNote)
            {
                GlobalValues.CurrentMember.Note = GlobalValues.CurrentMember.Note + (string.IsNullOrWhiteSpace(GlobalValues.CurrentMember.Note) ? "" : Environment.NewLine) + (entryFeeTotal > 0 ? string.Format("{0:dd/MM/yyyy HH:mm} {1} = €{2:0.00}", DateTime.Now, Translate.TranslateCodeBehind("EntryFee", GlobalValues.GlobalLanguage), entryFeeTotal) + Environment.NewLine : "") + string.Format("{0:dd/MM/yyyy HH:mm} {1} van {2:dd/MM/yyyy} {3} {4:dd/MM/yyyy}", DateTime.Now, GlobalValues.currentpromo, GlobalValues.subbegin, Translate.TranslateCodeBehind("tot", GlobalValues.GlobalLanguage), GlobalValues.subbegin.Add(GlobalValues.PromoPeriod).AddDays(-1)) + Environment.NewLine + string.Format("{0:dd/MM/yyyy HH:mm} {1}: {2:dd/MM/yyyy}", DateTime.Now, Translate.TranslateCodeBehind("ContractEnd", GlobalValues.GlobalLanguage), GlobalValues.subend);
                GlobalValues.CurrentMember.Info2 = GlobalValues.CreatedBy;
                GlobalValues.CurrentMember.Update(GlobalValues.CreatedBy);
            }

            // The free month runs from the day after the member's last valid date to one month
            // after that date, at amount zero.
            if (GlobalValues.AddFreeMonth)
            {
                MemberOptions lvl1 = new(0);
                MemberSubscription newSub = new(TorveNoUtility.user, 377);
                GlobalValues.CurrentMember.Subscriptions.AddSubscription(377, GlobalValues.currentOwner, 0, lvl1, 0, GlobalValues.CurrentMember.LastSubscriptionValidUntil.AddDays(1), GlobalValues.CurrentMember.LastSubscriptionValidUntil.AddMonths(1), "Promo - Gratis Maand bij Aanbrengen Bestaand Lid", "", (int)(GlobalValues.PayNowMethod == PayMethod.Empty ? GlobalValues.SubPayMethod : GlobalValues.PayNowMethod), GlobalValues.CreatedBy, aAutoExtend: false, aAutoEndDate: null);

                if (newSub != null)
                {
                    newSub.Contract();

                    string tid = newSub.Subscription.ContractHtmlId;

                    if (!string.IsNullOrEmpty(tid))
                    {

                        if (HasHtml(tid, GlobalValues.GlobalLanguage.ToString(), newSub.OwnerId))
                        {
                            string html = GetHtml(tid, newSub.OwnerId);
                            subcontract = newSub.ReplaceWithSubscriptionInfo(html.ToString());
                            if (!string.IsNullOrEmpty(subcontract))
                            {
                                // A contract from the free-month step likewise replaces any
                                // earlier contract.
                                GlobalValues.Contracts = new List<RequiredContracts>();
                                GlobalValues.Contracts.Add(new RequiredContracts
                                {
                                    name = "Contract",
                                    originalpath = SubscriptionTemplatePath(),
                                    Content = subcontract,
                                    MemberSubscription = newSub,
                                    signatures = new List<Signature>
                                                            {
                                                                new Signature
                                                                {
                                                                    Description = "Member/membre",
                                                                    member = GlobalValues.CurrentMember,
                                                                    dy = 1460,
                                                                    dx = 430,
                                                                },

                                                            },
                                    scrollvalue = 500,
                                    member = GlobalValues.CurrentMember,
                                    allowskip = false,
                                });
                            }
                        }
                    }
                }

                ClubTablet.Views.MemberChoice.GlobalValues.CurrentMember.Note += "Gratis Maand Promo bij aanbrengen Nieuw Lid";
                // This save passes the fixed value Kiosk rather than CreatedBy.
                ClubTablet.Views.MemberChoice.GlobalValues.CurrentMember.Update("Kiosk");
                // The flag is cleared so a second pass through RecordConfirmedSubscriptions does not grant another free
                // month.
                ClubTablet.Views.MemberChoice.GlobalValues.AddFreeMonth = false;
            }
        }
        #endregion button functions

        /// <summary>
        /// Unwraps a nullable date. A null value throws InvalidOperationException; inside
        /// RecordConfirmedSubscriptions, that passes through Dispatcher.Invoke to btnNext_Click's
        /// catch.
        /// </summary>
        public DateTime CleanDateTime(DateTime? myDate)
        {
            return myDate.Value;
        }

        #region checked events

        /// <summary>
        /// Sets the Next buttons for the chosen date and does nothing until dateselected is true.
        /// Inside the promo window it writes the combined promo into the session (zero entry fee, a
        /// PromoPeriod of the current month's length, its name and message) and shows the promo
        /// button. Outside the window it shows the plain Next button and hides the promo one.
        /// </summary>
        public void CheckRadioButton()
        {
            try
            {
                if (dateselected == true)
                {
                    if (startpromo <= DateTime.Now && DateTime.Now < endpromo)
                    {
                        GlobalValues.ExtraSubMessage.Add("Gratis Maand + Gratis Instap");
                        GlobalValues.overrideextrakost = 0;
                        // Uses the number of days in the current month, not in the month of
                        // StartDate: 28 in a non-leap February, 31 in March.
                        GlobalValues.PromoPeriod = new TimeSpan(DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 0, 0, 0);
                        GlobalValues.currentpromo = "Gratis Maand + Gratis Instap Promo";
                        btnNextWithPromoIsEnabled = true;
                        btnNextWithPromoVisibility = Visibility.Visible;
                        ResetInfo();

                        // Written after ResetInfo, because ResetInfo sets this label from
                        // GlobalValues.entryfee, which this promo does not change.
                        lblInstapContent = "€ 0";
                    }
                    else
                    {
                        btnNextWithPromoIsEnabled = false;
                        btnNextWithPromoVisibility = Visibility.Hidden;
                        btnNextVisibility = Visibility.Visible;
                        btnNextIsEnabled = true;
                        ResetInfo();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CheckRadioButton");
            }
        }

        /// <summary>
        /// The guard avoids raising PropertyChanged when the box is already ticked. The pay method
        /// is set before DeletePayNowDiscount, and CheckRadioButton runs last so its refresh sees
        /// the reverted subscription and a zero discount.
        /// </summary>
        public void rdbCofidis_Checked()
        {
            try
            {
                if (IsCofidisChecked == false)
                {
                    IsCofidisChecked = true;
                }
                GlobalValues.SubPayMethod = PayMethod.Cofidis;
                DeletePayNowDiscount();
                CheckRadioButton();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "rdbCofidis_Checked");
            }
        }

        /// <summary>
        /// Applies the pay-now swap and discount, sets Cash, then refreshes through
        /// CheckRadioButton. AddPayNowDiscount does not read SubPayMethod, so the order of those
        /// two steps does not change its result. A second call finds the counterpart id already in
        /// place; none of its tests match, so the earlier totalkorting stays.
        /// </summary>
        public void rdbNow_Checked()
        {
            try
            {
                if (IsNowChecked == false)
                {
                    IsNowChecked = true;
                }
                AddPayNowDiscount();
                GlobalValues.SubPayMethod = PayMethod.Cash;
                CheckRadioButton();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "rdbNow_Checked");
            }
        }



        #endregion checked events

        #region Eventhandlers
        /// <summary>
        /// Called from the view and from the StartDate setter with null arguments; the arguments
        /// are not used.
        /// </summary>
        private void DatePicker_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                dateselected = true;
                ResetInfo(); //Get new subscriptioninfo
                CheckRadioButton(); //Check if checkbox needs to be enabled/disabled
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "DatePicker_SelectedDateChanged");
            }
        }
        #endregion Eventhandlers

        /// <summary>
        /// Recomputes every label from the session. Without a start date it changes nothing, not
        /// even subbegin. It ticks the radio button that matches SubPayMethod; for any other pay
        /// method it ticks neither.
        /// </summary>
        public void ResetInfo()
        {
            try
            {
                if (!StartDate.HasValue)
                {
                    return;
                }

                if (GlobalValues.SubPayMethod == PayMethod.Cash)
                {
                    IsNowChecked = true;
                }
                else if (GlobalValues.SubPayMethod == PayMethod.Cofidis)
                {
                    IsCofidisChecked = true;
                }

                // subbegin follows StartDate on every refresh, so a later ResetInfo undoes the
                // one-month shift that RecordConfirmedSubscriptions applies.
                GlobalValues.subbegin = StartDate.Value;

                lblStopDateContent = GlobalValues.subend.ToShortDateString();
                SelectedSubscription = GlobalValues.currentsub.Description;
                // Amounts use the format 0.##, which gives at most two decimals and no trailing
                // zeros, so 12.50 shows as 12.5 and 12 as 12.
                lblBasePriceContent = "€ " + GlobalValues.currentsub.DefaultCostTotal.ToString("0.##");
                lblOptionsContent = string.Join(", ", (GlobalValues.CurrentOptions).Select(t => t.Option.Description));
                lblOptionsPriceContent = "€ " + GlobalValues.optionsprice.ToString("0.##");
                lblInstapContent = "€ " + GlobalValues.entryfee.ToString("0.##");
                lblDiscountContent = "€ " + (GlobalValues.extradiscount + GlobalValues.optionsdiscount).ToString("0.##");
                // The total is the base price plus options minus both discounts: 30 + 10 - (5 + 2)
                // shows € 33.
                lblTotalPriceContent = "€ " + (GlobalValues.currentsub.DefaultCostTotal + GlobalValues.optionsprice - ((GlobalValues.extradiscount) + (GlobalValues.optionsdiscount))).ToString("0.##");
                // The per-period suffix appears only when the summed period price is above zero.
                lblPeriodicCostContent = "€ " + (GlobalValues.periodprice + GlobalValues.periodoptionprice).ToString("0.##") + ((GlobalValues.periodprice + GlobalValues.periodoptionprice > 0) ? " / 4w" : "");
                lblPayNowContent = "€ " + GlobalValues.totalamountpaynow.ToString("0.##");
                lblCurrentPromoContent = GlobalValues.currentpromo;
                // This replaces the discount label written above. With no pay-now discount, only
                // optionsdiscount is multiplied by contractduration: 5 + 2 x 12 shows € 29.
                // Otherwise the pay-now discount is shown without its sign, so -75 shows as € 75.
                if (totalkorting == 0)
                {
                    lblDiscountContent = "€ " + (GlobalValues.extradiscount + GlobalValues.optionsdiscount * GlobalValues.contractduration).ToString("0.##");
                }
                else
                {
                    lblDiscountContent = "€ " + Math.Abs(totalkorting).ToString("0.##");
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "ResetInfo");
            }
        }

        /// <summary>
        /// Swaps the first subscription for its pay-now counterpart (37 to 370, 134 to 372, 87 to
        /// 373, 38 to 374, 135 to 375, 88 to 376) and records the difference in totalkorting. With
        /// options, the swap happens only when the first option's Option.Id is not 1, and five
        /// percent of that option's Amount over the term is also deducted. Without options, all six
        /// ids swap. Any other id changes nothing.
        /// </summary>
        private void AddPayNowDiscount()
        {
            try
            {
                if (GlobalValues.CurrentOptions != null && GlobalValues.CurrentOptions.Count != 0)
                {
                    //YEAR
                    if (GlobalValues.CurrentSubs[0].Id == 37
                     || GlobalValues.CurrentSubs[0].Id == 134
                     || GlobalValues.CurrentSubs[0].Id == 87)
                    {
                        if (GlobalValues.CurrentSubs[0].Id == 37&& GlobalValues.CurrentOptions[0].Option.Id != 1)
                        {
                            // Year example: base 30, first option Amount 25 and counterpart 300
                            // give -360 - (25 x 12 / 100 x 5 = 15) + 300 = -75.
                            totalkorting = -(GlobalValues.CurrentSubs[0].DefaultCostTotal * 12) - GlobalValues.CurrentOptions[0].Amount * 12 / 100 * 5;
                            GlobalValues.CurrentSubs[0] = null;
                            GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(370);
                            totalkorting += GlobalValues.CurrentSubs[0].DefaultCostTotal;
                        }
                        else if (GlobalValues.CurrentSubs[0].Id == 134 && GlobalValues.CurrentOptions[0].Option.Id != 1)
                        {
                            totalkorting = -(GlobalValues.CurrentSubs[0].DefaultCostTotal * 12) - GlobalValues.CurrentOptions[0].Amount * 12 / 100 * 5;
                            GlobalValues.CurrentSubs[0] = null;
                            GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(372);
                            totalkorting += GlobalValues.CurrentSubs[0].DefaultCostTotal;
                        }
                        else if (GlobalValues.CurrentSubs[0].Id == 87 && GlobalValues.CurrentOptions[0].Option.Id != 1)
                        {
                            totalkorting = -(GlobalValues.CurrentSubs[0].DefaultCostTotal * 12) - GlobalValues.CurrentOptions[0].Amount * 12 / 100 * 5;
                            GlobalValues.CurrentSubs[0] = null;
                            GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(373);
                            totalkorting += GlobalValues.CurrentSubs[0].DefaultCostTotal;
                        }

                        
                    }
                    //TWO YEAR
                    else if (GlobalValues.CurrentSubs[0].Id == 38
                         || GlobalValues.CurrentSubs[0].Id == 135
                         || GlobalValues.CurrentSubs[0].Id == 88)
                    {
                        if (GlobalValues.CurrentSubs[0].Id == 38 && GlobalValues.CurrentOptions[0].Option.Id != 1)
                        {
                            // Two-year example: base 30, Amount 25 and counterpart 600 give -720 -
                            // 30 + 600 = -150.
                            totalkorting = -(GlobalValues.CurrentSubs[0].DefaultCostTotal * 24) - GlobalValues.CurrentOptions[0].Amount * 24 / 100 * 5;
                            GlobalValues.CurrentSubs[0] = null;
                            GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(374);
                            totalkorting += GlobalValues.CurrentSubs[0].DefaultCostTotal;
                        }
                        else if (GlobalValues.CurrentSubs[0].Id == 135 && GlobalValues.CurrentOptions[0].Option.Id != 1)
                        {
                            totalkorting = -(GlobalValues.CurrentSubs[0].DefaultCostTotal * 24) - GlobalValues.CurrentOptions[0].Amount * 24 / 100 * 5;
                            GlobalValues.CurrentSubs[0] = null;
                            GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(375);
                            totalkorting += GlobalValues.CurrentSubs[0].DefaultCostTotal;
                        }
                        else if (GlobalValues.CurrentSubs[0].Id == 88 && GlobalValues.CurrentOptions[0].Option.Id != 1)
                        {
                            totalkorting = -(GlobalValues.CurrentSubs[0].DefaultCostTotal * 24) - GlobalValues.CurrentOptions[0].Amount * 24 / 100 * 5;
                            GlobalValues.CurrentSubs[0] = null;
                            GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(376);
                            totalkorting += GlobalValues.CurrentSubs[0].DefaultCostTotal;
                        }
                    }
                }
                else
                {
                    if (GlobalValues.CurrentSubs[0].Id == 37)
                    {
                        // Without options only the base prices count: base 30 and counterpart 300
                        // give -360 + 300 = -60.
                        totalkorting = -(GlobalValues.CurrentSubs[0].DefaultCostTotal * 12);
                        GlobalValues.CurrentSubs[0] = null;
                        GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(370);
                        totalkorting += GlobalValues.CurrentSubs[0].DefaultCostTotal;
                    }
                    else if (GlobalValues.CurrentSubs[0].Id == 134)
                    {
                        totalkorting = -(GlobalValues.CurrentSubs[0].DefaultCostTotal * 12);
                        GlobalValues.CurrentSubs[0] = null;
                        GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(372);
                        totalkorting += GlobalValues.CurrentSubs[0].DefaultCostTotal;
                    }
                    else if (GlobalValues.CurrentSubs[0].Id == 87)
                    {
                        totalkorting = -(GlobalValues.CurrentSubs[0].DefaultCostTotal * 12);
                        GlobalValues.CurrentSubs[0] = null;
                        GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(373);
                        totalkorting += GlobalValues.CurrentSubs[0].DefaultCostTotal;
                    }
                    else if (GlobalValues.CurrentSubs[0].Id == 38)
                    {
                        totalkorting = -(GlobalValues.CurrentSubs[0].DefaultCostTotal * 24);
                        GlobalValues.CurrentSubs[0] = null;
                        GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(374);
                        totalkorting += GlobalValues.CurrentSubs[0].DefaultCostTotal;
                    }
                    else if (GlobalValues.CurrentSubs[0].Id == 135)
                    {
                        totalkorting = -(GlobalValues.CurrentSubs[0].DefaultCostTotal * 24);
                        GlobalValues.CurrentSubs[0] = null;
                        GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(375);
                        totalkorting += GlobalValues.CurrentSubs[0].DefaultCostTotal;
                    }
                    else if (GlobalValues.CurrentSubs[0].Id == 88)
                    {
                        totalkorting = -(GlobalValues.CurrentSubs[0].DefaultCostTotal * 24);
                        GlobalValues.CurrentSubs[0] = null;
                        GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(376);
                        totalkorting += GlobalValues.CurrentSubs[0].DefaultCostTotal;
                    }
                }

                // TotalKorting is published for RecordConfirmedSubscriptions, where the two-year pay-now branch subtracts it
                // from the option amounts.
                GlobalValues.TotalKorting = totalkorting;

                // Each PayNowOptions id is added at most once: ids already present, or for which
                // GetOption returns null, are skipped. This step runs even when no subscription
                // was swapped.
                foreach (int id in GlobalValues.PayNowOptions)
                {
                    if (!GlobalValues.CurrentOptions.Where(t => t.OptionId == id).Any())
                    {
                        var option = TorveNoUtility.GetOption(id);
                        if (option != null)
                        {
                            GlobalValues.CurrentOptions.Add(option);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "AddPayNowDiscount");
            }

        }

        /// <summary>
        /// Reverses AddPayNowDiscount. It maps a counterpart id in CurrentSubs[0] back to its base
        /// id, zeroes both discount values, and removes every option whose OptionId is in
        /// PayNowOptions, including one chosen before the pay-now step. An empty CurrentSubs throws
        /// at the first test; HandleGeneralError reports it and the discounts keep their values.
        /// </summary>
        private void DeletePayNowDiscount()
        {
            try
            {
                if (GlobalValues.CurrentSubs[0].Id == 370)
                {
                    GlobalValues.CurrentSubs[0] = null;
                    GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(37);
                }
                else if (GlobalValues.CurrentSubs[0].Id == 372)
                {
                    GlobalValues.CurrentSubs[0] = null;
                    GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(134);
                }
                else if (GlobalValues.CurrentSubs[0].Id == 373)
                {
                    GlobalValues.CurrentSubs[0] = null;
                    GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(87);
                }
                else if (GlobalValues.CurrentSubs[0].Id == 374)
                {
                    GlobalValues.CurrentSubs[0] = null;
                    GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(38);
                }
                else if (GlobalValues.CurrentSubs[0].Id == 375)
                {
                    GlobalValues.CurrentSubs[0] = null;
                    GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(135);
                }
                else if (GlobalValues.CurrentSubs[0].Id == 376)
                {
                    GlobalValues.CurrentSubs[0] = null;
                    GlobalValues.CurrentSubs[0] = TorveNoUtility.GetSubscription(88);
                }

                totalkorting = 0;
                GlobalValues.TotalKorting = 0;

                if (GlobalValues.CurrentOptions != null)
                {
                    foreach (int id in GlobalValues.PayNowOptions)
                    {
                        GlobalValues.CurrentOptions.RemoveAll(t => t.OptionId == id);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "DeletePayNowDiscount");
            }
        }

        /// <summary>
        /// Answer handler for the close prompt that btnHome_Click opens. For the answer False it
        /// stays on the page. Otherwise, on the UI thread, it clears the session object, drops the
        /// reference to it and unwinds navigation.
        /// </summary>
        private void ExitForm(string returnvalue = null)
        {
            try
            {
                if (CurrentMainViewModel == null) { return; }

                MyDialogViewModel.LastPromptvalue -= ExitForm;
                if (returnvalue == "False") { return; }

                Application.Current.Dispatcher.Invoke(() =>
                {
                    //Clear model
                    GlobalValues.Clear();
                    GlobalValues = null;

                    // Steps back while history remains, then removes back entries until
                    // RemoveBackEntry returns null, which leaves the back journal empty.
                    if (CurrentMainViewModel.NavigationService.CanGoBack || CurrentMainViewModel.NavigationService.CanGoForward)
                    {
                        while (CurrentMainViewModel.NavigationService.CanGoBack)
                        {
                            CurrentMainViewModel.NavigationService.GoBack();
                        }

                        JournalEntry l = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                        while (l != null)
                        {
                            l = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "ExitForm");
            }
        }

        /// <summary>
        /// Attaches ExitForm before prompting so the OK or not-OK answer reaches it; ExitForm
        /// detaches itself when it handles the answer.
        /// </summary>
        private void btnHome_Click()
        {
            try
            {
                MyDialogViewModel.LastPromptvalue += ExitForm;
                MyDialogViewModel.Prompt(Translate.TranslateCodeBehind("AreYouSureClose", GlobalValues.GlobalLanguage), "", "", InputType.OkNok);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnHome_Click");
            }
        }

        #region Commands

        /// <summary>
        /// Each command is created the first time it is read, and the same instance is returned
        /// after that, so the view binds one object per button.
        /// </summary>
        ICommand _BackCommand;
        public ICommand BackCommand
        {
            get
            {
                return _BackCommand ?? (_BackCommand = new ClubTablet.Customs.CommandHandler(param => btnBack_Click(), true));
            }
        }

        ICommand _NextCommand;
        public ICommand NextCommand
        {
            get
            {
                return _NextCommand ?? (_NextCommand = new ClubTablet.Customs.CommandHandler(param => btnNext_Click(), true));
            }
        }

        ICommand _HomeCommand;
        public ICommand HomeCommand
        {
            get
            {
                return _HomeCommand ?? (_HomeCommand = new ClubTablet.Customs.CommandHandler(param => btnHome_Click(), true));
            }
        }

        ICommand _NextWithPromoCommand;
        public ICommand NextWithPromoCommand
        {
            get
            {
                return _NextWithPromoCommand ?? (_NextWithPromoCommand = new ClubTablet.Customs.CommandHandler(param => btnNextWithPromo_Click(), true));
            }
        }

        /// <summary>
        /// Marks free entry: the marker text is added to ExtraSubMessage only once, the entry-fee
        /// override becomes zero, and the promo name is cleared so the labels and the note show
        /// none.
        /// </summary>
        private void chckFreeInstap_Checked()
        {
            try
            {
                if (!GlobalValues.ExtraSubMessage.Contains("#0InstapSelected#"))
                {
                    GlobalValues.ExtraSubMessage.Add("#0InstapSelected#");
                }
                GlobalValues.overrideextrakost = 0;
                // A free entry fee is exclusive of the free-month promo; PromoPeriod zero skips
                // the promo subscription in RecordConfirmedSubscriptions.
                GlobalValues.PromoPeriod = TimeSpan.Zero;
                GlobalValues.currentpromo = "";

                ResetInfo();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "chckFreeInstap_Checked");
            }
        }

        /// <summary>
        /// Restores what the check changed: removes the marker, drops the override so the entry-fee
        /// amount minus extrainstapdiscount applies again, sets PromoPeriod to the current month's
        /// length, and takes the promo name from the CurrentPromo_Name setting.
        /// </summary>
        private void chckFreeInstap_Unchecked()
        {
            try
            {
                GlobalValues.ExtraSubMessage.Remove("#0InstapSelected#");
                GlobalValues.overrideextrakost = null;
                GlobalValues.PromoPeriod = new TimeSpan(DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 0, 0, 0);
                GlobalValues.currentpromo = ClubTablet.Properties.Settings.Default.CurrentPromo_Name;

                ResetInfo();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "chckFreeInstap_Unchecked");
            }
        }

        /// <summary>
        /// Unticks free entry first, which restores the default promo and refreshes the labels. It
        /// then overrides that with the combined promo (zero entry fee, the current month's length,
        /// a fixed name and message) and continues as Next does. The labels are not refreshed after
        /// this override.
        /// </summary>
        private void btnNextWithPromo_Click()
        {
            try
            {
                IsFreeInstapChecked = false;
                GlobalValues.ExtraSubMessage.Add("Gratis Maand + Gratis Instap");
                GlobalValues.overrideextrakost = 0;
                GlobalValues.PromoPeriod = new TimeSpan(DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month), 0, 0, 0);
                GlobalValues.currentpromo = "Gratis Maand + Gratis Instap Promo";

                btnNext_Click();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnNextWithPromo_Click");
            }
        }
        #endregion

        #endregion Functions
    }
}
