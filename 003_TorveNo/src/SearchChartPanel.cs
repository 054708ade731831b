using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace TorveNo
{
    /// <summary>One series of bars: its name, values per label and brush (a resource key, else the fallback).</summary>
    public class SearchChartSeries
    {
        public string Name { get; set; }
        public int[] Values { get; set; } = new int[0];
        public string BrushKey { get; set; } = "Accent";
        public Brush Fallback { get; set; } = new SolidColorBrush(Color.FromRgb(33, 99, 186));
    }

    /// <summary>
    /// The chart beside a search result: a row of mode buttons (day, week, ...) with a toggle that
    /// shows or hides the chart, and the bar chart under it.
    /// </summary>
    public class SearchChartPanel : StackPanel
    {
        private readonly StackPanel _modes = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 6) };
        private readonly ToggleButton _show = new ToggleButton { Content = "▾", Width = 28, Margin = new Thickness(0, 0, 8, 0), IsChecked = true };
        private int _mode;

        public SearchChartPanel()
        {
            Chart = new SearchBarChart { Height = 180, MinWidth = 280 };
            _show.Checked += (s, e) => Apply();
            _show.Unchecked += (s, e) => Apply();
            _modes.Children.Add(_show);
            Children.Add(_modes);
            Children.Add(Chart);
        }

        public SearchBarChart Chart { get; }

        /// <summary>The chosen mode: the index of its button.</summary>
        public int Mode => _mode;

        /// <summary>Raised when another mode is chosen, or the chart is shown again.</summary>
        public event Action ModeChanged;

        /// <summary>Whether only the mode row shows.</summary>
        public bool Collapsed
        {
            get { return _show.IsChecked != true; }
            set { _show.IsChecked = !value; }
        }

        /// <summary>The mode buttons, in order; the first is chosen.</summary>
        public void SetModes(IEnumerable<string> aModes)
        {
            _modes.Children.Clear();
            string lGroup = "chart" + GetHashCode().ToString(CultureInfo.InvariantCulture);
            int lIndex = 0;
            foreach (string lText in aModes)
            {
                int lMode = lIndex++;
                RadioButton lButton = new RadioButton { Content = lText, GroupName = lGroup, Margin = new Thickness(0, 0, 10, 0), IsChecked = lMode == 0 };
                lButton.Checked += (s, e) => { _mode = lMode; ModeChanged?.Invoke(); };
                _modes.Children.Add(lButton);
            }
            _mode = 0;
            _modes.Children.Add(_show);
        }

        private void Apply()
        {
            Chart.Visibility = Collapsed ? Visibility.Collapsed : Visibility.Visible;
            _show.Content = Collapsed ? "▸" : "▾";
            if (!Collapsed) ModeChanged?.Invoke();
        }
    }

    /// <summary>
    /// A bar chart of one or more series over labels. With separate scales each series is drawn
    /// against its own maximum (for example an amount beside a count); else all share one.
    /// </summary>
    public class SearchBarChart : FrameworkElement
    {
        private List<string> _labels = new List<string>();
        private SearchChartSeries[] _series = new SearchChartSeries[0];
        private bool _separateScales;

        public void SetData(List<string> aLabels, SearchChartSeries[] aSeries, bool aSeparateScales)
        {
            _labels = aLabels ?? new List<string>();
            _series = aSeries ?? new SearchChartSeries[0];
            _separateScales = aSeparateScales;
            InvalidateVisual();
        }

        protected override void OnRender(DrawingContext dc)
        {
            double lWidth = ActualWidth, lHeight = ActualHeight;
            dc.DrawRectangle(Brushes.Transparent, null, new Rect(0, 0, lWidth, lHeight));
            if (_labels.Count == 0 || _series.Length == 0 || lWidth <= 0 || lHeight <= 40) return;

            Brush lText = (TryFindResource("Text2") as Brush) ?? Brushes.Gray;
            double lLegend = 18, lAxis = 18;
            double lTop = lLegend, lBottom = lHeight - lAxis;
            double lSlot = lWidth / _labels.Count;
            double lBar = Math.Max(1, (lSlot - 4) / _series.Length);
            int lShared = Math.Max(1, _series.Max(s => s.Values.DefaultIfEmpty(0).Max()));

            double lX = 0;
            for (int s = 0; s < _series.Length; s++)
            {
                SearchChartSeries lSeries = _series[s];
                Brush lBrush = (TryFindResource(lSeries.BrushKey ?? string.Empty) as Brush) ?? lSeries.Fallback ?? Brushes.SteelBlue;
                int lMax = _separateScales ? Math.Max(1, lSeries.Values.DefaultIfEmpty(0).Max()) : lShared;
                for (int i = 0; i < _labels.Count && i < lSeries.Values.Length; i++)
                {
                    double lH = (lBottom - lTop) * Math.Max(0, lSeries.Values[i]) / lMax;
                    dc.DrawRectangle(lBrush, null, new Rect(i * lSlot + 2 + s * lBar, lBottom - lH, lBar, lH));
                }
                FormattedText lName = Text((lSeries.Name ?? string.Empty) + "  ", lBrush);
                dc.DrawRectangle(lBrush, null, new Rect(lX, 4, 10, 10));
                dc.DrawText(lName, new Point(lX + 14, 1));
                lX += 14 + lName.Width;
            }

            // Labels are thinned out so they don't overlap.
            double lLabelWidth = _labels.Max(l => Text(l, lText).Width) + 6;
            int lEvery = Math.Max(1, (int)Math.Ceiling(lLabelWidth / lSlot));
            for (int i = 0; i < _labels.Count; i += lEvery)
                dc.DrawText(Text(_labels[i], lText), new Point(i * lSlot + 2, lBottom + 2));
        }

        private FormattedText Text(string aText, Brush aBrush)
        {
            return new FormattedText(aText ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Segoe UI"), 11, aBrush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
        }
    }
}
