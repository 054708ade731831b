using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>How one searches for a replacement — combined: the main mode, the share when one of the groups is full, and the cascade when that too is empty.</summary>
    public class ReplacementSettings
    {
        /// <summary>Fire on its own as soon as an absence is created that affects a class (turned on in the settings panel).</summary>
        public bool AutoOnAbsence { get; set; } = true;
        /// <summary>
        /// Default mode asks everyone at once; the wave settings below apply to the wave mode.
        /// </summary>
        public ReplacementMode Mode { get; set; } = ReplacementMode.AllAtOnce;
        /// <summary>Hours up to the class.</summary>
        public int DeadlineHours { get; set; } = 3;
        /// <summary>When one of the groups is full, the share out: after how long the next group gets a turn.</summary>
        public int BufferMinutes { get; set; } = 30;
        /// <summary>Mode 2: how many are asked first, and after how long the next group gets a turn.</summary>
        public int WaveSize { get; set; } = 3;
        /// <summary>
        /// Minutes between waves, paired with WaveSize.
        /// </summary>
        public int WaveMinutes { get; set; } = 30;
        public bool NotifyMembers { get; set; } = true;
        public bool AutoCancel { get; set; }

        /// <summary>Extra people who also get asked when both groups are full — e.g. a director or coordinator.</summary>
        public List<int> EscalationEmpIds { get; set; } = new List<int>(); // people chosen individually
        public List<int> EscalationAccessGroupIds { get; set; } = new List<int>();
        public List<int> EscalationEmpGroupIds { get; set; } = new List<int>();

        /// <summary>
        /// True when any of the three escalation lists has at least one id; the lists are not
        /// deduplicated against each other.
        /// </summary>
        public bool HasEscalationChoice => EscalationEmpIds.Count + EscalationAccessGroupIds.Count + EscalationEmpGroupIds.Count > 0;
    }
}
