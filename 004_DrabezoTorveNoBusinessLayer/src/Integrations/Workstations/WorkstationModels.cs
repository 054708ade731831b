/*
 * String codes for club workstation access: the client, the permission outcome, the session kind,
 * and whether a session only views or also controls.
 */
namespace Drabezo.TorveNo.BusinessLayer.Integrations.Workstations
{
	public static class ClubWorkstationClient
	{
		public const string TorveNo = "cp";
		public const string Support = "support";
	}

	public static class ClubWorkstationPermission
	{
		/// <summary>
		/// Permission values are lowercase strings; NotAsked is stored as "not-asked", with a
		/// hyphen, unlike its member name.
		/// </summary>
		public const string Granted = "granted";
		public const string Refused = "refused";
		public const string Timeout = "timeout";
		public const string NotAsked = "not-asked";
		public const string Silent = "silent";
	}

	public static class ClubWorkstationSessionKind
	{
		public const string Session = "session";
		public const string Screenshot = "screenshot";
		public const string Ask = "ask";
		public const string Clipboard = "clipboard";
	}

	public static class ClubWorkstationSessionMode
	{
		public const string View = "view";
		public const string Control = "control";
	}
}
