using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;

namespace Drabezo.TorveNo.Logon.Customs
{
    /// <summary>
    /// Prints a table line followed by its PNG QR, first small (128) and then big (256),
    /// on the default printer.
    /// </summary>
    public static class PosTableQrPrint
    {
        /// <summary>Print one layout line (+ PNG QRs when given) on the default printer.</summary>
        public static void Print(string aLine, byte[] aQrPng)
        {
            using (PrintDocument doc = new PrintDocument())
            {
                // The standard controller prints without showing a progress dialog.
                doc.PrintController = new StandardPrintController();
                doc.PrintPage += (s, e) =>
                {
                    float y = 20;
                    using (Font font = new System.Drawing.Font("Segoe UI", 14f, System.Drawing.FontStyle.Bold))
                    {
                        e.Graphics.DrawString(aLine, font, Brushes.Black, 20, y);
                    }
                    y += 80;
                    // The caption is still printed when there is no QR.
                    if (aQrPng == null || aQrPng.Length == 0) { return; }
                    using (MemoryStream ms = new MemoryStream(aQrPng))
                    using (Image qr = Image.FromStream(ms))
                    {
                        // Small QR at y=100, then the big one at 100+128+72 = 300, with a 72-unit
                        // gap between them.
                        e.Graphics.DrawImage(qr, new Rectangle(20, (int)Math.Round(y), 128, 128));
                        y += (128 + 72);
                        e.Graphics.DrawImage(qr, new Rectangle(20, (int)Math.Round(y), 256, 256));
                    }
                };
                doc.Print();
            }
        }
    }
}
