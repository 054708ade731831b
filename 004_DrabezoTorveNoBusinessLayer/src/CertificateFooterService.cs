/*
 * Draws a footer on each PDF page by handling iTextSharp's end-of-page event, with an optional
 * club logo at the left margin and three gray lines of club text to its right. The constructor
 * prepares the font and the logo once, and OnEndPage then places them in absolute coordinates
 * below the bottom margin.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

public class CertificateFooterService : PdfPageEventHelper
{
    public CertificateFooterService(
    byte[] logoBytes, string clubName, string clubAddress, string clubVat, BaseFont calibri)
    {
        _clubName = clubName;
        _clubAddress = clubAddress;
        _clubVat = clubVat;
        // The text is 9 pt Calibri in a light gray of RGB 190, 190, 190.
        _textFont = new Font(calibri, 9, Font.NORMAL, new BaseColor(190, 190, 190));

        if (logoBytes != null)
        {
            _logo = Image.GetInstance(logoBytes);

            // The logo is resized again to 26 points on every page, so this first size never
            // reaches the output.
            _logo.ScaleToFit(28, 28);
        }
    }

    readonly string _clubName;
    readonly string _clubAddress;
    readonly string _clubVat;
    readonly Image _logo;
    readonly Font _textFont;

    public override void OnEndPage(PdfWriter writer, Document document)
    {
        var cb = writer.DirectContent;

        float x = document.LeftMargin;
        // With a bottom margin of 36, the logo's lower edge sits at y = 6.
        float y = document.BottomMargin - 30;

        // ---- LOGO ----
        float logoSize = 26;

        if (_logo != null)
        {
            _logo.ScaleToFit(26, logoSize);
            _logo.SetAbsolutePosition(x, y);

            cb.AddImage(_logo);
        }

        // ---- TEXT RECHTS ----
        float textX = x + logoSize + 10;
        // The text sits 36 points right of the margin even when there is no logo; for y = 6, the
        // lines fall at 27, 17 and 7.
        float textY = y + logoSize / 2 + 8;

        ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT,
            new Phrase(_clubName, _textFont),
            textX, textY, 0);

        ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT,
            new Phrase(_clubAddress, _textFont),
            textX, textY - 10, 0);

        ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT,
            new Phrase(_clubVat, _textFont),
            textX, textY - 20, 0);
    }
}
