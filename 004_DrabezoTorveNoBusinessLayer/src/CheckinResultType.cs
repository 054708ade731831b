namespace Drabezo.TorveNo.BusinessLayer
{
	//LOGGING: If you add a new value (completely AFTER the current last enum value), be sure to:
	//    1) review the logging SP for the new value
	//    2) update the tableview [V_LOGGING_CHECKIN_STATS_DAY_CYCLE]
	public enum CheckInResultType : int
	{
		/// <summary>
		/// Success is 0, so default(CheckInResultType) reads as Success, not Error. Per the note
		/// above, new values go after PartnerCheckInRefused (33).
		/// </summary>
		Error = -100,
		ClubClosedTime = -4,
		ClubNotOpenToday = -3,
		MaxNbrPersonsReached = -2,
		NotCheckedIn = -1,
		Success = 0,
		MemberNotFound = 1,
		NoSubScription = 2,
		Suspended = 3,
		NoTurnsLeft = 4,
		InGracePeriod = 5,
		MaxVisitsInPeriod = 6,
		NotInLimitedHours = 7,
		NoTurnsLeftEnoughForReservation = 8,
		SubscriptionTypeMandatory = 9,
		HasRemainderLeft = 10,
		Blocked = 11,
		NotAllCostsFound = 12,
		WaitingForAdministration = 13,
		AlreadyCheckedIn = 14,
		CheckInToSoon = 15,
		GateOpened = 16,
		HasNegativeCredit = 17,
		NoCreditsLeft = 18,
		NoCreditsLeftEnoughForReservation = 19,
		MultiClubNotAllowed = 20,
		NoReservationsFound = 21,
		CostNotFound =22,
		HasBarTableItems = 23,
		ReservationNotStarted = 24,
		ReservationEnded = 25,
		ReservationMaxPlaces = 26,
		ReservationCancelled = 27,
		NotAllCostsFoundWitAccess =28,
		NotCovidSafe = 29,
		ReservationOtherDay = 30,
		OutboundCheckIn = 31,
		NoAccessCheckInPoint = 32,
		PartnerCheckInRefused = 33
	}
}
