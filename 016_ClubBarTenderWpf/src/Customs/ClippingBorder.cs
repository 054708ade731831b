namespace Club_BarTender_Wpf.Customs
{
    using System;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// ClipToBounds doesn't work for anything rotated.
    /// Clip property doesn't ever take the RadiusX and RadiusY 
    /// into account when dealing with a ClipGeometry.
    /// This class makes the clipping look pretty, with rounded corners.
    /// </summary>
    public class ClippingBorder : Border
    {
        private readonly RectangleGeometry _clipRect = new RectangleGeometry();
        private object _oldClip;

        /// <summary>
        /// The clip is rebuilt on every render so it tracks the child's current size.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            OnApplyChildClip();
            base.OnRender(dc);
        }

        public override UIElement Child
        {
            get => base.Child;

            set
            {
                // Setting the same child again must not overwrite the saved clip with the one this
                // class applied.
                if (Child != value)
                {
                    // restore the previous child's clip
                    Child?.SetValue(ClipProperty, _oldClip);

                    if (value != null)
                    {
                        // Keeps the new child's own local clip so it can be put back when the
                        // child is replaced.
                        _oldClip = value.ReadLocalValue(ClipProperty);
                    }
                    else
                    {
                        _oldClip = null;
                    }

                    base.Child = value;
                }
            }
        }

        protected virtual void OnApplyChildClip()
        {
            var child = Child;
            if (child != null)
            {
                // Half the border thickness is subtracted so the clip follows the inner edge of
                // the stroke; a radius of 8 with thickness 2 gives 7, never below 0.
                _clipRect.RadiusY = _clipRect.RadiusX = Math.Max(0, CornerRadius.TopLeft - BorderThickness.Left * 0.5);
                _clipRect.Rect = new Rect(Child.RenderSize);
                child.Clip = _clipRect;
            }
        }
    }
}
