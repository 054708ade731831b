/*
 * Sends a byte buffer straight to a Windows printer through the winspool spooler API, as one RAW
 * document with one page. SendBytes is the only entry point. It opens the printer, copies the
 * bytes to unmanaged memory, then starts the document and page, writes, and ends the page and
 * document. The memory and the printer handle are released in finally. It returns true only when
 * WritePrinter succeeds, and it logs instead of throwing.
 */
using System;
using System.Runtime.InteropServices;

namespace Club_Desk
{
    internal static class RawPrinter
    {
        [DllImport("winspool.Drv", EntryPoint = "OpenPrinter", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern bool OpenPrinter(
            string pPrinterName,
            out IntPtr phPrinter,
            IntPtr pDefault
        );

        [DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "StartDocPrinter", SetLastError = true, CharSet = CharSet.Ansi)]
        private static extern bool StartDocPrinter(
            IntPtr hPrinter,
            int level,
            [In] DOCINFOA di
        );

        [DllImport("winspool.Drv", EntryPoint = "EndDocPrinter", SetLastError = true)]
        private static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "StartPagePrinter", SetLastError = true)]
        private static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "EndPagePrinter", SetLastError = true)]
        private static extern bool EndPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "WritePrinter", SetLastError = true)]
        private static extern bool WritePrinter(
            IntPtr hPrinter,
            IntPtr pBytes,
            int dwCount,
            out int dwWritten
        );

        /// <summary>
        /// Sequential layout with three ANSI string pointers matches the level-1 document info that
        /// StartDocPrinter receives below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private class DOCINFOA
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string pDocName;

            [MarshalAs(UnmanagedType.LPStr)]
            public string pOutputFile;

            [MarshalAs(UnmanagedType.LPStr)]
            public string pDataType;
        }

        public static bool SendBytes(string printerName, byte[] bytes)
        {
            DebugLog.Method("printer " + printerName + " · " + (bytes?.Length ?? 0) + " bytes");
            // A null or empty printer name, or no bytes, fails at once without opening the
            // printer.
            if (string.IsNullOrEmpty(printerName) || bytes == null || bytes.Length == 0)
                return false;

            IntPtr hPrinter;

            // 1. Verbind met printer
            if (!OpenPrinter(printerName, out hPrinter, IntPtr.Zero))
            {
                // GetLastWin32Error is meaningful here because the import sets SetLastError.
                DebugLog.Warn("OpenPrinter '" + printerName + "' faalde (winerr " + Marshal.GetLastWin32Error() + ")", "RawPrinter");
                return false;
            }

            // 2. Kopieer bytes naar native memory
            IntPtr pBytes = Marshal.AllocCoTaskMem(bytes.Length);
            // WritePrinter takes a raw pointer, so the managed array is copied into CoTaskMem. The
            // finally block frees it.
            Marshal.Copy(bytes, 0, pBytes, bytes.Length);

            bool success = false;

            try
            {
                // The "RAW" data type has the spooler pass the bytes to the printer without
                // translating them.
                var docInfo = new DOCINFOA
                {
                    pDocName = "Club Desk RAW",
                    pDataType = "RAW"
                };

                // The calls are nested so that each End call runs only after its matching Start
                // succeeded.
                if (StartDocPrinter(hPrinter, 1, docInfo))
                {
                    if (StartPagePrinter(hPrinter))
                    {
                        // Success comes only from WritePrinter. A failed StartDocPrinter or
                        // StartPagePrinter leaves it false.
                        success = WritePrinter(hPrinter, pBytes, bytes.Length, out _);
                        EndPagePrinter(hPrinter);
                    }

                    EndDocPrinter(hPrinter);
                }
            }
            catch (Exception ex)
            {
                // An exception is logged, and the method still returns normally with success as it
                // stood.
                DebugLog.Error("RAW-print naar '" + printerName + "' mislukt: " + ex.Message, "RawPrinter");
            }
            finally
            {
                // This runs on every path after OpenPrinter succeeded, so the buffer and the
                // handle are always released.
                Marshal.FreeCoTaskMem(pBytes);
                ClosePrinter(hPrinter);
            }

            DebugLog.Info("RAW " + printerName + " → " + (success ? "verzonden" : "MISLUKT"), "RawPrinter");
            return success;
        }
    }
}
