using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using ClubUpgrader.FTP;
using Xunit;

namespace TorveNo.Tests
{
    public class UpgraderTests
    {
        [Fact]
        public void FtpClient_lists_and_downloads_the_client_upgrade()
        {
            string lRoot = ProgramRun.NewFolder();
            string lServed = Directory.CreateDirectory(Path.Combine(lRoot, "ftp")).FullName;
            byte[] lZip = { 80, 75, 5, 6, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 };
            File.WriteAllBytes(Path.Combine(lServed, "FullClient-7.1.zip"), lZip);
            using (LocalFtpServer lServer = new LocalFtpServer(lServed))
            {
                FTPclient lFtp = new FTPclient(lServer.Host, "ftpuser", "secret");
                Assert.Contains("FullClient-7.1.zip", lFtp.ListDirectory(""));
                string lLocal = Path.Combine(lRoot, "FullClient-7.1.zip");
                Assert.True(lFtp.Download("FullClient-7.1.zip", lLocal, true));
                Assert.Equal(lZip, File.ReadAllBytes(lLocal));
            }
            ProgramRun.Remove(lRoot);
        }

        [Fact]
        public void Upgrade_downloads_the_wpf_client_and_unzips_it_over_the_installation()
        {
            string lRoot = ProgramRun.NewFolder();
            string lInstall = Directory.CreateDirectory(Path.Combine(lRoot, "install")).FullName;
            File.WriteAllText(Path.Combine(lInstall, "TorveNo.exe"), "old");
            File.WriteAllText(Path.Combine(lInstall, "version.txt"), "old");
            string lRun = Path.Combine(lRoot, "run");
            ProgramRun.CopyBuild("002_ClubUpgrader", lRun);

            // The client's ziparchive holds the upgrader too, as the upgrade copies it into the Upgrader folder.
            string lZip = Path.Combine(lRoot, "TorveNoWpf.zip");
            using (ZipArchive lArchive = ZipFile.Open(lZip, ZipArchiveMode.Create))
            {
                using (StreamWriter lWriter = new StreamWriter(lArchive.CreateEntry("version.txt").Open()))
                    lWriter.Write("new");
                lArchive.CreateEntryFromFile(Path.Combine(lRun, "ClubUpgrader.exe"), "ClubUpgrader.exe");
                lArchive.CreateEntryFromFile(Path.Combine(lRun, "ICSharpCode.SharpZipLib.dll"), "ICSharpCode.SharpZipLib.dll");
            }

            TcpListener lFree = new TcpListener(IPAddress.Loopback, 0);
            lFree.Start();
            int lPort = ((IPEndPoint)lFree.LocalEndpoint).Port;
            lFree.Stop();
            using (HttpListener lHttp = new HttpListener())
            {
                lHttp.Prefixes.Add("http://127.0.0.1:" + lPort + "/");
                lHttp.Start();
                new Thread(() =>
                {
                    try
                    {
                        while (true)
                        {
                            HttpListenerContext lContext = lHttp.GetContext();
                            byte[] lBytes = lContext.Request.Url.AbsolutePath == "/TorveNoWpf.zip" ? File.ReadAllBytes(lZip) : new byte[0];
                            lContext.Response.StatusCode = lBytes.Length > 0 ? 200 : 404;
                            lContext.Response.OutputStream.Write(lBytes, 0, lBytes.Length);
                            lContext.Response.Close();
                        }
                    }
                    catch { }
                }) { IsBackground = true }.Start();

                File.WriteAllText(Path.Combine(lRun, "ClubUpgrader.exe.config"),
                    "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><appSettings>" +
                    "<add key=\"FtpServer\" value=\"127.0.0.1:1\" />" +
                    "<add key=\"WpfUrl\" value=\"http://127.0.0.1:" + lPort + "/TorveNoWpf.zip\" />" +
                    "</appSettings></configuration>");

                using (var lProcess = ProgramRun.Start(Path.Combine(lRun, "ClubUpgrader.exe"), "\"" + lInstall + "\" wpf"))
                {
                    bool lEnded = lProcess.WaitForExit(120000);
                    if (!lEnded)
                        lProcess.Kill();
                    Assert.True(lEnded, "ClubUpgrader did not finish (an error message waits for OK)");
                }
            }
            Assert.Equal("new", File.ReadAllText(Path.Combine(lInstall, "version.txt")));
            Assert.True(File.Exists(Path.Combine(lInstall, "Upgrader", "ClubUpgrader.exe")));
            ProgramRun.Remove(lRoot);
        }

        [Fact]
        public void Upgrade_stops_the_ClubAssist_service_registered_unquoted_in_a_folder_with_a_space()
        {
            string lRoot = ProgramRun.NewFolder();
            string lInstall = Directory.CreateDirectory(Path.Combine(lRoot, "Torve No")).FullName;
            // sc.exe of a machine whose ClubAssist service runs from this installation, registered without quotes.
            string lBin = Directory.CreateDirectory(Path.Combine(lRoot, "bin")).FullName;
            string lCalls = Path.Combine(lRoot, "sc.log");
            File.WriteAllText(Path.Combine(lBin, "sc.exe"), "#!/bin/sh\necho \"$@\" >> '" + lCalls + "'\necho 'SERVICE_NAME: ClubAssist'\n" +
                "[ \"$1\" = qc ] && echo '        BINARY_PATH_NAME   : " + lInstall + "/ClubAssist.exe /service' || echo '        STATE              : 1  STOPPED'\n");
            Process.Start("chmod", "+x \"" + Path.Combine(lBin, "sc.exe") + "\"").WaitForExit();
            string lPath = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", lBin + Path.PathSeparator + lPath);
            try
            {
                using (ClubUpgrader.Main lMain = new ClubUpgrader.Main())
                {
                    typeof(ClubUpgrader.Main).GetField("mInstallationFolder", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(lMain, lInstall);
                    // KillProcesses stops the service first of all.
                    typeof(ClubUpgrader.Main).GetMethod("StopAssistService", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lMain, null);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", lPath);
            }
            Assert.Contains("stop ClubAssist", File.ReadAllLines(lCalls));
            ProgramRun.Remove(lRoot);
        }
    }
}
