using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Club_Desk
{
    /// <summary>UDP-signalen naar een terminal — enkel de <c>BANKSYS DEBIT</c> voor
    /// de Banksys/IP-brug, die op poort 11001 luistert.</summary>
    internal static class UdpTerminalSignal
    {
        public const int BanksysPort = 11001;
        public const string BanksysDebit = "BANKSYS DEBIT";

        /// <summary>Stuurt het bericht als broadcast op het lokale subnet. Fouten worden gelogd.</summary>
        public static void Broadcast(string message, int port)
        {
            DebugLog.Method($"'{message}' · poort {port}");
            try
            {
                // Null is sent as an empty datagram; ASCII encoding turns non-ASCII characters
                // into '?'.
                var data = Encoding.ASCII.GetBytes(message ?? string.Empty);
                using (var udp = new UdpClient { EnableBroadcast = true })
                {
                    // Sends to the limited broadcast address, so every host on the local subnet on
                    // this port receives it; no reply is awaited.
                    var ep = new IPEndPoint(IPAddress.Broadcast, port);
                    udp.Send(data, data.Length, ep);
                }
                DebugLog.Info($"UDP '{message}' → broadcast poort {port}", "Terminal");
            }
            catch (Exception ex)
            {
                DebugLog.Warn($"UDP-broadcast '{message}' mislukt: {ex.Message}", "Terminal");
            }
        }

        /// <summary>Stuurt <c>BANKSYS DEBIT</c> naar de Banksys-poort.</summary>
        public static void SendBanksysDebit() => Broadcast(BanksysDebit, BanksysPort);
    }
}
