/*
 * Sends a code from a barcode scanner, chip reader or eID reader to the action it triggers. That
 * action is adding a bar item, a partner check-in, a one-time QR or reservation check-in, a
 * check-out, an employee sign-in or gate pass, opening a member, or a local check-in through the
 * CheckIn screen. Route tries these cases in a fixed order and stops at the first that claims the
 * code, so later cases never see it. RouteChip and RouteEid follow shorter chains for smartcards
 * and identity cards. Screens are reached through delegates the host sets, and results go to the
 * CheckIn status line, the customer display and the gate controller.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.BusinessLayer.BusinessModels;
using Drabezo.TorveNo.Ctep;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.Logon;
using ClosedXML;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TorveNo.Helpers
{
    /// <summary>
    /// Brug een CODE die op een scanner of chip-lezer binnenkomt:
    /// openen, hardware schakelen, uitchecken of aanmelden.
    /// Het scherm dat de code kent, toont daarna wat het oplevert.
    /// </summary>
    internal sealed class CardScanRouter
    {
        /// <summary>
        /// The single shared instance. The host sets the delegate fields below on it, and every
        /// Route, RouteChip and RouteEid call goes through it.
        /// </summary>
        public static CardScanRouter Instance { get; } = new CardScanRouter();

        /// <summary>
        /// Time of the last eID check-in that opened the inbound gate. Together with _lastMemberId
        /// it forms the repeat window checked in RouteEid. It starts at MinValue, so the first scan
        /// is never a repeat.
        /// </summary>
        DateTime _lastCheckIn = DateTime.MinValue;

        /// <summary>
        /// Supplies the CheckIn window where statuses, reloads and check-ins land. When the
        /// delegate or its result is null, those steps are skipped without any message.
        /// </summary>
        public Func<CheckInWindow> CheckInScreen;
		/// <summary>Open een lid in het clubblad; gelaten: het eigen window hier.</summary>
		public Action<int> OpenMember;
		/// <summary>Het clubblad en zijn factuurregel, voor een barscan.</summary>
		public Func<BarViewModel> Bar;
		/// <summary>Staat het clubblad op het scherm?</summary>
		public Func<bool> BarShown;
		/// <summary>Het open tabblad Leden, zodat een eID er in landt.</summary>
		public Func<MemberView> NewMemberTab;
		/// <summary>Maak een nieuw prospect aan terwijl de eID nog gelezen wordt.</summary>
		public Action NewLead;
		/// <summary>Het open tabblad Prospect, zodat een eID er in landt.</summary>
		public Func<LeadView> NewLeadTab;
		/// <summary>Staat het Verkoop-venster op het scherm?</summary>
		public Func<bool> SalesShown;

        // De jongste aanmelding buiten de balie, zodat een tik van het toestel zelf niet dubbel telt.
        int _lastMemberId;

        /// <summary>
        /// Resolves the running application as App. These properties return null when the
        /// application is not that type, and Route, RouteChip and RouteEid then return at once.
        /// </summary>
        static App App => System.Windows.Application.Current as App;
        static ConnectedUser User => App?.ConnectedUser;
        static ClientSettings Settings => App?.ClientSettings;

        /// <summary>
        /// Reads a parameter for the current club, using club id 0 when there is no club. A missing
        /// user, a null value or any exception all give an empty string, so callers can compare
        /// with "1" or test Length without null checks.
        /// </summary>
        static string Param(string aName)
        {
            try { return User?.GetParameterValue(aName, User.CurrentClub?.Id ?? 0) ?? string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Owner for dialogs: the active window, else the main window, else null when there is no
        /// application.
        /// </summary>
        static Window Owner =>
            System.Windows.Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive)
            ?? System.Windows.Application.Current?.MainWindow;

        /// <summary>Het gekozen checkinpunt van de piste, gelaten: de klantendisplay.</summary>
        static ClientDisplay CheckInPoint
        {
            get
            {
                try
                {
                    // Uses the configured display id when the user's displays contain it, else
                    // display 3 when present, else null. For example, a configured 7 that is
                    // missing while 3 exists yields display 3. Any exception, including a null
                    // User, yields null.
                    int lPoint = Settings?.TorveNoDisplayId ?? 0;
                    if (User.ClientDisplays.Contains(lPoint)) return User.ClientDisplays.FindById(lPoint);
                    return User.ClientDisplays.Contains(3) ? User.ClientDisplays.FindById(3) : null;
                }
                catch { return null; }
            }
        }

        /// <summary>
        /// Null-tolerant, case-insensitive comparison in which null and empty are equal. An unset
        /// setting therefore matches an empty source.
        /// </summary>
        static bool Same(string a, string b) => string.Equals(a ?? string.Empty, b ?? string.Empty, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A source is a check-out source when it equals either configured check-out port, ignoring
        /// case. Without settings no source ever is.
        /// </summary>
        static bool IsCheckOutSource(string aSource)
        {
            ClientSettings lSettings = Settings;
            return lSettings != null
                && (Same(aSource, lSettings.ComPortCheckOut) || Same(aSource, lSettings.ComPort2ndCheckOut));
        }

        /// <summary>
        /// First open CheckInWindow in the application, found independently of the CheckInScreen
        /// delegate. Check-out and auto focus use it.
        /// </summary>
        static CheckInWindow OpenCheckInWindow =>
            System.Windows.Application.Current?.Windows.OfType<CheckInWindow>().FirstOrDefault();

        /// <summary>Het kanaal: de code naar de module die hem kent.</summary>
        public async void Route(string aMessage, string aSource)
        {
            // Route is async void, so callers cannot await it. Every failure must be caught
            // inside, which the two catch blocks at the end do. User and settings are read once,
            // so all later checks use the same objects.
            var lUser = User;
            var lSettings = Settings;
            // A null message, user, settings or club drops the scan without logging anything.
            if (lUser == null || lSettings == null || lUser.CurrentClub == null || aMessage == null) return;

            try
            {
                // Is de winkelbarcode, geen lidkaart en geen mutatie.
                if (aMessage.Length > 0)
                {
                    // Only when the bar view model is available is the code compared with the POS
                    // items' barcodes, ignoring case. Items with an empty barcode are skipped. The
                    // first match is added to the bill and ends routing, so a product barcode
                    // never reaches the check-in logic below.
                    BarViewModel lBar = Bar?.Invoke();
                    if (lBar != null)
                    {
                        foreach (PosItem lItem in lUser.PosItems)
                        {
                            string lBarcode = lItem.Barcode ?? string.Empty;
                            if (lBarcode.Length > 0 && string.Equals(lBarcode, aMessage, StringComparison.OrdinalIgnoreCase))
                            {
                                lBar.AddItem(lItem);
                                DebugLog.Info("barcode ok for " + lItem.Description, "Scanner");
                                return;
                            }
                        }
                    }
                }

                DebugLog.Info("UpdateProgress aMessage: " + aMessage + " from " + aSource, "Scanner");

                Employee lEmployee = null;
                // An empty source is treated as the main COM port, so later comparisons with the
                // reception and check-out ports see a real port name.
                if (string.IsNullOrEmpty(aSource)) aSource = lSettings.ComPort ?? string.Empty;
                // Stored before any rewriting below, so the card readers keep the code as it was
                // scanned.
                RememberScan(aMessage, aSource);

                string lField = string.Empty;
                int lPartnerNr = 0;

                // Een vreemde code wordt via het partnernetwerk ingecheckt.
                var lScan = ScanCode.Resolve(lUser, aMessage);
                // A foreign code carries its club number. That number becomes the partner number,
                // the outbound URL comes from that club's parameter, and routing continues with
                // the raw code rather than the resolved one.
                if (lScan.IsForeign)
                {
                    lPartnerNr = lScan.ClubNr;
                    lField = Param(ScanCode.OutboundParameterName(lScan.ClubNr));
                    aMessage = lScan.Raw;
                }
                else
                {
                    // Own codes continue as resolved. A code starting with $ and containing a dash
                    // reads its outbound URL from checkin_outbound_ plus everything before the
                    // first dash; for example, "$12-345" reads "checkin_outbound_$12". Its legacy
                    // club number only becomes a partner number when no club of this user has that
                    // club-member id.
                    aMessage = lScan.Code;
                    if (aMessage.StartsWith("$") && aMessage.Contains("-"))
                    {
                        lField = Param("checkin_outbound_" + aMessage.Substring(0, aMessage.IndexOf('-')));

                        int lLegacy = ScanCode.LegacyClubNr(aMessage);
                        if (lLegacy > 0 && User.Clubs.FindByClubMemberId(lLegacy) == null) lPartnerNr = lLegacy;
                    }
                }

                // With a partner number, the partner network is asked first, on a worker thread.
                // The check-in point id and description and the employee name are passed along, as
                // 0 or empty strings when missing.
                if (lPartnerNr > 0)
                {
                    ClientDisplay lPoint = CheckInPoint;
                    string lCode = aMessage;
                    PartnerVisitOutcome lVisit = await Task.Run(() => PartnerNetwork.Visit(
                        lUser, lUser.CurrentClub, lPartnerNr, lCode,
                        lPoint?.Id ?? 0, lPoint?.Description ?? string.Empty, lUser.CurrentEmployee?.FullName ?? string.Empty));

                    // When the network handled the visit, an allowed visit opens the inbound gate
                    // only if its result asks for it, and a refused visit shows its message.
                    // Either way the CheckIn screen reloads and routing ends.
                    if (lVisit.Handled)
                    {
                        if (lVisit.Allowed && lVisit.Result.OpenGate)
                        {
                            GateController.OpenIn(aSource);
                        }
                        else if (!lVisit.Allowed)
                        {
                            ShowRefusal(lVisit.Message, CheckInResultType.OutboundCheckIn);
                        }

                        CheckInScreen?.Invoke()?.ReloadFromOutside();
                        AutoFocus();
                        return;
                    }

                    // An unhandled foreign code with no outbound URL is refused with the
                    // other-club message. An unhandled legacy $ code falls through to the outbound
                    // or local path.
                    if (lScan.IsForeign && lField.Length == 0)
                    {
                        ShowRefusal(T.Get("msgCheckInOtherClubQr", lScan.ClubNr.ToString(), "", ""), CheckInResultType.Blocked);
                        return;
                    }
                }

                // An outbound URL means the code belongs to another club. A refusal from the
                // partner factory blocks it; otherwise Outbound calls that URL and nothing local
                // follows.
                if (lField.Length > 0)
                {
                    string lRefusal = new CheckInPartnerFactory(lUser).Refusal(lUser.CurrentClub.Id, lPartnerNr);
                    if (lRefusal != null)
                    {
                        ShowRefusal(lRefusal, CheckInResultType.Blocked);
                        return;
                    }

                    await Outbound(aMessage, lField);
                    return;
                }

                // QR-code (lengte 36) of reservatieID: eenmalige inscan
                bool lQrCodeUsed = false;
                // A 36-character code containing a dash is tried as a QR code. A code already used
                // is refused. Otherwise it is marked used and replaced by the member's or
                // employee's barcode, so the rest of the route sees an ordinary card. An unknown
                // code or an error is only logged, and the code continues unchanged.
                if (aMessage.Contains("-") && aMessage.Length == 36)
                {
                    try
                    {
                        var lDeskQr = new CheckInDesk(lUser);
                        var lQr = lDeskQr.FindQrCode(aMessage);
                        if (lQr != null)
                        {
                            if (RefuseUsedQrCode(lDeskQr, lQr)) return;
                            lQr.SetUsed();
                            // Passed to the CheckIn view model at the end of the route, so it
                            // knows a QR code was consumed.
                            lQrCodeUsed = true;
                            if (lQr.QrType == QrCode.QrTypes.Member)
                            {
                                aMessage = new Member(lUser, lQr.ItemId, false).Barcode;
                            }
                            else if (lQr.QrType == QrCode.QrTypes.Employee)
                            {
                                // The employee found through the QR code is kept, so the employee
                                // branch uses it instead of the barcode lookup result.
                                lEmployee = new Employee(lUser, lQr.ItemId);
                                aMessage = lEmployee.Barcode;
                            }
                        }
                    }
                    catch (Exception ex) { DebugLog.Warn("QR " + aMessage + ": " + ex.Message, "Scanner"); }
                }
                else if (aMessage.StartsWith("#RESERVATIONID"))
                {
                    // A reservation code is sent to the club's check-in API on a worker thread. On
                    // success, a check-out source opens the outbound gate; otherwise the inbound
                    // gate opens when the response says opengate true, and the result is shown. An
                    // HTTP error status is shown as a refusal. Both end routing. Any other
                    // exception is logged, and the code continues down the route.
                    try
                    {
                        // Buiten-reservatie
                        var lOk = await Task.Run(() => HttpGet(CheckInApiUrl(aMessage)));
                        string lResponse = lOk.Item2;
                        if (lOk.Item1)
                        {
                            if (IsCheckOutSource(aSource)) GateController.OpenOut(aSource);
                            else if (OpensGate(lResponse)) GateController.OpenIn(aSource);

                            ShowApiResult(lResponse);
                            AutoFocus();
                        }
                        else
                        {
                            ShowRefusal(lResponse, CheckInResultType.Blocked);
                        }
                        return;
                    }
                    catch (Exception ex) { DebugLog.Warn(ex.Message, "Scanner"); }
                }

                // A scan from a check-out port goes to CheckOut and skips all check-in logic. The
                // QR rewriting above still applies to it.
                if (!string.IsNullOrEmpty(aSource) && IsCheckOutSource(aSource))
                {
                    CheckOut(aMessage, aSource);
                    return;
                }

                Employee lTryEmployee = null;
                // A failing employee lookup counts as no employee, so the code is then tried as a
                // member card.
                try { lTryEmployee = lUser.Employees.FindByBarcode(aMessage); }
                catch { }

                if (lTryEmployee != null)
                {
                    DebugLog.Info("UpdateProgress EMPLOYEE", "Scanner");

                    // The employee resolved from a QR code takes precedence over the barcode
                    // lookup.
                    Employee lResolvedEmployee = lEmployee ?? lTryEmployee;

                    // On the reception scanner an employee is only signed in, and only with
                    // AllowTorveNo. Where an IO unit is installed and the employee has OpenGate,
                    // they pass the gate. Anywhere else they are signed in.
                    if (!string.IsNullOrEmpty(aSource) && Same(lSettings.ReceptionScanner, aSource))
                    {
                        if (lResolvedEmployee.AllowTorveNo) SignIn(lResolvedEmployee.Id);
                    }
                    else if (GateController.IoUnitInstalled && lResolvedEmployee.OpenGate)
                    {
                        // With check-out enabled, an employee who is already checked in leaves
                        // through the outbound gate. Otherwise the inbound gate opens.
                        if (Param("checkout_enabled") == "1" && lResolvedEmployee.get_IsCheckedIn(0))
                            GateController.OpenOut(aSource);
                        else
                            GateController.OpenIn(aSource);

                        // Een medewerker die door de poort gaat, wordt ook als aanwezig gelogd.
                        ClientDisplay lPointEmp = CheckInPoint;
                        // Presence is logged only when checkinout_emp_type is 1 and a check-in
                        // point exists.
                        if (Param("checkinout_emp_type") == "1" && lPointEmp != null)
                            lResolvedEmployee.CheckInOut(lPointEmp.Description, lPointEmp.Id, lUser.CurrentClub.Id);

                        // Clearing the last member means the next eID scan is never treated as a
                        // repeat of the previous member.
                        _lastMemberId = 0;

                        // Laat de klant zien wie er voor hem staat.
                        CustomerDisplay.ShowEmployee(lResolvedEmployee.Id);
                    }
                    else
                    {
                        SignIn(lResolvedEmployee.Id);
                    }

                    AutoFocus();
                    return;
                }

                // De ontvangstscanner is geen inchecker: een lidkaart opent het lid.
                if (!string.IsNullOrEmpty(aSource) && Same(lSettings.ReceptionScanner, aSource))
                {
                    // The card is resolved to a member and announced to the bartender. With the
                    // bar shown, the member goes on the bill. Otherwise an open member window is
                    // brought forward, or an open Cards window takes the barcode, or the member is
                    // opened through OpenMember or the fingerprint reader's handler. A failure
                    // such as an unknown barcode is logged, and the code falls through to the
                    // paths below.
                    try
                    {
                        Member lCardMember = new Member(lUser, aMessage.Trim(), IdType.Barcode, false);

                        CashDrawer.SendToBartender("SELECT " + lCardMember.Barcode);

                        // Comparing with true treats a missing delegate as not shown.
                        if (BarShown?.Invoke() == true)
                        {
                            // In de kassa komt het lid op de rekening.
                            Bar?.Invoke()?.SetMember(lCardMember);
                        }
                        else
                        {
                            var lOpen = FindMemberWindow(lCardMember.MemberId);
                            if (lOpen != null) { Activate(lOpen); return; }

                            var lReceptionCards = OpenCardsWindow;
                            if (lReceptionCards != null) { lReceptionCards.AddBarcode(aMessage); return; }

                            (OpenMember ?? FingerPrintReader.Instance.OpenMember)?.Invoke(lCardMember.MemberId);
                        }
                        return;
                    }
                    catch (Exception ex) { DebugLog.Info("receptiescanner: " + ex.Message, "Scanner"); }
                }

                // Kaarten: de code valt in het open Kaarten-scherm.
                MemberCardsWindow lCards = OpenCardsWindow;
                // An open Cards window takes the code as a card for that window, and nothing is
                // checked in.
                if (lCards != null)
                {
                    lCards.AddBarcode(aMessage);
                    return;
                }

                Club lClub = lUser.CurrentClub;

                // The API route applies only when the parameter is on and the base URL equals the
                // core base URL. In that case the local access check is postponed until the API
                // call has failed.
                bool lAccessViaApi = Param("torveno_checkin_via_api") == "1"
                    && string.Equals(lUser.GetBaseUrl(), lUser.GetBaseUrlCore(0, false), StringComparison.OrdinalIgnoreCase);

                ReturnModel lAccess = lAccessViaApi ? new ReturnModel { ReturnCode = ReturnCodes.Success } : lClub.HasAccess(T.LanguageId);

                // A return code of 730 is shown as MultiClubNotAllowed; any other non-success code
                // is shown as Blocked.
                if ((int)lAccess.ReturnCode == 730)
                {
                    ShowRefusal(lAccess.Message, CheckInResultType.MultiClubNotAllowed);
                    return;
                }

                if (lAccess.ReturnCode != ReturnCodes.Success)
                {
                    ShowRefusal(lAccess.Message, CheckInResultType.Blocked);
                    return;
                }

                // Aanmelden via de API van de club.
                if (Param("torveno_checkin_via_api") == "1")
                {
                    // The check-in API is called on a worker thread. An error status is rethrown
                    // as WebException, so it lands in the fallback catch below.
                    try
                    {
                        var lOk = await Task.Run(() => HttpGet(CheckInApiUrl(aMessage)));
                        string lResponse = lOk.Item2;
                        if (!lOk.Item1) throw new WebException(lResponse);

                        // The response is flattened, so field checks ignore quoting, spacing and
                        // case; for example, {"CheckInResultId": 5} becomes {'checkinresultid':5}.
                        // Result 0 picks the OK sound. Result 5 picks the grace-period sound when
                        // that parameter is set, else the OK sound. Anything else picks the not-OK
                        // sound.
                        string lFlat = Flat(lResponse);
                        string lSound = lFlat.Contains("'checkinresultid':0") ? Param("checkin_sound_ok")
                            : lFlat.Contains("'checkinresultid':5") ? (Param("checkin_sound_graceperiod").Length > 0
                                ? Param("checkin_sound_graceperiod") : Param("checkin_sound_ok"))
                            : Param("checkin_sound_nok");

                        // A check-out source always opens the outbound gate and plays no sound.
                        // Otherwise the inbound gate opens only when the response allows it, and
                        // the sound plays either way.
                        if (IsCheckOutSource(aSource)) GateController.OpenOut(aSource);
                        else
                        {
                            if (lFlat.Contains("'opengate':true")) GateController.OpenIn(aSource);
                            PlaySound(lSound);
                        }

                        ShowApiResult(lResponse);
                        AutoFocus();
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Failures while logging are ignored, so the fallback still runs. After
                        // the not-OK sound, routing continues to the local check-in on this
                        // screen.
                        try { lUser.InsertLoggingInformation(aMessage); lUser.InsertLoggingInformation(ex.Message); }
                        catch { }
                        PlaySound(Param("checkin_sound_nok"));
                        // val terug op het eigen scherm
                    }
                }

                // Bij de API-route is de toegang nog niet gecontroleerd.
                if (lAccessViaApi)
                {
                    // Reached only after the API call failed. The postponed access check runs now,
                    // with the same 730 mapping as above.
                    lAccess = lClub.HasAccess(T.LanguageId);
                    if (lAccess.ReturnCode != ReturnCodes.Success)
                    {
                        ShowRefusal(lAccess.Message, (int)lAccess.ReturnCode == 730
                            ? CheckInResultType.MultiClubNotAllowed : CheckInResultType.Blocked);
                        return;
                    }
                }

                // The local check-in needs the CheckIn view model. On success, the outbound or
                // inbound gate opens as the view model reports; on failure, the negative gate
                // signal is given. Without a loaded screen nothing is checked in, and only a log
                // line is written.
                CheckInWindow lWindow = CheckInScreen?.Invoke();
                var lViewModel = lWindow?.DataContext as CheckInViewModel;
                if (lViewModel != null)
                {
                    // The trimmed code is passed along with whether a QR code was consumed above.
                    if (lViewModel.CheckIn(aMessage.Trim(), false, out bool lIsCheckOutGate, false, true, lQrCodeUsed))
                    {
                        if (lIsCheckOutGate) GateController.OpenOut(aSource);
                        else GateController.OpenIn(aSource);
                    }
                    else
                    {
                        GateController.OpenNegative();
                    }
                }
                else
                {
                    DebugLog.Info("CheckIn screen not loaded or disabled", "Scanner");
                }

                AutoFocus();
            }
            catch (WebException lWebEx)
            {
                // A WebException escaping the route shows the server's response body as
                // information when there is one, and otherwise shows its message as a warning.
                string lBody = ResponseText(lWebEx);
                if (lBody != null) MessageDialog.Info(Owner, lBody);
                else MessageDialog.Warn(Owner, lWebEx.Message);
            }
            catch (Exception ex)
            {
                // The upper-cased message is searched for connection words in several languages. A
                // match logs a warning, opens the inbound gate and reports the lost database
                // server. Any other error is written to the error log, ignoring failures there,
                // and then shown.
                string lText = ex.Message.ToUpperInvariant();
                bool lConnectionDown = lText.Contains("NETWER") || lText.Contains("NETWORK") || lText.Contains("ERROR: 0")
                    || lText.Contains("TRANSPORT") || lText.Contains("CONNEXION") || lText.Contains("CONNECTION");

                if (lConnectionDown)
                {
                    DebugLog.Warn("UpdateProgress: " + ex.Message, "Scanner");
                    GateController.OpenIn(aSource);
                    MessageDialog.Warn(Owner, "Connection lost to " + lUser.DatabaseServer);
                }
                else
                {
                    try { lUser.InsertLoggingError(ex, true, "Route", "aMessage: " + aMessage + Environment.NewLine + "aCheckInSource: " + aSource); }
                    catch { }

                    MessageDialog.Warn(Owner, ex.Message);
                }
            }
        }

        /// <summary>De laatste code onthouden: van de ontvangstscanner, of van elke scanner als die er niet is.</summary>
        static void RememberScan(string aCode, string aSource)
        {
            // With a reception scanner configured, only its scans are remembered; with none
            // configured, every scan is. For example, with reception on COM3, a scan from COM3 is
            // stored and one from COM4 is not.
            string lReception = Settings?.ReceptionScanner ?? string.Empty;
            if (lReception.Length > 0 && Same(lReception, aSource))
            {
                CardReaders.Instance.LastIdScanned = aCode;
                return;
            }

            if (lReception.Length == 0) CardReaders.Instance.LastIdScanned = aCode;
        }

        /// <summary>
        /// Uitchecken: eerst een medewerker, anders een lid.
        /// </summary>
        void CheckOut(string aMessage, string aSource)
        {
            var lUser = User;

            DebugLog.Info("UpdateProgress CHECKOUT", "Scanner");
            // The outbound gate opens before the code is identified, so it also opens for a code
            // that turns out to be unknown.
            GateController.OpenOut(aSource);

            Employee lEmployee = null;
            // Employees are tried first. A found employee is checked out for today, and the member
            // path is skipped.
            try { lEmployee = lUser.Employees.FindByBarcode(aMessage); } catch { }

            if (lEmployee != null)
            {
                new EmployeePresences(lUser, lEmployee.Id).CheckOutToday();
                return;
            }

            try
            {
                var lMember = new Member(lUser, aMessage.Trim(), IdType.Barcode, false);
                var lWindow = OpenCheckInWindow;

                // With a CheckIn window open, the check-out goes through that window; otherwise it
                // is done directly on the member.
                if (lWindow != null) lWindow.CheckOutFromFinger(lMember.MemberId);
                else lMember.CheckOut();

                // De laatste bezoekdatum in de snelkeuzelijst bijwerken.
                if (Param("checkin_buffer_opengate") != "0")
                {
                    // Unless checkin_buffer_opengate is "0" (an empty value counts as on), the
                    // member's quick-pick entry gets today's date as its last visit. A missing
                    // list or entry is skipped.
                    var lQuick = lUser.mMemberQuickPickCheckIn?.FindBymember_id(lMember.MemberId);
                    if (lQuick != null) lQuick.last_visit = lUser.Now.Date;
                }
            }
            catch (Exception ex)
            {
                // An unknown barcode or a failed check-out is only logged; the gate has already
                // opened.
                DebugLog.Info("check-out " + aMessage + ": " + ex.Message, "Scanner");
            }
        }

        /// <summary>Een QR-code die al eens ingescand is wordt geweigerd: het refusal landt zo op het schjerm en de display.</summary>
        bool RefuseUsedQrCode(CheckInDesk aDesk, QrCode aQr)
        {
            // Returns false for a null or unused code, so the caller continues. Otherwise the desk
            // records the refusal and returns its text.
            if (aQr == null || !aQr.IsAlreadyUsed) return false;

            var lUser = User;
            ClientDisplay lPoint = CheckInPoint;

            string lText = aDesk.RefuseUsedQrCode(aQr, lUser.CurrentClub.Id, Settings?.TorveNoDisplayId ?? 0,
                lPoint?.Description, lUser.CurrentEmployee?.FullName,
                out int lRowsWritten, out _, out _);

            DebugLog.Warn(lText, "Scanner");

            CheckInWindow lWindow = CheckInScreen?.Invoke();
            // The screen reloads only when the desk wrote rows, but the status line and the
            // customer display always show the refusal.
            if (lRowsWritten > 0) lWindow?.ReloadFromOutside();
            SetStatus(lWindow, lText);
            CustomerDisplay.ShowRefused(lText);
            return true;
        }

        /// <summary>Scant een lid van een andere club: de partnerclub wordt aangesproken en de aanmelding hier gelogd.</summary>
        async Task Outbound(string aMessage, string aUrl)
        {
            var lUser = User;
            // The URL template receives the URL-encoded code at {0}. For example, a template
            // ending in "?c={0}" with code "A B" ends in "?c=A+B".
            string lUrl = aUrl.Replace("{0}", WebUtility.UrlEncode(aMessage));
            DebugLog.Info(lUrl, "Scanner");

            var lResult = await Task.Run(() => HttpGet(lUrl));
            DebugLog.Info(lResult.Item2, "Scanner");

            // An HTTP error status is shown as a refusal, and nothing is recorded locally.
            if (!lResult.Item1)
            {
                ShowRefusal(lResult.Item2, CheckInResultType.Blocked);
                return;
            }

            CheckInWindow lWindow = CheckInScreen?.Invoke();
            // A response without CheckInMessage is treated as nothing to record. Deserialization
            // happens only after this text check, and employee results are never recorded here.
            if (!lResult.Item2.Contains("CheckInMessage")) return;

            CheckInResultModel lModel = JsonConvert.DeserializeObject<CheckInResultModel>(lResult.Item2);
            if (lModel == null || lModel.Type == "EMPLOYEE") return;

            string lSubscription = lModel.Subscription ?? string.Empty;
            string lRow = "Outbound CheckIn " + lModel.FullName + ": " + lModel.CheckInMessage;

            // When the response names a club, the check-in row records that club name; otherwise
            // it records the local check-in point.
            if (!string.IsNullOrEmpty(lModel.ClubName))
                lUser.CurrentClub.InsertCheckIn(0, lRow, CheckInResultType.OutboundCheckIn, lModel.ClubName, lUser.CurrentEmployee, lSubscription, "");
            else
                lUser.CurrentClub.InsertCheckIn(0, lRow, CheckInResultType.OutboundCheckIn, CheckInPoint, lUser.CurrentEmployee, lSubscription);

            lWindow?.ReloadFromOutside();
            AutoFocus();
        }

        /// <summary>De aanmeldroute, via de internettoegang van de club zelf.</summary>
        static string CheckInApiUrl(string aCode) =>
            User.GetBaseUrl() + "/api/CheckInApp/CheckIn?token=" + WebUtility.UrlEncode(Param("web_interface_token"))
          + "&uid=" + WebUtility.UrlEncode(aCode) + "&checkInPointId=" + (Settings?.TorveNoDisplayId ?? 0)
          + "&owner=" + User.CurrentClub.Id + "&signal=1";

        /// <summary>Roept een URL op.</summary>
        static (bool, string) HttpGet(string aUrl)
        {
            // Returns true with the UTF-8 body on success, and false with the error body, or the
            // exception message, for an HTTP error that carries a response. Any other failure,
            // such as an unreachable host, propagates to the caller's catch.
            WebRequest lRequest = WebRequest.Create(aUrl);
            try
            {
                using (WebResponse lAnswer = lRequest.GetResponse())
                using (var lReader = new System.IO.StreamReader(lAnswer.GetResponseStream(), System.Text.Encoding.UTF8))
                    return (true, lReader.ReadToEnd());
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // Een foutantwoord keert terug als afwijzing.
                return (false, ResponseText(ex) ?? ex.Message);
            }
        }

        /// <summary>Wat de api zelf als antwoordtext stuurt, na een code zonder succes.</summary>
        static string ResponseText(WebException aEx)
        {
            // Returns null when there is no response or reading it fails. The response is disposed
            // after it is read.
            if (aEx?.Response == null) return null;
            try { using (aEx.Response) using (var lStream = aEx.Response.GetResponseStream()) using (var lReader = new System.IO.StreamReader(lStream)) return lReader.ReadToEnd(); }
            catch { return null; }
        }

        /// <summary>Voor de controle op de velden: zonder spaties, met enkele aanhalingstekens.</summary>
        static string Flat(string aJson) => (aJson ?? string.Empty).Replace("\"", "'").Replace(" ", string.Empty).ToLower();

        /// <summary>Zegt het antwoord dat de poort open mag?</summary>
        static bool OpensGate(string aJson) => Flat(aJson).Contains("'opengate':true");

        /// <summary>Toont de uitkomst van een API-aanmelding in het CheckIn-scherm en bepaalt de kleur aan de hand van het resultaattype uit het antwoord.</summary>
        void ShowApiResult(string aJson)
        {
            // Without a CheckIn window nothing is shown, not even on the customer display.
            CheckInWindow lWindow = CheckInScreen?.Invoke();
            if (lWindow == null) return;

            // A response without CheckInMessage, such as a plain error text, becomes the status
            // line unchanged.
            if (aJson == null || !aJson.Contains("CheckInMessage"))
            {
                SetStatus(lWindow, aJson);
                return;
            }

            CheckInResultModel lModel = null;
            // Parse errors are logged and treated as no result.
            try { lModel = Newtonsoft.Json.JsonConvert.DeserializeObject<CheckInResultModel>(aJson); }
            catch (Exception ex) { DebugLog.Warn(ex.Message, "Scanner"); }

            if (lModel == null || lModel.Type == "EMPLOYEE") return;

            // The result id sets the row's result type. The member appears on the customer display
            // only when that display is enabled and the id is positive.
            lWindow.AddRemoteCheckIn(lModel.Id, lModel.CheckInMessage, (int)lModel.CheckInResultId, true, false);

            // De klant zelf voor: foto en naam in de grote display.
            if (CustomerDisplay.Enabled && lModel.Id > 0)
                CustomerDisplay.ShowPreMember(lModel.Id, lModel.FullName, lModel.CheckInMessage, lModel.CheckInResultId);
        }

        /// <summary>Logt en toont waarom een code geweigerd wordt.</summary>
        void ShowRefusal(string aMessage, CheckInResultType aResult)
        {
            // Every refusal goes to the debug log, the CheckIn status line and the customer
            // display. A missing screen only skips the status line.
            DebugLog.Warn(aMessage + " (" + aResult + ")", "Scanner");
            SetStatus(CheckInScreen?.Invoke(), aMessage);
            CustomerDisplay.ShowRefused(aMessage);
        }

        static void SetStatus(CheckInWindow aWindow, string aText)
        {
            // The status is prefixed with the local short time. A window whose DataContext is not
            // a CheckInViewModel is left untouched.
            if (aWindow?.DataContext is CheckInViewModel lVm)
                lVm.Status = DateTime.Now.ToShortTimeString() + " " + aText;
        }

        /// <summary>De lijst op de voorgrond na een lezing, als de instelling het vraagt.</summary>
        static void AutoFocus()
        {
            // Only when checkin_auto_focus is "1" is the first open CheckIn window brought to the
            // front.
            if (Param("checkin_auto_focus") != "1") return;
            OpenCheckInWindow?.BringToFront();
        }

        /// <summary>Het venster van klantencards; met dit rooster op het scherm komt de kaart bij hem aan.</summary>
        static MemberCardsWindow OpenCardsWindow =>
            System.Windows.Application.Current?.Windows.OfType<MemberCardsWindow>().FirstOrDefault();

        /// <summary>Aanwezigheid: WPF-dialogsnelkoppeling</summary>
        static void SignIn(int aEmployeeId) => ShellLinks.CheckInEmployee?.Invoke(aEmployeeId);

        /// <summary>Het open venster van dit lid.</summary>
        static Window FindMemberWindow(int aMemberId)
        {
            // Matches only windows whose content is a Border holding a MemberView, the shape
            // NewRecordWindow builds. Other layouts are not found.
            foreach (Window w in Application.Current.Windows)
            {
                if (w.Content is Border lBorder
                    && lBorder.Child is MemberView lView
                    && lView.Vm.MemberId == aMemberId) return w;
            }

            return null;
        }

        static void Activate(Window aWindow)
        {
            // A minimized window is restored first, so that activating it makes it visible.
            if (aWindow.WindowState == WindowState.Minimized) aWindow.WindowState = WindowState.Normal;
            aWindow.Activate();
        }

        /// <summary>
        /// One player is shared: the previous sound is stopped and disposed before the next one
        /// starts, so sounds never overlap.
        /// </summary>
        static System.Media.SoundPlayer _player;

        static void PlaySound(string aFile)
        {
            if (string.IsNullOrWhiteSpace(aFile)) return;
            try
            {
                // Een relatieve naam geldt tegenover de programmamap.
                if (aFile.StartsWith(".")) aFile = ClientFolders.ContentRelative(aFile);
                // A missing file is skipped silently. Load reads the file before Play, and any
                // failure is only logged.
                if (!System.IO.File.Exists(aFile)) return;

                _player?.Stop();
                _player?.Dispose();
                _player = new System.Media.SoundPlayer(aFile);
                _player.Load();
                _player.Play();
            }
            catch (Exception ex) { DebugLog.Warn("geluid: " + ex.Message, "Scanner"); }
        }

        public void RouteChip(string aCode, string aReader)
        {
            var lUser = User;
            var lSettings = Settings;
            if (lUser == null || lSettings == null || lUser.CurrentClub == null) return;

            try
            {
                // With ChipSmartcardCheckin set to 2, a code other than "0" from the reception
                // reader goes to the bartender and opens or activates the member. Nothing is
                // checked in, and a failing member lookup is ignored.
                if (lSettings.ChipSmartcardCheckin == 2
                    && aCode != "0"
                    && Same(lSettings.ReceptionScanner, aReader))
                {
                    // De code gaat ook naar de kassa.
                    CashDrawer.SendToBartender("SELECT " + aCode);

                    // Open het lid.
                    try
                    {
                        Drabezo.TorveNo.BusinessLayer.Member lCardMember =
                            new Drabezo.TorveNo.BusinessLayer.Member(lUser, aCode.Trim(), Drabezo.TorveNo.BusinessLayer.IdType.Barcode, true);

                        var lOpen = FindMemberWindow(lCardMember.MemberId);
                        if (lOpen != null) Activate(lOpen);
                        else (OpenMember ?? FingerPrintReader.Instance.OpenMember)?.Invoke(lCardMember.MemberId);
                    }
                    catch { }

                    return;
                }

                CheckInDesk lDesk = new CheckInDesk(lUser);

                // Medewerker eerst.
                int? lEmployeeId = lDesk.FindEmployeeIdByBarcode(aCode);
                // Employees are signed in first. A known member is then checked in through the
                // CheckIn screen, with the same gate choice as Route. Without that screen the
                // member is found, but nothing happens.
                if (lEmployeeId.HasValue)
                {
                    SignIn(lEmployeeId.Value);
                    return;
                }

                if (lDesk.FindMemberIdByBarcode(aCode) != null)
                {
                    CheckInWindow lWindow = CheckInScreen?.Invoke();
                    if (lWindow?.DataContext is CheckInViewModel lVm)
                    {
                        if (lVm.CheckIn(aCode, false, out bool lCheckOut, false, true, false))
                        {
                            if (lCheckOut) GateController.OpenOut(aReader);
                            else GateController.OpenIn(aReader);
                        }
                        else
                        {
                            GateController.OpenNegative();
                        }
                    }
                    return;
                }

                // An unknown code is only remembered as the last scanned id, whichever reader sent
                // it.
                CardReaders.Instance.LastIdScanned = aCode;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("ReadSmartcard " + aCode + ": " + ex.Message, "Scanner");
            }
        }

        /// <summary>De kaart is van de lezer gehaald: de kassa krijgt CLEAR.</summary>
        public void RouteCardRemoved()
        {
            // Sent on every removal, from any reader.
            CashDrawer.SendToBartender("CLEAR");
        }

        public async void RouteEid(string aReader)
        {
            var lUser = User;
            var lSettings = Settings;
            if (lUser == null || lSettings == null || lUser.CurrentClub == null) return;

            EidCard lRead = null;

            // Aanmelden met de eID.
            if (Param("checkin_club_eid") == "1")
            {
                try
                {
                    // RouteEid is async void, so its errors are caught inside. The card is read
                    // once on a worker thread and kept in lRead, so the popup part below need not
                    // read it again. A failure in this part is logged, and the popup part still
                    // runs.
                    EidCard lEidInfo = await Task.Run(() => EidReader.ReadInfo());
                    lRead = lEidInfo;
                    // A national id of five characters or fewer, or one containing a non-digit,
                    // ends the whole method, popup part included. For example, "12345" stops and
                    // "123456" continues.
                    string lNationalId = (lEidInfo?.NationalId ?? string.Empty).Trim();
                    if (lNationalId.Length <= 5 || !lNationalId.All(char.IsDigit))
                    {
                        DebugLog.Info("eID check-in: geen leesbaar rijksregisternummer, niets opgezocht", "Scanner");
                        return;
                    }

                    // Lookup order: member by national id; then an employee whose barcode is the
                    // national id, who is signed in and ends the method; then a member whose
                    // barcode is the national id.
                    int? lId = lUser.MemberFactory.GetMemberIdByNationalId(lNationalId);

                    if (lId == null)
                    {
                        int? lEmployeeId = new CheckInDesk(lUser).FindEmployeeIdByBarcode(lNationalId);
                        if (lEmployeeId.HasValue)
                        {
                            SignIn(lEmployeeId.Value);
                            return;
                        }

                        lId = lUser.MemberFactory.GetMemberIdBarcode(lNationalId);
                    }

                    if (lId != null)
                    {
                        CheckInWindow lWindow = CheckInScreen?.Invoke();
                        if (lWindow?.DataContext is CheckInViewModel lVm)
                        {
                            // The member id is checked in as text, through the same view model as
                            // a scanned card.
                            if (lVm.CheckIn(lId.Value.ToString(), false, out bool lCheckOut, false, false, false))
                            {
                                // A check-out always opens the outbound gate. The inbound gate
                                // opens unless the same member checked in within MinSecondsBetween
                                // seconds. For example, with 10 seconds, scans at 12:00:00 and
                                // 12:00:05 open the gate once, and a scan at 12:00:12 opens it
                                // again. Only an actual opening updates the member and the time.
                                if (lCheckOut) GateController.OpenOut(aReader);
                                else if (_lastMemberId != lId.Value || !(_lastCheckIn.AddSeconds(MinSecondsBetween()) > DateTime.Now))
                                {
                                    GateController.OpenIn(aReader);
                                    _lastMemberId = lId.Value;
                                    _lastCheckIn = DateTime.Now;
                                }
                            }
                            else
                            {
                                // A refused check-in gives the negative gate signal.
                                GateController.OpenNegative();
                            }
                        }
                        // Once a member is found, the popup part is skipped, even when no CheckIn
                        // screen was loaded.
                        return;
                    }
                }
                catch (Exception ex) { DebugLog.Info("eID check-in: " + ex.Message, "Scanner"); }
            }

            // Reached only when the eID check-in part did not return. Without ShowPopupEid nothing
            // more happens.
            if (!lSettings.ShowPopupEid)
            {
                DebugLog.Info("CheckSmartCard: eID popup disabled in ini-file", "Scanner");
                return;
            }

            try
            {
                Employee lEmployee = lUser.CurrentEmployee;
                // Without a signed-in employee there is no popup.
                if (lEmployee == null) return;

                // Members are offered when the employee may add members and the sales window is
                // not shown. Otherwise, when both the club and the employee allow sales, a lead is
                // offered.
                if (lEmployee.AllowMemberNew && !(SalesShown?.Invoke() ?? false))
                {
                    // Reuses the card read above when there was one, and reads it now otherwise.
                    EidCard lEidInfo = lRead ?? await Task.Run(() => EidReader.ReadInfo());
                    string lNationalId = (lEidInfo?.NationalId ?? string.Empty).Trim();
                    DebugLog.Info("EidInfo.NationalId:" + lNationalId, "Scanner");

                    if (lNationalId.Length <= 5 || !lNationalId.All(char.IsDigit)) return;

                    string lFirstName = lEidInfo.FirstName;

                    // Falls back to a member with the same surname and first name when the
                    // national id is unknown.
                    int? lMemberId = lUser.MemberFactory.GetMemberIdByNationalId(lEidInfo.NationalId)
                                     ?? lUser.MemberFactory.GetMemberIdBySameName(lEidInfo.Surname, lFirstName);

                    if (lMemberId != null)
                    {
                        // Staat zijn lidblad al open, dan niets doen; andere lidbladen gaan dicht.
                        foreach (Window lWindow in Application.Current.Windows.OfType<Window>().ToList())
                        {
                            // Iterates over a copy of the window list, because closing changes it.
                            // A member window whose member has the card's first name means the
                            // member is already open, so the method returns. Any other member
                            // window met before that is closed. Without such a match, the found
                            // member is then opened.
                            if (lWindow.Content is Border lBorder
                                && lBorder.Child is MemberView lView)
                            {
                                Member lCurrent = lView.Vm.CurrentMember;
                                if (lCurrent != null
                                    && string.Equals(lCurrent.Firstname ?? string.Empty, lFirstName ?? string.Empty,
                                         StringComparison.OrdinalIgnoreCase)) return;
                                lWindow.Close();
                            }
                        }

                        ShellLinks.OpenMemberWindow?.Invoke((int)lMemberId, null);
                        return;
                    }

                    // Zonder automatisch aanmaken eerst bevestigen.
                    if (Param("eid_auto_make_member") == "1" || MessageDialog.Ask(Owner, T.Get("msgMakeNewMember")))
                    {
                        // Een open tabblad hergebruiken.
                        MemberView lOpenView = NewMemberTab?.Invoke();
                        // An open Members tab is filled from the card. Otherwise a modal window
                        // with a new member opens and is filled once its content has rendered.
                        if (lOpenView != null)
                        {
                            EidReader.FillMember(Window.GetWindow(lOpenView) ?? Owner, lOpenView.Vm);
                        }
                        else
                        {
                            NewRecordWindow(new MemberView(lUser, Settings),
                                v => ((MemberView)v).Vm.New(),
                                (w, v) => EidReader.FillMember(w, ((MemberView)v).Vm),
                                1280, 900);
                        }
                    }
                }
                else if (lUser.CurrentClub.AllowSales && lEmployee.AllowSales)
                {
                    // Een prospect maken met de eID.
                    EidCard lEidInfo = lRead ?? await Task.Run(() => EidReader.ReadInfo());
                    string lNationalId = (lEidInfo?.NationalId ?? string.Empty).Trim();
                    DebugLog.Info("EidInfo.NationalId:" + lNationalId, "Scanner");

                    // A lead is offered only for a readable national id, and only after
                    // confirmation. An open Lead tab is filled; else NewLead is called, which gets
                    // no card data from here; else a modal lead window is opened and filled.
                    if (lNationalId.Length > 5
                        && lNationalId.All(char.IsDigit)
                        && MessageDialog.Ask(Owner, T.Get("msgMakeNewLead")))
                    {
                        LeadView lOpenView = NewLeadTab?.Invoke();
                        if (lOpenView != null)
                        {
                            EidReader.FillLead(Window.GetWindow(lOpenView) ?? Owner, lOpenView.Vm);
                        }
                        else if (NewLead != null)
                        {
                            NewLead();
                        }
                        else
                        {
                            NewRecordWindow(new LeadView(lUser, Settings),
                                v => ((LeadView)v).Vm.New(),
                                (w, v) => EidReader.FillLead(w, ((LeadView)v).Vm),
                                1330, 820);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Info("CheckSmartCard Exception:" + ex.Message, "Scanner");
            }
        }

        /// <summary>Een nieuw lid of prospect in een eigen modaal venster.</summary>
        static void NewRecordWindow(UserControl aView, Action<UserControl> aNew, Action<Window, UserControl> aFill, double aWidth, double aHeight)
        {
            // New runs on the view before it is placed in the window. aFill runs later on
            // ContentRendered, with this window as the owner.
            aNew(aView);

            // The window is owned by the main window and kept out of the taskbar. ShowDialog
            // blocks until it closes.
            var lWin = new Window
            {
                Width = aWidth,
                Height = aHeight,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Owner = System.Windows.Application.Current?.MainWindow,
                ShowInTaskbar = false,
                Content = new Border { Padding = new Thickness(12, 0, 0, 0), Child = aView },
            };

            if (aView is MemberView lMember)
            {
                lWin.Title = lMember.Vm.WindowTitle;
                lMember.NotAvailable += t => MessageDialog.Info(lWin, t + ": " + T.Get("msgNotAvailableYet"));
                // Na verwijderen gaat het venster dicht.
                lMember.Deleted += () => lWin.Close();
                // Closing asks the member tab whether it may close and cancels otherwise. This
                // also covers the close after a delete.
                lWin.Closing += (s, e) => { if (!((IRecordTab)lMember).CanClose()) e.Cancel = true; };
            }
            else if (aView is LeadView lLead)
            {
                lWin.Title = T.Get("lblSalesModule");

                lLead.NotAvailable += t => MessageDialog.Info(lWin, t + ": " + T.Get("msgNotAvailableYet"));
            }

            // Achtergrond uit het thema.
            lWin.SetResourceReference(Control.BackgroundProperty, "Bg");
            // Registered before ShowDialog, because that call blocks until the window is closed.
            lWin.ContentRendered += (s, e) => aFill(lWin, aView);
            lWin.ShowDialog();
        }

        /// <summary>Hoeveel seconden dezelfde eID de poort niet opnieuw opent.</summary>
        static int MinSecondsBetween()
        {
            // The check-in point's own minimum takes precedence. Without a point, the parameter is
            // parsed, and an empty or non-numeric value gives 0, so a repeat scan is never
            // suppressed.
            ClientDisplay lPoint = CheckInPoint;
            if (lPoint != null) return lPoint.MinimumSecondsBetween;

            return int.TryParse(Param("checkin_gate_min_seconds_between"), out int lSeconds) ? lSeconds : 0;
        }
    }
}
