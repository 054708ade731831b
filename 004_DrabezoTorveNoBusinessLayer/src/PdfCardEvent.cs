using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Paints a rounded-rectangle card behind a PdfPCell: a filled background and/or a
    /// border, optionally inset from the cell's box so the card floats within a
    /// padded area.
    /// </summary>
    public class PdfCardEvent : IPdfPCellEvent
    {
        private readonly BaseColor _fill;   // may be null — no fill
        private readonly BaseColor _stroke; // may be null — no border
        private readonly float _radius;
        private readonly float _insetX;
        private readonly float _insetY;

        public PdfCardEvent(BaseColor fill, BaseColor stroke, float radius, float insetX = 0f, float insetY = 0f)
        {
            _fill = fill;
            _stroke = stroke;
            _radius = radius;
            _insetX = insetX;
            _insetY = insetY;
        }

        public void CellLayout(PdfPCell cell, Rectangle rect, PdfContentByte[] canvases)
        {
            // The background canvas is painted before the cell's text, so the card stays behind
            // the content.
            PdfContentByte cb = canvases[PdfPTable.BACKGROUNDCANVAS];
            cb.SaveState();
            // Insets shrink the card on both sides: a 100 pt wide cell with insetX 4 gives a 92 pt
            // card starting 4 pt in.
            cb.RoundRectangle(rect.Left + _insetX, rect.Bottom + _insetY,
                              rect.Width - 2 * _insetX, rect.Height - 2 * _insetY, _radius);
            if (_fill != null) cb.SetColorFill(_fill);
            if (_stroke != null)
            {
                cb.SetLineWidth(0.75f);
                cb.SetColorStroke(_stroke);
            }
            // The path is ended exactly once; with neither colour set no paint operator runs and
            // the path is left unpainted.
            if (_fill != null && _stroke != null) cb.FillStroke();
            else if (_fill != null) cb.Fill();
            else if (_stroke != null) cb.Stroke();
            // Paired with SaveState so colour and line width do not leak into later cells drawn on
            // the same canvas.
            cb.RestoreState();
        }
    }
}
