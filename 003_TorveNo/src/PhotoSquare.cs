/*
 * Turns a clearly portrait or landscape bitmap into a square bitmap with the photo centred, and
 * fills the empty area with the average colour of the photo's corners. Square decides whether to
 * convert, checks the cache and renders onto a square canvas. Background samples the corner
 * colours, and the converter wraps Square for bindings. Results are kept in a ConditionalWeakTable
 * keyed on the source, so a source that is no longer referenced takes its entry with it. Any
 * rendering failure is logged and the original image is returned.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TorveNo;

/// <summary>
/// Zet staande en liggende foto's om naar een vierkant canvas, aangevuld met de randkleur van de foto, zodat ze
/// gelijkmatig worden weergegeven. Omgezette foto's worden per bron bewaard.</summary>
public static class PhotoSquare
{
   /// <summary>Converter voor gebruik in bindingen.</summary>
   public static readonly IValueConverter Converter = new SquareConverter();

   /// <summary>Omgezette foto's per bron, zonder de bron in leven te houden.</summary>
   private static readonly ConditionalWeakTable<ImageSource, ImageSource> _cache =
      new ConditionalWeakTable<ImageSource, ImageSource>();

   /// <summary>De vierkante versie van de bron; niet-bitmaps en bijna vierkante foto's komen ongewijzigd terug.</summary>
   public static ImageSource Square(ImageSource aSource)
   {
      // Drawings and other non-bitmap images are returned unchanged. Null also comes back as null,
      // and the converter then falls back to the bound value.
      if (aSource is not BitmapSource photo)
         return aSource;

      // Uses a 5% tolerance: 1000x1040 counts as square and is returned as is, while 1000x1060
      // counts as portrait because 1060 > 1050.
      bool portrait = photo.PixelHeight > photo.PixelWidth * 1.05;
      bool landscape = photo.PixelWidth > photo.PixelHeight * 1.05;
      if (!portrait && !landscape)
         return aSource;
      // The cache is checked only after the shape test, so near-square sources never get an entry.
      if (_cache.TryGetValue(aSource, out var gecached))
         return gecached;

      try
      {
         // The canvas side is the longer edge. For example, an 800x1200 photo gets a 1200x1200
         // canvas, with the photo drawn at x = 200.
         int w = photo.PixelWidth, h = photo.PixelHeight, side = Math.Max(w, h);
         var visual = new DrawingVisual();
         RenderOptions.SetBitmapScalingMode(visual, BitmapScalingMode.HighQuality);
         using (DrawingContext dc = visual.RenderOpen())
         {
            if (portrait)
            {
               // In portrait mode one fill from the top corners covers the whole square, and the
               // photo is then drawn over it at its own pixel size.
               dc.DrawRectangle(new SolidColorBrush(Background(photo, false)), null, new Rect(0, 0, side, side));
               dc.DrawImage(photo, new Rect((side - w) / 2.0, 0, w, h));
            }
            else
            {
               // In landscape mode there are separate bands above and below the photo. For
               // 1200x800 the offset is 200, so the top band is 201 high and the bottom band
               // starts at y = 999 and is 201 high. Each band reaches one pixel into the photo
               // area, where the photo then covers it, so no gap row is left at a fractional
               // offset.
               double offset = (side - h) / 2.0;
               dc.DrawRectangle(new SolidColorBrush(Background(photo, false)), null, new Rect(0, 0, side, offset + 1));
               dc.DrawRectangle(new SolidColorBrush(Background(photo, true)), null, new Rect(0, offset + h - 1, side, side - offset - h + 1));
               dc.DrawImage(photo, new Rect(0, offset, w, h));
            }
         }

         // At 96 DPI one drawing unit is one pixel, which matches the pixel sizes used in the
         // rectangles above.
         var target = new RenderTargetBitmap(side, side, 96, 96, PixelFormats.Pbgra32);
         target.Render(visual);
         // Freezing makes the bitmap read-only, so one cached instance can be shared by every
         // binding.
         target.Freeze();
         _cache.Add(aSource, target);
         return target;
      }
      catch (Exception ex)
      {
         // Any error during rendering or sampling leaves the caller with the original image.
         DebugLog.Warn("foto vierkant: " + ex.Message, "Photo");
         return aSource;
      }
   }

   /// <summary>Gemiddelde kleur van de hoeken boven- of onderaan de foto.</summary>
   private static Color Background(BitmapSource aPhoto, bool aBottom)
   {
      // Converting to Bgra32 fixes the byte order of each pixel as blue, green, red, alpha, which
      // the summing loop below relies on.
      var thatsole = new FormatConvertedBitmap(aPhoto, PixelFormats.Bgra32, null, 0);
      // Samples squares of up to 6 pixels. For a photo smaller than that, the square shrinks to
      // the photo's shorter side.
      int edge = Math.Min(6, Math.Min(aPhoto.PixelWidth, aPhoto.PixelHeight));
      int y = aBottom ? aPhoto.PixelHeight - edge : 0;
      long blue = 0, green = 0, red = 0, alpha = 0, pixels = 0;
      byte[] lSample = new byte[edge * edge * 4];
      // Takes one square at the left corner and one at the right corner, both in the same row
      // band.
      foreach (int x in new[] { 0, aPhoto.PixelWidth - edge })
      {
         thatsole.CopyPixels(new Int32Rect(x, y, edge, edge), lSample, edge * 4, 0);
         for (int i = 0; i < lSample.Length; i += 4)
         {
            blue += lSample[i];
            green += lSample[i + 1];
            red += lSample[i + 2];
            alpha += lSample[i + 3];
            pixels++;
         }
      }

      // Each channel is averaged over both squares, for example 72 pixels when edge is 6. Integer
      // division truncates the result.
      return Color.FromArgb((byte)(alpha / pixels), (byte)(red / pixels), (byte)(green / pixels), (byte)(blue / pixels));
   }

   private sealed class SquareConverter : IValueConverter
   {
       /// <summary>
       /// Values that are not images get null from Square and are passed through unchanged.
       /// </summary>
       public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
         => Square(value as ImageSource) ?? value;

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
         => Binding.DoNothing;
   }
}
