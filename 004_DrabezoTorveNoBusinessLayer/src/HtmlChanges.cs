/*
 * Records who last changed a stored HTML form row and when, and reads those records back in bulk.
 * Stamp runs one parameterised UPDATE keyed on html id, language and owner. Load reads every row
 * with a non-null changed date into a dictionary keyed on the same three values. Both methods open
 * their own connection from the user's connection string. Neither throws: any exception goes to
 * the user's error log, so a failed stamp never aborts the caller and a failed load returns
 * whatever was read before the error.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    // Per-form change tracking: stamps a changed + changed_by pair on
    // General.STHTML and exposes a bulk lookup so list views can show
    // "X changed by Y" markers.
    //
    // The IF guard in each command below means this code degrades cleanly
    // if a given database doesn't have the changed_by column.
    public static class HtmlChanges
    {
        public static void Stamp(ConnectedUser aUser, string aHtmlId, string aLanguageId, int aOwnerId, string aEmployee)
        {
            try
            {
                using (var vConn = new SqlConnection(aUser.ConnectionString))
                using (var vCmd = new SqlCommand(
                    "IF COL_LENGTH('General.STHTML', 'changed_by') IS NOT NULL\n" +
                    "    EXEC sp_executesql N'UPDATE General.STHTML SET changed = @now, changed_by = @by WHERE html_id = @id AND lang_id = @lang AND owner_id = @owner',\n" +
                    "         N'@now datetime, @by nvarchar(100), @id nvarchar(50), @lang nvarchar(5), @owner int',\n" +
                    "         @now = @now, @by = @by, @id = @id, @lang = @lang, @owner = @owner",
                    vConn))
                {
                    vCmd.Parameters.AddWithValue("@now",   aUser.Now);
                    // Blank or whitespace names are stored as NULL. Longer names are cut to their
                    // first 100 characters to fit the nvarchar(100) parameter, so a 120-character
                    // name keeps characters 0 to 99.
                    vCmd.Parameters.AddWithValue("@by",    string.IsNullOrWhiteSpace(aEmployee) ? (object)DBNull.Value : (aEmployee.Length > 100 ? aEmployee.Substring(0, 100) : aEmployee));
                    // A null id or language is sent as an empty string rather than null.
                    vCmd.Parameters.AddWithValue("@id",    aHtmlId    ?? string.Empty);
                    vCmd.Parameters.AddWithValue("@lang",  aLanguageId ?? string.Empty);
                    vCmd.Parameters.AddWithValue("@owner", aOwnerId);
                    vConn.Open();
                    vCmd.ExecuteNonQuery();
                }
            }
            catch (Exception vEx)
            {
                aUser.InsertLoggingError(vEx);
            }
        }

        public static Dictionary<(string HtmlId, string LangId, int OwnerId), HtmlChange> Load(ConnectedUser aUser)
        {
            var vResult = new Dictionary<(string, string, int), HtmlChange>();
            try
            {
                using (var vConn = new SqlConnection(aUser.ConnectionString))
                using (var vCmd = new SqlCommand(
                    "IF COL_LENGTH('General.STHTML', 'changed_by') IS NOT NULL\n" +
                    "    EXEC sp_executesql N'SELECT html_id, lang_id, owner_id, changed, changed_by FROM General.STHTML WHERE changed IS NOT NULL'",
                    vConn))
                {
                    vConn.Open();
                    using (var vReader = vCmd.ExecuteReader())
                    {
                        while (vReader.Read())
                        {
                            // Ids and languages are upper-cased with the invariant culture, and a
                            // NULL language becomes an empty string. Callers must look up with
                            // upper-case values to get a match.
                            var vKey = (
                                (vReader.GetString(0) ?? string.Empty).ToUpperInvariant(),
                                vReader.IsDBNull(1) ? string.Empty : (vReader.GetString(1) ?? string.Empty).ToUpperInvariant(),
                                vReader.GetInt32(2)
                            );
                            // This uses indexer assignment, not Add. If two rows fold to the same
                            // key after upper-casing, the later row replaces the earlier one
                            // instead of throwing.
                            vResult[vKey] = new HtmlChange
                            {
                                On = vReader.GetDateTime(3),
                                By = vReader.IsDBNull(4) ? string.Empty : vReader.GetString(4)
                            };
                        }
                    }
                }
            }
            catch (Exception vEx)
            {
                aUser.InsertLoggingError(vEx);
            }
            // When the changed_by column is missing, the IF skips the SELECT. Read then returns
            // false at once and an empty dictionary comes back.
            return vResult;
        }
    }

    /// <summary>
    /// Holds one change record as read by Load. By is empty when changed_by was NULL.
    /// </summary>
    public sealed class HtmlChange
    {
        public DateTime On { get; set; }
        public string By { get; set; } = string.Empty;
    }
}
