/*
 * Holds the data shapes passed around the booking wizard: calendar-group settings with their
 * items, a popup question with its values, date and activity filters, paging requests, and free
 * time slots with the employee or room that offers them. None of these types has logic; unset
 * values keep the language defaults.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;


namespace Drabezo.TorveNo.BusinessLayer.API.Models.BookingWizard
{
    public class BookingWizardCalendarReservationPopupTypeDT
    {
        public PopupType PopupType { get; set; }
        public string PopupQuestion { get; set; }
        public List<PopupTypeValuesModel> PopupValues { get; set; }
    }

    public class BookingWizardCalendarDisableDatesDT
    {
        /// <summary>
        /// The calendar group is nullable so a request can leave it out, and the type carries both
        /// a single ActivityId and an ActivityIds list without choosing between them.
        /// </summary>
        public int? CalendarGroupId { get; set; }
        public string ActivityId { get; set; }
        public List<string> ActivityIds { get; set; }
    }

    public class FreeSlotDT
    {
        /// <summary>
        /// Start and stop times are strings, so whoever fills them decides their format.
        /// </summary>
        public String StartTime { get; set; }
        public String StopTime { get; set; }
        public bool HasDisabled { get; set; }

        public int? EmployeeId { get; set; }
        public String EmployeeName { get; set; }
        public String EmployeeImageUrl { get; set; }
        public List<String> EmployeeLanguages { get; set; }

        public int? RoomId { get; set; }
        public String RoomDescription { get; set; }
    }

    public class GetBookingWizardActivitiesModelDT
    {
        public int? CalendarGroupId { get; set; }
        /// <summary>
        /// DateFrom is a non-nullable DateTime, so an unset value arrives as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime DateFrom { get; set; }
        public string ActivityId { get; set; }
        public List<string> ActivityIds { get; set; }
        public bool PerResource { get; set; }
        public string PromoCode { get; set; }
    }

    public class SlotWizardResourceDT
    {
        public string Slot { get; set; }
        public int? EmployeeId { get; set; }
        public int? RoomId { get; set; } 
    }

    public class BookingWizardActivitiesGetRequestDTO
    {
        public int? CalendarGroupId { get; set; }
        /// <summary>
        /// Paging values are zero when not sent, and this type checks no range.
        /// </summary>
        public int PageSize { get; set; }
        public int PageNumber { get; set; }
    }

    /// <summary>
    /// SEE ALSO API 143 Booking Wizard Calendar Item
    /// </summary>
    public class BookingWizardCalendarGroupDT
    {
        /// <summary>
        /// Bundles one calendar group's display switches with its calendar items and the HTML shown
        /// when there are no records.
        /// </summary>
        public int CalendarGroupId { get; set; }
        public bool HasEmployeeView { get; set; }
        public bool WebShowRooms { get; set; }
        public bool WebShowEmployee { get; set; }
        public bool HasSelectOnlySingleActivity { get; set; }
        public bool ShowCountReservations { get; set; }
        public bool ShowMaxAvailable { get; set; }
        public List<BookingWizardCalendarItemDT> CalendarItems { get; set; }
        public string NoRecordsHtml { get; set; }
    }
}
