// Stand-in for Spire.Pdf's page: its images (JPEG and 8-bit RGB/grey Flate images) read and written through
// iTextSharp.LGPLv2.Core, a template of the page, and a canvas that collects templates drawn on it.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Spire.Pdf.Exporting;
using Spire.Pdf.Graphics;
using S = iTextSharp.text.pdf;

namespace Spire.Pdf
{
    public class PdfPageBase
    {
        private readonly PdfDocument mDocument;

        internal PdfPageBase(PdfDocument aDocument, int aNumber)
        {
            mDocument = aDocument;
            Number = aNumber;
        }

        internal int Number { get; }

        public PdfCanvas Canvas { get; } = new PdfCanvas();

        public PdfImageInfo[] ImagesInfo => ImageStreams().Select((s, i) => new PdfImageInfo(i)).ToArray();

        /// <summary>
        /// A template showing this page, to be drawn on pages of another document.
        /// </summary>
        public PdfTemplate CreateTemplate()
        {
            iTextSharp.text.Rectangle lSize = mDocument.Reader.GetPageSize(Number);
            return new PdfTemplate(mDocument.Reader, Number, lSize.Width, lSize.Height);
        }

        public Image[] ExtractImages()
        {
            return ImageStreams().Select(Decode).ToArray();
        }

        /// <summary>
        /// Replaces the image at the index (in ExtractImages order) with the bitmap, stored as JPEG at its quality.
        /// </summary>
        public void ReplaceImage(int aIndex, PdfBitmap aBitmap)
        {
            S.PrStream lStream = ImageStreams()[aIndex];
            ImageCodecInfo lCodec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
            using (EncoderParameters lParameters = new EncoderParameters(1))
            using (Bitmap lRgb = new Bitmap(aBitmap.Image.Width, aBitmap.Image.Height, PixelFormat.Format24bppRgb))
            using (MemoryStream lJpeg = new MemoryStream())
            {
                using (System.Drawing.Graphics lGraphics = System.Drawing.Graphics.FromImage(lRgb))
                {
                    lGraphics.Clear(Color.White);
                    lGraphics.DrawImage(aBitmap.Image, 0, 0, lRgb.Width, lRgb.Height);
                }

                lParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, aBitmap.Quality);
                lRgb.Save(lJpeg, lCodec, lParameters);
                lStream.SetData(lJpeg.ToArray(), false);
                lStream.Put(S.PdfName.Filter, S.PdfName.Dctdecode);
                lStream.Remove(S.PdfName.Decodeparms);
                lStream.Put(S.PdfName.Width, new S.PdfNumber(lRgb.Width));
                lStream.Put(S.PdfName.Height, new S.PdfNumber(lRgb.Height));
                lStream.Put(S.PdfName.Colorspace, S.PdfName.Devicergb);
                lStream.Put(S.PdfName.Bitspercomponent, new S.PdfNumber(8));
            }
        }

        /// <summary>
        /// Deflates the image at the index at the best level when it is not already JPEG or Flate compressed.
        /// </summary>
        public bool TryCompressImage(int aIndex)
        {
            S.PrStream lStream = ImageStreams()[aIndex];
            if (lStream.Get(S.PdfName.Filter) != null)
            {
                return false;
            }

            lStream.SetData(S.PdfReader.GetStreamBytesRaw(lStream), true, 9);
            return true;
        }

        private List<S.PrStream> ImageStreams()
        {
            List<S.PrStream> lImages = new List<S.PrStream>();
            S.PdfDictionary lPage = mDocument.Reader.GetPageN(Number);
            S.PdfDictionary lResources = S.PdfReader.GetPdfObject(lPage.Get(S.PdfName.Resources)) as S.PdfDictionary;
            S.PdfDictionary lObjects = lResources == null ? null : S.PdfReader.GetPdfObject(lResources.Get(S.PdfName.Xobject)) as S.PdfDictionary;
            if (lObjects == null)
            {
                return lImages;
            }

            foreach (S.PdfName lKey in lObjects.Keys)
            {
                if (S.PdfReader.GetPdfObject(lObjects.Get(lKey)) is S.PrStream lStream
                    && S.PdfName.Image.Equals(S.PdfReader.GetPdfObject(lStream.Get(S.PdfName.Subtype)))
                    && CanDecode(lStream))
                {
                    lImages.Add(lStream);
                }
            }

            return lImages;
        }

        private static bool CanDecode(S.PrStream aStream)
        {
            S.PdfObject lFilter = S.PdfReader.GetPdfObject(aStream.Get(S.PdfName.Filter));
            if (S.PdfName.Dctdecode.Equals(lFilter))
            {
                return true;
            }

            S.PdfObject lSpace = S.PdfReader.GetPdfObject(aStream.Get(S.PdfName.Colorspace));
            S.PdfNumber lBits = S.PdfReader.GetPdfObject(aStream.Get(S.PdfName.Bitspercomponent)) as S.PdfNumber;
            return (lFilter == null || S.PdfName.Flatedecode.Equals(lFilter))
                && (S.PdfName.Devicergb.Equals(lSpace) || S.PdfName.Devicegray.Equals(lSpace))
                && lBits != null && lBits.IntValue == 8;
        }

        private static Image Decode(S.PrStream aStream)
        {
            if (S.PdfName.Dctdecode.Equals(S.PdfReader.GetPdfObject(aStream.Get(S.PdfName.Filter))))
            {
                using (MemoryStream lJpeg = new MemoryStream(S.PdfReader.GetStreamBytesRaw(aStream)))
                {
                    return new Bitmap(Image.FromStream(lJpeg));
                }
            }

            int lWidth = ((S.PdfNumber)S.PdfReader.GetPdfObject(aStream.Get(S.PdfName.Width))).IntValue;
            int lHeight = ((S.PdfNumber)S.PdfReader.GetPdfObject(aStream.Get(S.PdfName.Height))).IntValue;
            int lComponents = S.PdfName.Devicergb.Equals(S.PdfReader.GetPdfObject(aStream.Get(S.PdfName.Colorspace))) ? 3 : 1;
            byte[] lSamples = S.PdfReader.GetStreamBytes(aStream);
            Bitmap lBitmap = new Bitmap(lWidth, lHeight, PixelFormat.Format24bppRgb);
            BitmapData lBits = lBitmap.LockBits(new Rectangle(0, 0, lWidth, lHeight), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
            byte[] lRow = new byte[lBits.Stride];
            for (int y = 0; y < lHeight; y++)
            {
                for (int x = 0; x < lWidth; x++)
                {
                    int lAt = (y * lWidth + x) * lComponents;
                    byte r = lAt < lSamples.Length ? lSamples[lAt] : (byte)0;
                    byte g = lComponents == 3 && lAt + 1 < lSamples.Length ? lSamples[lAt + 1] : r;
                    byte b = lComponents == 3 && lAt + 2 < lSamples.Length ? lSamples[lAt + 2] : r;
                    lRow[x * 3] = b;
                    lRow[x * 3 + 1] = g;
                    lRow[x * 3 + 2] = r;
                }

                Marshal.Copy(lRow, 0, lBits.Scan0 + y * lBits.Stride, lBits.Stride);
            }

            lBitmap.UnlockBits(lBits);
            return lBitmap;
        }
    }
}

namespace Spire.Pdf.Exporting
{
    public class PdfImageInfo
    {
        internal PdfImageInfo(int aIndex)
        {
            Index = aIndex;
        }

        /// <summary>
        /// The image's place among the page's images, as used by ReplaceImage and TryCompressImage.
        /// </summary>
        public int Index { get; }
    }
}
