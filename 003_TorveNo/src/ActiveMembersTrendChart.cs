/*
 * Draws a line chart of monthly counts from a list of date/count pairs, with an integer Y axis,
 * month labels thinned so they don't overlap, and a tooltip for the point nearest the mouse.
 * SetPoints replaces the data and OnRender repaints it; OnMouseMove and OnMouseLeave update only
 * the hovered index and repaint. The same class renders on screen with theme brushes, or off
 * screen for printing with fixed fallback colours when ForPrint is set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using WpfBrushes = System.Windows.Media.Brushes;

namespace TorveNo
{
	/// <summary>
	/// Line chart of active members per month, WPF-rendered (works in a PNG print export as well).
	/// One OnRender, no visuals, theme-aware colors with fallback defaults, trimmed Y-axis with
	/// nice steps, a hover tooltip, and a flat placeholder when there is no data.
	/// </summary>
	internal sealed class ActiveMembersTrendChart : FrameworkElement
	{
		/// <summary>
		/// When true, theme resources are not looked up and mouse hover is ignored, so the output
		/// depends only on the points.
		/// </summary>
		public bool ForPrint { get; set; }

		/// <summary>
		/// The plot area is the control size minus these paddings. The left side leaves room for Y
		/// labels and the bottom for month labels.
		/// </summary>
		private const double PadLeft = 52, PadRight = 16, PadTop = 22, PadBottom = 28;

		private List<KeyValuePair<DateTime, int>> _points = new List<KeyValuePair<DateTime, int>>();
		/// <summary>
		/// Returns the live list, not a copy, so another chart can be fed the same data.
		/// </summary>
		public List<KeyValuePair<DateTime, int>> Points { get { return _points; } }

		/// <summary>
		/// Index into _points of the highlighted point, or -1 when nothing is hovered.
		/// </summary>
		private int _hover = -1;

		public void SetPoints(List<KeyValuePair<DateTime, int>> aPoints)
		{
			// A null argument becomes an empty list, which renders the "no data" placeholder. The
			// hover is cleared because the old index may be past the end of the new list.
			_points = aPoints ?? new List<KeyValuePair<DateTime, int>>();
			_hover = -1;
			InvalidateVisual();
		}

		private Brush Res(string aKey, Brush aFallback)
		{
			// Takes a theme brush by key, or the fallback when printing or when the key is missing
			// or not a Brush.
			Brush lBrush = ForPrint ? aFallback : (TryFindResource(aKey) as Brush);
			return lBrush ?? aFallback;
		}

		private double X(int i, double aPlotW)
		{
			// Spreads points evenly over the plot width. For example, with 13 points and a plot
			// width of 600, point 3 sits at 52 + 3*600/12 = 202. A single point is centred.
			if (_points.Count > 1) return PadLeft + i * aPlotW / (_points.Count - 1);
			return PadLeft + aPlotW / 2;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (ForPrint || _points.Count == 0) return;

			double lPlotW = ActualWidth - PadLeft - PadRight;
			double lX = e.GetPosition(this).X;

			int lHover = -1;
			double lBest = double.MaxValue;
			// Picks the point nearest to the mouse by horizontal distance only; the vertical mouse
			// position plays no part.
			for (int i = 0; i < _points.Count; i++)
			{
				double lDist = Math.Abs(X(i, lPlotW) - lX);
				if (lDist < lBest) { lBest = lDist; lHover = i; }
			}

			// Repaints only when the hovered index changes, not on every mouse move.
			if (lHover != _hover) { _hover = lHover; InvalidateVisual(); }
		}

		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);
			if (_hover >= 0) { _hover = -1; InvalidateVisual(); }
		}

		protected override void OnRender(DrawingContext dc)
		{
			double lW = ActualWidth;
			double lH = ActualHeight;
			double lPlotW = lW - PadLeft - PadRight;
			double lPlotH = lH - PadTop - PadBottom;

			// Painting the whole area, even in Transparent, makes the element hit-testable
			// everywhere, so mouse moves over empty space still reach OnMouseMove.
			dc.DrawRectangle(WpfBrushes.Transparent, null, new Rect(0, 0, Math.Max(0, lW), Math.Max(0, lH)));

			// Below about 10 pixels of plot space, nothing but the transparent background is
			// drawn.
			if (lPlotW <= 10 || lPlotH <= 10) return;

			Brush lMuted = Res("Text3", WpfBrushes.DimGray);
			Brush lText = Res("Text", WpfBrushes.Black);
			Brush lAccent = Res("Accent", new SolidColorBrush(Color.FromRgb(0x00, 0x78, 0xD4)));
			var lGridPen = new Pen(Res("GridLine", WpfBrushes.LightGray), 1) { DashStyle = DashStyles.Dot };
			var lAxisPen = new Pen(Res("Border", WpfBrushes.Gray), 1);

			double lDpi = System.Windows.Media.VisualTreeHelper.GetDpi(this).PixelsPerDip;
			var lFace = new Typeface("Segoe UI");
			FormattedText lText11(string s, Brush b, double size = 11) =>
				new FormattedText(s, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, lFace, size, b, lDpi);

			if (_points.Count == 0)
			{
				FormattedText lNone = lText11(T.Or("lblnodata", "Geen gegevens"), lMuted, 13);
				dc.DrawText(lNone, new Point((lW - lNone.Width) / 2, 6));
				dc.DrawLine(lAxisPen, new Point(PadLeft, PadTop + lPlotH + 0.5), new Point(PadLeft + lPlotW, PadTop + lPlotH + 0.5));
				return;
			}

			// trimmed Y-axis range with "nice" step (1-2-2.5-5 series)
			int lMinV = _points.Min(p => p.Value), lMaxV = _points.Max(p => p.Value);
			// Worked example: counts from 40 to 87 give range 47, raw 9.4, magnitude 1 and step
			// 10, so the axis runs from 40 to 90. A range of 0 is treated as 1.
			double lRange = Math.Max(1, lMaxV - lMinV);
			double lRaw = lRange / 5.0;
			double lMag = Math.Pow(10, Math.Floor(Math.Log10(lRaw)));
			double lStep = new double[] { 1, 2, 2.5, 5, 10 }.Select(f => f * lMag).First(s => s >= lRaw);
			// Counts are integers, so the step is rounded to a whole number of at least 1. For
			// equal values of 5, the step 0.2 becomes 1, and the next check raises the top from 5
			// to 6.
			lStep = Math.Max(1, Math.Round(lStep));
			double lLow = Math.Floor(lMinV / lStep) * lStep;
			double lHigh = Math.Ceiling(lMaxV / lStep) * lStep;
			// Ensures lHigh is above lLow, so the division in lYOf never has a zero denominator.
			if (lHigh <= lLow) lHigh = lLow + lStep;

			// Maps a value onto the plot: lLow lands on the bottom edge, lHigh on the top edge,
			// with Y growing downward.
			double lYOf(double aVal) => PadTop + lPlotH - ((aVal - lLow) / (lHigh - lLow) * lPlotH);

			// horizontal gridlines + Y labels
			for (double lG = lLow; lG <= lHigh + 0.001; lG += lStep)
			{
				double lGy = Math.Round(lYOf(lG)) + 0.5;
				dc.DrawLine(lG == lLow ? lAxisPen : lGridPen, new Point(PadLeft, lGy), new Point(PadLeft + lPlotW, lGy));
				FormattedText lLab = lText11(lG.ToString("N0", CultureInfo.CurrentCulture), lMuted);
				dc.DrawText(lLab, new Point(PadLeft - 6 - lLab.Width, lGy - lLab.Height / 2));
			}

			// X labels (month) - show as many as fit without overlapping
			FormattedText lSample = lText11("MMM 00", lMuted);
			double lSlotW = _points.Count <= 1 ? lPlotW : lPlotW / (_points.Count - 1);
			// Shows one label in every lEvery points. If the sample label is 40 wide and points
			// are 30 apart, ceil(50/30) = 2 gives every second month.
			int lEvery = Math.Max(1, (int)Math.Ceiling((lSample.Width + 10) / Math.Max(1, lSlotW)));

			for (int i = 0; i < _points.Count; i++)
			{
				if (i % lEvery != 0) continue;
				FormattedText lLab = lText11(_points[i].Key.ToString("MMM yy", CultureInfo.CurrentCulture), lMuted);
				dc.DrawText(lLab, new Point(X(i, lPlotW) - lLab.Width / 2, PadTop + lPlotH + 6));
			}

			// the line
			var lLinePen = new Pen(lAccent, 3) { LineJoin = PenLineJoin.Round, StartLineCap = PenLineCap.Round, EndLineCap = PenLineCap.Round };
			StreamGeometry lGeom = new StreamGeometry();
			using (StreamGeometryContext lSgc = lGeom.Open())
			{
				// The figure is neither filled nor closed, so only the polyline stroke is drawn.
				lSgc.BeginFigure(new Point(X(0, lPlotW), lYOf(_points[0].Value)), false, false);
				for (int i = 1; i < _points.Count; i++)
					lSgc.LineTo(new Point(X(i, lPlotW), lYOf(_points[i].Value)), true, true);
			}
			lGeom.Freeze();
			dc.DrawGeometry(null, lLinePen, lGeom);

			// dots - all of them up to 36 months, otherwise only the hovered one
			bool lDots = _points.Count <= 36;
			for (int i = 0; i < _points.Count; i++)
			{
				if (!lDots && i != _hover) continue;
				dc.DrawEllipse(lAccent, null, new Point(X(i, lPlotW), lYOf(_points[i].Value)), i == _hover ? 5 : 3, i == _hover ? 5 : 3);
			}

			// tooltip for the hovered point
			if (_hover >= 0 && _hover < _points.Count)
			{
				KeyValuePair<DateTime, int> lPt = _points[_hover];
				FormattedText lTip = lText11(lPt.Key.ToString("MMM yy", CultureInfo.CurrentCulture) + ": " + lPt.Value.ToString("N0", CultureInfo.CurrentCulture), lText, 12);
				double lTx = X(_hover, lPlotW);
				double lTy = lYOf(lPt.Value);

				// The box is centred over the point, then kept inside the plot's left and right
				// edges.
				double lBoxX = Math.Min(Math.Max(PadLeft, lTx - lTip.Width / 2 - 6), PadLeft + lPlotW - lTip.Width - 12);
				// The box sits above the point by its own height plus 16, but is never moved above
				// the control's top edge.
				double lBoxY = Math.Max(0, lTy - lTip.Height - PadRight);
				dc.DrawRoundedRectangle(Res("Card", WpfBrushes.White), new Pen(Res("Border", WpfBrushes.Gray), 1),
				                        new Rect(lBoxX, lBoxY, lTip.Width + 12, lTip.Height + 6), 4, 4);
				dc.DrawText(lTip, new Point(lBoxX + 6, lBoxY + 3));
			}
		}
	}
}
