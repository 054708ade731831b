/*
 * A scheme id and two program numbers, A and B, to swap.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct SchemeDaySwapModel
    {
        public int SchemeId { get; set; }
        public int ProgramA { get; set; }
        public int ProgramB { get; set; }
    }
}
