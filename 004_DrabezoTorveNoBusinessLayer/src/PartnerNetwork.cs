/*
 * Signs and verifies partner-network requests with HMAC-SHA256 and runs both sides of a cross-club
 * check-in. On the visited club, VisitAsync looks up the partner settings, refuses locally when
 * they forbid the visit, posts a signed request to the partner's check-in endpoint through
 * PostAsync, and records the answer as a check-in; Refuse records and builds each refusal result.
 * On the member's home server, HandleCheckInAsync and HandleStatus answer such requests: a code is
 * tried as staff first through FindStaff and StaffAnswer, otherwise it goes through
 * CheckInProcessor. Both servers must build identical canonical strings from the shared key, so
 * field order and the invariant two-decimal fee format are part of the exchange.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Cross-server check-in between partner clubs. When a member visits a partner club, the visited club asks
    /// the member's home server what to do; the home server answers with a real check-in or a refusal.
    /// Every request is authenticated with an HMAC-SHA256 signature over a canonical string, using a key
    /// shared by all servers.
    /// </summary>
    public static class PartnerNetwork
    {
        #region request signing

        /// <summary>
        /// Both paths are appended to the partner URL after CheckInPartnerFactory.NormalizeUrl.
        /// </summary>
        public const string CheckInPath = "/api/v1/network/checkin";
        public const string StatusPath = "/api/v1/network/status";

        /// <summary>
        /// Carries the base64 HMAC of the canonical string; PostAsync adds it to every outbound
        /// request.
        /// </summary>
        public const string SignatureHeader = "X-CP-Signature";
        /// <summary>
        /// Verification fails when the request timestamp differs from this server's clock by more
        /// than this in either direction: now 1121 against timestamp 1000 gives 121, which is
        /// rejected.
        /// </summary>
        public const int MaxClockSkewSeconds = 120;

        /// <summary>
        /// Passed to ClubHttp.CreateClient for each outbound call.
        /// </summary>
        private const int TimeoutSeconds = 10;
        private const string EncryptedKey = "<encrypted-partner-network-key>";

        private static byte[] mKey;
        /// <summary>
        /// The key is decrypted, trimmed and UTF-8 encoded on first use, then cached in mKey for
        /// the rest of the process; every server must end up with the same bytes or no signature
        /// will match.
        /// </summary>
        private static byte[] Key => mKey ?? (mKey = Encoding.UTF8.GetBytes(ClubUtilities.DecryptData(EncryptedKey).Trim()));

        public static long UnixNow()
        {
            // Whole seconds since the Unix epoch in UTC; the cast drops the fractional part, and
            // the same clock feeds both signing and the skew check.
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        private static string Canonical(PartnerCheckInRequest aRequest)
        {
            // Timestamp 100, clubs 12 and 34, fee 12.5 and code ABC give
            // "checkin|100|12|34|12.50|ABC"; the invariant culture keeps the decimal point on
            // every server, and a null code formats as empty.
            return string.Format("checkin|{0}|{1}|{2}|{3}|{4}",
                aRequest.Timestamp,
                aRequest.FromClubNr,
                aRequest.ToClubNr,
                aRequest.VisitFee.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture),
                aRequest.Code);
        }

        private static string Canonical(PartnerStatusRequest aRequest)
        {
            // The "status" prefix keeps this form apart from the check-in form even with equal
            // numbers.
            return string.Format("status|{0}|{1}|{2}", aRequest.Timestamp, aRequest.FromClubNr, aRequest.ToClubNr);
        }

        private static string Sign(string aCanonical)
        {
            // A fresh HMAC instance is created per call from the cached key and disposed
            // afterwards.
            using (HMACSHA256 lHmac = new HMACSHA256(Key))
            {
                return Convert.ToBase64String(lHmac.ComputeHash(Encoding.UTF8.GetBytes(aCanonical)));
            }
        }

        private static bool Verify(string aCanonical, long aTimestamp, string aSignature)
        {
            // An empty signature or a stale timestamp is rejected before any hash is computed.
            if (string.IsNullOrEmpty(aSignature) || Math.Abs(UnixNow() - aTimestamp) > MaxClockSkewSeconds) return false;
            // The expected signature is recomputed locally and compared as base64 text, byte by
            // byte.
            byte[] lGiven = Encoding.ASCII.GetBytes(Sign(aCanonical));
            byte[] lReceived = Encoding.ASCII.GetBytes(aSignature);
            // Different lengths cannot match, so the loop below only runs on equal lengths.
            if (lGiven.Length != lReceived.Length) return false;
            int lDiff = 0;
            // Differences are OR-ed together over the whole length instead of returning at the
            // first mismatch, so the loop always runs to the end.
            for (int i = 0; i < lGiven.Length; i++) lDiff |= lGiven[i] ^ lReceived[i];
            return lDiff == 0;
        }

        /// <summary>
        /// The returned string goes into SignatureHeader; the timestamp inside the request must be
        /// set before signing.
        /// </summary>
        public static string SignCheckIn(PartnerCheckInRequest aRequest) => Sign(Canonical(aRequest));
        public static string SignStatus(PartnerStatusRequest aRequest) => Sign(Canonical(aRequest));

        public static bool VerifyCheckIn(PartnerCheckInRequest aRequest, string aSignature)
        {
            // A null request yields false instead of throwing.
            return aRequest != null && Verify(Canonical(aRequest), aRequest.Timestamp, aSignature);
        }

        public static bool VerifyStatus(PartnerStatusRequest aRequest, string aSignature)
        {
            return aRequest != null && Verify(Canonical(aRequest), aRequest.Timestamp, aSignature);
        }

        #endregion

        #region calling side (visited club)

        private static string Translate(ConnectedUser aConnectedUser, string aKey, string aArg1 = "")
        {
            // Looks up a resource text in the user's culture, filling only the first argument.
            return aConnectedUser.LanguageResources.Translate(aKey, aConnectedUser.CultureId, aArg1, "", "", "");
        }

        /// <summary>
        /// Never throws: a non-success status or any exception comes back as Success false with an
        /// error text, so callers only branch on the tuple.
        /// </summary>
        private static async Task<(bool Success, T Data, string Error)> PostAsync<T>(string aUrl, object aBody, string aSignature)
        {
            try
            {
                // A new client is created and disposed per call, with the configured timeout.
                using (HttpClient lHttp = ClubHttp.CreateClient(TimeoutSeconds))
                using (HttpRequestMessage lRequest = new HttpRequestMessage(HttpMethod.Post, aUrl))
                {
                    lRequest.Content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(aBody), Encoding.UTF8, "application/json");
                    lRequest.Headers.Add(SignatureHeader, aSignature);
                    using (HttpResponseMessage lResponse = await lHttp.SendAsync(lRequest).ConfigureAwait(false))
                    {
                        string lJson = await lResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                        if (!lResponse.IsSuccessStatusCode)
                        {
                            // The error reads as the numeric status, a colon and at most the first
                            // 200 characters of the body, for example "500: " followed by the body
                            // text.
                            return (false, default, $"{(int)lResponse.StatusCode}: {(lJson.Length > 200 ? lJson.Substring(0, 200) : lJson)}");
                        }
                        // A body of JSON null deserializes to null Data with Success true, which
                        // VisitAsync treats as a failure.
                        return (true, Newtonsoft.Json.JsonConvert.DeserializeObject<T>(lJson), null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Timeouts, connection errors and JSON errors all end here with only the exception
                // message.
                return (false, default, ex.Message);
            }
        }

        /// <summary>
        /// Asks the partner /status endpoint over the signed link how the partner sees this club.
        /// A missing partner URL or a problem reaching the partner is returned as an unsuccessful result with an error.
        /// </summary>
        public static async Task<(bool Success, PartnerStatusAnswer Data, string Error)> StatusAsync(
            ConnectedUser aConnectedUser,
            Club aClub,
            CheckInPartnerModel aPartner)
        {
            // A null partner or blank URL returns an error without any network call.
            if (string.IsNullOrWhiteSpace(aPartner?.PartnerUrl))
            {
                return (false, null, Translate(aConnectedUser, "msgPartnerNoUrl"));
            }
            // Uses this club's own number when positive, else the first of the user's clubs with a
            // positive number, else 0; a club with 0 next to one with 57 gives 57.
            int lFromClubNr = aClub.ClubMemberId > 0 ? aClub.ClubMemberId : (aConnectedUser.Clubs.FirstOrDefault(c => c.ClubMemberId > 0)?.ClubMemberId ?? 0);
            PartnerStatusRequest lRequest = new PartnerStatusRequest
            {
                FromClubNr = lFromClubNr,
                ToClubNr = aPartner.PartnerClubNr,
                Timestamp = UnixNow()
            };
            // Posts the signed status request and returns PostAsync's tuple unchanged.
            return await PostAsync<PartnerStatusAnswer>(CheckInPartnerFactory.NormalizeUrl(aPartner.PartnerUrl) + StatusPath, lRequest, Sign(Canonical(lRequest))).ConfigureAwait(false);
        }

        /// <summary>
        /// Asks the member's home server (a partner club) to check the member in at this club.
        /// Handled=false means: not an error at this club, just fall through to the normal refusal.
        /// </summary>
        public static async Task<PartnerVisitOutcome> VisitAsync(
            ConnectedUser aConnectedUser,
            Club aClub,
            int aPartnerClubNr,
            string aCode,
            int aPointId,
            string aPointName,
            string aCreatedBy)
        {
            // NotHandled lets the caller fall through to its normal refusal; nothing is logged or
            // recorded.
            if (aClub == null || aPartnerClubNr <= 0)
            {
                return PartnerVisitOutcome.NotHandled();
            }

            // An unknown partner, or one without a URL, is also not handled rather than refused.
            CheckInPartnerModel lPartner = new CheckInPartnerFactory(aConnectedUser).FindPartner(aClub.Id, aPartnerClubNr);
            if (lPartner == null || string.IsNullOrWhiteSpace(lPartner.PartnerUrl))
            {
                return PartnerVisitOutcome.NotHandled();
            }

            // The partner name falls back to its club number for messages, for example "57".
            string lPartnerName = string.IsNullOrEmpty(lPartner.PartnerName) ? aPartnerClubNr.ToString() : lPartner.PartnerName;
            // Stored with each refusal as extra info; overwritten below when the answer is a staff
            // pass.
            string lInfo = Newtonsoft.Json.JsonConvert.SerializeObject(new { ToClubNr = aPartnerClubNr });

            // An inactive partner, or one that accepts neither members nor staff, is refused and
            // recorded here without contacting the partner.
            if (!lPartner.Active || (!lPartner.AcceptTheirMembers && !lPartner.AcceptTheirStaff))
            {
                return Refuse(aClub, lPartner, Translate(aConnectedUser, "msgPartnerCheckInNotAllowed", lPartnerName), null, aPointId, aPointName, aCreatedBy, lInfo);
            }

            int lFromClubNr = aClub.ClubMemberId > 0 ? aClub.ClubMemberId : (aConnectedUser.Clubs.FirstOrDefault(c => c.ClubMemberId > 0)?.ClubMemberId ?? 0);
            // StaffOnly tells the home server not to run member rules: accepting only staff gives
            // AcceptStaff true and StaffOnly true.
            PartnerCheckInRequest lRequest = new PartnerCheckInRequest
            {
                FromClubNr = lFromClubNr,
                FromClubName = aClub.Description,
                ToClubNr = aPartnerClubNr,
                Code = aCode,
                VisitFee = lPartner.VisitFee,
                Timestamp = UnixNow(),
                AcceptStaff = lPartner.AcceptTheirStaff,
                StaffOnly = !lPartner.AcceptTheirMembers
            };

            (bool lSuccess, PartnerCheckInAnswer lAnswer, string lError) = await PostAsync<PartnerCheckInAnswer>(CheckInPartnerFactory.NormalizeUrl(lPartner.PartnerUrl) + CheckInPath, lRequest, Sign(Canonical(lRequest))).ConfigureAwait(false);

            // Any transport failure or empty answer is logged as a warning and becomes a recorded
            // refusal, so the visit is still handled.
            if (!lSuccess || lAnswer == null)
            {
                aConnectedUser.InsertLoggingWarning($"Partner check-in {aPartnerClubNr} ({lPartner.PartnerUrl}): {lError}", "PartnerNetwork.VisitAsync");
                return Refuse(aClub, lPartner, Translate(aConnectedUser, "msgPartnerUnreachable", lPartnerName), null, aPointId, aPointName, aCreatedBy, lInfo);
            }

            if (lAnswer.Staff)
            {
                lInfo = Newtonsoft.Json.JsonConvert.SerializeObject(new { ToClubNr = aPartnerClubNr, Staff = true });
            }

            // The partner settings are checked again against the kind of person the home server
            // found, even when the home server allowed the visit.
            if (lAnswer.Staff && !lPartner.AcceptTheirStaff)
            {
                return Refuse(aClub, lPartner, Translate(aConnectedUser, "msgPartnerStaffNotAllowed", lPartnerName), lAnswer, aPointId, aPointName, aCreatedBy, lInfo);
            }

            if (!lAnswer.Staff && !lPartner.AcceptTheirMembers)
            {
                return Refuse(aClub, lPartner, Translate(aConnectedUser, "msgPartnerCheckInNotAllowed", lPartnerName), lAnswer, aPointId, aPointName, aCreatedBy, lInfo);
            }

            // The home server's own refusal text is shown and recorded as is.
            if (!lAnswer.Allowed)
            {
                return Refuse(aClub, lPartner, lAnswer.CheckInMessage, lAnswer, aPointId, aPointName, aCreatedBy, lInfo);
            }

            // Home check-in delivered from the partner server (a real subscription check-in for a member, or a
            // staff pass when staff passage is accepted)
            string lVisitInfo = lAnswer.Staff
                ? Newtonsoft.Json.JsonConvert.SerializeObject(new { ToClubNr = aPartnerClubNr, VisitFee = decimal.Zero, Staff = true })
                : Newtonsoft.Json.JsonConvert.SerializeObject(new { ToClubNr = aPartnerClubNr, VisitFee = lPartner.VisitFee });
            // Recorded as an outbound check-in with the home subscription; the info carries the
            // visit fee, which is zero for staff.
            aClub.InsertPartnerCheckIn(
                "Partner check-in " + (lAnswer.Staff ? "staff " : "") + lAnswer.FullName + " (" + lPartnerName + "): " + lAnswer.CheckInMessage,
                CheckInResultType.OutboundCheckIn,
                aPointId,
                aPointName,
                lAnswer.Subscription,
                aCreatedBy,
                lVisitInfo);

            // The colour is taken for a success while the result type stays OutboundCheckIn; a
            // null subscription becomes empty.
            System.Drawing.Color lColor = Colors.GetColorWeb(CheckInResultType.Success);
            return new PartnerVisitOutcome
            {
                Handled = true,
                Allowed = true,
                Message = lAnswer.CheckInMessage,
                Result = new BusinessModels.CheckInResultModel
                {
                    Id = 0,
                    Name = lAnswer.Name,
                    FullName = lAnswer.FullName,
                    OpenGate = lAnswer.OpenGate,
                    CheckInMessage = lAnswer.CheckInMessage,
                    CheckInColor = lColor.ToArgb(),
                    CheckInColorHex = ClubUtilities.ToHtmlHexadecimal(lColor, ""),
                    Type = "MEMBER",
                    CheckInResultId = CheckInResultType.OutboundCheckIn,
                    ClubName = aClub.Description,
                    Subscription = lAnswer.Subscription ?? string.Empty,
                    CheckInPointId = aPointId,
                    LanguageId = lAnswer.LanguageId
                }
            };
        }

        public static PartnerVisitOutcome Visit(
            ConnectedUser aConnectedUser,
            Club aClub,
            int aPartnerClubNr,
            string aCode,
            int aPointId,
            string aPointName,
            string aCreatedBy)
        {
            // Runs the async visit on the thread pool and blocks until it finishes; GetResult
            // rethrows an exception without wrapping it.
            return Task.Run(() => VisitAsync(aConnectedUser, aClub, aPartnerClubNr, aCode, aPointId, aPointName, aCreatedBy)).GetAwaiter().GetResult();
        }

        private static PartnerVisitOutcome Refuse(
            Club aClub,
            CheckInPartnerModel aPartner,
            string aMessage,
            PartnerCheckInAnswer aAnswer,
            int aPointId,
            string aPointName,
            string aCreatedBy,
            string aInfo)
        {
            // The answer is null when the refusal happens before or without a response, so name,
            // subscription and language are then missing.
            string lMemberName = aAnswer?.FullName;
            string lPartnerName = string.IsNullOrEmpty(aPartner.PartnerName) ? aPartner.PartnerClubNr.ToString() : aPartner.PartnerName;
            // With no member name the text reads "Partner check-in (57): " followed by the
            // message, with a partner name of 57.
            aClub.InsertPartnerCheckIn("Partner check-in " + (string.IsNullOrEmpty(lMemberName) ? "" : lMemberName + " ") + "(" + lPartnerName + "): " + aMessage, CheckInResultType.PartnerCheckInRefused, aPointId, aPointName, aAnswer?.Subscription, aCreatedBy, aInfo);

            System.Drawing.Color lColor = Colors.GetColorWeb(CheckInResultType.PartnerCheckInRefused);
            // A refusal is still handled: the gate stays closed and the message fills both
            // CheckInMessage and ErrorMessage.
            return new PartnerVisitOutcome
            {
                Handled = true,
                Allowed = false,
                Message = aMessage,
                Result = new BusinessModels.CheckInResultModel
                {
                    Id = 0,
                    Name = aAnswer?.Name ?? string.Empty,
                    FullName = lMemberName ?? string.Empty,
                    OpenGate = false,
                    CheckInMessage = aMessage,
                    ErrorMessage = aMessage,
                    CheckInColor = lColor.ToArgb(),
                    CheckInColorHex = ClubUtilities.ToHtmlHexadecimal(lColor, ""),
                    Type = "MEMBER",
                    CheckInResultId = CheckInResultType.PartnerCheckInRefused,
                    ClubName = aClub.Description,
                    CheckInPointId = aPointId,
                    LanguageId = aAnswer?.LanguageId
                }
            };
        }

        #endregion

        #region inbound: a partner server asks this one (home club) what to do with a member visiting a partner

        /// <summary>
        /// Runs on the member's home server: a partner server asks what to do with this member. Resolves the
        /// partner-sent code locally, accepts staff of this club by QR token or barcode, and otherwise lets
        /// CheckInProcessor run the normal member rules with the partner's checkpoint and allowed
        /// subscriptions; an accepted member check-in is tagged as a partner check-in.
        /// </summary>
        public static async Task<PartnerCheckInAnswer> HandleCheckInAsync(ConnectedUser aConnectedUser, Club aSessionClub, PartnerCheckInRequest aRequest)
        {
            // ToClubNr names the home club among this user's clubs; an unknown number gets the
            // generic unknown-code message.
            Club lHome = aConnectedUser.Clubs.FindByClubMemberId(aRequest.ToClubNr);
            if (lHome == null)
            {
                return Refused(Translate(aConnectedUser, "msgunknowncardorcode"));
            }
            string lHomeName = lHome.Description;
            // The partner is looked up from the home side: home club id with the caller's
            // FromClubNr; a missing or inactive link is refused.
            CheckInPartnerModel lExtra = new CheckInPartnerFactory(aConnectedUser).FindPartner(lHome.Id, aRequest.FromClubNr);
            if (lExtra == null || !lExtra.Active)
            {
                return Refused(Translate(aConnectedUser, "msgPartnerHomeRefused", lHomeName));
            }

            // The code is resolved locally and refused when it is foreign or when its LegacyClubNr
            // is positive but not among this user's clubs.
            ScanCode lScan = ScanCode.Resolve(aConnectedUser, aRequest.Code);
            int lLegacyClubNr = ScanCode.LegacyClubNr(lScan.Code);
            if (lScan.IsForeign || (lLegacyClubNr > 0 && aConnectedUser.Clubs.FindByClubMemberId(lLegacyClubNr) == null))
            {
                return Refused(Translate(aConnectedUser, "msgunknowncardorcode"));
            }

            // The visited club is named by its sent name, or by its number when the name is empty.
            string lFrom = string.IsNullOrEmpty(aRequest.FromClubName) ? aRequest.FromClubNr.ToString() : aRequest.FromClubName;

            (Employee lEmployee, QrCode lQr) = FindStaff(aConnectedUser, lScan.Code);
            // Staff are checked before the member rules, so AllowOurMembers and StaffOnly do not
            // affect a staff pass.
            if (lEmployee != null)
            {
                return StaffAnswer(aConnectedUser, aRequest, lEmployee, lQr, lFrom);
            }

            // Members pass on only when this club allows its members at the partner and the
            // request is not for staff only.
            if (!lExtra.AllowOurMembers || aRequest.StaffOnly)
            {
                return Refused(Translate(aConnectedUser, "msgPartnerHomeRefused", lHomeName));
            }

            // The partner's configured checkpoint is used, falling back to -2 when none is set.
            int lToPointId = lExtra.CheckInPointId ?? -2;
            // Runs the normal member rules on the home club, restricted to the partner's allowed
            // subscriptions, with the origin text cut to 100 characters.
            CheckInProcessResult lResult = await new CheckInProcessor(aConnectedUser).ProcessCheckin(
                aSessionClub,
                lScan.Code,
                lToPointId,
                lHome.Id,
                0,
                0,
                -1,
                Truncate("Partner " + lFrom, 100),
                -1,
                null,
                false,
                lExtra.AllowedSubIds).ConfigureAwait(false);

            // The processor's error text is returned as the refusal message; a null error becomes
            // empty in Refused.
            if (!lResult.IsSuccess)
            {
                return Refused(lResult.Error);
            }

            BusinessModels.CheckInResultModel lCheckIn = lResult.Result;
            if (lCheckIn.Type != "MEMBER")
            {
                // Resolved into an employee or something else locally - never acceptable from a partner check-in
                return Refused(Translate(aConnectedUser, "msgunknowncardorcode"));
            }

            try
            {
                // Tags the stored check-in with its origin and the visit fee, where ToClubNr is
                // the visited club; a failure is only logged, because the check-in already exists.
                new CheckInPartnerFactory(aConnectedUser).TagHomeCheckIn(lHome.Id, lCheckIn.Id, Truncate("Partner " + lFrom, 100), Newtonsoft.Json.JsonConvert.SerializeObject(new { ToClubNr = aRequest.FromClubNr, VisitFee = aRequest.VisitFee }));
            }
            catch (Exception lEx)
            {
                aConnectedUser.InsertLoggingError(lEx, false, "PartnerNetwork.HandleCheckInAsync", $"tag check-in of member {lCheckIn.Id}");
            }

            // Allowed follows the result id, so a member who was processed but refused gets
            // Allowed false along with the refusal message.
            return new PartnerCheckInAnswer
            {
                Allowed = CheckInResultTypeExtensions.IsAccepted(lCheckIn.CheckInResultId),
                Name = lCheckIn.Name,
                FullName = lCheckIn.FullName,
                CheckInMessage = lCheckIn.CheckInMessage,
                Subscription = lCheckIn.Subscription,
                OpenGate = lCheckIn.OpenGate,
                CheckInResultId = (int)lCheckIn.CheckInResultId,
                LanguageId = lCheckIn.LanguageId
            };
        }

        public static PartnerStatusAnswer HandleStatus(ConnectedUser aConnectedUser, PartnerStatusRequest aRequest)
        {
            // An unknown home club returns null instead of an answer.
            Club lHome = aConnectedUser.Clubs.FindByClubMemberId(aRequest.ToClubNr);
            if (lHome == null)
            {
                return null;
            }
            // An unknown partner still gets the club name, with Known false and every flag false.
            CheckInPartnerModel lExtra = new CheckInPartnerFactory(aConnectedUser).FindPartner(lHome.Id, aRequest.FromClubNr);
            return new PartnerStatusAnswer
            {
                ClubName = lHome.Description,
                Known = lExtra != null,
                Active = lExtra?.Active ?? false,
                AcceptTheirMembers = lExtra?.AcceptTheirMembers ?? false,
                AllowOurMembers = lExtra?.AllowOurMembers ?? false
            };
        }

        /// <summary>
        /// Resolve the code as staff: an employee QR code (36-character token) or an employee barcode.
        /// </summary>
        private static (Employee Employee, QrCode Qr) FindStaff(ConnectedUser aConnectedUser, string aCode)
        {
            // A blank code is never staff.
            if (string.IsNullOrWhiteSpace(aCode))
            {
                return (null, null);
            }
            try
            {
                // A 36-character code containing a hyphen is tried as a QR token; if building the
                // QR throws BLException, the barcode lookup below is used instead.
                if (aCode.Contains("-") && aCode.Length == 36)
                {
                    QrCode lQr = null;
                    try
                    {
                        lQr = new QrCode(aConnectedUser, aCode);
                    }
                    catch (BLException)
                    {
                    }
                    if (lQr != null)
                    {
                        // A QR of another type ends the search with no staff, without any barcode
                        // lookup; an employee not found in the cache is loaded by id.
                        return lQr.QrType == QrCode.QrTypes.Employee
                            ? (aConnectedUser.Employees.FindById(lQr.ItemId) ?? new Employee(aConnectedUser, lQr.ItemId), lQr)
                            : (null, null);
                    }
                }
                // Otherwise the trimmed code is matched against employee barcodes.
                Employee lEmployee = aConnectedUser.Employees.FindByBarcode(aCode.Trim());
                return (lEmployee, null);
            }
            catch (Exception lEx)
            {
                // Any other error is logged and treated as not staff, so the member path runs
                // next.
                aConnectedUser.InsertLoggingError(lEx, false, "PartnerNetwork.FindStaff");
                return (null, null);
            }
        }

        /// <summary>
        /// A staff member of this (home) club: staff passage at the visited partner club needs an active
        /// employee and - for a QR code - a token that has not been used yet and is within its validity period.
        /// The QR is marked used once accepted.
        /// </summary>
        private static PartnerCheckInAnswer StaffAnswer(ConnectedUser aConnectedUser, PartnerCheckInRequest aRequest, Employee aEmployee, QrCode aQr, string aFrom)
        {
            // The checks run in order and the first failure wins: staff accepted by the partner,
            // active employee, unused QR, not expired, already valid; times are compared with the
            // user's Now.
            DateTime lNow = aConnectedUser.Now;
            string lRefusal;
            if (!aRequest.AcceptStaff)
            {
                lRefusal = Translate(aConnectedUser, "msgPartnerStaffNotAllowed", aFrom);
            }
            else if (!aEmployee.Active)
            {
                lRefusal = aEmployee.Translate("msgPartnerStaffInactive", aEmployee.FullName);
            }
            else if (aQr != null && aQr.IsAlreadyUsed)
            {
                lRefusal = aQr.AlreadyUsedMessage(aEmployee.LanguageId, aEmployee.FullName);
            }
            else if (aQr?.ValidTo != null && aQr.ValidTo.Value < lNow)
            {
                lRefusal = aEmployee.Translate("msgQRcodeExpired", aEmployee.FullName, aQr.ValidTo.Value.ToString("dd/MM/yyyy H:mm"));
            }
            else if (aQr?.ValidFrom != null && aQr.ValidFrom.Value > lNow)
            {
                lRefusal = aEmployee.Translate("msgQRcodeNotValidYet", aEmployee.FullName, aQr.ValidFrom.Value.ToString("dd/MM/yyyy H:mm"));
            }
            else
            {
                lRefusal = null;
            }

            // The answer is marked as staff even when refused, so the visited club records it with
            // the staff flag.
            PartnerCheckInAnswer lAnswer = new PartnerCheckInAnswer
            {
                Staff = true,
                Name = aEmployee.FirstName,
                FullName = aEmployee.FullName,
                LanguageId = aEmployee.LanguageId,
            };
            if (lRefusal != null)
            {
                lAnswer.CheckInMessage = lRefusal;
                // A refused staff pass keeps Allowed false and reports the NoSubScription result
                // id.
                lAnswer.CheckInResultId = (int)CheckInResultType.NoSubScription;
                return lAnswer;
            }

            // The QR is marked used only on acceptance; a barcode has no QR to mark.
            aQr?.SetUsed();

            lAnswer.Allowed = true;
            lAnswer.OpenGate = true;
            lAnswer.CheckInMessage = aEmployee.Translate("msgVisitEmployeeOK", aEmployee.GetGreeting(false), "");
            lAnswer.CheckInResultId = (int)CheckInResultType.Success;
            return lAnswer;
        }

        private static PartnerCheckInAnswer Refused(string aMessage)
        {
            // A null message becomes empty so the answer always carries text.
            return new PartnerCheckInAnswer
            {
                Allowed = false,
                CheckInMessage = aMessage ?? string.Empty
            };
        }

        private static string Truncate(string aValue, int aMax)
        {
            // Cuts to the first aMax characters: a 104-character value with a maximum of 100 keeps
            // its first 100.
            return aValue.Length <= aMax ? aValue : aValue.Substring(0, aMax);
        }

        #endregion
    }
}
