using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TorveNo
{
    /// <summary>
    /// Gives every window the application logo as its <c>Icon</c> and appends the
    /// product name to its title. Attached for all windows at once by
    /// <see cref="Register"/>.
    /// </summary>
    public static class WindowBranding
    {
        private static ImageSource _logo;
        public static ImageSource Logo
        {
            get
            {
                // A failed load leaves this null, so each later read tries the decode again.
                if (_logo == null)
                {
                    try
                    {
                        BitmapDecoder decoder = BitmapDecoder.Create(
                            new Uri("pack://application:,,,/Resources/CP_2025.ico"),
                            BitmapCreateOptions.None,
                            BitmapCacheOption.OnLoad);
                        // A file with no frames leaves the logo null, so windows simply keep their
                        // own icon.
                        _logo = decoder.Frames.Count > 0 ? decoder.Frames[0] : null;
                        // Frozen so the one shared image can be used by every window without being
                        // tied to the thread that loaded it.
                        _logo?.Freeze();
                    }
                    catch
                    {
                        // Unparseable resource: a window with no icon is the worst outcome,
                        // not a reason to stop windows appearing.
                    }
                }
                return _logo;
            }
        }

        /// <summary>
        /// Marks a window that keeps its own icon instead of receiving the logo.
        /// </summary>
        public static readonly DependencyProperty KeepIconProperty =
            DependencyProperty.RegisterAttached(
                "KeepIcon", typeof(bool), typeof(WindowBranding),
                new PropertyMetadata(false));

        public static bool GetKeepIcon(DependencyObject d) => (bool)d.GetValue(KeepIconProperty);

        public static void SetKeepIcon(DependencyObject d, bool value) => d.SetValue(KeepIconProperty, value);

        private static readonly DependencyProperty BrandedProperty =
            DependencyProperty.RegisterAttached(
                "Branded", typeof(bool), typeof(WindowBranding),
                new PropertyMetadata(false));

        private static readonly DependencyPropertyDescriptor TitleDescriptor =
            DependencyPropertyDescriptor.FromProperty(Window.TitleProperty, typeof(Window));

        public static void Register()
        {
            // A class handler reaches every Window, including ones created later, so this needs to
            // run only once at startup.
            EventManager.RegisterClassHandler(typeof(Window), FrameworkElement.LoadedEvent,
                new RoutedEventHandler(Window_Loaded));
        }

        private static void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Window window = sender as Window;
            // Only the Window's own Loaded is acted on.
            if (window == null || !ReferenceEquals(e.OriginalSource, window)) return;
            // Loaded can fire more than once for the same window, for example when it is shown
            // again.
            if ((bool)window.GetValue(BrandedProperty)) return;

            try
            {
                // Set first: this can run again if the window reloads, and the guard
                // above then stops it from being branded twice.
                window.SetValue(BrandedProperty, true);

                // When KeepIcon is set, or no logo could be loaded, the window's own icon stays in
                // place.
                if (Logo != null && !GetKeepIcon(window)) window.Icon = Logo;

                // No caption bar means no title text at all.
                if (window.WindowStyle == WindowStyle.None) return;

                ApplyTitle(window);

                // The title may be rewritten for the life of the window, so the
                // suffix is applied again on every change.
                TitleDescriptor.AddValueChanged(window, Title_Changed);
                // Paired with Window_Closed, which detaches the title listener so the descriptor
                // no longer keeps a closed window alive.
                window.Closed += Window_Closed;
            }
            catch
            {
                // Branding is cosmetic: a window that cannot be renamed or given the
                // logo must still open.
            }
        }

        private static void Title_Changed(object sender, EventArgs e)
        {
            if (sender is Window window) ApplyTitle(window);
        }

        private static void Window_Closed(object sender, EventArgs e)
        {
            if (sender is Window window)
            {
                TitleDescriptor.RemoveValueChanged(window, Title_Changed);
                window.Closed -= Window_Closed;
            }
        }

        private static void ApplyTitle(Window aWin)
        {
            string title = aWin.Title;
            // Empty or whitespace titles are left alone rather than becoming just the product
            // name.
            if (string.IsNullOrWhiteSpace(title)) return;
            // Stops the suffix being appended again when the title change raised by this method
            // comes back through Title_Changed.
            if (title.IndexOf("TorveNo", StringComparison.OrdinalIgnoreCase) >= 0) return;

            // SetCurrentValue rather than setting a local value, so a binding on
            // Title is not replaced.
            aWin.SetCurrentValue(Window.TitleProperty, title.TrimEnd() + Suffix);
        }

        public const string Suffix = " · TorveNo";
    }
}
