/*
 * Exposes native smart card calls to managed code: PC/SC functions from WinSCard and I2C
 * memory-card functions from the scardsyn library. Callers establish a context, connect to a named
 * reader to get a card handle, and use that handle for I2C init, reads and writes or for APDU
 * transmission. They then disconnect and release the context. Every function returns a uint status
 * code.
 */
using Microsoft.VisualBasic.CompilerServices;
using System.Runtime.InteropServices;
using Club_BarTender_Wpf.Helpers;

namespace ClubBarTender
{
    [StandardModule()]
    public sealed class ValvozoSCardI2C
    {
        [DllImport("scardsyn", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern uint SCardI2CInit(uint hCard, ref uint pCardParameters, uint lType);

        /// <summary>
        /// Buffers are passed by ref to the first array element, so the native side reads or writes
        /// the whole array in place. The size argument must not exceed the array length.
        /// </summary>
        [DllImport("scardsyn", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern uint SCardI2CReadData(uint hCard, ref byte pbReadBuffer, uint ulReadBufferSize, uint ulAddress, uint ulBytesToRead);

        [DllImport("scardsyn", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern uint SCardI2CWriteData(uint hCard, ref byte pbWriteBuffer, uint ulWriteBufferSize, uint ulAddress, uint ulBytesToWrite);

        [DllImport("WINSCARD", EntryPoint = "SCardConnectA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern uint SCardConnect(uint hContext, [MarshalAs(UnmanagedType.VBByRefStr)] ref string szReader, uint dwShareMode, uint dwPreferredProtocols, ref uint hCard, ref uint dwActiveProtocol);

        [DllImport("WINSCARD", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern uint SCardEstablishContext(uint dwScope, uint pvReserved1, uint pvReserved2, ref uint phContext);

        /// <summary>
        /// The reader-name and ATR lengths are in/out: set them to the buffer capacities before the
        /// call and read back the actual lengths afterwards.
        /// </summary>
        [DllImport("WINSCARD", EntryPoint = "SCardStatusA", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern uint SCardStatus(uint hCard, [MarshalAs(UnmanagedType.VBByRefStr)] ref string szReaderName, ref uint pcchReaderLen, ref uint pdwState, ref uint pdwProtocol, ref byte pbAtr, ref uint pcbAtrLen);

        [DllImport("WINSCARD", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern uint SCardDisconnect(uint hCard, uint dwDisposition);

        [DllImport("WINSCARD", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern uint SCardReleaseContext(uint hContext);

        [DllImport("winscard.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        public static extern uint SCardTransmit(uint hCard, ref SCARD_IO_REQUEST pioSendRequest, ref byte SendBuff, uint SendBuffLen, ref SCARD_IO_REQUEST pioRecvRequest, ref byte RecvBuff, ref uint RecvBuffLen);
    }
}
