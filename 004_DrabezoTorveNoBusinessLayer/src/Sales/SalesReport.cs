/*
 * Runs dbo.GETSALESREPORT and reshapes its result into a display table. GetReport sends result
 * types and owners as table-valued id lists, plus the period and two int flags. It maps the first
 * result set, and the second one when employees are requested, into a DLSales dataset.
 * GetSaleReport copies the summary rows into a flat table and adds one column per employee in the
 * detail rows, filled with counts. When details are requested, it also adds a percentage column
 * relative to the nearest preceding parent row. Finally it captions the visible columns and
 * removes its helper columns.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using SSD = System.Data;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;



namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class SalesReport : BusinessObject
    {

        #region consturctors

        public SalesReport(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }
        #endregion
        public DataLayer.DLSales GetReport(List<int> aResultTypes, List<int> aOwnerIds, DateTime aFrom, DateTime aTo, bool aDetails, bool aEmployees)
        {
            using (SqlCommand tCmd = new SqlCommand(@"dbo.GETSALESREPORT", ConnectedUser.GetConnection()))
            {
                tCmd.CommandType = SSD.CommandType.StoredProcedure;
                // CommandTimeout is in seconds, so 10000 allows about 2.8 hours before the call is
                // abandoned.
                tCmd.CommandTimeout = 10000;

                tCmd.Parameters.Clear();
                // The id tables are disposed only when the using blocks end, after Fill, because
                // the structured parameters refer to them until the command has run.
                using (SSD.DataTable resultTypes = new SSD.DataTable())
                {
                    //Columns of id should be same as definded in sql
                    resultTypes.Columns.Add(new SSD.DataColumn("ID", typeof(int)));
                    foreach (int tID in aResultTypes)
                    {
                        resultTypes.Rows.Add(tID);
                    }
                    SqlParameter param = tCmd.Parameters.AddWithValue("@result_types", resultTypes);
                    //Datatype should be structured
                    param.SqlDbType = SSD.SqlDbType.Structured;
                    //Should be same name as defined in sql
                    param.TypeName = "dbo.IdTableType";

                    using (SSD.DataTable ownerTypes = new SSD.DataTable())
                    {
                        //Columns of id should be same as definded in sql
                        ownerTypes.Columns.Add(new SSD.DataColumn("ID", typeof(int)));
                        foreach (int tID in aOwnerIds)
                        {
                            ownerTypes.Rows.Add(tID);
                        }
                        SqlParameter ownerParam = tCmd.Parameters.AddWithValue("@owner_ids", ownerTypes);
                        //Datatype should be structured
                        ownerParam.SqlDbType = SSD.SqlDbType.Structured;
                        //Should be same name as defined in sql
                        ownerParam.TypeName = "dbo.IdTableType";

                        tCmd.Parameters.Add(new SqlParameter("@fromdate", aFrom));
                        tCmd.Parameters.Add(new SqlParameter("@todate", aTo));

                        // The two branches differ only in the value argument of this long
                        // SqlParameter overload: 1 when set, 0 otherwise.
                        if(aDetails)
                            tCmd.Parameters.Add(new SqlParameter("@details", SSD.SqlDbType.Int, 8, SSD.ParameterDirection.Input, 0, 0, "details", SSD.DataRowVersion.Current, false, 1, "", "", ""));
                        else
                            tCmd.Parameters.Add(new SqlParameter("@details", SSD.SqlDbType.Int, 8, SSD.ParameterDirection.Input, 0, 0, "details", SSD.DataRowVersion.Current, false, 0, "", "", ""));

                        if (aEmployees)
                            tCmd.Parameters.Add(new SqlParameter("@showemp", SSD.SqlDbType.Int, 8, SSD.ParameterDirection.Input, 0, 0, "showemp", SSD.DataRowVersion.Current, false, 1, "", "", ""));
                        else
                            tCmd.Parameters.Add(new SqlParameter("@showemp", SSD.SqlDbType.Int, 8, SSD.ParameterDirection.Input, 0, 0, "showemp", SSD.DataRowVersion.Current, false, 0, "", "", ""));


                        using (SqlDataAdapter tDataAdapter = new SqlDataAdapter(tCmd))
                        {
                            // The first result set goes to STSTEPRESULTTYPEREPORT. The second is
                            // mapped to the detail table only when aEmployees is true, which is
                            // the only case in which GetSaleReport reads that table.
                            tDataAdapter.TableMappings.Add("Table", "STSTEPRESULTTYPEREPORT");
                            if (aEmployees)
                            {
                                tDataAdapter.TableMappings.Add("Table1", "STSTEPRESULTTYPEREPORTDETAIL");
                            }
                            DataLayer.DLSales tReport = new DataLayer.DLSales();
                            tDataAdapter.Fill(tReport);

                            return tReport;
                        }
                    }
                }
            }

        }

        
        /// <summary>
        /// The catch only rethrows, so any exception from the query or from the reshaping reaches
        /// the caller unchanged.
        /// </summary>
        public SSD.DataTable GetSaleReport(List<int> aResultTypes, List<int> aOwnerIds, DateTime aFrom, DateTime aTo, bool aHasDetails, bool aHasEmployees)
        {
            SSD.DataTable resultTable = new SSD.DataTable();
            try
            {
                DataLayer.DLSales report = GetReport(aResultTypes, aOwnerIds, aFrom, aTo, aHasDetails, aHasEmployees);

                // IsChild, ResultId and ResultType are helper columns. They drive the per-employee
                // and percentage steps below and are removed before the table is returned.
                resultTable.Columns.Add("Description", typeof(string));
                resultTable.Columns.Add("Total", typeof(int));
                resultTable.Columns.Add("IsChild", typeof(int));
                resultTable.Columns.Add("ResultId", typeof(int));
                resultTable.Columns.Add("ResultType", typeof(string));

                foreach (DataLayer.DLSales.STSTEPRESULTTYPEREPORTRow resultType in report.STSTEPRESULTTYPEREPORT)
                {
                    // Null fields become an empty string or 0. ResultType is a string column, so
                    // result_type is stored as text and parsed back to an int later.
                    resultTable.Rows.Add(resultType.IsdescriptionNull() ? "" : resultType.description,
                                            resultType.IstotalNull() ? 0 : resultType.total,
                                            resultType.IsischildNull() ? 0 : resultType.ischild,
                                            resultType.Isresult_idNull() ? 0 : resultType.result_id,
                                            resultType.Isresult_typeNull() ? 0 : resultType.result_type);
                }

                if (report != null)
                {
                    if(aHasEmployees)
                    {
                        foreach (DataLayer.DLSales.STSTEPRESULTTYPEREPORTDETAILRow result in report.STSTEPRESULTTYPEREPORTDETAIL)
                        {
                            if (!(result.Isfinished_by_emp_idNull()))
                            {
                                // Each employee column is named EMP_ plus the employee id, for
                                // example EMP_42. It is created once per distinct non-null id, in
                                // order of first appearance.
                                string colName = "EMP_" + result.finished_by_emp_id;

                                if (!(resultTable.Columns.Contains(colName)))
                                {
                                    SSD.DataColumn dataColumn = new SSD.DataColumn(colName, typeof(decimal));
                                    Employee tEmployee = ConnectedUser.Employees.FindById((int)result["finished_by_emp_id"]);
                                    // The caption is the first name. If the first name has fewer
                                    // than two non-space characters, Name is used instead, and an
                                    // unknown employee gets an empty caption.
                                    string tEmployeeName = tEmployee?.FirstName ?? string.Empty;
                                    if (tEmployeeName.Trim().Length < 2)
                                    {
                                        tEmployeeName = tEmployee?.Name ?? string.Empty;  
                                    }
                                    dataColumn.ColumnName = colName;
                                    dataColumn.Caption = tEmployeeName;
                                    resultTable.Columns.Add(dataColumn);
                                }
                            }
                        }

                        // Every detail row is matched against every report row. A later detail row
                        // for the same employee and report row overwrites the value written
                        // earlier.
                        foreach (DataLayer.DLSales.STSTEPRESULTTYPEREPORTDETAILRow result in report.STSTEPRESULTTYPEREPORTDETAIL)
                        {
                            foreach (SSD.DataRow row in resultTable.Rows)
                            {
                                if (!(result.Isfinished_by_emp_idNull()))
                                {
                                    int resultType;
                                    // If the text in ResultId or ResultType does not parse, the
                                    // TryParse out value stays 0, and matching continues with 0.
                                    if (int.TryParse(Convert.ToString(row["ResultId"]), out int resultId))
                                    {
                                        resultId = Convert.ToInt32(row["ResultId"]);
                                    }

                                    if (int.TryParse(Convert.ToString(row["ResultType"]), out resultType))
                                    {
                                        resultType = Convert.ToInt32(row["ResultType"]);
                                    }

                                    int isChild = Convert.ToInt32(row["IsChild"]);
                                    int countByEmp = 0;
                                    int empId = result.finished_by_emp_id;
                                    // A parent row (IsChild 0) gets the sum of cnt over all detail
                                    // rows with its result_type for this employee. For example,
                                    // cnt 2 and cnt 4 give 6 in EMP_5. A child row takes the
                                    // current detail row's cnt.
                                    if (isChild == 0)
                                    {

                                        countByEmp = report.STSTEPRESULTTYPEREPORTDETAIL.Where(x => !(x.Isfinished_by_emp_idNull()) && x.result_type == resultType && x.finished_by_emp_id == empId).Sum(x => x.cnt);
                                    }
                                    else
                                    {
                                        countByEmp = result.cnt;
                                    }

                                    // Parent rows are matched on result_type and child rows on
                                    // result_id. Rows that match neither keep their employee cell
                                    // empty.
                                    if ((result.result_type == resultType && isChild == 0) || (result.result_id == resultId && isChild == 1))
                                    {
                                        string colName = "EMP_" + empId;
                                        // The loop looks the column up by name and writes the
                                        // count into the first match.
                                        foreach (SSD.DataColumn col in resultTable.Columns)
                                        {
                                            if (col.ColumnName == colName)
                                            {
                                                row[colName] = countByEmp;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                        }

                    }
                    // AllTodos carries the Total of the most recent parent row across iterations.
                    // Each child's percentage is therefore relative to the parent row that
                    // precedes it in the procedure's row order.
                    int AllTodos = 0;
                    decimal percentage = 0; ;
                    if (aHasDetails)
                    {
                        resultTable.Columns.Add("Percentage", typeof(decimal));
                    }
                    foreach (SSD.DataRow row in resultTable.Rows)
                    {
                        int resultId;
                        if (int.TryParse(Convert.ToString(row["ResultId"]), out resultId))
                        {
                            resultId = Convert.ToInt32(row["ResultId"]);
                        }
                        int resultType;
                        if (int.TryParse(Convert.ToString(row["ResultType"]), out resultType))
                        {
                            resultType = Convert.ToInt32(row["ResultType"]);
                        }
                        // A parent row gets 100. A child gets its Total as a share of the parent
                        // Total, rounded to two decimals; for example, 3 of 8 gives 37.5. A child
                        // with a zero parent total, or one that comes before any parent, gets 0.
                        if (Convert.ToInt32(row["IsChild"]) == 0)
                        {
                            AllTodos = Convert.ToInt32(row["Total"]);
                            percentage = 100;
                        }
                        else if (AllTodos > 0)
                        {
                            percentage = Math.Round((Convert.ToDecimal(row["Total"]) * 100 / AllTodos), 2);
                        }
                        else
                        {
                            percentage = 0;
                        }

                        // Percentages are computed for every row but stored only when the
                        // Percentage column was added.
                        if (aHasDetails)
                        {
                            row["Percentage"] = percentage;
                        }
                    }
                }

                // Only the Description and Total captions are translated here, while employee
                // columns keep the captions set above. After the helper columns are removed, the
                // table holds Description, Total, any employee columns and, with details,
                // Percentage.
                resultTable.Columns["Description"].Caption = Translate("LBLDESCRIPTION");
                resultTable.Columns["Total"].Caption = Translate("lbltotal");
                if (resultTable.Columns.Contains("IsChild"))
                {
                    resultTable.Columns.Remove("IsChild");
                }
                if (resultTable.Columns.Contains("ResultId"))
                {
                    resultTable.Columns.Remove("ResultId");
                }
                if (resultTable.Columns.Contains("ResultType"))
                {
                    resultTable.Columns.Remove("ResultType");
                }

                return resultTable;
            }
            catch (Exception)
            {
                throw;
            }

        }

    }
}
