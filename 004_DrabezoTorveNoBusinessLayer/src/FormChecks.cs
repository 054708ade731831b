/*
 * Keeps coach form checks for a fitness tenant: short member videos plus replies with optional
 * voice messages, stored as rows in SQL Server tables and as blobs in a private storage container.
 * A member calls BeginUpload to create a row in the uploading status, then AddChunkAsync once per
 * 4 MB block, then CommitUploadAsync, which joins the blocks, checks size and magic bytes, and
 * opens the clip to a coach. Coaches and members then trade replies through AddReplyAsync, which
 * moves the status between open and answered, resets the seen markers, and sends push
 * notifications. Clips leave storage when the member withdraws them, when a check fails, or when
 * RunIfDue triggers the daily retention pass; the metadata rows are kept with purged_on set. Every
 * read goes through Query, which joins member, scheme and employee names and works out the expiry
 * date from the tenant's retention setting.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.BusinessLayer.BlobStorage;
using static Drabezo.TorveNo.BusinessLayer.Notifications;

namespace Drabezo.TorveNo.BusinessLayer
{
  /// <summary>
  /// Form check: a short video a member films for their coach. The video follows the member's data
  /// retention rules: retention period after which it is deleted, while still "Not yet submitted" a
  /// day, or after a withdrawal. The metadata, question, response and note-taking give visibility.
  /// </summary>
  public class FormChecks : BusinessObject
  {
    /// <summary>Private storage container; blob names start with the owner's container name.</summary>
    public const string Container = "coachmedia";

    /// <summary>
    /// Status lifecycle: BeginUpload inserts uploading, a successful commit or a member reply sets
    /// open, and a coach reply sets answered; rows still uploading are hidden from list queries and
    /// from replies.
    /// </summary>
    public const string StatusUploading = "uploading";
    public const string StatusOpen = "open";
    public const string StatusAnswered = "answered";

    /// <summary>Client-side cap; the API enforces it again so a hacked client can not get past.</summary>
    public const int MaxVideoSeconds = 60;

    /// <summary>Allowed retention periods, in days.</summary>
    public static readonly int[] RetentionChoices = new[] { 30, 60, 90, 180, 365 };

    /// <summary>Default retention, in days.</summary>
    public const int DefaultRetentionDays = 90;

    /// <summary>Settings parameter for the retention.</summary>
    public const string RetentionParameter = "workout_formcheck_retention_days";

    /// <summary>
    /// Upper bound on the clip size we accept: 150 MB.
    /// </summary>
    public const long MaxVideoBytes = 150L * 1024 * 1024;

    /// <summary>The client uploads in 4 MB blocks.</summary>
    public const int ChunkBytes = 4 * 1024 * 1024;
    /// <summary>
    /// 38 blocks of 4 MiB come to 159,383,552 bytes, just over MaxVideoBytes (157,286,400), while
    /// 37 blocks give only 155,189,248. So 38 is the smallest count that can hold a full-size clip,
    /// and the size check after commit catches the overshoot.
    /// </summary>
    public const int MaxChunks = 38;

    /// <summary>
    /// Voice limits are checked in AddReplyAsync, where the reported duration gets one second of
    /// slack (more than 121 seconds is refused).
    /// </summary>
    public const int MaxVoiceSeconds = 120;
    /// <summary>
    /// 10 MiB = 10,485,760 bytes; a longer voice byte array is refused before it is sniffed or
    /// uploaded.
    /// </summary>
    public const int MaxVoiceBytes = 10 * 1024 * 1024;

    /// <summary>
    /// Note and reply texts are cut to these lengths by Cut rather than refused.
    /// </summary>
    public const int MaxNoteLength = 1000;
    public const int MaxReplyLength = 2000;

    /// <summary>Minutes within which further coach replies do not notify the member again.</summary>
    public const int NotifyBundleMinutes = 5;

    /// <summary>Clips a coach may see: their own, those of members in their schemes, and coach-less clips of members without any coach.</summary>
    private const string CoachFilterSql = @"(f.coach_emp_id = @emp_id
        OR EXISTS (SELECT 1 FROM Fitness.STMEMBERSCHEME cs WHERE cs.member_id = f.member_id AND cs.emp_id = @emp_id)
        OR (f.coach_emp_id IS NULL AND NOT EXISTS (SELECT 1 FROM Fitness.STMEMBERSCHEME cs WHERE cs.member_id = f.member_id AND cs.emp_id IS NOT NULL)))";

    /// <summary>
    /// The connected user supplies the database connection, the tenant clock (Now), the parameters
    /// and the blob storage for every instance method.
    /// </summary>
    public FormChecks(ConnectedUser aConnectedUser)
    {
      ConnectedUser = aConnectedUser;
    }

    #region Retention

    /// <summary>The tenant-wide retention period, in days.</summary>
    public static int RetentionDays(ConnectedUser aConnectedUser)
    {
      // Reads the value live from the database first; if that throws for any reason, it falls back
      // to GetParameterValue instead of failing.
      string lValue;
      try { lValue = aConnectedUser.Parameters.GetParameterValueFromDatabase(RetentionParameter); }
      catch (Exception) { lValue = aConnectedUser.Parameters.GetParameterValue(RetentionParameter); }
      // Anything that does not parse or is not one of the allowed choices falls back to 90; for
      // example, a stored "45" or "abc" both yield 90 days.
      return int.TryParse(lValue, out int aDays) && RetentionChoices.Contains(aDays) ? aDays : DefaultRetentionDays;
    }

    public static void SetRetentionDays(ConnectedUser aConnectedUser, int aDays, string aEmployee = "")
    {
      // Coerces the value the same way the reader does, so storing 45 actually stores 90, and the
      // parameter only ever holds an allowed choice.
      aConnectedUser.Parameters.SetParameterValueInDatabase(RetentionParameter, (RetentionChoices.Contains(aDays) ? aDays : DefaultRetentionDays).ToString(), aEmployee);
    }

    #endregion

    #region Member side

    /// <summary>
    /// The member starts an upload and gets the new id. The coach is taken from the given scheme;
    /// failing that, from the member's most recent active scheme that has a coach.
    /// </summary>
    public int BeginUpload(int aMemberId, int aOwnerId, int? aMemberSchemeId, int? aExerciseId, string aExercise, int? aExerciseSequenceNo, int? aSetNo, string aNote)
    {
      // One batch picks the coach, inserts the row and returns the new identity, so the caller
      // gets the id in a single round trip.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
DECLARE @coach int = (SELECT NULLIF(emp_id, @control_panel) FROM Fitness.STMEMBERSCHEME WHERE memberscheme_id = @memberscheme_id AND member_id = @member_id);
IF @coach IS NULL
    SET @coach = (SELECT TOP 1 emp_id FROM Fitness.STMEMBERSCHEME
                  WHERE member_id = @member_id AND emp_id IS NOT NULL AND emp_id <> @control_panel AND ISNULL(archived, 0) = 0
                  ORDER BY CASE WHEN valid_until IS NULL OR valid_until >= @now THEN 0 ELSE 1 END, valid_from DESC, memberscheme_id DESC);
INSERT INTO Fitness.STFORMCHECK (member_id, owner_id, memberscheme_id, exercise_id, exercise_description, exercise_sequence_no, set_no,
    coach_emp_id, member_note, status, created_on)
VALUES (@member_id, @owner_id, @memberscheme_id, @exercise_id, @exercise, @seq, @set_no, @coach, @note, @status, @now);
SELECT CAST(SCOPE_IDENTITY() AS int);", lConnection))
      {
        // In the SQL, the given scheme counts only when it belongs to this member, and NULLIF
        // turns its emp_id into NULL when it equals @control_panel. The fallback then takes a
        // non-archived scheme of the member with another coach: schemes still valid (valid_until
        // NULL or not yet past) come first, then the newest valid_from, then the highest id. If
        // none is found, coach_emp_id stays NULL.
        lCommand.Parameters.AddWithValue("@member_id", aMemberId);
        lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
        lCommand.Parameters.AddWithValue("@memberscheme_id", (object)aMemberSchemeId ?? DBNull.Value);
        lCommand.Parameters.AddWithValue("@exercise_id", (object)aExerciseId ?? DBNull.Value);
        // Cut turns null into an empty string, so the exercise description and the note are never
        // stored as NULL through this path.
        lCommand.Parameters.AddWithValue("@exercise", Cut(aExercise, 100));
        lCommand.Parameters.AddWithValue("@seq", (object)aExerciseSequenceNo ?? DBNull.Value);
        lCommand.Parameters.AddWithValue("@set_no", (object)aSetNo ?? DBNull.Value);
        lCommand.Parameters.AddWithValue("@note", Cut(aNote, MaxNoteLength));
        lCommand.Parameters.AddWithValue("@status", StatusUploading);
        // The value 1 bound here is the same employee id that the SQL treats as having no coach.
        lCommand.Parameters.AddWithValue("@control_panel", 1);
        // The tenant clock is used for created_on; the retention pass and LinkSession later
        // compare against this value.
        lCommand.Parameters.AddWithValue("@now", ConnectedUser.Now);
        // ExecuteScalar returns the SCOPE_IDENTITY of the insert, which is the id the client
        // passes to AddChunkAsync and CommitUploadAsync.
        return Convert.ToInt32(lCommand.ExecuteScalar());
      }
    }

    /// <summary>
    /// Stages one block of the clip, only while the clip is still uploading and belongs to the member.
    /// </summary>
    public async Task<bool> AddChunkAsync(int aId, int aMemberId, int aIndex, byte[] aBytes)
    {
      // Rejects an index outside 0..37, a missing or empty block, or a block over 4 MiB (4,194,304
      // bytes), before any database read.
      if (aIndex < 0 || aIndex >= MaxChunks || aBytes == null || aBytes.Length == 0 || aBytes.Length > ChunkBytes) { return false; }  // 4 MiB = 4,194,304
      // Staging is allowed only for the owning member on a row still uploading and not purged; in
      // any other case it returns false without touching storage.
      FormCheck lFormCheck = GetRow(aId);
      if (lFormCheck == null || lFormCheck.MemberId != aMemberId || lFormCheck.Status != StatusUploading || lFormCheck.PurgedOn.HasValue) { return false; }
      // Block ids are derived from the index, so a re-sent index replaces the earlier block with
      // the same id and the blocks can arrive in any order.
      await Storage().StagePrivateBlockAsync(VideoBlobName(lFormCheck), BlockId(aIndex), aBytes);
      return true;
    }

    /// <summary>
    /// Finalises the blob from the staged blocks, checks size and content, and opens the clip to the
    /// coach. A clip that fails its checks is deleted on the spot, otherwise the retention pass collects it.
    /// Returns the reason on failure.
    /// </summary>
    public async Task<string> CommitUploadAsync(int aId, int aMemberId, int aChunkCount, decimal? aDurationSec)
    {
      FormCheck lRow = GetRow(aId);
      // All ownership and state failures give the same "not found" answer, so a caller cannot tell
      // a foreign id from a finished one.
      if (lRow == null || lRow.MemberId != aMemberId || lRow.Status != StatusUploading || lRow.PurgedOn.HasValue) { return "not found"; }
      // The chunk count is checked before any storage call; an out-of-range count returns
      // "invalid" and leaves the row uploading.
      if (aChunkCount < 1 || aChunkCount > MaxChunks) { return "invalid"; }
      // The client-reported duration gets one second of slack (61 is accepted, 61.5 is not). A
      // clip that is too long is purged at once through Fail, even before commit.
      if (aDurationSec.HasValue && aDurationSec.Value > MaxVideoSeconds + 1M) { return await Fail(lRow, "too long"); }

      // The blob name is fixed by owner container, member and row id, which matches the name used
      // by AddChunkAsync when the blocks were staged.
      string lBlob = VideoBlobName(lRow);
      BlobStorageService lStorage = Storage();
      long lSize;
      // The first commit joins blocks 0..count-1 with a neutral content type so the head bytes can
      // be read. If a block is missing, the commit throws, the row stays uploading, and the daily
      // pass removes it after a day.
      try { lSize = await lStorage.CommitPrivateBlocksAsync(lBlob, Enumerable.Range(0, aChunkCount).Select(BlockId), "application/octet-stream"); }
      catch (Exception) { return "incomplete"; }
      // The size comes from the committed blob, not from the client, so the 150 MiB limit holds
      // even with 38 full blocks.
      if (lSize > MaxVideoBytes) { return await Fail(lRow, "too large"); }

      // Only the first 16 bytes are read; SniffVideo needs at least 12 of them.
      string lType = SniffVideo(await lStorage.ReadPrivateHeadAsync(lBlob, 16));
      if (lType == null) { return await Fail(lRow, "not a video"); }

      // Commits the same block list again, this time with the sniffed content type, so the stored
      // blob carries the real video type.
      await lStorage.CommitPrivateBlocksAsync(lBlob, Enumerable.Range(0, aChunkCount).Select(BlockId), lType);

      // The status = @uploading condition stops a second commit of the same id from overwriting an
      // open or answered row.
      Execute(@"UPDATE Fitness.STFORMCHECK SET status = @open, blob_path = @blob, content_type = @type, size_bytes = @size, duration_sec = @dur
                  WHERE formcheck_id = @id AND status = @uploading",
        ("@open", StatusOpen),
        ("@blob", lBlob),
        ("@type", lType),
        ("@size", lSize),
        ("@dur", (object)aDurationSec ?? DBNull.Value),
        ("@id", aId),
        ("@uploading", StatusUploading));
      // The coach is notified only after the row is open, since NotifyCoach reads the row again.
      NotifyCoach(aId);
      // Null means success; every failure path returns a short reason string instead.
      return null;
    }

    /// <summary>
    /// Used only for clips that fail their checks. It ends the row the same way a purge does, but
    /// touches no voice replies, because a clip still uploading cannot have any.
    /// </summary>
    private async Task<string> Fail(FormCheck aRow, string aReason)
    {
      // A failed delete is ignored here, yet the row is still marked purged, so the retention pass
      // will not pick this blob up again.
      try { await Storage().DeleteBlob(VideoBlobName(aRow)); } catch (Exception) { }
      Execute("UPDATE Fitness.STFORMCHECK SET purged_on = @now, blob_path = NULL WHERE formcheck_id = @id", ("@now", ConnectedUser.Now), ("@id", aRow.Id));
      return aReason;
    }

    /// <summary>
    /// The member pulls a clip they are done with: the blob goes, the metadata stays.
    /// </summary>
    public async Task<bool> WithdrawAsync(int aId, int aMemberId)
    {
      FormCheck lRow = GetRow(aId);
      // A clip that is already purged gives false. A clip still uploading may be withdrawn, which
      // also stops further chunks and the commit.
      if (lRow == null || lRow.MemberId != aMemberId || lRow.PurgedOn.HasValue) { return false; }
      // PurgeAsync deletes the video and every voice reply blob, and it marks the rows only when
      // all deletes succeed.
      await PurgeAsync(aId);
      return true;
    }

    /// <summary>
    /// Links the member's clips filmed around a training session to that session. Errors are logged,
    /// never thrown.
    /// </summary>
    public void LinkSession(int aMemberId, int? aMemberSchemeId, int aSessionId, DateTime aStartedOn, DateTime aEndedOn)
    {
      // Called alongside session handling; catching everything here keeps a linking failure from
      // breaking the caller.
      try
      {
        // Clips created from 5 minutes before the session start up to 30 minutes after its end are
        // linked. The scheme must match, or else the clip or the session has no scheme, and clips
        // already linked to a session stay as they are.
        Execute(@"UPDATE Fitness.STFORMCHECK SET session_id = @session_id
                      WHERE member_id = @member_id AND session_id IS NULL
                        AND (memberscheme_id = @memberscheme_id OR memberscheme_id IS NULL OR @memberscheme_id IS NULL)
                        AND created_on >= DATEADD(MINUTE, -5, @from) AND created_on <= DATEADD(MINUTE, 30, @to)",
          ("@session_id", aSessionId), ("@member_id", aMemberId), ("@memberscheme_id", (object)aMemberSchemeId ?? DBNull.Value), ("@from", aStartedOn), ("@to", aEndedOn));
      }
      catch (Exception lError)
      {
        ConnectedUser.InsertLoggingError(lError);
      }
    }

    /// <summary>The member's own clips, newest first, with the replies.</summary>
    public List<FormCheck> GetForMember(int aMemberId, int aTop = 50)
    {
      // Clips still uploading are hidden, but purged clips stay in the list so the member keeps
      // the replies and metadata.
      List<FormCheck> lResult = Query("WHERE f.member_id = @member_id AND f.status <> @uploading", aTop, ("@member_id", aMemberId), ("@uploading", StatusUploading));
      // Replies are loaded in one extra query for the whole list rather than once per clip.
      LoadReplies(lResult);
      return lResult;
    }

    /// <summary>
    /// Drives the member badge: answered clips that the member has not yet marked seen. A coach
    /// reply resets member_seen_on to NULL, so each new answer counts again.
    /// </summary>
    public int CountUnseenForMember(int aMemberId)
    {
      // Purged clips are not excluded here, so an answered clip withdrawn before being seen still
      // counts.
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand("SELECT COUNT(*) FROM Fitness.STFORMCHECK WHERE member_id = @member_id AND status = @answered AND member_seen_on IS NULL", lConnection))
      {
        lCommand.Parameters.AddWithValue("@member_id", aMemberId);
        lCommand.Parameters.AddWithValue("@answered", StatusAnswered);
        return Convert.ToInt32(lCommand.ExecuteScalar());
      }
    }

    #endregion

    #region Coach side

    /// <summary>The clips the coach may see, newest first, with the replies.</summary>
    public List<FormCheck> GetForCoach(int aEmpId, string aStatus = "", int? aMemberId = null, int aTop = 200)
    {
      // CoachFilterSql refers to @emp_id, so that parameter must always be bound. An empty or null
      // status and a null member id each turn their filter off; purged clips are not excluded.
      List<FormCheck> lResult = Query(
        "WHERE f.status <> @uploading AND " + CoachFilterSql + @"
                             AND (@status = '' OR f.status = @status) AND (@member_id IS NULL OR f.member_id = @member_id)",
        aTop, ("@uploading", StatusUploading), ("@emp_id", aEmpId), ("@status", aStatus ?? ""), ("@member_id", (object)aMemberId ?? DBNull.Value));
      // Same single-query reply load as the member list.
      LoadReplies(lResult);
      return lResult;
    }

    /// <summary>
    /// Unlike GetForCoach, this count leaves out purged clips and counts only open ones, meaning
    /// those waiting on the coach.
    /// </summary>
    public int CountOpenForCoach(int aEmpId)
    {
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand("SELECT COUNT(*) FROM Fitness.STFORMCHECK f WHERE f.status = @open AND f.purged_on IS NULL AND " + CoachFilterSql, lConnection))
      {
        lCommand.Parameters.AddWithValue("@open", StatusOpen);
        lCommand.Parameters.AddWithValue("@emp_id", aEmpId);
        return Convert.ToInt32(lCommand.ExecuteScalar());
      }
    }

    /// <summary>
    /// Returns the row with its replies whatever its status or owner; the visibility check is done
    /// separately by CanCoachSee.
    /// </summary>
    public FormCheck Get(int aId)
    {
      FormCheck lResult = GetRow(aId);
      // LoadReplies takes a list, so the single row is wrapped in one.
      if (lResult != null) { LoadReplies(new List<FormCheck> { lResult }); }
      return lResult;
    }

    /// <summary>
    /// Applies the same visibility rule as the coach list to one id, returning false for an unknown
    /// id as well.
    /// </summary>
    public bool CanCoachSee(int aId, int aEmpId)
    {
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand("SELECT COUNT(*) FROM Fitness.STFORMCHECK f WHERE f.formcheck_id = @id AND " + CoachFilterSql, lConnection))
      {
        lCommand.Parameters.AddWithValue("@id", aId);
        lCommand.Parameters.AddWithValue("@emp_id", aEmpId);
        return Convert.ToInt32(lCommand.ExecuteScalar()) > 0;
      }
    }

    /// <summary>
    /// Only the first view is recorded; later calls leave the existing time untouched, and a member
    /// reply clears it again.
    /// </summary>
    public void MarkSeenByCoach(int aId)
    {
      Execute("UPDATE Fitness.STFORMCHECK SET coach_seen_on = @now WHERE formcheck_id = @id AND coach_seen_on IS NULL",
        ("@now", ConnectedUser.Now), ("@id", aId));
    }

    /// <summary>Clears the member badge once the member has seen the answers (<c>null</c>: all of them).</summary>
    public void MarkSeenByMember(int aMemberId, int? aId = null)
    {
      // With a null id, every unseen answered clip of the member is marked; with an id, only that
      // clip is marked, and only if it belongs to the member.
      Execute(@"UPDATE Fitness.STFORMCHECK SET member_seen_on = @now
                  WHERE member_id = @member_id AND status = @answered AND member_seen_on IS NULL AND (@id IS NULL OR formcheck_id = @id)",
        ("@now", ConnectedUser.Now), ("@member_id", aMemberId), ("@answered", StatusAnswered), ("@id", (object)aId ?? DBNull.Value));
    }

    /// <summary>
    /// Reads the row again so the stream always comes from the current blob name and content type;
    /// a missing row or a row without a video gives two nulls.
    /// </summary>
    public async Task<(Stream Stream, string ContentType)> OpenVideoAsync(int aId)
    {
      FormCheck lRow = GetRow(aId);
      if (lRow == null || !lRow.HasVideo) { return (null, null); }
      return (await Storage().OpenPrivateReadAsync(VideoBlobName(lRow)), lRow.ContentType);
    }

    /// <summary>
    /// Also returns the reply's form check id next to the stream; an unknown, purged or text-only
    /// reply gives nulls and 0.
    /// </summary>
    public async Task<(Stream Stream, string ContentType, int FormCheckId)> OpenVoiceAsync(int aReplyId)
    {
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand("SELECT formcheck_id, voice_blob_path, voice_content_type FROM Fitness.STFORMCHECKREPLY WHERE reply_id = @id AND purged_on IS NULL", lConnection))
      {
        lCommand.Parameters.AddWithValue("@id", aReplyId);
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          // Column 1 is the voice blob path, so a reply with only text stops here.
          if (!lReader.Read() || lReader.IsDBNull(1)) { return (null, null, 0); }
          int lFormCheckId = lReader.GetInt32(0);
          string lBlob = lReader.GetString(1);
          // A voice reply stored without a content type is served as audio/webm.
          string lType = lReader.IsDBNull(2) ? "audio/webm" : lReader.GetString(2);
          // The reader is closed before the storage await, so the database reader is not held open
          // during the blob open.
          lReader.Close();
          return (await Storage().OpenPrivateReadAsync(lBlob), lType, lFormCheckId);
        }
      }
    }

    /// <summary>
    /// Reply from the coach (<c>aEmpId</c>) or, without, from the member. At least a note or a voice
    /// message; <c>aAtSec</c> is the spot in the clip, for notes taken while viewing.
    /// </summary>
    public async Task<(int? ReplyId, string Error)> AddReplyAsync(int aId, int? aEmpId, string aAuthor, string aMessage, decimal? aAtSec, byte[] aVoice = null, decimal? aVoiceDurationSec = null)
    {
      // Replies are refused on a missing row or a clip still uploading; purged clips can still get
      // text replies.
      FormCheck lRow = GetRow(aId);
      if (lRow == null || lRow.Status == StatusUploading) { return (null, "not found"); }
      // The message is cut to 2000 characters before trimming, so whitespace at the edges never
      // counts towards the limit.
      string lMessage = Cut(aMessage, MaxReplyLength).Trim();
      bool lHasVoice = aVoice != null && aVoice.Length > 0;
      if (lMessage.Length == 0 && !lHasVoice) { return (null, "empty"); }

      string lVoiceBlob = null;
      string lVoiceType = null;
      if (lHasVoice)
      {
        // One second of slack on the duration, as for video; a null duration counts as 0 and
        // passes.
        if (aVoice.Length > MaxVoiceBytes || (aVoiceDurationSec ?? 0) > MaxVoiceSeconds + 1) { return (null, "too large"); }
        lVoiceType = SniffAudio(aVoice);
        if (lVoiceType == null) { return (null, "not audio"); }
        // Voice blobs get a fresh GUID name under the member's form check folder, with an
        // extension chosen from the sniffed type.
        lVoiceBlob = string.Format("{0}/formcheck/{1}/{2:N}.{3}", ConnectedUser.AzureContainerName(lRow.OwnerId), lRow.MemberId, Guid.NewGuid(), ExtensionOf(lVoiceType));
        // The voice blob is uploaded before the row is inserted; if the insert later fails, the
        // blob is not removed here.
        await Storage().UploadPrivateAsync(lVoiceBlob, lVoiceType, aVoice);
      }
      // A timestamp outside 0..65 seconds (the 60-second cap plus 5) is dropped rather than
      // rejected, so the reply is kept without a position.
      if (aAtSec.HasValue && (aAtSec.Value < 0 || aAtSec.Value > MaxVideoSeconds + 5)) { aAtSec = null; }
      // Replies from employee id 1 take the clip's coach name as author; Query gives an empty
      // coach name when the coach is that same id.
      if (aEmpId == 1) { aAuthor = lRow.Coach; }

      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"
DECLARE @recent bit = CASE WHEN @from_member = 0 AND EXISTS (SELECT 1 FROM Fitness.STFORMCHECKREPLY
    WHERE formcheck_id = @id AND from_member = 0 AND created_on >= DATEADD(MINUTE, -@bundle_minutes, @now)) THEN 1 ELSE 0 END;
INSERT INTO Fitness.STFORMCHECKREPLY (formcheck_id, emp_id, from_member, author, message, at_sec, voice_blob_path, voice_content_type, voice_duration_sec, created_on)
VALUES (@id, @emp_id, @from_member, @author, @message, @at_sec, @voice, @voice_type, @voice_dur, @now);
DECLARE @reply_id int = CAST(SCOPE_IDENTITY() AS int);
UPDATE Fitness.STFORMCHECK SET status = @status, member_seen_on = CASE WHEN @from_member = 1 THEN member_seen_on ELSE NULL END,
    coach_seen_on = CASE WHEN @from_member = 1 THEN NULL ELSE ISNULL(coach_seen_on, @now) END
WHERE formcheck_id = @id;
SELECT @reply_id, @recent;", lConnection))
      {
        // In the batch, @recent is computed before the insert, so the new reply never counts
        // itself. It is 1 only for a coach reply when another coach reply on this clip is at most
        // 5 minutes old; for example, replies at minute 0 and minute 3 push once.
        lCommand.Parameters.AddWithValue("@id", aId);
        lCommand.Parameters.AddWithValue("@emp_id", (object)aEmpId ?? DBNull.Value);
        // A reply without an employee id is from the member; that flag decides the new status and
        // which seen marker is reset.
        lCommand.Parameters.AddWithValue("@from_member", !aEmpId.HasValue);
        lCommand.Parameters.AddWithValue("@author", Cut(aAuthor, 100));
        lCommand.Parameters.AddWithValue("@message", lMessage);
        lCommand.Parameters.AddWithValue("@at_sec", (object)aAtSec ?? DBNull.Value);
        lCommand.Parameters.AddWithValue("@voice", (object)lVoiceBlob ?? DBNull.Value);
        lCommand.Parameters.AddWithValue("@voice_type", (object)lVoiceType ?? DBNull.Value);
        lCommand.Parameters.AddWithValue("@voice_dur", (object)aVoiceDurationSec ?? DBNull.Value);
        // A coach reply marks the clip answered and clears member_seen_on; a member reply reopens
        // it and clears coach_seen_on so both badges light up again.
        lCommand.Parameters.AddWithValue("@status", aEmpId.HasValue ? StatusAnswered : StatusOpen);
        lCommand.Parameters.AddWithValue("@bundle_minutes", NotifyBundleMinutes);
        lCommand.Parameters.AddWithValue("@now", ConnectedUser.Now);
        int lReplyId;
        bool lRecent;
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          // The batch ends in a single row holding the new reply id and the recent flag.
          lReader.Read();
          lReplyId = lReader.GetInt32(0);
          lRecent = lReader.GetBoolean(1);
        }
        // Coach replies push to the member unless bundled with a recent one; member replies always
        // push to the coach.
        if (aEmpId.HasValue) { if (!lRecent) { NotifyMember(lRow); } }
        else { NotifyCoach(aId); }
        return (lReplyId, null);
      }
    }

    /// <summary>
    /// Push failures are logged and swallowed, so a reply that is already saved is still reported
    /// as a success.
    /// </summary>
    private void NotifyMember(FormCheck aRow)
    {
      try
      {
        Member lMember = new Member(ConnectedUser, aRow.MemberId, true);
        string lTitle = TextOr(lMember, "lblWbFormCheck", "Techniekcheck");
        // Text comes from the member's translations when present, with built-in fallbacks; {0} is
        // replaced by the exercise description.
        string lMessage = TextOr(lMember, "msgWbFormCheckReplied", "Je coach heeft gereageerd op je techniekcheck: {0}").Replace("{0}", aRow.Exercise);
        // The payload carries the form check id as JSON, built by string.Format with doubled
        // braces to escape them.
        Member.SendPushMessage(ConnectedUser, aRow.MemberId, aRow.OwnerId, lMessage, lTitle, -1, NotificationType.FormCheck, aRow.Id, string.Format("{{\"FormCheckId\":{0}}}", aRow.Id));
      }
      catch (Exception lError)
      {
        ConnectedUser.InsertLoggingError(lError);
      }
    }

    private void NotifyCoach(int aId)
    {
      try
      {
        // Reads the row again so the push carries current names; clips with no coach, or with
        // coach id 1, send no push.
        FormCheck lRow = GetRow(aId);
        if (lRow == null || !lRow.CoachEmpId.HasValue || lRow.CoachEmpId == 1) { return; }
        new Employee(ConnectedUser, lRow.CoachEmpId.Value).SendPushMessage(lRow.Member + ": " + lRow.Exercise, "Form check", -1, NotificationType.FormCheck, null, "", -1, null);
      }
      catch (Exception lError)
      {
        ConnectedUser.InsertLoggingError(lError);
      }
    }

    private static string TextOr(Member aMember, string aKey, string aFallback)
    {
      string lValue = aMember.Translate(aKey);
      // A translation that is blank or just repeats its key (ignoring case) is treated as missing,
      // so the fallback is used.
      return !string.IsNullOrWhiteSpace(lValue) && !string.Equals(lValue, aKey, StringComparison.OrdinalIgnoreCase) ? lValue : aFallback;
    }

    #endregion

    #region Retention pass

    /// <summary>Last run day per database, so the retention pass runs at most once a day per process.</summary>
    private static readonly ConcurrentDictionary<string, string> LastDay = new ConcurrentDictionary<string, string>();
    /// <summary>
    /// The name of the parameter passed to TryClaimRun together with today's date.
    /// </summary>
    private const string LastRunParameter = "workout_formcheck_last_run";

    /// <summary>
    /// Meant to be called often; the checks below keep the actual purge to one run per day.
    /// </summary>
    public static void RunIfDue(ConnectedUser aConnectedUser)
    {
      try
      {
        if (aConnectedUser == null) { return; }
        DateTime lNow = aConnectedUser.Now;
        // Nothing runs before 03:00 tenant time.
        if (lNow.Hour < 3) { return; }
        string lToday = lNow.ToString("yyyy-MM-dd");
        // The key is the connection string, so each database is tracked apart within one process.
        string lKey = aConnectedUser.ConnectionString ?? "";
        if (LastDay.TryGetValue(lKey, out string lDay) && lDay == lToday) { return; }
        // Today is recorded before the table check and the claim, so a skipped or failed attempt
        // is not retried in this process until the next day.
        LastDay[lKey] = lToday;
        if (!TableExists(aConnectedUser)) { return; }
        // Proceeds only when TryClaimRun accepts today's date for this parameter; a false result
        // ends the run.
        if (!aConnectedUser.Parameters.TryClaimRun(LastRunParameter, lToday, "coach")) { return; }

        FormChecks lFormChecks = new FormChecks(aConnectedUser);
        // Blocks on the async purge because this entry point is synchronous.
        int lDeleted = lFormChecks.PurgeExpiredAsync(lNow).GetAwaiter().GetResult();
        if (lDeleted > 0)
        {
          // The logged days value is read again here, after the purge has finished.
          aConnectedUser.InsertLoggingWarning(string.Format("Form check retention: {0} clip(s) deleted (retention period of {1} days expired or upload never finished)", lDeleted, RetentionDays(aConnectedUser)));
        }
      }
      catch (Exception lError)
      {
        // The null-conditional covers the earlier null return path; here any error is only logged.
        aConnectedUser?.InsertLoggingError(lError);
      }
    }

    private static bool TableExists(ConnectedUser aConnectedUser)
    {
      // OBJECT_ID with type 'U' checks for a user table, so a database without the table is
      // skipped quietly.
      using (SqlConnection lConnection = aConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand("SELECT CASE WHEN OBJECT_ID('Fitness.STFORMCHECK', 'U') IS NULL THEN 0 ELSE 1 END", lConnection))
      {
        return Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
      }
    }

    /// <summary>
    /// Deletes clips past the retention period and uploads not finished within a day, in batches of
    /// 200, one clip at a time. Returns the number of clips deleted.
    /// </summary>
    public async Task<int> PurgeExpiredAsync(DateTime aNow)
    {
      // The cutoff uses the exact time; with 90 days, a clip created 90 days and 1 minute ago
      // qualifies. The ExpiresOn shown by Query is rounded to the creation date, so the actual
      // purge can come up to a day after the date shown.
      DateTime lBefore = aNow.AddDays(-RetentionDays(ConnectedUser));
      DateTime lStaleUpload = aNow.AddDays(-1);
      int lCount = 0;
      // Keyset paging by id: each batch starts after the last id of the previous one, so rows
      // whose purge failed are not fetched again in this run.
      int lAfter = int.MinValue;
      while (true)
      {
        List<int> lIds = new List<int>();
        using (SqlConnection lConnection = ConnectedUser.GetConnection())
        using (SqlCommand lCommand = new SqlCommand(@"SELECT TOP 200 formcheck_id FROM Fitness.STFORMCHECK
                WHERE purged_on IS NULL AND formcheck_id > @after AND (created_on < @before OR (status = @uploading AND created_on < @stale)) ORDER BY formcheck_id", lConnection))
        {
          lCommand.Parameters.AddWithValue("@after", lAfter);
          lCommand.Parameters.AddWithValue("@before", lBefore);
          lCommand.Parameters.AddWithValue("@uploading", StatusUploading);
          lCommand.Parameters.AddWithValue("@stale", lStaleUpload);
          using (SqlDataReader lReader = lCommand.ExecuteReader())
          {
            while (lReader.Read()) { lIds.Add(lReader.GetInt32(0)); }
          }
        }
        if (lIds.Count == 0) { break; }
        foreach (int lId in lIds)
        {
          // Purged rows drop out of the next SELECT because purged_on is then set. A clip whose
          // blob delete fails keeps purged_on NULL and is selected again in the next pass.
          if (await PurgeAsync(lId)) { lCount++; }
        }
        // The batch is ordered by id, so its last element is the highest id handled.
        lAfter = lIds[lIds.Count - 1];
        // A short batch means no more matches remain.
        if (lIds.Count < 200) { break; }
      }
      return lCount;
    }

    private async Task<bool> PurgeAsync(int aId)
    {
      // Works on purged rows too; the video delete and the reply query then simply find nothing
      // new.
      FormCheck lRow = GetRow(aId);
      if (lRow == null) { return false; }
      BlobStorageService lStorage = Storage();
      try
      {
        // The video blob name comes from the row's ids rather than blob_path, so this also targets
        // a clip whose commit never finished.
        await lStorage.DeleteBlob(VideoBlobName(lRow));
        List<string> lVoices = new List<string>();
        using (SqlConnection lConnection = ConnectedUser.GetConnection())
        using (SqlCommand lCommand = new SqlCommand("SELECT voice_blob_path FROM Fitness.STFORMCHECKREPLY WHERE formcheck_id = @id AND voice_blob_path IS NOT NULL AND purged_on IS NULL", lConnection))
        {
          lCommand.Parameters.AddWithValue("@id", aId);
          using (SqlDataReader lReader = lCommand.ExecuteReader())
          {
            while (lReader.Read()) { lVoices.Add(lReader.GetString(0)); }
          }
        }
        // If any delete throws, the catch below returns false before the rows are updated, so
        // nothing is marked purged and the next daily run tries again.
        foreach (string lVoice in lVoices) { await lStorage.DeleteBlob(lVoice); }
      }
      catch (Exception lError)
      {
        ConnectedUser.InsertLoggingError(lError);
        return false;
      }
      // Both updates run in one batch, clearing the clip's blob path and the voice paths of its
      // replies, and marking them all purged at the same time.
      Execute(@"UPDATE Fitness.STFORMCHECK SET purged_on = @now, blob_path = NULL WHERE formcheck_id = @id;
                  UPDATE Fitness.STFORMCHECKREPLY SET purged_on = @now, voice_blob_path = NULL WHERE formcheck_id = @id AND voice_blob_path IS NOT NULL;",
        ("@now", ConnectedUser.Now), ("@id", aId));
      return true;
    }

    #endregion

    #region Helpers

    private BlobStorage.BlobStorageService Storage()
    {
      // Every storage call in this class goes to the same private container.
      return ConnectedUser.GetPrivateBlobStorageService(Container);
    }

    private string VideoBlobName(FormCheck aRow)
    {
      // For example, owner container "abc", member 7 and clip 42 give "abc/formcheck/7/42.video".
      return string.Format("{0}/formcheck/{1}/{2}.video", ConnectedUser.AzureContainerName(aRow.OwnerId), aRow.MemberId, aRow.Id);
    }

    private static string BlockId(int aIndex)
    {
      // Index 5 becomes "000005", and its ASCII bytes are Base64-encoded. Zero-padding to six
      // digits gives every block id the same length, which Azure block blobs require within one
      // blob.
      return Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(aIndex.ToString("D6")));
    }

    private static string Cut(string aText, int aMax)
    {
      // Null or empty gives an empty string; longer text is cut to the first aMax characters.
      return string.IsNullOrEmpty(aText) ? "" : (aText.Length <= aMax ? aText : aText.Substring(0, aMax));
    }

    private static string Ascii(byte[] aBuffer, int aStart, int aLength)
    {
      // Gives an empty string instead of throwing when the buffer is too short, so comparisons
      // against it simply fail.
      return aBuffer.Length >= aStart + aLength ? System.Text.Encoding.ASCII.GetString(aBuffer, aStart, aLength) : "";
    }

    /// <summary>
    /// Content type from the magic bytes. WebM (Matroska) and MP4/QuickTime are accepted as video;
    /// HEIF/HEVC image brands (<c>heic</c>, <c>hevc</c>, <c>mif1</c> and the like) are refused.
    /// </summary>
    public static string SniffVideo(byte[] aBytes)
    {
      // At least 12 bytes are needed so that both the box type at offset 4 and the brand at offset
      // 8 can be read.
      if (aBytes == null || aBytes.Length < 12) { return null; }
      if (aBytes[0] == 0x1A && aBytes[1] == 0x45 && aBytes[2] == 0xDF && aBytes[3] == 0xA3) { return "video/webm"; }
      // For MP4-family files, bytes 4 to 7 spell "ftyp" and bytes 8 to 11 hold the major brand
      // that the switch below tests.
      if (Ascii(aBytes, 4, 4) == "ftyp")
      {
        switch (Ascii(aBytes, 8, 4))
        {
          case "heic":
          case "hevc":
          case "heix":
          case "heim":
          case "heis":
          case "mif1":
          case "msf1":
          case "avif":
            return null;
          case "qt  ":
            return "video/quicktime";
          default:
            // Any other ftyp brand is accepted as MP4.
            return "video/mp4";
        }
      }
      return null;
    }

    public static string SniffAudio(byte[] aBytes)
    {
      if (aBytes == null || aBytes.Length < 12) { return null; }
      if (aBytes[0] == 0x1A && aBytes[1] == 0x45 && aBytes[2] == 0xDF && aBytes[3] == 0xA3) { return "audio/webm"; }
      // Any ftyp file is accepted as audio/mp4 here; unlike SniffVideo, no brands are filtered.
      if (Ascii(aBytes, 4, 4) == "ftyp") { return "audio/mp4"; }
      if (Ascii(aBytes, 0, 4) == "OggS") { return "audio/ogg"; }
      // WAV needs both the RIFF tag at offset 0 and WAVE at offset 8.
      if (Ascii(aBytes, 0, 4) == "RIFF" && Ascii(aBytes, 8, 4) == "WAVE") { return "audio/wav"; }
      return null;
    }

    /// <summary>
    /// Maps the sniffed audio type to a file extension for the voice blob name; audio/webm falls to
    /// the default.
    /// </summary>
    private static string ExtensionOf(string aContentType)
    {
      switch (aContentType)
      {
        case "audio/mp4": return "m4a";
        case "audio/ogg": return "ogg";
        case "audio/wav": return "wav";
        default: return "webm";
      }
    }

    private void Execute(string aSql, params (string Name, object Value)[] aParameters)
    {
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(aSql, lConnection))
      {
        // Null values are sent as DBNull, so callers can pass C# nulls directly.
        foreach ((string lName, object lValue) in aParameters) { lCommand.Parameters.AddWithValue(lName, lValue ?? DBNull.Value); }
        lCommand.ExecuteNonQuery();
      }
    }

    /// <summary>
    /// Goes through the full joined query, so a clip whose member row is missing comes back as
    /// null.
    /// </summary>
    private FormCheck GetRow(int aId)
    {
      // Query is capped at one row; FirstOrDefault turns an empty result into null.
      return Query("WHERE f.formcheck_id = @id", 1, ("@id", aId)).FirstOrDefault();
    }

    private List<FormCheck> Query(string aWhere, int aTop, params (string Name, object Value)[] aParameters)
    {
      // Column order is fixed: the reader below reads by position, so adding or moving a column
      // means changing every index after it. The ISNULL wrappers make sure the columns read with
      // GetString never hold NULL.
      const string lSql = @"
SELECT TOP (@top) f.formcheck_id, f.member_id, LTRIM(CONCAT(m.surname, ' ', m.name)) AS member_name, f.owner_id, f.memberscheme_id,
    ISNULL(ms.description, N'') AS workout, f.session_id, f.exercise_id, f.exercise_description, f.exercise_sequence_no, f.set_no,
    f.coach_emp_id, CASE WHEN f.coach_emp_id = @control_panel THEN N'' ELSE LTRIM(CONCAT(e.firstname, ' ', e.name)) END AS coach_name,
    ISNULL(f.content_type, N''), ISNULL(f.size_bytes, 0),
    f.duration_sec, ISNULL(f.member_note, N''), f.status, f.created_on, f.member_seen_on, f.coach_seen_on, f.purged_on
FROM Fitness.STFORMCHECK f
JOIN Member.STMEMBER m ON m.member_id = f.member_id
LEFT JOIN Fitness.STMEMBERSCHEME ms ON ms.memberscheme_id = f.memberscheme_id
LEFT JOIN Employee.STEMP e ON e.emp_id = f.coach_emp_id
";
      // aWhere is pasted in as raw SQL text, so callers must pass values only as parameters.
      string lQuery = lSql + aWhere + @"
ORDER BY f.created_on DESC, f.formcheck_id DESC";
      List<FormCheck> lResult = new List<FormCheck>();
      // The retention setting is read once per query and applied to every row.
      int lRetention = RetentionDays(ConnectedUser);
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(lQuery, lConnection))
      {
        lCommand.Parameters.AddWithValue("@top", aTop);
        // Used in the SELECT to blank the coach name when the coach is that id.
        lCommand.Parameters.AddWithValue("@control_panel", 1);
        foreach ((string lName, object lValue) in aParameters) { lCommand.Parameters.AddWithValue(lName, lValue ?? DBNull.Value); }
        using (SqlDataReader lReader = lCommand.ExecuteReader())
        {
          // Local helpers that read nullable int and date columns by position from the open
          // reader.
          int? NInt(int p) { return lReader.IsDBNull(p) ? null : (int?)lReader.GetInt32(p); }
          DateTime? NDate(int q) { return lReader.IsDBNull(q) ? null : (DateTime?)lReader.GetDateTime(q); }
          while (lReader.Read())
          {
            FormCheck lRow = new FormCheck
            {
              Id = lReader.GetInt32(0),
              MemberId = lReader.GetInt32(1),
              Member = lReader.GetString(2),
              OwnerId = lReader.GetInt32(3),
              MemberSchemeId = NInt(4),
              Workout = lReader.GetString(5),
              SessionId = NInt(6),
              ExerciseId = NInt(7),
              Exercise = lReader.IsDBNull(8) ? "" : lReader.GetString(8),
              ExerciseSequenceNo = NInt(9),
              SetNo = NInt(10),
              CoachEmpId = NInt(11),
              Coach = lReader.IsDBNull(12) ? "" : lReader.GetString(12),
              ContentType = lReader.GetString(13),
              SizeBytes = Convert.ToInt64(lReader.GetValue(14)),
              DurationSec = lReader.IsDBNull(15) ? null : (decimal?)lReader.GetDecimal(15),
              MemberNote = lReader.GetString(16),
              Status = lReader.GetString(17),
              CreatedOn = lReader.GetDateTime(18),
              MemberSeenOn = NDate(19),
              CoachSeenOn = NDate(20),
              PurgedOn = NDate(21)
            };
            // ExpiresOn is the creation date at midnight plus the retention days; for example, 90
            // days from any time on a given day falls at midnight 90 days later.
            lRow.ExpiresOn = lRow.CreatedOn.Date.AddDays(lRetention);
            lResult.Add(lRow);
          }
          return lResult;
        }
      }
    }

    private void LoadReplies(List<FormCheck> aList)
    {
      // An empty list would give an empty IN () clause, so it returns early.
      if (aList.Count == 0) { return; }
      Dictionary<int, FormCheck> lRows = aList.ToDictionary(f => f.Id);
      // The ids are ints joined with commas into the IN list, because the number of ids varies
      // from call to call.
      string lIds = string.Join(",", lRows.Keys);
      using (SqlConnection lConnection = ConnectedUser.GetConnection())
      using (SqlCommand lCommand = new SqlCommand(@"SELECT reply_id, formcheck_id, emp_id, from_member, ISNULL(author, N''), ISNULL(message, N''), at_sec,
                CAST(CASE WHEN voice_blob_path IS NULL THEN 0 ELSE 1 END AS bit), voice_duration_sec, created_on
            FROM Fitness.STFORMCHECKREPLY WHERE formcheck_id IN (" + lIds + ") ORDER BY created_on, reply_id", lConnection))
      using (SqlDataReader lReader = lCommand.ExecuteReader())
      {
        // Replies come oldest first, so each clip's Replies list stays in chronological order.
        while (lReader.Read())
        {
          FormCheckReply lReply = new FormCheckReply
          {
            Id = lReader.GetInt32(0),
            FormCheckId = lReader.GetInt32(1),
            EmpId = lReader.IsDBNull(2) ? null : (int?)lReader.GetInt32(2),
            FromMember = lReader.GetBoolean(3),
            Author = lReader.GetString(4),
            Message = lReader.GetString(5),
            AtSec = lReader.IsDBNull(6) ? null : (decimal?)lReader.GetDecimal(6),
            HasVoice = lReader.GetBoolean(7),
            VoiceDurationSec = lReader.IsDBNull(8) ? null : (decimal?)lReader.GetDecimal(8),
            CreatedOn = lReader.GetDateTime(9)
          };
          if (lRows.TryGetValue(lReply.FormCheckId, out FormCheck lRow))
          {
            // Employee id 1 replies show the clip's current coach name, the same substitution
            // AddReplyAsync makes when saving.
            if (lReply.EmpId == 1) { lReply.Author = lRow.Coach; }
            lRow.Replies.Add(lReply);
          }
        }
      }
    }

    #endregion
  }
}
