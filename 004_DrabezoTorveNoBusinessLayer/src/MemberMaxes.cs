using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.BusinessLayer.Coach.Domain;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>
  ///   A resolved 1-rep-max row, as the API and the app deal in it.
  /// </summary>
  public class MemberMax
  {
    public int MaxId { get; set; }
    public int ExerciseId { get; set; }
    public string ExerciseDescription { get; set; } = "";
    public decimal ValueKg { get; set; }
    public string Source { get; set; } = "";
    public decimal? BasedOnWeight { get; set; }
    public decimal? BasedOnReps { get; set; }
    public int? SessionId { get; set; }
    public DateTime AchievedOn { get; set; }
    public bool EnteredByMember { get; set; }
    public int? EnteredByEmpId { get; set; }
    /// <summary>
    ///   The value this one beat, or null when it is the first entry for the exercise.
    /// </summary>
    public decimal? PreviousValueKg { get; set; }
  }

  /// <summary>
  ///   The 1-rep maxima the club holds per member.
  ///   One row per exercise - the member's current max.
  /// </summary>
  public class MemberMaxes : BusinessObject
  {
    /// <summary>Saved by a coach or the member themselves.</summary>
    public const string Tested = "tested";
    /// <summary>Derived out of a logged session.</summary>
    public const string Estimated = "estimated";

    /// <summary>
    /// Upper bound a tested value may take in AddTested; zero or less is also refused there.
    /// </summary>
    public const decimal MaxValueKg = 1000m;
    /// <summary>
    /// Highest repetition count EstimateOneRm accepts; a set of 13 or more reps gives no estimate.
    /// </summary>
    public const int MaxRepsForEstimate = 12;

    public MemberMaxes(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
    }

    /// <summary>
    ///   Estimated one-rep max from a repetition maximum, by the Epley formula:
    ///   weight * (1 + reps / 30).
    ///   Null when the inputs cannot give a meaningful estimate - no weight lifted, or
    ///   not a whole number of repetitions between 1 and 12.
    /// </summary>
    public static decimal? EstimateOneRm(decimal? aWeightKg,
                                         decimal? aReps)
    {
      // A zero or negative weight, or a missing weight or rep count, gives null rather than a 0 kg
      // max.
      if (!aWeightKg.HasValue || !aReps.HasValue || aWeightKg.Value <= 0m)
        return null;

      decimal vReps = aReps.Value;
      // Epley is for a handful of repetitions; 20 reps at 30 kg is not a bench press max.
      if (vReps != Math.Floor(vReps) || vReps < 1m || vReps > MaxRepsForEstimate)
        return null;

      // A single repetition is already the max, so only the rounding applies: 100 kg × 1 stays 100
      // kg.
      if (vReps == 1m)
        return Math.Round(aWeightKg.Value, 2);

      // Example: 100 kg × 5 reps gives 100 × (1 + 5/30) = 116.67 kg.
      return Math.Round(aWeightKg.Value * (1m + vReps / 30m), 2, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    ///   Turn a planned percentage of a member's 1-rep max into the weight they lift.
    ///   The result is reduced to the plate increment of the club's unit (§12) - lifting
    ///   12.37 kg out of a plate pile is not something anybody does.
    /// </summary>
    public static decimal ResolvePercent(decimal aMaxKg,
                                         decimal aPercent,
                                         decimal aStep,
                                         string aClubWeightUnit)
    {
      // Example: 120 kg at 75 % gives 90 kg before any unit change or rounding.
      decimal vRaw = aMaxKg * aPercent / 100m;

      // The step is expressed in the club's unit; the maxima are stored in kilograms.
      decimal vRawInUnit = UnitRules.NormalizeClubWeightUnit(aClubWeightUnit) == "lbs"
                         ? vRaw / 0.45359237m
                         : vRaw;

      // A zero or negative step means no plate rounding; the value is only rounded to two
      // decimals.
      if (aStep <= 0m)
        return Math.Round(vRawInUnit, 2);

      // Example: 90 kg in a lbs club is 198.42 lbs; with a 5 lbs step that is 39.68 steps, rounded
      // to 40, giving 200 lbs.
      decimal vRounded = Math.Round(vRawInUnit / aStep, MidpointRounding.AwayFromZero) * aStep;
      // Never below one plate, never 0.
      return Math.Max(aStep, vRounded);
    }

    /// <summary>
    ///   The current 1RM for every exercise result the member logged or is tested on,
    ///   keyed by exercise id.
    /// </summary>
    public Dictionary<int, MemberMax> GetCurrent(int aMemberId)
    {
      try
      {
        using (SqlConnection vConnection = ConnectedUser.GetConnection())
        {
          // ToDictionary throws on a repeated exercise id, so the data layer must return at most
          // one current row per exercise.
          return DLWorkoutMax.GetCurrent(vConnection, aMemberId)
                             .Select(Map)
                             .ToDictionary(m => m.ExerciseId);
        }
      }
      catch (SqlException vException) when (vException.Number == 208)   // migration not yet deployed
      {
        return new Dictionary<int, MemberMax>();
      }
    }

    /// <summary>
    ///   The 1RM history of one exercise, or of all exercises when none is given, as the data layer returns it.
    /// </summary>
    public List<MemberMax> GetHistory(int aMemberId,
                                      int? aExerciseId = null)
    {
      try
      {
        using (SqlConnection vConnection = ConnectedUser.GetConnection())
        {
          return DLWorkoutMax.GetHistory(vConnection, aMemberId, aExerciseId)
                             .Select(Map)
                             .ToList();
        }
      }
      catch (SqlException vException) when (vException.Number == 208)
      {
        // Table doesn't exist yet - the migration hasn't been deployed. No history.
        return new List<MemberMax>();
      }
    }

    /// <summary>
    ///   A tested 1RM, saved by a coach or entered by the member in the app.
    /// </summary>
    public MemberMax AddTested(int aMemberId,
                               int aOwnerId,
                               int aExerciseId,
                               decimal aValueKg,
                               int? aEmpId,
                               bool aByMember,
                               DateTime? aAchievedOn = null)
    {
      // The check runs before the exercise is loaded or anything is written, so an out-of-range
      // value leaves no row.
      if (aValueKg <= 0m || aValueKg > MaxValueKg)
        throw new ArgumentOutOfRangeException(nameof(aValueKg));

      Exercise vExercise = new Exercise(ConnectedUser, aExerciseId);
      DateTime vNow = ConnectedUser.Now;
      // Only a date before today (and not before 2000) is kept; a missing date, today or a
      // date ahead of today lands on the current moment.
      DateTime vAchievedOn = aAchievedOn.HasValue && aAchievedOn.Value.Year >= 2000
                           && aAchievedOn.Value.Date < vNow.Date
                           ? aAchievedOn.Value
                           : vNow;

      // The current maxima are read before the insert so the result can report the value this
      // entry replaced.
      Dictionary<int, MemberMax> vCurrent = GetCurrent(aMemberId);

      DLWorkoutMaxRow vRow = new DLWorkoutMaxRow
      {
        MemberId = aMemberId,
        ExerciseId = aExerciseId,
        ExerciseDescription = Truncate(vExercise.Description ?? "", 100),
        ValueKg = Math.Round(aValueKg, 2),
        Source = Tested,
        AchievedOn = vAchievedOn,
        EnteredByEmpId = aEmpId,
        EnteredByMember = aByMember,
      };

      using (SqlConnection vConnection = ConnectedUser.GetConnection())
      {
        vRow.MaxId = DLWorkoutMax.Insert(vConnection, vRow, aOwnerId);
        MemberMax vResult = Map(vRow);
        // PreviousValueKg is whatever was current before, even when the tested value is lower; a
        // tested entry is not held to "never lowered".
        vResult.PreviousValueKg = vCurrent.TryGetValue(aExerciseId, out MemberMax vPrevious)
                                ? vPrevious.ValueKg : (decimal?)null;
        return vResult;
      }
    }

    /// <summary>
    ///   The exercises this member has a 1RM for, keyed by exercise id.
    /// </summary>
    public List<KeyValuePair<int, string>> GetMemberExercises(int aMemberId)
    {
      using (SqlConnection vConnection = ConnectedUser.GetConnection())
        return DLWorkoutMax.GetMemberExercises(vConnection, aMemberId);
    }

    /// <summary>
    ///   Remove a 1RM entry entered by mistake.
    /// </summary>
    public bool Delete(int aMemberId,
                       int aMaxId)
    {
      using (SqlConnection vConnection = ConnectedUser.GetConnection())
        return DLWorkoutMax.Delete(vConnection, aMemberId, aMaxId);
    }

    /// <summary>
    ///   Look at a just-logged session and raise the member's 1RM where the estimate out of
    ///   the weight lifted beats it (§3, REQ-75.8).
    ///   One row per exercise, at most - several sets of the same exercise describe one
    ///   estimate. Errors are logged and swallowed so an estimate problem never breaks the
    ///   log flow.
    /// </summary>
    /// <remarks>
    ///   The estimate applies to straight repetitions (reps × kg). Timed or distanced sets
    ///   describe endurance, not strength, and are left out.
    /// </remarks>
    public List<MemberMax> UpdateFromSession(int aMemberId,
                                             int aOwnerId,
                                             WorkoutSession aSession)
    {
      List<MemberMax> vChanged = new List<MemberMax>();
      try
      {
        Dictionary<int, (decimal value, WorkoutSessionSet source)> vEstimates
          = new Dictionary<int, (decimal, WorkoutSessionSet)>();

        foreach (WorkoutSessionSet vSet in aSession.Sets)
        {
          // Only completed sets tied to an exercise can feed an estimate.
          if (!vSet.Done || !vSet.ExerciseId.HasValue)
            continue;
          if (string.Equals(vSet.PlannedType, "W", StringComparison.OrdinalIgnoreCase))
            continue;                          // the warm-up does not count
          if (!string.Equals(vSet.RepUnit, "reps", StringComparison.OrdinalIgnoreCase))
            continue;                          // Epley wants repetitions
          // Sets in any other weight unit are skipped, because the maxima are stored in kilograms.
          if (!string.Equals(vSet.WeightUnit, "kg", StringComparison.OrdinalIgnoreCase))
            continue;

          decimal? vEstimate = EstimateOneRm(vSet.ActualWeight, vSet.ActualNumber);
          if (!vEstimate.HasValue)
            continue;

          // Across several sets of one exercise only the highest estimate is kept, with the set it
          // came from.
          if (!vEstimates.TryGetValue(vSet.ExerciseId.Value, out var vBest) || vEstimate.Value > vBest.value)
            vEstimates[vSet.ExerciseId.Value] = (vEstimate.Value, vSet);
        }

        if (vEstimates.Count == 0)
          return vChanged;

        // Read after the estimates are built so sessions with nothing to estimate never touch the
        // database.
        Dictionary<int, MemberMax> vCurrent = GetCurrent(aMemberId);

        using (SqlConnection vConnection = ConnectedUser.GetConnection())
        {
          foreach (var vPair in vEstimates)
          {
            vCurrent.TryGetValue(vPair.Key, out MemberMax vKnown);
            decimal? vKnownValue = vKnown == null ? (decimal?)null : vKnown.ValueKg;
            // An estimate equal to the current max is not saved, so repeating the same lift adds
            // no duplicate rows.
            if (vKnownValue.HasValue && vPair.Value.value <= vKnownValue.Value)
              continue;                        // never lowered (§3)

            // Never date a max at or before the current max - when the app backfilled a
            // workout under an old date, the 1RM progression must stay in order (REQ-75.10).
            DateTime vAchievedAt = aSession.EndedOn ?? ConnectedUser.Now;
            // Example: current max dated 10:00:00 and a session ending 09:30 gives the new max
            // 10:00:01.
            if (vKnown != null && vKnown.AchievedOn >= vAchievedAt)
              vAchievedAt = vKnown.AchievedOn.AddSeconds(1);

            DLWorkoutMaxRow vRow = new DLWorkoutMaxRow
            {
              MemberId = aMemberId,
              ExerciseId = vPair.Key,
              ExerciseDescription = Truncate(vPair.Value.source.ExerciseDescription ?? "", 100),
              ValueKg = Math.Min(vPair.Value.value, 99999999.99m),
              Source = Estimated,
              BasedOnWeight = vPair.Value.source.ActualWeight,
              BasedOnReps = vPair.Value.source.ActualNumber,
              SessionId = aSession.SessionId,
              AchievedOn = vAchievedAt,
            };
            vRow.MaxId = DLWorkoutMax.Insert(vConnection, vRow, aOwnerId);

            MemberMax vResult = Map(vRow);
            vResult.PreviousValueKg = vKnownValue;
            vChanged.Add(vResult);
          }
        }
      }
      catch (Exception vException)
      {
        // Rows inserted before the failure stay in the database, but the returned list is empty
        // because the exception leaves vChanged unreturned until here.
        InsertLoggingError(vException, nameof(UpdateFromSession), $"member {aMemberId} session {aSession?.SessionId}");
      }
      return vChanged;
    }

    private static MemberMax Map(DLWorkoutMaxRow aRow)
    {
      return new MemberMax
      {
        MaxId = aRow.MaxId,
        ExerciseId = aRow.ExerciseId,
        ExerciseDescription = aRow.ExerciseDescription,
        ValueKg = aRow.ValueKg,
        Source = aRow.Source,
        BasedOnWeight = aRow.BasedOnWeight,
        BasedOnReps = aRow.BasedOnReps,
        SessionId = aRow.SessionId,
        AchievedOn = aRow.AchievedOn,
        EnteredByMember = aRow.EnteredByMember,
        EnteredByEmpId = aRow.EnteredByEmpId,
      };
    }
  }
}
