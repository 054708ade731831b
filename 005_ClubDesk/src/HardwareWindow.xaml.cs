using System.Windows;
using ClientSettings = Drabezo.TorveNo.Logon.ClientSettings;

namespace Club_Desk
{
    /// <summary>The station's devices (printers, scanner, cash drawer, card readers, customer screen, payment terminals); every change is written to the station's settings at once.</summary>
    public partial class HardwareWindow : Window
    {
        public HardwareWindow(ClientSettings cs)
        {
            InitializeComponent();
            var vm = new HardwareViewModel(cs);
            vm.RequestMolliePick = currentId =>
            {
                var cu = (Application.Current as App)?.ConnectedUser;
                if (cu == null) return null;
                var win = new MollieTerminalPickerWindow(cu, cu.CurrentClub?.Id ?? 0, currentId) { Owner = this };
                return win.ShowDialog() == true
                    ? new MollieTerminalPick { Id = win.SelectedId, Description = win.SelectedDescription }
                    : null;
            };
            DataContext = vm;
        }

        private void Close_Click(object sender, RoutedEventArgs e) => Close();
    }
}
