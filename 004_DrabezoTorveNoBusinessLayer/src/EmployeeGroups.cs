/*
 * Keeps an in-memory copy of the employee-group table and a list of EmployeeGroup wrappers built
 * over its rows. Additions and deletions are staged in that table and reach the database only when
 * Update is called. Refresh reloads the table, and ResetList rebuilds the list under the shared
 * lock. Each change to the table is followed by ResetList so that FindById and Contains see it.
 * GetData hands out either the table itself or a copy with a leading blank entry for pick lists.
 */
using System;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using DLEmployee = Drabezo.TorveNo.DataLayer.DLEmployee;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmployeeGroups : BaseEntities<EmployeeGroup>
    {
        #region Private Fields

        private DLEmployee.STEMPGROUPDataTable _data;

        #endregion


        protected override string TitleKey { get { return "lblempGroups"; } }

        protected override string SubtitleKey { get { return "lblAddEditempGroupsInfo"; } }

        /// <summary>
        /// Overloaded Constructor.
        /// </summary>
        public EmployeeGroups(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }

        public override void Refresh()
        {
            using (var lAdapter = this.TableAdapters.EmployeeGroupTableAdapter)
            {
                this._data = lAdapter.GetData();
                this.ResetList();
            }
        }

        private void ResetList()
        {
            lock (this.Lock)
            {
                this.Items.Clear();
                foreach (DLEmployee.STEMPGROUPRow row in this._data.Rows)
                {
                    // Rows marked deleted stay in the table until it is saved, and their fields
                    // cannot be read, so they are left out of the list.
                    if (row.RowState != DataRowState.Deleted)
                        this.Items.Add(new EmployeeGroup(this.ConnectedUser, row));
                }
            }
        }

        public override DataTable GetData(bool aWithBlank = false)
        {
            if (aWithBlank)
            {
                // Copying keeps the blank row out of the cached table that Update later saves.
                var lDataWithBlank = (DLEmployee.STEMPGROUPDataTable)this._data.Copy();
                var lEmpty = lDataWithBlank.NewSTEMPGROUPRow();
                // Id 0 matches the group_id that Update gives employees whose group no longer
                // exists.
                lEmpty.emp_group_id = 0;
                lEmpty.emp_group_name = String.Empty;

                lDataWithBlank.Rows.InsertAt(lEmpty, 0);
                return lDataWithBlank;
            }
            else return this._data;
        }

        public override EmployeeGroup FindById(int aGroupId)
        {
            lock (this.Lock)
            {
                return this.Items.FirstOrDefault(x => x.Id == aGroupId);
            }
        }

        public override bool Contains(int aId)
        {
            lock (this.Lock)
            {
                return this.Items.Any(x => x.Id == aId);
            }
        }

        public override EmployeeGroup AddNew()
        {
            DLEmployee.STEMPGROUPRow lRow = _data.NewSTEMPGROUPRow();
            lRow.emp_group_name = String.Empty;

            this._data.Rows.Add(lRow);
            this.ResetList();
            // The returned wrapper shares the new row with the list entry but is a separate
            // instance from it.
            return new EmployeeGroup(this.ConnectedUser, lRow);
        }

        public override bool Delete(int aId)
        {
            // A group still assigned to any employee of the connected user is kept, and false is
            // returned.
            foreach (var lEmployee in this.ConnectedUser.Employees)
            {
                if (lEmployee.GroupId == aId) return false;
            }

            var lRow = this._data.FindByemp_group_id(aId);

            if (lRow == null) return false;

            // The row is only marked deleted here; the database delete happens on the next Update.
            lRow.Delete();
            this.ResetList();

            return true;
        }

        public override void Update()
        {
            using (var lAdapter = this.TableAdapters.EmployeeGroupTableAdapter)
            {
                lAdapter.Update(this._data);

                // After saving, employees pointing at a group id that no longer exists are moved
                // to group 0.
                this.ConnectedUser.ExecuteSQL("update employee.stemp set group_id = 0 where group_id not in (select emp_group_id from employee.stempgroup)", true);

            }
        }
    }
}
