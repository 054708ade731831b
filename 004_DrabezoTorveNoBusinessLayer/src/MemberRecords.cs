/*
 * Keeps each member's personal records per exercise and metric in a table reached through typed
 * table adapters. RecomputeForSession groups a session's done, non-warm-up sets by exercise, sorts
 * them into metrics through ClassifyMetric and takes the session's best per metric. It then
 * compares that best with the stored row by IsImprovement, inserts or updates rows, and saves them
 * all in one Update call. Both GetByMemberId and RecomputeForSession map rows to MemberRecord and
 * pass the result through FillRecordReps, which reads the source session's set rows to add
 * repetitions and the per-side flag. MemberRecord formats value, unit and change for display,
 * treating bestTimeSec as the one metric where lower is better.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>
  ///   A member's personal record for one exercise and metric (REQ-75.3).
  /// </summary>
  public class MemberRecord
  {
    public int RecordId { get; set; }
    public int ExerciseId { get; set; }
    public string ExerciseDescription { get; set; } = "";
    public string Metric { get; set; } = "";
    public decimal Value { get; set; }
    /// <summary>The repetitions behind a weight record, null when they are not known.</summary>
    public decimal? Reps { get; set; }
    public decimal? PreviousValue { get; set; }
    public DateTime AchievedOn { get; set; }
    public int? SessionId { get; set; }
    /// <summary>
    ///   The record was set per side (one arm/leg at a time) (REQ-75.3).
    /// </summary>
    public bool PerSide { get; set; }

    /// <summary>
    ///   The unit the metric is measured in.
    /// </summary>
    public string Unit
    {
      get
      {
        // The metric strings are the ones ClassifyMetric produces; any other metric gives an empty
        // unit.
        switch (Metric)
        {
          case "maxWeightKg": return "kg";
          case "maxReps":     return "reps";
          case "bestTimeSec":
          case "longestHoldSec": return "s";
          case "bestDistanceM":  return "m";
          default: return "";
        }
      }
    }

    /// <summary>
    ///   The record value, formatted for display in the record's unit.
    /// </summary>
    public string DisplayValue
    {
      get
      {
        switch (Metric)
        {
          case "maxWeightKg": return FormatNumber(Value) + " kg";
          case "maxReps":     return FormatNumber(Value) + " reps";
          // Times are shown as minutes:seconds, and the hold time is formatted the same way.
          case "bestTimeSec": return FormatClock(Value);
          case "longestHoldSec": return FormatClock(Value);
          case "bestDistanceM":  return FormatNumber(Value) + " m";
          default: return FormatNumber(Value);
        }
      }
    }

    /// <summary>
    ///   How much the record moved (signed, same unit), or null when there is no previous value.
    /// </summary>
    public string Delta
    {
      get
      {
        if (!PreviousValue.HasValue)
          return null;

        // For bestTimeSec a lower value is better, so the delta is previous minus current:
        // previous 300, now 280 gives +20 s. Every other metric subtracts the other way round, so
        // a gain is positive too.
        decimal vDelta = Metric == "bestTimeSec"
                       ? PreviousValue.Value - Value
                       : Value - PreviousValue.Value;
        // An unchanged value yields null, the same as having no previous value.
        if (vDelta == 0m)
          return null;

        string vSign = vDelta > 0m ? "+" : "−";
        decimal vAbs = Math.Abs(vDelta);
        switch (Metric)
        {
          case "maxWeightKg": return vSign + FormatNumber(vAbs) + " kg";
          case "maxReps":     return vSign + FormatNumber(vAbs) + " reps";
          case "bestTimeSec":
          // Time deltas are shown as plain seconds, not in the clock format used by DisplayValue.
          case "longestHoldSec": return vSign + FormatNumber(vAbs) + " s";
          case "bestDistanceM":  return vSign + FormatNumber(vAbs) + " m";
          default: return vSign + FormatNumber(vAbs);
        }
      }
    }

    /// <summary>
    /// A whole value prints without decimals; otherwise the "0.##" format keeps at most two
    /// decimals.
    /// </summary>
    private static string FormatNumber(decimal aValue)
    {
      // Strip trailing zeros: 100 → "100", 62.5 → "62.5".
      return aValue == Math.Floor(aValue) ? aValue.ToString("0") : aValue.ToString("0.##");
    }

    private static string FormatClock(decimal aSeconds)
    {
      // Math.Round on a decimal rounds halves to even, so 90.5 s becomes 90 and shows as "1:30".
      // Minutes are not carried into hours: 3725 s shows as "62:05".
      int vSeconds = (int)Math.Round(aSeconds);
      return $"{vSeconds / 60}:{vSeconds % 60:00}";
    }
  }

  /// <summary>
  ///   BL class for member records — derived view over logged datasource data (REQ-75.3).
  /// </summary>
  public class MemberRecords : BusinessObject
  {
    public MemberRecords(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
    }

    /// <summary>
    ///   All records of a member, newest achievement first.
    /// </summary>
    public List<MemberRecord> GetByMemberId(int aMemberId)
    {
      DLFitnessTableAdapters.STMEMBERRECORDTableAdapter vTableAdapter = TableAdapters.MemberRecordTableAdapter;
      using (vTableAdapter)
      {
        DLFitness.STMEMBERRECORDDataTable vTable = vTableAdapter.GetDataByMemberId(aMemberId);
        List<MemberRecord> vResult = new List<MemberRecord>();
        foreach (DLFitness.STMEMBERRECORDRow vRow in vTable.Rows)
        {
          // Rows marked Deleted are skipped, since their column values cannot be read normally.
          if (vRow.RowState != System.Data.DataRowState.Deleted)
            vResult.Add(MapRow(vRow));
        }
        // The repetitions behind each weight record, and whether it was set per side (REQ-75.3).
        FillRecordReps(vResult);
        // Sorting happens after FillRecordReps, so the reps and per-side values are already filled
        // in on the returned list.
        return vResult.OrderByDescending(r => r.AchievedOn).ToList();
      }
    }

    /// <summary>
    ///   Source session of each record in aRecords, so per-side records (REQ-75.3) can be read
    ///   off the session rows they were set in. Weight records also take the repetitions they
    ///   were passed with — a weight alone says nothing about the effort behind it.
    /// </summary>
    private void FillRecordReps(List<MemberRecord> aRecords)
    {
      // Only weight and reps records with a known session are looked up. Time, hold and distance
      // records keep Reps null and PerSide false.
      var vBySession = aRecords
                     .Where(r => (r.Metric == "maxWeightKg" || r.Metric == "maxReps") && r.SessionId.HasValue)
                     .GroupBy(r => r.SessionId.Value)
                     .ToList();
      if (vBySession.Count == 0)
        return;

      HashSet<(int session, int sequence, int set)> vPerSideKeys;
      // The per-side keys (session, exercise sequence, set) for all involved sessions come in one
      // call. Any SqlException leaves an empty set, so no record is flagged per side.
      try
      {
        using (SqlConnection vSideConnection = ConnectedUser.GetConnection())
          vPerSideKeys = DLWorkoutPerSide.GetSessionSets(vSideConnection,
            vBySession.Select(g => g.Key));
      }
      catch (SqlException)   // migration not yet deployed — nothing is per side
      {
        vPerSideKeys = new HashSet<(int, int, int)>();
      }

      DLFitnessTableAdapters.STWORKOUTSESSIONSETTableAdapter vSetAdapter = TableAdapters.WorkoutSessionSetTableAdapter;
      using (vSetAdapter)
      {
        foreach (var vGroup in vBySession)
        {
          // One query per session; every record of that session is matched against the same loaded
          // set rows.
          DLFitness.STWORKOUTSESSIONSETDataTable vSets = vSetAdapter.GetDataBySessionId(vGroup.Key);
          foreach (MemberRecord vRecord in vGroup)
          {
            decimal? vReps = null;                  // the most repetitions at the record weight
            bool vPerSide = false;
            foreach (DLFitness.STWORKOUTSESSIONSETRow vSet in vSets.Rows)
            {
              if (vSet.RowState == System.Data.DataRowState.Deleted || !vSet.done)
                continue;
              if (vSet.Isexercise_idNull() || vSet.exercise_id != vRecord.ExerciseId || vSet.Isactual_numberNull())
                continue;
              bool vSetPerSide = vPerSideKeys.Contains((vSet.session_id, vSet.exercise_sequence_no, vSet.set_no));
              // A reps record is per side when any done set of the exercise with exactly the
              // record count was per side.
              if (vRecord.Metric == "maxReps")
              {
                if (vSet.actual_number == vRecord.Value)
                  vPerSide |= vSetPerSide;
              }
              else if (!vSet.Isactual_weightNull() && vSet.actual_weight == vRecord.Value
                   && (!vReps.HasValue || vSet.actual_number > vReps.Value))
              {
                // A weight record takes the highest reps among sets lifted at exactly the record
                // weight, and its per-side flag follows that set. For example, sets 100×3 and
                // 100×5 give Reps 5.
                vReps = vSet.actual_number;
                vPerSide = vSetPerSide;
              }
            }
            // Reps are kept only for weight records; for a maxReps record the value itself is the
            // count.
            if (vRecord.Metric == "maxWeightKg")
              vRecord.Reps = vReps;
            vRecord.PerSide = vPerSide;
          }
        }
      }
    }

    // Time best is the lowest value, every other metric the highest.
    private static bool IsImprovement(string aMetric,
                                      decimal aCandidate,
                                      decimal? aCurrent)
    {
      // With no stored value, any candidate counts as a new record.
      if (!aCurrent.HasValue)
        return true;
      return aMetric == "bestTimeSec" ? aCandidate < aCurrent.Value : aCandidate > aCurrent.Value;
    }

    /// <summary>
    ///   Re-compute the member's records from the exercise rows of a (just ended) session
    ///   (REQ-75.3). Returns the records that improved (or were set new).
    /// </summary>
    public List<MemberRecord> RecomputeForSession(int aMemberId,
                                                  int aOwnerId,
                                                  WorkoutSession aSession)
    {
      List<DLFitness.STMEMBERRECORDRow> vChanged = new List<DLFitness.STMEMBERRECORDRow>();
      // This query is lazy; it runs when the loop below enumerates it, after the member's records
      // are loaded.
      IEnumerable<IGrouping<int, WorkoutSessionSet>> vByExercise = aSession
        .Sets.Where(s => s.Done && s.ExerciseId.HasValue &&
            !string.Equals(s.PlannedType, "W", StringComparison.OrdinalIgnoreCase))   // the warm-up does not count (REQ-75.7)
        .GroupBy(s => s.ExerciseId.Value);

      using (DLFitnessTableAdapters.STMEMBERRECORDTableAdapter vTableAdapter = TableAdapters.MemberRecordTableAdapter)
      {
        DLFitness.STMEMBERRECORDDataTable vRecords = vTableAdapter.GetDataByMemberId(aMemberId);
        foreach (IGrouping<int, WorkoutSessionSet> vExerciseGroup in vByExercise)
        {
          int vExerciseId = vExerciseGroup.Key;
          // The description comes from the group's first set.
          string vDescription = vExerciseGroup.First().ExerciseDescription;
          // Sets of one exercise can fall into several metrics when their units differ, and each
          // metric gets its own record.
          foreach (IGrouping<string, WorkoutSessionSet> vMetricGroup
            in vExerciseGroup.GroupBy(s => ClassifyMetric(s.RepUnit, s.WeightUnit)))
          {
            string vMetric = vMetricGroup.Key;
            if (vMetric == null)
              continue;                                                 // unknown combination — no record
            decimal? vBest = null;
            foreach (WorkoutSessionSet vSet in vMetricGroup)
            {
              decimal? vValue;
              switch (vMetric)
              {
                case "maxWeightKg":    vValue = vSet.ActualWeight; break;
                case "maxReps":        vValue = vSet.ActualNumber; break;
                // With a min/km weight unit, the weight field holds pace, so 5.5 min/km is stored
                // as 330 seconds per kilometre.
                case "bestTimeSec":    vValue = vSet.ActualWeight * 60m; break;     // time per distance
                case "longestHoldSec": vValue = ToSeconds(vSet.ActualNumber, vSet.RepUnit); break;
                case "bestDistanceM":  vValue = ToMeters(vSet.ActualNumber, vSet.RepUnit); break;
                default: vValue = null; break;
              }
              // Missing, zero or negative values never set a record.
              if (!vValue.HasValue || vValue.Value <= 0m)
                continue;
              // Keeps the lowest value for bestTimeSec and the highest for the other metrics; a
              // tie keeps the earlier set.
              if (vBest.HasValue && (vMetric == "bestTimeSec" ? vValue.Value >= vBest.Value : vValue.Value <= vBest.Value))
                continue;
              vBest = vValue;
            }
            if (!vBest.HasValue)
              continue;

            // Linear search of the member's loaded records for the first live row with the same
            // exercise and metric.
            DLFitness.STMEMBERRECORDRow vExisting = null;
            foreach (DLFitness.STMEMBERRECORDRow vRecord in vRecords.Rows)
            {
              if (vRecord.RowState != System.Data.DataRowState.Deleted
                  && vRecord.exercise_id == vExerciseId && vRecord.metric == vMetric)
              {
                vExisting = vRecord;
                break;
              }
            }

            decimal? vExistingValue = vExisting == null ? (decimal?)null : vExisting.value;
            // Only a strict improvement over the stored value touches the table.
            if (!IsImprovement(vMetric, vBest.Value, vExistingValue))
              continue;

            if (vExisting == null)
            {
              DLFitness.STMEMBERRECORDRow vRow = vRecords.NewSTMEMBERRECORDRow();
              vRow.member_id = aMemberId;
              vRow.exercise_id = vExerciseId;
              vRow.exercise_description = Truncate(vDescription, 100);
              vRow.metric = vMetric;
              vRow.value = vBest.Value;
              // A first record has no previous value, so its Delta is null.
              vRow.Setprevious_valueNull();
              vRow.achieved_on = aSession.EndedOn ?? ConnectedUser.Now;
              vRow.session_id = aSession.SessionId;
              vRow.owner_id = aOwnerId;
              vRow.created_on = ConnectedUser.Now;
              vRecords.AddSTMEMBERRECORDRow(vRow);
              vChanged.Add(vRow);
            }
            else
            {
              // The replaced value moves to previous_value, which Delta later uses to show the
              // gain.
              vExisting.previous_value = vExisting.value;
              vExisting.value = vBest.Value;
              vExisting.exercise_description = Truncate(vDescription, 100);
              // The achievement date is the session end, or the current moment when the session
              // has no end time.
              vExisting.achieved_on = aSession.EndedOn ?? ConnectedUser.Now;
              vExisting.session_id = aSession.SessionId;
              vExisting.last_modified_on = ConnectedUser.Now;
              vChanged.Add(vExisting);
            }
          }
        }
        // All inserts and updates are saved together in one adapter Update, and only when at least
        // one row changed.
        if (vChanged.Count > 0)
          vTableAdapter.Update(vRecords);
        // The records that were set or improved in this session.
        List<MemberRecord> vAllRecords =
          vChanged.Select(MapRow).ToList();
        // Adds reps and per-side flags to the changed records from this session's sets before
        // returning them.
        FillRecordReps(vAllRecords);
        return vAllRecords;
      }
    }

    // A logged result classified into a metric slot, or null if the combination has no record (REQ-75.5).
    private static string ClassifyMetric(string aRepUnit,
                                         string aWeightUnit)
    {
      // Repetitions with a kg weight count as maxWeightKg; repetitions with any other weight unit,
      // or none, count as maxReps.
      if (string.Equals(aRepUnit, "reps", StringComparison.OrdinalIgnoreCase))
        return string.Equals(aWeightUnit, "kg", StringComparison.OrdinalIgnoreCase) ? "maxWeightKg" : "maxReps";
      // "max time", "s" and "min" all count as a hold.
      if (string.Equals(aRepUnit, "max time", StringComparison.OrdinalIgnoreCase)
          || string.Equals(aRepUnit, "s", StringComparison.OrdinalIgnoreCase)
          || string.Equals(aRepUnit, "min", StringComparison.OrdinalIgnoreCase))
        return "longestHoldSec";
      // A distance with a min/km weight unit is a timed run (bestTimeSec); any other distance is
      // bestDistanceM.
      if (string.Equals(aRepUnit, "km", StringComparison.OrdinalIgnoreCase)
          || string.Equals(aRepUnit, "m", StringComparison.OrdinalIgnoreCase))
        return string.Equals(aWeightUnit, "min/km", StringComparison.OrdinalIgnoreCase) ? "bestTimeSec" : "bestDistanceM";
      // Any other rep unit has no record, and RecomputeForSession skips those sets.
      return null;
    }

    /// <summary>
    /// Kilometres are multiplied by 1000 (2.5 km gives 2500 m); any other unit is taken as metres
    /// unchanged.
    /// </summary>
    private static decimal? ToMeters(decimal? aValue,
                                     string aRepUnit) =>
      aValue.HasValue ? string.Equals(aRepUnit, "km", StringComparison.OrdinalIgnoreCase)
                      ? aValue.Value * 1000m : aValue.Value
                      : (decimal?)null;

    /// <summary>
    /// Minutes are multiplied by 60 (1.5 min gives 90 s); any other unit is taken as seconds
    /// unchanged.
    /// </summary>
    private static decimal? ToSeconds(decimal? aValue,
                                      string aRepUnit) =>
      aValue.HasValue ? string.Equals(aRepUnit, "min", StringComparison.OrdinalIgnoreCase)
                      ? aValue.Value * 60m : aValue.Value
                      : (decimal?)null;

    /// <summary>
    /// Nullable columns are checked with their Is...Null methods before being read. Reps and
    /// PerSide stay at their defaults until FillRecordReps sets them.
    /// </summary>
    private static MemberRecord MapRow(DLFitness.STMEMBERRECORDRow aRow)
    {
      MemberRecord vResult = new MemberRecord
      {
        RecordId = aRow.record_id,
        ExerciseId = aRow.exercise_id,
        ExerciseDescription = aRow.exercise_description,
        Metric = aRow.metric,
        Value = aRow.value,
        PreviousValue = aRow.Isprevious_valueNull() ? (decimal?)null : aRow.previous_value,
        AchievedOn = aRow.achieved_on,
        SessionId = aRow.Issession_idNull() ? (int?)null : aRow.session_id,
      };
      return vResult;
    }
  }
}
