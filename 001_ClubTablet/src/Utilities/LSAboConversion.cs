/*
 * Computes subscription and option prices from a Subscription, its options and the pay method, for
 * the price getters of GlobalValues. Option amounts are built up in order: fixed-amount options
 * come first, so percentage options apply to a base that already includes them. OptionsPrice and
 * OptionsDiscount walk the options the same way but keep different totals, and OptionsSummary
 * subtracts one from the other. Pay-now methods get no per-period price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

using Drabezo.TorveNo.BusinessLayer;
using System.Windows;
using ClubTablet.Helpers;
using PayMethod = ClubTablet.Helpers.PayMethod;
using static Drabezo.TorveNo.BusinessLayer.TimeTypes;
using System.Windows.Media.Animation;
using PayMethods = ClubTablet.Helpers.PayMethods;
using static ClubTablet.Views.MemberChoice;

namespace ClubTablet.Utilities
{
    public static class LSAboConversion
    {
        /// <summary>
        /// Returns 0 for pay-now methods, for a null subscription, or when the subscription has no
        /// pay period. Otherwise it returns the per-period amount.
        /// </summary>
        public static decimal PeriodPrice(PayMethod payMethod, Subscription sub)
        {
            if (!PayMethods.PayNowMethods.Contains(payMethod)   && sub  != null)
            { 
                return sub.HasPayPeriod ? sub.get_Amount(true) : 0;
            } else
            {
                return 0;
            }
            
        }

        /// <summary>
        /// Follows the same gating as PeriodPrice, but returns the net option price
        /// (OptionsSummary).
        /// </summary>
        public static decimal PeriodOptionPrice(PayMethod payMethod, Subscription sub, List<SubscriptionOption> Options)
        {
            if (!PayMethods.PayNowMethods.Contains(payMethod) && sub != null)
            {
                return  sub.HasPayPeriod ? OptionsSummary(sub, Options)  : 0;
            } else
            {
                return 0;
            }
            
        }


        public static decimal OptionsPrice(Subscription sub, List<SubscriptionOption> Options)
        {
            decimal addedCost = 0;
            decimal addedDiscount = 0;
            decimal periodamount = sub.get_Amount(true);
            // Ordering by !HasAmount puts fixed-amount options first. Each option then raises
            // periodamount, so a later percentage compounds: base 100, then +10 fixed, then 10%
            // gives 11.
            foreach (SubscriptionOption o in Options.OrderBy(t=>!t.HasAmount ))
            {
                if (sub.DurationUnit == TimeTypes.Type.Years)
                {
                    // && binds tighter than ||, so an option counts as a discount when it is a
                    // negative fixed amount or has a negative percentage.
                    if(o.HasAmount && o.Amount<0 || o.Percentage < 0)
                    {
                        addedDiscount += o.HasAmount ? o.Amount : periodamount * o.Percentage / 100;
                    }
                    else
                    {
                        // For yearly subscriptions, a positive fixed amount is counted as 12
                        // months less 5 percent. For example, 10 gives 120 - 6 = 114. Percentage
                        // options are not scaled.
                        addedCost += o.HasAmount ? (o.Amount * 12) - (o.Amount * 12 / 100 * 5 ) : periodamount * o.Percentage / 100;
                    }
                    periodamount += o.HasAmount ? o.Amount : periodamount * o.Percentage / 100;
                }
                else
                {
                    if (o.HasAmount && o.Amount < 0 || o.Percentage < 0)
                    {
                        addedDiscount += o.HasAmount ? o.Amount : periodamount * o.Percentage / 100;
                    }
                    else
                    {
                        addedCost += o.HasAmount ? o.Amount: periodamount * o.Percentage / 100;
                    }
                    periodamount += o.HasAmount ? o.Amount : periodamount * o.Percentage / 100;
                }
            }
            // Only the added cost is returned. The discount collected in this loop is not used.
            return addedCost;
        }

        /// <summary>
        /// Walks the options like OptionsPrice but without the yearly scaling. It returns the
        /// discount as a positive number, so a -5 option gives 5.
        /// </summary>
        public static decimal OptionsDiscount(Subscription sub, List<SubscriptionOption> Options)
        {
            decimal addedCost = 0;
            decimal addedDiscount = 0;
            decimal periodamount = sub.get_Amount(true);
            foreach (SubscriptionOption o in Options.OrderBy(t => !t.HasAmount))
            {
                if (o.HasAmount && o.Amount < 0 || o.Percentage < 0)
                {
                    addedDiscount += o.HasAmount ? o.Amount : periodamount * o.Percentage / 100;
                }
                else
                {
                    addedCost += o.HasAmount ? o.Amount : periodamount * o.Percentage / 100;
                }
                periodamount += o.HasAmount ? o.Amount : periodamount * o.Percentage / 100;
            }
            return addedDiscount * -1;
        }

        public static decimal OptionsSummary(Subscription sub, List<SubscriptionOption> Options)
        {
            // Net option price: cost minus the positive discount.
            return OptionsPrice(sub, Options) - OptionsDiscount(sub, Options);
        }

        public static decimal ContractSubPrice(Subscription sub, List<Subscription> CurrentSubs)
        {
            // A negative PayPeriodMonths prices 13 periods. For example, an amount of 40 gives 520
            // plus the entry fee.
            if (sub.PayPeriodMonths < 0)
            {
                return (sub.get_Amount(false) * 13)  + Entryfee(CurrentSubs);
            } else
            {
                return sub.get_Amount(false) + Entryfee(CurrentSubs);

            }
        }

        public static decimal Entryfee(List<Subscription> CurrentSubs)
        {
            // When overrideextrakost on MemberChoice.GlobalValues is null, the fee is the sum of
            // every subscription after the first. Otherwise that override value is used.
            if (ClubTablet.Views.MemberChoice.GlobalValues.overrideextrakost == null)
                return CurrentSubs.Where(t => CurrentSubs.IndexOf(t) > 0)?.Select(t => t.get_Amount(false)).Sum() ?? 0;
            else
                return ClubTablet.Views.MemberChoice.GlobalValues.overrideextrakost ?? 0;
        }

        public static int? ContractDuration(Subscription sub)
        {
            if (sub.PayPeriodMonths < 0)
            {
                return 13;
            }
            else if (sub.PayMethodId == 1)
            {
                return 1;
            }
            else { return sub.Quantity; }
            
        }

        /// <summary>
        /// Classifies by day count. Null gives ∞, 28–32 gives Month, up to 27 gives Week, and above
        /// 700 gives "2 Years". Everything else, for example 180 or 364 days, gives Year.
        /// </summary>
        public static string PeriodNotation(DateTime start, DateTime? stop)
        {

            if (stop == null)
                return "∞";
            // TotalDays can be fractional or negative, so 27.5 days gives Month, and a stop before
            // the start gives Week.
            var period = (((DateTime)stop) - start).TotalDays;
            if (period > 27 && period < 33)
            {
                return "Month";
            }
            else if (period <= 27 )
            {
                return "Week";
            }
            else if (period > 700)
            {
                return "2 Years";
            }
            else { return "Year"; }
        }
    }
}
