/*
 * Enumerations for card-service and service request types and their results, device input and
 * output requests, printer and journal status, currency, language, and the service application and
 * its service and script names. Every enum here numbers its members consecutively from 0x00, so a
 * member's value is its position in the list.
 */
namespace RALSALIA.OPI.Message
{
	/// <summary>
	/// AbortRequest is 0x07 here, while ServiceRequestType.AbortRequest is 0x03, so a value can't
	/// be cast from one request enum to the other.
	/// </summary>
	public enum CardServiceRequestType
	{
		CardPayment         = 0x00,
		CashAdvance         = 0x01,
		CardReservation     = 0x02,
		PaymentRefund       = 0x03,
		PaymentReversal     = 0x04,
		CardValidation      = 0x05,
		TicketReprint       = 0x06,
		AbortRequest        = 0x07,
		RepeatLastMessage   = 0x08,
		CardDetection       = 0x09,
	}
	/// <summary>
	/// Several member names also appear in ServiceResponseOverallResult with different values
	/// (TimedOut is 0x05 here and 0x03 there), so convert between the two by name, not by number.
	/// </summary>
	public enum CardServiceResponseOverallResult
	{
		Success                     = 0x00,
		Failure                     = 0x01,
		PrintLastTicket             = 0x02,
		DeviceUnavailable           = 0x03,
		Aborted                     = 0x04,
		TimedOut                    = 0x05,
		FormatError                 = 0x06,
		ParsingError                = 0x07,
		ValidationError             = 0x08,
		MissingMandatoryData        = 0x09,
		ConnectionError             = 0x0A,
		Loggedout                	= 0x0B,
		FlowTimedOut                = 0x0C
	}
	public enum Currency
	{
		CHF = 0x00,
		CHW = 0x01,
		EUR = 0x02
	}
	public enum DeviceRequestType
	{
		Output      = 0x00,
		Input       = 0x01
	}
	public enum DeviceRequestCommand
	{
		GetMenu         = 0x00,
		GetDecimals     = 0x01,
		GetChar         = 0x02,
		GetConfirmation = 0x03
	}
	public enum DeviceResponseInputType
	{
		None        = 0x00,
		Failure     = 0x01,
		Number      = 0x02,
		String      = 0x03,
		Boolean     = 0x04,
		Multiple    = 0x05
	}
	public enum EJournalStatus
	{
		Available   	= 0x00,
		MemoryLow		= 0x01,
		Unavailable     = 0x02
	}
	public enum FlexoScriptName
	{
		rechargeScript = 0x00,
		spendScript = 0x01,
		balanceCheckScript = 0x02,
		cancelScript = 0x03,
		print_from_pos = 0x04
	}
	public enum FlexoServiceName
	{
		Giftcard       = 0x00,
		PosPrinting    = 0x01
	}

	public enum ServiceApplicationID
	{
		Flexo	= 0x00
	}

	/// <summary>
	/// Has the same members and values as PrinterStatus, so a numeric cast between the two lands on
	/// the member of the same name.
	/// </summary>
	public enum JournalPrinterStatus
	{
		Available   	= 0x00,
		PaperLow    	= 0x01,
		PaperEnpty  	= 0x02,
		PrintLocal  	= 0x03,
		Unavailable 	= 0x04
	}
	public enum LanguageCode
	{
		en = 0x00,
		fr = 0x01,
		de = 0x02,
		it = 0x03,
		es = 0x04,
		nl = 0x05
	}
	public enum PrinterStatus
	{
		Available   	= 0x00,
		PaperLow    	= 0x01,
		PaperEnpty  	= 0x02,
		PrintLocal  	= 0x03,
		Unavailable 	= 0x04
	}
	public enum ServiceRequestType
	{
		StartMenu           = 0x00,
		Reconciliation      = 0x01,
		GetCardCircuit      = 0x02,
		AbortRequest        = 0x03,
		Login               = 0x04,
		Logoff              = 0x05,
		GetStatus			= 0x06,
		OnlineAgent			= 0x07
	}
	/// <summary>
	/// Besides request outcomes, the last four members (Activated through UnknownStatus, 0x0A to
	/// 0x0D) report a status rather than a failure.
	/// </summary>
	public enum ServiceResponseOverallResult
	{
		Success                 = 0x00,
		Failure                 = 0x01,
		DeviceUnavailable       = 0x02,
		TimedOut                = 0x03,
		FormatError             = 0x04,
		ParsingError            = 0x05,
		ValidationError         = 0x06,
		MissingMandatoryData    = 0x07,
		ConnectionError         = 0x08,
		FlowTimedOut			= 0x09,
		Activated				= 0x0A,
		Deactivated				= 0x0B,
		DayClosed				= 0x0C,
		UnknownStatus			= 0x0D
	}
}
