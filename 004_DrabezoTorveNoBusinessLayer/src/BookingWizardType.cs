/*
 * Booking wizard setting; zero means Disabled and is the enum's default.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public enum BookingWizardType
    {
	    Disabled = 0,
	    BookingWizard = 1,
	    SlotWizard = 2
    }
}
