/*
 * Domain values for the coach features: a lock decision, progression kinds, set types and fixed
 * workout timing limits held as integer constants.
 */
namespace Drabezo.TorveNo.BusinessLayer.Coach.Domain
{
	public enum LockDecision
	{
		Granted = 0,
		HeldByOther = 1,
		TakeoverEligible = 2
	}

	public enum ProgressionKind
	{
		Manual = 0,
		Kg2_5PerWeek = 1,
		Kg5PerWeek = 2,
		Reps1PerWeek = 3,
		Percent2_5PerWeek = 4
	}

	public enum SetType
	{
		N = 0,
		W = 1,
		D = 2,
		F = 3,
		A = 4,
		E = 5,
		M = 6
	}

	/// <summary>
	/// These are plain int constants whose Sec or Minutes suffix names the unit; being const, they
	/// are compiled into the code that uses them.
	/// </summary>
	public static class WorkoutTiming
	{
		public const int SecPerRep = 3;
		public const int FallbackSecPerSet = 48;
		public const int SecPerEmomSet = 60;
		public const int TransitionSec = 30;
		public const int RoundToMinutes = 5;
		public const int LongSessionWarnMinutes = 90;
		public const int MaxPlausibleRestSec = 600;
		public const int MaxPlausibleSessionMinutes = 240;
		public const int MaxSetRows = 8;
		public const int MaxProgramWeeks = 104;
	}
}
