/*
 * Sets up fingerprint capture and live bar messaging for the main view model, and adds a canvas
 * that draws dashed divider lines over a grid. ConnectFingerPrint starts the GrFingerX engine and
 * capture, creates the FingerPrintManager and then enumerates SecuGen readers, whose images
 * GetImageSecugenFDU03orFDU04 feeds into the same ImageAcquired handler the GrFingerX control
 * uses. StartSignalR runs ConfigSignalR on a background thread, and each hub "addMessage" is
 * marshalled to the UI thread, where UpdateProgressMessagingMyHubBartender may recheck an open
 * payment form and print new table orders. The SecuGen manager, the image size fields,
 * hubConnection and mHubConnected are shared between these methods and the connection callbacks.
 */
using AForge.Video;
using AForge.Video.DirectShow;
using AxGrFingerXLib;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.Views;
using Club_BarTender_Wpf.Views.Tables;
using Club_BarTender_Wpf.ViewsModel.Tables;
using CTEPDotNetLib;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Win32;
using SecuGen.FDxSDKPro.Windows;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using MessageBox = System.Windows.MessageBox;
using Point = System.Windows.Point;

namespace Club_BarTender_Wpf.ViewsModel
{
    public partial class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Transparent overlay canvas that draws a dashed line on each inner column and row
        /// boundary of its parent Grid, without taking mouse input from the cells underneath.
        /// </summary>
        private sealed class LayoutGridLines : System.Windows.Controls.Canvas
        {
            private readonly System.Windows.Media.SolidColorBrush _stroke;

            public LayoutGridLines()
            {
                IsHitTestVisible = false;
                HorizontalAlignment = HorizontalAlignment.Stretch;
                VerticalAlignment = VerticalAlignment.Stretch;
                Background = System.Windows.Media.Brushes.Transparent;
                // A frozen brush can no longer be changed, so one instance can be shared by every
                // line this canvas creates.
                _stroke = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromArgb(220, 70, 70, 70));
                _stroke.Freeze();
                // Both events are needed: Loaded gives the first drawing once the parent Grid is
                // known, and SizeChanged redraws after a resize so lines follow the new column
                // widths.
                SizeChanged += (s, e) => Rebuild();
                Loaded += (s, e) => Rebuild();
            }

            /// <summary>
            /// Rebuilds all lines from scratch using the parent Grid's current
            /// ActualWidth/ActualHeight values; it quietly draws nothing when there is no Grid
            /// parent, no rows or columns, or no size yet.
            /// </summary>
            private void Rebuild()
            {
                // Clearing first stops lines from piling up, since each rebuild adds a full new
                // set.
                Children.Clear();
                var g = Parent as System.Windows.Controls.Grid;
                if (g == null) return;
                if (g.ColumnDefinitions.Count == 0 || g.RowDefinitions.Count == 0) return;
                double w = ActualWidth;
                double h = ActualHeight;
                if (w <= 0 || h <= 0) return;

                double x = 0;
                // The loop stops one short of the column count because the last column's right
                // edge is the outer border. For columns 100, 150 and 200 wide, lines go at x = 100
                // and x = 250.
                for (int c = 0; c < g.ColumnDefinitions.Count - 1; c++)
                {
                    x += g.ColumnDefinitions[c].ActualWidth;
                    var line = new System.Windows.Shapes.Line
                    {
                        X1 = x, Y1 = 0, X2 = x, Y2 = h,
                        Stroke = _stroke,
                        StrokeThickness = 1.5,
                        StrokeDashArray = new DoubleCollection(new[] { 4d, 3d }),
                        IsHitTestVisible = false,
                        SnapsToDevicePixels = true
                    };
                    Children.Add(line);
                }

                double y = 0;
                // Rows are handled the same way: row heights 40 and 60 in a three-row grid give
                // lines at y = 40 and y = 100. Lines span this canvas's own width and height, so
                // it is expected to cover the whole grid.
                for (int r = 0; r < g.RowDefinitions.Count - 1; r++)
                {
                    y += g.RowDefinitions[r].ActualHeight;
                    var line = new System.Windows.Shapes.Line
                    {
                        X1 = 0, Y1 = y, X2 = w, Y2 = y,
                        Stroke = _stroke,
                        StrokeThickness = 1.5,
                        StrokeDashArray = new DoubleCollection(new[] { 4d, 3d }),
                        IsHitTestVisible = false,
                        SnapsToDevicePixels = true
                    };
                    Children.Add(line);
                }
            }
        }

        #region "First load actions"

        /// <summary>
        /// Passes through to the FingerPrintManager only when fingerprinting is enabled both by the
        /// "finger_print_bar" parameter and by the client setting; mFingerPrints stays null until
        /// ConnectFingerPrint succeeds, so calling this earlier does nothing.
        /// </summary>
        public void CheckAddNewPrints()
        {
            try
            {
                // The same two-part gate opens every fingerprint method in this class: the
                // parameter must equal "1" and the client setting must be true.
                if (GetParameterValue("finger_print_bar") != "1" || ClubLogon.ClientSettings.FingerPrintBar == false)
                {
                    return;
                }

                if (mFingerPrints == null)
                    return;

                mFingerPrints.CheckAddNewPrints();
            }
            catch (Exception ex)
            {
                AddDebugLog(ex, "CheckAddNewPrints");
            }
        }

        public void ConnectFingerPrint()
        {
            try
            {
                if (GetParameterValue("finger_print_bar") != "1" || ClubLogon.ClientSettings.FingerPrintBar == false)
                {
                    return;
                }

                AddDebugLog("ConnectFingerPrint");

                // When a top-level window with this title is found, the method returns at once,
                // and no engine, manager or SecuGen device is set up.
                IntPtr hWnd = FindWindow(null, "TorveNo " + Club.Description);
                if (hWnd != IntPtr.Zero)
                {
                    return;
                }

                //Initialize finger print device
                AxGrFingerXCtrl1 = new AxGrFingerXLib.AxGrFingerXCtrl();

                AxGrFingerXCtrl1.CreateControl();
                int lError;
                // Initialize returns a negative code on failure. The switch maps codes -1 to -8 to
                // fixed messages and shows any other negative code as a number, and every failure
                // path returns before the manager is created.
                lError = AxGrFingerXCtrl1.Initialize();

                if (lError < 0)
                {
                    switch (lError)
                    {
                        case -1:
                            //"Finger Print Recognition engine: Initialization failed."
                            {
                                MessageBox.Show("Finger Print Recognition engine: Initialization failed.", "Finger Print Recognition engine: Initialization failed.");
                                break;
                            }

                        case -2:
                            //"Finger Print Recognition engine isn't initialized."
                            MessageBox.Show("Finger Print Recognition engine isn't initialized.", Translate("ttlMemberFingerPrint"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            break;
                        case -3:
                            //"Finger Print Recognition engine couldn't read the license file"


                            MessageBox.Show("Finger Print Recognition engine couldn't read the license file", Translate("ttlMemberFingerPrint"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            break;
                        case -4:
                            //"Finger Print Recognition engine: No valid license found."

                            MessageBox.Show("Finger Print Recognition engine: No valid license found.", Translate("ttlMemberFingerPrint"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            break;
                        case -5:
                            //"Finger Print Recognition engine: A null parameter was supplied."

                            MessageBox.Show("Finger Print Recognition engine: A null parameter was supplied.", Translate("ttlMemberFingerPrint"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            break;
                        case -6:
                            //"Finger Print Recognition engine: Unexpected failure."


                            MessageBox.Show("Finger Print Recognition engine: Unexpected failure.", Translate("ttlMemberFingerPrint"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            break;
                        case -7:
                            //"Finger Print Recognition engine: Memory allocation failure."


                            MessageBox.Show("Finger Print Recognition engine: Memory allocation failure.", Translate("ttlMemberFingerPrint"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            break;
                        case -8:
                            //"Finger Print Recognition engine: An incorrect parameter was supplied."

                            MessageBox.Show("Finger Print Recognition engine: An incorrect parameter was supplied.", Translate("ttlMemberFingerPrint"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            break;
                        default:
                            MessageBox.Show("Unable to inititialise Finger Print Recognition engine: " + lError, Translate("ttlMemberFingerPrint"), MessageBoxButton.OK, MessageBoxImage.Warning);
                            break;
                    }

                    return;
                }
                else
                {
                    // Capture is only initialized once the engine is up; a negative code here is
                    // shown as a raw number and setup stops.
                    lError = AxGrFingerXCtrl1.CapInitialize();
                    if (lError < 0)
                    {
                        MessageBox.Show(string.Format(lError.ToString()), Translate("ttlMemberFingerPrint"), MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }
                }

                // Created only after both GrFingerX calls succeed, which is what CheckAddNewPrints
                // relies on when it checks mFingerPrints for null.
                mFingerPrints = new FingerPrintManager(ConnectedUser, ConnectedUser.CurrentClub.Id);

                EnumerateSecugenDevices();

                if (ConnectedDevices == null)
                {
                    ConnectedDevices = new ObservableCollection<ConnectedDeviceModel>();
                }
                else
                {
                    var value = new ConnectedDeviceModel()
                    {
                        DeviceName = "FingerPrint"


                    };
                    ConnectedDevices.Add(value);
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "ConnectFingerPrint");
            }
        }
        /// <summary>
        /// Replaces any previous SecuGen manager with a fresh one, then opens each enumerated
        /// FDU03, FDU04 or FDU05 reader and routes its auto-on events to the application window
        /// handle.
        /// </summary>
        private void EnumerateSecugenDevices()
        {
            try
            {
                if (GetParameterValue("finger_print_bar") != "1" || ClubLogon.ClientSettings.FingerPrintBar == false)
                {
                    return;
                }

                AddDebugLog("EnumerateSecugenDevices");

                IntPtr hwnd = (System.Windows.Application.Current as App).Handle;

                // The old manager's auto-on notifications are switched off and its device closed
                // before it is replaced, so the old instance sends no more events.
                if (mSecugenFingerPrintManager != null)
                {
                    // Disable auto-on if it was set during enumeration with old handle
                    mSecugenFingerPrintManager.EnableAutoOnEvent(false, (int)hwnd);
                    mSecugenFingerPrintManager.CloseDevice();
                }

                mSecugenFingerPrintManager = new SGFingerPrintManager();
                mSecugenFingerPrintManager.EnumerateDevice();

                mSecugenDeviceList = new SGFPMDeviceList[mSecugenFingerPrintManager.NumberOfDevice];

                for (int i = 0; i < mSecugenFingerPrintManager.NumberOfDevice; i++)
                {
                    mSecugenDeviceList[i] = new SGFPMDeviceList();
                    mSecugenFingerPrintManager.GetEnumDeviceInfo(i, mSecugenDeviceList[i]);

                    if (mSecugenDeviceList[i].DevName == SGFPMDeviceName.DEV_FDU03 ||
                        mSecugenDeviceList[i].DevName == SGFPMDeviceName.DEV_FDU04 ||
                        mSecugenDeviceList[i].DevName == SGFPMDeviceName.DEV_FDU05)
                    {
                        mSecugenFingerPrintManager.Init(mSecugenDeviceList[i].DevName);  // Pass the device name
                        mSecugenFingerPrintManager.OpenDevice(mSecugenDeviceList[i].DevID);

                        mSecugenFingerPrintManager.EnableAutoOnEvent(true, (int)hwnd);

                        // Get device info and store width/height for buffer allocation
                        SGFPMDeviceInfoParam info = new SGFPMDeviceInfoParam();
                        mSecugenFingerPrintManager.GetDeviceInfo(info);
                        // The width and height set the byte buffer size in
                        // GetImageSecugenFDU03orFDU04; with several matching readers, the last one
                        // opened sets these values.
                        m_ImageWidth = info.ImageWidth;
                        m_ImageHeight = info.ImageHeight;
                    }
                }

                // With no devices found the manager is dropped, so every later user must check it
                // for null.
                if (mSecugenFingerPrintManager.NumberOfDevice == 0)
                {
                    mSecugenFingerPrintManager = null; // Prevent null ref later
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "EnumerateSecugenDevices");
            }
        }

        /// <summary>
        /// Turns the reader LED off before closing the device. Errors here are shown to the user
        /// through ShowStandardError, not only logged.
        /// </summary>
        public void CloseSecugenDevices()
        {
            try
            {
                if (GetParameterValue("finger_print_bar") != "1" || ClubLogon.ClientSettings.FingerPrintBar == false)
                {
                    return;
                }

                if (mSecugenFingerPrintManager != null)
                {
                    mSecugenFingerPrintManager.SetLedOn(false);
                    mSecugenFingerPrintManager.CloseDevice();
                }
            }
            catch (Exception ex)
            {
                ShowStandardError(ex);
            }
        }

        /// <summary>
        /// Captures one SecuGen image and hands it to the shared GrFingerX ImageAcquired handler.
        /// On a failed capture it calls itself again, so counts 0 through 10 each make one attempt,
        /// which gives 11 attempts before it gives up without telling the user.
        /// </summary>
        public void GetImageSecugenFDU03orFDU04(int aNumberOfTries = 0)
        {
            const int qualityThreshold = 80;

            try
            {
                if (aNumberOfTries > 10)
                {
                    return;
                }
                aNumberOfTries++;


                if (mSecugenFingerPrintManager == null) return;
                // Allocates one byte per pixel for the stored image size; if no matching reader
                // was opened, both sizes may still be zero.
                byte[] imageBuffer = new byte[m_ImageWidth * m_ImageHeight];
                // Arguments are a 1000 timeout and the quality threshold of 80; a result of 0
                // counts as success and any other value leads to a retry.
                int result = mSecugenFingerPrintManager.GetImageEx(imageBuffer, 1000, 0, qualityThreshold);
                if (result == 0)
                {
                    // The SecuGen image is wrapped in GrFingerX event arguments so the existing
                    // handler can process it unchanged, and null is passed as the sender.
                    _IGrFingerXCtrlEvents_ImageAcquiredEvent grevent = new _IGrFingerXCtrlEvents_ImageAcquiredEvent("secu", m_ImageWidth, m_ImageHeight, imageBuffer, 500);
                    AxGrFingerXCtrl1_ImageAcquired(null, grevent);
                }
                else
                {
                    GetImageSecugenFDU03orFDU04(aNumberOfTries);
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }
        #endregion

        #region "Messaging"
        /// <summary>
        /// Starts hub messaging unless the "bartender_signal" parameter is "0", and skips it with a
        /// log entry when the club has no core base URL.
        /// </summary>
        private void StartSignalR()
        {
            try
            {
                //Start Signal R
                if (GetParameterValue("bartender_signal") != "0")
                {
                    string lBaseUrl = ConnectedUser.GetBaseUrlCore(Club.Id, true);
                    if (string.IsNullOrEmpty(lBaseUrl))
                    {
                        AddDebugLog("StartSignalR skipped: no web_baseurl_core for club " + Club.Description);
                        return;
                    }

                    string url = lBaseUrl + "/myHubBarTender";

                    AddDebugLog("StartSignalR on: " + url + " for club " + Club.Description);

                    string lJoinClub = String.Format("{0}", Club.Id);
                    // ConfigSignalR blocks until the connection starts and the club is joined, so
                    // it runs on its own thread; being a background thread, it does not keep the
                    // process alive on exit.
                    new System.Threading.Thread((System.Threading.ParameterizedThreadStart)delegate
                    {
                        ConfigSignalR(url, lJoinClub);
                    })
                    { IsBackground = true }.Start();
                }

            }
            catch (Exception ex)
            {

                ConnectedUser.SendClubError(ex, "StartSignalR");
            }

        }

        /// <summary>
        /// Builds and starts the hub connection synchronously on the calling thread. Handlers are
        /// registered before StartAsync so no event or message is missed, and a failed first start
        /// is only reported, because automatic reconnect applies only after a connection has once
        /// succeeded.
        /// </summary>
        public void ConfigSignalR(string aUrl, string aJoinClub)
        {
            try
            {
                // Automatic reconnect; the club group is rejoined after each .Reconnected.
                hubConnection = new HubConnectionBuilder()
                    .WithUrl(aUrl)
                    .WithAutomaticReconnect()
                    .Build();

                hubConnection.Closed += HubConnection_Closed;
                hubConnection.Reconnected += HubConnection_Reconnected;
                hubConnection.Reconnecting += HubConnection_Reconnecting;

                // mHubConnected must only flip to true once StartAsync actually succeeds;
                // HubConnection_Reconnected is the only other place that should set it.
                hubConnection.On<string, string>("addMessage", (from, data) =>
                {
                    // Hub callbacks arrive off the UI thread; Invoke runs the update on the
                    // dispatcher and waits for it to finish.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        UpdateProgressMessagingMyHubBartender(data);
                    }));
                });
                hubConnection.StartAsync().GetAwaiter().GetResult();
                mHubConnected = true;
                AddDebugLog("Connected");
                // Joining sends the club id as text, so messages for this club reach this
                // connection.
                hubConnection.InvokeAsync("joinClub", aJoinClub).GetAwaiter().GetResult();
                AddDebugLog("ConfigSignalR: joined club " + aJoinClub + " on " + aUrl);
            }
            catch (Exception e)
            {
                HandleGeneralError(e);
                AddDebugLog("Error ConfigSignalR: " + e.Message);
            }
        }

        /// <summary>
        /// Raised once the connection has closed for good, after reconnect attempts stop or the
        /// connection fails, so the flag goes false with no restart here.
        /// </summary>
        private Task HubConnection_Closed(Exception ex)
        {
            mHubConnected = false;
            AddDebugLog("Disconnected: " + (ex?.Message));
            return Task.CompletedTask;
        }

        private Task HubConnection_Reconnecting(Exception ex)
        {
            mHubConnected = false;
            AddDebugLog("Reconnecting: " + (ex?.Message));
            return Task.CompletedTask;
        }

        /// <summary>
        /// SignalR assigns a new connection id on reconnect and group membership does not carry
        /// over, so the club group must be joined again.
        /// </summary>
        private Task HubConnection_Reconnected(string connectionId)
        {
            mHubConnected = true;
            AddDebugLog("Reconnected connectionId=" + connectionId);
            // Rejoin the club group on the new connection.
            try
            {
                // Any failure of the rejoin is swallowed so the callback still returns a completed
                // task; the connection then stays up but outside the club group.
                hubConnection?.InvokeAsync("joinClub", String.Format("{0}", Club.Id))
                    .GetAwaiter().GetResult();
            }
            catch
            {
                // swallow – we are inside a Task-returning SignalR callback
            }
            return Task.CompletedTask;
        }



        /// <summary>
        /// Handles each text pushed by the hub: it shows the text with the current time, lets a
        /// matching open payment form recheck its order, and starts order printing only for texts
        /// containing "ORDER".
        /// </summary>
        private void UpdateProgressMessagingMyHubBartender(string aText)
        {
            try
            {
                AddDebugLog("Client receiving value from server: " + aText);
                SetInformation("Received online " + aText + " [" + DateTime.Now.ToShortTimeString() + "]", MessageType.Information, true);

                if (mollieForm != null)
                {
                    if (mollieForm.DataContext is MollieMessageFormUserControlViewModel mollieFormUserControlViewModel)
                    {
                        // Every "ORDER" is removed before the comparison, so "ORDER42" matches an
                        // open form whose order Id is 42.
                        if (mollieFormUserControlViewModel._order.Id.ToString() == aText.Replace("ORDER", ""))
                        {
                            mollieFormUserControlViewModel.CheckOrder();

                        }

                    }

                }

                if (!aText.Contains("ORDER"))
                {
                    return;
                }

                this.CheckPrintOrders();
            }
            catch (Exception ex)
            {
                ConnectedUser.SendClubError(ex, "BarTender.UpdateProgressMessagingCheckIn", aText);
            }

        }

        /// <summary>
        /// Prints today's new table orders on the configured table ticket printer and then
        /// refreshes the table order page if it is showing. Nothing happens when the SQL connection
        /// test fails.
        /// </summary>
        private void CheckPrintOrders()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }

                // With no printer set (empty or "0") nothing is printed, but the table order page
                // is still refreshed so new orders appear.
                if (string.IsNullOrEmpty(ClubLogon.ClientSettings.BarTableBookerPrinter) || ClubLogon.ClientSettings.BarTableBookerPrinter == "0")
                {
                    if (SelectedPage?.Content is TableOrderUserControl page && page.DataContext is TableOrderViewmodel viewModel)
                        viewModel.SetOrdersData();

                    AddDebugLog("No BarTableBookerPrinter configured");
                    return;
                }

                Orders lOrders = new Orders(ConnectedUser, DateTime.Today);
                PrintTableTicket lTableBookerReceipt = new PrintTableTicket();
                AddDebugLog(String.Format("Orders.Count {0}", lOrders.Count));
                foreach (Order order in lOrders)
                {
                    // Only unprinted orders that have a table and a status of CREATED or OPEN are
                    // printed, each with a sound; all others are only logged.
                    if (!order.Printed && order.TableId.HasValue && (order.Status == Order.OrderStatus.CREATED.ToString() | order.Status == Order.OrderStatus.OPEN.ToString()))
                    {
                        PlayWavResource("Newmessage.wav");
                        PrintOrder(order);
                        AddDebugLog(String.Format("Order {0} for {1} records", mPrintTableTicket.Order.Id, order.Items.Count));
                    }
                    else
                    {
                        AddDebugLog(String.Format("Order {0} Printed {1}", order.Id, order.Printed));

                    }

                }

                if (SelectedPage?.Content is TableOrderUserControl page2 && page2.DataContext is TableOrderViewmodel viewModel2)
                    viewModel2.SetOrdersData();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }
        #endregion

        private delegate void UpdateProgressDel(string aMessage);
        public delegate void UpdateProgressDelegate(string message);
        public delegate void SetTerminalDelegate(Terminal terminal);
        public delegate void ServiceDelegate();

        private delegate void CheckSmartCardDelegate(int aSmartcardReader);


        private delegate void UpdateProgressDelegateMessaging(string aText);

        /// <summary>
        /// Kinds of layout edit operation; None is 0, so a field left at its default means no edit
        /// is under way.
        /// </summary>
        private enum LayoutEditOp
        {
            None = 0,
            Move = 1,
            ResizeR = 2,
            ResizeB = 3,
            ResizeBR = 4
        }

        /// <summary>
        /// Sequential layout keeps the four ints in Left, Top, Right, Bottom order, matching the
        /// native Win32 RECT used in interop calls.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Runs the whole block on the UI thread and blocks the caller until it ends, tracing each
        /// step so a hang can be located.
        /// </summary>
        private void setSelectedPayMethod()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ConnectTraceLog("Dispatcher.Invoke ENTER");

                if (PosPoints != null)
                {
                    ConnectTraceLog($"PosPoints iterate ({PosPoints.Count} items)");
                    // Picks the first POS point whose Id equals the client setting; if none
                    // matches, SelectedPosPoint keeps its previous value.
                    foreach (var lPosPoint in PosPoints)
                    {
                        if (lPosPoint?.Id == ClubLogon?.ClientSettings?.PosPointId)
                        {
                            SelectedPosPoint = lPosPoint;
                            break;
                        }
                    }
                    ConnectTraceLog($"SelectedPosPoint={(SelectedPosPoint?.Description ?? "null")}");
                }
                else
                {
                    ConnectTraceLog("PosPoints is NULL");
                }

                ConnectTraceLog("SetPayMethods start");
                CalculationPageViewModel?.SetPayMethods();
                ConnectTraceLog("SetPayMethods OK");

                // With "multi_club_type" set to "1" the caption shows the club description;
                // otherwise it shows the machine name, for example " On BAR-PC".
                if (GetParameterValue("multi_club_type").ToUpper().Trim() == "1")
                {
                    CurrentClubString = string.Concat(" On ", Club.Description);
                }
                else
                {
                    CurrentClubString = " On " + Environment.MachineName;
                }
                ConnectTraceLog($"CurrentClubString={CurrentClubString}");

                ConnectTraceLog("SetAllTransllations start");
                lMainWindow?.SetAllTransllations();
                ConnectTraceLog("SetAllTransllations OK");
                // The main window is set minimized and visible in the taskbar, then shown and
                // hidden, and after that the logon window is hidden.
                lMainWindow.WindowState = WindowState.Minimized;
                lMainWindow.ShowInTaskbar = true;
                ConnectTraceLog("lMainWindow.Show()");
                lMainWindow.Show();
                ConnectTraceLog("lMainWindow.Hide()");
                lMainWindow.Hide();
                ConnectTraceLog("ClubLogon.Hide()");
                (Application.Current as App)?.ClubLogon?.Hide();
                ConnectTraceLog("Dispatcher.Invoke EXIT");
            });
        }

        /// <summary>
        /// Both conditions must hold; the &amp;&amp; means HasClubAccess is never called for an
        /// inactive club.
        /// </summary>
        private bool IsClubAccess(Club aClub)
        {
            return aClub.Active && CurrentEmployee.HasClubAccess(aClub.Id);
        }
    }
}
