/*
 * Sends a PDF either to a printer or to the default PDF application. AskPrintOrOpen checks the
 * data and the printer, asks the user which of the two to do, falls back to opening when printing
 * is impossible or fails, and reports the result as a PdfOutcome. Open writes the bytes to a temp
 * file and starts that file. A4Printer reads the configured invoice printer for callers.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;

namespace Club_Desk
{
    /// <summary>
    /// Drukt een PDF af op de ingestelde A4-printer via PdfPrinter, of opent hem in de standaard-PDF-toepassing
    /// als afdrukken niet kan of niet gewenst is.
    /// </summary>
    internal static class PdfOutput
    {
        public static PdfOutcome AskPrintOrOpen(Window owner, byte[] pdf, String fileNameBase, String title, String printerName, Int32 copies = 1)
        {
            DebugLog.Method(title + " · " + (pdf != null ? pdf.Length : 0) + " bytes · printer '" + (printerName ?? String.Empty) + "'");
            if (pdf == null || pdf.Length == 0)
            {
                DebugLog.Warn(title + ": geen PDF om af te drukken of te openen", "PdfOutput");
                return PdfOutcome.Failed;
            }
            String lPrinter = ResolvePrinter(printerName);
            // Without a printer name or without the native print support, the user is not asked
            // and the PDF opens directly.
            if (lPrinter.Length == 0 || !PdfPrinter.NativeAvailable)
            {
                DebugLog.Info(title + ": afdrukken niet mogelijk (" + (lPrinter.Length == 0 ? "geen A4-printer ingesteld (hardware-scherm, station A4)" : "pdfium.dll ontbreekt") + "), PDF wordt geopend", "PdfOutput");
                if (!Open(pdf, fileNameBase))
                {
                    return PdfOutcome.Failed;
                }
                return PdfOutcome.Opened;
            }
            // A false answer skips printing and goes straight to Open below.
            if (ConfirmWindow.Ask(owner ?? ActiveWindow(), title, T.Get("msgPrintOnOrOpen", lPrinter, "", ""), T.Get("BTNPRINT"), T.Get("mnuOpen"), "\uE8AD", "Accent"))
            {
                if (PdfPrinter.Print(pdf, lPrinter, copies, out String lError))
                {
                    return PdfOutcome.Printed;
                }
                DebugLog.Warn(title + ": afdrukken mislukt (" + lError + ")", "PdfOutput");
                // After a failed print the user can still choose to open the PDF; declining
                // returns Failed without opening anything.
                if (!ConfirmWindow.Ask(owner ?? ActiveWindow(), title, T.Get("msgPrintFailedOpenPdf", lError, "", "") + Environment.NewLine + T.Get("msgOpenPdfYourself"), T.Get("mnuOpen"), T.Get("BTNCLOSE"), "\uE8AD", "Bad"))
                {
                    return PdfOutcome.Failed;
                }
            }
            if (!Open(pdf, fileNameBase))
            {
                return PdfOutcome.Failed;
            }
            return PdfOutcome.Opened;
        }

        /// <summary>Schrijft de PDF naar een tijdelijk bestand en opent die in de standaard-PDF-toepassing.</summary>
        public static Boolean Open(Byte[] pdf, String fileNameBase)
        {
            if (pdf == null || pdf.Length == 0)
            {
                return false;
            }
            try
            {
                // Invalid file-name characters become underscores, so "Invoice 12/3" gives
                // "Invoice 12_3"; a null base gives "document".
                String lName = String.Join("_", (fileNameBase ?? "document").Split(Path.GetInvalidFileNameChars()));
                // The name in the temp folder is fixed, so opening the same base again overwrites
                // the earlier file.
                String lPath = Path.Combine(Path.GetTempPath(), lName + ".pdf");
                File.WriteAllBytes(lPath, pdf);
                // If writing or starting the file throws, the catch below logs it and returns
                // false.
                Process.Start(lPath);
                DebugLog.Info("PDF geopend: " + lPath, "PdfOutput");
                return true;
            }
            catch (Exception lEx)
            {
                DebugLog.Error("PDF openen mislukt: " + lEx.Message, "PdfOutput");
                return false;
            }
        }

        private static String ResolvePrinter(String printerName)
        {
            return (printerName ?? String.Empty).Trim();
        }

        /// <summary>De ingestelde A4-factuurprinter; leeg als er geen is.</summary>
        public static String A4Printer
        {
            get
            {
                try
                {
                    return (Application.Current as App)?.ClientSettings?.InvoicePrinter ?? String.Empty;
                }
                catch
                {
                    return String.Empty;
                }
            }
        }

        private static Window ActiveWindow()
        {
            try
            {
                Application lApplication = Application.Current;
                if (lApplication == null)
                {
                    return null;
                }
                // Prefers an active, visible window as the dialog owner and otherwise falls back
                // to MainWindow, which may be null.
                return lApplication.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive && w.IsVisible) ?? lApplication.MainWindow;
            }
            catch
            {
                return null;
            }
        }
    }
}
