/*
 * Builds the data behind a dialog that adds a subscription to a member and then puts it in the
 * point-of-sale cart. The constructor fills SubList from the connected user's subscriptions,
 * selects the first one and opens the popup through SubscriptionCommand. Every change of
 * selectedSubscription runs SetSub, which sets the pay dates, visibilities and enabled flags, and
 * then CalculateAmount, which sets the price and the part-month amount. The OK command runs
 * OnSubscriptionSelection, which recomputes the end date and the pro rata through CalculateProRata
 * and CalculateTotalPrice; AddSubscription then saves the subscription, closes the dialog and
 * calls AddSubcriptionToCart. Money values are kept as text fields and parsed back whenever a sum
 * is needed.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.Views;
using Club_BarTender_Wpf.Views.Tables;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Club_BarTender_Wpf.ViewsModel.Tables;
using CTEPDotNetLib;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class AddSubscriptionFormViewModel : BaseViewModel
    {
        public bool OpenSubscriptionPopup = true;
        /// <summary>
        /// Starts true from its initializer and is cleared only at the end of the constructor, so
        /// the guarded block in the constructor always runs.
        /// </summary>
        public bool isInitialLoad = true;
        /// <summary>
        /// Raised by Close, which AddSubscription calls before refreshing data and filling the
        /// cart. Nothing happens when no handler is attached.
        /// </summary>
        public event Action RequestClose;
        #region Property Declaration
        /// <summary>
        /// Member passed to the constructor. Only CalculateAmount reads it;
        /// OnSubscriptionSelection, CalculateProRata and AddSubscription read
        /// CurrentMainViewModel.mMember instead, so the prices from SetSub and from the OK path
        /// each follow the status of the member they read.
        /// </summary>
        Member mMember;
        /// <summary>
        /// Part-month amount and full price last worked out by CalculateAmount, before they are
        /// written as text to txtProrata and TxtPrice.
        /// </summary>
        decimal mProrata;
        decimal mAmount;
        private bool _OpenSubscriptionFlyoutPopup;

        public bool OpenSubscriptionFlyoutPopup
        {
            get
            {
                return _OpenSubscriptionFlyoutPopup;
            }

            set
            {
                _OpenSubscriptionFlyoutPopup = value;
                this.OnPropertyChanged("OpenSubscriptionFlyoutPopup");
            }
        }

        private bool _IsOkButtonPressed;

        public bool IsOkButtonPressed
        {
            get
            {
                return _IsOkButtonPressed;
            }

            set
            {
                _IsOkButtonPressed = value;
                this.OnPropertyChanged("IsOkButtonPressed");
            }
        }
        private ObservableCollection<SubscriptionModel> _SubList;

        public ObservableCollection<SubscriptionModel> SubList
        {
            get
            {
                return _SubList;
            }
            set
            {
                _SubList = value;
                this.OnPropertyChanged("SubList");
            }
        }
        private SubscriptionModel _selectedSubscription;

        /// <summary>
        /// The setter runs SetSub before raising the change, so the dates, visibilities, VisitsLeft
        /// and the prices are already updated when bindings hear of the new selection. Setting null
        /// skips the recalculation.
        /// </summary>
        public SubscriptionModel selectedSubscription
        {
            get
            {
                return _selectedSubscription;
            }
            set
            {
                _selectedSubscription = value;
                SetSub();
                this.OnPropertyChanged("selectedSubscription");
            }
        }
        private DateTime _DatePayBegin;

        public DateTime DatePayBegin
        {
            get { return _DatePayBegin; }
            set { _DatePayBegin = value; this.OnPropertyChanged("DatePayBegin"); }
        }

        private bool _IsVisitLeft;

        public bool IsVisitLeft
        {
            get { return _IsVisitLeft; }
            set { _IsVisitLeft = value; this.OnPropertyChanged("IsVisitLeft"); }
        }

        private Visibility _VisitsLeftVisibility;

        public Visibility VisitsLeftVisibility
        {
            get { return _VisitsLeftVisibility; }
            set { _VisitsLeftVisibility = value; OnPropertyChanged("VisitsLeftVisibility"); }
        }

        private Visibility _lblVisitsLeftVisibility;

        public Visibility lblVisitsLeftVisibility
        {
            get { return _lblVisitsLeftVisibility; }
            set { _lblVisitsLeftVisibility = value; OnPropertyChanged("lblVisitsLeftVisibility"); }
        }

        private string _VisitsLeft = "";

        /// <summary>
        /// Visit count as text. AddSubscription converts it with Convert.ToInt32 for visit-limited
        /// subscriptions, so it must hold a whole number there. SetSub fills it from MaximumVisits,
        /// and OnSubscriptionSelection overwrites it only when it is empty or when the subscription
        /// has no usable maximum.
        /// </summary>
        public string VisitsLeft
        {
            get { return _VisitsLeft; }
            set { _VisitsLeft = value; this.OnPropertyChanged("VisitsLeft"); }
        }
        private bool _IsDatePayBeginEnabled = true;

        public bool IsDatePayBeginEnabled
        {
            get { return _IsDatePayBeginEnabled; }
            set { _IsDatePayBeginEnabled = value; this.OnPropertyChanged("IsDatePayBeginEnabled"); }
        }


        private DateTime _DatePayEnd;

        public DateTime DatePayEnd
        {
            get { return _DatePayEnd; }
            set { _DatePayEnd = value; this.OnPropertyChanged("DatePayEnd"); }
        }


        private Visibility _lblToVisibility;

        public Visibility lblToVisibility
        {
            get { return _lblToVisibility; }
            set { _lblToVisibility = value; this.OnPropertyChanged("lblToVisibility"); }
        }

        private Visibility _DatePayEndVisibility;

        public Visibility DatePayEndVisibility
        {
            get { return _DatePayEndVisibility; }
            set { _DatePayEndVisibility = value; this.OnPropertyChanged("DatePayEndVisibility"); }
        }


        private bool _IsDatePayEndIsEnabled = true;

        public bool IsDatePayEndIsEnabled
        {
            get { return _IsDatePayEndIsEnabled; }
            set { _IsDatePayEndIsEnabled = value; this.OnPropertyChanged("IsDatePayEndIsEnabled"); }
        }
        private DateTime _DateAutoEnd;

        public DateTime DateAutoEnd
        {
            get { return _DateAutoEnd; }
            set { _DateAutoEnd = value; this.OnPropertyChanged("DateAutoEnd"); }
        }

        private Visibility _DateAutoEndVisibility;

        public Visibility DateAutoEndVisibility
        {
            get { return _DateAutoEndVisibility; }
            set { _DateAutoEndVisibility = value; this.OnPropertyChanged("DateAutoEndVisibility"); }
        }
        private Visibility _Label3Visibility;

        public Visibility Label3Visibility
        {
            get
            {
                return _Label3Visibility;
            }

            set
            {
                _Label3Visibility = value;
                OnPropertyChanged("Label3Visibility");
            }
        }
        private Visibility _ProrataVisibility;

        public Visibility ProrataVisibility
        {
            get
            {
                return _ProrataVisibility;
            }

            set
            {
                _ProrataVisibility = value;
                OnPropertyChanged("ProrataVisibility");
            }
        }

        /// <summary>
        /// Holds the result of the last CalculateProRata call made by OnSubscriptionSelection,
        /// which first resets it to false.
        /// </summary>
        public bool lProRata = false;

        /// <summary>
        /// Domain subscription looked up by OnSubscriptionSelection and read by CalculateProRata
        /// and CalculateTotalPrice. It is a different member from the public selectedSubscription,
        /// which holds the list item chosen in the view.
        /// </summary>
        private Subscription SelectedSubscription;

        private bool IsProRataEnabled;

        /// <summary>
        /// Pro rata amount as text, "0.00" when none applies. CalculateTotalPrice and
        /// AddSubscription parse it, and text that fails to parse counts as zero there.
        /// </summary>
        private String _txtProrata = "";
        public String txtProrata
        {
            get
            {
                return _txtProrata;
            }
            set
            {
                _txtProrata = value;
                OnPropertyChanged("txtProrata");
            }
        }

        /// <summary>
        /// Full price as text. CalculateProRata parses it with Decimal.Parse, so an empty or
        /// non-numeric value makes that call fail and return false; the other readers treat such
        /// text as zero.
        /// </summary>
        private String _TxtPrice = "";
        public String TxtPrice
        {
            get
            {
                return _TxtPrice;
            }
            set
            {
                _TxtPrice = value;
                OnPropertyChanged("TxtPrice");
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// CalculateAmount reads the member's StatusId while the first item is being selected; a
        /// null member makes that calculation fail into HandleGeneralError.
        /// </summary>
        public AddSubscriptionFormViewModel(Member member)
        {
            if (isInitialLoad)
            {
                // Null entries are skipped, so SubList can be shorter than the source list.
                SubList = new ObservableCollection<SubscriptionModel>();
                foreach (Subscription t in ConnectedUser.Subscriptions.SubscriptionList)
                {
                    if (t != null)
                    {
                        SubList.Add(new SubscriptionModel { SubcriptionId = t.Id, Description = t.Description });
                    }
                }
                // Assigned before the first selection because the selectedSubscription setter
                // reaches CalculateAmount, which reads mMember.
                mMember = member;

                // The list must hold at least one subscription. On an empty list this index throws
                // out of the constructor, because no catch surrounds it.
                this.selectedSubscription = SubList[0];
                // Runs after the first selection, so the popup opens with SubList and the computed
                // fields already filled.
                AddSubscriptionForm_Load();
                this.isInitialLoad = false;
            }
        }
        #endregion

        #region Controls Events
        /// <summary>
        /// The OK button hands the current list item to OnSubscriptionSelection, which recalculates
        /// and, on the paths that reach its end, saves the subscription.
        /// </summary>
        private void BtnOK_Click()
        {
            OnSubscriptionSelection(this.selectedSubscription);
        }
        #endregion

        #region Methods
        /// <summary>
        /// 1 means pay-period mode. CalculateProRata passes index == 1 to GetAmountByStatus and
        /// uses the pay-period length only then, and AddSubscription passes the same comparison on.
        /// OnSubscriptionSelection sets it to 0 for durations other than Always, Months and Years,
        /// and for subscriptions without a pay period.
        /// </summary>
        private int cmbPaymentSelectedIndex = 1;
        /// <summary>
        /// Money amounts kept as text. CalculateTotalPrice reads Paid, txtOptions, txtReminder and
        /// txtDiscountAmount and writes Paid, txtReminder and txtTotal. Reminder is a separate
        /// field from txtReminder.
        /// </summary>
        private string Paid = "0";
        private string Reminder = "0";
        private string txtOptions = "0";
        private string txtReminder;
        private string txtDiscountAmount = "0";
        private string txtTotal = string.Empty;

        /// <summary>
        /// Works out the part-month share from DatePayBegin to the end of its month and writes it
        /// to txtProrata. Returns false when there is no current member, no subscription, the
        /// subscription has no pro rata, or an error is raised. Returns true once
        /// CalculateTotalPrice has run. It reads the SelectedSubscription field, which
        /// OnSubscriptionSelection sets.
        /// </summary>
        private bool CalculateProRata(decimal aAmount = 0)
        {
            try
            {
                // Checked first because both the price lookup and the later price reset need the
                // member's StatusId.
                if (CurrentMainViewModel.mMember == null)
                    return false;
                var lSub = SelectedSubscription;
                if (lSub != null)
                {
                    if (!lSub.ProRata)
                    {
                        txtProrata = "0.00";
                        return false;
                    }
                    // lDays counts the days left in the begin month, the begin day included.
                    int lDays = 0;
                    var lPayBeginDate = DatePayBegin.Date;
                    var lBeginDate = lPayBeginDate.Date;

                    double lSubTotal = 0;
                    // Without a default cost the base stays 0, which makes the pro rata 0.00. A
                    // positive aAmount from the caller is used as the base instead of a fresh
                    // status lookup.
                    if (lSub.HasDefaultCost)
                    {
                        if (aAmount > 0)
                        {
                            lSubTotal = (double)aAmount;
                        }
                        else
                        {
                            lSubTotal = (double)lSub?.GetAmountByStatus(CurrentMainViewModel.mMember.StatusId, (cmbPaymentSelectedIndex == 1));
                        }
                    }

                    if (lSub.ProRata)
                    {
                        // Example: a begin date of 15 March gives lDIM 31 and lDays 31 - 15 + 1 =
                        // 17.
                        int lDIM = DateTime.DaysInMonth(lBeginDate.Year, lBeginDate.Month);
                        lDays = lDIM - lBeginDate.Day + 1;

                        int lPeriodDays = 0;


                        // The period length in days is the divisor. In pay-period mode a negative
                        // PayPeriodMonths counts weeks, and a positive one counts months as
                        // lengths of the begin month. Outside that mode, Months and Years
                        // durations are used. Any other duration leaves 0, which gives no pro
                        // rata.
                        if (cmbPaymentSelectedIndex == 1 && lSub.HasPayPeriod)
                        {
                            if (lSub.PayPeriodMonths < 0)
                            {
                                // Example: -4 gives 4 * 7 - 1 = 27 days.
                                lPeriodDays = (lSub.PayPeriodMonths.Value * -7) - 1;
                            }
                            else
                            {
                                // Example: 2 months starting in a 30-day month give 60 days,
                                // whatever the length of the following month.
                                lPeriodDays = (lSub.PayPeriodMonths.Value * lDIM);
                            }

                        }
                        else if (lSub.DurationUnit == TimeTypes.Type.Months)
                        {
                            lPeriodDays = lSub.Quantity * lDIM;
                        }
                        else if (lSub.DurationUnit == TimeTypes.Type.Years)
                        {
                            // A year is always 365 days here, leap years included.
                            lPeriodDays = (lSub.Quantity * 365);
                        }

                        // A begin on the 1st means a whole month, so nothing is prorated; the
                        // zero-period test also keeps the division below from dividing by zero.
                        if (lBeginDate.Day == 1 || lPeriodDays == 0)
                        {
                            txtProrata = "0.00";
                        }
                        else
                        {
                            // Options are added to the base unless disable_prorata_options is "1".
                            // With pro_rata_type "2", txtOptions is then cleared, so
                            // CalculateTotalPrice does not add the options again. With other types
                            // it keeps its value, and the total counts it once more as its own
                            // term. Double.Parse throws on text that is not a number, and the
                            // catch then returns false.
                            if (ConnectedUser.GetParameterValue("disable_prorata_options", 0) != "1")
                            {
                                if (ConnectedUser.GetParameterValue("pro_rata_type", 0) == "2")
                                {
                                    lSubTotal = lSubTotal + Double.Parse(txtOptions);
                                    txtOptions = "0.00";
                                }
                                else
                                {
                                    lSubTotal = lSubTotal + Double.Parse(txtOptions);
                                }
                            }
                            // Days left times the daily rate. Example: 17 days, a base of 62 and a
                            // period of 31 days give 62 / 31 = 2 per day, so 34.00.
                            txtProrata = ConnectedUser.RoundMoney(lDays * ((decimal)lSubTotal / (decimal)lPeriodDays)).ToString("0.00");
                        }
                        decimal prc;
                        prc = 0;
                        // Decimal.Parse throws on an empty or non-numeric TxtPrice, sending
                        // control to the catch before CalculateTotalPrice runs.
                        prc = Decimal.Parse(TxtPrice);

                        // When the end date is the last day of the begin month, only the pro rata
                        // is charged, so the price becomes 0.00. Example: begin 15 March and lDays
                        // 17 give 15 March + 16 days = 31 March.
                        if (lBeginDate.Day > 1
                            && DatePayEnd.Date == DatePayBegin.Date.AddDays(lDays - 1))
                        {
                            TxtPrice = "0.00";
                        }

                        else if (lBeginDate.Day == 1 && prc == 0)
                        {
                            // A begin on the 1st with no price yet gets the full status amount,
                            // looked up with the same pay-period flag as above.
                            lSubTotal = (double)lSub?.GetAmountByStatus(CurrentMainViewModel.mMember.StatusId, (cmbPaymentSelectedIndex == 1));
                            TxtPrice = ConnectedUser.RoundMoney((decimal)lSubTotal).ToString("0.00");
                        }
                    }
                    else
                    {
                        txtProrata = "0.00";
                    }

                    // Runs with the updated price and pro rata, so Paid, txtReminder and txtTotal
                    // follow them.
                    CalculateTotalPrice();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CalculateProRata");
                return false;
            }
        }

        /// <summary>
        /// Recomputes everything for the chosen list item and then saves it through
        /// AddSubscription. It sets SelectedSubscription first, because CalculateProRata and
        /// CalculateTotalPrice read that field. Any exception, including a failed lookup that
        /// leaves SelectedSubscription null, goes to HandleGeneralError, and nothing is saved.
        /// </summary>
        public void OnSubscriptionSelection(SubscriptionModel lSubscription)
        {
            try
            {
                decimal lStatusAmount = new decimal();
                lProRata = false;
                this.txtProrata = string.Empty;
                SelectedSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(lSubscription.SubcriptionId);
                // Durations other than Always, Months and Years drop out of pay-period mode.
                if (SelectedSubscription.DurationUnit != TimeTypes.Type.Always
                    && SelectedSubscription.DurationUnit != TimeTypes.Type.Months
                    && SelectedSubscription.DurationUnit != TimeTypes.Type.Years
                    )
                {
                    cmbPaymentSelectedIndex = 0;
                }
                // The status amount is fetched with HasPayPeriod as the flag, unlike
                // CalculateProRata, which passes cmbPaymentSelectedIndex == 1.
                lStatusAmount = SelectedSubscription.GetAmountByStatus(CurrentMainViewModel.mMember.StatusId, SelectedSubscription.HasPayPeriod);
                // Fills the price only when it is empty, so a price already present, such as the
                // one CalculateAmount writes, is kept.
                if (string.IsNullOrWhiteSpace(TxtPrice))
                    TxtPrice = ConnectedUser.RoundMoney(lStatusAmount).ToString("0.00");
                this.IsProRataEnabled = SelectedSubscription.ProRata;
                // No maximum, or a negative one, means uncounted visits and shows 0. Otherwise an
                // existing count is kept, and only an empty one takes the maximum.
                if (!SelectedSubscription.HasMaximumVisits || SelectedSubscription.MaximumVisits < 0)
                {
                    this.VisitsLeft = "0";
                }
                else if (string.IsNullOrEmpty(VisitsLeft))
                {
                    this.VisitsLeft = SelectedSubscription.MaximumVisits.Value.ToString();
                }
                // For Always subscriptions, Paid is cleared, and so is Reminder when the
                // subscription's pay method is immediate. Without a pay period, the end date
                // becomes the last date DateTimeOffset can hold, and the method returns there,
                // before the pro rata and AddSubscription steps.
                if (SelectedSubscription.DurationUnit == TimeTypes.Type.Always)
                {
                    Paid = "0.00";
                    if (SelectedSubscription.PayMethodId.HasValue)
                    {
                        if (SelectedSubscription.PayMethodId.Value > 0)
                            if (ConnectedUser.PayMethods.FindById(SelectedSubscription.PayMethodId.Value).Immediate)
                                Reminder = "0.00";
                    }
                    if (!SelectedSubscription.HasPayPeriod)
                    {
                        this.DatePayEnd = DateTimeOffset.MaxValue.Date;
                        return;
                    }
                }

                if (SelectedSubscription.HasPayPeriod)
                {
                    // new TimeSpan(1) is one tick, not one day. Subtracting it from a midnight
                    // date lands on the last instant of the day before, so the date part is the
                    // day before the month boundary.
                    TimeSpan oneDay = new TimeSpan(1);

                    if (SelectedSubscription.PayPeriodMonths < 0)
                    {
                        // A weekly pay period ends one day before the last week is complete.
                        // Example: -4 sets the end 28 days after the start and then 1 day back, 27
                        // days in all.
                        this.DatePayEnd = DatePayBegin.Date.AddDays((int)SelectedSubscription.PayPeriodMonths * -7).AddDays(-1);
                    }
                    else
                    {
                        // Example: a begin of 15 March with 1 month gives 15 April 00:00 minus one
                        // tick, which falls on 14 April; later steps use only its Date.
                        this.DatePayEnd = DatePayBegin.Date.AddMonths((int)SelectedSubscription.PayPeriodMonths).Subtract(oneDay);
                    }
                }
                else
                {
                    cmbPaymentSelectedIndex = 0;
                }

                // For pro rata subscriptions, the end date is moved to a month or week boundary
                // before CalculateProRata runs, because that method compares DatePayEnd with the
                // end of the begin month.
                if (SelectedSubscription.ProRata)
                {
                    var lPayEndDate = this.DatePayEnd.Date;
                    var lPayPeriodDate = lPayEndDate.Date;
                    #region Fixed 8600
                    // -4 is the four-week pay period. When the begin is not a Monday, the end
                    // moves forward: Sunday (0) adds 1 day, and any other day adds 7 minus its
                    // number, so a Wednesday (3) adds 4.
                    if (SelectedSubscription.HasPayPeriod && SelectedSubscription.PayPeriodMonths == -4)
                    {
                        if (DatePayBegin.Date.Date.DayOfWeek != DayOfWeek.Monday)
                        {
                            var lDayOfWeek = (int)this.DatePayBegin.Date.Date.DayOfWeek == 0 ? 1 :
                         (7 - (int)this.DatePayBegin.Date.Date.DayOfWeek);
                            lPayPeriodDate = lPayEndDate.Date.AddDays(lDayOfWeek);
                        }
                    }
                    else if (SelectedSubscription.ProRataMonths == 0 && this.DatePayBegin.Date.Date.Day != 1)
                    {
                        // With ProRataMonths 0 and a begin after the 1st, the end walks back to
                        // the 2nd of its month and then 2 more days, landing on the last day of
                        // the month before, and the price is cleared. Example: an end of 14 April
                        // reaches 2 April and becomes 31 March, so with a begin of 15 March only
                        // the rest of March is billed. The loop stops after 32 steps at most.
                        for (var i = 0; i <= 31; i++)
                        {
                            if (lPayPeriodDate.AddDays(-1).Day == 1)
                            {
                                lPayPeriodDate = lPayPeriodDate.Date.AddDays(-2);
                                this.TxtPrice = "0.00";
                                break;
                            }
                            lPayPeriodDate = lPayPeriodDate.Date.AddDays(-1);
                        }
                    }
                    else
                    {
                        // Otherwise the end walks forward to the last day of its own month; for
                        // example, 14 April becomes 30 April.
                        for (var i = 0; i <= 31; i++)
                        {
                            if (lPayPeriodDate.AddDays(1).Day == 1)
                                break;
                            lPayPeriodDate = lPayPeriodDate.Date.AddDays(1);
                        }
                    }

                    // pro_rata_type "2" pulls a month-end result back one month and finds the
                    // month end again; for example, 30 April becomes 30 March and then 31 March.
                    // For the four-week period with a non-Monday begin, the end is instead the
                    // begin plus the same weekday offset as above, not the period end plus it.
                    if (ConnectedUser.GetParameterValue("pro_rata_type", 0) == "2")
                    {
                        if (!(SelectedSubscription.HasPayPeriod && SelectedSubscription.PayPeriodMonths == -4)
                            && this.DatePayBegin.Date.Date.Day != 1)
                        {
                            lPayPeriodDate = lPayPeriodDate.AddMonths(-1);
                            for (var i = 0; i <= 31; i++)
                            {
                                if (lPayPeriodDate.AddDays(1).Day == 1)
                                    break;
                                lPayPeriodDate = lPayPeriodDate.Date.AddDays(1);
                            }
                        }
                        else if (SelectedSubscription.HasPayPeriod && SelectedSubscription.PayPeriodMonths == -4 && this.DatePayBegin.Date.Date.DayOfWeek != DayOfWeek.Monday)
                        {
                            var lDayOfWeek = (int)this.DatePayBegin.Date.Date.DayOfWeek == 0 ? 1 :
                           (7 - (int)this.DatePayBegin.Date.Date.DayOfWeek);
                            lPayPeriodDate =
                                this.DatePayBegin.Date.AddDays(lDayOfWeek);
                        }
                    }
                    #endregion

                    // A begin on the 1st, outside the four-week period, sets the full status
                    // amount, rounded without the money rule, before the pro rata is computed.
                    if (!(SelectedSubscription.HasPayPeriod && SelectedSubscription.PayPeriodMonths == -4)
                        && this.DatePayBegin.Date.Date.Day == 1)
                    {
                        var lRoundedPrice = ConnectedUser.RoundMoneyNoRule(lStatusAmount);
                        TxtPrice = lRoundedPrice.ToString("0.00");
                    }
                    // DatePayEnd must be set before CalculateProRata, which compares it with the
                    // end of the begin month to decide whether to clear the price.
                    this.DatePayEnd = lPayPeriodDate;
                    // lStatusAmount is passed as the base, so CalculateProRata skips its own
                    // status lookup when the amount is positive and the subscription has a default
                    // cost.
                    this.lProRata = CalculateProRata(lStatusAmount);
                    // Set again after CalculateProRata, which may have changed TxtPrice; this time
                    // it also covers the four-week period.
                    if (this.DatePayBegin.Date.Date.Day == 1)
                    {
                        decimal lRoundedPrice = ConnectedUser.RoundMoneyNoRule(lStatusAmount);
                        TxtPrice = lRoundedPrice.ToString("0.00");
                    }
                }
                else
                {
                    this.txtProrata = "0.00";
                }
                // Fixed dates are applied after the calculations above, so they replace the dates
                // but not the amounts already computed.
                if (SelectedSubscription.FixedStartDate.HasValue)
                {
                    this.DatePayBegin = SelectedSubscription.FixedStartDate.Value;
                }
                if (SelectedSubscription.FixedEndDate.HasValue)
                {
                    // The fixed end keeps its month and day but moves to the current year, with
                    // the day clamped to the month length; for example, 29 February becomes 28
                    // February in a non-leap year. If that lands before the begin date, it moves a
                    // year on.
                    var lCurDate = new DateTime(DateTime.Now.Year, SelectedSubscription.FixedEndDate.Value.Month, Math.Min(SelectedSubscription.FixedEndDate.Value.Day, DateTime.DaysInMonth(DateTime.Now.Year, SelectedSubscription.FixedEndDate.Value.Month)));
                    if (lCurDate < DatePayBegin.Date)
                    {
                        lCurDate = lCurDate.AddYears(1);
                    }

                    this.DatePayEnd = lCurDate;
                }

                // Same payment reset as in the Always branch, now for every subscription that gets
                // this far.
                Paid = "0.00";
                if (SelectedSubscription.PayMethodId.HasValue)
                {

                    if (SelectedSubscription.PayMethodId.Value > 0)
                        if (ConnectedUser.PayMethods.FindById(SelectedSubscription.PayMethodId.Value).Immediate)
                            Reminder = "0.00";
                }
                // Saves the subscription with the text fields as they now stand.
                AddSubscription();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "OnSubscriptionSelection");
            }
        }

        /// <summary>
        /// Recomputes txtTotal, Paid and txtReminder from the text fields; any text that fails to
        /// parse counts as 0.
        /// </summary>
        public void CalculateTotalPrice(bool aRemainderAdjusted = false)
        {
            try
            {
                double lPrice = 0;
                double lOptions = 0;
                double lProRata = 0;
                double lRemainder = 0;
                double lPaid = 0;
                double lDiscountAmount = 0;



                double.TryParse(this.TxtPrice, out lPrice);
                double.TryParse(this.txtOptions, out lOptions);
                double.TryParse(this.txtProrata, out lProRata);
                double.TryParse(this.txtReminder, out lRemainder);
                double.TryParse(this.Paid, out lPaid);
                double.TryParse(this.txtDiscountAmount, out lDiscountAmount);

                // The total is price plus options plus pro rata minus discount. Example: 50 + 0 +
                // 34 - 4 gives 80.00.
                this.txtTotal = ConnectedUser.RoundMoneyNoRule(Convert.ToDecimal((lPrice + lOptions + lProRata) - lDiscountAmount)).ToString("0.00");
                // When something has been paid, or the caller says the remainder was adjusted,
                // Paid becomes the total minus the remainder. Otherwise nothing is paid, and the
                // whole total is the remainder. Example: a total of 80 with Paid 0 gives Paid 0.00
                // and remainder 80.00; with Paid 30 and remainder 50, Paid becomes 30.00.
                if (lPaid != 0 || aRemainderAdjusted)
                    this.Paid = ConnectedUser.RoundMoney((decimal)((lPrice + lOptions + lProRata - lDiscountAmount) - lRemainder)).ToString("0.00");
                else
                {
                    this.Paid = "0.00";
                    this.txtReminder = ConnectedUser.RoundMoney((decimal)(lPrice + lOptions + lProRata - lDiscountAmount)).ToString("0.00");
                }

                if (ConnectedUser.GetParameterValue("sub_show_ex_vat", 0) == "1")
                    if (SelectedSubscription != null)
                    {
                        int lPayPeriodMonths = SelectedSubscription.PayPeriodMonths.GetValueOrDefault();
                    }


            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CalculateTotalPrice");
            }
        }
        /// <summary>
        /// Stores the subscription for the main view's member, closes the dialog and puts the new
        /// subscription in the cart. It returns without saving when there is no current employee or
        /// no main view model.
        /// </summary>
        public void AddSubscription()
        {
            try
            {
                // Can be null if no employees are part of the club
                if (ConnectedUser.CurrentEmployee == null)
                    return;

                if (CurrentMainViewModel == null)
                {
                    return;
                }

                if (CurrentMainViewModel != null)
                {
                    decimal lRemainder = new decimal();
                    decimal lPrice = new decimal();
                    decimal lOptions = new decimal();
                    decimal lProRata = new decimal();
                    int lVisits = 0;
                    // Failed parses leave 0.
                    decimal.TryParse(this.txtReminder, out lRemainder);
                    decimal.TryParse(this.TxtPrice, out lPrice);
                    decimal.TryParse(this.txtOptions, out lOptions);
                    decimal.TryParse(this.txtProrata, out lProRata);
                    // Looks up by the public list item, not the SelectedSubscription field; on the
                    // OK path both come from the same item.
                    Subscription Sub = ConnectedUser.Subscriptions.FindSubscriptionById(selectedSubscription.SubcriptionId);
                    int lMaximuVisitsLeft = -1;
                    // Visits are counted only for SubType.VisitsLimited subscriptions that have a
                    // maximum. -1 marks an uncounted subscription. Convert.ToInt32 throws on a
                    // visit count that is not a number, and the catch below then reports it.
                    if (Sub.HasMaximumVisits && Sub.SubscriptionType == SubType.VisitsLimited)
                    {
                        lMaximuVisitsLeft = Convert.ToInt32(this.VisitsLeft);
                    }
                    else
                    {
                        lMaximuVisitsLeft = -1;
                    }

                    var lOptionObject = new MemberOptions(lOptions);

                    #region Fixed 10323
                    // The payment date is the current time, not the begin date.
                    var lPaymentDate = DateTime.Now;
                    #endregion
                    // The pay-period flag is cmbPaymentSelectedIndex == 1, the same visits-left
                    // value is passed twice, and the visit count passed is 0. Convert.ToDecimal
                    // throws on a discount that is not a number, and the catch then stops
                    // everything before Close.
                    ReturnModel retModel = CurrentMainViewModel.mMember.Subscriptions.AddSubscription(this.selectedSubscription.SubcriptionId, Club.Id, lPrice, lOptionObject, lProRata,
                                  this.DatePayBegin.Date, this.DatePayEnd.Date, " ", "", lVisits,
                                  ConnectedUser.CurrentEmployee.FullName, cmbPaymentSelectedIndex == 1, lPaymentDate, lMaximuVisitsLeft, lMaximuVisitsLeft, Convert.ToDecimal(this.txtDiscountAmount), 0, "", false, SubscriptionLineType.NoType, CurrentEmployee, false, false);
                    // The dialog is closed and the main view refreshed before the cart is filled;
                    // retModel.IdCreated then loads the new member subscription.
                    Close();
                    CurrentMainViewModel?.RefreshSubscriptionData();
                    //Add selected subscription to cart
                    MemberSubscription lMemberSubscription = new MemberSubscription(ConnectedUser, retModel.IdCreated);
                    AddSubcriptionToCart(lMemberSubscription);
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "AddSubscription");
            }
        }

        /// <summary>
        /// Adds one cart line for the member subscription to the main view's calculation page. It
        /// returns quietly when the SQL connection test fails or when the main or calculation view
        /// model is missing, and then nothing is added to the cart.
        /// </summary>
        private void AddSubcriptionToCart(MemberSubscription lMemberSubscription)
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                    return;

                if (CurrentMainViewModel == null)
                    return;

                if (CurrentMainViewModel.CalculationPageViewModel == null)
                    return;

                // Records the activity time before the line is added.
                CurrentMainViewModel.mLastActionTimeStamp = DateTime.Now;
                {
                    if (lMemberSubscription != null)
                    {
                        var lTag = new AddedArticleTag();
                        lTag.Discription = lMemberSubscription.Subscription.Description;
                        lTag.AddedSubItems = 0;
                        lTag.AddedSubItemslist = null;
                        // The line is priced at the subscription's remainder, cannot be edited or
                        // discounted and does not reduce stock. The ex-VAT price takes VAT out of
                        // the remainder: 121 at a rate of 21 gives 121 * 100 / 121 = 100.
                        var lItem = new AddedPosItemCustomControl()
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
                            Tag = lTag,
                            IsQuantityEditable = false,
                            ItemName = lMemberSubscription.Subscription.Description,
                            ItemPrice = lMemberSubscription.Remainder,
                            ItemCurrency = lMemberSubscription.Currency,
                            Vat = lMemberSubscription.Subscription.Vat1.Value,
                            ItemPriceExVat = lMemberSubscription.Remainder * 100 / (100 + lMemberSubscription.Subscription.Vat1.Value),
                            QuantityText = "1",
                            IsSubscription = true
                        };
                        AddedPosItemCustomControl lAddedItem = lItem;
                        // The collection is created on first use; the item is then added to the
                        // backing list, the property is assigned that list, and the totals are
                        // refreshed.
                        if (CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem == null)
                        {
                            CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem = new ObservableCollection<AddedPosItemCustomControl>();
                        }
                        CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem.Add(lAddedItem);
                        CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem
                            = CurrentMainViewModel.CalculationPageViewModel._AddedArticlesItem;
                        CurrentMainViewModel.CalculationPageViewModel.RefreshTotalAmounts();
                        // When the subscription page is showing, its view model is asked to
                        // recolour its subscription buttons.
                        if (CurrentMainViewModel != null)
                            if (CurrentMainViewModel.SelectedPage != null && CurrentMainViewModel.SelectedPage.Content != null)
                                if (CurrentMainViewModel.SelectedPage.Content is SubscriptionUserControl)
                                {
                                    SubscriptionUserControl theview = (((SubscriptionUserControl)(CurrentMainViewModel.SelectedPage.Content)));

                                    if (theview != null)
                                    {
                                        SubscriptionViewModel viewModel = theview.DataContext as SubscriptionViewModel;
                                        if (viewModel != null)
                                        {
                                            viewModel.ColorSubscriptionButtons();
                                        }
                                    }
                                }

                    }

                    // HidePopUp runs even when no member subscription was passed.
                    HidePopUp();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "AddSubcriptionToCart");
            }
        }

        /// <summary>
        /// Runs once from the constructor, after the first selection.
        /// </summary>
        private void AddSubscriptionForm_Load()
        {
            try
            {
                this.DatePayBegin = DateTime.Today;
                // IsVisitLeft follows the current employee's AllowPos and is false without an
                // employee.
                IsVisitLeft = CurrentEmployee != null ? CurrentEmployee.AllowPos : false;
                // Opens the popup with this view model through the command, so the view is created
                // from within the constructor.
                SubscriptionCommand.Execute(this);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "AddSubscriptionForm_Load");
            }
        }

        /// <summary>
        /// Sets visibilities, locks and dates for the selected list item, then calls
        /// CalculateAmount; the selectedSubscription setter calls it on every change. The end date
        /// is built in layers: the fixed end or the duration first, then a pay period replaces it,
        /// then pro rata pushes it to month end.
        /// </summary>
        public void SetSub()
        {
            try
            {
                if (selectedSubscription == null)
                    return;
                Subscription SelSub = ConnectedUser.Subscriptions.FindSubscriptionById(Convert.ToInt32(selectedSubscription.SubcriptionId));
                int lPeriod = 0;
                int lPeriodMonth = 0;
                // Only visit-limited subscriptions show the visits fields, and a missing maximum
                // shows 0. For other subscriptions VisitsLeft keeps its earlier text.
                if (SelSub.SubscriptionType == SubType.VisitsLimited)
                {
                    this.VisitsLeftVisibility = Visibility.Visible;
                    this.lblVisitsLeftVisibility = Visibility.Visible;
                    this.VisitsLeft = SelSub.MaximumVisits.HasValue ? Convert.ToString(SelSub.MaximumVisits.Value) : "0";
                }
                else
                {
                    this.VisitsLeftVisibility = Visibility.Collapsed;
                    this.lblVisitsLeftVisibility = Visibility.Collapsed;
                }


                // Both dates are unlocked first, so the locks of a previous selection do not carry
                // over.
                this.IsDatePayBeginEnabled = true;
                this.IsDatePayEndIsEnabled = true;

                //If the subscription has a fixed start date, use that date
                if (SelSub.FixedStartDate.HasValue)
                {
                    // A fixed start date replaces the begin date and locks it.
                    this.DatePayBegin = SelSub.FixedStartDate.Value;
                    this.IsDatePayBeginEnabled = false;
                }

                // If the subscription has a fixed end date, use that date.
                if (SelSub.FixedEndDate.HasValue)
                {
                    // The fixed end is used as stored here, while OnSubscriptionSelection later
                    // moves it into the current year.
                    this.DatePayEnd = SelSub.FixedEndDate.Value;

                    this.lblToVisibility = Visibility.Visible;
                    this.DatePayEndVisibility = Visibility.Visible;
                    this.IsDatePayEndIsEnabled = false;
                }
                else
                {
                    if (SelSub.DurationUnit == TimeTypes.Type.Days)
                    {
                        lPeriod = SelSub.Quantity;
                        // Periods are inclusive: 10 days from 1 May end on 10 May. Weeks work the
                        // same way with Quantity * 7 days.
                        this.DatePayEnd = this.DatePayBegin.AddDays(lPeriod).AddDays(-1);
                    }
                    else if (SelSub.DurationUnit == TimeTypes.Type.Weeks)
                    {
                        lPeriod = SelSub.Quantity * 7;
                        this.DatePayEnd = this.DatePayBegin.AddDays(lPeriod).AddDays(-1);
                    }
                    else if (SelSub.DurationUnit == TimeTypes.Type.Months)
                    {
                        lPeriodMonth = SelSub.Quantity;
                        // Example: 1 month from 15 March ends on 14 April.
                        this.DatePayEnd = this.DatePayBegin.AddMonths(lPeriodMonth).AddDays(-1);
                    }
                    else if (SelSub.DurationUnit == TimeTypes.Type.Years)
                    {
                        lPeriodMonth = SelSub.Quantity * 12;
                        // Example: 1 year from 15 March ends on 14 March of the next year.
                        this.DatePayEnd = this.DatePayBegin.AddYears(SelSub.Quantity).AddDays(-1);
                    }
                    else if (SelSub.DurationUnit == TimeTypes.Type.Always)
                    {
                        lPeriod = -1;
                    }

                    // Only Always sets -1, which hides the end date; any other unit, including one
                    // not matched above, shows it.
                    if (lPeriod == -1)
                    {
                        lblToVisibility = Visibility.Collapsed;
                        DatePayEndVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        lblToVisibility = Visibility.Visible;
                        DatePayEndVisibility = Visibility.Visible;
                    }
                }

                // A pay period replaces the end date, even a fixed one, and a negative
                // PayPeriodMonths counts weeks. Example: -4 from 1 June gives 29 June minus 1 day,
                // so 28 June.
                if (SelSub.HasPayPeriod)
                {
                    this.DatePayEnd = SelSub.PayPeriodMonths < 0
                        ? this.DatePayBegin.AddDays((int)SelSub.PayPeriodMonths * -7).AddDays(-1)
                        : this.DatePayBegin.AddMonths((int)SelSub.PayPeriodMonths).AddDays(-1);
                }
                // Pro rata moves the end forward to the last day of its month in at most 32 steps;
                // for example, 14 April becomes 30 April.
                if (SelSub.ProRata)
                {
                    for (var i = 0; i <= 31; i++)
                    {
                        if (this.DatePayEnd.AddDays(1).Day == 1)
                            break;
                        this.DatePayEnd = this.DatePayEnd.AddDays(1);
                    }
                }
                // The automatic end and its label show only for pay-period subscriptions, and
                // DateAutoEnd is recomputed only for them.
                DateAutoEndVisibility = SelSub.HasPayPeriod ? Visibility.Visible : Visibility.Collapsed;
                Label3Visibility = SelSub.HasPayPeriod ? Visibility.Visible : Visibility.Collapsed;
                if (SelSub.HasPayPeriod)
                {
                    if (SelSub.DurationUnit == TimeTypes.Type.Days)
                    {
                        DateAutoEnd = DatePayBegin.AddDays(SelSub.Quantity - 1);
                    }
                    else if (SelSub.DurationUnit == TimeTypes.Type.Weeks)
                    {
                        DateAutoEnd = DatePayBegin.AddDays(SelSub.Quantity * 7 - 1);
                    }
                    else if (SelSub.DurationUnit == TimeTypes.Type.Months)
                    {
                        DateAutoEnd = this.DatePayBegin.AddMonths(SelSub.Quantity).AddDays(-1);
                    }
                    else if (SelSub.DurationUnit == TimeTypes.Type.Years)
                    {
                        // Years count as 365 days each here, unlike the AddYears used for
                        // DatePayEnd above.
                        DateAutoEnd = DatePayBegin.AddDays(SelSub.Quantity * 365 - 1);
                    }
                    if (SelSub.ProRata)
                    {
                        for (var i = 0; i <= 31; i++)
                        {
                            if (this.DateAutoEnd.AddDays(1).Day == 1)
                                break;
                            this.DateAutoEnd = this.DateAutoEnd.AddDays(1);
                        }
                    }
                }
                // Runs last, after a fixed start date may have replaced DatePayBegin, because the
                // pro rata depends on the begin day.
                CalculateAmount();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SetSub");
            }
        }

        /// <summary>
        /// Writes the status price and the part-month amount for the selected list item to TxtPrice
        /// and txtProrata, using mMember's status. Here lPeriodDays holds the days left in the
        /// begin month and lDays the period length, the reverse of the names in CalculateProRata.
        /// </summary>
        private void CalculateAmount()
        {
            try
            {
                Subscription lSub = ConnectedUser.Subscriptions.FindSubscriptionById(selectedSubscription.SubcriptionId);
                int lPeriodDays = 0;
                var lPayBeginDate = DatePayBegin;
                DateTime lBeginDate = DatePayBegin;
                // The default cost total is overwritten at once by the status amount, with
                // HasPayPeriod as the flag.
                mAmount = lSub.DefaultCostTotal;
                mAmount = lSub.GetAmountByStatus(mMember.StatusId, lSub.HasPayPeriod);
                mProrata = 0;

                #region Calculate Prorata
                ProrataVisibility = (lSub.ProRata) ? Visibility.Visible : Visibility.Collapsed;
                if (lSub.ProRata)
                {
                    int lDIM = DateTime.DaysInMonth(lBeginDate.Year, lBeginDate.Month);
                    // Example: a begin of 20 June, in a 30-day month, gives 11 days left.
                    lPeriodDays = lDIM - lBeginDate.Day + 1;
                    int lDays = 0;
                    // Month lengths come from the current month of DateTime.Now, not from the
                    // begin month as in CalculateProRata. Weeks count as 7 days less one, and
                    // years as 365 days.
                    if (lSub.HasPayPeriod && lSub.PayPeriodMonths.HasValue)
                    {
                        lDays = lSub.PayPeriodMonths.Value < 0
                            ? (lSub.PayPeriodMonths.Value * -7) - 1
                            : lSub.PayPeriodMonths.Value * DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
                    }
                    else if (lSub.DurationUnit == TimeTypes.Type.Months)
                    {
                        lDays = lSub.Quantity * DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
                    }
                    else if (lSub.DurationUnit == TimeTypes.Type.Years)
                    {
                        lDays = lSub.Quantity * 365;
                    }

                    // A begin on the 1st, or a period of 0, gives no pro rata.
                    if (lBeginDate.Day == 1 || lDays == 0)
                    {
                        mProrata = 0;
                    }
                    else
                    {
                        // Example: 11 days, an amount of 62 and a 31-day current month give 62 /
                        // 31 * 11 = 22.00. Unlike CalculateProRata, options are not added and
                        // RoundMoney is not used; Math.Round rounds halves to even.
                        mProrata = Math.Round(lPeriodDays * (mAmount / lDays), 2);
                    }
                }
                else { mProrata = 0; }
                #endregion
                TxtPrice = Math.Round(mAmount, 2).ToString();
                // txtProrata goes through double, so a whole amount such as 22 is written as "22"
                // without decimals.
                txtProrata = Math.Round(Convert.ToDouble(mProrata), 2).ToString();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CalculateAmount");
            }
        }

        #endregion

        #region Event/Action Handlers

        /// <summary>
        /// Raises RequestClose; CloseCommand and AddSubscription call it.
        /// </summary>
        public void Close()
        {
            RequestClose?.Invoke();
        }

        private ICommand _CloseCommand;
        public ICommand CloseCommand
        {
            get
            {
                // Each command is created on first read and reused afterwards.
                return _CloseCommand ??
                  (_CloseCommand = new CommandHandler(param => Close(), true));
            }
        }

        private ICommand _OkCommand;
        public ICommand OkCommand
        {
            get
            {
                return _OkCommand ??
                  (_OkCommand = new CommandHandler(param => BtnOK_Click(), true));
            }
        }

        private ICommand _SubscriptionCommand;
        public ICommand SubscriptionCommand
        {
            get
            {
                return _SubscriptionCommand ??
                  (_SubscriptionCommand = new CommandHandler(param =>
                  {
                      // The popup receives this view model, and its Tag is set to the window
                      // wrapping it before ShowDialog is called; AddSubscriptionForm_Load executes
                      // this command from the constructor.
                      AddSubscriptionUserControl lPopup = new AddSubscriptionUserControl(this);
                      var lcustomPopupWindow = CustomPopupWindow.Create(lPopup, true);
                      lPopup.Tag = lcustomPopupWindow;
                      lcustomPopupWindow.ShowDialog();
                  }
                  , true));
            }
        }


        #endregion
    }
}
