namespace ClubBarTender
{
	/// <summary>
	/// What a line of the list of today is besides a sale: MemberPaymentFactory.GetDataByQuery
	/// marks money put in or taken out of the drawer with credit_sequence_no -2.
	/// </summary>
	public enum PosMovementDirection
	{
		ToOwner = -2
	}
}
