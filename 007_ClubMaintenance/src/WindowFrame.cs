/*
 * Makes a borderless WPF window look and behave like a framed one. Attach wires three events:
 * StateChanged and SourceInitialized drive ApplyState, which swaps the maximize glyph and sets the
 * root margin. SourceInitialized, the first point where the window handle exists, and
 * App.ThemeChanged drive ApplyFrame, which sets round corners, extends the frame and colours the
 * border through DWM. Failures of the native calls are swallowed, so the window keeps working
 * without these effects.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ClubMaintenance {
    /// <summary>
    /// Gives a borderless window rounded corners, the DWM shadow, a themed border color
    /// and a margin that keeps maximized content on screen.
    /// </summary>
    static class WindowFrame {
      /// <summary>
      /// Attribute ids and values passed to DwmSetWindowAttribute.
      /// </summary>
      private const int DWMWA_WINDOW_CORNER_PREFERENCE = 33;
      private const int DWMWA_BORDER_COLOR = 34;
      private const int DWMWCP_ROUND = 2;

      /// <summary>
      /// Parsed once and frozen, so the same immutable geometry can be shared by every window that
      /// uses WindowFrame.
      /// </summary>
      private static readonly Geometry RestoreGlyph = FrozenGlyph(
        "M4 4V3a2 2 0 0 1 2-2h5a2 2 0 0 1 2 2v5a2 2 0 0 1-2 2h-1 M3 4h5a2 2 0 0 1 2 2v5a2 2 0 0 1-2 2H3a2 2 0 0 1-2-2V6a2 2 0 0 1 2-2Z");
      private static readonly Geometry MaximizeGlyph = FrozenGlyph("M3 1h8a2 2 0 0 1 2 2v8a2 2 0 0 1-2 2H3a2 2 0 0 1-2-2V3a2 2 0 0 1 2-2Z");

      [System.Runtime.InteropServices.DllImport("dwmapi.dll")]
      private static extern int DwmSetWindowAttribute(System.IntPtr hwnd, int attr, ref int value, int size);
      [System.Runtime.InteropServices.DllImport("dwmapi.dll")]
      private static extern int DwmExtendFrameIntoClientArea(System.IntPtr hwnd, ref MARGINS margins);
      [System.Runtime.InteropServices.DllImport("user32.dll")]
      private static extern int GetSystemMetrics(int nIndex);
      private const int SM_CXPADDEDBORDER = 92;

      [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
      private struct MARGINS { public int Left, Right, Top, Bottom; }

      private static Geometry FrozenGlyph(string data) {
        Geometry glyph = Geometry.Parse(data);
        glyph.Freeze();
        return glyph;
      }

      /// <summary>
      /// Calls apply at once so the glyph and margin are right before the handle exists. ApplyFrame
      /// waits for SourceInitialized because it needs the handle. The ThemeChanged handler is
      /// removed on Closed so the static event does not keep a closed window alive.
      /// </summary>
      public static void Attach(Window aWindow, FrameworkElement aRoot, Path aMaximizeIcon) {
        Action apply = () => ApplyState(aWindow, aRoot, aMaximizeIcon);
        Action frame = () => ApplyFrame(aWindow);
        aWindow.StateChanged += (s, e) => apply();
        aWindow.SourceInitialized += (s, e) => { apply(); frame(); };
        App.ThemeChanged += frame;
        aWindow.Closed += (s, e) => App.ThemeChanged -= frame;
        apply();
      }

      public static void ToggleMaximize(Window aWindow) {
        if (aWindow.WindowState == WindowState.Maximized) {
          SystemCommands.RestoreWindow(aWindow);
        }
        else {
          SystemCommands.MaximizeWindow(aWindow);
        }
      }

      private static void ApplyState(Window aWindow, FrameworkElement aRoot, Path aMaximizeIcon) {
        bool maximized = aWindow.WindowState == WindowState.Maximized;
        if (aMaximizeIcon != null) {
          aMaximizeIcon.Data = maximized ? RestoreGlyph : MaximizeGlyph;
        }
        if (!maximized) {
          aRoot.Margin = new Thickness(0);
          return;
        }
        // maximized on borderless windows bleeds off-screen unless the content margin
        // compensates for the resize borders, so the root gets one border thickness of
        // margin plus the padded non-client border
        Thickness resizeBorder = SystemParameters.WindowResizeBorderThickness;
        double padded = 0;
        try {
          // GetSystemMetrics returns device pixels, which are divided by the DPI scale to get WPF
          // units: 8 pixels at 150% gives about 5.33. If this throws, padded stays 0.
          padded = GetSystemMetrics(SM_CXPADDEDBORDER) / VisualTreeHelper.GetDpi(aWindow).DpiScaleX;
        }
        catch {
        }
        aRoot.Margin = new Thickness(resizeBorder.Left + padded, resizeBorder.Top + padded, resizeBorder.Right + padded, resizeBorder.Bottom + padded);
      }

      private static void ApplyFrame(Window aWindow) {
        try {
          IntPtr handle = new WindowInteropHelper(aWindow).Handle;
          // Before SourceInitialized the handle is still zero, and the DWM calls are skipped.
          if (handle == IntPtr.Zero) {
            return;
          }
          int pref = DWMWCP_ROUND;
          DwmSetWindowAttribute(handle, DWMWA_WINDOW_CORNER_PREFERENCE, ref pref, sizeof(int));
          // Extends the DWM frame one pixel into the bottom of the client area, which is how the
          // window gets its shadow.
          MARGINS margins = new MARGINS { Bottom = 1 };
          DwmExtendFrameIntoClientArea(handle, ref margins);
          if (aWindow.TryFindResource("BorderStrong") is SolidColorBrush border) {
            // Packs the colour as a COLORREF with red in the low byte: R=0x12, G=0x34, B=0x56
            // gives 0x563412. Without a SolidColorBrush resource named BorderStrong, the border
            // colour is left unchanged.
            int color = border.Color.R | (border.Color.G << 8) | (border.Color.B << 16);
            DwmSetWindowAttribute(handle, DWMWA_BORDER_COLOR, ref color, sizeof(int));
          }
        }
        catch {
        }
      }
    }
}
