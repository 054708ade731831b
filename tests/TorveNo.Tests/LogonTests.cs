using System;
using System.IO;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.TorveNo.Logon.ViewModels;
using Xunit;

namespace TorveNo.Tests
{
    public class LogonTests
    {
        [Fact]
        public void ClientSettingsWritesASettingToTheMachineIniFileAndReadsItBack()
        {
            string lIniFile = new ClientSettings(false).IniFilePath;
            if (File.Exists(lIniFile)) File.Delete(lIniFile);

            // The start path creates the file with its defaults, then a program changes one setting.
            ClientSettings lSettings = new ClientSettings();
            Assert.Equal(1, lSettings.PosPointId);
            lSettings.PosPointId = 4;

            Assert.Equal(4, new ClientSettings().PosPointId);
            Assert.Contains("pospointid=4", File.ReadAllText(lIniFile));
            Assert.EndsWith(Environment.MachineName + ".ini", lIniFile);
        }

        [Fact]
        public void LogonStoresTheConnectionSealedAndReadsItBackOnTheNextStart()
        {
            string lKeyFile = ClientFolders.Data("TorveNo.key");
            if (File.Exists(lKeyFile)) File.Delete(lKeyFile);

            // What a successful connect stores (ClubLogonViewModel, SplashViewModel).
            BaseViewModel lConnected = new BaseViewModel();
            lConnected.SetSetting("catalog", "ClubNorth");
            lConnected.SetSetting("password", "s3cret");

            // What the next start reads (MainViewModel).
            BaseViewModel lNextStart = new BaseViewModel();
            Assert.Equal("ClubNorth", lNextStart.GetXMLValue("catalog"));
            Assert.Equal("s3cret", lNextStart.GetXMLValue("password"));
            Assert.DoesNotContain("s3cret", File.ReadAllText(lKeyFile));
        }
    }
}
