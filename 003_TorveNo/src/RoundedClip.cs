using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TorveNo
{
    /// <summary>
    /// Attached property that clips an element to a rounded rectangle.
    /// The plain Border.CornerRadius alone does NOT clip content, so the
    /// content's square corners poke out. Use this on the outer wrapper around rounded cards.
    /// </summary>
    public static class RoundedClip
    {
        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.RegisterAttached("Radius", typeof(double), typeof(RoundedClip),
                new PropertyMetadata(0.0, OnRadiusChanged));

        public static double GetRadius(DependencyObject d) { return (double)d.GetValue(RadiusProperty); }
        public static void SetRadius(DependencyObject d, double value) { d.SetValue(RadiusProperty, value); }

        private static void OnRadiusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement fe = d as FrameworkElement;
            if (fe == null) { return; }
            // Removing before adding keeps one handler per element when the radius changes
            // repeatedly.
            fe.SizeChanged -= Update;
            fe.SizeChanged += Update;
            fe.Loaded -= OnLoaded;
            fe.Loaded += OnLoaded;
            // Before layout, ActualWidth and ActualHeight are 0. Loaded and SizeChanged reapply
            // the clip once real sizes are known.
            Apply(fe);
        }

        private static void Update(object sender, SizeChangedEventArgs e) { Apply((FrameworkElement)sender); }
        private static void OnLoaded(object sender, RoutedEventArgs e) { Apply((FrameworkElement)sender); }

        private static void Apply(FrameworkElement aElement)
        {
            double r = GetRadius(aElement);
            // A Border is never clipped itself. Its child is clipped instead, so the border stroke
            // stays fully visible.
            Border border = aElement as Border;
            if (border != null)
            {
                FrameworkElement child = border.Child as FrameworkElement;
                // A Border with no FrameworkElement child gets no clip.
                if (child == null) { return; }
                child.SizeChanged -= ChildSizeChanged;
                child.SizeChanged += ChildSizeChanged;
                ClipChild(border, child);
                return;
            }
            // A radius of zero or less removes the clip.
            aElement.Clip = r <= 0 ? null : new RectangleGeometry(new Rect(0, 0, aElement.ActualWidth, aElement.ActualHeight), r, r);
        }

        /// <summary>Keep the clip matched to the child once it has been measured (SizeChanged fires
        /// after the parent's, so the radius applied there can be stale on first layout).</summary>
        private static void ChildSizeChanged(object sender, SizeChangedEventArgs e)
        {
            FrameworkElement child = (FrameworkElement)sender;
            Border border = child.Parent as Border;
            if (border != null && GetRadius(border) > 0) { ClipChild(border, child); }
        }

        private static void ClipChild(Border aBorder, FrameworkElement aChild)
        {
            double r = GetRadius(aBorder);
            // The child's corners sit inside the stroke, so only the left thickness is subtracted,
            // floored at 0. A radius of 8 with a thickness of 1 gives 7; a radius of 2 with a
            // thickness of 3 gives 0.
            double inner = Math.Max(0, r - aBorder.BorderThickness.Left);
            // The rect is in the child's own coordinates, so it starts at 0,0.
            aChild.Clip = r <= 0 ? null : new RectangleGeometry(new Rect(0, 0, aChild.ActualWidth, aChild.ActualHeight), inner, inner);
        }
    }
}
