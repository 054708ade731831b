using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// The ACS ACR120 MiFare reader through the maker's libraries: ACR120U.DLL for the USB reader,
/// ACR120.DLL for the serial one. Negative results are errors. In the global namespace, as the
/// programs that use it name it without one.
/// </summary>
public static class ACR120
{
    /// <summary>USB readers; the order is the port index the library expects.</summary>
    public enum UPORTS
    {
        ACR120_USB1
    }

    /// <summary>Serial readers; the order is the port index the library expects.</summary>
    public enum PORTS
    {
        ACR120_COM1,
        ACR120_COM2,
        ACR120_COM3,
        ACR120_COM4
    }

    public enum BAUDRATES
    {
        ACR120_COM_BAUDRATE_9600
    }

    // Handles of serial readers, so Close goes to the library that opened them.
    private static readonly HashSet<int> mSerialHandles = new HashSet<int>();

    public static int ACR120_Open(UPORTS aPort)
    {
        int handle = Usb.ACR120_Open((int)aPort);
        lock (mSerialHandles) mSerialHandles.Remove(handle);
        return handle;
    }

    public static int ACR120_Open(PORTS aPort, BAUDRATES aBaudRate)
    {
        int handle = Serial.ACR120_Open((int)aPort, (int)aBaudRate);
        if (handle >= 0) lock (mSerialHandles) mSerialHandles.Add(handle);
        return handle;
    }

    public static int ACR120_Close(int aReader)
    {
        bool serial;
        lock (mSerialHandles) serial = mSerialHandles.Remove(aReader);
        return serial ? Serial.ACR120_Close(aReader) : Usb.ACR120_Close(aReader);
    }

    /// <summary>Selects a tag on a USB reader: its type, the length of its serial number and the serial number from aSerial on.</summary>
    public static int ACR120_Select(int aReader, ref byte aTagType, ref byte aSerialLength, ref byte aSerial) =>
        Usb.ACR120_Select(aReader, ref aTagType, ref aSerialLength, ref aSerial);

    /// <summary>Selects a tag on a serial reader at station aStationId: whether more tags wait, its type, and its serial number from aSerial on.</summary>
    public static int ACR120_Select(int aReader, byte aStationId, ref bool aHasMoreTags, ref byte aTagType, ref byte aSerial) =>
        Serial.ACR120_Select(aReader, aStationId, ref aHasMoreTags, ref aTagType, ref aSerial);

    private static class Usb
    {
        [DllImport("ACR120U.DLL")] public static extern int ACR120_Open(int aReaderPort);
        [DllImport("ACR120U.DLL")] public static extern int ACR120_Close(int aReader);
        [DllImport("ACR120U.DLL")] public static extern int ACR120_Select(int aReader, ref byte aTagType, ref byte aTagLength, ref byte aSerial);
    }

    private static class Serial
    {
        [DllImport("ACR120.DLL")] public static extern int ACR120_Open(int aReaderPort, int aBaudRate);
        [DllImport("ACR120.DLL")] public static extern int ACR120_Close(int aReader);
        [DllImport("ACR120.DLL")] public static extern int ACR120_Select(int aReader, byte aStationId, ref bool aHaveTag, ref byte aTagType, ref byte aSerial);
    }
}
