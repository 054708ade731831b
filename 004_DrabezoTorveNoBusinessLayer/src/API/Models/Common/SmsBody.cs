/*
 * Wraps an SMS text that converts to and from string and uses its own JSON converter.
 */
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.Common
{
    [JsonConverter(typeof(SmsBodyJsonConverter))]
    public class SmsBody
    {
        public string Content { get; set; }

        /// <summary>
        /// Returns Content unchanged, null included; only ToString substitutes a placeholder.
        /// </summary>
        public static implicit operator string(SmsBody body)
        {
            return body.Content;
        }

        public static explicit operator SmsBody(string body)
        {
            return new SmsBody
            {
                Content = body
            };
        }

        public override string ToString()
        {
            return Content != null ? Content : "--no content--";
        }
    }
}
