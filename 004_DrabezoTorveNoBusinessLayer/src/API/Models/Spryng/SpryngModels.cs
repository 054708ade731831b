/*
 * Maps JSON to and from classes through Newtonsoft.Json, and each JsonProperty attribute names the
 * camelCase key its property binds to. SpryngMessageRequest is the outgoing shape, holding a
 * SpryngMessageBody and a list of SpryngRecipient. SpryngSendResponse, SpryngSendData and
 * SpryngError read the reply, and SpryngSendResult wraps that reply with a local outcome.
 * SpryngMessage describes one message, and SpryngMessageListResponse with SpryngMessageListData
 * wraps a list of them with paging totals.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.Spryng
{
    /// <summary>
    /// Value-type properties keep their defaults when their key is missing from the JSON:
    /// IsBillable stays false and MessagePartCount stays 0.
    /// </summary>
    public class SpryngMessage
    {
        [JsonProperty("messageId")]
        public string MessageId { get; set; }

        [JsonProperty("requestId")]
        public string RequestId { get; set; }

        [JsonProperty("accountReference")]
        public string AccountReference { get; set; }

        [JsonProperty("requestName")]
        public string RequestName { get; set; }

        [JsonProperty("channel")]
        public string Channel { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        /// <summary>
        /// Returns the text from Content or Body property, whichever is populated
        /// </summary>
        public string Text => string.IsNullOrEmpty(Content) ? Body : Content;

        [JsonProperty("conversationId")]
        public string ConversationId { get; set; }

        [JsonProperty("body")]
        public string Body { get; set; }

        [JsonProperty("messageType")]
        public string MessageType { get; set; }

        [JsonProperty("originator")]
        public string Originator { get; set; }

        [JsonProperty("isBillable")]
        public bool IsBillable { get; set; }

        [JsonProperty("msisdn")]
        public string Msisdn { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("reason")]
        public string Reason { get; set; }

        [JsonProperty("destinationCode")]
        public string DestinationCode { get; set; }

        [JsonProperty("messagePartCount")]
        public int MessagePartCount { get; set; }

        [JsonProperty("networkUsed")]
        public string NetworkUsed { get; set; }

        /// <summary>
        /// Nullable, like SentAt and LastUpdateTimestamp, so a missing or null timestamp stays null
        /// instead of becoming DateTime.MinValue.
        /// </summary>
        [JsonProperty("submittedAt")]
        public DateTime? SubmittedAt { get; set; }

        [JsonProperty("sentAt")]
        public DateTime? SentAt { get; set; }

        [JsonProperty("lastUpdateTimestamp")]
        public DateTime? LastUpdateTimestamp { get; set; }

        [JsonProperty("direction")]
        public string Direction { get; set; }
    }

    public class SpryngMessageListResponse
    {
        /// <summary>
        /// The page sits under the data key, so callers reach the messages through Data.Messages,
        /// and Data is null when that key is missing.
        /// </summary>
        [JsonProperty("data")]
        public SpryngMessageListData Data { get; set; }
    }

    public class SpryngMessageListData
    {
        [JsonProperty("messages")]
        public List<SpryngMessage> Messages { get; set; }

        /// <summary>
        /// TotalCount and the page numbers are taken as sent; nothing here checks them against the
        /// number of entries in Messages.
        /// </summary>
        [JsonProperty("totalCount")]
        public int TotalCount { get; set; }

        [JsonProperty("currentPage")]
        public int CurrentPage { get; set; }

        [JsonProperty("totalPages")]
        public int TotalPages { get; set; }
    }

    /// <summary>
    /// Channel, CharacterSet and MessageType start with defaults, so a new instance sends them
    /// unless a caller changes them.
    /// </summary>
    public class SpryngMessageRequest
    {
        [JsonProperty("accountReference")]
        public string AccountReference { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("channel")]
        public string Channel { get; set; } = "SMS";

        [JsonProperty("characterSet")]
        public string CharacterSet { get; set; } = "Auto";

        /// <summary>
        /// Because null values are ignored here, setting MessageType to null drops the key instead
        /// of sending the default. Channel and CharacterSet lack this setting and would be written
        /// as null.
        /// </summary>
        [JsonProperty("messageType", NullValueHandling = NullValueHandling.Ignore)]
        public string MessageType { get; set; } = "NotificationsAndReminders";

        /// <summary>
        /// From and MetaData have no default, so they stay out of the JSON until set.
        /// </summary>
        [JsonProperty("from", NullValueHandling = NullValueHandling.Ignore)]
        public string From { get; set; }

        [JsonProperty("metaData", NullValueHandling = NullValueHandling.Ignore)]
        public Dictionary<string, string> MetaData { get; set; }

        /// <summary>
        /// Created up front so callers can set Body.Text directly; if left untouched, it sends a
        /// body whose text is null.
        /// </summary>
        [JsonProperty("body")]
        public SpryngMessageBody Body { get; set; } = new SpryngMessageBody();

        /// <summary>
        /// Starts empty so recipients can be added directly; an untouched list is sent as an empty
        /// array.
        /// </summary>
        [JsonProperty("recipients")]
        public List<SpryngRecipient> Recipients { get; set; } = new List<SpryngRecipient>();
    }

    public class SpryngMessageBody
    {
        [JsonProperty("text")]
        public string Text { get; set; }
    }

    public class SpryngRecipient
    {
        [JsonProperty("msisdn")]
        public string Msisdn { get; set; }
    }

    public class SpryngSendResponse
    {
        /// <summary>
        /// Data or Errors may be missing from a reply and then stays null, so check both before
        /// use.
        /// </summary>
        [JsonProperty("data")]
        public SpryngSendData Data { get; set; }

        [JsonProperty("errors")]
        public List<SpryngError> Errors { get; set; }
    }

    public class SpryngSendData
    {
        [JsonProperty("requestId")]
        public string RequestId { get; set; }

        [JsonProperty("messageIds")]
        public List<string> MessageIds { get; set; }
    }

    public class SpryngError
    {
        [JsonProperty("errorCode")]
        public string ErrorCode { get; set; }

        [JsonProperty("errorMessage")]
        public string ErrorMessage { get; set; }
    }

    /// <summary>
    /// Has no JsonProperty names. It pairs the success and invalid-recipient flags and the error
    /// text with the parsed reply.
    /// </summary>
    public class SpryngSendResult
    {
        public bool Success { get; set; }
        public bool InvalidRecipient { get; set; }
        public string Error { get; set; }
        public SpryngSendResponse Response { get; set; }
    }
}
