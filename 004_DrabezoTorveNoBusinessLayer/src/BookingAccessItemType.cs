namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Kind of slot a BookingAccess row points at.
	/// </summary>
	public enum BookingAccessItemType : byte
	{
		/// <summary>
		/// Stored as a byte starting at 1; default value 0 names no kind.
		/// </summary>
		Calendar = 1,
		Activity = 2
	}
}
