using System;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Leads dashboard screen: loads the data on first show, can be refreshed, and can produce a
    /// printable handout of what is shown.
    /// </summary>
    public partial class LeadsDashboardView : UserControl
    {
        private readonly ConnectedUser _user;
        private bool _makingHandout;

        public LeadsDashboardViewModel Vm { get; }

        public LeadsDashboardView(ConnectedUser aUser)
        {
            InitializeComponent();
            _user = aUser;
            Vm = new LeadsDashboardViewModel(aUser);
            DataContext = Vm;

            string lHours = T.Or("lblHoursShort", "{0} u");

            // Charts are redrawn on every data change, first load and refresh alike; the hours
            // format is read once when the screen is built.
            Vm.ChartsChanged += () =>
            {
                newLeadsChart.SetData(Vm.NewLeadsLabels, Vm.NewLeadsValues, v => v.ToString("N0"), null);
                firstActionChart.SetData(Vm.FirstActionLabels, Vm.FirstActionValues,
                    v => string.Format(lHours, v.ToString("0.#")), null);
            };

            Loaded += FirstLoad;
        }

        private async void FirstLoad(object sender, RoutedEventArgs e)
        {
            // Unsubscribes so that showing the screen again does not reload it; refreshing is left
            // to the button.
            Loaded -= FirstLoad;
            if (!Vm.IsLoaded) await Vm.LoadAsync();
        }

        private async void Refresh_Click(object sender, RoutedEventArgs e) =>
            await Vm.LoadAsync();

        /// <summary>
        /// Opens the printable handout (<see cref="LeadsDashboardHandout"/>) of the loaded data. Ignored while the
        /// data is not loaded yet, is being loaded, or a handout is already being made.
        /// </summary>
        private async void Handout_Click(object sender, RoutedEventArgs e)
        {
            // Clicks are ignored until the data is loaded, while it is loading, and while a
            // handout is already open, so a handout never shows half-loaded data and only one
            // opens at a time.
            if (!Vm.IsLoaded || Vm.IsBusy || _makingHandout) return;

            _makingHandout = true;
            try
            {
                await DashboardHandout.OpenAsync(Window.GetWindow(this), _user,
                    LeadsDashboardHandout.ReportName, () => LeadsDashboardHandout.BuildHtml(_user, Vm));
            }
            finally { _makingHandout = false; }
        }
    }
}
