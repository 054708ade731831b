using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.BusinessLayer.API.Models.Spryng;
using Drabezo.TorveNo.BusinessLayer.Integrations.SMS;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMember;

namespace Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing
{
    public class SmsUsageRow
    {
        public string ClubLabel { get; set; } = string.Empty;
        public string Count { get; set; } = string.Empty;
    }

    public class SmsUsageClub
    {
        public int MemberId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Label { get; set; } = string.Empty;
        public int MessageCount { get; set; }
        public decimal AmountInclVat { get; set; }
        public int PayMethodId { get; set; }
        public string Problem { get; set; } = string.Empty;

        public bool AlreadyBilled { get; set; }
        public bool IsOwnCompany { get; set; }

        public bool WillBeCharged
        {
            get { return !AlreadyBilled && !IsOwnCompany; }
        }
    }

    public class SmsUsagePreview
    {
        public DateTime PeriodStart { get; set; }
        public DateTime PeriodEnd { get; set; }
        public string Provider { get; set; } = "SPRYNG";
        public decimal UnitPrice { get; set; }
        public decimal VatPercentage { get; set; }
        public List<SmsUsageClub> Clubs { get; } = new List<SmsUsageClub>();
        public List<string> Problems { get; } = new List<string>();

        public int ClubCount
        {
            get { return Clubs.Count(c => c.WillBeCharged && c.MessageCount > 0); }
        }

        public int AlreadyBilledCount
        {
            get { return Clubs.Count(c => c.AlreadyBilled); }
        }

        public int OwnCompanyCount
        {
            get { return Clubs.Count(c => c.IsOwnCompany); }
        }

        public int TotalMessages
        {
            get { return Clubs.Where(c => c.WillBeCharged).Sum(c => c.MessageCount); }
        }

        public decimal TotalAmountInclVat
        {
            get { return Clubs.Where(c => c.WillBeCharged).Sum(c => c.AmountInclVat); }
        }
    }

    public class SmsUsageResult
    {
        public DateTime PeriodStart { get; set; }
        public DateTime PeriodEnd { get; set; }
        public int CreatedCount { get; set; }
        public int SkippedCount { get; set; }
        public int TotalMessages { get; set; }
        public decimal TotalAmountInclVat { get; set; }
        public List<string> Problems { get; } = new List<string>();
    }

    public class SmsUsageService : BusinessObject
    {
        private readonly string mEmployee;
        private const string ProviderStampPrefix = "SMS ";

        public Action<string, int, int> OnProgress { get; set; }

        public SmsUsageService(ConnectedUser aConnectedUser, string aEmployee)
        {
            ConnectedUser = aConnectedUser;
            mEmployee = aEmployee;
        }

        public decimal UnitPrice
        {
            get
            {
                decimal lUnitPrice;
                // Falls back to 0.10 when the parameter is missing, unparsable or not above zero;
                // a stored zero or negative price is therefore never used.
                return decimal.TryParse(GetParameterValue("sms_resell_price", 0), NumberStyles.Any, CultureInfo.InvariantCulture, out lUnitPrice) && lUnitPrice > decimal.Zero ? lUnitPrice : 0.10m;
            }
        }

        public SmsUsagePreview Preview(IEnumerable<SmsUsageRow> aRows, DateTime aPeriodStart, string aProvider)
        {
            SmsUsagePreview lPreview = new SmsUsagePreview { PeriodStart = aPeriodStart.Date, PeriodEnd = MonthlyClosingContext.EndOfMonth(aPeriodStart), Provider = aProvider, UnitPrice = UnitPrice };
            Subscription lSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(69);
            // Subscription 69 is the SMS line type; its Vat1 sets the rate, and 21 is used only
            // when that subscription is absent.
            lPreview.VatPercentage = lSubscription == null ? 21m : lSubscription.Vat1.Value;

            // Starts at 1 and is raised before each row, so the first data row is reported as row
            // 2, matching a file whose row 1 is the header.
            int lRow = 1;
            foreach (SmsUsageRow lUsageRow in aRows)
            {
                lRow++;
                int lMemberId;
                if (!TryParseClubId(lUsageRow.ClubLabel, out lMemberId))
                {
                    lPreview.Problems.Add(string.Format("Rij {0}: clubnummer niet herkend in \"{1}\".", lRow, lUsageRow.ClubLabel));
                    continue;
                }

                int lCount;
                if (!int.TryParse(lUsageRow.Count, out lCount))
                {
                    lPreview.Problems.Add(string.Format("Rij {0}: aantal \"{1}\" is geen getal (club {2}).", lRow, lUsageRow.Count, lMemberId));
                    continue;
                }

                // Rows for the same member id are merged into one club; the label kept is the one
                // from the first row seen.
                SmsUsageClub lClub = lPreview.Clubs.Find(c => c.MemberId == lMemberId);
                if (lClub == null)
                {
                    lClub = new SmsUsageClub { MemberId = lMemberId, Label = lUsageRow.ClubLabel.Trim() };
                    lPreview.Clubs.Add(lClub);
                }

                // Een club kan over meerdere rijen verspreid staan: de aantallen worden opgeteld.
                lClub.MessageCount += lCount;
            }

            // Bedragen berekenen: aantal x tarief x (100 + btw) / 100, afgerond op centen.
            int lClubProgress = 0;
            foreach (SmsUsageClub lClub in lPreview.Clubs)
            {
                OnProgress?.Invoke("Clubs nakijken", ++lClubProgress, lPreview.Clubs.Count);
                Member lMember = null;
                try
                {
                    lMember = new Member(ConnectedUser, lClub.MemberId, false, 0);
                    lClub.Name = lMember.FullName;
                    // A club with an IBAN longer than seven characters gets pay method 4,
                    // otherwise 0.
                    lClub.PayMethodId = lMember.IBAN.Length > 7 ? 4 : 0;
                }
                catch (Exception)
                {
                    lClub.Name = string.Format("#{0}", lClub.MemberId);
                    lClub.Problem = "Klantenfiche niet gevonden";
                }

                // Uses the merged count. Example: 250 messages at 0.10 with 21% VAT gives 250 ×
                // 0.10 × 121 / 100 = 30.25.
                lClub.AmountInclVat = Math.Round(lClub.MessageCount * lPreview.UnitPrice * (100m + lPreview.VatPercentage) / 100m, 2);

                // Niet dezelfde provider twee keer in dezelfde maand aanrekenen.
                if (AlreadyBilled(lClub.MemberId, lPreview.PeriodStart, lPreview.PeriodEnd, lPreview.Provider))
                {
                    lClub.AlreadyBilled = true;
                    lClub.Problem = "Al aangerekend voor deze periode (" + lPreview.Provider + ")";
                }

                // The own-company check needs the loaded member's VAT number and IBAN, so it is
                // skipped when loading failed.
                if (lMember != null)
                {
                    string lOwnCompanyReason = MonthlyClosingContext.OwnCompanyReason(ConnectedUser.Clubs.FindByClubId(1), lClub.MemberId, lMember.CompanyVAT, lMember.IBAN);
                    if (lOwnCompanyReason.Length > 0)
                    {
                        lClub.IsOwnCompany = true;
                        // Overwrites any earlier Problem text; the own-company reason takes
                        // precedence over the already-billed note.
                        lClub.Problem = "Niet aangerekend: " + lOwnCompanyReason;
                    }
                }
            }

            return lPreview;
        }

        public SmsUsageResult Execute(SmsUsagePreview aPreview)
        {
            SmsUsageResult lResult = new SmsUsageResult { PeriodStart = aPreview.PeriodStart, PeriodEnd = aPreview.PeriodEnd };

            int lExecuteProgress = 0;
            foreach (SmsUsageClub lClub in aPreview.Clubs)
            {
                OnProgress?.Invoke("SMS-lijnen aanmaken", ++lExecuteProgress, aPreview.Clubs.Count);
                // Already-billed and own-company clubs count as skipped; clubs with zero or
                // negative totals are passed over without being counted anywhere.
                if (!lClub.WillBeCharged)
                {
                    lResult.SkippedCount++;
                    continue;
                }

                if (lClub.MessageCount <= 0)
                {
                    continue;
                }

                try
                {
                    // Het bedrag is al berekend en wordt meegegeven.
                    // created_by koppelt de lijn aan de provider: in dezelfde maand kunnen SPRYNG en TELESIGN
                    // tegelijk aangerekend worden, en een run kan veilig opnieuw uitgevoerd worden.
                    Member lMember = new Member(ConnectedUser, lClub.MemberId, false, 0);
                    // Books the amount computed in Preview, so a change to the price or VAT
                    // parameter between preview and run has no effect here.
                    lMember.Subscriptions.AddSubscription(69, 1, lClub.AmountInclVat, null, decimal.Zero, aPreview.PeriodStart, aPreview.PeriodEnd, string.Empty,
                        string.Format("COUNT SMS: {0}", lClub.MessageCount), lClub.PayMethodId, CreatedByFor(aPreview.Provider), false, null);
                    lResult.CreatedCount++;
                    lResult.TotalMessages += lClub.MessageCount;
                    lResult.TotalAmountInclVat += lClub.AmountInclVat;
                }
                catch (Exception lException)
                {
                    lResult.Problems.Add(string.Format("Club {0} (#{1}): {2}", lClub.Name, lClub.MemberId, lException.Message));
                }
            }

            return lResult;
        }

        /// <summary>
        /// Haalt "4224 (Message Api)" of "4224 - Naam" terug naar het clubnummer.
        /// De eerste token is het clubnummer.
        /// </summary>
        public static bool TryParseClubId(string aLabel, out int aMemberId)
        {
            aMemberId = 0;
            if (string.IsNullOrWhiteSpace(aLabel))
            {
                return false;
            }

            string lLabel = aLabel.Replace("(Message Api)", "").Trim();
            int lSpaceIndex = lLabel.IndexOf(" ", StringComparison.Ordinal);
            // A space after position 6, or none at all, is not taken as the separator and the dash
            // is tried instead; so "4224 - Name" splits on the space, and "4224-Name" on the dash.
            if (lSpaceIndex > 6 || lSpaceIndex <= 0)
            {
                lSpaceIndex = lLabel.IndexOf("-", StringComparison.Ordinal);
            }

            // With no usable separator the whole trimmed label must be a number.
            if (lSpaceIndex <= 0)
            {
                return int.TryParse(lLabel, out aMemberId);
            }

            return int.TryParse(lLabel.Substring(0, lSpaceIndex).Trim(), out aMemberId);
        }

        /// <summary>
        /// Waarde voor created_by die een abonnementslijn aan de SMS-provider koppelt.
        /// </summary>
        public static string CreatedByFor(string aProvider)
        {
            // A null provider gives "SMS " with nothing after it; surrounding spaces are trimmed,
            // so "SMS SPRYNG" stays the same whatever padding the provider had.
            return ProviderStampPrefix + (aProvider ?? string.Empty).Trim();
        }

        /// <summary>
        /// Is in deze periode al een SMS-abonnementslijn aangemaakt door
        /// dezelfde provider, of een lijn zonder provider. Alleen lijnen van
        /// een andere SMS-provider blokkeren de aanrekening niet.
        /// </summary>
        private bool AlreadyBilled(int aMemberId, DateTime aPeriodStart, DateTime aPeriodEnd, string aProvider)
        {
            STMEMBERPAYDataTable lSubscriptions = new STMEMBERPAYDataTable();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                DLMemberPays lDataLayer = new DLMemberPays(lConnection);
                lDataLayer.AddSubStartDateParameters(aPeriodStart);
                lDataLayer.AddSubEndDateParameters(aPeriodEnd);
                // Filters on the day the line begins, so any line for subscription 69 that begins
                // inside the month counts, whatever its end date.
                lDataLayer.Fill(string.Format(" AND Member.STMEMBERPAY.member_id = {0} ", aMemberId)
                    + string.Format(" AND Member.STMEMBERPAY.sub_id = {0} ", 69)
                    + " AND convert(date, Member.STMEMBERPAY.sub_begin) >= @sub_start "
                    + " AND convert(date, Member.STMEMBERPAY.sub_begin) <= @sub_end ", lSubscriptions);

                string lStamp = CreatedByFor(aProvider);
                foreach (STMEMBERPAYRow lSubscription in lSubscriptions.Rows)
                {
                    // Null and blank created_by both become empty, and an empty value leads to the
                    // blocking return below.
                    string lCreatedBy = lSubscription.Iscreated_byNull() ? string.Empty : (lSubscription.created_by ?? string.Empty).Trim();

                    // Dezelfde provider komt in deze periode al voor: niet opnieuw aanrekenen.
                    if (lCreatedBy.Equals(lStamp, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }

                    // Een lijn met een andere SMS-provider telt niet mee: SPRYNG en
                    // TELESIGN mogen in dezelfde maand allebei aangerekend worden.
                    if (lCreatedBy.StartsWith(ProviderStampPrefix, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    // Handmatige aanrekening of lijn zonder provider: niet opnieuw aanrekenen.
                    return true;
                }

                // Reached only when no rows were found or every row carries another provider's
                // stamp.
                return false;
            }
        }
    }

    public class SpryngUsageService : BusinessObject
    {
        public const string ApiKeyParameter = "spryng_api_key";

        public Action<string, int, int> OnProgress { get; set; }

        public SpryngUsageService(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Haalt alle Spryng-berichten van de periode op en telt de aanrekenbare
        /// berichtdelen per reference, in exact de vorm van de CSV-import:
        /// rijen met "&lt;memberid&gt; (Message Api)".
        /// </summary>
        public List<SmsUsageRow> LoadRows(DateTime aPeriodStart, DateTime aPeriodEnd, List<string> aLog)
        {
            string lApiKey = GetParameterValue(ApiKeyParameter, 0);
            string lAccountReference = GetParameterValue("spryng_account_reference", 0);
            // Both parameters are required; the run stops before any call instead of returning an
            // empty list.
            if (lApiKey.Length == 0 || lAccountReference.Length == 0)
            {
                throw new MonthlyClosingException("De parameters " + ApiKeyParameter + " en spryng_account_reference moeten ingevuld zijn op deze database.");
            }

            DateTime lStart = aPeriodStart.Date;
            // Makes the end inclusive up to 23:59:59 on the last day of the period.
            DateTime lEnd = aPeriodEnd.Date.AddDays(1).AddSeconds(-1);
            SpryngFactory lFactory = new SpryngFactory();

            Dictionary<string, int> lCounts = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            int lBillableMessages = 0;
            int lUnattributedMessages = 0;

            int lPage = 1;
            SpryngMessageListData lMessages;
            do
            {
                // Copies the page number so the lambda reads a fixed value rather than the loop
                // variable that is raised afterwards.
                int lRequestPage = lPage;
                // De blokkerende aanroep mag nooit op de UI-thread lopen (loopt anders vast).
                lMessages = System.Threading.Tasks.Task.Run(() => lFactory.GetMessages(lApiKey, lAccountReference, null, lStart, lEnd, lRequestPage, 1000)).GetAwaiter().GetResult();
                // The maximum keeps the total at least as large as the current page when the
                // response gives no page count or a smaller one.
                OnProgress?.Invoke("Spryng-berichten ophalen", lPage, Math.Max(lPage, lMessages?.TotalPages ?? 0));
                if (lMessages?.Messages == null)
                {
                    break;
                }

                foreach (SpryngMessage lMessage in lMessages.Messages)
                {
                    if (!lMessage.IsBillable)
                    {
                        continue;
                    }

                    lBillableMessages++;

                    // Bij een langer bericht telt elk segment apart mee: het is evenveel berichtdelen als Spryng factureert.
                    string lReference = (lMessage.RequestName ?? string.Empty).Trim();
                    if (lReference.Length == 0)
                    {
                        // Parts without a reference are only counted for the log and never turn
                        // into a row, so they are never billed.
                        lUnattributedMessages += lMessage.MessagePartCount;
                        continue;
                    }

                    int lPartCount;
                    lCounts.TryGetValue(lReference, out lPartCount);
                    // The key is the whole reference, compared without case, so "4224:a" and
                    // "4224:b" become separate rows that Preview merges again by member id.
                    lCounts[lReference] = lPartCount + lMessage.MessagePartCount;
                }

                // The loop ends once the page number passes TotalPages; a response without
                // messages leaves through the break above.
                lPage++;
            } while (lPage <= lMessages.TotalPages);

            // De reference begint met "<memberid>:": het clubnummer
            // staat voor de eerste dubbele punt.
            List<SmsUsageRow> lRows = new List<SmsUsageRow>();
            foreach (KeyValuePair<string, int> lCount in lCounts.OrderBy(p => p.Key, StringComparer.OrdinalIgnoreCase))
            {
                int lColonIndex = lCount.Key.IndexOf(':');
                int lMemberId;
                // A reference such as "4224:Club" becomes "4224 Club". A reference with no colon,
                // a non-numeric prefix or an id of zero or less is passed on unchanged, and
                // Preview then either parses it or reports it as a problem.
                string lLabel = int.TryParse(lColonIndex > 0 ? lCount.Key.Substring(0, lColonIndex) : lCount.Key, out lMemberId) && lMemberId > 0 && lColonIndex > 0
                    ? string.Format("{0} {1}", lMemberId, lCount.Key.Substring(lColonIndex + 1))
                    : lCount.Key;
                lRows.Add(new SmsUsageRow { ClubLabel = lLabel, Count = lCount.Value.ToString() });
            }

            // lPage has already been raised past the last page fetched, so one is subtracted.
            aLog?.Add(string.Format("Spryng: {0} aanrekenbare berichten over {1} pagina('s), {2} clubreferentie(s).", lBillableMessages, lPage - 1, lCounts.Count));
            if (lUnattributedMessages > 0)
            {
                aLog?.Add(string.Format("Spryng: {0} berichtdelen zonder clubreferentie (test- of portaalberichten) - betaald maar aan geen club toe te rekenen.", lUnattributedMessages));
            }

            return lRows;
        }
    }
}
