using System.Collections.Generic;
using System.Windows;

namespace TorveNo
{
    /// <summary>A decoded picture: Bgr32, four bytes a pixel, rows without padding.</summary>
    public class RemotePixels
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public int Stride => Width * 4;
        public byte[] Data { get; set; }
    }

    /// <summary>A changed part of the remote screen and its picture.</summary>
    public class RemoteScreenTile
    {
        public Int32Rect Bounds { get; set; }
        public RemotePixels Image { get; set; }
    }

    /// <summary>A part of the screen that moved: copied from (SourceX, SourceY) to Destination.</summary>
    public class RemoteScreenMove
    {
        public int SourceX { get; set; }
        public int SourceY { get; set; }
        public Int32Rect Destination { get; set; }
    }

    /// <summary>
    /// One frame from a remote screen: a full picture, or changed tiles, or moved parts, on a
    /// screen of FrameWidth by FrameHeight; Error when it could not be read.
    /// </summary>
    public class RemoteScreenFrame
    {
        public int FrameWidth { get; set; }
        public int FrameHeight { get; set; }
        public RemotePixels Full { get; set; }
        public List<RemoteScreenTile> Tiles { get; set; }
        public List<RemoteScreenMove> Moves { get; set; }
        public string Error { get; set; }
    }
}
