/*
 * Builds revenue reports for one owner and one date range from point-of-sale data, in several
 * shapes: a list of items, several DataTables and an async model object. Each constructor loads
 * the per-revenue-group rows into mData. When VAT is requested, it also loads the VAT rates used
 * in the period into mVats. The report members read these and run more sum queries per group, per
 * pay method and per VAT rate through the table adapters. GetClubRevenueReportTotal sends most of
 * those breakdowns to the database in one batch through ReadGroupedSums and then looks them up in
 * GroupedSums dictionaries. All members share mFrom, mTo, mOwnerId, the option flags and
 * mShowCredit. RevenueGraphVatDetails can replace mVats, and that changes what later calls on the
 * same instance see.
 */
using Microsoft.Data.SqlClient;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Reports are computed on demand from the fields filled by a constructor. Only
    /// InvoicedPerGroup caches anything, and it does so per instance, so each new period or owner
    /// needs a new instance.
    /// </summary>
    public class RevenueReport : BusinessObject
    {

        #region Fields

        /// <summary>
        /// Rows loaded by FillByWithRevenue in the constructor. Every report member loops over
        /// them, and a row whose revenue_id has no configured RevenueGroup is skipped by all of the
        /// DataTable and V1 reports.
        /// </summary>
        private readonly DataLayer.DLPos.STREVENUEREPORTDataTable mData;
        /// <summary>
        /// Holds the VAT rates found for the period. It is empty unless aWithVat was true, so the
        /// rate loops then add nothing. It is public and RevenueGraphVatDetails reassigns it, so
        /// its contents can change after construction.
        /// </summary>
        public DataLayer.DLMember.STMEMBERPOSDataTable mVats;
        /// <summary>
        /// When true, adds one column per VAT rate and the ex-VAT, VAT and total footer rows to the
        /// reports.
        /// </summary>
        private readonly bool mWithVat;
        /// <summary>
        /// When true, adds pay method, no-pay-method and credit columns per group, plus the extra
        /// detail lines. The first constructor leaves it false.
        /// </summary>
        private readonly bool mWithDetails;
        /// <summary>
        /// When true, adds money in and money out lines and a cash balance after the totals.
        /// </summary>
        private readonly bool mMoneyInOut;
        /// <summary>
        /// mIsEqual and mStartEndBalanceCheck must both be true, with mOwnerId above 0, before any
        /// report adds start and end balance lines. With one flag false, no balance lines appear.
        /// </summary>
        private readonly bool mIsEqual;
        private readonly bool mStartEndBalanceCheck;
        private readonly DateTime mFrom;
        private readonly DateTime mTo;
        /// <summary>
        /// Parsed from the constructor's string argument. Text that does not parse becomes 1. Zero
        /// is kept, and ReadGroupedSums then drops its owner filter.
        /// </summary>
        private readonly int mOwnerId;
        /// <summary>
        /// Name of the optional ex-VAT column in GetClubRevenueReportTotal. Its caption is set
        /// separately, so the name never changes with the language.
        /// </summary>
        public const string ExVatColumn = "EXVAT";
        /// <summary>
        /// Has an effect only together with mWithVat. GetClubRevenueReportTotal checks both before
        /// it adds or fills the ex-VAT column.
        /// </summary>
        private readonly bool mWithExVatColumn;
        /// <summary>
        /// Holds "1" or "0", because the second constructor accepts only those two values and
        /// otherwise keeps the default "1". "1" counts credit payments in the totals and lets the
        /// VAT statements include credit rows. "0" lists credit with a trailing "*" and leaves it
        /// out of the totals.
        /// </summary>
        private readonly string mShowCredit = "1";

        #endregion

        /// <summary>
        /// Sets up a plain report: the details, money flow, balance, invoiced and ex-VAT options
        /// all stay false, and mShowCredit keeps its default "1". Only GetRevenueReport and the VAT
        /// columns depend on what this constructor sets.
        /// </summary>
        public RevenueReport(ConnectedUser aConnectedUser, DateTime aFrom, DateTime aTo, string aOwnerId, bool aWithVat)
        {
            ConnectedUser = aConnectedUser;
            using DataLayer.DLPosTableAdapters.STREVENUEREPORTTableAdapter lAdapter = new DataLayer.DLPosTableAdapters.STREVENUEREPORTTableAdapter(ConnectedUser.ConnectionString);
            DataLayer.DLPos.STREVENUEREPORTDataTable lData = new DataLayer.DLPos.STREVENUEREPORTDataTable();
            // For example, "12" gives owner 12, while "", null or "abc" all fall back to 1. This
            // fallback runs before the fill below, so the query never receives an unparsed owner.
            if (!int.TryParse(aOwnerId, out mOwnerId))
            {
                mOwnerId = 1;
            }
            // Passes the fixed value "1" as the credit argument. That matches mShowCredit, because
            // this constructor never changes it.
            lAdapter.FillByWithRevenue(lData, mOwnerId, aFrom, aTo,"1");
            mData = lData;
            // Starts as an empty table rather than null, so loops over mVats simply do nothing
            // when VAT is off.
            DataLayer.DLMember.STMEMBERPOSDataTable lVats = new DataLayer.DLMember.STMEMBERPOSDataTable();
            if (aWithVat)
            {
                using DataLayer.DLMemberTableAdapters.STMEMBERPOSTableAdapter tableAdapter = TableAdapters.MemberPosTableAdapter;
                // Fills the VAT rates with data in the period for the same owner and dates used
                // for the revenue rows.
                tableAdapter.SelectVATs(lVats, aFrom, aTo, mOwnerId);
            }
            mVats = lVats;
            mWithVat = aWithVat;
            mFrom = aFrom;
            mTo = aTo;
        }

        /// <summary>
        /// Full constructor. Any aShowCredit other than "0" or "1", including null, leaves
        /// mShowCredit at "1". aWithInvoiced turns on the invoiced split, and aWithExVatColumn
        /// turns on the ex-VAT column, both only in GetClubRevenueReportTotal.
        /// </summary>
        public RevenueReport(ConnectedUser aConnectedUser, DateTime aFrom, DateTime aTo, string aOwnerId, bool aWithVat, bool aWithDetails, bool aMoneyInOut, bool aIsEqual, bool aStartEndBalanceCheck, bool aWithInvoiced = false, string aShowCredit = null, bool aWithExVatColumn = false)
        {
            // This check comes first because the fill below passes mShowCredit and needs its final
            // value.
            if (aShowCredit == "0" || aShowCredit == "1")
            {
                mShowCredit = aShowCredit;
            }
            mWithExVatColumn = aWithExVatColumn;
            mWithInvoiced = aWithInvoiced;
            ConnectedUser = aConnectedUser;
            using DataLayer.DLPosTableAdapters.STREVENUEREPORTTableAdapter lAdapter = new DataLayer.DLPosTableAdapters.STREVENUEREPORTTableAdapter(ConnectedUser.ConnectionString);
            DataLayer.DLPos.STREVENUEREPORTDataTable lData = new DataLayer.DLPos.STREVENUEREPORTDataTable();
            if (!int.TryParse(aOwnerId, out mOwnerId))
            {
                mOwnerId = 1;
            }
            // Unlike the first constructor, the credit argument follows mShowCredit, so "0"
            // reaches the revenue fill here as well.
            lAdapter.FillByWithRevenue(lData, mOwnerId, aFrom, aTo, mShowCredit);


            mData = lData;
            DataLayer.DLMember.STMEMBERPOSDataTable lVats = new DataLayer.DLMember.STMEMBERPOSDataTable();
            if (aWithVat)
            {
                using DataLayer.DLMemberTableAdapters.STMEMBERPOSTableAdapter tableAdapter = TableAdapters.MemberPosTableAdapter;
                tableAdapter.SelectVATs(lVats, aFrom, aTo, mOwnerId);
            }
            mVats = lVats;
            mWithVat = aWithVat;
            mMoneyInOut = aMoneyInOut;
            mWithDetails = aWithDetails;
            mIsEqual = aIsEqual;
            mStartEndBalanceCheck = aStartEndBalanceCheck;
            mFrom = aFrom;
            mTo = aTo;
        }

        /// <summary>
        /// Returns one RevenueReportItem per loaded row, in mData order. Rows are not filtered by
        /// configured groups here. With VAT on, it runs one SumAmountByVATRevenueId query per row
        /// and rate, so 10 rows and 3 rates make 30 queries.
        /// </summary>
        public List<RevenueReportItem> GetRevenueReport
        {
            get
            {
                List<RevenueReportItem> oReport = new List<RevenueReportItem>();              
                foreach (DataLayer.DLPos.STREVENUEREPORTRow row in mData.Rows)
                {
                    RevenueReportItem newRow;                    
                    newRow = new RevenueReportItem();
                    // A null description or total stays null in the item instead of being replaced
                    // by a default.
                    if (!row.IsdescriptionNull())
                    {
                        newRow.description = row.description;
                    }
                    else
                    {
                        newRow.description = null;
                    }
                    if (!row.IstotalNull())
                    {
                        newRow.total = row.total;
                    }
                    else
                    {
                        newRow.total = null;
                    }
                    if (!row.Isrevenue_typeNull())
                    {
                        // Casts the stored number straight to LineType. A missing value falls back
                        // to revenueitem below.
                        newRow.LineType = (LineType)row.revenue_type;
                    }
                    else
                    {
                        newRow.LineType = LineType.revenueitem;
                    }
                    if (mWithVat)
                    {
                        List<RevenueVatItem> revenueVats = new List<RevenueVatItem>();
                        using DataLayer.DLMemberTableAdapters.STMEMBERPOSTableAdapter memberPosTableAdapter = TableAdapters.MemberPosTableAdapter;
                        foreach (DataLayer.DLMember.STMEMBERPOSRow memberPosRow in mVats)
                        {
                            RevenueVatItem newVat;
                            newVat = new RevenueVatItem();
                            // Convert.ToInt32 on a decimal rate rounds to the nearest whole
                            // number, with halves going to the even neighbour, so 21 stays 21 and
                            // 5.5 becomes 6.
                            newVat.VatId = Convert.ToInt32(memberPosRow.vat);
                            // Uses the fixed credit value "1", not mShowCredit. Convert.ToDecimal
                            // turns a null query result into 0, so every rate gets an entry even
                            // without sales.
                            newVat.VAtAmount = Convert.ToDecimal(memberPosTableAdapter.SumAmountByVATRevenueId(mFrom, mTo, memberPosRow.vat, row.revenue_id, mOwnerId, "1"));
                            revenueVats.Add(newVat);
                        }
                        newRow.RevenueVat = revenueVats;
                    }
                    oReport.Add(newRow);
                }
                return oReport;
            }
        }

        /// <summary>
        /// Builds a table of totals by how was paid rather than by group. The order is: current
        /// open credit and open coupons, one line per configured pay method with a non-zero sum,
        /// lines for pay ids that have no configuration, no pay method, paid with credit, then a
        /// bold total. The total lBalans is built up line by line, as the comments below show.
        /// </summary>
        public DataTable GetClubRevenueReport
        {
            get
            {
                string columnName = "";
                using DataTable dtReport = new DataTable();
                {
                    // The five fixed columns shared by every DataTable report here. revenue_id has
                    // no type, so it holds text. LineType is an int and FontStyle holds a style
                    // name such as "ITALIC", "BOLD" or "".
                    dtReport.Columns.Add("revenue_id");
                    dtReport.Columns.Add("description");
                    dtReport.Columns.Add("total", System.Type.GetType("System.Decimal"));
                    dtReport.Columns.Add("LineType", typeof(int));
                    dtReport.Columns.Add("FontStyle", typeof(string));

                    object lValue = null;
                    // Running balance. It counts only the lines that add to it below, so lines
                    // marked with "*" show an amount without changing the total.
                    decimal lBalans=0;
                    using DataLayer.DLMemberTableAdapters.STMEMBERTableAdapter adapterMember = TableAdapters.MemberTableAdapter;
                    {
                        // Open credit is a current balance for the owner, not a sum over the
                        // period. SnapshotLabel marks it that way. A zero result is still listed,
                        // and only null is skipped.
                        lValue = adapterMember.SumAllCredit(mOwnerId);
                        if (lValue != null)
                        {
                            dtReport.Rows.Add(0, SnapshotLabel("lblallopencredit"), ConnectedUser.RoundMoney(Convert.ToDecimal(lValue)), 0, "ITALIC");
                        }

                        using DataLayer.DLPosTableAdapters.STCOUPONTableAdapter adapterCoupon = TableAdapters.CouponTableAdapter;
                        // Open coupons are read with no owner or date arguments. The line is
                        // skipped when the value is null or zero.
                        lValue = adapterCoupon.SumRemainderNotExpired();
                        if (lValue != null && Convert.ToDecimal(lValue) != 0)
                        {
                            dtReport.Rows.Add(0, SnapshotLabel("lblallopencoupons"), ConnectedUser.RoundMoney(Convert.ToDecimal(lValue)), 0, "ITALIC");
                        }
           
                        int lRowTotal = 0;
                        int lRowVatTotal = 0;
                        int lRowExVatTotal = 0;
                        decimal TotalSum = 0;
                        decimal NoPayidAmount=0;
       
                        using DataLayer.DLMemberTableAdapters.STMEMBERPOSTableAdapter adapter = TableAdapters.MemberPosTableAdapter;
                        {
                            // Holds the lock on ConnectedUser.PayMethods while enumerating, as
                            // every loop over that list in this class does.
                            lock (ConnectedUser.PayMethods)
                            {
                                foreach (PayMethod lPM in ConnectedUser.PayMethods)
                                {
                                    // One query per configured pay method, summing the whole
                                    // period for that method.
                                    lValue = adapter.SumAmountByPayId(mFrom, mTo, lPM.Id, mOwnerId);
                                    if (lValue != null)
                                    {
                                        TotalSum = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                    }
                                    else
                                    {
                                        TotalSum = 0;
                                    }
                                    decimal TotalSumValue =TotalSum;
                                    // Pay methods with a zero sum get no line, so unused methods
                                    // do not appear.
                                    if (TotalSum != 0)
                                    {
                                        if (lPM.IsRevenue)
                                        {
                                            lBalans += TotalSum;
                                            // The revenue_id cell holds the negated pay id, for
                                            // example -3 for pay id 3, so pay lines do not collide
                                            // with group ids or the 0 used by other lines.
                                            // LineType 1 sets these lines apart.
                                            dtReport.Rows.Add(-1 * lPM.Id, Translate("lblTotal") + " " + lPM.Description, ConnectedUser.RoundMoney(TotalSum), 1, "");
                                        }
                                        else
                                        {
                                            // A pay method that is not revenue is shown with a
                                            // trailing "*" and is not added to lBalans. For
                                            // example, revenue cash of 300 and non-revenue
                                            // vouchers of 50 add only 300.
                                            dtReport.Rows.Add(-1 * lPM.Id, Translate("lblTotal") + " " + lPM.Description + "*", ConnectedUser.RoundMoney(TotalSum), 1, "");
                                        }
                                        columnName = lPM.Description;
                                        if (dtReport.Columns.Contains(columnName))
                                        {
                                            dtReport.Rows[lRowTotal][columnName] = ConnectedUser.RoundMoney(TotalSum);
                                            if (lRowVatTotal > 0)
                                            {
                                                lValue = adapter.SumExVATByPayId(mFrom, mTo, mOwnerId, lPM.Id);
                                                if (lValue != null)
                                                {
                                                    dtReport.Rows[lRowVatTotal][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                                    dtReport.Rows[lRowExVatTotal][columnName] = ConnectedUser.RoundMoney(TotalSumValue - Convert.ToDecimal(lValue));
                                                }
                                            }
                                        }   
                                    }
                                }
                            }
                            // Pay ids used in the period that have no configured PayMethod still
                            // get a line, labelled with their number, and always count toward
                            // lBalans. This keeps them from silently dropping out of the total.
                            List<int> unconfiguredPayIds = RevenueReportPayments.GetUnconfiguredPayIds(
                                ConnectedUser, mFrom, mTo, mOwnerId);
                            foreach (int payId in unconfiguredPayIds)
                            {
                                lValue = adapter.SumAmountByPayId(mFrom, mTo, payId, mOwnerId);
                                if (lValue != null)
                                {
                                    TotalSum = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                    if (TotalSum != 0)
                                    {
                                        lBalans += TotalSum;
                                        dtReport.Rows.Add(-1 * payId, Translate("lblTotal") + " " + Translate("lblPayMethod") + " " + payId.ToString(),
                                            TotalSum, 1, "");
                                    }
                                }
                            }
                            columnName = Translate("lblNoPaymethod");
                            if (dtReport.Columns.Contains(columnName))
                            {
                                TotalSum = 0;
                                lValue = adapter.SumAmountNoPayIdNoCredit(mFrom, mTo, mOwnerId);
                                if (lValue != null)
                                {
                                    TotalSum += Convert.ToDecimal(lValue);
                                }
                                dtReport.Rows[lRowTotal][columnName] = ConnectedUser.RoundMoney(TotalSum);
                                if (lRowVatTotal > 0)
                                {
                                    lValue = adapter.SumExVATByPayId(mFrom, mTo, mOwnerId, 0);
                                    NoPayidAmount = 0;
                                    if (lValue != null)
                                    {
                                        NoPayidAmount = Convert.ToDecimal(lValue);
                                    }
                                    dtReport.Rows[lRowVatTotal][columnName] = ConnectedUser.RoundMoney(NoPayidAmount);
                                    dtReport.Rows[lRowExVatTotal][columnName] = ConnectedUser.RoundMoney(TotalSum - NoPayidAmount);
                                }
                            }
                        
                            // Sales without a pay method and not paid with credit are listed and
                            // counted. A null result adds nothing.
                            lValue = adapter.SumAmountNoPayIdNoCredit(mFrom, mTo, mOwnerId);
                            if (lValue != null)
                            {
                                TotalSum = Convert.ToDecimal(lValue);
                                dtReport.Rows.Add(0, Translate("lblNoPaymethod") + " " + Translate("lblNoPaymethod"), ConnectedUser.RoundMoney(TotalSum), 0, "");
                                lBalans += TotalSum;
                            }
                            else
                            {
                                TotalSum = 0;
                            }
                            columnName = Translate("lblcredit");
                            if (dtReport.Columns.Contains(columnName))
                            {
                                TotalSum = 0;
                                lValue = adapter.SumAmountPaidWithCredit(mFrom, mTo, mOwnerId);
                                if (lValue != null)
                                {
                                    TotalSum += ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                }
                                dtReport.Rows[lRowTotal][columnName] = TotalSum;
                                if (lRowVatTotal > 0)
                                {
                                    lValue = adapter.SumExVatCredit(mFrom, mTo, mOwnerId);
                                    decimal lComCreditSum = 0;
                                    if (lValue != null)
                                    {
                                        lComCreditSum = Convert.ToDecimal(lValue);
                                    }
                                    dtReport.Rows[lRowVatTotal][columnName] = ConnectedUser.RoundMoney(lComCreditSum);
                                    dtReport.Rows[lRowExVatTotal][columnName] = ConnectedUser.RoundMoney(TotalSum - lComCreditSum);
                                }
                            }
                            // Credit payments are counted only when mShowCredit is "1". Otherwise
                            // the line gets a "*". With three values, Rows.Add leaves LineType and
                            // FontStyle as DBNull.
                            lValue = adapter.SumAmountPaidWithCredit(mFrom, mTo, mOwnerId);
                            if (lValue != null)
                            {
                                TotalSum = Convert.ToDecimal(lValue);
                                if (mShowCredit == "1")
                                {
                                    dtReport.Rows.Add(0, Translate("lblPaidWithCredit"), ConnectedUser.RoundMoney(TotalSum));
                                    lBalans += TotalSum;
                                }
                                else
                                {
                                    dtReport.Rows.Add(0, Translate("lblPaidWithCredit") + "*", ConnectedUser.RoundMoney(TotalSum));
                                }
                            }
                            else
                            {
                                TotalSum = 0;
                            }
                            // Bold closing line. For example, cash 300, unconfigured id 40, no pay
                            // method 20 and credit 30 with "1" give 390.
                            dtReport.Rows.Add(0, Translate("lblTotal"), ConnectedUser.RoundMoney(lBalans), 0, "BOLD");
                            // With mWithDetails, the not-expired coupon remainder is listed a
                            // second time, below the total.
                            if (mWithDetails)
                            {
                                using DataLayer.DLPosTableAdapters.STCOUPONTableAdapter tableAdapterCoupon = ConnectedUser.TableAdapters.CouponTableAdapter;
                                lValue = tableAdapterCoupon.SumRemainderNotExpired();
                                if (lValue != null && Convert.ToDecimal(lValue) != 0)
                                {
                                    dtReport.Rows.Add(0, SnapshotLabel("lblallopencoupons"), ConnectedUser.RoundMoney(Convert.ToDecimal(lValue)), 0, "ITALIC");
                                }
                            }
                            // Captions are set last. Only description and total get translated
                            // captions, and every other column shows its name.
                            dtReport.Columns["description"].Caption = Translate("LBLDESCRIPTION");
                            dtReport.Columns["total"].Caption = Translate("lblLineTotal");
                            return dtReport;                            
                        }
                    }
                }                
            }
        }
        /// <summary>
        /// Per-group table. Each configured group gets a row with its total, and optionally a cell
        /// per VAT rate and per pay method, no pay method and credit. Then come the footer rows:
        /// VAT split or a plain total, money flow and balances. Every cell comes from a separate
        /// adapter query, so the query count grows with groups × (rates + pay methods + 2).
        /// </summary>
        public DataTable GetClubRevenueReportWithOutTotal
        {
            get
            {
                string columnName = "";

                using DataTable dtReport = new DataTable();
                {
                    dtReport.Columns.Add("revenue_id");
                    dtReport.Columns.Add("description");
                    dtReport.Columns.Add("total", System.Type.GetType("System.Decimal"));
                    dtReport.Columns.Add("LineType", typeof(int));
                    dtReport.Columns.Add("FontStyle", typeof(string));

                    object lValue = null;
                    Dictionary<string, decimal> vatColumnSums = new Dictionary<string, decimal>();
                    using DataLayer.DLPosTableAdapters.STMONEYTableAdapter adapterMoney = ConnectedUser.TableAdapters.PosMoneyTableAdapter;
                    using DataLayer.DLPosTableAdapters.STBALANCETableAdapter adapterBalance = TableAdapters.BalanceTableAdapter;
                    // Revenue total per revenue line
                    foreach (DataLayer.DLPos.STREVENUEREPORTRow row in mData.Rows)
                    {
                        // FindById returns null for a revenue_id that has no configured group.
                        // That row is then left out entirely, so its amount is also missing from
                        // TotalSum further down.
                        RevenueGroup lGroup = ConnectedUser.RevenueGroups.FindById(row.revenue_id);
                        if (lGroup != null)
                        {
                            dtReport.Rows.Add();
                            int lLastRow = dtReport.Rows.Count - 1;
                            dtReport.Rows[lLastRow]["revenue_id"] = lGroup.Id;
                            if (!row.IsdescriptionNull())
                            {
                                // The text comes from the configured group, not from the loaded
                                // row. The row's own description only decides whether the cell is
                                // set or left DBNull.
                                dtReport.Rows[lLastRow]["description"] = lGroup.Description;
                            }
                            else
                            {
                                dtReport.Rows[lLastRow]["description"] = DBNull.Value;
                            }
                            if (!row.IstotalNull())
                            {
                                dtReport.Rows[lLastRow]["total"] = ConnectedUser.RoundMoney(row.total);
                            }
                            else
                            {
                                dtReport.Rows[lLastRow]["total"] = DBNull.Value;
                            }
                            if (!row.Isrevenue_typeNull())
                            {
                                // LineType likewise comes from the group's RevenueType, used only
                                // when the row's own revenue_type is present.
                                dtReport.Rows[lLastRow]["LineType"] = lGroup.RevenueType;
                            }
                            else
                            {
                                dtReport.Rows[lLastRow]["LineType"] = DBNull.Value;
                            }
                            if (mWithVat)
                            {
                                using DataLayer.DLMemberTableAdapters.STMEMBERPOSTableAdapter memberPosTableAdapter = TableAdapters.MemberPosTableAdapter;
                                foreach (DataLayer.DLMember.STMEMBERPOSRow memberPosRow in mVats)
                                {
                                    decimal vatVal = memberPosRow.vat;

                                    // The name is the decimal's text plus " %", so its scale and
                                    // the current culture show: 21 gives "21 %", and 21.00 gives
                                    // "21.00 %". Every lookup builds the name the same way, so the
                                    // names match within one call.
                                    columnName = vatVal + " %";
                                    if (!dtReport.Columns.Contains(columnName))
                                    {
                                        dtReport.Columns.Add(columnName, System.Type.GetType("System.Decimal"));
                                    }
                                    // The group id from the configured group is used here, with
                                    // the fixed credit value "1".
                                    lValue = memberPosTableAdapter.SumAmountByVATRevenueId(mFrom, mTo, memberPosRow.vat, lGroup.Id, mOwnerId, "1");
                                    // A null sum leaves the cell DBNull. The column sums below
                                    // read that as 0.
                                    if (lValue != null)
                                    {
                                        dtReport.Rows[lLastRow][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                    }
                                }
                            }
                            // Pay method or Credit per revenue line
                            if (mWithDetails)
                            {
                                // Pay method columns are named by description, so two methods with
                                // the same description share one column, and the later method's
                                // value overwrites the earlier one in that row.
                                lock(ConnectedUser.PayMethods)
                                {
                                    foreach (PayMethod lPM in ConnectedUser.PayMethods)
                                    {
                                        columnName = lPM.Description;
                                        if (!dtReport.Columns.Contains(columnName))
                                        {
                                            dtReport.Columns.Add(columnName, System.Type.GetType("System.Decimal"));
                                        }
                                        // The sum per pay method and group excludes credit
                                        // payments, which get their own column below.
                                        lValue = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumAmountByPayIdRevenueIdNoCredit(mFrom, mTo, lPM.Id, row.revenue_id, mOwnerId);
                                        if (lValue != null)
                                        {
                                            dtReport.Rows[lLastRow][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                        }
                                    }
                                }
                                columnName = Translate("lblNoPaymethod");
                                if (!dtReport.Columns.Contains(columnName))
                                {
                                    dtReport.Columns.Add(columnName, System.Type.GetType("System.Decimal"));
                                }
                                using DataLayer.DLMemberTableAdapters.STMEMBERPOSTableAdapter memberPosTableAdapter = ConnectedUser.TableAdapters.MemberPosTableAdapter;
                                // Pay id 0 is passed to get the amount that has no pay method.
                                lValue = memberPosTableAdapter.SumAmountByPayIdRevenueIdNoCredit(mFrom, mTo, 0, row.revenue_id, mOwnerId);
                                if (lValue != null)
                                {
                                    dtReport.Rows[lLastRow][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                }
                                columnName = Translate("lblcredit");
                                if (!dtReport.Columns.Contains(columnName))
                                {
                                    dtReport.Columns.Add(columnName, System.Type.GetType("System.Decimal"));
                                }
                                // The credit column is added for every group row and is never
                                // removed, even when empty.
                                lValue = memberPosTableAdapter.SumAmountByRevenueIdCredit(mFrom, mTo, row.revenue_id, mOwnerId);
                                if (lValue != null)
                                {
                                    dtReport.Rows[lLastRow][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                }
                                // Delete empty columns
                                lock(ConnectedUser.PayMethods)
                                {
                                    // This check runs after every group row, not once at the end.
                                    // A column that still sums to zero is dropped, and the next
                                    // row adds it back at the end of the column list. After the
                                    // last row, only pay method columns with a non-zero sum
                                    // remain.
                                    foreach (PayMethod lPM in ConnectedUser.PayMethods)
                                    {
                                        columnName = lPM.Description;
                                        if (dtReport.Columns.Contains(columnName))
                                        {
                                            // The test is on the sum, so values that cancel out
                                            // also remove the column. For example, 5 in one row
                                            // and -5 in another give 0.
                                            if (dtReport.AsEnumerable().Sum(x => x.IsNull(columnName) ? 0.0m : Convert.ToDecimal(x[columnName])) == 0)
                                            {
                                                dtReport.Columns.Remove(columnName);
                                            }
                                        }
                                    }
                                }
                                columnName = Translate("lblNoPaymethod");
                                if (dtReport.Columns.Contains(columnName))
                                {
                                    if (dtReport.AsEnumerable().Sum(x => x.IsNull(columnName) ? 0.0m : Convert.ToDecimal(x[columnName])) == 0)
                                    {
                                        dtReport.Columns.Remove(columnName);
                                    }
                                }
                            }
                        }
                    }
                    // Keeps each rate column's total for the footer rows. Dictionary.Add throws on
                    // a repeated key, so mVats must hold each rate text only once.
                    foreach (DataLayer.DLMember.STMEMBERPOSRow memberPosRow in mVats)
                    {
                        decimal vatVal = memberPosRow.vat;

                        columnName = vatVal + " %";
                        decimal col = dtReport.AsEnumerable().Sum(x => x.IsNull(columnName) ? 0.0m : Convert.ToDecimal(x[columnName]));
                        vatColumnSums.Add(columnName, col);
                    }
                    // At this point TotalSum covers only the group rows, because no footer rows
                    // exist yet.
                    decimal TotalSum = ConnectedUser.RoundMoney(dtReport.AsEnumerable().Sum(x => x.IsNull("total") ? 0.0m : Convert.ToDecimal(x["total"])));
                    using (DataLayer.DLMemberTableAdapters.STMEMBERCREDITTableAdapter adaptercredit = ConnectedUser.TableAdapters.MemberCreditTableAdapter)
                    {
                        lValue = adaptercredit.SumAmountCreditIn(mFrom, mTo, mOwnerId);
                        //Check if creditamount should be added to a specific revenue line
                        if (int.TryParse(GetParameterValue("pos_revenue_credit", 0), out int iCreditRevenue))
                        {
                            if (lValue != null)
                            {
                                var lCreditGroup = GetParameterValue("pos_revenue_credit", 0);
                                // The filter uses the raw parameter text. The parse above only
                                // ensures it is numeric.
                                DataRow lSelectRow = dtReport.Select("revenue_id=" + lCreditGroup).FirstOrDefault();
                                decimal lChangedAmount = 0;
                                if (lSelectRow != null)
                                {
                                    lChangedAmount = lSelectRow["total"] is DBNull ? 0.0m : Convert.ToDecimal(lSelectRow["total"]);
                                    lChangedAmount = lChangedAmount +  Convert.ToDecimal(lValue);
                                    lSelectRow["total"] = ConnectedUser.RoundMoney(Convert.ToDecimal(lChangedAmount));

                                    TotalSum += ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                }
                            }
                        }

                        int lRowTotal = 0;
                        int lRowVatTotal = 0;
                        int lRowExVatTotal = 0;
                        decimal lTotalSum = 0;
                        decimal lTotalSumVat = 0;
                        decimal lMonIn = 0;
                        decimal lMonOut = 0;
                        // With VAT, three bold footer rows are appended, and their indexes are
                        // kept so the per-rate cells can be filled next.
                        if (mWithVat)
                        {
                            dtReport.Rows.Add(0, Translate("lblExVat"), 0, 0, "BOLD");
                            lRowExVatTotal = dtReport.Rows.Count - 1;
                            dtReport.Rows.Add(0, Translate("lblVat"), 0, 0, "BOLD");
                            lRowVatTotal = dtReport.Rows.Count - 1;
                            dtReport.Rows.Add(0, Translate("lblTotal"), ConnectedUser.RoundMoney(TotalSum), 0, "BOLD");
                            lRowTotal = dtReport.Rows.Count - 1;
                            foreach (DataLayer.DLMember.STMEMBERPOSRow memberPosRow in mVats)
                            {
                                decimal vatVal = memberPosRow.vat;

                                columnName = vatVal + " %";
                                if (dtReport.Columns.Contains(columnName))
                                {
                                    // The ex-VAT value is the rate column total × 100 / (100 +
                                    // rate). For example, 121 at 21 gives 100, and 10.90 at 9
                                    // gives 10.
                                    dtReport.Rows[lRowExVatTotal][columnName] = ConnectedUser.RoundMoney(new decimal(100) * vatColumnSums[columnName] / (new decimal(100) + memberPosRow.vat));
                                    // VAT is taken as the difference from the rounded ex-VAT cell,
                                    // so ex-VAT plus VAT always equals the rounded column total.
                                    // For example, 121 − 100 gives 21.
                                    dtReport.Rows[lRowVatTotal][columnName] = ConnectedUser.RoundMoney(vatColumnSums[columnName] - Convert.ToDecimal(dtReport.Rows[lRowExVatTotal][columnName]));
                                    dtReport.Rows[lRowTotal][columnName] = ConnectedUser.RoundMoney(vatColumnSums[columnName]);
                                    lTotalSum = lTotalSum + ConnectedUser.RoundMoney(Convert.ToDecimal(dtReport.Rows[lRowExVatTotal][columnName]));
                                    lTotalSumVat = lTotalSumVat + ConnectedUser.RoundMoney(Convert.ToDecimal(dtReport.Rows[lRowVatTotal][columnName]));
                                }
                            }
                            // The totals of the footer rows are the sums of the rounded per-rate
                            // cells. The total row keeps TotalSum, which also holds any credit
                            // added to a group, so the two can differ.
                            dtReport.Rows[lRowExVatTotal]["total"] = ConnectedUser.RoundMoney(lTotalSum);
                            dtReport.Rows[lRowVatTotal]["total"] = ConnectedUser.RoundMoney(lTotalSumVat);
                        }
                        else
                        {
                            dtReport.Rows.Add(0, Translate("lblTotal"), ConnectedUser.RoundMoney(TotalSum), 0, "BOLD");
                            lRowTotal = dtReport.Rows.Count - 1;
                        }
                        // Both sums are added to TotalSum as returned. For example, total 500, in
                        // 50 and out -30 give a cash balance of 520. A null money in still gets a
                        // line showing 0.
                        if (mMoneyInOut)
                        {
                            lValue = adapterMoney.SumAmountIN(mFrom, mTo, mOwnerId);
                            if (lValue != null)
                            {
                                lMonIn = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                            }
                            dtReport.Rows.Add(0, Translate("lblMoneyIn"), lMonIn);
                            TotalSum += lMonIn;
                            lValue = adapterMoney.SumAmountOUT(mFrom, mTo, mOwnerId);
                            if (lValue != null)
                            {
                                lMonOut = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                            }
                            else
                            {
                                lMonOut = 0.0m;
                            }
                            dtReport.Rows.Add(0, Translate("lblMoneyOut"), ConnectedUser.RoundMoney(lMonOut));
                            TotalSum += lMonOut;
                            dtReport.Rows.Add(0, Translate("lblCashBalance"), ConnectedUser.RoundMoney(TotalSum), 0, "BOLD");
                            // An empty spacer row with LineType 1 separates the money flow block
                            // from whatever follows.
                            dtReport.Rows.Add(0, "", 0, 1, "");
                        }
                        if (mIsEqual && mStartEndBalanceCheck && mOwnerId > 0)
                        {                                                  
                            DataLayer.DLPos.STBALANCEDataTable lBalans = new DataLayer.DLPos.STBALANCEDataTable();
                            // Reads only the balance records whose start falls in the first day of
                            // the range, from mFrom to one day later, so a range of several days
                            // shows the first day's balances.
                            adapterBalance.FillByStartDate(lBalans, mFrom, mFrom.AddDays(1), 0, mOwnerId);
                            if (lBalans.Rows.Count > 0)
                            {
                                foreach (DataLayer.DLPos.STBALANCERow lRow in lBalans)
                                {
                                    if (!lRow.Isstart_amountNull())
                                    {
                                        dtReport.Rows.Add(0, Translate("lblstartbalance"),
                                            ConnectedUser.RoundMoney(lRow.start_amount), 0, "");
                                    }
                                    if (!lRow.Isend_amountNull())
                                    {
                                        dtReport.Rows.Add(0, Translate("lblendbalance"),
                                            ConnectedUser.RoundMoney(lRow.end_amount), 0, "");
                                        if (!lRow.Isstart_amountNull())
                                        {
                                            // The cash balance here is end minus start. For
                                            // example, start 300 and end 820 give 520. It is shown
                                            // only when both amounts are present.
                                            dtReport.Rows.Add(0, Translate("lblCashBalance"),
                                                ConnectedUser.RoundMoney(lRow.end_amount-lRow.start_amount), 0, "BOLD");
                                        }
                                    }
                                }
                                // The spacer row is added only when at least one balance record
                                // was found.
                                dtReport.Rows.Add(0, "", 0, 1, "");
                            }
                        }
                        dtReport.Columns["description"].Caption = Translate("LBLDESCRIPTION");
                        dtReport.Columns["total"].Caption = Translate("lblLineTotal");
                        return dtReport;
                    }
                }
            }
        }

        /// <summary>
        /// Same per-group layout as GetClubRevenueReportWithOutTotal, but with VAT columns and no
        /// pay method detail. With isVat true (the default), mVats is reloaded through GetVats and
        /// the field is replaced, which affects later calls on this instance. VAT columns and
        /// footer rows appear when either mWithVat or isVat is true.
        /// </summary>
        public DataTable RevenueGraphVatDetails(bool isVat = true)
        {
            string columnName = "";

            using DataTable dtReport = new DataTable();
            {
                dtReport.Columns.Add("revenue_id");
                dtReport.Columns.Add("description");
                dtReport.Columns.Add("total", System.Type.GetType("System.Decimal"));
                dtReport.Columns.Add("LineType", typeof(int));
                dtReport.Columns.Add("FontStyle", typeof(string));

                object lValue = null;
                Dictionary<string, decimal> vatColumnSums = new Dictionary<string, decimal>();
                using DataLayer.DLPosTableAdapters.STMONEYTableAdapter moneyTableAdapter = ConnectedUser.TableAdapters.PosMoneyTableAdapter;
                {
                    // Revenue total per revenue line
                    if (isVat)
                        using (DataLayer.DLMemberTableAdapters.STMEMBERPOSTableAdapter tableAdapter = ConnectedUser.TableAdapters.MemberPosTableAdapter)
                            mVats = (Drabezo.TorveNo.DataLayer.DLMember.STMEMBERPOSDataTable)tableAdapter.GetVats(mFrom, mTo, mOwnerId);
                        // This loop runs whether or not isVat is set, because the if above governs
                        // only the mVats reload.
                        foreach (DataLayer.DLPos.STREVENUEREPORTRow row in mData.Rows)
                        {
                            RevenueGroup lGroup = ConnectedUser.RevenueGroups.FindById(row.revenue_id);
                            if (lGroup != null)
                            {
                                dtReport.Rows.Add();
                                int lLastRow = dtReport.Rows.Count - 1;
                                dtReport.Rows[lLastRow]["revenue_id"] = lGroup.Id;
                                if (!row.IsdescriptionNull())
                                {
                                    dtReport.Rows[lLastRow]["description"] = lGroup.Description;
                                }
                                else
                                {
                                    dtReport.Rows[lLastRow]["description"] = DBNull.Value;
                                }
                                if (!row.IstotalNull())
                                {
                                    dtReport.Rows[lLastRow]["total"] = ConnectedUser.RoundMoney(row.total);
                                }
                                else
                                {
                                    dtReport.Rows[lLastRow]["total"] = DBNull.Value;
                                }
                                if (!row.Isrevenue_typeNull())
                                {
                                    dtReport.Rows[lLastRow]["LineType"] = lGroup.RevenueType;
                                }
                                else
                                {
                                    dtReport.Rows[lLastRow]["LineType"] = DBNull.Value;
                                }
                                if (mWithVat || isVat)
                                {
                                    foreach (DataLayer.DLMember.STMEMBERPOSRow memberPosRow in mVats)
                                    {
                                        decimal vatVal = memberPosRow.vat;
                                        columnName = vatVal + " %";
                                        if (!dtReport.Columns.Contains(columnName))
                                        {
                                            dtReport.Columns.Add(columnName, System.Type.GetType("System.Decimal"));
                                        }
                                    using DataLayer.DLMemberTableAdapters.STMEMBERPOSTableAdapter memberPosTableAdapter = TableAdapters.MemberPosTableAdapter;
                                    // The adapter for this query is taken and disposed once per
                                    // rate, inside the loop.
                                    lValue = memberPosTableAdapter.SumAmountByVATRevenueId(mFrom, mTo, memberPosRow.vat, lGroup.Id, mOwnerId, "1");
                                        if (lValue != null)
                                        {
                                            dtReport.Rows[lLastRow][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                        }
                                    }
                                }
                            }
                        }
                    // Column totals per rate for the footer rows. As in the other reports, a
                    // repeated rate text in mVats makes Add throw.
                    foreach (DataLayer.DLMember.STMEMBERPOSRow memberPosRow in mVats)
                    {
                        decimal vatVal = memberPosRow.vat;

                        columnName = vatVal + " %";
                        decimal col = dtReport.AsEnumerable().Sum(x => x.IsNull(columnName) ? 0.0m : Convert.ToDecimal(x[columnName]));
                        vatColumnSums.Add(columnName, col);
                    }
                    decimal TotalSum = ConnectedUser.RoundMoney(dtReport.AsEnumerable().Sum(x => x.IsNull("total") ? 0.0m : Convert.ToDecimal(x["total"])));
                    using (DataLayer.DLMemberTableAdapters.STMEMBERCREDITTableAdapter adaptercredit = ConnectedUser.TableAdapters.MemberCreditTableAdapter)
                    {
                        lValue = adaptercredit.SumAmountCreditIn(mFrom, mTo, mOwnerId);
                        //Check if creditamount should be added to a specific revenue line
                        if (int.TryParse(GetParameterValue("pos_revenue_credit", 0), out int iCreditRevenue))
                        {
                            if (lValue != null)
                            {
                                var lCreditGroup = GetParameterValue("pos_revenue_credit", 0);
                                DataRow lSelectRow = dtReport.Select("revenue_id=" + lCreditGroup).FirstOrDefault();
                                decimal lChangedAmount = 0;
                                if (lSelectRow != null)
                                {
                                    lChangedAmount = lSelectRow["total"] is DBNull ? 0.0m : Convert.ToDecimal(lSelectRow["total"]);
                                    lChangedAmount = lChangedAmount + Convert.ToDecimal(lValue);
                                    lSelectRow["total"] = ConnectedUser.RoundMoney(Convert.ToDecimal(lChangedAmount));

                                    TotalSum += ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                }
                            }
                        }

                    int lRowTotal = 0;
                        int lRowVatTotal = 0;
                        int lRowExVatTotal = 0;
                        decimal lTotalSum = 0;
                        decimal lTotalSumVat = 0;
                        decimal lMonIn = 0;
                        decimal lMonOut = 0;
                        // isVat alone is enough to produce the ex-VAT, VAT and total footer rows,
                        // even when the report was built without VAT.
                        if (mWithVat || isVat)
                        {
                            dtReport.Rows.Add(0, Translate("lblExVat"), 0, 0, "BOLD");
                            lRowExVatTotal = dtReport.Rows.Count - 1;
                            dtReport.Rows.Add(0, Translate("lblVat"), 0, 0, "BOLD");
                            lRowVatTotal = dtReport.Rows.Count - 1;
                            dtReport.Rows.Add(0, Translate("lblTotal"), ConnectedUser.RoundMoney(TotalSum), 0, "BOLD");
                            lRowTotal = dtReport.Rows.Count - 1;
                            foreach (DataLayer.DLMember.STMEMBERPOSRow memberPosRow in mVats)
                            {
                                decimal vatVal = memberPosRow.vat;

                                columnName = vatVal + " %";
                                if (dtReport.Columns.Contains(columnName))
                                {
                                    // Same split as in the other reports: for example, 242 at 21
                                    // gives ex-VAT 200 and VAT 42.
                                    dtReport.Rows[lRowExVatTotal][columnName] = ConnectedUser.RoundMoney(new decimal(100) * vatColumnSums[columnName] / (new decimal(100) + memberPosRow.vat));
                                    dtReport.Rows[lRowVatTotal][columnName] = ConnectedUser.RoundMoney(vatColumnSums[columnName] - Convert.ToDecimal(dtReport.Rows[lRowExVatTotal][columnName]));
                                    dtReport.Rows[lRowTotal][columnName] = ConnectedUser.RoundMoney(vatColumnSums[columnName]);
                                    lTotalSum = lTotalSum + ConnectedUser.RoundMoney(Convert.ToDecimal(dtReport.Rows[lRowExVatTotal][columnName]));
                                    lTotalSumVat = lTotalSumVat + ConnectedUser.RoundMoney(Convert.ToDecimal(dtReport.Rows[lRowVatTotal][columnName]));
                                }
                            }
                            dtReport.Rows[lRowExVatTotal]["total"] = ConnectedUser.RoundMoney(lTotalSum);
                            dtReport.Rows[lRowVatTotal]["total"] = ConnectedUser.RoundMoney(lTotalSumVat);
                        }
                        else
                        {
                            dtReport.Rows.Add(0, Translate("lblTotal"), ConnectedUser.RoundMoney(TotalSum), 0, "BOLD");
                            lRowTotal = dtReport.Rows.Count - 1;
                        }
                        // The money flow and balance blocks below repeat those of
                        // GetClubRevenueReportWithOutTotal, so both reports end the same way.
                        if (mMoneyInOut)
                        {
                            lValue = moneyTableAdapter.SumAmountIN(mFrom, mTo, mOwnerId);
                            if (lValue != null)
                            {
                                lMonIn = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                            }
                            dtReport.Rows.Add(0, Translate("lblMoneyIn"), lMonIn);
                            TotalSum += lMonIn;
                            lValue = moneyTableAdapter.SumAmountOUT(mFrom, mTo, mOwnerId);
                            if (lValue != null)
                            {
                                lMonOut = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                            }
                            else
                            {
                                lMonOut = 0.0m;
                            }
                            dtReport.Rows.Add(0, Translate("lblMoneyOut"), ConnectedUser.RoundMoney(lMonOut));
                            TotalSum += lMonOut;
                            dtReport.Rows.Add(0, Translate("lblCashBalance"), ConnectedUser.RoundMoney(TotalSum), 0, "BOLD");
                            dtReport.Rows.Add(0, "", 0, 1, "");
                        }
                        if (mIsEqual && mStartEndBalanceCheck && mOwnerId > 0)
                        {
                            DataLayer.DLPos.STBALANCEDataTable lBalans = new DataLayer.DLPos.STBALANCEDataTable();
                            using DataLayer.DLPosTableAdapters.STBALANCETableAdapter balanceTableAdapter = TableAdapters.BalanceTableAdapter;
                            balanceTableAdapter.FillByStartDate(lBalans, mFrom, mFrom.AddDays(1), 0, mOwnerId);
                            if (lBalans.Rows.Count > 0)
                            {
                                foreach (DataLayer.DLPos.STBALANCERow lRow in lBalans)
                                {
                                    if (!lRow.Isstart_amountNull())
                                    {
                                        dtReport.Rows.Add(0, Translate("lblstartbalance"),
                                            ConnectedUser.RoundMoney(lRow.start_amount), 0, "");
                                    }
                                    if (!lRow.Isend_amountNull())
                                    {
                                        dtReport.Rows.Add(0, Translate("lblendbalance"),
                                            ConnectedUser.RoundMoney(lRow.end_amount), 0, "");
                                        if (!lRow.Isstart_amountNull())
                                        {
                                            dtReport.Rows.Add(0, Translate("lblCashBalance"),
                                                ConnectedUser.RoundMoney(lRow.end_amount - lRow.start_amount), 0, "BOLD");
                                        }
                                    }
                                }
                                dtReport.Rows.Add(0, "", 0, 1, "");
                            }
                        }
                       
                        dtReport.Columns["description"].Caption = Translate("LBLDESCRIPTION");
                        dtReport.Columns["total"].Caption = Translate("lblLineTotal");
                        return dtReport;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the same figures as the DataTable reports into RevenueReportItemV1. It holds
        /// group totals, VAT per rate with ex-VAT, VAT and total entries, payment detail entries
        /// with negative ids for special lines, money flow and balances. Special PayMethodId
        /// values: -1 no pay method, -2 credit, -3 open credit, -5 the payment total.
        /// </summary>
        public async Task<RevenueReportItemV1> GetClubRevenueReportV1()
        {
            Dictionary<string, decimal> showVats = new Dictionary<string, decimal>();
            object lValue = null;
            object lPaymentTotal = null;
            decimal totalSum = 0.0m;

            RevenueReportItemV1 lItemV1 = new RevenueReportItemV1
            {
                RevenueGroups = new List<RevenueGroupModel>(),
                IncludeVat = new List<RevenueTotalVATModel>(),
                IncludePayments = new List<RevenuePaymentDetailModel>(),
                IncludeMoneyFlow = new List<RevenueMoneyInOutModel>(),
                IncludeBalances = new List<RevenueStartAndEndBalanceModel>()
            };
            decimal TotalSumDecimal = 0;
            // Starts at 0. It is replaced by each group's credit sum before use.
            decimal TotalSumCredit = TotalSumDecimal;

            using DataLayer.DLMemberTableAdapters.STMEMBERPOSTableAdapter memberPosTableAdapter = TableAdapters.MemberPosTableAdapter;
            using DataLayer.DLPosTableAdapters.STMONEYTableAdapter adapterMoney = ConnectedUser.TableAdapters.PosMoneyTableAdapter;
            using DataLayer.DLPosTableAdapters.STBALANCETableAdapter adapterBalance = TableAdapters.BalanceTableAdapter;

            foreach (DataLayer.DLPos.STREVENUEREPORTRow row in mData.Rows)
            {
                RevenueGroup lGroup = ConnectedUser.RevenueGroups.FindById(row.revenue_id);
                if (lGroup != null)
                {
                    // A null description becomes an empty string, and a null total stays null, so
                    // the sum further down treats it as 0.
                    RevenueGroupModel newRevenue = new RevenueGroupModel
                    {
                        RevenueId = lGroup.Id,
                        Description = !row.IsdescriptionNull() ? lGroup.Description : string.Empty,
                        Total = !row.IstotalNull() ? ConnectedUser.RoundMoney(row.total) : null
                    };

                    lItemV1.RevenueGroups.Add(newRevenue);

                    //Get VATS
                    if (mWithVat)
                    {
                        foreach (DataLayer.DLMember.STMEMBERPOSRow memberPosRow in mVats)
                        {
                            decimal vatVal = memberPosRow.vat;
                            // columnName and parcentage produce the same text. This matters
                            // because showVats is keyed by Parcentage, and the footer loop looks
                            // it up by columnName.
                            string columnName = vatVal + " %";
                            string parcentage = string.Format("{0} %", memberPosRow.vat);
                            lValue = memberPosTableAdapter.SumAmountByVATRevenueId(mFrom, mTo, memberPosRow.vat, lGroup.Id, mOwnerId, "1");

                            // A null sum keeps TotalVat null. The grouping later sums with nulls
                            // skipped.
                            decimal? totalVat = lValue != null ? ConnectedUser.RoundMoney(Convert.ToDecimal(lValue)) : null;
                            lItemV1.IncludeVat.Add(new RevenueTotalVATModel { Parcentage = parcentage, TotalVat = totalVat });
                            // VatColumns is keyed only by rate, so each group overwrites the entry
                            // and the value left after the loop is the last group's.
                            // Convert.ToDecimal turns null into 0.
                            lItemV1.VatColumns[columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                        }
                    }
                    

                    //GetPayments
                    if (mWithDetails)
                    {
                        // IncludePayments builds up across all groups. The no-pay-method and
                        // credit entries are therefore added once, for the first group that has a
                        // value. Later groups add their amounts to that entry.
                        List<string> detailsDescriptions = lItemV1.IncludePayments
                            .Where(x => !string.IsNullOrWhiteSpace(x.Description))
                            .Select(x => x.Description.Trim())
                            .ToList();

                        // Pay id 0 gives the amount for this group that has no pay method, with
                        // credit left out.
                        lValue = memberPosTableAdapter.SumAmountByPayIdRevenueIdNoCredit(mFrom, mTo, 0, lGroup.Id, mOwnerId);

                        if (lValue != null)
                        {
                            TotalSumDecimal = Convert.ToDecimal(lValue);
                            string label = Translate("lblNoPaymethod");
                            // The first group with a value creates the -1 entry, and later groups
                            // find it by its trimmed description, ignoring case. For example, 20
                            // in group A and 15 in group B give one entry of 35.
                            if (!detailsDescriptions.Any() || !detailsDescriptions.Contains(label, StringComparer.OrdinalIgnoreCase))
                            {
                                lItemV1.IncludePayments.Add(
                                    new RevenuePaymentDetailModel
                                    {
                                        PayMethodId = -1,
                                        Description = Translate("lblNoPaymethod"),
                                        Total = ConnectedUser.RoundMoney(TotalSumDecimal),
                                        ImageHash = ""
                                    });
                            }
                            else
                            {
                                RevenuePaymentDetailModel lExisting = lItemV1.IncludePayments.First(x => string.Equals(x.Description?.Trim(), label, StringComparison.OrdinalIgnoreCase));
                                lExisting.Total = ConnectedUser.RoundMoney(Convert.ToDecimal(lExisting.Total) + TotalSumDecimal);
                            }
                        }

                        // Credit per group is gathered the same way into a -2 entry.
                        lValue = memberPosTableAdapter.SumAmountByRevenueIdCredit(mFrom, mTo, lGroup.Id, mOwnerId);
                        if (lValue != null)
                        {
                            TotalSumCredit = Convert.ToDecimal(lValue);
                            string label = Translate("lblcredit");
                            if (!detailsDescriptions.Any() || !detailsDescriptions.Contains(label, StringComparer.OrdinalIgnoreCase))
                            {
                                lItemV1.IncludePayments.Add(
                                     new RevenuePaymentDetailModel
                                     {
                                         PayMethodId = -2,
                                         Description = Translate("lblcredit"),
                                         Total = ConnectedUser.RoundMoney(TotalSumCredit),
                                         ImageHash = ""
                                     });
                            }
                            else
                            {
                                RevenuePaymentDetailModel lExisting = lItemV1.IncludePayments.First(x => string.Equals(x.Description?.Trim(), label, StringComparison.OrdinalIgnoreCase));
                                lExisting.Total = ConnectedUser.RoundMoney(Convert.ToDecimal(lExisting.Total) + TotalSumCredit);
                            }
                        }
                    }
                }
            }

            if (mWithVat)
            {
                // Merges the per-group VAT entries into one entry per rate. For example, 121 in
                // group A and 242 in group B at "21 %" become 363. A rate whose entries are all
                // null sums to 0.
                List<RevenueTotalVATModel> groupedVats = lItemV1.IncludeVat
             .GroupBy(v => v.Parcentage)
             .Select(g => new RevenueTotalVATModel
             {
                 Parcentage = g.Key,
                 TotalVat = g.Sum(x => x.TotalVat)
             })
             .ToList();

                lItemV1.IncludeVat = groupedVats;

                // After grouping, each Parcentage is unique, so ToDictionary cannot meet a
                // repeated key.
                showVats = groupedVats.ToDictionary(x => x.Parcentage, x => Convert.ToDecimal(x.TotalVat));
            }


            if (mWithDetails)
            {

                // At this point the list holds only the -1 and -2 entries. A pay method whose
                // description matches either label is skipped below.
                List<string> detailsDescriptions = lItemV1.IncludePayments
                 .Where(x => !string.IsNullOrWhiteSpace(x.Description))
                 .Select(x => x.Description.Trim())
                 .ToList();

                lock(ConnectedUser.PayMethods)
                {
                    foreach (PayMethod lPM in ConnectedUser.PayMethods)
                    {
                        if (!detailsDescriptions.Any() || !detailsDescriptions.Contains(lPM.Description, StringComparer.OrdinalIgnoreCase))
                        {
                            // Each pay method gets one period-wide sum, and methods that sum to
                            // zero get no entry.
                            lPaymentTotal = memberPosTableAdapter.SumAmountByPayId(mFrom, mTo, lPM.Id, mOwnerId);
                            decimal lPayTotal = lPaymentTotal != null ? ConnectedUser.RoundMoney(Convert.ToDecimal(lPaymentTotal)) : decimal.Zero;

                            if (lPayTotal != decimal.Zero)
                            {
                                // Only revenue pay methods add to totalSum. Others are listed with
                                // a "*". For example, revenue cash 300 and non-revenue vouchers 50
                                // add 300.
                                if (lPM.IsRevenue)
                                {
                                    totalSum += lPayTotal;
                                }

                                lItemV1.IncludePayments.Add(
                                    new RevenuePaymentDetailModel
                                    {
                                        PayMethodId = lPM.Id,
                                        Description = lPM.IsRevenue ? lPM.Description : lPM.Description + "*",
                                        Total = lPayTotal,
                                        ImageHash = lPM.HasImage ? lPM.ImageHash : ""
                                    });
                            }
                        }
                    }
                }

                // Credit paid in the period gets a second -2 entry, added to totalSum only when
                // mShowCredit is "1". totalSum does not include the -1 no-pay-method amount.
                lPaymentTotal = memberPosTableAdapter.SumAmountPaidWithCredit(mFrom, mTo, mOwnerId);
                if (lPaymentTotal != null)
                {
                    decimal TotalSumValue = Convert.ToDecimal(lPaymentTotal);
                    if (mShowCredit == "1")
                    {
                        totalSum += TotalSumValue;
                    }
                    lItemV1.IncludePayments.Add(
                        new RevenuePaymentDetailModel
                        {
                            PayMethodId = -2,
                            Description = ((mShowCredit == "1") ? Translate("lblPaidWithCredit") : Translate("lblPaidWithCredit") + "*"),
                            Total = ConnectedUser.RoundMoney(TotalSumValue),
                            ImageHash = ""
                        });
                }

                // Open credit is a current balance, not a period sum, so it is listed but not
                // added into totalSum.
                lPaymentTotal = ConnectedUser.TableAdapters.MemberTableAdapter.SumAllCredit(mOwnerId);
                if (lPaymentTotal != null)
                {
                    decimal TotalSumValue = Convert.ToDecimal(lPaymentTotal);

                    lItemV1.IncludePayments.Add(
                        new RevenuePaymentDetailModel
                        {
                            PayMethodId = -3,
                            Description = SnapshotLabel("lblallopencredit"),
                            Total = ConnectedUser.RoundMoney(TotalSumValue),
                            ImageHash = ""
                        });
                }

                // Closing payment entry, flagged with HasTotal and without ImageHash.
                lItemV1.IncludePayments.Add(
                         new RevenuePaymentDetailModel
                         {
                             PayMethodId = -5,
                             Description = Translate("lblTotal"),
                             Total = ConnectedUser.RoundMoney(totalSum),
                             HasTotal = true
                         });
            }

            // The total over all groups, with null totals read as 0, taken before any credit is
            // added to a group.
            decimal TotalSum = ConnectedUser.RoundMoney(lItemV1.RevenueGroups.Sum(x => x.Total ?? 0.0m));

            lValue = ConnectedUser.TableAdapters.MemberCreditTableAdapter.SumAmountCreditIn(mFrom, mTo, mOwnerId);
            //Check if creditamount should be added to a specific revenue line
            if (int.TryParse(GetParameterValue("pos_revenue_credit", 0), out int iCreditRevenue))
            {
                if (lValue != null)
                {
                    var lCreditGroup = GetParameterValue("pos_revenue_credit", 0);
                    decimal lChangedAmount = 0;

                    RevenueGroupModel revenueModel = lItemV1.RevenueGroups.FirstOrDefault(g => g.RevenueId == Convert.ToInt32(lCreditGroup));
                    if (revenueModel != null)
                    {
                        lChangedAmount = revenueModel.Total ?? 0.0m;
                        lChangedAmount += lValue != null ? Convert.ToDecimal(lValue) : decimal.Zero;
                        revenueModel.Total = ConnectedUser.RoundMoney(lChangedAmount);

                        TotalSum += ConnectedUser.RoundMoney(lValue != null ? Convert.ToDecimal(lValue) : decimal.Zero);
                    }

                }
            }

            decimal lTotalSum = 0;
            decimal lTotalSumVat = 0;
            decimal lTotalSumInclVat = 0;
            // With VAT, three summary entries are built: ex-VAT, VAT and total. Each is added only
            // when at least one rate gave a non-zero value for it, so for example all-zero-rate
            // sales add no VAT entry.
            if (mWithVat)
            {
                // Create Total Row
                lTotalSum = 0;
                lTotalSumVat = 0;
                RevenueTotalVATModel revenueTotalExVat = new RevenueTotalVATModel { Label = Translate("lblExVat") };
                RevenueTotalVATModel revenueTotalVat = new RevenueTotalVATModel { Label = Translate("lblVat") };

                RevenueTotalVATModel revenueTotal = new RevenueTotalVATModel { Label = Translate("lblTotal") };

                foreach (DataLayer.DLMember.STMEMBERPOSRow memberPosRow in mVats)
                {
                    decimal vatVal = memberPosRow.vat;
                    string columnName = vatVal + " %";

                    if (showVats.ContainsKey(columnName))
                    {
                        // For a rate of 0, ex-VAT equals the amount and VAT is 0. Otherwise 121 at
                        // 21 gives ex-VAT 100 and VAT 21.
                        decimal vatAmount = showVats[columnName];
                        decimal vatRate = memberPosRow.vat;

                        // ExVat Calc 
                        decimal exVatAmount = vatRate == 0  ? vatAmount 
                                              : ConnectedUser.RoundMoney(new decimal(100) * vatAmount / (new decimal(100) + vatRate));

                        // VAT Calc 
                        decimal vatComputed = vatAmount - exVatAmount;

                        // Add to collections
                        revenueTotalExVat.VatColumns[columnName] = exVatAmount;
                        revenueTotalVat.VatColumns[columnName] = vatComputed; 
                        revenueTotal.VatColumns[columnName] = ConnectedUser.RoundMoney(vatAmount);

                        // The entry totals sum the per-rate values: rounded ex-VAT, VAT as the
                        // difference, and the unrounded rate totals.
                        lTotalSum = lTotalSum + exVatAmount;
                        lTotalSumVat = lTotalSumVat + vatComputed;
                        lTotalSumInclVat += vatAmount;

                        if (exVatAmount != 0)
                        {
                            revenueTotalExVat.HasExVat = true; 
                        }

                        if (vatComputed != 0)
                        {
                            revenueTotalVat.HasVat = true; 
                        }
                        if (vatAmount != 0)
                        {
                            revenueTotal.HasTotal = true;
                        }
                    }
                }

                revenueTotalExVat.Total = ConnectedUser.RoundMoney(lTotalSum);
                revenueTotalVat.Total = ConnectedUser.RoundMoney(lTotalSumVat);
                revenueTotal.Total = ConnectedUser.RoundMoney(lTotalSumInclVat);

                if(revenueTotalExVat.HasExVat)
                {
                    lItemV1.IncludeVat.Add(revenueTotalExVat);
                }

                if (revenueTotalVat.HasVat)
                { 
                    lItemV1.IncludeVat.Add(revenueTotalVat);
                }

                if (revenueTotal.HasTotal)
                {
                    lItemV1.IncludeVat.Add(revenueTotal);
                }

            }
            else
            {
                // Without VAT, the total becomes an extra RevenueGroupModel with no RevenueId set,
                // appended after the real groups.
                lItemV1.RevenueGroups.Add(
                        new RevenueGroupModel
                        {
                            Description = Translate("lblTotal"),
                            Total = ConnectedUser.RoundMoney(TotalSum)
                        });
            }


            // Both sums are read up front. A null money in gives an entry with no Amount set,
            // while a null money out gives 0. No cash balance is worked out here.
            if (mMoneyInOut)
            {
                lValue = adapterMoney.SumAmountIN(mFrom, mTo, mOwnerId);
                object lValue2 = adapterMoney.SumAmountOUT(mFrom, mTo, mOwnerId);

                if (lValue != null)
                {
                    lItemV1.IncludeMoneyFlow.Add(new RevenueMoneyInOutModel
                    {
                        Description = Translate("lblMoneyIn"),
                        Amount = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue)),
                        HasMoneyIn = true
                    });
                }
                else
                {
                    lItemV1.IncludeMoneyFlow.Add(new RevenueMoneyInOutModel
                    {
                        Description = Translate("lblMoneyIn"),
                        HasMoneyIn = true
                    });

                }

                if (lValue2 != null)
                {
                    lItemV1.IncludeMoneyFlow.Add(new RevenueMoneyInOutModel
                    {
                        Description = Translate("lblMoneyOut"),
                        Amount = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue2)),
                        HasMoneyOut = true
                    });
                }
                else
                {
                    lItemV1.IncludeMoneyFlow.Add(new RevenueMoneyInOutModel
                    {
                        Description = Translate("lblMoneyOut"),
                        Amount = 0.0m,
                        HasMoneyOut = true
                    });
                }
            }
           
            // One start and one end entry are added per balance record found on the first day of
            // the range. A null amount becomes 0, and with no records the two entries are added
            // with 0.
            if (mIsEqual && mStartEndBalanceCheck && mOwnerId > 0)
            {
                DataLayer.DLPos.STBALANCEDataTable lBalans = new DataLayer.DLPos.STBALANCEDataTable();
                adapterBalance.FillByStartDate(lBalans, mFrom, mFrom.AddDays(1), 0, mOwnerId);

                if (lBalans.Rows.Count > 0)
                {
                    foreach (DataLayer.DLPos.STBALANCERow lRow in lBalans)
                    {
                        if (!lRow.Isstart_amountNull())
                        {
                            lItemV1.IncludeBalances.Add(new RevenueStartAndEndBalanceModel()
                            {
                                Description = Translate("lblstartbalance"),
                                Amount = ConnectedUser.RoundMoney(lRow.start_amount)
                            });
                        }
                        else
                        {
                            lItemV1.IncludeBalances.Add(new RevenueStartAndEndBalanceModel()
                            {
                                Description = Translate("lblstartbalance"),
                                Amount = 0.0m
                            });
                        }

                        if (!lRow.Isend_amountNull())
                        {
                            lItemV1.IncludeBalances.Add(new RevenueStartAndEndBalanceModel()
                            {
                                Description = Translate("lblendbalance"),
                                Amount = ConnectedUser.RoundMoney(lRow.end_amount)
                            });
                        }
                        else
                        {
                            lItemV1.IncludeBalances.Add(new RevenueStartAndEndBalanceModel()
                            {
                                Description = Translate("lblendbalance"),
                                Amount = 0.0m
                            });
                        }
                    }
                }
                else
                {
                    lItemV1.IncludeBalances.Add(new RevenueStartAndEndBalanceModel()
                    {
                        Description = Translate("lblstartbalance"),
                        Amount = 0.0m
                    });
                    lItemV1.IncludeBalances.Add(new RevenueStartAndEndBalanceModel()
                    {
                        Description = Translate("lblendbalance"),
                        Amount = 0.0m
                    });

                }
            }
            return lItemV1;
        }

        /// <summary>
        /// Appends the translated current-snapshot marker in parentheses. It is used for figures
        /// that are current balances rather than sums over the period, such as open credit and open
        /// coupons.
        /// </summary>
        private string SnapshotLabel(string aKey)
        {
            return Translate(aKey) + " (" + Translate("lblCurrentSnapshot") + ")";
        }

        /// <summary>
        /// The fullest per-group table. It has group rows with optional ex-VAT, VAT rate, invoiced
        /// split and pay method columns, then VAT or plain total rows, money flow and balances,
        /// then total lines per pay method, no pay method, credit and a bold pay total. With
        /// details it adds credit, coupon and snapshot lines and removes empty pay columns.
        /// Per-group and per-pay breakdowns come from one ReadGroupedSums batch instead of one
        /// query per cell.
        /// </summary>
        public DataTable GetClubRevenueReportTotal
        {
            get
            {
                string columnName = "";
                using DataTable dtReport = new DataTable();
                dtReport.Columns.Add("revenue_id");
                dtReport.Columns.Add("description");
                dtReport.Columns.Add("total", System.Type.GetType("System.Decimal"));
                dtReport.Columns.Add("LineType", typeof(int));
                dtReport.Columns.Add("FontStyle", typeof(string));

                object lValue = null;
                Dictionary<string, decimal> vatColumnSums = new Dictionary<string, decimal>();
                using DataLayer.DLMemberTableAdapters.STMEMBERPOSTableAdapter adapter = TableAdapters.MemberPosTableAdapter;
                using DataLayer.DLMemberTableAdapters.STMEMBERCREDITTableAdapter adaptercredit = ConnectedUser.TableAdapters.MemberCreditTableAdapter;
                using DataLayer.DLPosTableAdapters.STMONEYTableAdapter adapterMoney = ConnectedUser.TableAdapters.PosMoneyTableAdapter;
                // The ex-VAT column needs both mWithVat and mWithExVatColumn. It is worked out
                // once so every later check agrees.
                bool lExVatColumn = mWithVat && mWithExVatColumn;
                // Arguments in order: pay per group when details are on, VAT per group when VAT is
                // on, ex-VAT per group when the ex-VAT column is on, and ex-VAT per pay method
                // when VAT is on. PayTotal is always read.
                GroupedSums lSums = ReadGroupedSums(mWithDetails, mWithVat, lExVatColumn, mWithVat);
                // Each Lazy runs its query at most once, on the first .Value. Sums read in several
                // places, or not at all in some modes, therefore cost at most one query.
                Lazy<object> lNoPayIdNoCredit = new Lazy<object>(() => adapter.SumAmountNoPayIdNoCredit(mFrom, mTo, mOwnerId));
                Lazy<object> lPaidWithCredit = new Lazy<object>(() => adapter.SumAmountPaidWithCredit(mFrom, mTo, mOwnerId));
                Lazy<object> lExVatCredit = new Lazy<object>(() => adapter.SumExVatCredit(mFrom, mTo, mOwnerId));
                Lazy<object> lCreditIn = new Lazy<object>(() => adaptercredit.SumAmountCreditIn(mFrom, mTo, mOwnerId));

                // Fills the ex-VAT column of the last added row
                void SetExVat(object aValue)
                {
                    // Always writes to the row added last. Callers must call it straight after
                    // adding the row the value belongs to. It does nothing when the ex-VAT column
                    // is off or was never added because no group row is shown, the value is null
                    // or DBNull, or the table is still empty.
                    if (lExVatColumn && dtReport.Columns.Contains(ExVatColumn) && aValue != null && !(aValue is DBNull) && dtReport.Rows.Count > 0)
                    {
                        dtReport.Rows[dtReport.Rows.Count - 1][ExVatColumn] = ConnectedUser.RoundMoney(Convert.ToDecimal(aValue));
                    }
                }

                // True when every row is null or zero. Unlike the sum test in
                // GetClubRevenueReportWithOutTotal, values 5 and -5 keep the column here.
                bool IsEmptyColumn(string aColumn)
                {
                    return dtReport.AsEnumerable().All(x => x.IsNull(aColumn) || Convert.ToDecimal(x[aColumn]) == 0);
                }

                // Revenue total per revenue line
                foreach (DataLayer.DLPos.STREVENUEREPORTRow row in mData.Rows)
                {
                    RevenueGroup lGroup = ConnectedUser.RevenueGroups.FindById(row.revenue_id);
                    if (lGroup != null)
                    {
                        // The ex-VAT column is added just before the first group row. With no
                        // configured group rows it never exists, and SetExVat then does nothing.
                        if (lExVatColumn && !dtReport.Columns.Contains(ExVatColumn))
                        {
                            dtReport.Columns.Add(new DataColumn(ExVatColumn, typeof(decimal)) { Caption = Translate("lblExVat") });
                        }
                        dtReport.Rows.Add();
                        int lLastRow = dtReport.Rows.Count - 1;
                        dtReport.Rows[lLastRow]["revenue_id"] = lGroup.Id;
                        if (!row.IsdescriptionNull())
                        {
                            dtReport.Rows[lLastRow]["description"] = lGroup.Description;
                        }
                        else
                        {
                            dtReport.Rows[lLastRow]["description"] = DBNull.Value;
                        }
                        if (!row.IstotalNull())
                        {
                            dtReport.Rows[lLastRow]["total"] = ConnectedUser.RoundMoney(row.total);
                        }
                        else
                        {
                            dtReport.Rows[lLastRow]["total"] = DBNull.Value;
                        }
                        if (!row.Isrevenue_typeNull())
                        {
                            dtReport.Rows[lLastRow]["LineType"] = lGroup.RevenueType;
                        }
                        else
                        {
                            dtReport.Rows[lLastRow]["LineType"] = DBNull.Value;
                        }
                        if (lExVatColumn)
                        {
                            // Called straight after the group row is added, as SetExVat requires.
                            // A group missing from ExVatPerGroup leaves the cell DBNull.
                            SetExVat(GroupedSums.Find(lSums.ExVatPerGroup, lGroup.Id));
                        }
                        if (mWithVat)
                        {
                            foreach (DataLayer.DLMember.STMEMBERPOSRow memberPosRow in mVats)
                            {
                                decimal vatVal = memberPosRow.vat;

                                columnName = vatVal + " %";
                                if (!dtReport.Columns.Contains(columnName))
                                {
                                    dtReport.Columns.Add(columnName, System.Type.GetType("System.Decimal"));
                                }
                                // The tuple key pairs the group id with the rate. Decimal keys
                                // compare by value, so 21 and 21.00 find the same entry.
                                lValue = GroupedSums.Find(lSums.VatPerGroup, (lGroup.Id, memberPosRow.vat));
                                if (lValue != null)
                                {
                                    dtReport.Rows[lLastRow][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                }
                            }
                        }
                        // The two split columns are added once, with captions from SplitCaption.
                        // For example, a group total of 200 with 80 invoiced shows 80 and 120. A
                        // group where both are zero leaves both cells DBNull.
                        if (mWithInvoiced)
                        {
                            AddSplitColumn(dtReport, InvoicedColumn, "lblinvoiced", "Factuur");
                            AddSplitColumn(dtReport, NotInvoicedColumn, "lblnotinvoiced", "Kas");
                            decimal lInvoiced = InvoicedFor(lGroup.Id);
                            // This is the loaded row's total, read before credit is added to the
                            // pos_revenue_credit group below.
                            decimal lGroupTotal = row.IstotalNull() ? 0.0m : row.total;
                            if (lGroupTotal != 0 || lInvoiced != 0)
                            {
                                dtReport.Rows[lLastRow][InvoicedColumn] = ConnectedUser.RoundMoney(lInvoiced);
                                dtReport.Rows[lLastRow][NotInvoicedColumn] = ConnectedUser.RoundMoney(lGroupTotal - lInvoiced);
                            }
                        }
                        // Pay method or Credit per revenue line
                        if (mWithDetails)
                        {
                            lock (ConnectedUser.PayMethods)
                            {
                                foreach (PayMethod lPM in ConnectedUser.PayMethods)
                                {
                                    columnName = lPM.Description;
                                    if (!dtReport.Columns.Contains(columnName))
                                    {
                                        dtReport.Columns.Add(columnName, System.Type.GetType("System.Decimal"));
                                    }
                                    // Key (revenue_id, pay id). The ReadGroupedSums statement
                                    // excludes credit rows, so credit shows only in its own
                                    // column.
                                    object lPayValue = GroupedSums.Find(lSums.PayPerGroup, (row.revenue_id, lPM.Id));
                                    if (lPayValue != null)
                                    {
                                        dtReport.Rows[lLastRow][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(lPayValue));
                                    }
                                }
                            }
                            columnName = Translate("lblNoPaymethod");
                            if (!dtReport.Columns.Contains(columnName))
                            {
                                dtReport.Columns.Add(columnName, System.Type.GetType("System.Decimal"));
                            }
                            // Key 0 holds amounts with a NULL pay_id, because the statement maps
                            // NULL to 0 with ISNULL.
                            lValue = GroupedSums.Find(lSums.PayPerGroup, (row.revenue_id, 0));
                            if (lValue != null)
                            {
                                dtReport.Rows[lLastRow][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                            }
                            columnName = Translate("lblcredit");
                            if (!dtReport.Columns.Contains(columnName))
                            {
                                dtReport.Columns.Add(columnName, System.Type.GetType("System.Decimal"));
                            }
                            lValue = GroupedSums.Find(lSums.CreditPerGroup, row.revenue_id);
                            if (lValue != null)
                            {
                                dtReport.Rows[lLastRow][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                            }
                        }
                    }
                }
                foreach (DataLayer.DLMember.STMEMBERPOSRow memberPosRow in mVats)
                {
                    decimal vatVal = memberPosRow.vat;

                    columnName = vatVal + " %";
                    // Column totals per rate for the footer rows. A repeated rate text in mVats
                    // makes Add throw.
                    decimal col = dtReport.AsEnumerable().Sum(x => x.IsNull(columnName) ? 0.0m : Convert.ToDecimal(x[columnName]));
                    vatColumnSums.Add(columnName, col);
                }
                decimal TotalSum = ConnectedUser.RoundMoney(dtReport.AsEnumerable().Sum(x => x.IsNull("total") ? 0.0m : Convert.ToDecimal(x["total"])));
                lValue = lCreditIn.Value;
                //Check if creditamount should be added to a specific revenue line
                if (int.TryParse(GetParameterValue("pos_revenue_credit", 0), out int iCreditRevenue))
                {
                    if (lValue != null)
                    {
                        var lCreditGroup = GetParameterValue("pos_revenue_credit", 0);
                        DataRow lSelectRow = dtReport.Select("revenue_id=" + lCreditGroup).FirstOrDefault();
                        decimal lChangedAmount = 0;
                        if (lSelectRow != null)
                        {
                            lChangedAmount = lSelectRow["total"] is DBNull ? 0.0m : Convert.ToDecimal(lSelectRow["total"]);
                            lChangedAmount = lChangedAmount + Convert.ToDecimal(lValue);
                            lSelectRow["total"] = ConnectedUser.RoundMoney(Convert.ToDecimal(lChangedAmount));

                            TotalSum += ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                        }
                    }
                }

                int lRowTotal = 0;
                int lRowVatTotal = 0;
                int lRowExVatTotal = 0;
                decimal lTotalSum = 0;
                decimal lTotalSumVat = 0;
                decimal lMonIn = 0;
                decimal lMonOut = 0;
                // The footer rows are built as in the other reports. The recorded indexes are used
                // further down to write totals per pay method into these rows.
                if (mWithVat)
                {
                    dtReport.Rows.Add(0, Translate("lblExVat"), 0, 0, "BOLD");
                    lRowExVatTotal = dtReport.Rows.Count - 1;
                    dtReport.Rows.Add(0, Translate("lblVat"), 0, 0, "BOLD");
                    lRowVatTotal = dtReport.Rows.Count - 1;
                    dtReport.Rows.Add(0, Translate("lblTotal"), ConnectedUser.RoundMoney(TotalSum), 0, "BOLD");
                    lRowTotal = dtReport.Rows.Count - 1;
                    foreach (DataLayer.DLMember.STMEMBERPOSRow memberPosRow in mVats)
                    {
                        decimal vatVal = memberPosRow.vat;

                        columnName = vatVal + " %";
                        if (dtReport.Columns.Contains(columnName))
                        {
                            // For example, a 21 % column summing 363 gives ex-VAT 300, VAT 63 and
                            // total 363.
                            dtReport.Rows[lRowExVatTotal][columnName] = ConnectedUser.RoundMoney(new decimal(100) * vatColumnSums[columnName] / (new decimal(100) + memberPosRow.vat));
                            dtReport.Rows[lRowVatTotal][columnName] = ConnectedUser.RoundMoney(vatColumnSums[columnName] - Convert.ToDecimal(dtReport.Rows[lRowExVatTotal][columnName]));
                            dtReport.Rows[lRowTotal][columnName] = ConnectedUser.RoundMoney(vatColumnSums[columnName]);
                            lTotalSum = lTotalSum + ConnectedUser.RoundMoney(Convert.ToDecimal(dtReport.Rows[lRowExVatTotal][columnName]));
                            lTotalSumVat = lTotalSumVat + ConnectedUser.RoundMoney(Convert.ToDecimal(dtReport.Rows[lRowVatTotal][columnName]));
                        }
                    }
                    dtReport.Rows[lRowExVatTotal]["total"] = ConnectedUser.RoundMoney(lTotalSum);
                    dtReport.Rows[lRowVatTotal]["total"] = ConnectedUser.RoundMoney(lTotalSumVat);
                }
                else
                {
                    dtReport.Rows.Add(0, Translate("lblTotal"), ConnectedUser.RoundMoney(TotalSum), 0, "BOLD");
                    lRowTotal = dtReport.Rows.Count - 1;
                }
                // lRowTotal above 0 means at least one row comes before the total row. Every row
                // above it is summed, including the ex-VAT and VAT footer rows, whose split cells
                // are DBNull and add nothing.
                if (mWithInvoiced && dtReport.Columns.Contains(InvoicedColumn) && lRowTotal > 0)
                {
                    decimal lSumInv = 0;
                    decimal lSumNotInv = 0;
                    for (int lRow = 0; lRow < lRowTotal; lRow++)
                    {
                        if (!(dtReport.Rows[lRow][InvoicedColumn] is DBNull))
                        {
                            lSumInv += Convert.ToDecimal(dtReport.Rows[lRow][InvoicedColumn]);
                        }
                        if (!(dtReport.Rows[lRow][NotInvoicedColumn] is DBNull))
                        {
                            lSumNotInv += Convert.ToDecimal(dtReport.Rows[lRow][NotInvoicedColumn]);
                        }
                    }
                    dtReport.Rows[lRowTotal][InvoicedColumn] = ConnectedUser.RoundMoney(lSumInv);
                    dtReport.Rows[lRowTotal][NotInvoicedColumn] = ConnectedUser.RoundMoney(lSumNotInv);
                }
                if (mMoneyInOut)
                {
                    lValue = adapterMoney.SumAmountIN(mFrom, mTo, mOwnerId);
                    if (lValue != null)
                    {
                        lMonIn = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                    }
                    dtReport.Rows.Add(0, Translate("lblMoneyIn"), lMonIn);
                    TotalSum += lMonIn;
                    lValue = adapterMoney.SumAmountOUT(mFrom, mTo, mOwnerId);
                    if (lValue != null)
                    {
                        lMonOut = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                    }
                    else
                    {
                        lMonOut = 0.0m;
                    }
                    dtReport.Rows.Add(0, Translate("lblMoneyOut"), ConnectedUser.RoundMoney(lMonOut));
                    TotalSum += lMonOut;
                    dtReport.Rows.Add(0, Translate("lblCashBalance"), ConnectedUser.RoundMoney(TotalSum), 0, "BOLD");
                    dtReport.Rows.Add(0, "", 0, 1, "");
                }
                if (mIsEqual && mStartEndBalanceCheck && mOwnerId > 0)
                {
                    DataLayer.DLPos.STBALANCEDataTable lBalans = new DataLayer.DLPos.STBALANCEDataTable();
                    using DataLayer.DLPosTableAdapters.STBALANCETableAdapter balanceTableAdapter = ConnectedUser.TableAdapters.BalanceTableAdapter;
                    balanceTableAdapter.FillByStartDate(lBalans, mFrom, mFrom.AddDays(1), 0, mOwnerId);
                    if (lBalans.Rows.Count > 0)
                    {
                        foreach (DataLayer.DLPos.STBALANCERow lRow in lBalans)
                        {
                            if (!lRow.Isstart_amountNull())
                            {
                                dtReport.Rows.Add(0, Translate("lblstartbalance"),
                                    ConnectedUser.RoundMoney(lRow.start_amount), 0, "");
                            }
                            if (!lRow.Isend_amountNull())
                            {
                                dtReport.Rows.Add(0, Translate("lblendbalance"),
                                    ConnectedUser.RoundMoney(lRow.end_amount), 0, "");
                                if (!lRow.Isstart_amountNull())
                                {
                                    dtReport.Rows.Add(0, Translate("lblCashBalance"),
                                        ConnectedUser.RoundMoney(lRow.end_amount - lRow.start_amount), 0, "BOLD");
                                }
                            }
                        }
                        dtReport.Rows.Add(0, "", 0, 1, "");
                    }
                }
                // TotalPaySum builds the closing pay total. From here on, TotalSum is only scratch
                // space for each line's amount.
                decimal TotalPaySum = 0;
                TotalSum = 0;
                lock (ConnectedUser.PayMethods)
                {
                    foreach (PayMethod lPM in ConnectedUser.PayMethods)
                    {
                        // PayTotal sums every period row in active revenue groups by pay id, with
                        // no credit filter. Its key 0 is not read in this loop.
                        lValue = GroupedSums.Find(lSums.PayTotal, lPM.Id);
                        if (lValue != null)
                        {
                            TotalSum = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                        }
                        else
                        {
                            TotalSum = 0;
                        }
                        decimal TotalSumValue = TotalSum;
                        if (TotalSum != 0)
                        {
                            if (lPM.IsRevenue)
                            {
                                TotalPaySum += TotalSum;
                                // As in GetClubRevenueReport, the revenue_id holds the negated pay
                                // id. Only revenue methods count in TotalPaySum, and others get a
                                // "*".
                                dtReport.Rows.Add(-1 * lPM.Id, Translate("lblTotal") + " " + lPM.Description, ConnectedUser.RoundMoney(TotalSum), 1, "");
                            }
                            else
                            {
                                dtReport.Rows.Add(-1 * lPM.Id, Translate("lblTotal") + " " + lPM.Description + "*", ConnectedUser.RoundMoney(TotalSum), 1, "");
                            }
                            if (lExVatColumn)
                            {
                                // Fills the ex-VAT cell of the pay line just added, from the
                                // per-pay ex-VAT sums.
                                SetExVat(GroupedSums.Find(lSums.ExVatPerPay, lPM.Id));
                            }
                            columnName = lPM.Description;
                            // The column exists only when details are on, because the removal of
                            // empty columns runs later. The method's total is then written into
                            // the total footer row.
                            if (dtReport.Columns.Contains(columnName))
                            {
                                dtReport.Rows[lRowTotal][columnName] = ConnectedUser.RoundMoney(TotalSum);
                                // This is above 0 only when VAT footer rows were added after at
                                // least one group row. With no group rows, the ex-VAT row sits at
                                // index 0 and the cells are skipped.
                                if (lRowExVatTotal > 0)
                                {
                                    lValue = GroupedSums.Find(lSums.ExVatPerPay, lPM.Id);
                                    if (lValue != null)
                                    {
                                        dtReport.Rows[lRowExVatTotal][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                        // VAT for the pay method is its total minus its ex-VAT.
                                        // For example, 242 − 200 gives 42.
                                        dtReport.Rows[lRowVatTotal][columnName] = ConnectedUser.RoundMoney(TotalSumValue - Convert.ToDecimal(lValue));
                                    }
                                }
                            }
                        }
                    }
                }
                columnName = Translate("lblNoPaymethod");
                if (dtReport.Columns.Contains(columnName))
                {
                    TotalSum = 0;
                    // The Lazy returns the same result here and again below, so the no-pay-method
                    // sum is queried once.
                    lValue = lNoPayIdNoCredit.Value;
                    if (lValue != null)
                    {
                        TotalSum += Convert.ToDecimal(lValue);
                    }
                    dtReport.Rows[lRowTotal][columnName] = ConnectedUser.RoundMoney(TotalSum);
                    if (lRowExVatTotal > 0)
                    {
                        lValue = GroupedSums.Find(lSums.ExVatPerPay, 0);
                        decimal lNoPayExVat = 0;
                        if (lValue != null)
                        {
                            lNoPayExVat = Convert.ToDecimal(lValue);
                        }
                        dtReport.Rows[lRowExVatTotal][columnName] = ConnectedUser.RoundMoney(lNoPayExVat);
                        dtReport.Rows[lRowVatTotal][columnName] = ConnectedUser.RoundMoney(TotalSum - lNoPayExVat);
                    }
                }
                // Sales without a pay method get a line and count toward TotalPaySum. A null
                // result adds no line.
                lValue = lNoPayIdNoCredit.Value;
                if (lValue != null)
                {
                    TotalSum = Convert.ToDecimal(lValue);
                    dtReport.Rows.Add(0, Translate("lblNoPaymethod"), ConnectedUser.RoundMoney(TotalSum), 0, "");
                    TotalPaySum += TotalSum;
                    if (lExVatColumn)
                    {
                        SetExVat(GroupedSums.Find(lSums.ExVatPerPay, 0));
                    }
                }
                columnName = Translate("lblcredit");
                if (dtReport.Columns.Contains(columnName))
                {
                    TotalSum = 0;
                    lValue = lPaidWithCredit.Value;
                    if (lValue != null)
                    {
                        TotalSum += ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                    }
                    // This value is written as already rounded, without a second RoundMoney.
                    dtReport.Rows[lRowTotal][columnName] = TotalSum;
                    if (lRowExVatTotal > 0)
                    {
                        lValue = lExVatCredit.Value;
                        decimal lComCreditSum = 0;
                        if (lValue != null)
                        {
                            lComCreditSum = Convert.ToDecimal(lValue);
                        }
                        dtReport.Rows[lRowExVatTotal][columnName] = ConnectedUser.RoundMoney(lComCreditSum);
                        dtReport.Rows[lRowVatTotal][columnName] = ConnectedUser.RoundMoney(TotalSum - lComCreditSum);
                    }
                }
                // As in GetClubRevenueReport, credit payments count in TotalPaySum only when
                // mShowCredit is "1", and otherwise get a "*".
                lValue = lPaidWithCredit.Value;
                if (lValue != null)
                {
                    TotalSum = Convert.ToDecimal(lValue);
                    if (mShowCredit == "1")
                    {
                        dtReport.Rows.Add(0, Translate("lblPaidWithCredit"), ConnectedUser.RoundMoney(TotalSum));
                        TotalPaySum += TotalSum;
                    }
                    else
                    {
                        dtReport.Rows.Add(0, Translate("lblPaidWithCredit") + "*", ConnectedUser.RoundMoney(TotalSum));
                    }
                    if (lExVatColumn)
                    {
                        SetExVat(lExVatCredit.Value);
                    }
                }
                // For example, revenue cash 300, non-revenue vouchers 50, no pay method 20 and
                // credit 30 with "1" give 350.
                dtReport.Rows.Add(0, Translate("lblTotal"), ConnectedUser.RoundMoney(TotalPaySum), 0, "BOLD");
                if (mWithDetails)
                {
                    lValue = lCreditIn.Value;
                    if (lValue != null && Convert.ToDecimal(lValue) != 0)
                    {
                        // Two empty spacer rows with LineType 0 set the detail lines apart from
                        // the totals.
                        dtReport.Rows.Add(0, "", 0, 0, "");
                        dtReport.Rows.Add(0, "", 0, 0, "");
                        dtReport.Rows.Add(0, Translate("lblcreditadded"), ConnectedUser.RoundMoney(Convert.ToDecimal(lValue)), 0, "ITALIC");
                        lock (ConnectedUser.PayMethods)
                        {
                            foreach (PayMethod lPM in ConnectedUser.PayMethods)
                            {
                                columnName = lPM.Description;
                                lValue = ConnectedUser.TableAdapters.MemberCreditTableAdapter.SumAmountByPayId(mFrom, mTo, lPM.Id, mOwnerId);
                                if (lValue != null && dtReport.Columns.Contains(columnName))
                                {
                                    // Writes credit bought per pay method into the credit-added
                                    // row just appended. A pay method without a column is skipped.
                                    dtReport.Rows[dtReport.Rows.Count - 1][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                }
                            }
                        }
                    }
                    // Credit bought without a pay method is listed whenever the result is not
                    // null, even when it is 0.
                    lValue = ConnectedUser.TableAdapters.MemberCreditTableAdapter.SumAmountNoPayId(mFrom, mTo, mOwnerId);
                    if (lValue != null)
                    {
                        dtReport.Rows.Add(0, Translate("lblcreditnopayway"), ConnectedUser.RoundMoney(Convert.ToDecimal(lValue)), 0, "ITALIC");
                    }
                    lValue = ConnectedUser.TableAdapters.MemberTableAdapter.SumAllCredit(mOwnerId);
                    if (lValue != null)
                    {
                        dtReport.Rows.Add(0, SnapshotLabel("lblallopencredit"), ConnectedUser.RoundMoney(Convert.ToDecimal(lValue)), 0, "ITALIC");
                    }
                    // Coupons bought in the period are shown only when non-zero, and then broken
                    // down per pay method column in that same row.
                    lValue = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumAmountBuyCoupon(mFrom, mTo, mOwnerId);
                    if (lValue != null && Convert.ToDecimal(lValue) != 0)
                    {
                        dtReport.Rows.Add(0, Translate("lblCouponsBoughtInPeriod"), ConnectedUser.RoundMoney(Convert.ToDecimal(lValue)), 0, "ITALIC");
                        lock (ConnectedUser.PayMethods)
                        {
                            foreach (PayMethod lPM in ConnectedUser.PayMethods)
                            {
                                columnName = lPM.Description;
                                if (dtReport.Columns.Contains(columnName))
                                {
                                    lValue = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumAmountBuyCouponPayId(mFrom, mTo, lPM.Id, mOwnerId);
                                    if (lValue != null)
                                    {
                                        dtReport.Rows[dtReport.Rows.Count - 1][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(lValue));
                                    }
                                }
                            }
                        }
                    }
                    lValue = ConnectedUser.TableAdapters.CouponTableAdapter.SumRemainderNotExpired();
                    if (lValue != null && Convert.ToDecimal(lValue) != 0)
                    {
                        dtReport.Rows.Add(0, SnapshotLabel("lblallopencoupons"), ConnectedUser.RoundMoney(Convert.ToDecimal(lValue)), 0, "ITALIC");
                    }
                    // Delete empty columns
                    lock (ConnectedUser.PayMethods)
                    {
                        // Only pay method and no-pay-method columns are removed. The credit, VAT
                        // rate, ex-VAT and invoiced columns stay even when empty.
                        foreach (PayMethod lPM in ConnectedUser.PayMethods)
                        {
                            columnName = lPM.Description;
                            if (dtReport.Columns.Contains(columnName) && IsEmptyColumn(columnName))
                            {
                                dtReport.Columns.Remove(columnName);
                            }
                        }
                    }
                    columnName = Translate("lblNoPaymethod");
                    if (dtReport.Columns.Contains(columnName) && IsEmptyColumn(columnName))
                    {
                        dtReport.Columns.Remove(columnName);
                    }
                }
                dtReport.Columns["description"].Caption = Translate("LBLDESCRIPTION");
                dtReport.Columns["total"].Caption = Translate("lblLineTotal");
                return dtReport;
            }
        }

        /// <summary>
        /// Reads a result row's total. DBNull becomes null, which happens when SUM saw only NULL
        /// amounts. Every ReadGroupedSums handler stores values through it.
        /// </summary>
        internal static decimal? TotalOrNull(DataRow aRow)
        {
            if (!(aRow["total"] is DBNull))
            {
                return Convert.ToDecimal(aRow["total"]);
            }
            return null;
        }

        #region Split invoiced / kas per group

        /// <summary>
        /// Internal column names, kept apart from pay method descriptions by the prefix. The
        /// visible text comes from SplitCaption.
        /// </summary>
        public const string InvoicedColumn = "__invoiced";
        public const string NotInvoicedColumn = "__not_invoiced";
        /// <summary>
        /// Set only by the second constructor. With false, no split columns or split totals are
        /// added.
        /// </summary>
        private readonly bool mWithInvoiced;
        /// <summary>
        /// Null until InvoicedPerGroup first runs.
        /// </summary>
        private Dictionary<int, decimal> mInvoicedPerGroup;

        private Dictionary<int, decimal> InvoicedPerGroup
        {
            get
            {
                // Lazy + cached per RevenueReport-instantie.
                if (mInvoicedPerGroup == null)
                {
                    // Uses a RevenueOverview for the same period and owner in Month view, and
                    // passes whether credit is shown.
                    mInvoicedPerGroup = new RevenueOverview(ConnectedUser, mFrom, mTo, mOwnerId,
                        RevenueSeriesView.Month).GetInvoicedPerGroup(mShowCredit == "1");
                }
                return mInvoicedPerGroup;
            }
        }

        /// <summary>
        /// A group with no invoiced amount counts as 0, so its whole total lands in the
        /// not-invoiced column.
        /// </summary>
        private decimal InvoicedFor(int aRevenueId)
        {
            return InvoicedPerGroup.TryGetValue(aRevenueId, out decimal v) ? v : 0.0m;
        }

        // Eén round-trip voor alle bedragsbreakdowns per revenue-groep.
        private sealed class GroupedSums
        {
            /// <summary>
            /// Keyed by (revenue_id, pay_id), with 0 for no pay method. Covers payments that are
            /// not credit.
            /// </summary>
            public readonly Dictionary<(int, int), decimal?> PayPerGroup = new Dictionary<(int, int), decimal?>();
            /// <summary>
            /// Credit payment sums keyed by revenue_id.
            /// </summary>
            public readonly Dictionary<int, decimal?> CreditPerGroup = new Dictionary<int, decimal?>();
            /// <summary>
            /// Keyed by (revenue_id, rate), one entry per VAT part of each sale.
            /// </summary>
            public readonly Dictionary<(int, decimal), decimal?> VatPerGroup = new Dictionary<(int, decimal), decimal?>();
            public readonly Dictionary<int, decimal?> ExVatPerGroup = new Dictionary<int, decimal?>();
            public readonly Dictionary<int, decimal?> PayTotal = new Dictionary<int, decimal?>();
            /// <summary>
            /// Keyed by pay_id with 0 for no pay method. Credit rows are left out.
            /// </summary>
            public readonly Dictionary<int, decimal?> ExVatPerPay = new Dictionary<int, decimal?>();

            /// <summary>
            /// Returns the boxed decimal, or null both for a missing key and for a null sum.
            /// Callers can therefore treat the result like an adapter scalar and check only for
            /// null.
            /// </summary>
            public static object Find<TKey>(Dictionary<TKey, decimal?> aSums, TKey aKey)
            {
                if (!aSums.TryGetValue(aKey, out decimal? v) || !v.HasValue)
                {
                    return null;
                }
                return v.Value;
            }
        }

        // Leest alle group-first bedragsbreakdowns in één DataSet uit: één statement per rapport-kolom.
        private GroupedSums ReadGroupedSums(bool aPerGroupPay, bool aPerGroupVat, bool aPerGroupExVat, bool aExVatPerPay)
        {
            // Owner 0 removes the owner filter, so the sums cover every owner. @owner_id is still
            // added as a parameter.
            string ownerClause = mOwnerId == 0 ? string.Empty : " AND owner_id = @owner_id";
            // The row's timestamp is cut to its date and compared inclusively, so with mFrom and
            // mTo at midnight on the same day, every row from that day counts. Only rows with
            // revenue = 1 are summed.
            string dateClause = "CONVERT(date, created_on) BETWEEN @d1 AND @d2 AND revenue = 1" + ownerClause;
            // Each statement is paired with the handler for its result table. The pairs must stay
            // in one list, because tables are matched to handlers by position.
            List<(string Sql, Action<DataTable> OnTable)> statements = new List<(string, Action<DataTable>)>();
            GroupedSums lSums = new GroupedSums();

            if (aPerGroupPay)
            {
                // Non-credit rows per group and pay method. NULL pay_id becomes 0, and rows
                // without a group are left out.
                statements.Add(("SELECT revenue_id, ISNULL(pay_id, 0) AS pay_id, SUM(amount) AS total FROM Member.STMEMBERPOS\r\n                WHERE " + dateClause + " AND credit_sequence_no IS NULL AND revenue_id IS NOT NULL\r\n                GROUP BY revenue_id, ISNULL(pay_id, 0)", t =>
                {
                    foreach (DataRow r in t.Rows)
                    {
                        lSums.PayPerGroup[((int)r["revenue_id"], (int)r["pay_id"])] = TotalOrNull(r);
                    }
                }));
                // Credit rows only, summed per group, feeding the credit column.
                statements.Add(("SELECT revenue_id, SUM(amount) AS total FROM Member.STMEMBERPOS\r\n                WHERE " + dateClause + " AND credit_sequence_no IS NOT NULL AND revenue_id IS NOT NULL\r\n                GROUP BY revenue_id", t =>
                {
                    foreach (DataRow r in t.Rows)
                    {
                        lSums.CreditPerGroup[(int)r["revenue_id"]] = TotalOrNull(r);
                    }
                }));
            }

            if (aPerGroupVat)
            {
                // Splits each sale into up to three VAT parts. The main amount minus amount2 and
                // amount3, where their rates are set, goes to vat, and amount2 goes to vat2 and
                // amount3 to vat3. For example, 150 with vat 21, vat2 9 and amount2 50 gives 100
                // at 21 and 50 at 9. Parts with a NULL rate are dropped.
                statements.Add(("SELECT revenue_id, rate, SUM(amount) AS total FROM (\r\n                    SELECT revenue_id, vat AS rate, amount - CASE WHEN vat2 IS NOT NULL THEN ISNULL(amount2, 0) ELSE 0 END - CASE WHEN vat3 IS NOT NULL THEN ISNULL(amount3, 0) ELSE 0 END AS amount\r\n                    FROM Member.STMEMBERPOS WHERE " + dateClause + " AND (credit_sequence_no IS NULL OR @credit = 1)\r\n                    UNION ALL\r\n                    SELECT revenue_id, vat2, amount2 FROM Member.STMEMBERPOS WHERE " + dateClause + " AND (credit_sequence_no IS NULL OR @credit = 1)\r\n                    UNION ALL\r\n                    SELECT revenue_id, vat3, amount3 FROM Member.STMEMBERPOS WHERE " + dateClause + " AND (credit_sequence_no IS NULL OR @credit = 1)\r\n                ) a WHERE revenue_id IS NOT NULL AND rate IS NOT NULL\r\n                GROUP BY revenue_id, rate", t =>
                {
                    foreach (DataRow r in t.Rows)
                    {
                        lSums.VatPerGroup[((int)r["revenue_id"], (decimal)r["rate"])] = TotalOrNull(r);
                    }
                }));
            }

            if (aPerGroupExVat)
            {
                // Converts each VAT part to its ex-VAT value with 100 * amount / (100 + rate).
                // Example: 121 at 21 gives 100, and 10.90 at 9 gives 10. The sum is per revenue
                // group, and credit payments are included only when @credit is 1, as in the VAT
                // statement.
                statements.Add(("SELECT revenue_id, SUM(exvat) AS total FROM (\r\n                    SELECT revenue_id, (100 * (amount - CASE WHEN vat2 IS NOT NULL THEN ISNULL(amount2, 0) ELSE 0 END - CASE WHEN vat3 IS NOT NULL THEN ISNULL(amount3, 0) ELSE 0 END)) / (100 + vat) AS exvat\r\n                    FROM Member.STMEMBERPOS WHERE " + dateClause + " AND (credit_sequence_no IS NULL OR @credit = 1)\r\n                    UNION ALL\r\n                    SELECT revenue_id, (100 * amount2) / (100 + vat2) FROM Member.STMEMBERPOS WHERE " + dateClause + " AND (credit_sequence_no IS NULL OR @credit = 1)\r\n                    UNION ALL\r\n                    SELECT revenue_id, (100 * amount3) / (100 + vat3) FROM Member.STMEMBERPOS WHERE " + dateClause + " AND (credit_sequence_no IS NULL OR @credit = 1)\r\n                ) a WHERE revenue_id IS NOT NULL\r\n                GROUP BY revenue_id", t =>
                {
                    foreach (DataRow r in t.Rows)
                    {
                        lSums.ExVatPerGroup[(int)r["revenue_id"]] = TotalOrNull(r);
                    }
                }));
            }

            // Per pay method totals for rows in active revenue groups only. Credit rows are not
            // filtered out, and rows with a NULL revenue_id never match the IN list.
            statements.Add(("SELECT ISNULL(pay_id, 0) AS pay_id, SUM(amount) AS total FROM Member.STMEMBERPOS\r\n            WHERE " + dateClause + " AND revenue_id IN (SELECT revenue_id FROM Pos.STREVENUE WHERE active = 1)\r\n            GROUP BY ISNULL(pay_id, 0)", t =>
            {
                foreach (DataRow r in t.Rows)
                {
                    lSums.PayTotal[(int)r["pay_id"]] = TotalOrNull(r);
                }
            }));

            if (aExVatPerPay)
            {
                // Works out the ex-VAT amount per pay method in the same way as the per-group
                // statement, leaving out credit payments. A null pay_id becomes 0, as in the
                // PayTotal statement, so key 0 holds the amount without a pay method.
                statements.Add(("SELECT ISNULL(pay_id, 0) AS pay_id, SUM(exvat) AS total FROM (\r\n                    SELECT pay_id, 100 * (amount - CASE WHEN vat2 IS NOT NULL THEN ISNULL(amount2, 0) ELSE 0 END - CASE WHEN vat3 IS NOT NULL THEN ISNULL(amount3, 0) ELSE 0 END) / (100 + vat) AS exvat\r\n                    FROM Member.STMEMBERPOS WHERE " + dateClause + " AND credit_sequence_no IS NULL\r\n                    UNION ALL\r\n                    SELECT pay_id, 100 * amount2 / (100 + vat2) FROM Member.STMEMBERPOS WHERE " + dateClause + " AND credit_sequence_no IS NULL\r\n                    UNION ALL\r\n                    SELECT pay_id, 100 * amount3 / (100 + vat3) FROM Member.STMEMBERPOS WHERE " + dateClause + " AND credit_sequence_no IS NULL\r\n                ) a\r\n                GROUP BY ISNULL(pay_id, 0)", t =>
                {
                    foreach (DataRow r in t.Rows)
                    {
                        lSums.ExVatPerPay[(int)r["pay_id"]] = TotalOrNull(r);
                    }
                }));
            }

            // All statements go out joined by ";" as one command, in one round trip. The DataSet
            // receives one table per SELECT in order.
            DataSet lResult = new DataSet();
            using SqlConnection conn = new SqlConnection(ConnectedUser.ConnectionString);
            using SqlCommand cmd = new SqlCommand(string.Join(";\r\n", statements.Select(s => s.Sql)), conn);
            // The parameters are shared by every statement in the batch.
            cmd.Parameters.AddWithValue("@d1", mFrom);
            cmd.Parameters.AddWithValue("@d2", mTo);
            cmd.Parameters.AddWithValue("@owner_id", mOwnerId);
            // The VAT and per-group ex-VAT statements read @credit. 1 includes credit payments,
            // and 0 leaves them out.
            cmd.Parameters.AddWithValue("@credit", mShowCredit == "1" ? 1 : 0);
            using (SqlDataAdapter da = new SqlDataAdapter(cmd))
            {
                da.Fill(lResult);
            }
            // Table i goes to handler i, which relies on each statement returning exactly one
            // result set.
            for (int i = 0; i < statements.Count; i++)
            {
                statements[i].OnTable(lResult.Tables[i]);
            }
            return lSums;
        }

        /// <summary>
        /// Returns the translated caption, or the fallback when the translation is empty. When a
        /// pay method has the same description, trimmed and ignoring case, the split label is
        /// appended in parentheses, so the split column header stays distinct from that pay
        /// method's column header.
        /// </summary>
        private string SplitCaption(string aKey, string aFallback)
        {
            string lName = Translate(aKey);
            if (string.IsNullOrEmpty(lName))
            {
                lName = aFallback;
            }
            bool lSplitApplies;
            lock (ConnectedUser.PayMethods)
            {
                lSplitApplies = ConnectedUser.PayMethods.Any(p =>
                    string.Equals(p.Description?.Trim(), lName.Trim(), StringComparison.OrdinalIgnoreCase));
            }
            if (!lSplitApplies)
            {
                return lName;
            }
            string lSplit = Translate("lblInvoicedSplit");
            return lName + " (" + (string.IsNullOrEmpty(lSplit) ? "Kas/Factuur" : lSplit) + ")";
        }

        /// <summary>
        /// Called for every group row, so the Contains check makes sure each column is added once.
        /// </summary>
        private void AddSplitColumn(DataTable aTable, string aName, string aKey, string aFallback)
        {
            if (!aTable.Columns.Contains(aName))
            {
                aTable.Columns.Add(new DataColumn(aName, typeof(decimal)) { Caption = SplitCaption(aKey, aFallback) });
            }
        }

        #endregion

        /// <summary>
        /// Three forms: a single day gives the club and that date. A range from the first of a
        /// month to the last day of a month gives the abbreviated month and year of mFrom. Any
        /// other range gives both dates. For example, 1 to 31 January uses the month form. Because
        /// only mFrom is printed there, 1 January to 31 March is described by January alone.
        /// </summary>
        public string PDFExportDescription
        {
            get
            {
                if (mFrom == mTo)
                {
                    return ConnectedUser.Clubs.SafeClubDescription(mOwnerId) + " " + mFrom.ToString("dd-MM-yyyy");
                }
                else
                {
                    // mTo.AddDays(1).Day == 1 holds only when mTo is the last day of its month,
                    // such as 28 or 29 February.
                    if(mFrom.Day == 1 && mTo.AddDays(1).Day == 1)
                    {
                        return ConnectedUser.Clubs.SafeClubDescription(mOwnerId) + " " + mFrom.ToString("MMM yyyy");
                    }
                    else
                    {
                        return ConnectedUser.Clubs.SafeClubDescription(mOwnerId) + " " + mFrom.ToString("dd-MM-yyyy") + " " + mTo.ToString("dd-MM-yyyy");
                    }
                }
            }
        }
    }
}
