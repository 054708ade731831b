/*
 * Grabs webcam frames in the background with DirectShow: Start connects the first video input
 * device through a SampleGrabber set to RGB24 into a Null Renderer and runs the graph. DirectShow
 * calls BufferCB for each frame, which copies it top row first into one shared buffer under _lock
 * and bumps a frame counter. Callers poll CopyFrame with the last number they saw, or take
 * Snapshot as a Bitmap. Dispose stops the graph and releases its COM objects; Start calls it
 * itself before rethrowing a failure.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using DirectShowLib;

namespace TorveNo.Helpers
{
  /// <summary>
  /// Webcam capture zonder UI (DirectShow SampleGrabber).
  /// </summary>
  public sealed class WebcamCapture : ISampleGrabberCB, IDisposable
  {
    /// <summary>
    /// Guards _frame and _frameNumber between the DirectShow callback thread and the readers.
    /// </summary>
    private readonly object _lock = new object();
    private IFilterGraph2 _graph;
    private IMediaControl _control;
    private ISampleGrabber _grabber;

    private byte[] _frame;
    /// <summary>
    /// Increases for each copied frame; CopyFrame compares it with the caller's last number to skip
    /// frames already read.
    /// </summary>
    private int _frameNumber;
    private bool _started;

    /// <summary>Is er een webcamcapture actief?</summary>
    public static bool Running { get; private set; }

    /// <summary>Breedte van een frame in pixels.</summary>
    public int Width  { get; private set; }
    /// <summary>Hoogte van een frame in pixels.</summary>
    public int Height { get; private set; }
    /// <summary>Aantal bytes per rij (op 4 bytes uitgelijnd).</summary>
    public int Stride { get; private set; }

    /// <summary>Start de capture op de eerste webcam.</summary>
    public void Start()
    {
      // Devices are disposed in the outer finally whether Start succeeds or not.
      var lDevices = DsDevice.GetDevicesOfCat(FilterCategory.VideoInputDevice);
      try
      {
        if (lDevices.Length == 0)
        {
          throw new InvalidOperationException("Geen webcam gevonden.");
        }
        foreach (var lDevice in lDevices)
        {
          DebugLog.Info("Webcam gevonden: " + lDevice.Name, "Camera");
        }

        _graph = (IFilterGraph2)new FilterGraph();
        var lBuilder = (ICaptureGraphBuilder2)new CaptureGraphBuilder2();
        IBaseFilter lSource = null, lNull = null;
        try
        {
          DsError.ThrowExceptionForHR(lBuilder.SetFiltergraph((IGraphBuilder)_graph));

          DsError.ThrowExceptionForHR(_graph.AddSourceFilterForMoniker(lDevices[0].Mon, null,
            lDevices[0].Name, out lSource));

          // SampleGrabber in RGB24; de Null Renderer daarachter toont niets.
          _grabber = (ISampleGrabber)new SampleGrabber();
          var lType = new AMMediaType
          {
            majorType  = MediaType.Video,
            subType    = MediaSubType.RGB24,
            formatType = FormatType.VideoInfo
          };
          // The requested type is freed right after use; only the connected type read later gives
          // the real size.
          DsError.ThrowExceptionForHR(_grabber.SetMediaType(lType));
          DsUtils.FreeAMMediaType(lType);
          DsError.ThrowExceptionForHR(_graph.AddFilter((IBaseFilter)_grabber, "Grabber"));

          lNull = (IBaseFilter)new NullRenderer();
          DsError.ThrowExceptionForHR(_graph.AddFilter(lNull, "Null"));

          // Eerst de Capture-pin, anders de Preview-pin.
          int lRender = lBuilder.RenderStream(PinCategory.Capture, MediaType.Video,
            lSource, (IBaseFilter)_grabber, lNull);
          // A negative HRESULT from the capture pin falls back to the preview pin; only the second
          // result is thrown.
          if (lRender < 0)
          {
            lRender = lBuilder.RenderStream(PinCategory.Preview, MediaType.Video,
              lSource, (IBaseFilter)_grabber, lNull);
          }
          DsError.ThrowExceptionForHR(lRender);

          // Afmeting uit het gekozen formaat.
          var lMediaType = new AMMediaType();
          DsError.ThrowExceptionForHR(_grabber.GetConnectedMediaType(lMediaType));
          try
          {
            var lInfo   = (VideoInfoHeader)Marshal.PtrToStructure(
              lMediaType.formatPtr, typeof(VideoInfoHeader));
            Width  = lInfo.BmiHeader.Width;
            // Height can be negative in a bitmap header, so the absolute value is kept for row
            // counts.
            Height = Math.Abs(lInfo.BmiHeader.Height);
            // DIB is op 4 bytes uitgelijnd
            Stride = ((Width * 3) + 3) & ~3;
          }
          finally
          {
            DsUtils.FreeAMMediaType(lMediaType);
          }

          DsError.ThrowExceptionForHR(_grabber.SetBufferSamples(false));
          DsError.ThrowExceptionForHR(_grabber.SetOneShot(false));
          // Mode 1 selects BufferCB, so frames arrive as raw buffers and SampleCB is not used.
          DsError.ThrowExceptionForHR(_grabber.SetCallback(this, 1));

          _control = (IMediaControl)_graph;
          DsError.ThrowExceptionForHR(_control.Run());
          Running  = _started = true;
        }
        finally
        {
          if (lSource != null)
          {
            Marshal.ReleaseComObject(lSource);
          }
          if (lNull != null)
          {
            Marshal.ReleaseComObject(lNull);
          }
          Marshal.ReleaseComObject(lBuilder);
        }
      }
      catch
      {
        // Releases whatever was built before the failure, then rethrows to the caller.
        Dispose();
        throw;
      }
      finally
      {
        foreach (var lDevice in lDevices)
        {
          lDevice.Dispose();
        }
      }
    }

    int ISampleGrabberCB.SampleCB(double aTime, IMediaSample aSample)
    {
      return 0;
    }

    int ISampleGrabberCB.BufferCB(double aTime, IntPtr aBuffer, int aLength)
    {
      // Buffers shorter than one full frame, e.g. under 1920 times 480 bytes at 640 by 480, are
      // dropped.
      int lSize = Stride * Height;
      if (aBuffer == IntPtr.Zero || aLength < lSize)
      {
        return 0;
      }
      lock (_lock)
      {
        if (_frame == null || _frame.Length != lSize)
        {
          _frame = new byte[lSize];
        }
        for (int lRow = 0; lRow < Height; lRow++)
        {
          // DIB is omgekeerd: de laatste rij staat eerst
          Marshal.Copy(aBuffer + ((Height - 1 - lRow) * Stride), _frame, lRow * Stride, Stride);
        }
        _frameNumber++;
      }
      return 0;
    }

    /// <summary>
    /// Kopieert het laatste frame (bovenste rij eerst) naar aTarget, als er sinds
    /// aLastNumber een nieuw frame is gekomen.
    /// </summary>
    public bool CopyFrame(byte[] aTarget, ref int aLastNumber)
    {
      lock (_lock)
      {
        // False when no frame exists yet, no new frame came since aLastNumber, or aTarget is
        // smaller than a frame.
        if (_frame == null || _frameNumber == aLastNumber || aTarget.Length < _frame.Length)
        {
          return false;
        }
        Buffer.BlockCopy(_frame, 0, aTarget, 0, _frame.Length);
        aLastNumber = _frameNumber;
        return true;
      }
    }

    /// <summary>Het laatste frame als bitmap (voor een snapshot).</summary>
    public Bitmap Snapshot()
    {
      lock (_lock)
      {
        if (_frame == null)
        {
          return null;
        }
        var lBitmap = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
        var lData   = lBitmap.LockBits(new Rectangle(0, 0, Width, Height),
          ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
        try
        {
          for (int lRow = 0; lRow < Height; lRow++)
          {
            // Copies Width times 3 bytes per row because the bitmap's own stride may differ from
            // Stride.
            Marshal.Copy(_frame, lRow * Stride, lData.Scan0 + (lRow * lData.Stride), Width * 3);
          }
        }
        finally
        {
          lBitmap.UnlockBits(lData);
        }
        return lBitmap;
      }
    }

    /// <summary>Stopt de capture.</summary>
    public void Dispose()
    {
      try
      {
        // Stops the graph and detaches the callback before releasing objects, so no callback runs
        // on released objects; Running is cleared only by the instance that set it.
        _control?.Stop();
      }
      catch
      {
      }
      try
      {
        _grabber?.SetCallback(null, 0);
      }
      catch
      {
      }
      if (_grabber != null)
      {
        Marshal.ReleaseComObject(_grabber);
        _grabber = null;
      }
      if (_graph != null)
      {
        Marshal.ReleaseComObject(_graph);
        _graph = null;
      }
      _control = null;
      if (_started)
      {
        Running  = _started = false;
      }
    }
  }
}
