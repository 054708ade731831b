/*
 * Identifies one exercise entry to delete by scheme, exercise, sequence number and program, plus
 * an IsForClub flag.
 */
using static System.Net.Mime.MediaTypeNames;
using System.Runtime.CompilerServices;


namespace Drabezo.TorveNo.BusinessLayer.API.Models.coach
{
    public class DeleteSchemeExerciseRequestDT
    {
        public int SchemeId { get; set; }
        public int ExerciseId { get; set; }
        public int SeqNo { get; set; }
        public int ProgramId { get; set; }
        public bool IsForClub { get; set; }
    }
}
