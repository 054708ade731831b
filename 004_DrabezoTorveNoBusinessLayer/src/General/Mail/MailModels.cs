/*
 * Mail and SMS enums: the replace mode and duration unit default to None (0), and ratings rise
 * from Poor at 0 to Excellent at 4.
 */
namespace Drabezo.TorveNo.BusinessLayer.General.Mail
{
	public enum ComposedSmsReplace
	{
		None = 0,
		Member = 1,
		Employee = 2
	}

	public enum MailCampaignDurationUnit
	{
		None = 0,
		Minutes = 1,
		Hours = 2,
		Days = 3
	}

	public enum MailCampaignRating
	{
		Poor = 0,
		Fair = 1,
		Good = 2,
		VeryGood = 3,
		Excellent = 4
	}
}
