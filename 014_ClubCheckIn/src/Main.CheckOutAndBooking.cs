/*
 * Handles the kiosk form's member and employee check-out, employee check-in, the reset to the idle
 * screen, and the touchscreen member-info and booking panels. Each scan handler first tests the
 * SQL connection and resolves the person from the typed id or barcode. It then opens a gate and
 * records the visit, turns txtValid red on any error, and ends by clearing and focusing MaskId.
 * The handlers share mMember, mEmployee and Timer1, whose tick calls SetReady to return to the
 * idle screen. Booking runs from btnBook_Click, which fills the group buttons and picks
 * mCalGroupId, into SetReservations, which pages activities over eight buttons using mCntActStart
 * and mCntActMax.
 */
using ClubCheckIn.My;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using ComponentFactory.Krypton.Toolkit;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace ClubCheckIn
{
    public partial class Main : global::System.Windows.Forms.Form
    {
        /// <summary>
        /// Resolves the member, opens the exit gate and records the check-out on the member. When
        /// the connection test fails it returns before the try block, so MaskId is neither cleared
        /// nor focused on that path.
        /// </summary>
        public void CheckOut(string aId, bool aIdBarcode = false)
        {
            if (!TestConnection.TestSqlConnection(false, true))
                return;
            AddLog("CheckOut <" + aId + ">");
            try
            {
                // The non-short-circuit OR treats any id longer than eight characters as a barcode
                // even when aIdBarcode is false. For example, "123456789" (nine characters) is
                // looked up as a barcode, while "12345678" is looked up as an id.
                if (aIdBarcode | aId.Length > 8)
                    mMember = new Member(ConnectedUser, aId, IdType.Barcode);
                else
                {
                    mMember = new Member(ConnectedUser, aId, IdType.Id);
                }

                // A member owned by another club gets the current club recorded as CheckInOwnerId
                // before the check-out is stored.
                if (mMember.OwnerId != ConnectedUser.CurrentClub.Id)
                    mMember.CheckInOwnerId = ConnectedUser.CurrentClub.Id;
                // The gate opens before mMember.CheckOut runs. A lookup failure in the Member
                // constructor throws before this point, so the gate stays shut in that case.
                OpenGateOut();
                mMember.CheckOut();
            }
            catch (Exception ex)
            {
                {
                    AddLogError("CheckOut: " + ex.Message);
                    SetReady();
                    txtValid.BackColor = Color.Red;
                    // The message is chosen by the flag alone, so a long id that was looked up as
                    // a barcode without the flag still reports msgMemberNotFound.
                    if (aIdBarcode)
                        txtValid.Text = MyProject.Application.Translate("msgBarcodeNotFound", aId);
                    else
                    {
                        txtValid.Text = MyProject.Application.Translate("msgMemberNotFound", aId);
                    }

                    AddLog(txtValid.Text);
                    txtValid.Visible = true;
                    txtValid2.Visible = false;
                }
            }
            finally
            {
                // Runs on success and on failure, so the input box is always emptied and ready for
                // the next scan once the try block has been entered.
                MaskId.Clear();
                MaskId.Focus();
            }

            AddLog("CheckOut End");
        }

        /// <summary>
        /// Checks an employee in by barcode or numeric id, optionally records the visit, opens a
        /// gate and shows the employee layout of the check-in panel. The connection test sits
        /// inside the try block, so even its early return reaches the finally block. That block
        /// restarts the timer, resumes layout and clears MaskId.
        /// </summary>
        public void CheckInEmployee(string aId, bool aIsBarcode = false, int aAlternative = 0)
        {
            try
            {
                AddLog("CheckInEmployee <" + aId + ">");
                if (!TestConnection.TestSqlConnection(true, false))
                    return;
                PanelCheckIn.SuspendLayout();
                // The idle timer is stopped so its tick, which calls SetReady, cannot reset the
                // screen while the employee is shown. The finally block restarts it with mTimer
                // seconds, for example mTimer = 15 gives an interval of 15000 ms.
                if (mTimer > 0)
                {
                    Timer1.Stop();
                    StopBanner();
                }

                // Brings this process's window to the front. Any failure to activate it is ignored
                // so the check-in continues.
                try
                {
                    Process currentProcess = Process.GetCurrentProcess();
                    if (currentProcess.Id > 0)
                        Interaction.AppActivate(currentProcess.Id);
                }
                catch (Exception ex)
                {
                }

                // Switches back to the check-in panel if the reservation, cancel or member panel
                // was left open.
                if (!PanelCheckIn.Visible)
                {
                    PanelReservation.Visible = false;
                    PanelCancel.Visible = false;
                    PanelMember.Visible = false;
                    PanelCheckIn.Visible = true;
                }

                PanelCheckIn.BackColor = Color.Transparent;
                if (aIsBarcode)
                    mEmployee = ConnectedUser.Employees.FindByBarcode(aId);
                else
                {
                    // The id is parsed as a long and then narrowed with a checked cast. A value
                    // such as "3000000000" throws OverflowException, which the catch below reports
                    // as msgEmployeeNotFound.
                    var id = Conversions.ToLong(aId);
                    mEmployee = ConnectedUser.Employees.FindById(checked((int)id));
                }

                string greetingMessage = mEmployee.GetGreeting();
                bool openGate = true;
                // The visit is only recorded when the client display is configured to check
                // members in. Otherwise the gate opens unconditionally and the employee's own
                // greeting is shown.
                if (MyProject.Application.ClientDisplay.CheckInMember)
                {
                    {
                        var withBlock1 = mEmployee.CheckIn(MyProject.Application.ClientDisplay.Description, MyProject.Application.ClientDisplay.Id, ConnectedUser.CurrentClub.Id);
                        // A result of -1 clears the cached employee list, resets the screen and
                        // shows not-found. The return still passes through the finally block.
                        if ((int)withBlock1.CheckInResult == -1)
                        {
                            ConnectedUser.Employees = null;
                            SetReady();
                            txtValid.BackColor = Color.Red;
                            txtValid.Text = MyProject.Application.Translate("msgEmployeeNotFound");
                            AddLog(txtValid.Text);
                            return;
                        }

                        // The recorded check-in decides whether the gate opens and replaces the
                        // default greeting with its own message.
                        openGate = withBlock1.OpenGate;
                        greetingMessage = withBlock1.Message;
                    }
                }

                if (openGate)
                {
                    // A positive aAlternative selects an alternative gate; zero or a negative
                    // value uses the normal entry gate.
                    if (aAlternative > 0)
                        OpenGateAlternative(aAlternative);
                    else
                    {
                        OpenGateIn(true);
                    }
                }

                {
                    var withBlock2 = mEmployee;
                    // Hides the member-only buttons (info, reservations, booking) and shows the
                    // employee check-in and check-out buttons along with the close and ready
                    // buttons.
                    btnMemberInfo.Visible = false;
                    btnMyReservations.Visible = false;
                    btnBook.Visible = false;
                    btnReady.Visible = true;
                    btnClose.Visible = true;
                    btnClose2.Visible = true;
                    btnInfo.Visible = true;
                    btnEmpCheckIn.Visible = true;
                    btnEmpCheckOut.Visible = true;
                    btnReady.BringToFront();
                    btnInfo.BringToFront();
                    btnClose.BringToFront();
                    btnClose2.BringToFront();
                    txtWelcome.Text = greetingMessage;
                    txtValid.Visible = false;
                    txtValid2.Visible = false;
                    LabelPoints.Visible = false;
                    MemberPicture.Image = withBlock2.Image;
                    // The photo is shown only when the employee has an image, and in that case the
                    // camera preview is hidden so the two do not overlap.
                    MemberPicture.Visible = withBlock2.Image != null;
                    if (withBlock2.Image != null)
                        PictureMovie.Visible = false;
                    PlayWavResource(ClientFolders.Content("sounds", "Employee.wav"));
                    PictureBoxFingerPrint.Visible = false;
                    if (MyProject.Application.ClientDisplay.ShowBalloonMessages)
                        ShowMessageDialog(greetingMessage);
                }
            }
            catch (Exception ex)
            {
                {
                    // The full text goes to the local log, but only the first 255 characters are
                    // stored by InsertLoggingError. For example, a 300-character message is cut to
                    // 255.
                    string errorText = "CheckInEmployee: <" + aId + "> " + ex.Message;
                    AddLog(errorText);
                    if (errorText.Length > 255)
                        errorText = errorText.Substring(0, 255);
                    MyProject.Application.InsertLoggingError(errorText);
                    SetReady();
                    txtValid.BackColor = Color.Red;
                    txtValid.Text = MyProject.Application.Translate("msgEmployeeNotFound");
                    AddLog(txtValid.Text);
                }
            }
            finally
            {
                if (mTimer > 0)
                {
                    Timer1.Interval = mTimer * 1000;
                    Timer1.Start();
                }

                PanelCheckIn.ResumeLayout();
                // Clears the fingerprint state the same way SetReady does, so a later fingerprint
                // scan does not carry over to the next person.
                mFingerPrintsOneMember = -1;
                MaskId.Clear();
                MaskId.Focus();
            }

            AddLog("CheckInEmployee End");
        }

        /// <summary>
        /// Checks an employee out. A barcode is resolved through the cached employee list, while a
        /// numeric id builds a new Employee from the database. The exit gate opens before the
        /// check-out is recorded, so a failed lookup keeps it shut.
        /// </summary>
        public void CheckOutEmployee(string aId, bool aIsBarcode = false)
        {
            try
            {
                AddLog("CheckOutEmployee  <" + aId + ">");
                if (!TestConnection.TestSqlConnection(false, false))
                    return;
                if (aIsBarcode)
                    mEmployee = ConnectedUser.Employees.FindByBarcode(aId);
                else
                {
                    // Conversions.ToInteger throws on non-numeric or out-of-range text, which
                    // lands in the catch and shows msgEmployeeNotFound.
                    int pId = Conversions.ToInteger(aId);
                    mEmployee = new Employee(ConnectedUser, pId);
                }

                OpenGateOut();
                mEmployee.CheckOut();
            }
            catch (Exception ex)
            {
                {
                    // The short message goes to the error log and the id-tagged text to the normal
                    // log. Only the id-tagged text, cut to 255 characters, is stored in the
                    // database.
                    AddLogError("CheckOutEmployee: " + ex.Message);
                    string errorText = "CheckOutEmployee: <" + aId + "> " + ex.Message;
                    AddLog(errorText);
                    if (errorText.Length > 255)
                        errorText = errorText.Substring(0, 255);
                    MyProject.Application.InsertLoggingError(errorText);
                    SetReady();
                    txtValid.BackColor = Color.Red;
                    txtValid.Text = MyProject.Application.Translate("msgEmployeeNotFound");
                }
            }
            finally
            {
                MaskId.Clear();
                MaskId.Focus();
            }

            AddLog("CheckOutEmployee End");
        }

        /// <summary>
        /// Fires after the idle interval, or after 60 seconds while the booking or member panel is
        /// open. It returns the kiosk to the idle screen and then runs CheckAddNewPrints.
        /// </summary>
        private void Timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                SetReady();
                CheckAddNewPrints();
            }
            catch (Exception ex)
            {
                ShowAndSendError(ex);
            }
        }

        /// <summary>
        /// Sends one error to three places: the debug log, the database log with the stack trace
        /// under the "ClubCheckIn" tag, and an on-screen dialog.
        /// </summary>
        private void ShowAndSendError(Exception ex)
        {
            AddDebugLog(ex.Message);
            ConnectedUser.InsertLoggingError(ex.Message + "\r\n" + ex.StackTrace, "ClubCheckIn");
            ShowMessageDialog(ex.Message);
        }

        private void HideCursor()
        {
            // The flag is true only when exactly one screen is attached. With the
            // non-short-circuit AND it is combined with Visible, and only then is HideTaskbar
            // checked.
            bool dualDisplay = Screen.AllScreens.Length == 1;
            if (dualDisplay & Visible
                && MyProject.Application.ClientDisplay.HideTaskbar)
                Cursor.Position = new Point(Width, Height);
        }

        /// <summary>
        /// Resets the kiosk to its idle state. It clears the current member and employee, the
        /// fingerprint state and the reservation paging start. It hides every result control and
        /// panel except the check-in panel, and restarts either the room planner text or the banner
        /// plus the idle timer. It is called after errors and by every timer tick.
        /// </summary>
        private void SetReady()
        {
            PanelCheckIn.SuspendLayout();
            Timer1.Stop();
            HideCursor();
            // Restores the connected user's culture and re-translates all of the form's texts with
            // it.
            MyProject.Application.CultureId = ConnectedUser.CultureId;
            TranlateResources(this);
            // Paging of the reservation list restarts at the first activity the next time
            // SetReservations runs.
            mCntActStart = 1;
            mFingerPrintsOneMember = -1;
            mMember = null;
            mEmployee = null;
            SetClock();
            txtMessageToAll.Text = string.Empty;
            LabelPoints.Visible = false;
            btnMemberInfo.Visible = false;
            btnMyReservations.Visible = false;
            btnBook.Visible = false;
            btnReady.Visible = false;
            btnClose.Visible = false;
            btnClose2.Visible = false;
            btnTicket.Visible = false;
            btnEmpCheckIn.Visible = false;
            btnEmpCheckOut.Visible = false;
            PictureBoxFingerPrint.Visible = false;
            btnInfo.Visible = false;
            DialogCtrl1.Visible = false;
            txtValid.Visible = false;
            txtValid2.Visible = false;
            LabelPoints.Visible = false;
            txtValid.Text = string.Empty;
            txtValid.BackColor = Color.White;
            MemberPicture.Visible = false;
            MemberPicture.Image = null;
            PanelReservation.Visible = false;
            PanelCancel.Visible = false;
            PanelMember.Visible = false;
            btnConfirm.Visible = false;
            PanelCheckIn.Visible = true;
            PanelCheckIn.BackColor = Color.Transparent;
            mMaterialId = 0;
            mMuscleId = 0;
            mMaterialId = 0;
            PanelCheckIn.ResumeLayout();
            if (MyProject.Application.ClientDisplay.TakePicture)
                PictureMovie.Visible = true;
            // A configured auto-planner room shows its planner text instead of the rotating
            // banner.
            if (MyProject.Application.ClientDisplay.AutoPlannerRoomId > 0)
                SetAutoRoomPlannerText();
            else
            {
                StartBanner();
            }

            // A zero or negative mTimer leaves the timer stopped, so the screen stays as it is
            // until the next scan.
            if (mTimer > 0)
            {
                Timer1.Interval = mTimer * 1000;
                Timer1.Start();
            }

            // Forgetting the last scanned value lets the same card be scanned again right after
            // the reset.
            lLastScanned = string.Empty;
            MaskId.Focus();
        }

        /// <summary>
        /// Opens the booking panel for the current member, or shows a warning when reservations are
        /// blocked. With no member loaded, or no connection, it does nothing.
        /// </summary>
        private void btnBook_Click(object sender, EventArgs e)
        {
            if (mMember is null)
                return;
            if (!TestConnection.TestSqlConnection(false, false))
                return;
            Timer1.Stop();
            if (mMember.IsReservationBlocked)
            {
                // The warning includes the block's end date in long date format. After the dialog
                // closes, the timer is restarted and focus goes back to MaskId.
                using (var dialog = new TouchDialog(MyProject.Application.Translate("msgWarningReservationsBlocked", mMember.ReservationsBlockedEndDate.Value.ToLongDateString())))
                    dialog.ShowDialog();
                Timer1.Start();
                MaskId.Focus();
            }
            else
            {
                // All eight calendar group buttons are hidden first, so slots not filled below
                // stay hidden.
                int n = 1;
                do
                {
                    PanelReservation.Controls["CalendarGroupButton" + n].Visible = false;
                    n = n + 1;
                }
                while (n <= 8);
                int i = 1;
                mCalGroupId = 0;
                // With the parameter set to "1", every calendar group of the connected user is
                // offered; otherwise the groups are loaded for the current member.
                if (MyProject.Application.GetParameterValue("calendargroups_always_visible") == "1")
                    mCalGroups = ConnectedUser.CalendarGroups;
                else
                {
                    mCalGroups = new CalendarGroups(ConnectedUser, mMember, -1, -1);
                }

                bool setFocus = true;
                foreach (CalendarGroup Group in mCalGroups.CalendarGroupList)
                {
                    // A group is shown only if it is visible on the touchscreen, has a positive
                    // id, and belongs to the current club, unless multi_club_touchscreen is "1".
                    // The non-short-circuit operators evaluate every part.
                    if (Group.VisibleTouchscreen & Group.Id > 0 & (Group.OwnerId == ConnectedUser.CurrentClub.Id || MyProject.Application.GetParameterValue("multi_club_touchscreen") == "1"))
                    {
                        PanelReservation.Controls["CalendarGroupButton" + i].Visible = true;
                        PanelReservation.Controls["CalendarGroupButton" + i].Tag = Group.Id;
                        if (PanelReservation.Controls["CalendarGroupButton" + i] is KryptonButton)
                        {
                            // A KryptonButton slot is cast to CalendarGroupButton so its image and
                            // text can be set; other control types get only their Text set below.
                            var ctrl = (CalendarGroupButton)Conversions.ToGenericParameter<KryptonButton>(PanelReservation.Controls["CalendarGroupButton" + i]);
                            if (Group.Image == null)
                                ctrl.mImage = null;
                            else
                            {
                                ctrl.mImage = (Bitmap)Group.Image;
                            }

                            ctrl.Values.Text = Group.Description;
                            if (setFocus)
                            {
                                setFocus = false;
                                ctrl.Focus();
                            }
                        }
                        else
                        {
                            PanelReservation.Controls["CalendarGroupButton" + i].Text = Group.Description;
                        }

                        // The first group shown becomes the selected group whose activities
                        // SetReservations loads.
                        if (mCalGroupId == 0)
                            mCalGroupId = Group.Id;

                        i = i + 1;
                        // Only eight slots exist, so with ten eligible groups the first eight are
                        // shown and the rest are skipped.
                        if (i > 8)
                            break;
                    }
                }

                // When the club's ClubMemberId is 498, the activity list is not built here; its
                // eight buttons and the paging arrows are hidden instead.
                if (ConnectedUser.CurrentClub.ClubMemberId != 498)
                    SetReservations();
                else
                {
                    int n1 = 1;
                    do
                    {
                        PanelReservation.Controls["btn" + n1].Visible = false;
                        n1 = n1 + 1;
                    }
                    while (n1 <= 8);
                    btnUpAct.Visible = false;
                    btnDownAct.Visible = false;
                }

                PanelCheckIn.Visible = false;
                PanelReservation.Visible = true;
                // While the booking panel is open the idle timer runs for 60 seconds before its
                // tick returns to the idle screen.
                Timer1.Interval = 1000 * 60;
                Timer1.Start();
                int width = Screen.PrimaryScreen.Bounds.Width;
                btnReady2.Top = PanelReservation.Height - btnReady2.Height - 20;
                // On screens 1024 pixels wide or less the ready button sits at the left. Otherwise
                // it is right-aligned with a 20-pixel margin, for example Left = 1280 - 200 - 20 =
                // 1060 for a 200-pixel button on a 1280-pixel form.
                if (width <= 1024)
                    btnReady2.Left = 20;
                else
                {
                    btnReady2.Left = Width - btnReady2.Width - 20;
                }

                btnReady2.BringToFront();
            }
        }

        /// <summary>
        /// Fills the member panel with the current member's details and shows it with a 60-second
        /// idle timeout.
        /// </summary>
        private void btnMemberInfo_Click(object sender, EventArgs e)
        {
            if (!TestConnection.TestSqlConnection(false, false))
                return;
            Timer1.Stop();
            if (mMember is null)
                return;
            MemberId.Text = Conversions.ToString(mMember.MemberId);
            MemberName.Text = mMember.FullName;
            memberBirthday.Text = mMember.BirthDate.ToLongDateString();
            MemberPhoneNbr.Text = mMember.TelephoneNumber;
            Membermobile.Text = mMember.MobileNumber;
            MemberEmail.Text = mMember.EmailAddress;
            // The last visit uses a fixed day-month-year format with a 24-hour time, independent
            // of the kiosk culture.
            MemberLastVisit.Text = mMember.LastVisit.ToString("dd-MM-yyyy H:mm");
            MemberPicture.Image = mMember.Image;
            MemberCreatedOn.Text = mMember.CreatedOn.ToLongDateString();
            memberPoints.Text = mMember.Points.ToString();
            memberAddress.Text = mMember.FullAddress;
            // Credit is rounded to two decimals before the euro sign is appended, for example
            // 12.3456 becomes "12.35 €".
            memberCredit.Text = Math.Round(mMember.Credit, 2) + " €";
            memberSub.Text = mMember.CurrentSub;
            txtStatus.Text = mMember.CheckInMultiMessageLine;
            PanelCheckIn.Visible = false;
            PanelReservation.Visible = false;
            PanelMember.Visible = true;
            PanelCancel.Visible = false;
            btnready4.Top = PanelMember.Height - btnready4.Height - 20;
            btnready4.Left = Width - btnready4.Width - 20;
            btnready4.BringToFront();
            Timer1.Interval = 1000 * 60;
            Timer1.Start();
        }

        /// <summary>
        /// Returns from the member panel to the check-in panel without clearing the member, so the
        /// member's buttons remain usable until the timer resets the screen.
        /// </summary>
        private void btnReadyMember_Click(object sender, EventArgs e)
        {
            PanelCheckIn.Visible = true;
            PanelMember.Visible = false;
            PanelCancel.Visible = false;
            PanelReservation.Visible = false;
            if (mTimer > 0)
            {
                Timer1.Interval = mTimer * 1000;
                Timer1.Start();
            }
        }

        private void btnReadyCheckIn_Click(object sender, EventArgs e)
        {
            SetReady();
        }

        /// <summary>
        /// Loads one day of activities for mCalGroupId and lays out one page of up to eight
        /// activity buttons starting at entry mCntActStart. Each button is colored by state and
        /// enabled by free capacity. It then sets the paging arrows from mCntActMax. The finally
        /// block restarts the timer even on the early returns.
        /// </summary>
        private void SetReservations()
        {
            int entryNo = 0;
            int buttonNo = 0;
            CalendarGroupButton btn = btn1;
            DLPlanner.STCALENDARRow lastCal = null;
            try
            {
                if (mMember is null)
                    return;
                if (!TestConnection.TestSqlConnection(false, false))
                    return;
                if (MonthReservationCalendar.SelectedDates.Count == 0)
                    MonthReservationCalendar.SelectDate(DateAndTime.Today);
                Timer1.Stop();
                // Fills the shared STCALENDAR table with rows starting from the selected day up to
                // the next day for the selected group.
                ConnectedUser.TableAdapters.CalendarTableAdapter.FillBy(DLPlanner1.STCALENDAR, MonthReservationCalendar.SelectedDates[0], MonthReservationCalendar.SelectedDates[0].AddDays(1d), mCalGroupId);
                int i = 1;
                do
                {
                    PanelReservation.Controls["btn" + i].Text = string.Empty;
                    i = i + 1;
                }
                while (i <= 8);
                // Counts the distinct bookable entries; entries before mCntActStart are counted
                // but not shown.
                mCntActMax = 0;
                // Rows are sorted by start_date, so same-time duplicates are usually adjacent for
                // the duplicate check below.
                foreach (DLPlanner.STCALENDARRow calendar in DLPlanner1.STCALENDAR.Select("", DLPlanner1.STCALENDAR.start_dateColumn.ColumnName))
                {
                    var item = new CalendarItem(ConnectedUser, calendar);
                    bool priv = item.PrivateItem;
                    if (ConnectedUser.CurrentClub.ClubMemberId == 498)
                        priv = false;
                    // An activity is listed until 30 minutes after its start: one that started 20
                    // minutes ago still shows, one that started 40 minutes ago does not. Private
                    // and cancelled items are skipped, except that privacy is ignored for
                    // ClubMemberId 498.
                    if (DateTime.Compare(item.StartTime.AddMinutes(30d), DateAndTime.Now) > 0 && !priv && !item.Cancelled)
                    {
                        bool addToButton = true;
                        // A row with the same trimmed description and start time as the last row
                        // added is folded into that row's button. It is compared only with the
                        // last row added, not with all earlier ones.
                        if (lastCal != null)
                        {
                            string desc1 = lastCal.cal_description.Trim();
                            string desc2 = calendar.cal_description.Trim();
                            if (desc1 == desc2 & DateTime.Compare(lastCal.start_date, calendar.start_date) == 0)
                                addToButton = false;
                        }

                        if (!calendar.cancelled & addToButton)
                        {
                            mCntActMax += 1;
                            lastCal = calendar;
                            entryNo = entryNo + 1;
                            // Paging: with mCntActStart = 9, entries 1 to 8 are only counted and
                            // entry 9 goes to btn1.
                            if (entryNo >= mCntActStart)
                            {
                                buttonNo = buttonNo + 1;
                                // Buttons run from btn1 to btn8. Once buttonNo passes the last one, the
                                // lookup returns null and the loop stops with paging shown.
                                if (PanelReservation.Controls["btn" + buttonNo] is null)
                                {
                                    btnUpAct.Visible = true;
                                    btnDownAct.Visible = true;
                                    break;
                                }

                                btn = (CalendarGroupButton)PanelReservation.Controls["btn" + buttonNo];
                                int iReservationCount = item.CountCurrentReservations;
                                // A start time whose short time text ends in "00" shows the hour
                                // plus the translated abbreviation, for example 18:00 gives
                                // description + " 18" + abbreviation. Otherwise the short time is
                                // shown, such as "18:30". The test depends on the culture's short
                                // time format.
                                if (calendar.start_date.ToShortTimeString().EndsWith("00"))
                                    btn.Text = calendar.cal_description + " " + calendar.start_date.Hour + MyProject.Application.Translate("msgHoursAbbrevation");
                                else
                                {
                                    btn.Text = calendar.cal_description + " " + calendar.start_date.ToShortTimeString();
                                }

                                btn.Values.ExtraText = string.Empty;
                                // The extra line shows the room when the group shows rooms,
                                // otherwise the employee name if the group shows employees and one
                                // is assigned.
                                if (item.CalendarGroup.WebShowRooms)
                                    btn.Values.ExtraText = item.SafeRoomDescription;
                                else if (item.CalendarGroup.WebShowEmployee && item.HasEmployee)
                                    btn.Values.ExtraText = item.Employee.FullName;
                                // For ClubMemberId 498, names of non-cancelled reservations are
                                // appended: the first name on a new line and later names
                                // comma-separated on that line. For example, "Room" becomes
                                // "Room\r\nA, B". The button is then widened to 650.
                                if (ConnectedUser.CurrentClub.ClubMemberId == 498)
                                {
                                    if (item.CalendarGroup.WebShowReservationOthers)
                                    {
                                        foreach (Reservation reservation in item.Reservations.ListOrderById)
                                        {
                                            if (!reservation.Cancelled)
                                                if (btn.Values.ExtraText.Contains("\r\n"))
                                                {
                                                    var withBlock3 = btn.Values;
                                                    withBlock3.ExtraText = withBlock3.ExtraText + ", " + reservation.FullName;
                                                }
                                                else
                                                {
                                                    var withBlock4 = btn.Values;
                                                    withBlock4.ExtraText = withBlock4.ExtraText + "\r\n" + reservation.FullName;
                                                }
                                        }
                                    }

                                    btn.Width = 650;
                                }

                                if (item.HasActivity && item.Activity.HasImage)
                                    btn.mImage = (Bitmap)item.Activity.Image;
                                else
                                {
                                    btn.mImage = null;
                                }

                                btn.Tag = calendar.cal_id;
                                // Activities whose stop time has passed are grayed; all others are
                                // green until the capacity check below.
                                if (DateTime.Compare(calendar.stop_date, DateAndTime.Now) < 0)
                                    btn.BackColor = Color.LightGray;
                                else
                                {
                                    btn.BackColor = Color.LightGreen;
                                }

                                // Capacity is the sum of max_items over all non-cancelled rows
                                // with the same description and start, matching the rows folded
                                // into this button. For example, rows with 10 and 5 give actMax =
                                // 15.
                                int actMax = 0;
                                foreach (DLPlanner.STCALENDARRow cal in DLPlanner1.STCALENDAR.Rows)
                                {
                                    if (!cal.cancelled & cal.cal_description == calendar.cal_description & DateTime.Compare(cal.start_date, calendar.start_date) == 0)
                                        actMax = actMax + cal.max_items;
                                }

                                // Stores the live reservation count back into the in-memory row.
                                calendar.booked_items = iReservationCount;
                                // Below capacity the button is enabled. At or above capacity it
                                // turns red and is either enabled with a waiting-list label, if
                                // the group allows waiting-list members, or disabled with the
                                // not-available image.
                                if (iReservationCount < actMax)
                                {
                                    btn.Values.Image = null;
                                    btn.Enabled = true;
                                }
                                else if (mCalGroups.FindById(calendar.cal_group_id).WaitingListMember)
                                {
                                    btn.BackColor = Color.Red;
                                    btn.Text = calendar.cal_description + " " + calendar.start_date.ToShortTimeString() + "\r\n" + MyProject.Application.Translate("lblWaitList");
                                    btn.Enabled = true;
                                }
                                else
                                {
                                    btn.BackColor = Color.Red;
                                    btn.Values.Image = My.Resources.Resources.NotAvailable.ToBitmap();
                                    btn.Enabled = false;
                                }

                                // With at least one reservation, a capacity of exactly 4 and a
                                // plan set, a program that requires a second member makes the
                                // button unavailable regardless of the capacity check.
                                if (iReservationCount > 0 && actMax == 4 && calendar.plan_set_id != string.Empty)
                                {
                                    if (item.Program.Mandatory2ndMember)
                                    {
                                        btn.BackColor = Color.Red;
                                        btn.Values.Image = My.Resources.Resources.NotAvailable.ToBitmap();
                                        btn.Enabled = false;
                                    }
                                }

                                btn.Visible = true;
                            }
                        }
                    }
                }

                // Slots left with empty text after the loop are hidden, so a day with three
                // activities shows only btn1 to btn3.
                int n2 = 1;
                do
                {
                    if (PanelReservation.Controls["btn" + n2].Text == string.Empty)
                        PanelReservation.Controls["btn" + n2].Visible = false;
                    n2 = n2 + 1;
                }
                while (n2 <= 8);
                // For example, with mCntActStart = 1 and twelve entries the loop stops at the
                // ninth, so mCntActMax = 9. Up is hidden (1 > 1 is false) and Down is shown (1 <
                // 2).
                btnUpAct.Visible = mCntActMax > 8 & mCntActStart > 1;
                btnDownAct.Visible = mCntActMax > 8 & mCntActStart < mCntActMax - 7;
            }
            catch (Exception ex)
            {
                // A failure is logged to the database and the local error log, and shown with the
                // translated reservation-impossible text followed by the exception message.
                ConnectedUser.InsertLoggingError(ex, "SetReservations");
                AddLogError(ex.Message);
                ShowMessageDialog(MyProject.Application.Translate("msgReservationImpossible") + "\r\n" + ex.Message);
            }
            finally
            {
                MaskId.Focus();
                Timer1.Start();
            }
        }

        /// <summary>
        /// Handles a new calendar date: it falls back to today for no selection or a past date,
        /// resets paging and rebuilds the list for the selected group. It does nothing without a
        /// connection, without loaded groups, or when the selected group is not among them.
        /// </summary>
        private void SelectedDateChanged()
        {
            if (!TestConnection.TestSqlConnection(false, false))
                return;
            if (mCalGroups is null)
                return;
            if (MonthReservationCalendar.SelectedDates.Count == 0)
                MonthReservationCalendar.SelectDate(DateAndTime.Today);
            if (DateTime.Compare(MonthReservationCalendar.SelectedDates[0], DateAndTime.Today) < 0)
                MonthReservationCalendar.SelectDate(DateAndTime.Today);
            if (mCalGroups.FindById(mCalGroupId) is null)
                return;
            Timer1.Stop();
            // Paging restarts at the first activity of the new day.
            mCntActStart = 1;
            mCntActMax = 1;
            if (mCalGroupId == 0)
                Timer1.Start();
            else
            {
                SetSelectedDateAndCheck();
                SetReservations();
            }
        }

        /// <summary>
        /// Clamps the selected date to at most mMaxDaysAhead days from today, and selects that
        /// limit when nothing is selected. For example, with mMaxDaysAhead = 14 a date 20 days
        /// ahead becomes today plus 14. Any exception falls back to today.
        /// </summary>
        private void SetSelectedDateAndCheck()
        {
            try
            {
                if (MonthReservationCalendar.SelectedDates.Count == 0)
                    MonthReservationCalendar.SelectDate(DateAndTime.Today.AddDays(mMaxDaysAhead));
                if (MonthReservationCalendar.SelectedDates[0].Subtract(DateAndTime.Today).Days > mMaxDaysAhead)
                    MonthReservationCalendar.SelectDate(DateAndTime.Today.AddDays(mMaxDaysAhead));
            }
            catch (Exception ex)
            {
                AddDebugLog("SetSelectedDateAndCheck: " + ex.Message);
                MonthReservationCalendar.SelectDate(DateAndTime.Today);
            }

            // The heading shows the selected day and month as plain numbers separated by a slash,
            // inserted into the translated format string.
            lblSelectActivity.Text = string.Format(MyProject.Application.Translate("lblSelectActivityOn"), Conversions.ToString(MonthReservationCalendar.SelectedDates[0].Day) + "/" + Conversions.ToString(MonthReservationCalendar.SelectedDates[0].Month));
        }
    }
}
