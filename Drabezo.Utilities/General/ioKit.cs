using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Drabezo.Utilities.General
{
    /// <summary>
    /// The IO-Warrior relay board through the maker's iowkit library. Handles are small numbers
    /// (1 for the first device); 0 means no device, which is also the answer when the iowkit
    /// library is not installed.
    /// </summary>
    public static class ioKit
    {
        public const int IOWKIT_PRODUCT_ID_IOW40 = 0x1500;
        public const int IOWKIT_PRODUCT_ID_IOW24 = 0x1501;
        public const int IOWKIT_PRODUCT_ID_IOW56 = 0x1503;

        private static readonly List<IntPtr> mHandles = new List<IntPtr>();

        /// <summary>Opens every attached IO-Warrior and returns the handle of the first, or 0.</summary>
        public static int IowKitOpenDevice()
        {
            lock (mHandles)
            {
                mHandles.Clear();
                IntPtr first;
                try
                {
                    first = Native.IowKitOpenDevice();
                }
                catch (DllNotFoundException)
                {
                    return 0;
                }
                catch (EntryPointNotFoundException)
                {
                    return 0;
                }
                if (first == IntPtr.Zero) return 0;
                int count = (int)Native.IowKitGetNumDevs();
                for (int i = 1; i <= count; i++) mHandles.Add(Native.IowKitGetDeviceHandle((uint)i));
                return mHandles.Count > 0 ? 1 : 0;
            }
        }

        public static int IowKitGetNumDevs()
        {
            lock (mHandles) return mHandles.Count;
        }

        /// <summary>The handle of device aNumber (1-based), or 0.</summary>
        public static int IowKitGetDeviceHandle(int aNumber)
        {
            lock (mHandles) return aNumber >= 1 && aNumber <= mHandles.Count && mHandles[aNumber - 1] != IntPtr.Zero ? aNumber : 0;
        }

        public static int IowKitGetProductId(int aHandle)
        {
            IntPtr device = Device(aHandle);
            return device == IntPtr.Zero ? 0 : (int)Native.IowKitGetProductId(device);
        }

        /// <summary>Writes the device's serial number, 8 UTF-16 characters, from aBuffer on; returns 1 when read.</summary>
        public static int IowKitGetSerialNumber(int aHandle, ref byte aBuffer)
        {
            IntPtr device = Device(aHandle);
            return device == IntPtr.Zero ? 0 : Native.IowKitGetSerialNumber(device, ref aBuffer) ? 1 : 0;
        }

        /// <summary>Writes aLength bytes of a report from aData on to pipe aPipe; returns the bytes written.</summary>
        public static int IowKitWrite(int aHandle, int aPipe, ref byte aData, int aLength)
        {
            IntPtr device = Device(aHandle);
            return device == IntPtr.Zero ? 0 : (int)Native.IowKitWrite(device, (uint)aPipe, ref aData, (uint)aLength);
        }

        /// <summary>Closes all devices opened by IowKitOpenDevice.</summary>
        public static void IowKitCloseDevice(int aHandle)
        {
            IntPtr device = Device(aHandle);
            lock (mHandles) mHandles.Clear();
            if (device != IntPtr.Zero) Native.IowKitCloseDevice(device);
        }

        private static IntPtr Device(int aHandle)
        {
            lock (mHandles) return aHandle >= 1 && aHandle <= mHandles.Count ? mHandles[aHandle - 1] : IntPtr.Zero;
        }

        private static class Native
        {
            [DllImport("iowkit")] public static extern IntPtr IowKitOpenDevice();
            [DllImport("iowkit")] public static extern void IowKitCloseDevice(IntPtr iowHandle);
            [DllImport("iowkit")] public static extern uint IowKitGetNumDevs();
            [DllImport("iowkit")] public static extern IntPtr IowKitGetDeviceHandle(uint numDevice);
            [DllImport("iowkit")] public static extern uint IowKitGetProductId(IntPtr iowHandle);
            [DllImport("iowkit")] public static extern bool IowKitGetSerialNumber(IntPtr iowHandle, ref byte serialNumber);
            [DllImport("iowkit")] public static extern uint IowKitWrite(IntPtr iowHandle, uint numPipe, ref byte buffer, uint length);
        }
    }
}
