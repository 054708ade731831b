/*
 * Holds one recorded maximum for a member on an exercise: its kilogram value, optional basis
 * weight, reps and session, and who entered it. String fields start empty rather than null.
 */
using System;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
	public class DLWorkoutMaxRow
	{
		public int MaxId { get; set; }
		public int MemberId { get; set; }
		public int ExerciseId { get; set; }
		public string ExerciseDescription { get; set; } = "";
		public decimal ValueKg { get; set; }
		public decimal? BasedOnWeight { get; set; }
		public decimal? BasedOnReps { get; set; }
		public int? SessionId { get; set; }
		public DateTime AchievedOn { get; set; }
		public string Source { get; set; } = "";
		public int? EnteredByEmpId { get; set; }
		public bool EnteredByMember { get; set; }
	}
}
