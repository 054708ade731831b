/*
 * Uppercase string keys naming entity kinds; as consts, their values are copied into any assembly
 * that uses them.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public static class ChangeLogEntity
	{
		public const string PosItem = "POSITEM";
		public const string Activity = "ACTIVITY";
		public const string MultiActivity = "MULTIACTIVITY";
		public const string ClientDisplay = "CLIENTDISPLAY";
		public const string PosPoint = "POSPOINT";
		public const string Maintenance = "MAINTENANCE";
	}
}
