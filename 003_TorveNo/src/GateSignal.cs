/*
 * Sends a text as a UDP broadcast on port 11000 and reads a URL's response body over HTTP, both as
 * ASCII. Neither method catches errors, so any failure reaches the caller.
 */
using System.IO;
using System.Net.Sockets;

namespace TorveNo
{
    internal static class GateSignal
    {
        // The UDP port the gate messages are broadcast on.
        public const int Port = 11000;

        public static void Broadcast(string aMessage)
        {
            byte[] lBytes = System.Text.Encoding.ASCII.GetBytes(aMessage);

            using (UdpClient lClient = new UdpClient())
            {
                // Lets the socket share its address with other sockets.
                lClient.ExclusiveAddressUse = false;
                lClient.Send(lBytes, lBytes.Length, new System.Net.IPEndPoint(System.Net.IPAddress.Broadcast, Port));
            }
        }

        public static string HttpGet(string aUrl)
        {
            System.Net.WebRequest lGav = System.Net.WebRequest.Create(aUrl);
            // The request gives up after 2000 milliseconds.
            lGav.Timeout = 2000;

            using (System.Net.WebResponse lResponse = lGav.GetResponse())
            using (Stream lStream = lResponse.GetResponseStream())
            using (StreamReader lSr = new StreamReader(lStream, System.Text.Encoding.ASCII))
            {
                return lSr.ReadToEnd();
            }
        }
    }// GateSignal
} // namespace TorveNo
