/*
 * Fixed codes for the fill boost automation: string states for a class, plus byte-backed enums for
 * invite status, run kind, planner message moment and who cancelled a reservation.
 */
namespace Drabezo.TorveNo.BusinessLayer.Automation
{
	public static class FillBoostClassState
	{
		/// <summary>
		/// The stored values are short lowercase codes that differ from the member names
		/// (NotGroupClass is "nogroup", OutsideWindow is "window"), so compare against these
		/// constants, not against nameof.
		/// </summary>
		public const string Eligible = "eligible";
		public const string Boosted = "boosted";
		public const string Off = "off";
		public const string Excluded = "excluded";
		public const string NotGroupClass = "nogroup";
		public const string OutsideWindow = "window";
		public const string AboveThreshold = "threshold";
		public const string TooFewBookings = "minbookings";
		public const string WaitingList = "waitlist";
		public const string Full = "full";
		public const string AutoCancel = "autocancel";
		public const string Cancelled = "cancelled";
		public const string Started = "started";
		public const string Enough = "enough";
	}

	public enum FillBoostInviteStatus : byte
	{
		Queued = 0,
		Sent = 1,
		Opened = 2,
		Clicked = 3,
		Booked = 4,
		Skipped = 5,
		Failed = 6
	}

	public enum FillBoostRunKind : byte
	{
		Daily = 1,
		Hourly = 2,
		Manual = 3
	}

	public enum PlannerMessageMoment : byte
	{
		None = 0,
		Confirmation = 1,
		Reminder = 2,
		Cancellation = 3
	}

	public enum ReservationCancelledBy : byte
	{
		Member = 0,
		Staff = 1,
		Club = 2
	}
}
