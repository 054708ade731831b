/*
 * Wraps an email subject line that converts to and from string and serializes through its own JSON
 * converter.
 */
using Newtonsoft.Json;


namespace Drabezo.TorveNo.BusinessLayer.API.Models.Common
{
    [JsonConverter(typeof(EmailSubjectJsonConverter))]
    public class EmailSubject
    {
        public EmailSubject() { }

        public EmailSubject(string subject)
        {
            Subject = subject;
        }


        // *** PROPERTIES *** 


        public string Subject { get; set; }


        // *** OPERATORS *** 

        public static implicit operator string(EmailSubject subject)
        {
            // Reads Subject directly, so the wrapper itself must not be null, and a null Subject
            // passes through as null.
            return subject.Subject;
        }

        public static explicit operator EmailSubject(string subject)
        {
            return new EmailSubject(subject);
        }

        public override string ToString()
        {
            return Subject != null ? Subject : "--no content--";
        }

    }
}
