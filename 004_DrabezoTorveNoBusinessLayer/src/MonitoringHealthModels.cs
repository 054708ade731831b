using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{

    /// <summary>
    /// One row of the database job health report.
    /// </summary>
    public class HealthCheck
    {
        /// <summary>Job key.</summary>
        public string Key { get; set; }

        /// <summary>
        /// Severity of this job result; how it is set lies outside this model.
        /// </summary>
        public HealthStatus Status { get; set; }

        /// <summary>Count belonging to the check.</summary>
        public int? Count { get; set; }

        /// <summary>The date/time the check refers to.</summary>
        public DateTime? When { get; set; }

        /// <summary>Short human-readable detail.</summary>
        public string Detail { get; set; }
    }

    /// <summary>
    /// One inventory row: an expected database object vs what the live database actually has.
    /// </summary>
    public class HealthModule
    {
        /// <summary>Qualified object name.</summary>
        public string ObjectName { get; set; }

        /// <summary>
        /// Definition text for the expected object.
        /// </summary>
        public string Script { get; set; }

        /// <summary>Required objects must exist; optional ones only warn when missing.</summary>
        public bool Required { get; set; }

        /// <summary>
        /// True when the object was found in the live database.
        /// </summary>
        public bool Exists { get; set; }

        /// <summary>
        /// Result of the checksum comparison.
        /// </summary>
        public bool? Outdated { get; set; }

        /// <summary>
        /// missing: Required=Error / Optional=Warning;
        /// present: outdated=Warning, otherwise Ok.
        /// </summary>
        public HealthStatus Status
        {
            get
            {
                if (this.Exists)
                {
                    // A null Outdated counts as not outdated, so an existing object with no
                    // checksum result is Ok.
                    if (!this.Outdated.GetValueOrDefault())
                        return HealthStatus.Ok;
                    return HealthStatus.Warning;
                }
                // Missing objects report Warning or Error by Required, whatever Outdated holds.
                if (!this.Required)
                    return HealthStatus.Warning;
                return HealthStatus.Error;
            }
        }
    }
}
