/*
 * Posts a model as JSON to three processing endpoints and one PDF endpoint under
 * ConnectedUser.GetGenapiUrl(), blocking until each asynchronous HTTP call completes. Post builds
 * a new client with database, auth and optional secure-context headers for every request. Send
 * turns the text reply into a ReturnModel marked Success or Error, while GetPdf returns the raw
 * bytes or null. Non-success statuses and exceptions are logged through ConnectedUser and turned
 * into return values, not rethrown.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Integrations.Tanita
{
    public class TanitaClient : BusinessObject
    {
        private const string PdfUrl = "/api/tanita/pdf";
        private const string ProcessUrl = "/api/tanita/process";
        private const string ProcessMlUrl = "/api/tanita/processml";
        private const string InvalidDataUrl = "/api/tanita/invalidata";

        public TanitaClient(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public byte[] GetPdf(TanitaModel aModel)
        {
            try
            {
                // Task.Run plus .Result makes the call synchronous. The async work runs on a
                // thread-pool thread rather than on the caller's context.
                var lResponse = Task.Run(() => Post(PdfUrl, aModel)).Result;
                if (!lResponse.IsSuccessStatusCode)
                {
                    // The body is read only for the log text. Callers get null both for an HTTP
                    // failure and for an exception, so they cannot tell the two apart.
                    ConnectedUser.InsertLoggingError(string.Format("Tanita pdf failed ({0}): {1}", (int)lResponse.StatusCode, ReadBody(lResponse)), "GetPdf");
                    return null;
                }

                return Task.Run(() => lResponse.Content.ReadAsByteArrayAsync()).Result;
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError(ex, "GetPdf");
                return null;
            }
        }

        public ReturnModel Process(TanitaModel aModel)
        {
            return Send(ProcessUrl, aModel);
        }

        public ReturnModel ProcessMl(TanitaModel aModel)
        {
            return Send(ProcessMlUrl, aModel);
        }

        public ReturnModel ReportInvalidData(TanitaInvalidModel aModel)
        {
            return Send(InvalidDataUrl, aModel);
        }

        private ReturnModel Send(string aUrl, object aModel)
        {
            try
            {
                var lResponse = Task.Run(() => Post(aUrl, aModel)).Result;
                // The body is read before the status check, so an error reply's text reaches both
                // the log and the returned ReturnModel.
                var lBody = ReadBody(lResponse);
                if (!lResponse.IsSuccessStatusCode)
                {
                    ConnectedUser.InsertLoggingError(string.Format("Tanita {0} failed ({1}): {2}", aUrl, (int)lResponse.StatusCode, lBody), "Send");
                    // The unwrapped reply body is passed on together with ReturnCodes.Error, so
                    // callers can inspect what the server said.
                    return new ReturnModel(lBody, ReturnCodes.Error);
                }

                // The successful reply body is logged in every mode except disabled.
                if (ConnectedUser.LoggingMode != LoggingMode.Disabled)
                    ConnectedUser.InsertLoggingInformation(lBody, "Tanita");
                return new ReturnModel(lBody, ReturnCodes.Success);
            }
            catch (Exception ex)
            {
                ConnectedUser.InsertLoggingError(ex, "Send");
                // The exception is wrapped in the returned model. Callers of Process, ProcessMl
                // and ReportInvalidData check the return code rather than catching.
                return new ReturnModel(ex);
            }
        }

        private Task<HttpResponseMessage> Post(string aUrl, object aModel)
        {
            // A new HttpClient and helper are created on every request, so headers never carry
            // over between calls.
            var lClient = new HttpClientHelper(new HttpClient(), ConnectedUser.GetGenapiUrl());
            lClient.AddApplicationJsonHeader();

            // The token header is the Base64 of the UTF-8 database name; for example, a database
            // named abc is sent as YWJj.
            var lHeader = new System.Collections.Generic.Dictionary<string, string>
            {
                {
                    "x-encrypted-token",
                    System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(ConnectedUser.DatabaseName))
                },
                {
                    "x_auth_token",
                    "YOUR_GENAPI_AUTH_TOKEN"
                }
            };
            var lSecureContext = ConnectedUser.SecureContextHeaderValue;
            // The secure-context header is added only when the value is non-null; an empty string
            // would still be sent.
            if (lSecureContext != null)
                lHeader.Add("x-secure-context", lSecureContext);
            lClient.AddHeader(lHeader);

            return lClient.Post(aModel, aUrl);
        }

        /// <summary>
        /// Returns the reply text with one layer of JSON string quoting removed, or an empty string
        /// when the content is null or cannot be read.
        /// </summary>
        private static string ReadBody(HttpResponseMessage aResponse)
        {
            try
            {
                var lBody = Task.Run(() => aResponse.Content.ReadAsStringAsync()).Result;
                // The value may come back as a bare JSON string ("\"{...}\""), unwrap it
                if (lBody != null && lBody.StartsWith("\"") && lBody.EndsWith("\""))
                    return JsonConvert.DeserializeObject<string>(lBody);
                // A null body becomes empty so callers can format it safely. The catch below also
                // yields empty, which makes a read failure look like an empty reply.
                return lBody ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
