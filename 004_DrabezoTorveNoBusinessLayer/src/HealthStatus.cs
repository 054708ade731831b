/*
 * Implicit values: Ok 0, Info 1, Warning 2, Error 3.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum HealthStatus
	{
		Ok,
		Info,
		Warning,
		Error
	}
}
