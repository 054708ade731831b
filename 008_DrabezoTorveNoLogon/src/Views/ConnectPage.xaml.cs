using System.ComponentModel;
using System.Windows.Controls;
using Drabezo.TorveNo.Logon.Models;
using Drabezo.TorveNo.Logon.ViewModels;

namespace Drabezo.TorveNo.Logon.Views
{
    /// <summary>
    /// Connect by token, or by user and password: the credentials part is a
    /// <see cref="ClubLogonPage"/> on the view model's current Logon, renewed when a token
    /// resolves into new credentials.
    /// </summary>
    public partial class ConnectPage : Page
    {
        private readonly ConnectViewModel mViewModel;

        public ConnectPage(ServerCredentialModel serverCredentialModel, ClubLogon mainWindow, bool showCredentials)
        {
            InitializeComponent();
            mViewModel = new ConnectViewModel(serverCredentialModel, mainWindow, showCredentials);
            DataContext = mViewModel;

            CredentialsFrame.Content = new ClubLogonPage(mViewModel.Logon);
            mViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ConnectViewModel.Logon))
            {
                CredentialsFrame.Content = new ClubLogonPage(mViewModel.Logon);
            }
        }
    }
}
