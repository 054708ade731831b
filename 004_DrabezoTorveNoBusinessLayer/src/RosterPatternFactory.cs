/*
 * Stores roster patterns, which are cycles of one to eight weeks with timed blocks per ISO
 * weekday, and turns them into an employee's schedule entries. Reads use one shared pattern query,
 * and LoadBlocks then attaches blocks to the loaded models. Save writes the pattern and its blocks
 * in one transaction. For a non-template pattern it then removes generated entries from an
 * effective date, moves generated_until back to the day before, and generates again up to a
 * 26-week horizon. EnsureGenerated and RunNightly pick patterns that are behind and pass them to
 * Generate, which continues from the day after the stored generated_until.
 */
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class RosterPatternFactory : BusinessObject
  {
    /// <summary>
    /// Generation reaches today plus 26 * 7 = 182 days (HorizonEnd), and EnsureGenerated never aims
    /// lower than that.
    /// </summary>
    public const int HorizonWeeks = 26;
    /// <summary>
    /// Upper bound for CycleWeeks, checked in Validate.
    /// </summary>
    public const int MaxCycleWeeks = 8;

    /// <summary>
    /// Column order here must match the ordinals in ReadPattern, so change both together. The
    /// correlated subquery fills ExceptionCount. Callers append their own WHERE clause, which also
    /// has to exclude soft-deleted rows.
    /// </summary>
    private const string PatternSelect = @"
SELECT p.pattern_id, p.owner_id, p.emp_id, p.name, p.cycle_weeks, p.start_date, p.end_date, p.is_template,
       p.generated_until, p.created_by, p.created_on, p.changed_by, p.changed_on,
       (SELECT COUNT(*) FROM Employee.STROSTEREXCEPTION e WHERE e.pattern_id = p.pattern_id) AS exceptions
FROM Employee.STROSTERPATTERN p";

    public RosterPatternFactory(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
    }

    /// <summary>
    /// DayOfWeek numbers Sunday as 0, so it is mapped to 7. This gives Monday 1 through Sunday 7,
    /// the range Validate allows for block days.
    /// </summary>
    private static int IsoDay(DateTime aDate) => aDate.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)aDate.DayOfWeek;
    /// <summary>
    /// Steps back to that week's Monday. A Wednesday (ISO 3) goes back 2 days, and a Sunday (ISO 7)
    /// goes back 6 days.
    /// </summary>
    public static DateTime MondayOf(DateTime aDate) => aDate.Date.AddDays(-(IsoDay(aDate) - 1));

    /// <summary>
    /// Returns the 1-based week within the cycle by counting whole weeks since StartDate, so
    /// StartDate's week is always week 1.
    /// </summary>
    public static int CycleWeekOf(RosterPatternModel aPattern, DateTime aDate)
    {
      // Floor rather than truncation keeps dates before the start in negative weeks: 3 days before
      // the start gives -3/7, which floors to -1, not 0.
      int lWeeks = (int)Math.Floor((aDate.Date - aPattern.StartDate.Date).TotalDays / 7.0);
      // Clamped to 1 so a zero or negative cycle cannot cause a division by zero.
      int lCycle = Math.Max(1, aPattern.CycleWeeks);
      // The double modulo keeps the result positive. With weeks -1 and cycle 3: -1 % 3 = -1, then
      // +3 = 2, then % 3 = 2, then +1 gives week 3. With weeks 7: 7 % 3 = 1, giving week 2.
      return (lWeeks % lCycle + lCycle) % lCycle + 1;
    }

    /// <summary>
    /// Date part of the connected user's clock, which anchors the horizon.
    /// </summary>
    private DateTime Today => ConnectedUser.Now.Date;

    /// <summary>
    /// Nullable text columns become empty strings, while nullable dates stay null so callers can
    /// tell that no end or no generation exists yet.
    /// </summary>
    private static RosterPatternModel ReadPattern(SqlDataReader aReader) =>
      new RosterPatternModel
      {
        Id = aReader.GetInt32(0),
        OwnerId = aReader.GetInt32(1),
        EmployeeId = aReader.GetInt32(2),
        Name = aReader.IsDBNull(3) ? string.Empty : aReader.GetString(3),
        CycleWeeks = aReader.GetInt32(4),
        StartDate = aReader.GetDateTime(5),
        EndDate = aReader.IsDBNull(6) ? (DateTime?)null : aReader.GetDateTime(6),
        IsTemplate = aReader.GetBoolean(7),
        GeneratedUntil = aReader.IsDBNull(8) ? (DateTime?)null : aReader.GetDateTime(8),
        CreatedBy = aReader.IsDBNull(9) ? string.Empty : aReader.GetString(9),
        CreatedOn = aReader.GetDateTime(10),
        ChangedBy = aReader.IsDBNull(11) ? string.Empty : aReader.GetString(11),
        ChangedOn = aReader.IsDBNull(12) ? (DateTime?)null : aReader.GetDateTime(12),
        ExceptionCount = aReader.GetInt32(13)
      };

    /// <summary>
    /// An employee id of 0 means all employees. Templates are only included when asked for, and
    /// soft-deleted rows never are. Non-templates sort first, then by employee and start.
    /// </summary>
    public List<RosterPatternModel> GetPatterns(int aEmpId = 0, bool aIncludeTemplates = false, bool aWithBlocks = false)
    {
      List<RosterPatternModel> lPatterns = new List<RosterPatternModel>();
      try
      {
        using (SqlConnection lConnection = ConnectedUser.GetConnection())
        {
          using (SqlCommand lCommand = new SqlCommand(PatternSelect +
            @"
WHERE p.deleted_on IS NULL
  AND ((p.is_template = 1 AND @templates = 1) OR (p.is_template = 0 AND (@emp = 0 OR p.emp_id = @emp)))
ORDER BY p.is_template, p.emp_id, p.start_date", lConnection))
          {
            lCommand.Parameters.AddWithValue("@emp", aEmpId);
            lCommand.Parameters.AddWithValue("@templates", aIncludeTemplates ? 1 : 0);
            using (SqlDataReader lReader = lCommand.ExecuteReader())
            {
              while (lReader.Read()) lPatterns.Add(ReadPattern(lReader));
            }
          }
          // Blocks are loaded on the same open connection in one batch query, and only when
          // requested.
          if (aWithBlocks && lPatterns.Count > 0) LoadBlocks(lConnection, lPatterns);
        }
      }
      catch (SqlException pE) when (pE.Number == 208) // table not installed yet
      {
      }
      return lPatterns;
    }

    /// <summary>
    /// Returns null for an unknown or soft-deleted id. Blocks are always loaded.
    /// </summary>
    public RosterPatternModel GetPattern(int aPatternId)
    {
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      {
        RosterPatternModel lPattern = null;
        using (SqlCommand lCommand = new SqlCommand(PatternSelect + " WHERE p.pattern_id = @id AND p.deleted_on IS NULL", lConnection))
        {
          lCommand.Parameters.AddWithValue("@id", aPatternId);
          using (SqlDataReader lReader = lCommand.ExecuteReader())
          {
            if (lReader.Read()) lPattern = ReadPattern(lReader);
          }
        }
        if (lPattern != null) LoadBlocks(lConnection, new List<RosterPatternModel> { lPattern });
        return lPattern;
      }
    }

    /// <summary>
    /// Fetches blocks for all given patterns in one round trip by passing the ids as a
    /// comma-separated list that the server splits. Rows are appended to each model's existing
    /// Blocks list, ordered by week, day and start minute, so the models are expected to arrive
    /// without blocks.
    /// </summary>
    private static void LoadBlocks(SqlConnection aConnection, List<RosterPatternModel> aPatterns)
    {
      // ToDictionary throws if two models in the list share an Id.
      Dictionary<int, RosterPatternModel> lById = aPatterns.ToDictionary(p => p.Id);
      using (SqlCommand lCommand = new SqlCommand(@"
SELECT pattern_id, week_no, day_no, is_break, start_min, end_min, memo, bookable
FROM Employee.STROSTERPATTERNBLOCK
WHERE pattern_id IN (SELECT CAST(value AS int) FROM STRING_SPLIT(@ids, ','))
ORDER BY pattern_id, week_no, day_no, start_min", aConnection))
      {
        lCommand.Parameters.AddWithValue("@ids", string.Join(",", lById.Keys));
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          while (lReader.Read())
          {
            // Rows for ids not in the list are ignored.
            if (lById.TryGetValue(lReader.GetInt32(0), out RosterPatternModel lPattern))
            {
              lPattern.Blocks.Add(new RosterPatternBlockModel
              {
                Week = lReader.GetInt32(1),
                Day = lReader.GetInt32(2),
                IsBreak = lReader.GetBoolean(3),
                StartMinutes = lReader.GetInt32(4),
                EndMinutes = lReader.GetInt32(5),
                Memo = lReader.IsDBNull(6) ? string.Empty : lReader.GetString(6),
                Bookable = lReader.GetBoolean(7)
              });
            }
          }
        }
      }
    }

    /// <summary>Generated schedule entries for the given employees in a period: schedule id to the pattern it came from.</summary>
    public Dictionary<int, int> GetGeneratedBlockIds(List<int> aEmpIds, DateTime aFrom, DateTime aTo)
    {
      Dictionary<int, int> lResult = new Dictionary<int, int>();
      // No query is run when there are no employees.
      if (aEmpIds == null || aEmpIds.Count == 0) return lResult;
      try
      {
        using (SqlConnection lConnection = ConnectedUser.GetConnection())
        using (SqlCommand lCommand = new SqlCommand(@"
SELECT schedule_id, pattern_id FROM Employee.STSCHEDULE
WHERE pattern_id IS NOT NULL AND start_date >= @from AND start_date < @to
  AND emp_id IN (SELECT CAST(value AS int) FROM STRING_SPLIT(@emps, ','))", lConnection))
        {
          // The period is half-open: entries starting at aFrom are included, entries starting
          // exactly at aTo are not.
          lCommand.Parameters.AddWithValue("@from", aFrom);
          lCommand.Parameters.AddWithValue("@to", aTo);
          lCommand.Parameters.AddWithValue("@emps", string.Join(",", aEmpIds));
          using (SqlDataReader lReader = lCommand.ExecuteReader())
          {
            while (lReader.Read()) lResult[lReader.GetInt32(0)] = lReader.GetInt32(1);
          }
        }
      }
      catch (SqlException pE) when (pE.Number == 207 || pE.Number == 208)
      {
      }
      return lResult;
    }

    /// <summary>
    /// Returns the first failing message key, or null when the pattern may be saved. The checks run
    /// in order, so an empty cycle is reported before bad blocks.
    /// </summary>
    public string Validate(RosterPatternModel aPattern)
    {
      if (aPattern.CycleWeeks < 1 || aPattern.CycleWeeks > MaxCycleWeeks) return "msgFillInAllFields";
      if (!aPattern.IsTemplate && aPattern.EmployeeId <= 0) return "msgFillInAllFields";
      if (aPattern.EndDate.HasValue && aPattern.EndDate.Value.Date < aPattern.StartDate.Date) return "msgEndBeforeStart";
      // At least one non-break block is required, so a pattern made only of breaks is rejected.
      if (!aPattern.Blocks.Any(b => !b.IsBreak)) return "msgrosterpatternempty";
      // Each block must have end after start on the same day, a week inside the cycle, and a day
      // from 1 to 7. A block ending at or before its start is refused, so no block can run past
      // midnight.
      if (aPattern.Blocks.Any(b => b.EndMinutes <= b.StartMinutes || b.Week < 1 || b.Week > aPattern.CycleWeeks || b.Day < 1 || b.Day > 7))
        return "msgEndBeforeStart";
      if (!aPattern.IsTemplate)
      {
        // Compared against the employee's other non-deleted, non-template patterns. Start dates
        // are compared as given here, although Save later moves the start back to its Monday.
        foreach (RosterPatternModel lOther in GetPatterns(aPattern.EmployeeId))
        {
          if (lOther.Id == aPattern.Id) continue;
          // An open end counts as the last representable date, so two open-ended patterns for one
          // employee always overlap.
          DateTime lOtherEnd = lOther.EndDate ?? DateTime.MaxValue.Date;
          DateTime lEnd = aPattern.EndDate ?? DateTime.MaxValue.Date;
          // The ranges are inclusive at both ends. A pattern for days 1–10 and another starting on
          // day 10 overlap, while one starting on day 11 does not.
          if (aPattern.StartDate.Date <= lOtherEnd && lOther.StartDate.Date <= lEnd) return "msgrosterpatternoverlap";
        }
      }
      return null;
    }

    /// <summary>
    /// Creates or changes a pattern, and makes the roster match it: generated shifts from the effective date on are
    /// removed and generated again up to the horizon.
    /// </summary>
    public RosterPatternSaveResult Save(RosterPatternModel aPattern, DateTime aEffectiveFrom, string aByName)
    {
      // Collects the saved id and the counts of shifts removed and generated. Breaks are not
      // counted.
      RosterPatternSaveResult lResult = new RosterPatternSaveResult();
      // Moving the start to Monday makes cycle week 1 begin on a Monday, and CycleWeekOf counts
      // from this date.
      aPattern.StartDate = MondayOf(aPattern.StartDate);
      // The stored version is needed to decide from when generated shifts must be rebuilt. An Id
      // of 0 or less means a new pattern.
      RosterPatternModel lOld = aPattern.Id > 0 ? GetPattern(aPattern.Id) : null;
      // An id that does not exist or is soft-deleted is an error rather than a silent insert.
      if (aPattern.Id > 0 && lOld == null) throw new BLException(ReturnCodes.EmployeeScheduleItemNotFound);

      // The week rotation is anchored to the pattern start date.
      // From when is the pattern authoritative?
      DateTime lEffective;
      // A change to the start or the cycle length moves every date to a different cycle week, so
      // everything is rebuilt from the earlier of the two starts. Otherwise the requested date is
      // used, but never before the start.
      if (lOld == null)
        lEffective = aPattern.StartDate;
      else if (lOld.StartDate != aPattern.StartDate || lOld.CycleWeeks != aPattern.CycleWeeks)
        lEffective = lOld.StartDate < aPattern.StartDate ? lOld.StartDate : aPattern.StartDate;
      else
      {
        lEffective = aEffectiveFrom.Date < aPattern.StartDate ? aPattern.StartDate : aEffectiveFrom.Date;
        // Never later than the first day not yet generated, so no days are passed over.
        DateTime lNext = lOld.GeneratedUntil.HasValue ? lOld.GeneratedUntil.Value.Date.AddDays(1) : aPattern.StartDate;
        // Example: generated until day 20 and effective from day 30 gives lNext day 21, so
        // lEffective becomes day 21.
        if (lNext < aPattern.StartDate) lNext = aPattern.StartDate;
        if (lEffective > lNext) lEffective = lNext;
      }

      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      {
        // The pattern row and its blocks are committed together. Regeneration runs afterwards in
        // its own transactions.
        using (SqlTransaction lTransaction = lConnection.BeginTransaction())
        {
          if (lOld == null)
          {
            // SCOPE_IDENTITY returns the id created by this insert, which becomes the model's Id.
            using (SqlCommand lInsert = new SqlCommand(@"
INSERT INTO Employee.STROSTERPATTERN (owner_id, emp_id, name, cycle_weeks, start_date, end_date, is_template, created_by, created_on)
VALUES (@owner, @emp, @name, @cycle, @start, @end, @template, @by, dbo.datenow());
SELECT CAST(SCOPE_IDENTITY() AS int);", lConnection, lTransaction))
            {
              AddPatternParameters(lInsert, aPattern, aByName);
              aPattern.Id = (int)lInsert.ExecuteScalar();
            }
          }
          else
          {
            // The owner, the template flag and generated_until are left as stored.
            using (SqlCommand lUpdate = new SqlCommand(@"
UPDATE Employee.STROSTERPATTERN
SET emp_id = @emp, name = @name, cycle_weeks = @cycle, start_date = @start, end_date = @end,
    changed_by = @by, changed_on = dbo.datenow()
WHERE pattern_id = @id", lConnection, lTransaction))
            {
              AddPatternParameters(lUpdate, aPattern, aByName);
              lUpdate.Parameters.AddWithValue("@id", aPattern.Id);
              lUpdate.ExecuteNonQuery();
            }
            // Blocks are replaced wholesale: all old rows are deleted and the current list is
            // inserted below.
            using (SqlCommand lDelete = new SqlCommand("DELETE FROM Employee.STROSTERPATTERNBLOCK WHERE pattern_id = @id", lConnection, lTransaction))
            {
              lDelete.Parameters.AddWithValue("@id", aPattern.Id);
              lDelete.ExecuteNonQuery();
            }
          }
          InsertBlocks(lConnection, lTransaction, aPattern.Id, aPattern.Blocks);
          lTransaction.Commit();
        }
        lResult.PatternId = aPattern.Id;
        // Templates never produce schedule entries.
        if (aPattern.IsTemplate) return lResult;

        // A pattern moved to another employee is regenerated from the earlier start date.
        if (lOld != null && lOld.EmployeeId != aPattern.EmployeeId)
          lEffective = lOld.StartDate < aPattern.StartDate ? lOld.StartDate : aPattern.StartDate;

        // Removes every generated entry of this pattern from the effective date onwards, with no
        // upper bound.
        lResult.ShiftsRemoved = RemoveGenerated(lConnection, aPattern.Id, lEffective, null);
        // When the end date lies before the effective date, this removes the entries between the
        // two. Otherwise the first call already removed them and this adds nothing.
        if (aPattern.EndDate.HasValue)
          lResult.ShiftsRemoved += RemoveGenerated(lConnection, aPattern.Id, aPattern.EndDate.Value.AddDays(1), null);
        // Moving generated_until back to the day before makes Generate resume exactly at the
        // effective date. This runs without a transaction.
        SetGeneratedUntil(lConnection, aPattern.Id, lEffective.AddDays(-1));
        aPattern.GeneratedUntil = lEffective.AddDays(-1);
        // Generate rereads generated_until under its lock and stops at the end date if that comes
        // before the horizon.
        lResult.ShiftsGenerated = Generate(lConnection, aPattern, HorizonEnd(), aByName);
        return lResult;
      }
    }

    /// <summary>Saves a copy of a pattern as a template.</summary>
    public int SaveAsTemplate(RosterPatternModel aPattern, string aName, string aByName)
    {
      // The blocks are copied into new objects so the template does not share block models with
      // the source pattern. Employee 0 and the template flag detach the copy from any roster.
      RosterPatternModel lTemplate = new RosterPatternModel
      {
        OwnerId = aPattern.OwnerId,
        EmployeeId = 0,
        Name = string.IsNullOrWhiteSpace(aName) ? aPattern.Name : aName.Trim(),
        CycleWeeks = aPattern.CycleWeeks,
        StartDate = aPattern.StartDate,
        IsTemplate = true,
        Blocks = aPattern.Blocks.Select(b => new RosterPatternBlockModel
        {
          Week = b.Week,
          Day = b.Day,
          IsBreak = b.IsBreak,
          StartMinutes = b.StartMinutes,
          EndMinutes = b.EndMinutes,
          Memo = b.Memo,
          Bookable = b.Bookable
        }).ToList()
      };
      // Save moves the start to its Monday and returns straight after the commit, because
      // IsTemplate is set. Validate is not called here.
      return Save(lTemplate, lTemplate.StartDate, aByName).PatternId;
    }

    /// <summary>
    /// Removes generated entries from aFrom on and then soft-deletes the pattern row. Blocks and
    /// exceptions stay in place. The removal commits in its own transaction before the update runs.
    /// Returns the number of shifts removed, breaks not included.
    /// </summary>
    public int Delete(int aPatternId, DateTime aFrom)
    {
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      {
        int lRemoved = RemoveGenerated(lConnection, aPatternId, aFrom.Date, null);
        using (SqlCommand lCommand = new SqlCommand("UPDATE Employee.STROSTERPATTERN SET deleted_on = dbo.datenow() WHERE pattern_id = @id", lConnection))
        {
          lCommand.Parameters.AddWithValue("@id", aPatternId);
          lCommand.ExecuteNonQuery();
        }
        return lRemoved;
      }
    }

    /// <summary>
    /// Templates are always stored with employee 0. Dates go in as SQL date values, so any time
    /// part is dropped, and a missing end becomes NULL. The name is trimmed and cut to 100
    /// characters.
    /// </summary>
    private static void AddPatternParameters(SqlCommand aCommand, RosterPatternModel aPattern, string aByName)
    {
      aCommand.Parameters.AddWithValue("@owner", aPattern.OwnerId);
      aCommand.Parameters.AddWithValue("@emp", aPattern.IsTemplate ? 0 : aPattern.EmployeeId);
      aCommand.Parameters.AddWithValue("@name", Truncate(aPattern.Name, 100));
      aCommand.Parameters.AddWithValue("@cycle", aPattern.CycleWeeks);
      aCommand.Parameters.Add("@start", System.Data.SqlDbType.Date).Value = aPattern.StartDate.Date;
      aCommand.Parameters.Add("@end", System.Data.SqlDbType.Date).Value = aPattern.EndDate.HasValue ? (object)aPattern.EndDate.Value.Date : DBNull.Value;
      aCommand.Parameters.AddWithValue("@template", aPattern.IsTemplate);
      aCommand.Parameters.AddWithValue("@by", aByName ?? string.Empty);
    }

    /// <summary>
    /// One prepared command is reused, with its parameter values reset per block. Breaks are stored
    /// with an empty memo and are never bookable. An empty list inserts nothing.
    /// </summary>
    private static void InsertBlocks(SqlConnection aConnection, SqlTransaction aTransaction, int aPatternId, List<RosterPatternBlockModel> aBlocks)
    {
      using (SqlCommand lCommand = new SqlCommand(@"
INSERT INTO Employee.STROSTERPATTERNBLOCK (pattern_id, week_no, day_no, is_break, start_min, end_min, memo, bookable)
VALUES (@id, @week, @day, @break, @start, @end, @memo, @bookable)", aConnection, aTransaction))
      {
        lCommand.Parameters.AddWithValue("@id", aPatternId);
        SqlParameter pWeek = lCommand.Parameters.Add("@week", System.Data.SqlDbType.Int);
        SqlParameter pDay = lCommand.Parameters.Add("@day", System.Data.SqlDbType.Int);
        SqlParameter pBreak = lCommand.Parameters.Add("@break", System.Data.SqlDbType.Bit);
        SqlParameter pStart = lCommand.Parameters.Add("@start", System.Data.SqlDbType.Int);
        SqlParameter pEnd = lCommand.Parameters.Add("@end", System.Data.SqlDbType.Int);
        SqlParameter pMemo = lCommand.Parameters.Add("@memo", System.Data.SqlDbType.NVarChar, 255);
        SqlParameter pBookable = lCommand.Parameters.Add("@bookable", System.Data.SqlDbType.Bit);
        foreach (RosterPatternBlockModel lBlock in aBlocks)
        {
          pWeek.Value = lBlock.Week;
          pDay.Value = lBlock.Day;
          pBreak.Value = lBlock.IsBreak;
          pStart.Value = lBlock.StartMinutes;
          pEnd.Value = lBlock.EndMinutes;
          pMemo.Value = lBlock.IsBreak ? string.Empty : Truncate(lBlock.Memo, 255);
          pBookable.Value = !lBlock.IsBreak && lBlock.Bookable;
          lCommand.ExecuteNonQuery();
        }
      }
    }

    /// <summary>
    /// Null becomes empty, and the text is trimmed before cutting. For example, a 300-character
    /// memo keeps its first 255 characters after trimming.
    /// </summary>
    private static string Truncate(string aText, int aMax)
    {
      aText = (aText ?? string.Empty).Trim();
      return aText.Length <= aMax ? aText : aText.Substring(0, aMax);
    }

    private DateTime HorizonEnd() => Today.AddDays(HorizonWeeks * 7);

    /// <summary>Brings the given employees' rosters up to the given date, and at least up to the horizon.</summary>
    public int EnsureGenerated(List<int> aEmpIds, DateTime aUntil, string aByName = "")
    {
      // No work is done and 0 is returned when no employees are given.
      if (aEmpIds == null || aEmpIds.Count == 0) return 0;
      // The target is raised to the horizon when the requested date is earlier.
      DateTime lUntil = aUntil.Date < HorizonEnd() ? HorizonEnd() : aUntil.Date;
      // Keeps non-template patterns of the listed employees that are not generated up to the
      // target and not already generated to their end date. A pattern never generated passes both
      // date checks. The list comes without blocks, and GenerateAll loads them.
      List<RosterPatternModel> lPatterns = GetPatterns().Where(p => aEmpIds.Contains(p.EmployeeId)
          && (!p.GeneratedUntil.HasValue || p.GeneratedUntil.Value.Date < lUntil)
          && (!p.EndDate.HasValue || !p.GeneratedUntil.HasValue || p.GeneratedUntil.Value.Date < p.EndDate.Value.Date)).ToList();
      return GenerateAll(lPatterns, lUntil, aByName);
    }

    /// <summary>The overnight job brings every roster up to the horizon.</summary>
    public int RunNightly()
    {
      DateTime lUntil = HorizonEnd();
      // Same filter as EnsureGenerated, applied to every employee's patterns.
      List<RosterPatternModel> lPatterns = GetPatterns().Where(p => (!p.GeneratedUntil.HasValue || p.GeneratedUntil.Value.Date < lUntil)
          && (!p.EndDate.HasValue || !p.GeneratedUntil.HasValue || p.GeneratedUntil.Value.Date < p.EndDate.Value.Date)).ToList();
      return GenerateAll(lPatterns, lUntil, "roster");
    }

    /// <summary>
    /// Uses one connection and one block query for the whole batch. Each pattern then generates in
    /// its own transaction, and the shift counts are summed.
    /// </summary>
    private int GenerateAll(List<RosterPatternModel> aPatterns, DateTime aUntil, string aByName)
    {
      if (aPatterns.Count == 0) return 0;
      int lShifts = 0;
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      {
        LoadBlocks(lConnection, aPatterns);
        foreach (RosterPatternModel lPattern in aPatterns)
          lShifts += Generate(lConnection, lPattern, aUntil, string.IsNullOrEmpty(aByName) ? "roster" : aByName);
        return lShifts;
      }
    }

    /// <summary>Generates the pattern's shifts up to a date and records the last generated date.</summary>
    private int Generate(SqlConnection aConnection, RosterPatternModel aPattern, DateTime aUntil, string aByName)
    {
      // Without blocks nothing is written and generated_until is left unchanged.
      if (aPattern.Blocks.Count == 0) return 0;
      // Lookup by (cycle week, ISO day), with the blocks of each cell sorted by start minute.
      Dictionary<(int Week, int Day), List<RosterPatternBlockModel>> lCell = aPattern.Blocks
        .GroupBy(b => (b.Week, b.Day)).ToDictionary(g => g.Key, g => g.OrderBy(b => b.StartMinutes).ToList());

      int lShifts = 0;
      using (SqlTransaction lTransaction = aConnection.BeginTransaction())
      {
        // One pattern at a time - concurrent generation of the same pattern would double the shifts.
        using (SqlCommand lLock = new SqlCommand(@"EXEC sp_getapplock @Resource = @res, @LockMode = 'Exclusive', @LockOwner = 'Transaction', @LockTimeout = 30000", aConnection, lTransaction))
        {
          lLock.Parameters.AddWithValue("@res", "roster_pattern_" + aPattern.Id);
          // The lock owner is the transaction, so the lock is released at commit or rollback. The
          // timeout is 30 seconds.
          lLock.ExecuteNonQuery();
        }
        object lUntilValue;
        // generated_until is reread inside the lock, so progress made by another run is honoured.
        // This value replaces whatever the model held.
        using (SqlCommand lStateCommand = new SqlCommand("SELECT generated_until FROM Employee.STROSTERPATTERN WHERE pattern_id = @id", aConnection, lTransaction))
        {
          lStateCommand.Parameters.AddWithValue("@id", aPattern.Id);
          lUntilValue = lStateCommand.ExecuteScalar();
          aPattern.GeneratedUntil = lUntilValue is DateTime ? (DateTime?)(DateTime)lUntilValue : null;
        }
        // Generation starts the day after the last generated day, or at the start date when
        // nothing was generated. It is never earlier than the start.
        DateTime lFrom = aPattern.GeneratedUntil.HasValue ? aPattern.GeneratedUntil.Value.Date.AddDays(1) : aPattern.StartDate.Date;
        if (lFrom < aPattern.StartDate.Date) lFrom = aPattern.StartDate.Date;
        DateTime lTo = aUntil.Date;
        // Stops at the target date or at the pattern's end date, whichever comes first.
        if (aPattern.EndDate.HasValue && aPattern.EndDate.Value.Date < lTo) lTo = aPattern.EndDate.Value.Date;
        // Nothing is left to generate, and the commit also releases the lock.
        if (lTo < lFrom)
        {
          lTransaction.Commit();
          return 0;
        }

        // Dates with an exception or with a shift or break already scheduled are skipped.
        HashSet<DateTime> lBlocked = new HashSet<DateTime>();
        // Collects every date in the range that has an exception for the employee or any existing
        // type 1 or 2 entry, from any source. Such a date is skipped as a whole day.
        using (SqlCommand lBlockCommand = new SqlCommand(@"
SELECT exc_date FROM Employee.STROSTEREXCEPTION WHERE emp_id = @emp AND exc_date >= @from AND exc_date <= @to
UNION
SELECT CAST(start_date AS date) FROM Employee.STSCHEDULE
WHERE emp_id = @emp AND start_date >= @from AND start_date < DATEADD(day, 1, @to) AND schedule_type IN (1, 2)", aConnection, lTransaction))
        {
          lBlockCommand.Parameters.AddWithValue("@emp", aPattern.EmployeeId);
          lBlockCommand.Parameters.Add("@from", System.Data.SqlDbType.DateTime).Value = lFrom;
          lBlockCommand.Parameters.Add("@to", System.Data.SqlDbType.DateTime).Value = lTo;
          using (SqlDataReader lBlockReader = lBlockCommand.ExecuteReader())
          {
            while (lBlockReader.Read()) lBlocked.Add(lBlockReader.GetDateTime(0).Date);
          }
        }

        // The flag is set only around the inserts and cleared before generated_until is written.
        SetGeneratorContext(aConnection, lTransaction, true);
        using (SqlCommand lInsert = new SqlCommand(@"
INSERT INTO Employee.STSCHEDULE (start_date, stop_date, description, cal_note, created_by, emp_id, schedule_type, owner_id, bookable, pattern_id)
VALUES (@start, @stop, '', @memo, @by, @emp, @type, @owner, @bookable, @pattern)", aConnection, lTransaction))
        {
          SqlParameter pStart = lInsert.Parameters.Add("@start", System.Data.SqlDbType.DateTime);
          SqlParameter pStop = lInsert.Parameters.Add("@stop", System.Data.SqlDbType.DateTime);
          SqlParameter pMemo = lInsert.Parameters.Add("@memo", System.Data.SqlDbType.NVarChar, 255);
          lInsert.Parameters.AddWithValue("@by", Truncate(aByName, 50));
          lInsert.Parameters.AddWithValue("@emp", aPattern.EmployeeId);
          SqlParameter pType = lInsert.Parameters.Add("@type", System.Data.SqlDbType.Int);
          lInsert.Parameters.AddWithValue("@owner", aPattern.OwnerId);
          SqlParameter pBookable = lInsert.Parameters.Add("@bookable", System.Data.SqlDbType.Bit);
          lInsert.Parameters.AddWithValue("@pattern", aPattern.Id);

          // The range is inclusive of lTo.
          for (DateTime lDate = lFrom; lDate <= lTo; lDate = lDate.AddDays(1))
          {
            if (lBlocked.Contains(lDate)) continue;
            // Example: cycle of 2 weeks, and a date 9 days after the start that falls on a
            // Wednesday. floor(9/7) = 1, (1 % 2 + 2) % 2 + 1 = 2 and IsoDay = 3, so cell (2, 3) is
            // used. Dates without a cell get no entries.
            if (!lCell.TryGetValue((CycleWeekOf(aPattern, lDate), IsoDay(lDate)), out List<RosterPatternBlockModel> lBlocks)) continue;
            foreach (RosterPatternBlockModel lBlock in lBlocks)
            {
              // Minutes are added to midnight. For example, 480 and 990 give 08:00 to 16:30 on
              // that date.
              pStart.Value = lDate.AddMinutes(lBlock.StartMinutes);
              pStop.Value = lDate.AddMinutes(lBlock.EndMinutes);
              pMemo.Value = lBlock.IsBreak ? string.Empty : Truncate(lBlock.Memo, 255);
              pType.Value = lBlock.IsBreak ? 2 : 1; // breaks are type 2
              pBookable.Value = !lBlock.IsBreak && lBlock.Bookable;
              lInsert.ExecuteNonQuery();
              // Only shifts are counted; breaks are inserted but not counted.
              if (!lBlock.IsBreak) lShifts += 1;
            }
          }
        }
        SetGeneratorContext(aConnection, lTransaction, false);
        // Advanced to lTo even when days were skipped or had no blocks, so those days are not
        // revisited later.
        SetGeneratedUntil(aConnection, aPattern.Id, lTo, lTransaction);
        lTransaction.Commit();
        aPattern.GeneratedUntil = lTo;
      }
      return lShifts;
    }

    /// <summary>Removes a pattern's generated schedule entries from a date onwards, up to an optional end date, and returns the number of shifts removed.</summary>
    private static int RemoveGenerated(SqlConnection aConnection, int aPatternId, DateTime aFrom, DateTime? aTo)
    {
      // Deletes every entry carrying this pattern id, shifts and breaks alike, in its own
      // transaction. Only type 1 rows are counted in the result.
      using (SqlTransaction lTransaction = aConnection.BeginTransaction())
      {
        SetGeneratorContext(aConnection, lTransaction, true);
        using (SqlCommand lCommand = new SqlCommand(@"
DECLARE @removed TABLE (schedule_type int);
DELETE FROM Employee.STSCHEDULE
OUTPUT deleted.schedule_type INTO @removed
WHERE pattern_id = @id AND start_date >= @from AND (@to IS NULL OR start_date < DATEADD(day, 1, @to));
SELECT COUNT(*) FROM @removed WHERE schedule_type = @shift;", aConnection, lTransaction))
        {
          lCommand.Parameters.AddWithValue("@id", aPatternId);
          lCommand.Parameters.Add("@from", System.Data.SqlDbType.DateTime).Value = aFrom.Date;
          // A NULL upper bound removes everything from aFrom on. Every caller in this class passes
          // null. A given end date would include that whole day.
          lCommand.Parameters.Add("@to", System.Data.SqlDbType.DateTime).Value = aTo.HasValue ? (object)aTo.Value.Date : DBNull.Value;
          lCommand.Parameters.AddWithValue("@shift", 1);
          // The count comes from the OUTPUT rows of the delete, so it reflects exactly the rows
          // removed.
          int lRemoved = (int)lCommand.ExecuteScalar();
          SetGeneratorContext(aConnection, lTransaction, false);
          lTransaction.Commit();
          return lRemoved;
        }
      }
    }

    /// <summary>Sets or clears the session context that marks changes made by the generator.</summary>
    private static void SetGeneratorContext(SqlConnection aConnection, SqlTransaction aTransaction, bool aOn)
    {
      // Sets the session key roster_gen to 1, or to NULL to clear it.
      using (SqlCommand lCommand = new SqlCommand("EXEC sp_set_session_context @key = N'roster_gen', @value = @v", aConnection, aTransaction))
      {
        lCommand.Parameters.AddWithValue("@v", aOn ? 1 : (object)DBNull.Value);
        lCommand.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Inside Generate the open transaction is passed along, because SqlClient rejects a command
    /// without it while a local transaction is pending. Save calls this with no transaction open.
    /// </summary>
    private static void SetGeneratedUntil(SqlConnection aConnection, int aPatternId, DateTime aUntil, SqlTransaction aTransaction = null)
    {
      using (SqlCommand lCommand = new SqlCommand("UPDATE Employee.STROSTERPATTERN SET generated_until = @until WHERE pattern_id = @id", aConnection, aTransaction))
      {
        lCommand.Parameters.AddWithValue("@id", aPatternId);
        lCommand.Parameters.Add("@until", System.Data.SqlDbType.Date).Value = aUntil.Date;
        lCommand.ExecuteNonQuery();
      }
    }
  }
}
