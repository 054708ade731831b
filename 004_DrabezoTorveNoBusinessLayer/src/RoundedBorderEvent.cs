/*
 * Draws a light grey 1 pt rounded border with a corner radius of 8 on a cell's background canvas,
 * inset from the cell's edges. When a background colour is given, the same rectangle is filled
 * first and then stroked, so the border sits on top of the fill.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Paints a rounded-rectangle border (and optional fill) around a PdfPCell,
    /// drawn in the cell's background canvas.
    /// </summary>
    public class RoundedBorderEvent : IPdfPCellEvent
    {
        /// <summary>
        /// The inset applies to all sides: with an inset of 2, a 100×40 cell gets a 96×36 rectangle
        /// that starts 2 pt in from the cell's lower-left corner.
        /// </summary>
        private readonly float _inset;
        private readonly BaseColor _background;   // may be null — border only

        public RoundedBorderEvent(float inset = 2f, BaseColor background = null)
        {
            _inset = inset;
            _background = background;
        }

        public void CellLayout(PdfPCell cell, Rectangle rect, PdfContentByte[] canvases)
        {
            if (_background != null)
            {
                PdfContentByte bg = canvases[PdfPTable.BACKGROUNDCANVAS];
                bg.SaveState();
                bg.SetColorFill(_background);
                bg.RoundRectangle(rect.Left + _inset, rect.Bottom + _inset,
                                  rect.Width - 2 * _inset, rect.Height - 2 * _inset, 8f);
                // Fill uses up the current path, so the rectangle has to be traced again below
                // before it can be stroked.
                bg.Fill();
                bg.SetLineWidth(1f);
                bg.SetColorStroke(new BaseColor(235, 235, 235));
                bg.RoundRectangle(rect.Left + _inset, rect.Bottom + _inset,
                                  rect.Width - 2 * _inset, rect.Height - 2 * _inset, 8f);
                bg.Stroke();
                bg.RestoreState();
            }
            else
            {
                // Border only, no fill.
                PdfContentByte cb = canvases[PdfPTable.BACKGROUNDCANVAS];
                cb.SaveState();
                cb.SetLineWidth(1f);
                cb.SetColorStroke(new BaseColor(235, 235, 235));
                cb.RoundRectangle(rect.Left + _inset, rect.Bottom + _inset,
                                  rect.Width - 2 * _inset, rect.Height - 2 * _inset, 8f);
                cb.Stroke();
                cb.RestoreState();
            }
        }
    }
}
