using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TorveNo;

/// <summary>
/// One row of record-tab labels that lets go of what does not fit, from the
/// right. The tabs keep their width; the selected tab is always shown.
///
/// The panel measures its children itself and reports how many tabs were
/// left out (<see cref="HiddenCount"/>, <see cref="HiddenItems"/>), raising
/// <see cref="HiddenChanged"/> when that set changes.
/// </summary>
public class OverflowTabPanel : Panel
{
    public static readonly DependencyProperty HiddenCountProperty =
        DependencyProperty.Register(
            nameof(HiddenCount), typeof(int), typeof(OverflowTabPanel), new PropertyMetadata(0));

    public int HiddenCount
    {
        get => (int)GetValue(HiddenCountProperty);
        private set => SetValue(HiddenCountProperty, value);
    }

    /// <summary>The tabs left out by the last measure.</summary>
    public IReadOnlyList<object> HiddenItems => _hiddenItems;
    public event Action HiddenChanged;

    private readonly List<object> _hiddenItems = new List<object>();
    private bool[] _shown = Array.Empty<bool>();

    public OverflowTabPanel()
    {
        ClipToBounds = true;
    }

    /// <summary>Whether the child's tab is the selected one.</summary>
    private static bool IsSelected(UIElement aChild)
        => ((aChild as FrameworkElement)?.DataContext as RecordTabItem)?.IsSelected == true;

    protected override Size MeasureOverride(Size aAvailable)
    {
        int count = InternalChildren.Count;
        double[] widths = new double[count];
        double height = 0;
        for (int i = 0; i < count; i++)
        {
            UIElement child = InternalChildren[i];
            // Children are measured at infinite width, so each tab reports its full width and is
            // never squeezed.
            child.Measure(new Size(double.PositiveInfinity, aAvailable.Height));
            widths[i] = child.DesiredSize.Width;
            height = Math.Max(height, child.DesiredSize.Height);
        }

        bool[] shown = new bool[count];
        double limit = double.IsInfinity(aAvailable.Width) ? double.MaxValue : aAvailable.Width;
        double width = 0;
        int selected = -1;
        for (int i = 0; i < count; i++) { if (IsSelected(InternalChildren[i])) { selected = i; break; } }
        // Tabs are shown from the left until the next one would go past the limit. Widths 50, 60
        // and 70 with a limit of 120 show the first two, with 110 used.
        for (int i = 0; i < count && width + widths[i] <= limit; width += widths[i], i++) { shown[i] = true; }
        // The selected tab is always shown: the shown tabs before it are let
        // go, nearest first, until it fits.
        if (selected >= 0 && !shown[selected])
        {
            width += widths[selected];
            shown[selected] = true;
            // In that example, with the third tab selected the width becomes 180. Tab 1 is then
            // let go, leaving 120, which fits, so tabs 0 and 2 show.
            for (int i = selected - 1; i >= 0 && width > limit; i--)
            {
                if (shown[i]) { shown[i] = false; width -= widths[i]; }
            }
        }
        // Nothing fits at all — a single over-wide tab still shows, cut off by the
        // panel, or the row would read as broken.
        if (count > 0 && width == 0) { shown[Math.Max(0, selected)] = true; }

        List<object> hidden = new List<object>();
        double desired = 0;
        for (int i = 0; i < count; i++)
        {
            if (shown[i]) { desired += widths[i]; }
            else { hidden.Add((InternalChildren[i] as FrameworkElement)?.DataContext); }
        }
        // The hidden items are compared by reference and in order, so the event fires only when
        // the set really changes. An identical result on a re-measure stays silent.
        bool same = hidden.Count == _hiddenItems.Count;
        for (int i = 0; same && i < hidden.Count; i++) { same = hidden[i] == _hiddenItems[i]; }
        _shown = shown;
        if (!same)
        {
            _hiddenItems.Clear();
            _hiddenItems.AddRange(hidden);
            HiddenCount = hidden.Count;
            // The event is raised later through the dispatcher, so handlers that change layout do
            // not run in the middle of the measure pass.
            Dispatcher.BeginInvoke(new Action(() => HiddenChanged?.Invoke()));
        }
        // With infinite width available, the panel asks for the sum of the shown tabs; otherwise
        // it never asks for more than it was given.
        return new Size(Math.Min(desired, double.IsInfinity(aAvailable.Width) ? desired : aAvailable.Width), height);
    }

    protected override Size ArrangeOverride(Size aFinal)
    {
        double x = 0;
        for (int i = 0; i < InternalChildren.Count; i++)
        {
            UIElement child = InternalChildren[i];
            // The length check covers an arrange with more children than the last measure knew
            // about; those extra children are treated as hidden.
            if (i < _shown.Length && _shown[i])
            {
                // Never past the far edge: a tab wider than what is left is cut,
                // not overlapping its neighbour.
                double width = Math.Min(child.DesiredSize.Width, Math.Max(0, aFinal.Width - x));
                child.Arrange(new Rect(x, 0, width, aFinal.Height));
                x += width;
            }
            // A hidden tab is arranged far outside the panel, where it can
            // never take a click.
            else child.Arrange(new Rect(aFinal.Width + 10000, 0, child.DesiredSize.Width, aFinal.Height));
        }
        return aFinal;
    }

    // Clips at the panel's left and right edges only; vertically a tab may
    // reach up to 20px above and below the row.
    protected override Geometry GetLayoutClip(Size aLayoutSlotSize)
        => new RectangleGeometry(new Rect(0, -20, Math.Max(0, RenderSize.Width), RenderSize.Height + 40));
}
