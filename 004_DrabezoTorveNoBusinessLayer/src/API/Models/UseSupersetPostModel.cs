/*
 * Picks one scheme exercise by scheme, sequence and program number, and carries its Superset value
 * and club flag.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct UseSupersetPostModel
    {
        public string Token { get; set; }

        public int SchemeId { get; set; }

        public int SequenceNo { get; set; }

        public int ProgramSequenceNo { get; set; }

        public int Superset { get; set; }

        public bool isClubExercise { get; set; }
    }
}
