namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Codes are grouped by range: 1-3 session, 10 coach, 100-109 member and booking, 200 Success,
	/// 301-305 employee and access. 0 has no name.
	/// </summary>
	public enum AppStatusCode
	{
		WARNING = -2,
		GENERALERROR = -1,
		SESSIONNOTINITIALISED = 1,
		NOTLOGGEDON = 2,
		INVALIDTOKEN = 3,

		COACHNOTINSTALLED = 10,

		MEMBERNOTFOUND = 100,
		MEMBERBLOCKED = 101,
		INVALIDPASSWORD = 102,

		NOWAITINGLIST = 103,
		CANNOTBECANCELLED = 104,
		RESERVATIONNOTFOUND = 105,
		NOCALENDARITEMS = 106,
		RESERVATIONFAILED = 107,
		CANCELLEDTOLATE = 108,

		DEVICEIDINUSE = 109, //Api // Er is reeds ergens gebooked voor de opgegeven deviceid

		/// <summary>
		/// De sessie is geslaagd
		/// </summary>
		Success = 200,
		/// <summary>
		/// De medewerker is niet gevonden
		/// </summary>
		EMPLOYEENOTFOUND = 301,
		/// <summary>
		/// De ingegeven login access code klopt niet met de access code die in de database staat
		/// </summary>
		INVALIDLOGINACCESSCODE = 302,

		EMPLOYEENOTACTIVE = 303,
		
		NOACCESS = 304,

		NOTIMPLEMENTED = 305
	}
}
