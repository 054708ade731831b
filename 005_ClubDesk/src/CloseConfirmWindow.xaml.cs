using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Bevestiging bij het afsluiten van de app — gewone dialoog in huisstijl.
    /// </summary>
    public partial class CloseConfirmWindow : Window
    {
        public CloseConfirmWindow()
        {
            InitializeComponent();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;   // annuleren: terug naar de app
        }

        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;    // bevestigen: app sluit
        }

        /// <summary>True als de gebruiker wil afsluiten. Zijn er geparkeerde orders, dan wordt eerst
        /// gewaarschuwd dat die verloren gaan; daarna volgt de gewone bevestiging.</summary>
        public static bool Ask(Window owner)
        {
            DebugLog.Method("geparkeerd " + ParkedOrders.Items.Count);

            // geparkeerde orders gaan bij het sluiten verloren — eerst bevestigen
            if (ParkedOrders.Items.Count > 0 && !ConfirmWindow.Ask(
                    owner != null && owner.IsVisible ? owner : null,
                    T.Get("lblParkedOrders"),
                    T.Get("msgParkedOrdersLost", ParkedOrders.Items.Count),
                    T.Get("lblCloseApp"), "Annuleren", "\uE1A2", "Warn"))
            {
                return false;
            }

            var window = new CloseConfirmWindow();
            // Owner is set only for a visible owner.
            if (owner != null && owner.IsVisible)
            {
                window.Owner = owner;
            }
            // Closing the window without a button gives a null DialogResult, which counts as "do
            // not close".
            return window.ShowDialog() == true;
        }
    }
}
