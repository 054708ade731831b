namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Why a BookingAccess row was not admitted/consumed.
	/// </summary>
	public enum BookingAccessRefusal
	{
		/// <summary>
		/// Numbering starts at 1; 0 has no name as a refusal reason.
		/// </summary>
		OpenItem = 1,
		UnknownSubscription = 2,
		UnknownItem = 3,
		UndoNotAvailable = 4
	}
}
