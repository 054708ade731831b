using System.IO;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon.ViewModels;
using Xunit;

namespace TorveNo.Tests
{
    public class LogonStoreTests
    {
        [Fact]
        public void LogonStoresTheConnectionSealedAndReadsItBackOnTheNextStart()
        {
            string lKeyFile = ClientFolders.Data("TorveNo.key");
            // The machine's own stored logon is kept and put back afterwards.
            byte[] lKept = File.Exists(lKeyFile) ? File.ReadAllBytes(lKeyFile) : null;
            if (lKept != null) File.Delete(lKeyFile);
            try
            {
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
            finally
            {
                if (lKept != null) File.WriteAllBytes(lKeyFile, lKept);
                else if (File.Exists(lKeyFile)) File.Delete(lKeyFile);
            }
        }
    }
}
