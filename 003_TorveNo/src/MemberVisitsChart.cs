/*
 * Draws a bar chart of per-week visit counts. SetWeeks stores the weeks in the order given, and
 * OnRender scales each bar against the largest count, with gridlines at zero, the middle and the
 * maximum, and date labels thinned so they fit. Mouse movement maps the pointer to a week slot,
 * keeps it in _hover, updates a tooltip placed at the mouse and triggers a redraw, while leaving
 * the control clears the hover. All drawing happens in OnRender, so each state change ends in
 * InvalidateVisual.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Toon staaf-graafiek van een aantal weken naast mekaar.
    /// Hoogte van de staaf = aantal dagen met een bezoek. Hover toont week + dagen via tooltip.
    /// </summary>
    internal sealed class MemberVisitsChart : FrameworkElement
    {
        /// <summary>
        /// The left padding holds the y-axis numbers and the bottom padding holds the date labels.
        /// </summary>
        private const double PadLeft = 24;
        private const double PadRight = 4;
        private const double PadTop = 6;
        private const double PadBottom = 20;

        private List<KeyValuePair<DateTime, int>> _weeks = new List<KeyValuePair<DateTime, int>>();
        /// <summary>
        /// -1 means no week is under the mouse.
        /// </summary>
        private int _hover = -1;
        private readonly ToolTip _tip = new ToolTip { Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse };

        public MemberVisitsChart()
        {
            ToolTip = _tip;
            ToolTipService.SetInitialShowDelay(this, 0);
            ToolTipService.SetShowDuration(this, 60000);
            // WPF may open the tooltip while the mouse is over no bar; it is closed again straight
            // away in that case.
            _tip.Opened += delegate { if (_hover < 0) _tip.IsOpen = false; };
        }

        /// <summary>
        /// Null becomes an empty list; the hover resets because the old index may not exist in the
        /// new list.
        /// </summary>
        public void SetWeeks(List<KeyValuePair<DateTime, int>> aWeeks)
        {
            _weeks = aWeeks ?? new List<KeyValuePair<DateTime, int>>();
            _hover = -1;
            InvalidateVisual();
        }

        private Brush Res(string aKey, Brush aFallback)
        {
            return TryFindResource(aKey) as Brush ?? aFallback;
        }

        /// <summary>Index van de week onder het punt, of -1.</summary>
        private int WeekAt(Point aPoint)
        {
            // Example: a width of 228 leaves an inner width of 200, and 10 weeks give 20-wide
            // slots, so x = 75 gives (75 - 24) / 20 = 2.55, which is index 2. The last check
            // covers x exactly at the right edge, which would give index == count.
            double innerWidth = ActualWidth - PadLeft - PadRight;
            if (_weeks.Count == 0 || innerWidth <= 0) return -1;
            if (aPoint.X < PadLeft || aPoint.X > PadLeft + innerWidth) return -1;
            int index = (int)(((aPoint.X - PadLeft) / (innerWidth / _weeks.Count)));
            return index < 0 || index >= _weeks.Count ? -1 : index;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int index = WeekAt(e.GetPosition(this));
            // The tooltip and redraw change only when the hovered week changes, not on every mouse
            // move.
            if (index != _hover)
            {
                _hover = index;
                if (index >= 0)
                {
                    var week = _weeks[index];
                    _tip.Content = string.Format(ClubUtilities.ResolvePlural(T.Or("lblWeekOfDays", "Week van {0}: {1} dag(en) met een bezoek"), week.Value), week.Key.ToString("dd/MM/yyyy", CultureInfo.CurrentCulture), week.Value);
                    _tip.IsOpen = true;
                }
                else
                {
                    _tip.IsOpen = false;
                }
                InvalidateVisual();
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            _hover = -1;
            _tip.IsOpen = false;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            double width = ActualWidth;
            double height = ActualHeight;
            double innerWidth = width - PadLeft - PadRight;
            double innerHeight = height - PadTop - PadBottom;
            // The chart is drawn only if the plot area is wider and taller than 10.
            if (innerWidth <= 10 || innerHeight <= 10)
            {
                return;
            }

            // The transparent fill makes the whole control hit-testable, so mouse moves over the
            // gaps between bars still arrive.
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, width, height));

            Brush muted = Res("CardGridMuted", Brushes.Gray);
            Pen grid = new Pen(Res("CardGridRowLine", Brushes.LightGray), 1);
            Pen axis = new Pen(Res("CardGridBorder", Brushes.LightGray), 1);
            Brush bar = Res("CardPrimary", new SolidColorBrush(Color.FromRgb(0x15, 0x65, 0xC0)));
            Brush barHover = Res("CardGridLinkHover", bar);
            double dpi = VisualTreeHelper.GetDpi(this).PixelsPerDip;
            var typeface = new Typeface("Segoe UI");

            int max = _weeks.Count == 0 ? 0 : _weeks.Max(w => w.Value);
            // At least 1, so an empty or all-zero chart never divides by zero.
            int scale = Math.Max(1, max);

            // Y-as: 0, midden en maximum
            var steps = scale <= 2 ? new[] { 0, scale } : new[] { 0, (int)Math.Round(scale / 2.0), scale };
            // Scale 5 gives steps 0, 2 and 5, because Math.Round(2.5) rounds to even. Distinct
            // drops any repeated step.
            foreach (int step in steps.Distinct())
            {
                double y = PadTop + innerHeight - ((double)step / scale) * innerHeight;
                // Rounding and adding 0.5 centres each one-pixel line on a pixel so it stays
                // sharp.
                dc.DrawLine(step == 0 ? axis : grid, new Point(PadLeft, Math.Round(y) + 0.5), new Point(PadLeft + innerWidth, Math.Round(y) + 0.5));
                var t = new FormattedText(step.ToString(), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, 10, muted, dpi);
                // Each number sits 6 to the left of the plot, centred on its line.
                dc.DrawText(t, new Point(PadLeft - 6 - t.Width, y - t.Height / 2));
            }

            if (_weeks.Count == 0) return;

            double slot = innerWidth / _weeks.Count;
            // A bar takes 70% of its slot, capped at 28 and never under 1.
            double barWidth = Math.Max(1, Math.Min(28, slot * 0.7));

            // Aantal labels zodat ze passen.
            var measure = new FormattedText("00/00", CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, 10, muted, dpi);
            // Example: a 25-wide "00/00" plus a 10 gap over 12-wide slots is 2.92, which rounds up
            // to 3, so every third week gets a label.
            int labelEvery = Math.Max(1, (int)Math.Ceiling((measure.Width + 10) / slot));

            for (int i = 0; i < _weeks.Count; i++)
            {
                int value = _weeks[i].Value;
                // Despite its name this holds the slot's left edge; x then centres the bar in the
                // slot.
                double center = PadLeft + i * slot;
                double x = center + (slot - barWidth) / 2;
                double h = ((double)value / scale) * innerHeight;

                if (i == _hover)
                {
                    // The hover band is drawn before the bar so the bar stays on top.
                    dc.DrawRectangle(Res("CardGridSelect", Brushes.AliceBlue), null, new Rect(PadLeft + i * slot, PadTop, slot, innerHeight));
                }

                if (h > 0)
                {
                    // Balk met afgeronde bovenkant.
                    double radius = Math.Min(3, Math.Min(barWidth / 2, h));
                    // The radius is capped at 3, at half the bar width and at the bar height so
                    // the corner arcs fit thin or short bars.
                    var geo = new StreamGeometry();
                    using (var gc = geo.Open())
                    {
                        double bottom = PadTop + innerHeight;
                        gc.BeginFigure(new Point(x, bottom), true, true);
                        gc.LineTo(new Point(x, bottom - h + radius), false, false);
                        gc.ArcTo(new Point(x + radius, bottom - h), new Size(radius, radius), 0, false, SweepDirection.Clockwise, false, false);
                        gc.LineTo(new Point(x + barWidth - radius, bottom - h), false, false);
                        gc.ArcTo(new Point(x + barWidth, bottom - h + radius), new Size(radius, radius), 0, false, SweepDirection.Clockwise, false, false);
                        gc.LineTo(new Point(x + barWidth, bottom), false, false);
                    }
                    // Frozen because the geometry is not changed after it is built.
                    geo.Freeze();
                    dc.DrawGeometry(i == _hover ? barHover : bar, null, geo);
                }

                if (i % labelEvery == 0)
                {
                    // InvariantCulture keeps "/" literal; under other cultures the custom format
                    // would swap in the culture's date separator.
                    var label = new FormattedText(_weeks[i].Key.ToString("dd/MM", CultureInfo.InvariantCulture), CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, 10, muted, dpi);
                    dc.DrawText(label, new Point(x + barWidth / 2 - label.Width / 2, PadTop + innerHeight + 4));
                }
            }
        }
    }
}
