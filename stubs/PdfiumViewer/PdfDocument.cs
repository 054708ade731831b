// Stand-in for PdfiumViewer: a PDF opened in the native pdfium library (pdfium.dll beside the exe), its page
// sizes and a PrintDocument that renders each page to a bitmap and draws it on the printer's page.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Runtime.InteropServices;

namespace PdfiumViewer
{
    public enum PdfPrintMode
    {
        /// <summary>The page is fitted into the printable area, inside the printer's margins.</summary>
        ShrinkToMargin,
        /// <summary>The page covers the whole sheet; what falls in the printer's margins is cut off.</summary>
        CutMargin
    }

    internal static class NativeMethods
    {
        private const string Library = "pdfium";
        private static readonly object sLock = new object();
        private static bool sInitialised;

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        private static extern void FPDF_InitLibrary();

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr FPDF_LoadMemDocument(IntPtr aData, int aSize, string aPassword);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FPDF_CloseDocument(IntPtr aDocument);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FPDF_GetPageCount(IntPtr aDocument);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int FPDF_GetPageSizeByIndex(IntPtr aDocument, int aIndex, out double aWidth, out double aHeight);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr FPDF_LoadPage(IntPtr aDocument, int aIndex);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FPDF_ClosePage(IntPtr aPage);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern IntPtr FPDFBitmap_CreateEx(int aWidth, int aHeight, int aFormat, IntPtr aBuffer, int aStride);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FPDFBitmap_FillRect(IntPtr aBitmap, int aLeft, int aTop, int aWidth, int aHeight, uint aColor);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FPDFBitmap_Destroy(IntPtr aBitmap);

        [DllImport(Library, CallingConvention = CallingConvention.Cdecl)]
        internal static extern void FPDF_RenderPageBitmap(IntPtr aBitmap, IntPtr aPage, int aStartX, int aStartY, int aSizeX, int aSizeY, int aRotate, int aFlags);

        internal static void EnsureInitialised()
        {
            lock (sLock)
            {
                if (!sInitialised)
                {
                    FPDF_InitLibrary();
                    sInitialised = true;
                }
            }
        }
    }

    public class PdfDocument : IDisposable
    {
        private const int BitmapFormatBgra = 4;
        private const int RenderForPrinting = 0x800;
        private const int RenderAnnotations = 0x01;

        private readonly GCHandle mData;
        private IntPtr mDocument;

        private PdfDocument(byte[] aData)
        {
            NativeMethods.EnsureInitialised();
            mData = GCHandle.Alloc(aData, GCHandleType.Pinned);
            mDocument = NativeMethods.FPDF_LoadMemDocument(mData.AddrOfPinnedObject(), aData.Length, null);
            if (mDocument == IntPtr.Zero)
            {
                mData.Free();
                throw new IOException("The PDF could not be opened.");
            }

            List<SizeF> lSizes = new List<SizeF>();
            int lCount = NativeMethods.FPDF_GetPageCount(mDocument);
            for (int i = 0; i < lCount; i++)
            {
                NativeMethods.FPDF_GetPageSizeByIndex(mDocument, i, out double lWidth, out double lHeight);
                lSizes.Add(new SizeF((float)lWidth, (float)lHeight));
            }

            PageSizes = lSizes.AsReadOnly();
        }

        /// <summary>
        /// The size of each page in points (1/72 inch).
        /// </summary>
        public IList<SizeF> PageSizes { get; }

        public static PdfDocument Load(Stream aStream)
        {
            using (MemoryStream lCopy = new MemoryStream())
            {
                aStream.CopyTo(lCopy);
                return new PdfDocument(lCopy.ToArray());
            }
        }

        /// <summary>
        /// A PrintDocument that prints every page, rendered at the printer's resolution.
        /// </summary>
        public PrintDocument CreatePrintDocument(PdfPrintMode aMode)
        {
            return new PdfPrintDocument(this, aMode);
        }

        internal Bitmap RenderPage(int aIndex, int aWidth, int aHeight)
        {
            if (mDocument == IntPtr.Zero)
            {
                throw new ObjectDisposedException(nameof(PdfDocument));
            }

            Bitmap lBitmap = new Bitmap(Math.Max(1, aWidth), Math.Max(1, aHeight), PixelFormat.Format32bppArgb);
            BitmapData lBits = lBitmap.LockBits(new Rectangle(0, 0, lBitmap.Width, lBitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            IntPtr lPage = NativeMethods.FPDF_LoadPage(mDocument, aIndex);
            IntPtr lHandle = NativeMethods.FPDFBitmap_CreateEx(lBitmap.Width, lBitmap.Height, BitmapFormatBgra, lBits.Scan0, lBits.Stride);
            try
            {
                NativeMethods.FPDFBitmap_FillRect(lHandle, 0, 0, lBitmap.Width, lBitmap.Height, 0xFFFFFFFF);
                NativeMethods.FPDF_RenderPageBitmap(lHandle, lPage, 0, 0, lBitmap.Width, lBitmap.Height, 0, RenderAnnotations | RenderForPrinting);
            }
            finally
            {
                NativeMethods.FPDFBitmap_Destroy(lHandle);
                NativeMethods.FPDF_ClosePage(lPage);
                lBitmap.UnlockBits(lBits);
            }

            return lBitmap;
        }

        public void Dispose()
        {
            if (mDocument != IntPtr.Zero)
            {
                NativeMethods.FPDF_CloseDocument(mDocument);
                mDocument = IntPtr.Zero;
                mData.Free();
            }
        }
    }

    internal class PdfPrintDocument : PrintDocument
    {
        private readonly PdfDocument mDocument;
        private readonly PdfPrintMode mMode;
        private int mPage;

        public PdfPrintDocument(PdfDocument aDocument, PdfPrintMode aMode)
        {
            mDocument = aDocument;
            mMode = aMode;
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            mPage = 0;
            base.OnBeginPrint(e);
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            // Page bounds are in hundredths of an inch; with CutMargin the sheet's origin is used, shifted by the
            // printer's hard margin, so the page lands on the whole sheet.
            RectangleF lTarget = mMode == PdfPrintMode.CutMargin
                ? new RectangleF(-e.PageSettings.HardMarginX, -e.PageSettings.HardMarginY, e.PageBounds.Width, e.PageBounds.Height)
                : (RectangleF)e.MarginBounds;
            float lDpiX = e.Graphics.DpiX;
            float lDpiY = e.Graphics.DpiY;
            using (Bitmap lImage = mDocument.RenderPage(mPage, (int)(lTarget.Width * lDpiX / 100f), (int)(lTarget.Height * lDpiY / 100f)))
            {
                e.Graphics.DrawImage(lImage, lTarget);
            }

            mPage++;
            e.HasMorePages = mPage < mDocument.PageSizes.Count;
        }
    }
}
