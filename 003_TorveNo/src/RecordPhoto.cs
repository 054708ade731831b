using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace TorveNo
{
    /// <summary>
    /// The small round edit badge of record photos: on a photo frame it shows while the mouse is
    /// over a frame that has a photo (and the frame is not suspended, as while the camera runs);
    /// in a grid cell it is a button that shows when its binding has a picture.
    /// </summary>
    public static class RecordPhoto
    {
        private sealed class State
        {
            public bool Show;
            public bool Suspended;
            public Badge Adorner;
        }

        private static readonly ConditionalWeakTable<FrameworkElement, State> _states = new ConditionalWeakTable<FrameworkElement, State>();

        /// <summary>Whether the frame shows the badge on hover: true when it holds a photo.</summary>
        public static void SetHoverBadge(FrameworkElement aFrame, bool aShow)
        {
            if (aFrame == null) return;
            State lState = StateOf(aFrame);
            lState.Show = aShow;
            Refresh(aFrame, lState);
        }

        /// <summary>Suspends the hover badge of the frame, for example while the camera shows in it.</summary>
        public static void SetSuspended(FrameworkElement aFrame, bool aSuspended)
        {
            if (aFrame == null) return;
            State lState = StateOf(aFrame);
            lState.Suspended = aSuspended;
            Refresh(aFrame, lState);
        }

        /// <summary>
        /// A badge button for a cell template, shown when aVisible gives Visible (or, without a
        /// converter, a non-empty value); aClick runs when it is clicked.
        /// </summary>
        public static FrameworkElementFactory CellBadge(BindingBase aVisible, RoutedEventHandler aClick, double aSize)
        {
            if (aVisible is Binding lBinding && lBinding.Converter == null) lBinding.Converter = new HasValueConverter();

            FrameworkElementFactory lBorder = new FrameworkElementFactory(typeof(Border));
            lBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(aSize / 2));
            lBorder.SetResourceReference(Border.BackgroundProperty, "Accent");
            FrameworkElementFactory lGlyph = new FrameworkElementFactory(typeof(TextBlock));
            lGlyph.SetValue(TextBlock.TextProperty, "✎");
            lGlyph.SetValue(TextBlock.FontSizeProperty, aSize * 0.6);
            lGlyph.SetValue(TextBlock.ForegroundProperty, Brushes.White);
            lGlyph.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            lGlyph.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            lBorder.AppendChild(lGlyph);

            FrameworkElementFactory lButton = new FrameworkElementFactory(typeof(Button));
            lButton.SetValue(Control.TemplateProperty, new ControlTemplate(typeof(Button)) { VisualTree = lBorder });
            lButton.SetValue(FrameworkElement.WidthProperty, aSize);
            lButton.SetValue(FrameworkElement.HeightProperty, aSize);
            lButton.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            lButton.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Bottom);
            lButton.SetValue(FrameworkElement.CursorProperty, System.Windows.Input.Cursors.Hand);
            lButton.SetValue(UIElement.FocusableProperty, false);
            lButton.SetBinding(UIElement.VisibilityProperty, aVisible);
            if (aClick != null) lButton.AddHandler(ButtonBase.ClickEvent, aClick);
            else lButton.SetValue(UIElement.IsHitTestVisibleProperty, false);
            return lButton;
        }

        private static State StateOf(FrameworkElement aFrame)
        {
            if (_states.TryGetValue(aFrame, out State lState)) return lState;
            lState = new State();
            _states.Add(aFrame, lState);
            aFrame.MouseEnter += (s, e) => Refresh(aFrame, lState);
            aFrame.MouseLeave += (s, e) => Refresh(aFrame, lState);
            return lState;
        }

        private static void Refresh(FrameworkElement aFrame, State aState)
        {
            bool lVisible = aState.Show && !aState.Suspended && aFrame.IsMouseOver;
            AdornerLayer lLayer = AdornerLayer.GetAdornerLayer(aFrame);
            if (lLayer == null) return;
            if (lVisible && aState.Adorner == null)
            {
                aState.Adorner = new Badge(aFrame);
                lLayer.Add(aState.Adorner);
            }
            else if (!lVisible && aState.Adorner != null)
            {
                lLayer.Remove(aState.Adorner);
                aState.Adorner = null;
            }
        }

        private sealed class Badge : Adorner
        {
            public Badge(UIElement aFrame) : base(aFrame) { IsHitTestVisible = false; }

            protected override void OnRender(DrawingContext dc)
            {
                Size lSize = AdornedElement.RenderSize;
                const double lRadius = 11;
                Point lCentre = new Point(lSize.Width - lRadius - 4, lSize.Height - lRadius - 4);
                Brush lFill = (AdornedElement as FrameworkElement)?.TryFindResource("Accent") as Brush ?? Brushes.SteelBlue;
                dc.DrawEllipse(lFill, new Pen(Brushes.White, 1.5), lCentre, lRadius, lRadius);
                FormattedText lGlyph = new FormattedText("✎", CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                    new Typeface("Segoe UI Symbol"), 13, Brushes.White, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                dc.DrawText(lGlyph, new Point(lCentre.X - lGlyph.Width / 2, lCentre.Y - lGlyph.Height / 2));
            }
        }

        private sealed class HasValueConverter : IValueConverter
        {
            public object Convert(object aValue, Type aType, object aParameter, CultureInfo aCulture)
            {
                bool lHas = aValue != null && aValue != DBNull.Value && !(aValue is byte[] lBytes && lBytes.Length == 0) && !(aValue is string lText && lText.Length == 0);
                return lHas ? Visibility.Visible : Visibility.Collapsed;
            }

            public object ConvertBack(object aValue, Type aType, object aParameter, CultureInfo aCulture) => Binding.DoNothing;
        }
    }
}
