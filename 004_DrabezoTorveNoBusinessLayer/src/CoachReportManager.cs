using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Het filter waarop we de coach-rapporten opbouwen:
    ///  - een periode (van - tot);
    ///  - optioneel een coach, een groep, een individueel lid of een oefening.
    /// </summary>
    public class CoachReportFilter
    {
        /// <summary>
        /// Whether To is inclusive, and whether its time part matters, depends on the query that
        /// uses this filter.
        /// </summary>
        public DateTime    From      { get; set; }
        public DateTime    To        { get; set; }
        /// <summary>
        /// Null means no restriction on this field. The filters can be combined.
        /// </summary>
        public int?        CoachId   { get; set; }
        public int?        GroupId   { get; set; }
        public int?        MemberId  { get; set; }
        public int?        ExerciseId { get; set; }
    }

    /// <summary>
    /// Eén lid in het overzicht van de leden van een coach, voor de gekozen periode.
    ///
    ///   Sessions          — aantal sessies in de periode
    ///   ExercisesPlanned  — aantal geplande oefeningen
    ///   ExercisesDone     — aantal uitgevoerde oefeningen
    ///   SetsPlanned       — aantal geplande sets
    ///   SetsDone          — aantal uitgevoerde sets
    ///   LastSession       — datum van de laatste sessie in de periode (null als
    ///                       het lid in de periode geen sessie heeft)
    ///
    /// Pct komt van de oefeningen, niet van de sets.
    /// </summary>
    public class CoachCompletionRow
    {
        public int     MemberId         { get; set; }
        public string  Member           { get; set; } = string.Empty;
        public string  Coach            { get; set; } = string.Empty;
        public int     Sessions         { get; set; }
        public int     ExercisesPlanned { get; set; }
        public int     ExercisesDone    { get; set; }
        public int     SetsPlanned      { get; set; }
        public int     SetsDone         { get; set; }
        public DateTime? LastSession    { get; set; }

        /// <summary>% uitgevoerd, van de oefeningen. Null bij 0 geplande oefeningen.</summary>
        public int? Pct
        {
            get
            {
                if (ExercisesPlanned == 0) return null;
                // Done is clamped to planned, so extra exercises never push the result above 100.
                // Decimal division then rounding: 2 of 3 gives 66.67, so 67. Math.Round uses
                // banker's rounding, so 1 of 8 (12.5) gives 12, not 13.
                return (int)Math.Round(Math.Min(ExercisesDone, ExercisesPlanned) * 100m / ExercisesPlanned);
            }
        }
    }

    /// <summary>
    /// Per week de oefeningen over de hele selectie: hoeveel oefeningen uitgevoerd
    /// werden t.o.v. het aantal geplande. WeekStart is het begin van de week.
    /// </summary>
    public class CoachCompletionWeek
    {
        public DateTime WeekStart       { get; set; }
        public int      Sessions        { get; set; }
        public int      ExercisesPlanned{ get; set; }
        public int      ExercisesDone   { get; set; }

        /// <summary>% uitgevoerd. Null bij 0 geplande oefeningen.</summary>
        public int? Pct
        {
            get
            {
                if (ExercisesPlanned == 0) return null;
                // The same clamp and rounding as the member row, applied to the totals of one week
                // across all selected members.
                return (int)Math.Round(Math.Min(ExercisesDone, ExercisesPlanned) * 100m / ExercisesPlanned);
            }
        }
    }

    /// <summary>
    /// Resultaat van het coach-overzichtsrapport: overzicht per lid, per week en de
    /// totalen van de selectie.
    /// </summary>
    public class CoachCompletionResult
    {
        public List<CoachCompletionRow>    Members { get; set; } = new List<CoachCompletionRow>();
        public List<CoachCompletionWeek>   Weeks   { get; set; } = new List<CoachCompletionWeek>();

        /// <summary>
        /// True als de lijst van leden beperkt werd.
        /// </summary>
        public bool      Capped         { get; set; }

        /// <summary>
        /// These totals come from Members only; when Capped is true they cover just the members
        /// kept in the list, so they can differ from the sum over Weeks.
        /// </summary>
        public int Sessions        => Members.Sum(m => m.Sessions);
        public int ExercisesPlanned => Members.Sum(m => m.ExercisesPlanned);
        public int ExercisesDone    => Members.Sum(m => m.ExercisesDone);

        /// <summary>% uitgevoerd, over de oefeningen. Null bij 0 geplande oefeningen.</summary>
        public int? Pct
        {
            get
            {
                if (ExercisesPlanned == 0) return null;
                // Computed from the summed member totals, not as the average of member
                // percentages: 9 of 10 and 0 of 2 give 9 of 12, so 75, not 45. Each member's done
                // is not clamped in the sum, so one member over plan can hide another member's
                // shortfall before the overall clamp.
                return (int)Math.Round(Math.Min(ExercisesDone, ExercisesPlanned) * 100m / ExercisesPlanned);
            }
        }
    }

    /// <summary>
    /// Eén voortgangspunt in de lijngrafiek: één sessie met de beste prestatie op
    /// die dag (gewicht, herhalingen en geschatte E1RM).
    /// </summary>
    public class CoachProgressPoint
    {
        public int      SessionId      { get; set; }
        public DateTime Date           { get; set; }
        public decimal? BestWeightKg   { get; set; }
        /// <summary>
        /// This holds the reps done at BestWeightKg, which can differ from BestReps, the highest
        /// reps in the session.
        /// </summary>
        public decimal? BestWeightReps { get; set; }
        public decimal? BestReps       { get; set; }
        public decimal? E1Rm           { get; set; }
    }

    /// <summary>
    /// Voortgang per oefening.
    /// </summary>
    public class CoachProgressResult
    {
        public string                   Exercise { get; set; } = string.Empty;
        public int                      ExerciseId { get; set; }
        public List<CoachProgressPoint> Points   { get; set; } = new List<CoachProgressPoint>();
        public List<MemberMax>          Maxes    { get; set; } = new List<MemberMax>();
    }

    // -----------------------------------------------------------------------
    //  Voortgang per lid: vergelijkt het begin van de periode met het einde,
    //  per oefening:
    //    Delta% = (LastE1Rm − FirstE1Rm) / FirstE1Rm · 100%
    // -----------------------------------------------------------------------

    /// <summary>
    /// Eén "lid × oefening"-rij voor het voortgangsrapport: begin-, eind- en beste
    /// schatting (E1RM), het aantal sessies en de procentuele verandering.
    /// </summary>
    public class CoachProgressRow
    {
        public int      MemberId   { get; set; }
        public int      ExerciseId { get; set; }
        public string   Member     { get; set; } = string.Empty;
        public string   Exercise   { get; set; } = string.Empty;
        /// <summary>Aantal sessies in de periode waarin het lid deze oefening deed.</summary>
        public int      Sessions   { get; set; }
        /// <summary>
        /// FirstOn and LastOn are the sessions that supply FirstE1Rm and LastE1Rm. With one session
        /// they are equal and Delta is 0.
        /// </summary>
        public DateTime FirstOn    { get; set; }
        public DateTime LastOn     { get; set; }
        public decimal? FirstE1Rm  { get; set; }
        public decimal? LastE1Rm   { get; set; }
        public decimal? BestE1Rm   { get; set; }

        /// <summary>Absolute verandering van de eerste naar de laatste sessie; null als niet te rekenen is.</summary>
        public decimal? Delta =>
            FirstE1Rm.HasValue && LastE1Rm.HasValue
                ? LastE1Rm.Value - FirstE1Rm.Value
                : (decimal?) null;

        /// <summary>Procentuele verandering; null als het begin 0 is of niet te rekenen is.</summary>
        public decimal? DeltaPct =>
            FirstE1Rm.HasValue && LastE1Rm.HasValue && FirstE1Rm.Value > 0
                ? Math.Round((LastE1Rm.Value - FirstE1Rm.Value) * 100m / FirstE1Rm.Value, 1)
                : (decimal?) null;
    }

    public class CoachExerciseOption
    {
        public int ExerciseId { get; set; }
        public string  Exercise { get; set; } = string.Empty;
        /// <summary>
        /// Sessions and LastOn give the number of sessions and the most recent session in which the
        /// exercise was done.
        /// </summary>
        public int      Sessions { get; set; }
        public DateTime LastOn   { get; set; }
    }
}
