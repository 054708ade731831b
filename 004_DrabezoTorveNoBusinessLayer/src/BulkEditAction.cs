/*
 * Bulk edit choices: change times, change memo, or delete.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum BulkEditAction
	{
		ChangeTimes = 0,
		ChangeMemo  = 1,
		Delete      = 2
	}
}
