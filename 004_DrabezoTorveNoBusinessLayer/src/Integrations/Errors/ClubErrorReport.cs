/*
 * Carries one error report as settable properties: where it happened (database, server, station,
 * application and client versions), what happened (method, message, stack trace, extra info,
 * subject, level) and when.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Errors
{
    public class ClubErrorReport
    {
        public string DbId { get; set; }
        public string CompanyName { get; set; }
        public string Database { get; set; }
        public string Server { get; set; }
        public string Station { get; set; }
        public string ApplicationName { get; set; }
        public string Version { get; set; }
        public string Client { get; set; }
        public string ClientVersion { get; set; }
        public string Method { get; set; }
        public string Message { get; set; }
        public string StackTrace { get; set; }
        public string ExtraInfo { get; set; }
        public string Subject { get; set; }
        public string Level { get; set; }
        /// <summary>
        /// LoggedOn may be left unset, while SentOn is non-nullable and reads as DateTime.MinValue
        /// if never assigned.
        /// </summary>
        public DateTime? LoggedOn { get; set; }

        public DateTime SentOn { get; set; }
    }
}
