// Stand-in for DirectShowLib: no video device is found, and a graph, having no DirectShow behind it, fails each call with E_FAIL.
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DirectShowLib
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public static class MediaType
    {
        public static readonly Guid Video = new Guid("73646976-0000-0010-8000-00AA00389B71");
    }

    public static class MediaSubType
    {
        public static readonly Guid RGB24 = new Guid("E436EB7D-524F-11CE-9F53-0020AF0BA770");
    }

    public static class FormatType
    {
        public static readonly Guid VideoInfo = new Guid("05589F80-C356-11CE-BF01-00AA0055595A");
    }

    public static class PinCategory
    {
        public static readonly Guid Capture = new Guid("FB6C4281-0353-11D1-905F-0000C0CC16BA");
        public static readonly Guid Preview = new Guid("FB6C4282-0353-11D1-905F-0000C0CC16BA");
    }

    /// <summary>A media type: major type, subtype, format type and the format block.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class AMMediaType
    {
        public Guid majorType;
        public Guid subType;
        public bool fixedSizeSamples;
        public bool temporalCompression;
        public int sampleSize;
        public Guid formatType;
        public IntPtr unkPtr;
        public int formatSize;
        public IntPtr formatPtr;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DsRect
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct BitmapInfoHeader
    {
        public int Size;
        public int Width;
        public int Height;
        public short Planes;
        public short BitCount;
        public int Compression;
        public int ImageSize;
        public int XPelsPerMeter;
        public int YPelsPerMeter;
        public int ClrUsed;
        public int ClrImportant;
    }

    /// <summary>The format block of a video media type.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public class VideoInfoHeader
    {
        public DsRect SrcRect;
        public DsRect TargetRect;
        public int BitRate;
        public int BitErrorRate;
        public long AvgTimePerFrame;
        public BitmapInfoHeader BmiHeader;
    }

    public static class DsError
    {
        /// <summary>Throws for a failed HRESULT (negative).</summary>
        public static void ThrowExceptionForHR(int hr)
        {
            if (hr < 0) Marshal.ThrowExceptionForHR(hr);
        }
    }

    public static class DsUtils
    {
        /// <summary>Frees the format block of a media type.</summary>
        public static void FreeAMMediaType(AMMediaType mediaType)
        {
            if (mediaType == null) return;
            if (mediaType.formatPtr != IntPtr.Zero) Marshal.FreeCoTaskMem(mediaType.formatPtr);
            mediaType.formatPtr = IntPtr.Zero;
            mediaType.formatSize = 0;
        }
    }

    /// <summary>A device of a category; none is attached.</summary>
    public class DsDevice : IDisposable
    {
        private DsDevice(IMoniker mon, string name)
        {
            Mon = mon;
            Name = name;
        }

        public IMoniker Mon { get; private set; }

        public string Name { get; }

        /// <summary>The devices of a category: none here.</summary>
        public static DsDevice[] GetDevicesOfCat(Guid category) => new DsDevice[0];

        public void Dispose()
        {
            Mon = null;
        }
    }

    public interface IBaseFilter
    {
    }

    public interface IMediaSample
    {
    }

    public interface IGraphBuilder
    {
        int AddFilter(IBaseFilter filter, string name);
    }

    public interface IFilterGraph2 : IGraphBuilder
    {
        int AddSourceFilterForMoniker(IMoniker moniker, IBindCtx context, string filterName, out IBaseFilter filter);
    }

    public interface IMediaControl
    {
        int Run();
        int Stop();
    }

    public interface ICaptureGraphBuilder2
    {
        int SetFiltergraph(IGraphBuilder graph);
        int RenderStream(Guid category, Guid mediaType, object source, IBaseFilter compressor, IBaseFilter renderer);
    }

    public interface ISampleGrabberCB
    {
        int SampleCB(double sampleTime, IMediaSample sample);
        int BufferCB(double sampleTime, IntPtr buffer, int bufferLength);
    }

    public interface ISampleGrabber
    {
        int SetMediaType(AMMediaType mediaType);
        int GetConnectedMediaType(AMMediaType mediaType);
        int SetBufferSamples(bool bufferThem);
        int SetOneShot(bool oneShot);
        int SetCallback(ISampleGrabberCB callback, int whichMethodToCallback);
    }

    /// <summary>HRESULT E_FAIL: there is no DirectShow here to do the work.</summary>
    internal static class Hr
    {
        public const int Fail = unchecked((int)0x80004005);
    }

    public class FilterGraph : IFilterGraph2, IMediaControl
    {
        public int AddFilter(IBaseFilter filter, string name) => Hr.Fail;

        public int AddSourceFilterForMoniker(IMoniker moniker, IBindCtx context, string filterName, out IBaseFilter filter)
        {
            filter = null;
            return Hr.Fail;
        }

        public int Run() => Hr.Fail;

        public int Stop() => 0;
    }

    public class CaptureGraphBuilder2 : ICaptureGraphBuilder2
    {
        public int SetFiltergraph(IGraphBuilder graph) => Hr.Fail;

        public int RenderStream(Guid category, Guid mediaType, object source, IBaseFilter compressor, IBaseFilter renderer) => Hr.Fail;
    }

    public class SampleGrabber : ISampleGrabber, IBaseFilter
    {
        public int SetMediaType(AMMediaType mediaType) => Hr.Fail;

        public int GetConnectedMediaType(AMMediaType mediaType) => Hr.Fail;

        public int SetBufferSamples(bool bufferThem) => Hr.Fail;

        public int SetOneShot(bool oneShot) => Hr.Fail;

        /// <summary>Setting no callback succeeds, so a capture can always be torn down.</summary>
        public int SetCallback(ISampleGrabberCB callback, int whichMethodToCallback) => callback == null ? 0 : Hr.Fail;
    }

    public class NullRenderer : IBaseFilter
    {
    }
}
