using System.Windows.Controls;
using Drabezo.TorveNo.Logon.Models;
using Drabezo.TorveNo.Logon.ViewModels;

namespace Drabezo.TorveNo.Logon.Views
{
    /// <summary>
    /// Shown while connecting: once on screen it starts its view model's connect, which sets the
    /// window's user and raises the complete event.
    /// </summary>
    public partial class SplashPage : Page
    {
        public SplashPage(ServerCredentialModel serverCredential, ClubLogon mainWindow, bool parametersProvided)
        {
            InitializeComponent();
            SplashViewModel lViewModel = new SplashViewModel(serverCredential, mainWindow, parametersProvided);
            DataContext = lViewModel;
            Loaded += (sender, e) => lViewModel.ConnectCommand.Execute(null);
        }
    }
}
