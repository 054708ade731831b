/*
 * Gives an exercise id and the position it applies to, by scheme, program sequence and sequence
 * numbers.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models.coach
{
    public class ReplaceMemberSchemeExerciseRequestDT
    {
        public int SchemeId { get; set; }
        public int ExerciseId { get; set; }
        public int ProgramSeqNo { get; set; }
        public int SeqNo { get; set; }
        public bool IsForClub { get; set; }
    }
}
