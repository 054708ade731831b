/*
 * Wraps a stored member pay option row so its pay sequence, option, amount and percentage can be
 * read, with null columns reported through Has… flags or returned as 0. The option's description
 * is looked up in ConnectedUser.Options, and its access rules come from
 * ConnectedUser.SubscriptionAccessesDetails. AccessDetailsList narrows those rules to this option
 * and one display, and HasAccessDisplay checks the active ones against the weekday and time of
 * Now. MemberOptions and MemberOptionChoose only hold a chosen set of option ids and amounts in
 * memory, together with a total.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Member option
    /// </summary>
    public class MemberOption : BusinessObject
    {
        /// <summary>
        /// Read-only source for every property below; nothing in this class writes back to it.
        /// </summary>
        private readonly DLMember.STMEMBERPAYOPTIONRow _row;

        /// <summary>
        /// Pay sequence
        /// </summary>
        public int PaySequence { get { return _row.pay_sequence_no; } }

        /// <summary>
        /// Has subscription amount
        /// </summary>
        public bool HasSubscriptionAmount { get { return !_row.IsamountNull(); } }

        /// <summary>
        /// Subscription amount
        /// </summary>
        public decimal SubscriptionAmount { get { return _row.amount; } }

        /// <summary>
        /// The extra option the member can buy in this pay sequence
        /// </summary>
        public Option Option { get { return ConnectedUser.Options.FindById(_row.option_id); } }

        /// <summary>
        /// Option description
        /// </summary>
        public string Description { get { return Option?.Description ?? String.Empty; } }
        /// <summary>
        /// Option id
        /// </summary>
        public int OptionId { get { return _row.option_id; } }

        /// <summary>
        /// Is amount null
        /// </summary>
        public bool HasAmountNull { get { return _row.IsamountNull(); } }

        /// <summary>
        /// Amount
        /// </summary>
        public decimal Amount { get { return _row.IsamountNull() ? 0 : _row.amount; } }

        /// <summary>
        /// Is percentage null
        /// </summary>
        public bool HasPercentageNull { get { return _row.IspercNull(); } }

        /// <summary>
        /// Percentage
        /// </summary>
        public decimal Percentage { get { return _row.IspercNull() ? 0 : _row.perc; } }

        /// <summary>
        /// Created by
        /// </summary>
        public string CreatedBy { get { return _row.created_by; } }

        public MemberOption(ConnectedUser aConnectedUser, DLMember.STMEMBERPAYOPTIONRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        /// <summary>
        /// Returns the rules in ConnectedUser.SubscriptionAccessesDetails for this option and
        /// display, in their original order; a rule with no display id applies to every display.
        /// </summary>
        public List<SubscriptionAccessDetail> AccessDetailsList(int displayId, bool onlyActive = false)
        {
            var result = new List<SubscriptionAccessDetail>();
            foreach (var subscriptionAccessDetail in ConnectedUser.SubscriptionAccessesDetails)
            {
                // With onlyActive false, inactive rules are kept as well.
                if (onlyActive && !subscriptionAccessDetail.Active) continue;
                // A rule without an option id belongs to no option and is skipped.
                if (subscriptionAccessDetail.OptionId == null) continue;
                if (subscriptionAccessDetail.OptionId.Value != OptionId) continue;
                // For example, with displayId 3 a rule with DisplayId null or 3 is kept and one
                // with DisplayId 5 is dropped.
                if (subscriptionAccessDetail.DisplayId == null ||
                    (subscriptionAccessDetail.DisplayId != null &&
                     subscriptionAccessDetail.DisplayId.Value == displayId))
                    result.Add(subscriptionAccessDetail);
            }

            return result;
        }

        /// <summary>
        /// True as soon as one active rule for this option and display matches the current day and
        /// time of Now; if none match, or the list is empty, the result is false.
        /// </summary>
        public bool HasAccessDisplay(int displayId)
        {
            var accessList = AccessDetailsList(displayId, true);

            foreach (var subscriptionAccessDetail in accessList)
            {
                // Check dag
                if (subscriptionAccessDetail.DayOfWeek == DayType.Weekdays)
                {
                    // For a Weekdays rule, Monday through Friday pass and Saturday or Sunday move
                    // on to the next rule; a DayType value not tested in this chain passes the day
                    // check.
                    if (Now.Date.DayOfWeek == DayOfWeek.Monday ||
                        Now.Date.DayOfWeek == DayOfWeek.Tuesday ||
                        Now.Date.DayOfWeek == DayOfWeek.Wednesday ||
                        Now.Date.DayOfWeek == DayOfWeek.Thursday ||
                        Now.Date.DayOfWeek == DayOfWeek.Friday)
                    {
                        // Voldoet
                    }
                    else
                        continue;
                }

                if (subscriptionAccessDetail.DayOfWeek == DayType.Weekend)
                {
                    if (Now.Date.DayOfWeek == DayOfWeek.Saturday ||
                        Now.Date.DayOfWeek == DayOfWeek.Sunday)
                    {
                        // Voldoet
                    }
                    else
                        continue;
                }

                // Each single-day rule passes only when Now falls on that same day.
                if (subscriptionAccessDetail.DayOfWeek == DayType.Monday)
                {
                    if (Now.Date.DayOfWeek == DayOfWeek.Monday)
                    {
                        // Voldoet
                    }
                    else
                        continue;
                }

                if (subscriptionAccessDetail.DayOfWeek == DayType.Tuesday)
                {
                    if (Now.Date.DayOfWeek == DayOfWeek.Tuesday)
                    {
                        // Voldoet
                    }
                    else
                        continue;
                }

                if (subscriptionAccessDetail.DayOfWeek == DayType.Wednessday)
                {
                    if (Now.Date.DayOfWeek == DayOfWeek.Wednesday)
                    {
                        // Voldoet
                    }
                    else
                        continue;
                }

                if (subscriptionAccessDetail.DayOfWeek == DayType.Thursday)
                {
                    if (Now.Date.DayOfWeek == DayOfWeek.Thursday)
                    {
                        // Voldoet
                    }
                    else
                        continue;
                }

                if (subscriptionAccessDetail.DayOfWeek == DayType.Friday)
                {
                    if (Now.Date.DayOfWeek == DayOfWeek.Friday)
                    {
                        // Voldoet
                    }
                    else
                        continue;
                }

                if (subscriptionAccessDetail.DayOfWeek == DayType.Saturday)
                {
                    if (Now.Date.DayOfWeek == DayOfWeek.Saturday)
                    {
                        // Voldoet
                    }
                    else
                        continue;
                }

                if (subscriptionAccessDetail.DayOfWeek == DayType.Sunday)
                {
                    if (Now.Date.DayOfWeek == DayOfWeek.Sunday)
                    {
                        // Voldoet
                    }
                    else
                        continue;
                }

                // Check tijdstip
                if ((!subscriptionAccessDetail.StartTime.HasValue) && (!subscriptionAccessDetail.EndTime.HasValue))
                {
                    // Voldoet
                    return true;
                }
                else
                {
                    // Start and end are exclusive bounds. For example, with StartTime 09:00,
                    // EndTime 17:00 and Now at 12:00 the rule matches, but it does not at exactly
                    // 09:00. A rule with only an end time falls through, because a start time
                    // earlier than now is needed here.
                    if ((subscriptionAccessDetail.StartTime.HasValue) &&
                        (subscriptionAccessDetail.StartTime.Value < Now.TimeOfDay))
                    {
                        if ((!subscriptionAccessDetail.EndTime.HasValue) ||
                            ((subscriptionAccessDetail.EndTime.HasValue) &&
                             (subscriptionAccessDetail.EndTime.Value > Now.TimeOfDay)))
                        {
                            // Voldoet
                            return true;
                        }
                    }
                }
            }

            // No rule matched the day and time.
            return false;
        }
    }

    /// <summary>
    /// List of member options
    /// </summary>
    public class MemberOptions
    {
        /// <summary>
        /// Options in the order they were added; duplicate option ids are kept.
        /// </summary>
        public List<MemberOptionChoose> MemberOptionsChoose;
        /// <summary>
        /// Set only by the constructor; AddOption does not change it, so it need not equal the sum
        /// of the option amounts.
        /// </summary>
        public decimal TotalAmount;

        public MemberOptions(decimal aTotalAmount)
        {
            MemberOptionsChoose = new List<MemberOptionChoose>();
            TotalAmount = aTotalAmount;
        }

        public void AddOption(int aOptionId, decimal aAmount)
        {
            var memberOptionChoose = new MemberOptionChoose(aOptionId, aAmount);
            MemberOptionsChoose.Add(memberOptionChoose);
        }
    }

    public class MemberOptionChoose
    {
        public int OptionId;
        public decimal Amount;

        public MemberOptionChoose(int aOptionId, decimal aAmount)
        {
            OptionId = aOptionId;
            Amount = aAmount;
        }
    }
}
