/*
 * API areas, numbered 0 to 9, starting with General.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum ApiNamespace
	{
		General = 0,
		Employee = 1,
		Members = 2,
		Planner = 3,
		Leads = 4,
		Financial = 5,
		Checkin = 6,
		Io = 7,
		Chat = 8,
		Coach = 9
	}
}
