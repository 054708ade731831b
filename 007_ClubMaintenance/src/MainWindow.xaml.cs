using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace ClubMaintenance
{
    /// <summary>
    /// The maintenance window: one tab per screen (database, parameters, clubs, jobs, logins),
    /// a notice line for confirmations, and the admin chord that switches every screen to admin
    /// mode.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly TabItem _clubsTab;
        private readonly DispatcherTimer _noticeTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(4) };
        private bool _adminMode;

        public MainWindow(ConnectedUser aUser)
        {
            InitializeComponent();
            _user = aUser;
            WindowFrame.Attach(this, root, icoMaximize);
            lblConnectedTo.Text = T.Get("lblConnectedTo", aUser.DatabaseName + " (" + aUser.DatabaseServer + ")") + " · " + aUser.CurrentEmployee?.FullName;

            AddTab(T.Get("lblDatabase"), new DatabaseView(aUser, this));
            AddTab(T.Get("lblParameters"), new ParametersView(aUser, this));
            _clubsTab = AddTab(T.Get("lblclubs"), new ClubsView(aUser, this));
            AddTab(T.Get("lblJobs"), new JobsView(aUser, this));
            AddTab(T.Get("lblLogins"), new LoginsView(aUser));
            UpdateClubsTab();

            _noticeTimer.Tick += (s, e) => { _noticeTimer.Stop(); notice.Visibility = Visibility.Collapsed; };
            PreviewKeyDown += MainWindow_PreviewKeyDown;
            tabs.SelectedIndex = 0;
        }

        private TabItem AddTab(string aHeader, UserControl aScreen)
        {
            TabItem lTab = new TabItem { Header = aHeader, Content = aScreen };
            tabs.Items.Add(lTab);
            return lTab;
        }

        /// <summary>A screen loads its data the first time its tab is shown.</summary>
        private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != tabs) return;
            if ((tabs.SelectedItem as TabItem)?.Content is IMaintenanceScreen lScreen)
            {
                lScreen.Activate();
            }
        }

        /// <summary>Shows a confirmation above the tabs for a few seconds.</summary>
        public void ShowNotice(string aText, PackIconLucideKind aKind = PackIconLucideKind.Check)
        {
            lblNotice.Text = aText;
            icoNotice.Kind = aKind;
            notice.Visibility = Visibility.Visible;
            _noticeTimer.Stop();
            _noticeTimer.Start();
        }

        /// <summary>The clubs tab shows how many clubs the database holds; called after a club was added or copied.</summary>
        public void UpdateClubsTab()
        {
            try
            {
                _user.Clubs.Refresh();
                _clubsTab.Header = T.Get("lblclubs") + " (" + _user.Clubs.Count + ")";
            }
            catch (Exception ex)
            {
                (Application.Current as App)?.LogException(ex);
                _clubsTab.Header = T.Get("lblclubs");
            }
        }

        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (_adminMode || !AdminKey.IsChord(e, _user)) return;
            e.Handled = true;
            _adminMode = true;
            foreach (IMaintenanceScreen lScreen in tabs.Items.OfType<TabItem>().Select(t => t.Content).OfType<IMaintenanceScreen>())
            {
                lScreen.SetAdminMode(true);
            }
            Audit.Log(_user, "auditAdminMode", string.Empty, _user.CurrentEmployee?.FullName ?? string.Empty);
            ShowNotice(T.Get("msgAdminModeOn"), PackIconLucideKind.ShieldCheck);
        }

        private void Theme_Click(object sender, RoutedEventArgs e)
        {
            App lApp = (App)Application.Current;
            lApp.Theme = lApp.Theme == AppTheme.Light ? AppTheme.Dark : AppTheme.Light;
            icoTheme.Kind = lApp.Theme == AppTheme.Light ? PackIconLucideKind.Moon : PackIconLucideKind.Sun;
        }

        private void Minimize_Click(object sender, RoutedEventArgs e) => SystemCommands.MinimizeWindow(this);

        private void Maximize_Click(object sender, RoutedEventArgs e) => WindowFrame.ToggleMaximize(this);

        private void Close_Click(object sender, RoutedEventArgs e) => Close();
    }
}
