// Stand-in for Spire.Pdf.Graphics: a bitmap with its JPEG quality, a template of another document's page and a
// page canvas that draws templates when the document is saved, through iTextSharp.LGPLv2.Core.
using System.Collections.Generic;
using System.Drawing;
using S = iTextSharp.text.pdf;

namespace Spire.Pdf.Graphics
{
    public class PdfBitmap
    {
        public PdfBitmap(Image aImage)
        {
            Image = aImage;
        }

        internal Image Image { get; }

        /// <summary>
        /// JPEG quality, 0 to 100.
        /// </summary>
        public long Quality { get; set; } = 75;
    }

    public class PdfTemplate
    {
        internal PdfTemplate(S.PdfReader aReader, int aPage, float aWidth, float aHeight)
        {
            Reader = aReader;
            Page = aPage;
            Width = aWidth;
            Height = aHeight;
        }

        internal S.PdfReader Reader { get; }

        internal int Page { get; }

        public float Width { get; }

        public float Height { get; }
    }

    public class PdfCanvas
    {
        private readonly List<KeyValuePair<PdfTemplate, PointF>> mTemplates = new List<KeyValuePair<PdfTemplate, PointF>>();

        /// <summary>
        /// Draws the template with its top-left corner at the point (points from the page's top-left).
        /// </summary>
        public void DrawTemplate(PdfTemplate aTemplate, PointF aLocation)
        {
            mTemplates.Add(new KeyValuePair<PdfTemplate, PointF>(aTemplate, aLocation));
        }

        internal void WriteTo(S.PdfStamper aStamper, int aPage, float aPageHeight)
        {
            foreach (KeyValuePair<PdfTemplate, PointF> lEntry in mTemplates)
            {
                S.PdfImportedPage lImported = aStamper.GetImportedPage(lEntry.Key.Reader, lEntry.Key.Page);
                float lBottom = aPageHeight - lEntry.Value.Y - lEntry.Key.Height;
                aStamper.GetOverContent(aPage).AddTemplate(lImported, lEntry.Value.X, lBottom);
            }
        }
    }
}
