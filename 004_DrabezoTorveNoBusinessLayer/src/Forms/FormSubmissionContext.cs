using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.Forms
{
    /// <summary>
    /// One submission as a form's actions see it: the answers, keyed by field id,
    /// the question tree, plus who answered.
    /// </summary>
    public class FormSubmissionContext
    {
        /// <summary>Id of the submission.</summary>
        public int SubmissionId { get; set; }

        /// <summary>
        /// The form the submission came from.
        /// </summary>
        public FormRecord Form { get; set; }

        /// <summary>
        /// Matched member, or null when no member was matched.
        /// </summary>
        public int? MemberId { get; set; }

        /// <summary>
        /// Values keyed by field id.
        /// </summary>
        public JObject Answers { get; set; }

        /// <summary>
        /// The question tree the answers belong to.
        /// </summary>
        public JObject Tree { get; set; }

        /// <summary>The sale the submission belongs to, if any.</summary>
        public int? SaleId { get; set; }

        /// <summary>The employee the submission belongs to, if any.</summary>
        public int? EmployeeId { get; set; }

        /// <summary>No member could be matched.</summary>
        public bool Anonymous { get; set; }

        /// <summary>
        /// Language this submission is rendered in.
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// The respondent's email.
        /// </summary>
        public string RespondentEmail { get; set; }

        /// <summary>
        /// Everything the respondent identified themselves as, in order.
        /// </summary>
        public List<KeyValuePair<string, string>> RespondentLines { get; set; }

        /// <summary>A short name for the respondent.</summary>
        public string RespondentTitle { get; set; }

        /// <summary>
        /// Referral code the respondent filled in.
        /// </summary>
        public string ReferralCode { get; set; }

        /// <summary>Settings of the form.</summary>
        public FormSettings Settings { get; set; } = new FormSettings();

        /// <summary>
        /// Values picked out by earlier actions, by output name, case-insensitive.
        /// </summary>
        public Dictionary<string, string> Bound { get; set; } =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The lines rendered for the answers, in order.
        /// </summary>
        public List<KeyValuePair<string, string>> Lines { get; set; } =
            new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Alerts this submission raised.
        /// </summary>
        public List<FormAlert> FiredAlerts { get; set; } = new List<FormAlert>();
    }

    /// <summary>
    /// What the actions did with one submission.
    /// </summary>
    public class FormActionResult
    {
        /// <summary>Sale recorded for the submission, if any.</summary>
        public int? SaleId { get; set; }

        /// <summary>Whether the member record was changed.</summary>
        public bool MemberUpdated { get; set; }

        /// <summary>Mails queued for the respondent.</summary>
        public int MailsQueued { get; set; }
    }
}
