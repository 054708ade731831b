/*
 * Keys for kinds of stored employee settings, with explicit numbers; 20 has no member, so a stored
 * 20 casts to an unnamed value.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public enum EmployeeSettingsType
    {
	    InvoiceDefaultSearchFilter = 1,
	    SalesSettings = 2,
	    MemberInfoCards = 3,
	    Onboarding = 4,
	    PresetFilter = 5,
	    SupportProject = 6,
	    SupportProjectAccess = 7,
		PlannerSettings=8,
	    ReleaseNotes=9,
	    NeoFilterPresets = 10,
	    TopProductsIncludeMemberships = 11,
	    AnalyticsOverviewLayout = 12,
	    RevenueReportSections = 13,
	    RevenueReportSchedule = 14,
	    CalendarFeed = 15,
	    SidebarState = 16,
	    ReportFavourites = 17,
	    DesktopStartLayout = 18,
	    DesktopMemberLayout = 19,
		MemberOverviewLayout = 21,
		SupportVaultAccess = 22,
		InvoiceListV2 = 23,
		SupportMailPreferences = 24
    }
}
