/*
 * Handles the bar client's card readers, remote UDP commands, checkout and fingerprint login as
 * part of the main view model. Smart card insert events from up to two readers are run on the UI
 * thread, where a card UID is read with a raw APDU and passed to CheckIn. Fingerprint images are
 * matched against employee templates before member templates. A background thread receives one UDP
 * datagram per run on a fixed port and then starts the next run through NewInitialize, handing
 * close, shutdown, message and bank-terminal texts to the UI. A bank-terminal success text drives
 * PayItems, which nets coupons against item prices, optionally charges a terminal, records the
 * bill and its sales, prints tickets and resets the order, while fields such as mMember,
 * mPayMethod, mReceivedAmount and the reader names carry state between these paths.
 */
using AxGrFingerXLib;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.Views;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.Utilities.SmartCard;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.VisualBasic;
using SecuGen.FDxSDKPro.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Application = System.Windows.Application;
using Cursors = System.Windows.Input.Cursors;
using Message = System.Windows.Forms.Message;

namespace Club_BarTender_Wpf.ViewsModel;

public partial class MainViewModel : BaseViewModel
{
    /// <summary>
    /// Opens the credit form as a modal popup, but only when the database answers and either a
    /// member or an employee is set; the dispatcher timer is paused while the dialog is open.
    /// </summary>
    private void AddCreditButtonClick()
    {
        try
        {
            // A failed connection test ends the click silently, before the last-action timestamp
            // is touched.
            if (!TestConnection.TestSqlConnection()) return;

            // Counts as user activity even if the guard on the next step then returns.
            mLastActionTimeStamp = DateTime.Now;

            if (mMember == null && CurrentEmployee == null) return;

            // Stopped before ShowDialog and started after it returns; ShowDialog blocks this
            // method until the popup closes, so the timer does not tick while the credit form is
            // shown.
            dispatcherTimer.Stop();

            var lViewModel = new CreditFormUserControl();
            var lWindow = CustomPopupWindow.Create(lViewModel, true);
            // The control's Tag holds its host window, the same pattern every popup in this
            // document uses.
            lViewModel.Tag = lWindow;
            lWindow.ShowDialog();

            dispatcherTimer.Start();
        }
        catch (Exception lEx)
        {
            HandleGeneralError(lEx, "AddCreditButtonClick");
        }
    }

    //**************************START SECURITY**************************
    public void ConnectSmartCard()
    {
        // Rebuilds both reader connections from scratch: existing card events are stopped, two new
        // CardNative objects are created, and the first two names returned by ListReaders are
        // bound to card 1 and card 2, with any further readers ignored. Nothing happens unless the
        // parameter bar_smartcard_enabled is exactly "1".
        try
        {
            if (GetParameterValue("bar_smartcard_enabled") != "1") return;
            AddDebugLog("ConnectSmartCard");
            // Must run before the fields are replaced, since StopSmartcardEvents works on the
            // current mSmartCard1 and mSmartCard2 and then sets both to null.
            StopSmartcardEvents();
            mSmartCard1 = new CardNative();
            mSmartCard2 = new CardNative();
            // Only mSmartCard1 is asked for the reader list; the same list serves both cards.
            var lReaders = mSmartCard1.ListReaders();
            if (lReaders != null && lReaders.Length > 0)
            {
                try
                {
                    // A connect failure is swallowed, so event registration below is still
                    // attempted for this reader.
                    mSmartCard1.Connect(lReaders[0], SHARE.Shared, PROTOCOL.T0orT1);

                    if(ConnectedDevices == null) ConnectedDevices = new ObservableCollection<ConnectedDeviceModel>();
                    else ConnectedDevices.Add(new ConnectedDeviceModel { DeviceName = "SmartCard1" });
                }
                catch
                {
                }

                try
                {
                    // The reader name is kept in a field because CheckSmartCard later tests it to
                    // decide whether a read is done.
                    mSmartCardReader1 = lReaders[0];
                    AddDebugLog("mSmartCardReader1: " + mSmartCardReader1);
                    mSmartCard1.StartCardEvents(mSmartCardReader1, ConnectedUser);
                    // The insert handler for reader 1 passes 1 on to CheckSmartCard, so the reader
                    // index selects both the name and the reader used for the read.
                    mSmartCard1.OnCardInserted += new CardInsertedEventHandler(CardInserted1);
                    //ONLY STOP PRESENTS OTHER TIMES SESSION ERROR'S
                    if (ClubLogon.ClientSettings.ChipSmartcardCheckin == 2)
                        mSmartCard1.OnCardRemoved += new CardRemovedEventHandler(CardRemoved);
                }
                catch (Exception lEx)
                {
                    // If event setup fails the card object is dropped; StopSmartcardEvents then
                    // skips it through its null check.
                    mSmartCard1 = null;
                }

                // A second reader is handled the same way as the first, with CardInserted2 as its
                // insert handler.
                if (lReaders.Length > 1)
                {
                    try
                    {
                        mSmartCard2.Connect(lReaders[1], SHARE.Shared, PROTOCOL.T0orT1);

                        if (ConnectedDevices == null) ConnectedDevices = new ObservableCollection<ConnectedDeviceModel>();
                        else ConnectedDevices.Add(new ConnectedDeviceModel { DeviceName = "SmartCard2" });
                    }
                    catch
                    {
                    }

                    try
                    {
                        mSmartCardReader2 = lReaders[1];
                        AddDebugLog("mSmartCardReader2: " + mSmartCardReader2);
                        mSmartCard2.StartCardEvents(mSmartCardReader2, ConnectedUser);
                        mSmartCard2.OnCardInserted += new CardInsertedEventHandler(CardInserted2);
                        //ONLY STOP PRESENTS OTHER TIMES SESSION ERROR'S
                        if (ClubLogon.ClientSettings.ChipSmartcardCheckin == 2)
                            mSmartCard2.OnCardRemoved += new CardRemovedEventHandler(CardRemoved);
                    }
                    catch (Exception lEx)
                    {
                        mSmartCard2 = null;
                    }

                }

            }
            else
            {
                // No readers found: both card objects are cleared, so later stop calls have
                // nothing to stop.
                mSmartCard1 = null;
                mSmartCard2 = null;
            }
        }
        catch (Exception lEx)
        {
            // Any other failure leaves the view model with no smart card objects.
            mSmartCard1 = null;
            mSmartCard2 = null;
        }
    }

    /// <summary>
    /// Dispatcher.Invoke runs CheckSmartCard synchronously on the UI thread, where CheckIn and
    /// popups can touch WPF objects.
    /// </summary>
    private void CardInserted2(object aObject)
    {
        try
        {
            Application.Current.Dispatcher.Invoke(() => { CheckSmartCard(2); });
        }
        catch (Exception lEx)
        {
            ShowStandardError(lEx, "Smartcard");
        }
    }

    /// <summary>
    /// Clears the current member when a card is pulled; this handler is only registered when
    /// ChipSmartcardCheckin is 2.
    /// </summary>
    private void CardRemoved(object aObject)
    {
        try
        {
            AddDebugLog("CardRemoved");
            SetMemberDefault();
        }
        catch (Exception lEx)
        {
            HandleGeneralError(lEx, "CardRemoved");
        }
    }

    /// <summary>
    /// Same as CardInserted2 but for reader 1; errors here go through HandleGeneralError rather
    /// than ShowStandardError.
    /// </summary>
    private void CardInserted1(object aObject)
    {
        try
        {
            Application.Current.Dispatcher.Invoke(() => { CheckSmartCard(1); });
        }
        catch (Exception lEx)
        {
            HandleGeneralError(lEx, "CardInserted1");
        }
    }

    /// <summary>
    /// A read is done only when the chosen reader's name contains one of the substrings "122",
    /// "128" or "125"; for any other reader name the insert is ignored. The return ends the method
    /// after a reader-1 read.
    /// </summary>
    private void CheckSmartCard(int aSmartcardReader)
    {
        try
        {
            AddDebugLog("CheckSmartCard: " + aSmartcardReader);
            if (aSmartcardReader == 1)
                if (mSmartCardReader1.Contains("122") || mSmartCardReader1.Contains("128") ||
                    mSmartCardReader1.Contains("125"))
                {
                    ReadMifareViaApdu(aSmartcardReader);
                    return;
                }

            // After StopSmartcardEvents the reader names are empty, so no substring matches and
            // nothing is read.
            if (aSmartcardReader == 2)
                if (mSmartCardReader2.Contains("122") || mSmartCardReader2.Contains("128") ||
                    mSmartCardReader2.Contains("125"))
                    ReadMifareViaApdu(aSmartcardReader);
        }
        catch (Exception lEx)
        {
            HandleGeneralError(lEx, "CheckSmartCard");
        }
    }

    /// <summary>
    /// Opens a short-lived context and card connection on the named reader, checks the card status,
    /// and when that succeeds sends the UID request and checks in the UID that comes back. Both
    /// handles start at zero so the finally block can tell which of them were actually obtained.
    /// </summary>
    private void ReadMifareViaApdu(int aSmartcardReader)
    {
        uint lContext = 0;
        uint lCard = 0;
        try
        {
            var lReader = aSmartcardReader == 1 ? mSmartCardReader1 : mSmartCardReader2;
            // The return code is not checked; the later calls rely only on the context handle
            // written here.
            ValvozoSCardI2C.SCardEstablishContext(0, 0, 0, ref lContext);
            long lActiveProtocol = 0;
            var lNumRead = (uint)lActiveProtocol;
            // lNumRead receives the active protocol by reference and is copied back into
            // lActiveProtocol.
            _ = ValvozoSCardI2C.SCardConnect(lContext, lReader, 2, 2, ref lCard, ref lNumRead);
            lActiveProtocol = lNumRead;
            var lLenReader = lReader.Length;
            // Sizes for SCardStatus: 34 is passed as the ATR length, and the ATR array is sized
            // lState + 1, also 34 bytes. The reader-name output is null, so only the lengths,
            // protocol, state and ATR are filled in.
            var lAtrlen = 34;
            var lState = 33;
            var lAtr = new byte[lState + 1];
            StringBuilder lnull = null;
            var lLenReaderX = (uint)lLenReader;
            var lAtrlenX = (uint)lAtrlen;
            var lActiveProtocolX = (uint)lActiveProtocol;
            var lStateX = (uint)lState;
            // The status result decides the read: zero lets the UID request go ahead; the updated
            // ATR length, protocol and state are copied back but not used further.
            var lN_current = ValvozoSCardI2C.SCardStatus(lCard, lnull, ref lLenReaderX, ref lAtrlenX,
                ref lActiveProtocolX, ref lAtr[0], ref lStateX);
            lAtrlen = (int)lAtrlenX;
            lActiveProtocol = lActiveProtocolX;
            lState = (int)lStateX;
            if (lN_current == 0)
            {
                var lUid = TransmitAPDU(lCard); // get uid 
                // An empty result or the reply "6300" is not used as a card number; any other hex
                // string is checked in with both flags set to true.
                if (lUid.Length > 0 && lUid.Trim() != "6300") CheckIn(lUid, true, true);
            }
        }
        catch (Exception lEx)
        {
            HandleGeneralError(lEx, "ReadMifareViaApdu");
        }
        finally
        {
            // The card handle and the context of this read are released again.
            if (lCard != 0) ValvozoSCardI2C.SCardDisconnect(lCard, 0);
            if (lContext != 0) ValvozoSCardI2C.SCardReleaseContext(lContext);
        }
    }

    /// <summary>
    /// Sends the five command bytes that the caller uses as its UID request and turns the reply
    /// into an uppercase hex string without the last two status bytes. Both request headers use
    /// protocol 2 and get their own size as cbPciLength.
    /// </summary>
    private string TransmitAPDU(uint hCard)
    {
        var pioSendRequest = new SCARD_IO_REQUEST();
        var pioRecvRequest = new SCARD_IO_REQUEST();
        var bSendBuff = new byte[261];
        int iSendLength;
        var bRecvBuff = new byte[258];

        pioSendRequest.dwProtocol = 2;
        // Strings.Len on a structure gives its size in bytes, which is what cbPciLength expects.
        pioSendRequest.cbPciLength = Strings.Len(pioSendRequest);
        pioRecvRequest.dwProtocol = 2;
        pioRecvRequest.cbPciLength = Strings.Len(pioRecvRequest);

        // Tells SCardTransmit the receive buffer may take 255 bytes; on return lReturnLength holds
        // the number actually received and bounds the hex loop.
        var iRecvLength = 255;
        iSendLength = 5;

        bSendBuff[0] = 0xFF;
        bSendBuff[1] = 0xCA;
        bSendBuff[2] = 0x00;
        bSendBuff[3] = 0x00;
        bSendBuff[4] = 0x00;
        var lReturnLength = (uint)iRecvLength;
        ValvozoSCardI2C.SCardTransmit(hCard, ref pioSendRequest, ref bSendBuff[0],
            (uint)iSendLength, ref pioRecvRequest, ref bRecvBuff[0], ref lReturnLength);

        var sReturn = "";
        var loopTo = (int)lReturnLength - 1;
        // Each received byte becomes two hex characters: 0x0A gives "A" from Conversion.Hex and is
        // padded to "0A", so the string is twice as long as the byte count.
        for (var i = 0; i <= loopTo; i++)
        {
            var st = Conversion.Hex(bRecvBuff[i]);
            if (st.Length == 1) st = "0" + st;
            sReturn = sReturn + st;
        }

        //Strip the trailing two status bytes
        sReturn = sReturn.Substring(0, sReturn.Length - 4);
        // Example: reply bytes 04 A1 B2 C3 90 00 give "04A1B2C39000", and removing the last four
        // characters returns "04A1B2C3".
        return sReturn;
    }

    /// <summary>
    /// Stops events on each card that still reports at least one reader, then clears both reader
    /// names and both card objects, so a later ConnectSmartCard or CheckSmartCard starts from a
    /// blank state. A failure in StopCardEvents is swallowed per card, so the second card is still
    /// handled.
    /// </summary>
    public void StopSmartcardEvents()
    {
        try
        {
            if (mSmartCard1 != null)
            {
                var readers = mSmartCard1.ListReaders();
                if (readers != null && readers.Length != 0)
                    try
                    {
                        mSmartCard1.StopCardEvents();
                    }
                    catch (Exception x)
                    {
                    }
            }

            if (mSmartCard2 != null)
            {
                var readers = mSmartCard2.ListReaders();
                if (readers != null && readers.Length != 0)
                    try
                    {
                        mSmartCard2.StopCardEvents();
                    }
                    catch (Exception x)
                    {
                    }
            }

            mSmartCardReader1 = string.Empty;
            mSmartCardReader2 = string.Empty;
            mSmartCard1 = null;
            mSmartCard2 = null;
        }
        catch (Exception lEx)
        {
            HandleGeneralError(lEx, "StopSmartcardEvents");
        }
    }

    //**************************END SECURITY**************************


    //**************************START UDP LISTENER**************************

    private void StartListening()
    {
        try
        {

            // Only one UDP client is kept; a second call while receivingUdpClient is set just logs
            // and returns.
            if (receivingUdpClient != null)
            {
                AddDebugLog("UDP Listener is already running.");
                return; // Return if a client already exists
            }

            // Listen for incoming UDP messages
            AddDebugLog("StartListening on port: 11002");
            // Binds to the fixed port 11002; a null result means no client exists and no receive
            // thread is started.
            var lUdpListener = new UDPListener();
            receivingUdpClient = lUdpListener.StartListening(11002);
            if (receivingUdpClient == null) return;

            // Create a background task to receive UDP packets
            if (ThreadReceive == null || !ThreadReceive.IsAlive)
            {
                // A new thread is started only when none exists or the previous one has finished;
                // as a background thread it does not keep the process alive at exit.
                ThreadReceive = new Thread(ReceiveMessages);
                ThreadReceive.IsBackground = true;
                ThreadReceive.Start();
            }
        }
        catch (Exception lEx)
        {
            // Failures are logged locally and also written through
            // ConnectedUser.InsertLoggingError.
            AddDebugLog(lEx, "StartListening");
            ConnectedUser.InsertLoggingError(lEx);
        }
    }

    /// <summary>
    /// Handles one datagram per call: Receive blocks until a packet arrives and fills
    /// RemoteIpEndPoint with the sender, the bytes are read as ASCII and matched against the
    /// command words, and NewInitialize then starts a new thread running this method for the next
    /// packet.
    /// </summary>
    [DebuggerNonUserCode]
    public void ReceiveMessages()
    {
        try
        {
            var lData = receivingUdpClient.Receive(ref RemoteIpEndPoint);
            var lMessage = Encoding.ASCII.GetString(lData);
            // EXIT and SHUTDOWN close every open window when ConnectedUser is null and then shut
            // the application down, done through the dispatcher because windows belong to the UI
            // thread.
            if (lMessage == "EXIT")
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ConnectedUser == null)
                    {
                        foreach (Window lWindow in Application.Current.Windows)
                            lWindow?.Close(); // close all opened windows
                    }
                    Application.Current.Shutdown(); //closing app
                });
            }
            else if (lMessage == "SHUTDOWN")
            {
                // The operating system shutdown command is started before the application closes
                // itself.
                Process.Start("Shutdown", "/s");
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ConnectedUser == null)
                    {
                        foreach (Window lWindow in Application.Current.Windows)
                            lWindow?.Close(); // close all opened windows
                    }
                    Application.Current.Shutdown(); //closing app
                });
            }
            else if (lMessage == "RESTART")
            {
                Process.Start("Shutdown", "/r");
                Application.Current.Dispatcher.Invoke(() =>
                {
                    if (ConnectedUser == null)
                    {
                        foreach (Window lWindow in Application.Current.Windows)
                            lWindow?.Close(); // close all opened windows
                    }
                });
            }
            else if (lMessage.StartsWith("MESSAGE"))
            {
                // Drops the seven characters of "MESSAGE", so "MESSAGEDoor open" shows "Door
                // open"; the text sits in an array captured by the dispatcher lambda.
                string[] lArgs = { lMessage.Substring(7) };
                Application.Current.Dispatcher.Invoke(() => { UpdateProgressMessaging(lArgs[0]); });
            }
            else if (lMessage.StartsWith("BANKSYS"))
            {
                // Bank terminal texts are passed on whole, because UpdateProgressMessaging parses
                // the "BANKSYS" prefixes itself.
                string[] lArgs = { lMessage };
                Application.Current.Dispatcher.Invoke(() => { UpdateProgressMessaging(lArgs[0]); });
            }

            // Starts the next receive round on a new thread; the current thread then ends.
            NewInitialize();
        }
        catch (Exception lEx)
        {
        }
    }

    /// <summary>
    /// Routes a UI message by prefix: INFO lines are added to the open bank-terminal form, SUCCESS
    /// triggers payment, FAIL closes that form and shows the reason, and any other text is shown as
    /// is. Only the FAIL and plain-text cases open a modal popup.
    /// </summary>
    private void UpdateProgressMessaging(string aText)
    {
        try
        {
            MessageFormUserControl lUserControl = null;
            AddDebugLog("UpdateProgressMessaging: " + aText);
            // Substring(13) removes "BANKSYS INFO" plus the following separator, so "BANKSYS INFO
            // Insert card" adds "Insert card"; nothing happens when no bank-terminal form is open
            // or its DataContext is not a BanksysMessageFormViewModel.
            if (aText.StartsWith("BANKSYS INFO"))
            {
                if (mMessageFormBanksys != null)
                {
                    var lViewModel = mMessageFormBanksys.DataContext as BanksysMessageFormViewModel;
                    if (lViewModel != null) lViewModel.AddInfo(aText.Substring(13).Trim());
                }
            }
            else if (aText.StartsWith("BANKSYS SUCCESS"))
            {
                // "BANKSYS SUCCESS" is 15 characters long, so the trimmed rest goes to PayItems as
                // the bank info, with the bank-OK flag set.
                PayItems(true, aText.Substring(15).Trim());
            }
            else if (aText.StartsWith("BANKSYS FAIL"))
            {
                if (mMessageFormBanksys != null)
                {
                    var lViewModel = mMessageFormBanksys.DataContext as BanksysMessageFormViewModel;
                    if (lViewModel != null) lViewModel.Close();
                }

                // As with INFO, 13 characters are cut: "BANKSYS FAIL Declined" shows "Declined"
                // after the terminal form has been told to close.
                lUserControl = new MessageFormUserControl(aText.Substring(13).Trim());
            }
            else
            {
                lUserControl = new MessageFormUserControl(aText);
            }

            if (lUserControl != null)
            {
                var lWindow = CustomPopupWindow.Create(lUserControl, true);
                lUserControl.Tag = lWindow;
                lWindow.ShowDialog();
            }
        }
        catch (Exception lEx)
        {
            HandleGeneralError(lEx, "UpdateProgressMessaging");
        }
    }

    /// <summary>
    /// Checks out the current order: sums item prices and coupon values, asks for the received cash
    /// if the pay method wants it, optionally charges a bank terminal or ShopMaster for the net
    /// amount, then writes the bill and one sale per non-coupon item, prints tickets, opens the
    /// drawer, shows change and resets the order. A failed or cancelled terminal step returns
    /// before anything is recorded. As async void it cannot be awaited by callers.
    /// </summary>
    private async void PayItems(bool aBankSysOK = false, string aBankSysInfo = "")
    {
        try
        {
            // The wait cursor is cleared at each early return below and at the end of the normal
            // path.
            Mouse.OverrideCursor = Cursors.Wait;

            AddDebugLog("PayItems");

            decimal lTotalPrice = 0;
            decimal lTotalCoupons = 0;
            var lCoupons = new List<Coupon>();
            BanksysBrand = string.Empty;

            // Coupon lines add their coupon Amount to lTotalCoupons; all other lines add their
            // ItemPrice to lTotalPrice.
            foreach (var lAddedPosItem in CalculationPageViewModel.AddedArticlesItem)
                if (lAddedPosItem.IsDiscountButtonEnabled)
                {
                    var coupon = new Coupon(ConnectedUser, lAddedPosItem.ItemId);
                    lCoupons.Add(coupon);
                    lTotalCoupons += coupon.Amount;
                }
                else
                {
                    lTotalPrice += lAddedPosItem.ItemPrice;
                }

            // Coupons can at most cancel the order: items worth 15 with coupons worth 20 give a
            // coupon total of 15 and a net amount of 0.
            if (lTotalCoupons > lTotalPrice) lTotalCoupons = lTotalPrice;

            // Received cash is asked for only while mReceivedAmount is still 0 and the total is
            // not zero.
            if (mPayMethod != null && mPayMethod.AskReceived && mReceivedAmount == 0 && lTotalPrice != 0)
                await CalculationPageViewModel.AskRecivedAmountAsync(null);

            var lTime = DateTime.Now;
            var lPayId = mPayMethod.Id;
            // Stays null in this method and is passed unchanged to each SellItemAsync call.
            int? lTransactionId = null;

            // A terminal is only involved when something remains to pay after coupons and the pay
            // method is set to send to a terminal.
            if (lTotalPrice - lTotalCoupons > 0)
                if (mPayMethod.SendTerminal)
                    switch (mPayMethod.TerminalType)
                    {
                        case PayMethod.TerminalTypes.BankTerminal:
                            //Interogation with Bank
                            var lTerminalResult = await PayByTerminal(lTotalPrice - lTotalCoupons);
                            // A null result or an unsuccessful payment stops the checkout with
                            // nothing recorded.
                            if (lTerminalResult != null)
                            {
                                if (lTerminalResult.IsSuccess)
                                {
                                    if (lTerminalResult.TransactionId != null)
                                    {
                                        // On success the brand picks the pay method: first a
                                        // trimmed, case-insensitive exact match on Description
                                        // among methods with a positive Id, then any method whose
                                        // Description is contained in the brand. For example,
                                        // brand "VISA ELECTRON" with no exact match falls back to
                                        // a method described "VISA"; with neither, the selected
                                        // method's Id stays.
                                        var isNewPayMethod = false;
                                        foreach (PayMethod lPayMethod in ConnectedUser.PayMethods)
                                            if (lPayMethod.Id > 0 && lPayMethod.Description.ToUpper().Trim() == mBanksysBrand.ToUpper().Trim())
                                            {
                                                lPayId = lPayMethod.Id;
                                                isNewPayMethod = true;
                                                break;
                                            }

                                        if (!isNewPayMethod)
                                            foreach (PayMethod lPayMethod in ConnectedUser.PayMethods)
                                                if (mBanksysBrand.ToUpper().Contains(lPayMethod.Description.ToUpper()))
                                                {
                                                    lPayId = lPayMethod.Id;
                                                    isNewPayMethod = true;
                                                    break;
                                                }
                                    }
                                }
                                else
                                {
                                    Mouse.OverrideCursor = null;
                                    return;
                                }
                            }
                            else
                            {
                                Mouse.OverrideCursor = null;
                                return;
                            }

                            break;
                        case PayMethod.TerminalTypes.ShopMaster:
                            // Runs only when a ShopMaster URL is set; the modal form gets the net
                            // amount and the member, and the checkout ends when its view model
                            // reports that OK was not pressed.
                            if (ClubLogon.ClientSettings.ShopMasterUrl.Length > 0)
                            {
                                var lViewModel = new ShopMasterFormUserControl(
                                    "Waiting for ShowMaster: " + ConnectedUser.RoundMoneyCurrency(lTotalPrice - lTotalCoupons),
                                    lTotalPrice - lTotalCoupons, mMember);
                                var win = CustomPopupWindow.Create(lViewModel, true);
                                lViewModel.Tag = win;
                                win.ShowDialog();

                                if (lViewModel != null)
                                {
                                    var lVM = lViewModel.DataContext as ShopMasterFormUserControlViewModel;
                                    if (lVM != null)
                                        if (lVM.IsOkButtonPressed == false)
                                        {
                                            Mouse.OverrideCursor = null;
                                            return;
                                        }

                                    lViewModel = null;
                                }
                            }

                            break;
                    }

            // The second coupon pass spreads the capped coupon total over the coupon lines in
            // order, each taking at most its Remainder as a negative price. Example: total 15, a
            // first coupon with remainder 10 gets -10, a second with remainder 8 gets -5, and any
            // later coupon gets 0.
            var lTempTotalCoupons = lTotalCoupons;
            foreach (var lAddedPosItem in CalculationPageViewModel.AddedArticlesItem)
            {
                if (lAddedPosItem.IsDiscountButtonEnabled)
                {
                    var coupon = new Coupon(ConnectedUser, lAddedPosItem.ItemId);
                    if (lTempTotalCoupons > 0)
                    {
                        if (coupon.Remainder >= lTempTotalCoupons)
                        {
                            lAddedPosItem.ItemPrice = -1 * lTempTotalCoupons;
                            lTempTotalCoupons = 0;
                        }
                        else
                        {
                            lAddedPosItem.ItemPrice = -1 * coupon.Remainder;
                            lTempTotalCoupons -= coupon.Remainder;
                        }
                    }
                    else
                    {
                        lAddedPosItem.ItemPrice = 0;
                    }
                }
            }

            // The bill is created with the gross item total, and one payment line for the bill's
            // Amount is added with the chosen pay method.
            var newBill = ConnectedUser.BillFactory.AddNewBill(lTotalPrice, mMember.MemberId, SelectedPosPoint.Id,
                Club.Id, CurrentEmployee.FullName);
            newBill.InsertItem(newBill.Amount, CurrentEmployee.FullName, lPayId, DateTime.Today, null, "", Club.Id);
            var lPrintTableTicket = new PrintTableTicket { TableId = 1, CreatedBy = CurrentEmployee.FullName };
            // Coupon lines are neither sold nor printed here; each other line becomes one sale and
            // one ticket line.
            foreach (var lLoopAddedPosItem in CalculationPageViewModel.AddedArticlesItem)
                if (!lLoopAddedPosItem.IsDiscountButtonEnabled)
                {
                    var lItemId = lLoopAddedPosItem.ItemId;
                    var lPaySequenceNo = lLoopAddedPosItem.PaySequenceNo;
                    // QuantityText must hold an integer, since Convert.ToInt32 throws on anything
                    // else.
                    var lQuantity = Convert.ToInt32(lLoopAddedPosItem.QuantityText);
                    var lVat = lLoopAddedPosItem.Vat;
                    var lRevenueId = lLoopAddedPosItem.RevenueId;
                    var lRevenueUpdate = lLoopAddedPosItem.Revenue;
                    var lItemName = lLoopAddedPosItem.ItemName;
                    var lExtraInfo = string.Empty;
                    var lTotal = lLoopAddedPosItem.ItemPrice;
                    var lStock = lLoopAddedPosItem.SubstractStock;
                    var lSequence = lLoopAddedPosItem.SequenceNo;
                    // A multi-line item name is split at the first line break: "Burger\r\nno
                    // onions" gives ticket name "Burger" and extra info "no onions".
                    if (lItemName.Contains(Environment.NewLine))
                    {
                        var lIndex = lItemName.IndexOf(Environment.NewLine);
                        lExtraInfo = lItemName.Substring(lIndex).Trim();
                        lItemName = lItemName.Substring(0, lIndex).Trim();
                    }

                    // Revenue is updated only when both the item and the pay method allow it.
                    if (!mPayMethod.IsRevenue) lRevenueUpdate = false;

                    SellItemAsync(lTotal, lTime, null, lPayId, lItemId, lLoopAddedPosItem.ItemName, lQuantity,
                        lRevenueId, lVat, lPaySequenceNo, lRevenueUpdate,
                        lExtraInfo, lStock, aBankSysInfo, lTransactionId, lCoupons,
                        lSequence, newBill.Id);

                    var lLine = new PrintLineTableTicketLine
                        { Description = lItemName, Quantity = lQuantity, ExtraInfo = lExtraInfo, Total = lTotal };
                    // A line gets its own printer only when the item has one set and it differs,
                    // ignoring case, from the bar ticket printer.
                    if (ConnectedUser.PosItems.Contains(lItemId) &&
                        ConnectedUser.PosItems.FindById(lItemId).Printer.Length > 0 &&
                        ConnectedUser.PosItems.FindById(lItemId).Printer.ToUpper() !=
                        ClubLogon.ClientSettings.BarTicketPrinter.ToUpper())
                        lLine.Printer = ConnectedUser.PosItems.FindById(lItemId).Printer;
                    lPrintTableTicket.Lines.Add(lLine);
                }

            var lText = Translate("msgPayedWithBy", ConnectedUser.RoundMoneyCurrency(lTotalPrice - lTotalCoupons), mMember.FullName,
                            mPayMethod.Description) + " [" + DateTime.Now.ToShortTimeString() + "]";

            // A missing or non-numeric parameter parses to 0, which turns ticket printing off.
            int.TryParse(GetParameterValue("bar_print_non_table_tickets_nbr"), out var lTicketsNumber);
            if (lTicketsNumber > 0)
            {
                mPrintTableTicket = lPrintTableTicket;
                // Tickets print only if the bar ticket printer exists; the paper size is computed
                // from the number of lines.
                if (ExistsPrinter(ClubLogon.ClientSettings.BarTicketPrinter))
                {
                    PrintTableTicket.PrinterSettings.PrinterName = ClubLogon.ClientSettings.BarTicketPrinter;
                    PrintTableTicket.DefaultPageSettings.PaperSize =
                        CalculateTicketSize(mPrintTableTicket.Lines.Count);

                    AddDebugLog("Printing line(s) to tickerprinter " + ClubLogon.ClientSettings.BarTicketPrinter);
                    // The whole ticket goes to the bar printer lTicketsNumber times, for example
                    // three copies for a value of 3.
                    for (var i = 1; i <= lTicketsNumber; i++) PrintTableTicket.Print();

                    try
                    {
                        // HashSet.Add returns false for a printer already seen, so each extra
                        // printer named on the lines prints the ticket once however many lines
                        // name it; a failure on one printer is logged and the loop goes on.
                        var lPrintedPrinters = new HashSet<string>();
                        foreach (PrintLineTableTicketLine lLine in mPrintTableTicket.Lines)
                            if (lLine.Printer.Length > 0 && lPrintedPrinters.Add(lLine.Printer))
                            {
                                try
                                {
                                    AddDebugLog("Printing line(s) to 2nd tickerprinter " + lLine.Printer);
                                    PrintTableTicket.PrinterSettings.PrinterName = lLine.Printer;
                                    // mPrintTableTicketPrinter holds the current extra printer
                                    // only while it prints and is reset to empty afterwards.
                                    mPrintTableTicketPrinter = lLine.Printer;
                                    PrintTableTicket.Print();
                                }
                                catch (Exception lEx)
                                {
                                    AddDebugLog(lEx, "PayItems");
                                }

                                mPrintTableTicketPrinter = string.Empty;
                            }
                    }
                    catch (Exception lEx)
                    {
                        AddDebugLog(lEx, "PayItems");
                    }
                }
            }

            // The bill is sent with the pos point selected on CurrentMainViewModel.
            newBill.Send2Touchsystems(CurrentMainViewModel.SelectedPosPoint.Id);

            if (mPayMethod.OpenDrawer) OpenDrawer();

            // Change is shown only when cash was entered: received 20 on a net amount of 12.50
            // shows 7.50 to return.
            if (mReceivedAmount > 0)
            {
                var lUserControl = new MessageFormUserControl(lText,
                    lTotalPrice.ToString(),
                    Translate("lblmoneyreceived"),
                    Translate("lblmoneyreturn"),
                    ConnectedUser.RoundMoneyCurrency(lTotalPrice - lTotalCoupons),
                    ConnectedUser.RoundMoneyCurrency(mReceivedAmount),
                    ConnectedUser.RoundMoneyCurrency(mReceivedAmount - (lTotalPrice - lTotalCoupons)));
                var lWindow = CustomPopupWindow.Create(lUserControl, true);
                lUserControl.Tag = lWindow;
                lWindow.ShowDialog();
            }

            // After payment the undo button follows the employee's AllowBarUndo right, and credit,
            // totals and today's sales are refreshed.
            IsUnoButtonEnabled = CurrentEmployee.AllowBarUndo;
            SetCredit();
            CalculationPageViewModel.RefreshTotalAmounts();
            SetSalesToday();

            if (mPayMethod.PrintTicket) CheckPrintTicket(null);

            // Resetting the member, the article list and the received amount readies the screen
            // for the next order; mReceivedAmount back at 0 makes the next checkout ask for cash
            // again.
            SetMemberDefault();

            CalculationPageViewModel.AddedArticlesItem = new ObservableCollection<AddedPosItemCustomControl>();
            mReceivedAmount = 0;

            SetInformation(lText, MessageType.Information);
            mLastActionTimeStamp = DateTime.Now;
            Mouse.OverrideCursor = null;
        }
        catch (Exception lEx)
        {
            HandleGeneralError(lEx, "PayItems");
        }
    }

    /// <summary>
    /// Starts a new background thread that blocks in ReceiveMessages until the next UDP datagram
    /// arrives; ReceiveMessages calls this after handling each message.
    /// </summary>
    public void NewInitialize()
    {
        ThreadReceive = new Thread(ReceiveMessages);
        ThreadReceive.IsBackground = true;
        ThreadReceive.Start();
    }

    //**************************END UDP LISTENER**************************

    //**************************START FINGERSCAN**************************

    private void AxGrFingerXCtrl1_SensorUnplug(object sender, _IGrFingerXCtrlEvents_SensorUnplugEvent e)
    {
        // Capture stops on the sensor id reported by the unplug event, and the plug handler below
        // starts it again, so capture follows the sensor being attached.
        try
        {
            AxGrFingerXCtrl1.CapStopCapture(e.idSensor);
        }
        catch (Exception lEx)
        {
            HandleGeneralError(lEx, "AxGrFingerXCtrl1_SensorUnplug");
        }
    }

    private void AxGrFingerXCtrl1_SensorPlug(object sender, _IGrFingerXCtrlEvents_SensorPlugEvent e)
    {
        try
        {
            AxGrFingerXCtrl1.CapStartCapture(e.idSensor);
        }
        catch (Exception lEx)
        {
            HandleGeneralError(lEx, "AxGrFingerXCtrl1_SensorPlug");
        }
    }

    private void AxGrFingerXCtrl1_ImageAcquired(object sender, _IGrFingerXCtrlEvents_ImageAcquiredEvent e)
    {
        // Turns each captured image into a template and tries to identify it: employee prints are
        // checked first and check the employee in; then, unless another member is already at the
        // bar, member prints are checked and check the member in. Without any match
        // CheckAddNewPrints runs and a busy sound plays.
        try
        {
            // Extract gets a 10000-byte buffer with its size in lReturn; the template length it
            // reports back is used to copy exactly that many bytes into lMachineCode.
            var lMax = Array.CreateInstance(typeof(byte), 10000);
            Array lMachineCode;
            var lReturn = lMax.Length;
            AxGrFingerXCtrl1.Extract(ref e.rawImage, e.width, e.height, e.res, ref lMax, ref lReturn, 0);

            lMachineCode = Array.CreateInstance(typeof(byte), lReturn);
            Array.Copy(lMax, lMachineCode, lReturn);

            // IdentifyPrepare loads the new template once, so each Identify call below compares
            // one stored template against it; a return of 1 is taken as a match and ends the
            // search.
            AxGrFingerXCtrl1.IdentifyPrepare(ref lMachineCode, 0);


            // lInt is passed by reference to every Identify call and not read afterwards.
            int lInt = 0;
            foreach (DLEmployee.STEMPFINGERPRINTRow lPrint in mFingerPrints.mFingerEmpPrints.Rows)
            {
                Array bufsn = lPrint.template;
                if (AxGrFingerXCtrl1.Identify(ref bufsn, ref lInt, 0) == 1)
                {
                    var lId = lPrint.emp_id;
                    CheckInEmployee(lId.ToString());
                    return;
                }
            }

            {
                // The in-use check applies only when bar_default_member_id is numeric: if a member
                // other than that default is loaded, the scan is refused with a message instead of
                // switching members. With default 1 and member 57 loaded, the message is shown.
                if (IsNum(GetParameterValue("bar_default_member_id"), out var _))
                    if (mMember != null && mMember.MemberId != Convert.ToInt32(GetParameterValue("bar_default_member_id")))
                    {
                        SetInformation(
                            Translate("msgBarInUseFingerscan", mMember.FullName, "", ""),
                            MessageType.Information);
                        return;
                    }

                foreach (DLMember.STMEMBERFINGERPRINTRow lPrint in mFingerPrints.mFingerPrints.Rows)
                {
                    Array bufsn = lPrint.template;
                    if (AxGrFingerXCtrl1.Identify(ref bufsn, ref lInt, 0) == 1)
                    {
                        var lId = lPrint.member_id;
                        // A fingerprint check-in passes false for both flags, while the card path
                        // passes true for both.
                        CheckIn(lId.ToString(), false, false);
                        return;
                    }
                }

                // Reached only when no employee or member template matched.
                CheckAddNewPrints();
                PlayWavResource("fingerscanbusy.wav");
            }
        }
        catch (Exception lEx)
        {
            HandleGeneralError(lEx, "AxGrFingerXCtrl1_ImageAcquired");
        }
    }

    //**************************END FINGERSCAN**************************
}
