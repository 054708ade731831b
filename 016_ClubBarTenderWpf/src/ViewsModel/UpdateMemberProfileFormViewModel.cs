/*
 * Lets staff replace the current member's picture, either from an image file or from a webcam
 * preview built with AForge. The first webcam command starts the first video device. Its NewFrame
 * handler keeps the latest frame and pushes a throttled preview to MemberPicturePreview on the UI
 * thread; the next webcam command saves that frame. Each save path sets the image on the main view
 * model's mMember, calls UpdateImage and then Update with the employee's name, and ends by raising
 * RequestClose.
 */
using AForge.Video;
using AForge.Video.DirectShow;
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Club_BarTender_Wpf.Customs;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class UpdateMemberProfileFormViewModel : BaseViewModel
    {
        // Webcam-related fields
        private FilterInfoCollection videoDevices;
        /// <summary>
        /// Null until StartWebcam finds a device; StopWebcam resets it to null.
        /// </summary>
        private VideoCaptureDevice videoSource;
        /// <summary>
        /// Full-size copy of the newest accepted frame, owned here and disposed when replaced;
        /// CapturePicture saves it.
        /// </summary>
        private Bitmap currentFrame;
        /// <summary>
        /// False means the webcam command starts the camera; true means it takes the picture.
        /// </summary>
        private bool isCapturing = false;
        private BitmapImage _memberPicturePreview;
        private ICommand _ConfirmPictureCommand;
        private ICommand _chooseFromPcCommand;
        private ICommand _captureFromWebcamCommand;
        private ICommand _closePopupCommand;
        private ICommand _CloseCommand;

        /// <summary>
        /// Raised by Close; nothing happens when no handler is attached.
        /// </summary>
        public event Action RequestClose;
        // Throttling setup
        private DateTime _lastFrameTime = DateTime.MinValue;
        /// <summary>
        /// Frozen image shown in the dialog, either a webcam preview or the picked file;
        /// ConfirmPictureCommand saves it.
        /// </summary>
        public BitmapImage MemberPicturePreview
        {
            get { return _memberPicturePreview; }
            set
            {
                _memberPicturePreview = value;
                OnPropertyChanged(nameof(MemberPicturePreview));
            }

        }
        public void Close()
        {
            try
            {

                this.RequestClose?.Invoke();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(Close));

            }


        }

        #region WebCame 
        /// <summary>
        /// With no video device it returns early and leaves isCapturing false, so the next press
        /// tries to start the camera again.
        /// </summary>
        private void StartWebcam()
        {
            try

            {
                // Get the list of available video devices (webcam)
                videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);

                // Check if there are any video devices available
                if (videoDevices.Count == 0)
                {
                    return;
                }

                // Use the first available video device
                videoSource = new VideoCaptureDevice(videoDevices[0].MonikerString);


                // Attach a local event handler for new frames
                videoSource.NewFrame += VideoSource_NewFrame;


                // Start capturing video from the webcam
                videoSource.Start();
                isCapturing = true;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(StartWebcam));
            }
        }

        /// <summary>
        /// Runs on the capture library's own thread rather than the UI thread, which is why the
        /// preview is marshalled through the dispatcher and frozen.
        /// </summary>
        private void VideoSource_NewFrame(object sender, NewFrameEventArgs e)
        {
            try
            {
                DateTime now = DateTime.Now;
                // Throttle the frame processing (skip frames if called too often)
                if ((now - _lastFrameTime).TotalMilliseconds < 200) // Adjust as needed for smoothness
                {
                    return;
                }

                // Frames arriving within 200 ms of the last accepted one are dropped before this
                // point. Example: at one frame every 40 ms, the frames at 0, 200 and 400 ms are
                // kept, one in five.
                _lastFrameTime = now;
                currentFrame?.Dispose();
                // Two clones are taken. One replaces the saved frame; the other goes to the UI
                // thread, where the using block disposes it. Neither depends on the event's own
                // bitmap after the handler returns.
                currentFrame = (Bitmap)e.Frame.Clone();
                Bitmap previewFrame = (Bitmap)e.Frame.Clone();
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    using (previewFrame)
                    {
                        var bitmapImage = ConvertToBitmapImage(previewFrame);
                        MemberPicturePreview = bitmapImage;
                    }
                }));
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(VideoSource_NewFrame));
            }


        }

        /// <summary>
        /// Does nothing until at least one frame has arrived. The frame is re-encoded as JPEG and
        /// read back as an Image before it is saved to the member; then the camera is stopped and
        /// the dialog closed.
        /// </summary>
        private void CapturePicture()
        {
            try
            {
                if (currentFrame == null)
                {
                    return;
                }
                using (var ms = new MemoryStream())
                {
                    currentFrame.Save(ms, ImageFormat.Jpeg);
                    ms.Position = 0;
                    Image img = Image.FromStream(ms);
                    CurrentMainViewModel.mMember.Image = img;
                    CurrentMainViewModel.mMember.UpdateImage();
                    CurrentMainViewModel.mMember.Update(CurrentEmployee.FullName);


                }
                StopWebcam();
                isCapturing = false;
                Close();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(CapturePicture));
            }


        }

        private BitmapImage ConvertToBitmapImage(Bitmap bitmap)
        {
            // With OnLoad, EndInit reads the whole stream, so the image stays usable after the
            // using block disposes it.
            using (MemoryStream memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Bmp);
                memory.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                bitmapImage.Freeze();  // Freeze for cross-thread access
                return bitmapImage;
            }
        }

        /// <summary>
        /// SignalToStop followed by WaitForStop blocks until the capture thread has finished, so no
        /// new frames arrive after this returns. Clearing isCapturing makes the next webcam command
        /// start the camera again.
        /// </summary>
        private void StopWebcam()
        {
            try
            {
                if (videoSource != null && videoSource.IsRunning)
                {
                    videoSource.SignalToStop();
                    videoSource.WaitForStop();
                }
                videoSource = null;
                isCapturing = false;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(StopWebcam));
            }
        }

        #endregion

        /// <summary>
        /// Reads the chosen file fully into memory, shows it as the preview, saves it to the member
        /// at once and then closes. Cancelling the file dialog changes nothing.
        /// </summary>
        private void OpenFileDialog()
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    Filter = "Image Files|*.jpg;*.jpeg;*.png;*.bmp;*jfif"
                };

                if (openFileDialog.ShowDialog() == true)
                {
                    using (MemoryStream memoryStream = new MemoryStream(File.ReadAllBytes(openFileDialog.FileName)))
                    {

                        BitmapImage bitmapImage = new BitmapImage();
                        bitmapImage.BeginInit();
                        bitmapImage.StreamSource = memoryStream;
                        bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                        bitmapImage.EndInit();
                        bitmapImage.Freeze();
                        // BitmapImage has read the stream to its end, so it is rewound before
                        // Image.FromStream reads the same bytes.
                        memoryStream.Position = 0;
                        Image img = Image.FromStream(memoryStream);
                        MemberPicturePreview = bitmapImage;
                        CurrentMainViewModel.mMember.Image = img;
                        CurrentMainViewModel.mMember.UpdateImage();
                        CurrentMainViewModel.mMember.Update(CurrentEmployee.FullName);
                        memoryStream.Dispose();
                        Close();

                    }

                }

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(OpenFileDialog));
            }
        }
        /// <summary>
        /// One command, two steps: the first press starts the live preview, and the next press
        /// saves the current frame.
        /// </summary>
        private void CaptureFromWebCame()
        {

            try
            {
                if (!isCapturing)
                {
                    StartWebcam();
                }
                else
                {
                    CapturePicture();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(CaptureFromWebCame));
            }

        }

        /// <summary>
        /// Re-encodes the preview as JPEG bytes so it can be turned into a System.Drawing Image for
        /// the member.
        /// </summary>
        private byte[] ConvertBitmapImageToByteArray(BitmapImage bitmapImage)
        {
            byte[] data;
            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmapImage));

            using (MemoryStream memoryStream = new MemoryStream())
            {
                encoder.Save(memoryStream);
                data = memoryStream.ToArray();
            }
            return data;
        }

        /// <summary>
        /// Saves whatever the preview currently shows, a webcam frame or a picked file, and stops
        /// the webcam if it is running. With no preview it does nothing.
        /// </summary>
        public ICommand ConfirmPictureCommand
        {
            get { return _ConfirmPictureCommand ?? (_ConfirmPictureCommand = new CommandHandler(param =>
              {
                  try
                  {
                      if ( MemberPicturePreview != null)
                      {
                          // Convert the BitmapImage to byte[]
                          var imageByte = ConvertBitmapImageToByteArray(MemberPicturePreview);
                          using (var ms = new MemoryStream(imageByte))
                          {
                              ms.Position = 0;
                              Image img = Image.FromStream(ms);
                              CurrentMainViewModel.mMember.Image = img;
                              CurrentMainViewModel.mMember.UpdateImage();
                              CurrentMainViewModel.mMember.Update(CurrentEmployee.FullName);
                              Close();
                              if (isCapturing)
                              {
                                  StopWebcam();
                              }
                              Close();
                          }


                      }
                  }
                  catch (Exception ex)
                  {
                      HandleGeneralError(ex, nameof(ConfirmPictureCommand));
                  }
              }, true)); }
        }


        public ICommand chooseFromPcCommand
        {
            get { return _chooseFromPcCommand ?? (_chooseFromPcCommand = new CommandHandler(param =>
              {
                  {
                      OpenFileDialog();

                  }
              }, true)); }

        }

        public ICommand captureFromWebcamCommand
        {
            get { return _captureFromWebcamCommand ?? (_captureFromWebcamCommand = new CommandHandler(param =>
              {
                  {
                      CaptureFromWebCame();
                  }
              }, true)); }

        }

        /// <summary>
        /// Stops the webcam if it is running and closes without saving the preview.
        /// </summary>
        public ICommand closePopupCommand
        {
            get { return _closePopupCommand ?? (_closePopupCommand = new CommandHandler(param =>
              {
                  if (isCapturing)
                  {
                      StopWebcam();
                  }
                  Close();
              }, true)); }

        }

        /// <summary>
        /// Only raises RequestClose; unlike closePopupCommand, it does not stop a running webcam.
        /// </summary>
        public ICommand CloseCommand
        {
            get { return _CloseCommand ?? (_CloseCommand = new CommandHandler(param =>
             {
                 Close();
             }, true)); }

        }



    }

}
