/*
 * Draws one of several small vector icons into a table cell's line canvas, with the icon chosen by
 * the PdfInfoIcon value given at construction. Material gets a bar-and-blocks glyph drawn without
 * a badge. Start, Movement and End each get a grey disc with a glyph drawn on top of it; any other
 * value draws only the disc. Every path is drawn between SaveState and RestoreState, so stroke
 * settings don't carry over to later cells.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Paints a small glyph inside a PdfPCell's line canvas — PDF has no icon fonts,
    /// so the icons are drawn as vector shapes.
    /// </summary>
    public class PdfInfoIconEvent : IPdfPCellEvent
    {
        private static readonly BaseColor DiscColor = new BaseColor(233, 236, 240);   // soft grey badge
        private static readonly BaseColor GlyphColor = new BaseColor(90, 98, 110);    // grey glyph

        private readonly PdfInfoIcon _icon;

        public PdfInfoIconEvent(PdfInfoIcon icon) { _icon = icon; }

        public void CellLayout(PdfPCell cell, Rectangle rect, PdfContentByte[] canvases)
        {
            // The line canvas is drawn above the background canvas that the card and border events
            // paint on, so a cell fill does not cover the icon.
            PdfContentByte cb = canvases[PdfPTable.LINECANVAS];
            cb.SaveState();
            cb.SetColorStroke(GlyphColor);
            cb.SetLineWidth(1f);
            cb.SetLineCap(PdfContentByte.LINE_CAP_ROUND);
            cb.SetLineJoin(PdfContentByte.LINE_JOIN_ROUND);
            if (_icon == PdfInfoIcon.Material)
            {
                // A horizontal bar between two tall and two short end blocks,
                // drawn without a badge.
                float gx = rect.Left + 1f, gcy = (rect.Top + rect.Bottom) / 2;
                cb.MoveTo(gx + 4f, gcy);
                cb.LineTo(gx + 10f, gcy);
                cb.Stroke();
                cb.SetColorFill(GlyphColor);
                cb.RoundRectangle(gx + 2f, gcy - 3.5f, 2f, 7f, 0.6f);
                cb.RoundRectangle(gx + 10f, gcy - 3.5f, 2f, 7f, 0.6f);
                cb.RoundRectangle(gx, gcy - 2f, 1.6f, 4f, 0.5f);
                cb.RoundRectangle(gx + 12.4f, gcy - 2f, 1.6f, 4f, 0.5f);
                // A single Fill paints all four rectangle paths at once. The state is restored
                // here because this branch returns early.
                cb.Fill();
                cb.RestoreState();
                return;
            }
            // The disc's centre sits 11 pt in from the left and top edges, and its radius of 10.5
            // makes it reach 21.5 pt into the cell.
            float cx = rect.Left + 11f, cy = rect.Top - 11f;
            cb.SetColorFill(DiscColor);
            cb.Circle(cx, cy, 10.5f);
            cb.Fill();
            switch (_icon)
            {
                case PdfInfoIcon.Start:
                    // Rounded rectangle with three short lines inside.
                    cb.RoundRectangle(cx - 3.6f, cy - 4.6f, 7.2f, 9.2f, 1f);
                    // The outline is stroked at 1 pt first. The three inner lines, at cy+2, cy and
                    // cy−2 and each 3.6 pt wide, are then stroked together at 0.7 pt.
                    cb.Stroke();
                    for (int i = 0; i < 3; i++)
                    {
                        float ly = cy + 2f - i * 2f;
                        cb.MoveTo(cx - 1.8f, ly);
                        cb.LineTo(cx + 1.8f, ly);
                    }
                    cb.SetLineWidth(0.7f);
                    cb.Stroke();
                    break;
                case PdfInfoIcon.Movement:
                    // Right-pointing triangle: ▷.
                    cb.MoveTo(cx - 2.4f, cy + 4f);
                    cb.LineTo(cx + 3.8f, cy);
                    cb.LineTo(cx - 2.4f, cy - 4f);
                    // ClosePathStroke adds the third side back to the starting point.
                    cb.ClosePathStroke();
                    break;
                case PdfInfoIcon.End:
                    // Flag on a pole.
                    cb.MoveTo(cx - 3f, cy - 5f);
                    cb.LineTo(cx - 3f, cy + 5f);
                    cb.LineTo(cx + 4f, cy + 2.6f);
                    cb.LineTo(cx - 3f, cy + 0.2f);
                    cb.Stroke();
                    break;
            }
            cb.RestoreState();
        }
    }
}
