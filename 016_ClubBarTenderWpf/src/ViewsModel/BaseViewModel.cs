/*
 * Serves as the shared base for the WPF view models. It raises property-change notifications and
 * reads application-wide state held on the running App object, such as the connected user, the
 * current club, the member cache, the debug log and the single generic popup window. Errors go
 * through HandleGeneralError, which moves onto the UI dispatcher, clears the loading state and
 * blur overlay, logs locally and to the user's error log, then shows the message in the main view
 * model's information bar. Image helpers turn URIs, byte arrays and System.Drawing images into
 * frozen WPF bitmaps. Popup and loader helpers manage modal dialogs and the busy overlay over the
 * main window.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Club_BarTender_Wpf.Customs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Management;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Colors = System.Windows.Media.Colors;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Club_BarTender_Wpf.Helpers;

namespace Club_BarTender_Wpf.ViewsModel
{
    /// <summary>
    /// Its own fields (member log table, lock flag, loading flag, loader popup) belong to each
    /// instance, while most properties read through to App, so every derived view model sees the
    /// same connected user, member list and popup.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The name is passed explicitly, so a name that matches no property leaves bindings stale
        /// without raising any error.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public App app => (App)Application.Current;

        /// <summary>
        /// Both are read from App on every access, so a logon or logoff done on App is seen at
        /// once; ConnectedUser is null before logon, which several members below check for.
        /// </summary>
        public ConnectedUser ConnectedUser => ((App)Application.Current).ConnectedUser;
        public ClubLogon ClubLogon => ((App)Application.Current).ClubLogon;

        /// <summary>
        /// Per-instance member-log table that GetMemberCached scans to fill a cached member's
        /// LastVisit.
        /// </summary>
        DLMember DlMember1 = new DLMember(); // To avoid request over and over

        private bool isLock = false;

        /// <summary>
        /// When called from a worker thread, it re-enters itself synchronously on the UI dispatcher
        /// so the UI cleanup and message below run there, and the worker waits until that finishes;
        /// moduleName defaults to the calling member's name.
        /// </summary>
        public void HandleGeneralError(Exception ex, [CallerMemberName] string moduleName = "")
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.Invoke(() =>
                {
                    HandleGeneralError(ex, moduleName);
                });
                return;
            }

            // Each cleanup and logging step sits in its own try, so a failure in one step does not
            // stop the next or keep the message from reaching the user.
            try { Loading = false; } catch { }
            try { Customs.BlurOverlayCache.Hide(); } catch { }

            try { AddDebugLog(ex, moduleName); } catch { }
            try { ConnectedUser?.InsertLoggingError(ex, moduleName); } catch { }

            string errorMessage = ex.Message;
            // A business-layer exception is shown by its error code instead of its text; for
            // example, moduleName "Save" with a plain message "Timeout" shows "Save: Timeout" as
            // an error, and nothing is shown when no main view model is available.
            if (ex is BLException blEx)
            {
                errorMessage = blEx.ErrorCode.ToString();
            }

            try
            {
                CurrentMainViewModel?.SetInformation(moduleName + ": " + errorMessage, MessageType.Error, true);
            }
            catch { }
        }

        public string DecimalSeparator()
        {
            // Formats 0.5 in the current culture and takes the character after the leading zero:
            // "0.5" gives "." and "0,5" gives ",". This assumes the separator is one character
            // placed directly after a single leading digit.
            return (0.5).ToString(System.Globalization.CultureInfo.CurrentCulture).Substring(1, 1);
        }

        /// <summary>
        /// Reads Application.MainWindow on the UI thread, marshalling synchronously when called
        /// from another thread; it returns null when there is no application, no dispatcher, or
        /// when the main window is not a MainWindow.
        /// </summary>
        public MainWindow CurrentMainWindow
        {
            get
            {
                var app = Application.Current;
                if (app == null) return null;

                var dispatcher = app.Dispatcher;
                if (dispatcher == null) return null;

                if (!dispatcher.CheckAccess())
                {
                    return dispatcher.Invoke(() => app.MainWindow as MainWindow);
                }

                return app.MainWindow as MainWindow;
            }
        }

        /// <summary>
        /// DataContext is a dependency property and must be read on the window's own thread, hence
        /// the second dispatcher check; it returns null when the context is not a MainViewModel.
        /// </summary>
        public MainViewModel CurrentMainViewModel
        {
            get
            {
                var window = CurrentMainWindow;
                if (window == null) return null;

                var dispatcher = window.Dispatcher;
                if (dispatcher != null && !dispatcher.CheckAccess())
                {
                    return dispatcher.Invoke(() => window.DataContext as MainViewModel);
                }

                return window.DataContext as MainViewModel;
            }
        }
        public string Currency
        {
            get { return ConnectedUser?.Currency; }
        }

        /// <summary>
        /// Loads a GDI+ image from an application resource addressed by an absolute pack URI, and
        /// any failure, including a missing resource, yields null. GDI+ needs the source stream to
        /// stay open for the image's lifetime, and it is not disposed here.
        /// </summary>
        public System.Drawing.Image CreateImage(string uri)
        {
            try
            {
                return System.Drawing.Image.FromStream(Application.GetResourceStream(new Uri(uri, UriKind.Absolute)).Stream);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// The Uri constructor without a kind rejects relative paths, which lands in the catch.
        /// OnLoad reads the whole image during EndInit so the file is not kept open, and Freeze
        /// lets the bitmap be used from other threads.
        /// </summary>
        public BitmapImage SetBackgroundImage(string uri)
        {
            try
            {
                BitmapImage bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.UriSource = new Uri(uri);
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.EndInit();
                bmp.Freeze();
                return bmp;
            }
            catch
            {
                return null;
            }
        }

        public string GetPaymentDesiptionByPaymentId(int payId)
        {
            try
            {
                // Takes the first pay method with a matching Id. It returns null when none matches
                // and an empty string when the lookup throws, for example when ConnectedUser is
                // null.
                return ConnectedUser.PayMethods.FirstOrDefault(x => x.Id == payId)?.Description;
            }
            catch (Exception ex)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Logs the exception, then asks the user whether to send an error report. On OK, the
        /// executable name, source, message and stack trace are joined line by line and sent with
        /// the machine name. Without a logged-in user, the texts fall back to fixed English strings
        /// because Translate needs ConnectedUser.
        /// </summary>
        public void ShowStandardError(Exception ex, string aTitle = "", string message = "")
        {
            string ErrorMessage = string.Empty;

            AddDebugLog(ex, nameof(ShowStandardError));

            if (ConnectedUser == null)
                ErrorMessage = @"The action Failed";
            else
            {
                ErrorMessage = Translate("msgActionFailed");
            }
            // The wrapper only carries the display text in Message and the caption in Source for
            // the system MessageBox below.
            ApplicationException appException = new ApplicationException(ErrorMessage, ex);
            string Title = string.Empty;
            string Label = string.Empty;
            if (ConnectedUser == null)
            {
                if (string.IsNullOrEmpty(aTitle))
                {
                    appException.Source = @"Error";
                    Title = @"Error";
                }
                else
                {
                    appException.Source = aTitle;
                    Title = aTitle;
                }
            }
            else
            {
                // In this branch the MessageBox caption (Source) is translated, while Title, used
                // by the custom box, stays "Error" unless a title is given.
                if (string.IsNullOrEmpty(aTitle))
                {
                    appException.Source = Translate("msgError");
                    Title = @"Error";
                }
                else
                {
                    appException.Source = aTitle;
                    Title = aTitle;
                }
                Label = Translate("lblSendErrorReport"); ;
            }
            // A caller-supplied message switches to the custom popup, whose OK button also serves
            // as consent to send the report. Otherwise a system MessageBox with OK and Cancel is
            // shown, with OK as the default.
            if (!string.IsNullOrWhiteSpace(message))
            {
                var customMessageBoxUserControl = new CustomMessageBoxUserControl(message, Title);
                var window = Customs.CustomPopupWindow.Create(customMessageBoxUserControl, true);
                // Tag gives the control a reference to the window that hosts it; ShowDialog then
                // blocks until that window closes.
                customMessageBoxUserControl.Tag = window;
                window.ShowDialog();

                if(customMessageBoxUserControl.IsOkPressed)
                {
                    string strError = "ClubBarTender.exe" + Environment.NewLine;
                    strError += ex.Source + Environment.NewLine;
                    strError += ex.Message + Environment.NewLine;
                    strError += ex.StackTrace;
                    ConnectedUser?.SendClubError(strError, Environment.MachineName, null);
                }
            }
            else
            {
                // DefaultDesktopOnly shows the box on the active desktop without an owner window.
                if ((MessageBox.Show(appException.Message + "\n\n" + appException.StackTrace, appException.Source,
                                     MessageBoxButton.OKCancel,
                                     MessageBoxImage.Hand,
                                     MessageBoxResult.OK,
                                     MessageBoxOptions.DefaultDesktopOnly)) == MessageBoxResult.OK)
                {
                    string strError = "ClubBarTender.exe" + Environment.NewLine;
                    strError += ex.Source + Environment.NewLine;
                    strError += ex.Message + Environment.NewLine;
                    strError += ex.StackTrace;
                    ConnectedUser?.SendClubError(strError, Environment.MachineName, null);
                }
            }
        }

        /// <summary>
        /// A call with only a name binds to this overload and is scoped to the current club's Id,
        /// so the default owner 0 of the two-argument overload applies only when it is called
        /// explicitly.
        /// </summary>
        public string GetParameterValue(string aParameterName)
        {
            return ConnectedUser.Parameters.GetParameterValue(aParameterName, Club.Id);
        }

        /// <summary>
        /// Throws when no user is connected, unlike CurrentEmployee, which returns null in that
        /// case.
        /// </summary>
        public Club Club
        {
            get { return ConnectedUser.CurrentClub; }
        }

        public Employee CurrentEmployee
        {
            get { return (ConnectedUser == null) ? null : ConnectedUser.CurrentEmployee; }
        }

        /// <summary>
        /// Recomputed on every access from the current club's Id.
        /// </summary>
        public string baseUrl => ConnectedUser.GetBaseUrl(Club.Id);

        /// <summary>
        /// Raises the change notification on every set, even when the value does not change.
        /// </summary>
        public bool IsLock
        {
            get { return isLock; }
            set
            {
                isLock = value;
                OnPropertyChanged("IsLock");
            }
        }

        /// <summary>
        /// PreservePixelFormat keeps the source pixel format. OnLoad decodes all bytes inside
        /// EndInit, which is why the MemoryStream can be disposed by the using block right after
        /// the return. Null or empty input returns null, and undecodable bytes throw to the caller.
        /// </summary>
        public BitmapImage LoadImage(byte[] imageData)
        {
            if (imageData == null || imageData.Length == 0) return null;
            using (var stream = new MemoryStream(imageData))
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                return image;
            }
        }

        /// <summary>
        /// Runs synchronously despite its name. It works like LoadImage but without
        /// PreservePixelFormat, and it disposes the stream explicitly after EndInit has decoded it.
        /// </summary>
        public BitmapImage GetBitmapAsync(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return null;
            var returnImage = new BitmapImage();
            var ms = new MemoryStream(bytes);
            returnImage.BeginInit();
            returnImage.CacheOption = BitmapCacheOption.OnLoad;
            returnImage.StreamSource = ms;
            returnImage.EndInit();
            returnImage.Freeze();
            ms.Dispose();
            return returnImage;
        }

        /// <summary>
        /// Blank, relative or malformed URLs return null, the last two because the absolute-kind
        /// Uri constructor throws inside the try.
        /// </summary>
        public BitmapImage ConvertStringImageUrlToBitmapSource(string imageUrl)
        {
            if (string.IsNullOrWhiteSpace(imageUrl))
                return null;

            try
            {
                var bmi = new BitmapImage();
                bmi.BeginInit();
                bmi.UriSource = new Uri(imageUrl, UriKind.Absolute);
                bmi.CacheOption = BitmapCacheOption.OnLoad; // Load the image immediately
                bmi.EndInit();
                bmi.Freeze(); // Freeze the image for improved performance

                return bmi;
            }
            catch
            {
                return null; // Handle errors gracefully
            }
        }
        /// <summary>
        /// Round-trips through PNG in memory, which is lossless, so a System.Drawing image can feed
        /// WPF bindings. Null input or any save or decode failure returns null.
        /// </summary>
        public BitmapImage ConvertToBitmapImage(System.Drawing.Image drawingImage)
        {
            if (drawingImage == null)
                return null;

            try
            {
                using (var memory = new System.IO.MemoryStream())
                {
                    // Save the image as PNG to preserve quality
                    drawingImage.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
                    memory.Position = 0;

                    var bitmapImage = new System.Windows.Media.Imaging.BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    bitmapImage.StreamSource = memory;
                    bitmapImage.EndInit();
                    bitmapImage.Freeze(); // Freeze for performance

                    return bitmapImage;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Searches the app-wide member list first. On a hit, it copies the visit date from the
        /// first STMEMBERLOG row with the same member id into LastVisit before returning. On a
        /// miss, it constructs a Member for the id and adds it to the shared list so later calls
        /// hit. Only a BLException yields null; other exceptions propagate.
        /// </summary>
        public Member GetMemberCached(int aMemberId)
        {
            foreach (Member member in mMembers)
            {
                if (member.MemberId == aMemberId)
                {
                    foreach (DLMember.STMEMBERLOGRow myReaderMemberLog in DlMember1.STMEMBERLOG)
                    {
                        if (myReaderMemberLog.member_id == aMemberId)
                        {
                            member.LastVisit = myReaderMemberLog.visit_date;
                            // Only the first matching row counts, so the table's row order decides
                            // which visit date is used.
                            break;
                        }
                    }

                    return member;

                }
            }
            try
            {
                Member mem = new Member(ConnectedUser, aMemberId, false, 0);
                mMembers.Add(mem);
                return mem;
            }
            catch (BLException blex)
            {
                AddDebugLog(blex, nameof(GetMemberCached));
                return null;
            }
        }

        /// <summary>
        /// Null and DBNull give false with aReturn set to 0. Other values are parsed from
        /// ToString() in the current culture, so "1,5" gives 1.5 where the comma is the decimal
        /// separator; a failed parse also leaves 0.
        /// </summary>
        public bool IsNum(object aValue, out double aReturn)
        {
            aReturn = 0;
            if (aValue == null || aValue == DBNull.Value)
                return false;

            return Double.TryParse(aValue.ToString(), out aReturn);
        }

        /// <summary>
        /// Uses the same PNG round-trip as ConvertToBitmapImage, typed as ImageSource; null input
        /// and any failure yield null.
        /// </summary>
        public System.Windows.Media.ImageSource ConvertToImageSource(System.Drawing.Image drawingImage)
        {
            try
            {
                if (drawingImage == null) return null;

                using (var memory = new MemoryStream())
                {
                    drawingImage.Save(memory, ImageFormat.Png);
                    memory.Seek(0, SeekOrigin.Begin);
                    var bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    bitmapImage.StreamSource = memory;
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.EndInit();
                    bitmapImage.Freeze();
                    return bitmapImage;
                }
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Looks up the parameter for an explicit owner id instead of the current club.
        /// </summary>
        public string GetParameterValue(string aParameterName, int aOwnerId = 0)
        {
            return ConnectedUser.Parameters.GetParameterValue(aParameterName, aOwnerId);
        }

        public ClientDisplay ClientDisplay
        {
            get
            {
                // Builds a new settings factory on every access, reads this machine's settings for
                // the BarTender app id, and finds the client display with that Id; nothing is
                // cached.
                return ConnectedUser.ClientDisplays.FindById(new ClientSettingsFactory(ConnectedUser).Settings(Environment.MachineName, AppId.BarTender).Id);
            }
        }

        /// <summary>
        /// When no colour is given, default(System.Drawing.Color) is passed through unchanged
        /// together with the caller's name.
        /// </summary>
        public void AddDebugLog(string aText, System.Drawing.Color aColor = default, [CallerMemberName] string moduleName = "")
        {
            ((App)Application.Current).AddDebugLog(aText, aColor, moduleName);
        }

        /// <summary>
        /// Plays one of the sounds shipped in Resources; a missing or unplayable sound is logged.
        /// </summary>
        public void PlayWavResource(string aFileName)
        {
            try
            {
                var lInfo = Application.GetResourceStream(new Uri("pack://application:,,,/Resources/" + aFileName, UriKind.Absolute));
                using (var lPlayer = new System.Media.SoundPlayer(lInfo.Stream))
                    lPlayer.Play();
            }
            catch (Exception ex)
            {
                AddDebugLog("PlayWavResource " + aFileName + ": " + ex.Message);
            }
        }

        /// <summary>
        /// For a BLException, only its error code is logged. Any other exception logs its stack
        /// trace first and then its message, both in red, so the message is the later entry.
        /// </summary>
        public void AddDebugLog(Exception ex, [CallerMemberName] string moduleName = "")
        {
            string Msg;
            if (ex is BLException blex)
            {
                Msg = blex.ErrorCode.ToString();
            }
            else
            {
                Msg = ex.Message;
                ((App)Application.Current).AddDebugLog(ex.StackTrace, System.Drawing.Color.Red, moduleName);
            }
            ((App)Application.Current).AddDebugLog(Msg, System.Drawing.Color.Red, moduleName);
        }

        public string CultureId
        {
            get
            {
                return ((App)Application.Current).CultureId;
            }
        }

        /// <summary>
        /// Returns an empty string when no user is connected or no id is given, so screens shown
        /// before logon get blank text instead of an exception.
        /// </summary>
        public string Translate(string aId)
        {
            if (ConnectedUser == null || string.IsNullOrEmpty(aId))
            {
                return "";
            }

            return ConnectedUser.LanguageResources.Translate(aId, CultureId);
        }

        /// <summary>
        /// Calls LanguageResources directly with the three arguments plus a fixed empty fourth, so
        /// it needs a connected user.
        /// </summary>
        public string Translate(string aId, string aArg1, string aArg2 = "", string aArg3 = "")
        {
            return ConnectedUser.LanguageResources.Translate(aId, CultureId, aArg1, aArg2, aArg3, "");
        }

        public PayMethod GetPayMethodCoupon()
        {
            return ConnectedUser.PayMethods.GetPayMethodCoupon();
        }

        /// <summary>
        /// A single slot on App shared by every view model: ShowPopUp overwrites it and HidePopUp
        /// closes whatever it holds, so only the most recently shown popup is reached through
        /// HidePopUp.
        /// </summary>
        public Window GenericPopUp
        {
            get { return ((App)Application.Current).GenericPopUp; }
            set { ((App)Application.Current).GenericPopUp = value; }
        }

        /// <summary>
        /// Shared member cache used by GetMemberCached; assigning it replaces the list for every
        /// view model.
        /// </summary>
        public List<Member> mMembers
        {
            get { return ((App)Application.Current).mMembers; }
            set { ((App)Application.Current).mMembers = value; }
        }

        /// <summary>
        /// Wraps the content in a CustomPopUp inside a borderless, transparent window centred on
        /// the main window, shows the blur overlay, and blocks in ShowDialog until the window
        /// closes. Any exception goes to HandleGeneralError.
        /// </summary>
        public void ShowPopUp(string title, UIElement content, bool isCloseButton = true, bool StaysOpen = true, object Tag = null)
        {
            try
            {
                var popup = new CustomPopUp
                {
                    Background = System.Windows.Media.Brushes.Transparent,
                };
                popup.SetContent(content);
                popup.SetTitle(title);
                popup.HideCloseButton(isCloseButton);

                BlurOverlayCache.Show();

                GenericPopUp = new Window
                {
                    Title = "",
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    Background = System.Windows.Media.Brushes.Transparent,
                    AllowsTransparency = true,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    Owner = Application.Current.MainWindow,
                    ShowInTaskbar = false,
                    Content = popup
                };
                // The inner popup gets its host window in Tag, while the caller's Tag, when given,
                // is set on the window itself.
                popup.Tag = GenericPopUp;

                if (Tag != null)
                    GenericPopUp.Tag = Tag;

                // Runs however the window closes, including through HidePopUp. It hides the blur
                // and clears the main view model's coupon form reference when the caller's Tag is
                // a coupon form.
                GenericPopUp.Closed += (s, e) =>
                {
                    Customs.BlurOverlayCache.Hide();

                    //remove Tag 
                    if (Tag != null && Tag is Views.CouponUseFormUserControl)
                        CurrentMainViewModel.lCouponUseFormUserControl = null;
                };

                GenericPopUp.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }

        /// <summary>
        /// Closes the current generic popup and clears the blur and any selected option menu. It
        /// then releases the view model of the hosted form: the shop master form is cancelled and
        /// disposed, one message form is only disposed, and another is cancelled with true and then
        /// disposed.
        /// </summary>
        public void HidePopUp()
        {
            try
            {
                if (GenericPopUp != null)
                {
                    GenericPopUp.Close();

                    Customs.BlurOverlayCache.Hide();
                    //Uncheck opened filter - if applicable
                    if (CurrentMainViewModel?.SelectedOptionMenu != null)
                    {
                        CurrentMainViewModel.SelectedOptionMenu = null;
                    }

                    //Cleanup
                    if (GenericPopUp.Content != null && GenericPopUp.Content is Views.ShopMasterFormUserControl view)
                    {
                        if (view.DataContext is ShopMasterFormUserControlViewModel viewModel)
                        {
                            viewModel.Cancel();
                            viewModel.Dispose();
                        }
                    }

                    if (GenericPopUp.Content != null && GenericPopUp.Content is Views.MollieMessageFormUserControl view1)
                    {
                        if (view1.DataContext is MollieMessageFormUserControlViewModel viewModel1)
                        {
                            viewModel1.Dispose();
                        }
                    }

                    if (GenericPopUp.Content != null && GenericPopUp.Content is Club_BarTender_Wpf.Views.BanksysMessageForm banksysMessage)
                    {
                        if (banksysMessage.DataContext is Club_BarTender_Wpf.ViewsModel.BanksysMessageFormViewModel viewModelBanksysMessage)
                        {
                            viewModelBanksysMessage.Cancel(true);
                            viewModelBanksysMessage.Dispose();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex);
            }
        }

        private bool _Loading;

        /// <summary>
        /// Severity passed to SetInformation; HandleGeneralError always uses Error.
        /// </summary>
        public enum MessageType
        {
            Information,
            Warning,
            Error
        }
        /// <summary>
        /// Values are fixed explicitly, with Reject at -1 and OK at 2, so casts between int and
        /// this enum keep their meaning.
        /// </summary>
        public enum TransactionStatus
        {
            Reject = -1,
            Open = 0,
            InProcessing = 1,
            OK = 2
        }
        /// <summary>
        /// Every set, even to the same value, runs ShowLoading before raising the change.
        /// </summary>
        public bool Loading { get { return _Loading; } set { _Loading = value; ShowLoading(value); OnPropertyChanged(nameof(Loading)); } }
        private Popup loaderPopup;
        /// <summary>
        /// Marshals to the UI thread and creates the loader popup once per view model. On every
        /// call, it adds a new semi-transparent black Border to the main window's root panel.
        /// Showing opens the popup and LoaderService; hiding collapses the new border and closes
        /// both.
        /// </summary>
        public void ShowLoading(bool ShowLoader)
        {
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.Invoke(() => { ShowLoading(ShowLoader); });
                return;
            }
            try
            { 
                if (loaderPopup == null)
                {
                    loaderPopup = new Popup
                    {
                        Placement = System.Windows.Controls.Primitives.PlacementMode.Center,
                        PlacementTarget = System.Windows.Application.Current.MainWindow,
                        AllowsTransparency = true,
                        StaysOpen = true,
                        PopupAnimation = PopupAnimation.Fade
                    };
                }

                // A new overlay is built on every call, and the Closed handler captures this
                // instance, so only this one is removed when the popup closes.
                var overlay = new System.Windows.Controls.Border
                {
                    Background = new SolidColorBrush(Colors.Black) { Opacity = 0.6 },
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch,
                    VerticalAlignment = System.Windows.VerticalAlignment.Stretch,
                    Visibility = System.Windows.Visibility.Visible
                };

                var mainWindow = System.Windows.Application.Current.MainWindow;
                // When the window content is not a Panel, nothing is added, and the Contains check
                // in the handler then skips the removal.
                if (mainWindow != null && mainWindow.Content is Panel mainPanel)
                {
                    mainPanel.Children.Add(overlay);
                }

                if (ShowLoader)
                {
                    var loaderBox = new System.Windows.Controls.Border
                    {
                        VerticalAlignment = System.Windows.VerticalAlignment.Center,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                        Background = System.Windows.Media.Brushes.Black
                    };

                    loaderPopup.Child = loaderBox;
                    loaderPopup.IsOpen = true;
                    LoaderService.Show();
                }
                else
                {
                    // Hide overlay directly on ShowLoader = false
                    overlay.Visibility = System.Windows.Visibility.Collapsed;
                    loaderPopup.IsOpen = false;
                    LoaderService.Close();
                }

                // A handler is attached on every call; it detaches itself when the popup closes, so
                // no subscription stays on the cached popup.
                EventHandler onClosed = null;
                // Declaring the variable as null first lets the lambda refer to itself when it
                // unsubscribes.
                onClosed = (s, e) =>
                {
                    loaderPopup.Closed -= onClosed;
                    // Hide overlay when popup is closed
                    overlay.Visibility = System.Windows.Visibility.Collapsed;
                    if (mainWindow.Content is Panel panel && panel.Children.Contains(overlay))
                    {
                        panel.Children.Remove(overlay);
                    }

                    // Optionally remove the blur effect from the main window
                    if (mainWindow != null && mainWindow.Content is Panel mainPanelContent)
                    {
                        // Clears any Effect on the root panel, whatever code set it.
                        mainPanelContent.Effect = null;
                    }
                };
                loaderPopup.Closed += onClosed;
            }
            catch (Exception ex)
            {
                // HandleGeneralError sets Loading to false, which calls this method again to hide
                // the loader.
                HandleGeneralError(ex);
            }
        }
    }
}
