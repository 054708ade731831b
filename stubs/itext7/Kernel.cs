// Stand-in for iText 7 kernel (iText.Kernel.*, iText.IO.Image), written from TorveNo's calls: the
// PDF object model is a thin layer over iTextSharp.LGPLv2.Core, which reads, stamps and writes.
using System;
using System.Collections.Generic;
using System.IO;
using S = iTextSharp.text.pdf;

namespace iText.Kernel.Pdf
{
    public class PdfObject
    {
        internal readonly S.PdfObject Inner;

        internal PdfObject(S.PdfObject aInner) { Inner = aInner; }

        internal static PdfObject Wrap(S.PdfObject aObject)
        {
            S.PdfObject lDirect = S.PdfReader.GetPdfObject(aObject);
            switch (lDirect)
            {
                case null: return null;
                case S.PrStream lStream: return new PdfStream(lStream);
                case S.PdfDictionary lDictionary: return new PdfDictionary(lDictionary);
                case S.PdfArray lArray: return new PdfArray(lArray);
                case S.PdfName lName: return new PdfName(lName);
                case S.PdfNumber lNumber: return new PdfNumber(lNumber);
                case S.PdfBoolean lBoolean: return new PdfBoolean(lBoolean);
                default: return new PdfObject(lDirect);
            }
        }

        // Two wrappers of the same underlying object are the same object.
        public override bool Equals(object aOther) => aOther is PdfObject lOther && (ReferenceEquals(Inner, lOther.Inner) || (Inner is S.PdfName && Inner.Equals(lOther.Inner)));

        public override int GetHashCode() => Inner is S.PdfName ? Inner.GetHashCode() : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Inner);
    }

    public class PdfName : PdfObject
    {
        internal PdfName(S.PdfName aInner) : base(aInner) { }

        internal new S.PdfName Inner => (S.PdfName)base.Inner;

        public static readonly PdfName AcroForm = new PdfName(S.PdfName.Acroform);
        public static readonly PdfName SigFlags = new PdfName(S.PdfName.Sigflags);
        public static readonly PdfName XObject = new PdfName(S.PdfName.Xobject);
        public static readonly PdfName Image = new PdfName(S.PdfName.Image);
        public static readonly PdfName Subtype = new PdfName(S.PdfName.Subtype);
        public static readonly PdfName SMask = new PdfName(S.PdfName.Smask);
        public static readonly PdfName Mask = new PdfName(S.PdfName.Mask);
        public static readonly PdfName Decode = new PdfName(S.PdfName.Decode);
        public static readonly PdfName ImageMask = new PdfName(S.PdfName.Imagemask);
        public static readonly PdfName BitsPerComponent = new PdfName(S.PdfName.Bitspercomponent);
        public static readonly PdfName ColorSpace = new PdfName(S.PdfName.Colorspace);
        public static readonly PdfName DeviceRGB = new PdfName(S.PdfName.Devicergb);
        public static readonly PdfName DeviceGray = new PdfName(S.PdfName.Devicegray);
        public static readonly PdfName ICCBased = new PdfName(S.PdfName.Iccbased);
        public static readonly PdfName N = new PdfName(S.PdfName.N);
        public static readonly PdfName Width = new PdfName(S.PdfName.Width);
        public static readonly PdfName Height = new PdfName(S.PdfName.Height);
        public static readonly PdfName Filter = new PdfName(S.PdfName.Filter);
        public static readonly PdfName DCTDecode = new PdfName(S.PdfName.Dctdecode);
        public static readonly PdfName FlateDecode = new PdfName(S.PdfName.Flatedecode);
        public static readonly PdfName DecodeParms = new PdfName(S.PdfName.Decodeparms);

        public override string ToString() => Inner.ToString();
    }

    public class PdfNumber : PdfObject
    {
        internal PdfNumber(S.PdfNumber aInner) : base(aInner) { }

        public PdfNumber(int aValue) : base(new S.PdfNumber(aValue)) { }

        public int IntValue() => ((S.PdfNumber)Inner).IntValue;
    }

    public class PdfBoolean : PdfObject
    {
        internal PdfBoolean(S.PdfBoolean aInner) : base(aInner) { }

        public bool GetValue() => ((S.PdfBoolean)Inner).BooleanValue;
    }

    public class PdfArray : PdfObject
    {
        internal PdfArray(S.PdfArray aInner) : base(aInner) { }

        private S.PdfArray Array => (S.PdfArray)Inner;

        public int Size() => Array.Size;

        public PdfObject Get(int aIndex) => Wrap(Array[aIndex]);

        public PdfName GetAsName(int aIndex) => Get(aIndex) as PdfName;

        public PdfStream GetAsStream(int aIndex) => Get(aIndex) as PdfStream;
    }

    public class PdfDictionary : PdfObject
    {
        internal PdfDictionary(S.PdfDictionary aInner) : base(aInner) { }

        internal S.PdfDictionary Dictionary => (S.PdfDictionary)Inner;

        public PdfObject Get(PdfName aKey) => Wrap(Dictionary.Get(aKey.Inner));

        public PdfDictionary GetAsDictionary(PdfName aKey) => Get(aKey) as PdfDictionary;

        public PdfStream GetAsStream(PdfName aKey) => Get(aKey) as PdfStream;

        public PdfNumber GetAsNumber(PdfName aKey) => Get(aKey) as PdfNumber;

        public PdfName GetAsName(PdfName aKey) => Get(aKey) as PdfName;

        public PdfBoolean GetAsBoolean(PdfName aKey) => Get(aKey) as PdfBoolean;

        public bool ContainsKey(PdfName aKey) => Dictionary.Contains(aKey.Inner);

        public ICollection<PdfName> KeySet()
        {
            var lKeys = new List<PdfName>();
            foreach (S.PdfName lKey in Dictionary.Keys) lKeys.Add(new PdfName(lKey));
            return lKeys;
        }

        public void Put(PdfName aKey, PdfObject aValue) => Dictionary.Put(aKey.Inner, aValue.Inner);

        public void Remove(PdfName aKey) => Dictionary.Remove(aKey.Inner);
    }

    public class PdfStream : PdfDictionary
    {
        internal PdfStream(S.PrStream aInner) : base(aInner) { }

        internal S.PrStream Stream => (S.PrStream)Inner;

        /// <summary>
        /// The length of the stored (encoded) data.
        /// </summary>
        public int GetLength() => S.PdfReader.GetStreamBytesRaw(Stream).Length;

        /// <summary>
        /// Replaces the stored data as it is; the caller sets the filter that fits it.
        /// </summary>
        public void SetData(byte[] aData) => Stream.SetData(aData, false);

        internal byte[] GetRawBytes() => S.PdfReader.GetStreamBytesRaw(Stream);

        internal byte[] GetDecodedBytes() => S.PdfReader.GetStreamBytes(Stream);
    }

    public class PdfResources
    {
        private readonly S.PdfDictionary mResources;

        internal PdfResources(S.PdfDictionary aResources) { mResources = aResources; }

        public PdfDictionary GetResource(PdfName aType)
        {
            return mResources == null ? null : PdfObject.Wrap(mResources.Get(aType.Inner)) as PdfDictionary;
        }
    }

    public class PdfPage
    {
        private readonly S.PdfDictionary mPage;

        internal PdfPage(S.PdfDictionary aPage) { mPage = aPage; }

        public PdfResources GetResources()
        {
            return new PdfResources(S.PdfReader.GetPdfObject(mPage.Get(S.PdfName.Resources)) as S.PdfDictionary);
        }
    }

    public class PdfReader : IDisposable
    {
        internal readonly S.PdfReader Inner;

        public PdfReader(Stream aStream)
        {
            Inner = new S.PdfReader(aStream);
        }

        public bool IsEncrypted() => Inner.IsEncrypted();

        public void Close() => Inner.Close();

        public void Dispose() => Inner.Close();
    }

    public class PdfWriter : IDisposable
    {
        internal readonly Stream Output;

        public PdfWriter(Stream aOutput)
        {
            Output = aOutput;
        }

        public void Dispose() { }
    }

    /// <summary>
    /// A document being written (writer only), read (reader only) or changed (reader and writer).
    /// </summary>
    public class PdfDocument : IDisposable
    {
        private readonly PdfReader mReader;
        private S.PdfStamper mStamper;
        private bool mClosed;

        public PdfDocument(PdfWriter aWriter)
        {
            Writer = aWriter;
        }

        public PdfDocument(PdfReader aReader)
        {
            mReader = aReader;
        }

        public PdfDocument(PdfReader aReader, PdfWriter aWriter)
        {
            mReader = aReader;
            Writer = aWriter;
            mStamper = new S.PdfStamper(aReader.Inner, aWriter.Output);
            mStamper.Writer.CloseStream = false;
        }

        internal PdfWriter Writer { get; }

        internal iText.Layout.Document Layout { get; set; }

        public int GetNumberOfPages() => mReader != null ? mReader.Inner.NumberOfPages : (Layout?.PageCount ?? 0);

        public PdfPage GetPage(int aPageNumber) => new PdfPage(mReader.Inner.GetPageN(aPageNumber));

        public PdfCatalog GetCatalog() => new PdfCatalog(new PdfDictionary(mReader.Inner.Catalog));

        public void Close()
        {
            if (mClosed) return;
            mClosed = true;
            Layout?.Close();
            if (mStamper != null) { mStamper.Close(); mStamper = null; }
            mReader?.Close();
        }

        public void Dispose() => Close();
    }

    /// <summary>
    /// A wrapper of a dictionary, as the catalog is given.
    /// </summary>
    public class PdfCatalog
    {
        private readonly PdfDictionary mDictionary;

        internal PdfCatalog(PdfDictionary aDictionary) { mDictionary = aDictionary; }

        public PdfDictionary GetPdfObject() => mDictionary;
    }
}

namespace iText.Kernel.Pdf.Xobject
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Runtime.InteropServices;
    using iText.Kernel.Pdf;

    public class PdfImageXObject
    {
        private readonly PdfStream mStream;

        public PdfImageXObject(PdfStream aStream) { mStream = aStream; }

        /// <summary>
        /// The image as a file: JPEG data as stored, 8-bit grey or RGB pixels as PNG.
        /// </summary>
        public byte[] GetImageBytes(bool aDecoded)
        {
            PdfName lFilter = mStream.GetAsName(PdfName.Filter);
            if (PdfName.DCTDecode.Equals(lFilter)) return mStream.GetRawBytes();
            int lWidth = mStream.GetAsNumber(PdfName.Width)?.IntValue() ?? 0;
            int lHeight = mStream.GetAsNumber(PdfName.Height)?.IntValue() ?? 0;
            byte[] lPixels = mStream.GetDecodedBytes();
            bool lGray = PdfName.DeviceGray.Equals(mStream.GetAsName(PdfName.ColorSpace)) || lPixels.Length == lWidth * lHeight;
            using (var lBitmap = new Bitmap(lWidth, lHeight, PixelFormat.Format24bppRgb))
            {
                BitmapData lData = lBitmap.LockBits(new Rectangle(0, 0, lWidth, lHeight), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                byte[] lRow = new byte[lData.Stride];
                for (int y = 0; y < lHeight; y++)
                {
                    for (int x = 0; x < lWidth; x++)
                    {
                        byte r, g, b;
                        if (lGray) { r = g = b = lPixels[y * lWidth + x]; }
                        else { int i = (y * lWidth + x) * 3; r = lPixels[i]; g = lPixels[i + 1]; b = lPixels[i + 2]; }
                        lRow[x * 3] = b; lRow[x * 3 + 1] = g; lRow[x * 3 + 2] = r;
                    }
                    Marshal.Copy(lRow, 0, lData.Scan0 + y * lData.Stride, lData.Stride);
                }
                lBitmap.UnlockBits(lData);
                using (var lStream = new System.IO.MemoryStream())
                {
                    lBitmap.Save(lStream, ImageFormat.Png);
                    return lStream.ToArray();
                }
            }
        }
    }
}

namespace iText.Kernel.Geom
{
    public class PageSize
    {
        internal readonly iTextSharp.text.Rectangle Inner;

        private PageSize(iTextSharp.text.Rectangle aInner) { Inner = aInner; }

        public static readonly PageSize A4 = new PageSize(iTextSharp.text.PageSize.A4);
    }
}

namespace iText.Kernel.Colors
{
    public class Color
    {
        internal readonly iTextSharp.text.BaseColor Inner;

        internal Color(iTextSharp.text.BaseColor aInner) { Inner = aInner; }
    }

    public static class ColorConstants
    {
        public static readonly Color BLACK = new Color(iTextSharp.text.BaseColor.Black);
        public static readonly Color DARK_GRAY = new Color(iTextSharp.text.BaseColor.DarkGray);
        public static readonly Color GRAY = new Color(iTextSharp.text.BaseColor.Gray);
        public static readonly Color WHITE = new Color(iTextSharp.text.BaseColor.White);
    }
}

namespace iText.Kernel.Font
{
    public class PdfFont
    {
        internal readonly S.BaseFont Inner;

        internal PdfFont(S.BaseFont aInner) { Inner = aInner; }
    }

    public static class PdfFontFactory
    {
        /// <summary>
        /// One of the standard fonts by name ("Helvetica", "Times-Roman", "Courier").
        /// </summary>
        public static PdfFont CreateFont(string aName)
        {
            return new PdfFont(S.BaseFont.CreateFont(aName, S.BaseFont.CP1252, S.BaseFont.NOT_EMBEDDED));
        }
    }
}

namespace iText.IO.Image
{
    public class ImageData
    {
        internal readonly byte[] Bytes;

        internal ImageData(byte[] aBytes) { Bytes = aBytes; }
    }

    public static class ImageDataFactory
    {
        public static ImageData Create(byte[] aBytes)
        {
            if (aBytes == null || aBytes.Length == 0) throw new ArgumentException("No image data.");
            return new ImageData(aBytes);
        }
    }
}
