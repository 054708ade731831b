/*
 * Two check-in shapes. A value type describes one member check-in with status, colours, point,
 * times and picture. A request class carries a UID, a signal and point, owner, picture and member
 * ids.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct MemberCheckInModel
    {
        public string FullName { get; set; }
        public int Id { get; set; }
        public int MemberId { get; set; }
        public int OwnerId { get; set; }
        public int Status { get; set; }
        public string Subscription { get; set; }
        public string CheckInMessage { get; set; }
        public string CheckInColorHtml { get; set; }
        public string CheckInTextColor { get; set; }
        public string PointName { get; set; }
        public int PointId { get; set; }
        public DateTime CheckInTime { get; set; }
        /// <summary>
        /// CheckOutTime can be null. CheckInTime always holds a value, and a default instance has
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? CheckOutTime { get; set; }
        public string ReservationStatus { get; set; }
        public ImageInfo Picture { get; set; }
        public string PictureUrl { get; set; }
    }

    public class CheckinSignalRequestDTO
    {
        public string UID { get; set; }
        public int Signal { get; set; }
        /// <summary>
        /// CheckinPointId, Owner and Picture default to 1, and MemberId defaults to -1.
        /// </summary>
        public int CheckinPointId { get; set; } = 1;
        public int Owner { get; set; } = 1;
        public int Picture { get; set; } = 1;
        public int MemberId { get; set; } = -1;
    }
}
