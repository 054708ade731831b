/*
 * Holds the fixed tree of authorisation rights: parts, each with sections, each with rights. The
 * tree is built lazily the first time Parts or Find is used. Each right carries a key, the name of
 * an AccessGroup property, a label and the keys of the rights it requires. Build fills the ordered
 * part list first and then indexes every right by key with ordinal comparison, so Find and every
 * Requires string must match a key exactly, including case. AuthorisationGroupItem reads this
 * catalog to seed a group's rights from its properties, to check availability along Requires
 * chains and to switch dependents off.
 */
using System.Collections.Generic;
using System.Linq;

namespace TorveNo
{
    // One part of the list: a header with its sections.
    internal sealed class AuthorisationPartDef
    {
        /// <summary>
        /// The params array is copied into a new List by ToList, so Sections keeps the order Build
        /// lists the sections in and does not share the caller's array.
        /// </summary>
        public AuthorisationPartDef(string aTitle, params AuthorisationSectionDef[] aSections)
        {
            Title = aTitle;
            Sections = aSections.ToList();
        }

        public string Title { get; }
        public List<AuthorisationSectionDef> Sections { get; }

        /// <summary>
        /// Flattens the part into its rights in section order, each section yielding its Main first
        /// when it has one and then its Rights. The query is deferred, so it reads Sections at the
        /// time it is enumerated.
        /// </summary>
        public IEnumerable<AuthorisationRightDef> All => Sections.SelectMany(s => s.All);
    }

    // The complete list of authorisations, sorted along the ribbon. Keys are
    // compared ordinally, so their casing matters.
    internal static class AuthorisationCatalog
    {
        /// <summary>
        /// Both caches start null and are filled by the same Build call: _parts holds the ribbon
        /// order and _byKey the same rights indexed by Key.
        /// </summary>
        private static List<AuthorisationPartDef> _parts;
        private static Dictionary<string, AuthorisationRightDef> _byKey;

        public static IReadOnlyList<AuthorisationPartDef> Parts
        {
            get
            {
                // Parts checks only _parts and Find checks only _byKey. Because Build fills both,
                // whichever is touched first builds the whole catalog.
                if (_parts == null)
                    Build();

                // This is the same list Build filled, handed out read-only rather than copied.
                return _parts;
            }
        }

        public static AuthorisationRightDef Find(string aKey)
        {
            if (_byKey == null)
                Build();

            // A null key returns null instead of reaching TryGetValue, which throws on a null key.
            // An unknown key, or one that differs only in case (such as "LBLMEMBERS" for
            // "lblMembers"), also returns null.
            return aKey != null && _byKey.TryGetValue(aKey, out AuthorisationRightDef value) ? value : null;
        }

        /// <summary>
        /// A deferred query over every right in part, section and Main-first order. Each
        /// enumeration walks the whole tree again, so the scan for dependents that runs each time a
        /// right is switched off costs a full pass per step.
        /// </summary>
        public static IEnumerable<AuthorisationRightDef> All => Parts.SelectMany(p => p.All);

        // A right whose label is translated, with the given fallback text.
        private static AuthorisationRightDef R(string aKey, string aProperty, string aResource, string aFallback, params string[] aRequires)
        {
            // R cannot set VouchersOnly or FormsOnly, so rights that need those flags are built
            // with the constructor and an initializer instead. The trailing strings are keys of
            // other rights, not property names: "lblMembers" points at the right whose property is
            // AllowMember.
            return new AuthorisationRightDef(aKey, aProperty, T.Or(aResource, aFallback), aRequires);
        }

        /// <summary>
        /// The order of the Add calls sets the order of Parts and of All. Titles and labels are
        /// computed once, when Build runs, and kept as strings on the definitions.
        /// </summary>
        private static void Build()
        {
            // Requires entries are plain strings and are not checked against the tree here, so
            // every key named in a Requires list must also be defined as a right for Find to
            // resolve it. Example: switching lblMembers off switches off chkAdjust, which in turn
            // takes lblMemberId and lblOverruleSettings with it. NODESUBS also requires
            // lblMembers, so it goes too, along with every subscription right that requires
            // NODESUBS.
            _parts = new List<AuthorisationPartDef>();

            // Leden
            _parts.Add(new AuthorisationPartDef(
                T.Or("LBLMEMBERS", "Leden"),
                new AuthorisationSectionDef(
                    T.Or("LBLMEMBERS", "Leden"),
                    R("lblMembers", "AllowMember", "LBLMEMBERS", "Leden"),
                    R("btnadd9", "AllowMemberNew", "lblrightmembernew", "Leden toevoegen", "lblMembers"),
                    R("chkAdjust", "AllowMemberUpdate", "lblrightmemberupdate", "Leden aanpassen", "lblMembers"),
                    R("lblMemberBlock", "AllowMemberBlock", "lblblockmembers", "Leden blokkeren", "lblMembers"),
                    R("lblRemove", "AllowMemberDelete", "lbldeletemembers", "Leden verwijderen", "lblMembers"),
                    R("chkID", "AllowMemberChangeID", "lblrightmemberbadge", "Toegangsbadge koppelen", "lblMembers"),
                    R("lblMemberId", "AllowChangeMemberId", "lblrightmemberid", "Lidnummer wijzigen", "lblMembers", "chkAdjust"),
                    R("lblClub", "AllowMemberChangeHomeClub", "lblrightmemberhomeclub", "Thuisclub wijzigen", "lblMembers"),
                    R("lblEmployee", "AllowMemberChangeEmployee", "lblrightmemberemployee", "'Ingeschreven door' wijzigen", "lblMembers"),
                    R("chkDashboard", "AllowDashBoardMembers", "lblrightmemberdashboard", "Ledendashboard", "lblMembers"),
                    R("btnExcel1", "AllowExportMember", "lblrightmemberexcel", "Leden exporteren naar Excel", "lblMembers"),
                    R("lblExportCoda", "AllowCoda", "lblrightcodaexport", "Exporteren naar Coda", "lblMembers"),
                    R("LBLCREDIT", "AllowMemberCredit", "lblrightmembercredit", "Krediet", "lblMembers")
                ),
                new AuthorisationSectionDef(
                    T.Or("NODESUBS", "Abonnementen"),
                    R("NODESUBS", "AllowMemberPay", "NODESUBS", "Abonnementen", "lblMembers"),
                    R("btnadd8", "AllowMemberPayAdd", "lbladdsubscription", "Abonnement toevoegen", "NODESUBS"),
                    R("lblRemove8", "AllowMemberPayDelete", "lbldeletemembersubscription", "Abonnement verwijderen", "NODESUBS"),
                    R("LBLDATE", "AllowMemberSubChangeDate", "lblrightsubdates", "Periode (datums) wijzigen", "NODESUBS"),
                    R("lblEnddateprolongation", "AllowMemberSubChangeEndDate", "lblrightsubenddate", "Einddatum verlengen", "NODESUBS"),
                    R("chkMemberSubFreeStop", "AllowMemberSubFreeStop", "chkMemberSubFreeStop", "Vrije stopzetting / einde verlenging", "NODESUBS"),
                    R("LBLCOSTPRICE", "AllowMemberSubChangePrice", "lblrightsubprice", "Prijs wijzigen", "NODESUBS"),
                    R("lblturnsofcard", "AllowMemberSubChangeTurns", "lblrightsubturns", "Beurten wijzigen", "NODESUBS"),
                    R("lbltocashier", "AllowMemberSubPay", "lbltocashier", "Afrekenen", "NODESUBS"),
                    R("chkpayline", "AllowMemberChangePayLine", "chkpayline", "Betaallijn aanpassen", "NODESUBS"),
                    R("lblSearchSubs", "AllowSubSearch", "lblrightsubsearch", "Abonnementen zoeken", "lblMembers"),
                    R("NodeMaintenance", "AllowSubMaintain", "lblrightsubtypes", "Lidmaatschapstypes beheren", "lblMembers")
                ),
                new AuthorisationSectionDef(
                    T.Or("TABFREEZINGS", "Bevriezingen"),
                    R("TABFREEZINGS", "AllowMemberSuspend", "TABFREEZINGS", "Bevriezingen", "lblMembers"),
                    R("BTNSAVESUSPEND", "AllowMemberSuspendUpdate", "lblrightsuspendsave", "Bevriezing opslaan", "TABFREEZINGS"),
                    R("lblOverruleSettings", "AllowMemberSuspendOverrule", "lblrightsuspendoverrule", "Bevriezingsregels overschrijven", "TABFREEZINGS", "chkAdjust")
                ),
                new AuthorisationSectionDef(
                    T.Or("LBLCHECKIN", "Check-in"),
                    null,
                    R("chkcheckin", "AllowCheckIn", "lblrightcheckin", "Check-in registreren"),
                    R("lblremovecheckin", "AllowCheckInDelete", "lblrightcheckindelete", "Check-in verwijderen"),
                    R("BTNSEARCH4", "AllowCheckInSearch", "lblrightcheckinsearch", "Check-ins zoeken")
                )
            ));

            // Every personnel right except lblTasks2 requires btnEmployees. lblTasks2 has no
            // Requires, so it stays on and available when btnEmployees is switched off.
            _parts.Add(new AuthorisationPartDef(
                T.Or("BTNEMPLOYEES", "Personeel"),
                new AuthorisationSectionDef(
                    T.Or("BTNEMPLOYEES", "Personeel"),
                    R("btnEmployees", "AllowEmployee", "BTNEMPLOYEES", "Personeel"),
                    R("chkAdjust4", "AllowEmployeeUpdate", "lblrightemployeeupdate", "Personeel aanpassen", "btnEmployees"),
                    R("lblRemove2", "AllowEmployeeDelete", "lblrightemployeedelete", "Personeel verwijderen", "btnEmployees"),
                    R("chkDashboard2", "AllowDashBoardEmployees", "lblrightemployeedashboard", "Personeelsdashboard", "btnEmployees"),
                    R("lblTasks2", "AllowTasks", "lblTasks", "Taken")
                )
            ));

            // The planner chain is three deep: lblAllowaddFree and lblAllowaddUnpaid require
            // BTNRESERVATION, which requires chkPlanner. Switching chkPlanner off therefore
            // cascades through BTNRESERVATION to both of them.
            _parts.Add(new AuthorisationPartDef(
                T.Or("LBLPLANNER", "Planner"),
                new AuthorisationSectionDef(
                    T.Or("LBLPLANNER", "Planner"),
                    R("chkPlanner", "AllowPlanner", "LBLPLANNER", "Planner"),
                    R("chkAdjust5", "AllowPlannerUpdate", "lblrightplannerupdate", "Planning aanpassen", "chkPlanner"),
                    R("lblRemove6", "AllowPlannerDelete", "lblrightplannerdelete", "Planning verwijderen", "chkPlanner"),
                    R("BTNRESERVATION", "AllowPlannerReservation", "lblrightreserve", "Reservaties maken", "chkPlanner"),
                    R("lblAllowaddFree", "AllowPlannerAddFree", "lblrightreservefree", "Gratis toevoegen", "BTNRESERVATION"),
                    R("lblAllowaddUnpaid", "AllowPlannerAddUnpaid", "lblrightreserveunpaid", "Onbetaald toevoegen", "BTNRESERVATION"),
                    R("LBLCHECKIN2", "AllowPlannerCheckIn", "lblrightplannercheckin", "Check-in in de planner", "chkPlanner"),
                    R("chkSettings5", "AllowPlannerSettings", "lblrightplannersettings", "Planner-instellingen", "chkPlanner"),
                    R("btnExcel2", "AllowExportPlanner", "lblrightplannerexcel", "Planning exporteren naar Excel", "chkPlanner"),
                    R("chkOperationalAlerts", "AllowOperationalAlerts", "chkOperationalAlerts", "Ontvangt operationele meldingen", "chkPlanner")
                )
            ));

            // The discounts section passes null as Main, so its rights stand alone without
            // Requires and its All yields only Rights. BTNSEARCH requires both lblPos and
            // lblInvoices. lblRemove7 requires only chkAdjust7, so it is available when chkAdjust7
            // is on and itself available, which in turn needs lblInvoices and then lblPos to be
            // on.
            _parts.Add(new AuthorisationPartDef(
                T.Or("LBLFINANCIAL", "Financieel"),
                new AuthorisationSectionDef(
                    T.Or("MNUBAR", "Pos"),
                    R("lblPos", "AllowPos", "MNUBAR", "Pos"),
                    R("BTNSEARCH9", "AllowPosSearch", "lblrightpossearch", "Verkopen zoeken", "lblPos"),
                    R("lblSearchFilter", "AllowPosChangeFilter", "lblSearchFilter", "Zoekfilter aanpassen", "lblPos", "BTNSEARCH9"),
                    R("chkAdjust6", "AllowPosUpdate", "lblrightposupdate", "Verkopen aanpassen", "lblPos"),
                    R("lblRemove9", "AllowPosDelete", "lblrightposdelete", "Verkopen verwijderen", "lblPos"),
                    R("chkDashboard3", "AllowDashBoardPOS", "lblrightposdashboard", "Pos-dashboard", "lblPos"),
                    R("lblRevenueReport", "AllowPosRevenueReport", "lblRevenueReport", "Omzetrapport", "lblPos"),
                    R("lblOrders", "AllowPosOrders", "lblOrders", "Orders", "lblPos"),
                    R("btnExcel3", "AllowExportPos", "lblrightposexcel", "Pos exporteren naar Excel", "lblPos"),
                    R("chksettings2", "AllowPosSetting", "lblrightpossettings", "Pos-instellingen", "lblPos")
                ),
                new AuthorisationSectionDef(
                    T.Or("lblInvoices", "Facturen"),
                    R("lblInvoices", "AllowInvoices", "lblInvoices", "Facturen", "lblPos"),
                    R("BTNSEARCH", "AllowInvoicesSearch", "lblrightinvoicesearch", "Facturen zoeken", "lblPos", "lblInvoices"),
                    R("chkAdjust7", "AllowInvoiceUpdate", "lblrightinvoiceupdate", "Facturen aanpassen", "lblInvoices"),
                    R("lblRemove7", "AllowInvoiceDelete", "lblrightinvoicedelete", "Facturen verwijderen", "chkAdjust7"),
                    R("lblinvoicenumbering", "AllowInvoiceChangeInvoiceId", "lblrightinvoicenumber", "Factuurnummer wijzigen", "lblInvoices", "chkAdjust7")
                ),
                new AuthorisationSectionDef(
                    T.Or("lblrightsectiondiscounts", "Kortingen en bonnen"),
                    null,
                    R("lblDiscount", "AllowReduction", "lblrightdiscount", "Korting geven"),
                    R("chkReadCoupon", "AllowCouponRead", "lblrightcouponread", "Cadeaubonnen bekijken"),
                    R("chkChangeCoupon", "AllowCouponEdit", "lblrightcouponedit", "Cadeaubonnen aanpassen"),
                    new AuthorisationRightDef("chkReadVoucher", "AllowVoucherRead", T.Or("lblrightvoucherread", "Vouchers bekijken")) { VouchersOnly = true },
                    new AuthorisationRightDef("chkChangeVoucher", "AllowVoucherEdit", T.Or("lblrightvoucheredit", "Vouchers aanpassen")) { VouchersOnly = true }
                ),
                new AuthorisationSectionDef(
                    T.Or("lblBarModule", "Bartender"),
                    R("chkBarTender", "AllowBarTender", "lblBarModule", "Bartender"),
                    R("chkUndo", "AllowBarUndo", "chkUndo", "Ongedaan maken", "chkBarTender"),
                    R("chkBarStock", "AllowBarStock", "LBLSTOCK", "Stock", "chkBarTender"),
                    R("lblToday", "AllowBarToday", "lblrightbartoday", "Verkopen van vandaag", "chkBarTender"),
                    R("lbltables", "AllowBarTables", "lblTables", "Tafels", "chkBarTender"),
                    R("lblEmpty", "AllowBarTablesEmpty", "lblrightbartablesempty", "Tafels leegmaken", "chkBarTender")
                )
            ));

            // Leads is its own module with its own dashboard and settings.
            _parts.Add(new AuthorisationPartDef(
                T.Or("lblSalesModule", "Leads"),
                new AuthorisationSectionDef(
                    T.Or("lblSalesModule", "Leads"),
                    R("lblSalesModule", "AllowSales", "lblSalesModule", "Leads"),
                    R("chkAdjust1", "AllowSalesUpdate", "lblrightleadupdate", "Leads aanpassen", "lblSalesModule"),
                    R("lblDeleteLead", "AllowSalesDelete", "lblrightleaddelete", "Leads verwijderen", "lblSalesModule"),
                    R("lblProcessSteps", "AllowSalesSteps", "lblProcessSteps", "Processtappen", "lblSalesModule"),
                    R("lbltimeline", "AllowSalesTimeline", "lbltimeline", "Tijdlijn", "lblSalesModule"),
                    R("lblDashboard", "AllowSalesDashboard", "lblrightleaddashboard", "Leadsdashboard", "lblSalesModule"),
                    R("chkSettings7", "AllowSalesSettings", "lblrightleadsettings", "Lead-instellingen", "lblSalesModule")
                )
            ));

            // Both coach delete rights require btnVirtualFitness and are switched off with it.
            _parts.Add(new AuthorisationPartDef(
                T.Or("btnVirtualFitness", "Coach"),
                new AuthorisationSectionDef(
                    T.Or("btnVirtualFitness", "Coach"),
                    R("btnVirtualFitness", "AllowCoach", "btnVirtualFitness", "Coach"),
                    R("lbldeleteworkouts", "AllowCoachRemoveWorkouts", "lblrightcoachworkoutsdelete", "Workouts verwijderen", "btnVirtualFitness"),
                    R("lbldeleteexercises", "AllowCoachRemoveExercises", "lblrightcoachexercisesdelete", "Oefeningen verwijderen", "btnVirtualFitness")
                )
            ));

            // General switches and access to applications.
            _parts.Add(new AuthorisationPartDef(
                T.Or("LBLMAIN", "Algemeen"),
                new AuthorisationSectionDef(
                    T.Or("LBLMAIN", "Algemeen"),
                    null,
                    R("chkSettings", "AllowSettings", "lblSettings", "Instellingen"),
                    R("chkSMS", "AllowSms", "lblrightsms", "Sms versturen"),
                    R("chkOpenGate", "OpenGate", "lblrightopengate", "Binnen via de poort"),
                    R("lblMailBox", "AllowMailBox", "lblMailBox", "Postvak"),
                    R("lblReports", "AllowReports", "NODEREPORTS", "Rapporten"),
                    R("lblAnalytics", "AllowAnalytics", "lblrightanalytics", "Analyse"),
                    new AuthorisationRightDef("chkReadForms", "AllowFormsRead", T.Or("chkReadForms", "Formulieren lezen")) { FormsOnly = true },
                    new AuthorisationRightDef("chkChangeForms", "AllowFormsEdit", T.Or("chkChangeForms", "Formulieren aanpassen"), "chkReadForms") { FormsOnly = true }
                ),
                new AuthorisationSectionDef(
                    T.Or("lblrightsectionapps", "Apps"),
                    null,
                    R("chkDesktopApp", "AllowDesktopApp", "lblrightdesktopapp", "Desktop-app"),
                    R("chkWebApp", "AllowWebApp", "lblsourcewebapp", "Webapp"),
                    R("chkMobileApp", "AllowMobileApp", "lblMobileApp", "Mobiele app")
                )
            ));

            // The index is built only after every part exists. ToDictionary throws on a repeated
            // key, so each Key in the tree must be unique under ordinal comparison; keys that
            // differ only in case count as distinct. If it throws, _parts is already set while
            // _byKey stays null, so the next Find runs Build again and replaces _parts.
            _byKey = _parts.SelectMany(p => p.All).ToDictionary(d => d.Key, System.StringComparer.Ordinal);
        }
    }
}
