using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Net.Http;
using System.Text;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The session of one program with one club database: the connection string, the logged-on
    /// employee and club, and the lists and factories that the business objects share. Programs
    /// create it with <c>new ConnectedUser(connectionString, appName)</c> once the logon is done.
    /// </summary>
    public partial class ConnectedUser
    {
        private readonly SqlConnectionStringBuilder mBuilder;
        private Club mCurrentClub;
        private string mCultureId;

        // One client for all outgoing calls, as HttpClient is meant to be shared.
        private static readonly HttpClient mHttpClient = new HttpClient();

        public ConnectedUser(string aConnectionString, string aApplicationName)
        {
            mBuilder = new SqlConnectionStringBuilder(aConnectionString);
            if (!string.IsNullOrEmpty(aApplicationName) && string.IsNullOrEmpty(mBuilder.ApplicationName?.Replace(".Net SqlClient Data Provider", "")))
            {
                mBuilder.ApplicationName = aApplicationName;
            }
            ApplicationName = aApplicationName ?? string.Empty;
            ComputerName = Environment.MachineName;
        }

        #region Connection
        public string ConnectionString => mBuilder.ConnectionString;

        public string DatabaseName => mBuilder.InitialCatalog;

        public string DatabaseServer => mBuilder.DataSource;

        public string User => mBuilder.UserID;

        public string Password => mBuilder.Password;

        public string ApplicationName { get; }

        public string ComputerName { get; set; }

        /// <summary>
        /// Twelve letters or digits from a hash of server and database together: the same for every
        /// program on the same club database, and the key its licence is made for.
        /// </summary>
        public string UniqueDatabaseKey => BitConverter.ToString(System.Security.Cryptography.SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes((DatabaseServer + "|" + DatabaseName).ToLowerInvariant())), 0, 6).Replace("-", string.Empty);

        /// <summary>
        /// A new connection on the session's connection string, already open. The caller disposes it.
        /// </summary>
        public SqlConnection GetConnection()
        {
            SqlConnection lConnection = new SqlConnection(ConnectionString);
            lConnection.Open();
            return lConnection;
        }

        /// <summary>
        /// Runs a Dapper repository call on a connection of its own.
        /// </summary>
        public T WithConnection<T>(Func<SqlConnection, T> aAction)
        {
            using (SqlConnection lConnection = GetConnection())
            {
                return aAction(lConnection);
            }
        }

        public void WithConnection(Action<SqlConnection> aAction)
        {
            using (SqlConnection lConnection = GetConnection())
            {
                aAction(lConnection);
            }
        }

        /// <summary>
        /// Executes a statement and gives the number of rows it touched; with aThrow false a
        /// failure is logged and -1 returned.
        /// </summary>
        public int ExecuteSQL(string aSql, bool aThrow = false)
        {
            try
            {
                using (SqlConnection lConnection = GetConnection())
                using (SqlCommand lCommand = new SqlCommand(aSql, lConnection))
                {
                    lCommand.CommandTimeout = 0;
                    return lCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                if (aThrow) throw;
                InsertLoggingError(ex, false, "ExecuteSQL", aSql);
                return -1;
            }
        }

        /// <summary>
        /// Whether a table, view, procedure or function of that name exists in the database.
        /// </summary>
        public bool ObjectExists(string aName)
        {
            using (SqlConnection lConnection = GetConnection())
            using (SqlCommand lCommand = new SqlCommand("SELECT CASE WHEN OBJECT_ID(@name) IS NULL THEN 0 ELSE 1 END", lConnection))
            {
                lCommand.Parameters.AddWithValue("@name", aName);
                return Convert.ToInt32(lCommand.ExecuteScalar()) == 1;
            }
        }
        #endregion

        #region Time and money
        public DateTime Now => DateTime.Now;

        public DateTime Today => Now.Date;

        public int NumberOfDecimals => 2;

        public string Currency
        {
            get
            {
                string lCurrency = GetParameterValue("currency");
                return string.IsNullOrEmpty(lCurrency) ? "€" : lCurrency;
            }
        }

        /// <summary>
        /// The club's rule for money: rounded to the club's number of decimals, halves away from zero.
        /// </summary>
        public decimal RoundMoney(decimal aAmount)
        {
            return Math.Round(aAmount, NumberOfDecimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Rounded to cents, whatever the club's rule.
        /// </summary>
        public decimal RoundMoneyNoRule(decimal aAmount)
        {
            return Math.Round(aAmount, 2, MidpointRounding.AwayFromZero);
        }

        public string RoundMoneyCurrency(decimal aAmount)
        {
            return FormatCurrency(RoundMoney(aAmount), NumberOfDecimals);
        }

        public string RoundMoneyNoRuleCurrency(decimal aAmount)
        {
            return FormatCurrency(RoundMoneyNoRule(aAmount), 2);
        }

        private string FormatCurrency(decimal aAmount, int aDecimals)
        {
            return Currency + " " + aAmount.ToString("N" + aDecimals, Culture);
        }

        /// <summary>
        /// A date as the club writes it; with aWithTime the hour and minutes follow.
        /// </summary>
        public string ParseDateToString(DateTime aDate, bool aWithTime = false)
        {
            return aDate.ToString(aWithTime ? "dd/MM/yyyy HH:mm" : "dd/MM/yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// How long ago a moment was, in the given language: "5 min", "3 h", "2 d" and so on.
        /// </summary>
        public string TimeAgo(DateTime aMoment, string aLanguageId)
        {
            TimeSpan lSpan = Now - aMoment;
            if (lSpan.TotalMinutes < 1) return LanguageResources.Translate("lblJustNow", aLanguageId);
            if (lSpan.TotalHours < 1) return string.Format("{0} min", (int)lSpan.TotalMinutes);
            if (lSpan.TotalDays < 1) return string.Format("{0} h", (int)lSpan.TotalHours);
            if (lSpan.TotalDays < 30) return string.Format("{0} d", (int)lSpan.TotalDays);
            return aMoment.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        }
        #endregion

        #region Culture
        /// <summary>
        /// The two-letter language of the session (NL, FR, EN, DE): the employee's if one is
        /// logged on, else the club's culture parameter.
        /// </summary>
        public string CultureId
        {
            get
            {
                if (!string.IsNullOrEmpty(mCultureId)) return mCultureId;
                string lCulture = GetParameterValue("club_culture");
                if (string.IsNullOrEmpty(lCulture)) return "NL";
                lCulture = lCulture.Trim();
                return (lCulture.Length > 2 ? lCulture.Substring(0, 2) : lCulture).ToUpperInvariant();
            }
            set { mCultureId = value; }
        }

        public CultureInfo Culture
        {
            get
            {
                switch (CultureId)
                {
                    case "FR": return new CultureInfo("fr-BE");
                    case "EN": return new CultureInfo("en-US");
                    case "DE": return new CultureInfo("de-DE");
                    default: return new CultureInfo("nl-BE");
                }
            }
        }
        #endregion

        #region Club and employee
        /// <summary>
        /// The club the session works for: set by the program, else the first active club.
        /// </summary>
        public Club CurrentClub
        {
            get { return mCurrentClub ?? (mCurrentClub = Clubs.GetFirstActiveClub); }
            set { mCurrentClub = value; }
        }

        public Employee CurrentEmployee { get; set; }

        public bool IsSingleClub => Clubs.ActiveCount <= 1;

        public LoggingMode LoggingMode
        {
            get
            {
                int lMode;
                return int.TryParse(GetParameterValue("logging_mode"), out lMode) ? (LoggingMode)lMode : LoggingMode.Normal;
            }
        }
        #endregion

        #region Parameters
        public string GetParameterValue(string aParameterName, int aOwnerId = 0)
        {
            return Parameters.GetParameterValue(aParameterName, aOwnerId, false) ?? string.Empty;
        }

        public bool HasSMSProvider => GetParameterValue("sms_provider").Length > 0;

        public bool HasWebshopInstalled(int aOwnerId = 0)
        {
            return GetParameterValue("webshop_api_key", aOwnerId).Length > 0;
        }

        public bool EnableMemberPoints(int aOwnerId = 0)
        {
            return GetParameterValue("enable_member_points", aOwnerId) == "1";
        }

        /// <summary>
        /// The pay method that books the use of member credit.
        /// </summary>
        public int CreditPurchasePayId => ParseInt(GetParameterValue("pos_credit_pay_id"));

        /// <summary>
        /// The pay method of purchases made online.
        /// </summary>
        public int GetOnlinePurchasePayId => ParseInt(GetParameterValue("online_purchase_pay_id"));

        public MemberFieldLayout GetLayoutType(int aNumber, int aOwnerId = 0)
        {
            return (MemberFieldLayout)ParseInt(GetParameterValue("member_fields_" + aNumber + "_dddw", aOwnerId));
        }

        /// <summary>
        /// A free member field without a caption is not in use.
        /// </summary>
        public bool MemberFieldInactive(int aNumber, int aOwnerId = 0)
        {
            return GetParameterValue("member_fields_" + aNumber + "_text", aOwnerId).Length == 0;
        }

        public bool RuleFirstName => GetParameterValue("rule_firstname") != "0";

        public string GetAppThemeColor(int aOwnerId, bool aWithHash = true)
        {
            string lColor = GetParameterValue("theme_color", aOwnerId).Trim().TrimStart('#');
            return aWithHash && lColor.Length > 0 ? "#" + lColor : lColor;
        }

        public string AzureContainerName(int aOwnerId = 0)
        {
            string lName = GetParameterValue("azure_container_name", aOwnerId);
            return string.IsNullOrEmpty(lName) ? DatabaseName.ToLowerInvariant() : lName;
        }

        public string RetentionStatus(RetentionStatusType aStatus, string aLanguageId)
        {
            return LanguageResources.Translate("lblRetention" + aStatus, aLanguageId);
        }

        public string RetentionStatus(int aStatus, string aLanguageId)
        {
            return RetentionStatus((RetentionStatusType)aStatus, aLanguageId);
        }

        private static int ParseInt(string aValue)
        {
            int lValue;
            return int.TryParse(aValue, out lValue) ? lValue : 0;
        }
        #endregion

        #region Web addresses
        /// <summary>
        /// The address of the club's web portal, club level first, then the global one.
        /// </summary>
        public string GetBaseUrlCore(int aOwnerId = 0, bool aFallbackToGlobal = true)
        {
            string lUrl = GetParameterValue("web_baseurl_core", aOwnerId);
            if (lUrl.Length == 0 && aFallbackToGlobal && aOwnerId != 0)
            {
                lUrl = GetParameterValue("web_baseurl_core", 0);
            }
            return lUrl.Trim().TrimEnd('/');
        }

        public string GetBaseUrl(int aOwnerId = 0)
        {
            return GetBaseUrlCore(aOwnerId, true);
        }

        public bool HasCoreProjectRequest => GetBaseUrlCore(0, false).Length > 0;

        /// <summary>
        /// The address of the central service the programs report to.
        /// </summary>
        public string GetGenapiUrl()
        {
            return GetParameterValue("genapi_url").Trim().TrimEnd('/');
        }

        /// <summary>
        /// The header value that ties a call to this club's database; null when there is no secret.
        /// </summary>
        public string SecureContextHeaderValue
        {
            get
            {
                string lToken = GetParameterValue("web_interface_token");
                if (lToken.Length == 0) return null;
                string lToHash = UniqueDatabaseKey + "|" + lToken;
                return Convert.ToBase64String(System.Security.Cryptography.SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(lToHash)));
            }
        }

        /// <summary>
        /// The headers by which the central service knows the club.
        /// </summary>
        public void AddGenapiClubIdentity(IDictionary<string, string> aHeaders)
        {
            aHeaders["x-club-id"] = Convert.ToString(CurrentClub?.ClubMemberId ?? 0, CultureInfo.InvariantCulture);
            aHeaders["x-database"] = DatabaseName;
            string lSecure = SecureContextHeaderValue;
            if (lSecure != null) aHeaders["x-secure-context"] = lSecure;
        }

        public HttpClient httpClient => mHttpClient;

        /// <summary>
        /// A GET on an address; gives the answer's text, or an empty string when the call fails.
        /// </summary>
        public string ExecuteGetAPI(string aUrl, int aTimeoutMilliseconds = 10000)
        {
            try
            {
                using (var lCts = new System.Threading.CancellationTokenSource(aTimeoutMilliseconds))
                using (HttpResponseMessage lResponse = mHttpClient.GetAsync(aUrl, lCts.Token).GetAwaiter().GetResult())
                {
                    return lResponse.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception ex)
            {
                InsertLoggingWarning(ex.Message + " " + aUrl, "ExecuteGetAPI");
                return string.Empty;
            }
        }

        /// <summary>
        /// Tells the connected programs and portals of a club that something changed. Gives an
        /// empty string when sent, else the error text.
        /// </summary>
        public string SignalClients(string aType, int aOwnerId, int? aId = null, string aFrom = "", string aData = "")
        {
            string lBaseUrl = GetBaseUrlCore(aOwnerId, true);
            if (lBaseUrl.Length == 0) return "No web_baseurl_core";
            string lUrl = lBaseUrl + "/Messaging/SignalClients?token=" + Uri.EscapeDataString(GetParameterValue("web_interface_token", 0))
                + "&from=" + Uri.EscapeDataString(string.IsNullOrEmpty(aFrom) ? ApplicationName : aFrom)
                + "&data=" + Uri.EscapeDataString(aType + (aId.HasValue ? aId.Value.ToString(CultureInfo.InvariantCulture) : string.Empty) + aData)
                + "&owner=" + aOwnerId.ToString(CultureInfo.InvariantCulture);
            try
            {
                using (var lCts = new System.Threading.CancellationTokenSource(5000))
                using (HttpResponseMessage lResponse = mHttpClient.GetAsync(lUrl, lCts.Token).GetAwaiter().GetResult())
                {
                    return lResponse.IsSuccessStatusCode ? string.Empty : ((int)lResponse.StatusCode).ToString(CultureInfo.InvariantCulture) + " " + lResponse.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// Asks the open club programs to reload a list (OUTBOX, SUBSCRIPTION, ACTIVITY, ...).
        /// </summary>
        public void RefreshMyTorveNo(string aWhat)
        {
            string lError = SignalClients("REFRESH-" + aWhat, CurrentClub?.Id ?? 0);
            if (lError.Length > 0 && LoggingMode == LoggingMode.Full)
            {
                InsertLoggingWarning(lError, "RefreshMyTorveNo");
            }
        }
        #endregion

        #region Logging
        public void InsertLoggingInformation(string aText, string aModuleName = "")
        {
            WriteLog(GeneralLogging.GeneralLogType.info, aText, aModuleName);
        }

        public void InsertServiceLoggingInformation(string aText, string aModuleName = "")
        {
            // The service log (General.STSERVICELOGGING) is what ClubServer's logging window lists.
            try
            {
                using (var lAdapter = new DataLayer.DLGeneralTableAdapters.STSERVICELOGGINGTableAdapter(ConnectionString))
                    lAdapter.Insert(Now, ClubUtilities.Truncate(aModuleName ?? string.Empty, 250), ClubUtilities.Truncate(ComputerName ?? string.Empty, 250), aText);
            }
            catch
            {
                // A database that cannot be reached cannot take its own log either.
            }
        }

        public void InsertLoggingWarning(string aText, string aModuleName = "")
        {
            WriteLog(GeneralLogging.GeneralLogType.warning, aText, aModuleName);
        }

        public void InsertLoggingInformation(string aText, string aModuleName, string aFile, int aLine)
        {
            WriteLog(GeneralLogging.GeneralLogType.info, aText + Environment.NewLine + aFile + ":" + aLine, aModuleName);
        }

        public void InsertLoggingWarning(string aText, string aModuleName, string aFile, int aLine)
        {
            WriteLog(GeneralLogging.GeneralLogType.warning, aText + Environment.NewLine + aFile + ":" + aLine, aModuleName);
        }

        public void InsertLoggingError(string aText, string aModuleName = "", bool aSendError = false)
        {
            WriteLog(GeneralLogging.GeneralLogType.errors, aText, aModuleName);
            if (aSendError) SendClubError(aText, ComputerName);
        }

        public void InsertLoggingError(Exception ex)
        {
            InsertLoggingError(ex, false, "", "", null);
        }

        public void InsertLoggingError(Exception ex, bool aSendError, string aModuleName = "", string aExtraInfo = "", string aMemberInfo = null)
        {
            if (ex == null) return;
            string lText = ex.GetType().Name + ": " + ex.Message;
            if (!string.IsNullOrEmpty(aExtraInfo)) lText += Environment.NewLine + aExtraInfo;
            if (!string.IsNullOrEmpty(aMemberInfo)) lText += Environment.NewLine + aMemberInfo;
            lText += Environment.NewLine + ex.StackTrace;
            WriteLog(GeneralLogging.GeneralLogType.errors, lText, aModuleName);
            if (aSendError) SendClubError(lText, ComputerName);
        }

        public void InsertLoggingError(Exception ex, string aModuleName, string aFile = "", int aLine = 0)
        {
            InsertLoggingError(ex, false, aModuleName, aLine > 0 ? aFile + ":" + aLine : aFile, null);
        }

        /// <summary>
        /// Reports an error to the support desk through the central service, and logs it.
        /// </summary>
        public void SendClubError(string aMessage, string aComputerName = "", string aExtra = null)
        {
            string lText = aMessage + (string.IsNullOrEmpty(aExtra) ? string.Empty : Environment.NewLine + aExtra);
            WriteLog(GeneralLogging.GeneralLogType.errors, lText, "SendClubError " + aComputerName);
            PostToGenapi("/api/administration/ClubError", "Error", lText);
        }

        public void SendClubError(Exception ex, string aModuleName, string aExtra = "")
        {
            SendClubError(aModuleName + ": " + ex?.GetType().Name + ": " + ex?.Message + Environment.NewLine + ex?.StackTrace, ComputerName, aExtra);
        }

        public void SendClubInfo(string aSubject, string aMessage = "")
        {
            WriteLog(GeneralLogging.GeneralLogType.info, aSubject + Environment.NewLine + aMessage, "SendClubInfo");
            PostToGenapi("/api/administration/ClubInfo", aSubject, aMessage);
        }

        private void PostToGenapi(string aPath, string aSubject, string aMessage)
        {
            try
            {
                string lUrl = GetGenapiUrl();
                if (lUrl.Length == 0) return;
                var lHeaders = new Dictionary<string, string>();
                AddGenapiClubIdentity(lHeaders);
                using (var lRequest = new HttpRequestMessage(HttpMethod.Post, lUrl + aPath))
                using (var lCts = new System.Threading.CancellationTokenSource(10000))
                {
                    foreach (var lHeader in lHeaders) lRequest.Headers.TryAddWithoutValidation(lHeader.Key, lHeader.Value);
                    lRequest.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(new
                    {
                        Club = CurrentClub?.Description,
                        Database = DatabaseName,
                        Computer = ComputerName,
                        Application = ApplicationName,
                        Subject = aSubject,
                        Message = aMessage
                    }), Encoding.UTF8, "application/json");
                    mHttpClient.SendAsync(lRequest, lCts.Token).GetAwaiter().GetResult().Dispose();
                }
            }
            catch
            {
                // Reporting must never break the job that reports; the log row is written already.
            }
        }

        private void WriteLog(GeneralLogging.GeneralLogType aType, string aText, string aModuleName)
        {
            try
            {
                using (SqlConnection lConnection = GetConnection())
                {
                    DLLogging.InsertLogging(lConnection, CurrentEmployee?.FullName ?? User ?? string.Empty, (int)aType,
                        ClubUtilities.Truncate(aText ?? string.Empty, 2048), Now,
                        ClubUtilities.Truncate(ComputerName + " " + ApplicationName, 250), ClubUtilities.Truncate(aModuleName ?? string.Empty, 250));
                }
            }
            catch
            {
                // A database that cannot be reached cannot take its own log either.
            }
        }
        #endregion
    }
}
