/*
 * Shared building blocks for the bar's card-style dialogs: theme-brush lookup with a gray
 * fallback, text blocks, clickable cards, single-choice segment rows, thumbnail decoding and a
 * one-line article label. A card's Tag holds its selected state as a bool. Card's hover handlers
 * read that Tag, and SetOn and SetFull write it. Because of this, a selected card keeps its
 * highlight when the pointer leaves it.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;
using TorveNo;

namespace TorveNo
{
    internal static class BarDialogParts
    {
        /// <summary>
        /// Returns gray when the key is missing or the resource found is not a Brush, so a missing
        /// theme entry never leaves a control without a brush.
        /// </summary>
        public static Brush Res(string aKey)
        {
            return Application.Current.TryFindResource(aKey) as Brush ?? Brushes.Gray;
        }

        /// <summary>
        /// Without arguments this gives 13pt normal wrapping text in the theme's "Text" brush.
        /// </summary>
        public static TextBlock Text(string aText, double aSize = 13, FontWeight? aWeight = null, Brush aFore = null)
        {
            TextBlock b = new TextBlock
            {
                Text = aText,
                FontSize = aSize,
                FontWeight = aWeight ?? FontWeights.Normal,
                Foreground = aFore ?? Res("Text"),
                TextWrapping = TextWrapping.Wrap,
            };
            return b;
        }

        /// <summary>
        /// Hover only swaps the background of unselected cards. The handlers check Tag at event
        /// time, so a later SetOn or SetFull is respected.
        /// </summary>
        public static Border Card(UIElement aContent, double aWidth, double aHeight, bool aOn = false)
        {
            Border b = new Border
            {
                Width = aWidth,
                Height = aHeight,
                Margin = new Thickness(4),
                CornerRadius = new CornerRadius(10),
                BorderThickness = new Thickness(aOn ? 2 : 1),
                Background = aOn ? Res("AccentSoft") : Res("Surface"),
                BorderBrush = aOn ? Res("Accent") : Res("Border"),
                Cursor = Cursors.Hand,
                Child = aContent,
            };
            b.MouseEnter += delegate { if (!(b.Tag is bool on && on)) b.Background = Res("SurfaceHover"); };
            b.MouseLeave += delegate { if (!(b.Tag is bool on && on)) b.Background = Res("Surface"); };
            b.Tag = aOn;
            return b;
        }

        /// <summary>
        /// Soft selection: an accent-tinted background and a thicker accent border, for one-of-many
        /// pickers.
        /// </summary>
        public static void SetOn(Border aCard, bool aOn)
        {
            aCard.Tag = aOn;
            aCard.Background = aOn ? Res("AccentSoft") : Res("Surface");
            aCard.BorderBrush = aOn ? Res("Accent") : Res("Border");
            aCard.BorderThickness = new Thickness(aOn ? 2 : 1);
        }

        /// <summary>
        /// Solid selection: an accent background with white text. When deselected, each text gets
        /// back the brush named in its Tag, or "Text" if it has none, so callers tag any text that
        /// uses a non-default brush.
        /// </summary>
        public static void SetFull(Border aCard, bool aOn, params TextBlock[] aTexts)
        {
            aCard.Tag = aOn;
            aCard.Background = aOn ? Res("Accent") : Res("Surface");
            aCard.BorderBrush = aOn ? Res("Accent") : Res("Border");
            foreach (TextBlock t in aTexts)
            {
                t.Foreground = aOn ? Brushes.White : Res(t.Tag as string ?? "Text");
            }
        }

        /// <summary>Een pill met knoppen naast elkaar. Eén keuze tegelijk.</summary>
        public static Border Segments(string[] aOptions, int aSelected, Action<int> aChanged)
        {
            UniformGrid grid = new UniformGrid { Columns = aOptions.Length };
            // A unique group name per call keeps two segment rows in the same window from
            // unchecking each other.
            string grp = "seg" + Guid.NewGuid().ToString("N");
            for (int i = 0; i < aOptions.Length; i++)
            {
                int index = i;
                RadioButton rb = new RadioButton
                {
                    Style = (Style)Application.Current.FindResource("CardSegment"),
                    Content = aOptions[i],
                    GroupName = grp,
                    Height = 44,
                    FontSize = 14,
                    IsChecked = i == aSelected,
                };
                // The first segment has no border, so the row gets no extra line before its first
                // button.
                if (i == 0)
                {
                    rb.BorderThickness = new Thickness(0);
                }
                // The handler is attached after IsChecked is set, so the initial selection does
                // not call aChanged. Only later user choices do.
                rb.Checked += delegate { aChanged(index); };
                grid.Children.Add(rb);
            }
            return new Border { Style = (Style)Application.Current.FindResource("CardSegments"), Child = grid, HorizontalAlignment = HorizontalAlignment.Stretch };
        }

        public static ImageSource Image(byte[] aBytes)
        {
            // Empty or null data, and any decode failure below, give null, which callers treat as
            // "no image".
            if (aBytes == null || aBytes.Length == 0) return null;
            try
            {
                BitmapImage bmp = new BitmapImage();
                using (MemoryStream ms = new MemoryStream(aBytes))
                {
                    bmp.BeginInit();
                    // OnLoad reads the whole stream during EndInit, so the image stays usable
                    // after the MemoryStream is disposed. Decoding at 200px wide keeps thumbnails
                    // small in memory.
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.DecodePixelWidth = 200;
                    bmp.StreamSource = ms;
                    bmp.EndInit();
                }
                // Freezing makes the bitmap read-only and shareable across threads.
                bmp.Freeze();
                return bmp;
            }
            catch { return null; }
        }

        /// <summary>
        /// Builds "description · price", using AltCost when the item has one and TotalCost
        /// otherwise. If formatting throws, only the description is returned, or an empty string
        /// for a null item.
        /// </summary>
        public static string ArticleLine(PosItem aItem)
        {
            try
            {
                return aItem.Description + " · " + BarCartLine.Money(aItem.HasAltCost ? aItem.AltCost : aItem.TotalCost, false);
            }
            catch { return aItem?.Description ?? string.Empty; }
        }
    }
}
