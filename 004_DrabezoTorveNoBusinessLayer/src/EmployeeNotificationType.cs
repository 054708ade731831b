/*
 * Both equals Reservation | Cancellation numerically (1 | 2 = 3).
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum EmployeeNotificationType
	{
		None = 0,
		Reservation = 1,
		Cancellation = 2,
		Both = 3
	}
}
