using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// PDF page event responsible for rendering the invoice footer on every page.
    /// The footer consists of a grey separator line, a free-form info text on the
    /// bottom left and a "Powered by" label followed by a logo on the bottom right.
    /// The whole block is resilient to too many footer lines: only the first
    /// <see cref="FooterMaxLines"/> lines are rendered, and the page margin is enlarged
    /// (through <see cref="CalculateRequiredBottomMargin"/>) to always leave enough
    /// room for the footer without overlapping the rest of the invoice.
    /// </summary>
    public class PdfFooterEventInvoice : PdfPageEventHelper
    {
        /// <summary>
        /// Maximum number of footer lines rendered under the grey line. Extra lines
        /// are silently ignored to guarantee a bounded footer height matching the
        /// pre-computed page margin.
        /// </summary>
        private const int FooterMaxLines = 5;

        /// <summary>
        /// Font size in points used for the footer text.
        /// </summary>
        private const float FooterFontSize = 9f;

        /// <summary>
        /// Vertical distance in points between two consecutive footer lines.
        /// </summary>
        private const float FooterLineSpacing = 13.5f;

        /// <summary>
        /// Lower-bound height reserved for the footer text block, even when the text
        /// is empty or only a couple of lines.
        /// </summary>
        private const float FooterMinTextHeight = 20f;

        /// <summary>
        /// Distance between the printable bottom edge of the sheet and the footer row.
        /// </summary>
        private const float FooterBottomGap = 10f;

        /// <summary>
        /// Vertical gap between the top of the footer text block and the grey line
        /// drawn by this event.
        /// </summary>
        private const float FooterTopGap = 20f;

        /// <summary>Additional pad kept above the footer so the page content does not touch the grey line.</summary>
        private const float FooterSafetyPad = 10f;

        private readonly iTextSharp.text.Image _footerImage;
        private readonly Invoice _invoice;

        /// <summary>
        /// Builds the footer lines that must be rendered for an invoice. Placeholders
        /// are replaced through <see cref="Club.ReplaceWithClubInfo"/> and the result is
        /// split into raw lines; no maximum is applied here, callers decide how many
        /// lines they want to keep.
        /// </summary>
        private static string[] BuildFooterLines(Invoice invoice)
        {
            // A missing invoice, club or relation yields no lines instead of throwing.
            string footerText = invoice?.Club?.ReplaceWithClubInfo(invoice.Relation?.FooterText, null);

            // Splitting on both CR and LF with empty entries removed turns CRLF into one break and
            // drops blank lines.
            return (footerText ?? string.Empty)
                .Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Creates the font used for the footer text.
        /// </summary>
        private static Font CreateFooterFont()
        {
            return new Font(
                BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false),
                FooterFontSize,
                Font.NORMAL,
                BaseColor.Gray);
        }
        /// <summary>
        /// Footer text uses only the left half up to half the right edge, leaving room for the
        /// "Powered by" block on the right.
        /// </summary>
        private static float FooterColumnRight(float right)
        {
            return right / 2;
        }

        /// <summary>
        /// Builds an iTextSharp <see cref="Phrase"/> out of the first
        /// <see cref="FooterMaxLines"/> entries of <paramref name="lines"/>, all rendered
        /// with the same font (lines are joined with line feeds, which
        /// iTextSharp's <see cref="ColumnText"/> honours for line breaks).
        /// </summary>
        private static Phrase BuildFooterPhrase(string[] lines, Font font)
        {
            // Leading equals FooterLineSpacing so the drawn rows match the height the margin math
            // reserves.
            Phrase phrase = new Phrase(FooterLineSpacing);
            // Lines past the fifth are dropped here, which bounds both the measured and the drawn
            // height.
            string textChunk = string.Join("\n", lines.Take(FooterMaxLines));
            phrase.Add(new Chunk(textChunk, font));

            return phrase;
        }

        /// <summary>
        /// Dry-runs the footer layout (without drawing anything) to determine how many
        /// lines the paragraph actually needs once it is wrapped to the column width.
        /// Returns <c>0</c> when nothing would be drawn.
        /// </summary>
        private static int CountRenderedLines(string[] lines, Font font, float left, float right)
        {
            // Nothing to lay out; the text block then uses only FooterMinTextHeight.
            if (lines.Length == 0)
            {
                return 0;
            }

            ColumnText countColumn = new ColumnText(null);
            // Very tall throwaway column so no line is cut by height; only wrapping at the
            // half-page width decides the count.
            countColumn.SetSimpleColumn(left, 0, FooterColumnRight(right), 10000);
            countColumn.AddText(BuildFooterPhrase(lines, font));
            // Simulation mode counts the lines without drawing, so the null canvas is never
            // touched.
            countColumn.Go(true);

            // Counts wrapped lines, which can exceed the input line count, since long lines wrap
            // onto more rows.
            return countColumn.LinesWritten;
        }

        /// <summary>
        /// Computes the minimum bottom margin (in points) that must be applied to keep
        /// the invoice body above the footer rendered by this event, given the
        /// footer text that will actually be drawn. The result honours the
        /// <see cref="FooterMinTextHeight"/> minimum and uses the same bottom gap/top
        /// gap/safety pad as the event so the document margin automatically grows when
        /// more footer lines are present.
        /// </summary>
        public static float CalculateRequiredBottomMargin(Invoice invoice, float left, float right)
        {
            // Starts at the maximum so a failed measurement reserves the tallest footer, 67.5
            // points of text.
            int linesCount = FooterMaxLines;
            try
            {
                linesCount = CountRenderedLines(BuildFooterLines(invoice), CreateFooterFont(), left, right);
            }
            catch
            {
                // Keep the maximum height when the lines cannot be measured.
            }

            // Must match the height math in OnEndPage, or the body and footer overlap. Example: 3
            // lines give 40.5, so the margin is 10 + 40.5 + 20 + 10 = 80.5.
            float textHeight = Math.Max(linesCount * FooterLineSpacing, FooterMinTextHeight);

            return FooterBottomGap + textHeight + FooterTopGap + FooterSafetyPad;
        }

        public string[] FooterLines { get; set; } = Array.Empty<string>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFooterEventInvoice"/> class
        /// from an in-memory <see cref="System.Drawing.Image"/>.
        /// </summary>
        /// <param name="footerLogo">Logo image drawn after the "Powered by" label at the bottom right of the footer.</param>
        /// <param name="invoice">Invoice whose Club/Relation carry footer metadata.</param>
        public PdfFooterEventInvoice(System.Drawing.Image footerLogo, Invoice invoice)
        {
            _invoice = invoice;
            FooterLines = BuildFooterLines(invoice);

            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
 
            {
                // Re-encoded as PNG so iTextSharp gets a format it can read whatever the source
                // image was.
                footerLogo.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                _footerImage = iTextSharp.text.Image.GetInstance(memoryStream.ToArray());
                // Initial fit into 60x10 points; OnEndPage rescales to the size it computes.
                _footerImage.ScaleToFit(60f, 10f);
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="PdfFooterEventInvoice"/> class
        /// from raw image bytes (e.g. already rendered into a byte array).
        /// </summary>
        public PdfFooterEventInvoice(byte[] footerLogo, Invoice invoice)
        {
            _invoice = invoice;
            FooterLines = BuildFooterLines(invoice);

            _footerImage = iTextSharp.text.Image.GetInstance(footerLogo);
            _footerImage.ScaleToFit(60f, 10f);
        }

        /// <summary>
        /// Renders the footer (grey line, optional text rows, "Powered by" label and logo)
        /// at the bottom of every page. The grey line is drawn at a fixed distance from the
        /// physical bottom of the sheet (not from the configurable
        /// <see cref="Document.BottomMargin"/>); the footer text is clipped to the first
        /// <see cref="FooterMaxLines"/> lines as a safety net so it never spills under
        /// the page extremities, regardless of the paragraph content the merchant
        /// configured. The document margin is enlarged beforehand through
        /// <see cref="CalculateRequiredBottomMargin"/> so the page content never overlaps
        /// the footer.
        /// </summary>
        public override void OnEndPage(PdfWriter writer, iTextSharp.text.Document document)
        {
            PdfContentByte cb = writer.DirectContent;
            float left = document.LeftMargin;
            float right = document.PageSize.Width - document.RightMargin;

            Font footerFont = CreateFooterFont();
            BaseFont footerBase = footerFont.BaseFont;
            float fontSize = footerFont.Size;
            float lineSpacing = FooterLineSpacing;

            // Measured again per page with this page's margins, so the grey line sits where
            // CalculateRequiredBottomMargin expected when both get the same left and right.
            int germaneRow = CountRenderedLines(FooterLines, footerFont, left, right);
            float textHeight = Math.Max(germaneRow * lineSpacing, FooterMinTextHeight);
            float bottomRow = document.PageSize.GetBottom(FooterBottomGap);
            // The grey line is fixed from the sheet's bottom edge, not from Document.BottomMargin;
            // only the reserved margin keeps body text off it.
            float lineY = bottomRow + textHeight + FooterTopGap;

            cb.SetLineWidth(1f);
            cb.SetColorStroke(new BaseColor(235, 235, 235));
            cb.MoveTo(left, lineY);
            cb.LineTo(right, lineY);
            cb.Stroke();

            // With no lines only the grey line and "Powered by" block are drawn.
            if (germaneRow > 0)
            {
                Phrase textPhrase = BuildFooterPhrase(FooterLines, footerFont);
                ColumnText textColumn = new ColumnText(cb);
                // The column runs from the bottom row up to the grey line, so text can never pass
                // above it.
                textColumn.SetSimpleColumn(left, bottomRow, FooterColumnRight(right), lineY);
                textColumn.AddText(textPhrase);
                textColumn.Go();
            }

            string poweredBy = "Powered by ";
            float logoH = footerFont.Size;
            // Width follows the logo's aspect ratio at a height equal to the font size, e.g. a
            // 300x50 image at 9pt gives 54 x 9 points.
            float logoW = _footerImage.Width / _footerImage.Height * footerFont.Size;

            float poweredWith = footerBase.GetWidthPoint(poweredBy, fontSize);
            float logoWithCopy = poweredWith + logoW;
            float rightStart = right - logoWithCopy;

            // Centres the logo row vertically within the text block height.
            float logoRowY = bottomRow + (textHeight - logoH) / 2;

            // Align vertically via font metrics.
            float baselineCenter = logoRowY + logoH / 2;
            float ascent = footerBase.GetAscentPoint(poweredBy, fontSize);
            float descent = footerBase.GetDescentPoint(poweredBy, fontSize);
            // Puts the label's baseline so its ink box, ascent down to the negative descent, is
            // centred on the logo's middle.
            float baselineY = (baselineCenter - (ascent - descent) / 2 - descent);

            ColumnText.ShowTextAligned(cb,Element.ALIGN_LEFT, new Phrase(poweredBy, footerFont), rightStart, baselineY,0);
            // ScaleAbsolute changes the shared image each page; the width comes from the unscaled
            // Width and Height, so repeated pages get the same size.
            _footerImage.ScaleAbsolute(logoW, logoH);
            _footerImage.SetAbsolutePosition(rightStart + poweredWith, logoRowY);
            cb.AddImage(_footerImage);
        }
    }
}
