using Drabezo.TorveNo.BusinessLayer;

namespace Drabezo.TorveNo.BusinessLayer
{

    /// <summary>
    /// Single source of truth for the "needs attention" taxonomy used across the
    /// member desk.
    /// </summary>
    public enum MemberAttentionKind
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of 0 matches no attention kind; keep the
        /// existing numbers when adding kinds.
        /// </summary>
        FailedDirectDebit = 1,
        MembershipExpiring = 2,
        ContractUnsigned = 3,
        DocumentExpired = 4,
        LowNps = 5,
        FormNotFilledIn = 6,
        ChildMembershipExpiring = 7,
        NoActiveBadge = 8,
        MedicalAdvice = 9,
        HealthFormExpired = 10,
        HealthNoConsent = 11,
        OpenTask = 12,
    }
}
