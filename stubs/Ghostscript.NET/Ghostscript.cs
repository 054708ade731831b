// Stand-in for Ghostscript.NET: finds the installed Ghostscript program on the PATH and runs it with the
// caller's switches, instead of loading the Ghostscript library into the process.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Ghostscript.NET
{
    public class GhostscriptVersionInfo
    {
        private static readonly string[] sProgramNames = { "gswin64c.exe", "gswin32c.exe", "gs" };

        public GhostscriptVersionInfo(string aProgramPath)
        {
            ProgramPath = aProgramPath;
        }

        public string ProgramPath { get; }

        /// <summary>
        /// The Ghostscript found on the PATH; throws when none is installed.
        /// </summary>
        public static GhostscriptVersionInfo GetLastInstalledVersion()
        {
            string lPath = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
            foreach (string lName in sProgramNames)
            {
                foreach (string lFolder in lPath.Split(Path.PathSeparator))
                {
                    if (lFolder.Length == 0)
                    {
                        continue;
                    }

                    string lCandidate = Path.Combine(lFolder.Trim('"'), lName);
                    if (File.Exists(lCandidate))
                    {
                        return new GhostscriptVersionInfo(lCandidate);
                    }
                }
            }

            throw new InvalidOperationException("Ghostscript is not installed.");
        }
    }
}

namespace Ghostscript.NET.Processor
{
    public class GhostscriptProcessor : IDisposable
    {
        private readonly GhostscriptVersionInfo mVersion;

        public GhostscriptProcessor(GhostscriptVersionInfo aVersion, bool aFromMemory)
        {
            mVersion = aVersion ?? throw new ArgumentNullException(nameof(aVersion));
        }

        /// <summary>
        /// Runs Ghostscript with the switches. As with the library, the first switch stands for the program name
        /// and is skipped. Throws when Ghostscript ends with an error.
        /// </summary>
        public void Process(string[] aArgs)
        {
            StringBuilder lArguments = new StringBuilder();
            for (int i = 1; i < aArgs.Length; i++)
            {
                if (lArguments.Length > 0)
                {
                    lArguments.Append(' ');
                }

                lArguments.Append(Quote(aArgs[i]));
            }

            ProcessStartInfo lStart = new ProcessStartInfo(mVersion.ProgramPath, lArguments.ToString())
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardError = true,
                RedirectStandardOutput = true
            };
            using (System.Diagnostics.Process lProcess = System.Diagnostics.Process.Start(lStart))
            {
                lProcess.StandardOutput.ReadToEndAsync();
                string lError = lProcess.StandardError.ReadToEnd();
                lProcess.WaitForExit();
                if (lProcess.ExitCode != 0)
                {
                    throw new InvalidOperationException("Ghostscript failed (" + lProcess.ExitCode + "): " + lError.Trim());
                }
            }
        }

        private static string Quote(string aArg)
        {
            if (aArg.Length > 0 && aArg.IndexOfAny(new[] { ' ', '\t', '"' }) < 0)
            {
                return aArg;
            }

            return "\"" + aArg.Replace("\\\"", "\\\\\"").Replace("\"", "\\\"") + "\"";
        }

        public void Dispose()
        {
        }
    }
}
