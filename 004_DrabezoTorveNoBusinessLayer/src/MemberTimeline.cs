/*
 * Builds a member's history as a list of MemberTimelineEvent lines drawn from several sources: the
 * member history log, the membership pay-history log, family links found in other members' logs,
 * point-of-sale lines and automation journeys. History labels are matched against translation
 * texts expanded over four languages, so a label written in any of those languages is recognised
 * and then rewritten through T, Author and Change into a readable title and detail. GetEvents then
 * runs three collapsing passes over the collected lines. It drops anything dated in or before
 * 1900, sorts the rest newest first and appends the creation line last. GetLeadJourney is separate
 * and lists the non-cancelled sales steps. The relation map field is filled at the start of
 * GetEvents and read whenever a link title is chosen.
 */
#region using
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Drabezo.TorveNo.BusinessLayer.Sales;
#endregion

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// ConnectedUser is set in the constructor and supplies the database connections, language
    /// resources and subscription list that every step here uses.
    /// </summary>
    public class MemberTimeline: BusinessObject
    {
        // How many payment lines come back.
        public const int MaxPayments = 300;

        /// <summary>
        /// Passes a null language, so T asks the translation cache without a language id and
        /// ShortDate falls back to Dutch months.
        /// </summary>
        public MemberTimeline(ConnectedUser aConnectedUser)
            : this(aConnectedUser, null)
        {
        }

        /// <summary>
        /// The languages Expand asks each key's text in. A label logged by someone working in
        /// French still matches a key even when the timeline is written in Dutch.
        /// </summary>
        private static readonly string[] Languages = new[] { "NL", "FR", "EN", "DE" };

        /// <summary>
        /// Keys whose expanded texts map a history label to a category in BuildHistoryMap. When two
        /// keys expand to the same text, the entry earlier in this array keeps it, because the map
        /// only adds texts it does not have yet. The Created entry is what lets GetEvents pick out
        /// creation rows.
        /// </summary>
        private static readonly (string Key, MemberTimelineCategory Category)[] HistoryKeys = new[]
        {
            ("BTNNEWMEMBER", MemberTimelineCategory.Created),
            ("lblStatus", MemberTimelineCategory.Membership),
            ("LBLMemberSince", MemberTimelineCategory.Membership),
            ("LBLCLUBNAME", MemberTimelineCategory.Membership),
            ("lblRefund", MemberTimelineCategory.Payment),
            ("lblUndoBar", MemberTimelineCategory.Payment),
            ("lblmandate", MemberTimelineCategory.Payment),
            ("lblsignature", MemberTimelineCategory.Payment),
            ("lblMemberCard", MemberTimelineCategory.Access),
            ("lblbarcode", MemberTimelineCategory.Access),
            ("lblblocked", MemberTimelineCategory.Access),
            ("LBLNUMBERVISITS", MemberTimelineCategory.Access),
            ("lblParentMemberId", MemberTimelineCategory.Family),
            ("lblMpLinkedAccounts", MemberTimelineCategory.Family),
        };

        /// <summary>
        /// Fixed labels compared case-insensitively as written. They are added after the keys, so a
        /// key text equal to one of these keeps the key's category. The first entry is cut at 20
        /// characters, the same width Expand allows for.
        /// </summary>
        private static readonly (string Text, MemberTimelineCategory Category)[] HistoryLiterals = new[]
        {
            ("New member registere", MemberTimelineCategory.Created),
            ("Samenvoegen", MemberTimelineCategory.Membership),
            ("Clubsaldo", MemberTimelineCategory.Payment),
            ("IBAN", MemberTimelineCategory.Payment),
            ("BIC", MemberTimelineCategory.Payment),
            ("Amendment", MemberTimelineCategory.Payment),
            ("Terugstorten", MemberTimelineCategory.Payment),
            ("Tab naar kassa", MemberTimelineCategory.Payment),
            ("Milon", MemberTimelineCategory.Access),
        };

        /// <summary>
        /// Consulted by Classify only when the exact map misses, in array order, with the first
        /// prefix that starts the label winning. All entries give Payment, so their order does not
        /// change the result.
        /// </summary>
        private static readonly (string Prefix, MemberTimelineCategory Category)[] HistoryPrefixes = new[]
        {
            ("Club Desk - ", MemberTimelineCategory.Payment),
            ("EXPORT SEPA", MemberTimelineCategory.Payment),
            ("SEPA ", MemberTimelineCategory.Payment),
            ("Tables - ", MemberTimelineCategory.Payment),
            ("Tafels - ", MemberTimelineCategory.Payment),
        };

        /// <summary>
        /// Ordinary member fields. A label matching one of their texts gets the title
        /// "&lt;field&gt; gewijzigd", using the key's translation in the output language rather
        /// than the label as it was logged.
        /// </summary>
        private static readonly string[] FieldKeys = new[]
        {
            "lblname", "lblfirstname", "lblEmail", "lblMobile", "LBLTELEPHONE", "lbladdress",
            "lblcity", "lblzip", "LBLBIRTHDAY", "LBLDAYOFBIRTH", "lbllanguage", "lblstatus",
            "lblNewsletter", "lblcompanyname", "lblvat", "lblNationalId", "lblGender",
            "lblcountry", "LBLMEMO", "lblnote", "lblIban", "lblbic", "lblsignature", "lblmandate"
        };

        // Writers that put their own name in the author column, each with its own translation;
        // anything not named is a staff member, who shows without one.
        private static readonly (string Needle, string Key, string Fallback)[] SystemAuthors = new[]
        {
            ("ChildRegistration", "lblMpByChildRegistration", "Kinderregistratie"),
            ("WebShop Timeout", "lblMpByWebshopTimeout", "Webshop (niet afgerond)"),
            ("WebShopWizard", "lblMpByWebshop", "Webshop"),
            ("WEBSHOP WIZARD", "lblMpByWebshop", "Webshop"),
            ("Webshop", "lblMpByWebshop", "Webshop"),
            ("BookingWizard", "lblMpByBookingWizard", "Online boeken"),
            ("Registation.MakeReservation", "lblMpByBookingWizard", "Online boeken"),
            ("AppRegistration", "lblMpByApp", "App"),
            ("Api.App.", "lblMpByApp", "App"),
            ("API/account/member/signup", "lblMpBySignup", "Online registratie"),
            ("Registration", "lblMpBySignup", "Online registratie"),
            ("API.", "lblMpByApi", "API"),
            ("Api.", "lblMpByApi", "API"),
        };

        /// <summary>
        /// Output language for T and ShortDate. When it is null, T uses the translation cache's own
        /// language and ShortDate uses NL.
        /// </summary>
        private readonly string mLanguageId;
        /// <summary>
        /// Maps the other member's id to that member's relation with this one. GetEvents reloads it
        /// on each call, and LinkedTitle uses the generic linked title for any id that is missing
        /// from it.
        /// </summary>
        private Dictionary<int, MemberRelationType> mRelationTypes = new Dictionary<int, MemberRelationType>();

        // aLanguageId: the language to write the lines in. Left null, the lines follow the
        // translation cache.
        public MemberTimeline(ConnectedUser aConnectedUser, string aLanguageId)
        {
            ConnectedUser = aConnectedUser;
            mLanguageId = aLanguageId;
        }

        // aChangesOnly leaves out the payments and the journeys.
        public List<MemberTimelineEvent> GetEvents(Member aMember, bool aChangesOnly = false)
        {
            List<MemberTimelineEvent> lEvents = new List<MemberTimelineEvent>();

            // Failing to load relations must not stop the timeline: any exception leaves an empty
            // map, and link lines then get the generic title.
            try
            {
                // ToDictionary throws on a duplicate MemberId. That also lands in the catch and
                // empties the map.
                mRelationTypes = new MemberRelations(ConnectedUser).GetRelations(aMember.MemberId)
                    .ToDictionary(r => r.MemberId, r => r.Type);
            }
            catch
            {
                mRelationTypes = new Dictionary<int, MemberRelationType>();
            }

            // Holds the earliest creation row. Creation rows never enter lEvents; this one is
            // appended after sorting, so it is always the last line whatever its date.
            MemberTimelineEvent lCreated = null;
            // Rebuilt per call because the texts come from the current translations.
            Dictionary<string, MemberTimelineCategory> lMap = BuildHistoryMap();
            // Labels starting with this translated freeze word are freeze actions. The text after
            // the word names the action, such as add or end.
            string lFreeze = Translate("LBLFREEZE");
            HashSet<string> lCardButtons = Expand("lblMemberCard");
            HashSet<string> lParentButtons = Expand("lblParentMemberId");
            HashSet<string> lPortalButtons = Expand("lblMpLinkedAccounts");
            HashSet<string> lHealthButtons = Expand("lblMpHealth");
            // The fixed label "Gezondheid" is added alongside the translations, so rows logged
            // with that literal also match.
            lHealthButtons.Add("Gezondheid");
            HashSet<string> lBlockButtons = Expand("lblblocked");
            // Case-insensitive map from a logged text to its field key. The first key in FieldKeys
            // to produce a text keeps it, so a text shared by two keys maps to the earlier one.
            Dictionary<string, string> lFieldKeys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string lKey in FieldKeys)
            {
                foreach (string lText in Expand(lKey))
                {
                    if (!lFieldKeys.ContainsKey(lText))
                        lFieldKeys[lText] = lKey;
                }
            }
            MemberLoggings lLoggings = new MemberLoggings(ConnectedUser, aMember.MemberId);
            foreach (MemberLogging lLog in lLoggings)
            {
                // Classification happens before any rewriting, so the category follows the raw
                // label and not the later title.
                MemberTimelineCategory lCategory = Classify(lLog.ValueType, lMap, lFreeze);

                if (lCategory == MemberTimelineCategory.Created)
                {
                    // Keeps the earliest creation row: rows at 10:05 and 09:30 leave the 09:30
                    // one. CreatedBy is stored raw here and passed through Author only at the end.
                    if (lCreated == null || lLog.CreatedOn < lCreated.On)
                        lCreated = new MemberTimelineEvent
                        {
                            Category = MemberTimelineCategory.Created,
                            On = lLog.CreatedOn,
                            By = lLog.CreatedBy,
                            Detail = HowCreated(lLog)
                        };
                    continue;
                }

                // The trimmed label drives every set lookup below. An empty label becomes a
                // generic "data changed" line.
                string lLabel = lLog.ValueType.Trim();
                // Kind 2 marks an unlabelled row, which CollapseUnnamedChanges later merges per
                // writer and minute. Kind 0 is a plain line. The default title and Change detail
                // stay unless a branch below rewrites them.
                MemberTimelineEvent lEvent = new MemberTimelineEvent
                {
                    Category = lCategory,
                    On = lLog.CreatedOn,
                    By = Author(lLog.CreatedBy),
                    Title = lLabel.Length > 0 ? lLabel : T("lblMpDataChanged", "Gegevens gewijzigd"),
                    Detail = Change(lLog.OldValue, lLog.NewValue),
                    Kind = lLabel.Length == 0 ? 2 : 0,
                    RawBy = lLabel
                };

                // Branches are tried in order and the first match wins, so a label that is both a
                // card text and a field text is described as a badge. For a freeze label, the
                // action is whatever follows the freeze word. A label no longer than that word
                // passes an empty action, which DescribeFreeze leaves unchanged.
                if (lCardButtons.Contains(lLabel))
                    DescribeBadge(lEvent, lLog.OldValue.Trim(), lLog.NewValue.Trim());
                else if (lParentButtons.Contains(lLabel) || lPortalButtons.Contains(lLabel))
                    DescribeParent(lEvent, lLog.OldValue.Trim(), lLog.NewValue.Trim());
                else if (lBlockButtons.Contains(lLabel))
                {
                    // A non-empty old value means the member was already blocked, so this row
                    // lifts the block; an empty old value means it sets one. The detail is cleared
                    // because the raw values add nothing to the title.
                    bool lWasBlocked = lLog.OldValue.Trim().Length > 0;
                    lEvent.Title = lWasBlocked
                        ? T("lblMpMemberUnblocked", "Blokkering opgeheven")
                        : T("lblMpMemberBlocked", "Lid geblokkeerd");
                    lEvent.Detail = string.Empty;
                }
                else if (lHealthButtons.Contains(lLabel))
                {
                    lEvent.Title = T("lblMpHealthChanged", "Gezondheidsgegevens gewijzigd");
                    // The detail refers to the versions on the health card instead of showing the
                    // values themselves.
                    lEvent.Detail = T("msgMpHealthVersionsOnCard", "De inhoud staat bij de versies op de gezondheidskaart");
                }
                else if (lFieldKeys.TryGetValue(lLabel, out string lFieldKey))
                    lEvent.Title = string.Format(T("lblMpFieldChanged", "{0} gewijzigd"), T(lFieldKey, lLabel));
                else if (lCategory == MemberTimelineCategory.Suspension)
                    DescribeFreeze(lEvent, lLabel.Length > lFreeze.Length ? lLabel.Substring(lFreeze.Length).Trim() : string.Empty,
                        lLog.OldValue.Trim(), lLog.NewValue.Trim());

                // Every non-creation row yields exactly one event here; merging and removal happen
                // only in the collapse passes.
                lEvents.Add(lEvent);
            }

            // Adds links recorded in other members' logs and children created under this member,
            // reusing the parent texts already expanded.
            AddChildren(aMember.MemberId, lParentButtons, lEvents);

            AddMembershipLog(aMember.MemberId, lEvents);
            // The membership log is always read. Payments and journeys are read only for the full
            // timeline.
            if (!aChangesOnly)
            {
                AddPayments(aMember.MemberId, lEvents);
                AddJourneys(aMember.MemberId, lEvents);
            }

            // Without any creation row, the member record's own date and writer are used and the
            // detail stays unset.
            if (lCreated == null)
                lCreated = new MemberTimelineEvent
                {
                    Category = MemberTimelineCategory.Created,
                    On = aMember.CreatedOn,
                    By = aMember.CreatedBy
                };
            // The title and Author are applied here so that both sources of the creation line get
            // the same treatment.
            lCreated.Title = T("lblMpMemberCreated", "Lid aangemaakt");
            lCreated.By = Author(lCreated.By);

            // Order matters. The churn pass turns matched additions into Kind 0 and drops their
            // removals. The revert pass then drops exact back-and-forth pairs, before the unnamed
            // pass merges the remaining Kind 2 lines, so a reverted pair is never joined into a
            // merged line.
            CollapseMembershipChurn(lEvents);
            CollapseReverts(lEvents);
            CollapseUnnamedChanges(lEvents);

            // Rows dated in or before 1900, such as DateTime.MinValue, are dropped. The creation
            // line is added after this filter and sort, so it is neither filtered nor reordered.
            List<MemberTimelineEvent> lResult = lEvents.Where(e => e.On.Year > 1900).OrderByDescending(e => e.On).ToList();
            lResult.Add(lCreated);
            return lResult;
        }

        // The sales steps of every sale of this member, the cancelled ones left out.
        public List<MemberTimelineEvent> GetLeadJourney(int aMemberId)
        {
            List<MemberTimelineEvent> lEvents = new List<MemberTimelineEvent>();
            List<int> lSaleIds = new List<int>();

            // All sale ids are read and the connection disposed before any step report is loaded,
            // so no reader stays open while the steps are fetched per sale.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("SELECT sale_id FROM Sales.STSALE WHERE member_id = @member_id", lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                        lSaleIds.Add(lReader.GetInt32(0));
                }
            }

            foreach (int lSaleId in lSaleIds)
            {
                foreach (SaleStepReport lStep in new SaleStepReports(ConnectedUser, lSaleId))
                {
                    // Cancelled steps are skipped. Each remaining step is dated by its finish date
                    // when it has one, otherwise by its creation date.
                    if (lStep.HasCancelled)
                        continue;
                    lEvents.Add(new MemberTimelineEvent
                    {
                        Category = MemberTimelineCategory.Lead,
                        On = lStep.FinishedDate ?? lStep.CreatedOn,
                        Title = lStep.Step,
                        Detail = lStep.Result,
                        By = lStep.FinishByEmp
                    });
                }
            }

            // Sorted newest first, like GetEvents, but with no year filter and no creation line.
            return lEvents.OrderByDescending(e => e.On).ToList();
        }

        // The membership log: lines added and removed, end dates moved by a freeze, other changes.
        private void AddMembershipLog(int aMemberId, List<MemberTimelineEvent> aEvents)
        {
            // Addition and removal texts in every language. Removal covers both the remove and the
            // delete button texts.
            HashSet<string> lAdds = Expand("BtnAdd");
            HashSet<string> lRemoves = Expand("btnRemove");
            lRemoves.UnionWith(Expand("btndelete"));
            // lKinds maps a trimmed subscription description, case-insensitively, to its type so
            // AddedTitle can name the kind. lProducts maps a subscription id to its description
            // for LineName.
            Dictionary<string, SubType> lKinds = new Dictionary<string, SubType>(StringComparer.OrdinalIgnoreCase);
            Dictionary<int, string> lProducts = new Dictionary<int, string>();

            // A failure to read subscriptions is swallowed. Titles then fall back to the generic
            // "added" text, and LineName uses names from the log only.
            try
            {
                foreach (Subscription lSubscription in ConnectedUser.Subscriptions.SubscriptionList)
                {
                    lProducts[lSubscription.Id] = lSubscription.Description ?? string.Empty;
                    if (!string.IsNullOrWhiteSpace(lSubscription.Description))
                        lKinds[lSubscription.Description.Trim()] = lSubscription.SubscriptionType;
                }
            }
            catch
            {
            }

            // Empty when LBLFREEZE has no translation, which switches the freeze branch below off.
            string lFreeze = (T("LBLFREEZE", "") ?? string.Empty).Trim();
            // Rows are buffered because two passes are needed: the first learns each pay line's
            // name, the second builds the events.
            List<(string ValueType, string Old, string New, DateTime On, string By, int PaySequence, int SubId)> lRows =
                new List<(string ValueType, string Old, string New, DateTime On, string By, int PaySequence, int SubId)>();

            // The LEFT JOIN keeps history rows whose pay line no longer exists, with sub_id 0.
            // ISNULL turns nulls into '' or 0, so GetString and Convert never meet DBNull.
            string lSql = @"
SELECT ISNULL(h.value_type, ''), ISNULL(h.old_value, ''), ISNULL(h.new_value, ''), h.logged_on, ISNULL(h.emp_name, ''), ISNULL(h.pay_sequence_no, 0), ISNULL(p.sub_id, 0)
FROM Member.STMEMBERPAYHISTORY h LEFT JOIN Member.STMEMBERPAY p ON p.pay_sequence = h.pay_sequence_no
WHERE h.member_id = @member_id";

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        // The value type is trimmed here so the set lookups match. Old and new
                        // values are kept as stored and trimmed later by Change or HumanName.
                        lRows.Add((lReader.GetString(0).Trim(), lReader.GetString(1), lReader.GetString(2), lReader.GetDateTime(3),
                            lReader.GetString(4), Convert.ToInt32(lReader.GetValue(5)), Convert.ToInt32(lReader.GetValue(6))));
                    }
                }
            }

            // Maps a pay sequence to the readable name of that membership line.
            Dictionary<int, string> lNames = new Dictionary<int, string>();

            // A name matching a VisitsLimited subscription gives the turn-card title, and a
            // Subscription gives the subscription title. Unknown names and other types get the
            // generic membership title.
            string AddedTitle(string aName)
            {
                if (!lKinds.TryGetValue((aName ?? "").Trim(), out SubType lKind))
                    return T("lblMpMembershipAdded", "Lidmaatschap toegevoegd");
                switch (lKind)
                {
                    case SubType.Subscription: return T("lblMpSubscriptionCreated", "Abonnement aangemaakt");
                    case SubType.VisitsLimited: return T("lblMpTurnCardCreated", "Beurtenkaart aangemaakt");
                    default: return T("lblMpMembershipAdded", "Lidmaatschap toegevoegd");
                }
            }

            // Prefers the name learned from the log. Otherwise it uses the product description of
            // the sub id, and an empty string when neither is known.
            string LineName(int aPaySequence, int aSubId)
            {
                if (lNames.TryGetValue(aPaySequence, out string lName))
                    return lName;
                return lProducts.TryGetValue(aSubId, out string lProduct) ? HumanName(lProduct) : string.Empty;
            }

            // First pass: an addition row names its line by the new value, a removal row by the
            // old value. Only the first non-empty name per pay sequence, in query order, is kept.
            foreach (var lRow in lRows.Where(r => r.PaySequence > 0))
            {
                string lName = lAdds.Contains(lRow.ValueType) ? lRow.New : lRemoves.Contains(lRow.ValueType) ? lRow.Old : string.Empty;
                if (lName.Trim().Length > 0 && !lNames.ContainsKey(lRow.PaySequence))
                    lNames[lRow.PaySequence] = HumanName(lName);
            }

            foreach (var lRow in lRows)
            {
                MemberTimelineEvent lEvent = new MemberTimelineEvent
                {
                    Category = MemberTimelineCategory.Membership,
                    On = lRow.On,
                    By = Author(lRow.By),
                    RawBy = lRow.By
                };

                // Kind 1 marks an addition and -1 a removal; CollapseMembershipChurn pairs them
                // later.
                if (lAdds.Contains(lRow.ValueType))
                {
                    lEvent.Title = AddedTitle(lRow.New);
                    lEvent.Detail = HumanName(lRow.New);
                    lEvent.Kind = 1;
                }
                else if (lRemoves.Contains(lRow.ValueType))
                {
                    lEvent.Title = T("lblMpMembershipRemoved", "Lidmaatschap verwijderd");
                    lEvent.Detail = HumanName(lRow.Old);
                    lEvent.Kind = -1;
                }
                else if (lFreeze.Length > 0 && lRow.ValueType.StartsWith(lFreeze, StringComparison.OrdinalIgnoreCase))
                {
                    // A label starting with the freeze text records an end date pushed out by a
                    // freeze. Subject names the affected line so reverts are grouped per line.
                    lEvent.Title = T("lblMpEndMovedByFreeze", "Einddatum verschoven door bevriezing");
                    lEvent.Detail = Change(lRow.Old, lRow.New);
                    lEvent.Subject = LineName(lRow.PaySequence, lRow.SubId);
                }
                else
                {
                    // Lowercases the first letter unless the label is one character or starts with
                    // two capitals, so "Startdatum" becomes "startdatum" while "BIC" stays "BIC".
                    string lWhat = lRow.ValueType.Length <= 1 || lRow.ValueType.Substring(0, 2).All(char.IsUpper)
                        ? lRow.ValueType
                        : char.ToLowerInvariant(lRow.ValueType[0]) + lRow.ValueType.Substring(1);
                    lEvent.Title = T("lblMpMembershipChanged", "Lidmaatschap gewijzigd") + ": " + lWhat;
                    lEvent.Detail = Change(lRow.Old, lRow.New);
                    lEvent.Subject = LineName(lRow.PaySequence, lRow.SubId);
                }

                // Every membership row yields exactly one event; churn and reverts are removed
                // later.
                aEvents.Add(lEvent);
            }
        }

        private void AddPayments(int aMemberId, List<MemberTimelineEvent> aEvents)
        {
            // TOP with newest-first ordering returns the latest MaxPayments lines. A missing
            // quantity counts as 1 and a missing sub_pay_sequence as 0.
            string lSql = @"
SELECT TOP (@top) amount, ISNULL(item_name, ''), ISNULL(quantity, 1), created_on, ISNULL(created_by, ''), ISNULL(sub_pay_sequence, 0)
FROM Member.STMEMBERPOS WHERE member_id = @member_id
ORDER BY created_on DESC";

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                lCommand.Parameters.AddWithValue("@top", MaxPayments);

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        // A null amount is treated as 0, which falls through to the sale title.
                        decimal lAmount = lReader.IsDBNull(0) ? 0m : Convert.ToDecimal(lReader.GetValue(0));
                        decimal lQuantity = Convert.ToDecimal(lReader.GetValue(2));
                        string lItem = lReader.GetString(1);
                        // A sub_pay_sequence above 0 marks a membership payment whatever the sign.
                        // Otherwise -15 gives the refund title and any amount from 0 up gives the
                        // sale title. A quantity of 2.5 prefixes "2.5 × ", formatted in the
                        // current culture, while 1 or less shows only the item.
                        aEvents.Add(new MemberTimelineEvent
                        {
                            Category = MemberTimelineCategory.Payment,
                            On = lReader.GetDateTime(3),
                            By = Author(lReader.GetString(4)),
                            Title = Convert.ToInt32(lReader.GetValue(5)) > 0
                                ? T("lblMpMembershipPayment", "Betaling lidmaatschap")
                                : lAmount < 0m ? T("lblRefund", "Terugbetaling") : T("lblMpSale", "Verkoop"),
                            Detail = (lQuantity > 1m ? lQuantity.ToString("0.##") + " × " : "") + lItem,
                            Amount = lAmount
                        });
                    }
                }
            }
        }

        private void AddJourneys(int aMemberId, List<MemberTimelineEvent> aEvents)
        {
            // Each run gives a start line, one line per message sent, and an end line once it is
            // over.
            foreach (MemberJourneyRun lRun in new MemberProfileComms(ConnectedUser).GetJourneys(aMemberId))
            {
                aEvents.Add(new MemberTimelineEvent
                {
                    Category = MemberTimelineCategory.Journey,
                    On = lRun.EnteredOn,
                    Title = T("lblMpJourneyEntered", "Journey gestart"),
                    Detail = lRun.Name
                });

                // Only steps in the Wait state that carry a timestamp and are of type email, sms
                // or push count as sent messages.
                foreach (MemberJourneyStep lStep in lRun.Steps.Where(s => s.State == MemberJourneyStepState.Wait && s.On.HasValue
                    && (s.Type == "email" || s.Type == "sms" || s.Type == "push")))
                {
                    string lChannel;
                    // Given the filter above, the default branch is reached only for push.
                    switch (lStep.Type)
                    {
                        case "email": lChannel = T("lblEmail", "E-mail"); break;
                        case "sms": lChannel = "SMS"; break;
                        default: lChannel = T("lblPushNotification", "Pushmelding"); break;
                    }
                    aEvents.Add(new MemberTimelineEvent
                    {
                        Category = MemberTimelineCategory.Journey,
                        On = lStep.On.Value,
                        Title = T("lblMpJourneyStepSent", "Journeybericht verstuurd") + ": " + lChannel,
                        Detail = lRun.Name
                    });
                }

                // The end line is added only when the run is no longer in progress and has a
                // finish time.
                if (lRun.Status != AutomationRunStatus.InProgress && lRun.FinishedOn.HasValue)
                {
                    string lOutcome;
                    switch (lRun.Status)
                    {
                        case AutomationRunStatus.Completed:
                            // A completed run that has a goal date reads as goal reached;
                            // otherwise it reads as done.
                            lOutcome = lRun.GoalReachedOn.HasValue ? T("lblGoalReached", "Doel bereikt") : T("lblStatusDone", "Afgerond");
                            break;
                        case AutomationRunStatus.ExitedEarly:
                            // An early exit shows its stored reason when there is one. Statuses
                            // not listed fall to the skipped text.
                            lOutcome = lRun.ExitReason.Length > 0 ? lRun.ExitReason : T("lblMpExited", "Vroeger gestopt");
                            break;
                        case AutomationRunStatus.Failed:
                            lOutcome = T("lblFailed", "Mislukt");
                            break;
                        default:
                            lOutcome = T("lblSkippedRun", "Overgeslagen");
                            break;
                    }
                    aEvents.Add(new MemberTimelineEvent
                    {
                        Category = MemberTimelineCategory.Journey,
                        On = lRun.FinishedOn.Value,
                        Title = T("lblMpJourneyEnded", "Journey beëindigd"),
                        Detail = lRun.Name + " · " + lOutcome
                    });
                }
            }
        }

        // A membership removed right after it was added (or, for a webshop timeout, within a
        // week) collapses into one line on the addition.
        private void CollapseMembershipChurn(List<MemberTimelineEvent> aEvents)
        {
            // The add and remove lines in time order, so LastOrDefault below finds the latest
            // qualifying addition.
            List<MemberTimelineEvent> lChanges = aEvents.Where(e => e.Kind == -1 || e.Kind == 1).OrderBy(e => e.On).ToList();
            HashSet<MemberTimelineEvent> lGone = new HashSet<MemberTimelineEvent>();

            foreach (MemberTimelineEvent lRemoved in lChanges.Where(e => e.Kind == -1))
            {
                // A removal written by the webshop timeout is recognised from its raw writer name.
                bool lTimeout = lRemoved.RawBy.StartsWith("WebShop Timeout", StringComparison.OrdinalIgnoreCase);
                // An addition qualifies when it has the same detail and is still Kind 1, and is at
                // most one minute after the removal. A normal removal must also be under one
                // minute apart in either direction: added 10:00:10 and removed 10:00:40 collapse.
                // A timeout removal may come up to seven days after the addition.
                MemberTimelineEvent lAdded = lChanges.LastOrDefault(e =>
                {
                    if (e.Kind != 1 || lGone.Contains(e) || e.Detail != lRemoved.Detail || e.On > lRemoved.On.AddMinutes(1))
                        return false;
                    if (!lTimeout)
                        return Math.Abs((lRemoved.On - e.On).TotalMinutes) < 1;
                    return lRemoved.On - e.On <= TimeSpan.FromDays(7);
                });

                if (lAdded == null)
                    continue;

                // The removal is dropped. Resetting the addition to Kind 0 stops any later removal
                // from claiming it again.
                lGone.Add(lRemoved);
                lAdded.Kind = 0;
                if (lTimeout)
                {
                    // A timed-out webshop order is shown as an unfinished order credited to the
                    // webshop.
                    lAdded.Title = T("lblMpWebshopNotPaid", "Webshopbestelling niet afgerond");
                    lAdded.By = T("lblMpByWebshop", "Webshop");
                }
                else
                    lAdded.Title = T("lblMpMembershipRecreated", "Lidmaatschap opnieuw aangemaakt");
            }

            // Only removals are deleted; the paired additions stay with their new titles.
            aEvents.RemoveAll(lGone.Contains);
        }

        /// <summary>
        /// Splits on " - ", trims the parts and joins them with " · ". Any part longer than one
        /// character that has a letter and is all caps is recased, so "FITNESS - 12 MAANDEN"
        /// becomes "Fitness · 12 maanden". Null or blank input gives an empty string.
        /// </summary>
        public static string HumanName(string aName)
        {
            string lName = (aName ?? string.Empty).Trim();
            if (lName.Length == 0)
                return lName;

            IEnumerable<string> lParts = lName.Split(new[] { " - " }, StringSplitOptions.RemoveEmptyEntries).Select(p => p.Trim());
            return string.Join(" · ", lParts.Select(p =>
                p.Any(char.IsLetter) && p == p.ToUpperInvariant() && p.Length > 1
                    ? char.ToUpperInvariant(p[0]) + p.Substring(1).ToLowerInvariant()
                    : p));
        }

        // A change and its exact reverse by the same person in the same minute cancel out.
        private static void CollapseReverts(List<MemberTimelineEvent> aEvents)
        {
            HashSet<MemberTimelineEvent> lGone = new HashSet<MemberTimelineEvent>();

            // Only non-payment lines whose detail holds an arrow are considered. They are grouped
            // by title, subject, writer and minute, so only changes to the same thing by the same
            // person in the same minute can cancel.
            foreach (var lGroup in aEvents
                .Where(e => e.Category != MemberTimelineCategory.Payment && e.Detail.Contains(" → "))
                .GroupBy(e => (e.Title, e.Subject, e.By, e.On.ToString("yyyyMMddHHmm"))))
            {
                List<MemberTimelineEvent> lList = lGroup.ToList();
                foreach (MemberTimelineEvent lA in lList)
                {
                    if (lGone.Contains(lA))
                        continue;
                    // Details with more than one arrow are skipped, because swapping the sides
                    // would be ambiguous.
                    string[] lParts = lA.Detail.Split(new[] { " → " }, StringSplitOptions.None);
                    if (lParts.Length != 2)
                        continue;
                    // The partner is an unused line whose detail has the sides swapped, so "A → B"
                    // and "B → A" both disappear. A cleared value ("A → ∅") followed by re-entry
                    // ("A") has no arrow on the second line and is kept.
                    MemberTimelineEvent lB = lList.FirstOrDefault(x => !ReferenceEquals(x, lA) && !lGone.Contains(x)
                        && x.Detail == lParts[1] + " → " + lParts[0]);
                    if (lB != null)
                    {
                        lGone.Add(lA);
                        lGone.Add(lB);
                    }
                }
            }

            aEvents.RemoveAll(lGone.Contains);
        }

        // Unnamed changes by the same person in the same minute become one line.
        private void CollapseUnnamedChanges(List<MemberTimelineEvent> aEvents)
        {
            // The list is copied before grouping because lines are removed from it inside the
            // loop.
            foreach (var lGroup in aEvents.Where(e => e.Kind == 2).ToList().GroupBy(e => (e.By, e.On.ToString("yyyyMMddHHmm"))))
            {
                // The earliest line of each writer-and-minute group absorbs the rest. Its
                // non-empty details are joined with " · ", so three unlabelled edits at 14:02
                // become one line.
                List<MemberTimelineEvent> lList = lGroup.OrderBy(e => e.On).ToList();
                MemberTimelineEvent lFirst = lList[0];
                lFirst.Title = T("lblMpExtraInfoChanged", "Bijkomende informatie gewijzigd");
                lFirst.Detail = string.Join(" · ", lList.Select(e => e.Detail).Where(d => d.Length > 0));
                lFirst.Kind = 0;
                foreach (MemberTimelineEvent lOther in lList.Skip(1))
                    aEvents.Remove(lOther);
            }
        }

        /// <summary>
        /// The first needle that starts the writer wins, so more specific needles come earlier:
        /// "Api.App.Login" maps to the app, not the API, and a "WebShop Timeout" writer is not
        /// taken as a plain webshop. Any other writer is returned trimmed, as a staff name.
        /// </summary>
        public string Author(string aBy)
        {
            string lBy = (aBy ?? string.Empty).Trim();
            foreach ((string Needle, string Key, string Fallback) lSystem in SystemAuthors)
            {
                if (lBy.StartsWith(lSystem.Needle, StringComparison.OrdinalIgnoreCase))
                    return T(lSystem.Key, lSystem.Fallback);
            }
            return lBy;
        }

        private void DescribeBadge(MemberTimelineEvent aEvent, string aOld, string aNew)
        {
            // Badge values may end with " · " and a blocked text in any language. These suffixes
            // decide blocking and are stripped before values are compared.
            List<string> lSuffixes = Expand("lblblocked").Select(t => " · " + t).ToList();
            bool Blocked(string aText) => lSuffixes.Any(s => aText.EndsWith(s, StringComparison.OrdinalIgnoreCase));
            string Bare(string aText)
            {
                foreach (string lSuffix in lSuffixes)
                {
                    if (aText.EndsWith(lSuffix, StringComparison.OrdinalIgnoreCase))
                        return aText.Substring(0, aText.Length - lSuffix.Length);
                }
                return aText;
            }

            // An empty old value means a link and an empty new value an unlink. A suffix appearing
            // means the badge was blocked, shown with the old badge; a suffix vanishing means it
            // was unblocked. For example "1234" then "1234 · " plus a blocked text gives the
            // blocked title with detail "1234".
            if (aOld.Length == 0)
            {
                aEvent.Title = T("lblMpBadgeLinked", "Badge gekoppeld");
                aEvent.Detail = aNew;
            }
            else if (aNew.Length == 0)
            {
                aEvent.Title = T("lblMpBadgeUnlinked", "Badge ontkoppeld");
                aEvent.Detail = aOld;
            }
            else if (Blocked(aNew) && !Blocked(aOld))
            {
                aEvent.Title = T("lblMpBadgeBlocked", "Badge geblokkeerd");
                aEvent.Detail = aOld;
            }
            else if (Blocked(aOld) && !Blocked(aNew))
            {
                aEvent.Title = T("lblMpBadgeUnblocked", "Badge gedeblokkeerd");
                aEvent.Detail = aNew;
            }
            else
            {
                aEvent.Title = T("lblMpBadgeChanged", "Badge gewijzigd");
                // Any other change shows both badges without their blocked suffix.
                aEvent.Detail = Change(Bare(aOld), Bare(aNew));
            }
        }

        private void DescribeParent(MemberTimelineEvent aEvent, string aOld, string aNew)
        {
            // A non-empty new value is a link to the member id it holds. A value that is not a
            // number is looked up as id 0. The detail names the linked member, or for an unlink
            // the old one.
            bool lLinked = aNew.Length > 0;
            int lOtherMemberId;
            aEvent.Title = lLinked
                ? LinkedTitle(int.TryParse(aNew, out lOtherMemberId) ? lOtherMemberId : 0)
                : T("lblMpAccountUnlinked", "Account ontkoppeld");
            aEvent.Detail = MemberName(lLinked ? aNew : aOld);
        }

        // What the relationship with the other member is; falls back to the generic
        // "Account gekoppeld".
        private string LinkedTitle(int aOtherMemberId)
        {
            // Ids missing from the relation map get the generic linked title, and relation types
            // not listed get the other-member title.
            if (!mRelationTypes.TryGetValue(aOtherMemberId, out MemberRelationType lType))
                return T("lblMpAccountLinked", "Account gekoppeld");
            switch (lType)
            {
                case MemberRelationType.Child: return T("lblMpLinkedAsChild", "Account gekoppeld als kind");
                case MemberRelationType.Parent: return T("lblMpLinkedAsParent", "Account gekoppeld als ouder");
                case MemberRelationType.Partner: return T("lblMpLinkedAsPartner", "Account gekoppeld als partner");
                case MemberRelationType.Employee: return T("lblMpLinkedAsEmployee", "Account gekoppeld als werknemer");
                case MemberRelationType.Company: return T("lblMpLinkedAsCompany", "Account gekoppeld als werkgever");
                default: return T("lblMpLinkedAsOther", "Account gekoppeld als ander lid");
            }
        }

        // Other members whose link points at this one, and the accounts created with this
        // one as parent.
        private void AddChildren(int aMemberId, HashSet<string> aFamilyTypes, List<MemberTimelineEvent> aEvents)
        {
            // Without any family texts there is nothing to match, so no query is run.
            if (aFamilyTypes.Count == 0)
                return;

            HashSet<string> lNewLinks = Expand("BTNNEWMEMBER");
            // @id is the member id as text, because it is compared with the history old and new
            // value columns.
            List<SqlParameter> lParameters = new List<SqlParameter>
            {
                new SqlParameter("@member_id", aMemberId),
                new SqlParameter("@id", System.Data.SqlDbType.NVarChar, 100) { Value = aMemberId.ToString() }
            };

            // Adds one parameter per text to the shared list, named from the prefix and its index
            // (f0, f1 or n0, n1), and returns their names. An empty set yields NULL, and IN (NULL)
            // matches no row.
            string InList(HashSet<string> aSet, string aPrefix)
            {
                List<string> lParts = new List<string>();
                foreach (string lValue in aSet)
                {
                    string lName = "@" + aPrefix + lParts.Count.ToString();
                    lParts.Add(lName);
                    lParameters.Add(new SqlParameter(lName, System.Data.SqlDbType.NVarChar, 50) { Value = lValue });
                }

                return lParts.Count > 0 ? string.Join(", ", lParts) : "NULL";
            }

            // The first part finds other members' family-label rows whose old or new value is this
            // id, flagged 0. The second finds members whose parent is this one, flagged 1, dated
            // by each child's earliest creation row. A child is skipped when its history ever
            // received this id as a new value, since the first part already shows that link. CROSS
            // APPLY drops children without a creation row.
            string lSql = @"
SELECT h.member_id, LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))), ISNULL(h.old_value, ''), ISNULL(h.new_value, ''), h.logged_on, ISNULL(h.emp_name, ''), 0
FROM Member.STMEMBERHISTORY h JOIN Member.STMEMBER m ON m.member_id = h.member_id
WHERE h.member_id <> @member_id AND h.value_type IN (" + InList(aFamilyTypes, "f") + @") AND (h.old_value = @id OR h.new_value = @id)
UNION ALL
SELECT c.member_id, LTRIM(RTRIM(ISNULL(c.surname, '') + ' ' + ISNULL(c.name, ''))), '', '', h.logged_on, ISNULL(h.emp_name, ''), 1
FROM Member.STMEMBER c
CROSS APPLY (SELECT TOP 1 logged_on, emp_name FROM Member.STMEMBERHISTORY WHERE member_id = c.member_id AND value_type IN (" + InList(lNewLinks, "n") + @")
             AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERHISTORY x WHERE x.member_id = c.member_id AND x.new_value = @id)
             ORDER BY logged_on) h
WHERE c.parent_member_id = @member_id";

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddRange(lParameters.ToArray());

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        // True when the new value is this member's id, meaning the other member
                        // linked to this one; otherwise the row is an unlink. Child rows carry
                        // empty values, but the child flag is tested first.
                        bool lChild = lReader.GetInt32(6) == 1;
                        bool lOldSide = lReader.GetString(3) == aMemberId.ToString();
                        // The writer is stored as read and not passed through Author. The detail
                        // reads "Name #id".
                        aEvents.Add(new MemberTimelineEvent
                        {
                            Category = MemberTimelineCategory.Family,
                            On = lReader.GetDateTime(4),
                            By = lReader.GetString(5),
                            Title = lChild ? T("lblMpLinkedAccountCreated", "Gekoppeld account aangemaakt")
                                : lOldSide ? LinkedTitle(lReader.GetInt32(0)) : T("lblMpAccountUnlinked", "Account ontkoppeld"),
                            Detail = lReader.GetString(1) + " #" + lReader.GetInt32(0).ToString()
                        });
                    }
                }
            }
        }

        private string MemberName(string aId)
        {
            // A value that is not a number is shown as written. Otherwise one query runs per call,
            // giving "Name #12", or just "#12" when the name is blank.
            if (!int.TryParse(aId, out int lMemberId))
                return aId;

            const string lSql = "SELECT LTRIM(RTRIM(ISNULL(surname, '') + ' ' + ISNULL(name, ''))) FROM Member.STMEMBER WHERE member_id = @member_id";
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
            {
                lCommand.Parameters.AddWithValue("@member_id", lMemberId);
                string lName = lCommand.ExecuteScalar() as string;
                return string.IsNullOrWhiteSpace(lName) ? "#" + lMemberId.ToString() : lName + " #" + lMemberId.ToString();
            }
        }

        private Dictionary<string, MemberTimelineCategory> BuildHistoryMap()
        {
            // Key texts are added before the literals, and the first category for a text stays, so
            // keys take precedence.
            Dictionary<string, MemberTimelineCategory> lMap = new Dictionary<string, MemberTimelineCategory>(StringComparer.OrdinalIgnoreCase);

            foreach ((string lKey, MemberTimelineCategory lCategory) in HistoryKeys)
            {
                foreach (string lText in Expand(lKey))
                {
                    if (!lMap.ContainsKey(lText))
                        lMap[lText] = lCategory;
                }
            }
            foreach ((string lText, MemberTimelineCategory lCategory) in HistoryLiterals)
            {
                if (!lMap.ContainsKey(lText))
                    lMap[lText] = lCategory;
            }

            return lMap;
        }

        private static MemberTimelineCategory Classify(string aValueType, Dictionary<string, MemberTimelineCategory> aMap, string aFreeze)
        {
            // Order of tests: empty label gives Staff, freeze prefix gives Suspension, then the
            // exact map, then the prefixes, then Staff. For example "SEPA batch" misses the map
            // and matches "SEPA " for Payment.
            string lValueType = (aValueType ?? string.Empty).Trim();
            if (lValueType.Length == 0)
                return MemberTimelineCategory.Staff;

            if (aFreeze.Length > 0 && lValueType.StartsWith(aFreeze, StringComparison.OrdinalIgnoreCase))
                return MemberTimelineCategory.Suspension;

            if (aMap.TryGetValue(lValueType, out MemberTimelineCategory lCategory))
                return lCategory;

            foreach ((string lPrefix, MemberTimelineCategory lPrefixCategory) in HistoryPrefixes)
            {
                if (lValueType.StartsWith(lPrefix, StringComparison.OrdinalIgnoreCase))
                    return lPrefixCategory;
            }

            return MemberTimelineCategory.Staff;
        }

        // The key's text in every language, also cut to the 20 characters the history column holds.
        private HashSet<string> Expand(string aKey)
        {
            // Null or blank translations are skipped, so a key with no text in any language gives
            // an empty set; AddChildren relies on that check. The set is case-insensitive, so a
            // text that is already 20 characters or fewer collapses with its cut form.
            HashSet<string> lRaw = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string lLanguage in Languages)
            {
                string lText = (ConnectedUser.LanguageResources.Translate(aKey, lLanguage) ?? string.Empty).Trim();
                if (lText.Length == 0)
                    continue;
                lRaw.Add(lText);
                lRaw.Add(Truncate(lText, 20).Trim());
            }

            return lRaw;
        }

        private static string HowCreated(MemberLogging aLog)
        {
            // A non-empty, non-numeric new value is taken as the description of how the member was
            // created. Otherwise the label itself is used when it is the registration text, and an
            // empty string when it is not.
            string lNew = aLog.NewValue.Trim();
            if (lNew.Length > 0 && !lNew.All(char.IsDigit))
                return lNew;
            return aLog.ValueType.StartsWith("New member registere", StringComparison.OrdinalIgnoreCase) ? aLog.ValueType : string.Empty;
        }

        // Dates written month-first are turned into day/month/year on the way out.
        private static readonly Regex UsDate = new Regex(
            @"\b(\d{1,2})/(\d{1,2})/(\d{4})(?: (\d{1,2}):(\d{2})(?::\d{2})? ?([AP]M))?\b", RegexOptions.Compiled);

        /// <summary>
        /// Matches day, month and a four-digit year separated by slashes or dashes; FreezePeriod
        /// uses it to read periods.
        /// </summary>
        private static readonly Regex ClubDay = new Regex(@"(\d{1,2})[/-](\d{1,2})[/-](\d{4})", RegexOptions.Compiled);

        private static string ClubDates(string aText)
        {
            // A date is treated as month-first only if it has AM/PM, has a second part above 12,
            // or has a single-digit part. It is left alone if the first part is above 12 or the
            // second above 31. "3/14/2024 2:05 PM" becomes "14/03/2024 14:05", while "03/04/2024"
            // stays as written.
            return UsDate.Replace(aText, m =>
            {
                int lFirst = int.Parse(m.Groups[1].Value), lSecond = int.Parse(m.Groups[2].Value);
                bool lAmerican = m.Groups[6].Success || lSecond > 12
                    || m.Groups[1].Value.Length == 1 || m.Groups[2].Value.Length == 1;
                if (!lAmerican || lFirst > 12 || lSecond > 31)
                    return m.Value;
                string lDate = lSecond.ToString("00") + "/" + lFirst.ToString("00") + "/" + m.Groups[3].Value;
                if (!m.Groups[4].Success)
                    return lDate;
                // The time group only matches with AM/PM, so the suffix is always known here. 12
                // AM gives 00 and 12 PM gives 12, and any seconds are dropped.
                int lHour = int.Parse(m.Groups[4].Value) % 12 + (m.Groups[6].Value == "PM" ? 12 : 0);
                return lDate + " " + lHour.ToString("00") + ":" + m.Groups[5].Value;
            });
        }

        private void DescribeFreeze(MemberTimelineEvent aEvent, string aAction, string aOld, string aNew)
        {
            // The action is lowercased and compared with whole words in four languages. Any other
            // action keeps the default title and detail set in GetEvents.
            string lAction = (aAction ?? string.Empty).Trim().ToLowerInvariant();
            bool Is(string[] aWords)
            {
                return aWords.Contains(lAction);
            }

            if (Is(new[] { "add", "toevoegen", "ajouter", "hinzufügen", "hinzufugen" }))
            {
                aEvent.Title = T("lblMpFreezeAdded", "Bevriezing toegevoegd");
                aEvent.Detail = FreezePeriod(aNew);
            }
            else if (Is(new[] { "delete", "verwijder", "verwijderen", "supprimer", "löschen", "loschen", "entfernen" }))
            {
                aEvent.Title = T("lblMpFreezeRemoved", "Bevriezing verwijderd");
                aEvent.Detail = FreezePeriod(aOld);
            }
            else if (Is(new[] { "end", "einde", "fin", "ende" }))
            {
                // An end date moved back means the freeze was ended early.
                System.DateTime? lOldEnd = LogDate(aOld), lNewEnd = LogDate(aNew);
                // If the new end reads earlier than the old one, the freeze was ended early; if
                // either date cannot be read, the title just says the end changed.
                aEvent.Title = lOldEnd.HasValue && lNewEnd.HasValue && lNewEnd.Value < lOldEnd.Value
                    ? T("lblMpFreezeEnded", "Bevriezing beëindigd")
                    : T("lblMpFreezeEndChanged", "Einde van de bevriezing gewijzigd");
                aEvent.Detail = DateChange(lOldEnd, lNewEnd, aOld, aNew);
            }
            else if (Is(new[] { "begin", "début", "debut", "beginn" }))
            {
                aEvent.Title = T("lblMpFreezeBeginChanged", "Begin van de bevriezing gewijzigd");
                aEvent.Detail = DateChange(LogDate(aOld), LogDate(aNew), aOld, aNew);
            }
            else if (Is(new[] { "note", "memo", "mémo", "notiz" }))
            {
                aEvent.Title = T("lblMpFreezeNoteChanged", "Memo van de bevriezing gewijzigd");
                aEvent.Detail = aNew;
            }
        }

        // A short date with the abbreviated month in the given language.
        private string ShortDate(System.DateTime? aDate, string aLanguageId, bool aYear = true)
        {
            if (aDate == null)
                return string.Empty;
            // Only the first two letters of the language id count, and anything other than EN, FR
            // or DE uses Belgian Dutch.
            string lLanguage = string.IsNullOrEmpty(aLanguageId) ? "NL" : aLanguageId.Substring(0, System.Math.Min(2, aLanguageId.Length)).ToUpperInvariant();
            string lCulture;
            switch (lLanguage)
            {
                case "EN": lCulture = "en-GB"; break;
                case "FR": lCulture = "fr-BE"; break;
                case "DE": lCulture = "de-BE"; break;
                default: lCulture = "nl-BE"; break;
            }
            // The month abbreviation loses its trailing dot, and English or German abbreviations
            // are cut to three letters. With English months, 5 March 2024 reads "5 Mar 2024".
            string lMonth = System.Globalization.CultureInfo.GetCultureInfo(lCulture).DateTimeFormat.GetAbbreviatedMonthName(aDate.Value.Month).TrimEnd('.');
            if (lMonth.Length > 3 && (lLanguage == "EN" || lLanguage == "DE"))
                lMonth = lMonth.Substring(0, 3);
            return aDate.Value.Day + " " + lMonth + (aYear ? " " + aDate.Value.Year : "");
        }

        // The first two dates in the text as a period; anything else as written.
        private string FreezePeriod(string aText)
        {
            // Only real calendar dates are kept, so 31/2/2024 is ignored.
            List<System.DateTime> lDates = ClubDay.Matches(aText ?? string.Empty).Cast<Match>()
                .Select(m =>
                {
                    int lDay, lMonth, lYear;
                    return int.TryParse(m.Groups[1].Value, out lDay) && int.TryParse(m.Groups[2].Value, out lMonth) && int.TryParse(m.Groups[3].Value, out lYear)
                        && lMonth >= 1 && lMonth <= 12 && lDay >= 1 && lDay <= System.DateTime.DaysInMonth(lYear, lMonth)
                        ? (System.DateTime?)new System.DateTime(lYear, lMonth, lDay) : null;
                })
                .Where(d => d != null)
                .Select(d => d.Value).ToList();
            // With fewer than two dates, the text is returned with its month-first dates
            // rewritten.
            if (lDates.Count < 2)
                return ClubDates(aText ?? string.Empty);
            if (lDates[0].Date == lDates[1].Date)
                return ShortDate(lDates[0], mLanguageId);
            // The first date shows its year only when the two years differ. With English months,
            // 1/3/2024 and 15/4/2024 give "1 Mar" and "15 Apr 2024" in the period pattern.
            return string.Format(T("lblMpPeriodTill", "{0} tot {1}"), ShortDate(lDates[0], mLanguageId, lDates[0].Year != lDates[1].Year), ShortDate(lDates[1], mLanguageId));
        }

        // A freeze value is either month-first with an optional time, or day-first.
        private static DateTime? LogDate(string aText)
        {
            string lText = (aText ?? string.Empty).Trim();
            // Month-first formats are tried first, so an ambiguous "3/4/2024" reads as 4 March.
            // Day-first applies only when that fails, as with "25/3/2024". The time formats
            // require seconds.
            if (DateTime.TryParseExact(lText, new[] { "M/d/yyyy", "M/d/yyyy H:mm:ss", "M/d/yyyy h:mm:ss tt" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lInvariant))
                return lInvariant;
            if (DateTime.TryParseExact(lText, new[] { "d/M/yyyy", "d-M-yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lCulture))
                return lCulture;
            return null;
        }

        // The date itself when it reads, the writer's own text when it does not.
        private string DateChange(System.DateTime? aOld, System.DateTime? aNew, string aOldText, string aNewText)
        {
            // If neither side reads as a date, the logged texts are compared as they are.
            // Otherwise each readable side is shown as a short date and an unreadable one as
            // written.
            if (aOld == null && aNew == null)
                return Change(aOldText, aNewText);
            return Change(aOld != null ? ShortDate(aOld, mLanguageId) : aOldText, aNew != null ? ShortDate(aNew, mLanguageId) : aNewText);
        }

        private static string Change(string aOld, string aNew)
        {
            // Both sides are trimmed and their month-first dates rewritten. An empty old value
            // gives just the new one, an empty new value gives "old → ∅", and two empty values
            // give an empty string. CollapseReverts looks for the " → " written here.
            aOld = ClubDates((aOld ?? string.Empty).Trim());
            aNew = ClubDates((aNew ?? string.Empty).Trim());
            if (aOld.Length == 0)
                return aNew;
            if (aNew.Length == 0)
                return aOld + " → ∅";
            return aOld + " → " + aNew;
        }

        private string T(string aKey, string aFallback)
        {
            // A result that is empty, or equal to the key ignoring case, counts as untranslated
            // and returns the fallback.
            string lText = string.IsNullOrEmpty(mLanguageId) ? Translate(aKey) : Translate(aKey, mLanguageId);
            return !string.IsNullOrEmpty(lText) && !string.Equals(lText, aKey, StringComparison.OrdinalIgnoreCase) ? lText : aFallback;
        }
    }
}
