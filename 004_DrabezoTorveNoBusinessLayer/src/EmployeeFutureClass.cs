using System;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>Een open afspraak van een medewerker, zoals opgehaald door EmployeeServiceDates.FutureClasses.</summary>
    public class EmployeeFutureClass
    {
        /// <summary>
        /// Filled from cal_id; Title is empty and CalendarGroupId is 0 when their columns are NULL.
        /// </summary>
        public int CalendarItemId { get; set; }
        public string Title { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public int CalendarGroupId { get; set; }
    }
}
