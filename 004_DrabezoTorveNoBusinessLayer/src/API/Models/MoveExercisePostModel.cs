/*
 * Value type for moving an exercise within a scheme program from SequenceNo to NewSequenceNo, with
 * a club-exercise flag.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct MoveExercisePostModel
    {
        public string Token { get; set; }
        public int SchemeId { get; set; }
        public int SequenceNo { get; set; }
        public int NewSequenceNo { get; set; }
        public int ProgramSequenceNo { get; set; }
        public bool isClubExercise { get; set; }

    }
}
