/*
 * Stores and reads AI client grants in General.STAIGRANT and per-call log rows in General.STAILOG.
 * Each method opens its own connection from ConnectedUser and takes "now" from ConnectedUser.Now,
 * so all times follow that clock. A grant is written by CreateGrant, checked with FindGrant, kept
 * alive through RotateRefresh and TouchGrant, and ended by RevokeGrant. Grant reads share the
 * GrantSelect text and are mapped by ReadGrant. Str turns database NULLs into empty strings for
 * the string properties.
 */
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
  public class AiGrant
  {
    public string GrantId { get; set; } = string.Empty;
    public int EmployeeId { get; set; }
    public string EmployeeName { get; set; } = string.Empty;
    public string ClientName { get; set; } = string.Empty;
    public string Scope { get; set; } = string.Empty;
    public string RefreshJti { get; set; } = string.Empty;
    public DateTime CreatedOn { get; set; }
    public DateTime? LastUsedOn { get; set; }
    public DateTime ExpiresOn { get; set; }
    public DateTime? RevokedOn { get; set; }
    public string RevokedBy { get; set; } = string.Empty;
    /// <summary>
    /// Active means not revoked and expiring strictly after aNow, so an expiry equal to aNow counts
    /// as inactive. RotateRefresh and GetActiveGrants use the same test in SQL.
    /// </summary>
    public bool IsActive(DateTime aNow) { return !RevokedOn.HasValue && ExpiresOn > aNow; }
  }

  /// <summary>Een tool-call/aanroeploglijn (General.STAILOG).</summary>
  public class AiCallLog
  {
    public DateTime CreatedOn { get; set; }
    public string GrantId { get; set; } = string.Empty;
    public int? ApiKeyId { get; set; }
    public int? EmployeeId { get; set; }
    /// <summary>
    /// Only GetRecentLog fills this from the employee join; InsertLog does not write it.
    /// </summary>
    public string EmployeeName { get; set; } = string.Empty;
    public string ClientName { get; set; } = string.Empty;
    public string Tool { get; set; } = string.Empty;
    public int? ClubId { get; set; }
    public bool Success { get; set; }
    public string Error { get; set; } = string.Empty;
    public int DurationMs { get; set; }
  }

  public class AiConnections : BusinessObject
  {
    /// <summary>
    /// The LEFT JOIN keeps grants that have no matching employee; their name becomes an empty
    /// string after trimming. Callers append their own WHERE clause to this text.
    /// </summary>
    private const string GrantSelect = @"
        SELECT g.grant_id, g.employee_id, g.client_name, g.scope, g.refresh_jti, g.created_on, g.last_used_on, g.expires_on, g.revoked_on, g.revoked_by,
               LTRIM(RTRIM(ISNULL(e.firstname, '') + ' ' + ISNULL(e.name, ''))) AS employee_name
        FROM General.STAIGRANT g
        LEFT JOIN Employee.STEMP e ON e.emp_id = g.employee_id";

    public AiConnections(ConnectedUser aConnectedUser)
    {
      this.ConnectedUser = aConnectedUser;
    }

    /// <summary>
    /// last_used_on starts equal to created_on. The client name and scope pass through Truncate
    /// with limits of 100 and 200. The hash and JTI are stored as given. client_hash is not part of
    /// GrantSelect, so no read here returns it.
    /// </summary>
    public void CreateGrant(string aGrantId, int aEmployeeId, string aClientName, string aClientHash,
      string aScope, string aRefreshJti, DateTime aExpiresOn)
    {
      using (SqlConnection connection = this.ConnectedUser.GetConnection())
      using (SqlCommand command = new SqlCommand(@"
            INSERT INTO General.STAIGRANT (grant_id, employee_id, client_name, client_hash, scope, refresh_jti, created_on, last_used_on, expires_on)
            VALUES (@grant, @employee, @client, @hash, @scope, @jti, @now, @now, @expires)", connection))
      {
        command.Parameters.AddWithValue("@grant", aGrantId);
        command.Parameters.AddWithValue("@employee", aEmployeeId);
        command.Parameters.AddWithValue("@client", Truncate(aClientName, 100));
        command.Parameters.AddWithValue("@hash", aClientHash);
        command.Parameters.AddWithValue("@scope", Truncate(aScope, 200));
        command.Parameters.AddWithValue("@jti", aRefreshJti);
        command.Parameters.AddWithValue("@now", this.ConnectedUser.Now);
        command.Parameters.AddWithValue("@expires", aExpiresOn);
        command.ExecuteNonQuery();
      }
    }

    public AiGrant FindGrant(string aGrantId)
    {
      // Null or empty ids return null without a database round trip.
      if (string.IsNullOrEmpty(aGrantId))
      {
        return null;
      }
      using (SqlConnection connection = this.ConnectedUser.GetConnection())
      using (SqlCommand command = new SqlCommand(GrantSelect + " WHERE g.grant_id = @grant", connection))
      {
        command.Parameters.AddWithValue("@grant", aGrantId);
        using (SqlDataReader reader = command.ExecuteReader())
          return reader.Read() ? ReadGrant(reader) : null;
      }
    }

    /// <summary>
    /// De roterende refresh-stap. De controle <c>refresh_jti</c> = de huidige JTI is het
    /// reuse-vangnet: een teruggestuurde oude refresh vindt geen rij meer.
    /// </summary>
    public bool RotateRefresh(string aGrantId, string aCurrentJti, string aNewJti, DateTime aExpiresOn)
    {
      // The single UPDATE makes the check and the swap one step. If two calls arrive with the same
      // current JTI, the first replaces it and the second matches no row and returns false. A
      // false result does not say whether the grant was unknown, revoked, expired or had a
      // different JTI.
      using (SqlConnection connection = this.ConnectedUser.GetConnection())
      using (SqlCommand command = new SqlCommand(@"
            UPDATE General.STAIGRANT SET refresh_jti = @new, expires_on = @expires, last_used_on = @now
            WHERE grant_id = @grant AND refresh_jti = @current AND revoked_on IS NULL AND expires_on > @now", connection))
      {
        command.Parameters.AddWithValue("@grant", aGrantId);
        command.Parameters.AddWithValue("@current", aCurrentJti);
        command.Parameters.AddWithValue("@new", aNewJti);
        command.Parameters.AddWithValue("@expires", aExpiresOn);
        command.Parameters.AddWithValue("@now", this.ConnectedUser.Now);
        return command.ExecuteNonQuery() == 1;
      }
    }

    /// <summary>
    /// Only a grant not yet revoked is updated. A second call returns false and keeps the first
    /// revoked_on and revoked_by. Expiry is not checked, so an expired grant can still be revoked.
    /// </summary>
    public bool RevokeGrant(string aGrantId, string aRevokedBy)
    {
      using (SqlConnection connection = this.ConnectedUser.GetConnection())
      using (SqlCommand command = new SqlCommand(@"
            UPDATE General.STAIGRANT SET revoked_on = @now, revoked_by = @by
            WHERE grant_id = @grant AND revoked_on IS NULL", connection))
      {
        command.Parameters.AddWithValue("@grant", aGrantId);
        command.Parameters.AddWithValue("@by", Truncate(aRevokedBy, 100));
        command.Parameters.AddWithValue("@now", this.ConnectedUser.Now);
        return command.ExecuteNonQuery() == 1;
      }
    }

    /// <summary>
    /// Updates last_used_on with no check on revocation or expiry. An unknown id changes nothing
    /// and raises no error.
    /// </summary>
    public void TouchGrant(string aGrantId)
    {
      using (SqlConnection connection = this.ConnectedUser.GetConnection())
      using (SqlCommand command = new SqlCommand("UPDATE General.STAIGRANT SET last_used_on = @now WHERE grant_id = @grant", connection))
      {
        command.Parameters.AddWithValue("@grant", aGrantId);
        command.Parameters.AddWithValue("@now", this.ConnectedUser.Now);
        command.ExecuteNonQuery();
      }
    }

    /// <summary>Actieve grants, nieuwste eerst.</summary>
    public List<AiGrant> GetActiveGrants()
    {
      List<AiGrant> list = new List<AiGrant>();
      using (SqlConnection connection = this.ConnectedUser.GetConnection())
      using (SqlCommand command = new SqlCommand(GrantSelect + " WHERE g.revoked_on IS NULL AND g.expires_on > @now ORDER BY g.created_on DESC", connection))
      {
        command.Parameters.AddWithValue("@now", this.ConnectedUser.Now);
        using (SqlDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
            list.Add(ReadGrant(reader));
          return list;
        }
      }
    }

    /// <summary>
    /// created_on comes from ConnectedUser.Now, so aLog.CreatedOn and aLog.EmployeeName are not
    /// used. Empty grant, client and error values are stored as NULL. Tool is always passed through
    /// Truncate with a limit of 64 and is never mapped to NULL.
    /// </summary>
    public void InsertLog(AiCallLog aLog)
    {
      using (SqlConnection connection = this.ConnectedUser.GetConnection())
      using (SqlCommand command = new SqlCommand(@"
            INSERT INTO General.STAILOG (created_on, grant_id, api_key_id, employee_id, client_name, tool, club_id, success, error, duration_ms)
            VALUES (@now, @grant, @key, @employee, @client, @tool, @club, @success, @error, @duration)", connection))
      {
        command.Parameters.AddWithValue("@now", this.ConnectedUser.Now);
        command.Parameters.AddWithValue("@grant", string.IsNullOrEmpty(aLog.GrantId) ? (object)DBNull.Value : aLog.GrantId);
        // Boxing a null int? yields null, so the ?? operator substitutes DBNull for missing ids.
        command.Parameters.AddWithValue("@key", (object)aLog.ApiKeyId ?? DBNull.Value);
        command.Parameters.AddWithValue("@employee", (object)aLog.EmployeeId ?? DBNull.Value);
        command.Parameters.AddWithValue("@client", string.IsNullOrEmpty(aLog.ClientName) ? (object)DBNull.Value : (object)Truncate(aLog.ClientName, 100));
        command.Parameters.AddWithValue("@tool", Truncate(aLog.Tool, 64));
        command.Parameters.AddWithValue("@club", (object)aLog.ClubId ?? DBNull.Value);
        command.Parameters.AddWithValue("@success", aLog.Success);
        command.Parameters.AddWithValue("@error", string.IsNullOrEmpty(aLog.Error) ? (object)DBNull.Value : (object)Truncate(aLog.Error, 300));
        command.Parameters.AddWithValue("@duration", aLog.DurationMs);
        command.ExecuteNonQuery();
      }
    }

    public List<AiCallLog> GetRecentLog(int aMax)
    {
      List<AiCallLog> list = new List<AiCallLog>();
      using (SqlConnection connection = this.ConnectedUser.GetConnection())
      using (SqlCommand command = new SqlCommand(@"
            SELECT TOP (@max) l.created_on, l.grant_id, l.api_key_id, l.employee_id, l.client_name, l.tool, l.club_id, l.success, l.error, l.duration_ms,
                   LTRIM(RTRIM(ISNULL(e.firstname, '') + ' ' + ISNULL(e.name, ''))) AS employee_name
            FROM General.STAILOG l
            LEFT JOIN Employee.STEMP e ON e.emp_id = l.employee_id
            ORDER BY l.log_id DESC", connection))
      {
        // The row count is clamped to the range 1 to 500. For example, 0 gives 1 and 1000 gives
        // 500.
        command.Parameters.AddWithValue("@max", Math.Max(1, Math.Min(aMax, 500)));
        using (SqlDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
            list.Add(new AiCallLog
            {
              CreatedOn = Convert.ToDateTime(reader["created_on"]),
              GrantId = Str(reader["grant_id"]),
              ApiKeyId = reader["api_key_id"] == DBNull.Value ? (int?)null : Convert.ToInt32(reader["api_key_id"]),
              EmployeeId = reader["employee_id"] == DBNull.Value ? (int?)null : Convert.ToInt32(reader["employee_id"]),
              EmployeeName = Str(reader["employee_name"]),
              ClientName = Str(reader["client_name"]),
              Tool = Str(reader["tool"]),
              ClubId = reader["club_id"] == DBNull.Value ? (int?)null : Convert.ToInt32(reader["club_id"]),
              Success = Convert.ToBoolean(reader["success"]),
              Error = Str(reader["error"]),
              DurationMs = Convert.ToInt32(reader["duration_ms"])
            });
          return list;
        }
      }
    }

    /// <summary>
    /// Expects the columns produced by GrantSelect. Nullable dates stay null, and missing strings
    /// become empty strings through Str.
    /// </summary>
    private static AiGrant ReadGrant(SqlDataReader aReader)
    {
      return new AiGrant
      {
        GrantId = Str(aReader["grant_id"]),
        EmployeeId = Convert.ToInt32(aReader["employee_id"]),
        EmployeeName = Str(aReader["employee_name"]),
        ClientName = Str(aReader["client_name"]),
        Scope = Str(aReader["scope"]),
        RefreshJti = Str(aReader["refresh_jti"]),
        CreatedOn = Convert.ToDateTime(aReader["created_on"]),
        LastUsedOn = aReader["last_used_on"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(aReader["last_used_on"]),
        ExpiresOn = Convert.ToDateTime(aReader["expires_on"]),
        RevokedOn = aReader["revoked_on"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(aReader["revoked_on"]),
        RevokedBy = Str(aReader["revoked_by"])
      };
    }

    /// <summary>
    /// Convert.ToString is reached only for non-NULL values, so the string properties filled from
    /// this never receive a database NULL.
    /// </summary>
    private static string Str(object aValue)
    {
      return aValue == DBNull.Value ? string.Empty : Convert.ToString(aValue);
    }
  }
}
