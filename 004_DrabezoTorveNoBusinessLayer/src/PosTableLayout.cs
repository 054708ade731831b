/*
 * Builds and caches the geometry of the built-in table pictures. A static dictionary maps each
 * layout type number to a Spec, which gives the box size, the chair counts per side or around the
 * table, and the round, stool and decoration flags. Get looks up the Spec and, on first use, Build
 * turns it into a PosTableLayout holding the table rectangle and the chair rectangles with their
 * angles. Build then asks PosTableLayoutShapes for the ellipses, rounded boxes and paths that
 * paint the picture. Decoration types skip the chair layout and take their drawing straight from
 * PosTableLayoutShapes.Decoration. Coordinates are in the box's own space, with (0,0) at its top
 * left.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// The picture of a built in table type: a box of <see cref="BoxWidth"/> x <see cref="BoxHeight"/>,
    /// with the table and its chairs laid out inside it, or a decoration drawing, and the shapes
    /// that paint it.
    /// </summary>
    public sealed class PosTableLayout
    {
        public int LayoutType { get; private set; }
        public float BoxWidth { get; private set; }
        public float BoxHeight { get; private set; }
        public bool IsRound { get; private set; }
        public PosTableDecoration Decoration { get; private set; }
        public RectangleF Table { get; private set; }
        /// <summary>
        /// The corner radius of a square table, or 0 for a round one, which is painted as an
        /// ellipse instead.
        /// </summary>
        public float TableRadius { get; private set; }
        public float ChairRadius { get; private set; }
        public bool ChairsAreStools { get; private set; }
        /// <summary>
        /// These three lists start empty, so a decoration layout, which Build returns before any
        /// chairs are made, exposes empty lists rather than null. ChairAngles runs in step with
        /// Chairs and holds one angle in degrees per chair.
        /// </summary>
        public IReadOnlyList<RectangleF> Chairs { get; private set; } = Array.Empty<RectangleF>();
        public IReadOnlyList<float> ChairAngles { get; private set; } = Array.Empty<float>();
        public IReadOnlyList<PosLayoutShape> Shapes { get; private set; } = Array.Empty<PosLayoutShape>();

        /// <summary>
        /// Filled once in the static constructor and only read afterwards, which is why Get can
        /// read it without taking the Cache lock.
        /// </summary>
        private static readonly Dictionary<int, Spec> Specs;

        /// <summary>A table drawn as a plain tile, without a built in picture.</summary>
        public const int LayoutShapeNone = 0;
        /// <summary>The round high table with stools around it ("Sta").</summary>
        public const int LayoutShapeHighTable = 19;

        /// <summary>The order in which the editor offers the built in types.</summary>
        public static readonly int[] EditorOrder = { 1, 2, 3, 4, 5, 6, 7, 13, 14, 20, 21, 8, 9, 12, 15, 16, 17, 18, 19, 10, 11, 22, 23, 24, 25, 26, 27, 28 };

        /// <summary>
        /// Holds one shared layout per type, created lazily by Get while it holds the lock on this
        /// dictionary.
        /// </summary>
        private static readonly Dictionary<int, PosTableLayout> Cache = new Dictionary<int, PosTableLayout>();

        static PosTableLayout()
        {
            // The keys run from 1 to 28 with no gaps, and EditorOrder lists each of them once. Key
            // 0 (LayoutShapeNone, the value PosTables.AddNew gives a new table) is absent, so
            // IsBuiltIn returns false for it and Get returns null.
            Specs = new Dictionary<int, Spec>
            {
                // tables with chairs on their sides
                { 1, S(80, 114, "T2", t: 1, b: 1) },
                { 2, S(114, 80, "T2V", l: 1, r: 1) },
                { 3, S(133, 128, "T4", t: 1, b: 1, l: 1, r: 1) },
                { 4, S(128, 128, "T2X2", t: 2, b: 2) },
                { 5, S(128, 128, "T2X2V", l: 2, r: 2) },
                { 6, S(144, 128, "T6", t: 3, b: 3) },
                { 7, S(128, 144, "T6V", l: 3, r: 3) },
                // round tables
                { 8, S(207, 201, "T4R", round: true, t: 1, b: 1, l: 1, r: 1) },
                { 9, S(207, 201, "T2R", round: true, l: 1, r: 1) },
                { 10, S(90, 90, "Flower", round: true, d: PosTableDecoration.Flower) },
                // a pot plant
                { 11, S(90, 90, "Plant", round: true, d: PosTableDecoration.Plant) },
                { 12, S(201, 207, "T2RV", round: true, t: 1, b: 1) },                                                   // round table with two chairs, portrait
                // eight-seat tables
                { 13, S(176, 128, "T8", t: 4, b: 4) },
                { 14, S(128, 176, "T8V", l: 4, r: 4) },
                // six-seat round table
                { 15, S(207, 207, "T6R", round: true, around: 6) },
                // eight-seat roundtable
                { 16, S(220, 220, "T8R", round: true, around: 8) },
                // bar and high tables, stools on an edge or around a round table
                { 17, S(220, 90, "Bar", b: 4, stools: true) },
                { 18, S(90, 220, "BarV", r: 4, stools: true) },
                { 19, S(110, 110, "Sta", round: true, around: 3, stools: true) },
                { 20, S(80, 90, "T1", b: 1) },
                { 21, S(114, 80, "T2L", b: 2) },
                // items to use for decoration on the floor
                { 22, S(110, 110, "Boom", round: true, d: PosTableDecoration.Tree) },
                { 23, S(160, 60, "Bak", d: PosTableDecoration.Planter) },
                { 24, S(60, 60, "Zuil", d: PosTableDecoration.Pillar) },
                { 25, S(160, 80, "Zetel", d: PosTableDecoration.Sofa) },
                { 26, S(220, 70, "Toog", d: PosTableDecoration.Counter) },
                { 27, S(240, 20, "Muur", d: PosTableDecoration.Wall) },
                { 28, S(90, 90, "Deur", d: PosTableDecoration.Door) }
            };
        }

        /// <summary>
        /// T, B, L and R count the chairs along the top, bottom, left and right edges. Around puts
        /// chairs on a ring instead and makes Build ignore the side counts. A D other than None
        /// makes the entry a decoration with no chairs at all.
        /// </summary>
        private struct Spec
        {
            public float W;
            public float H;
            public bool Round;
            public int T;
            public int B;
            public int L;
            public int R;
            public int Around;
            public bool Stools;
            public PosTableDecoration D;
            public string Caption;
        }

        /// <summary>
        /// Named optional arguments let each entry give only the sides and flags it uses, and
        /// everything else defaults to no chairs.
        /// </summary>
        private static Spec S(float aWidth, float aHeight, string aCaption,
            int t = 0, int b = 0, int l = 0, int r = 0, bool round = false, int around = 0, bool stools = false,
            PosTableDecoration d = PosTableDecoration.None) =>
            new Spec { W = aWidth, H = aHeight, Caption = aCaption, T = t, B = b, L = l, R = r, Round = round, Around = around, Stools = stools, D = d };

        /// <summary>The on screen caption the built in box pictures carry, empty for an unknown type.</summary>
        public static string CaptionOf(int aLayoutType)
        {
            return Specs.TryGetValue(aLayoutType, out Spec s) ? s.Caption : string.Empty;
        }

        /// <summary>Whether the type is one of the built in box pictures.</summary>
        public static bool IsBuiltIn(int aLayoutType)
        {
            return Specs.ContainsKey(aLayoutType);
        }

        /// <summary>Whether the built in type is round.</summary>
        public static bool IsRoundType(int aLayoutType)
        {
            return Specs.TryGetValue(aLayoutType, out Spec s) && s.Round;
        }

        /// <summary>Whether the built in type is one of the decoration pictures, which have no chairs.</summary>
        public static bool IsDecorationType(int aLayoutType)
        {
            return Specs.TryGetValue(aLayoutType, out Spec s) && s.D != PosTableDecoration.None;
        }

        /// <summary>The layout of a built in type, built once and cached; null for an unknown type.</summary>
        public static PosTableLayout Get(int aLayoutType)
        {
            // An unknown type returns null here, before any lock is taken, and is never cached.
            if (!Specs.TryGetValue(aLayoutType, out Spec lSpec))
                return null;
            lock (Cache)
            {
                // The check and the build happen under the same lock, so two threads asking for a
                // new type together build it only once and both get the same instance.
                if (Cache.TryGetValue(aLayoutType, out PosTableLayout lCached))
                    return lCached;
                PosTableLayout lResult = Build(aLayoutType, lSpec);
                Cache[aLayoutType] = lResult;
                return lResult;
            }
        }

        private static PosTableLayout Build(int aType, Spec s)
        {
            float lWidth = s.W, lHeight = s.H;
            var lResult = new PosTableLayout
            {
                LayoutType = aType,
                BoxWidth = lWidth,
                BoxHeight = lHeight,
                IsRound = s.Round,
                Decoration = s.D,
                ChairsAreStools = s.Stools
            };
            // A decoration gets only its shapes. Table keeps its default empty rectangle and both
            // chair lists stay empty.
            if (s.D != PosTableDecoration.None)
            {
                lResult.Shapes = PosTableLayoutShapes.Decoration(s.D, lWidth, lHeight);
                return lResult;
            }

            // the depth of a chair (or the size of a stool) follows the box's smaller side
            float lDepth = s.Stools
                ? Math.Max(14f, Math.Min(26f, Math.Min(lWidth, lHeight) * 0.25f))
                : Math.Max(11f, Math.Min(26f, Math.Min(lWidth, lHeight) * 0.15f));
            // With chair depth d, the gap between chair and table is 0.3d, and a chair's long side
            // is 1.9d (a stool is d square). Type 1 (80 x 114): the smaller side 80 gives 80 x
            // 0.15 = 12, inside the 11..26 clamp, so the gap is 3.6 and the chair length 22.8.
            float lGap = lDepth * 0.3f;
            var lChairs = new List<RectangleF>();
            var lAngles = new List<float>();
            float lLength = s.Stools ? lDepth : lDepth * 1.9f;
            RectangleF lTable;
            // Any positive Around takes this branch, whatever T, B, L and R hold.
            if (s.Around > 0)
            {
                // chairs evenly around a round table, the first one at the top
                float lCenterX = lWidth / 2f, lCenterY = lHeight / 2f;
                // Half the smaller side, less a gap and a chair, so the chairs' outer edges reach
                // the box. Type 15 (207 square): d clamps to 26 and the gap is 7.8. The radius is
                // 103.5 − 33.8 = 69.7, the ring 69.7 + 7.8 + 13 = 90.5, and 90.5 + 13 = 103.5
                // touches the edge.
                float lRadius = Math.Min(lWidth, lHeight) / 2f - lDepth - lGap;
                lTable = new RectangleF(lCenterX - lRadius, lCenterY - lRadius, 2f * lRadius, 2f * lRadius);
                float lRing = lRadius + lGap + lDepth / 2f;
                // The width is capped at each chair's share of the table circumference less one
                // gap, so neighbours can't overlap when seats are many. For type 15 the share is
                // 2π·69.7/6 − 7.8 ≈ 65.2, so the 49.4 length wins.
                float lChairWidth = Math.Min(lLength, (float)(2 * Math.PI * lRadius / s.Around) - lGap);
                for (int i = 0; i < s.Around; i++)
                {
                    // Starting at −π/2 puts the first chair straight above the centre, because
                    // screen y grows downward. Each step then moves clockwise.
                    double lAngle = -Math.PI / 2 + i * 2 * Math.PI / s.Around;
                    float lX = lCenterX + (float)Math.Cos(lAngle) * lRing;
                    float lY = lCenterY + (float)Math.Sin(lAngle) * lRing;
                    lChairs.Add(new RectangleF(lX - lChairWidth / 2f, lY - lDepth / 2f, lChairWidth, lDepth));
                    // Adding 90° turns the −90° top position into 0°, so the top chair is
                    // unrotated and chair i of 6 gets 60·i degrees. Each rectangle is built
                    // horizontal at its ring point and relies on this angle to face the table.
                    lAngles.Add((float)(lAngle * 180d / Math.PI) + 90f);
                }
            }
            else
            {
                // the table fills the box, less room for the chairs on the sides that have them
                float lLeft = s.L > 0 ? lDepth + lGap : 3f;
                // A side with chairs reserves depth plus gap and a bare side keeps a 3 margin.
                // Max(1, …) stops the table's width or height from dropping below 1.
                float lTop = s.T > 0 ? lDepth + lGap : 3f;
                lTable = new RectangleF(lLeft, lTop,
                    Math.Max(1f, lWidth - lLeft - (s.R > 0 ? lDepth + lGap : 3f)),
                    Math.Max(1f, lHeight - lTop - (s.B > 0 ? lDepth + lGap : 3f)));
                // A round table with side chairs (types 8, 9, 12) becomes the largest square
                // centred in that area. Type 8 (207 x 201): the area of 139.4 x 133.4 at (33.8,
                // 33.8) becomes a 133.4 square at (36.8, 33.8).
                if (s.Round)
                {
                    float lRadius = Math.Min(lTable.Width, lTable.Height) / 2f;
                    float lCenterX = lTable.X + lTable.Width / 2f;
                    float lCenterY = lTable.Y + lTable.Height / 2f;
                    lTable = new RectangleF(lCenterX - lRadius, lCenterY - lRadius, 2f * lRadius, 2f * lRadius);
                }
                // Taken after the squaring, so chairs spread along the circle's own square rather
                // than the wider area.
                RectangleF lEdges = lTable;

                // Spreads aCount chairs along one table edge, each centred in its own 1/aCount
                // slot. aFixed is the chair's coordinate across that edge, and a count of zero or
                // less adds nothing.
                void Side(int aCount, bool aHorizontal, float aFixed)
                {
                    if (aCount <= 0)
                        return;
                    float lStart = aHorizontal ? lEdges.Left : lEdges.Top;
                    float lSpan = aHorizontal ? lEdges.Width : lEdges.Height;
                    // The length is capped at one slot less a gap. Type 13 (176 x 128, four on
                    // top): d = 19.2, gap 5.76, length 36.48. The table is 170 wide, so a slot
                    // gives 42.5 − 5.76 = 36.74, and 36.48 is kept.
                    float lChairLength = Math.Min(lLength, lSpan / aCount - lGap);
                    for (int i = 0; i < aCount; i++)
                    {
                        float lMiddle = lStart + lSpan * (i + 0.5f) / aCount;
                        lChairs.Add(aHorizontal
                            ? new RectangleF(lMiddle - lChairLength / 2f, aFixed, lChairLength, lDepth)
                            : new RectangleF(aFixed, lMiddle - lChairLength / 2f, lDepth, lChairLength));
                        // Side chairs are already oriented by swapping width and height, so none
                        // needs a rotation.
                        lAngles.Add(0f);
                    }
                }

                // Top and left chairs sit a gap and a depth before the table edge, bottom and
                // right ones a gap after it. In type 1 the top chair's y is 15.6 − 3.6 − 12 = 0,
                // and the bottom chair spans 102 to 114, filling the box exactly.
                Side(s.T, true, lTable.Top - lGap - lDepth);
                Side(s.B, true, lTable.Bottom + lGap);
                Side(s.L, false, lTable.Left - lGap - lDepth);
                Side(s.R, false, lTable.Right + lGap);
            }
            lResult.Table = lTable;
            lResult.TableRadius = s.Round ? 0f : lDepth * 0.3f;
            lResult.Chairs = lChairs;
            lResult.ChairAngles = lAngles;
            // A stool gets half its depth, making a full circle in its square. A chair gets
            // rounded corners of 0.35d.
            lResult.ChairRadius = s.Stools ? lDepth / 2f : lDepth * 0.35f;
            // Runs last because PosTableLayoutShapes.Table reads the table, chairs, angles and
            // radii set just above.
            lResult.Shapes = PosTableLayoutShapes.Table(lResult);
            return lResult;
        }
    }

    internal static class PosTableLayoutShapes
    {
        private const uint TableFill = 0xFFE8D9C4;
        private const uint TableEdge = 0xFFA8865E;
        private const uint ChairFill = 0xFF6B7280;
        private const uint ChairEdge = 0xFF4B5260;
        private const uint LeafFill = 0xFF3F8F4E;
        private const uint LeafDark = 0xFF2F6B3A;
        private const uint PetalFill = 0xFFE879A9;
        private const uint HeartFill = 0xFFFACC15;
        private const uint TrunkFill = 0xFF8B6B4A;
        private const uint SoilFill = 0xFF7A5C3E;
        private const uint StoneFill = 0xFFC9CCD1;
        private const uint StoneEdge = 0xFF9CA1A8;
        private const uint SofaFill = 0xFF5B6B8C;
        private const uint SofaCushion = 0xFF7D8CAB;
        private const uint CounterFill = 0xFF6E553C;
        private const uint CounterTop = 0xFF9A7B5A;
        private const uint WallFill = 0xFF4B5563;
        private const uint WallEdge = 0xFF374151;
        private const uint DoorLeaf = 0xFF9A7B5A;
        private const uint DoorSwing = 0xFF9CA1A8;
        private const uint DoorSill = 0xFFD1D5DB;

        /// <summary>
        /// The bounds are the square around the centre. Stroke colour and width default to 0 when
        /// only a fill is given.
        /// </summary>
        private static Drabezo.TorveNo.BusinessLayer.PosLayoutShape Circle(float aCenterX, float aCenterY, float aRadius, uint aFill, uint aStroke = 0, float aStrokeWidth = 0)
        {
            return new PosLayoutShape
            {
                Kind = PosLayoutShapeKind.Ellipse,
                Bounds = new RectangleF(aCenterX - aRadius, aCenterY - aRadius, 2 * aRadius, 2 * aRadius),
                Fill = aFill,
                Stroke = aStroke,
                StrokeWidth = aStrokeWidth
            };
        }

        /// <summary>
        /// aAngle is passed through unchanged as the shape's rotation in degrees.
        /// </summary>
        private static Drabezo.TorveNo.BusinessLayer.PosLayoutShape Box(RectangleF aRectangle, float aRadius, uint aFill, uint aStroke = 0, float aStrokeWidth = 0, float aAngle = 0)
        {
            return new PosLayoutShape
            {
                Kind = PosLayoutShapeKind.RoundedRect,
                Bounds = aRectangle,
                Radius = aRadius,
                Fill = aFill,
                Stroke = aStroke,
                StrokeWidth = aStrokeWidth,
                Angle = aAngle
            };
        }

        // The chairs (or stools) first, the table on top of them.
        public static System.Collections.Generic.IReadOnlyList<PosLayoutShape> Table(PosTableLayout s)
        {
            var lShapes = new List<PosLayoutShape>();
            for (int i = 0; i < s.Chairs.Count; i++)
            {
                RectangleF lChair = s.Chairs[i];
                if (s.ChairsAreStools)
                {
                    // A stool is two concentric circles: a ChairEdge disc with a ChairFill disc at
                    // 72% of its radius on top, and no rotation. Type 19's 26-square stools give
                    // radii 13 and 9.36.
                    float lRadius = Math.Min(lChair.Width, lChair.Height) / 2;
                    float lCenterX = lChair.X + lChair.Width / 2, lCenterY = lChair.Y + lChair.Height / 2;
                    lShapes.Add(Circle(lCenterX, lCenterY, lRadius, ChairEdge));
                    lShapes.Add(Circle(lCenterX, lCenterY, lRadius * 0.72f, ChairFill));
                }
                else
                {
                    // If ChairAngles is shorter than Chairs, the missing angles default to 0.
                    float lAngle = i < s.ChairAngles.Count ? s.ChairAngles[i] : 0f;
                    lShapes.Add(Box(lChair, s.ChairRadius, ChairFill, 0, 0, lAngle));
                }
            }
            RectangleF lTable = s.Table;
            // Inset by 0.75 and shrunk by 1.5, each edge moves in by half the 1.5 stroke width.
            if (s.IsRound)
                lShapes.Add(new PosLayoutShape { Kind = PosLayoutShapeKind.Ellipse, Bounds = new RectangleF(lTable.X + 0.75f, lTable.Y + 0.75f, lTable.Width - 1.5f, lTable.Height - 1.5f), Fill = TableFill, Stroke = TableEdge, StrokeWidth = 1.5f });
            else
                lShapes.Add(Box(new RectangleF(lTable.X + 0.75f, lTable.Y + 0.75f, lTable.Width - 1.5f, lTable.Height - 1.5f), s.TableRadius, TableFill, TableEdge, 1.5f));
            return lShapes;
        }

        /// <summary>
        /// None, or any value without a case here, returns an empty list.
        /// </summary>
        public static System.Collections.Generic.IReadOnlyList<PosLayoutShape> Decoration(PosTableDecoration aDecoration, float w, float h)
        {
            var lShapes = new List<PosLayoutShape>();
            switch (aDecoration)
            {
                case PosTableDecoration.Flower: Flower(lShapes, w, h); break;
                case PosTableDecoration.Plant: Plant(lShapes, w, h); break;
                case PosTableDecoration.Tree: Tree(lShapes, w, h); break;
                case PosTableDecoration.Planter: Planter(lShapes, w, h); break;
                case PosTableDecoration.Pillar: Pillar(lShapes, w, h); break;
                case PosTableDecoration.Sofa: Sofa(lShapes, w, h); break;
                case PosTableDecoration.Counter: Counter(lShapes, w, h); break;
                case PosTableDecoration.Wall: Wall(lShapes, w, h); break;
                case PosTableDecoration.Door: Door(lShapes, w, h); break;
            }
            return lShapes;
        }

        private static void Wall(List<PosLayoutShape> s, float w, float h)
        {
            // The wall uses the same half-stroke inset as the tables.
            s.Add(Box(new RectangleF(0.75f, 0.75f, w - 1.5f, h - 1.5f), 2f, WallFill, WallEdge, 1.5f));
        }

        private static void Door(List<PosLayoutShape> s, float w, float h)
        {
            // the sill along the bottom, the open leaf standing up from the hinge at the bottom left,
            // and the quarter arc it swings through
            float hx = 4.5f, hy = h - 4f;
            // Maps an angle in degrees and a radius to a point around the hinge (hx, hy),
            // subtracting the sine term so that 90° points up the screen.
            PointF At(double aDeg, float aRadius)
            {
                double lRad = aDeg * Math.PI / 180;
                return new PointF(hx + (float)(Math.Cos(lRad) * aRadius), hy - (float)(Math.Sin(lRad) * aRadius));
            }
            // The leaf is the longest that fits right of and above the hinge with a 2 margin. In
            // the 90 box, hy = 86 and min(83.5, 84) = 83.5, and the chord is 83.5 / cos 22.5° ≈
            // 90.4.
            float lLeaf = Math.Min(w - 2f - hx, hy - 2f), lChord = lLeaf / (float)Math.Cos(Math.PI / 8);
            s.Add(Box(new RectangleF(2f, h - 6f, w - 4f, 4f), 1f, DoorSill));
            s.Add(Box(new RectangleF(2f, hy - lLeaf, 5f, lLeaf), 1.5f, DoorLeaf));
            var lArc = new List<PointF>();
            // Five points at 90°, 67.5°, 45°, 22.5° and 0°, running from the leaf's top to the
            // sill side. The even points lie on the arc of radius lLeaf, and the odd points lie at
            // lChord, where the tangents at their neighbours cross.
            for (int i = 0; i <= 4; i++)
                lArc.Add(At(90d - 22.5d * i, i % 2 == 0 ? lLeaf : lChord));
            s.Add(new PosLayoutShape { Kind = PosLayoutShapeKind.Path, Points = lArc, Closed = false, Stroke = DoorSwing, StrokeWidth = 1.5f });
        }

        private static void Flower(List<PosLayoutShape> s, float w, float h)
        {
            // r leaves a 3 margin inside the smaller side, so the 90 box gives r = 42. The lighter
            // disc at 0.86r (36.12) over the dark one leaves a dark rim about 5.9 wide.
            float cx = w / 2f, cy = h / 2f, r = Math.Min(w, h) / 2 - 3;
            s.Add(Circle(cx, cy, r, LeafDark));
            s.Add(Circle(cx, cy, r * 0.86f, LeafFill));
            // Petal centres are given as fractions of r from the centre. Each petal is a 0.17r
            // circle carrying a 0.06r heart.
            float[,] lPetal = { { -0.45f, -0.35f }, { 0.4f, -0.45f }, { 0.5f, 0.25f }, { -0.1f, 0.5f }, { -0.5f, 0.2f }, { 0.05f, -0.05f } };
            for (int i = 0; i < lPetal.GetLength(0); i++)
            {
                float lx = cx + lPetal[i, 0] * r, ly = cy + lPetal[i, 1] * r;
                s.Add(Circle(lx, ly, r * 0.17f, PetalFill));
                s.Add(Circle(lx, ly, r * 0.06f, HeartFill));
            }
        }

        private static void Plant(List<PosLayoutShape> s, float w, float h)
        {
            float cx = w / 2f, cy = h / 2f, r = Math.Min(w, h) / 2 - 3;
            // Eight leaves sit every 45° in alternating colours. The odd leaves turn a further 0.2
            // rad and are shortened to 0.8r.
            for (int i = 0; i < 8; i++)
            {
                double lAngle = i * Math.PI / 4d + ((i % 2) * 0.2d);
                float lOuter = i % 2 == 0 ? r : r * 0.8f;
                float lx = (float)Math.Cos(lAngle), ly = (float)Math.Sin(lAngle);
                var lTip = new PointF(cx + lx * lOuter, cy + ly * lOuter);
                // (−sin, cos)·0.16r is the direction across the leaf. The side points sit 0.25r
                // out along the leaf and 0.32r to either side, so each leaf runs centre, side,
                // tip, side, centre.
                float lPerp = -ly * r * 0.16f, lPerpX = lx * r * 0.16f;
                float lMidX = cx + lx * r * 0.25f, lMidY = cy + ly * r * 0.25f;
                s.Add(new PosLayoutShape
                {
                    Kind = PosLayoutShapeKind.Path,
                    Points = new[] { new PointF(cx, cy), new PointF(lMidX + lPerp * 2, lMidY + lPerpX * 2), lTip, new PointF(lMidX - lPerp * 2, lMidY - lPerpX * 2), new PointF(cx, cy) },
                    Fill = i % 2 == 0 ? LeafFill : LeafDark
                });
            }
            s.Add(Circle(cx, cy, r * 0.14f, LeafDark));
        }

        private static void Tree(List<PosLayoutShape> s, float w, float h)
        {
            float cx = w / 2f, cy = h / 2f, r = Math.Min(w, h) / 2 - 3;
            // Seven dark circles of radius 0.45r, centred 0.55r out, so the crown's outline
            // reaches r (r = 52 in the 110 box).
            for (int i = 0; i < 7; i++)
            {
                double lAngle = i * (Math.PI * 2) / 7;
                s.Add(Circle(cx + (float)Math.Cos(lAngle) * r * 0.55f, cy + (float)Math.Sin(lAngle) * r * 0.55f, r * 0.45f, LeafDark));
            }
            s.Add(Circle(cx, cy, r * 0.68f, LeafFill));
            // Five dark spots of radius 0.12r sit 0.4r out over the 0.68r lighter core, offset 0.4
            // rad so they don't line up with the outer ring.
            for (int i = 0; i < 5; i++)
            {
                double lAngle = 0.4 + i * (Math.PI * 2) / 5;
                s.Add(Circle(cx + (float)Math.Cos(lAngle) * r * 0.4f, cy + (float)Math.Sin(lAngle) * r * 0.4f, r * 0.12f, LeafDark));
            }
            s.Add(Circle(cx, cy, r * 0.10f, TrunkFill));
        }

        private static void Planter(List<PosLayoutShape> s, float w, float h)
        {
            // Type 23 (160 x 60): the stone is (2,2,156,56) and the soil, inset 6, is
            // (8,8,144,44). lDiameter = 44 x 0.42 = 18.48 is used as each circle's radius. The
            // column count is (int)(144 / 38.808) = 3, with centres at x 32, 80, 128 and y 30, and
            // Max keeps at least one.
            var lBox = new RectangleF(2f, 2f, w - 4f, h - 4f);
            s.Add(Box(lBox, 6f, StoneFill, StoneEdge, 1.5f));
            var lSoil = new RectangleF(lBox.X + 6f, lBox.Y + 6f, lBox.Width - 12f, lBox.Height - 12f);
            s.Add(Box(lSoil, 3f, SoilFill));
            float lDiameter = Math.Max(4f, lSoil.Height * 0.42f);
            int lColumn = Math.Max(1, (int)(lSoil.Width / (lDiameter * 2.1f)));
            for (int j = 0; j < lColumn; j++)
            {
                s.Add(Circle(lSoil.X + lSoil.Width * (j + 0.5f) / lColumn, lSoil.Y + lSoil.Height / 2f, lDiameter,
                    (j % 2 == 0) ? LeafFill : LeafDark));
            }
        }

        private static void Pillar(List<PosLayoutShape> s, float w, float h)
        {
            var lBox = new RectangleF(2f, 2f, w - 4f, h - 4f);
            s.Add(Box(lBox, 3f, StoneFill, StoneEdge, 1.5f));
            // Negative inflation trims 18% of the size from each side: in the 60 box, 56 becomes a
            // 35.84 square at 12.08, drawn as an outline with fill 0.
            lBox.Inflate(-lBox.Width * 0.18f, -lBox.Height * 0.18f);
            s.Add(Box(lBox, 0, 0, StoneEdge, 1.5f));
        }

        private static void Sofa(List<PosLayoutShape> s, float w, float h)
        {
            // the back along the top, two seat cushions between the arms
            float lBack = h * 0.28f, lArm = Math.Min(w * 0.12f, h * 0.30f);
            s.Add(Box(new RectangleF(2f, 2f, w - 4f, h - 4f), 8f, SofaFill));
            // Type 25 (160 x 80): the back is 22.4 and the arm min(19.2, 24) = 19.2. The seat
            // width (160 − 4 − 38.4 − 6)/2 = 55.8 leaves a 2 gap between arm, cushion, cushion and
            // arm. The cushions sit at x 23.2 and 81, from 24.4 down, 49.6 high.
            float lSeatTop = 2 + lBack, lSeatWidth = (w - 4 - 2 * lArm - 6) / 2;
            for (int j = 0; j < 2; j++)
                s.Add(Box(new RectangleF(2 + lArm + 2 + j * (lSeatWidth + 2), lSeatTop, lSeatWidth, h - 4 - lBack - 4), 5f, SofaCushion));
        }

        private static void Counter(List<PosLayoutShape> s, float w, float h)
        {
            // the counter with its top along the upper edge
            s.Add(Box(new RectangleF(2f, 2f, w - 4f, h - 4f), 6f, CounterFill));
            // The top band covers 45% of the inner height and overlaps the body's upper part; type
            // 26 (220 x 70) gives 66 x 0.45 = 29.7.
            s.Add(Box(new RectangleF(2f, 2f, w - 4f, (h - 4f) * 0.45f), 6f, CounterTop));
        }
    }
}
