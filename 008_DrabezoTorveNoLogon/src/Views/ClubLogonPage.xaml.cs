using System.ComponentModel;
using System.Windows.Controls;
using Drabezo.TorveNo.Logon.ViewModels;

namespace Drabezo.TorveNo.Logon.Views
{
    /// <summary>
    /// Server, database, user and password sign-in. A PasswordBox does not bind, so its text is
    /// kept in step with the view model's TxtPwd here.
    /// </summary>
    public partial class ClubLogonPage : Page
    {
        private readonly ClubLogonViewModel mViewModel;

        public ClubLogonPage(ClubLogonViewModel viewModel)
        {
            InitializeComponent();
            mViewModel = viewModel;
            DataContext = viewModel;

            PasswordBox.Password = viewModel.TxtPwd ?? string.Empty;
            PasswordBox.PasswordChanged += (sender, e) => mViewModel.TxtPwd = PasswordBox.Password;
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TxtPwd" && PasswordBox.Password != (mViewModel.TxtPwd ?? string.Empty))
            {
                Dispatcher.Invoke(() => PasswordBox.Password = mViewModel.TxtPwd ?? string.Empty);
            }
        }
    }
}
