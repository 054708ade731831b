/*
 * Builds one owner's monthly subscription invoices in three calls: LoadRows selects the pay rows,
 * Preview groups them without writing, and Create groups the same rows again and writes the
 * invoices, optionally marking the rows as paid afterwards. BuildGroups first drops rows that have
 * nothing left to invoice, then forms one group per member/VAT key, sets the VAT and template, and
 * marks groups to skip. The counters mSkippedRows and mZeroAmountRows are overwritten by every
 * BuildGroups call and are read straight after it. Each invoice note "<prefix> <pay_sequence>" is
 * the key LoadInvoicedPaySequences matches, so rows that are already invoiced and settled drop out
 * when the run is repeated.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing
{
    /// <summary>
    /// Genereert de maandelijkse abo-facturen (De "Facturen Genereren" stap van de Maandelijkse
    /// Afsluiting): abo-lijnen groeperen per klant (of per vader voor de BTW-nrs uit
    /// invoice_grouping_vats), BTW en template bepalen, facturen aanmaken, abo-lijnen
    /// optioneel op betaald zetten en eigen bedrijven overslaan.
    /// Eerst <see cref="Preview"/> (niks geschreven, de UI toont wat er gefactureerd gaat
    /// worden), dan <see cref="Create"/>. De facturen gaan via <see cref="InvoiceFactory"/>.
    /// </summary>
    public class SubscriptionInvoiceService : BusinessObject
    {
        /// <summary>
        /// Employee name recorded on each created invoice, on the payments copied onto it, and when
        /// lines are marked as paid.
        /// </summary>
        private readonly string mEmployee;
        /// <summary>
        /// Filled through the out parameters of FilterNothingToInvoice on every BuildGroups call;
        /// Preview reads it straight after grouping.
        /// </summary>
        private int mSkippedRows = 0;
        /// <summary>
        /// Rows whose amount plus pro rata rounds to 0; Create turns this count into a warning,
        /// while Preview only reports the number.
        /// </summary>
        private int mZeroAmountRows = 0;


        /// <summary>Voortgangsrapportage voor de UI: wat er nu gebeurt, hoeveel gedaan, hoeveel totaal.</summary>
        public Action<string, int, int> OnProgress { get; set; }

        public SubscriptionInvoiceService(ConnectedUser aConnectedUser, string aEmployee)
        {
            ConnectedUser = aConnectedUser;
            mEmployee = aEmployee;
        }

        /// <summary>
        /// Members are loaded at most once per service instance and are never reloaded, so changes
        /// made to a cached Member, such as the CountryCode default in CreateInvoice, stay visible
        /// for later groups.
        /// </summary>
        private readonly Dictionary<int, Member> mMemberCache = new Dictionary<int, Member>();

        /// <summary>
        /// Te factureren abo-lijnen van een loper: begin in de gekozen maand, of eerder
        /// begonnen en nog openstaand, of eerder begonnen en in de twee voorbije maanden
        /// opgenomen in een betalingsbatch.
        /// </summary>
        public List<STMEMBERPAYRow> LoadRows(int aOwnerId, DateTime aPeriodEnd)
        {
            // The period always starts on the 1st of aPeriodEnd's month; a period end on the 30th
            // covers the 1st to the 30th.
            var vPeriodStart = new DateTime(aPeriodEnd.Year, aPeriodEnd.Month, 1);
            var vTable = new STMEMBERPAYDataTable();
            using (var vCon = ConnectedUser.GetConnection())
            {
                var vParams = new DataLayer.DLMemberPays(vCon);
                vParams.AddSubStartDateParameters(vPeriodStart);
                vParams.AddSubEndDateParameters(aPeriodEnd.Date);
                // sub_begin is compared as a date, so its time of day is ignored. The batch branch
                // looks back two months from the period start, not from the end, and sorting by
                // member_id keeps each member's rows together.
                vParams.Fill(string.Format(" AND Member.STMEMBERPAY.owner_id = {0} ", aOwnerId)
                    + " AND ( (convert(date, Member.STMEMBERPAY.sub_begin) >= @sub_start"
                    + "         AND convert(date, Member.STMEMBERPAY.sub_begin) <= @sub_end)"
                    + "     OR (convert(date, Member.STMEMBERPAY.sub_begin) < @sub_start"
                    + "         AND Member.STMEMBERPAY.remainder >= 0.01)"
                    + "     OR (convert(date, Member.STMEMBERPAY.sub_begin) < @sub_start"
                    + "         AND Member.STMEMBERPAY.pay_sequence IN ("
                    + "             SELECT bl.pay_sequence_no FROM Member.STBANKBATCHLINE bl"
                    + "             JOIN Member.STBANKBATCH b ON b.batch_id = bl.batch_id "
                    + string.Format("           WHERE b.owner_id = {0} AND b.batch_type = 0 ", aOwnerId)
                    + "              AND b.created_on >= DATEADD(month, -2, @sub_start))) ) "
                    + " ORDER BY Member.STMEMBERPAY.member_id ", vTable);
                // The rows are copied into a list before the connection is disposed.
                return vTable.Cast<STMEMBERPAYRow>().ToList();
            }
        }

        /// <summary>Toont wat er gegenereerd gaat worden - zonder iets te schrijven.</summary>
        public SubscriptionInvoicePreview Preview(IEnumerable<STMEMBERPAYRow> aRows,
                                                  DateTime aInvoiceDate)
        {
            var vPreview = new SubscriptionInvoicePreview { InvoiceDate = aInvoiceDate };
            // BuildGroups adds its warnings to vPreview.Warnings directly and sets the skip
            // counters that are read on the next lines.
            foreach (var vGroup in BuildGroups(aRows.ToList(), vPreview.Warnings))
                (vPreview.Groups).Add(vGroup);
            vPreview.AlreadyInvoicedCount = mSkippedRows;
            vPreview.ZeroAmountCount = mZeroAmountRows;
            return vPreview;
        }

        /// <summary>Maakt de facturen aan en optioneel daarna de lijnen op betaald.</summary>
        public SubscriptionInvoiceResult Create(IEnumerable<STMEMBERPAYRow> aRows,
                                                DateTime aInvoiceDate,
                                                bool aSetPaid)
        {
            var vResult = new SubscriptionInvoiceResult();
            // The rows are materialised once, because BuildGroups scans them repeatedly while
            // matching groups.
            var vRows = aRows.ToList();
            var vInvoices = new InvoiceFactory(ConnectedUser, 1);
            // Grouping runs again here rather than reusing a Preview, so member data comes from
            // the cache and the skip counters are recomputed.
            var vGroups = BuildGroups(vRows, vResult.Warnings);
            if (mZeroAmountRows > 0)
                vResult.Warnings.Add(mZeroAmountRows + " abo-lijnen staan op 0 EUR en komen niet op een factuur.");

            // Only rows of groups that will be invoiced are checked against payment batches;
            // CreateInvoice uses this set to decide on the direct-debit note.
            var vCollected = LoadCollectedPaySequences(vGroups
                .Where(g => g.WillBeInvoiced).SelectMany(g => g.Rows).Select(r => r.pay_sequence));

            var vTotal = vGroups.Count(g => g.WillBeInvoiced);
            foreach (var vGroup in vGroups)
            {
                if (!vGroup.WillBeInvoiced) continue;
                var vInvoice = CreateInvoice(vInvoices, vGroup, aInvoiceDate, vResult, vCollected);
                // A null result means a group produced no invoice lines. The run stops there, so
                // later groups get no invoice and the totals cover only the invoices made before
                // it.
                if (vInvoice == null) break;
                vResult.InvoiceCount++;
                vResult.TotalInclVat += vGroup.Total;
                vResult.TotalVat += vGroup.VatTotal;
                vResult.CreatedInvoiceIds.Add(vGroup.InvoiceId);
                OnProgress?.Invoke("Facturen aanmaken", vResult.InvoiceCount, vTotal);
            }

            if (aSetPaid)
                SetPaid(vGroups, vResult);
            return vResult;
        }

        // Per klant de te factureren abo-lijnen groeperen. Voor de BTW-nrs uit
        // invoice_grouping_vats wordt op de vader gegroepeerd.
        private List<SubscriptionInvoiceGroup> BuildGroups(List<STMEMBERPAYRow> aRows,
                                                           List<string> aWarnings)
        {
            var vGroups = new List<SubscriptionInvoiceGroup>();
            // The key is the grouping member plus the normalised VAT number, so a member billed
            // under two VAT numbers gets two groups, and the first row seen for a key becomes its
            // LeadRow.
            var vOpen = new HashSet<(int MemberId, string Vat)>();
            // The list entries are compared with the normalised VAT of the billing member, so the
            // parameter must hold VAT numbers in normalised form to match.
            var vVatsWithFeeShare = GetParameterValue("invoice_grouping_vats", 0).Split(';').ToList();
            // The filtered list replaces the input for both the lead-row scan and the matching
            // below.
            var vRows = FilterNothingToInvoice(aRows, out mSkippedRows, out mZeroAmountRows);

            var vScanned = 0;
            foreach (var vRow in vRows)
            {
                vScanned++;
                OnProgress?.Invoke("Klanten groeperen", vScanned, vRows.Count);
                var vMemberId = vRow.member_id;
                var vUseParent = false;
                var vMember = GetMember(vMemberId);
                var vBillingMember = GetBillingMember(vMember);
                var vVat = NormaliseVat(vBillingMember.CompanyVAT);
                // For a listed VAT number, grouping moves to the parent when the member has one.
                // UseParent is set even without a parent, which restricts the member's own rows to
                // that VAT number.
                if (vVatsWithFeeShare.Contains(vVat))
                {
                    if (vMember.HasParentMemberId)
                        vMemberId = vMember.ParentMemberId.Value;
                    vUseParent = true;
                }
                var vParentVat = "";
                if (vUseParent)
                    vParentVat = vBillingMember.Id == vMemberId ? vVat : NormaliseVat(GetMember(vMemberId).CompanyVAT);
                // A key that already exists means this row was collected by an earlier group's
                // Matches scan, so it is skipped instead of being invoiced twice.
                if (!vOpen.Add((vMemberId, vVat)))
                    continue;

                var vGroup = new SubscriptionInvoiceGroup
                {
                    MemberId = vMemberId,
                    Member = vMember,
                    BillingMember = vBillingMember,
                    UseParent = vUseParent,
                    VatNumber = vVat,
                    ParentVatNumber = vParentVat,
                    LeadRow = vRow
                };
                // Matching runs over the whole filtered list, so a group also collects rows that
                // come after its lead row and, under parent grouping, rows of children whose
                // parent_member_id is the group member.
                vGroup.Rows.AddRange(vRows.Where(r => Matches(r, vGroup)));
                foreach (var vGroupRow in vGroup.Rows)
                {
                    // The gross total includes pro rata, the same value used for the zero-amount
                    // filter, while Remainder sums what is still open.
                    vGroup.Total += vGroupRow.amount + GetProRata(vGroupRow);
                    vGroup.Remainder += vGroupRow.remainder;
                }
                // Runs after the totals because the VAT part is derived from Total.
                ApplyVatAndTemplate(vGroup, aWarnings);

                // The checks apply in this order: own company first, then a zero total, then a
                // small remainder. With the 0.09 to 5 window, a remainder of 3.50 is skipped,
                // while 0.05 and 5.00 are invoiced.
                var vReason = OwnCompanyReason(vGroup);
                if (vReason.Length > 0)
                {
                    vGroup.WillBeInvoiced = false;
                    vGroup.SkipReason = "Niet gefactureerd: " + vReason + " (testfiche?)";
                    aWarnings.Add("Klant " + vMember.FullName + ": " + vReason
                        + " - er wordt geen factuur gemaakt (testfiche?).");
                }
                else if (vGroup.Rows.Count == 0 || Math.Round(vGroup.Total, 2) == 0)
                {
                    vGroup.WillBeInvoiced = false;
                    vGroup.SkipReason = "Niets te factureren, alle lijnen staan op 0 EUR";
                }
                else if ((double)vGroup.Remainder > 0.09 && vGroup.Remainder < 5)
                {
                    vGroup.WillBeInvoiced = false;
                    vGroup.SkipReason = "Totaal saldo " + ConnectedUser.RoundMoneyCurrency(vGroup.Remainder)
                        + " is lager dan 5 EUR";
                    aWarnings.Add("Klant " + vMember.FullName + ": totaal saldo factuur " + vGroup.Remainder
                        + " EUR is lager dan 5 EUR, factuur wordt niet aangemaakt.");
                }
                // Skipped groups are still returned so the preview can show their SkipReason;
                // Create and SetPaid filter on WillBeInvoiced.
                vGroups.Add(vGroup);
            }
            return vGroups;
        }

        /// <summary>
        /// Eigen bedrijven ontvangen de abo-facturen niet (testfiche?): eerst getoetst op het
        /// factuurlid (BTW-nr en IBAN), anders op het groepslid met de IBAN van de
        /// bedrijfsrekening van het factuurlid.
        /// </summary>
        private string OwnCompanyReason(SubscriptionInvoiceGroup aGroup)
        {
            var vOwner = ConnectedUser.Clubs.FindByClubId(aGroup.LeadRow.owner_id);
            var vBill = aGroup.BillingMember;
            // The first check uses the billing member's id, VAT number and IBAN; the second runs
            // only when the first returns an empty reason.
            var vReason = MonthlyClosingContext.OwnCompanyReason(vOwner, vBill.Id, vBill.CompanyVAT,
                vBill.IBAN);
            if (vReason.Length == 0)
                vReason = MonthlyClosingContext.OwnCompanyReason(vOwner, aGroup.MemberId, "",
                    vBill.CompanyAccount?.Iban);
            return vReason;
        }

        // Rijen waarop niets (meer) te factureren is: al gefactureerd (pay_sequence staat
        // in een factuurlijn) én het nog openstaande deel is onder 1 cent. Zulke rijen komen
        // via sub_begin in de selectie terecht en maken anders lege facturen aan.
        // Rijen op 0 EUR tellen we apart voor de samenvatting en krijgen ook geen factuur.
        private List<STMEMBERPAYRow> FilterNothingToInvoice(List<STMEMBERPAYRow> aRows,
                                                            out int aSkipped, out int aZeroAmount)
        {
            aSkipped = 0;
            aZeroAmount = 0;
            // An empty input returns without a database query and leaves both counters at 0.
            if (aRows.Count == 0)
                return aRows;
            var vInvoiced = LoadInvoicedPaySequences(aRows.Select(r => r.pay_sequence));
            var vKept = new List<STMEMBERPAYRow>(aRows.Count);
            foreach (var vRow in aRows)
            {
                var vAlreadyInvoiced = vInvoiced.Contains(vRow.pay_sequence);
                // The remainder is rounded first, so 0.004 counts as settled and 0.006 rounds to
                // 0.01 and does not.
                var vSettled = Math.Round(vRow.remainder, 2) < 0.01m;
                // Both conditions are needed: an invoiced row that still has 0.50 open is kept and
                // invoiced again.
                if (vAlreadyInvoiced && vSettled)
                {
                    aSkipped++;
                    continue;
                }
                // This check comes after the skip check, so a row that is both settled and zero
                // counts only as skipped. An amount of 10 with a pro rata of -10 is dropped here.
                if (Math.Round(vRow.amount + GetProRata(vRow), 2) == 0)
                {
                    aZeroAmount++;
                    continue;
                }
                vKept.Add(vRow);
            }
            return vKept;
        }

        /// <summary>
        /// Abo-lijnen die al in een betalingsbatch (batch_type 0) zijn opgenomen.
        /// </summary>
        private HashSet<int> LoadCollectedPaySequences(IEnumerable<int> aPaySequences)
        {
            var vResult = new HashSet<int>();
            // Duplicate ids are removed and the ids are sent in chunks of 500, so 1200 ids cause
            // three queries of 500, 500 and 200.
            var vIds = aPaySequences.Distinct().ToList();
            if (vIds.Count == 0)
                return vResult;
            using (var vCon = new SqlConnection(ConnectedUser.ConnectionString))
            {
                vCon.Open();
                for (var vOffset = 0; vOffset < vIds.Count; vOffset += 500)
                {
                    var vIn = string.Join(",", vIds.Skip(vOffset).Take(500));
                    var vCmd = new SqlCommand("SELECT DISTINCT bl.pay_sequence_no"
                        + " FROM Member.STBANKBATCHLINE bl"
                        + " JOIN Member.STBANKBATCH b ON b.batch_id = bl.batch_id"
                        + " WHERE b.batch_type = 0 AND bl.pay_sequence_no IN (" + vIn + ");",
                        vCon) { CommandTimeout = 120 };
                    using (var vCmdDisposable = vCmd)
                    {
                        using (var vReader = vCmdDisposable.ExecuteReader())
                        {
                            while (vReader.Read())
                                vResult.Add(Convert.ToInt32(vReader.GetValue(0)));
                        }
                    }
                }
                return vResult;
            }
        }

        // Lijnen die al gefactureerd zijn: een factuurlijn met omschrijving
        // '<prefix> <pay_sequence>', zoals CreateInvoice die wegschrijft.
        private HashSet<int> LoadInvoicedPaySequences(IEnumerable<int> aPaySequences)
        {
            var vResult = new HashSet<int>();
            var vIds = aPaySequences.Distinct().ToList();
            if (vIds.Count == 0)
                return vResult;
            // The upper-cased prefix followed by one space rebuilds the exact text CreateInvoice
            // writes as the pay_sequence note.
            var vPrefix = GetParameterValue("data_export_ref_prefix", 0).ToUpper() + " ";
            using (var vCon = new SqlConnection(ConnectedUser.ConnectionString))
            {
                vCon.Open();
                for (var vOffset = 0; vOffset < vIds.Count; vOffset += 500)
                {
                    var vInList = string.Join(",", vIds.Skip(vOffset).Take(500)
                        .Select(id => "'" + vPrefix.Replace("'", "''") + id + "'"));
                    var vCmd = new SqlCommand("SELECT DISTINCT description FROM Pos.STINVOICELINE"
                        + " WHERE description IN (" + vInList + ");", vCon)
                    { CommandTimeout = 120 };
                    using (vCmd)
                    using (var vReader = vCmd.ExecuteReader())
                    {
                        while (vReader.Read())
                        {
                            // The prefix length is stripped before parsing; descriptions whose
                            // remainder is not a whole number are ignored.
                            if (int.TryParse(vReader.GetString(0).Substring(vPrefix.Length),
                                out var vPaySequence))
                                vResult.Add(vPaySequence);
                        }
                    }
                }
                return vResult;
            }
        }

        // Vadergroepering: lijnen op het BTW-nr van het factuuradres.
        // Zonder vadergroepering: alle lijnen van de klant zelf.
        private static bool Matches(STMEMBERPAYRow aRow, SubscriptionInvoiceGroup aGroup)
        {
            // Under parent grouping, the member's own rows also have to carry the group's VAT
            // number; without it, every row of the member matches.
            if (aRow.member_id == aGroup.MemberId)
                return !aGroup.UseParent || RowVat(aRow, aGroup) == aGroup.VatNumber;
            // Rows of other members match only under parent grouping, and only when their
            // parent_member_id is the grouping member.
            if (!aGroup.UseParent || aRow.Isparent_member_idNull())
                return false;
            if (aRow.parent_member_id != aGroup.MemberId)
                return false;
            return RowVat(aRow, aGroup) == aGroup.VatNumber;
        }

        private static string RowVat(STMEMBERPAYRow aRow, SubscriptionInvoiceGroup aGroup)
        {
            // The row's own VAT number wins; when it is empty, the parent's VAT number stands in
            // for it.
            var vVat = aRow.Isfin_vat_nbrNull() ? "" : NormaliseVat(aRow.fin_vat_nbr);
            return vVat.Length > 0 ? vVat : aGroup.ParentVatNumber;
        }

        private Member GetBillingMember(Member aMember)
        {
            // A member with neither company name nor VAT number is billed through its parent, one
            // level up only.
            if (aMember.CompanyName.Length == 0 && aMember.CompanyVAT.Length == 0
                && aMember.HasParentMemberId)
                return GetMember(aMember.ParentMemberId.Value);
            return aMember;
        }

        private Member GetMember(int aMemberId)
        {
            if (!mMemberCache.TryGetValue(aMemberId, out var vMember))
            {
                vMember = new Member(ConnectedUser, aMemberId, false, 0);
                mMemberCache[aMemberId] = vMember;
            }
            return vMember;
        }

        private static string NormaliseVat(string aVat)
        {
            // Dots and spaces are removed first and "BE0" before "BE", so "BE 0123.456.789" and
            // "BE0123456789" both normalise to the same digits and can be compared.
            return (aVat ?? "").Replace(".", "").Replace(" ", "").Replace("BE0", "").Replace("BE", "");
        }

        private static decimal GetProRata(STMEMBERPAYRow aRow)
        {
            // A null pro rata counts as 0, so amount plus pro rata never fails on rows without it.
            return aRow.Ispro_rataNull() ? 0 : aRow.pro_rata;
        }

        // BTW, templateregel (taal van de factuur) en BTW-waarschuwing:
        // het BTW-tarief komt van het abonnement, de template van de hoofdparameter
        // invoice_default_template, met uitzondering FR en eigenaar 2.
        private void ApplyVatAndTemplate(SubscriptionInvoiceGroup aGroup, List<string> aWarnings)
        {
            var vSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(aGroup.LeadRow.sub_id);
            // Rate and description come from the lead row's subscription only, and a missing
            // subscription gives 0%. VatTotal is the VAT part included in the gross group total at
            // that rate.
            aGroup.Vat = vSubscription == null ? 0 : vSubscription.Vat1.Value;
            aGroup.Description = vSubscription?.Description ?? string.Empty;
            aGroup.VatTotal = aGroup.Total - aGroup.Total / ((100 + aGroup.Vat) / 100);

            var vTemplate = GetParameterValue("invoice_default_template", 0);
            if (aGroup.BillingMember.LanguageId == "FR")
                vTemplate = "Factuur (FR)";
            // Owner 2 overrides the FR template and picks FR, NL or, for any other language, EN.
            if (aGroup.Member.OwnerId == 2)
                vTemplate = aGroup.BillingMember.LanguageId == "FR" ? "Factuur Mirorel (FR)"
                          : aGroup.BillingMember.LanguageId == "NL" ? "Factuur Mirorel (NL)"
                          : "Factuur Mirorel (EN)";
            aGroup.Template = vTemplate;

            var vVat = aGroup.BillingMember.CompanyVAT;
            // These warnings test the billing member's raw VAT text, not the normalised form, for
            // a leading "BE".
            if (aGroup.Vat == 0 && vVat.StartsWith("BE"))
                aWarnings.Add("BTW is 0% voor <" + aGroup.Description + ">, klant <"
                    + aGroup.BillingMember.FullName + "> met belgisch BTW-nr. " + vVat);
            else if (aGroup.Vat > 0 && vVat.Length > 0 && !vVat.StartsWith("BE"))
                aWarnings.Add("BTW is " + aGroup.Vat + "% voor <" + aGroup.Description + ">, klant <"
                    + aGroup.BillingMember.FullName + "> met buitenlands BTW-nr. " + vVat);
        }

        // Factuur met per abo-lijn het pay_sequencenummer in een notitie -
        // de sleutel waarop LoadInvoicedPaySequences zoekt.
        private Invoice CreateInvoice(InvoiceFactory aInvoices, SubscriptionInvoiceGroup aGroup,
                                      DateTime aInvoiceDate, SubscriptionInvoiceResult aResult,
                                      HashSet<int> aCollected)
        {
            var vPrefix = GetParameterValue("data_export_ref_prefix", 0).ToUpper();
            var vMember = aGroup.BillingMember;
            // This sets the country on the cached Member object, so later groups with the same
            // billing member also see "BE".
            if (string.IsNullOrEmpty(vMember.CountryCode))
                vMember.CountryCode = "BE";
            var vAddress = vMember.CompanyAddress.Length > 0 ? vMember.CompanyAddress : vMember.AddressLine;
            var vZip = vMember.CompanyZip.Length > 0 ? vMember.CompanyZip : vMember.Zip;
            var vCity = vMember.CompanyCity.Length > 0 ? vMember.CompanyCity : vMember.City;
            // Company fields win when they are non-empty; the company email is used only if it
            // contains "@".
            var vEmail = vMember.CompanyEmail.Contains("@") ? vMember.CompanyEmail : vMember.EmailAddress;
            // Bij vadergroepering komt Info7 van het lid op de factuur, anders de naam.
            var vName = aGroup.UseParent ? aGroup.Member.Info7 : aGroup.Member.Name;
            var vCustomerReference = GetCustomerReference(aGroup.Member.Id);
            var vCompanyName = vMember.CompanyName.Length > 0 ? vMember.CompanyName : vMember.FullName;
            // The id is reserved before the header is written and kept on the group, because
            // Create, the result and SetPaid read it from there.
            aGroup.InvoiceId = aInvoices.GetNextId();
            aInvoices.Add(aGroup.InvoiceId, 0, vCompanyName, "", vAddress, vZip, vCity,
                vMember.CompanyVAT, "Automatically generated", aInvoiceDate.Date,
                aInvoiceDate.Date.AddDays(30), mEmployee, vName, vCustomerReference,
                aGroup.Total, aGroup.Remainder, aGroup.VatTotal, vEmail, aGroup.Template,
                vMember.CountryCode, aGroup.MemberId, InvoiceType.Invoice, aGroup.Member.OwnerId);
            var vInvoice = new Invoice(ConnectedUser, aGroup.InvoiceId);

            var vLineCount = 0;
            foreach (var vRow in aGroup.Rows)
            {
                var vSubscription = new MemberSubscription(ConnectedUser, vRow.pay_sequence, (Member)null);
                // Payments already booked on the subscription are copied onto the invoice, dated
                // on the invoice date.
                foreach (var vPayment in vSubscription.Payments())
                    vInvoice.InsertPayment(mEmployee, vPayment.TotalAmount, vPayment.PayMethodId, aInvoiceDate);

                var vLineSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(vRow.sub_id);
                var vLineVat = vLineSubscription == null ? 0 : vLineSubscription.Vat1.Value;
                // VAT-correctie met het BTW-tarief van het abonnement
                var vTotal = vRow.amount + GetProRata(vRow);
                // Each line uses its own subscription's rate to turn gross into net: gross 121 at
                // 21% gives 121 - 21*121/121 = 100.00.
                vTotal -= vLineVat * vTotal / (vLineVat + 100);
                vTotal = Math.Round(vTotal, 2);
                var vQuantity = 1m;
                // For subscription 69, a net of 12.34 becomes quantity 123 at 0.10, which is 12.30
                // on the invoice.
                if (vRow.sub_id == 69)
                {
                    // Abonnement 69: aantal in stappen van 0,10
                    vQuantity = Math.Round(vTotal * 10, 0);
                    vTotal = 0.1m;
                }
                vInvoice.InsertLine(vTotal, vLineVat, vQuantity, vLineSubscription?.Description ?? string.Empty,
                    "", 0, "");
                vLineCount++;
                var vSubMember = vSubscription.Member;
                var vSubName = vSubMember.Name.Length > 0 ? vSubMember.Name : vSubMember.FullName;
                var vSubPeriod = vSubscription.BeginDate.ToShortDateString() + " - "
                               + vSubscription.EndDate.Value.ToShortDateString();
                vInvoice.InsertNote((vSubName.Length > 0 ? vSubName + ": " : "") + vSubPeriod);
                // This note is the key LoadInvoicedPaySequences later searches for; the empty note
                // after it separates the rows.
                vInvoice.InsertNote(vPrefix + " " + vRow.pay_sequence.ToString());
                vInvoice.InsertNote("");
                vSubscription.SetInvoiced(aGroup.InvoiceId);
            }
            // Alle lijnen al in een betalingsbatch en niets meer open: domiciliëringsnotitie.
            if (aGroup.Remainder == 0 && aGroup.Rows.All(r => aCollected.Contains(r.pay_sequence)))
                InsertDirectDebitNote(vInvoice, aGroup);

            // The line count is 0 only when the group has no rows, because each row inserts a
            // line.
            if (vLineCount == 0)
            {
                aResult.Warnings.Add("Klant " + aGroup.Member.FullName
                    + ": geen factuurlijnen aangemaakt, proces gestopt.");
                return null;
            }
            return vInvoice;
        }

        // Vaste klantreferentie op de factuur voor bepaalde klanten.
        private static string GetCustomerReference(int aMemberId)
        {
            // Only the two listed member ids get a fixed reference; every other id gets an empty
            // string.
            switch (aMemberId)
            {
                case 1825: return "#RUTAN5";
                case 2007: return "bestelbonnummer HR26000054";
                default: return "";
            }
        }

        // Notitie dat de factuur via domiciliëring geïnd wordt, in de taal van het factuurlid.
        private void InsertDirectDebitNote(Invoice aInvoice, SubscriptionInvoiceGroup aGroup)
        {
            // An empty note first separates the direct-debit text from the row notes; NL and FR
            // get their own text and any other language gets English.
            aInvoice.InsertNote("");
            aInvoice.InsertNote(aGroup.BillingMember.LanguageId == "NL"
                ? "Deze factuur wordt aangeboden aan uw financiele instelling"
                : aGroup.BillingMember.LanguageId == "FR"
                    ? "Le montant sera prélevé par domiciliation"
                    : "This invoice will be processed by direct debit");
        }

        private void SetPaid(List<SubscriptionInvoiceGroup> aGroups, SubscriptionInvoiceResult aResult)
        {
            // Groups without an assigned invoice id, such as those after a stopped Create, are
            // left unpaid.
            var vGroups = aGroups.Where(g => g.WillBeInvoiced && g.InvoiceId > 0).ToList();
            var vTotal = vGroups.Sum(g => g.Rows.Count);
            var vRowsDone = 0;
            foreach (var vGroup in vGroups)
            {
                foreach (var vRow in vGroup.Rows)
                {
                    // Progress advances before each attempt, so failed rows count towards the
                    // total as well.
                    OnProgress?.Invoke("Abo-lijnen afpunten", ++vRowsDone, vTotal);
                    // A failure on one row becomes a warning and the loop continues; SettledCount
                    // counts only the rows that succeeded.
                    try
                    {
                        var vSequence = new MemberSubscription(ConnectedUser, vRow, (Member)null);
                        // A pay method is looked up only for a positive id; otherwise null is
                        // passed to SetPaid.
                        var vPayMethod = vSequence.PayMethodId > 0
                            ? ConnectedUser.PayMethods.FindById(vSequence.PayMethodId) : null;
                        vSequence.SetPaid(vPayMethod, vSequence.OwnerId, mEmployee, DateTime.Now, "",
                            null, Translate("BTNSETPAYED"), null, null, 0);
                        aResult.SettledCount++;
                    }
                    catch (Exception vException)
                    {
                        aResult.Warnings.Add("Lijn " + vRow.pay_sequence + " kon niet afgepunt worden: "
                            + vException.Message);
                    }
                }
            }
        }
    }
}
