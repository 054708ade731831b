/*
 * Opens a UdpClient bound to the given local port; on failure it logs the message through the
 * connected user and returns null.
 */
using System;
using System.Net.Sockets;

namespace Club_BarTender_Wpf.Customs
{
    public class UDPListener
    {
        public UdpClient StartListening(int aSocketNo)
        {
            try
            {
                return new UdpClient(aSocketNo);
            }
            catch (Exception ex)
            {
                ((App)App.Current).ConnectedUser.InsertLoggingError(ex.Message, "StartListening");
            }
            return null;
        }
    }
}
