/*
 * Resolves one scanned or typed id at the check-in display and runs the whole check-in for it. The
 * id is tried in turn as an employee barcode, as a 36-character QR code, as a reservation text for
 * the web API, and finally as a member id or member barcode. The result then drives the screen
 * texts and colours, the sound, the gate, an XML message and a JSON signal, and optional ticket
 * printing. The single method shares form state with the rest of the Main partial class: mMember,
 * mCalendarItem, mValid, Timer1 and the panels. Every exit from the main try, including early
 * returns and caught errors, passes through the finally that restarts the idle timer and clears
 * the input. The printing step after it is skipped by any return.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using static Drabezo.TorveNo.DataLayer.DLPos;
using ClubCheckIn.My;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;

namespace ClubCheckIn
{
    public partial class Main
    {
        /// <summary>
        /// aIdBarcode forces a member lookup by barcode text and selects the "barcode not found"
        /// message on a business-layer error. aAlternative above zero sends every gate opening in
        /// the result switch to OpenGateAlternative instead of OpenGateIn.
        /// </summary>
        public void CheckIn(string aId, bool aIdBarcode = false, int aAlternative = 0)
        {
            // Starts at the enum's zero value and keeps it on any path that does not assign it, so
            // the mValid test and the result switch then see that value.
            CheckInResultType lCheckinResult = default(CheckInResultType);
            try
            {
                // A failed SQL test returns at once. The return still runs the finally, which
                // restarts the timer and clears the input, but it skips the printing block.
                if (TestConnection.TestSqlConnection() == false)
                {
                    return;
                }
                AddLog($"CheckIn <{aId}>");
                // Paired with ResumeLayout in the finally, so layout is resumed on every exit
                // path.
                PanelCheckIn.SuspendLayout();
                // mTimer is in seconds, because the finally multiplies it by 1000. Stopping the
                // timer here keeps it from firing during the check-in, and the finally restarts
                // it.
                if (mTimer > 0)
                {
                    Timer1.Stop();
                    StopBanner();
                }
                // Tries to bring this process's own window to the foreground. Any failure is
                // swallowed because the check-in does not depend on it.
                try
                {
                    System.Diagnostics.Process currentProcess = System.Diagnostics.Process.GetCurrentProcess();
                    if (currentProcess.Id > 0)
                    {
                        Interaction.AppActivate(currentProcess.Id);
                    }
                }
                catch (Exception)
                {
                }
                if (MyProject.Application.ClientDisplay.TakePicture)
                {
                    PictureMovie.Visible = true;
                }
                // Unwrapping happens before every lookup, so all branches below see the same
                // unwrapped id.
                aId = ScanCode.Unwrap(ConnectedUser, aId);
                // An employee barcode match takes priority over every member path and ends the
                // method through CheckInEmployee.
                int? empIdByBarcode = ConnectedUser.TableAdapters.EmployeeTableAdapter.GetEmpIdByBarcode(aId);
                if (empIdByBarcode.HasValue)
                {
                    CheckInEmployee(Conversions.ToString(empIdByBarcode.Value), aIsBarcode: false);
                    return;
                }
                MemberLoader lMemberLoader = null;
                // The test only checks for a hyphen and a length of 36, the length of a hyphenated
                // GUID. An exception inside is logged and then falls through with lMemberLoader
                // still null. A 36-character id then reaches the barcode lookup at the member
                // step, because it is longer than 8.
                if (aId.Contains("-") && aId.Length == 36)
                {
                    try
                    {
                        string lQrError = "";
                        QrCode qrCode = new QrCode(ConnectedUser, aId);
                        // Only a single-use code that already has a UsedOn value is refused. A
                        // multi-use code passes however often it has been used.
                        if (qrCode.UsedOn.HasValue && qrCode.SingleUse)
                        {
                            lQrError = "QrCode already used";
                        }
                        if (lQrError.Length > 0)
                        {
                            txtValid.BackColor = Color.Red;
                            txtValid.Text = lQrError;
                            txtValid.Visible = true;
                            AddLog(lQrError);
                            return;
                        }
                        // The code is marked used before its type is checked. A code that is
                        // neither Member nor Employee is therefore consumed but leaves
                        // lMemberLoader null, and the id continues to the later lookups.
                        qrCode.SetUsed();
                        if (qrCode.QrType == QrCode.QrTypes.Member)
                        {
                            lMemberLoader = new MemberLoader(ConnectedUser, 0, qrCode.ItemId);
                        }
                        else if (qrCode.QrType == QrCode.QrTypes.Employee)
                        {
                            CheckInEmployee(Conversions.ToString(qrCode.ItemId), aIsBarcode: false);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        AddLog(ex.Message);
                    }
                }
                bool lRefreshInBackground = false;
                // Ids with these prefixes are checked by the web API, and the server's answer
                // replaces the local member check-in.
                if (aId.StartsWith("#RESERVATIONID") || aId.StartsWith("HC1:"))
                {
                    // URL-encoding keeps characters such as ':' and '+' in the scanned text from
                    // breaking the query string.
                    string lUid = HttpUtility.UrlEncode(aId);
                    string lBaseUrl = ConnectedUser.GetBaseUrlCore();
                    string lQuery = $"&uid={lUid}&checkInPointId={MyProject.Application.ClientSettings.CheckinDisplayId}&owner={ConnectedUser.CurrentClub.Id}";
                    string lUrl = lBaseUrl + "/api/CheckInApp/CheckIn?token=" + MyProject.Application.GetParameterValue("web_interface_token") + lQuery;
                    // Logs the same URL with the token masked.
                    AddDebugLog("URL: " + lBaseUrl + "/api/CheckInApp/CheckIn?token=***" + lQuery);
                    WebRequest webRequest = WebRequest.Create(lUrl);
                    Stream responseStream = webRequest.GetResponse().GetResponseStream();
                    StreamReader streamReader = new StreamReader(responseStream, Encoding.UTF8);
                    string lReturnJson = streamReader.ReadToEnd();
                    streamReader.Dispose();
                    AddDebugLog("lReturnXML: " + lReturnJson);
                    // The gate test is a plain text match, not JSON parsing. Quotes become
                    // apostrophes, spaces are removed and the text is lowercased, so "OpenGate":
                    // true matches. Because this runs before deserialization, the gate can open
                    // even if reading the fields below throws.
                    if (lReturnJson.Replace("\"", "'").Replace(" ", "").ToLower()
                        .Contains("'opengate':true"))
                    {
                        OpenGateIn(aIsEmployee: false);
                    }
                    Newtonsoft.Json.JsonSerializerSettings settings = new Newtonsoft.Json.JsonSerializerSettings
                    {
                        DefaultValueHandling = DefaultValueHandling.Ignore,
                        DateFormatString = "dd/MM/yyyy"
                    };
                    // With no target type, the JSON is read through late-bound indexing by field
                    // name. The Id, CheckInResultId and CheckInMessage fields fill mMember, and
                    // the colour is derived from the result.
                    object lJson = JsonConvert.DeserializeObject(lReturnJson, settings);
                    mMember = new Member(ConnectedUser, Conversions.ToInteger(NewLateBinding.LateIndexGet(lJson, new object[1] { "Id" }, null)));
                    mMember.mCheckinResult = (CheckInResultType)Conversions.ToInteger(NewLateBinding.LateIndexGet(lJson, new object[1] { "CheckInResultId" }, null));
                    mMember.CheckInMessage = NewLateBinding.LateIndexGet(lJson, new object[1] { "CheckInMessage" }, null).ToString();
                    mMember.mCheckInColor = Colors.GetColor(mMember.mCheckinResult);
                    // Marks the result as already decided by the server, so the local
                    // mMember.CheckIn in the else-if branch further down is skipped.
                    lRefreshInBackground = true;
                    lCheckinResult = mMember.mCheckinResult;
                }
                else
                {
                    if (lMemberLoader == null)
                    {
                        // Worked example: a typed "1234" (4 chars, aIdBarcode false) is converted
                        // to a number and loaded as member id 1234. "ABC123456" (9 chars) or any
                        // barcode scan is looked up by text instead. Short non-numeric text fails
                        // the integer conversion and lands in the generic catch.
                        lMemberLoader = ((!aIdBarcode && aId.Length <= 8) ? new MemberLoader(ConnectedUser, 0, Conversions.ToInteger(aId)) : new MemberLoader(ConnectedUser, 0, 0, aId));
                    }
                    mMember = new Member(ConnectedUser, lMemberLoader);
                    // cst_only_checkinpoints is matched as a list of whole display ids,
                    // so id 1 does not match a list that contains only "12".
                    if (mMember.Age >= 16 && Array.IndexOf(System.Text.RegularExpressions.Regex.Split(MyProject.Application.GetParameterValue("cst_only_checkinpoints"), "\\D+"), MyProject.Application.ClientDisplay.Id.ToString()) >= 0)
                    {
                        string lCstMessage = string.Format("Only CST QR CODE allowed on location {0}.", MyProject.Application.ClientDisplay.Description);
                        DialogCtrl1.SetText(lCstMessage);
                        AddLog(lCstMessage);
                        return;
                    }
                }
                // A member of another club is checked in under the current club by setting
                // CheckInOwnerId.
                if (mMember.OwnerId != ConnectedUser.CurrentClub.Id)
                {
                    mMember.CheckInOwnerId = ConnectedUser.CurrentClub.Id;
                }
                if (MyProject.Application.ClientDisplay.TakePicture)
                {
                    // Taken after the member is known and before the check-in call, so the picture
                    // is already on mMember when the check-in runs.
                    mMember.CheckInPicture = (Bitmap)GetPicture();
                }
                string lId = string.Empty;
                if (!PanelCheckIn.Visible)
                {
                    PanelReservation.Visible = false;
                    PanelCancel.Visible = false;
                    PanelMember.Visible = false;
                    PanelCheckIn.Visible = true;
                }
                AddDebugLog("2. Checkin");
                // Switches the culture to the member's language and retranslates the form before
                // any greeting or message text is set below.
                MyProject.Application.CultureId = mMember.LanguageId;
                TranlateResources(this);
                // A display tied to a room books the member into that room's next activity and
                // then checks in against it.
                if (MyProject.Application.ClientDisplay.AutoPlannerRoomId > 0)
                {
                    // Closes at most one open TouchDialog, because of the break, so a dialog left
                    // from an earlier scan does not cover the new result.
                    foreach (System.Windows.Forms.Form lForm in MyProject.Application.OpenForms)
                    {
                        if (lForm is TouchDialog)
                        {
                            lForm.Close();
                            break;
                        }
                    }
                    STCALENDARDataTable lCalendarTable = new STCALENDARDataTable();
                    // Loads the room's next activity from now. Only the first row returned is
                    // used, and no row ends the check-in with a dialog.
                    ConnectedUser.TableAdapters.CalendarTableAdapter.FillByRoomIdNextActivity(lCalendarTable, MyProject.Application.ClientDisplay.AutoPlannerRoomId, DateAndTime.Now);
                    if (((global::System.Data.DataTable)lCalendarTable).Rows.Count == 0)
                    {
                        string lNoActivityMessage = "Geen activiteiten gepland in " + MyProject.Application.ClientDisplay.Description;
                        TouchDialog touchDialog = new TouchDialog(lNoActivityMessage);
                        touchDialog.Show();
                        touchDialog.BringToFront();
                        AddLog(lNoActivityMessage);
                        return;
                    }
                    STCALENDARRow lCalendarRow = (STCALENDARRow)((global::System.Data.DataTable)lCalendarTable).Rows[0];
                    mCalendarItem = new CalendarItem(ConnectedUser, lCalendarRow);
                    AddDebugLog(mCalendarItem.Description + " - ID: " + mCalendarItem.Id + " - CalGroupId: " + mCalendarItem.CalendarGroup.Id);
                    // Fills DLPlanner1.STCALENDAR with today's items of the activity's calendar
                    // group that the member may access. If the chosen item is absent from that
                    // set, the member has no access.
                    ConnectedUser.TableAdapters.CalendarTableAdapter.FillByCalGroupDateWithAccess(DLPlanner1.STCALENDAR, mCalendarItem.CalendarGroup.Id, DateAndTime.Today, mMember.MemberId);
                    AddDebugLog("Planner1.STCALENDAR.Rows.Count = " + ((global::System.Data.DataTable)DLPlanner1.STCALENDAR).Rows.Count);
                    if (DLPlanner1.STCALENDAR.FindBycal_id(mCalendarItem.Id) == null)
                    {
                        DialogCtrl1.txtDialog.Text = "Geen toegang tot " + mCalendarItem.CalendarGroup.Description + "\r\nGelieve u te melden aan de balie.";
                        AddLog(DialogCtrl1.txtDialog.Text);
                        // Refusals in this block record an attempt through InsertCheckin before
                        // returning. The blocked-member case below only shows and logs its
                        // message.
                        mMember.InsertCheckin("Geen toegang tot " + mCalendarItem.CalendarGroup.Description, CheckInResultType.NoAccessCheckInPoint, "", MyProject.Application.ClientDisplay.Id, MyProject.Application.ClientDisplay.Description, null, "");
                        DialogCtrl1.Visible = true;
                        return;
                    }
                    if (mMember.Blocked)
                    {
                        TouchDialog touchDialog2 = new TouchDialog(mMember.BlockMessage);
                        AddLog(mMember.BlockMessage);
                        touchDialog2.Show();
                        touchDialog2.BringToFront();
                        return;
                    }
                    // When the activity's program lists allowed subscriptions, the member needs a
                    // current subscription whose sub_id is in that list.
                    if (mCalendarItem.HasProgram && mCalendarItem.Program.HasActivitySubs)
                    {
                        ConnectedUser.TableAdapters.MemberPayTableAdapter.FillByCurrentSub(DLMember1.STMEMBERPAY, DateAndTime.Today, mMember.MemberId);
                        bool lSubFound = false;
                        // The break leaves only the inner loop. The outer loop keeps running, but
                        // lSubFound cannot return to false once it is set.
                        foreach (STMEMBERPAYRow lPayRow in ((global::System.Data.DataTable)DLMember1.STMEMBERPAY).Rows)
                        {
                            foreach (STSETSUBRow lSubRow in ((global::System.Data.DataTable)mCalendarItem.Program.ActivitySubs.GetData()).Rows)
                            {
                                if (lPayRow.sub_id == lSubRow.sub_id)
                                {
                                    lSubFound = true;
                                    break;
                                }
                            }
                        }
                        if (!lSubFound)
                        {
                            string lNoCardAccess = "Geen toegang met deze kaart tot " + mCalendarItem.SetId + "\r\nGelieve u te melden aan de balie.";
                            AddLog(lNoCardAccess);
                            DialogCtrl1.SetText(lNoCardAccess);
                            mMember.InsertCheckin(lNoCardAccess, CheckInResultType.NoAccessCheckInPoint, "", MyProject.Application.ClientDisplay.Id, MyProject.Application.ClientDisplay.Description, null, "");
                            return;
                        }
                        // Narrows the member's subscriptions to those valid for this activity. If
                        // several kinds remain and checkin_sub_over_turnard_at_gate is exactly
                        // "-1", they are narrowed once more to the first turncard. If several
                        // kinds still remain, the member is sent to the desk.
                        mMember.FilterByCalendarItem(mCalendarItem);
                        if (mMember.HasDifferentKindsOfSubs && Operators.CompareString(MyProject.Application.GetParameterValue("checkin_sub_over_turnard_at_gate"), "-1", false) == 0)
                        {
                            mMember.FilterByFirstTurncard(null);
                        }
                        if (mMember.HasDifferentKindsOfSubs)
                        {
                            string lMultipleSubs = "Meerdere abonnementen mogelijk\r\nGelieve u te melden aan de balie.";
                            DialogCtrl1.SetText(lMultipleSubs);
                            AddLog(lMultipleSubs);
                            mMember.InsertCheckin(lMultipleSubs, CheckInResultType.NoAccessCheckInPoint, "", MyProject.Application.ClientDisplay.Id, MyProject.Application.ClientDisplay.Description, null, "");
                            return;
                        }
                    }
                    // A required cost that is present but not valid stops the booking and records
                    // NotAllCostsFound.
                    if (mMember.Cost1Available && !mMember.Cost1Valid)
                    {
                        TouchDialog touchDialog3 = new TouchDialog(mMember.Cost1Text);
                        AddLog(mMember.Cost1Text);
                        touchDialog3.Show();
                        touchDialog3.BringToFront();
                        mMember.InsertCheckin(mMember.Cost1Text, CheckInResultType.NotAllCostsFound, "", MyProject.Application.ClientDisplay.Id, MyProject.Application.ClientDisplay.Description, null, "");
                        return;
                    }
                    MemberReservations reservations = mMember.Reservations;
                    int calendarItemId = lCalendarRow.cal_id;
                    // Books one place on the activity's row. On OK the member is checked in
                    // against mCalendarItem. Otherwise the ReturnCode number is cast straight to
                    // CheckInResultType and recorded.
                    ReturnModel lAddResult = reservations.Add(calendarItemId, 1, LogType.ClientDisplay, "Auto-Checkin", false, null);
                    AddLog(lAddResult.Message);
                    if (lAddResult.ReturnCode == ReturnCodes.OK)
                    {
                        DialogCtrl1.SetText(lAddResult.Message);
                        lCheckinResult = mMember.CheckIn(!MyProject.Application.ClientDisplay.CheckInMember, 0, MyProject.Application.ClientDisplay, null, mCalendarItem);
                    }
                    else
                    {
                        DialogCtrl1.SetText(lAddResult.Message);
                        mMember.InsertCheckin(lAddResult.Message, (CheckInResultType)lAddResult.ReturnCode, "", MyProject.Application.ClientDisplay.Id, MyProject.Application.ClientDisplay.Description, null, "");
                        return;
                    }
                }
                else if (!lRefreshInBackground)
                {
                    // Used when the display is not tied to a room and the server has not already
                    // decided the result. The first argument is the negation of the display's
                    // CheckInMember flag.
                    lCheckinResult = mMember.CheckIn(!MyProject.Application.ClientDisplay.CheckInMember, 0, MyProject.Application.ClientDisplay, ConnectedUser.CurrentClub);
                }
                // Only Success and InGracePeriod count as valid. That controls the ticket button and
                // the auto-printing further down.
                mValid = ((lCheckinResult == CheckInResultType.Success) | (lCheckinResult == CheckInResultType.InGracePeriod));
                // Applies only when the current club's ClubMemberId is 498. That branch shows the
                // greeting and member image, and can end the method early with a reservation
                // confirmation.
                if (ConnectedUser.CurrentClub.ClubMemberId == 498)
                {
                    lblgreeting.Visible = true;
                    lblgreeting.Text = mMember.GetGreeting();
                    picDalvezo.Visible = mMember.HasImage;
                    if (mMember.HasImage)
                    {
                        picDalvezo.Image = mMember.Image;
                    }
                    if (mMember.Reservations.CountReservationsToday > 0)
                    {
                        string lConfirmation = "";
                        foreach (Reservation lReservation in mMember.Reservations)
                        {
                            // Window example: at 10:00 a reservation starting today after 9:30 and
                            // before 12:00 (both bounds exclusive) matches. When several match,
                            // the last one in the loop decides the message.
                            if (DateTime.Compare(lReservation.StartTime.Date, DateAndTime.Today) == 0 && DateTime.Compare(lReservation.StartTime, DateAndTime.Now.AddMinutes(-30.0)) > 0 && DateTime.Compare(lReservation.StartTime, DateAndTime.Now.AddMinutes(120.0)) < 0)
                            {
                                lConfirmation = $"Uw reservatie voor {lReservation.Description} om {lReservation.StartTime:H:mm} werd bevestigd.";
                            }
                        }
                        if (lConfirmation.Length > 0)
                        {
                            // This return skips the status texts, the sound, the gate handling and
                            // the broadcasts below, as well as the printing block after the
                            // finally.
                            ShowMessageDialog(lConfirmation, aTouchScreen: true, 5000);
                            SetReady();
                            return;
                        }
                    }
                }
                else
                {
                    lblgreeting.Visible = false;
                    picDalvezo.Visible = false;
                }
                // Points are shown only when the feature is on, the member has points and the
                // status box is shown. The visibility copies txtValid before the code below updates it.
                if (Operators.CompareString(MyProject.Application.GetParameterValue("enable_member_points"), "1", false) == 0 && mMember != null && mMember.Points > 0 && MyProject.Application.ClientDisplay.ShowStatus)
                {
                    LabelPoints.Visible = txtValid.Visible;
                    LabelPoints.Text = mMember.Points.ToString() + " " + mMember.Translate("lblpoints");
                }
                else
                {
                    LabelPoints.Visible = false;
                }
                try
                {
                    // A failure to select today's date in the calendar is ignored.
                    MonthReservationCalendar.SelectDate(DateAndTime.Today);
                }
                catch (Exception)
                {
                }
                btnMemberInfo.Visible = MyProject.Application.ClientDisplay.ShowMemberinfo;
                btnMyReservations.Visible = MyProject.Application.ClientDisplay.ShowReservation;
                btnBook.Visible = MyProject.Application.ClientDisplay.ShowReservation;
                // The ready button shows when either the member info or the reservation buttons
                // show.
                btnReady.Visible = MyProject.Application.ClientDisplay.ShowMemberinfo | MyProject.Application.ClientDisplay.ShowReservation;
                btnClose.Visible = false;
                btnClose2.Visible = false;
                int lScreenWidth = global::System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
                // On a primary screen 1024 pixels wide or narrower, btnReady2 moves to the left
                // edge.
                if (lScreenWidth <= 1024)
                {
                    btnReady2.Left = 20;
                }
                PanelCheckIn.BackColor = Color.Transparent;
                btnMemberInfo.BringToFront();
                btnMyReservations.BringToFront();
                btnBook.BringToFront();
                btnReady.BringToFront();
                // Falls back to FullName when Firstname is empty. The name fills placeholder {0}
                // of the display's MessageText, and the member id fills {1}.
                string lName = mMember.Firstname;
                if (lName.Length == 0)
                {
                    lName = mMember.FullName;
                }
                txtWelcome.Text = mMember.GetGreeting();
                AddLog("txtWelcome.Text: " + txtWelcome.Text);
                txtValid.Visible = MyProject.Application.ClientDisplay.ShowStatus;
                txtValid2.Visible = false;
                txtValid.Text = mMember.CheckInMessage;
                txtValid.BackColor = mMember.CheckInColor;
                LabelPoints.BackColor = txtValid.BackColor;
                // Right-aligns the points label with txtValid's right edge. The checked arithmetic
                // throws OverflowException rather than wrapping.
                LabelPoints.Left = checked(txtValid.Left + txtValid.Width - LabelPoints.Width);
                if (MyProject.Application.ClientDisplay.ShowBalloonMessages)
                {
                    ShowMessageDialog(mMember.FullName + "\r\n" + mMember.CheckInMessage);
                }
                if (MyProject.Application.ClientDisplay.ShowStatusOthers && mMember.Cost1Available)
                {
                    txtValid2.Visible = true;
                    txtValid2.Text = mMember.Cost1Text;
                    // Colours: valid and not in grace gives green, in grace gives orange whether
                    // valid or not, anything else gives red.
                    if (mMember.Cost1Valid && !mMember.Cost1InGrace)
                    {
                        txtValid2.BackColor = Color.LightGreen;
                    }
                    else if (mMember.Cost1InGrace)
                    {
                        txtValid2.BackColor = Color.Orange;
                    }
                    else
                    {
                        txtValid2.BackColor = Color.Red;
                    }
                }
                else
                {
                    txtValid2.Text = string.Empty;
                    txtValid2.BackColor = Color.Transparent;
                }
                // A MessageText with a placeholder above {1} or malformed braces throws
                // FormatException, which goes to the generic catch.
                txtMessageToAll.Text = string.Format(MyProject.Application.ClientDisplay.MessageText, lName, mMember.MemberId.ToString());
                try
                {
                    // When the member picture is shown, the live camera view is hidden so the
                    // photo replaces it.
                    if (MyProject.Application.ClientDisplay.ShowPicture && mMember.HasImage)
                    {
                        PictureMovie.Visible = false;
                        MemberPicture.Image = mMember.Image;
                    }
                    else
                    {
                        MemberPicture.Image = null;
                    }
                }
                catch (Exception lException)
                {
                    MemberPicture.Visible = false;
                    AddLogError("CheckIn: Set MemberPicture error");
                    AddLogError(lException.Message);
                }
                // The ticket button needs the display setting, plus either a valid result or a
                // display that does not check in members. It stays visible but disabled for a
                // blocked member.
                btnTicket.Visible = MyProject.Application.ClientDisplay.ShowPrintTicketButton & (mValid || !MyProject.Application.ClientDisplay.CheckInMember);
                btnTicket.Enabled = !mMember.Blocked;
                AddLog("CheckInMessage: " + mMember.CheckInMessage);
                // Picks the sound and decides whether the gate opens. Refusals play the NOK sound.
                // HasRemainderLeft opens the gate only when checkin_open_gate_with_remainder is "1".
                // NotAllCostsFound plays NOK but can still open the gate.
                switch (lCheckinResult)
                {
                    case CheckInResultType.NoAccessCheckInPoint:
                    case CheckInResultType.Suspended:
                        lId = mSoundNok;
                        break;
                    case CheckInResultType.NotCheckedIn:
                    case CheckInResultType.HasNegativeCredit:
                    case CheckInResultType.Blocked:
                        lId = mSoundNok;
                        break;
                    case CheckInResultType.HasRemainderLeft:
                        if (Operators.CompareString(MyProject.Application.GetParameterValue("checkin_open_gate_with_remainder"), "1", false) == 0)
                        {
                            lId = mSoundOk;
                            if (mMember.OpenGate)
                            {
                                if (aAlternative > 0)
                                {
                                    OpenGateAlternative(aAlternative);
                                }
                                else
                                {
                                    OpenGateIn(aIsEmployee: false);
                                }
                            }
                        }
                        else
                        {
                            lId = mSoundNok;
                        }
                        break;
                    case CheckInResultType.NotAllCostsFound:
                        lId = mSoundNok;
                        if (mMember.OpenGate)
                        {
                            if (aAlternative > 0)
                            {
                                OpenGateAlternative(aAlternative);
                            }
                            else
                            {
                                OpenGateIn(aIsEmployee: false);
                            }
                        }
                        break;
                    default:
                        // For any other result, IsAccepted decides. An accepted result opens the
                        // gate if mMember.OpenGate allows it and starts with the OK sound.
                        if (!lCheckinResult.IsAccepted())
                        {
                            lId = mSoundNok;
                            break;
                        }
                        if (mMember.OpenGate)
                        {
                            if (aAlternative > 0)
                            {
                                OpenGateAlternative(aAlternative);
                            }
                            else
                            {
                                OpenGateIn(aIsEmployee: false);
                            }
                        }
                        lId = mSoundOk;
                        // Negative credit changes the sound only when the credit sound file
                        // exists. A birthday then overrides both the OK and the credit sound.
                        if (mMember.Credit < 0m && File.Exists(mSoundCredit))
                        {
                            lId = mSoundCredit;
                        }
                        if (mMember.IsBirthDay)
                        {
                            lId = mSoundBirthday;
                        }
                        break;
                }
                // Angle brackets are stripped from the name and message so they cannot break the
                // element structure. SequenceNo is fixed at 0 here, while the JSON signal below
                // carries LastCheckInSequenceNoToday.
                string lMessage = "<CHECKIN><MemberId>" + mMember.MemberId + "</MemberId><FullName>" + mMember.FullName.Replace(">", "").Replace("<", "") + "</FullName><CheckInResult>" + mMember.CheckInMessage.Replace(">", "").Replace("<", "") + "</CheckInResult><CheckInResultId>" + Conversions.ToString((int)lCheckinResult) + "</CheckInResultId><SequenceNo>0</SequenceNo><DisplayId>" + MyProject.Application.ClientDisplay.Id + "</DisplayId></CHECKIN>";
                SendMessage(lMessage, 11001);
                // The JSON payload for SignalCheckin carries the colour both as an ARGB integer
                // and as an HTML colour string.
                CheckInResult lSignalResult = new CheckInResult
                {
                    Id = mMember.MemberId,
                    Name = mMember.Firstname,
                    FullName = mMember.FullNameANSI,
                    OpenGate = mMember.OpenGate,
                    CheckInMessage = mMember.CheckInMessage,
                    CheckInColor = mMember.CheckInColor.ToArgb(),
                    CheckInColorHex = ColorTranslator.ToHtml(mMember.CheckInColor),
                    ErrorMessage = lCheckinResult.ToString(),
                    Type = "MEMBER",
                    SequenceNo = mMember.LastCheckInSequenceNoToday,
                    CheckInResultId = (int)lCheckinResult,
                    WelcomeText = mMember.GetGreeting(),
                    ImageHash = mMember.ImageHash,
                    CheckInPointId = MyProject.Application.ClientDisplay.Id,
                    ClubName = ConnectedUser.CurrentClub.Description
                };
                string aMessage = JsonConvert.SerializeObject(lSignalResult);
                SignalCheckin(aMessage);
                try
                {
                    if (Operators.CompareString(lId, string.Empty, false) != 0)
                    {
                        // On a display that does not check in members, the fixed checkin_okay.wav
                        // plays in place of the chosen sound. Sound errors are logged and do not
                        // stop the check-in.
                        if (MyProject.Application.ClientDisplay.CheckInMember)
                        {
                            PlayWavResource(lId);
                        }
                        else
                        {
                            PlayWavResource(ClientFolders.Content("sounds", "checkin_okay.wav"));
                        }
                    }
                }
                catch (Exception lException2)
                {
                    AddLogError(lException2.Message);
                }
                PictureBoxFingerPrint.Visible = false;
                if (mMember.Blocked)
                {
                    // The block message stays for 2500 ms, even though the gate and sound steps
                    // above have already run.
                    ShowMessageDialog(mMember.BlockMessage, aTouchScreen: true, 2500);
                }
                string lExtraInfo = string.Empty;
                // Lists the member's open bar items when checkin_show_baritems is "1". Each line
                // is the creation time followed by the item name, prefixed with "Nx" when the
                // quantity is above 1, for example "3x" for three.
                if (Operators.CompareString(MyProject.Application.GetParameterValue("checkin_show_baritems"), "1", false) == 0 && mMember.TableItems.Rows.Count > 0)
                {
                    lExtraInfo = lExtraInfo + "\r\n" + mMember.Translate("msgPosTableItemsFound");
                    AddLog(lExtraInfo);
                    foreach (STPOSTABLEITEMRow lItem in mMember.TableItems)
                    {
                        if (lItem.quantity > 1)
                        {
                            lExtraInfo = lExtraInfo + "\r\n" + lItem.created_on.ToString("d-MM-yyyy H:mm") + " " + lItem.quantity + "x" + lItem.item_name;
                        }
                        else
                        {
                            lExtraInfo = lExtraInfo + "\r\n" + lItem.created_on.ToString("d-MM-yyyy H:mm") + " " + lItem.item_name;
                        }
                    }
                }
                if (Operators.CompareString(MyProject.Application.GetParameterValue("checkin_show_reservations"), "1", false) == 0 && mMember.get_CountPendingReservations(0) > 0)
                {
                    string lReservationText = mMember.Translate("lblReservationsForAll", mMember.Firstname) + ":";
                    int lFoundReservation = 0;
                    foreach (Reservation res in mMember.Reservations)
                    {
                        // Only reservations dated today that start now or later are listed.
                        // lFoundReservation serves as a flag so the header is added only when at
                        // least one line follows it.
                        if (DateTime.Compare(res.StartTime, DateAndTime.Now) >= 0 && DateTime.Compare(res.StartTime.Date, DateAndTime.Today) == 0)
                        {
                            lReservationText = lReservationText + "\r\n" + res.StartTime.ToString("H:mm") + " " + res.Description;
                            lFoundReservation = 1;
                        }
                    }
                    if (lFoundReservation > 0)
                    {
                        lExtraInfo = lExtraInfo + "\r\n" + lReservationText;
                    }
                }
                // Bar items and reservations are joined into one dialog shown for 2500 ms.
                if (lExtraInfo.Length > 0)
                {
                    AddLog(lExtraInfo);
                    ShowMessageDialog(lExtraInfo, aTouchScreen: true, 2500);
                }
            }
            catch (BLException ex)
            {
                // A business-layer error is treated as the id not being found. The text shown
                // depends on aIdBarcode. It is signalled only when checkin_signal_checkin is "1".
                AddLogError("CheckIn BLException: " + ex.ErrorCode.ToString());
                SetReady();
                txtValid.BackColor = Color.Red;
                if (aIdBarcode)
                {
                    txtValid.Text = MyProject.Application.Translate("msgBarcodeNotFound", aId);
                }
                else
                {
                    txtValid.Text = MyProject.Application.Translate("msgMemberNotFound", aId);
                }
                if (MyProject.Application.ClientDisplay.ShowBalloonMessages)
                {
                    ShowMessageDialog(txtValid.Text, aTouchScreen: true, 2500);
                }
                if (Operators.CompareString(MyProject.Application.GetParameterValue("checkin_signal_checkin"), "1", false) == 0)
                {
                    SignalCheckin(txtValid.Text);
                }
                AddLog(txtValid.Text);
                txtValid.Visible = true;
                txtValid2.Visible = false;
            }
            catch (Exception ex)
            {
                // Any other error shows a fixed red message. Because it is caught, execution still
                // continues to the printing block.
                AddLogError("CheckIn Exception: " + ex.Message);
                SetReady();
                txtValid.BackColor = Color.Red;
                txtValid.Text = "An error ocurred";
                if (MyProject.Application.ClientDisplay.ShowBalloonMessages)
                {
                    ShowMessageDialog(txtValid.Text, aTouchScreen: true, 2500);
                }
                txtValid.Visible = true;
                txtValid2.Visible = false;
            }
            finally
            {
                if (mTimer > 0)
                {
                    // Restarts the idle timer in milliseconds, for example mTimer 10 gives an
                    // interval of 10000.
                    Timer1.Interval = checked(mTimer * 1000);
                    Timer1.Start();
                }
                PanelCheckIn.ResumeLayout();
                // Resets the fingerprint state and clears and focuses the input box, so the next
                // scan starts empty.
                mFingerPrintsOneMember = -1;
                MaskId.Text = string.Empty;
                MaskId.Focus();
            }
            try
            {
                // Reached after normal completion or a caught error, but not after a return. A
                // null or blocked mMember skips booking and printing.
                if (mMember != null && !mMember.Blocked)
                {
                    if (ConnectedUser.CurrentClub.ClubMemberId == 498)
                    {
                        // For club 498 the booking screen opens automatically after the check-in.
                        btnBook.PerformClick();
                    }
                    if (mValid || !MyProject.Application.ClientDisplay.CheckInMember)
                    {
                        // Auto-printing needs the display setting, at least one reservation due
                        // for printing and at least one installed printer.
                        if (MyProject.Application.ClientDisplay.AutoPrintTicketCheckIn && mMember.Reservations.CountReservationsNowShouldPrint > 0 && System.Drawing.Printing.PrinterSettings.InstalledPrinters.Count > 0)
                        {
                            AddLog("CountReservationsNowShouldPrint > 0");
                            // A non-numeric checkin_reservation_minutes throws here and is
                            // reported by ShowAndSendError.
                            int lMinutes = Conversions.ToInteger(MyProject.Application.GetParameterValue("checkin_reservation_minutes"));
                            if (mPrintMultipleTickets)
                            {
                                foreach (Reservation reservation in mMember.Reservations)
                                {
                                    // Example with lMinutes 15 at 10:00: a reservation today
                                    // starting 10:10 qualifies and one at 10:20 does not. A
                                    // reservation from 9:00 to 11:00 also qualifies, because it
                                    // has not yet ended.
                                    if (reservation.CalendarItem.CalendarGroup.PrintTicket && DateTime.Compare(reservation.StartTime.Date, DateAndTime.Today) == 0 && DateTime.Compare(reservation.StartTime, DateAndTime.Now.AddMinutes(lMinutes)) <= 0 && DateTime.Compare(reservation.EndDate, DateAndTime.Now) > 0)
                                    {
                                        // These fields are overwritten for each qualifying
                                        // reservation, so after the loop they hold the last one's
                                        // values.
                                        mNbrOfReservations = reservation.Quantity;
                                        mCalendarItem = reservation.CalendarItem;
                                        // TicketPrinted keeps a reservation from printing twice.
                                        // PrintTicket is called after printing to record it.
                                        if (!reservation.TicketPrinted)
                                        {
                                            AddLog("printReservation.Print()");
                                            printReservation.Print();
                                            reservation.PrintTicket();
                                        }
                                    }
                                }
                            }
                            else
                            {
                                AddLog("PrintCurrentReservations.Print()");
                                PrintCurrentReservations.Print();
                            }
                        }
                    }
                }
                AddLog("Checkin End");
            }
            catch (Exception ex)
            {
                // Printing errors go to ShowAndSendError, after the check-in result is already on
                // screen.
                ShowAndSendError(ex);
            }
        }
    }
}
