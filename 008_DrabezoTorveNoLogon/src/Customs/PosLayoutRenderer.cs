/*
 * Turns catalogue table layouts into frozen WPF vector images and turns stored image bytes into
 * frozen bitmaps. Image looks up the layout and returns any cached result. Otherwise it opens a
 * DrawingGroup, sizes it with a transparent box, hands the context to Draw, then freezes and
 * caches the drawing. Draw paints each shape with brushes from BrushOf, which keeps one frozen
 * brush per ARGB value. Both caches are guarded by locks, and the objects they hold are frozen, so
 * other threads can use them.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Drabezo.TorveNo.BusinessLayer;

namespace Drabezo.TorveNo.Logon.Customs
{
    /// <summary>
    /// Paints a table-layout definition from the <see cref="PosTableLayout"/>
    /// catalogue to a WPF drawing (<see cref="Draw"/>) and caches the result per layout type.
    /// </summary>
    public static class PosLayoutRenderer
    {
        /// <summary>
        /// Keyed by layout type. A failed render is stored as null, and TryGetValue then returns
        /// that null, so the layout is not drawn again.
        /// </summary>
        private static readonly Dictionary<int, ImageSource> Cache = new Dictionary<int, ImageSource>();
        /// <summary>
        /// One frozen brush per distinct packed colour; entries are never removed.
        /// </summary>
        private static readonly Dictionary<uint, Brush> Brushes = new Dictionary<uint, Brush>();

        /// <summary>Full-tile image for one catalogue layout, or <c>null</c> when the layout is unknown.</summary>
        public static ImageSource Image(int aLayoutType)
        {
            PosTableLayout layout = PosTableLayout.Get(aLayoutType);
            if (layout == null) { return null; }
            // The lock is released before drawing, so two threads that miss at the same time both
            // render, and the later write replaces the earlier one.
            lock (Cache) { if (Cache.TryGetValue(aLayoutType, out ImageSource cached)) { return cached; } }

            ImageSource image = null;
            try
            {
                DrawingGroup drawing = new DrawingGroup();
                using (DrawingContext dc = drawing.Open())
                {
                    // The transparent rectangle fixes the drawing's bounds to the layout box;
                    // without it the image would shrink to the shapes' own extent.
                    dc.DrawRectangle(System.Windows.Media.Brushes.Transparent, null, new Rect(0, 0, layout.BoxWidth, layout.BoxHeight));
                    Draw(dc, layout);
                }
                // Freezing makes the drawing read-only, so it can be cached and shared across
                // threads.
                drawing.Freeze();
                DrawingImage result = new DrawingImage(drawing);
                result.Freeze();
                image = result;
            }
            catch { image = null; }

            lock (Cache) { Cache[aLayoutType] = image; }
            return image;
        }

        /// <summary>Flat rounded square tile on a transparent 100x100 box.</summary>
        private static ImageSource CreatePlainTile()
        {
            DrawingGroup drawing = new DrawingGroup();
            using (DrawingContext dc = drawing.Open())
            {
                // The 100x100 box keeps the 64x64 tile centred: 18 + 64 + 18 = 100.
                dc.DrawRectangle(System.Windows.Media.Brushes.Transparent, null, new Rect(0, 0, 100, 100));
                dc.DrawRoundedRectangle(
                    BrushOf(0xFFE8D9C4), new System.Windows.Media.Pen(BrushOf(0xFFA8865E), 1.5),
                    new Rect(18, 18, 64, 64), 6, 6);
            }
            drawing.Freeze();
            DrawingImage result = new DrawingImage(drawing);
            result.Freeze();
            return result;
        }

        /// <summary>Draw all shapes of a layout onto an open context (rotation about the shape centre).</summary>
        public static void Draw(DrawingContext dc, PosTableLayout aLayout)
        {
            if (dc == null || aLayout == null) { return; }
            foreach (PosLayoutShape shape in aLayout.Shapes)
            {
                Brush fill = BrushOf(shape.Fill);
                // An outline needs both a non-zero colour and a positive width; a width of 0 with
                // any colour gives no stroke.
                System.Windows.Media.Pen stroke = shape.Stroke != 0 && shape.StrokeWidth > 0
                    ? new System.Windows.Media.Pen(BrushOf(shape.Stroke), shape.StrokeWidth) : null;
                Rect bounds = new Rect(shape.Bounds.X, shape.Bounds.Y, shape.Bounds.Width, shape.Bounds.Height);
                bool rotated = shape.Angle != 0;
                if (rotated)
                {
                    // Rotation is about the bounds centre; bounds 10,20,40,60 rotate about
                    // (30,50).
                    dc.PushTransform(new RotateTransform(shape.Angle, bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2));
                }
                switch (shape.Kind)
                {
                    case PosLayoutShapeKind.Ellipse:
                        dc.DrawEllipse(fill, stroke, new Point(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2), bounds.Width / 2, bounds.Height / 2);
                        break;
                    case PosLayoutShapeKind.RoundedRect:
                        dc.DrawRoundedRectangle(fill, stroke, bounds, shape.Radius, shape.Radius);
                        break;
                    case PosLayoutShapeKind.Path:
                        // Fewer than three points draws nothing for the path.
                        if (shape.Points.Count >= 3)
                        {
                            StreamGeometry geometry = new StreamGeometry();
                            using (StreamGeometryContext sgc = geometry.Open())
                            {
                                // The figure is filled only when it is closed and has a fill
                                // brush.
                                sgc.BeginFigure(new Point(shape.Points[0].X, shape.Points[0].Y), shape.Closed && fill != null, shape.Closed);
                                // After the start point, each (control, end) pair adds one
                                // quadratic segment. With 4 points only points 1 and 2 are used,
                                // and the trailing point 3 is dropped; 5 points give the segments
                                // (1,2) and (3,4).
                                for (int i = 1; i + 1 < shape.Points.Count; i += 2)
                                {
                                    sgc.QuadraticBezierTo(
                                        new Point(shape.Points[i].X, shape.Points[i].Y),
                                        new Point(shape.Points[i + 1].X, shape.Points[i + 1].Y),
                                        true, true);
                                }
                            }
                            geometry.Freeze();
                            dc.DrawGeometry(fill, stroke, geometry);
                        }
                        break;
                }
                // Pops the rotation pushed above so it does not carry over to later shapes.
                if (rotated) { dc.Pop(); }
            }
        }

        /// <summary>Decode image bytes to a frozen image source, or <c>null</c> when empty or unreadable.</summary>
        public static ImageSource FromBytes(byte[] aBytes)
        {
            if (aBytes == null || aBytes.Length == 0) { return null; }
            try
            {
                BitmapImage image = new BitmapImage();
                using (MemoryStream ms = new MemoryStream(aBytes))
                {
                    image.BeginInit();
                    // OnLoad reads the whole stream during EndInit, which lets the using block
                    // dispose the stream straight afterwards.
                    image.CacheOption = BitmapCacheOption.OnLoad;
                    image.StreamSource = ms;
                    image.EndInit();
                }
                image.Freeze();
                return image;
            }
            catch { return null; }
        }

        /// <summary>Colour ints are packed ARGB; <c>0</c> means "none".</summary>
        private static Brush BrushOf(uint aArgb)
        {
            // Zero yields a null brush, which the draw calls treat as no fill or stroke, so fully
            // transparent black cannot be requested.
            if (aArgb == 0u) { return null; }
            lock (Brushes)
            {
                if (Brushes.TryGetValue(aArgb, out Brush cached)) { return cached; }
                SolidColorBrush brush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(
                    (byte)(aArgb >> 24), (byte)(aArgb >> 16), (byte)(aArgb >> 8), (byte)aArgb));
                brush.Freeze();
                Brushes[aArgb] = brush;
                return brush;
            }
        }

        /// <summary>The plain square table tile.</summary>
        public static readonly ImageSource PlainTile = CreatePlainTile();
    }
}
