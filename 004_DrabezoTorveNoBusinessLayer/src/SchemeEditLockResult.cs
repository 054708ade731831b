using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Outcome of an attempt to lock a scheme for editing.
    /// </summary>
    public sealed class SchemeEditLockResult
    {
        /// <summary>
        /// True when the lock was obtained.
        /// </summary>
        public bool Granted { get; set; }

        public bool TakeoverEligible { get; set; }

        /// <summary>
        /// Name of the holder; empty rather than null when not set.
        /// </summary>
        public string LockedBy { get; set; } = "";
        public DateTime? ExpiresAt { get; set; }
    }
}
