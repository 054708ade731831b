/*
 * Periodically finds one club's member visits logged since the last stored run time and pushes
 * each visiting member to MilonCare. Start sets a timer interval staggered by club id. Each
 * elapsed tick stops the timer, runs the transfer only during daytime hours, then restarts it. The
 * transfer reads a per-club last-run parameter and queries the visit log from that moment to now.
 * It calls Send2Milon once per visit for members with a valid email who are not unlinked, then
 * stores the new run time. Errors are logged at each level rather than thrown to the timer.
 */
using System;
using System.Globalization;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;


using Drabezo.TorveNo.BusinessLayer;

using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

using System.Timers;
using System.Runtime.CompilerServices;

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    public class MilonInterface : BaseInterface
    {
        public MilonInterface(Club aClub, ConnectedUser aConnectedUser)
        {
            // Assigning through the property hooks the Elapsed handler; nothing fires until Start
            // sets the interval and starts the timer.
            mGlobalTimer = new System.Timers.Timer();
            this.ConnectedUser = aConnectedUser;

            mClub = aClub;
            InterfaceName = "Milon Interface";

            AddServiceLog("Initialised Milon Interface for Club [" + mClub.Description + "]");
        }

        private Club mClub;

        private System.Timers.Timer _mGlobalTimer;

        public void Start()
        {
            // For example, club 3 gets 120000 + 30000 = 150000 ms, so clubs with different ids do
            // not all tick together.
            mGlobalTimer.Interval = 120000 + (10000 * mClub.Id); //2 minutes + (10 seconds * clubid)
            mGlobalTimer.Start();
        }

        private System.Timers.Timer mGlobalTimer
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _mGlobalTimer;
            }
            // The setter unhooks the previous timer before replacing it, so a replaced timer stops
            // calling the handler; Synchronized makes get and set lock on the instance.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {

                if (_mGlobalTimer != null)
                {
                    _mGlobalTimer.Elapsed -= mGlobalTimer_Elapsed;
                }

                _mGlobalTimer = value;

                if (_mGlobalTimer != null)
                {
                    _mGlobalTimer.Elapsed += mGlobalTimer_Elapsed;
                }
            }
        }

        private void mGlobalTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping during the work keeps a slow transfer from overlapping the next tick; the
            // restart runs whether or not the hour check let the work run.
            mGlobalTimer.Stop();
            // The hour must be strictly between 6 and 23, so transfers run from 07:00 to 22:59.
            if (DateTime.Now.Hour < 23 && DateTime.Now.Hour > 6)
            {
                InterfaceMembersMilon();
            }
            mGlobalTimer.Start();
        }

        private void InterfaceMembersMilon()
        {
            try
            {
                //Transfers the visits to milon care
                TransferVisitsMilonCare();
            }
            catch (Exception Ex)
            {
                AddServiceLogError(Ex.Message);
            }
        }
        private void TransferVisitsMilonCare()
        {
            try
            {
                using (STPARAMETERTableAdapter loSTPARAMETERTableAdapter = new STPARAMETERTableAdapter(
                    ConnectedUser.ConnectionString))
                {
                    object loObjVal = loSTPARAMETERTableAdapter.GetParameterByName("interface_miloncare_last_run", mClub.Id);
                    String loValue = String.Empty;
                    if (loObjVal != null)
                        loValue = loObjVal.ToString();

                    // A missing parameter is created with the current time, but loValue stays
                    // empty, so this run still falls back to the start of today.
                    if (loValue.Length == 0)
                        mClub.Parameters.Insert("interface_miloncare_last_run", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), mClub.Id, "miloncare Interface: last run timestamp", "miloncare Interface");

                    DateTime loLastExportDate = DateTime.Today;
                    // Captured before the query, so the same instant ends this window and becomes
                    // the next run's start.
                    DateTime loNow = DateTime.Now;
                    // An empty or differently formatted stored value fails this exact parse and
                    // resets the window start to midnight today.
                    if (!DateTime.TryParseExact(loValue, "dd/MM/yyyy HH:mm:ss",
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.None, out loLastExportDate))
                        loLastExportDate = DateTime.Today;
                    DataLayer.DLMember.STMEMBERLOGDataTable loMemberLogTable = new DataLayer.DLMember.STMEMBERLOGDataTable();


                    DLMemberCheckinSearch loDLMemberCheckinSearch = new DLMemberCheckinSearch(ConnectedUser.ConnectionString);

                    string loSQL;

                    // A last run earlier today also limits visit_day to that date. An older run
                    // spans every day up to now, e.g. from 22:50 yesterday to the current time.
                    if (loLastExportDate.Date == DateTime.Today)
                        loSQL = String.Format("where visit_day = convert(date, @start) and visit_date >= @start and visit_date <= @stop and owner_id = {0}", mClub.Id);
                    else
                        loSQL = String.Format("where visit_date >= @start and visit_date <= @stop and owner_id = {0}", mClub.Id);

                    // The where clause refers to @start and @stop, so these parameters are added
                    // before the fill.
                    loDLMemberCheckinSearch.AddDateParameters(loLastExportDate, loNow);
                    loDLMemberCheckinSearch.FillByParms(loSQL, loMemberLogTable, 250000);

                    //Loop through all the visits
                    foreach (DataLayer.DLMember.STMEMBERLOGRow loMemberLogRow in loMemberLogTable)
                    {
                        // A member with several visits in the window is sent once per visit.
                        // Errors for one member are caught inside, so the loop continues and the
                        // timestamp is still updated.
                        UpdateVisitMilonCare(loMemberLogRow.member_id, loMemberLogRow.visit_date);
                    }

                    //Update the last export time parameter
                    loSTPARAMETERTableAdapter.UpdateParameter(loNow.ToString("dd/MM/yyyy HH:mm:ss"), ConnectedUser.ComputerName + "/miloncare Interface", "interface_miloncare_last_run", mClub.Id);
                }
            }
            catch (Exception Ex)
            {
                ConnectedUser.InsertLoggingError(Ex, true, "TransferVisitsMilonCare", "");
            }
        }
        private void UpdateVisitMilonCare(int aMemberId, DateTime aVisitDate)
        {
            try
            {
                // The member is disposed as soon as its send is done.
                using (Member loMember = new Member(ConnectedUser, aMemberId))
                {
                    //add to milon if the member has a valid email address
                    if (loMember.HasValidEmail && !loMember.IsUnlinkedFromMilon)
                    {
                        if (UpdateVisitMilonCare(loMember, aVisitDate))
                        {
                            this.AddServiceLog("Visit <" + aVisitDate.ToString("dd/MM/yyyy HH:mm:ss") + "> registered for id " + aMemberId.ToString());
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                AddServiceLogError("Error: " + Ex.Message + " - MemberId [" + aMemberId.ToString() + "]");
            }
        }
        private Boolean UpdateVisitMilonCare(Member aMember, DateTime aVisitDate)
        {
            try
            {
                Boolean loIgnoreActivationDate = true;

                var loMilonSendResult = aMember.Send2Milon(loIgnoreActivationDate, mClub);

                if (loMilonSendResult.ReturnCode == ReturnCodes.Success)
                {

                    AddServiceLog("Member Exported On MilonCare: " + aMember.FullName);

                }else{
                    AddServiceLogError(loMilonSendResult.Message);
                }

                // Returns true whenever Send2Milon completes without an exception, whatever its
                // return code, so the caller's registered message is logged in both cases.
                return true;
            }

            catch (Exception Ex)
            {
                AddServiceLogError(Ex.Message);
                return false;
            }
        }
    }
}
