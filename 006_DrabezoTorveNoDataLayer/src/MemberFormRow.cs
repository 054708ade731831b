using System;

namespace Drabezo.TorveNo.DataLayer
{
    /// <summary>
    /// One questionnaire (form) answered — or invited and not yet answered (SubmissionId 0) — by a member.
    /// </summary>
    public class MemberFormRow
    {
        /// <summary>
        /// 0 marks an invitation that was never answered, which NotFilledIn reads.
        /// </summary>
        public int SubmissionId { get; set; }
        /// <summary>True when the member was only invited and has not filled in the form yet.</summary>
        public bool NotFilledIn { get { return SubmissionId == 0; } }
        public int InviteId { get; set; }
        public int FormId { get; set; }
        public string FormName { get; set; } = string.Empty;
        public string Channel { get; set; } = string.Empty;
        public DateTime On { get; set; }
        public int Answers { get; set; }
        /// <summary>The Net Promoter Score (0–10) when this form measures one; null otherwise.</summary>
        public int? Nps { get; set; }
    }
}
