namespace Drabezo.TorveNo.BusinessLayer.Engagement
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Pure streak derivation (no DB work, no side effects) — handed the
    /// member's distinct visit days it walks the periods up to the current one
    /// and reports the current run, the longest run, and when rule breaks
    /// happened.
    /// </summary>
    public static class StreakCalculator
    {
        /// <summary>
        /// Truncates a timestamp to the start of the streak period that
        /// contains it. Weeks are Monday-anchored.
        /// </summary>
        /// <param name="aDate">Any timestamp; time-of-day is ignored.</param>
        /// <param name="aPeriod">The club's schedule period.</param>
        /// <returns>Midnight of the period start.</returns>
        public static DateTime PeriodStart(DateTime aDate, StreakPeriod aPeriod)
        {
            DateTime lDay = aDate.Date;

            // Any period other than Day or Month falls to the Monday-anchored week, so an unknown
            // enum value behaves as Week.
            switch (aPeriod)
            {
                case StreakPeriod.Day:
                    return lDay;
                case StreakPeriod.Month:
                    return new DateTime(lDay.Year, lDay.Month, 1);
                default:
                    // DayOfWeek counts Sunday as 0; shifting by 6 mod 7 makes Monday 0 and Sunday
                    // 6, e.g. a Sunday steps back 6 days to its Monday.
                    int lDaysFromMonday = ((int)lDay.DayOfWeek + 6) % 7;

                    return lDay.AddDays(-lDaysFromMonday);
            }
        }

        /// <summary>
        /// Start of the period after <paramref name="aPeriodStart"/>.
        /// </summary>
        /// <param name="aPeriodStart">A period-start timestamp.</param>
        /// <param name="aPeriod">The club's schedule period.</param>
        /// <returns>The following period's start.</returns>
        public static DateTime NextPeriodStart(DateTime aPeriodStart, StreakPeriod aPeriod)
        {
            switch (aPeriod)
            {
                case StreakPeriod.Day:
                    return aPeriodStart.AddDays(1);
                case StreakPeriod.Month:
                    // Month starts are always the 1st, so AddMonths never has a short month to
                    // clamp against.
                    return aPeriodStart.AddMonths(1);
                default:
                    return aPeriodStart.AddDays(7);
            }
        }

        /// <summary>
        /// Computes the full streak breakdown from a member's visit days.
        /// Walks period by period from the first visit's period up to
        /// <paramref name="aToday"/>'s: any period that met the club's target
        /// extends the current run, any that didn't breaks it (allowing up to
        /// <c>GraceCount</c> misses within a <c>GraceWindow</c>-period stretch);
        /// the longest run is tracked along the way, and the day each run
        /// length was first reached is recorded.
        /// </summary>
        /// <param name="aVisitDays">Distinct visit timestamps; only the date
        /// component matters, and visits strictly after
        /// <paramref name="aToday"/> are ignored.</param>
        /// <param name="aToday">Reference date (usually DateTime.Now).</param>
        /// <param name="aSettings">The club's engagement settings.</param>
        /// <param name="aIsNeutral">When supplied, a missed period for which
        /// this returns true neither extends nor breaks the run nor consumes
        /// grace allowance.</param>
        /// <returns>The computed streak state — also carrying the current
        /// period's progress.</returns>
        public static StreakState Compute(IEnumerable<DateTime> aVisitDays, DateTime aToday,
            EngagementSettings aSettings, Func<DateTime, DateTime, bool> aIsNeutral = null)
        {
            // Settings are clamped so a target below 1 cannot make every period count as met, and
            // a window below 1 cannot empty the grace look-back.
            EngagementSettings lSettings = aSettings ?? new EngagementSettings();
            StreakPeriod lPeriod = lSettings.StreakPeriod;
            int lTarget = Math.Max(1, lSettings.StreakTarget);
            int lGraceCount = Math.Max(0, lSettings.GraceCount);
            int lGraceWindow = Math.Max(1, lSettings.GraceWindow);
            DateTime lToday = aToday.Date;
            DateTime lCurrentPeriodStart = PeriodStart(lToday, lPeriod);
            // Visits are reduced to distinct dates so two check-ins on one day count once toward
            // the period target.
            List<DateTime> lDistinctDays = (aVisitDays ?? Enumerable.Empty<DateTime>())
                .Select(aDateTime => aDateTime.Date)
                .Where(aDate => aDate <= lToday)
                .Distinct()
                .OrderBy(aDate => aDate)
                .ToList();
            StreakState lState = new StreakState
            {
                Period = lPeriod,
                Target = lTarget,
                CurrentPeriodStart = lCurrentPeriodStart,
                CurrentPeriodEnd = NextPeriodStart(lCurrentPeriodStart, lPeriod),
                VisitsTotal = lDistinctDays.Count,
                GraceRemaining = lGraceCount,
            };

            // With no visits the state keeps zero lengths and the full grace allowance.
            if (lDistinctDays.Count == 0)
            {
                return lState;
            }

            // Visits-per-period bucket, and the day on which a period's target
            // was reached (used to stamp ReachedOn).
            Dictionary<DateTime, int> lVisitCountbyPeriod = new Dictionary<DateTime, int>();
            Dictionary<DateTime, DateTime> lPeriodReachedtimestamp = new Dictionary<DateTime, DateTime>();

            foreach (DateTime lDay in lDistinctDays)
            {
                DateTime lPeriodStart = PeriodStart(lDay, lPeriod);

                lVisitCountbyPeriod[lPeriodStart] = lVisitCountbyPeriod.TryGetValue(lPeriodStart, out int lExisting)
                    ? lExisting + 1 : 1;

                // Equality rather than >= stamps only the day the target was first hit; days are
                // in order, so later visits in the same period never overwrite it.
                if (lVisitCountbyPeriod[lPeriodStart] == lTarget)
                {
                    lPeriodReachedtimestamp[lPeriodStart] = lDay;
                }
            }

            // Walk period-by-period from the member's first visit forward up to
            // the current period, tracking the live run, the longest run, and
            // the timestamps of saves and breaks.
            int lCurrent = 0;
            int lLongest = 0;
            int lPeriodIndex = 0;
            List<int> lGraceUsedAt = new List<int>();

            // The walk stops before the current period, which is still open and is handled
            // separately below.
            for (DateTime lPeriod2 = PeriodStart(lDistinctDays[0], lPeriod); lPeriod2 < lCurrentPeriodStart; lPeriod2 = NextPeriodStart(lPeriod2, lPeriod))
            {
                DateTime lNextPeriod = NextPeriodStart(lPeriod2, lPeriod);
                // Periods with no visits have no bucket entry and count as missed.
                bool lMetTarget = lVisitCountbyPeriod.TryGetValue(lPeriod2, out int lCount) && lCount >= lTarget;

                if (lMetTarget)
                {
                    lCurrent++;
                    // ReachedOn keeps the first time each run length was reached, so a later run
                    // of the same length leaves the earlier timestamp in place.
                    if (!lState.ReachedOn.ContainsKey(lCurrent) && lPeriodReachedtimestamp.TryGetValue(lPeriod2, out DateTime lReachedtimestamp))
                    {
                        lState.ReachedOn[lCurrent] = lReachedtimestamp;
                    }
                }
                else if (lCurrent > 0 && !(aIsNeutral != null && aIsNeutral(lPeriod2, lNextPeriod)))
                {
                    // A miss inside a live run; neutral periods change nothing.
                    int lUsedInWindow = lGraceUsedAt.Count(aIndex => aIndex > lPeriodIndex - lGraceWindow);

                    // A grace save keeps the run alive without adding to it, so CurrentLength
                    // counts only periods that met the target.
                    if (lUsedInWindow < lGraceCount)
                    {
                        lGraceUsedAt.Add(lPeriodIndex);
                        lState.SavedOn = lNextPeriod;
                    }
                    else
                    {
                        lState.LastLength = lCurrent;
                        // Saves and breaks are stamped with the start of the following period, the
                        // point where the miss became final.
                        lState.BrokenOn = lNextPeriod;
                        lCurrent = 0;
                        // Clearing the list gives a run that starts after a break the full grace
                        // allowance back.
                        lGraceUsedAt.Clear();
                    }
                }

                // Updated after every period so a run that ends in a break is still recorded as
                // the longest.
                lLongest = Math.Max(lLongest, lCurrent);
                lPeriodIndex++;
            }

            // The current period isn't finalized yet — meeting its target
            // already extends the live run, but a still-unmet period doesn't
            // break it.
            int lCurrentPeriodVisits = lVisitCountbyPeriod.TryGetValue(lCurrentPeriodStart, out int lNow) ? lNow : 0;
            bool lCurrentPeriodMet = lCurrentPeriodVisits >= lTarget;

            // An unmet current period adds nothing and takes nothing away; only a met one extends
            // the run.
            if (lCurrentPeriodMet)
            {
                lCurrent++;
                if (!lState.ReachedOn.ContainsKey(lCurrent) && lPeriodReachedtimestamp.TryGetValue(lCurrentPeriodStart, out DateTime lReachedtimestampNow))
                {
                    lState.ReachedOn[lCurrent] = lReachedtimestampNow;
                }
            }

            lLongest = Math.Max(lLongest, lCurrent);

            lState.CurrentLength = lCurrent;
            lState.LongestLength = lLongest;
            lState.CurrentPeriodVisits = lCurrentPeriodVisits;
            lState.CurrentPeriodMet = lCurrentPeriodMet;
            // lPeriodIndex now points one past the last walked period, so this counts the saves
            // still inside the window that ends at the current period.
            lState.GraceRemaining = Math.Max(0, lGraceCount - lGraceUsedAt.Count(aIndex => aIndex > lPeriodIndex - lGraceWindow));

            // A save that predates the last break no longer counts.
            if (lState.SavedOn.HasValue && lState.BrokenOn.HasValue && lState.SavedOn < lState.BrokenOn)
            {
                lState.SavedOn = null;
            }

            return lState;
        }
    }
}
