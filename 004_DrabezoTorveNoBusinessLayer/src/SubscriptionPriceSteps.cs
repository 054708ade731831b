/*
 * Keeps per-subscription price steps in Member.STSUBPRICESTEP, each an amount that applies from a
 * given number of months of seniority. Typed text becomes steps through TryParse, Save replaces a
 * subscription's steps in one transaction, and Get and Format bring them back as sorted lines.
 * Preview walks the renewals of a subscription to show when the price would change, while PriceFor
 * leaves real pricing to a stored procedure. Each database method first calls ObjectExists, so
 * without the table or procedure Get returns no steps, PriceFor the given amount, and Save throws.
 */
using Drabezo.TorveNo.DataLayer;

using Microsoft.Data.SqlClient;

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SubscriptionPriceSteps : BusinessObject
    {
        public SubscriptionPriceSteps(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public List<SubscriptionPriceStep> Get(int aSubId)
        {
            List<SubscriptionPriceStep> lSteps = new List<SubscriptionPriceStep>();

            if (!ObjectExists("Member.STSUBPRICESTEP", "U"))
            {
                return lSteps;
            }

            using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
            {
                using (SqlCommand lCommand = new SqlCommand("SELECT after_months, amount FROM Member.STSUBPRICESTEP WHERE sub_id = @sub ORDER BY after_months", lConnection) { CommandTimeout = 30 })
                {
                    lCommand.Parameters.AddWithValue("@sub", aSubId);
                    lConnection.Open();

                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lSteps.Add(new SubscriptionPriceStep { AfterMonths = lReader.GetInt32(0), Amount = lReader.GetDecimal(1) });
                        }

                        return lSteps;
                    }
                }
            }
        }

        public void Save(int aSubId, IEnumerable<SubscriptionPriceStep> aSteps, string aBy)
        {
            if (!ObjectExists("Member.STSUBPRICESTEP", "U"))
            {
                throw new InvalidOperationException("Member.STSUBPRICESTEP does not exist yet: restart the site so the database is upgraded.");
            }

            // One step per distance: if two are filled in for the same one the latter wins, the table would otherwise refuse twice over.

            List<SubscriptionPriceStep> lSteps = aSteps.GroupBy(s => s.AfterMonths).Select(g => g.Last()).OrderBy(s => s.AfterMonths).ToList();

            // The delete and all inserts share one transaction, so if an insert fails, disposing
            // the uncommitted transaction rolls back and the old steps stay; an empty step list
            // just clears them. Example of the grouping above: 12 = 50 then 12 = 55 store one row,
            // 12 at 55.
            using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
            {
                lConnection.Open();

                using (SqlTransaction lTransaction = lConnection.BeginTransaction())
                {
                    using (SqlCommand lDelete = new SqlCommand("DELETE FROM Member.STSUBPRICESTEP WHERE sub_id = @sub", lConnection, lTransaction))
                    {
                        lDelete.Parameters.AddWithValue("@sub", aSubId);
                        lDelete.ExecuteNonQuery();
                    }

                    foreach (SubscriptionPriceStep lStep in lSteps)
                    {
                        using (SqlCommand lInsert = new SqlCommand(@"INSERT INTO Member.STSUBPRICESTEP (sub_id, after_months, amount, modified_on, modified_by)
                                                 VALUES (@sub, @months, @amount, @now, @by)", lConnection, lTransaction))
                        {
                            lInsert.Parameters.AddWithValue("@sub", aSubId);
                            lInsert.Parameters.AddWithValue("@months", lStep.AfterMonths);
                            lInsert.Parameters.AddWithValue("@amount", lStep.Amount);
                            lInsert.Parameters.AddWithValue("@now", ConnectedUser.Now);
                            // A null author is stored as an empty string, a longer one cut to its
                            // first 100 characters.
                            lInsert.Parameters.AddWithValue("@by", (aBy ?? string.Empty).Length <= 100 ? (aBy ?? string.Empty) : aBy.Substring(0, 100));
                            lInsert.ExecuteNonQuery();
                        }
                    }

                    lTransaction.Commit();
                }
            }
        }

        // Optional: without the procedure the subscription is quoted as it always was.

        public decimal PriceFor(int aMemberId, int aSubId, DateTime aBegin, decimal aAmount)
        {
            if (!ObjectExists("dbo.sp_sub_price_step", "P"))
            {
                return aAmount;
            }

            using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
            {
                using (SqlCommand lCommand = new SqlCommand("dbo.sp_sub_price_step", lConnection) { CommandType = CommandType.StoredProcedure, CommandTimeout = 30 })
                {
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    lCommand.Parameters.AddWithValue("@sub_id", aSubId);
                    // Only the date part is sent, so the time of aBegin has no effect.
                    lCommand.Parameters.Add("@begin", SqlDbType.Date).Value = aBegin.Date;

                    SqlParameter lAmount = lCommand.Parameters.Add("@amount", SqlDbType.Money);
                    lAmount.Direction = ParameterDirection.InputOutput;
                    lAmount.Value = aAmount;

                    lConnection.Open();
                    lCommand.ExecuteNonQuery();

                    // Nothing changed: the procedure hands the amount over untouched.

                    return lAmount.Value is DBNull ? aAmount : Convert.ToDecimal(lAmount.Value);
                }
            }
        }

        /// <summary>
        /// Reads one step per non-empty line and stops at the first bad one, returning false with
        /// that line in aBadLine and aSteps holding the lines accepted before it. Null text yields
        /// true with no steps.
        /// </summary>
        public static bool TryParse(string aText, out List<SubscriptionPriceStep> aSteps, out string aBadLine)
        {
            aSteps = new List<SubscriptionPriceStep>();
            aBadLine = null;

            foreach (string lRaw in (aText ?? string.Empty).Split('\n'))
            {
                // Trim also drops the carriage return of a Windows line end, since the split is on
                // '\n' only.
                string lLine = lRaw.Trim();

                if (lLine.Length == 0)
                {
                    continue;
                }

                // " = " in the sentence, "12 = 57" on the line.

                string[] lParts = lLine.Split(new char[] { '=', ':', ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);

                int lAfterMonths;
                decimal lAmount;

                // The line is cut at its first separator into at most two parts; separators left
                // in the second part, as in "= 57", are dropped by TryMoney. Months must be 1 to
                // 600, and a "-5" parses but is refused as negative.
                if (lParts.Length != 2 || !int.TryParse(lParts[0].Trim(), out lAfterMonths) || lAfterMonths < 1 || lAfterMonths > 600 || !TryMoney(lParts[1], out lAmount) || lAmount < decimal.Zero)
                {
                    aBadLine = lLine;
                    return false;
                }

                aSteps.Add(new SubscriptionPriceStep { AfterMonths = lAfterMonths, Amount = lAmount });
            }

            return true;
        }

        // Full months between register and the period's first day: the seniority the tariff is read from.

        public static int SeniorityMonths(DateTime aStart, DateTime aBegin)
        {
            // Counts calendar months, minus one when the begin day comes before the start day.
            // Example: start on the 15th, begin twelve calendar months later on the 14th gives 12
            // - 1 = 11; on the 15th, 12.
            return ((aBegin.Year - aStart.Year) * 12 + aBegin.Month - aStart.Month) - (aBegin.Day < aStart.Day ? 1 : 0);
        }

        public static SubscriptionPriceStep StepAt(IEnumerable<SubscriptionPriceStep> aSteps, int aMonths)
        {
            // The step with the most months not above aMonths wins. Example: with steps 12 and 24,
            // 30 months gives the 24 step and 5 months gives null, leaving the price unchanged.
            return (aSteps ?? Enumerable.Empty<SubscriptionPriceStep>()).Where(s => s.AfterMonths <= aMonths).OrderByDescending(s => s.AfterMonths).FirstOrDefault();
        }

        // Preview operand: steps but also the period it ends at (the open-beyond-end rule is its own, independent of passepartout).

        public static SubscriptionPricePreview Preview(Subscription aSub, DateTime aStart, int aOwnerId, IEnumerable<SubscriptionPriceStep> aSteps, decimal aPrice)
        {
            // Sorted here so the last step is the highest and the search for Unreached goes from
            // low to high.
            List<SubscriptionPriceStep> lSteps = (aSteps ?? Enumerable.Empty<SubscriptionPriceStep>()).OrderBy(s => s.AfterMonths).ToList();
            SubscriptionPricePreview lPreview = new SubscriptionPricePreview { Start = aStart.Date, Price = aPrice };

            // Without a monthly or weekly pay period or without steps, the preview holds only the
            // start and price.
            if (aSub == null || !aSub.HasPayPeriod || aSub.PayPeriodMonths == null || aSub.PayPeriodMonths.Value == 0 || lSteps.Count == 0)
            {
                return lPreview;
            }

            int lPeriod = aSub.PayPeriodMonths.Value;
            DateTime? lPeriodEnd = aSub.CalculateEndDate(aStart.Date, aOwnerId)?.Date;

            if (lPeriodEnd == null)
            {
                return lPreview;
            }

            // Scheduled end date: the open-beyond-end rule stops there, whatever a full passepartout does.

            DateTime? lAutoEnd = aSub.DurationUnit == TimeTypes.Type.Always ? (DateTime?)null : aSub.CalculateAutoEndDate(aStart.Date)?.Date;
            lPreview.AutoEnd = lAutoEnd;

            // lAmount is the price in force, so a step repeating it adds no change; lReachedMonths
            // holds the seniority of the last renewal that fell within the steps.
            int lLastStep = lSteps[lSteps.Count - 1].AfterMonths;
            int lReachedMonths = 0;
            decimal lAmount = aPrice;
            bool lFloored = false;

            // A period-sized subscription climbs one step per renewal; 5000 of them is as far as anyone stays.

            for (int lGuard = 0; lGuard < 5000; lGuard++)
            {
                // A period ending on or after the scheduled end is the last; breaking here marks
                // the preview floored so Unreached gets set.
                if (lAutoEnd != null && lPeriodEnd.Value >= lAutoEnd.Value)
                {
                    lFloored = true;
                    break;
                }

                DateTime lBegin = lPeriodEnd.Value.AddDays(1);
                int lMonths = SeniorityMonths(aStart.Date, lBegin);

                // Past the last step the seniority is settled: no renewal off the chart.

                if (lMonths > lLastStep)
                {
                    break;
                }

                // Example for the period end below: a one-month period ending on the 14th begins
                // the next on the 15th and ends it on the 14th a month later; one ending on a
                // month's last day begins on the 1st and ends on the last day of that month; a pay
                // period of -2 moves the end 14 days on.
                lReachedMonths = lMonths;

                // A period ending on the last day of its month stays there; anywhere else the plan's day is followed,
                // so a member can stick to the 15th. Weeks ride on without a month in them.

                lPeriodEnd = lPeriod >= 0
                    ? (lBegin.Day != 1 ? lPeriodEnd.Value.AddMonths(lPeriod) : lBegin.AddMonths(lPeriod).AddDays(-1))
                    : lPeriodEnd.Value.AddDays(-7 * lPeriod);

                SubscriptionPriceStep lStep = StepAt(lSteps, lMonths);

                // Example: price 50 with steps 12 = 50 and 24 = 60 records one change only, to 60,
                // at the first renewal with 24 months of seniority.
                if (lStep != null && lStep.Amount != lAmount)
                {
                    lAmount = lStep.Amount;
                    lPreview.Changes.Add(new SubscriptionPriceChange { From = lBegin, Amount = lAmount, AfterMonths = lStep.AfterMonths });
                }
            }

            if (lFloored)
            {
                // Example: steps 12 and 24 with renewals reaching 12 months before the scheduled
                // end give 24; with no renewal reached, the first step above zero. Stopping past
                // the last step leaves it null.
                lPreview.Unreached = lSteps.FirstOrDefault(s => s.AfterMonths > lReachedMonths)?.AfterMonths;
            }

            return lPreview;
        }

        public static string Format(IEnumerable<SubscriptionPriceStep> aSteps)
        {
            // One "months = amount" line per step with two decimals and a decimal comma, such as
            // 12 = 57,00, which TryParse reads back as 57.00.
            return string.Join("\n", aSteps.OrderBy(s => s.AfterMonths).Select(s => s.AfterMonths.ToString() + " = " + s.Amount.ToString("0.00", CultureInfo.GetCultureInfo("nl-BE"))));
        }

        private static bool TryMoney(string aText, out decimal aAmount)
        {
            // Only digits, commas, dots and minus signs survive, so a currency sign or a leftover
            // "=" does no harm.
            string lText = new string((aText ?? string.Empty).Where(c => char.IsDigit(c) || c == ',' || c == '.' || c == '-').ToArray());

            // "1.234,50": the thousands belong to no one, the comma is the decimals.

            if (lText.Contains(',') && lText.Contains('.'))
            {
                lText = lText.Replace(".", string.Empty);
            }

            // A lone comma or dot is taken as the decimal point: "12,5" and "12.5" both read as
            // 12.5.
            lText = lText.Replace(',', '.');

            return decimal.TryParse(lText, NumberStyles.Number, CultureInfo.InvariantCulture, out aAmount);
        }

        /// <summary>
        /// OBJECT_ID with "U" finds a user table and with "P" a stored procedure; NULL means
        /// absent. Each check opens its own connection, an extra round trip for every Get, Save and
        /// PriceFor.
        /// </summary>
        private bool ObjectExists(string aName, string aType)
        {
            using (SqlConnection lConnection = new SqlConnection(ConnectedUser.ConnectionString))
            {
                using (SqlCommand lCommand = new SqlCommand("SELECT OBJECT_ID(@name, @type)", lConnection) { CommandTimeout = 30 })
                {
                    lCommand.Parameters.AddWithValue("@name", aName);
                    lCommand.Parameters.AddWithValue("@type", aType);

                    lConnection.Open();

                    object lReturn = lCommand.ExecuteScalar();

                    return !(lReturn == null || lReturn is DBNull);
                }
            }
        }
    }

    /// <summary>
    /// Result of Preview: the start and price it began from, the scheduled end if one applied, and
    /// the price changes in date order.
    /// </summary>
    public class SubscriptionPricePreview
    {
        public System.DateTime Start { get; set; }

        public decimal Price { get; set; }

        public System.Nullable<System.DateTime> AutoEnd { get; set; }

        public System.Collections.Generic.List<SubscriptionPriceChange> Changes { get; } = new System.Collections.Generic.List<SubscriptionPriceChange>();

        // Step bracket the packages have not reached yet because of the scheduled end.

        public System.Nullable<int> Unreached { get; set; }
    }

    /// <summary>
    /// One change in a preview: the first day of the period the new amount applies to and the step
    /// that caused it.
    /// </summary>
    public class SubscriptionPriceChange
    {
        public System.DateTime From { get; set; }

        public decimal Amount { get; set; }

        public int AfterMonths { get; set; }
    }

    /// <summary>
    /// The amount that applies from the given number of months of seniority.
    /// </summary>
    public class SubscriptionPriceStep
    {
        public int AfterMonths { get; set; }

        public decimal Amount { get; set; }
    }
}
