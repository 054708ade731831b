using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>
  /// The staff roster: shifts (schedule_type 1), breaks (2) and memos (0) in Employee.STSCHEDULE,
  /// read as a feed and written as dated day plans.
  /// </summary>
  public class StaffScheduleFactory : BusinessObject
  {
    public const string ParamContractLow = "roster_contract_low";
    public const string ParamContractHigh = "roster_contract_high";

    private const int TypeMemo = (int)ScheduleTypes.Type.Note;
    private const int TypeShift = (int)ScheduleTypes.Type.EmpIn;
    private const int TypeBreak = (int)ScheduleTypes.Type.EmpOut;

    public StaffScheduleFactory(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
    }

    /// <summary>Monday 1 .. Sunday 7, the numbering of DayPlanModel.Days.</summary>
    private static int IsoDay(DateTime aDate) => aDate.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)aDate.DayOfWeek;

    #region reading

    /// <summary>Shifts, breaks, memos and absences of the given employees from aFrom up to (not including) aTo.</summary>
    public StaffScheduleData GetFeed(DateTime aFrom, DateTime aTo, List<int> aEmpIds)
    {
      StaffScheduleData lData = new StaffScheduleData();
      if (aEmpIds == null || aEmpIds.Count == 0) return lData;
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
SELECT schedule_id, emp_id, start_date, stop_date, schedule_type, cal_note, bookable, owner_id, pattern_id
FROM Employee.STSCHEDULE
WHERE start_date >= @from AND start_date < @to AND schedule_type IN (0, 1, 2)
  AND emp_id IN (SELECT CAST(value AS int) FROM STRING_SPLIT(@emps, ','))
ORDER BY emp_id, start_date", lConnection))
      {
        lCommand.Parameters.Add("@from", SqlDbType.DateTime).Value = aFrom;
        lCommand.Parameters.Add("@to", SqlDbType.DateTime).Value = aTo;
        lCommand.Parameters.AddWithValue("@emps", string.Join(",", aEmpIds));
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          while (lReader.Read())
          {
            int lType = lReader.IsDBNull(4) ? TypeMemo : lReader.GetInt32(4);
            StaffShiftBlockModel lBlock = new StaffShiftBlockModel
            {
              Id = lReader.GetInt32(0),
              EmployeeId = lReader.IsDBNull(1) ? 0 : lReader.GetInt32(1),
              Start = lReader.GetDateTime(2),
              End = lReader.IsDBNull(3) ? lReader.GetDateTime(2) : lReader.GetDateTime(3),
              IsBreak = lType == TypeBreak,
              IsMemo = lType == TypeMemo,
              Memo = lReader.IsDBNull(5) ? string.Empty : lReader.GetString(5),
              Bookable = lReader.GetBoolean(6),
              OwnerId = lReader.IsDBNull(7) ? 0 : lReader.GetInt32(7),
              PatternId = lReader.IsDBNull(8) ? 0 : lReader.GetInt32(8)
            };
            if (lBlock.IsMemo) lData.Memos.Add(lBlock);
            else lData.Blocks.Add(lBlock);
          }
        }
      }
      StaffScheduleData.ApplyBreaks(lData.Blocks);

      foreach (EmployeeAbsence lAbsence in new EmployeeAbsences(ConnectedUser, aFrom.Date, aTo.Date))
      {
        if (!aEmpIds.Contains(lAbsence.EmployeeId)) continue;
        lData.Absences.Add(new TaskAbsenceBand
        {
          AbsenceId = lAbsence.Id,
          EmployeeId = lAbsence.EmployeeId,
          FromDate = lAbsence.FromDate,
          ToDate = lAbsence.ToDate,
          Kind = (int)lAbsence.AbsenceType,
          Sub = (int)lAbsence.SubType,
          Part = (int)lAbsence.Part,
          Status = (int)lAbsence.Status
        });
      }
      return lData;
    }

    /// <summary>The feed of the week that starts on aMonday.</summary>
    public StaffScheduleData GetWeek(DateTime aMonday, List<int> aEmpIds) => GetFeed(aMonday.Date, aMonday.Date.AddDays(7), aEmpIds);

    /// <summary>Planned-against-contract percentages below Low or above High are flagged; 90 and 100 unless the club sets them.</summary>
    public (int, int) ContractThresholds(int aOwnerId)
    {
      Parameters lParameters = ConnectedUser.Parameters;
      int lLow = int.TryParse(lParameters.GetParameterValue(ParamContractLow, aOwnerId, false), out int lL) ? lL : 90;
      int lHigh = int.TryParse(lParameters.GetParameterValue(ParamContractHigh, aOwnerId, false), out int lH) ? lH : 100;
      return (lLow, lHigh);
    }

    /// <summary>Days of the plans on which the employee already has shifts, with those shifts.</summary>
    public List<ShiftConflictDay> FindConflicts(int aEmpId, List<DatedPlanModel> aPlans)
    {
      List<ShiftConflictDay> lResult = new List<ShiftConflictDay>();
      List<DatedPlanModel> lWorked = aPlans.Where(p => p.Blocks.Any(b => !b.IsBreak && !b.IsMemo)).ToList();
      if (lWorked.Count == 0) return lResult;
      StaffScheduleData lFeed = GetFeed(lWorked.Min(p => p.Date).Date, lWorked.Max(p => p.Date).Date.AddDays(1), new List<int> { aEmpId });
      foreach (DatedPlanModel lPlan in lWorked.OrderBy(p => p.Date))
      {
        List<StaffShiftBlockModel> lExisting = lFeed.Blocks.Where(b => !b.IsBreak && b.Start.Date == lPlan.Date.Date).OrderBy(b => b.Start).ToList();
        if (lExisting.Count > 0)
          lResult.Add(new ShiftConflictDay { Date = lPlan.Date.Date, ExistingShifts = lExisting });
      }
      return lResult;
    }

    #endregion reading

    #region planning

    /// <summary>
    /// The dated plans of the model's weeks, repeated by aKind up to and including aUntil: every aEvery weeks,
    /// on every weekday (Monday to Friday), or monthly on the same weekday of the month.
    /// </summary>
    public static List<DatedPlanModel> RepeatDatedPlans(AddShiftsModel aModel, ShiftRepeatKind aKind, int aEvery, DateTime aUntil)
    {
      DateTime lMonday = aModel.WeekMonday.Date;
      int lWeeks = Math.Max(1, aModel.Weeks);
      List<DatedPlanModel> lBase = new List<DatedPlanModel>();
      for (int w = 0; w < lWeeks; w++)
        foreach (DayPlanModel lPlan in aModel.DayPlans)
          foreach (int lDay in lPlan.Days.Where(d => d >= 1 && d <= 7).Distinct())
            lBase.Add(new DatedPlanModel { Date = lMonday.AddDays(w * 7 + lDay - 1), Blocks = lPlan.Blocks });
      lBase = lBase.OrderBy(p => p.Date).ToList();
      List<DatedPlanModel> lResult = new List<DatedPlanModel>();
      if (lBase.Count == 0) return lResult;
      DateTime lUntil = aUntil.Date;

      switch (aKind)
      {
        case ShiftRepeatKind.WeekdaysDaily:
          for (DateTime lDate = lBase[0].Date; lDate <= lUntil; lDate = lDate.AddDays(1))
          {
            if (IsoDay(lDate) > 5) continue;
            // A weekday takes its own day plan where there is one, else the first.
            DayPlanModel lPlan = aModel.DayPlans.FirstOrDefault(p => p.Days.Contains(IsoDay(lDate))) ?? aModel.DayPlans[0];
            lResult.Add(new DatedPlanModel { Date = lDate, Blocks = lPlan.Blocks });
          }
          break;
        case ShiftRepeatKind.MonthlySameWeekday:
          foreach (DatedPlanModel lPlan in lBase)
          {
            int lNth = (lPlan.Date.Day - 1) / 7;
            for (int m = 0; ; m++)
            {
              DateTime lFirst = new DateTime(lPlan.Date.Year, lPlan.Date.Month, 1).AddMonths(m);
              if (lFirst > lUntil) break;
              DateTime lDate = lFirst.AddDays(((int)lPlan.Date.DayOfWeek - (int)lFirst.DayOfWeek + 7) % 7 + lNth * 7);
              // A fifth weekday that the month lacks is left out.
              if (lDate.Month != lFirst.Month || lDate > lUntil) continue;
              lResult.Add(new DatedPlanModel { Date = lDate, Blocks = lPlan.Blocks });
            }
          }
          break;
        default:
          int lStep = lWeeks * 7 * Math.Max(1, aEvery);
          for (int k = 0; ; k++)
          {
            List<DatedPlanModel> lCopies = lBase.Select(p => new DatedPlanModel { Date = p.Date.AddDays(k * lStep), Blocks = p.Blocks })
              .Where(p => p.Date <= lUntil).ToList();
            if (lCopies.Count == 0) break;
            lResult.AddRange(lCopies);
          }
          break;
      }
      return lResult.OrderBy(p => p.Date).ToList();
    }

    /// <summary>Every break must lie within the shift and end after it starts.</summary>
    public static bool BreaksInsideShift(DateTime aStart, DateTime aEnd, List<ValueTuple<DateTime, DateTime>> aBreaks)
    {
      if (aBreaks == null) return true;
      return aBreaks.All(b => b.Item1 >= aStart && b.Item2 <= aEnd && b.Item2 > b.Item1);
    }

    /// <summary>
    /// Writes the dated plans for one employee. Days with an approved absence are skipped when aSkipAbsence is set;
    /// days where the employee already works are skipped, replaced or doubled according to aMode. With aDryRun
    /// nothing is written and only the counts are returned.
    /// </summary>
    public AddShiftsResult AddShifts(int aEmpId, int aOwnerId, List<DatedPlanModel> aPlans, AddShiftsConflictMode aMode,
      string aByName, bool aSkipAbsence, bool aDryRun)
    {
      AddShiftsResult lResult = new AddShiftsResult();
      if (aPlans == null || aPlans.Count == 0) return lResult;
      DateTime lFrom = aPlans.Min(p => p.Date).Date;
      DateTime lTo = aPlans.Max(p => p.Date).Date.AddDays(1);
      StaffScheduleData lFeed = GetFeed(lFrom, lTo, new List<int> { aEmpId });
      List<TaskAbsenceBand> lApproved = lFeed.Absences
        .Where(a => a.Status == (int)EmployeeAbsence.AbsenceStatusType.Approved).ToList();

      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlTransaction lTransaction = lConnection.BeginTransaction())
      {
        foreach (DatedPlanModel lPlan in aPlans.OrderBy(p => p.Date))
        {
          DateTime lDate = lPlan.Date.Date;
          if (aSkipAbsence && lApproved.Any(a => a.FromDate.Date <= lDate && a.ToDate.Date >= lDate))
          {
            lResult.AbsenceDaysSkipped += 1;
            continue;
          }
          bool lWorks = lPlan.Blocks.Any(b => !b.IsBreak && !b.IsMemo);
          List<StaffShiftBlockModel> lExisting = lFeed.Blocks.Where(b => !b.IsBreak && b.Start.Date == lDate).ToList();
          if (lWorks && lExisting.Count > 0)
          {
            if (aMode == AddShiftsConflictMode.Skip)
            {
              lResult.ConflictDaysSkipped += 1;
              continue;
            }
            if (aMode == AddShiftsConflictMode.Replace)
            {
              lResult.ShiftsReplaced += lExisting.Count;
              if (!aDryRun)
              {
                foreach (StaffShiftBlockModel lOld in lExisting)
                  DeleteShift(lConnection, lTransaction, lOld.Id);
              }
            }
            else
            {
              lResult.DoubleStaffedDays += 1;
            }
          }
          foreach (DayPlanBlockModel lBlock in lPlan.Blocks)
          {
            if (lBlock.IsMemo) lResult.MemosAdded += 1;
            else if (!lBlock.IsBreak) lResult.ShiftsAdded += 1;
            if (aDryRun) continue;
            int lType = lBlock.IsMemo ? TypeMemo : (lBlock.IsBreak ? TypeBreak : TypeShift);
            Insert(lConnection, lTransaction, aEmpId, aOwnerId, lDate + lBlock.Start, lDate + lBlock.End, lType,
              lBlock.IsBreak ? string.Empty : lBlock.Memo, !lBlock.IsBreak && !lBlock.IsMemo && lBlock.Bookable, aByName);
          }
        }
        if (aDryRun) lTransaction.Rollback();
        else lTransaction.Commit();
      }
      return lResult;
    }

    /// <summary>
    /// Copies the week starting aSourceMonday of the given employees to each target week: shifts, breaks and memos
    /// go along, days of an approved absence are skipped, existing shifts stay.
    /// </summary>
    public AddShiftsResult CopyWeeks(DateTime aSourceMonday, List<DateTime> aTargetMondays, List<int> aEmpIds, int aOwnerId,
      string aByName, bool aDryRun)
    {
      AddShiftsResult lTotal = new AddShiftsResult();
      StaffScheduleData lSource = GetWeek(aSourceMonday, aEmpIds);
      foreach (int lEmpId in aEmpIds)
      {
        List<StaffShiftBlockModel> lBlocks = lSource.Blocks.Concat(lSource.Memos).Where(b => b.EmployeeId == lEmpId).ToList();
        if (lBlocks.Count == 0) continue;
        foreach (DateTime lTarget in aTargetMondays)
        {
          int lShift = (lTarget.Date - aSourceMonday.Date).Days;
          List<DatedPlanModel> lPlans = lBlocks.GroupBy(b => b.Start.Date).Select(g => new DatedPlanModel
          {
            Date = g.Key.AddDays(lShift),
            Blocks = g.Select(b => new DayPlanBlockModel
            {
              IsBreak = b.IsBreak, IsMemo = b.IsMemo, Bookable = b.Bookable, Memo = b.Memo,
              Start = b.Start - g.Key, End = b.End - g.Key
            }).ToList()
          }).ToList();
          AddShiftsResult lResult = AddShifts(lEmpId, aOwnerId, lPlans, AddShiftsConflictMode.KeepBoth, aByName, true, aDryRun);
          lTotal.ShiftsAdded += lResult.ShiftsAdded;
          lTotal.MemosAdded += lResult.MemosAdded;
          lTotal.AbsenceDaysSkipped += lResult.AbsenceDaysSkipped;
          lTotal.DoubleStaffedDays += lResult.DoubleStaffedDays;
        }
      }
      return lTotal;
    }

    #endregion planning

    #region editing

    /// <summary>Changes a shift's times, memo and bookable flag and replaces its breaks with aBreaks.</summary>
    public void UpdateShift(int aScheduleId, DateTime aStart, DateTime aEnd, string aMemo, bool aBookable, string aByName,
      List<ValueTuple<DateTime, DateTime>> aBreaks)
    {
      ScheduleItem lShift = new ScheduleItem(ConnectedUser, aScheduleId);
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlTransaction lTransaction = lConnection.BeginTransaction())
      {
        DeleteBreaks(lConnection, lTransaction, lShift.EmployeeId, lShift.StartTime, lShift.StopTime);
        using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Employee.STSCHEDULE SET start_date = @start, stop_date = @stop, cal_note = @memo, bookable = @bookable, created_by = @by
WHERE schedule_id = @id", lConnection, lTransaction))
        {
          lCommand.Parameters.Add("@start", SqlDbType.DateTime).Value = aStart;
          lCommand.Parameters.Add("@stop", SqlDbType.DateTime).Value = aEnd;
          lCommand.Parameters.AddWithValue("@memo", aMemo ?? string.Empty);
          lCommand.Parameters.AddWithValue("@bookable", aBookable);
          lCommand.Parameters.AddWithValue("@by", aByName ?? string.Empty);
          lCommand.Parameters.AddWithValue("@id", aScheduleId);
          lCommand.ExecuteNonQuery();
        }
        foreach (ValueTuple<DateTime, DateTime> lBreak in aBreaks ?? new List<ValueTuple<DateTime, DateTime>>())
          Insert(lConnection, lTransaction, lShift.EmployeeId, lShift.OwnerId, lBreak.Item1, lBreak.Item2, TypeBreak, string.Empty, false, aByName);
        lTransaction.Commit();
      }
    }

    /// <summary>Deletes a shift together with the breaks that lie within it.</summary>
    public void DeleteShift(int aScheduleId)
    {
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlTransaction lTransaction = lConnection.BeginTransaction())
      {
        DeleteShift(lConnection, lTransaction, aScheduleId);
        lTransaction.Commit();
      }
    }

    /// <summary>
    /// Changes the times or memo of, or deletes, the employee's shifts from FromDate through ToDate on the chosen
    /// days. Shifts on days of an approved absence are left alone; shifts made by a roster pattern become
    /// exceptions of it. A dry run only counts.
    /// </summary>
    public BulkEditResult BulkEdit(BulkEditModel aModel, string aByName)
    {
      BulkEditResult lResult = new BulkEditResult();
      StaffScheduleData lFeed = GetFeed(aModel.FromDate.Date, aModel.ToDate.Date.AddDays(1), new List<int> { aModel.EmployeeId });
      List<TaskAbsenceBand> lApproved = lFeed.Absences
        .Where(a => a.Status == (int)EmployeeAbsence.AbsenceStatusType.Approved).ToList();
      List<StaffShiftBlockModel> lShifts = lFeed.Blocks
        .Where(b => !b.IsBreak && (aModel.Days.Count == 0 || aModel.Days.Contains(IsoDay(b.Start)))).ToList();

      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlTransaction lTransaction = lConnection.BeginTransaction())
      {
        foreach (StaffShiftBlockModel lShift in lShifts)
        {
          DateTime lDate = lShift.Start.Date;
          if (lApproved.Any(a => a.FromDate.Date <= lDate && a.ToDate.Date >= lDate))
          {
            lResult.AbsenceSkipped += 1;
            continue;
          }
          lResult.Matched += 1;
          if (lShift.PatternId > 0) lResult.Exceptions += 1;
          if (aModel.DryRun) continue;
          if (lShift.PatternId > 0) MarkException(lConnection, lTransaction, lShift);

          if (aModel.Action == BulkEditAction.Delete)
          {
            DeleteShift(lConnection, lTransaction, lShift.Id);
            lResult.Deleted += 1;
            continue;
          }
          DateTime lStart = lShift.Start;
          DateTime lEnd = lShift.End;
          string lMemo = lShift.Memo;
          if (aModel.Action == BulkEditAction.ChangeTimes)
          {
            if (aModel.NewStart.HasValue) lStart = lDate + aModel.NewStart.Value;
            if (aModel.NewEnd.HasValue) lEnd = lDate + aModel.NewEnd.Value;
          }
          else
          {
            lMemo = aModel.NewMemo ?? string.Empty;
          }
          using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Employee.STSCHEDULE SET start_date = @start, stop_date = @stop, cal_note = @memo, created_by = @by, pattern_id = NULL
WHERE schedule_id = @id", lConnection, lTransaction))
          {
            lCommand.Parameters.Add("@start", SqlDbType.DateTime).Value = lStart;
            lCommand.Parameters.Add("@stop", SqlDbType.DateTime).Value = lEnd;
            lCommand.Parameters.AddWithValue("@memo", lMemo ?? string.Empty);
            lCommand.Parameters.AddWithValue("@by", aByName ?? string.Empty);
            lCommand.Parameters.AddWithValue("@id", lShift.Id);
            lCommand.ExecuteNonQuery();
          }
          lResult.Changed += 1;
        }
        lTransaction.Commit();
      }
      return lResult;
    }

    #endregion editing

    #region writing

    private static void Insert(SqlConnection aConnection, SqlTransaction aTransaction, int aEmpId, int aOwnerId, DateTime aStart,
      DateTime aStop, int aType, string aMemo, bool aBookable, string aByName)
    {
      using (SqlCommand lCommand = new SqlCommand(@"
INSERT INTO Employee.STSCHEDULE (start_date, stop_date, description, cal_note, created_by, emp_id, schedule_type, owner_id, bookable)
VALUES (@start, @stop, '', @memo, @by, @emp, @type, @owner, @bookable)", aConnection, aTransaction))
      {
        lCommand.Parameters.Add("@start", SqlDbType.DateTime).Value = aStart;
        lCommand.Parameters.Add("@stop", SqlDbType.DateTime).Value = aStop;
        lCommand.Parameters.AddWithValue("@memo", aMemo ?? string.Empty);
        lCommand.Parameters.AddWithValue("@by", aByName ?? string.Empty);
        lCommand.Parameters.AddWithValue("@emp", aEmpId);
        lCommand.Parameters.AddWithValue("@type", aType);
        lCommand.Parameters.AddWithValue("@owner", aOwnerId);
        lCommand.Parameters.AddWithValue("@bookable", aBookable);
        lCommand.ExecuteNonQuery();
      }
    }

    private static void DeleteShift(SqlConnection aConnection, SqlTransaction aTransaction, int aScheduleId)
    {
      int lEmpId = 0;
      DateTime? lStart = null, lStop = null;
      using (SqlCommand lCommand = new SqlCommand("SELECT emp_id, start_date, stop_date FROM Employee.STSCHEDULE WHERE schedule_id = @id", aConnection, aTransaction))
      {
        lCommand.Parameters.AddWithValue("@id", aScheduleId);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          if (lReader.Read() && !lReader.IsDBNull(0) && !lReader.IsDBNull(1) && !lReader.IsDBNull(2))
          {
            lEmpId = lReader.GetInt32(0);
            lStart = lReader.GetDateTime(1);
            lStop = lReader.GetDateTime(2);
          }
        }
      }
      if (lStart.HasValue) DeleteBreaks(aConnection, aTransaction, lEmpId, lStart.Value, lStop.Value);
      using (SqlCommand lCommand = new SqlCommand("DELETE FROM Employee.STSCHEDULE WHERE schedule_id = @id", aConnection, aTransaction))
      {
        lCommand.Parameters.AddWithValue("@id", aScheduleId);
        lCommand.ExecuteNonQuery();
      }
    }

    private static void DeleteBreaks(SqlConnection aConnection, SqlTransaction aTransaction, int aEmpId, DateTime aStart, DateTime aStop)
    {
      using (SqlCommand lCommand = new SqlCommand(@"
DELETE FROM Employee.STSCHEDULE WHERE emp_id = @emp AND schedule_type = @type AND start_date >= @start AND stop_date <= @stop", aConnection, aTransaction))
      {
        lCommand.Parameters.AddWithValue("@emp", aEmpId);
        lCommand.Parameters.AddWithValue("@type", TypeBreak);
        lCommand.Parameters.Add("@start", SqlDbType.DateTime).Value = aStart;
        lCommand.Parameters.Add("@stop", SqlDbType.DateTime).Value = aStop;
        lCommand.ExecuteNonQuery();
      }
    }

    /// <summary>A pattern shift that is edited by hand marks its date as an exception, so the pattern does not make it again.</summary>
    private static void MarkException(SqlConnection aConnection, SqlTransaction aTransaction, StaffShiftBlockModel aShift)
    {
      using (SqlCommand lCommand = new SqlCommand(@"
IF NOT EXISTS (SELECT 1 FROM Employee.STROSTEREXCEPTION WHERE pattern_id = @pattern AND exc_date = @date)
  INSERT INTO Employee.STROSTEREXCEPTION (pattern_id, emp_id, exc_date) VALUES (@pattern, @emp, @date)", aConnection, aTransaction))
      {
        lCommand.Parameters.AddWithValue("@pattern", aShift.PatternId);
        lCommand.Parameters.AddWithValue("@emp", aShift.EmployeeId);
        lCommand.Parameters.Add("@date", SqlDbType.Date).Value = aShift.Start.Date;
        lCommand.ExecuteNonQuery();
      }
    }

    #endregion writing
  }
}
