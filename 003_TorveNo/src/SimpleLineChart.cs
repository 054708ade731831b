using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace TorveNo
{
    /// <summary>
    /// Hand-drawn line chart (no extra library): a faint 3-4 line grid, a softly
    /// curved brand-coloured line, its value floating at the rightmost point, and an X tick for
    /// roughly every two weeks. Colours come from theme resources (CardGridText / CardGridMuted /
    /// CardGridRowLine) at render time so it follows dark mode too.
    /// </summary>
    public class SimpleLineChart : FrameworkElement
    {
        // ---- data ----
        public static readonly DependencyProperty LineBrushProperty =
            DependencyProperty.Register(nameof(LineBrush), typeof(Brush), typeof(SimpleLineChart),
                new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(99, 102, 241)), FrameworkPropertyMetadataOptions.AffectsRender));

        public Brush LineBrush
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }

        /// <summary>
        /// When true the axis starts at zero (e.g. revenue); when false it auto-ranges around the
        /// data so small changes (e.g. add-ons per head) aren't flattened against the bottom.
        /// </summary>
        public static readonly DependencyProperty ZeroBasedProperty =
            DependencyProperty.Register(nameof(ZeroBased), typeof(bool), typeof(SimpleLineChart),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

        public bool ZeroBased
        {
            get { return (bool)GetValue(ZeroBasedProperty); }
            set { SetValue(ZeroBasedProperty, value); }
        }

        private List<string> _labels = new List<string>();
        private List<string> _tips = new List<string>();      // tooltip headers (full date per point)
        private List<double> _values = new List<double>();
        private Func<double, string> _format = v => v.ToString("0", CultureInfo.CurrentCulture);
        private int _hover = -1;                               // highlighted point index (-1 = none)

        public void SetData(IList<string> aLabels, IList<double> aValues, Func<double, string> aFormat = null, IList<string> aTips = null)
        {
            _labels = aLabels != null ? aLabels.ToList() : new List<string>();
            _values = aValues != null ? aValues.ToList() : new List<double>();
            _tips = aTips != null ? aTips.ToList() : new List<string>();
            // A null format keeps the previous formatter instead of resetting it.
            if (aFormat != null) _format = aFormat;
            // New data may be shorter, so an old hover index is cleared.
            _hover = -1;
            InvalidateVisual();
        }

        protected override Size MeasureOverride(Size aAvailable)
        {
            // Flex to whatever the panel gives; guard against the infinite width an ItemsControl
            // grants an unconstrained child (that surfaces as NaNs inside the tick/grid layout maths).
            return new Size(double.IsInfinity(aAvailable.Width) ? 400 : aAvailable.Width,
                            double.IsInfinity(aAvailable.Height) ? 220 : aAvailable.Height);
        }

        // ---- geometry ----
        private const double Left = 56, Right = 18, Top = 38, Bottom = 24;

        /// <summary>
        /// The 10-pixel floor keeps the plot size positive when the control is smaller than its
        /// margins.
        /// </summary>
        private Rect Plot => new Rect(Left, Top, Math.Max(10, ActualWidth - Left - Right), Math.Max(10, ActualHeight - Top - Bottom));

        /// <summary>Y-axis range and tick count for the current data and mode. Zero-based mode uses
        /// four intervals; auto-ranged mode uses three (the chart stretches to the minimum).
        /// Everything snaps to a tidy 1/2/2.5/5 × 10ⁿ step so labels never repeat and stay legible.</summary>
        private (double Min, double Max, int Ticks) Axis()
        {
            var vMax = _values.Count > 0 ? _values.Max() : 0d;
            var vMin = _values.Count > 0 ? _values.Min() : 0d;
            // A flat series has no span to auto-range over, so it falls back to the zero-based
            // layout even when ZeroBased is false.
            bool autoRange = !ZeroBased && vMax > vMin;
            int ticks = autoRange ? 3 : 4;
            double extent = autoRange ? (vMax - vMin) : Math.Max(0d, vMax);
            // When extent is zero (empty data, a flat series, or all values at or below zero in
            // zero-based mode) a 0.25 step avoids Log10(0).
            double step = extent > 0 ? extent / ticks : 0.25;
            // Round the step up to a tidy multiple, then test a few until all labels are distinct.
            double m = Math.Pow(10, Math.Floor(Math.Log10(step)));
            double[] mults = { 1, 2, 2.5, 5 };
            int i = 0;
            while (i < mults.Length && step > mults[i] * m) i++;
            // Forty tries walk through ten decades of tidy steps; if none qualifies, the axis
            // falls back to 0..max (or 0..4) with four ticks.
            for (int guard = 0; guard < 40; guard++)
            {
                // After the 5 × 10ⁿ multiple, wrap to 1 × 10ⁿ⁺¹.
                if (i == mults.Length) { i = 0; m *= 10; }
                double s = mults[i] * m;
                // Example: vMin 13, vMax 47, step 34/3 ≈ 11.3 rounds to 20; lo = 0 and hi = 60
                // covers 47.
                double lo = autoRange ? Math.Floor(vMin / s) * s : 0d;
                // An all-positive series never gets a negative bottom tick, even when flooring to
                // the step would allow it.
                if (autoRange && vMin >= 0 && lo < 0) lo = 0;
                double hi = lo + s * ticks;
                // Accept a step only if the top reaches the data maximum and all ticks+1 labels
                // format differently, so a coarse format such as "0" pushes the step up until,
                // e.g., values 0..1 get ticks 0, 1, 2, 3, 4 instead of repeated zeros.
                if (hi >= vMax && Enumerable.Range(0, ticks + 1).Select(g => _format(lo + s * g)).Distinct().Count() == ticks + 1)
                    return (lo, hi, ticks);
                i++;
            }
            return (0, vMax > 0 ? vMax : 4, 4);
        }

        private Point PointAt(int i, (double Min, double Max, int Ticks) a)
        {
            var plot = Plot;
            // A single point sits in the middle of the plot rather than on the left edge.
            double x = _values.Count <= 1 ? plot.Left + plot.Width / 2 : plot.Left + plot.Width * i / (_values.Count - 1);
            // Zero-based mode clamps negatives to the baseline, matching an axis that starts at 0.
            double v = ZeroBased ? Math.Max(0, _values[i]) : _values[i];
            // The 1e-9 floor keeps a zero-height range from dividing by zero.
            double y = plot.Bottom - plot.Height * (v - a.Min) / Math.Max(1e-9, a.Max - a.Min);
            return new Point(x, y);
        }

        private Brush Res(string aKey, Brush aFallback) => TryFindResource(aKey) as Brush ?? aFallback;

        private FormattedText Text(string s, double aSize, Brush aBrush, bool aBold = false) =>
            new FormattedText(s ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(new FontFamily("Segoe UI"), FontStyles.Normal, aBold ? FontWeights.SemiBold : FontWeights.Normal, FontStretches.Normal),
                aSize, aBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);

        // ---- render ----
        protected override void OnRender(DrawingContext dc)
        {
            // A transparent fill makes the whole area hit-testable, so mouse moves register
            // between the lines.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, ActualWidth, ActualHeight));
            var plot = Plot;
            var muted = Res("CardGridMuted", Brushes.Gray);
            var lineGray = Res("CardGridRowLine", Brushes.Gainsboro);
            var pillText = Res("CardGridText", Brushes.Black);   // the value pill's text (good in dark mode too)
            var a = Axis();

            // Horizontal grid + value labels on the left (lines snapped to pixel for a crisp look).
            var gridPen = new Pen(lineGray, 1);
            for (int i = 0; i <= a.Ticks; i++)
            {
                double y = Math.Round(plot.Bottom - plot.Height * i / a.Ticks) + 0.5;
                dc.DrawLine(gridPen, new Point(plot.Left, y), new Point(plot.Right, y));
                var lbl = Text(_format(a.Min + (a.Max - a.Min) * i / a.Ticks), 11, muted);
                dc.DrawText(lbl, new Point(plot.Left - 8 - lbl.Width, y - lbl.Height / 2));
            }

            // Everything below indexes pts[0] and the last value, so an empty series stops after
            // the grid.
            if (_values.Count == 0) return;

            // X tick labels: thin to ~one every two weeks (~ every other point for week series),
            // more when the plot is too narrow for them.
            int stride = Math.Max(_values.Count > 8 ? 2 : 1, (int)Math.Ceiling(_values.Count * Left / Math.Max(1, plot.Width)));
            // Labels beyond the value count are ignored; missing labels simply leave a gap.
            for (int i = 0; i < _labels.Count && i < _values.Count; i += stride)
            {
                var t = Text(_labels[i], 11, muted);
                double x = PointAt(i, a).X - t.Width / 2;
                // Clamped so the first and last labels are not cut off at the control edges.
                x = Math.Max(0, Math.Min(ActualWidth - t.Width, x));          // keep the tick on-canvas
                dc.DrawText(t, new Point(x, plot.Bottom + 6));
            }

            // Curve path.
            var pts = Enumerable.Range(0, _values.Count).Select(i => PointAt(i, a)).ToList();
            StreamGeometry geo = new StreamGeometry();
            using (var ctx = geo.Open())
            {
                ctx.BeginFigure(pts[0], false, false);
                AddCurve(ctx, pts);
            }
            geo.Freeze();
            dc.DrawGeometry(null, new Pen(LineBrush, 2) { LineJoin = PenLineJoin.Round, StartLineCap = PenLineCap.Round, EndLineCap = PenLineCap.Round }, geo);

            // Endpoint dot (brand fill, page-coloured ring) + floating value at the rightmost point.
            var dot = Res("CardGridRow", Brushes.White);
            var last = pts[pts.Count - 1];
            dc.DrawEllipse(LineBrush, new Pen(dot, 1.5), last, 4, 4);
            var valTxt = Text(_format(_values[_values.Count - 1]), 12, pillText, true);
            // Centred above the end point but pushed left to stay inside the control, and never
            // left of the plot.
            double vx = Math.Min(last.X - valTxt.Width / 2, ActualWidth - valTxt.Width);
            double vy = Math.Max(0, last.Y - valTxt.Height - 6);
            dc.DrawText(valTxt,  new Point(Math.Max(plot.Left, vx), vy));
            // Hover crosshair + tooltip for the pointed-at week.
            if (_hover >= 0 && _hover < pts.Count)
            {
                var hp = pts[_hover];
                var cross = new Pen(muted, 1) { DashStyle = new DashStyle(new[] { 3d, 3d }, 0) };
                double hx = Math.Round(hp.X) + 0.5;
                dc.DrawLine(cross, new Point(hx, plot.Top), new Point(hx, plot.Bottom));
                dc.DrawEllipse(LineBrush, new Pen(dot, 1.5), hp, 4, 4);                    // re-emphasise the hovered point
                // The header prefers the full tip text, then the short label, else shows the value
                // alone.
                var head = _hover < _tips.Count ? _tips[_hover] : (_hover < _labels.Count ? _labels[_hover] : null);
                var date = Text(string.IsNullOrEmpty(head) ? string.Empty : head + " \u00b7 ", 12, dot);
                var val = Text(_format(_values[_hover]), 12, dot, true);
                // The trailing-whitespace width keeps the space after the separator, so the value
                // does not collide with it.
                double dw = date.WidthIncludingTrailingWhitespace, tw = dw + val.Width + 20;   // pill padding both sides
                double th = Math.Max(date.Height, val.Height) + 10;
                double tx = Math.Max(0, Math.Min(ActualWidth - tw, hp.X - tw / 2)), ty = Math.Max(0, hp.Y - th - 10);
                // The pill uses the text brush as its fill and the ring brush for its text, so it
                // contrasts in both themes.
                dc.DrawRoundedRectangle(pillText, null, new Rect(tx, ty, tw, th), 5, 5);   // tooltip pill (dark in light mode)
                dc.DrawText(date, new Point(tx + 10, ty + 5));
                dc.DrawText(val, new Point(tx + 10 + dw, ty + 5));
            }
        }

        /// <summary>Catmull-Rom → cubic Bezier through the points, y clamped to the neighbours'
        /// range so the curve never overshoots outside the plot (closed values, no dips below 0).</summary>
        private static void AddCurve(StreamGeometryContext c, List<Point> p)
        {
            for (int i = 0; i < p.Count - 1; i++)
            {
                // The end segments reuse their own endpoint as the missing neighbour.
                var p0 = p[Math.Max(0, i - 1)];
                var p1 = p[i];
                var p2 = p[i + 1];
                var p3 = p[Math.Min(p.Count - 1, i + 2)];
                // Clamping control-point Y between the segment's endpoints keeps each segment
                // monotonic, so the curve never bulges past its data.
                double lo = Math.Min(p1.Y, p2.Y), hi = Math.Max(p1.Y, p2.Y);
                // One sixth of the neighbour difference is the standard Catmull-Rom to Bezier
                // tangent conversion.
                var c1 = new Point(p1.X + (p2.X - p0.X) / 6, Math.Max(lo, Math.Min(hi, p1.Y + (p2.Y - p0.Y) / 6)));
                var c2 = new Point(p2.X - (p3.X - p1.X) / 6, Math.Max(lo, Math.Min(hi, p2.Y - (p3.Y - p1.Y) / 6)));
                c.BezierTo(c1, c2, p2, true, true);
            }
        }

        /// <summary>Highlighted point (-1 = none); set on mouse-move, cleared on mouse-leave.</summary>
        public int HoverIndex
        {
            get { return _hover; }
            // Out-of-range values are clamped to a valid index or -1, and the chart only redraws
            // when the index really changes.
            set { int h = _values.Count == 0 ? -1 : Math.Max(-1, Math.Min(_values.Count - 1, value)); if (h != _hover) { _hover = h; InvalidateVisual(); } }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_values.Count == 0) return;
            var plot = Plot;
            double x = e.GetPosition(this).X;
            // Maps X to the nearest point by the same spacing PointAt uses; the cursor in the
            // margins is clamped to the first or last week.
            int i = _values.Count == 1 ? 0 : (int)Math.Round((x - plot.Left) / plot.Width * (_values.Count - 1));
            HoverIndex = Math.Max(0, Math.Min(_values.Count - 1, i));              // snap to the nearest week
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            HoverIndex = -1;
        }
    }
}
