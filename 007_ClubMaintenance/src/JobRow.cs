using System;

using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance
{
    /// <summary>
    /// One background job as the grid shows it: the <see cref="Job"/> object with its name, whether it is active,
    /// the procedure it runs and when it last ran, plus the grid's own schedule and state columns.
    /// </summary>
    public class JobRow
    {
        /// <summary>
        /// Must be set before any of the derived properties is read; they all dereference it.
        /// </summary>
        public Job Job { get; set; }

        public int Id => Job.Id;
        public string Name => Job.Description;
        public bool Active => Job.Active;
        public string Procedure => Job.JobContent;
        /// <summary>What fires the job, as display text; set per row when the grid lists.</summary>
        public string Schedule { get; set; }
        /// <summary>When the job last ran; null when unknown.</summary>
        public DateTime? LastRun => Job.LastRunTimestamp;

        /// <summary>
        /// The grid's state column text; null when there is nothing to show.
        /// </summary>
        public string State { get; set; }
        /// <summary>The last run failed.</summary>
        public bool Failed { get; set; }
        /// <summary>The procedure the job points at does not exist.</summary>
        public bool Missing { get; set; }
    }
}
