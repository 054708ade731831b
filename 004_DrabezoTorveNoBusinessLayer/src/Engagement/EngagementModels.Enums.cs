namespace Drabezo.TorveNo.BusinessLayer.Engagement
{
	public enum BadgeRuleType
	{
		Manual = 0,
		VisitsTotal = 1,
		StreakLength = 2,
		FirstReservation = 3,
		ReferralsConverted = 4,
		MemberYears = 5
	}

	public enum BuddyPassPeriod
	{
		Month = 1,
		Year = 2,
		Unlimited = 3
	}

	public enum BuddyPassStatus
	{
		Issued = 1,
		Used = 2,
		Expired = 3,
		Cancelled = 4,
		Refused = 5
	}

	public enum ReferralChannel
	{
		Link = 1,
		Buddy = 2,
		Staff = 3
	}

	// Who made a buddy pass (STBUDDYPASS.source); the member's own passes are counted against the limit.
	public enum BuddyPassSource
	{
		Member = 1,
		Staff = 2
	}

	// STREFERRAL.review_state: 1 waits for a review (2 approved, 3 rejected are written by the review).
	public enum ReferralReviewState
	{
		None = 0,
		Pending = 1
	}

	public enum ReferralConversionEvent
	{
		Registered = 1,
		MembershipSold = 2,
		FirstPaid = 3
	}

	/// <summary>
	/// The values jump from 4 to 8, so do not assume they are consecutive.
	/// </summary>
	public enum ReferralStatus
	{
		Lead = 1,
		Member = 2,
		Converted = 3,
		Rewarded = 4,
		/// <summary>
		/// Rejected and ClawedBack are numbered apart from the normal path.
		/// </summary>
		Rejected = 8,
		ClawedBack = 9
	}

	/// <summary>
	/// Week is 1, Day 2, Month 3; the numbers do not follow period length.
	/// </summary>
	public enum StreakPeriod
	{
		Week = 1,
		Day = 2,
		Month = 3
	}

	public enum VisitSource
	{
		CheckIn = 1,
		Reservation = 2,
		Manual = 3,
		Backfill = 4
	}
}
