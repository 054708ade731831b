/*
 * Wraps one exercise group row, loaded by id or taken from an existing row, and exposes its
 * description, note and long description. Setters only change the in-memory row. Update writes the
 * description and note to the database by the id captured at construction, and Delete removes the
 * group by that id.
 */
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Managed one group object
    /// </summary>
    public class ExerciseGroup : BaseEntity, IEntity
    {
        /// <summary>
        /// Captured at construction and used as the key by Delete and Update. The Id property reads
        /// the row instead.
        /// </summary>
        private readonly int mId;
        private readonly DLFitness.STGROUPRow mRow;

        #region Properties

        public int Id => mRow.group_id;

        #endregion

        /// <summary>
        /// Always reports the group as not in use.
        /// </summary>
        public override bool IsInUse() => false;

        #region Constructors

        /// <summary>
        /// Existing ExerciseGroups
        /// </summary>
        /// <param name="aConnectedUser">Current club</param>
        /// <param name="aId">exercise group id</param>
        public ExerciseGroup(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            mId = aId;

            using (var ta = TableAdapters.GroupTableAdapter)
            {
                var dt = ta.GetDataByGroupID(mId);
                // Zero rows and duplicate rows both raise GroupNotFound.
                if (dt.Rows.Count != 1)
                    throw new BLException(ReturnCodes.GroupNotFound);
                mRow = (DLFitness.STGROUPRow)dt.Rows[0];
            }
        }

        /// <summary>
        /// Existing ExerciseGroup
        /// </summary>
        /// <param name="aConnectedUser">Current club</param>
        /// <param name="aGroupRow">Exercise group datarow</param>
        public ExerciseGroup(ConnectedUser aConnectedUser, DLFitness.STGROUPRow aGroupRow)
        {
            ConnectedUser = aConnectedUser;
            mId = aGroupRow.group_id;
            mRow = aGroupRow;
        }

        #endregion

        #region Properties
        /// <summary>
        /// description
        /// </summary>
        [Translatable(TranslationType.ExerciseGroupDescription)]
        public override string Description {
            get { return mRow.description; }
            set { mRow.description = Truncate(value, 100); }
        }

        /// <summary>
        /// Looks up the translation for this group id and language, and falls back to the stored
        /// description when there is none.
        /// </summary>
        public string DescriptionTranslation(string aLangId) =>
            ConnectedUser.Translations.TranslateOrDefault(Id, TranslationType.ExerciseGroupDescription, aLangId, Description);

        /// <summary>
        /// Note
        /// </summary>
        public string Note
        {
            // A database NULL reads as an empty string; the setter caps the note at 255
            // characters.
            get { return mRow.IsnoteNull() ? string.Empty : mRow.note; }
            set { mRow.note = Truncate(value, 255); }
        }

        /// <summary>
        /// Long description
        /// </summary>
        public string LongDescription
        {
            get { return mRow.Islong_descriptionNull() 
                    ? string.Empty 
                    : mRow.long_description; }
            set { mRow.long_description = Truncate(value, 1000); }
        }
        
        #endregion

        #region Methods
        /// <summary>
        /// Delete object
        /// </summary>
        /// <returns>true: succes</returns>
        public override bool Delete(string aEmployee = "")
        {
            using (SqlConnection connection = ConnectedUser.GetConnection())
            {
                // Any database error propagates.
                DLFitnessGroups.DeleteByGroupID(connection, mId);
            }
            // Returns true whenever the delete call returns without throwing.
            return true;
        }

        /// <summary>
        /// Update data on database
        /// </summary>
        /// <returns>non empty returmCode when error occured</returns>
        public override ReturnModel Update(string aEmployee = "")
        {
            using (SqlConnection connection = ConnectedUser.GetConnection())
            {
                // Sends only the description and note, keyed on mId.
                DLFitnessGroups.UpdateByGroupId(connection, Description, Note, mId);
            }
            // An empty ReturnModel means success.
            return new ReturnModel();
        }

        #endregion
    }
}
