/*
 * Fills subscription merge fields in a Word/Excel range for one member, asking the user once which
 * subscription line applies after lines are found. ChosenSubscription reloads the member's lines
 * and builds chooser rows through SubRow with pay-method names. It stores the picked line in the
 * shared ChooseState and on the member. Later calls with the same state skip the question, reuse
 * that line for the end-date, auto-end and type placeholders, and write "/" when nothing was
 * chosen.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.Utilities.SmartCard;
using Drabezo.Utilities.General;

namespace TorveNo.Helpers
{
    /// <summary>
    /// Word/Excel merge-veldvervanging voor lidmaatgegevens.
    /// </summary>
    internal static partial class OfficeMerge
    {
        /// <summary>
        /// Subscription-bloc: de applicatie vraagt eenmalig het juiste abonnement te kiezen.
        /// </summary>
        private static void ChosenSubscription(dynamic aRange, Member aMember, ConnectedUser aUser,
            System.Windows.Window aOwner, ChooseState aState)
        {
            // Asked is set only once options exist, so a member without subscription lines is
            // queried again on every call and its placeholders stay untouched because of the early
            // return.
            if (!aState.Asked)
            {
                List<MemberSubscription> lOptions;
                try
                {
                    // Refresh comes before filtering so a just-assigned line is offered; any
                    // failure is logged and treated as an empty list.
                    aMember.Subscriptions.Refresh();                // evt. zojuist toegekend abo meenemen
                    lOptions = aMember.Subscriptions.ItemsFilter(SubType.Subscription);
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("word: lines: " + ex.Message, "Office");
                    lOptions = new List<MemberSubscription>();
                }
                if (lOptions.Count == 0)
                    return;
                // Set before the dialog, so cancelling still counts as answered: Chosen stays null
                // and this and later calls write "/".
                aState.Asked = true;

                Dictionary<int, string> lPay = SearchSources.Names(SearchSources.PayMethods(aUser));
                List<MemberSubRowVm> lRows = new List<MemberSubRowVm>();
                foreach (MemberSubscription s in lOptions)
                    lRows.Add(SubRow(s, lPay));

                // The returned value, when present, is used as the id to construct a
                // MemberSubscription for this member.
                int? lChosen = SubscriptionChooseWindow.Choose(aOwner,
                    T.Get("msgChooseSubscription") + " [" + aMember.FullName + "]", lRows);
                if (lChosen.HasValue)
                {
                    MemberSubscription lLine = new MemberSubscription(aUser, lChosen.Value, aMember);
                    aState.Chosen = lLine;
                    // CurrentSub becomes an empty string when the id is not among the user's
                    // subscriptions.
                    aMember.CurrentSub = aUser.Subscriptions.FindSubscriptionById(lLine.SubscriptionId)?.Description ?? String.Empty;
                    aMember.Subscription = lLine;                   // standaard abo vastklikken
                    aMember.SubscriptionValidStart = lLine.BeginDate;
                }
            }

            if (aState.Chosen == null)
            {
                // geen abonnement gekozen — velden leeg
                Replace(aRange, "[MEMBERSUBVALIDUNTIL]", "/");
                Replace(aRange, "[MEMBERSUBAUTOEND]", "/");
                Replace(aRange, "[MEMBERSUBTYPE]", "/");
                return;
            }

            {
                MemberSubscription lLine = aState.Chosen;
                // Only a line with an end date updates the member's SubscriptionValidUntil.
                if(lLine.EndDate.HasValue)
                {
                    aMember.SubscriptionValidUntil = lLine.EndDate.Value;
                    Replace(aRange, "[MEMBERSUBVALIDUNTIL]", lLine.EndDate.Value.ToString(DateFormat));
                }
                else
                    Replace(aRange, "[MEMBERSUBVALIDUNTIL]", "/");
                Replace(aRange, "[MEMBERSUBAUTOEND]", lLine.AutoEndDate.HasValue ? lLine.AutoEndDate.Value.ToString(DateFormat) : "/");
                string lType = SubTypeText((int)lLine.SubscriptionType);
                // Empty type text leaves [MEMBERSUBTYPE] in the range as is, unlike the no-choice
                // branch, which writes "/".
                if (lType.Length > 0)
                    Replace(aRange, "[MEMBERSUBTYPE]", lType);
            }
        }

        /// <summary>
        /// Maps one subscription line onto a chooser row; an unknown pay method id gives an empty
        /// name.
        /// </summary>
        private static MemberSubRowVm SubRow(MemberSubscription s, Dictionary<int, string> aPayNames)
        {
            string lType;
            // Any exception while reading the description yields an empty type instead of aborting
            // the whole row list.
            try
            {
                lType = s.Subscription?.Description ?? String.Empty;
            }
            catch
            {
                lType = String.Empty;
            }
            // The options amount is read from this underlying row, and a null value becomes 0.
            var lMember = s._row; // interne rij: opties staan niet in MemberSubscription zelf
            return new MemberSubRowVm
            {
                Line = s, PaySequence = s.Id, SubscriptionId = s.SubscriptionId, ContractId = s.ContractId,
                Amount = s.SubscriptionAmount, ProRata = s.ProRataAmount, Remainder = s.Remainder,
                PayMethodId = s.PayMethodId, PayMethod = aPayNames.TryGetValue(s.PayMethodId, out string pm) ? pm : String.Empty,
                CreatedOn = s.CreatedOn, Type = lType, Begin = s.BeginDate, End = s.EndDate,
                MaxVisits = s.MaxVisits, VisitsLeft = s.MaxVisitsLeft, LastModifiedOn = s.LastModifiedOn,
                Employee = s.Employee, AutoExtend = s.AutoExtend, AutoEnd = s.AutoEndDate, Note = s.Note,
                Reference = s.Reference, Options = lMember.Isoptions_amountNull() ? 0 : lMember.options_amount
            };
        }
    }
}
