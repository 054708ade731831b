/*
 * Delivery channel flags; MailAndSms is 1 | 2, which is 3.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum CalendarMessageChannel : byte
	{
		Mail = 1,
		Sms = 2,
		MailAndSms = Mail | Sms
	}
}
