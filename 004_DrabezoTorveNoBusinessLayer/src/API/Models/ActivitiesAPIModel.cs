/*
 * Value types describing an activity for the API: ids, description colour, amount bounds and a
 * start and stop time split into hour and minute fields. The nested structs below describe the
 * linked employees, prices and rooms. Copies of these structs share the same three List instances,
 * because List properties hold references.
 */
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct ActivitiesAPIModel
    {
        public int Id { get; set; }
        public string ActivityId { get; set; }
        public string DescriptionColor { get; set; }
        public decimal MaxAmount { get; set; }
        public decimal MinAmount { get; set; }
        public int StartTimeHour { get; set; }
        public int StartTimeMinute { get; set; }
        public int StopTimeHour { get; set; }
        public int StopTimeMinute { get; set; }
        /// <summary>
        /// In a default struct instance all three lists are null, so check them before iterating.
        /// </summary>
        public List<AcitivityEmployeeModel> Employees { get; set; }
        public List<AcitivityPriceModel> Prices { get; set; }
        public List<AcitivityRoomModel> Rooms { get; set; }
        public bool HasMaxAmount { get; set; }
        public bool Private { get; set; }
    }
    public struct AcitivityEmployeeModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string HexColor { get; set; }
    }
    public struct AcitivityPriceModel
    {
        public string Id { get; set; }
        public string Description { get; set; }
    }
    public struct AcitivityRoomModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }

}
