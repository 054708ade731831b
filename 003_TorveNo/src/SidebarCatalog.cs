/*
 * Builds the data for the modern navigation: the sidebar modules with their groups and items, and
 * the top tabs with their menu groups and footer links. All of it comes from the connected user's
 * current employee and club rights plus club parameters. Every right check goes through Gate, so a
 * check that throws leaves its entry out, and Param turns a failed parameter read into an empty
 * string. Entries are created in display order, and groups without items are removed afterwards in
 * Build or refused by AddGroup. A per-employee list of recently chosen reports, kept in the client
 * settings, feeds the Recent group of the reports tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using MahApps.Metro.IconPacks;
using BusinessLayer = Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    ///     De Modern-navigatie als data.
    /// </summary>
    internal static class SidebarCatalog
    {
        /// <summary>
        /// Returns an empty list when the user, its current employee or its current club is
        /// missing. Otherwise the Home module always comes first, and each later block adds its
        /// module only when its gate passes, so the order of the blocks is the order in the
        /// sidebar. Inner gates decide the items. A module is still added when all its inner gates
        /// fail; the final pass removes its empty groups but keeps the module itself.
        /// </summary>
        public static List<SidebarModuleVm> Build(BusinessLayer.ConnectedUser aUser)
        {
            // The same list is returned for the no-user case, so callers always get a list and
            // never null.
            var modules = new List<SidebarModuleVm>();
            BusinessLayer.Employee lEmployee = aUser?.CurrentEmployee;
            BusinessLayer.Club lClub = aUser?.CurrentClub;
            // Both must be set, because every lambda below reads rights from lEmployee and lClub.
            if (lEmployee == null || lClub == null)
                return modules;

            // Start: de legacy-entry PageHome.
            var lHome = new SidebarModuleVm {Key = "PageHome", Text = T.Or("lblStart", "Start"), Glyph = (PackIconLucideKind)754};
            // The group header reuses the module text, so Home shows one group that carries the
            // same label.
            var lHomeGroup = new SidebarGroupVm {Header = lHome.Text};

            // The single item uses the same fixed glyph kind as the module.
            lHomeGroup.Items.Add(new SidebarItemVm {Key = "HOME", Text = lHome.Text, Glyph = (PackIconLucideKind)754});

            lHome.Groups.Add(lHomeGroup);
            modules.Add(lHome);

            // Leden.
            if (Gate(() => lClub.AllowMembers && lEmployee.AllowMember))
            {
                // Members is shown only when the club allows members and the employee has the
                // member right.
                SidebarModuleVm lModule = Module("PageMembers", "lblmembers", "memberedit");
                SidebarGroupVm lGroup = Group(lModule, "lblmembers");
                Item(lGroup, "MAINTAINMEMBER", "NODEMAINTENANCE", "memberedit");
                // The fifth argument is a translation id for the tooltip; items without it use
                // their own text as the tooltip.
                Item(lGroup, "SEARCHMEMBER", "btnSearch", "user_search", "LBLSEARCHMEMBERS");
                // The check-in search needs both the employee right and the club's check-in
                // option.
                if (Gate(() => lEmployee.AllowCheckInSearch && lClub.AllowCheckIn))
                    Item(lGroup, "SEARCHCHECHIN", "NodeSearchCheckIn", "trafficlight_on");
                // This item uses ItemLiteral, so its text "Coda" is shown as is and is not
                // translated.
                if (Gate(() => lEmployee.AllowCoda))
                    ItemLiteral(lGroup, "CODA", "Coda", "coda", "lblSearchBankbatch");

                // Group attaches the new group to the module at once, so the items after this line
                // land in the second group. If none of them pass, the group stays empty and is
                // removed at the end of Build.
                lGroup = Group(lModule, "NODESUBS");
                if (Gate(() => lEmployee.AllowSubSearch))
                {
                    // The text "Dashboard" is literal and is not looked up in the translations.
                    ItemLiteral(lGroup, "SUBSDASHBOARD", "Dashboard", "dashboard");
                }

                if (Gate(() => lEmployee.AllowSubSearch))
                    Item(lGroup, "SEARCHSUBS", "btnSearch", "search_32", "lblSearchsubs");

                // The module is added even if both groups end up empty.
                modules.Add(lModule);
            }

            // Aanwezigheid.
            if (Gate(() => lClub.AllowCheckIn))
                modules.Add(Module("PageCheckIn", "LBLCHECKIN", "security_agent", true));

            // Personeel.
            if (Gate(() => lEmployee.AllowEmployee))
            {
                // The personnel module has two groups, maintenance with search and history, and
                // the schedule. Its items have no inner gates, so both groups always have items.
                SidebarModuleVm lModule = Module("PageEmployees", "lblEmpAdmin", "employee");
                SidebarGroupVm lGroup = Group(lModule, "BTNEMPLOYEES");
                Item(lGroup, "MAINTAINEMP", "NODEMAINTENANCE", "employee");
                Item(lGroup, "SEARCHEMP", "btnSearch", "search_32");
                Item(lGroup, "SEARCHEMPCHANGES", "NodeEmpLogging", "history");

                // This is the second group of the personnel module. The header translation id
                // differs in case from the item text id on the next line.
                lGroup = Group(lModule, "lblschedule");
                Item(lGroup, "CALEMP", "lblSchedule", "event_32");
                Item(lGroup, "SEARCHCALEMP", "btnSearch", "search_32");

                modules.Add(lModule);
            }

            // Planner: een item per kalender.
            if (Gate(() => lEmployee.AllowPlanner && lClub.PlannerLicensed && lClub.AllowPlanner))
            {
                // The module icon "event_32" is also the fallback icon for every calendar item
                // below.
                SidebarModuleVm lModule = Module("PagePlanner", "LBLPLANNER", "event_32");

                SidebarGroupVm lGroup = Group(lModule, "NODECALENDARS");
                // One item per accessible calendar. The key is "NodeCalendar_" plus the Id, so
                // calendar 12 gives "NodeCalendar_12". When FromCalendar returns an image,
                // ItemLiteral uses it and skips the glyph lookup.
                foreach (BusinessLayer.CalendarGroup lCalendar in PlannerCalendars(aUser, lEmployee, lClub))
                    ItemLiteral(lGroup, "NodeCalendar_" + lCalendar.Id, lCalendar.Description, "event_32",
                        null, SidebarIcons.FromCalendar(lCalendar));

                // The search group always has two items, so it survives the empty-group pass even
                // when no calendar is accessible.
                lGroup = Group(lModule, "btnSearch");
                Item(lGroup, "SEARCHCAL", "lblNeoActivities", "event_search_32");
                Item(lGroup, "SEARCHRESERVATION", "lblReservations", "search_32");
                modules.Add(lModule);
            }

            // Kassa.
            if (Gate(() => lClub.AllowPos && lEmployee.AllowPos))
            {
                // The point-of-sale module needs both the club and the employee flag.
                SidebarModuleVm lModule = Module("PagePos", "LBLFINANCIAL", "calculator");

                SidebarGroupVm lGroup = Group(lModule, "NODESALES");
                // The search right is checked again on the next item with the same condition.
                if (Gate(() => lEmployee.AllowPosSearch))
                    Item(lGroup, "SEARCHPOS", "btnSearch", "credit_cards_32", "NODESEARCHPAYS");
                if (Gate(() => lEmployee.AllowPosSearch))
                    ItemLiteral(lGroup, "SEARCHBILL", T.Or("lblBillsAndPayments", "Bonnen en betalingen"), "receipt");

                // Coupons need both the payment search right and coupon read access.
                if (Gate(() => lEmployee.AllowPosSearch && lEmployee.AllowCouponRead))
                    Item(lGroup, "SEARCHCOUPON", "lblcoupons", "gift");

                if (Gate(() => lEmployee.AllowPosRevenueReport))
                    Item(lGroup, "REVENUEREPORT", "lblRevenueReport", "Analysis48");

                // The invoice group needs the employee invoice rights together with the club
                // invoice option; without them it stays empty and is removed.
                lGroup = Group(lModule, "LBLINVOICES");
                if (Gate(() => lEmployee.AllowInvoices && lClub.AllowInvoices))
                    Item(lGroup, "MAINTAININVOICE", "NODEMAINTENANCE", "invoice");
                // Both invoice search items share one gate, so they appear or disappear together.
                if (Gate(() => lEmployee.AllowInvoicesSearch && lClub.AllowInvoices))
                {
                    Item(lGroup, "SEARCHINVOICE", "btnSearch", "search_32", "lblSearchInvoices");
                    Item(lGroup, "SEARCHINVOICELINE", "lblInvoiceLines", "invoice32_search");
                }

                // The orders group is created only inside this block, so without the portal flag
                // it does not exist at all. Param returns an empty string on failure, which makes
                // this comparison false.
                if (Param(aUser, lClub, "is_portal_db") == "1"
                    && Gate(() => lEmployee.AllowPosSalesOrders))
                {
                    // Reassigning lGroup here leaves the invoice group as it is; items added below
                    // go only to the orders group.
                    lGroup = Group(lModule, "LBLORDERS");
                    ItemLiteral(lGroup, "DASHBOARDORDER", "Dashboard", "dashboard");
                    Item(lGroup, "MAINTAINORDER", "NODEMAINTENANCE", "order128");
                    Item(lGroup, "SEARCHORDERS", "btnSearch", "search_32", "lblSearchOrders");
                }
                // The module is added once, after all three groups are built.
                modules.Add(lModule);
            }

            // Barbeheer.
            BartenderMode lMode = Bartender.Mode(aUser);
            // The employee right is checked in both branches, after the mode has been compared.
            if (lMode == BartenderMode.Internal && Gate(() => lEmployee.AllowBarTender))
            {
                // The group header reuses the module label.
                SidebarModuleVm lModule = Module("PageBartender", "lblBarModule", "cashier_new");
                SidebarGroupVm lGroup = Group(lModule, "lblBarModule");
                // Each tuple holds the group id, the description from the master data and an
                // optional colour.
                foreach (Tuple<int, string, System.Windows.Media.Color?> lBar in BarGroups(aUser))
                    lGroup.Items.Add(BarItem(lBar.Item1, lBar.Item2, lBar.Item3));
                // When no bar group resolves, a single "BARGROUP_0" item keeps the group, and so
                // the module, from being emptied.
                if (lGroup.Items.Count == 0)
                    ItemLiteral(lGroup, "BARGROUP_0", T.Get("lblBarModule"), "cashier_new", null);
                // The module is added even when the only item is the placeholder.
                modules.Add(lModule);
            }
            else if (lMode == BartenderMode.ClubDesk && Gate(() => lEmployee.AllowBarTender))
                modules.Add(Module("PageBartender", "lblBarModule", "cashier_new", true));

            // Verkoop.
            if (Gate(() => (lClub.AllowSales
                            || (lClub.Id == 0 && aUser.Clubs.Any(x => x.Id > 0 && x.AllowSales)))
                           && lEmployee.AllowSales))
            {
                // The module text comes from the translation id "lblSalesModule", which is also
                // the first group header.
                SidebarModuleVm lModule = Module("PageSales", "lblSalesModule", "sales32");

                SidebarGroupVm lGroup = Group(lModule, "lblSalesModule");
                // The leads dashboard is gated by the member right, not by a sales right.
                if (Gate(() => lEmployee.AllowMember))
                    ItemLiteral(lGroup, "LEADSDASHBOARD", T.Or("lblDashboard", "Dashboard"), "dashboard");
                // Both dashboard items use the same icon but different texts and keys.
                if (Gate(() => lEmployee.AllowSalesDashboard))
                    ItemLiteral(lGroup, "DASHBOARDSALES", T.Or("lblAllEmpView", "Overzicht"), "dashboard");
                // Maintenance and search have no inner gates, so the first group is never empty.
                Item(lGroup, "MAINTAINSALES", "NODEMAINTENANCE", "sales32");
                Item(lGroup, "SEARCHSALES", "btnSearch", "search_32");
                if (Gate(() => lEmployee.AllowSalesTimeline))
                    Item(lGroup, "SALEOVERVIEW", "lbltimeline", "Analysis48");
                // The process-steps item is always added and uses the search icon.
                ItemLiteral(lGroup, "SALESTEPS", T.Or("lblProcessSteps", "Processtappen"), "search_32");

                lGroup = Group(lModule, "NODECALENDARS");
                // The label is the first sales calendar's description, or the default calendar
                // label.
                ItemLiteral(lGroup, "CALENDARSALES", SalesCalendarLabel(aUser, lClub), "event_32");

                modules.Add(lModule);
            }

            // Mail is een apart recht, niet AllowMember.
            if (Gate(() => lEmployee.AllowMailBox))
            {
                // The mail module has one group with four items and no inner gates.
                SidebarModuleVm lModule = Module("PageMail", "lblMailBox", "Mailbox32");

                SidebarGroupVm lGroup = Group(lModule, "lblMailBox");
                Item(lGroup, "MAILIN", "lblMailIn", "mail_new_32");
                Item(lGroup, "MAILSENT", "LBLSENTITEMS", "mail_verified_32");
                Item(lGroup, "MAILOUT", "LBLOUTBOX", "mail_forward_32");
                Item(lGroup, "MAILCHATS", "lblChats", "chats");
                modules.Add(lModule);
            }

            // Een groep zonder items duikt niet op, net als in het WinForms.
            foreach (SidebarModuleVm lModule in modules)
                foreach (SidebarGroupVm lGroup in lModule.Groups.Where(x => x.Items.Count == 0).ToList())
                    lModule.Groups.Remove(lGroup);

            // By now every group without items has been removed; the ToList snapshot above lets
            // Remove change the group list while it is being iterated.
            return modules;
        }

        /// <summary>
        ///     De tabs bovenaan.
        /// </summary>

        public static List<TopTabVm> BuildTopTabs(BusinessLayer.ConnectedUser aUser)
        {
            // These are the tabs shown at the top, in the order they are added.
            var tabs = new List<TopTabVm>();
            BusinessLayer.Employee lEmployee = aUser?.CurrentEmployee;
            BusinessLayer.Club lClub = aUser?.CurrentClub;
            // Without a club there are no tabs at all, not even help.
            if (lClub == null)
                return tabs;

            // Zonder log-in geen personeelsrechten: alleen de helptab.
            if (lEmployee == null || lEmployee.Id == 0)
            {
                // An employee with Id 0 counts as not logged in, so only the help tab is shown.
                tabs.Add(HelpTab(aUser));
                return tabs;
            }

            // A missing or unparseable parameter gives -99, which fails every ">= -2" test below.
            // For example "3" gives 3 and shows the auto-extend entries, "-2" still passes, and ""
            // gives -99 and hides them.
            int lMonths = int.TryParse(Param(aUser, lClub, "auto_extend_subscription_months"), out int lParsedMonths)
                ? lParsedMonths : -99;

            // The members tab needs at least one of three rights, and the club must allow members.
            if (Gate(() => (lEmployee.AllowSettings
                            || (lEmployee.AllowMemberPayAdd && lMonths >= -2)
                            || (lEmployee.AllowSubMaintain && lClub.AllowMaintainSubscriptions))
                           && lClub.AllowMembers))
                tabs.Add(MembersTab(lEmployee, lClub, lMonths));

            // The employees tab needs both the settings right and the employee right.
            if (Gate(() => lEmployee.AllowSettings && lEmployee.AllowEmployee))
                tabs.Add(EmployeesTab(lEmployee));

            // The planner tab checks the club's planner option but not the licence flag that the
            // sidebar checks.
            if (Gate(() => lEmployee.AllowPlannerSettings && lClub.AllowPlanner))
                tabs.Add(PlannerTab(aUser, lClub));

            // The point-of-sale tab needs the employee's POS setting right and the club's POS
            // option.
            if (Gate(() => lEmployee.AllowPosSetting && lClub.AllowPos))
                tabs.Add(PosTab(aUser, lEmployee, lClub));

            // The sales tab needs the employee's sales settings right and the club's sales option.
            if (Gate(() => lEmployee.AllowSalesSettings && lClub.AllowSales))
                tabs.Add(SalesTab());

            // Eigen tab voor de rapporten, alleen bij rechten op leden, personeel of kassa.
            if (Gate(() => lEmployee.AllowReports
                           && (lEmployee.AllowMember || lEmployee.AllowEmployee || lEmployee.AllowPos)))
            {
                // ReportsTab catches its own failures, so a failing report query still yields a
                // tab with at least its footer checked.
                tabs.Add(ReportsTab(aUser, lEmployee));
            }

            // Helpdesk en licentie zijn geen Instellingen: ze bepalen niet hoe de
            // client werkt, maar geven toegang tot support.
            tabs.Add(HelpTab(aUser));

            // Help is always the last tab, so a logged-in user gets it after every tab that passed
            // its gate.
            return tabs;
        }

        /// <summary>
        /// The key is both the translation id for the text and the tab key. ModuleKey links the tab
        /// to a sidebar module key such as "PagePos", or is null.
        /// </summary>
        private static TopTabVm Tab(string aKey, string aModuleKey)
            => new TopTabVm {Key = aKey, Text = T.Get(aKey), ModuleKey = aModuleKey};

        /// <summary>
        /// This is evaluated on each access, so the text follows the current translation.
        /// </summary>
        private static string Settings => Txt("mnuSettings", "Instellingen");

        /// <summary>
        /// lSettings is computed once and reused for most items. MenuItem drops hidden items, and
        /// AddGroup drops a group that is empty or whose visible flag is false.
        /// </summary>
        private static TopTabVm MembersTab(BusinessLayer.Employee e, BusinessLayer.Club c, int aMonths)
        {
            TopTabVm lTab = Tab("mnuMemberMaintenance", "PageMembers");
            bool lSettings = Gate(() => e.AllowSettings);

            // The member group has no visible flag, so it shows whenever lSettings is true.
            TopMenuGroupVm lLeden = MenuGroup(Txt("LBLMEMBERS", "Leden"));
            MenuItem(lLeden, lSettings, "LBLDOCUMENTS", Txt("lbldocuments", "Documenten"), (PackIconLucideKind)588);
            MenuItem(lLeden, lSettings, "LBLSTATUSES", Txt("lblmemberstatus", "Ledenstatus"), (PackIconLucideKind)345);
            MenuItem(lLeden, lSettings, "LBLTESTTYPE", Txt("lblTestType", "FitTest Type"), (PackIconLucideKind)4);
            AddGroup(lTab, lLeden);

            TopMenuGroupVm lSubs = MenuGroup(Txt("NodeSubs", "Abonnementen"));
            // Membership types use their own rights instead of lSettings.
            MenuItem(lSubs, Gate(() => e.AllowSubMaintain && c.AllowMaintainSubscriptions),
                "MAINTAINSUBS", Txt("lblMembershipTypes", "Lidmaatschapstypes"), (PackIconLucideKind)803);
            MenuItem(lSubs, lSettings, "LBLOPTIONS", Txt("lbloptions", "Opties"), (PackIconLucideKind)835);
            MenuItem(lSubs, lSettings, "LBLGROUPS2", Txt("lblSubscriptionGroups", "Lidmaatschapsgroepen"), (PackIconLucideKind)654);
            MenuItem(lSubs, lSettings, "LBLACTIONS", Txt("lblactions", "Acties"), (PackIconLucideKind)122);
            MenuItem(lSubs, lSettings, "TABFREEZINGS", Txt("TABFREEZINGS", "Bevriezingen"), (PackIconLucideKind)1252);
            // The club's member option also gates the group, even though the tab itself already
            // needs it.
            AddGroup(lTab, lSubs, c.AllowMembers);

            // The second argument sets IsConfig on the group.
            TopMenuGroupVm lHardware = MenuGroup(Txt("lblHardware", "Hardware"), true);
            MenuItem(lHardware, lSettings, "TABCUSTOMERDISPLAY", Txt("ttlClientDisplayForm", "Check-in punten"), (PackIconLucideKind)932);
            MenuItem(lHardware, lSettings, "MNUIDCARDS", Txt("LBLIDCARDS", "Lidkaarten"), (PackIconLucideKind)459);
            AddGroup(lTab, lHardware);

            TopMenuGroupVm lTools = MenuGroup(Txt("BTNTOOLS", "Tools"), true);
            // Importing needs the settings right and a club with a positive Id.
            MenuItem(lTools, lSettings && Gate(() => c.Id > 0), "MNUIMPORTMEMBERS", Txt("mnuImportMembers", "Importeer leden"), (PackIconLucideKind)1458);
            // This uses the same threshold of -2 as the tab gate in BuildTopTabs.
            MenuItem(lTools, aMonths >= -2 && Gate(() => e.AllowMemberPayAdd), "MNUAUTOSUBS", Txt("mnuAutoSubs", "Abonnementen verlengen"), (PackIconLucideKind)1127);
            AddGroup(lTab, lTools, c.AllowMembers);

            // The footer text falls back to the general settings label when "mnuSettings4" has no
            // translation.
            FooterLink(lTab, lSettings, "MNUSETTINGS4", Txt("mnuSettings4", Settings), (PackIconLucideKind)1199);
            return lTab;
        }

        /// <summary>
        /// The items are gated by the employee update right, and the footer by the settings and
        /// employee rights.
        /// </summary>
        private static TopTabVm EmployeesTab(BusinessLayer.Employee e)
        {
            TopTabVm lTab = Tab("BTNEMPLOYEES", "PageEmployees");
            bool lSettings = Gate(() => e.AllowEmployeeUpdate);

            // Eén lijst, zonder kop.
            TopMenuGroupVm lList = MenuGroup(Txt("BTNEMPLOYEES", "Personeel"));
            // The list is added without a visible header.
            lList.ShowHeader = false;
            MenuItem(lList, lSettings, "LBLEMPGROUPS", Txt("lblempGroups", "Personeelsgroepen"), (PackIconLucideKind)1474);
            MenuItem(lList, lSettings, "LBLAUTHORISATIONGROUPS", Txt("lblAuthorisationGroups", "Autorisatiegroepen"), (PackIconLucideKind)1209);
            AddGroup(lTab, lList);

            FooterLink(lTab, Gate(() => e.AllowSettings && e.AllowEmployee),
                "MNUSETTINGS5", Txt("mnuSettings5", Settings), (PackIconLucideKind)1199);
            return lTab;
        }

        /// <summary>
        /// The first three items are always shown, and the rest depend on club parameters equal to
        /// "1". The groups therefore always have items, and the tab always has both groups.
        /// </summary>
        private static TopTabVm PlannerTab(BusinessLayer.ConnectedUser aUser, BusinessLayer.Club c)
        {
            TopTabVm lTab = Tab("mnuPlanner", "PagePlanner");

            TopMenuGroupVm lCalendars = MenuGroup(Txt("NODECALENDARS", "Roosters"));
            MenuItem(lCalendars, true, "LBLROOMS", Txt("lblRooms", "Locaties"), (PackIconLucideKind)870);
            AddGroup(lTab, lCalendars);

            TopMenuGroupVm lActivities = MenuGroup(Txt("LBLPLANNERPROGRAMS", "Activiteiten"));
            MenuItem(lActivities, true, "NODEMAINTENANCE", Txt("LBLPLANNERPROGRAMS", "Activiteiten"), (PackIconLucideKind)255);
            MenuItem(lActivities, true, "LBLGROUPS", Txt("lblActivityGroups", "Activiteitengroepen"), (PackIconLucideKind)1201);
            // Each parameter is read separately through Param, so one failing read hides only its
            // own item.
            MenuItem(lActivities, Param(aUser, c, "enable_categories") == "1",
                "LBLCATEGORIES", Txt("lblcategories", "Categorieën"), (PackIconLucideKind)807);
            MenuItem(lActivities, Param(aUser, c, "enable_tags") == "1",
                "LBLTAGS", Txt("lbltags", "Tags"), (PackIconLucideKind)1368);
            MenuItem(lActivities, Param(aUser, c, "enable_equipment") == "1",
                "LBLEQUIPMENT", Txt("lblmaterial", "Materiaal"), (PackIconLucideKind)511);
            MenuItem(lActivities, Param(aUser, c, "enable_multi_activities") == "1",
                "LBLARRANGEMENTS", Txt("lblmultiactivities", "Multi-activiteiten"), (PackIconLucideKind)253);
            AddGroup(lTab, lActivities);
            return lTab;
        }

        /// <summary>
        /// Every item shares the tab's POS gate from BuildTopTabs, and only some items add their
        /// own rights or parameters.
        /// </summary>
        private static TopTabVm PosTab(BusinessLayer.ConnectedUser aUser, BusinessLayer.Employee e,
            BusinessLayer.Club c)
        {
            TopTabVm lTab = Tab("mnuBar", "PagePos");

            TopMenuGroupVm lDaily = MenuGroup(Txt("LBLDAYLY", "Dagelijks"));
            // Orders need the general settings right.
            MenuItem(lDaily, Gate(() => e.AllowSettings), "LBLORDERS", Txt("lblOrders", "Orders"), (PackIconLucideKind)374);
            MenuItem(lDaily, true, "LBLBALANCE", Txt("lblbalance", "Balans"), (PackIconLucideKind)1166);
            MenuItem(lDaily, Gate(() => e.AllowCouponRead), "LBLCOUPONS", Txt("lblcoupons", "Cadeaubonnen"), (PackIconLucideKind)678);
            // Vouchers need both the club parameter and the employee's voucher read right.
            MenuItem(lDaily, Param(aUser, c, "enable_vouchers") == "1" && Gate(() => e.AllowVoucherRead),
                "LBLVOUCHERS", Txt("lblvouchers", "Vouchers"), (PackIconLucideKind)1396);
            // The monthly closing entry depends on MonthlyClosingContext.IsAllowed, and an
            // exception there hides it.
            MenuItem(lDaily, Gate(() => BusinessLayer.General.MonthlyClosing.MonthlyClosingContext.IsAllowed(aUser, e)),
                "MNUMONTHLYCLOSING", Txt("lblMonthlyClosing", "Maandafsluiting"), (PackIconLucideKind)243);
            AddGroup(lTab, lDaily);

            TopMenuGroupVm lArticles = MenuGroup(Txt("lblArticles", "Artikels"));
            MenuItem(lArticles, true, "NODEMAINTENANCE2", Txt("lblArticles", "Artikels"), (PackIconLucideKind)997);
            MenuItem(lArticles, true, "LBLSTOCK", Txt("lblstock", "Stock"), (PackIconLucideKind)214);
            MenuItem(lArticles, true, "LBLBARGROUP", Txt("lblBarGroups", "Bar groepen"), (PackIconLucideKind)639);
            AddGroup(lTab, lArticles);

            TopMenuGroupVm lSales = MenuGroup(Txt("NODESALES", "Verkoop"));
            MenuItem(lSales, true, "NODELAYOUT", Txt("NODELAYOUT", "Layout"), (PackIconLucideKind)806);
            MenuItem(lSales, true, "LBLTABLES", Txt("lblTables", "Tafels"), (PackIconLucideKind)1478);
            MenuItem(lSales, true, "LBLTABLESLAYOUT", Txt("lblFloorPlans", "Grondplannen"), (PackIconLucideKind)869);
            MenuItem(lSales, true, "LBLLOCATION", Txt("lblBarRooms", "Bar locaties"), (PackIconLucideKind)1338);
            AddGroup(lTab, lSales);

            // This lSettings is a menu group, marked as configuration through the second argument
            // of MenuGroup.
            TopMenuGroupVm lSettings = MenuGroup(Settings, true);
            MenuItem(lSettings, true, "LBLMAINTAINPAYMETHODS", Txt("LBLMAINTAINPAYMETHODS", "Betaalwijzen"), (PackIconLucideKind)1499);
            MenuItem(lSettings, true, "LBLREVENUEGROUPS", Txt("lblRevenueGroups", "Omzetgroepen"), (PackIconLucideKind)300);
            // Both invoice settings items share this one combined check.
            bool lInvoices = Gate(() => e.AllowSettings && e.AllowInvoices && c.AllowInvoices);
            MenuItem(lSettings, lInvoices, "LBLINVOICERELATIONS", Txt("lblinvoicerelations", "Dossiers"), (PackIconLucideKind)643);
            MenuItem(lSettings, lInvoices, "LBLSTATUSES2", Txt("lblInvoiceStatuses", "Factuurstatussen"), (PackIconLucideKind)828);
            // The item is shown only when the running App has client settings with a non-empty
            // ShopMasterUrl; a missing App or settings gives an empty string and hides it.
            MenuItem(lSettings, Gate(() => ((System.Windows.Application.Current as App)?.ClientSettings?.ShopMasterUrl ?? string.Empty).Length > 0),
                "SHOPMASTER", "ShopMaster", (PackIconLucideKind)1220);
            AddGroup(lTab, lSettings);

            // The footer link is always added on this tab.
            FooterLink(lTab, true, "MNUSETTINGS3", Txt("mnuSettings3", Settings), (PackIconLucideKind)1199);
            return lTab;
        }

        /// <summary>
        /// All items are unconditional; the caller's gate on sales settings decides whether the tab
        /// exists.
        /// </summary>
        private static TopTabVm SalesTab()
        {
            TopTabVm lTab = Tab("lblSalesModule", "PageSales");

            TopMenuGroupVm lSales = MenuGroup(Txt("NODESALES", "Verkoop"));
            MenuItem(lSales, true, "LBLPROCESSSTEPS", Txt("lblsalesflow", "Verkoopflow"), (PackIconLucideKind)1525);
            MenuItem(lSales, true, "LBLSALESSOURCES", Txt("lblSalesSources", "Bronnen"), (PackIconLucideKind)886);
            MenuItem(lSales, true, "LBLSALESREASONNOTSIGNIN", Txt("lblSalesReasonNotSignIn", "Reden om niet in te schrijven"), (PackIconLucideKind)352);
            AddGroup(lTab, lSales);

            TopMenuGroupVm lExits = MenuGroup(Txt("lblSalesExits", "Exitgesprek"));
            MenuItem(lExits, true, "LBLSALESEXITMETHOD", Txt("lblSalesExitMethod", "Wijze van opzegging"), (PackIconLucideKind)500);
            MenuItem(lExits, true, "LBLSALESEXITCALLSCRIPT", Txt("lblSalesExitCallScript", "Belscript Exitgesprek"), (PackIconLucideKind)1049);
            AddGroup(lTab, lExits);
            return lTab;
        }

        /// <summary>
        ///     De rapporten die zojuist gekozen werden, per collega bewaard.
        /// </summary>
        public static List<int> RecentReportIds(BusinessLayer.ConnectedUser aUser)
        {
            // Reads the comma-separated list stored in the "Gui" section under "recent_reports_"
            // plus the employee id. Only positive ids are kept, first occurrence first. For
            // example "7, 3,abc,7,0" gives [7, 3]. A missing App, missing settings or an employee
            // id of 0 or less gives an empty list, and an exception returns whatever was parsed up
            // to that point.
            var lIds = new List<int>();
            try
            {
                Drabezo.TorveNo.Logon.ClientSettings lSettings = (System.Windows.Application.Current as App)?.ClientSettings;
                int lEmployee = aUser?.CurrentEmployee?.Id ?? 0;
                if (lSettings == null || lEmployee <= 0)
                    return lIds;

                // A null read becomes an empty string, and its single empty part fails TryParse,
                // so the result is an empty list.
                string lRaw = lSettings.INIRead(lSettings.IniFilePath, "Gui", "recent_reports_" + lEmployee)
                              ?? string.Empty;
                foreach (string lPart in lRaw.Split(','))
                {
                    if (int.TryParse(lPart.Trim(), out int lId) && lId > 0 && !lIds.Contains(lId))
                        lIds.Add(lId);
                }
            }
            catch
            {
            }
            return lIds;
        }

        /// <summary>
        ///     Bewaart het juist gekozen rapport, zoals de quick-access-toolbar
        ///     in een programma. Maximaal vijf.
        /// </summary>
        public static void RememberReport(BusinessLayer.ConnectedUser aUser, int aReportId)
        {
            // Moves the report to the front and keeps at most five ids. For example [4, 9, 2, 7,
            // 5] with report 2 becomes [2, 4, 9, 7, 5], and with report 8 it becomes [8, 4, 9, 2,
            // 7], so 5 drops off. Ids of 0 or less and a missing employee are ignored, and
            // failures are only logged.
            try
            {
                Drabezo.TorveNo.Logon.ClientSettings lSettings = (System.Windows.Application.Current as App)?.ClientSettings;
                int lEmployee = aUser?.CurrentEmployee?.Id ?? 0;
                if (lSettings == null || lEmployee <= 0 || aReportId <= 0)
                    return;

                // Reading through RecentReportIds first removes duplicates and invalid parts
                // before the new id goes in.
                List<int> lIds = RecentReportIds(aUser);
                lIds.Remove(aReportId);
                lIds.Insert(0, aReportId);
                lSettings.WriteGuiClientSetting(
                    "recent_reports_" + lEmployee,
                    string.Join(",", lIds.Take(5)));
            }
            catch (Exception ex)
            {
                DebugLog.Warn("recente rapporten: " + ex.Message, "Menu");
            }
        }

        /// <summary>
        /// ModuleKey is null and IsReports is true. The tab holds a Recent group, a general group
        /// for reports without a folder, and one group per folder, filled with active reports of
        /// type Report that this employee can access. An exception is logged and keeps the groups
        /// built so far, and the footer is still added afterwards.
        /// </summary>
        private static TopTabVm ReportsTab(BusinessLayer.ConnectedUser aUser, BusinessLayer.Employee e)
        {
            // Key NodeReports.
            var lTab = new TopTabVm
                {Key = "NodeReports", Text = T.Get("NodeReports"), ModuleKey = null, IsReports = true};
            try
            {
                // Gate sits inside the Where, so a throwing check drops only that one report.
                var lReports = aUser.Reports.Cast<BusinessLayer.Report>()
                    .Where(r => Gate(() => r.Active
                                           && r.ReportType == BusinessLayer.ReportType.Report
                                           && aUser.Reports.HasAccess(r.Id, e)))
                    .ToList();

                // Eerst wat deze collega zojuist gekozen heeft.
                var lRecent = MenuGroup(Txt("lblRecent", "Recent"));
                // The Recent order follows the stored order. Stored ids that are no longer active
                // or accessible are skipped.
                foreach (int lId in RecentReportIds(aUser))
                {
                    BusinessLayer.Report lFound = lReports.FirstOrDefault(x => x.Id == lId);
                    if (lFound != null)
                        lRecent.Items.Add(ReportItem(lFound));
                }
                // Verborgen zonder items.
                lRecent.IsVisible = lRecent.Items.Count > 0;
                // This is added with Groups.Add instead of AddGroup, so the group is always
                // present and IsVisible decides whether it shows.
                lTab.Groups.Add(lRecent);

                // Algemene lijst, per tien.
                var lGeneral = MenuGroup(Txt("lblgeneral", "Algemeen"));
                // Limit is set to 10 here and on each folder group.
                lGeneral.Limit = 10;
                foreach (BusinessLayer.Report lReport in lReports.Where(r => string.IsNullOrEmpty(r.Folder)))
                    lGeneral.Items.Add(ReportItem(lReport));
                AddGroup(lTab, lGeneral);

                // Folder.
                foreach (string lFolder in aUser.Reports.GetFolderList(false))
                {
                    // Empty folder names are skipped; reports without a folder are already in the
                    // general group. A report whose folder is not returned by GetFolderList
                    // appears in no group.
                    if (string.IsNullOrEmpty(lFolder))
                        continue;
                    var lGroup = MenuGroup(lFolder);
                    lGroup.Limit = 10;
                    // A null folder is compared as an empty string.
                    foreach (BusinessLayer.Report lReport in lReports.Where(r => (r.Folder ?? string.Empty) == lFolder))
                        lGroup.Items.Add(ReportItem(lReport));
                    AddGroup(lTab, lGroup);
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("Rapporten in het menu: " + ex.Message, "Menu");
            }

            // Managing reports needs the settings right.
            FooterLink(lTab, Gate(() => e.AllowSettings), "NODEMAINTENANCE4", Txt("lblManageReports", "Rapporten beheren"), (PackIconLucideKind)1199);
            return lTab;
        }

        /// <summary>
        /// All report items share the key "REPORT"; the Report in Tag tells them apart.
        /// </summary>
        private static TopMenuItemVm ReportItem(BusinessLayer.Report aReport)
            => new TopMenuItemVm {Key = "REPORT", Text = aReport.Description, Tag = aReport};

        /// <summary>
        /// aConfig sets IsConfig; it defaults to false.
        /// </summary>
        private static TopMenuGroupVm MenuGroup(string aHeader, bool aConfig = false)
            => new TopMenuGroupVm {Header = aHeader, IsConfig = aConfig};

        /// <summary>
        /// Hidden items are never created, so the group's item count reflects only visible entries.
        /// </summary>
        private static void MenuItem(TopMenuGroupVm aGroup, bool aVisible, string aKey, string aText,
            MahApps.Metro.IconPacks.PackIconLucideKind aGlyph)
        {
            if (!aVisible)
                return;
            aGroup.Items.Add(new TopMenuItemVm {Key = aKey, Text = aText, Glyph = aGlyph});
        }

        /// <summary>
        /// Footer links follow the same rule: a hidden link is not added.
        /// </summary>
        private static void FooterLink(TopTabVm aTab, bool aVisible, string aKey, string aText,
            MahApps.Metro.IconPacks.PackIconLucideKind aGlyph)
        {
            if (!aVisible)
                return;
            aTab.Footer.Add(new TopMenuItemVm {Key = aKey, Text = aText, Glyph = aGlyph});
        }

        /// <summary>
        /// A group is added only when it is visible and has at least one item.
        /// </summary>
        private static void AddGroup(TopTabVm aTab, TopMenuGroupVm aGroup, bool aVisible = true)
        {
            if (!aVisible || aGroup.Items.Count == 0)
                return;
            aTab.Groups.Add(aGroup);
        }

        /// <summary>
        /// The text from T.Or is used unless it is empty or equals the id, ignoring case; that case
        /// counts as untranslated. For example, if T.Or("lblRooms", "Locaties") returned
        /// "LBLROOMS", the result is "Locaties".
        /// </summary>
        private static string Txt(string aId, string aFallback)
        {
            string lText = T.Or(aId, aFallback);
            return !string.IsNullOrEmpty(lText) && !string.Equals(lText, aId, StringComparison.OrdinalIgnoreCase)
                ? lText
                : aFallback;
        }


        /// <summary>
        ///     Helpdesk en licentie, zichtbaar voor wie niet ingelogd is.
        /// </summary>
        private static TopTabVm HelpTab(BusinessLayer.ConnectedUser aUser)
        {
            // ModuleKey is null, so the help tab is linked to no sidebar module. Every step that
            // can fail has its own try, so the tab is always returned.
            TopTabVm lTab = Tab("MNUHELP", null);

            var lNewSupport = new TopMenuGroupVm {Header = "Support"};
            lNewSupport.Items.Add(new TopMenuItemVm {Key = "CLUBASSIST", Text = "Club Assist", Glyph = (PackIconLucideKind)818});
            // Het supportcentrum alleen op een portal-database en voor een beheerder.
            bool lPortalDb = false;
            bool lAdmin = false;
            try
            {
                // Each probe has its own try, so a failure leaves only that flag false.
                lPortalDb = aUser?.CurrentClub != null
                            && Param(aUser, aUser.CurrentClub, "is_portal_db") == "1";
            }
            catch
            {
            }
            try
            {
                BusinessLayer.Employee lEmployee = aUser?.CurrentEmployee;
                // An employee counts as administrator only with a positive Id and when
                // IsAdministrator agrees.
                lAdmin = lEmployee != null && lEmployee.Id > 0
                         && BusinessLayer.General.MonthlyClosing.MonthlyClosingContext.IsAdministrator(lEmployee);
            }
            catch
            {
            }
            // The support centre item needs both the portal flag and administrator status, and it
            // shares its text with the first item, adding a subtitle.
            if (lPortalDb && lAdmin)
                lNewSupport.Items.Add(new TopMenuItemVm
                {
                    Key = "SUPPORTCENTER",
                    Text = "Club Assist",
                    Subtitle = T.Or("lblSupportCentre", "Supportcentrum"),
                    Glyph = (PackIconLucideKind)934
                });
            // Helpdesk and release notes are always added after the optional support centre item.
            lNewSupport.Items.Add(new TopMenuItemVm {Key = "HELPDESK", Text = T.Or("mnuContactSupport", "Contacteer Helpdesk"), Glyph = (PackIconLucideKind)858});
            lNewSupport.Items.Add(new TopMenuItemVm {Key = "RELEASENOTES", Text = T.Or("mnuReleaseNotes", "Release notes"), Glyph = (PackIconLucideKind)1258});
            lTab.Groups.Add(lNewSupport);

            // The license group reuses the "mnuLicense" translation for both the header and an
            // item.
            TopMenuGroupVm lLicense = new TopMenuGroupVm();
            lLicense.Header = T.Or("mnuLicense", "Gebruiksrecht");
            lLicense.Items.Add(new TopMenuItemVm {Key = "CHECKLICENSE", Text = T.Or("lblCheckNewLicense", "Check op nieuwe licentie"), Glyph = (PackIconLucideKind)114});
            lLicense.Items.Add(new TopMenuItemVm {Key = "LICENSE", Text = T.Or("mnuLicense", "Gebruiksrecht"), Glyph = (PackIconLucideKind)787});
            lTab.Groups.Add(lLicense);

            // Versie-info groep met Upgrade-tegel.
            TopMenuGroupVm lUpgrade = new TopMenuGroupVm();
            // The version group holds the upgrade item and the item for switching back to the
            // classic interface.
            lUpgrade.Header = T.Or("lblversion", "Versie");
            lUpgrade.Items.Add(new TopMenuItemVm {Key = "UPGRADE", Text = T.Or("Upgrade", "Upgrade"), Glyph = (PackIconLucideKind)335});
            lUpgrade.Items.Add(new TopMenuItemVm {Key = "BACKTOCLASSIC", Text = "Back to the classic TorveNo", Glyph = (PackIconLucideKind)1449});
            lTab.Groups.Add(lUpgrade);

            // When the entry assembly or its version cannot be read, the version stays empty and
            // the footer text has no " · " suffix.
            string lVersion = string.Empty;
            try
            {
                lVersion = System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version?.ToString()
                           ?? string.Empty;
            }
            catch
            {
            }
            // The text is the about label, a fixed name and, when known, a middle dot and the
            // version.
            FooterLink(lTab, true, "ABOUT", T.Or("lblAbout", "Over") + " TorveNo"
                                             + (lVersion.Length > 0 ? " · " + lVersion : string.Empty),
                (PackIconLucideKind)774);
            return lTab;
        }


        /// <summary>
        /// Freezing makes the image immutable in WPF. Any failure in loading or freezing returns
        /// null.
        /// </summary>
        private static System.Windows.Media.ImageSource Png(string aPath)
        {
            try
            {
                ImageSource lImage = AppIcons.Source(aPath);
                lImage.Freeze();
                return lImage;
            }
            catch
            {
                return null;
            }
        }


        // -- Kalenders ---------------------------------------------------------

        /// <summary>
        ///     De kalenders van de club (alle bij club 0, of alle bij
        ///     planner_show_all_calendars = '1'), telkens alleen met toegang.
        /// </summary>
        private static IEnumerable<BusinessLayer.CalendarGroup> PlannerCalendars(BusinessLayer.ConnectedUser aUser,
            BusinessLayer.Employee e, BusinessLayer.Club c)
        {
            // A calendar is kept when it belongs to the current club, when the club Id is 0, or
            // when "planner_show_all_calendars" is "1", and in every case only when HasAccess
            // passes. The inner try skips a single failing calendar, and the outer one returns the
            // calendars gathered so far.
            var lList = new List<BusinessLayer.CalendarGroup>();
            try
            {
                bool lShowAll = Param(aUser, c, "planner_show_all_calendars") == "1";
                foreach (BusinessLayer.CalendarGroup lItem in aUser.CalendarGroups.CalendarGroupList)
                {
                    try
                    {
                        if ((lItem.OwnerId == c.Id || c.Id == 0 || lShowAll) && lItem.HasAccess(e))
                            lList.Add(lItem);
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
            return lList;
        }

        /// <summary>
        /// Builds the same calendar items as the planner group in Build, using a temporary group
        /// only as a container, and returns a copy of its items. A missing employee or club gives
        /// an empty list.
        /// </summary>
        internal static List<SidebarItemVm> PlannerCalendarItems(BusinessLayer.ConnectedUser aUser)
        {
            var lGroup = new SidebarGroupVm();

            BusinessLayer.Employee e = aUser?.CurrentEmployee;
            BusinessLayer.Club c = aUser?.CurrentClub;
            if (e == null || c == null)
                return lGroup.Items.ToList();

            foreach (BusinessLayer.CalendarGroup lCalendar in PlannerCalendars(aUser, e, c))
                ItemLiteral(lGroup, "NodeCalendar_" + lCalendar.Id, lCalendar.Description, "event_32",
                    null, SidebarIcons.FromCalendar(lCalendar));

            return lGroup.Items.ToList();
        }


        /// <summary>
        ///     Naam van de eerste verkoopkalender van de club, anders het
        ///     standaardlabel.
        /// </summary>
        internal static string SalesCalendarLabel(BusinessLayer.ConnectedUser aUser, BusinessLayer.Club c)
        {
            // Returns the first sales calendar's description when it is not blank. An empty list,
            // a blank description or an exception falls back to the translated "btnCalendar".
            try
            {
                List<BusinessLayer.Sales.Calendar> lCalendars =
                    aUser.SalesCalendarFactory.GetCalendars(c.Id);
                if (lCalendars.Count > 0 && !string.IsNullOrWhiteSpace(lCalendars[0].Description))
                    return lCalendars[0].Description;
            }
            catch
            {
            }
            return T.Get("btnCalendar");
        }


        // -- Barschermen -------------------------------------------------------

        /// <summary>
        ///     De barschermen, één per groep van het actieve kassapunt's layout.
        /// </summary>
        internal static List<Tuple<int, string, System.Windows.Media.Color?>> BarGroups(BusinessLayer.ConnectedUser aUser)
        {
            // The POS point comes from the client settings and defaults to 1 when the App or its
            // settings are missing. A point not found in aUser.PosPoints falls back to point 1's
            // layout. A null layout or an exception returns what was gathered so far.
            var lList = new List<Tuple<int, string, System.Windows.Media.Color?>>();
            try
            {
                int lPoint = (System.Windows.Application.Current as App)?.ClientSettings?.PosPointId ?? 1;
                BusinessLayer.PosLayout lLayout = aUser.PosPoints.Contains(lPoint)
                    ? aUser.PosPoints.FindById(lPoint)?.Layout
                    : aUser.PosPoints.FindById(1)?.Layout;
                if (lLayout == null)
                    return lList;

                foreach (BusinessLayer.LayoutGroup lItem in lLayout.LayoutGroups())
                {
                    // Null layout entries and groups not found in the PosGroups master data are
                    // skipped.
                    BusinessLayer.PosGroup lGroup = lItem == null
                        ? null
                        : aUser.PosGroups?.FindById(lItem.GroupId);
                    // De omschrijving komt uit de stamgegevens, niet uit de layout.
                    if (lGroup == null)
                        continue;
                    System.Windows.Media.Color? lColor = null;
                    try
                    {
                        if (lGroup.HasColor)
                        {
                            // The stored integer is read as ARGB and only R, G and B are kept, so
                            // the colour is always opaque. For example 0x80FF0000 gives an opaque
                            // red (255, 0, 0).
                            System.Drawing.Color lDraw = System.Drawing.Color.FromArgb(lGroup.Color);
                            lColor = System.Windows.Media.Color.FromRgb(lDraw.R, lDraw.G, lDraw.B);
                        }
                    }
                    catch
                    {
                    }
                    // A failed colour conversion leaves lColor null, so the group is still listed
                    // but without a colour.
                    lList.Add(Tuple.Create(lItem.GroupId, lGroup.Description, lColor));
                }
            }
            catch
            {
            }
            return lList;
        }

        /// <summary>
        /// Without a colour the item gets the "cashier_new" glyph or bitmap. With a colour it gets
        /// a frozen brush as ColorBar and no glyph or icon. The key is "BARGROUP_" plus the group
        /// id, and the name doubles as the tooltip.
        /// </summary>
        internal static SidebarItemVm BarItem(int aGroupId, string aName, System.Windows.Media.Color? aColor)
        {
            if (!aColor.HasValue)
                return WithGlyph(new SidebarItemVm {Key = "BARGROUP_" + aGroupId, Text = aName, Tooltip = aName},
                    "cashier_new");

            SolidColorBrush lBrush = new SolidColorBrush(aColor.Value);
            // A frozen brush cannot change and can be used from any thread in WPF.
            lBrush.Freeze();

            return new SidebarItemVm
            {
                Key = "BARGROUP_" + aGroupId,
                Text = aName,
                Tooltip = aName,
                ColorBar = lBrush
            };

        }


        // -- Hulp --------------------------------------------------------------

        /// <summary>
        ///     Een voorwaarde voor rechten en instellingen. Loopt de controle op
        ///     een fout, dan betekent dat "niet toevoegen".
        /// </summary>
        private static bool Gate(Func<bool> aCheck)
        {
            // Any exception from the check becomes false, so a failing right or setting hides the
            // entry instead of breaking the menu.
            try
            {
                return aCheck();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A null value or an exception gives an empty string, so callers can compare to "1"
        /// without null checks.
        /// </summary>
        private static string Param(BusinessLayer.ConnectedUser aUser, BusinessLayer.Club c, string aName)
        {
            try
            {
                return aUser.GetParameterValue(aName, c.Id) ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The text is translated through T.Get, and the icon key is resolved by WithGlyph.
        /// aIsAction marks a module without groups, such as check-in.
        /// </summary>
        private static SidebarModuleVm Module(string aKey, string aTextId, string aIcon, bool aIsAction = false)
            => WithGlyph(new SidebarModuleVm {Key = aKey, Text = T.Get(aTextId), IsAction = aIsAction}, aIcon);

        /// <summary>
        ///     De Lucide-tekening, en anders het PNG-icoon.
        /// </summary>
        private static SidebarModuleVm WithGlyph(SidebarModuleVm aModule, string aIcon)
        {

            // A known glyph sets Glyph and GlyphColor; otherwise the bitmap from SidebarIcons.Get
            // is used and Glyph stays unset.
            if (SidebarIcons.TryGlyph(aIcon, out PackIconLucideKind lKind, out Brush lColor))
            { aModule.Glyph = lKind; aModule.GlyphColor = lColor; }
            else
            { aModule.Icon = SidebarIcons.Get(aIcon); }
            return aModule;
        }

        private static SidebarItemVm WithGlyph(SidebarItemVm aItem, string aIcon)
        {

            // This does the same for items: a glyph with its colour when known, else the bitmap.
            if (SidebarIcons.TryGlyph(aIcon, out PackIconLucideKind lKind, out Brush lColor))
            {
                aItem.Glyph = lKind;
                aItem.GlyphColor = lColor;
            }
            else
            { aItem.Icon = SidebarIcons.Get(aIcon); }
            return aItem;
        }

        /// <summary>
        /// The group is attached to the module at once, so a group that gets no items must be
        /// removed later, which Build does at its end.
        /// </summary>
        private static SidebarGroupVm Group(SidebarModuleVm aModule, string aTextId)
        {
            var lGroup = new SidebarGroupVm {Header = T.Get(aTextId)};
            aModule.Groups.Add(lGroup);
            return lGroup;
        }

        /// <summary>
        /// The text is translated from aTextId; the tooltip id, when given, is translated in
        /// ItemLiteral.
        /// </summary>
        private static void Item(SidebarGroupVm aGroup, string aKey, string aTextId, string aIcon,
            string aTooltipId = null)
            => ItemLiteral(aGroup, aKey, T.Get(aTextId), aIcon, aTooltipId);

        private static void ItemLiteral(SidebarGroupVm aGroup, string aKey, string aText, string aIcon,
            string aTooltipId = null, ImageSource aImage = null)
        {
            // A given image is used directly and skips the glyph lookup. Otherwise the icon key
            // decides. The tooltip is the text itself unless a tooltip id is given, which is then
            // translated.
            SidebarItemVm lItem = aImage != null
                ? new SidebarItemVm { Key = aKey, Text = aText, Icon = aImage,
                    Tooltip = string.IsNullOrEmpty(aTooltipId) ? aText : T.Get(aTooltipId) }
                : WithGlyph(new SidebarItemVm { Key = aKey, Text = aText,
                    Tooltip = string.IsNullOrEmpty(aTooltipId) ? aText : T.Get(aTooltipId) }, aIcon);
            aGroup.Items.Add(lItem);
        }

    }
}
