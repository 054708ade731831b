using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
  /// <summary>
  /// Shared building blocks for the config windows: every colour and control
  /// look comes from the theme resources, none are hard coded.
  /// </summary>
  internal static class PosConfigUi
  {
    public const string PictureFilter = "Image Files|*.jpg;*.jpeg;*.png;*.gif;*.tif;*.tiff;*.bmp;*.webp;*.heic;*.heif;*.avif";

    // --- theme-driven window / bar building blocks ------------------------

    public static void InitWindow(Window aWindow, Window aOwner, string aIcon)
    {
      aWindow.Owner = aOwner;
      // With no owner there is nothing to centre on, so the window centres on the screen.
      aWindow.WindowStartupLocation = aOwner == null ? WindowStartupLocation.CenterScreen
                                                     : WindowStartupLocation.CenterOwner;
      aWindow.ShowInTaskbar = false;
      aWindow.UseLayoutRounding = true;
      ConfigWindowLook(aWindow);
      if (!string.IsNullOrEmpty(aIcon))
      {
        // A missing or unloadable icon leaves the default window icon; it does not stop the window
        // from opening.
        try { aWindow.Icon = AppIcons.Source(aIcon); }
        catch (Exception)
        { // no icon = nothing to show
        }
      }
    }

    /// <summary>The caption of a config window.</summary>
    public static TextBlock Title(string aText)
    {
      return ConfigTitle(aText);
    }

    /// <summary>The primary save button.</summary>
    public static Button SaveButton(string aText, RoutedEventHandler aClick)
    {
      Button vButton = ConfigSave(aText, true);
      if (aClick != null) { vButton.Click += aClick; }
      return vButton;
    }

    /// <summary>A toolbar button — label and/or icon.</summary>
    public static Button BarButton(string aText, UIElement aIcon, RoutedEventHandler aClick, string aToolTip = null)
    {
      Button vButton = ConfigBarButton(aText, aIcon);
      if (!string.IsNullOrEmpty(aToolTip)) { vButton.ToolTip = aToolTip; }
      if (aClick != null) { vButton.Click += aClick; }
      return vButton;
    }

    public static UIElement AddIcon()
    {
      return ConfigGlyph(PackIconLucideKind.Plus, ConfigCode.Green);
    }

    public static UIElement DeleteIcon()
    {
      return ConfigGlyph(PackIconLucideKind.Trash2);
    }

    /// <summary>An outline Lucide glyph in the config style.</summary>
    public static UIElement Glyph(PackIconLucideKind aKind)
    {
      return ConfigGlyph(aKind);
    }

    /// <summary>An element's picture, rendered as the outline Lucide glyph that
    /// names it; a picture with no glyph for it gets the plain file glyph.</summary>
    public static UIElement Picture(string aPath, double aSize = 16)
    {
      PackIconLucide vGlyph = ConfigGlyph(ConfigKindOf(aPath) ?? PackIconLucideKind.File);
      // Glyphs are capped at 15px, the same size ConfigIcon uses; a larger aSize still yields 15,
      // and a smaller one shrinks the glyph.
      vGlyph.Width = Math.Min(aSize, 15);
      vGlyph.Height = Math.Min(aSize, 15);
      return vGlyph;
    }

    /// <summary>The card wrapper for a config window's grid; the grid brings its own columns.</summary>
    public static Border GridCard(DataGrid aGrid)
    {
      Border vCard = ConfigCode.GridCard(aGrid);
      // Automatic columns, the new-row placeholder and row deletion are switched off, so only the
      // columns the caller defines appear and edits go through its own buttons.
      aGrid.AutoGenerateColumns = false;
      aGrid.CanUserAddRows = false;
      aGrid.CanUserDeleteRows = false;
      return vCard;
    }

    /// <summary>A muted status line, read through a getter.</summary>
    public static TextBlock Subtitle(Func<string> aText)
    {
      string vText = null;
      // A getter that throws is treated like an empty status instead of breaking window
      // construction.
      try { vText = aText == null ? null : aText(); } catch { /* no status, no line */ }
      return ConfigSubtitle(vText);
    }

    // --- config look helpers (the bodies the window helpers above delegate to) --

    internal static void ConfigWindowLook(Window aWindow)
    {
      // Setting these properties here would override the values that ConfigWindow's template
      // supplies.
      if (aWindow is ConfigWindow) { return; } // chrome + fonts + surface all come
                                               // from ConfigWindow's own template
      // font + themed surface
      aWindow.FontFamily = new FontFamily("Segoe UI");
      // Resource references, not fixed brushes, so the window repaints when the theme changes at
      // run time.
      aWindow.SetResourceReference(Control.BackgroundProperty, "CardGridHeader");
      aWindow.SetResourceReference(TextElement.ForegroundProperty, "CardGridText");
    }

    internal static TextBlock ConfigTitle(string aText)
    {
      TextBlock vTitle = new TextBlock() { Text = aText ?? string.Empty, Margin = new Thickness(0, 0, 0, 8), TextTrimming = TextTrimming.CharacterEllipsis };
      vTitle.SetResourceReference(FrameworkElement.StyleProperty, "CardTitle");
      return vTitle;
    }

    internal static TextBlock ConfigSubtitle(string aText)
    {
      TextBlock vNote = new TextBlock() { Margin = new Thickness(2, 10, 2, 0) };
      vNote.Text = aText ?? string.Empty;
      vNote.SetResourceReference(FrameworkElement.StyleProperty, "ConfigNote");
      // An empty or blank status collapses the line, so it takes no space in the layout.
      vNote.Visibility = string.IsNullOrWhiteSpace(aText) ? Visibility.Collapsed : Visibility.Visible;
      return vNote;
    }

    internal static Button ConfigSave(string aText, bool aEnabled = true)
    {
      Button vButton = new Button() { Margin = new Thickness(0, 0, 16, 0), IsEnabled = aEnabled, Focusable = true, FocusVisualStyle = null };
      vButton.SetResourceReference(FrameworkElement.StyleProperty, "ConfigPrimary");
      PackIconLucide vDot = ConfigGlyph(PackIconLucideKind.Save);
      vDot.Margin = new Thickness(0, 0, 6, 0);
      StackPanel vPanel = new StackPanel() { Orientation = Orientation.Horizontal };
      vPanel.Children.Add(vDot);
      vPanel.Children.Add(new TextBlock() { Text = aText ?? string.Empty, VerticalAlignment = VerticalAlignment.Center });
      vButton.Content = vPanel;
      return vButton;
    }

    internal static Button ConfigBarButton(string aText, UIElement aIcon, UIElement aTrailing = null)
    {
      bool vWithLabel = !string.IsNullOrEmpty(aText);
      Button vButton = new Button();
      // A bare icon gets the square icon-button style; a label or a trailing element needs the
      // wider text button style.
      vButton.SetResourceReference(FrameworkElement.StyleProperty, vWithLabel || aTrailing != null ? "ConfigButton" : "ConfigIconButton");
      StackPanel vPanel = new StackPanel() { Orientation = Orientation.Horizontal };
      UIElement vGlyph = ConfigIcon(aIcon);
      if (vGlyph != null) // null = the element had none we draw
      {
        if (vGlyph is FrameworkElement vElement)
        {
          // The gap after the glyph is only needed when a label follows it.
          vElement.Margin = vWithLabel ? new Thickness(0, 0, 6, 0) : new Thickness(0);
          vElement.VerticalAlignment = VerticalAlignment.Center;
        }
        vPanel.Children.Add(vGlyph);
      }
      if (vWithLabel)
      {
        vPanel.Children.Add(new TextBlock() { Text = aText, VerticalAlignment = VerticalAlignment.Center });
      }
      if (aTrailing != null)
      {
        vPanel.Children.Add(aTrailing);
      }
      vButton.Content = vPanel;
      return vButton;
    }

    internal static PackIconLucide ConfigGlyph(PackIconLucideKind aKind, Brush aBrush = null)
    {
      PackIconLucide vGlyph = new PackIconLucide() { Kind = aKind };
      vGlyph.SetResourceReference(FrameworkElement.StyleProperty, "ConfigGlyph");
      if (aBrush != null) { vGlyph.Foreground = aBrush; }
      return vGlyph;
    }

    /// <summary>One icon set: every glyph in a config window is a flat
    /// ConfigGlyph — themed bar glyphs are restyled in place (the Excel glyph
    /// in green), a picture becomes the glyph its path names, a themed delete
    /// icon becomes the trash glyph. Any other element is passed through
    /// unchanged.</summary>
    internal static UIElement ConfigIcon(UIElement aIcon)
    {
      string vPath = null;
      if (aIcon is PackIconLucide vGlyph)
      {
        PackIconLucideKind vKind = vGlyph.Kind;
        Style vStyle = vGlyph.Style;
        bool vExcel = vStyle != null && vStyle == Application.Current?.TryFindResource("ExeExcelGlyph") as Style;
        if (vExcel || (vStyle != null && vStyle == Application.Current?.TryFindResource("ExeBarGlyph") as Style)) // a themed bar glyph: restyle in place, keep its kind
        {
          vGlyph.SetResourceReference(FrameworkElement.StyleProperty, "ConfigGlyph");
          // Setting the style can reset Kind through a style setter, so the kind read before the
          // restyle is put back.
          vGlyph.Kind = vKind;
          if (vExcel) { vGlyph.Foreground = ConfigCode.Green; }
        }
        // Every glyph, restyled or not, is forced to 15px so bar buttons line up.
        vGlyph.Width = 15;
        vGlyph.Height = 15;
        return vGlyph; // already one of our glyphs
      }
      if (aIcon is Image vImage)
      {
        ImageSource vSource = vImage.Source;
        // A BitmapImage is named by its UriSource; any other source falls back to ToString, which
        // for a file-based source is usually its URI.
        vPath = (vSource as BitmapImage)?.UriSource?.OriginalString ?? vSource?.ToString();
        PackIconLucideKind? vKind2 = ConfigKindOf(vPath);
        // A DrawingImage with no matching name is kept as it is because it is vector art; an
        // unmatched bitmap returns null and the bar button shows only its label.
        return vKind2.HasValue ? ConfigGlyph(vKind2.Value) : vSource is DrawingImage ? aIcon : null;
      }
      if (aIcon is System.Windows.Shapes.Path vShape && vShape.Style != null &&
          vShape.Style == Application.Current?.TryFindResource("ExeDeleteIcon") as Style)
      {
        return ConfigGlyph(PackIconLucideKind.Trash2);
      }
      return aIcon; // an element with no glyph we draw — the caller keeps it
    }

    /// <summary>The outline Lucide glyph that depicts a picture, named by its asset path.</summary>
    internal static PackIconLucideKind? ConfigKindOf(string aPath)
    {
      // Matching is case-insensitive and by substring, and the first rule that matches wins. For
      // example "delete_new.png" gives Trash2, because the delete rule is checked before the add
      // rule.
      string vName = (aPath ?? string.Empty).ToLowerInvariant();
      if (vName.Length == 0) { return null; }
      if (vName.Contains("language") || vName.Contains("translat")) { return PackIconLucideKind.Languages; }
      if (vName.Contains("link")) { return PackIconLucideKind.Link; }
      if (vName.Contains("excel")) { return PackIconLucideKind.FileSpreadsheet; }
      if (vName.Contains("preferences")) { return PackIconLucideKind.SlidersHorizontal; }
      if (vName.Contains("gear") || vName.Contains("setting")) { return PackIconLucideKind.Settings; }
      if (vName.Contains("print")) { return PackIconLucideKind.Printer; }
      if (vName.Contains("delete") || vName.Contains("remove") || vName.Contains("trash")) { return PackIconLucideKind.Trash2; }
      // "new" matches inside any longer word that contains it, so names that only look like
      // additions also get the plus glyph.
      if (vName.Contains("add") || vName.Contains("plus") || vName.Contains("new")) { return PackIconLucideKind.Plus; }
      if (vName.Contains("edit") || vName.Contains("pencil")) { return PackIconLucideKind.Pencil; }
      if (vName.Contains("copy") || vName.Contains("duplic")) { return PackIconLucideKind.Copy; }
      if (vName.Contains("search") || vName.Contains("find")) { return PackIconLucideKind.Search; }
      if (vName.Contains("history")) { return PackIconLucideKind.History; }
      if (vName.Contains("save")) { return PackIconLucideKind.Save; }
      if (vName.Contains("mail")) { return PackIconLucideKind.Mail; }
      if (vName.Contains("picture") || vName.Contains("image") || vName.Contains("photo")) { return PackIconLucideKind.Image; }
      return null;
    }

    /// <summary>The card grid's cell style, with 6px side padding.</summary>
    internal static Style ConfigCompactCell()
    {
      // walk the grid style's BasedOn chain for the cell style — a chain deeper
      // than one link must not lose the inherited look
      Style vInherited = null;
      // The loop stops at the first style in the chain that sets CellStyle, so the nearest
      // override wins over the base styles further up.
      for (Style vStyle = Application.Current?.TryFindResource("ExeCardGrid") as Style; vStyle != null && vInherited == null; vStyle = vStyle.BasedOn)
      {
        foreach (SetterBase vSetter in vStyle.Setters)
        {
          if (vSetter is Setter vDecl && vDecl.Property == DataGrid.CellStyleProperty) { vInherited = vDecl.Value as Style; break; }
        }
      }
      // With no cell style found, vInherited stays null and the new style sits on the default
      // DataGridCell look, adding only the padding.
      return new Style(typeof(DataGridCell), vInherited)
      {
        Setters = { new Setter(Control.PaddingProperty, new Thickness(6, 0, 6, 0)) }
      };
    }

    /// <summary>A row style based on the grid's own row style, else the themed
    /// card grid row, else the default DataGridRow style.</summary>
    internal static Style ConfigRowStyle(DataGrid aGrid)
    {
      // Each fallback is tried only when the one before it is null; if all three are null the
      // style has no base.
      return new Style(typeof(DataGridRow), aGrid.RowStyle
        ?? aGrid.TryFindResource("ExeCardGridRow") as Style
        ?? aGrid.TryFindResource(typeof(DataGridRow)) as Style);
    }

    /// <summary>Right-aligned text, filling its cell.</summary>
    public static Style RightText()
    {
      return new Style(typeof(TextBlock))
      {
        Setters =
        {
          new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right),
          new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch)
        }
      };
    }

    /// <summary>Centre-aligned text.</summary>
    public static Style CenterText()
    {
      return new Style(typeof(TextBlock))
      {
        Setters = { new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Center) }
      };
    }

    public static Style MaxLength(int aLength)
    {
      return new Style(typeof(TextBox)) { Setters = { new Setter(TextBox.MaxLengthProperty, aLength) } };
    }

    /// <summary>The nearest visual or logical parent of the given type.</summary>
    public static TParent FindParent<TParent>(DependencyObject aChild) where TParent : DependencyObject
    {
      DependencyObject vParent = aChild;
      while (vParent != null)
      {
        if (vParent is TParent vTyped) { return vTyped; }
        // Content elements such as Run are not visuals, so the walk switches to the logical tree
        // for them; VisualTreeHelper throws on non-visuals.
        vParent = vParent is System.Windows.Media.Visual || vParent is System.Windows.Media.Media3D.Visual3D
                    ? VisualTreeHelper.GetParent(vParent)
                    : LogicalTreeHelper.GetParent(vParent);
      }
      return null;
    }

    public static ImageSource ToSource(System.Drawing.Image aImage)
    {
      if (aImage == null) { return null; }
      try
      {
        using (System.IO.MemoryStream vStream = new System.IO.MemoryStream())
        {
          // Copying into a fresh Bitmap first lets images in formats GDI+ cannot re-encode
          // directly still be saved as PNG.
          using (System.Drawing.Bitmap vBitmap = new System.Drawing.Bitmap(aImage))
          {
            vBitmap.Save(vStream, System.Drawing.Imaging.ImageFormat.Png);
          }
          // The stream must be rewound after writing, otherwise BitmapImage reads from the end and
          // finds no data.
          vStream.Position = 0;
          BitmapImage vSource = new BitmapImage();
          vSource.BeginInit();
          // OnLoad reads the stream fully during EndInit, so disposing the stream when the using
          // block ends leaves the image intact; Freeze then lets it be used from any thread.
          vSource.CacheOption = BitmapCacheOption.OnLoad;
          vSource.StreamSource = vStream;
          vSource.EndInit();
          vSource.Freeze();
          return vSource;
        }
      }
      catch (Exception vEx)
      {
        DebugLog.Warn("picture: " + vEx.Message, "Pos");
        return null;
      }
    }

    /// <summary>Loads a picture file. GDI+ is tried first; when it cannot open
    /// the file, WPF's imaging (WIC) reads it and converts it to PNG for GDI+.
    /// When neither opens it the exception reaches the caller.</summary>
    public static System.Drawing.Image LoadImage(string aFile)
    {
      // read once; both loaders below work off this byte array
      byte[] vData = System.IO.File.ReadAllBytes(aFile);
      try
      {
        using (System.IO.MemoryStream vStream = new System.IO.MemoryStream(vData))
        using (System.Drawing.Image vProbe = System.Drawing.Image.FromStream(vStream))
        {
          // Image.FromStream needs its stream alive for the image's whole life; copying into a new
          // Bitmap lets both the probe and the stream be disposed here.
          return new System.Drawing.Bitmap(vProbe); // a copy that does not hold the stream open
        }
      }
      catch (Exception vGdiEx) when (vGdiEx is ArgumentException || vGdiEx is System.OutOfMemoryException || vGdiEx is System.Runtime.InteropServices.ExternalException)
      {
        // A fresh stream over the same bytes, because the first one may have been left at any
        // position by the failed GDI+ attempt.
        using (System.IO.MemoryStream vStream = new System.IO.MemoryStream(vData))
        {
          // OnLoad decodes the whole frame now, while the stream is still open; a deferred decode
          // would read from a disposed stream once the using block ends.
          BitmapFrame vFrame = BitmapFrame.Create(vStream, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
          PngBitmapEncoder vConv = new PngBitmapEncoder();
          vConv.Frames.Add(vFrame);
          using (System.IO.MemoryStream vConverted = new System.IO.MemoryStream())
          {
            vConv.Save(vConverted);
            vConverted.Position = 0;
            // The PNG written by WIC is a format GDI+ reads, so a failure here propagates to the
            // caller as the summary states.
            using (System.Drawing.Image vLoaded = System.Drawing.Image.FromStream(vConverted))
            {
              return new System.Drawing.Bitmap(vLoaded);
            }
          }
        }
      }
    }
  }

  /// <summary>The config windows' grid binding: formats the value for display
  /// and parses it back — tolerantly, a bad value is left unset instead of
  /// throwing inside binding.</summary>
  internal sealed class PosConfigCellConverter : System.Windows.Data.IValueConverter
  {
    private readonly string _format;
    private readonly Type _kind;

    public PosConfigCellConverter(string aFormat, Type aKind)
    {
      _format = aFormat;
      _kind = aKind ?? typeof(string);
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null || value == DBNull.Value) { return string.Empty; }
      // The format is applied only to IFormattable values, in the binding culture; other values
      // fall back to ToString.
      if (_format != null && value is IFormattable vFormattable) { return vFormattable.ToString(_format, culture); }
      return value.ToString();
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // text passes through; empty reads as DBNull, anything unparseable as unset
      if (_kind == typeof(string)) { return (value as string) ?? string.Empty; }
      string vText = ((value as string) ?? string.Empty).Trim();
      // A cleared cell stores DBNull, so a database-backed column becomes NULL rather than zero.
      if (vText.Length == 0) { return DBNull.Value; }
      // UnsetValue tells the binding to skip the update, so the source keeps its old value and no
      // exception is raised.
      if (_kind == typeof(decimal)) { return DecimalInput.TryParse(vText, out decimal vValue) ? (object)vValue : DependencyProperty.UnsetValue; }
      if (_kind == typeof(int)) { return int.TryParse(vText, NumberStyles.Integer, culture, out int vInt) ? (object)vInt : DependencyProperty.UnsetValue; }
      // Any kind other than string, decimal or int is parsed as a date in the binding culture.
      return DateTime.TryParse(vText, culture, DateTimeStyles.None, out DateTime vDate) ? (object)vDate : DependencyProperty.UnsetValue;
    }
  }
}
