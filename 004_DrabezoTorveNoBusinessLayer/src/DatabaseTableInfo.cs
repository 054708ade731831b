using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// One row of the table-size report, with lookups that decide whether the table may be cleaned
	/// and how it is described. All lookups ignore case and return null or false when TableName is
	/// null.
	/// </summary>
	public class DatabaseTableInfo
	{
        //################################################################
        //# list of tables that may be cleaned up
        //################################################################

        private static readonly HashSet<string> CleanableTables = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "STSENTITEMS",
            "STLOGGING",
            "STSERVICELOGGING",
            "STLOGIN",
            "STINBOX",
            "STOUTBOX",
            "STCALENDARHISTORY",
            "STPARAMETERHISTORY",
            "STNOTIFICATION",
            "STJOBLOG",
        };

        //################################################################
        //# friendly descriptions for database cleanup tables
        //################################################################

        private static readonly Dictionary<string, string> FriendlyDescriptions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "STLOGGING", "General logging" },
            { "STSERVICELOGGING", "Services logging" },
            { "STLOGIN", "Login logging" },
            { "STCALENDARHISTORY", "Logging activities" },
            { "STPARAMETERHISTORY", "Logging parameters" },
            { "STJOBLOG", "Databasejob logging" },
            { "STMEMBERCONTRACT", "Membercontracts" },
            { "STAPIKEYLOGGING", "Partner API Logging" }
        };

        //# maps table → (key, suffix, suffixKeyForLocalizing)

        private static readonly Dictionary<string, (string? key, string? suffix, string? suffixKeyForLocalizing)> FriendlyDescriptionKeys = new Dictionary<string, (string?, string?, string?)>(StringComparer.OrdinalIgnoreCase)
        {
            { "STINBOX", ("lblInBox", null, null) },                                               // Inbox
            { "STOUTBOX", ("LBLOUTBOX", null, null) },                                              // Outbox
            { "STSENTITEMS", ("LBLSENTITEMS", null, null) },                                           // Sent items
            { "STNOTIFICATION", ("lblNotifications", null, null) },                                  // Notifications
            { "STSET", ("LBLPLANNERPROGRAMS", null, null) },                                    // Classes
            { "STCALENDAR", ("NODECALENDARS", null, null) },                                     // Calendars
            { "STEMAILFILE", ("lblAttachments", " (EMAIL)", null) },                               // Attachments (EMAIL)
            { "STMEMBERATTACHMENT", ("lblAttachments", " (MEMBER)", null) },                       // Attachments (MEMBER)
            { "STEXERCISEPICTURE", ("lblImages", null, "lblexercises") },     // Images (localized; suffix is itself a resource key)
            { "STMEMBERPAY", ("NODESUBS", null, null) },                                     // Subscription payments
        };

        public string? SchemaName { get; set; }
        public string? TableName { get; set; }

        /// <summary>
        /// Fully qualified name of the table, e.g. [dbo].[STLOGGING].
        /// </summary>
        public string FullTableName => $"[{SchemaName}].[{TableName}]";

        /// <summary>
        /// Number of rows in the table.
        /// </summary>
        public long RowCount { get; set; }

        /// <summary>
        /// Total space reserved for the table including indexes, in megabytes.
        /// </summary>
        public decimal TotalSpaceMB { get; set; }

        /// <summary>
        /// Space actually used by data, in megabytes.
        /// </summary>
        public decimal UsedSpaceMB { get; set; }

        /// <summary>
        /// Friendly description for cleanup data, e.g. "General logging", or null.
        /// </summary>
        public string? Description => this.TableName != null && FriendlyDescriptions.TryGetValue(this.TableName, out var desc)
            ? desc
            : null;

        /// <summary>
        /// The resource key for the description. A table may have both a literal Description and a
        /// key, or only one of them, or neither.
        /// </summary>
        public string? DescriptionKey => this.TableName != null && FriendlyDescriptionKeys.TryGetValue(this.TableName, out var tuple)
            ? tuple.key
            : null;

        /// <summary>
        /// A literal text appended after the localized key, e.g. " (EMAIL)", so two tables sharing
        /// "lblAttachments" stay distinct.
        /// </summary>
        public string? DescriptionKeySuffix => this.TableName != null && FriendlyDescriptionKeys.TryGetValue(this.TableName, out var tuple)
            ? tuple.suffix
            : null;

        /// <summary>
        /// When non-null, names a translation key for the description suffix.
        /// </summary>
        public string? DescriptionKeySuffixKey => this.TableName != null && FriendlyDescriptionKeys.TryGetValue(this.TableName, out var tuple)
            ? tuple.suffixKeyForLocalizing
            : null;

        /// <summary>
        /// Whether the table may be cleaned up.
        /// </summary>
        public bool IsCleanable => this.TableName != null && CleanableTables.Contains(this.TableName);
	}
}
