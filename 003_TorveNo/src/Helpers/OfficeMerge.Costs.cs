/*
 * Fills member cost placeholders in a merge range. It returns at once unless some "[MEMBERCOST"
 * token is present. It then loads any of the three empty cost texts from the member's last
 * subscription. Finally it replaces the combined-costs token and, for each cost slot, its text,
 * amount and remainder tokens, blanking them when that slot is not available.
 */
using System;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo.Helpers
{
    internal static partial class OfficeMerge
    {
        private static void CostTokens(dynamic aRange, Member aMember, ConnectedUser aUser)
        {
            // This prefix check skips the cost loading for ranges with no cost tokens, and Text is
            // read again later because each Replace changes the range.
            if (!Text(aRange).Contains("[MEMBERCOST"))
            {
                return;
            }

            // Texts load only when a last subscription exists (id above zero) and the text is
            // still empty, so texts already set are kept.
            if (aMember.LastSubscriptionId > 0 && string.IsNullOrEmpty(aMember.Cost1))
            {
                aMember.SetCost1Texts(aMember.LastSubscriptionId);
            }

            if (aMember.LastSubscriptionId > 0 && string.IsNullOrEmpty(aMember.Cost2))
            {
                aMember.SetCost2Texts(aMember.LastSubscriptionId);
            }

            if (aMember.LastSubscriptionId > 0 && string.IsNullOrEmpty(aMember.Cost3))
            {
                aMember.SetCost3Texts(aMember.LastSubscriptionId);
            }


            if (Text(aRange).Contains("[MEMBERCOSTS]"))
            {
                Replace(aRange, "[MEMBERCOSTS]", aMember.GetCurrentCosts());
            }

            // Comparing Cost1Available with true means any other value writes an empty string
            // instead of the cost text.
            Replace(aRange, "[MEMBERCOST1]", aMember.Cost1Available == true ? aMember.Cost1 : string.Empty);
            if (Text(aRange).Contains("[MEMBERCOST1AMOUNTCONFIG]"))
            {
                decimal value = 0;
                // The first subscription whose description matches the member's current one (null
                // counted as empty) ends the loop. If it has no mandatory first cost the value
                // stays 0. Otherwise it becomes the default cost total of the subscription with id
                // MandatoryCost1 (0 when null), or 0 if none is found. With no match at all, 0 is
                // written too.
                foreach (Subscription subscription in aUser.Subscriptions)
                {
                    if ((subscription.Description ?? string.Empty) == (aMember.CurrentSub ?? string.Empty) &&
                        subscription.HasMandatoryCost1 == false)
                    {
                        break;
                    }

                    if ((subscription.Description ?? string.Empty) == (aMember.CurrentSub ?? string.Empty))
                    {
                        int? mandatoryCost1 = subscription.MandatoryCost1;
                        var mandatorySubscription = aUser.Subscriptions.FindSubscriptionById(mandatoryCost1.GetValueOrDefault());
                        value = mandatorySubscription?.DefaultCostTotal ?? decimal.Zero;
                        break;
                    }
                }

                Replace(aRange, "[MEMBERCOST1AMOUNTCONFIG]", value);
            }

            Replace(aRange, "[MEMBERCOST1AMOUNT]",
                aMember.Cost1Available == true ? S(aMember.Cost1Amount) : string.Empty);
            Replace(aRange, "[MEMBERCOST1REMAINDER]",
                aMember.Cost1Available == true ? S(aMember.Cost1Remainder) : string.Empty);
            Replace(aRange, "[MEMBERCOST2]", aMember.Cost2Available == true ? aMember.Cost2 : string.Empty);
            Replace(aRange, "[MEMBERCOST2AMOUNT]",
                aMember.Cost2Available == true ? S(aMember.Cost2Amount) : string.Empty);
            Replace(aRange, "[MEMBERCOST2REMAINDER]",
                aMember.Cost2Available == true ? S(aMember.Cost2Remainder) : string.Empty);
            Replace(aRange, "[MEMBERCOST3]", aMember.Cost3Available == true ? aMember.Cost3 : string.Empty);
            Replace(aRange, "[MEMBERCOST3AMOUNT]",
                aMember.Cost3Available == true ? S(aMember.Cost3Amount) : string.Empty);
            Replace(aRange, "[MEMBERCOST3REMAINDER]",
                aMember.Cost3Available == true ? S(aMember.Cost3Remainder) : string.Empty);
        }
    }
}
