/*
 * Offers two mail helpers that report failure as the exception message and success as an empty
 * string. One checks that an SMTP host resolves and accepts a TCP connection on port 25. The other
 * stamps a Message-Id header on a message and sends it.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;

namespace ClubServer
{
    public class SMTP
    {
        #region PropertiesAndClassVariables

        #endregion

        #region Constructors
        #endregion

        #region Methods

        public string TestSMTPServer(string lSmtp)
        {
            IPAddress[] mIPAddress;
            // The socket uses the address family of the first resolved address.
            System.Net.Sockets.Socket mSocket;
            try
            {
                mIPAddress = System.Net.Dns.GetHostAddresses(lSmtp);
            }
            catch (Exception ex)
            { return ex.Message; }


            try
            {
                System.Net.IPEndPoint mSMTPIPEndPoint = new IPEndPoint(mIPAddress[0], 25);
                mSocket = new System.Net.Sockets.Socket(mIPAddress[0].AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                mSocket.Connect(mSMTPIPEndPoint);

            }
            catch (Exception ex)
            { return ex.Message; }

            return string.Empty;
        }

        public string SendMail(SmtpClient aMailClient, Main.PlannerMailMessage aMail)
        {
            try
            {
                // The domain part keeps its "@", so the header reads "<", a new GUID, "@", the
                // sender's domain and ">". A sender address without "@" makes Substring throw, and
                // that message is returned.
                string lFromDomain = aMail.From.Address.Substring(aMail.From.Address.IndexOf("@"));
                aMail.Headers.Add("Message-Id", string.Format("<{0}{1}>", Guid.NewGuid(), lFromDomain));
                aMailClient.Send(aMail);
            }
            catch (Exception ex)
            { return ex.Message; }
            return string.Empty;
        }
        #endregion
    }
}
