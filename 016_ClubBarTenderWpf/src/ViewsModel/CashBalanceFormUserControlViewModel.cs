/*
 * Backs a cash count form that either opens a balance (start mode) or closes one (end mode). Each
 * coin and note field is a string bound to the view. Setting any field recomputes the total into
 * Amount, and a non-blank Amount enables the OK button. The constructor picks the title and a
 * header line from the start flag and the optional balance row. OK parses Amount and writes it
 * through the balance table adapter, either inserting a start amount or updating the end amount of
 * the given row, then updates the main view model's balance state and raises RequestClose.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class CashBalanceFormUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// Selects start mode or end mode; the constructor always overwrites this default with its
        /// aStart argument.
        /// </summary>
        private readonly bool mStart = true;

        public decimal mAmount;
        /// <summary>
        /// Balance row the form was opened for; it may be null, but end mode reads its balance_id
        /// when saving, so a form opened with aStart false needs a row.
        /// </summary>
        private readonly Drabezo.TorveNo.DataLayer.DLPos.STBALANCERow mBalanceRow;
        /// <summary>
        /// Employee name captured once at construction and passed as the creator when saving, so a
        /// later change of CurrentEmployee does not change what is stored.
        /// </summary>
        private readonly string mLastEmployeeName;
        private string _Title;
        /// <summary>
        /// Header text above the counts; the constructor decides which figures it shows, and in one
        /// case leaves it null.
        /// </summary>
        private string _lblTop;
        /// <summary>
        /// Each denomination field holds a count of pieces as typed text; CalculateTotal weights
        /// each count by its face value, from 0.01 for the cent field up to 500.
        /// </summary>
        private string _txt1cent;
        private string _txt2cent;
        private string _txt5cent;
        private string _txt10cent;
        private string _txt20cent;
        private string _txt50cent;
        private string _txt1;
        private string _txt2;
        private string _txt5e;
        private string _txt10e;
        private string _txt20e;
        private string _txt50e;
        private string _txt100e;
        private string _txt200e;
        private string _txt500e;
        /// <summary>
        /// Total as text, written by CalculateTotal, cleared by ClearAmountCommand and parsed again
        /// by Ok.
        /// </summary>
        private string _Amount;
        /// <summary>
        /// Bound to the OK button; it follows Amount and is true whenever Amount is non-blank.
        /// </summary>
        private bool _IsOkButtonEnable;
        #region Constructors

        //---------------------------------------------------------------------
        // NAME		: CashBalanceFormViewModel CONSTRUCTOR
        // 
        // FUNCTION	: Creates and initializes an instance of the 
        //                   CashBalanceFormViewModel class.
        // 
        // INPUT	: None
        //
        // RETURNS	 : An instance of the CashBalanceFormViewModel class
        //
        //---------------------------------------------------------------------
        //

        public CashBalanceFormUserControlViewModel(bool aStart, Drabezo.TorveNo.DataLayer.DLPos.STBALANCERow aBalanceRow = null)
        {
            // The employee is captured first because the no-row header and both save paths in Ok
            // use this snapshot.
            mLastEmployeeName = CurrentEmployee.FullName;
            mStart = aStart;
            mBalanceRow = aBalanceRow;
            // The title depends only on the mode, not on whether a row was passed.
            Title = mStart ? Translate("lblstartbalance") : Translate("lblendbalance");
            // With a row, the header depends on the mode. Without a row it shows only the start
            // label, the current time and the captured employee, whatever the mode.
            if (mBalanceRow!= null)
            {
                if(aStart)
                {
                    // Start mode with a row shows the row's previous closing amount, date and
                    // creator; if the row has no end date, lblTop is never assigned and stays
                    // null.
                    if (!mBalanceRow.Isend_dateNull())
                    {
                        lblTop = Translate("lblendbalance") + ": " + ConnectedUser.RoundMoneyCurrency(mBalanceRow.end_amount) + "  - " + mBalanceRow.end_date.ToString("dd/MM/yyyy HH:mm") + " [" + mBalanceRow.end_created_by + "]";
                    }
                }
                else
                {
                    // End mode shows the opening amount, date and creator of the row being closed.
                    lblTop = Translate("lblstartbalance") + ": " + ConnectedUser.RoundMoneyCurrency(mBalanceRow.start_amount) + "  - " + mBalanceRow.start_date.ToString("dd/MM/yyyy HH:mm") + " [" + mBalanceRow.start_created_by + "]";
                }
            }
            else
                lblTop = Translate("lblstartbalance") + ": " + DateTime.Now.ToString("dd/MM/yyyy HH:mm") + " [" + mLastEmployeeName + "]";
        }
        #endregion

        #region Public Properties

        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }
        public string lblTop
        {
            get
            {
                return _lblTop;
            }
            set
            {
                _lblTop = value;
                OnPropertyChanged("lblTop");
            }
        }
        
        public string txt1cent
        {
            get
            {
                return _txt1cent;
            }
            set
            {
                _txt1cent = value;
                // Every denomination setter stores the text, recomputes Amount and only then
                // notifies, so the total is already current when the view hears about the field
                // change.
                CalculateTotal();
                OnPropertyChanged("txt1cent");
            }
        }
        public string txt2cent
        {
            get
            {
                return _txt2cent;
            }
            set
            {
                _txt2cent = value;
                CalculateTotal();
                OnPropertyChanged("txt2cent");
            }
        }
        public string txt5cent
        {
            get
            {
                return _txt5cent;
            }
            set
            {
                _txt5cent = value;
                CalculateTotal();
                OnPropertyChanged("txt5cent");
            }
        }
        public string txt10cent
        {
            get
            {
                return _txt10cent;
            }
            set
            {
                _txt10cent = value;
                CalculateTotal();                
                OnPropertyChanged("txt10cent");
            }
        }
        public string txt20cent
        {
            get
            {
                return _txt20cent;
            }
            set
            {
                _txt20cent = value;
                CalculateTotal();                
                OnPropertyChanged("txt20cent");
            }
        }
        public string txt50cent
        {
            get
            {
                return _txt50cent;
            }
            set
            {
                _txt50cent = value;
                CalculateTotal();                
                OnPropertyChanged("txt50cent");
            }
        }
        public string txt1
        {
            get
            {
                return _txt1;
            }
            set
            {
                _txt1 = value;
                CalculateTotal();                
                OnPropertyChanged("txt1");
            }
        }
        public string txt2
        {
            get
            {
                return _txt2;
            }
            set
            {
                _txt2 = value;
                CalculateTotal();                
                OnPropertyChanged("txt2");
            }
        }
        public string txt5e
        {
            get
            {
                return _txt5e;
            }
            set
            {
                _txt5e = value;
                CalculateTotal();                
                OnPropertyChanged("txt5e");
            }
        }
        public string txt10e
        {
            get
            {
                return _txt10e;
            }
            set
            {
                _txt10e = value;
                CalculateTotal();                
                OnPropertyChanged("txt10e");
            }
        }
        public string txt20e
        {
            get
            {
                return _txt20e;
            }
            set
            {
                _txt20e = value;
                CalculateTotal();                
                OnPropertyChanged("txt20e");
            }
        }
        public string txt50e
        {
            get
            {
                return _txt50e;
            }
            set
            {
                _txt50e = value;
                CalculateTotal();
                OnPropertyChanged("txt50e");
            }
        }
        public string txt100e
        {
            get
            {
                return _txt100e;
            }
            set
            {
                _txt100e = value;
                CalculateTotal();                
                OnPropertyChanged("txt100e");
            }
        }
        public string txt200e
        {
            get
            {
                return _txt200e;
            }
            set
            {
                _txt200e = value;
                CalculateTotal();                
                OnPropertyChanged("txt200e");
            }
        }
        public string txt500e
        {
            get
            {
                return _txt500e;
            }
            set
            {
                _txt500e = value;
                CalculateTotal();                
                OnPropertyChanged("txt500e");
            }
        }
        public string Amount
        {
            get
            {
                return _Amount;
            }
            set
            {
                _Amount = value;
                // Any non-blank text enables OK. CalculateTotal always writes a number, so even a
                // total of "0" enables it, while the empty string from ClearAmountCommand disables
                // it.
                IsOkButtonEnable = !string.IsNullOrWhiteSpace(value);
                OnPropertyChanged("Amount");
            }
        }
        public bool IsOkButtonEnable
        {
            get
            {
                return _IsOkButtonEnable;
            }
            set
            {
                _IsOkButtonEnable = value;
                OnPropertyChanged("IsOkButtonEnable");
            }
        }
        #endregion

        #region Methods

        //-----------------------------------------------------------------------
        // NAME: CalculateTotal    
        // 
        // FUNCTION: Calculate the total 
        //             
        // INPUT	: N/A
        // RETURN	: N/A
        //-----------------------------------------------------------------------
        //
        private void CalculateTotal()
        {
            // Sums count times face value over all fifteen fields. A field that is null, empty or
            // not a number in the current culture is skipped rather than treated as an error.
            try
            {
                var lTotal = 0m;
                if (decimal.TryParse(txt1cent, out _))
                {
                    // The first term assigns rather than adds; lTotal is still 0 here, so the
                    // result is the same as adding.
                    lTotal = Convert.ToDecimal(txt1cent) / 100;
                }
                if (decimal.TryParse(txt2cent, out _))
                {
                    // Cent fields are divided instead of multiplied: dividing by 50 equals
                    // multiplying by 0.02, so 7 two-cent coins give 7 / 50 = 0.14.
                    lTotal += Convert.ToDecimal(txt2cent) / 50;
                }
                if (decimal.TryParse(txt5cent, out _))
                {
                    lTotal += Convert.ToDecimal(txt5cent) / 20;
                }
                if (decimal.TryParse(txt10cent, out _))
                {
                    lTotal += Convert.ToDecimal(txt10cent) / 10;
                }
                if (decimal.TryParse(txt20cent, out _))
                {
                    lTotal += Convert.ToDecimal(txt20cent) / 5;
                }
                if (decimal.TryParse(txt50cent, out _))
                {
                    lTotal += Convert.ToDecimal(txt50cent) / 2;
                }
                if (decimal.TryParse(txt1, out _))
                {
                    // Worked example: txt20cent "3" and txt50e "2", with every other field blank,
                    // give 3 / 5 + 2 * 50 = 0.6 + 100 = 100.6.
                    lTotal += Convert.ToDecimal(txt1) ;
                }
                if (decimal.TryParse(txt2, out _))
                {
                    lTotal += Convert.ToDecimal(txt2) * 2;
                }
                if (decimal.TryParse(txt5e, out _))
                {
                    lTotal += Convert.ToDecimal(txt5e) * 5;
                }
                if (decimal.TryParse(txt10e, out _))
                {
                    lTotal += Convert.ToDecimal(txt10e) * 10;
                }
                if (decimal.TryParse(txt20e, out _))
                {
                    lTotal += Convert.ToDecimal(txt20e) * 20;
                }
                if (decimal.TryParse(txt50e, out _))
                {
                    lTotal += Convert.ToDecimal(txt50e) * 50;
                }
                if (decimal.TryParse(txt100e, out _))
                {
                    lTotal += Convert.ToDecimal(txt100e) *100;
                }
                if (decimal.TryParse(txt200e, out _))
                {
                    lTotal += Convert.ToDecimal(txt200e) * 200;
                }
                if (decimal.TryParse(txt500e, out _))
                {
                    lTotal += Convert.ToDecimal(txt500e) * 500;
                }
                 
                // Writing through the Amount property rather than the field also refreshes
                // IsOkButtonEnable and notifies the view. The number is formatted in the current
                // culture.
                Amount = Convert.ToString(lTotal);
            }
            catch (Exception e)
            {
                // Amount is assigned last, so a failure anywhere above leaves its previous value
                // in place.
                HandleGeneralError(e, "CalculateTotal");
            }
        }

        private void Ok(object parameter)
        {
            try
            {
                // Without a main view model there is nowhere to record the balance state, so OK
                // does nothing and the form stays open.
                if (CurrentMainViewModel == null)
                    return;
                // A blank amount also returns before SetButtons and Close, which leaves the form
                // open.
                if (string.IsNullOrWhiteSpace(Amount))
                {
                    return;
                }
                else
                {
                    // Both '.' and ',' are replaced by the separator that DecimalSeparator
                    // returns, so "12.50" and "12,50" become the same text before parsing.
                    var lAmount = Amount.Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());

                    // If the text still does not parse, nothing is saved, but control still
                    // reaches SetButtons and Close below.
                    if (decimal.TryParse(lAmount, out _))
                    {
                        var lStartAmount = Convert.ToDecimal(lAmount);
                        if (mStart)
                        {
                            // Start mode inserts a new balance for the selected point of sale and
                            // the club, using the current time and the captured employee. It then
                            // marks the balance as checked and clears the information message.
                            ConnectedUser.TableAdapters.BalanceTableAdapter.InsertStartAmount(CurrentMainViewModel.SelectedPosPoint.Id, Club.Id, lStartAmount, DateTime.Now, mLastEmployeeName);
                            CurrentMainViewModel.mBalanceChecked = true;
                            CurrentMainViewModel.SetInformation(string.Empty, MessageType.Information, false);
                        }
                        else
                        {
                            // End mode updates the end amount of the constructor's row. With a
                            // Mandatory balance type the main view model is set back to unchecked,
                            // and the message keyed msgNoStartbalance is shown in either case.
                            ConnectedUser.TableAdapters.BalanceTableAdapter.UpdateEndAmount(lStartAmount, DateTime.Now, mLastEmployeeName, mBalanceRow.balance_id);
                            if (CurrentMainViewModel.SelectedPosPoint.BalanceType == Drabezo.TorveNo.BusinessLayer.Balance.BalanceType.Mandatory)
                                CurrentMainViewModel.mBalanceChecked = false;
                            CurrentMainViewModel.SetInformation(Translate("msgNoStartbalance"), MessageType.Information, true);
                        }
                    }                    
                }
                // Runs after a save or after an unparsable amount, refreshing the main buttons
                // before the form asks to be closed.
                CurrentMainViewModel.SetButtons();
                Close();
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "Ok");
            }
        }
        public void Close()
        {
            // Only raises RequestClose; if nothing is subscribed, nothing closes.
            RequestClose?.Invoke();
        }

        private void OpenDrawer()
        {
            try
            {
                if (CurrentMainViewModel == null)
                    return;
                // Hands the drawer request to the main view model; it does nothing when no main
                // view model is set.
                CurrentMainViewModel.OpenDrawer();
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "OpenDrawer");
            }
        }
        #endregion

        #region Commands           
        /// <summary>
        /// Listeners of this event do the actual closing, because the view model holds no window
        /// itself.
        /// </summary>
        public event Action RequestClose;

        private ICommand closeCommand;
        public ICommand CloseCommand {
            get {
                // Each command is built on first access and cached in its field, so every binding
                // gets the same instance.
                return closeCommand ?? (closeCommand = new CommandHandler((object param) =>
                {
                    OnPopupClose(param);
                }, true));
            }
        }

        private void OnPopupClose(object parameter)
        {
            try
            {
                Close();
            }
            catch (Exception e)
            {
                HandleGeneralError(e, "OnPopupClose");
            }
        }

        private ICommand clearAmountCommand;
        public ICommand ClearAmountCommand {
            get {
                return clearAmountCommand ?? (clearAmountCommand = new CommandHandler((object param) =>
                {
                    // Clears only the total, not the field texts, and so disables OK; the next
                    // edit to any field recomputes Amount from all fields.
                    Amount = string.Empty;
                }, true));
            }
        }

        private ICommand okCommand;
        public ICommand OkCommand {
            get {
                return okCommand ?? (okCommand = new CommandHandler((object param) =>
                {
                    Ok(param);
                }, true));
            }
        }

        private ICommand openDrawerCommand;
        public ICommand OpenDrawerCommand {
            get {
                return openDrawerCommand ?? (openDrawerCommand = new CommandHandler((object param) =>
                {
                    OpenDrawer();
                }, true));
            }
        }
        #endregion
    }
}
