/*
 * Sends a mail through a given SmtpClient and reports the outcome as text: an empty string on
 * success, the exception message on failure.
 */
using System;
using System.Net.Mail;

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    public class SMTP
    {
        /// <summary>
        /// Extends MailMessage with message ids and a store flag, none of which SendMail reads.
        /// </summary>
        public class PlannerMailMessage : MailMessage
        {
            public Int32 MessageId = 0;
            public Int32 OriginalMessageId = 0;
            public Boolean StoreMessage = false;
        }


        public String SendMail(SmtpClient aMailClient, PlannerMailMessage aMail)
        {
            try
            {
                aMailClient.Send(aMail);
            }
            catch (Exception Ex)
            {
                return Ex.Message;
            }
            return string.Empty;
        }

    }

}
