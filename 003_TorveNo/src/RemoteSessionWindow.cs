using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer.Integrations.Workstations;
using static Drabezo.TorveNo.BusinessLayer.BusinessModels;

namespace TorveNo
{
    /// <summary>
    /// The screen of a remote workstation. RemoteViewerHub hands every frame it receives to
    /// RouteFrame/RouteFrameBytes; the window of the sender draws it: a full picture, changed tiles,
    /// or parts that moved.
    /// </summary>
    internal sealed class RemoteSessionWindow : Window
    {
        private static readonly Dictionary<string, RemoteSessionWindow> _open = new Dictionary<string, RemoteSessionWindow>(StringComparer.OrdinalIgnoreCase);

        private readonly RemoteViewerRoute _route;
        private readonly Image _screen = new Image { Stretch = Stretch.Uniform };
        private readonly TextBlock _status = new TextBlock { Margin = new Thickness(8, 4, 8, 4) };
        private WriteableBitmap _bitmap;

        public RemoteSessionWindow(Window aOwner, RemoteViewerRoute aRoute)
        {
            _route = aRoute;
            if (aOwner != null && aOwner.IsVisible) Owner = aOwner;
            Title = aRoute?.DisplayName ?? string.Empty;
            Width = 1100;
            Height = 720;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            DockPanel lRoot = new DockPanel();
            DockPanel.SetDock(_status, Dock.Bottom);
            lRoot.Children.Add(_status);
            lRoot.Children.Add(_screen);
            Content = lRoot;
            _status.Text = T.Or("msgWaitingForScreen", "Wachten op het scherm...");
            string lAddress = aRoute?.Address ?? string.Empty;
            lock (_open) _open[lAddress] = this;
            Closed += (s, e) => { lock (_open) if (_open.TryGetValue(lAddress, out RemoteSessionWindow lWindow) && lWindow == this) _open.Remove(lAddress); };
            Loaded += (s, e) => Task.Run(() => Start());
        }

        /// <summary>
        /// Asks the workstation for its screen once this side's link is up. Its answer is the
        /// first picture; the frames after it come over the link to the route's ViewerToken.
        /// </summary>
        private void Start()
        {
            if (_route == null) return;
            RemoteViewerLinks.WaitConnected(_route.LinkKey, 15);
            ClientCommandResult lResult = _route.SendCommand(ClubWorkstationSessionKind.Session, _route.ViewerToken, 60, ClubWorkstationClient.Support);
            RemoteScreenFrame lFrame = lResult.Success ? RemoteFrameCodec.ReadFrame(lResult.Message) : new RemoteScreenFrame { Error = lResult.Message };
            Dispatcher.BeginInvoke(new Action(() => Apply(lFrame)));
        }

        /// <summary>A frame as text (a picture answer) from aFrom.</summary>
        public static void RouteFrame(string aFrom, string aPayload)
        {
            RemoteSessionWindow lWindow = WindowOf(aFrom);
            if (lWindow == null) return;
            RemoteScreenFrame lFrame = RemoteFrameCodec.ReadFrame(aPayload);
            lWindow.Dispatcher.BeginInvoke(new Action(() => lWindow.Apply(lFrame)));
        }

        /// <summary>A binary frame (full picture, tiles or moves) from aFrom.</summary>
        public static void RouteFrameBytes(string aFrom, byte[] aPayload)
        {
            RemoteSessionWindow lWindow = WindowOf(aFrom);
            if (lWindow == null) return;
            RemoteScreenFrame lFrame = RemoteFrameCodec.ReadFrame(aPayload);
            lWindow.Dispatcher.BeginInvoke(new Action(() => lWindow.Apply(lFrame)));
        }

        // The sender may add a session part after the machine ("machine#session").
        private static RemoteSessionWindow WindowOf(string aFrom)
        {
            string lFrom = aFrom ?? string.Empty;
            lock (_open)
            {
                if (_open.TryGetValue(lFrom, out RemoteSessionWindow lWindow)) return lWindow;
                int lMark = lFrom.IndexOf(RemoteViewerLinks.SessionSeparator);
                return lMark > 0 && _open.TryGetValue(lFrom.Substring(0, lMark), out lWindow) ? lWindow : null;
            }
        }

        private void Apply(RemoteScreenFrame aFrame)
        {
            if (aFrame == null) return;
            if (aFrame.Error != null) { _status.Text = aFrame.Error; return; }
            if (aFrame.FrameWidth <= 0 || aFrame.FrameHeight <= 0) return;
            if (_bitmap == null || _bitmap.PixelWidth != aFrame.FrameWidth || _bitmap.PixelHeight != aFrame.FrameHeight)
            {
                _bitmap = new WriteableBitmap(aFrame.FrameWidth, aFrame.FrameHeight, 96, 96, PixelFormats.Bgr32, null);
                _screen.Source = _bitmap;
            }
            if (aFrame.Full != null)
                Write(new Int32Rect(0, 0, aFrame.Full.Width, aFrame.Full.Height), aFrame.Full);
            if (aFrame.Moves != null)
            {
                foreach (RemoteScreenMove lMove in aFrame.Moves)
                {
                    Int32Rect lTo = lMove.Destination;
                    Int32Rect lFrom = new Int32Rect(lMove.SourceX, lMove.SourceY, lTo.Width, lTo.Height);
                    if (!Inside(lFrom) || !Inside(lTo) || lTo.Width <= 0 || lTo.Height <= 0) continue;
                    byte[] lPixels = new byte[lTo.Width * lTo.Height * 4];
                    _bitmap.CopyPixels(lFrom, lPixels, lTo.Width * 4, 0);
                    _bitmap.WritePixels(lTo, lPixels, lTo.Width * 4, 0);
                }
            }
            if (aFrame.Tiles != null)
                foreach (RemoteScreenTile lTile in aFrame.Tiles)
                    Write(lTile.Bounds, lTile.Image);
            _status.Text = (_route?.DisplayName ?? string.Empty) + "  " + aFrame.FrameWidth + " x " + aFrame.FrameHeight;
        }

        private void Write(Int32Rect aBounds, RemotePixels aPixels)
        {
            if (aPixels?.Data == null) return;
            Int32Rect lRect = new Int32Rect(aBounds.X, aBounds.Y, Math.Min(aBounds.Width, aPixels.Width), Math.Min(aBounds.Height, aPixels.Height));
            if (!Inside(lRect) || lRect.Width <= 0 || lRect.Height <= 0) return;
            _bitmap.WritePixels(new Int32Rect(0, 0, lRect.Width, lRect.Height), aPixels.Data, aPixels.Stride, lRect.X, lRect.Y);
        }

        private bool Inside(Int32Rect aRect)
        {
            return aRect.X >= 0 && aRect.Y >= 0 && aRect.X + aRect.Width <= _bitmap.PixelWidth && aRect.Y + aRect.Height <= _bitmap.PixelHeight;
        }
    }
}
