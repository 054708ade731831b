/*
 * Wraps one scheme group row, either loaded by id or handed in, and exposes its id, description
 * with a translation lookup, and image address with a fixed fallback. Delete first checks IsInUse,
 * which counts schemes and member schemes that refer to the group, and refuses while any exist.
 * Update writes the held row back through the adapter.
 */
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLFitness;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SchemeGroup : BaseEntity, IEntity
    {
        #region "Private vars"
        /// <summary>
        /// Set in both constructors, while Id reads group_id from the row; the two agree because
        /// each constructor takes both from the same source.
        /// </summary>
        private readonly int mId;
        private readonly STSCHEMEGROUPRow mRow;
        #endregion

        #region "Properties"

        public int Id
        {
            get
            {
                return this.mRow.group_id;
            }
        }

        #endregion

        #region "Constructors"

        /// <summary>
        /// Throws BLException with GroupNotFound unless the fill returns exactly one row, so both
        /// zero and several matches fail.
        /// </summary>
        public SchemeGroup(ConnectedUser aConnectedUser, int aId)
        {
            this.ConnectedUser = aConnectedUser;
            this.mId = aId;
            STSCHEMEGROUPDataTable mTable = new STSCHEMEGROUPDataTable();

            using (var adapter = this.TableAdapters.SchemeGroupTableAdapter)
            {
                adapter.FillById(mTable, this.mId);
                if (mTable.Rows.Count != 1)
                {
                    throw new BLException(ReturnCodes.GroupNotFound);
                }

                this.mRow = (STSCHEMEGROUPRow)mTable.Rows[0];
            }
        }

        /// <summary>
        /// The caller's row is kept as it is, so setting Description or ImageUrl changes that same
        /// row object.
        /// </summary>
        public SchemeGroup(ConnectedUser aConnectedUser, STSCHEMEGROUPRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            this.mId = aRow.group_id;
            this.mRow = aRow;
        }

        #endregion

        #region "Methods"

        [Translatable(TranslationType.SchemeGroupDescription)]
        public override string Description
        {
            get
            {
                return this.mRow.description;
            }

            set
            {
                this.mRow.description = value;
            }
        }

        public string DescriptionTranslation(string aLangId)
        {
            // Falls back to the current Description when the given language has no translation.
            return this.ConnectedUser.Translations.TranslateOrDefault(this.Id, TranslationType.SchemeGroupDescription, aLangId, this.Description);
        }

        public string ImageUrl
        {
            get
            {
                // A null column gives a fixed default address; the setter writes straight to the
                // row.
                if (this.mRow.Isimage_urlNull())
                {
                    return "https://static.workout-media.example/workout/functional.jpg";
                }

                return this.mRow.image_url;
            }

            set
            {
                this.mRow.image_url = value;
            }
        }

        public override bool IsInUse()
        {
            using (var conn = this.ConnectedUser.GetConnection())
            {
                // Both counts use one connection, and the member-scheme count runs only when the
                // scheme count is zero.
                if (DLSchemes.CountByGroupId(conn, this.Id).Value > 0)
                {
                    return true;
                }

                if (DLMemberSchemes.CountByGroupId(conn, this.Id).Value > 0)
                {
                    return true;
                }
            }

            return false;
        }

        public override bool Delete(string aEmployee = "")
        {
            // When the group is in use, returns false without touching the database; the row in
            // memory is never changed by the delete.
            if (this.IsInUse())
            {
                return false;
            }

            using (var adapter = this.TableAdapters.SchemeGroupTableAdapter)
            {
                adapter.Delete(this.Id);
                return true;
            }
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (var adapter = this.TableAdapters.SchemeGroupTableAdapter)
            {
                // Any exception from the adapter propagates; on success a new ReturnModel is
                // returned.
                adapter.Update(this.mRow);
                return new ReturnModel();
            }
        }
        #endregion

    }
}
