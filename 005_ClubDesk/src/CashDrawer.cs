using System;
using System.IO.Ports;
using System.Windows;
using Drabezo.TorveNo.Logon;

namespace Club_Desk
{
    /// <summary>
    /// De kassalade — vendor-aware (EPSON / EPSON2 / CITIZEN / STAR / STAR2) en
    /// serieel of via de kassabonprinter.
    /// </summary>
    internal static class CashDrawer
    {
        /// <summary>De seriële pulstelegram voor de kassalade.</summary>
        private static readonly byte[] SerialPulse = { 0x1B, (byte)'p', 0x00, 0xFA, 0xFA };

        /// <summary>
        /// Is er een lade geconfigureerd? Geen hardware-Open: alleen kijken.
        /// </summary>
        public static bool IsConfigured =>
            !string.IsNullOrWhiteSpace((Application.Current as App)?.ClientSettings?.ComPortDrawerBar);

        /// <summary>Open de kassalade — zonder foutmelding.</summary>
        public static void Open() => Open(out _);

        /// <summary>
        /// Open de kassalade. Zonder lade of kassabonprinter gebeurt er niets.
        ///
        /// Geeft terug <b>of er een lade is opengemaakt</b>, en in <paramref name="error"/> de
        /// reden als dat niet gebeurt.
        /// </summary>
        public static bool Open(out string error)
        {
            DebugLog.Method();
            error = null;
            try
            {
                ClientSettings lSettings = (Application.Current as App)?.ClientSettings;
                if (lSettings == null)
                {
                    error = T.Get("msgNoClientSettings");
                    DebugLog.Info("kassalade: geen clientsettings (preview)", "CashDrawer");
                    return false;
                }
                string lPort = (lSettings.ComPortDrawerBar ?? string.Empty).Trim();
                if (lPort.Length == 0)
                {
                    error = T.Get("msgDrawerNotConfigured");
                    DebugLog.Info("kassalade: niet geconfigureerd (ComPortDrawerBar leeg)", "CashDrawer");
                    return false;
                }

                bool lOk;
                // A value starting with COM is a serial port; anything else is read as a vendor
                // name for the printer kick.
                if (lPort.StartsWith("COM", StringComparison.OrdinalIgnoreCase))
                {
                    // Seriële poort: één pulstelegram, 500 ms timeout, geen throw.
                    DebugLog.Info("kassalade via serieel " + lPort, "CashDrawer");
                    lOk = KickSerial(lPort);
                    if (!lOk)
                        error = T.Get("msgNoConnectionWith", lPort);
                }
                else
                {
                    // De printer werkt de pulstelegram af — eigen telegram per vendor. De lade
                    // hangt aan de kassabonprinter.
                    string lPrinter = lSettings.BarTicketPrinter ?? string.Empty;
                    DebugLog.Info("kassalade via printer-kick " + lPort + " op '" + lPrinter + "'", "CashDrawer");
                    // Only a null or empty name stops here; it is not trimmed, unlike in the slip
                    // code.
                    if (lPrinter.Length == 0)
                    {
                        error = T.Get("msgNoReceiptPrinterForDrawer");
                        DebugLog.Warn("kassalade: geen BarTicketPrinter voor de kick", "CashDrawer");
                        return false;
                    }
                    // Unknown vendor names get the default EPSON sequence.
                    byte[] lKick = KickBytesFor(lPort);
                    // An IP printer gets the bytes over the network; otherwise they go through the
                    // Windows spooler.
                    lOk = IpTicketPrinter.IsIp(lPrinter)
                        ? IpTicketPrinter.SendRaw(lPrinter, lKick)
                        : RawPrinter.SendBytes(lPrinter, lKick);
                    if (!lOk)
                        error = T.Get("msgPrinterRefusedCommand", lPrinter);
                }

                DebugLog.Info("kassalade " + (lOk ? "geopend" : "NIET geopend"), "CashDrawer");
                // The drawer sound plays only after a successful open.
                if (lOk)
                    SoundService.Play(SoundService.Drawer);
                return lOk;
            }
            catch (Exception ex)
            {
                // Any unexpected failure comes back as false with the exception text, never as a
                // throw.
                error = ex.Message;
                DebugLog.Error("kassalade openen mislukt: " + ex.Message, "CashDrawer");
                return false;
            }
        }

        /// <summary>Seriële kick — COM-poort, 500 ms timeout, geen uitzondering.</summary>
        private static bool KickSerial(string port)
        {
            DebugLog.Method("port " + port);
            try
            {
                // The 500 ms write timeout keeps a dead port from blocking the till; using closes
                // the port afterwards.
                using (var lPort = new SerialPort(port) { WriteTimeout = 500 })
                {
                    lPort.Open();
                    lPort.Write(SerialPulse, 0, SerialPulse.Length);
                }
                return true;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("serieel " + port + " kick mislukt: " + ex.Message, "CashDrawer");
                return false;
            }
        }

        /// <summary>De vendor-specifieke pulstelegram voor de kassalade.</summary>
        private static byte[] KickBytesFor(string vendor)
        {
            // Matching ignores case, so "star2" and "STAR2" pick the same sequence.
            switch (vendor.ToUpperInvariant())
            {
                case "EPSON2": return new byte[] { 0x1B, (byte)'p', 0x31, 0x37, 0x79 };       // ESC p 1 7 y
                case "CITIZEN": return new byte[] { 0x1B, (byte)'p', 0x00, 0x32, 0xFA };       // ESC p 0 2 250
                case "STAR": return new byte[] { 0x1B, 0x07, 0x0B, (byte)'7', 0x07 };         // ESC BEL 11 7 07
                case "STAR2": return new byte[] { 0x1A };                                     // SUB
                default: return new byte[] { 0x1B, (byte)'p', (byte)'0', (byte)'7', (byte)'y' };   // EPSON: ESC p 0 7y
            }
        }
    }
}
