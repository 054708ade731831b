using System;
using System.Collections.Generic;
using System.Drawing;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>One primitive of a table picture, in the picture's own units.</summary>
    public sealed class PosLayoutShape
    {
        public PosLayoutShapeKind Kind { get; internal set; }

        public RectangleF Bounds { get; internal set; }

        public float Radius { get; internal set; }

        public float Angle { get; internal set; }

        public uint Fill { get; internal set; }

        public uint Stroke { get; internal set; }

        public float StrokeWidth { get; internal set; }

        /// <summary>Polygon points, in this shape's own unit space. Empty by default.</summary>
        public IReadOnlyList<PointF> Points { get; internal set; } = Array.Empty<PointF>();

        /// <summary>
        /// True by default, so a polygon joins its last point back to its first unless this is set
        /// otherwise.
        /// </summary>
        public bool Closed { get; internal set; } = true;
    }
}
