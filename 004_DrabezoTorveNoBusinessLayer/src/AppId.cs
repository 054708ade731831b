namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// TorveNo processes are internally identified by an applicatie id. This id should exactly match metaid in the
	/// database
	/// </summary>
	public enum AppId
	{
		/// <summary>
		/// Per the note above, numbers must match the database metaid; never renumber an entry.
		/// </summary>
		TorveNo = 1,
		ClubCheckIn = 2,
		BarTender = 3
	}
}
