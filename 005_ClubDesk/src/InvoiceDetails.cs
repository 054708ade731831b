using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>
    /// Factuurgegevens onderweg naar een factuur.
    /// </summary>
    public class InvoiceDetails
    {
        /// <summary>
        /// Keuze "saldo aanvullen": later betalen.
        /// </summary>
        public bool PayLater { get; set; }

        // -1: geen lid

        public int MemberId { get; set; } = -1;

        public string Name { get; set; } = string.Empty;

        public string Address { get; set; } = string.Empty;

        public string Zip { get; set; } = string.Empty;

        public string City { get; set; } = string.Empty;

        public string Vat { get; set; } = string.Empty;

        public string Mail { get; set; } = string.Empty;

        public string Reference { get; set; } = string.Empty;

        /// <summary>
        /// Maakt de factuur aan in de database
        /// </summary>
        public Invoice Create(ConnectedUser cu)
        {
            InvoiceFactory factory = new InvoiceFactory(cu, 1);
            int id = factory.GetNextId();

            string defaultTemplate = string.Empty;
            // If the template cannot be read, the invoice is created with an empty template.
            try { defaultTemplate = factory.Relation?.DefaultTemplate ?? string.Empty; }
            catch { /* sjabloon is optioneel en geen voorwaarde om te factureren */ }

            int clubId = cu.CurrentClub?.Id ?? 0;
            string employee = cu.CurrentEmployee?.FullName ?? string.Empty;

            Invoice invoice = factory.Add(
                id, 0, Name, string.Empty, Address, Zip, City, Vat, string.Empty,
                DateTime.Today, DateTime.Today, employee, string.Empty, Reference,
                0m, 0m, 0m, Mail, defaultTemplate, "BE",
                MemberId, InvoiceType.Invoice, clubId);

            // Saved only after the invoice exists, so a failing Add leaves the member untouched.
            // SaveCompanyData logs its own errors, so the invoice is still returned.
            SaveCompanyData(cu);
            return invoice;
        }

        /// <summary>
        /// Zet de factuur op de ingestelde status (parameter "desk_invoice_status_id"),
        /// als die status bestaat en de factuur ze nog niet heeft.
        /// </summary>
        public static void ApplyDeskStatus(ConnectedUser cu, Invoice invoice, string emp)
        {
            if (cu == null || invoice == null) return;
            try
            {
                // A non-numeric, zero or negative parameter means no desk status is configured.
                if (!int.TryParse(cu.GetParameterValue("desk_invoice_status_id", 0),
                    out int statusId) || statusId <= 0) return;
                // Unknown status ids are ignored. An invoice that already has the status is not
                // updated again.
                if (!cu.InvoiceStatusses.Contains(statusId) || invoice.StatusId == statusId) return;

                invoice.StatusId = statusId;
                invoice.Update(emp ?? string.Empty);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("status van factuur " + invoice.Id + " zetten mislukt: " + ex.Message, "Invoice");
            }
        }

        /// <summary>
        /// Bewaart de ingebrachte facturatiegegevens als bedrijfsgegevens op het lid. Bestaande
        /// bedrijfsgegevens blijven staan; zonder btw-nummer worden gegevens die gelijk zijn aan
        /// de persoonsgegevens van het lid niet overgenomen.
        ///
        /// Fouten worden gelogd, nooit de bedoeling de factuur tegen te houden.
        /// </summary>
        private void SaveCompanyData(ConnectedUser cu)
        {
            // snapshot van de ingebrachte gegevens
            string typedName = Name, typedVat = Vat, typedAddress = Address, typedZip = Zip,
                   typedCity = City, typedMail = Mail;
            int memberId = MemberId;

            // This also covers the default -1 for "no member".
            if (cu == null || memberId <= 0) return;

            // de ‘bar – default boeking’-gast is geen echt persoon: daar hoort niets op te komen
            try
            {
                // An empty or non-numeric parameter leaves guestId at 0. memberId is above 0 here,
                // so saving goes on.
                int.TryParse(cu.GetParameterValue("bar_default_member_id", 0), out int guestId);
                if (memberId == guestId) return;
            }
            catch { /* parameter onleesbaar — bewaren dan maar */ }

            try
            {
                Member member = new Member(cu, memberId, false, 0);

                // Only a VAT number, or a name that differs from the member's full name (trimmed,
                // case-insensitive), justifies writing company data. The member's own name without
                // a VAT number is a private invoice.
                bool dirty =
                    (typedVat.Length > 0)
                    || !string.Equals((typedName ?? string.Empty).Trim(), (member.FullName ?? string.Empty).Trim(),
                        StringComparison.OrdinalIgnoreCase);

                // geen btw-nummer en de naam van het lid ⇒ laten zoals het is
                if (!dirty) return;

                // zonder btw-nummer: persoonsgegevens van het lid niet overnemen
                var b = typedVat.Length > 0;

                string name    = Fill(typedName,    member.CompanyName,    b ? null : member.FullName);
                string address = Fill(typedAddress, member.CompanyAddress, b ? null : member.AddressLine);
                string zip     = Fill(typedZip,     member.CompanyZip,     b ? null : member.Zip);
                string city    = Fill(typedCity,    member.CompanyCity,    b ? null : member.City);
                string email   = Fill(typedMail,    member.CompanyEmail,   b ? null : member.EmailAddress);
                // The VAT number has no personal counterpart, so it is never held back.
                string vat     = Fill(typedVat,     member.CompanyVAT,     null);
                
                // niets gewijzigd
                if (name == member.CompanyName && address == member.CompanyAddress
                    && zip == member.CompanyZip && city == member.CompanyCity
                    && email == member.CompanyEmail && vat == member.CompanyVAT) return;

                string peppol = string.Empty;
                try { peppol = member.CompanyAccount?.PeppolId ?? string.Empty; }
                catch { peppol = string.Empty; }

                member.UpdateCompanyData(name, vat, address, zip, city, email,
                    cu.CurrentEmployee?.FullName ?? string.Empty, 
                    peppol);

                DebugLog.Info("facturatiegegevens aangevuld op lid " + memberId, "Invoice");
            }
            catch (Exception ex)
            {
                DebugLog.Warn("facturatiegegevens bewaren mislukt: " + ex.Message, "Invoice");
            }
        }
    
        /// <summary>
        /// An existing company value always wins, and only blank company fields can be filled. A
        /// blank typed value, or one equal to the personal fallback (trimmed, case-insensitive),
        /// keeps the current value. Otherwise the trimmed typed value is used. Example: current "",
        /// typed " Main St 1 ", fallback "main st 1" gives "".
        /// </summary>
        private static string Fill(string typed, string current, string personalFallback)
        {
            if (!string.IsNullOrWhiteSpace(current)) { return current; }    // bestaande gegevens blijven
            if (string.IsNullOrWhiteSpace(typed)) { return current; }
            else if (personalFallback != null && string.Equals(typed.Trim(), personalFallback.Trim(), StringComparison.OrdinalIgnoreCase)) { return current; }  // persoonsgegevens blijven
            return typed.Trim();
        }
}
}
