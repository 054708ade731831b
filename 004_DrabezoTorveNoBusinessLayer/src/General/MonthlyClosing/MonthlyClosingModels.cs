/*
 * Monthly closing steps, numbered 1 to 8 and ending with Close, and a status for each step whose
 * default value 0 is Open.
 */
namespace Drabezo.TorveNo.BusinessLayer.General.MonthlyClosing
{
	public enum MonthlyClosingStep
	{
		MirorelSepa = 1,
		MirorelInvoices = 2,
		SmsUsage = 3,
		TorveNoSepa = 4,
		TorveNoInvoices = 5,
		MollieImport = 6,
		MollieInvoices = 7,
		Close = 8
	}

	public enum MonthlyClosingStepStatus
	{
		Open = 0,
		Done = 1,
		Skipped = 2,
		Failed = 3
	}
}
