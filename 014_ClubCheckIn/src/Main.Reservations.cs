/*
 * Runs the touchscreen reservation flow of the check-in form. It books a calendar item for the
 * identified member or adds the member to its waiting list, lists and cancels the member's
 * bookings, and dispatches whatever is typed or scanned into the ID box. The handlers share form
 * state such as mMember, mCalendarItem, mNbrOfReservations and mValid. They pause Timer1 while
 * modal dialogs are open and restart it on most exit paths. The booking, listing and cancel
 * handlers first call TestConnection.TestSqlConnection and stop if it fails. After a booking or
 * cancel, the member is checked in again and the screen is rebuilt with SetReservations or
 * SetMemberReservations, or reset with SetReady when the club member id is 498.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Media;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using ClubCheckIn.My;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Automation;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.Utilities;
using Drabezo.Utilities.Beid;
using Drabezo.Utilities.Camera;
using Drabezo.Utilities.General;
using Drabezo.Utilities.SmartCard;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;
using SecuGen.FDxSDKPro.Windows;

namespace ClubCheckIn
{
    public partial class Main : Form
    {
        /// <summary>
        /// Wires the Activated, FormClosing and Load handlers, then sets field defaults before
        /// InitializeComponent builds the controls. setCredential runs last, once the controls
        /// exist.
        /// </summary>
        public Main()
        {
            Activated += Main_Activated;
            FormClosing += Main_FormClosing;
            Load += Main_Load;
            mConnectedText = string.Empty;
            mSmartCardReader1 = "";
            mSmartCardReader2 = "";
            // mMaxDaysAhead keeps this 365-day default until a calendar group button replaces it
            // with that group's upfront days for the member.
            mMaxDaysAhead = 365;
            // mTimer is in seconds; MaskId_KeyDown multiplies it by 1000, so the default 10 gives
            // Timer1 an interval of 10000 ms.
            mTimer = 10;
            mNbrOfReservations = 1;
            mSeconds = 5;
            mPrintText = string.Empty;
            mBarcodeOngoing = "";
            mCalGroupId = 1;
            mCntActStart = 1;
            mCntActMax = 1;
            mPrintMultipleTickets = false;
            IOUNITVersion2Installed = false;
            data = new byte[9];
            BannerTimer = new System.Windows.Forms.Timer();
            MainApplicationTimer = new System.Windows.Forms.Timer();
            AutoRoomPlannerText = new System.Windows.Forms.Timer();
            MifareSerial = true;
            mLastFingerOK = DateAndTime.Now;
            mLastDateDailyTimer = DateAndTime.Today;
            // -1 means no member is waiting for a fingerprint scan; MaskId_KeyDown stores the
            // typed member id here when that member has prints on file, and resets it to -1 when
            // they have none.
            mFingerPrintsOneMember = -1;
            mLastBarcodeTimeStamp = DateAndTime.Now;
            mLastComPortTimeStamp1 = DateAndTime.Now;
            mLastComPortTimeStamp3 = DateAndTime.Now;
            mLastComPortTimeStamp4 = DateAndTime.Now;
            mFingerOnDevice = false;
            mFingerLedOn = false;
            mLastUIDScanned = "";
            mMuscleId = 0;
            mMaterialId = 0;
            mProgram = 1;
            mValid = false;
            mLastGate = 0;
            bytCommand = new byte[0];
            textLeft = 0;
            RemoteIpEndPoint = new IPEndPoint(IPAddress.Any, 0);
            _VersionMainFont = new Font("Segoe UI", 8f, FontStyle.Regular);
            InitializeComponent();
            setCredential();
        }

        /// <summary>
        /// Books the calendar item whose id is in the clicked button's Tag, or adds the member to
        /// its waiting list, then refreshes the screen.
        /// </summary>
        private void btnReservation_Click(object sender, EventArgs e)
        {
            // Without a working SQL connection the click is ignored; Timer1 has not been stopped
            // yet, so there is nothing to restart.
            if (!TestConnection.TestSqlConnection(false, false))
                return;
            Timer1.Stop();
            CalendarGroupButton button = (CalendarGroupButton)sender;
            TouchDialog dm;
            DialogResult dialogResult;
            // A blocked member gets a non-modal auto-closing message (Show, not ShowDialog), and
            // the handler returns before any booking is attempted.
            if (mMember.Blocked)
            {
                dm = new TouchDialog(mMember.BlockMessage, true, false, 800, 0, 2500);
                AddLog(mMember.BlockMessage);
                dm.Show();
                dm.BringToFront();
                Timer1.Start();
                return;
            }

            double tagValue = 0;
            // A non-numeric Tag ends the click; the id itself is converted again from Tag on the
            // next line rather than taken from tagValue.
            if (!My.MyProject.Application.IsNum(button.Tag, ref tagValue))
            {
                Timer1.Start();
                return;
            }
            mCalendarItem = new CalendarItem(ConnectedUser, Conversions.ToInteger(button.Tag), 0);
            // Only non-cancelled reservations on this same calendar item count, and the first
            // match decides what happens.
            foreach (Reservation reservation in mMember.Reservations)
            {
                if (reservation.CalendarId == mCalendarItem.Id & !reservation.Cancelled)
                {
                    // For a group that allows one place per member at club member id 498, an
                    // existing booking is checked in instead of booked twice, and the form is
                    // reset with SetReady.
                    if (mCalendarItem.CalendarGroup.MaxReservationsMember == 1 && ConnectedUser.CurrentClub.ClubMemberId == 498)
                    {
                        reservation.CheckIn();
                        dm = new TouchDialog("Reservatie bevestigd", true, false, 800, 0, 2500);
                        dialogResult = dm.ShowDialog();
                        dm.Dispose();
                        SetReady();
                        return;
                    }
                    // Otherwise the member must confirm a second booking; any result other than OK
                    // returns focus to the ID box and resumes Timer1, while OK leaves the loop and
                    // continues to booking.
                    TouchDialog dl = new TouchDialog(My.MyProject.Application.Translate("msgAlreadyBookedContinue"), false);
                    dialogResult = dl.ShowDialog();
                    dl.Dispose();
                    if (dialogResult != DialogResult.OK)
                    {
                        MaskId.Focus();
                        Timer1.Start();
                        return;
                    }
                    break;
                }
            }

            // A full item is recognised only by its caption ending with the translated lblWaitList
            // text, so a caption without that suffix goes to the normal booking path.
            if (button.Text.EndsWith(My.MyProject.Application.Translate("lblWaitList")))
            {
                string message = My.MyProject.Application.Translate("msgNoPlacesFreeAddWait");
                dm = new TouchDialog(message, false);
                dialogResult = dm.ShowDialog();
                dm.Dispose();
                if (dialogResult == DialogResult.OK)
                {
                    // MaxPlacesReached shows the result's own message, AllReadyAddedWaitingList
                    // shows a translated one, and any other non-OK code shows the raw result; OK
                    // shows nothing. In every case the list is rebuilt and Timer1 restarted.
                    var waitingListResult = mMember.Reservations.AddWaitingList(mCalendarItem.Id, LogType.ClientDisplay);
                    if (waitingListResult.ReturnCode == ReturnCodes.MaxPlacesReached)
                    {
                        message = waitingListResult.Message;
                        dm = new TouchDialog(message, true, false, 800, 0, 2500);
                        dm.ShowDialog();
                        dm.Dispose();
                    }
                    else if (waitingListResult.ReturnCode == ReturnCodes.AllReadyAddedWaitingList)
                    {
                        message = My.MyProject.Application.Translate("msgAlreadyAddedWaitingList");
                        dm = new TouchDialog(message, true, false, 800, 0, 2500);
                        dm.ShowDialog();
                        dm.Dispose();
                    }
                    else if (waitingListResult.ReturnCode != ReturnCodes.OK)
                        ShowMessageDialog(string.Format("Unknown return Code: {0}", waitingListResult), true, 2500);
                }

                SetReservations();
                Timer1.Start();
                return;
            }

            // Reset to 1 before the dialog, so if the booking dialog is declined the field still
            // holds one place.
            mNbrOfReservations = 1;
            bool dblSp1 = false;
            // dblSp1 is passed to the booking dialog as its second argument and is true only when
            // the group lets a member take more than one place.
            if (mCalendarItem.CalendarGroup.MaxReservationsMember > 1)
                dblSp1 = true;
            // The panel is disabled and the ready button hidden only while the modal dialog is
            // open; both are restored right after it closes, whatever the result.
            PanelReservation.Enabled = false;
            btnReady2.Visible = false;
            // The free count handed to the dialog is MaxReservations minus
            // CountCurrentReservations, for example 20 − 17 = 3; the checked context makes an
            // overflow throw instead of wrapping.
            dm = new TouchDialog(GetReservationText(), dblSp1, checked(mCalendarItem.MaxReservations - mCalendarItem.CountCurrentReservations), mCalendarItem);
            dialogResult = dm.ShowDialog();
            PanelReservation.Enabled = true;
            btnReady2.Visible = true;
            if (dialogResult == DialogResult.OK)
            {
                // The quantity chosen in the dialog becomes the number of places passed to
                // Reservations.Add.
                mNbrOfReservations = dm.mQuantity;

                try
                {
                    ReturnModel bResponseOK;
                    try
                    {
                        mMember.FilterByCalendarItem(mCalendarItem);
                        bool confirmed = false;
                        // Only items starting today can be booked as confirmed. For example, with
                        // an 18:00 start, at 15:30 the flag follows the member's current check-in
                        // state, and from 16:00 onward it is forced true. Items on other dates are
                        // always booked unconfirmed.
                        if (DateTime.Compare(mCalendarItem.StartTime.Date, DateAndTime.Today) == 0)
                        {
                            confirmed = mMember.IsCheckedIn;
                            if (DateTime.Compare(mCalendarItem.StartTime.AddHours(-2.0), DateAndTime.Now) < 0) // 2 hrs zodat oude reservaties ook kunnen afgevinkt worden = bevestigd
                                confirmed = true;
                        }

                        // Add receives the quantity, the log type, the source label and the
                        // confirmed flag. Its ReturnModel message is shown both on failure and,
                        // further down, on success.
                        bResponseOK = mMember.Reservations.Add(mCalendarItem.Id, mNbrOfReservations, LogType.ClientDisplay, "Club Check-In", confirmed);
                        string message = bResponseOK.Message;

                        if (bResponseOK.ReturnCode == ReturnCodes.OK)
                        {
                            // The second-person form opens only when the item has a program that
                            // requires a second member and at least two places exist.
                            if (mCalendarItem.HasProgram && mCalendarItem.Program.Mandatory2ndMember & mCalendarItem.MaxReservations >= 2)
                            {
                                var secondPerson = new SecondPersonForm(mCalendarItem, mMember);
                                try
                                {
                                    secondPerson.ShowDialog();
                                }
                                catch (Exception spEx)
                                {
                                    // The exception text is cut at its first period, so "Member
                                    // not found. Try again" becomes "Member not found"; text with
                                    // no period, or a period at index 0, is kept whole.
                                    string spMessage = spEx.Message;
                                    if (spMessage.IndexOf(".") > 0)
                                        spMessage = spMessage.Substring(0, spMessage.IndexOf("."));
                                    dm = new TouchDialog(spMessage, false, false, 800, 0, 2500);
                                    dialogResult = dm.ShowDialog();
                                    // Forcing Cancel after a failure sends the flow into the
                                    // rollback below, so a failed second-person step does not keep
                                    // the booking.
                                    secondPerson.DialogResult = DialogResult.Cancel;
                                }

                                // If no reservation booked today matches the item, the loop finds
                                // nothing to delete and the flow falls through to the check-in as
                                // if the second person had been added.
                                if (secondPerson.DialogResult == DialogResult.Cancel)
                                {
                                    foreach (Reservation reservation in mMember.Reservations)
                                    {
                                        // The rollback deletes the first reservation on this item
                                        // booked today, disposes the dialog and restarts Timer1
                                        // before returning.
                                        if (reservation.CalendarId == mCalendarItem.Id & DateTime.Compare(reservation.BookedOn.Date, DateAndTime.Today) == 0)
                                        {
                                            reservation.Delete();
                                            MaskId.Focus();
                                            dm.Dispose();
                                            Timer1.Start();
                                            return;
                                        }
                                    }
                                }
                            }

                            // After a successful booking the member is checked in again, and both
                            // status boxes show the resulting CheckInMessage.
                            mMember.CheckIn();
                            txtValid.Text = mMember.CheckInMessage;
                            txtStatus.Text = mMember.CheckInMessage;
                        }
                        else if (!string.IsNullOrEmpty(message))
                        {
                            // A refused booking that carries a message is shown with a red close
                            // button, and the handler leaves without reaching the autoprint or
                            // success dialog.
                            dm = new TouchDialog(message, false, false, 800, 0, 2500);
                            dm.OK_Button.BackColor = Color.Red;
                            dm.OK_Button.BackgroundImage = My.Resources.Resources.Cancel_Button_BackgroundImage;
                            dm.OK_Button.Text = mMember.Translate("btnClose");
                            dialogResult = dm.ShowDialog();
                            if (ConnectedUser.CurrentClub.ClubMemberId == 498)
                            {
                                SetReady();
                                return;
                            }

                            SetReservations();
                            return;
                        }
                    }
                    catch (BLException bex)
                    {
                        // Business-layer failures show only their error code, not the exception
                        // message.
                        string message = "Business Exception: " + bex.ErrorCode;
                        dm = new TouchDialog(message, false, false, 800, 0, 2500);
                        dm.OK_Button.BackColor = Color.Red;
                        dm.OK_Button.BackgroundImage = My.Resources.Resources.Cancel_Button_BackgroundImage;
                        dialogResult = dm.ShowDialog();
                        SetReservations();
                        return;
                    }
                    catch (Exception ex)
                    {
                        // Appending "" turns a null message into an empty string before the period
                        // search, so IndexOf cannot fail on null.
                        string message = ex.Message + "";
                        if (message.IndexOf(".") > 0)
                            message = message.Substring(0, message.IndexOf("."));
                        dm = new TouchDialog(message, false, false, 800, 0, 2500);
                        dm.OK_Button.BackColor = Color.Red;
                        dm.OK_Button.BackgroundImage = My.Resources.Resources.Cancel_Button_BackgroundImage;
                        dialogResult = dm.ShowDialog();
                        if (ConnectedUser.CurrentClub.ClubMemberId == 498)
                        {
                            SetReady();
                            return;
                        }

                        SetReservations();
                        return;
                    }

                    // The booking counts as "during the day" when the item is today, starts no
                    // later than now plus checkin_reservation_minutes, and has not ended. With 30
                    // minutes, at 17:40 an 18:00–19:00 item qualifies because 18:00 ≤ 18:10 and
                    // 19:00 > 17:40. In the autoprint test below, & binds tighter than |, so
                    // AutoPrintTicket prints regardless of time, while AutoPrintTicketCheckIn
                    // prints only when this flag is true.
                    bool blnCorrectDuringDay = false;
                    if (DateTime.Compare(mCalendarItem.StartTime.Date, DateAndTime.Today) == 0 && DateTime.Compare(mCalendarItem.StartTime, DateAndTime.Now.AddMinutes(Conversions.ToInteger(My.MyProject.Application.GetParameterValue("checkin_reservation_minutes")))) <= 0 && DateTime.Compare(mCalendarItem.StopTime, DateAndTime.Now) > 0)
                        blnCorrectDuringDay = true;

                    // AUTOPRINT TICKET
                    if (My.MyProject.Application.ClientDisplay.AutoPrintTicket | My.MyProject.Application.ClientDisplay.AutoPrintTicketCheckIn & blnCorrectDuringDay)
                    {
                        if (mCalendarItem.CalendarGroup.PrintTicket)
                        {
                            // A ticket needs either a valid member (mValid) or a display that does
                            // not require member check-in.
                            if (mValid | !My.MyProject.Application.ClientDisplay.CheckInMember)
                            {
                                // With no installed printer, the check-in, the print and the
                                // ticket flag are all skipped.
                                if (PrinterSettings.InstalledPrinters.Count > 0)
                                {
                                    // CheckIn
                                    mMember.CheckIn();
                                    txtValid.Text = mMember.CheckInMessage;
                                    txtValid.BackColor = mMember.CheckInColor;

                                    printReservation.Print();

                                    // Only the first reservation on this item for today whose
                                    // ticket is not yet printed gets PrintTicket called, even when
                                    // several places were booked.
                                    foreach (Reservation reservation in mMember.Reservations)
                                    {
                                        if (reservation.CalendarId == mCalendarItem.Id & !reservation.TicketPrinted & DateTime.Compare(reservation.StartTime.Date, DateAndTime.Today) == 0)
                                        {
                                            reservation.PrintTicket();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The success dialog shows the message returned by Reservations.Add.
                    dm = new TouchDialog(bResponseOK.Message, true, false, 800, 0, 2500);
                    dialogResult = dm.ShowDialog();

                    if (ConnectedUser.CurrentClub.ClubMemberId == 498)
                    {
                        SetReady();
                        return;
                    }

                    SetReservations();
                }
                catch (Exception ex)
                {
                    // Any failure outside the inner handlers, for example a non-numeric
                    // checkin_reservation_minutes value or a printing error, is logged under this
                    // handler's name, and a generic translated message is shown.
                    ConnectedUser.InsertLoggingError(ex, "btnReservation_Click");
                    dm = new TouchDialog(My.MyProject.Application.Translate("msgReservationImpossible"), confirmation: false, autoclose: false, xposition: 800, yposition: 0, timer: 2500);
                    dialogResult = dm.ShowDialog();
                    dm.Dispose();
                    SetReservations();
                    MaskId.Focus();
                }
            }
            // Reached after a declined booking dialog or the outer catch; other paths return
            // earlier.
            dm.Dispose();
            Timer1.Start();
        }

        /// <summary>
        /// Switches the selected calendar group: mCalGroupId and the member's upfront-day limit for
        /// that group are updated before the date check and the reservation list rebuild run.
        /// </summary>
        private void btnCalGroupId_Click(object sender, EventArgs e)
        {
            CalendarGroupButton button = (CalendarGroupButton)sender;
            double tagValue = 0;
            if (!My.MyProject.Application.IsNum(button.Tag, ref tagValue))
                return;
            mCalGroupId = Conversions.ToInteger(button.Tag);
            mMaxDaysAhead = mCalGroups.FindById(mCalGroupId).GetUpfrontDaysWithAccess(mMember.MemberId);
            SetSelectedDateAndCheck();
            SetReservations();
        }

        /// <summary>
        /// Builds the question shown in the booking dialog. Club member id 498 gets a fixed Dutch
        /// confirmation line; every other club gets translated text.
        /// </summary>
        private string GetReservationText()
        {
            string reservationText;
            if (ConnectedUser.CurrentClub.ClubMemberId == 498)
            {
                reservationText = string.Format("Plaats bevestigen voor {0}?", mCalendarItem.Description);
            }
            else
            {
                // Passing "{0}" as the first argument leaves a literal {0} in the result where the
                // template's first placeholder was, while {1} receives the item description.
                reservationText = string.Format(My.MyProject.Application.Translate("msgAskReservation"), "{0}", mCalendarItem.Description);
                reservationText += "\r\n";
                reservationText += string.Format(My.MyProject.Application.Translate("msgReservationBetween"), mCalendarItem.StartTime.ToLongDateString(), mCalendarItem.StartTime.ToShortTimeString(), mCalendarItem.StopTime.ToShortTimeString());
                // The free-places line is added only for items with more than one place, for
                // example "3" free of "20".
                if (mCalendarItem.MaxReservations > 1)
                {
                    reservationText += "\r\n";
                    reservationText += string.Format(My.MyProject.Application.Translate("msgPlacesFree"), mCalendarItem.FreePlaces.ToString(), mCalendarItem.MaxReservations.ToString());
                }
            }

            return reservationText;
        }

        /// <summary>
        /// Rebuilds the grid of the member's reservations and waiting-list entries and switches the
        /// screen from the check-in panel to the cancel panel.
        /// </summary>
        private void SetMemberReservations()
        {
            if (!TestConnection.TestSqlConnection(false, false))
                return;
            Timer1.Stop();
            // With no member loaded, the method returns after Timer1 has already been stopped.
            if (mMember == null)
                return;
            mMember.Reservations.Refresh();
            PanelCancel.Visible = true;
            PanelCheckIn.Visible = false;

            DataGridView1.Rows.Clear();
            foreach (Reservation reservation in mMember.Reservations)
            {
                // Cancelled reservations are left out, so the grid shows only live bookings
                // followed by waiting-list entries.
                if (reservation.Cancelled)
                    continue;
                int iRow = DataGridView1.Rows.Add();
                DataGridViewRow drRow = DataGridView1.Rows[iRow];

                drRow.Cells[lblDescription.Name].Value = reservation.Description;
                drRow.Cells[lblDate.Name].Value = reservation.StartTime.Date.ToShortDateString();
                drRow.Cells[lblStart.Name].Value = reservation.StartTime.ToShortTimeString();
                drRow.Cells[lblQuantity.Name].Value = reservation.Quantity.ToString();
                drRow.Cells[lblBookedOn.Name].Value = reservation.BookedOn;
                // Reservation rows store their positive id here; waiting-list rows below store the
                // negated sequence number, and btnCancel_Click tells the two apart by sign.
                drRow.Cells[set_sequence_no.Name].Value = reservation.Id;
                drRow.Cells[cal_id.Name].Value = reservation.CalendarId;
                var calendarItem = new CalendarItem(ConnectedUser, reservation.CalendarId, 0);
                // When a room is not in the cached STROOM table, the table is refilled once and
                // looked up again; a room that is still missing leaves the room cell empty.
                if (DLPlanner1.STROOM.FindByroom_id(calendarItem.RoomId) is null)
                    ConnectedUser.TableAdapters.RoomTableAdapter.Fill(DLPlanner1.STROOM);
                if (DLPlanner1.STROOM.FindByroom_id(calendarItem.RoomId) is object)
                    drRow.Cells[lblroom.Name].Value = DLPlanner1.STROOM.FindByroom_id(calendarItem.RoomId).room_name.Trim();
            }

            foreach (var tWaitRow in mMember.Reservations.GetWaitlist())
            {
                int iRow = DataGridView1.Rows.Add();
                DataGridViewRow drRow = DataGridView1.Rows[iRow];
                var calendarItem = new CalendarItem(ConnectedUser, tWaitRow.cal_id);
                drRow.Cells[lblDescription.Name].Value = mMember.Translate("lblWaitList") + ": " + calendarItem.Description;
                drRow.Cells[lblDate.Name].Value = calendarItem.StartTime.Date.ToShortDateString();
                drRow.Cells[lblStart.Name].Value = calendarItem.StartTime.ToShortTimeString();
                // A waiting-list entry always shows a quantity of one place.
                drRow.Cells[lblQuantity.Name].Value = "1";
                drRow.Cells[lblBookedOn.Name].Value = tWaitRow.booked_on;
                // Negated so that, for example, waiting-list sequence 42 is stored as -42 and
                // cannot be mistaken for a reservation id.
                drRow.Cells[set_sequence_no.Name].Value = -1 * tWaitRow.set_sequence_no;
                drRow.Cells[cal_id.Name].Value = tWaitRow.cal_id;
                if (DLPlanner1.STROOM.FindByroom_id(calendarItem.RoomId) is null)
                    ConnectedUser.TableAdapters.RoomTableAdapter.Fill(DLPlanner1.STROOM);
                if (DLPlanner1.STROOM.FindByroom_id(calendarItem.RoomId) is object)
                    drRow.Cells[lblroom.Name].Value = DLPlanner1.STROOM.FindByroom_id(calendarItem.RoomId).room_name.Trim();
            }

            // While the list is shown, Timer1 runs with a one-minute interval (60000 ms).
            Timer1.Interval = 60000;
            Timer1.Start();
        }

        private void btnMyReservations_Click(object sender, EventArgs e)
        {
            SetMemberReservations();
            // The Confirm button appears only when the display allows it and the member has
            // pending reservations; & evaluates the pending count even when the setting is off.
            btnConfirm.Visible = My.MyProject.Application.ClientDisplay.ShowConfirmButton & mMember.get_CountPendingReservations(0) > 0;
            // Each BringToFront puts that button on top of the others, so the last one called,
            // btnConfirm, ends up topmost.
            btnTicket.BringToFront();
            btnready5.BringToFront();
            btnCancel.BringToFront();
            btnConfirm.BringToFront();
        }

        /// <summary>
        /// Cancels the selected grid row, either a waiting-list entry or a reservation, then checks
        /// the member in again.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (DataGridView1.SelectedRows.Count == 0)
                return;
            if (!TestConnection.TestSqlConnection(false, false))
                return;
            Timer1.Stop();

            // The sign of the stored sequence picks the path: negative values are waiting-list
            // entries, positive values are reservation ids.
            int sequence = Conversions.ToInteger(DataGridView1.SelectedRows[0].Cells[set_sequence_no.Name].Value);
            if (sequence < 0)
            {
                // The sign is reversed back, so -42 deletes waiting-list sequence 42; the checked
                // context makes an overflow throw.
                mMember.Reservations.DeleteFromWaitList(checked(-1 * sequence), ReservationDeleteSource.Desktop);
                SetMemberReservations();
            }
            else
            {
                var oReservation = new Reservation(ConnectedUser, sequence, mMember);
                // Any answer other than Yes from CanBeCancelled shows its message, and no cancel
                // is done.
                if (oReservation.CanBeCancelled().ReturnCode != ReturnCodes.Yes)
                {
                    string message = oReservation.CanBeCancelled().Message;
                    var dm = new TouchDialog(message, false, false, 800, 0, 2500);
                    dm.ShowDialog();
                    dm.Dispose();
                    Timer1.Start();
                    return;
                }

                // Reservations in groups hidden from the touchscreen cannot be cancelled here,
                // even when CanBeCancelled allows it.
                if (oReservation.CalendarItem.CalendarGroup.VisibleTouchscreen == false)
                {
                    string message = My.MyProject.Application.Translate("msgCannotcancel");
                    var dm = new TouchDialog(message, false, false, 800, 0, 2500);
                    dm.ShowDialog();
                    dm.Dispose();
                    Timer1.Start();
                    return;
                }

                // The confirmation text uses the description and date from the selected grid row,
                // not from the reloaded reservation.
                var dl = new TouchDialog(string.Format(My.MyProject.Application.Translate("msgAskRemove"), RuntimeHelpers.GetObjectValue(DataGridView1.SelectedRows[0].Cells[lblDescription.Name].Value), RuntimeHelpers.GetObjectValue(DataGridView1.SelectedRows[0].Cells[lblDate.Name].Value)), false);
                var dr = dl.ShowDialog();
                if (dr == DialogResult.OK)
                {
                    mMember.FilterByCalendarItem(oReservation.CalendarItem);
                    // The cancel is made on behalf of the member, with the AlwaysRefund refund
                    // type and both boolean options set.
                    string message = oReservation.Cancel("Club Check-In", ReservationCancelRefundType.AlwaysRefund, true, true, ReservationCancelledBy.Member).Message;
                    dl = new TouchDialog(message, false, false, 800, 0, 2500);
                    dr = dl.ShowDialog();
                    SetMemberReservations();
                }

                dl.Dispose();
            }

            // The check-in runs on both paths, including when the member declined the cancel, so
            // the status boxes always show a fresh CheckInMessage.
            mMember.CheckIn();
            txtValid.Text = mMember.CheckInMessage;
            txtStatus.Text = mMember.CheckInMessage;
            Timer1.Start();
        }

        /// <summary>
        /// Acts only on Enter; what the typed text means depends on the checkin_mask_visible
        /// parameter, and otherwise on the order of the tests below.
        /// </summary>
        private void MaskId_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Without a connection, the typed text is discarded and the ID box gets focus
                // back.
                if (!TestConnection.TestSqlConnection(true, false))
                {
                    MaskId.Text = string.Empty;
                    MaskId.Focus();
                    return;
                }

                Timer1.Stop();
                // A positive mTimer restarts Timer1 at mTimer × 1000 ms; zero or less leaves it
                // stopped.
                if (mTimer > 0)
                {
                    Timer1.Interval = checked(mTimer * 1000);
                    Timer1.Start();
                }

                // Mode "2" reads a member id of up to six digits and arms fingerprint check-in for
                // that one member.
                if (Operators.CompareString(My.MyProject.Application.GetParameterValue("checkin_mask_visible"), "2", false) == 0)
                {
                    double numericValue = 0;
                    // The | operator evaluates both tests; non-numeric text or text longer than
                    // six characters is thrown away without a message.
                    if (!My.MyProject.Application.IsNum(MaskId.Text, ref numericValue) | MaskId.Text.Length > 6)
                    {
                        MaskId.Text = string.Empty;
                        MaskId.Focus();
                        return;
                    }

                    // ExistsId returns 0 for an unknown id, which shows a not-found dialog and
                    // clears the box.
                    if (Operators.ConditionalCompareObjectEqual(ConnectedUser.TableAdapters.MemberTableAdapter.ExistsId(Conversions.ToInteger(MaskId.Text)), 0, false))
                    {
                        var dm = new TouchDialog(My.MyProject.Application.Translate("msgMemberNotFound", MaskId.Text), true, false, 800, 0, 2500);
                        dm.ShowDialog();
                        dm.Dispose();
                        MaskId.Text = string.Empty;
                        MaskId.Focus();
                    }
                    else
                    {
                        var member = new Member(ConnectedUser, Conversions.ToInteger(MaskId.Text));
                        int iPrints = Conversions.ToInteger(ConnectedUser.TableAdapters.MemberFingerPrintTableAdapter.CountPrintsByMemberId(member.MemberId));
                        if (iPrints > 0)
                        {
                            // SetReady runs before the pending member id is stored and the prompt
                            // is shown; txtValid is widened to the form width minus 120 pixels.
                            SetReady();
                            mFingerPrintsOneMember = Conversions.ToInteger(MaskId.Text);
                            txtValid.Left = 0;
                            txtValid.Width = checked(Width - 120);
                            txtValid.Visible = true;
                            txtValid.Text = My.MyProject.Application.Translate("msgPleaseScanFinger", member.FullName);
                            MaskId.Text = string.Empty;
                            MaskId.Focus();
                        }
                        else
                        {
                            // A member with no stored prints clears any pending fingerprint member
                            // before the notice is shown.
                            mFingerPrintsOneMember = -1;
                            MaskId.Text = string.Empty;
                            MaskId.Focus();
                            var dm = new TouchDialog(My.MyProject.Application.Translate("msgNoFingerprintsfoundCheckin"), true, false, 800, 0, 2500);
                            dm.ShowDialog();
                            dm.Dispose();
                            SetReady();
                        }
                    }
                }
                else if (Operators.CompareString(My.MyProject.Application.GetParameterValue("checkin_mask_visible"), "3", false) == 0)
                {
                    // Barcode scanned Automatically
                    CheckIn(MaskId.Text, false);
                }
                else if (MaskId.Text.Length == 0)
                    MaskId.Focus();
                else if (ConnectedUser.TableAdapters.EmployeeTableAdapter.GetEmpIdByBarcode(MaskId.Text).HasValue)
                    CheckInEmployee(MaskId.Text, true);
                else if (Operators.CompareString(MaskId.Text, My.MyProject.Application.OverruleCode, false) == 0)
                {
                    // Typing the exact overrule code closes the form.
                    Close();
                }
                else if (My.MyProject.Application.OverruleCode != null && (MaskId.Text ?? "") == (My.MyProject.Application.OverruleCode + "9" ?? ""))
                {
                    // The overrule code followed by "9" starts a system shutdown and closes the
                    // form. The null check stops a bare "9" from matching when no overrule code is
                    // set, since null + "9" would be "9".
                    Process.Start("Shutdown", "/s");
                    Close();
                }
                else
                {
                    // Reached only for non-empty text that is neither an employee barcode nor one
                    // of the overrule codes. An employee barcode equal to the overrule code
                    // therefore checks in the employee instead of closing the form.
                    CheckIn(MaskId.Text);
                }
            }
        }

        /// <summary>
        /// Plays a WAV file and logs the attempt in gray. A missing file is logged in red instead
        /// of throwing.
        /// </summary>
        public void PlayWavResource(string wav)
        {
            AddLog(string.Format("PlayWavResource {0}", wav), Color.Gray);
            // A path starting with "." is resolved with ClientFolders.ContentRelative; other paths
            // are used as given.
            if (wav.StartsWith("."))
                wav = ClientFolders.ContentRelative(wav);

            if (File.Exists(wav))
            {
                var SoundToPlay = new SoundPlayer(wav);
                // SoundPlayer.Play returns immediately and plays in the background, so the caller
                // is not held up by the sound.
                SoundToPlay.Play();
            }
            else
            {
                AddLog(string.Format("File {0} not found", wav), Color.Red);
            }
        }

        /// <summary>
        /// The ticket logo is looked up by the fixed file name logo_ticket.bmp through
        /// ClientFolders.Content.
        /// </summary>
        private static string TicketLogoPath()
        {
            return ClientFolders.Content("logo_ticket.bmp");
        }
    }
}
