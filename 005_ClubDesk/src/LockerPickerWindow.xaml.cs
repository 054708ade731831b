/*
 * Lets the desk pick a locker from a grid of all club lockers. The lockers are loaded once in the
 * constructor into a collection bound to that grid. Clicking a free locker, clearing, or
 * cancelling sets SelectedLockerId and closes the window. The values are the locker id, 0 for
 * clear and -1 for cancel.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Kiest een locker voor de gast aan de kassa: een raster van alle clubkasten, de
    /// vrije aanklikken om toe te kennen. Bezette lockers zijn niet te kiezen.
    /// </summary>
    public partial class LockerPickerWindow : Window
    {
        public class LockerVm
        {
            public int LockerId { get; set; }
            public int Door { get; set; }
            public string Description { get; set; }
            public bool Free { get; set; }
            public string Occupant { get; set; }

            public string DoorLabel { get => T.Get("lblLockerNr", Door); }
            /// <summary>
            /// Free lockers show the free text; taken ones name the occupant when known, otherwise
            /// show the generic taken text.
            /// </summary>
            public string StatusText { get => Free ? T.Get("lblSpotFree") : (!string.IsNullOrEmpty(Occupant) ? T.Get("msgTakenBy", Occupant) : T.Get("lblTaken")); }
        }

        private readonly ObservableCollection<LockerVm> _rows = new ObservableCollection<LockerVm>();

        /// <summary>Gekozen locker-id; -1 bij annuleren, 0 = wissen.</summary>
        public int SelectedLockerId { get; private set; } = -1;

        internal LockerPickerWindow(ConnectedUser cu, bool canClear)
        {
            InitializeComponent();
            icLockers.ItemsSource = _rows;
            btnClear.Visibility = canClear ? Visibility.Visible : Visibility.Collapsed;
            Load(cu);
        }

        private void Load(ConnectedUser cu)
        {
            _rows.Clear();
            // Without a connection the grid stays empty and the empty label is shown.
            if (cu != null)
                foreach (var o in PosCheckinsLoader.ClubLockers(cu))
                    _rows.Add(new LockerVm { LockerId = o.LockerId, Door = o.Door, Description = o.Description,
                                             Free = o.Free, Occupant = o.OccupantName });
            lblEmpty.Visibility = _rows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Locker_Click(object sender, RoutedEventArgs e)
        {
            // Clicks on taken lockers are ignored and the window stays open.
            if ((sender as FrameworkElement)?.Tag is LockerVm l && l.Free)
            {
                SelectedLockerId = l.LockerId;
                Finish(true);
            }
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            SelectedLockerId = 0;
            Finish(true);
        }

        private void Cancel_Click(object sender, RoutedEventArgs e) { SelectedLockerId = -1; Finish(false); }

        private void Finish(bool ok)
        {
            // Setting DialogResult throws when the window was not opened with ShowDialog, so Close
            // is the fallback.
            try { DialogResult = ok; }
            // Niet als dialoog geopend — dan gewoon sluiten.
            catch (System.InvalidOperationException) { Close(); }
        }
    }
}
