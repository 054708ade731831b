using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ClubMaintenance {
  /// <summary>Attached property that clips an element to a rounded rectangle, since ClipToBounds follows the bounds rectangle and ignores CornerRadius.</summary>
  public static class RoundedClip {
    public static readonly DependencyProperty RadiusProperty = DependencyProperty.RegisterAttached(
      "Radius", typeof(double), typeof(RoundedClip), new PropertyMetadata(0d, OnRadiusChanged));

    public static double GetRadius(DependencyObject d) { return (double)d.GetValue(RadiusProperty); }
    public static void SetRadius(DependencyObject d, double value) { d.SetValue(RadiusProperty, value); }

    private static void OnRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      if (!(d is FrameworkElement element)) {
        return;
      }

      // Detach before attaching, so setting the radius many times leaves exactly one handler per
      // event.
      element.SizeChanged -= Update;
      element.SizeChanged += Update;
      element.Loaded -= OnLoaded;
      element.Loaded += OnLoaded;
      // ActualWidth and ActualHeight are 0 before layout; Loaded and SizeChanged apply the clip
      // again with the real size.
      Apply(element);
    }

    private static void Update(object sender, SizeChangedEventArgs e) { Apply((FrameworkElement)sender); }
    private static void OnLoaded(object sender, RoutedEventArgs e) { Apply((FrameworkElement)sender); }

    /// <summary>For a Border the clip goes onto the child, with a radius smaller by the border thickness so the inner edge follows the border's inner edge instead of cutting across the side stroke.</summary>
    private static void Apply(FrameworkElement aElement) {
      double r = GetRadius(aElement);
      // A Border gets no clip itself; only its child is clipped.
      if (aElement is Border border) {
        // Without a FrameworkElement child there is nothing to clip.
        if (!(border.Child is FrameworkElement inner)) {
          return;
        }

        inner.SizeChanged -= ChildSizeChanged;
        inner.SizeChanged += ChildSizeChanged;
        ClipChild(border, inner);
        return;
      }

      // A radius of 0 or less removes the clip.
      aElement.Clip = r <= 0 ? null : new RectangleGeometry(new Rect(0, 0, aElement.ActualWidth, aElement.ActualHeight), r, r);
    }

    private static void ChildSizeChanged(object sender, SizeChangedEventArgs e) {
      FrameworkElement child = (FrameworkElement)sender;
      // The handler stays on the child, so it checks that the child still sits in a Border with a
      // positive radius.
      if (child.Parent is Border border && GetRadius(border) > 0) {
        ClipChild(border, child);
      }
    }

    private static void ClipChild(Border aBorder, FrameworkElement aChild) {
      double r = GetRadius(aBorder);
      // Uses only the left thickness. Radius 8 with thickness 1 gives 7; thickness 10 gives 0
      // through Max rather than a negative radius.
      double childR = System.Math.Max(0, r - aBorder.BorderThickness.Left);
      // A radius of 0 or less clears the child's clip, so lowering the radius to 0 undoes it.
      aChild.Clip = r <= 0 ? null : new RectangleGeometry(new Rect(0, 0, aChild.ActualWidth, aChild.ActualHeight), childR, childR);
    }
}
}
