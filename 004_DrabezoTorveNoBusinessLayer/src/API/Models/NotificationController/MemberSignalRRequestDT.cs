/*
 * Carries a token, a data string, a sender label and an id in one request.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models.NotificationController
{
    public class MemberSignalRRequestDT
    {
        public string Token { get; set; }
        public string Data { get; set; }
        public string From { get; set; }
        public int Id { get; set; }
    }
}
