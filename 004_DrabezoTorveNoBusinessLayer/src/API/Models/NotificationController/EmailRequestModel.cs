using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer.API.Models.Common;
using EmailAttachment = Drabezo.TorveNo.BusinessLayer.General.Mail.EmailAttachment;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.NotificationController
{
    /// <summary>
    /// Recipients can come from MembersIds, EmployeesIds or EmailTo. Both id arrays stay null when
    /// the JSON leaves them out, so readers must allow for null as well as empty.
    /// </summary>
    public class EmailRequestModel
    {
        public int[] MembersIds { get; set; }

        public int[] EmployeesIds { get; set; }

        public EmailSubject Subject { get; set; }

        public EmailBody Body { get; set; }

        /// <summary> Bestand om mee te zenden </summary>
        public List<EmailAttachment> Attachment { get; set; }

        /// <summary>Email address voor versturen van receiver email</summary>
        public string EmailTo { get; set; }

        /// <summary>Email address voor versturen van sender email</summary>
        public string EmailFrom { get; set; }

        public bool IsMember { get; set; }

        public int? Invoiceid { get; set; }

        /// <summary>
        /// Defaults to true, so a copy is kept unless the client explicitly sends false.
        /// </summary>
        public bool SaveCopy { get; set; } = true;

        /// <summary>Id-code toos template/clubmail</summary>
        public int? TemplateEmailId { get; set; }

        public string EmailCC { get; set; }

        public string EmailBCC { get; set; }


    }
}
