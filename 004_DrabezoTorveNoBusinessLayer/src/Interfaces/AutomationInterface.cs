/*
 * Runs a recurring automation pass on a System.Timers.Timer. Each tick first checks that no pass
 * is already running and that this host is allowed to run the engine. It then runs, in order, the
 * daily scan, one automation runner pass, the reactivation agent (only when its module is enabled)
 * and the Fill Boost engine, and logs summary counts. Start must be called after construction to
 * set the interval and start the timer. StopInterface stops the timer and detaches the handler.
 */
using Drabezo.TorveNo.BusinessLayer.Automation;
using System;
using System.Linq;
using System.Timers;

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    /// <summary>
    /// Periodically evaluates and executes active automations
    /// </summary>
    public class AutomationInterface : BaseInterface
    {
        #region Declarations
        private readonly System.Timers.Timer mTimer;
        /// <summary>
        /// Set at the start of a pass and cleared in the finally block, so a tick that arrives
        /// while a pass is still executing returns at once instead of starting an overlapping pass.
        /// </summary>
        private bool mRunning = false;
        /// <summary>
        /// The default period of 60,000 ms; Start lowers it to 15,000 ms when a debugger is
        /// attached.
        /// </summary>
        private double mTimerMilliseconds = (double)1000 * 60; // Every 60 seconds
        /// <summary>
        /// Time of the last "idle" log entry. MinValue makes the first idle tick log immediately;
        /// after that it logs at most once per hour.
        /// </summary>
        private DateTime mLastHostNotice = DateTime.MinValue;
        #endregion
        #region Constructors
        public AutomationInterface(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            InterfaceName = "Automation Interface";

            // Run engine
            mTimer = new System.Timers.Timer();
            mTimer.Elapsed += Timer_Elapsed;
        }
        #endregion

        #region Methodes
        /// <summary>
        /// With aRunNow the first tick fires after 500 ms, and Timer_Elapsed then resets the
        /// interval to mTimerMilliseconds. The debugger check runs first, so the shortened period
        /// also applies when aRunNow is false.
        /// </summary>
        public void Start(bool aRunNow = false)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                mTimerMilliseconds = 15000;
            }

            mTimer.Interval = aRunNow ? 500 : mTimerMilliseconds;
            mTimer.Start();
        }
        #endregion
        #region Events
        private void Timer_Elapsed(object? sender, ElapsedEventArgs e)
        {
            if (mRunning) { return; }
            mRunning = true;
            // Restores the normal period after a quick first tick scheduled by Start(true).
            mTimer.Interval = mTimerMilliseconds;

            try
            {
                // Only one host may process automations and send them: the others stay idle
                if (!AutomationFactory.IsEngineAllowedOnThisHost(ConnectedUser))
                {
                    // For example, a tick 59 minutes after the last notice logs nothing, while a
                    // tick 60 or more minutes after it logs again.
                    if ((DateTime.UtcNow - mLastHostNotice).TotalHours >= 1)
                    {
                        mLastHostNotice = DateTime.UtcNow;
                        InsertLoggingInformation("Automation engine idle on " + Environment.MachineName + ": not listed in parameter automation_engine_hosts", nameof(AutomationInterface));
                    }
                    // Returning inside the try still runs the finally block, so mRunning is
                    // cleared for the next tick.
                    return;
                }

                new AutomationDailyScan(ConnectedUser).RunIfDue();

                AutomationRunner lRunner = new AutomationRunner(ConnectedUser);
                // Item1 and Item2 are the counts reported as events and runs in the summary log
                // below.
                var lResult = lRunner.RunOnce();

                // The reactivation agent only runs when its module is active (its own safety switch)
                int lAgentReplies = 0;
                if (AutomationFactory.IsModuleEnabled(ConnectedUser))
                {
                    ReactivationAgent lAgent = new ReactivationAgent(ConnectedUser);
                    lAgentReplies = lAgent.FlushPendingReplies();
                    int lSwept = lAgent.SweepAllOwners();
                    if (lSwept > 0) { InsertLoggingInformation("Reactivation agent: closed " + lSwept + " conversation(s) without activity", nameof(AutomationInterface)); }
                }

                // The Fill Boost fills open activity slots from the waiting list. Its errors are
                // logged without stopping the rest of the pass.
                int lFillBoostSent = 0;
                // The inner try keeps a Fill Boost failure from skipping the summary log that
                // follows.
                try
                {
                    lFillBoostSent = new FillBoostEngine(ConnectedUser).RunIfDue();
                }
                catch (Exception lFillBoostEx)
                {
                    InsertLoggingError(lFillBoostEx);
                }
                if (lFillBoostSent > 0) { InsertLoggingInformation("Fill Boost: " + lFillBoostSent + " invite(s) sent", nameof(AutomationInterface)); }

                // Logs only when events, runs or agent replies occurred, so idle passes leave no
                // entry; Fill Boost invites are logged separately above.
                if (lResult.Item1 > 0 || lResult.Item2 > 0 || lAgentReplies > 0) { InsertLoggingInformation("Automation pass: " + lResult.Item1 + " event(s), " + lResult.Item2 + " run(s), " + lAgentReplies + " agent repl(y/ies)", nameof(AutomationInterface)); }

            }
            catch (Exception ex)
            {
                InsertLoggingError(ex);
            }
            finally
            {
                // Clearing the flag here lets the next tick run even after an exception.
                mRunning = false;
            }
        }
        #endregion
        /// <summary>
        /// Any error while stopping is logged rather than thrown to the caller.
        /// </summary>
        public void StopInterface()
        {
            try
            {
                mTimer.Stop();
                mTimer.Elapsed -= Timer_Elapsed;
            }
            catch (Exception ex)
            {
                InsertLoggingError(ex);
            }
        }
    }
}
