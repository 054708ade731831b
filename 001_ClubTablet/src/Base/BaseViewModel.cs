/*
 * Shared base for view models that raises property-change notifications, reaches the WPF main
 * window and its view model, and bundles helpers for localized club HTML, a loading overlay and
 * image loading. Setting Loading drives ShowLoading, which switches a reused popup, a dimming
 * overlay on the window's root panel and LoaderService together. HandleGeneralError clears Loading
 * before logging to the app's debug log and showing the message on the main view model, so an
 * error also dismisses the loader. The HTML helpers read the current user's Htmls and Clubs
 * through TorveNoUtility.
 */
using Drabezo.TorveNo.BusinessLayer;
using ClubTablet.Services;
using ClubTablet.Utilities;
using ClubTablet.ViewModels;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Colors = System.Windows.Media.Colors;

namespace ClubTablet.Base
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Explicitly assigned view model; while it is null the getter falls back to the main
        /// window's DataContext.
        /// </summary>
        private MainWindowViewModel _currentMainViewModel;
        private bool _Loading { get; set; }
        /// <summary>
        /// Created on the first ShowLoading call and reused by every later call.
        /// </summary>
        private Popup loaderPopup { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName lets a property setter call this with no argument and still raise the
        /// change under its own name.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public MainWindowViewModel CurrentMainViewModel
        {
            get
            {
                if (_currentMainViewModel != null)
                {
                    return _currentMainViewModel;
                }
                if (CurrentMainWindow != null)
                {
                    return CurrentMainWindow.DataContext as MainWindowViewModel;
                }
                return null;
            }
            set
            {
                _currentMainViewModel = value;
                // The window's DataContext is written only when it holds a different object, so
                // assigning the same instance again leaves it untouched.
                if (CurrentMainWindow != null)
                {
                    if (CurrentMainWindow.DataContext != value)
                    {
                        CurrentMainWindow.DataContext = value;
                    }
                }
            }
        }

        public MainWindow CurrentMainWindow
        {
            get
            {
                if (Application.Current.MainWindow != null)
                {
                    // The as-cast yields null when the application's main window is not a
                    // MainWindow.
                    return Application.Current.MainWindow as MainWindow;
                }
                return null;

            }
        }

        public App app { get => (App)Application.Current; }

        public string GetHtml(string aId, int aClubId = 0)
        {
            // The club id starts from GetClubs(aClubId).Id, and a positive aClubId replaces it.
            int clubId = TorveNoUtility.GetClubs(aClubId).Id;
            if (aClubId > 0)
            {
                clubId = aClubId;
            }

            // The lookup tries the global language first, then the user's CultureId, so a page
            // missing in the chosen language falls back to the user's culture.
            string langId = GlobalValues.GlobalLanguage.ToString();
            var c = TorveNoUtility.user.Htmls.GetHtml(aId, langId, clubId);
            if (c == null)
            {
                langId = TorveNoUtility.user.CultureId;
                c = TorveNoUtility.user.Htmls.GetHtml(aId, langId, clubId);
            }

            if (c == null)
            {
                // With no match in either language, the caller gets readable placeholder text
                // instead of null, for example "welcome HTML not found".
                return aId + " HTML not found";
            }

            string html = c.HTML;
            // For a positive club id, placeholders are filled from that club, and the html stays
            // unchanged if the club is not found; otherwise the current club fills them.
            if (aClubId > 0)
            {
                html = TorveNoUtility.user.Clubs.FindByClubId(clubId)?.ReplaceWithClubInfo(html) ?? html;
            }
            else
            {
                html = TorveNoUtility.user.CurrentClub.ReplaceWithClubInfo(html);
            }


            string base_dir = AppDomain.CurrentDomain.BaseDirectory.Replace("\\", "/");
            html = html.Replace("~/", "file:///" + base_dir);

            return html;
        }

        public bool HasHtml(string aId, string aLangId, int aClubId = 0)
        {
            int clubId = TorveNoUtility.user.Clubs.FindByClubId(aClubId).Id;
            if (aClubId > 0)
            {
                clubId = aClubId;
            }
            // A null or empty language falls back to the user's CultureId.
            string langId = !string.IsNullOrEmpty(aLangId) ? aLangId : TorveNoUtility.user.CultureId;
            // True only when a record exists and its HTML is non-empty.
            return (TorveNoUtility.user.Htmls.GetHtml(aId, langId, clubId) != null && TorveNoUtility.user.Htmls.GetHtml(aId, langId, clubId).HTML.Length > 0);
        }


        /// <summary>
        /// Clears the loading state first so the overlay never stays up after a failure; the
        /// caller's member name prefixes the message, here and in the debug window.
        /// </summary>
        public void HandleGeneralError(Exception ex, [CallerMemberName] string moduleName = "")
        {
            Loading = false;
            app?.AddDebugLog(ex.Message, System.Drawing.Color.Red, moduleName);
            if (CurrentMainViewModel != null)
            {
                CurrentMainViewModel.SetInformation(moduleName + ": " + ex.Message, MessageType.Error);
            }
            return;
        }

        public bool Loading
        {
            get => _Loading;
            set
            {
                // The field is set before the overlay is switched and the change is raised, so
                // bound UI reads the new value.
                _Loading = value;

                ShowLoading(value);

                OnPropertyChanged(nameof(Loading));
            }
        }

        public void ShowLoading(bool ShowLoader)
        {
            try
            {
                if (loaderPopup == null)
                {
                    loaderPopup = new Popup
                    {
                        Placement = PlacementMode.Center,
                        PlacementTarget = Application.Current.MainWindow,
                        AllowsTransparency = true,
                        StaysOpen = true,
                        PopupAnimation = PopupAnimation.Fade,
                    };
                }

                // A new overlay is built on every call and is attached only when the window
                // content is a Panel; the Closed handler below is what removes it.
                Border overlay = new Border
                {
                    Background = new SolidColorBrush(Colors.Black) { Opacity = 0.6 },
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Visibility = Visibility.Visible
                };
                var mainWindow = Application.Current.MainWindow;
                if (mainWindow != null)
                {
                    if (mainWindow.Content is Panel directContent)
                    {
                        directContent.Children.Add(overlay);
                    }
                }

                // Showing puts a centered black border in the popup, opens it and starts
                // LoaderService; hiding collapses the overlay, closes the popup and closes
                // LoaderService.
                if (ShowLoader == true)
                {
                    var content = new Border
                    {
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Background = Brushes.Black
                    };

                    loaderPopup.Child = content;
                    loaderPopup.IsOpen = true;

                    LoaderService.Show();
                }
                else
                {
                    overlay.Visibility = Visibility.Collapsed;
                    loaderPopup.IsOpen = false;
                    LoaderService.Close();
                }

                // A new Closed handler is attached on every call; each one detaches itself, removes
                // its own overlay and clears any effect on the window content.
                EventHandler onClosed = null;
                onClosed = (s, e) =>
                {
                    loaderPopup.Closed -= onClosed;
                    overlay.Visibility = Visibility.Collapsed;

                    if (mainWindow.Content is Panel directContent)
                    {
                        if (directContent.Children.Contains(overlay))
                        {
                            directContent.Children.Remove(overlay);
                        }
                    }

                    if (mainWindow != null)
                    {
                        if (mainWindow.Content is Panel content)
                        {
                            content.Effect = null;
                        }
                    }
                };
                loaderPopup.Closed += onClosed;
            }
            catch (Exception ex)
            {
                // Failures are logged and reported on the main view model instead of thrown, so
                // setting Loading does not pass overlay errors to its caller.
                app?.AddDebugLog(ex.Message, System.Drawing.Color.Red, nameof(ShowLoading));
                if (CurrentMainViewModel != null)
                {
                    CurrentMainViewModel.SetInformation(nameof(ShowLoading) + ": " + ex.Message, MessageType.Error);
                }
            }
        }

        public string baseUrl
        {
            get
            {
                // Read from the user on every access; nothing is cached here.
                return TorveNoUtility.user.GetBaseUrl();
            }
        }

        public System.Windows.Media.Imaging.BitmapImage ConvertStringImageUrlToBitmapSource(string imageUrl)
        {
            // Blank input returns null without touching Uri or BitmapImage.
            if (string.IsNullOrWhiteSpace(imageUrl))
            {
                return null;
            }

            try
            {
                var bitmap = new System.Windows.Media.Imaging.BitmapImage();
                bitmap.BeginInit();
                // Only absolute URIs are accepted; a relative or malformed string throws, and the
                // catch returns null.
                bitmap.UriSource = new Uri(imageUrl, UriKind.Absolute);
                bitmap.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                bitmap.EndInit();
                // Freezing makes the bitmap read-only, so it can be used from threads other than
                // the one that created it.
                bitmap.Freeze();
                return bitmap;
            }
            catch
            {
                return null;
            }
        }
    }
}
