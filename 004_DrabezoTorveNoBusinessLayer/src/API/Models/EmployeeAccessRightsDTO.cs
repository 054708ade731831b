/*
 * Carries an employee's permission flags as a flat set of booleans, filled in one step from an
 * Employee. The copying constructor reads each flag from the Employee property of the same name.
 * It copies nothing when the employee has an access group id but no loaded access group, and then
 * every flag stays false. The parameterless constructor also leaves every flag false, so callers
 * that build the object themselves must set each right they want to grant. No flag depends on
 * another inside this type.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    /// <summary>
    /// Each property is an independent read-write boolean and the type holds no logic beyond the
    /// copying constructor, so no rule linking one right to another is enforced here.
    /// </summary>
    public class EmployeeAccessRightsDTO
    {
        /// <summary>
        /// Leaves every flag at false; setting properties afterwards is the only way to grant
        /// rights when this constructor is used.
        /// </summary>
        public EmployeeAccessRightsDTO()
        { }
        /// <summary>
        /// Copies the rights of aEmployee one by one. aEmployee must not be null: the guard below
        /// reads it first, so a null argument throws a NullReferenceException before anything is
        /// copied.
        /// </summary>
        public EmployeeAccessRightsDTO(Employee aEmployee) 
        {
			// An employee whose AccessGroupId is set while AccessGroup is null returns from here
			// untouched, so the DTO grants nothing. Example: AccessGroupId 4 with AccessGroup null
			// gives all false. AccessGroupId null passes the guard whatever AccessGroup holds, and
			// AccessGroupId 4 with a loaded group also passes.
			if (aEmployee.AccessGroupId !=null && aEmployee.AccessGroup == null)
				return;

			// From here each line copies one flag with the same name on both sides. This list must
			// match the property list below: a property added without an assignment here stays
			// false for every employee mapped through this constructor, and the compiler gives no
			// warning for it.
			AllowTorveNo = aEmployee.AllowTorveNo;
            // Member rights are copied exactly as given; nothing forces AllowMemberDelete to false
            // when AllowMember is false, so a DTO can carry a sub-right without its parent right.
            AllowMember = aEmployee.AllowMember;
            AllowMemberNew = aEmployee.AllowMemberNew;
            AllowMemberUpdate = aEmployee.AllowMemberUpdate;
            AllowMemberBlock = aEmployee.AllowMemberBlock;
            AllowMemberDelete = aEmployee.AllowMemberDelete;
            AllowMemberPay = aEmployee.AllowMemberPay;
            AllowMemberPayAdd = aEmployee.AllowMemberPayAdd;
            AllowMemberPayDelete = aEmployee.AllowMemberPayDelete;
            AllowMemberSubChangeEndDate = aEmployee.AllowMemberSubChangeEndDate;
            AllowMemberCredit = aEmployee.AllowMemberCredit;
            AllowMemberSuspend = aEmployee.AllowMemberSuspend;
            AllowMemberSuspendUpdate = aEmployee.AllowMemberSuspendUpdate;
            AllowEmployee = aEmployee.AllowEmployee;
            AllowEmployeeUpdate = aEmployee.AllowEmployeeUpdate;
            AllowEmployeeDelete = aEmployee.AllowEmployeeDelete;
            AllowPos = aEmployee.AllowPos;
            AllowPosDelete = aEmployee.AllowPosDelete;
            AllowPosUpdate = aEmployee.AllowPosUpdate;
            // AllowPlannerDelete sits among the Pos flags, but the position has no effect because
            // each assignment is independent of the others.
            AllowPlannerDelete = aEmployee.AllowPlannerDelete;
            AllowPosSetting = aEmployee.AllowPosSetting;
            AllowExportPos = aEmployee.AllowExportPos;
            AllowPosChangeFilter = aEmployee.AllowPosChangeFilter;
            AllowReports = aEmployee.AllowReports;
            AllowBarTender = aEmployee.AllowBarTender;
            AllowPlanner = aEmployee.AllowPlanner;
            AllowPlannerUpdate = aEmployee.AllowPlannerUpdate;
            AllowPlannerReservation = aEmployee.AllowPlannerReservation;
            AllowSettings = aEmployee.AllowSettings;
            AllowCoda = aEmployee.AllowCoda;
            AllowBarUndo = aEmployee.AllowBarUndo;
            AllowReduction = aEmployee.AllowReduction;
            AllowCouponRead = aEmployee.AllowCouponRead;
            AllowCouponEdit = aEmployee.AllowCouponEdit;
            AllowVoucherRead = aEmployee.AllowVoucherRead;
            AllowVoucherEdit = aEmployee.AllowVoucherEdit;
            AllowFormsRead = aEmployee.AllowFormsRead;
            AllowFormsEdit = aEmployee.AllowFormsEdit;
            AllowOperationalAlerts = aEmployee.AllowOperationalAlerts;
            AllowDashBoardMembers = aEmployee.AllowDashBoardMembers;
            AllowBarStock = aEmployee.AllowBarStock;
            AllowBarTables = aEmployee.AllowBarTables;
            AllowBarToday = aEmployee.AllowBarToday;
            AllowInvoices = aEmployee.AllowInvoices;
            AllowInvoiceDelete = aEmployee.AllowInvoiceDelete;
            AllowInvoiceUpdate = aEmployee.AllowInvoiceUpdate;
            AllowInvoicesSearch = aEmployee.AllowInvoicesSearch;
            AllowSms = aEmployee.AllowSms;
            AllowExportMember = aEmployee.AllowExportMember;
            AllowExportPlanner = aEmployee.AllowExportPlanner;
            AllowPlannerSettings = aEmployee.AllowPlannerSettings;
            AllowCoach = aEmployee.AllowCoach;
            AllowTasks = aEmployee.AllowTasks;
            AllowSales = aEmployee.AllowSales;
            AllowCheckInDelete = aEmployee.AllowCheckInDelete;
            AllowMemberChangePayLine = aEmployee.AllowMemberChangePayLine;
            AllowMemberSubChangeDate = aEmployee.AllowMemberSubChangeDate;
            AllowBarTablesEmpty = aEmployee.AllowBarTablesEmpty;
            AllowSubSearch = aEmployee.AllowSubSearch;
            AllowCheckInSearch = aEmployee.AllowCheckInSearch;
            AllowCheckIn = aEmployee.AllowCheckIn;
            AllowMailBox = aEmployee.AllowMailBox;
            AllowSubMaintain = aEmployee.AllowSubMaintain;
            AllowMemberSubChangePrice = aEmployee.AllowMemberSubChangePrice;
            AllowMemberSubPay = aEmployee.AllowMemberSubPay;
            AllowMemberSubChangeTurns = aEmployee.AllowMemberSubChangeTurns;
            AllowMemberChangeID = aEmployee.AllowMemberChangeID;
            AllowMemberChangeEmployee = aEmployee.AllowMemberChangeEmployee;
            AllowMemberChangeHomeClub = aEmployee.AllowMemberChangeHomeClub;
            AllowDashBoardEmployees = aEmployee.AllowDashBoardEmployees;
            AllowDashBoardPOS = aEmployee.AllowDashBoardPOS;
            AllowCoachRemoveWorkout = aEmployee.AllowCoachRemoveWorkout;
            AllowCoachRemoveExercise = aEmployee.AllowCoachRemoveExercise;
            AllowAnalytics = aEmployee.AllowAnalytics;
            AllowPlannerCheckIn = aEmployee.AllowPlannerCheckIn;
            AllowPlannerAddFree = aEmployee.AllowPlannerAddFree;
            AllowPlannerAddUnpaid = aEmployee.AllowPlannerAddUnpaid;
            AllowPosSearch = aEmployee.AllowPosSearch;
            AllowPosRevenueReport = aEmployee.AllowPosRevenueReport;
            AllowInvoiceChangeInvoiceId = aEmployee.AllowInvoiceChangeInvoiceId;
            // The three app flags are copied separately, so an employee can hold any combination
            // of desktop, web and mobile access, including none.
            AllowDesktopApp = aEmployee.AllowDesktopApp;
            AllowWebApp = aEmployee.AllowWebApp;
            AllowMobileApp = aEmployee.AllowMobileApp;
            AllowChangeMemberId = aEmployee.AllowChangeMemberId;
            AllowSuspendOverrule = aEmployee.AllowSuspendOverrule;
            AllowPosSalesOrders = aEmployee.AllowPosSalesOrders;
            AllowPosOrders = aEmployee.AllowPosOrders;
            AllowCheckInPointOpenGate = aEmployee.AllowCheckInPointOpenGate;

            // The sales sub-rights are copied independently of AllowSales, which was copied
            // earlier, so AllowSalesDelete can be true while AllowSales is false.
            AllowSalesUpdate = aEmployee.AllowSalesUpdate;
            AllowSalesDelete = aEmployee.AllowSalesDelete;
            AllowSalesTimeline = aEmployee.AllowSalesTimeline;
            AllowSalesDashboard = aEmployee.AllowSalesDashboard;
            AllowSalesSettings = aEmployee.AllowSalesSettings;
            AllowSalesSteps = aEmployee.AllowSalesSteps;
		}

        /// <summary>
        /// Every property starts false. Every flag also holds false after the early return in the
        /// constructor.
        /// </summary>
        public bool AllowTorveNo
        {
            get;
            set;
        }
        public bool AllowMember
        {
            get;
            set;
        }
        public bool AllowMemberNew
        {
            get;
            set;
        }
        public bool AllowMemberUpdate
        {
            get;
            set;
        }
        public bool AllowMemberBlock
        {
            get;
            set;
        }
        public bool AllowMemberDelete
        {
            get;
            set;
        }
        public bool AllowMemberPay
        {
            get;
            set;
        }
        public bool AllowMemberPayAdd
        {
            get;
            set;
        }
        public bool AllowMemberPayDelete
        {
            get;
            set;
        }
        public bool AllowMemberSubChangeEndDate
        {
            get;
            set;
        }
        public bool AllowMemberCredit
        {
            get;
            set;
        }
        public bool AllowMemberSuspend
        {
            get;
            set;
        }
        public bool AllowMemberSuspendUpdate
        {
            get;
            set;
        }
        public bool AllowEmployee
        {
            get;
            set;
        }
        public bool AllowEmployeeUpdate
        {
            get;
            set;
        }
        public bool AllowEmployeeDelete
        {
            get;
            set;
        }
        public bool AllowPos
        {
            get;
            set;
        }
        public bool AllowPosDelete
        {
            get;
            set;
        }
        public bool AllowPosUpdate
        {
            get;
            set;
        }
        public bool AllowPlannerDelete
        {
            get;
            set;
        }
        public bool AllowPosSetting
        {
            get;
            set;
        }
        public bool AllowExportPos
        {
            get;
            set;
        }
        public bool AllowPosChangeFilter
        {
            get;
            set;
        }
        public bool AllowReports
        {
            get;
            set;
        }
        public bool AllowBarTender
        {
            get;
            set;
        }
        public bool AllowPlanner
        {
            get;
            set;
        }
        public bool AllowPlannerUpdate
        {
            get;
            set;
        }
        public bool AllowPlannerReservation
        {
            get;
            set;
        }
        public bool AllowSettings
        {
            get;
            set;
        }
        public bool AllowCoda
        {
            get;
            set;
        }
        public bool AllowBarUndo
        {
            get;
            set;
        }
        public bool AllowReduction
        {
            get;
            set;
        }
        public bool AllowCouponRead
        {
            get;
            set;
        }
        public bool AllowCouponEdit
        {
            get;
            set;
        }
        public bool AllowVoucherRead
        {
            get;
            set;
        }
        public bool AllowVoucherEdit
        {
            get;
            set;
        }
        public bool AllowFormsRead
        {
            get;
            set;
        }
        public bool AllowFormsEdit
        {
            get;
            set;
        }
        public bool AllowOperationalAlerts
        {
            get;
            set;
        }
        public bool AllowDashBoardMembers
        {
            get;
            set;
        }
        public bool AllowBarStock
        {
            get;
            set;
        }
        public bool AllowBarTables
        {
            get;
            set;
        }
        public bool AllowBarToday
        {
            get;
            set;
        }
        public bool AllowInvoices
        {
            get;
            set;
        }
        public bool AllowInvoiceDelete
        {
            get;
            set;
        }
        public bool AllowInvoiceUpdate
        {
            get;
            set;
        }
        public bool AllowInvoicesSearch
        {
            get;
            set;
        }
        public bool AllowSms
        {
            get;
            set;
        }
        public bool AllowExportMember
        {
            get;
            set;
        }
        public bool AllowExportPlanner
        {
            get;
            set;
        }
        /// <summary>
        /// These single-line auto-properties behave the same as the expanded get and set form used
        /// above.
        /// </summary>
        public bool AllowPlannerSettings { get; set; }
        public bool AllowCoach { get; set; }
        public bool AllowTasks { get; set; }
        public bool AllowSales
        {
            get;
            set;
        }
        public bool AllowCheckInDelete
        {
            get;
            set;
        }
        public bool AllowMemberChangePayLine
        {
            get;
            set;
        }
        public bool AllowMemberSubChangeDate
        {
            get;
            set;
        }
        public bool AllowBarTablesEmpty
        {
            get;
            set;
        }
        public bool AllowSubSearch
        {
            get;
            set;
        }
        public bool AllowCheckInSearch
        {
            get;
            set;
        }
        public bool AllowCheckIn
        {
            get;
            set;
        }
        public bool AllowMailBox
        {
            get;
            set;
        }
        public bool AllowSubMaintain
        {
            get;
            set;
        }
        public bool AllowMemberSubChangePrice
        {
            get;
            set;
        }
        public bool AllowMemberSubPay
        {
            get;
            set;
        }
        public bool AllowMemberSubChangeTurns
        {
            get;
            set;
        }
        public bool AllowMemberChangeID
        {
            get;
            set;
        }
        public bool AllowMemberChangeEmployee
        {
            get;
            set;
        }
        public bool AllowMemberChangeHomeClub
        {
            get;
            set;
        }
        public bool AllowDashBoardEmployees
        {
            get;
            set;
        }

        public bool AllowDashBoardPOS
        {
            get;
            set;
        }
        /// <summary>
        /// The remaining flags follow the same rule: plain booleans with no validation, filled only
        /// by the copying constructor or by whoever sets them.
        /// </summary>
        public bool AllowCoachRemoveWorkout { get; set; }
        public bool AllowCoachRemoveExercise { get; set; }
        public bool AllowAnalytics { get; set; }
        public bool AllowPlannerCheckIn { get; set; }
        public bool AllowPlannerAddFree { get; set; }
        public bool AllowPlannerAddUnpaid { get; set; }
        public bool AllowPosSearch { get; set; }
        public bool AllowPosRevenueReport { get; set; }
        public bool AllowInvoiceChangeInvoiceId { get; set; }
        public bool AllowDesktopApp { get; set; }
        public bool AllowWebApp { get; set; }
        public bool AllowMobileApp { get; set; }
        public bool AllowChangeMemberId { get; set; }
        public bool AllowSuspendOverrule { get; set; }
        public bool AllowPosSalesOrders { get; set; }
        public bool AllowPosOrders { get; set; }
        public bool AllowCheckInPointOpenGate { get; set; }

        /// <summary>
        /// Sales rights. AllowSales itself is declared further up, and these setters accept any
        /// value regardless of it.
        /// </summary>
        public bool AllowSalesUpdate { get; set; }
        public bool AllowSalesDelete {  get; set; }
        public bool AllowSalesTimeline { get; set; }
        public bool AllowSalesDashboard { get; set; }
        public bool AllowSalesSettings { get; set; }
        public bool AllowSalesSteps { get; set; }
    }
}
