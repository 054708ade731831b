/*
 * Manages employee records for the connected user: id lookups by email, global id, barcode and
 * password, navigation between neighbouring ids, creation with validation, deletion that first
 * detaches dependent rows, and a global text search. Every database call opens its own connection
 * or table adapter from ConnectedUser and disposes it right after. Creating an employee validates
 * permissions, id, barcode and name first, then assigns the id and writes the row inside one
 * static lock. Delete clears references in a fixed order before removing the row and dropping it
 * from the cached employee list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmployeeFactory : BusinessObject
    {
        /// <summary>
        /// Binds the factory to one session, whose connections, adapters, translations and cached
        /// lists every method here uses.
        /// </summary>
        public EmployeeFactory
        (ConnectedUser aConnectedUser)
            : base()
        {
            this.ConnectedUser = aConnectedUser;
        }

        // one thread inserting employees at a time, so the dictated id's won't conflict
        // use it for all insert updates!
        private static readonly object NewEmployeeLock = new object();

        /// <summary>
        /// True when the adapter returns at least one row for the id; AddEmployee uses it to reject
        /// a dictated id that is already taken.
        /// </summary>
        public bool ExistsId(int aEmpId)
        {
            using (var lAdapter = TableAdapters.EmployeeTableAdapter)
            {
                return lAdapter.GetDataByEmpId(aEmpId).Rows.Count > 0;
            }
        }

        public Int32? GetEmployeeIdByEmail(String aEmailId)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                var v = DLEmployees.GetEmpIdByEmailAddress(lConnection, aEmailId);

                // A null or DBNull scalar becomes null; anything else goes through
                // Convert.ToInt32, so a numeric 42 of any integral or decimal type comes back as
                // 42.
                int? lId = v != null && v != System.DBNull.Value ? Convert.ToInt32(v) : default(int?);

                return (lId == null) ? (int?)null : (int?)lId.Value;
            }
        }

        public int? GetEmployeeIdByGlobalId(string aGlobalId)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                object v = DLEmployees.GetEmployeeIdByGlobalId(lConnection, aGlobalId);                
                // Same null/DBNull handling as the email lookup, so a missing global id yields
                // null instead of throwing.
                int? lId = v != null && v != System.DBNull.Value ? Convert.ToInt32(v) : default(int?);

                return (lId == null) ? (int?)null : (int?)lId.Value;
            }
        }

        /// <summary>
        /// Id 1 is never deleted; the call returns without doing anything. Otherwise references are
        /// cleared first, the employee row is deleted last, and the cached list is updated only
        /// after every database step has succeeded.
        /// </summary>
        public void Delete(int aEmpId)
        {
            // Deleting an employee will break things, so only delete as last option 
            if (aEmpId != 1) // And don't delete the administrator
            {
                // Runs outside the try, so a failure here propagates and stops the whole delete
                // before any sales or employee rows are touched.
                ConnectedUser.ExecuteSQL(
                    string.Format(@"UPDATE PLANNER.STCALENDAR SET CAL_EMP_ID = NULL WHERE CAL_EMP_ID = {0}",
                            aEmpId)
                         , true);

                // STSALESTEP have a Foreign Key to Employees, but don't want to delete records!! We'll set em to null
                try
                {
                    // These three statements share one try, so if the first throws, the other two
                    // are skipped as well, and the delete still continues with report access.
                    ConnectedUser.ExecuteSQL(
                        string.Format(@"UPDATE SALES.STSALESTEP SET finished_by_emp_id = NULL WHERE finished_by_emp_id = {0}",
                                aEmpId)
                             , true);

                    ConnectedUser.ExecuteSQL(
                        string.Format(@"UPDATE SALES.STSALESTEP SET planned_for_emp_id = NULL WHERE planned_for_emp_id = {0}",
                                aEmpId)
                             , true);

                    ConnectedUser.ExecuteSQL(
                        string.Format(@"delete from sales.stcalendaremployee WHERE emp_id = {0}",
                                aEmpId)
                             , true);
                }
                catch { } // tables not existing

                // From here on each step opens its own connection, and an exception from any of
                // them propagates and leaves the employee row in place.
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    DLReportAccess.DeleteByEmpId(lConnection, aEmpId);
                }

                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    DLCalendarGroupEmployees.DeleteByEmpId(lConnection, aEmpId);
                }
                
                // Employees is also used as coaches, need to free up the "links"
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    DLEmployees.ClearCoachReferences(lConnection, aEmpId);
                }

                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    // Runs only after the calendar, sales, report access, calendar group and coach
                    // references have been cleared.
                    DLEmployees.DeleteEmployee(lConnection, aEmpId);
                }

                // Keeps ConnectedUser.Employees consistent with the database; it is reached only
                // when every preceding delete step succeeded.
                ConnectedUser.Employees.RemoveFromList(aEmpId);
            }
        }


        /// <summary>
        /// Joins the first letter of each space-separated word of the first name and then of the
        /// last name, e.g. "Anna Maria" and "van Dijk" give "AMvD"; a null or blank part
        /// contributes nothing.
        /// </summary>
        private string GetFullInitials(string firstName, string lastName)
        {
            string GetInitials(string input)
            {
                if (string.IsNullOrWhiteSpace(input))
                    return string.Empty;

                // RemoveEmptyEntries drops the empty pieces produced by repeated spaces, so w[0]
                // always has a character to read.
                return new string(input
                    .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(w => w[0])
                    .ToArray());
            }

            string firstInitial = GetInitials(firstName);
            string lastInitial = GetInitials(lastName);

            return firstInitial + lastInitial;
        }




        /// <summary>
        /// Any exception inside is caught and returned as a ReturnModel built from it, so callers
        /// get failures through the model rather than as thrown exceptions. Checks run in order:
        /// permission, dictated id, barcode, name; only then are the id and defaults assigned.
        /// </summary>
        public ReturnModel<Employee> AddEmployee(
            int? aEmployeeId,
            string aBarcode,
            string aFirstName,
            string aName,
            string aAddress,
            string aZip,
            string aCity,
            DateTime aBirthday,
            string aTelephone,
            string aMobileNumber,
            string aEmailAddress,
            string aNote,
            string aLangId,
            int aGroupId,
            GenderType aGender,
            Drabezo.TorveNo.BusinessLayer.Employee aCreatedBy,
            bool aActive,
            int aOwnerId = 1,
            int aColor = 0,
            int? aAccessId = null,
            string aInitials = "",
            string aVatNbr = "",
            bool aSchedule = false,
            string aCountryCode = "",
            string aDisplayName = "",
            int aCheckInType = 0)
        {
            try
            {
                // Checked before anything else, so a user without employee update rights gets
                // NoAccessEmployee even when the other input is invalid.
                if (!aCreatedBy.AllowEmployeeUpdate)
                    return new ReturnModel<Employee>(aCreatedBy.Translate("msgEmployeeNoAccess"), ReturnCodes.NoAccessEmployee);

                ReturnModel<Employee> lReturn = new ReturnModel<Employee>();

                Employee lEmployee;

                // A dictated id must lie between 1 and 999999 and must not exist yet; e.g. 0 and
                // 1000000 are rejected, while 999999 passes if unused.
                if (aEmployeeId.HasValue)
                {
                    // NOTE: we advise normal users to set employee ids with "RuleEngine.Member", that way you can use one number series 
                    // paying attention:
                    // - members range should not exceed employee start id
                    // - between 100000..1000000, to spot the difference with barcode
                    // - note that if you grow employee number series with member number series, you might not have a logical id order!

                    if (aEmployeeId.Value <= 0 || aEmployeeId.Value >= 1000000)
                        return new ReturnModel<Employee>("EmployeeId must be empty or between 1 and 999999"                        , ReturnCodes.Error);

                    if(this.ExistsId(aEmployeeId.Value))
                        return new ReturnModel<Employee>("EmployeeId already exists."                                              , ReturnCodes.Error);
                }



                // A non-blank barcode must not belong to any member or to any employee; blank
                // barcodes skip both lookups and are handled after the lock is taken.
                if (!string.IsNullOrWhiteSpace(aBarcode))
                {
                    using (var lAdapter = this.ConnectedUser.TableAdapters.MemberTableAdapter)
                    {
                        var lMemberId = lAdapter.GetMemberIdByBarcodeAll(aBarcode);
                        if (lMemberId != null)
                            return new ReturnModel<Employee>(
                                aCreatedBy.Translate("msgBarcodeInUse", aBarcode),
                                ReturnCodes.Error);                    

                        // Now also check barcodes in employee table
                        using (var lEmployeeAdapter = TableAdapters.EmployeeTableAdapter)
                        {
                            var lEmpId = lEmployeeAdapter.GetEmpIdByBarcode(aBarcode);
                            if (lEmpId != null)
                                return new ReturnModel<Employee>(
                                    aCreatedBy.Translate("msgBarcodeInUseEmployee", aBarcode),
                                    ReturnCodes.Error);

                        }
                    }
                }

                // A null name throws here and comes back through the catch as an error model; an
                // empty name returns the translated "not all fields" message.
                if (aName.Length == 0)
                    return new ReturnModel<Employee>(aCreatedBy.Translate("msgNotAllFieldsFilledIn") + ": " + aCreatedBy.Translate("LBLname")
                        , ReturnCodes.Error);

                // Reading the next id and writing the row happen in one critical section, so two
                // inserts from this process cannot be given the same generated id.
                lock (NewEmployeeLock)
                {
                    if (aEmployeeId == null)
                        using (var mConnection = ConnectedUser.GetConnection())
                        { 
                            // Only consulted when no id was dictated; the result becomes the id
                            // used for the row, the default barcode and the feed entry.
                            int lNewId = (int)DLEmployees.GetNextEmployeeId(mConnection);
                            aEmployeeId = (int?)lNewId;
                        }

                    // Only an exactly empty barcode is replaced, e.g. id 57 gives "EMP57"; a
                    // whitespace or null barcode is stored as passed.
                    if (aBarcode == string.Empty)
                        aBarcode = string.Format("{0}{1}", EmployeeBarcodePrefix, aEmployeeId);

                    // ensure country code
                    if (aCountryCode.Length == 0)
                        aCountryCode = this.ConnectedUser.Clubs.GetFirstActiveClub.CountryCode;

                    // Blank initials are derived from the names, e.g. "Jan" and "De Smet" give
                    // "JDS".
                    if (string.IsNullOrWhiteSpace(aInitials))
                        aInitials = this.GetFullInitials(aFirstName, aName);

                    lEmployee = new Employee(ConnectedUser)
                    {
                        EmployeeId = aEmployeeId.Value,            // should be the only number assignment place for lock reasons
                        Barcode = aBarcode,
                        FirstName = aFirstName,
                        Name = aName,
                        Street = aAddress,
                        City = aCity,
                        Zip = aZip,
                        BirthDate = aBirthday,
                        TelephoneNumber = aTelephone,
                        MobileNumber = aMobileNumber,
                        VAT = aVatNbr,       // "VAT" for Employee, because that's from OwnerDetails VAT in DB
                        Schedule = aSchedule,
                        Gender = aGender,
                        Initials = aInitials,
                        ColorId = aColor,
                        AccessGroupId = aAccessId,
                        Active = aActive,
                        EmailAddress = aEmailAddress,
                        Note = aNote,
                        EmailDisplayName = aDisplayName,
                        CheckInType = aCheckInType,
                        OwnerId = aOwnerId,
                        LanguageId = aLangId,
                        CountryCode = aCountryCode,
                        CreatedBy = aCreatedBy.FullName,
                        GroupId = aGroupId
                    };

                    // Writes the row while still holding the lock, so the generated id is
                    // committed before another insert can read the next id.
                    lEmployee.Update(aCreatedBy.FullName);

                } // lock

                // Runs after the lock is released; the employee is already saved, so a failure
                // from here on returns an error model for a row that exists.
                this.ConnectedUser.FeedFactory.Add(Translate("btnNewEmployee") + " " + lEmployee.FullName, null, aEmployeeId, "", aCreatedBy.FullName, Feed.FeedType.Dashboard, aOwnerId);

                // On success the model carries the translated "added" message and the new Employee
                // instance.
                lReturn.Message = Translate("msgadded", this.ConnectedUser.CultureId, lEmployee.FullName);
                lReturn.BusinessObjectCreated = lEmployee;

                return lReturn;
            }
            catch (Exception ex)
            {
                return new ReturnModel<Employee>(ex);
            }
        }

        /// <summary>
        /// Determines whether a barcode is already in use, either by a member or an employee.
        /// Reserved legacy barcodes are rejected first. Returns null when available.
        /// Caller passes the employee being edited so it does not flag its own barcode.
        /// </summary>
        public (string key, int empId)? BarcodeInUse(int aEmpId, string aBarcode)
        {
            if (string.IsNullOrWhiteSpace(aBarcode)) return null;

            // Reserved codes are rejected before any database lookup and report employee id 0.
            if (ScanCode.IsReserved(aBarcode))
                return ("msgBarcodeReserved", 0);

            using (var lMemberAdapter = ConnectedUser.TableAdapters.MemberTableAdapter)
            {
                var lMemberId = lMemberAdapter.GetMemberIdByBarcodeAll(aBarcode);
                // A member holding the barcode always counts as a conflict; the member id is
                // returned in the tuple.
                if (lMemberId != null) return ("msgBarcodeInUse", lMemberId.Value);

                using (var lEmployeeAdapter = TableAdapters.EmployeeTableAdapter)
                {
                    var lEmpId = lEmployeeAdapter.GetEmpIdByBarcode(aBarcode);
                    // The employee being edited may keep its own barcode: editing 12 with a code
                    // held by 12 gives null, while a code held by 15 gives
                    // ("msgBarcodeInUseEmployee", 15).
                    if (lEmpId != null && lEmpId.Value != aEmpId) return ("msgBarcodeInUseEmployee", lEmpId.Value);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the adapter's previous id, or aId itself when there is none, so at the first
        /// employee navigation stays put.
        /// </summary>
        public int SelectPreviousEmpId(int aId)
        {
            int id = aId; // return same when none found

            using (var lAdapter = TableAdapters.EmployeeTableAdapter)
            {
                var idfromdb = (int?)lAdapter.SelectPreviousEmpId(aId);

                if (idfromdb != null)
                    id = (int)idfromdb;
            }

            return id;
        }

        /// <summary>
        /// Same fallback as the previous-id lookup, but read through DLEmployees on a plain
        /// connection.
        /// </summary>
        public int SelectNextEmpId(int aId)
        {
            int id = aId; // return same when none found
            
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            { 
                var idfromdb = DLEmployees.SelectNext(lConnection, aId);

                if (idfromdb != null)
                    id = (int)idfromdb;
            }

            return id;
        }

        public int SelectFirstEmpId()
        {            
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                var idfromdb = DLEmployees.SelectFirstEmployeeId (lConnection);

                return (int) idfromdb;
            }                        
        }

        /// <summary>
        /// Takes one below the next id to be issued, e.g. a next id of 58 gives 57; when that
        /// lookup returns null it falls back to the first employee id.
        /// </summary>
        public int SelectLastEmpId()
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                var lEmpId = DLEmployees.GetNextEmployeeId(lConnection);

                return (int)(lEmpId != null ? lEmpId - 1 : SelectFirstEmpId());
            }
        }

        /// <summary>
        /// Empty email or password returns null without querying. Every row whose email matches
        /// case-insensitively is tried with LoginEmployee, and the first one accepting the password
        /// wins.
        /// </summary>
        public int? GetEmployeeIdByEmailAndPassword(string aEmailAddress, string aPassword)
        {
            if (aEmailAddress.Length == 0 || aPassword.Length == 0)
                return null;

            var lSearch = new DataLayer.DLEmployeeSearch(ConnectedUser.ConnectionString);
            DLEmployee.STEMPDataTable lTable = new DLEmployee.STEMPDataTable();

            string lParms = @"WHERE upper(email_address) = '" + aEmailAddress.Replace("'", "").ToUpper() + "'";
            lSearch.FillByParms(lParms, lTable);

            foreach (var lEmployeeDataRow in lTable)
            {
                Employee lEmployee = new Employee(this.ConnectedUser, lEmployeeDataRow);
                if (lEmployee.LoginEmployee(aPassword))
                    return lEmployee.EmployeeId;
            }

            return null;
        }

        /// <summary>
        /// Opens a connection only for the count and returns the data layer's result as is.
        /// </summary>
        public int CountUnreadNotifications(int empid)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                return DLNotifications.CountUnreadEmployee(lConnection, empid);
            }

        }

        /// <summary>
        /// Returns an empty list for a blank query. Otherwise it matches "first last" and "last
        /// first" case- and accent-insensitively, plus email address and the phone filter, and a
        /// numeric query also matches emp_id.
        /// </summary>
        public List<SearchHit> SearchForGlobal(string aQuery, int aLimit)
        {
            var hits = new List<SearchHit>();
            if (string.IsNullOrWhiteSpace(aQuery))
                return hits;
            // Quotes are doubled for the SQL literal, while PhoneFilterSql below is given the
            // untrimmed raw query.
            string q = aQuery.Trim().Replace("'", "''");
            string where = "((LTRIM(RTRIM(firstname)) + ' ' + LTRIM(RTRIM(name))) COLLATE Latin1_General_CI_AI LIKE '%" + q + "%' COLLATE Latin1_General_CI_AI"
                + " OR (LTRIM(RTRIM(name)) + ' ' + LTRIM(RTRIM(firstname))) COLLATE Latin1_General_CI_AI LIKE '%" + q + "%' COLLATE Latin1_General_CI_AI"
                + " OR email_address LIKE '%" + q + "%'" + SearchQueryUtil.PhoneFilterSql(aQuery, "telephone_nbr", "mobile_nbr");
            // "42" therefore matches employee 42 as well as any name, email or phone containing
            // 42.
            if (int.TryParse(aQuery.Trim(), out int queryEmpId))
                where += " OR emp_id = " + queryEmpId;
            where += ")";
            using (var search = new DLEmployeeSearch(this.ConnectedUser.ConnectionString))
            {
                var table = new DLEmployee.STEMPDataTable();
                // The clause is prefixed with "WHERE 1 = 1 AND" because FillByParms takes the full
                // WHERE text.
                search.FillByParms("WHERE 1 = 1 AND " + where, table);
                foreach (DLEmployee.STEMPRow row in table)
                {
                    // The limit is applied while reading rows, so all matches are fetched first;
                    // an aLimit of 0 or less yields an empty list.
                    if (hits.Count >= aLimit) break;
                    string fn = row.IsfirstnameNull() ? "" : row.firstname;
                    string ln = row.IsnameNull() ? "" : row.name;
                    string sub = "ID " + row.emp_id;
                    if (!row.Isemail_addressNull() && row.email_address.Trim().Length > 0)
                        sub += " · " + row.email_address;
                    hits.Add(new SearchHit { Id = row.emp_id.ToString(), Title = (fn + " " + ln).Trim(), Subtitle = sub });
                }
                return hits;
            }
        }

        /// <summary>
        /// Prepended to the employee id when AddEmployee receives an empty barcode.
        /// </summary>
        public const string EmployeeBarcodePrefix = "EMP";
    }
}
