/*
 * Forwards one club's member check-ins to eGym on a timer. Each tick between 07:00 and 22:59 reads
 * the club's last-run parameter and loads the club's visits from then until now. It exports any
 * member not yet linked to eGym, registers each check-in and then advances the stored last-run
 * timestamp. The timer is stopped during a pass, so passes never overlap.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using System.Runtime.CompilerServices;
using System.Timers;

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    public class eGymInterface : BaseInterface
    {
        /// <summary>
        /// The club whose visits and parameters this instance handles; its Id also staggers the
        /// timer interval.
        /// </summary>
        private Club mClub;

        System.Timers.Timer _mGlobalTimer;
        /// <summary>
        /// The synchronized setter moves the Elapsed handler to the new timer, so a replaced timer
        /// stops calling mGlobalTimer_Elapsed.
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

        public eGymInterface(Club aClub, ConnectedUser aConnectedUser)
        {
            mGlobalTimer = new System.Timers.Timer();
            ConnectedUser = aConnectedUser;
            mClub = aClub;
            InterfaceName = "eGym Interface";

            AddServiceLog("Initialised eGym Interface for Club [" + mClub.Description + "]");
        }

        public void Start()
        {
            // The interval is in milliseconds: two minutes plus ten seconds per club id, so club 3
            // waits 150000 ms and instances for different clubs fire at different moments.
            mGlobalTimer.Interval = 120000 + (10000 * mClub.Id);
            mGlobalTimer.Start();
        }

        void mGlobalTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            mGlobalTimer.Stop();
            // The hour must be 7 through 22; ticks outside that window only restart the timer.
            if (System.DateTime.Now.Hour < 23 && System.DateTime.Now.Hour > 6)
            {
                InterfaceMemberseGym();
            }
            mGlobalTimer.Start();
        }

        void InterfaceMemberseGym()
        {
            try
            {
                TransferVisitseGym();
            }
            catch (Exception ex)
            {
                AddServiceLogError(ex.Message);
            }
        }

        /// <summary>
        /// Returns false only when the club has no eGym API key or an exception occurs; a failed
        /// export or check-in is logged but still returns true.
        /// </summary>
        private bool UpdateVisiteGym(Member aMember, DateTime aVisitDate)
        {
            try
            {
                if (aMember.GetParameterValue("interface_egym_api_key", -1).Length == 0)
                {
                    return false;
                }

                // A member with no eGym id is exported first. The check below re-reads
                // InterfacedMemberId, so an export that sets it lets the check-in run in the same
                // pass.
                if (aMember.InterfacedMemberId.Length == 0)
                {
                    ReturnModel lResult = aMember.Send2EgymV2(InterfaceName);

                    if (lResult.ReturnCode == ReturnCodes.Success)
                    {
                        AddServiceLog("New Member Exported: " + aMember.FullName);
                    }
                    else
                    {
                        AddServiceLogError(lResult.Message);
                    }
                }

                // Check-in runs only for a non-empty id that IsNum rejects.
                if (aMember.InterfacedMemberId.Length > 0 && !IsNum(aMember.InterfacedMemberId))
                {
                    if (!aMember.CheckinEgym(aVisitDate))
                    {
                        AddServiceLogError("CheckinEgym - MemberId [" + aMember.MemberId.ToString() + "]");
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                AddServiceLogError(e.Message);
                return false;
            }
        }

        private void UpdateVisiteGym(int aMemberId, DateTime aVisitDate)
        {
            try
            {
                using (Member lMember = new Member(ConnectedUser, aMemberId))
                {
                    // Members without a valid e-mail are skipped with no log entry; the using
                    // block disposes the Member.
                    if (lMember.HasValidEmail)
                    {
                        if (UpdateVisiteGym(lMember, aVisitDate))
                        {
                            AddServiceLog("Visit <" + aVisitDate.ToString("dd/MM/yyyy HH:mm:ss") + "> registered for id " + aMemberId.ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AddServiceLogError("Error: " + e.Message + " - MemberId [" + aMemberId.ToString() + "]");
            }
        }

        private void TransferVisitseGym()
        {
            try
            {
                using (DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter lTATaParm = new DataLayer.DLGeneralTableAdapters.STPARAMETERTableAdapter(ConnectedUser.ConnectionString))
                {
                    object lLastrun = lTATaParm.GetParameterByName("interface_egym_last_run", mClub.Id);
                    string lTimestamp = string.Empty;
                    if (lLastrun != null)
                    {
                        lTimestamp = lLastrun.ToString();
                    }
                    // On a first run the parameter is created with the current time, but
                    // lTimestamp stays empty here, so the parse below fails and this pass starts
                    // from today's midnight.
                    if (lTimestamp.Length == 0)
                    {
                        mClub.Parameters.Insert("interface_egym_last_run", System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), mClub.Id, "eGym Interface: last run timestamp", "eGym Interface", false);
                    }

                    DateTime lLastRunTimestamp = DateTime.Today;
                    DateTime lStopTimestamp = System.DateTime.Now;
                    // The stored text must match "dd/MM/yyyy HH:mm:ss" in invariant culture; any
                    // other text also falls back to today's midnight.
                    if (!DateTime.TryParseExact(lTimestamp, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out lLastRunTimestamp))
                    {
                        lLastRunTimestamp = System.DateTime.Today;
                    }

                    DLMember.STMEMBERLOGDataTable lSTMEMBERLOG = new DLMember.STMEMBERLOGDataTable();
                    DLMemberCheckinSearch lDLMemberCheckinSearch = new DLMemberCheckinSearch(ConnectedUser.ConnectionString);
                    String lFilter;
                    // When the start lies on today, the extra visit_day condition limits rows to
                    // that day; a start on an earlier day uses only the visit_date range. @start
                    // and @stop are bound by AddDateParameters below.
                    if (lLastRunTimestamp.Date == System.DateTime.Today)
                    {
                        lFilter = String.Format("where visit_day = convert(date, @start) and visit_date >= @start and visit_date <= @stop and owner_id = {0}", mClub.Id);
                    }
                    else
                    {
                        lFilter = String.Format("where visit_date >= @start and visit_date <= @stop and owner_id = {0}", mClub.Id);
                    }
                    string lParmFilter = ConnectedUser.Parameters.GetParameterValue("interface_egym_filter", mClub.Id, true);
                    if (lParmFilter.Length > 0)
                    {
                        // The club's interface_egym_filter value is appended unchanged, joined
                        // with "and".
                        lFilter = lFilter + " and " + lParmFilter;
                    }

                    lDLMemberCheckinSearch.AddDateParameters(lLastRunTimestamp, lStopTimestamp);
                    lDLMemberCheckinSearch.FillByParms(lFilter, lSTMEMBERLOG, 250000);

                    foreach (DLMember.STMEMBERLOGRow lRow in lSTMEMBERLOG)
                    {
                        UpdateVisiteGym(lRow.member_id, lRow.visit_date);
                    }

                    // The timestamp advances when visits were found or when the start was on an
                    // earlier day; an empty pass that started today keeps the old start. A last
                    // run yesterday at 22:00 with no visits still moves to now, so the next pass
                    // takes the same-day filter.
                    if (lSTMEMBERLOG.Count > 0 || lLastRunTimestamp.Date != System.DateTime.Today)
                    {
                        lTATaParm.UpdateParameter(lStopTimestamp.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture),
                            ConnectedUser.ComputerName + "/" + "eGym Interface",
                            "interface_egym_last_run", mClub.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors raised before the update end the pass without touching the last-run
                // parameter, so the next tick retries from the same start.
                ConnectedUser.InsertLoggingError(ex, true);
            }
        }
    }
}
