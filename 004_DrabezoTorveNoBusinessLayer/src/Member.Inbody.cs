using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Member
    {
        private const string InbodyImportUrl = "/api/inbody/import";

        /// <summary>
        /// Imports the member's latest InBody weighing as a fit test of the given type. The backend at
        /// genapi_url fetches it for the InBody user id; with aPreview it only describes the weighing
        /// in Message, without it the test is stored. Failure is returned, never thrown.
        /// </summary>
        public ReturnModel ImportInbody(int aTestTypeId, Employee aEmployee, bool aPreview, string aUserId)
        {
            try
            {
                var lModel = new
                {
                    MemberId,
                    TestTypeId = aTestTypeId,
                    EmployeeId = aEmployee?.Id ?? 1,
                    EmployeeName = aEmployee?.FullName ?? string.Empty,
                    Preview = aPreview,
                    UserId = aUserId ?? string.Empty,
                    LanguageId = LanguageId
                };
                var lClient = new HttpClientHelper(new HttpClient(), ConnectedUser.GetGenapiUrl());
                lClient.AddApplicationJsonHeader();
                var lHeader = new Dictionary<string, string>
                {
                    { "x-encrypted-token", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ConnectedUser.DatabaseName)) }
                };
                var lSecureContext = ConnectedUser.SecureContextHeaderValue;
                if (lSecureContext != null)
                    lHeader.Add("x-secure-context", lSecureContext);
                lClient.AddHeader(lHeader);

                // Task.Run keeps the awaited call off the caller's synchronization context.
                var lResponse = Task.Run(() => lClient.Post(lModel, InbodyImportUrl)).Result;
                var lBody = Task.Run(() => lResponse.Content.ReadAsStringAsync()).Result ?? string.Empty;
                if (!lResponse.IsSuccessStatusCode)
                {
                    ConnectedUser.InsertLoggingError(string.Format("InBody import failed ({0}): {1}", (int)lResponse.StatusCode, lBody), "ImportInbody");
                    return new ReturnModel(lBody, ReturnCodes.Error);
                }
                return new ReturnModel(lBody, ReturnCodes.Success);
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError(ex, "ImportInbody");
                return new ReturnModel(ex.GetBaseException());
            }
        }
    }
}
