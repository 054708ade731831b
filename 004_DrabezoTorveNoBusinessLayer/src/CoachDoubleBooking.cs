using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>
  /// Detects trainers that are planned in two calendar items at the same time.
  /// The check is switched on by a club parameter; the current <see cref="Mode"/>
  /// decides whether a clash is refused, skipped or allowed.
  /// </summary>
  public class CoachDoubleBooking : BusinessObject
  {
    /// <summary>
    /// Club parameter that turns the check on. <c>1</c> on, anything else off.
    /// </summary>
    public const string Parameter = "planner_no_double_coach";

    /// <summary>
    /// How many days back a lesson may start and still be looked at for an overlap.
    /// </summary>
    private const int LookBackDays = 7;

    /// <summary>
    /// Dates listed on one line. More become "en nog N".
    /// </summary>
    private const int DatesShown = 10;

    /// <summary>
    /// The mode set by the innermost open <see cref="Override"/> scope of the current
    /// asynchronous flow; the default mode when no scope is open.
    /// </summary>
    public static CoachClashMode Mode
    {
      // With no scope open the value is null, so the default of CoachClashMode is returned.
      get { return sMode.Value.GetValueOrDefault(); }
    }

    /// <summary>
    /// Whether this employee may plan a trainer into two places at once.
    /// </summary>
    public static bool MayOverride(Employee aEmployee)
    {
      // Both rights are needed; a null employee may never override.
      return aEmployee != null && aEmployee.AllowPlannerUpdate && aEmployee.AllowPlannerSettings;
    }

    /// <summary>
    /// Opens a scope in which <see cref="Mode"/> is <paramref name="aMode"/>. An employee who
    /// may not override gets <see cref="CoachClashMode.Refuse"/> instead of
    /// <see cref="CoachClashMode.Allow"/>. Disposing the scope restores the previous mode.
    /// </summary>
    public static IDisposable Override(Employee aBy, CoachClashMode aMode)
    {
      if (aMode == CoachClashMode.Allow && !MayOverride(aBy))
      {
        // Allow is downgraded to Refuse, not Skip, so an unauthorised caller still gets the clash
        // reported.
        aMode = CoachClashMode.Refuse;
      }
      return new ModeScope(aMode);
    }

    public CoachDoubleBooking(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
    }

    /// <summary>
    /// Whether the check is on in this club, read from the database every time.
    /// </summary>
    public bool IsOn
    {
      // A missing or null value counts as off; surrounding spaces are ignored, so " 1 " is on.
      get { return (ConnectedUser.Parameters.GetParameterValueFromDatabase(Parameter, 0) ?? string.Empty).Trim() == "1"; }
    }

    /// <summary>
    /// Switches the check on or off in the database.
    /// </summary>
    public void SetOn(bool aOn, string aEmployee)
    {
      ConnectedUser.Parameters.SetParameterValueInDatabase(Parameter, aOn ? "1" : "0", aEmployee);
    }

    /// <summary>
    /// Refuses a single booking of a trainer that clashes with another calendar item.
    /// </summary>
    public void EnsureFree(int aEmployeeId, DateTime aStart, DateTime aStop, int aCalendarItemId)
    {
      EnsureFree(
        new List<CoachPlan> { new CoachPlan(aEmployeeId, aStart, aStop, aCalendarItemId) },
        false);
    }

    /// <summary>
    /// Refuses the booking if any of its plans clashes with another calendar item.
    /// The first clash is reported, together with the number of other clashes.
    /// </summary>
    /// <param name="aWithDate">
    /// Whether the date of the clashing lesson is named in the message. Left at null it is
    /// named when the plans fall on more than one day.
    /// </param>
    public void EnsureFree(IReadOnlyCollection<CoachPlan> aPlans, bool? aWithDate = null)
    {
      // In Allow mode nothing is read from the database at all.
      if (CoachDoubleBooking.Mode == CoachClashMode.Allow) return;

      // Plans without an employee, or with Stop not after Start, are dropped before checking.
      List<CoachPlan> lPlans = Valid(aPlans);
      List<(CoachPlan Plan, CoachClash Clash)> lClashes = Clashes(lPlans);
      if (lClashes.Count == 0) return;

      CoachClash lFirst = lClashes[0].Clash;
      // Clashes built from an earlier plan of the same selection carry no name, so it is looked up
      // here.
      if (lFirst.Who.Length == 0) FillName(lFirst);

      // Plans on 3 and 4 March name the date; plans all on one day do not.
      bool lWithDate = aWithDate ?? lPlans.Select(p => p.Start.Date).Distinct().Count() > 1;
      string lMessage = Message(lFirst, lWithDate);
      if (lClashes.Count > 1)
      {
        // With 4 clashes the message adds that 3 others clash too.
        lMessage += " " + Text("msgNsetCoachClashesMore", "Nog {0} andere botsen ook.", (lClashes.Count - 1).ToString());
      }

      throw new BLException(ReturnCodes.EmployeeAlreadyPlanned, lMessage)
      {
        Detail = new CoachClashDetail(lPlans.Count, lClashes.Select(c => c.Plan.Start), false)
      };
    }

    /// <summary>
    /// Checks the plans of a series. In Allow mode nothing is checked; in Skip mode the start
    /// dates of the clashing plans are returned; otherwise a clash is refused.
    /// </summary>
    public HashSet<DateTime> SeriesCheck(IReadOnlyCollection<CoachPlan> aPlans)
    {
      HashSet<DateTime> lSkipped = new HashSet<DateTime>();
      // Read once so the whole check runs under one mode even if a scope closes meanwhile.
      CoachClashMode lMode = CoachDoubleBooking.Mode;
      if (lMode == CoachClashMode.Allow) return lSkipped;

      List<CoachPlan> lPlans = Valid(aPlans);
      List<(CoachPlan Plan, CoachClash Clash)> lClashes = Clashes(lPlans);
      if (lClashes.Count == 0) return lSkipped;

      if (lMode == CoachClashMode.Skip)
      {
        // Plans with the same start collapse into one entry, since the set holds start times.
        foreach (var lClash in lClashes) lSkipped.Add(lClash.Plan.Start);
        return lSkipped;
      }

      throw SeriesRefusal(lPlans.Count, lClashes.Select(c => c.Plan.Start), lClashes[0].Clash);
    }

    /// <summary>
    /// Builds the exception a series is refused with. A single planned lesson names the
    /// clash itself; more lessons list the clashing dates.
    /// </summary>
    public BLException SeriesRefusal(int aPlanned, IEnumerable<DateTime> aStarts, CoachClash aFirst)
    {
      List<DateTime> lStarts = (aStarts ?? Array.Empty<DateTime>()).ToList();

      string lMessage;
      // Only one planned lesson names the clash itself; with no first clash the date list is used
      // even then.
      if (aPlanned <= 1 && aFirst != null)
      {
        // Fills the name on the caller's object, which is changed in place.
        if (aFirst.Who.Length == 0) FillName(aFirst);
        lMessage = Message(aFirst, true);
      }
      else
      {
        lMessage = RepeatMessage(aPlanned, lStarts);
      }

      return new BLException(ReturnCodes.EmployeeAlreadyPlanned, lMessage)
      {
        Detail = new CoachClashDetail(aPlanned, lStarts, true)
      };
    }

    /// <summary>
    /// Says how many lessons of a series clash, and on which dates.
    /// </summary>
    public string RepeatMessage(int aPlanned, IReadOnlyCollection<DateTime> aStarts)
    {
      // Several clashes on one day give one date, listed oldest first.
      List<DateTime> lDays = aStarts.Select(d => d.Date).Distinct().OrderBy(d => d).ToList();
      // Within one year dates show as 03/04; across years as 03/04/2025.
      bool lOneYear = lDays.Select(d => d.Year).Distinct().Count() <= 1;
      string lDates = string.Join(", ", lDays.Take(DatesShown).Select(d => d.ToString(lOneYear ? "dd'/'MM" : "dd/MM/yyyy")));
      // With 13 clashing days, 10 are listed and "en nog 3" is appended.
      if (lDays.Count > DatesShown) lDates += " " + Text("lblNsetAndMoreDates", "en nog {0}", (lDays.Count - DatesShown).ToString());

      // The total is never below the number of clashes, so "5 van de 3" cannot appear.
      int lTotal = Math.Max(aPlanned, aStarts.Count);
      // The count is of clash starts, not of distinct days, so two clashes on one day still count
      // as two.
      return aStarts.Count == 1 ? Text("msgNsetRepeatCoachClashOne", "1 van de {0} lessen botst: {1}.", lTotal.ToString(), lDates) : Text("msgNsetRepeatCoachClash", "{0} van de {1} lessen botsen: {2}.", aStarts.Count.ToString(), lTotal.ToString(), lDates);
    }

    /// <summary>
    /// The clashes themselves: each plan paired with the calendar item it overlaps, or with
    /// an earlier plan of the same selection that it overlaps.
    /// </summary>
    /// <returns>
    /// Empty when there is no clash, and also when the check is off.
    /// </returns>
    public List<(CoachPlan Plan, CoachClash Clash)> Clashes(IReadOnlyCollection<CoachPlan> aPlans)
    {
      var lResult = new List<(CoachPlan, CoachClash)>();
      List<CoachPlan> lPlans = Valid(aPlans);
      if (lPlans.Count == 0) return lResult;

      // Only ids above zero are ignored, so new items without an id never hide a real item.
      HashSet<int> lIgnore = new HashSet<int>(lPlans.Where(p => p.CalendarItemId > 0).Select(p => p.CalendarItemId));
      foreach (var lByEmployee in lPlans.GroupBy(p => p.EmployeeId))
      {
        // One query per employee covers the span from that employee's first start to last stop.
        List<CoachClash> lExisting = Read(
          lByEmployee.Key,
          lByEmployee.Min(p => p.Start),
          lByEmployee.Max(p => p.Stop),
          true,
          out bool lOn);

        // The check being off makes the whole result empty, also dropping clashes found for
        // earlier employees.
        if (!lOn) return new List<(CoachPlan, CoachClash)>();

        // The calendar items being planned themselves are no clash.
        lExisting.RemoveAll(c => lIgnore.Contains(c.CalendarItemId));

        // Ordering by start lets each plan be compared only with plans before it, so a pair is
        // reported once, on the later plan.
        List<CoachPlan> lOrdered = lByEmployee.OrderBy(p => p.Start).ToList();
        for (int i = 0; i < lOrdered.Count; i++)
        {
          CoachPlan lPlan = lOrdered[i];
          // Overlap is strict: a lesson ending at 10:00 does not clash with one starting at 10:00.
          CoachClash lClash = lExisting.FirstOrDefault(c => c.Start < lPlan.Stop && lPlan.Start < c.Stop);
          if (lClash == null)
          {
            // An earlier plan of the same selection that overlaps this one is a clash too.
            CoachPlan lEarlier = lOrdered.Take(i).LastOrDefault(
              o => o.Start < lPlan.Stop && lPlan.Start < o.Stop);
            // The nearest earlier overlapping plan is taken; it has no name or calendar filled in.
            if (lEarlier != null)
            {
              lClash = new CoachClash
              {
                CalendarItemId = lEarlier.CalendarItemId,
                EmployeeId = lPlan.EmployeeId,
                Start = lEarlier.Start,
                Stop = lEarlier.Stop,
                Description = lEarlier.Description
              };
            }
          }
          if (lClash != null) lResult.Add((lPlan, lClash));
        }
      }

      return lResult;
    }

    private static List<CoachPlan> Valid(IReadOnlyCollection<CoachPlan> aPlans)
    {
      // A null collection is treated as empty.
      return (aPlans ?? Array.Empty<CoachPlan>()).Where(p => p != null && p.EmployeeId > 0 && p.Stop > p.Start).ToList();
    }

    /// <summary>
    /// The ids of the calendar items in a period whose trainer is also planned in another
    /// calendar item at the same time, optionally limited to some calendar groups.
    /// Empty when the check is off.
    /// </summary>
    public HashSet<int> DoubleBooked(DateTime aFrom, DateTime aTo, IEnumerable<int> aGroupIds = null)
    {
      HashSet<int> lResult = new HashSet<int>();

      // An empty group list would give an invalid IN () clause.
      List<int> lGroupIds = aGroupIds == null ? null : aGroupIds.Where(g => g > 0).Distinct().ToList();
      // A given list without any positive id returns nothing rather than every group.
      if (lGroupIds != null && lGroupIds.Count == 0) return lResult;

      // The ids are ints, so joining them into the SQL text cannot inject quotes.
      string lGroupFilter = lGroupIds == null ? string.Empty : " AND a.cal_group_id IN (" + string.Join(",", lGroupIds) + ")";

      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      {
        using (SqlCommand lCommand = new SqlCommand(
          $@"
IF EXISTS (SELECT 1 FROM General.STPARAMETER WHERE name = @param AND owner_id = 0 AND LTRIM(RTRIM(value)) = '1')
SELECT a.cal_id
FROM Planner.STCALENDAR a
WHERE a.cal_emp_id > 0 AND a.stop_date > @from AND a.start_date < @to AND a.stop_date > a.start_date
  AND ISNULL(a.cancelled, 0) = 0 AND a.deleted IS NULL{lGroupFilter}
  AND EXISTS (SELECT 1 FROM Planner.STCALENDAR b
              JOIN Planner.STCALENDARGROUP gb ON gb.cal_group_id = b.cal_group_id AND gb.deleted IS NULL
              WHERE b.cal_emp_id = a.cal_emp_id AND b.cal_id <> a.cal_id
                AND b.start_date > DATEADD(DAY, -{LookBackDays}, a.start_date) AND b.start_date < a.stop_date AND b.stop_date > a.start_date
                AND b.stop_date > b.start_date AND ISNULL(b.cancelled, 0) = 0 AND b.deleted IS NULL);",
          lConnection))
        {
          // The parameter is tested inside the query so the check and the read take one round
          // trip.
          lCommand.CommandTimeout = 30;
          lCommand.Parameters.AddWithValue("@param", Parameter);
          lCommand.Parameters.AddWithValue("@from", aFrom);
          lCommand.Parameters.AddWithValue("@to", aTo);
          using (SqlDataReader lReader = lCommand.ExecuteReader())
          {
            // When the club parameter is not 1 the IF skips the SELECT and no result set is
            // returned, so there are no fields.
            if (lReader.FieldCount == 0) return lResult;

            while (lReader.Read()) lResult.Add(lReader.GetInt32(0));
          }
        }
      }

      return lResult;
    }

    /// <summary>
    /// The message for a booking refused as <see cref="ReturnCodes.EmployeeAlreadyPlanned"/>,
    /// with or without the date of the clashing lesson.
    /// </summary>
    public string Message(CoachClash aClash, bool aWithDate)
    {
      if (!aWithDate)
      {
        return Text("msgNsetCoachPlanned", "{0} staat al ingepland in {1} van {2} tot {3}.",
            aClash.Who, aClash.Where, aClash.Start.ToString("HH':'mm"), aClash.Stop.ToString("HH':'mm"));
      }

      return Text("msgNsetCoachPlannedOn", "{0} staat op {1} al ingepland in {2} van {3} tot {4}.",
          aClash.Who, aClash.Start.ToString("dd/MM/yyyy"), aClash.Where, aClash.Start.ToString("HH':'mm"), aClash.Stop.ToString("HH':'mm"));
    }

    /// <summary>
    /// The existing double bookings from a date on, as pairs of overlapping calendar items
    /// of the same trainer, capped at <paramref name="aMax"/> rows.
    /// <paramref name="aTotal"/> is the number of pairs without the cap.
    /// </summary>
    public List<(CoachClash A, CoachClash B)> Existing(DateTime aFrom, int aMax, out int aTotal)
    {
      List<(CoachClash A, CoachClash B)> lResult = new List<(CoachClash A, CoachClash B)>();
      aTotal = 0;

      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      {
        using (SqlCommand lCommand = new SqlCommand(
          $@"
SELECT TOP (@max) a.cal_id, a.cal_emp_id, ISNULL(e.firstname, ''), LTRIM(RTRIM(ISNULL(e.firstname, '') + ' ' + ISNULL(e.name, ''))),
       a.start_date, a.stop_date, ISNULL(a.cal_description, ''), ISNULL(ga.cal_group_description, ''), ISNULL(ga.owner_id, 0),
       b.cal_id, b.start_date, b.stop_date, ISNULL(b.cal_description, ''), ISNULL(gb.cal_group_description, ''), ISNULL(gb.owner_id, 0),
       COUNT(*) OVER ()
FROM Planner.STCALENDAR a
JOIN Planner.STCALENDARGROUP ga ON ga.cal_group_id = a.cal_group_id AND ga.deleted IS NULL
JOIN Planner.STCALENDAR b ON b.cal_emp_id = a.cal_emp_id AND b.cal_id <> a.cal_id
     AND b.start_date >= a.start_date AND b.start_date < a.stop_date AND (b.start_date > a.start_date OR b.cal_id > a.cal_id)
     AND ISNULL(b.cancelled, 0) = 0 AND b.deleted IS NULL
JOIN Planner.STCALENDARGROUP gb ON gb.cal_group_id = b.cal_group_id AND gb.deleted IS NULL
LEFT JOIN Employee.STEMP e ON e.emp_id = a.cal_emp_id
WHERE a.cal_emp_id > 0 AND a.start_date >= @from AND a.stop_date > a.start_date AND b.stop_date > b.start_date
  AND ISNULL(a.cancelled, 0) = 0 AND a.deleted IS NULL
ORDER BY a.start_date, b.start_date;",
          lConnection))
        {
          // This query scans all items from a date on, so it is given a longer timeout than the
          // other queries.
          lCommand.CommandTimeout = 60;
          // TOP needs at least 1; a cap of 0 or less still returns one row.
          lCommand.Parameters.AddWithValue("@max", Math.Max(1, aMax));
          lCommand.Parameters.AddWithValue("@from", aFrom);
          using (SqlDataReader lReader = lCommand.ExecuteReader())
          {
            while (lReader.Read())
            {
              CoachClash lA = new CoachClash
              {
                CalendarItemId = lReader.GetInt32(0),
                EmployeeId = lReader.GetInt32(1),
                FirstName = lReader.GetString(2),
                FullName = lReader.GetString(3),
                Start = lReader.GetDateTime(4),
                Stop = lReader.GetDateTime(5),
                Description = lReader.GetString(6),
                CalendarName = lReader.GetString(7),
                OwnerId = lReader.GetInt32(8)
              };
              CoachClash lB = new CoachClash
              {
                CalendarItemId = lReader.GetInt32(9),
                EmployeeId = lA.EmployeeId,
                FirstName = lA.FirstName,
                FullName = lA.FullName,
                Start = lReader.GetDateTime(10),
                Stop = lReader.GetDateTime(11),
                Description = lReader.GetString(12),
                CalendarName = lReader.GetString(13),
                OwnerId = lReader.GetInt32(14)
              };
              // Every row carries the same window count, so the last read value is the total
              // before the cap; with no rows it stays 0.
              aTotal = lReader.GetInt32(15);
              lResult.Add((lA, lB));
            }
          }
        }
      }

      return lResult;
    }

    /// <summary>
    /// The calendar items of one employee that overlap the given span.
    /// </summary>
    /// <remarks>
    /// Items that start up to <see cref="LookBackDays"/> days before the span are looked at too.
    /// <paramref name="aOn"/> is false when <paramref name="aOnlyWhenOn"/> is set and the check
    /// is off in this club.
    /// </remarks>
    private List<CoachClash> Read(int aEmployeeId, DateTime aFrom, DateTime aTo, bool aOnlyWhenOn, out bool aOn)
    {
      List<CoachClash> lResult = new List<CoachClash>();

      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      {
        using (SqlCommand lCommand = new SqlCommand(
          @"
IF @check = 0 OR EXISTS (SELECT 1 FROM General.STPARAMETER WHERE name = @param AND owner_id = 0 AND LTRIM(RTRIM(value)) = '1')
SELECT c.cal_id, ISNULL(e.firstname, ''), LTRIM(RTRIM(ISNULL(e.firstname, '') + ' ' + ISNULL(e.name, ''))), c.start_date, c.stop_date,
       ISNULL(c.cal_description, ''), ISNULL(g.cal_group_description, ''), ISNULL(g.owner_id, 0)
FROM Planner.STCALENDAR c
JOIN Planner.STCALENDARGROUP g ON g.cal_group_id = c.cal_group_id AND g.deleted IS NULL
LEFT JOIN Employee.STEMP e ON e.emp_id = c.cal_emp_id
WHERE c.cal_emp_id = @emp AND c.start_date > @look_back AND c.start_date < @to AND c.stop_date > @from
  AND ISNULL(c.cancelled, 0) = 0 AND c.deleted IS NULL
ORDER BY c.start_date;",
          lConnection))
        {
          lCommand.CommandTimeout = 30;
          lCommand.Parameters.AddWithValue("@check", aOnlyWhenOn ? 1 : 0);
          lCommand.Parameters.AddWithValue("@param", Parameter);
          lCommand.Parameters.AddWithValue("@emp", aEmployeeId);
          lCommand.Parameters.AddWithValue("@from", aFrom);
          lCommand.Parameters.AddWithValue("@to", aTo);
          // A lesson starting up to 7 days before the span may still run into it; earlier starts
          // are not looked at.
          lCommand.Parameters.AddWithValue("@look_back", aFrom.AddDays(-LookBackDays));
          using (SqlDataReader lReader = lCommand.ExecuteReader())
          {
            // No field means the IF skipped the SELECT because the check is off; with @check 0 the
            // SELECT always runs.
            aOn = lReader.FieldCount > 0;
            while (lReader.Read())
            {
              lResult.Add(new CoachClash
              {
                CalendarItemId = lReader.GetInt32(0),
                EmployeeId = aEmployeeId,
                FirstName = lReader.GetString(1),
                FullName = lReader.GetString(2),
                Start = lReader.GetDateTime(3),
                Stop = lReader.GetDateTime(4),
                Description = lReader.GetString(5),
                CalendarName = lReader.GetString(6),
                OwnerId = lReader.GetInt32(7)
              });
            }
          }
        }
      }

      return lResult;
    }

    private void FillName(CoachClash aClash)
    {
      // An unknown employee leaves both names empty.
      Employee lEmployee = ConnectedUser.Employees.FindById(aClash.EmployeeId);
      aClash.FirstName = lEmployee?.FirstName ?? string.Empty;
      aClash.FullName = lEmployee?.FullName ?? string.Empty;
    }

    private string Text(string aKey, string aFallback, params string[] aArgs)
    {
      string lText = Translate(aKey, ConnectedUser.CultureId);
      // A missing translation, or one that just echoes the key, falls back to the Dutch text.
      if (string.IsNullOrWhiteSpace(lText) || string.Equals(lText, aKey, StringComparison.OrdinalIgnoreCase)) lText = aFallback;
      // The texts are format strings, so the number of arguments must cover every placeholder.
      return string.Format(lText, aArgs.Cast<object>().ToArray());
    }

    /// <summary>
    /// The mode of the innermost open scope, per asynchronous flow.
    /// </summary>
    private static readonly System.Threading.AsyncLocal<CoachClashMode?> sMode =
      new System.Threading.AsyncLocal<CoachClashMode?>();

    private sealed class ModeScope : IDisposable
    {
      private readonly CoachClashMode? mPrevious;
      private bool mDisposed;

      public ModeScope(CoachClashMode aMode)
      {
        // The previous value is kept so nested scopes unwind back to the outer mode, or to none.
        mPrevious = sMode.Value;
        // AsyncLocal keeps the mode within this asynchronous flow; other requests do not see it.
        sMode.Value = aMode;
      }

      public void Dispose()
      {
        // A second Dispose must not restore again, or it would overwrite a mode set after the
        // first.
        if (mDisposed) return;
        mDisposed = true;
        sMode.Value = mPrevious;
      }
    }
  }
}
