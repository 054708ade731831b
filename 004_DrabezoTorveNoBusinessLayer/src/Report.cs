/*
 * Represents one row of the report table: its columns as properties, its access rows in the report
 * access table, and calls to a web API for parameter lists and rendered files. Each constructor
 * fixes which row the object wraps, and every member that uses Id reads that row, so a row must be
 * present before them. GetReportParamsWeb builds on GetReportParams, which keeps its last
 * successful answer in LastCacheReport. GetReport sends the chosen parameters, returns the file
 * bytes and then records the opening through RegisterOpened. ReportFactory inserts report and
 * access rows without building a Report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.BusinessLayer.General.Models;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Report : BusinessObject, IEntity
    {
        /// <summary>
        /// The wrapped data row; all column properties read and write it directly, so changes stay
        /// in memory until Update pushes them through the adapter.
        /// </summary>
        private readonly STREPORTRow mRow;
        /// <summary>
        /// Keeps the table that the row was found in or created from; the name constructor leaves
        /// it empty and takes its row from a separate table.
        /// </summary>
        private readonly STREPORTDataTable mReports;
        /// <summary>
        /// Cached file content for ReportObject, filled on first read.
        /// </summary>
        private byte[] mObject;
        private Drabezo.TorveNo.BusinessLayer.General.Models.ReportParameterFieldsResponse _LastCacheReport;
        
        public int Id => this.mRow.rep_id;
        /// <summary>
        /// lRepId.Value throws InvalidOperationException when the adapter returns no value.
        /// </summary>
        public int SelectLastRepId()
        {
            using (STREPORTTableAdapter adapter = this.TableAdapters.ReportTableAdapter)
            {
                int? lRepId = adapter.SelectLastRepId();
                return lRepId.Value;
            }
        }

        public Report(ConnectedUser aConnectedUser, STREPORTRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            this.mRow = aRow;
        }

        public Report(ConnectedUser aConnectedUser, int aRepId)
        {
            this.ConnectedUser = aConnectedUser;
            // Loads every report row and then looks the id up locally; when no row has that id,
            // FindByrep_id yields null and mRow is null.
            this.mReports = new STREPORTDataTable();
            using (STREPORTTableAdapter adapter = this.TableAdapters.ReportTableAdapter)
            {
                adapter.Fill(this.mReports);
            }

            this.mRow = mReports.FindByrep_id(aRepId);
        }

        public Report(ConnectedUser aConnectedUser, string aReportName)
        {
            this.ConnectedUser = aConnectedUser;
            this.mReports = new STREPORTDataTable();
            using (STREPORTTableAdapter adapter = this.TableAdapters.ReportTableAdapter)
            {
                // Only the first matching row is used when several reports share the name; an
                // empty result raises BLException with ReturnCodes.Error.
                STREPORTDataTable lReport = adapter.GetDataByReportName(aReportName);
                if (lReport.Rows.Count == 0)
                    throw new BLException(ReturnCodes.Error); // Not found
                this.mRow = (STREPORTRow)lReport.Rows[0];
            }
        }

        // use when adding new report
        public Report(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
            this.mReports = new STREPORTDataTable();
            // NewSTREPORTRow creates a row that is not added to mReports, so its columns start at
            // the table defaults until set.
            this.mRow = mReports.NewSTREPORTRow();
        }

        public int OwnerId
        {
            get => this.mRow.owner_id;
            set => this.mRow.owner_id = value;
        }

        public ReportType ReportType
        {
            get => (ReportType) this.mRow.report_type;
            set => this.mRow.report_type = (int) value;
        }

        public string Description
        {
            get => this.mRow.description;
            set => this.mRow.description = value;
        }

        public string Filename
        {
            get => this.mRow.filename;
            set => this.mRow.filename = value;
        }

        public string Folder
        {
            // A database null folder reads as an empty string, so callers never see null here.
            get => !this.mRow.IsfolderNull() ? this.mRow.folder : string.Empty;
            set => this.mRow.folder = value;
        }

        public string CreatedBy
        {
            get => this.mRow.created_by;
            set => this.mRow.created_by = value;
        }

        public DateTime CreatedOn
        {
            get => this.mRow.created_on;
            set => this.mRow.created_on = value;
        }

        public bool Active
        {
            get => this.mRow.active;
            set => this.mRow.active = value;
        }

        public byte[] ReportObject
        {
            get
            {
                // Loads the bytes once per object through SelectReport; later reads reuse mObject,
                // and assigning the property only replaces this in-memory copy, while
                // UpdateReportFile writes bytes to the database.
                if (this.mObject == null)
                    using (STREPORTTableAdapter adapter = this.TableAdapters.ReportTableAdapter)
                    {
                        this.mObject = adapter.SelectReport(this.Id);
                    }

                return this.mObject;
            }
            set => this.mObject = value;
        }

        public void RegisterOpened(string aOpenedBy)
        {
            // Any failure is logged and swallowed, so a caller such as GetReport still returns its
            // result when this write fails.
            try
            {
                using (SqlConnection lConn = this.ConnectedUser.GetConnection())
                using (SqlCommand lCmd = new SqlCommand("UPDATE General.STREPORT SET last_opened_on = @on, last_opened_by = @by WHERE rep_id = @id", lConn))
                {
                    lCmd.Parameters.AddWithValue("@on", this.ConnectedUser.Now);
                    // A null name is stored as an empty string, and the name is cut to 100
                    // characters.
                    lCmd.Parameters.AddWithValue("@by", BusinessObject.Truncate(aOpenedBy ?? string.Empty, 100));
                    lCmd.Parameters.AddWithValue("@id", this.Id);
                    lCmd.ExecuteNonQuery();
                }
            }
            catch (Exception lExp)
            {
                InsertLoggingError(lExp, "RegisterOpened");
            }
        }

        public void DeleteReportAccess()
        {
            using (STREPORTACCESSTableAdapter adapter = this.TableAdapters.ReportAccessTableAdapter)
            {
                adapter.DeleteByRepId(this.Id);
            }
        }

        /// <summary>
        /// Each access row adds to the employee list when emp_id is above zero and to the group
        /// list when group_id is above zero; a row with both set adds to both, and a row with both
        /// at zero adds to neither.
        /// </summary>
        public (List<int> lEmployeeIds, List<int> lGroupIds) GetAccess()
        {
            STREPORTACCESSDataTable table = new STREPORTACCESSDataTable();
            using (STREPORTACCESSTableAdapter adapter1 = this.TableAdapters.ReportAccessTableAdapter)
            {
                adapter1.FillByRepId(table, this.Id);
            }

            List<int> lEmployeeIds = new List<int>();
            List<int> lGroupIds = new List<int>();
            foreach (STREPORTACCESSRow row in table.Rows)
            {
                if (row.emp_id > 0)
                    lEmployeeIds.Add(row.emp_id);
                if (row.group_id > 0)
                    lGroupIds.Add(row.group_id);
            }

            return new (lEmployeeIds, lGroupIds);
        }

        /// <summary>
        /// Replaces all access rows: existing rows are deleted first, then each employee is
        /// inserted with group 0 and each group with employee 0, the same shape GetAccess reads
        /// back. Null arguments count as empty lists, so SetAccess(null, null) leaves the report
        /// with no access rows.
        /// </summary>
        public void SetAccess(IEnumerable<int> aEmployeeIds, IEnumerable<int> aGroupIds)
        {
            DeleteReportAccess();
            using (STREPORTACCESSTableAdapter lAdapter = TableAdapters.ReportAccessTableAdapter)
            {
                foreach (int empId in aEmployeeIds ?? Enumerable.Empty<int>())
                {
                    lAdapter.Insert(this.Id, 1, empId, 0);
                }
                foreach (int groupId in aGroupIds ?? Enumerable.Empty<int>())
                {
                    lAdapter.Insert(this.Id, 1, 0, groupId);
                }
            }
        }
        /// <summary>
        /// Writes to the row given by aRepId rather than this.Id, and does not touch the mObject
        /// cache, so a ReportObject already read on this object keeps the old bytes.
        /// </summary>
        public void UpdateReportFile(byte[] aReportBytes, string aFileName, int aRepId )
        {
            using (STREPORTTableAdapter adapter = this.TableAdapters.ReportTableAdapter)
            {
                adapter.UpdateReport(aReportBytes, aFileName, aRepId);
            }
        }

        public ReturnModel Update(string aEmployee = "")
        {
            ReturnModel lReturnModel = new ReturnModel();
            using (STREPORTTableAdapter adapter = this.TableAdapters.ReportTableAdapter)
            {
                // Sends the pending changes of mRow to the database; the returned model is a fresh
                // ReturnModel with its default values.
                adapter.Update(this.mRow);
            }

            return lReturnModel;
        }

        /// <summary>
        /// Deletes the current row.
        /// </summary>
        public bool Delete(string aEmployee = "")
        {
            // Access rows are removed before the report row, and false is returned whenever the
            // delete call completes without an exception.
            this.DeleteReportAccess();
            using (STREPORTTableAdapter adapter = this.TableAdapters.ReportTableAdapter)
            {
                adapter.Delete(this.Id);
                return false;
            }
        }

        /// <summary>
        /// For the Report, Invoice and VirtualFitness types, turns the API field list into labelled
        /// inputs; any other type gets a fixed MemberId and EmployeeId pair. When nothing is left
        /// to ask the user, it returns ready-to-run parameters in lRptParams instead of a field
        /// list.
        /// </summary>
        public async System.Threading.Tasks.Task<ReportParameterResponse> GetReportParamsWeb(ReportType aFileType, int ClubId = 0, int EmployeeId = 0)
        {
            ReportParameterResponse lReturnModel = new ReportParameterResponse();
            try
            {
                int reportId = this.Id;
                List<ReportParameterFieldViewModel> lParams = new List<ReportParameterFieldViewModel>();
                bool lHasOwner = false;
                if (aFileType == ReportType.Report || aFileType == ReportType.Invoice || aFileType == ReportType.VirtualFitness)
                {
                    string lOwnerField = "";
                    var apiResponse = await this.GetReportParams();
                    if (apiResponse.StatusCode == 0)
                    {
                        var lReportModel = apiResponse.Parameters;

                        if (lReportModel != null && lReportModel.Parameters != null)
                        {
                            // The checks run in order and the first match wins, all on the
                            // lowercased name: a field called EndDate contains "date" and so gets
                            // the From label, not the To label, while OwnerDate is treated as the
                            // owner field.
                            foreach (ReportParameterField field in lReportModel.Parameters)
                            {
                                if (field.Field.ToLower().Contains("owner"))
                                {
                                    lHasOwner = true;
                                    lOwnerField = field.Field;
                                    // Only the last owner field found is kept in lOwnerField.
                                    lParams.Add(new ReportParameterFieldViewModel { Field = "owner", OrignalFieldName = field.Field, FieldType = field.FieldType });
                                }
                                else if (field.Field.ToLower().Contains("van") || field.Field.ToLower().Contains("from") || field.Field.ToLower().Contains("date"))
                                {
                                    lParams.Add(new ReportParameterFieldViewModel { Field = this.Translate("lblFrom"), OrignalFieldName = field.Field, FieldType = field.FieldType });
                                }
                                else if (field.Field.ToLower().Contains("tot") || field.Field.ToLower().Contains("end"))
                                {
                                    lParams.Add(new ReportParameterFieldViewModel { Field = this.Translate("lblto"), OrignalFieldName = field.Field, FieldType = field.FieldType });
                                }
                                else
                                {
                                    // A blank field name gets the translated filter label; any
                                    // other name is shown unchanged.
                                    lParams.Add(new ReportParameterFieldViewModel { Field = string.IsNullOrEmpty(field.Field.Trim()) ? this.Translate("lblfilter") : field.Field.ToString(), OrignalFieldName = field.Field, FieldType = field.FieldType });
                                }
                            }
                            // True when the API gave no fields, or when the only field is the
                            // owner field, which the caller fills from ClubId without asking.
                            if (lParams.Count <= 0 || (lParams.Count == 1 & lHasOwner) == true)
                            {
                                List<ReportParameter> lReportParameters = new List<ReportParameter>();
                                if (lHasOwner == true)
                                {
                                    lReportParameters.Add(new ReportParameter(lOwnerField, ClubId.ToString()));
                                }
                                // StatusCode is not set on this path, so it keeps the value
                                // ReportParameterResponse starts with.
                                lReturnModel.lRptParams = new ReportParameters { EmployeeId = EmployeeId, ReportId = reportId, Parameters = lReportParameters };
                                return lReturnModel;
                            }
                        }
                        lReturnModel.StatusCode = ReturnCodes.Success;
                        lReturnModel.lParams = lParams;
                        lReturnModel.lHasOwner = lHasOwner;
                        return lReturnModel;

                    }

                    // Reached whenever GetReportParams returns a non-zero status; the API message
                    // is passed on.
                    lReturnModel.StatusCode = ReturnCodes.Error;
                    lReturnModel.Message = "Something went wrong: httpResponse.Result " + apiResponse.Message;
                    return lReturnModel;
                }
                
                lParams.Add(new ReportParameterFieldViewModel { Field = "MemberId", OrignalFieldName = "MemberId", FieldType = 6 });
                lParams.Add(new ReportParameterFieldViewModel { Field = "EmployeeId", OrignalFieldName = "EmployeeId", FieldType = 6 });

                lReturnModel.lParams = lParams;
                lReturnModel.lHasOwner = lHasOwner;

                lReturnModel.StatusCode = ReturnCodes.Success;
                lReturnModel.Message = "";
                return lReturnModel;
            }
            catch (Exception ex)
            {
                // StatusCode is left at its initial value here as well; only Message carries the
                // exception text.
                lReturnModel.Message = ex.Message;
                return lReturnModel;
            }
        }

        /// <summary>
        /// Fetches the parameter definitions for this report from the API, or returns the cached
        /// answer. Only an answer whose status is "OK" is cached, so an error is fetched again on
        /// the next call. The cache lives on this instance only.
        /// </summary>
        public async System.Threading.Tasks.Task<ReportParameterFieldsResponse> GetReportParams()
        {
            ReportParameterFieldsResponse lReturnModel = new ReportParameterFieldsResponse();
            try
            {
                if (this.LastCacheReport != null)
                    return this.LastCacheReport;

                string url = "/api/Report/GetReportModel?id=" + this.Id.ToString();

                Dictionary<string, string> headers = new Dictionary<string, string>();

                HttpClientHelper cl = new HttpClientHelper(new System.Net.Http.HttpClient(), this.ConnectedUser.GetGenapiUrl());
                cl.AddApplicationJsonHeader();
                // The x-encrypted-token header is the Base64 text of the UTF-8 bytes of the
                // database name.
                string encodedToken = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ConnectedUser.DatabaseName));
                headers.Add("x-encrypted-token", encodedToken);
                if (this.ConnectedUser.SecureContextHeaderValue != null)
                    headers.Add("x-secure-context", this.ConnectedUser.SecureContextHeaderValue);

                headers.Add("x_auth_token", "YOUR_AUTH_TOKEN");

                cl.AddHeader(headers);
                System.Net.Http.HttpResponseMessage httpResponse = await cl.Get(url);

                if (httpResponse.IsSuccessStatusCode)
                {
                    // The body is a JSON envelope; its Data member is converted back to a string
                    // and deserialized a second time as ReportParameterFields.
                    APIHttpResponse apiResponse = CommonHelper.DeserializeObject<APIHttpResponse>(httpResponse.Content.ReadAsStringAsync().Result);

                    if (apiResponse.Status == "OK")
                    {
                        var lReportModel = CommonHelper.DeserializeObject<ReportParameterFields>(apiResponse.Data.ToString());

                        lReturnModel.Parameters = lReportModel;
                        lReturnModel.StatusCode = ReturnCodes.Success;
                        this.LastCacheReport = lReturnModel;
                    }
                    else
                    {
                        lReturnModel.StatusCode = ReturnCodes.Error;
                        lReturnModel.Message = apiResponse.Message;
                    }
                }
                else
                {

                    string responses = await httpResponse.Content.ReadAsStringAsync();
                    // On a non-success status code the response body is logged and returned in
                    // Message.
                    InsertLoggingError("Something went wrong: httpResponse.Result " + responses, "GetReportParams");
                    lReturnModel.StatusCode = ReturnCodes.Error;
                    lReturnModel.Message = "Something went wrong: httpResponse.Result " + responses;

                }

                return lReturnModel;


            }
            catch (Exception Ex)
            {

                this.InsertLoggingError(Ex, "GetReportParams");
                lReturnModel.StatusCode = ReturnCodes.Error;
                lReturnModel.Message = Ex.Message;
                return lReturnModel;
            }
        }


        /// <summary>
        /// Requests the rendered report file for aParams and fills bytes, file name and content
        /// type. Errors from reading the body give a "Something went wrong:" message; other
        /// exceptions give "Error:". Each failure is logged and no exception reaches the caller.
        /// </summary>
        public async System.Threading.Tasks.Task<ReportResponse> GetReport(ReportParameters aParams)
        {
            ReportResponse lReturnModel = new ReportResponse();
            try
            {
                if (aParams.Parameters != null)
                {
                    // The match is case-sensitive, so only a field whose name contains lowercase
                    // "owner" is overwritten, and only the first such field gets ClubId.
                    if (aParams.Parameters.Where(x => x.Field.Contains("owner")).Any())
                    {
                        aParams.Parameters.Where(x => x.Field.Contains("owner")).FirstOrDefault().value = Convert.ToString(aParams.ClubId);
                    }
                }

                // The url carries no parameters; the number of the token made here goes in the
                // x-request-id header.
                Token token = this.ConnectedUser.TokenFactory.AddReport(aParams.ReportId, aParams.FullName, aParams);

                string url = "/api/report/GetReport";

                Dictionary<string, string> headers = new Dictionary<string, string>();

                HttpClientHelper cl = new HttpClientHelper(new System.Net.Http.HttpClient(), this.ConnectedUser.GetGenapiUrl());
                cl.AddApplicationJsonHeader();
                headers.Add("x-request-id", token.TokenNo.ToString());
                string encodedToken = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ConnectedUser.DatabaseName));
                headers.Add("x-encrypted-token", encodedToken);

                headers.Add("x_auth_token", "YOUR_AUTH_TOKEN");

                if (this.ConnectedUser.SecureContextHeaderValue != null)
                    headers.Add("x-secure-context", this.ConnectedUser.SecureContextHeaderValue);
                cl.AddHeader(headers);
                System.Net.Http.HttpResponseMessage httpResponse = await cl.Get(url);

                try
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        try
                        {

                            var bytes = await httpResponse.Content.ReadAsByteArrayAsync();

                            // Default name is the current local time as day, month, year, hours,
                            // minutes and seconds digits followed by .pdf, used only when the
                            // response has no Content-Disposition header.
                            var filename = string.Format("{0:ddMMyyyyHHmmss}.pdf", DateTime.Now);
                            var contentType = httpResponse.Content.Headers.ContentType?.MediaType ?? "application/octet-stream";

                            if (httpResponse.Content.Headers.ContentDisposition != null)
                            {
                                // With a Content-Disposition header whose FileName is absent, the
                                // file name becomes null rather than the default.
                                filename = httpResponse.Content.Headers.ContentDisposition.FileName?.Trim('"');
                            }

                            lReturnModel.FileBytes = bytes;
                            lReturnModel.FileName = filename;
                            lReturnModel.FileType = contentType;
                            lReturnModel.StatusCode = ReturnCodes.Success;
                            // Called only after a successful download; any error it hits is logged
                            // inside it and does not change the result.
                            this.RegisterOpened(aParams.FullName);
                            return lReturnModel;
                        }
                        catch (Exception ex)
                        {
                            InsertLoggingError(ex, "GetReport");
                            lReturnModel.StatusCode = ReturnCodes.Error;
                            lReturnModel.Message = "Something went wrong: " + ex.Message;
                        }
                    }
                    else
                    {
                        string responses = await httpResponse.Content.ReadAsStringAsync();
                        InsertLoggingError("Something went wrong: " + responses, "GetReport");
                        lReturnModel.StatusCode = ReturnCodes.Error;
                        lReturnModel.Message = "Something went wrong: " + responses;
                    }

                }
                catch (Exception ex)
                {
                    InsertLoggingError(ex, "GetReport");
                    lReturnModel.StatusCode = ReturnCodes.Error;
                    lReturnModel.Message = "Error: " + ex.Message;
                }

            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "GetReport");
                lReturnModel.StatusCode = ReturnCodes.Error;
                lReturnModel.Message = "Error: " + ex.Message;
            }
            return lReturnModel;
        }

        /// <summary>
        /// Unlike GetReport, this posts aParams as the request body, waits up to ten minutes,
        /// leaves owner fields as given, sets no FileType and does not call RegisterOpened.
        /// </summary>
        public async System.Threading.Tasks.Task<ReportResponse> GetReportById(ReportParameters aParams)
        {
            ReportResponse lReturnModel = new ReportResponse();
            try
            {
                string url = "/api/report/DownloadReportById";

                Dictionary<string, string> headers = new Dictionary<string, string>();

                HttpClientHelper cl = new HttpClientHelper(new System.Net.Http.HttpClient { Timeout = TimeSpan.FromMinutes(10) }, this.ConnectedUser.GetGenapiUrl());
                cl.AddApplicationJsonHeader();
                string encodedToken = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ConnectedUser.DatabaseName));
                headers.Add("x-encrypted-token", encodedToken);

                headers.Add("x_auth_token", "YOUR_AUTH_TOKEN");

                if (this.ConnectedUser.SecureContextHeaderValue != null)
                    headers.Add("x-secure-context", this.ConnectedUser.SecureContextHeaderValue);
                cl.AddHeader(headers);
                System.Net.Http.HttpResponseMessage httpResponse = await cl.Post(aParams, url);

                try
                {
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        try
                        {

                            var bytes = await httpResponse.Content.ReadAsByteArrayAsync();
                            var filename = string.Format("{0:ddMMyyyyHHmmss}.pdf", DateTime.Now);

                            if (httpResponse.Content.Headers.ContentDisposition != null)
                            {
                                filename = httpResponse.Content.Headers.ContentDisposition.FileName?.Trim('"');
                            }

                            lReturnModel.FileBytes = bytes;
                            lReturnModel.FileName = filename;
                            lReturnModel.StatusCode = ReturnCodes.Success;
                            return lReturnModel;
                        }
                        catch (Exception ex)
                        {
                            InsertLoggingError(ex, "GetReportById");
                            lReturnModel.StatusCode = ReturnCodes.Error;
                            lReturnModel.Message = "Something went wrong: " + ex.Message;
                        }
                    }
                    else
                    {
                        string responses = await httpResponse.Content.ReadAsStringAsync();
                        InsertLoggingError("Something went wrong: " + responses, "GetReportById");
                        lReturnModel.StatusCode = ReturnCodes.Error;
                        lReturnModel.Message = "Something went wrong: " + responses;
                    }

                }
                catch (Exception ex)
                {
                    InsertLoggingError(ex, "GetReportById");
                    lReturnModel.StatusCode = ReturnCodes.Error;
                    lReturnModel.Message = "Error: " + ex.Message;
                }

            }
            catch (Exception ex)
            {
                InsertLoggingError(ex, "GetReportById");
                lReturnModel.StatusCode = ReturnCodes.Error;
                lReturnModel.Message = "Error: " + ex.Message;
            }
            return lReturnModel;
        }

        /// <summary>
        /// Public setter lets a caller assign null to force GetReportParams to call the API again.
        /// </summary>
        public  Drabezo.TorveNo.BusinessLayer.General.Models.ReportParameterFieldsResponse LastCacheReport
        {
            get => _LastCacheReport;
            set => _LastCacheReport = value;
        }
    }



    // factory class responsible for adding report records.
    public class ReportFactory : BusinessObject
    {
        public ReportFactory(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Inserts a new row without file content; the new id is not returned, so a caller needing
        /// it must read it separately, for example with Report.SelectLastRepId.
        /// </summary>
        public void AddReport(bool aActive, string aDescription, string aFolderName, string aCreatedBy, int aType)
        {
            using (STREPORTTableAdapter adapter = this.TableAdapters.ReportTableAdapter)
            {
                adapter.InsertReport(aActive, aDescription, aFolderName, aCreatedBy, aType, 0);
            }
        }

        public void AddReportAccess(int aRepId, int aEmpId, int aGroupId)
        {
            using (STREPORTACCESSTableAdapter adapter = this.TableAdapters.ReportAccessTableAdapter)
            {
                // Uses the same fixed second value as SetAccess; pass 0 for whichever of employee
                // or group does not apply so access checks treat the row as one kind only.
                adapter.Insert(aRepId, 1, aEmpId, aGroupId);
            }
        }
    }
}
