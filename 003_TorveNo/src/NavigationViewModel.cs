/*
 * Turns the shell's modules and top tabs into a sidebar model and keeps that model in step with
 * the shell's selection. Build looks up each module or tab by key and fills the named groups with
 * action, parent, screen and command nodes, adds a footer, and fills a settings window split into
 * parts and four columns. Sync marks the node that matches the selected item, opens its parent,
 * group and folded subheading, and rebuilds the breadcrumb. Per-employee UI state (collapsed
 * groups, folded subheadings, rail, start screen, welcome) is read and written through ReadSetting
 * and WriteSetting. Search and FilterSettings match without regard to case or accents against a
 * cached index; Build and module item changes set that cache to null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// Zijbalknavigatie van de shell: groepen, voettekst, instellingen, zoeken en kruimels.
    /// </summary>
    public class NavigationViewModel : ObservableObject
    {
        /// <summary>
        /// Source of Modules, TopTabs and SelectedItem; Build, AddSpecs, the Index and StartChoices
        /// all read from it.
        /// </summary>
        private readonly ShellViewModel _shell;
        /// <summary>
        /// Used only for the employee id that ReadSetting and WriteSetting append to every setting
        /// name; with no user or no employee, reads return empty and writes are skipped.
        /// </summary>
        private readonly ConnectedUser _user;

        /// <summary>
        /// Backing fields for the footer flags, recomputed at the end of every Build from what
        /// FooterNodes holds.
        /// </summary>
        private bool _hasReports;
        private bool _hasSettings;
        private bool _hasHelp;

        /// <summary>De selectie van de laatste synchronisatie.</summary>
        private SidebarItemVm _lastSynced;
        /// <summary>Sinds de laatste synchronisatie is de navigatie opnieuw opgebouwd.</summary>
        private bool _builtSinceSync;

        /// <summary>
        /// Raised through IsHomeCrumb; Sync sets it when the selected key is "HOME" so the first
        /// crumb also gets a separator.
        /// </summary>
        private bool _isHomeCrumb;
        /// <summary>
        /// Persisted under "nav_rail"; only ToggleRail outside bar mode changes it.
        /// </summary>
        private bool _railPreference;
        /// <summary>
        /// Set by Sync from the selected key's "BARGROUP_" prefix; while true it replaces the rail
        /// preference in IsRail.
        /// </summary>
        private bool _barMode;
        /// <summary>
        /// Temporary override in bar mode only; the BarMode setter resets it to false on every
        /// change, so each entry into bar mode starts as a rail.
        /// </summary>
        private bool _barExpanded;
        /// <summary>
        /// While true, IsRail is always false, whatever the preference or bar mode.
        /// </summary>
        private bool _peek;
        /// <summary>
        /// Cache for the Index property; null means it must be rebuilt on the next Search.
        /// </summary>
        private List<NavNodeVm> _index;
        /// <summary>
        /// Filled on the first read of StartChoices and reused after that.
        /// </summary>
        private List<NavStartChoice> _startChoices;

        /// <summary>
        /// Holds only groups that have at least one node, because Add skips empty groups.
        /// </summary>
        public ObservableCollection<NavGroupVm> Groups { get; } = new ObservableCollection<NavGroupVm>();
        public ObservableCollection<NavNodeVm> FooterNodes { get; } = new ObservableCollection<NavNodeVm>();
        /// <summary>
        /// Filled by SetAppItems; BuildSettings places these items in the settings window with
        /// source "APP".
        /// </summary>
        public List<TopMenuItemVm> AppItems { get; } = new List<TopMenuItemVm>();

        /// <summary>
        /// The shell and user must be stored before Build, because Build reads group collapse and
        /// fold settings that need the employee id.
        /// </summary>
        public NavigationViewModel(ShellViewModel aShell, ConnectedUser aUser)
        {
            _shell = aShell;
            _user = aUser;
            // Any value other than "1", including the empty result when no employee is known,
            // starts with the full sidebar.
            _railPreference = ReadSetting("nav_rail") == "1";
            // No Sync runs here, so no node is selected and the breadcrumb stays empty until Sync
            // or Rebuild is called.
            Build();
        }

        /// <summary>
        /// Rebuilds every group, the footer and the settings window from scratch. _groupOf and
        /// _alwaysCaptions are not cleared: the SALES entry is assigned again and the HashSet
        /// ignores the repeated EMPLOYEES key, so repeated builds give the same result.
        /// </summary>
        private void Build()
        {
            Groups.Clear();
            FooterNodes.Clear();
            // Makes the next Sync treat the selection as new, so it reopens the parent of the hit
            // on the fresh nodes even when the selected item did not change.
            _builtSinceSync = true;

            // Opzoeking op de sleutel — geen vertaling.
            var lModules = _shell.Modules;
            // Returns null when the shell has no module with that key; each section below is
            // skipped in that case.
            SidebarModuleVm Mod(string aKey) => lModules.FirstOrDefault(dp => dp.Key == aKey);

            // Same lookup for top tabs; a null result leaves out the matching footer entry.
            TopTabVm Tab(string aKey) => _shell.TopTabs.FirstOrDefault(dv => dv.Key == aKey);

            // ── Frontdesk ─────────────────────────────────────── start + incheck + bar
            var lDesk = new NavGroupVm { Key = "desk", Header = "Front desk" };
            // The home node is always added, so the front desk group is never empty and Add always
            // shows it.
            lDesk.Nodes.Add(Action("HOME", T.Or("lblStart", "Start"), PackIconLucideKind.House));
            var lCheckIn = Mod("PageCheckIn");
            if (lCheckIn != null)
            {
                var lIn = Action("CHECKIN", lCheckIn.Text, PackIconLucideKind.UserCheck);
                // Links the node to the module it belongs to; the same is done for the sales and
                // mail parents.
                lIn.BadgeModule = lCheckIn;
                lDesk.Nodes.Add(lIn);
            }

            var lBar = Mod("PageBartender");
            if (lBar != null)
            {
                // A module with IsAction gets action "BARACTION". Sync only selects nodes with
                // action "BAR", so that node never shows as selected, and StartChoices offers the
                // bar only when IsAction is false.
                var lBarNode = Action(lBar.IsAction ? "BARACTION" : "BAR",
                    T.Or("lblBartender", "Bartender"), PackIconLucideKind.Coffee);
                // Synonyms are ranked in Search after title hits, so the module text, "Bar" and
                // the cash register caption still find this node.
                lBarNode.Synonyms.Add(lBar.Text);           // legacy-naam
                lBarNode.Synonyms.Add("Bar");
                lBarNode.Synonyms.Add(T.Or("lblCashRegister", "Kassa"));
                lDesk.Nodes.Add(lBarNode);
            }
            // Reads the persisted collapsed state and drops the group if it has no nodes.
            Add(lDesk);

            // ── CRM ───────────────────────────────────────────── leden + sales + mail
            var lCrm = new NavGroupVm { Key = "crm", Header = "CRM" };
            var lMembers = Mod("PageMembers");
            if (lMembers != null)
            {
                var lMemberName = lMembers.Text;
                var lSubs = T.Or("NodeSubs", "Abonnementen");
                // Built from a fixed spec list through AddSpecs instead of from the module's
                // groups, so only the listed keys appear. Each key is looked up across every
                // module and then every top tab, and the node is not subscribed to item changes.
                var lLedenNode = new NavNodeVm
                {
                    Key = "MEMBERS", Kind = NavKind.Parent,
                    Text = lMembers.Text, Glyph = PackIconLucideKind.Users,
                };
                lLedenNode.Synonyms.Add(T.Or("mnuMemberMaintenance", "Ledenbeheer")); // legacy-naam
                lLedenNode.Synonyms.Add(lSubs);
                // With all six specs resolved, Children.Count reaches the threshold of 6 in
                // SetGroupCaptions, so subheadings show. The member items sit under the first,
                // captionless run and only SUBSDASHBOARD gets the subscriptions heading, because
                // the first child never gets one.
                AddSpecs(lLedenNode, new[]
                {
                    Spec(lMemberName, "MAINTAINMEMBER"),
                    Spec(lMemberName, "SEARCHMEMBER", T.Or("btnSearch", "Zoeken")),
                    Spec(lMemberName, "SEARCHCHECHIN"),
                    Spec(lMemberName, "CODA"),
                    Spec(lSubs, "SUBSDASHBOARD"),
                    Spec(lSubs, "SEARCHSUBS", T.Or("btnSearch", "Zoeken")),
                });
                // A parent with no resolved children is left out instead of showing an empty
                // branch.
                AddIfAny(lCrm, lLedenNode);
            }

            var lSales = Mod("PageSales");
            if (lSales != null)
            {
                var lLeads = T.Or("lblLeads", "Leads");
                var lFollowUp = T.Or("lblNavFollowUp", "Opvolging");
                // Must be registered before Parent runs, because FillScreens reads _groupOf while
                // filling. For example "MAINTAINSALES" gets the leads caption, and "SALESTEPS" or
                // "CALENDARSALES" get the follow-up caption.
                _groupOf["SALES"] = k => k == "DASHBOARDSALES" || k == "MAINTAINSALES" || k == "SEARCHSALES"
                    ? lLeads
                    : lFollowUp;

                // Only these seven keys are taken from the module, in this order. The parent shows
                // the leads caption instead of the module text.
                var lSalesNode = Parent("SALES", lLeads,
                    PackIconLucideKind.Store, lSales,
                    new[] { "DASHBOARDSALES", "MAINTAINSALES", "SEARCHSALES",
                            "LEADSDASHBOARD", "SALEOVERVIEW", "SALESTEPS", "CALENDARSALES" });
                lSalesNode.BadgeModule = lSales;
                // The node text is the leads caption, so this keeps the module's own text
                // searchable.
                lSalesNode.Synonyms.Add(lSales.Text); // legacy-naam
                AddIfAny(lCrm, lSalesNode);
            }

            var lMail = Mod("PageMail");
            if (lMail != null)
            {
                // Null keys means every screen of the module, in module group and item order.
                var lMailNode = Parent("MAIL", lMail.Text, PackIconLucideKind.Mail, lMail, null);
                lMailNode.BadgeModule = lMail;
                AddIfAny(lCrm, lMailNode);
            }
            Add(lCrm);

            // ── Planning ─────────────────────────────────────── planner
            var lPlanning = new NavGroupVm { Key = "planning", Header = "Planning" };
            var lPlanner = Mod("PagePlanner");
            if (lPlanner != null)
                AddIfAny(lPlanning, Parent("PLANNER", lPlanner.Text, PackIconLucideKind.CalendarDays, lPlanner, null));
            Add(lPlanning);

            // ── Beheer ──────────────────────────── financieel + personeel
            var lBusiness = new NavGroupVm { Key = "business", Header = "Business" };
            // Not tied to a module: its children are found by key in any module or top tab, and
            // AddIfAny drops it if none resolve.
            var lFinance = new NavNodeVm
            {
                Key = "FINANCE", Kind = NavKind.Parent,
                Text = T.Or("LBLFINANCIAL", "Financieel"), Glyph = PackIconLucideKind.Wallet,
            };
            lFinance.Synonyms.Add(T.Or("lblInvoicing", "Facturatie")); // legacy submenu
            var lInvoices = T.Or("LBLINVOICES", "Facturen");
            var lSalesGroup = T.Or("lblPaymentsAndSales", "Betalingen en verkoop");
            var lOrders = T.Or("lblSalesOrders", "Verkooporders");
            // Ten specs over three captions, so SetGroupCaptions shows subheadings for the
            // payments/sales, invoices and orders runs once enough of them resolve.
            var lFinSpecs = new List<NavSpec>
            {
                Spec(lSalesGroup, "SEARCHPOS", T.Or("lblNavSearchSales", "Verkopen zoeken")),
                Spec(lSalesGroup, "SEARCHBILL"),
                Spec(lSalesGroup, "SEARCHCOUPON", T.Or("lblNavSearchCoupons", "Cadeaubonnen zoeken")),
                Spec(lSalesGroup, "REVENUEREPORT"),
                Spec(lInvoices, "MAINTAININVOICE"),
                Spec(lInvoices, "SEARCHINVOICE", T.Or("btnSearch", "Zoeken")),
                Spec(lInvoices, "SEARCHINVOICELINE"),
                Spec(lOrders, "DASHBOARDORDER"),
                Spec(lOrders, "MAINTAINORDER"),
                Spec(lOrders, "SEARCHORDERS", T.Or("btnSearch", "Zoeken")),
            };
            AddSpecs(lFinance, lFinSpecs);
            // Kassabonnen, rekeningen en betalingen moeten allemaal naar het zoekscherm leiden.
            var lPosSearch = lFinance.Children.FirstOrDefault(c => c.Key == "SEARCHBILL");
            if (lPosSearch != null)
            {
                foreach (var lSynonym in new[]
                {
                    T.Or("lblbills", "Kassabonnen"), "Rekeningen", T.Or("lblpayments", "Betalingen"),
                    "Bonnen", "Zoeken rekeningen", "Zoeken betalingen",
                })
                    lPosSearch.Synonyms.Add(lSynonym);
            }
            AddIfAny(lBusiness, lFinance);

            var lEmployees = Mod("PageEmployees");
            if (lEmployees != null)
            {
                // Text comes from the employees caption; the module text is kept below as a
                // synonym so it stays searchable.
                var lEmpNode = new NavNodeVm
                {
                    Key = "EMPLOYEES", Kind = NavKind.Parent,
                    Text = T.Or("BTNEMPLOYEES", "Personeel"), Glyph = PackIconLucideKind.BriefcaseBusiness,
                };
                lEmpNode.Synonyms.Add(lEmployees.Text);                        // legacy-naam
                lEmpNode.Synonyms.Add(T.Or("lblschedule", "Uurrooster"));
                var lMaintain = T.Or("lblEmployeeFiles", "Medewerkers");
                var lRosters = T.Or("lblNavRosters", "Roosters");
                // Added before AddSpecs, because SetGroupCaptions runs inside AddSpecs and checks
                // this set. Five specs alone would not reach the threshold of 6, so without it no
                // rosters heading would show.
                _alwaysCaptions.Add(lEmpNode.Key);
                AddSpecs(lEmpNode, new[]
                {
                    Spec(lMaintain, "MAINTAINEMP"),
                    Spec(lMaintain, "SEARCHEMP", T.Or("btnSearch", "Zoeken")),
                    Spec(lMaintain, "SEARCHEMPCHANGES"),
                    Spec(lRosters, "CALEMP"),
                    Spec(lRosters, "SEARCHCALEMP", T.Or("lblShiftList", "Shiftlijst")),
                });
                AddIfAny(lBusiness, lEmpNode);
            }
            Add(lBusiness);

            // Runs after all groups are added, so only groups that are shown get paths. In the
            // "CRM" group the sales parent's path is "CRM" and its children get "CRM › " plus the
            // leads caption.
            foreach (var lGroep in Groups)
                foreach (var lNode in lGroep.Nodes)
                    SetPaths(lNode, lGroep.Header);
            // Must run before the footer, because the SETTINGS footer entry depends on
            // SettingsGroups being non-empty.
            BuildSettings();

            // ── Footer: Rapporten, Instellingen, Hulp ────────
            if (Tab("NodeReports") != null)
                FooterNodes.Add(Action("REPORTS", T.Or("NodeReports", "Rapporten"), PackIconLucideKind.ChartColumn));
            if (SettingsGroups.Count > 0)
                FooterNodes.Add(Action("SETTINGS", T.Or("mnuSettings", "Instellingen"), PackIconLucideKind.Settings));
            if (Tab("MNUHELP") != null)
                FooterNodes.Add(Action("HELP", T.Or("MNUHELP", "Help"), PackIconLucideKind.CircleHelp));

            // The Has* flags follow the footer actions, so they are false whenever the matching
            // tab or settings group is missing.
            HasReports = FooterNodes.Any(n => n.Action == "REPORTS");
            HasSettings = FooterNodes.Any(n => n.Action == "SETTINGS");
            HasHelp = FooterNodes.Any(n => n.Action == "HELP");
            // Nodes were replaced, so the next Search must rebuild the index from them.
            _index = null;
        }

        public bool HasReports { get => _hasReports; private set => Set(ref _hasReports, value); }
        public bool HasSettings { get => _hasSettings; private set => Set(ref _hasSettings, value); }
        public bool HasHelp { get => _hasHelp; private set => Set(ref _hasHelp, value); }

        /// <summary>
        /// App-items krijgen geen eigen boom in de navigatie; Instellingen toont ze
        /// (<see cref="BuildSettings"/>).
        /// </summary>
        public void SetAppItems(IEnumerable<TopMenuItemVm> aItems)
        {
            AppItems.Clear();
            AppItems.AddRange(aItems);
            Rebuild();
        }

        /// <summary>
        /// Twelve parts, indexed 0 to 11, each with a header, glyph, column and the item keys it
        /// claims. lFallback maps a source to a part index: "APP" goes to the system part (3),
        /// "BTNEMPLOYEES" to staff (6), "mnuPlanner" to planner (7), "mnuMemberMaintenance" to
        /// members (5), "mnuBar" to the cash register (8) and "lblSalesModule" to leads (11).
        /// </summary>
        private void BuildSettings()
        {
            // ── Instellingen ────────────────────────── volledig, maar opgesplitst ─────────
            // In welk deelgebied staat welk item. De rest valt naar lFallback, dat het oude
            // grootmenu bewaart — dat item staat dan toch ergens in Instellingen.
            var lParts = new List<SettingsPart>
            {
                new SettingsPart { Header = T.Or("lblClub", "Club"), Glyph = PackIconLucideKind.House, Column = 0,
                    Keys = new[] { "APP:lblClubSettings", "APP:lblClubs", "APP:lblOpeningHours", "APP:lblholidays", "APP:mnuLockers" } },
                new SettingsPart { Header = T.Or("lblNavCommunication", "Communicatie"), Glyph = PackIconLucideKind.Mail, Column = 0,
                    Keys = new[] { "APP:lblNavEmailTemplates" } },
                // Computer- en printerspecifiek — het apparaat, niet het systeem.
                new SettingsPart { Header = T.Or("lblNavDevices", "Toestellen"), Glyph = PackIconLucideKind.MonitorPlay, Column = 0,
                    Keys = new[] { "APP:lblHardware", "APP:lblNavWorkstations", "APP:mnuLockerTerminals" } },
                new SettingsPart { Header = T.Or("lblNavSystem", "Systeem"), Glyph = PackIconLucideKind.Settings, Column = 0,
                    Keys = new[] { "APP:mnuDatabaseJobs", "APP:mnuBackupDatabase" } },
                new SettingsPart { Header = T.Or("lblNavMemberships", "Lidmaatschappen"), Glyph = PackIconLucideKind.CreditCard, Column = 1,
                    Keys = new[] { "MAINTAINSUBS", "LBLGROUPS2", "LBLOPTIONS", "LBLACTIONS", "TABFREEZINGS", "MNUAUTOSUBS" } },
                new SettingsPart { Header = T.Or("lblmembers", "Leden"), Glyph = PackIconLucideKind.Users, Column = 1,
                    Keys = new[] { "LBLSTATUSES", "LBLDOCUMENTS", "MNUIDCARDS", "LBLTESTTYPE", "TABCUSTOMERDISPLAY",
                                   "MNUIMPORTMEMBERS", "MNUSETTINGS4" } },
                new SettingsPart { Header = T.Or("BTNEMPLOYEES", "Personeel"), Glyph = PackIconLucideKind.BriefcaseBusiness, Column = 1,
                    Keys = new[] { "LBLEMPGROUPS", "LBLAUTHORISATIONGROUPS", "MNUSETTINGS5" } },
                new SettingsPart { Header = T.Or("LBLPLANNER", "Planner"), Glyph = PackIconLucideKind.CalendarDays, Column = 2,
                    Keys = new[] { "LBLROOMS", "NODEMAINTENANCE", "LBLGROUPS", "LBLCATEGORIES",
                                   "LBLTAGS", "LBLEQUIPMENT", "LBLARRANGEMENTS" } },
                new SettingsPart { Header = T.Or("lblCashRegister", "Kassa"), Glyph = PackIconLucideKind.CashRegister, Column = 2,
                    Keys = new[] { "NODEMAINTENANCE2", "LBLSTOCK", "LBLCOUPONS", "LBLVOUCHERS", "LBLBALANCE",
                                   "LBLORDERS", "SHOPMASTER", "MNUSETTINGS3" } },
                new SettingsPart { Header = T.Or("lblNavBarAndTables", "Bar en tafels"), Glyph = PackIconLucideKind.Coffee, Column = 3,
                    Keys = new[] { "LBLLOCATION", "LBLBARGROUP", "NODELAYOUT", "LBLTABLES", "LBLTABLESLAYOUT" } },
                new SettingsPart { Header = T.Or("lblNavInvoicing", "Facturatie"), Glyph = PackIconLucideKind.FileText, Column = 3,
                    Keys = new[] { "LBLMAINTAINPAYMETHODS", "LBLREVENUEGROUPS", "LBLSTATUSES2",
                                   "LBLINVOICERELATIONS", "MNUMONTHLYCLOSING" } },
                new SettingsPart { Header = T.Or("lblLeads", "Leads"), Glyph = PackIconLucideKind.Store, Column = 3,
                    Keys = new[] { "LBLPROCESSSTEPS", "LBLSALESSOURCES", "LBLSALESREASONNOTSIGNIN",
                                   "LBLSALESEXITMETHOD", "LBLSALESEXITCALLSCRIPT" } },
            };
            // Oude menunamen → het deelgebied waaronder ze nu komen te staan.
            var lFallback = new Dictionary<string, int>
            {
                ["APP"] = 3,
                ["BTNEMPLOYEES"] = 6,
                ["mnuPlanner"] = 7,
                ["mnuMemberMaintenance"] = 5,
                ["mnuBar"] = 8,
                ["lblSalesModule"] = 11,
            };

            // (item, legacy menu-bron, oude menunaam) — app-items met het label dat ze
            // vroeger in het grootmenu hadden.
            var lItems = new List<(TopMenuItemVm Item, string Source, string OldName)>();
            // App items carry source "APP" and no old name, so they get no old-menu synonym.
            foreach (var lAppItem in AppItems)
                lItems.Add((lAppItem, "APP", null));
            // Only tabs whose key is in lFallback contribute. Every item from their groups and
            // footer is taken, with the tab text as the old name. Every source in lItems is
            // therefore a key of lFallback, which the fallback lookup below relies on.
            foreach (var lTab in _shell.TopTabs.Where(t => lFallback.ContainsKey(t.Key)))
                foreach (var lItem in lTab.Groups.SelectMany(g => g.Items).Concat(lTab.Footer))
                    lItems.Add((lItem, lTab.Key, lTab.Text));

            // One group per part, at the same index, so lGroups[i] matches lParts[i] and the
            // lFallback values index both lists.
            var lGroups = lParts.Select(x => new NavSettingsGroup { Header = SentenceCase(x.Header), Glyph = x.Glyph }).ToList();
            // Tracks items already given a part, so an item named by a part is not placed again by
            // a later part or by the fallback.
            var lPlaced = new HashSet<TopMenuItemVm>();

            // Builds the settings node for one item and adds it to the group at the given part
            // index. The node's Group is the sentence-cased part header, which FilterSettings and
            // the Index use.
            void AddSettingsItem(int aPart, TopMenuItemVm aItem, string aOldName)
            {
                var g = lGroups[aPart];
                var lNode = new NavNodeVm
                {
                    Key = aItem.Key, Kind = NavKind.Command, Command = aItem,
                    Text = SettingsCaption(aItem),
                    Glyph = aItem.Glyph ?? PackIconLucideKind.Settings,
                    Group = g.Header,
                };
                // Ook terugvinden onder de oude menunaam.
                if (!string.IsNullOrEmpty(aOldName)) lNode.Synonyms.Add(aOldName);
                // The comparison ignores case, so a caption that only differs in case from
                // SentenceCase adds nothing. Renamed captions from SettingsCaption keep the
                // original text as a synonym.
                if (!string.Equals(lNode.Text, aItem.Text, StringComparison.CurrentCultureIgnoreCase))
                    lNode.Synonyms.Add(aItem.Text);
                // Een medewerker zoekt een sjabloon onder een woord dat de kop niet noemt.
                if (aItem.Key == "APP:lblNavEmailTemplates")
                    lNode.Synonyms.AddRange(new[] { T.Or("lblTemplate", "Sjabloon"), "sjabloon", "template", "e-mail", "mail", "sms",
                        T.Or("lblTemplates", "Favorieten") });
                // Een printer of een terminal zoekt men onder het apparaat, niet onder de schermnaam.
                if (aItem.Key == "APP:lblHardware")
                    lNode.Synonyms.AddRange(new[] { "printer", "bonprinter", "kassalade", "betaalterminal", "terminal",
                        "lezer", "scanner", "com-poort", "relais", "tanita", "shopmaster",
                        T.Or("lblTicketPrinter", "Bonprinter"), T.Or("lblpaymentterminal", "Betaalterminal"),
                        T.Or("lblDrawerTorveNo", "Kassalade") });
                // Like the template and hardware cases, this adds search words that the caption
                // does not contain.
                if (aItem.Key == "APP:lblNavWorkstations")
                    lNode.Synonyms.AddRange(new[] { T.Or("mnuClients", "Clients"), "clients", "pc", "computer",
                                                   "versie", "upgrade" });
                // Items are appended, so order inside a part follows the parts loop and then the
                // fallback loop.
                g.Items.Add(lNode);
            }

            // Parts are walked in order, and inside each part its keys in order, so the Keys
            // arrays set the item order. Afterwards every item not yet placed goes to the part
            // that lFallback gives for its source; without that step it would not appear anywhere
            // in the settings window.
            for (int i = 0; i < lParts.Count; i++)
                foreach (var lKey in lParts[i].Keys)
                    foreach (var lMatch in lItems.Where(x => x.Item.Key == lKey && !lPlaced.Contains(x.Item)))
                    {
                        AddSettingsItem(i, lMatch.Item, lMatch.OldName);
                        // Marked only after AddSettingsItem, so all unplaced entries with this key
                        // are placed in this part.
                        lPlaced.Add(lMatch.Item);
                    }

            // Alles wat nog over is — nieuwe items, en grootmenu's die hier niemand heeft genoemd —
            // in het oude grootmenu. Weglaten zou een item voorgoed onbereikbaar maken.
            foreach (var lMatch in lItems.Where(x => !lPlaced.Contains(x.Item)))
                AddSettingsItem(lFallback[lMatch.Source], lMatch.Item, lMatch.OldName);

            // De algemene instellingen komen achteraan in hun deelgebied.
            foreach (var lGroup in lGroups)
                foreach (var lNode in lGroup.Items.Where(x => x.Key.StartsWith("MNUSETTINGS")).ToList())
                {
                    // ToList above takes a snapshot so the group can be changed while looping.
                    // Remove then Add moves each MNUSETTINGS item to the end while keeping their
                    // order among themselves.
                    lGroup.Items.Remove(lNode);
                    lGroup.Items.Add(lNode);
                }

            // Only non-empty groups, in part order. Columns then group the non-empty parts by
            // Column 0 to 3 and drop empty columns. If the communication part is empty, column 0
            // holds club, devices and system, and only club has IsStacked false.
            SettingsGroups = lGroups.Where(g => g.Items.Count > 0).ToList();
            // Het venster kent vier kolommen.
            SettingsColumns = Enumerable.Range(0, 4)
                .Select(c => lGroups.Where((g, k) => lParts[k].Column == c && g.Items.Count > 0).ToList())
                .Where(c => c.Count > 0)
                .ToList();
            // Alleen de eerste kop in elke kolom is niet gestapeld.
            foreach (var lColumn in SettingsColumns)
                for (int k = 0; k < lColumn.Count; k++)
                    lColumn[k].IsStacked = k > 0;
            // Only SettingsColumns is announced here.
            OnPropertyChanged(nameof(SettingsColumns));
        }

        /// <summary>
        /// Plain data for one settings part; Column indexes one of the four columns, and Keys are
        /// compared with TopMenuItemVm.Key.
        /// </summary>
        private sealed class SettingsPart
        {
            public string Header;
            public PackIconLucideKind Glyph;
            public int Column;
            public string[] Keys;
        }

        /// <summary>
        /// One child request for AddSpecs: a non-null Action gives an action node; otherwise Key is
        /// resolved to a screen or command. A null Text falls back to the sentence-cased screen or
        /// command text.
        /// </summary>
        private sealed class NavSpec
        {
            public string Group;
            public string Key;
            public string Text;
            public string Action;
        }

        /// <summary>De titel van een item in Instellingen.</summary>
        private static string SettingsCaption(TopMenuItemVm aItem)
        {
            // A fixed caption for the listed keys; every other item shows its own text through
            // SentenceCase.
            switch (aItem.Key)
            {
                case "LBLTESTTYPE": return T.Or("lblNavFitTestTypes", "Fittesttypes");
                case "MNUIMPORTMEMBERS": return T.Or("lblNavImportMembers", "Leden importeren");
                case "MNUAUTOSUBS": return T.Or("lblNavExtendSubscriptions", "Abonnementen verlengen");
                case "MNUSETTINGS4": return T.Or("lblNavSettingsMembers", "Instellingen leden");     // instellingen leden
                case "MNUSETTINGS5": return T.Or("lblNavSettingsEmployees", "Instellingen personeel"); // instellingen personeel
                case "MNUSETTINGS3": return T.Or("lblNavSettingsPos", "Instellingen kassa");        // instellingen kassa
                case "APP:mnuDatabaseJobs": return T.Or("lblNavDatabaseJobs", "Database jobs");
                case "LBLBARGROUP": return T.Or("lblNavBarGroups", "Bargroepen");
                case "LBLLOCATION": return T.Or("lblNavBarRooms", "Barlocaties");
                default: return SentenceCase(aItem.Text);
            }
        }

        /// <summary>Filtert Instellingen op titel, synoniemen en kop; true als er iets overblijft.</summary>
        public bool FilterSettings(string aQuery)
        {
            // A null or blank query becomes empty, which makes every item and group visible again.
            var q = (aQuery ?? string.Empty).Trim();
            var lCompare = CultureInfo.InvariantCulture.CompareInfo;
            // Invariant compare with IgnoreCase and IgnoreNonSpace, so accents and case are
            // ignored: "e" also finds "é".
            bool Matches(string aText) =>
                lCompare.IndexOf(aText ?? string.Empty, q, CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) >= 0;

            var lAny = false;
            foreach (var lGroup in SettingsGroups)
            {
                // A hit on the group header keeps every item of that group visible.
                var lHeaderHit = q.Length > 0 && Matches(lGroup.Header);
                var lCount = 0;
                foreach (var lItem in lGroup.Items)
                {
                    // The item stays visible if its caption or any synonym matches, and those
                    // synonyms include the words added by AddSettingsItem and the Index.
                    var lVisible = q.Length == 0 || lHeaderHit || Matches(lItem.Text) || lItem.Synonyms.Any(x => Matches(x));
                    lItem.IsFilteredOut = !lVisible;
                    if (lVisible) lCount++;
                }
                // A group is hidden when none of its items survive; the return value tells whether
                // anything at all is left.
                lGroup.IsVisible = lCount > 0;
                lAny |= lCount > 0;
            }
            return lAny;
        }

        /// <summary>
        /// Empty until the first BuildSettings; after that it holds only groups with items, in part
        /// order.
        /// </summary>
        public List<NavSettingsGroup> SettingsGroups { get; private set; } = new List<NavSettingsGroup>();
        /// <summary>De instellingengroepen per kolom in het instellingenvenster.</summary>
        public List<List<NavSettingsGroup>> SettingsColumns { get; private set; } = new List<List<NavSettingsGroup>>();

        /// <summary>Per ouder: welke subkop een scherm krijgt.</summary>
        private readonly Dictionary<string, Func<string, string>> _groupOf = new Dictionary<string, Func<string, string>>();

        /// <summary>Ouders die altijd subkoppen tonen.</summary>
        private readonly HashSet<string> _alwaysCaptions = new HashSet<string>();

        /// <summary>
        /// Adds the group only when it has nodes, which is why Groups never holds an empty group.
        /// </summary>
        private static void Add(NavGroupVm aGroup, ObservableCollection<NavGroupVm> aTo)
        {
            if (aGroup.Nodes.Count > 0)
                aTo.Add(aGroup);
        }

        private void Add(NavGroupVm aGroup)
        {
            // With employee 42 the desk group reads "nav_group_desk_42", because ReadSetting
            // appends the employee id; only "1" means collapsed.
            aGroup.IsCollapsed = ReadSetting("nav_group_" + aGroup.Key) == "1";
            Add(aGroup, Groups);
        }

        /// <summary>
        /// Flips the state and persists it under the same key that Add reads on the next Build; a
        /// null group does nothing.
        /// </summary>
        public void ToggleNavGroup(NavGroupVm aGroup)
        {
            if (aGroup == null) return;
            aGroup.IsCollapsed = !aGroup.IsCollapsed;
            WriteSetting("nav_group_" + aGroup.Key, aGroup.IsCollapsed ? "1" : "0");
        }

        /// <summary>
        /// Keeps parents whose specs or screens all failed to resolve out of the sidebar.
        /// </summary>
        private static void AddIfAny(NavGroupVm aGroup, NavNodeVm aNode)
        {
            if (aNode.HasChildren)
                aGroup.Nodes.Add(aNode);
        }

        /// <summary>
        /// Sets paths two levels deep: the root gets the upper-cased group header and each direct
        /// child gets that header, " › " and the root text.
        /// </summary>
        private static void SetPaths(NavNodeVm aNode, string aGroup)
        {
            var lPath = aGroup.ToUpper(CultureInfo.CurrentCulture);
            aNode.Path = lPath;
            foreach (var lChild in aNode.Children)
                lChild.Path = lPath + " › " + aNode.Text;
        }

        /// <summary>
        /// Key and Action get the same value; Sync and the Has* flags compare on Action.
        /// </summary>
        private static NavNodeVm Action(string aAction, string aText, PackIconLucideKind aGlyph)
        {
            return new NavNodeVm { Key = aAction, Kind = NavKind.Action, Action = aAction, Text = aText, Glyph = aGlyph };
        }

        private static NavSpec Spec(string aGroup, string aKey, string aText = null, string aAction = null)
        {
            return new NavSpec { Group = aGroup, Key = aKey, Text = aText, Action = aAction };
        }

        /// <summary>
        /// Each spec is resolved in order: an explicit action, then the first module screen with
        /// that key across all modules, then the first top tab whose Find returns an item. A spec
        /// that matches nothing is skipped, so the parent can end up with fewer children than
        /// specs.
        /// </summary>
        private void AddSpecs(NavNodeVm aNode, IEnumerable<NavSpec> aSpecs)
        {
            foreach (var lSpec in aSpecs)
            {
                NavNodeVm lChild = null;
                if (lSpec.Action != null)
                {
                    lChild = new NavNodeVm
                    {
                        Key = lSpec.Key, Kind = NavKind.Action, Action = lSpec.Action,
                        Text = lSpec.Text, Glyph = PackIconLucideKind.ChevronRight,
                    };
                }
                else
                {
                    var lScreen = _shell.Modules
                        .SelectMany(x => x.Groups)
                        .SelectMany(g => g.Items)
                        .FirstOrDefault(i => i.Key == lSpec.Key);
                    if (lScreen != null)
                    {
                        lChild = new NavNodeVm
                        {
                            Key = lSpec.Key, Kind = NavKind.Screen, Item = lScreen,
                            Text = lSpec.Text ?? SentenceCase(lScreen.Text), Glyph = SubGlyph(lSpec.Key, lScreen.Glyph),
                        };
                    }
                    else
                    {
                        var lCommand = _shell.TopTabs.Select(t => t.Find(lSpec.Key)).FirstOrDefault(i => i != null);
                        if (lCommand != null)
                        {
                            lChild = new NavNodeVm
                            {
                                Key = lSpec.Key, Kind = NavKind.Command, Command = lCommand,
                                Text = lSpec.Text ?? SentenceCase(lCommand.Text), Glyph = SubGlyph(lSpec.Key, lCommand.Glyph),
                            };
                        }
                    }
                }

                if (lChild != null)
                {
                    // Parent and Group are set here for all three kinds; SetGroupCaptions and
                    // ApplyFolds rely on both.
                    lChild.Parent = aNode;
                    lChild.Group = lSpec.Group;
                    aNode.Children.Add(lChild);
                }
            }
            // Runs once after all specs, so the child count and duplicate check see the final
            // list.
            SetGroupCaptions(aNode);
        }

        /// <summary>
        /// Subheadings show when there are at least 6 children, when the parent is in
        /// _alwaysCaptions, or when two children share a text ignoring case. A heading goes only on
        /// a child whose group differs from the previous child's, never on the first child and
        /// never for an empty group. Groups A, A, B, B give headings on the third child only.
        /// </summary>
        private void SetGroupCaptions(NavNodeVm aNode)
        {
            var lShow = aNode.Children.Count >= 6
                || _alwaysCaptions.Contains(aNode.Key)
                || aNode.Children.GroupBy(c => c.Text, StringComparer.CurrentCultureIgnoreCase).Any(g => g.Count() > 1);
            string lPrevious = null;
            foreach (var lChild in aNode.Children)
            {
                var lFirst = lPrevious == null;
                lChild.GroupHeader = lShow && !lFirst && !string.IsNullOrEmpty(lChild.Group) && lChild.Group != lPrevious
                    ? lChild.Group
                    : null;
                // Only heading children carry a fold state, read from the persisted setting for
                // this parent and group.
                lChild.GroupCollapsed = lChild.HasGroupHeader && ReadSetting(FoldKey(aNode, lChild.Group)) == "1";
                lPrevious = lChild.Group;
            }
            ApplyFolds(aNode);
        }

        /// <summary>
        /// Keeps only letters and digits of the group and lower-cases them: parent "EMPLOYEES" with
        /// group "Betalingen en verkoop" gives "nav_fold_EMPLOYEES_betalingenenverkoop", and
        /// ReadSetting then adds the employee id.
        /// </summary>
        private static string FoldKey(NavNodeVm aParent, string aGroup)
        {
            return "nav_fold_" + aParent.Key + "_"
                + new string((aGroup ?? string.Empty).Where(char.IsLetterOrDigit).ToArray()).ToLowerInvariant();
        }

        /// <summary>
        /// Walks the children in order. A heading starts a run that lasts until a child with a
        /// different group; children before any heading are in no run. IsInFoldedGroup is also set
        /// on the heading itself when it is collapsed. Badges in a run are summed, heading
        /// included: badges 2 and 3 under a collapsed heading give GroupBadge "5", and an open
        /// heading or a zero sum gives an empty string.
        /// </summary>
        private static void ApplyFolds(NavNodeVm aNode)
        {
            NavNodeVm lHead = null;
            var lBadges = new Dictionary<NavNodeVm, int>();
            foreach (var lChild in aNode.Children)
            {
                if (lChild.HasGroupHeader)
                {
                    lHead = lChild;
                    lBadges[lChild] = 0;
                }
                else if (lHead != null && lChild.Group != lHead.Group)
                {
                    lHead = null;
                }
                lChild.IsInFoldedGroup = lHead != null && lHead.GroupCollapsed;
                if (lHead != null)
                    lBadges[lHead] += lChild.Badge;
            }
            foreach (var lPair in lBadges)
                lPair.Key.GroupBadge = lPair.Key.GroupCollapsed && lPair.Value > 0 ? lPair.Value.ToString() : string.Empty;
        }

        /// <summary>
        /// Ignores nodes without a parent or heading. It persists the new fold under FoldKey and
        /// reapplies the folds to every sibling.
        /// </summary>
        public void ToggleGroup(NavNodeVm aHead)
        {
            if (aHead?.Parent == null || !aHead.HasGroupHeader) return;
            aHead.GroupCollapsed = !aHead.GroupCollapsed;
            WriteSetting(FoldKey(aHead.Parent, aHead.Group), aHead.GroupCollapsed ? "1" : "0");
            ApplyFolds(aHead.Parent);
        }

        /// <summary>
        /// Calendar keys are checked first, then the explicit keys, then the prefixes. So
        /// "SEARCHBILL" gets Receipt instead of Search, "SEARCHSUBS" gets Search, "MAINTAINMEMBER"
        /// gets SquarePen, and anything else uses the item's own glyph or ChevronRight.
        /// </summary>
        private static PackIconLucideKind SubGlyph(string aKey, PackIconLucideKind? aFallback)
        {
            var lKey = aKey ?? string.Empty;
            if (lKey.StartsWith("NodeCalendar_") || lKey == "CALENDARSALES")
                return PackIconLucideKind.CalendarDays;
            switch (lKey)
            {
                case "SEARCHCHECHIN": return PackIconLucideKind.CircleCheck;
                case "SEARCHBILL": return PackIconLucideKind.Receipt;
                case "SEARCHEMPCHANGES": return PackIconLucideKind.History;
                case "SEARCHINVOICELINE":
                case "SEARCHCALEMP": return PackIconLucideKind.List;
                case "CODA": return PackIconLucideKind.Landmark;
                case "LBLORDERS": return PackIconLucideKind.ShoppingCart;
                case "DASHBOARDSALES": return PackIconLucideKind.SquareKanban;
                case "SUBSDASHBOARD":
                case "LEADSDASHBOARD":
                case "DASHBOARDORDER":
                case "OVERVIEWCALEMP": return PackIconLucideKind.LayoutDashboard;
                case "REVENUEREPORT":
                case "SALEOVERVIEW": return PackIconLucideKind.ChartColumn;
                case "CALEMP": return PackIconLucideKind.Clock;
                case "SALESTEPS": return PackIconLucideKind.Workflow;
                case "MNUMONTHLYCLOSING": return PackIconLucideKind.CalendarLock;
                case "MAILIN": return PackIconLucideKind.Inbox;
                case "MAILSENT": return PackIconLucideKind.Send;
                case "MAILOUT": return PackIconLucideKind.FolderOutput;
                case "MAILCHATS": return PackIconLucideKind.MessagesSquare;
                default:
                    if (lKey.StartsWith("SEARCH")) return PackIconLucideKind.Search;
                    if (lKey.StartsWith("MAINTAIN")) return PackIconLucideKind.SquarePen;
                    return aFallback ?? PackIconLucideKind.ChevronRight;
            }
        }

        /// <summary>Zet hoofdletters midden in een titel om naar kleine letters ("Leden Zoeken" → "Leden zoeken").</summary>
        internal static string SentenceCase(string aText)
        {
            // Null gives an empty string. A letter is lowered only if it is upper case, comes
            // after a space or hyphen and is followed by a lower-case letter; the first and last
            // characters are never touched. "Leden Zoeken" becomes "Leden zoeken", "Check-In"
            // becomes "Check-in", and "Nieuwe PC" stays the same because 'C' is not lower case.
            if (string.IsNullOrEmpty(aText)) return aText ?? string.Empty;
            var lChars = aText.ToCharArray();
            for (int i = 1; i < lChars.Length - 1; i++)
            {
                if (char.IsUpper(lChars[i])
                    && (lChars[i - 1] == ' ' || lChars[i - 1] == '-')
                    && char.IsLower(lChars[i + 1]))
                    lChars[i] = char.ToLower(lChars[i], CultureInfo.CurrentCulture);
            }
            return new string(lChars);
        }

        /// <summary>
        /// Builds a parent from a module's screens. It subscribes to every group's item collection
        /// so the screens are rebuilt when the module changes; without a module it returns an empty
        /// parent, which AddIfAny drops.
        /// </summary>
        private NavNodeVm Parent(string aKey, string aText, PackIconLucideKind aGlyph, SidebarModuleVm aModule, string[] aKeys)
        {
            var lNode = new NavNodeVm { Key = aKey, Kind = NavKind.Parent, Text = aText, Glyph = aGlyph };
            if (aModule == null) return lNode;

            FillScreens(lNode, aModule, aKeys);
            foreach (var lGroup in aModule.Groups)
            {
                // The handler captures this node, the module and the key filter, so later item
                // changes rebuild this same node in place.
                lGroup.Items.CollectionChanged += (s, e) =>
                {
                    // FillScreens only creates screen nodes, so command children are copied first
                    // and appended again after the screens; clearing would otherwise lose them.
                    var lCommands = lNode.Children.Where(c => c.Kind == NavKind.Command).ToList();
                    lNode.Children.Clear();
                    FillScreens(lNode, aModule, aKeys);
                    foreach (var lCommand in lCommands)
                        lNode.Children.Add(lCommand);
                    // Children rebuilt here missed SetPaths, so their parent link and path are set
                    // again from the parent's path and text.
                    foreach (var lChild in lNode.Children)
                    {
                        lChild.Parent = lNode;
                        lChild.Path = lNode.Path + " › " + lNode.Text;
                    }
                    SetGroupCaptions(lNode);
                    // The old index points at the replaced screen nodes, so it is discarded and
                    // the selection is synced against the new ones.
                    _index = null;
                    Sync(_shell.SelectedItem);
                };
            }
            return lNode;
        }

        /// <summary>
        /// Collects the module's screens with their group headers, filtered by aKeys when given,
        /// and adds a screen node for each one.
        /// </summary>
        private void FillScreens(NavNodeVm aNode, SidebarModuleVm aModule, string[] aKeys)
        {
            var lItems = new List<(SidebarItemVm Item, string Header)>();
            foreach (var lGroup in aModule.Groups)
                foreach (var lScreen in lGroup.Items)
                    if (aKeys == null || aKeys.Contains(lScreen.Key))
                        lItems.Add((lScreen, lGroup.Header));

            // Orders by position in aKeys instead of module order, so the sales parent shows its
            // seven keys in the listed order.
            if (aKeys != null)
                lItems = lItems.OrderBy(x => Array.IndexOf(aKeys, x.Item.Key)).ToList();

            foreach (var (lItem, lHeader) in lItems)
            {
                // Calendar screens get no text here; they only get one through the duplicate rule
                // below.
                var lCalendar = lItem.Key.StartsWith("NodeCalendar_") || lItem.Key == "CALENDARSALES";
                var lChild = new NavNodeVm
                {
                    Key = lItem.Key, Kind = NavKind.Screen, Item = lItem, Parent = aNode,
                    Glyph = SubGlyph(lItem.Key, lItem.Glyph),
                };
                if (!lCalendar)
                    lChild.Text = SentenceCase(lItem.Text);
                // When two screens share a text, the tooltip is used if it differs; otherwise the
                // header is prefixed: "Zoeken" in group "Leden" with no tooltip becomes "Leden ·
                // zoeken".
                if (lItems.Count(x => string.Equals(x.Item.Text, lItem.Text, StringComparison.CurrentCultureIgnoreCase)) > 1)
                    lChild.Text = SentenceCase(!string.IsNullOrEmpty(lItem.Tooltip) && lItem.Tooltip != lItem.Text
                        ? lItem.Tooltip
                        : lHeader + " · " + lItem.Text);
                // No group when the module header equals the parent text, so no heading repeats
                // the parent's own name.
                lChild.Group = string.Equals(lHeader, aNode.Text, StringComparison.CurrentCultureIgnoreCase) ? null : lHeader;
                // A registered per-parent function overrides the module header, as the SALES entry
                // does to split leads from follow-up.
                if (_groupOf.TryGetValue(aNode.Key, out var lGroupOf))
                    lChild.Group = lGroupOf(lItem.Key);
                aNode.Children.Add(lChild);
            }
            SetGroupCaptions(aNode);
        }

        /// <summary>
        /// Roots from every group and then the footer, each expanded through SelfAndChildren.
        /// </summary>
        public IEnumerable<NavNodeVm> AllNodes()
        {
            return Groups.SelectMany(g => g.Nodes).Concat(FooterNodes).SelectMany(n => n.SelfAndChildren());
        }

        /// <summary>
        /// Build alone leaves nothing selected; Sync reapplies the shell's current selection to the
        /// new nodes.
        /// </summary>
        public void Rebuild()
        {
            Build();
            Sync(_shell.SelectedItem);
        }

        /// <summary>
        /// Marks the selected node, flags its parent, opens the path to it, sets bar mode and
        /// rebuilds the breadcrumb. A null selection clears all of these.
        /// </summary>
        public void Sync(SidebarItemVm aSelected)
        {
            NavNodeVm lHit = null;
            foreach (var lNode in AllNodes())
            {
                // Screens match by item reference, HOME by the selected key, and BAR by the
                // selected item's module key; every other node, including commands, is never
                // selected.
                var lSelected = lNode.Kind == NavKind.Screen ? lNode.Item == aSelected
                    : lNode.Action == "HOME" ? aSelected?.Key == "HOME"
                    : lNode.Action == "BAR" ? aSelected?.Module?.Key == "PageBartender"
                    : false;
                lNode.IsSelected = lSelected;
                if (lSelected) lHit = lNode;
            }

            // A root with a selected child shows as the active parent and loses its own selection.
            foreach (var lRoot in Groups.SelectMany(g => g.Nodes).Concat(FooterNodes))
            {
                lRoot.IsActiveParent = lRoot.Children.Any(c => c.IsSelected);
                if (lRoot.IsActiveParent) lRoot.IsSelected = false;
            }

            // Expanding and unfolding only happens on a new selection or right after a build, so a
            // fold or collapse the user made is not undone on every sync.
            var lChanged = aSelected != _lastSynced || _builtSinceSync;
            _builtSinceSync = false;
            if (lHit?.Parent != null && lChanged)
            {
                Expand(lHit.Parent, true);
                if (lHit.IsInFoldedGroup)
                {
                    var lHead = lHit.Parent.Children.FirstOrDefault(c => c.HasGroupHeader && c.Group == lHit.Group);
                    // ToggleGroup persists the unfolded state, so the subheading stays open on
                    // later builds as well.
                    if (lHead != null) ToggleGroup(lHead);
                }
            }

            // The root of the hit. Its group is uncollapsed only for a new selection and not in
            // rail mode.
            var lTop = lHit?.Parent ?? lHit;
            var lTopGroup = lTop == null || IsRail || aSelected == _lastSynced
                ? null
                : Groups.FirstOrDefault(g => g.Nodes.Contains(lTop));
            if (lTopGroup != null) lTopGroup.IsCollapsed = false;
            _lastSynced = aSelected;

            // Bar mode is on only for selected keys starting with "BARGROUP_"; the setter resets
            // any manual expand.
            BarMode = aSelected?.Key?.StartsWith("BARGROUP_") ?? false;

            // A child hit gives parent and child text, for example members and "Zoeken". A BAR hit
            // adds the selected item's text. With no hit only the selected text is used.
            var lParts = new List<string>();
            if (lHit?.Parent != null) lParts.Add(lHit.Parent.Text);
            if (lHit != null) lParts.Add(lHit.Text);
            if (lHit?.Action == "BAR" && !string.IsNullOrEmpty(aSelected?.Text)) lParts.Add(aSelected.Text);
            if (lHit == null && !string.IsNullOrEmpty(aSelected?.Text)) lParts.Add(aSelected.Text);

            IsHomeCrumb = aSelected?.Key == "HOME";
            // The last crumb gets IsLast; every crumb after the first gets a separator, and the
            // first one only on the home screen.
            Breadcrumb = lParts
                .Select((t, i) => new NavCrumb { Text = t, IsLast = i == lParts.Count - 1, ShowSeparator = i > 0 || IsHomeCrumb })
                .ToList();
        }

        /// <summary>De kruimels — "Ledenbeheer / Zoeken" bij een diepere page.</summary>
        private List<NavCrumb> _breadcrumb = new List<NavCrumb>();
        public bool IsHomeCrumb { get => _isHomeCrumb; private set => Set(ref _isHomeCrumb, value); }
        public List<NavCrumb> Breadcrumb { get => _breadcrumb; private set => Set(ref _breadcrumb, value); }

        /// <summary>
        /// Nodes without children are never marked expanded.
        /// </summary>
        public void Expand(NavNodeVm aNode, bool aOpen)
        {
            if (aNode == null || !aNode.HasChildren) return;
            aNode.IsExpanded = aOpen;
        }

        /// <summary>Smalle zijbalk: de eigen voorkeur, of in barmodus tenzij uitgeklapt; nooit tijdens gluren.</summary>
        public bool IsRail => !_peek && (_barMode ? !_barExpanded : _railPreference);

        /// <summary>
        /// Any change to bar mode also changes IsRail, so both are raised.
        /// </summary>
        public bool BarMode
        {
            get => _barMode;
            private set
            {
                if (_barMode == value) return;
                _barMode = value;
                _barExpanded = false;
                OnPropertyChanged(nameof(BarMode));
                OnPropertyChanged(nameof(IsRail));
            }
        }

        /// <summary>
        /// In bar mode the toggle is temporary and not stored; otherwise the rail preference flips
        /// and is persisted for this employee.
        /// </summary>
        public void ToggleRail()
        {
            if (_barMode)
            {
                _barExpanded = !_barExpanded;
            }
            else
            {
                _railPreference = !_railPreference;
                WriteSetting("nav_rail", _railPreference ? "1" : "0");
            }
            OnPropertyChanged(nameof(IsRail));
        }

        /// <summary>
        /// Switching Peek changes IsRail as well, so both are raised.
        /// </summary>
        public bool Peek
        {
            get => _peek;
            set
            {
                if (_peek == value) return;
                _peek = value;
                OnPropertyChanged(nameof(Peek));
                OnPropertyChanged(nameof(IsRail));
            }
        }

        /// <summary>Alle doorzoekbare knopen: schermen, instellingen, hulp, rapporten en de voettekst.</summary>
        private List<NavNodeVm> Index
        {
            // Built on first use after a reset. Roots that are not parents are added, and every
            // child; parents themselves are only reachable through their children.
            get
            {
                if (_index != null) return _index;

                var lIndex = new List<NavNodeVm>();
                foreach (var lGroup in Groups)
                    foreach (var lNode in lGroup.Nodes)
                    {
                        if (lNode.Kind != NavKind.Parent)
                            lIndex.Add(lNode);
                        foreach (var lChild in lNode.Children)
                        {
                            // Children inherit the parent's text and synonyms, so a parent name
                            // finds its screens. The Contains check avoids duplicates when the
                            // index is rebuilt over nodes that already have these words.
                            foreach (var lWord in lNode.Synonyms.Append(lNode.Text))
                                if (!lChild.Synonyms.Contains(lWord))
                                    lChild.Synonyms.Add(lWord);
                            lIndex.Add(lChild);
                        }
                    }

                var lSettings = T.Or("mnuSettings", "Instellingen");
                foreach (var lSettingsGroup in SettingsGroups)
                    foreach (var lItem in lSettingsGroup.Items)
                    {
                        // Settings items get a path of the upper-cased settings caption and their
                        // group header, and both words as synonyms, so searching "instellingen"
                        // lists them all.
                        lItem.Path = lSettings.ToUpper(CultureInfo.CurrentCulture) + " › " + lSettingsGroup.Header;
                        foreach (var lWord in new[] { lSettings, lSettingsGroup.Header })
                            if (!string.IsNullOrEmpty(lWord) && !lItem.Synonyms.Contains(lWord))
                                lItem.Synonyms.Add(lWord);
                        lIndex.Add(lItem);
                    }

                // Help items are wrapped in new command nodes each time the index is built, with
                // the help tab text as their path.
                var lHelp = _shell.TopTabs.FirstOrDefault(t => t.Key == "MNUHELP");
                if (lHelp != null)
                {
                    foreach (var lItem in lHelp.Groups.SelectMany(g => g.Items).Concat(lHelp.Footer))
                        lIndex.Add(new NavNodeVm
                        {
                            Key = lItem.Key, Kind = NavKind.Command, Command = lItem,
                            Glyph = lItem.Glyph ?? PackIconLucideKind.CircleHelp,
                            Path = lHelp.Text.ToUpper(CultureInfo.CurrentCulture),
                        });
                }

                var lReports = _shell.TopTabs.FirstOrDefault(t => t.Key == "NodeReports");
                if (lReports != null)
                {
                    // Only report groups with Limit above zero are indexed.
                    foreach (var lReportGroup in lReports.Groups.Where(x => x.Limit > 0))
                        foreach (var lItem in lReportGroup.Items)
                            lIndex.Add(new NavNodeVm
                            {
                                Key = lItem.Key, Kind = NavKind.Command, Command = lItem,
                                Glyph = PackIconLucideKind.ChartColumn,
                                Path = lReports.Text.ToUpper(CultureInfo.CurrentCulture) + " › " + lReportGroup.Header,
                            });
                }

                // Footer nodes get an empty path, so Search finds them only by text or synonym.
                foreach (var lFooter in FooterNodes)
                {
                    lFooter.Path = string.Empty;
                    lIndex.Add(lFooter);
                }

                _index = lIndex;
                return lIndex;
            }
        }

        /// <summary>Zoekt in de index: eerst titels die ermee beginnen, dan titels, synoniemen en paden.</summary>
        public List<NavNodeVm> Search(string aQuery, int aMax = 8)
        {
            // Blank queries return nothing, unlike FilterSettings, which shows everything.
            var q = (aQuery ?? string.Empty).Trim();
            if (q.Length == 0) return new List<NavNodeVm>();
            var lCompare = CultureInfo.InvariantCulture.CompareInfo;
            var lOptions = CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace;

            // 0 for a title prefix, 1 for a title substring, 2 for a synonym, 3 for a path, -1 for
            // no match; all compares ignore case and accents.
            int Rank(NavNodeVm n)
            {
                var lText = n.Text ?? string.Empty;
                if (lCompare.IsPrefix(lText, q, lOptions)) return 0;
                if (lCompare.IndexOf(lText, q, lOptions) >= 0) return 1;
                if (n.Synonyms.Any(s => lCompare.IndexOf(s ?? string.Empty, q, lOptions) >= 0)) return 2;
                if (lCompare.IndexOf(n.Path ?? string.Empty, q, lOptions) >= 0) return 3;
                return -1;
            }

            // OrderBy is stable, so within one rank the index order is kept, and at most aMax
            // (default 8) results come back.
            return Index
                .Select(n => (Node: n, Score: Rank(n)))
                .Where(x => x.Score >= 0)
                .OrderBy(x => x.Score)
                .Take(aMax)
                .Select(x => x.Node)
                .ToList();
        }

        public List<NavStartChoice> StartChoices
        {
            get
            {
                if (_startChoices != null) return _startChoices;

                // HOME is always first, so StartChoice can fall back to index 0.
                var lChoices = new List<NavStartChoice> { new NavStartChoice { Key = "HOME", Text = T.Or("lblStart", "Start") } };
                if (_shell.Modules.Any(x => x.Key == "PageMembers"))
                    lChoices.Add(new NavStartChoice { Key = "MEMBERS", Text = T.Or("lblmembers", "Leden") });
                if (_shell.Modules.Any(x => x.Key == "PageCheckIn"))
                    lChoices.Add(new NavStartChoice { Key = "CHECKIN", Text = T.Or("LBLCHECKIN", "Check-in") });
                if (_shell.Modules.Any(x => x.Key == "PageBartender" && !x.IsAction))
                    lChoices.Add(new NavStartChoice { Key = "BAR", Text = T.Or("lblBartender", "Bartender") });
                if (_shell.Modules.Any(x => x.Key == "PagePlanner"))
                    lChoices.Add(new NavStartChoice { Key = "PLANNER", Text = T.Or("LBLPLANNER", "Planner") });

                _startChoices = lChoices;
                return lChoices;
            }
        }

        public NavStartChoice StartChoice
        {
            get
            {
                // An empty or unknown stored key, for example one whose module is gone, falls back
                // to HOME.
                var lKey = ReadSetting("start_screen");
                var lChoices = StartChoices;
                return lChoices.FirstOrDefault(c => c.Key == lKey) ?? lChoices[0];
            }
            set
            {
                // Null is ignored; the stored key is what the getter reads back.
                if (value == null) return;
                WriteSetting("start_screen", value.Key);
                OnPropertyChanged(nameof(StartChoice));
            }
        }

        /// <summary>
        /// Shown until DismissWelcome stores "1", per employee like every other setting here.
        /// </summary>
        public bool ShowWelcome => ReadSetting("nav_welcome") != "1";

        public void DismissWelcome()
        {
            WriteSetting("nav_welcome", "1");
            OnPropertyChanged(nameof(ShowWelcome));
        }

        /// <summary>Leest een GUI-instelling van de aangemelde medewerker; leeg als die er niet is.</summary>
        private string ReadSetting(string aName)
        {
            // Any exception, a missing client settings object or an employee id of 0 or less gives
            // an empty string, which every caller treats as the default.
            try
            {
                var lSettings = (System.Windows.Application.Current as App)?.ClientSettings;
                var lEmployeeId = _user?.CurrentEmployee?.Id ?? 0;
                if (lSettings == null || lEmployeeId <= 0) return string.Empty;
                return lSettings.INIRead(lSettings.IniFilePath, "Gui", aName + "_" + lEmployeeId) ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>Bewaart een GUI-instelling van de aangemelde medewerker.</summary>
        private void WriteSetting(string aName, string aValue)
        {
            try
            {
                // Writes go through WriteGuiClientSetting with the same employee-suffixed name
                // that ReadSetting reads. Exceptions are logged as a warning and not rethrown, so
                // a failed save only loses the preference.
                var lSettings = (System.Windows.Application.Current as App)?.ClientSettings;
                var lEmployeeId = _user?.CurrentEmployee?.Id ?? 0;
                if (lSettings == null || lEmployeeId <= 0) return;
                lSettings.WriteGuiClientSetting(aName + "_" + lEmployeeId, aValue);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("navigatie: " + aName + ": " + ex.Message, "Shell");
            }
        }
    }
}
