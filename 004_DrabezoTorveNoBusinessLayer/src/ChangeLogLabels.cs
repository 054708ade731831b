/*
 * Translates change-log field names into the names of dashboard controls and into readable text. A
 * nested lookup table, keyed first by entity group code and then by column name, supplies the
 * control name. KeyFor searches the named group first and falls back to a shared table of child
 * fields. Humanize works on its own and turns snake-case column names into sentence-case labels.
 * The group constants are both the outer keys of that table and the values callers pass as the
 * group, so a new group needs a constant and a matching entry. All state is static, built once and
 * afterwards only read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Holds no instance state: every member is a constant, the static lookup table or a static
    /// method, so nothing needs constructing before use.
    /// </summary>
    public static class ChangeLogLabels
    {
        /// <summary>
        /// Entity group codes. Each one is a key of the outer lookup table, and that table compares
        /// keys ordinally ignoring case, so a caller passing "stsub" reaches the same column map as
        /// one passing this constant. A code that is not among these keys is not an error for
        /// KeyFor: it skips the group map and goes straight to the child fields.
        /// </summary>
        public const string Subscription = "STSUB";
        /// <summary>
        /// In the calendar group map, start_hour and start_minute both give lblFrom, and stop_hour
        /// and stop_minute both give lblTo, so a time stored in two columns is reported under a
        /// single control.
        /// </summary>
        public const string CalendarGroup = "STCALENDARGROUP";
        /// <summary>
        /// The constant named Activity carries the code STSET, and MultiActivity carries
        /// STMULTISET; lookups go by the code string, not by the constant's name.
        /// </summary>
        public const string Activity = "STSET";
        /// <summary>
        /// The multi-activity map gives LBLVATPERC for "vat", while the child fields give lblvat.
        /// Because the group map wins, the same column name resolves differently depending on the
        /// group passed.
        /// </summary>
        public const string MultiActivity = "STMULTISET";
        /// <summary>
        /// The point-of-sale item map holds the key "SHORTCODE" in capitals, and a lookup for
        /// "shortcode" still finds it because every inner map also ignores case. Its "amount" entry
        /// gives "lblAmount", so the child entry "lblamount" is never reached for this group.
        /// </summary>
        public const string PosItem = "STPOSITEM";
        /// <summary>
        /// The client display map sends both background_image and picture_hash to lblpicture, so a
        /// control name returned by KeyFor cannot be turned back into one specific column.
        /// </summary>
        public const string ClientDisplay = "STCLIENTDISPLAY";
        /// <summary>
        /// The point-of-sale point map has fourteen columns. Any other name falls through to the
        /// child fields; for example, "active" with this group returns chkActive from the child
        /// map.
        /// </summary>
        public const string PosPoint = "STPOSPOINT";
        /// <summary>
        /// Child is an ordinary key of the outer table, not a reserved slot; KeyFor reads it
        /// through this constant as its fallback. Passing Child as the group makes KeyFor consult
        /// the same map twice, which gives the same answer as a single lookup.
        /// </summary>
        public const string Child = "CHILD";

        // Per entity, the database column name -> the dashboard's lbl* control name.
        private static readonly Dictionary<string, Dictionary<string, string>> Maps =
            new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase)
        {
            [Subscription] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["description"]                     = "lblDescription",
                ["quantity"]                        = "lblQuantity",
                ["active"]                          = "chkActive",
                ["default_cost"]                    = "lblPrice1",
                ["default_cost_vat2"]               = "lblPrice2",
                ["vat"]                             = "lblvat1",
                ["vat2"]                            = "lblvat2",
                ["pro_rata"]                        = "ChkProRata",
                ["max_visits"]                      = "lblMaxVisits",
                ["sub_type"]                        = "lblType",
                ["sub_limited_quantity"]            = "lblNumberVisits",
                ["sub_limited_duration_unit"]       = "lblUnit",
                ["mandatory_sub_id1"]               = "LBLMANDATORIES",
                ["mandatory_sub_id2"]               = "LBLMANDATORIES",
                ["mandatory_sub_id3"]               = "LBLMANDATORIES",
                ["note"]                            = "lblMemo",
                ["pay_id"]                          = "lblPayWay",
                ["open_gate_1"]                     = "chkOpenGate",
                ["revenue_id"]                      = "lblRevenueGroup",
                ["pay_period_months"]               = "lblPayPeriod",
                ["turncard_type"]                   = "lbltype3",
                ["revenue"]                         = "lblMarkRevenue",
                ["suspend_type"]                    = "lblMemberSuspension",
                ["suspend_min"]                     = "LBLMIN",
                ["suspend_max"]                     = "lblMax",
                ["fixed_startdate"]                 = "lblFixedstartdate",
                ["fixed_enddate"]                   = "lblFixedenddate",
                ["checkin_negative_2nd_time"]       = "lblMax1checkin",
                ["show_note"]                       = "chkShowNote",
                ["web_visible"]                     = "chkActive5",
                ["group_id"]                        = "lblGroup",
                ["web_title"]                       = "lblTitle",
                ["web_note"]                        = "lbldescription2",
                ["web_cost"]                        = "lblaltcost",
                ["is_member_active"]                = "lblcountasactive",
                ["contract_quantity"]               = "lblcontractMonths",
                ["contract_duration_unit"]          = "lblUnit",
                ["contract_html"]                   = "lblContracthtml",
                ["single_use"]                      = "chkSingleUse",
                ["max_active"]                      = "lblMaxactivesub",
                ["webshop_background"]              = "LBLBACKGROUND",
                ["invoice_description"]             = "lblInvoicedescription",
                ["member_suspend"]                  = "chkSuspendMember",
                ["suspend_max_quantity"]            = "chkMaxSuspend",
                ["suspend_max_limited_quantity"]    = "lblDays8",
                ["suspend_max_duration_unit"]       = "lblUnit",
                ["member_stop"]                     = "chkStopByMember",
                ["suspend_max_days"]                = "chksuspendmaxdays",
                ["webshop_seq_no"]                  = "lblorder",
                ["picture_hash"]                    = "lblpicture",
                ["min_age"]                         = "lblminAge",
                ["max_age"]                         = "lblmaxAge",
                ["web_access_show"]                 = "lblShowAccessInWebshop",
                ["web_access_mode"]                 = "lblWebAccessDisplay",
                ["checkin_cost_skip"]               = "lblCostSkipAccessCheck"
            },

            [CalendarGroup] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["cal_group_description"]           = "lblDescription",
                ["calendar_view"]                   = "lblcalendarview",
                ["web_calendar_view"]               = "lblcalendarview",
                ["visible_customer"]                = "lblcalendarVisible",
                ["timespan"]                        = "lbltimespan",
                ["start_hour"]                      = "lblFrom",
                ["start_minute"]                    = "lblFrom",
                ["stop_hour"]                       = "lblTo",
                ["stop_minute"]                     = "lblTo",
                ["visible_web"]                     = "chkWeb",
                ["visible_mobile"]                  = "chkMobileApp",
                ["days_upfront"]                    = "lblMaxDaysUpfrontBooking",
                ["max_reservations"]                = "LBLMAXAMOUNT",
                ["weeks_in_month"]                  = "lblWeeksINMonth",
                ["show_max_available"]              = "chkShowAvailable",
                ["click_once_occupied"]             = "chkOneTwoMemberMode",
                ["show_note_above_desc"]            = "chkOnlyNote",
                ["show_member_above_desc"]          = "lblShowAccountable",
                ["substract_visit"]                 = "lblSubstractVisit",
                ["substract_visit_immediate"]       = "lblSubstractVisitImmediate",
                ["print_ticket"]                    = "ChkPrintTicket3",
                ["cancel_until_min"]                = "lblCancelUntilMin",
                ["show_footer"]                     = "chkFooter",
                ["print_web"]                       = "lblShowPrice",
                ["max_places"]                      = "ChkLimitPeriodPlaces",
                ["max_places_time_quantity"]        = "lblForEach",
                ["max_places_time_unit"]            = "lblPeriod",
                ["auto_shift_waitinglist"]          = "lblAutomaticWaitingList",
                ["min_age"]                         = "lblminAge",
                ["waiting_list_member_enabled"]     = "lblwaitlisttocustomers",
                ["owner_id"]                        = "lblclub",
                ["racketsport_mode"]                = "lblRacketsport",
                ["emp_mandatory"]                   = "lblempMandatory",
                ["max_reservations_total"]          = "chkMaxTotal",
                ["hours_upfront"]                   = "lblMinUpfront",
                ["min_upfront"]                     = "lblMinUpfront",
                ["web_show_room"]                   = "lblshowroom",
                ["web_show_employee"]               = "lblshowemp",
                ["web_show_count"]                  = "lblshowquantity",
                ["web_show_other_reservations"]     = "lblshowreservationsothers",
                ["customer_info"]                   = "lblnote",
                ["start_reservations"]              = "lblStartdate",
                ["booking_wizard"]                  = "lblbookingwizard",
                ["emp_view"]                        = "lblemployeeview",
                ["color_mode"]                      = "chkColorMode",
                ["picture_hash"]                    = "lblpicture",
                ["booking_wizard_type"]             = "chkWizardListview",
                ["wizard_settings"]                 = "lblwizardsettings",
                ["cancel_mail_id"]                  = "lblmailcancellation",
                ["send_cancel_sms"]                 = "chkCancelSMS",
                ["deleted"]                         = "lbldeleted",
                ["mirror_sales"]                    = "lblshowsalesactivities",
                ["show_emp_schedule"]               = "lblshowsempschedule",
                ["registration_page_id"]            = "lblOnlyViaLink",
                ["long_description"]                = "lbllongdescription",
                ["max_lead_bookings"]               = "lblAccessLeads",
                ["points"]                          = "lblpoints",
                ["web_booking_view"]                = "lblCalendarView"
            },

            [Activity] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                // Column and *label* differ here: the control is lblDescription.
                ["set_id"]                          = "lblDescription",
                ["min_items"]                       = "lblminnumber",
                ["check_min_items"]                 = "lblautoCancel",
                ["duration_minutes"]                = "LBLDURATION",
                ["max_available"]                   = "lblmaxnumber",
                ["vat"]                             = "lblvat",
                ["deduct_credit"]                   = "lblusecredits",
                ["cancel_until"]                    = "lblCancelUntilMin",
                ["color"]                           = "lblcolor",
                ["revenue_id"]                      = "lblRevenueGroup",
                ["item_type"]                       = "lblType",
                ["cost_1"]                          = "lblcostprice",
                ["mandatory_2nd_member"]            = "lblmandatory2ndmember",
                ["group_id"]                        = "lblGroup",
                ["visits_used"]                     = "lblCreditAmount",
                ["owner_id"]                        = "lblclub",
                ["active"]                          = "chkActive",
                ["picture_hash"]                    = "lblpicture",
                ["web_title"]                       = "lblTitle",
                ["web_note"]                        = "lbldescription2",
                ["auto_cancel_minutes"]             = "lblautoCancel",
                ["popup_type"]                      = "lblType2",
                ["popup_question"]                  = "lblquestion",
                ["pay_per_use"]                     = "lblPayPerUse",
                ["use_subscription"]                = "lblsuborturncard",
                ["emp_mail_id"]                     = "lblEmpNotification",
                ["private_item"]                    = "lblPrivate",
                ["rating_days"]                     = "lblRating",
                ["min_age"]                         = "lblminAge",
                ["max_age"]                         = "lblmaxAge",
                ["allow_leads"]                     = "lblLeadsMayBookActivity",
                ["reservation_mail_id"]             = "lblReservationEmail",
                ["cancel_mail_id"]                  = "lblCancellationEmail",
                ["cost"]                            = "lblcostprice",
                ["description"]                     = "lblDescription",
                ["seq_no"]                          = "lblorder"
            },

            [MultiActivity] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["description"]                     = "LBLDESCRIPTION",
                ["cost_1"]                          = "lblcostprice",
                ["vat"]                             = "LBLVATPERC",
                ["vat2"]                            = "lblvat2",
                ["active"]                          = "chkActive",
                ["pos_group_id"]                    = "lblBarGroup",
                ["revenue_id"]                      = "lblRevenueGroup",
                ["duration"]                        = "lblDuration",
                ["group_id"]                        = "lblGroup",
                ["owner_id"]                        = "lblClub",
                ["web_visible"]                     = "chkWebVisible",
                ["webshop_visible"]                 = "chkWebshop",
                ["valid_until"]                     = "chkValidUntil",
                ["valid_from"]                      = "chkValidFrom",
                ["web_title"]                       = "lblWebTitle",
                ["note"]                            = "LBLNOTE",
                ["popular"]                         = "chkPopular",
                ["org_price"]                       = "lblOriginalPrice",
                ["internal_note"]                   = "lblInternalNote",
                ["popup_memo_show"]                 = "chkPopupmemo",
                ["popup_memo"]                      = "lblpopupmemo",
                ["category_id"]                     = "lblCategory",
                ["monday"]                          = "chkMonday",
                ["tuesday"]                         = "chkTuesday",
                ["wednesday"]                       = "chkWednesday",
                ["thursday"]                        = "chkThursday",
                ["friday"]                          = "chkFriday",
                ["saturday"]                        = "chkSaturday",
                ["sunday"]                          = "chkSunday",
                ["holiday"]                         = "chkHoliday",
                ["holiday2"]                        = "chkHoliday2",
                ["holiday3"]                        = "chkHoliday3",
                ["holiday4"]                        = "chkHoliday4",
                ["holiday5"]                        = "chkHoliday5",
                ["total_days"]                      = "lblTotalDays",
                ["current_day"]                     = "lblCurrentDay",
                ["debtor_pay_id"]                   = "lblPaymethodMandatory",
                ["valid_from_reservation"]          = "chkvalidfromReservation",
                ["valid_until_reservation"]         = "chkvalidUntilReservation",
                ["picture_hash"]                    = "lblpicture"
            },

            [PosItem] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["cost"]                            = "lbltotal",
                ["pos_name"]                        = "lblDescription",
                ["barcode"]                         = "lblbarcode",
                ["stock"]                           = "lblstock",
                ["min_stock"]                       = "LBLMINSTOCK",
                ["revenue_id"]                      = "lblRevenueGroup",
                ["timer"]                           = "lblTimer",
                ["revenue"]                         = "lblRevenue",
                ["stock_item_id"]                   = "lbllinkedstock",
                ["active"]                          = "chkActive",
                ["printer"]                         = "lblprinter",
                ["popup"]                           = "lblPopup",
                ["group_id"]                        = "lblGroup2",
                ["show_price"]                      = "lblShowPrice",
                ["ask_price"]                       = "chkAskPrice",
                ["SHORTCODE"]                       = "lblinvoiceshortcode",
                ["purchase_cost"]                   = "lblpurchaseprice",
                ["web_visible"]                     = "chkActive2",
                ["web_title"]                       = "lblTitle",
                ["web_note"]                        = "lbldescription2",
                ["cost1"]                           = "lblExVat",
                ["vat1"]                            = "lblvat",
                ["vat2"]                            = "lblvat2",
                ["owner_id"]                        = "lblclub",
                ["qr_code_checkin"]                 = "chkQRCode",
                ["pos_description"]                 = "lblinvoicelines",
                ["is_coupon"]                       = "lblcoupon",
                ["color"]                           = "lblcolor",
                ["position"]                        = "lblposition",
                ["shortcut"]                        = "lblshortcut",
                ["voucher"]                         = "chkVoucher",
                ["picture_hash"]                    = "lblpicture",
                ["amount"]                          = "lblAmount"
            },

            [ClientDisplay] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["display_name"]                    = "lblDescription",
                ["check_in_member"]                 = "lblCheckInPointRegisterVisit",
                ["min_sec_betweeen"]                = "lblMinTimeBetween",
                ["substract_only_reservations"]     = "chkOnlyReservations1",
                ["substract_also_reservations"]     = "chkAlsoReservations1",
                ["open_gate"]                       = "lblOpenGateDoorUponCheckIn",
                ["screensaver_time"]                = "lblScreensaverStartAfterSeconds",
                ["hide_taskbar"]                    = "CHKHIDETASKDISPLAY",
                ["maximize"]                        = "lblMaximizeDisplay",
                ["standby_text"]                    = "lblStandByTextOnScreen",
                ["msg_text"]                        = "LBLMESSAGE",
                ["auto_print_ticket"]               = "chkPrintTicket1",
                ["auto_print_ticket_checkin"]       = "chkPrintTicketCheckIn1",
                ["print_text"]                      = "lblPrintedTextOnTicket",
                ["display_type"]                    = "NODELAYOUT",
                ["auto_planner_room_id"]            = "lbllocation",
                ["reservation_checkin"]             = "lblReservationCheckIn",
                ["show_checkin_btn"]                = "lblShowCheckInBtn",
                ["show_checkout_btn"]               = "lblShowCheckOutBtn",
                ["show_member_info"]                = "lblShownMemberInformation",
                ["show_status"]                     = "lblCheckInStatus",
                ["virtual_fitness"]                 = "btnVirtualFitness",
                ["show_points"]                     = "lblpoints",
                ["show_picture"]                    = "LBLPHOTO",
                ["show_reservation"]                = "lblReservation",
                ["self_service"]                    = "chkSelfService1",
                ["font_main"]                       = "lblFontUsedOnScreen",
                ["font_color_main"]                 = "lblFontUsedOnScreen",
                ["app_type"]                        = "lblType",
                ["subscription_shop"]               = "lblShowSectionWebshop",
                ["background_image"]                = "lblpicture",
                ["picture_hash"]                    = "lblpicture"
            },

            [PosPoint] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["pos_point_name"]                  = "lbldescription",
                ["layout_id"]                       = "lblbarlayout",
                ["balance_type"]                    = "lblbalance",
                ["maximize"]                        = "lblfullscreen",
                ["hide_taskbar"]                    = "chkhidetaskdisplay",
                ["show_border"]                     = "chkshowborder",
                ["show_tables"]                     = "lbltables1",
                ["show_subscriptions"]              = "lblsubscription",
                ["show_stock"]                      = "lblstock",
                ["show_orders"]                     = "chkOrders",
                ["print_ticket"]                    = "chkPrintTicket",
                ["ticket_printer"]                  = "lblPrinter",
                ["reception_type"]                  = "chkClubDesk",
                ["default_emp_id"]                  = "LBLDEFAULTUSER"
            },

            // Child fields, used for any group whose own map has no entry.
            [Child] = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                ["option"]                          = "lbloption",
                ["status"]                          = "lblstatus",
                ["action"]                          = "lblaction",
                ["club"]                            = "lblclub",
                ["access"]                          = "tabaccess",
                ["access.option"]                   = "tabaccess",
                ["room"]                            = "lblroom",
                ["employee"]                        = "lblemployee",
                ["activity"]                        = "lblactivity",
                ["authorisation"]                   = "lblauthorizationgroups",
                ["mirror"]                          = "lblmirrors",
                ["price"]                           = "lblpricecategories",
                ["subitem"]                         = "lblsubitems",
                ["info"]                            = "lblinfo",
                ["subscription"]                    = "lblsubscription",
                ["picture"]                         = "lblpicture",
                ["perc"]                            = "lblvatperc1",
                ["amount"]                          = "lblamount",
                ["exclusive"]                       = "lblExclusive",
                ["reduction_perc"]                  = "lblvatperc1",
                ["reduction_amount"]                = "LBLFixedAMOUNT",
                ["sales"]                           = "NODESALES",
                ["checkin"]                         = "LBLCHECKIN",
                ["days_upfront"]                    = "LBLMAXDAYSUPFRONTBOOKING2",
                ["max_reservations"]                = "LBLMAXAMOUNT2",
                ["max_places_time_quantity"]        = "lblForEach2",
                ["max_places_time_unit"]            = "lblPeriod",
                ["cancel_until_min"]                = "lblCancelUntilMin2",
                ["cost"]                            = "lblaltcost",
                ["seq_no"]                          = "lblorder",
                ["web_visible"]                     = "chkActive5",
                ["vat"]                             = "lblvat",
                ["active"]                          = "chkActive"
            }
        };

        /// <summary>
        /// Returns the dashboard control name for a column name within a group, or null when
        /// neither the group's map nor the child fields know the name; both lookups ignore case.
        /// Example: KeyFor("STSET", "cost") finds "lblcostprice" in the activity map and never
        /// reaches the child entry "lblaltcost", while KeyFor("STSET", "room") misses the activity
        /// map and returns the child value "lblroom".
        /// </summary>
        public static string KeyFor(string aGroup, string aName)
        {
            // Null and empty names end here with null, before any dictionary call, because
            // Dictionary.TryGetValue throws ArgumentNullException for a null key.
            if (string.IsNullOrEmpty(aName)) return null;

            // The group's own map is tried first; the child fields are the fallback.
            if (aGroup != null && Maps.TryGetValue(aGroup, out Dictionary<string, string> lMap) &&
                lMap.TryGetValue(aName, out string lKey))
            {
                // Reached only when the group is non-null, is a known group code and its map
                // contains the name. Several columns can share a result here; for example,
                // mandatory_sub_id1, mandatory_sub_id2 and mandatory_sub_id3 in the subscription
                // map all give LBLMANDATORIES.
                return lKey;
            }

            // Reached for a null group, an unknown group code, or a known group whose map lacks
            // the name. The null check on the group above keeps the outer TryGetValue from
            // throwing. The indexer here does not throw because the Child key is always in the
            // static table. A name found nowhere still gives null: KeyFor(null, "barcode") returns
            // null, since barcode appears only in the point-of-sale item map.
            return Maps[Child].TryGetValue(aName, out string lChild) ? lChild : null;
        }

        // Only rewrites names that look like a database column. "VAT 2" already reads as a
        // label, so it passes through untouched, as does a name such as "Veld X".
        public static string Humanize(string aName)
        {
            // Returns the input unchanged when it is null or empty, or when it has no underscore
            // and contains any character other than a lowercase letter or a digit. A name is
            // therefore rewritten if it has an underscore anywhere, or if it consists only of
            // lowercase letters and digits. "default_cost" and "vat2" are rewritten, while
            // "maxAge" and "vat 2" are not, because an uppercase letter or a space fails the test.
            // char.IsLower is Unicode-aware, so non-ASCII lowercase letters also count.
            if (string.IsNullOrEmpty(aName) || (aName.IndexOf('_') < 0 && !aName.All(c => char.IsLower(c) || char.IsDigit(c))))
            {
                // Null stays null and empty stays empty; neither throws.
                return aName;
            }

            // Each underscore becomes one space, then only leading and trailing whitespace is
            // trimmed, so inner runs survive: "a__b" becomes "a  b", and "_picture_hash_" becomes
            // "picture hash". Whitespace already at the ends of the name is trimmed along with the
            // spaces just made.
            string lHumanized = aName.Replace('_', ' ').Trim();
            // Only the first character is upper-cased, using the invariant culture; the rest keeps
            // its case, so "default_cost" yields "Default cost" and "max_Age" yields "Max Age". A
            // leading digit is unchanged, as in "2nd_line" giving "2nd line". A name made only of
            // underscores and whitespace, such as "__", trims to empty, and then the original
            // string is returned instead of an empty label.
            return lHumanized.Length == 0 ? aName : char.ToUpperInvariant(lHumanized[0]) + lHumanized.Substring(1);
        }
    }
}
