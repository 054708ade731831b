/*
 * Defines the numeric schedule types stored in the schedule_type column: note, in and out.
 */
namespace Drabezo.TorveNo.BusinessLayer;

public class ScheduleTypes {
	public enum Type {
		Note = 0,
		EmpIn = 1,
		EmpOut = 2,
	}
}
