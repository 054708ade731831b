/*
 * Reads and writes extended member-profile data with parameterised SQL, opening a connection from
 * ConnectedUser in each method and disposing it on exit. It covers badge labels keyed by barcode,
 * metadata and timestamps on member attachments, per-employee read markers on notes, and the
 * company registration number on the member row. It also offers read-only totals: lifetime paid
 * value, open invoices and recent form submissions. Badge label and registration number changes
 * are written to member history only when the stored value actually changes. EmployeeOrCurrent
 * supplies the recorded employee name when the caller passes none.
 */
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Details of a stored member document (see <see cref="MemberDocumentType"/>).
	/// </summary>
	public class MemberDocumentDetails
	{
		/// <summary>
		/// Holds attachment_sequence_id, the key that SetDocumentDetails, StampDocumentSignature
		/// and SetDocumentShared take.
		/// </summary>
		public int AttachmentId { get; set; }
		public MemberDocumentType Type { get; set; }
		/// <summary>
		/// Expiry date - required for types where <see cref="ExpiryRequired"/> is true.
		/// </summary>
		public DateTime? ExpiresOn { get; set; }
		/// <summary>
		/// These three stay null until StampDocumentSignature or SetDocumentShared writes them.
		/// </summary>
		public DateTime? SignRequestedOn { get; set; }
		public DateTime? SignedOn { get; set; }
		public DateTime? SharedOn { get; set; }
		/// <summary>
		/// Byte length of the stored attachment, 0 when the attachment column is NULL.
		/// </summary>
		public long Size { get; set; }

		/// <summary>
		/// Only Medical and Identity need an expiry; SetDocumentDetails rejects either type when no
		/// date is given.
		/// </summary>
		public static bool ExpiryRequired(MemberDocumentType aType)
		{
			return aType == MemberDocumentType.Medical || aType == MemberDocumentType.Identity;
		}
	}

	/// <summary>
	/// Extended member-profile information that lives in auxiliary tables (Member.STMEMBERBADGE,
	/// Member.STMEMBERATTACHMENT, Member.STMEMBERFILEREAD) plus a field on Member.STMEMBER.
	/// </summary>
	public class MemberProfileStore : BusinessObject
	{
		/// <summary>
		/// The connected user supplies the connection, clock, translation and money rounding for
		/// every method below.
		/// </summary>
		public MemberProfileStore(ConnectedUser aConnectedUser)
		{
			ConnectedUser = aConnectedUser;
		}

		#region Badge labels

		public Dictionary<string, string> GetBadgeLabels(int aMemberId)
		{
			// Keys compare case-insensitively, so barcodes "ab1" and "AB1" share one entry and the
			// later row read wins.
			var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			using (var connection = ConnectedUser.GetConnection())
			using (var command = new SqlCommand("SELECT barcode, label FROM Member.STMEMBERBADGE"
				+ " WHERE member_id = @member_id AND label IS NOT NULL", connection))
			{
				command.Parameters.AddWithValue("@member_id", aMemberId);
				// NULL labels are filtered in SQL, so GetString(1) never meets a NULL and cleared
				// labels simply drop out of the result.
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read()) result[reader.GetString(0)] = reader.GetString(1);
				}
			}
			return result;
		}

		public void SetBadgeLabel(int aMemberId, string aBarcode, string aLabel, string aEmployee)
		{
			// A blank barcode writes nothing and logs no history.
			if (string.IsNullOrWhiteSpace(aBarcode)) return;
			// A blank label becomes NULL, which clears it; other labels are trimmed and cut to 50
			// characters, the size of @old.
			string label = string.IsNullOrWhiteSpace(aLabel) ? null : Truncate(aLabel.Trim(), 50);
			string previous;
			// One batch reads the old label, then updates the row if the member/barcode pair
			// exists or inserts it otherwise, and finally returns the old label, so the read and
			// write share a round trip.
			using (var connection = ConnectedUser.GetConnection())
			using (var command = new SqlCommand("\r\n"
				+ "DECLARE @old nvarchar(50) = (SELECT label FROM Member.STMEMBERBADGE WHERE member_id = @member_id AND barcode = @barcode);\r\n"
				+ "IF EXISTS (SELECT 1 FROM Member.STMEMBERBADGE WHERE member_id = @member_id AND barcode = @barcode)\r\n"
				+ "    UPDATE Member.STMEMBERBADGE SET label = @label, changed_on = @now, changed_by = @by\r\n"
				+ "    WHERE member_id = @member_id AND barcode = @barcode;\r\n"
				+ "ELSE\r\n"
				+ "    INSERT INTO Member.STMEMBERBADGE (member_id, barcode, label, changed_on, changed_by)\r\n"
				+ "    VALUES (@member_id, @barcode, @label, @now, @by);\r\n"
				+ "SELECT @old;", connection))
			{
				command.Parameters.AddWithValue("@member_id", aMemberId);
				command.Parameters.AddWithValue("@barcode", Truncate(aBarcode.Trim(), 50));
				command.Parameters.AddWithValue("@label", (object)label ?? DBNull.Value);
				command.Parameters.AddWithValue("@now", Now);
				command.Parameters.AddWithValue("@by", Truncate(EmployeeOrCurrent(aEmployee), 100));
				// The old label is NULL when the row was new or had no label; both become an empty
				// string for the comparison below.
				previous = command.ExecuteScalar() as string ?? string.Empty;
			}
			// History is only written on a real change: barcode "B1" going from no label to "Blue"
			// logs "B1" to "B1 Blue", with Trim removing the trailing space of the empty side.
			if (previous != (label ?? string.Empty)) MemberCard.WriteHistory(ConnectedUser, aMemberId, aEmployee, (aBarcode + " " + previous).Trim(), (aBarcode + " " + label).Trim());
		}
		#endregion

		#region Documents (attachments)

		public Dictionary<int, MemberDocumentDetails> GetDocumentDetails(int aMemberId)
		{
			var result = new Dictionary<int, MemberDocumentDetails>();
			using (var connection = ConnectedUser.GetConnection())
			using (var command = new SqlCommand("\r\n"
				+ "SELECT attachment_sequence_id, doc_type, expires_on, sign_requested_on, signed_on, shared_on, ISNULL(DATALENGTH(attachment), 0)\r\n"
				+ "FROM Member.STMEMBERATTACHMENT WHERE member_id = @member_id", connection))
			{
				command.Parameters.AddWithValue("@member_id", aMemberId);
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						// Keyed by attachment id; a NULL doc_type reads as Contract, and GetByte
						// expects the column to hold a single byte.
						result[reader.GetInt32(0)] = new MemberDocumentDetails
						{
							AttachmentId = reader.GetInt32(0),
							Type = reader.IsDBNull(1) ? MemberDocumentType.Contract : (MemberDocumentType)reader.GetByte(1),
							ExpiresOn = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2),
							SignRequestedOn = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
							SignedOn = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),
							SharedOn = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5),
							Size = Convert.ToInt64(reader.GetValue(6))
						};
					}
					return result;
				}
			}
		}

		public ReturnModel SetDocumentDetails(int aAttachmentId, MemberDocumentType aType, DateTime? aExpiresOn)
		{
			// Expiry is checked before any database call, and the translated message comes back as
			// an error ReturnModel.
			if (MemberDocumentDetails.ExpiryRequired(aType) && aExpiresOn == null) return new ReturnModel(Translate("msgNotAllFieldsFilledIn"), ReturnCodes.Error);
			using (var connection = ConnectedUser.GetConnection())
			using (var command = new SqlCommand("UPDATE Member.STMEMBERATTACHMENT SET doc_type = @type, expires_on = @expires WHERE attachment_sequence_id = @id", connection))
			{
				command.Parameters.AddWithValue("@type", (byte)aType);
				// Only the date part is stored, so a time of day is dropped; a null expiry clears
				// the column.
				command.Parameters.AddWithValue("@expires", (object)(aExpiresOn == null ? DBNull.Value : (object)aExpiresOn.Value.Date));
				command.Parameters.AddWithValue("@id", aAttachmentId);
				command.ExecuteNonQuery();
			}
			return new ReturnModel();
		}

		/// <summary>
		/// Stamps the current time as signature requested or, when signed, as signed.
		/// </summary>
		public void StampDocumentSignature(int aAttachmentId, bool aSigned)
		{
			// The column name is one of two fixed literals, so the concatenated statement can only
			// take two forms; each call overwrites any earlier stamp in that column.
			string column = aSigned ? "signed_on" : "sign_requested_on";
			using (var connection = ConnectedUser.GetConnection())
			using (var command = new SqlCommand("UPDATE Member.STMEMBERATTACHMENT SET " + column
				+ " = @now WHERE attachment_sequence_id = @id", connection))
			{
				command.Parameters.AddWithValue("@now", Now);
				command.Parameters.AddWithValue("@id", aAttachmentId);
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Marks a document as shared (current time) or clears the shared date.
		/// </summary>
		public void SetDocumentShared(int aAttachmentId, bool aShared)
		{
			using (var connection = ConnectedUser.GetConnection())
			using (var command = new SqlCommand("UPDATE Member.STMEMBERATTACHMENT SET shared_on = @shared WHERE attachment_sequence_id = @id", connection))
			{
				// Sharing stamps the current time again on every call, and unsharing sets the
				// column to NULL.
				command.Parameters.AddWithValue("@shared", aShared ? Now : (object)DBNull.Value);
				command.Parameters.AddWithValue("@id", aAttachmentId);
				command.ExecuteNonQuery();
			}
		}
		#endregion

		#region Note read confirmations

		/// <summary>
		/// Ids (STMEMBERFILE.file_sequence_no) of notes the given employee has already marked as read.
		/// </summary>
		public HashSet<int> GetReadNoteIds(int aMemberId, int aEmployeeId)
		{
			// The join limits the markers to notes that belong to the given member.
			var result = new HashSet<int>();
			using (var connection = ConnectedUser.GetConnection())
			using (var command = new SqlCommand("\r\n"
				+ "SELECT r.file_sequence_no FROM Member.STMEMBERFILEREAD r\r\n"
				+ "JOIN Member.STMEMBERFILE f ON f.file_sequence_no = r.file_sequence_no\r\n"
				+ "WHERE f.member_id = @member_id AND r.emp_id = @emp_id", connection))
			{
				command.Parameters.AddWithValue("@member_id", aMemberId);
				command.Parameters.AddWithValue("@emp_id", aEmployeeId);
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read()) result.Add(reader.GetInt32(0));
				}
			}
			return result;
		}

		/// <summary>
		/// Reuses one connection for every distinct id and sends one statement per id without a
		/// transaction, so a failure partway through keeps the rows already inserted. An existing
		/// marker is left alone, so read_on keeps the first read time.
		/// </summary>
		public void MarkNotesRead(IEnumerable<int> aFileIds, int aEmployeeId)
		{
			using (var connection = ConnectedUser.GetConnection())
			{
				foreach (int file_id in aFileIds.Distinct())
				{
					using (var command = new SqlCommand("\r\n"
						+ "IF NOT EXISTS (SELECT 1 FROM Member.STMEMBERFILEREAD WHERE file_sequence_no = @file_id AND emp_id = @emp_id)\r\n"
						+ "    INSERT INTO Member.STMEMBERFILEREAD (file_sequence_no, emp_id, read_on) VALUES (@file_id, @emp_id, @now);", connection))
					{
						command.Parameters.AddWithValue("@file_id", file_id);
						command.Parameters.AddWithValue("@emp_id", aEmployeeId);
						command.Parameters.AddWithValue("@now", Now);
						command.ExecuteNonQuery();
					}
				}
			}
		}
		#endregion

		#region Company registration number

		/// <summary>
		/// Returns an empty string both for a NULL column and for an unknown member.
		/// </summary>
		public string GetCompanyRegistrationNr(int aMemberId)
		{
			using (var connection = ConnectedUser.GetConnection())
			using (var command = new SqlCommand("SELECT company_registration_nr FROM Member.STMEMBER WHERE member_id = @member_id", connection))
			{
				command.Parameters.AddWithValue("@member_id", aMemberId);
				return command.ExecuteScalar() as string ?? string.Empty;
			}
		}

		/// <summary>
		/// Sets the company registration number on a member and records the change
		/// in the member history log.
		/// </summary>
		public void SetCompanyRegistrationNr(Member aMember, string aValue, string aEmployee)
		{
			// Null becomes empty, and the value is trimmed and cut to 30 characters before being
			// compared. Since GetCompanyRegistrationNr also maps NULL to empty, clearing an
			// already empty number returns early.
			string value = Truncate((aValue ?? string.Empty).Trim(), 30);
			string previous = GetCompanyRegistrationNr(aMember.MemberId);
			if (previous == value) return;
			using (var connection = ConnectedUser.GetConnection())
			using (var command = new SqlCommand("UPDATE Member.STMEMBER SET company_registration_nr = @value WHERE member_id = @member_id", connection))
			{
				// An empty value is stored as NULL rather than an empty string.
				command.Parameters.AddWithValue("@value", value.Length == 0 ? (object)DBNull.Value : value);
				command.Parameters.AddWithValue("@member_id", aMember.MemberId);
				command.ExecuteNonQuery();
			}
			// The translated field label is cut to 20 characters before it goes into the history
			// entry.
			aMember.AddHistoryLog(EmployeeOrCurrent(aEmployee), Truncate(Translate("lblCompanyNumber"), 20), previous, value);
		}
		#endregion

		#region Lifetime value & open invoices

		/// <summary>
		/// Paid value over the full membership: subscription payments (deleted rows excluded,
		/// highest amount per period) plus POS revenue that is not linked to a subscription payment.
		/// </summary>
		public decimal GetLifetimeValue(int aPayerId)
		{
			// Payment rows are grouped per subscription and period, and each group counts only its
			// highest net amount (amount plus pro rata and options, minus discount). Periods
			// starting after dbo.datenow() are left out. POS revenue is then added only where it
			// has no sub_pay_sequence. Example: two rows of 50 and 55 for one period plus 20 of
			// unlinked POS revenue give 55 + 20 = 75.
			using (var connection = ConnectedUser.GetConnection())
			using (var command = new SqlCommand("\r\n"
				+ "SELECT ISNULL((SELECT SUM(x.amt) FROM (\r\n"
				+ "           SELECT MAX(amount + ISNULL(pro_rata, 0) + ISNULL(options_amount, 0) - ISNULL(action_discount, 0)) AS amt\r\n"
				+ "           FROM Member.STMEMBERPAY\r\n"
				+ "           WHERE member_id = @member_id AND deleted IS NULL AND sub_begin <= dbo.datenow()\r\n"
				+ "           GROUP BY sub_id, sub_begin, sub_end) x), 0)\r\n"
				+ "     + ISNULL((SELECT SUM(amount) FROM Member.STMEMBERPOS\r\n"
				+ "               WHERE member_id = @member_id AND revenue = 1 AND ISNULL(sub_pay_sequence, 0) = 0), 0)", connection))
			{
				command.CommandTimeout = 60;
				command.Parameters.AddWithValue("@member_id", aPayerId);
				// ISNULL makes both sums 0 when there are no rows; after rounding, a negative
				// total is clamped to 0.
				return Math.Max(0, ConnectedUser.RoundMoneyNoRule(Convert.ToDecimal(command.ExecuteScalar())));
			}
		}

		/// <summary>
		/// Number and total balance of the member's invoices with an outstanding balance.
		/// </summary>
		public (int Count, decimal Remainder) GetOpenInvoices(int aMemberId)
		{
			using (var connection = ConnectedUser.GetConnection())
			using (var command = new SqlCommand("SELECT COUNT(*), ISNULL(SUM(remainder), 0) FROM Pos.STINVOICE WHERE member_id = @member_id AND remainder >= 0.01", connection))
			{
				command.CommandTimeout = 60;
				command.Parameters.AddWithValue("@member_id", aMemberId);
				using (var reader = command.ExecuteReader())
				{
					// An aggregate query without GROUP BY always returns one row, so the (0, 0)
					// fallback is only a guard.
					if (!reader.Read()) return (0, 0);
					return (reader.GetInt32(0), ConnectedUser.RoundMoneyNoRule(Convert.ToDecimal(reader.GetValue(1))));
				}
			}
		}
		#endregion

		#region Forms

		/// <summary>
		/// Most recent non-anonymous form submissions of a member.
		/// Returns submission id, form name, creation time.
		/// </summary>
		public List<(int SubmissionId, string FormName, DateTime CreatedOn)> GetRecentFormSubmissions(int aMemberId, int aTop)
		{
			var result = new List<(int SubmissionId, string FormName, DateTime CreatedOn)>();
			// OBJECT_ID checks that the submissions table exists, and the query runs through
			// sp_executesql, so the statement is only compiled when the table is present. When it
			// is missing, no result set comes back and the list stays empty. The doubled quotes
			// inside the N'' literal produce an empty-string fallback for a missing form name.
			using (var connection = ConnectedUser.GetConnection())
			using (var command = new SqlCommand("\r\n"
				+ "IF OBJECT_ID('Forms.STFORMSUBMISSION', 'U') IS NOT NULL\r\n"
				+ "    EXEC sp_executesql N'\r\n"
				+ "        SELECT TOP (@top) s.submission_id, ISNULL(f.name, ''''), s.created_on\r\n"
				+ "        FROM Forms.STFORMSUBMISSION s\r\n"
				+ "        LEFT JOIN Forms.STFORM f ON f.form_id = s.form_id\r\n"
				+ "        WHERE s.member_id = @member_id AND s.anonymous = 0 AND s.deleted_on IS NULL AND s.purged_on IS NULL\r\n"
				+ "        ORDER BY s.created_on DESC',\r\n"
				+ "        N'@member_id int, @top int', @member_id, @top;", connection))
			{
				command.CommandTimeout = 60;
				command.Parameters.AddWithValue("@member_id", aMemberId);
				// The newest submissions come first, and the count is limited by @top.
				command.Parameters.AddWithValue("@top", aTop);
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read()) result.Add((reader.GetInt32(0), reader.GetString(1), reader.GetDateTime(2)));
				}
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Takes the given name when it is not blank; otherwise it uses the current employee's full
		/// name, or an empty string when there is none.
		/// </summary>
		string EmployeeOrCurrent(string aEmployee)
		{
			if (!string.IsNullOrWhiteSpace(aEmployee)) return aEmployee;
			return ConnectedUser.CurrentEmployee?.FullName ?? string.Empty;
		}
	}
}
