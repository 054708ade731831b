/*
 * Runs one picture step of a capture flow on the tablet. The constructor clears any earlier frame,
 * lists the DirectShow video input devices, selects the first one and starts streaming. Each frame
 * arrives on the capture thread, is turned into a frozen WPF BitmapImage and is handed to the UI
 * thread, which shows it and keeps it as the last frame. Taking a picture saves that last frame to
 * the data folder and stores the path on the RequiredPictures item. A second press discards the
 * file and restarts the camera, and refusing marks the item refused and shows a blank image. Next
 * goes to the first picture that is neither succeeded nor refused, then to the first contract,
 * then to payment. The last frame is static, so every instance of this view model shares it.
 */
using Accord.Video.DirectShow;
using Accord.Video;
using Drabezo.TorveNo.BusinessLayer;
using ClubTablet.Base;
using ClubTablet.Utilities;
using ClubTablet.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ClubTablet.Customs;
using ClubTablet.ViewModels;
using ClubTablet.Views;
using ColorConverter = System.Windows.Media.ColorConverter;
using PixelFormats = System.Windows.Media.PixelFormats;
using Point = System.Windows.Point;
using RadioButton = System.Windows.Controls.RadioButton;
using Size = System.Windows.Size;
using InputType = ClubTablet.Helpers.InputType;


namespace ClubTablet.ViewModels
{
    public class WebcamPageViewModel: BaseViewModel
    {
        /// <summary>
        /// The item this page fills in; its path and refused fields hold the outcome of this step,
        /// and Back and Refuse reset or change them.
        /// </summary>
        private RequiredPictures picture;
        #region Camera device

        #region Video source
        /// <summary>
        /// Replaced by every StartCamera call; StopCamera only stops and detaches whichever source
        /// is stored here at that moment.
        /// </summary>
        private IVideoSource _videoSource;
        #endregion
        #region List of filters
        /// <summary>
        /// Filled by GetVideoDevices, which adds to it rather than replacing it, so calling it
        /// twice lists every device twice.
        /// </summary>
        public ObservableCollection<FilterInfo> VideoDevices { get; set; } = new ObservableCollection<FilterInfo>();
        #endregion
        #region current filter
        /// <summary>
        /// Stays null when no device is found; StartCamera then shows a message instead of
        /// starting.
        /// </summary>
        private FilterInfo CurrentDevice;
        /// <summary>
        /// Only valid while CurrentDevice is non-null; it is read by the switch-camera ordering.
        /// </summary>
        private string CurrentCamera => CurrentDevice.Name;
        #region Last frame
        /// <summary>
        /// Static, so a frame kept by one page instance is visible to the next; the frame handler
        /// sets it on the UI thread, StopCamera clears it, and a picture can only be taken while it
        /// is non-null.
        /// </summary>
        private static BitmapSource currentimg;
        #endregion
        #endregion

        #endregion
        #region camera booleans
        private static bool camerarunning = false;
        #endregion
        #region Visibility
        private Visibility _btnNextVisibility;
        #endregion

        #region Text
        private string _PictureButtonContent;
        private string _btnRefusePictureContent = "";
        private string _lblCommandContent = "";
        #endregion
        #region Visibility
        private Visibility _btnRefusePictureVisibility;
        #endregion
        #region Images
        #region webcam image
        private ImageSource _WebCamImg;
        #endregion
        #endregion
        #region Commands
        private ICommand _StartCameraCommand;
        private ICommand _TakePictureCommand;
        private ICommand _RefusePictureCommand;
        private ICommand _SwitchCameraCommand;
        private ICommand _NextCommand;
        private ICommand _btnHomeCommand;
        private ICommand _BackCommand;
        #endregion
        /// <summary>
        /// The order matters: thrashOldCamera first clears the shared last frame, GetVideoDevices
        /// then sets CurrentDevice, and StartCamera needs that device.
        /// </summary>
        public WebcamPageViewModel(RequiredPictures requiredPictures)
        {
            this.picture = requiredPictures;
            btnNextVisibility = Visibility.Hidden;
            lblCommandContent = requiredPictures.command;
            // Only "StudentID" and "ParentID" get a translated refuse label; any other name leaves
            // the label as an empty string.
            if (requiredPictures.name == "StudentID")
            {
                btnRefusePictureContent = Translate.TranslateCodeBehind("RefuseStudentID",GlobalValues.GlobalLanguage);
            }
            else if (requiredPictures.name == "ParentID")
            {
                btnRefusePictureContent = Translate.TranslateCodeBehind("RefuseParentID",GlobalValues.GlobalLanguage);
            }
            PictureButtonContent = Translate.TranslateNow("PictureButton",GlobalValues.GlobalLanguage);
            this.thrashOldCamera();
            
            this.GetVideoDevices();
            this.StartCamera();
        }
       /// <summary>
       /// Each bindable property below stores its value and raises OnPropertyChanged with its own
       /// name so the view refreshes.
       /// </summary>
       public string btnRefusePictureContent
       {
            get => _btnRefusePictureContent;
            set
            {
                _btnRefusePictureContent = value;
                OnPropertyChanged("btnRefusePictureContent");
            }
        } public string lblCommandContent
       {
            get => _lblCommandContent;
            set
            {
                _lblCommandContent = value;
                OnPropertyChanged("lblCommandContent");
            }
        }
        public Visibility btnNextVisibility
        {
            get => _btnNextVisibility;
            set
            {
                _btnNextVisibility = value;
                OnPropertyChanged("btnNextVisibility");
            }
        }
        public string PictureButtonContent
        {
            get => _PictureButtonContent;
            set
            {
                _PictureButtonContent = value;
                OnPropertyChanged("PictureButtonContent");
            }
        }

        public Visibility btnRefusePictureVisibility
        {
            get => _btnRefusePictureVisibility;
            set
            {
                _btnRefusePictureVisibility = value;
                OnPropertyChanged("btnRefusePictureVisibility");
            }
        }
        /// <summary>
        /// Set either by the frame handler on the UI thread or by Refuse with a blank image; it
        /// keeps the last frame shown after the camera stops.
        /// </summary>
        public ImageSource WebCamImg
        {
            get => _WebCamImg;
            set
            {
                _WebCamImg = value;
                OnPropertyChanged("WebCamImg");
            }
        }

        /// <summary>
        /// Get all the connected video devices
        /// </summary>
        public void GetVideoDevices()
        {
            try
            {
                // Enumerates the DirectShow video input category, which covers webcams and other
                // capture devices.
                foreach (FilterInfo VideoDevice in new FilterInfoCollection(FilterCategory.VideoInputDevice))
                {
                    VideoDevices.Add(VideoDevice);
                }

                // The first listed device becomes the default; btnSwitchCamera_Click changes it
                // later.
                if (VideoDevices.Any())
                {
                    CurrentDevice = VideoDevices[0];
                }
                else
                {
                    MessageBox.Show("No webcam found");
                }
            }
            catch (Exception errorException)
            {
                HandleGeneralError(errorException, "GetVideoDevices");
            }
        }
        #region Button Click Events
        /// <summary>
        /// Button back click event
        /// </summary>
        private void btnBack_Click()
        {
            try
            {
                // Without a main view model there is nothing to navigate with, so the page stays
                // as it is.
                if (CurrentMainViewModel is null)
                {
                    return;
                }
                camerarunning = false;
                // Deletes any saved picture and clears path and refused, so going back leaves this
                // item as not yet captured and leaves no orphan file.
                if (File.Exists(picture.path))
                {
                    File.Delete(picture.path);
                }
                picture.path = null;
                picture.refused = false;
                // Stops the capture before leaving so frames stop arriving for a page that is no
                // longer shown.
                this.thrashOldCamera();
                CurrentMainViewModel.NavigationService.GoBack();
            }
            catch (Exception errorException)
            {
                HandleGeneralError(errorException, "btnBack_Click");
            }
        }
        /// <summary>
        /// Go to next stage
        /// </summary>
        private void btnNext_Click()
        {
            try {
                if (CurrentMainViewModel is null)
                {
                    return;
                }
                this.thrashOldCamera();
                camerarunning = false;


                // Example: with pictures [A succeeded, B refused, C neither], a new WebcamPage
                // opens for C; when every picture is succeeded or refused, the flow moves on to
                // contracts.
                if (MemberChoice.GlobalValues.Pictures.Where(t => t.succeeded == false && t.refused == false).Any())
                {
                    CurrentMainViewModel.NavigationService.Navigate(
                        new WebcamPage(
                            MemberChoice.GlobalValues.Pictures.Where(t => t.succeeded == false && t.refused == false)
                                .FirstOrDefault()));
                }
                else
                {
                    // A null or empty contract list skips the contract step and goes straight to
                    // payment.
                    if (MemberChoice.GlobalValues.Contracts != null && MemberChoice.GlobalValues.Contracts.Count > 0)
                    {
                        CurrentMainViewModel.NavigationService.Navigate(new Contract(MemberChoice.GlobalValues.Contracts[0]));
                        
                    }
                    else
                    {
                        CurrentMainViewModel.NavigationService.Navigate(new Payment());
                    }
                }
            }
            catch (Exception errorException)
            {
                HandleGeneralError(errorException, "btnNext_Click");
            }
        }
        /// <summary>
        /// Receives the answer to the close prompt opened by btnHome_Click; the string "False"
        /// means the user declined.
        /// </summary>
        private void ExitForm(string returnvalue = null)
        {
            try {
                if (CurrentMainViewModel is null)
                {
                    return;
                }
                // Unsubscribes before checking the answer, so either answer detaches this handler
                // and a later prompt does not call it again.
                MyDialogViewModel.LastPromptvalue -= ExitForm;
                if (returnvalue == "False")
                {
                    return;
                }
                // The navigation and shared-state reset run through the application dispatcher so
                // they happen on the UI thread.
                App.Current.Dispatcher.Invoke((() =>

                    {
                        this.thrashOldCamera();
                        MemberChoice.GlobalValues.Clear();
                        MemberChoice.GlobalValues = null;
                        // Walks back through the navigation journal to its first page before the
                        // back entries are removed.
                        while (CurrentMainViewModel.NavigationService.CanGoBack)
                        {
                            CurrentMainViewModel.NavigationService.GoBack();
                        }

                        // Removes back entries until RemoveBackEntry returns null.
                        while (CurrentMainViewModel.NavigationService.RemoveBackEntry() != null)
                        {
                            var journalEntry = CurrentMainViewModel.NavigationService.RemoveBackEntry();
                        }
                    }
                ));
            }
            catch (Exception errorException)
            {
                HandleGeneralError(errorException, "ExitForm");
            }
        }
        /// <summary>
        /// Stops the camera before asking, then subscribes ExitForm to LastPromptvalue so the
        /// answer to this OkNok prompt reaches it.
        /// </summary>
        private void btnHome_Click()
        {
            try {
                this.thrashOldCamera();
                MyDialogViewModel.LastPromptvalue += ExitForm;
                MyDialogViewModel.Prompt(
                    Translate.TranslateCodeBehind("AreYouSureClose",GlobalValues.GlobalLanguage), "", "", InputType.OkNok, null, false);
            }
            catch (Exception errorException)
            {
                HandleGeneralError(errorException, "btnHome_Click");
            }
        }
        /// <summary>
        /// Take picture
        /// </summary>
        private void btnTakePicture_Click()
        {
            try
            {
                // The save path needs a frame, no stored picture and no refusal; otherwise the
                // press counts as a retake and takes the else branch, which also covers pressing
                // before any frame has arrived.
                if (currentimg != null && string.IsNullOrWhiteSpace(picture.path) && !picture.refused)
                {
                    var pngEncoder = new PngBitmapEncoder();
                
                    pngEncoder.Frames.Add(BitmapFrame.Create(currentimg));
                    // Example: member 42 and picture name "StudentID" give "Img_42_StudentID_"
                    // followed by the formatted current time and ".jpg", in
                    // ClientFolders.DataFolder.
                    string path = Path.Combine(ClientFolders.DataFolder,
                        "Img_" + picture.member.MemberId + "_" + picture.name + "_" + DateTime.Now.ToString("yyyyMMddmmssff")   + ".jpg");
                    using (var stream = new FileStream(path, FileMode.Create))
                    {
                        pngEncoder.Save(stream);
                    }
                    // Stopping right after saving leaves WebCamImg showing the saved frame,
                    // because StopCamera clears only currentimg and not the displayed image.
                    picture.path = path;
                    camerarunning = false;
                    this.thrashOldCamera();
                    btnNextVisibility = Visibility.Visible;
                    // The button changes to a retake symbol; the next press goes to the else
                    // branch because path is now set.
                    PictureButtonContent = "↻";
                    picture.refused = false;
                    CurrentMainViewModel?.SetInformation(
                        "Picture taken " + "Img_" + picture.member.MemberId + "_" + picture.name + "_" +
                        DateTime.Now.ToString("yyyyMMddmmssff") + ".jpg");
                }
                else
                {
                    // Retake: removes the saved file and its path, restarts streaming and hides
                    // Next until a new picture is taken or refused.
                    btnRefusePictureVisibility = Visibility.Visible;
                    if (!string.IsNullOrWhiteSpace(picture.path) && File.Exists(picture.path))
                    {
                        File.Delete(picture.path);
                    }
                    picture.path = null;
                    camerarunning = true;
                    this.StartCamera();
                    btnNextVisibility = Visibility.Hidden;
                    picture.refused = false;
                    PictureButtonContent = Translate.TranslateNow("PictureButton",GlobalValues.GlobalLanguage);
                }

            }
            catch (Exception errorException)
            {
                HandleGeneralError(errorException, "btnTakePicture_Click");
            }
        }
        /// <summary>
        /// Refuse to take a picture
        /// </summary>
        private void btnRefusePicture_Click()
        {
            try
            {
                // Refusing also throws away a picture that was already saved for this item.
                if (!string.IsNullOrWhiteSpace(picture.path) && File.Exists(picture.path))
                {
                    File.Delete(picture.path);
                }

                picture.path = null;
                camerarunning = false;
                this.thrashOldCamera();
                btnNextVisibility = Visibility.Visible;
                btnRefusePictureVisibility = Visibility.Hidden;
                PictureButtonContent = "↻";
                picture.refused = true;
                CurrentMainViewModel?.SetInformation("Picture refused");
                // thrashOldCamera has just run StopCamera, which clears currentimg, so the 1000
                // fallback normally applies and gives a 1000 by 1000 blank image.
                int width = Convert.ToInt32(currentimg?.Width ?? 1000);
                int height = Convert.ToInt32(currentimg?.Height ?? 1000);
                // Indexed1 packs 8 pixels into each byte, so 1000 pixels give a 125-byte row; the
                // zeroed buffer of 1000 times 125 bytes points every pixel at palette entry 0, the
                // foreground color.
                int stride = width / 8;
                BitmapSource source = BitmapSource.Create(width, height,
                    96, 96, PixelFormats.Indexed1,
                    new BitmapPalette(new List<System.Windows.Media.Color>
                        { ((SolidColorBrush)GlobalValues.ForeGround).Color }),
                    new byte[height * stride], stride);
                WebCamImg = source;
            }
            catch (Exception errorException)
            {
                HandleGeneralError(errorException, "btnRefusePicture_Click");
            }

        }

        /// <summary>
        /// Convert a bitmap to bitmapimage
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        public void video_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            // Called on the capture thread for each frame; the frame belongs to the video source,
            // so a clone is converted and then disposed.
            BitmapImage bi;
            try
            {
                Bitmap bitmap = (Bitmap)eventArgs.Frame.Clone();
                bi = Bitmap2BitmapImage(bitmap);
                bitmap.Dispose();
                // Freezing makes the image readable from the UI thread, which the dispatcher call
                // below needs.
                bi.Freeze();
                // Invoke waits for the UI thread, so the displayed image and the kept last frame
                // are updated together before the next frame is handled.
                App.Current.Dispatcher.Invoke(() =>
                {
                    WebCamImg = bi;
                    currentimg = bi;
                });
            }
            catch (Exception exc)
            {
                // Any conversion or dispatch failure shows the message and stops capture, so a
                // failure that keeps recurring does not raise a box for every frame.
                MessageBox.Show("Error on _videoSource_NewFrame:\n" + exc.Message, "Error", MessageBoxButton.OK,
                    MessageBoxImage.Error);
                this.StopCamera();
            }
        }

        #endregion
        #region Functions
        /// <summary>
        /// SignalToStop asks the capture thread to stop without waiting for it. The handler is
        /// detached so this view model gets no more frames, and currentimg is cleared so an old
        /// frame cannot be saved.
        /// </summary>
        private void StopCamera()
        {
            try
            {
                if (_videoSource != null && _videoSource.IsRunning)
                {
                    _videoSource.SignalToStop();
                    _videoSource.NewFrame -= new NewFrameEventHandler(this.video_NewFrame);
                }

                currentimg = null;
            }
            catch (Exception errorException)
            {
                HandleGeneralError(errorException, "StopCamera");
            }
        }

        /// <summary>
        /// Wraps StopCamera in its own error handling; every path in this class that leaves,
        /// prompts or switches calls it.
        /// </summary>
        public void thrashOldCamera()
        {
            try
            {
                this.StopCamera();
            }
            catch (Exception errorException)
            {
                HandleGeneralError(errorException, "thrashOldCamera");
            }
        }
        /// <summary>
        /// Convert to bitmapimage
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        private BitmapImage Bitmap2BitmapImage(Bitmap bitmap)
        {
            try
            {
                using (MemoryStream memory = new MemoryStream())
                {
                    bitmap.Save(memory, ImageFormat.Bmp);
                    memory.Position = 0;
                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = memory;
                    // OnLoad makes EndInit decode the whole stream at once, so the image stays
                    // usable after the using block disposes the memory stream.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.EndInit();

                    return bitmapImage;
                }
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Switch current camera
        /// </summary>
        private void btnSwitchCamera_Click()
        {
            try
            {
                this.thrashOldCamera();
                // Ordering by a bool with descending order puts devices whose name differs from
                // the current one first, and the sort keeps list order. For example, with [Front,
                // Back] and Front active, Back is chosen, and the next press goes back to Front.
                // With a single device the same device is reopened.
                CurrentDevice = VideoDevices.OrderByDescending(t => t.Name != CurrentCamera).FirstOrDefault();
                this.StartCamera();
            }
            catch (Exception e)
            {
                // On failure the camera is stopped and the full exception text is shown in the app
                // dialog.
                this.thrashOldCamera();
                MyDialogViewModel.Prompt(e.ToString(), "", "", InputType.Ok, null, false);
            }
        }

        /// <summary>
        /// Start a camera
        /// </summary>
        public void StartCamera()
        {
            try
            {
                if (CurrentDevice != null)
                {
                    _videoSource = new VideoCaptureDevice(CurrentDevice.MonikerString);
                    _videoSource.NewFrame += new NewFrameEventHandler(this.video_NewFrame);
                    _videoSource.Start();
                }
                else
                {
                    MessageBox.Show("Current device can't be null");
                }
            }
            catch (Exception errorException)
            {
                HandleGeneralError(errorException, "StartCamera");
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command is created on first read and cached in its backing field, so every binding
        /// gets the same instance; all of them pass true as CommandHandler's second argument.
        /// </summary>
        public ICommand StartCameraCommand => _StartCameraCommand ??
                                                    (_StartCameraCommand = new CommandHandler(param =>
                                                    {
                                                        this.StartCamera();
                                                    }, true));

        public ICommand TakePictureCommand => _TakePictureCommand ?? (_TakePictureCommand =
                                                   new CommandHandler(param => { this.btnTakePicture_Click(); },
                                                       true));

        public ICommand RefusePictureCommand => _RefusePictureCommand ?? (_RefusePictureCommand =
                                                    new CommandHandler(param => { this.btnRefusePicture_Click(); },
                                                        true));

        public ICommand SwitchCameraCommand => _SwitchCameraCommand ?? (_SwitchCameraCommand =
                                                   new CommandHandler(param => { this.btnSwitchCamera_Click(); },
                                                       true));

        public ICommand NextCommand => _NextCommand ?? (_NextCommand =
                                           new CommandHandler(param => { this.btnNext_Click(); }, true));

        public ICommand btnHomeCommand => _btnHomeCommand ?? (_btnHomeCommand =
                                              new CommandHandler(param => { this.btnHome_Click(); }, true));
        public ICommand BackCommand => _BackCommand ?? (_BackCommand =
                                           new CommandHandler(param => { this.btnBack_Click(); }, true));


        #endregion
    }
}
