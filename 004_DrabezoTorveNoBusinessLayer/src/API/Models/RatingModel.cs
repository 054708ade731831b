/*
 * Request body for rating a notification: a token, the rating and a comment that defaults to
 * empty.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class RatingModel
    {
        public string Token { get; set; }
        public int NotificationId { get; set; }
        public int Rating { get; set; }
        public string Comment { get; set; } = "";
    }
}
