/*
 * Club info results; values are spaced at 0, 1, 2, 10 and 20.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum ClubInfoReturn
	{
		Success = 0,
		Fail = 1,
		NoNetwork = 2,
		LicenseDateChanged = 10,
		UpgradePushed = 20
 	}
}
