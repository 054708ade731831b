/*
 * Value type for one waiting-list entry: ids, booking time, calendar, quantity, names and nested
 * member details.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct WaitingListItemModel
    {
        public int Id { get; set; }
        public int MemberId { get; set; }
        /// <summary>
        /// BookedOn is non-nullable, so a default instance holds DateTime.MinValue.
        /// </summary>
        public DateTime BookedOn { get; set; }
        public int CalendarId { get; set; }
        public int Quantity { get; set; }
        public string FullName { get; set; }
        public string ShortName { get; set; }
        public GetMemberResultV1 MemberDetails { get; set; }
    }
}
