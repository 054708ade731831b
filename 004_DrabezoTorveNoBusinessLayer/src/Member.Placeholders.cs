/*
 * Fills placeholder tokens in a text with data about this member, using any employee passed in.
 * ReplaceWithMemberInfo first has a club replace its own tokens, then calls ReplaceInRtf once per
 * member token. It then handles the numbered, document, form and reservation token families, and
 * each call works on the text returned by the call before. Partway through,
 * ReplaceEngagementTokens fetches a summary from the engagement service, but only when the text
 * names one of its tokens. It then swaps in streak, badge, referral and buddy-pass values.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.Net.Http;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Member : BaseImageEntity
    {
        /// <summary>
        /// Returns string.Empty for null or empty input; otherwise returns the text after every
        /// substitution pass, with aEmployee passed to each ReplaceInRtf call.
        /// </summary>
        public string ReplaceWithMemberInfo(string aText, Employee aEmployee = null, Club aOwner = null)
        {
            // Null and "" both take this branch, so callers get an empty string back rather than
            // null.
            if ((aText ?? "") == "")
            {
                return string.Empty;
            }
            else
            {
                // Club tokens go first, using aOwner when given and the member's own Owner
                // otherwise, so a caller can render against a different club.
                if (aOwner == null)
                {
                    aText = Owner.ReplaceWithClubInfo(aText, aEmployee);
                }
                else
                {
                    aText = aOwner.ReplaceWithClubInfo(aText, aEmployee);
                }
                // Each line makes a separate ReplaceInRtf pass for one token name and keeps the
                // returned text, so a token only changes if it survives the passes before it.
                aText = ReplaceInRtf(aText, "GREETING", aEmployee);
                aText = ReplaceInRtf(aText, "EMPLOYEENAME", aEmployee);
                aText = ReplaceInRtf(aText, "EMPLOYEEFIRSTNAME", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERSTATUS", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERFIRSTNAME", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERNAME", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERPASSWORD", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERNEWPASSWORD", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERSEX", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERGENDER", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERAGE", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERMANDATEID", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERNATIONALID", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERID", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERADDRESS", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERZIP", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCITY", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCOUNTRY", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERBIRTHDATE", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERTELEPHONE", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBEREMAIL", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERMOBILE", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERNOTE", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERVAT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCOMPANY", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERACCOUNT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERDOM", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERBANK", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERBARCODE", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERSINCE", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERLASTVISIT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERLASTVISITDATE", aEmployee);
                aText = ReplaceInRtf(aText, "RETENTIONSTATUS", aEmployee);
                aText = ReplaceInRtf(aText, "RETENTIONSCORE", aEmployee);
                aText = ReplaceInRtf(aText, "RETENTIONREASON", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERVISITS", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERSUB", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERPOINTS", aEmployee);
                // Engagement tokens are handled here by their own helper, which fills them from a
                // service call instead of through ReplaceInRtf.
                aText = ReplaceEngagementTokens(aText);
                aText = ReplaceInRtf(aText, "MEMBERSUBTYPE", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCREDIT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERSUBVALIDUNTIL", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERSUBVALIDSTART", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERSUBPERIODSTART", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERSUBPERIODEND", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERVISITSLEFT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERSUBAMOUNT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERSUBREMAINDER", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERALLREMAINDER", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBEROPENBALANCE", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERSUBPAYWAY", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCREATEDBY", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERALLSUBAMOUNT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERALLSUBAMOUNTCURRENT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERALLSUBPAID", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBEROPTIONS", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCOSTS", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCOST1", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCOST1AMOUNT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCOST1REMAINDER", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCOST2", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCOST2AMOUNT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCOST2REMAINDER", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCOST3", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCOST3AMOUNT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERCOST3REMAINDER", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERLASTSUB", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERLASTSUBVALIDUNTIL", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERLASTVISITSLEFT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERLASTSUBAMOUNT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERLASTSUBPRORATAAMOUNT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERLASTSUBOPTIONAMOUNT", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERLASTSUBREMAINDER", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERLASTSUBVALIDSTART", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERLASTSUBPAYWAY", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERNEXTDOMDATE", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERNEXTDOMMONTH", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERNEXTDOMAMOUNT", aEmployee);
                aText = ReplaceInRtf(aText, "WEBSHOPOPENURL", aEmployee);
                aText = ReplaceInRtf(aText, "WEBAUTOLOGONURL", aEmployee);
                aText = ReplaceInRtf(aText, "WEBSHOPURL", aEmployee);
                aText = ReplaceInRtf(aText, "TABLEBOOKERURL", aEmployee);
                aText = ReplaceInRtf(aText, "HOMEWORKOUTURL", aEmployee);
                aText = ReplaceInRtf(aText, "COMMUNITYURL", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERTESTSURL", aEmployee);
                aText = ReplaceInRtf(aText, "RESERVATIONSURL", aEmployee);
                aText = ReplaceInRtf(aText, "E-INVOICEURL", aEmployee);
                aText = ReplaceInRtf(aText, "INVITEURL", aEmployee);
                aText = ReplaceInRtf(aText, "UNSUBSCRIBEURL", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERSTOPSUBSCRIPTIONSURL", aEmployee);
                aText = ReplaceInRtf(aText, "CONFIRMEMAILADDRESSURL", aEmployee);
                aText = ReplaceInRtf(aText, "CONFIRMMOBILEURL", aEmployee);

                // Runs 30 passes, for MEMBERINFO1 through MEMBERINFO30, whether or not the text
                // holds any of them.
                for (int i = 1; i <= 30; i++)
                {
                    aText = ReplaceInRtf(aText, "MEMBERINFO" + i, aEmployee);
                }

                // One token per Html from ConnectedUser.Htmls; for example, an Html whose HtmlId
                // is 7 yields the token DOCUMENTURL_7.
                foreach (Html aHtml in ConnectedUser.Htmls.GetHtmls())
                {
                    aText = ReplaceInRtf(aText, "DOCUMENTURL_" + aHtml.HtmlId, aEmployee);
                }

                // Form URL links - dynamic tokens
                if (aText != null && aText.IndexOf("FORMURL_", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // The guard is case-insensitive, but the pattern only matches the uppercase
                    // prefix, followed by 6 to 16 letters or digits; a run of 20 alphanumerics
                    // yields just the first 16. Distinct makes each token found get a single pass.
                    List<string> aFoundFormUrlTokens = (System.Text.RegularExpressions.Regex.Matches(aText, @"FORMURL_[A-Za-z0-9]{6,16}")
                                                                .Cast<System.Text.RegularExpressions.Match>()
                                                                .Select(m => m.Value)
                                                                .Distinct()
                                                                .ToList());
                    foreach (string aFormUrlToken in aFoundFormUrlTokens)
                    {
                        aText = ReplaceInRtf(aText, aFormUrlToken, aEmployee);
                    }
                }

                // Fixed count of 30 passes, for F_SQL1 through F_SQL30.
                for (int i = 1; i <= 30; i++)
                {
                    aText = ReplaceInRtf(aText, "F_SQL" + i, aEmployee);
                }

                // Only five of these exist, SP_SQL1 through SP_SQL5.
                for (int i = 1; i <= 5; i++)
                {
                    aText = ReplaceInRtf(aText, "SP_SQL" + i, aEmployee);
                }
                // Only the first "[CONFIRMRESERVATION_" in the text is resolved here. Any later
                // ones are left as they are.
                if (aText.Contains("[CONFIRMRESERVATION_"))
                {
                    int aStartPos = aText.IndexOf("[CONFIRMRESERVATION_");
                    // aEndPos is measured from aStartPos. For "x[CONFIRMRESERVATION_42]y",
                    // aStartPos is 1 and aEndPos is 22. With no "]" after the prefix, aEndPos is
                    // -1 and the Substring below throws.
                    int aEndPos = aText.Substring(aStartPos).IndexOf("]");
                    // The prefix "[CONFIRMRESERVATION_" is 20 characters long. In the example,
                    // Substring(21, 2) gives the id "42".
                    string aReserveId = aText.Substring(aStartPos + 20, aEndPos - 20);
                    aText = ReplaceInRtf(aText, "CONFIRMRESERVATION_" + aReserveId, aEmployee);
                }

                // Parent tokens are replaced after all the dynamic families above.
                aText = ReplaceInRtf(aText, "MEMBERPARENTID", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERPARENTFIRSTNAME", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERPARENTNAME", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERPARENTNATIONALID", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERPARENTADDRESS", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERPARENTZIP", aEmployee);
                aText = ReplaceInRtf(aText, "MEMBERPARENTCITY", aEmployee);

                // SUBSCRIPTIONSTOP is replaced before SUBSCRIPTIONSTOPDATE.
                aText = ReplaceInRtf(aText, "SUBSCRIPTIONSTOP", aEmployee);
                aText = ReplaceInRtf(aText, "SUBSCRIPTIONSTOPDATE", aEmployee);

                return aText;
            }
        }

        // Engagement tokens are substituted case-insensitively ([token] or @[token]@).
        private string ReplaceEngagementTokens(string aText)
        {
            // This is a cheap exit: every engagement token needs a "[", so text without one is
            // returned without calling the service.
            if (string.IsNullOrEmpty(aText) || aText.IndexOf('[') < 0)
            {
                return aText;
            }
            // The uppercase copy is used only to detect tokens; the replacement below runs on the
            // original text with IgnoreCase.
            string lUpper = aText.ToUpperInvariant();
            // Detection looks for the bracketed form "[TOKEN]", which also covers "@[TOKEN]@"
            // because that form contains the bracketed one.
            bool lAnyToken = EngagementTokens.Any(t => lUpper.Contains("[" + t + "]"));
            if (!lAnyToken)
            {
                // Returning here avoids building the engagement service when no known token
                // appears.
                return aText;
            }
            // Any failure, from the service or from the replacements, is logged and swallowed. The
            // text is returned with whatever replacements were already made.
            try
            {
                // The service is created per call with the current ConnectedUser and queried for
                // this member, owner and language.
                Engagement.EngagementService aEngagement = new Engagement.EngagementService(ConnectedUser);
                var aSummary = aEngagement.Summary(MemberId, OwnerId, LanguageId);
                var aStreak = aSummary.Streak;
                // A null streak yields "0" for every streak value, and missing badge or referral
                // data yields an empty string. Unlimited buddy passes show as "∞" instead of a
                // count.
                var aValues = new Dictionary<string, string>
                {
                    { "MEMBERSTREAK", (aStreak?.CurrentLength ?? 0).ToString() },
                    { "MEMBERLONGESTSTREAK", (aStreak?.LongestLength ?? 0).ToString() },
                    { "MEMBERSTREAKGRACE", (aStreak?.GraceRemaining ?? 0).ToString() },
                    { "MEMBERBADGELAST", aSummary.LastBadge?.Name ?? string.Empty },
                    { "MEMBERVISITSTOTAL", (aStreak?.VisitsTotal ?? 0).ToString() },
                    { "MEMBERVISITSTHISWEEK", (aStreak?.CurrentPeriodVisits ?? 0).ToString() },
                    { "REFERRALCODE", aSummary.ReferralCode ?? string.Empty },
                    { "REFERRALLINK", aSummary.ReferralLink ?? string.Empty },
                    { "MEMBERBUDDYPASSESLEFT", aSummary.BuddyUnlimited ? "∞" : aSummary.BuddyPassesLeft.ToString() }
                };
                // Every entry is replaced, not only the ones found above, so one detected token
                // brings in all nine values.
                foreach (var aEntry in aValues)
                {
                    // The pattern takes an optional "@" on each side, so "[MemberStreak]" and
                    // "@[MEMBERSTREAK]@" are both replaced whole, at signs included. "$" is
                    // doubled because Regex.Replace reads "$1" or "$&" in a replacement as group
                    // references; a referral code "A$1" would otherwise lose its "$1".
                    aText = System.Text.RegularExpressions.Regex.Replace(aText,
                        "@?\\[" + aEntry.Key + "\\]@?",
                        aEntry.Value.Replace("$", "$$"),
                        System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                }
            }
            catch (Exception aException)
            {
                // The error is recorded under this method's name and the text is returned rather
                // than rethrown, so the rest of ReplaceWithMemberInfo still runs.
                InsertLoggingError(aException, "ReplaceEngagementTokens", "");
            }
            // The text is returned either fully replaced, partly replaced after an exception, or
            // unchanged.
            return aText;
        }
    }
}
