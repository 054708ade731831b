/*
 * Each TestType wraps one typed STTESTTYPERow and reads or writes its columns directly, while
 * TestTypes loads the whole table into _data and keeps Items as a list of TestType wrappers over
 * those same row objects. Edits made through a wrapper therefore change the row in _data, and
 * TestTypes.Update sends every pending insert, change and delete to the database in one adapter
 * call. Deleting through the collection only marks the row. The member test results for that type
 * are removed later, inside Update, just before the adapter deletes the type itself. Access to
 * Items is wrapped in the shared Lock.
 */
using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Business Entity for a TestType record
    /// </summary>
    /// <seealso cref="Drabezo.TorveNo.BusinessLayer.BaseEntity" />
    /// <seealso cref="Drabezo.TorveNo.BusinessLayer.IEntity" />
    public class TestType : BaseEntity, IEntity
    {
        /// <summary>
        /// The member row
        /// </summary>
        private readonly STTESTTYPERow mRow;

        #region Properties

        /// <summary>
        /// A numeric field counts as enabled only when its caption has text after trimming. For
        /// example, a caption of "   " gives false and "Pulse" gives true. Clearing the caption is
        /// the only way to switch the field off.
        /// </summary>
        public bool Numeric1 { get { return mRow.num_1_caption.Trim().Length > 0; } }
        public bool Numeric2 { get { return mRow.num_2_caption.Trim().Length > 0; } }
        public bool Numeric3 { get { return mRow.num_3_caption.Trim().Length > 0; } }
        public bool Numeric4 { get { return mRow.num_4_caption.Trim().Length > 0; } }
        public bool Numeric5 { get { return mRow.num_5_caption.Trim().Length > 0; } }
        public bool Numeric6 { get { return mRow.num_6_caption.Trim().Length > 0; } }
        public bool Numeric7 { get { return mRow.num_7_caption.Trim().Length > 0; } }
        public bool Numeric8 { get { return mRow.num_8_caption.Trim().Length > 0; } }
        public bool Numeric9 { get { return mRow.num_9_caption.Trim().Length > 0; } }
        public bool Numeric10 { get { return mRow.num_10_caption.Trim().Length > 0; } }

        /// <summary>
        /// The same rule applies to info fields: the flag comes from info_N_caption, not from the
        /// info_N column that CreateDefaultRow sets to false.
        /// </summary>
        public bool Info1 { get { return mRow.info_1_caption.Trim().Length > 0; } }
        public bool Info2 { get { return mRow.info_2_caption.Trim().Length > 0; } }
        public bool Info3 { get { return mRow.info_3_caption.Trim().Length > 0; } }
        public bool Info4 { get { return mRow.info_4_caption.Trim().Length > 0; } }
        public bool Info5 { get { return mRow.info_5_caption.Trim().Length > 0; } }

        /// <summary>
        /// Widths pass straight to the row with no range check. New rows start at 1.
        /// </summary>
        public int Info1Width { get { return mRow.info_1_width; } set { mRow.info_1_width = value; } }
        public int Info2Width { get { return mRow.info_2_width; } set { mRow.info_2_width = value; } }
        public int Info3Width { get { return mRow.info_3_width; } set { mRow.info_3_width = value; } }
        public int Info4Width { get { return mRow.info_4_width; } set { mRow.info_4_width = value; } }
        public int Info5Width { get { return mRow.info_5_width; } set { mRow.info_5_width = value; } }

        /// <summary>
        /// Getters trim but setters store the value exactly as given. So setting "Hip " is read
        /// back as "Hip", and a non-blank caption turns the matching Info or Numeric flag on.
        /// </summary>
        public string Info1Caption
        {
            get { return mRow.info_1_caption.Trim(); }
            set { mRow.info_1_caption = value; }
        }

        public string Info2Caption
        {
            get { return mRow.info_2_caption.Trim(); }
            set { mRow.info_2_caption = value; }
        }

        public string Info3Caption
        {
            get { return mRow.info_3_caption.Trim(); }
            set { mRow.info_3_caption = value; }
        }

        public string Info4Caption
        {
            get { return mRow.info_4_caption.Trim(); }
            set { mRow.info_4_caption = value; }
        }

        public string Info5Caption
        {
            get { return mRow.info_5_caption.Trim(); }
            set { mRow.info_5_caption = value; }
        }

        public string Numeric1Caption
        {
            get { return mRow.num_1_caption.Trim(); }
            set { mRow.num_1_caption = value; }
        }

        public string Numeric2Caption
        {
            get { return mRow.num_2_caption.Trim(); }
            set { mRow.num_2_caption = value; }
        }

        public string Numeric3Caption
        {
            get { return mRow.num_3_caption.Trim(); }
            set { mRow.num_3_caption = value; }
        }

        public string Numeric4Caption
        {
            get { return mRow.num_4_caption.Trim(); }
            set { mRow.num_4_caption = value; }
        }

        public string Numeric5Caption
        {
            get { return mRow.num_5_caption.Trim(); }
            set { mRow.num_5_caption = value; }
        }

        public string Numeric6Caption
        {
            get { return mRow.num_6_caption.Trim(); }
            set { mRow.num_6_caption = value; }
        }

        public string Numeric7Caption
        {
            get { return mRow.num_7_caption.Trim(); }
            set { mRow.num_7_caption = value; }
        }

        public string Numeric8Caption
        {
            get { return mRow.num_8_caption.Trim(); }
            set { mRow.num_8_caption = value; }
        }

        public string Numeric9Caption
        {
            get { return mRow.num_9_caption.Trim(); }
            set { mRow.num_9_caption = value; }
        }

        public string Numeric10Caption
        {
            get { return mRow.num_10_caption.Trim(); }
            set { mRow.num_10_caption = value; }
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="TestType"/> class.
        /// </summary>
        /// <param name="aConnectedUser">The connected user.</param>
        /// <param name="aRow">A row.</param>
        public TestType(ConnectedUser aConnectedUser, STTESTTYPERow aRow)
        {
            // The row is a reference type, so this wrapper edits the same row object that the
            // collection's _data holds when it is built by ReList or AddNew.
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public int Id { get { return mRow.test_type_id; } set { mRow.test_type_id = value; } }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public override string Description
        {
            // Reads are trimmed. Writes go through Truncate with a limit of 50.
            get { return mRow.description.Trim(); }
            set { mRow.description = Truncate(value, 50); }
        }

        /// <summary>
        /// Gets or sets the note.
        /// </summary>
        /// <value>
        /// The note.
        /// </value>
        public string Note
        {
            // IsnoteNull is checked first because reading a null column of a typed row throws; a
            // database null comes back as an empty string.
            get { return !mRow.IsnoteNull() ? mRow.note : string.Empty; }
            set { mRow.note = value; }
        }

        /// <summary>
        /// Online flags go straight to the row. New rows start visible but not editable.
        /// </summary>
        public bool OnlineVisible { get { return mRow.online_visible; } set { mRow.online_visible = value; } }

        public bool OnlineEditable { get { return mRow.online_edit; } set { mRow.online_edit = value; } }

        public bool VO2Max { get { return mRow.vo2max; } set { mRow.vo2max = value; } }

        public bool Fat { get { return mRow.fat; } set { mRow.fat = value; } }

        public bool BMI { get { return mRow.bmi; } set { mRow.bmi = value; } }

        public bool Length { get { return mRow.length; } set { mRow.length = value; } }

        public bool Weight { get { return mRow.weight; } set { mRow.weight = value; } }

        #region Exercise

        /// <summary>
        /// Numerics 11 to 20 follow the same caption rule as 1 to 10. CreateDefaultRow gives
        /// formula columns only to 1 to 10.
        /// </summary>
        public bool Exercise { get { return mRow.exercise; } set { mRow.exercise = value; } }

        public bool Numeric11 { get { return mRow.num_11_caption.Trim().Length > 0; } }
        public bool Numeric12 { get { return mRow.num_12_caption.Trim().Length > 0; } }
        public bool Numeric13 { get { return mRow.num_13_caption.Trim().Length > 0; } }
        public bool Numeric14 { get { return mRow.num_14_caption.Trim().Length > 0; } }
        public bool Numeric15 { get { return mRow.num_15_caption.Trim().Length > 0; } }
        public bool Numeric16 { get { return mRow.num_16_caption.Trim().Length > 0; } }
        public bool Numeric17 { get { return mRow.num_17_caption.Trim().Length > 0; } }
        public bool Numeric18 { get { return mRow.num_18_caption.Trim().Length > 0; } }
        public bool Numeric19 { get { return mRow.num_19_caption.Trim().Length > 0; } }
        public bool Numeric20 { get { return mRow.num_20_caption.Trim().Length > 0; } }
        public string Numeric11Caption { get { return mRow.num_11_caption.Trim(); } set { mRow.num_11_caption = value; } }

        public string Numeric12Caption { get { return mRow.num_12_caption.Trim(); } set { mRow.num_12_caption = value; } }

        public string Numeric13Caption { get { return mRow.num_13_caption.Trim(); } set { mRow.num_13_caption = value; } }

        public string Numeric14Caption { get { return mRow.num_14_caption.Trim(); } set { mRow.num_14_caption = value; } }

        public string Numeric15Caption { get { return mRow.num_15_caption.Trim(); } set { mRow.num_15_caption = value; } }

        public string Numeric16Caption { get { return mRow.num_16_caption.Trim(); } set { mRow.num_16_caption = value; } }

        public string Numeric17Caption { get { return mRow.num_17_caption.Trim(); } set { mRow.num_17_caption = value; } }

        public string Numeric18Caption { get { return mRow.num_18_caption.Trim(); } set { mRow.num_18_caption = value; } }

        public string Numeric19Caption { get { return mRow.num_19_caption.Trim(); } set { mRow.num_19_caption = value; } }

        public string Numeric20Caption { get { return mRow.num_20_caption.Trim(); } set { mRow.num_20_caption = value; } }

        #endregion

        /// <summary>
        /// These body measurement flags start false on new rows, while fat, BMI, VO2max and weight
        /// start true.
        /// </summary>
        public bool VisceralFat { get { return mRow.visceral_fat; } set { mRow.visceral_fat = value; } }
        public bool Fluid { get { return mRow.fluid; } set { mRow.fluid = value; } }
        public bool Muscle { get { return mRow.muscle; } set { mRow.muscle = value; } }
        public bool MetabolicAge { get { return mRow.metabolic_age; } set { mRow.metabolic_age = value; } }

        /// <summary>
        /// Deletes the test type if it is not in use.
        /// </summary>
        /// <param name="aEmployee">ignored</param>
        /// <returns>
        ///   <c>true</c> if the test type is deleted otherwise <c>false</c>.
        /// </returns>
        public override bool Delete(string aEmployee = "")
        {
            // A type that any member test still uses is left alone, and false tells the caller
            // nothing was deleted.
            if (IsInUse()) return false;

            using (var con = ConnectedUser.GetConnection())
            {
                // Just to make sure there are no results. Shouldn't have been any if it isn't in use.
                Drabezo.TorveNo.DataLayer.DLMemberTests.DeleteAllByTestType(con, Id);
            }
            // This deletes by Id straight in the database, not through a collection's _data. A
            // TestTypes instance that already loaded this row keeps it until its Refresh runs.
            using var adapter = TableAdapters.TesttypeTableAdapter;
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
            // Each call opens a connection and runs a count query, so repeated calls cost a round
            // trip each.
            return CountInUse() > 0;
        }

        /// <summary>
        /// Count the number of times the test type is in use.
        /// </summary>
        public int CountInUse()
        {
            using (var con = ConnectedUser.GetConnection())
            {
                // Uses a fresh connection that the using block disposes once the count is read.
                var count = Drabezo.TorveNo.DataLayer.DLMemberTests.CountAllByTestType(con, Id);
                return count.Value;
            }
        }

        /// <summary>
        /// Update the test type in the database
        /// </summary>
        /// <param name="aEmployee"></param>
        /// <returns></returns>
        public override ReturnModel Update(string aEmployee = "")
        {
            using var adapter = TableAdapters.TesttypeTableAdapter;
            // Only this one row is sent; an Added row is inserted and a Modified row updated.
            adapter.Update(mRow);
            return new ReturnModel();
        }
    }

    /// <summary>
    /// Business Entities for a TestType table
    /// </summary>
    /// <seealso cref="Drabezo.TorveNo.BusinessLayer.BaseEntities{Drabezo.TorveNo.BusinessLayer.TestType}" />
    public class TestTypes : BaseEntities<TestType>
    {
        /// <summary>
        /// The data
        /// </summary>
        private STTESTTYPEDataTable _data;

        /// <summary>
        /// Gets the title key.
        /// </summary>
        /// <value>
        /// The title key.
        /// </value>
        protected override string TitleKey
        {
            get { return "lblFitTest"; }
        }

        /// <summary>
        /// Gets the subtitle key.
        /// </summary>
        /// <value>
        /// The subtitle key.
        /// </value>
        protected override string SubtitleKey
        {
            get { return "lblFitTestGeneralInfo"; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TestTypes"/> class.
        /// </summary>
        /// <param name="connectedUser">The connected user.</param>
        public TestTypes(ConnectedUser connectedUser) : base(connectedUser)
        {
            // Loading in the constructor means Items and _data are filled before the first call.
            Refresh();
        }

        /// <summary>
        /// (Re)load the data from the database.
        /// </summary>
        public override void Refresh()
        {
            // A new table replaces the old one, so unsaved changes are dropped and older TestType
            // objects point at rows the collection no longer holds.
            _data = new STTESTTYPEDataTable();
            using (var adapter = TableAdapters.TesttypeTableAdapter)
            {
                adapter.Fill(_data);
                ReList();
            }
        }

        /// <summary>
        /// Deletes the specified test type identifier.
        /// </summary>
        /// <param name="id">The test type identifier.</param>
        /// <returns></returns>
        public override bool Delete(int id)
        {
            // The lookup uses the table's primary key, so it only finds rows still in _data.
            var row = _data.FindBytest_type_id(id);
            if (row == null)
                return false;
            // For a row loaded from the database this only marks it Deleted, keeping it for
            // Update. A row added but never saved is removed at once. No in-use check is made
            // here; its results are deleted in Update.
            row.Delete();
            // Rebuilds Items so the marked row no longer appears in the list.
            ReList();
            return true;
        }

        /// <summary>
        /// Update the records in the database.
        /// </summary>
        public override void Update()
        {
            // Enumerating the typed table also yields rows marked Deleted, which this loop needs.
            foreach (var row in _data)
            {
                if (row.RowState != DataRowState.Deleted) continue;
                // A deleted row's current values can't be read, so its id comes from the Original
                // version.
                var testTypeId = Convert.ToInt32(row["test_type_id", DataRowVersion.Original]);
                using (var con = ConnectedUser.GetConnection())
                {
                    // Results go first so that no member test still refers to a type the adapter
                    // is about to delete.
                    Drabezo.TorveNo.DataLayer.DLMemberTests.DeleteAllByTestType(con, testTypeId);
                }
            }

            using var tA = TableAdapters.TesttypeTableAdapter;
            // The adapter applies all Added, Modified and Deleted rows of _data in this single
            // call.
            tA.Update(_data);
        }

        /// <summary>
        /// Add a new test type.
        /// </summary>
        public override TestType AddNew()
        {
            // The row comes from _data's NewRow with all columns filled. Adding it marks it Added
            // until Update saves it.
            var row = CreateDefaultRow();
            _data.Rows.Add(row);
            var item = new TestType(ConnectedUser, row);
            // Items is shared with ReList, so it is changed only while holding Lock.
            lock (Lock)
                Items.Add(item);
            return item;
        }

        /// <summary>
        /// Gets the data, optionally with an empty line first.
        /// </summary>
        /// <param name="withBlank">if set to <c>true</c> there will be an extra row first.</param>
        public override DataTable GetData(bool withBlank)
        {
            // Without a blank row the live table is returned, so edits made to it change _data as
            // well.
            if (!withBlank) return _data;
            var dTable = (STTESTTYPEDataTable)_data.Copy();
            // The blank row has no id of its own; its default values come from _data's NewRow but
            // are copied into a row of the copy.
            var newRow = dTable.NewSTTESTTYPERow();
            newRow.ItemArray = CreateDefaultRow().ItemArray;
            // Putting the row at index 0 makes the blank entry come first. Only the copy gets it,
            // so _data and its pending changes stay as they were.
            dTable.Rows.InsertAt(newRow, 0);
            return dTable;
        }

        /// <summary>
        /// Make the list from the loaded data.
        /// </summary>
        private void ReList()
        {
            lock (Lock)
            {
                // Wrappers are rebuilt from _data each time, so Items follows the current rows and
                // skips ones marked Deleted.
                Items.Clear();
                foreach (STTESTTYPERow row in _data.Rows)
                {
                    if (row.RowState != DataRowState.Deleted)
                        Items.Add(new TestType(ConnectedUser, row));
                }
            }
        }

        /// <summary>
        /// Creates a default row.
        /// </summary>
        private STTESTTYPERow CreateDefaultRow()
        {
            // The new row belongs to _data's schema but isn't in any table yet. AddNew adds it,
            // while GetData only copies its values.
            var row = _data.NewSTTESTTYPERow();

            row.description = string.Empty;
            row.note = string.Empty;
            row.fat = true;
            row.bmi = true;
            row.vo2max = true;
            row.weight = true;
            row.length = false;
            row.visceral_fat = false;
            row.fluid = false;
            row.muscle = false;
            row.metabolic_age = false;

            // Column names are built from the index, so i = 3 sets info_3, info_3_caption,
            // info_3_type and info_3_width. The loop covers exactly info fields 1 to 5.
            for (var i = 1; i <= 5; i++)
            {
                row[$"info_{i}"] = false;
                row[$"info_{i}_caption"] = string.Empty;
                row[$"info_{i}_type"] = 1;
                row[$"info_{i}_width"] = 1;
            }

            // All 20 numeric captions are cleared, but the check i <= 10 limits formulas to fields
            // 1 to 10; i = 11 sets only num_11_caption.
            for (var i = 1; i <= 20; i++)
            {
                row[$"num_{i}_caption"] = string.Empty;
                if (i <= 10)
                    row[$"num_{i}_formula"] = string.Empty;
            }

            // New types start visible online, not editable online, and not marked as exercise.
            row.online_visible = true;
            row.online_edit = false;
            row.exercise = false;

            return row;
        }
    }
}
