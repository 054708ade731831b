/*
 * An option with its id, sequence number and description.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class OptionResult
    {
        public int SequenceId { get; set; }
        public int OptionId { get; set; }
        public string Description { get; set; }
    }
}
