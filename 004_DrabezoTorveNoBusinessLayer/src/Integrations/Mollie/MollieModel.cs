/*
 * Data shapes for a connect authorization flow and for a terminal list, read with Newtonsoft.Json;
 * MollieModel itself has no members.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Mollie
{
    public class MollieModel
    {
    }

    // Models for Mollie Connect derived from https://docs.mollie.com/reference/v2/connect-api/get-access-token

    public class MollieAuthResult
    {
        /// <summary>
        /// Result of one authorization: the state, the refresh token and the list of profiles.
        /// </summary>
        public string State { get; set; }
        public string RefreshToken { get; set; }
        public List<MollieProfileDto> Profiles { get; set; }
    }

    public class MollieProfileDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class MollieAuthPollResponse
    {
        /// <summary>
        /// Poll reply with separate Ready and Failed flags, so a caller checks both; Data holds the
        /// result and Message holds a text.
        /// </summary>
        public bool Ready { get; set; }
        public MollieAuthResult Data { get; set; }
        public bool Failed { get; set; }
        public string Message { get; set; }
    }

    // Models for Terminals derived from https://docs.mollie.com/reference/v2/terminals-api/list-terminals#200-response

    public class MollieTerminals
    {
        public int Count { get; set; }
        /// <summary>
        /// Maps the JSON key "_embedded" onto Embedded, since the leading underscore would
        /// otherwise keep the names from matching.
        /// </summary>
        [JsonProperty("_embedded")] public List<MollieTerminal> Embedded { get; set; }
    }

    public class MollieTerminal
    {
        public string Id { get; set; }
        public string ProfileId { get; set; }
        public string Status { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public string SerialNumber { get; set; }
        public string Currency { get; set; }
        public string Description { get; set; }
        public DateTime CreatedAt { get; set; }
        public DateTime UpdatedAt { get; set; }
        /// <summary>
        /// Same attribute mapping for the "_links" key.
        /// </summary>
        [JsonProperty("_links")] public MollieTerminalLinks Links { get; set; }
    }

    public class MollieTerminalLinks
    {
        public MollieLink Self { get; set; }
        public MollieLink Documentation { get; set; }
    }
    /// <summary>
    /// One link, made of an href and its type.
    /// </summary>
    public class MollieLink
    {
        public string Href { get; set; }
        public string Type { get; set; }
    }
}
