/*
 * Class difficulty levels; None is 0, and AllLevels stands apart at 9.
 */
namespace Drabezo.TorveNo.BusinessLayer.Levels
{
	public enum ClassLevel
	{
		None = 0,
		Beginner = 1,
		Medium = 2,
		Advanced = 3,
		AllLevels = 9
	}
}
