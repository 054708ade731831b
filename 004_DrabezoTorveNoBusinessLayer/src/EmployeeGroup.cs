/*
 * Wraps one employee-group row from the data layer, exposing its id and a name that maps to
 * Description, and writes changes back through the group table adapter. An instance either shares
 * a row handed in by a caller such as EmployeeGroups, so edits land in that caller's table, or
 * looks its row up by id in a freshly loaded table. Update and Delete act on the database at once,
 * each through its own adapter.
 */
using System.Data;
using Drabezo.TorveNo.DataLayer;
using DLEmployee = Drabezo.TorveNo.DataLayer.DLEmployee;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmployeeGroup : BaseEntity, IEntity
    {
        private readonly DLEmployee.STEMPGROUPRow mRow;

        #region Properties

        public int Id
        {
            get { return this.mRow.emp_group_id; }
        }


        #endregion

        #region Constructors

        /// <summary>
        /// Overloaded Constructor.
        /// </summary>
        public EmployeeGroup(ConnectedUser aConnectedUser, DLEmployee.STEMPGROUPRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            this.mRow = aRow;
        }

        /// <summary>
        /// Overloaded Constructor.
        /// </summary>
        public EmployeeGroup(ConnectedUser aConnectedUser, int aId)
        {
            this.ConnectedUser = aConnectedUser;
            // The whole group table is fetched and searched in memory, so the found row belongs to
            // that local table and not to any EmployeeGroups cache.
            using (var lAdapter = this.TableAdapters.EmployeeGroupTableAdapter)
            {
                var lData = lAdapter.GetData();
                this.mRow = lData.FindByemp_group_id(aId);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns or sets the description.
        /// </summary>
        public override string Description
        {
            get
            {
                // A null name reads back as an empty string instead of reaching the typed
                // accessor, which throws on null.
                if (!this.mRow.Isemp_group_nameNull())
                {
                    if (!this.mRow.Isemp_group_nameNull())
                    {
                        return this.mRow.emp_group_name;
                    }
                }
                return string.Empty;
            }

            set
            {
                // Values are cut to 50 characters by BusinessObject.Truncate before they reach the
                // row.
                this.mRow.emp_group_name = BusinessObject.Truncate(value, 50);
            }
        }

        /// <summary>
        /// Save the data.
        /// </summary>
        public override ReturnModel Update(string aEmployee = "")
        {
            using (var lAdapter = this.TableAdapters.EmployeeGroupTableAdapter)
            {
                lAdapter.Update(this.mRow);
                return new ReturnModel();
            }
        }

        public override bool Delete(string aEmployee = "")
        {
            using (var lAdapter = this.TableAdapters.EmployeeGroupTableAdapter)
            {
                // Deletes by this row's id directly in the database, and true is returned whenever
                // the adapter call does not throw.
                lAdapter.Delete(Id);
            }
            return true;
        }
        public override bool IsInUse()
        {
            return false;
        }
        #endregion
    }
}
