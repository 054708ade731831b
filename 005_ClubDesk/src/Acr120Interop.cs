/*
 * Declares the ACR120U reader library's entry points. ACR120_Open returns an int handle for a USB
 * port, and ACR120_Select and ACR120_Close take that handle.
 */
using System.Runtime.InteropServices;

namespace Club_Desk
{
    static class Acr120Interop
    {
        // ACR120U İhracatları

        public const int ERR_ACR120_READER_NO_TAG = -3000;

        public enum UPORTS
        {
            ACR120_USB1, ACR120_USB2, ACR120_USB3, ACR120_USB4,
            ACR120_USB5, ACR120_USB6, ACR120_USB7, ACR120_USB8
        }

        [DllImport("ACR120U.DLL", CallingConvention = CallingConvention.Winapi)]
        public static extern int ACR120_Open(UPORTS readerPort);

        [DllImport("ACR120U.DLL", CallingConvention = CallingConvention.Winapi)]
        public static extern int ACR120_Close(int hReader);

        /// <summary>
        /// The ref byte parameters point at the first element of caller buffers, so the native side
        /// writes the tag type, length and serial number into them in place.
        /// </summary>
        [DllImport("ACR120U.DLL", CallingConvention = CallingConvention.Winapi)]
        public static extern int ACR120_Select(int hReader, ref byte pResultTagType, ref byte pResultTagLength, ref byte pResultSN);
    }
}
