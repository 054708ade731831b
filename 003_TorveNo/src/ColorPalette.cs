/*
 * Shows a popup of color swatches under a target element, or at the mouse when there is no target,
 * and reports the chosen ARGB value through a callback. Hex, ToArgb and ToBrush forward to
 * AppPalette. Show fills a wrap panel with buttons built by one local helper: an optional "none"
 * entry that reports 0, one swatch per palette hex, an extra swatch for a current color that is
 * not in the palette, and optionally a button that opens a Windows Forms color dialog. Every
 * choice closes the popup before the callback runs.
 */
using Drabezo.TorveNo.Logon.Customs;
using MahApps.Metro.IconPacks;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace TorveNo
{
  public static class ColorPalette
  {
    //de palette zelf staat in Drabezo.TorveNo.Logon.Customs.AppPalette.
    //deze wrapper behoudt de oude namen zodat ver weg gelegen aanroepers niet allemaal hoeven te wijzigen.
    public static readonly string[] Hex = AppPalette.Hex;
    public static int ToArgb(Color c) => AppPalette.ToArgb(c);
    public static SolidColorBrush ToBrush(int aArgb) => AppPalette.ToBrush(aArgb);

    /// <summary>
    /// An aCurrent of 0 means "no color", which is also what the "none" button reports, so the
    /// extra swatch and the dialog preset are skipped for 0.
    /// </summary>
    public static void Show(UIElement aTarget, int aCurrent, bool aAllowNone, bool aAllowCustom, Action<int> aPicked)
    {
      WrapPanel aPanel = new WrapPanel { Width = 210, Margin = new Thickness(4) };
      // StaysOpen false lets a click outside the popup close it without calling aPicked.
      Popup aPopup = new Popup
      {
        PlacementTarget = aTarget,
        Placement = aTarget == null ? PlacementMode.MousePoint : PlacementMode.Bottom,
        StaysOpen = false, AllowsTransparency = true
      };
      Style aStyle = Application.Current?.TryFindResource("ExeFieldIconButton") as Style;
      // Each button captures its own aArgb, closes the shared popup and then passes that value to
      // aPicked.
      Action<int, string, UIElement> aAdd = (aArgb, aTip, aContent) =>
      {
        Button aHit = new Button
        {
          Width = 24, Height = 24, Margin = new Thickness(3),
          ToolTip = aTip, Cursor = System.Windows.Input.Cursors.Hand, Style = aStyle,
          Content = aContent
        };
        aHit.Click += (s, e) => { aPopup.IsOpen = false; aPicked?.Invoke(aArgb); };
        aPanel.Children.Add(aHit);
      };
      if (aAllowNone)
        aAdd(0, T.Or("lblnone", "Geen"),
             new PackIconLucide { Kind = PackIconLucideKind.Ban, Width = 16, Height = 16, Foreground = Brushes.Gray });
      // Palette values are collected so the current color gets an extra swatch only when no
      // palette swatch already shows it; a matching swatch gets a thicker stroke instead.
      var aPalette = new System.Collections.Generic.HashSet<int>();
      foreach (string aHex in Hex)
      {
        int aArgb = ToArgb((Color)ColorConverter.ConvertFromString(aHex));
        aPalette.Add(aArgb);
        aAdd(aArgb, aHex, new System.Windows.Shapes.Ellipse
        {
          Width = 20, Height = 20, Fill = ToBrush(aArgb), Stroke = Brushes.DarkGray,
          StrokeThickness = aArgb == aCurrent ? 2 : 0.5
        });
      }
      if (aCurrent != 0 && !aPalette.Contains(aCurrent))
        aAdd(aCurrent, T.Or("lblCurrent", "Huidig"), new System.Windows.Shapes.Ellipse
        {
          Width = 20, Height = 20, Fill = ToBrush(aCurrent), Stroke = Brushes.DarkGray,
          StrokeThickness = 2
        });
      UIElement aBody = aPanel;
      if (aAllowCustom)
      {
        Button bPickCustom = new Button
        {
          Style = Application.Current?.TryFindResource("ExeFlatButton") as Style,
          Margin = new Thickness(7, 2, 7, 6),
          HorizontalAlignment = HorizontalAlignment.Stretch
        };
        StackPanel aCustomContent = new StackPanel { Orientation = Orientation.Horizontal };
        aCustomContent.Children.Add(new PackIconLucide { Kind = PackIconLucideKind.Palette, Width = 14, Height = 14, Margin = new Thickness(0, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center });
        aCustomContent.Children.Add(new TextBlock { Text = T.Or("lblOtherColor", "Andere kleur") + "…", VerticalAlignment = VerticalAlignment.Center });
        bPickCustom.Content = aCustomContent;
        // The popup is closed first so it does not stay open behind the modal dialog.
        bPickCustom.Click += (s, e) =>
        {
          aPopup.IsOpen = false;
          System.Windows.Forms.ColorDialog aDialog = new System.Windows.Forms.ColorDialog { FullOpen = true, AnyColor = true };
          using (aDialog)
          {
            if (aCurrent != 0) aDialog.Color = System.Drawing.Color.FromArgb(aCurrent);
            if (aDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
              aPicked?.Invoke(System.Drawing.Color.FromArgb(255, aDialog.Color).ToArgb()); //opaak
          }
        };
        // The custom-color button sits below the swatches, stretched to the popup width.
        aBody = new StackPanel { Children = { aPanel, bPickCustom } };
      }
      Border aBorder = new Border
      {
        BorderThickness = new Thickness(1), CornerRadius = new CornerRadius(8), Padding = new Thickness(2),
        Child = aBody
      };
      // Resource references rather than fixed brushes let the card colors follow later resource
      // changes.
      aBorder.SetResourceReference(Border.BackgroundProperty, "ExeCardBg");
      aBorder.SetResourceReference(Border.BorderBrushProperty, "ExeCardBorder");
      aPopup.Child = aBorder;
      aPopup.IsOpen = true;
    }
  }
}
