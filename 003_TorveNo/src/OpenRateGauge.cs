using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace TorveNo
{
    /// <summary>
    /// A half-circle gauge of a mail campaign's open rate, with the percentage in its middle;
    /// empty (a dash) when Percent is null.
    /// </summary>
    public class OpenRateGauge : FrameworkElement
    {
        private double? _percent;

        public OpenRateGauge()
        {
            Width = 140;
            Height = 80;
        }

        public double? Percent
        {
            get { return _percent; }
            set { _percent = value; InvalidateVisual(); }
        }

        protected override void OnRender(DrawingContext dc)
        {
            double lRadius = Math.Min(ActualWidth / 2, ActualHeight) - 8;
            if (lRadius <= 0) return;
            Point lCentre = new Point(ActualWidth / 2, ActualHeight - 4);
            Brush lTrack = (TryFindResource("Surface") as Brush) ?? Brushes.LightGray;
            Brush lFill = (TryFindResource("Accent") as Brush) ?? Brushes.SteelBlue;
            Brush lText = (TryFindResource("Text") as Brush) ?? Brushes.Black;

            dc.DrawGeometry(null, new Pen(lTrack, 10), Arc(lCentre, lRadius, 1.0));
            double lShare = Math.Max(0, Math.Min(100, _percent ?? 0)) / 100.0;
            if (_percent.HasValue && lShare > 0)
                dc.DrawGeometry(null, new Pen(lFill, 10), Arc(lCentre, lRadius, lShare));

            string lCaption = _percent.HasValue ? Math.Round(_percent.Value, 1).ToString("0.#", CultureInfo.CurrentCulture) + " %" : "—";
            FormattedText lFormatted = new FormattedText(lCaption, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 18, lText, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            dc.DrawText(lFormatted, new Point(lCentre.X - lFormatted.Width / 2, lCentre.Y - lFormatted.Height));
        }

        // The arc from the left end of the half circle over aShare of it.
        private static Geometry Arc(Point aCentre, double aRadius, double aShare)
        {
            double lAngle = Math.PI * (1 - aShare);
            Point lStart = new Point(aCentre.X - aRadius, aCentre.Y);
            Point lEnd = new Point(aCentre.X + aRadius * Math.Cos(lAngle), aCentre.Y - aRadius * Math.Sin(lAngle));
            StreamGeometry lGeometry = new StreamGeometry();
            using (StreamGeometryContext c = lGeometry.Open())
            {
                c.BeginFigure(lStart, false, false);
                c.ArcTo(lEnd, new Size(aRadius, aRadius), 0, false, SweepDirection.Clockwise, true, false);
            }
            return lGeometry;
        }
    }
}
