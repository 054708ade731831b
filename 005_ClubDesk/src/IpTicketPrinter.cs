/*
 * Prints receipts on network printers by rendering them to a bitmap and sending a 1-bit raster
 * over a plain TCP connection. A printer is named as "IP:" plus host, an optional port and
 * optional ";58"/";star" suffixes. StripPrefix and TryParse decode that name into host, port, dot
 * width and protocol. PrintRendered draws the receipt, thresholds it with ToMono and wraps it with
 * ToEscPos or ToStarRaster. Send then delivers each copy on its own connection and waits for a
 * status reply or, for Star with confirmation, an ETB count.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;

namespace Club_Desk
{
    /// <summary>
    /// Afdruk van de plaatsbon op een netwerkprinter via een kale TCP-verbinding.
    /// <para>De bon wordt als bitmap gerenderd en als 1-bit-raster verstuurd, in
    /// ESC/POS of in StarPRNT, afhankelijk van de printernaam.</para>
    /// </summary>
    internal static class IpTicketPrinter
    {
        /// <summary>
        /// Marker that IsIp looks for and that MakeName and StripPrefix add or remove, matched
        /// case-insensitively.
        /// </summary>
        public const string Prefix = "IP:";
        private const string StarTag = "star";

        /// <summary>
        /// Bitmap width in dots for the default paper; it also fixes bytesPerRow at (576+7)/8 = 72.
        /// </summary>
        private const int Dots80 = 576;     // 80 mm ≈ 576 stippen @203 dpi
        private const int Dots58 = 384;     // 58 mm ≈ 384 stippen
        private const int DefaultPort = 9100;
        private const int TimeoutMs = 5000;
        /// <summary>
        /// Width in drawing units that the render callback lays out in; PrintRendered scales it to
        /// the full dot width.
        /// </summary>
        private const float LayoutUnits = 310f;

        public static bool IsIp(string printerName)
        {
            // Leading whitespace and letter case are ignored, so " ip:host" also counts; a null
            // name gives false.
            return (printerName ?? string.Empty).TrimStart().StartsWith(Prefix,
                StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Maakt de geldige vastgelegde naam op basis van host, breedte en protocolkeuze.</summary>
        public static string MakeName(string ipText, bool is58mm = false, bool isStar = false)
        {
            // Builds a name StripPrefix can read back, e.g. ("host", true, true) gives
            // "IP:host;58;star".
            return Prefix + (ipText ?? string.Empty).Trim()
                + (is58mm ? ";58" : string.Empty)
                + (isStar ? ";" + StarTag : string.Empty);
        }

        /// <summary>
        /// Haalt de opgeslagen vervolgwaarden (';58', ';star') uit de printernaam
        /// en geeft het adresdeel terug.
        /// </summary>
        public static string StripPrefix(string printerName, out bool is58mm, out bool isStar)
        {
            is58mm = false;
            isStar = false;
            // A name without the prefix returns an empty address with both flags false.
            string s = (printerName ?? string.Empty).Trim();
            if (!IsIp(s))
            {
                return string.Empty;
            }
            s = s.Substring(Prefix.Length).Trim();
            // parts[0] is the address, optionally with ":port"; every later part is checked as a
            // tag.
            string[] parts = s.Split(';');
            foreach (string p in parts)
            {
                // Lowercasing and dropping "mm" make "58mm", "58 MM" and "STAR" match; unknown
                // tags are ignored.
                string tag = p.Trim().ToLowerInvariant().Replace("mm", string.Empty).Trim();
                if (tag == "58" || tag == "57" || tag == "55")
                {
                    is58mm = true;
                }
                else if (tag == StarTag)
                {
                    isStar = true;
                }
            }
            return parts[0].Trim();
        }

        /// <summary>
        /// Leest host/poort/breedte en het gekozen protocol uit de printernaam.
        /// 'IP:203.0.113.34' (ESC/POS 80 mm), 'IP:203.0.113.34;58mm' (ESC/POS 58 mm),
        /// 'IP:203.0.113.34;star' (StarPRNT 80 mm) of 'IP:203.0.113.34:9111;star'.
        /// Zonder poort wordt 9100 gebruikt.
        /// </summary>
        public static bool TryParse(string printerName, out string host, out int port,
            out int dots, out bool isStar)
        {
            host = string.Empty;
            // The port stays 9100 unless a valid port suffix is found; dots is set even when
            // parsing fails.
            port = DefaultPort;

            string s = StripPrefix(printerName, out bool is58mm, out isStar);
            dots = is58mm ? Dots58 : Dots80;
            if (s.Length == 0)
            {
                return false;
            }

            // The last colon is used, so "host:9111" gives port 9111. If the text after it is not
            // a number from 1 to 65535, such as "host:abc", the whole string becomes the host.
            int colon = s.LastIndexOf(':');
            if (colon > 0 && int.TryParse(s.Substring(colon + 1), out int p)
                          && p > 0 && p < 65536)
            {
                host = s.Substring(0, colon).Trim();
                port = p;
            }
            else
            {
                host = s;
            }

            // Fails only if no host text is left, e.g. "IP::9111" leaves an empty host.
            return host.Length > 0;
        }

        /// <summary>
        /// Rendert het bonnetje als bitmap op de breedte van de printer en stuurt het als
        /// 1-bit-raster (ESC/POS of StarPRNT) rechtstreeks naar de netwerkprinter.
        /// </summary>
        public static bool PrintRendered(string printerName, int paperWidth, int paperHeight,
            Action<Graphics> render, int copies = 1, bool confirm = false)
        {
            if (!TryParse(printerName, out string host, out int port, out int dots,
                          out bool isStar))
            {
                throw new ArgumentException("Geen geldig IP-adres in '" + printerName + "'");
            }

            // Maps layout units to dots: 576/310 ≈ 1.858, so a paperHeight of 500 gives
            // ceil(929.03) = 930 bitmap rows.
            float scale = dots / LayoutUnits;
            int bmpWidth = dots;
            int bmpHeight = Math.Max(1, (int)Math.Ceiling(paperHeight * scale));

            byte[] data;
            int dotRows;
            // The bitmap is filled white before rendering because ToMono treats only dark pixels
            // as ink.
            using (Bitmap bmp = new Bitmap(bmpWidth, bmpHeight, PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    g.ScaleTransform(scale, scale);
                    render(g);
                }

                // dotRows may be fewer than the bitmap height, because ToMono trims trailing white
                // rows.
                data = ToMono(bmp, out int bytesPerRow, out dotRows);
                data = isStar ? ToStarRaster(data, bytesPerRow, dotRows)
                              : ToEscPos(data, bytesPerRow, dotRows);
            }

            // Rendering happens once; each copy opens a new connection. A copies value below 1
            // still prints one, and an exception from Send ends the loop.
            for (int c = 0; c < Math.Max(1, copies); c++)
            {
                Send(host, port, data, isStar, dotRows, confirm);
            }

            DebugLog.Info("bon naar netwerkprinter " + host + ":" + port + " ("
                + (isStar ? "STAR" : "ESC/POS") + ", " + data.Length + " bytes, "
                + Math.Max(1, copies) + "x)", "ReceiptPrinter");
            return true;
        }

        /// <summary>
        /// Stuurt vooraf opgebouwde commando&#8217;s ongewijzigd naar de geadresseerde printer.
        /// </summary>
        public static bool SendRaw(string printerName, byte[] data)
        {
            // Returns false on empty data or an unparseable name; connection errors from Send
            // still throw.
            if (data == null || data.Length == 0)
            {
                return false;
            }

            if (!TryParse(printerName, out string host, out int port, out _, out bool isStar))
            {
                return false;
            }

            // With zero dot rows and no confirmation, this always takes the status-ack path, even
            // for Star printers.
            Send(host, port, data, isStar, 0, false);
            DebugLog.Info("raw commando (" + data.Length + " bytes) naar netwerkprinter "
                + host + ":" + port, "RawPrinter");
            return true;
        }

        /// <summary>Bitmap → monochroom raster: 1 bit per stip, 1 = zwart</summary>
        private static byte[] ToMono(Bitmap bmp, out int bytesPerRow, out int rows)
        {
            int w = bmp.Width;
            // Rounds up to whole bytes: 576 dots give 72 bytes, 384 give 48.
            bytesPerRow = (w + 7) / 8;
            BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, bmp.Height),
                ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            byte[] mono = new byte[bytesPerRow * bmp.Height];
            int lastDark = -1;
            try
            {
                // Rows are read with the absolute stride, so any padding bytes in the source are
                // skipped.
                int stride = Math.Abs(bd.Stride);
                byte[] row = new byte[stride * bmp.Height];
                Marshal.Copy(bd.Scan0, row, 0, row.Length);
                for (int y = 0; y < bmp.Height; y++)
                {
                    int srcRow = y * stride;
                    int dstRow = y * bytesPerRow;
                    for (int x = 0; x < w; x++)
                    {
                        int px = srcRow + x * 4;   // BGRA
                        // Integer luminance with 299/587/114 weights on the R, G and B bytes.
                        // Mid-grey (128,128,128) gives 128, below 160, so it prints black; pure
                        // white gives 255.
                        int lum = (row[px + 2] * 299 + row[px + 1] * 587 + row[px]
                            * 114) / 1000;
                        if (lum < 160)
                        {
                            // The leftmost pixel is the high bit: x = 10 sets bit 0x20 in byte 1.
                            mono[dstRow + (x >> 3)] |= (byte)(0x80 >> (x & 7));
                            lastDark = y;
                        }
                    }
                }
            }
            finally
            {
                bmp.UnlockBits(bd);
            }
            // Keeps 16 rows after the last dark row, capped at the bitmap height, e.g. a last dark
            // row of 700 gives 716 rows; a blank image sends one row.
            rows = lastDark < 0 ? 1 : Math.Min(bmp.Height, lastDark + 16);
            return mono;
        }

        private static byte[] ToEscPos(byte[] mono, int bytesPerRow, int rows)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(new byte[] { 0x1B, 0x40 }, 0, 2);      // initialiseren
                int y = 0;
                while (y < rows)
                {
                    // 716 rows are sent as batches of 255, 255 and 206, each with its own 8-byte
                    // header.
                    int n = Math.Min(255, rows - y);            // per batch maximaal 255 stippenrijen
                    ms.Write(new byte[]
                    {
                        0x1D, 0x76, 0x30, 0x00,
                        (byte)(bytesPerRow & 0xFF), (byte)(bytesPerRow >> 8),
                        (byte)(n & 0xFF), (byte)(n >> 8)
                    }, 0, 8);
                    ms.Write(mono, y * bytesPerRow, n * bytesPerRow);
                    y += n;
                }
                ms.Write(new byte[] { 0x1B, 0x64, 4 }, 0, 3);   // 4 regels doorvoeren
                ms.Write(new byte[] { 0x1D, 0x56, 0x42, 0x00 }, 0, 4);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// StarPRNT-tegenhanger van <see cref="ToEscPos"/>: hetzelfde 1-bit-raster,
        /// per stippenrij voorafgegaan door 'b' en de rijlengte.
        /// </summary>
        private static byte[] ToStarRaster(byte[] mono, int bytesPerRow, int rows)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(new byte[] { 0x1B, 0x1E, 0x45, 0x30 }, 0, 4);
                ms.Write(new byte[] { 0x1B, 0x2A, 0x72, 0x52 }, 0, 4);
                ms.Write(new byte[] { 0x1B, 0x2A, 0x72, 0x41 }, 0, 4);
                ms.Write(new byte[] { 0x1B, 0x2A, 0x72, 0x50, 0x30, 0x00 }, 0, 6);
                ms.Write(new byte[] { 0x1B, 0x2A, 0x72, 0x6D, 0x6C, 0x30, 0x00 }, 0, 7);

                // The same 3-byte prefix goes before every row, since all rows have the same
                // length.
                byte[] lenPref = { (byte)'b', (byte)(bytesPerRow & 0xFF), (byte)(bytesPerRow >> 8) };
                for (int i = 0; i < rows; i++)
                {
                    ms.Write(lenPref, 0, lenPref.Length);
                    ms.Write(mono, i * bytesPerRow, bytesPerRow);
                }

                ms.Write(new byte[] { 0x1B, 0x0C, 0x00 }, 0, 3);
                ms.Write(new byte[] { 0x1B, 0x2A, 0x72, 0x42 }, 0, 4);
                ms.Write(new byte[] { 0x17 }, 0, 1);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Verwachte printduur in milliseconden, hooguit 30 s.
        /// </summary>
        private static int ExpectedPrintMs(int dotRows) =>
            Math.Min(30000, 1500 + Math.Max(0, dotRows) * 2);

        private static void Send(string host, int port, byte[] data, bool isStar,
            int dotRows, bool confirm)
        {
            using (TcpClient client = new TcpClient())
            {
                client.NoDelay = true;
                // Lingering up to 10 s makes disposing the client wait for unsent data instead of
                // dropping it.
                client.LingerState = new LingerOption(true, 10);
                IAsyncResult conn = client.BeginConnect(host, port, null, null);
                // Connecting waits at most 5 s; on timeout the exception leaves the using block,
                // which disposes the client.
                if (!conn.AsyncWaitHandle.WaitOne(TimeoutMs))
                {
                    throw new TimeoutException("Geen verbinding met " + host + ":" + port);
                }
                client.EndConnect(conn);
                client.SendTimeout = 10000;
                client.ReceiveTimeout = 10000;
                NetworkStream stream = client.GetStream();
                // Clears bytes left unread before the job, so the later reads see only replies to
                // this connection's own status request.
                Drain(stream);
                stream.Write(data, 0, data.Length);
                stream.Flush();
                if (isStar && confirm)
                {
                    WaitForStarEtb(stream, dotRows);
                }
                else
                {
                    WaitForPrinterAck(stream, isStar);
                }
                try
                {
                    // Shutdown runs only after the reply wait, so the printer keeps a connection
                    // to answer on; failures here are ignored.
                    client.Client.Shutdown(SocketShutdown.Send);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Vraagt ná de bonopdracht de printerstatus op en logt het antwoord.
        /// Geen antwoord is geen fout; de verbinding wordt dan met linger gesloten.
        /// </summary>
        private static void WaitForPrinterAck(NetworkStream stream, bool isStar)
        {
            try
            {
                // Star and ESC/POS printers get different status requests; only the first reply
                // byte is logged.
                byte[] req = isStar
                    ? new byte[] { 0x1B, 0x06, 0x01 }
                    : new byte[] { 0x10, 0x04, 0x01 };
                stream.Write(req, 0, req.Length);
                stream.Flush();
                byte[] buf = new byte[8];
                // A single read of up to 8 bytes that waits at most the 10 s ReceiveTimeout. A
                // timeout or a closed socket ends in the catch, which only logs.
                int n = stream.Read(buf, 0, buf.Length);
                DebugLog.Info("netwerkprinter status-ack: "
                    + (n > 0 ? "0x" + buf[0].ToString("X2") : "geen antwoord"),
                    "ReceiptPrinter");
            }
            catch (Exception ex)
            {
                DebugLog.Info("netwerkprinter gaf geen status-ack (" + ex.Message
                    + ") — linger-close gebruikt", "ReceiptPrinter");
            }
        }

        /// <summary>
        /// Wacht op bevestigde afdruk van de bon (StarPRNT-ETB-teller), hooguit
        /// tweemaal de verwachte printduur.
        /// </summary>
        private static void WaitForStarEtb(NetworkStream stream, int dotRows)
        {
            // Double the expected time: 716 rows give a budget of 5864 ms.
            int budgetMs = ExpectedPrintMs(dotRows) * 2;           // ruimte voor trage printers
            Stopwatch sw = Stopwatch.StartNew();
            byte[] buf = new byte[256];
            // A count above zero counts only after one reply with count 0, so a reply sent before
            // the printer took the job is not taken as confirmation.
            bool sawRegular = false;
            try
            {
                while (sw.ElapsedMilliseconds < budgetMs)
                {
                    stream.Write(new byte[] { 0x1B, 0x06, 0x01 }, 0, 3);   // statusaanvraag
                    stream.Flush();
                    // Waits up to 150 ms in 15 ms steps for a reply; if none comes, the outer loop
                    // sends a new request at once.
                    for (int i = 0; !stream.DataAvailable && i < 150; i += 15)
                    {
                        Thread.Sleep(15);
                    }
                    if (stream.DataAvailable)
                    {
                        int n = stream.Read(buf, 0, buf.Length);
                        int etb = EtbCounter(buf, n);
                        if (etb == 0)
                        {
                            sawRegular = true;
                        }
                        else if (etb > 0 && sawRegular)
                        {
                            DebugLog.Info("netwerkprinter bevestigde de afdruk na "
                                + sw.ElapsedMilliseconds + " ms (ETB-teller " + etb + ")",
                                "ReceiptPrinter");
                            return;
                        }
                        Thread.Sleep(150);    // niet te snel vragen
                    }
                }
                DebugLog.Warn("netwerkprinter bevestigde de afdruk niet binnen "
                    + budgetMs + " ms — verbinding wordt toch gesloten", "ReceiptPrinter");
            }
            catch (Exception ex)
            {
                DebugLog.Info("geen ETB-bevestiging (" + ex.Message + ") — er wordt gewacht op de klok",
                    "ReceiptPrinter");
                // After an error the wait falls back to the single expected duration, not the
                // doubled budget, minus the time already spent.
                int remaining = ExpectedPrintMs(dotRows) - (int)sw.ElapsedMilliseconds;
                if (remaining > 0)
                {
                    Thread.Sleep(remaining);
                }
            }
        }

        /// <summary>
        /// Leest de ETB-teller uit het laatste ASB-blok van minstens 8 bytes;
        /// -1 als er geen zo'n blok is.
        /// </summary>
        private static int EtbCounter(byte[] buf, int count)
        {
            int counter = -1;
            int i = 0;
            // Walks blocks from the start of the buffer and stops at an unknown header or a block
            // cut off by the count.
            while (i < count)
            {
                int len = AsbBlockLength(buf[i]);
                if (len <= 0 || i + len > count)
                {
                    break;
                }
                if (len >= 8)
                {
                    // Bits 1 to 5 of the eighth byte give a count from 0 to 31, e.g. 0x06 gives 3.
                    // Later blocks overwrite earlier ones, so the last full block wins.
                    counter = (buf[i + 7] & 0x3E) >> 1;
                }
                i += len;
            }
            return counter;
        }

        /// <summary>
        /// Lengte van het ASB-blok met deze kopbyte, of -1 als het geen blok is.
        /// </summary>
        private static int AsbBlockLength(byte header1)
        {
            if (header1 == 0x0F)
            {
                // A 7-byte block is accepted for walking, but EtbCounter reads no count from it.
                return 7;
            }
            if (header1 >= 0x21 && header1 <= 0x2F && (header1 & 1) == 1)
            {
                // Only odd headers from 0x21 to 0x2F count: 0x21 gives 8 bytes, 0x23 gives 9 and
                // 0x2F gives 15.
                return 8 + (header1 - 0x21) / 2;
            }
            return -1;
        }

        private static void Drain(NetworkStream stream)
        {
            try
            {
                byte[] junk = new byte[256];
                while (stream.DataAvailable)
                {
                    // Reads only what has already arrived and never waits; read errors are ignored
                    // so the print job still proceeds.
                    stream.Read(junk, 0, junk.Length);
                }
            }
            catch
            {
            }
        }
    }
}
