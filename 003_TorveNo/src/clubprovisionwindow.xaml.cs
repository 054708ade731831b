/*
 * Drives a modal window that provisions a club's cloud pieces one step at a time. A SQL database
 * is copied, waited for and seeded through a provisioning client. A MYCP site and a CORE site are
 * created, upgraded or removed through webmanager HTTP endpoints, and the interfaces are switched
 * or moved between the two sites through the site settings factory. On load, SetButtons probes the
 * database, then the MYCP site, then the CORE site, and each probe sets the step icons and enables
 * the buttons that fit what it found; ApplyAdminMode then reopens everything while admin mode is
 * on. The member record is both input and output: its Info fields prefill the inputs, and each
 * successful create writes the server, credentials or site URL back and calls Update. Progress
 * goes to a timestamped log box that background threads may also write to, and after each create
 * that log text is queued in the outbox.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using JObject = Newtonsoft.Json.Linq.JObject;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>Azure: creation of the club's database, MYCP site and CORE site, their upgrades and
    /// removal, and moving the interfaces from MYCP to CORE.</summary>
    public partial class ClubProvisionWindow : Window
    {
        #region enums
        /// <summary>
        /// Icon state of a step. SetStatus gives each value except None its own icon and colour,
        /// and None hides the icon. The click handlers use Failed when the remote call threw and
        /// Error when anything else in the handler threw.
        /// </summary>
        private enum StepState { None, Busy, Ok, Failed, Error, Web }
        #endregion

        #region fields
        /// <summary>
        /// Written after a finished step to mark the end of a run in the log, and so also in the
        /// log text that is queued in the outbox.
        /// </summary>
        private const string LogSeparator = "*******************************************************";

        /// <summary>
        /// _user supplies the HTTP client, parameters, clock, outbox and current employee. _member
        /// is the club record that prefills the form and is written back after each create.
        /// </summary>
        private readonly ConnectedUser _user;
        private readonly Member _member;

        /// <summary>Stays false until the user picks a server: until then the CORE check may select
        /// the server it finds in the site's version answer.</summary>
        private bool _coreServerPickedByUser;
        /// <summary>Toggled by the admin hotkey: all buttons enabled.</summary>
        private bool _adminMode;
        /// <summary>The MYCP interfaces that were on before switching them off or moving them: what
        /// 'Interfaces on' mirrors. Null when not known in this session.</summary>
        private List<string> _mycpInterfacesSnapshot;
        /// <summary>True while the CREATE task runs: closing the window does not stop it, and the
        /// close is then held back on a default-no dialog.</summary>
        private bool _dbBusy;
        /// <summary>
        /// Set by the Closed event. DialogOwner then hands out Owner, so a question asked by a
        /// still running task, such as WaitForDatabaseAsync, is not shown over a closed window.
        /// </summary>
        private bool _closed;
        /// <summary>
        /// Makes the Loaded handler run the initial SetButtons check only once, even if Loaded
        /// fires again.
        /// </summary>
        private bool _checked;
        #endregion

        #region public methods
        /// <summary>Opens the provision dialog over aOwner. No-op when aUser or aMember is missing.</summary>
        public static void Open(Window aOwner, ConnectedUser aUser, Member aMember)
        {
            // ShowDialog blocks the caller until this window closes.
            if (aUser == null || aMember == null) return;
            new ClubProvisionWindow(aOwner, aUser, aMember).ShowDialog();
        }
        #endregion

        #region constructors
        private ClubProvisionWindow(Window aOwner, ConnectedUser aUser, Member aMember)
        {
            InitializeComponent();
            Owner = aOwner;
            _user = aUser;
            _member = aMember;
            // S turns a null name into an empty string, so the title reads "Azure - " for a
            // nameless member.
            Title = "Azure - " + S(_member.Name);

            // Index 0 is Dutch and index 1 is French. Start_Click sends "fr" for index 1 and "nl"
            // for anything else.
            cmbLanguage.Items.Add("Nederlands");
            cmbLanguage.Items.Add("Frans");

            // The constructor selects the second server by default further down.
            cmbDBServer.Items.Add("clubcloud01.database.windows.net");
            cmbDBServer.Items.Add("clubcloud02.database.windows.net");

            cmbCoreServer.Items.Add("CLOUD8");
            cmbCoreServer.Items.Add("CLOUD7");
            // The handler is attached before any selection is made. The first selection, at the
            // SelectCoreServer call below, still fires it, but SelectCoreServer restores the
            // picked flag around its own change.
            cmbCoreServer.SelectionChanged += CoreServer_SelectionChanged;

            // A French member preselects French. Otherwise the SelectedIndex < 0 test further down
            // falls back to Dutch.
            if (S(_member.LanguageId) == "FR")
            {
                cmbLanguage.SelectedIndex = 1;
            }

            // A non-empty Info7 together with an Info6 containing "clubcloud" marks a linked
            // database, because Start_Click writes exactly these fields: Info7 holds the database
            // name and Info6 the server plus a backslash. In that case the form shows the stored
            // credentials as they are.
            if (S(_member.Info7).Length > 0 && S(_member.Info6).ToLower().Contains("clubcloud"))
            {
                txtDBName.Text = _member.Info7;
                if (S(_member.Info1).Length > 0)
                {
                    txtUsername.Text = _member.Info1;
                }
                if (S(_member.Info2).Length > 0)
                {
                    txtPassword.Text = _member.Info2;
                }
            }
            else
            {
                // With no linked database, Info1 and Info2 are only reused as credentials when
                // they are not "clubadmin" in any case. The database name then starts from the
                // member name.
                if (S(_member.Info1).Length > 0 && S(_member.Info1).ToLower() != "clubadmin")
                {
                    txtDBName.Text = S(_member.Name);
                    txtUsername.Text = _member.Info1;
                    if (S(_member.Info2).Length > 0 && S(_member.Info2).ToLower() != "clubadmin")
                    {
                        txtPassword.Text = _member.Info2;
                    }
                }
                else
                {
                    txtDBName.Text = S(_member.Name);
                }
            }

            // The default site name is the member name with spaces, quotes, dots, ampersands and
            // at-signs removed, e.g. "St. Jan & Co" becomes "StJanCo".
            txtWebsite.Text = S(_member.Name).Replace(" ", "").Replace("'", "").Replace(".", "").Replace("&", "").Replace("@", "");
            // A stored site URL in Info10 wins over the default. Its scheme, both domain suffixes
            // and all slashes are stripped, leaving only the bare site name.
            if (S(_member.Info10).Contains("torveno."))
            {
                txtWebsite.Text = _member.Info10.Replace(".torveno.be", "").Replace(".torveno.app", "").Replace("https://", "").Replace("/", "");
            }

            // Info16 holds the CORE URL that CreateCore_Click writes. A value of five characters
            // or fewer counts as absent, and the CORE name then follows the MYCP name.
            if (S(_member.Info16).Length > 5)
            {
                txtCore.Text = _member.Info16.Replace(".torveno.be", "").Replace(".torveno.app", "").Replace("https://", "").Replace("/", "");
            }
            else
            {
                txtCore.Text = txtWebsite.Text;
            }

            if (cmbLanguage.SelectedIndex < 0)
            {
                cmbLanguage.SelectedIndex = 0;
            }
            // The second listed database server is the default. Index 0 is used only if that entry
            // were missing.
            int lDbIndex = cmbDBServer.Items.IndexOf("clubcloud02.database.windows.net");
            cmbDBServer.SelectedIndex = lDbIndex >= 0 ? lDbIndex : 0;
            SelectCoreServer("CLOUD8");
            // Until the check runs, the MYCP step shows the Web icon.
            SetStatus(icoCreateWebsite, StepState.Web);
            // The buttons are still in their XAML state at this point; this derives the interface
            // buttons from the two update buttons.
            SyncInterfaceButtons();

            PreviewKeyDown += Window_PreviewKeyDown;
            Closing += Window_Closing;
            Closed += (s, e) => _closed = true;
            // The check is started from Loaded rather than from the constructor. It runs async
            // void and writes to controls and the log while the window is shown.
            Loaded += (s, e) => { if (_checked) { return; } _checked = true; SetButtons(); };
        }
        #endregion

        #region properties
        /// <summary>
        /// Every member field goes through S, so the many Length, Contains and ToLower calls on
        /// them cannot throw on null.
        /// </summary>
        private static string S(string aValue)
        {
            return aValue ?? string.Empty;
        }
        /// <summary>
        /// Emp may be null. EmpName then passes an empty string to Update, and the outbox calls
        /// pass a null employee id.
        /// </summary>
        private Drabezo.TorveNo.BusinessLayer.Employee Emp { get { return _user.CurrentEmployee; } }
        private string EmpName { get { return Emp?.FullName ?? string.Empty; } }
        /// <summary>This window while it is open, else its Owner: ShowDialog on a closed window throws.</summary>
        private Window DialogOwner { get { return _closed ? Owner : this; } }
        /// <summary>User parameter, empty when missing.</summary>
        private string Param(string aName)
        {
            // The parameter is read for the current club's id, or 0 when there is no current club.
            // A null result or any exception gives an empty string, which SetLtrPolicyAsync treats
            // as "use the default".
            try
            {
                return _user.GetParameterValue(aName, _user.CurrentClub?.Id ?? 0) ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
        #endregion

        #region private methods
        /// <summary>Server of the new club's database. Editable combo: the typed text wins over the selected item.</summary>
        private string GetSelectedServer()
        {
            // The order of choice is: typed text, then the selected item, then the built-in
            // default server when both are blank.
            string lServer = cmbDBServer.Text;
            if (string.IsNullOrWhiteSpace(lServer))
            {
                lServer = cmbDBServer.SelectedItem as string;
            }
            lServer = (lServer ?? "").Trim();
            return lServer.Length > 0 ? lServer : "clubcloud02.database.windows.net";
        }
        /// <summary>Hosting server of the CORE site: CLOUD8 or CLOUD7.</summary>
        private string GetSelectedCoreServer()
        {
            // Only SelectedItem is read, so text typed into this combo is ignored. The value is
            // upper-cased, and an empty selection falls back to CLOUD8.
            string lServer = (cmbCoreServer.SelectedItem as string)?.Trim().ToUpper();
            return lServer?.Length > 0 ? lServer : "CLOUD8";
        }
        /// <summary>WebManager of the selected CORE server: webmanagercloud7 for CLOUD7, else webmanagercloud8.</summary>
        private string GetCoreWebManager()
        {
            return GetSelectedCoreServer() == "CLOUD7" ? "webmanagercloud7" : "webmanagercloud8";
        }
        private void SelectCoreServer(string aServer)
        {
            // Nothing happens when the name is not in the list or is already selected, so
            // SelectionChanged does not fire for nothing.
            int lIndex = cmbCoreServer.Items.IndexOf(aServer);
            if (lIndex >= 0 && lIndex != cmbCoreServer.SelectedIndex)
            {
                // The SelectionChanged handler sets the flag to true during the assignment. Saving
                // and restoring it keeps a programmatic choice from counting as the user's pick.
                bool vPicked = _coreServerPickedByUser;
                cmbCoreServer.SelectedIndex = lIndex;
                _coreServerPickedByUser = vPicked; // programmatic, not the user's pick
            }
        }
        private void CoreServer_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Every selection change counts as a user pick here; SelectCoreServer undoes this for
            // its own changes.
            _coreServerPickedByUser = true;
            // While CORE can still be created, the button caption follows the chosen server, e.g.
            // "Aanmaken CORE CLOUD7".
            if (btnCreateCore.IsEnabled)
            {
                txtCreateCore.Text = "Aanmaken CORE " + GetSelectedCoreServer();
            }
        }
        private string GetClubServer()
        {
            // Before a database is linked, the server chosen in the combo is used.
            if (!S(_member.Info6).ToLower().Contains("clubcloud"))
            {
                return GetSelectedServer();
            }
            // Once a database is linked, the stored server is used with the backslash that
            // Start_Click appended removed, e.g. "SERVER\" becomes "SERVER".
            return S(_member.Info6).TrimEnd('\\');
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Entering admin mode applies the overrides on top of the current states. Leaving it
            // reruns the whole SetButtons check, because the overrides replaced the states the
            // checks had set.
            if (AdminHotkey.IsChord(e, _user))
            {
                e.Handled = true;
                _adminMode = !_adminMode;
                pnlAdminMode.Visibility = _adminMode ? Visibility.Visible : Visibility.Collapsed;
                if (_adminMode)
                {
                    AddLog("ADMIN MODE ON - all buttons enabled (2nd DB / 2nd CORE site possible)");
                    ApplyAdminMode();
                }
                else
                {
                    AddLog("ADMIN MODE OFF");
                    SetButtons();
                }
            }
            else if (e.Key == Key.Escape)
            {
                e.Handled = true;
                Close();
            }
        }

        /// <summary>In admin mode every button and site field is enabled, for creating a second
        /// database or CORE site.</summary>
        private void ApplyAdminMode()
        {
            // The interface buttons are resynced even outside admin mode. That is why every check
            // method ends with a call to ApplyAdminMode.
            SyncInterfaceButtons();
            if (!_adminMode)
            {
                return;
            }
            // From here on, every button is forced on whatever the checks found, and both site
            // names become editable.
            btnStart.IsEnabled = true;
            btnCreateWebsite.IsEnabled = true;
            btnUpgradeLastMYCP.IsEnabled = true;
            btnRemoveMYCP.IsEnabled = true;
            btnCreateCore.IsEnabled = true;
            btnUpdateCoreC8.IsEnabled = true;
            btnUpgradeLastCore.IsEnabled = true;
            btnRemoveCore.IsEnabled = true;
            btnMycpInterfacesOff.IsEnabled = true;
            btnCoreInterfacesOn.IsEnabled = true;
            btnMoveInterfacesToCore.IsEnabled = true;
            txtWebsite.IsReadOnly = false;
            txtCore.IsReadOnly = false;
        }
        /// <summary>The interface switches piggyback on the site updates: the two first on the MYCP
        /// site being there, the move on both.</summary>
        private void SyncInterfaceButtons()
        {
            // The MYCP upgrade button is on only when the check found a responding MYCP site, and
            // the CORE stable update only when CORE answered. The interface switches therefore
            // follow which sites exist.
            btnMycpInterfacesOff.IsEnabled = btnUpgradeLastMYCP.IsEnabled;
            btnCoreInterfacesOn.IsEnabled = btnUpdateCoreC8.IsEnabled;
            btnMoveInterfacesToCore.IsEnabled = btnUpgradeLastMYCP.IsEnabled && btnUpdateCoreC8.IsEnabled;
        }
        #region GenApi
        /// <summary>
        /// Both properties build a new instance on every access, so nothing carries over between
        /// calls. The settings factory gets AddLog so that its lines land in this window's log.
        /// </summary>
        private ClubDatabaseProvisionClient ProvisionClient
        {
            get { return new ClubDatabaseProvisionClient(_user); }
        }
        private SiteSettingsFactory SiteSettings
        {
            get { return new SiteSettingsFactory(_user, AddLog); }
        }
        /// <summary>Copies the result's log lines, and on failure its message, into the window log.
        /// True on Success.</summary>
        private bool LogResult(ClubDatabaseResult aResult)
        {
            // A null Log counts as empty. The Message is logged only on failure, after the log
            // lines.
            foreach (string lLine in aResult.Log ?? new List<string>())
            {
                AddLog(lLine);
            }
            if (!aResult.Success && !string.IsNullOrEmpty(aResult.Message))
            {
                AddLog(aResult.Message);
            }
            return aResult.Success;
        }
        private Task<ClubDatabaseResult> SetClubParameterAsync(string aDB, string aUser, string aPassword, string aName, string aValue)
        {
            // The parameter is written through GetClubServer, so once a database is linked the
            // stored server is used, not the combo.
            return ProvisionClient.SetParameterAsync(new ClubDatabaseParameterRequest
            {
                DatabaseName = aDB,
                Server = GetClubServer(),
                SqlUser = aUser,
                SqlPassword = aPassword,
                Name = aName,
                Value = aValue
            });
        }
        /// <summary>Sets the long-term backup retention of the new database with the az CLI on this
        /// machine; a failure only logs a warning.</summary>
        private Task SetLtrPolicyAsync(string aServer, string aDB)
        {
            // Subscription and resource group come from user parameters, and built-in defaults are
            // used when those are blank.
            string lSubscription = Param("azure_subscription");
            if (string.IsNullOrWhiteSpace(lSubscription)) { lSubscription = "<azure-subscription-id>"; }
            string lResourceGroup = Param("azure_resourcegroup");
            if (string.IsNullOrWhiteSpace(lResourceGroup)) { lResourceGroup = "PartnerGroup"; }
            AddLog("Setting long-term backup retention on <" + aDB + "> (P1M/P1Y/P3Y)");
            // All the work runs on the thread pool, so waiting for the external process does not
            // block the UI. AddLog marshals each line back to the UI thread.
            return Task.Run(() =>
            {
                try
                {
                    // Every name is checked against a character pattern before it goes onto a
                    // cmd.exe command line. For example, a database name containing "&" fails the
                    // last pattern, and only a warning is logged.
                    if (!Regex.IsMatch(lSubscription, @"^[\w\-]+$") || !Regex.IsMatch(lResourceGroup, @"^[\w\-.()]+$")
                        || !Regex.IsMatch(aServer ?? string.Empty, @"^[\w\-.]+$") || !Regex.IsMatch(aDB ?? string.Empty, @"^[\w\-. '()]+$"))
                    {
                        AddLog("WARNING: long-term backup retention NOT set on <" + aDB + ">: name not usable on the command line - set it manually with az sql db ltr-policy set.");
                        return;
                    }
                    // The az.cmd found in either Program Files root is preferred, quoted because
                    // the path contains spaces. Otherwise the bare "az" is left to the PATH
                    // lookup.
                    string lAz = "az";
                    foreach (string lRoot in new[] { Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) })
                    {
                        string lCandidate = Path.Combine(lRoot, "Microsoft SDKs", "Azure", "CLI2", "wbin", "az.cmd");
                        if (File.Exists(lCandidate)) { lAz = "\"" + lCandidate + "\""; break; }
                    }
                    ProcessStartInfo lInfo = new ProcessStartInfo();
                    lInfo.FileName = "cmd.exe";
                    // Only the first DNS label of the server is passed to -s, e.g. "a.b.c" gives
                    // "a". Weekly backups are kept one month, monthly backups one year, and yearly
                    // backups three years, with week 52 as the yearly one.
                    lInfo.Arguments = "/c " + lAz + " sql db ltr-policy set --subscription " + lSubscription + " -g " + lResourceGroup
                        + " -s " + aServer.Split('.')[0] + " -n \"" + aDB + "\" --weekly-retention P1M --monthly-retention P1Y --yearly-retention P3Y --week-of-year 52";
                    lInfo.UseShellExecute = false;
                    lInfo.RedirectStandardOutput = true;
                    lInfo.RedirectStandardError = true;
                    lInfo.CreateNoWindow = true;
                    using (Process lProcess = Process.Start(lInfo))
                    {
                        // Standard error is read asynchronously while standard output is drained,
                        // so neither redirected pipe fills up and stalls the process.
                        Task<string> lErrTask = lProcess.StandardError.ReadToEndAsync();
                        lProcess.StandardOutput.ReadToEnd(); // json echo, status comes over stderr
                        string lErr = lErrTask.Result ?? string.Empty;
                        // Waits at most two minutes; the exit code decides between the success
                        // line and the warning.
                        lProcess.WaitForExit(120000);
                        if (lProcess.ExitCode == 0)
                        {
                            AddLog("Long-term backup retention set on <" + aDB + ">");
                        }
                        else
                        {
                            AddLog("WARNING: long-term backup retention NOT set on <" + aDB + ">: " + lErr.Trim() + " - set it manually with az sql db ltr-policy set.");
                        }
                    }
                }
                catch (Exception lEx)
                {
                    AddLog("WARNING: long-term backup retention NOT set on <" + aDB + ">: " + lEx.Message + " - is the az CLI installed and logged in? Set it manually otherwise.");
                }
            });
        }
        #endregion

        /// <summary>
        /// The full state check, started on Loaded, when admin mode is switched off, and after
        /// Start_Click ends. Being async void, it catches its own exceptions and sends them to the
        /// debug log and the window log.
        /// </summary>
        private async void SetButtons()
        {
            try
            {
                SetStatus(icoStart, StepState.Busy);
                SetStatus(icoCreateWebsite, StepState.Busy);
                SetStatus(icoCreateCore, StepState.Busy);

                // The database is probed only when one is linked and both credentials are stored.
                // The fields it sends were prefilled from those same Info fields, unless the user
                // has edited them since.
                if (S(_member.Info7).Length > 0 && S(_member.Info6).ToLower().Contains("clubcloud") && S(_member.Info1).Length > 0 && S(_member.Info2).Length > 0)
                {
                    AddLog("Try connecting database <" + txtDBName.Text + ">");
                    ClubDatabaseResult lStatus = await ProvisionClient.GetStatusAsync(new ClubDatabaseRequest
                    {
                        DatabaseName = txtDBName.Text.Trim(),
                        Server = GetClubServer(),
                        SqlUser = txtUsername.Text,
                        SqlPassword = txtPassword.Text
                    });
                    // The call must succeed and report Online. Only then is Start disabled, since
                    // the database exists; otherwise the icon is hidden and Start keeps its
                    // current state.
                    if (LogResult(lStatus) && lStatus.Online)
                    {
                        AddLog("Database connection to " + txtDBName.Text + " is working");
                        btnStart.IsEnabled = false;
                        SetStatus(icoStart, StepState.Ok);
                    }
                    else
                    {
                        SetStatus(icoStart, StepState.None);
                    }
                }
                else
                {
                    SetStatus(icoStart, StepState.None);
                }

                // The checks run one after the other, so the ApplyAdminMode call at the end of
                // CheckCoreAsync sees the final states of both sites.
                await CheckWebsiteAsync();
                await CheckCoreAsync();
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("azure: controle: " + lEx, "Members");
                AddLog(lEx.Message);
            }
        }

        private async Task CheckWebsiteAsync()
        {
            // Reset to "MYCP exists but not yet confirmed" defaults first: upgrade off, remove on
            // and red, and the name editable.
            btnUpgradeLastMYCP.IsEnabled = false;
            btnRemoveMYCP.IsEnabled = true;
            txtWebsite.IsReadOnly = false;
            lblMycpSuffix.Text = ".torveno.be";
            SetRemoveMycpLook(true);
            // A name of one character counts as empty, and Create is enabled.
            if (txtWebsite.Text.Length > 1)
            {
                SetStatus(icoCreateWebsite, StepState.Busy);
                string lWebsite = "https://" + txtWebsite.Text + ".torveno.be";
                // The CORE version endpoint is tried first on the MYCP name. An answer there means
                // the name already reaches the CORE site, and the MYCP checks are skipped.
                string lCoreVersion = await GetVersionAsync(lWebsite + "/api/v1/utils/build/version");
                if (lCoreVersion.Length > 0)
                {
                    AddLog(lWebsite + " points to CORE (DNS -> .app), version " + lCoreVersion);
                    SetMycpPointsToCore(lCoreVersion);
                    ApplyAdminMode();
                    return;
                }
                string lVersion = await GetVersionAsync(lWebsite + "/api/checkinApp/version");
                bool lResponding = lVersion.Length > 0;
                if (!lResponding)
                {
                    // The MYCP version endpoint may give nothing, so a test endpoint is tried as
                    // well. CheckServer is a blocking WebRequest, which is why it runs on the
                    // thread pool.
                    lResponding = await Task.Run(() => CheckServer(lWebsite + "/api/checkinapp/test?id=1"));
                }
                if (lResponding)
                {
                    AddLog(lWebsite + " is responding" + (lVersion.Length > 0 ? " (v" + lVersion + ")" : ""));
                    // For example, version 2.4.1 gives "Aangemaakt op CLOUD4" with "Version:
                    // 2.4.1" on a second line. Without a version, only the first line is shown.
                    txtCreateWebsite.Text = "Aangemaakt op CLOUD4" + (lVersion.Length > 0 ? Environment.NewLine + "Version: " + lVersion : "");
                    btnCreateWebsite.IsEnabled = false;
                    SetStatus(icoCreateWebsite, StepState.Ok);
                    btnUpgradeLastMYCP.IsEnabled = true;
                    btnRemoveMYCP.IsEnabled = true;
                }
                else
                {
                    // When the site does not respond, the Create button keeps whatever state it
                    // had, unlike the empty-name branch, which enables it.
                    AddLog(lWebsite + " is not responding");
                    SetStatus(icoCreateWebsite, StepState.None);
                }
            }
            else
            {
                btnCreateWebsite.IsEnabled = true;
                SetStatus(icoCreateWebsite, StepState.None);
            }
            ApplyAdminMode();
        }
        /// <summary>Website name points at the CORE site itself (DNS targets the .app host):
        /// only the CORE actions stay available from here on.</summary>
        private void SetMycpPointsToCore(string aCoreVersion)
        {
            // The site name is locked and every MYCP action is switched off, Remove included,
            // which also drops its red look.
            lblMycpSuffix.Text = ".torveno.be (= CORE)";
            txtWebsite.IsReadOnly = true;
            txtCreateWebsite.Text = "MYCP wijst naar CORE" + (aCoreVersion.Length > 0 ? Environment.NewLine + "Version: " + aCoreVersion : "");
            btnCreateWebsite.IsEnabled = false;
            SetStatus(icoCreateWebsite, StepState.Web);
            btnUpgradeLastMYCP.IsEnabled = false;
            SetStatus(icoUpgradeLastMYCP, StepState.None);
            btnRemoveMYCP.IsEnabled = false;
            SetStatus(icoRemoveMYCP, StepState.None);
            SetRemoveMycpLook(false);
        }
        /// <summary>Removing MYCP is a destructive action: shown red when aRed.</summary>
        private void SetRemoveMycpLook(bool aRed)
        {
            if (aRed)
            {
                // Red text marks the destructive action, using the same colour SetStatus uses for
                // Failed.
                txtRemoveMYCP.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(198, 40, 40));
            }
            else
            {
                // Clearing the local value brings back the colour from the style or inheritance.
                txtRemoveMYCP.ClearValue(System.Windows.Controls.TextBlock.ForegroundProperty);
            }
        }

        private async Task CheckCoreAsync()
        {
            // Reset to "no CORE confirmed" first: both updates off and Remove on.
            btnUpdateCoreC8.IsEnabled = false;
            btnUpgradeLastCore.IsEnabled = false;
            btnRemoveCore.IsEnabled = true;
            if (txtCore.Text.Length > 1)
            {
                SetStatus(icoCreateCore, StepState.Busy);
                string lWebsite = "https://" + txtCore.Text + ".torveno.app";
                try
                {
                    // The Replace turns "//api" into "/api"; the scheme's "//" stays because it is
                    // not followed by "api". The raw answer is kept, not only its parsed version,
                    // because the machine name is read from it below.
                    string lUrl = (lWebsite + "/api/v1/utils/build/version").Replace("//api", "/api");
                    string lResponse = await _user.httpClient.GetStringAsync(lUrl);
                    // The version answer names the machine it runs on: CLUBCLOUD04 is CLOUD7, CLUBCLOUD08 is CLOUD8.
                    string lServer = "";
                    if (lResponse.ToUpper().Contains("CLUBCLOUD04")) { lServer = "CLOUD7"; }
                    else if (lResponse.ToUpper().Contains("CLUBCLOUD08")) { lServer = "CLOUD8"; }
                    // The server found in the answer is applied only while the user has not picked
                    // one by hand; a manual pick stays fixed.
                    if (lServer.Length > 0 && !_coreServerPickedByUser)
                    {
                        SelectCoreServer(lServer);
                    }
                    string lVersion = ParseVersion(lResponse);
                    // For example, an answer naming CLUBCLOUD08 with version 5.0 gives "Aangemaakt
                    // op CLOUD8" and "Version: 5.0". An unknown machine gives just "Aangemaakt".
                    txtCreateCore.Text = (lServer.Length > 0 ? "Aangemaakt op " + lServer : "Aangemaakt") + (lVersion.Length > 0 ? Environment.NewLine + "Version: " + lVersion : "");
                    btnCreateCore.IsEnabled = false;
                    SetStatus(icoCreateCore, StepState.Ok);
                    btnUpdateCoreC8.IsEnabled = true;
                    btnUpgradeLastCore.IsEnabled = true;
                    btnRemoveCore.IsEnabled = true;
                }
                catch (Exception)
                {
                    AddLog(lWebsite + " is not responding");
                    btnCreateCore.IsEnabled = true;
                    txtCreateCore.Text = "Aanmaken CORE " + GetSelectedCoreServer();
                    SetStatus(icoCreateCore, StepState.None);
                }
            }
            else
            {
                btnCreateCore.IsEnabled = true;
                txtCreateCore.Text = "Aanmaken CORE " + GetSelectedCoreServer();
                SetStatus(icoCreateCore, StepState.None);
            }
            ApplyAdminMode();
        }

        /// <summary>
        /// Runs the steps validate, create, wait, retention, member link, provision and mail. Each
        /// failing step returns early, and the finally block clears _dbBusy and reruns SetButtons
        /// so the icons match the new state.
        /// </summary>
        private async void Start_Click(object sender, RoutedEventArgs e)
        {
            string lDB = txtDBName.Text.Trim();
            // Minimum lengths are 2 for the database name, 5 for the member's email address, and 8
            // each for username and password.
            if (lDB.Length < 2)
            {
                AddLog("DBNAME to short, should have a length of 2 or more");
                return;
            }
            if (S(_member.EmailAddress).Length < 5)
            {
                AddLog("No email address found for " + lDB);
                return;
            }

            string lServer = GetSelectedServer();
            string lUser = txtUsername.Text;
            string lPassword = txtPassword.Text;
            if (lUser.Length < 8)
            {
                AddLog("username to short, should have a length of 8 or more");
                return;
            }
            if (lPassword.Length < 8)
            {
                AddLog("password to short, should have a length of 8 or more");
                return;
            }

            ClubDatabaseRequest lRequest = new ClubDatabaseRequest
            {
                DatabaseName = lDB,
                Server = lServer,
                SqlUser = lUser,
                SqlPassword = lPassword,
                Language = cmbLanguage.SelectedIndex == 1 ? "fr" : "nl"
            };

            // Start stays disabled for the whole run. The SetButtons call in finally decides
            // whether it comes back.
            btnStart.IsEnabled = false;
            _dbBusy = true;
            try
            {
                AddLog("Creating database <" + lDB + "> on " + lServer + " through genapi");
                // A failed create returns here with the member untouched; LogResult has already
                // written the reason.
                ClubDatabaseResult lCreate = await ProvisionClient.CreateAsync(lRequest);
                if (!LogResult(lCreate))
                {
                    return;
                }

                if (!await WaitForDatabaseAsync(lDB, lServer))
                {
                    return; // the copy may still finish on Azure's side
                }

                // Only ever logs warnings, so a retention failure does not stop provisioning.
                await SetLtrPolicyAsync(lServer, lDB);

                // The link to the member is recorded as soon as the copy itself succeeded.
                _member.Info1 = lUser;
                _member.Info2 = lPassword;
                _member.Info7 = lDB;
                // Info6 gets a trailing backslash, which GetClubServer trims again. When the
                // server name contains "clubcloud", the constructor and SetButtons will treat the
                // database as linked from now on.
                _member.Info6 = lServer + "\\";
                // The link is saved before ProvisionAsync, so a failing provisioning step still
                // leaves the member pointing at the new database.
                _member.Update(EmpName);

                // The provisioning request repeats the create request field by field and adds the
                // seed built from the member.
                ClubDatabaseProvisionRequest lProvision = new ClubDatabaseProvisionRequest
                {
                    DatabaseName = lRequest.DatabaseName,
                    Server = lRequest.Server,
                    SqlUser = lRequest.SqlUser,
                    SqlPassword = lRequest.SqlPassword,
                    Language = lRequest.Language,
                    Seed = BuildSeed(lDB)
                };
                ClubDatabaseResult lProvisioned = await ProvisionClient.ProvisionAsync(lProvision);
                if (!LogResult(lProvisioned))
                {
                    return;
                }

                // The whole log box text, up to this point, is the message body, and the subject
                // names the database and server.
                _user.OutboxFactory.Add("New database <" + lDB + "> on " + lServer, txtLogging.Text, "provisioning@torveno.be", true, 0, 1, null, "", Emp?.Id);
                AddLog("Finished");
                AddLog(LogSeparator);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("azure: database aanmaken: " + lEx, "Members");
                AddLog(lEx.Message);
            }
            finally
            {
                // This also runs on every early return above, so _dbBusy cannot stay true after a
                // failed step.
                _dbBusy = false;
                SetButtons();
            }
        }
        /// <summary>Club data the new database is provisioned with, taken from the member.</summary>
        private ClubDatabaseSeed BuildSeed(string aDB)
        {
            // The database name doubles as club name. The VAT number fills Vat, InvoiceFooter and
            // CompanyNumber, and the member's email fills EmailAddress, OutboxSender and
            // CompanyEmail. OutboxRecipient is the current employee's address, or empty when there
            // is none.
            return new ClubDatabaseSeed
            {
                ClubName = aDB,
                EmailAddress = _member.EmailAddress,
                Vat = _member.CompanyVAT,
                Address = _member.AddressLine,
                City = _member.City,
                Zip = _member.Zip,
                ClubMemberId = _member.MemberId,
                OutboxRecipient = Emp?.EmailAddress ?? string.Empty,
                OutboxSender = _member.EmailAddress,
                InvoiceHeader = _member.CompanyName,
                InvoiceFooter = _member.CompanyVAT,
                CompanyName = _member.CompanyName,
                CompanyNumber = _member.CompanyVAT,
                CompanyAddress = _member.CompanyAddress,
                CompanyCity = _member.CompanyCity,
                CompanyZip = _member.CompanyZip,
                CountryCode = _member.CountryCode,
                CompanyEmail = _member.EmailAddress,
                IBAN = _member.IBAN,
                BIC = _member.BIC
            };
        }
        /// <summary>Waits for the copy: polls every 30 s, 40 times (~20 min) per round, and asks whether
        /// to keep waiting after each round. False when the status fails or the user stops waiting.</summary>
        private async Task<bool> WaitForDatabaseAsync(string aDB, string aServer)
        {
            // The status request carries only database and server, without SQL credentials.
            ClubDatabaseRequest lRequest = new ClubDatabaseRequest { DatabaseName = aDB, Server = aServer };
            // 40 polls at 30 s each make one round of about 20 minutes.
            const int lMaxRequests = 40;
            do
            {
                for (int lAttempt = 1; lAttempt <= lMaxRequests; lAttempt++)
                {
                    // The delay comes before each poll, so the first status arrives after 30 s at
                    // the earliest.
                    await Task.Delay(30000);
                    AddLog("Try opening database <" + aDB + ">, attempt #" + lAttempt);
                    ClubDatabaseResult lStatus = await ProvisionClient.GetStatusAsync(lRequest);
                    // A failed status call ends the wait at once, without asking the user.
                    if (!lStatus.Success)
                    {
                        LogResult(lStatus);
                        return false;
                    }
                    if (lStatus.Online)
                    {
                        AddLog("Database <" + aDB + "> is online on " + aServer);
                        return true;
                    }
                }
            } while (MessageDialog.Ask(DialogOwner, "Duurt langer dan verwacht, wil je blijven wachten?"));
            AddLog("Stopped waiting for <" + aDB + ">. The copy keeps running on Azure.");
            return false;
        }

        private void DbName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (_user == null) { return; } //design view
            string lDesc = txtDBName.Text;
            // The username uses the full text, e.g. "St Jan & Co" gives "StJanAndCousr".
            string lUsername = lDesc.Replace("&", "And").Replace(" ", "").Replace("'", "").Replace("-", "") + "usr";
            // Names longer than 30 characters are cut to their first 20 for the password and site
            // names.
            if (lDesc.Length > 30)
            {
                lDesc = lDesc.Substring(0, 20);
            }
            string lPassword;
            try
            {
                DateTime lNow = _user.Now;
                // The password is "#", the current second, the first letter upper-cased, the rest
                // of the cleaned name lower-cased, "$", the date as ddMMyy, "!" and three
                // characters of a new Guid. For "St Jan" at second 7 it starts "#7Stjan$". Every
                // edit produces a new one.
                lPassword = "#" + lNow.Second
                    + lDesc.Replace(" ", "").Substring(0, 1).ToUpper()
                    + lDesc.Replace("&", "And").Replace(" ", "").Replace("'", "").Replace("-", "").Replace("/", "").Substring(1).ToLower()
                    + "$" + lNow.Date.ToString("ddMMyy")
                    + "!" + Guid.NewGuid().ToString().Substring(0, 3);
            }
            catch (ArgumentOutOfRangeException)
            {
                return; // short names: the substring indexes run past the end while the user is typing
            }
            txtUsername.Text = lUsername;
            txtPassword.Text = lPassword;
            // The MYCP and CORE site names are both rebuilt from the possibly shortened name,
            // overwriting anything typed there before.
            txtWebsite.Text = lDesc.Replace(" ", "").Replace("'", "").Replace(".", "").Replace("&", "").Replace("@", "");
            txtCore.Text = txtWebsite.Text;
        }

        /// <summary>
        /// Validates the input, stores the site URL in Info10, posts the create to the CLOUD4
        /// webmanager, queues the log in the outbox, opens the site in the browser and rechecks it.
        /// Any exception ends with the message and a separator in the log.
        /// </summary>
        private async void CreateWebsite_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AddLog("Start creating website <" + txtWebsite.Text + ">");
                string lWebsite = txtWebsite.Text.ToLower();
                string lDB, lUser, lPassword;
                if (!CheckSiteInput(lWebsite, out lDB, out lUser, out lPassword))
                {
                    return;
                }

                string lUrl = "https://webmanagercloud4.torveno.be/api/Cloud/Createwebsite";
                if (lWebsite.Contains("TESTLOCAL"))
                {
                    lUrl = "http://localhost:52501/api/Cloud/Createwebsite";
                }
                else
                {
                    try
                    {
                        // The member is updated before the create call; if that update fails, the
                        // site is not requested at all.
                        _member.Info10 = "https://" + lWebsite.ToLower() + ".torveno.be";
                        _member.Update(EmpName);
                    }
                    catch (Exception lEx)
                    {
                        AddLog(lEx.Message);
                        return;
                    }
                }

                // When this throws, the catch below logs the error and the site is not rechecked.
                await PostCreateSiteAsync(lUrl, lWebsite, lUser, lPassword, lDB);
                AddLog(lWebsite + ".torveno.be finished processing");
                AddLog(LogSeparator);
                _user.OutboxFactory.Add("New website <" + lDB + "> on cloud4", txtLogging.Text, "provisioning@torveno.be", true, 0, 1, null, "", Emp?.Id);
                OpenUrl(lWebsite + ".torveno.be");
                await CheckWebsiteAsync();
            }
            catch (Exception lEx)
            {
                AddLog(lEx.Message);
                AddLog(LogSeparator);
            }
        }

        /// <summary>Reads the database name and credentials and checks them together with the site
        /// name; logs the reason when false.</summary>
        private bool CheckSiteInput(string aWebsite, out string aDB, out string aUser, out string aPassword)
        {
            // The out values are filled first, so they are set even when the check fails.
            aDB = txtDBName.Text;
            aUser = txtUsername.Text;
            aPassword = txtPassword.Text;
            // Names with spaces or any of these symbols are refused before any remote call.
            if (aWebsite.Contains(" ") || aWebsite.Contains("&") || aWebsite.Contains("$") || aWebsite.Contains("%") ||
                aWebsite.Contains("+") || aWebsite.Contains("@") || aWebsite.Contains("#") || aWebsite.Contains("!") ||
                aWebsite.Contains("<") || aWebsite.Contains(">"))
            {
                AddLog("Website name invalid");
                return false;
            }
            // Minimum lengths: 2 for site and database, 3 for username and password, which is
            // looser than the 8 that Start_Click requires.
            if (aWebsite.Length < 2) { AddLog("Website name to short"); return false; }
            if (aDB.Length < 2) { AddLog("DB name to short"); return false; }
            if (aUser.Length < 3) { AddLog("username to short"); return false; }
            if (aPassword.Length < 3) { AddLog("password to short"); return false; }
            return true;
        }

        private async Task PostCreateSiteAsync(string aUrl, string aWebsite, string aUser, string aPassword, string aDB)
        {
            // The JSON members are built without their outer braces, which are added when the body
            // is written. The server comes from GetClubServer.
            string lJson = string.Format("\"WebsiteName\":\"{0}\",\"User\":\"{1}\",\"Password\":\"{2}\",\"DatabaseName\":\"{3}\",\"Server\":\"{4}\" ", aWebsite, aUser, aPassword, aDB, GetClubServer());
            AddLog("Calling: " + aUrl);
            // Only the password value is masked in the logged copy; the body that is sent keeps
            // it.
            AddLog("json: " + lJson.Replace("\"Password\":\"" + aPassword + "\"", "\"Password\":\"***\""));
            // A blocking HttpWebRequest on the thread pool. An error status makes GetResponse
            // throw a WebException, which reaches the caller's catch.
            string lResponse = await Task.Run(() =>
            {
                HttpWebRequest lRequest = (HttpWebRequest)WebRequest.Create(aUrl);
                lRequest.ContentType = "application/json";
                lRequest.Method = "POST";
                using (StreamWriter lWriter = new StreamWriter(lRequest.GetRequestStream()))
                {
                    lWriter.Write("{" + lJson + "}");
                    lWriter.Flush();
                }
                using (HttpWebResponse lResponse2 = (HttpWebResponse)lRequest.GetResponse())
                using (Stream lStream = lResponse2.GetResponseStream())
                using (StreamReader lReader = new StreamReader(lStream))
                {
                    return lReader.ReadToEnd();
                }
            });
            // Escaped "\r\n" sequences in the answer become real line breaks, so AddLog writes
            // them as separate timestamped lines.
            AddLog((lResponse ?? string.Empty).Replace("\\r\\n", "\r\n"));
        }

        /// <summary>
        /// Finds the webmanager hosting the site, then asks it to update the site. The icon ends as
        /// None when the user declines the fallback server, Failed when the update call throws, and
        /// Error on any other exception.
        /// </summary>
        private async void UpgradeLastMycp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetStatus(icoUpgradeLastMYCP, StepState.Busy);
                string lWebsite = txtWebsite.Text.ToLower() + ".torveno.be";
                string lWebsitemanager = await GetMycpWebManagerAsync(lWebsite);
                if (lWebsitemanager == null)
                {
                    SetStatus(icoUpgradeLastMYCP, StepState.None);
                    return;
                }
                AddLog("UPDATING MYCP via " + lWebsitemanager);
                // The host is sent upper-cased without a scheme or slashes, e.g.
                // "ABC.TORVENO.BE".
                string lUrl = "http://" + lWebsitemanager + ".torveno.be/api/Cloud/updatewebsite?aHost=" + lWebsite.ToUpper().Replace("HTTPS://", "").Replace("/", "");
                AddLog(lUrl);
                try
                {
                    string lResponse = await _user.httpClient.GetStringAsync(lUrl);
                    AddLog(lResponse);
                    SetStatus(icoUpgradeLastMYCP, StepState.Ok);
                }
                catch (Exception lEx)
                {
                    SetStatus(icoUpgradeLastMYCP, StepState.Failed);
                    AddLog(lEx.Message);
                }
            }
            catch (Exception)
            {
                SetStatus(icoUpgradeLastMYCP, StepState.Error);
            }
        }

        /// <summary>
        /// Same webmanager lookup as the upgrade. The removal call goes through the token-header
        /// client, and on success the MYCP step is put back to its "create" state.
        /// </summary>
        private async void RemoveMycp_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetStatus(icoRemoveMYCP, StepState.Busy);
                string lWebsite = txtWebsite.Text.ToLower() + ".torveno.be";
                string lWebsitemanager = await GetMycpWebManagerAsync(lWebsite);
                if (lWebsitemanager == null)
                {
                    SetStatus(icoRemoveMYCP, StepState.None);
                    return;
                }
                AddLog("REMOVING MYCP via " + lWebsitemanager);
                string lUrl = "https://" + lWebsitemanager + ".torveno.be/api/Cloud/removewebsite?aHost=" + lWebsite.ToUpper().Replace("HTTPS://", "").Replace("/", "");
                AddLog(lUrl);
                try
                {
                    string lResponse = await GetWithBasicTokenAsync(lUrl);
                    AddLog(lResponse);
                    SetStatus(icoRemoveMYCP, StepState.Ok);
                    // The caption goes back to the create label, and Create is re-enabled for a
                    // new site.
                    txtCreateWebsite.Text = "2. Aanmaken MYCP (API) CLOUD4";
                    btnCreateWebsite.IsEnabled = true;
                    SetStatus(icoCreateWebsite, StepState.None);
                    btnUpgradeLastMYCP.IsEnabled = false;
                    btnRemoveMYCP.IsEnabled = true;
                    ApplyAdminMode();
                }
                catch (Exception lEx)
                {
                    SetStatus(icoRemoveMYCP, StepState.Failed);
                    AddLog(lEx.Message);
                }
            }
            catch (Exception)
            {
                SetStatus(icoRemoveMYCP, StepState.Error);
            }
        }
        /// <summary>WebManager hosting the MYCP site of aHost, as the site settings resolve it; when
        /// unknown webmanagercloud4 if the user agrees, else null.</summary>
        private async Task<string> GetMycpWebManagerAsync(string aHost)
        {
            // A null from the resolver means the server could not be found. The user may then fall
            // back to CLOUD4.
            string lWebManager = await SiteSettings.ResolveMycpWebManagerAsync(aHost);
            if (lWebManager != null) { return lWebManager; }
            if (!MessageDialog.Ask(DialogOwner, "Kan niet bepalen op welke server " + aHost + " draait (geen antwoord)." + Environment.NewLine + "Toch via CLOUD4 (webmanagercloud4)?"))
            {
                AddLog("Stopped: server of " + aHost + " unknown");
                return null;
            }
            return "webmanagercloud4";
        }

        /// <summary>
        /// Before posting, writes web_baseurl_core into the club database and the CORE URL into
        /// Info16. A failure in either stops before the create call. The site is then created on
        /// the selected server's webmanager, queued in the outbox, opened and rechecked.
        /// </summary>
        private async void CreateCore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AddLog("Start creating website <" + txtCore.Text + ">");
                string lWebsite = txtCore.Text.ToLower();
                string lDB, lUser, lPassword;
                if (!CheckSiteInput(lWebsite, out lDB, out lUser, out lPassword))
                {
                    return;
                }
                AddLog("Target CORE server: " + GetSelectedCoreServer() + " (" + GetCoreWebManager() + ")");

                string lUrl = "https://" + GetCoreWebManager() + ".torveno.be/api/Cloud/CreatewebsiteCore";
                if (lWebsite.Contains("TESTLOCAL"))
                {
                    lUrl = "http://localhost:52501/api/Cloud/CreatewebsiteCore";
                }
                else
                {
                    try
                    {
                        AddLog("Try connecting database <" + lDB + ">");
                        // This call also tests the credentials against the database, which is why
                        // "Database connection OK" is logged only after it succeeds.
                        ClubDatabaseResult lSet = await SetClubParameterAsync(lDB, lUser, lPassword, "web_baseurl_core", "https://" + lWebsite + ".torveno.app");
                        if (!LogResult(lSet))
                        {
                            return;
                        }
                        AddLog("Database connection OK");

                        _member.Info16 = "https://" + lWebsite.ToLower() + ".torveno.app";
                        _member.Update(EmpName);
                    }
                    catch (Exception lEx)
                    {
                        AddLog(lEx.Message);
                        return;
                    }
                }

                await PostCreateSiteAsync(lUrl, lWebsite, lUser, lPassword, lDB);
                AddLog(lWebsite + ".torveno.app finished processing");
                AddLog(LogSeparator);
                _user.OutboxFactory.Add("New CORE webplatform https://" + lWebsite + ".torveno.app on " + GetSelectedCoreServer(), txtLogging.Text, "provisioning@torveno.be", true, 0, 1, null, "", Emp?.Id);
                OpenUrl(lWebsite + ".torveno.app");
                await CheckCoreAsync();
            }
            catch (Exception lEx)
            {
                AddLog(lEx.Message);
                AddLog(LogSeparator);
            }
        }

        /// <summary>The webmanager answers before the site restarted: polls the version every 3 s, up to
        /// 15 times, until it differs from aOldVersion, then rechecks the CORE site.</summary>
        private async Task RefreshCoreAfterUpdateAsync(string aOldVersion)
        {
            // At worst this waits 15 × 3 s = 45 s, then rechecks either way. With an empty old
            // version, any non-empty answer counts as a change.
            txtCreateCore.Text = "CORE updaten...";
            SetStatus(icoCreateCore, StepState.Busy);
            string lUrl = "https://" + txtCore.Text.ToLower() + ".torveno.app/api/v1/utils/build/version";
            for (int lTry = 0; lTry < 15; lTry++)
            {
                await Task.Delay(3000);
                string lVersion = await GetVersionAsync(lUrl);
                if (lVersion.Length > 0 && lVersion != aOldVersion)
                {
                    AddLog("CORE updated to version " + lVersion);
                    break;
                }
            }
            await CheckCoreAsync();
        }

        private async void UpgradeLastCore_Click(object sender, RoutedEventArgs e)
        {
            // LAST is the newest channel and has its own icon; STABLE below uses the icon of the
            // CORE C8 update button.
            await UpdateCoreAsync("LAST", icoUpgradeLastCore);
        }

        private async void UpdateCoreStable_Click(object sender, RoutedEventArgs e)
        {
            await UpdateCoreAsync("STABLE", icoUpdateCoreC8);
        }
        /// <summary>Updates the CORE site to aChannel through the webmanager of its server.</summary>
        private async Task UpdateCoreAsync(string aChannel, PackIconLucide aIcon)
        {
            try
            {
                SetStatus(aIcon, StepState.Busy);
                string lOldVersion = "";
                try
                {
                    // The old version is read from Info16, while the update below targets the CORE
                    // field. An empty or scheme-less Info16 makes this request throw, and the old
                    // version stays empty.
                    string lVersionUrl = (S(_member.Info16) + "/api/v1/utils/build/version").Replace("//api", "/api");
                    lOldVersion = await _user.httpClient.GetStringAsync(lVersionUrl);
                }
                catch (Exception) { /* site not answering yet: nothing to compare with */ }
                string lWebsite = txtCore.Text.ToLower() + ".torveno.app";
                AddLog("UPDATING to " + aChannel + " on " + GetSelectedCoreServer());
                // Channel and host go in the query string, with the host upper-cased and stripped
                // of scheme and slashes.
                string lUrl = "http://" + GetCoreWebManager() + ".torveno.be/api/Cloud/updatewebsitecore?version=" + aChannel + "&aHost=" + lWebsite.ToUpper().Replace("HTTPS://", "").Replace("/", "");
                AddLog(lUrl);
                if (!S(_member.Info16).ToLower().StartsWith("http"))
                {   // repair a record saved without the scheme
                    _member.Info16 = "https://" + txtCore.Text.ToLower() + ".torveno.app";
                    _member.Update(EmpName);
                }
                // Parses the raw answer read above; an empty answer gives an empty version.
                string lVersion = ParseVersion(lOldVersion);
                try
                {
                    string lResponse = await _user.httpClient.GetStringAsync(lUrl);
                    AddLog(lResponse);
                    SetStatus(aIcon, StepState.Ok);
                    // Polling only starts after the webmanager accepted the request.
                    await RefreshCoreAfterUpdateAsync(lVersion);
                }
                catch (Exception lEx)
                {
                    SetStatus(aIcon, StepState.Failed);
                    AddLog(lEx.Message);
                }
            }
            catch (Exception)
            {
                SetStatus(aIcon, StepState.Error);
            }
        }

        /// <summary>
        /// Uses the selected server's webmanager directly, without the lookup the MYCP removal
        /// does. On success the CORE step goes back to "create" and both updates are disabled.
        /// </summary>
        private async void RemoveCore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetStatus(icoRemoveCore, StepState.Busy);
                string lWebsite = txtCore.Text.ToLower() + ".torveno.app";
                AddLog("REMOVING on " + GetSelectedCoreServer());
                string lUrl = "https://" + GetCoreWebManager() + ".torveno.be/api/Cloud/removewebsitecore?aHost=" + lWebsite.ToUpper().Replace("HTTPS://", "").Replace("/", "");
                AddLog(lUrl);
                try
                {
                    string lResponse = await GetWithBasicTokenAsync(lUrl);
                    AddLog(lResponse);
                    SetStatus(icoRemoveCore, StepState.Ok);
                    txtCreateCore.Text = "Aanmaken CORE " + GetSelectedCoreServer();
                    btnCreateCore.IsEnabled = true;
                    SetStatus(icoCreateCore, StepState.None);
                    btnUpdateCoreC8.IsEnabled = false;
                    btnUpgradeLastCore.IsEnabled = false;
                    btnRemoveCore.IsEnabled = true;
                    ApplyAdminMode();
                }
                catch (Exception lEx)
                {
                    SetStatus(icoRemoveCore, StepState.Failed);
                    AddLog(lEx.Message);
                }
            }
            catch (Exception)
            {
                SetStatus(icoRemoveCore, StepState.Error);
            }
        }

        private async void MycpInterfacesOff_Click(object sender, RoutedEventArgs e)
        {
            // The button is off during the call and comes back on in finally, whatever the result.
            btnMycpInterfacesOff.IsEnabled = false;
            SetStatus(icoMycpInterfacesOff, StepState.Busy);
            try
            {
                AddLog("MYCP INTERFACES OFF on " + SiteSettingsFactory.MycpHost(txtWebsite.Text));
                SiteInterfaceSwitchResult lResult = await SiteSettings.DisableMycpInterfacesAsync(txtWebsite.Text);
                // The snapshot is replaced only with a non-empty list, so a second switch-off that
                // finds nothing on keeps the earlier list.
                if (lResult.PreviouslyOn.Count > 0)
                {
                    // The switch-off list is also the list 'Interfaces on' mirrors later.
                    _mycpInterfacesSnapshot = lResult.PreviouslyOn;
                }
                SetStatus(icoMycpInterfacesOff, lResult.Success ? StepState.Ok : StepState.Failed);
            }
            catch (Exception lEx)
            {
                SetStatus(icoMycpInterfacesOff, StepState.Error);
                AddLog(lEx.Message);
            }
            finally
            {
                btnMycpInterfacesOff.IsEnabled = true;
            }
        }

        private async void CoreInterfacesOn_Click(object sender, RoutedEventArgs e)
        {
            btnCoreInterfacesOn.IsEnabled = false;
            SetStatus(icoCoreInterfacesOn, StepState.Busy);
            try
            {
                AddLog("CORE INTERFACES ON on " + SiteSettingsFactory.CoreHost(txtCore.Text) + " (" + GetSelectedCoreServer() + ")");
                // Checked only when the MYCP check found a responding site, or when admin mode
                // forced the button on. Settings that cannot be read are only logged, and the
                // switch goes ahead.
                if (btnUpgradeLastMYCP.IsEnabled)
                {
                    // MYCP site exists: two live sites must never run one interface at once.
                    SiteSettingsResult lMycp = await SiteSettings.GetMycpAsync(txtWebsite.Text);
                    if (lMycp.Success)
                    {
                        List<string> lRunning = lMycp.InterfacesOn();
                        // Only a No aborts; with nothing running on MYCP, there is no question.
                        if (lRunning.Count > 0 && !MessageDialog.Ask(DialogOwner, "MYCP draait nog: " + string.Join(", ", lRunning) + Environment.NewLine + "Die lopen dan dubbel. Toch aanzetten in CORE?"))
                        {
                            AddLog("Stopped: switch the interfaces off in MYCP first");
                            SetStatus(icoCoreInterfacesOn, StepState.None);
                            return;
                        }
                    }
                    else
                    {
                        AddLog("Could not read the MYCP settings: " + lMycp.Message);
                    }
                }
                if (_mycpInterfacesSnapshot != null)
                {
                    AddLog("Mirroring what MYCP ran: " + (_mycpInterfacesSnapshot.Count == 0 ? "(none)" : string.Join(", ", _mycpInterfacesSnapshot)));
                }
                else
                {
                    AddLog("No MYCP snapshot in this session: switching every interface on");
                }
                // The snapshot is null when nothing was captured in this session, as the log line
                // above states.
                SiteInterfaceSwitchResult lResult = await SiteSettings.EnableCoreInterfacesAsync(txtCore.Text, GetSelectedCoreServer(), _mycpInterfacesSnapshot);
                SetStatus(icoCoreInterfacesOn, lResult.Success ? StepState.Ok : StepState.Failed);
            }
            catch (Exception lEx)
            {
                SetStatus(icoCoreInterfacesOn, StepState.Error);
                AddLog(lEx.Message);
            }
            finally
            {
                btnCoreInterfacesOn.IsEnabled = true;
            }
        }

        private async void MoveInterfacesToCore_Click(object sender, RoutedEventArgs e)
        {
            btnMoveInterfacesToCore.IsEnabled = false;
            SetStatus(icoMoveInterfacesToCore, StepState.Busy);
            try
            {
                AddLog("MOVING INTERFACES " + SiteSettingsFactory.MycpHost(txtWebsite.Text) + " -> " + SiteSettingsFactory.CoreHost(txtCore.Text) + " (" + GetSelectedCoreServer() + ")");
                SiteInterfaceSwitchResult lResult = await SiteSettings.MoveMycpToCoreAsync(txtWebsite.Text, txtCore.Text, GetSelectedCoreServer());
                // A move that reports nothing previously on leaves the earlier snapshot in place.
                if (lResult.PreviouslyOn.Count > 0)
                {
                    // What MYCP ran is also what 'Interfaces on' mirrors later.
                    _mycpInterfacesSnapshot = lResult.PreviouslyOn;
                }
                SetStatus(icoMoveInterfacesToCore, lResult.Success ? StepState.Ok : StepState.Failed);
                AddLog(LogSeparator);
            }
            catch (Exception lEx)
            {
                SetStatus(icoMoveInterfacesToCore, StepState.Error);
                AddLog(lEx.Message);
            }
            finally
            {
                btnMoveInterfacesToCore.IsEnabled = true;
            }
        }
        /// <summary>Sends the versions of CLOUD8 to CLOUD7; takes minutes. Ok only when both
        /// channels succeed.</summary>
        private async void DeployVersions_Click(object sender, RoutedEventArgs e)
        {
            if (!MessageDialog.Ask(this, "Versies van CLOUD8 naar CLOUD7 sturen?", "Dit duurt enkele minuten."))
            {
                return;
            }
            btnDeployVersions.IsEnabled = false;
            SetStatus(icoDeploy, StepState.Busy);
            try
            {
                AddLog("DEPLOY VERSIONS CLOUD8 -> CLOUD7");
                List<VersionChannelResult> lResults = await SiteSettings.DeployVersionChannelsAsync("CLOUD8", "CLOUD7");
                // Ok only with exactly two results that all succeeded; any other count shows
                // Failed.
                bool lAllOk = lResults.Count == 2 && lResults.TrueForAll(r => r.Success);
                SetStatus(icoDeploy, lAllOk ? StepState.Ok : StepState.Failed);
                AddLog(LogSeparator);
            }
            catch (Exception lEx)
            {
                SetStatus(icoDeploy, StepState.Error);
                AddLog(lEx.Message);
            }
            finally
            {
                btnDeployVersions.IsEnabled = true;
            }
        }

        /// <summary>
        /// A new HttpClient for each call, carrying the x_auth_token header. Only the two removal
        /// calls use it; the other calls go through the user's shared client.
        /// </summary>
        private static async Task<string> GetWithBasicTokenAsync(string aUrl)
        {
            using (HttpClient lClient = new HttpClient())
            {
                lClient.DefaultRequestHeaders.Add("x_auth_token", "<auth-token>");
                return await lClient.GetStringAsync(aUrl);
            }
        }

        /// <summary>Version answered by aUrl, empty when it doesn't answer.</summary>
        private async Task<string> GetVersionAsync(string aUrl)
        {
            try 
            {
                // Any failure, such as DNS, timeout or an error status, gives an empty string, so
                // callers test Length instead of catching.
                return ParseVersion(await _user.httpClient.GetStringAsync(aUrl.Replace("//api", "/api")));
            }
            catch (Exception) { }
            return "";
        }
        /// <summary>Version out of the payload: the "version" field of a JSON answer, else the plain
        /// text; empty for an html answer.</summary>
        private static string ParseVersion(string aJson)
        {
            // Examples: {"Version":"3.1.0"} gives "3.1.0", since the key is matched in any case.
            // "\"v3.1.0@abc\"" loses its quotes and the v, and is cut at the @ to "3.1.0". An html
            // page gives "".
            if (string.IsNullOrWhiteSpace(aJson)) { return ""; }
            try
            {
                string lVersion = JObject.Parse(aJson).GetValue("version", StringComparison.OrdinalIgnoreCase)?.ToString();
                if (!string.IsNullOrEmpty(lVersion))
                {
                    return lVersion;
                }
            }
            catch (Exception) { /* not JSON: plain text or an html response */ }
            // JSON without a usable version field also lands here and is returned as trimmed text.
            string lVersion2 = aJson.Trim().Trim('"');
            if (lVersion2.StartsWith("<")) { return ""; }
            // A leading v is dropped only when a digit follows, so text such as "valid" stays as
            // it is.
            if (lVersion2.Length > 1 && (lVersion2[0] == 'v' || lVersion2[0] == 'V') && char.IsDigit(lVersion2[1]))
            {
                lVersion2 = lVersion2.Substring(1);
            }
            int lAt = lVersion2.IndexOf('@');
            if (lAt >= 0) { lVersion2 = lVersion2.Substring(0, lAt); }
            return lVersion2.Trim();
        }

        /// <summary>
        /// True as soon as a response stream opens; the body is not read. WebRequest throws on
        /// error statuses, so those count as false.
        /// </summary>
        private static bool CheckServer(string aUrl)
        {
            try
            {
                using (WebResponse lResponse = WebRequest.Create(aUrl).GetResponse())
                using (Stream lStream = lResponse.GetResponseStream())
                using (StreamReader lReader = new StreamReader(lStream, Encoding.UTF8))
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void OpenUrl(string aHost)
        {
            try
            {
                // Shell execution hands the https URL to the default browser. A failure goes only
                // to the debug log, not to the window log.
                string lUrl = "https://" + aHost;
                ProcessStartInfo lInfo = new ProcessStartInfo(lUrl) { UseShellExecute = true };
                using (Process.Start(lInfo)) { }
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("azure: url " + aHost + ": " + lEx.Message, "Members");
            }
        }

        public void AddLog(string aText)
        {
            try
            {
                // Safe to call from any thread. Off the UI thread, the line is queued with
                // BeginInvoke and not waited for; any exception is dropped so logging cannot break
                // a step.
                if (!Dispatcher.CheckAccess())
                {
                    Dispatcher.BeginInvoke((Action<string>)AddLogInternal, aText);
                }
                else
                {
                    AddLogInternal(aText);
                }
            }
            catch
            {
            }
        }

        private void AddLogInternal(string aText)
        {
            try
            {
                // All lines from one call share a single timestamp prefix.
                string lPrefix = _user.Now.ToString("HH:mm:ss:fff") + " ";
                StringBuilder lBuilder = new StringBuilder();
                // Splitting on '\r' and trimming also drops the '\n' of each "\r\n", e.g. "a\r\nb"
                // becomes two prefixed lines, "a" and "b".
                foreach (string lLine in (aText ?? string.Empty).Split('\r'))
                {
                    lBuilder.Append(lPrefix).Append(lLine.Trim()).Append("\r\n");
                }
                txtLogging.AppendText(lBuilder.ToString());
                txtLogging.ScrollToEnd();
            }
            catch
            {
            }
        }

        /// <summary>
        /// A null icon is ignored. None only hides the icon and leaves its Kind and colour
        /// unchanged; every other state sets both and shows it.
        /// </summary>
        private static void SetStatus(PackIconLucide aIcon, StepState aState)
        {
            if (aIcon == null)
            {
                return;
            }
            switch (aState)
            {
                case StepState.Busy:
                    aIcon.Kind = PackIconLucideKind.LoaderCircle;
                    aIcon.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(107, 114, 128));
                    break;
                case StepState.Ok:
                    aIcon.Kind = PackIconLucideKind.CircleCheck;
                    aIcon.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(46, 125, 50));
                    break;
                case StepState.Failed:
                    aIcon.Kind = PackIconLucideKind.X;
                    aIcon.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(198, 40, 40));
                    break;
                case StepState.Error:
                    aIcon.Kind = PackIconLucideKind.TriangleAlert;
                    aIcon.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(230, 81, 0));
                    break;
                case StepState.Web:
                    aIcon.Kind = PackIconLucideKind.Globe;
                    aIcon.Foreground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(30, 100, 220));
                    break;
            }
            aIcon.Visibility = aState == StepState.None ? Visibility.Collapsed : Visibility.Visible;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Asks only while the database create runs, with No as the default. Cancelling keeps
            // the window open; closing does not stop Start_Click, which continues using
            // DialogOwner for its questions.
            if (_dbBusy && !MessageDialog.AskDefaultNo(this, "De database wordt nog aangemaakt.", "Sluiten stopt dat niet: het aanmaken loopt verder en het klantrecord wordt nog bijgewerkt. Toch sluiten?"))
            {
                e.Cancel = true;
            }
        }
        #endregion
    }
}
