using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer.Coach.Domain;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>Wat de planner hebben wil om een schema te maken.</summary>
    public class WorkoutAiRequest
    {
        public string Goal { get; set; } = string.Empty;
        /// <summary>
        /// Defaults give a usable request when the planner leaves fields out: three days a week, 45
        /// minutes, four weeks, level 1.
        /// </summary>
        public int DaysPerWeek { get; set; } = 3;
        public int Minutes { get; set; } = 45;
        public int Weeks { get; set; } = 4;
        public string Equipment { get; set; } = string.Empty;
        public string Avoid { get; set; } = string.Empty;
        public int Level { get; set; } = 1;
        public string GoalType { get; set; } = string.Empty;
        public List<string> AvoidTags { get; set; } = new List<string>();
        public List<string> Materials { get; set; } = new List<string>();
    }

    /// <summary>Resultaat: het schema + hoeveel er uitgesloten werd, zodat de
    /// planner kan zien wát hij kreeg.</summary>
    public class WorkoutAiResult
    {
        public string Rationale { get; set; } = string.Empty;
        public List<WorkoutDayItem> Days { get; set; } = new List<WorkoutDayItem>();
        public int Weeks { get; set; }
        /// <summary>
        /// Count of exercises left out because of the avoid settings, reported so the planner sees
        /// why the plan is smaller.
        /// </summary>
        public int Excluded { get; set; }
        /// <summary>
        /// Counted apart from Excluded, for exercises dropped due to the chosen materials.
        /// </summary>
        public int ExcludedMaterial { get; set; }
    }
}
