namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// There is no 0, so default(AppMsgType) has no name.
	/// </summary>
	public enum AppMsgType
	{
		ERROR = -1,
		// ReSharper disable once InconsistentNaming
		INFORMATION = 1,
		WARNING = 2,
		QUESTION = 3 // meldingtype voor opmaak van het applicatieberichtvenster
	}
}
