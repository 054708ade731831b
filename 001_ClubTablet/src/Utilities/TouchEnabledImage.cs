using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ClubTablet.Utilities
{
    public class TouchEnabledImage : Image
    {
        public ScrollViewer ScrollViewerParent
        {
            get;
            set;
        }

        private object mutex = new object();
        /// <summary>
        /// Counts fingers currently down on the image; decides between pinch-zoom (two or more) and
        /// pan (fewer).
        /// </summary>
        private volatile int nrOfTouchPoints;

        public TouchEnabledImage()
        {
            this.IsManipulationEnabled = true;
            this.ManipulationStarting += TouchEnabledImage_ManipulationStarting;
            this.ManipulationDelta += TouchEnabledImage_ManipulationDelta;
            this.TouchDown += TouchEnabledImage_TouchDown;
            this.TouchUp += TouchEnabledImage_TouchUp;
        }

        private void TouchEnabledImage_TouchUp(object sender, TouchEventArgs e)
        {
            lock (mutex)
            {
                nrOfTouchPoints--;
            }
        }

        private void TouchEnabledImage_TouchDown(object sender, TouchEventArgs e)
        {
            lock (mutex)
            {
                nrOfTouchPoints++;
            }
        }

        /// <summary>
        /// Requires ScrollViewerParent to be set; both branches dereference it without a check.
        /// </summary>
        private void TouchEnabledImage_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            int nrOfTouchPointsCopy = 0;
            lock (mutex)
            {
                nrOfTouchPointsCopy = this.nrOfTouchPoints;
            }

            if (nrOfTouchPointsCopy >= 2)
            {
                Matrix m = this.LayoutTransform.Value;
                // Zoom origin in scroll viewer coordinates; without a translatable container the
                // zoom step is skipped.
                System.Windows.Point? point = (e.ManipulationContainer as FrameworkElement)?.TranslatePoint(e.ManipulationOrigin, this.ScrollViewerParent);
                if (!point.HasValue)
                    return;

                ManipulationDelta deltaManipulation = e.DeltaManipulation;
                // The scale is compounded onto the existing layout transform, so repeated deltas
                // of 1.1 give 1.21 after two steps.
                m.ScaleAt(deltaManipulation.Scale.X, deltaManipulation.Scale.Y, point.Value.X, point.Value.Y);
                this.LayoutTransform = new MatrixTransform(m);

                //To keep the relative point of the image on the center of transformation(mouse pointer) we need to scroll 
                //the scrollviewer so that the relative point of the image is on top of the mouse pointer.
                System.Windows.Point? point1 = (e.ManipulationContainer as FrameworkElement)?.TranslatePoint(e.ManipulationOrigin, this);

                double hOffset = this.ScrollViewerParent.HorizontalOffset;
                double vOffset = this.ScrollViewerParent.VerticalOffset;
                // Shift of the touched point caused by this step's scale: a point at x = 100
                // scaled by 1.2 moves 20 pixels, so dX = -20.
                double dX = point1.Value.X - (point1.Value.X * deltaManipulation.Scale.X);
                double dY = point1.Value.Y - (point1.Value.Y * deltaManipulation.Scale.Y);
                // Converts image pixels to scroll extent units; with an extent of 2000 and an
                // actual width of 1000 the shift is doubled.
                double scaleX = this.ScrollViewerParent.ExtentWidth / this.ActualWidth;
                double scaleY = this.ScrollViewerParent.ExtentHeight / this.ActualHeight;
                this.ScrollViewerParent.ScrollToHorizontalOffset(hOffset - dX * scaleX);
                this.ScrollViewerParent.ScrollToVerticalOffset(vOffset - dY * scaleY);
                e.Handled = true;
            }
            else
            {
                // Pan: the offset moves against the finger translation so the content follows the
                // finger.
                this.ScrollViewerParent.ScrollToHorizontalOffset(this.ScrollViewerParent.HorizontalOffset - e.DeltaManipulation.Translation.X);
                this.ScrollViewerParent.ScrollToVerticalOffset(this.ScrollViewerParent.VerticalOffset - e.DeltaManipulation.Translation.Y);
            }
        }

        private void TouchEnabledImage_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            if (this.ScrollViewerParent != null)
            {
                //Settings only the mode container as the scroll viewer we cannot do a correct point translation because the border decorator for 
                //the scrollviewer will interfere. This is true for a scrollviewer that has the margin or is positioned in a different place on the window
                //using borders.
                //The solution is to set the scrollviewer as the original source of the event to the children of itself so that the transformation mode origin 
                //will be given from the container(scrollviewer) and the point translation between the image and the scrollviewer will be corectly performed as it
                //will use only the scroll content(the relative point of the mouse).
                e.ManipulationContainer = this.ScrollViewerParent;
            }
            // Handled even without a scroll viewer, so the manipulation does not bubble to
            // ancestors.
            e.Handled = true;
        }
    }
}
