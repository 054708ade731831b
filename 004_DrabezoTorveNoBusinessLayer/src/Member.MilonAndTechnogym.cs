/*
 * Extends the member entity with database helpers, password hashing, web-app greeting and link
 * builders, and the push and unlink flows for the MilonCare and TechnoGymInterface integrations.
 * Each SQL helper opens its own connection from ConnectedUser, and history lookups use typed table
 * adapters that are disposed once their table is filled. Password hashing writes the new salt and
 * hash to both the in-memory row and the database so the two stay in step. Send2Milon and
 * RemoveFromMilon keep the MilonLink and MilonUnlinked member settings as the local record of link
 * state. Send2Technogym hands a freshly loaded copy of the member to TechnoGymInterface for
 * export.
 */
using Drabezo.TorveNo.BusinessLayer.Integrations.MilonCare;
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer;
using System.Text;
using System.Security.Cryptography;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using Drabezo.TorveNo.BusinessLayer.Interfaces;
using System.Data;
using Newtonsoft.Json;
using MilonIntegration = Drabezo.TorveNo.BusinessLayer.Integrations.MilonCare;
using Drabezo.TorveNo.BusinessLayer.Integrations;
using System.Threading.Tasks;
using static Drabezo.TorveNo.DataLayer.DLMember;
using Microsoft.Data.SqlClient;
namespace Drabezo.TorveNo.BusinessLayer
{
    // Ledenobject
    public partial class Member : BaseImageEntity, IImageEntity, IEntity
    {
        private string ExecuteSP(string aSP)
        {
            using (var cn = ConnectedUser.GetConnection())
            using (var cmd = new SqlCommand(aSP, cn) { CommandType = CommandType.StoredProcedure })
            {
                // Parameters
                cmd.Parameters.Add(new SqlParameter("@member_id", MemberId));
                // A string output parameter needs a non-zero Size or ADO.NET rejects the command,
                // so 1000 characters is the most text the procedure can hand back here.
                var pRet = new SqlParameter { ParameterName = "@return", DbType = DbType.String, Direction = ParameterDirection.Output, Size = 1000 };
                cmd.Parameters.Add(pRet);

                // Uitvoeren
                cmd.ExecuteNonQuery();
                // When the procedure leaves @return unset the value is DBNull, whose ToString
                // gives an empty string rather than throwing.
                return pRet.Value.ToString();
            }
        }

        // Formule uitvoeren
        private string ExecuteFormulaSQLString(string aSql)
        {
            // Runs free SQL text on its own connection and returns the first column of the first
            // row as a string, with an empty string when there is no row or the value is null.
            using (SqlConnection cn = ConnectedUser.GetConnection())
            {
                using (SqlCommand cmd = new SqlCommand(aSql, cn))
                {
                    // Resultaat van de Query als string opvragen
                    try
                    {
                        // Execution errors are caught and their message is returned as if it were
                        // the result, so a caller cannot tell a failure from a value by type
                        // alone.
                        return Convert.ToString(cmd.ExecuteScalar()) ?? "";
                    }
                    catch (Exception ex) { return ex.Message; }
                }
            }
        }

        // Haal de logboek informatie op
        public DLMember.STMEMBERHISTORYDataTable GetHistory()
        {
            // The adapter is disposed as soon as GetData returns; the table it hands back is
            // already filled and stays usable afterwards.
            using (STMEMBERHISTORYTableAdapter TaMemberHistory = TableAdapters.MemberHistoryTableAdapter)
            {
                return TaMemberHistory.GetData(MemberId);
            }
        }

        // Haal de informatie van opschorten op
        public DLMember.STMEMBERSUSPENDHISTORYDataTable GetSuspensionHistory()
        {
            // Same pattern as GetHistory, but returns every suspension history row of this member
            // rather than the general log.
            using (STMEMBERSUSPENDHISTORYTableAdapter TaMemberSuspendHistory = TableAdapters.MemberSUSPENDhistoryTableAdapter)
            {
                return TaMemberSuspendHistory.GetDataByMemberId(MemberId);
            }
        }

        // Haal de geschiedenis van een opschorting op
        public List<MemberSuspendModel> SuspensionHistory(int aSuspendSequenceId)
        {
            // Collects the history rows of one suspension sequence as MemberSuspendModel objects;
            // the list is empty, never null, when the sequence has no rows.
            var lSuspendHistory = new List<MemberSuspendModel>();
            using (STMEMBERSUSPENDHISTORYTableAdapter TaMemberSuspendHistory = TableAdapters.MemberSUSPENDhistoryTableAdapter)
            {
                DLMember.STMEMBERSUSPENDHISTORYDataTable TblMemberSuspendHistory = TaMemberSuspendHistory.GetDataBySuspendSequence(aSuspendSequenceId);
                if (TblMemberSuspendHistory.Rows.Count > 0)
                {
                    foreach (STMEMBERSUSPENDHISTORYRow lRow in TblMemberSuspendHistory)
                    {
                        lSuspendHistory.Add(new MemberSuspendModel
                        {
                            Id = lRow.history_sequence,
                            EmpName = lRow.Isemp_nameNull() ? "" : lRow.emp_name,
                            LoggedOn = lRow.logged_on,
                            MemberId = lRow.member_id,
                            NewValue = lRow.Isnew_valueNull() ? "" : lRow.new_value,
                            OldValue = lRow.Isold_valueNull() ? "" : lRow.old_value,
                            ValueType = lRow.Isvalue_typeNull() ? "" : lRow.value_type,
                            OwnerId = lRow.owner_id,
                            SuspendSequence = lRow.suspend_sequence
                        });
                    }
                }
            }
            return lSuspendHistory;
        }

        #region WebAppPassword
        /// <summary>
        /// Hash het huidige PasswordOrNew, maar alleen als het Lid een wachtwoord heeft
        /// </summary>
        public void HashPassword()
        {
            // Members without a password are left untouched: no salt is created and neither the
            // row nor the database is written.
            if (HasPassword == false) return;
            var iterations = 1000;

            // A fresh 32-byte random salt on every call means hashing the same password twice
            // stores different values, so verification has to reuse the stored salt.
            var salt = new byte[32];
            using (var provider = new RNGCryptoServiceProvider())
                provider.GetBytes(salt);

            // PBKDF2 through Rfc2898DeriveBytes with this constructor uses HMAC-SHA1, here with
            // 1000 iterations over PasswordOrNew.
            using (var pbkdf2 = new Rfc2898DeriveBytes(this.PasswordOrNew, salt, iterations))
            {
                var passwordHash = pbkdf2.GetBytes(63);
                // Base64 of the 63-byte hash is 84 characters with no padding, and the 32-byte
                // salt becomes 44 characters ending in one '=' sign.
                var lPasswordHashB64 = Convert.ToBase64String(passwordHash);
                var lSaltB64 = Convert.ToBase64String(salt);
                // Updating the cached row as well as the database lets later reads on this object
                // see the new hash without reloading the member.
                _row.password = lPasswordHashB64;
                _row.salt = lSaltB64;
                ConnectedUser.WithConnection(cn => DLMembers.UpdatePassword(cn, lPasswordHashB64, lSaltB64, MemberId));
            }
        }

        /// <summary>
        /// Hash het opgegeven wachtwoord
        /// </summary>
        public void HashPassword(string aPassword)
        {
            // Same derivation and storage as the parameterless overload, but the password is
            // passed in and there is no HasPassword check, so this always writes a new hash.
            var iterations = 1000;

            var salt = new byte[32];
            using (var provider = new RNGCryptoServiceProvider())
                provider.GetBytes(salt);

            using (var pbkdf2 = new Rfc2898DeriveBytes(aPassword, salt, iterations))
            {
                var passwordHash = pbkdf2.GetBytes(63);
                var lPasswordHashB64 = Convert.ToBase64String(passwordHash);
                var lSaltB64 = Convert.ToBase64String(salt);
                _row.password = lPasswordHashB64;
                _row.salt = lSaltB64;
                ConnectedUser.WithConnection(cn => DLMembers.UpdatePassword(cn, lPasswordHashB64, lSaltB64, MemberId));
            }
        }
        #endregion

        #region WebApp

        // Begroeting volgens het uur van de dag
        public string GetGreeting(bool aIncludeLastLogon = false)
        {
            string lGreeting;
            // Hour bands: 0 to 4 is night, 5 to 11 morning, 12 and 13 noon, 14 to 17 afternoon, 18
            // onward evening; for example 13:59 still greets with noon and 14:00 switches to
            // afternoon.
            var lHour = Now.Hour;
            if (lHour < 5)
                lGreeting = Translate("lblgreetnight");
            else if (lHour < 12)
                lGreeting = Translate("lblgreetmorning");
            else if (lHour < 14)
                lGreeting = Translate("lblgreetnoon");
            else if (lHour < 18)
                lGreeting = Translate("lblgreetafternoon");
            else
                lGreeting = Translate("lblgreetevening");

            // Falls back to FullName when Firstname is empty or only whitespace.
            lGreeting = lGreeting + " " + (string.IsNullOrWhiteSpace(Firstname) ? FullName : Firstname);
            if (aIncludeLastLogon)
            {
                // The last-logon text comes from LastWebSessionString, so a member who never had a
                // web session sees "-" here.
                lGreeting = lGreeting + ", " + Translate("lblLastLogonOn", LastWebSessionString, "", "");
            }
            return lGreeting;
        }

        public string LastWebSessionString
        {
            get
            {
                // Gives a relative time in the member's language, or "-" when the column is null.
                if (!_row.Islast_web_sessionNull()) return ConnectedUser.TimeAgo(_row.last_web_session, LanguageId);
                return "-";
            }
        }

        public string LastAppSessionString
        {
            get
            {
                // Same as LastWebSessionString but for the app session column.
                if (!_row.Islast_app_sessionNull()) return ConnectedUser.TimeAgo(_row.last_app_session, LanguageId);
                return "-";
            }
        }

        public string ReservationsUrl
        {
            get
            {
                try
                {
                    // A CryptographicException while building the auto-logon link is reported to
                    // the club and replaced by AutoLogonFallbackUrl, so the page still gets a
                    // link.
                    return MakeCoreAutoLogonUrl("ReservationsUrl", "Member");
                }
                catch (CryptographicException ex)
                {
                    ConnectedUser.SendClubError(ex, "ReservationsUrl", MemberId.ToString());
                    return AutoLogonFallbackUrl;
                }
            }
        }

        public int GetCommunityNotification()
        {
            // Counts community feed items that are new relative to the member's last web session.
            return Owner.get_Feeds(Feed.FeedType.Community).GetNewFeedNotificationCount(LastWebSession);
        }

        public string HomeWorkOutUrl
        {
            get
            {
                // Unlike ReservationsUrl there is no catch here, so an exception from
                // MakeCoreAutoLogonUrl reaches the caller.
                return MakeCoreAutoLogonUrl("HomeWorkOutUrl", "Member");
            }
        }

        // Versleutelde link naar een document van het lid
        public string DocumentUrl(string aId)
        {
            var lBaseUrl = ConnectedUser.GetBaseUrl(OwnerId);
            // The slash is only added when the base URL doesn't already end in one; this indexing
            // needs a non-empty base URL.
            var lPathway = Convert.ToString(lBaseUrl[lBaseUrl.Length - 1]) == "/" ? "Registration" : "/Registration";
            const string Action = "/Document";
            try
            {
                byte[] lEncrypted;
                using (var lRsa = new RSACryptoServiceProvider())
                {
                    lRsa.FromXmlString("RSA_KEY_XML_PLACEHOLDER");
                    // The plaintext joins member id and document id with '#', e.g. member 42 and
                    // document "7" give "42#7"; passing false selects PKCS#1 v1.5 padding, which
                    // caps the plaintext at the key size in bytes minus 11, and anything longer
                    // throws a CryptographicException that falls through to the fallback URL.
                    var lPlain = string.Format("{0}#{1}", MemberId, aId);
                    lEncrypted = lRsa.Encrypt(Encoding.UTF8.GetBytes(lPlain), false);
                }
                // The ciphertext goes through ClubUtilities.EncodeURL before it is appended as the
                // last path segment after Registration/Document.
                return lBaseUrl + lPathway + Action + "/" + ClubUtilities.EncodeURL(lEncrypted);
            }
            catch (CryptographicException ex)
            {
                ConnectedUser.SendClubError(ex, "DocumentUrl", MemberId.ToString());
                return AutoLogonFallbackUrl;
            }
        }

        #endregion


        #region MILON

        public bool IsLinkedToMilon
        {
            get
            {
                // A member counts as linked whenever a MilonLink setting exists, whatever its
                // stored value.
                return this.MemberSettings.FindByType(MemberSettingsType.MilonLink) != null;
            }
        }

        public bool IsUnlinkedFromMilon
        {
            get
            {
                // Checked separately from IsLinkedToMilon; MarkMilonLinked deletes this setting
                // and RemoveFromMilon adds it.
                return this.MemberSettings.FindByType(MemberSettingsType.MilonUnlinked) != null;
            }
        }

        public ReturnModel Send2Milon(bool allowMemberUpdate, Club aClub, string aEmployee = null)
        {
            // The access check comes before the email check, and neither failure makes any remote
            // call.
            if (!allowMemberUpdate)
            {
                return new ReturnModel(Translate("msgEmployeeNoAccess"), ReturnCodes.NoAccessEmployee);
            }
            if (!HasValidEmail)
            {
                return new ReturnModel(Translate("msgNoValidEmail"), ReturnCodes.Error);
            }

            var eMilon = new MilonIntegration.MilonCare(ConnectedUser, aClub);
            var lMemberId = MemberId.ToString();
            // When the id string fails IsNum, nothing is sent and the method still falls through
            // to the success message at the end.
            if (!string.IsNullOrEmpty(lMemberId) && IsNum(lMemberId))
            {
                // Every remote call is wrapped in Task.Run and waited on, so this method blocks
                // its caller until each step finishes.
                var lTask = Task.Run(async () => await eMilon.GetUserAsync<MilonUserResponse>(lMemberId));
                lTask.Wait();

                // Actieve abonnementen bepalen de geldigheid bij Milon
                this.MemberLoader?.Dispose();
                // The previous loader is disposed before a new one is created for the active
                // subscription lookup.
                this.MemberLoader = new MemberLoader(ConnectedUser, 0, MemberId, "");
                var lSubscriptions = new DLMember.STMEMBERPAYDataTable();
                this.MemberLoader.GetActiveSubscriptions(ref lSubscriptions, DateTime.Today, MemberId);
                var lValidTill = "";
                // Rows are sorted by sub_type and the loop stops at the first Subscription row:
                // auto-extend with an auto_end uses that date, no auto-extend uses sub_end, and
                // auto-extend without auto_end uses sub_begin plus ten years. A VisitsLimited row
                // with no end sets the far-future date, which a later Subscription row can still
                // overwrite.
                foreach (DLMember.STMEMBERPAYRow lPay in lSubscriptions.Select("", "sub_type"))
                {
                    if (lPay.sub_type == (int)SubType.Subscription)
                    {
                        if (lPay.Issub_endNull()) break;
                        if (lPay.auto_extend && !lPay.Isauto_endNull())
                            lValidTill = lPay.auto_end.ToString("yyyy-MM-dd");
                        else if (!lPay.auto_extend)
                            lValidTill = lPay.sub_end.ToString("yyyy-MM-dd");
                        else
                            lValidTill = lPay.sub_begin.AddYears(10).ToString("yyyy-MM-dd");
                        break;
                    }
                    if (lPay.sub_type == (int)SubType.VisitsLimited && lPay.Issub_endNull())
                    {
                        lValidTill = "2099-12-31";
                    }
                }

                // A mobile number shorter than two characters is treated as missing and the
                // landline is sent instead.
                var lPhone = MobileNumber;
                if (lPhone.Length < 2)
                {
                    lPhone = TelephoneNumber;
                }

                var milonUserRequest = new MilonUserRequest
                {
                    _id = lMemberId,
                    gender = Male ? "male" : "female",
                    firstname = Firstname,
                    lastname = Name,
                    email = EmailAddress,
                    language = MilonLanguageMapper.GetMilonLanguage(LanguageId),
                    valid_till = !string.IsNullOrWhiteSpace(lValidTill) ? DateTime.Parse(lValidTill).ToString("yyyy-MM-dd") : "2099-12-31",
                    image = ImageRaw != null ? Convert.ToBase64String(ImageRaw) : "",
                    birthday = BirthDate.ToString("yyyy-MM-dd"),
                    optional = new MilonOptional { city = City, country = CountryCode, phone = lPhone, address = AddressLine, zip = Zip }
                };

                lTask = Task.Run(async () => await eMilon.CreateOrUpdateUserAsync<MilonUserResponse>(milonUserRequest, lMemberId));
                lTask.Wait();
                // Presence, badge handling and local link marking only happen after the
                // create-or-update call succeeds.
                if (lTask.Result.IsSuccessStatusCode)
                {
                    const int lPresenceType = 2;
                    lTask = Task.Run(async () => await eMilon.PresenceAsync<MilonUserResponse>(lMemberId, lPresenceType));
                    lTask.Wait();

                    // Badge koppelen als die nog niet aan dit lid hangt
                    var lTokenTask = Task.Run(async () => await eMilon.GetUserByTokenAsync(Barcode, "desfire"));
                    lTokenTask.Wait();
                    var lTokenResponse = lTokenTask.Result;
                    if (lTokenResponse.IsSuccessStatusCode && !string.IsNullOrEmpty(lTokenResponse.Data))
                    {
                        var lParts = lTokenResponse.Data.Split('|');
                        var lLinkedId = lParts.Length > 1 ? lParts[1] : null;
                        // The badge is re-created for this member when it points to another id or
                        // the answer has no second part; e.g. "x|42" for member 42 is left alone.
                        if (lLinkedId != lMemberId)
                        {
                            lTask = Task.Run(async () => await eMilon.CreateUserTokenAsync<MilonUserResponse>(lMemberId, Barcode, "desfire"));
                            lTask.Wait();
                        }
                    }
                    else
                    {
                        lTask = Task.Run(async () => await eMilon.CreateUserTokenAsync<MilonUserResponse>(lMemberId, Barcode, "desfire"));
                        lTask.Wait();
                    }
                    // The presence and token results are not checked, so the member is marked
                    // linked even when those calls fail.
                    MarkMilonLinked(Barcode, aEmployee);
                }
                else
                {
                    // On failure the raw message is logged first, then a readable error is pulled
                    // from it for the caller.
                    InsertLoggingError(lTask.Result.Message, "Send2Milon:CreateOrUpdateUserAsync");
                    var lRawMessage = lTask.Result.Message ?? string.Empty;
                    const string UnknownError = "An unknown error occurred.";
                    var lError = UnknownError;
                    var lTrimmed = lRawMessage.TrimStart();
                    if (lTrimmed.StartsWith("{") || lTrimmed.StartsWith("["))
                    {
                        try
                        {
                            // Only text that starts with '{' or '[' is parsed as JSON, and its
                            // message field is used when that field is not blank.
                            var lApiError = JsonConvert.DeserializeObject<MilonApiError>(lRawMessage);
                            if (!string.IsNullOrWhiteSpace(lApiError?.message))
                            {
                                lError = lApiError.message;
                            }
                        }
                        catch (JsonException)
                        {
                            // Geen geldige JSON: de ruwe melding wordt verder gebruikt
                        }
                    }
                    // Without a usable JSON message the raw text is used, cut to 500 characters;
                    // an 800-character HTML page yields its first 500, and an empty message keeps
                    // the generic text.
                    if (lError == UnknownError && !string.IsNullOrWhiteSpace(lRawMessage))
                    {
                        lError = lRawMessage.Length > 500 ? lRawMessage.Substring(0, 500) : lRawMessage;
                    }
                    return new ReturnModel(lError, ReturnCodes.Error);
                }
            }
            return new ReturnModel(Translate("msgdatatransferred"), ReturnCodes.Success);
        }

        private void MarkMilonLinked(string aToken, string aEmployee)
        {
            try
            {
                var lToken = aToken ?? string.Empty;
                // An explicit employee name wins; otherwise the current employee's full name, or
                // an empty string.
                var lEmployee = !string.IsNullOrWhiteSpace(aEmployee) ? aEmployee : ConnectedUser.CurrentEmployee?.FullName ?? string.Empty;
                var lLink = this.MemberSettings.FindByType(MemberSettingsType.MilonLink);
                // The unlinked flag is cleared before the same-token check, so relinking the same
                // badge still removes it.
                if (this.MemberSettings.FindByType(MemberSettingsType.MilonUnlinked) != null)
                {
                    this.MemberSettings.DeleteSetting(MemberSettingsType.MilonUnlinked);
                }
                if (lLink != null && lLink.Value == lToken)
                {
                    return;
                }
                // The employee name is cut to 100 characters, and the history entry records the
                // previous token as old value and the new one as new value.
                this.MemberSettings.AddSetting(MemberSettingsType.MilonLink, lToken, BusinessObject.Truncate(lEmployee, 100));
                AddHistoryLog(lEmployee, "Milon", lLink?.Value ?? string.Empty, lToken);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so Send2Milon still reports success when local
                // marking fails.
                InsertLoggingError(ex.Message, "Send2Milon:MarkMilonLinked");
            }
        }

        public ReturnModel RemoveFromMilon(bool allowMemberUpdate, Club aClub, string aEmployee = null)
        {
            if (!allowMemberUpdate)
            {
                return new ReturnModel(Translate("msgEmployeeNoAccess"), ReturnCodes.NoAccessEmployee);
            }
            var lEmployee = !string.IsNullOrWhiteSpace(aEmployee) ? aEmployee : ConnectedUser.CurrentEmployee?.FullName ?? string.Empty;
            var lLink = this.MemberSettings.FindByType(MemberSettingsType.MilonLink);

            // Alle gekende badges van dit lid bij Milon verwijderen
            var lTokens = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (!string.IsNullOrWhiteSpace(lLink?.Value))
            {
                lTokens.Add(lLink.Value);
            }
            if (!string.IsNullOrWhiteSpace(Barcode))
            {
                lTokens.Add(Barcode);
            }

            var eMilon = new MilonIntegration.MilonCare(ConnectedUser, aClub);
            foreach (var lToken in lTokens)
            {
                // A token is only deleted when the remote side confirms it belongs to this member,
                // so a badge now bound to someone else is skipped.
                var lLookup = Task.Run(async () => await eMilon.GetUserByTokenAsync(lToken, "desfire")).Result;
                if (!lLookup.IsSuccessStatusCode || string.IsNullOrEmpty(lLookup.Data)) continue;

                var lParts = lLookup.Data.Split('|');
                if ((lParts.Length > 1 ? lParts[1] : null) != MemberId.ToString()) continue;

                try
                {
                    // The first failed delete returns at once and leaves local settings untouched;
                    // an AggregateException wrapping a JsonException counts as success, while
                    // other exceptions propagate.
                    var lDelete = Task.Run(async () => await eMilon.DeleteTokenAsync(lToken, "desfire")).Result;
                    if (!lDelete.IsSuccessStatusCode)
                    {
                        InsertLoggingError(lDelete.Message, "RemoveFromMilon:DeleteTokenAsync");
                        return new ReturnModel("Milon: " + (lDelete.Message ?? lDelete.StatusCode.ToString()), ReturnCodes.Error);
                    }
                }
                catch (AggregateException ex) when (ex.InnerException is JsonException)
                {
                    // Antwoord zonder geldige JSON: verwijderen wordt als geslaagd beschouwd
                }
            }

            // Local settings change only after every matching token was deleted; the unlinked flag
            // is added even when no link setting existed.
            if (lLink != null)
            {
                this.MemberSettings.DeleteSetting(MemberSettingsType.MilonLink);
                AddHistoryLog(lEmployee, "Milon", lLink.Value, string.Empty);
            }
            this.MemberSettings.AddSetting(MemberSettingsType.MilonUnlinked, string.Empty, BusinessObject.Truncate(lEmployee, 100));
            return new ReturnModel(Translate("msgItemUnlinkedFrom", FullName, "Milon", ""), ReturnCodes.Success);
        }

        #endregion

        #region TECHNOGYM

        public ReturnModel Send2Technogym(Employee employee)
        {
            // A null employee skips the access check entirely, so the export runs without any
            // employee restriction.
            if(employee != null)
            {
                if (!employee.AllowMemberUpdate)
                {
                    return new ReturnModel(Translate("msgEmployeeNoAccess"), ReturnCodes.NoAccessEmployee);
                }
            }
            
            // A birth year of 1900 is treated as a missing birth date and blocks the export.
            if (BirthDate.Year == 1900)
            {
                return new ReturnModel(Translate("msgInvalid", Translate("LBLDAYOFBIRTH"),  "", ""), ReturnCodes.Error);
            }
            // The export runs on a freshly loaded Member rather than on this instance, and the
            // finally block disposes it on both success and exception.
            var lMember = new Member(ConnectedUser, MemberId, true, 0);
            try
            {
                var lTechnoGym = new Drabezo.TorveNo.BusinessLayer.Interfaces.TechnoGymInterface(ConnectedUser, lMember);
                if (!lTechnoGym.ExportMember(lMember, out string lResult))
                {
                    // The integration's own result text is wrapped by IntegrationErrorFormatter
                    // with the integration name before it is returned.
                    return new ReturnModel(IntegrationErrorFormatter.Format("Technogym", lResult), ReturnCodes.Error);
                }
                return new ReturnModel(Translate("msgdatatransferred"), ReturnCodes.Success);
            }
            finally
            {
                lMember?.Dispose();
            }
        }

        #endregion
    }
}
