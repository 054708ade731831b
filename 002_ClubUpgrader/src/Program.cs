/*
 * Windows Forms tray tool that upgrades one client installation folder in place. On load it builds
 * the FTP client and resolves the installation folder. DoStartUp then picks the WPF edition (HTTP
 * download) or the classic edition (a FullClient zip on the FTP root) and puts the archive name in
 * the upgrade button's Tag. DoUpgrade kills this installation's programs, downloads the archive
 * next to the executable, extracts it over the folder, copies the upgrader into the Upgrader
 * subfolder and restarts what was closed. The m*Started flags are written by KillProcesses and
 * read by RestartApplications, so both must run in that order within one upgrade. When a path
 * argument is given, the whole upgrade runs unattended from Main_Load.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using ClubUpgrader.FTP;
using ICSharpCode.SharpZipLib.Zip;

namespace ClubUpgrader
{
    /// <summary>
    /// The single form of the upgrader; every step runs on the UI thread, so the long sleeps and
    /// waits below freeze the window while they run.
    /// </summary>
    [global::Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public class Main : Form
    {
        /// <summary>
        /// Created in Main_Load before DoStartUp, because the classic path lists the FTP root there
        /// and downloads from it in DoUpgrade.
        /// </summary>
        public FTPclient mFtp;
        /// <summary>
        /// Each started flag means KillProcesses killed that program from this installation, so
        /// RestartApplications starts it again; KillProcesses resets all of them at the start of
        /// every upgrade.
        /// </summary>
        bool mTorveNoStarted;
        bool mBartenderStarted;
        bool mClubDeskStarted;
        bool mClubServerStarted;
        bool mClubCheckInStarted;
        bool mClubSupportStarted;
        /// <summary>
        /// Folder being upgraded, without trailing backslash as built here; it is compared
        /// case-insensitively (ToUpper and Trim) against the folder of every running process, so it
        /// must be set before KillProcesses runs.
        /// </summary>
        string mInstallationFolder;

        //-----------------------------------------------------------
        // WPF client
        //
        // The WPF client is NOT on the FTP server - it is downloaded over HTTP
        // and the tag of its upgrade button is cWpfFile instead of the classic
        // "FullClient*.zip" archives.
        static readonly string cWpfUrl = System.Configuration.ConfigurationManager.AppSettings["WpfUrl"] ?? "https://downloads.example/torvenowpf/TorveNoWpf.zip";
        /// <summary>
        /// Also used as the local file name the HTTP download is saved under, and as the button Tag
        /// that DoUpgrade reads.
        /// </summary>
        const string cWpfFile = "TorveNoWpf.zip";
        // Marker files that identify an installation of the WPF client.
        const string cWpfMarker = "TorveNoWpf.edition";
        /// <summary>
        /// Either marker in the installation folder makes DoStartUp choose the WPF edition; both
        /// are deleted after a successful classic upgrade, so the next start detects classic.
        /// </summary>
        const string cWpfMarkerLegacy = "TorveNo7.edition";
        /// <summary>
        /// Chosen in DoStartUp; decides between DownloadWpf and the FTP download in DoUpgrade.
        /// </summary>
        bool mWpf;
        // True once the ClubAssist Windows service has been stopped by the upgrade,
        // it is started again after the upgrade.
        bool mAssistServiceStopped;

        private System.ComponentModel.IContainer components;
        internal System.Windows.Forms.Button btnUpgrade;
        internal System.Windows.Forms.TextBox txtInstallationFolder;
        internal System.Windows.Forms.Label Label1;
        internal System.Windows.Forms.NotifyIcon NotifyIcon1;

        /// <summary>
        /// Load is hooked before InitializeComponent, so Main_Load runs only once the controls
        /// exist.
        /// </summary>
        public Main()
        {
            Load += new EventHandler(this.Main_Load);
            mTorveNoStarted = false;
            mBartenderStarted = false;
            mClubDeskStarted = false;
            mClubServerStarted = false;
            mClubCheckInStarted = false;
            mClubSupportStarted = false;
            mInstallationFolder = "";
            mWpf = false;
            mAssistServiceStopped = false;
            this.InitializeComponent();
        }

        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            DoUpgrade();
        }

        /// <summary>
        /// Tray tooltip text is limited to 63 characters, so longer texts are cut; an 80-character
        /// message keeps its first 63 characters, while the balloon still shows the full text.
        /// </summary>
        private string TrayTooltip(string aText)
        {
            if (aText.Length > 63)
            {
                return aText.Substring(0, 63);
            }
            else
            {
                return aText;
            }
        }

        /// <summary>
        /// Tray balloon only, no blocking; the default balloon time is 2000 ms.
        /// </summary>
        private void ShowMessage(string aText, int aTimer = 2000)
        {
            this.NotifyIcon1.Text = TrayTooltip(aText);
            this.NotifyIcon1.ShowBalloonTip(aTimer, "Club Upgrader", aText, ToolTipIcon.Info);
        }

        /// <summary>
        /// Shows a balloon and also a modal box, which blocks until OK is clicked, even during an
        /// unattended upgrade.
        /// </summary>
        private void ShowError(string aText)
        {
            this.NotifyIcon1.Text = TrayTooltip(aText);
            this.NotifyIcon1.ShowBalloonTip(5000, "Club Upgrader", aText, ToolTipIcon.Error);
            MessageBox.Show(aText, "Club Upgrader", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Runs the whole upgrade with the button disabled. On success the form is closed; on any
        /// exception the error is shown, a restart of the closed programs is attempted with its own
        /// failure swallowed, and the button is enabled again.
        /// </summary>
        private void DoUpgrade()
        {
            this.btnUpgrade.Enabled = false;
            try
            {
                // Archive name placed in the Tag by DoStartUp, either cWpfFile or the FullClient
                // zip name from the FTP listing.
                string bestand = Convert.ToString(this.btnUpgrade.Tag);

                this.NotifyIcon1.Text = "Closing applications";
                // Must run before the download and extraction so no program of this installation
                // still holds its files open.
                KillProcesses();

                //Bestand met ftp downloaden naar de huidige dir
                this.NotifyIcon1.Text = "Downloading files upgrade";
                if (mWpf)
                {
                    // The archive always lands in the upgrader's own startup folder, not in the
                    // installation folder.
                    DownloadWpf(Application.StartupPath + "\\" + bestand);
                }
                else
                {
                    mFtp.Download(bestand, Application.StartupPath + "\\" + bestand, true);
                }

                //Bestand uitpakken
                this.NotifyIcon1.Text = "Upgrading files";
                // UnZipAndOverwrite shows its own error text; here only its true/false result
                // decides between success handling and the failure message.
                if (UnZipAndOverwrite(Application.StartupPath + "\\" + bestand) == true)
                {
                    // The installation is now a classic client - drop the markers of the WPF client.
                    if (!mWpf)
                    {
                        // Both marker names are removed, so DoStartUp falls back to classic on the
                        // next start.
                        foreach (string marker in new string[] { cWpfMarker, cWpfMarkerLegacy })
                        {
                            if (System.IO.File.Exists(mInstallationFolder + "\\" + marker))
                            {
                                System.IO.File.Delete(mInstallationFolder + "\\" + marker);
                            }
                        }
                    }
                    // An empty mPath means an interactive run; only then is the success balloon
                    // shown and the archive deleted, by its bare name relative to the current
                    // directory.
                    if (My.MyProject.Application.mPath == String.Empty)
                    {
                        ShowMessage("Upgrade success in " + mInstallationFolder + " with " + bestand);
                        System.IO.File.Delete(bestand);
                    }
                }
                else
                {
                    ShowError("Upgrade failed in " + mInstallationFolder + " with " + bestand);
                }

                //indien upgrade.exe bovenaan de directory wordt gedraaid dan copy ik ze naar de upgrader sub dir
                if (new DirectoryInfo(mInstallationFolder + "\\Upgrader").Exists == false)
                {
                    // The Upgrader subfolder is created so the copies below have a target.
                    System.IO.Directory.CreateDirectory(mInstallationFolder + "\\Upgrader");
                }
                // When the upgrader is not running from the Upgrader subfolder, the exe and
                // SharpZipLib dll currently in the installation root are copied there,
                // overwriting; File.Copy throws if either is missing, which ends in the catch
                // below.
                if (Application.StartupPath != mInstallationFolder + "\\Upgrader")
                {
                    System.IO.File.Copy(mInstallationFolder + "\\ClubUpgrader.exe", mInstallationFolder + "\\Upgrader\\ClubUpgrader.exe", true);
                    System.IO.File.Copy(mInstallationFolder + "\\ICSharpCode.SharpZipLib.dll", mInstallationFolder + "\\Upgrader\\ICSharpCode.SharpZipLib.dll", true);
                }



                // Programs are restarted before Close, because closing the only form ends the
                // application.
                RestartApplications();
                Close();
            }
            catch (Exception ex)
            {
                // Any failure in the steps above lands here, including a failed download, which
                // leaves the programs closed until the restart below.
                ShowError("Error: " + ex.Message);
                try
                {
                    RestartApplications();
                }
                catch (Exception)
                {
                }
            }
            btnUpgrade.Enabled = true;
        }

        /// <summary>
        /// Does nothing unless a program was killed or ClubAssist.exe exists in the folder; the
        /// non-short-circuit | evaluates every operand, including the file check.
        /// </summary>
        private void RestartApplications()
        {
            if ((mClubServerStarted | mTorveNoStarted | mClubCheckInStarted | mBartenderStarted | mClubDeskStarted | mClubSupportStarted | System.IO.File.Exists(mInstallationFolder + "\\ClubAssist.exe")) == true)
            {
                NotifyIcon1.Icon = My.Resources.Resources.Up_arrow_orange;
                // The current directory is set to the installation folder before the programs are
                // started from it.
                System.IO.Directory.SetCurrentDirectory(mInstallationFolder);
                ShowMessage("Restarting applications...");

                // Only one of the three ClubAssist/ClubSupport branches runs: restart the service
                // if this upgrade stopped it, else launch ClubAssist.exe if present, else
                // ClubSupport.exe when a ClubAssist or ClubSupport process was killed.
                if (mAssistServiceStopped)
                {
                    // Het ClubAssist-service werd door de upgrade gestopt: opnieuw starten.
                    RunSc("start ClubAssist");
                }
                else if (System.IO.File.Exists(mInstallationFolder + "\\ClubAssist.exe"))
                {
                    //Geen gestopt service: het programma ClubAssist.exe terug starten
                    StartAsNotAdmin("ClubAssist.exe");
                }
                else if (mClubSupportStarted == true && System.IO.File.Exists(mInstallationFolder + "\\ClubSupport.exe"))
                {
                    // Reached only when ClubAssist.exe is absent; mClubSupportStarted is also set
                    // when a ClubAssist process was killed.
                    StartAsNotAdmin("ClubSupport.exe");
                }

                if (mTorveNoStarted == true)
                {
                    StartAsNotAdmin("TorveNo.exe");
                    // TorveNo gets a 10 second head start before the other programs are launched.
                    Thread.Sleep(10000);
                }
                if (mClubCheckInStarted == true)
                {
                    StartAsNotAdmin("ClubCheckIn.exe");
                }
                if (mBartenderStarted == true)
                {
                    StartAsNotAdmin("Club BarTender.exe");
                }
                if (mClubDeskStarted == true)
                {
                    StartAsNotAdmin("Club Desk.exe");
                }
                if (mClubServerStarted == true)
                {
                    StartAsNotAdmin("Club Server.exe");
                }
            }
        }

        // Runs sc.exe and returns its output (empty string on error).
        private string RunSc(string aArguments)
        {
            // Runs sc.exe hidden with its output redirected, so callers can search the text for
            // keywords.
            try
            {
                System.Diagnostics.ProcessStartInfo si = new System.Diagnostics.ProcessStartInfo("sc.exe", aArguments);
                si.UseShellExecute = false;
                si.CreateNoWindow = true;
                si.RedirectStandardOutput = true;
                si.RedirectStandardError = true;
                using (Process p = Process.Start(si))
                {
                    // Standard output is read to the end before WaitForExit, so a full output pipe
                    // cannot block sc.exe while this waits.
                    string output = p.StandardOutput.ReadToEnd();
                    // Waits at most 15 seconds; the output already read is returned even if the
                    // process is still running.
                    p.WaitForExit(15000);
                    return output;
                }
            }
            catch (Exception ex)
            {
                // Any failure yields an empty string, which every caller's keyword search treats
                // as "not found".
                return string.Empty;
            }
        }

        // ClubAssist runs as a Windows service.
        // It must be stopped before the ziparchive is unzipped: ClubAssist.exe itself is part of the installation.
        private void StopAssistService()
        {
            try
            {
                // The query output is checked for SERVICE_NAME; if that text is absent, including
                // when RunSc failed, nothing is stopped and the flag stays false.
                string stateInfo = RunSc("query ClubAssist");
                if (stateInfo.IndexOf("SERVICE_NAME", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    // Geen ClubAssist-service
                    return;
                }
                // A ClubAssist service installed from another folder is left running.
                if (!AssistServiceInInstallationFolder())
                {
                    // Het ClubAssist Windows-service hoort bij een andere TorveNo-installatie - niet stoppen.
                    return;
                }
                ShowMessage("Stopping the ClubAssist service ..");
                RunSc("stop ClubAssist");
                // The flag is set as soon as the stop command is sent, before it is confirmed, so
                // RestartApplications will issue a start even if the wait below times out.
                mAssistServiceStopped = true;
                // wachten tot het service effectief stilligt en ook het systeemprogramma gestopt is
                for (int attempts = 0; attempts <= 39; attempts++)
                {
                    if (RunSc("query ClubAssist").IndexOf("STOPPED", StringComparison.OrdinalIgnoreCase) >= 0 && Process.GetProcessesByName("ClubAssist").Length == 0)
                    {
                        break;
                    }
                    Thread.Sleep(500);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reads the BINARY_PATH_NAME line of "sc qc" and compares the executable's folder with the
        /// installation folder. When no path is found or parsing throws, it answers true, so the
        /// service is stopped when ownership is unclear.
        /// </summary>
        private bool AssistServiceInInstallationFolder()
        {
            try
            {
                string binaryPath = string.Empty;
                string[] lines = RunSc("qc ClubAssist").Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = lines[i];
                    // The first colon separates the key from the value, so the drive colon inside
                    // the path stays in the value; for a line such as BINARY_PATH_NAME :
                    // "C:\Club\ClubAssist.exe" -s the value is "C:\Club\ClubAssist.exe" -s.
                    int pos = line.IndexOf(':');
                    if (pos > 0 && line.Substring(0, pos).Trim().Equals("BINARY_PATH_NAME", StringComparison.OrdinalIgnoreCase))
                    {
                        binaryPath = line.Substring(pos + 1).Trim();
                    }
                }
                if (binaryPath.Length == 0)
                {
                    // No path found: the service is treated as belonging to this installation.
                    return true;
                }
                // BINARY_PATH_NAME: "<pad naar ClubAssist.exe>" of <pad naar ClubAssist.exe>
                string executable = binaryPath.StartsWith("\"")
                    ? binaryPath.Substring(1, Math.Max(0, binaryPath.IndexOf('"', 1) - 1))
                    : (binaryPath.IndexOf(".exe", StringComparison.OrdinalIgnoreCase) > 0
                        ? binaryPath.Substring(0, binaryPath.IndexOf(".exe", StringComparison.OrdinalIgnoreCase) + 4)
                        : binaryPath.Split(' ')[0]);
                // Quoted value: the text between the first two quotes, so "C:\Club\ClubAssist.exe"
                // -s gives C:\Club\ClubAssist.exe. Unquoted: text up to and including ".exe", else
                // the first space-separated token. The folder C:\Club is then compared without
                // trailing backslashes, ignoring case.
                return string.Equals(Path.GetDirectoryName(executable).TrimEnd('\\'), mInstallationFolder.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                return true;
            }
        }

        /// <summary>
        /// Launches a program from the installation folder through the shell, with the working
        /// directory set to that folder; Process.Start throws if the file is missing, and the
        /// exception goes to the caller.
        /// </summary>
        private void StartAsNotAdmin(string aFilename)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.UseShellExecute = true;
            psi.WorkingDirectory = mInstallationFolder;
            psi.FileName = mInstallationFolder + "\\" + aFilename;

            psi.UseShellExecute = true;
            Process.Start(psi);
        }

        private void Main_Load(object sender, EventArgs e)
        {
            NotifyIcon1.Text = "Club Upgrader started...";
            // The FTP server name comes from app settings with a fallback; the client is built
            // before DoStartUp, which may list the FTP root.
            mFtp = new FTPclient(System.Configuration.ConfigurationManager.AppSettings["FtpServer"] ?? "ftp.downloads.example", "ftpuser", "FTP_PASSWORD");
            // A non-empty mPath from the command line becomes the installation folder and, after
            // DoStartUp, starts an unattended upgrade.
            if (My.MyProject.Application.mPath != string.Empty)
            {
                // activated in another folder using arguments as installation folder
                mInstallationFolder = My.MyProject.Application.mPath;
            }
            DoStartUp();
            if (My.MyProject.Application.mPath != string.Empty)
            {
                ShowMessage("Starting upgrade on " + My.MyProject.Application.mPath);
                // Runs without a click; on success DoUpgrade closes the form, which ends the
                // application.
                DoUpgrade();
            }
        }

        /// <summary>
        /// Resolves the installation folder only when it is empty or does not exist: first a
        /// TorveNo.exe in the current directory (taking StartupPath), then one in the parent of
        /// StartupPath, then the folder of a running TorveNo process. After that it chooses the
        /// edition and prepares the upgrade button.
        /// </summary>
        private void DoStartUp()
        {
            DirectoryInfo dir = null;
            if (mInstallationFolder.Length > 0)
            {
                dir = new DirectoryInfo(mInstallationFolder);
            }
            // dir is null only when the folder is empty, and || stops before dir.Exists in that
            // case.
            if (mInstallationFolder == string.Empty || !dir.Exists)
            {
                // Starting the upgrade from within the TorveNo installation folder itself
                if (System.IO.File.Exists("TorveNo.exe"))
                {
                    mInstallationFolder = Application.StartupPath;
                }
                else
                {
                    // The upgrader runs in the Upgrader subfolder: its parent folder is the installation folder.
                    dir = new DirectoryInfo(Application.StartupPath);
                    if (System.IO.File.Exists(dir.Parent.FullName + "\\TorveNo.exe"))
                    {
                        mInstallationFolder = dir.Parent.FullName;
                    }
                    else
                    {
                        // With several TorveNo processes running, the last one enumerated decides;
                        // with none, the folder keeps its previous value, possibly empty.
                        foreach (Process p in Process.GetProcessesByName("TorveNo"))
                        {
                            // Take the installation folder of a running TorveNo
                            mInstallationFolder = p.MainModule.FileName;
                            FileInfo fi = new FileInfo(mInstallationFolder);
                            mInstallationFolder = fi.DirectoryName;
                        }
                    }
                }
            }
            // Setting the text can raise TextChanged, whose handler calls DoStartUp again when the
            // folder exists.
            this.txtInstallationFolder.Text = mInstallationFolder;
            // Edition arguments forced via the command line take precedence over anything else:
            // "wpf"/"7" = WPF client (download over HTTP), "classic"/"6" = classic client.
            switch (My.MyProject.Application.mEdition.ToLowerInvariant())
            {
                case "wpf":
                case "7":
                    mWpf = true;
                    break;
                case "classic":
                case "6":
                    mWpf = false;
                    break;
                default:
                    // An empty folder always yields classic, because no marker files are looked
                    // up.
                    mWpf = mInstallationFolder.Length > 0 && (System.IO.File.Exists(mInstallationFolder + "\\" + cWpfMarker) || System.IO.File.Exists(mInstallationFolder + "\\" + cWpfMarkerLegacy));
                    break;
            }
            if (mWpf)
            {
                // WPF client: no ziparchive on the FTP server, the latest version is downloaded over HTTP.
                this.btnUpgrade.Text = "Upgrade the new TorveNo";
                this.btnUpgrade.Tag = cWpfFile;
                this.btnUpgrade.Enabled = true;
                // The return skips the FTP listing, so the WPF path never contacts the FTP server
                // here.
                return;
            }
            //lees alle bestanden in de root van FTP
            foreach (string bestand in mFtp.ListDirectory(""))
            {
                //kijken of een bestand eindigt met .zip
                if (bestand.EndsWith(".zip") & bestand.StartsWith("FullClient"))
                {
                    // Substring(11) drops "FullClient" plus one separator character, so
                    // FullClient_Setup.zip shows as "Upgrade Setup.zip".
                    this.btnUpgrade.Text = "Upgrade " + bestand.Substring(11);
                    this.btnUpgrade.Tag = bestand;
                    this.btnUpgrade.Enabled = true;
                }
            }
        }

        // Downloads the latest WPF client ziparchive over HTTP.
        private void DownloadWpf(string aTarget)
        {
            // ensure TLS 1.2
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
            // A previous copy of the archive is removed before downloading; a failed download
            // throws to DoUpgrade's catch.
            if (System.IO.File.Exists(aTarget))
            {
                System.IO.File.Delete(aTarget);
            }
            using (System.Net.WebClient client = new System.Net.WebClient())
            {
                client.DownloadFile(cWpfUrl, aTarget);
            }
        }

        /// <summary>
        /// Extracts the whole archive over the installation folder and returns false only when
        /// extraction threw; the error is shown here.
        /// </summary>
        private bool UnZipAndOverwrite(string aSourcefilename)
        {
            bool succeeded = true;
            try
            {
                FastZip fastZip;
                string filter = "";

                // With the filter below, FastZip skips entries matching a pattern prefixed with
                // "-".
                fastZip = new FastZip();
                // Will always overwrite if target filenames already exist
                if (Application.StartupPath == mInstallationFolder)
                {
                    // don't extract: upgrade executable and dll itself as they are in use, not in use ones will be extracted in the upgrader_exe
                    filter = @"-^ICSharpCode.SharpZipLib\.dll$;-^ClubUpgrader\.exe$;-^SecuGen.FDxSDKPro.Windows\.dll$";
                }
                else
                {
                    filter = "";
                }
                fastZip.ExtractZip(aSourcefilename, mInstallationFolder, filter);
                succeeded = true;
            }
            catch (Exception ex)
            {
                ShowError("UnZipAndOverwrite Error: " + ex.Message);
                succeeded = false;
            }
            return succeeded;
        }

        /// <summary>
        /// Closes every program of this installation in a fixed order. It resets the flags, stops
        /// the ClubAssist service, kills the matching processes and sets their flags, disconnects
        /// open network files, then polls until none of the killed programs remains.
        /// </summary>
        private void KillProcesses()
        {
            // close always processes running in installation folder
            mTorveNoStarted = false;
            mBartenderStarted = false;
            mClubDeskStarted = false;
            mClubServerStarted = false;
            mClubCheckInStarted = false;
            mClubSupportStarted = false;

            ShowMessage("Closing applications ..");

            // Stop the ClubAssist service first
            StopAssistService();

            // MainModule can throw for processes it cannot inspect; here such processes are
            // skipped by the empty catch.
            foreach (string process in new string[] { "ClubAssist", "ClubSupport" })
            {
                foreach (Process p in Process.GetProcessesByName(process))
                {
                    try
                    {
                        // gekend process van andere installatie overslaan
                        FileInfo fi = new FileInfo(p.MainModule.FileName);
                        // A match on either ClubAssist or ClubSupport sets mClubSupportStarted,
                        // which RestartApplications reads in its ClubAssist/ClubSupport branch.
                        if (fi.Directory.FullName.ToUpper().Trim() == mInstallationFolder.ToUpper().Trim())
                        {
                            p.Kill();
                            mClubSupportStarted = true;
                        }
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }

            // Ensure that TorveNo.exe is not in use by another process before deleting
            // otherwise an error about file in use can occur
            foreach (Process p in Process.GetProcessesByName("TorveNo"))
            {
                // Skip process of another installation
                FileInfo fi = new FileInfo(p.MainModule.FileName);
                if (fi.Directory.FullName.ToUpper().Trim() == mInstallationFolder.ToUpper().Trim())
                {
                    p.Kill();
                    mTorveNoStarted = true;
                }
            }
            // ClubMaintenance is killed but no flag records it, so it is never restarted.
            foreach (Process p in Process.GetProcessesByName("ClubMaintenance"))
            {
                // Skip process of another installation
                FileInfo fi = new FileInfo(p.MainModule.FileName);
                if (fi.Directory.FullName.ToUpper().Trim() == mInstallationFolder.ToUpper().Trim())
                {
                    p.Kill();
                }
            }
            foreach (Process p in Process.GetProcessesByName("ClubCheckIn"))
            {
                // Skip process of another installation
                FileInfo fi = new FileInfo(p.MainModule.FileName);
                if (fi.Directory.FullName.ToUpper().Trim() == mInstallationFolder.ToUpper().Trim())
                {
                    p.Kill();
                    mClubCheckInStarted = true;
                }
            }
            foreach (Process p in Process.GetProcessesByName("Club BarTender"))
            {
                // Skip process of another installation
                FileInfo fi = new FileInfo(p.MainModule.FileName);
                if (fi.Directory.FullName.ToUpper().Trim() == mInstallationFolder.ToUpper().Trim())
                {
                    p.Kill();
                    mBartenderStarted = true;
                }
            }
            foreach (Process p in Process.GetProcessesByName("Club Desk"))
            {
                // Skip process of another installation
                FileInfo fi = new FileInfo(p.MainModule.FileName);
                if (fi.Directory.FullName.ToUpper().Trim() == mInstallationFolder.ToUpper().Trim())
                {
                    p.Kill();
                    mClubDeskStarted = true;
                }
            }
            foreach (Process p in Process.GetProcessesByName("Club Server"))
            {
                // Skip process of another installation
                FileInfo fi = new FileInfo(p.MainModule.FileName);
                if (fi.Directory.FullName.ToUpper().Trim() == mInstallationFolder.ToUpper().Trim())
                {
                    p.Kill();
                    mClubServerStarted = true;
                }
            }

            // Closing open files in Networkshares used by TorveNo to avoid getting "file used by other applications" error
            // disconnect open files on this computer / to servers
            Interaction.Shell("cmd /c openfiles /disconnect /a *", AppWinStyle.NormalFocus, true, 10000);

            // Wait a bit to ensure all is closed
            Thread.Sleep(3000);

            // Give already existing torveno more time to close properly
            ShowMessage("Closing torveno ..");
            // Check if TorveNo.exe is in use by another process before deleting
            Boolean ProcessOpen = true;
            // Kill does not wait for the process to end, so each loop rescans until no process of
            // this folder remains, sleeping 500 ms per match; there is no timeout.
            while (ProcessOpen)
            {
                ProcessOpen = false;
                foreach (Process p in Process.GetProcessesByName("TorveNo"))
                {
                    // Skipped process of another installation
                    FileInfo fi = new FileInfo(p.MainModule.FileName);
                    if (fi.Directory.FullName.ToUpper().Trim() == mInstallationFolder.ToUpper().Trim())
                    {
                        Thread.Sleep(500);
                        ProcessOpen = true;
                    }
                }
            }
            ProcessOpen = true;
            while (ProcessOpen)
            {
                ProcessOpen = false;
                foreach (Process p in Process.GetProcessesByName("ClubCheckIn"))
                {
                    // Skip process of another installation
                    FileInfo fi = new FileInfo(p.MainModule.FileName);
                    if (fi.Directory.FullName.ToUpper().Trim() == mInstallationFolder.ToUpper().Trim())
                    {
                        NotifyIcon1.Text = TrayTooltip("Waiting for ClubCheckIn to close...");
                        Thread.Sleep(500);
                        ProcessOpen = true;
                    }
                }
            }
            ProcessOpen = true;
            while (ProcessOpen)
            {
                ProcessOpen = false;
                foreach (Process p in Process.GetProcessesByName("Club BarTender"))
                {
                    // Skip process of another installation
                    FileInfo fi = new FileInfo(p.MainModule.FileName);
                    if (fi.Directory.FullName.ToUpper().Trim() == mInstallationFolder.ToUpper().Trim())
                    {
                        NotifyIcon1.Text = TrayTooltip("Waiting for Club BarTender to close...");
                        Thread.Sleep(500);
                        ProcessOpen = true;
                    }
                }
            }
            ProcessOpen = true;
            while (ProcessOpen)
            {
                ProcessOpen = false;
                foreach (Process p in Process.GetProcessesByName("Club Desk"))
                {
                    // Skip process of another installation
                    FileInfo fi = new FileInfo(p.MainModule.FileName);
                    if (fi.Directory.FullName.ToUpper().Trim() == mInstallationFolder.ToUpper().Trim())
                    {
                        NotifyIcon1.Text = TrayTooltip("Waiting for Club Desk to close...");
                        Thread.Sleep(500);
                        ProcessOpen = true;
                    }
                }
            }
            ProcessOpen = true;
            while (ProcessOpen)
            {
                ProcessOpen = false;
                foreach (Process p in Process.GetProcessesByName("Club Server"))
                {
                    // Skip process of another installation
                    FileInfo fi = new FileInfo(p.MainModule.FileName);
                    if (fi.Directory.FullName.ToUpper().Trim() == mInstallationFolder.ToUpper().Trim())
                    {
                        NotifyIcon1.Text = TrayTooltip("Waiting for Club Server to close...");
                        Thread.Sleep(500);
                        ProcessOpen = true;
                    }
                }
            }
            //Wait until ClubAssist and ClubSupport of this installation are closed
            ProcessOpen = true;
            // Same polling for ClubAssist and ClubSupport, with exceptions from inspecting a
            // process ignored so the loop keeps going.
            while (ProcessOpen)
            {
                ProcessOpen = false;
                foreach (string process in new string[] { "ClubAssist", "ClubSupport" })
                {
                    foreach (Process p in Process.GetProcessesByName(process))
                    {
                        try
                        {
                            // gekend process van andere installatie overslaan
                            FileInfo fi = new FileInfo(p.MainModule.FileName);
                            if (fi.Directory.FullName.ToUpper().Trim() == mInstallationFolder.ToUpper().Trim())
                            {
                                NotifyIcon1.Text = TrayTooltip("Waiting for " + process + " to close...");
                                Thread.Sleep(500);
                                ProcessOpen = true;
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }
            // One more second after the last process is gone, before DoUpgrade starts the
            // download.
            Thread.Sleep(1000);
        }

        /// <summary>
        /// A path longer than two characters that exists becomes the installation folder and reruns
        /// DoStartUp, which may list the FTP root again. Any other text disables the button, so
        /// typing a path can toggle the button many times.
        /// </summary>
        private void txtInstallationFolder_TextChanged(object sender, EventArgs e)
        {
            if (txtInstallationFolder.Text.Length > 2 && System.IO.Directory.Exists(txtInstallationFolder.Text) == true)
            {
                mInstallationFolder = txtInstallationFolder.Text;
                DoStartUp();
            }
            else
            {
                btnUpgrade.Enabled = false;
            }
        }

        /// <summary>
        /// Disposes the designer components, which include the tray icon, then the form itself.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Designer layout: the button starts disabled until DoStartUp enables it, and the tray
        /// icon is visible from the start so balloons can show.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Main));
            this.btnUpgrade = new System.Windows.Forms.Button();
            this.txtInstallationFolder = new System.Windows.Forms.TextBox();
            this.Label1 = new System.Windows.Forms.Label();
            this.NotifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.SuspendLayout();
            //
            // btnUpgrade
            //
            this.btnUpgrade.Enabled = false;
            this.btnUpgrade.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            this.btnUpgrade.Location = new System.Drawing.Point(345, 71);
            this.btnUpgrade.Name = "btnUpgrade";
            this.btnUpgrade.Size = new System.Drawing.Size(191, 40);
            this.btnUpgrade.TabIndex = 0;
            this.btnUpgrade.Text = "Upgrade Client Apps";
            this.btnUpgrade.UseVisualStyleBackColor = true;
            this.btnUpgrade.Click += new System.EventHandler(this.btnUpgrade_Click);
            //
            // txtInstallationFolder
            //
            this.txtInstallationFolder.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            this.txtInstallationFolder.Location = new System.Drawing.Point(30, 37);
            this.txtInstallationFolder.Name = "txtInstallationFolder";
            this.txtInstallationFolder.Size = new System.Drawing.Size(506, 27);
            this.txtInstallationFolder.TabIndex = 2;
            this.txtInstallationFolder.TextChanged += new System.EventHandler(this.txtInstallationFolder_TextChanged);
            //
            // Label1
            //
            this.Label1.AutoSize = true;
            this.Label1.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            this.Label1.ForeColor = System.Drawing.Color.White;
            this.Label1.Location = new System.Drawing.Point(30, 13);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(142, 19);
            this.Label1.TabIndex = 3;
            this.Label1.Text = "Installation Folder:";
            //
            // NotifyIcon1
            //
            this.NotifyIcon1.Icon = (System.Drawing.Icon)resources.GetObject("NotifyIcon1.Icon");
            this.NotifyIcon1.Text = "NotifyIcon1";
            this.NotifyIcon1.Visible = true;
            //
            // Main
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSlateGray;
            this.ClientSize = new System.Drawing.Size(548, 118);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.txtInstallationFolder);
            this.Controls.Add(this.btnUpgrade);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
            this.Icon = My.Resources.Resources.iconupgrader;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Club Upgrader";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
