/*
 * Shows the identity read from an inserted identity card and lets the staff member pick one
 * action, which the caller reads from Choice after the dialog closes. Each constructor or static
 * factory first fills the shared identity fields through FillIdentity. It then sets the scenario
 * text and makes visible only the buttons for actions that fit the situation. Every button handler
 * ends in Close(EidChoice), which stores the choice and sets DialogResult to true for anything
 * other than Cancel. The window itself only displays the data, and the caller decides what to do
 * with the chosen action.
 */
using Drabezo.Utilities.Beid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace Club_Desk
{
    /// <summary>Keuze van de medewerker na het lezen van de identiteitskaart.</summary>
    public enum EidChoice { Cancel, OpenMatched, CreateNew, UpdateCurrent, Merge, AddAsGuest }

    /// <summary>
    /// Toont wat er op de geïnserteerde identiteitskaart staat (Belgische eID) en
    /// scenario-afhankelijke acties. De gelezen identiteit wordt NOOIT automatisch
    /// opgeslagen — pas na expliciete keuze wordt iets gewijzigd.
    /// </summary>
    public partial class EidWindow : Window
    {
        /// <summary>
        /// The buttons depend on which of the two names are non-blank. A match gets Open, plus
        /// Merge when a current customer is also open. No match gets Create, plus Update when a
        /// current customer is open. With neither name, Create is the only one of these buttons
        /// shown.
        /// </summary>
        internal EidWindow(EidData eid, string matchedName, string currentName)
        {
            InitializeComponent();
            FillIdentity(eid);

            bool hasMatch = !string.IsNullOrWhiteSpace(matchedName);
            bool hasCurrent = !string.IsNullOrWhiteSpace(currentName);

            if (hasMatch)
            {
                lblScenario.Text = T.Get("msgCardBelongsToExistingCustomer");
                lblOpenTitle.Text = matchedName + " openen";
                btnOpen.Visibility = Visibility.Visible;
            }
            else
            {
                lblScenario.Text = hasCurrent
                    ? "Onbekende kaart — nieuwe klant of huidige bijwerken?"
                    : "Onbekende kaart — nieuwe klant aanmaken?";
                btnCreate.Visibility = Visibility.Visible;
            }

            // Update is offered only when the card matched nobody; when both names are present,
            // Merge is shown instead.
            if (hasCurrent && !hasMatch)
            {
                lblUpdateTitle.Text = T.Get("msgUpdateCurrentCustomerName", currentName, "", "");
                btnUpdate.Visibility = Visibility.Visible;
            }

            if (hasMatch && hasCurrent)
            {
                lblMergeTitle.Text = T.Get("msgMergeInto", matchedName, currentName, "");
                btnMerge.Visibility = Visibility.Visible;
            }
        }

        /// <summary>Geopende klant → optie de gegevens van de kaart op de geopende fiche te zetten.</summary>
        internal EidWindow(EidData eid, string memberName, bool updatePrompt)
        {
            InitializeComponent();
            FillIdentity(eid);
            lblScenario.Text = T.Get("msgUpdateDataFromCard", memberName, "", "");
            lblUpdateTitle.Text = T.Get("msgYesUpdateData");
            btnUpdate.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Bare constructor used by the static factories, which set the scenario text and the
        /// visible buttons on the returned instance themselves.
        /// </summary>
        private EidWindow(EidData eid)
        {
            InitializeComponent();
            FillIdentity(eid);
        }

        /// <summary>E-ID hoort bij het geopende lid → deze fiche bijwerken uit de kaart? Gewijzigde velden worden apart getoond.</summary>
        internal static EidWindow ForUpdate(EidData eid, string aMemberName, IEnumerable<EidDispatch.EidChange> aChanges)
        {
            var w = new EidWindow(eid);
            // A null change list is treated as empty, so the changes panel stays hidden and only
            // the update prompt shows.
            var changes = (aChanges ?? Enumerable.Empty<EidDispatch.EidChange>()).ToList();
            w.lblScenario.Text = T.Get("msgUpdateFicheFromCardAsk", aMemberName, "", "");
            w.lblUpdateTitle.Text = T.Get("lblYesUpdateFiche", aMemberName, "", "");
            w.btnUpdate.Visibility = Visibility.Visible;
            // The panel is bound and shown only when there is at least one changed field to list.
            if (changes.Count > 0)
            {
                w.icChanges.ItemsSource = changes;
                w.pnlChanges.Visibility = Visibility.Visible;
            }
            return w;
        }

        /// <summary>E-ID hoort bij een ANDERE klant → knop om die fiche te openen.</summary>
        internal static EidWindow ForOwnedByOther(EidData eid, string aOtherName)
        {
            var w = new EidWindow(eid);
            w.lblScenario.Text = T.Get("msgCardBelongsToOther", aOtherName, "", "");
            w.lblOpenTitle.Text = T.Get("lblOpenFicheOf", aOtherName, "", "");
            w.btnOpen.Visibility = Visibility.Visible;
            return w;
        }

        /// <summary>Afwijkende kaarthouder (bv. minderjarige) → toevoegen als gast op de geopende fiche.</summary>
        internal static EidWindow ForGuest(EidData eid, string aHostName, string aKnownName)
        {
            var w = new EidWindow(eid);
            // A known card holder gets a text about updating that customer from the card and an
            // unknown one a text about creating one; in both cases the only action offered is
            // AddAsGuest.
            var known = !string.IsNullOrWhiteSpace(aKnownName);
            w.lblScenario.Text = known
                ? T.Get("msgEidKnownCustomer", aKnownName, "", "")
                : T.Get("msgEidUnknownCustomer");
            w.lblGuestTitle.Text = T.Get("lblAddAsGuestTo", aHostName, "", "");
            w.lblGuestSub.Text = known ? T.Get("msgGuestUpdateFromEid") : T.Get("msgGuestCreateFromEid");
            w.btnGuest.Visibility = Visibility.Visible;
            return w;
        }

        private void FillIdentity(EidData eid)
        {
            // Weergave-only — nooit loggen (privacy).
            lblName.Text = eid.FullName;
            // The initials stay visible unless ShowPhoto manages to load a photo, which then
            // replaces them.
            lblInitials.Text = Initials(eid.FullName);
            lblNid.Text = FormatNid(eid.NationalId);
            // In a custom format, "/" is replaced by the current culture's date separator, so the
            // shown separator can differ from a slash.
            lblBirth.Text = eid.BirthDate.ToString("dd/MM/yyyy");
            // Street and "zip city" are joined with a comma and blank parts are dropped. For
            // example, Address "Main 1" with empty Zip and City gives just "Main 1", because " "
            // trims to an empty string and is filtered out.
            lblAddr.Text = string.Join(", ", new[] { eid.Address, (eid.Zip + " " + eid.City).Trim() }
                .Where(s => !string.IsNullOrWhiteSpace(s)));
            ShowPhoto(eid.Photo);
        }

        private void ShowPhoto(byte[] photo)
        {
            // A missing or empty photo returns early and leaves the initials in place.
            if (photo == null || photo.Length == 0) return;
            try
            {
                var img = new BitmapImage();
                using (var ms = new System.IO.MemoryStream(photo))
                {
                    img.BeginInit();
                    // OnLoad reads the whole image while the stream is still open, so disposing
                    // the MemoryStream after EndInit keeps the picture. Freeze makes the bitmap
                    // read-only and usable from other threads.
                    img.CacheOption = BitmapCacheOption.OnLoad;
                    img.StreamSource = ms;
                    img.EndInit();
                    img.Freeze();
                }
                imgPhoto.Source = img;
                imgPhoto.Visibility = Visibility.Visible;
                lblInitials.Visibility = Visibility.Collapsed;
            }
            catch { /* foto niet beschikbaar → initialen blijven staan */ }
        }

        private void Open_Click(object sender, RoutedEventArgs e) => Close(EidChoice.OpenMatched);
        private void Create_Click(object sender, RoutedEventArgs e) => Close(EidChoice.CreateNew);
        private void Update_Click(object sender, RoutedEventArgs e) => Close(EidChoice.UpdateCurrent);
        private void Merge_Click(object sender, RoutedEventArgs e) => Close(EidChoice.Merge);
        private void Guest_Click(object sender, RoutedEventArgs e) => Close(EidChoice.AddAsGuest);
        private void Cancel_Click(object sender, RoutedEventArgs e) => Close(EidChoice.Cancel);

        /// <summary>
        /// Setting DialogResult closes a window shown with ShowDialog. On a window shown any other
        /// way it throws InvalidOperationException, and the plain Window.Close is used instead, so
        /// Choice is set either way.
        /// </summary>
        private void Close(EidChoice choice)
        {
            Choice = choice;
            try { DialogResult = choice != EidChoice.Cancel; } catch (InvalidOperationException) { Close(); }
        }

        /// <summary>
        /// Defaults to Cancel, so a window closed without pressing any button reports Cancel.
        /// </summary>
        internal EidChoice Choice { get; private set; } = EidChoice.Cancel;

        /// <summary>
        /// An 11-character number is grouped as 2.2.2-3.2, so "12345678901" becomes
        /// "12.34.56-789.01". Null or any other length is returned unchanged.
        /// </summary>
        private static string FormatNid(string nid)
        {
            return nid != null && nid.Length == 11
                ? nid.Substring(0, 2) + "." + nid.Substring(2, 2) + "." + nid.Substring(4, 2) + "-" + nid.Substring(6, 3) + "." + nid.Substring(9, 2)
                : nid;
        }

        /// <summary>
        /// Takes the first letters of the first two space-separated words, so "ab cd ef" gives
        /// "AB". A single word gives its first letter, and a blank name gives "?".
        /// </summary>
        private static string Initials(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return "?";
            var parts = name.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2) return name.Substring(0, 1).ToUpperInvariant();
            return (parts[0].Substring(0, 1) + parts[1].Substring(0, 1)).ToUpperInvariant();
        }
    }
}
