using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TorveNo
{
  /// <summary>
  /// Toont een donker icoon in het donkere thema automatisch als lichte kopie;
  /// gekleurde iconen en het lichte thema tonen de bron ongewijzigd.
  /// Eigenschap Auto="True" op een Image.
  /// </summary>
  public static class DarkIcon
  {
    public static readonly DependencyProperty AutoProperty = DependencyProperty.RegisterAttached("Auto", typeof(bool), typeof(DarkIcon), new PropertyMetadata(false, OnAutoChanged));
    private static readonly DependencyProperty OriginalProperty = DependencyProperty.RegisterAttached("Original", typeof(ImageSource), typeof(DarkIcon));
    private static readonly Dictionary<string, BitmapSource> Cache = new Dictionary<string, BitmapSource>();
    private static readonly HashSet<BitmapSource> Copies = new HashSet<BitmapSource>();


    public static bool GetAuto(DependencyObject d) => (bool)d.GetValue(AutoProperty);
    public static void SetAuto(DependencyObject d, bool value) => d.SetValue(AutoProperty, value);


    private static void OnAutoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (!(d is Image tImage) || !((bool)e.NewValue))
      {
        return;
      }

      // Loaded and Unloaded re-subscribe the theme handler each time the image enters or leaves
      // the visual tree.
      tImage.Loaded += Image_Loaded;
      tImage.Unloaded += Image_Unloaded;
      if (tImage.IsLoaded)
      {
        // An image that is already loaded will not raise Loaded again, so the icon is applied
        // straight away.
        Image_Loaded(tImage, null);
      }
    }


    private static void Image_Loaded(object sender, RoutedEventArgs e)
    {
      Image tImage = (Image)sender;
      // Geabonneerd tijdens Loaded; afgemeld bij Unloaded (geen lekkende referenties).
      App.ThemeChanged -= tImage.ApplyDarkIcon;
      App.ThemeChanged += tImage.ApplyDarkIcon;
      tImage.ApplyDarkIcon();
    }


    private static void Image_Unloaded(object sender, RoutedEventArgs e)
    {
      App.ThemeChanged -= ((Image)sender).ApplyDarkIcon;
    }


    /// <summary>In het donkere thema een lichte kopie van de bron tonen, anders de bron zelf.</summary>
    private static void ApplyDarkIcon(this Image aImage)
    {
      // Alleen de écht geladen bron onthouden, nooit de gecachte lichte kopie;
      // en een nieuwe kopie vertrekt steeds van die bron.
      if (!(aImage.GetValue(OriginalProperty) is ImageSource tOrig) || (!ReferenceEquals(aImage.Source, tOrig) && !IsCopy(aImage.Source)))
      {
        // A newly assigned source that is neither the stored original nor a generated copy becomes
        // the new original.
        tOrig = aImage.Source;
        aImage.SetValue(OriginalProperty, tOrig);
      }

      if (!(tOrig is BitmapSource tSource))
      {
        return;
      }

      bool tDark = ((Application.Current as App)?.IsDarkTheme ?? false);
      // Donker thema: een lichte kopie (cache); licht thema: de bron.
      aImage.Source = (tDark ? LightCopy(tSource) : null) ?? tOrig;
    }


    /// <summary>Is deze bron een eerder gemaakte lichte kopie (dan niet als 'echte' bron herbruiken)?</summary>
    private static bool IsCopy(ImageSource aSource) => aSource is BitmapSource tCopy && Copies.Contains(tCopy);


    /// <summary>Is het icoon (de niet-doorzichtige pixels) overwegend donker?</summary>
    public static bool IsDark(ImageSource aSource)
    {
      if (!(aSource is BitmapSource tSrc))
      {
        return false;
      }

      try
      {
        FormatConvertedBitmap tBgra = new FormatConvertedBitmap(tSrc, PixelFormats.Bgra32, null, 0);
        int tW = tBgra.PixelWidth, tH = tBgra.PixelHeight, tStride = tW * 4;
        byte[] tPx = new byte[tStride * tH];
        tBgra.CopyPixels(tPx, tStride, 0);
        int tColored = 0, tLight = 0;
        for (int i = 0; i < tPx.Length; i += 4)
        {
          if (tPx[i + 3] < 60)
          {
            continue;
          }

          tColored++;
          // These are weighted luminance factors that add up to 1000. A pixel below 90 out of 255
          // counts as dark.
          if (((tPx[i + 2] * 299) + (tPx[i + 1] * 587) + (tPx[i] * 114)) / 1000 < 90)
          {
            tLight++;
          }
        }

        // An icon counts as dark when at least 60% of its visible pixels are dark. A fully
        // transparent image is never dark.
        return tColored > 0 && tLight >= tColored * 0.6;
      }
      catch (Exception tEx)
      {
        DebugLog.Warn("donker logo: " + tEx.Message, "Theme");
        return false;
      }
    }


    /// <summary>
    /// Maakt (en cachet) een lichte kopie van een donker icoon: neutrale (grijze/zwarte)
    /// pixels worden licht, de accent-/statuskleuren blijven ongewijzigd. Geen donker
    /// icoon: null (ook gecachet).
    /// </summary>
    private static BitmapSource LightCopy(BitmapSource aSource)
    {
      // The key comes from the source's string form. An empty key disables caching, so such a
      // source is converted again every time.
      string tKey = aSource.ToString() == aSource.GetType().ToString() ? string.Empty : aSource.ToString();
      if (tKey.Length > 0 && Cache.TryGetValue(tKey, out BitmapSource tCached))
      {
        return tCached;
      }

      BitmapSource tResult = null;
      try
      {
        FormatConvertedBitmap tBgra = new FormatConvertedBitmap(aSource, PixelFormats.Bgra32, null, 0);
        int tW = tBgra.PixelWidth, tH = tBgra.PixelHeight, tStride = tW * 4;
        byte[] tPx = new byte[tStride * tH];
        tBgra.CopyPixels(tPx, tStride, 0);

        // Alleen bij een donker ('zwart') icoon omkeren: tellen op de zichtbare
        // (alpha >= 60) pixels hoeveel neutrale (grijze/zwarte) en gekleurde zijn.
        int tVisible = 0, tNeutral = 0;
        for (int i = 0; i < tPx.Length; i += 4)
        {
          if (tPx[i + 3] < 60)
          {
            continue;
          }

          tVisible++;
          int tB = tPx[i], tG = tPx[i + 1], tR = tPx[i + 2];
          int tMax = Math.Max(tR, Math.Max(tG, tB)), tMin = Math.Min(tR, Math.Min(tG, tB));
          if (tMax < 110 && tMax - tMin < 40)
          {
            tNeutral++;
          }
        }

        if (tVisible > 0 && tNeutral >= tVisible * 0.6)
        {
          // This loop also recolors pixels hidden by the alpha check but keeps their alpha, so
          // they stay invisible.
          for (int i = 0; i < tPx.Length; i += 4)
          {
            int tB = tPx[i], tG = tPx[i + 1], tR = tPx[i + 2];
            int tMax = Math.Max(tR, Math.Max(tG, tB)), tMin = Math.Min(tR, Math.Min(tG, tB));
            if (tMax - tMin >= 40)
            {
              continue;  // gekleurd accent: ongewijzigd
            }

            // Neutraal -> lichte tint; hoe donkerder de pixel, hoe lichter.
            byte tL = (byte)Math.Min(255, 235 - (tMax / 3));
            tPx[i] = tPx[i + 1] = tPx[i + 2] = tL;
          }

          BitmapSource tOut = BitmapSource.Create(tW, tH, aSource.DpiX, aSource.DpiY, PixelFormats.Bgra32, null, tPx, tStride);
          // The copy is frozen so it can be shared from the cache across images and threads.
          tOut.Freeze();
          // The copy is registered so that ApplyDarkIcon never mistakes it for an original source.
          Copies.Add(tOut);
          tResult = tOut;
        }
      }
      catch (Exception tEx)
      {
        DebugLog.Warn("donker icoon: " + tEx.Message, "Theme");
      }

      if (tKey.Length > 0)
      {
        // A null result is cached too, so an icon that is not dark is not scanned again on each
        // theme change.
        Cache[tKey] = tResult;
      }

      return tResult;
    }
  }
}
