/*
 * Request body for fetching an employee's calendar items. By default it asks for one day, with
 * OldItems set to "1".
 */
using Drabezo.TorveNo.DataLayer;
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class EmployeeCalendarItemsGetRequestDT
    {
        public string OldItems { get; set; } = "1";
        public DateTime DateFrom { get; set; }
        public int Id { get; set; }
        public int Days { get; set; } = 1;
    }
}
