/*
 * Birthday action window: none, or a day, week or month.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum ActionBirthdayMode
	{
		None = 0,
		Day = 1,
		Week = 2,
		Month = 3
	}
}
