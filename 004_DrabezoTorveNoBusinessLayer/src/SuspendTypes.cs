using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Business Entity for a SuspendType record
    /// </summary>
    /// <seealso cref="Drabezo.TorveNo.BusinessLayer.BaseEntity" />
    /// <seealso cref="Drabezo.TorveNo.BusinessLayer.IEntity" />
    public class SuspendType : BaseEntity, IEntity
    {
        /// <summary>
        /// The member row
        /// </summary>
        private readonly STSUSPENDTYPERow mRow;

        /// <summary>
        /// Gets the identifier of the suspend type
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public int Id { get { return mRow.suspend_type_id; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="SuspendType"/> class.
        /// </summary>
        /// <param name="aConnectedUser">The connected user.</param>
        /// <param name="aRow">A row.</param>
        public SuspendType(ConnectedUser aConnectedUser, STSUSPENDTYPERow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SuspendType"/> class.
        /// </summary>
        /// <param name="aConnectedUser"></param>
        /// <param name="aId">Id</param>
        /// <exception cref="BLException">SuspendTypeNotFound</exception>
        public SuspendType(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            // The adapter is disposed at the end of the constructor; the row keeps its table alive
            // after that.
            using var adapter = TableAdapters.SuspendTypeTableAdapter;
            var table = adapter.GetDataById(aId);
            // Both zero rows and more than one row count as not found, so a duplicate id never
            // picks an arbitrary row.
            if (table.Rows.Count != 1)
                throw new BLException(ReturnCodes.SuspendTypeNotFound);
            mRow = (STSUSPENDTYPERow)table.Rows[0];
        }

        /// <summary>
        /// Gets or sets the description - up to 100 chars.
        /// </summary>
        [Translatable(TranslationType.SuspendTypeDescription)]
        public override string Description
        {
            get { return mRow.description; }
            // Values longer than 100 characters are cut to fit the column instead of failing on
            // save.
            set { mRow.description = Truncate(value, 100); }
        }

        /// <summary>
        /// Gets the translation of the Description.
        /// </summary>
        /// <param name="aLangId">The language identifier.</param>
        /// <returns></returns>
        public string DescriptionTranslation(string aLangId)
        {
            // Falls back to the stored Description when no translation exists for the language, so
            // callers always get a string.
            return ConnectedUser.Translations.TranslateOrDefault(Id, TranslationType.SuspendTypeDescription, aLangId, Description);
        }

        /// <summary>
        /// Updates the suspend type.
        /// </summary>
        /// <param name="aEmployee"></param>
        /// <returns></returns>
        public override ReturnModel Update(string aEmployee = "")
        {
            using var adapter = TableAdapters.SuspendTypeTableAdapter;
            // Only this one row is written; an added row is inserted, a modified one updated, an
            // unchanged one skipped.
            adapter.Update(mRow);
            return new ReturnModel();
        }

        /// <summary>
        /// Deletes the suspend type if it is not in use.
        /// </summary>
        /// <param name="aEmployee">ignored</param>
        /// <returns>
        ///   <c>true</c> if the suspension type is deleted otherwise <c>false</c>.
        /// </returns>
        public override bool Delete(string aEmployee = "")
        {
            // A type referenced by any suspension is kept, and the caller gets false instead of an
            // error.
            if (IsInUse()) return false;
            using var adapter = TableAdapters.SuspendTypeTableAdapter;
            // Deletes straight in the database by Id, bypassing the collection's cached table,
            // which keeps its row until a Refresh.
            adapter.Delete(Id);
            return true;
        }

        /// <summary>
        /// Determines whether this instance is in use.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is in use otherwise <c>false</c>.
        /// </returns>
        public override bool IsInUse()
        {
            using var con = ConnectedUser.GetConnection();
            var count = Drabezo.TorveNo.DataLayer.DLMemberSuspensions.CountBySuspendType(con, Id);
            // count is nullable; .Value throws if the query returns no value.
            return count.Value > 0;
        }

    }

    /// <summary>
    /// Business Entities for a SuspendType table
    /// </summary>
    /// <seealso cref="Drabezo.TorveNo.BusinessLayer.BaseEntities{Drabezo.TorveNo.BusinessLayer.SuspendType}" />
    public class SuspendTypes : BaseEntities<SuspendType>
    {
        /// <summary>
        /// The data
        /// </summary>
        private STSUSPENDTYPEDataTable _data;

        /// <summary>
        /// Gets the title key.
        /// </summary>
        /// <value>
        /// The title key.
        /// </value>
        protected override string TitleKey
        {
            get { return "TABFREEZINGS"; }
        }

        /// <summary>
        /// Gets the subtitle key.
        /// </summary>
        /// <value>
        /// The subtitle key.
        /// </value>
        protected override string SubtitleKey
        {
            get { return "lblAddEditFreezings"; }
        }

        /// <summary>
        /// Gets a value indicating whether the entities have an owner id.
        /// </summary>
        public override bool HasOwnerId
        {
            get { return false; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SuspendTypes"/> class.
        /// </summary>
        /// <param name="connectedUser">The connected user.</param>
        public SuspendTypes(ConnectedUser connectedUser) : base(connectedUser)
        {
            Refresh();
        }

        /// <summary>
        /// Refreshes the suspend types.
        /// </summary>
        public override void Refresh()
        {
            _data = new STSUSPENDTYPEDataTable();
            using (var adapter = TableAdapters.SuspendTypeTableAdapter)
            {
                adapter.Fill(_data);
                // An empty table is seeded with two default types so the list is never empty, then
                // read again to pick up their generated ids.
                if (_data.Rows.Count == 0)
                {
                    ConnectedUser.ExecuteSQL("insert into member.stSuspendType (description, active) values ('Medical', 1)", true);
                    ConnectedUser.ExecuteSQL("insert into member.stSuspendType (description, active) values ('Holiday', 1)", true);
                    // Filling the same table again merges by primary key, so rows loaded before
                    // are not duplicated.
                    adapter.Fill(_data);
                }
                ReList();
            }
        }

        /// <summary>
        /// Find the suspend type with the given description.
        /// <returns>the found suspend type or else null</returns>
        /// </summary>
        public SuspendType FindByDescription(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) return null;
            lock (Lock)
                return Items.FirstOrDefault(x => string.Equals(x.Description, name, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="withBlank">if set to <c>true</c> an empty entity is put first.</param>
        /// <returns></returns>
        public override DataTable GetData(bool withBlank)
        {
            // Without a blank the live table is returned, so edits to it change the cached data.
            if (!withBlank) return _data;
            // The blank row goes into a copy so it never reaches the database on Update.
            var dt = (STSUSPENDTYPEDataTable)_data.Copy();
            var row = dt.NewSTSUSPENDTYPERow();
            // Id 0 marks the blank choice; it is assumed no stored type uses 0.
            row.suspend_type_id = 0;
            row.description = string.Empty;
            row.active = true;
            dt.Rows.InsertAt(row, 0);
            return dt;
        }

        /// <summary>
        /// Add a new suspend type.
        /// </summary>
        public override SuspendType AddNew()
        {
            var row = _data.NewSTSUSPENDTYPERow();
            // Description and active are set before adding because the typed row would otherwise
            // hold DBNull and throw when read.
            row.description = string.Empty;
            row.active = true;
            _data.Rows.Add(row);
            var item = new SuspendType(ConnectedUser, row);
            lock (Lock)
                Items.Add(item);
            return item;
        }

        /// <summary>
        /// Deletes the specified suspend type identifier.
        /// </summary>
        /// <param name="id">The suspend type identifier.</param>
        /// <returns></returns>
        public override bool Delete(int id)
        {
            var item = FindById(id);
            if (item == null) return false;
            // Checks usage before marking the row, so a type still in use stays in the list.
            if (item.IsInUse()) return false;
            var row = _data.FindBysuspend_type_id(id);
            if (row == null) return false;
            // Only marks the row; the database delete happens on the next Update.
            row.Delete();
            // Rebuilds Items so the deleted row, still in the table, drops out of the list.
            ReList();
            return true;
        }

        /// <summary>
        /// Update the records in the database.
        /// </summary>
        public override void Update()
        {
            using var adapter = TableAdapters.SuspendTypeTableAdapter;
            adapter.Update(_data);
            // Must reload after inserting row, else a later update will try to insert the row again
            Refresh();
        }

        /// <summary>
        /// Re-make the list from the databse.
        /// </summary>
        private void ReList()
        {
            lock (Lock)
            {
                Items.Clear();
                // Guards a call before the first Fill; Items stays empty then.
                if (_data == null) return;

                foreach (STSUSPENDTYPERow row in _data.Rows)
                {
                    // Rows marked for deletion stay in the table until Update, and reading their
                    // fields would throw.
                    if (row.RowState != DataRowState.Deleted)
                        Items.Add(new SuspendType(ConnectedUser, row));
                }
            }
        }
    }
}
