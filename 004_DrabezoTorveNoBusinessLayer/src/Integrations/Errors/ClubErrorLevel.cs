/*
 * Level names for club errors, stored as strings equal to the member names.
 */
namespace Drabezo.TorveNo.BusinessLayer.Integrations.Errors
{
	public static class ClubErrorLevel
	{
		public const string Error = "Error";
		public const string Info = "Info";
	}
}
