using System;
using System.IO;
using Drabezo.TorveNo.Logon;
using Xunit;

namespace TorveNo.Tests
{
    public class LogonTests
    {
        [Fact]
        public void ClientSettingsWritesASettingToTheMachineIniFileAndReadsItBack()
        {
            string lIniFile = new ClientSettings(false).IniFilePath;
            // The machine's own file is kept and put back afterwards.
            bool lHadFolder = Directory.Exists(Path.GetDirectoryName(lIniFile));
            byte[] lKept = File.Exists(lIniFile) ? File.ReadAllBytes(lIniFile) : null;
            if (lKept != null) File.Delete(lIniFile);
            try
            {
                // The start path creates the file with its defaults, then a program changes one setting.
                ClientSettings lSettings = new ClientSettings();
                Assert.Equal(1, lSettings.PosPointId);
                lSettings.PosPointId = 4;

                Assert.Equal(4, new ClientSettings().PosPointId);
                Assert.Contains("pospointid=4", File.ReadAllText(lIniFile));
                Assert.EndsWith(Environment.MachineName + ".ini", lIniFile);
            }
            finally
            {
                if (lKept != null) File.WriteAllBytes(lIniFile, lKept);
                else if (!lHadFolder) Directory.Delete(Path.GetDirectoryName(lIniFile), true);
                else if (File.Exists(lIniFile)) File.Delete(lIniFile);
            }
        }
    }
}
