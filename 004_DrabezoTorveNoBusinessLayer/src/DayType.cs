/*
 * Monday to Sunday are 1 to 7; 0, 8 and 9 name groups of days.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum DayType
	{
		AllDays = 0,
		Monday = 1,
		Tuesday = 2,
		Wednessday = 3,
		Thursday = 4,
		Friday = 5,
		Saturday = 6,
		Sunday = 7,
		Weekdays = 8,
		Weekend = 9
	}
}
