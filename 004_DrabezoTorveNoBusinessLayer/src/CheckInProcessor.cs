/*
 * Turns one scan at a check-in point into a check-in or check-out result, trying in turn a partner
 * network visit, an outbound HTTP check-in on another system, a buddy pass, signed series,
 * reservation, member, club login and stock codes, 36-character QR codes, an employee barcode and
 * finally a member lookup. Every branch that accepts the scan builds a CheckInResultModel, may
 * push it as JSON through the caller's signal delegate when signal is 1, and returns it through
 * CheckInProcessResult. Some branches only set memberQRCode or employeeQRCode and fall through to
 * the shared employee and member steps at the end. All lookups, parameters, translations and
 * logging go through the ConnectedUser given to the constructor. Defaults for the check-in point
 * (-2) and the owner (-1) are resolved first, because every later step reads them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.BusinessLayer.Engagement;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Holds no state of its own beyond the ConnectedUser set in the constructor. Each call to
    /// ProcessCheckin or ProcessCheckout works only on its arguments and on that user's data.
    /// </summary>
    public class CheckInProcessor : BusinessObject
    {

        /// <summary>
        /// Passed as the second argument whenever ClubUtilities.ToHtmlHexadecimal converts a colour
        /// that comes from the member or from the buddy pass outcome. The fixed red and green
        /// colours of the club login, QR, stock and employee branches use the one-argument overload
        /// instead.
        /// </summary>
        private const string OpacityColor = "";

        /// <summary>
        /// ProcessCheckin reads ConnectedUser.ClientDisplays on every call, and both process
        /// methods use it for lookups, parameters, translations and logging, so the user given here
        /// must be usable for those calls.
        /// </summary>
        public CheckInProcessor(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// A memberid of -1 means the member or employee is found from uid. Any other value skips
        /// all code parsing and checks in that member directly. signal 1 sends the result through
        /// aSendSignal, picture 1 asks for an image, and empid is needed by stock codes. Fail is
        /// returned for unusable input, records that are not found, refusals made before any
        /// check-in is tried, and caught exceptions. A check-in that the member rules deny still
        /// comes back as Succeed, with OpenGate false.
        /// </summary>
        public async Task<CheckInProcessResult> ProcessCheckin(Club aSessionClub, string uid, int checkInPointId, int owner, int picture, int signal,
            int memberid, string _createdby, int empid = -1, Func<int, string, Task> aSendSignal = null, bool aEmployeeClockInOut = false,
            IReadOnlyCollection<int> aPartnerSubscriptionIds = null)
        {
            // -2 asks for the configured default point. The value of app_checkinpoint_id for owner
            // 0 is used when it is numeric, otherwise 3. The result is then looked up like any
            // explicit id, so a bad parameter still ends in "Bad checkInPointId".
            if (checkInPointId == -2)
            {
                if (ConnectedUser.Parameters.IsParameterNumeric("app_checkinpoint_id", 0))
                {
                    checkInPointId = Convert.ToInt32(GetParameterValue("app_checkinpoint_id", 0));
                }
                else
                {
                    checkInPointId = 3;
                }
            }

            // After this, owner is always a real club id. It is used as CheckInOwnerId, as the key
            // passed to the signal delegate, as the owner for parameter writes and in refusal
            // checks.
            if (owner == -1)
            {
                owner = aSessionClub.Id;
            }

            // Retrieve the club of the member
            Club lCheckInClub;
            // When the owner is the session club, the object passed in is reused instead of
            // searching ConnectedUser.Clubs.
            if (aSessionClub.Id == owner)
            {
                lCheckInClub = aSessionClub;
            }
            else
            {
                lCheckInClub = ConnectedUser.Clubs.FindByClubId(owner);
            }

            // Retrieve the checkin point
            ClientDisplay lCheckinPoint = ConnectedUser.ClientDisplays.FindById(checkInPointId);

            // An unknown point stops the call before uid is even inspected. Every later branch
            // reads lCheckinPoint.Id or Description without checking it again.
            if (lCheckinPoint == null)
            {
                return CheckInProcessResult.Fail(@"Bad checkInPointId");
            }

            // For the outbound check-in
            Member memberQRCode = null;
            Employee employeeQRCode = null;
            string lOutboundUrl = "";

            // Partner network: a foreign ID means one of the own network clubs asks the
            // home system to register a visit. A home ID (or a legacy network ID that
            // still resolves locally) stays on the normal local check-in path.
            ScanCode lScan = ScanCode.Resolve(ConnectedUser, uid);
            // Stays 0 unless the scan names a club outside this network, either as a foreign
            // ScanCode or as a legacy prefix that no own club owns. Only a non-zero value triggers
            // PartnerNetwork.VisitAsync below.
            int lPartnerNr = 0;
            if (lScan.IsForeign)
            {
                lPartnerNr = lScan.ClubNr;
                // The configured URL for that club number may be empty. Its length later decides
                // between refusing the foreign ID and making the outbound call.
                lOutboundUrl = GetParameterValue(ScanCode.OutboundParameterName(lScan.ClubNr), 0);
                // The foreign URL's resolver decides the right subscription for the other
                // club, so the Raw code goes along with the outbound request.
                uid = lScan.Raw;
            }
            else
            {
                // From here on uid holds the resolved code rather than the scanned text, so every
                // code-type test and the final barcode lookup see lScan.Code.
                uid = lScan.Code;
                if (uid != null && uid.StartsWith("$") && uid.Contains("-"))
                {
                    // Legacy network ID: "$21-000777" kept its own-club prefix on every
                    // home club. The code still has to resolve everywhere else when the
                    // member's subscription is valid over several clubs, and the code
                    // prefix names that home club - so a foreign prefix is now treated as
                    // a partner visit too, with same-network enforcement and settlement.
                    int lIndex = uid.IndexOf("-");
                    string lPre = uid.Substring(0, lIndex);
                    // The prefix keeps its dollar sign, so for "$21-000777" the key read is
                    // "checkin_outbound_$21". A legacy code can therefore have an outbound URL
                    // even when lPartnerNr stays 0.
                    lOutboundUrl = GetParameterValue("checkin_outbound_" + lPre, 0);
                    int lLegacyClubNr = ScanCode.LegacyClubNr(uid);
                    // LegacyClubNr must give a positive number, and no own club may answer to it,
                    // before the code counts as a partner visit. A prefix owned by one of our
                    // clubs stays on the local path.
                    if (lLegacyClubNr > 0 && ConnectedUser.Clubs.FindByClubMemberId(lLegacyClubNr) == null)
                    {
                        // the prefix is a real club, but not one of our network clubs
                        lPartnerNr = lLegacyClubNr;
                    }
                }
            }

            System.Drawing.Color lReservationResultColor;
            string lReservationResultColorHex;

            // All code-type detection below runs only when the caller gave no member id. Several
            // branches return here, while the MEMBERUID, successful generic QR and unmatched cases
            // fall through to the employee and member steps.
            if (memberid == -1)
            {
                // A blank uid or a single "?" is rejected before any lookup or outbound call.
                if (string.IsNullOrWhiteSpace(uid) || uid == @"?")
                {
                    return CheckInProcessResult.Fail(@"Bad member UID");
                }


                // The partner network gets the first chance at any foreign or legacy partner code.
                // The outbound URL is tried only when the network does not handle the visit.
                if (lPartnerNr > 0)
                {
                    PartnerVisitOutcome lVisit = await PartnerNetwork.VisitAsync(ConnectedUser, lCheckInClub, lPartnerNr,
                        uid, lCheckinPoint.Id, lCheckinPoint.Description, _createdby);
                    if (lVisit.Handled)
                    {
                        using (var adapterSeq = ConnectedUser.TableAdapters.Create<DLMemberTableAdapters.STMEMBERLOGTableAdapter>())
                        {
                            var lReservationResult = lVisit.Result;
                            // The sequence number comes from the local check-in log of the
                            // check-in club for today, not from the partner, and becomes 0 when
                            // the adapter returns no number.
                            lReservationResult.SequenceNo = (int?)adapterSeq.GetLastSequenceNo(lCheckInClub.Id, 0, ConnectedUser.Today) ?? 0;
                            if (signal == 1)
                            {
                                await SendSignal(aSendSignal, owner, lVisit.Result);
                            }
                            return CheckInProcessResult.Succeed(lVisit.Result);
                        }
                    }
                    // A foreign ID that the network declined and that has no configured URL cannot
                    // go anywhere else, so it is refused here. A legacy partner code in the same
                    // state keeps going down the local path.
                    if (lScan.IsForeign && lOutboundUrl.Length == 0)
                    {
                        // a foreign ID is only valid for the network - refuse without hitting any URL
                        return CheckInProcessResult.Fail(ConnectedUser.LanguageResources.Translate("msgCheckInOtherClubQr",
                            ConnectedUser.CultureId, lScan.ClubNr.ToString(), "", "", ""));
                    }
                }

                // Reached for a foreign code with a URL, or a legacy code whose prefix has one.
                // Every exit from this block is a return, so the buddy pass and code branches
                // below only see scans with no outbound URL.
                if (lOutboundUrl.Length > 0)
                {
                    // Network agreement: also refuse before the outbound HTTP call, so
                    // no request leaves the host for a partner that is not allowed
                    string lRefusal = new CheckInPartnerFactory(ConnectedUser).Refusal(owner, lPartnerNr);
                    // For a legacy code of an own-network club lPartnerNr is 0, so the refusal
                    // check receives 0 as the partner number.
                    if (lRefusal != null)
                    {
                        return CheckInProcessResult.Fail(lRefusal);
                    }
                    // Do outboundcheckin
                    string lUidUrlEncode = System.Net.WebUtility.UrlEncode(uid);
                    // Every "{0}" in the configured URL takes the URL-encoded uid. For example
                    // "$21-000777" becomes "%2421-000777", because WebUtility.UrlEncode encodes
                    // the dollar sign.
                    string lUrl = lOutboundUrl.Replace("{0}", lUidUrlEncode);

                    // The HTTP client is disposed when the using block ends, after the result has
                    // been built.
                    using (var lHttp = ClubHttp.CreateClient())
                    {
                    HttpClientHelper httpHelper = new HttpClientHelper(lHttp, "");
                    
                    // Plain GET with no body. Everything the remote side needs travels in the URL.
                    var httpResult = await httpHelper.GenericAPICallHandler<string>(lUrl, RequestTypeDT.GET, null, null);

                    // The remote body text is preferred as the failure message, and the helper's
                    // Message is used only when the body is empty.
                    if (!httpResult.IsSuccessStatusCode)
                    {
                        return CheckInProcessResult.Fail(string.IsNullOrEmpty(httpResult.Data) ? httpResult.Message : httpResult.Data);
                    }

                    // Controleer of we een json result hebben of een error
                    if (string.IsNullOrEmpty(httpResult.Data) || !httpResult.Data.Contains("CheckInMessage"))
                    {
                        // A body without the text "CheckInMessage" is treated as an error page or
                        // plain error text and handed back unchanged, before any JSON parsing is
                        // tried.
                        return CheckInProcessResult.Fail(string.IsNullOrEmpty(httpResult.Data) ? httpResult.Message : httpResult.Data);
                    }

                    // Date fields from the remote side are read as day/month/year, and properties
                    // left at their default values are skipped.
                    JsonSerializerSettings lSOptions = new Newtonsoft.Json.JsonSerializerSettings { DefaultValueHandling = DefaultValueHandling.Ignore, DateFormatString = "dd/MM/yyyy" };

                    var lRemoteResult = Newtonsoft.Json.JsonConvert.DeserializeObject<BusinessModels.CheckInResultModel>(httpResult.Data, lSOptions);
                    // Only a remote MEMBER result is accepted. An EMPLOYEE or other type fails
                    // here, before any local log row is written.
                    if (lRemoteResult.Type != "MEMBER")
                    {
                        return CheckInProcessResult.Fail(@"Outbound CheckIn not possible for type " + lRemoteResult.Type);
                    }
                    // A local log row with id 0 and type OutboundCheckIn records the remote
                    // member's name, message, club and subscription, so the visit shows up in this
                    // club's history.
                    lCheckInClub.InsertCheckIn(0, @"Outbound CheckIn " + lRemoteResult.FullName + ": " + lRemoteResult.CheckInMessage,
                        CheckInResultType.OutboundCheckIn, lRemoteResult.ClubName, null,lRemoteResult.Subscription, _createdby);
                    using (var adapterSeq = ConnectedUser.TableAdapters.Create<DLMemberTableAdapters.STMEMBERLOGTableAdapter>())
                    {
                        // Most fields are copied from the remote result, but Id is 0, ClubName is
                        // the local check-in club, and SequenceNo and CheckInPointId are local
                        // values.
                        var lReservationResult = new BusinessModels.CheckInResultModel
                        {
                            Id = 0,
                            Name = lRemoteResult.Name,
                            FullName = lRemoteResult.FullName,
                            OpenGate = lRemoteResult.OpenGate,
                            CheckInMessage = lRemoteResult.CheckInMessage,
                            CheckInColor = lRemoteResult.CheckInColor,
                            CheckInColorHex = lRemoteResult.CheckInColorHex,
                            ErrorMessage = lRemoteResult.ErrorMessage,
                            Type = lRemoteResult.Type,
                            SequenceNo = adapterSeq.GetLastSequenceNo(lCheckInClub.Id, 0, ConnectedUser.Today).Value,
                            CheckInResultId = lRemoteResult.CheckInResultId,
                            WelcomeText = lRemoteResult.WelcomeText,
                            ImageHash = lRemoteResult.ImageHash,
                            ClubName = lCheckInClub.Description,
                            Subscription = lRemoteResult.Subscription,
                            CheckInPointId = lCheckinPoint.Id,
                            Guid = lRemoteResult.Guid,
                            LanguageId = lRemoteResult.LanguageId
                        };

                        if (signal == 1)
                        {
                            await SendSignal(aSendSignal, owner, lReservationResult);
                        }
                        return CheckInProcessResult.Succeed(lReservationResult);
                    }
                    }
                }

                // Engagement Buddy Pass: a link anyone can show instead of an ID
                if (BuddyPassService.LooksLikePass(uid)
                    && new EngagementService(ConnectedUser).GetSettings(owner).BuddyActive)
                {
                    // The pass is checked in against the check-in club's id, or against owner when
                    // no club was found. The outcome supplies the gate decision and message.
                    GuestCheckInResult lPassResult = new BuddyPassService(ConnectedUser).CheckIn(
                        uid, lCheckInClub?.Id ?? owner, lCheckinPoint.Id, _createdby, ConnectedUser.CultureId);

                    // Success gives green and CheckInResultId Success. Anything else gives red and
                    // NoAccessCheckInPoint, while the call itself still returns Succeed.
                    System.Drawing.Color lPassColor = lPassResult.Success
                        ? System.Drawing.Color.Green : System.Drawing.Color.Red;

                    var lPassModel = new BusinessModels.CheckInResultModel
                    {
                        Id = 0,
                        Name = lPassResult.BuddyName ?? string.Empty,
                        FullName = lPassResult.BuddyName ?? string.Empty,
                        OpenGate = lPassResult.OpenGate,
                        CheckInMessage = lPassResult.Message,
                        CheckInColor = lPassColor.ToArgb(),
                        CheckInColorHex = ClubUtilities.ToHtmlHexadecimal(lPassColor, OpacityColor),
                        Type = "GUEST",
                        CheckInResultId = lPassResult.Success ? CheckInResultType.Success : CheckInResultType.NoAccessCheckInPoint,
                        ClubName = lCheckInClub?.Description,
                        CheckInPointId = lCheckinPoint.Id
                    };

                    if (signal == 1)
                    {
                        await SendSignal(aSendSignal, owner, lPassModel);
                    }
                    return CheckInProcessResult.Succeed(lPassModel);
                }
                // Check if the uid is an ID code
                else if (uid.Contains("#SERIESID"))
                {
                    // Segments are split on "#" with empty parts dropped, and each is matched by
                    // substring, so their order does not matter and a later segment of the same
                    // kind overwrites an earlier one.
                    string[] LookFor = uid.Split(new[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
                    int lSerieId = -1;
                    int lCheckSum = -1;
                    int lMemberId = -1;
                    int lMemberOffset = -1;

                    foreach (string strItem in LookFor)
                    {
                        if (strItem.Contains(@"SERIESID"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref lSerieId);
                        }

                        if (strItem.Contains(@"MEMBERID"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref lMemberId);
                        }

                        if (strItem.Contains(@"NUMBER"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref lMemberOffset);
                        }

                        if (strItem.Contains(@"CHECKSUM"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref lCheckSum);
                        }
                    }

                    // Each id starts at -1 and keeps that value unless IsNum writes one from its
                    // segment. Any id still -1 rejects the code before the checksum is computed.
                    if (lSerieId == -1 || lCheckSum == -1 || lMemberId == -1 || lMemberOffset == -1)
                    {
                        InsertLoggingError(@"Missing id(s) with SERIES: " + uid, "ProcessCheckin");
                        return CheckInProcessResult.Fail(@"Missing id(s) with SERIES: " + uid);
                    }

                    // The checksum is computed from series id, member id and number alone, without
                    // loading the reservation first. Changing any of those three in a printed code
                    // makes it fail here.
                    if (lCheckSum != Reservation.CalculateSeriesCheckSum(lSerieId, lMemberId, lMemberOffset))
                    {
                        InsertLoggingError(@"Invalid checksum: " + uid, "ProcessCheckin");
                        return CheckInProcessResult.Fail(@"Invalid checksum: " + uid);
                    }

                    // A series code only works on a day the series has a session, and that day's
                    // session is the one checked in.
                    CalendarItem lSeriesSession = CalendarItem.FindSeriesSessionForDate(ConnectedUser, lSerieId, DateTime.Today);
                    if (lSeriesSession == null)
                    {
                        InsertLoggingError(@"No series session today: " + uid, "ProcessCheckin");
                        return CheckInProcessResult.Fail(@"No scheduled session today for this series: " + uid);
                    }
                    // The member must hold a reservation in that session. The first reservation
                    // found for the member id is used.
                    Reservation lResForMem = new Reservations(ConnectedUser, lSeriesSession.Id).FirstOrDefault(r => r.MemberId == lMemberId);
                    if (lResForMem == null)
                    {
                        InsertLoggingError(@"Wrong id(s) in SERIES: " + uid, "ProcessCheckin");
                        return CheckInProcessResult.Fail(@"Wrong id(s) in SERIES: " + uid);

                    }
                    // The check-in owner becomes the owner of the reservation's calendar group,
                    // replacing the owner argument for this check-in.
                    lResForMem.Member.CheckInOwnerId = lResForMem.CalendarGroup.OwnerId;
                    // The number from the code is handed to CheckInReservation as the member
                    // offset. The result type returned is shown both as ErrorMessage text and as
                    // CheckInResultId.
                    CheckInResultType lResultct = lResForMem.Member.CheckInReservation(lResForMem.Id, lMemberOffset, 
                        lCheckinPoint, _createdby);
                    // Most fields are read from the member after CheckInReservation has run, so
                    // message, colour, gate and sequence number reflect this check-in.
                    var lReservationResult = new BusinessModels.CheckInResultModel
                    {
                        Id = lMemberId,
                        Name = lResForMem.Member.Firstname,
                        FullName = lResForMem.Member.FullName,
                        OpenGate = lResForMem.Member.OpenGate,
                        CheckInMessage = lResForMem.Member.CheckInMessage,
                        CheckInColor = lResForMem.Member.CheckInColor.ToArgb(),
                        CheckInColorHex = ClubUtilities.ToHtmlHexadecimal(lResForMem.Member.CheckInColor, OpacityColor),
                        ErrorMessage = lResultct.ToString(),
                        Type = @"MEMBER",
                        SequenceNo = lResForMem.Member.LastCheckInSequenceNoToday,
                        CheckInResultId = lResultct,
                        WelcomeText = lResForMem.Member.GetGreeting(false),
                        ImageHash = lResForMem.Member.ImageHash,
                        ClubName = lCheckInClub.Description,
                        CheckInPointId = lCheckinPoint.Id,
                        Guid = lResForMem.Member.Guid.ToString(),
                        LanguageId = lResForMem.Member.LanguageId
                    };
                    // Subscription stays unset when the member has no subscription.
                    if (lResForMem.Member.Subscription != null)
                    {
                        lReservationResult.Subscription = lResForMem.Member.Subscription.Subscription.Description;
                    }

                    // Extra information logging only happens in Full logging mode.
                    if (ConnectedUser.LoggingMode == LoggingMode.Full)
                    {
                        InsertLoggingInformation($@"OpenGate {lReservationResult.OpenGate} - SERIESID {lSerieId}",
                            @"ProcessCheckin");
                    }

                    if (signal == 1)
                    {
                        await SendSignal(aSendSignal, owner, lReservationResult);
                    }
                    return CheckInProcessResult.Succeed(lReservationResult);
                }
                // Check if the uid is an ID code
                else if (uid.Contains("#RESERVATIONID"))
                {
                    // Same segment parsing as the series branch. Here the first id names a single
                    // reservation.
                    string[] LookFor = uid.Split(new[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
                    int lReservationId = -1;
                    int lCheckSum = -1;
                    int lMemberId = -1;
                    int lMemberOffset = -1;

                    foreach (string strItem in LookFor)
                    {
                        if (strItem.Contains("RESERVATIONID"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref lReservationId);
                        }

                        if (strItem.Contains(@"MEMBERID"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref lMemberId);
                        }

                        if (strItem.Contains(@"NUMBER"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref lMemberOffset);
                        }

                        if (strItem.Contains(@"CHECKSUM"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref lCheckSum);
                        }
                    }

                    if (lReservationId == -1 || lCheckSum == -1 || lMemberId == -1 || lMemberOffset == -1)
                    {
                        InsertLoggingError(@"Missing id(s) with RESERVATION: " + uid, "ProcessCheckin");
                        return CheckInProcessResult.Fail(@"Missing id(s) with RESERVATION: " + uid);
                    }

                    Reservation lSelectedReservation;
                    // Only a ReservationNotFound BLException is turned into a Fail. Anything else
                    // thrown while loading escapes ProcessCheckin, because this code is outside
                    // the try block at the end of the method.
                    try
                    {
                        lSelectedReservation = new Reservation(ConnectedUser, lReservationId);
                    }
                    catch (BLException exp) when (exp.ErrorCode == ReturnCodes.ReservationNotFound)
                    {
                        InsertLoggingError(@"Reservation " + lReservationId + @" no longer exists: " + uid, "ProcessCheckin");
                        return CheckInProcessResult.Fail(@"Reservation not found: " + uid);
                    }
                    // The checksum is tested before the member id, so a tampered code reports
                    // "Invalid checksum" even when the member id is also wrong.
                    if (lCheckSum != lSelectedReservation.CalculateCheckSum(lMemberOffset))
                    {
                        InsertLoggingError(@"Invalid checksum: " + uid, "ProcessCheckin");
                        return CheckInProcessResult.Fail(@"Invalid checksum: " + uid);
                    }

                    if (lSelectedReservation.MemberId != lMemberId)
                    {
                        InsertLoggingError(@"Wrong id(s) in RESERVATION: " + uid, "ProcessCheckin");
                        return CheckInProcessResult.Fail(@"Wrong id(s) in RESERVATION: " + uid);

                    }

                    // As in the series branch, the calendar group's owner overrides the owner
                    // argument for the check-in.
                    lSelectedReservation.Member.CheckInOwnerId = lSelectedReservation.CalendarGroup.OwnerId;
                    CheckInResultType lCheckinresultType = lSelectedReservation.Member.CheckInReservation(lReservationId, lMemberOffset, 
                        lCheckinPoint, _createdby);
                    var lReservationResult = new BusinessModels.CheckInResultModel
                    {
                        Id = lMemberId,
                        Name = lSelectedReservation.Member.Firstname,
                        FullName = lSelectedReservation.Member.FullName,
                        OpenGate = lSelectedReservation.Member.OpenGate,
                        CheckInMessage = lSelectedReservation.Member.CheckInMessage,
                        CheckInColor = lSelectedReservation.Member.CheckInColor.ToArgb(),
                        CheckInColorHex = ClubUtilities.ToHtmlHexadecimal(lSelectedReservation.Member.CheckInColor, OpacityColor),
                        ErrorMessage = lCheckinresultType.ToString(),
                        Type = @"MEMBER",
                        SequenceNo = lSelectedReservation.Member.LastCheckInSequenceNoToday,
                        CheckInResultId = lCheckinresultType,
                        WelcomeText = lSelectedReservation.Member.GetGreeting(false),
                        ImageHash = lSelectedReservation.Member.ImageHash,
                        ClubName = lCheckInClub.Description,
                        CheckInPointId = lCheckinPoint.Id,
                        Guid = lSelectedReservation.Member.Guid.ToString(),
                        LanguageId = lSelectedReservation.Member.LanguageId
                    };
                    if (lSelectedReservation.Member.Subscription != null)
                    {
                        lReservationResult.Subscription = lSelectedReservation.Member.Subscription.Subscription.Description;
                    }

                    if (ConnectedUser.LoggingMode == LoggingMode.Full)
                    {
                        InsertLoggingInformation($@"OpenGate {lReservationResult.OpenGate} - RESERVATIONID {lReservationId}",
                            "ProcessCheckin");
                    }

                    if (signal == 1)
                    {
                        await SendSignal(aSendSignal, owner, lReservationResult);
                    }
                    return CheckInProcessResult.Succeed(lReservationResult);
                }

                // Check if the uid is a member code
                else if (uid.Contains(@"#MEMBERUID"))
                {
                    // A valid member code only sets memberQRCode and does not return. The employee
                    // step is then skipped, and the final member step checks this member in.
                    try
                    {
                        string lMemberUidError;
                        memberQRCode = FindMemberByUidCode(ConnectedUser, uid, out lMemberUidError);
                        if (memberQRCode == null)
                        {
                            InsertLoggingError(lMemberUidError, "ProcessCheckin");
                            return CheckInProcessResult.Fail(lMemberUidError);
                        }
                    }
                    catch (BLException exp) when (exp.ErrorCode == ReturnCodes.MemberNotFound)
                    {
                        InsertLoggingError(@"Member no longer exists: " + uid, "ProcessCheckin");
                        return CheckInProcessResult.Fail(@"Member not found: " + uid);
                    }
                }
                // Check if the uid is a club login
                else if (uid.Contains("#CLUBLOGIN"))
                {
                    // Set in every branch of the time and access checks below before the result
                    // model reads it.
                    bool lOpenGate;
                    // CheckClubLoginCode
                    string[] LookFor = uid.Split(new[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
                    int checksum = -1;
                    int clublogin = -1;
                    int checkinpoint = -1;
                    string from = "";
                    string to = "";
                    int lClubMemberId = 0;
                    int positemid = 0;
                    int seqno = 0;
                    string poszaal = "";

                    // Each segment is matched by substring. FROM and TO keep their raw text, and
                    // the other segments go through IsNum.
                    foreach (string strItem in LookFor)
                    {
                        if (strItem.Contains(@"CLUBLOGIN"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref clublogin);
                        }

                        if (strItem.Contains(@"SEQNO"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref seqno);
                        }

                        if (strItem.Contains(@"MEMBERID"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref lClubMemberId);
                        }

                        if (strItem.Contains(@"POSITEM"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref positemid);
                        }

                        if (strItem.Contains(@"CHECKINPOINT"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref checkinpoint);
                        }

                        if (strItem.Contains("FROM"))
                        {
                            // Substring(4) drops "FROM" and Substring(2) drops "TO". What remains
                            // must be 12 digits in the order day, month, four-digit year, hour,
                            // minute.
                            from = strItem.Substring(4);
                        }

                        if (strItem.Contains("TO"))
                        {
                            to = strItem.Substring(2);
                        }

                        if (strItem.Contains(@"CHECKSUM"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref checksum);
                        }
                    }

                    // Without both time bounds the code is rejected before any date parsing or
                    // checksum work.
                    if (from == "" || to == "")
                    {
                        InsertLoggingError(@"Missing id(s): " + uid, "ProcessCheckin");
                        return CheckInProcessResult.Fail(@"Missing id(s): " + uid);
                    }
                    else
                    {
                        DateTime lFrom; 
                        DateTime lTo;
                        try
                        {
                            // Parsing uses the invariant culture with an exact format. Any parse
                            // exception becomes an "Invalid date" failure.
                            lFrom = DateTime.ParseExact(from, "ddMMyyyyHHmm", CultureInfo.InvariantCulture);
                            lTo = DateTime.ParseExact(to, "ddMMyyyyHHmm", CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                            InsertLoggingError(@"Invalid date: " + uid, "ProcessCheckin");
                            return CheckInProcessResult.Fail(@"Invalid date: " + uid);
                        }

                        // The check-in club computes the checksum from the sequence number, both
                        // times and the point from the code, and it must match CHECKSUM exactly.
                        if (lCheckInClub.CalculateCheckSum(seqno, lFrom, lTo, checkinpoint) != checksum)
                        {
                            InsertLoggingError(@"Invalid checksum: " + uid, "ProcessCheckin");
                            return CheckInProcessResult.Fail(@"Invalid checksum: " + uid);
                        }
                        else
                        {

                            // The member is loaded from MEMBERID, which is 0 when the segment is
                            // missing.
                            memberQRCode = new Member(ConnectedUser, lClubMemberId);
                            PosItem lPosition = null;
                            // A position is looked up only for a positive POSITEM. Its description
                            // becomes the poszaal text stored with the check-in and returned as
                            // Subscription.
                            if (positemid > 0)
                            {
                                lPosition = ConnectedUser.PosItems.FindById(positemid);
                                poszaal = lPosition.Description;
                            }
                            // The checks run in a fixed order: not yet valid, expired, no access,
                            // then access. Each one writes its own check-in row, so a refused scan
                            // is logged too.
                            if (lFrom > ConnectedUser.Now)
                            {
                                lOpenGate = false;
                                memberQRCode.CheckInMessage = memberQRCode.Translate("msgQRcodeNotValidYet",
                                    memberQRCode.FullName, lFrom.ToString("dd/MM/yyyy H:mm"));

                                memberQRCode.InsertCheckin(memberQRCode.CheckInMessage, CheckInResultType.NoAccessCheckInPoint,
                                    "", lCheckinPoint.Id, lCheckinPoint.Description, _createdby, poszaal);
                                lReservationResultColor = System.Drawing.Color.Red;
                                lReservationResultColorHex = ClubUtilities.ToHtmlHexadecimal(System.Drawing.Color.Red);

                            }
                            else if (lTo < ConnectedUser.Now)
                            {
                                lOpenGate = false;
                                memberQRCode.CheckInMessage = memberQRCode.Translate("msgQRcodeExpired",
                                    memberQRCode.FullName, lTo.ToString("dd/MM/yyyy H:mm"));

                                memberQRCode.InsertCheckin(memberQRCode.CheckInMessage, CheckInResultType.NoAccessCheckInPoint,
                                    "", lCheckinPoint.Id, lCheckinPoint.Description, _createdby, poszaal);
                                lReservationResultColor = System.Drawing.Color.Red;
                                lReservationResultColorHex = ClubUtilities.ToHtmlHexadecimal(System.Drawing.Color.Red);
                            }
                            else if ((lPosition != null && lPosition.HasQRCodeAccess(checkInPointId) == false) || (checkinpoint > 0 && checkinpoint != lCheckinPoint.Id))
                            {
                                // The gate is refused when the position lacks QR access to this
                                // point, or when the code names a point (CHECKINPOINT above 0)
                                // other than the current one. For example, a code for point 4
                                // scanned at point 7 fails, while a code without CHECKINPOINT
                                // keeps -1 and is accepted at any point.
                                lOpenGate = false;
                                memberQRCode.CheckInMessage = memberQRCode.Translate("msgNoAccessTo", lCheckinPoint.Description, "");

                                memberQRCode.InsertCheckin(memberQRCode.CheckInMessage, CheckInResultType.NoAccessCheckInPoint,
                                    "", lCheckinPoint.Id, lCheckinPoint.Description, _createdby, poszaal);
                                lReservationResultColor = System.Drawing.Color.Red;
                                lReservationResultColorHex = ClubUtilities.ToHtmlHexadecimal(System.Drawing.Color.Red);
                            }
                            else
                            {
                                // The only branch that opens the gate. Its message names the
                                // point, not the member.
                                lOpenGate = true;
                                memberQRCode.CheckInMessage = memberQRCode.Translate("msgAccessOK", lCheckinPoint.Description);

                                memberQRCode.InsertCheckin(memberQRCode.CheckInMessage, CheckInResultType.Success, "", 
                                    lCheckinPoint.Id, lCheckinPoint.Description, _createdby, poszaal);
                                lReservationResultColor = System.Drawing.Color.Green;
                                lReservationResultColorHex = ClubUtilities.ToHtmlHexadecimal(System.Drawing.Color.Green);
                            }

                            // CheckInResultId is Success for all four outcomes here. Only
                            // OpenGate, the colour and the message show whether entry was refused.
                            var lReservationResult = new BusinessModels.CheckInResultModel
                            {
                                Id = lClubMemberId,
                                Name = memberQRCode.Firstname,
                                FullName = memberQRCode.FullName,
                                Image = null,
                                OpenGate = lOpenGate,
                                CheckInMessage = memberQRCode.CheckInMessage,
                                CheckInColor = lReservationResultColor.ToArgb(),
                                CheckInColorHex = lReservationResultColorHex,
                                ErrorMessage = "",
                                Type = "MEMBER",
                                SequenceNo = memberQRCode.LastCheckInSequenceNoToday,
                                CheckInResultId = CheckInResultType.Success,
                                WelcomeText = "CLUB ACCESS",
                                ClubName = lCheckInClub.Description,
                                CheckInPointId = lCheckinPoint.Id,
                                Subscription = poszaal,
                                Guid = memberQRCode.Guid.ToString(),
                                LanguageId = memberQRCode.LanguageId,
                            };

                            // The signal goes out before the logging, so a failure in the delegate
                            // skips the log line.
                            if (signal == 1)
                            {
                                await SendSignal(aSendSignal, owner, lReservationResult);
                            }

                            if (ConnectedUser.LoggingMode == LoggingMode.Full)
                            {
                                InsertLoggingInformation($@"OpenGate: {lOpenGate} - CLUB ACCESS", "ProcessCheckin");
                            }

                            return CheckInProcessResult.Succeed(lReservationResult);
                        }
                    }

                }
                else if (uid.Contains(@"-") && uid.Length == 36) // check if it is one of the QR Codes
                {
                    try
                    {
                        // A 36-character value with a hyphen matches the text form of a GUID. Any
                        // exception in this block is caught below and logged, and the scan then
                        // goes on to the employee and member lookups with the same uid.
                        QrCode lQrCode = new QrCode(ConnectedUser, uid);

                        // Higher priority to member subscriptions QR codes
                        if (lQrCode.QrType == QrCode.QrTypes.Member && lQrCode.HasPosItem)
                        {
                            // Member QR codes tied to a position are settled entirely here, with
                            // the owner argument as the check-in owner.
                            memberQRCode = new Member(ConnectedUser, lQrCode.ItemId) { CheckInOwnerId = owner };

                            bool lOpenGate;
                            CheckInResultType lCheckInResultType;
                            string lCheckInMessage;
                            int lCheckInColor;

                            // Checks in order: not yet valid, expired, no access to this point,
                            // single-use code already used, then success.
                            if (lQrCode.ValidFrom != null && lQrCode.ValidFrom > ConnectedUser.Now)
                            {
                                lCheckInResultType = CheckInResultType.NoAccessCheckInPoint;
                                lOpenGate = false;
                                memberQRCode.CheckInMessage = memberQRCode.Translate("msgQRcodeNotValidYet",
                                    memberQRCode.FullName, lQrCode.ValidFrom.Value.ToString("dd/MM/yyyy H:mm"));
                                lReservationResultColor = System.Drawing.Color.Red;
                                lCheckInColor = lReservationResultColor.ToArgb();
                                lReservationResultColorHex = ClubUtilities.ToHtmlHexadecimal(System.Drawing.Color.Red);
                            }
                            else if (lQrCode.ValidTo != null && lQrCode.ValidTo < ConnectedUser.Now)
                            {
                                lCheckInResultType = CheckInResultType.NoAccessCheckInPoint;
                                lOpenGate = false;
                                memberQRCode.CheckInMessage = memberQRCode.Translate("msgQRcodeExpired", memberQRCode.FullName,
                                    lQrCode.ValidTo.Value.ToString("dd/MM/yyyy H:mm"));
                                lReservationResultColor = System.Drawing.Color.Red;
                                lCheckInColor = lReservationResultColor.ToArgb();
                                lReservationResultColorHex = ClubUtilities.ToHtmlHexadecimal(System.Drawing.Color.Red);
                            }
                            else if (lQrCode.PosItem != null && lQrCode.PosItem.HasQRCodeAccess(checkInPointId) == false)
                            {
                                lCheckInResultType = CheckInResultType.NoAccessCheckInPoint;
                                lOpenGate = false;
                                memberQRCode.CheckInMessage = memberQRCode.Translate("msgNoAccessTo", lCheckinPoint.Description);
                                lReservationResultColor = System.Drawing.Color.Red;
                                lCheckInColor = lReservationResultColor.ToArgb();
                                lReservationResultColorHex = ClubUtilities.ToHtmlHexadecimal(System.Drawing.Color.Red);
                            }
                            else if (lQrCode.UsedOn != null && lQrCode.SingleUse)
                            {
                                lCheckInResultType = CheckInResultType.NoAccessCheckInPoint;
                                lOpenGate = false;
                                lOpenGate = false;
                                string lDateTimeFormat;
                                // The time of earlier use is shortened: only "H:mm" when it was
                                // today (for example "9:05"), day and month added within the
                                // current year, and the full date otherwise.
                                if (lQrCode.UsedOn.Value.Date == DateTime.Today)
                                {
                                    lDateTimeFormat = lQrCode.UsedOn.Value.ToString("H:mm");
                                }
                                else if (lQrCode.UsedOn.Value.Year == DateTime.Today.Year)
                                {
                                    lDateTimeFormat = lQrCode.UsedOn.Value.ToString("dd/MM H:mm");
                                }
                                else
                                {
                                    lDateTimeFormat = lQrCode.UsedOn.Value.ToString("dd/MM/yyyy H:mm");
                                }
                                memberQRCode.CheckInMessage = ConnectedUser.LanguageResources.Translate("msgQRcodeAlreadyUsed",
                                    memberQRCode.LanguageId, memberQRCode.FullName, lDateTimeFormat);
                                lReservationResultColor = System.Drawing.Color.Red;
                                lCheckInColor = lReservationResultColor.ToArgb();
                                lReservationResultColorHex = ClubUtilities.ToHtmlHexadecimal(System.Drawing.Color.Red);
                            }
                            else
                            {
                                lCheckInResultType = CheckInResultType.Success;
                                lOpenGate = true;
                                memberQRCode.CheckInMessage = memberQRCode.Translate("msgAccessOK", lCheckinPoint.Description);
                                lReservationResultColor = System.Drawing.Color.Green;
                                lCheckInColor = lReservationResultColor.ToArgb();
                                lReservationResultColorHex = ClubUtilities.ToHtmlHexadecimal(System.Drawing.Color.Green);
                                // Marked used only when the gate opens, so a refused scan does not
                                // use up a single-use code.
                                lQrCode.SetUsed();
                            }

                            // One check-in row is written whatever the outcome, with the result
                            // type chosen above and the position description.
                            memberQRCode.InsertCheckin(memberQRCode.CheckInMessage, lCheckInResultType,
                                "", lCheckinPoint.Id, lCheckinPoint.Description, _createdby, lQrCode.PosItem.Description);

                            var lReservationResult = new BusinessModels.CheckInResultModel
                            {
                                Id = lQrCode.ItemId,
                                Name = memberQRCode.Firstname,
                                FullName = memberQRCode.FullName,
                                Image = null,
                                OpenGate = lOpenGate,
                                CheckInMessage = memberQRCode.CheckInMessage,
                                CheckInColor = lCheckInColor,
                                CheckInColorHex = lReservationResultColorHex,
                                ErrorMessage = "",
                                Type = "MEMBER",
                                SequenceNo = memberQRCode.LastCheckInSequenceNoToday,
                                CheckInResultId = lCheckInResultType,
                                WelcomeText = "CLUB ACCESS",
                                ClubName = lCheckInClub.Description,
                                CheckInPointId = lCheckinPoint.Id,
                                Subscription = lQrCode.PosItem.Description,
                                Guid = memberQRCode.Guid.ToString(),
                                LanguageId = memberQRCode.LanguageId,
                            };

                            if (signal == 1)
                            {
                                await SendSignal(aSendSignal, owner, lReservationResult);
                            }

                            if (ConnectedUser.LoggingMode == LoggingMode.Full)
                            {
                                InsertLoggingInformation($@"OpenGate: {lOpenGate} - CLUB ACCESS", "ProcessCheckin");
                            }

                            return CheckInProcessResult.Succeed(lReservationResult);
                        }


                        // Generic QR codes: a member code without a position, an employee code or
                        // another type. An empty lQRError at the end means the code may be used.
                        string lQRError = string.Empty;
                        string lUserFullname = string.Empty;
                        string lLanguageId = string.Empty;

                        // A member code loads the member, and an employee code takes the cached
                        // employee when there is one, otherwise loads it. Other types leave name
                        // and language empty, so any error message is translated without them.
                        if (lQrCode.QrType == QrCode.QrTypes.Member)
                        {
                            MemberLoader lLoader = new MemberLoader(ConnectedUser, 0, lQrCode.ItemId, "");
                            memberQRCode = new Member(ConnectedUser, lLoader);
                            lUserFullname = memberQRCode.FullName;
                            lLanguageId = memberQRCode.LanguageId;
                        }
                        else if (lQrCode.QrType == QrCode.QrTypes.Employee)
                        {
                            if (ConnectedUser.Employees.FindById(lQrCode.ItemId) != null)
                            {
                                employeeQRCode = ConnectedUser.Employees.FindById(lQrCode.ItemId);
                            }
                            else
                            {
                                employeeQRCode = new Employee(ConnectedUser, lQrCode.ItemId);
                            }
                            lUserFullname = employeeQRCode.FullName;
                            lLanguageId = employeeQRCode.LanguageId;
                        }

                        // An earlier use of a single-use code wins over the date checks, and
                        // expiry is tested before the not-yet-valid start.
                        if (lQrCode.UsedOn != null && lQrCode.SingleUse == true)
                        {
                            string lDateTimeFormat;
                            if (lQrCode.UsedOn.Value.Date == DateTime.Today)
                            {
                                lDateTimeFormat = lQrCode.UsedOn.Value.ToString("H:mm");
                            }
                            else if (lQrCode.UsedOn.Value.Year == DateTime.Today.Year)
                            {
                                lDateTimeFormat = lQrCode.UsedOn.Value.ToString("dd/MM H:mm");
                            }
                            else
                            {
                                lDateTimeFormat = lQrCode.UsedOn.Value.ToString("dd/MM/yyyy H:mm");
                            }
                            lQRError = ConnectedUser.LanguageResources.Translate("msgQRcodeAlreadyUsed",
                                lLanguageId, lUserFullname, lDateTimeFormat);
                        }
                        else
                        {
                            if (lQrCode.ValidTo != null && lQrCode.ValidTo < ConnectedUser.Now)
                            {
                                lQRError = ConnectedUser.LanguageResources.Translate("msgQRcodeExpired",
                                    lLanguageId, lUserFullname, lQrCode.ValidTo.Value.ToString("dd/MM/yyyy H:mm"));
                            }
                            else if (lQrCode.ValidFrom != null && lQrCode.ValidFrom > ConnectedUser.Now)
                            {
                                lQRError = ConnectedUser.LanguageResources.Translate("msgQRcodeNotValidYet",
                                    lLanguageId, lUserFullname, lQrCode.ValidFrom.Value.ToString("dd/MM/yyyy H:mm"));
                            }
                        }

                        // On an error the scan is refused here and never reaches the employee or
                        // member check-in.
                        if (lQRError != string.Empty)
                        {
                            InsertLoggingWarning(lQRError + $@" | ID: [{lQrCode.Id}]", "ProcessCheckin");
                            if (signal == 1)
                            {
                                // The delegate receives an ft built from "ERROR" and the message
                                // instead of a result model.
                                await SendSignal(aSendSignal, owner, new ft<string, string>("ERROR", lQRError));
                            }
                            // A member gets a refused check-in row and a SignalR error message. An
                            // employee only gets the message, and no row is written.
                            if (lQrCode.QrType == QrCode.QrTypes.Member)
                            {
                                memberQRCode.CheckInOwnerId = owner;
                                memberQRCode.InsertCheckin(lQRError, CheckInResultType.NoAccessCheckInPoint, "", 
                                    lCheckinPoint.Id, lCheckinPoint.Description, _createdby, "");
                                memberQRCode.SendSignalRMessageCore(lQRError, 
                                    memberQRCode.Translate("LBLCHECKIN"), MessageType.Error);
                            }
                            else if (lQrCode.QrType == QrCode.QrTypes.Employee)
                            {
                                employeeQRCode.SendSignalRMessageCore(lQRError,
                                    employeeQRCode.Translate("LBLCHECKIN"), MessageType.Error);
                            }
                            return CheckInProcessResult.Fail(lQRError);
                        }
                        else
                        {
                            // The code is marked used here, before the employee or member check-in
                            // below runs.
                            lQrCode.SetUsed();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The error is logged and dropped, so a broken or unknown QR code is still
                        // tried as an employee barcode or member code.
                        ConnectedUser.InsertLoggingError(ex);
                    }

                }
                else if (uid.StartsWith("#STOCKITEM"))
                {
                    // Unlike the other code types, a stock code must start with "#STOCKITEM"
                    // instead of just containing it.
                    string[] LookFor = uid.Split(new[] { "#" }, StringSplitOptions.RemoveEmptyEntries);
                    int checksum = -1;
                    int stockiuitem = -1;
                    foreach (string strItem in LookFor)
                    {
                        if (strItem.Contains(@"STOCKITEM"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref stockiuitem);
                        }

                        if (strItem.Contains(@"CHECKSUM"))
                        {
                            ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref checksum);
                        }
                    }
                    // The item is loaded from the parsed id, and its own barcode checksum must
                    // equal CHECKSUM.
                    StockItem lSItem = new StockItem(ConnectedUser, stockiuitem);
                    if (lSItem.CalculateBarcodeCheckSum() != checksum)
                    {
                        InsertLoggingError(@"Invalid checksum: " + uid, "ProcessCheckin");
                        return CheckInProcessResult.Fail(@"Invalid checksum: " + uid);
                    }
                    else
                    {
                        // The current holder's name is read before reassignment so the message can
                        // show the change, with "-EMPTY-" when the item had no employee.
                        int? lEmp = lSItem.EmployeeId;
                        string lEmpName = "-EMPTY-";
                        if (lEmp != null)
                        {
                            lEmpName = ConnectedUser.Employees.FindById(lEmp.Value).FullName;
                        }

                        // A positive empid is required. The new holder is saved before the result
                        // is built, and without it the call fails with nothing changed.
                        if (empid > 0)
                        {
                            lSItem.EmployeeId = empid;
                            lSItem.Update();
                        }
                        else
                        {
                            InsertLoggingError(@"Employee Id not provided", "ProcessCheckin");
                            return CheckInProcessResult.Fail(@"Missing employee id");
                        }

                        // Stock changes never open the gate, and this branch returns without
                        // calling the signal delegate.
                        var lReservationResult = new BusinessModels.CheckInResultModel
                        {
                            Id = 0,
                            Name = "STOCK CHANGE",
                            Image = null,
                            OpenGate = false,
                            CheckInMessage = lSItem.PosItem.Description + @" stock changed from " + lEmpName + @" to " + ConnectedUser.Employees.FindById(empid).FullName,
                            CheckInColor = System.Drawing.Color.Green.ToArgb(),
                            CheckInColorHex = ClubUtilities.ToHtmlHexadecimal(System.Drawing.Color.Green),
                            ErrorMessage = "",
                            Type = "STOCK",
                            SequenceNo = 0,
                            CheckInResultId = CheckInResultType.Success,
                            WelcomeText = "STOCK CHANGE",
                            ClubName = lCheckInClub.Description,
                            CheckInPointId = lCheckinPoint.Id
                        };

                        if (ConnectedUser.LoggingMode == LoggingMode.Full)
                        {
                            InsertLoggingInformation("STOCK CHANGE", "ProcessCheckin");
                        }

                        return CheckInProcessResult.Succeed(lReservationResult);
                    }
                }
            }

            // For Employee
            if (memberid == -1 && memberQRCode == null)
            {
                // This step runs only when no member was found from a code. An employee QR from
                // above takes priority over a barcode lookup.
                Employee employee = null;
                try
                {
                    // A failing barcode lookup is ignored and leaves employee null, so the scan
                    // goes on to the member lookup.
                    employee = employeeQRCode != null ? employeeQRCode : ConnectedUser.Employees.FindByBarcode(uid.Trim());
                }
                catch
                {
                }

                if (employee != null)
                {
                    // Any exception during the employee check-in, result building, signal or
                    // message is swallowed, and the same uid is then tried as a member.
                    try
                    {
                        // aEmployeeClockInOut switches from a plain check-in to clocking in or
                        // out. Both return the gate decision and message used below.
                        BusinessModels.CheckInResultInternalModel lEmpCheckIn = aEmployeeClockInOut ? employee.ClockInOut(lCheckinPoint.Description, checkInPointId, owner) 
                            : employee.CheckIn(lCheckinPoint.Description, checkInPointId, owner);
                        // The image is sent only when the caller asks for it (picture 1) and the
                        // point is set to show pictures.
                        ImageInfo lMemberImageInfo = (picture == 1 && lCheckinPoint.ShowPicture) ? employee.ImageInfo : null;
                        var lReservationResult = new BusinessModels.CheckInResultModel
                        {
                            Id = employee.EmployeeId,
                            Name = employee.FirstName,
                            FullName = employee.FullName,
                            Image = lMemberImageInfo,
                            OpenGate = lEmpCheckIn.OpenGate,
                            CheckInMessage = lEmpCheckIn.Message,
                            CheckInColor = System.Drawing.Color.Green.ToArgb(),
                            CheckInColorHex = ClubUtilities.ToHtmlHexadecimal(System.Drawing.Color.Green),
                            ErrorMessage = "",
                            Type = "EMPLOYEE",
                            SequenceNo = employee.LastCheckInSequenceNo,
                            CheckInResultId = CheckInResultType.Success,
                            WelcomeText = employee.GetGreeting(false),
                            ImageHash = employee.ImageHash,
                            ClubName = lCheckInClub.Description,
                            CheckInPointId = lCheckinPoint.Id,
                            Guid = employee.Guid.ToString(),
                            LanguageId = employee.LanguageId
                        };

                        if (ConnectedUser.LoggingMode == LoggingMode.Full)
                        {
                            InsertLoggingInformation($@"OpenGate {lReservationResult.OpenGate} | EMPLOYEE {employee.Id}", @"ProcessCheckin");
                        }

                        if (signal == 1)
                        {
                            await SendSignal(aSendSignal, owner, lReservationResult);
                        }

                        // The label says check-out or check-in according to what ClockInOut or
                        // CheckIn reported.
                        employee.SendSignalRMessageCore(
                            lEmpCheckIn.Message,
                            employee.Translate(lEmpCheckIn.IsCheckOut ? "LBLCHECKOUT" : "LBLCHECKIN"),
                            MessageType.Confirm);

                        return CheckInProcessResult.Succeed(lReservationResult);
                    }
                    catch
                    {
                        // Employee not found or other issue
                        // We do not handle it here yet.
                        // Continue with Member checkin
                    }
                }
            }

            // For Member
            try
            {
                // The member comes from a scanned member code, from the explicit memberid, or from
                // uid as a card code, in that order of preference.
                Member member = memberQRCode != null
                    ? memberQRCode
                    : (memberid > -1
                        ? new Member(ConnectedUser, new MemberLoader(ConnectedUser, 0, memberid, ""))
                        : new Member(ConnectedUser, new MemberLoader(ConnectedUser, 0, 0, uid)));

                // Overwrites any owner set while loading, so the member step always books under
                // the resolved owner.
                member.CheckInOwnerId = owner;

                // Passed unchanged, and may be null when the caller gave none.
                member.PartnerSubscriptionIds = aPartnerSubscriptionIds;

                // The badge is recorded only for a raw scanned code, not for a member id or a
                // member QR code.
                if(memberid == -1 && memberQRCode == null)
                {
                    member.CheckInBadge = uid.Trim();
                }

                // The member's check-in rules decide the result. Message, colour, gate and
                // sequence number are read from the member afterwards.
                CheckInResultType lCheckInResultType = member.CheckIn(checkInPointId, 0, lCheckInClub, _createdby);
                string lFmlyNm = member.Firstname.Replace("\"", ""); //For when firstname is empty, an empty string is returned
                // Double quotes are removed, and when the first name is empty the full name is
                // used instead.
                if (string.IsNullOrEmpty(lFmlyNm))
                {
                    lFmlyNm = member.FullName.Replace("\"", "");
                }

                // The image reference is a query string, for example member 42 with extension
                // "jpg" gives "type=login&data=42&format=jpg", and the hash lets the display reuse
                // a cached image.
                ImageInfo lMemberImageInfo = (picture == 1 && lCheckinPoint.ShowPicture) ? new ImageInfo
                {
                    Url = $"type=login&data={member.MemberId}&format={member.ImageFormatExtension}",
                    HashSha1 = member.ImageHash
                } : null;
                // ErrorMessage carries the result type's name even on success, and EngagementText
                // is null when the member has no recent engagement visit.
                var lReservationResult = new BusinessModels.CheckInResultModel
                {
                    Id = member.MemberId,
                    Name = lFmlyNm,
                    FullName = member.FullName.Replace("\"", ""),
                    Image = lMemberImageInfo,
                    OpenGate = member.OpenGate,
                    CheckInMessage = member.CheckInMessage,
                    CheckInColor = member.CheckInColor.ToArgb(),
                    CheckInColorHex = ClubUtilities.ToHtmlHexadecimal(member.CheckInColor, OpacityColor),
                    ErrorMessage = lCheckInResultType.ToString(),
                    Type = @"MEMBER",
                    SequenceNo = member.LastCheckInSequenceNoToday,
                    CheckInResultId = lCheckInResultType,
                    WelcomeText = member.GetGreeting(false),
                    ImageHash = member.ImageHash,
                    ClubName = lCheckInClub.Description,
                    CheckInPointId = lCheckinPoint.Id,
                    Guid = member.Guid.ToString(),
                    LanguageId = member.LanguageId,
                    EngagementText = member.LastEngagementVisit?.ToastText
                    
                };
                // Left unset when the member has no subscription.
                if (member.Subscription != null)
                {
                    lReservationResult.Subscription = member.Subscription.Subscription.Description;
                }

                if (ConnectedUser.LoggingMode == LoggingMode.Full)
                {
                    InsertLoggingInformation(@"Result: " + lReservationResult.ErrorMessage + @" - OpenGate: " + lReservationResult.OpenGate +
                        $@" - MEMBER [{member.FullName}] - EMPID {empid}", "ProcessCheckin");
                }

                // The greeting is the default text of the confirmation message.
                string lNewMessage = member.GetGreeting(false);

                // Every hundredth visit gets the visit counter text. For example, 300 visits gives
                // "300", which ends in "00", while 250 does not and 0 gives "0".
                if (member.CountVisits.ToString().EndsWith("00"))
                {
                    lNewMessage = member.Translate("msgVisitCounterMessage", member.CountVisits);
                }

                // A member is told of success when the result is Success or the gate opened
                // anyway, and otherwise gets an error message with the plain greeting.
                if (lCheckInResultType == CheckInResultType.Success || member.OpenGate)
                {
                    member.SendSignalRMessageCore(member.CheckInMessage, lNewMessage, MessageType.Confirm);
                }
                else
                {
                    member.SendSignalRMessageCore(member.CheckInMessage, member.GetGreeting(false), MessageType.Error);
                }



                // The delegate receives the same model that the method returns.
                if (signal == 1)
                {
                    await SendSignal(aSendSignal, owner, lReservationResult);
                }

                // als de parameter app wordt aangezet om push notifications te ontvangen,
                // willen we daar de inhoud van de push notificaties in zien
                if (GetParameterValue("checkin_push_message", aOwnerId: 0) == @"1")
                {
                    // Runs only when the checkin_push_message parameter is exactly "1".
                    ConnectedUser.RefreshMyTorveNo("OUTBOXPUSHNOTIFICATION");
                }

                // Returned as Succeed even when the member rules refused entry. Callers have to
                // read OpenGate and CheckInResultId.
                return CheckInProcessResult.Succeed(lReservationResult);
            }
            catch (BLException exp)
            {
                // Any BLException from loading or checking in the member ends up as the translated
                // unknown card message, whatever its error code was.
                string lQRError = ConnectedUser.LanguageResources.Translate(@"msgunknowncardorcode");
                if (ConnectedUser.LoggingMode != LoggingMode.Disabled)
                {
                    InsertLoggingInformation(@"Member with ID <" + uid + @"> not found", "ProcessCheckin");
                    InsertLoggingInformation(exp.ErrorCode.ToString(), "ProcessCheckin");
                }
                if (signal == 1)
                {
                    await SendSignal(aSendSignal, owner, new ft<string, string>("ERROR", lQRError));
                }
                // Codes of up to 50 characters are remembered per owner as last_unknown_uid. An
                // existing parameter is updated, otherwise one is inserted.
                if (uid.Length <= 50)
                {
                    if (ConnectedUser.Parameters.HasParameter("last_unknown_uid", owner, true))
                    {
                        using (var DLParameterTableAdapter = TableAdapters.Create<DLGeneralTableAdapters.STPARAMETERTableAdapter>())
                        {
                            DLParameterTableAdapter.UpdateParameter(uid, "API.CheckIn", "last_unknown_uid", owner);
                        }
                    }
                    else
                    {
                        ConnectedUser.Parameters.Insert("last_unknown_uid", uid, owner, "", "", true);
                    }
                }
                return CheckInProcessResult.Fail(lQRError);
            }
            catch (Exception exp)
            {
                // The flag is true only when no BLException or UnauthorizedAccessException appears
                // in the exception chain. The returned message includes uid and the exception
                // text.
                InsertLoggingError(exp, IsBusinessError(exp) == false, @"ProcessCheckin", $@"uid {uid} | owner {owner} | checkInPointId {checkInPointId}");
                return CheckInProcessResult.Fail(@"Error with ID " + uid + @": " + exp.Message);
            }
        }

        /// <summary>
        /// Tries a QR code, then an employee barcode, then a member code or barcode, and stops at
        /// the first that checks out. Foreign network codes are refused, while legacy codes are
        /// resolved locally.
        /// </summary>
        public async Task<CheckOutProcessResult> ProcessCheckout(string uid)
        {
            // Check if the uid is an ID code
            if (string.IsNullOrWhiteSpace(uid) || uid == @"?")
            {
                return CheckOutProcessResult.Fail(@"Bad member UID");
            }

            // Partner network check-outs act on the own club only
            ScanCode lScan = ScanCode.Resolve(ConnectedUser, uid);
            // A foreign ID is refused without any network call. Check-outs always act on this club
            // only.
            if (lScan.IsForeign)
            {
                return CheckOutProcessResult.Fail(ConnectedUser.LanguageResources.Translate(
                    "msgCheckInOtherClubQr", ConnectedUser.CultureId, lScan.ClubNr.ToString(), "", "", ""));
            }
            uid = lScan.Code;

            Employee employeeQRCode;
            if (uid.Contains(@"-") && uid.Length == 36) // check if it is one of the QR Codes
            {
                // Any failure here, including an unknown code, is swallowed. QR types other than
                // member or employee also fall through to the barcode lookups below.
                try
                {
                    QrCode lQrCode = new QrCode(ConnectedUser, uid);
                    // A member QR check-out sends no SignalR message, unlike the employee path.
                    if (lQrCode.QrType == QrCode.QrTypes.Member)
                    {
                        MemberLoader lLoader = new MemberLoader(ConnectedUser, 0, lQrCode.ItemId, "");
                        Member lMember = new Member(ConnectedUser, lLoader);
                        lMember.CheckOut();
                        return CheckOutProcessResult.Succeed(new BusinessModels.CheckOutResultModel
                        {
                            Id = lMember.MemberId,
                            FullName = lMember.FullName,
                            Type = "MEMBER",
                        });
                    }
                    else if (lQrCode.QrType == QrCode.QrTypes.Employee)
                    {
                        // The cached employee is preferred, and the employee is loaded by id only
                        // when the cache has no match.
                        if (ConnectedUser.Employees.FindById(lQrCode.ItemId) != null)
                        {
                            employeeQRCode = ConnectedUser.Employees.FindById(lQrCode.ItemId);
                        }
                        else
                        {
                            employeeQRCode = new Employee(ConnectedUser, lQrCode.ItemId);
                        }
                        employeeQRCode.CheckOut();

                        string lNewMessage = employeeQRCode.Translate("msgConfirmedcheckout", employeeQRCode.GetGreeting(false));

                        await employeeQRCode.SendSignalRMessageCore(lNewMessage,
                            employeeQRCode.Translate("LBLCHECKOUT"), MessageType.Confirm);

                        return CheckOutProcessResult.Succeed(new BusinessModels.CheckOutResultModel
                        {
                            Id = employeeQRCode.EmployeeId,
                            FullName = employeeQRCode.FullName,
                            Type = "EMPLOYEE",
                        });
                    }
                }
                catch
                {
                    // Member not found or other issue
                    // We do not handle it here yet.
                    // Continue with Member checkin
                }
            }

            // Check if the uid is an employee number
            try
            {
                // Exceptions from the lookup or the check-out are ignored, so the uid is still
                // tried as a member.
                employeeQRCode = ConnectedUser.Employees.FindByBarcode(uid.Trim());
                if (employeeQRCode != null)
                {
                    employeeQRCode.CheckOut();

                    string lNewMessage = employeeQRCode.Translate("msgConfirmedcheckout", employeeQRCode.GetGreeting(false));

                    await employeeQRCode.SendSignalRMessageCore(lNewMessage,
                        employeeQRCode.Translate("LBLCHECKOUT"), MessageType.Confirm);

                    return CheckOutProcessResult.Succeed(new BusinessModels.CheckOutResultModel
                    {
                        Id = employeeQRCode.EmployeeId,
                        FullName = employeeQRCode.FullName,
                        Type = "EMPLOYEE",
                    });
                }
            }
            catch
            {
                // Employee not found or another issue
            }

            try
            {
                Member lMember;
                // A member code is checked through its checksum and barcode first. Any other text
                // is treated as a member barcode.
                if (uid.Contains(@"#MEMBERUID"))
                {
                    string lMemberUidError;
                    lMember = FindMemberByUidCode(ConnectedUser, uid, out lMemberUidError);
                    if (lMember == null)
                    {
                        InsertLoggingError(lMemberUidError, "ProcessCheckout");
                        return CheckOutProcessResult.Fail(lMemberUidError);
                    }
                }
                else
                {
                    lMember = new Member(ConnectedUser, uid, IdType.Barcode);
                }
                lMember.CheckOut();
                return CheckOutProcessResult.Succeed(new BusinessModels.CheckOutResultModel
                {
                    Id = lMember.MemberId,
                    FullName = lMember.FullName,
                    Type = "MEMBER",
                });
            }
            catch (BLException exp)
            {
                // Lookup failures are logged as information, and the message repeats the uid.
                if (ConnectedUser.LoggingMode != LoggingMode.Disabled)
                {
                    InsertLoggingInformation(@"Member with ID " + uid + @" not found", "ProcessCheckout");
                    InsertLoggingInformation(exp.ErrorCode.ToString(), "ProcessCheckout");
                }
                return CheckOutProcessResult.Fail(@"Member with ID " + uid + @" not found");
            }
            catch (Exception exp)
            {
                // The same business error flag as in ProcessCheckin, without the extra context
                // text.
                InsertLoggingError(exp, IsBusinessError(exp) == false, @"ProcessCheckout");
                return CheckOutProcessResult.Fail(@"Error with ID " + uid + @": " + exp.Message);
            }
        }
        /// <summary>
        /// Parses MEMBERUID, MEMBERID and CHECKSUM segments and accepts the member only when all
        /// three are present, the checksum matches and the barcode equals the MEMBERUID text. It
        /// returns null with aError set otherwise. The member constructor's exceptions are not
        /// caught here, and ProcessCheckin catches a MemberNotFound BLException around this call.
        /// </summary>
        public static Member FindMemberByUidCode(ConnectedUser aConnectedUser, string uid, out string aError)
        {
            // aError is null on every successful return.
            aError = null;
            // Member ID
            int lCheckSum = -1;
            int lMemberId = -1;
            string lMemberUid1 = @"";

            // Opsplitsen In Delen
            string[] strUIDList = uid.Split(new[] { "#" }, StringSplitOptions.RemoveEmptyEntries);


            foreach (string strItem in strUIDList)
            {

                // Substring(9) keeps the text after the marker, so the segment "MEMBERUIDABC"
                // gives "ABC".
                if (strItem.Contains(@"MEMBERUID"))
                {
                    lMemberUid1 = strItem.Substring(9); //@"MEMBERUID".Length
                }

                if (strItem.Contains(@"MEMBERID"))
                {
                    ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref lMemberId);
                }

                if (strItem.Contains(@"CHECKSUM"))
                {
                    ClubUtilities.IsNum(ClubUtilities.GetNumericPart(strItem), ref lCheckSum);
                }
            }

            // An empty MEMBERUID text or an id left at -1 counts as missing.
            if (lMemberUid1 == "" || lCheckSum == -1 || lMemberId == -1)
            {
                aError = @"Missing id(s): " + uid;
                return null;
            }

            // The member must exist before the checksum can be computed.
            Member lMember = new Member(aConnectedUser, lMemberId);
            // The checksum is tested before the barcode, so a wrong checksum is reported even when
            // the barcode also differs.
            if (lCheckSum != lMember.CalculateBarcodeCheckSum())
            {
                aError = @"Invalid checksum: " + uid;
                return null;
            }
            else
            {
                // The barcode must match the MEMBERUID text exactly, including case.
                if (lMember.Barcode != lMemberUid1)
                {
                    aError = @"Wrong UID: " + uid;
                    return null;
                }
            }

            return lMember;
        }

        /// <summary>
        /// Encapsulates a call to a user-provided signal sender delegate, if one is given.
        /// Keeps the null-check out of every call site.
        /// </summary>
        private static async Task SendSignal(Func<int, string, Task> aSendSignal, int aOwner, object aData)
        {
            if (aSendSignal != null)
            {
                // The data, a result model or an error pair, is serialized with Newtonsoft's
                // default settings before being passed with the owner id.
                await aSendSignal(aOwner, Newtonsoft.Json.JsonConvert.SerializeObject(aData));
            }
        }

        /// <summary>
        /// True when the exception carries a business-rule failure somewhere in its inner
        /// exception chain.
        /// </summary>
        private static bool IsBusinessError(Exception ex)
        {
            // Walks the exception and all its inner exceptions. For example, a wrapper whose inner
            // exception is a BLException returns true.
            for (var lEx = ex; lEx != null; lEx = lEx.InnerException)
            {
                if (lEx is BLException || lEx is UnauthorizedAccessException)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
