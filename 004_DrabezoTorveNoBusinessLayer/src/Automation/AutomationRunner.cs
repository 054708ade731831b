using System.Net.Mail;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json.Linq;
using MailKit.Net.Smtp;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
}
