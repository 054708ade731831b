using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One note of a member's file (Member.STMEMBERFILE).
    /// </summary>
    public class MemberFile : BusinessObject
    {
        private string mDescription;
        private bool mRead;
        private int mType;

        internal MemberFile(ConnectedUser aConnectedUser, int aId, int aMemberId, string aDescription, DateTime aCreatedOn, string aCreatedBy, bool aRead, int aType, bool aReadOnly)
        {
            ConnectedUser = aConnectedUser;
            Id = aId;
            MemberId = aMemberId;
            mDescription = aDescription ?? string.Empty;
            CreatedOn = aCreatedOn;
            CreatedBy = aCreatedBy ?? string.Empty;
            mRead = aRead;
            mType = aType;
            IsReadOnly = aReadOnly;
        }

        /// <summary>
        /// file_sequence_no; 0 until the note is stored.
        /// </summary>
        public int Id { get; internal set; }

        public int MemberId { get; set; }

        public DateTime CreatedOn { get; }

        public string CreatedBy { get; }

        public bool IsReadOnly { get; }

        internal bool IsDeleted { get; set; }

        internal bool IsChanged { get; set; }

        public string Description
        {
            get => mDescription;
            set { if (value != mDescription) { mDescription = value ?? string.Empty; IsChanged = true; } }
        }

        /// <summary>
        /// False for a note that is shown to the desk until someone marks it read.
        /// </summary>
        public bool Read
        {
            get => mRead;
            set { if (value != mRead) { mRead = value; IsChanged = true; } }
        }

        public int Type
        {
            get => mType;
            set { if (value != mType) { mType = value; IsChanged = true; } }
        }
    }

    /// <summary>
    /// The notes of a member's file, newest first; changes are kept until Update stores them.
    /// </summary>
    public class MemberFiles : BaseEnumerable<MemberFile>
    {
        private readonly int mMemberId;
        private readonly List<MemberFile> mDeleted = new List<MemberFile>();

        public MemberFiles(ConnectedUser aConnectedUser, int aMemberId) : base(aConnectedUser)
        {
            mMemberId = aMemberId;
            Refresh();
        }

        /// <summary>
        /// Used by the member loader; the notes are read by Refresh, as the loader's file table
        /// carries only the member id.
        /// </summary>
        public MemberFiles(ConnectedUser aConnectedUser, int aMemberId, Drabezo.TorveNo.DataLayer.DLMember.STMEMBERFILEDataTable aLoaded)
            : this(aConnectedUser, aMemberId)
        {
        }

        public MemberFile this[int aIndex]
        {
            get { lock (Lock) { return Items[aIndex]; } }
        }

        public void Refresh()
        {
            var lItems = new List<MemberFile>();
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(@"SELECT file_sequence_no, member_id, ISNULL(file_text, ''), created_on, ISNULL(created_by, ''),
       ISNULL(file_read, 0), ISNULL(file_type, 0), ISNULL(read_only, 0)
FROM Member.STMEMBERFILE WHERE member_id = @member_id ORDER BY created_on DESC, file_sequence_no DESC", lConnection))
            {
                lCommand.Parameters.AddWithValue("@member_id", mMemberId);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        lItems.Add(new MemberFile(ConnectedUser, lReader.GetInt32(0), lReader.GetInt32(1), lReader.GetString(2),
                            lReader.IsDBNull(3) ? DateTime.MinValue : lReader.GetDateTime(3), lReader.GetString(4),
                            Convert.ToBoolean(lReader.GetValue(5)), Convert.ToInt32(lReader.GetValue(6)), Convert.ToBoolean(lReader.GetValue(7))));
                    }
                }
            }
            lock (Lock)
            {
                Items = lItems;
                mDeleted.Clear();
            }
        }

        /// <summary>
        /// Whether a note waits to be read.
        /// </summary>
        public bool HasUnReadItems
        {
            get { lock (Lock) { return Items.Any(f => !f.Read); } }
        }

        /// <summary>
        /// Whether there are notes added, changed or removed that Update has not stored yet.
        /// </summary>
        public bool IsChanged
        {
            get { lock (Lock) { return mDeleted.Count > 0 || Items.Any(f => f.Id == 0 || f.IsChanged); } }
        }

        /// <summary>
        /// A new empty note at the end of the list, stored by Update.
        /// </summary>
        public MemberFile AddNew(string aCreatedBy, DateTime? aCreatedOn)
        {
            var lFile = new MemberFile(ConnectedUser, 0, mMemberId, string.Empty, aCreatedOn ?? Now, aCreatedBy, false, 0, false);
            lock (Lock)
            {
                Items.Add(lFile);
            }
            return lFile;
        }

        public void Delete(int aId)
        {
            lock (Lock)
            {
                MemberFile lFile = Items.FirstOrDefault(f => f.Id == aId);
                if (lFile == null) return;
                Items.Remove(lFile);
                if (lFile.Id > 0) mDeleted.Add(lFile);
            }
        }

        /// <summary>
        /// Stores new, changed and removed notes.
        /// </summary>
        public void Update()
        {
            List<MemberFile> lItems, lDeleted;
            lock (Lock)
            {
                lItems = Items.ToList();
                lDeleted = mDeleted.ToList();
            }
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                foreach (MemberFile lFile in lDeleted)
                {
                    using (var lCommand = new SqlCommand("DELETE FROM Member.STMEMBERFILE WHERE file_sequence_no = @id", lConnection))
                    {
                        lCommand.Parameters.AddWithValue("@id", lFile.Id);
                        lCommand.ExecuteNonQuery();
                    }
                }
                foreach (MemberFile lFile in lItems)
                {
                    if (lFile.Id == 0)
                    {
                        using (var lCommand = new SqlCommand(@"INSERT INTO Member.STMEMBERFILE (member_id, file_text, created_on, file_read, created_by, file_type, read_only)
OUTPUT inserted.file_sequence_no VALUES (@member_id, @text, @created_on, @read, @by, @type, 0)", lConnection))
                        {
                            lCommand.Parameters.AddWithValue("@member_id", lFile.MemberId);
                            lCommand.Parameters.AddWithValue("@text", lFile.Description);
                            lCommand.Parameters.AddWithValue("@created_on", lFile.CreatedOn);
                            lCommand.Parameters.AddWithValue("@read", lFile.Read);
                            lCommand.Parameters.AddWithValue("@by", Truncate(lFile.CreatedBy, 50));
                            lCommand.Parameters.AddWithValue("@type", lFile.Type);
                            lFile.Id = Convert.ToInt32(lCommand.ExecuteScalar());
                        }
                    }
                    else if (lFile.IsChanged)
                    {
                        using (var lCommand = new SqlCommand("UPDATE Member.STMEMBERFILE SET file_text = @text, file_read = @read, file_type = @type WHERE file_sequence_no = @id", lConnection))
                        {
                            lCommand.Parameters.AddWithValue("@text", lFile.Description);
                            lCommand.Parameters.AddWithValue("@read", lFile.Read);
                            lCommand.Parameters.AddWithValue("@type", lFile.Type);
                            lCommand.Parameters.AddWithValue("@id", lFile.Id);
                            lCommand.ExecuteNonQuery();
                        }
                    }
                    lFile.IsChanged = false;
                }
            }
            lock (Lock)
            {
                mDeleted.Clear();
            }
        }
    }
}
