/*
 * Reads a member's finished sets of exercises from the workout session tables and turns the flat
 * joined rows into per-session objects holding their sets. Get returns the recent sessions for one
 * exercise, newest first. GetLast returns, for each of several exercises, only the latest
 * session's sets, keyed by exercise id. Both read rows in SQL order and start a new session object
 * when the key changes or is first seen, then append one set per row. Nullable text columns are
 * replaced in SQL by the same defaults the set class uses, so the reader can call GetString
 * without null checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>
  /// One workout session as seen from one exercise: date, workout and day labels, and only that
  /// exercise's done sets, in the order the queries return them.
  /// </summary>
  public class ExerciseHistorySession
  {
    public int SessionId { get; set; }
    public DateTime Date { get; set; }
    public string Workout { get; set; } = "";
    public string Day { get; set; } = "";
    public List<ExerciseHistorySet> Sets { get; set; } = new List<ExerciseHistorySet>();
  }

  /// <summary>
  /// One done set of an exercise; values mirror the set columns after the queries' ISNULL
  /// fallbacks.
  /// </summary>
  public class ExerciseHistorySet
  {
    public int SetNo { get; set; }
    public string Type { get; set; } = "N";
    /// <summary>
    /// Null when actual_number is null in the database; the same goes for Weight.
    /// </summary>
    public decimal? Number { get; set; }
    public string RepUnit { get; set; } = "reps";
    public decimal? Weight { get; set; }
    public string WeightUnit { get; set; } = "kg";
    public bool PerSide { get; set; }
  }

  public static class ExerciseHistory
  {
    /// <summary>Returns up to aTopSessions of the member's most recent completed workouts containing this exercise, each with the exercise's sets.</summary>
    public static List<ExerciseHistorySession> Get( ConnectedUser aConnectedUser, int aMemberId, int aExerciseId, int aTopSessions = 20 )
    {
      // Stays empty when no completed session has a done set of the exercise.
      List<ExerciseHistorySession> items = new List<ExerciseHistorySession>();
      using ( SqlConnection conn = aConnectedUser.GetConnection() )
      {
        using ( SqlCommand cmd = new SqlCommand(
          "\n"
          + "SELECT s.session_id, s.started_on, ISNULL(s.scheme_description, N''), ISNULL(s.day_description, N''),\n"
          + "       ss.set_no, ISNULL(ss.planned_type, N'N'), ss.actual_number, ISNULL(ss.rep_unit, N'reps'), ss.actual_weight,\n"
          + "       ISNULL(ss.weight_unit, N'kg'), ISNULL(ss.per_side, 0)\n"
          + "FROM (SELECT TOP (@top) s0.session_id\n"
          + "      FROM Fitness.STWORKOUTSESSION s0\n"
          + "      WHERE s0.member_id = @member_id AND s0.status = 'COMPLETED'\n"
          + "        AND EXISTS (SELECT 1 FROM Fitness.STWORKOUTSESSIONSET x WHERE x.session_id = s0.session_id AND x.exercise_id = @exercise_id AND x.done = 1)\n"
          + "      ORDER BY s0.started_on DESC, s0.session_id DESC) t\n"
          + "JOIN Fitness.STWORKOUTSESSION s ON s.session_id = t.session_id\n"
          + "JOIN Fitness.STWORKOUTSESSIONSET ss ON ss.session_id = s.session_id AND ss.exercise_id = @exercise_id AND ss.done = 1\n"
          + "ORDER BY s.started_on DESC, s.session_id DESC, ss.exercise_sequence_no, ss.set_no", conn ) )
        {
          // The member, exercise and cap are sent as parameters, so only the value of @top changes
          // the TOP clause.
          cmd.Parameters.AddWithValue( "@member_id", aMemberId );
          cmd.Parameters.AddWithValue( "@exercise_id", aExerciseId );
          // Clamps the session cap to 1..100, so 0 or a negative becomes 1 and 250 becomes 100.
          cmd.Parameters.AddWithValue( "@top", Math.Max( 1, Math.Min( 100, aTopSessions ) ) );
          using ( SqlDataReader dr = cmd.ExecuteReader() )
          {
            // Grouping relies on the ORDER BY keeping all rows of one session next to each other,
            // newest session first; within a session sets follow exercise_sequence_no, then
            // set_no.
            ExerciseHistorySession current = null;
            while ( dr.Read() )
            {
              int sessionId = dr.GetInt32( 0 );
              // A change of session_id from the previous row means a new session; its date and
              // labels are taken from that first row only.
              if ( current == null || current.SessionId != sessionId )
              {
                current = new ExerciseHistorySession { SessionId = sessionId, Date = dr.GetDateTime( 1 ), Workout = dr.GetString( 2 ), Day = dr.GetString( 3 ) };
                items.Add( current );
              }
              current.Sets.Add( new ExerciseHistorySet
              {
                SetNo = dr.GetInt32( 4 ),
                Type = dr.GetString( 5 ),
                Number = dr.IsDBNull( 6 ) ? (decimal?)null : dr.GetDecimal( 6 ),
                RepUnit = dr.GetString( 7 ),
                Weight = dr.IsDBNull( 8 ) ? (decimal?)null : dr.GetDecimal( 8 ),
                WeightUnit = dr.GetString( 9 ),
                PerSide = Convert.ToBoolean( dr.GetValue( 10 ) )
              } );
            }
          }
        }
      }
      return items;
    }

    /// <summary>For each exercise in aExerciseIds, the member's single most recent completed set group of that exercise (one ExerciseHistorySession per exercise with that session's sets). Exercises never performed get no entry.</summary>
    public static Dictionary<int, ExerciseHistorySession> GetLast( ConnectedUser aConnectedUser, int aMemberId, IEnumerable<int> aExerciseIds )
    {
      Dictionary<int, ExerciseHistorySession> pLast = new Dictionary<int, ExerciseHistorySession>();
      // Drops ids of zero or below and duplicates, and keeps at most the first 50, so {7, 7, -1,
      // 3} becomes [7, 3].
      List<int> pIds = ( aExerciseIds ?? Array.Empty<int>() ).Where( pI => pI > 0 ).Distinct().Take( 50 ).ToList();
      if ( pIds.Count == 0 )
      {
        // Returns without touching the database when no usable id is left.
        return pLast;
      }

      // Builds one placeholder per id by position, so two ids give "@e0,@e1"; the loop below binds
      // the same names.
      string pInList = string.Join( ",", pIds.Select( ( _, pI ) => "@e" + pI ) );
      // ROW_NUMBER ranks each exercise's done rows by session date, then id, newest first, and rn
      // = 1 keeps one row per exercise, so t holds one session per exercise before the sets of
      // that session are joined back.
      string pCommandText =
        "\n"
        + "SELECT t.exercise_id, s.session_id, s.started_on, ISNULL(s.scheme_description, N''), ISNULL(s.day_description, N''),\n"
        + "       ss.set_no, ISNULL(ss.planned_type, N'N'), ss.actual_number, ISNULL(ss.rep_unit, N'reps'), ss.actual_weight,\n"
        + "       ISNULL(ss.weight_unit, N'kg'), ISNULL(ss.per_side, 0)\n"
        + "FROM (SELECT x.exercise_id, MAX(x.session_id) AS session_id\n"
        + "      FROM (SELECT ss0.exercise_id, s0.session_id,\n"
        + "                   ROW_NUMBER() OVER (PARTITION BY ss0.exercise_id ORDER BY s0.started_on DESC, s0.session_id DESC) AS rn\n"
        + "            FROM Fitness.STWORKOUTSESSION s0\n"
        + "            JOIN Fitness.STWORKOUTSESSIONSET ss0 ON ss0.session_id = s0.session_id AND ss0.done = 1\n"
        + "            WHERE s0.member_id = @member_id AND s0.status = 'COMPLETED' AND ss0.exercise_id IN ("
        + pInList
        + ")) x\n"
        + "      WHERE x.rn = 1\n"
        + "      GROUP BY x.exercise_id) t\n"
        + "JOIN Fitness.STWORKOUTSESSION s ON s.session_id = t.session_id\n"
        + "JOIN Fitness.STWORKOUTSESSIONSET ss ON ss.session_id = s.session_id AND ss.exercise_id = t.exercise_id AND ss.done = 1\n"
        + "ORDER BY t.exercise_id, ss.exercise_sequence_no, ss.set_no";
      using ( SqlConnection conn = aConnectedUser.GetConnection() )
      using ( SqlCommand cmd = new SqlCommand( pCommandText, conn ) )
      {
        cmd.Parameters.AddWithValue( "@member_id", aMemberId );
        for ( int pI = 0; pI < pIds.Count; pI++ )
        {
          cmd.Parameters.AddWithValue( "@e" + pI, pIds[ pI ] );
        }
        using ( SqlDataReader dr = cmd.ExecuteReader() )
        {
          while ( dr.Read() )
          {
            int exerciseId = dr.GetInt32( 0 );
            // The first row for an exercise creates its entry from that row's session columns;
            // later rows only add sets. An exercise never done has no rows, so it gets no key.
            if ( !pLast.TryGetValue( exerciseId, out ExerciseHistorySession pSession ) )
            {
              pSession = new ExerciseHistorySession
              {
                SessionId = dr.GetInt32( 1 ),
                Date = dr.GetDateTime( 2 ),
                Workout = dr.GetString( 3 ),
                Day = dr.GetString( 4 )
              };
              pLast[ exerciseId ] = pSession;
            }
            pSession.Sets.Add( new ExerciseHistorySet
            {
              SetNo = dr.GetInt32( 5 ),
              Type = dr.GetString( 6 ),
              Number = dr.IsDBNull( 7 ) ? (decimal?)null : dr.GetDecimal( 7 ),
              RepUnit = dr.GetString( 8 ),
              Weight = dr.IsDBNull( 9 ) ? (decimal?)null : dr.GetDecimal( 9 ),
              WeightUnit = dr.GetString( 10 ),
              PerSide = Convert.ToBoolean( dr.GetValue( 11 ) )
            } );
          }
        }
      }
      return pLast;
    }
  }
}
