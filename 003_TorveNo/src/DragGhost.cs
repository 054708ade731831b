using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TorveNo;

/// <summary>
/// Halfdoorzichtige afbeelding van een versleepte rij, als adorner op de hostlaag. De afbeelding volgt de muis
/// en behoudt de afstand tot het punt waar de rij werd vastgepakt.</summary>
public sealed class DragGhost : Adorner
{
   private readonly ImageSource _picture;
   private readonly Size _size;
   private readonly Vector _grab;
   private readonly double _opacity;
   private Point _mouse;

   /// <summary>
   /// Hit testing is off so the ghost never catches the mouse events of the drop targets under it.
   /// </summary>
   private DragGhost(UIElement aHost, FrameworkElement aSource, Point aMouseInHost, double aOpacity) : base(aHost)
   {
      IsHitTestVisible = false;
      _opacity = aOpacity;
      _size = new Size(aSource.ActualWidth, aSource.ActualHeight);

      // The bitmap is sized in device pixels, at least 1 by 1; at 150 percent a 200 by 30 row
      // becomes 300 by 45 pixels, so the copy stays sharp.
      var dpi = VisualTreeHelper.GetDpi(aSource);
      var pcLarge = new RenderTargetBitmap(
         Math.Max(1, (int)Math.Ceiling(_size.Width * dpi.DpiScaleX)),
         Math.Max(1, (int)Math.Ceiling(_size.Height * dpi.DpiScaleY)),
         dpi.PixelsPerInchX, dpi.PixelsPerInchY, PixelFormats.Pbgra32);

      var lVisual = new DrawingVisual();
      using (DrawingContext lDc = lVisual.RenderOpen())
         lDc.DrawRectangle(new VisualBrush(aSource), null, new Rect(_size));
      pcLarge.Render(lVisual);
      pcLarge.Freeze();

      _picture = pcLarge;
      // De afstand van de cursor tot de bovenhoek van de bron, zodat de afbeelding met de muis meeschuift.
      _grab = aMouseInHost - aSource.TranslatePoint(new Point(), aHost);
      _mouse = aMouseInHost;
   }

   /// <summary>Maakt de afbeelding van de bron en plaatst deze op de adornerlaag van de host.</summary>
   /// <returns>De afbeelding; null als er geen adornerlaag is of de bron geen afmeting heeft.</returns>
   public static DragGhost Show(UIElement aHost, FrameworkElement aSource, Point aMouseInHost, double aOpacity = 0.75)
   {
      var layer = AdornerLayer.GetAdornerLayer(aHost);
      // A source with zero width or height would give an empty picture, so no ghost is made and
      // callers must handle null.
      if (layer == null || aSource.ActualWidth <= 0 || aSource.ActualHeight <= 0)
         return null;

      var ghost = new DragGhost(aHost, aSource, aMouseInHost, aOpacity);
      layer.Add(ghost);
      return ghost;
   }

   public void MoveTo(Point aMouseInHost)
   {
      // Repaint only when the position really changed.
      if (_mouse == aMouseInHost)
         return;
      _mouse = aMouseInHost;
      InvalidateVisual();
   }

   public void Remove()
   {
      // Does nothing when the host is no longer in a tree with an adorner layer.
      AdornerLayer.GetAdornerLayer(AdornedElement)?.Remove(this);
   }

   protected override void OnRender(DrawingContext dc)
   {
      dc.PushOpacity(_opacity);
      dc.DrawImage(_picture, new Rect(_mouse - _grab, _size));
      dc.Pop();
   }
}
