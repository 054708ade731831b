using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.IO;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Per-page footer: a small club logo (when one is supplied) on the left, the club
    /// name over the club address, and a "Created on dd/MM/yyyy HH:mm" stamp on the
    /// right.
    /// </summary>
    public class PdfFooterEvent : PdfPageEventHelper
    {
        /// <summary>
        /// The logo is converted once here and the same instance is placed on every page, so each
        /// page repeats one image rather than re-encoding it.
        /// </summary>
        private readonly iTextSharp.text.Image _footerImage;
        private readonly string _clubName;
        private readonly string _clubAddress;
        private readonly DateTime _createdDate;
        private readonly float _imageHeight;
        public PdfFooterEvent(System.Drawing.Image footerLogo, string clubName, string clubAddress, DateTime createdDate)
        {
            _clubName = clubName;
            _clubAddress = clubAddress;
            _createdDate = createdDate;
            //Size of footer logo and club address
            _imageHeight = 16f;
            if (footerLogo != null)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // iTextSharp cannot take a System.Drawing image directly, so it is saved as
                    // PNG bytes first; PNG keeps any transparency in the logo.
                    footerLogo.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                    _footerImage = iTextSharp.text.Image.GetInstance(ms.ToArray());
                    _footerImage.ScaleAbsolute(_imageHeight, _imageHeight);
                }
            }
        }

        public override void OnEndPage(PdfWriter writer, iTextSharp.text.Document document)
        {
            PdfContentByte cb = writer.DirectContent;
            float left = document.LeftMargin + 2;
            float right = document.PageSize.Width - document.RightMargin;
            // Measured from the page edge rather than the bottom margin, so the footer sits in the
            // margin area below the body text.
            float y = document.PageSize.GetBottom(0) + 8;
            BaseFont bf = BaseFont.CreateFont("Helvetica", BaseFont.CP1252, false);
            float nameSize = _imageHeight * 0.44f; // ≈ 7 pt
            float addressSize = _imageHeight * 0.36f; // ≈ 6 pt
            float dateSize = _imageHeight * 0.28f; // ≈ 4.5 pt
            Font nameFont = new Font(bf, nameSize, Font.NORMAL, BaseColor.DarkGray);
            Font addressFont = new Font(bf, addressSize, Font.NORMAL, new BaseColor(97, 97, 97));
            Font dateFont = new Font(bf, dateSize, Font.NORMAL, new BaseColor(153, 153, 153));
            // Logo and the two-line address share one band near the page bottom.
            float bandBottom = y + 2;
            if (_footerImage != null)
            {
                _footerImage.SetAbsolutePosition(left, bandBottom);
                cb.AddImage(_footerImage);
            }
            // The text starts 4 pt to the right of the logo, centred on the logo's middle.
            float textX = left + _imageHeight + 4;
            // With a 16 pt band and 7.04 pt name: 2 + 8 - 3.52 = 6.48 pt above y; the name is
            // drawn 3 pt above that and the address 5.76 - 3 pt below it.
            float textMidY = bandBottom + _imageHeight / 2 - nameSize / 2;
            ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase(_clubName, nameFont), textX, textMidY + 3, 0);
            ColumnText.ShowTextAligned(cb, Element.ALIGN_LEFT, new Phrase(_clubAddress, addressFont), textX, textMidY - addressSize + 3, 0);
            // The stamp uses the time given to the constructor, so every page of one report shows
            // the same moment.
            ColumnText.ShowTextAligned(cb, Element.ALIGN_RIGHT, new Phrase("Created on  " + _createdDate.ToString("dd/MM/yyyy HH:mm"), dateFont), right, y + 3.5f, 0);
        }
    }
}
