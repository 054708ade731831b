/*
 * Runs due database jobs on a one-minute polling timer. Start processes jobs once immediately,
 * then starts the timer. Each tick stops the timer, processes and restarts it, so passes never
 * overlap and the next minute counts from the end of a pass. ProcessJobs first refreshes the job
 * list when any of the first fifty jobs is due, then walks the list again and runs each due job,
 * reporting failures per job.
 */
using System;
using System.Runtime.CompilerServices;
using System.Timers;

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    public class JobInterface : BaseInterface
    {
        /// <summary>
        /// Timer intervals are in milliseconds: 60000 is one minute between the end of one pass and
        /// the start of the next.
        /// </summary>
        int mTimerSeconds = 60000;
        int mRefreshSeconds = 3600000;
        System.Timers.Timer _mGlobalTimer;
        System.Timers.Timer _mRefreshTimer;

        /// <summary>
        /// The synchronized accessors lock on the instance. The setter moves the Elapsed handler
        /// from the old timer to the new one, so a replaced timer no longer calls
        /// mGlobalTimer_Elapsed.
        /// </summary>
        private System.Timers.Timer mGlobalTimer
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _mGlobalTimer;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (_mGlobalTimer != null)
                {
                    _mGlobalTimer.Elapsed -= new System.Timers.ElapsedEventHandler(mGlobalTimer_Elapsed);
                }

                _mGlobalTimer = value;

                if (_mGlobalTimer != null)
                {
                    _mGlobalTimer.Elapsed += new System.Timers.ElapsedEventHandler(mGlobalTimer_Elapsed);
                }
            }
        }

        public JobInterface(ConnectedUser aConnectedUser)
        {
            mGlobalTimer = new System.Timers.Timer();
            ConnectedUser = aConnectedUser;
            InterfaceName = "Database Job Interface";

            AddServiceLog("Initialised");
        }

        public void Start()
        {
            mGlobalTimer.Interval = mTimerSeconds;
            // The first pass runs synchronously on the caller's thread before the timer starts.
            ProcessJobs();
            mGlobalTimer.Start();
        }

        void mGlobalTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            mGlobalTimer.Stop();
            mGlobalTimer.Interval = mTimerSeconds;
            ProcessJobs();
            mGlobalTimer.Start();
        }

        private void RefreshJobs()
        {
            try
            {
                ConnectedUser.Jobs.Refresh();
            }
            catch (Exception e)
            {
                InsertLoggingError(e, "JobInterface", "");
            }
        }

        static string GetJobCall(Job aJob)
        {
            string lCall = "EXEC " + aJob.JobContent;
            if (aJob.HasMessageId)
            {
                lCall += $" @message_id = {aJob.MessageId}";
            }
            return $"Job id: {aJob.Id}{System.Environment.NewLine}Job call: {lCall}";
        }

        private void ProcessJobs()
        {
            try
            {
                int lCount = 0;
                foreach (Job lItem in ConnectedUser.Jobs)
                {
                    lCount++;
                    // Guard: the 51st item raises a club error and stops the loop, so at most 50
                    // jobs are examined per loop.
                    if (lCount > 50)
                    {
                        ConnectedUser.SendClubError("JobInterface: Too many jobs, stopping loop", System.Environment.MachineName);
                        break;
                    }

                    if (lItem.ShouldRunNow)
                    {
                        // One refresh covers the whole list, hence the break; the second loop then
                        // reads the refreshed jobs. A failing refresh is only logged.
                        RefreshJobs();
                        break;
                    }
                }

                lCount = 0;
                foreach (Job lItem in ConnectedUser.Jobs)
                {
                    lCount++;
                    if (lCount > 50)
                    {
                        ConnectedUser.SendClubError("JobInterface: Too many jobs, stopping loop", System.Environment.MachineName);
                        break;
                    }

                    if (lItem.ShouldRunNow)
                    {
                        try
                        {
                            lItem.RunJob(System.Environment.MachineName);
                        }
                        catch (Exception e)
                        {
                            // A failing job is logged against itself and reported to the club, and
                            // the loop continues with the next job.
                            lItem.AddLog(e.Message, System.Environment.MachineName);
                            ConnectedUser.SendClubError("CustomDatabaseJob " + lItem.Description + " Error " + System.Environment.NewLine + e.Message + System.Environment.NewLine + System.Environment.NewLine + GetJobCall(lItem), System.Environment.MachineName);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors whose message contains "connection" or "aborted", in any letter case, are
                // dropped silently; all others are logged and reported.
                if (!e.Message.ToLower().Contains("connection") && !e.Message.ToLower().Contains("aborted"))
                {
                    AddServiceLogError("ProcessJobs: " + e.Message);
                    ConnectedUser.SendClubError("ProcessJobs Error " + System.Environment.NewLine + e.Message, System.Environment.MachineName);
                }
            }
        }
    }
}
