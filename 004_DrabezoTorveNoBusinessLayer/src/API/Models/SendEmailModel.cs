/*
 * Email request data: token, member id, and address, from, subject, message, cc and bcc strings.
 * The token starts empty and memberid starts at 0.
 */
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class SendEmailModel
    {
        public string token { get; set; } = "";
        public int memberid { get; set; } = 0;
        public string address { get; set; }
        public string from { get; set; }
        public string subject { get; set; }
        public string message { get; set; }
        public string cc { get; set; }
        public string bcc { get; set; }
    }
}
