using System.IO;
using System.Threading;
using Xunit;

namespace TorveNo.Tests
{
    public class ClubAssistTests
    {
        [Fact]
        public void Launcher_starts_the_current_version_which_runs_the_agent()
        {
            string lBase = ProgramRun.NewFolder();
            ProgramRun.CopyBuild("011_TorveNo", lBase);
            string lVersion = Path.Combine(lBase, "ClubAssist", "1.2.0");
            ProgramRun.CopyBuild("011_TorveNo", lVersion);
            File.WriteAllText(Path.Combine(lBase, "ClubAssist", "current.txt"), "1.2.0");

            string lLog = Path.Combine(lBase, "ClubAssist", "ClubAssist.log");
            try
            {
                using (var lLauncher = ProgramRun.Start(Path.Combine(lBase, "ClubAssist.exe"), string.Empty))
                {
                    Assert.True(lLauncher.WaitForExit(60000), "the launcher did not hand over");
                    Assert.Equal(0, lLauncher.ExitCode);
                }
                for (int lWait = 0; lWait < 60 && !(File.Exists(lLog) && File.ReadAllText(lLog).Contains("ClubAssist 1.2.0 on ")); lWait++)
                    Thread.Sleep(1000);
                Assert.Contains("ClubAssist 1.2.0 on ", File.Exists(lLog) ? File.ReadAllText(lLog) : string.Empty);
            }
            finally
            {
                ProgramRun.KillRunning(Path.Combine(lVersion, "ClubAssist.exe"));
                ProgramRun.Remove(lBase);
            }
        }
    }
}
