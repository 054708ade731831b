/*
 * Runs a member-get-member referral program on the Engagement.STREFERRAL and STREFERRALCODE
 * tables. Each member gets a stored code and a join link. A landing form or an app registration
 * records a pending referral through AttachLead or AttachMember. CheckMember and the daily run
 * then use IsConverted to spot a conversion and hand it to Convert, which rejects the referral,
 * queues it for review, or passes it to Reward. Approve, Reject, SetReferrer and ClawBack let
 * staff or the daily run move a referral later on. Every status change is a conditional UPDATE, so
 * two callers racing on one row cannot both move it, and List is the one reader all of these paths
 * reload rows through.
 */
using Drabezo.TorveNo.BusinessLayer.Automation;
using static Drabezo.TorveNo.BusinessLayer.Member;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.Engagement
{
    /// <summary>
    /// Member-get-member: every member has a code and a link. A friend who follows it becomes
    /// a lead, registers and, depending on the club's conversion event, pays a membership;
    /// when everything checks out, the referrer and the friend get points and/or a coupon.
    /// 
    /// menu
    ///     - codes and links
    ///     - the landing page: turning a prospect into a lead
    ///     - recording a referral
    ///     - conversion: the checks, fraud detection
    ///     - rewarding, reversing
    ///     - the daily run
    ///     - listing
    /// </summary>
    public class ReferralService : BusinessObject
    {
        /// <summary>
        /// Thirty-two symbols, so a six-character code has 32^6 = 1,073,741,824 possible values;
        /// the symbols left out are the ones named in the trailing note.
        /// </summary>
        private const string CodeAlphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789"; // no 0/O, 1/I

        /// <summary>The referral was recorded while the program was switched off: <c>STREFERRAL.flags</c>
        /// keeps the switch with the record, so it is never converted later on.</summary>
        public const string FlagProgramOff = "off";

        /// <summary>
        /// The connected user supplies every database connection, the club list and the sale,
        /// member, coupon and step factories used throughout the class.
        /// </summary>
        public ReferralService(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// A new EngagementService is built on every read of this property; Reward and ClawBack
        /// copy it into a local so one instance serves all their calls.
        /// </summary>
        private EngagementService Engagement => new EngagementService(ConnectedUser);

        #region codes and links

        /// <summary>
        /// Each character is drawn independently from CodeAlphabet through
        /// EngagementUtil.RandomIndex; nothing here checks uniqueness, which GetOrCreateCode leaves
        /// to the table's unique key plus retries. A length of 0 gives an empty string, and a
        /// negative length throws when the array is allocated.
        /// </summary>
        public static string NewCode(int aLength = 6)
        {
            var lChars = new char[aLength];
            for (var i = 0; i < aLength; i++)
            {
                lChars[i] = CodeAlphabet[EngagementUtil.RandomIndex(CodeAlphabet.Length)];
            }
            return new string(lChars);
        }

        public static string NormalizeCode(string aCode)
        {
            // Trims, upper-cases invariantly and keeps only letters and digits: " ab-c 12 "
            // becomes "ABC12" and null becomes "". Letters outside CodeAlphabet, such as O or 0,
            // survive, so a code typed with them simply finds no owner.
            return new string((aCode ?? string.Empty).Trim().ToUpperInvariant().Where(char.IsLetterOrDigit).ToArray());
        }

        /// <summary>A member's code, creating it on demand.</summary>
        public string GetOrCreateCode(int aMemberId)
        {
            // One connection serves both the lookup and every insert attempt.
            using (var lConnection = ConnectedUser.GetConnection())
            {
                using (var lSelect = new SqlCommand("SELECT code FROM Engagement.STREFERRALCODE WHERE member_id = @member", lConnection))
                {
                    lSelect.CommandTimeout = 30;
                    lSelect.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                    // ExecuteScalar yields null when the member has no row, and the type pattern
                    // also rejects DBNull, so both cases fall through to creating a code.
                    if (lSelect.ExecuteScalar() is string lExisting)
                    {
                        return lExisting; // a code already handed out never changes
                    }
                }

                // Up to ten fresh codes are tried before giving up.
                for (var lAttempt = 0; lAttempt < 10; lAttempt++)
                {
                    var lCode = NewCode();
                    // SQL Server errors 2601 and 2627 are duplicate-key violations and are
                    // swallowed. A code already used by another member leaves this member without
                    // a row, so the trailing SELECT returns nothing and the loop tries a new code.
                    // A concurrent call that already inserted a row for this member makes the
                    // SELECT return that code instead.
                    using (var lInsert = new SqlCommand(@"
BEGIN TRY
    INSERT INTO Engagement.STREFERRALCODE (member_id, code, created_on) VALUES (@member, @code, @now);
END TRY
BEGIN CATCH
    IF ERROR_NUMBER() NOT IN (2601, 2627) THROW;
END CATCH
SELECT code FROM Engagement.STREFERRALCODE WHERE member_id = @member;", lConnection))
                    {
                        lInsert.CommandTimeout = 30;
                        lInsert.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                        lInsert.Parameters.Add("@code", SqlDbType.VarChar, 10).Value = lCode;
                        lInsert.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                        // Whatever code the member holds after the insert attempt is returned,
                        // which may not be lCode.
                        if (lInsert.ExecuteScalar() is string lResult)
                        {
                            return lResult;
                        }
                    }
                }
            }
            // Reached only when ten attempts in a row ended with no row for the member.
            throw new InvalidOperationException("No free referral code"); // practically unreachable
        }

        /// <summary>The shared URL — a query string onto Join.</summary>
        public string LinkFor(string aCode, int aOwnerId)
        {
            // The trailing slash is trimmed so a base ending in '/' does not produce '//join'; a
            // null base leaves a relative "/join?ref=..." link.
            var lBase = ConnectedUser.GetBaseUrlCore(aOwnerId, false)?.TrimEnd('/') ?? string.Empty;
            // The club id is appended only for a positive owner when the user has more than one
            // club; a null club list counts as a single club. Owner 7 with two clubs and code
            // ABC234 gives "<base>/join?ref=ABC234&c=7".
            var lMultiClub = aOwnerId > 0 && (ConnectedUser.Clubs?.Count() ?? 1) > 1;
            // The code is percent-escaped, and a null code yields an empty ref value.
            return lBase + "/join?ref=" + Uri.EscapeDataString(aCode ?? string.Empty) + (lMultiClub ? string.Format("&c={0}", aOwnerId) : string.Empty);
        }

        /// <summary>Who a code belongs to.</summary>
        public (int MemberId, string Lastname, string Firstname, string Email, string Phone, int OwnerId)? ResolveCode(string aCode)
        {
            // Normalising first makes lookups ignore case, spaces and separators typed by the
            // friend.
            var lCode = NormalizeCode(aCode);
            // Anything under four characters after normalising returns null without a query:
            // "ab-1" becomes "AB1", three characters, so null.
            if (lCode.Length < 4)
            {
                return null;
            }

            using (var lConnection = ConnectedUser.GetConnection())
            {
                // ISNULL turns every text column into a string and the owner into 0, so the
                // GetString and GetInt32 calls below never meet DBNull.
                using (var lCommand = new SqlCommand(@"
SELECT m.member_id, ISNULL(m.surname, ''), ISNULL(m.name, ''), ISNULL(m.email_address, ''), ISNULL(m.mobile_nbr, ''), ISNULL(m.owner, 0)
FROM Engagement.STREFERRALCODE c JOIN Member.STMEMBER m ON m.member_id = c.member_id
WHERE c.code = @code", lConnection) { CommandTimeout = 30 })
                {
                    lCommand.Parameters.Add("@code", SqlDbType.VarChar, 10).Value = lCode;
                    using (var lReader = lCommand.ExecuteReader())
                    {
                        // No matching code means no owner; only the first row read is used.
                        if (!lReader.Read())
                        {
                            return null;
                        }
                        return (lReader.GetInt32(0), lReader.GetString(1), lReader.GetString(2), lReader.GetString(3), lReader.GetString(4), lReader.GetInt32(5));
                    }
                }
            }
        }

        /// <summary>What the "Ledenwerfactie" dialog needs: code, link, offer and the member's own referrals.</summary>
        public ReferralInfoModel MemberInfo(int aMemberId, int aOwnerId, string aLanguageId)
        {
            // Settings are per club and drive both the offer text and the referrer points shown.
            var lSettings = Engagement.GetSettings(aOwnerId);
            // Opening the dialog is enough to give a member a code, since a missing one is created
            // here.
            var lCode = GetOrCreateCode(aMemberId);
            // Referrer points show as 0 when points are disabled for the club, even if configured.
            // The member's own list comes from List, so at most its default 500 newest rows, each
            // trimmed to the friend's first name.
            var lInfo = new ReferralInfoModel
            {
                Code = lCode,
                Link = LinkFor(lCode, aOwnerId),
                OfferText = OfferText(lSettings, aLanguageId),
                ReferrerPoints = Engagement.PointsEnabled(aOwnerId) ? lSettings.ReferrerPoints : 0,
                ReferredCouponAmount = lSettings.ReferredCouponAmount,
                Referrals = List(aOwnerId, aReferrerMemberId: aMemberId).Select(r => new ReferralModel
                {
                    ReferralId = r.ReferralId,
                    Channel = r.Channel,
                    ReferredName = FirstWord(r.ReferredName), // only the first name is shown to the member
                    Status = r.Status,
                    ReviewState = r.ReviewState,
                    ReferrerPoints = r.ReferrerPoints,
                    CreatedOn = r.CreatedOn,
                    ConvertedOn = r.ConvertedOn,
                    RewardedOn = r.RewardedOn,
                }).ToList(),
            };
            // Both converted and rewarded referrals count as successes for the member's tally.
            lInfo.Converted = lInfo.Referrals.Count(r => r.Status == ReferralStatus.Converted || r.Status == ReferralStatus.Rewarded);
            return lInfo;
        }

        /// <summary>The offer as it stands — a custom text, or the one built out of the three numbers.</summary>
        public string OfferText(EngagementSettings aSettings, string aLanguageId)
        {
            // A non-blank custom text for the language replaces the built wording entirely.
            var lCustom = EngagementSettings.Localized(aSettings.OfferText, aLanguageId);
            if (!string.IsNullOrWhiteSpace(lCustom))
            {
                return lCustom;
            }

            // Parts follow a fixed order (referrer points, friend's coupon, friend's points) and
            // each appears only when its value is above zero. For example 50 referrer points, a
            // coupon of 10 and no friend points give two translated sentences joined by a space;
            // all zeros give an empty string.
            var lParts = new List<string>();
            if (aSettings.ReferrerPoints > 0)
            {
                lParts.Add(Translate("lblEngOfferYouGet", aLanguageId, aSettings.ReferrerPoints.ToString()));
            }
            if (aSettings.ReferredCouponAmount > 0)
            {
                lParts.Add(Translate("lblEngOfferFriendGets", aLanguageId, CouponAmountText(aSettings, aLanguageId)));
            }
            if (aSettings.ReferredPoints > 0)
            {
                lParts.Add(Translate("lblEngOfferFriendGetsPoints", aLanguageId, aSettings.ReferredPoints.ToString()));
            }
            return string.Join(" ", lParts);
        }

        /// <summary>The landing page's offer text — a custom landing text, or the landing-specific
        /// wording built from the same three values, seen from the invited friend's side.</summary>
        public string LandingOfferText(EngagementSettings aSettings, string aLanguageId, string aInviterFirstName)
        {
            // A non-blank custom landing text for the language wins, as in OfferText.
            var lCustom = EngagementSettings.Localized(aSettings.LandingOfferText, aLanguageId);
            if (!string.IsNullOrWhiteSpace(lCustom))
            {
                return lCustom;
            }

            // From the friend's side the order is coupon, the friend's points, then the inviter's
            // points.
            var lParts = new List<string>();
            if (aSettings.ReferredCouponAmount > 0)
            {
                lParts.Add(Translate("lblEngOfferLandingYouGet", aLanguageId, CouponAmountText(aSettings, aLanguageId)));
            }
            if (aSettings.ReferredPoints > 0)
            {
                lParts.Add(Translate("lblEngOfferYouGet", aLanguageId, aSettings.ReferredPoints.ToString()));
            }
            if (aSettings.ReferrerPoints > 0)
            {
                // A blank inviter first name picks the wording without a name, so the sentence
                // never shows an empty name slot.
                lParts.Add(string.IsNullOrWhiteSpace(aInviterFirstName)
                    ? Translate("lblEngOfferLandingInviterGetsNoName", aLanguageId, aSettings.ReferrerPoints.ToString())
                    : Translate("lblEngOfferLandingInviterGets", aLanguageId, aInviterFirstName, aSettings.ReferrerPoints.ToString()));
            }
            return string.Join(" ", lParts);
        }

        private string CouponAmountText(EngagementSettings aSettings, string aLanguageId)
        {
            // EUR is shown as the euro sign; any other currency code is shown as it stands before
            // the amount.
            var lSymbol = string.Equals(Currency, "EUR", StringComparison.OrdinalIgnoreCase) ? "€" : Currency;
            // The amount always has two decimals, formatted with the culture looked up from the
            // upper-cased language id; a null language id is passed as an empty string.
            return lSymbol + " " + aSettings.ReferredCouponAmount.ToString("N2", GetCultureInfo((aLanguageId ?? string.Empty).ToUpperInvariant()));
        }

        private static string FirstWord(string aName)
        {
            // "Anna Maria Peeters" gives "Anna"; null or blank gives "".
            return (aName ?? string.Empty).Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty;
        }

        #endregion

        #region landing page

        /// <summary>
        /// A lead out of the landing page: one sale in the club's own prospect flow with a pending
        /// referral attached. aFirstName and aLastName are both required.
        /// </summary>
        public EngagementActionResult SubmitLanding(string aCode, int aOwnerId, string aFirstName, string aLastName, string aEmail, string aPhone, string aLanguageId)
        {
            // With the program off the public landing page refuses outright, while AttachLead
            // still accepts staff-channel referrals.
            var lSettings = Engagement.GetSettings(aOwnerId);
            if (!lSettings.ReferralsActive)
            {
                return EngagementActionResult.Fail(Translate("msgEngReferralsOff", aLanguageId));
            }

            // The code is resolved before any field is validated, so an unknown code fails first
            // whatever else was entered.
            var lReferrer = ResolveCode(aCode);
            if (lReferrer == null)
            {
                return EngagementActionResult.Fail(Translate("msgEngReferralCodeUnknown", aLanguageId));
            }

            var lFirst = (aFirstName ?? string.Empty).Trim();
            var lLast = (aLastName ?? string.Empty).Trim();
            var lEmail = (aEmail ?? string.Empty).Trim();
            var lPhone = (aPhone ?? string.Empty).Trim();
            // Both names must be non-empty after trimming.
            if (lFirst.Length == 0 || lLast.Length == 0)
            {
                return EngagementActionResult.Fail(Translate("msgEngEnterFullName", aLanguageId));
            }
            // The e-mail must pass ClubUtilities.IsValidEmail; the phone is optional.
            if (!ClubUtilities.IsValidEmail(lEmail))
            {
                return EngagementActionResult.Fail(Translate("msgEngInvalidEmail", aLanguageId));
            }
            // Only a non-empty phone is converted; the country comes from the club and falls back
            // to "BE" when the club is not among the user's clubs.
            if (!string.IsNullOrEmpty(lPhone))
            {
                // the country prefix is added before duplicate detection and before the number goes into the sale
                lPhone = Countries.ToInternationalNumber(
                    lPhone,
                    ConnectedUser.Clubs.FindByClubId(aOwnerId)?.CountryCode ?? "BE");
            }
            // Compares against the referrer's stored contacts after the phone has been made
            // international, so the same number typed with and without a country prefix can still
            // match.
            if (SamePerson(lEmail, lPhone, lReferrer.Value.Email, lReferrer.Value.Phone))
            {
                return EngagementActionResult.Fail(Translate("msgEngSelfReferral", aLanguageId));
            }

            /* Not an existing member; a sale that already exists for the same contacts is reused
               instead of opening a second one. */
            if (ConnectedUser.MemberFactory.CheckRegistration(lFirst, lLast, lEmail, aOwnerId).ReturnCode != ReturnCodes.Success || new BuddyPassService(ConnectedUser).IsExistingMember(lEmail, lPhone))
            {
                // Either an existing registration for these names and e-mail, or a
                // BuddyPassService match on e-mail or phone, blocks the lead.
                return EngagementActionResult.Fail(Translate("msgEngAlreadyMember", aLanguageId));
            }
            Drabezo.TorveNo.BusinessLayer.Sales.Sale lSale = null;
            // The lookup needs both the phone and the e-mail; a null or non-positive id means no
            // reusable sale.
            var lExistingSaleId = ConnectedUser.SaleSaleFactory.SelectIdByMobileAndEmail(lPhone, lEmail);
            if (lExistingSaleId != null && lExistingSaleId.Value > 0)
            {
                lSale = new Drabezo.TorveNo.BusinessLayer.Sales.Sale(ConnectedUser, lExistingSaleId.Value);
            }

            // The source label is translated in the connected user's culture, not the visitor's
            // aLanguageId.
            var lSourceText = Translate("lblEngSourceReferral", ConnectedUser.CultureId);
            if (lSale == null)
            {
                // The note names the referrer as "surname firstname", trimmed. The language is cut
                // to five characters and falls back to the connected user's culture when
                // aLanguageId is null.
                lSale = ConnectedUser.SaleSaleFactory.Add(
                    lFirst,
                    lLast,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    null,
                    string.Empty,
                    lPhone,
                    lEmail,
                    GenderType.Unknown,
                    aOwnerId,
                    lSourceText,
                    Translate("lblEngReferredBy", ConnectedUser.CultureId, (lReferrer.Value.Lastname + " " + lReferrer.Value.Firstname).Trim()),
                    string.Empty,
                    ConnectedUser.Steps.GetBegin(), // the first stage of the club's prospect flow
                    true,
                    Truncate(aLanguageId ?? ConnectedUser.CultureId, 5),
                    string.Empty,
                    null,
                    string.Empty,
                    string.Empty);

                /* the source the admin sees is the configured row's own text */
                var lSourceRow = ConnectedUser.SaleConfigItems.GetOrAddSource(lSourceText, lSourceText);
                // When the configured source row exists its own description is stored, so the sale
                // matches the admin's list; otherwise the translated text is used.
                lSale.ProspectSource = lSourceRow?.Description ?? lSourceText;
                // Only a newly created sale is updated here; a reused sale keeps its existing
                // source.
                lSale.Update(lSourceText);
            }

            // AttachLead re-reads settings and re-resolves the code. For a reused sale that
            // already has a referral it returns that one, so a second one is never created.
            var lLead = AttachLead(lSale.Id, aCode, ReferralChannel.Link, aOwnerId);
            // The result is Ok even when AttachLead returned null; referralId is then null.
            return EngagementActionResult.Ok(new
            {
                saleId = lSale.Id,
                referralId = lLead?.ReferralId,
                nextUrl = lSettings.LandingNextUrl, // empty = the club's normal register
            });
        }

        /// <summary>
        /// E-mails are compared only when the first one is non-blank, trimmed and
        /// case-insensitively. Phones count only when both have at least eight digits and one ends
        /// with EngagementUtil.Tail of the other taken at eight, so short numbers such as "12345"
        /// against "12345" never match.
        /// </summary>
        private static bool SamePerson(string aEmail, string aPhone, string aOtherEmail, string aOtherPhone)
        {
            if (!string.IsNullOrWhiteSpace(aEmail))
            {
                if (string.Equals(aEmail.Trim(), (aOtherEmail ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }

            // Stripping to digits removes '+', spaces and dashes before the tail comparison.
            var lPhone = DigitsOnly(aPhone);
            var lOther = DigitsOnly(aOtherPhone);
            return lPhone.Length >= 8 && lOther.Length >= 8 && (lPhone.EndsWith(EngagementUtil.Tail(lOther, 8)) || lOther.EndsWith(EngagementUtil.Tail(lPhone, 8)));
        }

        private static string DigitsOnly(string aValue)
        {
            return new string((aValue ?? string.Empty).Where(char.IsDigit).ToArray());
        }

        #endregion

        #region recording

        /// <summary>
        /// A pending referral for a sale. A no-op when the code doesn't belong to anyone or
        /// when a member refers themselves — neither blocks the sale itself.
        /// <paramref name="aReferrerMemberId"/> is the admin's override for "Toevoegen via derden".
        /// </summary>
        public ReferralModel AttachLead(int aSaleId, string aCode, ReferralChannel aChannel, int aOwnerId, int? aBuddyPassId = null, int? aReferrerMemberId = null)
        {
            try
            {
                // A missing or non-positive sale id is a silent no-op.
                if (aSaleId <= 0)
                {
                    return null;
                }

                var lSettings = Engagement.GetSettings(aOwnerId);
                if (!lSettings.ReferralsActive && aChannel != ReferralChannel.Staff) // with the program off only staff can still record one
                {
                    return null;
                }

                // An explicit referrer id skips code resolution entirely, so aCode may be empty;
                // with neither a valid override nor a known code the call is a no-op.
                var lReferrerId = aReferrerMemberId ?? ResolveCode(aCode)?.MemberId ?? 0;
                if (lReferrerId <= 0)
                {
                    return null;
                }

                // never two referrals for one sale
                var lExisting = List(-1, aSaleId: aSaleId).FirstOrDefault();
                // An existing referral is returned unchanged even when this call names another
                // referrer or channel; the lookup spans all clubs.
                if (lExisting != null)
                {
                    return lExisting;
                }

                // The sale is loaded to compare its contacts with the referrer's member record and
                // to copy its name, e-mail, phone and member link.
                var lSale = new Drabezo.TorveNo.BusinessLayer.Sales.Sale(ConnectedUser, aSaleId);
                if (SamePerson(lSale.EmailAddress, lSale.MobileNumber, MemberEmail(lReferrerId), MemberPhone(lReferrerId)))
                {
                    return null; // self-referral
                }

                using (var lConnection = ConnectedUser.GetConnection())
                {
                    // registered_on is filled only when a member id is bound; SCOPE_IDENTITY
                    // returns the new referral_id from this same statement batch.
                    using (var lCommand = new SqlCommand(@"
INSERT INTO Engagement.STREFERRAL (owner_id, referrer_member_id, code, channel, sale_id, buddy_pass_id, referred_member_id, referred_name, referred_email, referred_phone, status, flags, created_on, registered_on)
VALUES (@owner, @referrer, @code, @channel, @sale, @pass, @member, @name, @email, @phone, @status, @flags, @now, CASE WHEN @member IS NULL THEN NULL ELSE @now END);
SELECT CAST(SCOPE_IDENTITY() AS int);", lConnection))
                    {
                        lCommand.CommandTimeout = 30;
                        lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                        lCommand.Parameters.Add("@referrer", SqlDbType.Int).Value = lReferrerId;
                        // The code is stored normalised, and an empty code becomes NULL, as with a
                        // staff referral entered without one.
                        lCommand.Parameters.Add("@code", SqlDbType.VarChar, 10).Value = (object)NullIfEmpty(NormalizeCode(aCode)) ?? DBNull.Value;
                        lCommand.Parameters.Add("@channel", SqlDbType.TinyInt).Value = (byte)aChannel;
                        lCommand.Parameters.Add("@sale", SqlDbType.Int).Value = aSaleId;
                        lCommand.Parameters.Add("@pass", SqlDbType.Int).Value = (object)aBuddyPassId ?? DBNull.Value;
                        // Only a positive member id links the referral; otherwise NULL is stored.
                        lCommand.Parameters.Add("@member", SqlDbType.Int).Value = lSale.MemberId.HasValue && lSale.MemberId.Value > 0 ? (object)lSale.MemberId.Value : DBNull.Value;
                        // The stored name is the sale's Firstname followed by its Description,
                        // trimmed and cut to the 150-character column size.
                        lCommand.Parameters.Add("@name", SqlDbType.NVarChar, 150).Value = Truncate((lSale.Firstname + " " + lSale.Description).Trim(), 150);
                        lCommand.Parameters.Add("@email", SqlDbType.NVarChar, 150).Value = Truncate(lSale.EmailAddress ?? string.Empty, 150);
                        lCommand.Parameters.Add("@phone", SqlDbType.NVarChar, 40).Value = Truncate(lSale.MobileNumber ?? string.Empty, 40);
                        // A sale already linked to a member starts at Member status; otherwise it
                        // starts as a Lead and RunDaily promotes it once the sale gets a member.
                        lCommand.Parameters.Add("@status", SqlDbType.TinyInt).Value = (byte)(lSale.MemberId.HasValue && lSale.MemberId.Value > 0 ? ReferralStatus.Member : ReferralStatus.Lead);
                        // The program-off flag can only be written for the Staff channel, since
                        // other channels returned earlier when the program is off.
                        lCommand.Parameters.Add("@flags", SqlDbType.VarChar, 200).Value = lSettings.ReferralsActive ? (object)DBNull.Value : FlagProgramOff;
                        lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                        var lReferralId = (int)lCommand.ExecuteScalar();

                        // The sale's history gets a "Community" entry naming the referrer.
                        lSale.InsertHistory("Community", Translate("lblEngReferral", ConnectedUser.CultureId), string.Empty, MemberName(lReferrerId));
                        // The new row is re-read through List so the caller gets the full model,
                        // including the referrer name.
                        return List(-1, aReferralId: lReferralId).FirstOrDefault();
                    }
                }
            }
            catch (Exception lException)
            {
                // Every failure is logged and turned into null, so the calling sale flow
                // continues.
                InsertLoggingError(lException, "AttachLead", string.Format("sale {0}", aSaleId));
                return null;
            }
        }

        /// <summary>A friend who registers in the app without going through a sale.</summary>
        public ReferralModel AttachMember(int aMemberId, string aCode, int aOwnerId)
        {
            try
            {
                var lReferrer = ResolveCode(aCode);
                // Unknown codes, a member referring themselves by id, and a switched-off program
                // all return null; this path has no staff exception.
                if (lReferrer == null || lReferrer.Value.MemberId == aMemberId || !Engagement.GetSettings(aOwnerId).ReferralsActive)
                {
                    return null;
                }
                // A second self-referral check compares contact details, which catches the same
                // person under two member ids.
                if (SamePerson(MemberEmail(aMemberId), MemberPhone(aMemberId), lReferrer.Value.Email, lReferrer.Value.Phone))
                {
                    return null;
                }

                using (var lConnection = ConnectedUser.GetConnection())
                {
                    // NOT EXISTS keeps this path to one referral per referred member. The name is
                    // built as surname plus name from the member master, and channel and status
                    // are written as fixed values.
                    using (var lCommand = new SqlCommand(@"
IF NOT EXISTS (SELECT 1 FROM Engagement.STREFERRAL WHERE referred_member_id = @member)
    INSERT INTO Engagement.STREFERRAL (owner_id, referrer_member_id, code, channel, referred_member_id, referred_name, referred_email, referred_phone, status, created_on, registered_on)
    SELECT @owner, @referrer, @code, 1, m.member_id, LEFT(LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))), 150), LEFT(ISNULL(m.email_address, ''), 150), LEFT(ISNULL(m.mobile_nbr, ''), 40), 2, @now, @now
    FROM Member.STMEMBER m WHERE m.member_id = @member;", lConnection) { CommandTimeout = 30 })
                    {
                        lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                        lCommand.Parameters.Add("@referrer", SqlDbType.Int).Value = lReferrer.Value.MemberId;
                        lCommand.Parameters.Add("@code", SqlDbType.VarChar, 10).Value = NormalizeCode(aCode);
                        lCommand.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                        lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                        lCommand.ExecuteNonQuery();
                    }
                }
                // Returns the member's newest referral, which is the pre-existing one when the
                // insert was skipped.
                return List(-1, aReferredMemberId: aMemberId).FirstOrDefault();
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "AttachMember", string.Format("member {0}", aMemberId));
                return null;
            }
        }

        #endregion

        #region conversion

        /// <summary>
        /// Checks whether the member's open referral has converted, and if so runs the conversion.
        /// </summary>
        public void CheckMember(int aMemberId)
        {
            /* Only the newest open referral of the member counts (the list comes newest first). */
            try
            {
                // The first match in List's newest-first order wins, so older open referrals of
                // the same member are ignored.
                var lReferral = List(-1, aReferredMemberId: aMemberId).FirstOrDefault(r => r.Status == ReferralStatus.Lead || r.Status == ReferralStatus.Member);
                // The flag is compared with the whole flags string, so a referral recorded with
                // the program off is never converted, even after it is switched back on.
                if (lReferral == null || lReferral.Flags == FlagProgramOff)
                {
                    return;
                }
                var lSettings = Engagement.GetSettings(lReferral.OwnerId);
                // The program must be on now as well as when the referral was recorded.
                if (lSettings.ReferralsActive && IsConverted(lReferral, lSettings))
                {
                    Convert(lReferral, lSettings);
                }
            }
            catch (Exception lException)
            {
                // Errors are logged and swallowed, so the caller (for example a registration) is
                // never interrupted.
                InsertLoggingError(lException, "CheckMember", string.Format("member {0}", aMemberId));
            }
        }

        /// <summary>
        /// A referral without a linked member never converts. With the Registered event a linked
        /// member is enough.
        /// </summary>
        private bool IsConverted(ReferralModel aReferral, EngagementSettings aSettings)
        {
            if (!aReferral.ReferredMemberId.HasValue || aReferral.ReferredMemberId.Value <= 0)
            {
                return false;
            }
            if (aSettings.ConversionEvent == ReferralConversionEvent.Registered)
            {
                return true;
            }

            // MembershipSold needs any non-deleted payment row; the other event also needs a
            // positive amount with nothing left to pay.
            var lSql = aSettings.ConversionEvent == ReferralConversionEvent.MembershipSold
                ? "SELECT COUNT(*) FROM Member.STMEMBERPAY WHERE member_id = @member AND deleted IS NULL AND created_on >= @since"
                : "SELECT COUNT(*) FROM Member.STMEMBERPAY WHERE member_id = @member AND deleted IS NULL AND created_on >= @since AND ISNULL(amount, 0) > 0 AND ISNULL(remainder, 0) <= 0";
            using (var lConnection = ConnectedUser.GetConnection())
            {
                using (var lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 30 })
                {
                    lCommand.Parameters.Add("@member", SqlDbType.Int).Value = aReferral.ReferredMemberId.Value;
                    // @since is the creation date at midnight, so a payment made at 09:00 counts
                    // for a referral created at 14:30 the same day.
                    lCommand.Parameters.Add("@since", SqlDbType.DateTime).Value = aReferral.CreatedOn.Date;
                    return System.Convert.ToInt32(lCommand.ExecuteScalar()) > 0;
                }
            }
        }

        /// <summary>The checks, and then either a reward, a Review item or a rejection.</summary>
        private void Convert(ReferralModel aReferral, EngagementSettings aSettings)
        {
            // lFlags gathers soft reasons that lead to review; lMandatory holds at most one hard
            // reason that rejects the referral.
            var lFlags = new List<string>();
            string lMandatory = null;

            /* An exact identity match (same e-mail or phone, same bank account) rejects the
               referral outright; it never goes to Review. */
            var lReferred = aReferral.ReferredMemberId.GetValueOrDefault();
            // Matching e-mail or phone between the friend and the referrer is the hard reason
            // "self".
            if (SamePerson(MemberEmail(lReferred), MemberPhone(lReferred), MemberEmail(aReferral.ReferrerMemberId), MemberPhone(aReferral.ReferrerMemberId)))
            {
                lMandatory = "self";
            }
            else
            {
                // Account numbers keep only letters and digits, so "BE12 3456 7890 1234" becomes a
                // 16-character value. A match needs at least ten characters and case-insensitive
                // equality.
                var lAccount = DigitsAndLetters(MemberField(lReferred, "fin_account_nbr"));
                var lReferrerAccount = DigitsAndLetters(MemberField(aReferral.ReferrerMemberId, "fin_account_nbr"));
                if (lAccount.Length >= 10 && string.Equals(lAccount, lReferrerAccount, StringComparison.OrdinalIgnoreCase))
                {
                    lMandatory = "iban";
                }
            }

            // Soft checks run only when no hard reason was found.
            if (lMandatory == null)
            {
                // Street and zip are joined with '|' and lower-cased. Two empty fields give "|",
                // which is excluded, and anything of three characters or fewer never matches.
                var lAddress = (MemberField(lReferred, "street") + "|" + MemberField(lReferred, "zip")).Trim().ToLowerInvariant();
                var lReferrerAddress = (MemberField(aReferral.ReferrerMemberId, "street") + "|" + MemberField(aReferral.ReferrerMemberId, "zip")).Trim().ToLowerInvariant();
                if (lAddress.Length > 3 && lAddress != "|" && lAddress == lReferrerAddress)
                {
                    lFlags.Add("address");
                }
                // The count covers the referrer's earlier conversions in the last 30 days, since
                // this row is not updated yet. With a threshold of 3, two earlier ones pass and
                // three earlier ones add "volume".
                if (aSettings.FlagConversionsPer30Days > 0 && CountConversionsSince(aReferral.ReferrerMemberId, Now.AddDays(-30)) >= aSettings.FlagConversionsPer30Days)
                {
                    lFlags.Add("volume");
                }
            }

            // over the yearly cap: the referral is converted, but it is neither rewarded nor
            // sent to Review; only address/volume flags send it to Review
            var lCapped = aSettings.CapPerYear > 0 && CountRewardedSince(aReferral.ReferrerMemberId, Now.AddYears(-1)) >= aSettings.CapPerYear;
            // With a yearly cap of 5, five rewards in the past 365 days add "cap"; the cap is
            // checked even when a hard reason exists, but is not stored in that case.
            if (lCapped)
            {
                lFlags.Add("cap");
            }

            using (var lConnection = ConnectedUser.GetConnection())
            {
                // The status guard in the WHERE clause keeps the update to referrals still in an
                // open state. converted_on keeps an earlier value, and the review stamp is written
                // only when the new status is 8.
                using (var lCommand = new SqlCommand(@"
UPDATE Engagement.STREFERRAL SET status = @status, converted_on = ISNULL(converted_on, @now), flags = @flags,
    review_state = @review, reviewed_on = CASE WHEN @status = 8 THEN @now ELSE reviewed_on END, reviewed_by = CASE WHEN @status = 8 THEN 'system' ELSE reviewed_by END
WHERE referral_id = @id AND status IN (1, 2);", lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    // Review is pending only with no hard reason and at least one flag other than
                    // "cap": "address,cap" goes to review, while "cap" alone gets neither review
                    // nor reward.
                    var lForReview = lMandatory == null && lFlags.Any(f => f != "cap");
                    lCommand.Parameters.Add("@status", SqlDbType.TinyInt).Value = (byte)(lMandatory != null ? ReferralStatus.Rejected : ReferralStatus.Converted);
                    lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    // A hard reason is stored alone, replacing any collected flags such as "cap".
                    lCommand.Parameters.Add("@flags", SqlDbType.VarChar, 200).Value = string.Join(",", lMandatory != null ? new[] { lMandatory } : lFlags.ToArray());
                    lCommand.Parameters.Add("@review", SqlDbType.TinyInt).Value = (byte)(lForReview ? ReferralReviewState.Pending : ReferralReviewState.None);
                    lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aReferral.ReferralId;
                    // Zero rows means the referral was no longer open, so nothing further happens,
                    // including no reward.
                    if (lCommand.ExecuteNonQuery() == 0)
                    {
                        return; // someone else got there first
                    }

                    // Only a referral with no hard reason, no review and no cap is paid straight
                    // away; Reward reloads it and claims it itself.
                    if (lMandatory == null && !lForReview && !lCapped)
                    {
                        Reward(aReferral.ReferralId, "system");
                    }
                }
            }
        }

        /// <summary>
        /// Counts over a rolling window measured back from Now.
        /// </summary>
        private int CountConversionsSince(int aReferrerId, DateTime aSince)
        {
            return CountSql("SELECT COUNT(*) FROM Engagement.STREFERRAL WHERE referrer_member_id = @id AND status IN (3, 4) AND converted_on >= @since", aReferrerId, aSince);
        }

        private int CountRewardedSince(int aReferrerId, DateTime aSince)
        {
            return CountSql("SELECT COUNT(*) FROM Engagement.STREFERRAL WHERE referrer_member_id = @id AND status = 4 AND rewarded_on >= @since", aReferrerId, aSince);
        }

        private int CountSql(string aSql, int aId, DateTime aSince)
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                using (var lCommand = new SqlCommand(aSql, lConnection) { CommandTimeout = 30 })
                {
                    lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aId;
                    lCommand.Parameters.Add("@since", SqlDbType.DateTime).Value = aSince;
                    return System.Convert.ToInt32(lCommand.ExecuteScalar());
                }
            }
        }
        #endregion

        #region rewarding and reversing

        /// <summary>
        /// Pay out — only a converted referral is rewarded, after which it is marked rewarded,
        /// whichever path gets there first (the automatic conversion, an admin's approval).
        /// Only the points actually awarded are booked on the referral.
        /// </summary>
        public EngagementActionResult Reward(int aReferralId, string aBy)
        {
            // The referral is reloaded so the status check and the amounts use the current row,
            // not a caller's copy.
            var lReferral = List(-1, aReferralId: aReferralId).FirstOrDefault();
            if (lReferral == null || lReferral.Status != ReferralStatus.Converted)
            {
                return EngagementActionResult.Fail(Translate("msgEngReferralNotReady"));
            }

            // The referral is claimed before anything is paid, so only one caller moves it from
            // Converted to Rewarded and pays out.
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // The conditional UPDATE is the claim: of two concurrent callers only one gets a
                // row count of 1.
                using (var lClaim = new SqlCommand("UPDATE Engagement.STREFERRAL SET status = 4, rewarded_on = @now WHERE referral_id = @id AND status = 3", lConnection))
                {
                    lClaim.CommandTimeout = 30;
                    lClaim.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    lClaim.Parameters.Add("@id", SqlDbType.Int).Value = lReferral.ReferralId;
                    // Zero rows means another caller already rewarded it or its status changed
                    // since the reload.
                    if (lClaim.ExecuteNonQuery() == 0)
                    {
                        return EngagementActionResult.Fail(Translate("msgEngReferralNotReady"));
                    }
                }
            }

            // Amounts come from the current settings at payout time, not from those in force at
            // conversion.
            var lSettings = Engagement.GetSettings(lReferral.OwnerId);
            var lEngagement = Engagement;
            var lReferrerPointsPaid = 0;
            var lReferredPointsPaid = 0;
            int? lCouponId = null;

            // lReferrerName holds the first word of the referred friend's name, which fills the
            // reward label below.
            var lReferrerName = FirstWord(lReferral.ReferredName);
            // The reference ties each award to the referral: referral 42 uses "r42" for the
            // referrer and "d42" for the friend, and ClawBack later books "cr42" and "cd42".
            // Points are counted as paid only when AwardPoints returns true.
            if (lSettings.ReferrerPoints > 0 && lEngagement.AwardPoints(lReferral.ReferrerMemberId, lReferral.OwnerId, lSettings.ReferrerPoints, "referral", "r" + lReferral.ReferralId, Translate("lblEngReferralReward", ConnectedUser.CultureId, lReferrerName), aBy))
            {
                lReferrerPointsPaid = lSettings.ReferrerPoints;
            }

            // The friend's points and coupon need a linked member.
            if (lReferral.ReferredMemberId.HasValue && lReferral.ReferredMemberId.Value > 0)
            {
                if (lSettings.ReferredPoints > 0 && lEngagement.AwardPoints(lReferral.ReferredMemberId.Value, lReferral.OwnerId, lSettings.ReferredPoints, "referral", "d" + lReferral.ReferralId, Translate("lblEngReferralWelcome", ConnectedUser.CultureId), aBy))
                {
                    lReferredPointsPaid = lSettings.ReferredPoints;
                }
                // A coupon is issued only when the referral has none yet; a null result from the
                // factory leaves lCouponId null.
                if (lSettings.ReferredCouponAmount > 0 && lReferral.CouponId == null)
                {
                    // the coupon is issued to the referred friend
                    lCouponId = ConnectedUser.CouponFactory.Add(
                        lSettings.ReferredCouponAmount,
                        aBy,
                        Translate("lblEngReferralCouponNote", ConnectedUser.CultureId, MemberName(lReferral.ReferrerMemberId)),
                        null,
                        lReferral.OwnerId,
                        null,
                        lReferral.ReferredMemberId,
                        null,
                        null)?.Id;
                }
            }

            using (var lConnection = ConnectedUser.GetConnection())
            {
                // Points are added to the amounts already booked, and ISNULL keeps an earlier
                // coupon id. rewarded_on is stamped again with the current time.
                using (var lCommand = new SqlCommand(@"
UPDATE Engagement.STREFERRAL SET status = 4, rewarded_on = @now, referrer_points = referrer_points + @rp, referred_points = referred_points + @dp,
    coupon_id = ISNULL(coupon_id, @coupon)
WHERE referral_id = @id;", lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    lCommand.Parameters.Add("@rp", SqlDbType.Int).Value = lReferrerPointsPaid;
                    lCommand.Parameters.Add("@dp", SqlDbType.Int).Value = lReferredPointsPaid;
                    lCommand.Parameters.Add("@coupon", SqlDbType.Int).Value = (object)lCouponId ?? DBNull.Value;
                    lCommand.Parameters.Add("@id", SqlDbType.Int).Value = lReferral.ReferralId;
                    lCommand.ExecuteNonQuery();
                }
            }

            // The same payload goes to both events; referralReward carries the referrer's paid
            // points only.
            var lPayload = JsonConvert.SerializeObject(new { referralId = lReferral.ReferralId, referralReward = lReferrerPointsPaid, channel = (int)lReferral.Channel });
            // Always published for the referrer, then for the friend when one is linked.
            AutomationEventHub.Publish(ConnectedUser, lReferral.OwnerId, AutomationTriggerType.ReferralConverted, lReferral.ReferrerMemberId, lPayload);
            if (lReferral.ReferredMemberId.HasValue && lReferral.ReferredMemberId.Value > 0)
            {
                AutomationEventHub.Publish(ConnectedUser, lReferral.OwnerId, AutomationTriggerType.ReferralConverted, lReferral.ReferredMemberId.Value, lPayload);
            }

            // a reward is a reason to look at streaks and badges again
            var lStreak = lEngagement.CurrentStreak(lReferral.ReferrerMemberId, lReferral.OwnerId);
            // Badges are evaluated only when the club has them on; the streak is computed either
            // way.
            if (lSettings.BadgesEnabled)
            {
                lEngagement.EvaluateBadges(lReferral.ReferrerMemberId, lReferral.OwnerId, lStreak, false);
            }

            // Ok is returned even if no points were awarded and no coupon was issued.
            return EngagementActionResult.Ok();
        }

        /// <summary>
        /// Approval only stamps a referral in the status the WHERE clause accepts, then pays
        /// through Reward, whose own claim stops a second payout.
        /// </summary>
        public EngagementActionResult Approve(int aReferralId, string aBy)
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                using (var lCommand = new SqlCommand("UPDATE Engagement.STREFERRAL SET review_state = 2, reviewed_on = @now, reviewed_by = @by WHERE referral_id = @id AND status = 3", lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aBy ?? string.Empty, 100);
                    lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aReferralId;
                    // Zero rows means the referral was not in the accepted status, so no payout is
                    // attempted.
                    if (lCommand.ExecuteNonQuery() == 0)
                    {
                        return EngagementActionResult.Fail(Translate("msgEngReferralNotReady"));
                    }
                }
            }
            // If Reward then fails, the review stamp written above stays in place.
            return Reward(aReferralId, aBy); // same payout after all
        }

        /// <summary>
        /// Rejects a referral that has not been rewarded yet. A reward that already went out
        /// is never undone here; that is what clawback is for.
        /// </summary>
        public EngagementActionResult Reject(int aReferralId, string aBy, string aNote)
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // Rows in any other status, such as rewarded or clawed-back ones, are left alone
                // and the call fails.
                using (var lCommand = new SqlCommand(@"
UPDATE Engagement.STREFERRAL SET status = 8, review_state = 3, reviewed_on = @now, reviewed_by = @by, note = @note
WHERE referral_id = @id AND status IN (1, 2, 3)", lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aBy ?? string.Empty, 100);
                    // The note is cut to 300 characters and the reviewer to 100 to fit the
                    // parameter sizes.
                    lCommand.Parameters.Add("@note", SqlDbType.NVarChar, 300).Value = Truncate(aNote ?? string.Empty, 300);
                    lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aReferralId;
                    return lCommand.ExecuteNonQuery() > 0 ? EngagementActionResult.Ok() : EngagementActionResult.Fail(Translate("msgEngReferralNotReady"));
                }
            }
        }

        /// <summary>Maintenance by an admin in the member's register: setting, changing or clearing the referrer.</summary>
        public EngagementActionResult SetReferrer(int aMemberId, int aReferrerId, int aOwnerId, string aBy)
        {
            // only a live referral counts: rejected or clawed-back ones are left alone
            var lCurrent = List(-1, aReferredMemberId: aMemberId)
                .Where(r => r.Status != ReferralStatus.Rejected && r.Status != ReferralStatus.ClawedBack)
                .OrderByDescending(r => r.CreatedOn)
                .FirstOrDefault();
            // A missing referral counts as referrer 0 and a negative request is raised to 0. No
            // referral plus a request of -1 is therefore a no-op that returns Ok, as is asking for
            // the current referrer again.
            if ((lCurrent?.ReferrerMemberId ?? 0) == Math.Max(0, aReferrerId))
            {
                return EngagementActionResult.Ok();
            }
            // A paid referral keeps its referrer; changing it would leave the payout with the
            // wrong member.
            if (lCurrent != null && lCurrent.Status == ReferralStatus.Rewarded)
            {
                return EngagementActionResult.Fail(TranslateOr("msgMpReferralRewarded", "Deze doorverwijzing is al beloond; de doorverwijzer kan niet meer wijzigen."));
            }
            // lCurrent is non-null here, because with no referral and a zero request the equality
            // check above already returned.
            if (aReferrerId <= 0) // no referrer any more: the standing referral is rejected
            {
                return Reject(lCurrent.ReferralId, aBy, TranslateOr("msgMpReferralClearedByStaff", "Doorverwijzer leeggemaakt in de ledenfiche"));
            }
            // Checked before any code is created for the referrer.
            if (aReferrerId == aMemberId)
            {
                return EngagementActionResult.Fail(TranslateOr("msgMpReferralSelf", "Een lid kan zichzelf niet doorverwijzen."));
            }
            // The referrer gets a code if they had none, so the stored code always belongs to the
            // new referrer.
            var lCode = GetOrCreateCode(aReferrerId);
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // An existing live referral keeps its status and dates and only changes referrer
                // and code. Otherwise a new row is created from the member master with fixed
                // channel and status values.
                using (var lCommand = new SqlCommand(lCurrent != null
                    ? "UPDATE Engagement.STREFERRAL SET referrer_member_id = @referrer, code = @code WHERE referral_id = @id"
                    : @"INSERT INTO Engagement.STREFERRAL (owner_id, referrer_member_id, code, channel, referred_member_id, referred_name, referred_email, referred_phone, status, created_on, registered_on)
    SELECT @owner, @referrer, @code, 3, m.member_id, LEFT(LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))), 150), LEFT(ISNULL(m.email_address, ''), 150), LEFT(ISNULL(m.mobile_nbr, ''), 40), 2, @now, @now
    FROM Member.STMEMBER m WHERE m.member_id = @member", lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                    lCommand.Parameters.Add("@referrer", SqlDbType.Int).Value = aReferrerId;
                    lCommand.Parameters.Add("@code", SqlDbType.VarChar, 10).Value = NormalizeCode(lCode);
                    lCommand.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                    lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    // Both statements get the same parameter set; @id is 0 for the insert, which
                    // does not use it.
                    lCommand.Parameters.Add("@id", SqlDbType.Int).Value = lCurrent?.ReferralId ?? 0;
                    lCommand.ExecuteNonQuery();
                    return EngagementActionResult.Ok();
                }
            }
        }

        /// <summary>
        /// Falls back when the translation is empty or equals the key itself, as when the key is
        /// missing, so the Dutch text is shown instead of a raw key.
        /// </summary>
        private string TranslateOr(string aKey, string aFallback)
        {
            var lText = Translate(aKey);
            if (!string.IsNullOrEmpty(lText) && lText != aKey)
            {
                return lText;
            }
            return aFallback;
        }

        #endregion

        #region daily

        /// <summary>
        /// Order matters: leads are promoted first so that those just linked to a member can
        /// convert in the same run, and clawbacks come last.
        /// </summary>
        public void RunDaily(int aOwnerId)
        {
            var lSettings = Engagement.GetSettings(aOwnerId);
            if (!lSettings.ReferralsActive)
            {
                return;
            }

            // a prospect whose sale has since been linked to a member: the referral catches up here
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // The join updates every lead of the club whose sale has since gained a member, in
                // one statement.
                using (var lCommand = new SqlCommand(@"
UPDATE r SET r.referred_member_id = s.member_id, r.status = 2, r.registered_on = @now
FROM Engagement.STREFERRAL r JOIN Sales.STSALE s ON s.sale_id = r.sale_id
WHERE r.owner_id = @owner AND r.status = 1 AND r.referred_member_id IS NULL AND ISNULL(s.member_id, 0) > 0;", lConnection))
                {
                    // The longer timeout covers this club-wide update.
                    lCommand.CommandTimeout = 120;
                    lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                    lCommand.ExecuteNonQuery();
                }
            }

            // List's default take means at most the 500 newest Member-status referrals are
            // examined per run.
            foreach (var lReferral in List(aOwnerId, aStatus: ReferralStatus.Member).Where(r => r.Flags != FlagProgramOff)) // referrals recorded while the program was off are skipped
            {
                // Each referral has its own try so one failure does not stop the rest.
                try
                {
                    if (IsConverted(lReferral, lSettings))
                    {
                        Convert(lReferral, lSettings);
                    }
                }
                catch (Exception lException)
                {
                    InsertLoggingError(lException, "RunDaily", string.Format("referral {0}", lReferral.ReferralId));
                }
            }

            // With ClawbackDays 30, a reward from 10 days ago is checked and one from 40 days ago
            // never is; 0 turns clawback off.
            if (lSettings.ClawbackDays > 0)
            {
                // within the clawback window: if the membership no longer runs, pull the reward back
                foreach (var lReferral in List(aOwnerId, aStatus: ReferralStatus.Rewarded).Where(r => r.RewardedOn.HasValue && r.RewardedOn.Value >= Now.AddDays(-lSettings.ClawbackDays) && r.ReferredMemberId.HasValue && r.ReferredMemberId.Value > 0))
                {
                    try
                    {
                        // A reward is pulled back only when the friend had a payment row since the
                        // referral date but has no membership running today.
                        if (HadMembershipSince(lReferral.ReferredMemberId.Value, lReferral.CreatedOn.Date) && !HasRunningMembership(lReferral.ReferredMemberId.Value))
                        {
                            ClawBack(lReferral, "system");
                        }
                    }
                    catch (Exception lException)
                    {
                        InsertLoggingError(lException, "RunDaily", string.Format("referral {0}", lReferral.ReferralId));
                    }
                }
            }
        }

        private bool HadMembershipSince(int aMemberId, DateTime aSince)
        {
            // Unlike the other queries, this count does not filter out deleted payment rows.
            return CountSql("SELECT COUNT(*) FROM Member.STMEMBERPAY WHERE member_id = @id AND created_on >= @since", aMemberId, aSince) > 0;
        }

        private bool HasRunningMembership(int aMemberId)
        {
            // Running means not deleted, started on or before today, and with no end or an end on
            // or after today; @since carries today's date here.
            return CountSql(@"
SELECT COUNT(*) FROM Member.STMEMBERPAY WHERE member_id = @id AND deleted IS NULL AND sub_begin <= @since AND (sub_end IS NULL OR sub_end >= @since)", aMemberId, ConnectedUser.Today) > 0;
        }

        /// <summary>
        /// Reverses exactly the points booked on the referral through negative awards. The status
        /// update below has no status condition, so whichever referral is passed in ends at status
        /// 9.
        /// </summary>
        public void ClawBack(ReferralModel aReferral, string aBy)
        {
            var lEngagement = Engagement;
            if (aReferral.ReferrerPoints > 0)
            {
                lEngagement.AwardPoints(aReferral.ReferrerMemberId, aReferral.OwnerId, -aReferral.ReferrerPoints, "referral", "cr" + aReferral.ReferralId, Translate("lblEngReferralClawback", ConnectedUser.CultureId), aBy);
            }
            if (aReferral.ReferredPoints > 0 && aReferral.ReferredMemberId.HasValue && aReferral.ReferredMemberId.Value > 0)
            {
                lEngagement.AwardPoints(aReferral.ReferredMemberId.Value, aReferral.OwnerId, -aReferral.ReferredPoints, "referral", "cd" + aReferral.ReferralId, Translate("lblEngReferralClawback", ConnectedUser.CultureId), aBy);
            }

            using (var lConnection = ConnectedUser.GetConnection())
            {
                // A null coupon id matches no row; only a coupon whose remainder is still at least
                // its amount gets expired.
                using (var lCommand = new SqlCommand(@"
UPDATE Engagement.STREFERRAL SET status = 9, clawed_back_on = @now WHERE referral_id = @id;
-- An unused gift card simply expires; a (partly) used one is left alone
UPDATE Pos.STCOUPON SET expiry_date = @now WHERE coupon_id = @coupon AND remainder >= amount;", lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aReferral.ReferralId;
                    lCommand.Parameters.Add("@coupon", SqlDbType.Int).Value = (object)aReferral.CouponId ?? DBNull.Value;
                    lCommand.ExecuteNonQuery();
                }

                // A referral badge whose threshold is no longer met after the clawback is revoked;
                // the row is kept.
                using (var lCommand = new SqlCommand(@"
UPDATE mb SET revoked_on = @now
FROM Engagement.STMEMBERBADGE mb JOIN Engagement.STBADGE b ON b.badge_id = mb.badge_id
WHERE mb.member_id = @member AND mb.revoked_on IS NULL AND b.rule_type = 4
  AND (CASE WHEN b.rule_value > 1 THEN b.rule_value ELSE 1 END) >
      (SELECT COUNT(*) FROM Engagement.STREFERRAL r WHERE r.referrer_member_id = @member AND r.status IN (3, 4));", lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    lCommand.Parameters.Add("@member", SqlDbType.Int).Value = aReferral.ReferrerMemberId;
                    lCommand.ExecuteNonQuery();
                }
            }
        }

        #endregion

        #region listing

        /// <summary><paramref name="aOwnerId"/> = -1: all clubs.</summary>
        public List<ReferralModel> List(int aOwnerId, ReferralStatus? aStatus = null, int? aReferrerMemberId = null, int? aSaleId = null, int? aReferredMemberId = null, int? aReferralId = null, bool aReviewOnly = false, int aTake = 500)
        {
            // Owner -1 means all clubs, and each null filter means no filter on that column.
            var lList = new List<ReferralModel>();
            try
            {
                using (var lConnection = ConnectedUser.GetConnection())
                {
                    // Newest first matters: several callers take FirstOrDefault and rely on
                    // getting the latest referral.
                    using (var lCommand = new SqlCommand(@"
SELECT TOP (@take) r.referral_id, r.owner_id, r.referrer_member_id, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))), r.code, r.channel, r.sale_id,
       r.buddy_pass_id, r.referred_member_id, r.referred_name, r.referred_email, r.referred_phone, r.status, r.review_state, r.flags,
       r.referrer_points, r.referred_points, r.coupon_id, r.created_on, r.registered_on, r.converted_on, r.rewarded_on, r.clawed_back_on, r.reviewed_by, r.note
FROM Engagement.STREFERRAL r LEFT JOIN Member.STMEMBER m ON m.member_id = r.referrer_member_id
WHERE (@owner = -1 OR r.owner_id = @owner)
  AND (@status IS NULL OR r.status = @status)
  AND (@referrer IS NULL OR r.referrer_member_id = @referrer)
  AND (@sale IS NULL OR r.sale_id = @sale)
  AND (@referred IS NULL OR r.referred_member_id = @referred)
  AND (@id IS NULL OR r.referral_id = @id)
  AND (@review = 0 OR r.review_state = 1)
ORDER BY r.created_on DESC", lConnection) { CommandTimeout = 30 })
                    {
                        // aTake is clamped to between 1 and 5000.
                        lCommand.Parameters.Add("@take", SqlDbType.Int).Value = EngagementUtil.Clamp(aTake, 1, 5000);
                        lCommand.Parameters.Add("@owner", SqlDbType.Int).Value = aOwnerId;
                        lCommand.Parameters.Add("@status", SqlDbType.TinyInt).Value = aStatus.HasValue ? (object)(byte)aStatus.Value : DBNull.Value;
                        lCommand.Parameters.Add("@referrer", SqlDbType.Int).Value = (object)aReferrerMemberId ?? DBNull.Value;
                        lCommand.Parameters.Add("@sale", SqlDbType.Int).Value = (object)aSaleId ?? DBNull.Value;
                        lCommand.Parameters.Add("@referred", SqlDbType.Int).Value = (object)aReferredMemberId ?? DBNull.Value;
                        lCommand.Parameters.Add("@id", SqlDbType.Int).Value = (object)aReferralId ?? DBNull.Value;
                        // When aReviewOnly is set, only rows whose review_state is 1 are returned.
                        lCommand.Parameters.Add("@review", SqlDbType.Bit).Value = aReviewOnly;
                        using (var lReader = lCommand.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                // ReferrerName is an empty string, not null, when the referrer's
                                // member row is missing, because ISNULL runs before the
                                // concatenation. ReviewState is kept as the raw byte.
                                lList.Add(new ReferralModel
                                {
                                    ReferralId = lReader.GetInt32(0),
                                    OwnerId = lReader.GetInt32(1),
                                    ReferrerMemberId = lReader.GetInt32(2),
                                    ReferrerName = lReader.IsDBNull(3) ? null : lReader.GetString(3),
                                    Code = lReader.IsDBNull(4) ? null : lReader.GetString(4),
                                    Channel = (ReferralChannel)lReader.GetByte(5),
                                    SaleId = lReader.IsDBNull(6) ? (int?)null : lReader.GetInt32(6),
                                    BuddyPassId = lReader.IsDBNull(7) ? (int?)null : lReader.GetInt32(7),
                                    ReferredMemberId = lReader.IsDBNull(8) ? (int?)null : lReader.GetInt32(8),
                                    ReferredName = lReader.IsDBNull(9) ? null : lReader.GetString(9),
                                    ReferredEmail = lReader.IsDBNull(10) ? null : lReader.GetString(10),
                                    ReferredPhone = lReader.IsDBNull(11) ? null : lReader.GetString(11),
                                    Status = (ReferralStatus)lReader.GetByte(12),
                                    ReviewState = lReader.GetByte(13),
                                    Flags = lReader.IsDBNull(14) ? null : lReader.GetString(14),
                                    ReferrerPoints = lReader.GetInt32(15),
                                    ReferredPoints = lReader.GetInt32(16),
                                    CouponId = lReader.IsDBNull(17) ? (int?)null : lReader.GetInt32(17),
                                    CreatedOn = lReader.GetDateTime(18),
                                    RegisteredOn = lReader.IsDBNull(19) ? (DateTime?)null : lReader.GetDateTime(19),
                                    ConvertedOn = lReader.IsDBNull(20) ? (DateTime?)null : lReader.GetDateTime(20),
                                    RewardedOn = lReader.IsDBNull(21) ? (DateTime?)null : lReader.GetDateTime(21),
                                    ClawedBackOn = lReader.IsDBNull(22) ? (DateTime?)null : lReader.GetDateTime(22),
                                    ReviewedBy = lReader.IsDBNull(23) ? null : lReader.GetString(23),
                                    Note = lReader.IsDBNull(24) ? null : lReader.GetString(24),
                                });
                            }
                        }
                    }
                }
            }
            catch (SqlException lSqlException) when (lSqlException.Number == 208)
            {
                // the table does not exist yet: an empty list
            }
            // Only SQL error 208 (an unknown object) is absorbed; any other failure propagates to
            // the caller.
            return lList;
        }

        #endregion

        #region lookups

        /// <summary>
        /// Column names are matched case-insensitively against this fixed set.
        /// </summary>
        private static readonly HashSet<string> MemberColumns = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "email_address", "mobile_nbr", "fin_account_nbr", "street", "zip", "surname", "name",
        };

        /// <summary>A single column of the member master — a whitelist, so no input is ever interpolated into the statement.</summary>
        private string MemberField(int aMemberId, string aColumn)
        {
            // A non-positive id or a column outside the set returns "" without a query.
            if (aMemberId <= 0 || !MemberColumns.Contains(aColumn))
            {
                return string.Empty;
            }
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // The column name reaches the statement text only after the whitelist check;
                // values are cast to nvarchar(200) and a missing member yields null, returned as
                // "".
                using (var lCommand = new SqlCommand("SELECT ISNULL(CAST(" + aColumn + " AS nvarchar(200)), '') FROM Member.STMEMBER WHERE member_id = @member", lConnection) { CommandTimeout = 30 })
                {
                    lCommand.Parameters.Add("@member", SqlDbType.Int).Value = aMemberId;
                    return lCommand.ExecuteScalar() as string ?? string.Empty;
                }
            }
        }

        private string MemberEmail(int aMemberId)
        {
            return MemberField(aMemberId, "email_address");
        }

        private string MemberPhone(int aMemberId)
        {
            return MemberField(aMemberId, "mobile_nbr");
        }

        private string MemberName(int aMemberId)
        {
            // Two separate queries give "surname name", trimmed, so an empty part leaves no stray
            // space.
            return (MemberField(aMemberId, "surname") + " " + MemberField(aMemberId, "name")).Trim();
        }

        private static string DigitsAndLetters(string aValue)
        {
            // Keeps letters and digits only, which drops the spaces and dashes in formatted
            // account numbers.
            return new string((aValue ?? string.Empty).Where(char.IsLetterOrDigit).ToArray());
        }

        private static string NullIfEmpty(string aValue)
        {
            // Turns "" into null so the caller can store DBNull instead of an empty code.
            return string.IsNullOrEmpty(aValue) ? null : aValue;
        }

        #endregion
    }
}
