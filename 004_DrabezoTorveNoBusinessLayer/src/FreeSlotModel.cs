/*
 * Two plain data holders for free-slot results. One holds a slot string with a disabled flag; the
 * other adds optional employee details and room details, which stay null unless they are set.
 */
using System;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class FreeSlotModel
    {
        public String FreeSlots { get; set; }
        public bool IsDisabled { get; set; }
    }

    public class FreeSlotResourceModel
    {
        public String FreeSlots { get; set; }
        public bool IsDisabled { get; set; }
        public Int32? EmployeeId { get; set; } = null;
        public String EmployeeName { get; set; } = null;
        /// <summary>
        /// EmployeeHasImage is a plain bool and defaults to false, unlike the nullable employee and
        /// room fields.
        /// </summary>
        public bool EmployeeHasImage { get; set; }
        public String EmployeeImageHash { get; set; } = null;
        public Int32? RoomId { get; set; } = null;
        public String RoomDescription { get; set; } = null;
    }
}
