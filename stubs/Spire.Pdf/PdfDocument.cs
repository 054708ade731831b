// Stand-in for Spire.Pdf: a PDF loaded into memory with iTextSharp.LGPLv2.Core; pages can take templates of other
// documents' pages and have their images replaced or recompressed, and the result is written by a PdfStamper; pages are rendered to images by the Ghostscript program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Spire.Pdf.Graphics;
using S = iTextSharp.text.pdf;

namespace Spire.Pdf
{
    public enum PdfCompressionLevel
    {
        None,
        BestSpeed,
        BelowNormal,
        Normal,
        AboveNormal,
        Best
    }

    public class PdfFileInfo
    {
        /// <summary>
        /// Append changes to the loaded file instead of rewriting it.
        /// </summary>
        public bool IncrementalUpdate { get; set; }
    }

    public class PdfConvertOptions
    {
        internal bool XpsToPdf { get; private set; }

        /// <summary>
        /// How an XPS source is loaded; the loads here are PDF only, so this is kept and not used.
        /// </summary>
        public void SetXpsToPdfOptions(bool aOption)
        {
            XpsToPdf = aOption;
        }
    }

    public class PdfPageCollection : IEnumerable<PdfPageBase>
    {
        private readonly List<PdfPageBase> mPages = new List<PdfPageBase>();

        internal void Reset(IEnumerable<PdfPageBase> aPages)
        {
            mPages.Clear();
            mPages.AddRange(aPages);
        }

        public int Count => mPages.Count;

        public PdfPageBase this[int aIndex] => mPages[aIndex];

        public IEnumerator<PdfPageBase> GetEnumerator() => mPages.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class PdfDocument : IDisposable
    {
        private string mFileName;

        public PdfDocument()
        {
        }

        public PdfDocument(string aFileName)
        {
            LoadFromFile(aFileName);
        }

        public PdfFileInfo FileInfo { get; } = new PdfFileInfo();

        public PdfConvertOptions ConvertOptions { get; } = new PdfConvertOptions();

        public PdfCompressionLevel CompressionLevel { get; set; } = PdfCompressionLevel.Normal;

        public PdfPageCollection Pages { get; } = new PdfPageCollection();

        internal S.PdfReader Reader { get; private set; }

        public void LoadFromFile(string aFileName)
        {
            Reader = new S.PdfReader(File.ReadAllBytes(aFileName));
            mFileName = aFileName;
            List<PdfPageBase> lPages = new List<PdfPageBase>();
            for (int i = 1; i <= Reader.NumberOfPages; i++)
            {
                lPages.Add(new PdfPageBase(this, i));
            }

            Pages.Reset(lPages);
        }

        /// <summary>
        /// Writes the document, with the templates drawn on its pages and its changed images, to the file.
        /// </summary>
        public void SaveToFile(string aFileName)
        {
            if (Reader == null)
            {
                throw new InvalidOperationException("No document loaded.");
            }

            byte[] lBytes;
            using (MemoryStream lOutput = new MemoryStream())
            {
                S.PdfStamper lStamper = FileInfo.IncrementalUpdate
                    ? new S.PdfStamper(Reader, lOutput, '\0', true)
                    : new S.PdfStamper(Reader, lOutput);
                if (CompressionLevel >= PdfCompressionLevel.Normal && !FileInfo.IncrementalUpdate)
                {
                    lStamper.SetFullCompression();
                }

                foreach (PdfPageBase lPage in Pages)
                {
                    lPage.Canvas.WriteTo(lStamper, lPage.Number, Reader.GetPageSize(lPage.Number).Height);
                }

                lStamper.Close();
                lBytes = lOutput.ToArray();
            }

            File.WriteAllBytes(aFileName, lBytes);
        }

        /// <summary>
        /// Sends the loaded file to the default printer through the system's print spooler.
        /// </summary>
        public void Print()
        {
            if (mFileName == null)
            {
                throw new InvalidOperationException("No document loaded.");
            }

            ProcessStartInfo lStart = Environment.OSVersion.Platform == PlatformID.Unix
                ? new ProcessStartInfo("lp", "\"" + mFileName.Replace("\"", "\\\"") + "\"") { UseShellExecute = false, RedirectStandardError = true }
                : new ProcessStartInfo(mFileName) { Verb = "print", UseShellExecute = true, CreateNoWindow = true };
            using (Process lProcess = Process.Start(lStart))
            {
                if (lProcess != null && !lStart.UseShellExecute)
                {
                    string lError = lProcess.StandardError.ReadToEnd();
                    lProcess.WaitForExit();
                    if (lProcess.ExitCode != 0)
                    {
                        throw new InvalidOperationException("Printing failed: " + lError.Trim());
                    }
                }
            }
        }

        /// <summary>
        /// Renders one page (from 0) of the loaded file at the given resolution, through the Ghostscript
        /// program on the PATH; throws when none is installed.
        /// </summary>
        public System.Drawing.Image SaveAsImage(int aPageIndex, int aDpiX, int aDpiY)
        {
            if (mFileName == null)
            {
                throw new InvalidOperationException("No document loaded.");
            }

            if (aPageIndex < 0 || aPageIndex >= Pages.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(aPageIndex));
            }

            string lOutput = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            string lArguments = "-q -dNOPAUSE -dBATCH -dSAFER -sDEVICE=png16m -r" + aDpiX + "x" + aDpiY
                + " -dFirstPage=" + (aPageIndex + 1) + " -dLastPage=" + (aPageIndex + 1)
                + " -sOutputFile=\"" + lOutput + "\" \"" + mFileName + "\"";
            ProcessStartInfo lStart = new ProcessStartInfo(FindGhostscript(), lArguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardError = true
            };
            try
            {
                using (Process lProcess = Process.Start(lStart))
                {
                    string lError = lProcess.StandardError.ReadToEnd();
                    lProcess.WaitForExit();
                    if (lProcess.ExitCode != 0 || !File.Exists(lOutput))
                    {
                        throw new InvalidOperationException("Rendering page " + (aPageIndex + 1) + " failed: " + lError.Trim());
                    }
                }

                // Loaded from memory, so the temporary file can go at once.
                return System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(lOutput)));
            }
            finally
            {
                if (File.Exists(lOutput))
                {
                    File.Delete(lOutput);
                }
            }
        }

        private static string FindGhostscript()
        {
            foreach (string lName in new[] { "gswin64c.exe", "gswin32c.exe", "gs" })
            {
                foreach (string lFolder in (Environment.GetEnvironmentVariable("PATH") ?? string.Empty).Split(Path.PathSeparator))
                {
                    if (lFolder.Length > 0 && File.Exists(Path.Combine(lFolder.Trim('"'), lName)))
                    {
                        return Path.Combine(lFolder.Trim('"'), lName);
                    }
                }
            }

            throw new InvalidOperationException("Ghostscript is not installed: pages cannot be rendered.");
        }

        public void Close()
        {
            Reader?.Close();
            Reader = null;
            Pages.Reset(new PdfPageBase[0]);
        }

        public void Dispose()
        {
            Close();
        }
    }
}
