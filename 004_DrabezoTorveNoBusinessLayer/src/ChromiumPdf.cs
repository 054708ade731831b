/*
 * Finds a Chromium-based browser once per process by checking fixed install paths, and turns an
 * HTML string into PDF bytes. Render writes the HTML into a fresh temp directory, starts the
 * browser headless with a print-to-pdf target, waits for it to exit and reads the file back. On
 * failure it returns null with a reason string instead of throwing, and the temp directory is
 * deleted in every case. Callers can check IsAvailable before rendering.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Drabezo.TorveNo.BusinessLayer
{
    // Lays out a Html document with the Chromium engine of an installed Edge
    // or Chrome and prints it to pdf.

    internal static class ChromiumPdf
    {
        // Resolved once per process.
        private static readonly Lazy<string> mExecutable = new Lazy<string>(FindExecutable);

        /// <summary>
        /// Reading this property runs the path probe on first use. It is false when none of the
        /// candidate executables exists.
        /// </summary>
        internal static bool IsAvailable
        {
            get { return !string.IsNullOrEmpty(mExecutable.Value); }
        }

        /// <summary>
        /// Null when no browser was found. The value is cached, so a browser installed later is
        /// only seen after a process restart.
        /// </summary>
        internal static string ExecutablePath
        {
            get { return mExecutable.Value; }
        }

        internal static byte[] Render(string aHtml, int aTimeoutSeconds = 60)
        {
            string lDiagnostics;
            // Drops the diagnostics, so callers of this overload only see null on failure.
            return Render(aHtml, out lDiagnostics, aTimeoutSeconds);
        }

        // aDiagnostics: on failure, why it failed; null on success.
        internal static byte[] Render(string aHtml, out string aDiagnostics, int aTimeoutSeconds = 60)
        {
            aDiagnostics = null;

            // The executable is checked first, so when both checks fail the reason given is the
            // missing browser.
            string lExe = mExecutable.Value;
            if (string.IsNullOrEmpty(lExe) || string.IsNullOrEmpty(aHtml))
            {
                aDiagnostics = string.IsNullOrEmpty(lExe) ? "no Chromium found" : "empty html";
                return null;
            }

            // Everything Chromium writes, its profile included, goes into one
            // working directory that is removed in the finally block.

            string lWork = Path.Combine(Path.GetTempPath(), "cp_pdf_" + Guid.NewGuid().ToString("N"));

            try
            {
                Directory.CreateDirectory(lWork);

                string lHtmlFile = Path.Combine(lWork, "input.html");
                string lPdfFile = Path.Combine(lWork, "output.pdf");

                // The UTF-8 byte order mark lets the browser detect the encoding even when the
                // HTML declares no charset.
                File.WriteAllText(lHtmlFile, aHtml, new UTF8Encoding(true));

                // RunChromium returns true for any exit within the timeout, even a nonzero exit
                // code, so the file checks below decide success.
                if (!RunChromium(lExe, lWork, lHtmlFile, lPdfFile, aTimeoutSeconds, out aDiagnostics))
                {
                    return null;
                }

                if (!File.Exists(lPdfFile))
                {
                    // aDiagnostics already holds the exit code and collected stderr from
                    // RunChromium, so the reason is prefixed to it.
                    aDiagnostics = "Chromium exited without writing a pdf. " + aDiagnostics;
                    return null;
                }

                byte[] lResult = File.ReadAllBytes(lPdfFile);
                if (lResult.Length == 0)
                {
                    aDiagnostics = "Chromium wrote an empty pdf. " + aDiagnostics;
                    return null;
                }

                // Cleared because RunChromium left its exit code text here; null means success.
                aDiagnostics = null;
                return lResult;
            }
            catch (Exception lException)
            {
                // File I/O errors, a failed process start and URI building errors all end up here
                // as diagnostics rather than reaching the caller.
                aDiagnostics = lException.GetType().Name + ": " + lException.Message;
                return null;
            }
            finally
            {
                // Runs after every return path and after exceptions. A failed delete is ignored
                // inside TryDeleteDirectory.
                TryDeleteDirectory(lWork);
            }
        }

        private static bool RunChromium(string aExe, string aWorkDir, string aHtmlPath, string aPdfPath,
            int aTimeoutSeconds, out string aDiagnostics)
        {
            aDiagnostics = null;

            ProcessStartInfo lInfo = new ProcessStartInfo();
            lInfo.FileName = aExe;
            lInfo.Arguments = BuildArguments(aWorkDir, aHtmlPath, aPdfPath);
            // Redirecting the output streams requires UseShellExecute to be false.
            lInfo.UseShellExecute = false;
            lInfo.CreateNoWindow = true;
            lInfo.RedirectStandardOutput = true;
            lInfo.RedirectStandardError = true;

            StringBuilder lErrors = new StringBuilder();
            using (Process lProcess = Process.Start(lInfo))
            {
                if (lProcess == null)
                {
                    aDiagnostics = "could not start " + aExe;
                    return false;
                }

                // The stream has to be drained while the process runs as well as
                // after it: a full buffer would block Chromium and the timeout
                // would fire on work that was never stuck.
                lProcess.OutputDataReceived += delegate (object aSender, DataReceivedEventArgs aArgs) { };
                lProcess.ErrorDataReceived += delegate (object aSender, DataReceivedEventArgs aArgs)
                {
                    // The length check happens before the append, so the text can pass 2000
                    // characters by one line but stops growing after that.
                    if (aArgs.Data != null && lErrors.Length < 2000)
                        lErrors.Append(aArgs.Data).Append(' ');
                };
                // Both streams are read asynchronously. The empty stdout handler just drains and
                // discards the data.
                lProcess.BeginOutputReadLine();
                lProcess.BeginErrorReadLine();

                // The timeout is given in milliseconds, so the default of 60 seconds becomes
                // 60000.
                if (!lProcess.WaitForExit(aTimeoutSeconds * 1000))
                {
                    // Kill can throw if the process exited in the meantime; that is ignored and
                    // the call still counts as a timeout.
                    try { lProcess.Kill(); } catch (Exception) { }
                    aDiagnostics = string.Format("timed out after {0}s. {1}", aTimeoutSeconds, lErrors);
                    return false;
                }

                // Trim removes the trailing space left by the error collector, and the whole
                // string when there is no stderr text.
                aDiagnostics = string.Format("exit code {0}. {1}", lProcess.ExitCode, lErrors).Trim();
                return true;
            }
        }

        private static string BuildArguments(string aWorkDir, string aHtmlPath, string aPdfPath)
        {
            StringBuilder lArguments = new StringBuilder();

            lArguments.Append("--headless");

            lArguments.Append(" --disable-gpu");
            lArguments.Append(" --no-sandbox");
            lArguments.Append(" --disable-dev-shm-usage");
            lArguments.Append(" --no-first-run --no-default-browser-check");
            lArguments.Append(" --disable-extensions --disable-sync --disable-background-networking");

            // No header and footer strip.
            lArguments.Append(" --no-pdf-header-footer");

            // Allow a few virtual seconds for the document's images to load.
            lArguments.Append(" --virtual-time-budget=10000");

            // The work directory name contains a new GUID, so each render gets its own profile,
            // which is removed together with the directory.
            lArguments.Append(" --user-data-dir=\"").Append(Path.Combine(aWorkDir, "profile")).Append("\"");
            // The paths are quoted so that spaces in the temp path survive argument parsing.
            lArguments.Append(" --print-to-pdf=\"").Append(aPdfPath).Append("\"");

            // Chromium wants a file URI; a bare argument resolves against cwd.
            lArguments.Append(" \"").Append(new Uri(aHtmlPath).AbsoluteUri).Append("\"");

            return lArguments.ToString();
        }

        private static string FindExecutable()
        {
            // The first existing candidate wins, in this order: Edge under both Program Files
            // folders, then Chrome under both, then a per-user Chrome.
            foreach (string lCandidate in CandidatePaths())
            {
                try
                {
                    // Null entries come from unset environment variables and are skipped. A probe
                    // that throws only skips that candidate.
                    if (!string.IsNullOrEmpty(lCandidate) && File.Exists(lCandidate))
                    {
                        return lCandidate;
                    }
                }
                catch (Exception) { }
            }

            // Lazy caches this null too, so the search is not retried in this process.
            return null;
        }

        private static string[] CandidatePaths()
        {
            string lProgramFiles = Environment.GetEnvironmentVariable("ProgramFiles");
            string lProgramFilesX86 = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            string lLocalAppData = Environment.GetEnvironmentVariable("LOCALAPPDATA");

            return new[]
            {
                Combine(lProgramFilesX86, @"Microsoft\Edge\Application\msedge.exe"),
                Combine(lProgramFiles, @"Microsoft\Edge\Application\msedge.exe"),
                Combine(lProgramFiles, @"Google\Chrome\Application\chrome.exe"),
                Combine(lProgramFilesX86, @"Google\Chrome\Application\chrome.exe"),
                Combine(lLocalAppData, @"Google\Chrome\Application\chrome.exe")
            };
        }

        private static string Combine(string aRoot, string aRelative)
        {
            // Returns null when the root variable is unset, instead of building a relative path.
            return string.IsNullOrEmpty(aRoot) ? null : Path.Combine(aRoot, aRelative);
        }

        private static void TryDeleteDirectory(string aPath)
        {
            try
            {
                if (Directory.Exists(aPath))
                {
                    // The delete is recursive, so the profile, the input and the output all go
                    // with the directory.
                    Directory.Delete(aPath, true);
                }
            }
            catch (Exception) { }
        }
    }
}
