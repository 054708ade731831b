using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace TorveNo.Tests
{
    /// <summary>
    /// Runs a built Windows Forms program of the solution from a scratch copy, as Mono runs it here.
    /// </summary>
    internal static class ProgramRun
    {
        public static string RepoRoot
        {
            get
            {
                string lFolder = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(lFolder, "TorveNo.sln")))
                    lFolder = Path.GetDirectoryName(lFolder.TrimEnd(Path.DirectorySeparatorChar));
                return lFolder;
            }
        }

        /// <summary>A new empty folder under the temp folder.</summary>
        public static string NewFolder()
        {
            string lFolder = Path.Combine(Path.GetTempPath(), "torveno-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(lFolder);
            return lFolder;
        }

        /// <summary>Removes a folder made by <see cref="NewFolder"/> (best effort).</summary>
        public static void Remove(string aFolder)
        {
            try
            {
                Directory.Delete(aFolder, true);
            }
            catch { }
        }

        /// <summary>Copies a project's build output (same configuration as the tests) into a folder.</summary>
        public static void CopyBuild(string aProjectFolder, string aTarget)
        {
            // tests/TorveNo.Tests/bin/<configuration>/net48
            string lConfiguration = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name;
            string lBuild = Path.Combine(RepoRoot, aProjectFolder, "bin", lConfiguration, "net48");
            Directory.CreateDirectory(aTarget);
            foreach (string lFile in Directory.GetFiles(lBuild))
                File.Copy(lFile, Path.Combine(aTarget, Path.GetFileName(lFile)), true);
        }

        public static Process Start(string aExe, string aArguments)
        {
            bool lMono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo lStart = new ProcessStartInfo(lMono ? "mono" : aExe, (lMono ? "\"" + aExe + "\" " : string.Empty) + aArguments);
            lStart.UseShellExecute = false;
            lStart.WorkingDirectory = Path.GetDirectoryName(aExe);
            lStart.EnvironmentVariables["MONO_IOMAP"] = "all";
            lStart.EnvironmentVariables["PATH"] = Path.Combine(RepoRoot, "stubs", "win32") + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            return Process.Start(lStart);
        }

        /// <summary>Ends every process whose command line names the file (Linux: /proc).</summary>
        public static void KillRunning(string aExe)
        {
            if (!Directory.Exists("/proc"))
                return;
            foreach (string lProc in Directory.GetDirectories("/proc"))
            {
                int lPid;
                if (!int.TryParse(Path.GetFileName(lProc), out lPid))
                    continue;
                try
                {
                    if (File.ReadAllText(Path.Combine(lProc, "cmdline")).Split('\0').Contains(aExe))
                        Process.GetProcessById(lPid).Kill();
                }
                catch { }
            }
        }
    }
}
