using System;
using System.Runtime.InteropServices;

namespace ClubCheckIn
{
    /// <summary>
    /// Device notifications (WM_DEVICECHANGE): the broadcast headers the main window reads and
    /// the registration of the window for device-interface events.
    /// </summary>
    public class Win32
    {
        /// <summary>GUID_IO_MEDIA_ARRIVAL from ioevent.h.</summary>
        public static readonly Guid GUID_IO_MEDIA_ARRIVAL = new Guid("d07433c0-a98e-11d2-917a-00a0c9068ff3");

        [StructLayout(LayoutKind.Sequential)]
        public class DEV_BROADCAST_HDR
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        public class DEV_BROADCAST_DEVICEINTERFACE
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            public Guid dbcc_classguid;
            public short dbcc_name;
        }

        /// <summary>The same header with the device name that follows it (UTF-16).</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public class DEV_BROADCAST_DEVICEINTERFACE1
        {
            public int dbcc_size;
            public int dbcc_devicetype;
            public int dbcc_reserved;
            [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.U1, SizeConst = 16)]
            public byte[] dbcc_classguid;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 255)]
            public char[] dbcc_name;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr NotificationFilter, int Flags);
    }
}
