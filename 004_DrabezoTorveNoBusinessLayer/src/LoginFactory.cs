/*
 * Records login attempts in STLOGIN and reads them back. AddMember and AddEmployee each fill
 * exactly one of the member id and employee id columns and leave the other null. AddId takes both
 * as optional values. All three stamp the row with Now and replace an empty version with
 * DefaultVersion. GetLastValidLogin and GetEmployeeIdsLoggedInSince query the same table through
 * the adapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;


namespace Drabezo.TorveNo.BusinessLayer
{
    public class LoginFactory : BusinessObject
    {
        /// <summary>
        /// Serves both as the default version argument and as the fallback when a caller passes
        /// null or empty.
        /// </summary>
        private const string DefaultVersion = "7.0.0.90";

        public LoginFactory(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Example: "" or null gives DefaultVersion, while "8.1" is returned as given.
        /// </summary>
        private static string VersionOrDefault(string aVersion)
        {
            return !string.IsNullOrEmpty(aVersion)
                ? aVersion
                : DefaultVersion;
        }

        public void AddMember(string aId, int aMemberId
            , string aFullName, AppType aAPPName = AppType.UNKNOWN
            , string aDeviceId = "", string aErrorMsg = ""
            , string aVerification = null, bool aSuccess = false
            , bool aOverruled = false, int aOwnerId = 0
            , string aVersion = DefaultVersion)
        {
            using (STLOGINTableAdapter tableAdapter = new STLOGINTableAdapter(this.ConnectedUser.ConnectionString))
            {
                // Arguments go in the adapter's column order: member id, a null employee id,
                // owner, name, app type name, device, current time, overruled, success, error,
                // verification, id and version.
                tableAdapter.Insert(aMemberId, null, aOwnerId, aFullName, aAPPName.ToString(), aDeviceId
                    , Now, aOverruled, aSuccess, aErrorMsg, aVerification, aId, VersionOrDefault(aVersion));
            }
        }

        public void AddEmployee(string aId, int aEmployeeId
            , string aFullName, AppType aAPPName = AppType.UNKNOWN
            , string aDeviceId = "", string aErrorMsg = ""
            , string aVerification = null, bool aSuccess = false
            , bool aOverruled = false, int aOwnerId = 0
            , string aVersion = DefaultVersion)
        {
            using (STLOGINTableAdapter tableAdapter = new STLOGINTableAdapter(this.ConnectedUser.ConnectionString))
            {
                // Same order as AddMember, with the member id left null and the employee id
                // filled.
                tableAdapter.Insert(null, aEmployeeId, aOwnerId, aFullName, aAPPName.ToString(), aDeviceId
                    , Now, aOverruled, aSuccess, aErrorMsg, aVerification, aId, VersionOrDefault(aVersion));
            }
        }

        public void AddId(string aId, string aFullName
            , AppType aAPPName = AppType.UNKNOWN, string aDeviceId = ""
            , string aErrorMsg = "", string aVerification = null
            , bool aSuccess = false, bool aOverruled = false
            , int aOwnerId = 0, string aVersion = DefaultVersion
            , int? aMemberId = null, int? aEmployeeId = null)
        {
            using (STLOGINTableAdapter tableAdapter = new STLOGINTableAdapter(this.ConnectedUser.ConnectionString))
            {
                // Both ids may stay null, giving a row tied to neither a member nor an employee.
                tableAdapter.Insert(aMemberId, aEmployeeId, aOwnerId, aFullName, aAPPName.ToString(), aDeviceId
                    , Now, aOverruled, aSuccess, aErrorMsg, aVerification, aId, VersionOrDefault(aVersion));
            }
        }
        public Login GetLastValidLogin(int memberId)
        {
            using (STLOGINTableAdapter tableAdapter = new STLOGINTableAdapter(this.ConnectedUser.ConnectionString))
            {
                DataLayer.DLGeneral.STLOGINDataTable table = tableAdapter.GetDataByLastValidLogin(memberId);
                // Returns null when the query finds nothing, otherwise the first row the query
                // returns.
                return table.Rows.Count == 0
                    ? null
                    : new Login(this.ConnectedUser, table[0]);
            }
        }

        public List<int> GetEmployeeIdsLoggedInSince(DateTime aFrom)
        {
            //Members should not be included in the login array.
            using (STLOGINTableAdapter tableAdapter = new STLOGINTableAdapter(this.ConnectedUser.ConnectionString))
            {
                // Loads rows from aFrom up to Now and keeps only successful ones with an employee
                // id, so member-only rows drop out. It orders them by sequence number descending
                // and lists each employee once. Example: rows for employee 3 (success), employee 5
                // (failed) and employee 3 (success) give just 3.
                return tableAdapter.GetDataByDates(aFrom, Now).Cast<STLOGINRow>().Where(r => !r.Isemp_idNull() && r.success).OrderByDescending(r => r.seq_no).Select(r => r.emp_id).Distinct().ToList();
            }
        }
    }
}
