/*
 * Booking wizard layout; Day is zero and thus the default value.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public enum BookingWizardView
    {
	    Day = 0,
	    List = 1,
	    HourGrid = 2
    }
}
