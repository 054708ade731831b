using System;
using System.IO.Ports;

namespace TorveNo.Helpers
{
    /// <summary>
    /// Opens a cash drawer as its hardware setting names it: a serial port gets the drawer pulse itself; a printer
    /// make (EPSON, EPSON2, CITIZEN, STAR) means the drawer hangs on the ticket printer, which gets that make's kick command.
    /// </summary>
    internal static class CashDrawerKick
    {
        /// <summary>False with the reason in aError when nothing is set, the printer is missing or the port fails.</summary>
        public static bool Send(string aDrawer, string aPrinter, out string aError)
        {
            aError = null;
            string lDrawer = (aDrawer ?? string.Empty).Trim();
            string lKick;
            switch (lDrawer.ToUpperInvariant())
            {
                case "EPSON": case "CITIZEN": lKick = "\x1Bp\x00\x19\xFA"; break;   // ESC p, pin 2
                case "EPSON2": lKick = "\x1Bp\x01\x19\xFA"; break;                   // ESC p, pin 5
                case "STAR": lKick = "\x07"; break;                                   // BEL
                default: lKick = null; break;
            }
            if (lKick != null)
            {
                if (string.IsNullOrWhiteSpace(aPrinter))
                {
                    aError = T.Or("msgNoTicketPrinter", "geen bonprinter ingesteld");
                    return false;
                }
                return RawPrinterHelper.SendStringToPrinter(aPrinter, lKick, out aError);
            }
            if (lDrawer.Length == 0)
            {
                aError = T.Or("msgFillDeviceFirst", "Stel dit toestel eerst in.");
                return false;
            }
            try
            {
                using (var lSerial = new SerialPort(lDrawer) { WriteTimeout = 500 })
                {
                    lSerial.Open();
                    byte[] lPulse = { 0x1B, (byte)'p', 0x00, 0xFA, 0xFA };
                    lSerial.Write(lPulse, 0, lPulse.Length);
                }
                return true;
            }
            catch (Exception ex)
            {
                aError = ex.Message;
                return false;
            }
        }
    }
}
