/*
 * Manages guest passes that a member with a running subscription can issue for a friend, from
 * per-subscription settings and campaigns through creation, delivery and the one-time check-in at
 * reception. Create validates the guest and works out the member's allowance through Entitlement,
 * which combines subscription settings with any running campaign. It then finds or adds the guest
 * as a sales prospect, inserts the pass with a fresh code, sends the invite and publishes an
 * automation event. CheckIn resolves a scanned code through GetByCode and List, runs the club,
 * date, check-in point, visit-limit and together-with-host checks, and flips the pass from status
 * 1 to 2 in a guarded update before awarding the host points. The SQL treats status 1 as open, 2
 * as checked in, 3 as expired and 4 as cancelled, and each database step opens its own connection,
 * so no transaction spans the steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer.Engagement
{
    /// <summary>
    ///     Gasten. Een aanwezig lid mag een vriend meenemen; de vriend krijgt een QR-code die hij bij het onthaal toont en die
    ///     staf in Reception scant. Dat maakt van het meeloop-dagje een vindplaats: de gast is een prospect.
    /// </summary>
    public class BuddyPassService : BusinessObject
    {
        /// <summary>Voorvoegsel van de code die in de QR-code wordt gecodeerd.</summary>
        public const string QrPrefix = "BP-";

        /// <summary>
        /// Keeps the caller's ConnectedUser; every connection, club lookup and the Today date used
        /// below come through it.
        /// </summary>
        public BuddyPassService(ConnectedUser aConnectedUser) => ConnectedUser = aConnectedUser;


        /// <summary>Instellingen en punten van de engagement-module.</summary>
        private EngagementService Engagement => new EngagementService(ConnectedUser);

        #region Codes en links

        /// <summary>De code in hoofdletters, zonder voorvoegsel — wat een scanner ook uitleest, hij komt hier uit.</summary>
        public static string NormalizeCode(string aCode)
        {
            // Null becomes empty and casing is flattened first, so " bp-ab 12-cd " becomes "BP-AB
            // 12-CD", loses the prefix to "AB 12-CD", and the filter below leaves "AB12CD".
            string code = (aCode ?? string.Empty).Trim().ToUpperInvariant();
            // The prefix is removed only once and only at the start; a code without it passes
            // through unchanged, so a bare typed code and a scanned QR value normalize alike.
            if (code.StartsWith(QrPrefix))
                code = code.Substring(QrPrefix.Length);

            // Een ingescande QR-code kan met een scheidingsteken komen; alleen het alfabet telt.
            return new string(code.Where(char.IsLetterOrDigit).ToArray());
        }

        /// <summary>Herkent een QR-code als een gastenpas.</summary>
        public static bool LooksLikePass(string aScanned) => (aScanned ?? string.Empty).Trim().StartsWith(QrPrefix, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Builds the public link for a pass from the owning club's base URL, dropping a trailing
        /// slash so the path never doubles it and URL-escaping the code.
        /// </summary>
        public string PassUrl(string aCode, int aOwnerId)
        {
            string baseUrl = ConnectedUser.GetBaseUrlCore(aOwnerId, false);
            // A null base URL yields a relative "/buddy/..." path rather than an error.
            return (baseUrl ?? string.Empty).TrimEnd('/') + "/buddy/" + Uri.EscapeDataString(aCode ?? string.Empty);
        }

        #endregion

        #region Instellingen en tegoed

        /// <summary>Alle instellingen meebrengen-per-abonnement.</summary>
        public List<SubBuddySettings> GetSubSettings()
        {
            List<SubBuddySettings> res = new List<SubBuddySettings>();
            // A missing table (SQL error 208) is swallowed below, so callers get an empty list and
            // every subscription then behaves as having no guest passes.
            try
            {
                using SqlConnection conn = ConnectedUser.GetConnection();
                using SqlCommand cmd = new SqlCommand("SELECT sub_id, passes, period, access_level, together_required FROM Engagement.STSUBBUDDY", conn) { CommandTimeout = 30 };
                using SqlDataReader rdr = cmd.ExecuteReader();
                // Column order in the SELECT fixes the ordinals read here; period and access_level
                // are tinyint columns read as bytes, and period is cast straight to
                // BuddyPassPeriod.
                while (rdr.Read())
                    res.Add(new SubBuddySettings
                    {
                        SubId = rdr.GetInt32(0),
                        Passes = rdr.GetInt32(1),
                        Period = (BuddyPassPeriod)rdr.GetByte(2),
                        AccessLevel = rdr.GetByte(3),
                        TogetherRequired = rdr.GetBoolean(4),
                    });
            }
            catch (SqlException ex) when (ex.Number == 208)
            {
                // Tabel nog niet aangemaakt: leeg teruggeven.
            }

            return res;
        }

        /// <summary>
        /// Reads the whole table and picks one row in memory; a subscription with no row gets fresh
        /// settings carrying only its SubId, so callers never receive null.
        /// </summary>
        public SubBuddySettings GetSubSettings(int aSubId) => GetSubSettings().FirstOrDefault(s => s.SubId == aSubId) ?? new SubBuddySettings { SubId = aSubId };

        /// <summary>
        /// The INSERT in the batch below only follows when the UPDATE touched no row and the
        /// settings carry passes or require togetherness, so an all-zero setting for a subscription
        /// without a row stores nothing while an existing row is still overwritten with zeros.
        /// </summary>
        public void SaveSubSettings(SubBuddySettings aSettings, string aChangedBy)
        {
            // Null settings or a non-positive SubId end the call without a write or an error.
            if (aSettings == null || aSettings.SubId <= 0)
                return;

            using SqlConnection conn = ConnectedUser.GetConnection();

            // UPDATE eerst, INSERT wanneer nog geen rij bestaat.
            const string sql = @"
UPDATE Engagement.STSUBBUDDY SET passes = @passes, period = @period, access_level = @access, together_required = @together, changed_on = @now, changed_by = @by
WHERE sub_id = @sub;
IF @@ROWCOUNT = 0 AND (@passes > 0 OR @together = 1)
    INSERT INTO Engagement.STSUBBUDDY (sub_id, passes, period, access_level, together_required, changed_on, changed_by)
    VALUES (@sub, @passes, @period, @access, @together, @now, @by);";

            using SqlCommand cmd = new SqlCommand(sql, conn) { CommandTimeout = 30 };
            cmd.Parameters.Add("@sub", SqlDbType.Int).Value = aSettings.SubId;
            // Passes are stored in 0..99, so a request for 150 saves 99 and a negative value saves
            // 0, which also keeps the INSERT from firing.
            cmd.Parameters.Add("@passes", SqlDbType.Int).Value = EngagementUtil.Clamp(aSettings.Passes, 0, 99);
            // A Period value outside the enum falls back to Month before it is cast to the tinyint
            // column.
            cmd.Parameters.Add("@period", SqlDbType.TinyInt).Value = (byte)(Enum.IsDefined(typeof(BuddyPassPeriod), aSettings.Period) ? aSettings.Period : BuddyPassPeriod.Month);
            // Access level is kept in 0..2, so 5 is saved as 2.
            cmd.Parameters.Add("@access", SqlDbType.TinyInt).Value = (byte)EngagementUtil.Clamp(aSettings.AccessLevel, 0, 2);
            cmd.Parameters.Add("@together", SqlDbType.Bit).Value = aSettings.TogetherRequired;
            cmd.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
            // Truncate keeps the changed_by text within the 100-character parameter size.
            cmd.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aChangedBy ?? string.Empty, 100);
            cmd.ExecuteNonQuery();
        }

        /// <summary>Maximum bij een abonnement met het hoogste tegoed — een lid heeft maar één abonnement tegelijk nodig voor het mee te nemen.</summary>
        public BuddyEntitlement Entitlement(int aMemberId, int aOwnerId)
        {
            // This default result is what a member without a running subscription gets; it is
            // returned unchanged when the query below finds none.
            BuddyEntitlement res = new BuddyEntitlement();

            // Lopende abonnementen.
            List<int> subs = new List<int>();
            using (SqlConnection conn = ConnectedUser.GetConnection())
            {
                // A subscription counts as running when its payment row is not deleted, has begun
                // by today and either has no end or ends today or later; DISTINCT keeps one entry
                // per subscription even with several payment rows.
                const string sql = @"
SELECT DISTINCT sub_id FROM Member.STMEMBERPAY
WHERE member_id = @member AND deleted IS NULL AND sub_begin <= @today AND (sub_end IS NULL OR sub_end >= @today)";
                using SqlCommand cmd = new SqlCommand(sql, conn) { CommandTimeout = 30 };
                cmd.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                cmd.Parameters.Add("@today", SqlDbType.DateTime).Value = ConnectedUser.Today;
                using SqlDataReader rdr = cmd.ExecuteReader();
                // NULL sub_id rows are skipped so GetInt32 never reads a null.
                while (rdr.Read())
                    if (!rdr.IsDBNull(0))
                        subs.Add(rdr.GetInt32(0));
            }

            if (subs.Count == 0)
                return res;

            // Only running subscriptions with at least one pass are candidates; one with zero
            // passes cannot set the limit or the together rule.
            List<SubBuddySettings> settings = GetSubSettings().Where(s => subs.Contains(s.SubId) && s.Passes > 0).ToList();
            // Unlimited ranks above everything; the rest rank by passes per month, a yearly count
            // divided by 12. Example: Month with 2 passes against Year with 12 compares 2 with 1,
            // so the monthly subscription wins; Year with 36 (3 per month) would beat it.
            SubBuddySettings best = settings.OrderByDescending(s => s.Period == BuddyPassPeriod.Unlimited)
                                            .ThenByDescending(s => s.Period == BuddyPassPeriod.Year ? (double)s.Passes / 12 : s.Passes)
                                            .FirstOrDefault();
            // When no candidate remains, Passes stays 0 and Period and AccessLevel keep their
            // defaults, but a running campaign can still make the member allowed below.
            if (best != null)
            {
                res.Passes = best.Passes;
                res.Period = best.Period;
                res.AccessLevel = best.AccessLevel;
            }

            // Togetherness comes from any candidate, not just the best one: a single subscription
            // demanding it binds the member.
            res.TogetherRequired = settings.Any(s => s.TogetherRequired);

            // Lopende campagne.
            BuddyCampaignModel camp = RunningCampaign(aOwnerId);
            // Campaign extras are added on top of the subscription's passes and shown by name.
            if (camp != null)
            {
                res.CampaignExtra = camp.ExtraPasses;
                res.CampaignName = camp.Name;
            }

            // Verbruik in de huidige periode (en, wegens de campagne, eventueel sinds het begin ervan).
            DateTime since = res.Period == BuddyPassPeriod.Year
                ? new DateTime(ConnectedUser.Today.Year, 1, 1)
                : new DateTime(ConnectedUser.Today.Year, ConnectedUser.Today.Month, 1);
            // Usage counts from the first of the current month, or from the first of January for a
            // yearly period, and is pulled back to an earlier campaign start so every pass issued
            // during that campaign counts; a campaign that began last month moves since back to
            // its own start day.
            if (camp != null && camp.StartOn < since)
                since = camp.StartOn;

            // Statuses 1, 2 and 3 count as consumed, so issued, used and expired passes use up the
            // allowance while cancelled ones (status 4) give it back.
            res.Used = CountSql("SELECT COUNT(*) FROM Engagement.STBUDDYPASS WHERE member_id = @member AND status IN (1, 2, 3) AND created_on >= @since", aMemberId, since);
            // Allowed only says whether guests are included at all; Create checks the remaining
            // count separately through Left.
            res.Allowed = res.Passes + res.CampaignExtra > 0;
            return res;
        }

        private int CountSql(string aSql, int aMemberId, DateTime aSince)
        {
            using SqlConnection conn = ConnectedUser.GetConnection();
            using SqlCommand cmd = new SqlCommand(aSql, conn) { CommandTimeout = 30 };
            cmd.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
            cmd.Parameters.Add("@since", SqlDbType.DateTime).Value = aSince;
            return Convert.ToInt32(cmd.ExecuteScalar());
        }

        #endregion

        #region Campagnes

        /// <summary>
        /// Lists the campaigns of one club together with those stored under owner 0, newest start
        /// first; a missing table again yields an empty list.
        /// </summary>
        public List<BuddyCampaignModel> Campaigns(int aOwnerId)
        {
            List<BuddyCampaignModel> res = new List<BuddyCampaignModel>();
            try
            {
                using SqlConnection conn = ConnectedUser.GetConnection();
                const string sql = @"
SELECT campaign_id, owner_id, name, start_on, end_on, extra_passes, active FROM Engagement.STBUDDYCAMPAIGN
WHERE owner_id IN (0, @owner) ORDER BY start_on DESC";
                using SqlCommand cmd = new SqlCommand(sql, conn) { CommandTimeout = 30 };
                cmd.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                using SqlDataReader rdr = cmd.ExecuteReader();
                while (rdr.Read())
                    res.Add(new BuddyCampaignModel
                    {
                        CampaignId = rdr.GetInt32(0),
                        OwnerId = rdr.GetInt32(1),
                        Name = rdr.GetString(2),
                        StartOn = rdr.GetDateTime(3),
                        EndOn = rdr.GetDateTime(4),
                        ExtraPasses = rdr.GetInt32(5),
                        Active = rdr.GetBoolean(6),
                    });
            }
            catch (SqlException ex) when (ex.Number == 208)
            {
            }

            return res;
        }

        /// <summary>
        /// Because Campaigns is ordered by start date descending, this picks the most recently
        /// started active campaign whose dates include today, with both start and end days
        /// inclusive; it may be a club campaign or one under owner 0.
        /// </summary>
        public BuddyCampaignModel RunningCampaign(int aOwnerId) => Campaigns(aOwnerId).FirstOrDefault(c => c.Active && c.StartOn <= ConnectedUser.Today && c.EndOn >= ConnectedUser.Today);

        /// <summary>
        /// Validates a campaign, then inserts it when CampaignId is 0 or less or updates it by id;
        /// an update leaves owner_id as it was.
        /// </summary>
        public EngagementActionResult SaveCampaign(int aOwnerId, BuddyCampaignModel aCampaign, string aBy, string aLanguageId)
        {
            // A missing campaign, a blank name or an end before the start fails at once; a one-day
            // campaign with equal start and end is accepted.
            if (aCampaign == null || string.IsNullOrWhiteSpace(aCampaign.Name) || aCampaign.EndOn < aCampaign.StartOn)
                return EngagementActionResult.Fail(Translate("msgEngCampaignInvalid", aLanguageId));

            // Geen twee actieve campagnes die elkaar overlappen.
            if (aCampaign.Active)
            {
                // Only this club's own active campaigns are compared, excluding the one being
                // saved; ranges overlap when each starts on or before the other's end, so one
                // ending on day 10 and another starting on day 10 clash.
                BuddyCampaignModel overlap = Campaigns(aOwnerId).FirstOrDefault(c => c.Active && c.CampaignId != aCampaign.CampaignId && c.OwnerId == aOwnerId
                                                                                     && c.StartOn.Date <= aCampaign.EndOn.Date && c.EndOn.Date >= aCampaign.StartOn.Date);
                // The failure message names the clashing campaign and its dates.
                if (overlap != null)
                    return EngagementActionResult.Fail(Translate("msgEngCampaignOverlap", aLanguageId, overlap.Name, overlap.StartOn.ToString("dd/MM/yyyy"), overlap.EndOn.ToString("dd/MM/yyyy"), ""));
            }

            using SqlConnection conn = ConnectedUser.GetConnection();
            using SqlCommand cmd = new SqlCommand(@"
IF @id > 0
    UPDATE Engagement.STBUDDYCAMPAIGN SET name = @name, start_on = @start, end_on = @end, extra_passes = @extra, active = @active, changed_by = @by WHERE campaign_id = @id;
ELSE
    INSERT INTO Engagement.STBUDDYCAMPAIGN (owner_id, name, start_on, end_on, extra_passes, active, created_on, changed_by)
    VALUES (@owner, @name, @start, @end, @extra, @active, @now, @by);", conn) { CommandTimeout = 30 };
            cmd.Parameters.Add("@id", SqlDbType.Int).Value = aCampaign.CampaignId;
            cmd.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
            // The name is trimmed before truncation; the blank check above guarantees it is not
            // null here.
            cmd.Parameters.Add("@name", SqlDbType.NVarChar, 100).Value = Truncate(aCampaign.Name.Trim(), 100);
            // Only the date parts are stored, matching the date-based overlap check above.
            cmd.Parameters.Add("@start", SqlDbType.Date).Value = aCampaign.StartOn.Date;
            cmd.Parameters.Add("@end", SqlDbType.Date).Value = aCampaign.EndOn.Date;
            // Extra passes are kept in 0..20, so 25 is saved as 20.
            cmd.Parameters.Add("@extra", SqlDbType.Int).Value = EngagementUtil.Clamp(aCampaign.ExtraPasses, 0, 20);
            cmd.Parameters.Add("@active", SqlDbType.Bit).Value = aCampaign.Active;
            // @now is only used by the INSERT branch, for created_on.
            cmd.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
            cmd.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aBy ?? string.Empty, 100);
            cmd.ExecuteNonQuery();
            return EngagementActionResult.Ok();
        }

        #endregion

        #region Een gastenpas maken

        /// <summary>Een meebrengenpas maken voor een aanwezig lid. De snelste weg naar een prospect: naam, telefoon/e-mail, code.</summary>
        public EngagementActionResult Create(int aMemberId, int aOwnerId, BuddyPassRequest aRequest, bool aByStaff, string aCreatedBy, string aLanguageId)
        {
            // Every failure inside, including database errors, is logged and turned into the
            // generic failure message, so callers always get a result and never an exception.
            try
            {
                // Engagement builds a fresh EngagementService on each access; the settings read
                // here drive every rule below.
                EngagementSettings settings = Engagement.GetSettings(aOwnerId);
                if (!settings.BuddyActive)
                    return EngagementActionResult.Fail(Translate("msgEngBuddyOff", aLanguageId));

                // A null request is treated as all fields empty and therefore fails on the name
                // check.
                string firstName = (aRequest?.FirstName ?? string.Empty).Trim();
                string lastName = (aRequest?.LastName ?? string.Empty).Trim();
                string email = (aRequest?.Email ?? string.Empty).Trim();
                string phone = (aRequest?.Phone ?? string.Empty).Trim();

                if (firstName.Length == 0)
                    return EngagementActionResult.Fail(Translate("msgEngBuddyNameRequired", aLanguageId));
                // The guest must be reachable: at least one of email and phone is required.
                if (email.Length == 0 && phone.Length == 0)
                    return EngagementActionResult.Fail(Translate("msgEngBuddyContactRequired", aLanguageId));
                if (email.Length > 0 && !ClubUtilities.IsValidEmail(email))
                    return EngagementActionResult.Fail(Translate("msgEngInvalidEmail", aLanguageId));

                // The phone is rewritten in international form using the club's country code, or
                // "BE" when the club is not found; the later checks and the stored pass use this
                // form.
                if (phone.Length > 0)
                    phone = Countries.ToInternationalNumber(phone, ConnectedUser.Clubs.FindByClubId(aOwnerId)?.CountryCode ?? "BE");

                // De brenger moet een bestaand lid zijn.
                Member member = new Member(ConnectedUser, aMemberId);
                if (member.Id <= 0)
                    return EngagementActionResult.Fail(Translate("msgNoDataFound", aLanguageId));

                // Niet het lid zelf.
                if ((email.Length > 0 && string.Equals(email, member.EmailAddress?.Trim(), StringComparison.OrdinalIgnoreCase)) || SamePhone(phone, member.MobileNumber))
                    return EngagementActionResult.Fail(Translate(aByStaff ? "msgEngBuddyIsMemberStaff" : "msgEngBuddyIsYou", aLanguageId));

                // Geen tweede lidmaatschap.
                if (IsExistingMember(email, phone))
                    return EngagementActionResult.Fail(Translate("msgEngBuddyAlreadyMember", aLanguageId));

                // Staff and members take different paths: staff only need the subscription or
                // campaign to include guests, members also need passes left. Members are further
                // limited to one self-made pass per day (source 1, not cancelled), and both paths
                // stop once the guest has reached the yearly visit limit.
                BuddyEntitlement ent = Entitlement(aMemberId, aOwnerId);

                // Staf mag ook zonder resterend tegoed een pas maken, zolang het abonnement gasten toelaat.
                if (!aByStaff || (!ent.Allowed))
                {
                    // For staff this block only runs when guests are not included, so it always
                    // fails on this first check; staff with guests included skip the
                    // remaining-count test.
                    if (!ent.Allowed)
                        return EngagementActionResult.Fail(Translate("msgEngBuddyNotIncluded", aLanguageId));
                    // Left is the remaining count the entitlement reports; zero or less blocks a
                    // member.
                    if (ent.Left <= 0)
                        return EngagementActionResult.Fail(Translate("msgEngBuddyNoPassesLeft", aLanguageId));
                }

                // Een lid maakt zelf maximaal één pas per dag.
                if (!aByStaff && CountSql("SELECT COUNT(*) FROM Engagement.STBUDDYPASS WHERE member_id = @member AND source = 1 AND status <> 4 AND created_on >= @since", aMemberId, ConnectedUser.Today) > 0)
                    return EngagementActionResult.Fail(Translate("msgEngBuddyOnePerDay", aLanguageId));

                // Misbruik: een gast die maar blijft komen.
                if (settings.BuddyMaxVisitsPerGuest > 0 && GuestVisits(email, phone) >= settings.BuddyMaxVisitsPerGuest)
                    return EngagementActionResult.Fail(Translate("msgEngBuddyGuestLimit", aLanguageId));

                // A requested date in the past is moved to today; without a date the pass starts
                // today.
                DateTime validFrom = (aRequest?.Date ?? ConnectedUser.Today).Date;
                if (validFrom < ConnectedUser.Today)
                    validFrom = ConnectedUser.Today;
                // A chosen date makes a one-day pass; otherwise the pass spans BuddyValidDays days
                // including the first, so 3 days from day 10 runs to day 12.
                DateTime validTo = aRequest?.Date != null ? validFrom : validFrom.AddDays(settings.BuddyValidDays - 1);

                // De gast wordt een prospect, met de brenger als bron.
                string source = Translate("lblEngSourceBuddy", ConnectedUser.CultureId);
                Drabezo.TorveNo.BusinessLayer.Sales.Sale prospect = null;
                // An existing prospect matched on phone and email is reused, so a guest brought
                // twice stays one sales record.
                int? existing = ConnectedUser.SaleSaleFactory.SelectIdByMobileAndEmail(phone, email);
                if (existing.HasValue && existing.Value > 0)
                    prospect = new Drabezo.TorveNo.BusinessLayer.Sales.Sale(ConnectedUser, existing.Value);

                if (prospect == null)
                {
                    // A new prospect is added with the translated buddy source, a translated text
                    // naming the host, the first step from Steps.GetBegin and the host's language,
                    // or the user's culture, cut to five characters.
                    prospect = ConnectedUser.SaleSaleFactory.Add(firstName, lastName, "", "", "", null, "", phone, email, GenderType.Unknown,
                                                                 aOwnerId, source,
                                                                 Translate("lblEngBuddyOf", ConnectedUser.CultureId, member.FullName),
                                                                 "", ConnectedUser.Steps.GetBegin(), false, Truncate(member.LanguageId ?? ConnectedUser.CultureId, 5));
                    // The source is looked up or added in the sales configuration; its stored
                    // description is set on the prospect, falling back to the translated text, and
                    // saved with Update.
                    Drabezo.TorveNo.BusinessLayer.Sales.ConfigItem src = ConnectedUser.SaleConfigItems.GetOrAddSource(source, source);
                    prospect.ProspectSource = src?.Description ?? source;
                    prospect.Update(source);
                }

                // De code.
                int passId = 0;
                string code = null;
                // The campaign is read once, so every insert attempt links the pass to the same
                // campaign, or to none.
                BuddyCampaignModel camp = RunningCampaign(aOwnerId);
                using (SqlConnection conn = ConnectedUser.GetConnection())
                {
                    // Up to ten random six-character codes are tried; the SQL returns 0 on a
                    // duplicate key (errors 2601 and 2627) and rethrows anything else, so the loop
                    // only repeats on a code collision and stops as soon as an id comes back.
                    for (int attempt = 0; attempt < 10 && passId == 0; attempt++)
                    {
                        code = ReferralService.NewCode(6);
                        const string sql = @"
BEGIN TRY
    INSERT INTO Engagement.STBUDDYPASS (owner_id, member_id, sale_id, code, buddy_first_name, buddy_last_name, buddy_phone, buddy_email, valid_from, valid_to,
        status, source, campaign_id, created_on, created_by)
    VALUES (@owner, @member, @sale, @code, @first, @last, @phone, @email, @from, @to, 1, @source, @campaign, @now, @by);
    SELECT CAST(SCOPE_IDENTITY() AS int);
END TRY
BEGIN CATCH
    IF ERROR_NUMBER() NOT IN (2601, 2627) THROW;
    SELECT 0;
END CATCH";
                        using SqlCommand cmd = new SqlCommand(sql, conn) { CommandTimeout = 30 };
                        cmd.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                        cmd.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                        cmd.Parameters.Add("@sale", SqlDbType.Int).Value = prospect.Id;
                        // The code parameter is VarChar(10); List searches with the same size.
                        cmd.Parameters.Add("@code", SqlDbType.VarChar, 10).Value = code;
                        cmd.Parameters.Add("@first", SqlDbType.NVarChar, 100).Value = Truncate(firstName, 100);
                        cmd.Parameters.Add("@last", SqlDbType.NVarChar, 100).Value = Truncate(lastName, 100);
                        cmd.Parameters.Add("@phone", SqlDbType.NVarChar, 40).Value = Truncate(phone, 40);
                        cmd.Parameters.Add("@email", SqlDbType.NVarChar, 150).Value = Truncate(email, 150);
                        cmd.Parameters.Add("@from", SqlDbType.Date).Value = validFrom;
                        cmd.Parameters.Add("@to", SqlDbType.Date).Value = validTo;
                        // Source records who made the pass, which the one-per-day rule above
                        // filters on.
                        cmd.Parameters.Add("@source", SqlDbType.TinyInt).Value = (byte)(aByStaff ? BuddyPassSource.Staff : BuddyPassSource.Member);
                        // With no running campaign the column is written as NULL.
                        cmd.Parameters.Add("@campaign", SqlDbType.Int).Value = (object)camp?.CampaignId ?? DBNull.Value;
                        cmd.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                        cmd.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aCreatedBy ?? string.Empty, 100);
                        passId = Convert.ToInt32(cmd.ExecuteScalar());
                    }
                }

                // Ten collisions in a row leave passId at 0 and end with the generic failure; the
                // prospect made above stays in place.
                if (passId == 0)
                    return EngagementActionResult.Fail(Translate("msgEngBuddyFailed", aLanguageId));

                // The prospect history line records the code, the host and the validity period in
                // day/month/year form.
                prospect.InsertHistory(aCreatedBy, Translate("lblEngBuddyPass", ConnectedUser.CultureId), string.Empty,
                                       string.Format("{0} · {1} · {2:dd/MM/yyyy}-{3:dd/MM/yyyy}", code, member.FullName, validFrom, validTo));

                // The referral lead is attached only when referrals are enabled, passing the
                // prospect, the Buddy channel, the pass id and the host's id.
                if (settings.ReferralsActive)
                    new ReferralService(ConnectedUser).AttachLead(prospect.Id, null, ReferralChannel.Buddy, aOwnerId, passId, aMemberId);

                // SendInvite catches and logs its own errors, so a failed delivery never turns a
                // created pass into a failure.
                SendInvite(passId, prospect, member, settings, aOwnerId);

                // The automation payload carries the pass id, code and guest first name as JSON.
                Drabezo.TorveNo.BusinessLayer.Automation.AutomationEventHub.Publish(ConnectedUser, aOwnerId, Drabezo.TorveNo.BusinessLayer.Automation.AutomationTriggerType.BuddyPassCreated,
                                                                                     aMemberId, Newtonsoft.Json.JsonConvert.SerializeObject(new { PassId = passId, Code = code, BuddyFirstName = firstName }));
                // The pass is reloaded through Get so the result carries the host name and the
                // computed URL.
                return EngagementActionResult.Ok(Get(passId));
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "Create", string.Format("member {0}", aMemberId));
                return EngagementActionResult.Fail(Translate("msgEngBuddyFailed", aLanguageId));
            }
        }

        #endregion

        #region Verzenden

        /// <summary>De gast krijgt zijn pas per e-mail of SMS. De huisregels gaan alleen mee in de mail.</summary>
        private void SendInvite(int aPassId, Drabezo.TorveNo.BusinessLayer.Sales.Sale aSale, Member aHost, EngagementSettings aSettings, int aOwnerId)
        {
            try
            {
                // The pass is reloaded so the tokens use the stored values and the PassUrl that
                // List fills in.
                BuddyPassModel pass = Get(aPassId);
                // Language order: the prospect's own language, then the host's, then the user's
                // culture.
                string lang = !string.IsNullOrWhiteSpace(aSale.LanguageId) ? aSale.LanguageId : aHost.LanguageId ?? ConnectedUser.CultureId;
                string clubName = ConnectedUser.Clubs.FindByClubId(aOwnerId)?.Description ?? string.Empty;

                // The club's own invite text in that language wins; the translated default is used
                // when it is blank.
                string text = EngagementSettings.Localized(aSettings.BuddyInviteText, lang);
                if (string.IsNullOrWhiteSpace(text))
                    text = Translate("msgEngBuddyInviteDefault", lang);

                string rules = EngagementSettings.Localized(aSettings.BuddyHouseRules, lang);
                bool sent = false;

                if (aSale.HasValidEmail)
                {
                    // De regels horen in de mail, niet in de SMS.
                    string subject = Translate("lblEngBuddyInviteSubject", lang, aHost.Firstname, clubName);
                    // House rules, when present, are appended after a blank line.
                    string htmlBody = string.IsNullOrWhiteSpace(rules) ? text : text.TrimEnd() + "\n\n" + rules;

                    // In de huisstijl van de club.
                    string branded = new Drabezo.TorveNo.BusinessLayer.Automation.AutomationRunner(ConnectedUser).BrandedEmailBody(aOwnerId, htmlBody, lang);
                    // Tokens are replaced after branding and in HTML mode, so characters such as <
                    // or & in names or codes are encoded in the mail.
                    branded = ReplacePassTokens(branded, pass, aHost.Firstname, clubName, true);
                    // A channel counts as sent when its queue call returns a positive value; |=
                    // keeps a queued mail from being reset by a failed SMS.
                    sent |= aSale.SendEmailQueued(subject, branded, "Community") > 0;
                }

                // The SMS goes out when the prospect's mobile number is longer than three
                // characters, in addition to any mail, and carries the plain invite text without
                // house rules or encoding.
                if ((aSale.MobileNumber ?? string.Empty).Length > 3)
                    sent |= aSale.SendSMSQueued(ReplacePassTokens(text, pass, aHost.Firstname, clubName, false), "Community") > 0;

                // sent_on is stamped only when at least one message was queued.
                if (sent)
                {
                    using SqlConnection conn = ConnectedUser.GetConnection();
                    using SqlCommand cmd = new SqlCommand("UPDATE Engagement.STBUDDYPASS SET sent_on = @now WHERE pass_id = @id", conn) { CommandTimeout = 30 };
                    cmd.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    cmd.Parameters.Add("@id", SqlDbType.Int).Value = aPassId;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "SendInvite", string.Format("pass {0}", aPassId));
            }
        }

        /// <summary>De tekens voor de pas: [BUDDYFIRSTNAME], [REFERRERFIRSTNAME], [BUDDYPASSCODE], [BUDDYPASSURL], [VALIDUNTIL] en [CLUBNAME].</summary>
        public static string ReplacePassTokens(string aText, BuddyPassModel aPass, string aHostFirstName, string aClubName, bool aHtml = false)
        {
            // In HTML mode each value is encoded before insertion; null values become empty in
            // both modes.
            string ReplaceValue(string aValue) => aHtml ? WebUtility.HtmlEncode(aValue ?? string.Empty) : aValue ?? string.Empty;

            // These are plain, case-sensitive replaces, so a token written in other casing stays
            // in the text.
            string res = aText ?? string.Empty;
            res = res.Replace("[BUDDYFIRSTNAME]", ReplaceValue(aPass?.BuddyFirstName));
            res = res.Replace("[REFERRERFIRSTNAME]", ReplaceValue(aHostFirstName));
            res = res.Replace("[BUDDYPASSCODE]", ReplaceValue(aPass?.Code));
            res = res.Replace("[BUDDYPASSURL]", ReplaceValue(aPass?.PassUrl));
            // With a null pass the date becomes empty rather than a default date.
            res = res.Replace("[VALIDUNTIL]", ReplaceValue(aPass?.ValidTo.ToString("dd/MM/yyyy")));
            res = res.Replace("[CLUBNAME]", ReplaceValue(aClubName));
            return res;
        }

        #endregion

        #region Doorzoeken en inchecken

        /// <summary>Een openstaande pas intrekken.</summary>
        public EngagementActionResult Cancel(int aPassId, int? aMemberId, string aBy, string aLanguageId)
        {
            using SqlConnection conn = ConnectedUser.GetConnection();

            // Met aMemberId alleen de eigen passen van dat lid; zonder (staf) elke pas.
            const string sql = @"
UPDATE Engagement.STBUDDYPASS SET status = 4, checkin_by = @by
WHERE pass_id = @id AND status = 1 AND (@member IS NULL OR member_id = @member)";
            using SqlCommand cmd = new SqlCommand(sql, conn) { CommandTimeout = 30 };
            // A pass that List shows as expired still has status 1 until ExpirePasses runs, so it
            // can still be cancelled here.
            cmd.Parameters.Add("@id", SqlDbType.Int).Value = aPassId;
            // A null member id is sent as NULL, which turns off the ownership filter for staff.
            cmd.Parameters.Add("@member", SqlDbType.Int).Value = (object)aMemberId ?? DBNull.Value;
            cmd.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aBy ?? string.Empty, 100);
            // Only an issued pass (status 1) can be cancelled, and checkin_by is reused to record
            // who cancelled; a used, expired or cancelled pass, an unknown id or another member's
            // pass updates no row and gives the cannot-cancel message.
            return cmd.ExecuteNonQuery() > 0 ? EngagementActionResult.Ok() : EngagementActionResult.Fail(Translate("msgEngBuddyCannotCancel", aLanguageId));
        }

        /// <summary>Een pas via zijn id.</summary>
        public BuddyPassModel Get(int aPassId) => List(-1, null, null, aPassId).FirstOrDefault();

        /// <summary>Een pas via de gescande code. De scanner hoeft het voorvoegsel niet te ontleden: wat er ook wordt gelezen, de code wordt genormaliseerd.</summary>
        public BuddyPassModel GetByCode(string aCode)
        {
            string code = NormalizeCode(aCode);
            // Codes shorter than four characters after normalization return null without a query.
            return code.Length < 4 ? null : List(-1, null, null, null, code).FirstOrDefault();
        }

        /// <summary>De passen, gefilterd. aOwnerId -1 geeft de passen van alle clubs.</summary>
        public List<BuddyPassModel> List(int aOwnerId, int? aMemberId = null, BuddyPassStatus? aStatus = null, int? aPassId = null, string aCode = null, int aTake = 500, int? aSaleId = null)
        {
            List<BuddyPassModel> res = new List<BuddyPassModel>();
            // A missing table yields an empty list, as in GetSubSettings.
            try
            {
                using SqlConnection conn = ConnectedUser.GetConnection();
                // Each filter is skipped when its parameter is NULL, or -1 for the owner, so one
                // statement serves Get, GetByCode and full listings; rows come newest first,
                // capped by TOP.
                const string sql = @"
SELECT TOP (@take) p.pass_id, p.owner_id, p.member_id, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))), p.sale_id, p.code,
       p.buddy_first_name, p.buddy_last_name, p.buddy_phone, p.buddy_email, p.valid_from, p.valid_to, p.status, p.source, p.created_on,
       p.sent_on, p.used_on, p.refuse_reason, p.flags, CASE WHEN ISNULL(s.member_id, 0) > 0 THEN 1 ELSE 0 END
FROM Engagement.STBUDDYPASS p
LEFT JOIN Member.STMEMBER m ON m.member_id = p.member_id
LEFT JOIN Sales.STSALE s ON s.sale_id = p.sale_id
WHERE (@owner = -1 OR p.owner_id = @owner)
  AND (@member IS NULL OR p.member_id = @member)
  AND (@status IS NULL OR p.status = @status)
  AND (@id IS NULL OR p.pass_id = @id)
  AND (@code IS NULL OR p.code = @code)
  AND (@sale IS NULL OR p.sale_id = @sale)
ORDER BY p.created_on DESC";
                using SqlCommand cmd = new SqlCommand(sql, conn) { CommandTimeout = 30 };
                // The row cap is held between 1 and 5000; the default is 500.
                cmd.Parameters.Add("@take", SqlDbType.Int).Value = EngagementUtil.Clamp(aTake, 1, 5000);
                cmd.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                cmd.Parameters.Add("@member", SqlDbType.Int).Value = (object)aMemberId ?? DBNull.Value;
                cmd.Parameters.Add("@status", SqlDbType.TinyInt).Value = aStatus.HasValue ? (byte)aStatus.Value : (object)DBNull.Value;
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = (object)aPassId ?? DBNull.Value;
                cmd.Parameters.Add("@code", SqlDbType.VarChar, 10).Value = (object)aCode ?? DBNull.Value;
                cmd.Parameters.Add("@sale", SqlDbType.Int).Value = (object)aSaleId ?? DBNull.Value;

                using SqlDataReader rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    // The host name is built in SQL from surname and name; Converted is 1 when the
                    // prospect's sale row carries a member id above zero.
                    BuddyPassModel pass = new BuddyPassModel
                    {
                        PassId = rdr.GetInt32(0),
                        OwnerId = rdr.GetInt32(1),
                        MemberId = rdr.GetInt32(2),
                        MemberName = rdr.IsDBNull(3) ? null : rdr.GetString(3),
                        SaleId = rdr.IsDBNull(4) ? (int?)null : rdr.GetInt32(4),
                        Code = rdr.GetString(5),
                        BuddyFirstName = rdr.GetString(6),
                        BuddyLastName = rdr.IsDBNull(7) ? null : rdr.GetString(7),
                        BuddyPhone = rdr.IsDBNull(8) ? null : rdr.GetString(8),
                        BuddyEmail = rdr.IsDBNull(9) ? null : rdr.GetString(9),
                        ValidFrom = rdr.GetDateTime(10),
                        ValidTo = rdr.GetDateTime(11),
                        Status = (BuddyPassStatus)rdr.GetByte(12),
                        Source = rdr.GetByte(13),
                        CreatedOn = rdr.GetDateTime(14),
                        SentOn = rdr.IsDBNull(15) ? (DateTime?)null : rdr.GetDateTime(15),
                        UsedOn = rdr.IsDBNull(16) ? (DateTime?)null : rdr.GetDateTime(16),
                        RefuseReason = rdr.IsDBNull(17) ? null : rdr.GetString(17),
                        Flags = rdr.IsDBNull(18) ? null : rdr.GetString(18),
                        Converted = rdr.GetInt32(19) == 1,
                    };

                    // Een openstaande pas waarvan de datum voorbij is, is verlopen — zonder een taak die ze wegschrijft.
                    if (pass.Status == BuddyPassStatus.Issued && pass.ValidTo < ConnectedUser.Today)
                        pass.Status = BuddyPassStatus.Expired;

                    // Each row gets its link through PassUrl, which calls GetBaseUrlCore once per
                    // pass.
                    pass.PassUrl = PassUrl(pass.Code, pass.OwnerId);
                    res.Add(pass);
                }
            }
            catch (SqlException ex) when (ex.Number == 208)
            {
            }

            return res;
        }

        /// <summary>Zet openstaande passen waarvan de datum voorbij is in de database op verlopen.</summary>
        public void ExpirePasses(int aOwnerId)
        {
            using SqlConnection conn = ConnectedUser.GetConnection();
            // Persists what List only computes: issued passes of one club whose last valid day is
            // before today move to status 3.
            const string sql = "UPDATE Engagement.STBUDDYPASS SET status = 3 WHERE owner_id = @owner AND status = 1 AND valid_to < @today";
            using SqlCommand cmd = new SqlCommand(sql, conn) { CommandTimeout = 120 };
            cmd.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
            // @today is sent as a Date, so a pass with valid_to equal to today stays open.
            cmd.Parameters.Add("@today", SqlDbType.Date).Value = ConnectedUser.Today;
            cmd.ExecuteNonQuery();
        }

        /// <summary>De deur aan het onthaal. Met OpenGate mag de gast binnen.</summary>
        public GuestCheckInResult CheckIn(string aCode, int aOwnerId, int aCheckInPointId, string aBy, string aLanguageId)
        {
            // Every exit returns this object; refusals go through Refuse, which sets Success and
            // OpenGate to false.
            GuestCheckInResult res = new GuestCheckInResult();
            try
            {
                // GetByCode normalizes whatever the scanner read, so a prefixed QR value and a
                // typed code find the same pass; List has already reported stale issued passes as
                // Expired, so they fail the validity check below.
                BuddyPassModel pass = GetByCode(aCode);
                if (pass == null)
                    return Refuse(res, null, Translate("msgEngBuddyPassUnknown", aLanguageId));

                // Guest and host names are filled before any further check, so a refusal can still
                // show who is at the door.
                res.PassId = pass.PassId;
                res.BuddyName = (pass.BuddyFirstName + " " + pass.BuddyLastName).Trim();
                res.HostName = pass.MemberName;

                // Settings come from the pass's owner, not from the scanning club. A pass from
                // another club is then refused unless the scanning owner is 0 or less or the pass
                // belongs to owner 0, and a used pass is refused with its time of use.
                EngagementSettings settings = Engagement.GetSettings(pass.OwnerId);
                if (!settings.BuddyActive)
                    return Refuse(res, null, Translate("msgEngBuddyOff", aLanguageId));

                // Een pas van een andere club wordt niet hier gescand.
                if (aOwnerId > 0 && pass.OwnerId != aOwnerId && pass.OwnerId != 0)
                    return Refuse(res, pass, Translate("msgEngBuddyOtherClub", aLanguageId));

                // Kan maar eenmaal.
                if (pass.Status == BuddyPassStatus.Used)
                    return Refuse(res, null, Translate("msgEngBuddyPassUsed", aLanguageId, pass.UsedOn?.ToString("dd/MM HH:mm") ?? string.Empty));

                // Anything not issued, such as expired or cancelled, or outside its inclusive date
                // window is refused with the valid dates.
                if (pass.Status != BuddyPassStatus.Issued || ConnectedUser.Today < pass.ValidFrom || ConnectedUser.Today > pass.ValidTo)
                    return Refuse(res, null, Translate("msgEngBuddyPassNotValid", aLanguageId, pass.ValidFrom.ToString("dd/MM/yyyy"), pass.ValidTo.ToString("dd/MM/yyyy")));

                // Alleen aan de ingestelde incheckpunten.
                if (aCheckInPointId > 0 && !settings.BuddyCheckInPointIds.Contains(aCheckInPointId))
                    return Refuse(res, null, Translate("msgEngBuddyNotAtThisPoint", aLanguageId));

                // De club moet toegang verlenen.
                Club club = ConnectedUser.Clubs.FindByClubId(pass.OwnerId > 0 ? pass.OwnerId : aOwnerId);
                // The club is the pass's owner, or the scanning club when the pass has owner 0;
                // when no club is found the access check is skipped.
                if (club != null)
                {
                    // A null answer or a Success code lets the guest through; any other code
                    // refuses with the club's own message.
                    ReturnModel access = club.HasAccess(aLanguageId);
                    if (access != null && access.ReturnCode != ReturnCodes.Success)
                        return Refuse(res, null, access.Message);
                }

                // Misbruik: een gast die maar blijft komen.
                if (settings.BuddyMaxVisitsPerGuest > 0 && GuestVisits(pass.BuddyEmail, pass.BuddyPhone) >= settings.BuddyMaxVisitsPerGuest)
                    return Refuse(res, pass, Translate("msgEngBuddyGuestLimit", aLanguageId));

                // Alleen samen met de brenger: die moet kort tevoren zelf ingecheckt zijn.
                BuddyEntitlement ent = Entitlement(pass.MemberId, pass.OwnerId);
                // The together rule applies only when a subscription demands it and
                // BuddyTogetherMinutes is positive; with 30 minutes the host needs an accepted
                // check-in since 30 minutes before now.
                if (ent.TogetherRequired && settings.BuddyTogetherMinutes > 0 && !HostCheckedInRecently(pass.MemberId, settings.BuddyTogetherMinutes))
                    return Refuse(res, null, Translate("msgEngBuddyHostFirst", aLanguageId, pass.MemberName ?? string.Empty));

                // Het gebruik, eenmaal.
                using (SqlConnection conn = ConnectedUser.GetConnection())
                {
                    // The status = 1 condition makes the use one-time: when two scanners read the
                    // same code at once, only the first update changes a row and the other gets
                    // the already-used refusal below.
                    const string sql = @"
UPDATE Engagement.STBUDDYPASS SET status = 2, used_on = @now, checkin_point_id = @point, checkin_by = @by
WHERE pass_id = @id AND status = 1";
                    using SqlCommand cmd = new SqlCommand(sql, conn) { CommandTimeout = 30 };
                    cmd.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    // A check-in point of zero or less is stored as NULL.
                    cmd.Parameters.Add("@point", SqlDbType.Int).Value = aCheckInPointId > 0 ? aCheckInPointId : (object)DBNull.Value;
                    cmd.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aBy ?? string.Empty, 100);
                    cmd.Parameters.Add("@id", SqlDbType.Int).Value = pass.PassId;
                    if (cmd.ExecuteNonQuery() == 0)
                        return Refuse(res, null, Translate("msgEngBuddyPassUsed", aLanguageId, string.Empty));
                }

                // De brenger krijgt punten.
                if (settings.PointsBuddyVisited > 0)
                    Engagement.AwardPoints(pass.MemberId, pass.OwnerId, settings.PointsBuddyVisited, "buddy", "p" + pass.PassId.ToString(),
                                           Translate("lblEngBuddyVisitedPoints", ConnectedUser.CultureId, pass.BuddyFirstName), aBy);

                // Het bezoek komt in de verkoophistorie van de prospect.
                if (pass.SaleId.HasValue && pass.SaleId.Value > 0)
                {
                    // The history entry has its own try, so a failure there is logged without
                    // undoing the admission; the host's points were awarded above with a reference
                    // of "p" plus the pass id.
                    try
                    {
                        new Drabezo.TorveNo.BusinessLayer.Sales.Sale(ConnectedUser, pass.SaleId.Value).InsertHistory(aBy, Translate("lblEngBuddyVisit", ConnectedUser.CultureId), string.Empty, (pass.Code + " · " + pass.MemberName));
                    }
                    catch (Exception ex2)
                    {
                        InsertLoggingError(ex2, "CheckIn", string.Empty);
                    }

                    // The visit event is published against the prospect's sale id, only for passes
                    // that have one.
                    Drabezo.TorveNo.BusinessLayer.Automation.AutomationEventHub.PublishLead(ConnectedUser, pass.OwnerId, Drabezo.TorveNo.BusinessLayer.Automation.AutomationTriggerType.BuddyVisited,
                                                                                             pass.SaleId.Value, Newtonsoft.Json.JsonConvert.SerializeObject(new { PassId = pass.PassId, MemberId = pass.MemberId }));
                }

                // Only this path sets Success and OpenGate to true.
                res.Success = true;
                res.OpenGate = true;
                res.Message = Translate("msgEngBuddyWelcome", aLanguageId, pass.BuddyFirstName, pass.MemberName ?? string.Empty);
                return res;
            }
            catch (Exception ex)
            {
                // On an exception only the message is set here; fields filled earlier, such as the
                // names and pass id, stay in the result.
                InsertLoggingError(ex, "CheckIn", string.Format("code {0}", aCode));
                res.Message = Translate("msgEngBuddyFailed", aLanguageId);
                return res;
            }
        }

        /// <summary>
        /// Marks a result as refused and, when a pass is given, stores the message as refuse_reason
        /// on it; CheckIn passes the pass only for the other-club and guest-limit refusals.
        /// </summary>
        private GuestCheckInResult Refuse(GuestCheckInResult aResult, BuddyPassModel aPassToFlag, string aMessage)
        {
            aResult.Success = false;
            aResult.OpenGate = false;
            aResult.Message = aMessage;

            if (aPassToFlag != null)
            {
                // De reden van de weigering komt op de pas.
                try
                {
                    using SqlConnection conn = ConnectedUser.GetConnection();
                    using SqlCommand cmd = new SqlCommand("UPDATE Engagement.STBUDDYPASS SET refuse_reason = @reason WHERE pass_id = @id", conn) { CommandTimeout = 30 };
                    // The reason is cut to 200 characters to fit the parameter.
                    cmd.Parameters.Add("@reason", SqlDbType.NVarChar, 200).Value = Truncate(aMessage ?? string.Empty, 200);
                    cmd.Parameters.Add("@id", SqlDbType.Int).Value = aPassToFlag.PassId;
                    cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    // A failed write is logged and the refusal is still returned.
                    InsertLoggingError(ex, "Refuse", string.Empty);
                }
            }

            return aResult;
        }

        /// <summary>Is de brenger de laatste minuten zelf ingecheckt?</summary>
        private bool HostCheckedInRecently(int aMemberId, int aMinutes)
        {
            using SqlConnection conn = ConnectedUser.GetConnection();
            // Counts the host's own log rows, those without a child_member_id, since the window
            // start whose checkin_status is in the accepted list.
            const string sql = @"
SELECT COUNT(*) FROM Member.STMEMBERLOG
WHERE member_id = @member AND visit_date >= @since AND child_member_id IS NULL
  AND checkin_status IN (SELECT TRY_CAST(value AS int) FROM STRING_SPLIT(@accepted, ','))";
            using SqlCommand cmd = new SqlCommand(sql, conn) { CommandTimeout = 30 };
            cmd.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
            // At 18:00 with 30 minutes, for example, the window starts at 17:30.
            cmd.Parameters.Add("@since", SqlDbType.DateTime).Value = Now.AddMinutes(-aMinutes);
            // The accepted statuses travel as one comma-separated string and are split back in SQL
            // with STRING_SPLIT; TRY_CAST turns a non-numeric entry into NULL, which matches
            // nothing.
            cmd.Parameters.Add("@accepted", SqlDbType.VarChar, 200).Value = string.Join(",", CheckInResultTypeExtensions.AcceptedStatuses);
            return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
        }

        /// <summary>Hoe vaak die gast het afgelopen jaar heeft ingecheckt op een brengpas.</summary>
        private int GuestVisits(string aEmail, string aPhone)
        {
            string email = (aEmail ?? string.Empty).Trim();
            // Phones are compared on their last eight digits only, so "0470 11 22 33" becomes
            // "70112233"; fewer than eight digits turns the phone match off.
            string phone = new string((aPhone ?? string.Empty).Where(char.IsDigit).ToArray());
            if (phone.Length >= 8)
                phone = phone.Substring(phone.Length - 8);
            else
                phone = string.Empty;

            // With neither an email nor a usable phone the guest counts as never seen, so the
            // caller's limit passes.
            if (email.Length == 0 && phone.Length == 0)
                return 0;

            using SqlConnection conn = ConnectedUser.GetConnection();
            // Only used passes (status 2) from the last twelve months count; on the stored side
            // spaces, plus signs and slashes are removed before the last eight characters are
            // taken.
            const string sql = @"
SELECT COUNT(*) FROM Engagement.STBUDDYPASS
WHERE status = 2 AND used_on >= @since
  AND ((@email <> '' AND buddy_email = @email) OR (@phone <> '' AND RIGHT(REPLACE(REPLACE(REPLACE(buddy_phone, ' ', ''), '+', ''), '/', ''), 8) = @phone))";
            using SqlCommand cmd = new SqlCommand(sql, conn) { CommandTimeout = 30 };
            cmd.Parameters.Add("@since", SqlDbType.DateTime).Value = Now.AddMonths(-12);
            cmd.Parameters.Add("@email", SqlDbType.NVarChar, 150).Value = email;
            cmd.Parameters.Add("@phone", SqlDbType.VarChar, 20).Value = phone;
            return Convert.ToInt32(cmd.ExecuteScalar());
        }

        /// <summary>Is dit al een lid, met een inschrijving?</summary>
        internal bool IsExistingMember(string aEmail, string aPhone)
        {
            // Uses the same email and eight-digit phone normalization as GuestVisits; with neither
            // available, nobody is treated as a member.
            string email = (aEmail ?? string.Empty).Trim();
            string phone = new string((aPhone ?? string.Empty).Where(char.IsDigit).ToArray());
            phone = phone.Length >= 8 ? phone.Substring(phone.Length - 8) : string.Empty;
            if (email.Length == 0 && phone.Length == 0)
                return false;

            using SqlConnection conn = ConnectedUser.GetConnection();
            // Any member row matching on email or on the phone tail counts; the email comparison
            // follows the database collation.
            const string sql = @"
SELECT COUNT(*) FROM Member.STMEMBER
WHERE (@email <> '' AND email_address = @email)
   OR (@phone <> '' AND RIGHT(REPLACE(REPLACE(REPLACE(ISNULL(mobile_nbr, ''), ' ', ''), '+', ''), '/', ''), 8) = @phone)";
            using SqlCommand cmd = new SqlCommand(sql, conn) { CommandTimeout = 30 };
            cmd.Parameters.Add("@email", SqlDbType.NVarChar, 150).Value = email;
            cmd.Parameters.Add("@phone", SqlDbType.VarChar, 20).Value = phone;
            return Convert.ToInt32(cmd.ExecuteScalar()) > 0;
        }

        /// <summary>
        /// Stops a member from bringing themselves: the guest phone, already in international form,
        /// is compared with the member's mobile number.
        /// </summary>
        private static bool SamePhone(string aA, string aB)
        {
            string a = new string((aA ?? string.Empty).Where(char.IsDigit).ToArray());
            string b = new string((aB ?? string.Empty).Where(char.IsDigit).ToArray());
            // Both numbers are reduced to digits and each needs at least eight, so an empty or
            // short number never matches; then the EngagementUtil.Tail values of length 8 are
            // compared.
            return a.Length >= 8 && b.Length >= 8 && EngagementUtil.Tail(a, 8) == EngagementUtil.Tail(b, 8);
        }

        #endregion
    }
}
