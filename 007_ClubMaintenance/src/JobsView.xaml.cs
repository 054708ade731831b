/*
 * Shows the state of the nightly database chain and a grid of scheduled database jobs with each
 * job's run history. It also lets a user in admin mode run single nightly steps, run a job at
 * once, switch a job on or off, or add and edit jobs. Two fields gate nearly every action:
 * _adminMode, set from outside through SetAdminMode, and _running, which is true while a step or
 * job runs on a background task. Activate and Refresh both reload the nightly panel and the job
 * grid. Selecting a row loads that job's history and updates which buttons are enabled.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance
{
    /// <summary>
    /// The night's database work and the background jobs.
    /// </summary>
    public partial class JobsView : UserControl, IMaintenanceScreen
    {
        private readonly ConnectedUser _user;
        private readonly MainWindow _main;
        private bool _adminMode;
        /// <summary>
        /// True from the moment a step or job is confirmed until its background task ends; the
        /// handlers check it so only one run happens at a time.
        /// </summary>
        private bool _running;

        public JobsView(ConnectedUser aUser, MainWindow aMain)
        {
            InitializeComponent();
            GridHelper.BindCount(grid, lblCount);
            _user = aUser;
            _main = aMain;
        }

        public void Activate()
        {
            LoadNightly();
            LoadJobs();
        }

        public void SetAdminMode(bool aOn)
        {
            _adminMode = aOn;
            // The run panel stays disabled during a run even when admin mode is switched on;
            // RunStep re-enables it afterwards.
            pnlRun.IsEnabled = aOn && !_running;
            UpdateJobButtons();
        }

        private string RunBy
        {
            // The name passed to the business layer as the one who ran a job; it falls back to "?"
            // when there is no current employee.
            get { return "Club Maintenance (" + (_user.CurrentEmployee?.FullName ?? "?") + ")"; }
        }

        private void LoadNightly()
        {
            // On any failure the info line shows the exception message; if the failure comes
            // before the list is assigned, the list keeps its previous row.
            try
            {
                var lHealth = new DatabaseHealth(_user);
                var lRow = HealthText.Row(lHealth.NightlyChainCheck());
                lRow.Title = T.Get("lblStatus");
                lstNightly.ItemsSource = new[] { lRow };

                string lHour = lHealth.NightlyHour;
                // Index maintenance counts as on only when the parameter is exactly "1"; the
                // last-run value then shows, or "-" when it is null.
                string lIndexState = _user.Parameters.GetParameterValue("index_maintenance", 0, false) == "1"
                    ? T.Get("msgIndexOn", _user.Parameters.GetParameterValue("index_maintenance_last_run", 0, false) ?? "-")
                    : T.Get("msgIndexOff");
                lblNightlyInfo.Text = T.Get("msgNightlyHour", string.IsNullOrEmpty(lHour) ? "-" : lHour) + "   ·   " + lIndexState;
            }
            catch (Exception lEx)
            {
                lblNightlyInfo.Text = lEx.Message;
            }
        }

        private void RunNightly_Click(object sender, RoutedEventArgs e)
        {
            RunStep(T.Get("btnRunNightly"), T.Get("msgRunNightlyAsk"),
                lClub => lClub.DailyDatabaseJob(RunBy, false));
        }

        private void RunTrends_Click(object sender, RoutedEventArgs e)
        {
            // Trends and retention run on the club collection and ignore the club handed in, and
            // they ask no extra question.
            RunStep(T.Get("btnRunTrends"), null, lClub => _user.Clubs.InsertTrends(true));
        }

        private void RunRetention_Click(object sender, RoutedEventArgs e)
        {
            RunStep(T.Get("btnRunRetention"), null, lClub => _user.Clubs.UpdateRetentionStatus(true));
        }

        private void RunClean_Click(object sender, RoutedEventArgs e)
        {
            RunStep(T.Get("btnRunClean"), T.Get("msgRunCleanAsk"), lClub => lClub.CleanDatabaseJob());
        }

        /// <summary>
        /// Asks for confirmation with No as the default and needs a first active club, returning
        /// silently without one. It then runs the step and an error count on a background task,
        /// writes one audit entry and colours the status line: red for an exception, warning when
        /// errors were logged, good otherwise.
        /// </summary>
        private async void RunStep(string aName, string aExtraQuestion, Action<Club> aStep)
        {
            if (!_adminMode || _running) return;
            string lQuestion = T.Get("msgRunJobAsk", aName, _user.DatabaseName);
            if (!MessageDialog.AskDefaultNo(Window.GetWindow(this), lQuestion, aExtraQuestion)) return;

            Club lClub = _user.Clubs.GetFirstActiveClub;
            if (lClub == null) return;

            _running = true;
            pnlRun.IsEnabled = false;
            lblRunState.Visibility = Visibility.Visible;
            lblRunState.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
            lblRunState.Text = T.Get("msgJobRunning", aName, "");

            // The start time comes from the user's clock, and the error count covers entries
            // logged since then.
            DateTime lStart = _user.Now;
            var lWatch = Stopwatch.StartNew();
            string lError = null;
            int lErrors = 0;
            try
            {
                await Task.Run(() =>
                {
                    aStep(lClub);
                    // The count runs inside the same task, so when the step throws it is skipped
                    // and lErrors stays 0.
                    lErrors = new DatabaseHealth(_user).CountErrorsSince(lStart);
                });
            }
            catch (Exception lEx)
            {
                lError = lEx.Message;
            }
            finally
            {
                lWatch.Stop();
                _running = false;
                // Admin mode may have been switched off during the run, so the panel follows its
                // current value rather than simply being enabled.
                pnlRun.IsEnabled = _adminMode;
            }

            // One decimal in the current culture, e.g. 12.345 s becomes "12.3", or "12,3" where
            // the comma is the decimal separator.
            string lSeconds = Math.Round(lWatch.Elapsed.TotalSeconds, 1).ToString();
            Audit.Log(_user, "auditJobStarted", string.Empty,
                lError != null ? T.Get("msgJobFailed", aName, lError)
                    : T.Get("msgJobDoneErrors", aName, lSeconds, lErrors.ToString()), lClub.Id);

            if (lError != null)
            {
                lblRunState.SetResourceReference(TextBlock.ForegroundProperty, "Bad");
                lblRunState.Text = T.Get("msgJobFailed", aName, lError);
            }
            else if (lErrors > 0)
            {
                lblRunState.SetResourceReference(TextBlock.ForegroundProperty, "WarnText");
                lblRunState.Text = T.Get("msgJobDoneErrors", aName, lSeconds, lErrors.ToString());
            }
            else
            {
                lblRunState.SetResourceReference(TextBlock.ForegroundProperty, "GoodText");
                lblRunState.Text = T.Get("msgJobDone", aName, lSeconds, "");
            }
            // The nightly panel is reloaded after every run, so the chain check reflects what the
            // step did.
            LoadNightly();
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            LoadNightly();
            LoadJobs();
        }

        private async void LoadJobs(int aSelectId = 0)
        {
            try
            {
                List<JobRow> lRows = null;
                // Loading and row building run off the UI thread because ToRow calls ObjectExists
                // once for each job; rows are sorted by description.
                await Task.Run(() => lRows = new Jobs(_user).OrderBy(j => j.Description).Select(ToRow).ToList());
                grid.ItemsSource = lRows;
                lblCount.Text = T.Get("msgRecordsFound", lRows.Count);
                // Reselects a job after a reload; 0 means no selection, and an id not found leaves
                // nothing selected.
                if (aSelectId > 0) grid.SelectedItem = lRows.FirstOrDefault(r => r.Id == aSelectId);
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(Window.GetWindow(this), T.Get("lblError"), ex.Message);
            }
        }

        private JobRow ToRow(Job j)
        {
            // A job counts as missing only when its content is not blank and no database object of
            // that trimmed name exists.
            bool lMissing = !string.IsNullOrWhiteSpace(j.JobContent) && !_user.ObjectExists(j.JobContent.Trim());
            string lState;
            // State priority is missing, then executing (with its start time), then failed, then
            // ok once it has run, otherwise "-".
            if (lMissing) lState = T.Get("lblJobProcMissing");
            else if (j.Executing.HasValue) lState = T.Get("lblJobExecuting", j.Executing.Value.ToString("HH:mm"));
            else if (j.LastRunFailed) lState = T.Get("lblJobFailed");
            else if (j.LastRunTimestamp.HasValue) lState = T.Get("lblJobOk");
            else lState = "-";

            // The Failed and Missing flags are set only for active jobs.
            return new JobRow
            {
                Job = j,
                Schedule = Schedule(j),
                State = lState,
                Failed = j.Active && j.LastRunFailed,
                Missing = j.Active && lMissing
            };
        }

        /// <summary>
        /// An interval or a fixed time of day, followed by the weekdays unless the job
        /// runs on none or all of them.
        /// </summary>
        private static string Schedule(Job j)
        {
            // A positive interval wins and its minutes are truncated, so 90.5 minutes shows as 90;
            // otherwise the run time shows as hours and minutes, or "-".
            string lWhen = j.Interval.HasValue && j.Interval.Value.TotalMinutes > 0
                ? T.Get("lblEveryMinutes", ((int)j.Interval.Value.TotalMinutes).ToString())
                : (j.RunTimestamp.HasValue ? j.RunTimestamp.Value.ToString(@"hh\:mm") : "-");

            var lDays = new List<string>();
            // AbbreviatedDayNames starts with Sunday at index 0, so Monday is index 1 and Sunday
            // is added last to list the week from Monday.
            string[] lNames = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.AbbreviatedDayNames;
            if (j.Monday) lDays.Add(lNames[1]);
            if (j.Tuesday) lDays.Add(lNames[2]);
            if (j.Wednesday) lDays.Add(lNames[3]);
            if (j.Thursday) lDays.Add(lNames[4]);
            if (j.Friday) lDays.Add(lNames[5]);
            if (j.Saturday) lDays.Add(lNames[6]);
            if (j.Sunday) lDays.Add(lNames[0]);

            // With Monday and Wednesday set the result is the time followed by those two day
            // names; with no days or all seven only the time is returned.
            return lDays.Count == 0 || lDays.Count == 7 ? lWhen : lWhen + " " + string.Join(" ", lDays);
        }

        private JobRow Selected { get { return grid.SelectedItem as JobRow; } }

        private void UpdateJobButtons()
        {
            // Run, toggle and edit need a selected row, and all job buttons need admin mode and no
            // run in progress.
            btnRunJob.IsEnabled = btnToggleJob.IsEnabled = btnEditJob.IsEnabled = _adminMode && Selected != null && !_running;
            btnAddJob.IsEnabled = _adminMode && !_running;
        }

        private void AddJob_Click(object sender, RoutedEventArgs e) { OpenJob(0); }

        private void EditJob_Click(object sender, RoutedEventArgs e)
        {
            if (Selected != null) OpenJob(Selected.Id);
        }

        private void Grid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!_adminMode || _running) return;
            // Walks up the visual tree from the clicked element to its DataGridRow, so
            // double-clicks on headers or empty space open nothing.
            var lSource = e.OriginalSource as DependencyObject;
            while (lSource != null)
            {
                if (lSource is DataGridRow)
                {
                    var lRow = ((DataGridRow)lSource).Item as JobRow;
                    if (lRow != null) { e.Handled = true; OpenJob(lRow.Id); return; }
                }
                lSource = System.Windows.Media.VisualTreeHelper.GetParent(lSource);
            }
        }

        private void OpenJob(int aJobId)
        {
            if (!_adminMode || _running) return;
            JobEditWindow lWin;
            // Building the window can throw while it loads the job, and that failure is shown as a
            // warning.
            try
            {
                lWin = new JobEditWindow(_user, aJobId) { Owner = Window.GetWindow(this) };
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(Window.GetWindow(this), T.Get("lblError"), ex.Message);
                return;
            }
            // The grid reloads, with the saved job selected, and the notice appears only when the
            // dialog returns true.
            if (lWin.ShowDialog() != true) return;
            LoadJobs(lWin.SavedId);
            _main.ShowNotice(T.Get("msgJobSaved"));
        }

        private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateJobButtons();
            // History is cleared first so that no selection or a failed load leaves it empty; the
            // rows are then sorted newest first by logged_on.
            gridHistory.ItemsSource = null;
            if (Selected == null) return;
            try
            {
                var lView = Selected.Job.GetHistory.DefaultView;
                lView.Sort = "logged_on DESC";
                gridHistory.ItemsSource = lView;
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(Window.GetWindow(this), T.Get("lblError"), ex.Message);
            }
        }

        private async void RunJob_Click(object sender, RoutedEventArgs e)
        {
            // The row is captured before any await, so a selection change during the run cannot
            // change which job runs, is audited or is reselected.
            JobRow lRow = Selected;
            if (!_adminMode || lRow == null || _running) return;
            string lQuestion = T.Get("msgRunJobAsk", lRow.Name, _user.DatabaseName);
            // The confirmation shows the job's procedure as its extra line.
            if (!MessageDialog.AskDefaultNo(Window.GetWindow(this), lQuestion, lRow.Procedure)) return;

            _running = true;
            UpdateJobButtons();
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                await Task.Run(() => lRow.Job.RunJob(RunBy));
                // The audit entry and notice happen only when the job did not throw.
                Audit.Log(_user, "auditDatabaseJobRun", string.Empty, lRow.Name + " (" + lRow.Procedure + ")");
                _main.ShowNotice(T.Get("msgJobRan", lRow.Name));
            }
            catch (Exception ex)
            {
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(Window.GetWindow(this), T.Get("msgJobFailed", lRow.Name, ""), ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
                _running = false;
            }
            // After a success or a failure the grid reloads with the same job reselected.
            LoadJobs(lRow.Id);
        }

        private void ToggleJob_Click(object sender, RoutedEventArgs e)
        {
            JobRow lRow = Selected;
            if (!_adminMode || lRow == null) return;
            try
            {
                // Flips the in-memory flag before saving, and the audit entry records old and new
                // state as on or off text.
                bool lOld = lRow.Job.Active;
                lRow.Job.Active = !lOld;
                lRow.Job.Update(_user.CurrentEmployee?.FullName ?? "Club Maintenance");
                Audit.Log(_user, "auditDatabaseJobActive", lRow.Name + ": " + Audit.OnOff(lOld), lRow.Name + ": " + Audit.OnOff(!lOld));
            }
            catch (Exception ex)
            {
                // On failure the flag is flipped back so the object matches what was last saved.
                lRow.Job.Active = !lRow.Job.Active;
                MessageDialog.Warn(Window.GetWindow(this), T.Get("lblError"), ex.Message);
            }
            LoadJobs(lRow.Id);
        }
    }
}
