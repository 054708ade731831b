/*
 * Runs a card payment on a terminal. The constructor creates an order for the member with one item
 * of the given amount, sends it to the terminal and starts a one-second timer. Each tick blinks
 * the picture and reloads the order by id. A PAID status closes the dialog with IsOkButtonPressed
 * true, while a CANCELLED status is shown and closes the dialog on the following tick. Progress
 * lines are appended to Message, and the dialog closes through the window held in the control's
 * Tag.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Club_BarTender_Wpf.Views;
using Club_BarTender_Wpf.Customs;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class MollieMessageFormUserControlViewModel : BaseViewModel
    {
        #region Constructor
        private MollieMessageFormUserControl lMollieMessageFormUserControl;
        /// <summary>
        /// Polls every second on the UI thread. CheckOrder stops it during each reload, and Dispose
        /// stops and releases it.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer Timer1;
        private readonly int mMemberId;
        /// <summary>
        /// Amount as a double, converted to decimal for both the order item and the order total.
        /// </summary>
        public double mBanksysAmount;
        public Order _order;
        /// <summary>
        /// Item text. When it is empty, SendAmount replaces it with the translated order label
        /// followed by the order id.
        /// </summary>
        public string _text;
        /// <summary>
        /// Set by CheckOrder on a CANCELLED status and read by the next tick to close the dialog.
        /// </summary>
        private bool _cancelled;
        /// <summary>
        /// The timer is created before MessageForm_Load because that method starts it after sending
        /// the amount.
        /// </summary>
        public MollieMessageFormUserControlViewModel(
        int aMemberId, 
        double aAmount, 
        string aText,
        MollieMessageFormUserControl mollieMessageFormUserControl)
        {
            lMollieMessageFormUserControl = mollieMessageFormUserControl;
            mMemberId = aMemberId;
            mBanksysAmount = aAmount;
            _text = aText;
            Timer1 = new System.Windows.Threading.DispatcherTimer();
            Timer1.Interval = new TimeSpan(0, 0, 1);
            Timer1.Tick += new System.EventHandler(Timer1_Tick);
            MessageForm_Load();
        }
        #endregion
        #region Public properties

        private string _Message = string.Empty;
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                _Message = value;
                OnPropertyChanged("Message");
            }
        }

        private Visibility _PictureVisibility;
        public Visibility PictureVisibility
        {
            get
            {
                return _PictureVisibility;
            }
            set
            {
                _PictureVisibility = value;
                OnPropertyChanged("PictureVisibility");
            }
        }
        #region old Variables
        private bool _IsOkButtonEnabled;
        private bool _IsOkButtonPressed;
        #endregion
        #region Properties
        /// <summary>
        /// Is the OK button enabled
        /// </summary>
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
        #endregion
        #region Event Methodd
        private void Timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // A cancellation seen on the previous check closes the window here, one tick
                // later, so the cancelled message stays visible for about a second. Polling then
                // stops.
                if (_cancelled)
                {
                    IsOkButtonPressed = false;
                    Timer1.Stop();
                    Close();
                    return;
                }
                // Toggles between Visible and Collapsed on each tick, starting from the default
                // Visible, so the picture blinks about once a second while waiting.
                PictureVisibility = PictureVisibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
                CheckOrder();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Timer1_Tick");
            }
        }

        /// <summary>
        /// Stops the timer and detaches the handler so no further ticks reach this instance.
        /// Polling cannot resume afterwards, since Timer1 is set to null.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (Timer1 != null)
                {
                    Timer1.Stop();
                    Timer1.Tick -= new EventHandler(Timer1_Tick);
                    Timer1 = null;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Dispose");
            }
        }
        #endregion
        /// <summary>
        /// The timer starts even when sending failed, because SendAmount handles its own
        /// exceptions. If no order was created, each tick then only blinks and restarts the timer.
        /// </summary>
        private void MessageForm_Load()
        {
            try
            {
                IsOkButtonEnabled = false;
                Message = "";
                SendAmount();
                Timer1.Start();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "MessageForm_Load");
            }
        }
        /// <summary>
        /// Steps run in a fixed order: create the order, add one POSITEM item carrying the full
        /// amount and the text, set Amount and save with Update, then send it to the terminal. The
        /// terminal id comes from the client settings and, when that is blank, from a stored
        /// parameter.
        /// </summary>
        private void SendAmount()
        {
            try
            {
                _order = ConnectedUser.OrderFactory.Add(mMemberId, Club.Id, string.Empty, "TERMINAL", "", "");
                AddDebugLog(string.Format("Order {0} created", _order.Id));
                if (string.IsNullOrEmpty(_text))
                {
                    _text = string.Format("{0} {1}", Translate("LBLORDER"), _order.Id);
                }

                _order.AddOrderItem(Order.OrderItemType.POSITEM,
                    0, 1, (decimal)mBanksysAmount, _text);
                _order.Amount = (decimal)mBanksysAmount;
                _order.Update();
                AddInfo(Translate("LBLAMOUNT") + ": " + ConnectedUser.RoundMoneyCurrency(_order.Amount));
                ReturnModel returnModel;
                if (!string.IsNullOrEmpty(ClubLogon.ClientSettings.MollieTerminalId))
                {
                    returnModel = _order.SendToTerminal(ClubLogon.ClientSettings.MollieTerminalId);
                    AddInfo(string.Format(Translate("lblConnectedTo"), ClubLogon.ClientSettings.MollieTerminalId));
                }
                else
                {
                    string vTerminalId = GetParameterValue("mollie_terminal_id");
                    returnModel = _order.SendToTerminal(vTerminalId);
                    AddInfo(string.Format(Translate("lblConnectedTo"), vTerminalId));
                }

                // The terminal's reply is only reported in Message; polling starts whether or not
                // it succeeded.
                if (returnModel.ReturnCode != ReturnCodes.OK)
                {
                    AddInfo(Translate("lblError") + ": " + returnModel.Message);
                }
                else
                    AddInfo(Translate("LBLSTATUS") + "  : " + returnModel.Message);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SendAmount");
            }

        }
        /// <summary>
        /// Message starts empty, so the first call leaves a leading line break before the amount
        /// line.
        /// </summary>
        private void AddInfo(string aText)
        {
            Message = Message + Environment.NewLine + aText;
        }
        /// <summary>
        /// The timer is stopped while the order is reloaded so a slow reload cannot overlap the
        /// next tick; it restarts unless the order is paid, and after a cancel the next tick
        /// closes the dialog.
        /// </summary>
        public void CheckOrder()
        {
            try
            {
                Timer1.Stop();
                if (_order != null)
                {
                    // A new Order is built from the id on each check and replaces _order. Its
                    // Status string is compared with the enum names.
                    _order = new Order(ConnectedUser, _order.Id);
                    if (_order.Status == Order.OrderStatus.PAID.ToString())
                    {
                        AddInfo("Transaction PAID");
                        IsOkButtonPressed = true;
                        Close();
                        // Returning here skips Timer1.Start, so polling ends with the timer
                        // stopped.
                        return;
                    }
                    if (_order.Status == Order.OrderStatus.CANCELLED.ToString())
                    {
                        AddInfo(Translate("LBLCANCELLED"));
                        // The timer is restarted below, and the next tick sees _cancelled and
                        // closes the dialog.
                        _cancelled = true;
                    }
                }
                Timer1.Start();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CheckOrder");
            }

        }
        /// <summary>
        /// Reached from CancelCommand. It appends a line and closes the dialog without changing the
        /// order's state.
        /// </summary>
        private void Cancel()
        {
            try
            {
                AddInfo("CANCELLED");
                IsOkButtonPressed = false;
                Close();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Cancel");
            }
        }
        /// <summary>
        /// Close the dialog
        /// </summary>
        private void Close()
        {
            // Closes the Window stored in the control's Tag, and does nothing when the control or
            // its Tag is missing.
            try
            {
                if (lMollieMessageFormUserControl != null)
                    if (lMollieMessageFormUserControl.Tag != null)
                        if (lMollieMessageFormUserControl.Tag is Window window)
                            window.Close();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Close");
            }
        }
        #region Command objects
        private ICommand okCommand;
        public ICommand OKCommand
        {
            get
            {
                // Marks the payment as accepted and closes, whatever the order's current status.
                return okCommand ?? (okCommand = new CommandHandler(param =>
                {
                    IsOkButtonPressed = true;
                    Close();
                }, true));
            }
        }
        private ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new CommandHandler(param =>
                {
                    IsOkButtonPressed = false;
                    Cancel();
                }, true));
            }
        }
        #endregion
    }
}
