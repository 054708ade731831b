/*
 * Lets the user pick a serial port for one of two settings, the bar port or the drawer port. The
 * constructor flags choose the setting, and the bar flag wins when both are set. On construction
 * LoadComPorts fills ComPorts with the port names the system reports and preselects the saved one;
 * in drawer mode three fixed names are appended after the ports. Every change of SelectedComPort,
 * including the preselection, writes the chosen name into ClubLogon.ClientSettings and relabels
 * the matching entries in the main view model's ConnectedDevices. OK and Close only raise
 * RequestClose, because the setting is already written on selection.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Models;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Windows.Input;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class ConnectedComPortFormUserControlViewModel : BaseViewModel
    {
        public event Action RequestClose;

        /// <summary>
        /// Mode flags set once by the constructor; if neither is set, no port is preselected, no
        /// fixed names are added and selection changes write nothing.
        /// </summary>
        bool SerialPortBar;
        bool SerialPortDrawer;

        private ObservableCollection<ComPortModel> _ComPorts;
        public ObservableCollection<ComPortModel> ComPorts {
            get
            {
                return _ComPorts;
            }
            set
            {
                _ComPorts = value;
                OnPropertyChanged("ComPorts");
            }
        }

        private ComPortModel _SelectedComPort;
        public ComPortModel SelectedComPort {
            get
            {
                return _SelectedComPort;
            }
            set
            {
                _SelectedComPort = value;
                // The setting is written before the change notification, so listeners already see
                // the updated settings.
                SetSelectedComPort();
                OnPropertyChanged("SelectedComPort");
            }
        }

        public ConnectedComPortFormUserControlViewModel(bool aSerialPort = false, bool aSerialPortDrawer = false)
        {
            SerialPortBar = aSerialPort;
            SerialPortDrawer = aSerialPortDrawer;
            LoadComPorts();
        }

        #region Commands
        #endregion


        private ICommand okCommand;
        public ICommand OkCommand {
            get {
                return okCommand ?? (okCommand = new CommandHandler((object param) =>
                {
                    Close();
                }, true));
            }
        }

        private ICommand closeCommand;
        public ICommand CloseCommand {
            get {
                return closeCommand ?? (closeCommand = new CommandHandler((object param) =>
                {
                    Close();
                }, true));
            }
        }


        public void Close()
        {
            RequestClose?.Invoke();
        }

        #region Private/Helper Methods
        private void SetSelectedComPort() {
            try
            {
                if (ClubLogon != null)
                {
                    if(SerialPortBar)
                    {
                        if (SelectedComPort == null)
                            ClubLogon.ClientSettings.ComPortBar = string.Empty;
                        else
                            ClubLogon.ClientSettings.ComPortBar = SelectedComPort.Name;

                        // Relabels every device tagged "SerialPort" with the new port, or with an
                        // empty port name after the selection is cleared.
                        foreach (var s in CurrentMainViewModel.ConnectedDevices.Where(d => d.Tag == "SerialPort"))
                        {
                            s.DeviceName = "Serial Port: " + ClubLogon.ClientSettings.ComPortBar;
                        }
                    }
                    else if(SerialPortDrawer)
                    {
                        if (SelectedComPort == null)
                            ClubLogon.ClientSettings.ComPortDrawerBar = string.Empty;
                        else
                            ClubLogon.ClientSettings.ComPortDrawerBar = SelectedComPort.Name;

                        // Same relabelling for devices tagged "ComPortDrawerBar", using the drawer
                        // setting.
                        foreach (var s in CurrentMainViewModel.ConnectedDevices.Where(d => d.Tag == "ComPortDrawerBar"))
                        {
                            s.DeviceName = "Serial Port Drawer: " + ClubLogon.ClientSettings.ComPortDrawerBar;
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SetSelectedComPort");
            }
        }

        private void LoadComPorts()
        {
            // Replaces the collection on each call, so the list shows the ports present at that
            // moment.
            ComPorts = new ObservableCollection<ComPortModel>();
            string[] ArrayComPortsNames = SerialPort.GetPortNames();

            for (int i = 0; i < ArrayComPortsNames.Length; i++)
            {
                string port = ArrayComPortsNames[i];
                ComPorts.Add(new ComPortModel { Name = port });

                if (SerialPortBar)
                {
                    if (ClubLogon.ClientSettings.ComPortBar == port)
                    {
                        // Assigning SelectedComPort here runs SetSelectedComPort, which writes the
                        // same saved name back and refreshes the device labels.
                        SelectedComPort = ComPorts.Single(x => x.Name == port);
                    }
                }
                else if(SerialPortDrawer)
                {
                    if (ClubLogon.ClientSettings.ComPortDrawerBar == port)
                    {
                        SelectedComPort = ComPorts.Single(x => x.Name == port);
                    }
                }
            }

            if (SerialPortDrawer)
            {
                // In drawer mode the three fixed names come after the real ports, and the saved
                // value selects one of them only on an exact match.
                ComPorts.Add(new ComPortModel { Name = "EPSON" });
                ComPorts.Add(new ComPortModel { Name = "CITIZEN" });
                ComPorts.Add(new ComPortModel { Name = "STAR" });

                //Select the saved drawer type in combobox
                if (ClubLogon.ClientSettings.ComPortDrawerBar == "EPSON")
                {
                    SelectedComPort = ComPorts.Single(x => x.Name == "EPSON");
                }
                else if (ClubLogon.ClientSettings.ComPortDrawerBar == "CITIZEN")
                {
                    SelectedComPort = ComPorts.Single(x => x.Name == "CITIZEN");
                }
                else if (ClubLogon.ClientSettings.ComPortDrawerBar == "STAR")
                {
                    SelectedComPort = ComPorts.Single(x => x.Name == "STAR");
                }
            }
        }
        #endregion
    }
}
