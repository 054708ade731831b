/*
 * Tracks a change to the priced options of one member's subscription line. The constructor loads
 * the line, its subscription and its option rows, and records the option ids and option totals as
 * they stood at load time. SaveOptions deletes and adds rows in the shared in-memory option table
 * and writes it back, while AddedOptionIds and RemovedOptionIds compare that table with the
 * recorded ids. Recalculate reads the same table and compares the new option total with the amount
 * stored on the line. It then either adds the difference to the line remainder or posts it as a
 * bill item, and updates the line totals.
 */
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberSubscriptionOptionsChange : BusinessObject
    {
        private readonly Member _member;
        private readonly MemberSubscription _line;
        private readonly Subscription _subscription;
        /// <summary>
        /// Base price of the line; every percentage option is computed on it plus the options
        /// already summed in its group.
        /// </summary>
        private readonly decimal _price;
        /// <summary>
        /// The one table all methods share, so edits made by SaveOptions are what Recalculate and
        /// the added or removed lists see.
        /// </summary>
        private readonly DLMember.STMEMBERPAYOPTIONDataTable _options;
        private readonly List<int> _optionIdsBefore = new List<int>();
        /// <summary>
        /// Load-time group totals and VAT rates. Group 1 holds rows with the VAT of the rows that
        /// first made its total non-zero; group 2 holds the rest and keeps the VAT of its last row.
        /// Recalculate sorts rows into groups against these fixed values.
        /// </summary>
        private decimal _beforeVat1;
        private decimal _beforeVat2;
        private decimal _beforeConfigAmount1;
        private decimal _beforeConfigAmount2;

        public MemberSubscriptionOptionsChange(ConnectedUser aConnectedUser, Member aMember, int aPaySequence, decimal aPrice)
        {
            ConnectedUser = aConnectedUser;
            _member = aMember;
            _price = aPrice;

            // Load the line itself
            _line = new MemberSubscription(aConnectedUser, aPaySequence, aMember);
            // The subscription lookup needs the loaded line, and OptionVat below needs
            // _subscription, so these assignments must come before the option loop.
            _subscription = ConnectedUser.Subscriptions.FindSubscriptionById(_line.SubscriptionId);

            // Load existing config rows, ordered by percentage (amounts first)
            using (var memberpayoptionTableAdapter = TableAdapters.MemberPayoptionTableAdapter)
            {
                _options = memberpayoptionTableAdapter.GetData(aPaySequence);
            }

            // Example: price 100, an amount row of 10 and a 5 percent row, both with VAT 21, give
            // group 1 = 10, then 10 + (100 + 10) / 100 * 5 = 15.5. While group 1 still totals
            // zero, any row joins it and overwrites its VAT, so a zero-value row leaves the group
            // open.
            foreach (DLMember.STMEMBERPAYOPTIONRow row in _options.Select("", "perc"))
            {
                var lVat = OptionVat(row.option_id);
                if (_beforeConfigAmount1 == 0 || _beforeVat1 == lVat)
                {
                    // Percentage is checked before amount, so a row holding both counts as a
                    // percentage.
                    if (!row.IspercNull())
                    {
                        _beforeConfigAmount1 += (_price + _beforeConfigAmount1) / 100 * row.perc;
                    }
                    else if (!row.IsamountNull())
                    {
                        _beforeConfigAmount1 += row.amount;
                    }
                    _beforeVat1 = lVat;
                }
                else
                {
                    if (!row.IspercNull())
                    {
                        // Group-2 percentages are based on the price plus group 2 so far, like
                        // the matching step in Recalculate.
                        _beforeConfigAmount2 += (_price + _beforeConfigAmount2) / 100 * row.perc;
                    }
                    else if (!row.IsamountNull())
                    {
                        _beforeConfigAmount2 += row.amount;
                    }
                    _beforeVat2 = lVat;
                }
            }

            // Distinct option ids, each kept once; no rows are deleted yet, so every loaded row
            // counts.
            foreach (var row in _options)
            {
                if (!_optionIdsBefore.Contains(row.option_id))
                {
                    _optionIdsBefore.Add(row.option_id);
                }
            }
        }

        public MemberSubscription Line
        {
            get { return _line; }
        }

        public Subscription Subscription
        {
            get { return _subscription; }
        }

        public DLMember.STMEMBERPAYOPTIONDataTable Options
        {
            get { return _options; }
        }

        /// <summary>
        /// Subscription options included in the line before the change.
        /// </summary>
        public IReadOnlyList<int> OptionIdsBefore
        {
            get { return _optionIdsBefore; }
        }

        /// <summary>
        /// Ids present in the table now but not at load time; the list is rebuilt on each read.
        /// </summary>
        public List<int> AddedOptionIds
        {
            get { return CurrentOptionIds().Where(id => !_optionIdsBefore.Contains(id)).ToList(); }
        }

        /// <summary>
        /// Load-time ids that no longer appear among the non-deleted rows.
        /// </summary>
        public List<int> RemovedOptionIds
        {
            get
            {
                var lNow = CurrentOptionIds();
                return _optionIdsBefore.Where(id => !lNow.Contains(id)).ToList();
            }
        }

        private List<int> CurrentOptionIds()
        {
            var lResult = new List<int>();
            foreach (var row in _options)
            {
                // Deleted rows are skipped because reading their columns throws, which is also
                // what makes their ids count as removed.
                if (row.RowState != DataRowState.Deleted && !lResult.Contains(row.option_id))
                {
                    lResult.Add(row.option_id);
                }
            }
            return lResult;
        }

        private decimal OptionVat(int aOptionId)
        {
            // Without a subscription every option gets VAT zero, so all rows share one VAT and
            // fall into group 1.
            return _subscription?.get_GetOptionVat(aOptionId, _member.OwnerId) ?? decimal.Zero;
        }

        /// <summary>
        /// Persists the options config only. The amounts due are not touched.
        /// </summary>
        public ReturnModel SaveOptions(IEnumerable<int> aRemoveOptionIds, IEnumerable<(int OptionId, decimal? Amount, decimal? Perc)> aAddOptions, string aCreatedBy)
        {
            // Ids with no matching row are ignored, and null lists count as empty.
            foreach (var lRemoveOptionId in aRemoveOptionIds ?? Enumerable.Empty<int>())
            {
                _options.FindBypay_sequence_nooption_id(_line.Id, lRemoveOptionId)?.Delete();
            }

            foreach (var lAddOption in aAddOptions ?? Enumerable.Empty<(int OptionId, decimal? Amount, decimal? Perc)>())
            {
                // An option already on the line is neither added again nor changed.
                if (_options.FindBypay_sequence_nooption_id(_line.Id, lAddOption.OptionId) == null)
                {
                    var row = _options.NewSTMEMBERPAYOPTIONRow();
                    row.pay_sequence_no = _line.Id;
                    row.option_id = lAddOption.OptionId;
                    // If both are given, amount wins and perc is left unset. A percentage row
                    // keeps perc and also gets amount as a plain share of the price, e.g. 5
                    // percent of 100 gives 5, without the compounding Recalculate applies; with
                    // neither value the row has neither.
                    if (lAddOption.Amount.HasValue)
                    {
                        row.amount = lAddOption.Amount.Value;
                    }
                    else if (lAddOption.Perc.HasValue)
                    {
                        row.perc = lAddOption.Perc.Value;
                        row.amount = _price / 100 * lAddOption.Perc.Value;
                    }
                    row.created_by = aCreatedBy ?? string.Empty;
                    row.created_on = Now;
                    _options.AddSTMEMBERPAYOPTIONRow(row);
                }
            }

            // Deletes and inserts are written in one Update call. SQL errors numbered 50000 come
            // back as a warning carrying the server message; any other exception propagates.
            try
            {
                using (var memberpayoptionTableAdapter = TableAdapters.MemberPayoptionTableAdapter)
                {
                    memberpayoptionTableAdapter.Update(_options);
                }
            }
            catch (SqlException lSqlException) when (lSqlException.Number == 50000)
            {
                return new ReturnModel(lSqlException.Message, ReturnCodes.Warning);
            }

            return new ReturnModel();
        }

        /// <summary>
        /// Registers, from the line begin date on, that a subscription option has to be (re)added at the
        /// subscription renewal.
        /// </summary>
        public void AddFutureOption(int aOptionId, string aCreatedBy)
        {
            // Returns silently without a subscription, since the future option is keyed on its id.
            if (_subscription == null)
            {
                return;
            }
            decimal lAmount = default;
            // Uses the amount of the last live matching row that has one, or zero if none does;
            // percentage rows added by SaveOptions carry their plain percentage amount.
            foreach (var row in _options)
            {
                if (row.RowState != DataRowState.Deleted && row.option_id == aOptionId && !row.IsamountNull())
                {
                    lAmount = row.amount;
                }
            }
            _member.Subscriptions.AddFutureOption(_subscription.Id, aOptionId, lAmount, _line.BeginDate, aCreatedBy);
        }

        /// <summary>
        /// Registers, from the line begin date on, that a subscription option has to be removed at the
        /// subscription renewal.
        /// </summary>
        public void DeleteFutureOption(int aOptionId, string aCreatedBy)
        {
            // Same guard as AddFutureOption; a removal passes no amount.
            if (_subscription == null)
            {
                return;
            }
            _member.Subscriptions.DeleteFutureOptions(_subscription.Id, aOptionId, _line.BeginDate, aCreatedBy);
        }

        /// <summary>
        /// Recalculates the line amounts from the current options configuration, bills the amount due
        /// and logs the change when there is a noticeable one.
        /// </summary>
        public void Recalculate(int aPayMethodId, string aEmployee, int aClubId, int aLogOwnerId)
        {
            // The line row is read again through a new MemberSubscription rather than taken from
            // _line; its options_amount is the before total compared with the new configuration.
            var lPayRow = new MemberSubscription(ConnectedUser, _line.Id, _member)._row;
            decimal lBeforeOptionsAmount = lPayRow.Isoptions_amountNull() ? decimal.Zero : lPayRow.options_amount;

            decimal lAfterOptionsAmount = default;
            decimal lVat2 = default;
            decimal lConfigAmount1 = default;
            decimal lConfigAmount2 = default;
            // Only live rows, in the same perc order as the constructor used, so both totals
            // compound in the same sequence.
            var lRows = _options.Select("", "perc").Cast<DLMember.STMEMBERPAYOPTIONRow>().Where(r => r.RowState != DataRowState.Deleted).ToList();
            foreach (var row in lRows)
            {
                var lVat = OptionVat(row.option_id);
                // Grouping tests the load-time group 1 values, not the running ones, so if group 1
                // totalled zero before the change, every row now goes to group 1.
                if (_beforeConfigAmount1 == 0 || _beforeVat1 == lVat)
                {
                    if (!row.IspercNull())
                    {
                        lConfigAmount1 += (_price + lConfigAmount1) / 100 * row.perc;
                    }
                    else if (!row.IsamountNull())
                    {
                        lConfigAmount1 += row.amount;
                    }
                }
                else
                {
                    if (!row.IspercNull())
                    {
                        lConfigAmount2 += (_price + lConfigAmount2) / 100 * row.perc;
                    }
                    else if (!row.IsamountNull())
                    {
                        lConfigAmount2 += row.amount;
                    }
                    // Ends as the VAT of the last group-2 row, or zero if there is none.
                    lVat2 = lVat;
                }
            }
            // The overall total compounds across all rows in one run, so it can differ from the
            // sum of the group totals. Example: price 100, an amount of 10 in group 2 and 5
            // percent in group 1 give group totals 10 and 5, but an overall total of 10 + 5.5 =
            // 15.5.
            foreach (var row in lRows)
            {
                if (!row.IspercNull())
                {
                    lAfterOptionsAmount += (_price + lAfterOptionsAmount) / 100 * row.perc;
                }
                else if (!row.IsamountNull())
                {
                    lAfterOptionsAmount += row.amount;
                }
            }

            var lRemainder = lPayRow.IsremainderNull() ? decimal.Zero : lPayRow.remainder;

            // Taken when the change is negative and larger than the open remainder. Example:
            // remainder 20, stored options 30, new options 0 gives 20 + 0 - 30 = -10, so an item
            // of 0 - 30 = -30 is posted and the remainder is set to zero. Otherwise the difference
            // joins the remainder, e.g. 20 + 15 - 10 = 25.
            if (lRemainder + lAfterOptionsAmount - lBeforeOptionsAmount < decimal.Zero)
            {
                // Part of the new configuration is already due
                var lAmount = lConfigAmount1 - _beforeConfigAmount1;
                decimal? lAmount2 = null;
                decimal? lVat2II = null;
                // The group-2 difference joins lAmount when its VAT matches group 1's load-time
                // VAT. Otherwise it is split out with its own VAT, taken from the new
                // configuration or, if group 2 is now empty, from the old one.
                if (_beforeConfigAmount2 != 0 || lConfigAmount2 != 0)
                {
                    if (_beforeVat1 == lVat2)
                    {
                        lAmount += lConfigAmount2 - _beforeConfigAmount2;
                    }
                    else
                    {
                        lAmount2 = lConfigAmount2 - _beforeConfigAmount2;
                        lVat2II = lConfigAmount2 != 0 ? lVat2 : _beforeVat2;
                    }
                }
                lRemainder = 0;

                // Defaults to the subscription's revenue flag, or true without a subscription; a
                // found pay method marked non-revenue turns it off.
                bool lRevenue = _subscription?.Revenue ?? true;
                if (aPayMethodId > 0)
                {
                    var lPayMethod = ConnectedUser.PayMethods.FindById(aPayMethodId);
                    if (lPayMethod != null && !lPayMethod.IsRevenue)
                    {
                        lRevenue = false;
                    }
                }

                // The bill and the item carry the whole options difference, while lAmount and
                // lAmount2 carry the per-VAT group differences.
                var lBillAmount = lAfterOptionsAmount - lBeforeOptionsAmount;
                var lBillId = ConnectedUser.BillFactory.EnsureBillForLine(0, _member.MemberId, 0, aClubId, aEmployee, lBillAmount, aPayMethodId);
                using (var memberposTableAdapter = TableAdapters.MemberPosTableAdapter)
                {
                    memberposTableAdapter.InsertItem(_member.MemberId, lBillAmount, Now, null, aPayMethodId, 0, 0, _subscription?.Description ?? string.Empty, 1, string.Empty, aEmployee, lRevenue,
                        _line.Id, _subscription?.RevenueId ?? 0, _beforeVat1, string.Empty, aClubId, null, null, null, null, lAmount, lAmount2, lVat2II, null, null, null, null, null, null, lBillId,
                        null, null, null, null, null, null, null, null, null);
                }
            }
            else
            {
                lRemainder += lAfterOptionsAmount - lBeforeOptionsAmount;
            }

            // Log the change when it is noticeable
            if (ConnectedUser.RoundMoney(lBeforeOptionsAmount) != ConnectedUser.RoundMoney(lAfterOptionsAmount))
            {
                // The comparison uses rounded money, so changes smaller than the rounding are not
                // logged, though the amounts below are still saved.
                using (var memberpayhistoryTableAdapter = TableAdapters.MemberPayhistoryTableAdapter)
                {
                    memberpayhistoryTableAdapter.InsertLog(_member.MemberId, aEmployee, _line.Id, Translate("lbloptions"),
                        ConnectedUser.RoundMoneyCurrency(lBeforeOptionsAmount), ConnectedUser.RoundMoneyCurrency(lAfterOptionsAmount), aLogOwnerId, Now);
                }
            }

            // Add or remove the difference on the line totals and remainders.
            var lOptionsRemainder = (lPayRow.Isoptions_remainderNull() ? decimal.Zero : lPayRow.options_remainder) + (lAfterOptionsAmount - lBeforeOptionsAmount);
            // The options remainder may not exceed the line remainder and is zero whenever the
            // line remainder is zero. Example: 8 plus a change of 5 is 13, which is capped to a
            // remainder of 10.
            if (lOptionsRemainder > lRemainder)
            {
                lOptionsRemainder = lRemainder;
            }
            else if (lRemainder == 0)
            {
                lOptionsRemainder = 0;
            }
            using (var memberpayTableAdapter = TableAdapters.MemberPayTableAdapter)
            {
                // Both calls write the same options remainder. The new options total is stored as
                // options_amount, which a later Recalculate reads as its before value.
                memberpayTableAdapter.UpdateRemainder(lRemainder, lOptionsRemainder, Now, _line.Id);
                memberpayTableAdapter.UpdateOptionsAmount(lAfterOptionsAmount, lOptionsRemainder, _line.Id);
            }
        }
    }
}
