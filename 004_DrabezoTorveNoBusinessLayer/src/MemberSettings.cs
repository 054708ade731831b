/*
 * Loads all settings of one member into Items and keeps that list in step with the database after
 * each change. Refresh replaces the data table and rebuilds Items under Lock, and every instance
 * method that writes calls it afterwards. Besides ordinary settings, type 1 serves as a per-member
 * checkout lock. The static methods claim or release it with direct SQL on a connection from the
 * connected user, and the instance wrappers add a Refresh so the lock row appears in Items.
 */
using System;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberSettings : BaseEnumerable<MemberSetting>
    {
        #region private fields

        private DLMember.STMEMBERSETTINGSDataTable _data;

        private readonly int _memberId;

        #endregion

        #region properties

        public DLMember.STMEMBERSETTINGSDataTable GetData
        {
            get { return _data; }
        }

        #endregion

        #region constructor

        public MemberSettings(ConnectedUser connectedUser, int memberId)
            : base(connectedUser)
        {
            _memberId = memberId;
            Refresh();
        }

        #endregion

        #region methods

        public MemberSetting FindByType(MemberSettingsType type)
        {
            lock (Lock)
            {
                // Returns null when the member has no setting of that type.
                return Items.FirstOrDefault(x => x.SettingsType == type);
            }
        }

        public void Refresh()
        {
            using (var adapter = TableAdapters.Create<STMEMBERSETTINGSTableAdapter>())
            {
                // A new table replaces _data on every call, so rows handed out earlier through
                // GetData or Items belong to the old table.
                _data = adapter.GetDataByMemberId(_memberId);
                lock (Lock)
                {
                    Items.Clear();
                    foreach (DLMember.STMEMBERSETTINGSRow row in _data.Rows)
                    {
                        Items.Add(new MemberSetting(ConnectedUser, row));
                    }
                }
            }
        }

        public void DeleteSetting(MemberSettingsType typeId)
        {
            using (var adapter = TableAdapters.Create<STMEMBERSETTINGSTableAdapter>())
            {
                adapter.Delete(_memberId, (int)typeId);
                Refresh();
            }
        }

        public void AddSetting(MemberSettingsType typeId, string setting, string createdBy)
        {
            using (var adapter = TableAdapters.Create<STMEMBERSETTINGSTableAdapter>())
            {
                // Deleting first means the insert replaces any existing value for this type
                // instead of adding a second row.
                adapter.Delete(_memberId, (int)typeId);
                adapter.Insert(_memberId, (int)typeId, setting, false, true, Now, createdBy);
                Refresh();
            }
        }

        /// <summary>
        /// Attempts to acquire the server-side checkout lock (STMEMBERSETTINGS type 1) for this member.
        /// The value holds the owning PC name. A lock whose created_on is older than aMaxAgeMinutes is
        /// treated as expired (a crashed/abandoned owner does not block forever).
        /// </summary>
        /// <param name="aComputerName">calling PC name (becomes the lock owner)</param>
        /// <param name="aLockedBy">out: the PC that currently holds the lock (empty when acquired)</param>
        /// <param name="aMaxAgeMinutes">lock age, in minutes, after which it is considered abandoned</param>
        /// <returns>true when the lock is held by the calling PC after this call</returns>
        public bool TryAcquireCheckoutLock(string aComputerName, out string aLockedBy, int aMaxAgeMinutes = 60)
        {
            // Refreshes even when the claim fails, so Items shows whichever PC holds the lock.
            bool result = TryAcquireCheckoutLock(ConnectedUser, _memberId, aComputerName, out aLockedBy, aMaxAgeMinutes);
            Refresh();
            return result;
        }

        /// <summary>Static variant that works on a member id only.</summary>
        public static bool TryAcquireCheckoutLock(ConnectedUser aConnectedUser, int aMemberId, string aComputerName, out string aLockedBy, int aMaxAgeMinutes = 60)
        {
            aLockedBy = string.Empty;
            // A null user or a non-positive member id fails without touching the database and
            // leaves aLockedBy empty.
            if (aConnectedUser == null || aMemberId <= 0)
            {
                return false;
            }

            try
            {
                using (SqlConnection conn = aConnectedUser.GetConnection())
                {
                    // The batch first removes the caller's own lock or any lock created at or
                    // before @expiry, so re-acquiring renews created_on. The insert runs only if
                    // no row remains after an existence check taken with UPDLOCK and HOLDLOCK. A
                    // primary key clash from a concurrent claim is swallowed by the CATCH block.
                    // The final SELECT is the batch's only result set, so ExecuteScalar returns
                    // the current holder.
                    using (SqlCommand cmd = new SqlCommand(
@"
SET NOCOUNT ON;
DELETE FROM Member.STMEMBERSETTINGS
 WHERE member_id = @member AND setting_type = @type
   AND (setting = @pc OR created_on <= @expiry);
BEGIN TRY
    IF NOT EXISTS (SELECT 1 FROM Member.STMEMBERSETTINGS WITH (UPDLOCK, HOLDLOCK)
                    WHERE member_id = @member AND setting_type = @type)
        INSERT INTO Member.STMEMBERSETTINGS (member_id, setting_type, setting, visible, read_only, created_on, created_by)
        VALUES (@member, @type, @pc, 0, 1, @now, @pc);
END TRY
BEGIN CATCH
    /* concurrent claim won the PK: fall through and report the holder */
END CATCH
SELECT setting FROM Member.STMEMBERSETTINGS WHERE member_id = @member AND setting_type = @type;", conn))
                    {
                        cmd.Parameters.AddWithValue("@member", aMemberId);
                        cmd.Parameters.AddWithValue("@type", 1);
                        cmd.Parameters.AddWithValue("@pc", aComputerName ?? string.Empty);
                        cmd.Parameters.AddWithValue("@now", aConnectedUser.Now);
                        // Expiry is now minus the age: with Now at 10:00 and 60 minutes, a lock
                        // created at 09:00 or earlier is deleted as abandoned.
                        cmd.Parameters.AddWithValue("@expiry", aConnectedUser.Now.AddMinutes(-aMaxAgeMinutes));

                        object holder = cmd.ExecuteScalar();
                        string owner = holder == null || holder == DBNull.Value ? string.Empty : Convert.ToString(holder);
                        // Ownership is decided by an exact name comparison, with a null name
                        // treated as empty, matching the @pc parameter.
                        if (owner == (aComputerName ?? string.Empty))
                        {
                            return true;
                        }

                        aLockedBy = owner;
                        return false;
                    }
                }
            }
            catch
            {
                // Do not block on lock I/O errors.
                return true;
            }
        }

        /// <summary>Releases the calling PC's checkout lock (if that PC still owns it).</summary>
        public void ReleaseCheckoutLock(string aComputerName)
        {
            ReleaseCheckoutLock(ConnectedUser, _memberId, aComputerName);
            Refresh();
        }

        /// <summary>
        /// Deletes only a row whose value equals the given PC name, so a lock taken over by another
        /// PC is left alone; invalid input returns early and database errors are ignored.
        /// </summary>
        public static void ReleaseCheckoutLock(ConnectedUser aConnectedUser, int aMemberId, string aComputerName)
        {
            if (aConnectedUser == null || aMemberId <= 0)
            {
                return;
            }

            try
            {
                using (SqlConnection conn = aConnectedUser.GetConnection())
                {
                    using (SqlCommand cmd = new SqlCommand(
                        "DELETE FROM Member.STMEMBERSETTINGS WHERE member_id = @member AND setting_type = @type AND setting = @pc", conn))
                    {
                        cmd.Parameters.AddWithValue("@member", aMemberId);
                        cmd.Parameters.AddWithValue("@type", 1);
                        cmd.Parameters.AddWithValue("@pc", aComputerName ?? string.Empty);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch
            {
            }
        }

        #endregion
    }
}
