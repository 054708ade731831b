using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using Newtonsoft.Json;
using static Drabezo.TorveNo.BusinessLayer.BusinessModels;

namespace TorveNo
{
    /// <summary>
    /// The check-in desk: a scanned or typed code checks the member in (or out), the card shows the result and the
    /// list holds today's check-ins, kept live through the check-in hub and the messages the main window passes on.
    /// </summary>
    public partial class CheckInWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly ClientSettings _settings;
        private readonly CheckInHubConnection _hub;
        private readonly System.Windows.Threading.DispatcherTimer _refreshTimer = new System.Windows.Threading.DispatcherTimer();
        private List<string> _names = new List<string>();
        private int _typedLength;
        private bool _completing;

        public CheckInViewModel Vm { get; }

        /// <summary>A member to open beside the check-in (double click on a row, or a check-in in 'only check' mode).</summary>
        public event Action<int> OpenMemberAlongside;

        /// <summary>A member was checked in here.</summary>
        public event Action<Member> MemberCheckedIn;

        /// <summary>Offers a scanned code to the bar as an article first; true when the bar took it.</summary>
        public Func<string, bool> BarArticle
        {
            get => Vm.BarArticle;
            set => Vm.BarArticle = value;
        }

        public CheckInWindow(ConnectedUser aUser)
        {
            InitializeComponent();
            _user = aUser;
            _settings = (Application.Current as App)?.ClientSettings;
            Vm = new CheckInViewModel(aUser, _settings);
            Vm.Ask = aText => MessageDialog.Ask(this, aText);
            Vm.Warn = aText => MessageDialog.Warn(this, aText);
            Vm.ChooseSubscription = (aMember, aChoices) => CheckInChooseWindow.Choose(this, _user, aMember, aChoices);
            Vm.ShowMemberFile = aMember => MemberFileWindow.ShowAfterCheckIn(this, _user, _settings, aMember);
            Vm.OpenMember = aId => OpenMemberAlongside?.Invoke(aId);
            Vm.StartTester = () => new CheckInTester(Vm).Start();
            Vm.MemberCheckedIn += aMember => MemberCheckedIn?.Invoke(aMember);
            // "Enkel geweigerd" toont alleen de geweigerde scans van vandaag.
            Vm.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName != nameof(CheckInViewModel.OnlyRefused)) return;
                System.Windows.Data.CollectionViewSource.GetDefaultView(Vm.Rows).Filter =
                    Vm.OnlyRefused ? (o => (o as CheckInRowVm)?.IsRefused == true) : (Predicate<object>)null;
            };
            // Een gewijzigde lijst: de filter opnieuw toepassen en de laatste scan in beeld.
            Vm.RowsChanged += () =>
            {
                if (Vm.OnlyRefused) System.Windows.Data.CollectionViewSource.GetDefaultView(Vm.Rows).Refresh();
                if (grid.Items.Count > 0) grid.ScrollIntoView(grid.Items[grid.Items.Count - 1]);
            };
            DataContext = Vm;

            btnGateIn.Content = T.Or("btnOpenGate", "Poort open");
            btnGateOut.Content = T.Or("btnOpenGateOut", "Uitgang open");
            chkPlaySound.Content = T.Or("lblCheckInSound", "Geluid");
            chkOnlyCheck.Content = T.Or("lblCheckInOnlyCheck", "Enkel controle");
            chkHideCode.Content = T.Or("lblCheckInHideCode", "Code verbergen");
            string[] lHeaders = { T.Or("lblTime", "Tijd"), T.Or("lblName", "Naam"), T.Or("lblMessage", "Bericht"),
                T.Or("lblSubscription", "Abonnement"), T.Or("lblCheckOut", "Uitgecheckt"), T.Or("lblLocation", "Locatie") };
            for (int i = 0; i < lHeaders.Length; i++) grid.Columns[i].Header = lHeaders[i];

            _hub = new CheckInHubConnection(OnHubMessage);
            _refreshTimer.Tick += async (s, e) => await Vm.LoadHistoryAsync();
            Loaded += async (s, e) =>
            {
                await Vm.LoadHistoryAsync();
                RestartLive();
                txtCode.Focus();
                if (Vm.AutoRefreshSeconds > 0)
                {
                    _refreshTimer.Interval = TimeSpan.FromSeconds(Vm.AutoRefreshSeconds);
                    _refreshTimer.Start();
                }
                _names = await Vm.LoadNamesAsync();
            };
            Closed += (s, e) => { _refreshTimer.Stop(); _hub.Dispose(); };
        }

        private void Code_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Enter) return;
            e.Handled = true;
            string lCode = txtCode.Text.Trim();
            txtCode.Clear();
            if (lCode.Length == 0) return;
            bool lOpen = Vm.CheckIn(lCode, false, out bool lCheckedOut, true);
            Vm.AfterScan(lOpen, lCheckedOut);
        }

        /// <summary>Vult een getypte naam aan met de eerste lidnaam die ermee begint; wissen vult niet aan.</summary>
        private void Code_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_completing) return;
            string lText = txtCode.Text;
            bool lGrew = lText.Length > _typedLength;
            _typedLength = lText.Length;
            if (!lGrew || Vm.HideCode || lText.Length < 2 || char.IsDigit(lText[0]) || txtCode.CaretIndex != lText.Length) return;
            string lName = _names.FirstOrDefault(n => n.StartsWith(lText, StringComparison.CurrentCultureIgnoreCase));
            if (lName == null || lName.Length == lText.Length) return;
            _completing = true;
            txtCode.Text = lText + lName.Substring(lText.Length);
            txtCode.Select(lText.Length, lName.Length - lText.Length);
            _completing = false;
        }

        private async void GateIn_Click(object sender, RoutedEventArgs e) => await Vm.OpenGateInAsync();

        private void GateOut_Click(object sender, RoutedEventArgs e) => Vm.OpenGateOut();

        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (grid.SelectedItem is CheckInRowVm lRow) Vm.ShowMember(lRow);
        }

        private void Grid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (grid.SelectedItem is CheckInRowVm lRow && lRow.MemberId > 0) OpenMemberAlongside?.Invoke(lRow.MemberId);
        }

        private async void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Delete || !Vm.CanDelete || grid.SelectedItems.Count == 0) return;
            e.Handled = true;
            if (!MessageDialog.Ask(this, T.Or("msgDeleteSelected", "Geselecteerde regels verwijderen?"))) return;
            await Vm.DeleteAsync(grid.SelectedItems.OfType<CheckInRowVm>().ToList());
        }

        /// <summary>A check-in made elsewhere (another point, the tablet): into the list, and on the card when asked.</summary>
        public async void AddRemoteCheckIn(int aMemberId, string aMessage, int aResultId, bool aShowCard, bool aPrintReservations)
        {
            Member lMember = aShowCard ? Vm.ShowRemote(aMemberId, (CheckInResultType)aResultId, aMessage) : null;
            await Vm.LoadHistoryAsync();
            if (aPrintReservations && aMemberId > 0)
                PrintReservations(lMember ?? new Member(_user, aMemberId, false, 0));
        }

        /// <summary>Prints the reservations of the member of check-in aSequenceNo, shown on the card.</summary>
        public async void CheckInAndPrintReservations(int aSequenceNo)
        {
            await Vm.LoadHistoryAsync();
            CheckInRowVm lRow = Vm.Rows.FirstOrDefault(r => r.SequenceNo == aSequenceNo);
            if (lRow == null || lRow.MemberId <= 0) return;
            Member lMember = Vm.ShowRemote(lRow.MemberId, (CheckInResultType)lRow.Status, lRow.Message);
            if (lMember != null) PrintReservations(lMember);
        }

        private void PrintReservations(Member aMember)
        {
            try { CheckInTickets.PrintReservations(_user, _settings, Vm.Point, aMember); }
            catch (Exception ex) { DebugLog.Warn("print reservations: " + ex.Message, "CheckIn"); }
        }

        /// <summary>A finger was recognised as member aMemberId: check in (or out); true when the gate may open.</summary>
        public bool CheckInFromFinger(int aMemberId, out bool aCheckedOut)
        {
            return Vm.CheckIn(aMemberId.ToString(), false, out aCheckedOut);
        }

        public void CheckOutFromFinger(int aMemberId) => Vm.CheckOut(aMemberId);

        /// <summary>The member was checked out elsewhere: only the list follows.</summary>
        public void CheckedOutFromOutside(int aMemberId)
        {
            DateTime lNow = _user.Now;
            foreach (CheckInRowVm lRow in Vm.Rows.Where(r => r.MemberId == aMemberId && !r.CheckOut.HasValue))
                lRow.CheckOut = lNow;
        }

        public void RefreshAccess() => Vm.RefreshAccess();

        public void ReloadAndShowLast() => _ = Vm.ReloadAndShowLastAsync();

        public void ReloadFromOutside() => _ = Vm.LoadHistoryAsync();

        /// <summary>(Re)connects the live check-ins of the current club.</summary>
        public void RestartLive() => _hub.Start(_user, _user.CurrentClub?.Id ?? 0);

        public void BringToFront()
        {
            if (WindowState == WindowState.Minimized) WindowState = WindowState.Normal;
            Show();
            Activate();
            txtCode.Focus();
        }

        private void OnHubMessage(string aJson)
        {
            CheckInResultModel lModel;
            try { lModel = JsonConvert.DeserializeObject<CheckInResultModel>(aJson); }
            catch (Exception ex) { DebugLog.Warn("hub: " + ex.Message, "CheckIn"); return; }
            if (lModel == null || lModel.Type == "EMPLOYEE") return;
            Dispatcher.BeginInvoke(new Action(() => Vm.AddHubCheckIn(lModel.Id, lModel.CheckInMessage, (int)lModel.CheckInResultId,
                lModel.FullName, lModel.SequenceNo, lModel.CheckInPointId, lModel.Subscription)));
        }
    }
}
