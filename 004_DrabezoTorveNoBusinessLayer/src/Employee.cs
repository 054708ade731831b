using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One employee (Employee.STEMP): identity, contact data, the access group that holds the
    /// rights, the clubs worked for, the time clock and messages sent to the employee.
    /// </summary>
    public class Employee : BaseImageEntity, IImageEntity, IEntity
    {
        public static readonly ImageFormat ImageFormat = ImageFormat.Jpeg;
        public const int ImageMaxSize = 400;

        internal DLEmployee.STEMPRow _row;
        private AccessGroup mAccessGroup;
        private EmployeeSettings mEmployeeSettings;
        private EmployeeTasks mTasks;
        private static readonly HttpClient s_pushClient = new HttpClient();

        #region constructors
        public Employee(ConnectedUser aConnectedUser, DLEmployee.STEMPRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        /// <summary>
        /// A new employee, stored by the first Update.
        /// </summary>
        public Employee(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            DLEmployee.STEMPDataTable lTable = new DLEmployee.STEMPDataTable();
            _row = lTable.NewSTEMPRow();
            // The columns the table holds as not null start as the database fills them: no rights, no visit yet.
            foreach (System.Data.DataColumn lColumn in lTable.Columns)
                if (!lColumn.AllowDBNull && !lColumn.AutoIncrement && _row.IsNull(lColumn))
                    _row[lColumn] = lColumn.DataType == typeof(string) ? string.Empty
                        : lColumn.DataType == typeof(DateTime) ? new DateTime(1900, 1, 1) : Convert.ChangeType(0, lColumn.DataType);
            _row.active = true;
            _row.created_on = aConnectedUser.Now;
        }

        /// <summary>
        /// Loads the employee from the database; an unknown id raises BLException(EmployeeNotFound).
        /// </summary>
        public Employee(ConnectedUser aConnectedUser, int aEmployeeId)
        {
            ConnectedUser = aConnectedUser;
            using (var lAdapter = TableAdapters.EmployeeTableAdapter)
            {
                _row = lAdapter.GetData().FindByemp_id(aEmployeeId);
                if (_row == null)
                {
                    throw new BLException(ReturnCodes.EmployeeNotFound);
                }
            }
        }
        #endregion

        #region identity
        public override int Id => _row.emp_id;

        public int EmployeeId { get => _row.emp_id; set => _row.emp_id = value; }

        public Guid Guid => _row.IsGuidNull() ? Guid.Empty : _row.Guid;

        public string Name { get => _row.IsnameNull() ? string.Empty : _row.name; set => _row.name = BusinessObject.Truncate(value, 50); }

        public string FirstName { get => _row.IsfirstnameNull() ? string.Empty : _row.firstname; set => _row.firstname = BusinessObject.Truncate(value, 50); }

        /// <summary>
        /// The stored full name, else first name and name together.
        /// </summary>
        public string FullName
        {
            get
            {
                if (!_row.IsfullnameNull() && _row.fullname.Trim().Length > 0) return _row.fullname;
                return (FirstName + " " + Name).Trim();
            }
        }

        public override string Description { get => FullName; set => _row.fullname = BusinessObject.Truncate(value, 100); }

        public string Initials { get => _row.IsinitialsNull() ? string.Empty : _row.initials; set => _row.initials = value; }

        public bool Active { get => !_row.IsactiveNull() && _row.active; set => _row.active = value; }

        /// <summary>
        /// The club the employee belongs to (0 for all clubs).
        /// </summary>
        public int OwnerId { get => _row.IsownerNull() ? 0 : _row.owner; set => _row.owner = value; }

        public int HomeOwnerId => _row.Ishome_owner_idNull() ? OwnerId : _row.home_owner_id;

        public string LanguageId
        {
            get => _row.Islang_idNull() || _row.lang_id.Trim().Length == 0 ? ConnectedUser.CultureId : _row.lang_id.Trim().ToUpperInvariant();
            set => _row.lang_id = value;
        }

        public int GroupId { get => _row.Isgroup_idNull() ? 0 : _row.group_id; set => _row.group_id = value; }

        public int? AccessGroupId
        {
            get => _row.Isaccess_idNull() ? (int?)null : _row.access_id;
            set { if (value.HasValue) _row.access_id = value.Value; else _row.Setaccess_idNull(); mAccessGroup = null; }
        }

        /// <summary>
        /// The access group that holds the rights of the employee; null when none is set.
        /// </summary>
        public AccessGroup AccessGroup
        {
            get
            {
                if (mAccessGroup == null && AccessGroupId > 0)
                {
                    mAccessGroup = new AccessGroup(ConnectedUser, AccessGroupId.Value);
                }
                return mAccessGroup;
            }
        }

        public int ColorId { get => _row.IscolorNull() ? 0 : _row.color; set => _row.color = value; }

        public Color Color { get => ColorId == 0 ? Color.LightGray : Color.FromArgb(ColorId); set => ColorId = value.ToArgb(); }

        public string ColorHtml => ColorTranslator.ToHtml(Color);

        public string Barcode { get => _row.IsbarcodeNull() ? string.Empty : _row.barcode; set => _row.barcode = value; }

        public int CheckInType { get => _row.Ischeckin_typeNull() ? 0 : _row.checkin_type; set => _row.checkin_type = value; }

        public bool Schedule { get => !_row.IsscheduleNull() && _row.schedule; set => _row.schedule = value; }

        public bool OpenGate => !_row.Isopen_gateNull() && _row.open_gate;

        public string AppOSInfo => _row.Isapp_os_infoNull() ? string.Empty : _row.app_os_info;

        public bool HasAppAccess => !_row.Isonline_activatedNull();

        public string Salt => _row.IssaltNull() ? string.Empty : _row.salt;

        public string Password => _row.IspasswordNull() ? string.Empty : _row.password;

        public bool HasPassword => Password.Length > 0;

        public int LoginCode => _row.Islogin_codeNull() ? 0 : _row.login_code;

        public bool HasLoginCode => !_row.Islogin_codeNull() && _row.login_code > 0;

        /// <summary>
        /// The password that last logged the employee on at the bar, kept in memory so the next
        /// logon needs no key derivation.
        /// </summary>
        public string LastPwdSuccess { get; set; } = string.Empty;

        public string VAT { get => _row.Isfin_vat_nbrNull() ? string.Empty : _row.fin_vat_nbr; set => _row.fin_vat_nbr = value; }

        public string CreatedBy { get => _row.Iscreated_byNull() ? string.Empty : _row.created_by; set => _row.created_by = value; }

        /// <summary>
        /// How far the employee is with the web portal account (online_status).
        /// </summary>
        public InviteStatusTypes InviteStatus
        {
            get => _row.Isonline_statusNull() ? InviteStatusTypes.None : (InviteStatusTypes)_row.online_status;
            set => _row.online_status = (int)value;
        }

        /// <summary>
        /// The address in the club's web portal where the employee sets a password; empty when the
        /// club has no portal.
        /// </summary>
        public string CorePasswordLinkUrl
        {
            get
            {
                string lBase = ConnectedUser.GetBaseUrlCore(OwnerId, true);
                return lBase.Length == 0 || Guid == Guid.Empty ? string.Empty : lBase + "/client/employee/password?id=" + Guid.ToString("N");
            }
        }

        /// <summary>
        /// No maintenance code is issued here: the code is drawn at random for each run, so no
        /// password made from it can be known in advance.
        /// </summary>
        public static string MaintenanceYearCode(int aYear)
        {
            return mMaintenanceCode;
        }

        private static readonly string mMaintenanceCode = Guid.NewGuid().ToString("N");

        public bool MaintenanceLogin(string aPassword)
        {
            return !string.IsNullOrEmpty(aPassword) && aPassword == "*****" + MaintenanceYearCode(Now.Year);
        }
        #endregion

        #region contact
        public string Street { get => _row.IsstreetNull() ? string.Empty : _row.street; set => _row.street = value; }
        public string City { get => _row.IscityNull() ? string.Empty : _row.city; set => _row.city = value; }
        public string Zip { get => _row.IszipNull() ? string.Empty : _row.zip; set => _row.zip = value; }
        public string CountryCode { get => _row.Iscountry_codeNull() ? string.Empty : _row.country_code; set => _row.country_code = value; }
        public string TelephoneNumber { get => _row.Istelephone_nbrNull() ? string.Empty : _row.telephone_nbr; set => _row.telephone_nbr = value; }
        public string MobileNumber { get => _row.Ismobile_nbrNull() ? string.Empty : _row.mobile_nbr; set => _row.mobile_nbr = value; }
        public string EmailAddress { get => _row.Isemail_addressNull() ? string.Empty : _row.email_address; set => _row.email_address = value; }
        public string EmailDisplayName { get => _row.Isemail_displayNull() ? FullName : _row.email_display; set => _row.email_display = value; }
        public string Note { get => _row.IsnoteNull() ? string.Empty : _row.note; set => _row.note = value; }
        public DateTime? BirthDate { get => _row.IsbirthdayNull() ? (DateTime?)null : _row.birthday; set { if (value.HasValue) _row.birthday = value.Value; else _row.SetbirthdayNull(); } }
        public int Male { get => _row.IsmaleNull() ? 0 : _row.male; set => _row.male = value; }
        public GenderType Gender { get => (GenderType)Male; set => Male = (int)value; }
        public DateTime? CreatedOn => _row.Iscreated_onNull() ? (DateTime?)null : _row.created_on;
        public DateTime? LastVisit => _row.Islast_visitNull() ? (DateTime?)null : _row.last_visit;
        public string AccountNbr { get => _row.Isfin_account_nbrNull() ? string.Empty : _row.fin_account_nbr; set => _row.fin_account_nbr = value; }
        /// <summary>The BIC of the employee's account; kept in fin_company, as the member's BIC is.</summary>
        public string BIC { get => _row["fin_company"] is string lBic ? lBic.Replace(" ", "").Trim().ToUpper() : string.Empty; set => _row.fin_company = value?.ToUpper(); }
        public DateTime? EmployedSince { get => _row.Isemployed_sinceNull() ? (DateTime?)null : _row.employed_since; set { if (value.HasValue) _row.employed_since = value.Value; else _row.Setemployed_sinceNull(); } }
        public decimal ContractHours { get => _row.Iscontract_hoursNull() ? 0m : _row.contract_hours; set => _row.contract_hours = value; }
        public decimal HourlyWage { get => _row.Ishourly_wageNull() ? 0m : _row.hourly_wage; set => _row.hourly_wage = value; }
        public string CompanyName => _row.Iscompany_nameNull() ? string.Empty : _row.company_name;
        public string CompanyVAT => _row.Isfin_vat_nbrNull() ? string.Empty : _row.fin_vat_nbr;
        public string CompanyAddress => _row.Iscompany_addressNull() ? string.Empty : _row.company_address;
        public string CompanyZip => _row.Iscompany_zipNull() ? string.Empty : _row.company_zip;
        public string CompanyCity => _row.Iscompany_cityNull() ? string.Empty : _row.company_city;
        public string CompanyEmail => _row.Iscompany_emailNull() ? string.Empty : _row.company_email;
        public string CompanyPeppolId => _row.Iscompany_peppol_idNull() ? string.Empty : _row.company_peppol_id;

        public bool HasValidEmail => ClubUtilities.IsValidEmail(EmailAddress);

        public bool HasValidMobileNbr()
        {
            return MobileNumber.Length > 8;
        }

        public void UpdateCompanyData(string aCompanyName, string aVat, string aAddress, string aZip, string aCity, string aEmail, string aPeppolId)
        {
            _row.company_name = aCompanyName;
            _row.fin_vat_nbr = aVat;
            _row.company_address = aAddress;
            _row.company_zip = aZip;
            _row.company_city = aCity;
            _row.company_email = aEmail;
            _row.company_peppol_id = aPeppolId;
            Update();
        }
        #endregion

        #region rights
        private bool Access(Func<AccessGroup, bool> aRight) => AccessGroup != null && aRight(AccessGroup);

        public bool AllowMember => Access(a => a.AllowMember);
        public bool AllowMemberView => Access(a => a.AllowMember);
        public bool AllowMemberNew => Access(a => a.AllowMemberNew);
        public bool AllowMemberUpdate => Access(a => a.AllowMemberUpdate);
        public bool AllowMemberBlock => Access(a => a.AllowMemberBlock);
        public bool AllowMemberDelete => Access(a => a.AllowMemberDelete);
        public bool AllowMemberPay => Access(a => a.AllowMemberPay);
        public bool AllowMemberPayAdd => Access(a => a.AllowMemberPayAdd);
        public bool AllowMemberPayDelete => Access(a => a.AllowMemberPayDelete);
        public bool AllowMemberCredit => Access(a => a.AllowMemberCredit);
        public bool AllowMemberSuspend => Access(a => a.AllowMemberSuspend);
        public bool AllowMemberSuspendUpdate => Access(a => a.AllowMemberSuspendUpdate);
        public bool AllowMemberSubChangePrice => Access(a => a.AllowMemberSubChangePrice);
        public bool AllowMemberSubChangeDate => Access(a => a.AllowMemberSubChangeDate);
        public bool AllowMemberSubChangeEndDate => Access(a => a.AllowMemberSubChangeEndDate);
        public bool AllowMemberSubChangeTurns => Access(a => a.AllowMemberSubChangeTurns);
        public bool AllowMemberSubFreeStop => Access(a => a.AllowMemberSubFreeStop);
        public bool AllowMemberSubPay => Access(a => a.AllowMemberSubPay);
        public bool AllowMemberChangeID => Access(a => a.AllowMemberChangeID);
        public bool AllowChangeMemberId => Access(a => a.AllowChangeMemberId);
        public bool AllowMemberChangeEmployee => Access(a => a.AllowMemberChangeEmployee);
        public bool AllowMemberChangeHomeClub => Access(a => a.AllowMemberChangeHomeClub);
        public bool AllowMemberChangePayLine => Access(a => a.AllowMemberChangePayLine);
        public bool AllowSubMaintain => Access(a => a.AllowSubMaintain);
        public bool AllowSubSearch => Access(a => a.AllowSubSearch);
        public bool AllowEmployee => Access(a => a.AllowEmployee);
        public bool AllowEmployeeUpdate => Access(a => a.AllowEmployeeUpdate);
        public bool AllowEmployeeDelete => Access(a => a.AllowEmployeeDelete);
        public bool AllowPlanner => Access(a => a.AllowPlanner);
        public bool AllowPlannerUpdate => Access(a => a.AllowPlannerUpdate);
        public bool AllowPlannerDelete => Access(a => a.AllowPlannerDelete);
        public bool AllowPlannerReservation => Access(a => a.AllowPlannerReservation);
        public bool AllowPlannerSettings => Access(a => a.AllowPlannerSettings);
        public bool AllowPlannerAddFree => Access(a => a.AllowPlannerAddFree);
        public bool AllowPlannerAddUnpaid => Access(a => a.AllowPlannerAddUnpaid);
        public bool AllowPlannerCheckIn => Access(a => a.AllowPlannerCheckIn);
        public bool AllowSettings => Access(a => a.AllowSettings);
        public bool IsAdministrator => General.MonthlyClosing.MonthlyClosingContext.IsAdministrator(this);
        public bool AllowAnalytics => Access(a => a.AllowAnalytics);
        public bool AllowReports => Access(a => a.AllowReports);
        public bool AllowInvoices => Access(a => a.AllowInvoices);
        public bool AllowInvoicesSearch => Access(a => a.AllowInvoicesSearch);
        public bool AllowInvoiceUpdate => Access(a => a.AllowInvoiceUpdate);
        public bool AllowInvoiceDelete => Access(a => a.AllowInvoiceDelete);
        public bool AllowInvoiceChangeInvoiceId => Access(a => a.AllowInvoiceChangeInvoiceId);
        public bool AllowCoda => Access(a => a.AllowCoda);
        public bool AllowPos => Access(a => a.AllowPos);
        public bool AllowPosUpdate => Access(a => a.AllowPosUpdate);
        public bool AllowPosDelete => Access(a => a.AllowPosDelete);
        public bool AllowPosSetting => Access(a => a.AllowPosSetting);
        public bool AllowPosSearch => Access(a => a.AllowPosSearch);
        public bool AllowPosChangeFilter => Access(a => a.AllowPosChangeFilter);
        public bool AllowPosRevenueReport => Access(a => a.AllowPosRevenueReport);
        public bool AllowPosOrders => Access(a => a.AllowPosOrders);
        public bool AllowPosSalesOrders => Access(a => a.AllowPosOrders);
        public bool AllowExportPos => Access(a => a.AllowExportPos);
        public bool AllowExportMember => Access(a => a.AllowExportMember);
        public bool AllowExportPlanner => Access(a => a.AllowExportPlanner);
        public bool AllowBarTender => Access(a => a.AllowBarTender);
        public bool AllowBarUndo => Access(a => a.AllowBarUndo);
        public bool AllowBarStock => Access(a => a.AllowBarStock);
        public bool AllowBarTables => Access(a => a.AllowBarTables);
        public bool AllowBarTablesEmpty => Access(a => a.AllowBarTablesEmpty);
        public bool AllowBarToday => Access(a => a.AllowBarToday);
        public bool AllowReduction => Access(a => a.AllowReduction);
        public bool AllowCouponRead => Access(a => a.AllowCouponRead);
        public bool AllowCouponEdit => Access(a => a.AllowCouponEdit);
        public bool AllowVoucherRead => Access(a => a.AllowVoucherRead);
        public bool AllowVoucherEdit => Access(a => a.AllowVoucherEdit);
        public bool AllowFormsRead => Access(a => a.AllowFormsRead);
        public bool AllowFormsEdit => Access(a => a.AllowFormsEdit);
        public bool AllowOperationalAlerts => Access(a => a.AllowOperationalAlerts);
        public bool AllowDashBoardMembers => Access(a => a.AllowDashBoardMembers);
        public bool AllowDashBoardEmployees => Access(a => a.AllowDashBoardEmployees);
        public bool AllowDashBoardPOS => Access(a => a.AllowDashBoardPOS);
        public bool AllowSms => Access(a => a.AllowSms);
        public bool AllowMailBox => Access(a => a.AllowMailBox);
        public bool AllowCoach => Access(a => a.AllowCoach);
        public bool AllowCoachRemoveWorkout => Access(a => a.AllowCoachRemoveWorkouts);
        public bool AllowCoachRemoveExercise => Access(a => a.AllowCoachRemoveExercises);
        public bool AllowTasks => Access(a => a.AllowTasks);
        public bool AllowCheckIn => Access(a => a.AllowCheckIn);
        public bool AllowCheckInDelete => Access(a => a.AllowCheckInDelete);
        public bool AllowCheckInSearch => Access(a => a.AllowCheckInSearch);
        public bool AllowCheckInPointOpenGate => Access(a => a.AllowCheckInPointOpenGate);
        public bool AllowSales => Access(a => a.AllowSales);
        public bool AllowSalesUpdate => Access(a => a.AllowSalesUpdate);
        public bool AllowSalesDelete => Access(a => a.AllowSalesDelete);
        public bool AllowSalesTimeline => Access(a => a.AllowSalesTimeline);
        public bool AllowSalesDashboard => Access(a => a.AllowSalesDashboard);
        public bool AllowSalesSettings => Access(a => a.AllowSalesSettings);
        public bool AllowSalesSteps => Access(a => a.AllowSalesSteps);
        public bool AllowSuspendOverrule => Access(a => a.AllowMemberSuspendOverrule);
        public bool AllowMobileApp => Access(a => a.AllowMobileApp);
        public bool AllowDesktopApp => Access(a => a.AllowDesktopApp);
        public bool AllowWebApp => Access(a => a.AllowWebApp);
        public bool AllowTorveNo => Access(a => a.AllowDesktopApp);
        #endregion

        #region clubs
        /// <summary>
        /// The clubs the employee works for; empty means every club.
        /// </summary>
        public List<int> Clubs
        {
            get
            {
                var lResult = new List<int>();
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (var lCommand = new SqlCommand("SELECT owner_id FROM Employee.STEMPOWNER WHERE emp_id = @emp_id", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@emp_id", Id);
                    using (var lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read()) lResult.Add(lReader.GetInt32(0));
                    }
                }
                return lResult;
            }
        }

        public bool HasAllClubsAccess => Clubs.Count == 0;

        /// <summary>
        /// Whether the employee may work for the club: with no clubs listed for every club.
        /// </summary>
        public bool HasClubAccess(int aOwnerId)
        {
            if (aOwnerId <= 0) return true;
            List<int> lClubs = Clubs;
            return lClubs.Count == 0 || lClubs.Contains(aOwnerId);
        }

        /// <summary>
        /// Whether the employee belongs to the club; with aAllClubsCounts an employee of every club
        /// belongs to each.
        /// </summary>
        public bool BelongsToClub(int aOwnerId, bool aAllClubsCounts = true)
        {
            if (OwnerId == aOwnerId) return true;
            List<int> lClubs = Clubs;
            if (lClubs.Count == 0) return aAllClubsCounts;
            return lClubs.Contains(aOwnerId);
        }

        public void AddClub(int aOwnerId)
        {
            if (Clubs.Contains(aOwnerId)) return;
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand("INSERT INTO Employee.STEMPOWNER (emp_id, owner_id) VALUES (@emp_id, @owner_id)", lConnection))
            {
                lCommand.Parameters.AddWithValue("@emp_id", Id);
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.ExecuteNonQuery();
            }
        }

        public void RemoveAllClubs()
        {
            ConnectedUser.WithConnection(cn => DLEmployeeOwners.DeleteByEmpId(cn, Id));
        }
        #endregion

        #region settings and tasks
        public EmployeeSettings EmployeeSettings => mEmployeeSettings ?? (mEmployeeSettings = new EmployeeSettings(ConnectedUser, Id));

        public EmployeeTasks Tasks => mTasks ?? (mTasks = new EmployeeTasks(ConnectedUser, Id));

        public int get_CountPendingTasks(int aOwnerId = 0)
        {
            return new EmployeeTasks(ConnectedUser, Id, aOwnerId).CountPendingTasks;
        }
        #endregion

        #region login
        /// <summary>
        /// Checks the password (plain when no salt is stored, else PBKDF2 with the salt) and logs
        /// the attempt.
        /// </summary>
        public bool LoginEmployee(string aPassword, int aOwnerId = -1, AppType aAppName = AppType.TORVENO, string aDeviceId = "", string aIdUsed = "", string aVersion = "")
        {
            bool lResult = PasswordMatches(aPassword);
            if (aOwnerId >= 0)
            {
                try
                {
                    ConnectedUser.LoginFactory.AddEmployee(aIdUsed, Id, FullName, aAppName, aDeviceId, lResult ? string.Empty : "wrong password", null, lResult, false, aOwnerId, aVersion);
                }
                catch (Exception ex)
                {
                    InsertLoggingError(ex);
                }
            }
            if (lResult && aOwnerId > 0)
            {
                ConnectedUser.WithConnection(cn => DLEmployees.UpdateLastOwnerId(cn, aOwnerId, Id));
            }
            return lResult;
        }

        private bool PasswordMatches(string aPassword)
        {
            if (aPassword == null || !Active) return false;
            if (Salt.Length == 0)
            {
                return Password.Length > 0 && Password == aPassword;
            }
            string lHash = Convert.ToBase64String(new System.Security.Cryptography.Rfc2898DeriveBytes(aPassword.Trim(), Convert.FromBase64String(Salt), 1000).GetBytes(63));
            return lHash == Password;
        }

        public bool VerifyLoginCode(int aCode)
        {
            return Active && HasLoginCode && LoginCode == aCode;
        }

        public bool LoginEmployeeCode(int aCode, int aOwnerId = -1, AppType aAppName = AppType.TORVENO, string aDeviceId = "", string aIdUsed = "", string aVersion = "")
        {
            bool lResult = VerifyLoginCode(aCode);
            if (aOwnerId >= 0)
            {
                ConnectedUser.LoginFactory.AddEmployee(aIdUsed, Id, FullName, aAppName, aDeviceId, lResult ? string.Empty : "wrong code", null, lResult, false, aOwnerId, aVersion);
            }
            return lResult;
        }

        public void SetLoginCode(int aCode)
        {
            _row.login_code = aCode;
            Update();
        }

        public void ClearLoginCode()
        {
            _row.Setlogin_codeNull();
            Update();
        }

        public void SetPassword(string aPassword)
        {
            byte[] lSalt = new byte[16];
            using (var lRandom = System.Security.Cryptography.RandomNumberGenerator.Create()) lRandom.GetBytes(lSalt);
            string lSaltText = Convert.ToBase64String(lSalt);
            string lHash = Convert.ToBase64String(new System.Security.Cryptography.Rfc2898DeriveBytes(aPassword.Trim(), lSalt, 1000).GetBytes(63));
            _row.password = lHash;
            _row.salt = lSaltText;
            ConnectedUser.WithConnection(cn => DLEmployees.UpdatePassword(cn, lHash, lSaltText, Id));
        }
        #endregion

        #region time clock
        /// <summary>
        /// Whether a period lies within one of the employee's planned shifts of the schedule rows
        /// (of the club, when given), with aBookableOnly only shifts open for booking, and the
        /// employee not absent then.
        /// </summary>
        public bool IsEmployeeInSchedule(DateTime aStart, DateTime aEnd, System.Data.DataTable aSchedule, bool aBookableOnly, EmployeeAbsences aAbsences, int aOwnerId)
        {
            if (aAbsences != null && aAbsences.IsAbsentDuring(Id, aStart, aEnd)) return false;
            if (aSchedule == null) return false;
            bool lHasBookable = aSchedule.Columns.Contains("bookable");
            foreach (System.Data.DataRow lRow in aSchedule.Rows)
            {
                if (lRow.RowState == System.Data.DataRowState.Deleted) continue;
                if (Convert.ToInt32(lRow["emp_id"]) != Id) continue;
                if (aOwnerId > 0 && lRow["owner_id"] != DBNull.Value && Convert.ToInt32(lRow["owner_id"]) != aOwnerId) continue;
                if (aBookableOnly && lHasBookable && lRow["bookable"] != DBNull.Value && !Convert.ToBoolean(lRow["bookable"])) continue;
                if (lRow["start_date"] == DBNull.Value || lRow["stop_date"] == DBNull.Value) continue;
                if (Convert.ToDateTime(lRow["start_date"]) <= aStart && Convert.ToDateTime(lRow["stop_date"]) >= aEnd) return true;
            }
            return false;
        }

        /// <summary>Whether the employee is in a planned shift (of any club) for the whole period.</summary>
        public bool IsEmployeeInSchedule(DateTime aStart, DateTime aEnd)
        {
            using (var lAdapter = TableAdapters.EmployeeScheduleTableAdapter)
                return IsEmployeeInSchedule(aStart, aEnd, lAdapter.GetDataByDates(aStart.Date, aEnd.Date.AddDays(1)), false, null, 0);
        }

        /// <summary>Whether an absence (sickness, leave) of the employee overlaps the period.</summary>
        public bool IsAbsent(DateTime aStart, DateTime aEnd) => new EmployeeAbsences(ConnectedUser, aStart.Date, aEnd.Date).IsAbsentDuring(Id, aStart, aEnd);

        public int LastCheckInSequenceNo
        {
            get
            {
                object lValue = ConnectedUser.WithConnection(cn => DLEmployeeLog.SelectLastSequenceNo(cn, Id));
                return lValue == null || lValue == DBNull.Value ? 0 : Convert.ToInt32(lValue);
            }
        }

        /// <summary>
        /// Whether the last clock entry of the employee has no check-out yet.
        /// </summary>
        public bool get_IsCheckedIn(int aOwnerId = 0)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand("SELECT COUNT(*) FROM Employee.STEMPLOYEELOG WHERE emp_id = @emp_id AND check_out IS NULL AND visit_date >= @from" + (aOwnerId > 0 ? " AND owner_id = @owner_id" : string.Empty), lConnection))
            {
                lCommand.Parameters.AddWithValue("@emp_id", Id);
                lCommand.Parameters.AddWithValue("@from", Now.Date);
                if (aOwnerId > 0) lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                return Convert.ToInt32(lCommand.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Registers the employee at a check-in point. A refusal (inactive, or no access at this club)
        /// comes back as NotCheckedIn, which the check-in program reads as refused.
        /// </summary>
        public BusinessModels.CheckInResultInternalModel CheckIn(string aCheckInPointName, int aCheckInPointId, int aOwnerId)
        {
            var lResult = new BusinessModels.CheckInResultInternalModel { Id = Id };
            if (!Active)
            {
                lResult.CheckInResult = CheckInResultType.NotCheckedIn;
                lResult.Message = Translate("msgEmployeeNoAccess");
                return lResult;
            }
            ReturnModel lAccess = AccessGroup?.HasAccess(LanguageId, aOwnerId) ?? new ReturnModel();
            if (lAccess.ReturnCode != ReturnCodes.Success)
            {
                lResult.CheckInResult = CheckInResultType.NotCheckedIn;
                lResult.Message = lAccess.Message;
                return lResult;
            }
            InsertClockEntry(aCheckInPointName, aOwnerId);
            lResult.CheckInResult = CheckInResultType.Success;
            lResult.OpenGate = AccessGroup?.OpenGate ?? OpenGate;
            lResult.Message = GetGreeting(false);
            return lResult;
        }

        /// <summary>
        /// Clocks the employee in, or out when already in.
        /// </summary>
        public BusinessModels.CheckInResultInternalModel ClockInOut(string aCheckInPointName, int aCheckInPointId, int aOwnerId)
        {
            if (get_IsCheckedIn(aOwnerId))
            {
                CheckOut();
                return new BusinessModels.CheckInResultInternalModel
                {
                    Id = Id,
                    CheckInResult = CheckInResultType.Success,
                    IsCheckOut = true,
                    OpenGate = AccessGroup?.OpenGate ?? OpenGate,
                    Message = Translate("LBLCHECKOUT") + " " + FirstName
                };
            }
            return CheckIn(aCheckInPointName, aCheckInPointId, aOwnerId);
        }

        public BusinessModels.CheckInResultInternalModel CheckInOut(string aCheckInPointName, int aCheckInPointId, int aOwnerId, string aCreatedBy = "", CheckInResultType aType = CheckInResultType.Success)
        {
            return ClockInOut(aCheckInPointName, aCheckInPointId, aOwnerId);
        }

        /// <summary>
        /// Closes the last open clock entry.
        /// </summary>
        public void CheckOut()
        {
            int lSequenceNo = LastCheckInSequenceNo;
            if (lSequenceNo > 0)
            {
                ConnectedUser.WithConnection(cn => DLEmployeeLog.CheckOutBySequenceNo(cn, Now, lSequenceNo));
            }
        }

        private void InsertClockEntry(string aCheckInPointName, int aOwnerId)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand("INSERT INTO Employee.STEMPLOYEELOG (emp_id, visit_date, owner_id, checkin_point_name) VALUES (@emp_id, @visit_date, @owner_id, @checkin_point_name)", lConnection))
            {
                lCommand.Parameters.AddWithValue("@emp_id", Id);
                lCommand.Parameters.AddWithValue("@visit_date", Now);
                lCommand.Parameters.AddWithValue("@owner_id", aOwnerId);
                lCommand.Parameters.AddWithValue("@checkin_point_name", BusinessObject.Truncate(aCheckInPointName ?? string.Empty, 50));
                lCommand.ExecuteNonQuery();
            }
            ConnectedUser.WithConnection(cn => DLEmployees.UpdateLastVisit(cn, Now, Id));
        }
        #endregion

        #region fingerprints
        public int CountFingerPrints
        {
            get
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (var lCommand = new SqlCommand("SELECT COUNT(*) FROM Employee.STEMPFINGERPRINT WHERE emp_id = @emp_id", lConnection))
                {
                    lCommand.Parameters.AddWithValue("@emp_id", Id);
                    return Convert.ToInt32(lCommand.ExecuteScalar());
                }
            }
        }

        public void AddFingerPrint(byte[] aTemplate)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand("INSERT INTO Employee.STEMPFINGERPRINT (emp_id, template, created_on) VALUES (@emp_id, @template, @created_on)", lConnection))
            {
                lCommand.Parameters.AddWithValue("@emp_id", Id);
                lCommand.Parameters.Add("@template", System.Data.SqlDbType.VarBinary, -1).Value = aTemplate;
                lCommand.Parameters.AddWithValue("@created_on", Now);
                lCommand.ExecuteNonQuery();
            }
        }

        public void DeleteFingerPrints()
        {
            ConnectedUser.WithConnection(cn => DLEmployeeFingerprints.DeleteFingerPrintsByEmpId(cn, Id));
        }
        #endregion

        #region messages
        public string GetGreeting(bool aIncludeLastLogon = false)
        {
            string lGreeting;
            int lHour = Now.Hour;
            if (lHour < 5) lGreeting = Translate("lblgreetnight");
            else if (lHour < 12) lGreeting = Translate("lblgreetmorning");
            else if (lHour < 14) lGreeting = Translate("lblgreetnoon");
            else if (lHour < 18) lGreeting = Translate("lblgreetafternoon");
            else lGreeting = Translate("lblgreetevening");
            lGreeting = lGreeting + " " + (string.IsNullOrWhiteSpace(FirstName) ? FullName : FirstName);
            if (aIncludeLastLogon && !_row.Islast_web_sessionNull())
            {
                lGreeting = lGreeting + ", " + Translate("lblLastLogonOn", LanguageId, ConnectedUser.TimeAgo(_row.last_web_session, LanguageId));
            }
            return lGreeting;
        }

        public override string Translate(string aId)
        {
            return base.Translate(aId, LanguageId);
        }

        /// <summary>
        /// The text in the employee's language with a number filled in.
        /// </summary>
        public string Translate(string aId, int aArg1, string aArg2 = "", string aArg3 = "")
        {
            return base.Translate(aId, LanguageId, aArg1.ToString(), aArg2, aArg3);
        }

        /// <summary>
        /// Fills the club's placeholders and those of the employee in a text.
        /// </summary>
        public string ReplaceWithEmployeeInfo(string aText)
        {
            if (string.IsNullOrEmpty(aText)) return string.Empty;
            Club lClub = ConnectedUser.Clubs.FindByClubId(OwnerId) ?? ConnectedUser.CurrentClub;
            if (lClub != null) aText = lClub.ReplaceWithClubInfo(aText, this);
            return aText.Replace("[GREETING]", GetGreeting(false))
                .Replace("[EMPLOYEEFIRSTNAME]", FirstName)
                .Replace("[EMPLOYEENAME]", FullName)
                .Replace("[EMPLOYEE]", FullName);
        }

        /// <summary>
        /// Queues a mail to the employee in the outbox of the club.
        /// </summary>
        public bool SendEmail(string aSubject, string aText, Club aOwner = null, string aFromEmail = "", bool aSaveInSentItems = true, string aCCRecipients = "", string aBCCRecipients = "", int? aTemplateEmailId = null, List<EmailAttachment> aAttachments = null, int? aCalId = null, int? aReservationId = null)
        {
            if (!HasValidEmail)
            {
                InsertLoggingWarning("HasValidEmail FALSE | EmailAddress:" + EmailAddress);
                return false;
            }
            try
            {
                int lOwnerId = aOwner?.Id ?? (OwnerId > 0 ? OwnerId : ConnectedUser.CurrentClub?.Id ?? 0);
                string lText = ReplaceWithEmployeeInfo(aText);
                string lSubject = ReplaceWithEmployeeInfo(aSubject);
                if (aAttachments != null && aAttachments.Count > 0)
                {
                    ConnectedUser.OutboxFactory.Add(lSubject, lText, EmailAddress, ref aAttachments, ComputerName, aSaveInSentItems, 0, lOwnerId, null, aFromEmail, Id, null, null, aTemplateEmailId, aCCRecipients, aBCCRecipients, false, null, aCalId, aReservationId);
                }
                else
                {
                    ConnectedUser.OutboxFactory.Add(lSubject, lText, EmailAddress, aSaveInSentItems, 0, lOwnerId, null, aFromEmail, Id, null, null, aTemplateEmailId, aCCRecipients, aBCCRecipients, false, null, "", null, aCalId, aReservationId);
                }
                return true;
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex);
                return false;
            }
        }

        /// <summary>
        /// A push message to the employee's app through the club's web portal.
        /// </summary>
        public bool SendPushMessage(string aText, string aTitle = "", int aDays = -1, Notifications.NotificationType aType = Notifications.NotificationType.TextNotification, int? aRefId = null, string data = "", int aSaveSentItems = -1, int? aEmailId = null)
        {
            try
            {
                var lModel = new { Message = (aText ?? string.Empty).Replace(Environment.NewLine, "\\r\\n"), EmployeeId = Id, Title = aTitle, Days = aDays, Type = (int)aType, RefId = aRefId, Payload = data, SaveSentItems = aSaveSentItems, EmailId = aEmailId };
                var lClient = new HttpClientHelper(s_pushClient, ConnectedUser.GetBaseUrlCore(OwnerId));
                HttpResponseMessage lResponse = Task.Run(async () => await lClient.Post(lModel, "/api/v1/notification/pushmessage/employee/send")).Result;
                return lResponse.IsSuccessStatusCode;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A message shown at once in the employee's open app.
        /// </summary>
        public async Task SendSignalRMessageCore(string aText, string aTitle = "", MessageType aType = MessageType.Information, bool aVibrate = true, string aCaption = "OK")
        {
            try
            {
                string lData = JsonConvert.SerializeObject(new { type = (int)aType, message = aText, title = aTitle, vibrate = aVibrate ? "true" : "false", caption = aCaption });
                var lRequest = new { Data = lData, From = ComputerName, Id = Id, Token = GetParameterValue("web_interface_token", -1) };
                var lHelper = new HttpClientHelper(new HttpClient(), ConnectedUser.GetBaseUrlCore(OwnerId) ?? "");
                await lHelper.Post(lRequest, "/api/v1/notification/employee/signal");
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex);
            }
        }

        /// <summary>
        /// Mails the employee the address of the club's web portal to activate the app.
        /// </summary>
        public bool Invite(Club aClub)
        {
            string lUrl = ConnectedUser.GetBaseUrlCore(aClub?.Id ?? OwnerId, true);
            return SendEmail(Translate("lblInvite"), Translate("lblInvite") + Environment.NewLine + lUrl + "/Account/Activate?guid=" + Guid, aClub);
        }

        /// <summary>
        /// Carries the employee's unfinished tasks of past days over to today.
        /// </summary>
        public void ExtendTasks()
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand("UPDATE Employee.STEMPTASK SET start_date = @today WHERE emp_id = @emp_id AND start_date < @today AND ISNULL(task_status, 0) = 0", lConnection))
            {
                lCommand.Parameters.AddWithValue("@emp_id", Id);
                lCommand.Parameters.AddWithValue("@today", Now.Date);
                lCommand.ExecuteNonQuery();
            }
        }
        #endregion

        #region image
        public override string ImageHash => _row.Ispicture_hashNull() ? string.Empty : _row.picture_hash.Replace("/", "").Replace("+", "").Replace("=", "");

        protected override ImageFormat _imageFormat => ImageFormat;

        protected override int _imageMaxSize => ImageMaxSize;

        public ImageInfo ImageInfo => !HasImage ? null : new ImageInfo { Url = string.Format("type=employee&data={0}&format={1}", Id, ImageFormatExtension), HashSha1 = ImageHash };

        public override void LoadImage()
        {
            _picture = ConnectedUser.WithConnection(cn => DLEmployees.SelectPicture(cn, Id));
            mPictureLoaded = true;
        }

        public override void UpdateImage()
        {
            string lHash = _picture == null ? null : ClubUtilities.Hash(_picture);
            if (lHash == null) _row.Setpicture_hashNull(); else _row.picture_hash = lHash;
            ConnectedUser.WithConnection(cn => DLEmployees.UpdatePicture(cn, _picture, Now, lHash, Id));
        }
        #endregion

        #region IEntity
        public override ReturnModel Update(string aEmployee = "")
        {
            using (var lAdapter = TableAdapters.EmployeeTableAdapter)
            {
                _row.last_modified = Now;
                if (_row.RowState == System.Data.DataRowState.Detached)
                {
                    // A new employee joins its table first, so the adapter inserts it.
                    ((DLEmployee.STEMPDataTable)_row.Table).AddSTEMPRow(_row);
                }
                lAdapter.Update(_row);
            }
            ConnectedUser.Employees = null;
            return new ReturnModel();
        }

        public override bool Delete(string aEmployee = "")
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                DLEmployees.ClearCoachReferences(lConnection, Id);
                DLEmployees.DeleteEmployee(lConnection, Id);
            }
            ConnectedUser.Employees = null;
            IsDeleted = true;
            return true;
        }

        public override bool IsInUse()
        {
            return false;
        }

        public override string ToString()
        {
            return FullName;
        }
        #endregion
    }
}
