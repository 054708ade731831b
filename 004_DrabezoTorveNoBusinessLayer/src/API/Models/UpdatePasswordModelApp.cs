/*
 * Value type carrying a token, member and employee ids, and the new password.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct UpdatePasswordModelApp
    {
        public string Token { get; set; }
        public int MemberId { get; set; }
        public int EmployeeId { get; set; }
        public string NewPassword { get; set; }
    }
}
