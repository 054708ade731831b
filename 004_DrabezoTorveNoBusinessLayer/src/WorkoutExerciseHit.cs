using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One exercise of the library as the workout builder and the workout generator list it:
    /// names of its muscles, equipment and groups joined for display.
    /// </summary>
    public class WorkoutExerciseHit
    {
        public int ExerciseId { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Image { get; set; } = string.Empty;
        public string Muscles { get; set; } = string.Empty;
        public string Equipment { get; set; } = string.Empty;
        public string Groups { get; set; } = string.Empty;
        public List<string> Movements { get; set; } = new List<string>();
        public string Kind { get; set; } = "strength";
    }
}
