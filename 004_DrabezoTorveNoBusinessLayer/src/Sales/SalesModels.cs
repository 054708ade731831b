/*
 * Sales enums for config item types, lead handling, sale results, sources, statuses and step
 * types, each member with an explicit number.
 */
namespace Drabezo.TorveNo.BusinessLayer.Sales
{
	public enum ConfigItemType
	{
		Source = 1,
		ReasonNotSignIn = 2,
		ReasonForExit = 10,
		MethodOfExit = 11,
		ReasonNotProlong = 12,
		CallScriptSales = 20,
		CallScriptSignOut = 21
	}

	public enum InviteLeadMode
	{
		Never = 0,
		Ask = 1,
		Always = 2
	}

	public enum LeadPhase
	{
		New = 0,
		Contacted = 1,
		Appointment = 2,
		AfterVisit = 3,
		Closed = 4
	}

	public enum LeadResultKind
	{
		Normal = 0,
		Appointment = 1,
		Move = 2,
		NoAnswer = 3,
		LaterCall = 4,
		End = 5
	}

	public enum MailMode
	{
		Auto = 0,
		Collect = 1
	}

	/// <summary>
	/// Numbering starts at 6, so default(SaleResultType) is 0 and matches no named member.
	/// </summary>
	public enum SaleResultType
	{
		ActiveInscription = 6,
		PassiveInscription = 7,
		NoInscription = 9
	}

	public enum SaleSourceType
	{
		Undefined = 0,
		Prospect = 1,
		CallIn = 2,
		WalkIn = 3,
		MailIn = 4,
		Referral = 5
	}

	public enum SaleStatusType
	{
		/// <summary>
		/// Created is -1, so default(SaleStatusType) is Interrupted, not Created.
		/// </summary>
		Created = -1,
		Interrupted = 0,
		Planned = 1,
		Finished = 2
	}

	public enum StepType
	{
		Sale = 1,
		Reference = 2,
		ServiceCall = 3,
		ExitTalk = 4
	}
}
