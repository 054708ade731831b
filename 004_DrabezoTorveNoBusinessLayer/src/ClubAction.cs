/*
 * Wraps one club action row, a discount or promo code, and exposes its columns as typed properties
 * that turn nullable columns into nulls or defaults. Desk and API lines are priced by
 * GetDeskLineDiscountPercentages and GetLineDiscountAmounts. Booking-wizard baskets are first
 * split into keyed places by GetBookingWizardCoveredPlaces, then priced per place, by fixed price
 * or through CalculateDiscount. Use history, subscription links and targets sit in separate
 * tables, with uses and targets cached per instance. Age band, recurring, from-base-price and link
 * note are read lazily from bulk lookups and written by their own SQL updates, while Update saves
 * the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Every property reads and writes the same in-memory row, so nothing reaches the database
    /// until Update or one of the dedicated Save methods runs.
    /// </summary>
    public class ClubAction : BaseEntity, IEntity
    {
        /// <summary>
        /// The backing row; property setters only change it in memory.
        /// </summary>
        private readonly DLMember.STACTIONRow _row;
        /// <summary>
        /// Filled on the first read of GetActionUses and reused afterwards; UpdateActionUses writes
        /// back whatever was edited in it.
        /// </summary>
        private DLMember.STACTIONUSEDataTable _actionUses;
        /// <summary>
        /// Cache of all target rows of this action, both types; SetTargetIds clears it so the next
        /// read reloads.
        /// </summary>
        private List<DLMember.STACTIONITEMRow> _bookingTargets;
        /// <summary>
        /// The two age limits mean something only once _agesRead is true, which ReadAges, SetAges
        /// or SaveAges sets.
        /// </summary>
        private int? _minAge;
        private int? _maxAge;
        private bool _agesRead;
        /// <summary>
        /// Each value below pairs with a Read flag: the value counts only after the flag is set,
        /// either by a bulk preload or by the first lazy read.
        /// </summary>
        private bool _recurring;
        private bool _recurringRead;
        private bool _fromBasePrice;
        private bool _fromBasePriceRead;
        private bool _linkNoteRead;
        private string _linkNote = string.Empty;

        public int Id => _row.action_id;

        /// <summary>
        /// Loads the row by id; anything other than exactly one match, including none, raises
        /// BLException with ActionNotFound.
        /// </summary>
        public ClubAction(ConnectedUser aConnectedUser, int aActionId)
        {
            ConnectedUser = aConnectedUser;
            using (var lTa = ConnectedUser.TableAdapters.ActionTableAdapter)
            {
                var lAction = lTa.GetDataById(aActionId);
                if (lAction.Rows.Count != 1)
                    throw new BLException(ReturnCodes.ActionNotFound);
                _row = (DLMember.STACTIONRow)lAction.Rows[0];
            }
        }

        /// <summary>
        /// Wraps a row that is already loaded, for example from a listing, without another query.
        /// </summary>
        public ClubAction(ConnectedUser aConnectedUser, DLMember.STACTIONRow aActionRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aActionRow;
        }

        /// <summary>
        /// Returns false for every action.
        /// </summary>
        public override bool IsInUse()
        {
            return false;
        }

        [Translatable(TranslationType.ActionDescription)]
        public override string Description
        {
            get => _row.action_name;
            // Names longer than 50 characters are cut by Truncate before they are stored.
            set => _row.action_name = BusinessObject.Truncate(value, 50);
        }

        public string Note
        {
            get => _row.note;
            // Notes are cut to 250 characters before they are stored.
            set => _row.note = BusinessObject.Truncate(value, 250);
        }

        public decimal? FixedAmount
        {
            get => _row.Isfixed_amountNull() ? null : (decimal?)_row.fixed_amount;
            set
            {
                if (value == null)
                    _row.Setfixed_amountNull();
                else
                    _row.fixed_amount = (decimal)value;
            }
        }

        public decimal? DiscountPercentage
        {
            get
            {
                // A stored percentage above 100 is read back as 100, so a row holding 120 yields
                // 100 and a percentage discount never exceeds its base; the stored value itself is
                // not changed.
                var lMaxPercentage = 100;
                if (_row.Isdiscount_amountNull())
                    return null;
                return _row.discount_amount > lMaxPercentage ? lMaxPercentage : _row.discount_amount;
            }
            set
            {
                if (value == null)
                    _row.Setdiscount_amountNull();
                else
                    _row.discount_amount = (decimal)value;
            }
        }

        public int? ProRataAmount
        {
            get => _row.Ispro_rata_amountNull() ? null : (int?)_row.pro_rata_amount;
            set
            {
                if (value == null)
                    _row.Setpro_rata_amountNull();
                else
                    _row.pro_rata_amount = value.Value;
            }
        }

        public DateTime? ValidFrom
        {
            get => _row.Isvalid_fromNull() ? default(DateTime?) : _row.valid_from;
            set
            {
                if (value != null)
                    _row.valid_from = value.Value;
                else
                    _row.Setvalid_fromNull();
            }
        }

        public DateTime CreatedOn
        {
            get => _row.created_on;
            set => _row.created_on = value;
        }

        public DateTime? ValidTo
        {
            get => _row.Isvalid_toNull() ? null : (DateTime?)_row.valid_to;
            set
            {
                if (value == null)
                    _row.Setvalid_toNull();
                else
                    _row.valid_to = (DateTime)value;
            }
        }

        public bool SingleUse
        {
            get => _row.single_use;
            set => _row.single_use = value;
        }

        public int? MaxUses
        {
            get => _row.Ismax_usesNull() ? null : (int?)_row.max_uses;
            set
            {
                if (value == null)
                    _row.Setmax_usesNull();
                else
                    _row.max_uses = value.Value;
            }
        }

        /// <summary>Total number of times this action has been used, across all members.</summary>
        public int UseCount
        {
            // Counts use rows of this action across all members with a fresh query on each read; a
            // null count from the data layer becomes 0.
            get
            {
                using (var lCon = ConnectedUser.GetConnection())
                    return DataLayer.DLActionUse.CountByActionId(lCon, Id) ?? 0;
            }
        }

        /// <summary>Whether the action has used up its <see cref="MaxUses"/> cap.</summary>
        public bool MaxUsesReached()
        {
            // Null means no cap; a cap of 0 reports reached even before any use.
            return MaxUses != null && UseCount >= (int)MaxUses;
        }

        /// <summary>
        /// Marks the action as used and records which member used it.
        /// </summary>
        public void SetUsedOn(int memberId)
        {
            // Sets used_on in the row and persists it straight away, then inserts one use row for
            // the member; each write reads Now separately.
            _row.used_on = Now;
            using (var lCon = ConnectedUser.GetConnection())
                DataLayer.DLActions.SetUsedOn(lCon, _row.used_on, Id);
            using (var lTa = TableAdapters.ActionUseTableAdapter)
                lTa.Insert(Id, memberId, Now);
        }

        public DLMember.STACTIONUSEDataTable GetActionUses
        {
            get
            {
                // The first read loads the table; later reads return the same instance, including
                // unsaved edits.
                if (_actionUses == null)
                {
                    using (var lTa = TableAdapters.ActionUseTableAdapter)
                        _actionUses = lTa.GetDataByActionId(Id);
                }
                return _actionUses;
            }
        }

        /// <summary>Persist changes made to the cached <see cref="GetActionUses"/> table.</summary>
        public void UpdateActionUses()
        {
            // Nothing was loaded, so there is nothing to write back.
            if (_actionUses == null)
                return;
            using (var lTa = TableAdapters.ActionUseTableAdapter)
                lTa.Update(_actionUses);
        }

        /// <summary>Who used this action and when, most recent first (audit trail).</summary>
        public List<(int useId, int memberId, DateTime usedOn)> GetUses()
        {
            // Reads through the cached table from GetActionUses and turns each row into a tuple,
            // newest first.
            return GetActionUses.Cast<DLMember.STACTIONUSERow>()
                .OrderByDescending(r => r.used_on)
                .Select(r => (r.use_id, r.member_id, r.used_on))
                .ToList();
        }

        /// <summary>True when this member has already used this action (per-member one-time check).</summary>
        public bool IsUsedByMember(int memberId)
        {
            // Queries on every call rather than using the cached table.
            using (var lTa = TableAdapters.ActionUseTableAdapter)
                return lTa.GetDataByActionIdMemberId(Id, memberId).Rows.Count > 0;
        }

        public DateTime? UsedOn
        {
            get => _row.Isused_onNull() ? (DateTime?)null : _row.used_on;
            set
            {
                if (value != null)
                    _row.used_on = (DateTime)value;
                else
                    _row.Setused_onNull();
            }
        }

        public bool ValidAllSubscriptions
        {
            get => _row.valid_all;
            set => _row.valid_all = value;
        }

        public bool ValidOnline
        {
            get => _row.web_active;
            set => _row.web_active = value;
        }

        public bool ValidTorveNo
        {
            get => _row.client_active;
            set => _row.client_active = value;
        }

        public bool ValidForPurchase(bool aPaidOnClubTerminal)
        {
            // An online purchase accepts the action whenever ValidOnline is set; a payment on the
            // club terminal also accepts it when ValidTorveNo is set. With ValidOnline false and
            // ValidTorveNo true, only terminal payments qualify.
            return ValidOnline || (aPaidOnClubTerminal && ValidTorveNo);
        }

        public bool ValidAllArticles
        {
            get => _row.valid_all_articles;
            set => _row.valid_all_articles = value;
        }

        public string PromoCode
        {
            // A null column reads as an empty string.
            get => _row.Ispromo_codeNull() ? string.Empty : _row.promo_code;
            set => _row.promo_code = value;
        }

        public string ActivityId
        {
            get => _row.Isset_idNull() ? string.Empty : _row.set_id;
            set
            {
                // Null and empty both clear the column and the getter turns null back into empty,
                // so an empty ActivityId means there is no single-activity restriction.
                if (string.IsNullOrEmpty(value))
                    _row.Setset_idNull();
                else
                    _row.set_id = value;
            }
        }

        /// <summary>Optional multi-activity program restriction.</summary>
        public int? MultiActivityId
        {
            get => _row.Ismulti_set_idNull() ? null : (int?)_row.multi_set_id;
            set
            {
                if (value == null)
                    _row.Setmulti_set_idNull();
                else
                    _row.multi_set_id = value.Value;
            }
        }

        public int? PosItemId
        {
            get => _row.Isitem_idNull() ? null : (int?)_row.item_id;
            set
            {
                if (value == null)
                    _row.Setitem_idNull();
                else
                    _row.item_id = value.Value;
            }
        }

        public DateTime? BookedFrom
        {
            get => _row.Isbooked_fromNull() ? null : (DateTime?)_row.booked_from;
            set
            {
                if (value == null)
                    _row.Setbooked_fromNull();
                else
                    _row.booked_from = value.Value;
            }
        }

        public DateTime? BookedTo
        {
            get => _row.Isbooked_toNull() ? null : (DateTime?)_row.booked_to;
            set
            {
                if (value == null)
                    _row.Setbooked_toNull();
                else
                    _row.booked_to = value.Value;
            }
        }

        public bool Monday
        {
            get => _row.monday;
            set => _row.monday = value;
        }

        public bool Tuesday
        {
            get => _row.tuesday;
            set => _row.tuesday = value;
        }

        public bool Wednesday
        {
            get => _row.wednesday;
            set => _row.wednesday = value;
        }

        public bool Thursday
        {
            get => _row.thursday;
            set => _row.thursday = value;
        }

        public bool Friday
        {
            get => _row.friday;
            set => _row.friday = value;
        }

        public bool Saturday
        {
            get => _row.saturday;
            set => _row.saturday = value;
        }

        public bool Sunday
        {
            get => _row.sunday;
            set => _row.sunday = value;
        }

        public int? MinPersons
        {
            get => _row.Ismin_personsNull() ? null : (int?)_row.min_persons;
            set
            {
                if (value == null)
                    _row.Setmin_personsNull();
                else
                    _row.min_persons = value.Value;
            }
        }

        public int? MaxPersons
        {
            get => _row.Ismax_personsNull() ? null : (int?)_row.max_persons;
            set
            {
                if (value == null)
                    _row.Setmax_personsNull();
                else
                    _row.max_persons = value.Value;
            }
        }

        public bool FixedPerPlace
        {
            // A null column reads as false and setting false writes null, so false and missing are
            // stored the same way.
            get => !_row.Isfixed_per_placeNull() && _row.fixed_per_place;
            set
            {
                if (value)
                    _row.fixed_per_place = true;
                else
                    _row.Setfixed_per_placeNull();
            }
        }

        /// <summary>Applies the fixed amount once for every covered place.</summary>
        public bool IsFixedPerPlace => FixedPerPlace && FixedAmount != null && DiscountPercentage == null;

        public decimal? FixedPrice
        {
            get => _row.Isfixed_priceNull() ? null : (decimal?)_row.fixed_price;
            set
            {
                if (value == null)
                    _row.Setfixed_priceNull();
                else
                    _row.fixed_price = value.Value;
            }
        }

        /// <summary>
        /// A fixed price applies only when neither a percentage nor a fixed amount is set.
        /// IsFixedPerPlace needs a fixed amount, so IsFixedPerPlace and IsFixedPrice are never true
        /// together.
        /// </summary>
        public bool IsFixedPrice => FixedPrice != null && DiscountPercentage == null && FixedAmount == null;

        public bool LinkEnabled
        {
            // Stored like FixedPerPlace: false is written as null.
            get => !_row.Islink_enabledNull() && _row.link_enabled;
            set
            {
                if (value)
                    _row.link_enabled = true;
                else
                    _row.Setlink_enabledNull();
            }
        }

        public bool MeetsMinPersons(int aPersons)
        {
            // Without a minimum, any count is accepted, including 0.
            return MinPersons == null || aPersons >= MinPersons.Value;
        }

        /// <summary>Defaults a new reservation promo code to the activity minimum.</summary>
        public int DefaultPersons => Math.Max(1, MinPersons ?? 1);

        /// <summary>
        /// Line total after this action's discount. Covers booked places up to MaxPersons
        /// (no maximum = all places).
        /// </summary>
        public decimal GetPromoLineTotal(decimal aUnitPrice, int aPersons, string aSetId = null)
        {
            // Fewer than one person counts as one. Example: unit price 20, 5 persons and
            // MaxPersons 3 give 3 covered places, a total of 100 and a covered total of 60.
            var lPersons = Math.Max(1, aPersons);
            var lCovered = CoveredPlaces(lPersons, 0);
            var lTotal = aUnitPrice * lPersons;
            var lCoveredTotal = aUnitPrice * lCovered;
            decimal lDiscount;
            // The branches are tried in order, so a percentage wins over any fixed setting. With
            // the numbers above, 10 percent takes 6 off, a fixed amount of 80 is capped to the
            // covered 60, and a fixed price of 45 takes 60 - 45 = 15 off.
            if (DiscountPercentage != null)
                lDiscount = lCoveredTotal * DiscountPercentage.Value / 100m;
            else if (IsFixedPerPlace)
            {
                // Amount minus whatever discount the activity already gives when
                // "From base price" is on.
                lDiscount = lCovered * PlaceDiscount(aUnitPrice, aSetId);
            }
            else if (FixedAmount != null)
                lDiscount = Math.Min(FixedAmount.Value, lCoveredTotal);
            else if (IsFixedPrice)
                lDiscount = Math.Max(0, lCoveredTotal - FixedPrice.Value);
            else
                lDiscount = 0;
            // The result is clamped at zero before rounding, so a discount larger than the total
            // gives 0 rather than a negative line.
            return ConnectedUser.RoundMoney(Math.Max(0, lTotal - lDiscount));
        }

        /// <summary>Requested number of stays.</summary>
        public int? Stays
        {
            get => _row.IsstaysNull() ? null : (int?)_row.stays;
            set
            {
                if (value == null)
                    _row.SetstaysNull();
                else
                    _row.stays = value.Value;
            }
        }

        public override int OwnerId
        {
            get => _row.owner_id;
            set => _row.owner_id = value;
        }

        public string CreatedBy
        {
            get => _row.Iscreated_byNull() ? string.Empty : _row.created_by;
            set => _row.created_by = BusinessObject.Truncate(value ?? string.Empty, 100);
        }

        // ---- Multi-subscription link (STSUBACTION) ----

        /// <summary>Sub-activities this action is linked to, as (subId, ownerId).</summary>
        public List<(int subId, int ownerId)> GetSubscriptionLinks()
        {
            // Reads the current links straight from the table on every call.
            using (var lTa = TableAdapters.SubActionTableAdapter)
                return lTa.GetDataByActionId(Id).Cast<DLMember.STSUBACTIONRow>()
                    .Select(r => (r.sub_id, r.owner_id)).ToList();
        }

        /// <summary>Replace the whole link set (empty = valid for all).</summary>
        public void SetSubscriptionLinks(IEnumerable<(int subId, int ownerId)> aLinks)
        {
            // Compares a wanted set with the current set so that only differences are written:
            // missing pairs are deleted and new ones inserted. Duplicates collapse, and null acts
            // like an empty list, which deletes every existing link.
            var lWanted = new HashSet<(int subId, int ownerId)>(aLinks ?? Array.Empty<(int subId, int ownerId)>());
            var lCurrent = new HashSet<(int subId, int ownerId)>(GetSubscriptionLinks());
            using (var lTa = TableAdapters.SubActionTableAdapter)
            {
                foreach (var lRow in lCurrent.Where(x => !lWanted.Contains(x)))
                    lTa.Delete(Id, lRow.subId, lRow.ownerId);
                foreach (var lRow in lWanted.Where(x => !lCurrent.Contains(x)))
                    lTa.Insert(Id, lRow.subId, lRow.ownerId);
            }
        }

        // ---- Activity / article restriction (STACTIONITEM) ----

        /// <summary>Ids selected for a type (item_type: 0 = article, 1 = program/activity).</summary>
        public List<int> GetTargetIds(ActionTargetType aType)
        {
            // The enum value is passed as the item_type column.
            using (var lTa = TableAdapters.ActionItemTableAdapter)
                return lTa.GetDataByIdType(Id, (int)aType)
                    .Cast<DLMember.STACTIONITEMRow>().Select(r => r.item_id).ToList();
        }

        /// <summary>Replace the selection for one type (empty = no restriction).</summary>
        public void SetTargetIds(ActionTargetType aType, IEnumerable<int> aIds)
        {
            // Uses the same diff as SetSubscriptionLinks, limited to one type, so rows of the
            // other type stay untouched. Null clears this type.
            var lWanted = new HashSet<int>(aIds ?? Array.Empty<int>());
            var lCurrent = new HashSet<int>(GetTargetIds(aType));
            using (var lTa = TableAdapters.ActionItemTableAdapter)
            {
                foreach (var lId in lCurrent.Where(x => !lWanted.Contains(x)))
                    lTa.Delete(Id, lId, (int)aType);
                foreach (var lId in lWanted.Where(x => !lCurrent.Contains(x)))
                    lTa.Insert(Id, lId, (int)aType);
                // Drops the cached targets so the restriction flags and the Match methods reload
                // the new selection.
                _bookingTargets = null;
            }
        }

        /// <summary>Empty = any ticket/course activity; otherwise exactly one program.</summary>
        public bool AppliesToActivity(string activityId) =>
            ActivityId.Length == 0 || string.Equals(ActivityId, activityId,
                StringComparison.OrdinalIgnoreCase);

        /// <summary>Cached, read-only snapshot of this action's STACTIONITEM rows (targets). Invalidated by SetTargetIds.</summary>
        private List<DLMember.STACTIONITEMRow> BookingTargets
        {
            get
            {
                // One query loads both types; the restriction checks filter by item_type in
                // memory.
                if (_bookingTargets == null)
                {
                    using (var lTa = TableAdapters.ActionItemTableAdapter)
                        _bookingTargets = lTa.GetDataByActionId(Id).Cast<DLMember.STACTIONITEMRow>().ToList();
                }
                return _bookingTargets;
            }
        }

        /// <summary>
        /// Either a single ActivityId or any program-type target row counts as an activity
        /// restriction.
        /// </summary>
        public bool HasActivityRestriction => ActivityId.Length > 0 || BookingTargets.Any(r => r.item_type == (int)ActionTargetType.Activity);

        public bool HasArticleRestriction => BookingTargets.Any(r => r.item_type == (int)ActionTargetType.Article);

        public bool MatchesBookedActivity(string aSetId)
        {
            // A booking without an activity id never matches.
            if (string.IsNullOrEmpty(aSetId))
                return false;

            // With no activity restriction the booking matches unless the action targets articles,
            // so an article-only action does not cover activity bookings.
            if (!HasActivityRestriction)
                return !HasArticleRestriction;

            // A direct match on the single ActivityId, ignoring case.
            if (ActivityId.Length > 0 && string.Equals(ActivityId, aSetId, StringComparison.OrdinalIgnoreCase))
                return true;

            // Otherwise the link runs through STACTIONITEM (type 1 = program).
            var lProgramId = ConnectedUser.Activities.FindBySetId(aSetId)?.Id ?? 0;
            return lProgramId > 0 && BookingTargets.Any(r => r.item_type == (int)ActionTargetType.Activity
                && r.item_id == lProgramId);
        }

        public bool MatchesBookedArticle(int aItemId)
        {
            // Only an action with no restriction at all accepts every article, so an action
            // restricted to activities matches no article.
            if (!HasActivityRestriction && !HasArticleRestriction)
                return true;
            return BookingTargets.Any(r => r.item_type == (int)ActionTargetType.Article
                && r.item_id == aItemId);
        }

        /// <summary>Amount of this wizard booking covered by this action.</summary>
        public decimal GetBookingWizardMatchingAmount(API.Models.BookingWizard.BookingWizardContainerDT aWizard,
            out bool aDateBlocked)
        {
            // Sums every covered place, with no places claimed by other actions.
            return GetBookingWizardMatchingPlaces(aWizard, out aDateBlocked).Sum();
        }

        /// <summary>
        /// Marked per-place discount for the booking: once per covered place, as given by
        /// <see cref="GetBookingWizardCoveredPlaces"/>.
        /// </summary>
        public decimal GetBookingWizardFixedPerPlaceDiscount(API.Models.BookingWizard.BookingWizardContainerDT aWizard)
        {
            // Actions that are not per-place contribute nothing here.
            if (!IsFixedPerPlace)
                return 0;
            // Each covered place gets its own PlaceDiscount from its amount and activity; only the
            // total is rounded.
            return ConnectedUser.RoundMoney(GetBookingWizardCoveredPlaces(aWizard, null, out _)
                .Sum(p => PlaceDiscount(p.Amount, p.SetId)));
        }

        public System.Collections.Generic.List<decimal> GetBookingWizardMatchingPlaces(
            API.Models.BookingWizard.BookingWizardContainerDT aWizard, out bool aDateBlocked)
        {
            // No taken set is passed, so every place the action covers is counted.
            return GetBookingWizardCoveredPlaces(aWizard, null, out aDateBlocked).Select(x => x.Amount).ToList();
        }

        /// <summary>
        /// The places covered by this action, skipping places an earlier action
        /// has already claimed.
        /// </summary>
        public System.Collections.Generic.List<BookingWizardPlace> GetBookingWizardCoveredPlaces(
            API.Models.BookingWizard.BookingWizardContainerDT aWizard, System.Collections.Generic.ICollection<string> aTaken,
            out bool aDateBlocked)
        {
            // Reset so callers see false unless a matching line fails the date check.
            aDateBlocked = false;
            var lResult = new List<BookingWizardPlace>();
            if (aWizard == null)
                return lResult;

            // A key is free when no earlier action has claimed it; with no taken set, every key is
            // free.
            bool AllowsBookingWizardType(string aKey) => aTaken == null || !aTaken.Contains(aKey);

            // Unrestricted actions use the overload that skips activity and date checks and leaves
            // the set id of each place empty.
            var lNoRestriction = !HasBookingWizardRestriction;
            // Places already taken by an earlier action are dropped before the MaxPersons cut, so
            // the cap applies only to places that are still free.
            var lReservations = (lNoRestriction
                    ? GetBookingWizardReservationPlaces(aWizard)
                    : GetBookingWizardReservationPlaces(aWizard, ref aDateBlocked))
                .Where(x => aTaken == null || !aTaken.Contains(x.Key)).ToList();
            // With a cap, the most expensive places are kept: places 30, 20, 20 and 10 with
            // MaxPersons 2 keep 30 and 20. A negative cap counts as 0. Only reservation places
            // count toward the cap; the slot and articles below are added outside it.
            lResult.AddRange(MaxPersons == null ? lReservations
                : lReservations.OrderByDescending(x => x.Amount).Take(Math.Max(0, (int)MaxPersons)));

            // The slot is claimed under the single key "S". Unrestricted actions take it whenever
            // slot data exists; restricted ones take it only when MatchesBookingWizardSlot accepts
            // both activity and date.
            if (AllowsBookingWizardType("S") && (lNoRestriction ? aWizard.SlotData != null
                : MatchesBookingWizardSlot(aWizard, ref aDateBlocked)))
            {
                var lSlot = aWizard.SlotData;
                // The slot cost is multiplied by the number of selected slots, at least one; a
                // null slot list counts as one.
                lResult.Add(new BookingWizardPlace("S", lSlot.Cost * Math.Max(1, lSlot.Slots?.Count ?? 1), null));
            }

            if (aWizard.Articles != null)
            {
                for (var i = 0; i < aWizard.Articles.Count; i++)
                {
                    var lArticle = aWizard.Articles[i];
                    // Restricted actions skip articles that are not among their article targets.
                    if (!lNoRestriction && !MatchesBookedArticle(lArticle.Id))
                        continue;
                    var lQuantity = Math.Max(1, lArticle.Quantity);
                    // Splits the row total into one place per unit. The unit price is rounded to
                    // cents and the rounding difference goes on the first unit, so the places add
                    // up to the row total: 10.00 for 3 units gives 3.34, 3.33 and 3.33.
                    var lUnit = Math.Round(lArticle.RowTotal / lQuantity, 2);
                    for (var j = 0; j < lQuantity; j++)
                    {
                        // Each unit has its own key, so different actions can split the units of
                        // one article line.
                        var lKey = BookingWizardPlace.ArticleKey(i, j);
                        if (AllowsBookingWizardType(lKey))
                            lResult.Add(new BookingWizardPlace(lKey,
                                j == 0 ? lArticle.RowTotal - (lUnit * (lQuantity - 1)) : lUnit, null));
                    }
                }
            }

            return lResult;
        }

        /// <summary>
        /// Walks the actions in the order they were given, handing every bookable place to
        /// at most one of them. Order decides who gets the share of a contested place.
        /// </summary>
        public static List<BookingWizardCodePlaces> AllocateBookingWizardPlaces(
            System.Collections.Generic.IEnumerable<ClubAction> aActions,
            API.Models.BookingWizard.BookingWizardContainerDT aWizard)
        {
            // Keys claimed so far; each action sees the claims of every action before it.
            var lTaken = new HashSet<string>();
            var lResult = new List<BookingWizardCodePlaces>();
            foreach (var lAction in aActions)
            {
                // Date blocking is not reported from here.
                var lPlaces = lAction.GetBookingWizardCoveredPlaces(aWizard, lTaken, out _);
                foreach (var lPlace in lPlaces)
                    lTaken.Add(lPlace.Key);
                // Every action gets an entry, even one that claimed no place.
                lResult.Add(new BookingWizardCodePlaces(lAction, lPlaces));
            }
            return lResult;
        }

        /// <summary>
        /// The amount of this action's discount that falls on the given places.
        /// </summary>
        public decimal GetBookingWizardDiscount(IReadOnlyCollection<BookingWizardPlace> aPlaces)
        {
            // A null or empty place list gives no discount.
            if (aPlaces == null || aPlaces.Count == 0)
                return 0;
            var lExpected = aPlaces.Sum(x => x.Amount);
            // One marked discount per covered place.
            if (IsFixedPerPlace)
                return ConnectedUser.RoundMoney(aPlaces.Sum(x => PlaceDiscount(x.Amount, x.SetId)));
            // Other modes run CalculateDiscount on the summed amounts, and the result is kept
            // between 0 and that sum.
            return Math.Max(0, Math.Min(CalculateDiscount(lExpected), lExpected));
        }

        public int GetBookingWizardMatchingPersons(API.Models.BookingWizard.BookingWizardContainerDT aWizard)
        {
            if (aWizard == null)
                return 0;
            var lDateBlocked = false;
            // Always uses the checked overload, so the activity and date checks apply here even to
            // unrestricted actions.
            var lResult = GetBookingWizardReservationPlaces(aWizard, ref lDateBlocked).Count;
            if (MatchesBookingWizardSlot(aWizard, ref lDateBlocked))
                lResult += Math.Max(1, aWizard.SlotData.Persons);
            return lResult;
        }

        /// <summary>Marked fixed-price discount: matching places minus the fixed price.</summary>
        public decimal GetBookingWizardFixedPriceDiscount(API.Models.BookingWizard.BookingWizardContainerDT aWizard)
        {
            // Only fixed-price actions return a value here.
            if (!IsFixedPrice)
                return 0;
            List<decimal> lPlaces = GetBookingWizardMatchingPlaces(aWizard, out _);
            if (lPlaces.Count == 0)
                return 0;
            // The matching places are charged at the fixed price, so the discount is their sum
            // minus that price, never below zero. Places of 30 and 25 with a fixed price of 40
            // give 15.
            return ConnectedUser.RoundMoney(Math.Max(0, lPlaces.Sum() - FixedPrice.Value));
        }

        private List<BookingWizardPlace> GetBookingWizardReservationPlaces(
            API.Models.BookingWizard.BookingWizardContainerDT aWizard, ref bool aDateBlocked)
        {
            var lResult = new List<BookingWizardPlace>();
            // A null wizard or a null reservation list yields no places.
            if (aWizard?.BookingWizardData == null)
                return lResult;
            for (var i = 0; i < aWizard.BookingWizardData.Count; i++)
            {
                var lReservation = aWizard.BookingWizardData[i];
                string lSetId;
                try
                {
                    // Loading the calendar item gives the activity of the line; a line whose item
                    // cannot be loaded is skipped without blocking the date.
                    lSetId = new CalendarItem(ConnectedUser, lReservation.CalendarItemId, 0).SetId;
                }
                catch (BLException)
                {
                    continue;
                }
                if (!MatchesBookedActivity(lSetId))
                    continue;
                // A matching line on a disallowed date sets the flag and adds no places; the other
                // lines still count.
                if (!IsValidReservationDate(lReservation.BookingDate))
                    aDateBlocked = true;
                else
                    // The activity travels with each place, so a per-place discount can
                    // still be worked out once places are grouped together.
                    AddReservationPlaces(lResult, i, lReservation, lSetId);
            }
            return lResult;
        }

        private static List<BookingWizardPlace> GetBookingWizardReservationPlaces(
            API.Models.BookingWizard.BookingWizardContainerDT aWizard)
        {
            var lResult = new List<BookingWizardPlace>();
            // Adds every line with no activity or date check, and the places carry no set id.
            for (var i = 0; i < (aWizard?.BookingWizardData?.Count ?? 0); i++)
                AddReservationPlaces(lResult, i, aWizard.BookingWizardData[i]);
            return lResult;
        }

        private static void AddReservationPlaces(List<BookingWizardPlace> aPlaces, int aLineIndex,
            API.Models.BookingWizard.BookingWizardGetDT aLine, string aSetId = null)
        {
            // A booking count below one counts as one place. The line total is split evenly
            // without rounding, so 10 over 3 gives three places of 3.3333 and more.
            var lCount = Math.Max(1, aLine.BookingCount);
            var lUnit = aLine.TotalAmount / lCount;
            for (var i = 0; i < lCount; i++)
                aPlaces.Add(new BookingWizardPlace(BookingWizardPlace.ReservationKey(aLineIndex, i), lUnit, aSetId));
        }

        private bool MatchesBookingWizardSlot(API.Models.BookingWizard.BookingWizardContainerDT aWizard,
            ref bool aDateBlocked)
        {
            var lSlot = aWizard?.SlotData;
            if (lSlot == null)
                return false;
            // A slot window can combine activities, so it counts when any part matches.
            var lSegments = lSlot.ActivitySegments;
            // With segments, the slot matches when any one of them matches; without segments, the
            // slot's own ActivityId decides.
            var lMatches = lSegments != null && lSegments.Count > 0
                ? lSegments.Any(s => MatchesBookedActivity(s.ActivityId))
                : MatchesBookedActivity(lSlot.ActivityId);
            if (!lMatches)
                return false;
            // A matching slot on a disallowed date sets the flag and is not covered.
            if (!IsValidReservationDate(lSlot.SelectedDate))
            {
                aDateBlocked = true;
                return false;
            }
            return true;
        }

        public int CoveredPlaces(int aBookedPlaces, int aPlacesAlreadyCovered)
        {
            // Without a cap every booked place is covered, and the result is never below zero.
            if (MaxPersons == null)
                return Math.Max(0, aBookedPlaces);
            // Free capacity is MaxPersons minus the places already covered. Cap 5, 3 already
            // covered and 4 booked give min(4, 2) = 2; once the cap is used up the result is 0.
            return Math.Max(0, Math.Min(aBookedPlaces, MaxPersons.Value - aPlacesAlreadyCovered));
        }

        /// <summary>
        /// Any of these conditions moves GetBookingWizardCoveredPlaces onto the checked path, even
        /// when no activity or article is targeted.
        /// </summary>
        public bool HasBookingWizardRestriction => HasActivityRestriction || HasArticleRestriction
            || MaxPersons != null || MinPersons != null || IsFixedPerPlace || IsFixedPrice;

        public bool IsValidReservationDate(DateTime reservationDate)
        {
            // Only calendar dates are compared; the time is dropped from the booking date and from
            // both range bounds.
            var lDate = reservationDate.Date;
            if (BookedFrom != null && lDate < BookedFrom.Value.Date)
                return false;
            if (BookedTo != null && lDate > BookedTo.Value.Date)
                return false;
            // The date must also fall on an enabled weekday; Sunday is handled by the default
            // case.
            switch (lDate.DayOfWeek)
            {
                case DayOfWeek.Monday:
                    return Monday;
                case DayOfWeek.Tuesday:
                    return Tuesday;
                case DayOfWeek.Wednesday:
                    return Wednesday;
                case DayOfWeek.Thursday:
                    return Thursday;
                case DayOfWeek.Friday:
                    return Friday;
                case DayOfWeek.Saturday:
                    return Saturday;
                default:
                    return Sunday;
            }
        }

        // ---- Member birthday validity ----

        /// <summary>The validity window this action runs around the member's birthday.</summary>
        public ActionBirthdayMode BirthdayMode
        {
            // A null column reads as None, and None is written as null.
            get => _row.Isbirthday_modeNull() ? ActionBirthdayMode.None : (ActionBirthdayMode)_row.birthday_mode;
            set
            {
                if (value == ActionBirthdayMode.None)
                    _row.Setbirthday_modeNull();
                else
                    _row.birthday_mode = (byte)value;
            }
        }

        /// <summary>Extra days ahead of the birthday this action counts as valid.</summary>
        public int BirthdayDaysBefore
        {
            get => _row.Isbirthday_days_beforeNull() ? 0 : _row.birthday_days_before;
            set
            {
                // Zero or a negative value is stored as null, which reads back as 0.
                if (value <= 0)
                    _row.Setbirthday_days_beforeNull();
                else
                    _row.birthday_days_before = value;
            }
        }

        /// <summary>Extra days after the birthday this action still counts as valid.</summary>
        public int BirthdayDaysAfter
        {
            // Stored like BirthdayDaysBefore: zero or less becomes null and reads back as 0.
            get => _row.Isbirthday_days_afterNull() ? 0 : _row.birthday_days_after;
            set
            {
                if (value <= 0)
                    _row.Setbirthday_days_afterNull();
                else
                    _row.birthday_days_after = value;
            }
        }

        /// <summary>True when birthday validity is used (mode is not none).</summary>
        public bool HasBirthdayRestriction => BirthdayMode != ActionBirthdayMode.None;

        /// <summary>Minimum age (years) the member must have at the reservation date; null = none.</summary>
        public int? MinAge
        {
            // The first read of either limit triggers ReadAges for both.
            get
            {
                ReadAges();
                return _minAge;
            }
        }

        /// <summary>Maximum age (years) the member may have at the reservation date; null = none.</summary>
        public int? MaxAge
        {
            get
            {
                ReadAges();
                return _maxAge;
            }
        }

        /// <summary>True when an age band is set.</summary>
        public bool HasAgeRestriction => MinAge != null || MaxAge != null;

        /// <summary>Preload the age columns (one query per listing instead of one per action).</summary>
        internal void SetAges(int? aMinAge, int? aMaxAge)
        {
            // Marks the band as read, so ReadAges skips its query even when both values are null.
            _minAge = aMinAge;
            _maxAge = aMaxAge;
            _agesRead = true;
        }

        /// <summary>Age band from Member.STACTION; read once and cached.</summary>
        private void ReadAges()
        {
            if (_agesRead)
                return;
            // The flag is set before the lookup, so an action missing from the bulk result keeps
            // both limits null and is not queried again.
            _agesRead = true;
            // The lookup returns limits keyed by action id; this instance takes only its own
            // entry, Item1 as minimum and Item2 as maximum.
            if (Actions.ReadAges(ConnectedUser).TryGetValue(Id, out var lAges))
            {
                _minAge = lAges.Item1;
                _maxAge = lAges.Item2;
            }
        }

        /// <summary>
        /// Whether a member of the given birth date may use this action at the given date/time.
        /// Returns <c>true</c> when no age band is set or the age fits, <c>false</c> when the age does not fit,
        /// and <c>null</c> when the birth date itself is unusable.
        /// </summary>
        /// <param name="aBirthDate">Member birth date; may be null or 1900-01-01 (unknown).</param>
        /// <param name="aDate">Reference date the age is computed at (usually the booking date).</param>
        public bool? FitsAge(DateTime? aBirthDate, DateTime aDate)
        {
            // Without an age band every member fits, even one with no birth date.
            if (!HasAgeRestriction)
                return true;
            // A missing birth date, or one in 1900 or earlier, gives null for unknown.
            if (aBirthDate == null || aBirthDate.Value.Year <= 1900)
                return null;

            // Whole years at aDate: the year difference drops by one when the birthday has not yet
            // come that year. Born 2010-06-15 and checked on 2024-06-14 gives 14, then 13, because
            // 2010-06-15 is after 2010-06-14.
            var lAge = aDate.Year - aBirthDate.Value.Year;
            if (aBirthDate.Value.Date > aDate.Date.AddYears(-lAge))
                lAge--;
            return (MinAge == null || lAge >= MinAge.Value) && (MaxAge == null || lAge <= MaxAge.Value);
        }

        /// <summary>
        /// Whether the action may be applied automatically at the given date. Age is checked with
        /// <see cref="FitsAge"/>; a member without a usable birth date yields <c>false</c>.
        /// </summary>
        /// <param name="aBirthDate">Member birth date; may be null or 1900-01-01 (unknown).</param>
        /// <param name="aDate">Reference date the age is computed at (usually the booking date).</param>
        public bool CanApplyAutomatically(DateTime? aBirthDate, DateTime aDate)
        {
            // An unknown birth date, null from FitsAge, counts as not applicable.
            return FitsAge(aBirthDate, aDate) == true;
        }

        /// <summary>Persist an age band on Member.STACTION (the full row update does not touch these columns).</summary>
        public void SaveAges(int? aMinAge, int? aMaxAge)
        {
            // Writes only the two age columns on its own connection. The cache is updated after
            // the command has run, so an exception leaves the cached values as they were.
            using (var lCon = new Microsoft.Data.SqlClient.SqlConnection(ConnectedUser.ConnectionString))
            using (var lCmd = new Microsoft.Data.SqlClient.SqlCommand(
                "UPDATE Member.STACTION SET min_age = @min, max_age = @max WHERE action_id = @id", lCon))
            {
                lCmd.CommandTimeout = 30;
                lCmd.Parameters.AddWithValue("@min", aMinAge ?? (object)System.DBNull.Value);
                lCmd.Parameters.AddWithValue("@max", aMaxAge ?? (object)System.DBNull.Value);
                lCmd.Parameters.AddWithValue("@id", Id);
                lCon.Open();
                lCmd.ExecuteNonQuery();
                SetAges(aMinAge, aMaxAge);
            }
        }

        /// <summary>Whether the action is marked as recurring; read once and cached.</summary>
        public bool Recurring
        {
            get
            {
                // The first read runs the bulk lookup of recurring ids and caches whether this id
                // is among them.
                if (!_recurringRead)
                    SetRecurring(Actions.ReadRecurring(ConnectedUser).Contains(Id));
                return _recurring;
            }
        }

        /// <summary>Preload the flag (one query per listing instead of one per action).</summary>
        internal void SetRecurring(bool aRecurring)
        {
            _recurring = aRecurring;
            _recurringRead = true;
        }

        /// <summary>Persist the flag on Member.STACTION (the full row update does not touch this column).</summary>
        public void SaveRecurring(bool aRecurring)
        {
            // A separate update like SaveAges, for the recurring column only.
            using (var lCon = new Microsoft.Data.SqlClient.SqlConnection(ConnectedUser.ConnectionString))
            using (var lCmd = new Microsoft.Data.SqlClient.SqlCommand(
                "UPDATE Member.STACTION SET recurring = @recurring WHERE action_id = @id", lCon))
            {
                lCmd.CommandTimeout = 30;
                lCmd.Parameters.AddWithValue("@recurring", aRecurring);
                lCmd.Parameters.AddWithValue("@id", Id);
                lCon.Open();
                lCmd.ExecuteNonQuery();
                SetRecurring(aRecurring);
            }
        }

        /// <summary>Extra "from base price" mode on top of FIXED_PER_PLACE.</summary>
        public bool FromBasePrice
        {
            get
            {
                // The first read runs the bulk lookup of from-base-price ids and caches whether
                // this id is among them.
                if (!_fromBasePriceRead)
                    SetFromBasePrice(Actions.ReadFromBasePrice(ConnectedUser).Contains(Id));
                return _fromBasePrice;
            }
        }

        /// <summary>Preload the flag (one query per listing instead of one per action).</summary>
        internal void SetFromBasePrice(bool aFromBasePrice)
        {
            _fromBasePrice = aFromBasePrice;
            _fromBasePriceRead = true;
        }

        /// <summary>Persist the flag on Member.STACTION (the full row update does not touch this column).</summary>
        public void SaveFromBasePrice(bool aFromBasePrice)
        {
            using (var lCon = new Microsoft.Data.SqlClient.SqlConnection(ConnectedUser.ConnectionString))
            using (var lCmd = new Microsoft.Data.SqlClient.SqlCommand(
                "UPDATE Member.STACTION SET from_base_price = @value WHERE action_id = @id", lCon))
            {
                lCmd.CommandTimeout = 30;
                lCmd.Parameters.AddWithValue("@value", aFromBasePrice);
                lCmd.Parameters.AddWithValue("@id", Id);
                lCon.Open();
                lCmd.ExecuteNonQuery();
                SetFromBasePrice(aFromBasePrice);
            }
        }

        /// <summary>
        /// Link note of the action; read once and cached.
        /// </summary>
        [Translatable(TranslationType.ActionLinkNote)]
        public string LinkNote
        {
            get
            {
                // An action without a note in the bulk lookup gets an empty string.
                if (!_linkNoteRead)
                    SetLinkNote(Actions.ReadLinkNotes(ConnectedUser).TryGetValue(Id, out var lNote) ? lNote : string.Empty);
                return _linkNote;
            }
        }

        /// <summary>Preload the note (one query per listing instead of one per action).</summary>
        internal void SetLinkNote(string aNote)
        {
            _linkNote = aNote ?? string.Empty;
            _linkNoteRead = true;
        }

        /// <summary>Persist the note on Member.STACTION (the full row update does not touch this column).</summary>
        public void SaveLinkNote(string aNote)
        {
            // The note is trimmed and cut to 500 characters to fit the parameter. An empty note is
            // stored as DBNull but cached as an empty string.
            var lNote = (aNote ?? string.Empty).Trim();
            if (lNote.Length > 500)
                lNote = lNote.Substring(0, 500);
            using (var lCon = new Microsoft.Data.SqlClient.SqlConnection(ConnectedUser.ConnectionString))
            using (var lCmd = new Microsoft.Data.SqlClient.SqlCommand(
                "UPDATE Member.STACTION SET link_note = @value WHERE action_id = @id", lCon))
            {
                lCmd.CommandTimeout = 30;
                lCmd.Parameters.Add("@value", System.Data.SqlDbType.NVarChar, 500).Value =
                    lNote.Length == 0 ? (object)System.DBNull.Value : lNote;
                lCmd.Parameters.AddWithValue("@id", Id);
                lCon.Open();
                lCmd.ExecuteNonQuery();
                SetLinkNote(lNote);
            }
        }

        public string LinkNoteTranslation(string aLangId)
        {
            var lNote = LinkNote;
            // An empty note returns empty without a translation lookup; otherwise the note itself
            // is the fallback text.
            return lNote.Length == 0
                ? string.Empty
                : ConnectedUser.Translations.TranslateOrDefault(Id, TranslationType.ActionLinkNote, aLangId, lNote);
        }

        /// <summary>
        /// The activity's public discount on the covered places, up to the action's amount per
        /// place, when "From base price" is on. Zero when the mode is off.
        /// </summary>
        public decimal GetBookingWizardBaseGap(API.Models.BookingWizard.BookingWizardContainerDT aWizard)
        {
            // Only per-place actions with From base price switched on have a gap.
            if (!IsFixedPerPlace || !FromBasePrice)
                return 0;
            var lResult = 0m;
            foreach (var lPlace in GetBookingWizardCoveredPlaces(aWizard, null, out _))
            {
                // Places without an activity, such as the slot and article places, add nothing.
                if (string.IsNullOrEmpty(lPlace.SetId))
                    continue;
                var lBasePrice = Math.Max(0, lPlace.Amount);
                // The gap is the activity's strike price minus the place amount, capped at the
                // fixed amount. Amount 40, strike 50 and fixed 15 give 10; an activity without a
                // strike price adds nothing.
                var lStrike = ConnectedUser.Activities.FindBySetId(lPlace.SetId)?.WebStrikePrice(lBasePrice);
                if (lStrike != null)
                    lResult += Math.Min(FixedAmount.Value, lStrike.Value - lBasePrice);
            }
            return ConnectedUser.RoundMoney(lResult);
        }

        /// <summary>
        /// Discount one place gets: the marked amount, minus the activity's public discount
        /// when "From base price" is on, never more than the place costs.
        /// </summary>
        public decimal PlaceDiscount(decimal aUnitPrice, string aSetId)
        {
            if (!IsFixedPerPlace)
                return 0;
            var lUnitPrice = Math.Max(0, aUnitPrice);
            // With From base price, the activity's own gap is taken off the fixed amount.
            // Continuing the example: 15 - (50 - 40) = 5, so gap and place discount together make
            // 15. A gap of 20 leaves 0.
            var lDiscount = FixedAmount.Value;
            if (FromBasePrice && !string.IsNullOrEmpty(aSetId))
            {
                var lStrike = ConnectedUser.Activities.FindBySetId(aSetId)?.WebStrikePrice(lUnitPrice);
                if (lStrike != null)
                    lDiscount = Math.Max(0, lDiscount - (lStrike.Value - lUnitPrice));
            }
            // Never more than the place price, so a place of 4 with a fixed amount of 15 gets 4.
            return Math.Min(lDiscount, lUnitPrice);
        }

        public bool IsValidForBirthday(DateTime? aBirthDate, DateTime aDate)
        {
            // Passes this action's mode and day counts to the static window check.
            return IsWithinBirthdayWindow(BirthdayMode, BirthdayDaysBefore, BirthdayDaysAfter, aBirthDate, aDate);
        }

        /// <summary>Loads the member and checks the birthday window against the member's birth date.</summary>
        public bool IsValidForMemberBirthday(int aMemberId, DateTime aDate)
        {
            // Without a birthday mode the member is not loaded at all.
            if (!HasBirthdayRestriction)
                return true;
            // A member id of 0 or less fails the birthday check.
            if (aMemberId <= 0)
                return false;

            try
            {
                // A member that cannot be loaded counts as outside the window.
                using (var lMember = new Member(ConnectedUser, aMemberId, false, 0))
                    return IsValidForBirthday(lMember.BirthDate, aDate);
            }
            catch (BLException)
            {
                return false;
            }
        }

        /// <summary>
        /// True when the date falls within the birthday window of the previous, current or next year's
        /// birthday. False when no usable birth date is known.
        /// </summary>
        public static bool IsWithinBirthdayWindow(ActionBirthdayMode aMode, int aDaysBefore, int aDaysAfter,
            DateTime? aBirthDate, DateTime aDate)
        {
            if (aMode == ActionBirthdayMode.None)
                return true;
            // Without a usable birth date, an action with a birthday mode is refused.
            if (aBirthDate == null || aBirthDate.Value.Year <= 1900)
                return false;

            var lDate = aDate.Date;
            var lMonth = aBirthDate.Value.Month;
            // Tests the birthday of the previous, current and next year, so windows that cross New
            // Year still match. A birthday on 2 January with 5 days before, checked on 30
            // December, uses the next year's occurrence: 28 December to 2 January.
            for (var year = lDate.Year - 1; year <= lDate.Year + 1; year++)
            {
                // A day that does not exist in that month moves to the month's last day, so 29
                // February becomes 28 February in non-leap years.
                var lOccurrence = new DateTime(year, lMonth, Math.Min(aBirthDate.Value.Day, DateTime.DaysInMonth(year, lMonth)));
                DateTime lFrom, lTo;
                switch (aMode)
                {
                    case ActionBirthdayMode.Week:
                        // Week mode runs from Monday to Sunday around the birthday. DayOfWeek
                        // numbers Sunday as 0, so (d + 6) % 7 is the number of days back to
                        // Monday: a Wednesday (3) steps back 2 days and a Sunday (0) steps back 6.
                        lFrom = lOccurrence.AddDays(-(((int)lOccurrence.DayOfWeek + 6) % 7));
                        lTo = lFrom.AddDays(6);
                        break;
                    case ActionBirthdayMode.Month:
                        // Month mode covers the whole birth month of that year.
                        lFrom = new DateTime(year, lMonth, 1);
                        lTo = lFrom.AddMonths(1).AddDays(-1);
                        break;
                    default:
                        // Any other mode uses the day counts around the occurrence, with negative
                        // counts treated as 0.
                        lFrom = lOccurrence.AddDays(-Math.Max(0, aDaysBefore));
                        lTo = lOccurrence.AddDays(Math.Max(0, aDaysAfter));
                        break;
                }
                if (lDate >= lFrom && lDate <= lTo)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Service-desk counterpart to IsValidForMemberBirthday: returns the translation key
        /// of the first blocker, or null when the action may be used by this member on this date.
        /// </summary>
        public string GetDeskRefusalKey(int aMemberId, DateTime? aBirthDate, DateTime aDate)
        {
            // Checks run in a fixed order and the first failure decides the key. An action not
            // enabled for TorveNo gets the same key as one outside its validity dates, and the
            // validity check uses the date only.
            if (!ValidTorveNo || !IsValidDate(aDate.Date))
                return "msgActioncodeNotValidToday";
            // The single-use check needs a known member and is skipped for ids of 0 or less.
            if (SingleUse && aMemberId > 0 && IsUsedByMember(aMemberId))
                return "msgPromocodeSingleUse";
            if (MaxUsesReached())
                return "msgPromocodeMaxUses";
            // Birthday validity uses the birth date passed in, not a loaded member.
            if (!IsValidForBirthday(aBirthDate, aDate))
                return "msgActioncodeBirthdayOnly";
            return null;
        }

        /// <summary>
        /// Desk booking-line discount advice for an action code. Key is <see cref="ActionLineInput.Key"/>.
        /// </summary>
        public Dictionary<int, decimal> GetDeskLineDiscountPercentages(IEnumerable<ActionLineInput> aLines)
        {
            var lResult = new Dictionary<int, decimal>();
            if (aLines == null)
                return lResult;
            // An action with no article or activity target and without ValidAllArticles gives no
            // line advice.
            if (!HasArticleRestriction && !HasActivityRestriction && !ValidAllArticles)
                return lResult;

            var lEligible = new List<KeyValuePair<ActionLineInput, decimal>>();
            var lCoveredPlaces = 0;
            // Only lines with a positive item id, quantity and unit price whose article passes
            // MatchesBookedArticle take part. The highest unit price comes first, so MaxPersons
            // covers the most expensive units.
            var lLines = aLines
                .Where(x => x != null && x.ItemId > 0 && x.Quantity > 0
                    && x.UnitPrice > 0 && MatchesBookedArticle(x.ItemId))
                .OrderByDescending(x => x.UnitPrice)
                .ToList();
            // The minimum number of persons is checked against all eligible quantities, before the
            // cap.
            if (!MeetsMinPersons(lLines.Sum(x => x.Quantity)))
                return lResult;

            foreach (var lLine in lLines)
            {
                // With MaxPersons 3: line A at 30 x 2 covers 2 (60), then line B at 10 x 3 covers
                // min(3, 1) = 1 (10). Later lines get 0 and are skipped.
                var lCovered = CoveredPlaces(lLine.Quantity, lCoveredPlaces);
                if (lCovered <= 0)
                    continue;
                lCoveredPlaces += lCovered;
                lEligible.Add(new KeyValuePair<ActionLineInput, decimal>(lLine, lLine.UnitPrice * lCovered));
            }

            var lEligibleAmount = lEligible.Sum(x => x.Value);
            if (lEligibleAmount <= 0)
                return lResult;

            // Per-place actions give at most the unit price per covered place, and Value divided
            // by UnitPrice gives back the covered count. Other modes run CalculateDiscount on the
            // covered amount.
            var lTotalDiscount = IsFixedPerPlace
                // Per covered place, however many places a line adds up to.
                ? ConnectedUser.RoundMoney(lEligible.Sum(x => Math.Min(FixedAmount.Value, x.Key.UnitPrice)
                    * (x.Value / x.Key.UnitPrice)))
                : CalculateDiscount(lEligibleAmount);
            if (lTotalDiscount <= 0)
                return lResult;

            foreach (var lPair in lEligible)
            {
                var lLine = lPair.Key;
                var lCoveredAmount = lPair.Value;
                var lLineTotal = lLine.UnitPrice * lLine.Quantity;
                // Each line gets a share of the total discount in proportion to its covered
                // amount, expressed as a percentage of its full line total with four decimals.
                // With a discount of 7 on 70 in the example above, A gets 60 * 7 / 70 / 60 * 100 =
                // 10 and B gets 10 * 7 / 70 / 30 * 100 = 3.3333.
                lResult[lLine.Key] = Math.Round(lCoveredAmount * lTotalDiscount / lEligibleAmount / lLineTotal * 100, 4);
            }
            return lResult;
        }

        /// <summary>
        /// Desk/API line discount amounts, spread over the lines from
        /// <see cref="GetDeskLineDiscountPercentages"/>.
        /// </summary>
        public Dictionary<int, decimal> GetLineDiscountAmounts(IEnumerable<ActionLineInput> aLines,
            decimal aAlreadyGiven = 0)
        {
            var lResult = new Dictionary<int, decimal>();
            // Null lines are removed before the percentages are worked out.
            var lLines = aLines == null
                ? new List<ActionLineInput>()
                : aLines.Where(x => x != null).ToList();
            var lDeskPercentages = GetDeskLineDiscountPercentages(lLines);
            if (lDeskPercentages.Count == 0)
                return lResult;

            var lShares = new Dictionary<int, decimal>();
            var lBases = new Dictionary<int, decimal>();
            foreach (var lLine in lLines)
            {
                if (!lDeskPercentages.TryGetValue(lLine.Key, out var lPct))
                    continue;
                // Turns each percentage back into an amount on the full line value.
                lBases[lLine.Key] = lLine.UnitPrice * lLine.Quantity;
                lShares[lLine.Key] = lBases[lLine.Key] * lPct / 100;
            }

            var lTotalDiscount = lShares.Values.Sum();
            var lRounded = ConnectedUser.RoundMoney(lTotalDiscount);
            // A plain fixed amount caps the whole order, so the discount already given elsewhere
            // is subtracted: a fixed 15 with 10 already given leaves at most 5.
            if (FixedAmount != null && DiscountPercentage == null && !IsFixedPerPlace)
                lRounded = Math.Min(lRounded, Math.Max(0, FixedAmount.Value - aAlreadyGiven));
            if (lRounded <= 0 || lTotalDiscount <= 0)
                return lResult;

            var lRemaining = lRounded;
            var lKeys = lShares.Keys.ToList();
            // Spreads the rounded total over the lines in proportion to their shares, and the last
            // line takes whatever remains, so rounding differences land there. Each amount is
            // clamped to its line value and to what is left.
            for (var i = 0; i < lKeys.Count; i++)
            {
                var lKey = lKeys[i];
                var lAmount = i == lKeys.Count - 1
                    ? lRemaining
                    : ConnectedUser.RoundMoneyNoRule(lShares[lKey] * lRounded / lTotalDiscount);
                lAmount = Math.Max(0, Math.Min(lAmount, Math.Min(lBases[lKey], lRemaining)));
                if (lAmount > 0)
                    lResult[lKey] = lAmount;
                lRemaining -= lAmount;
            }
            return lResult;
        }

        /// <summary>True when <paramref name="aDate"/> falls inside this action's validity window.</summary>
        public bool IsValidDate(DateTime aDate)
        {
            // Compares full DateTime values, so the time of day matters; GetDeskRefusalKey passes
            // only the date.
            if (ValidFrom != null && ValidFrom > aDate)
                return false;
            if (ValidTo != null && ValidTo < aDate)
                return false;
            return true;
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            // Saves only the main row; the columns with their own Save methods are written there.
            using (var lTa = TableAdapters.ActionTableAdapter)
                lTa.Update(_row);

            return new ReturnModel();
        }

        public override bool Delete(string aEmployee = "")
        {
            // Removes the item target rows of the action first, then the action row itself.
            using (var lCon = ConnectedUser.GetConnection())
                DataLayer.DLActionItems.DeleteActionId(lCon, Id);
            using (var lTa = TableAdapters.ActionTableAdapter)
            {
                lTa.Delete(Id);
                return true;
            }
        }

        /// <summary>
        /// Calculates the discount amount for a given base amount.
        /// If memberSubscription is provided and ProRataAmount is 0, adds the prorata amount to the discount.
        /// </summary>
        public decimal CalculateDiscount(decimal aAmount, MemberSubscription memberSubscription = null)
        {
            decimal lDiscountAmount = default(decimal);
            // Calculate discount based on percentage, fixed amount, or price
            if (DiscountPercentage != null)
            {
                // Percentage discounts are rounded here, while fixed amounts are taken as stored;
                // 10 percent of 55 gives 5.5 before rounding.
                lDiscountAmount = ConnectedUser.RoundMoney((aAmount * DiscountPercentage.Value) / 100m);
            }
            else if (FixedAmount != null)
            {
                lDiscountAmount = FixedAmount.Value;
            }
            else if (IsFixedPrice)
            {
                // A fixed price takes the amount minus the price, floored at 0, so 60 against a
                // price of 45 gives 15.
                lDiscountAmount = Math.Max(0, aAmount - (decimal)FixedPrice);
            }

            // Add prorata discount if subscription is provided and prorata is 0
            if (memberSubscription != null && ProRataAmount is 0)
            {
                // The pattern "is 0" matches only a stored 0, not null, and then the
                // subscription's pro-rata amount is added on top of the discount.
                lDiscountAmount += memberSubscription.ProRataAmount;
            }

            // Ensure discount doesn't exceed the amount
            if (lDiscountAmount >= aAmount)
                lDiscountAmount = aAmount;

            // After the cap at the amount, where a fixed 20 on 15 gives 15, the result is rounded
            // once more.
            return ConnectedUser.RoundMoney(lDiscountAmount);
        }
    }
}
