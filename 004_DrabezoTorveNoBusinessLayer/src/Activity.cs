/*
 * Wraps one row of the planner's activity table (STSET) and exposes its columns as typed
 * properties, turning nullable columns into defaults such as 0, empty text or None. An instance is
 * loaded by set id, by numeric id or from an existing row, or created blank. Update then inserts
 * or updates the row, and afterwards saves the visit type, class level, web price and invoice
 * wording, which live outside the typed row and are read and written with direct SQL on first use.
 * Related lists (equipment, subscriptions, prices, statuses, options, employees, rooms, calendar
 * items) load lazily per instance and are dropped when the matching link method rewrites them. The
 * set id the row was loaded under is kept, so a rename can be carried into calendar items, levels
 * and price rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.Data;
using Drabezo.TorveNo.BusinessLayer.Planner;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.BusinessLayer.Levels;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Activity : BaseImageEntity, IImageEntity
    {
        /// <summary>
        /// Shared by every activity: the _imageFormat and _imageMaxSize overrides read these
        /// statics, so changing them changes how all activity pictures are handled.
        /// </summary>
        public static ImageFormat ImageFormat = ImageFormat.Png;
        public static int ImageMaxSize = 512;

        /// <summary>
        /// The typed row that every property reads and writes. Nothing reaches the database until
        /// Update, except the members further down that run their own SQL.
        /// </summary>
        private STSETRow _row = null;
        /// <summary>
        /// The set id the row had when it was loaded or last saved. Update compares it with SetId
        /// to detect a rename, and Delete uses it to detach calendar items. It is empty for a new
        /// activity.
        /// </summary>
        private string _orgId;

        public bool CloseContact
        {
            // True when the contact count is positive; zero or negative means no close contact.
            get { return _row.contact_nbr > 0; }
        }

        public int ColorId
        {
            get { return _row.color; }
        }

        public bool HasfixedStartMinute
        {
            // Only checks that the minute column is set; the hour is tracked separately by
            // HasfixedStartHour.
            get { return !_row.Isfixed_start_minNull(); }
        }

        /// <summary>
        /// Lazy caches for the related lists. Each is built on first access from the current set
        /// id. Where links are rewritten, the cache is reset to null so the next read reloads it.
        /// </summary>
        private Equipments _equipments = null;
        private ActivitySubs _activitySubs = null;
        private ActivityPopupValues _activityPopupValues = null;
        private ActivityPrices _activityPrices = null;
        private ActivityStatuses _activityStatusses = null;
        private ActivityOptions _activityOptions = null;
        private CalendarItems _calendaritems = null;
        private Employees _employee = null;
        private Rooms _rooms = null;

        protected override ImageFormat _imageFormat 
        { 
            get { return ImageFormat; }
        }

        protected override int _imageMaxSize
        {
            get { return ImageMaxSize;  }
        }

        /// <summary>
        /// Always false for an activity.
        /// </summary>
        public override bool IsInUse()
        {
            return false;
        }

        public ImageInfo ImageInfo
        {
            get
            {
                // Null when there is no picture. Otherwise it returns a query-string style
                // reference built from the numeric Id and the format extension, together with the
                // picture hash.
                if (!HasImage)
                    return null;

                return new ImageInfo()
                {
                    Url = string.Format("type=activity&data={0}&format={1}", Id, ImageFormatExtension),
                    HashSha1 = ImageHash
                };
            }
        }

        /// <summary>
        /// Loads by set id. Any row count other than exactly one, including none, throws
        /// ActivityNotFound. The requested id becomes _orgId.
        /// </summary>
        public Activity(ConnectedUser aConnectedUser, string aSetId)
        {
            ConnectedUser = aConnectedUser;

            using (STSETTableAdapter adapter = TableAdapters.SetTableAdapter)
            {
                STSETDataTable table = adapter.GetDataBySetId(aSetId);
                if (table.Rows.Count != 1)
                    throw new BLException(ReturnCodes.ActivityNotFound);
                _row = (STSETRow)table.Rows[0];
                _orgId = aSetId;
            }
        }

        /// <summary>
        /// Loads by numeric program id under the same one-row rule. _orgId is taken from the row,
        /// since only the number was given.
        /// </summary>
        public Activity(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;

            using (STSETTableAdapter adapter = TableAdapters.SetTableAdapter)
            {
                STSETDataTable table = adapter.GetDataById(aId);
                if (table.Rows.Count != 1)
                    throw new BLException(ReturnCodes.ActivityNotFound);
                _row = (STSETRow)table.Rows[0];
                _orgId = _row.set_id;
            }
        }

        /// <summary>
        /// Wraps a row already loaded elsewhere, with no query. The row object is shared, so edits
        /// made here change it in its table too.
        /// </summary>
        public Activity(ConnectedUser aConnectedUser, STSETRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
            _orgId = aRow.set_id;
        }

        /// <summary>
        /// Builds a detached row with defaults for a new activity and marks it IsNew, so Update
        /// inserts it. check_min_items gets DateTime's default (year 1), which Update treats as
        /// unset because it only passes dates after 1990. Active and allow_leads start true; the
        /// caller must assign the set id.
        /// </summary>
        public Activity(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;

            STSETDataTable table = new STSETDataTable();
            _row = table.NewSTSETRow();
            _row.check_min_items = new DateTime();
            _row.reminder_hours = 0;
            _row.lookup_date = false;
            _row.duration_minutes = 0;
            _row.deduct_credit = false;
            _row.cancel_until = 0;
            _row.contact_nbr = 0;
            _row.contact_minutes = 0;
            _row.color = 0;
            _row.vat = decimal.Zero;
            _row.revenue_id = 0;
            _row.item_type = 0;
            _row.mandatory_2nd_member = false;
            _row.group_id = 0;
            _row.min_items = 0;
            _row.max_available = 0;
            _row.cost_1 = decimal.Zero;
            _row.cost_2 = decimal.Zero;
            _row.cost_3 = decimal.Zero;
            _row.active = true;
            _row.web_visible = false;
            _row.private_item = false;
            _row.allow_leads = true;
            _orgId = string.Empty;
            _row.min_age = 0;
            _row.max_age = 0;
            IsNew = true;
        }

        public string SetId
        {
            get { return _row.set_id; }
            // Cut to 50 characters, the width used for set ids elsewhere in this class
            // (FreeCopyName and the @set parameters).
            set { _row.set_id = Truncate(value, 50); }
        }

        public override int Id
        {
            // For a new activity this is not the database value until Update re-reads the inserted
            // row.
            get { return _row.program_id; }
        }

        [Translatable(TranslationType.ActivityDescription)]
        public override string Description
        {
            // Reads and writes the same set_id column as SetId, so changing the description
            // renames the activity's key.
            get { return _row.set_id; }
            set { _row.set_id = value; }
        }

        public bool PrivateItem
        {
            get { return _row.private_item; }
            set { _row.private_item = value; }
        }

        public bool AllowLeads
        {
            get { return _row.allow_leads; }
            set { _row.allow_leads = value; }
        }

        public decimal Vat
        {
            get { return _row.vat; }
            set { _row.vat = value; }
        }

        public decimal Cost1
        {
            // The getters round the stored cost with RoundMoneyNoRule, while the setters store the
            // value unrounded, so a value read back may differ from the one set.
            get { return ConnectedUser.RoundMoneyNoRule(_row.cost_1); }
            set { _row.cost_1 = value; }
        }

        public decimal Cost2
        {
            get { return ConnectedUser.RoundMoneyNoRule(_row.cost_2); }
            set { _row.cost_2 = value; }
        }

        public decimal Cost3
        {
            get { return ConnectedUser.RoundMoneyNoRule(_row.cost_3); }
            set { _row.cost_3 = value; }
        }

        public bool HasCosts
        {
            // Uses the raw, unrounded columns; any positive cost counts.
            get { return (_row.cost_1 > decimal.Zero || _row.cost_2 > decimal.Zero || _row.cost_3 > decimal.Zero); }
        }

        public override bool Active
        {
            get { return _row.active; }
            set { _row.active = value; }
        }

        [Translatable(TranslationType.ActivityWebTitle)]
        public string WebTitle
        {
            get 
            {
                // A null title or note reads as empty text. The setters cut the value to 50 and
                // 2000 characters.
                if (_row.Isweb_titleNull())
                {
                    return string.Empty;
                }
                else
                {
                    return _row.web_title; 
                }
            }
            set { _row.web_title = Truncate(value, 50); }
        }

        [Translatable(TranslationType.ActivityWebNote)]
        public string WebNote
        {
            get 
            { 
                if (_row.Isweb_noteNull())
                {
                    return string.Empty;
                }
                else
                {
                    return _row.web_note; 
                }
            }
            set { _row.web_note = Truncate(value, 2000); }
        }

        /// <summary>
        /// An empty translation counts as missing and falls back to the untranslated text. The
        /// title and note helpers below follow the same rule.
        /// </summary>
        public string DescriptionTranslation(string langid)
        {
            var lTranslation = ConnectedUser.Translations.Translate(Id, TranslationType.ActivityDescription, langid);
            if (lTranslation != string.Empty)
                return lTranslation;
            else
                return Description;
        }

        public string WebTitleTranslation(string langid)
        {
            var lTranslation = ConnectedUser.Translations.Translate(Id, TranslationType.ActivityWebTitle, langid);
            if (lTranslation != string.Empty)
                return lTranslation;
            else
                return WebTitle;
        }

        public string WebNoteTranslation(string langid)
        {
            var lTranslation = ConnectedUser.Translations.Translate(Id, TranslationType.ActivityWebNote, langid);
            if (lTranslation != string.Empty)
                return lTranslation;
            else
                return WebNote;
        }

        public bool WebVisible
        {
            get { return _row.web_visible; }
            set { _row.web_visible = value; }
        }

        public bool DeductCredit
        {
            get { return _row.deduct_credit; }
            set { _row.deduct_credit = value; }
        }

        public bool BookViaDateAllowed
        {
            get { return _row.lookup_date; }
            set { _row.lookup_date = value; }
        }

        public int DurationMinutes
        {
            get { return _row.duration_minutes; }
            set { _row.duration_minutes = value; }
        }

        public int CancelUntilMinutes
        {
            // A null cancel limit reads as 0 minutes.
            get { if (_row.Iscancel_untilNull()) return 0; return _row.cancel_until; }
            set { _row.cancel_until = value; }
        }

        public int? AutoCancelMinutes
        {
            get { if (_row.Isauto_cancel_minutesNull()) return null; return _row.auto_cancel_minutes; }
            // Null clears the column, so "no auto-cancel" is a database null rather than 0.
            set { if (value == null) _row.Setauto_cancel_minutesNull(); else _row.auto_cancel_minutes = value.Value; }
        }

        public EmployeeNotificationType EmployeeNotification
        {
            // A null column reads as None; any other value is cast without a range check.
            get { if (_row.Isemp_mail_idNull()) return EmployeeNotificationType.None; return (EmployeeNotificationType)_row.emp_mail_id; }
            set { _row.emp_mail_id = (int)value; }
        }

        public int ReservationEmailId
        {
            get { if (!_row.Isreservation_mail_idNull()) return _row.reservation_mail_id; else return 0; }
            // Zero or negative stores null, and a null column reads back as 0. CancellationEmailId
            // and RatingDays follow the same rule.
            set { if (value > 0) _row.reservation_mail_id = value; else _row.Setreservation_mail_idNull(); }
        }

        public int CancellationEmailId
        {
            get { if (!_row.Iscancel_mail_idNull()) return _row.cancel_mail_id; else return 0; }
            set { if (value > 0) _row.cancel_mail_id = value; else _row.Setcancel_mail_idNull(); }
        }

        public int RatingDays
        {
            get { if (!_row.Israting_daysNull()) return _row.rating_days; return 0; }
            set { if (value > 0) _row.rating_days = value; else _row.Setrating_daysNull(); }
        }

        public int ContactNumber
        {
            get { return _row.contact_nbr; }
            set { _row.contact_nbr = value; }
        }

        public int MinAge
        {
            get { if (!_row.Ismin_ageNull()) return _row.min_age; else return 0; }
            // Null reads as 0. The setter stores 0 as 0, not null; MaxAge behaves the same way.
            set { _row.min_age = value; }
        }

        public int MaxAge
        {
            get { if (!_row.Ismax_ageNull()) return _row.max_age; else return 0; }
            set { _row.max_age = value; }
        }

        public Color Color
        {
            // Stored as a packed ARGB integer. Color.FromArgb(0), the value the new-activity
            // constructor leaves, is fully transparent black.
            get { return Color.FromArgb(_row.color); }
            set { _row.color = value.ToArgb(); }
        }

        public bool Mandatory2ndMember
        {
            get { return _row.mandatory_2nd_member; }
            set { _row.mandatory_2nd_member = value; }
        }

        public bool CostTypePerActivity
        {
            // True only when cost_type is 1 and a second member is mandatory. A null cost_type, or
            // no mandatory second member, gives false. The setter writes 1 or 0 regardless of
            // Mandatory2ndMember.
            get { if (_row.Iscost_typeNull()) return false; if (!Mandatory2ndMember) return false; return (_row.cost_type == 1); }
            set { if (value) _row.cost_type = 1; else _row.cost_type = 0; }
        }

        public ActivityCostType ActivityCostType
        {
            get
            {
                // Series activities choose between prorata pricing (cost_type 3) and full-series
                // pricing. Every other type falls back to CostTypePerActivity. For example, a
                // group activity with cost_type 1 but no mandatory second member reads as
                // PricePerPerson2ndMemberMandatory. The setter writes the enum's integer directly.
                if (Type == SetType.Series)
                {
                    if (!_row.Iscost_typeNull() && _row.cost_type == 3)
                        return ActivityCostType.PriceProrataSeries;
                    return ActivityCostType.PriceFullSeries;
                }
                if (CostTypePerActivity)
                    return ActivityCostType.PriceWholeActivity2ndMemberMandatory;
                return ActivityCostType.PricePerPerson2ndMemberMandatory;
            }
            set
            {
                _row.cost_type = (int)value;
            }
        }

        public override int OwnerId
        {
            get { return _row.owner_id; }
            set { _row.owner_id = value; }
        }

        public int Maximum
        {
            get { return _row.max_available; }
            set { _row.max_available = value; }
        }

        public int Minimum
        {
            get { return _row.min_items; }
            set { _row.min_items = value; }
        }

        public int GroupId
        {
            get { return _row.group_id; }
            set { _row.group_id = value; }
        }

        public int RevenueId
        {
            // Null or 0 reads as 1, so the getter never returns 0.
            get { if ((!_row.Isrevenue_idNull()) && (_row.revenue_id != 0)) return _row.revenue_id; return 1; }
            set { _row.revenue_id = value; }
        }

        public bool HasCreditsUsed
        {
            // Null or non-positive reads as false. The setter can only clear: false sets the
            // column to null, and true is ignored. Use CreditsUsed to store a count.
            get { if (_row.Isvisits_usedNull()) return false; return (_row.visits_used > 0); }
            set { if (value == false) _row.Setvisits_usedNull(); }
        }

        public int CreditsUsed
        {
            // Reads the typed column directly, and a typed row throws when a null column is read
            // this way, so check HasCreditsUsed first.
            get { return _row.visits_used; }
            set { _row.visits_used = value; }
        }

        public bool PayPerUse
        {
            // A null column reads as false here, but as true for UseSubscription below.
            get { if (_row.Ispay_per_useNull()) return false; else return _row.pay_per_use;  }
            set { _row.pay_per_use = value; }
        }

        public bool UseSubscription
        {
            get { if (_row.Isuse_subscriptionNull()) return true; else return _row.use_subscription; }
            set { _row.use_subscription = value; }
        }

        public bool HasfixedStartHour
        {
            get { return !_row.Isfixed_start_hourNull(); }
            set
            {
                // Setting false clears both hour and minute. Setting true does nothing, because a
                // start hour exists only once FixedStartHour is assigned.
                if (!value)
                {
                    _row.Setfixed_start_hourNull();
                    _row.Setfixed_start_minNull();
                }
            }
        }

        public int FixedStartHour
        {
            get { if (!_row.Isfixed_start_hourNull()) return _row.fixed_start_hour; return 0; }
            set { _row.fixed_start_hour = value; }
        }

        public int FixedStartMinute
        {
            get { if (!_row.Isfixed_start_minNull()) return _row.fixed_start_min; return 0; }
            set { _row.fixed_start_min = value; }
        }

        public SetType Type
        {
            // An item_type of 0 reads as GroupActivity.
            get { if (_row.item_type != 0) return (SetType)_row.item_type; return SetType.GroupActivity; }
            set { _row.item_type = (int)value; }
        }

        public PopupType PopupType
        {
            // Null reads as None. TryResolvePopupAnswer switches on this value.
            get { if (_row.Ispopup_typeNull()) return PopupType.None; return (PopupType)_row.popup_type; }
            set { _row.popup_type = (int)value; }
        }

        [Translatable(TranslationType.ActivityPopupQuestion)]
        public string PopupQuestion
        {
            get { if (_row.Ispopup_questionNull()) return string.Empty; return _row.popup_question; }
            set { _row.popup_question = value; }
        }

        public string PopupQuestionTranslation(string aLangId)
        {
            // Unlike the other translation helpers, the fallback text is passed to
            // TranslateOrDefault rather than applied here.
            return ConnectedUser.Translations.TranslateOrDefault(Id, TranslationType.ActivityPopupQuestion, aLangId, PopupQuestion);
        }

        /// <summary>
        /// Checks a member's popup answer against the popup type and fills in what should be
        /// stored. Free text always succeeds with the trimmed text, and mandatory free text fails
        /// when that text is empty. For a list, only active values count: a matching id wins,
        /// otherwise the text is compared case-insensitively with each trimmed description or its
        /// translation. The stored answer is the value's own description, so " large " matching
        /// "Large" stores "Large" and its id. A list with no active values, and any other popup
        /// type, succeed with empty outputs.
        /// </summary>
        public bool TryResolvePopupAnswer(string aAnswer, int? aPopupId, string aLangId, out string aStoredAnswer, out int? aStoredPopupId)
        {
            aStoredAnswer = string.Empty;
            aStoredPopupId = null;
            // A null answer is treated as empty, and surrounding spaces are dropped before any
            // check.
            var lAnswer = (aAnswer ?? string.Empty).Trim();

            switch (PopupType)
            {
                case PopupType.FreeText:
                    aStoredAnswer = lAnswer;
                    return true;

                case PopupType.FreeTextMandatory:
                    aStoredAnswer = lAnswer;
                    return lAnswer.Length > 0;

                case PopupType.ListOfValues:
                    var lValues = PopupValues.Where(x => x.PopupValue != null && x.PopupValue.Active).Select(x => x.PopupValue).ToList();
                    if (lValues.Count == 0)
                        return true;
                    var lById = aPopupId != null ? lValues.FirstOrDefault(x => x.Id == aPopupId.Value) : null;
                    // Blank text never matches by text, so an empty answer with no matching id
                    // fails.
                    var lByText = lAnswer.Length == 0
                        ? null as PopupValue
                        : lValues.FirstOrDefault(x => string.Equals(x.Description?.Trim(), lAnswer, StringComparison.OrdinalIgnoreCase)
                            || (!string.IsNullOrEmpty(aLangId) && string.Equals(x.DescriptionTranslation(aLangId)?.Trim(), lAnswer, StringComparison.OrdinalIgnoreCase)));
                    var lValue = lById ?? lByText;
                    if (lValue == null)
                        return false;
                    aStoredAnswer = lValue.Description;
                    aStoredPopupId = lValue.Id;
                    return true;
            }
            return true;
        }

        public ActivityGroup Group
        {
            // Looked up again on every read; the result is not cached.
            get { return ConnectedUser.ActivityGroups.FindById(_row.group_id); }
        }

        public Equipments Equipments
        {
            get
            {
                if (_equipments == null)
                {
                    _equipments = new Equipments(ConnectedUser, _row.set_id);
                }
                return _equipments;
            }
        }

        public bool HasActivitySubs
        {
            get
            {
                if (_activitySubs == null)
                {
                    _activitySubs = new ActivitySubs(ConnectedUser, _row.set_id);
                }
                // Builds the subscription cache if needed, then counts the rows its GetData
                // returns, every time this property is read.
                return (_activitySubs.GetData().Rows.Count > 0);
            }
        }

        public ActivitySubs ActivitySubs
        {
            get
            {
                if (_activitySubs == null)
                {
                    _activitySubs = new ActivitySubs(ConnectedUser, _row.set_id);
                }
                return _activitySubs;
            }
        }

        public ActivityPopupValues PopupValues
        {
            get
            {
                if (_activityPopupValues == null)
                {
                    _activityPopupValues = new ActivityPopupValues(ConnectedUser, _row.set_id);
                }
                return _activityPopupValues;
            }
        }

        public ActivityPrices Prices
        {
            get
            {
                if (_activityPrices == null)
                {
                    _activityPrices = new ActivityPrices(ConnectedUser, _row.set_id);
                }
                return _activityPrices;
            }
        }

        public bool HasPrices
        {
            get
            {
                // Reports active prices only; Copy uses Prices.Count, which counts every price.
                return Prices.HasActive;
            }
        }

        public bool HasActivityStatusses
        {
            get
            {
                if (_activityStatusses == null)
                {
                    _activityStatusses = new ActivityStatuses(ConnectedUser, _row.set_id);
                }
                return (_activityStatusses.Count > 0);
            }
        }

        public ActivityStatuses ActivityStatuses
        {
            get
            {
                if (_activityStatusses == null)
                {
                    _activityStatusses = new ActivityStatuses(ConnectedUser, _row.set_id);
                }
                return _activityStatusses;
            }
        }

        /// <summary>
        /// Applies the reduction of the first activity status whose status id equals the member's;
        /// later matches are ignored. A null member, or a status id of zero or less, returns the
        /// cost untouched.
        /// </summary>
        public decimal ApplyStatusReduction(decimal aCost, Member aMember)
        {
            if (aMember == null || aMember.StatusId <= 0)
                return aCost;
            var lCost = aCost;
            foreach (var lStatus in ActivityStatuses)
            {
                if (lStatus.StatusId != aMember.StatusId)
                    continue;
                // A fixed amount takes precedence over a percentage, and only the percentage path
                // is rounded with RoundMoney. Cost 20 with 10% gives RoundMoney(20 - 20/100*10) =
                // 18. A fixed 25 gives -5, which the last line clamps to 0. A matching status with
                // neither value leaves the cost as it was.
                if (lStatus.ReductionAmount != null)
                    lCost -= lStatus.ReductionAmount.Value;
                else if (lStatus.ReductionPercentage != null)
                    lCost = ConnectedUser.RoundMoney(lCost - lCost / 100 * lStatus.ReductionPercentage.Value);
                break;
            }
            // The result is never negative.
            return lCost < decimal.Zero ? decimal.Zero : lCost;
        }

        public bool HasActivityOptions
        {
            get
            {
                if (_activityOptions == null)
                {
                    _activityOptions = new ActivityOptions(ConnectedUser, _row.set_id);
                }
                return (_activityOptions.GetData().Rows.Count > 0);
            }
        }

        public ActivityOptions ActivityOptions
        {
            get
            {
                if (_activityOptions == null)
                {
                    _activityOptions = new ActivityOptions(ConnectedUser, _row.set_id);
                }
                return _activityOptions;
            }
        }

        public Employees Employees
        {
            get
            {
                if (_employee == null)
                {
                    _employee = new Employees(ConnectedUser, _row.set_id, 0, 0);
                }
                return _employee;
            }
        }

        /// <summary>
        /// Keeps one cached room list and rebuilds it whenever the requested calendar group differs
        /// from the cached list's CalendarGroupId. A group of 0 or less loads the activity's rooms
        /// without a calendar group.
        /// </summary>
        public Rooms Rooms(int aCalendarGroup = 0)
        {
            if (_rooms == null || _rooms.CalendarGroupId != aCalendarGroup)
            {
                if(aCalendarGroup > 0)
                {
                    _rooms = new Rooms(ConnectedUser, aCalendarGroup, _row.set_id);
                }
                else
                {
                    _rooms = new Rooms(ConnectedUser, _row.set_id);
                }
            }
            return _rooms;
        }

        /// <summary>
        /// For a new activity, inserts the row and re-reads it by SetId to obtain values the
        /// database assigns, such as Id. For an existing one, carries a renamed set id into
        /// dependent data and then updates the row. In both cases the visit type, class level, web
        /// price and invoice wording are saved afterwards, once the row exists under its final set
        /// id. Always returns a default ReturnModel; errors either propagate or are logged by the
        /// save helpers.
        /// </summary>
        public override ReturnModel Update(string aEmployee = "")
        {
            if (IsNew)
            {
                DateTime? lCheckMinItems;
                lCheckMinItems = null;
                // Dates in 1990 or earlier, including the year-1 default of a new row, are sent as
                // null.
                if (!_row.Ischeck_min_itemsNull())
                    if (_row.check_min_items.Year > 1990)
                        lCheckMinItems = _row.check_min_items;
                int? lCreditsUsed;
                lCreditsUsed = null;
                // A null or zero credit count is inserted as null.
                if (HasCreditsUsed)
                    lCreditsUsed = CreditsUsed;

                string lPictureHash = null;
                if (!_row.Ispicture_hashNull())
                    lPictureHash = _row.picture_hash;

                using (STSETTableAdapter adapter = TableAdapters.SetTableAdapter)
                {
                    // Every column is passed by position, so the argument order must match the
                    // adapter's Insert signature.
                    adapter.Insert(
                        SetId, 
                        Minimum, 
                        lCheckMinItems,
                        null,
                        BookViaDateAllowed, 
                        DurationMinutes, 
                        Maximum, 
                        Vat, 
                        DeductCredit, 
                        CancelUntilMinutes, 
                        ContactNumber, 
                        _row.contact_minutes,
                        _row.color,
                        _row.revenue_id, 
                        (int)Type, 
                        Cost1, 
                        Cost2, 
                        Cost3, 
                        Mandatory2ndMember, 
                        GroupId, 
                        lCreditsUsed, 
                        null, 
                        null, 
                        OwnerId, 
                        Active, 
                        lPictureHash, 
                        WebVisible, 
                        WebTitle, 
                        WebNote, 
                        AutoCancelMinutes, 
                        (int)PopupType, 
                        PopupQuestion, 
                        null, 
                        0, 
                        PayPerUse,
                        UseSubscription,
                        PrivateItem,
                        (int)EmployeeNotification,
                        RatingDays,
                        MinAge,
                        MaxAge,
                        AllowLeads,
                        ReservationEmailId <= 0 ? (int?)null : ReservationEmailId,
                        CancellationEmailId <= 0 ? (int?)null : CancellationEmailId);

                    STSETDataTable lTable = new STSETDataTable();
                    // Re-reads by SetId because Insert does not hand back the new row; Rows[0]
                    // takes the first row found.
                    adapter.FillBySetId(lTable, SetId);
                    _row = (STSETRow)lTable.Rows[0];
                    // The picture is written only now, because UpdateImage saves by Id, which the
                    // re-read row supplies.
                    UpdateImage();
                    ImageChanged = false;

                    // From here on, the saved set id is the reference for rename detection.
                    _orgId = SetId;

                    IsNew = false;
                    WriteChangeLog("ACTIVITY", Id, aEmployee, Translate("BtnAdd"), string.Empty, SetId, OwnerId);
                }
            }
            else
            {
                // Changes are collected before adapter.Update, which accepts the row's changes and
                // would leave nothing to compare.
                var lChanges = CollectRowChanges(_row);
                // A rename must reach everything keyed by the old set id before the row is saved.
                // Calendar items are pointed at the new id, the level store renames its entry, and
                // every price row is re-keyed. The cached prices and all calendar-group set lists
                // are then dropped so they reload under the new id.
                if(SetId != _orgId)
                {
                    using (var lConnection = ConnectedUser.GetConnection())
                    {
                        Drabezo.TorveNo.DataLayer.DLCalendarItems.ResetPlanSetId(lConnection, SetId, _orgId);
                    }

                    new Levels.LevelStore(ConnectedUser).RenameActivity(_orgId, SetId);

                    var lSetPrice = new Drabezo.TorveNo.DataLayer.DLPlanner.STSETPRICEDataTable();
                    using (STSETPRICETableAdapter lSetPriceAdapter = TableAdapters.SetPriceTableAdapter)
                    {
                        lSetPriceAdapter.FillBySetId(lSetPrice, _orgId);
                        foreach (STSETPRICERow lRow in lSetPrice)
                            lRow.set_id = SetId;
                        lSetPriceAdapter.Update(lSetPrice);
                        _activityPrices = null;
                        foreach (var cg in ConnectedUser.CalendarGroups.CalendarGroupList)
                            cg.CalendarGroupSets = null;
                    }
                    ConnectedUser.CalendarGroupSets = null;
                }

                // Set before the save, so a later Update does not repeat the rename steps.
                _orgId = SetId;
                using (STSETTableAdapter adapter = TableAdapters.SetTableAdapter)
                {
                    adapter.Update(_row);
                    WriteChangeLog("ACTIVITY", Id, aEmployee, lChanges, OwnerId);

                    // The picture is written only when it was replaced since the last save.
                    if (ImageChanged)
                    {
                        UpdateImage();
                        ImageChanged = false;
                    }
                }
            }

            // These run on every Update, but each returns early unless its own value changed. They
            // write by SetId, so they must come after the rename and insert above.
            SaveVisitType();
            SaveClassLevel(aEmployee);
            SaveWebPrice(aEmployee);
            SaveInvoiceDescription(aEmployee);

            return new ReturnModel();
        }

        /// <summary>
        /// The web price fields live in columns outside the typed row. They load together on first
        /// access, are tracked by mWebPriceChanged, and are written by SaveWebPrice during Update.
        /// </summary>
        private decimal? mWebBasePrice;
        private bool mWebPriceLoaded = false;
        private string mWebPriceLabel = string.Empty;
        private bool mWebPriceChanged = false;

        /// <summary>What the web page strikes through next to the session cost, when there is a real difference.</summary>
        public decimal? WebBasePrice
        {
            // The getter loads before returning, so reading on a fresh instance queries the
            // database once.
            get { EnsureWebPrice(); return mWebBasePrice; }
            set
            {
                EnsureWebPrice();
                // Zero, negative and null all mean no base price and are kept as null. The value
                // loads first, so the comparison is against the stored value and a later load
                // cannot overwrite what was set. Setting the same value leaves the changed flag
                // alone.
                decimal? lValue = value.HasValue && value.Value > decimal.Zero ? (decimal?)value.Value : null;
                if (lValue == mWebBasePrice)
                    return;
                mWebBasePrice = lValue;
                mWebPriceChanged = true;
            }
        }

        /// <summary>Names the pricing basis on the web page.</summary>
        [Translatable(TranslationType.ActivityPriceLabel)]
        public string WebPriceLabel
        {
            get { EnsureWebPrice(); return mWebPriceLabel; }
            set
            {
                EnsureWebPrice();
                // Trimmed and cut to 50 characters, the width of the @label parameter in
                // SaveWebPrice; null becomes empty.
                string lValue = Truncate((value ?? string.Empty).Trim(), 50);
                if (lValue == mWebPriceLabel)
                    return;
                mWebPriceLabel = lValue;
                mWebPriceChanged = true;
            }
        }

        public string WebPriceLabelTranslation(string aLangId)
        {
            // A null or empty language skips the lookup. The language id is uppercased before
            // translating, and an empty translation falls back to the label.
            string lTranslation = string.IsNullOrEmpty(aLangId) ? string.Empty : ConnectedUser.Translations.Translate(Id, TranslationType.ActivityPriceLabel, aLangId.ToUpperInvariant());
            return lTranslation != string.Empty ? lTranslation : WebPriceLabel;
        }

        /// <summary>The figure to display next to the session cost, or null when there is nothing worth striking through.</summary>
        public decimal? WebStrikePrice(decimal aSessionCost)
        {
            // The base price is returned only when it is above the session cost. Base 15 against
            // cost 12 gives 15, rounded with RoundMoneyNoRule; a base of 12 or 10 against 12 gives
            // null.
            var lBasePrice = WebBasePrice;
            return lBasePrice.HasValue && lBasePrice.Value > aSessionCost ? (decimal?)ConnectedUser.RoundMoneyNoRule(lBasePrice.Value) : null;
        }

        /// <summary>
        /// Loads once per instance. The loaded flag is set before the query, so a failure is logged
        /// and not retried, leaving null and empty text in place. New or unnamed activities skip
        /// the query.
        /// </summary>
        private void EnsureWebPrice()
        {
            if (mWebPriceLoaded)
                return;
            mWebPriceLoaded = true;
            if (IsNew || string.IsNullOrEmpty(SetId))
                return;
            try
            {
                // The batch only selects when the web_price_label column exists; otherwise no row
                // is read and the defaults stay.
                using (var lConnection = ConnectedUser.GetConnection())
                using (var lCommand = new SqlCommand("IF COL_LENGTH('Planner.STSET', 'web_price_label') IS NOT NULL\r\n    EXEC sp_executesql N'SELECT web_base_price, web_price_label FROM Planner.STSET WHERE set_id = @set', N'@set nvarchar(50)', @set = @set", lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@set", SetId);
                    using (var lReader = lCommand.ExecuteReader())
                        if (lReader.Read())
                        {
                            mWebBasePrice = lReader.IsDBNull(0) ? (decimal?)null : lReader.GetDecimal(0);
                            mWebPriceLabel = lReader.IsDBNull(1) ? string.Empty : lReader.GetString(1);
                        }
                }
            }
            catch (Exception lEx)
            {
                ConnectedUser.InsertLoggingError(lEx, "Activity.ReadWebPrice");
            }
        }

        /// <summary>
        /// Writes both web price columns in one UPDATE. It first reads the stored values, so each
        /// real difference is logged separately, with prices formatted as 0.00. A null price and an
        /// empty label are written as database nulls. The changed flag is cleared only after the
        /// UPDATE runs, so after a logged failure the next Update tries again.
        /// </summary>
        private void SaveWebPrice(string aEmployee)
        {
            if (!mWebPriceChanged || string.IsNullOrEmpty(SetId))
                return;
            try
            {
                decimal? lOldPrice = null;
                string lOldLabel = string.Empty;
                using (var lConnection = ConnectedUser.GetConnection())
                {
                    using (var lReadCommand = new SqlCommand("SELECT web_base_price, web_price_label FROM Planner.STSET WHERE set_id = @set", lConnection))
                    {
                        lReadCommand.CommandTimeout = 30;
                        lReadCommand.Parameters.AddWithValue("@set", SetId);
                        using (var lReader = lReadCommand.ExecuteReader())
                            if (lReader.Read())
                            {
                                lOldPrice = lReader.IsDBNull(0) ? (decimal?)null : lReader.GetDecimal(0);
                                lOldLabel = lReader.IsDBNull(1) ? string.Empty : lReader.GetString(1);
                            }
                    }

                    using (var lWriteCommand = new SqlCommand("UPDATE Planner.STSET SET web_base_price = @price, web_price_label = @label WHERE set_id = @set", lConnection))
                    {
                        lWriteCommand.CommandTimeout = 30;
                        lWriteCommand.Parameters.Add("@price", SqlDbType.Money).Value = mWebBasePrice.HasValue ? (object)mWebBasePrice.Value : DBNull.Value;
                        lWriteCommand.Parameters.Add("@label", SqlDbType.NVarChar, 50).Value = mWebPriceLabel.Length > 0 ? (object)mWebPriceLabel : DBNull.Value;
                        lWriteCommand.Parameters.AddWithValue("@set", SetId);
                        lWriteCommand.ExecuteNonQuery();
                    }
                    mWebPriceChanged = false;

                    if (lOldPrice != mWebBasePrice)
                        WriteChangeLog("ACTIVITY", Id, aEmployee, "web_base_price", lOldPrice == null ? string.Empty : lOldPrice.Value.ToString("0.00"), mWebBasePrice == null ? string.Empty : mWebBasePrice.Value.ToString("0.00"), OwnerId);
                    if (lOldLabel != mWebPriceLabel)
                        WriteChangeLog("ACTIVITY", Id, aEmployee, "web_price_label", lOldLabel, mWebPriceLabel, OwnerId);
                }
            }
            catch (Exception lEx)
            {
                ConnectedUser.InsertLoggingError(lEx, "Activity.SaveWebPrice");
            }
        }

        /// <summary>
        /// The invoice wording follows the same pattern as the web price fields: load once, track
        /// changes, save during Update.
        /// </summary>
        private string mInvoiceDescription = string.Empty;
        private bool mInvoiceDescriptionLoaded = false;
        private bool mInvoiceDescriptionChanged = false;

        public string InvoiceDescription
        {
            get { EnsureInvoiceDescription(); return mInvoiceDescription; }
            set
            {
                EnsureInvoiceDescription();
                // Trimmed, with null becoming empty. An unchanged value leaves the flag alone.
                var lValue = (value ?? string.Empty).Trim();
                if (lValue == mInvoiceDescription)
                    return;
                mInvoiceDescription = lValue;
                mInvoiceDescriptionChanged = true;
            }
        }

        private void EnsureInvoiceDescription()
        {
            if (mInvoiceDescriptionLoaded)
                return;
            mInvoiceDescriptionLoaded = true;
            if (IsNew || string.IsNullOrEmpty(SetId))
                return;
            // Goes through the static lookup with no calendar id, so only this set id is used.
            mInvoiceDescription = InvoiceTextForSet(ConnectedUser, SetId, 0);
        }

        private void SaveInvoiceDescription(string aEmployee)
        {
            if (!mInvoiceDescriptionChanged || string.IsNullOrEmpty(SetId))
                return;
            try
            {
                // The stored text is re-read, so the change log shows what was there before this
                // save rather than the value loaded earlier.
                var lOldText = InvoiceTextForSet(ConnectedUser, SetId, 0);
                using (var lConnection = ConnectedUser.GetConnection())
                {
                    using (var lCommand = new SqlCommand("UPDATE Planner.STSET SET invoice_description = @text WHERE set_id = @set", lConnection))
                    {
                        lCommand.CommandTimeout = 30;
                        // Empty wording is stored as null. Size -1 makes this an nvarchar(max)
                        // parameter.
                        lCommand.Parameters.Add("@text", SqlDbType.NVarChar, -1).Value = mInvoiceDescription.Length > 0 ? (object)mInvoiceDescription : DBNull.Value;
                        lCommand.Parameters.AddWithValue("@set", SetId);
                        lCommand.ExecuteNonQuery();
                    }
                    mInvoiceDescriptionChanged = false;
                    if (lOldText != mInvoiceDescription)
                        WriteChangeLog("ACTIVITY", Id, aEmployee, "invoice_description", lOldText, mInvoiceDescription, OwnerId);
                }
            }
            catch (Exception lEx)
            {
                ConnectedUser.InsertLoggingError(lEx, "Activity.SaveInvoiceDescription");
            }
        }

        /// <summary>
        /// The invoice wording of an activity, looked up by its set id or else by the
        /// activity of a calendar occurrence.
        /// </summary>
        public static string InvoiceTextForSet(ConnectedUser aUser, string aSetId, int aCalId)
        {
            // With neither a set id nor a positive calendar id there is nothing to look up.
            if (string.IsNullOrEmpty(aSetId) && aCalId <= 0)
                return string.Empty;
            try
            {
                // If @set names an existing activity, that activity is used; otherwise the
                // activity of calendar occurrence @cal is used. When the invoice_description
                // column does not exist, the batch returns nothing.
                using (var lConnection = aUser.GetConnection())
                using (var lCommand = new SqlCommand("IF COL_LENGTH('Planner.STSET', 'invoice_description') IS NOT NULL\r\n    EXEC sp_executesql N'SELECT TOP 1 s.invoice_description FROM Planner.STSET s\r\n        WHERE s.set_id = ISNULL((SELECT x.set_id FROM Planner.STSET x WHERE x.set_id = @set),\r\n                                (SELECT c.plan_set_id FROM Planner.STCALENDAR c WHERE c.cal_id = @cal))',\r\n        N'@set nvarchar(50), @cal int', @set = @set, @cal = @cal", lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    // A null set id is sent as a database null, so the lookup falls through to the
                    // calendar occurrence.
                    lCommand.Parameters.Add("@set", SqlDbType.NVarChar, 50).Value = aSetId ?? (object)DBNull.Value;
                    lCommand.Parameters.Add("@cal", SqlDbType.Int).Value = aCalId;
                    // A null or DBNull result is not a string and becomes empty text; text that is
                    // found is trimmed. Failures are logged and also give empty text.
                    return lCommand.ExecuteScalar() as string is string lText ? lText.Trim() : string.Empty;
                }
            }
            catch (Exception lEx)
            {
                aUser.InsertLoggingError(lEx, "Activity.InvoiceTextForSet");
                return string.Empty;
            }
        }

        /// <summary>
        /// The invoice wording for many sale lines at once. Reads the column only where it exists.
        /// </summary>
        public static Dictionary<int, string> InvoiceTextsForSaleLines(ConnectedUser aUser, IEnumerable<int> aPosSequenceIds)
        {
            // Null input, or input with no positive ids, gives an empty dictionary. Ids are
            // de-duplicated and queried in chunks of 500, so 1200 ids run as 500, 500 and 200.
            var lTexts = new Dictionary<int, string>();
            var lIds = (aPosSequenceIds ?? Array.Empty<int>()).Where(id => id > 0).Distinct().ToList();
            if (lIds.Count == 0)
                return lTexts;
            try
            {
                using (var lConnection = aUser.GetConnection())
                {
                    for (int lOffset = 0; lOffset < lIds.Count; lOffset += 500)
                    {
                        var lChunk = lIds.GetRange(lOffset, Math.Min(500, lIds.Count - lOffset));
                        // The ids are integers, so joining them puts only digits and commas into
                        // the IN list.
                        var lList = string.Join(",", lChunk);
                        // Resolves each sale line's activity by its own set id, otherwise by its
                        // calendar occurrence. Lines with a positive sub_pay_sequence, and lines
                        // whose wording is blank, are skipped and so are absent from the result.
                        using (var lCommand = new SqlCommand("IF COL_LENGTH('Planner.STSET', 'invoice_description') IS NOT NULL\r\n    EXEC sp_executesql N'SELECT p.pos_sequence_id, s.invoice_description FROM Member.STMEMBERPOS p\r\n        CROSS APPLY (SELECT TOP 1 st.invoice_description FROM Planner.STSET st\r\n                     WHERE st.set_id = ISNULL((SELECT x.set_id FROM Planner.STSET x WHERE x.set_id = p.set_id),\r\n                                             (SELECT c.plan_set_id FROM Planner.STCALENDAR c WHERE c.cal_id = p.cal_id))) s\r\n        WHERE p.pos_sequence_id IN (" + lList + ") AND (p.sub_pay_sequence IS NULL OR p.sub_pay_sequence <= 0)\r\n          AND LEN(LTRIM(RTRIM(ISNULL(s.invoice_description, N'''')))) > 0'", lConnection))
                        {
                            lCommand.CommandTimeout = 30;
                            using (var lReader = lCommand.ExecuteReader())
                                while (lReader.Read())
                                {
                                    var lText = lReader.GetString(1).Trim();
                                    // Keyed by sale line id; a later row for the same id
                                    // overwrites an earlier one.
                                    lTexts[lReader.GetInt32(0)] = lText;
                                }
                        }
                    }
                }
            }
            catch (Exception lEx)
            {
                // An error stops any further chunks, and the dictionary holds whatever was read
                // before it.
                aUser.InsertLoggingError(lEx, "Activity.InvoiceTextsForSaleLines");
            }
            return lTexts;
        }

        /// <summary>
        /// The visit type is kept outside the typed row. It is read on first use and written by
        /// SaveVisitType during Update.
        /// </summary>
        private PosItemType? mVisitType = null;
        private bool mVisitTypeLoaded = false;
        private bool mVisitTypeChanged = false;

        /// <summary>What counts as a visit for this activity. Null for an activity that was never decided on.</summary>
        public PosItemType? VisitType
        {
            get
            {
                if (!mVisitTypeLoaded)
                {
                    mVisitType = ReadVisitType();
                    mVisitTypeLoaded = true;
                }
                return mVisitType;
            }
            // Setting marks the value loaded, so a later get does not overwrite it with the stored
            // value, and marks it for saving. Null is a valid value and is saved as a database
            // null.
            set { mVisitType = value; mVisitTypeLoaded = true; mVisitTypeChanged = true; }
        }

        /// <summary>
        /// What this activity counts as; an activity that was never decided on counts
        /// as access when an access article carries its name.
        /// </summary>
        public PosItemType VisitTypeOrDerived =>
            VisitType ?? (ConnectedUser.PosItems.HasAccessArticle(Description) ? PosItemType.Access : PosItemType.None);

        private PosItemType? ReadVisitType()
        {
            if (string.IsNullOrEmpty(SetId))
                return null;
            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand("SELECT visit_type FROM Planner.STSET WHERE set_id = @set", lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.AddWithValue("@set", SetId);
                    var lValue = lCommand.ExecuteScalar();
                    // A missing row and a database null both read as null; other values are cast
                    // to PosItemType. Errors are logged and read as null.
                    return lValue == null || lValue == DBNull.Value ? (PosItemType?)null : (PosItemType)Convert.ToInt32(lValue);
                }
            }
            catch (Exception lEx)
            {
                ConnectedUser.InsertLoggingError(lEx, "Activity.VisitType");
                return null;
            }
        }

        private void SaveVisitType()
        {
            if (!mVisitTypeChanged || string.IsNullOrEmpty(SetId))
                return;
            // Only the execution is inside the try. A failed UPDATE is logged and leaves the
            // changed flag set, but an error while opening the connection reaches the caller.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("UPDATE Planner.STSET SET visit_type = @type WHERE set_id = @set", lConnection))
            {
                lCommand.CommandTimeout = 30;
                lCommand.Parameters.AddWithValue("@type", mVisitType.HasValue ? (object)(int)mVisitType.Value : DBNull.Value);
                lCommand.Parameters.AddWithValue("@set", SetId);
                try
                {
                    lCommand.ExecuteNonQuery();
                    mVisitTypeChanged = false;
                }
                catch (Exception lEx)
                {
                    ConnectedUser.InsertLoggingError(lEx, "Activity.SaveVisitType");
                }
            }
        }

        /// <summary>
        /// The class level is held here only once it has been set; until then the getter asks the
        /// level store on each read.
        /// </summary>
        private ClassLevel mClassLevel = ClassLevel.None;
        private bool mClassLevelChanged = false;

        /// <summary>
        /// Where on the standard ladder this activity stands, read from and written to the level store.
        /// </summary>
        public ClassLevel ClassLevel
        {
            // The store is queried by the current SetId, which is why Copy reads the level before
            // changing the set id.
            get { return mClassLevelChanged ? mClassLevel : new LevelStore(ConnectedUser).ActivityLevel(SetId); }
            set { mClassLevel = value; mClassLevelChanged = true; }
        }

        /// <summary>
        /// What a member is shown, or <see cref="ClassLevel.None"/> when the ladder
        /// is switched off.
        /// </summary>
        public ClassLevel VisibleClassLevel
        {
            // Builds a LevelStore on each read. When it is enabled, the value comes through
            // ClassLevel, so an unsaved level set on this instance is what is shown.
            get { return new LevelStore(ConnectedUser).Enabled ? ClassLevel : ClassLevel.None; }
        }

        private void SaveClassLevel(string aEmployee)
        {
            if (!mClassLevelChanged || string.IsNullOrEmpty(SetId))
                return;
            try
            {
                // A failure is logged and the changed flag stays set, so the next Update retries.
                new LevelStore(ConnectedUser).SaveActivityLevel(SetId, mClassLevel, aEmployee);
                mClassLevelChanged = false;
            }
            catch (Exception lEx)
            {
                ConnectedUser.InsertLoggingError(lEx, "Activity.SaveClassLevel");
            }
        }

        /// <summary>
        /// Catches only SQL Server's duplicate-key errors, 2627 (unique constraint) and 2601
        /// (unique index). An existing link therefore does not stop the rewrite loop, while any
        /// other error propagates.
        /// </summary>
        private static void InsertLinkIdempotent(Action aInsert)
        {
            try
            {
                aInsert();
            }
            catch (SqlException lEx) when (lEx.Number == 2627 || lEx.Number == 2601)
            {
                // Already linked (unique index).
            }
        }

        /// <summary>
        /// Keeps the integers that parse, in first-seen order, and drops duplicates and non-numeric
        /// items; a null array gives an empty list. For example, {"3","x","3","5"} gives [3, 5].
        /// </summary>
        private static List<int> ParseIds(string[] aIds)
        {
            var lResult = new List<int>();
            foreach (string lItem in aIds ?? Array.Empty<string>())
                if (int.TryParse(lItem, out int lId) && !lResult.Contains(lId))
                    lResult.Add(lId);
            return lResult;
        }

        private void WriteChild(string aType, string aOldValue, string aNewValue)
        {
            // Logs a link change only for an activity with a positive Id, and passes null as the
            // employee.
            if (Id > 0)
                WriteChangeLog("ACTIVITY", Id, null, aType, aOldValue, aNewValue, OwnerId);
        }

        /// <summary>The current links for this activity, with the names the log reads well.</summary>
        private static List<BusinessObject.ChildState> LinkStates(DataTable aAllRows, string aSetId, string aIdColumn, Func<string, string> aName)
        {
            // Pairs each child state with its row by position using Zip, then keeps only rows
            // whose set_id equals aSetId. Both enumerations must list the table's current rows in
            // the same order.
            return BusinessObject.ChildStates(aAllRows, DataRowVersion.Current, new[] { aIdColumn }, (r, v) => aName(BusinessObject.Cell(r, aIdColumn, v)))
                .Zip(BusinessObject.RowsOf(aAllRows, DataRowVersion.Current), (s, r) => (s, own: BusinessObject.Cell(r, "set_id", DataRowVersion.Current) == aSetId))
                .Where(x => x.own)
                .Select(x => x.s)
                .ToList();
        }

        private string RoomName(string aRoomId)
        {
            // A numeric id resolves to the room's description, or to "#" plus the id when no room
            // has that id; "7" with no room gives "#7". A non-numeric id is returned unchanged.
            return int.TryParse(aRoomId, out int lId) ? ConnectedUser.Rooms.FindById(lId)?.Description ?? "#" + aRoomId : aRoomId;
        }

        /// <summary>
        /// Replaces the activity's employee links. It captures the current links for the log,
        /// deletes every link for the set, inserts the parsed ids, and logs the names added and
        /// removed. An empty array removes every link.
        /// </summary>
        public void SetActivityEmployee(string[] aEmployee)
        {
            var lNew = ParseIds(aEmployee);
            using (STSETEMPTableAdapter adapterEmp = TableAdapters.SetEmpTableAdapter)
            {
                // The whole link table is read here, and LinkStates filters it down to this set.
                var lOld = LinkStates(adapterEmp.GetData(), SetId, "emp_id", EmployeeName);
                using (var lConnection = ConnectedUser.GetConnection())
                    DLActivityEmployees.DeleteBySetId(lConnection, SetId);
                foreach (var lEmpId in lNew)
                {
                    InsertLinkIdempotent(() => adapterEmp.Insert(SetId, lEmpId));
                }
                BusinessObject.LogChildChanges("employee", lOld, lNew.Select(e => new BusinessObject.ChildState(e.ToString(), EmployeeName(e.ToString()))), WriteChild);
            }
        }

        /// <summary>
        /// The same replace-and-log steps as SetActivityEmployee, for rooms, with names taken from
        /// RoomName.
        /// </summary>
        public void SetActivityRoom(string[] aRoom)
        {
            var lNew = ParseIds(aRoom);
            using (STSETROOMTableAdapter adapterRoom = TableAdapters.SetRoomTableAdapter)
            {
                var lOld = LinkStates(adapterRoom.GetData(), SetId, "room_id", RoomName);
                using (var lConnection = ConnectedUser.GetConnection())
                    DLActivityRooms.DeleteBySetId(lConnection, SetId);
                foreach (var lRoomId in lNew)
                {
                    InsertLinkIdempotent(() => adapterRoom.Insert(SetId, lRoomId));
                }
                BusinessObject.LogChildChanges("room", lOld, lNew.Select(r => new BusinessObject.ChildState(r.ToString(), RoomName(r.ToString()))), WriteChild);
            }
        }

        public void SetActivitySubscription(string[] aSubscription)
        {
            // Booking access is captured before any change and compared with a second snapshot at
            // the end, so the difference can be logged.
            var lBookingAccess = BookingAccess.Snapshot(this);
            var lNew = ParseIds(aSubscription);
            using (STSETSUBTableAdapter adapterSub = TableAdapters.SetsubTableAdapter)
            {
                var lSubs = new STSETSUBDataTable();
                // Unlike employees and rooms, the old links are read for this set only.
                adapterSub.FillById(lSubs, SetId);
                var lOld = BusinessObject.ChildStates(lSubs, DataRowVersion.Current, new[] { "sub_id" }, (r, v) => SubscriptionName(BusinessObject.Cell(r, "sub_id", v)));
                using (var lConnection = ConnectedUser.GetConnection())
                    DLActivitySubscriptions.DeleteById(lConnection, SetId);
                foreach (var lSubId in lNew)
                {
                    InsertLinkIdempotent(() => adapterSub.Insert(SetId, lSubId));
                }
                BusinessObject.LogChildChanges("subscription", lOld, lNew.Select(s => new BusinessObject.ChildState(s.ToString(), SubscriptionName(s.ToString()))), WriteChild);
                // The subscription cache is dropped before the second snapshot is taken.
                _activitySubs = null;
                BookingAccess.LogChange(ConnectedUser, lBookingAccess, BookingAccess.Snapshot(this));
            }
        }

        /// <summary>
        /// Links this subscription to the activity when the activity is restricted to
        /// subscriptions, and logs what that lets in.
        /// </summary>
        public bool GrantSubscriptionAccess(int aSubId)
        {
            var lBookingAccess = BookingAccess.Snapshot(this);
            // Returns false with nothing logged when no link is inserted. On success, the cache is
            // dropped and the new link is logged as an addition before the access difference is
            // logged.
            if (!BookingAccess.InsertActivitySubIfRestricted(ConnectedUser, SetId, aSubId))
                return false;
            _activitySubs = null;
            WriteChild("subscription", string.Empty, SubscriptionName(aSubId.ToString()));
            BookingAccess.LogChange(ConnectedUser, lBookingAccess, BookingAccess.Snapshot(this));
            return true;
        }

        /// <summary>
        /// The subscription steps applied to options: snapshot, replace the links, log, drop the
        /// option cache, snapshot again.
        /// </summary>
        public void SetActivityOption(string[] aOption)
        {
            var lBookingAccess = BookingAccess.Snapshot(this);
            var lNew = ParseIds(aOption);
            using (STSETOPTIONTableAdapter adapterOpt = TableAdapters.SetoptionTableAdapter)
            {
                var lOptions = new STSETOPTIONDataTable();
                adapterOpt.FillById(lOptions, SetId);
                var lOld = BusinessObject.ChildStates(lOptions, DataRowVersion.Current, new[] { "option_id" }, (r, v) => OptionName(BusinessObject.Cell(r, "option_id", v)));
                using (var lConnection = ConnectedUser.GetConnection())
                    DLActivityOptions.DeleteBySetId(lConnection, SetId);
                foreach (var lOptionId in lNew)
                {
                    InsertLinkIdempotent(() => adapterOpt.Insert(SetId, lOptionId));
                }
                BusinessObject.LogChildChanges("option", lOld, lNew.Select(o => new BusinessObject.ChildState(o.ToString(), OptionName(o.ToString()))), WriteChild);
                _activityOptions = null;
                BookingAccess.LogChange(ConnectedUser, lBookingAccess, BookingAccess.Snapshot(this));
            }
        }

        /// <summary>
        /// These methods push the current in-memory value, saved or not, to the calendar adapter's
        /// queries keyed by SetId.
        /// </summary>
        public void UpdateFutureColor()
        {
            using (STCALENDARTableAdapter adapter = TableAdapters.CalendarTableAdapter)
            {
                adapter.UpdateFutureColor(ColorId, SetId);
            }
        }

        public void UpdateFutureMaxItems()
        {
            using (STCALENDARTableAdapter adapter = TableAdapters.CalendarTableAdapter)
            {
                adapter.UpdateFutureMaxItems(Maximum, SetId);
            }
        }

        public void UpdateNewDescription(string previous_description)
        {
            using (STCALENDARTableAdapter adapter = TableAdapters.CalendarTableAdapter)
            {
                // SetId is passed twice, together with the description the caller supplies as the
                // previous one.
                adapter.UpdateNewDescription(this.SetId, this.SetId, previous_description);
            }
        }

        public void UpdateNewCost()
        {
            using (STCALENDARTableAdapter adapter = TableAdapters.CalendarTableAdapter)
            {
                adapter.UpdateNewCost(Cost1, SetId);
            }
        }

        /// <summary>
        /// A new activity has nothing stored and returns false. Otherwise, calendar items under the
        /// original set id get an empty set id, the activity row is deleted by Id, the removal is
        /// logged, and the method returns true.
        /// </summary>
        public override bool Delete(string aEmployee = "")
        {
            if (IsNew)
                return false;

            using (var lConnection = ConnectedUser.GetConnection())
            {
                Drabezo.TorveNo.DataLayer.DLCalendarItems.ResetPlanSetId(lConnection, string.Empty, _orgId);
                Drabezo.TorveNo.DataLayer.DLActivities.DeleteById(lConnection, Id);
            }
            WriteChangeLog("ACTIVITY", Id, aEmployee, Translate("btnRemove"), SetId, string.Empty, OwnerId);
            return true;
        }

        /// <summary>
        /// How many not yet held, not cancelled planner occurrences carry this activity.
        /// </summary>
        public int CountPlannedLessons()
        {
            // A new or unnamed activity counts 0. Occurrences with a deleted date are excluded, a
            // null cancelled flag counts as not cancelled, and the start must be at or after Now.
            if (IsNew || string.IsNullOrEmpty(SetId))
                return 0;
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("SELECT COUNT(*) FROM Planner.STCALENDAR WHERE plan_set_id = @set AND deleted IS NULL AND ISNULL(cancelled, 0) = 0 AND start_date >= @now", lConnection))
            {
                lCommand.CommandTimeout = 30;
                lCommand.Parameters.AddWithValue("@set", SetId);
                lCommand.Parameters.AddWithValue("@now", Now);
                return Convert.ToInt32(lCommand.ExecuteScalar());
            }
        }
        
        public ChangeLoggings Loggings
        {
            get
            {
                return new ChangeLoggings(ConnectedUser, "ACTIVITY", Id);
            }
        }

        /// <summary>
        /// Tries the picture cache by hash first. Otherwise it loads from the database and
        /// reconciles the stored hash with what it found: a picture without a hash gets one, a hash
        /// without a picture is cleared, and otherwise the picture is cached.
        /// </summary>
        public override void LoadImage()
        {
            if (HasImage)
            {
                var lPicture = ClubUtilities.GetPictureFromCache(ImageHash, "Activity", ImageFormatExtension);
                if (lPicture != null)
                {
                    Image = lPicture;
                    mPictureLoaded = true;
                    ImageChanged = false;
                    return;
                }
            }
            using (var lConnection = ConnectedUser.GetConnection())
                _picture = DLActivities.GetPicture(lConnection, SetId);
            mPictureLoaded = true;
            // When this check fires, the else branch below also runs and caches the picture under
            // the newly computed hash.
            if (_picture != null && _row.Ispicture_hashNull())
                UpdateImage();
            if (_picture == null && HasImage)
                UpdateImage();
            else
                ClubUtilities.StorePictureInCache(ImageHash, "Activity", Image, ImageFormat);
        }

        /// <summary>
        /// Writes the current picture and its hash, or clears both when there is no picture. A
        /// change of hash is logged only for an activity with a positive Id.
        /// </summary>
        public override void UpdateImage()
        {
            string lOldHash = ImageHash;
            if (_picture == null)
            {
                _row.Setpicture_hashNull();
                using (var lConnection = ConnectedUser.GetConnection())
                    DLActivities.UpdatePicture(lConnection, _picture, null, Id);
            }
            else
            {
                _row.picture_hash = ClubUtilities.Hash(_picture);
                using (var lConnection = ConnectedUser.GetConnection())
                    DLActivities.UpdatePicture(lConnection, _picture, _row.picture_hash, Id);
            }
            if (lOldHash != ImageHash && Id > 0)
                WriteChangeLog("ACTIVITY", Id, null, "picture", lOldHash, ImageHash, OwnerId);
        }

        public override string ImageHash
        {
            // Reserved characters are removed from the stored hash, so the value returned can
            // differ from the column. A null hash reads as empty text.
            get { if (!_row.Ispicture_hashNull()) return ClubUtilities.RemoveReservedCharacters(_row.picture_hash); return string.Empty; }
        }

        public CalendarItems CalendarItems
        {
            get
            {
                if (_calendaritems == null)
                {
                    _calendaritems = new CalendarItems(ConnectedUser, this);
                }
                return _calendaritems;
            }
        }

        public void AddCalendarItem(int id)
        {
            // Removing first means that adding the same item twice leaves a single link.
            RemoveCalendarItem(id);
            using (var lConnection = ConnectedUser.GetConnection())
                DLActivityCalendarItems.InsertCalendarItem(lConnection, SetId, id);
            // Dropped so CalendarItems reloads on its next read.
            _calendaritems = null;
        }

        public void RemoveCalendarItem(int id)
        {
            using (var lConnection = ConnectedUser.GetConnection())
                Drabezo.TorveNo.DataLayer.DLActivityCalendarItems.DeleteCalendarItem(lConnection, SetId, id);
            _calendaritems = null;
        }

        /// <summary>
        /// Finds the first unused copy name, trying " - COPY" and then " - COPY 2" through " - COPY
        /// 99" against ConnectedUser.Activities. When description plus suffix exceeds 50
        /// characters, the description is cut: a 45-character name with " - COPY" (7 characters)
        /// becomes its first 43 characters plus the suffix. Returns null when all 99 names are
        /// taken.
        /// </summary>
        private string FreeCopyName()
        {
            for (int i = 1; i < 100; i++)
            {
                var suffix = i == 1 ? " - COPY" : string.Format(" - COPY {0}", i);
                var candidate = Description.Length + suffix.Length > 50
                    ? Description.Substring(0, 50 - suffix.Length) + suffix
                    : Description + suffix;

                if (ConnectedUser.Activities.FindById(candidate) == null)
                    return candidate;
            }
            return null;
        }

        /// <summary>
        /// Duplicates this activity under a free copy name. The instance held by the activity list
        /// is switched to new, renamed and inserted, then this activity's employees, subscriptions,
        /// rooms, options, statuses and prices are copied onto it. The new set id is returned in
        /// Message. An activity with no positive Id returns an empty ReturnModel without copying,
        /// and errors come back through ReturnModelException.
        /// </summary>
        public ReturnModel Copy()
        {
            var lReturnModel = new ReturnModel();
            try
            {
                var newSetId = FreeCopyName();

                if (Id > 0)
                {
                    if (newSetId == null)
                    {
                        lReturnModel.Message = Translate("msgUniqueKey");
                        lReturnModel.ReturnCode = ReturnCodes.Error;
                        return lReturnModel;
                    }

                    Activity lActivity = ConnectedUser.Activities.FindByActivityId(Id);
                    if (lActivity == null)
                    {
                        lReturnModel.Message = Translate("msgUniqueKey");
                        lReturnModel.ReturnCode = ReturnCodes.Error;
                        return lReturnModel;
                    }

                    try
                    {
                        // Read before the set id changes, because the getter looks the level up by
                        // SetId. It is set again below so that SaveClassLevel writes it under the
                        // new id.
                        var lClassificationCopy = lActivity.ClassLevel;
                        // Marking it new makes Update insert a row instead of updating the
                        // original.
                        lActivity.IsNew = true;
                        lActivity.Description = newSetId;
                        lActivity.SetId = newSetId;

                        if (lClassificationCopy != ClassLevel.None)
                            lActivity.ClassLevel = lClassificationCopy;

                        // The picture is taken from this instance, not from the instance being
                        // copied into.
                        if (HasImage)
                            lActivity.Image = Image;
                        else
                            lActivity.Image = null;

                        // Must run before the links below, which are written under the new SetId
                        // and logged against the new Id.
                        lActivity.Update();

                        if (Employees.Count() > 0)
                        {
                            lActivity.SetActivityEmployee(Employees.Select(x => Convert.ToString(x.Id)).ToArray());
                        }
                        else
                        {
                            lActivity.SetActivityEmployee(Array.Empty<string>());
                        }

                        if (HasActivitySubs)
                        {
                            lActivity.SetActivitySubscription(ActivitySubs.GetData().Select(x => Convert.ToString(x.sub_id)).ToArray());
                        }
                        else
                        {
                            lActivity.SetActivitySubscription(Array.Empty<string>());
                        }

                        // Rooms are copied without a calendar group filter.
                        Rooms lRooms = Rooms();
                        if(lRooms != null)
                        {
                            var lList = new List<string>();
                            foreach (var lRoom in lRooms)
                            {
                                if(lRoom != null)
                                    lList.Add(lRoom.Id.ToString());
                            }
                            lActivity.SetActivityRoom(lList.ToArray());
                        }
                        else
                        {
                            lActivity.SetActivityRoom(Array.Empty<string>());
                        }

                        if (HasActivityOptions)
                        {
                            lActivity.SetActivityOption(ActivityOptions.GetData().Select(x => Convert.ToString(x.option_id)).ToArray());
                        }
                        else
                        {
                            lActivity.SetActivityOption(Array.Empty<string>());
                        }

                        if (HasActivityStatusses)
                        {
                            try
                            {
                                if (ActivityStatuses != null)
                                {
                                    var lList = ActivityStatuses.ToList();
                                    foreach (var lStatus in lList)
                                    {
                                        // Each copied status is given the new set id; its
                                        // reductions are copied as they are, including nulls.
                                        var lNewActivityStatus = lActivity.ActivityStatuses.AddNew();
                                        lNewActivityStatus.StatusId = lStatus.StatusId;
                                        lNewActivityStatus.Id = lActivity.SetId;
                                        lNewActivityStatus.ReductionPercentage = lStatus.ReductionPercentage == null ? (decimal?)null : lStatus.ReductionPercentage;
                                        lNewActivityStatus.ReductionAmount = lStatus.ReductionAmount == null ? (decimal?)null : lStatus.ReductionAmount;
                                    }
                                    lActivity.ActivityStatuses.Update();
                                }
                            }
                            catch (Exception lEx)
                            {
                                return ReturnModelException(lEx);
                            }
                        }

                        // Copies every price, active or not, keeping its description, cost, order
                        // and active flag.
                        if (Prices.Count > 0)
                        {
                            try
                            {
                                var lList = Prices.ToList();
                                foreach (var lPrice in lList)
                                {
                                    var lNewPrice = lActivity.Prices.AddNew();
                                    lNewPrice.Description = lPrice.Description;
                                    lNewPrice.Cost = lPrice.Cost;
                                    lNewPrice.SequenceNo = lPrice.SequenceNo;
                                    lNewPrice.Active = lPrice.Active;
                                }
                                lActivity.Prices.Update();
                            }
                            catch (Exception lEx)
                            {
                                return ReturnModelException(lEx);
                            }
                        }

                        lReturnModel.Message = newSetId;
                    }
                    finally
                    {
                        // Runs whether the copy succeeds or fails partway, so the activity list
                        // and the user's cached data are refreshed either way.
                        ConnectedUser.Activities.Refresh();
                        ConnectedUser.RefreshMyTorveNo("ACTIVITY");
                    }
                }
                return lReturnModel;
            }
            catch (Exception lEx)
            {
                return ReturnModelException(lEx);
            }
        }
    }
}
