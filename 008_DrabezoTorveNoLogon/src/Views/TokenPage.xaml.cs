using System.Windows.Controls;
using Drabezo.TorveNo.Logon.ViewModels;

namespace Drabezo.TorveNo.Logon.Views
{
    /// <summary>Asks for a connection token and turns it into credentials for the logon.</summary>
    public partial class TokenPage : Page
    {
        public TokenPage(ClubLogon mainWindow)
        {
            InitializeComponent();
            DataContext = new TokenViewModel(mainWindow);
        }
    }
}
