/*
 * Hosts a subscription dashboard as a WPF control: it creates a view model for the given user,
 * binds it as DataContext and redraws the two charts whenever the view model raises ChartsChanged.
 * Data loads once on the first Loaded event, and again on a Refresh click or a Reload call. The
 * handout button builds an HTML report from the current view model and blocks overlapping
 * requests.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    public partial class SubscriptionDashboardView : UserControl
    {
        /// <summary>
        /// Returns true for anything other than boolean true, including null; Upper returns null
        /// for non-strings; ZeroToVis shows only for an int 0, so 3 or a boxed long 0 collapse.
        /// </summary>
        public static readonly IValueConverter Not = new FuncConverter(v => !(v is bool b && b));
        public static readonly IValueConverter Upper = new FuncConverter(v => (v as string)?.ToUpper());
        public static readonly IValueConverter ZeroToVis = new FuncConverter(v =>
            (v is int n && n == 0) ? Visibility.Visible : Visibility.Collapsed);

        /// <summary>
        /// One-way only: ConvertBack throws, so bindings using these converters must not write
        /// back.
        /// </summary>
        private sealed class FuncConverter : IValueConverter
        {
            private readonly Func<object, object> _f;
            public FuncConverter(Func<object, object> f) { _f = f; }
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => _f(value);
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
                => throw new NotSupportedException();
        }

        private readonly ConnectedUser _user;
        private bool _makingHandout;
        public SubscriptionDashboardViewModel Vm { get; }

        public SubscriptionDashboardView(ConnectedUser aUser)
        {
            InitializeComponent();
            _user = aUser;
            Vm = new SubscriptionDashboardViewModel(aUser);
            this.DataContext = Vm;
            // Day labels replace "{0}" with the value rounded to no decimals, e.g. 4.6 becomes "5
            // d" with the fallback.
            string lDays = T.Or("lblDaysShort", "{0} d");
            Vm.ChartsChanged += () => {
                durationChart.SetData(Vm.DurationChartLabels, Vm.DurationChartValues, v => lDays.Replace("{0}", v.ToString("0")), Vm.DurationChartTips);
                billedChart.SetData(Vm.BilledChartLabels, Vm.BilledChartValues, v => Vm.CurrencySymbol + " " + v.ToString("N2"), Vm.BilledChartTips);
            };
            this.Loaded += FirstLoad;
        }
        private async void FirstLoad(object sender, RoutedEventArgs e)
        {
            if (Vm.IsLoaded || Vm.IsBusy) return;
            // Detached before the await, so a Loaded raised during the load cannot start a second
            // one.
            this.Loaded -= FirstLoad;
            await Vm.LoadAsync();
        }
        public async void Reload() => await Vm.LoadAsync();

        private async void Refresh_Click(object sender, RoutedEventArgs e) => await Vm.LoadAsync();

        private async void Handout_Click(object sender, RoutedEventArgs e)
        {
            if (!Vm.IsLoaded || Vm.IsBusy) return;
            // Blocks a second click while the first handout is awaited; finally clears the flag
            // even if OpenAsync throws.
            if (_makingHandout) return;
            _makingHandout = true;
            // The HTML is passed as a delegate, so it is built only if and when OpenAsync invokes
            // it.
            try { await DashboardHandout.OpenAsync(Window.GetWindow(this), _user, SubscriptionDashboardHandout.ReportName, () => SubscriptionDashboardHandout.BuildHtml(_user, Vm)); }
            finally { _makingHandout = false; }
        }
    }
}
