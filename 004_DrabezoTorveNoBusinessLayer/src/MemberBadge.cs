/*
 * Gathers a member's badges from the primary barcode on the member row and from the member's card
 * rows. When the tables and columns exist, it then adds label and block state from
 * Member.STMEMBERBADGE and the latest visit from Member.STMEMBERLOG. GetBadges is the shared view:
 * FindHolder, SetBlocked and Unlink each resolve a number through it, and Link checks FindHolder
 * before writing anything. Link and Unlink change either the member's own barcode field or a
 * MemberCard row, then call Forget so no STMEMBERBADGE row for that number outlives the change.
 * Numbers are matched trimmed and without regard to case.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using DL = Drabezo.TorveNo.DataLayer.DLMember;
using DLA = Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One badge belonging to a member.
    /// </summary>
    public class MemberBadge
    {
        /// <summary>True for the primary badge, which is stored in STMEMBER.barcode itself.</summary>
        public bool Main { get; set; }
        /// <summary>
        /// Trimmed badge number; every lookup in MemberBadges compares it case-insensitively.
        /// </summary>
        public string Number { get; set; } = string.Empty;
        public string Label { get; set; } = string.Empty;
        /// <summary>
        /// Starts as the card row's last_used; GetBadges replaces it with the newest logged visit
        /// for this badge when that is later. Null when neither is known.
        /// </summary>
        public DateTime? LastUsed { get; set; }
        /// <summary>When this badge no longer gets through at the door; null while it does.</summary>
        public DateTime? BlockedOn { get; set; }
        /// <summary>Set from the same thing BlockedOn is, so neither side keeps its own copy to fall out of step.</summary>
        public bool Blocked { get { return BlockedOn.HasValue; } }
        /// <summary>
        /// Empty unless STMEMBERBADGE has a blocked_by value; GetBadges sets it together with
        /// BlockedOn.
        /// </summary>
        public string BlockedBy { get; set; } = string.Empty;
    }

    /// <summary>
    /// Reads, attaches and detaches a member's badges.
    /// </summary>
    public class MemberBadges : BusinessObject
    {
        public MemberBadges(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// True while the stored barcode is just the member number echoed back, which is what every new member
        /// gets until somebody enters a badge. The card must not show such a number.
        /// </summary>
        public static bool IsFallback(Member aMember)
        {
            // A blank barcode also counts as fallback, so GetBadges lists no primary badge and
            // Link fills this slot first.
            if (string.IsNullOrWhiteSpace(aMember.Barcode)) return true;

            // Example: for member 1234, barcode " 1234 " is a fallback, while "A1234" is a real
            // primary badge.
            return aMember.Barcode.Trim() == aMember.MemberId.ToString();
        }

        public List<MemberBadge> GetBadges(Member aMember)
        {
            List<MemberBadge> lBadges = new List<MemberBadge>();

            // The primary badge is added first, so a card with the same number is skipped below
            // rather than listed twice.
            if (!IsFallback(aMember))
            {
                lBadges.Add(new MemberBadge { Number = aMember.Barcode.Trim(), Main = true });
            }

            foreach (MemberCard lCard in new MemberCards(ConnectedUser, aMember.MemberId))
            {
                // Blank card numbers are dropped, and a card whose UID matches an earlier number,
                // ignoring case, is skipped.
                if (string.IsNullOrWhiteSpace(lCard.UID)) continue;
                if (lBadges.Any(b => string.Equals(b.Number, lCard.UID, StringComparison.OrdinalIgnoreCase))) continue;

                lBadges.Add(new MemberBadge { Number = lCard.UID.Trim(), LastUsed = lCard.LastUsed });
            }

            // With no badges there is nothing to enrich, so the database round trip is skipped.
            if (lBadges.Count == 0) return lBadges;

            // The batch runs only when STMEMBERBADGE exists and STMEMBERLOG has a badge column;
            // otherwise the reader yields no rows and the list is returned as built above. The SQL
            // is dynamic so it still compiles where blocked_on is missing; in that case both block
            // columns come back NULL. STMEMBERBADGE rows carry a non-null label in column 1 and
            // NULL in column 4. Log rows carry a NULL label and the latest visit_date per badge.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
IF OBJECT_ID('Member.STMEMBERBADGE', 'U') IS NOT NULL AND COL_LENGTH('Member.STMEMBERLOG', 'badge') IS NOT NULL
BEGIN
    DECLARE @sql nvarchar(max) = N'
        SELECT barcode, ISNULL(label, ''''), '
        + CASE WHEN COL_LENGTH('Member.STMEMBERBADGE', 'blocked_on') IS NULL THEN N'CAST(NULL AS datetime), NULL' ELSE N'blocked_on, blocked_by' END + N', CAST(NULL AS datetime)
        FROM Member.STMEMBERBADGE WHERE member_id = @member_id
        UNION ALL
        SELECT badge, NULL, NULL, NULL, MAX(visit_date) FROM Member.STMEMBERLOG
        WHERE member_id = @member_id AND badge IS NOT NULL GROUP BY badge';
    EXEC sp_executesql @sql, N'@member_id int', @member_id;
END", lConnection))
            {
                // Allows 60 seconds instead of the default 30, because the log part groups over
                // every visit of the member.
                lCommand.CommandTimeout = 60;
                lCommand.Parameters.AddWithValue("@member_id", aMember.MemberId);

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        // Rows for numbers that are neither the primary barcode nor a listed card
                        // are ignored.
                        MemberBadge lBadge = lBadges.FirstOrDefault(b =>
                            string.Equals(b.Number, lReader.GetString(0), StringComparison.OrdinalIgnoreCase));
                        if (lBadge == null) continue;

                        // A non-null column 1 identifies a STMEMBERBADGE row, because the query
                        // turns a missing label into an empty string there.
                        if (!lReader.IsDBNull(1))
                        {
                            lBadge.Label = lReader.GetString(1);
                            lBadge.BlockedOn = lReader.IsDBNull(2) ? (DateTime?)null : lReader.GetDateTime(2);
                            lBadge.BlockedBy = lReader.IsDBNull(3) ? string.Empty : lReader.GetString(3);
                        }
                        else if (!lReader.IsDBNull(4))
                        {
                            // Keeps whichever is later, the card's own last_used or the logged
                            // visit, so a stale card value does not hide a newer visit.
                            DateTime lLastUsed = lReader.GetDateTime(4);
                            if (lBadge.LastUsed == null || lLastUsed > lBadge.LastUsed.Value)
                                lBadge.LastUsed = lLastUsed;
                        }
                    }

                    return lBadges;
                }
            }
        }

        /// <summary>Name of whoever already carries this badge, or #id when the table does not say who that is.</summary>
        public string FindHolder(Member aMember, string aNumber)
        {
            // Null input is treated as empty; a blank number has no holder and returns null.
            aNumber = (aNumber ?? string.Empty).Trim();
            if (aNumber.Length == 0) return null;

            // A badge the member already carries reports the member's own name, so Link refuses to
            // add it twice.
            if (GetBadges(aMember).Any(b => string.Equals(b.Number, aNumber, StringComparison.OrdinalIgnoreCase)))
                return aMember.FullName;

            bool lEmployee;
            // Checks other members' cards, then employee barcodes, then member primary barcodes;
            // lEmployee tells which kind of id came back.
            int? lOtherId = new MemberCards(ConnectedUser, aMember.MemberId).FindBarcodeOwner(aNumber, out lEmployee);

            if (!lOtherId.HasValue)
            {
                using (DLA.STMEMBERTableAdapter lAdapter = TableAdapters.MemberTableAdapter)
                {
                    // As a last lookup, any id found here is treated as a member's, so lEmployee
                    // is reset to false.
                    lOtherId = lAdapter.GetMemberIdByBarcodeAll(aNumber);
                    lEmployee = false;
                }
            }

            if (!lOtherId.HasValue) return null;

            if (lEmployee)
            {
                Employee lEmp = ConnectedUser.Employees.FindById(lOtherId.Value);
                // An employee id that no longer resolves still yields a holder, such as "#17", so
                // the number stays unavailable for linking.
                return lEmp?.FullName ?? ("#" + lOtherId.Value);
            }

            // The name is surname then name, trimmed. With both empty the result is just "#42";
            // otherwise it reads "<surname> <name> #42".
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(
                "SELECT LTRIM(RTRIM(ISNULL(surname, '') + ' ' + ISNULL(name, ''))) FROM Member.STMEMBER WHERE member_id = @member_id", lConnection))
            {
                lCommand.Parameters.AddWithValue("@member_id", lOtherId.Value);
                string lName = lCommand.ExecuteScalar() as string;
                return (string.IsNullOrWhiteSpace(lName) ? "" : lName + " ") + "#" + lOtherId.Value;
            }
        }

        /// <summary>
        /// Attaches a badge to the member: as the primary badge while there is none yet, otherwise as a card.
        /// </summary>
        /// <returns>Error when the badge already belongs to somebody.</returns>
        public ReturnModel Link(Member aMember, string aNumber, string aLabel, string aEmployee)
        {
            aNumber = (aNumber ?? string.Empty).Trim();
            // Numbers longer than 50 characters are refused, matching the 50-character width used
            // for the badge lookups below.
            if (aNumber.Length == 0 || aNumber.Length > 50)
                return new ReturnModel(T("msgNotAllFieldsFilledIn", "Vul een badgenummer in."), ReturnCodes.Error);

            // Reserved scan codes are rejected before any database lookup.
            if (ScanCode.IsReserved(aNumber))
                return new ReturnModel(Translate("msgBarcodeReserved", "#CP"), ReturnCodes.Error);

            // The member's own id is refused explicitly: stored as primary barcode, IsFallback
            // would read it as no badge at all.
            if (aNumber == aMember.MemberId.ToString())
                return new ReturnModel(string.Format(T("msgMpBadgeHeldBy", "Deze badge is al gekoppeld aan {0}."), aMember.FullName), ReturnCodes.Error);

            // Any holder blocks the link, including this same member.
            string lHolder = FindHolder(aMember, aNumber);
            if (lHolder != null)
                return new ReturnModel(string.Format(T("msgMpBadgeHeldBy", "Deze badge is al gekoppeld aan {0}."), lHolder), ReturnCodes.Error);

            // Fills the primary slot first; only once the member has a real primary barcode do
            // further badges become card rows.
            if (IsFallback(aMember))
            {
                aMember.Barcode = aNumber;
                aMember.Update(aEmployee);
            }
            else
            {
                MemberCards lCards = new MemberCards(ConnectedUser, aMember.MemberId);
                // AddNew stages the row, and Update saves it and logs it in the history as an
                // added card.
                lCards.AddNew(aMember.MemberId, aNumber).Update(aEmployee);
            }

            // Clears any STMEMBERBADGE row for this number, so an earlier label or block on it
            // does not carry over.
            Forget(aMember.MemberId, aNumber);

            if (!string.IsNullOrWhiteSpace(aLabel))
                new MemberProfileStore(ConnectedUser).SetBadgeLabel(aMember.MemberId, aNumber, aLabel, aEmployee);

            return new ReturnModel(string.Empty, ReturnCodes.Success);
        }

        /// <summary>Blocks or unblocks a badge — in both directions, on the primary one as well.</summary>
        public ReturnModel SetBlocked(Member aMember, string aNumber, bool aBlocked, string aEmployee)
        {
            // The caller's number is trimmed and matched ignoring case; afterwards lBadge.Number
            // is used, so the stored key keeps the listed spelling.
            MemberBadge lBadge = GetBadges(aMember)
                .FirstOrDefault(b => string.Equals(b.Number, (aNumber ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase));
            if (lBadge == null)
                return new ReturnModel(T("msgMpBadgeNotFound", "Deze badge hoort niet bij dit lid."), ReturnCodes.Error);

            // Already in the requested state: nothing is written and no history entry is made.
            if (lBadge.Blocked == aBlocked) return new ReturnModel(string.Empty, ReturnCodes.Success);

            // The blocker is the given employee, or else the current employee's name, cut to 100
            // characters.
            string lBy = Truncate(EmployeeOrCurrent(aEmployee), 100);
            // Upsert, because a badge may have no STMEMBERBADGE row yet; one is then created with
            // no label. Unblocking writes NULL into both block columns, which GetBadges reads as
            // not blocked.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
IF EXISTS (SELECT 1 FROM Member.STMEMBERBADGE WHERE member_id = @member_id AND barcode = @barcode)
    UPDATE Member.STMEMBERBADGE SET blocked_on = @blocked_on, blocked_by = @blocked_by, changed_on = @now, changed_by = @by
    WHERE member_id = @member_id AND barcode = @barcode;
ELSE
    INSERT INTO Member.STMEMBERBADGE (member_id, barcode, label, changed_on, changed_by, blocked_on, blocked_by)
    VALUES (@member_id, @barcode, NULL, @now, @by, @blocked_on, @blocked_by);", lConnection))
            {
                lCommand.Parameters.AddWithValue("@member_id", aMember.MemberId);
                lCommand.Parameters.AddWithValue("@barcode", lBadge.Number);
                lCommand.Parameters.AddWithValue("@now", Now);
                lCommand.Parameters.AddWithValue("@by", lBy);
                // The same Now value is stored as changed_on and blocked_on.
                lCommand.Parameters.AddWithValue("@blocked_on", aBlocked ? (object)Now : DBNull.Value);
                lCommand.Parameters.AddWithValue("@blocked_by", aBlocked ? (object)lBy : DBNull.Value);
                lCommand.ExecuteNonQuery();
            }

            // The history shows the label and number, with the blocked word on the blocked side.
            // Blocking logs old "L 123" and new "L 123 · <blocked>"; unblocking logs the reverse.
            string lId = (lBadge.Label.Length > 0 ? lBadge.Label + " " : string.Empty) + lBadge.Number;
            string lBlocked = T("lblblocked", "Geblokkeerd");
            MemberCard.WriteHistory(ConnectedUser, aMember.MemberId, aEmployee,
                aBlocked ? lId : lId + " · " + lBlocked, aBlocked ? lId + " · " + lBlocked : lId);
            return new ReturnModel(string.Empty, ReturnCodes.Success);
        }

        /// <summary>Removes a badge. The primary one reverts to being the member number, because the row must never be empty.</summary>
        public ReturnModel Unlink(Member aMember, string aNumber, string aEmployee)
        {
            MemberBadge lBadge = GetBadges(aMember)
                .FirstOrDefault(b => string.Equals(b.Number, (aNumber ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase));
            if (lBadge == null)
                return new ReturnModel(T("msgMpBadgeNotFound", "Deze badge hoort niet bij dit lid."), ReturnCodes.Error);

            // A primary badge is reset to the member number, which IsFallback then reads as no
            // primary badge.
            if (lBadge.Main)
            {
                aMember.Barcode = aMember.MemberId.ToString();
                aMember.Update(aEmployee);
            }
            else
            {
                MemberCards lCards = new MemberCards(ConnectedUser, aMember.MemberId);
                // FindById compares exactly, so the card must carry the listed number with the
                // same casing; if none matches, no row is deleted.
                lCards.FindById(lBadge.Number)?.Delete(aEmployee);
            }

            // Drops the label and block state kept for this number.
            Forget(aMember.MemberId, lBadge.Number);
            return new ReturnModel(string.Empty, ReturnCodes.Success);
        }

        /// <summary>
        /// Whether this badge may not let the member in. Returns false when that cannot be determined.
        /// </summary>
        public static bool IsBlocked(ConnectedUser aConnectedUser, int aMemberId, string aNumber)
        {
            // A blank number counts as not blocked.
            if (string.IsNullOrWhiteSpace(aNumber)) return false;

            try
            {
                // The column check comes first, so a database without blocked_on answers 0; the
                // inner query is dynamic so it compiles there.
                using (SqlConnection lConnection = aConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(@"
IF COL_LENGTH('Member.STMEMBERBADGE', 'blocked_on') IS NOT NULL
    EXEC sp_executesql N'SELECT CASE WHEN EXISTS (SELECT 1 FROM Member.STMEMBERBADGE WHERE member_id = @member_id AND barcode = @barcode AND blocked_on IS NOT NULL) THEN 1 ELSE 0 END',
        N'@member_id int, @barcode nvarchar(50)', @member_id, @barcode;
ELSE
    SELECT 0;", lConnection))
                {
                    lCommand.CommandTimeout = 15;
                    lCommand.Parameters.AddWithValue("@member_id", aMemberId);
                    // Trimmed and cut to 50 characters to fit the nvarchar(50) parameter.
                    lCommand.Parameters.AddWithValue("@barcode", Truncate(aNumber.Trim(), 50));

                    return Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
                }
            }
            catch (Exception ex)
            {
                aConnectedUser.InsertLoggingError(ex);
                return false;
            }
        }

        /// <summary>
        /// Deletes the STMEMBERBADGE rows for this barcode, whichever member they belong to; does
        /// nothing where the table does not exist.
        /// </summary>
        private void Forget(int aMemberId, string aNumber)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(
                "IF OBJECT_ID('Member.STMEMBERBADGE', 'U') IS NOT NULL DELETE FROM Member.STMEMBERBADGE WHERE barcode = @barcode", lConnection))
            {
                lCommand.Parameters.AddWithValue("@barcode", Truncate(aNumber.Trim(), 50));
                lCommand.ExecuteNonQuery();
            }
        }

        private string EmployeeOrCurrent(string aEmployee)
        {
            return string.IsNullOrWhiteSpace(aEmployee) ? (ConnectedUser.CurrentEmployee?.FullName ?? string.Empty) : aEmployee;
        }

        /// <summary>
        /// An empty translation, or one that is just the key echoed back in any case, counts as
        /// missing, so aFallback is used.
        /// </summary>
        private string T(string aKey, string aFallback)
        {
            string lValue = Translate(aKey);
            return string.IsNullOrEmpty(lValue) || string.Equals(lValue, aKey, StringComparison.OrdinalIgnoreCase) ? aFallback : lValue;
        }
    }
}
