/*
 * Plain data classes that carry posted values for reservation recurrence and payment reservation
 * requests; they hold only auto-properties, with no validation or logic.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ReservationRecurrencePostModel
    {
        public int CalendarItemId { get; set; }

        public int MemberId { get; set; }

        public DateTime From { get; set; }

        public DateTime To { get; set; }

        public bool HasActivityTime { get; set; }

        public string ActivityTime { get; set; }

        public int Quantity { get; set; }

        public bool Weekly { get; set; }

        public bool HasEmployeeFilter { get; set; }

        public bool HasSubstractVisit { get; set; }

        public bool HasAskSubstract { get; set; }

        public string PromptState { get; set; }

        public string PromptConfirmation { get; set; }

        public bool HasCallbackFunction { get; set; }

        /// <summary>
        /// Nullable, so an unset state date can be told apart from a real DateTime value.
        /// </summary>
        public DateTime? LastStateDate { get; set; }

        public int CounterOk { get; set; }

        public int CounterNo { get; set; }

        public int Counter { get; set; }

        public Employee LoggedOnEmployee { get; set; }

        public bool HasConfirmation { get; set; }

        /// <summary>
        /// Each entry pairs an integer Key with a bool Value; nothing here checks keys for range or
        /// duplicates.
        /// </summary>
        public List<CustomDayWeekModel> DayOfWeek { get; set; }
    }


    public class CustomDayWeekModel
    {
        public int Key { get; set; }

        public bool Value { get; set; }
    }

    /// <summary>
    /// Independent of the recurrence model; no property links the two classes.
    /// </summary>
    public class PaymentReservationPostModel
    {
        public int PaymentId { get; set; }

        public string Description { get; set; }

        public int SequenceNo { get; set; }

        public decimal CostPrice { get; set; }
    }
}
