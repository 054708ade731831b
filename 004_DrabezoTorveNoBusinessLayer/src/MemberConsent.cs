using System;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer;

/// <summary>One append-only GDPR consent record (per SYSTEM-HEALTH-CONDITIONS: raadpleging gezondheidsgegevens).</summary>
public class MemberConsent
{
    public int Id { get; set; }
    public string Kind { get; set; } = string.Empty;
    public string TextVersion { get; set; } = string.Empty;
    public string Text { get; set; } = string.Empty;
    public DateTime GivenOn { get; set; }
    public string GivenBy { get; set; } = string.Empty;
    public string Source { get; set; } = string.Empty;
    public int? SubmissionId { get; set; }
    public DateTime? RevokedOn { get; set; }
    public string RevokedBy { get; set; } = string.Empty;
    public bool Active => RevokedOn is null;
}

/// <summary>
/// GDPR consent records — recorded, listed and (on the member's request) withdrawn.
/// The Member.STMEMBERCONSENT table is optional: without it the calls do nothing.
/// </summary>
public class MemberConsents : BusinessObject
{
    public const string Health = "health";
    public const string HealthDeclined = "health_declined";

    /// <summary>
    /// GDPR parameter: how many days after the health-consent withdrawal the declaration
    /// is still kept before the health-data erasure runs.
    /// </summary>
    public const string RevokedRetentionParameter = "deletion_days_health_revoked";
    public const int RevokedRetentionDefault = 30;

    public MemberConsents(ConnectedUser aConnectedUser) { ConnectedUser = aConnectedUser; }

    /// <summary>Records one consent decision (the decision per category is recorded separately).</summary>
    public void Record(int aMemberId, string aKind, string aTextVersion, string aText, string aGivenBy, string aSource, int? aSubmissionId)
    {
        using SqlConnection cn = ConnectedUser.GetConnection();
        using SqlCommand cmd = new(@"
IF OBJECT_ID('Member.STMEMBERCONSENT', 'U') IS NOT NULL
    EXEC sp_executesql N'INSERT INTO Member.STMEMBERCONSENT (member_id, kind, text_version, consent_text, given_on, given_by, source, submission_id)
        VALUES (@member_id, @kind, @version, @text, @now, @by, @source, @submission_id)',
        N'@member_id int, @kind varchar(30), @version varchar(40), @text nvarchar(1000), @now datetime, @by nvarchar(100), @source varchar(20), @submission_id int',
        @member_id, @kind, @version, @text, @now, @by, @source, @submission_id;", cn);
        cmd.Parameters.AddWithValue("@member_id", aMemberId);
        cmd.Parameters.AddWithValue("@kind", aKind);
        // Values are cut to the declared column sizes, e.g. a 45-character version keeps its first
        // 40, so the insert does not fail on truncation; empty version and text are stored as
        // NULL.
        cmd.Parameters.AddWithValue("@version", string.IsNullOrEmpty(aTextVersion) ? DBNull.Value : Truncate(aTextVersion, 40));
        cmd.Parameters.AddWithValue("@text", string.IsNullOrEmpty(aText) ? DBNull.Value : Truncate(aText, 1000));
        cmd.Parameters.AddWithValue("@now", Now);
        // A null given-by is stored as an empty string, not as NULL.
        cmd.Parameters.AddWithValue("@by", Truncate(aGivenBy ?? string.Empty, 100));
        cmd.Parameters.AddWithValue("@source", aSource);
        cmd.Parameters.AddWithValue("@submission_id", aSubmissionId.HasValue ? aSubmissionId.Value : DBNull.Value);
        cmd.ExecuteNonQuery();
    }

    /// <summary>Withdraws all active consents of one category for a member. Returns the number withdrawn.</summary>
    public int Revoke(int aMemberId, string aKind, string aBy)
    {
        using SqlConnection cn = ConnectedUser.GetConnection();
        using SqlCommand cmd = new(@"
IF OBJECT_ID('Member.STMEMBERCONSENT', 'U') IS NOT NULL
    EXEC sp_executesql N'UPDATE Member.STMEMBERCONSENT SET revoked_on = @now, revoked_by = @by
        WHERE member_id = @member_id AND kind = @kind AND revoked_on IS NULL',
        N'@member_id int, @kind varchar(30), @now datetime, @by nvarchar(100)', @member_id, @kind, @now, @by;", cn);
        cmd.Parameters.AddWithValue("@member_id", aMemberId);
        cmd.Parameters.AddWithValue("@kind", aKind);
        cmd.Parameters.AddWithValue("@now", Now);
        cmd.Parameters.AddWithValue("@by", Truncate(aBy ?? string.Empty, 100));
        // Returns -1 when the table is missing, because no row count is reported then; callers
        // testing for zero should allow for that.
        return cmd.ExecuteNonQuery();
    }

    /// <summary>Latest record of a consent category for a member, for the Member card.</summary>
    public MemberConsent Latest(int aMemberId, string aKind)
    {
        using SqlConnection cn = ConnectedUser.GetConnection();
        using SqlCommand cmd = new(@"
IF OBJECT_ID('Member.STMEMBERCONSENT', 'U') IS NOT NULL
    EXEC sp_executesql N'SELECT TOP 1 consent_id, kind, ISNULL(text_version, ''''), ISNULL(consent_text, ''''), given_on, ISNULL(given_by, ''''), source,
               submission_id, revoked_on, ISNULL(revoked_by, '''')
        FROM Member.STMEMBERCONSENT WHERE member_id = @member_id AND kind = @kind ORDER BY given_on DESC, consent_id DESC',
        N'@member_id int, @kind varchar(30)', @member_id, @kind;", cn);
        cmd.Parameters.AddWithValue("@member_id", aMemberId);
        cmd.Parameters.AddWithValue("@kind", aKind);
        using SqlDataReader rd = cmd.ExecuteReader();
        // Null both when the member has no record of this kind and when the table is missing.
        if (!rd.Read()) { return null; }
        return new MemberConsent
        {
            Id = rd.GetInt32(0),
            Kind = rd.GetString(1),
            TextVersion = rd.GetString(2),
            Text = rd.GetString(3),
            GivenOn = rd.GetDateTime(4),
            GivenBy = rd.GetString(5),
            Source = rd.GetString(6),
            SubmissionId = rd.IsDBNull(7) ? (int?)null : rd.GetInt32(7),
            RevokedOn = rd.IsDBNull(8) ? (DateTime?)null : rd.GetDateTime(8),
            RevokedBy = rd.GetString(9),
        };
    }

    /// <summary>
    /// True when the member withdrew consent for health data — their health
    /// data must not be used after the withdrawal date.
    /// </summary>
    public bool HealthRevoked(int aMemberId)
    {
        MemberConsent consent = Latest(aMemberId, Health);
        // Only the latest health record counts: consent given again after a withdrawal makes this
        // false again.
        return consent is not null && !consent.Active;
    }

    /// <summary>
    /// Days the withdrawal declaration is kept before the health-data erasure.
    /// Defaults to <see cref="RevokedRetentionDefault"/> days when the parameter
    /// is missing or outside 1 to 3650.
    /// </summary>
    public int RevokedRetentionDays(int aOwnerId = 0)
    {
        string value = GetParameterValue(RevokedRetentionParameter, aOwnerId);
        // Values outside 1 to 3650, or text that is not a number, fall back to 30; e.g. "0" gives
        // 30 and "90" gives 90.
        return int.TryParse(value, out int days) && days >= 1 && days <= 3_650
            ? days
            : RevokedRetentionDefault;
    }

    private static string Truncate(string aText, int aLength) =>
        aText.Length > aLength ? aText.Substring(0, aLength) : aText;
}
