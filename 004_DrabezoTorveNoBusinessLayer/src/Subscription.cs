/*
 * Wraps one subscription or cost row from STSUB and exposes its columns as typed properties,
 * filling in defaults for null columns and cutting text to column limits. From those columns it
 * works out prices, status discounts, payment counts, end dates and pro rata amounts. Child data
 * (options, status discounts, actions, clubs and display access) is loaded lazily or on each call
 * and written back through table adapters or DataLayer delete helpers; each before/after
 * difference goes to WriteHistory. Edits to the main row stay in memory until Update validates the
 * period settings, saves the row, resets the shared caches on ConnectedUser and logs the changed
 * columns. The sale checks (CanBeSold, CheckAge, CustomCheckBeforeAdd) and the check-in access
 * checks (HasAccessDisplay) read the club, parameter and access lists held by ConnectedUser.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One instance stands for one STSUB row. It is built either from an id, which costs a database
    /// read, or from a row that is already loaded; both constructors set ConnectedUser before
    /// anything else touches it.
    /// </summary>
    public class Subscription : BusinessObject
    {
        #region Variables/properties
        private readonly int mId;
        /// <summary>
        /// Every simple property reads and writes this row directly. Setters only change it in
        /// memory, and nothing reaches the database until Update calls the adapter with it.
        /// </summary>
        private readonly Drabezo.TorveNo.DataLayer.DLMember.STSUBRow mRow;
        /// <summary>
        /// Lazy cache for the Options getter. A null value means the next read loads the rows
        /// again, which is why SetOptions sets it back to null after saving.
        /// </summary>
        private DataLayer.DLMember.STSUBOPTIONDataTable mOptions;
        /// <summary>
        /// Per-instance copy of this subscription's club rows, built from
        /// ConnectedUser.SubscriptionClubs. Every method that writes club rows sets it back to null
        /// so the next read rebuilds it.
        /// </summary>
        private DataLayer.DLMember.STSUBOWNERDataTable _clubs;
        /// <summary>
        /// Static, so a single lock object is shared by the Clubs getter of every Subscription
        /// instance in the process.
        /// </summary>
        private static readonly object _clubsLock = new object();
        /// <summary>
        /// Lazy cache for the Statusses getter; the setter replaces it with the table it was given.
        /// </summary>
        private DataLayer.DLMember.STSUBSTATUSDataTable mStatusses;
        private DataLayer.DLMember.STSUBACTIONDataTable mActions;
        /// <summary>
        /// Discount state captured by DeleteSubStatus before the rows are wiped. The next Statusses
        /// setter uses it as the "before" side of the change log and then clears it.
        /// </summary>
        private List<ChildState> _statussesBeforeReset;
        /// <summary>
        /// Action state captured by DeleteSubActionsBySubscriptionAndOwnerId. set_Actions uses it
        /// as the "before" side of the change log and then clears it.
        /// </summary>
        private List<ChildState> _actionsBeforeReset;

        public int Id { get { return mId; } }

        /// <summary>
        /// Only checks that the column is not null. Unlike MaximumVisits &gt; 0 elsewhere in the
        /// class, a stored 0 still counts as a limited quantity here.
        /// </summary>
        public bool HasLimitedQuantity { get { return !mRow.Issub_limited_quantityNull(); } }

        public bool HasMaximumVisits { get { return !mRow.Ismax_visitsNull(); } }

        public bool HasWebCost { get { return !mRow.Isweb_costNull(); } }

        public bool HasDefaultCost { get { return !mRow.Isdefault_costNull(); } }

        public bool HasPayPeriod { get { return !mRow.Ispay_period_monthsNull(); } }

        // A single payment with no end.
        public bool IsOneOffCost { get { return SubscriptionType == SubType.Cost && !FixedEndDate.HasValue && !HasPayPeriod && DurationUnit == TimeTypes.Type.Always; } }

        /// <summary>
        /// HasContractPeriod tests the raw column for null. It is needed because
        /// ContractDurationQuantity itself reads 0 instead of null.
        /// </summary>
        public bool HasContractPeriod { get { return !mRow.Iscontract_quantityNull(); } }

        /// <summary>
        /// The three Suspend* flags compare the raw suspend_type integer, so exactly one of them
        /// can be true for a given stored value.
        /// </summary>
        public bool SuspendAskExtend { get { return mRow.suspend_type == (int)SuspendProcessType.AskExtend; } }

        public bool SuspendAskProRata { get { return mRow.suspend_type == (int)SuspendProcessType.AskProRata; } }

        public bool SuspendAddFreeLine { get { return mRow.suspend_type == (int)SuspendProcessType.AddFreeLine; } }

        public bool HasPeriodCredits(int aOwnerId)
        {
            // The parameter holds ids wrapped in semicolons, for example ";12;34;". Wrapping the
            // id the same way stops id 3 from matching inside 34. A null MaximumVisits fails the
            // "> 0" test, so subscriptions without a visit limit never have period credits.
            return SubscriptionType == SubType.Subscription && MaximumVisits > 0 && GetParameterValue("sub_period_credits_sub_ids", aOwnerId).Contains(";" + Id + ";");
        }

        public const string SkipAccessCheckParameter = "checkin_cost_skip_sub_ids";

        /// <summary>
        /// Read with owner id 0, the same global scope that SetSkipsAccessCheck writes to, so the
        /// flag is the same for every club.
        /// </summary>
        public bool SkipsAccessCheck { get { return SubscriptionType == SubType.Cost && GetParameterValue(SkipAccessCheckParameter, 0).Contains(";" + Id + ";"); } }

        /// <summary>
        /// Marks or unmarks a cost to be skipped by the check-in passage / flex etc check - it then only
        /// creates the flow without a ticket, like door sales. Stored globally in torveno_parameter,
        /// so it applies to every club. Only valid for costs.
        /// </summary>
        public void SetSkipsAccessCheck(bool aOn, string aEmployee = "")
        {
            // The guard only blocks switching the flag on. A non-cost can still be switched off,
            // which removes an id that was stored earlier.
            if (aOn && SubscriptionType != SubType.Cost) return;
            string lCurrent = ConnectedUser.Parameters.GetParameterValueFromDatabase(SkipAccessCheckParameter, 0);
            // The current list is split with empty entries dropped, because the stored form starts
            // and ends with ';'. This subscription's own id is removed, which leaves the list as
            // it would be with the flag off.
            List<string> lIds = lCurrent.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Where(x => x != Id.ToString()).ToList();
            // If removing the own id shortened the list, the id was present. Example: ";12;34;"
            // for Id 34 gives [12] against 2 entries, so lWasOn is true.
            bool lWasOn = lIds.Count != lCurrent.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Length;
            // Returning early when nothing changes avoids a needless parameter save, cache refresh
            // and history line.
            if (lWasOn == aOn) return;  // no change
            if (aOn) lIds.Add(Id.ToString());
            // Saves the list back with semicolons around it, for example [12, 34] becomes
            // ";12;34;". An empty list is stored as an empty string rather than ";;".
            ConnectedUser.Parameters.Save(SkipAccessCheckParameter, lIds.Count == 0 ? string.Empty : ";" + string.Join(";", lIds) + ";", 0, aEmployee);
            // Refreshes the cached parameters so that SkipsAccessCheck, which reads through
            // GetParameterValue, sees the new list.
            ConnectedUser.RefreshMyTorveNo("PARAMETER");

            // a change on the cost itself, so the history tab shows it
            WriteHistory(aEmployee, "checkin_cost_skip", lWasOn ? "1" : "0", aOn ? "1" : "0");
        }

        /// <summary>
        /// Looked up on every access in the group list cached on ConnectedUser, using the current
        /// GroupId.
        /// </summary>
        public SubscriptionGroup SubscriptionGroup { get { return ConnectedUser.SubscriptionGroups.FindById(GroupId); } }
        #endregion

        #region Constructors
        public Subscription(ConnectedUser aConnectedUser, int aSubscriptionId)
        {
            ConnectedUser = aConnectedUser;
            mId = aSubscriptionId;
            // The adapter is disposed right after the single query. The row stays usable
            // afterwards because it belongs to the returned DataTable, not to the adapter.
            using (var ta = TableAdapters.SubTableAdapter)
            {
                var lData = ta.GetDataBySubId(mId);
                // Anything other than exactly one row, either none or duplicates, is reported as
                // SubIdNotFound.
                if (lData.Rows.Count != 1) throw new BLException(ReturnCodes.SubIdNotFound);
                mRow = (DataLayer.DLMember.STSUBRow)lData.Rows[0];
            }
        }

        /// <summary>
        /// Takes an already loaded row without a database round trip. The row is shared, not
        /// copied, so setters on this instance change the caller's row as well.
        /// </summary>
        public Subscription(ConnectedUser aConnectedUser, DataLayer.DLMember.STSUBRow aSTSUBRow)
        {
            ConnectedUser = aConnectedUser;
            mId = aSTSUBRow.sub_id;
            mRow = aSTSUBRow;
        }

        #endregion


        #region variables
        public int WebshopSequenceNo
        {
            get
            {
                // -1 stands for "no position set" when the column is null.
                if (mRow.Iswebshop_seq_noNull()) return -1;
                return mRow.webshop_seq_no;
            }
            set
            {
                mRow.webshop_seq_no = value;
            }
        }

        public SubType SubscriptionType
        {
            get { return (SubType)mRow.sub_type; }
            // Stores the enum's integer value in sub_type.
            set { mRow.sub_type = Convert.ToInt32(((int)value).ToString()); }
        }

        public TurnCardType TurncardType
        {
            get { return (TurnCardType)mRow.turncard_type; }
            set { mRow.turncard_type = (int)value; }
        }

        public TimeTypes.Type LimitedDurationUnit
        {
            // The unit is stored as text and converted on read, so callers check
            // HasLimitedDurationUnit first, as LimitedDurationCheckInMessage and Copy do.
            get { return (TimeTypes.Type)Convert.ToInt32(mRow.sub_limited_duration_unit); }
            set { mRow.sub_limited_duration_unit = ((int)value).ToString(); }
        }

        public bool HasLimitedDurationUnit
        {
            // IsNum guards the conversion done by LimitedDurationUnit.
            get { return !mRow.Issub_limited_duration_unitNull() && IsNum(mRow.sub_limited_duration_unit); }
        }

        public bool UseCompanySepa
        {
            // A null column reads as false; only a stored 1 means true.
            get { return !mRow.Isuse_company_sepaNull() && mRow.use_company_sepa == 1; }
            set
            {
                if (value) mRow.use_company_sepa = 1;
                else mRow.use_company_sepa = 0;
            }
        }

        /// <summary>
        /// Builds the check-in text for a visit limit per period, for example at most 10 visits per
        /// month. It returns an empty string unless the maximum visits, the unit and the quantity
        /// are all set.
        /// </summary>
        public string LimitedDurationCheckInMessage(string langid)
        {
            // All three columns are needed, because the text combines visits, quantity and unit.
            if (!HasMaximumVisits || !HasLimitedDurationUnit || !HasLimitedQuantity) return string.Empty;
            string lUnit = string.Empty;
            // A quantity of 1 picks the singular label and drops the number. A quantity of 3
            // prints "3" with the plural label.
            bool lSingular = LimitedQuantity == 1;
            // Any unit other than days, weeks, months or years leaves lUnit empty, so the message
            // has no unit word.
            switch (LimitedDurationUnit)
            {
                case TimeTypes.Type.Days: lUnit = Translate(lSingular ? "lblDay" : "lblDays", langid); break;
                case TimeTypes.Type.Weeks: lUnit = Translate(lSingular ? "lblWeek" : "lblWeeks", langid); break;
                case TimeTypes.Type.Months: lUnit = Translate(lSingular ? "lblMonth" : "lblMonths", langid); break;
                case TimeTypes.Type.Years: lUnit = Translate(lSingular ? "lblYear" : "lblYears", langid); break;
            }
            // The label is lowercased because it is placed in the middle of a sentence.
            lUnit = lUnit.ToLower();
            string lText = Translate("msgMaxvisitsPerXUnit", langid);
            string lQuantity = string.Empty;
            // The number is left out when it is 1, so the text reads as "per month" instead of
            // "per 1 month".
            if (LimitedQuantity != 1) lQuantity = LimitedQuantity.ToString();
            // The template takes {0} visits, {1} quantity and {2} unit. The Replace collapses a
            // double space, which an empty quantity can leave behind.
            return string.Format(lText, MaximumVisits.ToString(), lQuantity, lUnit).Replace("  ", " ");
        }

        /// <summary>
        /// Multiple periods
        /// </summary>
        public int? LimitedQuantity
        {
            get
            {
                // The nullable wrapper maps a null column to null and back, which is the same
                // pattern the other int? properties use.
                if (!mRow.Issub_limited_quantityNull()) return mRow.sub_limited_quantity; else return null;
            }
            set
            {
                if (value.HasValue) mRow.sub_limited_quantity = value.Value; else mRow.Setsub_limited_quantityNull();
            }
        }

        /// <summary>
        /// The max amount of times a member can check in
        /// </summary>
        public int? MaximumVisits
        {
            get
            {
                if (!mRow.Ismax_visitsNull()) return mRow.max_visits; else return null;
            }
            set
            {
                if (value.HasValue) mRow.max_visits = value.Value;
                else mRow.Setmax_visitsNull();
            }
        }

        /// <summary>
        /// The max amount of times the subscription can be active
        /// </summary>
        public int? MaximumActive
        {
            get
            {
                // CanBeSold compares the count of active or future sales of this subscription
                // against this value.
                if (!mRow.Ismax_activeNull()) return mRow.max_active; else return null;
            }
            set
            {
                if (value.HasValue) mRow.max_active = value.Value;
                else mRow.Setmax_activeNull();
            }
        }

        /// <summary>
        /// Minimum age a member must have to buy this subscription/cost. Null means no minimum.
        /// </summary>
        public int? MinimumAge
        {
            get
            {
                // A stored 0 or a negative value reads as no minimum, the same as a null column.
                if (!mRow.Ismin_ageNull() && mRow.min_age > 0) return mRow.min_age; else return null;
            }
            set
            {
                // Setting 0 or a negative value clears the column, so such values always read back
                // as null.
                if (value.HasValue && value.Value > 0) mRow.min_age = value.Value; else mRow.Setmin_ageNull();
            }
        }

        /// <summary>
        /// Maximum age a member may have to buy this subscription/cost. Null means no maximum.
        /// </summary>
        public int? MaximumAge
        {
            get
            {
                if (!mRow.Ismax_ageNull() && mRow.max_age > 0) return mRow.max_age; else return null;
            }
            set
            {
                if (value.HasValue && value.Value > 0) mRow.max_age = value.Value; else mRow.Setmax_ageNull();
            }
        }

        public bool HasAgeLimit
        {
            // True when at least one bound is set; CheckAge returns success straight away when
            // neither is.
            get { return MinimumAge.HasValue || MaximumAge.HasValue; }
        }

        /// <summary>
        /// Checks the member against the subscription's age limit. Returns success when there is no limit or the
        /// member's birthday is unknown.
        /// </summary>
        public ReturnModel CheckAge(Member aMember)
        {
            // The default result is success with an empty message. Each failed rule overwrites it
            // once.
            ReturnModel lModel = new ReturnModel { Message = string.Empty, ReturnCode = ReturnCodes.Success };
            if (aMember == null || !HasAgeLimit) return lModel;
            int lAge = aMember.Age;
            // Ages outside 0 to 110 are treated as an unknown birthday and let through; this
            // matches the summary's "birthday unknown" case.
            if (lAge < 0 || lAge > 110) return lModel;
            // The minimum is checked first, so a member who is too young gets only the minimum-age
            // message. Example: MinimumAge 18 and age 16 gives MinimumAgeNotReached.
            if (MinimumAge.HasValue && lAge < MinimumAge.Value)
            {
                lModel.Message = aMember.Translate("msgSubscriptionMinAge", MinimumAge.Value, string.Empty, string.Empty);
                lModel.ReturnCode = ReturnCodes.MinimumAgeNotReached;
            }
            else if (MaximumAge.HasValue && lAge > MaximumAge.Value)
            {
                lModel.Message = aMember.Translate("msgSubscriptionMaxAge", MaximumAge.Value, string.Empty, string.Empty);
                lModel.ReturnCode = ReturnCodes.MaximumAgeReached;
            }
            return lModel;
        }

        public int? PayMethodId
        {
            // A null column reads as 0, not null, so callers never see null from this getter;
            // setting null still clears the column.
            get { return (mRow.Ispay_idNull() ? 0 : mRow.pay_id); }
            set
            {
                if (value.HasValue) mRow.pay_id = value.Value;
                else mRow.Setpay_idNull();
            }
        }

        public string Description
        {
            get { return mRow.description; }
            // Longer descriptions are cut to 50 characters before they are stored. Copy uses the
            // same limit when it appends its suffix.
            set { mRow.description = Truncate(value, 50); }
        }

        // Description trimmed to the characters the financial institution's SEPA charset accepts.
        public string SepaDescription
        {
            get
            {
                // Each listed accented letter is replaced with its base letter, and the euro sign,
                // '*', '/', '\' and brackets are removed. Any character not in this chain passes
                // through unchanged.
                return Description
                    .Replace("€", "")
                    .Replace("é", "e")
                    .Replace("è", "e")
                    .Replace("á", "a")
                    .Replace("à", "a")
                    .Replace("ë", "e")
                    .Replace("ê", "e")
                    .Replace("ù", "u")
                    .Replace("ï", "i")
                    .Replace("ç", "c")
                    .Replace("ö", "o")
                    .Replace("ä", "a")
                    .Replace("ü", "u")
                    .Replace("ô", "o")
                    .Replace("î", "i")
                    .Replace("ñ", "n")
                    .Replace("Ü", "U")
                    .Replace("Ö", "O")
                    .Replace("Ï", "I")
                    .Replace("õ", "o")
                    .Replace("*", "")
                    .Replace("/", "")
                    .Replace("\\", "")
                    .Replace("(", "")
                    .Replace(")", "");
            }
        }

        public string InvoiceDescription
        {
            get
            {
                if (!mRow.Isinvoice_descriptionNull())
                    return mRow.invoice_description;
                else
                    return string.Empty;
            }
            // Stored as given, with no length limit here.
            set { mRow.invoice_description = value; }
        }

        /// <summary>
        /// vat 1 overrrides the first role level vat
        /// </summary>
        public decimal? Vat1
        {
            get
            {
                // A null vat column means no override, so get_GetOptionVat falls back to
                // GetValueOrDefault, which gives 0.
                if (!mRow.IsvatNull()) return mRow.vat; else return null;
            }
            set
            {
                if (value.HasValue) mRow.vat = value.Value;
                else mRow.SetvatNull();
            }
        }

        /// <summary>
        /// vat 2 overrrides the second role level vat
        /// </summary>
        public decimal? Vat2
        {
            get
            {
                if (!mRow.Isvat2Null()) return mRow.vat2; else return null;
            }
            set
            {
                if (value.HasValue) mRow.vat2 = value.Value;
                else mRow.Setvat2Null();
            }
        }

        public int RevenueId
        {
            get { return mRow.revenue_id; }
            set { mRow.revenue_id = value; }
        }

        public int GroupId
        {
            get { return mRow.group_id; }
            set { mRow.group_id = value; }
        }

        public string Note
        {
            get
            {
                if (!mRow.IsnoteNull())
                    return mRow.note;
                else
                    return string.Empty;
            }
            set
            {
                // Notes longer than 250 characters are cut with Substring. Null passes through,
                // and the getter later maps a null column back to an empty string.
                if (value != null && value.Length > 250) value = value.Substring(0, 250);
                mRow.note = value;
            }
        }

        public bool Active
        {
            get { return mRow.active; }
            set { mRow.active = value; }
        }

        public bool SingleUse
        {
            get { return mRow.single_use; }
            set { mRow.single_use = value; }
        }

        public bool CountAsActiveMember
        {
            get { return mRow.is_member_active; }
            set { mRow.is_member_active = value; }
        }

        public bool WebVisible
        {
            get { return mRow.web_visible; }
            set { mRow.web_visible = value; }
        }

        public TagType WebTag
        {
            get
            {
                // A null column reads as TagType.None.
                if (!mRow.Isweb_visible_typeNull()) return (TagType)mRow.web_visible_type; else return TagType.None;
            }
            set { mRow.web_visible_type = (int)value; }
        }

        /// <summary>
        /// A subscription is offered online for a club only when all three hold: active, sellable
        /// at that club (see get_HasClubAccessSales) and web-visible.
        /// </summary>
        public bool get_WebVisibleSales(int aOwnerId)
        {
            return Active && get_HasClubAccessSales(aOwnerId) && mRow.web_visible;
        }

        public string WebTitle
        {
            get
            {
                if (!mRow.Isweb_titleNull())
                    return mRow.web_title;
                else
                    return string.Empty;
            }
            // Cut to 50 characters, the same limit as Description.
            set { mRow.web_title = Truncate(value, 50); }
        }

        /// <summary>
        /// Cost for the online shop after discount removal
        /// </summary>
        public decimal get_WebCostDisplayed(int? statusId)
        {
            // Uses the web price when one is set, otherwise the default total over both VAT parts.
            // Example: no web cost, default 40 + 10 gives 50.
            decimal lCost = HasWebCost ? WebCost.Value : DefaultCostTotal;
            // Use default cost if discount is invalid
            if (!statusId.HasValue || statusId.Value <= 0) return ConnectedUser.RoundMoney(lCost);
            var lData = new DataLayer.DLMember.STSUBSTATUSDataTable();
            using (var ta = TableAdapters.SubStatusTableAdapter)
            {
                // Reads the discount row for this subscription and status. Only the first row
                // found is used.
                ta.FillBySubStatus(lData, mId, statusId.Value);
                // Use default cost if discount isn't configured
                if (lData.Rows.Count == 0) return ConnectedUser.RoundMoney(lCost);
                // A discount amount takes precedence over a percentage when both columns are
                // filled.
                var lRow = (DataLayer.DLMember.STSUBSTATUSRow)lData.Rows[0];
                // Discount can be either an amount or a percentage
                if (!lRow.Isreduction_amountNull()) return ConnectedUser.RoundMoney(lCost - lRow.reduction_amount);
                else if (!lRow.Isreduction_percNull()) return ConnectedUser.RoundMoney(lCost - (lCost / 100 * lRow.reduction_perc));
                else return lCost;
            }
        }

        /// <summary>
        /// For the online shop, applies any discounts based on member status id
        /// </summary>
        public decimal CostWithReduction(Member aMember)
        {
            // A null member or a status of 0 or less passes null, so the shop shows the
            // undiscounted web or default price.
            return get_WebCostDisplayed(aMember?.StatusId > 0 ? (int?)aMember.StatusId : null);
        }

        public decimal? WebCost
        {
            // A null column reads as 0 rather than null; HasWebCost tests the column itself and is
            // what decides whether a web price exists.
            get { return (mRow.Isweb_costNull() ? 0 : mRow.web_cost); }
            set
            {
                if (value.HasValue) mRow.web_cost = value.Value;
                else mRow.Setweb_costNull();
            }
        }

        public decimal? WebCostVat2
        {
            get
            {
                if (!mRow.Isweb_cost_vat2Null()) return mRow.web_cost_vat2; else return null;
            }
            set
            {
                if (value.HasValue) mRow.web_cost_vat2 = value.Value;
                else mRow.Setweb_cost_vat2Null();
            }
        }

        public string WebNote
        {
            get
            {
                if (!mRow.Isweb_noteNull())
                    return mRow.web_note;
                else
                    return string.Empty;
            }
            // Cut to 500 characters.
            set { mRow.web_note = Truncate(value, 500); }
        }

        public string DescriptionTranslation(string langid)
        {
            // Each translation method tries the translation table for this id first. An empty
            // result means no translation for that language, and the stored text is used instead.
            string lTranslation = ConnectedUser.Translations.Translate(Id, TranslationType.SubscriptionDescription, langid);
            return (lTranslation != string.Empty) ? lTranslation : Description;
        }

        public string WebTitleTranslation(string langid)
        {
            string lTranslation = ConnectedUser.Translations.Translate(Id, TranslationType.SubscriptionWebTitle, langid);
            return (lTranslation != string.Empty) ? lTranslation : WebTitle;
        }

        public string CommercialDescription(string langid)
        {
            // Fallback order: translated web title, then translated description, then the stored
            // web title, then the stored description.
            string lTranslation = ConnectedUser.Translations.Translate(Id, TranslationType.SubscriptionWebTitle, langid);
            return (lTranslation != string.Empty) ? lTranslation : CommercialDescriptionWithoutTitleTranslation(langid);
        }

        public string CommercialDescriptionWithoutTitleTranslation(string langid)
        {
            string lTranslation = ConnectedUser.Translations.Translate(Id, TranslationType.SubscriptionDescription, langid);
            if (lTranslation != string.Empty) return lTranslation;
            // An empty web title falls back to the plain description.
            return (WebTitle != string.Empty) ? WebTitle : Description;
        }

        public string WebNoteTranslation(string langid)
        {
            string lTranslation = ConnectedUser.Translations.Translate(Id, TranslationType.SubscriptionWebNote, langid);
            return (lTranslation != string.Empty) ? lTranslation : WebNote;
        }

        public bool ShowNote
        {
            get { return mRow.show_note; }
            set { mRow.show_note = value; }
        }

        public bool ParentMandatory
        {
            get { return mRow.parent_mandatory; }
            set { mRow.parent_mandatory = value; }
        }

        public int Quantity
        {
            get { return mRow.quantity; }
            set { mRow.quantity = value; }
        }

        public TimeTypes.Type DurationUnit
        {
            // Stored as text and converted on each read, the same as LimitedDurationUnit.
            get { return (TimeTypes.Type)Convert.ToInt32(mRow.duration_unit); }
            set { mRow.duration_unit = ((int)value).ToString(); }
        }

        /// <summary>
        /// Returns plural labels only, whatever the quantity. Unknown units give an empty string.
        /// </summary>
        public string DurationUnitDescription(string aLanguageId)
        {
            if (DurationUnit == TimeTypes.Type.Days) return Translate("lblDays", aLanguageId);
            else if (DurationUnit == TimeTypes.Type.Weeks) return Translate("lblWeeks", aLanguageId);
            else if (DurationUnit == TimeTypes.Type.Months) return Translate("lblMonths", aLanguageId);
            else if (DurationUnit == TimeTypes.Type.Years) return Translate("lblYears", aLanguageId);
            else if (DurationUnit == TimeTypes.Type.Always) return Translate("lblAlways", aLanguageId);
            else return string.Empty;
        }

        /// <summary>
        /// Returnst the Total price, including VAT
        /// </summary>
        public decimal DefaultCostTotal
        {
            get
            {
                // DefaultCostVat1 never returns null (a null column reads as 0), so .Value is
                // always available here.
                if (!DefaultCostVat2.HasValue) return DefaultCostVat1.Value;
                // The total is the sum of both VAT parts. Example: 30 at the first rate plus 5 at
                // the second gives 35.
                return (DefaultCostVat1 + DefaultCostVat2).Value;
            }
        }

        /// <summary>
        /// Returns the evaluation of Vat1
        /// </summary>
        public decimal? DefaultCostVat1
        {
            // Like WebCost, a null column reads as 0; use HasDefaultCost to learn whether a price
            // is stored.
            get { return (mRow.Isdefault_costNull() ? 0 : mRow.default_cost); }
            set
            {
                if (value.HasValue) mRow.default_cost = value.Value;
                else mRow.Setdefault_costNull();
            }
        }

        /// <summary>
        /// Returns the evaluation of Vat2
        /// </summary>
        public decimal? DefaultCostVat2
        {
            get
            {
                if (!mRow.Isdefault_cost_vat2Null()) return mRow.default_cost_vat2; else return null;
            }
            set
            {
                if (value.HasValue) mRow.default_cost_vat2 = value.Value;
                else mRow.Setdefault_cost_vat2Null();
            }
        }
       
        /// <summary>
        /// Cost 1 alternation
        /// </summary>
        public int? DefaultCostAlt1
        {
            get
            {
                if (!mRow.Isdefault_cost_alt1Null()) return mRow.default_cost_alt1; else return null;
            }
            set
            {
                if (value.HasValue) mRow.default_cost_alt1 = value.Value;
                else mRow.Setdefault_cost_alt1Null();
            }
        }

        /// <summary>
        /// Cost 2 alternation
        /// </summary>
        public int? DefaultCostAlt2
        {
            get
            {
                if (!mRow.Isdefault_cost_alt2Null()) return mRow.default_cost_alt2; else return null;
            }
            set
            {
                if (value.HasValue) mRow.default_cost_alt2 = value.Value;
                else mRow.Setdefault_cost_alt2Null();
            }
        }

        /// <summary>
        /// Cost 3 alternation
        /// </summary>
        public int? DefaultCostAlt3
        {
            get
            {
                if (!mRow.Isdefault_cost_alt3Null()) return mRow.default_cost_alt3; else return null;
            }
            set
            {
                if (value.HasValue) mRow.default_cost_alt3 = value.Value;
                else mRow.Setdefault_cost_alt3Null();
            }
        }

        /// <summary>
        /// Returns the amount, excluding VAT rounded to 2 decimals
        /// </summary>
        public decimal get_Amount(bool aForPayPeriod = false)
        {
            // Tests the column directly: without a stored default cost the amount is 0, even if a
            // VAT2 part is stored.
            if (mRow.Isdefault_costNull()) return 0.0M;
            if (aForPayPeriod)
            {
                // For one pay period the amount is one payment, the plain total.
                return DefaultCostTotal;
            }
            else
            {
                // Over the whole duration the total is multiplied by the number of payments.
                // Example: 30 per month over a one-year duration gives 30 × 12 = 360.
                if (HasPayPeriod & mRow.quantity > 0) return DefaultCostTotal * GetNumberOfPaymentsForDuration();
                else return DefaultCostTotal;
            }
        }

        /// <summary>
        /// Counts how many pay periods fit in the subscription duration, rounded to the nearest
        /// whole number and never below 1. Both get_Amount and prepaid totals depend on it.
        /// </summary>
        public int GetNumberOfPaymentsForDuration()
        {
            // With no pay period, no positive quantity or an endless duration, a single payment
            // covers everything.
            if (!HasPayPeriod || Quantity <= 0 || DurationUnit == TimeTypes.Type.Always) return 1;
            int lPayPeriodMonths = PayPeriodMonths ?? 1;
            // A stored pay period of 0 is treated as one month, which avoids dividing by zero
            // below.
            if (lPayPeriodMonths == 0) lPayPeriodMonths = 1;
            // Month/year duration and a month based pay period: count the calendar months directly.
            if (lPayPeriodMonths > 0 && (DurationUnit == TimeTypes.Type.Months || DurationUnit == TimeTypes.Type.Years))
            {
                int lDurationMonths = DurationUnit == TimeTypes.Type.Years ? Quantity * 12 : Quantity;
                return Math.Max(1, (int)Math.Round((double)lDurationMonths / lPayPeriodMonths));
            }
            // Day/week durations and pro rata periods (negative) measured in days: still calendar based
            DateTime lDurationStart = new DateTime(2000, 1, 1);
            int lDurationDays;
            switch (DurationUnit)
            {
                // For a weekly pay period with a month duration the default branch is used.
                // Example: 3 months from 1 January 2000 is 91 days; a -2 pay period is 14 days; 91
                // / 14 = 6.5, which rounds to 6.
                case TimeTypes.Type.Days:
                    lDurationDays = Quantity;
                    break;
                case TimeTypes.Type.Weeks:
                    lDurationDays = Quantity * 7;
                    break;
                case TimeTypes.Type.Years:
                    lDurationDays = (int)(lDurationStart.AddYears(Quantity) - lDurationStart).TotalDays;
                    break;
                default:
                    lDurationDays = (int)(lDurationStart.AddMonths(Quantity) - lDurationStart).TotalDays;
                    break;
            }
            // A negative pay period stands for that many weeks, so -4 gives 28 days. A positive
            // one is the length in days of that many months counted from the reference date.
            int lPeriodDays = lPayPeriodMonths < 0
                ? Math.Abs(lPayPeriodMonths) * 7
                : (int)(lDurationStart.AddMonths(lPayPeriodMonths) - lDurationStart).TotalDays;
            // Guards the division against a period with no length.
            if (lPeriodDays <= 0) return 1;
            return Math.Max(1, (int)Math.Round((double)lDurationDays / lPeriodDays));
        }

        /// <summary>
        /// Prepaid (direct debit/card, incasso) total scope: same calculation as the pay period loop,
        /// 1x a monthly pay period spans the duration, 4x a weekly pay period one month. Falls back to
        /// the declared duration when no pay period calculation is where.
        /// </summary>
        public DateTime? CalculatePrepaidEndDate(DateTime aStartDate, int aOwnerId)
        {
            // Only when there is no fixed end date, the subscription has a pay period and the
            // duration is not endless does the pay-period end date apply.
            if (!FixedEndDate.HasValue && HasPayPeriod && DurationUnit != TimeTypes.Type.Always)
            {
                DateTime? lByPayPeriod = CalculateAutoEndDate(aStartDate);
                // CalculateAutoEndDate returns null when the result would fall before the start
                // date, and then the general end date is used instead.
                if (lByPayPeriod.HasValue) return lByPayPeriod;
            }
            return CalculateEndDate(aStartDate, aOwnerId);
        }

        // aStatusId = Member's status
        public decimal GetAmountByStatus(int aStatusId, bool aForPayPeriod)
        {
            // Status 0 means no discount, so no database lookup is made. Math.Round to 2 decimals
            // uses banker's rounding.
            if (aStatusId == 0)
            {
                return Math.Round(aForPayPeriod ? DefaultCostTotal : get_Amount(), 2);
            }
            else
            {
                DataLayer.DLMember.STSUBSTATUSDataTable lData = new DataLayer.DLMember.STSUBSTATUSDataTable();
                using (var ta = TableAdapters.SubStatusTableAdapter)
                {
                    ta.FillBySubStatus(lData, mId, aStatusId);
                    // A status without a discount row is passed on as null, and the overload below
                    // then uses the undiscounted amount.
                    return GetAmountByStatus(lData.Rows.Count == 0 ? null : (DataLayer.DLMember.STSUBSTATUSRow)lData.Rows[0], aForPayPeriod);
                }
            }
        }

        /// <summary>
        /// Applies one discount row either to one pay-period payment (aForPayPeriod) or to the full
        /// amount over the duration from get_Amount.
        /// </summary>
        public decimal GetAmountByStatus(DataLayer.DLMember.STSUBSTATUSRow aDiscount, bool aForPayPeriod)
        {
            if (aDiscount == null)
            {
                return ConnectedUser.RoundMoneyNoRule(aForPayPeriod ? DefaultCostTotal : get_Amount());
            }
            if (aForPayPeriod)
            {
                // In the pay-period case a stored amount is used even when it is 0, and this
                // result is not rounded.
                if (!aDiscount.Isreduction_amountNull()) return DefaultCostTotal - aDiscount.reduction_amount;
                else if (!aDiscount.Isreduction_percNull()) return ConnectedUser.RoundMoneyNoRule(DefaultCostTotal - (DefaultCostTotal / 100 * aDiscount.reduction_perc));
            }
            else
            {
                // In the full-duration case an amount of 0 is skipped, so a zero amount with a
                // percentage falls through to the percentage. Example: amount 360 with 10 % gives
                // 324.
                if (!aDiscount.Isreduction_amountNull() && aDiscount.reduction_amount != 0.0M) return ConnectedUser.RoundMoneyNoRule(get_Amount() - aDiscount.reduction_amount);
                else if (!aDiscount.Isreduction_percNull()) return ConnectedUser.RoundMoneyNoRule(get_Amount() - (get_Amount() / 100 * aDiscount.reduction_perc));
            }
            // A discount row with neither amount nor percentage (or in the pay-period case, no
            // amount and no percentage) ends here with 0.
            return 0.0M;
        }

        public TimeTypes.Type ContractDurationUnit
        {
            get
            {
                // A null unit reads as months, which is also the default branch in
                // AddContractDuration and in the translation key.
                if (!mRow.Iscontract_duration_unitNull()) return (TimeTypes.Type)mRow.contract_duration_unit; else return TimeTypes.Type.Months;
            }
            set { mRow.contract_duration_unit = (int)value; }
        }

        public int? ContractDurationQuantity
        {
            // A null column reads as 0, so AddContractDuration receives 0 and returns the date
            // unchanged.
            get { return (mRow.Iscontract_quantityNull() ? 0 : mRow.contract_quantity); }
            set
            {
                if (value.HasValue) mRow.contract_quantity = value.Value;
                else mRow.Setcontract_quantityNull();
            }
        }

        // Adds the contract's own duration (days/weeks/months/years) to a date, without any pro-rata.
        public DateTime AddContractDuration(DateTime aDate)
        {
            // Example: a 6-month contract from 15 March gives 15 September; 2 weeks from 15 March
            // gives 29 March.
            if (!ContractDurationQuantity.HasValue) return aDate;
            int lQuantity = ContractDurationQuantity.Value;
            switch (ContractDurationUnit)
            {
                case TimeTypes.Type.Days: return aDate.AddDays(lQuantity);
                case TimeTypes.Type.Weeks: return aDate.AddDays(lQuantity * 7);
                case TimeTypes.Type.Years: return aDate.AddYears(lQuantity);
                default: return aDate.AddMonths(lQuantity);
            }
        }

        /// <summary>
        /// Contract end date: start date + contract duration (+ pro rata, same rules as CalculateEndDate).
        /// With pro rata the contract duration counts from the start of the next pay period:
        /// the next Monday for weekly pay periods, the first of the next month otherwise.
        /// </summary>
        public DateTime CalculateContractEndDate(DateTime aStartDate)
        {
            if (!ContractDurationQuantity.HasValue) return aStartDate;
            // Without pro rata, or when pro rata gives no remaining days (for example a weekly pay
            // period starting on a Monday, or a start on the 1st with a month period), the
            // contract is simply start plus duration.
            if (!ProRata || CalculateProRataDays(aStartDate) == 0) return AddContractDuration(aStartDate);

            DateTime lExtend;
            if (HasPayPeriod && PayPeriodMonths < 0)
            {
                // Next Monday after the start day
                int lPayEnd = ((int)DayOfWeek.Monday - (int)aStartDate.DayOfWeek + 7) % 7;
                // A Monday start gives 0. That is moved to the following Monday, so the contract
                // never counts from its own start day.
                if (lPayEnd == 0) lPayEnd = 7;
                lExtend = aStartDate.Date.AddDays(lPayEnd);
            }
            else
            {
                // Example: a start on 15 May with a 12-month contract counts from 1 June.
                lExtend = new DateTime(aStartDate.Year, aStartDate.Month, 1).AddMonths(1);  // start of next month
            }

            // The last day is one day before the anniversary of the period start. Continuing the
            // example, 1 June plus 12 months minus 1 day is 31 May of the following year.
            return AddContractDuration(lExtend).AddDays(-1);
        }

        // True when pro rata extends the contract end to the end of a pay period.
        public bool ContractEndIsLastDay(DateTime aStartDate)
        {
            // Uses the same condition as the pro rata branch of CalculateContractEndDate, so the
            // two always agree on when the end date is a period boundary.
            return ContractDurationQuantity.HasValue && ProRata && CalculateProRataDays(aStartDate) != 0;
        }

        public string ContractDurationUnitTranslationKey
        {
            get
            {
                // Singular only for exactly 1. A null or zero quantity gives the plural key.
                bool lSingular = ContractDurationQuantity.HasValue && ContractDurationQuantity.Value == 1;
                switch (ContractDurationUnit)
                {
                    case TimeTypes.Type.Days: return lSingular ? "lblDay" : "lblDays";
                    case TimeTypes.Type.Weeks: return lSingular ? "lblWeek" : "lblWeeks";
                    case TimeTypes.Type.Years: return lSingular ? "lblYear" : "lblYears";
                    // Any unit other than days, weeks or years uses the month keys, matching the
                    // default in ContractDurationUnit.
                    default: return lSingular ? "lblMonth" : "lblMonths";
                }
            }
        }

        // Amount of payments covered by a contract duration, 1 when no duration/pay period is set.
        public int GetNumberOfPaymentsForContract()
        {
            // HasContractPeriod tests the raw column; the quantity check excludes 0 and negative
            // contracts.
            if (!HasContractPeriod || !ContractDurationQuantity.HasValue || ContractDurationQuantity.Value <= 0) return 1;
            if (!HasPayPeriod) return 1;
            DateTime lStart = new DateTime(2000, 1, 1);
            // The contract length is measured from 1 January 2000. Example: 12 months is 366 days,
            // because 2000 is a leap year.
            int lDurationDays = (int)(AddContractDuration(lStart) - lStart).TotalDays;
            // A -4 pay period is 28 days, so 366 / 28 = 13.07 rounds to 13 payments. A monthly
            // period is 31 days (January 2000), so 366 / 31 = 11.8 rounds to 12.
            int lPeriodDays = PayPeriodMonths.Value < 0
                ? Math.Abs(PayPeriodMonths.Value) * 7
                : (int)(lStart.AddMonths(PayPeriodMonths.Value) - lStart).TotalDays;
            // Guards the division. A pay period of 0 months gives 0 days and is treated as one
            // payment.
            if (lPeriodDays <= 0) return 1;
            return Math.Max(1, (int)Math.Round((double)lDurationDays / lPeriodDays));
        }

        public string ContractHtmlId
        {
            get
            {
                if (!mRow.Iscontract_htmlNull()) return mRow.contract_html;
                else return string.Empty;
            }
            set { mRow.contract_html = value; }
        }

        public bool ProRata
        {
            get
            {
                // A null flag reads as false.
                if (mRow.Ispro_rataNull())
                    return false;
                else
                    return ProRataMonths >= 0 && mRow.pro_rata;
            }
            set { mRow.pro_rata = value; }
        }

        public int ProRataMonths
        {
            get { return mRow.pro_rata_months; }
            set { mRow.pro_rata_months = value; }
        }

        public bool OpenGate
        {
            get { return mRow.open_gate_1; }
            set { mRow.open_gate_1 = value; }
        }

        public bool Revenue
        {
            get { return mRow.revenue; }
            set { mRow.revenue = value; }
        }

        public int? PayPeriodMonths
        {
            // A null column reads as 1 (monthly), so HasPayPeriod, not this value, tells whether a
            // pay period is set. Negative values count weeks throughout this class, for example -4
            // is four weeks.
            get { return (mRow.Ispay_period_monthsNull() ? 1 : mRow.pay_period_months); }
            set
            {
                if (value.HasValue) mRow.pay_period_months = value.Value;
                else mRow.Setpay_period_monthsNull();
            }
        }

        /// <summary>
        /// Number of days that need to pass in order for member to do another suspend
        /// </summary>
        public int SuspendMin
        {
            get
            {
                // A stored 0 reads as 1 day.
                if (mRow.suspend_min != 0) return mRow.suspend_min;
                else return 1;
            }
            set { mRow.suspend_min = value; }
        }

        public int? VisitValidMinutes
        {
            get
            {
                if (!mRow.Isvisit_valid_minutesNull()) return mRow.visit_valid_minutes; else return null;
            }
            set { mRow.visit_valid_minutes = value.Value; }
        }

        /// <summary>
        /// Maximum number of days that a suspension can last
        /// </summary>
        public int? SuspendMax
        {
            get
            {
                if (!mRow.Issuspend_maxNull()) return mRow.suspend_max; else return null;
            }
            set
            {
                if (value.HasValue) mRow.suspend_max = value.Value;
                else mRow.Setsuspend_maxNull();
            }
        }

        public SuspendProcessType SuspendType
        {
            get { return (SuspendProcessType)mRow.suspend_type; }
            set { mRow.suspend_type = (int)value; }
        }

        public bool MemberStop
        {
            get { return !mRow.Ismember_stopNull() && mRow.member_stop; }
            set { mRow.member_stop = value; }
        }

        public bool MemberSuspend
        {
            get { return !mRow.Ismember_suspendNull() && mRow.member_suspend; }
            set { mRow.member_suspend = value; }
        }

        /// <summary>
        /// Maximum number of  suspensions in a period
        /// </summary>
        public int SuspendMaxQuantity
        {
            get
            {
                if (!mRow.Issuspend_max_quantityNull()) return mRow.suspend_max_quantity; else return 0;
            }
            set { mRow.suspend_max_quantity = value; }
        }

        /// <summary>
        /// Period in which suspend validation is checked
        /// </summary>
        public int SuspendMaxLimitedQuantity
        {
            get
            {
                if (!mRow.Issuspend_max_limited_quantityNull()) return mRow.suspend_max_limited_quantity; else return 0;
            }
            set { mRow.suspend_max_limited_quantity = value; }
        }

        /// <summary>
        /// Number of days in which only X number of suspends are allowed
        /// </summary>
        public TimeTypes.Type SuspendMaxLimitedDurationUnit
        {
            get
            {
                // The unit is converted from the stored value on each read. A null column reads as
                // Always, meaning the suspend count is not limited to a period.
                if (!mRow.Issuspend_max_duration_unitNull()) return (TimeTypes.Type)Convert.ToInt32(mRow.suspend_max_duration_unit); else return TimeTypes.Type.Always;
            }
            set { mRow.suspend_max_duration_unit = (int)value; }
        }

        public int SuspendMaxDays
        {
            get
            {
                if (!mRow.Issuspend_max_daysNull()) return mRow.suspend_max_days; else return 0;
            }
            set { mRow.suspend_max_days = value; }
        }

        public bool HideStartDateWebshop
        {
            get
            {
                // The webshop hides its start date picker when the start date is fixed, or when
                // the global parameter is set to "0".
                if (FixedStartDate.HasValue || GetParameterValue("webshop_show_startdate", 0) == "0")
                    return true;
                else
                    return false;
            }
        }

        public DateTime? FixedStartDate
        {
            get
            {
                // Fixed dates are either full dates (year after 2020) or recurring month/day
                // values, which are placed in the current or an adjacent year relative to today.
                if (mRow.Isfixed_startdateNull()) return null;
                // Dates stored with a real year are returned as they are, without the time part.
                if (FixedStartDateHasYear) return new DateTime(mRow.fixed_startdate.Year, mRow.fixed_startdate.Month, mRow.fixed_startdate.Day);
                // A recurring start is first placed in the current year.
                DateTime lLocalStart = new DateTime(Now.Year, mRow.fixed_startdate.Month, mRow.fixed_startdate.Day);
                // Determine whether the subscription spans New Year (and crosses the Jan 1st barrier)
                if (FixedEndDate != null)
                {
                    DateTime lEnd = new DateTime(Now.Year, mRow.fixed_enddate.Month, Math.Min(mRow.fixed_enddate.Day, DateTime.DaysInMonth(Now.Year, mRow.fixed_enddate.Month)));
                    DateTime lLocalEnd = new DateTime(Now.Year, FixedEndDate.Value.Month, Math.Min(FixedEndDate.Value.Day, DateTime.DaysInMonth(Now.Year, FixedEndDate.Value.Month)));

                    // This test is true when the period does not span New Year, that is when the
                    // end falls after the start within the same calendar year.
                    if (lEnd > lLocalStart)
                    {
                        // Start date is still in the past *or* less than 2 months on from today (i.e. only counting up to Feb 28th if today's date is Dec 31st, or just before/on New Year)
                        if ((lLocalEnd < DateTime.Today.AddMonths(1) && lLocalEnd.Subtract(lLocalStart).TotalDays > 60) || lLocalEnd < DateTime.Today)
                        {
                            lLocalStart = lLocalStart.AddYears(1);
                        }
                    }
                }
                else if (lLocalStart.AddMonths(1) < DateTime.Today)
                    lLocalStart = new DateTime(Now.Year + 1, mRow.fixed_startdate.Month, mRow.fixed_startdate.Day);
                // Keeps the start before the resolved end. Example: start 1 September, end 30
                // June, read on 10 March: the end resolves to 30 June this year, so the start
                // moves back to 1 September of last year.
                if (FixedEndDate != null && lLocalStart > FixedEndDate.Value) lLocalStart = lLocalStart.AddYears(-1);
                return lLocalStart;
            }
            set
            {
                if (value.HasValue) mRow.fixed_startdate = Convert.ToDateTime(value); else mRow.Setfixed_startdateNull();
            }
        }
        public bool FixedStartDateHasYear
        {
            // A year after 2020 marks a full date. Earlier years mean that only the month and day
            // are meaningful.
            get { return !mRow.Isfixed_startdateNull() ? (mRow.fixed_startdate.Year > 2020) : false; }
        }
        public DateTime? FixedEndDate
        {
            get
            {
                if (mRow.Isfixed_enddateNull())
                {
                    return null;
                }
                else
                {
                    if (FixedEndDateHasYear) return new DateTime(mRow.fixed_enddate.Year, mRow.fixed_enddate.Month, mRow.fixed_enddate.Day);
                    // A recurring end is placed in the current year, with the day clamped to the
                    // month length; for example 29 February becomes 28 February in a non-leap
                    // year.
                    DateTime lLocalEnd = new DateTime(Now.Year, mRow.fixed_enddate.Month, Math.Min(mRow.fixed_enddate.Day, DateTime.DaysInMonth(Now.Year, mRow.fixed_enddate.Month)));
                    // An end already passed this year moves to next year, so a recurring end date
                    // always reads as today or later.
                    if (lLocalEnd < DateTime.Today) lLocalEnd = lLocalEnd.AddYears(1);
                    return lLocalEnd;
                }
            }
            set
            {
                if (value.HasValue) mRow.fixed_enddate = Convert.ToDateTime(value); else mRow.Setfixed_enddateNull();
            }
        }
        public bool FixedEndDateHasYear
        {
            get { return !mRow.Isfixed_enddateNull() ? (mRow.fixed_enddate.Year > 2020) : false; }
        }

        public MaxCheckInType Max1CheckInPerDay
        {
            // The getter casts the raw column. The setter stores only 0, 1 or 2.
            get { return (MaxCheckInType)mRow.checkin_negative_2nd_time; }
            set
            {
                if (value == MaxCheckInType.CheckinNegative2ndTime) mRow.checkin_negative_2nd_time = 1;
                else if (value == MaxCheckInType.UniqueCheckin) mRow.checkin_negative_2nd_time = 2;
                else mRow.checkin_negative_2nd_time = 0;
            }
        }

        public DataLayer.DLMember.STSUBOPTIONDataTable Options
        {
            get
            {
                // Loaded once for owner 0 and then cached until SetOptions clears the cache or the
                // setter replaces it.
                if (mOptions == null)
                {
                    using (var ta = TableAdapters.SubOptionTableAdapter)
                    {
                        mOptions = ta.GetData(mId, 0);
                    }
                }
                return mOptions;
            }
            set
            {
                // The "before" state is read fresh from the database rather than from the cached
                // table, because the table being assigned may be that same cached instance,
                // already edited.
                var lBefore = OptionStates(LoadOptionsFromDb(), DataRowVersion.Current);
                mOptions = value;
                using (var ta = TableAdapters.SubOptionTableAdapter)
                {
                    // The adapter inserts, updates or deletes according to each row's state.
                    ta.Update(mOptions);
                    // The database is read again after the save, so the log compares the stored
                    // states on both sides.
                    LogChildChanges("option", lBefore, OptionStates(LoadOptionsFromDb(), DataRowVersion.Current));
                }
            }
        }

        /// <summary>
        /// Optionele vetgedrukte upsellingspunten
        /// </summary>
        public List<SubscriptionOption> get_OptionList(int aOwnerId)
        {
            var lList = new List<SubscriptionOption>();
            foreach (var row in Options)
            {
                // Rows with owner 0 apply to every club and are always included, together with the
                // rows of the requested club.
                if (row.owner_id == 0 || row.owner_id == aOwnerId)
                {
                    var lOption = new SubscriptionOption(ConnectedUser, row);
                    lList.Add(lOption);
                }
            }
            return lList;
        }

        /// <summary>
        /// Option rows maintainable within a club context. Plan-level (all clubs) rows are
        /// only shown where they exist; they are always kept on save and never edited there.
        /// </summary>
        public List<SubscriptionOption> get_MaintainOptionList(int aOwnerId)
        {
            // Inside one club, the maintenance list is the same as the club's own option list.
            if (aOwnerId != 0) return get_OptionList(aOwnerId);
            // all clubs context: the option maintenance is per club, plan-level rows are shown per club
            var lList = new List<SubscriptionOption>();
            // With owner 0 every option row of every club is returned, not only the ones with
            // owner 0.
            foreach (var row in Options) lList.Add(new SubscriptionOption(ConnectedUser, row));
            return lList;
        }

        public bool IsOptionMaintainable(int aRowOwnerId, int aOwnerId)
        {
            // Example: in club 5, rows of club 5 can be edited; rows of club 7 cannot; rows with
            // owner 0 can be edited only when the installation has a single club. With owner 0
            // every row can be edited.
            return aOwnerId == 0 || aRowOwnerId == aOwnerId || (aRowOwnerId == 0 && ConnectedUser.IsSingleClub);
        }

        /// <summary>
        /// Replaces the editable option rows with the given list. Items with a positive SequenceNo
        /// update the matching existing row, other items become new rows for aOwnerId, and editable
        /// rows that are not listed are deleted.
        /// </summary>
        public void SetOptions(int aOwnerId, IEnumerable<(int SequenceNo, int OptionId, decimal? Percentage, decimal? Amount, bool Exclusive, decimal? Vat, bool WebVisible)> aOptions, string aEmployee = null)
        {
            // fresh read, other users may have added or removed options since the tab was loaded
            using (var ta = TableAdapters.SubOptionTableAdapter)
            {
                var lData = ta.GetData(mId, 0);
                var lBefore = OptionStates(lData, DataRowVersion.Current);
                var lKept = new HashSet<int>();
                // A null list is treated as empty, which deletes every editable row.
                foreach (var lRowData in aOptions ?? Enumerable.Empty<(int, int, decimal?, decimal?, bool, decimal?, bool)>())
                {
                    DataLayer.DLMember.STSUBOPTIONRow lRow;
                    // A positive sequence number refers to an existing row. An item whose number
                    // is no longer in the database is skipped, not recreated.
                    if (lRowData.SequenceNo > 0)
                    {
                        lRow = lData.FindBysequence_no(lRowData.SequenceNo);
                        // rows of another club are left untouched
                        if (lRow == null || !IsOptionMaintainable(lRow.owner_id, aOwnerId)) continue;
                        // Only rows that are found and editable are marked as kept; that set is
                        // what protects them from the delete pass below.
                        lKept.Add(lRow.sequence_no);
                    }
                    else
                    {
                        // New rows belong to the club of the current context; with owner 0 they
                        // apply to every club.
                        lRow = lData.NewSTSUBOPTIONRow();
                        lRow.sub_id = mId;
                        lRow.owner_id = aOwnerId;
                    }
                    lRow.option_id = lRowData.OptionId;
                    if (lRowData.Percentage.HasValue) lRow.perc = lRowData.Percentage.Value; else lRow.SetpercNull();
                    if (lRowData.Amount.HasValue) lRow.amount = lRowData.Amount.Value; else lRow.SetamountNull();
                    // vat only holds a manual override, empty falls back to the standard vat
                    if (lRowData.Vat.HasValue) lRow.vat = lRowData.Vat.Value; else lRow.SetvatNull();
                    lRow.exclusive = lRowData.Exclusive;
                    lRow.web_visible = lRowData.WebVisible;
                    // Only new rows are detached at this point. Existing rows are already in
                    // lData, and adding them a second time would fail.
                    if (lRow.RowState == DataRowState.Detached) lData.AddSTSUBOPTIONRow(lRow);
                }
                // Deletes rows that were loaded, not listed and editable. Rows just added are
                // skipped by their Added state. The list is built first so that rows are not
                // deleted while they are being enumerated.
                foreach (var lRow in lData.Rows.Cast<DataRow>().Where(r => r.RowState != DataRowState.Added && !lKept.Contains((int)r["sequence_no"]) && IsOptionMaintainable((int)r["owner_id"], aOwnerId)).ToList())
                {
                    lRow.Delete();
                }
                // One Update call writes all inserts, updates and deletes of this call.
                ta.Update(lData);
                // Clears the cache so the next read of Options loads the saved rows.
                mOptions = null;
                // lData now reflects the saved state, so it serves as the "after" side without
                // another query.
                LogChildChanges("option", lBefore, OptionStates(lData, DataRowVersion.Current), aEmployee);
            }
        }

        /// <summary>
        /// Returns the option's own VAT override when one is set. Otherwise, or when the option is
        /// not linked for this club, it returns Vat1, or 0 when Vat1 is null.
        /// </summary>
        public decimal get_GetOptionVat(int aOptionId, int aOwnerId)
        {
            foreach (var l in get_OptionList(aOwnerId))
            {
                if (l.OptionId == aOptionId)
                {
                    return l.HasVat ? l.Vat : Vat1.GetValueOrDefault();
                }
            }
            return Vat1.GetValueOrDefault();
        }

        public void RemoveAllClubs()
        {
            // The "before" state is read from the database, not from the Clubs cache, so the log
            // reflects what was actually stored.
            var lBefore = ClubStates(LoadClubsFromDb());
            using (var conn = ConnectedUser.GetConnection())
            {
                DataLayer.DLSubscriptionOwners.DeleteBySubId(conn, mId);
            }

            // After the delete, every previous club is logged as removed.
            LogChildChanges("club", lBefore, Enumerable.Empty<ChildState>());
            // Clubs rebuilds from ConnectedUser.SubscriptionClubs, so a caller that needs the new
            // rows also resets that list, as Copy does.
            _clubs = null;
        }
        public void AddClub(int aOwnerId, bool aSales, bool aCheckIn)
        {
            using (var ta = TableAdapters.SubOwnerTableAdapter)
            {
                // The adapter takes check-in before sales, which is the reverse of this method's
                // parameter order.
                ta.Insert(mId, aOwnerId, aCheckIn, aSales);
                WriteHistory(null, "club", string.Empty, ClubName(aOwnerId));
                _clubs = null;
            }
        }

        public void SetClubs(IEnumerable<(int OwnerId, bool Sales, bool CheckIn)> aClubs, string aEmployee = null)
        {
            // The input is copied to a list once, because it is used both for inserts and for the
            // "after" log. A null input removes all clubs.
            var lList = (aClubs ?? Enumerable.Empty<(int, bool, bool)>()).ToList();
            var lBefore = ClubStates(LoadClubsFromDb());
            using (var ta = TableAdapters.SubOwnerTableAdapter)
            using (var conn = ConnectedUser.GetConnection())
            {
                // Replaces everything: all club rows are deleted, then the listed ones are
                // inserted.
                DataLayer.DLSubscriptionOwners.DeleteBySubId(conn, mId);
                foreach (var l in lList)
                {
                    ta.Insert(mId, l.OwnerId, l.CheckIn, l.Sales);
                }
                _clubs = null;
                // The "after" side is built from the input instead of being read back, with the
                // flags written as "1" or "0" to match ClubStates.
                var lAfter = lList.Select(c => new ChildState(c.OwnerId.ToString(), ClubName(c.OwnerId), new Dictionary<string, string> { ["sales"] = c.Sales ? "1" : "0", ["checkin"] = c.CheckIn ? "1" : "0" }));
                LogChildChanges("club", lBefore, lAfter, aEmployee);
            }
        }

        public DataLayer.DLMember.STSUBOWNERDataTable Clubs
        {
            get
            {
                // Double-checked locking: the null test is repeated inside the lock so that two
                // threads do not both fill the table.
                if (_clubs == null)
                {
                    lock (_clubsLock)
                    {
                        if (_clubs == null)
                        {
                            _clubs = new DataLayer.DLMember.STSUBOWNERDataTable();
                            // Builds from the shared club list on ConnectedUser, keeping only this
                            // subscription's rows and copying each through its ItemArray.
                            foreach (var l in ConnectedUser.SubscriptionClubs)
                            {
                                if (l.sub_id == Id)
                                {
                                    var row = _clubs.NewSTSUBOWNERRow();
                                    row.ItemArray = l.ItemArray;
                                    _clubs.AddSTSUBOWNERRow(row);
                                }
                            }
                            // Mark as unchanged to avoid triggering Update to the database
                            _clubs.AcceptChanges();
                        }
                    }
                }
                // An empty table means no club restriction; see get_HasClubAccessSales.
                return _clubs;
            }
        }

        /// <summary>
        /// Subscription can be sold at a specific aOwnerId
        /// </summary>
        public bool get_HasClubAccessSales(int aOwnerId)
        {
            // Owner 0 (no club context) can always sell.
            if (aOwnerId == 0) return true;
            // A subscription with no club rows can be sold at every club.
            if (Clubs.Rows.Count == 0) return true;
            // With club rows present, a club without a row cannot sell; a club with a row uses its
            // sales flag.
            return (Clubs.FindBysub_idowner_id(Id, aOwnerId) == null ? false : Clubs.FindBysub_idowner_id(Id, aOwnerId).sales);
        }

        public bool get_HasClubAccessCheckIn(int aOwnerId)
        {
            if (aOwnerId == 0) return true;
            // Same rules as for sales, but any exception while reading the club rows allows the
            // check-in.
            try
            {
                if (Clubs.Rows.Count == 0) return true;
            }
            catch
            {
                return true;
            }
            return (Clubs.FindBysub_idowner_id(Id, aOwnerId) == null ? false : Clubs.FindBysub_idowner_id(Id, aOwnerId).checkin);
        }

        public bool HasMandatoryCost(int costnbr)
        {
            // Only slots 1 to 3 exist. Any other number is false, and a slot counts only when it
            // holds an id greater than 0.
            return costnbr == 1 ? HasMandatoryCost1 : costnbr == 2 ? HasMandatoryCost2 : costnbr == 3 ? HasMandatoryCost3 : false;
        }
        public bool HasMandatoryCost1 { get { return !mRow.Ismandatory_sub_id1Null() && mRow.mandatory_sub_id1 > 0; } }
        public bool HasMandatoryCost2 { get { return !mRow.Ismandatory_sub_id2Null() && mRow.mandatory_sub_id2 > 0; } }
        public bool HasMandatoryCost3 { get { return !mRow.Ismandatory_sub_id3Null() && mRow.mandatory_sub_id3 > 0; } }

        public int? MandatoryCost(int costnbr)
        {
            // Returns the raw slot value, including 0, which HasMandatoryCost would report as not
            // set.
            return costnbr == 1 ? MandatoryCost1 : costnbr == 2 ? MandatoryCost2 : costnbr == 3 ? MandatoryCost3 : null;
        }
        public int? MandatoryCost1
        {
            get
            {
                if (!mRow.Ismandatory_sub_id1Null()) return mRow.mandatory_sub_id1; else return null;
            }
            set
            {
                if (value.HasValue) mRow.mandatory_sub_id1 = value.Value;
                else mRow.Setmandatory_sub_id1Null();
            }
        }
        public int? MandatoryCost2
        {
            get
            {
                if (!mRow.Ismandatory_sub_id2Null()) return mRow.mandatory_sub_id2; else return null;
            }
            set
            {
                if (value.HasValue) mRow.mandatory_sub_id2 = value.Value;
                else mRow.Setmandatory_sub_id2Null();
            }
        }

        public int? MandatoryCost3
        {
            get
            {
                if (!mRow.Ismandatory_sub_id3Null()) return mRow.mandatory_sub_id3; else return null;
            }
            set
            {
                if (value.HasValue) mRow.mandatory_sub_id3 = value.Value;
                else mRow.Setmandatory_sub_id3Null();
            }
        }


        // Discount subscription
        public DataLayer.DLMember.STSUBSTATUSDataTable Statusses
        {
            get
            {
                // Loaded once and cached until the setter replaces it.
                if (mStatusses == null)
                {
                    using (var ta = TableAdapters.SubStatusTableAdapter)
                    {
                        mStatusses = ta.GetDataById(mId);
                    }
                }
                return mStatusses;
            }
            set
            {
                // The "before" state comes from, in order: the table's original row versions when
                // HasOriginalRows holds for it; the snapshot left by DeleteSubStatus; or a fresh
                // database read.
                var lBefore = HasOriginalRows(value) ? StatusStates(value, DataRowVersion.Original) : (_statussesBeforeReset ?? StatusStates(LoadStatussesFromDb(), DataRowVersion.Current));
                // The snapshot is cleared so it is used for only one save.
                _statussesBeforeReset = null;
                mStatusses = value;
                using (var ta = TableAdapters.SubStatusTableAdapter)
                {
                    // Saves the table according to each row's state. The logged "after" side is
                    // the current version of those rows.
                    ta.Update(mStatusses);
                    LogChildChanges("status", lBefore, StatusStates(mStatusses, DataRowVersion.Current));
                }
            }
        }

        /// <summary>
        /// Not cached: every call runs a query. Copy and ActionCodeValid call it repeatedly.
        /// </summary>
        public DataLayer.DLMember.STSUBACTIONDataTable get_Actions(int aOwnerId = 0)
        {
            using (var ta = TableAdapters.SubActionTableAdapter)
            {
                return ta.GetDataBySubId(mId, aOwnerId);
            }
        }

        public void set_Actions(int aOwnerId, DataLayer.DLMember.STSUBACTIONDataTable value)
        {
            // The "before" state is chosen in the same order as in the Statusses setter, using the
            // snapshot from DeleteSubActionsBySubscriptionAndOwnerId.
            var lBefore = HasOriginalRows(value) ? ActionStates(value, DataRowVersion.Original) : (_actionsBeforeReset ?? ActionStates(get_Actions(aOwnerId), DataRowVersion.Current));
            _actionsBeforeReset = null;
            mActions = value;
            using (var ta = TableAdapters.SubActionTableAdapter)
            {
                ta.Update(mActions);
                LogChildChanges("action", lBefore, ActionStates(mActions, DataRowVersion.Current));
            }
        }

        #region Children change logging

        private List<ChildState> OptionStates(DataTable aTable, DataRowVersion aVersion)
        {
            // Each option row is described by option_id and owner_id, named through OptionName,
            // together with its perc, amount, exclusive, vat and web_visible values.
            return ChildStates(aTable, aVersion, new[] { "option_id", "owner_id" }, (r, v) => OptionName(Cell(r, "option_id", v), Cell(r, "owner_id", v)), "perc", "amount", "exclusive", "vat", "web_visible");
        }

        private List<ChildState> StatusStates(DataTable aTable, DataRowVersion aVersion)
        {
            // Discount rows are described by status_id and named through StatusName, together with
            // the reduction percentage and amount.
            return ChildStates(aTable, aVersion, new[] { "status_id" }, (r, v) => StatusName(Cell(r, "status_id", v)), "reduction_perc", "reduction_amount");
        }

        private List<ChildState> ActionStates(DataTable aTable, DataRowVersion aVersion)
        {
            return ChildStates(aTable, aVersion, new[] { "action_id", "owner_id" }, (r, v) => ActionName(Cell(r, "action_id", v), Cell(r, "owner_id", v)));
        }

        private List<ChildState> ClubStates(DataTable aTable)
        {
            // Club rows always use their current version. SetClubs builds its "after" side with
            // the same sales and checkin keys so the two sides line up.
            return ChildStates(aTable, DataRowVersion.Current, new[] { "owner_id" }, (r, v) => ClubName(Cell(r, "owner_id", v)), "sales", "checkin");
        }

        private List<ChildState> AccessStates(DataTable aTable)
        {
            // Access rows have no tracked values, so only additions and removals of displays show
            // in the log.
            return ChildStates(aTable, DataRowVersion.Current, new[] { "display_id" }, (r, v) => DisplayName(Cell(r, "display_id", v)));
        }

        private DataLayer.DLMember.STSUBOPTIONDataTable LoadOptionsFromDb()
        {
            using (var ta = TableAdapters.SubOptionTableAdapter)
            {
                return ta.GetData(mId, 0);
            }
        }

        private DataLayer.DLMember.STSUBSTATUSDataTable LoadStatussesFromDb()
        {
            using (var ta = TableAdapters.SubStatusTableAdapter)
            {
                return ta.GetDataById(mId);
            }
        }

        /// <summary>
        /// Reads straight from the database, unlike Clubs, which copies from the shared list on
        /// ConnectedUser.
        /// </summary>
        private DataLayer.DLMember.STSUBOWNERDataTable LoadClubsFromDb()
        {
            var lResult = new DataLayer.DLMember.STSUBOWNERDataTable();
            using (var ta = TableAdapters.SubOwnerTableAdapter)
            {
                ta.FillBySubId(lResult, mId);
                return lResult;
            }
        }

        private DataLayer.DLMember.STSUBACCESSDataTable LoadAccessesFromDb()
        {
            var lResult = new DataLayer.DLMember.STSUBACCESSDataTable();
            using (var ta = TableAdapters.SubAccessTableAdapter)
            {
                ta.FillBySubId(lResult, mId);
                return lResult;
            }
        }

        private void LogChildChanges(string aKind, IEnumerable<ChildState> aBefore, IEnumerable<ChildState> aAfter, string aEmployee = null)
        {
            // Hands the comparison to the shared base routine and writes every change it reports
            // as one history line under the given employee.
            BusinessObject.LogChildChanges(aKind, aBefore, aAfter, (lType, lOld, lNew) =>
            {
                WriteHistory(aEmployee, lType, lOld, lNew);
            });
        }

        #endregion

        #endregion

        #region methods

        public bool ActionCodeLinked(ClubAction aAction)
        {
            // Checks the action rows loaded with the default owner 0.
            foreach (DataLayer.DLMember.STSUBACTIONRow lAction in get_Actions())
            {
                if (lAction.action_id == aAction.Id)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Checks run in a fixed order: single use by this member, overall use limit, the birthday
        /// rule at Now, then the all-subscriptions flag, and finally a link to this subscription.
        /// </summary>
        public bool ActionCodeValid(ClubAction aAction, int memberId)
        {
            if (aAction.SingleUse)
            {
                if (aAction.IsUsedByMember(memberId))
                {
                    return false;
                }
            }
            if (aAction.MaxUsesReached())
            {
                return false;
            }
            if (!aAction.IsValidForMemberBirthday(memberId, Now))
            {
                return false;
            }
            // An action valid for all subscriptions needs no link row.
            if (aAction.ValidAllSubscriptions)
            {
                return true;
            }
            foreach (DataLayer.DLMember.STSUBACTIONRow lAction in get_Actions())
            {
                if (lAction.action_id == aAction.Id)
                    return true;
            }
            return false;
        }

        public bool Delete(string aDeletedBy = null)
        {
            // A subscription that is in use (a mandatory parent, or sold to members) is not
            // deleted, and the method returns false.
            if (IsUsed) return false;

            // The description is captured before the row is deleted, because the history entry
            // needs it afterwards.
            string lDescription = Description;
            // Options and discounts are deleted before the subscription row itself.
            DeleteSubOptionAndStatus();
            using (var conn = ConnectedUser.GetConnection())
            {
                DataLayer.DLSubscriptions.DeleteSub(conn, Id);
            }
            WriteHistory(aDeletedBy, Translate("btnRemove"), lDescription, string.Empty);
            // Clears the cached subscription list so the deleted row no longer shows.
            NotifyChanged();
            return true;
        }

        public void DeleteSubOptionAndStatus()
        {
            using (var conn = ConnectedUser.GetConnection())
            {
                // Options are deleted without a change-log entry. Discounts are snapshotted by
                // DeleteSubStatus.
                DataLayer.DLSubscriptionOptions.DeleteBySubId(conn, Id);
            }

            DeleteSubStatus();
        }

        public void DeleteSubStatus()
        {
            // Remember the discounts for the change log before wiping them
            _statussesBeforeReset = StatusStates(LoadStatussesFromDb(), DataRowVersion.Current);
            using (var conn = ConnectedUser.GetConnection())
            {
                DataLayer.DLSubscriptionStatuses.DeleteBySubId(conn, Id);
            }
        }

        public void DeleteSubActions(int aActionId, int aOrignalOwnerId)
        {
            using (var ta = TableAdapters.SubActionTableAdapter)
            {
                // Removes a single link identified by action, subscription and owner, and logs it
                // as removed.
                ta.Delete(aActionId, Id, aOrignalOwnerId);
                WriteHistory(null, "action", ActionName(aActionId.ToString(), aOrignalOwnerId.ToString()), string.Empty);
            }
        }

        public void DeleteSubActionsBySubscriptionAndOwnerId(int aOrignalOwnerId)
        {
            // The snapshot lets a later set_Actions log against the state before this bulk delete.
            _actionsBeforeReset = ActionStates(get_Actions(aOrignalOwnerId), DataRowVersion.Current);
            using (var conn = ConnectedUser.GetConnection())
            {
                DataLayer.DLSubscriptionActions.DeleteBySubIdAndOwnerId(conn, Id, aOrignalOwnerId);
            }
        }

        public bool IsUsed
        {
            get
            {
                using (var conn = ConnectedUser.GetConnection())
                {
                    // Subscription as Parent
                    if (Convert.ToInt32(DataLayer.DLSubscriptions.CountSubAsMandatory(conn, Id)) > 0) return true;
                }
                // Subscription sold to members
                using (var conn = ConnectedUser.GetConnection())
                {
                    // The second check looks for member subscriptions that use this id.
                    if (DataLayer.DLMemberSubscriptions.CountSub(conn, Id).Value > 0) return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Checks whether the period settings form a runnable depending flow. Only quantity 0 with the
        /// duration unit on Always needs no quantity; any other situation would be an infinite prolongation
        /// at the flow. A quantity without the Days/Weeks/Months/Years unit is harmless - the quantity is
        /// just not used at that point, the unit alone already determines the period.
        /// </summary>
        public ReturnModel ValidateConfiguration(string aLanguageId = "")
        {
            // Checks the current in-memory values, so unsaved edits are validated before Update or
            // Copy stores them.
            return ValidateConfiguration(ConnectedUser, Quantity, DurationUnit, aLanguageId);
        }

        /// <summary>
        /// Same check for a yet unsaved period combination, usable before the entity exists.
        /// </summary>
        public static ReturnModel ValidateConfiguration(ConnectedUser aConnectedUser, int aQuantity, TimeTypes.Type aDurationUnit, string aLanguageId = "")
        {
            if (string.IsNullOrEmpty(aLanguageId)) aLanguageId = aConnectedUser.CultureId;
            // Example: Months with quantity 0 is rejected; Always with quantity 0 passes; Weeks
            // with quantity 2 passes.
            if (aDurationUnit != TimeTypes.Type.Always && aQuantity <= 0)
            {
                string lMessage = aConnectedUser.LanguageResources.Translate("msgSubDurationQuantityRequired", aLanguageId);
                // A missing translation falls back to a fixed English text, so the error is never
                // shown blank.
                if (string.IsNullOrWhiteSpace(lMessage))
                    lMessage = "Enter a quantity greater than 0 for the duration, or set the duration to 'Always'. With quantity 0 the subscription ends before it starts and is never prolonged.";
                return new ReturnModel(lMessage, ReturnCodes.Error);
            }
            return new ReturnModel();
        }

        public ReturnModel Update(string aUpdatedBy = null)
        {
            var lConfig = ValidateConfiguration();
            // A rejected configuration returns before anything is written.
            if (lConfig.ReturnCode != ReturnCodes.Success) return lConfig;

            // Changes are collected before the save, because the adapter's Update accepts the row
            // changes and the old values can no longer be compared afterwards.
            var lChanges = CollectRowChanges(mRow);
            using (var ta = TableAdapters.SubTableAdapter)
            {
                ta.Update(mRow);
                // The caches are reset before the history is written.
                NotifyChanged();
                foreach (var l in lChanges)
                {
                    WriteHistory(aUpdatedBy, l.ValueType, l.OldValue, l.NewValue);
                }
                return new ReturnModel();
            }
        }

        public SubscriptionLoggings Loggings
        {
            // A new loggings object is created on each access.
            get { return new SubscriptionLoggings(ConnectedUser, Id); }
        }

        internal void LogCreated(string aCreatedBy)
        {
            WriteHistory(aCreatedBy, Translate("BtnAdd"), string.Empty, Description);
        }

        internal void LogChange(string aEmployee, string aColumn, string aOldValue, string aNewValue)
        {
            WriteHistory(aEmployee, aColumn, aOldValue, aNewValue);
        }

        private void WriteHistory(string aEmployee, string aValueType, string aOldValue, string aNewValue)
        {
            try
            {
                // An empty employee falls back to the logged-in employee's full name, or to an
                // empty string when there is none.
                string lEmployee = string.IsNullOrWhiteSpace(aEmployee) ? (ConnectedUser.CurrentEmployee?.FullName ?? string.Empty) : aEmployee;
                int lOwnerId = ConnectedUser.CurrentEmployee?.OwnerId ?? 0;
                // The value type is mapped to a display label for the STSUB table before storing.
                string lValueType = ChangeLogLabel("STSUB", aValueType);
                using (var conn = ConnectedUser.GetConnection())
                {
                    // Each field is cut to its column size: 100, 50, 1000 and 1000 characters.
                    // Null values are stored as empty strings.
                    DataLayer.DLSubscriptionHistory.InsertLog(conn, Id, Truncate(lEmployee, 100), Truncate(lValueType ?? string.Empty, 50), Truncate(aOldValue ?? string.Empty, 1000), Truncate(aNewValue ?? string.Empty, 1000), lOwnerId, Now);
                }
            }
            catch (Exception ex)
            {
                // A failed history write is logged and swallowed, so the change itself still goes
                // through.
                InsertLoggingError(ex, "WriteHistory", string.Empty);
            }
        }

        private void NotifyChanged()
        {
            // Clearing the cached list makes ConnectedUser reload subscriptions on the next
            // access.
            ConnectedUser.Subscriptions = null;
            ConnectedUser.RefreshMyTorveNo("SUBSCRIPTION");
        }

        /// <summary>
        /// Calculate the pro rata.
        /// Based only on the paymnet cost, not the full cost of the subscription (no pay period)
        /// </summary>
        public decimal CalculateProRata(DateTime aStartDate, decimal aWebCost = 0)
        {
            if (!ProRata) return 0;
            // An explicit web price above 0 takes the place of the default total.
            decimal lCost = aWebCost > 0 ? aWebCost : DefaultCostTotal;
            int lDaysLeft;
            int lCurrentDurationDays;

            // A weekly pay period always charges the remaining days. Otherwise days are charged
            // only when the start is not the 1st and a period length is known, which also keeps
            // the division below away from 0.
            if (ProRataPeriod(aStartDate, out lDaysLeft, out lCurrentDurationDays) || !(aStartDate.Day == 1 || lCurrentDurationDays == 0))
            {
                // Example: a monthly pay period starting on 20 April gives 11 of 30 days; with a
                // cost of 60 that is 11 × 2 = 22. A weekly -4 period starting on a Wednesday gives
                // 5 of 28 days.
                return ConnectedUser.RoundMoney(lDaysLeft * (lCost / lCurrentDurationDays));
            }
            return 0;
        }

        /// <summary>
        /// Calculate the pro rata period.
        /// Returns true if a paymentperiod can be used to calculare the pro rata period. Otherwise the amount of days remaining in the month will be used.
        /// Ex: A member joins on the 4th of feb, a 4 week PayPeriod is used. A 4 week period does not fit 28 days (29 days in 2012), but because there are some days remaining in the month, days remaining in the month is used to calculate the pro rata remainder.
        /// </summary>
        public bool ProRataPeriod(DateTime aStartDate, out int aDaysLeft, out int aDaysInPeriod)
        {
            bool lResult = false;
            int lDaysInMonth = DateTime.DaysInMonth(aStartDate.Year, aStartDate.Month);
            // Starting value: the days from the start up to and including the month end, for
            // example 11 for 20 April.
            aDaysLeft = lDaysInMonth - aStartDate.Day + 1;
            aDaysInPeriod = 0;

            if (HasPayPeriod)
            {
                if (PayPeriodMonths < 0)
                {
                    // PayPeriod = prorata dagperiode i.p.v. maandperiode
                    lResult = true;

                    // A weekly period counts the days up to and including Sunday: a Monday start
                    // needs none, a Sunday start 1, and a Wednesday start 7 - 3 + 1 = 5.
                    if (aStartDate.DayOfWeek == DayOfWeek.Monday)
                        // geen prorata nodig want betaling wordt berekend op maandelijkse periode ipv per 4 weken
                        aDaysLeft = 0;
                    else if (aStartDate.DayOfWeek == DayOfWeek.Sunday)
                        aDaysLeft = 1;
                    else
                        aDaysLeft = 7 - (int)aStartDate.DayOfWeek + 1;

                    // Example: -4 gives 28 days.
                    aDaysInPeriod = PayPeriodMonths.Value * -7;     // prorata periode is 1-4 of 7
                }
                else
                {
                    // A month-based period uses the length of the start month, for example 1 × 30
                    // in April.
                    aDaysInPeriod = PayPeriodMonths.Value * lDaysInMonth;
                }
            }
            else if (DurationUnit == TimeTypes.Type.Months)
            {
                // no PayPeriod but a month duration
                aDaysInPeriod = Quantity * lDaysInMonth;
            }
            else if (DurationUnit == TimeTypes.Type.Years)
            {
                // no PayPeriod but a year duration
                aDaysInPeriod = Quantity * 365;
            }
            // True only for weekly pay periods; callers then always apply the remaining days.
            return lResult;
        }

        /// <summary>
        /// Calculate amount of days in between the startdate and the min or max payment value
        /// </summary>
        public int CalculateProRataDays(DateTime aStartDate)
        {
            // Gives the same day count as ProRataPeriod's aDaysLeft, but returns 0 wherever
            // CalculateProRata would charge nothing.
            if (!ProRata) return 0;

            bool lProRataPerDay = false;
            // Days in startmonth
            int lDaysLeft = DateTime.DaysInMonth(aStartDate.Year, aStartDate.Month) - aStartDate.Day + 1;
            // Days in pay period or month length subscription
            int lDaysInPeriod = 0;

            if (HasPayPeriod)
            {
                if (PayPeriodMonths < 0)
                {
                    // PayPeriod = prorata dagperiode i.p.v. maandperiode
                    lProRataPerDay = true;

                    if (aStartDate.DayOfWeek == DayOfWeek.Monday)
                        // geen prorata nodig want betaling wordt berekend op maandelijkse periode ipv per 4 weken
                        lDaysLeft = 0;
                    else if (aStartDate.DayOfWeek == DayOfWeek.Sunday)
                        lDaysLeft = 1;
                    else
                        lDaysLeft = 7 - (int)aStartDate.DayOfWeek + 1;

                    // Here the weekly period length is one day shorter than in ProRataPeriod (27
                    // for -4). It only affects the zero test below, not the returned day count.
                    lDaysInPeriod = (PayPeriodMonths.Value * -7) - 1;
                }
                else
                {
                    lDaysInPeriod = PayPeriodMonths.Value * DateTime.DaysInMonth(aStartDate.Year, aStartDate.Month);
                }
            }
            else if (DurationUnit == TimeTypes.Type.Months)
            {
                // no PayPeriod but a month duration
                lDaysInPeriod = Quantity * DateTime.DaysInMonth(aStartDate.Year, aStartDate.Month);
            }
            else if (DurationUnit == TimeTypes.Type.Years)
            {
                // no PayPeriod but a year duration
                lDaysInPeriod = Quantity * 365;
            }

            // Example: a start on 1 April with a monthly period gives 0; a start on 20 April gives
            // 11; a Wednesday start with a weekly period gives 5.
            if (lProRataPerDay || !(aStartDate.Day == 1 || lDaysInPeriod == 0))
                return lDaysLeft;
            else return 0;
        }

        public DateTime? CalculateAutoEndDate(DateTime aStartDate)
        {
            // Only subscriptions with a pay period and a finite duration get an automatic end
            // date.
            if (!HasPayPeriod || DurationUnit == TimeTypes.Type.Always) return null;

            DateTime? lResult = null;
            TimeSpan lOneDay = new TimeSpan(1, 0, 0, 0);

            if (DurationUnit == TimeTypes.Type.Days)
            {
                // The end is inclusive: a 10-day subscription from the 1st ends on the 10th.
                lResult = aStartDate.AddDays(Quantity - 1);
            }
            else if (DurationUnit == TimeTypes.Type.Weeks)
            {
                lResult = aStartDate.AddDays((Quantity * 7) - 1);
            }
            else if (DurationUnit == TimeTypes.Type.Months)
            {
                // Example: 3 months from 15 January is 15 April, minus one day gives 14 April.
                DateTime lStartDate = aStartDate.AddMonths(Quantity);
                lResult = lStartDate.Subtract(lOneDay);
            }
            else if (DurationUnit == TimeTypes.Type.Years)
            {
                DateTime lStartDate = aStartDate.AddYears(Quantity);
                lResult = lStartDate.AddDays(-1);
            }

            // A zero or negative quantity would give an end before the start; null is returned in
            // that case.
            if (lResult.HasValue && lResult.Value.Date < aStartDate.Date) return null;

            if (ProRata)
            {
                // auto end up untill the last day of the month
                for (int lCount = 0; lCount <= 31; lCount++)
                {
                    // With pro rata, the end moves forward a day at a time until the next day is
                    // the 1st, so 14 April becomes 30 April. The 32-step limit covers any month.
                    if (lResult.Value.AddDays(1).Day == 1) break;
                    lResult = lResult.Value.Date.AddDays(1);
                }
            }
            return lResult;
        }

        /// <summary>
        /// Calculates the end date for a membersubscription based on the duration unit, and pro rata.
        /// </summary>
        public DateTime? CalculateEndDate(DateTime aStartDate, int aOwnerId)
        {
            DateTime lResult = aStartDate;
            DateTime lStartDate = aStartDate;
            TimeSpan lOneDay = new TimeSpan(1, 0, 0, 0);

            // A fixed end date wins over every duration rule.
            if (FixedEndDate != null)
            {
                if (FixedEndDateHasYear)
                    // Fixedpayment always has an end date
                    lResult = new DateTime(FixedEndDate.Value.Year, FixedEndDate.Value.Month, FixedEndDate.Value.Day);
                else
                    lResult = new DateTime(Now.Year, FixedEndDate.Value.Month, FixedEndDate.Value.Day);
                // A fixed end before the start moves to next year, with the day clamped to that
                // month's length.
                if (lResult < aStartDate) lResult = new DateTime(Now.Year + 1, FixedEndDate.Value.Month, Math.Min(FixedEndDate.Value.Day, DateTime.DaysInMonth(Now.Year + 1, FixedEndDate.Value.Month)));
                return lResult;
            }
            // An endless subscription without a pay period has no end date.
            if (!HasPayPeriod && DurationUnit == TimeTypes.Type.Always) return null;

            if (HasPayPeriod)
            {
                // With a pay period the end covers one pay period, not the whole duration.
                // Example: -4 from a Wednesday start gives start + 28 - 1, a Tuesday.
                if (PayPeriodMonths < 0)
                {
                    // calc prorata dates per day
                    DateTime lDate = aStartDate.AddDays(PayPeriodMonths.Value * -7);
                    lResult = lDate.AddDays(-1);
                }
                else
                {
                    // Example: a 1-month period from 15 March ends on 14 April.
                    lResult = aStartDate.AddMonths(PayPeriodMonths.Value).Subtract(lOneDay);
                }
            }
            else if (DurationUnit == TimeTypes.Type.Days)
            {
                lResult = aStartDate.AddDays(Quantity - 1);
            }
            else if (DurationUnit == TimeTypes.Type.Weeks)
            {
                lResult = aStartDate.AddDays((Quantity * 7) - 1);
            }
            else if (DurationUnit == TimeTypes.Type.Months)
            {
                // aStartDate itself is moved here, and the later pro rata checks in this method
                // see the moved value.
                aStartDate = aStartDate.AddMonths(Quantity);
                lResult = aStartDate.Subtract(lOneDay);
            }
            else if (DurationUnit == TimeTypes.Type.Years)
            {
                DateTime lDate = aStartDate.AddYears(Quantity);
                lResult = lDate.AddDays(-1);
            }

            if (ProRata)
            {
                if (PayPeriodMonths < 0)
                {
                    // calc prorata step 1
                    int lExtendEndDateDays = 0;
                    // The weekly pro rata moves the end forward by the days left up to Sunday: a
                    // Wednesday start adds 5, turning the Tuesday in the example above into a
                    // Sunday.
                    if (lStartDate.DayOfWeek == DayOfWeek.Monday)
                        // no prorata required because payment is calculated on a monthly base
                        lExtendEndDateDays = 0;
                    else if (lStartDate.DayOfWeek == DayOfWeek.Sunday)
                        lExtendEndDateDays = 1;      // second day of payperiod for paying month until next month because start month already has days belonging to this month excluded
                    else
                        lExtendEndDateDays = 7 - (int)lStartDate.DayOfWeek + 1;       // remaining days until next sunday
                    lResult = lResult.Date.AddDays(lExtendEndDateDays);
                    // Under club parameter pro_rata_type 2, with a four-week period and a start
                    // that is not a Monday, the end instead becomes the first Sunday after the
                    // start.
                    if (GetParameterValue("pro_rata_type", aOwnerId) == "2" && HasPayPeriod && PayPeriodMonths == -4 && lStartDate.DayOfWeek != DayOfWeek.Monday)
                    {
                        lResult = aStartDate;
                        if (lStartDate.DayOfWeek == DayOfWeek.Sunday)
                            lExtendEndDateDays = 1;      // second day of payperiod for paying month until next month because start month already has days belonging to this month excluded
                        else
                            lExtendEndDateDays = 7 - (int)lStartDate.DayOfWeek;       // remaining days until next sunday
                        // Example: a Wednesday start adds 7 - 3 = 4 days and ends on that week's
                        // Sunday; a Sunday start adds 1.
                        lResult = lResult.Date.AddDays(lExtendEndDateDays);
                    }
                }
                else
                {
                    // regular month endate
                    for (int lCount = 0; lCount <= 31; lCount++)
                    {
                        // A month-based pro rata stretches the end to the last day of its month,
                        // so 14 April becomes 30 April.
                        if (lResult.AddDays(1).Day == 1) break;
                        lResult = lResult.Date.AddDays(1);
                    }
                    // bij prorata 2 kan de einddatum ook moeten uitgebreid zijn tot het einde van de maand als een abonnement nog eens maar 1 dag loopt en vroeger in de maand start.
                    if (GetParameterValue("pro_rata_type", aOwnerId) == "2" && aStartDate.Day != 1)
                    {
                        // Under type 2, the end of the previous month is tested: if that falls in
                        // the start month, the subscription ends at the end of the start month.
                        // Example: start 15 March, end 30 April, test 31 March, result 31 March.
                        DateTime lUpperDateTest = lResult.AddMonths(-1);
                        for (int lCount = 0; lCount <= 31; lCount++)
                        {
                            if (lUpperDateTest.AddDays(1).Day == 1) break;
                            lUpperDateTest = lUpperDateTest.Date.AddDays(1);
                        }
                        if (lUpperDateTest.Year == lStartDate.Year && lUpperDateTest.Month == lStartDate.Month)
                            lResult = lUpperDateTest;
                    }
                }
            }

            return lResult;
        }

        public ReturnModel CustomCheckBeforeAdd(Member aMember)
        {
            try
            {
                ReturnModel lReturnModel = new ReturnModel();
                // Override by specific application program 
                if (GetParameterValue("pre_function_add_memberpay", 0).Length > 0)
                {
                    // The function name is inserted into the SQL text, while the member and
                    // subscription ids are passed as parameters.
                    string lQuery = string.Format("SELECT {0}(@memberId, @subId)", GetParameterValue("pre_function_add_memberpay", 0));
                    try
                    {
                        // only a plain (optionally schema qualified) function name is accepted
                        if (!System.Text.RegularExpressions.Regex.IsMatch(GetParameterValue("pre_function_add_memberpay", 0), @"^[\w\.\[\]]+$")) return lReturnModel;
                        using (Microsoft.Data.SqlClient.SqlConnection lConn = ConnectedUser.GetConnection())
                        {
                            using (Microsoft.Data.SqlClient.SqlCommand lCmd = new Microsoft.Data.SqlClient.SqlCommand(lQuery, lConn))
                            {
                                lCmd.Parameters.AddWithValue("@memberId", aMember.MemberId);
                                lCmd.Parameters.AddWithValue("@subId", Id);
                                // The function returns a message. Any non-empty result blocks the
                                // sale and is shown as the error text.
                                string lResult = Convert.ToString(lCmd.ExecuteScalar()) ?? string.Empty;
                                if (lResult.Length > 0)
                                {
                                    lReturnModel.Message = lResult;
                                    lReturnModel.ReturnCode = ReturnCodes.CustomCheckError;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failing call is logged with its query and the sale is still allowed.
                        InsertLoggingError(ex, true, "CustomCheckBeforeAdd", lQuery);
                    }
                }
                return lReturnModel;
            }
            catch (Exception ex)
            {
                // Only failures outside the database call, such as reading the parameter, block
                // the sale with the exception message.
                return new ReturnModel { Message = ex.Message, ReturnCode = ReturnCodes.CustomCheckError };
            }
        }

        /// <summary>
        /// aMember kan null zijn als er geen lid is geselecteerd.
        /// </summary>
        public ReturnModel CanBeSold(Member aMember, bool aCheckAge = true)
        {
            ReturnModel lModel = new ReturnModel { Message = string.Empty, ReturnCode = ReturnCodes.Success };
            if (aMember != null)
            {
                // The custom database check runs first, and its failure is returned as it is.
                var lCustomCheck = CustomCheckBeforeAdd(aMember);
                if (lCustomCheck.ReturnCode != ReturnCodes.Success) return lCustomCheck;
                // Skipped when the member has no birthday and should still be sellable
                if (aCheckAge)
                {
                    var lAgeCheck = CheckAge(aMember);
                    if (lAgeCheck.ReturnCode != ReturnCodes.Success) return lAgeCheck;
                }
                // A single-use subscription the member already has is refused before the stock
                // limit is checked.
                if (SingleUse && aMember.Subscriptions.Contains(Id))
                {
                    lModel.Message = aMember.Translate("chkSingleUse");
                    lModel.ReturnCode = ReturnCodes.SubscriptionSingleUse;
                }
                else if (MaximumActive != null)
                {
                    int lActiveCount;
                    using (var conn = ConnectedUser.GetConnection())
                    {
                        // A fixed start with no end counts sales over ten years from that start. A
                        // fixed start and end counts between the two. Otherwise active or future
                        // sales from today are counted.
                        if (FixedStartDate != null && FixedEndDate == null)
                        {
                            lActiveCount = (int)DataLayer.DLMemberSubscriptions.CountActiveBetweenBeginDates(conn, Id, FixedStartDate.Value, FixedStartDate.Value.AddYears(10));
                        }
                        else if (FixedStartDate != null && FixedEndDate != null)
                        {
                            lActiveCount = (int)DataLayer.DLMemberSubscriptions.CountActiveBetweenBeginDates(conn, Id, FixedStartDate.Value, FixedEndDate.Value);
                        }
                        else
                        {
                            lActiveCount = (int)DataLayer.DLMemberSubscriptions.CountSubActiveOrFuture(conn, Id, DateTime.Today);
                        }
                    }
                    // Example: MaximumActive 20 with 20 counted sales is sold out; 19 can still be
                    // sold.
                    if (lActiveCount >= MaximumActive.Value)
                    {
                        lModel.Message = aMember.Translate("lblSoldOut");
                        lModel.ReturnCode = ReturnCodes.MaxActiveSubscriptionCountReached;
                    }
                }
            }
            else
            {
                // Without a member, only the stock limit is checked, and the message uses the
                // general translation instead of the member's language.
                if (MaximumActive != null)
                {
                    int lActiveCount;
                    using (var conn = ConnectedUser.GetConnection())
                    {
                        if (FixedStartDate != null && FixedEndDate == null)
                        {
                            lActiveCount = (int)DataLayer.DLMemberSubscriptions.CountActiveBetweenBeginDates(conn, Id, FixedStartDate.Value, FixedStartDate.Value.AddYears(10));
                        }
                        else if (FixedStartDate != null && FixedEndDate != null)
                        {
                            lActiveCount = (int)DataLayer.DLMemberSubscriptions.CountActiveBetweenBeginDates(conn, Id, FixedStartDate.Value, FixedEndDate.Value);
                        }
                        else
                        {
                            lActiveCount = (int)DataLayer.DLMemberSubscriptions.CountSubActiveOrFuture(conn, Id, DateTime.Today);
                        }
                    }
                    if (lActiveCount >= MaximumActive.Value)
                    {
                        lModel.Message = Translate("lblSoldOut");
                        lModel.ReturnCode = ReturnCodes.MaxActiveSubscriptionCountReached;
                    }
                }
            }
            return lModel;
        }

        public ReturnModel Copy(int ownerId)
        {
            ReturnModel lReturnModel = new ReturnModel();
            // An invalid period configuration is not copied at all.
            var lConfig = ValidateConfiguration();
            if (lConfig.ReturnCode != ReturnCodes.Success) return lConfig;
            try
            {
                string lDescription;
                string lCopyText = " - COPY";
                int lMaxDescriptionLength = 50;
                // Keeps the copy within the 50-character Description limit. Example: a
                // 48-character description keeps its first 43 characters, and " - COPY" brings it
                // to 50.
                if ((Description.Length + lCopyText.Length) > lMaxDescriptionLength)
                {
                    lDescription = Description.Substring(0, (lMaxDescriptionLength - lCopyText.Length)) + lCopyText;
                }
                else
                {
                    lDescription = Description + lCopyText;
                }

                // Each optional column is passed as null when unset. A null unit string becomes
                // "0" through Convert.ToInt16 in the call below.
                string lHasLimitedDurationUnit = null;
                if (HasLimitedDurationUnit)
                {
                    lHasLimitedDurationUnit = Convert.ToInt32(LimitedDurationUnit).ToString();
                }

                int? lHasMaximumVisits = null;
                if (HasMaximumVisits)
                {
                    lHasMaximumVisits = MaximumVisits;
                }

                int? lHasLimitedQuantity = null;
                if (HasLimitedQuantity)
                {
                    lHasLimitedQuantity = LimitedQuantity;
                }

                int? lHasContractPeriod = null;
                if (HasContractPeriod)
                {
                    lHasContractPeriod = ContractDurationQuantity;
                }

                int? lHasMandatoryCost1 = null;
                if (HasMandatoryCost1)
                {
                    lHasMandatoryCost1 = MandatoryCost1;
                }

                int? lHasMandatoryCost2 = null;
                if (HasMandatoryCost2)
                {
                    lHasMandatoryCost2 = MandatoryCost2;
                }

                int? lHasMandatoryCost3 = null;
                if (HasMandatoryCost3)
                {
                    lHasMandatoryCost3 = MandatoryCost3;
                }

                int? lHasPayPeriod = null;
                if (HasPayPeriod)
                {
                    lHasPayPeriod = PayPeriodMonths;
                }

                // The two interface flags are read from this subscription's interface_settings and
                // handed to the factory.
                var lETechnogym = eGymInterface;
                var lTechnogym = TechnogymInterface;

                // The factory creates and stores the new subscription from the values in this one;
                // the copy is always passed the new description and the source's settings.
                Subscription lCopy =
                    ConnectedUser.SubscriptionFactory.Add(
                        lDescription, Quantity, Convert.ToInt16(DurationUnit).ToString(), Active, DefaultCostVat1, ProRata, lHasMaximumVisits, (int)SubscriptionType, Vat1, lHasLimitedQuantity, Convert.ToInt16(lHasLimitedDurationUnit).ToString(), lHasMandatoryCost1, lHasMandatoryCost2, lHasMandatoryCost3, Note, PayMethodId, OpenGate, RevenueId, lHasPayPeriod, (int)TurncardType, Revenue, (int)SuspendType, SuspendMin, SuspendMax, FixedStartDate, FixedEndDate, (int)Max1CheckInPerDay, ShowNote, WebVisible, GroupId, WebTitle, WebNote, HasWebCost ? WebCost : (decimal?)null, DefaultCostVat2, Vat2, 1, CountAsActiveMember, lHasContractPeriod, 3, ContractHtmlId, SingleUse, MaximumActive, WebShopBackgroundImage, (int)WebTag, lETechnogym, lTechnogym, "", false,
                        SuspendMaxQuantity, SuspendMaxLimitedQuantity, (int)SuspendMaxLimitedDurationUnit, SuspendMaxDays, false, false, "", 0, null, MinimumAge, MaximumAge);
                // In multi-club mode type 2 the copy is first linked to the target club for sales
                // and check-in, and the shared club list is reset so the new link is visible.
                if (ConnectedUser.IsMultiClubModeType2 && ownerId > 0)
                {
                    lCopy.AddClub(ownerId, true, true);
                    ConnectedUser.SubscriptionClubs = null;
                }
                try
                {
                    // Any discount rows already on the copy are marked for deletion before the
                    // source rows are added.
                    if (lCopy.Statusses != null)
                    {
                        foreach (DataLayer.DLMember.STSUBSTATUSRow lStatus in lCopy.Statusses)
                        {
                            lStatus.Delete();
                        }
                    }
                    else
                        lCopy.Statusses = new DataLayer.DLMember.STSUBSTATUSDataTable();

                    if (Statusses != null)
                    {
                        foreach (DataLayer.DLMember.STSUBSTATUSRow lStatus in Statusses)
                        {
                            DataLayer.DLMember.STSUBSTATUSRow lCopyStatus = lCopy.Statusses.NewSTSUBSTATUSRow();
                            lCopyStatus.sub_id = lCopy.Id;
                            lCopyStatus.status_id = lStatus.status_id;
                            if (!lStatus.Isreduction_percNull()) lCopyStatus.reduction_perc = lStatus.reduction_perc; else lCopyStatus.Setreduction_percNull();
                            if (!lStatus.Isreduction_amountNull()) lCopyStatus.reduction_amount = lStatus.reduction_amount; else lCopyStatus.Setreduction_amountNull();
                            lCopy.Statusses.AddSTSUBSTATUSRow(lCopyStatus);
                        }
                        // Assigning the table to itself runs the Statusses setter, which saves and
                        // logs the rows.
                        lCopy.Statusses = lCopy.Statusses;
                        // Saves the copy's main row as well, after validating its configuration
                        // again.
                        lCopy.Update();  //Save Statusses
                    }
                }
                catch (Exception ex)
                {
                    return ReturnModelException(ex);
                }

                // Submaintenance shopping point
                try
                {
                    // Same pattern for options: existing rows are marked for deletion, source rows
                    // are added, and the self-assignment below saves them.
                    if (lCopy.Options.Count > 0)
                    {
                        foreach (DataLayer.DLMember.STSUBOPTIONRow lRow in lCopy.Options)
                        {
                            lRow.Delete();
                        }
                    }
                    else
                        lCopy.Options = new DataLayer.DLMember.STSUBOPTIONDataTable();

                    if (Options != null)
                    {
                        foreach (DataLayer.DLMember.STSUBOPTIONRow lBuddy in Options)
                        {
                            DataLayer.DLMember.STSUBOPTIONRow lCopybuddy = lCopy.Options.NewSTSUBOPTIONRow();
                            lCopybuddy.sub_id = lCopy.Id;
                            lCopybuddy.option_id = lBuddy.option_id;
                            // Only percentages strictly between 0 and 100 are copied; others leave
                            // perc unset on the copy.
                            if (!lBuddy.IspercNull() && lBuddy.perc > 0 && lBuddy.perc < 100)
                                lCopybuddy.perc = lBuddy.perc;
                            if (!lBuddy.IsamountNull())
                                lCopybuddy.amount = lBuddy.amount;
                            if (!lBuddy.IsvatNull())
                                lCopybuddy.vat = lBuddy.vat;
                            lCopybuddy.exclusive = lBuddy.exclusive;

                            // Ensure that the subscription option is copied in accordance with the new set club
                            lCopybuddy.owner_id = ownerId;
                            lCopybuddy.web_visible = lBuddy.web_visible;

                            lCopy.Options.AddSTSUBOPTIONRow(lCopybuddy);
                        }
                        // Save buddies
                        lCopy.Options = lCopy.Options;
                    }
                }
                catch (Exception ex)
                {
                    return ReturnModelException(ex);
                }

                // Actions on Subscription
                try
                {
                    DataLayer.DLMember.STSUBACTIONDataTable lActions = new DataLayer.DLMember.STSUBACTIONDataTable();
                    // Delete subscription_action copy if succeeded in previous step, this to prevent double entries on copy action
                    lCopy.DeleteSubActionsBySubscriptionAndOwnerId(ownerId);

                    if (get_Actions() != null)
                    {
                        foreach (DataLayer.DLMember.STSUBACTIONRow lAction in get_Actions())
                        {
                            DataLayer.DLMember.STSUBACTIONRow lCopyaction = lActions.NewSTSUBACTIONRow();
                            lCopyaction.sub_id = lCopy.Id;
                            lCopyaction.action_id = lAction.action_id;
                            lCopyaction.owner_id = ownerId;
                            lActions.AddSTSUBACTIONRow(lCopyaction);
                        }
                        // Saved only when the source has at least one action, again assigned to
                        // the target owner.
                        if (get_Actions().Count > 0) lCopy.set_Actions(ownerId, lActions);
                    }
                }
                catch (Exception ex)
                {
                    return new ReturnModel(ex);
                }

                // shopping cart clubs                                 
                if (ConnectedUser.IsMultiClubModeType2 == false)
                {
                    // Outside multi-club mode type 2 the copy starts with no clubs, and then
                    // receives the same clubs as the source.
                    lCopy.RemoveAllClubs();
                }
                // Indien Clubs in Multiclubmode nul aantal waardoor geen enkele club zichtbaar is, dan weet de kopieerder niet waar te zetten
                if (Clubs != null)
                {
                    foreach (DataLayer.DLMember.STSUBOWNERRow lClub in Clubs)
                    {
                        lCopy.AddClub(lClub.owner_id, lClub.sales, lClub.checkin);
                    }
                    // Resets the shared list so later Clubs reads include the new rows.
                    ConnectedUser.SubscriptionClubs = null;
                }

                if (lCopy != null)
                {
                    // Display access is replaced by the source's access list.
                    lCopy.RemoveAllAccess();
                    foreach (SubscriptionAccess lAccess in AccessList())
                    {
                        lCopy.AddAccess(lAccess.DisplayId);
                    }
                }

                ConnectedUser.RefreshMyTorveNo("SUBSCRIPTION");

                lReturnModel.Message = Translate("lbldatachanged");
                lReturnModel.ReturnCode = ReturnCodes.Success;
                // The new subscription's id is returned so the caller can open it.
                lReturnModel.IdCreated = lCopy.Id;

                return lReturnModel;
            }
            catch (Exception ex)
            {
                return ReturnModelException(ex);
            }
        }

        /// <summary>
        /// Normalize legacy background image values so empty/default values are treated as no background.
        /// </summary>
        public static string NormalizeWebShopBackgroundImage(string aValue)
        {
            // Null, empty or whitespace values become empty.
            if (string.IsNullOrWhiteSpace(aValue)) return string.Empty;
            var lValue = aValue.Trim();
            // The two known placeholder paths count as no image. The comparison ignores case and
            // surrounding spaces.
            if (string.Equals(lValue, "/assets/images/picnomemberpic.jpg", StringComparison.OrdinalIgnoreCase)
                || string.Equals(lValue, "~/Images/no_image.png", StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }
            // Other values come back untrimmed, exactly as given.
            return aValue;
        }

        public string WebShopBackgroundImage
        {
            get
            {
                if (!mRow.Iswebshop_backgroundNull())
                    return NormalizeWebShopBackgroundImage(mRow.webshop_background);
                else
                    return string.Empty;
            }
            // Normalized first, then cut to 4000 characters.
            set { mRow.webshop_background = Truncate(NormalizeWebShopBackgroundImage(value), 4000); }
        }

        /// <summary>
        /// A string of flag characters: the first holds the first interface flag, the second the
        /// second flag.
        /// </summary>
        public string InterfaceSettings
        {
            get
            {
                if (!mRow.Isinterface_settingsNull())
                    return mRow.interface_settings;
                else
                    return string.Empty;
            }
        }

        public string EgymJsonConfig
        {
            get
            {
                if (!mRow.Isegym_config_jsonNull())
                    return mRow.egym_config_json;
                else
                    return string.Empty;
            }
            set { mRow.egym_config_json = value; }
        }

        /// <summary>
        /// Eerste cijfer interface_settings geeft aan of eGym toegepast wordt bij memberpassage check in. 
        /// </summary>
        public bool eGymInterface
        {
            get
            {
                // Default when nothing is stored: the first flag off, and a second character "1"
                // added when CountAsActiveMember is set.
                string lValue = "0";
                if (CountAsActiveMember) lValue += "1";
                // The getter writes the default into the row, so a later Update stores it.
                if (InterfaceSettings.Length < 1) mRow.interface_settings = lValue;
                return (mRow.interface_settings.Substring(0, 1) == "1");
            }
            set
            {
                // The second character is kept by reading TechnogymInterface before writing the
                // whole string.
                string lValue = "0";
                if (value) lValue = "1";
                if (TechnogymInterface) lValue += "1";
                else lValue += "0";
                mRow.interface_settings = lValue;
            }
        }

        /// <summary>
        /// eGym product ids gekozen in het PassTab-scherm, opgeslagen als JSON in STSUB.egym_config_json.
        /// </summary>
        public List<string> SelectedProductIds
        {
            get
            {
                // Nothing stored gives an empty list.
                if (string.IsNullOrEmpty(EgymJsonConfig)) return new List<string>();
                // Deserializes the stored JSON list and keeps only the id of each entry. A JSON
                // null also gives an empty list.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Egym.SelectedeGymProduct>>(EgymJsonConfig)?.Select(x => x.Id).ToList() ?? new List<string>();
            }
        }

        /// <summary>
        /// Tweede cijfer interface_settings geeft aan of Technogym toegevoegd wordt bij memberpassage check in.
        /// </summary>
        public bool TechnogymInterface
        {
            get
            {
                string lValue = "0";
                if (CountAsActiveMember) lValue += "1";
                // Fills the same default as eGymInterface when the string is empty, and appends it
                // when the string is shorter than two characters, so Substring(1, 1) always has a
                // character to read.
                if (InterfaceSettings.Length < 1) mRow.interface_settings = lValue;
                if (InterfaceSettings.Length < 2) mRow.interface_settings = mRow.interface_settings + lValue;
                return (mRow.interface_settings.Substring(1, 1) == "1");
            }
            set
            {
                string lValue;
                // behoud eGymInterface value
                if (eGymInterface) lValue = "1";
                else lValue = "0";
                // Zet TechnogymInterface value
                if (value) lValue += "1";
                else lValue += "0";
                mRow.interface_settings = lValue;
            }
        }

        public bool IBANMandatory(Member member)
        {
            // True only when the member has an IBAN and the subscription has a pay period.
            return !string.IsNullOrEmpty(member.IBAN) && HasPayPeriod;
        }

        public ProRataType GetProRataType(Club Currentclub)
        {
            // Without pro rata there is no type. Without a pay period it is always type 1; with a
            // pay period the club's pro_rata_type parameter decides.
            if (!ProRata) return ProRataType.None;
            if (HasPayPeriod)
            {
                if (GetParameterValue("pro_rata_type", Currentclub.Id) == "2")
                    return ProRataType.ProrataType2;
                else
                    return ProRataType.ProrataType1;
            }
            else
            {
                return ProRataType.ProrataType1;
            }
        }

        public string GetProRataDescription(Club club, string languageId)
        {
            // Weekly pay periods get their own labels. The type 1 weekly label receives the week
            // count, for example "4" for -4.
            if (PayPeriodMonths < 0)
                return GetProRataType(club) == ProRataType.ProrataType2 ? Translate("lblProrataType2Week", languageId) : Translate("lblProrataType1Week", languageId, (PayPeriodMonths * -1).ToString(), "", "", "");
            else
                return GetProRataType(club) == ProRataType.ProrataType2 ? Translate("lblProrataType2", languageId) : Translate("lblProrataType1", languageId);
        }

        #region Access maintenance

        public void RemoveAllAccess()
        {
            // The "before" state comes from the database, and every display is logged as removed
            // afterwards.
            var lBefore = AccessStates(LoadAccessesFromDb());
            using (var conn = ConnectedUser.GetConnection())
            {
                DataLayer.DLSubscriptionAccess.DeleteBySubId(conn, mId);
            }

            // Clears the shared access list so the next AccessList read loads it again.
            ConnectedUser.SubscriptionAccesses = null;
            LogChildChanges("access", lBefore, Enumerable.Empty<ChildState>());
        }

        public void AddAccess(int aDisplayId)
        {
            using (var ta = TableAdapters.SubAccessTableAdapter)
            {
                ta.Insert(mId, aDisplayId, 0);
                ConnectedUser.SubscriptionAccesses = null;
                WriteHistory(null, "access", string.Empty, DisplayName(aDisplayId.ToString()));
            }
        }

        public void SetAccesses(IEnumerable<int> aDisplayIds, string aEmployee = null)
        {
            // Duplicates are removed before inserting, so each display is linked once. A null
            // input removes all access.
            var lDistinctIds = (aDisplayIds ?? Enumerable.Empty<int>()).Distinct().ToList();
            var lBefore = AccessStates(LoadAccessesFromDb());
            using (var ta = TableAdapters.SubAccessTableAdapter)
            using (var conn = ConnectedUser.GetConnection())
            {
                // Replaces everything: all display links are deleted, then the listed ones are
                // inserted.
                DataLayer.DLSubscriptionAccess.DeleteBySubId(conn, mId);
                foreach (int displayId in lDistinctIds)
                {
                    ta.Insert(mId, displayId, 0);
                }

                ConnectedUser.SubscriptionAccesses = null;
                var lAfter = lDistinctIds.Select(d => new ChildState(d.ToString(), DisplayName(d.ToString()), new Dictionary<string, string>()));
                LogChildChanges("access", lBefore, lAfter, aEmployee);
            }
        }

        public List<SubscriptionAccess> AccessList()
        {
            List<SubscriptionAccess> lRows = new List<SubscriptionAccess>();
            // Locks the shared collection while filtering, because other code uses the same list
            // on ConnectedUser.
            lock (ConnectedUser.SubscriptionAccesses)
            {
                foreach (SubscriptionAccess lRow in ConnectedUser.SubscriptionAccesses)
                {
                    if (lRow.SubscriptionId == Id) lRows.Add(lRow);
                }
            }
            return lRows;
        }

        public List<SubscriptionAccessDetail> AccessDetailsList(int displayId, bool onlyActive = false)
        {
            List<SubscriptionAccessDetail> lRows = new List<SubscriptionAccessDetail>();

            lock (ConnectedUser.SubscriptionAccessesDetails)
            {
                foreach (SubscriptionAccessDetail lRow in ConnectedUser.SubscriptionAccessesDetails)
                {
                    // Rows of other subscriptions are skipped. Rows without a display id apply to
                    // every display, and rows for another display are skipped.
                    if (onlyActive && !lRow.Active) continue;
                    if (lRow.SubscriptionId == null || lRow.SubscriptionId.Value != Id) continue;
                    if (lRow.DisplayId != null && lRow.DisplayId.Value != displayId) continue;

                    lRows.Add(lRow);
                }
            }

            return lRows;
        }

        public ReturnModel HasAccessDisplay(string langId, int displayId)
        {
            // When the subscription lists any displays, a display that is not among them is
            // refused outright. An empty list means no display restriction.
            if (AccessList().Count > 0 && ConnectedUser.SubscriptionAccesses.GetData().FindBysub_iddisplay_id(Id, displayId) == null)
            {
                return new ReturnModel(Translate("msgNoAccessTo", langId, ConnectedUser.ClientDisplays.FindById(displayId).Description), ReturnCodes.Error);
            }

            List<SubscriptionAccessDetail> lDetailRows = AccessDetailsList(displayId, true);

            // No active time rules means access at any time.
            if (lDetailRows.Count == 0) return new ReturnModel();

            List<string> lRestrictedHours = new List<string>();

            foreach (SubscriptionAccessDetail lRow in lDetailRows.Where(d => AppliesToday(d.DayOfWeek)))
            {
                TimeSpan? lStart = lRow.StartTime;
                TimeSpan? lEnd = lRow.EndTime;

                // A rule for today without times opens the whole day.
                if (lStart == null && lEnd == null) return new ReturnModel();

                // Both bounds are exclusive, so a rule from 09:00 allows entry only after 09:00.
                bool lStartOk = (lStart == null || lStart.Value < Now.TimeOfDay);
                bool lEndOk = (lEnd == null || lEnd.Value > Now.TimeOfDay);

                // The first rule for today that contains the current time grants access.
                if (lStartOk && lEndOk) return new ReturnModel();

                string lStartTime = lStart != null ? lStart.Value.ToString("hh\\:mm") : string.Empty;
                string lEndTime = lEnd != null ? lEnd.Value.ToString("hh\\:mm") : string.Empty;

                // The text shows the window: "09:00 - 12:00" with both bounds, ">= 09:00" with a
                // start only, "<= 12:00" with an end only. Duplicate texts are listed once.
                string lDetailText = lStartTime.Length > 0 && lEndTime.Length > 0 ? (lStartTime + " - " + lEndTime) : (lStartTime.Length > 0 ? (">= " + lStartTime) : (lEndTime.Length > 0 ? ("<= " + lEndTime) : string.Empty));

                if (lDetailText.Length > 0 && !lRestrictedHours.Contains(lDetailText))
                {
                    lRestrictedHours.Add(lDetailText);
                }
            }

            // With rules, but none for today, the message says there is no access today.
            if (!HasAccessDisplayToday(displayId))
            {
                return new ReturnModel(Translate("msgNottodayaccess",langId), ReturnCodes.Error);
            }

            string lTodayMessage = string.Empty;
            if (lRestrictedHours.Count > 0)
            {
                // Example: a weekdays rule 09:00-12:00 checked on a Monday at 14:00 lists "09:00 -
                // 12:00" in the refusal.
                lTodayMessage = Translate("msgNotInLimitedHoursList", langId, string.Join(" " + Translate("lbland", langId) + " ", lRestrictedHours), "", "", "");
            }

            if (lTodayMessage.Length > 0)
            {
                return new ReturnModel(lTodayMessage, ReturnCodes.Error);
            }

            // Reached when no rule for today produced a time text; the general no-access message
            // is used.
            return new ReturnModel(Translate("msgNoAccessTo", langId, ConnectedUser.ClientDisplays.FindById(displayId).Description), ReturnCodes.Error);
        }

        public bool HasAccessDisplayToday(int displayId)
        {
            // Same display restriction as HasAccessDisplay, but without time checks: the result is
            // true when there are no active rules or at least one rule applies today.
            if (AccessList().Count > 0 && ConnectedUser.SubscriptionAccesses.GetData().FindBysub_iddisplay_id(Id, displayId) == null)
            {
                return false;
            }

            List<SubscriptionAccessDetail> lDetailRows = AccessDetailsList(displayId, true);

            return lDetailRows.Count == 0 || lDetailRows.Any(d => AppliesToday(d.DayOfWeek));
        }

        private bool AppliesToday(DayType aDay)
        {
            // Uses the weekday of Now's date. Weekdays are Monday to Friday, and the weekend is
            // Saturday and Sunday.
            DayOfWeek lWeekday = Now.Date.DayOfWeek;

            switch (aDay)
            {
                case DayType.AllDays:
                    return true;
                case DayType.Weekdays:
                    return !(lWeekday == DayOfWeek.Sunday || lWeekday == DayOfWeek.Saturday);
                case DayType.Weekend:
                    return lWeekday == DayOfWeek.Sunday || lWeekday == DayOfWeek.Saturday;
                case DayType.Monday:
                    return lWeekday == DayOfWeek.Monday;
                case DayType.Tuesday:
                    return lWeekday == DayOfWeek.Tuesday;
                case DayType.Wednessday:
                    return lWeekday == DayOfWeek.Wednesday;
                case DayType.Thursday:
                    return lWeekday == DayOfWeek.Thursday;
                case DayType.Friday:
                    return lWeekday == DayOfWeek.Friday;
                case DayType.Saturday:
                    return lWeekday == DayOfWeek.Saturday;
                case DayType.Sunday:
                    return lWeekday == DayOfWeek.Sunday;
                default:
                    // An unknown day type never applies.
                    return false;
            }
        }

        #endregion

        #endregion
    }
}
