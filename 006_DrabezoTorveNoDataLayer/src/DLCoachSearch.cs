/*
 * Reads and updates the coach flag on Employee.STEMP and the movement pattern on Fitness.STMUSCLE
 * over a single SqlConnection supplied by the caller. Each method creates and disposes its own
 * command, but none of them opens or closes the connection, so it must already be open when any
 * method is called.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
   public class DLCoachSearch
   {
      /// <summary>
      /// The connection belongs to the caller; this class neither opens nor disposes it.
      /// </summary>
      private readonly SqlConnection mConnection;

      public DLCoachSearch(SqlConnection aConnection)
      {
         mConnection = aConnection;
      }

      /// <summary>Returns emp_id values where Employee.STEMP.is_coach = 1.</summary>
      public virtual HashSet<int> GetCoachEmployeeIds()
      {
         // Using a HashSet means repeated emp_id values collapse into one entry.
         var ids = new HashSet<int>();
         using (var cmd = new SqlCommand("SELECT emp_id FROM Employee.STEMP WHERE is_coach = 1", mConnection))
         using (var reader = cmd.ExecuteReader())
         {
            while (reader.Read())
               ids.Add(reader.GetInt32(0));
         }
         return ids;
      }

      /// <summary>Returns true if Employee.STEMP.is_coach for the given emp_id is 1.</summary>
      public virtual bool GetEmployeeIsCoach(int aEmployeeId)
      {
         using (var cmd = new SqlCommand("SELECT is_coach FROM Employee.STEMP WHERE emp_id = @emp_id", mConnection))
         {
            cmd.Parameters.AddWithValue("@emp_id", aEmployeeId);
            var result = cmd.ExecuteScalar();
            // Only an actual true value counts. A missing row returns null and a NULL column
            // returns DBNull, and both produce false.
            return result is bool b && b;
         }
      }

      /// <summary>Sets Employee.STEMP.is_coach to the given value for the given emp_id.</summary>
      public virtual void SetEmployeeIsCoach(int aEmployeeId, bool aIsCoach)
      {
         using (var cmd = new SqlCommand("UPDATE Employee.STEMP SET is_coach = @is_coach WHERE emp_id = @emp_id", mConnection))
         {
            cmd.Parameters.AddWithValue("@is_coach", aIsCoach);
            cmd.Parameters.AddWithValue("@emp_id", aEmployeeId);
            // If no row matches emp_id, nothing is changed and no error is raised; the
            // affected-row count is discarded.
            cmd.ExecuteNonQuery();
         }
      }

      /// <summary>Returns Fitness.STMUSCLE.muscle_id to movement_pattern for muscles that have one set.</summary>
      public virtual Dictionary<int, string> GetMuscleMovementPatterns()
      {
         var map = new Dictionary<int, string>();
         using (var cmd = new SqlCommand("SELECT muscle_id, movement_pattern FROM Fitness.STMUSCLE WHERE movement_pattern IS NOT NULL", mConnection))
         using (var reader = cmd.ExecuteReader())
         {
            while (reader.Read())
               map[reader.GetInt32(0)] = reader.GetString(1);
         }
         return map;
      }

      /// <summary>Returns Fitness.STMUSCLE.movement_pattern for the given muscle (null if not set).</summary>
      public virtual string GetMuscleMovementPattern(int aMuscleId)
      {
         using (var cmd = new SqlCommand("SELECT movement_pattern FROM Fitness.STMUSCLE WHERE muscle_id = @muscle_id", mConnection))
         {
            cmd.Parameters.AddWithValue("@muscle_id", aMuscleId);
            var result = cmd.ExecuteScalar();
            // The as cast turns both a missing row (null) and a NULL column (DBNull) into null.
            return result as string;
         }
      }

      /// <summary>Sets Fitness.STMUSCLE.movement_pattern for the given muscle. Pass null or empty to clear.</summary>
      public virtual void SetMuscleMovementPattern(int aMuscleId, string aPattern)
      {
         using (var cmd = new SqlCommand("UPDATE Fitness.STMUSCLE SET movement_pattern = @movement_pattern WHERE muscle_id = @muscle_id", mConnection))
         {
            // Null and empty strings are both stored as SQL NULL, so GetMuscleMovementPattern
            // returns null afterwards and the muscle no longer appears in
            // GetMuscleMovementPatterns. The parameter is declared as nvarchar of size 10.
            cmd.Parameters.Add("@movement_pattern", System.Data.SqlDbType.NVarChar, 10).Value = aPattern is null || aPattern.Length == 0 ? System.DBNull.Value : (object)aPattern;
            cmd.Parameters.AddWithValue("@muscle_id", aMuscleId);
            cmd.ExecuteNonQuery();
         }
      }
   }
}
