/*
 * Holds a fixed catalogue of application features. Each one is a FeatureDescriptor carrying a key,
 * display text, an MVC controller/action target, a navigation path and an access predicate over an
 * Employee. The list is built once, when FeatureCatalog's static state is initialised, and the
 * same instances are handed out through All. ForEmployee filters that list through Permits, which
 * first rejects sales-module features for a club without sales and then runs the feature's
 * predicate. Find resolves a single descriptor from a loosely formatted key. Settings entries all
 * point at one settings screen and are told apart only by their slug.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// A mutable class with public fields. The catalogue hands out the same instances to every
    /// caller, so assigning a field on a returned descriptor changes what all later lookups see.
    /// </summary>
    public class FeatureDescriptor
    {
        public string Key;
        public string Title;
        public string Description;
        public string Controller;
        public string Action;
        public string NavPath;
        /// <summary>
        /// Defaults to a predicate that admits every employee, so a descriptor created without
        /// setting it is limited only by the sales-module check. A null predicate makes the call in
        /// Permits throw, and Permits turns that into a denial.
        /// </summary>
        public Func<Employee, bool> Permitted = _ => true;
        /// <summary>
        /// Checked against the club, not the employee, and only inside Permits, before the
        /// predicate runs.
        /// </summary>
        public bool RequiresSalesModule;
        /// <summary>
        /// Set to true only by S. Entries built with F leave it false and keep SettingsSlug at its
        /// field initializer.
        /// </summary>
        public bool IsSettings;
        public string SettingsSlug = "";
    }

    public static class FeatureCatalog
    {
        /// <summary>
        /// Evaluated once from Build. Entry order here is the order in Build, and ForEmployee keeps
        /// that order in its result.
        /// </summary>
        public static IReadOnlyList<FeatureDescriptor> All { get; } = Build();

        /// <summary>
        /// A null club counts as allowing sales, so calling without a club never hides the leads
        /// features on club grounds.
        /// </summary>
        public static List<FeatureDescriptor> ForEmployee(Employee aEmployee, Club aClub = null)
        {
            // Returns an empty list rather than null, so callers can enumerate the result without
            // a null check.
            if (aEmployee == null) return new List<FeatureDescriptor>();
            // Builds a new list on each call, so the caller may modify it without touching All.
            return All.Where(f => Permits(f, aEmployee, aClub)).ToList();
        }

        public static FeatureDescriptor Find(string aKey)
        {
            // A null, empty or whitespace-only key returns null without scanning the catalogue.
            if (string.IsNullOrWhiteSpace(aKey)) return null;
            // Catalogue keys are lower-case, so " Settings_Company " is normalised to
            // "settings_company" and matches. Only the ends are trimmed, so inner spaces still
            // prevent a match.
            var lKey = aKey.Trim().ToLowerInvariant();
            // Takes the first match, so if a key were ever duplicated in Build, the later entry
            // could not be reached through Find. Returns null when nothing matches.
            return All.FirstOrDefault(f => f.Key == lKey);
        }

        /// <summary>
        /// Combines the club-level module gate with the employee-level predicate; both must pass.
        /// </summary>
        public static bool Permits(FeatureDescriptor aFeature, Employee aEmployee, Club aClub)
        {
            if (aFeature == null || aEmployee == null) return false;
            // Example: for "leads_overview" at a club whose AllowSales is false, this returns
            // false even when the employee's own AllowSales is true. With a null club the check
            // passes and only the predicate decides.
            if (aFeature.RequiresSalesModule && !ClubAllowsSales(aClub)) return false;
            // Any exception from a predicate, including a null predicate, denies that one feature
            // instead of failing the whole ForEmployee listing.
            try
            {
                return aFeature.Permitted(aEmployee);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Decides whether the club permits sales-module features. A null club counts as permitting
        /// them.
        /// </summary>
        public static bool ClubAllowsSales(Club aClub)
        {
            // Unlike Permits, a failure here leaves the feature available: an exception while
            // reading AllowSales yields true.
            try
            {
                return aClub == null || aClub.AllowSales;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Most F entries pass the false default for the sales flag; only the three "leads_"
        /// entries pass true, so they need both the club's and the employee's sales permission. The
        /// "tasks" predicate always returns true, so every employee sees it. Several settings
        /// entries add a narrower right to AllowSettings, for example AllowPosSetting for the
        /// financial sections.
        /// </summary>
        private static List<FeatureDescriptor> Build()
        {
            // Keys must stay unique and lower-case for Find to reach each entry. The Description
            // texts describe each feature in prose, including pointers to the right settings_*
            // entry, which matters when adding or renaming keys they refer to.
            return new List<FeatureDescriptor>
            {
                F("dashboard", "Dashboard", "The analytics home page with KPIs and charts for the club.", "Analytics", "Index", "", e => e.AllowAnalytics),
                F("members", "Members", "Search, open and manage members (clients): their profile, subscriptions, reservations, check-ins and payments. Use open_member to jump straight to one member. The overview filters members (also on birthday from/to by day and month, or on date of birth), lets the user show extra columns such as date of birth, and exports the result to Excel with the visible columns — the way to a complete list or file of members' birth dates.", "Members", "Index", "members", e => e.AllowMember),
                F("checkin", "Check-in", "The check-in screen: register member visits and review recent check-ins at the club.", "CheckIn", "Index", "checkin", e => e.AllowCheckIn),
                F("planner_calendars", "Planner / calendars", "SEARCH and browse the planned sessions (activities) across the club's agendas: a search/list view of calendar items where you can open a session and manage its reservations. NOT the place to create or configure agendas — that happens in Settings (see settings_planner).", "Planner", "SearchCalendars", "planner/calendars", e => e.AllowPlanner),
                F("planner_reservations", "Reservations", "Search and manage reservations for planned activities/classes.", "Planner", "SearchReservations", "planner/reservations", e => e.AllowPlannerReservation),
                F("leads_overview", "Leads overview", "Sales leads overview: prospects and their follow-up across the team.", "Leads", "Index", "leads/overview", e => e.AllowSales, true),
                F("leads_search", "Leads search", "Search sales leads/prospects by name or details.", "Leads", "LeadsSearch", "leads/search", e => e.AllowSales, true),
                F("leads_timeline", "Sales timeline", "The sales activity timeline for follow-up on leads.", "Leads", "SalesTimeline", "leads/timeline", e => e.AllowSales, true),
                F("memberships", "Memberships", "Search membership subscriptions (abonnementen) and manage them.", "Memberships", "SearchMembership", "financial/memberships", e => e.AllowSubSearch || e.AllowSubMaintain),
                F("invoicing", "Invoicing", "Search and open invoices; view invoice details and status. Use open_invoice to jump to one invoice.", "Pos", "SearchInvoices", "financial/invoicing", e => e.AllowInvoices),
                F("sales", "POS sales", "The point-of-sale sales screen (kassa) for over-the-counter sales.", "Pos", "SaleIndex", "financial/sales", e => e.AllowMemberPay),
                F("coupons", "Gift vouchers", "Gift vouchers / coupons: issue and look them up.", "Pos", "Coupon", "financial/coupons", e => e.AllowPos),
                F("orders", "Orders", "Payment orders (POS orders): search and open them.", "Pos", "Order", "financial/orders", e => e.AllowPosOrders),
                F("bankbatches", "Bank batches", "Bank batches / CODA import for reconciling payments.", "BankBatch", "Index", "financial/bankbatches", e => e.AllowCoda),
                F("revenue", "Revenue report", "The revenue report (omzetrapport) with turnover figures.", "Pos", "RevenueReport", "financial/revenuereport", e => e.AllowReports),
                F("employees", "Employees", "Manage staff/employees: search and open an employee, edit their access.", "Employees", "Index", "employees", e => e.AllowEmployee),
                F("employees_schedule", "Employee schedule", "The staff schedule/roster calendar.", "Employees", "EmployeeCalendarIndex", "employees/schedule", e => e.AllowEmployee),
                F("tasks", "Tasks", "The task board (kanban) with the team's tasks.", "Home", "TaskDashboard", "employees/tasks", e => true),
                F("coach_exercises", "Coach exercises", "The Coach module: exercises library (virtual fitness / training).", "Coach", "Index", "coach/exercises", e => e.AllowCoach),
                F("coach_workouts", "Coach workouts", "The Coach module: workout schemes (training programmes).", "Coach", "SchemeIndex", "coach/workouts", e => e.AllowCoach),
                F("reports", "Reports", "The reports section with the club's reports.", "Report", "Index", "reports", e => e.AllowReports),
                F("mailbox", "Mailbox", "The mailbox: messages to and from members.", "Mailbox", "Index", "mailbox/messages", e => e.AllowMailBox),
                F("community", "Community", "Community communication: announcements and broadcast messages.", "Communication", "Index", "mailbox/community", e => e.AllowMailBox),

                S("settings", "Settings", "The club/application settings dialog. Prefer one of the specific settings_* features below to jump straight to the right section.", "", e => e.AllowSettings),
                S("settings_company", "Settings — Company info", "The club's company info: contact details (club name, e-mail, address, phone, website, socials), financial details (company name, IBAN/BIC, company number, SEPA mandate prefix), plus opening hours, holidays and access gate control.", "company", e => e.AllowSettings),
                S("settings_appearance", "Settings — Appearance", "The club's public web/app look: web layout and background image, favicon, mobile-app appearance, and the dashboard widgets.", "appearance", e => e.AllowSettings),
                S("settings_platform", "Settings — Platform", "Technical/platform info: product version and release notes, database size, Partner API keys, cloud storage.", "platform", e => e.AllowSettings),
                S("settings_members_profile", "Settings — Member profile", "How the member record/profile is set up: general options, mandatory fields, custom extra fields, member statuses and fit-test types.", "members", e => e.AllowSettings),
                S("settings_forms", "Settings — Member forms", "Online registration web-views (sign-up forms) and other member HTML forms.", "forms", e => e.AllowSettings),
                S("settings_import", "Settings — Import members", "Import members (and leads) from an Excel file.", "import", e => e.AllowSettings),
                S("settings_memberships", "Settings — Memberships", "Define the membership/subscription TYPES the club sells: create and configure subscriptions, their options (add-ons) and subscription groups. A NEW membership type is created here.", "memberships", e => e.AllowSettings),
                S("settings_fitness", "Settings — Fitness/Coach", "The Coach module's library configuration: exercise groups, workout (scheme) groups, muscles and training material.", "fitness", e => e.AllowSettings),
                S("settings_pos", "Settings — Financial main", "Core financial configuration: payment methods, revenue groups and actions/discount codes.", "pos", e => e.AllowSettings && e.AllowPosSetting),
                S("settings_invoice", "Settings — Invoicing", "Invoice configuration: general invoice options, invoice statuses, invoice relations and the invoice/proforma/credit-note document templates.", "invoice", e => e.AllowSettings && e.AllowPosSetting),
                S("settings_bar", "Settings — Bar/POS module", "The bar/POS module configuration: POS ARTICLES (products), stock, bar layouts, bar groups and POS points. A NEW article is created here.", "bar", e => e.AllowSettings && e.AllowPosSetting),
                S("settings_webshop", "Settings — Webshop", "The online webshop: general options and its appearance.", "webshop", e => e.AllowSettings && e.AllowPosSetting),
                S("settings_planner", "Settings — Planner/Agendas", "Planner configuration: CALENDARS/AGENDAS (calendar groups) — a NEW agenda is created here — plus activities/programs, rooms, reservation policy, visibility and activity groups.", "planner", e => e.AllowSettings && e.AllowPlannerSettings),
                S("settings_checkin_points", "Settings — Check-in points", "Check-in points (client displays / kiosk devices) and their settings.", "checkins", e => e.AllowSettings),
                S("settings_checkin_access", "Settings — Check-in access", "The access rules at check-in: what a member needs to get in (reservations, memberships, payments).", "access", e => e.AllowSettings),
                S("settings_automations", "Settings — Automations", "Scheduled automation jobs: payment jobs, database jobs and their templates.", "automations", e => e.AllowSettings),
                S("settings_emailtemplates", "Settings — E-mail templates", "The HTML e-mail templates and the e-mail sending/sender settings.", "emailtemplates", e => e.AllowSettings),
                S("settings_employees", "Settings — Employees & rights", "Employee administration: AUTHORISATION GROUPS (the per-module access rights of staff), employee groups and the employee accounts. Changing what an employee may do happens here.", "employees", e => e.AllowSettings && e.AllowEmployeeUpdate),
                S("settings_hardware", "Settings — Hardware", "Hardware setup: payment terminals (Mollie) and barcode/QR scanners.", "hardware", e => e.AllowSettings),
                S("settings_integrations", "Settings — Integrations", "Third-party integrations and their credentials: Codabox, Google/GTM, Mollie, Proximus SMS, EGYM, Technogym, TouchSystems, InBody, Ponto and Milon Care.", "integrations", e => e.AllowSettings),
            };
        }

        /// <summary>
        /// Every settings entry gets the same Controller "Settings", Action "Index" and NavPath
        /// "settings", so aSlug is the only thing that selects the section. RequiresSalesModule
        /// stays false, so settings never depend on the club's sales flag.
        /// </summary>
        private static FeatureDescriptor S(string aKey, string aTitle, string aDescription, string aSlug, Func<Employee, bool> aPermitted)
        {
            return new FeatureDescriptor
            {
                Key = aKey,
                Title = aTitle,
                Description = aDescription,
                Controller = "Settings",
                Action = "Index",
                NavPath = "settings",
                IsSettings = true,
                SettingsSlug = aSlug,
                Permitted = aPermitted,
            };
        }

        /// <summary>
        /// aRequiresSalesModule defaults to false. IsSettings is not set here, so it stays false
        /// and SettingsSlug keeps its field initializer.
        /// </summary>
        private static FeatureDescriptor F(string aKey, string aTitle, string aDescription, string aController, string aAction, string aNavPath, Func<Employee, bool> aPermitted, bool aRequiresSalesModule = false)
        {
            return new FeatureDescriptor
            {
                Key = aKey,
                Title = aTitle,
                Description = aDescription,
                Controller = aController,
                Action = aAction,
                NavPath = aNavPath,
                Permitted = aPermitted,
                RequiresSalesModule = aRequiresSalesModule,
            };
        }
    }
}
