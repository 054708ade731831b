// Stand-in for AxGrFingerXLib: the GrFingerX control of a machine with no fingerprint sensor attached and no matching engine.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AxGrFingerXLib
{
    public class _IGrFingerXCtrlEvents_SensorPlugEvent
    {
        public string idSensor;

        public _IGrFingerXCtrlEvents_SensorPlugEvent(string idSensor)
        {
            this.idSensor = idSensor;
        }
    }

    public class _IGrFingerXCtrlEvents_SensorUnplugEvent
    {
        public string idSensor;

        public _IGrFingerXCtrlEvents_SensorUnplugEvent(string idSensor)
        {
            this.idSensor = idSensor;
        }
    }

    /// <summary>A raw grey image from a sensor.</summary>
    public class _IGrFingerXCtrlEvents_ImageAcquiredEvent
    {
        public string idSensor;
        public int width;
        public int height;
        public object rawImage;
        public int res;

        public _IGrFingerXCtrlEvents_ImageAcquiredEvent(string idSensor, int width, int height, object rawImage, int res)
        {
            this.idSensor = idSensor;
            this.width = width;
            this.height = height;
            this.rawImage = rawImage;
            this.res = res;
        }
    }

    public delegate void _IGrFingerXCtrlEvents_SensorPlugEventHandler(object sender, _IGrFingerXCtrlEvents_SensorPlugEvent e);

    public delegate void _IGrFingerXCtrlEvents_SensorUnplugEventHandler(object sender, _IGrFingerXCtrlEvents_SensorUnplugEvent e);

    public delegate void _IGrFingerXCtrlEvents_ImageAcquiredEventHandler(object sender, _IGrFingerXCtrlEvents_ImageAcquiredEvent e);

    /// <summary>
    /// The fingerprint control: initializes, but no sensor ever plugs in, so no image is acquired;
    /// with no matching engine, extraction and identification fail.
    /// </summary>
    public class AxGrFingerXCtrl : Control
    {
        /// <summary>Failure code for the engine calls this stand-in can't do.</summary>
        private const int ErrorFail = -1;

        public event _IGrFingerXCtrlEvents_SensorPlugEventHandler SensorPlug;
        public event _IGrFingerXCtrlEvents_SensorUnplugEventHandler SensorUnplug;
        public event _IGrFingerXCtrlEvents_ImageAcquiredEventHandler ImageAcquired;

        public int Initialize() => 0;

        /// <summary>Starts watching for sensors; none is attached, so SensorPlug is never raised.</summary>
        public int CapInitialize() => 0;

        public int CapStartCapture(string idSensor) => ErrorFail;

        public int CapStopCapture(string idSensor) => ErrorFail;

        /// <summary>No engine to extract a template: the size comes back 0.</summary>
        public int Extract(ref object rawImage, int width, int height, int res, ref Array template, ref int templateSize, int context)
        {
            templateSize = 0;
            return ErrorFail;
        }

        public int SetIdentifyParameters(int timeout, int far, int context) => ErrorFail;

        public int IdentifyPrepare(ref Array template, int context) => ErrorFail;

        /// <summary>1 is a match; with no engine nothing matches.</summary>
        public int Identify(ref Array template, ref int score, int context) => 0;

        /// <summary>No sensor image to draw: the image stays as it is.</summary>
        public void CapRawImageToHandle(ref object rawImage, int width, int height, int hdc, ref Image image)
        {
        }
    }
}
