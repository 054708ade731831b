using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models.BookingWizard
{
    /// <summary>
    /// What the booking wizard hands in to be priced: its reservation lines, the chosen slot and
    /// the articles added to the booking.
    /// </summary>
    public class BookingWizardContainerDT
    {
        public List<BookingWizardGetDT> BookingWizardData { get; set; }
        public BookingWizardSlotDT SlotData { get; set; }
        public List<BookingWizardArticleDT> Articles { get; set; }
    }

    /// <summary>One reservation line of the wizard: a calendar item booked for a number of places.</summary>
    public class BookingWizardGetDT
    {
        public int CalendarItemId { get; set; }
        public int BookingCount { get; set; }
        public decimal TotalAmount { get; set; }
        public DateTime BookingDate { get; set; }
    }

    /// <summary>The slot picked in the wizard, with the activities its window combines.</summary>
    public class BookingWizardSlotDT
    {
        public string ActivityId { get; set; }
        public DateTime SelectedDate { get; set; }
        public decimal Cost { get; set; }
        public int Persons { get; set; }
        public List<FreeSlotDT> Slots { get; set; }
        public List<BookingWizardSlotSegmentDT> ActivitySegments { get; set; }
    }

    /// <summary>One activity part of a slot window.</summary>
    public class BookingWizardSlotSegmentDT
    {
        public string ActivityId { get; set; }
    }

    /// <summary>An article added to the booking.</summary>
    public class BookingWizardArticleDT
    {
        public int Id { get; set; }
        public int Quantity { get; set; }
        public decimal RowTotal { get; set; }
    }

    /// <summary>One price a member can choose for an activity.</summary>
    public class BookingWizardPriceDT
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        public decimal OriginalAmount { get; set; }
    }

    /// <summary>How many places are booked at one price.</summary>
    public class BookingWizardPriceCountDT
    {
        public int PriceId { get; set; }
        public int Count { get; set; }
    }

    /// <summary>A calendar item offered by the wizard within a calendar group.</summary>
    public class BookingWizardCalendarItemDT
    {
        public int Id { get; set; }
        public DateTime StartTime { get; set; }
    }
}
