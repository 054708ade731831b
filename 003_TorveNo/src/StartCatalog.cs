/*
 * A static catalog of start-screen widgets. Each StartWidgetDef couples an id, labels, group, load
 * class, default size and icon with an Allowed predicate on a StartContext and a Create factory
 * that builds the widget from the definition and that context. All returns a new list on every
 * call, so the label expressions are evaluated anew each time and callers can change the list
 * without affecting one another. Renamed lets a saved layout that still holds members.newThisWeek
 * resolve to the current recent-registrations definition.
 */
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    public static class StartCatalog
    {
        /// <summary>
        /// A single constant is used both by the Renamed map and by the definition below, so the
        /// two cannot drift apart.
        /// </summary>
        public const string RecentRegistrationsId = "members.recentRegistrations";

        // Oude ids uit een bewaarde opstelling en hun huidige id
        public static readonly Dictionary<string, string> Renamed = new Dictionary<string, string>
        {
            ["members.newThisWeek"] = RecentRegistrationsId
        };

        /// <summary>
        /// Counter entries receive a count function on the context, a screen key for their link,
        /// and optionally a comparison label; the leads entry passes no count function. Check-ins
        /// fall back to the CHECKIN key when SEARCHCHECHIN is not available, and their label
        /// appends n formatted with "dddd". The counter screen keys are chosen when Create runs, so
        /// a later change in screen rights only affects widgets created afterwards.
        /// </summary>
        public static List<StartWidgetDef> All() => new List<StartWidgetDef>
        {
            new StartWidgetDef
            {
                // All entries except tasks and planner check their rights through c.Gate. The
                // leads entry also requires a non-null LeadsBadge, so it is not allowed when there
                // is no count. In the attention entry && binds tighter than ||, so sales only
                // counts when both club and employee allow it, while invoices or member rights
                // alone suffice.
                Id = "tasks.mine", Name = T.Or("lblMyTasks", "Mijn taken"),
                Description = T.Or("lblWidgetTasksDesc", "Jouw taken van vandaag, te laat en zonder datum"),
                Group = T.Or("lblWidgetGroupTasksPlanning", "Taken en planning"),
                Load = WidgetLoad.Light, DefaultSize = WidgetSize.M, Glyph = (PackIconLucideKind)828,
                Allowed = c => EmployeeTasksUi.IsAvailable(c.User),
                Create = (d, c) => new TasksWidget(d, c)
            },
            new StartWidgetDef
            {
                Id = "planner.today", Name = T.Or("lblHomeTodayInPlanner", "Vandaag in de planner"),
                Description = T.Or("lblWidgetPlannerDesc", "Activiteiten van vandaag met bezetting"),
                Group = T.Or("lblWidgetGroupTasksPlanning", "Taken en planning"),
                Load = WidgetLoad.Light, DefaultSize = WidgetSize.M, Glyph = (PackIconLucideKind)247,
                Allowed = c => c.Calendars.Count > 0,
                Create = (d, c) => new PlannerWidget(d, c)
            },
            new StartWidgetDef
            {
                Id = "members.checkinsToday", Name = T.Or("lblHomeCheckinsToday", "Check-ins vandaag"),
                Description = T.Or("lblWidgetCheckinsDesc", "Teller + vergelijking met vorige week"),
                Group = T.Or("lblmembers", "Leden"),
                Load = WidgetLoad.Summary, DefaultSize = WidgetSize.S, Glyph = (PackIconLucideKind)1461,
                Allowed = c => c.Gate(() => c.Club.AllowCheckIn),
                Create = (d, c) => new CounterWidget(d, c, x => StartSummary.CheckInsToday(x.User, x.ClubId), c.HasScreen("SEARCHCHECHIN") ? "SEARCHCHECHIN" : "CHECKIN", n => $"{T.Or("lblComparedToLast", "t.o.v. vorige")} {n.ToString("dddd")}")
            },
            new StartWidgetDef
            {
                Id = "members.active", Name = T.Or("lblHomeActiveMembers", "Actieve leden"),
                Description = T.Or("lblWidgetActiveDesc", "Aantal + verloop t.o.v. vorige maand"),
                Group = T.Or("lblmembers", "Leden"),
                Load = WidgetLoad.Summary, DefaultSize = WidgetSize.S, Glyph = (PackIconLucideKind)1474,
                Allowed = c => c.Gate(() => c.Employee.AllowDashBoardMembers),
                Create = (d, c) => new CounterWidget(d, c, x => StartSummary.ActiveMembers(x.User, x.ClubId), c.HasScreen("SUBSDASHBOARD") ? "SUBSDASHBOARD" : null, n => T.Or("lblComparedToLastMonth", "t.o.v. vorige maand"), true)
            },
            new StartWidgetDef
            {
                Id = RecentRegistrationsId, Name = T.Or("lblRecentRegistrations", "Recente inschrijvingen"),
                Description = T.Or("lblNewMembersStaffAddedRecently", "Recent toegevoegde leden & personeel"),
                Group = T.Or("lblmembers", "Leden"),
                Load = WidgetLoad.Light, DefaultSize = WidgetSize.M, Glyph = (PackIconLucideKind)1465,
                Allowed = c => c.Gate(() => c.Employee.AllowMember && c.Club.AllowMembers),
                Create = (d, c) => new RecentRegistrationsWidget(d, c)
            },
            new StartWidgetDef
            {
                Id = "followup.attention", Name = T.Or("lblHomeNeedsAttention", "Aandacht nodig"),
                Description = T.Or("lblWidgetAttentionDesc", "Mislukte domiciliëringen, vervallende abonnementen, open saldi …"),
                Group = T.Or("lblWidgetGroupFollowUp", "Opvolging"),
                Load = WidgetLoad.Summary, DefaultSize = WidgetSize.M, Glyph = (PackIconLucideKind)1433,
                Allowed = c => c.Gate(() => c.Employee.AllowInvoices || c.Employee.AllowMember || c.Club.AllowSales && c.Employee.AllowSales),
                Create = (d, c) => new AttentionWidget(d, c)
            },
            new StartWidgetDef
            {
                Id = "leads.open", Name = T.Or("lblNewLeads", "Nieuwe leads"),
                Description = T.Or("lblWidgetLeadsDesc", "Nieuwe leads van vandaag (de teller van Leads)"),
                Group = T.Or("lblWidgetGroupFollowUp", "Opvolging"),
                Load = WidgetLoad.Light, DefaultSize = WidgetSize.S, Glyph = (PackIconLucideKind)1376,
                Allowed = c => c.Gate(() => c.Club.AllowSales && c.Employee.AllowSales) && c.LeadsBadge() != null,
                Create = (d, c) => new CounterWidget(d, c, null, c.HasScreen("DASHBOARDSALES") ? "DASHBOARDSALES" : c.HasScreen("SEARCHSALES") ? "SEARCHSALES" : null)
            },
            new StartWidgetDef
            {
                Id = "finance.revenueToday", Name = T.Or("lblRevenueToday", "Omzet vandaag"),
                Description = T.Or("lblWidgetRevenueDesc", "Per betaalwijze; enkel met het recht Omzetrapport"),
                Group = T.Or("lblFinancial", "Financieel"),
                Load = WidgetLoad.Heavy, DefaultSize = WidgetSize.M, Glyph = (PackIconLucideKind)287,
                Allowed = c => c.Gate(() => c.Employee.AllowPosRevenueReport),
                Create = (d, c) => new RevenueWidget(d, c)
            }
        };
    }
}
