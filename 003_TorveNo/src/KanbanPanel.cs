/*
 * Lays out a kanban's columns side by side in one row. Each visible column whose data context
 * reports itself empty gets a fixed narrow width, and the other visible columns share what is
 * left. Widths computes one width per child, and both the measure and the arrange pass use it, so
 * the two passes agree.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TorveNo;

/// <summary>
/// Verdeelt de breedte over de kolommen van een kanban: lege kolommen krijgen
/// een vaste breedte, de andere zichtbare kolommen delen wat overblijft.
/// </summary>
public class KanbanPanel : Panel
{
    public const double EmptyWidth   = 190;
    public const double MinFullWidth = 220;

    /// <summary>
    /// Smallest total width for the given columns, e.g. [true, false, false] gives 190 + 220 + 220
    /// = 630.
    /// </summary>
    public static double MinWidthFor(IEnumerable<bool> aIsEmpty) =>
        aIsEmpty.Sum(e => e ? EmptyWidth : MinFullWidth);

    /// <summary>
    /// A child without an IKanbanColumn data context counts as full.
    /// </summary>
    private static bool IsEmpty(UIElement c) =>
        ((c as FrameworkElement)?.DataContext is IKanbanColumn d) && d.IsEmpty;

    private double[] Widths(double aWidth)
    {
        var children = InternalChildren.Cast<UIElement>().ToList();
        var result   = new double[children.Count];
        // Collapsed children are skipped and keep width 0; nonEmpty holds the visible children
        // with their indexes, and nEmpty counts those that are not empty.
        var nonEmpty = children.Select((c, i) => (c, i))
                               .Where(x => x.c.Visibility != Visibility.Collapsed)
                               .ToList();
        var nEmpty   = nonEmpty.Count(x => !IsEmpty(x.c));
        // E.g. 1000 wide with 4 visible columns of which 1 is empty: leftover is 1000 - 190 = 810,
        // and each of the 3 full columns gets max(220, 270) = 270.
        var leftover = double.IsInfinity(aWidth)
            ? nEmpty * MinFullWidth
            : aWidth - (nonEmpty.Count - nEmpty) * EmptyWidth;

        // If every visible column is empty, they split the width evenly, never below EmptyWidth.
        foreach (var (c, i) in nonEmpty)
            result[i] = nEmpty == 0
                ? (double.IsInfinity(aWidth) ? EmptyWidth : System.Math.Max(EmptyWidth, aWidth / nonEmpty.Count))
                : (IsEmpty(c) ? EmptyWidth : System.Math.Max(MinFullWidth, leftover / nEmpty));
        return result;
    }

    protected override Size MeasureOverride(Size availableSize)
    {
        var ws = Widths(availableSize.Width);
        double h = 0, w = 0;
        for (int i = 0; i < InternalChildren.Count; i++)
        {
            var c = InternalChildren[i];
            c.Measure(new Size(ws[i], availableSize.Height));
            h =  System.Math.Max(h, c.DesiredSize.Height);
            w += ws[i];
        }
        // Only an unbounded axis reports the summed widths or the tallest child; a bounded axis
        // takes the whole available size.
        return new Size(double.IsInfinity(availableSize.Width)  ? w : availableSize.Width,
                        double.IsInfinity(availableSize.Height) ? h : availableSize.Height);
    }

    protected override Size ArrangeOverride(Size finalSize)
    {
        var ws = Widths(finalSize.Width);
        double x = 0;
        for (int i = 0; i < InternalChildren.Count; i++)
        {
            InternalChildren[i].Arrange(new Rect(x, 0, ws[i], finalSize.Height));
            x += ws[i];
        }
        return finalSize;
    }
}
