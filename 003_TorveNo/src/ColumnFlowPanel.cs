using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace TorveNo
{
  /// <summary>
  /// Een column-flow panel: plaatst de items naast elkaar in rijen over een
  /// vast aantal kolommen en begint aan een nieuwe rij zodra een item niet
  /// meer op de huidige rij past. Elk item krijgt een Span-grootte
  /// (hoeveel kolommen het beslaat).
  /// </summary>
  public class ColumnFlowPanel : Panel
  {
    /// <summary>Het aantal kolommen waarin het panel verdeelt.</summary>
    public static readonly DependencyProperty ColumnsProperty =
        DependencyProperty.Register(nameof(Columns), typeof(int), typeof(ColumnFlowPanel),
            new FrameworkPropertyMetadata(6, FrameworkPropertyMetadataOptions.AffectsMeasure));
    public int Columns
    {
      get => (int)GetValue(ColumnsProperty);
      set => SetValue(ColumnsProperty, value);
    }

    /// <summary>Horizontale ruimte tussen twee kolommen.</summary>
    public static readonly DependencyProperty ColumnGapProperty =
        DependencyProperty.Register(nameof(ColumnGap), typeof(double), typeof(ColumnFlowPanel),
            new FrameworkPropertyMetadata(12.0, FrameworkPropertyMetadataOptions.AffectsMeasure));
    public double ColumnGap
    {
      get => (double)GetValue(ColumnGapProperty);
      set => SetValue(ColumnGapProperty, value);
    }

    /// <summary>Verticale ruimte tussen twee rijen.</summary>
    public static readonly DependencyProperty RowGapProperty =
        DependencyProperty.Register(nameof(RowGap), typeof(double), typeof(ColumnFlowPanel),
            new FrameworkPropertyMetadata(10.0, FrameworkPropertyMetadataOptions.AffectsMeasure));
    public double RowGap
    {
      get => (double)GetValue(RowGapProperty);
      set => SetValue(RowGapProperty, value);
    }

    /// <summary>Hoeveel kolommen dit item beslaat.</summary>
    public static readonly DependencyProperty SpanProperty =
        DependencyProperty.RegisterAttached("Span", typeof(int), typeof(ColumnFlowPanel),
            new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.AffectsParentMeasure));
    public static int GetSpan(DependencyObject aElement) => (int)aElement.GetValue(SpanProperty);
    public static void SetSpan(DependencyObject aElement, int aValue) => aElement.SetValue(SpanProperty, aValue);

    /// <summary>De kolom, het aantal kolommen, de verticale positie en de hoogte van elk item na de meting.</summary>
    private readonly List<SlotInfo> _slots = new List<SlotInfo>();

    private double ColumnWidth(double aWidth)
    {
      // Guards against Columns set to zero or negative, which would divide by zero.
      int lColumns = System.Math.Max(1, Columns);
      // Example: width 300, 6 columns, gap 12 gives (300 - 60) / 6 = 40 per column; never below 0
      // when gaps exceed the width.
      return System.Math.Max(0, (aWidth - ColumnGap * (lColumns - 1)) / lColumns);
    }

    protected override Size MeasureOverride(Size aAvailable)
    {
      int lColumns = System.Math.Max(1, Columns);
      int lX = 0;
      double lY = 0, lRowHeight = 0;
      // Unbounded width, for example inside a horizontal ScrollViewer, falls back to 120 per
      // column; 6 columns give 720 + 60 = 780.
      double lWidth = double.IsInfinity(aAvailable.Width) ? lColumns * 120 + ColumnGap * (lColumns - 1) : aAvailable.Width;
      double lColumnWidth = ColumnWidth(lWidth);

      _slots.Clear();
      foreach (UIElement lChild in InternalChildren)
      {
        if (lChild == null || lChild.Visibility == Visibility.Collapsed)
        {
          // Collapsed children still get a zero measure, and their slot is marked with column -1
          // so arrange gives them an empty rect.
          lChild?.Measure(new Size(0, 0));
          // One slot per child keeps _slots aligned by index with InternalChildren for
          // ArrangeOverride.
          _slots.Add(new SlotInfo(-1, 0, 0, 0));
          continue;
        }
        // Span is clamped to 1..Columns, so an oversized span takes a whole row instead of
        // overflowing.
        int lSpan = System.Math.Min(lColumns, System.Math.Max(1, GetSpan(lChild)));
        if (lX + lSpan > lColumns)  // het item past niet meer op deze rij en begint aan de volgende rij
        {
          lY += lRowHeight + RowGap;
          lX = 0;
          lRowHeight = 0;
        }
        // Width covers the spanned columns plus the gaps between them: span 2 at 40 wide with gap
        // 12 gives 92.
        lChild.Measure(new Size(lColumnWidth * lSpan + ColumnGap * (lSpan - 1), double.PositiveInfinity));
        _slots.Add(new SlotInfo(lX, lSpan, lY, lChild.DesiredSize.Height));
        lRowHeight = System.Math.Max(lRowHeight, lChild.DesiredSize.Height);
        lX += lSpan;
      }

      // The height of the last row is added here because it was never added to lY.
      return new Size(lWidth, lY + lRowHeight);
    }

    protected override Size ArrangeOverride(Size aFinal)
    {
      // Column width is recomputed from the final width, which can differ from the measured width;
      // the rows and Y values from measure are kept.
      double lColumnWidth = ColumnWidth(aFinal.Width);

      for (int lIndex = 0; lIndex < InternalChildren.Count; lIndex++)
      {
        UIElement lChild = InternalChildren[lIndex];
        if (lChild == null) { continue; }
        // Children added since the last measure have no slot yet and are arranged empty until the
        // next measure pass.
        if (lIndex >= _slots.Count || _slots[lIndex].Column < 0)
        {
          lChild.Arrange(new Rect(0, 0, 0, 0));
          continue;
        }

        SlotInfo lSlot = _slots[lIndex];
        lChild.Arrange(new Rect(
            lSlot.Column * (lColumnWidth + ColumnGap),
            lSlot.Y,
            lColumnWidth * lSlot.Span + ColumnGap * (lSlot.Span - 1),
            lSlot.Height));
      }

      return aFinal;
    }

    private readonly struct SlotInfo
    {
      public SlotInfo(int aColumn, int aSpan, double aY, double aHeight)
      {
        Column = aColumn; Span = aSpan; Y = aY; Height = aHeight;
      }
      public int Column { get; }
      public int Span { get; }
      public double Y { get; }
      public double Height { get; }
    }
  }
}
