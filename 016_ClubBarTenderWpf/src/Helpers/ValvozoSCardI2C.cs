/*
 * P/Invoke declarations for PC/SC reader calls in WINSCARD and for I2C and 2WBP memory-card reads
 * and writes in the scardsyn library. Contexts and card handles are carried as uint. Each call
 * returns the native status code, which WinSCard sets to zero on success. The native API expects a
 * context first and a card handle from SCardConnect second. Reads, writes, status or transmit use
 * that handle before disconnecting and releasing the context.
 */
using System.Runtime.InteropServices;

namespace Club_BarTender_Wpf.Helpers
{
    public static class ValvozoSCardI2C
    {
        [DllImport("scardsyn", EntryPoint = "SCardI2CInit")]
        public static extern uint SCardI2CInit(uint hCard, ref uint pCardParameters, uint lType);

        /// <summary>
        /// Passing ref to the first element of a byte array hands native code a pointer to the
        /// whole array, so the size and byte counts must fit that array.
        /// </summary>
        [DllImport("scardsyn", EntryPoint = "SCardI2CReadData")]
        public static extern uint SCardI2CReadData(uint hCard, ref byte pbReadBuffer, uint ulReadBufferSize, uint ulAddress, uint ulBytesToRead);

        [DllImport("scardsyn", EntryPoint = "SCardI2CWriteData")]
        public static extern uint SCardI2CWriteData(uint hCard, ref byte pbWriteBuffer, uint ulWriteBufferSize, uint ulAddress, uint ulBytesToWrite);

        /// <summary>
        /// The A export takes the reader name as an ANSI string, matching the default string
        /// marshalling here.
        /// </summary>
        [DllImport("WINSCARD", EntryPoint = "SCardConnectA")]
        public static extern uint SCardConnect(uint hContext, string szReader, uint dwShareMode, uint dwPreferredProtocols, ref uint hCard, ref uint dwActiveProtocol);

        [DllImport("WINSCARD", EntryPoint = "SCardEstablishContext")]
        public static extern uint SCardEstablishContext(uint dwScope, uint pvReserved1, uint pvReserved2, ref uint phContext);

        /// <summary>
        /// pcchReaderLen and pcbAtrLen go in as buffer capacities and come back as the lengths
        /// actually filled.
        /// </summary>
        [DllImport("WINSCARD", EntryPoint = "SCardStatusA")]
        public static extern uint SCardStatus(uint hCard, System.Text.StringBuilder szReaderName, ref uint pcchReaderLen, ref uint pdwState, ref uint pdwProtocol, ref byte pbAtr, ref uint pcbAtrLen);

        [DllImport("WINSCARD", EntryPoint = "SCardDisconnect")]
        public static extern uint SCardDisconnect(uint hCard, uint dwDisposition);

        [DllImport("WINSCARD", EntryPoint = "SCardReleaseContext")]
        public static extern uint SCardReleaseContext(uint hContext);

        /// <summary>
        /// Without an EntryPoint the method name itself is looked up as the export.
        /// </summary>
        [DllImport("winscard.dll")]
        public static extern uint SCardTransmit(uint hCard, ref SCARD_IO_REQUEST pioSendRequest, ref byte SendBuff, uint SendBuffLen, ref SCARD_IO_REQUEST pioRecvRequest, ref byte RecvBuff, ref uint RecvBuffLen);

        /// <summary>
        /// Unlike the I2C calls, the 2WBP calls take the byte count before the buffer and the
        /// address last.
        /// </summary>
        [DllImport("scardsyn", EntryPoint = "SCard2WBPReadData")]
        public static extern uint SCard2WBPReadData(uint hCard, uint ulBytesToRead, ref byte pbData, uint ulAddress);

        [DllImport("scardsyn", EntryPoint = "SCard2WBPWriteData")]
        public static extern uint SCard2WBPWriteData(uint hCard, uint ulDataLen, ref byte pbData, uint ulAddress);
    }
}
