/*
 * Stores and reads online forms, their published versions, submissions with answers, uploaded
 * files, traffic events and invitations in SQL Server, and each public method opens its own
 * connection from ConnectedUser. A form moves from Create through SaveDraft, which checks the
 * revision, to Publish, which freezes the draft as a numbered version. InsertSubmission then
 * stores answers against that version and claims files that InsertFile wrote earlier. Soft deletes
 * set deleted_on and most reads filter on it, while PurgeExpired and PurgeFiles later remove
 * answers, identity columns and blobs. Create writes status 0, publishing or opening writes 1 and
 * closing writes 2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.BusinessLayer.BlobStorage;

namespace Drabezo.TorveNo.BusinessLayer.Forms
{
	public class FormStore : BusinessObject
	{
		private const string PublicIdAlphabet = "abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		/// <summary>
		/// Length of a generated public id; GetByPublicId rejects anything over 16 characters
		/// before it queries.
		/// </summary>
		private const int PublicIdLength = 10;

		private const string FormColumns = @"
f.form_id, f.owner_id, f.public_id, f.name, f.status, f.language, f.draft_revision, f.published_version_id,
v.draft_revision AS published_revision, v.version_no AS published_version_no, v.published_on,
f.created_on, f.created_by, f.modified_on, f.modified_by";

		/// <summary>
		/// Name of the parameter row that holds the current month's visitor secret as
		/// 'year-month|base64 key'; VisitorKey reads and rewrites it.
		/// </summary>
		private const string VisitorKeyParameter = "forms_visitor_key";

		/// <summary>
		/// ConnectedUser supplies every connection, the parameter store, blob storage and error
		/// logging used below.
		/// </summary>
		public FormStore(ConnectedUser aConnectedUser)
		{
			ConnectedUser = aConnectedUser;
		}

		/// <summary>
		/// Lists the owner's forms that are not soft-deleted, newest modification first, with
		/// form_id as tie-breaker. The LEFT JOIN keeps never-published forms, whose published
		/// columns come back NULL. The two correlated subqueries count and date the submissions
		/// that are not soft-deleted, whatever their status, so this count can differ from
		/// CountSubmissions, which keeps status 1 only.
		/// </summary>
		public List<FormRecord> List(int aOwnerId)
		{
			string lQuery = @"SELECT 
f.form_id, f.owner_id, f.public_id, f.name, f.status, f.language, f.draft_revision, f.published_version_id,
v.draft_revision AS published_revision, v.version_no AS published_version_no, v.published_on,
f.created_on, f.created_by, f.modified_on, f.modified_by, f.settings_json,
    (SELECT COUNT(*) FROM Forms.STFORMSUBMISSION s WHERE s.form_id = f.form_id AND s.deleted_on IS NULL) AS submission_count,
    (SELECT MAX(s.created_on) FROM Forms.STFORMSUBMISSION s WHERE s.form_id = f.form_id AND s.deleted_on IS NULL) AS last_submission_on
FROM Forms.STFORM f
LEFT JOIN Forms.STFORMVERSION v ON v.version_id = f.published_version_id
WHERE f.owner_id = @owner_id AND f.deleted_on IS NULL
ORDER BY f.modified_on DESC, f.form_id DESC";
			List<FormRecord> lResult = new List<FormRecord>();
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(lQuery, lConnection) { CommandTimeout = 60 })
			{
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
				{
					while (lReader.Read())
					{
						// ReadForm maps the shared columns, and settings and submission figures
						// are read here because only this SELECT has the counts; draft_json is not
						// selected, so DraftJson stays unset on listed forms.
						FormRecord lForm = ReadForm(lReader);
						lForm.SettingsJson = lReader["settings_json"] as string;
						lForm.SubmissionCount = Convert.ToInt32(lReader["submission_count"]);
						// MAX over no rows gives NULL, so a form without submissions gets a null
						// LastSubmissionOn.
						lForm.LastSubmissionOn = lReader["last_submission_on"] as DateTime?;
						lResult.Add(lForm);
					}
				}
			}
			return lResult;

		}

		/// <summary>
		/// Returns the public id of the owner's most recently published open form whose published
		/// tree contains a field keyed hq_consent, or null when none matches. The match is a plain
		/// LIKE on the tree_json text, so it depends on the exact spelling "key":"hq_consent" with
		/// no whitespace between the parts.
		/// </summary>
		public string HealthFormPublicId(int aOwnerId)
		{
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
SELECT TOP 1 f.public_id
FROM Forms.STFORM f
JOIN Forms.STFORMVERSION v ON v.version_id = f.published_version_id
WHERE f.owner_id = @owner_id AND f.deleted_on IS NULL AND f.status = 1 AND v.tree_json LIKE '%""key"":""hq_consent""%'
ORDER BY v.published_on DESC", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				// ExecuteScalar yields null when no row matches, and the as-cast turns that into a
				// null string.
				return lCommand.ExecuteScalar() as string;
			}
		}

		/// <summary>
		/// Owner-scoped lookup: a form of another owner comes back null, just like a missing or
		/// deleted one.
		/// </summary>
		public FormRecord Get(int aOwnerId, int aFormId)
		{
			return GetWhere("f.form_id = @form_id AND f.owner_id = @owner_id", lCommand =>
			{
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
			});
		}

		/// <summary>
		/// Lookup by public id with no owner check; a blank id or one longer than 16 characters
		/// returns null without a query.
		/// </summary>
		public FormRecord GetByPublicId(string aPublicId)
		{
			if (string.IsNullOrWhiteSpace(aPublicId) || aPublicId.Length > 16) return null;
			return GetWhere("f.public_id = @public_id", lCommand =>
			{
				lCommand.Parameters.AddWithValue("@public_id", aPublicId);
			});
		}

		/// <summary>
		/// Lookup by id alone, with no owner check; RequiredOpenForms uses it to load each form it
		/// found.
		/// </summary>
		public FormRecord GetById(int aFormId)
		{
			return GetWhere("f.form_id = @form_id", lCommand =>
			{
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
			});
		}

		/// <summary>
		/// Shared single-row reader for Get, GetByPublicId and GetById. aWhere is pasted into the
		/// SQL and always ANDed with the soft-delete filter, while aParameters binds the values its
		/// fragment names. Each caller in this class passes a fixed fragment. Only the first row is
		/// read.
		/// </summary>
		private FormRecord GetWhere(string aWhere, Action<SqlCommand> aParameters)
		{
			// LEFT JOIN: a form whose published_version_id has no version row stays reachable;
			// an INNER JOIN would make such a form unreachable
			string lQuery = @"SELECT 
f.form_id, f.owner_id, f.public_id, f.name, f.status, f.language, f.draft_revision, f.published_version_id,
v.draft_revision AS published_revision, v.version_no AS published_version_no, v.published_on,
f.created_on, f.created_by, f.modified_on, f.modified_by, f.settings_json, f.draft_json
FROM Forms.STFORM f
LEFT JOIN Forms.STFORMVERSION v ON v.version_id = f.published_version_id
WHERE " + aWhere + " AND f.deleted_on IS NULL";
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(lQuery, lConnection) { CommandTimeout = 30 })
			{
				// Parameters are bound after the command exists and before it runs, and they must
				// match the placeholders in aWhere.
				aParameters(lCommand);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
				{
					if (!lReader.Read()) return null;
					FormRecord lForm = ReadForm(lReader);
					lForm.SettingsJson = lReader["settings_json"] as string;
					// Unlike List, the single-row read carries draft_json, which Duplicate copies
					// into the new form.
					lForm.DraftJson = lReader["draft_json"] as string;
					return lForm;
				}
			}
		}

		/// <summary>
		/// Maps the columns that both List and GetWhere select. Columns read with Convert must not
		/// be NULL, because Convert throws on DBNull. The published_* columns come from the LEFT
		/// JOIN and are read with as-casts, so a never-published form yields nulls there. public_id
		/// and name fall back to an empty string.
		/// </summary>
		private static FormRecord ReadForm(IDataRecord aRecord)
		{
			FormRecord lResult = new FormRecord();
			lResult.FormId = Convert.ToInt32(aRecord["form_id"]);
			lResult.OwnerId = Convert.ToInt32(aRecord["owner_id"]);
			lResult.PublicId = aRecord["public_id"] as string ?? "";
			lResult.Name = aRecord["name"] as string ?? "";
			// The stored integer is cast to FormStatus without a range check; 0, 1 and 2 are the
			// values this class writes.
			lResult.Status = (FormStatus)Convert.ToInt32(aRecord["status"]);
			lResult.Language = aRecord["language"] as string;
			lResult.DraftRevision = Convert.ToInt32(aRecord["draft_revision"]);
			lResult.PublishedVersionId = aRecord["published_version_id"] as int?;
			lResult.PublishedRevision = aRecord["published_revision"] as int?;
			lResult.PublishedVersionNo = aRecord["published_version_no"] as int?;
			lResult.PublishedOn = aRecord["published_on"] as DateTime?;
			lResult.CreatedOn = Convert.ToDateTime(aRecord["created_on"]);
			lResult.CreatedBy = Convert.ToInt32(aRecord["created_by"]);
			lResult.ModifiedOn = Convert.ToDateTime(aRecord["modified_on"]);
			lResult.ModifiedBy = Convert.ToInt32(aRecord["modified_by"]);
			return lResult;
		}

		/// <summary>
		/// Inserts a new draft form (status 0, draft_revision 1) with a fresh random public id and
		/// returns it re-read through Get. The loop retries only on duplicate-key errors 2601 and
		/// 2627, with a new id each time. Attempts 0 to 2 are caught, so a fourth such error
		/// reaches the caller. Any other error leaves the loop at once.
		/// </summary>
		public FormRecord Create(int aOwnerId, string aName, string aLanguage, string aDraftJson, string aSettingsJson, int aEmployeeId)
		{
			for (int lAttempt = 0; ; lAttempt++)
			{
				try
				{
					using (SqlConnection lConnection = ConnectedUser.GetConnection())
					using (SqlCommand lCommand = new SqlCommand(@"
INSERT INTO Forms.STFORM (owner_id, public_id, name, status, language, settings_json, draft_json, draft_revision, created_by, modified_by)
OUTPUT INSERTED.form_id
VALUES (@owner_id, @public_id, @name, 0, @language, @settings_json, @draft_json, 1, @employee_id, @employee_id)", lConnection) { CommandTimeout = 30 })
					{
						lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
						lCommand.Parameters.AddWithValue("@public_id", NewPublicId());
						// The name is cut to 200 characters and the language to 5 to fit their
						// columns; language, settings and draft may be NULL.
						lCommand.Parameters.AddWithValue("@name", (object)Truncate(aName, 200));
						lCommand.Parameters.AddWithValue("@language", (object)Truncate(aLanguage, 5) ?? DBNull.Value);
						lCommand.Parameters.AddWithValue("@settings_json", (object)aSettingsJson ?? DBNull.Value);
						lCommand.Parameters.AddWithValue("@draft_json", (object)aDraftJson ?? DBNull.Value);
						lCommand.Parameters.AddWithValue("@employee_id", aEmployeeId);
						// OUTPUT INSERTED.form_id returns the identity of the new row as the
						// single scalar.
						int lFormId = Convert.ToInt32(lCommand.ExecuteScalar());
						// Re-reading through Get fills the columns the INSERT does not set, such
						// as created_on and modified_on, and the null published fields.
						return Get(aOwnerId, lFormId);
					}
				}
				catch (SqlException lException) when ((lException.Number == 2601 || lException.Number == 2627) && lAttempt < 3)
				{
					// extremely unlikely public_id collision: try again with a new id
				}
			}
		}

		/// <summary>
		/// Saves the draft (autosave). aBaseRevision is the revision the editor started from: the save
		/// fails (Conflict) when someone else saved in between instead of silently overwriting.
		/// Draft, name, settings and language are optional: a NULL keeps the current DB value.
		/// </summary>
		public FormSaveResult SaveDraft(int aOwnerId, int aFormId, int aBaseRevision, string aDraftJson, string aName, string aSettingsJson, string aLanguage, int aEmployeeId)
		{
			// The revision check and the increment sit in one UPDATE, so only one of two saves
			// from the same base revision can match. Example: with base 7 and stored 7, the row
			// becomes 8 and the result carries Revision 8; a second save still sending 7 then
			// matches no row and gets Conflict. Owner and soft-delete filters share the same
			// WHERE, so a foreign or deleted form also reports Conflict.
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Forms.STFORM
SET draft_json = COALESCE(@draft_json, draft_json),
    name = COALESCE(@name, name),
    settings_json = COALESCE(@settings_json, settings_json),
    language = COALESCE(@language, language),
    draft_revision = draft_revision + 1,
    modified_on = dbo.datenow(),
    modified_by = @employee_id
OUTPUT INSERTED.draft_revision, INSERTED.modified_on
WHERE form_id = @form_id AND owner_id = @owner_id AND deleted_on IS NULL AND draft_revision = @base_revision", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				lCommand.Parameters.AddWithValue("@base_revision", aBaseRevision);
				// Bound with an explicit NVARCHAR(MAX) type (size -1) instead of AddWithValue, so
				// the parameter type does not vary with each value's length.
				lCommand.Parameters.Add("@draft_json", SqlDbType.NVarChar, -1).Value = (object)aDraftJson ?? DBNull.Value;
				// A null name stays null after Truncate and becomes DBNull, so COALESCE keeps the
				// stored name.
				lCommand.Parameters.AddWithValue("@name", (object)Truncate(aName, 200) ?? DBNull.Value);
				lCommand.Parameters.Add("@settings_json", SqlDbType.NVarChar, -1).Value = (object)aSettingsJson ?? DBNull.Value;
				lCommand.Parameters.AddWithValue("@language", (object)Truncate(aLanguage, 5) ?? DBNull.Value);
				lCommand.Parameters.AddWithValue("@employee_id", aEmployeeId);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
				{
					// no row: somebody else saved in between (or the form does not exist)
					if (!lReader.Read()) return new FormSaveResult { Conflict = true };
					// OUTPUT returns the new revision and the server time; that revision is the
					// base the next SaveDraft must pass.
					return new FormSaveResult { Revision = lReader.GetInt32(0), ModifiedOn = lReader.GetDateTime(1) };
				}
			}
		}

		/// <summary>
		/// Freezes the current draft as a new immutable version and makes it live for visitors.
		/// Existing submissions keep their own version: they render and export exactly as shown at
		/// the moment they were filled in.
		/// </summary>
		public FormVersionRecord Publish(int aOwnerId, int aFormId, int aEmployeeId)
		{
			// All three steps run in one transaction on one connection: lock and read the draft,
			// insert the version, then point the form at it. The UPDLOCK on the form row holds
			// until commit, so two publishes of the same form queue here and cannot compute the
			// same version_no. The result is null when the form is missing, foreign, deleted or
			// has a blank draft.
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlTransaction lTransaction = lConnection.BeginTransaction())
			{
				try
				{
					string lDraft;
					int lDraftRevision;
					using (SqlCommand lCommand = new SqlCommand(@"
SELECT draft_json, draft_revision FROM Forms.STFORM WITH (UPDLOCK, ROWLOCK)
WHERE form_id = @form_id AND owner_id = @owner_id AND deleted_on IS NULL", lConnection, lTransaction))
					{
						lCommand.Parameters.AddWithValue("@form_id", aFormId);
						lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
						using (SqlDataReader lReader = lCommand.ExecuteReader())
						{
							if (!lReader.Read())
							{
								// The reader is closed first because the connection cannot run
								// another command, including the rollback, while a reader is still
								// open on it.
								lReader.Close();
								lTransaction.Rollback();
								return null;
							}
							lDraft = lReader["draft_json"] as string;
							lDraftRevision = Convert.ToInt32(lReader["draft_revision"]);
						}
					}
					// A blank draft is never frozen: nothing is inserted and the caller gets null,
					// as for a missing form.
					if (string.IsNullOrWhiteSpace(lDraft))
					{
						lTransaction.Rollback();
						return null;
					}
					int lVersionId;
					int lVersionNo;
					// version_no is one above the highest existing number for this form, or 1 for
					// the first version; for example, versions 1 and 2 give 3. It is computed
					// inside the INSERT batch while the form row lock from above is held.
					using (SqlCommand lCommand = new SqlCommand(@"
DECLARE @version_no int = (SELECT ISNULL(MAX(version_no), 0) + 1 FROM Forms.STFORMVERSION WHERE form_id = @form_id);
INSERT INTO Forms.STFORMVERSION (form_id, version_no, tree_json, draft_revision, published_by)
OUTPUT INSERTED.version_id, INSERTED.version_no
VALUES (@form_id, @version_no, @tree_json, @draft_revision, @employee_id);", lConnection, lTransaction))
					{
						lCommand.Parameters.AddWithValue("@form_id", aFormId);
						// The version stores the draft text as read under the lock, together with
						// the draft revision it came from.
						lCommand.Parameters.Add("@tree_json", SqlDbType.NVarChar, -1).Value = lDraft;
						lCommand.Parameters.AddWithValue("@draft_revision", lDraftRevision);
						lCommand.Parameters.AddWithValue("@employee_id", aEmployeeId);
						using (SqlDataReader lReader = lCommand.ExecuteReader())
						{
							// Read is not checked: the INSERT outputs one row unless it threw, and
							// the catch below handles a throw.
							lReader.Read();
							lVersionId = lReader.GetInt32(0);
							lVersionNo = lReader.GetInt32(1);
						}
					}
					// draft -> online; an already closed form stays closed for visitors
					using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Forms.STFORM SET published_version_id = @version_id, status = CASE WHEN status = 2 THEN 2 ELSE 1 END
WHERE form_id = @form_id", lConnection, lTransaction))
					{
						// The CASE turns a draft (0) or open (1) form into 1 and leaves a closed
						// form (2) at 2; either way, published_version_id now points at the new
						// version.
						lCommand.Parameters.AddWithValue("@version_id", lVersionId);
						lCommand.Parameters.AddWithValue("@form_id", aFormId);
						lCommand.ExecuteNonQuery();
					}
					// Commit comes before the re-read, which uses a separate connection and would
					// otherwise have to wait for this transaction's locks.
					lTransaction.Commit();
					FormVersionRecord lResult = GetVersion(aFormId, lVersionId);
					// If the re-read finds nothing, a record is built from the values in hand;
					// PublishedOn, PublishedBy and TextsJson then keep their defaults.
					if (lResult == null)
					{
						lResult = new FormVersionRecord();
						lResult.VersionId = lVersionId;
						lResult.VersionNo = lVersionNo;
						lResult.FormId = aFormId;
						lResult.TreeJson = lDraft;
						lResult.DraftRevision = lDraftRevision;
					}
					return lResult;
				}
				catch
				{
					// rolling back an already finished transaction makes ADO.NET mask the ORIGINAL
					// exception with its own "This SqlTransaction has completed" - so never mask the
					// real error (and never let a second failure mask it either)
					try { lTransaction.Rollback(); }
					catch { }
					// throw; rethrows the original exception with its stack trace intact.
					throw;
				}
			}
		}

		/// <summary>
		/// Replaces settings_json, where a null clears it, unlike the COALESCE in SaveDraft.
		/// Returns true only when exactly one live row of this owner matched. draft_revision is not
		/// touched, so a pending SaveDraft still passes its revision check.
		/// </summary>
		public bool SaveSettings(int aOwnerId, int aFormId, string aSettingsJson, int aEmployeeId)
		{
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Forms.STFORM SET settings_json = @settings_json, modified_by = @employee_id
WHERE form_id = @form_id AND owner_id = @owner_id AND deleted_on IS NULL", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.Add("@settings_json", SqlDbType.NVarChar, -1).Value = (object)aSettingsJson ?? DBNull.Value;
				lCommand.Parameters.AddWithValue("@employee_id", aEmployeeId);
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				return lCommand.ExecuteNonQuery() == 1;
			}
		}

		/// <summary>Counted the same way the public side checks the quota: only real answers, no spam.</summary>
		public int CountSubmissions(int aFormId)
		{
			// Status 1 is the status InsertSubmission writes; rows with another status and
			// soft-deleted rows are left out. There is no owner filter: aFormId alone decides.
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"SELECT COUNT(*) FROM Forms.STFORMSUBMISSION WHERE form_id = @form_id AND deleted_on IS NULL AND status = 1", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				return Convert.ToInt32(lCommand.ExecuteScalar());
			}
		}

		/// <summary>
		/// Finds a lead in the pipeline by what the visitor gave: the later sale when several leads use
		/// the same e-mail or number (matched on the last 9 digits). null when there is no match.
		/// </summary>
		public int? FindLeadId(string aEmail, string aMobile)
		{
			// Both inputs are normalized before the query: the e-mail is trimmed, and the mobile
			// keeps only its digits, of which the last 9 count. Example: '(0)6 12-34-56-78' gives
			// digits 0612345678 and the key 612345678. A number with fewer than 9 digits gives an
			// empty key, which the query skips.
			string lEmail = (aEmail ?? "").Trim();
			string lDigits = new string((aMobile ?? "").Where(char.IsDigit).ToArray());
			string lMobile = lDigits.Length >= 9 ? lDigits.Substring(lDigits.Length - 9) : "";
			// neither contact detail given = nothing to match on
			if (lEmail.Length == 0 && lMobile.Length == 0) return null;
			// The e-mail is tried first, and the mobile only when the e-mail found nothing. For
			// the mobile, the LIKE on the last two digits narrows the rows. Then the stored
			// number, with spaces, dots, slashes, hyphens and plus signs removed, must end in the
			// same 9 digits. MAX(sale_id) picks the highest id among the matches.
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
DECLARE @id int = NULL;
IF @email <> ''
    SELECT @id = MAX(sale_id) FROM Sales.STSALE WHERE email_address = @email;
IF @id IS NULL AND @mobile <> ''
    SELECT @id = MAX(sale_id) FROM Sales.STSALE
    WHERE mobile_nbr LIKE '%' + RIGHT(@mobile, 2)
      AND RIGHT(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(mobile_nbr, ' ', ''), '.', ''), '/', ''), '-', ''), '+', ''), 9) = @mobile;
SELECT @id;", lConnection) { CommandTimeout = 30 })
			{
				// The T-SQL tests for the empty string, not NULL, to skip a branch, so both
				// parameters are always bound as strings.
				lCommand.Parameters.Add("@email", SqlDbType.NVarChar, 100).Value = lEmail;
				lCommand.Parameters.Add("@mobile", SqlDbType.NVarChar, 20).Value = lMobile;
				object lValue = lCommand.ExecuteScalar();
				// SELECT @id always returns one row; a NULL in it means no match and becomes a
				// null result.
				return lValue != null && lValue != DBNull.Value ? (int?)Convert.ToInt32(lValue) : null;
			}
		}

		/// <summary>
		/// True when a hidden field value (e.g. claim token / race code) occurs in a submission of this
		/// form — the hidden fields are in hidden_json, not answers. The value is compared on at most 500 chars.
		/// </summary>
		public bool HasHiddenValue(int aFormId, string aName, string aValue)
		{
			// A blank name or an empty value returns false without a query.
			if (string.IsNullOrWhiteSpace(aName) || string.IsNullOrEmpty(aValue)) return false;
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
SELECT CASE WHEN EXISTS (
    SELECT 1 FROM Forms.STFORMSUBMISSION s
    WHERE s.form_id = @form_id AND s.deleted_on IS NULL AND s.hidden_json IS NOT NULL
      AND EXISTS (SELECT 1 FROM OPENJSON(s.hidden_json) j WHERE j.[key] = @name AND j.[value] = @value)) THEN 1 ELSE 0 END", lConnection) { CommandTimeout = 30 })
			{
				// OPENJSON over hidden_json lists its top-level key/value pairs, and a submission
				// matches when one pair has exactly this key and value. Values longer than 500
				// characters are cut to their first 500 here before the comparison.
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				lCommand.Parameters.Add("@name", SqlDbType.NVarChar, 40).Value = aName;
				lCommand.Parameters.Add("@value", SqlDbType.NVarChar, 500).Value = aValue.Length > 500 ? aValue.Substring(0, 500) : aValue;
				return Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
			}
		}

		/// <summary>True when this person already has a kept submission of this form (identified
		/// submissions only - anonymous ones carry no person id).
		/// aType: 1 = member, 2 = lead (sale), 3 = account (employee).</summary>
		public bool HasPersonSubmission(int aFormId, int aType, int aId)
		{
			string lColumn = aType == 1 ? "member_id" : (aType == 2 ? "sale_id" : (aType == 3 ? "employee_id" : null));
			// Any type other than 1, 2 or 3, or an id of 0 or below, returns false without a
			// query.
			if (lColumn == null || aId <= 0) return false;
			// the column comes from the closed switch above, so no injection surface
			string lQuery = "SELECT CASE WHEN EXISTS (SELECT 1 FROM Forms.STFORMSUBMISSION WHERE form_id = @form_id AND deleted_on IS NULL AND " +
				lColumn + " = @id) THEN 1 ELSE 0 END";
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(lQuery, lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				lCommand.Parameters.AddWithValue("@id", aId);
				// EXISTS stops at the first match, and the CASE turns it into a scalar of 1 or 0.
				return Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
			}
		}

		/// <summary>True when an answer of this field in a kept submission of the form has the same text.</summary>
		public bool HasAnswer(int aFormId, string aFieldKey, string aValueText)
		{
			// A blank key or blank text returns false. The text is trimmed, and both values are
			// cut to the sizes InsertSubmission stores (key 40, text 400), so a long value is
			// compared on its stored prefix.
			if (string.IsNullOrWhiteSpace(aFieldKey) || string.IsNullOrWhiteSpace(aValueText)) return false;
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
SELECT CASE WHEN EXISTS (
    SELECT 1 FROM Forms.STFORMANSWER a
    INNER JOIN Forms.STFORMSUBMISSION s ON s.submission_id = a.submission_id
    WHERE a.form_id = @form_id AND a.field_key = @field_key AND a.value_text = @value_text AND s.deleted_on IS NULL) THEN 1 ELSE 0 END", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				lCommand.Parameters.AddWithValue("@field_key", Truncate(aFieldKey, 40));
				lCommand.Parameters.AddWithValue("@value_text", Truncate(aValueText.Trim(), 400));
				return Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
			}
		}

		/// <summary>
		/// Opens (status 1) or closes (status 2) a form. Only a published form qualifies, so for a
		/// draft nothing changes and the result is false. The result is also true when the form
		/// already had that status, because SQL Server counts matched rows.
		/// </summary>
		public bool SetOpen(int aOwnerId, int aFormId, bool aOpen, int aEmployeeId)
		{
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Forms.STFORM SET status = @status, modified_by = @employee_id
WHERE form_id = @form_id AND owner_id = @owner_id AND deleted_on IS NULL AND published_version_id IS NOT NULL", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@status", aOpen ? 1 : 2);
				lCommand.Parameters.AddWithValue("@employee_id", aEmployeeId);
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				return lCommand.ExecuteNonQuery() == 1;
			}
		}

		/// <summary>
		/// Soft delete: sets deleted_on and deleted_by, and the row and its submissions stay. A
		/// second call finds no live row and returns false.
		/// </summary>
		public bool Delete(int aOwnerId, int aFormId, int aEmployeeId)
		{
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Forms.STFORM SET deleted_on = dbo.datenow(), deleted_by = @employee_id
WHERE form_id = @form_id AND owner_id = @owner_id AND deleted_on IS NULL", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@employee_id", aEmployeeId);
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				return lCommand.ExecuteNonQuery() == 1;
			}
		}

		/// <summary>Copies the draft of a form (as new, draft status, own public id) - for a new event.</summary>
		public FormRecord Duplicate(int aOwnerId, int aFormId, string aNewName, int aEmployeeId)
		{
			// Get loads the draft and settings under the owner check. Create gives the copy a new
			// id, status 0 and revision 1, and no versions, submissions or invites are copied.
			FormRecord lSource = Get(aOwnerId, aFormId);
			if (lSource == null) return null;
			return Create(aOwnerId, aNewName, lSource.Language, lSource.DraftJson, lSource.SettingsJson, aEmployeeId);
		}

		/// <summary>
		/// Reads one version and requires it to belong to aFormId, so a version id of another form
		/// returns null.
		/// </summary>
		public FormVersionRecord GetVersion(int aFormId, int aVersionId)
		{
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
SELECT version_id, form_id, version_no, tree_json, texts_json, draft_revision, published_on, published_by
FROM Forms.STFORMVERSION WHERE version_id = @version_id AND form_id = @form_id", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@version_id", aVersionId);
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
					return lReader.Read() ? ReadVersion(lReader) : null;
			}
		}

		/// <summary>
		/// All versions of a form, highest version_no first, with no owner check.
		/// </summary>
		public List<FormVersionRecord> GetVersions(int aFormId)
		{
			List<FormVersionRecord> lResult = new List<FormVersionRecord>();
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
SELECT version_id, form_id, version_no, tree_json, texts_json, draft_revision, published_on, published_by
FROM Forms.STFORMVERSION WHERE form_id = @form_id ORDER BY version_no DESC", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
					while (lReader.Read()) lResult.Add(ReadVersion(lReader));
			}
			return lResult;
		}

		/// <summary>
		/// published_on, published_by and draft_revision are read with Convert and must not be
		/// NULL; texts_json may be NULL, and tree_json falls back to empty.
		/// </summary>
		private static FormVersionRecord ReadVersion(IDataRecord aRecord)
		{
			FormVersionRecord lResult = new FormVersionRecord();
			lResult.VersionId = Convert.ToInt32(aRecord["version_id"]);
			lResult.FormId = Convert.ToInt32(aRecord["form_id"]);
			lResult.VersionNo = Convert.ToInt32(aRecord["version_no"]);
			lResult.TreeJson = aRecord["tree_json"] as string ?? "";
			lResult.TextsJson = aRecord["texts_json"] as string;
			lResult.DraftRevision = Convert.ToInt32(aRecord["draft_revision"]);
			lResult.PublishedOn = Convert.ToDateTime(aRecord["published_on"]);
			lResult.PublishedBy = Convert.ToInt32(aRecord["published_by"]);
			return lResult;
		}

		/// <summary>
		/// Saves a submission with all its answers in one transaction. Returns the new submission id,
		/// 0 when a once-only rule blocked it and -1 when an attached file could not be claimed.
		/// </summary>
		public int InsertSubmission(FormSubmissionInput aInput)
		{
			// Three steps share one transaction: the guarded INSERT of the submission, the
			// answers, then the file claims. Every early return rolls back all earlier steps, so a
			// submission is never left without its answers and file claims.
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlTransaction lTransaction = lConnection.BeginTransaction())
			{
				try
				{
					int lSubmissionId;
					// one-per-person: the EXISTS check and the INSERT run under UPDLOCK+HOLDLOCK, so two
					// simultaneous submissions of the same person cannot both pass the check
					using (SqlCommand lCommand = new SqlCommand(@"
INSERT INTO Forms.STFORMSUBMISSION (form_id, version_id, owner_id, status, language, channel, member_id, sale_id, employee_id, respondent_type, identity_source, anonymous, hidden_json, search_text, duration_s, visitor_hash, link_sent_on)
OUTPUT INSERTED.submission_id
SELECT @form_id, @version_id, @owner_id, 1, @language, @channel, @member_id, @sale_id, @employee_id, @respondent_type, @identity_source, @anonymous, @hidden_json, @search_text, @duration_s, @visitor_hash, @link_sent_on
WHERE (@once_name IS NULL OR NOT EXISTS (
          SELECT 1 FROM Forms.STFORMSUBMISSION o WITH (UPDLOCK, HOLDLOCK)
          WHERE o.form_id = @form_id AND o.deleted_on IS NULL
            AND EXISTS (SELECT 1 FROM OPENJSON(o.hidden_json) j WHERE j.[key] = @once_name AND j.[value] = @once_value)))
  AND (@once_person = 0 OR NOT EXISTS (
          SELECT 1 FROM Forms.STFORMSUBMISSION o WITH (UPDLOCK, HOLDLOCK)
          WHERE o.form_id = @form_id AND o.deleted_on IS NULL
            AND ((@p_member IS NOT NULL AND o.member_id = @p_member) OR (@p_sale IS NOT NULL AND o.sale_id = @p_sale) OR (@p_emp IS NOT NULL AND o.employee_id = @p_emp))))", lConnection, lTransaction))
					{
						// The INSERT ... SELECT ... WHERE returns no row when a once rule fails,
						// so ExecuteScalar yields null instead of an id. The once-per-form rule
						// looks for a hidden field key/value in earlier submissions that are not
						// soft-deleted. The once-per-person rule looks for any of the given
						// member, sale or employee ids.
						bool lAnonymous = aInput.Anonymous;
						lCommand.Parameters.AddWithValue("@form_id", aInput.FormId);
						lCommand.Parameters.AddWithValue("@version_id", aInput.VersionId);
						lCommand.Parameters.AddWithValue("@owner_id", aInput.OwnerId);
						// Language and channel are cut to their column sizes, and a null becomes
						// DBNull.
						lCommand.Parameters.AddWithValue("@language", (object)Truncate(aInput.Language, 5) ?? DBNull.Value);
						lCommand.Parameters.AddWithValue("@channel", (object)Truncate(aInput.Channel, 20) ?? DBNull.Value);
						// anonymity hides the responder at the database level too: an anonymous
						// submission saves no member/employee/sale id - otherwise a query on the
						// database would show who answered
						lCommand.Parameters.AddWithValue("@member_id", lAnonymous ? (object)DBNull.Value : (object)aInput.MemberId ?? DBNull.Value);
						lCommand.Parameters.AddWithValue("@sale_id", lAnonymous ? (object)DBNull.Value : (object)aInput.SaleId ?? DBNull.Value);
						lCommand.Parameters.AddWithValue("@employee_id", lAnonymous ? (object)DBNull.Value : (object)aInput.EmployeeId ?? DBNull.Value);
						// anonymous submissions save as respondent_type 0
						lCommand.Parameters.AddWithValue("@respondent_type", lAnonymous ? 0 : aInput.RespondentType);
						lCommand.Parameters.AddWithValue("@identity_source", lAnonymous ? (object)DBNull.Value :
							(object)Truncate(aInput.IdentitySource, 12) ?? DBNull.Value);
						// The flag is stored so that ListSubmissions and SubmissionsOfPerson can
						// apply their anonymity rules.
						lCommand.Parameters.AddWithValue("@anonymous", lAnonymous);
						// hidden_json is what OPENJSON reads in the once check and in
						// HasHiddenValue; search_text is what ListSubmissions searches with LIKE.
						lCommand.Parameters.Add("@hidden_json", SqlDbType.NVarChar, -1).Value = (object)aInput.HiddenJson ?? DBNull.Value;
						lCommand.Parameters.Add("@search_text", SqlDbType.NVarChar, -1).Value = (object)aInput.SearchText ?? DBNull.Value;
						lCommand.Parameters.AddWithValue("@duration_s", (object)aInput.DurationSeconds ?? DBNull.Value);
						// VisitorHash yields 32 hex characters, well within the 64 kept here.
						lCommand.Parameters.AddWithValue("@visitor_hash", (object)Truncate(aInput.VisitorHash, 64) ?? DBNull.Value);
						lCommand.Parameters.AddWithValue("@link_sent_on", (object)aInput.LinkSentOn ?? DBNull.Value);
						// atomic once-per-form enforcement: NULL disables the check (and the UPDLOCK scan)
						// for other forms
						lCommand.Parameters.Add("@once_name", SqlDbType.NVarChar, 40).Value = string.IsNullOrEmpty(aInput.OnceHiddenName) ? (object)DBNull.Value : aInput.OnceHiddenName;
						// A null value with a name set makes the check compare j.[value] = NULL,
						// which never matches, so the once-per-form condition passes.
						lCommand.Parameters.Add("@once_value", SqlDbType.NVarChar, 500).Value = (object)aInput.OnceHiddenValue ?? DBNull.Value;
						// the once-per-person check only applies when some person id is known
						lCommand.Parameters.AddWithValue("@once_person", aInput.OncePerPerson && (aInput.MemberId ?? aInput.SaleId ?? aInput.EmployeeId) != null);
						// Each id condition in the once-per-person check applies only when that id
						// is bound non-null, so a missing id never matches rows that hold NULL.
						lCommand.Parameters.AddWithValue("@p_member", (object)aInput.MemberId ?? DBNull.Value);
						lCommand.Parameters.AddWithValue("@p_sale", (object)aInput.SaleId ?? DBNull.Value);
						lCommand.Parameters.AddWithValue("@p_emp", (object)aInput.EmployeeId ?? DBNull.Value);
						object lOnceId = lCommand.ExecuteScalar();
						if (lOnceId == null || lOnceId == DBNull.Value)
						{
							// lost the atomic race: a matching submission was saved meanwhile
							// (nothing inserted in this transaction yet, not even the files)
							lTransaction.Rollback();
							return 0;
						}
						lSubmissionId = Convert.ToInt32(lOnceId);
					}
					// One command is reused for every answer; only the four per-answer parameter
					// values change between executions.
					using (SqlCommand lCommand = new SqlCommand(@"
INSERT INTO Forms.STFORMANSWER (submission_id, field_key, form_id, value_json, value_text, value_num)
VALUES (@submission_id, @field_key, @form_id, @value_json, @value_text, @value_num)", lConnection, lTransaction))
					{
						lCommand.Parameters.AddWithValue("@submission_id", lSubmissionId);
						lCommand.Parameters.AddWithValue("@form_id", aInput.FormId);
						SqlParameter lKey = lCommand.Parameters.Add("@field_key", SqlDbType.VarChar, 40);
						SqlParameter lJson = lCommand.Parameters.Add("@value_json", SqlDbType.NVarChar, -1);
						SqlParameter lText = lCommand.Parameters.Add("@value_text", SqlDbType.NVarChar, 400);
						SqlParameter lNum = lCommand.Parameters.Add("@value_num", SqlDbType.Decimal);
						// Numbers are sent as DECIMAL with 18 digits in total and 4 after the
						// decimal point.
						lNum.Precision = 18;
						lNum.Scale = 4;
						// duplicates would be rejected by the PRIMARY KEY (submission_id, field_key) and
						// roll back the whole submission: keep the first value
						foreach (FormAnswerValue lAnswer in aInput.Answers.Where(a => !string.IsNullOrEmpty(a.FieldKey)).GroupBy(a => a.FieldKey).Select(g => g.First()))
						{
							// Field keys are cut to 40 characters and texts to 400. value_json
							// keeps the full value, which FullAnswerText reads back when the text
							// was cut.
							lKey.Value = Truncate(lAnswer.FieldKey, 40);
							lJson.Value = (object)lAnswer.ValueJson ?? DBNull.Value;
							lText.Value = (object)Truncate(lAnswer.ValueText, 400) ?? DBNull.Value;
							lNum.Value = (object)lAnswer.ValueNum ?? DBNull.Value;
							lCommand.ExecuteNonQuery();
						}
					}
					// claim the uploaded files: they must exist for this form and still be unclaimed
					if (aInput.Files.Count > 0)
					{
						// Each tuple is (field key, file id). A claim must match the file id, the
						// form and the field key, and the file must be unclaimed and not purged.
						// Files is read without a null check, so the input must carry an empty
						// list when there are no files.
						using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Forms.STFORMFILE SET submission_id = @submission_id, attached_on = dbo.datenow()
WHERE file_id = @file_id AND form_id = @form_id AND field_key = @field_key AND submission_id IS NULL AND purged_on IS NULL", lConnection, lTransaction))
						{
							lCommand.Parameters.AddWithValue("@submission_id", lSubmissionId);
							lCommand.Parameters.AddWithValue("@form_id", aInput.FormId);
							SqlParameter lId = lCommand.Parameters.Add("@file_id", SqlDbType.Char, 32);
							SqlParameter lKey = lCommand.Parameters.Add("@field_key", SqlDbType.VarChar, 40);
							foreach (var lFile in aInput.Files)
							{
								lId.Value = lFile.Item2;
								lKey.Value = Truncate(lFile.Item1, 40);
								if (lCommand.ExecuteNonQuery() != 1)
								{
									// unknown / foreign / already claimed file: reject the whole answer
									lTransaction.Rollback();
									return -1;
								}
							}
						}
					}
					// Commit happens only after every file was claimed; the id is returned
					// afterwards.
					lTransaction.Commit();
					return lSubmissionId;
				}
				catch
				{
					// same rule as in Publish: never let the rollback's own exception mask the real one
					try { lTransaction.Rollback(); }
					catch { }
					throw;
				}
			}
		}

		/// <summary>
		/// Records an uploaded file as unclaimed, with no submission_id. InsertSubmission claims it
		/// later, and PurgeFiles removes it once it has stayed unclaimed for more than 48 hours
		/// after upload.
		/// </summary>
		public void InsertFile(FormFileRecord aFile)
		{
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
INSERT INTO Forms.STFORMFILE (file_id, form_id, owner_id, field_key, file_name, content_type, size_bytes, blob_path, uploaded_on)
VALUES (@file_id, @form_id, @owner_id, @field_key, @file_name, @content_type, @size_bytes, @blob_path, dbo.datenow())", lConnection) { CommandTimeout = 30 })
			{
				// file_id is passed as given, while the text fields are cut to their column sizes.
				lCommand.Parameters.Add("@file_id", SqlDbType.Char, 32).Value = aFile.FileId;
				lCommand.Parameters.AddWithValue("@form_id", aFile.FormId);
				lCommand.Parameters.AddWithValue("@owner_id", aFile.OwnerId);
				lCommand.Parameters.Add("@field_key", SqlDbType.VarChar, 40).Value = Truncate(aFile.FieldKey, 40);
				lCommand.Parameters.Add("@file_name", SqlDbType.NVarChar, 200).Value = Truncate(aFile.FileName, 200);
				lCommand.Parameters.Add("@content_type", SqlDbType.VarChar, 100).Value = Truncate(aFile.ContentType, 100);
				lCommand.Parameters.AddWithValue("@size_bytes", aFile.SizeBytes);
				lCommand.Parameters.Add("@blob_path", SqlDbType.NVarChar, 400).Value = Truncate(aFile.BlobPath, 400);
				lCommand.ExecuteNonQuery();
			}
		}

		/// <summary>The files of a form by id and blob path: used when showing a submission (only the
		/// ones of that submission, already narrowed down by the caller).</summary>
		public List<FormFileRecord> GetFiles(int aFormId, IEnumerable<string> aFileIds)
		{
			// file ids come from anonymous answers - each has to be exactly the 32-hex shape this class
			// generates, or it never reaches the database (cheap early-out + an unusually large number
			// of IN placeholders could be used as a DoS otherwise)
			List<string> lIds = (aFileIds ?? Enumerable.Empty<string>())
				.Where(i => i != null && i.Length == 32 && i.All(Uri.IsHexDigit)).Distinct().Take(50).ToList();
			// After filtering, at most 50 distinct ids remain; Uri.IsHexDigit accepts both letter
			// cases. The SQL gets one placeholder per id, so three ids give IN (@id0,@id1,@id2).
			List<FormFileRecord> lResult = new List<FormFileRecord> { };
			// With no valid id there is no query, and the result is an empty list.
			if (lIds.Count == 0) return lResult;
			string lQuery = @"SELECT * FROM Forms.STFORMFILE WHERE form_id = @form_id AND purged_on IS NULL AND file_id IN (" +
				string.Join(",", lIds.Select((_, i) => "@id" + i)) + ")";
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(lQuery, lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				for (int i = 0; i < lIds.Count; i++)
					lCommand.Parameters.Add("@id" + i, SqlDbType.Char, 32).Value = lIds[i].ToLowerInvariant();
				using (SqlDataReader lReader = lCommand.ExecuteReader())
					while (lReader.Read()) lResult.Add(ReadFile(lReader));
			}
			return lResult;
		}

		/// <summary>A submitted (not yet purged) file of a form by id: for downloading the answer.</summary>
		public FormFileRecord GetSubmittedFile(int aFormId, string aFileId)
		{
			// the same check as GetFiles: only ids with the hex shape this class generates
			if (aFileId == null || aFileId.Length != 32 || !aFileId.All(Uri.IsHexDigit)) return null;
			// The inner join limits downloads to files claimed by a submission that is not
			// soft-deleted; unclaimed uploads and files of deleted submissions return null.
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
SELECT f.* FROM Forms.STFORMFILE f
INNER JOIN Forms.STFORMSUBMISSION s ON s.submission_id = f.submission_id
WHERE f.form_id = @form_id AND f.file_id = @file_id AND f.purged_on IS NULL AND s.deleted_on IS NULL", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				lCommand.Parameters.Add("@file_id", SqlDbType.Char, 32).Value = aFileId.ToLowerInvariant();
				using (SqlDataReader lReader = lCommand.ExecuteReader())
					return lReader.Read() ? ReadFile(lReader) : null;
			}
		}

		/// <summary>
		/// All unpurged files of one submission in upload order, with no form or owner check.
		/// </summary>
		public List<FormFileRecord> SubmissionFiles(int aSubmissionId)
		{
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"SELECT f.* FROM Forms.STFORMFILE f WHERE f.submission_id = @submission_id AND f.purged_on IS NULL ORDER BY f.uploaded_on", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@submission_id", aSubmissionId);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
				{
					List<FormFileRecord> lResult = new List<FormFileRecord>();
					while (lReader.Read())
						lResult.Add(ReadFile(lReader));
					return lResult;
				}
			}
		}

		/// <summary>
		/// Maps a STFORMFILE row. The string casts throw on NULL, so those columns must be filled,
		/// while submission_id may be NULL for unclaimed files.
		/// </summary>
		private static FormFileRecord ReadFile(IDataRecord aRecord)
		{
			return new FormFileRecord
			{
				// CHAR(32) is blank-padded: trim so comparisons against an unpadded file id match
				FileId = ((string)aRecord["file_id"]).Trim(),
				FormId = Convert.ToInt32(aRecord["form_id"]),
				OwnerId = Convert.ToInt32(aRecord["owner_id"]),
				FieldKey = (string)aRecord["field_key"],
				SubmissionId = aRecord["submission_id"] as int?,
				FileName = (string)aRecord["file_name"],
				ContentType = (string)aRecord["content_type"],
				SizeBytes = Convert.ToInt32(aRecord["size_bytes"]),
				BlobPath = (string)aRecord["blob_path"],
				UploadedOn = Convert.ToDateTime(aRecord["uploaded_on"])
			};
		}

		/// <summary>
		/// Physically removes the unclaimed (older than 48 hours) files and the files of purged
		/// submissions from the cloud. The files metadata row stays (purged_on = now).
		/// </summary>
		public int PurgeFiles(DateTime aClubNow)
		{
			// Each batch selects up to 500 unpurged files that are either unclaimed and uploaded
			// more than 48 hours before aClubNow, or attached to a submission that PurgeExpired
			// marked purged. A file is marked purged only after its blob delete succeeded. A
			// failed delete is logged and the row stays selectable. The result is the number of
			// rows marked.
			List<(string FileId, string BlobPath)> lPurge = new List<(string, string)> { };
			int lResult = 0;
			// All deletes in this run go through this one storage service for the formfiles
			// container.
			BlobStorageService lBlob = ConnectedUser.GetPrivateBlobStorageService("formfiles");
			// batches of 500, at most 20 per run, until there is nothing left
			for (int lBatch = 0; lBatch < 20; lBatch++)
			{
				lPurge.Clear();
				using (SqlConnection lConnection = ConnectedUser.GetConnection())
				using (SqlCommand lCommand = new SqlCommand(@"
SELECT TOP (500) f.file_id, f.blob_path FROM Forms.STFORMFILE f
LEFT JOIN Forms.STFORMSUBMISSION s ON s.submission_id = f.submission_id
WHERE f.purged_on IS NULL
  AND ((f.submission_id IS NULL AND f.uploaded_on < @orphan_before) OR s.purged_on IS NOT NULL)", lConnection) { CommandTimeout = 60 })
				{
					// Example: with aClubNow at 10:00, an unclaimed file uploaded before 10:00 two
					// days earlier qualifies.
					lCommand.Parameters.AddWithValue("@orphan_before", aClubNow.AddHours(-48));
					using (SqlDataReader lReader = lCommand.ExecuteReader())
						while (lReader.Read())
							lPurge.Add((((string)lReader["file_id"]).Trim(), (string)lReader["blob_path"]));
				}
				foreach (var lItem in lPurge)
				{
					try
					{
						// The async delete is waited on synchronously, so files are removed one at
						// a time.
						lBlob.DeleteBlob(lItem.BlobPath).GetAwaiter().GetResult();
					}
					catch (Exception lException)
					{
						ConnectedUser.InsertLoggingError(lException, "PurgeFiles");
						continue;
					}
					using (SqlConnection lConnection = ConnectedUser.GetConnection())
					using (SqlCommand lCommand = new SqlCommand(@"UPDATE Forms.STFORMFILE SET purged_on = dbo.datenow() WHERE file_id = @file_id", lConnection) { CommandTimeout = 30 })
					{
						lCommand.Parameters.Add("@file_id", SqlDbType.Char, 32).Value = lItem.FileId;
						// ExecuteNonQuery returns 1 per marked file, so lResult counts the files
						// whose blob and row were both handled.
						lResult += lCommand.ExecuteNonQuery();
					}
				}
				// A short batch means nothing is left, and a full one continues, up to 20 batches
				// or 10000 files per run. Files whose delete failed stay unmarked and can fill
				// later batches again.
				if (lPurge.Count < 500) break;
			}
			return lResult;
		}

		/// <summary>
		/// Submissions of a form (newest first). aSearch searches in the search_text (all answers +
		/// hidden fields), aFieldKey/aFieldValue returns submissions where one specific field has a
		/// specific value.
		/// </summary>
		public List<FormSubmissionRow> ListSubmissions(int aOwnerId, int aFormId, string aSearch,
			DateTime? aFrom, DateTime? aTo, string aFieldKey, string aFieldValue, int aSkip, int aTake, out int aTotal, int? aMemberId = null, int? aEmployeeId = null, int? aSaleId = null)
		{
			// one SELECT of the filtered submission ids first, with a stable tie-breaker: the answers are
			// then fetched for that page of ids only. Joining the answers directly into the paginated
			// SELECT would multiply rows before the OFFSET/FETCH applies.
			void AddParameters(SqlCommand aCommand)
			{
				// Parameters are added only for the filters in use, matching the conditions
				// appended to lWhere below. This one function feeds the single command that runs
				// all three statements.
				aCommand.Parameters.AddWithValue("@form_id", aFormId);
				aCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				// The search text is trimmed, its LIKE wildcards are escaped by EscapeLike and it
				// is wrapped in %, so 'a_b' matches that literal text anywhere in search_text.
				if (!string.IsNullOrWhiteSpace(aSearch)) aCommand.Parameters.AddWithValue("@search", "%" + EscapeLike(aSearch.Trim()) + "%");
				if (aFrom != null) aCommand.Parameters.AddWithValue("@from", aFrom.Value);
				if (aTo != null) aCommand.Parameters.AddWithValue("@to", aTo.Value);
				if (!string.IsNullOrWhiteSpace(aFieldKey) && aFieldValue != null)
				{
					aCommand.Parameters.AddWithValue("@field_key", Truncate(aFieldKey, 40));
					aCommand.Parameters.AddWithValue("@field_value", Truncate(aFieldValue, 400));
				}
				if (aMemberId != null) aCommand.Parameters.AddWithValue("@member_id", aMemberId.Value);
				if (aEmployeeId != null) aCommand.Parameters.AddWithValue("@employee_id", aEmployeeId.Value);
				if (aSaleId != null) aCommand.Parameters.AddWithValue("@sale_id", aSaleId.Value);
				// A negative skip becomes 0 and a take below 1 becomes 1, so OFFSET/FETCH always
				// gets valid numbers.
				aCommand.Parameters.AddWithValue("@skip", Math.Max(0, aSkip));
				aCommand.Parameters.AddWithValue("@take", Math.Max(1, aTake));
			}
			// The base filter keeps this owner's live submissions of the form, and each optional
			// filter appends one AND clause. Filtering by employee or sale also excludes anonymous
			// rows; filtering by member does not add that condition.
			StringBuilder lWhere = new StringBuilder("s.form_id = @form_id AND s.owner_id = @owner_id AND s.deleted_on IS NULL");
			if (aMemberId != null) lWhere.Append(" AND s.member_id = @member_id");
			if (aEmployeeId != null) lWhere.Append(" AND s.employee_id = @employee_id AND s.anonymous = 0");
			if (aSaleId != null) lWhere.Append(" AND s.sale_id = @sale_id AND s.anonymous = 0");
			// ESCAPE '\\' in the C# literal puts ESCAPE '\' into the SQL, which is the escape
			// character EscapeLike uses.
			if (!string.IsNullOrWhiteSpace(aSearch)) lWhere.Append(" AND s.search_text LIKE @search ESCAPE '\\'");
			if (aFrom != null) lWhere.Append(" AND s.created_on >= @from");
			// aFrom is inclusive and aTo exclusive, so two midnights a week apart cover exactly
			// seven whole days.
			if (aTo != null) lWhere.Append(" AND s.created_on < @to");
			// The field filter matches the stored value_text exactly, on the 400-character prefix
			// that InsertSubmission keeps.
			if (!string.IsNullOrWhiteSpace(aFieldKey) && aFieldValue != null)
				lWhere.Append(" AND EXISTS (SELECT 1 FROM Forms.STFORMANSWER fa WHERE fa.submission_id = s.submission_id AND fa.form_id = s.form_id AND fa.field_key = @field_key AND fa.value_text = @field_value)");
			// The same WHERE text is used three times below: once for the total and once in each
			// copy of the page CTE.
			string lWhereSql = lWhere.ToString();
			string lPageSql = "SELECT s.submission_id FROM Forms.STFORMSUBMISSION s WHERE " + lWhereSql +
				// anonymity: an anonymous submission is ordered by its DAY only, and within that day by a
				// hash of owner, form and id instead of submission_id, so the arrival order within a day
				// does not show; the days stay chronologically ordered (newest first)
				" ORDER BY CASE WHEN s.anonymous = 1 THEN CAST(CAST(s.created_on AS date) AS datetime) ELSE s.created_on END DESC" +
				", CASE WHEN s.anonymous = 1 THEN HASHBYTES('SHA2_256', CONCAT(s.owner_id, ':', s.form_id, ':', s.submission_id)) END" +
				", s.submission_id DESC OFFSET @skip ROWS FETCH NEXT @take ROWS ONLY";
			// One batch returns three result sets: the total count without paging, the page's
			// submission rows in display order, and all answers of the page's submissions. The
			// page CTE is written twice, with the same WHERE, parameters and ORDER BY ending in
			// submission_id, so both copies pick the same ids. Each statement starts with ';WITH'
			// because a CTE must follow a terminated statement.
			string lQuery =
				"SELECT COUNT(*) FROM Forms.STFORMSUBMISSION s WHERE " + lWhereSql + ";\r\n" +
				";WITH page AS (" + lPageSql + ")\r\n" +
				"SELECT s.submission_id, s.version_id, s.created_on, s.language, s.channel, s.member_id, s.duration_s, s.hidden_json,\r\n" +
				"       s.sale_id, s.employee_id, s.respondent_type, s.anonymous, s.link_sent_on\r\n" +
				"FROM Forms.STFORMSUBMISSION s INNER JOIN page p ON p.submission_id = s.submission_id\r\n" +
				// the SAME ORDER BY as the id SELECT: SQL Server does not promise the join preserves the
				// input order
				" ORDER BY CASE WHEN s.anonymous = 1 THEN CAST(CAST(s.created_on AS date) AS datetime) ELSE s.created_on END DESC" +
				", CASE WHEN s.anonymous = 1 THEN HASHBYTES('SHA2_256', CONCAT(s.owner_id, ':', s.form_id, ':', s.submission_id)) END" +
				", s.submission_id DESC;\r\n" +
				";WITH page AS (" + lPageSql + ")\r\n" +
				"SELECT a.submission_id, a.field_key, a.value_json, a.value_text, a.value_num\r\n" +
				"FROM Forms.STFORMANSWER a INNER JOIN page p ON p.submission_id = a.submission_id;";
			List<FormSubmissionRow> lResult = new List<FormSubmissionRow> { };
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(lQuery, lConnection) { CommandTimeout = 120 })
			{
				AddParameters(lCommand);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
				{
					// The count result always has one row; it is read before the reader moves to
					// the next result set.
					lReader.Read();
					aTotal = lReader.GetInt32(0);
					lReader.NextResult();
					// Rows keep their list order in the result and are also indexed by id, so that
					// answers from the third set can be attached.
					Dictionary<int, FormSubmissionRow> lById = new Dictionary<int, FormSubmissionRow> { };
					while (lReader.Read())
					{
						FormSubmissionRow lRow = new FormSubmissionRow
						{
							SubmissionId = lReader.GetInt32(0),
							VersionId = lReader.GetInt32(1),
							CreatedOn = lReader.GetDateTime(2),
							Language = lReader["language"] as string,
							Channel = lReader["channel"] as string,
							MemberId = lReader["member_id"] as int?,
							DurationSeconds = lReader["duration_s"] as int?,
							HiddenJson = lReader["hidden_json"] as string,
							LinkSentOn = lReader["link_sent_on"] as DateTime?,
							SaleId = lReader["sale_id"] as int?,
							EmployeeId = lReader["employee_id"] as int?,
							RespondentType = Convert.ToInt32(lReader["respondent_type"]),
							Anonymous = Convert.ToBoolean(lReader["anonymous"])
						};
						lResult.Add(lRow);
						lById[lRow.SubmissionId] = lRow;
					}
					lReader.NextResult();
					while (lReader.Read())
					{
						FormSubmissionRow lRow;
						// An answer whose submission is not in the page is skipped.
						if (!lById.TryGetValue(lReader.GetInt32(0), out lRow)) continue;
						FormAnswerValue lAnswer = new FormAnswerValue
						{
							FieldKey = lReader.GetString(1),
							ValueJson = lReader["value_json"] as string,
							ValueText = lReader["value_text"] as string,
							ValueNum = lReader["value_num"] as decimal?
						};
						// Answers are keyed by field_key, and a later row with the same key
						// replaces an earlier one.
						lRow.Answers[lAnswer.FieldKey] = lAnswer;
					}
					return lResult;
				}
			}
		}

		/// <summary>Soft-deletes submissions of one form with an owner check; returns the number of
		/// submissions marked as deleted.</summary>
		public int DeleteSubmissions(int aOwnerId, int aFormId, IEnumerable<int> aSubmissionIds, int aEmployeeId)
		{
			// Ids are kept only if positive, then deduplicated and capped at 1000, with one @idN
			// placeholder each. Example: [5, 5, -1, 9] becomes @id0=5 and @id1=9. Ids of another
			// form or owner, or already deleted, match no row and are not counted.
			List<int> lIds = (aSubmissionIds ?? Enumerable.Empty<int>()).Where(i => i > 0).Distinct().Take(1000).ToList();
			if (lIds.Count == 0) return 0;
			List<string> lPlaceholders = lIds.Select((_, i) => "@id" + i).ToList();
			string lQuery = @"
UPDATE Forms.STFORMSUBMISSION SET deleted_on = dbo.datenow(), deleted_by = @employee_id
WHERE form_id = @form_id AND owner_id = @owner_id AND deleted_on IS NULL AND submission_id IN (" + string.Join(",", lPlaceholders) + ")";
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(lQuery, lConnection) { CommandTimeout = 60 })
			{
				lCommand.Parameters.AddWithValue("@employee_id", aEmployeeId);
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				for (int i = 0; i < lIds.Count; i++) lCommand.Parameters.AddWithValue(lPlaceholders[i], lIds[i]);
				// Returns the number of submissions that this call marked as deleted.
				return lCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Secret for the visitor hash: HMAC of ip + a secret of the current MONTH.
		/// The secret is one parameter ROW that rotates itself - on the first use of a new month the
		/// new secret is stored. Old hashes are not retrievable after the rotation, so sessions cannot
		/// be followed over months; an IP is a personal datum under the GDPR, this is why there is no
		/// raw IP in the data.
		/// </summary>
		private byte[] VisitorKey(DateTime aClubNow)
		{
			// The month text from aClubNow is the rotation key. While the stored row starts with
			// the same month, its key is reused. A different month or a malformed row makes a new
			// 32-byte random key, which is stored and returned.
			string lMonth = aClubNow.ToString("yyyy-MM");
			string[] lParts = (ConnectedUser.Parameters.GetParameterValue(VisitorKeyParameter, 0, false) ?? "").Split('|');
			if (lParts.Length == 2 && lParts[0] == lMonth)
			{
				// An invalid base64 part falls through to creating a new key instead of failing.
				try { return Convert.FromBase64String(lParts[1]); } catch (FormatException) { }
			}
			byte[] lKey = new byte[32];
			using (RandomNumberGenerator lRandom = RandomNumberGenerator.Create()) lRandom.GetBytes(lKey);
			string lValue = lMonth + "|" + Convert.ToBase64String(lKey);
			// The row is updated when the parameter already exists and inserted otherwise.
			if (ConnectedUser.Parameters.HasParameter(VisitorKeyParameter, 0, false))
				ConnectedUser.Parameters.Update(lValue, VisitorKeyParameter, "forms", 0);
			else
				ConnectedUser.Parameters.Insert(VisitorKeyParameter, lValue, 0, "Form Builder: monthly secret for the visitor count (rotates itself)", "forms", false);
			return lKey;
		}

		/// <summary>
		/// HMAC-SHA256 of the UTF-8 IP text under the month key gives 32 bytes. BitConverter
		/// renders them as dash-separated hex pairs; the dashes are removed and the first 32 hex
		/// characters (16 bytes) are kept in lowercase. The same IP yields the same hash within one
		/// month and a different one after rotation. A null IP is hashed as the empty string.
		/// </summary>
		public string VisitorHash(string aIp, DateTime aClubNow)
		{
			using (HMACSHA256 lHmac = new HMACSHA256(VisitorKey(aClubNow)))
				return BitConverter.ToString(lHmac.ComputeHash(Encoding.UTF8.GetBytes(aIp ?? ""))).Replace("-", "").Substring(0, 32).ToLowerInvariant();
		}

		/// <summary>Records one traffic event of a form.</summary>
		public void InsertEvent(int aFormId, int aOwnerId, int? aVersionId, string aType, string aSessionId,
			string aChannel, string aLanguage, string aDevice, string aReferrerHost, string aVisitorHash)
		{
			// best effort: a logging problem must never break a visitor's fill-in
			try
			{
				// Every text is cut to its column size, and a null optional value becomes DBNull.
				using (SqlConnection lConnection = ConnectedUser.GetConnection())
				using (SqlCommand lCommand = new SqlCommand(@"
INSERT INTO Forms.STFORMEVENT (form_id, owner_id, version_id, event_type, session_id, channel, language, device, referrer_host, visitor_hash)
VALUES (@form_id, @owner_id, @version_id, @event_type, @session_id, @channel, @language, @device, @referrer_host, @visitor_hash)", lConnection) { CommandTimeout = 15 })
				{
					lCommand.Parameters.AddWithValue("@form_id", aFormId);
					lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
					lCommand.Parameters.AddWithValue("@version_id", (object)aVersionId ?? DBNull.Value);
					lCommand.Parameters.AddWithValue("@event_type", (object)Truncate(aType, 20));
					lCommand.Parameters.AddWithValue("@session_id", (object)Truncate(aSessionId, 32) ?? DBNull.Value);
					lCommand.Parameters.AddWithValue("@channel", (object)Truncate(aChannel, 20) ?? DBNull.Value);
					lCommand.Parameters.AddWithValue("@language", (object)Truncate(aLanguage, 5) ?? DBNull.Value);
					lCommand.Parameters.AddWithValue("@device", (object)Truncate(aDevice, 10) ?? DBNull.Value);
					lCommand.Parameters.AddWithValue("@referrer_host", (object)Truncate(aReferrerHost, 100) ?? DBNull.Value);
					lCommand.Parameters.AddWithValue("@visitor_hash", (object)Truncate(aVisitorHash, 64) ?? DBNull.Value);
					lCommand.ExecuteNonQuery();
				}
			}
			catch (Exception lException)
			{
				// Errors are logged and swallowed, so the caller continues as if the event was
				// stored.
				ConnectedUser.InsertLoggingError(lException, "InsertEvent");
			}
		}

		/// <summary>Aggregated traffic of one form by day, channel and event type + unique visitors.</summary>
		public FormTraffic Traffic(int aOwnerId, int aFormId, DateTime aFrom)
		{
			// Returns rows per channel, event type and day, plus the unique visitor count. A NULL
			// channel is reported as 'link', and 'spam' events are left out. The UNION adds a
			// computed 'started' row per channel and day, built from start and submit events that
			// carry a session id, next to the stored event types.
			FormTraffic lResult = new FormTraffic();
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
SELECT ISNULL(channel, 'link') AS channel, event_type, CONVERT(date, created_on) AS day,
       COUNT(*) AS events, COUNT(DISTINCT visitor_hash) AS visitors, COUNT(DISTINCT session_id) AS sessions
FROM Forms.STFORMEVENT
WHERE form_id = @form_id AND owner_id = @owner_id AND created_on >= @from AND event_type <> 'spam'
GROUP BY ISNULL(channel, 'link'), event_type, CONVERT(date, created_on)
UNION ALL
-- 'started' = every session that started or submitted: a submission is always a start too, also when
-- its start event was lost (closed tab before the beacon, a page from before the counting), so
-- started is never below submitted
SELECT ISNULL(channel, 'link'), 'started', CONVERT(date, created_on), COUNT(*), COUNT(DISTINCT visitor_hash), COUNT(DISTINCT session_id)
FROM Forms.STFORMEVENT
WHERE form_id = @form_id AND owner_id = @owner_id AND created_on >= @from AND event_type IN ('start', 'submit') AND session_id IS NOT NULL
GROUP BY ISNULL(channel, 'link'), CONVERT(date, created_on);
SELECT COUNT(DISTINCT visitor_hash) FROM Forms.STFORMEVENT WHERE form_id = @form_id AND owner_id = @owner_id AND created_on >= @from AND event_type = 'view';", lConnection) { CommandTimeout = 60 })
			{
				lCommand.Parameters.AddWithValue("@form_id", aFormId);
				lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
				lCommand.Parameters.AddWithValue("@from", aFrom);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
				{
					while (lReader.Read())
					{
						// GetInt32 fits the COUNT columns because COUNT returns int.
						lResult.Rows.Add(new FormTrafficRow
						{
							Channel = lReader.GetString(0),
							EventType = lReader.GetString(1),
							Day = lReader.GetDateTime(2),
							Events = lReader.GetInt32(3),
							Visitors = lReader.GetInt32(4),
							Sessions = lReader.GetInt32(5)
						});
					}
					lReader.NextResult();
					// The second result set is one row: distinct visitor hashes over view events
					// across the whole period. It can be lower than the sum of the daily Visitors
					// figures, since a visitor seen on several days counts once here.
					if (lReader.Read()) lResult.UniqueVisitors = lReader.GetInt32(0);
				}
			}
			return lResult;
		}

		/// <summary>Submissions of one participant or lead; aType: 1 = member, 2 = lead, 3 = account.
		/// Identified submissions only, anonymous submissions stay hidden.</summary>
		public List<FormMemberSubmission> SubmissionsOfPerson(int aType, int aId, int aTake = 200)
		{
			// Type 1 goes to SubmissionsOfMember, types 3 and 2 pick employee_id and sale_id, and
			// any other type returns an empty list. The column is one of two fixed names, and the
			// id and take go in as parameters.
			if (aType == 1) return SubmissionsOfMember(aId, aTake);
			string lColumn = aType == 3 ? "employee_id" : (aType == 2 ? "sale_id" : null);
			if (lColumn == null) return new List<FormMemberSubmission> { };
			// Newest first, at most aTake rows; submissions of soft-deleted forms are left out as
			// well.
			string lQuery = @"
SELECT TOP (@take) s.submission_id, s.form_id, f.name, s.created_on, s.language
FROM Forms.STFORMSUBMISSION s INNER JOIN Forms.STFORM f ON f.form_id = s.form_id
WHERE s." + lColumn + @" = @id AND s.anonymous = 0 AND s.deleted_on IS NULL AND f.deleted_on IS NULL
ORDER BY s.created_on DESC";
			List<FormMemberSubmission> lResult = new List<FormMemberSubmission> { };
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(lQuery, lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@id", aId);
				lCommand.Parameters.AddWithValue("@take", aTake);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
					while (lReader.Read())
						lResult.Add(new FormMemberSubmission
						{
							SubmissionId = lReader.GetInt32(0), FormId = lReader.GetInt32(1), FormName = lReader.GetString(2),
							CreatedOn = lReader.GetDateTime(3), Language = lReader["language"] as string
						});
			}
			return lResult;
		}

		/// <summary>
		/// A member's submissions of live forms, newest first, at most aTake; this query filters on
		/// member_id alone, with no anonymous condition.
		/// </summary>
		public List<FormMemberSubmission> SubmissionsOfMember(int aMemberId, int aTake = 200)
		{
			List<FormMemberSubmission> lResult = new List<FormMemberSubmission> { };
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
SELECT TOP (@take) s.submission_id, s.form_id, f.name, s.created_on, s.language
FROM Forms.STFORMSUBMISSION s INNER JOIN Forms.STFORM f ON f.form_id = s.form_id
WHERE s.member_id = @member_id AND s.deleted_on IS NULL AND f.deleted_on IS NULL
ORDER BY s.created_on DESC", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@member_id", aMemberId);
				lCommand.Parameters.AddWithValue("@take", aTake);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
					while (lReader.Read())
						lResult.Add(new FormMemberSubmission
						{
							SubmissionId = lReader.GetInt32(0), FormId = lReader.GetInt32(1), FormName = lReader.GetString(2),
							CreatedOn = lReader.GetDateTime(3), Language = lReader["language"] as string
						});
			}
			return lResult;
		}

		/// <summary>
		/// Links a submission to a participant and/or a lead afterwards. COALESCE keeps an existing
		/// link and only fills an empty one, so an administrator can never unlink somebody, and a
		/// submission can belong to member + lead simultaneously.
		/// </summary>
		public void LinkSubmission(int aSubmissionId, int? aMemberId, int? aSaleId)
		{
			// A null argument leaves that link unchanged. Only the submission id is matched, with
			// no owner or form check.
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Forms.STFORMSUBMISSION SET member_id = COALESCE(@member_id, member_id), sale_id = COALESCE(@sale_id, sale_id)
WHERE submission_id = @submission_id", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@submission_id", aSubmissionId);
				lCommand.Parameters.AddWithValue("@member_id", (object)aMemberId ?? DBNull.Value);
				lCommand.Parameters.AddWithValue("@sale_id", (object)aSaleId ?? DBNull.Value);
				lCommand.ExecuteNonQuery();
			}
		}

		/// <summary>The lead's form answers follow once the lead becomes a member: only non-anonymous
		/// submissions of the lead that have no member yet.</summary>
		public void LinkLeadToMember(int aSaleId, int aMemberId)
		{
			// A non-positive id returns without a query.
			if (aSaleId <= 0 || aMemberId <= 0) return;
			// The UPDATE runs only when the table and its sale_id column exist. Through
			// sp_executesql it is compiled only after that check, so the batch does not fail on a
			// database without the column. Submissions already linked to a member keep that
			// member.
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
IF OBJECT_ID('Forms.STFORMSUBMISSION', 'U') IS NOT NULL AND COL_LENGTH('Forms.STFORMSUBMISSION', 'sale_id') IS NOT NULL
    EXEC sp_executesql N'UPDATE Forms.STFORMSUBMISSION SET member_id = @member_id
        WHERE sale_id = @sale_id AND member_id IS NULL AND anonymous = 0', N'@sale_id int, @member_id int', @sale_id, @member_id;", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@sale_id", aSaleId);
				lCommand.Parameters.AddWithValue("@member_id", aMemberId);
				lCommand.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Returns the member a lead became, or null when the sale does not exist or its member_id
		/// is 0, negative or NULL.
		/// </summary>
		public int? MemberOfLead(int aSaleId)
		{
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand("SELECT member_id FROM Sales.STSALE WHERE sale_id = @sale_id AND member_id > 0", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@sale_id", aSaleId);
				object lValue = lCommand.ExecuteScalar();
				return lValue != null && lValue != DBNull.Value ? (int?)Convert.ToInt32(lValue) : null;
			}
		}

		/// <summary>field_key -> displayable value of one submission (value_text, or the JSON string
		/// value when the text was cut).</summary>
		public Dictionary<string, string> AnswerTexts(int aSubmissionId)
		{
			// Keys compare case-insensitively. Purged or soft-deleted submissions give an empty
			// dictionary, and a missing value becomes an empty string.
			Dictionary<string, string> lResult = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
SELECT a.field_key, a.value_text, a.value_json FROM Forms.STFORMANSWER a
INNER JOIN Forms.STFORMSUBMISSION s ON s.submission_id = a.submission_id
WHERE a.submission_id = @id AND s.purged_on IS NULL AND s.deleted_on IS NULL", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@id", aSubmissionId);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
					while (lReader.Read())
						lResult[lReader.GetString(0)] = FullAnswerText(lReader["value_text"] as string, lReader["value_json"] as string) ?? "";
			}
			return lResult;
		}

		/// <summary>Records that an invitation was sent to one person (no duplicates; a re-send keeps
		/// the first row).</summary>
		public void RecordInvite(string aPublicId, int aType, int aPersonId)
		{
			// Insert-if-missing in one statement: the form is found by public id among live forms.
			// Nothing is inserted when the id is unknown or the person is already invited. sent_on
			// and the other columns are not set here.
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
INSERT INTO Forms.STFORMINVITE (form_id, owner_id, person_type, person_id)
SELECT f.form_id, f.owner_id, @type, @person FROM Forms.STFORM f
WHERE f.public_id = @public_id AND f.deleted_on IS NULL
  AND NOT EXISTS (SELECT 1 FROM Forms.STFORMINVITE i WHERE i.form_id = f.form_id AND i.person_type = @type AND i.person_id = @person)", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@public_id", aPublicId ?? "");
				lCommand.Parameters.AddWithValue("@type", aType);
				lCommand.Parameters.AddWithValue("@person", aPersonId);
				lCommand.ExecuteNonQuery();
			}
		}

		/// <summary>Marks the invitation of one person as opened (first time only) or completed
		/// (completing also sets opened when it was still empty). aDayOnly stores calendar days
		/// instead of a time.</summary>
		public void MarkInvite(int aFormId, int aType, int aPersonId, bool aCompleted, bool aDayOnly)
		{
			// Three SQL texts. Completing sets completed_on on every call and fills opened_on only
			// when it is empty. Opening sets opened_on only when it is still empty, so a second
			// open keeps the first time. With aDayOnly, CONVERT(date, ...) drops the time part.
			// All three match by form, person type and person id, with no owner check.
			string lSql = aCompleted
				? (aDayOnly
					? "UPDATE Forms.STFORMINVITE SET completed_on = CONVERT(date, dbo.datenow()), opened_on = CONVERT(date, COALESCE(opened_on, dbo.datenow())) WHERE form_id = @form AND person_type = @type AND person_id = @person"
					: "UPDATE Forms.STFORMINVITE SET completed_on = dbo.datenow(), opened_on = COALESCE(opened_on, dbo.datenow()) WHERE form_id = @form AND person_type = @type AND person_id = @person")
				: "UPDATE Forms.STFORMINVITE SET opened_on = " + (aDayOnly ? "CONVERT(date, dbo.datenow())" : "dbo.datenow()") + " WHERE form_id = @form AND person_type = @type AND person_id = @person AND opened_on IS NULL";
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@form", aFormId);
				lCommand.Parameters.AddWithValue("@type", aType);
				lCommand.Parameters.AddWithValue("@person", aPersonId);
				lCommand.ExecuteNonQuery();
			}
		}

		/// <summary>The invitation list of one owner's form (max 2000 rows, newest first).</summary>
		public List<FormInvite> Invites(int aOwnerId, int aFormId)
		{
			// Rows of one form of this owner, by sent_on descending with invite_id as tie-breaker,
			// capped at 2000.
			var lResult = new List<FormInvite> { };
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
SELECT TOP 2000 invite_id, person_type, person_id, sent_on, opened_on, completed_on, reminded_on, reminder_count
FROM Forms.STFORMINVITE WHERE form_id = @form AND owner_id = @owner ORDER BY sent_on DESC, invite_id DESC", lConnection) { CommandTimeout = 60 })
			{
				lCommand.Parameters.AddWithValue("@form", aFormId);
				lCommand.Parameters.AddWithValue("@owner", aOwnerId);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
					while (lReader.Read())
						lResult.Add(new FormInvite
						{
							InviteId = lReader.GetInt32(0), PersonType = Convert.ToInt32(lReader[1]), PersonId = lReader.GetInt32(2),
							SentOn = lReader.GetDateTime(3), OpenedOn = lReader["opened_on"] as DateTime?,
							CompletedOn = lReader["completed_on"] as DateTime?, RemindedOn = lReader["reminded_on"] as DateTime?,
							ReminderCount = lReader.GetInt32(7)
						});
			}
			return lResult;
		}

		/// <summary>Records a sent reminder.</summary>
		public void MarkReminded(int aInviteId)
		{
			// Each call stamps the time and adds one to reminder_count, whatever state the invite
			// is in.
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand("UPDATE Forms.STFORMINVITE SET reminded_on = dbo.datenow(), reminder_count = reminder_count + 1 WHERE invite_id = @id", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@id", aInviteId);
				lCommand.ExecuteNonQuery();
			}
		}

		/// <summary>Declares an invitation mandatory. The row can already exist or not yet: upsert.</summary>
		public void RequireInvite(string aPublicId, int aType, int aPersonId)
		{
			// Runs only when the required_on column exists. It first inserts the invite if
			// missing, as RecordInvite does. It then sets required_on only when that is still
			// empty and the invite is not completed, so requiring again keeps the first time. The
			// UPDATE goes through sp_executesql, so it is compiled only after the column check.
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
IF COL_LENGTH('Forms.STFORMINVITE', 'required_on') IS NOT NULL
BEGIN
    INSERT INTO Forms.STFORMINVITE (form_id, owner_id, person_type, person_id)
    SELECT f.form_id, f.owner_id, @type, @person FROM Forms.STFORM f
    WHERE f.public_id = @public_id AND f.deleted_on IS NULL
      AND NOT EXISTS (SELECT 1 FROM Forms.STFORMINVITE i WHERE i.form_id = f.form_id AND i.person_type = @type AND i.person_id = @person);
    EXEC sp_executesql N'UPDATE i SET required_on = COALESCE(i.required_on, dbo.datenow())
        FROM Forms.STFORMINVITE i JOIN Forms.STFORM f ON f.form_id = i.form_id
        WHERE f.public_id = @public_id AND i.person_type = @type AND i.person_id = @person AND i.completed_on IS NULL',
        N'@public_id nvarchar(16), @type int, @person int', @public_id, @type, @person;
END", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@public_id", aPublicId ?? "");
				lCommand.Parameters.AddWithValue("@type", aType);
				lCommand.Parameters.AddWithValue("@person", aPersonId);
				lCommand.ExecuteNonQuery();
			}
		}

		/// <summary>Open forms with an unfinished required invitation of this member and no submission yet,
		/// in the order the invitations were made required.</summary>
		public List<FormRecord> RequiredOpenForms(int aMemberId)
		{
			// Only member invites (person_type 1) on open, published, live forms are read. When
			// the table or column is missing, no SELECT runs and the reader has no rows. Each
			// found id is then loaded with GetById, one query per form, and forms deleted in the
			// meantime are dropped.
			var lForms = new List<int> { };
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand(@"
IF OBJECT_ID('Forms.STFORMINVITE', 'U') IS NOT NULL AND COL_LENGTH('Forms.STFORMINVITE', 'required_on') IS NOT NULL
    EXEC sp_executesql N'
        SELECT f.form_id
        FROM Forms.STFORMINVITE i
        JOIN Forms.STFORM f ON f.form_id = i.form_id AND f.deleted_on IS NULL AND f.status = 1 AND f.published_version_id IS NOT NULL
        WHERE i.person_type = 1 AND i.person_id = @member AND i.required_on IS NOT NULL AND i.completed_on IS NULL
          AND NOT EXISTS (SELECT 1 FROM Forms.STFORMSUBMISSION s
                          WHERE s.form_id = i.form_id AND s.member_id = @member AND s.deleted_on IS NULL)
        ORDER BY i.required_on, i.invite_id',
        N'@member int', @member;", lConnection) { CommandTimeout = 30 })
			{
				lCommand.Parameters.AddWithValue("@member", aMemberId);
				using (SqlDataReader lReader = lCommand.ExecuteReader())
					while (lReader.Read()) lForms.Add(lReader.GetInt32(0));
			}
			return lForms.Select(GetById).Where(f => f != null).ToList();
		}

		/// <summary>Physical cleanup at the form's retention setting (retentionMonths in settings_json).
		/// 200 batches of 500 per form as a stop guard; wrong settings hit the soft fail in
		/// FormSettings.Parse, so a typo can never trigger a mass delete.</summary>
		public int PurgeExpired(DateTime aClubNow)
		{
			// The LIKE is only a cheap prefilter on the text; FormSettings.Parse decides whether a
			// retention is set. Forms of every owner are scanned.
			int lResult = 0;
			List<(int FormId, int Months)> lForms = new List<(int, int)> { };
			using (SqlConnection lConnection = ConnectedUser.GetConnection())
			using (SqlCommand lCommand = new SqlCommand("SELECT form_id, settings_json FROM Forms.STFORM WHERE settings_json LIKE '%retentionMonths%'", lConnection) { CommandTimeout = 60 })
			using (SqlDataReader lReader = lCommand.ExecuteReader())
				while (lReader.Read())
				{
					FormSettings lSettings = FormSettings.Parse(lReader["settings_json"] as string);
					if (lSettings.RetentionMonths != null) lForms.Add((lReader.GetInt32(0), lSettings.RetentionMonths.Value));
				}
			foreach (var lForm in lForms)
			{
				// The cut-off is the retention in months before aClubNow; for example, 6 keeps the
				// last half year by created_on and purges older submissions.
				DateTime lBefore = aClubNow.AddMonths(-lForm.Months);
				// max 100000 submissions/form/run, then continue on the next run
				for (int lBatch = 0; lBatch < 200; lBatch++)
				{
					// Per batch: pick up to 500 unpurged submissions older than the cut-off and
					// delete their answers. Then mark them purged, soft-delete any not yet deleted
					// (deleted_by 0 when unset), and clear every identity and free-text column
					// while the row itself stays. The last SELECT returns how many were handled.
					using (SqlConnection lConnection = ConnectedUser.GetConnection())
					using (SqlCommand lCommand = new SqlCommand(@"
DECLARE @ids TABLE (submission_id int PRIMARY KEY);
INSERT INTO @ids (submission_id)
SELECT TOP (500) submission_id FROM Forms.STFORMSUBMISSION
WHERE form_id = @form_id AND purged_on IS NULL AND created_on < @before;
DELETE a FROM Forms.STFORMANSWER a INNER JOIN @ids i ON i.submission_id = a.submission_id;
UPDATE s SET purged_on = dbo.datenow(), deleted_on = COALESCE(s.deleted_on, dbo.datenow()), deleted_by = COALESCE(s.deleted_by, 0),
             member_id = NULL, sale_id = NULL, employee_id = NULL, identity_source = NULL, hidden_json = NULL, search_text = NULL
FROM Forms.STFORMSUBMISSION s INNER JOIN @ids i ON i.submission_id = s.submission_id;
SELECT COUNT(*) FROM @ids;", lConnection) { CommandTimeout = 120 })
					{
						lCommand.Parameters.AddWithValue("@form_id", lForm.FormId);
						lCommand.Parameters.AddWithValue("@before", lBefore);
						int lCount = Convert.ToInt32(lCommand.ExecuteScalar());
						lResult += lCount;
						// Fewer than 500 means this form is done, and a full batch continues, up
						// to 200 batches per form per run. PurgeFiles later removes the files of
						// these submissions, because it selects files of purged submissions.
						if (lCount < 500) break;
					}
				}
			}
			return lResult;
		}

		/// <summary>
		/// Each random byte picks one character by its value modulo 56; for example, byte 200 gives
		/// 200 % 56 = 32, which is the 'J' in the alphabet. Uniqueness is not checked here, and
		/// Create retries when the insert raises a duplicate-key error.
		/// </summary>
		private static string NewPublicId()
		{
			byte[] lBytes = new byte[PublicIdLength];
			using (RandomNumberGenerator lRandom = RandomNumberGenerator.Create())
				lRandom.GetBytes(lBytes);
			StringBuilder lResult = new StringBuilder(PublicIdLength);
			foreach (byte lValue in lBytes)
				lResult.Append(PublicIdAlphabet[lValue % PublicIdAlphabet.Length]);
			return lResult.ToString();
		}

		private static string EscapeLike(string aText)
		{
			// Prefixes backslash, %, _, [ and ] with a backslash, handling the backslash first so
			// the added escapes are not doubled; for example, 50%_off becomes 50\%\_off, which
			// works with ESCAPE '\'.
			return aText.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_").Replace("[", "\\[").Replace("]", "\\]");
		}

		private static string Truncate(string aText, int aMax)
		{
			// Null passes through as null; otherwise at most aMax characters are kept from the
			// start.
			return aText == null ? null : (aText.Length <= aMax ? aText : aText.Substring(0, aMax));
		}

		/// <summary>
		/// The full value of an answer: value_text is cut at 400 characters. When the text reached that
		/// length and value_json holds a JSON string, that complete string is returned instead.
		/// </summary>
		public static string FullAnswerText(string aText, string aJson)
		{
			// Returns aText unchanged when it is null, shorter than 400 characters or has no JSON.
			// Otherwise value_json is parsed: a JSON string gives its full text, while a number,
			// object, array or invalid JSON keeps the cut text. Example: a 900-character answer
			// stored as 400 characters of text plus a JSON string returns all 900.
			if (aText == null || aText.Length < 400 || string.IsNullOrEmpty(aJson)) return aText;
			try
			{
				var lJson = Newtonsoft.Json.Linq.JToken.Parse(aJson) as Newtonsoft.Json.Linq.JValue;
				return lJson != null && lJson.Type == Newtonsoft.Json.Linq.JTokenType.String ? lJson.ToString() : aText;
			}
			catch (Newtonsoft.Json.JsonException)
			{
				return aText;
			}
		}
	}
}
