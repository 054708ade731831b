using System;
using System.Windows;
using System.Windows.Threading;

namespace Club_Desk
{
    /// <summary>
    /// Een klein venster in de baliestijl dat aangeeft
    /// dat er nog een kaart in de lezer zit.
    /// </summary>
    public partial class EidPresentWindow : Window
    {
        bool _closing;
        readonly DispatcherTimer _poll;

        /// <summary>
        /// Toont het venster als er nog een kaart in de lezer zit. Geeft true terug als
        /// <paramref name="aAction"/> tegengehouden moet worden (geannuleerd), false als de kaart
        /// weg is of er geen was.
        /// </summary>
        internal static bool Blocks(Window aOwner, string aAction)
        {
            if (!EidPresence.CardPresent) return false;
            DebugLog.Method($"{aAction} geblokkeerd: kaart zit nog in de lezer");
            var dlg = new EidPresentWindow(aAction);
            if (aOwner != null && aOwner.IsVisible) dlg.Owner = aOwner;
            // Only true means the card was removed; Cancel or closing the window gives false or
            // null, and the action is blocked.
            bool ok = dlg.ShowDialog() == true;
            DebugLog.Info("eID-blokkade: " + (ok ? "kaart verwijderd, actie gaat door" : "geannuleerd"), "Scanner");
            return !ok;
        }

        internal EidPresentWindow(string aAction)
        {
            InitializeComponent();
            lblAction.Text = T.Get("msgEidBlocksAction", aAction ?? string.Empty);

            EidPresence.PresenceChanged += OnPresenceChanged;
            // Own timer as a backup for the event: CardPresent can go false through StaleMs
            // without PresenceChanged firing.
            _poll = new DispatcherTimer(DispatcherPriority.Normal) { Interval = TimeSpan.FromMilliseconds(250) };
            _poll.Tick += (s, e) => { if (!EidPresence.CardPresent) Finish(true); };
            _poll.Start();
            // De kaart kan al weg zijn voordat het venster geladen is; dan meteen doorgaan.
            Loaded += (s, e) => { if (!EidPresence.CardPresent) Finish(true); };
            // Unsubscribing on close keeps the static event from holding closed windows.
            Closed += (s, e) => { EidPresence.PresenceChanged -= OnPresenceChanged; try { _poll.Stop(); } catch { } };
        }

        void OnPresenceChanged(bool aPresent) { if (!aPresent) Finish(true); }

        void Cancel_Click(object sender, RoutedEventArgs e) => Finish(false);

        void Finish(bool aRemoved)
        {
            // The timer, the event and Loaded can all fire; only the first result counts.
            if (_closing) return;
            _closing = true;
            try { _poll.Stop(); } catch { }
            // Als modaal venster volstaat het resultaat; anders gewoon sluiten.
            try { DialogResult = aRemoved; }
            catch (InvalidOperationException) { Close(); }
        }
    }
}
