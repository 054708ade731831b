/*
 * Drives a message popup that shows a text with an optional OK button and an optional
 * copy-to-clipboard icon. In a second mode it shows a total, received and change amount panel that
 * closes itself after five seconds. The first constructor can also take a table item, in which
 * case pressing OK closes the popup, deletes that table's items with the message text passed
 * along, and refreshes the table counts. The popup is closed either through the command
 * parameter's parent window or, for the timer, through the window stored in the control's Tag.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Windows;
using System.Windows.Controls;
using Club_BarTender_Wpf.Customs;
using System.Windows.Input;
using Club_BarTender_Wpf.Views;
using Club_BarTender_Wpf.Views.Tables;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class MessageFormUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only when the first constructor receives a PosTableItem. OK uses it to delete that
        /// table's items.
        /// </summary>
        private readonly PosTableItem mPosTableButton;
        /// <summary>
        /// Started only by the amount constructor. OnPopupClose stops it in both modes, which is
        /// harmless when it never ran.
        /// </summary>
        private readonly System.Windows.Forms.Timer mTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// Held only in amount mode, so the timer can reach the hosting window through the
        /// control's Tag.
        /// </summary>
        private MessageFormUserControl lMessageFormUserControl;
        private readonly string mText;
        /// <summary>
        /// True hides the OK button, as set by MessageForm_Load.
        /// </summary>
        private readonly bool mOnlyOk;
        #region Public properties
        private string _Total = string.Empty;
        public string Total
        {
            get
            {
                return _Total;
            }
            set
            {
                _Total = value;
                OnPropertyChanged("Total");
            }
        }
        private string _AmountToRecieve = string.Empty;
        public string AmountToRecieve
        {
            get
            {
                return _AmountToRecieve;
            }
            set
            {
                _AmountToRecieve = value;
                OnPropertyChanged("AmountToRecieve");
            }
        }
        private string _AmountToReturn = string.Empty;
        public string AmountToReturn
        {
            get
            {
                return _AmountToReturn;
            }
            set
            {
                _AmountToReturn = value;
                OnPropertyChanged("AmountToReturn");
            }
        }
        private Visibility _AmountUIVisibility = Visibility.Collapsed;
        public Visibility AmountUIVisibility
        {
            get
            {
                return _AmountUIVisibility;
            }
            set
            {
                _AmountUIVisibility = value;
                OnPropertyChanged("AmountUIVisibility");
            }
        }
        private Visibility _CopyIconVisibility = Visibility.Collapsed;
        public Visibility CopyIconVisibility
        {
            get
            {
                return _CopyIconVisibility;
            }
            set
            {
                _CopyIconVisibility = value;
                OnPropertyChanged("CopyIconVisibility");
            }
        }
        #region Old Variables
        private bool _IsOkayButtonClicked;
        private string _Description;
        private Visibility _OkButtonVisibility;
        #endregion
        #region Properties
        /// <summary>
        /// Reset to false by both constructors and set true only after OK passes its checks.
        /// </summary>
        public bool IsOkayButtonClicked
        {
            get { return _IsOkayButtonClicked; }
            set
            {
                _IsOkayButtonClicked = value;
                OnPropertyChanged("IsOkayButtonClicked");
            }
        }
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
                OnPropertyChanged("Description");
            }
        }
        public Visibility OkButtonVisibility
        {
            get { return _OkButtonVisibility; }
            set
            {
                _OkButtonVisibility = value;
                OnPropertyChanged("OkButtonVisibility");
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Any buttonType that is not a PosTableItem is ignored. MessageForm_Load must run after
        /// mOnlyOk is set, since it reads that field to choose the OK button visibility.
        /// </summary>
        public MessageFormUserControlViewModel(string aDescription, bool aOnlyOk = false, object buttonType = null, bool copyIcon = false)
        {
            if (buttonType != null)
                if (buttonType is PosTableItem ptm)
                    mPosTableButton = ptm;
            mOnlyOk = aOnlyOk;
            mText = aDescription;
            Description = aDescription;
            MessageForm_Load();
            IsOkayButtonClicked = false;
           CopyIconVisibility = copyIcon ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// Amount mode always hides the OK button, because mOnlyOk is true. It fills the amount
        /// panel from the fifth to seventh text arguments and starts a five-second auto-close.
        /// </summary>
        public MessageFormUserControlViewModel(string aDescription, string a1stText, string a2ndText, string a3ndText, string a11stText, string a12ndText, string a13ndText, MessageFormUserControl messageFormUserControl)
        {
            lMessageFormUserControl = messageFormUserControl;
            mOnlyOk = true;
            mText = aDescription;
            Description = aDescription;
            Total = a11stText;
            AmountToRecieve = a12ndText;
            AmountToReturn = a13ndText;
            AmountUIVisibility = Visibility.Visible;
            MessageForm_Load();
            // The Windows Forms timer raises Tick on the UI thread, so the window can be closed
            // from the handler; it is stopped on the first Tick or when the popup is closed.
            mTimer.Tick += new EventHandler(MTimer_Tick);
            mTimer.Interval = 5000;
            mTimer.Start();
            IsOkayButtonClicked = false;
        }
        /// <summary>
        /// The timer stops first, so the close is attempted once even if another Tick is queued.
        /// Nothing happens when the control has no Window in its Tag.
        /// </summary>
        private void MTimer_Tick(object sender, EventArgs e)
        {
            mTimer.Stop();
            if (lMessageFormUserControl != null)
                if (lMessageFormUserControl.Tag != null)
                    if (lMessageFormUserControl.Tag is Window window)
                        window.Close();
        }
        private void MessageForm_Load()
        {
            if (mOnlyOk)
            {
                OkButtonVisibility = Visibility.Collapsed;
            }
            else
            {
                OkButtonVisibility = Visibility.Visible;
            }
        }//MessageForm_Load
        #region Command methods

        // Close the dialog
        private ICommand closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new CommandHandler(param =>
                {
                    OnPopupClose(param);
                }, true));
            }
        }

        /// <summary>
        /// Expects the view's UserControl as the command parameter and closes the Window that
        /// directly contains it. Any other parameter or parent leaves the popup open, though the
        /// timer is still stopped.
        /// </summary>
        private void OnPopupClose(object parameter)
        {
            try
            {
                mTimer.Stop();
                if (parameter is UserControl lUserControl)
                {
                    if (lUserControl.Parent is Window lWindow)
                    {
                        lWindow.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "OnPopupClose");
            }
        }

        private ICommand okCommand;
        public ICommand OkCommand
        {
            get
            {
                return okCommand ?? (okCommand = new CommandHandler(param =>
                {
                    OK(param);
                }, true));
            }
        }

        private void OK(object parameter)
        {
            try
            {
                // Without a main view model or its calculation page, OK does nothing: the popup
                // stays open and IsOkayButtonClicked stays false.
                if (CurrentMainViewModel == null)
                    return;
                if (CurrentMainViewModel.CalculationPageViewModel == null)
                    return;
                if (parameter is UserControl lUserControl)
                {
                    if (lUserControl.Parent is Window lWindow)
                    {
                        lWindow.Close();
                    }
                }
                // The window is closed before this flag becomes true, so code that runs during the
                // close still sees false.
                IsOkayButtonClicked = true;
                if (mPosTableButton != null)
                {
                    // Description is passed as the text for the deletion. The table is then
                    // refreshed and the main table counts recomputed, and the count update is
                    // skipped if the main table view model is null.
                    mPosTableButton.PosTable.DeleteItems(CurrentEmployee, Description);
                    mPosTableButton.RefreshItems(null);
                    CurrentMainViewModel.MainTableViewModel?.SetCountTables(true);
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "OK");
            }
        }//Ok

        #region Click to copy
        private ICommand copyCommand;
        public ICommand CopyCommand
        {
            get
            {
                return copyCommand ?? (copyCommand = new CommandHandler(param =>
                {
                    if (!string.IsNullOrEmpty(Description))
                    {
                        // Copies the text after the first colon, e.g. "Code: AB12" copies "AB12";
                        // a description without a colon copies nothing.
                        string[] parts = Description.Split(':');
                        // Only the piece between the first and second colon is taken, so "A: B: C"
                        // copies "B".
                        if (parts.Length > 1)
                            Clipboard.SetText(parts[1].Trim());
                    }
                }, true));
            }
        }
        #endregion
        #endregion
    }
}
