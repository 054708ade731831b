/*
 * Keeps an in-memory map of item and status reductions read from Pos.STPOSITEMSTATUS, keyed by
 * item id and status id, and answers lookups, price questions and percentage questions from it.
 * Refresh rebuilds the whole map. SaveForItem rewrites one item's rows in a transaction, logs
 * changes by comparing the old cached rows with the new ones, and then replaces only that item's
 * cache entries. Every read and write of the map goes through one lock object, and the list
 * methods return new lists. Percentages and amounts pass through the clamp helpers before they are
 * stored or logged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Microsoft.Data.SqlClient;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Item status reductions. A status can reduce one item either by a percentage or by
    /// a fixed amount. Several statuses for the same item each carry their own reduction.
    /// </summary>
    public class PosItemStatuses : BusinessObject, IScreenInfo
    {
        /// <summary>Page heading.</summary>
        public string ScreenTitle(string aLanguageId = null)
        {
            return ScreenText("lblStatuses", aLanguageId);
        }

        /// <summary>Intro text for the page.</summary>
        public string ScreenSubtitle(string aLanguageId = null)
        {
            return ScreenText("msgArticleStatusDiscount", aLanguageId);
        }

        /// <summary>
        /// Both headings use this helper. It takes the default or the given language, strips every
        /// '&amp;' (so '&amp;Statuses' shows as 'Statuses') and turns a missing translation into an
        /// empty string, so callers never get null.
        /// </summary>
        private string ScreenText(string aKey, string aLanguageId)
        {
            // Translations contain accelerator signs (Dutch uses '&'), these are not shown on the page
            string lRaw = aLanguageId == null ? this.Translate(aKey) : this.Translate(aKey, aLanguageId);
            return (lRaw == null ? null : lRaw.Replace("&", string.Empty)) ?? string.Empty;
        }

        /// <summary>Whether there are no statuses at all.</summary>
        public bool IsEmpty
        {
            // Read under the lock because Refresh and SaveForItem clear and refill the map.
            get { lock (_lock) { return _byItemAndStatus.Count == 0; } }
        }

        /// <summary>
        /// Guards every access to _byItemAndStatus, and no method holds it while it talks to the
        /// database.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Keyed by Key(itemId, statusId), so each item and status pair has at most one entry;
        /// ordinal comparison fits keys that are generated text.
        /// </summary>
        private readonly Dictionary<string, PosItemStatus> _byItemAndStatus = new Dictionary<string, PosItemStatus>(StringComparer.Ordinal);

        public PosItemStatuses(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
            // The map is filled at once, so a new instance is usable without a separate Refresh
            // call.
            Refresh();
        }

        /// <summary>
        /// Reloads all item status rows.
        /// </summary>
        public void Refresh()
        {
            // Rows are collected in a local map first and copied in under the lock at the end, so
            // readers never see a half-loaded cache.
            var load = new Dictionary<string, PosItemStatus>(StringComparer.Ordinal);
            // Without a user there is no connection to use, so the cache is emptied rather than
            // left holding old rows.
            if (this.ConnectedUser == null)
            {
                lock (_lock)
                {
                    _byItemAndStatus.Clear();
                }
                return;
            }

            try
            {
                using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                using (SqlCommand lCommand = lConnection.CreateCommand())
                {
                    lCommand.CommandText = "SELECT item_id, status_id, reduction_perc, reduction_amount FROM Pos.STPOSITEMSTATUS";
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            // Rows missing an item id or a status id cannot form a key and are
                            // skipped.
                            if (lReader.IsDBNull(0) || lReader.IsDBNull(1))
                            {
                                continue;
                            }
                            PosItemStatus lStatus = new PosItemStatus
                            {
                                ItemId = lReader.GetInt32(0),
                                StatusId = lReader.GetInt32(1),
                                ReductionPerc = lReader.IsDBNull(2) ? (decimal?)null : lReader.GetDecimal(2),
                                ReductionAmount = lReader.IsDBNull(3) ? (decimal?)null : lReader.GetDecimal(3)
                            };
                            // Rows whose status reports IsEmpty are not cached; if the table holds
                            // the same pair twice, the later row overwrites the earlier one.
                            if (!lStatus.IsEmpty)
                            {
                                load[Key(lStatus.ItemId, lStatus.StatusId)] = lStatus;
                            }
                        }
                    }
                }
            }
            catch (Exception lException)
            {
                // A failed load is logged and throws away whatever was read so far, so after an
                // error the cache ends up empty rather than partial.
                InsertLoggingError(lException, false, "Refresh", "");
                load.Clear();
            }

            // The map is cleared and refilled instead of reassigned because the field is readonly
            // and the lock guards this one instance.
            lock (_lock)
            {
                _byItemAndStatus.Clear();
                foreach (KeyValuePair<string, PosItemStatus> lEntry in load)
                {
                    _byItemAndStatus[lEntry.Key] = lEntry.Value;
                }
            }
        }

        /// <summary>The reduction a status carries for an item, or null when it has none.</summary>
        public PosItemStatus Find(int aItemId, int aStatusId)
        {
            // Ids of zero or below are answered with null up front, even if such a row was loaded.
            if (aItemId <= 0 || aStatusId <= 0)
            {
                return null;
            }
            lock (_lock)
            {
                return _byItemAndStatus.TryGetValue(Key(aItemId, aStatusId), out PosItemStatus lStatus) ? lStatus : null;
            }
        }

        /// <summary>The status reductions of one item, as a copy.</summary>
        public List<PosItemStatus> ForItem(int aItemId)
        {
            // Each matching entry is rebuilt as a new object, so callers can edit the result
            // without changing the cache.
            List<PosItemStatus> lResult = new List<PosItemStatus>();
            if (aItemId <= 0)
            {
                return lResult;
            }
            lock (_lock)
            {
                foreach (PosItemStatus lStatus in _byItemAndStatus.Values)
                {
                    if (lStatus.ItemId == aItemId)
                    {
                        lResult.Add(new PosItemStatus
                        {
                            ItemId = lStatus.ItemId,
                            StatusId = lStatus.StatusId,
                            ReductionPerc = lStatus.ReductionPerc,
                            ReductionAmount = lStatus.ReductionAmount
                        });
                    }
                }
            }
            // Sorted by StatusId because dictionary order is not defined, e.g. statuses 3, 1, 2
            // come back as 1, 2, 3.
            lResult.Sort((a, b) => a.StatusId.CompareTo(b.StatusId));
            return lResult;
        }

        /// <summary>Whether an item has reductions for statuses.</summary>
        public bool HasItem(int aItemId)
        {
            // Builds the full copied list only to count it.
            return ForItem(aItemId).Count > 0;
        }

        /// <summary>The status reductions of one status, as a copy.</summary>
        public List<PosItemStatus> ForStatus(int aStatusId)
        {
            List<PosItemStatus> lResult = new List<PosItemStatus>();
            if (aStatusId <= 0)
            {
                return lResult;
            }
            lock (_lock)
            {
                foreach (PosItemStatus lStatus in _byItemAndStatus.Values)
                {
                    if (lStatus.StatusId == aStatusId)
                    {
                        // Unlike ForItem, this list holds the cached objects themselves and only
                        // the list is new.
                        lResult.Add(lStatus);
                    }
                }
            }
            // Sorted by ItemId to give a fixed order over the unordered dictionary.
            lResult.Sort((a, b) => a.ItemId.CompareTo(b.ItemId));
            return lResult;
        }

        /// <summary>Net gross price for a status, i.e. <paramref name="aCost"/> with the status'
        /// reduction taken off. Returns <paramref name="aCost"/> when the status has no
        /// reduction for the item.</summary>
        public decimal ApplyTo(decimal aCost, int aItemId, int aStatusId)
        {
            // No cached entry means no reduction, so the cost passes through unchanged and
            // unrounded.
            PosItemStatus lStatus = Find(aItemId, aStatusId);
            if (lStatus == null)
            {
                return aCost;
            }
            decimal lResult = lStatus.Apply(aCost);
            // The reduced price goes through the user's money rounding; without a user the raw
            // result of Apply is returned.
            return this.ConnectedUser == null ? lResult : this.ConnectedUser.RoundMoney(lResult);
        }

        /// <summary>The reduction of a status expressed as a percentage of <paramref name="aCost"/>.
        /// Statuses storing a percentage give it back as it is. Statuses storing an amount are
        /// translated with <paramref name="aCost"/> as the base.</summary>
        public decimal ReductionPercFor(decimal aCost, int aItemId, int aStatusId)
        {
            PosItemStatus lStatus = Find(aItemId, aStatusId);
            if (lStatus == null)
            {
                return 0;
            }
            // A stored amount takes precedence: the stored percentage is returned as it is only
            // when the amount is null or zero, and a null percentage counts as 0.
            if ((lStatus.ReductionAmount ?? 0) == 0)
            {
                return lStatus.ReductionPerc ?? 0;
            }
            if (aCost <= 0)
            {
                // No base to translate the amount from, the reduction cannot be resolved
                return 0;
            }
            // Worked example: an amount of 5 on a cost of 20 gives 5 / 20 * 100 = 25; an amount of
            // 30 on 20 gives 150, which the next step caps at 100.
            decimal lPerc = (lStatus.ReductionAmount ?? 0) / aCost * 100;
            if (lPerc > 100)
            {
                lPerc = 100;
            }
            // Only a percentage translated from an amount is rounded here, with RoundMoneyNoRule;
            // a stored percentage returned earlier is not.
            return this.ConnectedUser == null ? lPerc : this.ConnectedUser.RoundMoneyNoRule(lPerc);
        }

        /// <summary>
        /// Replaces the status reductions of one item with <paramref name="aStatuses"/>, in a
        /// single transaction.
        /// </summary>
        public bool SaveForItem(int aItemId, IEnumerable<PosItemStatus> aStatuses)
        {
            // Returns false without touching the database or the cache when there is no user or
            // the item id is not positive.
            if (this.ConnectedUser == null || aItemId <= 0)
            {
                return false;
            }

            // Input is deduplicated by StatusId, the last entry winning. Null entries,
            // non-positive status ids and entries reporting IsEmpty are dropped, so null or
            // all-empty input deletes every row of the item.
            var lList = new Dictionary<int, PosItemStatus>();
            if (aStatuses != null)
            {
                foreach (PosItemStatus lStatus in aStatuses)
                {
                    if (lStatus != null && lStatus.StatusId > 0 && !lStatus.IsEmpty)
                    {
                        lList[lStatus.StatusId] = lStatus;
                    }
                }
            }

            try
            {
                // The delete and the inserts share one transaction, so the item ends with exactly
                // the rows in lList or, on any failure, with its previous rows.
                using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                using (SqlTransaction lTransaction = lConnection.BeginTransaction())
                {
                    try
                    {
                        using (SqlCommand lDelete = lConnection.CreateCommand())
                        {
                            lDelete.Transaction = lTransaction;
                            lDelete.CommandText = "DELETE FROM Pos.STPOSITEMSTATUS WHERE item_id = @item_id";
                            lDelete.Parameters.AddWithValue("@item_id", aItemId);
                            lDelete.ExecuteNonQuery();
                        }
                        foreach (PosItemStatus lStatus in lList.Values)
                        {
                            using (SqlCommand lInsert = lConnection.CreateCommand())
                            {
                                lInsert.Transaction = lTransaction;
                                lInsert.CommandText =
                                    "INSERT INTO Pos.STPOSITEMSTATUS (item_id, status_id, reduction_perc, reduction_amount) " +
                                    "VALUES (@item_id, @status_id, @perc, @amount)";
                                lInsert.Parameters.AddWithValue("@item_id", aItemId);
                                lInsert.Parameters.AddWithValue("@status_id", lStatus.StatusId);
                                // Values are clamped before storage, so a percentage of 150 is
                                // stored as 100 and a zero is stored as NULL.
                                lInsert.Parameters.AddWithValue("@perc", DbValue(ClampPerc(lStatus.ReductionPerc)));
                                lInsert.Parameters.AddWithValue("@amount", DbValue(ClampAmount(lStatus.ReductionAmount)));
                                lInsert.ExecuteNonQuery();
                            }
                        }
                        lTransaction.Commit();
                    }
                    catch
                    {
                        // Rolled back and rethrown so the outer handler logs once and returns
                        // false, leaving the cache as it was.
                        lTransaction.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, true, "SaveForItem", "");
                return false;
            }

            // Log through the item, its status reductions live in PosItemStatus rows.
            try
            {
                // A missing item is tolerated; the change log then gets owner 0.
                PosItem lItem = this.ConnectedUser.PosItems.FindById(aItemId);
                List<ChildState> lPrevious, lFinal;
                lock (_lock)
                {
                    // This must be read before the cache is patched below, or the previous state
                    // would already equal the new one.
                    lPrevious = (from lStatus in _byItemAndStatus.Values
                                 where lStatus.ItemId == aItemId
                                 select StatusState(lStatus)).ToList();
                }
                // The new state comes from the deduplicated input, and both states go to
                // LogChildChanges, which reports through the callback to WriteChangeLog under this
                // item's POSITEM entry.
                lFinal = (from lStatus in lList.Values select StatusState(lStatus)).ToList();
                LogChildChanges("status", lPrevious, lFinal, (t, o, n) => WriteChangeLog("POSITEM", aItemId, null, t, o, n, lItem == null ? 0 : lItem.OwnerId));
            }
            catch (Exception lException)
            {
                // A logging failure is only recorded; the rows are already committed and the
                // method still returns true.
                InsertLoggingError(lException, true, "SaveForItem", "");
            }

            // Only this item's entries are replaced, so the rest of the cache stays as loaded and
            // no full Refresh is needed.
            lock (_lock)
            {
                // Keys are gathered first because a Dictionary cannot be changed while it is being
                // enumerated.
                List<string> lStale = new List<string>();
                foreach (KeyValuePair<string, PosItemStatus> lEntry in _byItemAndStatus)
                {
                    if (lEntry.Value.ItemId == aItemId)
                    {
                        lStale.Add(lEntry.Key);
                    }
                }
                foreach (string lKey in lStale)
                {
                    _byItemAndStatus.Remove(lKey);
                }
                foreach (PosItemStatus lStatus in lList.Values)
                {
                    // The caller's own objects are stored in the cache and adjusted in place to
                    // match what was written: ItemId is set to aItemId and both values are
                    // clamped.
                    lStatus.ItemId = aItemId;
                    lStatus.ReductionPerc = ClampPerc(lStatus.ReductionPerc);
                    lStatus.ReductionAmount = ClampAmount(lStatus.ReductionAmount);
                    _byItemAndStatus[Key(aItemId, lStatus.StatusId)] = lStatus;
                }
            }
            return true;
        }

        /// <summary>Deletes all status reductions of an item.</summary>
        public bool DeleteForItem(int aItemId)
        {
            // A null list leaves nothing to insert, so SaveForItem only runs its DELETE, logs and
            // clears the item's cache entries.
            return SaveForItem(aItemId, null);
        }

        /// <summary>Status state for the change log, keyed by status id.</summary>
        private ChildState StatusState(PosItemStatus aStatus)
        {
            // Values are clamped as on save, so old and new states compare in their stored form;
            // StatusName supplies the label for the status id.
            return new ChildState(aStatus.StatusId.ToString(), this.StatusName(aStatus.StatusId.ToString()),
                new Dictionary<string, string>
                {
                    { "reduction_perc", FormatHistoryValue(ClampPerc(aStatus.ReductionPerc)) },
                    { "reduction_amount", FormatHistoryValue(ClampAmount(aStatus.ReductionAmount)) }
                });
        }

        /// <summary>Keeps a percentage within 0 .. 100. No reduction is stored as blank.</summary>
        private static decimal? ClampPerc(decimal? aPerc)
        {
            // Zero and null both mean no reduction and become null. Other values are bounded, e.g.
            // -5 becomes 0 (stored as 0, not blank) and 150 becomes 100.
            if (aPerc == null || aPerc == 0)
            {
                return null;
            }
            decimal lPerc = aPerc.Value;
            if (lPerc < 0)
            {
                lPerc = 0;
            }
            if (lPerc > 100)
            {
                lPerc = 100;
            }
            return lPerc;
        }

        /// <summary>No reduction is stored as blank, a negative amount becomes zero.</summary>
        private static decimal? ClampAmount(decimal? aAmount)
        {
            if (aAmount == null || aAmount == 0)
            {
                return null;
            }
            // Only negatives change, and they become 0; there is no upper bound, e.g. -3 becomes 0
            // and 12.50 stays 12.50.
            return aAmount.Value < 0 ? 0 : aAmount.Value;
        }

        private static object DbValue(decimal? aValue)
        {
            // Null has to be passed as DBNull.Value for the parameter to write SQL NULL.
            return aValue == null ? (object)DBNull.Value : aValue.Value;
        }

        private static string Key(int aItemId, int aStatusId)
        {
            // The '|' keeps apart pairs that plain joining would merge, e.g. item 1 with status 23
            // gives '1|23' and item 12 with status 3 gives '12|3'.
            return aItemId.ToString() + "|" + aStatusId.ToString();
        }
    }
}
