/*
 * Client display app kinds, with Undefined as the zero default.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum ClientDisplayAppType
	{
		Undefined = 0,
		Kiosk = 1,
		TorveNo = 2,
		ClubCheckInApp = 3,
		Mirorel = 4
	}
}
