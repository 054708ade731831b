/*
 * Shrinks PDFs by scaling down oversized raster images and re-encoding them as JPEG, with iText
 * reading and rewriting the document and SkiaSharp resizing and encoding. Compress drives the run:
 * it refuses encrypted or signed files, lets CompressPageImages pick eligible images through
 * IsPlainImage, and has ReplaceImage rewrite each image stream's data and dictionary in place. The
 * rewritten bytes are returned only when they reopen with the same page count and are small
 * enough; otherwise, and on any error, the input comes back unchanged.
 */
using iText.Kernel.Pdf; 
using iText.Kernel.Pdf.Xobject; 
using SkiaSharp; 
using System;
using System.Collections.Generic; 
using System.IO; 

namespace Drabezo.TorveNo.BusinessLayer;

public static class PdfCompressor
{
    /// <summary>
    /// Images whose longest side is at most this many pixels are left as they are.
    /// </summary>
    public const int ThresholdPixels = 2000;

    /// <summary>Longest side, in pixels, an oversized image is scaled down to: A4 at 150 dpi (1240 × 1754).</summary>
    public const int TargetPixels = 1754;

    /// <summary>JPEG quality used when an image is re-encoded.</summary>
    public const int JpegQuality = 75;

    /// <summary>
    /// The compressed document is only kept when it is at least this fraction smaller than the original.
    /// </summary>
    private const double MinimumGain = 0.2;

    public static bool IsPdf(byte[] aBytes)
    {
        // More than four bytes are required, so input that holds only the four signature bytes is
        // rejected.
        return aBytes != null && aBytes.Length > 4 && aBytes[0] == 0x25 && aBytes[1] == 0x50 && aBytes[2] == 0x44 && aBytes[3] == 0x46; /* %PDF */
    }

    /// <summary>Returns <paramref name="aPdf"/> unchanged when no worthwhile saving is possible.</summary>
    public static byte[] Compress(byte[] aPdf, Action<string> aLog = null)
    {
        if (!IsPdf(aPdf))
            return aPdf;
         
        try
        {
            byte[] vCompressed;
            int vPages;
            using (MemoryStream vInput = new MemoryStream(aPdf))
            using (PdfReader vReader = new PdfReader(vInput))
            using (MemoryStream vOutput = new MemoryStream())
            {
                // A reader plus a writer opens the document for a full rewrite into vOutput;
                // returning inside this block discards that output.
                using (PdfDocument vDocument = new PdfDocument(vReader, new PdfWriter(vOutput)))
                {
                    if (vReader.IsEncrypted() || IsSigned(vDocument))
                    {
                        // Signed documents and encrypted ones must not be touched, even saving would rewrite them.
                        return aPdf;
                    }
                     
                    
                    
                    vPages = vDocument.GetNumberOfPages();
                    // Shared across pages so an image used on several pages is resized only once;
                    // later encounters fail the HashSet Add and are skipped.
                    HashSet<PdfObject> vDone = new HashSet<PdfObject>();
                    int vReplaced = 0;
                    for (int vPageNumber = 1; vPageNumber <= vPages; vPageNumber++)
                        vReplaced += CompressPageImages(vDocument.GetPage(vPageNumber), vDone, aLog);
                    if (vReplaced == 0)
                        return aPdf; // Nothing to gain; keep the original bytes.
                     
                }
                
                // Read only after the document is disposed, because iText writes the file out on
                // close; ToArray still works on a closed MemoryStream.
                vCompressed = vOutput.ToArray();
            }

            // Re-open the result to make sure it can be read and still has every page.
            using (MemoryStream vInspection = new MemoryStream(vCompressed))
            using (PdfDocument vCheck = new PdfDocument(new PdfReader(vInspection)))
            {
                if (vCheck.GetNumberOfPages() != vPages)
                { return aPdf; }
            }
            
            // Kept only if at least 20% smaller: a 1,000,000-byte input needs a result of 800,000
            // bytes or less.
            return vCompressed.Length <= aPdf.Length * 0.8 ? vCompressed : aPdf;
        }
        catch (Exception ex)
        {
            // Logs the innermost exception's message, then returns the input.
            aLog?.Invoke("PdfCompressor: " + ex.GetBaseException().Message);
            return aPdf;
        }
    }

    private static bool IsSigned(PdfDocument aDocument)
    {
        // A SigFlags value above zero in the catalog's AcroForm counts as signed; with no AcroForm
        // or no SigFlags the document counts as unsigned.
        PdfNumber vSigFlags = aDocument.GetCatalog().GetPdfObject().GetAsDictionary(PdfName.AcroForm)?.GetAsNumber(PdfName.SigFlags);
        return vSigFlags != null && vSigFlags.IntValue() > 0;
    }

    private static int CompressPageImages(PdfPage aPage, HashSet<PdfObject> aDone, Action<string> aLog)
    {
        // Only XObjects named in the page's own resources are visited; a form XObject has Subtype
        // Form, fails IsPlainImage and is logged as skipped without looking inside it.
        PdfDictionary vResources = aPage.GetResources()?.GetResource(PdfName.XObject);
        if (vResources == null)
            return 0;
         
        int vReplaced = 0;
        foreach (PdfName vName in vResources.KeySet())
        {
            PdfStream vStream = vResources.GetAsStream(vName);
            if (vStream == null || !aDone.Add(vStream))
                continue;
             
            if (!IsPlainImage(vStream))
            {
                aLog?.Invoke($"PdfCompressor: image {vName} skipped (mask, decode array or colour space)");
                
                continue;
            }
            
            int vWidth = vStream.GetAsNumber(PdfName.Width)?.IntValue() ?? 0;
            int vHeight = vStream.GetAsNumber(PdfName.Height)?.IntValue() ?? 0;
            if (vWidth <= 0 || vHeight <= 0)
                continue;
             
            // Example: a 3000 × 2000 image gives scale 1754/3000 ≈ 0.585 and becomes 1754 × 1169;
            // an image whose longer side is 2000 or less is left alone.
            int vLongSide = Math.Max(vWidth, vHeight);
            if (vLongSide <= ThresholdPixels)
                continue;
             
            double vScale = (double)TargetPixels / vLongSide;
            int vNewWidth = Math.Max(1, (int)Math.Round(vWidth * vScale));
            int vNewHeight = Math.Max(1, (int)Math.Round(vHeight * vScale));
            if (ReplaceImage(vStream, vNewWidth, vNewHeight, aLog))
                vReplaced++;
        }

        return vReplaced;
    }

    /// <summary>
    /// Accepts only 8-bit grey or RGB images without mask, decode array or stencil flag, since
    /// ReplaceImage writes back a plain DeviceGray or DeviceRGB JPEG.
    /// </summary>
    private static bool IsPlainImage(PdfStream aStream)
    {
        if (!PdfName.Image.Equals(aStream.GetAsName(PdfName.Subtype)))
            return false;
         
        // Masks, colour keys and decode arrays belong to the image and would otherwise be ignored.
        if (aStream.ContainsKey(PdfName.SMask) || aStream.ContainsKey(PdfName.Mask) || aStream.ContainsKey(PdfName.Decode))
            return false;
         
        if (aStream.ContainsKey(PdfName.ImageMask) && aStream.GetAsBoolean(PdfName.ImageMask)?.GetValue() == true)
            return false;
         
        if (aStream.GetAsNumber(PdfName.BitsPerComponent)?.IntValue() != 8)
            return false;
         
        
        // Any name other than DeviceRGB or DeviceGray, any other array form, or no entry at all
        // gives false.
        PdfObject vColorSpace = aStream.Get(PdfName.ColorSpace);
        if (vColorSpace is PdfName vSpace)
            return PdfName.DeviceRGB.Equals(vSpace) || PdfName.DeviceGray.Equals(vSpace);
         
        if (vColorSpace is PdfArray vArray && vArray.Size() == 2 && PdfName.ICCBased.Equals(vArray.GetAsName(0)))
        {
            int? vComponents = vArray.GetAsStream(1)?.GetAsNumber(PdfName.N)?.IntValue();
            return vComponents == 1 || vComponents == 3; // A grey or colour profile is still a plain image.
        }

        
        return false;
    }

    private static bool ReplaceImage(PdfStream aStream, int aWidth, int aHeight, Action<string> aLog)
    {
        PdfImageXObject vImage = new PdfImageXObject(aStream);
        using (SKBitmap vSource = SKBitmap.Decode(vImage.GetImageBytes(true)))
        {
            // A null bitmap means SkiaSharp could not decode the bytes, and the stream is left
            // unchanged.
            if (vSource == null)
            {
                aLog?.Invoke("PdfCompressor: image could not be decoded");
                return false;
            }

            // A Gray8 source stays single-channel and is written as DeviceGray; anything else
            // becomes DeviceRGB, so an ICC-based image loses its profile entry.
            bool vIsGray = vSource.ColorType == SKColorType.Gray8;
            SKImageInfo vInfo = new SKImageInfo(aWidth, aHeight, vIsGray ? SKColorType.Gray8 : SKImageInfo.PlatformColorType, SKAlphaType.Opaque);
            // Mitchell cubic resampling into an opaque bitmap; a null result leaves the stream
            // untouched.
            using (SKBitmap vTarget = vSource.Resize(vInfo, new SKSamplingOptions(SKCubicResampler.Mitchell)))
            {
                if (vTarget == null)
                    return false;
                 
                
                using (SKImage vEncoded = SKImage.FromBitmap(vTarget))
                using (SKData vData = vEncoded.Encode(SKEncodedImageFormat.Jpeg, JpegQuality))
                {
                    byte[] vJpeg = vData?.ToArray();
                    // The JPEG must be smaller than the stream's current length, or the image is
                    // not counted as replaced.
                    if (vJpeg == null || vJpeg.Length == 0 || vJpeg.Length >= aStream.GetLength())
                    {
                        aLog?.Invoke($"PdfCompressor: re-encoded image not smaller ({(vJpeg == null ? 0 : vJpeg.Length)} vs {aStream.GetLength()} bytes)");
                
                        return false;
                    }
                    
                    aStream.SetData(vJpeg);
                    // The dictionary must match the new data: DecodeParms belonged to the old
                    // filter, and Width and Height must give the resized size.
                    aStream.Put(PdfName.Filter, PdfName.DCTDecode);
                    aStream.Remove(PdfName.DecodeParms);
                    aStream.Put(PdfName.Width, new PdfNumber(aWidth));
                    aStream.Put(PdfName.Height, new PdfNumber(aHeight));
                    aStream.Put(PdfName.BitsPerComponent, new PdfNumber(8));
                    aStream.Put(PdfName.ColorSpace, vIsGray ? PdfName.DeviceGray : PdfName.DeviceRGB);
                    return true;
                }
            }
        }
    }
}
