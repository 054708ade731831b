/*
 * Runs one card payment on a Banksys terminal for a member and amount, and records it in the
 * TRANSACTION table. On load it either starts a terminal search on the configured port or, when
 * the App already holds a connected terminal, sends the amount at once. A terminal delivered later
 * through UpdateTerminalInUIThread also triggers the send. SendAmount inserts a row once and sends
 * a sale whose result reaches SaleResult on the UI thread; SaleResult updates that row and closes
 * on success.
 */
#nullable disable
using Drabezo.TorveNo.BusinessLayer;
using CTEPDotNetLib;
using CTEPDotNetLib.Transactions.Retail;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Club_BarTender_Wpf.Customs;

namespace Club_BarTender_Wpf.ViewsModel;

public class BanksysDllFormUserControlViewModel : BaseViewModel
{
    private readonly string mTicketBanksys = string.Empty;
    /// <summary>
    /// Ticks every second on the UI dispatcher to toggle PictureBoxVisibility.
    /// </summary>
    System.Windows.Threading.DispatcherTimer Timer1;

    public event Action RequestClose;
    public event Action RequestHideLoading;

    private readonly int mMemberId;
    /// <summary>
    /// Id of this form's transaction row. 0 means no row has been inserted yet, so SendAmount
    /// inserts one; any other value is reused on a later send.
    /// </summary>
    private int mTransid;
    /// <summary>
    /// Kept as a double for the terminal call and converted to decimal only for the database
    /// insert.
    /// </summary>
    internal double mBanksysAmount;

    /// <summary>
    /// Set to true only when SaleResult receives a result without an error code.
    /// </summary>
    public bool IsTransactionDone;

    private bool _IsCloseButtonEnabled;
    private bool _IsOkButtonEnabled;
    private bool _IsOkButtonPressed;
    private string _Message;
    private Visibility _PictureBoxVisibility;

    public BanksysDllFormUserControlViewModel(int aMemberId, double aAmount)
    {
        mMemberId = aMemberId;
        mBanksysAmount = aAmount;

        Timer1 = new DispatcherTimer
        {
            Interval = TimeSpan.FromSeconds(1)
        };
        Timer1.Tick += Timer1_Tick;
        // Started before OnFormLoaded, which may already send the sale from inside the
        // constructor.
        Timer1.Start();

        OnFormLoaded();
    }

    #region Properties
    public bool IsCloseButtonEnabled
    {
        get => _IsCloseButtonEnabled;
        set
        {
            _IsCloseButtonEnabled = value;
            OnPropertyChanged(nameof(IsCloseButtonEnabled));
        }
    }
    public bool IsOkButtonEnabled
    {
        get => _IsOkButtonEnabled;
        set
        {
            _IsOkButtonEnabled = value;
            OnPropertyChanged(nameof(IsOkButtonEnabled));
        }
    }
    public bool IsOkButtonPressed
    {
        get => _IsOkButtonPressed;
        set
        {
            _IsOkButtonPressed = value;
            OnPropertyChanged(nameof(IsOkButtonPressed));
        }
    }
    public string Message
    {
        get => _Message;
        set
        {
            _Message = value;
            OnPropertyChanged(nameof(Message));
        }
    }
    public Visibility PictureBoxVisibility
    {
        get => _PictureBoxVisibility;
        set
        {
            _PictureBoxVisibility = value;
            OnPropertyChanged(nameof(PictureBoxVisibility));
        }
    }
    #endregion

    #region Functions
    public void Close()
    {
        RequestClose?.Invoke();
    }
    public void HiderLoader()
    {
        RequestHideLoading?.Invoke();
    }

    public void AddInfo(string aText)
    {
        try
        {
            // Each line is prefixed with a newline, so Message begins with one: the first call
            // turns null into a newline followed by the text.
            Message += Environment.NewLine + aText;
            AddDebugLog(aText, moduleName: nameof(AddInfo));
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex, nameof(AddInfo));
        }
    }
    private void OnFormLoaded()
    {
        try
        {
            //Get the port nnumber from it.
            string lPortNo = ClubLogon.ClientSettings.ComPortBanksys;
            // An empty port setting stops here with only the close button enabled.
            if (lPortNo.Length == 0)
            {
                AddInfo("Port not configured, please provide serial port or TCP/IP port number");
                IsCloseButtonEnabled = true;
                return;
            }
            // No terminal on the App yet. A numeric setting such as 5000 starts a TCP/IP search on
            // that port; any other text starts a serial search. The main window is passed as the
            // service listener. This path returns without sending; the amount goes out once
            // UpdateTerminalInUIThread receives the terminal.
            if (((App)System.Windows.Application.Current).BanksysTerminal == null)
            {
                int lportVal1 = default;
                if (int.TryParse(lPortNo, out lportVal1))
                {
                    int lportVal = Convert.ToInt32(lPortNo);
                    ((App)System.Windows.Application.Current).TerminalService = new Service(lportVal, (IServiceListener)Application.Current.MainWindow);
                }
                else
                { ((App)System.Windows.Application.Current).TerminalService = new Service(lPortNo, (IServiceListener)Application.Current.MainWindow); }

                //start looking for terminal 
                ((App)System.Windows.Application.Current).TerminalService.startService();
                if (int.TryParse(lPortNo, out lportVal1))
                    AddInfo("Searching for terminal on TCP/Ip port " + lPortNo);
                else
                    AddInfo("Searching for terminal on serial port " + lPortNo);

                IsCloseButtonEnabled = true;
                return;
            }

            // A known but disconnected terminal leaves the close button disabled; a connected one
            // reports its model and identifier and sends the amount right away.
            if (!((App)System.Windows.Application.Current).BanksysTerminal.connected())
            {
                AddInfo("Not connected to terminal");
                IsCloseButtonEnabled = false;
            }
            else
            {
                AddInfo(string.Format(Translate("lblConnectedTo"), ((App)System.Windows.Application.Current).BanksysTerminal.model() + " " + ((App)System.Windows.Application.Current).BanksysTerminal.identifier()));
                SendAmount();
            }
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex, nameof(OnFormLoaded));
        }
    }
    #endregion

    #region Events
    private void Timer1_Tick(object sender, EventArgs e)
    {
        try
        {
            // The field starts at Visible, the enum default, so the first tick hides the picture
            // and the next shows it again.
            PictureBoxVisibility = PictureBoxVisibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex, nameof(Timer1_Tick));
        }
    }
    /// <summary>
    /// Stores the terminal on the App, where OnFormLoaded and SendAmount look for it. SendAmount
    /// sits outside the try, so it still runs when reporting the terminal details throws; that
    /// error is only logged.
    /// </summary>
    public void UpdateTerminalInUIThread(Terminal terminal)
    {
        try
        {
            ((App)System.Windows.Application.Current).BanksysTerminal = terminal;
            AddInfo(string.Format(Translate("lblConnectedTo"), ((App)System.Windows.Application.Current).BanksysTerminal.model()));
            AddInfo("Terminal Identifier " + ((App)System.Windows.Application.Current).BanksysTerminal.identifier());
        }
        catch (Exception ex)
        {
            AddDebugLog(ex, moduleName: nameof(UpdateTerminalInUIThread));
        }
        SendAmount();
    }
    /// <summary>
    /// Either outcome, an error or a plain cancellation, re-enables the close button.
    /// </summary>
    public void CancelTransaction(CancelRetailResult result)
    {
        try
        {
            // An error object whose code is 0 counts as no error.
            if ((result.error() != null) && (result.error().code() != 0))
            {
                this.AddInfo(Translate("msgError") + ": " + result.error().description());
            }
            else
            {
                this.AddInfo("Transaction cancelled");
            }
            IsCloseButtonEnabled = true;
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex, nameof(CancelTransaction));
        }
    }
    public void SaleResult(SaleResult result)
    {
        try
        {
            // Without a main view model the result is dropped, with no message and no database
            // update.
            if (CurrentMainViewModel == null)
            {
                return;
            }

            if ((result.error() != null) && (result.error().code() != 0))
            {
                try
                {
                    // The full description goes into Message first, then only its first 50
                    // characters are kept for the main view model and the database; a 72-character
                    // text is stored as 50.
                    CurrentMainViewModel.mBanksysError = result.error().description();
                    AddInfo("Result: " + CurrentMainViewModel.mBanksysError);
                    if (CurrentMainViewModel.mBanksysError.Length > 50)
                    {
                        CurrentMainViewModel.mBanksysError = CurrentMainViewModel.mBanksysError.Substring(0, 50);
                    }

                    // Writes -1 in the same argument position where the insert wrote 0, SendAmount
                    // writes 1 and the success path writes 2, with empty brand and card fields.
                    ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(
                                    DateTime.Now,
                                    Environment.MachineName,
                                    "",
                                    "",
                                    CurrentMainViewModel.mBanksysError,
                                    -1,
                                    ((App)System.Windows.Application.Current).BanksysTerminal.identifier(),
                                    ((App)System.Windows.Application.Current).BanksysTerminal.model(),
                                    mTransid
                               );

                    this.HiderLoader();
                    IsCloseButtonEnabled = true;
                    return;
                }
                catch (Exception ex)
                {
                    this.ShowStandardError(ex);
                    return;
                }
            }
            this.AddInfo("Transaction completed");
            this.IsTransactionDone = true;
            CurrentMainViewModel.mBanksysBrand = result.cardBrandName();
            CurrentMainViewModel.mBanksysCard = result.cardBrandIdentifier();
            CurrentMainViewModel.mBanksysError = "";
            // Success writes the card brand and identifier with 2 in that position and an empty
            // error text.
            ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(
                                    DateTime.Now,
                                    Environment.MachineName,
                                    CurrentMainViewModel.mBanksysBrand,
                                    CurrentMainViewModel.mBanksysCard,
                                    "",
                                    2,
                                    ((App)System.Windows.Application.Current).BanksysTerminal.identifier(),
                                    ((App)System.Windows.Application.Current).BanksysTerminal.model(),
                                    mTransid);

            // Both flags are set before HiderLoader and RequestClose are raised, so handlers of
            // those events already see the accepted state.
            IsOkButtonEnabled = true;
            IsOkButtonPressed = true;

            this.HiderLoader();
            Close();
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex, nameof(SaleResult));
        }
    }
    /// <summary>
    /// Registered as the SaleResultDelegate in SendAmount. Dispatcher.Invoke runs SaleResult on the
    /// UI thread and blocks the calling thread until it returns.
    /// </summary>
    public void mySaleResult(SaleResult result)
    {
        try
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                SaleResult(result);
            }));
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex, nameof(mySaleResult));
        }
    }
    /// <summary>
    /// Marshals a cancel result to the UI thread in the same way, where CancelTransaction handles
    /// it.
    /// </summary>
    public void myCancelRetailResultDelegate(CancelRetailResult result)
    {
        try
        {
            Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                CancelTransaction(result);
            }));
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex, nameof(myCancelRetailResultDelegate));
        }
    }
    #endregion
    /// <summary>
    /// Requires a terminal on the App that reports itself connected; otherwise it leaves a message
    /// and enables close without touching the database.
    /// </summary>
    private void SendAmount()
    {
        AddDebugLog("SendAmount", moduleName: nameof(SendAmount));

        try
        {
            if (((App)System.Windows.Application.Current).BanksysTerminal == null)
            {
                AddInfo("Terminal not initialised");
                IsCloseButtonEnabled = true;
                return;
            }

            if (!((App)System.Windows.Application.Current).BanksysTerminal.connected())
            {
                AddInfo(Translate("LBLNOTCONNECTED"));
                IsCloseButtonEnabled = true;
                return;
            }

            // Only the first send inserts a row, after calling UpdateSetCancelled for this machine
            // name. If the insert returns null, mTransid stays 0 and the next send inserts again.
            if (mTransid == 0)
            {
                ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateSetCancelled(
                                Environment.MachineName
                            );
                // The insert returns the id of this form's own row.
                int? lTransactionId = ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.Insert(
                                mMemberId,
                                Convert.ToDecimal(mBanksysAmount),
                                DateTime.Now,
                                CurrentEmployee.FullName,
                                Environment.MachineName,
                                Club.Id,
                                null,
                                Environment.MachineName,
                                "",
                                "",
                                "",
                                0,
                                ((App)System.Windows.Application.Current).BanksysTerminal.model(),
                                ((App)System.Windows.Application.Current).BanksysTerminal.identifier()
                            );

                if (lTransactionId != null)
                {
                    mTransid = lTransactionId.Value;
                    AddDebugLog("New transaction Id: " + mTransid.ToString(), moduleName: nameof(SendAmount));
                }
            }
            else
            {
                AddDebugLog("Existing transaction Id: " + mTransid.ToString(), moduleName: nameof(SendAmount));
            }

            // The sale is sent as a_sale for the full amount, and its result comes back through
            // mySaleResult.
            SaleTransaction t = new SaleTransaction();
            t.set(new SaleResultDelegate(mySaleResult));
            t.setMerchantText(Translate("lblhelpedby", CurrentEmployee.FirstName, "", ""));
            t.send(((App)System.Windows.Application.Current).BanksysTerminal, SaleAction.a_sale, mBanksysAmount);

            // Close and OK stay disabled while the terminal works; SaleResult or CancelTransaction
            // enables them again.
            IsCloseButtonEnabled = false;
            IsOkButtonEnabled = false;

            AddInfo($"Transaction {mTransid} for {mBanksysAmount} {ConnectedUser.Currency} sent to {((App)System.Windows.Application.Current).BanksysTerminal.model()}");

            // After sending, the row is written with 1 in that position and a null date argument,
            // carrying the main view model's current error text. This is skipped when there is no
            // main view model.
            if (CurrentMainViewModel != null)
            {
                ConnectedUser.TableAdapters.TRANSACTIONTableAdapter.UpdateTransaction(
                                null,
                                Environment.MachineName,
                                "",
                                "",
                                CurrentMainViewModel.mBanksysError,
                                1,
                                ((App)System.Windows.Application.Current).BanksysTerminal.identifier(),
                                ((App)System.Windows.Application.Current).BanksysTerminal.model(),
                                mTransid
                            );
            }
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex, nameof(SendAmount));
        }
    }

    #region Commands
    private ICommand okCommand;
    public ICommand OkCommand
    {
        get
        {
            // OK marks the form as accepted before closing and leaves IsTransactionDone unchanged.
            return okCommand
                ?? (okCommand = new CommandHandler(param =>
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
            // Cancel only raises RequestClose, leaving IsOkButtonPressed and IsTransactionDone as
            // they were.
            return cancelCommand
                ?? (cancelCommand = new CommandHandler(param =>
                {
                    Close();
                }, true));
        }
    }
    #endregion
}
