/*
 * Shows the entry assembly name, a fixed version string, the folder of the executing assembly and
 * a copy of the devices held by the main view model. It also offers commands to close the view and
 * to open the connected printers popup.
 */
#nullable disable
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.Views;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Club_BarTender_Wpf.ViewsModel;
public class ApplicationInfoUserControlViewModel: BaseViewModel
{
    private string _AppName;
    private string _Version;
    private string _CurrentInstallerLocation;
    /// <summary>
    /// The initializer does not go through the setter, so HasConnectedDevices stays false until
    /// ConnectedDevices is assigned.
    /// </summary>
    private ObservableCollection<ConnectedDeviceModel> _ConnectedDevices = new();
    private bool _HasConnectedDevices;

    public event Action RequestClose;

    public ApplicationInfoUserControlViewModel()
    {
        if(CurrentMainViewModel != null)
        {
            // A new collection is built from the main view model's devices, so items later added
            // to that source do not appear here; without a main view model the list stays empty.
            ConnectedDevices = new ObservableCollection<ConnectedDeviceModel>(CurrentMainViewModel.ConnectedDevices);
        }
        AppName = Assembly.GetEntryAssembly().GetName().Name;
        Version = "7.0.0.90";

        string appLocation = Assembly.GetExecutingAssembly().Location;
        CurrentInstallerLocation = Path.GetDirectoryName(appLocation);
    }
    public string AppName
    {
        get => _AppName;
        set
        {
            _AppName = value;
            OnPropertyChanged(nameof(AppName));
        }
    }
    public string Version
    {
        get => _Version;
        set
        {
            _Version = value;
            OnPropertyChanged(nameof(Version));
        }
    }

    public string CurrentInstallerLocation
    {
        get => _CurrentInstallerLocation;
        set
        {
            _CurrentInstallerLocation = value;
            OnPropertyChanged(nameof(CurrentInstallerLocation));
        }
    }
    public ObservableCollection<ConnectedDeviceModel> ConnectedDevices
    {
        get => _ConnectedDevices;
        set
        {
            _ConnectedDevices = value;
            // Derived on each assignment: a null or empty collection gives false, while one
            // holding 3 devices gives true.
            HasConnectedDevices = value != null && value.Count > 0 ? true : false;
            OnPropertyChanged(nameof(ConnectedDevices));
        }
    }

    public bool HasConnectedDevices
    {
        get => _HasConnectedDevices;
        set
        {
            _HasConnectedDevices = value;
            OnPropertyChanged(nameof(HasConnectedDevices));

        }
    }

    public void Close()
    {
        RequestClose?.Invoke();
    }

    #region Command
    private ICommand closeCommand;
    public ICommand CloseCommand
    {
        get
        {
            // Besides raising RequestClose, this shuts every open window except the main window
            // and, when one exists, the debug form window kept on the App.
            return closeCommand
                ?? (closeCommand = new CommandHandler(param =>
                {
                    Close();
                    foreach (Window window in Application.Current.Windows)
                    {
                        if (window != Application.Current.MainWindow)
                        {
                            if (((App)Application.Current).mDebugFormWindow == null || window != ((App)Application.Current).mDebugFormWindow)
                            {
                                window.Close();
                            }
                        }
                    }
                }, true));
        }
    }

    private ICommand connectedPrintersCommand;
    public ICommand ConnectedPrintersCommand
    {
        get
        {
            return connectedPrintersCommand
                ?? (connectedPrintersCommand = new CommandHandler(param =>
                {
                    // The control's Tag holds its hosting popup window, and ShowDialog blocks
                    // until that popup closes.
                    var lUserControl = new ConnectedPrinterUserControl();
                    var lWindow = CustomPopupWindow.Create(lUserControl, true);
                    lUserControl.Tag = lWindow;
                    lWindow.ShowDialog();
                }, true));
        }
    }
    #endregion
}
