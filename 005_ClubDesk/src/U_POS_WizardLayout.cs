using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon.Customs;

namespace Club_Desk
{
    //---------------------------------------------------------------------
    // The entries of the floor layout combobox: the table shape, its label and the
    // thumbnail rendered from the same X/Y model the POS overview uses.
    //---------------------------------------------------------------------
    public static class FloorLayoutImages
    {
        public static List<FloorLayoutOption> Options()
        {
            List<FloorLayoutOption> lReturn = new List<FloorLayoutOption>();
            // The "no layout" entry always comes first, ahead of the editor order.
            lReturn.Add(new FloorLayoutOption() { LayoutType = PosTableLayout.LayoutShapeNone, Caption = T.Get("U_lblLayoutNone"), Image = PosLayoutRenderer.PlainTile, IsDecoration = false });
            foreach (int lLayoutType in PosTableLayout.EditorOrder)
            {
                PosTableLayout lLayout = PosTableLayout.Get(lLayoutType);
                string lCaption = PosTableLayout.CaptionOf(lLayoutType);
                // A type with no layout is captioned as a plain shape.
                PosTableDecoration lDeco = (lLayout == null) ? PosTableDecoration.None : lLayout.Decoration;
                switch (lDeco)
                {
                    case PosTableDecoration.Flower: lCaption = T.Get("U_lblLayoutFlower"); break;
                    case PosTableDecoration.Plant: lCaption = T.Get("U_lblLayoutPlant"); break;
                    case PosTableDecoration.Tree: lCaption = T.Get("U_lblLayoutTree"); break;
                    case PosTableDecoration.Planter: lCaption = T.Get("U_lblLayoutPlanter"); break;
                    case PosTableDecoration.Pillar: lCaption = T.Get("U_lblLayoutPillar"); break;
                    case PosTableDecoration.Sofa: lCaption = T.Get("U_lblLayoutSofa"); break;
                    case PosTableDecoration.Counter: lCaption = T.Get("U_lblLayoutCounter"); break;
                    case PosTableDecoration.Wall: lCaption = T.Get("U_lblLayoutWall"); break;
                    case PosTableDecoration.Door: lCaption = T.Get("U_lblLayoutDoor"); break;
                }

                // This caption replaces any caption set by the decoration switch above.
                if (lLayoutType == PosTableLayout.LayoutShapeHighTable)
                {
                    lCaption = T.Get("U_lblLayoutHighTable");
                }

                lReturn.Add(new FloorLayoutOption()
                {
                    LayoutType = lLayoutType,
                    Caption = lCaption,
                    Image = Layout(lLayoutType),
                    IsDecoration = PosTableLayout.IsDecorationType(lLayoutType)
                });
            }

            return lReturn;
        }

        public static ImageSource Layout(int aLayoutType)
        {
            return PosLayoutRenderer.Image(aLayoutType);
        }
    }

    //---------------------------------------------------------------------
    // The chairs around a table in the overview: one element per entry of the layout's
    // chair list, in table-grid units. Small rotated rectangles around round tables,
    // small squares on a vertical side, wide bars above/below - all rotated to face the
    // table. Non-interactive: taps still reach the POS door.
    //---------------------------------------------------------------------
    public sealed class TableChairs : FrameworkElement
    {
        public static readonly DependencyProperty LayoutTypeProperty = DependencyProperty.Register("LayoutType", typeof(int), typeof(TableChairs), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender));
        public int LayoutType
        {
            get { return (int)GetValue(LayoutTypeProperty); }
            set { SetValue(LayoutTypeProperty, value); }
        }

        public static readonly DependencyProperty FillProperty = DependencyProperty.Register("Fill", typeof(Brush), typeof(TableChairs), new FrameworkPropertyMetadata(Brushes.Gray, FrameworkPropertyMetadataOptions.AffectsRender));
        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        public TableChairs()
        {
            // Taps pass through the chairs to the element underneath.
            IsHitTestVisible = false;
            // Chairs are drawn outside the element's bounds and would be cut off without this.
            ClipToBounds = false;
        }

        protected override void OnRender(DrawingContext dc)
        {
            PosTableLayout lLayout = PosTableLayout.Get(LayoutType);
            // Nothing is drawn for an unknown layout type or a layout without chairs.
            if (lLayout == null || lLayout.Chairs.Count == 0)
            {
                return;
            }

            double lW = ActualWidth;
            double lH = ActualHeight;
            // Before the first layout pass the actual size is zero, so drawing would produce
            // degenerate geometry.
            if (lW <= 0 || lH <= 0)
            {
                return;
            }

            System.Drawing.RectangleF lTable = lLayout.Table;
            // A chair is small relative to the table; it scales a little with the tile size
            double lChair = Math.Max(8.0, Math.Min(14.0, Math.Min(lW, lH) * 0.13));
            if (lLayout.ChairsAreStools)
            {
                lChair *= 1.4; // a stool is a bit bigger than a chair
            }

            double lRadius = lChair * 0.35;
            for (int i = 0; i < lLayout.Chairs.Count; i++)
            {
                System.Drawing.RectangleF lChairRect = lLayout.Chairs[i];
                if (lLayout.IsRound)
                {
                    // Round table: chairs around the table in a ring, each facing its centre
                    double lAngle = Math.Atan2((lChairRect.Y + lChairRect.Height / 2.0) - (lTable.Y + lTable.Height / 2.0), (lChairRect.X + lChairRect.Width / 2.0) - (lTable.X + lTable.Width / 2.0));
                    // The ring is drawn around the element's own bounds, not the model, so chairs
                    // sit just outside the inscribed circle: half the shorter side, plus half a
                    // chair, plus 3 units of clearance.
                    double lRing = Math.Min(lW, lH) / 2.0 + lChair / 2.0 + 3;
                    Point lCenter = new Point(lW / 2.0 + Math.Cos(lAngle) * lRing, lH / 2.0 + Math.Sin(lAngle) * lRing);
                    // Stools stay as wide as they are deep; chairs are wider than they are deep.
                    double lStoolW = lLayout.ChairsAreStools ? lChair : lChair * 1.9;
                    // Atan2 gives the outward direction; adding 90 degrees turns the wide side of
                    // the seat towards the table instead of along the radius.
                    DrawChair(dc, new Rect(lCenter.X - lStoolW / 2.0, lCenter.Y - lChair / 2.0, lStoolW, lChair), lAngle * 180.0 / Math.PI + 90, lRadius, lLayout.ChairsAreStools);
                    continue;
                }

                Rect lRect;
                // The half-unit tolerance lets a chair that touches or slightly overlaps the table
                // edge in the model still count as above or below it. Any chair not clearly above
                // or below is treated as a side chair, including one at a corner.
                if (lChairRect.Bottom <= lTable.Top + 0.5f || lChairRect.Top >= lTable.Bottom - 0.5f)
                {
                    // Above or below the table: a bar just clear of its edge
                    double lBarW = Math.Max(lChair, lChairRect.Width / lTable.Width * lW);
                    double lX = (lChairRect.X + lChairRect.Width / 2.0 - lTable.X) / lTable.Width * lW;
                    // Negative Y places the bar above the element, which only shows because
                    // ClipToBounds is off in the constructor.
                    double lY = (lChairRect.Bottom <= lTable.Top + 0.5f) ? (-3 - lChair) : (lH + 3);
                    lRect = new Rect(lX - lBarW / 2.0, lY, lBarW, lChair);
                }
                else
                {
                    // Left or right side: a bar just clear of that side
                    double lBarH = Math.Max(lChair, lChairRect.Height / lTable.Height * lH);
                    double lY = (lChairRect.Y + lChairRect.Height / 2.0 - lTable.Y) / lTable.Height * lH;
                    // A chair is on the left only if it lies fully left of the table with the same
                    // half-unit tolerance; otherwise it goes to the right side.
                    double lX = (lChairRect.Right <= lTable.Left + 0.5f) ? (-3 - lChair) : (lW + 3);
                    lRect = new Rect(lX, lY - lBarH / 2.0, lChair, lBarH);
                }

                if (lLayout.ChairsAreStools)
                {
                    // Stools stand apart from the table, so they stay round
                    lRect = new Rect(lRect.X + lRect.Width / 2.0 - lChair / 2.0, lRect.Y + lRect.Height / 2.0 - lChair / 2.0, lChair, lChair);
                }

                DrawChair(dc, lRect, 0, lRadius, lLayout.ChairsAreStools);
            }
        }

        private void DrawChair(DrawingContext dc, Rect aRect, double aAngle, double aRadius, bool aStool)
        {
            Point lCenter = new Point(aRect.X + aRect.Width / 2.0, aRect.Y + aRect.Height / 2.0);
            if (aStool)
            {
                // Stools are circles sized by the rectangle's height; rotation and corner radius
                // are ignored for them.
                dc.DrawEllipse(Fill, null, lCenter, aRect.Height / 2.0, aRect.Height / 2.0);
                return;
            }

            // An angle of 0 skips the push, so the Pop below must stay under the same condition to
            // keep the push and pop balanced.
            if (aAngle != 0)
            {
                dc.PushTransform(new RotateTransform(aAngle, lCenter.X, lCenter.Y));
            }

            dc.DrawRoundedRectangle(Fill, null, aRect, aRadius, aRadius);
            if (aAngle != 0)
            {
                dc.Pop();
            }
        }
    }
}
