/*
 * Application kinds numbered 0 to 13, with UNKNOWN as the zero default for unset values.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
	public enum AppType
	{
		UNKNOWN = 0,
		TORVENO = 1,
		MYTORVENO = 2,
		MYTORVENOCORE = 3,
		APP = 4,
		API = 5,
		BARTENDER = 6,
		BARTENDERWPF = 7,
		GENAPI = 8,
		LOGS = 9,
		TANKKCORE = 10,
		DEVICEMANAGER = 11,
		SUPPORT = 12,
		CLUBMAINTENANCE =13
	}
}
