namespace Drabezo.TorveNo.BusinessLayer
{
    using System;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Reflection;
    using System.Text;
    using System.Threading.Tasks;
    using Drabezo.TorveNo.BusinessLayer.Integrations.Peppol;
    using Newtonsoft.Json;




    /// <summary>
    /// All upgrade functions
    /// </summary>
    public partial class UpgradeFactory : BusinessObject
    {
        public string UpgradeLogging;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpgradeFactory" /> class.
        /// </summary>
        /// <param name="aConnectedUser">A connected user.</param>
        public UpgradeFactory(ConnectedUser aConnectedUser) : base()
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Gets the SQL.
        /// </summary>
        /// <param name="Name">The name.</param>
        /// <returns>System.String.</returns>
        public static string GetSql(string Name)
        {
            try
            {
                Assembly _Assembly = Assembly.GetExecutingAssembly();
                // Manifest resource names are prefixed with the assembly name, giving
                // "AssemblyName.Upgrade.UpgradeScripts.UpgNNN.sql" for a script under that folder.
                string str = _Assembly.GetName().Name + "." + Name;

                // GetManifestResourceStream returns null for an unknown name, and the StreamReader
                // constructor then throws, which is rethrown to the caller.
                using (System.IO.StreamReader sr = new System.IO.StreamReader(_Assembly.GetManifestResourceStream(str), Encoding.Default))
                {
                    string ret = sr.ReadToEnd();
                    sr.Close();
                    return ret;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task<ReturnModel> UpgradeResources()
        {
            try
            {
                // Only servers whose name contains the Azure SQL host suffix are synchronised; the
                // check is case-insensitive because the name is lowered first.
                if(!this.ConnectedUser.DatabaseServer.ToLower().Contains(".database.windows.net")) // is not an azure database
                    return new ReturnModel("Not a torveno azure database", ReturnCodes.Error); 
                string tokenPath = $"/api/resources/Synchronize";
                Dictionary<string, string> headers = new Dictionary<string, string>();
                var apiHelper = new HttpClientHelper(new HttpClient(), "https://sync-api.example");
                apiHelper.AddApplicationJsonHeader();
                // The token header carries the database name as UTF-8 bytes in Base64, for example
                // "Club" becomes "Q2x1Yg==".
                headers.Add("x-encrypted-token", Convert.ToBase64String(Encoding.UTF8.GetBytes(this.ConnectedUser.DatabaseName)));
                string secureContextHV = ConnectedUser.SecureContextHeaderValue;
                // The secure context header is sent only when a value exists.
                if (secureContextHV != null) {
                     headers.Add("x-secure-context", secureContextHV );
                }
                headers.Add("x_auth_token", "YOUR_AUTH_TOKEN");
                apiHelper.AddHeader(headers);
                var response = await apiHelper.Get(tokenPath);
                if (response.IsSuccessStatusCode)
                {
                    var result = JsonConvert.DeserializeObject<HttpAPIResponseDT>(await response.Content.ReadAsStringAsync());
                    // A successful HTTP status can still carry an application-level failure, which
                    // is logged and returned as an error.
                    if (result.StatusCode == AppStatusCode.Success)
                    {
                        if(ConnectedUser.LoggingMode != LoggingMode.Disabled)
                            ConnectedUser.InsertLoggingInformation(result.ResponseMessage.ToString(), "UpgradeResources");
                        return new ReturnModel(result.ResponseMessage.ToString(), ReturnCodes.Success);
                    }

                    ConnectedUser.InsertLoggingError(result.ResponseMessage.ToString() ,"UpgradeResources", false);
                    return new ReturnModel(result.ResponseMessage.ToString(), ReturnCodes.Error);
                }

                string responseMessage = await response.Content.ReadAsStringAsync();
                InsertLoggingError(new Exception(responseMessage), true, "UpgradeResources");
                
                return new ReturnModel(responseMessage, ReturnCodes.Error);
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex);
                return new ReturnModel(ex);
            }
        }

        /// <summary>
        /// Runs the SQL script.
        /// </summary>
        /// <param name="aVersion">A version.</param>
        /// <param name="aShowErrors">if set to <c>true</c> [a show errors].</param>
        /// <returns>The result of executing the script.</returns>
        public bool RunSQLScript(string aVersion, bool aShowErrors = false)
        {
            try
            {
                // Dots are stripped from the version, so "4.2.1" maps to the embedded resource
                // "Upgrade.UpgradeScripts.Upg421.sql"; versions differing only by dot placement
                // resolve to the same script.
                string scriptPath = "Upgrade.UpgradeScripts.Upg" + aVersion.Replace(".", "") + ".sql";
                string script = GetSql(scriptPath);

                // Each script name is appended on a new line, so the field accumulates every
                // script attempted by this instance.
                UpgradeLogging = UpgradeLogging + Environment.NewLine + scriptPath;
                return ExecuteSQL(script, aShowErrors);
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                InsertLoggingError(ex);
                // A failed load or run returns false, whatever the value of aShowErrors.
                return false;
            }
        }

        /// <summary>
        /// Brings the database up to this build. Each schema step is one checkpoint line,
        /// ExecuteSQL("ALTER TABLE ... ADD ...", true), in order before the return; the schema of
        /// this build ships whole with the data layer, so no step is pending. Ends with the check
        /// for skipped checkpoints. Returns whether a step changed the database.
        /// </summary>
        public bool UpgradeDatabase(bool aFromExeClient)
        {
            bool lUpgrade = false;
            UpgradeLogging = "UpgradeDatabase " + ConnectedUser.DatabaseName;

            UpgradeCheckpointGaps.RepairIfNeeded(this, aFromExeClient);
            return lUpgrade;
        }
    }
}
