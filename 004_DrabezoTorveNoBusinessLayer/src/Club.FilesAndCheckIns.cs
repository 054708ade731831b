/*
 * Loads the club logo, first from a picture cache and otherwise from the database, and exposes
 * licence and holiday status for the club. It uploads club files to a remote files API on a
 * separate background thread, so the caller gets a result before the upload finishes. It checks
 * incoming tokens in a fixed order: tenant API keys, then the stored web_interface_token
 * parameter, then a database token. It writes check-in rows to the member log, expands bracketed
 * club placeholders in text one placeholder at a time through ReplaceInRtf, and creates the task
 * list on first use.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Linq;
using System.Text.Json;
using System.Runtime.CompilerServices;

using Microsoft.Data.SqlClient;
using Newtonsoft.Json;
using DnsClient;
using Microsoft.WindowsAzure.Storage;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Club : BaseImageEntity, IImageEntity
    {
        #region Image Methods
        /// <summary>
        /// Sets mPictureLoaded on both the cache path and the database path. A picture is cached
        /// only after the database path, and only when the database either returned a picture or
        /// HasImage was false.
        /// </summary>
        public override void LoadImage()
        {
            // try to get from cache first. If not run load from database
            if (HasImage)
            {
                // The cache key combines ImageHash, the "Club" category and the file extension; a
                // null result falls through to the database load.
                Image lImage = ClubUtilities.GetPictureFromCache(ImageHash, "Club", ImageFormatExtension);

                if (!(lImage is null))
                {
                    Image = lImage;
                    mPictureLoaded = true;
                    return;
                }
            }

            // The connection lives only for the logo select and is disposed when the using block
            // ends.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                _picture = DataLayer.DLClubProfiles.SelectLogo(lConnection, Id);
            }

            mPictureLoaded = true;


            // This branch covers a picture that exists while the row has no stored hash;
            // UpdateImage runs and execution continues on to caching.
            if (!(_picture is null) && _row.Ispicture_hashNull())
            {
                UpdateImage();
            }

            // HasImage says there should be an image but the database returned none; UpdateImage
            // runs and the method returns before anything is cached.
            if (_picture is null && HasImage)
            {
                UpdateImage();
                return;
            }

            ClubUtilities.StorePictureInCache(ImageHash, "Club", Image, ImageFormat);
        }

        #endregion Image Methods

        public bool IsClubHoliday
        {
            // Evaluated on every read: the holiday check is delegated to ConnectedUser.Days for
            // this club's Id.
            get { return ConnectedUser.Days.IsHolidayToday(Id); }
        }
        public bool LicenseExpired { get; private set; }
        public DateTime LicenseDate { get; private set; }
        public bool LicenseOpenEnded { get; private set; }
        /// <summary>
        /// A saved club (Id &gt; 0) with an invalid licence is blocked at once. An expired licence
        /// blocks only after a 30-day grace period: with LicenseDate 31 days ago, LicenseDate + 30
        /// is yesterday, which is before today, so it is blocked. At exactly 30 days it equals
        /// today and is not blocked yet.
        /// </summary>
        public bool LicenseBlocked
        {
            get
            {
                if (Id > 0 && !LicenseValid)
                {
                    return true;
                }
                else if (LicenseExpired)
                {
                    return LicenseDate.AddDays(30) < DateTime.Today;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Success means only that the upload thread was started; the upload's own outcome is only
        /// logged inside SendClubFileAsync. Fail is returned only if building the BackupFile or
        /// starting the thread throws.
        /// </summary>
        public ClubInfoReturn SendClubFile(string aFilename, byte[] aFile, string aFolder, string aSender)
        {
            try
            {
                BackupFile BackupFile = new BackupFile
                {
                    aFile = aFile,
                    aFilename = aFilename,
                    aFolder = aFolder,
                    aSender = aSender,
                };
                
                // Run storage upload on a short-lived background thread so a blocked/slow
                // outbound POST never hangs the caller. A ThreadPool thread is leased by the
                // host, so a blocking call there can stall the entire worker.
                var worker = new Thread(_ => SendClubFileAsync(BackupFile))
                {
                    IsBackground = true
                };
                // The object passed to Start is ignored because the lambda captures BackupFile
                // directly; a background thread does not keep the process alive.
                worker.Start(BackupFile);

                return ClubInfoReturn.Success;
            }
            catch (Exception bEx)
            {
                return ClubInfoReturn.Fail;
            }

        }



        /// <summary>
        /// Runs synchronously on the calling thread despite its name and returns nothing. A null or
        /// empty file, or ClubMemberId &lt;= 0, ends it silently without logging. HTTP failures and
        /// exceptions are written to the error log only.
        /// </summary>
        public void SendClubFileAsync(BackupFile aBackupFile)
        {
            try
            {
                if (aBackupFile == null
                    || aBackupFile.aFile == null
                    || aBackupFile.aFile.Length == 0
                    || ClubMemberId <= 0)
                {
                    return;
                }

                // Json.NET serializes the anonymous object with these property names as written,
                // and the byte[] goes out as a Base64 string.
                var lPayload = new
                {
                    club_member_id = ClubMemberId,
                    aFilename = aBackupFile.aFilename,
                    aFile = aBackupFile.aFile,
                    aFolder = aBackupFile.aFolder,
                    aSender = aBackupFile.aSender,
                };

                string lUrl = ConnectedUser.GetGenapiUrl() + "/api/files/Store";

                // Hard timeout: the genapi server can be unreachable. Without a ceiling
                // the POST would block the worker thread indefinitely.
                using (var lCts = new CancellationTokenSource(TimeSpan.FromSeconds(30)))
                using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, lUrl))
                {
                    request.Content = new StringContent(
                        JsonConvert.SerializeObject(lPayload),
                        Encoding.UTF8,
                        "application/json");
                    request.Headers.Add("x_auth_token", "YOUR_GENAPI_AUTH_TOKEN");

                    // GetResult blocks this worker thread until the response arrives. When the
                    // 30-second token fires, the cancellation exception falls into the catch below
                    // and is logged.
                    using (HttpResponseMessage lResponse = ConnectedUser.httpClient.SendAsync(request, lCts.Token).GetAwaiter().GetResult())
                    {
                        if (!lResponse.IsSuccessStatusCode)
                        {
                            ConnectedUser.InsertLoggingError(
                                $"SendClubFileAsync: HTTP {(int)lResponse.StatusCode} for {aBackupFile.aFilename}",
                                nameof(SendClubFileAsync));
                        }
                    }
                }
            }
            catch (Exception aEx)
            {
                InsertLoggingError(aEx, nameof(SendClubFileAsync));
            }

        }

        /// <summary>
        /// aModuleName is filled by the compiler with the calling member's name and is used only in
        /// log text. Each check below returns true on the first match, so the order decides which
        /// source grants access.
        /// </summary>
        public bool CheckToken(string token, bool aOnlyClubToken = false, [CallerMemberName] string aModuleName = "")
        {
            if (String.IsNullOrWhiteSpace(token))
            {
                InsertLoggingWarning($"NULL/empty token for {aModuleName}", nameof(CheckToken));
                return false;
            }

            if (ConnectedUser.LoggingMode == LoggingMode.Full)
            {
                InsertLoggingInformation($"Token check for {aModuleName}", nameof(CheckToken));
            }

            // Per-tenant keys are checked first; the legacy web_interface_token
            // comparison follows as a fallback.
            ApiKey lTenantKey = ConnectedUser.ApiKeys.FindByRawKey(token);
            if (lTenantKey != null && lTenantKey.IsCurrentlyValid)
            {
                return true;
            }

            // The parameter is read with id 0 here, unlike the club-specific reads elsewhere in
            // this class.
            string lSqlToken = GetParameterValue("web_interface_token", 0);
            // The stored value may hold several tokens separated by ';': "abc;def" accepts "abc"
            // or "def". A blank token never reaches this point, so an empty stored part cannot
            // match.
            foreach (var lSqlTokenPart in lSqlToken.Split(';'))
            {
                if ((lSqlTokenPart ?? "") == (token ?? ""))
                {
                    return true;
                }
            }

            // Also accepts a token equal to the whole stored string, including its separators,
            // such as "abc;def".
            if ((lSqlToken ?? "") == (token ?? ""))
            {
                return true;
            }

            if (!aOnlyClubToken)
            {
                // When the database knows the token, its IsValid decides the result and no further
                // fallback runs.
                Token lDBToken = ConnectedUser.CheckToken(token);

                if (lDBToken != null)
                {
                    return lDBToken.IsValid;
                }
                else
                {
                    ConnectedUser.InsertLoggingWarning("Given Token does not match DB Token | DB Token: <" + (lSqlToken.Length == 0 ? "empty" : "set") + ">", nameof(CheckToken));

                    // An empty stored token triggers a reload of the general data tables. Club
                    // errors with the machine name are sent before and after the reload, and then
                    // one more comparison is made against the whole refreshed value, without
                    // splitting.
                    if (lSqlToken.Length == 0)
                    {
                        InsertLoggingError("Restarting", nameof(CheckToken));
                        ConnectedUser.SendClubError("InitGeneralDatatables - DB Token <empty>", System.Environment.MachineName);
                        ConnectedUser.InitGeneralDatatables();

                        lSqlToken = GetParameterValue("web_interface_token", 0);

                        ConnectedUser.SendClubError("InitGeneralDatatables After Refresh - DB Token: <" + (string.IsNullOrEmpty(lSqlToken) ? "empty" : "set") + ">", System.Environment.MachineName);

                        if ((lSqlToken ?? "") == (token ?? ""))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// aCheckInPoint must not be null because its Id and Description are read directly. The row
        /// is stamped with Now and this club's Id, and the creator is the employee's full name or
        /// empty.
        /// </summary>
        public void InsertCheckIn(int aMemberId, string aMessage, CheckInResultType aStatus, ClientDisplay aCheckInPoint, Employee aEmployee, string aSubscription = "")
        {
            string lCreatedBy = "";
            if (!(aEmployee is null))
            {
                lCreatedBy = aEmployee.FullName;
            }

            // The adapter from TableAdapters is disposed as soon as the single insert finishes.
            using (DataLayer.DLMemberTableAdapters.STMEMBERLOGTableAdapter lSTLOGTableAdapter = TableAdapters.MemberLogTableAdapter)
            {
                lSTLOGTableAdapter.Insert(aMemberId, Now, null, aMessage, (int)aStatus, null, "", aCheckInPoint.Id, aCheckInPoint.Description, null, Id, aSubscription, null, lCreatedBy, string.Empty, null, null);
            }
        }

        /// <summary>
        /// With the check-in point given as text, the point id is written as 0. A non-null employee
        /// overrides any aCreatedBy passed in.
        /// </summary>
        public void InsertCheckIn(int aMemberId, string aMessage, CheckInResultType aStatus, string aCheckInPoint, Employee aEmployee, string aSubscription = "", string aCreatedBy="")
        {
            if (!(aEmployee is null))
            {
                aCreatedBy = aEmployee.FullName;
            }

            using (DataLayer.DLMemberTableAdapters.STMEMBERLOGTableAdapter lSTLOGTableAdapter = TableAdapters.MemberLogTableAdapter)
            {
                lSTLOGTableAdapter.Insert(aMemberId, Now, null, aMessage, (int)aStatus, null, "", 0, aCheckInPoint, null, Id, aSubscription, null, aCreatedBy, string.Empty, null, null);
            }
        }

        /// <summary>
        /// Partner rows use member id 0. Nulls become empty text, and message, point name,
        /// subscription and creator pass through Truncate with limits 250, 50, 50 and 100; aInfo is
        /// stored without truncation.
        /// </summary>
        public void InsertPartnerCheckIn(string aMessage, CheckInResultType aStatus, int aPointId, string aPointName, string aSubscription, string aCreatedBy, string aInfo)
        {
            using (DataLayer.DLMemberTableAdapters.STMEMBERLOGTableAdapter lSTLOGTableAdapter = TableAdapters.MemberLogTableAdapter)
            {
                lSTLOGTableAdapter.Insert(
                    0,
                    Now,
                    null,
                    BusinessObject.Truncate(aMessage??string.Empty, 250),
                    (int)aStatus,
                    null,
                    "",
                    aPointId,
                    BusinessObject.Truncate(aPointName??string.Empty, 50),
                    null,
                    Id,
                    BusinessObject.Truncate(aSubscription??string.Empty, 50),
                    null,
                    BusinessObject.Truncate(aCreatedBy??string.Empty, 100),
                    aInfo??string.Empty,
                    null,
                    null);
            }
        }

        /// <summary>
        /// Null or empty input returns string.Empty. Each placeholder name is expanded by its own
        /// ReplaceInRtf pass over the current text.
        /// </summary>
        public string ReplaceWithClubInfo(string aText, Employee aEmployee = null)
        {
            if ((aText ?? "") == (string.Empty ?? ""))
            {
                return string.Empty;
            }

            // Rewrites one fixed identifier string to another before any placeholder is expanded.
            aText = aText.Replace("com.myclubapp.app", "com.mytorveno.app");

            aText = ReplaceInRtf(aText, "DATENOW", aEmployee);
            aText = ReplaceInRtf(aText, "YEARNOW", aEmployee);
            aText = ReplaceInRtf(aText, "MONTHNOW", aEmployee);
            aText = ReplaceInRtf(aText, "DAYNOW", aEmployee);

            aText = ReplaceInRtf(aText, "CLUBNAME", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBURL", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBWEBSITE", aEmployee);

            aText = ReplaceInRtf(aText, "CLUBFACEBOOK", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBINSTAGRAM", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBCOMPANYNAME", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBCOMPANY", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBCOLOR", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBVAT", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBADDRESS", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBZIP", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBCITY", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBPHONENUMBER", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBPHONE", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBBANKACCOUNTNUMBER", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBEMAIL", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBLOGOURL", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBBASEURL", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBCREDITORID", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBTERMSANDCONDITIONS", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBPRIVACYPOLICY", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBRESPONSIBLE", aEmployee);
            aText = ReplaceInRtf(aText, "CLUBSIGNATURE", aEmployee);
            
            // This colour parameter is read for the club's own Id, while the CLUBCOLOR placeholder
            // reads it with id 0. Every literal "#010101" is replaced only when the value contains
            // '#'.
            if (GetParameterValue("web_css_color1", Id).Contains("#"))
            {
                aText = aText.Replace("#010101", GetParameterValue("web_css_color1", Id).ToUpper());
            }

            return aText;
        }

        /// <summary>
        /// Matching ignores case because the text is upper-cased for the search, so aHolder must be
        /// given in upper case. The "@[X]@" form is preferred over "[X]", and every occurrence is
        /// replaced, re-reading the value each time. A null value is concatenated as empty text, so
        /// the placeholder is simply removed.
        /// </summary>
        private string ReplaceInRtf(string aText, string aHolder, Employee aEmployee)
        {
            int lStart;

            bool lTypeWithAAndTags = true;
            lStart = aText.ToUpper().IndexOf("@[" + aHolder + "]@");
            if (lStart < 0)
            {
                lStart = aText.ToUpper().IndexOf("[" + aHolder + "]");
                lTypeWithAAndTags = false;
            }

            string lToReplace = string.Empty;

            while (lStart >= 0)
            {
                // lToReplace starts empty and default never assigns it, so an unknown placeholder
                // is removed rather than left in place.
                switch (aHolder??"")
                {
                    case "EMPLOYEENAME":{
                        lToReplace = "";
                        if (!(aEmployee is null))
                        {
                            lToReplace = aEmployee.Name;
                        }break;}

                    case "EMPLOYEEFIRSTNAME":{
                        lToReplace = "";
                        if (!(aEmployee is null))
                        {
                            lToReplace = aEmployee.FirstName;
                        }break;}

                    // In .NET custom formats "/" is the culture's date separator, so DATENOW may
                    // use another separator than a slash under some cultures.
                    case "DATENOW": { lToReplace = Now.ToString("dd/MM/yyyy"); break; }
                    case "YEARNOW": { lToReplace = Now.ToString("yyyy"); break; }
                    case "MONTHNOW": { lToReplace = Now.ToString("MM"); break; }
                    case "DAYNOW": { lToReplace = Now.ToString("dd"); break; }
                    case "CLUBNAME": { lToReplace = Description; break; }
                    case "CLUBURL": { lToReplace = Website; break; }
                    case "CLUBWEBSITE": { lToReplace = Website; break; }
                    case "CLUBFACEBOOK": { lToReplace = SocialMediaTag1; break; }
                    case "CLUBINSTAGRAM": { lToReplace = SocialMediaTag2; break; }
                    case "CLUBCOMPANYNAME": { lToReplace = CompanyName; break; }
                    case "CLUBCOMPANY": { lToReplace = CompanyName; break; }
                    case "CLUBVAT": { lToReplace = CompanyNumber; break; }
                    case "CLUBPHONENUMBER": { lToReplace = TelephoneNumber; break; }
                    case "CLUBPHONE": { lToReplace = TelephoneNumber; break; }
                    case "CLUBADDRESS": { lToReplace = Address; break; }
                    case "CLUBZIP": { lToReplace = Zip; break; }
                    case "CLUBCITY": { lToReplace = City; break; }
                    case "CLUBCOLOR": { lToReplace = GetParameterValue("web_css_color1", 0).ToUpper(); break; }
                    case "CLUBBANKACCOUNTNUMBER": { lToReplace = IBANSepa; break; }
                    case "CLUBEMAIL": { lToReplace = Email; break; }
                    case "CLUBLOGOURL": { lToReplace = ImageUrl; break; }
                    case "CLUBBASEURL": { lToReplace = ConnectedUser.GetBaseUrl(Id); break; }
                    case "CLUBCREDITORID": { lToReplace = CreditorId; break; }
                    // Both links are built from the club's base URL plus a fixed path and the club
                    // Id.
                    case "CLUBTERMSANDCONDITIONS": { lToReplace = $@"{ConnectedUser.GetBaseUrl(Id)}/TermsAndConditions/{Id}"; break; }
                    case "CLUBPRIVACYPOLICY": { lToReplace = $@"{ConnectedUser.GetBaseUrl(Id)}/PrivacyPolicy/{Id}"; break; }
                    // Set only when the club has a company id and a loaded company profile;
                    // otherwise the value stays as it was, initially empty.
                    case "CLUBRESPONSIBLE": {
                        if (CompanyId.HasValue)
                        {
                            if (!(CompanyProfile is null))
                            {
                                lToReplace = CompanyProfile.ResponsibleFullname;
                            }
                        }

                        break;
                    }
                    // Yields the signature image URL only when the profile has an image; the inner
                    // break leaves the switch just as the outer one does.
                    case "CLUBSIGNATURE": {

                        if (CompanyId.HasValue)

                        {
                            lToReplace = "";

                            if (!(CompanyProfile is null))
                            {
                                if (CompanyProfile.HasImage)
                                {
                                    lToReplace = CompanyProfile.ClubSignatureImageUrl;
                                    break;
                                }
                            }
                        }

                        break; 
                    }

                    default: break;
                }

                // The cut skips the holder plus its wrapper: 4 characters for "@[" and "]@", or 2
                // for the brackets alone. With "Zip: @[clubzip]@!", lStart is 5 and the text
                // resumes at 5 + 7 + 4 = 16, which is the "!".
                if (lTypeWithAAndTags)
                {
                    aText = aText.Substring(0, lStart) + lToReplace + aText.Substring(lStart + aHolder.Length + 4);
                }
                else
                {
                    aText = aText.Substring(0, lStart) + lToReplace + aText.Substring(lStart + aHolder.Length + 2);
                }

                // The search restarts from the beginning of the rewritten text and again prefers
                // the "@[X]@" form, resetting the flag to match whichever form was found.
                lStart = aText.ToUpper().IndexOf("@[" + aHolder + "]@");
                if (lStart < 0)
                {
                    lStart = aText.ToUpper().IndexOf("[" + aHolder + "]");
                    lTypeWithAAndTags = false;
                }
                else
                {
                    lTypeWithAAndTags = true;
                }
            }

            return aText;
        }

        /// <summary>
        /// The task list is created on first access for this club's Id and the same instance is
        /// returned after that.
        /// </summary>
        public ClubTasks Tasks
        {
            get
            {
                if (mTasks is null)
                {
                    mTasks = new ClubTasks(ConnectedUser, Id);
                }

                return mTasks;
            }
        }
    }
}
