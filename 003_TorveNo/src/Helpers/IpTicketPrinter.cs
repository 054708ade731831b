using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace TorveNo.Helpers
{
    /// <summary>
    /// A ticket printer on the network, named "IP:host[:port][;58][;star]". A ticket is drawn as a bitmap and sent
    /// over a plain TCP connection as a 1-bit raster, in ESC/POS or, for a Star printer, in Star raster commands.
    /// </summary>
    internal static class IpTicketPrinter
    {
        private const string Prefix = "IP:";
        private const string StarTag = "star";
        private const int DefaultPort = 9100;
        private const int Dots80 = 576;
        private const int Dots58 = 384;
        private const int TimeoutMs = 5000;

        public static bool IsIp(string aPrinterName) =>
            !string.IsNullOrEmpty(aPrinterName) && aPrinterName.Trim().StartsWith(Prefix, StringComparison.OrdinalIgnoreCase);

        public static string MakeName(string aIpText, bool aIs58mm = false, bool aIsStar = false) =>
            Prefix + (aIpText ?? string.Empty).Trim() + (aIs58mm ? ";58" : string.Empty) + (aIsStar ? ";" + StarTag : string.Empty);

        /// <summary>The address part of the name, with its paper width and dialect.</summary>
        public static string StripPrefix(string aPrinterName, out bool aIs58mm, out bool aIsStar)
        {
            aIs58mm = false;
            aIsStar = false;
            string lText = (aPrinterName ?? string.Empty).Trim();
            if (lText.StartsWith(Prefix, StringComparison.OrdinalIgnoreCase)) lText = lText.Substring(Prefix.Length);
            string[] lParts = lText.Split(';');
            for (int i = 1; i < lParts.Length; i++)
            {
                string lOption = lParts[i].Trim();
                if (lOption == "58") aIs58mm = true;
                else if (string.Equals(lOption, StarTag, StringComparison.OrdinalIgnoreCase)) aIsStar = true;
            }
            return lParts[0].Trim();
        }

        /// <summary>
        /// Draws a ticket of aPaperWidth x aPaperHeight layout units with aRender, scaled to the printer's width, and
        /// sends it aCopies times. aConfirm waits for the printer to close the connection.
        /// </summary>
        public static bool PrintRendered(string aPrinterName, int aPaperWidth, int aPaperHeight, Action<Graphics> aRender,
            int aCopies = 1, bool aConfirm = false)
        {
            string lAddress = StripPrefix(aPrinterName, out bool lIs58, out bool lIsStar);
            string lHost = lAddress;
            int lPort = DefaultPort;
            int lColon = lAddress.LastIndexOf(':');
            if (lColon > 0 && int.TryParse(lAddress.Substring(lColon + 1), out int lParsed))
            {
                lHost = lAddress.Substring(0, lColon);
                lPort = lParsed;
            }
            if (lHost.Length == 0) throw new ArgumentException("no IP address in '" + aPrinterName + "'");

            int lDots = lIs58 ? Dots58 : Dots80;
            float lScale = lDots / (float)Math.Max(1, aPaperWidth);
            int lRows = Math.Max(1, (int)Math.Ceiling(aPaperHeight * lScale));
            byte[] lRaster;
            using (var lBitmap = new Bitmap(lDots, lRows, PixelFormat.Format32bppArgb))
            {
                using (Graphics lGraphics = Graphics.FromImage(lBitmap))
                {
                    lGraphics.Clear(Color.White);
                    lGraphics.ScaleTransform(lScale, lScale);
                    aRender?.Invoke(lGraphics);
                }
                byte[] lMono = ToMono(lBitmap, out int lBytesPerRow);
                lRaster = lIsStar ? StarRaster(lMono, lBytesPerRow, lRows) : EscPosRaster(lMono, lBytesPerRow, lRows);
            }

            using (var lClient = new TcpClient())
            {
                if (!lClient.ConnectAsync(lHost, lPort).Wait(TimeoutMs)) throw new IOException("printer " + lHost + ":" + lPort + " not reachable");
                NetworkStream lStream = lClient.GetStream();
                lStream.WriteTimeout = TimeoutMs;
                for (int i = 0; i < Math.Max(1, aCopies); i++) lStream.Write(lRaster, 0, lRaster.Length);
                lStream.Flush();
                if (aConfirm) lClient.Client.Shutdown(SocketShutdown.Send);
            }
            DebugLog.Info("ticket to network printer " + lHost + ":" + lPort, "Printer");
            return true;
        }

        // One bit per dot, set for dark dots, rows padded to whole bytes.
        private static byte[] ToMono(Bitmap aBitmap, out int aBytesPerRow)
        {
            int lWidth = aBitmap.Width, lHeight = aBitmap.Height;
            aBytesPerRow = (lWidth + 7) / 8;
            var lMono = new byte[aBytesPerRow * lHeight];
            BitmapData lData = aBitmap.LockBits(new Rectangle(0, 0, lWidth, lHeight), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                var lPixels = new byte[lData.Stride * lHeight];
                Marshal.Copy(lData.Scan0, lPixels, 0, lPixels.Length);
                for (int y = 0; y < lHeight; y++)
                    for (int x = 0; x < lWidth; x++)
                    {
                        int i = y * lData.Stride + x * 4;
                        int lLight = (lPixels[i] + lPixels[i + 1] + lPixels[i + 2]) / 3;
                        if (lLight < 128) lMono[y * aBytesPerRow + x / 8] |= (byte)(0x80 >> (x % 8));
                    }
            }
            finally { aBitmap.UnlockBits(lData); }
            return lMono;
        }

        // ESC @, GS v 0 raster image, feed and cut.
        private static byte[] EscPosRaster(byte[] aMono, int aBytesPerRow, int aRows)
        {
            using (var lOut = new MemoryStream())
            {
                lOut.Write(new byte[] { 0x1B, 0x40, 0x1D, 0x76, 0x30, 0x00,
                    (byte)(aBytesPerRow & 0xFF), (byte)(aBytesPerRow >> 8), (byte)(aRows & 0xFF), (byte)(aRows >> 8) }, 0, 10);
                lOut.Write(aMono, 0, aMono.Length);
                lOut.Write(new byte[] { 0x1B, 0x64, 0x04, 0x1D, 0x56, 0x01 }, 0, 6);
                return lOut.ToArray();
            }
        }

        // Star raster mode: ESC * r A, one "b n1 n2 data" line per row, ESC * r B, then a cut.
        private static byte[] StarRaster(byte[] aMono, int aBytesPerRow, int aRows)
        {
            using (var lOut = new MemoryStream())
            {
                lOut.Write(new byte[] { 0x1B, 0x2A, 0x72, 0x41 }, 0, 4);
                for (int y = 0; y < aRows; y++)
                {
                    lOut.WriteByte((byte)'b');
                    lOut.WriteByte((byte)(aBytesPerRow & 0xFF));
                    lOut.WriteByte((byte)(aBytesPerRow >> 8));
                    lOut.Write(aMono, y * aBytesPerRow, aBytesPerRow);
                }
                lOut.Write(new byte[] { 0x1B, 0x2A, 0x72, 0x42, 0x1B, 0x64, 0x03 }, 0, 7);
                return lOut.ToArray();
            }
        }
    }
}
