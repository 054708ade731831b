/*
 * Kind of item an action targets: an article or an activity.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum ActionTargetType
	{
		Article = 0,
		Activity = 1,
	}
}
