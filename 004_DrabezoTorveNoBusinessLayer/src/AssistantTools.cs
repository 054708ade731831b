/*
 * Offers the in-app assistant a fixed set of tools and runs the calls the model makes, turning
 * each call into a plain-text ToolOutcome and, for UI actions, AssistantDirective entries.
 * BuildToolsJson builds the tool schema list, filtered by the employee's rights and the club's
 * modules. ExecuteAsync takes the tool name and JSON input the model sent and first lets
 * ExecuteMultiClubAsync refuse, redirect or fan out calls made from the Multi-Club view. It then
 * dispatches to one Do* method per tool. Most Do* methods apply input defaults, check rights
 * through Safe, query a data-layer factory or analytics class for the context's club and format
 * the answer through Ok or Error; the knowledge-base tools fetch JSON over one shared HttpClient.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Drabezo.TorveNo.DataLayer;
using Newtonsoft.Json.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Tool definitions and executor for the in-app assistant. The model picks a tool and parameters, but every call is checked here
    /// against the employee's rights — the model never gets raw SQL or a generic function.
    /// </summary>
    public static class AssistantTools
    {
        /// <summary>
        /// Tool names as sent to the model in BuildToolsJson and matched back in the ExecuteAsync
        /// switch and in mPerClubTools and mOneClubTools, so renaming one changes the name the
        /// model has to use and every place that lists it.
        /// </summary>
        public const string ToolSearch = "search_app";
        public const string ToolNavigate = "navigate_to_feature";
        public const string ToolOpenMember = "open_member";
        public const string ToolOpenInvoice = "open_invoice";
        public const string ToolListActivities = "list_activities";
        public const string ToolReservationRefusals = "get_reservation_refusals";
        public const string ToolListSessions = "list_sessions";
        public const string ToolBookReservation = "book_reservation";
        public const string ToolSearchKb = "search_knowledge_base";
        public const string ToolGetKbArticle = "get_kb_article";
        public const string ToolClubStats = "get_club_stats";
        public const string ToolSubscriptionTypes = "get_subscription_types";
        public const string ToolSubscriptionMix = "get_subscription_mix";
        public const string ToolQueryMembers = "query_members";
        public const string ToolEmailMembers = "email_members";
        public const string ToolExpiringSubs = "get_expiring_subscriptions";
        public const string ToolInactivePaying = "get_inactive_paying_members";
        public const string ToolNetGrowth = "get_net_growth";
        public const string ToolOutstanding = "get_outstanding_balance";
        public const string ToolUnpaidSubs = "get_unpaid_subscriptions";
        public const string ToolSepaRejections = "get_sepa_rejections";
        public const string ToolUnfollowedLeads = "get_unfollowed_leads";
        public const string ToolMemberBriefing = "get_member_briefing";
        public const string ToolClassOccupancy = "get_class_occupancy";
        public const string ToolChurnRisk = "get_churn_risk";
        public const string ToolCompareClubs = "compare_clubs";
        public const string ToolDayClosing = "get_day_closing";
        public const string ToolBusyness = "get_busyness";
        public const string ToolVisitDuration = "get_visit_duration";
        public const string ToolCancelReasons = "get_cancellation_reasons";
        public const string ToolSourceRetention = "get_source_retention";
        public const string ToolTimeIssues = "get_time_registration_issues";
        public const string ToolExerciseLibrary = "get_exercise_library";
        public const string ToolStaffSchedule = "get_staff_schedule";
        public const string ToolWorkedHours = "get_worked_hours";
        public const string ToolTrialConversion = "get_trial_conversion";
        public const string ToolShopRevenue = "get_shop_revenue";
        public const string ToolItemSales = "get_item_sales";
        /// <summary>Answered once per club through the ForClub copy, i.e. over exactly the clubs the employee has access to.</summary>
        private static readonly HashSet<string> mPerClubTools = new HashSet<string>
        {
            ToolClubStats, ToolStaffSchedule, ToolWorkedHours, ToolTrialConversion, ToolShopRevenue, ToolMrr, ToolNoShows, ToolWaitlist, ToolNeverActive,
            ToolTurning18, ToolChurnRate, ToolChurnRisk, ToolDayClosing, ToolBusyness, ToolVisitDuration, ToolCancelReasons, ToolSourceRetention,
            ToolTimeIssues, ToolExerciseLibrary, ToolSubscriptionTypes, ToolSubscriptionMix, ToolQueryMembers, ToolExpiringSubs, ToolInactivePaying, ToolNetGrowth,
            ToolOutstanding, ToolFailedDebits, ToolUnpaidSubs, ToolSepaRejections, ToolUnfollowedLeads, ToolClassOccupancy, ToolReservationRefusals
        };
        /// <summary>cal_id and member ids are club-specific, so these cannot be combined over clubs: in the Multi-Club view they are refused until a club is picked.</summary>
        private static readonly HashSet<string> mOneClubTools = new HashSet<string>
        {
            ToolListActivities, ToolListSessions, ToolBookReservation, ToolCancelPreview, ToolCancelClass, ToolBlockMembers
        };
        /// <summary>
        /// Lower-case English weekday names in Monday-first order. ClassReservationsPerSession
        /// passes the array index (monday = 0 … sunday = 6) as its weekday filter and reads the
        /// name back by the same index for its header, so the order here is part of that contract.
        /// </summary>
        private static readonly string[] _weekdays = { "monday", "tuesday", "wednesday", "thursday", "friday", "saturday", "sunday" };
        /// <summary>
        /// These constants are declared after the sets that list them; const values are
        /// compile-time constants, so the HashSet initializers above get their values whatever the
        /// textual order.
        /// </summary>
        public const string ToolMrr = "get_mrr";
        public const string ToolNoShows = "get_no_shows";
        public const string ToolWaitlist = "get_waitlist_pressure";
        public const string ToolNeverActive = "get_never_active_members";
        public const string ToolTurning18 = "get_members_turning_18";
        public const string ToolBirthdays = "get_birthdays";
        public const string ToolChurnRate = "get_churn_rate";
        /// <summary>Tools that CHANGE personal data and always require an explicit confirmation in the app.</summary>
        public static bool IsWriteTool(string aTool)
        {
            // Only two names return true: cancel_class and block_member_access. Every other name
            // returns false, including email_members and book_reservation, which in this class
            // only add a directive. ExecuteAsync itself does not consult this method.
            return aTool == ToolCancelClass || aTool == ToolBlockMembers;
        }

        /// <summary>
        /// As with the constants above, declaring these after IsWriteTool and the sets that use
        /// them has no effect, because const values are fixed at compile time.
        /// </summary>
        public const string ToolCancelPreview = "get_class_cancellation_preview";
        public const string ToolCancelClass = "cancel_class";
        public const string ToolFailedDebits = "get_failed_direct_debits";
        public const string ToolBlockMembers = "block_member_access";

        /// <summary>Anthropic tool definitions. Only tools the employee may use are exposed (defence in depth on top of the executor).</summary>
        public static JArray BuildToolsJson(Employee aEmployee, Club aClub = null)
        {
            // A new array is built on every call, in a fixed order; each entry comes from Tool,
            // with its input schema assembled by Obj and Prop.
            var lTools = new JArray();
            // Sales tools need an employee, a club whose modules allow sales and the employee's
            // AllowSales right all at once. The right is read through Safe, so an exception while
            // reading it counts as no right.
            var lAllowSales = aEmployee != null && FeatureCatalog.ClubAllowsSales(aClub) && Safe(() => aEmployee.AllowSales);

            // search_app and navigate_to_feature are offered to everyone, even without an
            // employee; DoSearch leaves visibility to the global search, and DoNavigate checks
            // FeatureCatalog.Permits when it is called.
            lTools.Add(Tool(ToolSearch,
                "Search the whole application for members, leads, invoices, orders, payments, memberships, check-ins, employees and more. Returns matching records with their type. Use this to find a record before opening it, or to answer questions about what exists.",
                Obj(Prop("query", "string", "What to search for (a name, number, reference, e-mail …). At least 2 characters."),
                    Prop("category", "string", "Optional single category to scope to: members, leads, invoices, orders, payments, memberships, checkins, employees. Omit for all.")),
                "query"));

            lTools.Add(Tool(ToolNavigate,
                "Open a feature/page of the application by its key (from the feature list in the system prompt). Use this when the user wants to go to a section rather than a specific record.",
                Obj(Prop("feature_key", "string", "The feature key, e.g. 'planner_calendars', 'invoicing', 'checkin'.")),
                "feature_key"));

            // Every block from here on starts with the same null check, so with no employee the
            // list holds only search_app, navigate_to_feature, get_worked_hours and the two
            // knowledge-base tools.
            if (aEmployee != null && Safe(() => aEmployee.AllowMember))
            {
                lTools.Add(Tool(ToolOpenMember,
                    "Open a member (client) detail form by their member id. Get the id from search_app results.",
                    Obj(Prop("member_id", "integer", "The member's id."),
                        Prop("name", "string", "Optional member name, for display while loading.")),
                    "member_id"));
            }


            // The member-right block holds the member analytics, query and e-mail tools. This gate
            // only decides what the model is offered; each Do* method checks rights again at call
            // time, and the right it checks can be wider (DoChurnRate, for one, also accepts
            // AllowAnalytics).
            if (aEmployee != null && Safe(() => aEmployee.AllowMember))
            {
                // Obj() with no arguments gives an empty properties object and Tool gets no
                // required names, so the model calls this tool with an empty input object.
                lTools.Add(Tool(ToolNeverActive,
                    "Paying members (active subscription) of THIS club who have NEVER checked in and NEVER booked a class since they joined — the earliest churn signal. Returns a count, a split between recently joined (winnable with onboarding) and joined longer than 60 days ago (high risk), and a sample. Use for \"which members never showed up since signing up\".",
                    Obj()));

                lTools.Add(Tool(ToolTurning18,
                    "Members of THIS club who turn 18 within the next month(s) — the youth-rate members who have to move to the adult rate. Returns a count and a sample with each member's exact 18th-birthday date. Use for \"which youth members turn 18 next month\".",
                    Obj(Prop("within_months", "integer", "How many months ahead to look, starting next month (default 1)."))));

                // DoBirthdays honours the scope parameter, but in the Multi-Club view it widens to
                // all clubs whatever scope says, as the description tells the model.
                lTools.Add(Tool(ToolBirthdays,
                    "Members whose BIRTHDAY falls in a date window (day and month count, not the birth year): who has a birthday today, tomorrow, this week, this month or between two dates. Returns the number of members, and per member the date, the age they turn, their birth date, whether they have an active subscription and their member_id. Use for \"wie is er morgen jarig\", \"birthdays this week\", \"a list of my members' birth dates\". Members without a real birth date are reported as a count. This IS supported: never say a birthday list is impossible.",
                    Obj(Prop("from", "string", "First day of the window (YYYY-MM-DD). Omit for today."),
                        Prop("to", "string", "Last day of the window, inclusive (YYYY-MM-DD), at most a year after from. Omit for the same day as from. A window over New Year is fine (e.g. from 2026-12-20 to 2027-01-05)."),
                        Prop("active_only", "string", "'yes' to keep only members with an active subscription today. Omit for every member."),
                        Prop("scope", "string", "'club' (default: THIS club) or 'all_clubs' (every club this employee has access to). In the Multi-Club view all clubs are used anyway."))));

                lTools.Add(Tool(ToolChurnRate,
                    "The club's churn RATE for a month plus the same month a year earlier, with the definition used made explicit (leavers in the month / members with an active subscription on the first day of that month). Use for \"what is my churn this month compared to last year\". Always state the definition alongside the numbers.",
                    Obj(Prop("month", "string", "The month, as YYYY-MM (or any date in it). Omit for the current month."))));

                lTools.Add(Tool(ToolChurnRisk,
                    "The active members at highest churn risk right now, with a transparent 0-100 score AND the reasons behind it (visit recency, a drop in visit frequency, a subscription ending soon, an open balance). Use for \"who are my members with the highest cancellation risk and why\". Always show the reasons; this is decision-support only — it never cancels anything by itself.",
                    Obj(Prop("top", "integer", "How many members to return (default 20)."))));

                lTools.Add(Tool(ToolExerciseLibrary,
                    "THIS club's own exercise library (with the muscle groups each exercise trains and its level), optionally filtered by muscle group, material/equipment or maximum level. Use this BEFORE proposing a training schedule, so the schedule only contains exercises and equipment the club actually has. You compose the schedule; the coach reviews and assigns it in the app.",
                    Obj(Prop("muscle_group", "string", "Filter on muscle group (e.g. 'Rug', 'Benen', 'Buik'). Omit for all."),
                        Prop("material", "string", "Filter on material/equipment (e.g. 'dumbbell', 'kabel'). Omit for all."),
                        Prop("max_level", "integer", "Only exercises up to this difficulty level (1 = beginner). Omit for all."),
                        Prop("max_results", "integer", "How many exercises to return (default 40)."))));

                // The descriptions steer the model between three tools: get_subscription_types for
                // resolving names, get_subscription_mix for per-type counts and query_members for
                // member lists. Editing a description changes which tool the model picks, not what
                // any executor computes.
                lTools.Add(Tool(ToolSubscriptionTypes,
                    "The subscription types THIS club actually sells, with how many members EVER bought each one (an all-time total, NOT how many are active today) and when it was last sold. Use this to resolve the wording a user types (\"weekpas\", \"10x Reformer Pilates\") to the real product name BEFORE filtering members on it with query_members — and to offer close matches when their wording does not exist. Never present these numbers as current or active figures: for those, call get_subscription_mix.",
                    Obj(Prop("contains", "string", "Only subscription names containing this text. Omit to list the most-sold ones."),
                        Prop("max_results", "integer", "How many to return (default 40)."))));

                lTools.Add(Tool(ToolSubscriptionMix,
                    "The club's subscriptions split PER SUBSCRIPTION TYPE, one row per type, grouped on the type itself — so the categories are exact, never overlap, and the numbers add up. Two modes. mode='active' (default): per type, how many members hold a subscription of that type that is VALID on as_of_date — the \"verdeling/division per abonnementstype op 31 januari\" question. mode='sold': per type, how many subscriptions were SOLD between from and to, counted per sale — the \"how many day passes did we sell in July\" question; a member who buys five day passes counts five times. ALWAYS use this instead of calling query_members once per subscription type: query_members matches the name with CONTAINS (so its categories overlap) and counts MEMBERS, never sales.",
                    Obj(Prop("mode", "string", "'active' (default) = who holds a valid subscription of that type on as_of_date; 'sold' = how many were sold between from and to."),
                        Prop("as_of_date", "string", "Reference date for mode='active', as YYYY-MM-DD. Omit for today."),
                        Prop("from", "string", "Start of the sales period for mode='sold' (YYYY-MM-DD). Omit for the first day of the current month."),
                        Prop("to", "string", "End of the sales period for mode='sold' (YYYY-MM-DD). Omit for today."),
                        Prop("max_results", "integer", "How many types to list (default 30); the remaining types are reported as one total."))));

                lTools.Add(Tool(ToolMemberBriefing,
                    "A 360 briefing for ONE member (by member_id from search_app): identity, age and days to birthday, member-since, current subscription with period and remaining credits, visit behaviour (last visit + visits in the last 90 days) and open balance. Use to brief a coach/front-desk before they see a member (e.g. before a PT session). Does not include PT session notes or health data.",
                    Obj(Prop("member_id", "integer", "The member's id (from search_app).")), "member_id"));

                // query_members and email_members share parameter names because both inputs are
                // read by BuildMemberCriteria; a parameter added to either schema has no effect
                // until BuildMemberCriteria reads it as well.
                lTools.Add(Tool(ToolQueryMembers,
                    "Find members (clients) of THIS club that match structured criteria and get a count plus a sample list. Use this for questions like \"how many / show members with an active subscription\" or \"members who do (not) live in <city>\". Also answers point-in-time (peildatum) questions like \"members who had an active subscription on 1 January 2026\" via as_of_date — do NOT refuse those. You cannot pass raw SQL — only the fields below. Combine criteria freely (e.g. active subscription AND city is_not Maldegem). This counts MEMBERS, never sales or subscription lines: for \"how many X were SOLD\" or for a breakdown per subscription type, use get_subscription_mix instead.",
                    Obj(Prop("subscription", "string", "Membership state: 'active' (has a valid subscription on the reference date), 'none' (no active subscription right now — never bought one OR former), 'never' (NEVER bought any subscription — registered/day-pass/web accounts; these are members, NOT leads), 'former' (bought one before but nothing active now — ex-members), or 'any' (default)."),
                        Prop("as_of_date", "string", "Reference date for 'active', as YYYY-MM-DD. Set this for point-in-time questions (\"active on 1 Jan 2026\"). Omit for today."),
                        Prop("subscription_name", "string", "Only members who bought a subscription with this NAME (e.g. 'weekpas', '10x Reformer Pilates'). Resolve the exact wording with get_subscription_types first when unsure."),
                        Prop("subscription_name_match", "string", "How subscription_name is matched: 'contains' (default, part of the name — also catches variants like 'OPEN GYM FLOOR + GROUP CLASSES' when you pass 'OPEN GYM FLOOR') or 'exact' (that one type only). Use 'exact' whenever the user means one specific product, and say which of the two you used."),
                        Prop("bought_from", "string", "Only count that subscription when bought on/after this date (YYYY-MM-DD)."),
                        Prop("bought_to", "string", "Only count that subscription when bought on/before this date (YYYY-MM-DD)."),
                        Prop("not_renewed", "string", "'yes' to keep only members who bought NOTHING after that subscription — they did not renew and bought no other subscription. Use for \"bought a week pass this month and never came back\"."),
                        Prop("city_operator", "string", "How to match the city: 'is', 'is_not' or 'contains'. Omit for no city filter."),
                        Prop("city", "string", "The city/town to match (used with city_operator)."))));

                // Same filter fields as query_members; the executor turns the matches into a
                // compose_email directive with the recipient ids and sends nothing.
                lTools.Add(Tool(ToolEmailMembers,
                    "Open the club's e-mail composer pre-filled with ALL members that match the given criteria (same fields as query_members), so the employee can write and send a bulk e-mail. This only OPENS the composer with the recipients — it never sends anything itself. Use after the user asks to e-mail a group of members.",
                    Obj(Prop("subscription", "string", "Membership state: 'active', 'none' (nothing active now), 'never' (never bought any subscription), 'former' (ex-members) or 'any' (default) — same meaning as in query_members."),
                        Prop("as_of_date", "string", "Reference date for 'active', as YYYY-MM-DD (point-in-time). Omit for today."),
                        Prop("subscription_name", "string", "Only members who bought a subscription with this name."),
                        Prop("subscription_name_match", "string", "'contains' (default) or 'exact' — same meaning as in query_members."),
                        Prop("bought_from", "string", "Only count that subscription when bought on/after this date (YYYY-MM-DD)."),
                        Prop("bought_to", "string", "Only count that subscription when bought on/before this date (YYYY-MM-DD)."),
                        Prop("not_renewed", "string", "'yes' to keep only members who bought nothing after that subscription."),
                        Prop("city_operator", "string", "'is', 'is_not' or 'contains'. Omit for no city filter."),
                        Prop("city", "string", "The city/town to match (used with city_operator)."))));

                lTools.Add(Tool(ToolExpiringSubs,
                    "List members of THIS club whose subscription expires within the next N days and is NOT auto-renewing (no renewal lined up) — the retention/renewal segment. Returns a count and a sample with each member's subscription end date. Use for questions like \"which members' subscription expires within 30 days without a renewal\".",
                    Obj(Prop("within_days", "integer", "Look-ahead window in days (default 30)."))));

                lTools.Add(Tool(ToolInactivePaying,
                    "List paying members (with a currently active subscription) of THIS club who have NOT checked in for the last N+ weeks — the \"paying but absent\" retention segment. Members with a REGISTERED PAUSE covering that period are excluded (they are on hold, not absent) and the number excluded is reported back. Returns a count, a weeks-since-last-visit breakdown and a sample. Use for questions like \"which members pay but haven't been here in 3 weeks\".",
                    Obj(Prop("min_weeks", "integer", "Minimum weeks since last check-in (default 3)."))));

                lTools.Add(Tool(ToolNetGrowth,
                    "Membership growth for a month at THIS club: joiners — split into brand-new members, members who rejoined within a year, and members who returned after more than a year — plus leavers (cancellations) and NET growth, with the previous month and the same month last year for comparison. Uses the club's standard membership-trends definition. Use for \"how many new members and cancellations this month / net growth\".",
                    Obj(Prop("month", "string", "The month to report, as YYYY-MM (or any date in it). Omit for the current month."))));
            }

            // Invoice-right block. get_source_retention inside it is added only when the club also
            // allows sales, the same club check DoSourceRetention makes at call time.
            if (aEmployee != null && Safe(() => aEmployee.AllowInvoices))
            {
                lTools.Add(Tool(ToolDayClosing,
                    "Day closing for one day at THIS club: the takings per payment method (from the PAID point-of-sale lines) plus the cash actually counted, so you can report a cash difference. Use for \"make the day closing for yesterday / are there cash differences\". Reporting only — never correct a till yourself.",
                    Obj(Prop("date", "string", "The day, as YYYY-MM-DD. Omit for yesterday."))));

                if (FeatureCatalog.ClubAllowsSales(aClub))
                {
                    lTools.Add(Tool(ToolSourceRetention,
                        "Which marketing/lead source delivers members that are STILL active six months later: per source the number of leads, how many became a member, the conversion rate and the six-month retention. Only cohorts older than six months are counted. Use for \"which marketing source delivers members that stick\".",
                        Obj()));
                }

                lTools.Add(Tool(ToolShopRevenue,
                    "Shop / point-of-sale revenue over the last N days for THIS club, split per product group, with the best-selling item. Use for \"how much did the shop turn over last week, per product group\". For the sales of ONE specific article, use get_item_sales instead.",
                    Obj(Prop("days", "integer", "Look-back window in days (default 7)."))));

                lTools.Add(Tool(ToolItemSales,
                    "How many times ONE shop/POS article was sold (paid point-of-sale lines): total quantity, number of sale lines, revenue, first and last sale date, split per exact item name and — when scope is all_clubs — per club. Use for \"how many socks / how often was article X sold (this year / in total)\". This IS supported: never say a per-article count is impossible. When nothing matches, the result lists similar article names so you can ask which one is meant.",
                    Obj(Prop("item_name", "string", "The article name as the user says it (e.g. 'sokken', 'Sokken (Northside Studio)', 'espresso')."),
                        Prop("match", "string", "'contains' (default: any item name containing the text — also matches variants) or 'exact' (that exact item name only). Say which one you used."),
                        Prop("from", "string", "Only sales on/after this date (YYYY-MM-DD). Omit for all-time."),
                        Prop("to", "string", "Only sales on/before this date (YYYY-MM-DD). Omit for up to today."),
                        Prop("scope", "string", "'club' (default: THIS club only) or 'all_clubs' (every club/branch this employee has access to, reported per club). Use all_clubs when the user says multi-club / all branches / the whole group.")), "item_name"));

                lTools.Add(Tool(ToolMrr,
                    "The club's Monthly Recurring Revenue (MRR): the normalised monthly value of all currently active subscriptions (each contract's amount spread over its own period, so yearly contracts count their monthly share), the number of active subscriptions, the average per subscription, and the MRR at the start of each of the last months so you can show the trend. Use for \"what is my MRR and how did it evolve\". Always state the normalisation rule.",
                    Obj(Prop("months_back", "integer", "How many previous months to include in the trend (default 6)."))));

                lTools.Add(Tool(ToolOutstanding,
                    "Outstanding balance from INVOICES: total open invoice amount, how many invoices and members it spans, ageing buckets (0-30 / 31-60 / 61-90 / 90+ days by invoice date), the largest single open member balance, and how many members with an open balance still have an active subscription (still have access). Use for \"how much is outstanding\" when it is about invoices.",
                    Obj()));

                lTools.Add(Tool(ToolUnpaidSubs,
                    "Members with a STARTED but still-UNPAID subscription (subscription-level outstanding, which is different from open invoices). Use when the user asks for \"unpaid subscriptions\" / \"abonnementen die onbetaald staan en al gestart zijn\". Returns the number of members, the number of unpaid subscription lines, the total amount and a sample of members with their unpaid amount.",
                    Obj()));

                lTools.Add(Tool(ToolSepaRejections,
                    "SEPA direct-debit rejections in a month, grouped per reason code (e.g. AM04 insufficient funds, MD01 no mandate), each with a plain description, the count, the amount and a recommended follow-up action. Use for \"which SEPA collections were rejected this month and why\".",
                    Obj(Prop("month", "string", "The month, as YYYY-MM (or any date in it). Omit for the current month."))));

                lTools.Add(Tool(ToolFailedDebits,
                    "READ-ONLY: members of THIS club with repeated FAILED direct debits in the last months. Each row carries the number of failures, the amount, the last failure date AND any exception that argues against blocking them (already blocked, paid something in the last 7 days, zero amount = data issue). ALWAYS call this and show the list — including the exceptions — before proposing block_member_access.",
                    Obj(Prop("min_failures", "integer", "Minimum number of failed collections (default 2)."),
                        Prop("months", "integer", "Look-back window in months (default 12)."))));

                // block_member_access is one of the two tools IsWriteTool reports. Its member_ids
                // parameter is a comma-separated string, not a JSON array; DoBlockMembers splits
                // and parses it itself.
                lTools.Add(Tool(ToolBlockMembers,
                    "BLOCK the club access of specific members. This CHANGES DATA: the members can no longer check in. Only call this with an EXPLICIT list of member ids the user has seen and approved — never derive the list yourself, and never include members you flagged as exceptions unless the user said to. The app still asks for a final confirmation. Already-blocked members are skipped.",
                    Obj(Prop("member_ids", "string", "Comma-separated member ids to block, e.g. \"1024,2048\"."),
                        Prop("reason", "string", "Short reason stored on the member (default: repeated failed direct debits).")), "member_ids"));

                // Both ids are required in the schema, but the executor enforces only invoice_id;
                // a missing relation_id travels on as 0.
                lTools.Add(Tool(ToolOpenInvoice,
                    "Open an invoice by its invoice id and relation id (both come from search_app invoice results).",
                    Obj(Prop("invoice_id", "integer", "The invoice id."),
                        Prop("relation_id", "integer", "The invoice's relation id (an invoice is identified by invoice_id + relation_id).")),
                    "invoice_id", "relation_id"));
            }


            // Planner-reservation block: occupancy and no-show analyses, session listing, booking
            // and the cancellation pair, of which cancel_class is the second write tool.
            if (aEmployee != null && Safe(() => aEmployee.AllowPlannerReservation))
            {
                lTools.Add(Tool(ToolBusyness,
                    "How busy the club is RIGHT NOW versus what is normal for this weekday and hour: the number of members currently checked in (not checked out yet) and the average for that same slot over the last weeks. Use for \"how busy is it now / how busy is it normally on Tuesday evening\".",
                    Obj(Prop("weeks", "integer", "How many weeks of history to average over (default 8)."))));

                lTools.Add(Tool(ToolCancelReasons,
                    "Cancellation reasons for RESERVATIONS over the last N days, grouped per reason, plus how many were cancelled without a reason. IMPORTANT: this club's data model records a reason for cancelled RESERVATIONS, not for cancelled MEMBERSHIPS — if the user asks why members cancel their membership, say plainly that this is not captured as structured data instead of presenting reservation reasons as membership reasons.",
                    Obj(Prop("days", "integer", "Look-back window in days (default 90)."))));

                lTools.Add(Tool(ToolNoShows,
                    "No-show analysis over the last N days for THIS club: how many bookings were made on sessions that already ran, how many of those members never showed up, the no-show percentage, the worst repeat offenders and the classes with the highest no-show rate. Use for \"how many no-shows were there and who are the repeat offenders\".",
                    Obj(Prop("days", "integer", "Look-back window in days (default 30)."))));

                lTools.Add(Tool(ToolWaitlist,
                    "Which classes structurally run a waiting list over the last N weeks: per activity + weekday + time, how many people were on the waiting list over how many sessions, and the average. This is demand you had to turn away — use it to judge whether to add an extra session. Use for \"which classes always have a waiting list\".",
                    Obj(Prop("weeks", "integer", "Look-back window in weeks (default 8)."))));

                lTools.Add(Tool(ToolCancelPreview,
                    "READ-ONLY preview before cancelling a class: for one planned session (calendar_item_id from list_sessions), shows the activity, start time, instructor, how many participants and waiting-list entries there are, which languages those participants speak, and which later sessions of the same activity that day still have free places. ALWAYS call this first and show the result before proposing cancel_class. Changes nothing.",
                    Obj(Prop("calendar_item_id", "integer", "The session to preview (from list_sessions).")),
                    "calendar_item_id"));

                lTools.Add(Tool(ToolCancelClass,
                    "CANCEL a planned class session and notify its participants. This CHANGES DATA: reservations are released, credits/money are refunded, and every participant receives the club's standard cancellation push + e-mail in their own language. Only call this after you have shown the user a get_class_cancellation_preview and they explicitly asked to cancel — the app will still ask them to confirm. Cancelling an already-cancelled session does nothing and notifies nobody again.",
                    Obj(Prop("calendar_item_id", "integer", "The session to cancel (from list_sessions / the preview)."),
                        Prop("notify", "string", "Whether to notify the participants: 'yes' (default) or 'no' (cancel silently, e.g. when nobody is booked).")),
                    "calendar_item_id"));

                lTools.Add(Tool(ToolClassOccupancy,
                    "Class occupancy and reservation counts for THIS club, counted live from the reservations (lead trial bookings included, cancelled reservations not). Two modes. (1) Without activity/from/to/weekday: the average occupancy per activity + weekday + time over the last N weeks (booked places / capacity), with the busiest timeslots and the weakest ones (candidates to move or drop) — use for \"what is the occupancy per class / which classes are too empty\". (2) With activity and/or from/to and/or weekday: every session in that period with its number of reservations and of members marked present, plus the totals — use for \"how many reservations did class X have on Saturdays in October\". Past periods work too. Take the activity name from list_activities.",
                    Obj(Prop("weeks", "integer", "Look-back window in weeks (default 8). In mode 2 only used when 'from' is omitted."),
                        Prop("activity", "string", "Mode 2: only sessions whose activity contains this text (set_id or name, e.g. \"MMA-Grappling\")."),
                        Prop("from", "string", "Mode 2: first day, YYYY-MM-DD (default: 'weeks' before 'to')."),
                        Prop("to", "string", "Mode 2: last day, YYYY-MM-DD, inclusive (default today; may be in the future for booked-so-far counts)."),
                        Prop("weekday", "string", "Mode 2: only this weekday, in English (monday … sunday)."))));

                lTools.Add(Tool(ToolReservationRefusals,
                    "WHY a member cannot book: the refused reservation attempts of THIS club from the refusal log (Member.STRESERVATIONLOG) — per attempt the member, activity, calendar, session time, the exact refusal reason (code + name + the message the member saw) and whether it was a real booking attempt or what the member saw on the detail screen (greyed-out button). Also the totals per reason. Pass member_id (from search_app) for ONE member (\"why can't Jan Jansen reserve\"), omit it for the whole club (\"are members being refused, and why\"). ALWAYS use this before answering a 'cannot book' question — never guess at the cause.",
                    Obj(Prop("member_id", "integer", "Only this member's refusals (from search_app). Omit for all members of the club."),
                        Prop("days", "integer", "Look-back window in days (default 30, max 90 — older rows are purged)."),
                        Prop("max_results", "integer", "How many individual attempts to list (default 25)."))));

                lTools.Add(Tool(ToolListActivities,
                    "List the activities/classes that have upcoming planned sessions at the current club (next N days), each with its set_id and how many sessions are planned. Use this to find an activity before listing its sessions.",
                    Obj(Prop("days", "integer", "Look-ahead window in days (default 7)."))));

                lTools.Add(Tool(ToolListSessions,
                    "List the planned sessions of one activity (by its set_id), with each session's calendar_item_id, start time, instructor, room and remaining spots. Use the calendar_item_id to book.",
                    Obj(Prop("set_id", "string", "The activity's set_id (from list_activities)."),
                        Prop("from_offset", "integer", "Day offset to start the window from (default 0; add 7 to page forward)."),
                        Prop("days", "integer", "Window length in days (default 7).")),
                    "set_id"));

                // Both ids are required here; at call time DoBookReservation also refuses when the
                // club has the planner module switched off.
                lTools.Add(Tool(ToolBookReservation,
                    "Start booking a member onto a planned session: opens the club's normal reservation popup for that member and session, where the employee picks the option (subscription, club balance, unpaid, free, price category, activity question) and confirms. You must have a member_id (from search_app) and a calendar_item_id (from list_sessions).",
                    Obj(Prop("member_id", "integer", "The member to book."),
                        Prop("calendar_item_id", "integer", "The session to book them onto (from list_sessions)."),
                        Prop("member_name", "string", "Optional member name, for display in the popup.")),
                    "member_id", "calendar_item_id"));

            }


            // Offered with either the analytics or the member right. The two rights are read
            // inside one Safe call, so an exception while reading them hides all three tools.
            if (aEmployee != null && Safe(() => aEmployee.AllowAnalytics || aEmployee.AllowMember))
            {
                lTools.Add(Tool(ToolCompareClubs,
                    "Compare the clubs/branches this employee has access to on IDENTICAL definitions: active members, average monthly subscription value and check-ins per active member over the last 30 days. Use for \"compare my branches\". When the employee only has one club, that single club is returned — say so rather than inventing other branches.",
                    Obj()));

                lTools.Add(Tool(ToolClubStats,
                    "The club's LIVE member statistics right now: number of active members, total members, and new members today. Use this when the user asks how many (active) members there are.",
                    Obj()));

                lTools.Add(Tool(ToolVisitDuration,
                    "How long a VISIT lasts at THIS club: the average and median time between check-in and check-out over a period, a distribution (under 1 h, 1-2 h, …), the average per weekday, and which share of the visits has a check-out at all. Use for \"how long does a customer stay in the club / wellness / gym on average\", \"average visit duration\", \"time between check-in and check-out\". This is NOT how long someone stays a MEMBER — for that use get_churn_rate / get_net_growth.",
                    Obj(Prop("from", "string", "First day, YYYY-MM-DD. Omit for 90 days ago."),
                        Prop("to", "string", "Last day (inclusive), YYYY-MM-DD. Omit for today."))));
            }


            // Personnel-right block: time-registration anomalies and the staff schedule.
            if (aEmployee != null && Safe(() => aEmployee.AllowEmployee))
            {
                lTools.Add(Tool(ToolTimeIssues,
                    "Time-registration items that need attention over the last N days: clock-ins that were never closed, and planned shifts with no clock registration at all. NOTE: this database has no approval-workflow fields, so this is an ANOMALY list, not a formal approval queue — say so when the user asks about \"pending approvals\".",
                    Obj(Prop("days", "integer", "Look-back window in days (default 30)."))));

                lTools.Add(Tool(ToolStaffSchedule,
                    "The staff schedule for a day at THIS club: every planned shift with the employee, the hours, and whether they have clocked in yet. Use for \"who is scheduled today / are there open shifts\".",
                    Obj(Prop("date", "string", "The day, as YYYY-MM-DD. Omit for today."))));
            }

            // get_worked_hours is offered without any right check; DoWorkedHours limits a caller
            // without AllowEmployee to their own hours instead.
            lTools.Add(Tool(ToolWorkedHours,
                "Planned versus actually registered hours for an employee over the last N days: rostered hours, clocked hours, the difference, and how many clock-ins were never closed. Relevant for Belgian working-time registration. Without the employee right you can only retrieve your OWN hours; leave employee_name empty for yourself.",
                Obj(Prop("employee_name", "string", "Name (or part of it) of the employee. Omit for yourself."),
                    Prop("days", "integer", "Look-back window in days (default 30)."))));

            // lAllowSales, computed at the top, gates the trial-conversion and unfollowed-lead
            // tools together.
            if (lAllowSales)
            {
                lTools.Add(Tool(ToolTrialConversion,
                    "Trial-lesson to subscription conversion over the last N days at THIS club: how many leads completed a trial lesson and how many of them became a member, plus the conversion rate. The per-employee breakdown is only included when you have the employee (personnel) right — those are personnel performance figures.",
                    Obj(Prop("days", "integer", "Look-back window in days (default 90)."))));

                lTools.Add(Tool(ToolUnfollowedLeads,
                    "Leads (prospects) of THIS club created in the last N days that have NOT been followed up yet (no completed sales step) and are not yet members. Returns the total, how many are unassigned, how many are older than 48 hours, and a breakdown per responsible employee. Use for \"which leads this week still need follow-up and who is responsible\".",
                    Obj(Prop("within_days", "integer", "Look-back window in days (default 7)."))));
            }

            // The knowledge-base tools are always available, whatever the employee's rights.
            lTools.Add(Tool(ToolSearchKb,
                "Search the TorveNo knowledge base (support articles) for how the product works: how-to guides, feature explanations, troubleshooting. Use this FIRST for any 'how does X work' or 'how do I set up X' question, then fetch the best match with get_kb_article. Searches across all article languages; results are ranked with the preferred language first.",
                Obj(Prop("query", "string", "2-4 distinctive KEYWORDS (e.g. 'algemene voorwaarden'), in the language the user writes in. Not a full sentence."),
                    Prop("language", "string", "Preferred article language NL/EN/FR/DE (ranking only); default the language the user writes in.")),
                "query"));

            // The article_id the model passes here is the Id field of a search_knowledge_base
            // result row.
            lTools.Add(Tool(ToolGetKbArticle,
                "Fetch one knowledge-base article's full text (by id from search_knowledge_base). Base your answer on it and include its Url as a link for the user.",
                Obj(Prop("article_id", "integer", "The article id."),
                    Prop("language", "string", "Optional article language NL/EN/FR/DE; defaults to the user's language.")),
                "article_id"));

            return lTools;
        }

        /// <summary>Executes a tool call. Async because the knowledge-base tools fetch over HTTP.</summary>
        public static async Task<ToolOutcome> ExecuteAsync(string aTool, JObject aInput, string aToolUseId, AssistantToolContext aContext)
        {
            // A missing input object is replaced by an empty one, so every executor can index
            // aInput directly and falls back to its own defaults.
            aInput = aInput ?? new JObject();

            ToolOutcome lMultiClub;
            // Multi-Club handling runs first and returns null when it has nothing special to do;
            // only then does the switch below run with the unchanged Multi-Club context.
            if (aContext.IsMultiClub)
            {
                lMultiClub = await ExecuteMultiClubAsync(aTool, aInput, aToolUseId, aContext);
                if (lMultiClub != null)
                {
                    return lMultiClub;
                }
            }

            // One case per tool name. Only the knowledge-base cases are awaited; every other
            // executor is synchronous and runs before ExecuteAsync returns. Any name not listed
            // falls through to the unknown-tool error.
            switch (aTool)
            {
                case ToolSearch: return DoSearch(aInput, aContext);
                case ToolNavigate: return DoNavigate(aInput, aContext);
                case ToolOpenMember: return DoOpenMember(aInput, aContext);
                case ToolOpenInvoice: return DoOpenInvoice(aInput, aContext);
                case ToolCancelPreview: return DoCancelPreview(aInput, aContext);
                case ToolCancelClass: return DoCancelClass(aInput, aContext);
                case ToolClassOccupancy: return DoClassOccupancy(aInput, aContext);
                case ToolListActivities: return DoListActivities(aInput, aContext);
                case ToolReservationRefusals: return DoReservationRefusals(aInput, aContext);
                case ToolListSessions: return DoListSessions(aInput, aContext);
                case ToolBookReservation: return DoBookReservation(aInput, aContext);
                case ToolSearchKb: return await DoSearchKb(aInput, aContext);
                case ToolGetKbArticle: return await DoGetKbArticle(aInput, aContext);
                case ToolClubStats: return DoClubStats(aContext);
                case ToolStaffSchedule: return DoStaffSchedule(aInput, aContext);
                case ToolWorkedHours: return DoWorkedHours(aInput, aContext);
                case ToolTrialConversion: return DoTrialConversion(aInput, aContext);
                case ToolShopRevenue: return DoShopRevenue(aInput, aContext);
                case ToolItemSales: return DoItemSales(aInput, aContext);
                case ToolMrr: return DoMrr(aInput, aContext);
                case ToolNoShows: return DoNoShows(aInput, aContext);
                case ToolWaitlist: return DoWaitlist(aInput, aContext);
                case ToolNeverActive: return DoNeverActive(aContext);
                case ToolTurning18: return DoTurning18(aInput, aContext);
                case ToolBirthdays: return DoBirthdays(aInput, aContext);
                case ToolChurnRate: return DoChurnRate(aInput, aContext);
                case ToolChurnRisk: return DoChurnRisk(aInput, aContext);
                case ToolCompareClubs: return DoCompareClubs(aContext);
                case ToolDayClosing: return DoDayClosing(aInput, aContext);
                case ToolBusyness: return DoBusyness(aInput, aContext);
                case ToolVisitDuration: return DoVisitDuration(aInput, aContext);
                case ToolCancelReasons: return DoCancelReasons(aInput, aContext);
                case ToolSourceRetention: return DoSourceRetention(aContext);
                case ToolTimeIssues: return DoTimeIssues(aInput, aContext);
                case ToolExerciseLibrary: return DoExerciseLibrary(aInput, aContext);
                case ToolMemberBriefing: return DoMemberBriefing(aInput, aContext);
                case ToolSubscriptionTypes: return DoSubscriptionTypes(aInput, aContext);
                case ToolSubscriptionMix: return DoSubscriptionMix(aInput, aContext);
                case ToolQueryMembers: return DoQueryMembers(aInput, aContext);
                case ToolEmailMembers: return DoEmailMembers(aInput, aContext);
                case ToolExpiringSubs: return DoExpiringSubs(aInput, aContext);
                case ToolInactivePaying: return DoInactivePaying(aInput, aContext);
                case ToolNetGrowth: return DoNetGrowth(aInput, aContext);
                case ToolOutstanding: return DoOutstanding(aContext);
                case ToolFailedDebits: return DoFailedDebits(aInput, aContext);
                case ToolBlockMembers: return DoBlockMembers(aInput, aContext);
                case ToolUnpaidSubs: return DoUnpaidSubs(aContext);
                case ToolSepaRejections: return DoSepaRejections(aInput, aContext);
                case ToolUnfollowedLeads: return DoUnfollowedLeads(aInput, aContext);
            }

            // The unknown name is echoed back as an error result so the model can see what it
            // sent.
            return Error("Unknown tool '" + aTool + "'.");
        }

        /// <summary>
        /// The employee is in the Multi-Club view. The tools that only work on the currently selected club are refused with a sentence the model can read on to the user.
        /// For the club-level analyses the same tool is answered once per club the employee has access to, so the answer covers exactly the clubs shown in the view.
        /// </summary>
        private static async Task<ToolOutcome> ExecuteMultiClubAsync(string aTool, JObject aInput, string aToolUseId, AssistantToolContext aContext)
        {
            // Checked before the member redirect below, so a one-club tool is refused in the
            // Multi-Club view even when it names a member.
            if (mOneClubTools.Contains(aTool))
            {
                return Error("The employee is in the Multi-Club view (all clubs at once), and this needs one club. "
                    + "Ask them to pick the club in the club switcher first and then ask again.");
            }

            // Tools about one member run for the club that member belongs to.
            var lMemberId = (int?)aInput?["member_id"] ?? 0;
            // Only the briefing and the refusal log are redirected by member. Without a member_id
            // (0), get_reservation_refusals goes on to the per-club fan-out below, while
            // get_member_briefing is not in mPerClubTools and falls through to the normal switch.
            if ((aTool == ToolMemberBriefing || aTool == ToolReservationRefusals) && lMemberId > 0)
            {
                // GetMemberOwner yields the owning club id; zero or below means no such member.
                var lOwner = new AssistantAnalytics(aContext.ConnectedUser).GetMemberOwner(lMemberId);
                if (lOwner <= 0)
                {
                    return Error($"No member #{lMemberId} found.");
                }
                // The owner club must be one the employee can see; otherwise the call ends here
                // and nothing is read for that club.
                if (!aContext.AccessibleClubIds().Contains(lOwner))
                {
                    return Error($"Member #{lMemberId} belongs to a club this employee has no access to.");
                }

                // Re-enters ExecuteAsync with the context narrowed to the owner club through
                // ForClub; the caller gets that one club's answer without the per-club header.
                return await ExecuteAsync(aTool, aInput, aToolUseId, aContext.ForClub(lOwner));
            }

            // Tools that are neither one-club, member-redirected nor per-club, such as search,
            // navigation, knowledge base, compare_clubs, email_members, get_birthdays and
            // get_item_sales, return null here and run through the normal switch with the
            // Multi-Club context.
            if (!mPerClubTools.Contains(aTool))
            {
                return null; // nothing to specialise
            }

            var lClubs = aContext.AccessibleClubIds();
            // No accessible club is reported as an error instead of returning an empty per-club
            // report.
            if (lClubs.Count == 0)
            {
                return Error("No club found that this employee has access to.");
            }
            // With a single accessible club the answer is returned as it is, without the
            // Multi-Club header or club sections.
            if (lClubs.Count == 1)
            {
                return await ExecuteAsync(aTool, aInput, aToolUseId, aContext.ForClub(lClubs[0]));
            }

            // The header tells the model how to combine the sections that follow: add up counts
            // and amounts, never rates or averages.
            var lText = new StringBuilder();
            lText.Append("Multi-Club view: the employee is looking at all ").Append(lClubs.Count)
                .Append(" clubs, so this ran once per club. Report per club. Only add figures up when they can be added (numbers of members, sales, amounts); never add up percentages, rates or averages.\n");
            var lErrors = 0;
            // Clubs run one after another in the order AccessibleClubIds returns them, each
            // awaited before the next, each with its own ForClub copy of the context.
            foreach (var lClubId in lClubs)
            {
                ToolOutcome lOne;
                // An exception from one club is logged and turned into an error outcome, so the
                // remaining clubs still run and the report stays complete.
                try
                {
                    lOne = await ExecuteAsync(aTool, aInput, aToolUseId, aContext.ForClub(lClubId));
                }
                catch (Exception lEx)
                {
                    aContext.ConnectedUser.InsertLoggingError($"Assistant tool {aTool} failed for club {lClubId}: {lEx.Message}", "AssistantTools.ExecuteMultiClubAsync");
                    lOne = Error("This could not be read.");
                }
                // lErrors counts the failed clubs and only feeds the IsError flag at the end.
                if (lOne.IsError)
                {
                    lErrors++;
                }
                // Failed clubs still get a section, with their error text behind "Not available
                // for this club:", so the model sees which club gave no answer.
                lText.Append("\n### ").Append(aContext.ClubLabel(lClubId)).Append(" (club ").Append(lClubId).Append(")\n")
                    .Append(lOne.IsError ? "Not available for this club: " : "").Append(lOne.ResultText).Append('\n');
            }

            // IsError is true only when every club failed. Example: three clubs with one failure
            // give IsError false and a text with two answers and one "Not available" section.
            return new ToolOutcome { ResultText = lText.ToString(), IsError = lErrors == lClubs.Count };
        }

        private static ToolOutcome DoSearch(JObject aInput, AssistantToolContext aContext)
        {
            // A missing query becomes an empty string and is rejected by the length check below.
            var lQuery = ((string)aInput["query"] ?? "").Trim();
            // category defaults to "all" and is passed to the global search unchanged; that search
            // decides how an unknown category is treated.
            var lScopeArg = ((string)aInput["category"] ?? "all").Trim();
            if (lQuery.Length < 2)
            {
                return Error("The query must be at least 2 characters.");
            }

            // Reuse the core global search — it returns exactly the records the employee is allowed to see.
            var lResult = aContext.ConnectedUser.GlobalSearchFactory.Search(aContext.Employee, lQuery, lScopeArg, null);
            // An empty result is still Ok, so the model reads it as an answer rather than a
            // failure.
            if (lResult.Items.Count == 0)
            {
                return Ok("No results for \"" + lQuery + "\".");
            }

            var lText = new StringBuilder();
            // TotalMatches is the full count from the search, while at most 15 items are listed
            // below.
            lText.Append(lResult.TotalMatches).Append(" match(es). Top results:\n");
            var lShown = 0;
            foreach (var lItem in lResult.Items.Take(15))
            {
                lShown++;
                // Search items carry no id field; ParseId pulls it out of the item's action URL,
                // and the id part of the line is left out when none is found.
                var lId = ParseId(lItem.Action);
                lText.Append(lShown).Append(". type=").Append(lItem.Type).Append(" title=\"").Append(lItem.Title).Append('"');
                if (!string.IsNullOrEmpty(lItem.Subtitle))
                {
                    lText.Append(" subtitle=\"").Append(lItem.Subtitle).Append('"');
                }
                if (!string.IsNullOrEmpty(lId))
                {
                    lText.Append(" id=").Append(lId);
                }
                lText.Append('\n');
            }
            // Tells the model which follow-up tool goes with each record type.
            lText.Append("To open a member use open_member with its id; an invoice uses open_invoice; otherwise navigate_to_feature.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoNavigate(JObject aInput, AssistantToolContext aContext)
        {
            // A missing or blank key becomes empty and is not found by FeatureCatalog.Find, giving
            // the error below.
            var lKey = ((string)aInput["feature_key"] ?? "").Trim();
            var lFeature = FeatureCatalog.Find(lKey);
            if (lFeature == null)
            {
                return Error("No feature with key '" + lKey + "'. Use one of the keys from the feature list.");
            }
            // Permission is decided per feature by FeatureCatalog.Permits from the employee and
            // the club, so a key that exists can still be refused.
            if (!FeatureCatalog.Permits(lFeature, aContext.Employee, aContext.Club))
            {
                return Error("You do not have access to '" + lFeature.Title + "'.");
            }

            // Settings pages open by slug through an open_settings directive; a null slug is sent
            // as an empty string.
            if (lFeature.IsSettings)
            {
                aContext.Directives.Add(new AssistantDirective { Kind = "open_settings", Id = lFeature.SettingsSlug ?? "", Label = "Opened " + lFeature.Title });
                return Ok("Opening " + lFeature.Title + ".");
            }

            // Every other feature becomes a navigate directive carrying the catalog's controller,
            // action and nav path; the tool result only confirms the request, and the directive in
            // aContext.Directives is what the caller acts on.
            aContext.Directives.Add(new AssistantDirective
            {
                Kind = "navigate",
                Controller = lFeature.Controller,
                Action = lFeature.Action,
                NavPath = lFeature.NavPath,
                Label = "Opened " + lFeature.Title
            });
            return Ok("Navigating to " + lFeature.Title + ".");
        }

        private static ToolOutcome DoOpenMember(JObject aInput, AssistantToolContext aContext)
        {
            // Checked again even though BuildToolsJson only offers this tool with AllowMember,
            // because the model can still send any tool name.
            if (!Safe(() => aContext.Employee.AllowMember))
            {
                return Error("You do not have access to members.");
            }
            // A missing member_id becomes 0 and is refused; any positive id is taken as given and
            // forwarded in the directive.
            var lId = (int?)aInput["member_id"] ?? 0;
            if (lId <= 0)
            {
                return Error("member_id is required.");
            }
            var lName = ((string)aInput["name"] ?? "").Trim();
            // The directive Kind reuses the tool name open_member; the optional name only changes
            // the directive's label.
            aContext.Directives.Add(new AssistantDirective
            {
                Kind= AssistantTools.ToolOpenMember,
                Id = lId.ToString(),
                Name = lName,
                Label = lName.Length > 0 ? "Opened member " + lName : "Opened member #" + lId
            });
            return Ok($"Opening member #{lId}.");
        }

        /// <summary>
        /// Pulls an id out of an action URL's query string. Example:
        /// "Member/Detail?x=1&amp;memberId=42" gives "42", because keys are compared in lower case
        /// and the first key that is id, ainvoiceid, memberid or aid wins. No '?', a trailing '?'
        /// or none of those keys gives an empty string.
        /// </summary>
        private static string ParseId(string aAction)
        {
            if (string.IsNullOrEmpty(aAction))
            {
                return "";
            }
            var lIndex = aAction.IndexOf('?');
            // A '?' as the last character leaves no query string to split.
            if (lIndex < 0 || lIndex == aAction.Length - 1)
            {
                return "";
            }
            foreach (var lPart in aAction.Substring(lIndex + 1).Split('&'))
            {
                var lEq = lPart.IndexOf('=');
                // lEq > 0 skips parts without '=' and parts starting with '=', which have no key.
                if (lEq > 0)
                {
                    var lKey = lPart.Substring(0, lEq).ToLowerInvariant();
                    if (lKey == "id" || lKey == "ainvoiceid" || lKey == "memberid" || lKey == "aid")
                    {
                        // The value is returned exactly as written, without URL decoding.
                        return lPart.Substring(lEq + 1);
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Shared list writer for MemberQueryResult: one line per sample row, Extra in brackets
        /// when present, then a remainder line. Example: Total 40 with 25 sample rows ends with "…
        /// and 15 more.".
        /// </summary>
        private static void AppendSample(StringBuilder aText, MemberQueryResult aResult)
        {
            foreach (var lRow in aResult.Sample)
            {
                aText.Append("- ").Append(lRow.FullName);
                if (!string.IsNullOrEmpty(lRow.Extra))
                {
                    aText.Append(" (").Append(lRow.Extra).Append(')');
                }
                aText.Append('\n');
            }
            if (aResult.Total > aResult.Sample.Count)
            {
                aText.Append("… and ").Append(aResult.Total - aResult.Sample.Count).Append(" more.\n");
            }
        }

        // ---- Workforce --------------------------------------------------------

        private static ToolOutcome DoStaffSchedule(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowEmployee))
            {
                return Error("You do not have access to staff scheduling.");
            }
            // Defaults to today by the connected user's clock; a date that does not parse is
            // ignored and today is kept instead of failing.
            var lDay = aContext.ConnectedUser.Now.Date;
            var lDayArg = ((string)aInput["date"] ?? "").Trim();
            // Parsing uses the invariant culture, so "2026-03-05" is read as year-month-day
            // whatever the server's culture.
            if (lDayArg.Length > 0 && DateTime.TryParse(lDayArg, CultureInfo.InvariantCulture, DateTimeStyles.None, out var lParsed))
            {
                lDay = lParsed;
            }

            // The analytics call returns ready-made shift lines, a day label and a not-clocked-in
            // count; this method only arranges them.
            var lSchedule = new AssistantAnalytics(aContext.ConnectedUser).GetStaffSchedule(aContext.ClubId, lDay);
            if (lSchedule.Shifts.Count == 0)
            {
                return Ok("No shifts are scheduled for " + lSchedule.DayLabel + ".");
            }

            var lText = new StringBuilder();
            lText.Append("Staff schedule for ").Append(lSchedule.DayLabel).Append(":\n");
            foreach (var lShiftLine in lSchedule.Shifts)
            {
                lText.Append("- ").Append(lShiftLine).Append('\n');
            }
            // Shifts without a clock-in are only counted and flagged; nothing is changed.
            if (lSchedule.NotClockedIn > 0)
            {
                lText.Append(lSchedule.NotClockedIn).Append(" shift(s) have nobody clocked in yet — check whether they still start or are open.\n");
            }
            lText.Append("Present clearly. Sending a shift request to a colleague is a separate action in the roster module.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoWorkedHours(JObject aInput, AssistantToolContext aContext)
        {
            // Read once up front; it decides whether a colleague's name may be looked up at all.
            var lCanSeeOthers = Safe(() => aContext.Employee.AllowEmployee);
            var lName = ((string)aInput["employee_name"] ?? "").Trim();
            // Zero or negative days fall back to 30, the same as a missing value.
            var lDays = (int?)aInput["days"] ?? 30;
            if (lDays <= 0)
            {
                lDays = 30;
            }

            int lEmployeeId;
            // An empty name means the caller's own hours, which need no right.
            if (lName.Length == 0)
            {
                // Your own hours: always allowed, no other employee is named.
                lEmployeeId = SafeInt(() => aContext.Employee.Id);
                // SafeInt turns a missing employee or a failing Id getter into 0, which this check
                // reports as unresolved.
                if (lEmployeeId <= 0)
                {
                    return Error("Your own employee record could not be resolved.");
                }
            }
            else
            {
                if (!lCanSeeOthers)
                {
                    return Error("You may only retrieve your own hours — looking up a colleague's hours requires the employee (personnel) right.");
                }
                // FindEmployeeId returns 0 both for no match and for several matches, so an
                // ambiguous part of a name ends in the same "No employee found" error.
                lEmployeeId = FindEmployeeId(aContext, lName);
                if (lEmployeeId <= 0)
                {
                    return Error("No employee found matching \"" + lName + "\".");
                }
            }

            // The hours are read for the current club as well as the employee id; Found false
            // means the analytics side could not find that employee.
            var lWorked = new AssistantAnalytics(aContext.ConnectedUser).GetWorkedHours(aContext.ClubId, lEmployeeId, lDays);
            if (!lWorked.Found)
            {
                return Error("That employee could not be found.");
            }

            var lText = new StringBuilder();
            lText.Append(lWorked.EmployeeName).Append(", ").Append(lWorked.PeriodLabel).Append(":\n");
            lText.Append("- Planned: ").Append(lWorked.PlannedHours.ToString("0.00")).Append("h over ").Append(lWorked.ShiftsPlanned).Append(" shift(s)\n");
            lText.Append("- Registered: ").Append(lWorked.WorkedHours.ToString("0.00")).Append("h over ").Append(lWorked.SessionsLogged).Append(" clock session(s)\n");
            // A "+" is added for zero and positive values only; negative values already carry
            // their minus sign. Example: 0 prints "+0.00h", -1.5 prints "-1.50h".
            lText.Append("- Difference: ").Append(lWorked.Difference >= 0 ? "+" : "")
                .Append(lWorked.Difference.ToString("0.00")).Append("h\n");
            if (lWorked.OpenClockOuts > 0)
            {
                lText.Append("- ").Append(lWorked.OpenClockOuts).Append(" clock-in(s) were never closed — those need a correction before payroll.\n");
            }
            lText.Append("These are personnel figures: report them factually, without judging the person. ")
                .Append("Corrections and approvals happen in the time-registration module.");
            return Ok(lText.ToString());
        }

        // ---- Trials -----------------------------------------------------------

        private static ToolOutcome DoTrialConversion(JObject aInput, AssistantToolContext aContext)
        {
            // Both the club's sales module and the employee's AllowSales right are needed; either
            // one missing gives the same access error.
            if (!ClubAllowsSales(aContext) || !Safe(() => aContext.Employee.AllowSales))
            {
                return Error("You do not have access to the sales/leads module.");
            }
            var lDays = (int?)aInput["days"] ?? 90;
            if (lDays <= 0)
            {
                lDays = 90;
            }

            // Whether per-employee figures are produced is decided here and passed into the query;
            // PerEmployeeWithheld in the result tells the text below to say they were held back.
            var lShowEmployees = Safe(() => aContext.Employee.AllowEmployee);
            var lResult = new AssistantAnalytics(aContext.ConnectedUser).GetTrialConversion(aContext.ClubId, lDays, lShowEmployees);
            // No completed trials returns Ok with the period label, not an error.
            if (lResult.Trials == 0)
            {
                return Ok("No completed trial lessons in the " + lResult.PeriodLabel + ".");
            }

            var lText = new StringBuilder();
            lText.Append(lResult.PeriodLabel).Append(": ").Append(lResult.Trials)
                .Append(" trial lesson(s) → ").Append(lResult.Converted).Append(" subscription(s) = ")
                .Append(lResult.Pct.ToString("0.0")).Append("% conversion.\n");
            // Three outcomes: per-employee lines, a withheld note, or nothing when the breakdown
            // is empty without being withheld.
            if (lResult.PerEmployee.Count > 0)
            {
                lText.Append("Per employee:\n");
                foreach (var lLine in lResult.PerEmployee)
                {
                    lText.Append("- ").Append(lLine).Append('\n');
                }
                lText.Append("These are personnel performance figures — present them factually and do not share them outside this conversation.\n");
            }
            else if (lResult.PerEmployeeWithheld)
            {
                lText.Append("The per-employee breakdown was withheld: those are personnel figures and you do not have the employee right. Say so plainly.\n");
            }
            return Ok(lText.ToString());
        }

        /// <summary>
        /// Resolves an employee by name using the application's own employee list — the model never gets to query this itself.
        /// Returns 0 when nobody or more than one match, so an ambiguous name is reported instead of guessed at.
        /// </summary>
        private static int FindEmployeeId(AssistantToolContext aContext, string aName)
        {
            // The whole lookup is wrapped so a failure while loading the employee list yields 0
            // instead of an exception.
            try
            {
                var lEmployees = aContext.ConnectedUser.Employees;
                if (lEmployees == null)
                {
                    return 0;
                }
                Employee lFound = null;
                // Matching is a case-insensitive substring test on the trimmed full name. Example:
                // "jan" matches every full name containing those letters, so a second such
                // employee makes the method return 0.
                foreach (Employee lEmployee in lEmployees.Items)
                {
                    string lFull = "";
                    // A FullName getter that throws is treated as an empty name, and that employee
                    // is skipped.
                    try
                    {
                        lFull = (lEmployee.FullName ?? "").Trim();
                    }
                    catch
                    {
                    }
                    if (lFull.Length == 0 || lFull.IndexOf(aName, StringComparison.OrdinalIgnoreCase) < 0)
                    {
                        continue;
                    }
                    if (lFound != null)
                    {
                        return 0; // more than one match: do not guess
                    }
                    lFound = lEmployee;
                }
                // Exactly one match returns its Id; no match returns 0.
                return lFound == null ? 0 : lFound.Id;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// The integer counterpart of Safe: any exception becomes 0, which callers read as not
        /// found.
        /// </summary>
        private static int SafeInt(Func<int> aGet)
        {
            try
            {
                return aGet();
            }
            catch
            {
                return 0;
            }
        }

        // ---- Sales analytics --------------------------------------------------

        private static ToolOutcome DoItemSales(JObject aInput, AssistantToolContext aContext)
        {
            // Sales figures are open to either the invoice right or the analytics right.
            if (!Safe(() => aContext.Employee.AllowInvoices || aContext.Employee.AllowAnalytics))
            {
                return Error("You do not have access to sales figures.");
            }
            var lName = ((string)aInput["item_name"] ?? "").Trim();
            if (lName.Length == 0)
            {
                return Error("item_name is required.");
            }
            // lMatch is true only for "exact" in any letter case; anything else, including a
            // missing value, means contains.
            var lMatch = string.Equals(((string)aInput["match"] ?? "").Trim(), "exact", StringComparison.OrdinalIgnoreCase);
            // The Multi-Club view forces the all-clubs scope whatever the scope argument says;
            // ScopeClubIds then supplies the club list for the chosen scope.
            var lAllClubs = aContext.IsMultiClub || string.Equals(((string)aInput["scope"] ?? "").Trim(), "all_clubs", StringComparison.OrdinalIgnoreCase);
            // Unparseable dates become null and are treated as open ends, the same as omitting
            // them.
            var lFrom = ParseDate((string)aInput["from"]);
            var lTo = ParseDate((string)aInput["to"]);

            var lResult = new AssistantAnalytics(aContext.ConnectedUser).GetItemSales(aContext.ScopeClubIds(lAllClubs), lName, lMatch, lFrom, lTo);
            // Period label examples: only from 2026-01-01 gives "between 2026-01-01 and today";
            // neither date gives "all-time".
            var lPeriod = (lFrom.HasValue || lTo.HasValue)
                ? "between " + (lFrom.HasValue ? lFrom.Value.ToString("yyyy-MM-dd") : "the start") + " and " + (lTo.HasValue ? lTo.Value.ToString("yyyy-MM-dd") : "today")
                : "all-time";
            var lClubScope = lAllClubs ? "all clubs this employee has access to" : "THIS club only";
            var lSb = new StringBuilder();

            // No matching rows still returns Ok, so the model treats the suggestions as a normal
            // answer and can ask which article is meant.
            if (lResult.Rows.Count == 0)
            {
                lSb.Append("No paid sale line matches \"").Append(lName).Append("\" (").Append(lMatch ? "exact" : "contains")
                    .Append(", ").Append(lPeriod).Append(", ").Append(lClubScope).Append(").");
                if (lResult.Suggestions.Count > 0)
                {
                    lSb.Append(" Similar article names that DO exist:\n");
                    foreach (var lName2 in lResult.Suggestions)
                    {
                        lSb.Append("- ").Append(lName2).Append('\n');
                    }
                    lSb.Append("Ask the user which one is meant, or call again with the exact name.");
                }
                else
                {
                    lSb.Append(" No similar article names found either — the article may never have been sold, or it is sold under a different name.");
                }
                return Ok(lSb.ToString());
            }

            // All money in this method is formatted with the nl-BE culture's currency pattern.
            var lCulture = CultureInfo.GetCultureInfo("nl-BE");
            lSb.Append("Article \"").Append(lName).Append("\" (")
                .Append(lMatch ? "exact name" : "name contains").Append(", ").Append(lPeriod).Append(", ").Append(lClubScope).Append("): ")
                .Append(lResult.TotalQuantity).Append(" piece(s) sold on ").Append(lResult.TotalLines)
                .Append(" sale line(s), ").Append(lResult.TotalRevenue.ToString("C", lCulture));
            if (lResult.FirstSale.HasValue)
            {
                lSb.Append(", first sale ").Append(lResult.FirstSale.Value.ToString("yyyy-MM-dd"));
            }
            if (lResult.LastSale.HasValue)
            {
                lSb.Append(", last sale ").Append(lResult.LastSale.Value.ToString("yyyy-MM-dd"));
            }
            lSb.Append(".\n");

            // A breakdown appears when there are several item names or when the scope covers all
            // clubs; one row in a single club needs none.
            if (lResult.Rows.Count > 1 || lAllClubs)
            {
                lSb.Append("Breakdown").Append(lAllClubs ? " per club and item name" : " per item name").Append(":\n");
                // At most 30 breakdown rows are written; the totals in the first line already
                // include the rows left out.
                foreach (var lRow in lResult.Rows.Take(30))
                {
                    lSb.Append("- ");
                    if (lAllClubs)
                    {
                        lSb.Append(lRow.ClubName).Append(": ");
                    }
                    lSb.Append(lRow.ItemName).Append(" — ").Append(lRow.Quantity)
                        .Append(" sold (").Append(lRow.Lines).Append(" line(s), ").Append(lRow.Revenue.ToString("C", lCulture)).Append(')');
                    if (lRow.LastSale.HasValue)
                    {
                        lSb.Append(", last ").Append(lRow.LastSale.Value.ToString("yyyy-MM-dd"));
                    }
                    lSb.Append('\n');
                }
                if (lResult.Rows.Count > 30)
                {
                    lSb.Append("… and ").Append(lResult.Rows.Count - 30).Append(" more row(s).\n");
                }
            }
            lSb.Append("These are PAID lines only (unpaid orders are not counted). Quantities can include returns (negative lines). ");
            // In a single-club scope a hint offers scope=all_clubs; in the all-clubs scope nothing
            // is appended.
            lSb.Append(lAllClubs ? "" : "Other branches are not included — offer scope=all_clubs if the user means the whole group.");
            return Ok(lSb.ToString());
        }

        private static ToolOutcome DoShopRevenue(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowInvoices || aContext.Employee.AllowAnalytics))
            {
                return Error("You do not have access to revenue figures.");
            }
            // Zero or negative days fall back to 7.
            var lDays = (int?)aInput["days"] ?? 7;
            if (lDays <= 0)
            {
                lDays = 7;
            }

            var lResult = new AssistantAnalytics(aContext.ConnectedUser).GetShopRevenue(aContext.ClubId, lDays);
            // Zero paid lines means no sales in the window; the period label still comes from the
            // analytics result.
            if (lResult.Lines == 0)
            {
                return Ok("No paid point-of-sale lines in the " + lResult.PeriodLabel + ".");
            }

            var lCulture = CultureInfo.GetCultureInfo("nl-BE");
            var lText = new StringBuilder();
            lText.Append("Paid shop revenue, ").Append(lResult.PeriodLabel).Append(": ")
                .Append(lResult.Total.ToString("C", lCulture)).Append(" over ").Append(lResult.Lines).Append(" line(s).\n");
            lText.Append("Per product group:\n");
            foreach (var lGroup in lResult.Groups)
            {
                lText.Append("- ").Append(lGroup.Name).Append(": ").Append(lGroup.Revenue.ToString("C", lCulture))
                    .Append(" (").Append(lGroup.Quantity).Append(" items)\n");
            }
            if (!string.IsNullOrEmpty(lResult.TopItem))
            {
                lText.Append("Best seller: ").Append(lResult.TopItem).Append(" — ").Append(lResult.TopItemQty).Append(" sold.\n");
            }
            // Reminds the model that the '(no group)' bucket holds items without a product group,
            // so a large value there is explained.
            lText.Append("These are PAID lines only. '(no group)' covers items without a product group (subscriptions, administrative costs, …) — mention that if it is large.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoMrr(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowInvoices || aContext.Employee.AllowAnalytics))
            {
                return Error("You do not have access to revenue figures.");
            }
            // Zero or negative months fall back to 6.
            var lMonths = (int?)aInput["months_back"] ?? 6;
            if (lMonths <= 0)
            {
                lMonths = 6;
            }

            // Current, ActiveSubscriptions, AveragePerMember, History and Definition all come from
            // GetMrr; History entries arrive ready to print and are joined with arrows.
            var lResult = new AssistantAnalytics(aContext.ConnectedUser).GetMrr(aContext.ClubId, lMonths);
            var lCulture = CultureInfo.GetCultureInfo("nl-BE");
            var lText = new StringBuilder();
            lText.Append("MRR today: ").Append(lResult.Current.ToString("C", lCulture))
                .Append(" across ").Append(lResult.ActiveSubscriptions).Append(" active subscription(s), average ")
                .Append(lResult.AveragePerMember.ToString("C", lCulture)).Append(" each.\n");
            if (lResult.History.Count > 0)
            {
                lText.Append("Trend (start of month): ").Append(string.Join(" → ", lResult.History)).Append('\n');
            }
            // The normalisation text comes from GetMrr, so the rule the model states always
            // matches the one used for the numbers.
            lText.Append("Normalisation used: ").Append(lResult.Definition).Append('\n');
            lText.Append("State the normalisation rule with the figures. "
                + "If a value looks extreme, flag it as a possible data outlier rather than presenting it as fact.");
            return Ok(lText.ToString());
        }

        // ---- Ticket office ----------------------------------------------------

        private static ToolOutcome DoNoShows(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowPlannerReservation))
            {
                return Error("You do not have access to reservations.");
            }
            // Zero or negative days fall back to 30.
            var lDays = (int?)aInput["days"] ?? 30;
            if (lDays <= 0)
            {
                lDays = 30;
            }

            var lResult = new AssistantAnalytics(aContext.ConnectedUser).GetNoShows(aContext.ClubId, lDays);
            // Zero reservations means no bookings on sessions that already ran, so there is no
            // percentage to show.
            if (lResult.Reservations == 0)
            {
                return Ok("No bookings on sessions that already ran in the " + lResult.PeriodLabel + ".");
            }

            var lText = new StringBuilder();
            lText.Append(lResult.PeriodLabel).Append(": ").Append(lResult.NoShows).Append(" no-show(s) on ")
                .Append(lResult.Reservations).Append(" booking(s) = ").Append(lResult.Pct.ToString("0.0")).Append("%.\n");
            if (lResult.RepeatOffenders.Count > 0)
            {
                lText.Append("Repeat offenders:\n");
                foreach (var lLine in lResult.RepeatOffenders)
                {
                    lText.Append("- ").Append(lLine).Append('\n');
                }
            }
            if (lResult.WorstClasses.Count > 0)
            {
                lText.Append("Classes with the highest no-show rate:\n");
                foreach (var lLine in lResult.WorstClasses)
                {
                    lText.Append("- ").Append(lLine).Append('\n');
                }
            }
            lText.Append("Charging a no-show fee or warning a member is a separate action tied to the club's cancellation policy.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoWaitlist(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowPlannerReservation))
            {
                return Error("You do not have access to reservations.");
            }
            // Zero or negative weeks fall back to 8.
            var lWeeks = (int?)aInput["weeks"] ?? 8;
            if (lWeeks <= 0)
            {
                lWeeks = 8;
            }

            var lResult = new AssistantAnalytics(aContext.ConnectedUser).GetWaitlistPressure(aContext.ClubId, lWeeks);
            // No class with a waiting list returns Ok, with the week count echoed back.
            if (lResult.Classes.Count == 0)
            {
                return Ok($"No class had anyone on a waiting list in the last {lWeeks} weeks.");
            }

            var lText = new StringBuilder();
            lText.Append("Waiting-list pressure over the last ").Append(lWeeks).Append(" weeks (")
                .Append(lResult.TotalWaiting).Append(" waiting entries in total):\n");
            foreach (var lLine in lResult.Classes)
            {
                lText.Append("- ").Append(lLine).Append('\n');
            }
            lText.Append("This is demand you had to turn away. Suggest an extra session for the classes at the top; adding one is a separate action in the planner.");
            return Ok(lText.ToString());
        }

        // ---- Members & memberships --------------------------------------------------

        private static ToolOutcome DoNeverActive(AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowMember))
            {
                return Error("You do not have access to members.");
            }
            // Read from the member factory rather than AssistantAnalytics; Total is the full
            // count, Sample holds the rows that AppendSample lists, and Summary is optional extra
            // text.
            var lResult = aContext.ConnectedUser.MemberFactory.GetNeverActiveMembers(aContext.ClubId, 25, 1000);
            if (lResult.Total == 0)
            {
                return Ok("Every paying member has checked in or booked at least once.");
            }
            var lText = new StringBuilder();
            lText.Append(lResult.Total).Append(" paying member(s) have never checked in and never booked a class. ");
            if (!string.IsNullOrEmpty(lResult.Summary))
            {
                lText.Append(lResult.Summary);
            }
            // The listed count is the actual Sample size, which can be below Total.
            lText.Append("\nShowing the first ").Append(lResult.Sample.Count).Append(" (newest first):\n");
            AppendSample(lText, lResult);
            lText.Append("Present as a clear list. The recent ones are onboarding candidates; the older ones need a win-back call.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoTurning18(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowMember))
            {
                return Error("You do not have access to members.");
            }
            // Zero or negative months fall back to 1, meaning next month only.
            var lMonths = (int?)aInput["within_months"] ?? 1;
            if (lMonths <= 0)
            {
                lMonths = 1;
            }
            var lResult = aContext.ConnectedUser.MemberFactory.GetMembersTurning18(aContext.ClubId, lMonths, 25, 500);
            if (lResult.Total == 0)
            {
                // One month and several months get different wording, in both the empty and the
                // found case.
                return Ok(lMonths == 1 ? "No members turn 18 next month." : $"No members turn 18 in the next {lMonths} months.");
            }
            var lText = new StringBuilder();
            lText.Append(lResult.Total).Append(" member(s) turn 18 ")
                .Append(lMonths == 1 ? "next month" : "within the next " + lMonths + " months").Append(":\n");
            AppendSample(lText, lResult);
            lText.Append("These are youth-rate members who move to the adult rate. Changing a rate is a separate action the user does in the member/membership screen.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoBirthdays(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowMember))
            {
                return Error("You do not have access to members.");
            }

            // Today by the connected user's clock; it serves as the default window start and is
            // also passed to GetBirthdays next to the window.
            var lNowDate = aContext.ConnectedUser.Now.Date;
            // A missing or unreadable from means today; a missing to means the same day as from,
            // so no arguments at all gives a one-day window for today.
            var lFrom = ParseDate((string)aInput["from"]) ?? lNowDate;
            var lTo = ParseDate((string)aInput["to"]) ?? lFrom;

            // A window that ends before it starts wraps around into the next year (for example 20 December through 5 January),
            // which works because the comparison is on month and day.
            for (; lTo < lFrom; lTo = lTo.AddYears(1))
            {
            }
            // Example: from 2026-03-01 to 2027-06-01 is cut back to 2027-02-28. After the wrap
            // loop and this cap, to always lies between from and one day short of a year later.
            if (lTo > lFrom.AddYears(1).AddDays(-1)) // a full year already covers every day
            {
                lTo = lFrom.AddYears(1).AddDays(-1);
            }

            // active_only is on only for "yes" in any letter case; anything else lists every
            // member.
            var lActiveOnly = string.Equals(((string)aInput["active_only"] ?? "").Trim(), "yes", StringComparison.OrdinalIgnoreCase);
            // In the Multi-Club view all clubs are used whatever scope says; otherwise only scope
            // "all_clubs" widens beyond this club.
            var lAllClubs = aContext.IsMultiClub || string.Equals(((string)aInput["scope"] ?? "").Trim(), "all_clubs", StringComparison.OrdinalIgnoreCase);
            var lClubIds = aContext.ScopeClubIds(lAllClubs);
            // An empty club list is an error rather than an empty birthday list.
            if (lClubIds.Count == 0)
            {
                return Error("No club found to look in.");
            }

            var lResult = new AssistantAnalytics(aContext.ConnectedUser).GetBirthdays(lClubIds, lNowDate, lFrom, lTo, lActiveOnly, 500);
            // A single-day window prints the date with its weekday in the invariant culture, e.g.
            // "2026-05-04 (Monday)"; a longer window prints both dates.
            var lPeriod = lFrom == lTo
                ? lFrom.ToString("yyyy-MM-dd (dddd)", CultureInfo.InvariantCulture)
                : lFrom.ToString("yyyy-MM-dd") + " to " + lTo.ToString("yyyy-MM-dd");
            // In the all-clubs case the labels of the clubs the result actually covered
            // (lResult.ClubIds) are listed, so the model can name them.
            var lWho = (lActiveOnly ? "member(s) with an active subscription" : "member(s)")
                + (lAllClubs ? " (all clubs: " + string.Join(", ", lResult.ClubIds.Select(aContext.ClubLabel)) + ")" : "");

            var lSb = new StringBuilder();
            if (lResult.Total == 0)
            {
                lSb.Append("No ").Append(lWho).Append(" with a birthday on ").Append(lPeriod).Append(".\n");
            }
            else
            {
                lSb.Append(lResult.Total).Append(' ').Append(lWho).Append(" with a birthday on ").Append(lPeriod).Append(":\n");
                // Only the first 100 rows are written; Total drives the remainder line.
                foreach (var lRow in lResult.Rows.Take(100))
                {
                    lSb.Append("- ").Append(lRow.Birthday.ToString("yyyy-MM-dd")).Append(": ").Append(lRow.FullName)
                        .Append(" (member_id ").Append(lRow.MemberId).Append(", turns ").Append(lRow.TurnsAge)
                        .Append(", born ").Append(lRow.BirthDate.ToString("yyyy-MM-dd"))
                        .Append(lRow.ActiveSubscription ? ", active subscription" : ", no active subscription");
                    if (lAllClubs)
                    {
                        lSb.Append(", ").Append(lRow.ClubName);
                    }
                    lSb.Append(")\n");
                }
                if (lResult.Total > 100)
                {
                    lSb.Append("… and ").Append(lResult.Total - 100).Append(" more.\n");
                }
            }
            // Members without a usable birth date are reported as a count even when no birthday
            // matched, so an empty list is not read as complete.
            if (lResult.WithoutBirthDate > 0)
            {
                lSb.Append(lResult.WithoutBirthDate).Append(" member(s) in scope have no real birth date (empty, the 1900 placeholder or less than a year ago) and cannot be listed.\n");
            }
            // Points the user to the members overview export for a full list, since this text
            // stops at 100 rows.
            lSb.Append("For a complete list or an Excel file: in the members overview (feature 'members') use the filter group 'member date' with 'birthday from/to' (day and month), show the 'date of birth' column and export to Excel; the export contains the visible columns.");
            return Ok(lSb.ToString());
        }

        private static ToolOutcome DoChurnRate(JObject aInput, AssistantToolContext aContext)
        {
            // Accepted with either the analytics or the member right.
            if (!Safe(() => aContext.Employee.AllowAnalytics || aContext.Employee.AllowMember))
            {
                return Error("You do not have access to member analytics.");
            }
            // ParseMonth never fails: an empty or unreadable month becomes the current month.
            var lMonth = ParseMonth((string)aInput["month"]);
            var lResult = aContext.ConnectedUser.MemberFactory.GetChurnRate(aContext.ClubId, lMonth);
            var lText = new StringBuilder();
            lText.Append(lResult.MonthLabel).Append(": ").Append(lResult.Pct.ToString("0.00"))
                .Append("% churn (").Append(lResult.Leavers).Append(" leavers on ")
                .Append(lResult.BaseAtStart).Append(" active at the start of the month).\n");
            lText.Append(lResult.YoyLabel).Append(": ").Append(lResult.YoyPct.ToString("0.00"))
                .Append("% (").Append(lResult.YoyLeavers).Append(" on ")
                .Append(lResult.YoyBaseAtStart).Append(").\n");
            // Percentage-point difference. Example: 2.50% this month and 3.10% a year earlier give
            // -0.60; a zero or positive difference gets a "+" prefix.
            var lDiff = lResult.Pct - lResult.YoyPct;
            lText.Append("Difference: ").Append(lDiff >= 0 ? "+" : "").Append(lDiff.ToString("0.00"))
                .Append(" percentage points year over year.\n");
            // IMPORTANT: a churn percentage is only meaningful next to its definition — say so out loud.
            lText.Append("Definition used: ").Append(lResult.Definition).Append('\n');
            lText.Append("ALWAYS show the definition with the numbers — otherwise the figures get argued about instead of the problem.");
            return Ok(lText.ToString());
        }

        /// <summary>
        /// Parses a month for analytics tools. Accepts "2026-08", a full date or an empty string (current month); anything unreadable
        /// falls back to the current month so a slightly odd request does not fail outright.
        /// </summary>
        private static DateTime ParseMonth(string aRaw)
        {
            var lValue = (aRaw ?? "").Trim();
            // An empty month means the current month, taken from DateTime.Today, the machine's
            // local date.
            if (lValue.Length == 0)
            {
                return DateTime.Today;
            }
            // "YYYY-MM" alone has no day, so day 15 is appended: "2026-08" becomes 15 August 2026.
            // Any other text goes straight to TryParse.
            if (System.Text.RegularExpressions.Regex.IsMatch(lValue, @"^\d{4}-\d{2}$"))
            {
                lValue = lValue + "-15";
            }
            // Text that still does not parse falls back to today's date.
            if (!DateTime.TryParse(lValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out var lParsed))
            {
                return DateTime.Today;
            }
            // The parsed value is returned as is; callers hand it to the factory as a date inside
            // the wanted month.
            return lParsed;
        }

        private static ToolOutcome DoChurnRisk(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowAnalytics || aContext.Employee.AllowMember))
            {
                return Error("You do not have access to member analytics.");
            }
            // Zero or negative top falls back to 20.
            var lTop = (int?)aInput["top"] ?? 20;
            if (lTop <= 0)
            {
                lTop = 20;
            }
            var lList = aContext.ConnectedUser.MemberFactory.GetChurnRisk(aContext.ClubId, lTop);
            if (lList.Count == 0)
            {
                return Ok("No active members show churn-risk signals right now.");
            }
            var lText = new StringBuilder();
            // The header uses the number of members actually returned, not the requested top.
            lText.Append("Top ").Append(lList.Count).Append(" members by churn-risk score (0-100), highest first:\n");
            var lNumber = 0;
            foreach (var lMember in lList)
            {
                lNumber++;
                // Each member's reasons are joined with "; " right after the score, so every score
                // reaches the model together with its reasons.
                lText.Append(lNumber).Append(". ").Append(lMember.FullName).Append(" — score ").Append(lMember.Score)
                    .Append(" (").Append(string.Join("; ", lMember.Reasons)).Append(")\n");
            }
            lText.Append("ALWAYS show the reason next to each score. This is decision-support only: never present the score as a decision to cancel; "
                + "suggest a call/win-back action instead.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoCompareClubs(AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowAnalytics || aContext.Employee.AllowMember))
            {
                return Error("You do not have access to club analytics.");
            }
            // ScopeClubIds is called with true, the same all-clubs flag DoItemSales and
            // DoBirthdays pass for all_clubs, so the comparison spans every accessible club.
            var lRows = new AssistantAnalytics(aContext.ConnectedUser).CompareClubs(aContext.ScopeClubIds(true));
            if (lRows.Count == 0)
            {
                return Ok("No clubs could be compared.");
            }
            var lText = new StringBuilder();
            // One club and several clubs get different opening lines, and one club also gets the
            // instruction below.
            lText.Append(lRows.Count == 1 ? "You only have access to one club:\n" : "Comparison of your clubs (identical definitions):\n");
            foreach (var lRow in lRows)
            {
                lText.Append("- ").Append(lRow).Append('\n');
            }
            if (lRows.Count == 1)
            {
                lText.Append("Say plainly that only one club is configured for this employee — do NOT invent other branches.\n");
            }
            lText.Append("All three figures use the same definition per club, so they are comparable.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoDayClosing(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowInvoices || aContext.Employee.AllowAnalytics))
            {
                return Error("You do not have access to till/revenue figures.");
            }
            // Defaults to yesterday by the connected user's clock; a date that does not parse
            // keeps that default.
            var lDay = aContext.ConnectedUser.Now.Date.AddDays(-1);
            var lDayArg = ((string)aInput["date"] ?? "").Trim();
            if (lDayArg.Length > 0 && DateTime.TryParse(lDayArg, CultureInfo.InvariantCulture, DateTimeStyles.None, out var lParsed))
            {
                lDay = lParsed;
            }

            var lAnalytics = new AssistantAnalytics(aContext.ConnectedUser);
            // GetDayClosing returns ready-made payment-method lines and, through the out
            // parameters, the expected and counted cash.
            var lLines = lAnalytics.GetDayClosing(aContext.ClubId, lDay, out var lExpected, out var lCounted);
            // No lines means no transactions that day; the cash figures are not reported then.
            if (lLines.Count == 0)
            {
                return Ok($"No transactions on {lDay:yyyy-MM-dd}.");
            }

            var lCulture = CultureInfo.GetCultureInfo("nl-BE");
            var lText = new StringBuilder();
            lText.Append("Day closing ").Append(lDay.ToString("yyyy-MM-dd")).Append(":\n");
            foreach (var lLine in lLines)
            {
                lText.Append("- ").Append(lLine).Append('\n');
            }
            // Counted minus expected. Example: expected 120 and counted 115 give -5, a shortfall;
            // a positive value means more cash than expected.
            var lDiff = lCounted - lExpected;
            lText.Append("Cash: expected ").Append(lExpected.ToString("C", lCulture))
                .Append(", counted ").Append(lCounted.ToString("C", lCulture))
                .Append(" → difference ").Append(lDiff.ToString("C", lCulture)).Append('\n');
            // With no counted entry the difference equals minus the expected amount, so the text
            // tells the model it is not meaningful.
            if (lCounted == 0 && lExpected != 0)
            {
                lText.Append("No counted-cash entry was registered for that day, so the difference is not meaningful — mention that.\n");
            }
            lText.Append("Report only. Booking a cash difference or correcting a till happens in the till module by a person.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoBusyness(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowAnalytics || aContext.Employee.AllowMember))
            {
                return Error("You do not have access to check-in statistics.");
            }
            // Zero or negative weeks fall back to 8.
            var lWeeks = (int?)aInput["weeks"] ?? 8;
            if (lWeeks <= 0)
            {
                lWeeks = 8;
            }
            // The analytics call returns one ready-made line comparing now with the usual level;
            // only a presentation hint is added.
            var lLine = new AssistantAnalytics(aContext.ConnectedUser).GetBusyness(aContext.ClubId, lWeeks);
            return Ok(lLine + "\nPresent this conversationally. If it is far above normal, that is worth flagging to the front desk.");
        }

        private static ToolOutcome DoVisitDuration(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowAnalytics || aContext.Employee.AllowMember))
            {
                return Error("You do not have access to check-in statistics.");
            }
            // Both defaults use DateTime.Today: to is today and from is 90 days before to.
            // Example: only to 2026-06-30 gives from 2026-04-01.
            var lTo = ParseDate((string)aInput["to"]) ?? DateTime.Today;
            var lFrom = ParseDate((string)aInput["from"]) ?? lTo.AddDays(-90);
            // A reversed range is swapped instead of refused.
            if (lTo < lFrom)
            {
                var lSwap = lFrom;
                lFrom = lTo;
                lTo = lSwap;
            }
            return Ok(new AssistantAnalytics(aContext.ConnectedUser).GetVisitDuration(aContext.ClubId, lFrom, lTo));
        }

        private static ToolOutcome DoCancelReasons(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowPlannerReservation || aContext.Employee.AllowAnalytics))
            {
                return Error("You do not have access to reservation data.");
            }
            // Zero or negative days fall back to 90.
            var lDays = (int?)aInput["days"] ?? 90;
            if (lDays <= 0)
            {
                lDays = 90;
            }
            // lUnset is filled through an out parameter with the cancellations that carry no
            // reason.
            var lReasons = new AssistantAnalytics(aContext.ConnectedUser).GetCancellationReasons(aContext.ClubId, lDays, out var lUnset);
            // The early answer needs both parts empty; with only unset cancellations the list is
            // empty but the "without a reason" line is still written.
            if (lReasons.Count == 0 && lUnset == 0)
            {
                return Ok($"No cancelled reservations in the last {lDays} days.");
            }
            var lText = new StringBuilder();
            lText.Append("Reservation cancellation reasons, last ").Append(lDays).Append(" days:\n");
            foreach (var lLine in lReasons)
            {
                lText.Append("- ").Append(lLine).Append('\n');
            }
            if (lUnset > 0)
            {
                lText.Append("- Without a reason given: ").Append(lUnset).Append(" (mention this, so the sample stays honest)\n");
            }
            // IMPORTANT: reservation reasons are not membership-cancellation reasons — say so rather than mixing them up.
            lText.Append("IMPORTANT: these are RESERVATION cancellations. Membership-cancellation reasons are not stored as ")
                .Append("structured data in this database — if that is what the user asked, say so plainly instead of ")
                .Append("presenting these figures as membership reasons.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoSourceRetention(AssistantToolContext aContext)
        {
            // Needs the club's sales module plus either AllowSales or AllowAnalytics.
            if (!ClubAllowsSales(aContext) || !Safe(() => aContext.Employee.AllowSales || aContext.Employee.AllowAnalytics))
            {
                return Error("You do not have access to lead/marketing data.");
            }
            // Each row arrives as a ready-made line per source.
            var lRows = new AssistantAnalytics(aContext.ConnectedUser).GetSourceRetention(aContext.ClubId);
            if (lRows.Count == 0)
            {
                return Ok("No leads older than six months to build a cohort from.");
            }
            var lText = new StringBuilder();
            lText.Append("Marketing source → six-month retention (only cohorts older than six months):\n");
            foreach (var lRow in lRows)
            {
                lText.Append("- ").Append(lRow).Append('\n');
            }
            lText.Append("Point out which source delivers the best-sticking members, not just the most volume. "
                + "Sources labelled '(unknown)' or numeric are unregistered — mention that they weaken the analysis.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoTimeIssues(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowEmployee))
            {
                return Error("You do not have access to staff time registration.");
            }
            // Zero or negative days fall back to 30.
            var lDays = (int?)aInput["days"] ?? 30;
            if (lDays <= 0)
            {
                lDays = 30;
            }
            var lIssues = new AssistantAnalytics(aContext.ConnectedUser).GetTimeRegistrationIssues(aContext.ClubId, lDays);
            if (lIssues.Count == 0)
            {
                return Ok($"No time-registration anomalies in the last {lDays} days.");
            }
            var lText = new StringBuilder();
            lText.Append(lIssues.Count).Append(" time-registration item(s) need attention (last ").Append(lDays).Append(" days):\n");
            foreach (var lIssue in lIssues)
            {
                lText.Append("- ").Append(lIssue).Append('\n');
            }
            // IMPORTANT: this database has no approval workflow — make sure the model does not pretend there is one.
            lText.Append("NOTE: this database has no approval-workflow fields, so this is an anomaly list, not a formal approval queue. ")
                .Append("If the user asked about pending approvals, say that plainly. Corrections happen in the time-registration module.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoExerciseLibrary(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowMember))
            {
                return Error("You do not have access to member/coaching data.");
            }
            // Empty filters mean no filter on that field.
            var lMuscle = ((string)aInput["muscle_group"] ?? "").Trim();
            var lMaterial = ((string)aInput["material"] ?? "").Trim();
            // max_level stays 0 when omitted and is passed to the library query as is.
            var lMaxLevel = (int?)aInput["max_level"] ?? 0;
            // Zero or negative max_results fall back to 40.
            var lMax = (int?)aInput["max_results"] ?? 40;
            if (lMax <= 0)
            {
                lMax = 40;
            }
            var lList = new AssistantAnalytics(aContext.ConnectedUser).GetExerciseLibrary(aContext.ClubId, lMuscle, lMaterial, lMaxLevel, lMax);
            if (lList.Count == 0)
            {
                return Ok("No exercises match those filters in this club's library. Try fewer filters.");
            }
            var lText = new StringBuilder();
            lText.Append(lList.Count).Append(" exercise(s) from this club's own library");
            // Only the muscle-group filter is echoed in the header; material and level filters are
            // not mentioned.
            if (lMuscle.Length > 0)
            {
                lText.Append(" for ").Append(lMuscle);
            }
            lText.Append(":\n");
            foreach (var lLine in lList)
            {
                lText.Append("- ").Append(lLine).Append('\n');
            }
            lText.Append("Build any training schedule ONLY from these exercises, so it matches the equipment the club really has. ")
                .Append("Present it as a PROPOSAL for the coach to review and adjust — the coach assigns it in the app; you never assign it. ")
                .Append("Never give medical advice: if the member mentions an injury, pain or a medical condition, say the schedule must be ")
                .Append("checked with a healthcare professional first.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoMemberBriefing(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowMember))
            {
                return Error("You do not have access to members.");
            }
            // Zero or a missing id is refused before any lookup.
            var lMemberId = (int?)aInput["member_id"] ?? 0;
            if (lMemberId <= 0)
            {
                return Error("member_id is required.");
            }
            // Looked up for this member and the current club together; in the Multi-Club view
            // ExecuteMultiClubAsync has already narrowed the context to the member's own club.
            var lBrief = aContext.ConnectedUser.MemberFactory.GetMemberBriefing(lMemberId, aContext.ClubId);
            // Found false means the member is not found at this club, reported as an error naming
            // the id.
            if (!lBrief.Found)
            {
                return Error($"No member #{lMemberId} at this club.");
            }

            var lCulture = CultureInfo.GetCultureInfo("nl-BE");
            var lText = new StringBuilder();
            lText.Append("Briefing for ").Append(lBrief.FullName);
            if (lBrief.Age.HasValue)
            {
                lText.Append(" (").Append(lBrief.Age.Value).Append(" yrs)");
            }
            lText.Append(":\n");
            if (lBrief.MemberSince.HasValue)
            {
                lText.Append("- Member since: ").Append(lBrief.MemberSince.Value.ToString("yyyy-MM-dd")).Append('\n');
            }
            // The subscription line is written when there is a name or an end date; a missing name
            // shows as "(unnamed)", and begin date and credits are appended only when present.
            if (!string.IsNullOrEmpty(lBrief.SubscriptionName) || lBrief.SubEnd.HasValue)
            {
                lText.Append("- Subscription: ").Append(string.IsNullOrEmpty(lBrief.SubscriptionName) ? "(unnamed)" : lBrief.SubscriptionName);
                if (lBrief.SubBegin.HasValue)
                {
                    lText.Append(", since ").Append(lBrief.SubBegin.Value.ToString("yyyy-MM-dd"));
                }
                if (lBrief.SubEnd.HasValue)
                {
                    lText.Append(", until ").Append(lBrief.SubEnd.Value.ToString("yyyy-MM-dd"));
                }
                if (lBrief.CreditsLeft.HasValue)
                {
                    lText.Append(", credits left: ").Append(lBrief.CreditsLeft.Value);
                }
                lText.Append('\n');
            }
            lText.Append("- Visits last 90 days: ").Append(lBrief.Visits90d);
            if (lBrief.LastVisit.HasValue)
            {
                lText.Append(" (last visit ").Append(lBrief.LastVisit.Value.ToString("yyyy-MM-dd")).Append(')');
            }
            lText.Append('\n');
            // An open balance of zero or below is shown as "none".
            lText.Append("- Open balance: ").Append(lBrief.Outstanding > 0 ? lBrief.Outstanding.ToString("C", lCulture) : "none").Append('\n');
            if (lBrief.DaysToBirthday.HasValue)
            {
                // Zero days means the birthday is today; any other value is written as "in N
                // days".
                lText.Append("- Birthday: ").Append(lBrief.DaysToBirthday.Value == 0 ? "today!" : "in " + lBrief.DaysToBirthday.Value + " days").Append('\n');
            }
            lText.Append("Give the coach/front-desk a short, warm briefing. (PT session notes and health data are not included here.)");
            return Ok(lText.ToString());
        }

        /// <summary>Builds the query criteria shared by query_members and email_members.</summary>
        private static MemberQueryCriteria BuildMemberCriteria(JObject aInput, AssistantToolContext aContext)
        {
            // OwnerId is the club of the context passed in; DoEmailMembers passes a ForClub copy
            // for each club, so every criteria object targets exactly one club.
            var lCriteria = new MemberQueryCriteria { OwnerId = aContext.ClubId };
            // subscription defaults to "any"; any other text is passed on trimmed but unchecked.
            lCriteria.Subscription = ((string)aInput["subscription"] ?? "any").Trim();
            lCriteria.CityOperator = ((string)aInput["city_operator"] ?? "").Trim();
            lCriteria.CityValue = ((string)aInput["city"] ?? "").Trim();
            lCriteria.AsOfDate = ParseDate((string)aInput["as_of_date"]);
            lCriteria.SubscriptionName = ((string)aInput["subscription_name"] ?? "").Trim();
            // Only "exact" in any letter case gives exact; every other value, including a
            // misspelling, falls back to contains.
            lCriteria.SubscriptionNameMatch = ((string)aInput["subscription_name_match"] ?? "").Trim().ToLowerInvariant() == "exact" ? "exact" : "contains";
            lCriteria.BoughtFrom = ParseDate((string)aInput["bought_from"]);
            lCriteria.BoughtTo = ParseDate((string)aInput["bought_to"]);
            // not_renewed is on for "yes", "true" or "1" in any letter case; "y" or any other text
            // leaves it off.
            var lNotRenewed = ((string)aInput["not_renewed"] ?? "").Trim().ToLowerInvariant();
            lCriteria.NotRenewed = lNotRenewed == "yes" || lNotRenewed == "true" || lNotRenewed == "1";
            return lCriteria;
        }

        /// <summary>
        /// Returns the date part only, or null for empty and unparseable input. Example:
        /// "2026-03-05T14:30" gives 5 March 2026 at midnight; "soon" gives null.
        /// </summary>
        private static DateTime? ParseDate(string aRaw)
        {
            var lValue = (aRaw ?? "").Trim();
            if (lValue.Length == 0)
            {
                return null;
            }
            return DateTime.TryParse(lValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out var lParsed) ? lParsed.Date : (DateTime?)null;
        }

        private static ToolOutcome DoSubscriptionTypes(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowMember))
            {
                return Error("You do not have access to members.");
            }
            // An empty filter lists the most-sold types without restriction.
            var lFilter = ((string)aInput["contains"] ?? "").Trim();
            // Zero or negative max_results fall back to 40.
            var lMax = (int?)aInput["max_results"] ?? 40;
            if (lMax <= 0)
            {
                lMax = 40;
            }
            var lRows = new AssistantAnalytics(aContext.ConnectedUser).GetSubscriptionTypes(aContext.ClubId, lFilter, lMax);
            if (lRows.Count == 0)
            {
                // An empty filtered result asks the model to retry without a filter; an empty
                // unfiltered result means nothing was ever sold.
                return Ok(lFilter.Length > 0
                    ? "No subscription type of this club contains \"" + lFilter + "\". Call this tool again without a filter to see what does exist, and offer the closest names."
                    : "This club has no subscriptions sold yet.");
            }
            var lText = new StringBuilder();
            lText.Append(lRows.Count).Append(" subscription type(s)");
            if (lFilter.Length > 0)
            {
                lText.Append(" matching \"").Append(lFilter).Append('"');
            }
            lText.Append(" (all-time totals, most-bought first — these are NOT current/active numbers):\n");
            foreach (var lRow in lRows)
            {
                lText.Append("- ").Append(lRow).Append('\n');
            }
            lText.Append("Use the EXACT wording from this list as subscription_name in query_members / email_members. ");
            lText.Append("For a breakdown PER type (how many members per type, or how many sold per type), do NOT loop over this list with query_members — call get_subscription_mix once.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoSubscriptionMix(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowMember))
            {
                return Error("You do not have access to members.");
            }
            // mode is sold only for the word "sold" in any letter case; anything else, including a
            // missing mode, means active.
            var lSold = ((string)aInput["mode"] ?? "").Trim().ToLowerInvariant() == "sold";
            var lMax = (int?)aInput["max_results"] ?? 30;
            if (lMax <= 0)
            {
                lMax = 30;
            }
            // All three dates are parsed in both modes and passed to GetSubscriptionMix together
            // with the mode flag.
            var lAsOf = ParseDate((string)aInput["as_of_date"]) ?? DateTime.Today;
            // Sold-mode defaults use DateTime.Today. Example: on 2026-07-18, from is 2026-07-01
            // and to is 2026-07-18.
            var lFrom = ParseDate((string)aInput["from"]) ?? new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            var lTo = ParseDate((string)aInput["to"]) ?? DateTime.Today;
            // Reversed from/to dates are swapped only in sold mode.
            if (lSold && lTo < lFrom)
            {
                var lSwap = lFrom;
                lFrom = lTo;
                lTo = lSwap;
            }
            var lResult = new AssistantAnalytics(aContext.ConnectedUser).GetSubscriptionMix(aContext.ClubId, lSold, lAsOf, lFrom, lTo, lMax);
            // The empty-result message uses PeriodLabel from the result, so it names the period
            // actually queried.
            if (lResult.Rows.Count == 0)
            {
                return Ok(lSold ? "No subscription was sold between " + lResult.PeriodLabel + "."
                    : "No member had a valid subscription on " + lResult.PeriodLabel + ".");
            }
            var lText = new StringBuilder();
            if (lSold)
            {
                lText.Append("Subscriptions SOLD between ").Append(lResult.PeriodLabel).Append(", per subscription type (counted per sale — one member buying the same day pass twice counts twice):\n");
                foreach (var lRow in lResult.Rows)
                {
                    lText.Append("- \"").Append(lRow.Name).Append("\" — ").Append(lRow.Lines)
                        .Append(" sold to ").Append(lRow.Members).Append(" member(s)\n");
                }
                // Types beyond max_results are folded into one line with their combined count.
                if (lResult.OtherTypes > 0)
                {
                    lText.Append("- ").Append(lResult.OtherTypes).Append(" other type(s) together — ").Append(lResult.OtherLines).Append(" sold\n");
                }
                lText.Append("TOTAL: ").Append(lResult.TotalLines).Append(" subscription(s) sold to ").Append(lResult.TotalMembers).Append(" distinct member(s). ");
                lText.Append("The per-type numbers add up to the total. Report the SOLD number when the user asks how many were sold — the member number is lower because members buy more than once.");
            }
            else
            {
                lText.Append("Members with a subscription VALID on ").Append(lResult.PeriodLabel).Append(", per subscription type:\n");
                foreach (var lRow in lResult.Rows)
                {
                    lText.Append("- \"").Append(lRow.Name).Append("\" — ").Append(lRow.Members).Append(" member(s)\n");
                }
                if (lResult.OtherTypes > 0)
                {
                    lText.Append("- ").Append(lResult.OtherTypes).Append(" other type(s) together — ").Append(lResult.OtherMembers).Append(" member(s)\n");
                }
                lText.Append("TOTAL: ").Append(lResult.TotalMembers).Append(" distinct member(s) with a valid subscription on ").Append(lResult.PeriodLabel).Append(". ");
                lText.Append("Each type is counted exactly, without overlap, but a member holding two subscriptions appears under both types — so the rows can sum higher than the total. Say this when the sum does not match. ");
                lText.Append("Types that are valid for a single day (day passes, guest passes) are near zero here by definition: that is a point-in-time picture, not what was sold. For sales, call this tool again with mode='sold'.");
            }
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoQueryMembers(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowMember))
            {
                return Error("You do not have access to members.");
            }
            // The same builder serves email_members, so both tools read their filters identically.
            var lCriteria = BuildMemberCriteria(aInput, aContext);
            // Total is the full number of matching members; only Sample rows are listed below.
            var lResult = aContext.ConnectedUser.MemberFactory.QueryMembersForAssistant(lCriteria, 25, 500);
            if (lResult.Total == 0)
            {
                return Ok("No members match those criteria.");
            }
            var lText = new StringBuilder();
            lText.Append(lResult.Total).Append(" member(s) match");
            if (lCriteria.AsOfDate.HasValue)
            {
                lText.Append(" (as of ").Append(lCriteria.AsOfDate.Value.ToString("yyyy-MM-dd")).Append(')');
            }
            // Only the four recognised membership states are echoed in the header; "any" or an
            // unrecognised value adds nothing.
            switch ((lCriteria.Subscription ?? "").Trim().ToLowerInvariant())
            {
                case "active":
                    lText.Append(" · active subscription");
                    break;
                case "none":
                    lText.Append(" · no active subscription");
                    break;
                case "never":
                    lText.Append(" · never bought any subscription");
                    break;
                case "former":
                    lText.Append(" · former members (bought before, nothing active now)");
                    break;
            }
            if (!string.IsNullOrEmpty(lCriteria.SubscriptionName))
            {
                lText.Append(lCriteria.SubscriptionNameMatch == "exact" ? " · subscription name is exactly \"" : " · subscription name contains \"")
                    .Append(lCriteria.SubscriptionName).Append('"');
            }
            // Either date alone is enough; a missing end prints as "any".
            if (lCriteria.BoughtFrom.HasValue || lCriteria.BoughtTo.HasValue)
            {
                lText.Append(" · bought between ")
                    .Append(lCriteria.BoughtFrom.HasValue ? lCriteria.BoughtFrom.Value.ToString("yyyy-MM-dd") : "any")
                    .Append(" and ")
                    .Append(lCriteria.BoughtTo.HasValue ? lCriteria.BoughtTo.Value.ToString("yyyy-MM-dd") : "any");
            }
            if (lCriteria.NotRenewed)
            {
                lText.Append(" · bought nothing afterwards (not renewed)");
            }
            lText.Append(". ");
            lText.Append("Showing the first ").Append(lResult.Sample.Count).Append(":\n");
            foreach (var lRow in lResult.Sample)
            {
                lText.Append("- ").Append(lRow.FullName);
                if (!string.IsNullOrEmpty(lRow.City))
                {
                    lText.Append(" (").Append(lRow.City).Append(')');
                }
                lText.Append('\n');
            }
            if (lResult.Total > lResult.Sample.Count)
            {
                lText.Append("… and ").Append(lResult.Total - lResult.Sample.Count).Append(" more.\n");
            }
            lText.Append("Present this as a clear list to the user. To e-mail these members, use email_members with the same criteria.\n");
            lText.Append("IMPORTANT: ").Append(lResult.Total).Append(" is a number of MEMBERS, not a number of subscriptions sold — ")
                .Append("a member who bought the same day pass five times is counted once. Never present this as \"x sold\"; ")
                .Append("for sales figures call get_subscription_mix with mode='sold'.");
            // The contains warning is added only when a name filter was used without exact
            // matching.
            if (!string.IsNullOrEmpty(lCriteria.SubscriptionName) && lCriteria.SubscriptionNameMatch != "exact")
            {
                lText.Append(" The name was matched with CONTAINS, so variants with a longer name are included; ")
                    .Append("pass subscription_name_match='exact' for that one type only.");
            }
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoExpiringSubs(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowMember))
            {
                return Error("You do not have access to members.");
            }
            // Zero or negative days fall back to 30.
            var lDays = (int?)aInput["within_days"] ?? 30;
            if (lDays <= 0)
            {
                lDays = 30;
            }
            // Total and Sample come from the member factory; Extra on each row is printed in
            // brackets.
            var lResult = aContext.ConnectedUser.MemberFactory.GetExpiringSubscriptions(aContext.ClubId, lDays, 25, 500);
            if (lResult.Total == 0)
            {
                return Ok($"No members have a subscription expiring within {lDays} days without a renewal.");
            }
            var lText = new StringBuilder();
            lText.Append(lResult.Total).Append(" member(s) have a subscription expiring within ").Append(lDays)
                .Append(" days without a renewal. Showing the first ").Append(lResult.Sample.Count).Append(":\n");
            foreach (var lRow in lResult.Sample)
            {
                lText.Append("- ").Append(lRow.FullName);
                if (!string.IsNullOrEmpty(lRow.Extra))
                {
                    lText.Append(" (").Append(lRow.Extra).Append(')');
                }
                lText.Append('\n');
            }
            if (lResult.Total > lResult.Sample.Count)
            {
                lText.Append("… and ").Append(lResult.Total - lResult.Sample.Count).Append(" more.\n");
            }
            lText.Append("Present this as a clear list (with the end dates). These are renewal-campaign candidates.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoInactivePaying(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowMember))
            {
                return Error("You do not have access to members.");
            }
            // Zero or negative weeks fall back to 3.
            var lMinWeeks = (int?)aInput["min_weeks"] ?? 3;
            if (lMinWeeks <= 0)
            {
                lMinWeeks = 3;
            }
            // The factory applies the pause exclusion; Summary is appended when present.
            var lResult = aContext.ConnectedUser.MemberFactory.GetInactivePayingMembers(aContext.ClubId, lMinWeeks, 25, 1000);
            if (lResult.Total == 0)
            {
                return Ok($"No paying members have been absent for {lMinWeeks}+ weeks.");
            }
            var lText = new StringBuilder();
            lText.Append(lResult.Total).Append(" paying member(s) have not checked in for ").Append(lMinWeeks).Append("+ weeks. ");
            if (!string.IsNullOrEmpty(lResult.Summary))
            {
                lText.Append(lResult.Summary);
            }
            lText.Append("\nShowing the first ").Append(lResult.Sample.Count).Append(":\n");
            // Here Extra is printed as the last-visit date of each row.
            foreach (var lRow in lResult.Sample)
            {
                lText.Append("- ").Append(lRow.FullName);
                if (!string.IsNullOrEmpty(lRow.Extra))
                {
                    lText.Append(" (last visit ").Append(lRow.Extra).Append(')');
                }
                lText.Append('\n');
            }
            if (lResult.Total > lResult.Sample.Count)
            {
                lText.Append("… and ").Append(lResult.Total - lResult.Sample.Count).Append(" more.\n");
            }
            lText.Append("Present as a clear list. These are win-back / retention candidates — members on a registered pause are already filtered out, so the list can be acted on as is.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoNetGrowth(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowMember))
            {
                return Error("You do not have access to members.");
            }
            // An empty or unreadable month becomes the current month through ParseMonth.
            var lMonth = ParseMonth((string)aInput["month"]);
            var lResult = aContext.ConnectedUser.MemberFactory.GetNetGrowth(aContext.ClubId, lMonth);
            var lText = new StringBuilder();
            lText.Append(lResult.MonthLabel).Append(":\n");
            lText.Append("- Joiners: +").Append(lResult.Joiners).Append(" (").Append(lResult.NewJoiners)
                .Append(" brand new, ").Append(lResult.Rejoiners).Append(" rejoined within a year, ")
                .Append(lResult.ExJoiners).Append(" returned after more than a year)\n");
            lText.Append("- Cancellations (leavers): -").Append(lResult.Leavers).Append('\n');
            // Zero and positive nets get a "+"; a negative net already prints its minus sign.
            // Example: Net -3 prints "-3", Net 0 prints "+0".
            lText.Append("- NET growth: ").Append(lResult.Net >= 0 ? "+" : "").Append(lResult.Net).Append('\n');
            lText.Append("Comparison — ").Append(lResult.PrevLabel).Append(": net ")
                .Append(lResult.PrevNet >= 0 ? "+" : "").Append(lResult.PrevNet).Append(" (+").Append(lResult.PrevJoiners).Append("/-")
                .Append(lResult.PrevLeavers).Append("); ").Append(lResult.YoyLabel).Append(": net ")
                .Append(lResult.YoyNet >= 0 ? "+" : "").Append(lResult.YoyNet).Append(" (+").Append(lResult.YoyJoiners).Append("/-")
                .Append(lResult.YoyLeavers).Append(").\n");
            lText.Append("Present clearly, including the split and the two comparison periods. ")
                .Append("'Brand new' = no earlier membership at all; 'rejoined' = a previous membership ended within the last 12 months; ")
                .Append("'returned after more than a year' = the previous membership ended longer than 12 months ago.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoEmailMembers(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowMember))
            {
                return Error("You do not have access to members.");
            }
            // Collects the recipients over the clubs in scope, at most 1000 distinct ids.
            var lIds = new List<int>();
            var lTotal = 0;
            // For each club in scope the criteria are rebuilt from a ForClub copy, so OwnerId
            // matches the club being queried; every club's Total is added to lTotal.
            foreach (var lClubId in aContext.ScopeClubIds(false))
            {
                var lCriteria = BuildMemberCriteria(aInput, aContext.ForClub(lClubId));
                var lResult = aContext.ConnectedUser.MemberFactory.QueryMembersForAssistant(lCriteria, 1, 1000);
                lTotal += lResult.Total;
                foreach (var lId in lResult.Ids)
                {
                    // An id already collected is skipped, and nothing more is added once 1000 ids
                    // are held; the list keeps first-seen order.
                    if (lIds.Count < 1000 && !lIds.Contains(lId))
                    {
                        lIds.Add(lId);
                    }
                }
            }
            // No recipients is an error, so no empty composer directive is added.
            if (lIds.Count == 0)
            {
                return Error("No members match those criteria, so there is no one to e-mail.");
            }

            // Recipients travel to the app as a comma-separated id list in Meta.
            aContext.Directives.Add(new AssistantDirective
            {
                Kind= "compose_email",
                Meta = string.Join(",", lIds),
                Label = "Opened the e-mail composer for " + lIds.Count + " member(s)"
            });
            // When more members matched than were collected, the note gives both numbers. Example:
            // 1000 ids collected out of 1250 matches gives "the first 1000 of 1250".
            var lCapped = lTotal > lIds.Count ? string.Format(" (the first {0} of {1} — for a larger group use the members overview)", lIds.Count, lTotal) : "";
            var lClubsNote = aContext.IsMultiClub ? " of all clubs" : "";
            return Ok(string.Format("Opening the e-mail composer for {0} member(s){1}{2}. Tell the user to review and send it there; nothing is sent automatically.", lIds.Count, lClubsNote, lCapped));
        }

        private static ToolOutcome DoOutstanding(AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowInvoices))
            {
                return Error("You do not have access to invoices.");
            }
            // InvoiceCount zero means nothing is open, answered with a single settled message.
            var lResult = aContext.ConnectedUser.MemberFactory.GetOutstandingBalance(aContext.ClubId);
            if (lResult.InvoiceCount == 0)
            {
                return Ok("There is no outstanding balance — all invoices are settled.");
            }
            // Amounts in the nl-BE currency format ("€ 1.250,00").
            var lCi = CultureInfo.GetCultureInfo("nl-BE");
            // Local helper so every amount below uses the same nl-BE culture.
            string lMoney(decimal a) => a.ToString("C", lCi);
            var lText = new StringBuilder();
            lText.Append("Outstanding balance: ").Append(lMoney(lResult.Total)).Append(" across ")
                .Append(lResult.InvoiceCount).Append(" invoice(s) for ").Append(lResult.MemberCount).Append(" member(s).\n");
            lText.Append("Ageing by invoice date: 0-30 days ").Append(lMoney(lResult.B0_30));
            lText.Append(" · 31-60 ").Append(lMoney(lResult.B31_60));
            lText.Append(" · 61-90 ").Append(lMoney(lResult.B61_90));
            lText.Append(" · 90+ ").Append(lMoney(lResult.B90Plus)).Append('\n');
            if (!string.IsNullOrEmpty(lResult.TopMemberName))
            {
                lText.Append("Largest open balance: ").Append(lResult.TopMemberName)
                    .Append(" — ").Append(lMoney(lResult.TopMemberAmount)).Append('\n');
            }
            // StillHaveAccess counts members with an open balance who still hold an active
            // subscription.
            lText.Append(lResult.StillHaveAccess).Append(" of these members still have an active subscription (so they still have access).\n");
            lText.Append("Present clearly with the ageing breakdown. A dunning run or access block is a separate, confirmed action.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoFailedDebits(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowInvoices))
            {
                return Error("You do not have access to invoices.");
            }
            // Values below 1 fall back to the defaults: 2 failures and, below, 12 months.
            var lMinFailures = (int?)aInput["min_failures"] ?? 2;
            if (lMinFailures < 1)
            {
                lMinFailures = 2;
            }
            var lMonths = (int?)aInput["months"] ?? 12;
            if (lMonths < 1)
            {
                lMonths = 12;
            }

            // AssistantMemberBlock does both this read and the write in DoBlockMembers; each
            // returned row carries its own list of exceptions against blocking.
            var lList = new AssistantMemberBlock(aContext.ConnectedUser).FindRepeatFailures(aContext.ClubId, lMinFailures, lMonths);
            if (lList.Count == 0)
            {
                return Ok($"No members have {lMinFailures} or more failed direct debits in the last {lMonths} months.");
            }

            var lCulture = CultureInfo.GetCultureInfo("nl-BE");
            // Rows with an empty Exceptions list are the ones with nothing against blocking,
            // counted for the summary line.
            var lWithoutException = lList.Count(x => x.Exceptions.Count == 0);
            var lText = new StringBuilder();
            lText.Append(lList.Count).Append(" member(s) have ").Append(lMinFailures)
                .Append("+ failed direct debits in the last ").Append(lMonths).Append(" months:\n");
            foreach (var lMember in lList)
            {
                // Each row starts with id=, so the model can pass exactly those ids to
                // block_member_access.
                lText.Append("- id=").Append(lMember.MemberId).Append(' ').Append(lMember.FullName)
                    .Append(": ").Append(lMember.Failures).Append(" failures, ")
                    .Append(lMember.Amount.ToString("C", lCulture));
                if (lMember.LastFailure.HasValue)
                {
                    lText.Append(", last on ").Append(lMember.LastFailure.Value.ToString("yyyy-MM-dd"));
                }
                if (lMember.Exceptions.Count > 0)
                {
                    lText.Append(" — EXCEPTION: ").Append(string.Join("; ", lMember.Exceptions));
                }
                lText.Append('\n');
            }
            lText.Append(lWithoutException).Append(" of them have no exception against blocking.\n");
            lText.Append("Show this whole list to the user WITH the exceptions, say which ones you would skip and why, ")
                .Append("and only then ask whether to block the remaining ones. Pass their ids to block_member_access; the app asks for a final confirmation.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoBlockMembers(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowInvoices))
            {
                return Error("You do not have access to invoices.");
            }

            // The model must pass the ids it was shown — never "all of them" and never something it invents.
            var lIds = new List<int>();
            // Example: "1024, abc, -3,2048" yields 1024 and 2048; text that is not a number and
            // ids of 0 or below are dropped, while duplicates are kept as given.
            foreach (var lPart in ((string)aInput["member_ids"] ?? "").Split(','))
            {
                if (int.TryParse(lPart.Trim(), out var lId) && lId > 0)
                {
                    lIds.Add(lId);
                }
            }
            // An empty list after parsing is refused, so Block is never called with no ids.
            if (lIds.Count == 0)
            {
                return Error("member_ids is required (comma-separated member ids).");
            }
            // An omitted reason is passed to Block as an empty string.
            var lReason = ((string)aInput["reason"] ?? "").Trim();

            // Block gets the ids, the current club, the reason and the employee name from
            // SafeName; its outcome splits the ids into blocked, already blocked, not found and
            // failed, each reported below when non-zero.
            var lOutcome = new AssistantMemberBlock(aContext.ConnectedUser).Block(lIds, aContext.ClubId, lReason, SafeName(aContext.Employee));

            var lText = new StringBuilder();
            lText.Append("Blocked ").Append(lOutcome.Blocked).Append(" member(s).");
            if (lOutcome.BlockedNames.Count > 0)
            {
                lText.Append(' ').Append(string.Join(", ", lOutcome.BlockedNames)).Append('.');
            }
            if (lOutcome.AlreadyBlocked > 0)
            {
                lText.Append(' ').Append(lOutcome.AlreadyBlocked).Append(" were already blocked (skipped, nothing changed).");
            }
            if (lOutcome.NotFound > 0)
            {
                lText.Append(' ').Append(lOutcome.NotFound).Append(" could not be found at this club.");
            }
            if (lOutcome.Failed > 0)
            {
                lText.Append(' ').Append(lOutcome.Failed).Append(" failed — check those manually.");
            }
            lText.Append("\nReport this factually. Unblocking happens in the member screen.");
            return Ok(lText.ToString());
        }


        /// <summary>
        /// Returns "Assistant" for a null employee, a blank name or a getter that throws, so
        /// callers always get a name to pass on.
        /// </summary>
        private static string SafeName(Employee aEmployee)
        {
            try
            {
                return string.IsNullOrWhiteSpace(aEmployee?.FullName) ? "Assistant" : aEmployee.FullName;
            }
            catch
            {
                return "Assistant";
            }
        }

        private static ToolOutcome DoUnpaidSubs(AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowInvoices))
            {
                return Error("You do not have access to invoices.");
            }
            // Total, Summary and Sample come from the member factory; Extra holds each member's
            // unpaid amount.
            var lResult = aContext.ConnectedUser.MemberFactory.GetUnpaidSubscriptions(aContext.ClubId, 25, 1000);
            if (lResult.Total == 0)
            {
                return Ok("There are no started-but-unpaid subscriptions.");
            }
            var lText = new StringBuilder();
            lText.Append(lResult.Total).Append(" member(s) have a started but unpaid subscription. ");
            if (!string.IsNullOrEmpty(lResult.Summary))
            {
                lText.Append(lResult.Summary);
            }
            // The header says the sample is ordered by amount, as the factory returns it.
            lText.Append("\nShowing the first ").Append(lResult.Sample.Count).Append(" (by amount):\n");
            foreach (var lRow in lResult.Sample)
            {
                lText.Append("- ").Append(lRow.FullName);
                if (!string.IsNullOrEmpty(lRow.Extra))
                {
                    lText.Append(" — ").Append(lRow.Extra);
                }
                lText.Append('\n');
            }
            if (lResult.Total > lResult.Sample.Count)
            {
                lText.Append("… and ").Append(lResult.Total - lResult.Sample.Count).Append(" more member(s).\n");
            }
            lText.Append("This is subscription-level unpaid (not the same as open invoices). If one amount looks like a test outlier, point that out.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoSepaRejections(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowInvoices))
            {
                return Error("You do not have access to invoices.");
            }
            // An empty or unreadable month becomes the current month.
            var lMonth = ParseMonth((string)aInput["month"]);
            var lResult = aContext.ConnectedUser.MemberFactory.GetSepaRejections(aContext.ClubId, lMonth);
            if (lResult.TotalCount == 0)
            {
                return Ok("No SEPA direct-debit rejections found for " + lResult.MonthLabel + ".");
            }
            var lCulture = CultureInfo.GetCultureInfo("nl-BE");
            var lText = new StringBuilder();
            lText.Append(lResult.MonthLabel).Append(": ").Append(lResult.TotalCount).Append(" rejected SEPA collection(s), ")
                .Append(lResult.TotalAmount.ToString("C", lCulture)).Append(" not collected. Per reason code:\n");
            foreach (var lCode in lResult.Codes)
            {
                // Each code line carries the code, its description, count, amount and recommended
                // action, all taken from the factory result.
                lText.Append("- ").Append(lCode.Code).Append(' ').Append(lCode.Description).Append(": ").Append(lCode.Count)
                    .Append(" × (").Append(lCode.Amount.ToString("C", lCulture)).Append(") — ").Append(lCode.Action).Append('\n');
            }
            lText.Append("Present per code with count, amount and the recommended action. A re-collection or mandate request is a separate, confirmed step.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoUnfollowedLeads(JObject aInput, AssistantToolContext aContext)
        {
            // Needs the club's sales module and the employee's AllowSales right.
            if (!ClubAllowsSales(aContext) || !Safe(() => aContext.Employee.AllowSales))
            {
                return Error("You do not have access to the sales/leads module.");
            }
            // Zero or negative days fall back to 7.
            var lDays = (int?)aInput["within_days"] ?? 7;
            if (lDays <= 0)
            {
                lDays = 7;
            }
            var lResult = aContext.ConnectedUser.MemberFactory.GetUnfollowedLeads(aContext.ClubId, lDays);
            if (lResult.Total == 0)
            {
                return Ok($"All leads from the last {lDays} days have been followed up.");
            }
            var lText = new StringBuilder();
            lText.Append(lResult.Total).Append(" lead(s) from the last ").Append(lDays)
                .Append(" days have no follow-up action yet");
            // The 48-hour count is mentioned only when it is above zero.
            if (lResult.OlderThan48h > 0)
            {
                lText.Append(" (").Append(lResult.OlderThan48h).Append(" older than 48h — conversion drops fast after that)");
            }
            lText.Append(".\nPer responsible:\n");
            foreach (var lRow in lResult.ByResponsible)
            {
                lText.Append("- ").Append(lRow.Name).Append(": ").Append(lRow.Count).Append('\n');
            }
            if (lResult.Unassigned > 0)
            {
                lText.Append(lResult.Unassigned).Append(" of these are unassigned and should be distributed.\n");
            }
            lText.Append("Present clearly. Suggest assigning the unassigned ones and following up the >48h ones first.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoOpenInvoice(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowInvoices))
            {
                return Error("You do not have access to invoices.");
            }
            // A missing relation_id becomes 0 and is passed on in the directive's Meta without a
            // check.
            var lId = (int?)aInput["invoice_id"] ?? 0;
            var lRelationId = (int?)aInput["relation_id"] ?? 0;
            if (lId <= 0)
            {
                return Error("invoice_id is required.");
            }
            // Id carries the invoice id and Meta the relation id; the directive Kind reuses the
            // tool name open_invoice.
            aContext.Directives.Add(new AssistantDirective
            {
                Kind= AssistantTools.ToolOpenInvoice,
                Id = lId.ToString(),
                Meta = lRelationId.ToString(),
                Label = "Opened invoice " + lId
            });
            return Ok($"Opening invoice {lId}.");
        }

        /// <summary>Read-only: names the consequences of cancelling a class BEFORE the employee confirms.</summary>
        private static ToolOutcome DoCancelPreview(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowPlannerReservation))
            {
                return Error("You do not have access to reservations.");
            }

            // Zero or a missing id is refused before any lookup.
            var lCalendarItemId = (int?)aInput["calendar_item_id"] ?? 0;
            if (lCalendarItemId <= 0)
            {
                return Error("calendar_item_id is required.");
            }

            // The preview is read for the session and the current club together, so a session of
            // another club reports Found false.
            var lPreview = new AssistantClassCancel(aContext.ConnectedUser).Preview(lCalendarItemId, aContext.ClubId);
            if (!lPreview.Found)
            {
                return Error($"No session #{lCalendarItemId} at this club.");
            }

            // An already cancelled session returns Ok, not Error, with an instruction not to
            // propose cancelling again.
            if (lPreview.AlreadyCancelled)
            {
                return Ok($"Session #{lCalendarItemId} ({lPreview.Activity}, {lPreview.Start:yyyy-MM-dd HH:mm}) is ALREADY cancelled. "
                    + "Nothing to do — do not propose cancelling it again.");
            }

            var lText = new StringBuilder();
            lText.Append("Cancellation preview for session #").Append(lCalendarItemId).Append(":\n");
            lText.Append("- Class: ").Append(lPreview.Activity).Append(" on ").Append(lPreview.Start.ToString("yyyy-MM-dd HH:mm")).Append('\n');
            if (!string.IsNullOrEmpty(lPreview.Instructor))
            {
                lText.Append("- Instructor: ").Append(lPreview.Instructor).Append('\n');
            }
            lText.Append("- Participants: ").Append(lPreview.Participants);
            // A capacity of zero or below leaves out the "of N places" part.
            if (lPreview.Capacity > 0)
            {
                lText.Append(" of ").Append(lPreview.Capacity).Append(" places");
            }
            lText.Append('\n');
            lText.Append("- Waiting list: ").Append(lPreview.Waitlist).Append('\n');
            if (lPreview.LanguageBreakdown.Count > 0)
            {
                lText.Append("- Participant languages: ")
                    .Append(string.Join(" · ", lPreview.LanguageBreakdown)).Append('\n');
            }
            // Without later sessions that still have places, the text says so explicitly instead
            // of leaving the line out.
            if (lPreview.Alternatives.Count > 0)
            {
                lText.Append("- Later sessions of this activity today with free places: ")
                    .Append(string.Join(" · ", lPreview.Alternatives)).Append('\n');
            }
            else
            {
                lText.Append("- No later session of this activity with free places today.\n");
            }
            lText.Append("Show this to the user and state clearly what cancelling would do: reservations released, credits/money refunded, ")
                .Append("and all participants notified by push + e-mail in their own language. Then ask whether to proceed (the app asks for a final confirmation).");
            return Ok(lText.ToString());
        }

        /// <summary>Executes an already-confirmed class cancellation.</summary>
        private static ToolOutcome DoCancelClass(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowPlannerReservation))
            {
                return Error("You do not have access to reservations.");
            }

            var lCalendarItemId = (int?)aInput["calendar_item_id"] ?? 0;
            if (lCalendarItemId <= 0)
            {
                return Error("calendar_item_id is required.");
            }

            // notify defaults to "yes"; only "no", "false" or "0" in any letter case switch
            // notifications off. Example: "No" disables them, "nah" keeps them on.
            var lNotifyRaw = ((string)aInput["notify"] ?? "yes").Trim().ToLowerInvariant();
            var lNotify = lNotifyRaw != "no" && lNotifyRaw != "false" && lNotifyRaw != "0";
            // The employee's name from SafeName is handed to Execute with the cancellation.
            var lName = SafeName(aContext.Employee);

            // Execute gets the session, the current club, the employee name and the notify flag.
            var lResult = new AssistantClassCancel(aContext.ConnectedUser).Execute(lCalendarItemId, aContext.ClubId, lName, lNotify);
            // A null result is reported as an error that points the user to the planner.
            if (lResult == null)
            {
                return Error("The cancellation did not return a result; check the session in the planner.");
            }
            // ReservationNotFound counts as done; any other code is a failure to report.
            if (lResult.ReturnCode != ReturnCodes.Ok && lResult.ReturnCode != ReturnCodes.ReservationNotFound)
            {
                // The message from Execute is used when present, otherwise a generic failure text.
                return Error(string.IsNullOrEmpty(lResult.Message) ? "The cancellation failed." : lResult.Message);
            }

            var lText = new StringBuilder();
            lText.Append("Session #").Append(lCalendarItemId).Append(" is cancelled. Reservations were released and refunded");
            // The confirmation wording follows the notify flag the caller passed, not anything
            // read back from the result.
            lText.Append(lNotify ? " and the participants were notified (push + e-mail, each in their own language)." : " (no notifications were sent, as requested).");
            if (!string.IsNullOrEmpty(lResult.Message))
            {
                lText.Append('\n').Append(lResult.Message);
            }
            lText.Append("\nReport this factually to the user. If they want the participants moved to another session, that is a separate booking action.");
            return Ok(lText.ToString());
        }

        /// <summary>Read-only occupancy: which timeslots fill up and which half-empty ones are candidates to move or drop.</summary>
        private static ToolOutcome DoClassOccupancy(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowPlannerReservation))
            {
                return Error("You do not have access to the planner.");
            }

            // Local row writer shared by the busiest and weakest lists. Example: FillPct 91.6
            // prints "92% full" and AvgBooked 18.44 prints "avg 18.4".
            void AppendRows(StringBuilder aSb, List<ClassOccupancyRow> aRows)
            {
                foreach (var lRow in aRows)
                {
                    aSb.Append("- ").Append(lRow.Activity).Append(' ').Append(lRow.Weekday).Append(' ').Append(lRow.Hour)
                        .Append("h: ").Append(lRow.FillPct.ToString("0")).Append("% full (avg ")
                        .Append(lRow.AvgBooked.ToString("0.0")).Append('/').Append(lRow.Capacity)
                        .Append(", ").Append(lRow.Sessions).Append(" sessions)\n");
                }
            }

            // Zero or negative weeks fall back to 8; in the per-session mode this also sets the
            // default span.
            var lWeeks = (int?)aInput["weeks"] ?? 8;
            if (lWeeks <= 0)
            {
                lWeeks = 8;
            }

            // "How many reservations did class X have on Saturdays in October": a specific activity and/or a period
            // counts every session itself — the occupancy summary only averages over the last N weeks.
            var lActivity = ((string)aInput["activity"] ?? "").Trim();
            var lWeekday = ((string)aInput["weekday"] ?? "").Trim();
            var lFrom = ParseDate((string)aInput["from"]);
            var lTo = ParseDate((string)aInput["to"]);
            // Any one of activity, weekday, from or to switches to the per-session count; only
            // with all four absent does the averaged summary below run.
            if (lActivity.Length > 0 || lWeekday.Length > 0 || lFrom.HasValue || lTo.HasValue)
            {
                return ClassReservationsPerSession(aContext, lActivity, lWeekday, lFrom, lTo, lWeeks);
            }

            // The summary comes from the member factory as two ready-made lists, Busy and Weak.
            var lResult = aContext.ConnectedUser.MemberFactory.GetClassOccupancy(aContext.ClubId, lWeeks);
            // Both lists empty means no recurring group sessions with bookings in the window.
            if (lResult.Busy.Count == 0 && lResult.Weak.Count == 0)
            {
                return Ok($"No recurring group sessions with bookings in the last {lWeeks} weeks to analyse.");
            }

            var lText = new StringBuilder();
            lText.Append("Class occupancy over the last ").Append(lWeeks).Append(" weeks:\nBusiest:\n");
            AppendRows(lText, lResult.Busy);
            lText.Append("Weakest (move/drop candidates):\n");
            AppendRows(lText, lResult.Weak);
            // The thresholds in this hint are instructions to the model; the lists themselves come
            // from GetClassOccupancy.
            lText.Append("Present as two short lists. Flag structurally full (>90%) as candidates for an extra session and weak (<35%) as candidates to move or drop.");
            return Ok(lText.ToString());
        }

        /// <summary>Reservation and attendance counts per session for a period, optionally restricted to an activity and/or weekday. Read-only.</summary>
        private static ToolOutcome ClassReservationsPerSession(AssistantToolContext aContext, string aActivity, string aWeekdayRaw, DateTime? aFrom, DateTime? aTo, int aWeeks)
        {
            // Weekday stays null when none was given, meaning every day.
            int? lWeekday = null;
            if (aWeekdayRaw.Length > 0)
            {
                // The lookup is case-insensitive against full English names: "Saturday" is found,
                // "sat" is refused with the error listing valid names.
                var lIndex = Array.IndexOf(_weekdays, aWeekdayRaw.ToLowerInvariant());
                if (lIndex < 0)
                {
                    return Error("Unknown weekday '" + aWeekdayRaw + "'. Use monday, tuesday, wednesday, thursday, friday, saturday or sunday.");
                }
                lWeekday = lIndex;
            }

            // to defaults to today by the connected user's clock.
            var lTo = aTo ?? aContext.ConnectedUser.Today;
            // from defaults to weeks × 7 - 1 days before to, so the inclusive window spans whole
            // weeks. Example: 8 weeks goes 55 days back, giving 56 days.
            var lFrom = aFrom ?? lTo.AddDays(-(aWeeks * 7 - 1));
            // Unlike DoVisitDuration, a reversed range is refused here, not swapped.
            if (lFrom > lTo)
            {
                return Error("'from' is after 'to'.");
            }
            // Spans over 400 days are refused. Example: 2025-01-01 to 2026-03-01 is 424 days and
            // is refused.
            if ((lTo - lFrom).TotalDays > 400)
            {
                return Error("The period is longer than 400 days; ask for a shorter one.");
            }

            // Activity matching, weekday filtering and the counts all happen in
            // GetClassReservations; this method only formats its result.
            var lResult = new AssistantAnalytics(aContext.ConnectedUser).GetClassReservations(aContext.ClubId, aActivity, lFrom, lTo, lWeekday);
            var lScope = new StringBuilder();
            if (aActivity.Length > 0)
            {
                lScope.Append(", activity contains \"").Append(aActivity).Append('"');
            }
            if (lWeekday.HasValue)
            {
                lScope.Append(", only ").Append(_weekdays[lWeekday.Value]).Append('s');
            }

            var lText = new StringBuilder();
            // The header prints From and To from the result, as returned by the analytics call.
            lText.Append("Reservations per session from ").Append(lResult.From.ToString("yyyy-MM-dd"))
                .Append(" to ").Append(lResult.To.ToString("yyyy-MM-dd")).Append(" (inclusive").Append(lScope).Append("):\n");
            if (lResult.Sessions.Count == 0)
            {
                lText.Append("No planned (not cancelled) sessions match. Check the activity name with list_activities or widen the period.");
                return Ok(lText.ToString());
            }
            lText.Append("TOTAL: ").Append(lResult.Sessions.Count).Append(" session(s), ")
                .Append(lResult.TotalReserved).Append(" reservation(s) (cancelled ones excluded, lead trial bookings included), ")
                .Append(lResult.TotalPresent).Append(" marked present.\n");
            // Sessions are grouped by activity name and ordered by total reservations, highest
            // first.
            var lPerActivity = lResult.Sessions.GroupBy(x => x.Activity).OrderByDescending(g => g.Sum(x => x.Reserved)).ToList();
            // The per-activity block is written only when more than one activity is present.
            if (lPerActivity.Count > 1)
            {
                lText.Append("Per activity:\n");
                foreach (var lGroup in lPerActivity)
                {
                    lText.Append("- ").Append(lGroup.Key).Append(": ").Append(lGroup.Count()).Append(" session(s), ")
                        .Append(lGroup.Sum(x => x.Reserved)).Append(" reserved, ").Append(lGroup.Sum(x => x.Present)).Append(" present\n");
                }
            }
            lText.Append("Sessions:\n");
            // At most 60 sessions are listed; the totals line above already covers every session.
            foreach (var lRow in lResult.Sessions.Take(60))
            {
                lText.Append("- ").Append(lRow.Start.ToString("yyyy-MM-dd ddd HH:mm", CultureInfo.InvariantCulture)).Append(' ')
                    .Append(lRow.Activity).Append(": ").Append(lRow.Reserved).Append(" reserved, ")
                    .Append(lRow.Present).Append(" present, capacity ").Append(lRow.Capacity > 0 ? lRow.Capacity.ToString() : "unlimited")
                    .Append(" [cal_id=").Append(lRow.CalendarItemId).Append("]\n");
            }
            // The remainder line counts the sessions left out of the list.
            if (lResult.Sessions.Count > 60)
            {
                lText.Append("… and ").Append(lResult.Sessions.Count - 60).Append(" more session(s); the totals above include them.\n");
            }
            lText.Append("'Present' only means something for sessions that already took place. Give the total first, then the per-session list if it is short.");
            return Ok(lText.ToString());
        }

        /// <summary>
        /// Why a member cannot book: the refused attempts from the refusal log, per attempt and per reason.
        /// member_id can be passed (from search_app) or omitted for the whole club; at most the last 90 days are read.
        /// </summary>
        private static ToolOutcome DoReservationRefusals(JObject aInput, AssistantToolContext aContext)
        {
            // Accepted with either the planner-reservation or the member right.
            if (!Safe(() => aContext.Employee.AllowPlannerReservation || aContext.Employee.AllowMember))
            {
                return Error("You do not have access to reservations.");
            }
            // member_id 0 (or missing) means the whole club.
            var lMemberId = (int?)aInput["member_id"] ?? 0;
            var lDays = (int?)aInput["days"] ?? 30;
            if (lDays <= 0)
            {
                lDays = 30;
            }
            if (lDays > 90)
            {
                lDays = 90; // the purge keeps 90 days; asking further back would only return silence
            }
            // Zero or negative max_results fall back to 25.
            var lMax = (int?)aInput["max_results"] ?? 25;
            if (lMax <= 0)
            {
                lMax = 25;
            }

            // The refusal log is read for the club, optional member, day window and row limit in
            // one call.
            var lResult = new ReservationLog(aContext.ConnectedUser).GetForAssistant(aContext.ClubId, lMemberId, lDays, lMax);

            var lText = new StringBuilder();
            var lWho = lMemberId > 0 ? "member #" + lMemberId : "this club";
            // An empty log is answered with possible causes and next questions instead of a plain
            // "nothing found".
            if (lResult.Total == 0)
            {
                lText.Append("No refused reservation attempts logged for ").Append(lWho).Append(" in the last ").Append(lDays).Append(" days. ");
                lText.Append("So either the member never tried to book (or never opened a session's detail screen) in that period, ");
                lText.Append("or the refusal happened in a place that is not logged (private session, an outdated app version). ");
                lText.Append("Ask the user WHICH session/date the member tried and what message they saw; you can also check the member's subscription with get_member_briefing.");
                return Ok(lText.ToString());
            }

            lText.Append(lResult.Total).Append(" refusal(s) for ").Append(lWho).Append(" in the last ").Append(lDays).Append(" days");
            // For the whole club the distinct member count is added; for one member it would
            // always be that member.
            if (lMemberId == 0)
            {
                lText.Append(" across ").Append(lResult.Members).Append(" member(s) in the listed rows");
            }
            lText.Append(".\nPer reason:\n");
            foreach (var lReason in lResult.Reasons)
            {
                // Each reason shows its name, numeric code and count, with the member count only
                // in the whole-club case.
                lText.Append("- ").Append(lReason.ReturnCodeName).Append(" (").Append(lReason.ReturnCode).Append("): ").Append(lReason.Count).Append('×');
                if (lMemberId == 0)
                {
                    lText.Append(", ").Append(lReason.Members).Append(" member(s)");
                }
                if (lReason.Last.HasValue)
                {
                    lText.Append(", last ").Append(lReason.Last.Value.ToString("yyyy-MM-dd HH:mm"));
                }
                // The explanation comes from ExplainRefusal, keyed on the numeric code.
                lText.Append(" — ").Append(ExplainRefusal(lReason.ReturnCode)).Append('\n');
            }
            lText.Append("Most recent attempts (newest first):\n");
            foreach (var lRow in lResult.Rows)
            {
                lText.Append("- ").Append(lRow.AttemptOn.ToString("yyyy-MM-dd HH:mm")).Append(' ');
                if (lMemberId == 0)
                {
                    // In the whole-club case a blank member name is replaced by "member #id".
                    lText.Append(lRow.MemberName.Length > 0 ? lRow.MemberName : "member #" + lRow.MemberId).Append(" · ");
                }
                if (lRow.Activity.Length > 0)
                {
                    lText.Append(lRow.Activity);
                }
                if (lRow.CalendarGroup.Length > 0)
                {
                    lText.Append(" [").Append(lRow.CalendarGroup).Append(']');
                }
                if (lRow.SessionStart.HasValue)
                {
                    lText.Append(" on ").Append(lRow.SessionStart.Value.ToString("yyyy-MM-dd HH:mm"));
                }
                lText.Append(" → ").Append(lRow.ReturnCodeName);
                // CheckOnly separates a real booking attempt from a refusal seen on the detail
                // screen.
                lText.Append(lRow.CheckOnly ? " (seen on detail screen, no real attempt)" : " (real booking attempt)");
                // The channel comes from LogTypeName, which turns the numeric log type into a
                // word.
                lText.Append(" via ").Append(LogTypeName(lRow.LogType));
                if (lRow.Message.Length > 0)
                {
                    lText.Append(" — \"").Append(lRow.Message).Append('"');
                }
                lText.Append('\n');
            }

            lText.Append("Explain the cause in the user's words, say what the club can change (see the hints per reason), and whether it is ")
                .Append("one member or a club-wide configuration problem (many members on the same reason = configuration). ")
                .Append("Times are club time. The log keeps ").Append("refusals for a limited period only.");
            return Ok(lText.ToString());
        }

        /// <summary>Plain-language reading of the refusal return codes, so the assistant can explain without knowing the enum.</summary>
        private static string ExplainRefusal(int aCode)
        {
            // The int is cast to ReturnCodes and several codes share one explanation; any code not
            // listed, including those with no refusal meaning here, gets the generic "see the
            // message" text.
            switch ((ReturnCodes)aCode)
            {
                case ReturnCodes.NoAccessViaCalendarGroupSub: return "the member's subscription is not in the CALENDAR GROUP's access list for that date (Settings › Planner › calendar › Access) — typical when a new subscription type was added to the activity but not to the calendar group, or when the subscription/DOM line does not yet cover the session date (booking window longer than the subscription lines)";
                case ReturnCodes.NoAccessViaProgram: return "no access to the ACTIVITY: either 'Use subscription' is switched off on the activity (then every member is refused) or the member's subscription is not linked to that activity (activity › Membership tab)";
                case ReturnCodes.NotEnoughVisitsLeftForReservations: case ReturnCodes.NotEnoughCreditsLeftForReservations: return "the member's turn card / credit card has no turns or credits left for this activity — sell a new card or top up";
                case ReturnCodes.NotEnoughCreditForReservations: return "the member's club balance is too low to pay for this session";
                case ReturnCodes.StopPeriodeNotPossibleReservation: return "the membership is frozen/suspended on the session date (a registered pause) — end or shorten the pause on the member's file if it is wrong";
                case ReturnCodes.OpenRemainderCannotMakeReservation: return "the member has an open balance on a started subscription and the calendar group blocks booking with open balance (sub_active_mand_reservation) — let the member pay, or relax that setting";
                case ReturnCodes.CannotBookActivityLeads: return "either a mandatory cost (mandatory_sub on the subscription type) was never sold to this member, or a lead tried to book an activity that is not open to leads — the message tells which";
                case ReturnCodes.MaxPlacesReached: return "the session is full";
                case ReturnCodes.MaxReservationsReachedForMember: return "the member already has the maximum number of open reservations allowed by the calendar group (max_reservations)";
                case ReturnCodes.MaxReservationsTotalReachedForMember: return "the member reached the calendar group's total reservation limit (max_reservations_total)";
                case ReturnCodes.ReservationMaxDaysUpfront: case ReturnCodes.CannotBookMaxTimeUpfront: return "the session is further ahead than the calendar group allows (days/hours upfront)";
                case ReturnCodes.CannotBookMinTimeUpfront: return "too late: the session starts within the minimum lead time of the calendar group (min upfront)";
                case ReturnCodes.ReservationsBlockedForMember: case ReturnCodes.MemberBlocked: return "the member is blocked (member file › blocked / reservations blocked)";
                case ReturnCodes.MinimumAgeNotReached: case ReturnCodes.MaximumAgeReached: return "the member's age is outside the activity's or calendar group's age limits";
                case ReturnCodes.CannotBookCalItemCancelled: return "the session was cancelled";
                case ReturnCodes.CannotBookPrivateItem: return "the session is private";
                case ReturnCodes.AllReadyAddedWaitingList: return "the member is already on the waiting list for this session";
                default: return "see the message the member saw";
            }
        }

        /// <summary>Readable name for the channel a refusal was logged from.</summary>
        private static string LogTypeName(int aLogType)
        {
            // Values not listed, 2 among them, are printed as "channel N" with the number itself.
            switch (aLogType)
            {
                case 0: return "front desk";
                case 1: return "mobile";
                case 3: return "client display";
                case 4: return "web";
                case 5: return "waiting list";
                case 6: return "member app";
                case 7: return "registration";
                case 8: return "booking wizard";
                default: return "channel " + aLogType;
            }
        }

        /// <summary>Lists the activities with planned sessions, using the wizard's own activity querying (returns null when nothing is planned).</summary>
        private static ToolOutcome DoListActivities(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowPlannerReservation))
            {
                return Error("You do not have access to reservations.");
            }
            // Zero or negative days fall back to 7.
            var lDays = (int?)aInput["days"] ?? 7;
            if (lDays <= 0)
            {
                lDays = 7;
            }

            // The reservation wizard factory supplies the activities; the employee is passed along
            // with the club and window.
            var lList = aContext.ConnectedUser.ReservationWizardFactory.GetBookableActivities(aContext.Employee, aContext.ClubId, lDays);
            // Both null and an empty list count as nothing planned.
            if (lList == null || lList.Count == 0)
            {
                return Ok($"No activities with planned sessions in the next {lDays} days.");
            }

            var lText = new StringBuilder("Activities with upcoming sessions:\n");
            foreach (var lActivity in lList)
            {
                // Each line starts with set_id= so the model can pass that value straight to
                // list_sessions.
                lText.Append("set_id=").Append(lActivity.SetId).Append(" name=\"").Append(lActivity.Name).Append('"')
                    .Append(" planned=").Append(lActivity.PlannedCount).Append('\n');
            }
            lText.Append("Use list_sessions with a set_id to see its sessions.");
            return Ok(lText.ToString());
        }

        private static ToolOutcome DoListSessions(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowPlannerReservation))
            {
                return Error("You do not have access to reservations.");
            }
            var lSetId = ((string)aInput["set_id"] ?? "").Trim();
            if (lSetId.Length == 0)
            {
                return Error("set_id is required.");
            }
            // from_offset is passed on unchanged, including negative values; only days gets a
            // fallback.
            var lOffset = (int?)aInput["from_offset"] ?? 0;
            var lDays = (int?)aInput["days"] ?? 7;
            if (lDays <= 0)
            {
                lDays = 7;
            }

            // Sessions come from the same wizard factory, scoped by employee, club, set_id and the
            // offset window.
            var lList = aContext.ConnectedUser.ReservationWizardFactory.GetActivitySessions(aContext.Employee, aContext.ClubId, lSetId, lOffset, lDays);
            if (lList == null || lList.Count == 0)
            {
                return Ok("No sessions for this activity in that window. Try a larger from_offset to page forward.");
            }

            var lText = new StringBuilder("Sessions:\n");
            foreach (var lSession in lList)
            {
                lText.Append("calendar_item_id=").Append(lSession.CalendarItemId)
                    .Append(" start=").Append(lSession.StartTime);
                if (!string.IsNullOrEmpty(lSession.InstructorName))
                {
                    lText.Append(" instructor=\"").Append(lSession.InstructorName).Append('"');
                }
                if (!string.IsNullOrEmpty(lSession.RoomName))
                {
                    lText.Append(" room=\"").Append(lSession.RoomName).Append('"');
                }
                // A session without a SpotsLeft value is shown as unlimited.
                lText.Append(" spots=").Append(lSession.SpotsLeft.HasValue ? lSession.SpotsLeft.Value.ToString() : "unlimited").Append('\n');
            }
            lText.Append("Use book_reservation with a member_id and a calendar_item_id to book.");
            return Ok(lText.ToString());
        }

        /// <summary>Returns a directive so the app opens the same add-member popup the staff booking screen uses (confirmation stays manual).</summary>
        private static ToolOutcome DoBookReservation(JObject aInput, AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowPlannerReservation))
            {
                return Error("You do not have access to reservations.");
            }
            // ClubAllowsPlanner returns true when the club cannot be resolved, so only a club that
            // is found with the planner off is refused.
            if (!ClubAllowsPlanner(aContext))
            {
                return Error("The planner module is not enabled for this club.");
            }
            var lMemberId = (int?)aInput["member_id"] ?? 0;
            var lCalendarItemId = (int?)aInput["calendar_item_id"] ?? 0;
            if (lMemberId <= 0)
            {
                return Error("member_id is required.");
            }
            if (lCalendarItemId <= 0)
            {
                return Error("calendar_item_id is required.");
            }
            var lName = ((string)aInput["member_name"] ?? "").Trim();
            // Id carries the member and Meta the session, so the app can open the popup for both;
            // the booking itself is confirmed by the employee.
            aContext.Directives.Add(new AssistantDirective
            {
                Kind = "open_reservation",
                Id = lMemberId.ToString(),
                Meta = lCalendarItemId.ToString(),
                Name = lName,
                Label = lName.Length > 0 ? "Opened booking for " + lName : "Opened booking for member #" + lMemberId
            });
            return Ok($"Asked the app to open the session and the reservation popup for member #{lMemberId} on session {lCalendarItemId} (best effort). "
                + "Tell the user: pick the option (subscription, club balance, ...) in the popup and confirm there to complete the booking; "
                + "if the popup did not appear, click '+Add Member' on the opened session and pick the member manually.");
        }

        private static ToolOutcome DoClubStats(AssistantToolContext aContext)
        {
            if (!Safe(() => aContext.Employee.AllowAnalytics || aContext.Employee.AllowMember))
            {
                return Error("You do not have access to member statistics.");
            }
            // The club is looked up by the context's club id; an unknown id is reported instead of
            // showing zeros.
            var lClub = aContext.ConnectedUser.Clubs.FindByClubId(aContext.ClubId);
            if (lClub == null)
            {
                return Error("The current club could not be resolved.");
            }
            // The three figures come straight from the Club object's own counters.
            var lActive = lClub.ActiveUsers(false);
            var lTotal = lClub.TotalUsers();
            var lNewToday = lClub.TotalNewUsersTotal();
            return Ok("Live member statistics for club \"" + lClub.Description + "\" right now:\n"
                + $"- Active members: {lActive}\n"
                + $"- Total members (all): {lTotal}\n"
                + $"- New members today: {lNewToday}");
        }

        /// <summary>Shared HttpClient for the knowledge-base calls, so no client is created per call.</summary>
        private static readonly HttpClient mHttp = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        /// <summary>Searches the knowledge base through the support site's JSON endpoint.</summary>
        private static async Task<ToolOutcome> DoSearchKb(JObject aInput, AssistantToolContext aContext)
        {
            // Queries shorter than 2 characters never reach the network.
            var lQuery = ((string)aInput["query"] ?? "").Trim();
            if (lQuery.Length < 2)
            {
                return Error("The query must be at least 2 characters.");
            }
            // KbLanguage always returns one of four fixed codes, so the language is appended to
            // the URL without escaping.
            var lLang = KbLanguage(aInput, aContext);
            // Only the query text is escaped with Uri.EscapeDataString; the base URL comes from
            // KbBaseUrl without a trailing slash.
            var lUrl = KbBaseUrl(aContext) + "/Knowledge/SearchApi?q=" + Uri.EscapeDataString(lQuery) + "&lang=" + lLang;
            JArray lRows;
            try
            {
                // The body must be a JSON array; an HTTP failure, a timeout of the shared client
                // or non-array JSON all end in the catch below.
                lRows = JArray.Parse(await mHttp.GetStringAsync(lUrl));
            }
            catch (Exception lEx)
            {
                // Failures are logged as a warning and reported to the model as unreachable, so
                // the conversation can go on.
                aContext.ConnectedUser.InsertLoggingWarning("Assistant KB search failed: " + lEx.Message, "AssistantTools.DoSearchKb");
                return Error("The knowledge base could not be reached.");
            }
            if (lRows.Count == 0)
            {
                return Ok("No knowledge-base articles found for \"" + lQuery + "\". Try fewer/different keywords, or answer from the feature list only.");
            }
            var lText = new StringBuilder("Knowledge-base articles (id [lang] title):\n");
            foreach (var lRow in lRows)
            {
                // Each row is read for Id, Lang and Title; a missing Id prints as 0.
                lText.Append('[').Append((int?)lRow["Id"] ?? 0).Append("] [").Append((string)lRow["Lang"]).Append("] ").Append((string)lRow["Title"]).Append('\n');
            }
            lText.Append("Fetch the most relevant one with get_kb_article before answering (pass its language).");
            return Ok(lText.ToString());
        }

        /// <summary>Fetches one article's full text from the support site.</summary>
        private static async Task<ToolOutcome> DoGetKbArticle(JObject aInput, AssistantToolContext aContext)
        {
            // Zero or a missing id is refused before any request.
            var lId = (int?)aInput["article_id"] ?? 0;
            if (lId <= 0)
            {
                return Error("article_id is required.");
            }
            var lLang = KbLanguage(aInput, aContext);
            // The id is an int and the language one of four codes, so neither needs escaping.
            var lUrl = $"{KbBaseUrl(aContext)}/Knowledge/ArticleApi?id={lId}&lang={lLang}";
            JObject lBody;
            try
            {
                // The body must be a JSON object; any request or parse failure is logged and
                // reported as not fetchable.
                lBody = JObject.Parse(await mHttp.GetStringAsync(lUrl));
            }
            catch (Exception lEx)
            {
                aContext.ConnectedUser.InsertLoggingWarning($"Assistant KB article {lId} failed: {lEx.Message}", "AssistantTools.DoGetKbArticle");
                return Error("That article could not be fetched (it may not be public).");
            }
            // The Id from the body is used when present, otherwise the requested id; Title, Url
            // and Content are read as strings.
            return Ok($"Article [{(int?)lBody["Id"] ?? lId}] \"{(string)lBody["Title"]}\"\nUrl: {(string)lBody["Url"]}\n\n{(string)lBody["Content"]}\n\nBase your answer on this article and include the Url as a clickable link.");
        }

        /// <summary>
        /// Name of the connected user's parameter that holds the support-site base URL.
        /// </summary>
        private const string ParamKbUrl = "assistant_kb_url";
        /// <summary>
        /// Used by KbBaseUrl when the parameter is missing, empty or unreadable.
        /// </summary>
        private const string DefaultKbUrl = "https://support.example";

        /// <summary>Base URL of the support site (no trailing slash), read from the assistant_kb_url parameter with a default.</summary>
        private static string KbBaseUrl(AssistantToolContext aContext)
        {
            string lUrl = "";
            try
            {
                // Any exception while reading the parameter is swallowed, leaving the empty string
                // that triggers the default.
                lUrl = (aContext.ConnectedUser.Parameters.GetParameterValue(ParamKbUrl, 0, false) ?? "").Trim();
            }
            catch
            {
            }
            if (lUrl.Length == 0)
            {
                lUrl = DefaultKbUrl;
            }
            // Trailing slashes are trimmed so the "/Knowledge/..." paths can be appended directly.
            return lUrl.TrimEnd('/');
        }

        /// <summary>Article language (NL/EN/FR/DE): the one passed explicitly, otherwise the employee's own UI language, otherwise NL.</summary>
        private static string KbLanguage(JObject aInput, AssistantToolContext aContext)
        {
            // Example: "en" becomes "EN" and is kept; "es" is not one of the four codes, so the
            // employee's language is tried next.
            var lLang = ((string)aInput["language"] ?? "").Trim().ToUpperInvariant();
            if (lLang != "NL" && lLang != "EN" && lLang != "FR" && lLang != "DE")
            {
                try
                {
                    lLang = (aContext.Employee.LanguageId ?? "").Trim().ToUpperInvariant();
                }
                catch
                {
                    lLang = "";
                }
            }
            // Whatever came from input or the employee, anything other than the four codes ends as
            // NL.
            return (lLang == "NL" || lLang == "EN" || lLang == "FR" || lLang == "DE") ? lLang : "NL";
        }

        /// <summary>Whether the planner module is enabled for the employee's club (defaults to true when the club cannot be resolved).</summary>
        private static bool ClubAllowsPlanner(AssistantToolContext aContext)
        {
            try
            {
                var lClub = aContext.ConnectedUser.Clubs.FindByClubId(aContext.ClubId);
                // A club that cannot be found counts as allowing the planner; an exception does
                // the same in the catch below.
                return lClub == null || lClub.AllowPlanner;
            }
            catch
            {
                return true;
            }
        }

        /// <summary>
        /// Success outcome; IsError keeps its default value.
        /// </summary>
        private static ToolOutcome Ok(string aText)
        {
            return new ToolOutcome { ResultText = aText };
        }

        /// <summary>
        /// Error outcome; the text is still meant to be read by the model.
        /// </summary>
        private static ToolOutcome Error(string aText)
        {
            return new ToolOutcome { ResultText = aText, IsError = true };
        }

        private static bool ClubAllowsSales(AssistantToolContext aContext)
        {
            // Passes the context's club, or null when the context is null, to the shared catalog
            // check used by BuildToolsJson.
            return FeatureCatalog.ClubAllowsSales(aContext?.Club);
        }

        /// <summary>
        /// Turns any exception from a rights check into false, so a missing employee or a failing
        /// property reads as no right.
        /// </summary>
        private static bool Safe(Func<bool> aTest)
        {
            try
            {
                return aTest();
            }
            catch
            {
                return false;
            }
        }

        // ---- JSON schema builders -------------------------------------------------

        private static JObject Tool(string aName, string aDescription, JObject aProperties, params string[] aRequired)
        {
            // Builds one tool entry in the shape the model's tool API expects: name, description
            // and an object input_schema whose properties come from Obj and whose required array
            // lists the given names, empty when none are passed.
            return new JObject
            {
                ["name"] = aName,
                ["description"] = aDescription,
                ["input_schema"] = new JObject
                {
                    ["type"] = "object",
                    ["properties"] = aProperties,
                    ["required"] = new JArray(aRequired.Cast<object>().ToArray())
                }
            };
        }

        /// <summary>
        /// Combines Prop results into a properties object; with no arguments it yields an empty
        /// object.
        /// </summary>
        private static JObject Obj(params JProperty[] aProps)
        {
            var lObj = new JObject();
            foreach (var lProp in aProps)
            {
                lObj.Add(lProp);
            }
            return lObj;
        }

        /// <summary>
        /// One schema property: its name mapped to a type and a description, with no default or
        /// enum values.
        /// </summary>
        private static JProperty Prop(string aName, string aType, string aDescription)
        {
            return new JProperty(aName, new JObject { ["type"] = aType, ["description"] = aDescription });
        }
    }
}
