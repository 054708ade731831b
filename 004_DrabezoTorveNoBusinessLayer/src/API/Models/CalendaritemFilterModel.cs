/*
 * Two request shapes for reading calendar items over a span of days; the second is typed and
 * paged.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class CalendarItemFilterModel
    {
        public int CalendarGroupId { get; set; }
        public string FromDate { get; set; }
        public int Days { get; set; } = 1;
        public string Filter { get; set; } = "";

        public string Level { get; set; } = "";

        public string Language { get; set; } = "";
    }
    public class CalendarItemsRequestDT
    {
        public int CalendarGroupId { get; set; }
        /// <summary>
        /// This FromDate is a nullable DateTime, unlike the string FromDate above.
        /// </summary>
        public DateTime? FromDate { get; set; }
        public int Days { get; set; } = 1;
        public string Filter { get; set; } = "";
        /// <summary>
        /// Paging defaults to Offset 1 and Limit 20.
        /// </summary>
        public int Offset { get; set; } = 1;
        public int Limit { get; set; } = 20;

        public string Level { get; set; } = "";

        public string Language { get; set; } = "";
    }
}
