/*
 * Draws one table of a floor plan as a WPF element placed on a Canvas, with its position stored as
 * Canvas.Left/Top and its size as Width/Height. SetBounds writes these and Bounds reads them back.
 * RefreshLook fetches the table picture and asks for a redraw, as does setting IsSelected.
 * OnRender first draws a transparent hit area, then the table colour, picture or frame rotated
 * about the centre. On top of that, unrotated, it draws a cross for an inactive table, or the
 * description and seat count for an active one, and finally a selection frame with eight handles.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Eén tafel op het plan van het <em>tafelindeling</em>-tabblad — getekend als element op een
    /// <see cref="System.Windows.Controls.Canvas"/>, met de afbeelding van de tafel, de omschrijving,
    /// het aantal plaatsen en, bij selectie, een kader met grepen.
    /// </summary>
    internal sealed class TablesLayoutTable : FrameworkElement
    {
        /// <summary>
        /// A frozen shared brush used for descriptions drawn on a coloured table.
        /// </summary>
        private static readonly Brush DarkText = Frozen(System.Windows.Media.Color.FromRgb(31, 41, 51));
        private static Brush Frozen(System.Windows.Media.Color aColor) { var lBrush = new SolidColorBrush(aColor); lBrush.Freeze(); return lBrush; }

        private ImageSource _picture;
        private bool _isSelected;

        public Drabezo.TorveNo.BusinessLayer.PosTable PosTable { get; }

        public TablesLayoutTable(Drabezo.TorveNo.BusinessLayer.PosTable aTable)
        {
            PosTable = aTable;
            Focusable = false;   // de tafel pakt de focus niet van de omgeving
            SnapsToDevicePixels = true;
            // Initial placement comes from the table's stored coordinates and size.
            SetBounds(new Rect(aTable.X, aTable.Y, aTable.Width, aTable.Height));
            RefreshLook();
        }

        /// <summary>
        /// The setter always redraws, even when the value is unchanged.
        /// </summary>
        public bool IsSelected { get { return _isSelected; } set { _isSelected = value; InvalidateVisual(); } }

        /// <summary>De rechthoek op het plan (in pixels).</summary>
        public Rect Bounds
        {
            get
            {
                // Canvas.Left/Top and Width/Height are NaN while unset; each NaN becomes 0.
                var lLeft = Canvas.GetLeft(this); var lTop = Canvas.GetTop(this);
                return new Rect(double.IsNaN(lLeft) ? 0 : lLeft, double.IsNaN(lTop) ? 0 : lTop, double.IsNaN(Width) ? 0 : Width, double.IsNaN(Height) ? 0 : Height);
            }
        }

        public void SetBounds(Rect aBounds)
        {
            Canvas.SetLeft(this, aBounds.X);
            Canvas.SetTop(this, aBounds.Y);
            // Sizes are kept at least 1 pixel, so a zero or negative size from the data still
            // gives a visible element.
            Width = Math.Max(1, aBounds.Width);
            Height = Math.Max(1, aBounds.Height);
        }

        /// <summary>De afbeelding van de tafel opnieuw — na een verandering aan de tafel of aan de instellingen.</summary>
        public void RefreshLook()
        {
            _picture = TablesLayoutImages.For(PosTable);
            InvalidateVisual();
        }

        /// <summary>
        /// De omschrijving van een tafel, of leeg als die er niet is of niet te lezen valt.
        /// </summary>
        public static string SafeDescription(Drabezo.TorveNo.BusinessLayer.PosTable aTable)
        {
            // A null table, or a Description getter that throws, both give an empty string.
            try { return aTable?.Description ?? string.Empty; }
            catch { return string.Empty; }
        }

        protected override void OnRender(DrawingContext dc)
        {
            double lWidth = ActualWidth, lHeight = ActualHeight;
            // Nothing is drawn until the element has been given a size by layout.
            if (lWidth <= 0 || lHeight <= 0) return;
            var lRect = new Rect(0, 0, lWidth, lHeight);
            // The transparent fill makes the whole rectangle respond to the mouse, even where the
            // picture is transparent.
            dc.DrawRectangle(Brushes.Transparent, null, lRect);   // de hele rechthoek raakbaar

            int lRotation = PosTable.Rotation;
            if (lRotation != 0)
                dc.PushTransform(new RotateTransform(lRotation, lWidth / 2, lHeight / 2));   // rotatie in graden

            // A colour value of 0 counts as no colour.
            if (PosTable.HasColor && PosTable.Color != 0)
                dc.DrawRectangle(ColorPalette.ToBrush(PosTable.Color), null, lRect);   // de kleur van de tafel zelf
            if (_picture != null)
                dc.DrawImage(_picture, lRect);
            var lFrame = TryFindResource("Text3") as Brush ?? Brushes.DarkGray;
            // The thin frame is drawn only when there is no picture; the half-pixel inset keeps
            // the 1-pixel line sharp.
            if (_picture == null)
                dc.DrawRectangle(null, new Pen(lFrame, 1), new Rect(0.5, 0.5, Math.Max(0, lWidth - 1), Math.Max(0, lHeight - 1)));

            if (lRotation != 0)
                dc.Pop();

            // Decoratie is geen tafel: geen kruis, omschrijving of plaatsen.
            if (!PosTableLayout.IsDecorationType(PosTable.LayoutType))
            {
                // An inactive table gets a cross corner to corner instead of its description and
                // seat count.
                if (!PosTable.Active)
                {
                    var lCross = new Pen(Brushes.DarkGray, 1);   // een gedeactiveerde tafel
                    dc.DrawLine(lCross, new Point(0, 0), new Point(lWidth, lHeight));
                    dc.DrawLine(lCross, new Point(0, lHeight), new Point(lWidth, 0));
                }
                else
                {
                    string lDesc = SafeDescription(PosTable).Trim();
                    if (lDesc.Length > 0 && lWidth > 8)
                    {
                        // Text on a coloured table uses the fixed dark brush; otherwise the
                        // theme's Text resource is used, falling back to black.
                        var lText = PosTable.HasColor && PosTable.Color != 0 ? DarkText : (TryFindResource("Text") as Brush ?? Brushes.Black);
                        double lDpi = 1; try { lDpi = VisualTreeHelper.GetDpi(this).PixelsPerDip; } catch { }
                        // The text is centred in the width minus 3 pixels on each side and
                        // shortened with an ellipsis. It is centred vertically: for example, a
                        // height of 40 and a text height of 16 put it at y = 12.
                        var lFormatted = new FormattedText(lDesc, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, lText, lDpi) { MaxTextWidth = Math.Max(1, lWidth - 6), MaxTextHeight = Math.Max(1, lHeight - 2), TextAlignment = TextAlignment.Center, Trimming = TextTrimming.CharacterEllipsis };
                        dc.DrawText(lFormatted, new Point(3, Math.Max(1, (lHeight - lFormatted.Height) / 2)));
                    }
                    int lSeats = PosTableLayout.IsDecorationType(PosTable.LayoutType) ? 0 : PosTable.SeatCount;
                    // The seat count appears only when there are seats and the table is larger
                    // than 30 by 24 pixels.
                    if (lSeats > 0 && lWidth > 30 && lHeight > 24)
                    {
                        double lDpi = 1; try { lDpi = VisualTreeHelper.GetDpi(this).PixelsPerDip; } catch { }
                        var lSeatText = new FormattedText(T.Or("lblSeatsShort", "{0}p").Replace("{0}", lSeats.ToString(System.Globalization.CultureInfo.CurrentCulture)), System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 10, lFrame, lDpi);
                        // Anchored to the bottom-right corner, with 4 pixels of margin at the
                        // right and 2 at the bottom.
                        dc.DrawText(lSeatText, new Point(Math.Max(1, lWidth - lSeatText.Width - 4), Math.Max(1, lHeight - lSeatText.Height - 2)));
                    }
                }
            }

            if (_isSelected)
            {
                // Theme resources supply the highlight and handle colours, with fixed fallbacks.
                var lHighlight = TryFindResource("CardPrimary") as Brush ?? Brushes.DodgerBlue;
                dc.DrawRectangle(null, new Pen(lHighlight, 2), new Rect(1, 1, Math.Max(0, lWidth - 2), Math.Max(0, lHeight - 2)));
                var lHandleFill = TryFindResource("CardGridRow") as Brush ?? Brushes.White;
                var lHandle = new Pen(lHighlight, 1.5);
                // Handles go on the corners and the edge midpoints, with the centre skipped,
                // giving eight 7-by-7 squares centred on those points and snapped to the pixel
                // grid.
                foreach (double x in new[] { 0, lWidth / 2, lWidth })
                {
                    foreach (double y in new[] { 0, lHeight / 2, lHeight })
                    {
                        if (x == lWidth / 2 && y == lHeight / 2) continue;
                        dc.DrawRectangle(lHandleFill, lHandle, new Rect(Math.Round(x - 4) + 0.5, Math.Round(y - 4) + 0.5, 7, 7));
                    }
                }
            }
        }
    }
}
