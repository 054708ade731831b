using System.Windows;
using ClubTablet.ViewModels;

namespace ClubTablet
{
    /// <summary>
    /// The tablet's shell: a frame for the pages, the information bar and a dimming overlay for dialogs.
    /// It starts hidden; its view model shows it once logged on.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            Application.Current.MainWindow = this;
            DataContext = new MainWindowViewModel(new Services.NavigationService(MainFrame));
        }

        public void ShowOverlay()
        {
            Overlay.Visibility = Visibility.Visible;
        }

        public void HideOverlay()
        {
            Overlay.Visibility = Visibility.Collapsed;
        }
    }
}
