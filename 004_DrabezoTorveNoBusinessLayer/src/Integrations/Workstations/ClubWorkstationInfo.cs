using System;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Workstations
{
    /// <summary>
    /// One workstation of the register (General.STWORKSTATION): which database and club it works in,
    /// under which name, and how it may be reached from outside.
    /// </summary>
    public class ClubWorkstationInfo
    {
        public int Id { get; set; }
        /// <summary>The database the workstation works in (ConnectedUser.UniqueDatabaseKey).</summary>
        public string DbId { get; set; } = string.Empty;
        public string Station { get; set; } = string.Empty;
        public string MachineId { get; set; } = string.Empty;
        public int ClubId { get; set; }
        public string CompanyName { get; set; } = string.Empty;
        /// <summary>The program kind that registered it (ClubWorkstationClient).</summary>
        public string Client { get; set; } = string.Empty;
        /// <summary>The remote access mode stored for it; 0 when only the legacy flag is known.</summary>
        public int AccessMode { get; set; }
        public bool AskFirst { get; set; }
        public string WindowsUser { get; set; } = string.Empty;
        public DateTime? RegisteredOn { get; set; }
        public DateTime? LastSeenOn { get; set; }
    }

    /// <summary>
    /// One line of a workstation's trail (General.STWORKSTATIONSESSION): a session or an intervention
    /// (ClubWorkstationSessionKind) by a viewer.
    /// </summary>
    public class ClubWorkstationSessionInfo
    {
        public int Id { get; set; }
        public string DbId { get; set; } = string.Empty;
        public string Station { get; set; } = string.Empty;
        public string Kind { get; set; } = string.Empty;
        public string ViewerEmployee { get; set; } = string.Empty;
        public string ViewerStation { get; set; } = string.Empty;
        public string Permission { get; set; } = string.Empty;
        public string Mode { get; set; } = string.Empty;
        public DateTime StartedOn { get; set; }
        public DateTime? FirstInputOn { get; set; }
        public DateTime? EndedOn { get; set; }
        public string EndReason { get; set; } = string.Empty;
        public string Screen { get; set; } = string.Empty;
        public string Quality { get; set; } = string.Empty;
        public int FramesSent { get; set; }
        public int InputCount { get; set; }
        public int ClipboardGetCount { get; set; }
        public int ClipboardSetCount { get; set; }
        public string ReportedBy { get; set; } = string.Empty;
        public string WindowsUser { get; set; } = string.Empty;

        /// <summary>Seconds from start to end; null while the session runs.</summary>
        public int? DurationSeconds
        {
            get { return EndedOn.HasValue ? (int?)Math.Max(0, (int)(EndedOn.Value - StartedOn).TotalSeconds) : null; }
        }
    }
}
