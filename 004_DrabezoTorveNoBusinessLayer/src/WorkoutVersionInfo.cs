using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One saved version of a workout.
    /// </summary>
    public class WorkoutVersionInfo
    {
        public int VersionId { get; set; }
        public int VersionNo { get; set; }
        public string Label { get; set; } = string.Empty;
        public string CreatedBy { get; set; } = string.Empty;
        public DateTime CreatedOn { get; set; }
    }
}
