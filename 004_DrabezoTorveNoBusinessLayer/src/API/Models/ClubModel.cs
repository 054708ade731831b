/*
 * Value type carrying a club's name, logo, exercise flag and culture for a client.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct ClubModel
    {
        public string Name { get; set; }
        public ImageInfo Logo { get; set; }
        public bool IsExercisesEnabled { get; set; }
        public string Culture { get; set; }

    }
}
