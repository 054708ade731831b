/*
 * Edits the company data of either a member or an employee in a modal dialog, with exactly one of
 * the two set through the Open overloads. Load fills the fields from that owner and enables Save
 * from the current employee's rights; only members get the bank account row. Every edit runs
 * SetButtons, which flags an invalid VAT number or Peppol id and enables Empty. The zip and city
 * fields fill each other from _user.Cities, and _zipBusy stops a loop between them. A VAT lookup
 * can fill the fields, the SEPA button opens the company's SEPA screen, and Save writes everything
 * through UpdateCompanyData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.Utilities.General;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorveNo
{
    /// <summary>Het bedrijf van een lid (of werkgever van een medewerker);
    /// de bankrekening en het mandaat van het bedrijf worden hier getoond en
    /// ingesteld via het SEPA-scherm.</summary>
    public partial class MemberCompanyWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        private readonly Member _member;
        private readonly Employee _employee;
        private bool _loading;
        /// <summary>
        /// Set while City_LostFocus writes the zip, so Zip_TextChanged does not replace the chosen
        /// city with the zip's first match.
        /// </summary>
        private bool _zipBusy;
        /// <summary>
        /// City names for the current zip, in _user.Cities order; they feed the count label and the
        /// zip menu.
        /// </summary>
        private List<string> _zips = new List<string>();

        /// <summary>True als er iets opgeslagen werd.</summary>
        public bool Saved { get; private set; }

        /// <summary>Het bedrijf van een lid.</summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, Member aMember)
        {
            if (aUser == null || aMember == null) return false;
            MemberCompanyWindow lDialog = new MemberCompanyWindow(aOwner, aUser, aMember, null);
            lDialog.ShowDialog();
            return lDialog.Saved;
        }

        /// <summary>Het bedrijf van een medewerker (als werkgever).</summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, Employee aEmployee)
        {
            if (aUser == null || aEmployee == null) return false;
            MemberCompanyWindow lDialog = new MemberCompanyWindow(aOwner, aUser, null, aEmployee);
            lDialog.ShowDialog();
            return lDialog.Saved;
        }

        /// <summary>
        /// Private, so only the Open overloads create it, each passing null for the other owner.
        /// </summary>
        private MemberCompanyWindow(Window aOwner, ConnectedUser aUser,
            Member aMember, Employee aEmployee)
        {
            InitializeComponent();
            Owner = aOwner;
            _user = aUser;
            _member = aMember;
            _employee = aEmployee;
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
            // Keyboard save respects the disabled button, so users without the right cannot save
            // this way.
            SaveRequested += () => { if (btnSave.IsEnabled) Save_Click(this, null); };
            CityAutoComplete.Attach(txtCity, aUser);
            Load();
            Loaded += (s, e) => { txtCompanyName.Focus(); txtCompanyName.CaretIndex = txtCompanyName.Text.Length; };
        }

        /// <summary>
        /// The logged-in employee, whose rights decide whether Save is enabled; with none, saving
        /// is off.
        /// </summary>
        private Employee Emp
        {
            get { return _user.CurrentEmployee; }
        }

        private void Load()
        {
            // While this is set, Field_TextChanged and City_TextChanged do nothing, and
            // Zip_TextChanged does not overwrite the loaded city.
            _loading = true;
            try
            {
                if (_member != null)
                {
                    Title = MemberHeader.WindowTitle(T.Or("lblCompany", "Bedrijf"), _member.FullName);
                    txtCompanyName.Text = _member.CompanyName;
                    txtVat.Text = _member.CompanyVAT;
                    txtZip.Text = _member.CompanyZip;
                    txtCity.Text = _member.CompanyCity;
                    txtStreet.Text = _member.CompanyAddress;
                    txtEmail.Text = _member.CompanyEmail;
                    // A member without a company account shows an empty Peppol id.
                    txtPeppolId.Text = _member.CompanyAccount?.PeppolId ?? string.Empty;
                    // het leden-wijzigen recht is hier ook voldoende
                    btnSave.IsEnabled = Emp?.AllowMemberUpdate ?? false;
                    ShowAccount();
                }
                else
                {
                    Title = MemberHeader.WindowTitle(T.Or("lblCompany", "Bedrijf"), _employee.FullName);
                    txtCompanyName.Text = _employee.CompanyName;
                    txtVat.Text = _employee.CompanyVAT;
                    txtZip.Text = _employee.CompanyZip;
                    txtCity.Text = _employee.CompanyCity;
                    txtStreet.Text = _employee.CompanyAddress;
                    txtEmail.Text = _employee.CompanyEmail;
                    txtPeppolId.Text = _employee.CompanyPeppolId;
                    btnSave.IsEnabled = Emp?.AllowEmployeeUpdate ?? false;
                    // Employees have no company account, so ShowAccount is not called and the row
                    // is hidden.
                    rowIban.Visibility = Visibility.Collapsed;
                }
            }
            finally { _loading = false; }
            // Run once here because the text handlers skipped it during loading.
            SetButtons();
        }

        private void SetButtons()
        {
            // The Peppol id does not count towards enabling Empty.
            btnEmpty.IsEnabled = txtVat.Text.Length + txtCompanyName.Text.Length
                + txtCity.Text.Length + txtZip.Text.Length + txtStreet.Text.Length
                + txtEmail.Text.Length > 0;
            // een ingevuld Peppol-id of btw-nummer dat niet klopt, wordt rood gemarkeerd
            txtPeppolId.Tag = (txtPeppolId.Text.Length > 0 && !Safe(delegate
                { return ClubUtilities.IsValidPeppolId(txtPeppolId.Text); }));
            // Safe turns a throwing validator into "invalid", so a non-empty value that makes the
            // check throw is flagged red.
            txtVat.Tag = (txtVat.Text.Length > 0 && !Safe(delegate
                { return ClubUtilities.IsValidVat(txtVat.Text); }));
        }
        private static bool Safe(Func<bool> aCheck)
        {
            try { return aCheck(); } catch { return false; }
        }

        // ---------------------------------------------------------------
        // Bankrekening en mandaat van het bedrijf
        // ---------------------------------------------------------------
        private void ShowAccount()
        {
            // An account without an IBAN shows the placeholder texts and no mandate.
            MemberCompanyAccountModel lAccount = _member?.CompanyAccount;
            string lIBAN = lAccount?.Iban ?? string.Empty;
            if (lIBAN.Trim().Length == 0)
            {
                txtIban.Text = T.Or("lblNoCompanyAccountYet", "Nog geen bedrijfsrekening");
                // A resource reference, so the colour follows later theme changes.
                txtIban.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
                txtMandate.Text = T.Or("lblCompanyAccountHelp", "De rekening en het mandaat stel je in via SEPA bedrijf.");
                return;
            }
            txtIban.Text = lIBAN;
            txtIban.SetResourceReference(TextBlock.ForegroundProperty,
                MemberSepaRules.IbanValid(lIBAN) ? "CardGridText" : "ChipRedText");
            // With the default labels and no mandate id or signature this reads "Mandaat -". A
            // signature date is added in dd/MM/yyyy form.
            string lMandate = string.IsNullOrEmpty(lAccount.MandateId) ? "-" : lAccount.MandateId;
            txtMandate.Text = T.Or("lblMandateShort", "Mandaat") + " " + lMandate
                + (lAccount.Signature.HasValue ? " · " + string.Format(
                    T.Or("lblSignedOn", "getekend {0}"), lAccount.Signature.Value.ToString("dd/MM/yyyy")) : string.Empty);
        }

        // ---------------------------------------------------------------
        // Knoppen
        // ---------------------------------------------------------------
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Field_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!_loading) SetButtons();
        }

        private void City_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_loading) return;
            // Typing clears the red mark; City_LostFocus sets it again when the name is unknown.
            txtCity.Tag = false;
            SetButtons();
        }

        /// <summary>De postcode kan meer dan één gemeente opleveren: eerste invullen,
        /// het aantal gemeentes staat naast het veld, de andere via dat knopje.</summary>
        private void Zip_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_zipBusy) return;
            string lZip = txtZip.Text;
            if (lZip.Length > 0)
            {
                _zips = CitiesOf(lZip);
                // Outside loading, the zip's first city replaces the city text; during loading the
                // stored city is kept.
                if (_zips.Count > 0 && !_loading) txtCity.Text = _zips[0];
                // onbekende postcode wordt rood gemarkeerd
                txtZip.Tag = (_zips.Count == 0);
                // The button shows whenever at least one city matches and the current employee has
                // AllowMemberUpdate.
                bool lMultiple = _zips.Count > 0 && (Emp?.AllowMemberUpdate ?? false);
                txtZipCount.Text = _zips.Count.ToString();
                btnZip.Visibility = lMultiple ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                _zips = new List<string>();
                txtZip.Tag = false;
                btnZip.Visibility = Visibility.Collapsed;
            }
            if (!_loading) SetButtons();
        }

        private List<string> CitiesOf(string aZip)
        {
            try
            {
                // Exact zip match. Any failure, such as a null city list, gives an empty list and
                // thus a red zip.
                return _user.Cities.Where(delegate(City c) { return c.Zip == aZip; })
                    .Select(delegate(City c) { return c.Name; }).ToList();
            }
            catch { return new List<string>(); }
        }

        /// <summary>Vrij getypte gemeente: de postcode invullen van de eerste gekende
        /// gemeente met die naam, bij voorkeur een met postcode.</summary>
        private void City_LostFocus(object sender, RoutedEventArgs e)
        {
            string lName = txtCity.Text;
            if (lName.Length == 0) return;
            City lCityHit;
            try
            {
                // The name match ignores case. A hit with a non-empty zip is preferred, otherwise
                // the first hit is used.
                List<City> lHits = _user.Cities.Where(delegate(City c)
                { return string.Equals(c.Name ?? string.Empty, lName, StringComparison.OrdinalIgnoreCase); }).ToList();
                lCityHit = lHits.FirstOrDefault(delegate(City c) { return !string.IsNullOrEmpty(c.Zip); })
                    ?? lHits.FirstOrDefault();
            }
            catch { lCityHit = null; }
            // An unknown name is flagged and the zip is left as it was.
            if (lCityHit == null) { txtCity.Tag = true; return; }
            _zipBusy = true;
            try
            {
                // The city text takes the list's spelling, so different casing is corrected.
                txtZip.Text = lCityHit.Zip ?? string.Empty;
                txtCity.Text = lCityHit.Name;
                txtCity.Tag = false;
                if (txtZip.Text.Length > 0)
                {
                    txtZip.Tag = false;
                    _zips = CitiesOf(txtZip.Text);
                    txtZipCount.Text = _zips.Count.ToString();
                }
            }
            finally { _zipBusy = false; }
            SetButtons();
        }

        private void ZipMenu_Click(object sender, RoutedEventArgs e)
        {
            // The menu is rebuilt from _zips on each click; lPicked gives each item its own name.
            ContextMenu lMenu = new ContextMenu { PlacementTarget = btnZip, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
            foreach (string lName in _zips)
            {
                MenuItem lItem = new MenuItem { Header = lName };
                string lPicked = lName;
                lItem.Click += (s, a) => { txtCity.Text = lPicked; SetButtons(); };
                lMenu.Items.Add(lItem);
            }
            // Opens only when there is at least one city.
            lMenu.IsOpen = lMenu.Items.Count > 0;
        }

        private async void CheckVat_Click(object sender, RoutedEventArgs e)
        {
            // Read before the await, so the lookup uses the value at the time of the click.
            string lVat = txtVat.Text;
            btnCheckVat.IsEnabled = false;
            Mouse.OverrideCursor = Cursors.Wait;
            CustomerModel lInfo;
            // The lookup runs off the UI thread. A thrown exception is logged and treated like a
            // failed lookup.
            try { lInfo = await Task.Run(delegate { return _user.InvoiceFactory.CheckVatNumber(lVat); }); }
            catch (Exception lException)
            {
                DebugLog.Warn("bedrijf: btw-nummer opzoeken: " + lException.Message, "Members");
                lInfo = null;
            }
            finally
            {
                Mouse.OverrideCursor = null;
                btnCheckVat.IsEnabled = true;
            }
            // het scherm kan intussen al dicht zijn
            if (!IsLoaded) return;
            if (lInfo != null && lInfo.Valid)
            {
                // Setting the zip fires Zip_TextChanged, which may insert the zip's first city;
                // the city from the response is written after it and wins.
                txtCompanyName.Text = lInfo.name ?? string.Empty;
                txtStreet.Text = ((lInfo.address?.street ?? string.Empty) + " "
                    + (lInfo.address?.number ?? string.Empty)).Trim();
                txtZip.Text = lInfo.address?.zip_code ?? string.Empty;
                txtCity.Text = lInfo.address?.city ?? string.Empty;
                // The VAT number is rebuilt as country code plus number.
                txtVat.Text = (lInfo.countryCode ?? string.Empty) + (lInfo.vatNumber ?? string.Empty);
            }
            else
            {
                // A failed lookup (null) gets the not-found message; only a flagged unavailable
                // register gets the other one.
                MessageDialog.Warn(this, lInfo?.Unavailable == true
                    ? T.Or("msgCompanyNbrRegisterUnavailable", "Het btw-register is momenteel niet bereikbaar, het nummer kon niet gecontroleerd worden. Probeer het straks opnieuw of geef de gegevens handmatig in.")
                    : T.Get("msgCompanyNbrNotFoundOrInvalid"));
            }
        }

        /// <summary>Opent het SEPA-scherm van het bedrijf van het lid.</summary>
        private void Sepa_Click(object sender, RoutedEventArgs e)
        {
            // Employees have no company SEPA data.
            if (_member == null) return;
            // Saved becomes true when the SEPA screen saved, so Open reports true even if this
            // dialog is then cancelled.
            if (CompanySepaWindow.Open(this, _user, _member)) Saved = true;
            // Refreshed whatever the SEPA screen returned.
            ShowAccount();
            SetButtons();
        }

        private void Empty_Click(object sender, RoutedEventArgs e)
        {
            // Each assignment fires its TextChanged handler; clearing the zip hides the zip
            // button.
            txtCompanyName.Text = string.Empty;
            txtVat.Text = string.Empty;
            txtCity.Text = string.Empty;
            txtZip.Text = string.Empty;
            txtStreet.Text = string.Empty;
            txtEmail.Text = string.Empty;
            txtPeppolId.Text = string.Empty;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // Only the member update receives the editor's name.
            string lUser = Emp?.FullName ?? string.Empty;
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                if (_member != null)
                {
                    // Red marks do not block saving: the values are written as they are.
                    _member.UpdateCompanyData(txtCompanyName.Text, txtVat.Text, txtStreet.Text,
                        txtZip.Text, txtCity.Text, txtEmail.Text, lUser, txtPeppolId.Text);
                }
                else
                {
                    _employee.UpdateCompanyData(txtCompanyName.Text, txtVat.Text, txtStreet.Text,
                        txtZip.Text, txtCity.Text, txtEmail.Text, txtPeppolId.Text);
                }
            }
            catch (Exception lException)
            {
                // Reset before the message so the warning does not show with the wait cursor.
                Mouse.OverrideCursor = null;
                DebugLog.Warn("bedrijfsgegevens opslaan: " + lException, "Members");
                MessageDialog.Warn(this, lException.Message);
                return;
            }
            finally { Mouse.OverrideCursor = null; }
            // Reached only after a successful update.
            Saved = true;
            Close();
        }
    }
}
