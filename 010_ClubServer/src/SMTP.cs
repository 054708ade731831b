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

        /// <summary>
        /// Checks only that the host resolves and accepts a TCP connection on port 25, using the
        /// first resolved address; returns empty on success or the error message.
        /// </summary>
        public string TestSMTPServer(string lSmtp)
        {
            IPAddress[] mIPAddress;
            // The socket is IPv4 only, so a first resolved address that is IPv6 fails to connect.
            System.Net.Sockets.Socket mSocket = new System.Net.Sockets.Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                mIPAddress = System.Net.Dns.GetHostAddresses(lSmtp);
            }
            catch (Exception ex)
            { return ex.Message; }


            try
            {
                System.Net.IPEndPoint mSMTPIPEndPoint = new IPEndPoint(mIPAddress[0], 25);
                mSocket.Connect(mSMTPIPEndPoint);

            }
            catch (Exception ex)
            { return ex.Message; }

            return string.Empty;
        }

        /// <summary>
        /// Returns an empty string on success, otherwise the exception message; no exception leaves
        /// this method.
        /// </summary>
        public string SendMail(SmtpClient aMailClient, Main.PlannerMailMessage aMail)
        {
            try
            {
                // Takes the sender's domain including the "@", so the header reads <guid@domain>;
                // an address without "@" makes IndexOf return -1 and Substring throw, which comes
                // back as the error text.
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
