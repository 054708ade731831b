/*
 * Sends a string unchanged to a Windows printer as a single RAW spooler document through the
 * winspool API. The printer is opened, then a document and a page are started, the bytes are
 * written, and the page and document are ended, in that order. The printer handle and the
 * unmanaged copy of the string are released in finally whatever happens. Each failing step throws
 * internally, and the outer method reports it as false with the exception message in error.
 */
using System;
using System.Runtime.InteropServices;

namespace TorveNo;

public class RawPrinterHelper
{
    // Structure and API declarations:
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public class DOCINFOA
    {
        [MarshalAs(UnmanagedType.LPStr)] public string pDocName;
        [MarshalAs(UnmanagedType.LPStr)] public string pOutputFile;
        /// <summary>
        /// A data type of "RAW" makes the spooler pass the bytes to the device without driver
        /// rendering. That is why printer command strings arrive intact.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)] public string pDataType;
    }

    /// <summary>
    /// SetLastError = true on these imports lets the later Marshal.GetLastWin32Error calls report
    /// the code from the failing spooler call.
    /// </summary>
    [DllImport("winspool.Drv", EntryPoint = "OpenPrinter", SetLastError = true, CharSet = CharSet.Ansi)]
    public static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);

    [DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true, CharSet = CharSet.Ansi)]
    public static extern bool ClosePrinter(IntPtr hPrinter);

    [DllImport("winspool.Drv", EntryPoint = "StartDocPrinter", SetLastError = true, CharSet = CharSet.Ansi)]
    public static extern bool StartDocPrinter(IntPtr hPrinter, Int32 Level, [In] DOCINFOA pDocInfo);

    [DllImport("winspool.Drv", EntryPoint = "EndDocPrinter", SetLastError = true, CharSet = CharSet.Ansi)]
    public static extern bool EndDocPrinter(IntPtr hPrinter);

    [DllImport("winspool.Drv", EntryPoint = "StartPagePrinter", SetLastError = true, CharSet = CharSet.Ansi)]
    public static extern bool StartPagePrinter(IntPtr hPrinter);

    [DllImport("winspool.Drv", EntryPoint = "EndPagePrinter", SetLastError = true, CharSet = CharSet.Ansi)]
    public static extern bool EndPagePrinter(IntPtr hPrinter);

    [DllImport("winspool.Drv", EntryPoint = "WritePrinter", SetLastError = true, CharSet = CharSet.Ansi)]
    public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, Int32 dwCount, out Int32 dwWritten);

    // A helper function to send a raw string to a printer
    public static bool SendStringToPrinter(string printerName, string command)
    {
        // Discards the error text, so callers of this overload only learn success or failure.
        return SendStringToPrinter(printerName, command, out _);
    }

    // Variant die de fout-tekst teruggeeft, zodat de aanroeper bij een mislukte
    // printopdracht de oorzaak kan registreren.
    public static bool SendStringToPrinter(string printerName, string command, out string error)
    {
        error = null;
        IntPtr hPrinter = IntPtr.Zero;
        IntPtr pMem = IntPtr.Zero;
        // The byte count handed to WritePrinter is the character count of command. A null command
        // throws here, before the try block, so the exception leaves the method instead of
        // becoming false.
        int len = command.Length;
        int dwWritten = 0;
        bool success = false;

        try
        {
            // Open the printer
            if (!OpenPrinter(printerName, out hPrinter, IntPtr.Zero))
            {
                throw new Exception($"Failed to open printer {printerName}. Error: {Marshal.GetLastWin32Error()}");
            }

            // Define the document as RAW
            DOCINFOA doc = new DOCINFOA()
            {
                pDocName = "Raw Command Print",
                pDataType = "RAW"
            };

            // Start a document
            if (!StartDocPrinter(hPrinter, 1, doc))
            {
                throw new Exception($"Failed to start document on printer {printerName}. Error: {Marshal.GetLastWin32Error()}");
            }

            // Start a page
            if (!StartPagePrinter(hPrinter))
            {
                throw new Exception($"Failed to start page on printer {printerName}. Error: {Marshal.GetLastWin32Error()}");
            }

            // Allocate unmanaged memory
            pMem = Marshal.StringToCoTaskMemAnsi(command);

            // Write the document
            if (!WritePrinter(hPrinter, pMem, len, out dwWritten))
            {
                throw new Exception($"Failed to write to printer {printerName}. Error: {Marshal.GetLastWin32Error()}");
            }

            // A short write counts as failure. For example, 40 of 120 bytes gives false with "took
            // 40 of 120 bytes" in error.
            if (dwWritten != len)
            {
                throw new Exception($"Printer {printerName} took {dwWritten} of {len} bytes");
            }

            // End the page and document
            EndPagePrinter(hPrinter);

            if (!EndDocPrinter(hPrinter))
            {
                throw new Exception($"Failed to end document on printer {printerName}. Error: {Marshal.GetLastWin32Error()}");
            }

            success = true;
        }
        catch (Exception ex)
        {
            // The message is kept in error so the caller can record why the print job failed. The
            // console line is only a local trace.
            error = ex.Message;
            Console.WriteLine("Error while sending string to printer: " + ex.Message);
        }
        finally
        {
            // Free the allocated memory
            if (pMem != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(pMem);
            }

            // Close the printer
            if (hPrinter != IntPtr.Zero)
            {
                // Runs even when a later step threw, so a handle is never left open after an early
                // failure.
                ClosePrinter(hPrinter);
            }
        }

        return success;
    }
}
