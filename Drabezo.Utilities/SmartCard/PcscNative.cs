using System;
using System.Runtime.InteropServices;

namespace Drabezo.Utilities.SmartCard
{
    /// <summary>
    /// The PC/SC calls of winscard. Windows passes DWORD as 4 bytes; pcsclite (winscard mapped to
    /// libpcsclite.so.1 in Drabezo.Utilities.dll.config) passes DWORD and LONG as the platform's
    /// long, so each call has a declaration per platform and these wrappers pick one.
    /// </summary>
    internal static class PcscNative
    {
        public const int SCARD_S_SUCCESS = 0;
        public const int SCARD_E_CANCELLED = unchecked((int)0x80100002);
        public const int SCARD_E_TIMEOUT = unchecked((int)0x8010000A);
        public const int SCARD_E_NO_SERVICE = unchecked((int)0x8010001D);
        public const int SCARD_E_NO_READERS_AVAILABLE = unchecked((int)0x8010002E);
        public const int SCARD_SCOPE_USER = 0;
        public const int SCARD_STATE_UNAWARE = 0;
        public const int SCARD_STATE_CHANGED = 0x2;
        public const int SCARD_STATE_EMPTY = 0x10;
        public const int SCARD_STATE_PRESENT = 0x20;

        public static readonly bool Unix = Environment.OSVersion.Platform == PlatformID.Unix || Environment.OSVersion.Platform == PlatformID.MacOSX;

        // Size of rgbAtr in SCARD_READERSTATE: 33 in pcsclite, 36 in Windows.
        private static int AtrSize => Unix ? 33 : 36;
        private static int DwordSize => Unix ? IntPtr.Size : 4;

        public static int EstablishContext(out IntPtr aContext)
        {
            aContext = IntPtr.Zero;
            return Unix ? L.SCardEstablishContext(IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, ref aContext)
                        : W.SCardEstablishContext(0, IntPtr.Zero, IntPtr.Zero, ref aContext);
        }

        public static int ReleaseContext(IntPtr aContext) => Unix ? L.SCardReleaseContext(aContext) : W.SCardReleaseContext(aContext);

        public static int Cancel(IntPtr aContext) => Unix ? L.SCardCancel(aContext) : W.SCardCancel(aContext);

        /// <summary>The multi-string of reader names, split; an empty array when no reader is attached.</summary>
        public static int ListReaders(IntPtr aContext, out string[] aReaders)
        {
            aReaders = new string[0];
            int rc;
            byte[] buffer;
            if (Unix)
            {
                IntPtr len = IntPtr.Zero;
                rc = L.SCardListReaders(aContext, null, null, ref len);
                if (rc != SCARD_S_SUCCESS) return rc;
                buffer = new byte[len.ToInt64()];
                rc = L.SCardListReaders(aContext, null, buffer, ref len);
            }
            else
            {
                uint len = 0;
                rc = W.SCardListReadersA(aContext, null, null, ref len);
                if (rc != SCARD_S_SUCCESS) return rc;
                buffer = new byte[len];
                rc = W.SCardListReadersA(aContext, null, buffer, ref len);
            }
            if (rc != SCARD_S_SUCCESS) return rc;
            aReaders = System.Text.Encoding.UTF8.GetString(buffer).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
            return rc;
        }

        public static int Connect(IntPtr aContext, string aReader, int aShare, int aProtocols, out IntPtr aCard, out int aActiveProtocol)
        {
            aCard = IntPtr.Zero;
            int rc;
            if (Unix)
            {
                IntPtr active = IntPtr.Zero;
                rc = L.SCardConnect(aContext, aReader, (IntPtr)aShare, (IntPtr)aProtocols, ref aCard, ref active);
                aActiveProtocol = (int)active.ToInt64();
            }
            else
            {
                uint active = 0;
                rc = W.SCardConnectA(aContext, aReader, (uint)aShare, (uint)aProtocols, ref aCard, ref active);
                aActiveProtocol = (int)active;
            }
            return rc;
        }

        public static int Disconnect(IntPtr aCard, int aDisposition) =>
            Unix ? L.SCardDisconnect(aCard, (IntPtr)aDisposition) : W.SCardDisconnect(aCard, (uint)aDisposition);

        /// <summary>Sends one APDU; aReceived holds the answer including its status word.</summary>
        public static int Transmit(IntPtr aCard, int aProtocol, byte[] aSend, out byte[] aReceived)
        {
            aReceived = new byte[0];
            var recv = new byte[258];
            // SCARD_IO_REQUEST: dwProtocol and cbPciLength, two DWORDs.
            IntPtr pci = Marshal.AllocHGlobal(2 * DwordSize);
            try
            {
                WriteDword(pci, 0, aProtocol);
                WriteDword(pci, DwordSize, 2 * DwordSize);
                int rc;
                long received;
                if (Unix)
                {
                    IntPtr len = (IntPtr)recv.Length;
                    rc = L.SCardTransmit(aCard, pci, aSend, (IntPtr)aSend.Length, IntPtr.Zero, recv, ref len);
                    received = len.ToInt64();
                }
                else
                {
                    uint len = (uint)recv.Length;
                    rc = W.SCardTransmit(aCard, pci, aSend, (uint)aSend.Length, IntPtr.Zero, recv, ref len);
                    received = len;
                }
                if (rc == SCARD_S_SUCCESS)
                {
                    aReceived = new byte[received];
                    Array.Copy(recv, aReceived, received);
                }
                return rc;
            }
            finally
            {
                Marshal.FreeHGlobal(pci);
            }
        }

        /// <summary>
        /// Waits up to aTimeoutMs for the reader's state to differ from aCurrentState and returns
        /// the new event state in aEventState.
        /// </summary>
        public static int GetStatusChange(IntPtr aContext, string aReader, int aTimeoutMs, int aCurrentState, out int aEventState)
        {
            aEventState = 0;
            // SCARD_READERSTATE: szReader, pvUserData, dwCurrentState, dwEventState, cbAtr, rgbAtr.
            int stateOffset = 2 * IntPtr.Size;
            int size = stateOffset + 3 * DwordSize + AtrSize;
            size = (size + IntPtr.Size - 1) / IntPtr.Size * IntPtr.Size;
            IntPtr state = Marshal.AllocHGlobal(size);
            IntPtr name = StringToAnsi(aReader);
            try
            {
                for (int i = 0; i < size; i++) Marshal.WriteByte(state, i, 0);
                Marshal.WriteIntPtr(state, 0, name);
                WriteDword(state, stateOffset, aCurrentState);
                int rc = Unix ? L.SCardGetStatusChange(aContext, (IntPtr)aTimeoutMs, state, (IntPtr)1)
                              : W.SCardGetStatusChangeA(aContext, (uint)aTimeoutMs, state, 1);
                if (rc == SCARD_S_SUCCESS) aEventState = ReadDword(state, stateOffset + DwordSize);
                return rc;
            }
            finally
            {
                Marshal.FreeHGlobal(name);
                Marshal.FreeHGlobal(state);
            }
        }

        private static IntPtr StringToAnsi(string aText)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(aText ?? string.Empty);
            IntPtr p = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, p, bytes.Length);
            Marshal.WriteByte(p, bytes.Length, 0);
            return p;
        }

        private static void WriteDword(IntPtr aBase, int aOffset, int aValue)
        {
            if (DwordSize == 8) Marshal.WriteInt64(aBase, aOffset, (uint)aValue);
            else Marshal.WriteInt32(aBase, aOffset, aValue);
        }

        private static int ReadDword(IntPtr aBase, int aOffset) =>
            DwordSize == 8 ? (int)Marshal.ReadInt64(aBase, aOffset) : Marshal.ReadInt32(aBase, aOffset);

        /// <summary>Windows winscard.dll: DWORD is 4 bytes, handles are pointer-sized.</summary>
        private static class W
        {
            [DllImport("winscard", ExactSpelling = true)] public static extern int SCardEstablishContext(uint dwScope, IntPtr r1, IntPtr r2, ref IntPtr phContext);
            [DllImport("winscard", ExactSpelling = true)] public static extern int SCardReleaseContext(IntPtr hContext);
            [DllImport("winscard", ExactSpelling = true)] public static extern int SCardCancel(IntPtr hContext);
            [DllImport("winscard", ExactSpelling = true, CharSet = CharSet.Ansi)] public static extern int SCardListReadersA(IntPtr hContext, string mszGroups, byte[] mszReaders, ref uint pcchReaders);
            [DllImport("winscard", ExactSpelling = true, CharSet = CharSet.Ansi)] public static extern int SCardConnectA(IntPtr hContext, string szReader, uint dwShareMode, uint dwPreferredProtocols, ref IntPtr phCard, ref uint pdwActiveProtocol);
            [DllImport("winscard", ExactSpelling = true)] public static extern int SCardDisconnect(IntPtr hCard, uint dwDisposition);
            [DllImport("winscard", ExactSpelling = true)] public static extern int SCardTransmit(IntPtr hCard, IntPtr pioSendPci, byte[] pbSendBuffer, uint cbSendLength, IntPtr pioRecvPci, byte[] pbRecvBuffer, ref uint pcbRecvLength);
            [DllImport("winscard", ExactSpelling = true)] public static extern int SCardGetStatusChangeA(IntPtr hContext, uint dwTimeout, IntPtr rgReaderStates, uint cReaders);
        }

        /// <summary>pcsclite: DWORD and LONG are the platform's long, the same size as a pointer.</summary>
        private static class L
        {
            [DllImport("winscard", ExactSpelling = true)] public static extern int SCardEstablishContext(IntPtr dwScope, IntPtr r1, IntPtr r2, ref IntPtr phContext);
            [DllImport("winscard", ExactSpelling = true)] public static extern int SCardReleaseContext(IntPtr hContext);
            [DllImport("winscard", ExactSpelling = true)] public static extern int SCardCancel(IntPtr hContext);
            [DllImport("winscard", ExactSpelling = true, CharSet = CharSet.Ansi)] public static extern int SCardListReaders(IntPtr hContext, string mszGroups, byte[] mszReaders, ref IntPtr pcchReaders);
            [DllImport("winscard", ExactSpelling = true, CharSet = CharSet.Ansi)] public static extern int SCardConnect(IntPtr hContext, string szReader, IntPtr dwShareMode, IntPtr dwPreferredProtocols, ref IntPtr phCard, ref IntPtr pdwActiveProtocol);
            [DllImport("winscard", ExactSpelling = true)] public static extern int SCardDisconnect(IntPtr hCard, IntPtr dwDisposition);
            [DllImport("winscard", ExactSpelling = true)] public static extern int SCardTransmit(IntPtr hCard, IntPtr pioSendPci, byte[] pbSendBuffer, IntPtr cbSendLength, IntPtr pioRecvPci, byte[] pbRecvBuffer, ref IntPtr pcbRecvLength);
            [DllImport("winscard", ExactSpelling = true)] public static extern int SCardGetStatusChange(IntPtr hContext, IntPtr dwTimeout, IntPtr rgReaderStates, IntPtr cReaders);
        }
    }
}
