/*
 * Shows connected devices and opens their configuration dialogs. The constructor binds a new view
 * model and closes the host window in Tag on RequestClose; Unloaded detaches that handler and
 * itself. The clicked button's string Tag selects which device control opens in a modal popup
 * window. Once that dialog returns, the device list is copied again from the main view model.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.ViewsModel;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// Interaction logic for ApplicationInfoUserControl.xaml
    /// </summary>
    public partial class ApplicationInfoUserControl : BaseUserControl
    {
        private ApplicationInfoUserControlViewModel dataContext = null;

        public ApplicationInfoUserControl()
        {
            InitializeComponent();
            DataContext = dataContext = new ApplicationInfoUserControlViewModel();
            dataContext.RequestClose += DataContext_RequestClose;
            this.Unloaded += ApplicationInfoUserControl_Unloaded;
        }

        /// <summary>
        /// After this runs, close requests from the view model no longer reach the control.
        /// </summary>
        private void ApplicationInfoUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // → Event deregistrieren, damit das ViewModel und alles, was daran hängt,
                //   vom GC freigeräumt werden kann.
                if (dataContext != null)
                    dataContext.RequestClose -= DataContext_RequestClose;

                // Unsubscribe diese UserControl-Methode
                this.Unloaded -= ApplicationInfoUserControl_Unloaded;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(ApplicationInfoUserControl_Unloaded));
            }
        }

        private void DataContext_RequestClose()
        {
            try
            {
                // --> DataContext_RequestClose
                if (this.Tag != null)
                {
                    Window window = this.Tag as Window;
                    if (window != null)
                    {
                        window.Close();
                    }
                }
                // <-- DataContext_RequestClose
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(DataContext_RequestClose));
            }
        }

        private void btnOperation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // --> btnOperation_Click
                Button tmpButton = sender as Button;
                if (tmpButton != null)
                {
                    // Buttons are routed by their Tag string. A button without a string Tag does
                    // nothing, not even the refresh below.
                    string tmpTag = tmpButton.Tag as String;
                    if (tmpTag != null)
                    {
                        if (tmpTag == "Ticketprinter")
                        {
                            ConnectedPrinterUserControl tmpUserContol = new ConnectedPrinterUserControl();
                            Window tmpTargetWindow = CustomPopupWindow.Create(tmpUserContol, true);
                            // Tag is set before ShowDialog, so the child control can close its own
                            // popup through the same Tag convention this control uses.
                            tmpUserContol.Tag = tmpTargetWindow;
                            // ShowDialog blocks until the popup closes, so the refresh below sees
                            // whatever the dialog changed.
                            tmpTargetWindow.ShowDialog();
                        }
                        else if (tmpTag == "SerialPort")
                        {
                            // The SerialPort and ComPortDrawerBar entries use the same control and
                            // differ only in the two boolean flags, passed in opposite order.
                            ConnectedComPortFormUserControl tmpUserContol = new ConnectedComPortFormUserControl(true, false);
                            Window tmpTargetWindow = CustomPopupWindow.Create(tmpUserContol, true);
                            tmpUserContol.Tag = tmpTargetWindow;
                            tmpTargetWindow.ShowDialog();
                        }
                        else if (tmpTag == "ComPortDrawerBar")
                        {
                            ConnectedComPortFormUserControl tmpUserContol = new ConnectedComPortFormUserControl(false, true);
                            Window tmpTargetWindow = CustomPopupWindow.Create(tmpUserContol, true);
                            tmpUserContol.Tag = tmpTargetWindow;
                            tmpTargetWindow.ShowDialog();
                        }

                        // Runs for any string Tag, even one that matches none of the three
                        // entries. The list is copied into a new ObservableCollection, so the view
                        // model receives a fresh instance rather than the main view model's own
                        // list.
                        if (CurrentMainViewModel != null)
                            dataContext.ConnectedDevices = new ObservableCollection<ConnectedDeviceModel>(CurrentMainViewModel.ConnectedDevices);
                    }
                }
                // <-- btnOperation_Click
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(btnOperation_Click));
            }
        }
    }
}
