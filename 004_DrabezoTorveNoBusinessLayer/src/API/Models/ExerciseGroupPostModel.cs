/*
 * Paged exercise search input: a text filter, plus group, muscle, material and level filters.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class ExerciseGroupPostModel
    {
        public string Filter { get; set; } = "";
        public int Offset { get; set; }
        /// <summary>
        /// Limit defaults to 5 and Offset to 0.
        /// </summary>
        public int Limit { get; set; } = 5;
        public string GroupId { get; set; } = "";
        public string MuscleId { get; set; } = "";
        public string MaterialId { get; set; } = "";
        public int LevelId { get; set; }
    }
}
