using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using TorveNo;
using Drabezo.TorveNo.BusinessLayer;
using CTEPDotNetLib;
using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using Application = System.Windows.Application;

namespace Club_BarTender_Wpf.ViewsModel
{
    /// <summary>
    /// The till's window, device and message handling that the other parts of the main view model
    /// call: drawer, card readers, printers, the C-TEP listener and messages to TorveNo.
    /// </summary>
    public partial class MainViewModel
    {

        #region Window

        /// <summary>
        /// A maximised window is set back to normal and laid over the work area (the whole screen
        /// in full-screen mode), so the till covers the screen without the maximised chrome.
        /// </summary>
        public void SetNormalState(Window aWindow)
        {
            Rect lArea = IsFullScreen
                ? new Rect(0, 0, SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight)
                : SystemParameters.WorkArea;
            aWindow.Left = lArea.Left;
            aWindow.Top = lArea.Top;
            aWindow.Width = lArea.Width;
            aWindow.Height = lArea.Height;
        }

        /// <summary>
        /// Gives a restored window back the chosen style and shows it in front.
        /// </summary>
        public void RestoreWindow(Window aWindow)
        {
            aWindow.WindowStyle = CurrentWindowStyle;
            aWindow.Activate();
        }

        private void HideTheTaskBar(bool HideIt)
        {
            // "Shell_traywnd" is the window class of the taskbar; a zero-size SetWindowPos only
            // toggles its visibility.
            mTaskBarHandle = FindWindow("Shell_traywnd", "");
            SetWindowPos(mTaskBarHandle, IntPtr.Zero, 0, 0, 0, 0, HideIt ? (uint)SWP_HIDEWINDOW : (uint)SWP_SHOWWINDOW);
        }

        /// <summary>
        /// Stops the timers, readers, ports and listeners and shows the taskbar again.
        /// </summary>
        public void OnClosing()
        {
            try
            {
                dispatcherTimer?.Stop();
                TimerOrders?.Stop();
                TimerMiFare?.Stop();
                StopSmartcardEvents();
                if (mComPort != null && mComPort.IsOpen) mComPort.Close();
                if (mComPortDrawer != null && mComPortDrawer.IsOpen) mComPortDrawer.Close();
                receivingUdpClient?.Close();
                receivingUdpClient = null;
                if (IsFullScreen) HideTheTaskBar(false);
            }
            catch (Exception ex)
            {
                AddDebugLog(ex);
            }
        }

        #endregion

        #region Sales header and member

        /// <summary>
        /// Shows the sales point, the club (or this computer) and, for an employee who may see the
        /// dashboard, today's sales; sales before 04:00 count for the previous day.
        /// </summary>
        public void SetSalesToday()
        {
            if (!TestConnection.TestSqlConnection())
                return;
            AddDebugLog("SetSalesToday");
            string lPlace = GetParameterValue("multi_club_type").ToUpper().Trim() == "1" ? Club.Description : Environment.MachineName;
            string lText = string.Format("{0} On {1}", SelectedPosPoint?.Description, lPlace);
            if (CurrentEmployee != null && CurrentEmployee.AllowDashBoardMembers)
            {
                DateTime lDay = DateTime.Now.Hour < 4 ? DateTime.Today.AddDays(-1) : DateTime.Today;
                decimal? lSalesToday = (decimal?)ConnectedUser.TableAdapters.MemberPosTableAdapter.SumToday(lDay, Club.Id);
                lText += " - " + (lSalesToday != null ? ConnectedUser.RoundMoneyCurrency(lSalesToday.Value) : "0 " + ConnectedUser.Currency);
            }
            CurrentClubString = lText;
        }

        /// <summary>
        /// Checks in the default bar member when the parameter holds a number, then puts the focus
        /// back on the member search box.
        /// </summary>
        public void SetMemberDefault()
        {
            AddDebugLog("SetMemberDefault");
            string lMemberId = GetParameterValue("bar_default_member_id");
            if (int.TryParse(lMemberId, out int lId))
                CheckIn(lId.ToString(), false);
            lMainWindow?.SetFocusToMemberIdTextBox();
        }

        /// <summary>
        /// Turns ticket printing on or off, keeps the choice in the client settings and shows it on
        /// the print button.
        /// </summary>
        private void SetTicketButton(bool aValue)
        {
            mPrintEnabled = aValue;
            PrintButtonImageSource = mPrintEnabled
                ? new BitmapImage(new Uri("pack://application:,,,/Resources/printer_white.png", UriKind.Absolute))
                : new BitmapImage(new Uri("pack://application:,,,/Resources/print.png", UriKind.Absolute));
            ClubLogon.ClientSettings.BartenderPrint = mPrintEnabled;
        }

        /// <summary>
        /// Adds a gift card to the cart as a line paying with its remaining amount; a card already
        /// in the cart is not added twice.
        /// </summary>
        public void UseCoupon(Coupon aCoupon)
        {
            if (aCoupon == null || CalculationPageViewModel == null)
                return;
            if (CalculationPageViewModel.AddedArticlesItem.Any(x => x.IsCoupon && x.CouponInfo != null && x.CouponInfo.Id == aCoupon.Id))
                return;
            mCoupon = aCoupon;
            var lControl = new AddedPosItemCustomControl
            {
                CouponInfo = aCoupon,
                IsCoupon = true,
                IsUseCoupon = true,
                ItemId = aCoupon.Id,
                ItemName = Translate("lblcoupon") + Environment.NewLine + aCoupon.Key,
                ItemPrice = ConnectedUser.RoundMoney(aCoupon.Remainder * -1),
                ItemCurrency = ConnectedUser.Currency,
                DataContext = this,
                QuantityText = "1",
                SubstractStock = true
            };
            CalculationPageViewModel._AddedArticlesItem.Add(lControl);
            CalculationPageViewModel.AddedArticlesItem = CalculationPageViewModel._AddedArticlesItem;
            CalculationPageViewModel.RefreshTotalAmounts();
        }

        #endregion

        #region Scanned codes

        /// <summary>
        /// A scanned code is an article barcode first; anything else goes on to UpdateProg.
        /// </summary>
        private void UpdateProgress(string aMessage)
        {
            AddDebugLog("UpdateProgress: " + aMessage);
            PosItem lPosItem = ConnectedUser.PosItems.FirstOrDefault(x => x.Barcode.Length > 0 && x.Barcode.ToUpper().Trim() == aMessage.ToUpper().Trim());
            if (lPosItem != null)
            {
                AddDebugLog("barcode ok for " + lPosItem.Description);
                AddPosItem(lPosItem);
                return;
            }
            AddDebugLog("barcode <" + aMessage + "> not found for article");
            UpdateProg(aMessage);
        }

        /// <summary>
        /// A code that is no article: an open gift-card form takes it as its note, an employee
        /// card signs that employee in, a gift-card key adds the card, anything else checks a
        /// member in.
        /// </summary>
        private void UpdateProg(string aMessage)
        {
            AddDebugLog(string.Format("UpdateProg: {0}", aMessage));
            if (lCouponUseFormUserControl != null && lCouponUseFormUserControl.IsLoaded)
            {
                lCouponUseFormUserControl.FirstTextBox.Text = aMessage;
                return;
            }
            Employee lEmployee = ConnectedUser.Employees.FindByBarcode(aMessage.Trim());
            if (lEmployee != null)
            {
                CheckInEmployee(lEmployee.Id.ToString());
                return;
            }
            try
            {
                // Building the coupon throws when the code is no gift-card key; the code then goes
                // on to member check-in.
                UseCoupon(new Coupon(ConnectedUser, aMessage));
            }
            catch (Exception)
            {
                CheckIn(aMessage.Trim(), true, true, true);
            }
        }

        /// <summary>
        /// Reads a barcode from the bar's COM port up to the configured end character; an 8- or
        /// 14-digit smart-card number (end character 3) has its byte pairs reversed.
        /// </summary>
        private void mComPort_DataReceived_BarcodeOnly(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort lPort = (SerialPort)sender;
                string rawChar = lPort.ReadExisting();
                foreach (char lChar in rawChar)
                {
                    if (lChar == ClubLogon.ClientSettings.BarcodeEndLineChar)
                    {
                        if (ClubLogon.ClientSettings.BarcodeIgnoreChar.Length > 0)
                            mBarcodeOngoing = mBarcodeOngoing.Replace(ClubLogon.ClientSettings.BarcodeIgnoreChar, "");
                        string lCode = mBarcodeOngoing.Trim();
                        if (lChar == (char)3 && (lCode.Length == 8 || lCode.Length == 14))
                        {
                            var lInvert = new StringBuilder();
                            for (int i = lCode.Length - 2; i >= 0; i -= 2)
                                lInvert.Append(lCode.Substring(i, 2));
                            lCode = lInvert.ToString();
                        }
                        mBarcodeOngoing = string.Empty;
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => UpdateProgress(lCode)));
                    }
                    else if (lChar > 10)
                    {
                        mBarcodeOngoing += lChar;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "mComPort_DataReceived_BarcodeOnly");
            }
        }

        /// <summary>
        /// Opens the USB Mifare reader when the bar port is set to USB and polls it every second.
        /// </summary>
        private void ConnectMiFare()
        {
            if (ClubLogon.ClientSettings.ComPortBar == "USB")
            {
                AddDebugLog("ConnectMiFare: " + ClubLogon.ClientSettings.ComPortBar);
                mMiFareHandle = ACR120.ACR120_Open(ACR120.UPORTS.ACR120_USB1);
                if (mMiFareHandle >= 0)
                    TimerMiFare.Start();
            }
            else
            {
                AddDebugLog("ConnectMiFare: ComPortBar not set to USB");
            }
        }

        private void TimerMiFare_Tick(object sender, EventArgs e)
        {
            if (!BackgroundWorker1.IsBusy)
                BackgroundWorker1.RunWorkerAsync();
        }

        /// <summary>
        /// Reads the tag on the Mifare reader; a tag is passed on once, until it is lifted.
        /// </summary>
        private void BackgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            byte[] lSerial = new byte[11];
            byte bytLen = 0;
            byte[] atq = new byte[51];
            if (ACR120.ACR120_Select(mMiFareHandle, ref atq[0], ref bytLen, ref lSerial[0]) < 0)
            {
                lLastScanned = string.Empty;
                return;
            }
            // Tag types 0x04 and 0x05 carry a seven-byte UID whatever length is reported.
            int lLength = (atq[0] == 0x04 || atq[0] == 0x05) ? 7 : bytLen;
            var lTag = new StringBuilder();
            for (int i = 0; i < lLength; i++)
                lTag.Append(lSerial[i].ToString("X2"));
            if (lLastScanned != lTag.ToString())
            {
                lLastScanned = lTag.ToString();
                if (lLastScanned.Length > 0)
                {
                    string lCode = lLastScanned;
                    Application.Current.Dispatcher.Invoke(new Action(() => UpdateProgress(lCode)));
                }
            }
        }

        #endregion

        #region Drawer, printers and messages

        /// <summary>
        /// Opens the cash drawer: through its own COM port, through TorveNo when only the general
        /// drawer port is set, or with the printer brand's kick code through the ticket printer.
        /// </summary>
        public void OpenDrawer()
        {
            AddDebugLog("OpenDrawer");
            if (mComPortDrawer != null)
            {
                mComPortDrawer.Write("\u001bp\0" + (char)250 + (char)250);
                AddDebugLog("OpenDrawer via " + mComPortDrawer.PortName);
                PlayWavResource("drawer.wav");
                return;
            }
            string lDrawer = ClubLogon.ClientSettings.ComPortDrawerBar ?? string.Empty;
            if (lDrawer.Length == 0 && (ClubLogon.ClientSettings.ComPortDrawer ?? string.Empty).Length > 0)
            {
                AddDebugLog(string.Format("OpenDrawer via TorveNo {0}", Club.Description));
                SendMessageToTorveNo("OPENDRAWER");
                return;
            }
            string lKick;
            switch (lDrawer.ToUpper())
            {
                case "EPSON": lKick = "\u001bp07y"; break;
                case "CITIZEN": lKick = "\u001bp\u0002" + (char)250; break;
                case "STAR": lKick = "\u001b\a\v7\a"; break;
                default: return;
            }
            string lPrinter = ClubLogon.ClientSettings.BarTicketPrinter;
            if (ExistsPrinter(lPrinter))
            {
                AddDebugLog("OpenDrawer via " + lPrinter);
                RawPrinterHelper.SendStringToPrinter(lPrinter, lKick);
                PlayWavResource("drawer.wav");
            }
        }

        /// <summary>
        /// True when a printer of that name (any case, spaces trimmed) is installed.
        /// </summary>
        public bool ExistsPrinter(string aPrinterName)
        {
            try
            {
                foreach (string lPrinter in PrinterSettings.InstalledPrinters)
                {
                    if (lPrinter.Trim().ToUpper() == (aPrinterName ?? string.Empty).Trim().ToUpper())
                        return true;
                }
            }
            catch (Exception ex)
            {
                AddDebugLog(ex);
            }
            AddDebugLog(string.Format("Printer {0} not found", aPrinterName));
            return false;
        }

        /// <summary>
        /// Posts a text to the TorveNo window of this club, character by character (message 0x400).
        /// </summary>
        public void SendMessageToTorveNo(string aMsg)
        {
            IntPtr lWindow = FindWindow(null, "TorveNo " + Club.Description);
            if (lWindow != IntPtr.Zero)
            {
                AddDebugLog($"SendMessageToTorveNo: {aMsg}");
                lMainWindow.BS.PostString(lWindow.ToInt32(), 0x400, 0, aMsg);
            }
        }

        /// <summary>
        /// Sends a text over UDP: broadcast when no address is given, else to that address.
        /// </summary>
        public void SendMessage(string aIPAddress, string aMessage, int aPort)
        {
            AddDebugLog($"SendMessage: {aMessage} on port {aPort}");
            try
            {
                byte[] lCommand = Encoding.ASCII.GetBytes(aMessage);
                if (aIPAddress == string.Empty)
                {
                    using (var lBroadcast = new UdpClient())
                        lBroadcast.Send(lCommand, lCommand.Length, new IPEndPoint(IPAddress.Broadcast, aPort));
                    return;
                }
                if (udpClient == null)
                {
                    if (aIPAddress.Contains("::"))
                        udpClient = new UdpClient(AddressFamily.InterNetworkV6);
                    else if (aIPAddress.Contains("."))
                        udpClient = new UdpClient();
                    else
                        return;
                }
                udpClient.Send(lCommand, lCommand.Length, new IPEndPoint(IPAddress.Parse(aIPAddress), aPort));
            }
            catch (Exception ex)
            {
                AddDebugLog(ex);
            }
        }

        /// <summary>
        /// A text TorveNo posted to this window: open the drawer, select or clear the member, or
        /// sign an employee in (EMP 0 locks the till).
        /// </summary>
        public void BS_StringOK(string Result)
        {
            AddDebugLog($"Message Received: {Result}");
            if (Result == "OPEN DRAWER")
            {
                OpenDrawer();
            }
            else if (Result.StartsWith("SELECT"))
            {
                CheckIn(Result.Substring(7).Trim(), true, true, true);
            }
            else if (Result == "CLEAR")
            {
                SetMemberDefault();
            }
            else if (Result.StartsWith("EMP"))
            {
                string lEmployeeId = Result.Substring(3).Trim();
                if (lEmployeeId == "0")
                    LockApplication();
                else
                    CheckInEmployee(lEmployeeId);
            }
        }

        #endregion

        #region C-TEP listener

        public void OnServiceStart()
        {
            AddDebugLog("C-TEP service started");
        }

        public void OnServiceStop()
        {
            AddDebugLog("C-TEP service stopped");
        }

        public void OnServiceError()
        {
            Application.Current.Dispatcher.BeginInvoke(new ServiceDelegate(() =>
                SetInformation("C-TEP service error", MessageType.Error, true)));
        }

        /// <summary>
        /// Keeps the connected terminal on App and hands it to an open card-payment form, which
        /// then sends its amount.
        /// </summary>
        public void OnTerminalConnect(Terminal terminal)
        {
            Application.Current.Dispatcher.BeginInvoke(new SetTerminalDelegate(lTerminal =>
            {
                ((App)Application.Current).BanksysTerminal = lTerminal;
                if (banksysForm?.DataContext is BanksysDllFormUserControlViewModel lViewModel)
                    lViewModel.UpdateTerminalInUIThread(lTerminal);
            }), terminal);
        }

        public void OnTerminalDisconnect(Terminal terminal)
        {
            Application.Current.Dispatcher.BeginInvoke(new SetTerminalDelegate(lTerminal =>
            {
                if (((App)Application.Current).BanksysTerminal == lTerminal)
                    ((App)Application.Current).BanksysTerminal = null;
            }), terminal);
        }

        #endregion
    }
}
