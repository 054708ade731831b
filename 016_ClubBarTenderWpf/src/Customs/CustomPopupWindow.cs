/*
 * Opens borderless transparent popup windows over the main window and dims the rest of the
 * application while one is active. Loaded shows the blur and counts the popup in
 * App.PopupWindowCount, Activated dims every window outside the popup's ownership chain, and
 * Closed undoes both. Dimming lowers opacity on transparent windows, tracked in a shared set, and
 * adds a named dark Border to the others.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Club_BarTender_Wpf.Customs
{
    public static class CustomPopupWindow
    {
        private const string OverlayTag = "DimOverlay";


        public static Window Create(UserControl contentControl, bool IsBlurEffect = true)
        {
            Window window = new Window
            {
                Title = string.Empty,
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                Background = Brushes.Transparent,
                AllowsTransparency = true,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = Application.Current?.MainWindow,
                ShowInTaskbar = false,
                Content = contentControl,
            };

            window.Loaded += (s, e) =>
            {
                if (IsBlurEffect)
                    BlurOverlayCache.Show();

                App app = (App)Application.Current;
                // The count lets nested popups share one blur, hidden only when the last popup
                // closes.
                app.PopupWindowCount++;

                // activate the main window first, then the popup so that it ends up in front
                app.CurrentMainWindow.Activate();
                window.Activate();
            };

            // The popup has been activated, dim every other window that it does not own
            window.Activated += (s, e) =>
            {
                LoaderService.Close();
                // Runs on each activation; AddOverlay skips windows already dimmed, so repeats add
                // nothing.
                foreach (Window w in Application.Current.Windows)
                {
                    if (w != window && !IsOwnedBy(w, window))
                    {
                        AddOverlay(w);
                    }
                }
            };

            // Popup window has been closed, remove the dim overlay from all windows
            window.Closed += (s, e) =>
            {
                App app = (App)Application.Current;
                app.PopupWindowCount--;
                
                // Another popup's activation may have put this transparent window in the set.
                mDimmedTransparentWindows.Remove(window);

                if (app.PopupWindowCount == 0)
                    BlurOverlayCache.Hide();

                // Every window is restored even while another popup stays open.
                foreach (Window w in Application.Current.Windows)
                {
                    RemoveOverlay(w);
                }
            };

            return window;
        }

        private static bool IsOwnedBy(Window window, Window owner)
        {
            // Walks up the Owner chain, so indirect ownership also counts.
            for (Window o = window.Owner; o != null; o = o.Owner)
            {
                if (o == owner)
                    return true;
            }

            return false;
        }

        public static void AddOverlay(Window window)
        {
            // Windows with no FrameworkElement content are left alone.
            if (!(window.Content is FrameworkElement frameworkElement))
                return;

            if (window.AllowsTransparency)
            {
                // Transparent windows are dimmed by opacity; HashSet.Add returns false when the
                // window is already dimmed.
                if (mDimmedTransparentWindows.Add(window))
                {
                    frameworkElement.Opacity = 0.6;
                }
                return;
            }

            // A node named OverlayTag means the window already has an overlay.
            if (LogicalTreeHelper.FindLogicalNode(frameworkElement, OverlayTag) is UIElement)
                return;
               
            // Alpha 100 of 255 darkens only partly; hit testing is off so clicks pass through.
            var overlay = new Border
            {
                Name = OverlayTag,
                Background = new SolidColorBrush(Color.FromArgb(100, 0, 0, 0)),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                IsHitTestVisible = false
            };

            if (frameworkElement is Grid grid)
            {
                // Spanning all rows and columns, at least one each, covers the whole grid: 3 rows
                // and 2 columns give spans 3 and 2.
                Grid.SetRowSpan(overlay, grid.RowDefinitions.Count > 0 ? grid.RowDefinitions.Count : 1);
                Grid.SetColumnSpan(overlay, grid.ColumnDefinitions.Count > 0 ? grid.ColumnDefinitions.Count : 1);
                grid.Children.Add(overlay);
                return;
            }

            // Wrap Content in grid and add overlay to it
            var g = new Grid();
            object tmpContent = window.Content;
            // Cleared first because a UIElement can have only one logical parent.
            window.Content = null;
            g.Children.Add(tmpContent as UIElement);
            g.Children.Add(overlay);
            window.Content = g;
        }

        /// <summary>
        /// Removes any overlay added by AddOverlay
        /// </summary>
        public static void RemoveOverlay(Window window)
        {
            if (!(window.Content is FrameworkElement frameworkElement))
                return;

            // A successful Remove means this window was dimmed by opacity.
            if (mDimmedTransparentWindows.Remove(window))
            {
                frameworkElement.Opacity = 1;
                return;
            }

            // Removes the named Border; a wrapping Grid added by AddOverlay stays.
            if (frameworkElement is Grid grid)
            {

                if (LogicalTreeHelper.FindLogicalNode(grid, OverlayTag) is UIElement overlay)
                {
                    grid.Children.Remove(overlay);
                }
            }
        }

        private static readonly HashSet<Window> mDimmedTransparentWindows = new HashSet<Window>();
    }

}
