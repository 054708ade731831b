/*
 * Builds a subscription conversion report from SQL Server: members who start one of the chosen
 * trial lines in a date range are matched to their first later sale of a target line, made no
 * later than ConversionWindowDays after the trial ends. Run normalises its inputs, takes line
 * names from GetTypes and one row per member and trial from GetParticipants. It folds those rows
 * into per-trial summaries and a per-member total with Summarize, then adds joiners and leavers
 * from GetMovements. Every query goes through Read and shares the OwnerFilter fragment and the
 * lead-source apply chosen by HasLeads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer;

public class SubscriptionConversionReport : BusinessObject
{
    public const int ConversionWindowDays = 60;
    /// <summary>
    /// Takes each member's most recent non-blank prospect source, skipping the placeholder values
    /// listed, with sale_id breaking ties on created_on; it refers to alias m, so it must follow
    /// the join to Member.STMEMBER.
    /// </summary>
    private const string LeadSourceApply = @"
OUTER APPLY (SELECT TOP 1 ISNULL(sa.prospect_source, '') AS source
             FROM Sales.STSALE sa
             WHERE sa.member_id = m.member_id
               AND NULLIF(LTRIM(RTRIM(sa.prospect_source)), '') IS NOT NULL
               AND sa.prospect_source NOT IN ('-1', 'undefined', 'null')
             ORDER BY sa.created_on DESC, sa.sale_id DESC) ls";
    /// <summary>
    /// Null until HasLeads first runs, then holds its answer for the life of this instance.
    /// </summary>
    private bool? _hasLeads;

    private string OwnerFilter
    {
        get
        {
            // A non-empty list is written into the SQL as distinct integers; otherwise @owner_id
            // applies, and 0 widens the filter to all owners of active profiles.
            var lIds = OwnerIds;
            if (lIds != null && lIds.Count > 0)
                return "mp.owner_id IN (" + string.Join(",", lIds.Distinct()) + ")";
            return "(mp.owner_id = @owner_id OR (@owner_id = 0 AND mp.owner_id IN (SELECT owner FROM General.STDBPROFILE WHERE active = 1)))";
        }
    }

    /// <summary>Limits the report to members whose owner is one of these (an empty list: the owner passed to the report is used).</summary>
    public IReadOnlyCollection<int> OwnerIds { get; set; } = Array.Empty<int>();

    public SubscriptionConversionReport(ConnectedUser aConnectedUser)
    {
        // Every query opens its connection through this user.
        ConnectedUser = aConnectedUser;
    }

    /// <summary>All lines that may be offered for the comparison.</summary>
    public List<SubscriptionConversionType> GetTypes()
    {
        // Kinds stored for a line override the default derived from its is_member_active switch;
        // KindChosen records which source was used.
        var lChosen = new SubscriptionKinds(ConnectedUser).GetChosen();
        return Read<SubscriptionConversionType>(
            @"
SELECT s.sub_id, ISNULL(s.description, ''), ISNULL(s.active, 0), ISNULL(s.default_cost, 0), ISNULL(s.is_member_active, 0)
FROM Member.STSUB s
WHERE s.sub_type IN (1, 2)
ORDER BY s.description",
            c => {},
            r =>
            {
                var lId = r.GetInt32(0);
                var lKind = lChosen.TryGetValue(lId, out var lKindStored);
                return new SubscriptionConversionType
                {
                    SubId = lId,
                    Description = r.GetString(1).Trim(),
                    Active = Convert.ToBoolean(r.GetValue(2)),
                    Price = Convert.ToDecimal(r.GetValue(3)),
                    Kind = lKind ? lKindStored : SubscriptionKinds.FromSwitch(Convert.ToBoolean(r.GetValue(4))),
                    KindChosen = lKind
                };
            });
    }

    /// <summary>
    /// The trial and target id lists choose the lines compared; owner selection follows
    /// OwnerFilter.
    /// </summary>
    public SubscriptionConversionResult Run(DateTime aFrom, DateTime aTo, int aOwnerId,
        IEnumerable<int> aTrialSubIds, IEnumerable<int> aTargetSubIds)
    {
        // Null is treated as an empty list and duplicates are removed before the ids are written
        // into SQL.
        var lTrialIds = (aTrialSubIds ?? Enumerable.Empty<int>()).Distinct().ToList();
        // a line cannot be both the starting point and the conversion target
        var lTargetIds = (aTargetSubIds ?? Enumerable.Empty<int>()).Distinct().Where(i => !lTrialIds.Contains(i)).ToList();
        // Only dates count; reversed bounds are swapped, so 31 Mar to 1 Mar becomes 1 Mar to 31
        // Mar, and both bounds are inclusive days in the queries.
        var lFrom = aFrom.Date;
        var lTo = aTo.Date;
        if (lTo < lFrom)
            (lFrom, lTo) = (lTo, lFrom);
        // Lines that GetTypes does not return are shown by their id as text.
        var lNames = GetTypes().ToDictionary(t => t.SubId, t => t.Description);
        string lDescription(int aSubId) => lNames.TryGetValue(aSubId, out var lName) ? lName : aSubId.ToString();

        var lResult = new SubscriptionConversionResult { From = lFrom, To = lTo };
        // Keeps the SQL IN and NOT IN lists non-empty when no trial line is chosen.
        var lTrialList = lTrialIds.Count > 0 ? string.Join(",", lTrialIds) : "-1";

        if (lTrialIds.Count > 0)
        {
            // Participant rows are only queried when at least one trial line is chosen.
            lResult.Participants = GetParticipants(lFrom, lTo, aOwnerId, lTrialList, lTargetIds, lDescription);
            // One summary per trial line, dropping lines without participants and sorting by name.
            lResult.Summaries = lTrialIds
                .Select(id => Summarize(id, lDescription(id), lResult.Participants.Where(p => p.TrialSubId == id).ToList()))
                .Where(s => s.Participants > 0)
                .OrderBy(s => s.Description)
                .ToList();
        }

        // summed per member: a member with several trials in the period is counted once (over all trials)
        var lPerMember = lResult.Participants
            .GroupBy(p => p.MemberId)
            .Select(g => g.OrderBy(p => p.Status == SubscriptionConversionStatus.Converted ? 0
                    : p.Status == SubscriptionConversionStatus.Running ? 1
                    : p.Status == SubscriptionConversionStatus.Pending ? 2 : 3).ThenBy(p => p.DaysToConversion ?? int.MaxValue)
                .First())
            .ToList();
        // The per-member row is the best outcome of that member: converted first, then running,
        // pending, not converted, and among equals the fastest conversion; so one trial converted
        // after 12 days and one not converted count as a single conversion.
        lResult.Total = Summarize(0, string.Empty, lPerMember);

        // Joiners and leavers are computed even without trial lines and exclude the trial lines
        // from the count.
        lResult.Joiners = GetMovements(true, lFrom, lTo, aOwnerId, lTrialList, lDescription);
        lResult.Leavers = GetMovements(false, lFrom, lTo, aOwnerId, lTrialList, lDescription);
        return lResult;
    }

    /// <summary>
    /// Shared by the per-trial summaries and the total, which passes sub id 0 and an empty
    /// description.
    /// </summary>
    private static SubscriptionConversionSummary Summarize(int aSubId, string aDescription, List<SubscriptionConversionRow> aRows)
    {
        var lConverted = aRows.Where(r => r.Status == SubscriptionConversionStatus.Converted).ToList();
        var lSummary = new SubscriptionConversionSummary
        {
            SubId = aSubId,
            Description = aDescription,
            Participants = aRows.Count,
            Converted = lConverted.Count,
            NotConverted = aRows.Count(r => r.Status == SubscriptionConversionStatus.NotConverted),
            Running = aRows.Count(r => r.Status == SubscriptionConversionStatus.Running),
            Pending = aRows.Count(r => r.Status == SubscriptionConversionStatus.Pending)
        };
        // Percentage with one decimal, e.g. 3 converted of 8 participants gives 37.5; null rather
        // than a division by zero when there are no rows.
        lSummary.ConversionRate = aRows.Count == 0 ? null : Math.Round(100m * lConverted.Count / aRows.Count, 1);
        // Mean of the converted rows only, e.g. 10, 15 and 20 days give 15.0; a missing day count
        // is taken as 0.
        lSummary.AvgDaysToConversion = lConverted.Count == 0 ? null
            : Math.Round((decimal)lConverted.Average(r => r.DaysToConversion ?? 0), 1);
        return lSummary;
    }

    /// <summary>
    /// Returns one row per member and trial line whose first start falls in the period, with its
    /// conversion, if any.
    /// </summary>
    private List<SubscriptionConversionRow> GetParticipants(DateTime aFrom, DateTime aTo, int aOwnerId,
        string aTrialList, List<int> aTargetIds, Func<int, string> aNameOf)
    {
        // 'another line': one of the chosen targets, or else any line that is not a trial
        string lTargetFilter = aTargetIds.Count > 0
            ? "{0}.sub_id IN (" + string.Join(",", aTargetIds) + ")"
            : "{0}.sub_id NOT IN (" + aTrialList + ")";

        // lines holds the undeleted type 1 and 2 lines within the owner filter; started keeps the
        // first start per member and trial line in the period, skipping periods that continue a
        // line of the same id ending no earlier than the day before; trial spans all periods of
        // that line from that start to the end of @to, with an open end read as 9999-12-31. The
        // conversion is the earliest qualifying target line created from the trial start until
        // @window days after the trial end, e.g. an end on 1 Mar allows sales up to 30 Apr.
        // MemberBefore needs an earlier member-active non-trial line of positive length.
        string lSql = @"
;WITH lines AS (
    SELECT mp.member_id, mp.sub_id, mp.sub_begin, mp.sub_end, mp.created_on, mp.owner_id, ISNULL(mp.sales_emp_id, 0) AS sales_emp_id
    FROM Member.STMEMBERPAY mp
    WHERE mp.deleted IS NULL
      AND mp.sub_type IN (1, 2)
      AND " + OwnerFilter + @"
),
-- a trial counts in the period it starts: a line that follows on a line of the same type is a prolongation
started AS (
    SELECT s.member_id, s.sub_id, MIN(s.sub_begin) AS first_begin
    FROM lines s
    WHERE s.sub_id IN (" + aTrialList + @")
      AND s.sub_begin >= @from AND s.sub_begin < DATEADD(DAY, 1, @to)
      AND NOT EXISTS (SELECT 1 FROM lines pv
                      WHERE pv.member_id = s.member_id AND pv.sub_id = s.sub_id AND pv.sub_begin < s.sub_begin
                        AND (pv.sub_end IS NULL OR pv.sub_end >= DATEADD(DAY, -1, s.sub_begin)))
    GROUP BY s.member_id, s.sub_id
),
trial AS (
    SELECT l.member_id, l.sub_id, MIN(l.sub_begin) AS trial_begin, MAX(ISNULL(l.sub_end, '99991231')) AS trial_end
    FROM lines l
    JOIN started st ON st.member_id = l.member_id AND st.sub_id = l.sub_id
    WHERE l.sub_begin >= st.first_begin AND l.sub_begin < DATEADD(DAY, 1, @to)
    GROUP BY l.member_id, l.sub_id
)
SELECT t.member_id, ISNULL(m.name, ''), ISNULL(m.surname, ''), ISNULL(m.email_address, ''),
       t.sub_id, t.trial_begin, t.trial_end, c.sub_id, c.created_on,
       CASE WHEN EXISTS (SELECT 1 FROM lines b JOIN Member.STSUB bs ON bs.sub_id = b.sub_id AND bs.is_member_active = 1
                         WHERE b.member_id = t.member_id AND b.sub_id NOT IN (" + aTrialList + @")
                           AND b.sub_begin < t.trial_begin AND (b.sub_end IS NULL OR b.sub_end > b.sub_begin)) THEN 1 ELSE 0 END,
       f.owner_id, f.sales_emp_id, m.birthday, CAST(m.male AS int), ISNULL(ls.source, ''), c.sub_begin
FROM trial t
JOIN Member.STMEMBER m ON m.member_id = t.member_id
CROSS APPLY (SELECT TOP 1 fl.owner_id, fl.sales_emp_id
             FROM lines fl
             WHERE fl.member_id = t.member_id AND fl.sub_id = t.sub_id AND fl.sub_begin = t.trial_begin) f
OUTER APPLY (SELECT TOP 1 n.sub_id, n.sub_begin, n.created_on
             FROM lines n
             WHERE n.member_id = t.member_id AND " + string.Format(lTargetFilter, "n") + @"
               AND n.created_on >= t.trial_begin
               AND (t.trial_end >= '99990101' OR n.created_on < DATEADD(DAY, @window + 1, t.trial_end))
               -- a period that follows on a line of the same type is a prolongation (the job generates those), no sale
               AND NOT EXISTS (SELECT 1 FROM lines pv
                               WHERE pv.member_id = n.member_id AND pv.sub_id = n.sub_id AND pv.sub_begin < n.sub_begin
                                 AND (pv.sub_end IS NULL OR pv.sub_end >= DATEADD(DAY, -1, n.sub_begin)))
             ORDER BY n.created_on, n.sub_begin, n.sub_id) c" + (HasLeads() ? LeadSourceApply : @"
OUTER APPLY (SELECT CAST('' AS nvarchar(50)) AS source) ls") + @"
ORDER BY t.trial_begin, m.name, m.surname
OPTION (RECOMPILE)";

        // Status is judged against today's date, so the same query gives different statuses on
        // later days.
        var lToday = Now.Date;
        return Read<SubscriptionConversionRow>(lSql,
            c =>
            {
                c.Parameters.AddWithValue("@owner_id", aOwnerId);
                c.Parameters.AddWithValue("@from", aFrom);
                c.Parameters.AddWithValue("@to", aTo);
                c.Parameters.AddWithValue("@window", ConversionWindowDays);
            },
            r =>
            {
                // Times are dropped so day counts and comparisons with today work on whole days.
                var lTrialBegin = r.GetDateTime(5).Date;
                var lTrialEnd = r.GetDateTime(6).Date;
                // The 9999 end written for an open trial comes back as null here.
                var lTrialEndOrNull = lTrialEnd.Year == 9999 ? (DateTime?)null : lTrialEnd;
                int? lTargetId = r.IsDBNull(7) ? (int?)null : r.GetInt32(7);
                // A row without a conversion has nulls in columns 7, 8 and 15 from the outer
                // apply.
                DateTime? lCreatedOn = r.IsDBNull(8) ? (DateTime?)null : r.GetDateTime(8).Date;

                // Without a target the row is Running while the trial is open or not yet ended,
                // Pending while end plus the window is still today or later, e.g. an end on 10 Jan
                // stays pending through 11 Mar in a non-leap year, and NotConverted after that.
                // DaysToConversion counts from the trial start, so a sale on the first day gives
                // 0.
                var lRow = new SubscriptionConversionRow
                {
                    MemberId = r.GetInt32(0),
                    Name = r.GetString(1).Trim(),
                    FirstName = r.GetString(2).Trim(),
                    Email = r.GetString(3).Trim(),
                    TrialSubId = r.GetInt32(4),
                    TrialDescription = aNameOf(r.GetInt32(4)),
                    TrialBegin = lTrialBegin,
                    TrialEnd = lTrialEndOrNull,
                    Status = lTargetId != null
                        ? SubscriptionConversionStatus.Converted
                        : (lTrialEndOrNull == null || lTrialEndOrNull >= lToday
                            ? SubscriptionConversionStatus.Running
                            : (lTrialEndOrNull.Value.AddDays(ConversionWindowDays) >= lToday
                                ? SubscriptionConversionStatus.Pending
                                : SubscriptionConversionStatus.NotConverted)),
                    ConvertedSubId = lTargetId,
                    ConvertedDescription = lTargetId == null ? string.Empty : aNameOf(lTargetId.Value),
                    ConvertedOn = lCreatedOn,
                    DaysToConversion = lCreatedOn == null ? (int?)null : (int)(lCreatedOn.Value - lTrialBegin).TotalDays,
                    ConvertBy = lTargetId == null && lTrialEndOrNull != null ? lTrialEndOrNull.Value.AddDays(ConversionWindowDays) : (DateTime?)null,
                    MemberBefore = r.GetInt32(9) == 1,
                    ConversionStart = r.IsDBNull(15) ? (DateTime?)null : r.GetDateTime(15).Date,
                    OwnerId = r.IsDBNull(10) ? 0 : r.GetInt32(10),
                    SalesEmployeeId = r.IsDBNull(11) ? 0 : r.GetInt32(11),
                    Birthday = r.IsDBNull(12) ? (DateTime?)null : r.GetDateTime(12).Date,
                    Male = r.IsDBNull(13) ? (int?)null : r.GetInt32(13),
                    LeadSource = r.GetString(14).Trim()
                };
                return lRow;
            });
    }

    /// <summary>
    /// Decides whether the lead-source apply can be used; without it the queries add an empty
    /// source so the column positions stay the same.
    /// </summary>
    private bool HasLeads()
    {
        if (_hasLeads != null) return _hasLeads.Value;
        // Runs at most once per instance, on its own connection.
        using var lConnection = ConnectedUser.GetConnection();
        using var lCommand = new SqlCommand("SELECT CASE WHEN OBJECT_ID('Sales.STSALE') IS NULL THEN 0 ELSE 1 END", lConnection);
        _hasLeads = Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
        return _hasLeads.Value;
    }

    /// <summary>Plain counts of members starting a line in the period, grouped by line.</summary>
    public Dictionary<int, int> CountStarts(DateTime aFrom, DateTime aTo, int aOwnerId)
    {
        // Counts distinct members per line starting in the period, skipping continuations of the
        // same line; it does not look at trial or target lists and is not called by Run.
        string lSql = @"
SELECT mp.sub_id, COUNT(DISTINCT mp.member_id)
FROM Member.STMEMBERPAY mp
WHERE mp.deleted IS NULL
  AND mp.sub_type IN (1, 2)
  AND mp.sub_begin >= @from AND mp.sub_begin < DATEADD(DAY, 1, @to)
  AND " + OwnerFilter + @"
  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERPAY pv
                  WHERE pv.member_id = mp.member_id AND pv.sub_id = mp.sub_id AND pv.deleted IS NULL
                    AND pv.sub_begin < mp.sub_begin AND (pv.sub_end IS NULL OR pv.sub_end >= DATEADD(DAY, -1, mp.sub_begin)))
GROUP BY mp.sub_id
OPTION (RECOMPILE)";

        return Read<(int SubId, int Count)>(lSql,
                c =>
                {
                    c.Parameters.AddWithValue("@owner_id", aOwnerId);
                    // Dates are truncated here because this method does not go through Run's
                    // normalisation.
                    c.Parameters.AddWithValue("@from", aFrom.Date);
                    c.Parameters.AddWithValue("@to", aTo.Date);
                },
                r => (r.GetInt32(0), r.GetInt32(1)))
            .ToDictionary(x => x.SubId, x => x.Count);
    }

    /// <summary>
    /// Joiners are members whose member-active, non-trial lines start in the period with no other
    /// such line covering the day before; leavers have a line ending in the period with no line
    /// covering the day after.
    /// </summary>
    private List<SubscriptionMovementRow> GetMovements(bool aJoiners, DateTime aFrom, DateTime aTo, int aOwnerId,
        string aTrialList, Func<int, string> aNameOf)
    {
        // membership subscriptions only
        string lMoved = aJoiners ? @"SELECT q.member_id, q.sub_id, q.sub_begin AS moved_on, q.owner_id, q.sales_emp_id,
               ROW_NUMBER() OVER (PARTITION BY q.member_id ORDER BY q.sub_begin, q.sub_id) AS rn
        FROM q
        WHERE q.sub_begin >= @from AND q.sub_begin < DATEADD(DAY, 1, @to)
          AND NOT EXISTS (SELECT 1 FROM q q2
                          WHERE q2.member_id = q.member_id
                            AND q2.sub_begin <= DATEADD(DAY, -1, q.sub_begin)
                            AND (q2.sub_end >= DATEADD(DAY, -1, q.sub_begin) OR q2.sub_end IS NULL))"
            : @"SELECT q.member_id, q.sub_id, q.sub_end AS moved_on, q.owner_id, q.sales_emp_id,
               ROW_NUMBER() OVER (PARTITION BY q.member_id ORDER BY q.sub_end DESC, q.sub_id) AS rn
        FROM q
        WHERE q.sub_end >= @from AND q.sub_end < DATEADD(DAY, 1, @to)
          AND NOT EXISTS (SELECT 1 FROM q q2
                          WHERE q2.member_id = q.member_id
                            AND q2.sub_begin <= DATEADD(DAY, 1, q.sub_end)
                            AND (q2.sub_end >= DATEADD(DAY, 1, q.sub_end) OR q2.sub_end IS NULL))";

        // The q set is limited to member-active, non-trial lines, so a move between a trial and a
        // membership line does not count as joining or leaving.
        string lSql = @"
;WITH q AS (
    SELECT mp.member_id, mp.sub_id, mp.sub_begin, mp.sub_end, mp.owner_id, ISNULL(mp.sales_emp_id, 0) AS sales_emp_id
    FROM Member.STMEMBERPAY mp
    JOIN Member.STSUB s ON s.sub_id = mp.sub_id AND s.is_member_active = 1
    WHERE mp.deleted IS NULL
      AND mp.sub_type IN (1, 2)
      AND mp.sub_id NOT IN (" + aTrialList + @")
      AND " + OwnerFilter + @"
),
moved AS (
        " + lMoved + @"
)
SELECT x.member_id, ISNULL(m.name, ''), ISNULL(m.surname, ''), ISNULL(m.email_address, ''), x.sub_id, x.moved_on,
       CASE WHEN EXISTS (SELECT 1 FROM q b WHERE b.member_id = x.member_id AND b.sub_begin < x.moved_on) THEN 1 ELSE 0 END,
       x.owner_id, x.sales_emp_id, m.birthday, CAST(m.male AS int), ISNULL(ls.source, '')
FROM moved x
JOIN Member.STMEMBER m ON m.member_id = x.member_id" + (HasLeads() ? LeadSourceApply : @"
OUTER APPLY (SELECT CAST('' AS nvarchar(50)) AS source) ls") + @"
WHERE x.rn = 1
ORDER BY x.moved_on, m.name, m.surname
OPTION (RECOMPILE)";

        return Read<SubscriptionMovementRow>(lSql,
            c =>
            {
                c.Parameters.AddWithValue("@owner_id", aOwnerId);
                c.Parameters.AddWithValue("@from", aFrom);
                c.Parameters.AddWithValue("@to", aTo);
            },
            r => new SubscriptionMovementRow
            {
                MemberId = r.GetInt32(0),
                Name = r.GetString(1).Trim(),
                FirstName = r.GetString(2).Trim(),
                Email = r.GetString(3).Trim(),
                SubId = r.GetInt32(4),
                Description = aNameOf(r.GetInt32(4)),
                Date = r.GetDateTime(5).Date,
                MemberBefore = aJoiners && r.GetInt32(6) == 1,
                OwnerId = r.IsDBNull(7) ? 0 : r.GetInt32(7),
                SalesEmployeeId = r.IsDBNull(8) ? 0 : r.GetInt32(8),
                Birthday = r.IsDBNull(9) ? (DateTime?)null : r.GetDateTime(9).Date,
                Male = r.IsDBNull(10) ? (int?)null : r.GetInt32(10),
                LeadSource = r.GetString(11).Trim()
            });
    }

    /// <summary>
    /// Each call creates its own command on a connection from ConnectedUser, sets a 90-second
    /// timeout, lets the caller add parameters before running it, and maps every row; connection,
    /// command and reader are disposed when the method returns.
    /// </summary>
    private List<T> Read<T>(string aSql, Action<SqlCommand> aParameters, Func<SqlDataReader, T> aMap)
    {
        var lList = new List<T>();
        using var lConnection = ConnectedUser.GetConnection();
        using var lCommand = new SqlCommand(aSql, lConnection) { CommandTimeout = 90 };
        aParameters(lCommand);
        using var lReader = lCommand.ExecuteReader();
        while (lReader.Read())
        {
            lList.Add(aMap(lReader));
        }

        return lList;
    }
}
