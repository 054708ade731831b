/*
 * Adds an exercise to a member scheme program, given by scheme, exercise and program ids. Superset
 * is nullable so the exercise can stand outside any superset, and DayName names the day.
 */
using System;
using static System.Net.Mime.MediaTypeNames;
using System.Runtime.CompilerServices;


namespace Drabezo.TorveNo.BusinessLayer.API.Models.coach
{
    /// <summary>
    /// Structure for response coachManual Members Schemeexercise Insert
    /// </summary>
    public class MemberSchemeExerciseRequestDT
    {

        public int SchemeId { get; set; }
        public int ExerciseId { get; set; }
        public int ProgramId { get; set; }
        public Nullable<int> Superset { get; set; }
        public bool IsForClub { get; set; }
        public string DayName { get; set; }
    }
}
