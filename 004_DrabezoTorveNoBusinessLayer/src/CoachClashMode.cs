/*
 * Coach clash handling: Refuse, Skip or Allow, with Refuse as the default.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum CoachClashMode
	{
		Refuse = 0,
		Skip = 1,
		Allow = 2
	}
}
