/*
 * Wraps an email body text that converts to and from string and uses its own JSON converter.
 */
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.Common
{
    [JsonConverter(typeof(EmailBodyJsonConverter))]
    public class EmailBody
    {
        public string Content { get; set; }

        public static implicit operator string(EmailBody body)
        {
            return body.Content;
        }

        public static explicit operator EmailBody(string body)
        {
            return new EmailBody
            {
                Content = body
            };
        }

        public override string ToString()
        {
            // Null content prints as a placeholder, but converting to string still returns null.
            return Content != null ? Content : "--no content--";
        }
    }
}
