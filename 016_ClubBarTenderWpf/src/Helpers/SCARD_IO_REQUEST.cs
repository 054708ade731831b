/*
 * Mirrors the WinSCard protocol control header passed to SCardTransmit for the send and receive
 * sides.
 */
namespace Club_BarTender_Wpf.Helpers
{
    public struct SCARD_IO_REQUEST
    {
        public int dwProtocol;
        public int cbPciLength;
    }
}
