/*
 * Builds a side-by-side comparison of clubs over a date range that never runs past the connected
 * user's current date. For each club it reads trend records for that range and for the same range
 * one year earlier, fills one row, and adds a total row summing all clubs. Rows compute churn,
 * active change, MRR change and visit change on read from their stored counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ClubSideBySide : BusinessObject
    {
        public ClubSideBySide( ConnectedUser aConnectedUser )
        {
            ConnectedUser = aConnectedUser;
        }

        public ClubSideBySideResult Build( IEnumerable<Club> aClubs, DateTime aFrom, DateTime aTo, bool aWithMrr )
        {
            // Time of day is dropped, and both ends are clamped so the range can't reach past
            // today or be inverted. For example, with today the 10th, aTo the 20th and aFrom the
            // 15th, the range becomes the 10th to the 10th.
            var lCutoff = ConnectedUser.Now.Date;
            var lTo = aTo.Date > lCutoff ? lCutoff : aTo.Date;
            var lFrom = aFrom.Date > lTo ? lTo : aFrom.Date;
            var lResult = new ClubSideBySideResult
            {
                From = lFrom,
                To = lTo
            };

            foreach( Club lClub in aClubs )
            {
                var lTrends = new Trends( ConnectedUser, lFrom, lTo, lClub.Id, false, true );
                // Sorting by CreatedOn makes the first and last records the start and end of the
                // period for the active-member counts. With no records, both counts fall back to
                // 0.
                var lCurrentTrends = lTrends.OrderBy( t => t.CreatedOn ).ToList();
                var lPreviousTrends = new Trends( ConnectedUser, lFrom.AddYears( -1 ), lTo.AddYears( -1 ), lClub.Id, false, true ).ToList();

                // VisitsLastYear stays null when the prior-year range has no records at all, so
                // "no data" differs from zero visits. HasData marks clubs with no records in the
                // current range.
                var lRow = new ClubSideBySideRow
                {
                    ClubId = lClub.Id,
                    Club = lClub.Description,
                    ActiveAtStart = lCurrentTrends.FirstOrDefault()?.ActiveMembers ?? 0,
                    ActiveAtEnd = lCurrentTrends.LastOrDefault()?.ActiveMembers ?? 0,
                    Joiners = lCurrentTrends.Sum( t => t.Joiners ),
                    Leavers = lCurrentTrends.Sum( t => t.Leavers ),
                    Visits = lCurrentTrends.Sum( t => t.NumberOfCheckins ),
                    VisitsLastYear = lPreviousTrends.Count > 0 ? (int?)lPreviousTrends.Sum( t => t.NumberOfCheckins ) : null,
                    HasData = lCurrentTrends.Count > 0
                };

                // Without MRR the two values stay null, so MrrChange is null as well.
                if( aWithMrr )
                {
                    lRow.MrrAtStart = lTrends.GetMrrOn( lFrom, lClub.Id );
                    lRow.MrrAtEnd = lTrends.GetMrrOn( lTo, lClub.Id );
                }

                lResult.Clubs.Add( lRow );
            }

            // The total row keeps ClubId 0 and an empty Club name. Its VisitsLastYear is null only
            // if no club has prior-year data. Clubs missing that value or an MRR value count as 0
            // in the sums.
            var lTotal = new ClubSideBySideRow
            {
                ClubId = 0,
                ActiveAtStart = lResult.Clubs.Sum( c => c.ActiveAtStart ),
                ActiveAtEnd = lResult.Clubs.Sum( c => c.ActiveAtEnd ),
                Joiners = lResult.Clubs.Sum( c => c.Joiners ),
                Leavers = lResult.Clubs.Sum( c => c.Leavers ),
                Visits = lResult.Clubs.Sum( c => c.Visits ),
                VisitsLastYear = lResult.Clubs.Any( c => c.VisitsLastYear.HasValue ) ? lResult.Clubs.Sum( c => c.VisitsLastYear ?? 0 ) : (int?)null,
                MrrAtStart = aWithMrr ? lResult.Clubs.Sum( c => c.MrrAtStart ?? 0 ) : (decimal?)null,
                MrrAtEnd = aWithMrr ? lResult.Clubs.Sum( c => c.MrrAtEnd ?? 0 ) : (decimal?)null,
                HasData = lResult.Clubs.Any( c => c.HasData )
            };

            lResult.Total = lTotal;
            return lResult;
        }
    }

    public class ClubSideBySideResult
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public List<ClubSideBySideRow> Clubs { get; set; } = new List<ClubSideBySideRow>();
        public ClubSideBySideRow Total { get; set; }
    }

    public class ClubSideBySideRow
    {
        public int ClubId { get; set; }
        public string Club { get; set; } = string.Empty;
        public bool HasData { get; set; }
        public int ActiveAtStart { get; set; }
        public int ActiveAtEnd { get; set; }
        public int ActiveChange => ActiveAtEnd - ActiveAtStart;
        public int Joiners { get; set; }
        public int Leavers { get; set; }
        /// <summary>
        /// Returns null when ActiveAtStart is 0, which avoids dividing by zero. For example, 5
        /// leavers from 40 active gives 12.5.
        /// </summary>
        public decimal? ChurnPercent => ActiveAtStart > 0 ? Math.Round( Leavers * 100m / ActiveAtStart, 1 ) : (decimal?)null;
        public decimal? MrrAtStart { get; set; }
        public decimal? MrrAtEnd { get; set; }
        public decimal? MrrChange => (MrrAtStart.HasValue && MrrAtEnd.HasValue) ? (MrrAtEnd.Value - MrrAtStart.Value) : (decimal?)null;
        public int Visits { get; set; }
        public int? VisitsLastYear { get; set; }
        /// <summary>
        /// Returns null when there was no prior-year data or it was zero. For example, 110 visits
        /// against 100 gives 10.0.
        /// </summary>
        public decimal? VisitsChangePercent => (VisitsLastYear.HasValue && VisitsLastYear.Value > 0) ? Math.Round( (Visits - VisitsLastYear.Value) * 100m / VisitsLastYear.Value, 1 ) : (decimal?)null;
    }
}
