/*
 * Sells a membership in two steps that share a MembershipProposal. Propose reads the member and
 * membership type, works out dates, period amount, pro rata, chosen options and action discount,
 * and collects every reason the sale cannot go ahead as a text in Blockers rather than stopping.
 * Add takes such a proposal, has the member's subscription collection create the membership line,
 * and then pays it with one or more pay methods. Add uses the proposal's fields as given and
 * leaves the Blockers list for the caller to check. PayOpenLines separately spreads one amount
 * over a member's open lines in start-date order, and SuggestStart supplies the default start date
 * for Propose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Create a membership for a member from a membership type, with start date,
    /// action discount, chosen options, pro rata and first payments.
    ///
    /// Propose only reads and prices the membership, Add writes it. The action discount
    /// only works on the period amount, not on the pro rata.
    /// </summary>
    public class MembershipSale : BusinessObject
    {
        /// <summary>
        /// The connected user supplies money rounding, lookups of membership types, pay methods and
        /// actions, and the current time for every method here.
        /// </summary>
        public MembershipSale(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Same as the full overload with no chosen options and no action.
        /// </summary>
        public MembershipProposal Propose(Member aMember, Subscription aSubscription, int aOwnerId, DateTime? aStartDate)
        {
            return Propose(aMember, aSubscription, aOwnerId, aStartDate, null, null);
        }

        public MembershipProposal Propose(Member aMember, Subscription aSubscription, int aOwnerId, DateTime? aStartDate, ICollection<int> aOptionIds, ClubAction aAction)
        {
            // SuggestedStart is always filled, even when the caller passes its own start date.
            var qProposal = new MembershipProposal
            {
                SubscriptionId = aSubscription.Id, SubType = aSubscription.SubscriptionType, OwnerId = aOwnerId,
                AutoExtend = aSubscription.HasPayPeriod, SuggestedStart = SuggestStart(aMember, aSubscription)
            };

            var lStart = (aStartDate ?? qProposal.SuggestedStart).Date;
            qProposal.Start = lStart;
            qProposal.End = aSubscription.CalculateEndDate(lStart, aOwnerId);
            // A membership type with a pay period but an unlimited duration gets no AutoEnd.
            if (aSubscription.HasPayPeriod && aSubscription.DurationUnit != TimeTypes.Type.Always)
            {
                qProposal.AutoEnd = aSubscription.CalculateAutoEndDate(lStart);
            }

            // Period amount for the member's status, rounded; it may be set to 0 below and caps
            // the action discount.
            qProposal.Amount = ConnectedUser.RoundMoney(aSubscription.GetAmountByStatus(aMember.StatusId, aSubscription.HasPayPeriod));

            if (aSubscription.ProRata && aSubscription.HasDefaultCost)
            {
                // Here the amount is always asked for with true, whatever HasPayPeriod is, and
                // this unrounded value feeds the pro rata.
                var lAmountWithOptions = aSubscription.GetAmountByStatus(aMember.StatusId, true);
                qProposal.ProRata = ConnectedUser.RoundMoney(aSubscription.CalculateProRata(lStart, lAmountWithOptions));

                // Starting after the first day of the month with a period that ends on the
                // last day of that month: the pro rata covers it, so there is no period amount.
                var lDaysLeftInMonth = DateTime.DaysInMonth(lStart.Year, lStart.Month) - lStart.Day + 1;
                // Example: a start on 15 April gives 30 − 15 + 1 = 16 days left, so an End on 30
                // April matches and the amount becomes 0. A start on the 1st never zeroes it.
                if (lStart.Day > 1 && qProposal.End != null && qProposal.End.Value.Date == lStart.AddDays(lDaysLeftInMonth - 1))
                {
                    qProposal.Amount = 0;
                }
            }

            if (aSubscription.SubscriptionType == SubType.VisitsLimited)
            {
                // Visits stays null for a visit-limited type without a maximum, and Add then
                // passes 0.
                qProposal.Visits = aSubscription.HasMaximumVisits ? aSubscription.MaximumVisits : default(int?);
            }

            qProposal.DefaultPayMethodId = aSubscription.PayMethodId > 0 ? aSubscription.PayMethodId : default(int?);
            qProposal.HasContract = !string.IsNullOrEmpty(aSubscription.ContractHtmlId);

            // An option listed twice for the owner is kept once, with its first entry's values.
            foreach (var lOption in aSubscription.get_OptionList(aOwnerId))
            {
                if (qProposal.AvailableOptions.Any(o => o.OptionId == lOption.OptionId))
                {
                    continue;
                }

                qProposal.AvailableOptions.Add(new MembershipOptionChoice
                {
                    OptionId = lOption.OptionId, Name = lOption.Option?.Description ?? string.Empty,
                    Amount = lOption.HasAmount ? (decimal?)ConnectedUser.RoundMoney(lOption.Amount) : null,
                    Percentage = lOption.HasAmount || !lOption.HasPercentage ? (decimal?)null : lOption.Percentage,
                    Exclusive = lOption.Exclusive
                });
            }

            // Counts what can be chosen, not what was chosen.
            qProposal.OptionCount = qProposal.AvailableOptions.Count;

            if (aOptionIds != null && aOptionIds.Count > 0)
            {
                var lProRataOnly = aSubscription.ProRata && aSubscription.HasDefaultCost;

                // Duplicate ids are ignored. Each remaining id either becomes a chosen option or
                // adds one blocker.
                foreach (var lOptionId in aOptionIds.Distinct())
                {
                    var lChoice = qProposal.AvailableOptions.FirstOrDefault(o => o.OptionId == lOptionId);
                    if (lChoice == null)
                    {
                        qProposal.Blockers.Add($"Option {lOptionId} is not an option of this membership type in this club.");
                    }
                    else if (lChoice.Amount == null)
                    {
                        qProposal.Blockers.Add("Option '" + lChoice.Name + "' is priced as a percentage; add it in TorveNo.");
                    }
                    else
                    {
                        qProposal.Options.Add(lChoice);
                    }
                }

                if (qProposal.Options.Count(o => o.Exclusive) > 1)
                {
                    // More than one exclusive option blocks the sale; one exclusive option
                    // alongside other options does not.
                    qProposal.Blockers.Add("Only one of the exclusive options can be chosen: " + string.Join(", ", qProposal.Options.Where(o => o.Exclusive).Select(o => o.Name)) + ".");
                }

                if (lProRataOnly && GetParameterValue("pro_rata_type", aOwnerId) == "2")
                {
                    qProposal.Blockers.Add("Options on a membership with a two-line pro rata have to be added in TorveNo.");
                }

                // Rounded amounts of the accepted options only; refused ids add nothing.
                qProposal.OptionsAmount = qProposal.Options.Sum(o => o.Amount ?? 0);

                // The chosen options are included in the pro rata unless that is switched off.
                if (lProRataOnly && qProposal.OptionsAmount > 0 && GetParameterValue("disable_prorata_options", aOwnerId)!="1")
                {
                    // Recomputed on top of the pro rata from above, replacing it, with the option
                    // total added to the unrounded status amount.
                    var lWithOptions = aSubscription.GetAmountByStatus(aMember.StatusId, true) + qProposal.OptionsAmount;
                    qProposal.ProRata = ConnectedUser.RoundMoney(aSubscription.CalculateProRata(lStart, lWithOptions));
                }
            }

            if (aAction != null)
            {
                // A birth year of 1900 or earlier is passed on as no birth date.
                var lBirthDate = aMember.BirthDate.Year > 1900 ? (DateTime?)aMember.BirthDate : null;
                // The action must be offered for this membership type, start date and owner at the
                // desk, and its code must also be valid for this member.
                var lAllowed = ConnectedUser.Actions.GetActions(aSubscription.Id, lStart, aOwnerId, online: false, lBirthDate).Any(a => a.Id == aAction.Id)
                    && aSubscription.ActionCodeValid(aAction, aMember.MemberId);
                if (!lAllowed)
                {
                    qProposal.Blockers.Add("Action '" + aAction.Description + "' does not apply to this membership for this member on that date (period, channel desk, membership type, already used or birthday rule).");
                }
                else
                {
                    // A purely fixed action gives the lower of the period amount and the fixed
                    // amount, e.g. 30 against a fixed 50 gives 30. Any other action is left to
                    // CalculateDiscount.
                    var lRawDiscount = aAction.FixedAmount != null && aAction.DiscountPercentage == null
                        ? Math.Min(qProposal.Amount, aAction.FixedAmount.Value)
                        : aAction.CalculateDiscount(qProposal.Amount);

                    // Kept between 0 and the period amount, so when the pro rata covers the month
                    // and the amount is 0, the discount is 0 as well.
                    qProposal.Discount = ConnectedUser.RoundMoney(Math.Max(0, Math.Min(lRawDiscount, qProposal.Amount)));
                    qProposal.ActionId = aAction.Id;

                    if (aAction.ProRataAmount != null && aSubscription.ProRata)
                    {
                        // Replaces the pro rata worked out above, including any with options, and
                        // is used without rounding.
                        qProposal.ProRata = aAction.ProRataAmount.Value;
                    }
                }
            }

            if (!aSubscription.Active)
            {
                qProposal.Blockers.Add("This membership type is not active.");
            }

            // Club sales access is checked only for a positive owner id.
            if (aOwnerId > 0 && !aSubscription.get_HasClubAccessSales(aOwnerId))
            {
                qProposal.Blockers.Add("This membership type is not sold in this club.");
            }

            var lCheck = aSubscription.CanBeSold(aMember, false);
            if (lCheck.ReturnCode != ReturnCodes.Success)
            {
                // Falls back to the return code's name when the check gives no message.
                qProposal.Blockers.Add(string.IsNullOrEmpty(lCheck.Message) ? lCheck.ReturnCode.ToString() : lCheck.Message);
            }

            // The overlap check applies only to plain subscriptions, against the chosen start
            // date.
            if (aSubscription.SubscriptionType == SubType.Subscription && aMember.get_HasSubscription(lStart, aSubscription.Id, true))
            {
                qProposal.Blockers.Add("The member already has this membership running on the start date.");
            }

            // Up to three required cost memberships. Those that exist, are active and the member
            // lacks are listed separately and are not blockers.
            foreach (var lMandatory in new[] { aSubscription.MandatoryCost1, aSubscription.MandatoryCost2, aSubscription.MandatoryCost3 })
            {
                if (lMandatory.HasValue && lMandatory.Value > 0)
                {
                    var lCost = ConnectedUser.Subscriptions.FindSubscriptionById(lMandatory.Value);
                    if (lCost != null && lCost.Active && !aMember.CheckCost(lMandatory.Value, aMember.MemberId))
                    {
                        qProposal.MandatoryCostsMissing.Add(lMandatory.Value);
                    }
                }
            }

            return qProposal;
        }

        /// <summary>
        /// Create the membership on the member and buy the proposal. When aPaid is true the
        /// full amount is paid with aPayMethodId. The membership saves before it is paid.
        /// </summary>
        public ReturnModel Add(Member aMember, MembershipProposal aProposal, int aPayMethodId, bool aPaid, string aNote, string aReference, string aCreatedBy)
        {
            // With aPaid true, one payment of decimal.MaxValue is passed, which the full overload
            // caps at the line's open remainder; with false, no payment is made.
            return Add(aMember, aProposal, aPayMethodId, aPaid ? new List<(int MethodId, decimal Amount)> { (aPayMethodId, decimal.MaxValue) } : (List<(int MethodId, decimal Amount)>)null, aNote, aReference, aCreatedBy);
        }

        /// <summary>
        /// Create the membership and its first payments: each part of the amount is
        /// paid with its own pay method, the last part may be only part of the amount
        /// and the rest is left open. Each part is paid as far as it reaches, so
        /// decimal.MaxValue pays whatever is still open.
        /// </summary>
        public ReturnModel Add(Member aMember, MembershipProposal aProposal, int aPayMethodId, List<(int MethodId, decimal Amount)> aPayments, string aNote, string aReference, string aCreatedBy)
        {
            var qSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(aProposal.SubscriptionId);
            if (qSubscription == null)
            {
                // Nothing is written to the member when the membership type is gone.
                return new ReturnModel("Membership type not found.", ReturnCodes.Error);
            }

            // The option total and each option amount come straight from the proposal; an option
            // without an amount is added at 0.
            var qOptions = new MemberOptions(aProposal.OptionsAmount);
            foreach (var qOption in aProposal.Options)
            {
                qOptions.AddOption(qOption.OptionId, qOption.Amount ?? 0);
            }

            // The discount is passed only when an action was accepted, so a stray Discount without
            // ActionId is ignored.
            decimal? lReducePrimaryAmountWith = aProposal.ActionId != null ? aProposal.Discount : (decimal?)null;
            // Types other than visit-limited get -1, passed as both visit arguments.
            var lVisits = qSubscription.SubscriptionType == SubType.VisitsLimited ? (aProposal.Visits ?? 0) : -1;

            var qResult = aMember.Subscriptions.AddSubscription(
                qSubscription.Id, aProposal.OwnerId, aProposal.Amount, qOptions, aProposal.ProRata,
                aProposal.Start, aProposal.End, aNote ?? string.Empty, aReference ?? string.Empty, aPayMethodId,
                aCreatedBy, aProposal.AutoExtend, aProposal.AutoEnd, lVisits, lVisits,
                lReducePrimaryAmountWith, aProposal.ActionId);

            if (qResult.ReturnCode != ReturnCodes.Success)
            {
                // On failure no payment is attempted.
                return qResult;
            }

            // Payments are made only when the created object is a MemberSubscription; otherwise
            // the result is returned unpaid.
            if (aPayments != null && aPayments.Count > 0 && qResult.BusinessObjectCreated is MemberSubscription qLine)
            {
                foreach (var qPayment in aPayments)
                {
                    // Each part is capped by the Remainder the line reports at that moment; parts
                    // with no pay method id or nothing to pay are skipped.
                    var lAmount = Math.Min(qPayment.Amount, qLine.Remainder);
                    if (qPayment.MethodId > 0 && lAmount > 0)
                    {
                        qLine.AddPayment(ConnectedUser.PayMethods.FindById(qPayment.MethodId), aProposal.OwnerId, aCreatedBy, lAmount, ConnectedUser.Now, aNote ?? string.Empty);
                    }
                }
            }

            return qResult;
        }

        /// <summary>
        /// Pay the open lines of a member: the lines are taken in order of start date,
        /// the amount is split over them, each part is paid with aPayMethodId and the open
        /// sum on the line is reduced. Without line ids only lines that have started are
        /// paid; lines that can no longer be paid are skipped. Nothing is saved when aAmount
        /// is not positive, is more than the open sum of the lines asked for or when a line
        /// id is unknown.
        /// </summary>
        public MembershipPaymentResult PayOpenLines(Member aMember, ICollection<int> aLineIds, decimal aAmount, int aPayMethodId, string aNote, string aCreatedBy)
        {
            var qResult = new MembershipPaymentResult();
            var lToday = ConnectedUser.Now.Date;

            // Open lines are read through a fresh MemberSubscriptions for the member, so lines
            // with nothing left open never take part.
            var lAllLines = new MemberSubscriptions(ConnectedUser, aMember).GetWithRemainder().Where(l => l.Remainder > 0).ToList();
            // Given ids choose the lines, whatever their start date. Without ids, only lines that
            // have begun by today are used.
            var lLines = aLineIds != null && aLineIds.Count > 0
                ? lAllLines.Where(l => aLineIds.Contains(l.Id)).ToList()
                : lAllLines.Where(l => l.BeginDate.Date <= lToday).ToList();

            if (aLineIds != null && aLineIds.Count > 0)
            {
                // An id counts as unknown when it is not among the open lines, which includes a
                // line that exists but is fully paid.
                qResult.UnknownLineIds.AddRange(aLineIds.Where(id => lLines.All(l => l.Id != id)));
            }

            // Filled in before the checks, so the caller sees the open sum even when nothing is
            // paid.
            qResult.OpenBefore = ConnectedUser.RoundMoney(lLines.Sum(l => l.Remainder));

            // In each of these cases Lines stays empty and Paid stays 0.
            if (qResult.UnknownLineIds.Count > 0 || aAmount <= 0 || aAmount > qResult.OpenBefore)
            {
                return qResult;
            }

            var lPayMethod = ConnectedUser.PayMethods.FindById(aPayMethodId);
            var lRest = aAmount;

            // Oldest start date first, with the id breaking ties so the split is repeatable.
            foreach (var lLine in lLines.OrderBy(l => l.BeginDate).ThenBy(l => l.Id))
            {
                if (lRest <= 0)
                {
                    break;
                }

                var lPart = Math.Min(lRest, lLine.Remainder);

                // A refused line is recorded with its message, and its share stays in lRest for
                // the following lines. Example: 60 over A with 40 open (refused) and B with 30
                // open pays 30 on B, leaving Paid at 30.
                var lBlocker = lLine.CheckBeforeMemberPayUpdate(lLine.SubscriptionId);
                if (!lBlocker.Item1)
                {
                    qResult.Skipped.Add((lLine.Id, lBlocker.Item2 ?? string.Empty));
                    continue;
                }

                lLine.AddPayment(lPayMethod, lLine.OwnerId, aCreatedBy, lPart, ConnectedUser.Now, aNote ?? string.Empty);
                // The line's pay method is switched to the one just used.
                lLine.UpdatePayMethodId(aPayMethodId);

                lRest -= lPart;
                // Remainder is recorded as the line reports it after this payment.
                qResult.Lines.Add(new MembershipPaymentLine { LineId = lLine.Id, SubscriptionId = lLine.SubscriptionId, Begin = lLine.BeginDate, End = lLine.EndDate, Paid = lPart, Remainder = lLine.Remainder });
            }

            // Reloads the member's own Subscriptions collection, since the payments went through
            // the separate MemberSubscriptions read above.
            aMember.Subscriptions.Refresh();
            // Can be less than aAmount when lines were skipped.
            qResult.Paid = aAmount - lRest;

            return qResult;
        }

        /// <summary>
        /// Where the member can start the next membership: the fixed start date of the
        /// membership type, else after his last running subscription, next day, today
        /// when he has none.
        /// </summary>
        private DateTime SuggestStart(Member aMember, Subscription aSubscription)
        {
            var qToday = ConnectedUser.Now.Date;

            // A fixed start date is returned as is, even when it lies in the past.
            if (aSubscription.FixedStartDate != null)
            {
                return aSubscription.FixedStartDate.Value.Date;
            }

            if (aSubscription.SubscriptionType != SubType.Subscription)
            {
                return qToday;
            }

            // Starting at today means lines that ended before today are ignored; a line ending
            // today still counts.
            var lMax = qToday;
            var lHas = false;

            foreach (var qLine in new MemberSubscriptions(ConnectedUser, aMember).Items)
            {
                if (qLine.SubscriptionType == SubType.Subscription)
                {
                    // A line without an end date counts as running forever.
                    var lEnd = (qLine.EndDate != null ? qLine.EndDate.Value : DateTime.MaxValue).Date;
                    if (lEnd >= lMax)
                    {
                        lMax = lEnd;
                        lHas = true;
                    }
                }
            }

            // Example: today 1 June and a line ending 10 June gives 11 June. An open-ended line
            // pushes lMax to the maximum date, and the result falls back to today.
            return lHas && lMax != DateTime.MaxValue.Date ? lMax.AddDays(1) : qToday;
        }
    }

    /// <summary>
    /// Outcome of PayOpenLines. UnknownLineIds and the early-return rules decide whether Lines and
    /// Skipped are filled at all.
    /// </summary>
    public class MembershipPaymentResult
    {
        public decimal OpenBefore { get; set; }
        public decimal Paid { get; set; }
        public List<MembershipPaymentLine> Lines { get; } = new List<MembershipPaymentLine>();
        public List<(int LineId, string Message)> Skipped { get; } = new List<(int LineId, string Message)>();
        public List<int> UnknownLineIds { get; } = new List<int>();
    }
}
