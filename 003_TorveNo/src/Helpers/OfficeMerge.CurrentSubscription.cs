/*
 * Fills the subscription placeholders of a merge range for one member, using the member's current
 * or next subscription record and its stored current-subscription text. The local contract helper
 * writes the three contract tokens and the type token. The main body picks the [MEMBERSUB] text,
 * then either runs contract or blanks all five tokens.
 */
using System;
using System.IO;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;
using Member = Drabezo.TorveNo.BusinessLayer.Member;
using Path = System.IO.Path;

namespace TorveNo.Helpers
{
    internal static partial class OfficeMerge
    {
        private static void CurrentSubscriptionTokens(dynamic aRange, Member aMember)
        {
            // This may be null, and contract reads it without a null check, so contract is called
            // only after lSub has been tested.
            MemberSubscription lSub = aMember.CurrentOrNextSubscription;
            void contract(bool aEmptyAsSlash)
            {
                Subscription lSubscription = lSub.Subscription;

                // A null Subscription counts as having no contract period. For example, a quantity
                // of 12 with a unit that translates to "months" gives [MEMBERSUBCONTRACTDURATION]
                // = "12 months".
                if (lSubscription?.HasContractPeriod == true)
                {
                    var lDurationUnit = T.Get(lSubscription.ContractDurationUnitTranslationKey);
                    Replace(aRange, "[MEMBERSUBCONTRACTMONTHS]", S(lSubscription.ContractDurationQuantity));
                    Replace(aRange, "[MEMBERSUBCONTRACTUNIT]", lDurationUnit);
                    Replace(
                        aRange,
                        "[MEMBERSUBCONTRACTDURATION]",
                        S(lSubscription.ContractDurationQuantity) + " " + lDurationUnit);
                }
                else
                {
                    // Both call sites pass true, so a subscription without a contract period shows
                    // "/" in all three contract tokens.
                    var lSlashOrEmpty = aEmptyAsSlash ? "/" : string.Empty;

                    Replace(aRange, "[MEMBERSUBCONTRACTMONTHS]", lSlashOrEmpty);
                    Replace(aRange, "[MEMBERSUBCONTRACTUNIT]", lSlashOrEmpty);
                    Replace(aRange, "[MEMBERSUBCONTRACTDURATION]", lSlashOrEmpty);
                }

                var lSubTypeText = SubTypeText((int)lSub.SubscriptionType);

                // When the type text is empty, this method leaves [MEMBERSUBTYPE] unreplaced.
                if (lSubTypeText.Length > 0)
                    Replace(aRange, "[MEMBERSUBTYPE]", lSubTypeText);
            }

            // For [MEMBERSUB], the stored CurrentSub text takes precedence over the subscription's
            // description.
            if (!string.IsNullOrEmpty(aMember.CurrentSub))
            {
                Replace(aRange, "[MEMBERSUB]", aMember.CurrentSub);

                if (lSub != null)
                {
                    contract(true);
                }
                else
                {
                    // Without a subscription record, the remaining tokens are blanked instead of
                    // getting "/".
                    foreach (var lToken in "MEMBERSUB,MEMBERSUBCONTRACTMONTHS,MEMBERSUBCONTRACTUNIT,MEMBERSUBCONTRACTDURATION,MEMBERSUBTYPE".Split(','))
                        Replace(aRange, "[" + lToken + "]", string.Empty);
                }

                return;
            }

            if (lSub != null)
            {
                Replace(aRange, "[MEMBERSUB]", lSub.Subscription?.Description ?? string.Empty);
                contract(true);

                return;
            }

            // With neither stored text nor a subscription record, every token becomes empty.
            Replace(aRange, "[MEMBERSUB]", string.Empty);
            Replace(aRange, "[MEMBERSUBCONTRACTMONTHS]", string.Empty);
            Replace(aRange, "[MEMBERSUBCONTRACTUNIT]", string.Empty);
            Replace(aRange, "[MEMBERSUBCONTRACTDURATION]", string.Empty);
            Replace(aRange, "[MEMBERSUBTYPE]", string.Empty);
        }
    }
}
