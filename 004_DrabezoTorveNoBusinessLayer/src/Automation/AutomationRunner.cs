using System.Net.Mail;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using MailKit.Net.Smtp;
using Drabezo.TorveNo.BusinessLayer.Mailchimp;
using Drabezo.TorveNo.BusinessLayer.Security;
using Drabezo.TorveNo.BusinessLayer.TicketsAndPasses;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
}
