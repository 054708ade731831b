using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Drabezo.Utilities.Camera
{
    /// <summary>
    /// A webcam shown in a window of the caller through the Windows video capture window
    /// (avicap32). Where there is no camera or no capture driver, initCam answers false.
    /// </summary>
    public class Camera
    {
        private const int WS_CHILD = 0x40000000;
        private const int WS_VISIBLE = 0x10000000;
        private const int WM_CAP_START = 0x400;
        private const int WM_CAP_DRIVER_CONNECT = WM_CAP_START + 10;
        private const int WM_CAP_DRIVER_DISCONNECT = WM_CAP_START + 11;
        private const int WM_CAP_SET_PREVIEW = WM_CAP_START + 50;
        private const int WM_CAP_SET_PREVIEWRATE = WM_CAP_START + 52;
        private const int WM_CAP_SET_SCALE = WM_CAP_START + 53;
        private const int WM_CAP_GRAB_FRAME = WM_CAP_START + 60;

        private readonly int mWidth;
        private readonly int mHeight;
        private IntPtr mCaptureWindow = IntPtr.Zero;

        public Camera(int aWidth, int aHeight)
        {
            mWidth = aWidth;
            mHeight = aHeight;
        }

        /// <summary>True while the capture window is connected to a camera.</summary>
        public bool iRunning { get; private set; }

        /// <summary>Opens the first camera as a preview inside the window aParentHandle.</summary>
        public bool initCam(int aParentHandle)
        {
            try
            {
                mCaptureWindow = capCreateCaptureWindowA("Camera", WS_CHILD | WS_VISIBLE, 0, 0, mWidth, mHeight, new IntPtr(aParentHandle), 0);
                if (mCaptureWindow == IntPtr.Zero) return false;
                if (SendMessage(mCaptureWindow, WM_CAP_DRIVER_CONNECT, IntPtr.Zero, IntPtr.Zero) == IntPtr.Zero)
                {
                    DestroyWindow(mCaptureWindow);
                    mCaptureWindow = IntPtr.Zero;
                    return false;
                }
                SendMessage(mCaptureWindow, WM_CAP_SET_SCALE, new IntPtr(1), IntPtr.Zero);
                SendMessage(mCaptureWindow, WM_CAP_SET_PREVIEWRATE, new IntPtr(66), IntPtr.Zero);
                SendMessage(mCaptureWindow, WM_CAP_SET_PREVIEW, new IntPtr(1), IntPtr.Zero);
                iRunning = true;
                return true;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
        }

        /// <summary>Grabs a fresh frame into the preview shown in aControl.</summary>
        public void copyFrame(Control aControl, RectangleF aArea)
        {
            if (!iRunning) return;
            SendMessage(mCaptureWindow, WM_CAP_GRAB_FRAME, IntPtr.Zero, IntPtr.Zero);
            aControl.Invalidate(Rectangle.Round(aArea));
        }

        /// <summary>A fresh frame, taken from the area aArea of aControl where the preview is shown; null when not running.</summary>
        public Image GetImage(Control aControl, RectangleF aArea)
        {
            if (!iRunning) return null;
            copyFrame(aControl, aArea);
            Rectangle area = Rectangle.Round(aArea);
            var image = new Bitmap(Math.Max(1, area.Width), Math.Max(1, area.Height));
            using (Graphics g = Graphics.FromImage(image))
            {
                Point origin = aControl.PointToScreen(area.Location);
                g.CopyFromScreen(origin, Point.Empty, image.Size);
            }
            return image;
        }

        public void closeCam()
        {
            if (mCaptureWindow == IntPtr.Zero) return;
            SendMessage(mCaptureWindow, WM_CAP_SET_PREVIEW, IntPtr.Zero, IntPtr.Zero);
            SendMessage(mCaptureWindow, WM_CAP_DRIVER_DISCONNECT, IntPtr.Zero, IntPtr.Zero);
            DestroyWindow(mCaptureWindow);
            mCaptureWindow = IntPtr.Zero;
            iRunning = false;
        }

        [DllImport("avicap32.dll")]
        private static extern IntPtr capCreateCaptureWindowA(string lpszWindowName, int dwStyle, int x, int y, int nWidth, int nHeight, IntPtr hWndParent, int nID);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool DestroyWindow(IntPtr hWnd);
    }
}
