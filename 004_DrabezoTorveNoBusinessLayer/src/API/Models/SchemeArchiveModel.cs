/*
 * Pairs a scheme Id with the Archived flag to set.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class SchemeArchiveModel
    {
        public int Id { get; set; }

        public bool Archived { get; set; }
    }
}
