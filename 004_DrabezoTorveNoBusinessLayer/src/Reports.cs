/*
 * Holds a list of Report objects built from report rows, together with a copy of the whole report
 * access table used to decide who may open each report. Constructors load all reports, reports of
 * one type, or take tables from the caller, and then wrap each live row with BuildItems. Items
 * share their rows with _reports, so property changes on an item show in this table too. Access
 * checks run DataTable.Select filters on _reportAccess, which RefreshAccess reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Reports : BaseEnumerable<Report>
    {
        private STREPORTDataTable _reports;
        private STREPORTACCESSDataTable _reportAccess;

        public Reports(ConnectedUser connectedUser)
            : base(connectedUser)
        {
            using (STREPORTTableAdapter adapter = TableAdapters.ReportTableAdapter)
            {
                this._reports = adapter.GetData();
                RefreshAccess();
                this.BuildItems();
            }
        }

        public Reports(ConnectedUser connectedUser, ref ReportType type)
            : base(connectedUser)
        {
            using (STREPORTTableAdapter adapter = TableAdapters.ReportTableAdapter)
            {
                this._reports = adapter.GetDataByType((Int32)type);
                RefreshAccess();
                this.BuildItems();
            }
        }

        /// <summary>
        /// RefreshAccess is not called here; if reportAccess is null, only HasLimitedAccess reloads
        /// it, while the other access methods use _reportAccess as is.
        /// </summary>
        public Reports(ConnectedUser connectedUser, ref STREPORTDataTable reportsTable, ref STREPORTACCESSDataTable reportAccess)
            : base(connectedUser)
        {
            this._reports = reportsTable;
            this._reportAccess = reportAccess;
            this.BuildItems();
        }

        private void BuildItems()
        {
            lock (Lock)
            {
                // Clear old items in list
                Items.Clear();

                foreach (STREPORTRow row in _reports.Rows)
                {
                    // Rows marked Deleted are skipped because reading their columns throws.
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new Report(ConnectedUser, row));
                    }
                }
            }
        }

        public Report GetById(int repId)
        {
            // Looks in the data table rather than in Items and returns a new wrapper on each call,
            // or null when the id is absent.
            STREPORTRow row = this._reports.FindByrep_id(repId);
            if (row == null)
            {
                return null;
            }
            else
            {
                return new Report(ConnectedUser, row);
            }
        }

        public bool Contains(int id)
        {
            lock (Lock)
            {
                return Items.Any(x => x.Id == id);
            }
        }

        public Report FindByReportId(int id)
        {
            lock (Lock)
            {
                return Items.FirstOrDefault(x => x.Id == id);
            }
        }

        public Report FindByReportName(string name)
        {
            // A null name is compared as an empty string, so it finds the first report whose
            // description is null or empty; the match is exact and case-sensitive.
            if (name == null)
                name = "";
            lock (Lock)
            {
                return Items.FirstOrDefault(x => (x.Description ?? "")  == name);
            }
        }

        public List<string> GetFolderList(bool includeEmpty = false)
        {
            HashSet<string> folders = new HashSet<string>();
            bool hadEmptyFolder = false;

            // Select with an empty filter returns the current rows sorted by folder, leaving out
            // rows marked Deleted.
            foreach (STREPORTRow row in this._reports.Select("", "folder"))
            {
                if (!row.IsfolderNull() && (row.folder.Length > 0))
                {
                    folders.Add(row.folder);
                }
                else
                {
                    hadEmptyFolder = true;
                }
            }

            // Null and empty folders collapse into one empty entry, added only when includeEmpty
            // is true and such a report exists.
            if (includeEmpty && hadEmptyFolder)
            {
                folders.Add("");
            }

            return folders.ToList();
        }

        public int Add(string description, string folder, ReportType type, Byte[] file, string fileName, string employee)
        {
            using (STREPORTTableAdapter adapter = TableAdapters.ReportTableAdapter)
            {
                // Inserts an active report, cutting description, folder and employee to 50
                // characters each and storing nulls as empty strings; the file is then written to
                // the id that SelectLastRepId gives.
                adapter.InsertReport(true, Truncate(description ?? string.Empty, 50), Truncate(folder ?? string.Empty, 50), Truncate(employee ?? string.Empty, 50), (int)type, 0);
                int? lastId = adapter.SelectLastRepId();
                adapter.UpdateReport(file, fileName, lastId.Value);
                // _reports and Items are not reloaded, so the new report shows only in a Reports
                // built afterwards.
                return lastId.Value;
            }
        }

        public Dictionary<int, (DateTime On, string By)> GetLastOpened()
        {
            var lLastOpened = new Dictionary<int, (DateTime On, string By)>();
            try
            {
                using (SqlConnection lConn = this.ConnectedUser.GetConnection())
                using (SqlCommand lCmd = new SqlCommand(
                "SELECT rep_id, last_opened_on, last_opened_by FROM General.STREPORT WHERE last_opened_on IS NOT NULL",
                lConn))
                using (SqlDataReader lReader = lCmd.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        // A null last_opened_by becomes an empty string; on any error the error is
                        // logged and the entries read so far are returned.
                        lLastOpened[lReader.GetInt32(0)] = (lReader.GetDateTime(1), lReader.IsDBNull(2) ? string.Empty : lReader.GetString(2));
                    }
                }
            }
            catch (Exception lExp)
            {
                InsertLoggingError(lExp, "GetLastOpened");
            }
            return lLastOpened;
        }

        /// <summary>
        /// True when the report has at least one access row; a report with none is open to everyone
        /// in HasAccess.
        /// </summary>
        public bool HasLimitedAccess(int repId)
        {
            if(_reportAccess == null)
            {
                this.RefreshAccess();
            }

            return _reportAccess.Select(string.Concat(new object[]
			{
				"rep_id = ",
				repId
			})).Length != 0;
        }
        public int FirstCoachReportId
        {
            get
            {
                foreach (STREPORTRow row in _reports.Rows)
                {
                    // RepTypeCoaching = 3
                    if (row.RowState != DataRowState.Deleted && row.report_type == 3)
                    {
                        return row.rep_id;
                    }
                }
                // Returned when no live row has report type 3.
                return 1;
            }
        }
        /// <summary>
        /// Example: report 7 has rows for employee 12 and group 3. Employee 12 passes on the
        /// employee row; employee 20 in group 3 passes on the group row; employee 20 in group 5 is
        /// refused. A report without access rows lets any non-null employee in.
        /// </summary>
        public bool HasAccess(int repId, Employee employee)
        {
            if (employee == null)
            {
                return false;
            }
            if (!HasLimitedAccess(repId))
            {
                return true;
            }
            if (_reportAccess
                .Select(string.Format("rep_id = {0} and emp_id = {1}", repId, employee.EmployeeId))
                .Length != 0)
            {
                return true;
            }
            if (employee.GroupId > 0
                && _reportAccess
                    .Select(string.Format("rep_id = {0} and group_id = {1}", repId, employee.GroupId))
                    .Length != 0)
            {
                return true;
            }
            return false;
        }

        public bool HasEmployeeGroupAccess(int repId, int groupId)
        {
            return _reportAccess
                .Select(string.Format("rep_id = {0} and group_id = {1}", repId, groupId))
                .Length != 0;
        }

        /// <summary>
        /// True when the report has no group-based access rows at all.
        /// </summary>
        public bool HasEmployeeGroupLimitedAccess(int repId)
        {
            return _reportAccess
                .Select(String.Format("rep_id = {0} and group_id > 0", repId))
                .Length == 0;
        }

        public bool HasEmployeeAccess(int repId, int empId)
        {
            return _reportAccess
                .Select(String.Format("rep_id = {0} and emp_id = {1}", repId, empId))
                .Length != 0;
        }

        /// <summary>
        /// True when the report has no employee-based access rows at all.
        /// </summary>
        public bool HasEmployeeLimitedAccess(int repId)
        {
            return _reportAccess
                .Select(String.Format("rep_id = {0} and emp_id > 0", repId))
                .Length == 0;
        }

        public void RefreshAccess()
        {
            // Replaces the cached table with a complete fresh load, so access changes made through
            // Report.SetAccess show here only after this call.
            this._reportAccess = new STREPORTACCESSDataTable();

            using (STREPORTACCESSTableAdapter adapter = TableAdapters.ReportAccessTableAdapter)
            {
                adapter.Fill(this._reportAccess);
            }
        }
    }
}
