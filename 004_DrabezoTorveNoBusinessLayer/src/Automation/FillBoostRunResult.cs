using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    /// <summary>
    /// What one fill-boost run did: State is "off", "quiet", "busy", "enough" or what the class
    /// run reported.
    /// </summary>
    public class FillBoostRunResult
    {
        public int RunId { get; set; }
        public string State { get; set; } = string.Empty;
        public int ClassesEvaluated { get; set; }
        public int ClassesSelected { get; set; }
        public int MembersEvaluated { get; set; }
        public int InvitesSent { get; set; }
        /// <summary>Members passed over, counted per reason (FillBoostSkipReason).</summary>
        public Dictionary<string, int> Skipped { get; set; } = new Dictionary<string, int>();
    }
}
