/*
 * Collects billing details for one member and either creates the invoice or hands the details back
 * to the caller. The constructor prefills the fields from the member record. The VAT check button
 * can overwrite them with the company data returned for the entered number. OK validates the
 * input, normalises numeric Belgian VAT numbers and builds Details. It then closes straight away
 * when there is no connection or creation is deferred; otherwise it creates the invoice through
 * Details.Create. SetPaymentChoice, when called, reveals the pay-now or pay-later choice that
 * feeds Details.PayLater.
 */
using System;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using System.Windows;

namespace Club_Desk
{
    /// <summary>
    /// Factuurgegevens van het actieve lid: naam, adres, BTW. Bij een BTW-nummer haalt de
    /// BTW-controle de officiële bedrijfsgegevens op en vult de adresvelden. De aangemaakte
    /// factuur wordt na sluiten opgepikt via <see cref="CreatedInvoice"/>.
    /// </summary>
    public partial class InvoiceWindow : Window
    {
        private readonly ConnectedUser _cu;
        private readonly CheckinVm _member;
        /// <summary>
        /// When true, OK only fills Details and never creates an invoice.
        /// </summary>
        private readonly bool _deferred;

        /// <summary>De aangemaakte factuurdrager; null als aanmaken mislukt is.</summary>
        public Invoice CreatedInvoice { get; private set; }

        /// <summary>De ingevulde factuurgegevens — ook bij <see cref="_deferred"/>, wanneer
        /// <see cref="CreatedInvoice"/> leeg blijft en de aanmaak elders gebeurt.</summary>
        public InvoiceDetails Details { get; private set; }

        /// <summary>
        /// With no connection or no member, every field starts empty.
        /// </summary>
        public InvoiceWindow(ConnectedUser cu, CheckinVm member, bool aDeferred = false)
        {
            InitializeComponent();
            _cu = cu;
            _member = member;
            _deferred = aDeferred;
            Loaded += (s, e) => txtName.Focus();

            if (cu != null && member != null)
            {
                try
                {
                    // Any failure reading the member leaves the remaining fields as they are.
                    var mb = new Member(cu, member.MemberId, false, 0);
                    txtName.Text = mb.BillingName;
                    txtAddress.Text = mb.BillingAddress;
                    txtZip.Text = mb.BillingZip;
                    txtCity.Text = mb.BillingCity;
                    txtVat.Text = mb.CompanyVAT;
                    txtMail.Text = mb.BillingEmail;
                    // The member's full name becomes the reference only when it differs from the
                    // billing name; a difference in letter case alone leaves the reference empty.
                    if (!string.Equals(mb.BillingName, mb.FullName, StringComparison.OrdinalIgnoreCase))
                        txtRef.Text = mb.FullName;
                }
                catch
                {
                    // Ledengegevens niet beschikbaar — leeg laten.
                }
            }
        }

        /// <summary>Toont de betaalkeuze. <paramref name="aPayNowLabel"/>: de afrekenknop, of null —
        /// dan staat "later betalen" vast aangevinkt. <paramref name="aPayLaterPossible"/>: of het
        /// vinkje "later betalen" getoond wordt.</summary>
        public void SetPaymentChoice(string aPayNowLabel, bool aPayLaterPossible)
        {
            _payNowLabel = aPayNowLabel;
            lblPayment.Visibility = Visibility.Visible;
            pnlPayment.Visibility = Visibility.Visible;
            // A null or empty label means no pay-now option, so pay later is forced on and the
            // checkbox is disabled.
            bool payNow = !string.IsNullOrEmpty(aPayNowLabel);
            chkPayLater.IsChecked = !payNow;
            // The box is editable only with both a pay-now label and pay-later allowed; with a
            // label but pay-later not allowed it stays unchecked and hidden, so Details.PayLater
            // comes out false.
            chkPayLater.IsEnabled = payNow && aPayLaterPossible;
            chkPayLater.Visibility = aPayLaterPossible
                ? Visibility.Visible
                : Visibility.Collapsed;
            UpdatePayHint();
        }

        private void PayLater_Changed(object sender, RoutedEventArgs e) => UpdatePayHint();

        /// <summary>Eén duidelijke zin over wat er na OK gebeurt: nu afgerekend of open op de rekening.</summary>
        private void UpdatePayHint()
        {
            // Guard for a call that arrives before the hint label exists.
            if (lblPayHint == null)
                return;
            // A null pay-now label is shown as empty text in the hint.
            lblPayHint.Text = chkPayLater.IsChecked == true
                ? T.Get("msgInvoiceStaysOpen")
                : T.Get("msgInvoicePaidNowWith", _payNowLabel ?? string.Empty);
        }

        /// <summary>Label van de afrekenknop, voor de betaalhint.</summary>
        private string _payNowLabel;

        private void CheckVat_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _member?.MemberId + " · vat '" + (txtVat.Text ?? string.Empty).Trim() + "'");
            if (_cu == null)
                return;
            try
            {
                // Looks up the trimmed number; a null or invalid result shows an error and leaves
                // every field untouched.
                var customer = new InvoiceFactory(_cu, 1).CheckVatNumber((txtVat.Text ?? string.Empty).Trim());
                if (customer == null || !customer.Valid)
                {
                    Fail("BTW-nummer niet gevonden of ongeldig.");
                    return;
                }
                // Hides any error left from an earlier attempt.
                lblError.Visibility = Visibility.Collapsed;
                // Only non-blank values overwrite, so blanks in the returned data keep what was
                // typed.
                if (!string.IsNullOrWhiteSpace(customer.name))
                    txtName.Text = customer.name;
                if (!string.IsNullOrWhiteSpace(customer.vatNumber))
                    txtVat.Text = customer.vatNumber;
                if (customer.address != null)
                {
                    string street = (customer.address.street ?? string.Empty).Trim();
                    string number = (customer.address.number ?? string.Empty).Trim();
                    // Street and number are joined with a space, e.g. "Kerkstraat" and "12" become
                    // "Kerkstraat 12"; an empty street leaves the address field unchanged.
                    if (street.Length > 0)
                        txtAddress.Text = number.Length > 0 ? street + " " + number : street;
                    if (!string.IsNullOrWhiteSpace(customer.address.zip_code))
                        txtZip.Text = customer.address.zip_code;
                    if (!string.IsNullOrWhiteSpace(customer.address.city))
                        txtCity.Text = customer.address.city;
                }
            }
            catch (Exception ex)
            {
                // Lookup exceptions are shown with their message; the fields keep their current
                // values.
                Fail("BTW-controle mislukt: " + ex.Message);
            }
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("member " + _member?.MemberId + " · '" + (txtName.Text ?? string.Empty).Trim() + "'");
            string name = (txtName.Text ?? string.Empty).Trim();
            // The name needs at least two characters after trimming.
            if (name.Length < 2)
            {
                Fail("Vul de (bedrijfs)naam in.");
                return;
            }
            string address = (txtAddress.Text ?? string.Empty).Trim();
            string zip = (txtZip.Text ?? string.Empty).Trim();
            string city = (txtCity.Text ?? string.Empty).Trim();
            // Each of address, zip and city needs at least two characters, so a zip of "1" is
            // refused.
            if (address.Length < 2 || zip.Length < 2 || city.Length < 2)
            {
                Fail("Vul het volledige adres in.");
                return;
            }
            string vat = (txtVat.Text ?? string.Empty).Trim();
            bool noVat = chkNoVat.IsChecked == true;
            if (!noVat)
            {
                // Without the exemption box ticked, a VAT number of fewer than four characters is
                // refused.
                if (vat.Length < 4)
                {
                    Fail("Vul het BTW-nummer in, of vink 'Niet BTW-plichtig' aan.");
                    return;
                }
                // Numeriek nummer (met of zonder BE): als Belgisch btw-nummer controleren
                // (modulo 97) en als BE + 10 cijfers bewaren.
                string digits = vat.ToUpperInvariant().Replace(" ", "").Replace(".", "").Replace("-", "");
                // After uppercasing and removing spaces, dots and dashes, "be 0123.456.789"
                // becomes "0123456789".
                if (digits.StartsWith("BE"))
                    digits = digits.Substring(2);
                // Only a remainder that parses as a number goes through the modulo 97 check;
                // anything else, such as another country's prefix, is stored as typed.
                if (long.TryParse(digits, out _))
                {
                    if (!ClubUtilities.CheckVATNbrModulo97(digits))
                    {
                        Fail("Ongeldig Belgisch BTW-nummer.");
                        return;
                    }
                    // Padded to ten digits, so a nine-digit number gets a leading zero after "BE".
                    vat = "BE" + digits.PadLeft(10, '0');
                }
            }

            // MemberId is -1 without a member; VAT is stored empty when the exemption is ticked.
            Details = new InvoiceDetails
            {
                MemberId = _member?.MemberId ?? -1,
                Name = name,
                Address = address,
                Zip = zip,
                City = city,
                Vat = noVat ? string.Empty : vat,
                Mail = (txtMail.Text ?? string.Empty).Trim(),
                Reference = (txtRef.Text ?? string.Empty).Trim(),
                // "Later betalen" telt alleen als de betaalkeuze getoond wordt.
                PayLater = pnlPayment.Visibility == Visibility.Visible && chkPayLater.IsChecked == true
            };
            // Details is already set, so the caller can read it on this path too.
            if (_cu == null || _deferred)
            {
                // Zonder verbinding of uitgesteld: alleen de gegevens teruggeven,
                // de factuur wordt elders aangemaakt.
                DialogResult = true;
                return;
            }
            try
            {
                // On failure CreatedInvoice stays null and the window stays open with the error.
                CreatedInvoice = Details.Create(_cu);
                DialogResult = true;     // klaar — sluit
            }
            catch (Exception ex)
            {
                Fail("Factuur aanmaken mislukt: " + ex.Message);
            }
        }

        private void Fail(string message)
        {
            lblError.Text = message;
            lblError.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Details may still be set from an earlier OK attempt whose invoice creation failed.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e) => DialogResult = false;
    }
}
