/*
 * Shows a message naming the database server of the application's connected user and closes its
 * host window, which is held in Tag. The window closes either after a 3-second DispatcherTimer
 * tick or when the close button is clicked. Both paths stop the timer and null it first, so the
 * timer does not keep running once the message is dismissed.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace Club_BarTender_Wpf.Views
{
    public partial class ConnectionLostFormUserControl : BaseUserControl
    {
        private DispatcherTimer _timer;

        public ConnectionLostFormUserControl()
        {
            InitializeComponent();

            // Ambil nama server database dari user yang terhubung
            App app = (App)Application.Current;
            // Application.Current is cast to App to read ConnectedUser.DatabaseServer; the cast
            // throws if the running application is not an App.
            MessageText.Text = "Connection lost to " + app.ConnectedUser.DatabaseServer;

            _timer = new DispatcherTimer
            {
                Interval = TimeSpan.FromSeconds(3)
            };
            // The timer starts as soon as the control is constructed, so the 3 seconds count from
            // creation, not from when it is shown.
            _timer.Tick += Timer_Tick;
            _timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (_timer != null)
                {
                    // Stopping the timer first makes this tick the only one; nulling it lets
                    // btnClose_Click and later ticks skip the stop.
                    _timer.Stop();
                    _timer = null;
                }
                if (this.Tag != null)
                {
                    Window window = this.Tag as Window;
                    window?.Close();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(Timer_Tick));
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stop timer when user manually closes
                if (_timer != null)
                {
                    _timer.Stop();
                    _timer = null;
                }
                if (this.Tag != null)
                {
                    Window window = this.Tag as Window;
                    window?.Close();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(btnClose_Click));
            }
        }
    }
}
