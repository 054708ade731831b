using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using PdfiumViewer;

namespace Club_Desk
{
    /// <summary>
    /// PDF printen naar een ingestelde A4-printer via PDFium
    /// (PdfiumViewer + native pdfium.dll naast de exe).
    /// </summary>
    internal static class PdfPrinter
    {
        /// <summary>
        /// Cached after the first lookup, so the log warning appears only once per process and a
        /// dll copied in later is not noticed until restart.
        /// </summary>
        private static bool? _nativeAvailable;

        /// <summary>
        /// Is de native pdfium.dll aanwezig (gebundeld naast de exe)?
        /// </summary>
        public static bool NativeAvailable
        {
            get
            {
                if (_nativeAvailable == null)
                {
                    bool found = false;
                    try
                    {
                        string dir = AppDomain.CurrentDomain.BaseDirectory ?? string.Empty;
                        string arch = IntPtr.Size == 8 ? "x64" : "x86";
                        // Accepts the dll either directly beside the exe or in a subfolder named
                        // after the process bitness, chosen via IntPtr.Size (8 means a 64-bit
                        // process).
                        found = File.Exists(Path.Combine(dir, "pdfium.dll")) || File.Exists(Path.Combine(dir, arch, "pdfium.dll"));
                        if (!found)
                        {
                            DebugLog.Warn("pdfium.dll ontbreekt naast de exe en in " + arch + " - PDF kan niet geprint worden", "PdfPrinter");
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugLog.Warn("pdfium.dll zoeken mislukt: " + ex.Message, "PdfPrinter");
                    }
                    // A failed search also caches false, so one exception disables PDF printing
                    // for the rest of the session.
                    _nativeAvailable = found;
                }
                return (bool)_nativeAvailable;
            }
        }

        /// <summary>
        /// Print een PDF (bytes) naar de opgegeven printer, zonder het
        /// scherm te openen. Geeft true bij succes. Elke mislukking wordt
        /// gelogd.
        /// </summary>
        public static bool Print(byte[] pdf, string printerName, int copies = 1)
        {
            string error;
            return Print(pdf, printerName, copies, out error);
        }

        /// <summary>
        /// Print een PDF (bytes) naar de opgegeven printer. Bij succes is
        /// error null; bij falen staat er een uitleg in error.
        /// </summary>
        public static bool Print(byte[] pdf, string printerName, int copies, out string error)
        {
            error = null;
            // The logged copy count is clamped the same way as the print loop, so 0 or negative
            // shows as 1.
            DebugLog.Method("printer '" + (printerName ?? string.Empty) + "' · " + (pdf != null ? pdf.Length.ToString() : "0") + " bytes · " + Math.Max(1, copies).ToString() + " kopie(s)");
            if (pdf == null || pdf.Length == 0)
            {
                error = T.Get("msgNoPdf");
                DebugLog.Warn("pdf niet geprint: geen pdf", "PdfPrinter");
                return false;
            }
            if (!NativeAvailable)
            {
                error = T.Get("msgPdfiumMissing");
                return false;
            }

            string target = (printerName ?? string.Empty).Trim();
            if (target.Length == 0)
            {
                error = T.Get("msgNoA4Printer");
                DebugLog.Warn("pdf niet geprint: geen A4-printer ingesteld", "PdfPrinter");
                return false;
            }
            // Checked before loading the PDF so a missing printer gives its own message instead of
            // a generic driver exception.
            if (!PrinterInstalled(target))
            {
                error = T.Get("msgPrinterNotInstalled", target, "", "");
                DebugLog.Warn("pdf niet geprint: printer '" + target + "' niet geïnstalleerd", "PdfPrinter");
                return false;
            }

            try
            {
                using (MemoryStream stream = new MemoryStream(pdf))
                using (PdfDocument doc = PdfDocument.Load(stream))
                using (PrintDocument print = doc.CreatePrintDocument(PdfPrintMode.CutMargin))
                {
                    // The printer name must be set before paper sizes are read, because PaperSizes
                    // is taken from the selected printer.
                    print.PrinterSettings.PrinterName = target;
                    // geen printerdialoog: stil naar de gekozen printer
                    print.PrintController = new StandardPrintController();
                    // Het papierformaat uit de PDF zelf afleiden, anders blijft
                    // de pagina op de driverstandaard staan.
                    if (!MatchPaperToPdf(print, doc.PageSizes[0]))
                    {
                        error = T.Get("msgPrinterUnknownPageSize", target, "", "");
                        DebugLog.Warn("pdf niet geprint: " + error, "PdfPrinter");
                        return false;
                    }
                    // Zero or negative copies still print once; each copy is a separate spool job.
                    int n = Math.Max(1, copies);
                    for (int i = 0; i < n; i++)
                    {
                        print.Print();
                    }
                }
                DebugLog.Info("pdf geprint op '" + target + "'", "PdfPrinter");
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                DebugLog.Error("pdf printen op '" + target + "' mislukt: " + ex.Message, "PdfPrinter");
                return false;
            }
        }

        /// <summary>
        /// PDFium geeft het PDF-papierformaat in punten (1/72 inch); drivers
        /// werken in honderdsten inch. Dus omrekenen, staand/liggend bepalen
        /// en het formaat zoeken in de lijst die deze printer zelf adverteert.
        /// Geeft false als er geen passend formaat is: dan wordt er niet
        /// geprint.
        /// </summary>
        private static bool MatchPaperToPdf(PrintDocument print, SizeF pageSizePoints)
        {
            try
            {
                bool landscape = pageSizePoints.Width > pageSizePoints.Height;
                // Both sides are normalised to portrait order so the comparison does not depend on
                // orientation; landscape is applied separately.
                float longSide = landscape ? pageSizePoints.Height : pageSizePoints.Width;
                float shortSide = landscape ? pageSizePoints.Width : pageSizePoints.Height;
                // Points to hundredths of an inch: A4 at 595x842 pt gives 595/72*100 = 826 and
                // 842/72*100 = 1169.
                int wantW = (int)Math.Round(longSide / 72f * 100f);
                int wantH = (int)Math.Round(shortSide / 72f * 100f);
                foreach (PaperSize size in print.PrinterSettings.PaperSizes)
                {
                    // A tolerance of 6 hundredths of an inch absorbs rounding between the PDF size
                    // and driver tables, e.g. A4 reported as 827x1169.
                    if (Math.Abs(size.Width - wantW) <= 6 && Math.Abs(size.Height - wantH) <= 6)
                    {
                        print.DefaultPageSettings.PaperSize = size;
                        print.DefaultPageSettings.Landscape = landscape;
                        DebugLog.Info("papierformaat '" + size.PaperName + "' (" + size.Width.ToString() + "x" + size.Height.ToString() + ") gekozen", "PdfPrinter");
                        return true;
                    }
                }
                DebugLog.Warn("printer kent geen papierformaat " + wantW.ToString() + "x" + wantH.ToString() + " (honderdsten inch)", "PdfPrinter");
                return false;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("papierformaat kiezen mislukt, driverstandaard blijft: " + ex.Message, "PdfPrinter");
                // A failure reading the paper list is treated as success: printing goes ahead on
                // the driver default, unlike the no-match case.
                return true;
            }
        }

        /// <summary>
        /// Is de geconfigureerde printer op dit station geïnstalleerd?
        /// </summary>
        private static bool PrinterInstalled(string name)
        {
            try
            {
                // Printer names are compared case-insensitively against the locally installed
                // list.
                return PrinterSettings.InstalledPrinters.Cast<string>().Any(p => string.Equals(p, name, StringComparison.OrdinalIgnoreCase));
            }
            catch (Exception ex)
            {
                DebugLog.Warn("printers uitlezen mislukt (spooler?): " + ex.Message, "PdfPrinter");
                // Returning true here lets the actual print attempt report the real error.
                return true; // laat de verdere printfout het verhaal vertellen
            }
        }
    }
}
