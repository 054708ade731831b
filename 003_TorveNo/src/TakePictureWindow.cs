/*
 * Shows a modal live preview from a webcam and returns one snapshot as a bitmap. The camera starts
 * when the window loads. A render-priority timer then copies each new frame into a reusable buffer
 * and from there into a WriteableBitmap bound to the image. Bewaren takes the snapshot, stops the
 * camera and ends the dialog with true, which Take turns into its return value. Closing the window
 * by any route stops the camera.
 */
using System;
using System.IO;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using TorveNo.Helpers;

namespace TorveNo
{
    /// <summary>Live preview of the webcam; Bewaren takes a snapshot in memory
    /// and closes the dialog.</summary>
    public sealed class TakePictureWindow : CardWindow
    {
        /// <summary>
        /// Set only by Save, just before the dialog result is set.
        /// </summary>
        public System.Drawing.Bitmap Picture { get; private set; }

        /// <summary>
        /// Shared by all windows; the previous player is disposed before a new one is created.
        /// </summary>
        private static SoundPlayer _shutter;

        private readonly Image _view = new Image { Stretch = Stretch.Uniform };
        private readonly Button _save;
        private WebcamCapture _camera;
        private DispatcherTimer _timer;
        private WriteableBitmap _image;
        /// <summary>
        /// Sized to Stride times Height, so one whole frame fits and is reused every tick.
        /// </summary>
        private byte[] _buffer;
        /// <summary>
        /// Passed by reference to CopyFrame on each tick and reset to 0 on every start.
        /// </summary>
        private int _frame;

        /// <summary>
        /// Starting on Loaded and stopping on Closed keeps the camera running only while the window
        /// is shown; Bewaren stays disabled until the camera has started.
        /// </summary>
        private TakePictureWindow(Window aOwner)
            : base(aOwner,
                T.Or("BTNTAKEPICTURE", "Foto nemen"),
                null,
                Png("PosArticles/Camera.png"), 32, 32, 640)
        {
            RenderOptions.SetBitmapScalingMode(_view, BitmapScalingMode.HighQuality);
            Border lFrame = new Border
            {
                Height = 480,
                Background = Brushes.Black,
                CornerRadius = new CornerRadius(8),
                ClipToBounds = true,
                Child = _view
            };
            Body = lFrame;

            _save = DialogButton(T.Or("btnSave", "Bewaren"),
                (s, e) => Save(), true);
            _save.IsEnabled = false;

            StackPanel lButtons = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 14, 0, 0)
            };
            lButtons.Children.Add(_save);
            Footer = lButtons;

            Loaded += (s, e) => StartCamera();
            Closed += (s, e) => StopCamera();
        }

        /// <summary>null when the window is closed without Bewaren.</summary>
        public static System.Drawing.Bitmap Take(Window aOwner)
        {
            // An owner that is not visible is dropped, so the dialog opens without one.
            TakePictureWindow lWindow = new TakePictureWindow(
                aOwner != null && aOwner.IsVisible ? aOwner : null);
            return lWindow.ShowDialog() == true ? lWindow.Picture : null;
        }

        private void StartCamera()
        {
            // Only one capture may run at a time; the dialog closes instead of opening a second
            // one.
            if (WebcamCapture.Running)
            {
                MessageDialog.Warn(this, T.Or("msgCameraRunning", "De camera is nog in gebruik, stop die eerst."));
                Close();
                return;
            }
            try
            {
                _camera = new WebcamCapture();
                _camera.Start();
            }
            catch (Exception lE)
            {
                DebugLog.Warn("Camera start failed: " + lE.Message, "Camera");
                // Releases a camera that was created but failed to start before the window closes.
                StopCamera();
                MessageDialog.Warn(this, T.Or("msgNoCamera", "Geen camera gevonden."));
                Close();
                return;
            }
            // The bitmap is Bgr24 at the camera's size, so the buffer's stride must be the
            // camera's stride.
            _image = new WriteableBitmap(_camera.Width, _camera.Height,
                96d, 96d, PixelFormats.Bgr24, null);
            _buffer = new byte[_camera.Stride * _camera.Height];
            _frame = 0;
            _view.Source = _image;
            // 40 ms gives about 25 refreshes per second.
            _timer = new DispatcherTimer(DispatcherPriority.Render)
            {
                Interval = TimeSpan.FromMilliseconds(40)
            };
            _timer.Tick += Timer_Tick;
            _timer.Start();
            _save.IsEnabled = true;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // When CopyFrame returns false, nothing is written and the previous image stays on
            // screen.
            if (_camera == null || !_camera.CopyFrame(_buffer, ref _frame))
                return;
            _image.WritePixels(new Int32Rect(0, 0, _camera.Width, _camera.Height),
                _buffer, _camera.Stride, 0);
        }

        /// <summary>
        /// Setting DialogResult closes the window, so Closed calls StopCamera a second time; the
        /// nulled fields make that call a no-op apart from clearing.
        /// </summary>
        private void Save()
        {
            if (_camera == null) return;
            System.Drawing.Bitmap lSnapshot = _camera.Snapshot();
            if (lSnapshot == null) return; // bad frame; keep the camera running
            StopCamera();
            Picture = lSnapshot;
            DialogResult = true;
        }

        /// <summary>Plays the camera's shutter sound when it is installed.</summary>
        public static void PlayShutter()
        {
            try
            {
                string lPath = ClientFolders.Content("Sounds", "camera.wav");
                if (!File.Exists(lPath)) return;
                _shutter?.Dispose();
                _shutter = new SoundPlayer(lPath);
                _shutter.Play();
            }
            catch { }
        }

        private void StopCamera()
        {
            if (_timer != null)
            {
                _timer.Stop();
                // Unhooking the handler and nulling the fields lets this run again from both Save
                // and Closed.
                _timer.Tick -= Timer_Tick;
                _timer = null;
            }
            _camera?.Dispose();
            _camera = null;
            _image = null;
            _buffer = null;
            _view.Source = null;
            if (_save != null) _save.IsEnabled = false;
        }
    }
}
