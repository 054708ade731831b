using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon.Models;
using Drabezo.TorveNo.Logon.ViewModels;
using Drabezo.TorveNo.Logon.Views;

namespace Drabezo.TorveNo.Logon
{
    /// <summary>
    /// The logon window every program opens first. It shows the page its main view model chooses
    /// (splash when stored or given credentials are complete, otherwise connect); once a page's
    /// view model has connected it sets <see cref="ConnectedUser"/> and raises
    /// <see cref="CompleteEventHost"/>, and the program's handler closes the window.
    /// </summary>
    public partial class ClubLogon : Window
    {
        /// <summary>Password the pages connect with, from the given or the stored credentials.</summary>
        public string mPassword = string.Empty;

        public ClubLogon(ServerCredentialModel serverCredentialModel, string applicationName)
        {
            InitializeComponent();

            ApplicationName = applicationName;
            AppLine = (applicationName + " " + Assembly.GetEntryAssembly()?.GetName().Version).Trim();
            CompleteEventHost = new CompleteEventHost();
            ClientSettings = new ClientSettings();

            CurentMainViewModel = new MainViewModel(serverCredentialModel, this);
            DataContext = CurentMainViewModel;
        }

        /// <summary>Name the program logs on with (its executable name).</summary>
        public string ApplicationName { get; }

        /// <summary>Program name and version shown on the splash and connect pages.</summary>
        public string AppLine { get; }

        public CompleteEventHost CompleteEventHost { get; }

        /// <summary>The machine's settings (its ini file), read and written by the programs.</summary>
        public ClientSettings ClientSettings { get; }

        public MainViewModel CurentMainViewModel { get; }

        /// <summary>Set by the page that connected, before the complete event is raised.</summary>
        public ConnectedUser ConnectedUser { get; set; }

        /// <summary>
        /// Shows how far the program's start has come on the splash page, and gives the window a
        /// moment to draw it.
        /// </summary>
        public async Task SetProgress(double progress, string message)
        {
            await Dispatcher.InvokeAsync(() => ((CurentMainViewModel.CurrentPage as SplashPage)?.DataContext as SplashViewModel)?.SetProgress(progress, message));
            await Dispatcher.InvokeAsync(() => { }, DispatcherPriority.Background);
        }
    }
}
