/*
 * Describes an issued token: its numeric id and GUID, the holder's name, an optional member or
 * employee id, and its creation and valid-until times.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class TokenModel
    {
        public int TokenId { get; set; }
        public Guid TokenNo { get; set; }
        public string FullName { get; set; }
        public int? MemberId { get; set; }
        public int? EmployeeId { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime TokenValidUntil { get; set; }
    }
}
