/*
 * View model for a modal window that waits on one payment transaction row while a terminal handles
 * it. A one-second DispatcherTimer, started from the constructor, re-reads the row by id on every
 * tick. Status 1 shows who is processing it, status 0 shows a waiting text and sends a message
 * through the main view model, and any other status stops the timer and closes the window. Cancel
 * needs two presses while the row is still at status 1; otherwise it writes a cancelled update and
 * closes. The timer path and the cancel path share mTransactionRow and mCancelRequested.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Views;
using static Drabezo.TorveNo.DataLayer.DLPos;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class BanksysMessageFormViewModel : BaseViewModel
    {
        private BanksysMessageForm lBanksysMessageForm;

        /// <summary>
        /// Ticks once per second on the UI dispatcher; Dispose sets it to null.
        /// </summary>
        private DispatcherTimer Timer1;
        /// <summary>
        /// The original description is kept so each status text is rebuilt from it instead of
        /// appended to the previous Message.
        /// </summary>
        private readonly string mText;
        public int mTransactionId;
        /// <summary>
        /// Holds the latest row read by Cancel or a tick; stays null until a lookup returns exactly
        /// one row.
        /// </summary>
        public STTRANSACTIONRow mTransactionRow;

        /// <summary>
        /// Set by the first Cancel while status is 1. After that, the next Cancel writes the
        /// cancellation and each tick appends the still-processing hint.
        /// </summary>
        private bool mCancelRequested;
        private bool _IsCancelButtonPressed;
        private string _Message;
        private Visibility _PictureVisibility;

        public BanksysMessageFormViewModel(string aDescription, int aTransactionId, BanksysMessageForm banksysMessageForm)
        {
            lBanksysMessageForm = banksysMessageForm;
            mText = aDescription;
            Message = aDescription;
            mTransactionId = aTransactionId;
            Timer1 = new DispatcherTimer();
            Timer1.Interval = TimeSpan.FromSeconds(1);
            Timer1.Tick += Timer1_Tick;
            // Starts polling at once; the first check runs after one interval, so one second
            // later.
            this.MessageForm_Load();
        }


        #region Properties

        public bool IsCancelButtonPressed
        {
            get { return _IsCancelButtonPressed; }
            set
            {
                _IsCancelButtonPressed = value;
                OnPropertyChanged("IsCancelButtonPressed");
            }
        }

        public string Message
        {
            get { return _Message; }
            set
            {
                _Message = value;
                OnPropertyChanged("Message");
            }
        }

        public Visibility PictureVisibility
        {
            get { return _PictureVisibility; }
            set
            {
                _PictureVisibility = value;
                OnPropertyChanged("PictureVisibility");
            }
        }

        #endregion Properties

        private void Timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                CheckTransaction();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Timer1_Tick");
            }
        }

        /// <summary>
        /// Only detaches the timer; calling it again does nothing because Timer1 is null after the
        /// first call.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (Timer1 != null)
                {
                    Timer1.Stop();
                    Timer1.Tick -= Timer1_Tick;
                    Timer1 = null;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Dispose");
            }
        }

        public void AddInfo(string aText)
        {
            Message = aText;
        }

        public void Cancel()
        {
            Cancel(false);
        }

        public void Cancel(bool aForce)
        {
            try
            {
                var tb = new STTRANSACTIONDataTable();
                // Re-reads the row so the decision uses the current status, not the one seen at
                // the last tick.
                ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.FillById(tb, this.mTransactionId);

                if (tb.Rows.Count == 1)
                {
                    mTransactionRow = tb[0];
                }

                // Example: with the status at 1, a first press with aForce false sets the flag and
                // returns without closing, and a second press skips this block and cancels. With
                // aForce true, or with any status other than 1, the first press cancels.
                if (!aForce && !mCancelRequested && mTransactionRow != null && mTransactionRow.transaction_status == 1)
                {
                    mCancelRequested = true;
                    Message = mText + "\n\n" + TerminalStillProcessingText();
                    return;
                }

                if (mTransactionRow != null)
                {
                    // Passes the current time, the machine name, two empty strings, the translated
                    // cancelled label and -1 with the row's serial, model and id. This is skipped
                    // when no row was found, but the window still closes.
                    ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(DateTime.Now, Environment.MachineName,
                        "", "", Translate("LBLCANCELLED"), -1, mTransactionRow.serial_no, mTransactionRow.model,
                        mTransactionRow.transaction_id);
                }
                IsCancelButtonPressed = true;
                Close();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Cancel");
            }
        }

        private string TerminalStillProcessingText()
        {
            string lText = Translate("msgTerminalStillProcessingStopThere");
            // Falls back to the built-in text when the translation is empty or returns the key
            // itself.
            if (string.IsNullOrEmpty(lText) || lText == "msgTerminalStillProcessingStopThere")
                lText = "De terminal verwerkt de betaling nog. Stop de betaling op de terminal, dan sluit dit venster vanzelf. Heeft de klant zeker niet betaald? Annuleer dan nog een keer.";
            return lText;
        }

        private void MessageForm_Load()
        {
            Timer1.Start();
        }

        private void CheckTransaction()
        {
            try
            {
                // Skips this tick when the SQL test fails or there is no main view model; the
                // timer keeps running, so the next tick retries.
                if (!TestConnection.TestSqlConnection()) return;
                if (CurrentMainViewModel == null) return;

                var tb = new STTRANSACTIONDataTable();
                ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.FillById(tb, this.mTransactionId);

                if (tb.Rows.Count == 1)
                {
                    mTransactionRow = tb[0];
                    if (mTransactionRow.transaction_status == 1)
                    {
                        if (!string.IsNullOrEmpty(mTransactionRow.model))
                        {
                            // Example: model M and processed_by P give the description followed by
                            // "Processing by M on [P]..".
                            Message = mText + "\nProcessing by " + mTransactionRow.model + " on [" + mTransactionRow.processed_by + "]..";
                        }
                        else
                        {
                            Message = mText + "\nProcessing by " + mTransactionRow.processed_by + "..";
                        }
                        if (mCancelRequested)
                            Message = Message + "\n\n" + TerminalStillProcessingText();
                    }
                    else if (mTransactionRow.transaction_status != 0 && mTransactionRow.transaction_status != 1)
                    {
                        Timer1.Stop();
                        Close();
                    }
                    else
                    {
                        Message = mText + "\nTransaction not started or other transaction in progress..";
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                        });
                        // Runs on every tick for as long as the status stays 0.
                        this.CurrentMainViewModel.SendMessage("", "BANKSYS DEBIT", 11001);
                    }
                }
                else
                {
                    // Zero rows or more than one row both lead here.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                    });
                    Message = mText + "\nTransaction not found!";
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CheckTransaction");
            }
        }

        /// <summary>
        /// Does nothing unless the form's Tag holds a Window; otherwise it closes that Window,
        /// hides the overlay and stops the timer through Dispose.
        /// </summary>
        public void Close()
        {
            if (lBanksysMessageForm != null && lBanksysMessageForm.Tag != null)
            {
                var lWindow = lBanksysMessageForm.Tag as Window;
                if (lWindow != null)
                {
                    lWindow.Close();
                    BlurOverlayCache.Hide();
                    Dispose();
                }
            }
        }

        #region Commands

        private ICommand okCommand;

        public ICommand OKCommand
        {
            get
            {
                // OK closes the window without updating the row, unlike Cancel.
                return okCommand ?? (okCommand = new CommandHandler(param => Close(), true));
            }
        }

        private ICommand cancelCommand;

        public ICommand CancelCommand
        {
            get
            {
                // Calls Cancel with aForce false, so the two-press rule applies.
                return cancelCommand ?? (cancelCommand = new CommandHandler(param => Cancel(), true));
            }
        }



        #endregion Commands
    }
}
