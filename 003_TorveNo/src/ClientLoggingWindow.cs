using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// The client log: which workstation started which application and version, from a chosen date on
    /// (ClientLoggings). Opened once; a second call brings the open window to the front.
    /// </summary>
    internal sealed class ClientLoggingWindow : Window
    {
        private static ClientLoggingWindow _open;

        private readonly ClientLoggings _logs;
        private readonly DatePicker _from = new DatePicker { SelectedDate = DateTime.Today, Width = 140 };
        private readonly DataGrid _grid = new DataGrid { AutoGenerateColumns = false, IsReadOnly = true, CanUserAddRows = false };

        public static void ShowSingle(Window aOwner, ConnectedUser aUser)
        {
            if (_open != null)
            {
                _open.Activate();
                return;
            }
            _open = new ClientLoggingWindow(aOwner, aUser);
            _open.Closed += (s, e) => _open = null;
            _open.Show();
        }

        private ClientLoggingWindow(Window aOwner, ConnectedUser aUser)
        {
            Owner = aOwner;
            Title = T.Or("lblClientLogging", "Logging werkposten");
            Width = 900;
            Height = 560;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            _logs = new ClientLoggings(aUser);

            Column(T.Or("lblDate", "Datum"), nameof(ClientLogging.CreatedOn), "dd/MM/yyyy HH:mm:ss");
            Column(T.Or("lblWorkstation", "Werkpost"), nameof(ClientLogging.ClientName));
            Column(T.Or("lblApplication", "Toepassing"), nameof(ClientLogging.Application));
            Column(T.Or("lblVersion", "Versie"), nameof(ClientLogging.Version));
            Column(T.Or("lblClub", "Club"), nameof(ClientLogging.OwnerId));
            Column(T.Or("lblPath", "Map"), nameof(ClientLogging.Path));

            var lRefresh = new Button { Content = T.Or("btnRefresh", "Vernieuwen"), Margin = new Thickness(8, 0, 0, 0), Padding = new Thickness(10, 2, 10, 2) };
            lRefresh.Click += (s, e) => Reload();
            _from.SelectedDateChanged += (s, e) => Reload();
            var lBar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(8) };
            lBar.Children.Add(new TextBlock { Text = T.Or("lblFrom", "Vanaf"), VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 8, 0) });
            lBar.Children.Add(_from);
            lBar.Children.Add(lRefresh);
            var lDock = new DockPanel();
            DockPanel.SetDock(lBar, Dock.Top);
            lDock.Children.Add(lBar);
            lDock.Children.Add(_grid);
            Content = lDock;
            Show(_logs);
        }

        private void Column(string aHeader, string aPath, string aFormat = null)
        {
            _grid.Columns.Add(new DataGridTextColumn { Header = aHeader, Binding = new Binding(aPath) { StringFormat = aFormat } });
        }

        private void Reload()
        {
            try
            {
                _logs.Refresh(_from.SelectedDate ?? DateTime.Today);
                Show(_logs);
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(this, ex.Message);
            }
        }

        private void Show(ClientLoggings aLogs)
        {
            _grid.ItemsSource = aLogs.OrderByDescending(l => l.CreatedOn).ToList();
        }
    }
}
