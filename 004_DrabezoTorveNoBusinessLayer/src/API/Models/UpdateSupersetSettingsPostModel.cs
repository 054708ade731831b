/*
 * Picks one scheme exercise by scheme, sequence and program number, with optional superset rounds
 * and rest seconds.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct UpdateSupersetSettingsPostModel
    {
        public string Token { get; set; }

        public int SchemeId { get; set; }

        public int SequenceNo { get; set; }

        public int ProgramSequenceNo { get; set; }
        public int? Rounds { get; set; }

        public int? RestSeconds { get; set; }
    }
}
