using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TorveNo.Helpers {
  //The support-session banner: a translucent pill against the right screen edge with a logo,
  //a title row and the viewer's name. A click folds it into a small tab or expands it again;
  //when opened it folds itself after a few seconds.
  internal sealed class BannerWindow : Form {

    public BannerWindow() {
      this.Name = "RemoteSessionBanner";
      this.Tag = "*"; //never let the screen collector pick this up
      FormBorderStyle = FormBorderStyle.None;
      ShowInTaskbar = false;
      TopMost = true;
      StartPosition = FormStartPosition.Manual;
      this.Cursor = Cursors.Hand;
      this.Size = new Size(TabWidth, 40); //overwritten on first Relayout

      mAutoFold = new Timer();
      mAutoFold.Interval = AutoFoldMilliseconds;
      mAutoFold.Tick += delegate {
        mAutoFold.Stop();
        mCollapsed = true;
        Relayout();
      };
    }

    //Expand and restart the auto-fold countdown
    private void Open() {
      mCollapsed = false;
      mAutoFold.Stop();
      mAutoFold.Start();
    }

    protected override bool ShowWithoutActivation {
      get { return true; }
    }

    //Layered topmost tool window that never takes the focus.
    protected override CreateParams CreateParams {
      get {
        var qParams = base.CreateParams;
        qParams.ExStyle |= WS_EX_TOPMOST | WS_EX_TOOLWINDOW | WS_EX_LAYERED | WS_EX_NOACTIVATE;
        return qParams;
      }
    }

    //Only rebuilds when the viewer changes.
    public void SetViewer(string aWho) {
      var qWho = (aWho ?? string.Empty).Trim();
      if (qWho == mWho)
        return;
      mWho = qWho;
      mControl = false; //a new inbound session starts in viewing mode
      Open();
      Relayout();
    }

    //Anchor to the working area of the screen holding aScreen, the primary screen when empty.
    public void PlaceOn(Rectangle aScreen) {
      mArea = aScreen.IsEmpty ? Screen.PrimaryScreen.WorkingArea : Screen.FromRectangle(aScreen).WorkingArea;
      Relayout();
    }

    //First input during a viewing session means support took the mouse or keyboard.
    public void NoteInput() {
      if (mControl)
        return;
      mControl = true;
      Open();
      Relayout();
    }

    protected override void OnHandleCreated(EventArgs e) {
      base.OnHandleCreated(e);
      Relayout();
    }

    //A left click expands the folded tab or folds the open banner.
    protected override void OnMouseDown(MouseEventArgs e) {
      if (e.Button == MouseButtons.Left) {
        if (mCollapsed) {
          Open();
        } else {
          mCollapsed = true;
          mAutoFold.Stop();
        }
        Relayout();
      }
      base.OnMouseDown(e);
    }

    private float DpiScale {
      get { return DeviceDpi / 96f; }
    }

    private int Scaled(int aPixels) {
      return (int)Math.Round(aPixels * DpiScale);
    }

    //Measure the content and size the window against the right edge of the working area, a fifth
    //of the way down.
    private void Relayout() {
      if (!IsHandleCreated || mArea.IsEmpty)
        return;
      using (var qTitleFont = new Font("Segoe UI", (float)(TitlePointSize * DpiScale), FontStyle.Bold, GraphicsUnit.Pixel))
      using (var qNameFont = new Font("Segoe UI", (float)(NamePointSize * DpiScale), GraphicsUnit.Pixel)) {
        using (var qScratch = new Bitmap(1, 1))
        using (var qGraphics = Graphics.FromImage(qScratch)) {
          qGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
          var qTitle = Title();
          var qName = string.IsNullOrEmpty(mWho) ? "TorveNo" : mWho;
          var qTitleHeight = qTitleFont.GetHeight(qGraphics);
          var qNameHeight = qNameFont.GetHeight(qGraphics);
          var qHeight = (int)Math.Ceiling(Scaled(VerticalPadding) * 2 + qTitleHeight + qNameHeight);
          int qWidth;
          if (mCollapsed) {
            qWidth = Scaled(TabWidth);
          } else {
            var qLogoHeight = Scaled(LogoHeight);
            var qLogoWidth = LogoWidth(qLogoHeight);
            var qFixed = Scaled(HorizontalPadding) + qLogoWidth + Scaled(LogoGap) + Scaled(HorizontalPadding) + Scaled(ArrowZoneWidth);
            var qWanted = Math.Max(Measure(qGraphics, qTitle, qTitleFont), Measure(qGraphics, qName, qNameFont));
            var qMaximum = mArea.Width / 2f - qFixed; //never wider than half the working area
            qWidth = qFixed + (int)Math.Ceiling(Math.Min(qWanted, qMaximum));
          }
          Bounds = new Rectangle(mArea.Right - qWidth, mArea.Top + mArea.Height / 5, qWidth, qHeight);
          Redraw(qTitle, qName, qTitleFont, qNameFont, qTitleHeight);
        }
      }
    }

    private string Title() {
      return mControl ? ClientCommands.ClubText("msgremotecontrolling", "Support has control") : ClientCommands.ClubText("msgremotewatching", "Support is watching");
    }

    private static float Measure(Graphics aGraphics, string aText, Font aFont) {
      return aGraphics.MeasureString(aText, aFont, PointF.Empty, StringFormat.GenericTypographic).Width;
    }

    //Paint into a 32bpp ARGB bitmap and push it through UpdateLayeredWindow for per pixel
    //translucency.
    private void Redraw(string aTitle, string aName, Font aTitleFont, Font aNameFont, float aTitleHeight) {
      var qWidth = Width;
      var qHeight = Height;
      Color qBackground, qArrowZone, qNameColour;
      if (mControl) {
        qBackground = ControlBackground;
        qArrowZone = ControlArrowZone;
        qNameColour = ControlName;
      } else {
        qBackground = ViewingBackground;
        qArrowZone = ViewingArrowZone;
        qNameColour = ViewingName;
      }

      using (var qPicture = new Bitmap(qWidth, qHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb)) {
        using (var qGraphics = Graphics.FromImage(qPicture)) {
          qGraphics.SmoothingMode = SmoothingMode.AntiAlias;
          qGraphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
          qGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
          qGraphics.Clear(Color.Transparent);

          var qRadius = Scaled(mCollapsed ? TabRadius : CornerRadius);
          using (var qPath = LeftRounded(new Rectangle(0, 0, qWidth, qHeight), qRadius))
          using (var qBrush = new SolidBrush(Color.FromArgb(Alpha, qBackground))) {
            qGraphics.FillPath(qBrush, qPath);
          }

          if (mCollapsed) {
            DrawChevron(qGraphics, new RectangleF(0, 0, qWidth, qHeight), true);
          } else {
            //arrow zone on the right
            var qZoneLeft = qWidth - Scaled(ArrowZoneWidth);
            using (var qBrush = new SolidBrush(Color.FromArgb(Alpha, qArrowZone))) {
              qGraphics.FillRectangle(qBrush, qZoneLeft, 0, qWidth - qZoneLeft, qHeight);
            }
            DrawChevron(qGraphics, new RectangleF(qZoneLeft, 0, qWidth - qZoneLeft, qHeight), false);

            var qLogoHeight = Scaled(LogoHeight);
            var qLogoWidth = LogoWidth(qLogoHeight);
            var qLogoX = Scaled(HorizontalPadding);
            DrawBrandmark(qGraphics, new RectangleF(qLogoX, (qHeight - qLogoHeight) / 2f, qLogoWidth, qLogoHeight));

            var qTextLeft = qLogoX + qLogoWidth + Scaled(LogoGap);
            var qTextWidth = qZoneLeft - Scaled(HorizontalPadding) - qTextLeft;
            var qPadding = Scaled(VerticalPadding);
            using (var qFormat = new StringFormat(StringFormat.GenericTypographic)) {
              using (var qTitleBrush = new SolidBrush(Color.White))
              using (var qNameBrush = new SolidBrush(qNameColour)) {
                qFormat.FormatFlags |= StringFormatFlags.NoWrap;
                qFormat.Trimming = StringTrimming.EllipsisCharacter;
                qGraphics.DrawString(aTitle, aTitleFont, qTitleBrush, new RectangleF(qTextLeft, qPadding, qTextWidth, aTitleHeight), qFormat);
                qGraphics.DrawString(aName, aNameFont, qNameBrush, new RectangleF(qTextLeft, qPadding + aTitleHeight, qTextWidth, qHeight - qPadding - aTitleHeight), qFormat);
              }
            }
          }
        }
        PushToWindow(qPicture);
      }
    }

    //"<" or ">" glyph centred in a zone or tab
    private void DrawChevron(Graphics aGraphics, RectangleF aZone, bool aPointsLeft) {
      var qHalf = Scaled(ChevronSize);
      var qOffset = Scaled(ChevronSize) * 0.75f;
      var qCentreX = aZone.Left + aZone.Width / 2f;
      var qCentreY = aZone.Top + aZone.Height / 2f;
      var qTipX = aPointsLeft ? qCentreX - qOffset / 2f : qCentreX + qOffset / 2f;
      var qBackX = aPointsLeft ? qCentreX + qOffset / 2f : qCentreX - qOffset / 2f;
      using (var qPen = new Pen(Color.White, Math.Max(1.5f, 1.8f * DpiScale))) {
        qPen.StartCap = LineCap.Round;
        qPen.EndCap = LineCap.Round;
        qPen.LineJoin = LineJoin.Round;
        aGraphics.DrawLines(qPen, new PointF[] { new PointF(qBackX, qCentreY - qHalf), new PointF(qTipX, qCentreY), new PointF(qBackX, qCentreY + qHalf) });
      }
    }

    //Logo outline, drawn in its own 195.3 x 132.79 units.
    private const float BrandmarkWidth = 195.3f;
    private const float BrandmarkHeight = 132.79f;

    private static int LogoWidth(int aHeight) {
      return (int)Math.Round(aHeight * BrandmarkWidth / BrandmarkHeight);
    }

    private static void DrawBrandmark(Graphics aGraphics, RectangleF aBounds) {
      using (var qPath = new GraphicsPath())
      using (var qScale = new Matrix())
      using (var qBrush = new SolidBrush(Color.White)) {
        qPath.StartFigure();
        qPath.AddBezier(103.09f, 0f, 103.09f, 0f, 124.34f, 29.35f, 124.34f, 43.36f);
        qPath.AddBezier(124.34f, 43.36f, 124.34f, 57.37f, 99.93f, 87.6f, 99.93f, 87.6f);
        qPath.AddLine(99.93f, 87.6f, 166.93f, 87.73f);
        qPath.AddLine(166.93f, 87.73f, 195.3f, 48f);
        qPath.AddLine(195.3f, 48f, 165f, 0.11f);
        qPath.CloseFigure();
        qPath.StartFigure();
        qPath.AddBezier(92.21f, 45.06f, 92.21f, 45.06f, 71f, 74.41f, 71f, 88.42f);
        qPath.AddBezier(71f, 88.42f, 71f, 102.43f, 95.41f, 132.66f, 95.41f, 132.66f);
        qPath.AddLine(95.41f, 132.66f, 28.41f, 132.79f);
        qPath.AddLine(28.41f, 132.79f, 0f, 93.09f);
        qPath.AddLine(0f, 93.09f, 30.28f, 45.17f);
        qPath.CloseFigure();
        qScale.Translate(aBounds.Left, aBounds.Top);
        qScale.Scale(aBounds.Width / BrandmarkWidth, aBounds.Height / BrandmarkHeight);
        qPath.Transform(qScale);
        aGraphics.FillPath(qBrush, qPath);
      }
    }

    //Pill shape flush on the right edge: corners rounded on the left, square on the right
    private static GraphicsPath LeftRounded(Rectangle aBounds, int aRadius) {
      var qPath = new GraphicsPath();
      var qDiameter = aRadius * 2;
      qPath.AddArc(aBounds.Left, aBounds.Top, qDiameter, qDiameter, 180f, 90f);
      qPath.AddLine(aBounds.Left + aRadius, aBounds.Top, aBounds.Right, aBounds.Top);
      qPath.AddLine(aBounds.Right, aBounds.Top, aBounds.Right, aBounds.Bottom);
      qPath.AddLine(aBounds.Right, aBounds.Bottom, aBounds.Left + aRadius, aBounds.Bottom);
      qPath.AddArc(aBounds.Left, aBounds.Bottom - qDiameter, qDiameter, qDiameter, 90f, 90f);
      qPath.CloseFigure();
      return qPath;
    }

    private void PushToWindow(Bitmap aPicture) {
      var qScreenDc = GetDC(IntPtr.Zero);
      var qMemoryDc = CreateCompatibleDC(qScreenDc);
      var qBitmap = IntPtr.Zero;
      var qPrevious = IntPtr.Zero;
      try {
        qBitmap = aPicture.GetHbitmap(Color.FromArgb(0));
        qPrevious = SelectObject(qMemoryDc, qBitmap);
        var qSize = new SIZE { cx = aPicture.Width, cy = aPicture.Height };
        var qDest = new POINT { X = Left, Y = Top };
        var qSrc = new POINT { X = 0, Y = 0 };
        var qBlend = new BLENDFUNCTION { BlendOp = AC_SRC_OVER, BlendFlags = 0, SourceConstantAlpha = 255, AlphaFormat = AC_SRC_ALPHA };
        UpdateLayeredWindow(Handle, qScreenDc, ref qDest, ref qSize, qMemoryDc, ref qSrc, 0, ref qBlend, ULW_ALPHA);
      } finally {
        ReleaseDC(IntPtr.Zero, qScreenDc);
        if (qBitmap != IntPtr.Zero) {
          SelectObject(qMemoryDc, qPrevious);
          DeleteObject(qBitmap);
        }
        DeleteDC(qMemoryDc);
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        mAutoFold?.Dispose();
      }
      base.Dispose(disposing);
    }

    [DllImport("user32.dll", SetLastError = true)]
    private static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref POINT pptDst, ref SIZE psize, IntPtr hdcSrc, ref POINT pprSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);[DllImport("user32.dll")]
    private static extern IntPtr GetDC(IntPtr hWnd);[DllImport("user32.dll")]
    private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);[DllImport("gdi32.dll")]
    private static extern IntPtr CreateCompatibleDC(IntPtr hDC);[DllImport("gdi32.dll")]
    private static extern bool DeleteDC(IntPtr hdc);[DllImport("gdi32.dll")]
    private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);[DllImport("gdi32.dll")]
    private static extern bool DeleteObject(IntPtr hObject);

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    private struct BLENDFUNCTION {
      public byte BlendOp;
      public byte BlendFlags;
      public byte SourceConstantAlpha;
      public byte AlphaFormat;
    }

    private struct POINT {
      public int X;
      public int Y;
    }

    private struct SIZE {
      public int cx;
      public int cy;
    }

    private const int WS_EX_TOPMOST = 0x00000008;
    private const int WS_EX_TOOLWINDOW = 0x00000080;
    private const int WS_EX_LAYERED = 0x00080000;
    private const int WS_EX_NOACTIVATE = 0x08000000;
    private const byte AC_SRC_OVER = 0;
    private const byte AC_SRC_ALPHA = 1;
    private const int ULW_ALPHA = 2;

    private const int AutoFoldMilliseconds = 5000;
    private const float TitlePointSize = 13f;
    private const float NamePointSize = 12f;
    private const int ChevronSize = 4;
    private const int Alpha = 240;
    private const int ArrowZoneWidth = 22;
    private const int TabWidth = 20;
    private const int HorizontalPadding = 12;
    private const int VerticalPadding = 7;
    private const int CornerRadius = 8;
    private const int TabRadius = 6;
    private const int LogoHeight = 15;
    private const int LogoGap = 9;
    private static readonly Color ControlBackground = Color.FromArgb(0x2B, 0x6B, 0xD9);
    private static readonly Color ControlArrowZone = Color.FromArgb(0x23, 0x58, 0xB8);
    private static readonly Color ControlName = Color.FromArgb(0xDC, 0xE7, 0xFB);
    private static readonly Color ViewingBackground = Color.FromArgb(0x3C, 0x3F, 0x44);
    private static readonly Color ViewingArrowZone = Color.FromArgb(0x30, 0x33, 0x38);
    private static readonly Color ViewingName = Color.FromArgb(0xC9, 0xCD, 0xD2);

    private string mWho;
    private bool mControl;
    private bool mCollapsed;
    private readonly System.Windows.Forms.Timer mAutoFold;
    private Rectangle mArea = Rectangle.Empty;
  } //type BannerWindow

  //Shows, updates and hides the banner from any thread through the client's UI invoker; does
  //nothing while no invoker is available.
  internal static class RemoteSessionBanner {

    public static void Show(string aScreenToken, string aWho) {
      OnUiThread(delegate {
        if (mBanner == null || mBanner.IsDisposed) {
          mBanner = new BannerWindow();
        }
        mBanner.SetViewer(aWho);
        mBanner.PlaceOn(ClientCommands.LogicalScreenBounds(aScreenToken));
        if (!mBanner.Visible)
          mBanner.Show();
      });
    }

    public static void Hide() {
      OnUiThread(delegate {
        if (mBanner == null || mBanner.IsDisposed)
          return;
        mBanner.Close();
        mBanner = null;
      });
    }

    public static void NoteInput() {
      OnUiThread(delegate {
        if (mBanner != null && !mBanner.IsDisposed)
          mBanner.NoteInput();
      });
    }

    //BeginInvoke from other threads, direct call when already on the UI thread. Any failure is
    //ignored.
    private static void OnUiThread(Action aAction) {
      try {
        var qInvoker = ClientCommands.UiInvoker;
        if (qInvoker == null || qInvoker.IsDisposed || !qInvoker.IsHandleCreated)
          return;
        if (qInvoker.InvokeRequired)
          qInvoker.BeginInvoke(aAction);
        else
          aAction();
      } catch {
      }
    }

    private static BannerWindow mBanner;
  } //type RemoteSessionBanner
} //ns TorveNo.Helpers
