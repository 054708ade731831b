using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;

namespace TorveNo.Helpers {
  //Encoder/decoder for the "qoif" lossless image format described at https://qoiformat.org/.
  //Encode wraps the bare format in Deflate behind a private "qoiz" tag; Decode accepts both.
  internal static class Qoi {

    private const byte OpIndex = 0x00; //00xxxxxx
    private const byte OpDiff = 0x40;  //01rrggbb
    private const byte OpLuma = 0x80;  //10gggggg  drr-dg  dbb-dg
    private const byte OpRun = 0xc0;   //11rrrrrr
    private const byte OpRgb = 0xfe;   //11111110  r g b

    private const int HeaderSize = 14;

    public static bool IsQoi(byte[] aBytes) {
      return aBytes != null && aBytes.Length > 4 && aBytes[0] == 'q' && aBytes[1] == 'o' && aBytes[2] == 'i' && (aBytes[3] == 'f' || aBytes[3] == 'z');
    }

    private static int Hash(byte aR, byte aG, byte aB) {
      return (aR * 3 + aG * 5 + aB * 7 + 255 * 11) % 64; //alpha is always opaque
    }

    //Deflate-wrapped container behind the private "qoiz" tag.
    public static byte[] Encode(Bitmap aBitmap) {
      var qBare = EncodeBare(aBitmap);
      using (var qStream = new MemoryStream(qBare.Length / 4 + 16)) {
        qStream.Write(new byte[] { (byte)'q', (byte)'o', (byte)'i', (byte)'z' }, 0, 4);
        using (var qDeflate = new DeflateStream(qStream, CompressionLevel.Fastest, true))
          qDeflate.Write(qBare, 0, qBare.Length);
        return qStream.ToArray();
      }
    }

    //Unwraps either container. A bare "qoif" envelope still decodes.
    public static Bitmap Decode(byte[] aBytes) {
      if (!IsQoi(aBytes))
        return null;
      if (aBytes[3] == 'f')
        return DecodeBare(aBytes);
      try {
        using (var qInput = new MemoryStream(aBytes, 4, aBytes.Length - 4))
        using (var qDeflate = new DeflateStream(qInput, CompressionMode.Decompress))
        using (var qBare = new MemoryStream()) {
          qDeflate.CopyTo(qBare);
          return DecodeBare(qBare.ToArray());
        }
      } catch {
        return null;
      }
    }

    public static byte[] EncodeBare(Bitmap aBitmap) {
      var qWidth = aBitmap.Width;
      var qHeight = aBitmap.Height;
      var qRect = new Rectangle(0, 0, qWidth, qHeight);
      //4 bytes per pixel covers the worst case of one OpRgb per pixel
      var qBuffer = new byte[HeaderSize + qWidth * qHeight * 4 + EndMarker.Length];
      var qPos = 0;

      qBuffer[qPos++] = (byte)'q';
      qBuffer[qPos++] = (byte)'o';
      qBuffer[qPos++] = (byte)'i';
      qBuffer[qPos++] = (byte)'f';
      qBuffer[qPos++] = (byte)(qWidth >> 24);
      qBuffer[qPos++] = (byte)(qWidth >> 16);
      qBuffer[qPos++] = (byte)(qWidth >> 8);
      qBuffer[qPos++] = (byte)qWidth;
      qBuffer[qPos++] = (byte)(qHeight >> 24);
      qBuffer[qPos++] = (byte)(qHeight >> 16);
      qBuffer[qPos++] = (byte)(qHeight >> 8);
      qBuffer[qPos++] = (byte)qHeight;
      qBuffer[qPos++] = 3;
      qBuffer[qPos++] = 0;

      var qIndex = new byte[64 * 3];
      byte qR = 0;
      byte qG = 0;
      byte qB = 0;
      var qRun = 0;

      var qDataLock = aBitmap.LockBits(qRect, ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
      try {
        var qRowBytes = Math.Abs(qDataLock.Stride);
        var qRow = new byte[qRowBytes];
        var qLastPixel = qWidth * qHeight - 1;
        var qPixelNumber = 0;

        for (var qYPos = 0; qYPos < qHeight; qYPos++) {
          System.Runtime.InteropServices.Marshal.Copy(qDataLock.Scan0 + qYPos * qDataLock.Stride, qRow, 0, qRowBytes);
          for (var qXPos = 0; qXPos < qWidth; qXPos++) {
            var qBlue = qRow[qXPos * 4];
            var qGreen = qRow[qXPos * 4 + 1];
            var qRed = qRow[qXPos * 4 + 2]; //alpha is ignored; GDI surfaces are opaque

            if (qRed == qR && qGreen == qG && qBlue == qB) {
              qRun++;
              if (qRun == 62 || qPixelNumber == qLastPixel) {
                qBuffer[qPos++] = (byte)(OpRun | qRun - 1);
                qRun = 0;
              }
            } else {
              if (qRun > 0) {
                qBuffer[qPos++] = (byte)(OpRun | qRun - 1);
                qRun = 0;
              }
              var qSlot = Hash(qRed, qGreen, qBlue) * 3;
              if (qIndex[qSlot] == qRed && qIndex[qSlot + 1] == qGreen && qIndex[qSlot + 2] == qBlue) {
                qBuffer[qPos++] = (byte)(OpIndex | qSlot / 3);
              } else {
                qIndex[qSlot] = qRed;
                qIndex[qSlot + 1] = qGreen;
                qIndex[qSlot + 2] = qBlue;
                var qDiffR = (sbyte)(qRed - qR);
                var qDiffG = (sbyte)(qGreen - qG);
                var qDiffB = (sbyte)(qBlue - qB);
                var qDiffRG = qDiffR - qDiffG;
                var qDiffBG = qDiffB - qDiffG;
                if (qDiffR > -3 && qDiffR < 2 && qDiffG > -3 && qDiffG < 2 && qDiffB > -3 && qDiffB < 2) {
                  qBuffer[qPos++] = (byte)(OpDiff | (qDiffR + 2) << 4 | (qDiffG + 2) << 2 | qDiffB + 2);
                } else if (qDiffRG > -9 && qDiffRG < 8 && qDiffG > -33 && qDiffG < 32 && qDiffBG > -9 && qDiffBG < 8) {
                  qBuffer[qPos++] = (byte)(OpLuma | (qDiffG + 32));
                  qBuffer[qPos++] = (byte)((qDiffRG + 8) << 4 | qDiffBG + 8);
                } else {
                  qBuffer[qPos++] = OpRgb;
                  qBuffer[qPos++] = qRed;
                  qBuffer[qPos++] = qGreen;
                  qBuffer[qPos++] = qBlue;
                }
              }
              qR = qRed;
              qG = qGreen;
              qB = qBlue;
            }
            qPixelNumber++;
          }
        }
      } finally {
        aBitmap.UnlockBits(qDataLock);
      }

      Buffer.BlockCopy(EndMarker, 0, qBuffer, qPos, EndMarker.Length);
      qPos += EndMarker.Length;

      var qResult = new byte[qPos];
      Buffer.BlockCopy(qBuffer, 0, qResult, 0, qPos);
      return qResult;
    }

    //Returns null when the bytes are not a valid QOIF file; callers treat that as a decode miss.
    private static Bitmap DecodeBare(byte[] aBytes) {
      if (aBytes == null || aBytes.Length <= HeaderSize + EndMarker.Length || aBytes[3] != 'f')
        return null;
      var qWidth = (aBytes[4] << 24) | (aBytes[5] << 16) | (aBytes[6] << 8) | aBytes[7];
      var qHeight = (aBytes[8] << 24) | (aBytes[9] << 16) | (aBytes[10] << 8) | aBytes[11];
      var qChannels = aBytes[12];
      if (qWidth <= 0 || qHeight <= 0 || qWidth > 16384 || qHeight > 16384 || (qChannels != 3 && qChannels != 4))
        return null;

      var qBitmap = new Bitmap(qWidth, qHeight, PixelFormat.Format32bppRgb);
      var qRect = new Rectangle(0, 0, qWidth, qHeight);
      var qDataLock = qBitmap.LockBits(qRect, ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
      try {
        var qRowBytes = Math.Abs(qDataLock.Stride);
        var qRow = new byte[qRowBytes];
        var qIndex = new byte[64 * 3];
        byte qR = 0;
        byte qG = 0;
        byte qB = 0;
        var qRun = 0;
        var qPos = HeaderSize;
        var qEnd = aBytes.Length - EndMarker.Length;

        for (var qYPos = 0; qYPos < qHeight; qYPos++) {
          for (var qXPos = 0; qXPos < qWidth; qXPos++) {
            if (qRun > 0) {
              qRun--;
            } else if (qPos < qEnd) {
              var qByte = aBytes[qPos++];
              if (qByte == OpRgb) {
                qR = aBytes[qPos++];
                qG = aBytes[qPos++];
                qB = aBytes[qPos++];
              } else if (qByte == 0xff) {
                //OpRgba; the encoder never emits it, alpha is dropped
                qR = aBytes[qPos++];
                qG = aBytes[qPos++];
                qB = aBytes[qPos++];
                qPos++;
              } else if ((qByte & 0xc0) == OpIndex) {
                var qIndexSlot = (qByte & 0x3f) * 3;
                qR = qIndex[qIndexSlot];
                qG = qIndex[qIndexSlot + 1];
                qB = qIndex[qIndexSlot + 2];
              } else if ((qByte & 0xc0) == OpDiff) {
                qR = (byte)(qR + ((qByte >> 4) & 0x03) - 2);
                qG = (byte)(qG + ((qByte >> 2) & 0x03) - 2);
                qB = (byte)(qB + (qByte & 0x03) - 2);
              } else if ((qByte & 0xc0) == OpLuma) {
                var qNext = aBytes[qPos++];
                var qDiffG = (qByte & 0x3f) - 32;
                qR = (byte)(qR + qDiffG - 8 + ((qNext >> 4) & 0x0f));
                qG = (byte)(qG + qDiffG);
                qB = (byte)(qB + qDiffG - 8 + (qNext & 0x0f));
              } else {
                qRun = qByte & 0x3f; //OpRun holds run-1; the current pixel is the first of the run
              }
              var qSlot = Hash(qR, qG, qB) * 3;
              qIndex[qSlot] = qR;
              qIndex[qSlot + 1] = qG;
              qIndex[qSlot + 2] = qB;
            }

            qRow[qXPos * 4] = qB;
            qRow[qXPos * 4 + 1] = qG;
            qRow[qXPos * 4 + 2] = qR;
            qRow[qXPos * 4 + 3] = 0xff;
          }
          System.Runtime.InteropServices.Marshal.Copy(qRow, 0, qDataLock.Scan0 + qYPos * qDataLock.Stride, qRowBytes);
        }
      } catch {
        qBitmap.UnlockBits(qDataLock);
        qBitmap.Dispose();
        return null;
      }
      qBitmap.UnlockBits(qDataLock);
      return qBitmap;
    }

    private static readonly byte[] EndMarker = new byte[] { 0, 0, 0, 0, 0, 0, 0, 1 };
  } //type Qoi
} //ns TorveNo.Helpers
