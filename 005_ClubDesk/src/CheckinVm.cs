using System;

namespace Club_Desk
{
    /// <summary>
    /// One row of today's check-in list.
    /// </summary>
    public class CheckinVm : ObservableObject
    {
        public int MemberId { get; set; }
        public string Name { get; set; }
        public string Plan { get; set; }
        public DateTime CheckInTime { get; set; }

        private decimal _openTab;
        public decimal OpenTab
        {
            get { return _openTab; }
            // HasTab and OpenTabFmt read OpenTab, so they are raised only when the value actually
            // changes.
            set { if (Set(ref _openTab, value)) { OnPropertyChanged(nameof(HasTab)); OnPropertyChanged(nameof(OpenTabFmt)); } }
        }

        private bool _isCheckedIn;
        public bool IsCheckedIn
        {
            get { return _isCheckedIn; }
            // ShowNoTime also depends on HasCheckOut; the Mark methods raise the check-out side,
            // but they do not raise ShowNoTime on their own.
            set { if (Set(ref _isCheckedIn, value)) OnPropertyChanged(nameof(ShowNoTime)); }
        }

        // ----- Leaving / coming back today ---------------------------------------- //
        //
        // A member can leave for a while and come back later today.
        // What is shown:
        //   - Someone who comes back today -> "Back at 15:00".
        //   - Someone who leaves and won't come back today -> "Left at 12:31", with the row faded.

        /// <summary>
        /// Called when the member checked in. Clears the check-out time and redraws the times
        /// and the departure state.
        /// </summary>
        public void MarkCheckedIn(DateTime aTime)
        {
            CheckInTime = aTime;
            // Clearing the check-out time ends HasLeft, so a member who checks in again after
            // leaving loses the faded row and the 'Left' pill.
            CheckOutTime = null;
            IsCheckedIn = true;
            OnPropertyChanged(nameof(TimeFmt));
            OnPropertyChanged(nameof(CheckInFromFmt));
            OnPropertyChanged(nameof(HasCheckOut));
            OnPropertyChanged(nameof(CheckOutTimeFmt));
            // RaiseDeparture runs after CheckOutTime and IsCheckedIn are updated, so the derived
            // departure values are read in their new state.
            RaiseDeparture();
        }

        /// <summary>
        /// Called when the member checked out. Sets the check-out time, clears the open tab and
        /// redraws the times and the departure state.
        /// </summary>
        public void MarkCheckedOut(DateTime aTime)
        {
            // CheckOutTime is a plain auto-property with no change notice, so the notices for
            // HasCheckOut and CheckOutTimeFmt below are raised by hand.
            CheckOutTime = aTime;
            // Checking out zeroes the tab through the OpenTab setter, which also redraws HasTab
            // and OpenTabFmt.
            OpenTab = 0;
            IsCheckedIn = false;
            OnPropertyChanged(nameof(HasCheckOut));
            OnPropertyChanged(nameof(CheckOutTimeFmt));
            RaiseDeparture();
        }

        /// <summary>When the member checked out today. Drives the row's state.</summary>
        public DateTime? CheckOutTime { get; set; }
        public bool HasCheckOut { get { return CheckOutTime.HasValue; } }
        /// <summary>
        /// Times are formatted as 24-hour "HH:mm", for example 12:31.
        /// </summary>
        public string CheckOutTimeFmt { get { return CheckOutTime.HasValue ? CheckOutTime.Value.ToString("HH:mm") : "—"; } }

        /// <summary>
        /// The "from" part of the check-in line, built from the check-in time.
        /// </summary>
        public string CheckInFromFmt { get { return T.Get("lblFromTime", TimeFmt); } }

        /// <summary>
        /// Not checked in and not checked out either - only a booking. Draws the time pair as an
        /// em dash.
        /// </summary>
        public bool ShowNoTime { get { return !IsCheckedIn && !HasCheckOut; } }

        // ----- Reservation context ------------------------------------------------ //

        /// <summary>
        /// Second line of the card name. A single session is its time ("18:30"); a combined day
        /// lists its bookings ("13:00 · 18:30"). When unset the card falls back to "# Plan".
        /// </summary>
        public string ResSubline { get; set; }

        /// <summary>The booker turned up.</summary>
        public bool ResPresent { get; set; }

        /// <summary>How many persons the bookings on this card cover.</summary>
        public int ResPersons { get; set; }
        /// <summary>
        /// A booking for one person shows no count; the count appears only from two persons up.
        /// </summary>
        public bool HasResPersons { get { return ResPersons > 1; } }
        public string ResPersonsFmt { get { return T.Get("lblPersonsCount", ResPersons.ToString()); } }

        /// <summary>
        /// When the member comes back today; shown as 'back 15:00' on the row. Null when they
        /// don't come back today.
        /// </summary>
        public DateTime? ResNextStart { get; set; }

        /// <summary>
        /// True on rows that came from the reservations list (NOT checked in).
        /// </summary>
        public bool IsReservationRow { get; set; }

        /// <summary>Checked in AND out again today: the member has left.</summary>
        public bool HasLeft { get { return HasCheckOut && !IsCheckedIn; } }

        /// <summary>Left, and comes back before close.</summary>
        public bool ComesBackToday { get { return HasLeft && ResNextStart.HasValue; } }

        /// <summary>Left and not back today: gone for the day.</summary>
        public bool IsDone { get { return HasLeft && !ResNextStart.HasValue; } }

        /// <summary>
        /// The row of a member who is gone for the day sits faded.
        /// </summary>
        public double RowOpacity { get { return IsDone ? 0.55 : 1.0; } }

        /// <summary>'Left 12:31' on the column line.</summary>
        public string LeftAtFmt { get { return CheckOutTime.HasValue ? T.Get("msgLeftAtTime", CheckOutTime.Value.ToString("HH:mm")) : string.Empty; } }

        /// <summary>'Back 15:00' - the line of the comes-back-today bucket.</summary>
        public string BackAtFmt { get { return ResNextStart.HasValue ? T.Get("msgBackAtTime", ResNextStart.Value.ToString("HH:mm")) : string.Empty; } }

        /// <summary>
        /// The 'Left' pill draws only on a reservation row: on a checked-in row the column line
        /// already carries it.
        /// </summary>
        public bool ShowLeftPill { get { return IsReservationRow && HasLeft; } }

        /// <summary>
        /// The status pill: a row never shows BOTH the 'Left' pill and the status.
        /// </summary>
        public bool ShowStatusPill { get { return HasStatusPill && !ShowLeftPill; } }

        /// <summary>'Check in' on a fresh row, 'check in again' on the left rows.</summary>
        public string CheckInCaption { get { return HasLeft ? T.Get("lblCheckInAgain") : T.Get("BTNCHECKIN"); } }

        /// <summary>
        /// Every departure-derived property is listed here, because none of them notifies on its
        /// own; a new property that reads HasLeft or ResNextStart must be added here.
        /// </summary>
        private void RaiseDeparture()
        {
            OnPropertyChanged(nameof(HasLeft));
            OnPropertyChanged(nameof(ComesBackToday));
            OnPropertyChanged(nameof(IsDone));
            OnPropertyChanged(nameof(RowOpacity));
            OnPropertyChanged(nameof(LeftAtFmt));
            OnPropertyChanged(nameof(BackAtFmt));
            OnPropertyChanged(nameof(ShowLeftPill));
            // ShowStatusPill depends on ShowLeftPill, so it is raised together with the departure
            // state as well as through HasStatusPill.
            OnPropertyChanged(nameof(ShowStatusPill));
            OnPropertyChanged(nameof(CheckInCaption));
        }

        /// <summary>
        /// The member's wristband code. Set when a wristband is linked to them;
        /// empty otherwise.
        /// </summary>
        private string _bracelet;
        public string Bracelet
        {
            get { return _bracelet; }
            // HasBracelet reads the field, so changing the code here also changes IsGuest and
            // HasBand, which are raised by this setter as well.
            set { if (Set(ref _bracelet, value)) { OnPropertyChanged(nameof(HasBracelet)); OnPropertyChanged(nameof(IsGuest)); OnPropertyChanged(nameof(HasBand)); OnPropertyChanged(nameof(BraceletLabel)); } }
        }

        /// <summary>Extra persons covered by this one band. 0 = just this member.</summary>
        public int BraceletExtra { get; set; }
        public bool HasBracelet { get { return !string.IsNullOrEmpty(_bracelet); } }

        /// <summary>
        /// The member this row is a GUEST of. 0 when the visitor is nobody's guest.
        /// </summary>
        private int _guestOfMemberId;
        public int GuestOfMemberId
        {
            get { return _guestOfMemberId; }
            // IsGuest is true only for a value above 0, so 0 or a negative id both mean no host.
            set { if (Set(ref _guestOfMemberId, value)) { OnPropertyChanged(nameof(IsGuest)); OnPropertyChanged(nameof(HasBand)); OnPropertyChanged(nameof(BraceletLabel)); } }
        }
        public string GuestOfName { get; set; }
        /// <summary>
        /// A linked wristband wins over the guest link: with a band set, the row is not counted as
        /// a guest even when GuestOfMemberId is above 0.
        /// </summary>
        public bool IsGuest { get { return _guestOfMemberId > 0 && !HasBracelet; } }

        /// <summary>
        /// The logged-on member for a guest visit; 0 on a plain visit.
        /// </summary>
        public int LoggedOnMemberId { get; set; }

        public bool HasBand { get { return HasBracelet || IsGuest; } }

        /// <summary>
        /// A guest visit: a logged-on member is set. A PLAIN visit never is.
        /// </summary>
        public bool IsGuestVisit { get { return LoggedOnMemberId > 0; } }

        /// <summary>
        /// On screen: a guest shows their HOST's first name. Otherwise a linked band shows its
        /// CODE (a "+n" marks a shared band). With neither: the prompt to link a wristband.
        /// </summary>
        public string BraceletLabel { get { if (IsGuestVisit || IsGuest) return T.Get("msgGuestOf", FirstNameOf(GuestOfName)); return HasBracelet ? (BraceletExtra > 0 ? _bracelet + " +" + BraceletExtra : _bracelet) : T.Get("lblLinkWristband"); } }
        /// <summary>
        /// With no usable host name the label falls back to a generic host text; otherwise only the
        /// first space-separated word of the trimmed name is shown.
        /// </summary>
        private static string FirstNameOf(string aName) { return string.IsNullOrWhiteSpace(aName) ? T.Get("lblHostMember") : aName.Trim().Split(' ')[0]; }

        private CheckinStatus _memberStatus = CheckinStatus.NoSubscription;

        /// <summary>
        /// The member's state on today's grid: open balance or subscription validity. Drives the
        /// status pill.
        /// Setting it marks the status as KNOWN.
        /// </summary>
        public CheckinStatus MemberStatus
        {
            get { return _memberStatus; }
            set
            {
                // StatusKnown is set before the equality check, so assigning the same value as the
                // default NoSubscription still marks the status as known and makes the pill
                // appear.
                StatusKnown = true;
                if (Set(ref _memberStatus, value))
                    RaiseStatus();
            }
        }

        /// <summary>
        /// TRUE once a status was actually computed. Rows that are never judged show NOTHING
        /// instead of a validity. The default stays FALSE.
        /// </summary>
        private bool _statusKnown;
        public bool StatusKnown
        {
            get { return _statusKnown; }
            // Each real change raises the pill text, tone and visibility, because MemberStatusText
            // returns empty while the status is unknown.
            set { if (Set(ref _statusKnown, value)) RaiseStatus(); }
        }

        private void RaiseStatus()
        {
            OnPropertyChanged(nameof(MemberStatusText));
            OnPropertyChanged(nameof(StatusTone));
            OnPropertyChanged(nameof(HasStatusPill));
            OnPropertyChanged(nameof(ShowStatusPill));
        }

        /// <summary>
        /// The access verdict's reason. While set it is the pill text.
        /// </summary>
        public string CheckInMessage { get; set; }
        /// <summary>
        /// A verdict exists when a result code was set (0 or above) or a reason text is present;
        /// either one alone is enough.
        /// </summary>
        public bool HasCheckInVerdict { get { return CheckInResult >= 0 || !string.IsNullOrWhiteSpace(CheckInMessage); } }

        /// <summary>
        /// The status pill text: the access verdict's own reason when this visit has one, else
        /// open balance, valid subscription or no valid subscription. Empty until the status is
        /// KNOWN.
        /// </summary>
        public string MemberStatusText { get { if (!string.IsNullOrWhiteSpace(CheckInMessage)) return CheckInMessage.Trim(); if (!StatusKnown) return string.Empty; switch (MemberStatus) { case CheckinStatus.OpenBalance: return T.Get("lblOpenBalance"); case CheckinStatus.Valid: return T.Get("LBLVALID"); default: return T.Get("msgNoValidSubscription"); } } }

        /// <summary>
        /// Colour tone of the status pill: the result code when this visit has one, else the
        /// computed status.
        /// </summary>
        public string StatusTone { get { return CheckInResult >= 0 ? CheckinTone.ForResult(CheckInResult) : CheckinTone.ForStatus(MemberStatus); } }

        /// <summary>
        /// The pill shows whenever there is text: either the verdict's reason, or a status once it
        /// is known.
        /// </summary>
        public bool HasStatusPill { get { return !String.IsNullOrEmpty(MemberStatusText); } }

        /// <summary>
        /// The verdict's result code. -1 = no verdict.
        /// </summary>
        public int CheckInResult { get; set; } = -1;

        public string Num { get { return "#" + MemberId; } }
        public string TimeFmt { get { return CheckInTime.ToString("HH:mm"); } }

        /// <summary>'#2 · Plan' by default, the booking's own line ('13:00 · 18:30') when set.</summary>
        public string SubLine { get { return !String.IsNullOrWhiteSpace(ResSubline) ? ResSubline : Num + " · " + (String.IsNullOrWhiteSpace(Plan) ? "Lid" : Plan); } }

        /// <summary>
        /// Only a positive tab counts; zero and negative amounts show as an em dash.
        /// </summary>
        public bool HasTab { get { return OpenTab > 0; } }
        public string OpenTabFmt { get { return HasTab ? Currency.Fmt(OpenTab) : "—"; } }

        public string Initials
        {
            get
            {
                if (string.IsNullOrWhiteSpace(Name)) return "?";
                string[] aParts = Name.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // With two or more words the initials are the first letter of the first two words,
                // so "Anna de Vries" gives "AD"; a single word gives its first two characters, so
                // "Jo" gives "JO" and "X" gives "X".
                string aIni = aParts.Length >= 2 ? aParts[0].Substring(0, 1) + aParts[1].Substring(0, 1) : Name.Substring(0, Math.Min(2, Name.Length));
                return aIni.ToUpperInvariant();
            }
        }
    }
}
