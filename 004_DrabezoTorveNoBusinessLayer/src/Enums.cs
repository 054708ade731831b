/// <summary>
/// Both enums sit outside any namespace; BookingType runs from Undefined (-100) to OnlyPPU (3), and
/// FinancialInterfaceMode uses -1 for Disabled.
/// </summary>
public enum BookingType
{
	Undefined = -100,
	CannotBook = -10,
	CannotBookMissingPlayer = -9,
	CannotBookFullyBooked = -8,
	CannotBookMissingAnswer = -7,
	CannotBookFullyBookedAddWaitingList = -6,
	OnlyClubBalanceNotEnough = -2,
	OnlySubNotFound = -1,
	BookToContinue = 0,
	PPUorCBNotFound = 1,
	PPUorBuySub = 2,
	OnlyPPU = 3
}

public enum FinancialInterfaceMode
{
	Disabled = -1,
	Manual = 0,
	AutomaticImportWithProcessing = 1,
	AutomaticImportNoProcessing = 2,
	NoImportAutomaticProcessing = 3
}
