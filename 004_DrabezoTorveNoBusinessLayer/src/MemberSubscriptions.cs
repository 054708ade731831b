/*
 * Keeps one member's subscription lines (member-pay rows) and the operations on them: reading,
 * adding, deleting, shortening and debiting visit credit. Rows are loaded lazily into a cached
 * DataTable and wrapped on demand as MemberSubscription items. Most changing methods end by
 * calling Refresh, which drops both caches so the next read of GetData or Items reloads. After
 * that they ask the Member to recompute its retention status and token caching. AddSubscription
 * validates the request and rejects overlapping lines, using GetOngoingEndDates when auto-extend
 * lines should count as still running. It then inserts the line, and in the pro-rata case a
 * follow-on line, writes history and publishes an automation event. SubstractVisits debits credits
 * across cards while holding a lock on the member's pay rows, and publishes the credit changes
 * only after that lock is released.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Microsoft.Data.SqlClient;
using STMEMBERPAYDataTable = Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPAYDataTable;
using STMEMBERPAYRow = Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPAYRow;
using STMEMBERPOSDataTable = Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSDataTable;
using STMEMBERPOSRow = Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSRow;
using STMEMBERPAYTableAdapter = Drabezo.TorveNo.DataLayer.DLMemberTableAdapters.STMEMBERPAYTableAdapter;
using STMEMBERPAYHISTORYTableAdapter = Drabezo.TorveNo.DataLayer.DLMemberTableAdapters.STMEMBERPAYHISTORYTableAdapter;
using STMEMBERPOSTableAdapter = Drabezo.TorveNo.DataLayer.DLMemberTableAdapters.STMEMBERPOSTableAdapter;
using STMEMBERPAYOPTIONTableAdapter = Drabezo.TorveNo.DataLayer.DLMemberTableAdapters.STMEMBERPAYOPTIONTableAdapter;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Business object over the member-pay lines of one member; ConnectedUser supplies connections,
    /// translations, parameter values and the subscription, action and pay-method lookups used
    /// throughout.
    /// </summary>
    public class MemberSubscriptions:BusinessObject
    {
        /// <summary>
        /// The member whose lines are managed, fixed at construction; its MemberId keys every query
        /// and it is told to refresh its derived state after changes.
        /// </summary>
        private readonly Member mMember;
        /// <summary>
        /// Cache of the member's member-pay rows, filled on the first GetData read; null means
        /// "reload on next access", and Refresh resets it to null.
        /// </summary>
        private STMEMBERPAYDataTable _data;
        /// <summary>
        /// Cache of wrappers built from the rows. Items fills it only when null. ItemsFilter
        /// overwrites it with a filtered list, so Items returns that filtered list until Refresh is
        /// called.
        /// </summary>
        private List<MemberSubscription> mItems;

        /// <summary>
        /// Builds its own Member from the id; rows are not loaded until first needed.
        /// </summary>
        public MemberSubscriptions(ConnectedUser aConnectedUser, int aMemberId)
        {
            ConnectedUser = aConnectedUser;
            mMember = new Member(aConnectedUser, aMemberId, true);
        }

        /// <summary>
        /// Takes rows the caller already loaded, so GetData returns them without a query until
        /// Refresh clears them.
        /// </summary>
        public MemberSubscriptions(ConnectedUser aConnectedUser, Member aMember, STMEMBERPAYDataTable aData)
        {
            ConnectedUser = aConnectedUser;
            mMember = aMember;
            _data = aData;
        }

        /// <summary>
        /// Reuses an existing Member; rows load lazily on the first GetData read.
        /// </summary>
        public MemberSubscriptions(ConnectedUser aConnectedUser, Member aMember)
        {
            ConnectedUser = aConnectedUser;
            mMember = aMember;
        }

        public Member Member 
        {
            get { return mMember; }
        }

        /// <summary>
        /// Removes several lines in one stored-procedure call. The fiscal-lock check runs first and
        /// throws before any connection is opened. The bill ids are read next, while the lines
        /// still exist. Then come the delete, the bill reconciliation and the cache refresh. A
        /// SqlException from the procedure is returned as an error ReturnModel; any other exception
        /// propagates.
        /// </summary>
        public ReturnModel Delete(List<int> aIds, string aDeletedBy, int aOwnerId)
        {
            // Block removal of subscription lines whose payments are fiscally locked.
            new GksFiscalLock(this.ConnectedUser).ThrowIfSubscriptionPaymentsLocked(aIds);

            // resolve the bills BEFORE we delete the sale lines so we know which
            // bills lost their last subscription
            List<int> lAffectedBillIds = BillIdsOfSubscriptionLines(aIds);

            using SqlConnection mConn = ConnectedUser.GetConnection();
            // The bill ids above were read before this block, so a failed delete leaves them
            // unused and no bill is touched.
            try
            {
                using (var cmd = new SqlCommand("dbo.sp_delete_memberpay", mConn))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    // SqlCommand.CommandTimeout is in seconds, so this call may run for a long
                    // time before it times out.
                    cmd.CommandTimeout = 30000;
                    // The table below is the value of the table-valued parameter; its single int
                    // column ID has to match the structure of dbo.IdTableType.
                    cmd.Parameters.Clear();
                    using DataTable ids = new DataTable();
                    ids.Columns.Add(new DataColumn("ID", typeof(int)));

                    // Each id becomes one row; an empty list is sent as an empty table-valued
                    // parameter.
                    foreach (int index in aIds)
                    {
                        ids.Rows.Add(new object[] { index });
                    }

                        // A DataTable passed as SqlDbType.Structured with a TypeName is how
                        // SqlClient sends a table-valued parameter to the procedure.
                        SqlParameter lPar = cmd.Parameters.AddWithValue("@ids", ids);
                        lPar.SqlDbType = SqlDbType.Structured;
                        lPar.TypeName = "dbo.IdTableType";

                        cmd.Parameters.Add(new SqlParameter("@employeename", aDeletedBy));
                        cmd.Parameters.Add(new SqlParameter("@ownerid", aOwnerId));

                        // Runs the delete; from here on the lines are gone, so the bills read
                        // earlier may now have fewer or no sale lines.
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();

                        // Reconciliation must follow the delete, because a bill's sale-line count
                        // only reflects the removed lines once they are gone.
                        PullBillsBackToTheirSaleLines(lAffectedBillIds);
                        // Both caches are dropped before the member recomputes its status, so
                        // anything read through this object afterwards comes fresh from the
                        // database.
                        Refresh();
                        mMember.SetRetentionStatus();
                        mMember.RefreshTokenCaching();

                        return new ReturnModel();
                    }
            }
            catch (SqlException e)
            {
                // The SQL error detail is not passed on; the caller gets the translated "cannot
                // delete" message with an Error code.
                return new ReturnModel(Translate("msgCannotDeleteSub"), ReturnCodes.Error);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                // Closes the connection even when the procedure throws; the using declaration
                // disposes it as well when the method exits.
                mConn.Close();
            }
        }

        /// <summary>
        /// Single-line convenience: wraps the id in a one-element list and takes the same path as
        /// the list overload, including the fiscal-lock check.
        /// </summary>
        public ReturnModel Delete(int aId, string aDeletedBy, int aOwnerId)
        {
            List<int> aIds = new List<int> { aId };
            return Delete(aIds, aDeletedBy, aOwnerId);
        }

        /// <summary>
        /// The bill ids the given subscription lines are currently attached to.
        /// Call before the rows are deleted so that link can still be read.
        /// </summary>
        private List<int> BillIdsOfSubscriptionLines(List<int> aIds)
        {
            // Collects distinct bill ids; a bill_id of zero or less counts as "not billed" and is
            // skipped, and Contains keeps a bill shared by several lines from appearing twice.
            List<int> lIds = new List<int>();
            try
            {
                using STMEMBERPOSTableAdapter pos = TableAdapters.MemberPosTableAdapter;
                foreach (int lId in aIds)
                {
                    // One query per subscription line; the two flags are passed through to the
                    // adapter unchanged.
                    STMEMBERPOSDataTable lLines = pos.GetDataBySubPaySequence(lId, true, false);
                    foreach (STMEMBERPOSRow lLine in lLines)
                    {
                        if (lLine.bill_id > 0 && !lIds.Contains(lLine.bill_id))
                        {
                            lIds.Add(lLine.bill_id);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure is logged, not rethrown: the ids found before it are still returned,
                // so Delete goes ahead and reconciles only those bills.
                InsertLoggingError(e, "BillIdsOfSubscriptionLines", "");
            }
            return lIds;
        }

        /// <summary>
        /// Reconciles the given bills once their subscription lines are gone:
        /// a bill with no sale lines left is deleted, otherwise it is
        /// synchronised with its remaining sale lines.
        /// </summary>
        private void PullBillsBackToTheirSaleLines(List<int> aBillIds)
        {
            // Each bill has its own try, so a bill that fails to load, delete or sync is logged
            // and the remaining bills are still processed.
            foreach (int lBillId in aBillIds)
            {
                try
                {
                    Bill lBill = new Bill(ConnectedUser, lBillId);
                    // A bill with no sale lines left is removed completely; otherwise its totals
                    // are brought back in line with what remains.
                    if (lBill.SaleLineCount == 0)
                    {
                        lBill.Delete();
                    }
                    else
                    {
                        lBill.SyncWithSaleLines();
                    }
                }
                catch (Exception e)
                {
                    InsertLoggingError(e, "PullBillsBackToTheirSaleLines", string.Format("bill {0}", lBillId));
                }
            }
        }

        /// <summary>
        /// Hard-coded to false; no turn cards are inspected.
        /// </summary>
        public bool HasMultipleTurnCards
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Linear count over Items; the first call loads rows and builds wrappers if the caches are
        /// empty.
        /// </summary>
        public int Count(SubType aType)
        {
            int lCount = 0;
            foreach (MemberSubscription mMemberSubscription in Items)
            {
                if (mMemberSubscription.SubscriptionType == aType)
                {
                    lCount++;
                }
            }
            return lCount;
        }

        /// <summary>
        /// Returns true when one of the member's subscription lines already
        /// references the given subscription / product, regardless of its date
        /// range or mark-for-deletion state.
        /// </summary>
        public bool Contains(int aSubscriptionId)
        {
            // Compares only SubscriptionId, so a line that has ended or is marked for removal
            // still counts as a match.
            foreach (MemberSubscription lMemberSubscription in Items)
            {
                if (lMemberSubscription.SubscriptionId == aSubscriptionId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds a member-pay line that overlaps an overlap-checked subscription.
        /// Returns null when the subscription isn't overlap-checked.
        /// </summary>
        public STMEMBERPAYRow FindOverlappingLine(int aSubId, DateTime aBeginDate, DateTime? aEndDate, int aExceptPaySequence = 0)
        {
            // An unknown subscription id yields null, the same as "no overlap".
            Subscription lSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(aSubId);
            if (lSubscription == null)
            {
                return null;
            }
            // Only Subscription and Cost types are checked; for every other type the method
            // reports no overlap.
            if (lSubscription.SubscriptionType != SubType.Subscription && lSubscription.SubscriptionType != SubType.Cost)
            {
                return null;
            }

            // Times are dropped and a missing end date means open-ended, so the test compares
            // whole days.
            DateTime lNewStart = aBeginDate.Date;
            DateTime lNewEnd = (aEndDate ?? DateTime.MaxValue).Date;

            foreach (STMEMBERPAYRow row in GetData)
            {
                // Rows deleted in the cached table but not yet saved are ignored.
                if (row.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                // Lets an edit skip the line being edited; with the default 0 a row is skipped
                // only if its pay_sequence is 0.
                if (row.pay_sequence == aExceptPaySequence)
                {
                    continue;
                }
                if (row.sub_id != aSubId)
                {
                    continue;
                }
                // Subscription type only blocks other subscription-type lines.
                if (lSubscription.SubscriptionType == SubType.Subscription && row.sub_type != (int)SubType.Subscription)
                {
                    continue;
                }
                DateTime lRowStart = row.sub_begin.Date;
                DateTime lRowEnd = row.Issub_endNull() ? DateTime.MaxValue.Date : row.sub_end.Date;
                // Inclusive interval test: a new 1–10 Mar line and a row for 10–20 Mar overlap,
                // because 1 Mar <= 20 Mar and 10 Mar >= 10 Mar. The first overlapping row found is
                // returned.
                if (lNewStart <= lRowEnd && lNewEnd >= lRowStart)
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds one member-pay line. The request is validated and overlaps are checked, then the
        /// line is inserted. In the pro-rata case a follow-on line for the next period is inserted
        /// too. History is logged, options are attached, the post function runs, caches are
        /// refreshed and the purchase event is published. Validation failures come back as
        /// ReturnModels; SQL error 50000 becomes CustomCheckError and any other exception
        /// propagates.
        /// </summary>
        public ReturnModel AddSubscription(int aSubId, int aOwnerId, decimal aAmount, MemberOptions aMemberOptions, decimal aProRata, DateTime aBeginDate, DateTime? aEndDate, string aNote, string aReference,
             int aPayMethodId, string aCreatedBy, bool aAutoExtend, DateTime? aAutoEndDate, int aMaxVisits = -1, int aMaxVisitsLeft = -1, decimal? aActionDiscount = null, int? aActionDiscountId = null, string aLanguageId = "", bool aMarkAsDeleted = false, SubscriptionLineType aSubscriptionLineType = SubscriptionLineType.NoType, Employee employee = null, bool aTreatAutoExtendAsOngoing = false, bool aWebshopPurchase = false)
        {
            
            try
            {
                // An employee without the add right is refused; when an employee is given, that
                // employee's full name replaces aCreatedBy in every record written below.
                if (employee != null && !employee.AllowMemberPayAdd)
                {
                    return ReturnModelNoAccessEmployee;
                }
                if (employee != null)
                {
                    aCreatedBy = employee.FullName;
                }

                // All dates are cut to midnight so the later comparisons and stored values work on
                // whole days.
                aBeginDate = aBeginDate.Date;
                if (aEndDate != null) aEndDate = aEndDate.Value.Date;
                if (aAutoEndDate != null) aAutoEndDate = aAutoEndDate.Value.Date;

                Subscription lSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(aSubId);
                // A one-off cost is stored as an open amount: any end date, auto end or
                // auto-extend in the request is cleared before validation.
                if (lSubscription != null && lSubscription.IsOneOffCost)
                {
                    // one-off cost: always an open amount, never ended or auto-extended
                    aEndDate = null;
                    aAutoEndDate = null;
                    aAutoExtend = false;
                }

                // An empty language id falls back to the connected user's culture for every
                // translated message below.
                if (aLanguageId == "")
                {
                    aLanguageId = ConnectedUser.CultureId;
                }

                // A null options object is replaced by an empty MemberOptions, so the later reads
                // of TotalAmount and MemberOptionsChoose have an object to use.
                if (aMemberOptions == null)
                {
                    aMemberOptions = new MemberOptions(0);
                }

                // End dates in year 2100 or later are rejected as invalid input.
                if (aEndDate != null && aEndDate.Value.Year >= 2100)
                {
                    return new ReturnModel(Translate("lblinvalidinput", aLanguageId), ReturnCodes.Error);
                }

                // lNow is captured once and used for the ongoing-end calculation and
                // MarkForRemoval, while the database writes read Now again at each call.
                DateTime lNow = Now;
                // This check comes after the one-off test, which already tolerates a null
                // subscription.
                if (lSubscription == null)
                {
                    return new ReturnModel(Translate("lblinvalidinput", aLanguageId), ReturnCodes.Error);
                }
                // A negative PayPeriodMonths marks a weekly period, whose "start" is a Monday; a
                // monthly period starts on day 1. For example, a monthly line beginning 15 Mar
                // does not start at the beginning of the period.
                bool lStartAtBeginningOfMonth = ((lSubscription.PayPeriodMonths??0) < 0) ? (aBeginDate.DayOfWeek == DayOfWeek.Monday) : (aBeginDate.Day == 1);
                // Weekly: the end falls within 7 days of the begin. Monthly: the end is in the
                // same calendar month and year. With no end date this is false. Example: 15–31 Mar
                // is true; 15 Mar–2 Apr is false.
                bool lLasts1Month = ((lSubscription.PayPeriodMonths ?? 0) < 0) ? (aEndDate!= null && aEndDate.Value < aBeginDate.AddDays(7)) :  (aEndDate != null && aEndDate.Value.Month == aBeginDate.Month && aEndDate.Value.Year == aBeginDate.Year);
                // Pro rata applies only when the subscription allows it, it is not a Cost,
                // parameter pro_rata_type is "2", and the line is a partial first period. Example:
                // 15–31 Mar monthly qualifies, so a full follow-on line for April is inserted
                // below.
                bool lUseProrataAmount = lSubscription.ProRata && lSubscription.SubscriptionType != SubType.Cost && GetParameterValue("pro_rata_type",aOwnerId) == "2" && lLasts1Month && !lStartAtBeginningOfMonth;

                // A subscription passes when it is either active or web-visible; only one that is
                // neither is refused.
                if (!lSubscription.Active && !lSubscription.WebVisible)
                {
                    return new ReturnModel(Translate("msgSubNotActive", aLanguageId), ReturnCodes.SubscriptionNotActive);
                }
                // A positive owner id is required, and it is written on every line and history
                // record.
                if (aOwnerId <= 0)
                {
                    return new ReturnModel(Translate("lblinvalidinput", aLanguageId), ReturnCodes.Error);
                }

                // Zero is accepted as a pay method id; only negative values are rejected.
                if (aPayMethodId < 0)
                {
                    return new ReturnModel(Translate("lblinvalidinput", aLanguageId), ReturnCodes.Error);
                }
                // The end date may equal the begin date (a one-day line); this message is returned
                // untranslated.
                if (aEndDate != null && aBeginDate > aEndDate.Value)
                {
                    return new ReturnModel("Enddate should be equal to or later than startdate or should be empty", ReturnCodes.Error);
                }

                // Blocks a second overlapping line of the same subscription, and for
                // webshop purchases (when the club disallows it) a second overlapping
                // line of the same type.
                if ((lSubscription.SubscriptionType == SubType.Subscription) || aWebshopPurchase)
                {
                    // Dates here are already whole days; a missing end is treated as open-ended.
                    DateTime lNewStart = aBeginDate;
                    DateTime lNewEnd = aEndDate ?? DateTime.MaxValue;
                    // The same-type rule only applies to webshop purchases, and only when
                    // BlocksExtraWebshopLine says the club's parameters disallow a second line of
                    // that type.
                    bool lBlockExtraWebshopLine = aWebshopPurchase && BlocksExtraWebshopLine(lSubscription);
                    var lRows = GetData;
                    // With aTreatAutoExtendAsOngoing, the latest auto-extend line of a
                    // subscription counts until its effective end. Example: a 1–31 Jan line with
                    // auto end 30 Jun, checked on 15 Jan, blocks a new line starting 1 Mar.
                    Dictionary<int, DateTime> lOngoingEnd = aTreatAutoExtendAsOngoing
                        ? GetOngoingEndDates(lRows, lNow.Date)
                        : null;
                    foreach (STMEMBERPAYRow lExisting in lRows)
                    {
                        DateTime lExStart = lExisting.sub_begin.Date;
                        // Every cached row is checked here, whatever its state or sequence.
                        DateTime lStoredEnd = lExisting.Issub_endNull() ? DateTime.MaxValue : lExisting.sub_end.Date;
                        DateTime lExEnd = lStoredEnd;
                        if (lOngoingEnd != null
                            && lOngoingEnd.TryGetValue(lExisting.pay_sequence, out DateTime lOngoing)
                            && lOngoing > lExEnd)
                        {
                            // an ongoing auto-extend line runs until its effective end
                            lExEnd = lOngoing;
                        }
                        if (lNewStart <= lExEnd && lNewEnd >= lExStart)
                        {
                            // Rejects a second overlapping line of the very same Subscription-type
                            // product.
                            if (lSubscription.SubscriptionType == SubType.Subscription && lExisting.sub_type == (int)SubType.Subscription && lSubscription.Id == lExisting.sub_id)
                            {
                                return new ReturnModel(Translate("msgActiveSubFound", aLanguageId, lSubscription.Description, "", "", ""), ReturnCodes.Error);
                            }
                            // For a blocked webshop purchase, any overlapping line of the same
                            // type is refused; the message names the product already held, or is
                            // blank if that product is not found.
                            if (lBlockExtraWebshopLine && lExisting.sub_type == (int)lSubscription.SubscriptionType)
                            {
                                // standing line with that type
                                Subscription lHave = ConnectedUser.Subscriptions.FindSubscriptionById(lExisting.sub_id);
                                return new ReturnModel(Translate("msgActiveSubFound", aLanguageId, lHave == null ? string.Empty : lHave.Description, "", "", ""), ReturnCodes.Error);
                            }
                        }
                    }
                }

                // Sale rules in CanBeSold only run when no employee is given; employee additions
                // skip them.
                if (employee == null)
                {
                    var canBeSold = lSubscription.CanBeSold(mMember, aWebshopPurchase);
                    if (canBeSold.ReturnCode != ReturnCodes.Success)
                    {
                        return canBeSold;
                    }
                }

                // Stored total = amount + options + pro-rata − action discount. Example: 50 + 10 +
                // 5 − 8 = 57.
                decimal totalAmount = aAmount + aMemberOptions.TotalAmount + aProRata;
                // This variable holds the options total and is passed as such to the insert calls.
                decimal totalAmountNoOptions = aMemberOptions.TotalAmount;
                if (aActionDiscount != null)
                {
                    totalAmount -= aActionDiscount.Value;
                }
                // lAmount and lAmountOptions are the amounts used for the pro-rata follow-on line;
                // they start from the request values.
                decimal lAmount = aAmount;
                decimal lAmountOptions = aMemberOptions.TotalAmount;
                int lAutoExtendPayId = 0;
                if (lUseProrataAmount)
                {
                   // With no amount given, the follow-on line is priced at the subscription's full
                   // price for the member's status and auto-extend setting.
                   if (aAmount == 0)
                    {
                        lAmount = lSubscription.GetAmountByStatus(mMember.StatusId, aAutoExtend);
                    }
                   // When the options object has no total, the follow-on options amount is summed
                   // from the individually chosen options.
                   if (aMemberOptions.TotalAmount == 0)
                   {
                       foreach (MemberOptionChoose lOption in aMemberOptions.MemberOptionsChoose)
                       {
                           lAmountOptions += lOption.Amount;
                       }
                   }
                    // The follow-on pay method starts from parameter auto_extend_pay_id, falling
                    // back to the request's pay method; the insert branches below recompute it
                    // before use.
                    lAutoExtendPayId = GetParameterValueNumeric("auto_extend_pay_id", 0);
                    if (lAutoExtendPayId <= 0)
                    {
                        lAutoExtendPayId = aPayMethodId;
                    }
                }

                decimal lDiscountAmount = 0;
                // The flat discount is used only when IsNum accepts the nullable value; otherwise
                // it stays 0.
                if (IsNum(aActionDiscount))
                {
                    lDiscountAmount = aActionDiscount.Value;
                }
                decimal lDiscountAmountSummary = lDiscountAmount;
                decimal? lDiscountAmountSummaryDecimal = aActionDiscount;
                // For a recurring action, the follow-on line's discount is recalculated by the
                // action against the full follow-on amount instead of reusing the first line's
                // discount.
                if (lUseProrataAmount && aActionDiscountId.HasValue && (aActionDiscountId??0) > 0)
                {
                    ClubAction lAction = ConnectedUser.Actions.FindById(aActionDiscountId.Value);
                    if (lAction !=null && lAction.Recurring)
                    {
                        lDiscountAmountSummary =  lAction.CalculateDiscount(lAmount+lAmountOptions, null);
                        lDiscountAmountSummaryDecimal = lDiscountAmountSummary;
                    }
                }

                int lPaySequence;
                // Without explicit visit counts, a subscription with period credits starts with
                // its MaximumVisits as both the maximum and the remaining visits; otherwise both
                // are null.
                int? lMaximumVisits = (aMaxVisits == -1 && aMaxVisitsLeft == -1) ? (
                     lSubscription.HasPeriodCredits(aOwnerId) ? lSubscription.MaximumVisits : null
                   ) :  null;
                // Default-visits branch; the else branch stores the caller's explicit visit counts
                // on both lines.
                if (aMaxVisits == -1 && aMaxVisitsLeft == -1)
                {
                    using (STMEMBERPAYTableAdapter pay = TableAdapters.MemberPayTableAdapter)
                    {
                        // The adapter returns the new pay_sequence, which identifies this line in
                        // the history, the options and the returned model.
                        lPaySequence = Convert.ToInt32(pay.InsertPayReturnId(mMember.MemberId, aSubId, aAmount, aProRata, aBeginDate, aEndDate, aNote, Now, aReference, aPayMethodId,
                            Now, lMaximumVisits, lMaximumVisits, aCreatedBy, totalAmount, aAutoExtend, (int)lSubscription.SubscriptionType, aAutoEndDate, aOwnerId, aMemberOptions.TotalAmount, totalAmountNoOptions, aActionDiscount, aActionDiscountId, null, null, (int)aSubscriptionLineType));
                        using (STMEMBERPAYHISTORYTableAdapter lRemarksDb = TableAdapters.MemberPayhistoryTableAdapter)
                        {
                            // Every insert writes one history record with the translated "add"
                            // label and the product description.
                            lRemarksDb.InsertLog(mMember.MemberId, aCreatedBy, lPaySequence, Translate("btnAdd"), string.Empty, lSubscription.Description, aOwnerId, Now);
                            // No follow-on line for a suspension add-free line. When
                            // lUseProrataAmount is true, lLasts1Month guaranteed an end date, so
                            // aEndDate.Value below is set.
                            if (lUseProrataAmount && aSubscriptionLineType != SubscriptionLineType.SuspensionAddFreeLine)
                            {
                                // Pay method for the follow-on line: parameter auto_extend_pay_id,
                                // else the subscription's own pay method. If neither is positive,
                                // the parameter value is kept.
                                lAutoExtendPayId = GetParameterValueNumeric("auto_extend_pay_id", 0);
                                if (lAutoExtendPayId <= 0 && lSubscription.PayMethodId != null && (int)lSubscription.PayMethodId > 0)
                                {
                                    lAutoExtendPayId = (int)lSubscription.PayMethodId;
                                }
                                int lPaySequenceAForProRataExtra;
                                if ((lSubscription.PayPeriodMonths ?? 0) < 0) // add weeks instead of months
                                {
                                    // PayPeriodMonths holds minus the number of weeks. Example: −2
                                    // with the first line ending 10 Mar gives a follow-on line
                                    // from 11 Mar to 24 Mar.
                                    int lMonths = -1 * (lSubscription.PayPeriodMonths ?? 0);
                                    lPaySequenceAForProRataExtra = Convert.ToInt32(pay.InsertPayReturnId(mMember.MemberId, aSubId, lAmount, 0, aEndDate.Value.AddDays(1), aEndDate.Value.AddDays(lMonths * 7), string.Empty, Now, aReference, lAutoExtendPayId,
                                        Now, lMaximumVisits, lMaximumVisits, aCreatedBy, lAmount + lAmountOptions - lDiscountAmountSummary, aAutoExtend, (int)lSubscription.SubscriptionType, aAutoEndDate, aOwnerId, lAmountOptions, totalAmountNoOptions, lDiscountAmountSummaryDecimal, aActionDiscountId, null, null, null));
                                }
                                else
                                {
                                    // Monthly follow-on covers exactly one month from the day
                                    // after the first line ends, whatever PayPeriodMonths is.
                                    // Example: ending 31 Mar gives 1 Apr–30 Apr.
                                    lPaySequenceAForProRataExtra = Convert.ToInt32(pay.InsertPayReturnId(mMember.MemberId, aSubId, lAmount, 0, aEndDate.Value.AddDays(1), aEndDate.Value.AddDays(1).AddMonths(1).AddDays(-1), string.Empty, Now, aReference, lAutoExtendPayId,
                                        Now, lMaximumVisits, lMaximumVisits, aCreatedBy, lAmount + lAmountOptions - lDiscountAmountSummary, aAutoExtend, (int)lSubscription.SubscriptionType, aAutoEndDate, aOwnerId, lAmountOptions, totalAmountNoOptions, lDiscountAmountSummaryDecimal, aActionDiscountId, null, null, null));
                                }
                                // The follow-on line gets the same removal mark and the same
                                // chosen options as the main line.
                                MemberSubscription lProRataExtra = new MemberSubscription(ConnectedUser, lPaySequenceAForProRataExtra, mMember);
                                if (aMarkAsDeleted) { lProRataExtra.MarkForRemoval(true, lNow); }
                                foreach (MemberOptionChoose lOption in aMemberOptions.MemberOptionsChoose)
                                {
                                    lProRataExtra.AddOption(lOption.Amount, lOption.OptionId, aCreatedBy, false);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Explicit-visits branch: these copies carry the auto-extend flag and auto end
                    // onto both inserted lines.
                    bool lAutoExtendNextPeriod = aAutoExtend;
                    DateTime? lAutoEndDateNextPeriod = aAutoEndDate;
                    using (STMEMBERPAYTableAdapter pay = TableAdapters.MemberPayTableAdapter)
                    {
                        lPaySequence = Convert.ToInt32(pay.InsertPayReturnId(mMember.MemberId, aSubId, aAmount, aProRata, aBeginDate, aEndDate, aNote, Now, aReference, aPayMethodId,
                             Now, aMaxVisits, aMaxVisitsLeft, aCreatedBy, totalAmount, lAutoExtendNextPeriod, (int)lSubscription.SubscriptionType, lAutoEndDateNextPeriod, aOwnerId, aMemberOptions.TotalAmount, totalAmountNoOptions, aActionDiscount, aActionDiscountId, null, null, (int)aSubscriptionLineType));

                        using (STMEMBERPAYHISTORYTableAdapter lRemarksDb = TableAdapters.MemberPayhistoryTableAdapter)
                        {
                            lRemarksDb.InsertLog(mMember.MemberId, aCreatedBy, lPaySequence, Translate("btnAdd"), string.Empty, lSubscription.Description, aOwnerId, Now);
                            if (lUseProrataAmount && aSubscriptionLineType != SubscriptionLineType.SuspensionAddFreeLine)
                            {
                                lAutoExtendPayId = GetParameterValueNumeric("auto_extend_pay_id", 0);
                                if (lAutoExtendPayId <= 0 && lSubscription.PayMethodId != null && (int)lSubscription.PayMethodId > 0)
                                {
                                    lAutoExtendPayId = (int)lSubscription.PayMethodId;
                                }
                                int lPaySequenceAForProRataExtra;
                                if ((lSubscription.PayPeriodMonths ?? 0) < 0) // add weeks instead of months
                                {
                                    // For weekly periods this branch prefers parameter
                                    // auto_extend_pay_id_week, then falls back to
                                    // auto_extend_pay_id and the subscription's pay method.
                                    if (GetParameterValueNumeric("auto_extend_pay_id_week", 0) > 0)
                                    {
                                        lAutoExtendPayId = GetParameterValueNumeric("auto_extend_pay_id_week", 0);
                                    }
                                    else
                                    {
                                        lAutoExtendPayId = GetParameterValueNumeric("auto_extend_pay_id", 0);
                                        if (lAutoExtendPayId <= 0 && lSubscription.PayMethodId != null && (int)lSubscription.PayMethodId > 0)
                                        {
                                            lAutoExtendPayId = (int)lSubscription.PayMethodId;
                                        }
                                    }
                                    int lMonths = -1 * (lSubscription.PayPeriodMonths ?? 0);
                                    // In this branch the follow-on total is amount + options
                                    // without the discount. It passes the request's discount and
                                    // id, and stores the options total in both option columns.
                                    lPaySequenceAForProRataExtra = Convert.ToInt32(pay.InsertPayReturnId(mMember.MemberId, aSubId, lAmount, 0, aEndDate.Value.AddDays(1), aEndDate.Value.AddDays(lMonths * 7), string.Empty, Now, aReference, lAutoExtendPayId,
                                        Now, aMaxVisits, aMaxVisitsLeft, aCreatedBy, lAmount + aMemberOptions.TotalAmount, lAutoExtendNextPeriod, (int)lSubscription.SubscriptionType, lAutoEndDateNextPeriod, aOwnerId, aMemberOptions.TotalAmount, aMemberOptions.TotalAmount, aActionDiscount, aActionDiscountId, null, null, null));
                                }
                                else
                                {
                                    lPaySequenceAForProRataExtra = Convert.ToInt32(pay.InsertPayReturnId(mMember.MemberId, aSubId, lAmount, 0, aEndDate.Value.AddDays(1), aEndDate.Value.AddDays(1).AddMonths(1).AddDays(-1), string.Empty, Now, aReference, lAutoExtendPayId,
                                        Now, aMaxVisits, aMaxVisitsLeft, aCreatedBy, lAmount + aMemberOptions.TotalAmount, lAutoExtendNextPeriod, (int)lSubscription.SubscriptionType, lAutoEndDateNextPeriod, aOwnerId, aMemberOptions.TotalAmount, aMemberOptions.TotalAmount, aActionDiscount, aActionDiscountId, null, null, null));
                                }
                                // As in the other branch, the follow-on line gets the removal mark
                                // and the chosen options.
                                MemberSubscription lProRataExtra = new MemberSubscription(ConnectedUser, lPaySequenceAForProRataExtra, mMember);
                                if (aMarkAsDeleted) { lProRataExtra.MarkForRemoval(true, lNow); }
                                foreach (MemberOptionChoose lOption in aMemberOptions.MemberOptionsChoose)
                                {
                                    lProRataExtra.AddOption(lOption.Amount, lOption.OptionId, aCreatedBy, false);
                                }
                            }
                        }
                    }
                }

                // The action is recorded as used by this member once per call, whether or not a
                // follow-on line was added.
                if (aActionDiscountId != null && aActionDiscountId.Value > 0)
                {
                    ConnectedUser.Actions.FindById(aActionDiscountId.Value)?.SetUsedOn(mMember.MemberId);
                }
                // Wrapper of the main line; it receives the removal mark and options here and is
                // also returned as BusinessObjectCreated.
                MemberSubscription lMse = new MemberSubscription(ConnectedUser, lPaySequence, mMember);
                if (aMarkAsDeleted) { lMse.MarkForRemoval(true, lNow); }
                foreach (MemberOptionChoose lOption in aMemberOptions.MemberOptionsChoose)
                {
                    lMse.AddOption(lOption.Amount, lOption.OptionId, aCreatedBy, false);
                }

                // An optional SQL text from parameter post_function_memberpay; every "{0}" in it
                // is replaced by the new pay sequence before it is executed.
                string postFunction = GetParameterValue("post_function_memberpay", aOwnerId);
                if (postFunction.Length > 0)
                {
                    postFunction = postFunction.Replace("{0}", lPaySequence.ToString());
                    ConnectedUser.ExecuteSQL(postFunction, true);
                }

                // Caches are dropped before the member's check-in and status are recomputed, so
                // they see the new lines.
                Refresh();
                mMember.CheckIn();
                mMember.SetRetentionStatus();
                mMember.RefreshTokenCaching();

                // Publish only for real credit-granting additions: a mark-for-removal
                // pending line, a suspension add-free line, or a standing Cost line
                // is not a credit grant.
                if (!aMarkAsDeleted
                    && aSubscriptionLineType != SubscriptionLineType.SuspensionAddFreeLine
                    && lSubscription.SubscriptionType != SubType.Cost)
                {
                    // Payload example: {"subId":12,"sequence":345,"webshop":false}.
                    AutomationEventHub.Publish(ConnectedUser, aOwnerId, AutomationTriggerType.MembershipPurchased,
                        mMember.MemberId, "{\"subId\":" + aSubId + ",\"sequence\":" + lPaySequence + ",\"webshop\":" + (aWebshopPurchase ? "true" : "false") + "}");
                }

                return new ReturnModel(Translate("msgadded", aLanguageId, lSubscription.Description, "", "", ""), ReturnCodes.Success) {IdCreated = lPaySequence, BusinessObjectCreated = lMse};

            }
            catch (SqlException e)
            {
                // SQL Server reports a RAISERROR that has only message text as error 50000; that
                // message goes to the caller as a custom-check error, and every other SQL error is
                // rethrown.
                if (e.Number == 50000)
                {
                    return new ReturnModel(e.Message, ReturnCodes.CustomCheckError);
                }
                throw;
            }
        }

        /// <summary>
        /// Does a newly added webshop line have to avoid standing beside an existing
        /// line of the same type? Driven by the parameters "allow_multi_subs",
        /// "allow_multi_turns" and "allow_multi_costs".
        /// </summary>
        private bool BlocksExtraWebshopLine(Subscription aSubscription)
        {
            // Parameters are read for owner 0. Subscriptions and turn cards are blocked unless
            // their parameter is exactly "1". Costs are blocked only when theirs is exactly "0",
            // so an empty cost parameter allows extra lines.
            switch (aSubscription.SubscriptionType)
            {
                case SubType.Subscription:
                    return GetParameterValue("allow_multi_subs", 0) != "1";
                case SubType.VisitsLimited:
                    return GetParameterValue("allow_multi_turns", 0) != "1";
                case SubType.Cost:
                    return GetParameterValue("allow_multi_costs", 0) == "0";
                default:
                    return false;
            }
        }

        /// <summary>
        /// First day, at or after <paramref name="aFrom"/>, on which the subscription
        /// is not already running, for a webshop purchase. The scan is bounded;
        /// when no free day is found the requested date is returned.
        /// </summary>
        public DateTime FirstFreeWebshopStartDate(int aSubId, DateTime aFrom, int aOwnerId)
        {
            // Tries up to 25 start dates. Each round computes the candidate's end, finds the
            // latest end among the blocking overlapping lines and moves the start to the day
            // after. Example: from 1 Jan with a 1–31 Jan line of the same product, the second
            // round tests 1 Feb.
            DateTime lFrom = aFrom.Date;
            Subscription lSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(aSubId);
            if (lSubscription == null)
            {
                return lFrom;
            }
            bool lBlockExtraWebshopLine = BlocksExtraWebshopLine(lSubscription);
            var lRows = GetData;
            // Auto-extend lines always count until their effective end here, whatever
            // aTreatAutoExtendAsOngoing would be set to later in AddSubscription.
            Dictionary<int, DateTime> lOngoingEnd = GetOngoingEndDates(lRows, Now.Date);
            DateTime lStart = lFrom;
            for (int lAttempt = 0; lAttempt < 25; lAttempt++)
            {
                // The candidate's length depends on its start date; a null result is treated as
                // open-ended, which overlaps every later line.
                DateTime lNewEnd = lSubscription.CalculateEndDate(lStart, aOwnerId) ?? DateTime.MaxValue;
                DateTime? lBlockingEnd = null;
                foreach (STMEMBERPAYRow lExisting in lRows)
                {
                    // The same two blocking rules as in AddSubscription: the same Subscription
                    // product, or a line of the same type when extra webshop lines are blocked.
                    bool lOwnSubscription = lSubscription.SubscriptionType == SubType.Subscription
                        && lExisting.sub_type == (int)SubType.Subscription && lSubscription.Id == lExisting.sub_id;
                    bool lSameTypeLine = lBlockExtraWebshopLine && lExisting.sub_type == (int)lSubscription.SubscriptionType;
                    if (!(lOwnSubscription || lSameTypeLine))
                    {
                        continue;
                    }
                    DateTime lStart1 = lExisting.sub_begin.Date;
                    DateTime lEnd1 = lExisting.Issub_endNull() ? DateTime.MaxValue : lExisting.sub_end.Date;
                    if (lOngoingEnd.TryGetValue(lExisting.pay_sequence, out DateTime lOngoing) && lOngoing > lEnd1)
                    {
                        lEnd1 = lOngoing;
                    }
                    if (lStart <= lEnd1 && lNewEnd >= lStart1)
                    {
                        // Keeps the latest end among all blocking lines, so one jump clears every
                        // line overlapping this candidate.
                        if (lBlockingEnd == null || lEnd1 > lBlockingEnd.Value)
                        {
                            lBlockingEnd = lEnd1;
                        }
                    }
                }
                if (lBlockingEnd == null)
                {
                    return lStart;
                }
                // No later day can be free past an open-ended line, so the search stops and the
                // requested date is returned.
                if (lBlockingEnd.Value == DateTime.MaxValue)
                {
                    // an open-ended line is running: keep the requested date
                    return lFrom;
                }
                // Next candidate starts the day after the blocking line ends; when 25 rounds do
                // not find a free day, the requested date is returned.
                lStart = lBlockingEnd.Value.AddDays(1);
            }
            return lFrom;
        }

        /// <summary>
        /// Effective end date, keyed by pay sequence, of each auto-extend line that is
        /// the latest line of its subscription and has not ended before today: the
        /// highest auto end date of those lines, or open-ended when none is set.
        /// </summary>
        private static Dictionary<int, DateTime> GetOngoingEndDates(STMEMBERPAYDataTable aData, DateTime aToday)
        {
            // First pass: the highest end per sub_id over every row, with an open end counting as
            // the maximum. Only a row ending on that day can be the latest line of its
            // subscription.
            Dictionary<int, DateTime> lVisibleEnd = new Dictionary<int, DateTime>();
            foreach (STMEMBERPAYRow lRow in aData)
            {
                DateTime lEnd = lRow.Issub_endNull() ? DateTime.MaxValue : lRow.sub_end.Date;
                if (!lVisibleEnd.TryGetValue(lRow.sub_id, out DateTime lHighest) || lEnd > lHighest)
                {
                    lVisibleEnd[lRow.sub_id] = lEnd;
                }
            }
            List<STMEMBERPAYRow> lLatestAutoExtendLines = new List<STMEMBERPAYRow>();
            Dictionary<int, DateTime> lEffectiveBySubscription = new Dictionary<int, DateTime>();
            foreach (STMEMBERPAYRow lRow in aData)
            {
                // Second pass keeps only auto-extend rows that are the latest of their
                // subscription and end today or later.
                if (!lRow.auto_extend)
                {
                    continue;
                }
                DateTime lEnd = lRow.Issub_endNull() ? DateTime.MaxValue : lRow.sub_end.Date;
                // Every sub_id was added in the first pass, so this lookup cannot miss.
                if (lEnd != lVisibleEnd[lRow.sub_id])
                {
                    continue;
                }
                if (lEnd < aToday)
                {
                    continue;
                }
                lLatestAutoExtendLines.Add(lRow);
                // Per subscription, the highest auto end among the kept rows becomes the effective
                // end; rows without an auto end do not add one.
                if (!lRow.Isauto_endNull()
                    && !(lEffectiveBySubscription.TryGetValue(lRow.sub_id, out DateTime lHighest)
                        && lRow.auto_end.Date <= lHighest))
                {
                    lEffectiveBySubscription[lRow.sub_id] = lRow.auto_end.Date;
                }
            }
            Dictionary<int, DateTime> lOngoingEnd = new Dictionary<int, DateTime>();
            foreach (STMEMBERPAYRow lRow in lLatestAutoExtendLines)
            {
                // Example: sub 7 has Jan and Feb auto-extend lines, Feb with auto end 30 Jun, and
                // today is 10 Feb. Only the Feb line is mapped, to 30 Jun; with no auto end it
                // would map to DateTime.MaxValue.
                lOngoingEnd[lRow.pay_sequence] = lEffectiveBySubscription.TryGetValue(lRow.sub_id, out DateTime lHighest)
                    ? lHighest
                    : DateTime.MaxValue;
            }
            return lOngoingEnd;
        }

        /// <summary>
        /// Sets a new end date on one line after re-reading it from the database. It throws
        /// BLException when the sequence does not match exactly one row, and
        /// InvalidOperationException when the end is before the begin. It then logs the change and
        /// refreshes the caches.
        /// </summary>
        public void UpdateEndDate(int aId, DateTime aEndDate, string aUpdatedBy, int aOwnerId, bool aSuspendChange = false)
        {
            STMEMBERPAYDataTable lData = new STMEMBERPAYDataTable();
            using (STMEMBERPAYTableAdapter pay = TableAdapters.MemberPayTableAdapter)
            {
                pay.FillByPaySequence(lData, aId);
                if (lData.Rows.Count != 1)
                {
                    throw new BLException(ReturnCodes.MemberSubscriptionNotFound);
                }
                STMEMBERPAYRow row = (STMEMBERPAYRow)lData.Rows[0];
                // Whole days are compared, so an end equal to the begin date is allowed.
                if (aEndDate.Date < row.sub_begin.Date)
                {
                    throw new InvalidOperationException("Enddate should be equal to or later than startdate or should be empty");
                }
                using (STMEMBERPAYTableAdapter pay2 = TableAdapters.MemberPayTableAdapter)
                {
                    // Only the date part is stored; the Now argument is passed along as the change
                    // time.
                    pay2.UpdateSubEnd(aEndDate.Date, Now, aId);
                    string lColumn = Translate("lblenddate");
                    if (aSuspendChange)
                    {
                        // A change made by a suspension is labelled with the freeze label in front
                        // of the end-date label in the history.
                        lColumn = Translate("LBLFREEZE") + " - " + Translate("lblenddate");
                    }
                    // The old value is logged as dd/MM/yyyy, or as empty when the line had no end.
                    string lOldValue = row.Issub_endNull() ? string.Empty : row.sub_end.ToString("dd/MM/yyyy");
                    using (STMEMBERPAYHISTORYTableAdapter lRemarksDb = TableAdapters.MemberPayhistoryTableAdapter)
                    {
                        lRemarksDb.InsertLog(mMember.MemberId, aUpdatedBy, aId, lColumn, lOldValue, aEndDate.ToString("dd/MM/yyyy"), aOwnerId, Now);
                    }
                    Refresh();
                    mMember.SetRetentionStatus();
                    mMember.RefreshTokenCaching();
                }
            }
        }

        /// <summary>
        /// True when the line has a positive remainder and its payment method has
        /// CheckRemainder enabled. A line whose payment method can no longer be
        /// found counts as blocked.
        /// </summary>
        public bool IsBlockedByRemainder(STMEMBERPAYRow aRow)
        {
            // A null remainder or one of zero or less never blocks.
            if (aRow.IsremainderNull() || aRow.remainder <= 0)
            {
                return false;
            }
            // A pay method that cannot be found is treated like one with CheckRemainder enabled.
            PayMethod method = ConnectedUser.PayMethods.FindById(aRow.pay_id);
            return method == null || method.CheckRemainder;
        }

        /// <summary>
        /// Debits aQuantity visits across the member's cards. It returns the last debited row, or
        /// null when nothing was debited. If the cards hold fewer credits than asked, fewer are
        /// debited and no error is raised.
        /// </summary>
        public STMEMBERPAYRow SubstractVisits(int aQuantity, bool aUpdateEndDateWhenEmpty, string aEmployee, int subscriptionId = 0, int aPaySequence = 0, bool aOnceForConcurrentCheckIns = false)
        {
            STMEMBERPAYRow lStmpay = null;

            // Nothing is done for a zero quantity or when the member has no available
            // subscriptions.
            if (aQuantity == 0 || mMember.AvailableSubscriptions.Count == 0)
            {
                return null;
            }

            int lAmount = 0;
            // (owner_id, member_id, sub_id, previous credit, new credit) per debited
            // card, published once the debit loop is done
            List<(int, int, int, int, int)> pendingVisitsLeftEvents = new List<(int, int, int, int, int)>();
            // The lock is taken on the member's own pay-row collection, which is also the
            // collection walked below, so two debits on the same Member object cannot interleave.
            lock (mMember.mMemberPay) //lock mMemberPay -> has to be atomic
            {
                // Order: the pinned card (aPaySequence > 0) first, then cards not
                // blocked by an outstanding remainder, then by end date, then by
                // start date.
                var ownerRows = mMember.mMemberPay
                    .OrderByDescending(row => aPaySequence > 0 && row.pay_sequence == aPaySequence)
                    .ThenBy(IsBlockedByRemainder)
                    .ThenBy(row => row.Issub_endNull() ? DateTime.MaxValue : row.sub_end)
                    .ThenBy(row => row.sub_begin);
                // The sorted order is copied to a list before the loop, because the loop changes
                // row values that the sort keys read.
                foreach (STMEMBERPAYRow updateRow in ownerRows.ToList())
                {
                    // Only cards with a non-null, positive credit, and of the requested
                    // subscription when subscriptionId is set, are debited.
                    if (!updateRow.Ismax_visits_leftNull())
                    {
                        if (updateRow.max_visits_left > 0)
                        {
                            if (subscriptionId == 0 || updateRow.sub_id == subscriptionId)
                            {
                                int lSubsPart;
                                // Takes the smaller of what is still owed and what the card holds.
                                // Example: 3 visits, card A holds 2 and card B holds 5: A gives 2,
                                // B gives 1, then the loop stops.
                                if ((aQuantity - lAmount) > updateRow.max_visits_left)
                                {
                                    lSubsPart = updateRow.max_visits_left;
                                }
                                else
                                {
                                    lSubsPart = aQuantity - lAmount;
                                }

                                using (STMEMBERPAYTableAdapter pay = TableAdapters.MemberPayTableAdapter)
                                {
                                    using (var lConn = ConnectedUser.GetConnection())
                                    {
                                        // In the once-per-scan mode the adapter is given the
                                        // credit value expected in memory; a null result is logged
                                        // and stops the whole loop, so no further cards are
                                        // debited.
                                        if (aOnceForConcurrentCheckIns)
                                        {
                                            object lOldMaxVisitsLeft = pay.SubstractVisitsOnce(lSubsPart, Now, updateRow.pay_sequence, updateRow.max_visits_left);
                                            if (lOldMaxVisitsLeft == null)
                                            {
                                                ConnectedUser.InsertLoggingInformation(
                                                    string.Format("Member {0}, card {1}: not debited again, a check-in of the same scan just did",
                                                        mMember.MemberId, updateRow.pay_sequence), "MemberSubscriptions.SubstractVisits");
                                                break;
                                            }
                                            // Sets the in-memory credit so that after the
                                            // subtraction below it equals the value the adapter
                                            // returned.
                                            updateRow.max_visits_left = Convert.ToInt32(lOldMaxVisitsLeft) + lSubsPart;
                                        }
                                        else
                                        {
                                            DataLayer.DLMemberSubscriptions.SubstractVisits(
                                                lConn, lSubsPart, Now, updateRow.pay_sequence);
                                        }

                                        lAmount += lSubsPart;
                                        lStmpay = updateRow;
                                        string lOldValue = updateRow.max_visits_left.ToString();
                                        updateRow.max_visits_left -= lSubsPart;
                                        // Previous credit is rebuilt as the new credit plus the
                                        // part taken; events are only queued here and published
                                        // after the lock.
                                        pendingVisitsLeftEvents.Add((updateRow.owner_id, updateRow.member_id, updateRow.sub_id, updateRow.max_visits_left + lSubsPart, updateRow.max_visits_left));
                                        string lColumn = mMember.Translate("lblvisitsleft");
                                        Subscription lSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(updateRow.sub_id);
                                        // on a card of another member, log which member used it
                                        if (updateRow.member_id != mMember.MemberId)
                                        {
                                            // When the card belongs to another member, that
                                            // member's history names the user of the card; the
                                            // label is cut to 50 characters below.
                                            aEmployee = aEmployee + " [" + mMember.FullName + "]";
                                        }
                                        aEmployee = Truncate(aEmployee, 50);
                                        using (STMEMBERPAYHISTORYTableAdapter lRemarksDb = TableAdapters.MemberPayhistoryTableAdapter)
                                        {
                                            lRemarksDb.InsertLog(updateRow.member_id, aEmployee, updateRow.pay_sequence, lColumn, lOldValue, updateRow.max_visits_left.ToString(), updateRow.owner_id, Now);
                                            // A card emptied with aUpdateEndDateWhenEmpty set is
                                            // ended today, in the database and in the cached row,
                                            // but only for Scans or None turn-card types.
                                            if (updateRow.max_visits_left == 0)
                                            {
                                                if (aUpdateEndDateWhenEmpty)
                                                {
                                                    if (lSubscription.TurncardType == TurnCardType.Scans || lSubscription.TurncardType == TurnCardType.None)
                                                    {
                                                        using (STMEMBERPAYTableAdapter pay2 = TableAdapters.MemberPayTableAdapter)
                                                        {
                                                            pay2.UpdateSubEnd(Now.Date, Now, updateRow.pay_sequence);
                                                            updateRow.sub_end = Now.Date;
                                                        }
                                                    }
                                                }
                                            }
                                            // Stops as soon as the full quantity has been debited.
                                            if (lAmount == aQuantity)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }

            // Published outside the lock, so event handlers do not run while the member's pay rows
            // are locked.
            foreach ((int EventOwnerId, int EventMemberId, int EventSubscriptionId, int EventPreviousCredit, int EventNewCredit) in pendingVisitsLeftEvents)
            {
                MemberSubscription.PublishVisitsLeft(ConnectedUser, EventOwnerId,
                    EventMemberId, EventSubscriptionId, EventPreviousCredit, EventNewCredit);
            }

            // Caches are cleared so later reads see the debited credits from the database.
            Refresh();
            mMember.RefreshTokenCaching();
            return lStmpay;
        }

        /// <summary>
        /// Lazy load of all of the member's rows; the same table instance is returned until Refresh
        /// sets it to null.
        /// </summary>
        public STMEMBERPAYDataTable GetData
        {
            get
            {
                if (_data == null)
                {
                    using (STMEMBERPAYTableAdapter pay = TableAdapters.MemberPayTableAdapter)
                    {
                        _data = pay.GetDataByMemberId(mMember.MemberId);
                    }
                }
                return _data;
            }
        }

        /// <summary>
        /// Builds wrappers newest first; a filter value of zero or less returns every type. Unlike
        /// Items, the wrappers get mMember, and the result replaces the Items cache.
        /// </summary>
        public List<MemberSubscription> ItemsFilter(SubType aFilter)
        {
            mItems = new List<MemberSubscription>();
            string lFilter = "";
            if (aFilter > 0)
            {
                lFilter = string.Format("sub_type = {0}", (int)aFilter);
            }
            foreach (STMEMBERPAYRow row in GetData.Select(lFilter, "sub_begin desc"))
            {
                mItems.Add(new MemberSubscription(ConnectedUser, row, mMember));
            }
            return mItems;
        }

        /// <summary>
        /// Built once from GetData, newest begin date first; the wrappers are created with a null
        /// member.
        /// </summary>
        public List<MemberSubscription> Items
        {
            get
            {
                if (mItems == null)
                {
                    mItems = new List<MemberSubscription>();
                    foreach (STMEMBERPAYRow row in GetData.Select("", "sub_begin desc"))
                    {
                        mItems.Add(new MemberSubscription(ConnectedUser, row, null));
                    }
                }
                return mItems;
            }
        }

        /// <summary>
        /// Walks back through lines of the same product that follow each other without a gap. Rows
        /// come newest first, so a whole chain is found in one pass. Example: current line starts 1
        /// Mar; rows 1–28 Feb and 1–31 Jan give 1 Jan.
        /// </summary>
        public DateTime FirstStartdate(MemberSubscription aMemberSubscription)
        {
            DateTime lFirst = aMemberSubscription.BeginDate;
            foreach (STMEMBERPAYRow lStmpay in GetData.Select(string.Format("sub_id = {0}", aMemberSubscription.SubscriptionId), "sub_begin desc"))
            {
                // The end must equal the day before the current start exactly, including any time
                // part.
                if (lStmpay.sub_begin < aMemberSubscription.BeginDate && !lStmpay.Issub_endNull() && lStmpay.sub_end == lFirst.AddDays(-1))
                {
                    lFirst = lStmpay.sub_begin;
                }
            }
            return lFirst;
        }

        /// <summary>
        /// Rows with a value in deleted are skipped. It first finds the newest row covering aDate,
        /// then extends back through earlier rows ending no earlier than the day before the current
        /// start. Example: date 15 Mar, rows 1–31 Mar and 1–28 Feb give 1 Feb. It returns null when
        /// no row covers the date.
        /// </summary>
        public DateTime? RunStartDate(int aSubscriptionId, DateTime aDate)
        {
            // find start date of the latest running interval from the given date
            DateTime? lFirst = null;
            foreach (STMEMBERPAYRow lStmpay in GetData.Select(string.Format("sub_id = {0}", aSubscriptionId), "sub_begin desc"))
            {
                if (lStmpay.IsdeletedNull())
                {
                    if (lFirst == null)
                    {
                        if (lStmpay.sub_begin.Date <= aDate.Date)
                        {
                            if (!lStmpay.Issub_endNull())
                            {
                                if (lStmpay.sub_end.Date < aDate.Date)
                                {
                                    continue;
                                }
                            }
                            lFirst = lStmpay.sub_begin.Date;
                        }
                    }
                    else if (lStmpay.sub_begin.Date < lFirst.Value)
                    {
                        // An earlier open-ended row does not extend the run here; only rows with a
                        // stored end are joined.
                        if (!lStmpay.Issub_endNull())
                        {
                            if (lStmpay.sub_end.Date >= lFirst.Value.AddDays(-1))
                            {
                                lFirst = lStmpay.sub_begin.Date;
                            }
                        }
                    }
                }
            }
            return lFirst;
        }

        /// <summary>
        /// Linear search of Items by line id; null when absent.
        /// </summary>
        public MemberSubscription FindById(int id)
        {
            foreach (MemberSubscription mps in Items)
            {
                if (mps.Id == id)
                {
                    return mps;
                }
            }
            return null;
        }

        /// <summary>
        /// Latest end date after today over all lines that are not costs
        /// </summary>
        public DateTime? LastFutureEndDate()
        {
            // Compares against ConnectedUser.Today; lines without an end date and all Cost lines
            // are ignored.
            DateTime? lMaxLastDate = null;
            foreach (MemberSubscription lItem in this.Items)
            {
                if (lItem.SubscriptionType == SubType.Cost)
                    continue;

                if (lItem.EndDate != null && lItem.EndDate.Value.Date > ConnectedUser.Today)
                {
                    if (lMaxLastDate != null)
                    {
                        if (lItem.EndDate.Value.Date <= lMaxLastDate) continue;
                    }
                    lMaxLastDate = lItem.EndDate.Value.Date;
                }
            }
            return lMaxLastDate;
        }

        /// <summary>
        /// Finale einddatum p.e.m. aMemberSubscription
        /// </summary>
        public DateTime? FinalEnddate(MemberSubscription aMemberSubscription)
        {
            // Scans lines of the same product oldest first. Only rows with an end and an auto end,
            // beginning on or after the given line's begin, set the result. The running value
            // holds an auto_end and is compared against each row's sub_end. It returns null when
            // no row qualifies.
            DateTime? lMaxLastDate = null;
            foreach (STMEMBERPAYRow lStmpay in GetData.Select(string.Format("sub_id = {0}", aMemberSubscription.SubscriptionId), "sub_begin asc"))
            {
                if (!lStmpay.Issub_endNull())
                {
                    if (lMaxLastDate != null)
                    {
                        if (lStmpay.sub_end <= lMaxLastDate.Value) continue;
                    }
                    if (!lStmpay.Isauto_endNull() && lStmpay.sub_begin >= aMemberSubscription.BeginDate)
                    {
                        lMaxLastDate = lStmpay.auto_end;
                    }
                }
            }
            return lMaxLastDate;
        }

        /// <summary>
        /// Recomputed on every read, filtering Items by each wrapper's IsActive.
        /// </summary>
        public List<MemberSubscription> GetActiveSubscription
        {
            get
            {
                List<MemberSubscription> lActive = new List<MemberSubscription>();
                foreach (MemberSubscription lSub in Items)
                {
                    if (lSub.IsActive)
                    {
                        lActive.Add(lSub);
                    }
                }
                return lActive;
            }
        }

        /// <summary>
        /// Clears both caches; the next GetData or Items read reloads them from the database.
        /// </summary>
        public void Refresh()
        {
            _data = null;
            mItems = null;
        }

        /// <summary>
        /// Calls the stored procedure named in the parameter pre_function_memberpay
        /// with @member_id / @sub_id / @pay_sequence. When the procedure returns 1,
        /// Continue is false; @message is returned as Message.
        /// If the parameter is empty the call is a no-op.
        /// </summary>
        public (bool Continue, string Message) CheckBeforeUpdate(int aSubId, int aPaySequence)
        {
            // The procedure name comes from the parameter read for owner 0; it must accept the
            // five parameters below.
            string lFunction = GetParameterValue("pre_function_memberpay", 0);
            if (string.IsNullOrEmpty(lFunction))
            {
                return (true, string.Empty);
            }
            using (var lConn = ConnectedUser.GetConnection())
            using (SqlCommand lCmd = new SqlCommand(lFunction, lConn))
            {
                lCmd.CommandType = CommandType.StoredProcedure;
                lCmd.Parameters.Add(new SqlParameter("@member_id", SqlDbType.Int) { Value = mMember.MemberId });
                lCmd.Parameters.Add(new SqlParameter("@sub_id", SqlDbType.Int) { Value = aSubId });
                lCmd.Parameters.Add(new SqlParameter("@pay_sequence", SqlDbType.Int) { Value = aPaySequence });
                // @return and @message are in/out parameters, starting at 0 and an empty string,
                // and the procedure may overwrite them.
                lCmd.Parameters.Add(new SqlParameter("@return", SqlDbType.Int) { Direction = ParameterDirection.InputOutput, Value = 0 });
                lCmd.Parameters.Add(new SqlParameter("@message", SqlDbType.VarChar, 2048) { Direction = ParameterDirection.InputOutput, Value = string.Empty });
                lCmd.ExecuteNonQuery();
                string message = lCmd.Parameters["@message"].Value?.ToString() ?? string.Empty;
                string result = lCmd.Parameters["@return"].Value?.ToString();
                // Only a returned 1 stops the update; a null or any other value lets it continue.
                return (result != "1", message);
            }
        }

        /// <summary>
        /// Inserts one option row for the given line and always returns 0; the owner id is not
        /// passed to the insert.
        /// </summary>
        public int AddOption(int aPaySequenceNo, int aOwnerid, decimal aAmount, int aOptionId, string aCreatedBy)
        {
            using (STMEMBERPAYOPTIONTableAdapter lpayOption = TableAdapters.MemberPayoptionTableAdapter)
            {
                lpayOption.Insert(aPaySequenceNo, aOptionId, null, aAmount, Now, aCreatedBy);
                return 0;
            }
        }

        /// <summary>
        /// Removes every option of the given line through the data layer and always returns 0; the
        /// caches are not refreshed.
        /// </summary>
        public int DeleteOption(int aPaySequenceNo)
        {
            using (var lConn = ConnectedUser.GetConnection())
            {
                DataLayer.DLMemberSubscriptionOptions.DeleteByPaySequenceNo(lConn, aPaySequenceNo);
            }
            return 0;
        }

        /// <summary>
        /// Returns all member-pay rows of the member with a remainder.
        /// </summary>
        public List<MemberSubscription> GetWithRemainder()
        {
            // Queries the database directly instead of using the cached rows, so the result
            // reflects the current remainders.
            using (STMEMBERPAYTableAdapter lStmPayTableAdapter = TableAdapters.MemberPayTableAdapter)
            {
                STMEMBERPAYDataTable lDataTable = lStmPayTableAdapter.GetDataByMemberIdWithRemainder(mMember.MemberId);
                List<MemberSubscription> lLinesWithRemainder = new List<MemberSubscription>();
                foreach (STMEMBERPAYRow lStmpay in lDataTable.Rows)
                {
                    lLinesWithRemainder.Add(new MemberSubscription(ConnectedUser, lStmpay, mMember));
                }
                return lLinesWithRemainder;
            }
        }

        /// <summary>
        /// Sum of positive remainders on lines that have already begun (begin date up to today),
        /// rounded by the connected user's money rounding.
        /// </summary>
        public decimal DueRemainder()
        {
            DateTime lToday = ConnectedUser.Today;
            return ConnectedUser.RoundMoneyNoRule(GetWithRemainder()
                .Where(s => s.Remainder > 0 && s.BeginDate.Date <= lToday)
                .Sum(s => s.Remainder));
        }

        /// <summary>
        /// Applies a new auto end to the lines of aSubId. Later lines with a paid amount get the
        /// new auto end. Later unpaid lines that can be deleted get it without a log and are marked
        /// for removal. Lines from aStartDate through the auto end get it with a log. Later unpaid
        /// lines that cannot be deleted are left as they are.
        /// </summary>
        public void DeleteFutureLines(int aSubId, DateTime aStartDate, DateTime aAutoEndDate, string aCreatedBy)
        {
            foreach (MemberSubscription mOb in Items)
            {
                if (mOb.BeginDate > aAutoEndDate && mOb.SubscriptionId == aSubId && (mOb.PaidAmount) > 0)
                {
                    mOb.UpdateAutoEndDate(aAutoEndDate, aCreatedBy);
                }
                else if (mOb.BeginDate > aAutoEndDate && mOb.SubscriptionId == aSubId && mOb.CanBeDeleted() == true)
                {
                    mOb.SetAutoEndWithoutLog(aAutoEndDate);
                    mOb.MarkForRemoval(true, Now);
                }
                else if (mOb.BeginDate >= aStartDate && mOb.BeginDate <= aAutoEndDate && mOb.SubscriptionId == aSubId)
                {
                    mOb.UpdateAutoEndDate(aAutoEndDate, aCreatedBy);
                }
            }
            Refresh();
        }

        /// <summary>
        /// For lines of aSubId starting after aStartDate, removes the option only when the line
        /// still has a remainder or no options amount; other lines keep it.
        /// </summary>
        public void DeleteFutureOptions(int aSubId, int aOptionId, DateTime aStartDate, string aCreatedBy)
        {
            foreach (MemberSubscription mOb in Items)
            {
                if (mOb.BeginDate > aStartDate && mOb.SubscriptionId == aSubId)
                {
                    if ((mOb.Remainder) > 0 || mOb.OptionsAmount == 0)
                    {
                        mOb.DeleteOption(aOptionId);
                    }
                }
            }
            Refresh();
        }

        /// <summary>
        /// For lines of aSubId starting after aStartDate, adds the option only where it is not
        /// already present, so repeated calls do not add it twice.
        /// </summary>
        public void AddFutureOption(int aSubId, int aOptionId, decimal amount, DateTime aStartDate, string aCreatedBy)
        {
            foreach (MemberSubscription mOb in Items)
            {
                if (mOb.BeginDate > aStartDate && mOb.SubscriptionId == aSubId)
                {
                    if (mOb.HasOption(aOptionId) == false)
                    {
                        mOb.AddOption(amount, aOptionId, aCreatedBy, true);
                    }
                }
            }
            Refresh();
        }

        /// <summary>
        /// Sets the amount on every line of aSubId starting on or after aStartDate; the options and
        /// pro-rata amounts and the owner are kept as they are.
        /// </summary>
        public void UpdateAmountFutureLines(int aSubId, DateTime aStartDate, string aCreatedBy, decimal aAmount)
        {
            foreach (MemberSubscription mOb in Items)
            {
                if (mOb.BeginDate >= aStartDate && mOb.SubscriptionId == aSubId)
                {
                    mOb.UpdateAmount(aAmount, mOb.OptionsAmount, mOb.ProRataAmount, aCreatedBy, "", mOb.OwnerId);
                }
            }
            Refresh();
        }
    }
}
