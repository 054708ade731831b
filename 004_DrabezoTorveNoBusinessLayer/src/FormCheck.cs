using System;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// A member-recorded form-check video for a set. Only metadata here.
    /// HasVideo is false once the video was purged or while it is still uploading.
    /// </summary>
    public class FormCheck
    {
        public int Id { get; set; }
        public int MemberId { get; set; }
        public string Member { get; set; } = "";
        public int OwnerId { get; set; }
        public int? MemberSchemeId { get; set; }
        public int? SessionId { get; set; }
        public string Workout { get; set; } = "";
        public int? ExerciseId { get; set; }
        public string Exercise { get; set; } = "";
        public int? ExerciseSequenceNo { get; set; }
        public int? SetNo { get; set; }
        public int? CoachEmpId { get; set; }
        public string Coach { get; set; } = "";
        public long SizeBytes { get; set; }
        public string ContentType { get; set; } = "";
        public decimal? DurationSec { get; set; }
        public string MemberNote { get; set; } = "";
        public string Status { get; set; } = "";
        public DateTime CreatedOn { get; set; }
        public DateTime? MemberSeenOn { get; set; }
        public DateTime? CoachSeenOn { get; set; }
        public DateTime? PurgedOn { get; set; }
        public DateTime ExpiresOn { get; set; }
        public List<FormCheckReply> Replies { get; set; } = new List<FormCheckReply>();

        /// <summary>
        /// A video counts as present only when it has not been purged and its status is not
        /// "uploading". Any other status, even an empty one, counts as having a video.
        /// </summary>
        public bool HasVideo { get { return PurgedOn == null && Status != "uploading"; } }
    }

    public class FormCheckReply
    {
        public int Id { get; set; }
        public int FormCheckId { get; set; }
        public int? EmpId { get; set; }
        public bool FromMember { get; set; }
        public string Author { get; set; } = "";
        public string Message { get; set; } = "";
        /// <summary>Seconds into the video the reply refers to — null for a whole-video remark.</summary>
        public decimal? AtSec { get; set; }
        /// <summary>True when a voice note is stored for this reply.</summary>
        public bool HasVoice { get; set; }
        public decimal? VoiceDurationSec { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
