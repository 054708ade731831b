/*
 * Binds the orders screen to OrdersViewModel and, outside preview, refreshes it on a 30-second
 * DispatcherTimer only while the screen is visible. Becoming visible triggers an immediate refresh
 * before the timer starts, and hiding or unloading stops it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>Bestellingen-scherm; ververst elke 30 s zolang het zichtbaar is.</summary>
    public partial class OrdersView : UserControl, IReloadableScreen
    {
        private readonly OrdersViewModel _vm;
        private readonly DispatcherTimer _pollTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(30) };

        public OrdersView()
        {
            InitializeComponent();
            ConnectedUser? cu = ((App)App.Current)?.ConnectedUser;
            bool preview = App.UiPreview || cu == null;
            _vm = new OrdersViewModel(cu, preview);
            // Notify may be raised off the UI thread; Dispatcher.Invoke shows the toast on the
            // hosting MainWindow, or nothing when not hosted in one.
            _vm.Notify += m => Dispatcher.Invoke(() => (Window.GetWindow(this) as MainWindow)?.Toast(m));
            DataContext = _vm;
            if (!preview)
            {
                // elke 30 s verversen zolang het scherm zichtbaar is
                _pollTimer.Tick += (_, _) => _vm.RefreshFromTimer();
                IsVisibleChanged += OrdersView_IsVisibleChanged;
                // Stops polling when the control leaves the visual tree.
                Unloaded += (_, _) => _pollTimer.Stop();
            }
        }

        private void OrdersView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DebugLog.Method("visible " + e.NewValue, "OrdersView_IsVisibleChanged");
            if ((bool)e.NewValue)
            {
                // Refreshes at once rather than waiting for the first 30-second tick.
                _vm.RefreshFromTimer();
                _pollTimer.Start();
            }
            else _pollTimer.Stop();
        }

        /// <summary>App-breed verversen: meteen één ophaal-ronde.</summary>
        public void Reload()
        {
            DebugLog.Method(null, "Reload");
            // Errors are swallowed so an app-wide reload is not interrupted by this screen.
            try { _vm?.RefreshFromTimer(); } catch { }
        }
    }
}
