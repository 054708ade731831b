/*
 * Sends one-way UDP broadcasts to the limited broadcast address on the local network.
 * SendBanksysDebit sends the fixed debit command on the fixed port, and no reply is awaited.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace TorveNo
{
    /// <summary>
    /// Stuurt korte UDP-broadcastberichten naar terminalbridges op het lokale netwerk (Banksys-commando's).
    /// </summary>
    internal static class UdpTerminalSignal
    {
        /// <summary>Vaste UDP-poort voor Banksys-commando's.</summary>
        public const int    BanksysPort  = 11001;

        /// <summary>Het commando-bericht voor "start een betaling".</summary>
        public const string BanksysDebit = "BANKSYS DEBIT";

        /// <summary>
        /// Encodes as ASCII, so non-ASCII characters become '?', and a null message sends an empty
        /// datagram. Routers do not forward this broadcast. Failures are logged, never thrown, so
        /// callers cannot tell whether it went out.
        /// </summary>
        public static void Broadcast(string message, int port)
        {
            DebugLog.Method("'" + message + "' · poort " + port, "Broadcast", "D:\\Git\\wt-release-7090\\TorveNo\\Terminals\\UdpTerminalSignal.cs");
            try
            {
                byte[] data = Encoding.ASCII.GetBytes(message ?? string.Empty);
                using (UdpClient udp = new UdpClient())
                {
                    udp.EnableBroadcast = true;
                    IPEndPoint target = new IPEndPoint(IPAddress.Broadcast, port);
                    udp.Send(data, data.Length, target);
                }
                DebugLog.Info("UDP '" + message + "' → broadcast poort " + port, "Terminal");
            }
            catch (Exception ex)
            {
                DebugLog.Warn("UDP-broadcast '" + message + "' mislukt: " + ex.Message, "Terminal");
            }
        }

        public static void SendBanksysDebit()
        {
            Broadcast(BanksysDebit, BanksysPort);
        }
    }
}
