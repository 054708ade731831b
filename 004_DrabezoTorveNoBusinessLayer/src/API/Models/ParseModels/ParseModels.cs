using System.Collections.Generic;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.ParseModels
{
    /// <summary>
    /// Basisstructuur voor een registratie aanvraag in Parse-server (IOS-device)
    /// </summary>
    public class IosInstallationRequest
    {
        /// <summary>
        /// Device type (iOS or ANDROID)
        /// </summary>
        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }

        /// <summary>
        /// Token van het apparaat
        /// </summary>
        [JsonProperty("deviceToken")]
        public string DeviceToken { get; set; }

        /// <summary>
        /// MemberId, Class.EmployeeId or "broadcast"
        /// </summary>
        [JsonProperty("channels")]
        public List<string> Channels { get; set; }
    }

    /// <summary>
    /// Structuur voor een registratie aanvraag in Parse-server (ANDROID-device)
    /// </summary>
    public class GcmInstallationRequest
    {
        /// <summary>
        /// Device type (iOS or ANDROID)
        /// </summary>
        [JsonProperty("deviceType")]
        public string DeviceType { get; set; }

        /// <summary>
        /// Push type  (Always gcm)
        /// </summary>
        [JsonProperty("pushType")]
        public string PushType { get; set; }

        /// <summary>
        /// "GCM Sender ID" uit Firebase project
        /// </summary>
        [JsonProperty("GCMSenderId")]
        public string GcmSenderId { get; set; }

        /// <summary>
        /// Token van het apparaat
        /// </summary>
        [JsonProperty("deviceToken")]
        public string DeviceToken { get; set; }

        /// <summary>
        /// MemberId, Class.EmployeeId or "broadcast"
        /// </summary>
        [JsonProperty("channels")]
        public List<string> Channels { get; set; }
    }

    /// <summary>
    /// Informatie ontvangen van Parse-Server na registratie device
    /// </summary>
    public class InstallationResponse
    {
        // Timestamp of installation for Parse
        [JsonProperty("createdAt")]
        public string CreatedAt { get; set; }

        // Id of installation recorded in Parse
        [JsonProperty("objectId")]
        public string ObjectId { get; set; }
    }

    /// <summary>
    /// Filterstructuur voor Push-Notification
    /// </summary>
    public class Filter
    {
        /// <summary>
        /// Id van apparaat ontvangen van registratie (InstallationResponse.ObjectId)
        /// </summary>
        [JsonProperty("objectId")]
        public string ObjectId { get; set; }
    }

    /// <summary>
    /// Data van push-Notification
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Te tonen bericht in notificatie
        /// </summary>
        [JsonProperty("alert")]
        public string Alert { get; set; }

        /// <summary>
        /// Aantal badges te tonen op icon-button voor aanroepen app
        /// </summary>
        [JsonProperty("badge")]
        public int Badge { get; set; }

        /// <summary>
        /// Geluid dat afspeelt als het bericht komt (default)
        /// </summary>
        [JsonProperty("sound")]
        public string Sound { get; set; }

        /// <summary>
        /// Sent under the lowercase key "title", like the other Data fields. Badge is a
        /// non-nullable int, so a Data object that never sets it still sends 0.
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }
    }

    /// <summary>
    /// Verzendstructuur van push-notification
    /// </summary>
    public class NotificationRequest
    {
        /// <summary>
        /// Builds a request aimed at a single installation: the filter matches one objectId, the
        /// value returned in InstallationResponse.ObjectId, so each request reaches one device
        /// rather than a channel.
        /// </summary>
        public NotificationRequest(string objectId, Data data)
        {
            // A null objectId still creates a Filter, and with Newtonsoft's default null handling
            // it is sent as "objectId": null instead of leaving out "where".
            Where = new Filter { ObjectId = objectId };
            // The Data instance is stored as passed; a null here is sent as "data": null.
            Data = data;
        }

        /// <summary>
        /// Adressen voor verzenden
        /// </summary>
        [JsonProperty("where")]
        public Filter Where { get; set; }

        /// <summary>
        /// Verzonden gegevens
        /// </summary>
        [JsonProperty("data")]
        public Data Data { get; set; }
    }
}
