/*
 * Keeps the club's discount actions in memory as ClubAction objects built from STACTION rows, and
 * decides which of them apply to a subscription, date, owner and channel. The constructor fills
 * the action table and the subscription-link table through table adapters. It then reads four
 * optional per-action extras straight from the database and calls Refresh, which rebuilds Items
 * from _data under Lock. Add, Delete and Update write to the database and then call Refresh again.
 * The extras are only assigned in the constructor, so their values stay as first read for the
 * lifetime of the instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Wraps the action table and its subscription links; Items and Lock come from BaseEnumerable,
    /// and every read or rebuild of Items here takes Lock first.
    /// </summary>
    public class Actions : BaseEnumerable<ClubAction>
    {
        /// <summary>
        /// Not readonly because Add swaps in a freshly filled table; any ClubAction created before
        /// that still wraps a row of the old table.
        /// </summary>
        private DataLayer.DLMember.STACTIONDataTable _data;
        /// <summary>
        /// Links between actions and subscriptions (sub_id, action_id, owner_id), filled once in
        /// the constructor and queried by GetActions and GetSubscriptionLinksByAction.
        /// </summary>
        private readonly DataLayer.DLMember.STSUBACTIONDataTable _dataSubs;
        // >= 7.0.09: read ZONDER invloed op de generated table adapters
        private readonly Dictionary<int, (int? minAge, int? maxAge)> _ages;
        /// <summary>
        /// Ids of actions whose recurring column equals 1.
        /// </summary>
        private readonly HashSet<int> _recurring;
        /// <summary>
        /// Ids of actions whose from_base_price column equals 1.
        /// </summary>
        private readonly HashSet<int> _fromBasePrice;
        /// <summary>
        /// Non-empty link notes keyed by action id.
        /// </summary>
        private readonly Dictionary<int, string> _linkNotes;

        protected override string TitleKey => "lblActions";
        protected override string SubtitleKey => "lblAddEditActions";

        /// <summary>
        /// Exposes the live table itself, so row edits made through it are what Update later writes
        /// back.
        /// </summary>
        public DataLayer.DLMember.STACTIONDataTable GetData => _data;

        /// <summary>
        /// The COL_LENGTH guard skips the query when the column is absent, and wrapping the SELECT
        /// in EXEC keeps the batch from failing to compile on that missing column. In that case no
        /// rows come back and the dictionary stays empty. Errors are logged rather than thrown, so
        /// construction of Actions still succeeds.
        /// </summary>
        internal static Dictionary<int, (int? minAge, int? maxAge)> ReadAges(ConnectedUser aConnectedUser)
        {
            var ages = new Dictionary<int, (int? minAge, int? maxAge)>();
            try
            {
                using (var connection = new SqlConnection(aConnectedUser.ConnectionString))
                using (var command = new SqlCommand(
                    @"IF COL_LENGTH('Member.STACTION', 'min_age') IS NOT NULL
                EXEC('SELECT action_id, min_age, max_age FROM Member.STACTION WHERE min_age IS NOT NULL OR max_age IS NOT NULL')", connection)
                {
                    CommandTimeout = 30
                })
                {
                    connection.Open();
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                        {
                            // Convert.ToInt32 on GetValue accepts whichever integer type the
                            // column uses, where GetInt32 would need an exact int. A repeated
                            // action id overwrites the earlier entry.
                            ages[reader.GetInt32(0)] = (
                                reader.IsDBNull(1) ? (int?)null : Convert.ToInt32(reader.GetValue(1)),
                                reader.IsDBNull(2) ? (int?)null : Convert.ToInt32(reader.GetValue(2)));
                        }
                }
            }
            catch (Exception ex)
            {
                // Rows read before a failure remain in the returned dictionary, so the result can
                // be partial.
                aConnectedUser.InsertLoggingWarning("action ages: " + ex.Message);
            }
            return ages;
        }

        /// <summary>
        /// Same guarded, log-and-continue pattern as ReadAges, collecting only the ids whose flag
        /// is set.
        /// </summary>
        internal static HashSet<int> ReadRecurring(ConnectedUser aConnectedUser)
        {
            var recurring = new HashSet<int>();
            try
            {
                using (var connection = new SqlConnection(aConnectedUser.ConnectionString))
                using (var command = new SqlCommand(
                    @"IF COL_LENGTH('Member.STACTION', 'recurring') IS NOT NULL
                EXEC('SELECT action_id FROM Member.STACTION WHERE recurring = 1')", connection)
                {
                    CommandTimeout = 30
                })
                {
                    connection.Open();
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            recurring.Add(reader.GetInt32(0));
                }
            }
            catch (Exception ex)
            {
                aConnectedUser.InsertLoggingWarning("recurring actions: " + ex.Message);
            }
            return recurring;
        }

        /// <summary>
        /// Inside the EXEC literal the doubled quotes reduce to an empty string literal, so only
        /// notes containing text are returned.
        /// </summary>
        internal static Dictionary<int, string> ReadLinkNotes(ConnectedUser aConnectedUser)
        {
            var notes = new Dictionary<int, string>();
            try
            {
                using (var connection = new SqlConnection(aConnectedUser.ConnectionString))
                using (var command = new SqlCommand(
                    @"IF COL_LENGTH('Member.STACTION', 'link_note') IS NOT NULL
                EXEC('SELECT action_id, link_note FROM Member.STACTION WHERE link_note IS NOT NULL AND link_note <> N''''')", connection)
                {
                    CommandTimeout = 30
                })
                {
                    connection.Open();
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                        {
                            // GetString requires the column to hold a string type; a different
                            // type would throw and end up in the warning log.
                            notes[reader.GetInt32(0)] = reader.GetString(1);
                        }
                }
            }
            catch (Exception ex)
            {
                aConnectedUser.InsertLoggingWarning("action link notes: " + ex.Message);
            }
            return notes;
        }

        /// <summary>
        /// Same guarded, log-and-continue pattern; an absent column yields an empty set and Refresh
        /// then marks no action as from-base-price.
        /// </summary>
        internal static HashSet<int> ReadFromBasePrice(ConnectedUser aConnectedUser)
        {
            var keys = new HashSet<int>();
            try
            {
                using (var connection = new SqlConnection(aConnectedUser.ConnectionString))
                using (var command = new SqlCommand(
                    @"IF COL_LENGTH('Member.STACTION', 'from_base_price') IS NOT NULL
                EXEC('SELECT action_id FROM Member.STACTION WHERE from_base_price = 1')", connection)
                {
                    CommandTimeout = 30
                })
                {
                    connection.Open();
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                            keys.Add(reader.GetInt32(0));
                }
            }
            catch (Exception ex)
            {
                aConnectedUser.InsertLoggingWarning("from_base_price actions: " + ex.Message);
            }
            return keys;
        }

        /// <summary>7.0.90 — verlengen herhaalt een recurring artikelkorting op de nieuwe lijn
        /// (sp_sub_recurring_action; no-op indien de proc ontbreekt).</summary>
        internal static void ApplyRecurring(ConnectedUser aConnectedUser, int aFromPaySequence, int aNewPaySequence)
        {
            try
            {
                using (var connection = new SqlConnection(aConnectedUser.ConnectionString))
                using (var command = new SqlCommand(
                    @"IF OBJECT_ID('dbo.sp_sub_recurring_action', 'P') IS NOT NULL
                EXEC dbo.sp_sub_recurring_action @from, @new", connection)
                {
                    CommandTimeout = 30
                })
                {
                    // Both pay sequences are passed as integer parameters to the stored procedure,
                    // and the procedure receives them in from-then-new order.
                    command.Parameters.AddWithValue("@from", aFromPaySequence);
                    command.Parameters.AddWithValue("@new", aNewPaySequence);
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // A failure is only logged, so the caller carries on and the new line simply lacks
                // the repeated discount.
                aConnectedUser.InsertLoggingWarning("recurring action on line " + aNewPaySequence + ": " + ex.Message);
            }
        }

		
		/// <summary>
		/// Fills both tables, reads the four extras and only then calls Refresh. The extras must be
		/// assigned before Refresh runs, or every action would get empty ages, flags and notes.
		/// </summary>
		public Actions(ConnectedUser connectedUser) : base(connectedUser)
        {
            _data = new DataLayer.DLMember.STACTIONDataTable();
            using (var ta = TableAdapters.ActionTableAdapter)
            {
                ta.Fill(_data);
                _dataSubs = new DataLayer.DLMember.STSUBACTIONDataTable();
                using (var ta2 = TableAdapters.SubActionTableAdapter) 
                {
                    ta2.Fill(_dataSubs);
                    // Each of these reads opens its own connection, separate from the table
                    // adapters.
                    _ages = ReadAges(connectedUser);
                    _recurring = ReadRecurring(connectedUser);
                    _fromBasePrice = ReadFromBasePrice(connectedUser);
                    _linkNotes = ReadLinkNotes(connectedUser);
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Discards Items and builds a new ClubAction for each non-deleted row. ClubAction
        /// references obtained earlier are therefore no longer members of Items after this call.
        /// </summary>
        public void Refresh()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (DataLayer.DLMember.STACTIONRow r in _data.Rows)
                {
                    if (r.RowState != DataRowState.Deleted)
                    {
                        ClubAction action = new ClubAction(ConnectedUser, r);
                        (int? minAge, int? maxAge) ages = default;
                        // Example: action 12 stored with min_age 16 and no max_age yields (16,
                        // null) here.
                        _ages?.TryGetValue(action.Id, out ages);
                        action.SetAges(ages.minAge, ages.maxAge);
                        action.SetRecurring(_recurring != null && _recurring.Contains(action.Id));
                        action.SetFromBasePrice(_fromBasePrice != null && _fromBasePrice.Contains(action.Id));
                        // An action without a stored note gets an empty string rather than null.
                        action.SetLinkNote(_linkNotes != null && _linkNotes.TryGetValue(action.Id, out string linkNote) ? linkNote : string.Empty);
                        Items.Add(action);
                    }
                }
            }
        }

        public ClubAction FindById(int id)
        {
            lock (Lock)
            {
                // Returns the first action with that id, or null when none is loaded.
                return Items.FirstOrDefault(x => x.Id == id);
            }
        }

        /// <summary>4.3.67: Hulpmiddel voor het online registreren van artikelen</summary>
        public ClubAction FindByPromoCode(string promoCode)
        {
            lock (Lock)
            {
                // Actions without a promo code never match, and the match ignores case, so
                // "SUMMER" finds an action coded "summer"; a null argument finds nothing.
                return Items.FirstOrDefault(x => !string.IsNullOrEmpty(x.PromoCode) && string.Equals(x.PromoCode, promoCode, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// 4.3.72: Sets den Links bijhouden per artikel
        /// </summary>
        /// <returns>Lookup: key=Id van artikel, value=(Id van het abonnement, owner)</returns>
        public ILookup<int, (int subId, int ownerId)> GetSubscriptionLinksByAction()
        {
            lock (Lock)
            {
                // Built from _dataSubs as filled in the constructor; an action linked to several
                // subscriptions yields several (subId, ownerId) pairs under its key.
                return _dataSubs.Cast<DataLayer.DLMember.STSUBACTIONRow>().Where(r => r.RowState != DataRowState.Deleted).ToLookup(r => r.action_id, r => (r.sub_id, r.owner_id));
            }
        }

        /// <summary>
        /// 4.3.79: Targets/doelen per artikel. Key: action_id, value: (item_type, item_id).
        /// </summary>
        public ILookup<int, (ActionTargetType type, int id)> GetTargetsByAction()
        {
            // Queries the database on every call and touches no shared state, which is why it
            // takes no Lock.
            using (var ta = TableAdapters.ActionItemTableAdapter)
            {
                // item_type is cast straight to ActionTargetType without checking that the value
                // is defined in the enum.
                return ta.GetData().Cast<DataLayer.DLMember.STACTIONITEMRow>().ToLookup(r => r.action_id, r => ((ActionTargetType)r.item_type, r.item_id));
            }
        }

        /// <summary>
        /// Vind eerste artikel, die automatisch moet gebruikt worden
        /// 4.3.67: default nu via o.a. promoCode
        /// </summary>
        public ClubAction GetAction(int subId, DateTime date, int ownerId, bool online, DateTime? birthDate = null)
        {
            // Walks the applicable actions in Items order, so table order decides which one wins;
            // returns null when none qualifies.
            return GetActions(subId, date, ownerId, online, birthDate).FirstOrDefault(a => a.CanApplyAutomatically(birthDate, date));
        }

        /// <summary>
        /// Alle artikels die van toepassing zijn voor gegeven abonnement op gegeven datum
        /// </summary>
        public List<ClubAction> GetActions(int subId, DateTime date, int ownerId, bool online, DateTime? birthDate = null)
        {
            // An action passes when its dates and birthday rules allow the given date, its age
            // check is not false, and its channel flag matches. It then also needs either validity
            // for all subscriptions or a link row for subId with owner ownerId or owner 0.
            var list = new List<ClubAction>();
            lock (Lock)
            {
                foreach (var a in Items)
                {
                    if (!a.IsValidDate(date) || !a.IsValidForBirthday(birthDate, date))
                    {
                        continue;
                    }
                    // Only a result of false skips the action at this point.
                    if (a.FitsAge(birthDate, date) == false)
                    {
                        continue;
                    }

                    // Online callers only see discounts flagged for web use; desk callers (online
                    // false) only see those flagged for the torveno, so a discount with
                    // neither flag never appears.
                    if (!(a.ValidOnline && online || a.ValidTorveNo && !online))
                    {
                        continue;
                    }

                    if (a.ValidAllSubscriptions)
                    {
                        if (!list.Contains(a))
                        {
                            list.Add(a);
                        }
                        continue;
                    }

                    // Both values are integers, so the filter needs no quoting; subId 5 and action
                    // 12 give "sub_id = 5 AND action_id = 12".
                    foreach (DataLayer.DLMember.STSUBACTIONRow r in _dataSubs.Select($"sub_id = {subId} AND action_id = {a.Id}"))
                    {
                        // An owner_id of 0 on a link makes it apply to every owner.
                        if (r.owner_id == ownerId || r.owner_id == 0)
                        {
                            if (!list.Contains(a))
                            {
                                list.Add(a);
                            }
                            // One matching link is enough, so the remaining rows for this pair are
                            // skipped.
                            break;
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Inserts straight through the adapter instead of through _data, then reloads the whole
        /// table into a new instance. Unsaved edits or AddNew rows in the previous _data are lost
        /// by that swap.
        /// </summary>
        public void Add(
            string description,
            DateTime createdOn,
            string createdBy,
            string note,
            DateTime? validFrom,
            DateTime? validTo,
            decimal? discountAmount,
            decimal? fixedAmount,
            decimal? proRataAmount,
            bool clientActive,
            bool webActive,
            int ownerId,
            string promoCode,
            bool singleUse,
            bool validAll,
            bool validAllArticles,
            DateTime? usedOn,
            int? maxUses = null,
            string setId = null,
            int? multiSetId = null,
            int? itemId = null,
            DateTime? bookedFrom = null, // 7.0.75
            DateTime? bookedTo = null,   // 7.0.75
            bool fixedPerPlace = false,
            decimal? fixedPrice = null,
            bool linkEnabled = false,
            // 7.0.72: aantal personen
            int? minPersons = null,
            int? maxPersons = null)
        {
            using (DataLayer.DLMemberTableAdapters.STACTIONTableAdapter ta = TableAdapters.ActionTableAdapter)
            {
                // An empty setId is stored as NULL, and false values for fixedPerPlace and
                // linkEnabled are stored as NULL rather than false.
                ta.Insert(description, createdOn, createdBy, note, validFrom, validTo, discountAmount, fixedAmount, proRataAmount, clientActive, webActive, ownerId, promoCode, singleUse, validAll, validAllArticles, usedOn, maxUses, string.IsNullOrEmpty(setId) ? null : setId, multiSetId, itemId, bookedFrom, bookedTo, true, true, true, true, true, true, true, minPersons, maxPersons, null, null, null, null, fixedPerPlace ? true : (bool?)null, fixedPrice, linkEnabled ? true : (bool?)null);
                DataLayer.DLMember.STACTIONDataTable data = new DataLayer.DLMember.STACTIONDataTable();
                using (DataLayer.DLMemberTableAdapters.STACTIONTableAdapter ta2 = TableAdapters.ActionTableAdapter) 
                {
                    ta2.Fill(data);
                    // The new table replaces _data before Refresh, so Items reflects the database
                    // including the inserted row.
                    _data = data;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Builds a row in a throwaway table, so the returned action is neither in _data nor in
        /// Items, and Update does not save it.
        /// </summary>
        public ClubAction CreateNew(string createdBy)
        {
            DataLayer.DLMember.STACTIONDataTable tab = new DataLayer.DLMember.STACTIONDataTable();
            DataLayer.DLMember.STACTIONRow r = tab.NewSTACTIONRow();
            r.action_name = string.Empty;
            r.created_on = Now;
            // created_by is cut to 100 characters here.
            r.created_by = Truncate(createdBy ?? string.Empty, 100);
            r.note = string.Empty;
            r.promo_code = string.Empty;
            r.owner_id = 0;
            r.client_active = true;
            r.web_active = true;
            r.single_use = false;
            r.valid_all = true;
            r.valid_all_articles = true;
            r.monday = true;
            r.tuesday = true;
            r.wednesday = true;
            r.thursday = true;
            r.friday = true;
            r.saturday = true;
            r.sunday = true;
            tab.AddSTACTIONRow(r);
            return new ClubAction(ConnectedUser, r);
        }

        /// <summary>
        /// Unlike CreateNew, the row goes into _data and Items, so the next Update inserts it into
        /// the database.
        /// </summary>
        public ClubAction AddNew(string createdBy)
        {
            DataLayer.DLMember.STACTIONRow r = _data.NewSTACTIONRow();
            r.action_name = string.Empty;
            // Validity starts today, with the time part dropped.
            r.valid_from = Now.Date;
            r.created_on = Now;
            // created_by is cut to 50 characters here.
            r.created_by = Truncate(createdBy ?? string.Empty, 50);
            r.note = string.Empty;
            r.promo_code = string.Empty;
            r.owner_id = 0;
            r.client_active = true;
            r.web_active = true;
            r.single_use = false;
            r.valid_all = true;
            r.valid_all_articles = true;
            r.monday = true;
            r.tuesday = true;
            r.wednesday = true;
            r.thursday = true;
            r.friday = true;
            r.saturday = true;
            r.sunday = true;
            _data.AddSTACTIONRow(r);

            ClubAction sa = new ClubAction(ConnectedUser, r);
            lock (Lock)
            {
                Items.Add(sa);
            }
            return sa;
        }

        public void Delete(int id)
        {
            // Deletes in the database first and then mirrors the delete locally; an id missing
            // from _data only affects the database.
            using (DataLayer.DLMemberTableAdapters.STACTIONTableAdapter ta = TableAdapters.ActionTableAdapter)
            {
                ta.Delete(id);
                DataLayer.DLMember.STACTIONRow row = _data.FindByaction_id(id);
                row?.Delete();
                // AcceptChanges on a deleted row removes it from the table, so a later Update does
                // not try to delete it again.
                if (row != null && row.RowState == DataRowState.Deleted)
                    row.AcceptChanges();
                Refresh();
            }
        }

        /// <summary>
        /// Sends all pending inserts, edits and deletes in _data through the adapter, then rebuilds
        /// Items so each ClubAction wraps a current row.
        /// </summary>
        public void Update()
        {
            using (DataLayer.DLMemberTableAdapters.STACTIONTableAdapter ta = TableAdapters.ActionTableAdapter)
            {
                ta.Update(_data);
                Refresh();
            }
        }

    }
}
