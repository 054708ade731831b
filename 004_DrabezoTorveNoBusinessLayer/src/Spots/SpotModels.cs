/*
 * Floor plan and spot values: string codes for element kind, numbering, spot status and spot type,
 * plus enums for spot assignment, fill order, history, mode and state.
 */
namespace Drabezo.TorveNo.BusinessLayer.Spots
{
	public static class FloorPlanElementKind
	{
		public const string Spot = "spot";
		public const string Instructor = "instructor";
		public const string Object = "object";
		public const string Label = "label";
	}

	public static class FloorPlanNumbering
	{
		/// <summary>
		/// InstructorFirst holds the same string "instructor" as FloorPlanElementKind.Instructor,
		/// so a stored value only makes sense together with the field it came from.
		/// </summary>
		public const string InstructorFirst = "instructor";
		public const string ReadingOrder = "reading";
		public const string Manual = "manual";
	}

	public static class FloorPlanSpotStatus
	{
		public const string Active = "active";
		public const string OutOfOrder = "outoforder";
		public const string Hidden = "hidden";
	}

	public static class FloorPlanSpotType
	{
		public const string Standard = "standard";
		public const string Premium = "premium";
		public const string Accessible = "accessible";
	}

	public enum SpotAssignedBy
	{
		Member = 0,
		Staff = 1,
		Auto = 2,
		Migration = 3
	}

	public enum SpotFillOrder
	{
		FrontFirst = 0,
		Spread = 1,
		NumberSequence = 2
	}

	public enum SpotHistoryAction
	{
		Assigned = 1,
		Changed = 2,
		Released = 3,
		Unassigned = 4
	}

	public enum SpotMode
	{
		Off = 0,
		Optional = 1,
		Required = 2
	}

	public enum SpotRowState
	{
		/// <summary>
		/// Held, Reserved and Blocked keep the same numbers as in SpotState, so a cast maps each
		/// one to the same-named SpotState member, e.g. Reserved 2.
		/// </summary>
		Held = 1,
		Reserved = 2,
		Blocked = 3
	}

	public enum SpotState
	{
		Free = 0,
		Held = 1,
		Reserved = 2,
		Blocked = 3,
		Unavailable = 4,
		NotInClass = 5
	}
}
