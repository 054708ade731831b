/*
 * Pairs a checksum string with a new password.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public struct InviteRequestDT
    {
        public string Checksum { get; set; }
        public string NewPassword { get; set; }
    }
}
