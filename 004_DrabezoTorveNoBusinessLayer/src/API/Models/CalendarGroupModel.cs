/*
 * Data carriers that describe a calendar group for API clients: name and image, display switches,
 * booking limits and which booking flows are offered. Neither type holds any logic.
 * CalendarGroupModel embeds a CalendarWizardConfigDTO for the per-channel wizard settings,
 * alongside its own wizard type, list-view flag and view number.
 */
using Drabezo.TorveNo.DataLayer;
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class CalendarGroupModel
    {
        public string Name { get; set; }
        public ImageInfo Image { get; set; }
        public int Id { get; set; }
        public int DaysUpFront { get; set; }
        public bool ShowRooms { get; set; }
        public bool ShowOtherReservations { get; set; }
        public bool ShowMemo { get; set; }
        public bool ShowBookingsCount { get; set; }
        public int OwnerId { get; set; }
        public int GroupViewType { get; set; }
        public bool HasMultiActivity { get; set; }
        public bool HasSlotChooseCoach { get; set; }
        public bool HasFixedStartDate { get; set; }
        public bool HasSlotChooseLocation { get; set; }
        public bool ShowEmployees { get; set; }
        public DateTime MaxReservationDate { get; set; }
        public string ImageUrl { get; set; }
        public bool VisibleWeb { get; set; }
        public bool VisibleMobile { get; set; }

        public CalendarWizardConfigDTO WizardCalendarConfig { get; set; }

        public bool ShowBookingWizardCalendar { get; set; }
        public BookingWizardType BookingWizardType { get; set; }
        public bool BookingWizardListview { get; set; }
        public int BookingWizardView { get; set; }
    }

    /// <summary>
    /// Keeps the wizard calendar and the regular calendar as separate flags for web and for mobile,
    /// so each channel can offer either, both or neither. BookingWizardOnlyViaLink is a fifth,
    /// independent switch.
    /// </summary>
    public class CalendarWizardConfigDTO
    { 
        public bool BookingWizardOnlyViaLink { get; set; }

        public bool HasWizardCalendarMobile { get; set; }
        public bool HasRegularCalendarMobile { get; set; }
        public bool HasWizardCalendarWeb { get; set; }
        public bool HasRegularCalendarWeb { get; set; }

    }
}
