// Stand-in for Accord.Video(.DirectShow): finds the video capture devices of a machine with no camera attached, so none is listed and none can start.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Accord.Video
{
    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame)
        {
            Frame = frame;
        }

        public Bitmap Frame { get; }
    }

    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);

    /// <summary>A source of video frames that can be started and stopped.</summary>
    public interface IVideoSource
    {
        event NewFrameEventHandler NewFrame;

        bool IsRunning { get; }

        void Start();

        void SignalToStop();
    }
}

namespace Accord.Video.DirectShow
{
    public static class FilterCategory
    {
        /// <summary>The DirectShow category of video input devices.</summary>
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    /// <summary>A device of a category: its name and the moniker string that opens it.</summary>
    public class FilterInfo
    {
        public FilterInfo(string name, string monikerString)
        {
            Name = name;
            MonikerString = monikerString;
        }

        public string Name { get; }

        public string MonikerString { get; }
    }

    /// <summary>The devices of a category; no camera is attached, so the video input category is empty.</summary>
    public class FilterInfoCollection : IEnumerable<FilterInfo>
    {
        private readonly List<FilterInfo> mDevices = new List<FilterInfo>();

        public FilterInfoCollection(Guid category)
        {
        }

        public int Count => mDevices.Count;

        public FilterInfo this[int index] => mDevices[index];

        public IEnumerator<FilterInfo> GetEnumerator() => mDevices.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A camera opened by its moniker string; with no camera attached, Start fails and no frame arrives.</summary>
    public class VideoCaptureDevice : IVideoSource
    {
        public VideoCaptureDevice(string deviceMoniker)
        {
            Source = deviceMoniker;
        }

        public event NewFrameEventHandler NewFrame;

        public string Source { get; }

        public bool IsRunning => false;

        public void Start()
        {
            throw new InvalidOperationException("No video capture device '" + Source + "' is attached.");
        }

        public void SignalToStop()
        {
        }

        public void WaitForStop()
        {
        }
    }
}
