/*
 * Picks one program day of a scheme by scheme id and program sequence number.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct SchemeDayDeleteModel
    {
        public int SchemeId { get; set; }

        public int ProgramSequenceNo { get; set; }
    }
}
