/*
 * Builds a tabular revenue report for one owner and date range from point-of-sale data, and
 * declares plain model types for report data. RevenueReportOld's constructors load the revenue
 * rows and, when VAT is requested, the VAT percentages for the period into readonly fields. The
 * GetClubRevenueReport property then builds a new DataTable on each read, issuing many summing
 * queries through ConnectedUser's table adapters. It builds that table in a fixed order: one row
 * per revenue group, then VAT summary rows or a plain total row, optional money-flow and
 * cash-balance rows, payment-method totals, credit and coupon rows, and a grand total. Later steps
 * write into rows and columns that earlier steps created, found through remembered indexes, so the
 * order of the steps matters.
 */
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{

    /// <summary>
    /// Keeps the query parameters and the rows loaded at construction. GetClubRevenueReport reads
    /// these fields together with ConnectedUser's shared revenue groups, pay methods, parameters
    /// and translations to build its table.
    /// </summary>
    public class RevenueReportOld : BusinessObject
    {
        /// <summary>
        /// Revenue rows loaded once by FillByWithRevenue in the constructor. The report adds a line
        /// only for rows whose revenue_id matches a known revenue group.
        /// </summary>
        private readonly DataLayer.DLPos.STREVENUEREPORTDataTable mData;
        /// <summary>
        /// VAT percentages active in the period. When VAT was not requested this stays an empty
        /// table, so every loop over it does nothing. Each row's vat value, followed by " %", also
        /// names a report column.
        /// </summary>
        public DataLayer.DLMember.STMEMBERPOSDataTable mVats;
        private readonly bool mWithVat;
        private readonly bool mWithDetails;
        /// <summary>
        /// These flags are set only by the nine-argument constructor. The five-argument one leaves
        /// them false, so its report has no payment columns, money-flow rows, balance rows or
        /// detail section.
        /// </summary>
        private readonly bool mMoneyInOut;
        private readonly bool mIsEqual;
        private readonly bool mStartEndBalanceCheck;

        /// <summary>
        /// Period bounds passed unchanged to every summing query and used for the export caption.
        /// Equality tests on them compare both date and time.
        /// </summary>
        private readonly DateTime mFrom;
        private readonly DateTime mTo;

        /// <summary>
        /// Owner passed to every owner-filtered query. It is parsed from the constructor's string
        /// argument and falls back to 1 when that is not an integer.
        /// </summary>
        private readonly int mOwnerId;
        /// <summary>
        /// Labels totals that are read without the period filter. The result is the translated key
        /// followed by the translated snapshot marker in parentheses.
        /// </summary>
        private string SnapshotLabel(string aKey) => Translate(aKey) + " (" + Translate("lblCurrentSnapshot") + ")";

        /// <summary>
        /// Builds the export caption from the club description of mOwnerId plus a date part. The
        /// date format depends on the shape of the period.
        /// </summary>
        public string PDFExportDescription
        {
            get
            {
                // A single-day period shows one date as day-month-year.
                if (mFrom == mTo)
                {
                    string dates = mFrom.ToString("dd-MM-yyyy");
                    return (ConnectedUser.Clubs.SafeClubDescription(mOwnerId) + " " + dates);
                }
                else
                {
                    // The end date is the last day of a month exactly when the next day is the
                    // 1st. If the period also starts on a 1st, only the month and year of mFrom
                    // are shown; for example, the 1st to the 30th of a 30-day month shows that
                    // month and its year.
                    if (mFrom.Day == 1 && mTo.AddDays(1).Day == 1)
                    {
                        string dates = mFrom.ToString("MMM yyyy");
                        return (ConnectedUser.Clubs.SafeClubDescription(mOwnerId) + " " + dates);
                    }
                    else
                    {
                        // Any other range shows both dates as day-month-year, separated by a
                        // space.
                        string dates = mFrom.ToString("dd-MM-yyyy") + " " + mTo.ToString("dd-MM-yyyy");
                        return (ConnectedUser.Clubs.SafeClubDescription(mOwnerId) + " " + dates);
                    }
                }

            }
        }
        /// <summary>
        /// Fixed credit flag. It is passed to the revenue query and checked when the
        /// paid-with-credit row is added; neither constructor changes it.
        /// </summary>
        private readonly string mShowCredit = "1";
        /// <summary>
        /// Loads the revenue rows and, when aWithVat is set, the VAT percentages; all other report
        /// options stay false. The adapter is disposed when the constructor ends, so all loading
        /// happens here.
        /// </summary>
        public RevenueReportOld(ConnectedUser aConnectedUser, DateTime aFrom, DateTime aTo, string aOwnerId, bool aWithVat)
        {
            ConnectedUser = aConnectedUser;
            using (STREVENUEREPORTTableAdapter revenueAdapter = new STREVENUEREPORTTableAdapter(ConnectedUser.ConnectionString))
            {
                DataLayer.DLPos.STREVENUEREPORTDataTable revenueTable = new DataLayer.DLPos.STREVENUEREPORTDataTable();
                // TryParse leaves 0 on failure, so the fallback to 1 has to follow it. For
                // example, "12" gives 12 and "abc" gives 1.
                if (!int.TryParse(aOwnerId, out mOwnerId))
                {
                    mOwnerId = 1;
                }

                // Fills the revenue rows for this owner and period. The literal here equals the
                // value of mShowCredit, which the longer constructor passes instead.
                revenueAdapter.FillByWithRevenue(revenueTable, mOwnerId, aFrom, aTo, "1");
                mData = revenueTable;
                // get active vat percentages. The VAT is always calculated over the summ of the products in pos.
                DataLayer.DLMember.STMEMBERPOSDataTable vatTable = new DataLayer.DLMember.STMEMBERPOSDataTable();
                // Without VAT, vatTable stays empty but is still stored, so mVats is never null.
                if (aWithVat)
                {
                    TableAdapters.MemberPosTableAdapter.SelectVATs(vatTable, aFrom, aTo, mOwnerId);
                }
                mVats = vatTable;
                mWithVat = aWithVat;
                mFrom = aFrom;
                mTo = aTo;
            }
        }

        /// <summary>
        /// Does the same loading as the shorter constructor, and also stores the detail, money-flow
        /// and balance flags that GetClubRevenueReport checks.
        /// </summary>
        public RevenueReportOld(ConnectedUser aConnectedUser, DateTime aFrom, DateTime aTo, string aOwnerId, bool aWithVat, bool aWithDetails, bool aMoneyInOut, bool aIsEqual, bool aStartEndBalanceCheck)
        {
            ConnectedUser = aConnectedUser;
            using (STREVENUEREPORTTableAdapter revenueAdapter = new STREVENUEREPORTTableAdapter(ConnectedUser.ConnectionString))
            {
                DataLayer.DLPos.STREVENUEREPORTDataTable revenueTable = new DataLayer.DLPos.STREVENUEREPORTDataTable();
                if (!int.TryParse(aOwnerId, out mOwnerId))
                {
                    mOwnerId = 1;
                }

                // mShowCredit is already "1" here, because field initializers run before the
                // constructor body.
                revenueAdapter.FillByWithRevenue(revenueTable, mOwnerId, aFrom, aTo, this.mShowCredit);
                mData = revenueTable;
                // get active vat percentages. The VAT is always calculated over the summ of the products in pos.
                DataLayer.DLMember.STMEMBERPOSDataTable vatTable = new DataLayer.DLMember.STMEMBERPOSDataTable();
                if (aWithVat)
                {
                    TableAdapters.MemberPosTableAdapter.SelectVATs(vatTable, aFrom, aTo, mOwnerId);
                }
                mVats = vatTable;
                mWithVat = aWithVat;
                mMoneyInOut = aMoneyInOut;
                mWithDetails = aWithDetails;
                mIsEqual = aIsEqual;
                mStartEndBalanceCheck = aStartEndBalanceCheck;
                mFrom = aFrom;
                mTo = aTo;
            }
        }



        /// <summary>
        /// Returns a new table on every read, so each access reruns all queries. The columns
        /// revenue_id, description, total, LineType and FontStyle are fixed; VAT, pay-method,
        /// no-paymethod and credit columns are added when needed. Summary lines use revenue_id 0,
        /// payment totals use the negated pay method id, and FontStyle "BOLD" or "ITALIC" marks
        /// emphasis.
        /// </summary>
        public System.Data.DataTable GetClubRevenueReport
        {
            get
            {
                string columnName;
                // fill the revenuereport


                using (System.Data.DataTable dataTable = new System.Data.DataTable()) // this holder the report. 
                {
                    // Only total and the dynamic amount columns are decimal. revenue_id and
                    // description are added without a type, so they store strings.
                    dataTable.Columns.Add("revenue_id");
                    dataTable.Columns.Add("description");
                    dataTable.Columns.Add("total", System.Type.GetType("System.Decimal"));
                    dataTable.Columns.Add("LineType", typeof(int));
                    dataTable.Columns.Add("FontStyle", typeof(string));


                    columnName = "";
                    object result = null;
                    // use TotalVat to backcalculate the mixed Revenue groups like, Lessons and Bar (coffee does not have a VAT)
                    // possible because we can only buy one product per Transaction.
                    // we need a temporary item to kee pthe VAT value next to the Revenue because the 
                    // column name does not avail.
                    System.Collections.Generic.Dictionary<string, decimal> TotalVat = new System.Collections.Generic.Dictionary<string, decimal>();

                    decimal summ;
                    int rowId;
                    decimal valuenumber;

                    // grandtotal first holds the revenue total, then gains the money flow for the
                    // cash balance. Later it is reused as a scratch amount for each payment query.
                    decimal grandtotal;
                    // totalRow, exvatrow and vatRow hold the indexes of the summary rows, so that
                    // later sections can write pay-method and credit cells into them. exvatrow
                    // stays 0 when VAT is off, and later checks rely on that to skip the VAT
                    // split.
                    int totalRow;
                    int exvatrow;
                    int vatRow;
                    decimal? totalin;
                    decimal moneyin;
                    decimal vatsum;

                    // Adds one output row per revenue row whose group is known. Rows with an
                    // unknown revenue_id are dropped, and so are left out of every later column
                    // sum.
                    foreach (DataLayer.DLPos.STREVENUEREPORTRow row in mData.Rows) // show all revenuecategories
                    {
                        RevenueGroup revenueGroup = ConnectedUser.RevenueGroups.FindById(row.revenue_id);
                        if (revenueGroup != null)
                        {
                            dataTable.Rows.Add();
                            rowId = dataTable.Rows.Count - 1;
                            dataTable.Rows[rowId]["revenue_id"] = revenueGroup.Id;
                            // The description shown comes from the revenue group, but only when
                            // the loaded row has one; a null description in the data gives a null
                            // cell.
                            if (!row.IsdescriptionNull())
                            {
                                dataTable.Rows[rowId]["description"] = revenueGroup.Description;
                            }
                            else
                            {
                                dataTable.Rows[rowId]["description"] = DBNull.Value;
                            }

                            if (!row.IstotalNull())
                            {
                                dataTable.Rows[rowId]["total"] = ConnectedUser.RoundMoney(row.total);
                            }
                            else
                            {
                                dataTable.Rows[rowId]["total"] = DBNull.Value;
                            }
                            // LineType comes from the group's RevenueType, but only when the data
                            // row's revenue_type is not null.
                            if (!row.Isrevenue_typeNull())
                            {
                                dataTable.Rows[rowId]["LineType"] = revenueGroup.RevenueType;
                            }
                            else
                            {
                                dataTable.Rows[rowId]["LineType"] = DBNull.Value;
                            }

                            // loop all vat percentages for this revenuereportgroup only when there are vatpercentages, calculate the revenue without vat
                            if (mWithVat)
                            {
                                // Each VAT percentage gets a column, created the first time it is
                                // needed. This group's sales at that rate fill the cell; a null
                                // result leaves the cell null, and the later sums count null as 0.
                                foreach (DataLayer.DLMember.STMEMBERPOSRow vatRow1 in mVats)    // loop all percentages
                                {
                                    valuenumber = vatRow1.vat; // used for the invoice line
                                    columnName = valuenumber.ToString() + " %"; // to add the item to the dictionary
                                    if (!dataTable.Columns.Contains(columnName))
                                    {
                                        dataTable.Columns.Add(columnName, System.Type.GetType("System.Decimal"));
                                    }
                                    // get vatpercentage for this revenuetype
                                    result = TableAdapters.MemberPosTableAdapter.SumAmountByVATRevenueId(mFrom, mTo, vatRow1.vat, revenueGroup.Id, mOwnerId, "1"); // false to account for credit/balance use on the balance.
                                    // The query runs once per group and per rate, so with G groups
                                    // and R rates it runs G×R times.
                                    if (result != null)
                                    {
                                        dataTable.Rows[rowId][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(result));
                                    }
                                }
                            }

                            // see if we need to calciulate the details (paymethods)?
                            if (mWithDetails)
                            {
                                // create paymethod columns
                                lock (ConnectedUser.PayMethods)
                                {
                                    // Holding the lock on the shared PayMethods collection keeps
                                    // this iteration consistent with other code that locks the
                                    // same object. Each pay method gets a decimal column named by
                                    // its description, so two methods with the same description
                                    // share one column. The cell receives this group's amount paid
                                    // by that method, excluding credit.
                                    foreach (PayMethod row1 in ConnectedUser.PayMethods)
                                    {
                                        columnName = row1.Description;
                                        if (!dataTable.Columns.Contains(columnName))
                                        {
                                            dataTable.Columns.Add(columnName, System.Type.GetType("System.Decimal"));
                                        }
                                        // add the business item
                                        object payResult = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumAmountByPayIdRevenueIdNoCredit(mFrom, mTo, row1.Id, row.revenue_id, mOwnerId);
                                        if (payResult != null)
                                        {
                                            dataTable.Rows[rowId][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(payResult));
                                        }
                                    }
                                }
                                // add non paytype

                                columnName = Translate("lblNoPaymethod");
                                if (!dataTable.Columns.Contains(columnName))
                                {
                                    dataTable.Columns.Add(columnName, System.Type.GetType("System.Decimal"));
                                }
                                // Pay id 0 asks for this group's sales that have no pay method.
                                result = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumAmountByPayIdRevenueIdNoCredit(mFrom, mTo, 0, row.revenue_id, mOwnerId);
                                if (result != null)
                                {
                                    dataTable.Rows[rowId][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(result));
                                }
                                // Add credit
                                columnName = Translate("lblcredit");
                                if (!dataTable.Columns.Contains(columnName))
                                {
                                    dataTable.Columns.Add(columnName, System.Type.GetType("System.Decimal"));
                                }
                                // The credit column holds the group's amount paid with credit,
                                // kept apart from the pay-method columns.
                                result = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumAmountByRevenueIdCredit(mFrom, mTo, row.revenue_id, mOwnerId);
                                if (result != null)
                                {
                                    dataTable.Rows[rowId][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(result));
                                }
                            }


                        }
                    }
                    // add a total row for the vat and total percentages overal and also calculate exvat per percentage
                    // the total for the date and also calculate the vat for the total
                    foreach (DataLayer.DLMember.STMEMBERPOSRow vatRow1 in mVats)
                    {
                        // For each VAT rate, sums the rate column over the revenue rows only,
                        // since no summary rows exist yet. TotalVat keeps that gross sum, keyed by
                        // column name, for the ex-VAT and VAT rows below.
                        summ = vatRow1.vat; // used for the invoice line
                        columnName = summ.ToString() + " %"; // to add the item to the dictionary
                        decimal columnTotal = dataTable.AsEnumerable().Sum(x => x.IsNull(columnName) ? 0.0m : Convert.ToDecimal(x[columnName])); // The summ of al the values in the table for the vat percentage
                        // Dictionary.Add throws if mVats holds the same vat value twice, because
                        // both rates would map to the same key.
                        TotalVat.Add(columnName, columnTotal); // the sum of the totals in the table is calculated at the end of the method because it has to hold ALL payments and rows.

                    }

                    // Revenue total over all group rows, counting null totals as 0.
                    grandtotal = ConnectedUser.RoundMoney(dataTable.AsEnumerable().Sum(x => x.IsNull("total") ? 0.0m : Convert.ToDecimal(x["total"])));
                    // because the credit use in pay is no revenue item (not deliverd) because the credit must be paid in cash, subtract this from the revenue and from de cashbalance

                    result = ConnectedUser.TableAdapters.MemberCreditTableAdapter.SumAmountCreditIn(mFrom, mTo, mOwnerId);
                    // Credit that members topped up in the period is added to the revenue row
                    // configured as pos_revenue_credit, and also to grandtotal. Nothing changes if
                    // the parameter is not an integer, the query returns null, or no row has that
                    // id. For example, a row total of 100 with 25 credit in shows 125.
                    int creditrevenueid;
                    if (int.TryParse(GetParameterValue("pos_revenue_credit", 0), out creditrevenueid))
                    {
                        if (result != null) // if there is a credit revenue, subtract the amount from the total
                        {
                            string revenuecode = GetParameterValue("pos_revenue_credit", 0);
                            DataRow[] cRows = dataTable.Select("revenue_id=" + revenuecode);

                            // subtract the credit amount from the total for this revenue category.
                            decimal creditsum;
                            DataRow cRow;

                            cRow = cRows.FirstOrDefault();
                            creditsum = 0.0m;
                            // Only the first matching row changes. grandtotal rises by the credit
                            // only when a row was found, which keeps the row and the total
                            // consistent.
                            if (cRow != null)
                            {
                                creditsum = cRow.IsNull("total") ? 0.0m : Convert.ToDecimal(cRow["total"]);
                                creditsum += Convert.ToDecimal(result);
                                cRow["total"] = ConnectedUser.RoundMoney(Convert.ToDecimal(creditsum));
                                grandtotal += ConnectedUser.RoundMoney(Convert.ToDecimal(result));
                            }
                        }
                    }
                    // Accumulators start at 0. totalRow, exvatrow and vatRow keep 0 if their rows
                    // are never added.
                    totalRow = 0;
                    summ = 0;
                    totalin = 0;
                    vatsum = 0;
                    exvatrow = 0;
                    vatRow = 0;
                    // format cleanly if we have  any vat percentages
                    // add a totalineofdifferent VAT.
                    if (mWithVat)
                    {
                        // With VAT, three bold rows are added in this order: ex VAT, VAT, total.
                        // Their indexes are kept so each rate column can be filled now, and
                        // pay-method and credit columns later.
                        dataTable.Rows.Add(0, Translate("lblExVat"), 0, 0, "BOLD");
                        exvatrow = dataTable.Rows.Count - 1;
                        dataTable.Rows.Add(0, Translate("lblVat"), 0, 0, "BOLD");
                        vatRow = dataTable.Rows.Count - 1;
                        dataTable.Rows.Add(0, Translate("lblTotal"), ConnectedUser.RoundMoney(grandtotal), 0, "BOLD");
                        totalRow = dataTable.Rows.Count - 1;
                        // foreach vatitem calculate the ex vat value for that element and fill it in row exvatrow and vatrow
                        // The total is just the total TotalVat item.
                        foreach (DataLayer.DLMember.STMEMBERPOSRow row1 in mVats)   // for every VAT
                        {
                            summ = row1.vat; // to make it work with columnname
                            columnName = summ.ToString() + " %"; // to add the item to the dictionary
                            // The column exists only if some revenue row reached the VAT loop. Ex
                            // VAT is backed out of the gross rate total T as 100 × T / (100 +
                            // rate), and VAT is T minus the rounded ex-VAT amount. For example, T
                            // = 121 at 21 gives 100 ex VAT and 21 VAT.
                            if (dataTable.Columns.Contains(columnName))
                            {
                                // calculate ex vat
                                dataTable.Rows[exvatrow][columnName] = ConnectedUser.RoundMoney((new decimal(100.0) * TotalVat[columnName]) / ((new decimal(100.0)) + row1.vat));
                                // calculate the vat from de intotal;
                                dataTable.Rows[vatRow][columnName] = ConnectedUser.RoundMoney(TotalVat[columnName] - Convert.ToDecimal(dataTable.Rows[exvatrow][columnName]));
                                // The total row's rate cell holds the gross sum T.
                                dataTable.Rows[totalRow][columnName] = ConnectedUser.RoundMoney(TotalVat[columnName]); // the summ off all values ex vat is the total of that line

                                //fill in the exvat row and the vatrow 
                                totalin += ConnectedUser.RoundMoney(Convert.ToDecimal(dataTable.Rows[exvatrow][columnName]));
                                // totalin and vatsum collect the rounded per-rate cells. The total
                                // cells of the ex-VAT and VAT rows therefore equal the sums of
                                // their rate cells, rather than being worked out from grandtotal.
                                vatsum += ConnectedUser.RoundMoney(Convert.ToDecimal(dataTable.Rows[vatRow][columnName]));

                            }
                        }

                        dataTable.Rows[exvatrow]["total"] = ConnectedUser.RoundMoney(totalin.Value);
                        dataTable.Rows[vatRow]["total"] = ConnectedUser.RoundMoney(vatsum);

                    }
                    else
                    {
                        // Without VAT, a single bold total row carries the revenue total.
                        dataTable.Rows.Add(0, Translate("lblTotal"), ConnectedUser.RoundMoney(grandtotal), 0, "BOLD");
                        totalRow = dataTable.Rows.Count - 1;
                    }

                    // if there must be moneyincluded , always at the last line
                    if (mMoneyInOut)
                    {
                        // get the moneyflow within the dates
                        result = ConnectedUser.TableAdapters.PosMoneyTableAdapter.SumAmountIN(mFrom, mTo, mOwnerId);
                        // Money put into the till in the period; a null result counts as 0.
                        moneyin = 0.0m;
                        if (result is not null)
                        {
                            moneyin = ConnectedUser.RoundMoney(Convert.ToDecimal(result));
                        }
                        // These rows pass only three values, so LineType and FontStyle stay null.
                        dataTable.Rows.Add(0, Translate("lblMoneyIn"), moneyin);
                        grandtotal += moneyin;


                        result = ConnectedUser.TableAdapters.PosMoneyTableAdapter.SumAmountOUT(mFrom, mTo, mOwnerId);
                        if (result is not null)
                        {
                            moneyin = ConnectedUser.RoundMoney(Convert.ToDecimal(result));
                        }
                        else
                        {
                            moneyin = 0m;
                        }
                        dataTable.Rows.Add(0, Translate("lblMoneyOut"), ConnectedUser.RoundMoney(moneyin));
                        // The out amount is added as returned, sign included. The cash-balance row
                        // then shows revenue plus both amounts, and a blank row with LineType 1
                        // follows.
                        grandtotal += moneyin; // returned money is -de.

                        // add a total cashbalance row
                        dataTable.Rows.Add(0, Translate("lblCashBalance"), ConnectedUser.RoundMoney(grandtotal), 0, "BOLD");
                        // add an empty line
                        dataTable.Rows.Add(0, "", 0, 1, "");
                    }

                    // add start- end total cash balance, if the report is not a 'intervalrapport', if it is an interval report the balance will be wrong.
                    if (mIsEqual && mStartEndBalanceCheck && mOwnerId > 0)
                    {
                        // Balance rows are read only when the period is flagged equal, the check
                        // is requested and the owner id is positive. The lookup covers the day
                        // that starts at mFrom.
                        DataLayer.DLPos.STBALANCEDataTable dataTable2 = new();
                        ConnectedUser.TableAdapters.BalanceTableAdapter.FillByStartDate(dataTable2, mFrom, mFrom.AddDays(1), 0, mOwnerId);
                        if (dataTable2.Rows.Count > 0)
                        {
                            // add the start total row
                            foreach (DataLayer.DLPos.STBALANCERow row1 in dataTable2)
                            {
                                // Each balance record yields a start row, an end row and, when
                                // both exist, a bold difference row. For example, a start of 200
                                // and an end of 350 give 150.
                                if (!row1.Isstart_amountNull())
                                {
                                    dataTable.Rows.Add(0, Translate("lblstartbalance"), ConnectedUser.RoundMoney(row1.start_amount), 0, "");
                                }
                                if (!row1.Isend_amountNull())
                                {
                                    dataTable.Rows.Add(0, Translate("lblendbalance"), ConnectedUser.RoundMoney(row1.end_amount), 0, "");
                                    if (!row1.Isstart_amountNull())
                                    {
                                        dataTable.Rows.Add(0, Translate("lblCashBalance"), ConnectedUser.RoundMoney(row1.end_amount - row1.start_amount), 0, "BOLD");
                                    }

                                }
                            }
                            // add an empty line
                            dataTable.Rows.Add(0, "", 0, 1, "");
                        }
                    }

                    // sometimes a revenuecategory is removed from the revenues but the pos amount deduction happened later. So we must show all payments, even if they are not on the revenue list.
                    // add payway rows
                    decimal total;
                    // Payment part of the report. total collects the amounts that make up the
                    // final grand total, and grandtotal is reused for each pay method.
                    total = 0;
                    grandtotal = 0;
                    lock (ConnectedUser.PayMethods)
                    {
                        foreach (PayMethod row in ConnectedUser.PayMethods)
                        {
                            // Period total per pay method across all revenue groups, so payments
                            // on groups that are no longer in the revenue list still count.
                            result = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumAmountByPayId(mFrom, mTo, row.Id, mOwnerId);
                            if (result != null)
                            {
                                grandtotal = ConnectedUser.RoundMoney(Convert.ToDecimal(result));
                            }
                            else
                            {
                                grandtotal = 0;
                            }
                            // paymethodtotal keeps the method's gross amount for the VAT
                            // subtraction, because result is overwritten by the ex-VAT query.
                            decimal paymethodtotal = grandtotal; // holds the value (we need it for the vat later).
                            // A method whose sum is zero or null gets no row and leaves its
                            // total-row cell empty.
                            if (grandtotal != 0.0m)
                            {
                                // Methods not marked as revenue are listed with a trailing "*" and
                                // are left out of total. The id is stored negated, so pay method 3
                                // gets -3.
                                if (row.IsRevenue)
                                {
                                    total += grandtotal;
                                    dataTable.Rows.Add(-1 * row.Id, Translate("lblTotal") + " " + row.Description, ConnectedUser.RoundMoney(grandtotal), 1, "");
                                }
                                else
                                {
                                    dataTable.Rows.Add(-1 * row.Id, Translate("lblTotal") + " " + row.Description + "*", ConnectedUser.RoundMoney(grandtotal), 1, "");
                                }

                                columnName = row.Description;
                                // Pay-method columns exist only in detail mode, so the total-row
                                // cell and its VAT split are filled only then. The split uses the
                                // method's ex-VAT sum, and VAT is the gross amount minus that sum.
                                // exvatrow > 0 holds only when the VAT rows were added after at
                                // least one other row.
                                if (dataTable.Columns.Contains(columnName))
                                {
                                    dataTable.Rows[totalRow][columnName] = ConnectedUser.RoundMoney(grandtotal);
                                    // add the ex vat for this element, the row exvatrow is only visible when there are more then one vate percentages.
                                    if (exvatrow > 0)
                                    {
                                        result = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumExVATByPayId(mFrom, mTo, mOwnerId, row.Id);
                                        if (result != null)
                                        {
                                            dataTable.Rows[exvatrow][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(result));
                                            dataTable.Rows[vatRow][columnName] = ConnectedUser.RoundMoney(paymethodtotal - Convert.ToDecimal(result));
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // add the non pay
                    columnName = Translate("lblNoPaymethod");
                    // This column exists only in detail mode. Its total-row cell gets the sales
                    // that have neither a pay method nor credit.
                    if (dataTable.Columns.Contains(columnName))
                    {
                        grandtotal = 0;
                        result = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumAmountNoPayIdNoCredit(mFrom, mTo, mOwnerId); // do not count credits
                        if (result != null)
                        {
                            grandtotal += Convert.ToDecimal(result);
                        }
                        dataTable.Rows[totalRow][columnName] = ConnectedUser.RoundMoney(grandtotal);
                        // add the vat for this element
                        if (exvatrow > 0)
                        {
                            // Unassigned sales use pay id 0 for the ex-VAT query. A null result
                            // counts as 0, and the VAT cell then holds the whole gross amount.
                            result = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumExVATByPayId(mFrom, mTo, mOwnerId, 0);
                            valuenumber = 0;
                            decimal? penColumn = valuenumber;
                            if (result != null)
                            {
                                penColumn = Convert.ToDecimal(result);
                            }
                            dataTable.Rows[exvatrow][columnName] = ConnectedUser.RoundMoney(penColumn.Value);
                            dataTable.Rows[vatRow][columnName] = ConnectedUser.RoundMoney(grandtotal - penColumn.Value);
                        }
                    }

                    // calculate the "total" for the no columns for addition to the lowerpart of the overview
                    result = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumAmountNoPayIdNoCredit(mFrom, mTo, mOwnerId); // do not count credits
                    // The same query runs again outside the column check, so the no-paymethod
                    // total row and its addition to total happen in every mode. A null result adds
                    // nothing.
                    if (result != null)
                    {
                        grandtotal = Convert.ToDecimal(result);
                        dataTable.Rows.Add(0, Translate("lblTotal") + " " + Translate("lblNoPaymethod"), ConnectedUser.RoundMoney(grandtotal), 0, "");
                        total += grandtotal;
                    }
                    else
                    {
                        grandtotal = 0.0m;
                    }


                    // the credit has its own column and hence, must also be added to the "normal" total line.
                    columnName = Translate("lblcredit");
                    // Credit column total: the amount paid with credit, rounded before it is
                    // stored, with its own ex-VAT query for the split.
                    if (dataTable.Columns.Contains(columnName))
                    {
                        grandtotal = 0.0m;
                        result = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumAmountPaidWithCredit(mFrom, mTo, mOwnerId);
                        if (result != null)
                        {
                            grandtotal += ConnectedUser.RoundMoney(Convert.ToDecimal(result));
                        }
                        dataTable.Rows[totalRow][columnName] = grandtotal;
                        // add the vat for this element
                        if (exvatrow > 0)
                        {
                            // A null ex-VAT sum for credit gives 0 ex VAT and puts the whole
                            // credit amount in the VAT cell.
                            result = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumExVatCredit(mFrom, mTo, mOwnerId);
                            summ = 0m;
                            decimal? penColumn = summ;
                            if (result != null)
                            {
                                penColumn = Convert.ToDecimal(result);
                            }
                            dataTable.Rows[exvatrow][columnName] = ConnectedUser.RoundMoney(penColumn.Value);
                            dataTable.Rows[vatRow][columnName] = ConnectedUser.RoundMoney(grandtotal - penColumn.Value);
                        }


                    }

                    // add credit used (it has its owm column)
                    grandtotal = 0.0m;
                    // The paid-with-credit amount gets its own row, and with mShowCredit fixed at
                    // "1" it is also added to total. The bold grand-total row that follows is
                    // therefore revenue pay methods plus unassigned sales plus paid with credit.
                    result = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumAmountPaidWithCredit(mFrom, mTo, mOwnerId);
                    if (result != null)
                    {
                        grandtotal = Convert.ToDecimal(result);
                        if (mShowCredit == "1")
                        {
                            dataTable.Rows.Add(0, Translate("lblPaidWithCredit"), ConnectedUser.RoundMoney(grandtotal));
                            total += grandtotal;
                        }
                        else
                        {
                            dataTable.Rows.Add(0, Translate("lblPaidWithCredit") + "*", ConnectedUser.RoundMoney(grandtotal));
                        }

                    }
                    else
                    {
                        grandtotal = 0.0m;
                    }

                    // add the grandtotal
                    dataTable.Rows.Add(0, Translate("lblTotal"), ConnectedUser.RoundMoney(total), 0, "BOLD");


                    // user mode
                    if (mWithDetails)
                    {
                        // add paymethod headings
                        // Here the credit additions NOT used are shown. (the box you can fill)
                        // show them without the revenuepart and if needed, calculate balance from credit
                        // show the total credits added
                        result = ConnectedUser.TableAdapters.MemberCreditTableAdapter.SumAmountCreditIn(mFrom, mTo, mOwnerId);
                        // Detail section, shown only with details. When credit was topped up in
                        // the period, two blank rows and an italic credit-added row follow. Each
                        // pay method's top-up amount is then written into that last row.
                        if (result != null && Convert.ToDecimal(result) != 0.0m)
                        {
                            dataTable.Rows.Add(0, "", 0, 0, "");
                            dataTable.Rows.Add(0, "", 0, 0, "");
                            // ITALIC marks these informational rows, which come after the grand
                            // total and are not part of it.
                            dataTable.Rows.Add(0, Translate("lblcreditadded"), ConnectedUser.RoundMoney(Convert.ToDecimal(result)), 0, "ITALIC");
                            lock (ConnectedUser.PayMethods)
                            {
                                foreach (PayMethod row in ConnectedUser.PayMethods)
                                {
                                    columnName = row.Description;
                                    result = ConnectedUser.TableAdapters.MemberCreditTableAdapter.SumAmountByPayId(mFrom, mTo, row.Id, mOwnerId);
                                    if (result != null)
                                    {
                                        // Per-pay-method credit amounts go into the italic
                                        // credit-added row that was just added. A pay method
                                        // without a matching column gets one here.
                                        if (!dataTable.Columns.Contains(columnName))
                                        {
                                            dataTable.Columns.Add(columnName, System.Type.GetType("System.Decimal"));
                                        }
                                        // Rows.Count - 1 points to the credit-added row only
                                        // because nothing else is added inside this loop.
                                        dataTable.Rows[dataTable.Rows.Count - 1][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(result));
                                    }
                                }
                            }
                        }
                        // Credit top-ups without a pay method, shown as an italic row. The row is
                        // added whenever the query returns non-null, even when the amount is zero.
                        result = ConnectedUser.TableAdapters.MemberCreditTableAdapter.SumAmountNoPayId(mFrom, mTo, mOwnerId);
                        if (result != null)
                        {
                            dataTable.Rows.Add(0, Translate("lblcreditnopayway"), ConnectedUser.RoundMoney(Convert.ToDecimal(result)), 0, "ITALIC");
                        }

                        // the opn credit total is not filtered on the period, what have members, the future is the future
                        result = ConnectedUser.TableAdapters.MemberTableAdapter.SumAllCredit(mOwnerId);
                        // Open credit of all members for this owner, read without the period
                        // filter, hence the snapshot label.
                        if (result != null)
                        {
                            dataTable.Rows.Add(0, SnapshotLabel("lblallopencredit"), ConnectedUser.RoundMoney(Convert.ToDecimal(result)), 0, "ITALIC");
                        }

                        //////////////////
                        // The same for Coupons
                        ////////////////// 
                        result = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumAmountBuyCoupon(mFrom, mTo, mOwnerId);
                        // Coupons sold in the period, shown only when non-zero. Per-method amounts
                        // go into that row, but only for pay-method columns that already exist;
                        // unlike the credit block, no columns are created here.
                        if (result != null && Convert.ToDecimal(result) != 0.0m)
                        {
                            dataTable.Rows.Add(0, Translate("lblCouponsBoughtInPeriod"), ConnectedUser.RoundMoney(Convert.ToDecimal(result)), 0, "ITALIC");
                            lock (ConnectedUser.PayMethods)
                            {
                                foreach (PayMethod row in ConnectedUser.PayMethods)
                                {
                                    columnName = row.Description;
                                    if (dataTable.Columns.Contains(columnName))
                                    {
                                        result = ConnectedUser.TableAdapters.MemberPosTableAdapter.SumAmountBuyCouponPayId(mFrom, mTo, row.Id, mOwnerId);
                                        if (result != null)
                                        {
                                            dataTable.Rows[dataTable.Rows.Count - 1][columnName] = ConnectedUser.RoundMoney(Convert.ToDecimal(result));
                                        }
                                    }
                                }
                            }
                        }


                        // Remaining value of unexpired coupons, filtered by neither owner nor
                        // period. It is labelled as a snapshot and skipped when zero.
                        result = ConnectedUser.TableAdapters.CouponTableAdapter.SumRemainderNotExpired();
                        if (result != null && Convert.ToDecimal(result) != 0.0m)
                        {
                            dataTable.Rows.Add(0, SnapshotLabel("lblallopencoupons"), ConnectedUser.RoundMoney(Convert.ToDecimal(result)), 0, "ITALIC");
                        }

                        // remove columns with value 0.00
                        lock (ConnectedUser.PayMethods)
                        {
                            // Drops pay-method columns whose values sum to 0 across all rows,
                            // including columns where positive and negative cells cancel out. VAT
                            // and credit columns are kept even when they are empty.
                            foreach (PayMethod row in ConnectedUser.PayMethods)
                            {
                                columnName = row.Description;
                                if (dataTable.Columns.Contains(columnName))
                                {
                                    if (dataTable.AsEnumerable().Sum(x => x.IsNull(columnName) ? 0.0m : Convert.ToDecimal(x[columnName])) == 0.0m)
                                    {
                                        dataTable.Columns.Remove(columnName);
                                    }
                                }
                            }
                        }
                        // The no-paymethod column is removed under the same zero-sum rule.
                        columnName = Translate("lblNoPaymethod");
                        if (dataTable.Columns.Contains(columnName))
                        {
                            if (dataTable.AsEnumerable().Sum(x => x.IsNull(columnName) ? 0.0m : Convert.ToDecimal(x[columnName])) == 0.0m)
                            {
                                dataTable.Columns.Remove(columnName);
                            }
                        }
                    }
                    // Captions are set last, once all columns exist. Dynamic columns keep their
                    // column names as captions.
                    dataTable.Columns["description"].Caption = Translate("LBLDESCRIPTION");
                    dataTable.Columns["total"].Caption = Translate("lblLineTotal");

                    return dataTable;
                }
            }
        }
    }

    /// <summary>
    /// Data holder for report lines, payments and VAT rates; all three properties are nullable and
    /// start null.
    /// </summary>
    public class RevenueReportData : BusinessObject
    {

        public List<RevenueReportItem>? RevenueReportItems { get; set; }
        public List<RevenuePayment>? RevenueReportPayments { get; set; }
        public DataLayer.DLMember.STMEMBERPOSDataTable? Vats { get; set; }
    }

    /// <summary>
    /// One report line: a nullable total and description, a LineType, and an optional list of VAT
    /// amounts.
    /// </summary>
    public class RevenueReportItem : BusinessObject
    {
        public decimal? total { get; set; }
        public string? description { get; set; }
        public LineType LineType { get; set; }
        public List<RevenueVatItem>? RevenueVat { get; set; }


    }
    /// <summary>
    /// Value type that pairs a VAT id with an amount. Items read from a list are copies, so
    /// changing one does not change the list.
    /// </summary>
    public struct RevenueVatItem
    {
        public int VatId { get; set; }
        public decimal VAtAmount { get; set; }
    }

    /// <summary>
    /// Struct holding four include flags and one report item. Its default value has all flags false
    /// and ReportItem null.
    /// </summary>
    public struct RevenueReportViewModel
    {
        public bool IncludeVat { get; set; }
        public bool IncludePayments { get; set; }
        public bool IncludeMoneyFlow { get; set; }
        public bool IncludeBalances { get; set; }
        public RevenueReportItemV1 ReportItem { get; set;}
    }
    /// <summary>
    /// Report body with optional sections. VatColumns starts as an empty dictionary, so it can be
    /// written to without a null check, while every list starts null.
    /// </summary>
    public class RevenueReportItemV1
    {
        public Dictionary<string, decimal?> VatColumns { get; set; } = new();
        public List<RevenueGroupModel>? RevenueGroups { get; set; }
        public List<RevenueTotalVATModel>? IncludeVat { get; set; }
        public List<RevenuePaymentDetailModel>? ReenuePaymentDetails { get; set; }
        public List<RevenuePaymentDetailModel>? IncludePayments { get; set; }
        public List<RevenueMoneyInOutModel>? IncludeMoneyFlow { get; set; }
        public List<RevenueStartAndEndBalanceModel>? IncludeBalances { get; set; }
    }

    public class RevenueGroupModel
    {
        public int RevenueId { get; set; }
        public string? Description { get; set; }
        public decimal? Total { get; set; }
    }

    /// <summary>
    /// VAT summary line. The Has flags default to false, and VatColumns starts empty.
    /// </summary>
    public class RevenueTotalVATModel
    {
        public string? Label { get; set; }
        public decimal? Total { get; set; }
        public string? Parcentage { get; set; }
        public decimal? TotalVat { get; set; }
        public bool HasExVat { get; set; }
        public bool HasVat { get; set; }
        public bool HasTotal { get; set; }
        public Dictionary<string, decimal?> VatColumns { get; set; } = new();
    }

    /// <summary>
    /// Payment detail line. Total is not nullable, so it defaults to 0 when unset.
    /// </summary>
    public class RevenuePaymentDetailModel
    {
        public int PayMethodId { get; set; }
        public string? Description { get; set; }
        public decimal Total { get; set; }
        public string? ImageHash { get; set; }
        public bool HasTotal { get; set; }
    }

    /// <summary>
    /// Money-flow line; the flags record whether the amount is money in or money out.
    /// </summary>
    public class RevenueMoneyInOutModel
    {
        public string? Description { get; set; }
        public decimal? Amount { get; set; }
        public bool HasMoneyIn { get; set; }
        public bool HasMoneyOut { get; set; }
    }
}
