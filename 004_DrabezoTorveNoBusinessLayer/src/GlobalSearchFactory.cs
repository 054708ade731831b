/*
 * Runs one search query across a fixed set of up to fourteen record categories and merges the hits
 * into a single GlobalSearchResult of per-category counts and clickable items. Search validates
 * the query, builds the category list, keeps those the employee is permitted to use, and calls
 * each category's searcher in list order. Member-based categories share one lazily fetched member
 * list per call, so the member search runs at most once when it succeeds. Check-in lookups query
 * the database directly and cache the resolved schema name on the instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Each category pairs a permission test with a searcher that returns ready-to-render
    /// SearchResultItem rows; the ConnectedUser set in the constructor supplies the sub-factories
    /// and connections they use.
    /// </summary>
    public class GlobalSearchFactory : BusinessObject
    {
        /// <summary>
        /// Passed as the cap to every category searcher and to the shared member search, so
        /// member-based categories also top out at 25 rows.
        /// </summary>
        private const int PerCategoryCap = 25;
        /// <summary>
        /// Applies to the merged item list only; per-category counts are not reduced by it.
        /// </summary>
        private const int TotalCap = 200;
        private const int MinQueryLength = 2;

        /// <summary>
        /// Cached schema of the check-in log table; it stays null when no schema is found, so the
        /// lookup is repeated on the next check-in search.
        /// </summary>
        private string mCheckinSchema;

        public GlobalSearchFactory(ConnectedUser aConnectedUser)
            : base()
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Returns an empty result, not null, for a null employee or query, for a query that is too
        /// short, or when no permitted category matches. A non-empty aCategory limits the search to
        /// the category with that key; an unknown key yields an empty result.
        /// </summary>
        public GlobalSearchResult Search(Employee aEmployee, string aQuery, string aCategory, Club aClub = null)
        {
            GlobalSearchResult result = new GlobalSearchResult();

            if ((aEmployee == null) || (aQuery == null))
            {
                return result;
            }

            string trimmedQuery = aQuery.Trim();
            // Only a query that is exactly one digit after trimming counts as ID mode. For example
            // "7" sets idOnly, while "42" and "7a" do not.
            bool idOnly = (trimmedQuery.Length < 2) && (trimmedQuery.Length > 0)
                          && trimmedQuery.All(c => Char.IsDigit(c));
            // Blank queries and single non-digit characters such as "a" stop here, while a single
            // digit such as "7" continues in ID mode.
            if ((trimmedQuery.Length < MinQueryLength) && (idOnly == false))
            {
                return result;
            }

            // Keys are compared in lower case, so "Members" and " members " both select the
            // members category.
            string scope = string.IsNullOrWhiteSpace(aCategory) ? "all" : aCategory.Trim().ToLowerInvariant();
            bool isAll = (scope == "all");
            // The member hits are fetched once per request and shared by every member-based category.
            List<MemberSmallModel> memberHits = null;
            // The fetch is assigned only after MemberFactory.Search returns, so if it throws,
            // memberHits stays null and the next member-based category tries again.
            Func<List<MemberSmallModel>> members = () => memberHits ?? (memberHits =
                ConnectedUser.MemberFactory.Search(aQuery, 0, PerCategoryCap, idOnly));

            // The categories are built per call because their searchers capture this call's member
            // accessor and club.
            List<CategoryDef> defs = BuildCategories(members, aClub);
            // "all" = every permitted category; a specific category searches using that category only.
            List<CategoryDef> scoped = isAll
                ? defs.Where(d => d.Permitted(aEmployee)).ToList()
                : defs.Where(d => d.Key == scope && d.Permitted(aEmployee)).ToList();

            // ID mode restricts to the basic categories; other categories are hidden in the UI so no misleading counts.
            if (idOnly)
            {
                // In ID mode the permitted set is further cut to the five member-keyed categories,
                // so classes, orders and the other categories are never queried.
                scoped = scoped.Where(d => IdOnlyCategories.Contains(d.Key)).ToList();
            }

            List<SearchResultItem> collected = new List<SearchResultItem>();
            foreach (CategoryDef def in scoped)
            {
                List<SearchResultItem> hits;
                try
                {
                    // A null result from a searcher is treated as no hits.
                    hits = def.Search(aQuery, PerCategoryCap) ?? new List<SearchResultItem>();
                }
                catch (Exception)
                {
                    hits = new List<SearchResultItem>(); // a broken category degrades quietly, never the whole search
                }

                // Categories with no hits get neither a count entry nor items, so Categories lists
                // only categories that matched.
                if (hits.Count == 0)
                {
                    continue;
                }
                // The count is recorded before the IncludeInAll check, so a category such as
                // checkins shows its badge count in the "all" view even though its items are left
                // out of the merged list.
                result.Categories.Add(new SearchCategoryCount
                {
                    Key    = def.Key,
                    Label  = Label(def),
                    LabelKey = def.LabelKey,
                    Icon   = def.Icon,
                    Count  = hits.Count
                });
                // With a specific category selected, its items are always collected. IncludeInAll
                // only matters for "all".
                if (!isAll || def.IncludeInAll)
                {
                    collected.AddRange(hits);
                }
            }

            // Truncation keeps list order, so later categories lose items first. For example, if
            // the ten IncludeInAll categories each return 25 hits, 250 items are collected and the
            // first 200 are kept.
            if (collected.Count > TotalCap)
            {
                collected = collected.Take(TotalCap).ToList();
                result.Capped = true;
            }

            result.Items = collected;
            // TotalMatches counts the items after capping, not all the hits found.
            result.TotalMatches = collected.Count;
            result.HiddenCount = 0; // per-category visibility is applied above; nothing extra is dropped here
            return result;
        }

        // Authored category set. Each searcher delegates to a sub-factory / repository.
        private List<CategoryDef> BuildCategories(Func<List<MemberSmallModel>> aMembers, Club aClub)
        {
            // List order sets the order of the category counts, the order of merged items and
            // which items the total cap drops. Members, checkins, reservations, memberships,
            // contracts, orders and payments all read the shared member list.
            return new List<CategoryDef>
            {
                new CategoryDef { Key = "members", LabelKey = "lblMembers", LabelFallback = "Members", Icon = "fa-regular fa-user",
                    Permitted = e => e.AllowMemberView,
                    Search = (q, cap) => aMembers().Select(m => new SearchResultItem { Type = "members", Icon = "fa-regular fa-user",
                        Title = string.IsNullOrWhiteSpace(m.FullName) ? ("ID " + m.Id) : m.FullName,
                        Subtitle = "ID " + m.Id + (string.IsNullOrWhiteSpace(m.Email) ? "" : " · " + m.Email),
                        Controller = "Member", Action = "MemberMainForm?id=" + m.Id }).ToList() },
                new CategoryDef { Key = "leads", LabelKey = "lblSalesModule", LabelFallback = "Leads", Icon = "fa-regular fa-bullseye-arrow",
                    Permitted = e => e.AllowSales && ((aClub == null) || aClub.AllowSales),
                    Search = (q, cap) => SearchLeads(q, cap) },
                new CategoryDef { Key = "checkins", LabelKey = "LBLCHECKIN", LabelFallback = "Check-ins", Icon = "fa-regular fa-right-to-bracket", IncludeInAll = false,
                    Permitted = e => e.AllowCheckIn,
                    Search = (q, cap) => SearchCheckins(aMembers, cap) },
                new CategoryDef { Key = "reservations", LabelKey = "lblReservations", LabelFallback = "Reservations", Icon = "fa-regular fa-calendar-check", IncludeInAll = false,
                    Permitted = e => e.AllowPlannerReservation,
                    Search = (q, cap) => MemberBacked(aMembers, "reservations", "fa-regular fa-calendar-check", "Reservations") },
                new CategoryDef { Key = "classes", LabelKey = "lblClasses", LabelFallback = "Classes", Icon = "fa-regular fa-dumbbell",
                    Permitted = e => e.AllowPlanner,
                    Search = (q, cap) => MapHits(ConnectedUser.Activities.SearchForGlobal(q, cap), "classes", "fa-regular fa-dumbbell", "Planner",
                        h => "ActivityGeneralFrom?aActivityId=" + h.Id) },
                new CategoryDef { Key = "workouts", LabelKey = "lblSCHEMES", LabelFallback = "Workouts", Icon = "fa-regular fa-person-running",
                    Permitted = e => e.AllowCoach,
                    Search = (q, cap) => MapHits(ConnectedUser.Schemes.SearchForGlobal(q, cap), "workouts", "fa-regular fa-person-running", "VirtualFitness",
                        h => "Scheme?aId=" + h.Id) },
                new CategoryDef { Key = "payments", LabelKey = "lblPayments", LabelFallback = "Payments", Icon = "fa-regular fa-money-bill",
                    Permitted = e => e.AllowMemberPay,
                    Search = (q, cap) => SearchPos(aMembers, cap, "payments", "fa-regular fa-money-bill", SearchPosMode.SalesAndCredit) },
                new CategoryDef { Key = "invoices", LabelKey = "lblInvoices", LabelFallback = "Invoices", Icon = "fa-regular fa-file-invoice",
                    Permitted = e => e.AllowInvoices,
                    Search = (q, cap) => MapHits(ConnectedUser.InvoiceFactory.SearchForGlobal(q, cap), "invoices", "fa-regular fa-file-invoice", "POS",
                        h => "SearchInvoices?aInvoiceId=" + h.Id + "&aRelationId=" + h.Meta) },
                new CategoryDef { Key = "memberships", LabelKey = "lblMemberships", LabelFallback = "Memberships", Icon = "fa-regular fa-id-card", IncludeInAll = false,
                    Permitted = e => e.AllowSubSearch || e.AllowSubMaintain,
                    Search = (q, cap) => MemberBacked(aMembers, "memberships", "fa-regular fa-id-card", "Memberships") },
                new CategoryDef { Key = "contracts", LabelKey = "lblContracts", LabelFallback = "Contracts", Icon = "fa-regular fa-file-signature", IncludeInAll = false,
                    Permitted = e => e.AllowSubSearch || e.AllowSubMaintain,
                    Search = (q, cap) => MemberBacked(aMembers, "contracts", "fa-regular fa-file-signature", "Contracts") },
                new CategoryDef { Key = "orders", LabelKey = "lblOrders", LabelFallback = "Orders", Icon = "fa-regular fa-bag-shopping",
                    Permitted = e => e.AllowPosOrders,
                    // Orders are also matched on the ids of the cached member hits.
                    Search = (q, cap) => MapHits(ConnectedUser.OrderFactory.SearchForGlobal(q,
                        aMembers().Select(m => m.Id).ToList(), cap), "orders", "fa-regular fa-bag-shopping", "POS", h => "OrderForm?aOrderId=" + h.Id) },
                new CategoryDef { Key = "giftvouchers", LabelKey = "lblCoupons", LabelFallback = "Gift vouchers", Icon = "fa-regular fa-gift",
                    Permitted = e => e.AllowPos,
                    Search = (q, cap) => MapHits(ConnectedUser.CouponFactory.SearchForGlobal(q, cap), "giftvouchers", "fa-regular fa-gift", "POS", h => "CouponForm?aCouponId=" + h.Id) },
                new CategoryDef { Key = "bankbatches", LabelKey = "lblBankBatches", LabelFallback = "Bank batches", Icon = "fa-regular fa-building-columns",
                    Permitted = e => e.AllowCoda,
                    Search = (q, cap) => MapHits(ConnectedUser.BankBatchFactory.SearchForGlobal(q, cap), "bankbatches", "fa-regular fa-building-columns", "BankBatch", h => "Index") },
                new CategoryDef { Key = "employees", LabelKey = "BTNEMPLOYEES", LabelFallback = "Employees", Icon = "fa-regular fa-user-tie",
                    Permitted = e => e.AllowEmployee,
                    Search = (q, cap) => MapHits(ConnectedUser.EmployeeFactory.SearchForGlobal(q, cap), "employees", "fa-regular fa-user-tie", "Staff", h => "Profile?id=" + h.Id) }
            };
        }

        /// <summary>
        /// Turns generic SearchHit rows into result items under one type, icon and controller;
        /// aActionBuilder builds the action from each hit, for example adding the Meta value for
        /// invoices.
        /// </summary>
        private static List<SearchResultItem> MapHits(List<SearchHit> aHits, string aType, string aIcon,
                                                      string aController, Func<SearchHit, string> aActionBuilder)
        {
            // A null hit list from a sub-factory becomes an empty list, so the caller records no
            // count for that category.
            if (aHits == null)
            {
                return new List<SearchResultItem>();
            }
            return aHits.Select(h => new SearchResultItem
            {
                Type = aType,
                Icon = aIcon,
                Title = h.Title,
                Subtitle = h.Subtitle,
                Controller = aController,
                Action = aActionBuilder(h)
            }).ToList();
        }

        // A category whose hits are members is rendered directly from the matching member rows.
        private List<SearchResultItem> MemberBacked(Func<List<MemberSmallModel>> aMembers, string aType, string aIcon, string aLabel)
        {
            // The cap is not applied here; the rows are limited only by the PerCategoryCap used
            // when the shared member list was fetched.
            return aMembers().Select(m => new SearchResultItem
            {
                Type = aType,
                Icon = aIcon,
                Title = string.IsNullOrWhiteSpace(m.FullName) ? ("ID " + m.Id) : m.FullName,
                Subtitle = aLabel + " · ID " + m.Id,
                Controller = "Member",
                Action = "MemberMainForm?id=" + m.Id
            }).ToList();
        }

        /// <summary>
        /// Matches leads on name or email with a LIKE filter; aCap is applied to the returned
        /// sequence in memory with Take.
        /// </summary>
        private List<SearchResultItem> SearchLeads(string aQuery, int aCap)
        {
            List<FilterKeyValueOperator> filters = new List<FilterKeyValueOperator>
            {
                new FilterKeyValueOperator("NAMEOREMAIL", aQuery, FilterOperatorType.Like)
            };
            var leads = ConnectedUser.SaleSaleFactory.GetSalesByQuery(filters);
            return leads.Take(aCap).Select(s => new SearchResultItem
            {
                Type = "leads",
                Icon = "fa-regular fa-bullseye-arrow",
                Title = string.IsNullOrWhiteSpace(s.FullName) ? ("Lead #" + s.Id) : s.FullName,
                Subtitle = s.CreatedOn.ToString("dd/MM/yyyy"),
                Controller = "Leads",
                Action = "AddEditLead?aLeadId=" + s.Id
            }).ToList();
        }

        private List<SearchResultItem> SearchPos(Func<List<MemberSmallModel>> aMembers, int aCap, string aType,
                                                 string aIcon, SearchPosMode aMode)
        {
            // Payments are found through the member ids from the shared member list, not through
            // the query text itself.
            List<int> ids = aMembers().Select(m => m.Id).ToList();
            List<SearchHit> hits = ConnectedUser.PaymentFactory.SearchForGlobal(ids, aCap, aMode);
            return MapHits(hits, aType, aIcon, "POS", h => "SaleEdit?aSequenceId=" + h.Id);
        }

        private List<SearchResultItem> SearchCheckins(Func<List<MemberSmallModel>> aMembers, int aCap)
        {
            // The check-in log is queried by member id; names are resolved from the cached member pool.
            List<SearchResultItem> results = new List<SearchResultItem>();
            // With no member hits there are no ids to filter on, so the method returns before
            // resolving the schema or running SQL; this also keeps the IN list below from being
            // empty.
            List<MemberSmallModel> memberPool = aMembers();
            if ((memberPool == null) || (memberPool.Count == 0))
            {
                return results;
            }
            // The first row for an id wins, and a blank name falls back to "ID n", the same
            // fallback used for member rows.
            Dictionary<int, string> nameById = new Dictionary<int, string>();
            foreach (MemberSmallModel m in memberPool)
            {
                if (!nameById.ContainsKey(m.Id))
                {
                    nameById[m.Id] = string.IsNullOrWhiteSpace(m.FullName) ? ("ID " + m.Id) : m.FullName;
                }
            }
            // The schema is looked up only once the member pool is non-empty, and only a found
            // schema is cached.
            string schema = mCheckinSchema ?? (mCheckinSchema = ResolveSchema("STMEMBERLOG"));
            if (string.IsNullOrEmpty(schema))
            {
                return results;
            }
            // The keys are ints, so the joined list contains only digits and commas, for example
            // "12,40,77".
            string ids = string.Join(",", nameById.Keys);
            // The newest aCap visits across all matched members are returned, so one frequent
            // visitor can fill every slot.
            string sql = $"SELECT TOP {aCap} member_id, visit_date, checkin_message FROM [{schema}].[STMEMBERLOG] "
                       + $"WHERE member_id IN ({ids}) ORDER BY visit_date DESC";
            using (var conn = ConnectedUser.GetConnection())
            using (var cmd = new Microsoft.Data.SqlClient.SqlCommand(sql, conn) { CommandTimeout = 120 })
            using (var dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    // A member id missing from the pool, which cannot happen with this IN filter,
                    // would still get an "ID n" title.
                    int memberId = Convert.ToInt32(dr["member_id"]);
                    var when = Convert.ToDateTime(dr["visit_date"]);
                    string name = nameById.TryGetValue(memberId, out var found) ? found : ("ID " + memberId);
                    // A DBNull message becomes empty, so the subtitle is then just the visit
                    // timestamp.
                    string msg = dr["checkin_message"] == DBNull.Value ? "" : dr["checkin_message"].ToString().Trim();
                    string whenText = when.ToString("dd-MM-yyyy HH:mm");
                    string subtitle = msg.Length > 0 ? (msg + " · " + whenText) : whenText;
                    results.Add(new SearchResultItem
                    {
                        Type = "checkins",
                        Icon = "fa-regular fa-right-to-bracket",
                        Title = name,
                        Subtitle = subtitle,
                        Controller = "Member",
                        Action = "MemberMainForm?id=" + memberId
                    });
                }
            }
            return results;
        }

        // Looks up the schema that holds the given base table.
        private string ResolveSchema(string aTable)
        {
            // Returns the first matching base table's schema from INFORMATION_SCHEMA.TABLES, or
            // null when no table has that name; the table name is passed as a parameter.
            using (var conn = ConnectedUser.GetConnection())
            using (var cmd = new Microsoft.Data.SqlClient.SqlCommand(
                "SELECT TOP 1 TABLE_SCHEMA FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = @t AND TABLE_TYPE = 'BASE TABLE'", conn))
            {
                cmd.Parameters.AddWithValue("@t", aTable);
                object o = cmd.ExecuteScalar();
                return (o == null) || (o == DBNull.Value) ? null : o.ToString();
            }
        }

        /// <summary>
        /// Uses the fallback text when Translate returns null or an empty string for the label key.
        /// </summary>
        private string Label(CategoryDef aDef)
        {
            string translated = Translate(aDef.LabelKey);
            return string.IsNullOrEmpty(translated) ? aDef.LabelFallback : translated;
        }

        // Categories keyed by member identifier — the only ones searchable from a bare numeric id in ID mode.
        private static readonly string[] IdOnlyCategories = new[] { "members", "checkins", "reservations", "memberships", "contracts" };

        /// <summary>
        /// One searchable category: its key, its label and icon, whether its items join the "all"
        /// list, a permission test per employee, and a searcher taking the query and a cap.
        /// </summary>
        private sealed class CategoryDef
        {
            public string Key;
            public string LabelKey;
            public string LabelFallback;
            public string Icon;
            /// <summary>
            /// Defaults to true; checkins, reservations, memberships and contracts set it to false.
            /// </summary>
            public bool IncludeInAll = true;
            public Func<Employee, bool> Permitted;
            public Func<string, int, List<SearchResultItem>> Search;
        }
    }
}
