using Drabezo.TorveNo.DataLayer;
using iText.Html2pdf;
using iText.Html2pdf.Attach;
using iText.Html2pdf.Attach.Impl;
using iText.Html2pdf.Attach.Impl.Tags;
using iText.IO.Image;
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Borders;
using iText.Layout.Element;
using iText.Layout.Properties;
using iText.StyledXmlParser.Node;
using Microsoft.Data.SqlClient;
using QRCoder;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Turns HTML into PDF bytes, trying Chromium first and falling back to the pdfHTML converter;
    /// each path logs why it fell back when a connected user is given.
    /// </summary>
    public class PdfService : IPdfService
    {
        // Page size and margins for the pdfHTML converter, supplied as a CSS @page rule.
        private const string PageStyle = "<style>@page { size: A4; margin: 10mm; }</style>";

        // Connected-user parameter that routes every PDF to the pdfHTML converter
        // instead of Chromium when its value is "itext".
        private const string RendererParameter = "pdf_renderer";
        private const string ITextRendererValue = "itext";

        public Task<byte[]> GeneratePdfAsync(string htmlContent, ConnectedUser aConnectedUser = null)
        {
            // Renders synchronously; the returned task is already complete when the caller gets
            // it.
            return Task.FromResult(GeneratePdf(htmlContent, aConnectedUser));
        }

        public byte[] GeneratePdf(string htmlContent, ConnectedUser aConnectedUser = null)
        {
            byte[] lPdf = TryRenderWithChromium(
                () => ChromiumHtml.ForDocument(htmlContent), aConnectedUser);
            if (lPdf != null) { return lPdf; }

            // The @page rule is prepended only on the pdfHTML path, so A4 with 10mm margins
            // applies there; the Chromium HTML is built separately.
            return RenderWithFallback(aCollapseMargins => ConvertHtml(PageStyle + htmlContent, aCollapseMargins), aConnectedUser);
        }

        // Renders with Chromium unless the connected user's 'pdf_renderer' parameter
        // requests pdfHTML. Returns null to fall back to pdfHTML.
        private static byte[] TryRenderWithChromium(Func<string> aBuildHtml, ConnectedUser aConnectedUser)
        {
            try
            {
                string lRenderer = aConnectedUser?.GetParameterValue(RendererParameter, 0);
                // Comparison ignores case and surrounding spaces, so " IText " also selects
                // pdfHTML; a null user or missing parameter keeps Chromium.
                if (string.Equals(lRenderer?.Trim(), ITextRendererValue, StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }

                if (!ChromiumPdf.IsAvailable)
                {
                    aConnectedUser?.InsertLoggingWarning("PdfService: no Chromium found, rendering with pdfHTML instead");
                    return null;
                }

                // The 60 is passed through to the Chromium renderer unchanged.
                byte[] lPdf = ChromiumPdf.Render(aBuildHtml(), 60);
                if (lPdf == null)
                {
                    aConnectedUser?.InsertLoggingWarning("PdfService: Chromium did not return a pdf, rendering with pdfHTML instead");
                }
                return lPdf;
            }
            catch (Exception lException)
            {
                // Any Chromium failure, including one thrown while building the HTML, is swallowed
                // and logged so the caller still gets a pdfHTML result.
                aConnectedUser?.InsertLoggingWarning($"PdfService: Chromium render failed ({lException.GetType().Name}: {lException.Message}), rendering with pdfHTML instead");
                return null;
            }
        }

        // Renders with full margin collapsing first; when the converter fails, retries
        // without margin collapsing.
        private static byte[] RenderWithFallback(Func<bool, byte[]> aRender, ConnectedUser aConnectedUser)
        {
            try
            {
                return aRender(true);
            }
            catch (Exception lException)
            {
                // If this second attempt also throws, its exception propagates and no warning is
                // logged, since the log call comes after the render.
                byte[] lPdf = aRender(false);
                aConnectedUser?.InsertLoggingWarning($"PdfService: html rendered without margin collapsing after {lException.GetType().Name}: {lException.Message}");
                return lPdf;
            }
        }

        /// <summary>
        /// Signed contract as PDF: Chromium first, then the pdfHTML layout built by
        /// BuildSignedContractPdf with the same margin-collapse retry.
        /// </summary>
        public static byte[] CreateSignedContractPdf(string aContractHtml, string aHeaderText, byte[] aClubLogo, byte[] aSignature, ConnectedUser aConnectedUser = null)
        {
            byte[] lPdf = TryRenderWithChromium(() => ChromiumHtml.ForSignedContract(aContractHtml, aHeaderText, aClubLogo, aSignature), aConnectedUser);
            if (lPdf != null) { return lPdf; }

            return RenderWithFallback(aCollapseMargins => BuildSignedContractPdf(aContractHtml, aHeaderText, aClubLogo, aSignature, aCollapseMargins), aConnectedUser);
        }

        #region Rendering

        /// <summary>
        /// Swaps in a custom worker for the html root only; every other tag keeps the default
        /// worker.
        /// </summary>
        private class NoMarginCollapseTagWorkerFactory : DefaultTagWorkerFactory
        {
            public override ITagWorker GetCustomTagWorker(IElementNode tag, ProcessorContext context)
            {
                if (string.Equals(tag.Name(), "html", StringComparison.OrdinalIgnoreCase))
                {
                    return new NoMarginCollapseHtmlTagWorker(tag, context);
                }
                return base.GetCustomTagWorker(tag, context);
            }
        }

        private class NoMarginCollapseHtmlTagWorker : HtmlTagWorker
        {
            public NoMarginCollapseHtmlTagWorker(IElementNode element, ProcessorContext context)
                : base(element, context)
            {
                // Disabling collapsing on the root element turns it off for the whole converted
                // document, which is the retry path after a collapsing failure.
                GetElementResult().SetProperty(Property.COLLAPSING_MARGINS, false);
            }
        }

        /// <summary>
        /// With collapsing on, the default converter properties are used; otherwise the custom tag
        /// worker factory disables collapsing at the html root.
        /// </summary>
        private static byte[] ConvertHtml(string aHtml, bool aCollapseMargins)
        {
            using (MemoryStream lStream = new MemoryStream())
            {
                if (aCollapseMargins)
                {
                    HtmlConverter.ConvertToPdf(aHtml, lStream);
                }
                else
                {
                    ConverterProperties lProperties = new ConverterProperties();
                    lProperties.SetTagWorkerFactory(new NoMarginCollapseTagWorkerFactory());
                    HtmlConverter.ConvertToPdf(aHtml, lStream, lProperties);
                }
                // ToArray copies the buffer, so the returned bytes stay valid after the stream is
                // disposed.
                return lStream.ToArray();
            }
        }

        private static byte[] BuildSignedContractPdf(string aContractHtml, string aHeaderText, byte[] aClubLogo, byte[] aSignature, bool aCollapseMargins)
        {
            using (MemoryStream lOutputStream = new MemoryStream())
            {
                // The signed contract sizes its own A4 document.
                using (PdfWriter lWriter = new PdfWriter(lOutputStream))
                using (PdfDocument lPdfDocument = new PdfDocument(lWriter))
                {
                    iText.Layout.Document lDocument = new iText.Layout.Document(lPdfDocument, PageSize.A4);
                    // Margins in PDF points, in order top, right, bottom, left: 10 top and bottom,
                    // 15 left and right.
                    lDocument.SetMargins(10, 15, 10, 15);

                    // 1. Create a header table to hold the header text and client logo
                    Table headerTable = new Table(2); // 2 columns: left for text, right for logo
                    headerTable.UseAllAvailableWidth();

                    // 2. Create a cell for the header text
                    var headerTextParagraph = new Paragraph(aHeaderText ?? string.Empty)
                       .SetMarginRight(10) // Slight right margin next to the logo
                       .SetFontSize(10)
                       .SetFontColor(ColorConstants.DARK_GRAY);

                    // Set the font to Arial
                    try
                    {
                        // A standard PDF font name, so creating it needs no font file; a failure
                        // only leaves the default font.
                        PdfFont arialFont = PdfFontFactory.CreateFont("Helvetica"); // Use "Helvetica" as an alternative for Arial
                        headerTextParagraph.SetFont(arialFont);
                    }
                    catch (Exception)
                    {
                        // If the font is not available, continue without setting it
                    }

                    headerTextParagraph.SetTextAlignment(TextAlignment.LEFT);

                    var headerTextCell = new Cell(1, 1)
                        .Add(headerTextParagraph)
                        .SetTextAlignment(TextAlignment.LEFT)
                        .SetHorizontalAlignment(HorizontalAlignment.LEFT)
                        .SetBorder(iText.Layout.Borders.Border.NO_BORDER); // No border for a cleaner look

                    headerTable.AddCell(headerTextCell);

                    // 3. Add the client logo to the header table (if logo exists)
                    if (aClubLogo != null && aClubLogo.Length > 0)
                    {
                        // An empty or null logo skips this cell, leaving the two-column table with
                        // a single cell in its first row.
                        var logoImage = new Image(ImageDataFactory.Create(aClubLogo))
                             .SetTextAlignment(TextAlignment.CENTER);

                        // Adjust the image to fit within the bounds of 70x60
                        logoImage.ScaleToFit(70, 60); // Width 70, Height 60

                        logoImage.SetHorizontalAlignment(HorizontalAlignment.RIGHT)
                                 .SetMarginTop(-5); // Negative margin to move the logo closer to the top
                        var logoCell = new Cell(1, 1)
                             .SetTextAlignment(TextAlignment.RIGHT)
                             .SetPadding(5) // Slight padding around the logo
                             .Add(logoImage);
                        logoCell.SetBorder(iText.Layout.Borders.Border.NO_BORDER); // No border for a clean look
                        headerTable.AddCell(logoCell); // Add logo cell to the header table
                    }

                    // 4. Add the header table to the document
                    lDocument.Add(headerTable);

                    // 5. Render the HTML with the signature placed in its slot when the contract has one.
                    string lSignatureHtml = ChromiumHtml.PlaceSignatureInSlot(aContractHtml, aSignature);
                    // When the contract has no signature slot, the unmodified HTML is converted
                    // and the signature is appended after the content instead.
                    IList<IElement> lHtmlElements = HtmlConverter.ConvertToElements(lSignatureHtml ?? aContractHtml);
                    // Page breaks are recognized by type: HtmlPageBreak instances become area breaks.
                    foreach (IElement lElement in lHtmlElements)
                    {
                        // Matched by type name rather than by type, so any element whose class is
                        // named HtmlPageBreak starts a new page.
                        if (lElement.GetType().Name == "HtmlPageBreak")
                        {
                            lDocument.Add(new AreaBreak(AreaBreakType.NEXT_PAGE));
                        }
                        else
                        {
                            // On the retry path each top-level element also gets collapsing
                            // disabled, mirroring the html-root worker used by ConvertHtml.
                            if (!aCollapseMargins) { lElement.SetProperty(Property.COLLAPSING_MARGINS, false); }
                            // The cast assumes every non-page-break element is a block element;
                            // anything else throws and triggers the fallback retry.
                            lDocument.Add((IBlockElement)lElement); // Add the HTML content
                        }
                    }

                    // 6. Fallback signature below the content.
                    if (lSignatureHtml == null)
                    {
                        // Runs whenever no slot took the signature; the signature bytes are passed
                        // to the image factory as given.
                        var lSignImage = new Image(ImageDataFactory.Create(aSignature))
                           .SetTextAlignment(TextAlignment.RIGHT)
                           .SetMarginLeft(10).SetMarginRight(10);
                        lSignImage.SetWidth(200);
                        lSignImage.SetHorizontalAlignment(HorizontalAlignment.RIGHT);
                        lDocument.Add(lSignImage);
                    }

                    // The document must be closed before ToArray so the PDF trailer is written to
                    // the stream.
                    lDocument.Close();
                }

                return lOutputStream.ToArray();
            }
        }

        #endregion
    }
}
