/*
 * Asks for a logon invitation for a member or employee; its id is excluded from serialization.
 */
using System.Runtime.Serialization;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class LogonInvitationRequestDTO
    {
        [IgnoreDataMember]
        public int Id { get; set; }
        public bool IsEmployeeType { get; set; }
    }
}
