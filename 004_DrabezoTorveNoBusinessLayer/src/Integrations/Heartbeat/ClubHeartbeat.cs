/*
 * Plain data carrier describing one club installation for a heartbeat: identity, version, member
 * counts, license, database connection and web settings.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Heartbeat
{
    public class ClubHeartbeat
    {
        public string DbId { get; set; }
        public int ClubMemberId { get; set; }
        public string CompanyName { get; set; }
        public string ClientPc { get; set; }
        public string TorveNoVersion { get; set; }
        public int ActiveMembers { get; set; }
        public int TotalMembers { get; set; }
        public string LicenseKey { get; set; }
        public DateTime LicenseEndDate { get; set; }
        public string DbServer { get; set; }
        public string DbName { get; set; }
        public string DbUser { get; set; }
        public string DbPwd { get; set; }
        public string WebBaseUrl { get; set; }
        public string WebToken { get; set; }
        /// <summary>
        /// Defaults to 2, so every new instance reports schema version 2 unless a caller overrides
        /// it.
        /// </summary>
        public int SchemaVersion { get; set; } = 2;
        public string ThemeColor { get; set; }
    }
}
