// Stand-in for SecuGen.FDxSDKPro.Windows: the fingerprint reader manager of a machine with no SecuGen reader attached.
namespace SecuGen.FDxSDKPro.Windows
{
    public enum SGFPMError
    {
        ERROR_NONE = 0,
        ERROR_INVALID_PARAM = 3,
        ERROR_DEVICE_NOT_FOUND = 55,
        ERROR_TIME_OUT = 54
    }

    public enum SGFPMDeviceName
    {
        DEV_UNKNOWN = 0,
        DEV_FDU03 = 3,
        DEV_FDU04 = 4,
        DEV_FDU05 = 5,
        DEV_FDU06 = 6,
        DEV_FDU07 = 7
    }

    /// <summary>wParam of the auto-on window message.</summary>
    public enum SGFPMAutoOnEvent
    {
        FINGER_OFF = 0,
        FINGER_ON = 1
    }

    /// <summary>One entry of the device enumeration.</summary>
    public class SGFPMDeviceList
    {
        public SGFPMDeviceName DevName;
        public int DevID;
    }

    /// <summary>What GetDeviceInfo reports of the open reader.</summary>
    public class SGFPMDeviceInfoParam
    {
        public int DeviceID;
        public int ImageWidth;
        public int ImageHeight;
        public int ImageDPI;
    }

    /// <summary>Finds the SecuGen readers attached: none here, so every device call answers that no device is found.</summary>
    public class SGFingerPrintManager
    {
        /// <summary>Readers found by EnumerateDevice.</summary>
        public int NumberOfDevice { get; private set; }

        public int EnumerateDevice()
        {
            NumberOfDevice = 0;
            return (int)SGFPMError.ERROR_NONE;
        }

        /// <summary>No device stands at any index.</summary>
        public int GetEnumDeviceInfo(int aIndex, SGFPMDeviceList aInfo) => (int)SGFPMError.ERROR_INVALID_PARAM;

        public int Init(SGFPMDeviceName aDevice) => (int)SGFPMError.ERROR_DEVICE_NOT_FOUND;

        public int OpenDevice(int aDeviceId) => (int)SGFPMError.ERROR_DEVICE_NOT_FOUND;

        public int CloseDevice() => (int)SGFPMError.ERROR_NONE;

        public int EnableAutoOnEvent(bool aEnable, int aWindowHandle) => (int)SGFPMError.ERROR_DEVICE_NOT_FOUND;

        public int SetLedOn(bool aOn) => (int)SGFPMError.ERROR_DEVICE_NOT_FOUND;

        public int GetDeviceInfo(SGFPMDeviceInfoParam aInfo) => (int)SGFPMError.ERROR_DEVICE_NOT_FOUND;

        public int GetImageEx(byte[] aBuffer, int aTimeout, int aWindowHandle, int aQuality) => (int)SGFPMError.ERROR_DEVICE_NOT_FOUND;
    }
}
