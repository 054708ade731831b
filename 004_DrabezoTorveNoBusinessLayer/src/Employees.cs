/*
 * Keeps an in-memory list of employees, loaded from the employee table adapter, and answers
 * counts, lookups and login checks against it. The loaded table and the matching list of Employee
 * objects are always replaced together under the base class Lock, so a reader never sees one
 * without the other. Refresh, RemoveFromList and UpdateById build a new table or copy off to the
 * side and then swap both fields. Login lookups try cheaper matches first and fall back to key
 * derivation and then to numeric login codes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Employees : BaseEnumerable<Employee>
    {
        /// <summary>
        /// Holds the rows that Items was built from; each write path replaces the whole reference
        /// instead of editing it in place.
        /// </summary>
        private DLEmployee.STEMPDataTable _data;
        private readonly string _setId = string.Empty;
        /// <summary>
        /// Filter values set once by the constructor and read by every Refresh to pick the query.
        /// </summary>
        private int _calGroupId, _saleCalId;

        public const int ControlPanelId = 1;

        public Employees(ConnectedUser aConnectedUser, string aSetId = "", int aCalendarGroupId = 0,
            int aSaleCalendarGroupId = 0) : base(aConnectedUser)
        {
            _setId = aSetId;
            _calGroupId = aCalendarGroupId;
            _saleCalId = aSaleCalendarGroupId;
            // Loads the data at once, so the object can be used as soon as the constructor
            // returns.
            Refresh();
        }

        public Employees(ConnectedUser aConnectedUser, DLEmployee.STEMPDataTable aEmpData) : base(aConnectedUser)
        {
            // The Employee objects are built before the lock is taken, so the lock is held only
            // for the two assignments.
            var items = aEmpData.Cast<DLEmployee.STEMPRow>().Select(r => new Employee(ConnectedUser, r)).ToList();
            lock (Lock)
            {
                _data = aEmpData;
                Items = items;
            }
        }

        public void Refresh()
        {
            DLEmployee.STEMPDataTable d;
            using (var ta = TableAdapters.EmployeeTableAdapter)
            {
                // The first filter that is set wins. With a sale calendar id of 5, the set id and
                // calendar group are ignored. A non-empty set id is queried together with the
                // calendar group, and only when neither is set does the calendar group alone
                // apply. With nothing set, the whole table is loaded.
                if (_saleCalId > 0) d = ta.GetDataBySaleCalid(_saleCalId);
                else if (_setId.Length > 0)
                    d = ta.GetDataBySetId(_setId, _calGroupId);
                else if (_calGroupId > 0)
                    d = ta.GetDataByCalGroupId(_calGroupId);
                else
                    d = ta.GetData();
            }

            // The query and the object building run outside the lock, and only the swap of both
            // fields is locked.
            var items = d.Cast<DLEmployee.STEMPRow>().Select(r => new Employee(ConnectedUser, r)).ToList();
            lock (Lock)
            {
                _data = d;
                Items = items;
            }
        }

        public DLEmployee.STEMPDataTable GetData(bool aWithBlank = false)
        {
            lock (Lock)
            {
                // With a blank wanted, the caller gets a copy that has an extra default row with
                // emp_id 0 at index 0. It is left out if a row with id 0 already exists, so there
                // is never more than one. Without a blank, the shared table itself is returned.
                if (aWithBlank)
                {
                    var copy = (DLEmployee.STEMPDataTable) _data.Copy();
                    // The new row belongs to the copy but is only added by the InsertAt below.
                    var r = GetNewRow(copy);
                    if (copy.FindByemp_id(0) == null) copy.Rows.InsertAt(r, 0);

                    return copy;
                }
                else
                {
                    return _data;
                }
            }
        }

        // aantal actieve medewerkers
        public int CountActive
        {
            get
            {
                lock (Lock)
                {
                    var result = 0;
                    // Rows marked Deleted are skipped, because reading their columns would throw.
                    foreach (DLEmployee.STEMPRow r in _data.Rows)
                        if (r.RowState != DataRowState.Deleted && r.active)
                            result++;

                    return result;
                }
            }
        }

        public int CountActiveApp
        {
            get
            {
                lock (Lock)
                {
                    var result = 0;
                    foreach (DLEmployee.STEMPRow r in _data.Rows)
                    {
                        // Only active employees with an app session recorded can count.
                        if (r.RowState == DataRowState.Deleted || !r.active || r.Islast_app_sessionNull())
                            continue;

                        // This compares full date and time against the user's clock. A session
                        // 29.9 days ago counts, while one exactly 30 days ago does not.
                        if (ConnectedUser.Now.Subtract(r.last_app_session).TotalDays < 30d)
                            result++;
                    }

                    return result;
                }
            }
        }

        public int GetAccessGroupCount(int aAccessGroupId)
        {
            lock (Lock)
            {
                var result = 0;
                foreach (DLEmployee.STEMPRow r in _data.Rows)
                {
                    // An employee counts only when active, with an access group set that equals
                    // the one asked for.
                    if (r.RowState == DataRowState.Deleted || r.Isaccess_idNull() || !r.active ||
                        r.access_id != aAccessGroupId)
                        continue;

                    result++;
                }

                return result;
            }
        }

        public int CountActiveWeb(int aOwnerId = 0)
        {
            lock (Lock)
            {
                var result = 0;
                foreach (DLEmployee.STEMPRow r in _data.Rows)
                {
                    // Unlike the other counters, this one does not check the active flag. A zero
                    // owner id means every home owner is included.
                    if (r.RowState == DataRowState.Deleted || r.Islast_web_sessionNull())
                        continue;
                    if (aOwnerId != 0 && r.home_owner_id != aOwnerId)
                        continue;

                    // This compares dates only. If Now falls on the 31st, a session at any time on
                    // the 1st still counts, because it is not before Now.Date minus 30 days.
                    if (r.last_web_session.Date >= ConnectedUser.Now.Date.AddDays(-30d))
                        result++;
                }

                return result;
            }
        }

        public dynamic GetActiveEmployeesCount(int aOwnerId = 0)
        {
            lock (Lock)
            {
                // Returns an ExpandoObject whose four counters start at zero, so callers read
                // Unknown, Female, Male and Others even when no row matches.
                dynamic result = new System.Dynamic.ExpandoObject();
                result.Unknown = 0;
                result.Female = 0;
                result.Male = 0;
                result.Others = 0;
                foreach (DLEmployee.STEMPRow r in _data.Rows)
                {
                    if (r.RowState == DataRowState.Deleted || !r.active)
                        continue;
                    // This filters on owner, whereas CountActiveWeb filters on home_owner_id.
                    if (aOwnerId != 0 && r.owner != aOwnerId)
                        continue;

                    // The stored value is cast to GenderType. Any value other than Male, Female or
                    // Others lands in Unknown.
                    GenderType sex = (GenderType) r.male;
                    switch (sex)
                    {
                        case GenderType.Male:
                            result.Male += 1;
                            break;
                        case GenderType.Female:
                            result.Female += 1;
                            break;
                        case GenderType.Others:
                            result.Others += 1;
                            break;
                        default:
                            {
                                result.Unknown += 1;
                                break;
                            }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Creates a row shaped for the given table and fills its defaults, but does not add it to
        /// the table.
        /// </summary>
        public DLEmployee.STEMPRow GetNewRow(DLEmployee.STEMPDataTable table)
        {
            var r = table.NewSTEMPRow();
            InitDefaults(r);
            return r;
        }

        // doet geen AcceptChanges!
        private static void InitDefaults(DLEmployee.STEMPRow r)
        {
            // Id 0 is the id that GetData uses to detect an existing blank row.
            r.emp_id = 0;
            r.created_on = DateTime.Today;
            r.created_by = "Me";
            r.birthday = DateTime.Today;
            r.last_visit = DateTime.Today;
            r.owner = 1;
            r.barcode = "x";
            r.firstname = string.Empty;
            r.name = string.Empty;
            r.fullname = string.Empty;
            r.password = string.Empty;
            r.checkin_type = 0;
            r.allow_bar = false;
            r.allow_emp = false;
            r.allow_emp_delete = false;
            r.allow_emp_update = false;
            r.allow_member = false;
            r.allow_member_delete = false;
            r.allow_member_update = false;
            r.allow_membercredit = false;
            r.allow_memberpay = false;
            r.allow_memberpay_add = false;
            r.allow_memberpay_del = false;
            r.allow_report = false;
            r.allow_member_delete = false;
            r.allow_member_update = false;
            r.allow_change_date = false;
            r.allow_change_price = false;
            r.allow_change_id = false;
            r.allow_planning = false;
            r.allow_planning_reservation = false;
            r.allow_planning_update = false;
            r.allow_bartender = false;
            r.allow_pos_tables = false;
            r.allow_pos_delete = false;
            r.allow_pos_settings = false;
            r.allow_settings = false;
            r.allow_barundo = false;
            r.allow_barremove = false;
            r.allow_dashboard = false;
            r.allow_bar_stock = false;
            r.allow_pos = false;
            r.allow_invoice_delete = false;
            r.allow_invoice_update = false;
            r.allow_invoices = false;
            r.allow_invoices_view = false;
            r.allow_sms = false;
            r.allow_pos_change_filter = false;
            r.allow_member_block = false;
            r.allow_incasso = false;
            r.open_gate = false;
            r.allow_member_new = false;
            r.allow_export_members = false;
            r.allow_export_pos = false;
            r.allow_export_planner = false;
            r.allow_bar_tables_empty = false;
            r.allow_sub_maintain = false;
            r.allow_sub_search = false;
            r.allow_change_visits = false;
            // New rows start active, with every allow flag off.
            r.active = true;
            r.schedule = false;
            r.allow_change_payline = false;
            r.group_id = 0;
            r.allow_change_enddate = false;
            r.allow_bar_today = false;
            r.home_owner_id = 1;
            r.allow_member_suspend_update = false;
            r.allow_member_suspend = false;
            r.allow_planning_settings = false;
            r.allow_virtual_fitness = false;
            r.lang_id = "";
            r.allow_change_club = false;
            r.allow_tasks = false;
            r.allow_mailbox = false;
            r.allow_search_checkin = false;
            r.allow_sub_pay = false;
            r.allow_checkin_remove = false;
            r.allow_sales = 0;
            r.color = 0;
            r.online_status = 0;
            r.last_modified = DateTime.Now;
        }

        /// <summary>
        /// Searches the Employee objects, while Contains searches the loaded table. Both reflect
        /// the same swap.
        /// </summary>
        public Employee FindById(int aId)
        {
            lock (Lock)
            {
                return Items.FirstOrDefault(e => e.EmployeeId == aId);
            }
        }

        public bool Contains(int aEmpId)
        {
            lock (Lock)
            {
                return _data.FindByemp_id(aEmpId) != null;
            }
        }

        public HashSet<int> GetCoachEmployeeIds()
        {
            using (var conn = ConnectedUser.GetConnection())
            {
                var ids = new DLCoachSearch(conn).GetCoachEmployeeIds();
                // Id 1, the value of ControlPanelId, is always taken out of the returned set.
                ids.Remove(1);
                return ids;
            }
        }

        // WARNING: zet wel _data met fout data. Alleen gebruiken in error handlers, als je niet weet wat er is
        // geUpdate en dus er komt een Concurrency exception uit.
        public void RemoveFromList(int aId)
        {
            try
            {
                lock (Lock)
                {
                    // Works on a copy so that _data stays intact if anything below throws.
                    var copy = (DLEmployee.STEMPDataTable) _data.Copy();
                    DLEmployee.STEMPRow r = copy.FindByemp_id(aId);
                    if (r == null) return; // de medewerker bestaat niet (meer)
                    r.Delete();
                    // Delete followed by AcceptChanges removes the row from the copy entirely,
                    // rather than leaving it marked Deleted.
                    copy.AcceptChanges();
                    _data = copy;
                    Items = copy.Cast<DLEmployee.STEMPRow>().Select(r1 => new Employee(ConnectedUser, r1)).ToList();
                }
            }
            catch (Exception e)
            {
                InsertLoggingError(e, "Employees.RemoveFromList", string.Empty);
                // On failure the error is logged and the whole list is reloaded from the database.
                Refresh();
            }
        }

        /// <summary>
        /// Find the first employee mathing the password and returns it or returns null if its not found
        /// </summary>
        /// <param name="aPwd"></param>
        /// <returns></returns>
        public Employee FindByPassWord(string aPwd, bool aOnlyActive = false)
        {
            lock (Lock)
            {
                // Walks the collection in its enumeration order and returns the first match. When
                // aOnlyActive is false, inactive employees are checked as well.
                foreach (Employee emp in this)
                {
                    if (emp.Active || !aOnlyActive)
                    {
                        if (emp.LoginEmployee(aPwd))
                            return emp;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Find the first employee mathing the password and returns it or returns null if its not found
        /// </summary>
        /// <param name="aPwd"></param>
        /// <returns></returns>
        public Employee FindByPasswordBartender(string aPwd)
        {
            lock (Lock)
            {
                // Stage one is a plain comparison with the last password that worked for this
                // employee, and it needs no key derivation.
                foreach (var emp in Items)
                {
                    // eerst wordt alleen gevonden op en lastpwd veld. 
                    if (emp.Active && emp.AllowBarTender && emp.LastPwdSuccess.Length > 0 &&
                        emp.LastPwdSuccess == aPwd)
                    {
                        return emp;
                    }
                }

                // alle bekende zouten 1 keer pre-encrypten om performance te verbeteren
                Rfc2898DeriveBytes pass = null;

                // Stage two derives a key from the password with each employee's stored salt.
                foreach (var emp in Items)
                {
                    try
                    {
                        if (emp.Active && emp.AllowBarTender)
                        {
                            if (emp.Salt.Length > 0)
                            {
                                if (emp.Password.Length > 0 && aPwd.Length > 0)
                                {
                                    // One derivation object is created for the first employee that
                                    // has a salt and is reused for the ones after it.
                                    if (pass == null)
                                        pass = new Rfc2898DeriveBytes(aPwd, Convert.FromBase64String(emp.Salt), 1000);

                                    // Setting the salt resets the derivation, so GetBytes starts
                                    // over for this employee's salt.
                                    pass.Salt = Convert.FromBase64String(emp.Salt);

                                    // 1000 iterations and 63 bytes, Base64-encoded, form the value
                                    // compared with the stored password.
                                    var x = Convert.ToBase64String(pass.GetBytes(63));

                                    if ((emp.Password == x)
                                        || emp.MaintenanceLogin(aPwd)
                                    )
                                    {
                                        // Remembers the password, so the next call for this
                                        // employee succeeds in stage one.
                                        emp.LastPwdSuccess = aPwd;
                                        return emp;
                                    }
                                }
                            }
                            else
                            {
                                // Employees without a salt are checked through the employee's own
                                // login method.
                                if (emp.LoginEmployee(aPwd))
                                    return emp;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // Try 4 digit logincode
            if (!string.IsNullOrEmpty(aPwd))
            {
                // Stage three applies only to exactly four digits. For example, "0423" parses to
                // 423 and is checked against each active bartender's login code.
                if (aPwd.Length == 4)
                {
                    if (aPwd.All(char.IsDigit))
                    {
                        if (int.TryParse(aPwd, out var code))
                        {
                            // The lock is taken again here, because it was released after stage
                            // two.
                            lock (Lock)
                            {
                                foreach (var emp in Items)
                                {
                                    if (emp.Active && emp.AllowBarTender && emp.VerifyLoginCode(code))
                                        return emp;
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        public Employee FindByBarcode(string aBarcode)
        {
            lock (Lock)
            {
                foreach (Employee emp in Items)
                {
                    // Null and empty barcodes are treated as equal on both sides.
                    if ((emp.Barcode ?? "") == (aBarcode ?? ""))
                        return emp;
                }
            }

            // If no loaded employee matches, the barcode is looked up in the database. A new
            // Employee is built from the id found, and it is not added to Items.
            using (DLEmployeeTableAdapters.STEMPTableAdapter ta = TableAdapters.EmployeeTableAdapter)
            {
                var iEmpId = ta.GetEmpIdByBarcode(aBarcode);
                return (iEmpId == null) ? null : new Employee(ConnectedUser, iEmpId.Value);
            }
        }

        public void UpdateById(int aId, Employee aEmployee)
        {
            try
            {
                lock (Lock)
                {
                    // Replaces the employee's row in a copy. Any existing row with that id is
                    // marked deleted first.
                    var copy = (DLEmployee.STEMPDataTable) _data.Copy();
                    copy.FindByemp_id(aId)?.Delete();
                    var rs = aEmployee._row.RowState;

                    // A deleted or detached employee row is not imported, so the update then just
                    // removes the employee from the list.
                    if (rs != DataRowState.Deleted && rs != DataRowState.Detached)
                        copy.ImportRow(aEmployee._row);

                    // AcceptChanges drops the deleted old row and marks the imported row
                    // Unchanged.
                    copy.AcceptChanges();
                    _data = copy;
                    Items = copy.Cast<DLEmployee.STEMPRow>().Select(r1 => new Employee(ConnectedUser, r1)).ToList();
                }
            }
            catch (Exception e)
            {
                InsertLoggingError(e, "Employees.UpdateById", string.Empty);
                // As in RemoveFromList, a failure is logged and the list is rebuilt from the
                // database.
                Refresh();
            }
        }
    }
}
