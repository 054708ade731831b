/*
 * Forwards show and hide requests for the blur overlay to the App's current main window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace Club_BarTender_Wpf.Customs
{
    public static class BlurOverlayCache
    {
        private static Window MainWindow => Application.Current.MainWindow;
        private static Panel MainPanel => MainWindow?.Content as Panel;

        public static void Show()
        {
            // Skipped when there is no main window or its content is not a Panel; Hide has no such
            // check.
            if (MainPanel == null) return;
            App app = (App)Application.Current;
            app.CurrentMainWindow.ShowBlurOverlay();
        }

        public static void Hide()
        {
            App app = (App)Application.Current;
            app.CurrentMainWindow.HideBlurOverlay();
        }
    }
}
