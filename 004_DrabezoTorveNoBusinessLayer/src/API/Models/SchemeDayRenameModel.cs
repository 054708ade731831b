/*
 * A scheme id and program sequence number that pick a day, plus its new description.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct SchemeDayRenameModel
    {
        public int SchemeId  { get; set; }
        public int ProgramSequenceNo { get; set; }
        public string Description { get; set; }
    }
}
