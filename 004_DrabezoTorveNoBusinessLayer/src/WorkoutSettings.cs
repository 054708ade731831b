/*
 * Reads and writes two club-wide workout parameters, the weight unit and the load step, through
 * the connected user's parameter store. Each read first asks the database and falls back to
 * GetParameterValue on any exception. The value then goes through UnitRules before it is returned.
 * The step is normalized against the club unit, so the one-argument LoadStep reads the unit first.
 */
using System;
using System.Globalization;
using Drabezo.TorveNo.BusinessLayer.Coach.Domain;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>Club-level workout settings (one weight unit for the whole club).</summary>
  public static class WorkoutSettings
  {
    /// <summary>The club weight unit.</summary>
    public static string WeightUnit( ConnectedUser aConnectedUser )
    {
      // Any exception from the database read is caught, and the same parameter is then read with
      // GetParameterValue.
      try
      {
        return UnitRules.NormalizeClubWeightUnit( aConnectedUser.Parameters.GetParameterValueFromDatabase( "workout_weight_unit", 0 ) );
      }
      catch ( Exception )
      {
        return UnitRules.NormalizeClubWeightUnit( aConnectedUser.Parameters.GetParameterValue( "workout_weight_unit", 0, false ) );
      }
    }

    public static void SetWeightUnit( ConnectedUser aConnectedUser, string aUnit, string aEmployee = "" )
    {
      // The unit is normalized before it is written, so what is stored matches what WeightUnit
      // returns.
      aConnectedUser.Parameters.SetParameterValueInDatabase( "workout_weight_unit", UnitRules.NormalizeClubWeightUnit( aUnit ), aEmployee );
    }

    /// <summary>Load increment for prefilled working sets, in the club weight unit.</summary>
    public static decimal LoadStep( ConnectedUser aConnectedUser )
    {
      return LoadStep( aConnectedUser, WeightUnit( aConnectedUser ) );
    }

    /// <summary>Club-specific load increment for prefilled working sets.</summary>
    public static decimal LoadStep( ConnectedUser aConnectedUser, string aClubWeightUnit )
    {
      string pStoredStep;
      try
      {
        pStoredStep = aConnectedUser.Parameters.GetParameterValueFromDatabase( "workout_load_step", 0 );
      }
      catch ( Exception )
      {
        pStoredStep = aConnectedUser.Parameters.GetParameterValue( "workout_load_step", 0, false );
      }

      // The stored text and the club unit both go to NormalizeLoadStep, which decides the step
      // returned.
      return UnitRules.NormalizeLoadStep( pStoredStep, aClubWeightUnit );
    }

    public static void SetLoadStep( ConnectedUser aConnectedUser, decimal aStep, string aEmployee = "" )
    {
      // Writes with the invariant culture and at most two decimals, so 2.50 is stored as "2.5" and
      // 5 as "5", with a period regardless of server culture.
      aConnectedUser.Parameters.SetParameterValueInDatabase( "workout_load_step", aStep.ToString( "0.##", CultureInfo.InvariantCulture ), aEmployee );
    }
  }
}
