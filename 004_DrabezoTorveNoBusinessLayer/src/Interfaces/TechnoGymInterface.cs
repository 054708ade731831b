/*
 * Synchronises one club's members with a Technogym facility. A timer-driven scheduler pushes
 * check-in visits, subscription periods, membership descriptions and group memberships, and the
 * blocking ExportMember entry point pushes a single member on demand. Each run first calls
 * GetSessionAsync, which fills mTechnogymToken and mTechnogymFacilityId, so every later API call
 * depends on a successful session. Progress is kept in club parameters (last run timestamp, last
 * check-in sequence, last start-of-day date, resync days), which runs read at the start and write
 * back afterwards. Members unknown to Technogym go through ExportMemberAsync when the settings
 * parameter allows it, and known members go to UpdateMemberSubscriptionAsync, which also handles
 * family members and group sync.
 */
#region "Imports"
using System;

using Microsoft.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Globalization;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Technogym;
using System.Drawing;
using System.IO;
#endregion

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    /// <summary>
    /// InterfaceName, ConnectedUser, IsNum and the AddServiceLog helpers are not declared in this
    /// class; it only adds the Technogym schedule and API calls on top of them.
    /// </summary>
    public class TechnoGymInterface : BaseInterface
    {
        #region Members
        /// <summary>
        /// The club whose id, description and parameters drive every SQL filter, parameter read and
        /// parameter write in this class.
        /// </summary>
        private readonly Club mClub;

        /// <summary>
        /// Prepended to the local member id to form the Technogym external id used in every lookup
        /// and create. For example, prefix "AB" and member 123 give "AB123".
        /// </summary>
        private readonly string mMemberIdPrefix = string.Empty;
        /// <summary>
        /// Used here only for emptiness checks and log text. An empty value keeps Start from arming
        /// the timer and makes ExportMember fail at once.
        /// </summary>
        private readonly string mUrl = String.Empty;
        /// <summary>
        /// Set by GetSessionAsync. ExportMemberAsync may replace it with the token returned by a
        /// user lookup, and later calls then use that value.
        /// </summary>
        private string mTechnogymToken = String.Empty;
        /// <summary>
        /// Dereferenced with the null-forgiving operator throughout, so GetSessionAsync must have
        /// succeeded earlier in the same run.
        /// </summary>
        private Guid? mTechnogymFacilityId;
        /// <summary>
        /// Single timer that drives all scheduled work. It is stopped during a run and restarted
        /// afterwards, so runs never overlap.
        /// </summary>
        private System.Timers.Timer mGlobalTimer;
        private readonly TechnogymService _technogymService;
        /// <summary>
        /// Set to true only by the club constructor. For instances built from a member it stays
        /// false, which makes the family loop stop at its call budget instead of waiting a minute.
        /// </summary>
        private readonly bool mBackground;
        /// <summary>
        /// Time of the last successful group load. Together with mTechnogymGroups it forms the
        /// one-hour cache in GetTechnogymGroupsAsync.
        /// </summary>
        private DateTime mTechnogymGroupsLoadedOn = DateTime.MinValue;
        /// <summary>
        /// Cleared at the start of every ExportMemberAsync and filled on each failure path, so
        /// ExportMember can hand back the reason for the last attempt.
        /// </summary>
        private string mLastExportError = String.Empty;

        // Lazy cache of TG group name (trimmed, case-insensitive) -> TG group id for this facility.
        // Fetched per process run, refreshed after 1 hour.
        private Dictionary<string, int> mTechnogymGroups;

        /// <summary>
        /// Any logging mode other than zero turns informational logging on.
        /// </summary>
        protected override bool LogInfo
        {
            get { return ConnectedUser.LoggingMode != 0; }
        }
        #endregion

        #region Life & Death
        /// <summary>
        /// Constructor for the scheduled background service. It reads the prefix and URL once and
        /// wires the timer, but the timer only starts when Start is called.
        /// </summary>
        public TechnoGymInterface(Club aClub, ConnectedUser aConnectedUser)
        {
            mGlobalTimer = new System.Timers.Timer();
            InterfaceName = "TechnoGym Interface";
            ConnectedUser = aConnectedUser;
            mClub = aClub;
            mBackground = true;

            // Parameters are read only here, so a later change to the prefix or URL needs a new
            // instance.
            mMemberIdPrefix = ConnectedUser.GetParameterValue("interface_technogym_prefix", mClub.Id);
            mUrl = ConnectedUser.GetParameterValue("interface_technogym_url", mClub.Id);

            if (mUrl.Length > 0)
            {
                AddServiceLog("Initialised TechnoGym Interface for Club [" + mClub.Description + " using URL <" + mUrl + ">");
            }
            else
            {
                AddServiceLogError("Initialised TechnoGym Interface for Club [" + mClub.Description + "]: URL MISSING");
            }

            // The handler is attached here but no interval is set yet; Start sets it.
            mGlobalTimer.Elapsed += mGlobalTimer_Elapsed;

            _technogymService = new TechnogymService(ConnectedUser, mClub);
        }
        /// <summary>
        /// Constructor for on-demand work on one member. The club comes from the member's Owner and
        /// mBackground stays false. Unlike the club constructor, it does not log a missing URL as
        /// an error.
        /// </summary>
        public TechnoGymInterface(ConnectedUser aConnectedUser, Member aMember)
        {
            mGlobalTimer = new System.Timers.Timer();
            InterfaceName = "TechnoGym Interface";
            ConnectedUser = aConnectedUser;

            mClub = aMember.Owner;
            mUrl = ConnectedUser.GetParameterValue("interface_technogym_url", mClub.Id);
            mMemberIdPrefix = ConnectedUser.GetParameterValue("interface_technogym_prefix", mClub.Id);

            AddServiceLog("Initialised TechnoGym Interface for member " + aMember.MemberId.ToString());

            mGlobalTimer.Elapsed += mGlobalTimer_Elapsed;

            _technogymService = new TechnogymService(ConnectedUser, mClub);
        }
        #endregion

        #region "Routines"

        /// <summary>
        /// Synchronous wrapper for callers outside the scheduler. It always asks for the picture to
        /// be sent when the user already exists, and on failure it returns the text left in
        /// mLastExportError.
        /// </summary>
        public bool ExportMember(Member aMember, out string aError)
        {
            if (mUrl.Length == 0) { aError = "interface_technogym_url not provided"; return false; }
            // The async export runs on the thread pool and the caller blocks for the result.
            // Because of this, the awaits inside do not need to resume on the caller's context.
            bool LResult = Task.Run(async () => await ExportMemberAsync(aMember, false, true)).GetAwaiter().GetResult();
            aError = LResult ? string.Empty : mLastExportError;
            return LResult;
        }
        #endregion
        /// <summary>
        /// The handler is async void, so an exception escaping it would not reach any caller. It is
        /// caught and logged here instead. Stopping first and restarting in finally means the next
        /// interval is counted from the end of this run.
        /// </summary>
        private async void mGlobalTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            mGlobalTimer.Stop();
            try
            {
                await RunSchedulerAsync();
            }
            catch (Exception ex)
            {
                AddServiceLogError("RunSchedulerAsync: " + ex.Message);
            }
            finally
            {
                mGlobalTimer.Start();
            }
        }

        /// <summary>
        /// Arms the timer only when a URL is configured. Otherwise the instance never runs on its
        /// own.
        /// </summary>
        public void Start()
        {
            // Runs are staggered per club id.
            if (mUrl.Length > 0)
            {
                // 300 seconds plus 5 seconds per club id, in milliseconds. For example, club 3
                // gives 315,000 ms, that is 5 minutes 15 seconds, so clubs sharing a process do
                // not call the API at the same moment.
                mGlobalTimer.Interval = 300 * 1000 + (5 * 1000 * mClub.Id);
                mGlobalTimer.Start();
            }
        }

        /// <summary>
        /// Chooses the work by the local hour. The start-of-day transfer runs from 06:00 to 07:59,
        /// and the visit transfer from 07:00 to 22:59, because Hour &gt; 6 means 7 or later.
        /// Between 07:00 and 07:59 both run, start-of-day first. The resync runs at any hour
        /// whenever its parameter holds a number.
        /// </summary>
        private async Task RunSchedulerAsync()
        {
            DateTime LNow = DateTime.Now;
            if (LNow.Hour >= 6 && LNow.Hour < 8) await TransferSubscriptionStartTodayAsync();
            if (LNow.Hour > 6 && LNow.Hour < 23) await InterfaceMembersTechnogymAsync();

            // "interface_technogym_resync_days" holds the amount of days we need to look back
            // to sync the subscriptions again; it is cleared after the run.
            if (mClub.Parameters.IsParameterNumeric("interface_technogym_resync_days", mClub.Id))
            {
                try
                {
                    // For example, the value 7 resends subscription rows modified since midnight
                    // seven days before today.
                    int? LDaysResync = Convert.ToInt32(mClub.Parameters.GetParameterValue("interface_technogym_resync_days", mClub.Id));
                    await TransferSubscriptionUpdatesAsync(DateTime.Today.AddDays(-LDaysResync!.Value));
                }
                catch (Exception ex) { AddServiceLogError("TransferSubscriptionUpdatesAsync: " + ex.Message); }
                // The parameter is cleared even when the resync threw, because the catch only
                // logs, so a failed resync is not repeated on the next tick.
                mClub.Parameters.Update("", "interface_technogym_resync_days", InterfaceName, mClub.Id);
            }
        }

        /// <summary>
        /// Only the visit transfer runs here. That transfer also covers the changed subscriptions.
        /// </summary>
        private async Task InterfaceMembersTechnogymAsync()
        {
            await TransferVisitsTechnogymAsync();
        }

        /// <summary>
        /// HasValidToken is read before EnsureTokenAsync only to log when a new token was issued. A
        /// missing token or facility id fails the session and the caller aborts its run. On success
        /// both values are copied into fields for the rest of the run.
        /// </summary>
        private async Task<bool> GetSessionAsync()
        {
            bool lHadValidToken = _technogymService.HasValidToken;
            string lCurrentToken = await _technogymService.EnsureTokenAsync();
            if (lCurrentToken.Length == 0 || !_technogymService.FacilityId.HasValue)
            {
                AddServiceLogError("No token returned from TechnoGym.");
                return false;
            }
            if (!lHadValidToken) AddServiceLog("New TechnoGym Token received for club " + mClub.Description + " using url " + mUrl);
            mTechnogymToken = lCurrentToken;
            mTechnogymFacilityId = _technogymService.FacilityId;
            return true;
        }

        /// <summary>
        /// Transfers the visits of the STMemberLog and updates members with changed subscriptions to Digifit.
        /// </summary>
        private async Task TransferVisitsTechnogymAsync()
        {
            // Two passes share one connection. First, each check-in with a sequence above the
            // stored one is pushed as a visit. Then each member with a subscription row modified
            // since the previous run timestamp is looked up, and is either created or has the
            // subscription refreshed. An exception outside the per-member catches ends the rest of
            // the run.
            try
            {
                if (!await GetSessionAsync()) return;

                string lFilter;
                DateTime lNow = DateTime.Now;
                DateTime lLastRunDate = DateTime.Today;
                int lParameterClubId = mClub.Id;
                string lLastRunDateText = mClub.Parameters.GetParameterValue("interface_technogym_last_run", lParameterClubId, true);
                string lLastRunSeq = mClub.Parameters.GetParameterValue("interface_technogym_last_run_seq", lParameterClubId, true);
                // On the first run the timestamp parameter is created with the current time.
                // lLastRunDateText stays empty, so the parse below fails and lLastRunDate becomes
                // today at midnight.
                if (lLastRunDateText.Length == 0) mClub.Parameters.Insert("interface_technogym_last_run", DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture), lParameterClubId, "Technogym Interface: last run timestamp", Environment.MachineName + " /Technogym Interface");

                // A missing or non-numeric sequence is reset to 0. That makes every check-in from
                // yesterday onward eligible.
                if (!IsNum(lLastRunSeq))
                {
                    mClub.Parameters.Insert("interface_technogym_last_run_seq", "0", lParameterClubId, "Technogym Interface: last run checkin sequence", Environment.MachineName + " /Technogym Interface");
                    lLastRunSeq = "0";
                }

                var LMemberLogTable = new DLMember.STMEMBERLOGDataTable();
                using (var LConnection = ConnectedUser.GetConnection())
                {
                    var LMemberCheckinSearch = new DLMemberCheckinSearch(ConnectedUser.ConnectionString);

                    if (!DateTime.TryParseExact(lLastRunDateText, "dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out lLastRunDate))
                        lLastRunDate = DateTime.Today;

                    // The club id is written into the SQL text, and the date and sequence are
                    // bound as parameters.
                    lFilter = $"where visit_day >= convert(date, @start) and sequence_no > @sequence_no and owner_id = {mClub.Id}";
                    string lCustomFilter = mClub.Parameters.GetParameterValue("interface_technogym_filter", lParameterClubId, true);
                    // The optional custom filter is appended as raw SQL text joined with "and".
                    if (lCustomFilter.Length > 0) lFilter += " and " + lCustomFilter;

                    // The start date is always yesterday, not the last run date. It is the
                    // sequence number that keeps check-ins from being sent twice.
                    LMemberCheckinSearch.AddDateSequenceParameters(DateTime.Today.AddDays(-1), Convert.ToInt32(lLastRunSeq));
                    LMemberCheckinSearch.FillByParms(lFilter, LMemberLogTable, 250000);
                    int lCounter = 0;
                    foreach (var LLogRow in LMemberLogTable)
                    {
                        // Each check-in row is handled on its own, so a member with several
                        // check-ins is looked up and updated once per row.
                        await UpdateVisitTechnogym(LLogRow.member_id, LLogRow.visit_date);
                        // After every 10 rows the loop waits one minute. For example, 35 check-ins
                        // cause three pauses, after rows 10, 20 and 30.
                        if (++lCounter == 10) { await Task.Delay(TimeSpan.FromMinutes(1)); lCounter = 0; }
                        // The highest sequence seen is kept, not the last one, so row order does
                        // not matter. It advances even when the visit failed, because
                        // UpdateVisitTechnogym catches its own errors, so failed visits are not
                        // retried.
                        if (LLogRow.sequence_no > Convert.ToInt32(lLastRunSeq)) lLastRunSeq = Convert.ToString(LLogRow.sequence_no);
                    }
                    // Written once after the loop. If an exception leaves the loop early, the old
                    // value stays and those check-ins are sent again on the next run.
                    mClub.Parameters.Update(lLastRunSeq, "interface_technogym_last_run_seq", Environment.MachineName + "/Technogym Interface", lParameterClubId);
                    // Subscription rows of type 1 or 2 that begin less than 30 days ahead and were
                    // modified since the last run timestamp.
                    lFilter = " and sub_type in (1, 2) and convert(date, sub_begin) < getdate() + 30 and last_modified_on >= @last_modified_on and owner_id = " + mClub.Id;
                    string lCustomFilterPays = mClub.Parameters.GetParameterValue("interface_technogym_filter_sub", lParameterClubId, true);
                    if (lCustomFilterPays.Length > 0) lFilter += " and " + lCustomFilterPays;

                    // The new timestamp is the start time of this run and is saved before the
                    // subscription pass. Rows modified between the previous timestamp and this one
                    // are read only by this pass, so if Fill fails they are not picked up again.
                    mClub.Parameters.Update(lNow.ToString("dd/MM/yyyy HH:mm:ss", CultureInfo.InvariantCulture), "interface_technogym_last_run", Environment.MachineName + "/Technogym Interface", lParameterClubId);

                    var lMemberPaysTable = new DLMember.STMEMBERPAYDataTable();
                    var lMemberPays = new DLMemberPays(LConnection);
                    lMemberPays.AddLastModifiedOnDateParameters(lLastRunDate);
                    lMemberPays.Fill(lFilter, lMemberPaysTable);
                    // Several subscription rows can belong to one member. This list makes each
                    // member be processed once per pass.
                    List<int> lMemberIds = new();
                    lCounter = 0;
                    foreach (DLMember.STMEMBERPAYRow lRow in lMemberPaysTable)
                    {
                        if (!lMemberIds.Contains(lRow.member_id))
                        {
                            try
                            {
                                var lUserResponse = await _technogymService.GetFacilityUserFromExternalIdWithDetails(mTechnogymFacilityId!.Value, mTechnogymToken, mMemberIdPrefix + lRow.member_id);
                                var lMember = new Member(ConnectedUser, lRow.member_id);
                                var lUserTGResp = lUserResponse?.Data;
                                // An invalid response and an empty result are both treated as
                                // "user not found".
                                if (!_technogymService.IsValidApiResponse(lUserResponse) || lUserResponse.Data?.Data == null)
                                {
                                    AddServiceLogError("External UserID not found: " + mMemberIdPrefix + lMember.MemberId);

                                    bool lGetfromVisits = true;
                                    // Read at club 0. An empty value allows creation, a first
                                    // character of "1" allows it, and any other first character
                                    // disables it.
                                    if (mClub.Parameters.GetParameterValue("interface_technogym_settings", 0).Length > 0) lGetfromVisits = mClub.Parameters.GetParameterValue("interface_technogym_settings", 0).Substring(0, 1) == "1";

                                    if (lGetfromVisits) await ExportMemberAsync(lMember);
                                }
                                else if (lMember.TGSInterfaceStatus != null) { await UpdateMemberSubscriptionAsync(lMember, lUserTGResp, lUserTGResp.Data.Id, mTechnogymToken); }
                                
                                // Every 20 processed members the thread is blocked for one minute
                                // with Thread.Sleep, unlike the awaited delay in the visit loop.
                                // Members whose processing threw do not count.
                                if (++lCounter == 20) { Thread.Sleep(60000); lCounter = 0; }
                                // The id is recorded only after the member was handled without an
                                // exception. A failed member is therefore tried again if it has
                                // another subscription row later in the table.
                                lMemberIds.Add(lRow.member_id);

                            }
                            catch (Exception ex) { AddServiceLogError("TransferVisitsTechnogymAsync: " + ex.Message); }

                        }
                    }
                    lMemberIds.Clear();
                    lMemberIds = null;
                }
            }
            catch (Exception ex)
            {
                // This catch covers session, parameter and Fill failures. It ends the rest of the
                // run.
                AddServiceLogError("TransferVisitsTechnogym: " + ex.Message);
            }
        }

        /// <summary>
        /// When visit processing updates/inserts a visit, the member is also updated and will get a proper TechnogymId in STMember
        /// </summary>
        private async Task UpdateVisitTechnogym(int aMemberId, DateTime aVisitDate)
        {
            // Loads the member for one check-in and disposes it after the overload returns. Any
            // exception is logged here, so the visit loop never stops on a single member.
            try
            {

                using (Member lMember = new(ConnectedUser, aMemberId))
                {
                    await UpdateVisitTechnogym(lMember, aVisitDate);
                }
            }
            catch (Exception ex)
            {
                AddServiceLogError("UpdateVisitTechnogym: " + ex.Message);
            }
        }

        /// <summary>
        /// The result is the export result when the user had to be created. It is false after an
        /// exception and true in every other case, including a failed visit or when creation is
        /// disabled. aFirst is never read.
        /// </summary>
        private async Task<bool> UpdateVisitTechnogym(Member aMember, DateTime aVisitDate, bool aFirst = true)
        {
            try
            {
                // mTechnogymFacilityId must already be set by the session that the calling pass
                // opened.
                HttpAPIResponse<FacilityUserResponse> lUserResponse = await _technogymService.GetFacilityUserFromExternalIdWithDetails(mTechnogymFacilityId!.Value, mTechnogymToken, mMemberIdPrefix + aMember.MemberId);
                var lUser = lUserResponse?.Data;

                if (!_technogymService.IsValidApiResponse(lUserResponse) || lUserResponse.Data?.Data == null) // user not found, create in TG
                {
                    AddServiceLogError("External UserID not found: " + mMemberIdPrefix + aMember.MemberId);
                    bool lGetfromVisits = true;
                    if (mClub.Parameters.GetParameterValue("interface_technogym_settings", 0).Length > 0) lGetfromVisits = mClub.Parameters.GetParameterValue("interface_technogym_settings", 0).Substring(0, 1) == "1";

                    
                        // When creation is disabled, execution falls through to the final return
                        // true, and the visit is dropped with only the not-found error logged.
                        if (lGetfromVisits) 
                    {
                        // The picture is not sent here. After a successful export the user is
                        // looked up again, because the visit needs the id of the newly created
                        // user.
                        bool lResult = await ExportMemberAsync(aMember, false, false);
                        if (lResult) // new user exported, process visit - will create new TG user
                        {
                            HttpAPIResponse<FacilityUserResponse> lUserResponseAfter = await _technogymService.GetFacilityUserFromExternalIdWithDetails(mTechnogymFacilityId!.Value, mTechnogymToken, mMemberIdPrefix + aMember.MemberId);
                            if (!_technogymService.IsValidApiResponse(lUserResponseAfter) || lUserResponseAfter.Data?.Data == null)
                            {
                                AddServiceLogError("GetFromExternalId returned nothing for id " + mMemberIdPrefix + aMember.MemberId);
                            }
                            else
                            {
                                // Visits are keyed on Data.Data.User.Id, while profile and
                                // subscription calls use the facility user id Data.Data.Id.
                                bool visitSuccess = await _technogymService.Visit(lUserResponseAfter.Data.Data.User.Id, new VisitRequest() { Token = mTechnogymToken, VisitDate = aVisitDate });
                                if (visitSuccess) AddServiceLog("Visit <" + aVisitDate.ToString("dd/MM/yyyy HH:mm:ss") + "> registered for id " + aMember.MemberId);
                                else AddServiceLogError("Visit not registered for member id " + aMember.MemberId);
                            }
                        }
                        return lResult;
                    }
                }
                else // user found, update visit, and update renewal if needed
                {
                    // For an existing user, the profile is refreshed at every check-in before the
                    // visit. A failed update is only logged and the visit is still sent.
                    HttpAPIResponse<FacilityUserResponse> lUserUpdateResponse = await _technogymService.FacilityUserUpdate(lUser.Data.Id, BuildFacilityUserUpdateRequest(aMember));
                    if (_technogymService.IsValidApiResponse(lUserUpdateResponse)) AddServiceLog("Member data updated in TG for <" + aMember.FullName + "> at check-in");
                    else AddServiceLogError("FacilityUserUpdate failed for: " + aMember.FullName + ": " + _technogymService.GetApiErrorMessage(lUserUpdateResponse));


                    bool visitSuccess = await _technogymService.Visit(lUser.Data.User.Id, new VisitRequest() { Token = mTechnogymToken, VisitDate = aVisitDate });
                    if (visitSuccess)
                    {
                        AddServiceLog("Visit <" + aVisitDate.ToString("dd/MM/yyyy HH:mm:ss") + "> registered for id " + aMember.MemberId);
                        // The subscription is synced only after the visit was accepted.
                        await UpdateMemberSubscriptionAsync(aMember, lUser, lUser.Data.Id, mTechnogymToken);
                    }
                    else AddServiceLogError("Visit not registered for member id " + aMember.MemberId);
                }
                return true;
            }
            catch (Exception ex)
            {
                AddServiceLogError("UpdateVisitTechnogym: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Manual resync started from the resync-days parameter. It selects type 1 and 2
        /// subscriptions that have not ended (end in the future or empty) and were modified since
        /// aLastModifiedOn, then handles each member once.
        /// </summary>
        private async Task TransferSubscriptionUpdatesAsync(DateTime aLastModifiedOn)
        {
            try
            {
                if (!await GetSessionAsync()) return;

                int lParameterClubId = mClub.Id;
                using (var LConnection = ConnectedUser.GetConnection())
                {
                    var lMemberPaysTable = new DLMember.STMEMBERPAYDataTable();
                    var lMemberPays = new DLMemberPays(LConnection);
                    // Unlike the visit pass, this filter ignores the begin date and excludes
                    // subscriptions that have already ended.
                    var lFilter = string.Format(" and sub_type in (1, 2) and (sub_end > getdate() or sub_end is null) and last_modified_on >= @last_modified_on and owner_id = {0}", mClub.Id);
                    string lCustomFilter = mClub.Parameters.GetParameterValue("interface_technogym_filter_sub", lParameterClubId, true);
                    if (lCustomFilter.Length > 0) lFilter += " and " + lCustomFilter;

                    lMemberPays.AddLastModifiedOnDateParameters(aLastModifiedOn);
                    lMemberPays.Fill(lFilter, lMemberPaysTable);
                    List<int> lMemberIds = [];

                    int lCounter = 0;
                    foreach (DLMember.STMEMBERPAYRow lRow in lMemberPaysTable)
                    {
                        if (!lMemberIds.Contains(lRow.member_id))
                        {
                            // The id is recorded before the try. A member whose processing throws
                            // is therefore not retried for its other rows in this pass.
                            lMemberIds.Add(lRow.member_id);
                            try
                            {
                                var lUserResponse = await _technogymService.GetFacilityUserFromExternalIdWithDetails(mTechnogymFacilityId!.Value, mTechnogymToken, mMemberIdPrefix + lRow.member_id);
                                var lMember = new Member(ConnectedUser, lRow.member_id);
                                if (!_technogymService.IsValidApiResponse(lUserResponse) || lUserResponse.Data?.Data == null)
                                {
                                    AddServiceLogError("External UserID not found: " + mMemberIdPrefix + lMember.MemberId);
                                    bool lGetfromVisits = true;
                                    if (mClub.Parameters.GetParameterValue("interface_technogym_settings", 0).Length > 0) lGetfromVisits = mClub.Parameters.GetParameterValue("interface_technogym_settings", 0).Substring(0, 1) == "1";

                                    // Exports with aFirst false and without the picture.
                                    if (lGetfromVisits) await ExportMemberAsync(lMember, false);
                                }
                                else if (lMember.TGSInterfaceStatus != null)
                                {
                                    await UpdateMemberSubscriptionAsync(lMember, lUserResponse.Data, lUserResponse.Data.Data.Id, mTechnogymToken);
                                }
                                
                                // Same one-minute blocking pause every 20 members as in the visit
                                // pass.
                                if (++lCounter == 20) { Thread.Sleep(60000); lCounter = 0; }

                            }
                            catch (Exception ex) { AddServiceLogError($"MemberId {lRow.member_id}: {ex.Message}"); }

                        }
                    }
                    lMemberIds.Clear();
                    lMemberIds = null;
                }
            }
            catch (Exception ex)
            {
                AddServiceLogError("TransferSubscriptionUpdates: " + ex.Message);
            }
        }

        /// <summary>
        /// Once, at a new club day, on the beginning of the day, all members with subs that start today are updated to Technogym
        /// </summary>
        private async Task TransferSubscriptionStartTodayAsync()
        {
            // Runs at most once per day. When the stored date equals today the method returns at
            // once. A missing or unparseable date lets it run. The date is written only after the
            // whole pass, so an exception escaping before then makes the next tick in the
            // 06:00–07:59 window try again.
            try
            {
                if (!await GetSessionAsync()) return;

                int lParameterClubId = mClub.Id;
                var lLastRunDateText = mClub.Parameters.GetParameterValue("interface_technogym_last_start_on", lParameterClubId, true);
                var lLastRunDate = DateTime.Today;

                // The stored value uses the date-only format written at the end of this method.
                if (!DateTime.TryParseExact(lLastRunDateText, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out lLastRunDate))
                    lLastRunDate = DateTime.Today;
                else if (lLastRunDate == DateTime.Today) return;

                AddServiceLog("TransferSubscriptionStartToday");
                using (var LConnection = ConnectedUser.GetConnection())
                {
                    var lMemberPaysTable = new DLMember.STMEMBERPAYDataTable();
                    var lMemberPays = new DLMemberPays(LConnection);
                    // "Today" in this filter is judged by the database server's clock, while the
                    // once-a-day check uses the local clock.
                    var lFilter = " and sub_type in (1, 2) and convert(date, sub_begin) = convert(date, getdate()) and owner_id = " + mClub.Id;
                    string lCustomFilter = mClub.Parameters.GetParameterValue("interface_technogym_filter_sub", lParameterClubId, true);
                    if (lCustomFilter.Length > 0) lFilter += " and " + lCustomFilter;

                    lMemberPays.Fill(lFilter, lMemberPaysTable);
                    List<int> lMemberIds = [];

                    int lCounter = 0;
                    foreach (DLMember.STMEMBERPAYRow lRow in lMemberPaysTable)
                    {
                        if (!lMemberIds.Contains(lRow.member_id))
                        {
                            lMemberIds.Add(lRow.member_id);
                            try
                            {
                                var lUserResponse = await _technogymService.GetFacilityUserFromExternalIdWithDetails(mTechnogymFacilityId!.Value, mTechnogymToken, mMemberIdPrefix + lRow.member_id);
                                var lMember = new Member(ConnectedUser, lRow.member_id);
                                var lUser = lUserResponse?.Data;
                                if (!_technogymService.IsValidApiResponse(lUserResponse) || lUserResponse.Data?.Data == null)
                                {
                                    AddServiceLogError("External UserID not found: " + mMemberIdPrefix + lMember.MemberId);
                                    bool lGetfromVisits = true;
                                    if (mClub.Parameters.GetParameterValue("interface_technogym_settings", 0).Length > 0) lGetfromVisits = mClub.Parameters.GetParameterValue("interface_technogym_settings", 0).Substring(0, 1) == "1";

                                    // Exports with aFirst true and without the picture.
                                    if (lGetfromVisits) await ExportMemberAsync(lMember, true, false);
                                }
                                else if(lMember.TGSInterfaceStatus != null) { await UpdateMemberSubscriptionAsync(lMember, lUser, lUser.Data.Id, mTechnogymToken); }
                                
                                if (++lCounter == 20) { Thread.Sleep(60000); lCounter = 0; }
                                lMemberIds.Add(lRow.member_id);
                            }
                            catch (Exception ex) { AddServiceLogError($"MemberId {lRow.member_id}: {ex.Message}"); }
                        }
                    }
                    lMemberIds.Clear();
                    lMemberIds = null;
                }
                // Marks today as done, so further ticks today return early.
                mClub.Parameters.Update(DateTime.Today.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), "interface_technogym_last_start_on", Environment.MachineName + "/Technogym Interface", lParameterClubId);
            }
            catch (Exception ex)
            {
                AddServiceLogError("TransferSubscriptionStartTodayAsync: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the profile update from the local member. Birth dates in year 1900 or earlier are
        /// sent as null, and any member not marked male is sent as "F". The email is sent as
        /// stored, without the check used at creation. The request captures mTechnogymToken at
        /// build time.
        /// </summary>
        private FacilityUserUpdateRequest BuildFacilityUserUpdateRequest(Member aMember)
        {
            return new FacilityUserUpdateRequest()
            {
                Token = mTechnogymToken,
                FirstName = aMember.Firstname,
                LastName = aMember.Name,
                Gender = aMember.Male ? "M" : "F",
                BirthDate = aMember.BirthDate.Year > 1900 ? aMember.BirthDate : null,
                Email = aMember.EmailAddress,
                ExternalId = mMemberIdPrefix + aMember.MemberId,
                Address1 = aMember.AddressLine,
                City = aMember.City,
                ZipCode = aMember.Zip,
                MobilePhoneNumber = aMember.MobileNumber,
                PhoneNumber = aMember.TelephoneNumber
            };
        }

        /// <summary>
        /// Looks the member up by external id. An existing user gets a profile update, a local
        /// status update, a subscription sync and, when aAlwaysUpdatePicture is set, a picture
        /// update. A missing user is created and then gets a subscription sync. It returns true
        /// only on these success paths and leaves the reason in mLastExportError otherwise. aFirst
        /// is never read.
        /// </summary>
        private async Task<bool> ExportMemberAsync(Member aMember, bool aFirst = true, bool aAlwaysUpdatePicture = false)
        {
            AddServiceLog("Start export for Member " + aMember.FullName);                 
            // Cleared first, so ExportMember never reports an error from an earlier call.
            mLastExportError = String.Empty;
            try
            {
                if (!await GetSessionAsync())
                {
                    mLastExportError = "No connection (no token received)";
                    return false;
                }

                string lExternalId = mMemberIdPrefix + aMember.MemberId;
                // Built before the lookup below, so it carries the token from before any
                // replacement on the next lines.
                var lUserData = BuildFacilityUserUpdateRequest(aMember);

                var lExistingUserDataResponse = await _technogymService.GetFacilityUserFromExternalIdWithDetails(mTechnogymFacilityId!.Value, mTechnogymToken, lExternalId);
                // A token returned with the user lookup becomes the token for all later calls.
                if (_technogymService.IsValidApiResponse(lExistingUserDataResponse) && !String.IsNullOrWhiteSpace(lExistingUserDataResponse.Data?.Token))
                    mTechnogymToken = lExistingUserDataResponse.Data.Token;

                // Any valid lookup response is taken to mean the user already exists in Technogym.
                if (_technogymService.IsValidApiResponse(lExistingUserDataResponse)) // user exists in TG, update
                {
                    var lUpdatedUserData = await _technogymService.FacilityUserUpdate(lExistingUserDataResponse.Data.Data.Id, lUserData);
                    if (_technogymService.IsValidApiResponse(lUpdatedUserData))
                    {
                        using (var LConnection = ConnectedUser.GetConnection()) 
                        {
                            // Marks the local member with status 1 and the Technogym user id
                            // (User.Id, not the facility user id).
                            DLMembers.UpdateTGSInterface(LConnection, 1, lExistingUserDataResponse.Data.Data.User.Id.ToString(), aMember.MemberId);
                        }
                        // The response of the update is passed as the Technogym state, so the
                        // period comparison in UpdateMemberSubscriptionAsync uses what the update
                        // returned.
                        await UpdateMemberSubscriptionAsync(aMember, lUpdatedUserData.Data, lUpdatedUserData.Data.Data.Id, mTechnogymToken);
                        AddServiceLog("Member " + aMember.FullName + " updated");
                        if (aAlwaysUpdatePicture) { await UpdatePicture(aMember, lUpdatedUserData.Data.Data.Id); }
                        return true;
                    }
                    else
                    {
                        string lError = _technogymService.GetApiErrorMessage(lUpdatedUserData);
                        AddServiceLogError("FacilityUserUpdate failed for: " + aMember.FullName + ":" + lError);
                        mLastExportError = lError;
                        return false;
                    }
                }
                else // user does not exist in TG, create
                {
                    AddServiceLog("Technogym member not found, creating: " + aMember.FullName);
                    // The email is sent only when it passes IsValidEmail, otherwise null. The
                    // language code is mapped through GetLanguageId.
                    var lTechnogymCreateData = new CreateFacilityUserFromThirdPartyRequest()
                    {
                        FirstName = aMember.Firstname,
                        LastName = aMember.Name,
                        DateOfBirth = aMember.BirthDate.Year > 1900 ? aMember.BirthDate : null,
                        Gender = aMember.Male ? "M" : "F",
                        Email = IsValidEmail(aMember.EmailAddress) ? aMember.EmailAddress : null,
                        ExternalId = lExternalId,
                        Language = GetLanguageId(aMember.LanguageId),
                        Token = mTechnogymToken
                    };

                    var lUser = await _technogymService.CreateFacilityUserFromThirdParty(mTechnogymFacilityId!.Value, lTechnogymCreateData);
                    // A missing Data.Data is treated as a failed create, even when the HTTP
                    // response was valid.
                    if (!_technogymService.IsValidApiResponse(lUser) || lUser.Data?.Data == null)
                    {
                        mLastExportError = _technogymService.GetApiErrorMessage(lUser);
                        AddServiceLogError("CreateFacilityUserFromThirdParty failed for: " + aMember.FullName + " - " + mLastExportError);
                        return false;
                    }

                    // Technogym reports that the email address and personal data match an existing user.
                    if (IsDuplicateUserMatch(lUser.Data))
                    {
                        // Technogym refused the create because it found a matching user. The loop
                        // compares upper-cased, trimmed first and last names and the exact
                        // BirthDate, including its time part. A match only changes the log and
                        // error text: both branches return false without changing the local
                        // member.
                        MatchingUserItem lMatch = null;
                        foreach (var lMatchingUser in lUser.Data.Data.MatchingUsers)
                        {
                            if (lMatchingUser.FirstName.ToUpper().Trim() == aMember.Firstname.ToUpper().Trim()
                                && lMatchingUser.LastName.ToUpper().Trim() == aMember.Name.ToUpper().Trim()
                                && lMatchingUser.BirthDate == aMember.BirthDate) { lMatch = lMatchingUser; break; }
                        }
                        if (lMatch != null)
                        {
                            AddServiceLogError($"Duplicate user match in Technogym for <{aMember.FullName}> [ExternalId={lExternalId}]: existing user {lMatch.FirstName} {lMatch.LastName} ({lMatch.Email}, UserId={lMatch.UserId}, born {lMatch.BirthDate:dd/MM/yyyy}). Manual cleanup required in Technogym PRO.");
                            mLastExportError = $"Member already exists in Technogym ({lMatch.FirstName} {lMatch.LastName}, {lMatch.Email}). Manual cleanup required in Technogym PRO.";
                        }
                        else
                        {
                            AddServiceLogError($"Technogym reported a duplicate for <{aMember.FullName}> [ExternalId={lExternalId}] but no matching user had the same name and birth date. Manual cleanup required in Technogym PRO.");
                            mLastExportError = "Technogym reports a possible duplicate member. Manual cleanup required in Technogym PRO.";
                        }
                        return false;
                    }

                    // The local member gets the UserId from the create response and status 1.
                    using (var LConnection = ConnectedUser.GetConnection())
                    {
                        
                        DLMembers.UpdateTGSInterface(LConnection, 1, lUser.Data.Data.UserId.ToString(), aMember.MemberId);
                    }
                    AddServiceLog("Technogym member created: " + aMember.FullName);


                    // The create response may lack the facility user id. In that case the new user
                    // is looked up by external id to get it.
                    Guid? LFacilityUserId = lUser.Data.Data.FacilityUserId;
                    if (LFacilityUserId == null)
                    {
                        HttpAPIResponse<FacilityUserResponse> lCreatedUserDetails = await _technogymService.GetFacilityUserFromExternalIdWithDetails(mTechnogymFacilityId!.Value, mTechnogymToken, lExternalId);
                        if (_technogymService.IsValidApiResponse(lCreatedUserDetails)) { if (lCreatedUserDetails.Data?.Data != null) LFacilityUserId = lCreatedUserDetails.Data.Data.Id; }
                    }

                    // Without a facility user id no subscription can be sent, so the export counts
                    // as failed even though the user now exists in Technogym.
                    if (LFacilityUserId == null)
                    {
                        mLastExportError = "Technogym created the member but returned no facility user id";
                        AddServiceLogError($"CreateFacilityUserFromThirdParty for: {aMember.FullName} [ExternalId={lExternalId}] returned no FacilityUserId (UserId={lUser.Data.Data.UserId}); subscription not sent.");
                        return false;
                    }

                    // Passing null as the Technogym state makes UpdateMemberSubscriptionAsync keep
                    // its defaults and send the membership with the Subscribe operation.
                    await UpdateMemberSubscriptionAsync(aMember, null, (Guid)LFacilityUserId, mTechnogymToken);
                    return true;
                }
            }
            catch (Exception ex)
            {
                AddServiceLogError("ExportMember ERROR: " + ex.Message);
                mLastExportError = ex.Message;
            }
            return false;
        }

        /// <summary>
        /// Pushes the member's active technogym subscriptions to Digifit and synchronises the TG group membership.
        /// </summary>
        /// <param name="member">Member to sync</param>
        /// <param name="tgUser">TG data for member</param>
        /// <param name="facilityUserId">TG facility user id for member</param>
        /// <param name="token">Possibly renewed Digifit token</param>
        private async Task UpdateMemberSubscriptionAsync(Member member, FacilityUserResponse tgUser, Guid facilityUserId, string token)
        {
            // Sync end date from TG
            var lStartMemberShipInTG = new DateTime(day: DateTime.Today.Day, month: DateTime.Today.Month, year: DateTime.Today.Year).AddYears(-100);
            // Defaults used when Technogym reports no membership: a start of today minus 100 years
            // and an end of today plus 100 years. Neither matches a real subscription, so the
            // change test further down always sends the membership in that case.
            var lEndMemberShipInTG = new DateTime(day: DateTime.Today.Day, month: DateTime.Today.Month, year: DateTime.Today.Year).AddYears(100);
            // True by default, so a missing Technogym membership counts as one with an end date.
            bool lHasEndateTG = true;
            MembershipOperationTypes lOperation = MembershipOperationTypes.Subscribe;
            if ((member.CurrentSubscription == null) && (member.CurrentOrNextSubscription == null))
            {
                var LastMemberSubscription = member.LastSubscription;
            }

            // When Technogym has a membership, its start, its expiry and whether it has an expiry
            // replace the defaults, and the operation becomes Update. Without ExpiresOn the end
            // stays at the plus-100-years value and lHasEndateTG becomes false.
            if (tgUser?.Data?.FacilityData != null && tgUser.Data.FacilityData.Membership != null)
            {
                if (tgUser.Data.FacilityData.Membership.ExpiresOn != null)
                {
                    lEndMemberShipInTG = tgUser.Data.FacilityData.Membership.ExpiresOn.Value;
                    AddServiceLog($"Found in TG for <{member.FullName}>, membership <{tgUser.Data.FacilityData.Membership.Description}>, begindate <{tgUser.Data.FacilityData.Membership.MemberSince.ToString("dd-MM-yyyy")}>, enddate <{lEndMemberShipInTG.ToString("dd-MM-yyyy")}>");

                }
                else
                {
                    AddServiceLog($"Found in TG for <{member.FullName}>, membership <{tgUser.Data.FacilityData.Membership.Description}>, begindate <{tgUser.Data.FacilityData.Membership.MemberSince.ToString("dd-MM-yyyy")}>");
                }
                lStartMemberShipInTG = tgUser.Data.FacilityData.Membership.MemberSince;
                lHasEndateTG = tgUser.Data.FacilityData.Membership.ExpiresOn != null;
                lOperation = MembershipOperationTypes.Update;
            }

            Member lMember = member;

            // With the global member_use_parent set to "1", a child member is synced with its
            // parent's subscriptions and groups. facilityUserId stays the child's, so the parent's
            // data is written to the child's Technogym account.
            if ((member.HasParentMemberId && ConnectedUser.GetParameterValue("member_use_parent", 0) == "1"))
            {
                lMember = new Member(ConnectedUser, member.ParentMemberId.Value);
                AddServiceLog("UpdateMemberSubscription <" + member.FullName + "> using parent <" + lMember.FullName + ">");
            }

            // recursive update of all children
            else if (member.CountChildMembers > 0 && ConnectedUser.GetParameterValue("member_use_parent", 0) == "1")
            {
                // For a parent member, each child is looked up and, if found with an interface
                // status, synced through a recursive call.
                DLMember.STMEMBERDataTable tChildMembers = lMember.ChildMembers;
                // Call budget for the family loop: a lookup counts 1, an export adds 3 and a sync
                // adds 2. For example, four children that each need a lookup and a sync bring the
                // count to 3, 6, 9 and then 12, so a one-minute pause comes before the fifth
                // child.
                var lChildCalls = 0;
                foreach (DLMember.STMEMBERRow lRow in tChildMembers)
                {
                    // Skips a row that is the parent itself.
                    if (lRow.member_id != lMember.MemberId)
                    {
                        if (lChildCalls >= 10)
                        {
                            // Outside the background service the loop stops at the budget instead
                            // of waiting, so the remaining children are not synced in this call.
                            if (mBackground == false) break;

                            await Task.Delay(TimeSpan.FromMinutes(1));
                            lChildCalls = 0;
                        }
                        var lMemberchild = new Member(ConnectedUser, lRow.member_id);
                        var lChildUserDataResponse = await _technogymService.GetFacilityUserFromExternalIdWithDetails(mTechnogymFacilityId!.Value, mTechnogymToken, mMemberIdPrefix + lMemberchild.MemberId);
                        lChildCalls++;
                        // HTTP 429 means too many requests. The remaining children are left for a
                        // later run.
                        if (lChildUserDataResponse != null && lChildUserDataResponse.StatusCode == (HttpStatusCode)429)
                        {
                            AddServiceLogError("Technogym rate limit while syncing the family of <" + lMember.FullName + ">: the remaining members follow on the next run");
                            break;
                        }
                        var lChildUserData = lChildUserDataResponse?.Data;
                        AddServiceLog("UpdateMemberSubscription Child <" + lMemberchild.FullName + "> using parent <" + lMember.FullName + ">");
                        // Any response without data, including errors other than 429, is treated
                        // as "user not found".
                        if (lChildUserData?.Data == null)
                        {
                            AddServiceLogError("External UserID not found: " + mMemberIdPrefix + lMemberchild.MemberId);
                            bool lGetfromVisits = true;
                            if (mClub.Parameters.GetParameterValue("interface_technogym_settings", 0).Length > 0) lGetfromVisits = mClub.Parameters.GetParameterValue("interface_technogym_settings", 0).Substring(0, 1) == "1";
                            if (lGetfromVisits)
                            {
                                await ExportMemberAsync(lMemberchild, false);
                                lChildCalls += 3;
                            }
                        }
                        else
                        {
                            // Fills in the local Technogym user id when it is still empty.
                            if (lMemberchild.TGSUserId.Length == 0 && lChildUserData.Data.User != null && lChildUserData.Data.User.Id != Guid.Empty) lMemberchild.UpdateTGSInterface(lChildUserData.Data.User.Id.ToString());
                            if (lMemberchild.TGSInterfaceStatus != null) { await UpdateMemberSubscriptionAsync(lMemberchild, lChildUserData, lChildUserData.Data.Id, mTechnogymToken); lChildCalls += 2; }
                        } 
                    }
                }
            }

            // Groups are synced before the subscription checks, so they are updated even when the
            // method returns early below. The current groups come from the original member's
            // Technogym data.
            await SyncMemberGroupsAsync(lMember, facilityUserId, tgUser);

            // Fallback order: current subscription, then current-or-next, then last. With none of
            // these, nothing more is sent.
            MemberSubscription lSubscription = lMember.CurrentSubscription;
            if (lSubscription == null)
            {
                lSubscription = lMember.CurrentOrNextSubscription;
                if (lSubscription == null) lSubscription = lMember.LastSubscription;
                if (lSubscription == null) return;
            }

            // For a subscription not flagged for Technogym, the Technogym membership is made to
            // expire yesterday when its end is after today. This includes the plus-100-years
            // default, so a member with no Technogym membership also gets this call.
            if (lSubscription.Subscription.TechnogymInterface == false)
            {
                if (lEndMemberShipInTG > DateTime.Today)
                {
                    if (await _technogymService.MakeMembershipExpire(facilityUserId, mTechnogymToken, DateTime.Today.AddDays(-1)))  //remove subscription in case of change of subscription
                        AddServiceLog("MakeMembershipExpire <" + member.FullName + "> with to yesterday transferred to Technogym (TechnogymInterface = false)");
                    else
                        AddServiceLogError("MakeMembershipExpire  <" + member.FullName + "> failed");
                }
                else
                {
                    AddServiceLog($"No Technogym access for <{member.FullName}>: subscription <{lSubscription.Subscription.Description}> has TechnogymInterface = false and the TG membership already expired on {lEndMemberShipInTG:dd-MM-yyyy}. Set TechnogymInterface on the subscription if this member should have access.");
                }
                return;
            }
            
            // A non-extending subscription sends its own end date, which may be null.
            DateTime? lEnddate = lSubscription.EndDate;

            // An auto-extending subscription is sent open-ended unless its AutoEndDate lies after
            // its begin date, in which case that date is the end.
            if (lSubscription.AutoExtend)
            {
                lEnddate = null;
                if (lSubscription.AutoExtend)
                    if (lSubscription.AutoEndDate != null)
                        if ((DateTime)lSubscription.AutoEndDate > lSubscription.BeginDate)
                        {
                            lEnddate = (DateTime)lSubscription.AutoEndDate;
                        }
            }

            string lDescription = "";
            if (lSubscription != null) lDescription = GetSubDescription(lSubscription);

            // The membership is only sent when the subscription period differs from the period known in TG.
            bool lMembershipSent = false;
            // The membership is sent when the begin date differs, or when the end date differs
            // (an open end here against an end date in TG also counts). It is not sent when both sides are open-ended and the platform's begin date
            // is no later than the local one.
            if (lSubscription != null && (lSubscription.BeginDate != lStartMemberShipInTG || (lEnddate != null ? lEndMemberShipInTG != lEnddate : lHasEndateTG)) && (lEnddate != null || lHasEndateTG || lStartMemberShipInTG > lSubscription.BeginDate))
            {
                // Example: with no Technogym membership, the start default differs from any real
                // begin date and lHasEndateTG is true, so it is sent. Another example: both sides
                // are open-ended with the same begin date, so the end test yields false and
                // nothing is sent. The flag is set before the call, so a failed send still skips
                // the description-only update below.
                lMembershipSent = true;
                // The operation is Subscribe for a user without a Technogym membership and Update
                // otherwise.
                if (await _technogymService.SubscribeNewMembership(facilityUserId, mTechnogymToken, lSubscription.BeginDate, lEnddate, lDescription, lOperation.ToString()))
                {
                    if (lEnddate != null)
                    {
                        AddServiceLog($"SubscribeNewMembership <{member.FullName}>, startdate <{lSubscription.BeginDate.ToString("dd-MM-yyyy")}>, enddate <{((DateTime)lEnddate).ToString("dd-MM-yyyy")}> transferred to Technogym");
                    }
                    else
                    {
                        AddServiceLog($"SubscribeNewMembership <{member.FullName}>, startdate <{lSubscription.BeginDate.ToString("dd-MM-yyyy")}> transferred to Technogym");
                    }
                }
                else
                {
                    // The second attempt repeats the call with the same arguments.
                    AddServiceLogError("SubscribeNewMembership  <" + member.FullName + "> failed, trying with userData.User.Id:");
                    if (await _technogymService.SubscribeNewMembership(facilityUserId, mTechnogymToken, lSubscription.BeginDate, lEnddate, lDescription, lOperation.ToString()))
                    {
                        if (lEnddate != null)
                        {
                            AddServiceLog($"SubscribeNewMembership (2) <{member.FullName}>, startdate <{lSubscription.BeginDate.ToString("dd-MM-yyyy")}>, enddate <{((DateTime)lEnddate).ToString("dd-MM-yyyy")} transferred to Technogym");
                        }
                        else
                        {
                            AddServiceLog($"SubscribeNewMembership (2) <{member.FullName}>, startdate <{lSubscription.BeginDate.ToString("dd-MM-yyyy")}> transferred to Technogym");
                        }
                    }
                    else
                        AddServiceLogError("SubscribeNewMembership (2) <" + member.FullName + "> failed");
                }
            }

            // Description-only change on an already synced membership: push the current description with the unchanged period.
            if (!lMembershipSent && (tgUser?.Data?.FacilityData?.Membership != null) && !String.Equals((tgUser.Data.FacilityData.Membership.Description ?? String.Empty).Trim(), lDescription.Trim(), StringComparison.OrdinalIgnoreCase))
            {
                // Keeps the period Technogym already has. The start comes from Technogym, the end
                // is the local end if set, otherwise Technogym's expiry if it had one, otherwise
                // open. The operation is forced to Update. Descriptions are compared trimmed and
                // case-insensitively, and a null Technogym description counts as empty.
                if (await _technogymService.SubscribeNewMembership(facilityUserId, mTechnogymToken, lStartMemberShipInTG, (lEnddate != null) ? lEnddate : (lHasEndateTG ? (DateTime?)lEndMemberShipInTG : null), lDescription, MembershipOperationTypes.Update.ToString())) 
                    AddServiceLog("Membership description <" + lDescription + "> of <" + member.FullName + "> transferred to Technogym");
                else 
                    AddServiceLogError("Membership description update <" + member.FullName + "> failed");
            }
        }

        /// <summary>
        /// Loads the technogym groups of the facility in a dictionary keyed by the trimmed (case-insensitive) name of the group.
        /// </summary>
        /// <returns>TG group name mapped to TG group id</returns>
        private async Task<Dictionary<string, int>> GetTechnogymGroupsAsync()
        {
            // The cache is reused for one hour after the last successful load.
            if (mTechnogymGroups != null && mTechnogymGroupsLoadedOn > DateTime.Now.AddHours(-1)) return mTechnogymGroups;

            // OnlyAvailable false makes unavailable groups part of the map too.
            var lGroupsResponse = await _technogymService.GetGroups(mTechnogymFacilityId!.Value, new GroupsRequest() { Token = mTechnogymToken, OnlyAvailable = false });
            if (!_technogymService.IsValidApiResponse(lGroupsResponse) || lGroupsResponse.Data?.Data == null)
            {
                AddServiceLogError("GetGroups failed: " + _technogymService.GetApiErrorMessage(lGroupsResponse));
                // On failure the previous map is returned, which may be null or older than an
                // hour. The load time is not updated, so the next call tries again.
                return mTechnogymGroups;
            }

            // Keys ignore case. Two Technogym groups whose trimmed names are equal collapse into
            // one entry, and the later one wins.
            var lGroups = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (var lGroup in lGroupsResponse.Data.Data)
            {
                if (!String.IsNullOrWhiteSpace(lGroup.Name)) lGroups[lGroup.Name.Trim()] = lGroup.Id;
            }
            mTechnogymGroups = lGroups;
            mTechnogymGroupsLoadedOn = DateTime.Now;
            AddServiceLog(lGroups.Count + " groups loaded from TG for club " + mClub.Description);
            return mTechnogymGroups;
        }

        /// <summary>
        /// Returns the distinct, trimmed descriptions of the group of every active subscription of the member.
        /// Currently running subscriptions only (begin on or before today, end empty or after today).
        /// </summary>
        private List<string> GetSubscriptionGroupNames(Member aMember)
        {
            // Example: two running subscriptions whose groups are described "Pool " and "pool"
            // give the single entry "Pool". Cost-type subscriptions, subscriptions with group 0
            // and unknown subscription ids are skipped.
            var lNames = new List<string>();
            foreach (DLMember.STMEMBERPAYRow lRow in aMember.Subscriptions.GetData)
            {
                // Only subscriptions that have already begun count. GetSubDescription instead uses
                // a future begin date for paid-ahead subscriptions.
                if (lRow.sub_begin <= DateTime.Today)
                {
                    if (lRow.Issub_endNull() || lRow.sub_end > DateTime.Today)
                    {
                        var lSubscription = ConnectedUser.Subscriptions.FindSubscriptionById(lRow.sub_id);
                        if (lSubscription != null && lSubscription.GroupId > 0 && lSubscription.SubscriptionType != SubType.Cost)
                        {
                            string lGroupName = ConnectedUser.SubscriptionGroups.FindById(lSubscription.GroupId)?.Description?.Trim();
                            if (!String.IsNullOrEmpty(lGroupName) && !lNames.Contains(lGroupName, StringComparer.OrdinalIgnoreCase)) lNames.Add(lGroupName);
                        }
                    }
                }
            }
            return lNames;
        }

        /// <summary>
        /// Ensures the TG groups of the member match the subscription groups of the member by name.
        /// Subscription groups that do not exist in Technogym yet are created first.
        /// Groups that are not controlled by this interface (no matching subscription group name) are never removed.
        /// </summary>
        private async Task SyncMemberGroupsAsync(Member aMember, Guid aFacilityUserId, FacilityUserResponse aTgUser)
        {
            // Group sync is off unless the global parameter is exactly "1".
            if (mClub.Parameters.GetParameterValue("interface_technogym_send_groups", 0) != "1") return;
            try
            {
                var lGroups = await GetTechnogymGroupsAsync();
                // A null map means groups have never loaded. The user's groups are then left as
                // they are.
                if (lGroups == null) return; // groups could not be loaded, do not touch user groups

                List<string> lDesiredGroupNames = GetSubscriptionGroupNames(aMember);
                List<int> lDesiredTgIds = new();
                foreach (string lGroupName in lDesiredGroupNames)
                {
                    // A subscription group that Technogym does not know yet is created. If
                    // creation fails, that group is skipped and the other groups are still
                    // assigned.
                    if (!lGroups.TryGetValue(lGroupName, out int lTgGroupId))
                    {
                        // Group exists in the subscription setup but not in Technogym yet: create it.
                        var lCreateResponse = await _technogymService.CreateGroup(mTechnogymFacilityId!.Value, new CreateGroupRequest() { Token = mTechnogymToken, Name = lGroupName, IsAvailable = true });
                        if (!_technogymService.IsValidApiResponse(lCreateResponse) || lCreateResponse.Data?.Data == null)
                        {
                            AddServiceLogError("CreateGroup <" + lGroupName + "> failed: " + _technogymService.GetApiErrorMessage(lCreateResponse));
                            continue;
                        }
                        lTgGroupId = lCreateResponse.Data.Data.Id;
                        // lGroups is the cached map itself, so the new group is reused by later
                        // members without a reload.
                        lGroups[lGroupName] = lTgGroupId;
                        AddServiceLog("Technogym group <" + lGroupName + "> created");
                    }
                    lDesiredTgIds.Add(lTgGroupId);
                }

                // Group ids controlled by this interface = all TG groups that match a subscription group name.
                // Other (manually maintained) TG groups are left untouched.
                HashSet<int> lManagedIds = new();
                // The managed set covers every local subscription group whose name exists in
                // Technogym, whether or not this member has it. Only these ids may be removed from
                // a user.
                foreach (SubscriptionGroup lGroup in ConnectedUser.SubscriptionGroups.GetList)
                {
                    if (lGroup.Description != null && lGroups.TryGetValue(lGroup.Description.Trim(), out int lGroupId)) lManagedIds.Add(lGroupId);
                }
                // Null when there is no Technogym data for the user, for example right after
                // creation.
                List<int> lCurrentIds = aTgUser?.Data?.Groups?.Select(g => g.Id).ToList();
                // The new list is the current ids minus the managed ones, plus the desired ones.
                // Example: current {5, 8}, managed {5, 7} and desired {7} give {8, 7}.
                List<int> lNewIds = (lCurrentIds ?? new List<int>()).Where(id => !lManagedIds.Contains(id)).Concat(lDesiredTgIds).Distinct().ToList();

                // Order is ignored. Current {8, 7} against new {7, 8} counts as in sync and
                // nothing is sent.
                if (lCurrentIds != null && lNewIds.Count == lCurrentIds.Count && !lNewIds.Except(lCurrentIds).Any())
                {
                    AddServiceLog("Groups already in sync for <" + aMember.FullName + "> (" + String.Join(", ", lDesiredGroupNames) + ")");
                    return;
                }
                // With unknown current groups and nothing to assign, sending an empty list could
                // clear groups that this interface does not manage, so nothing is sent.
                if (lCurrentIds == null && lDesiredTgIds.Count == 0)
                {
                    AddServiceLog("No subscription groups to assign for <" + aMember.FullName + ">, TG groups unknown - nothing to sync");
                    return;
                }

                // The full list is sent, and it replaces the user's groups.
                var lUpdateResponse = await _technogymService.FacilityUserUpdateGroups(aFacilityUserId, new FacilityUserUpdateGroupsRequest() { Token = mTechnogymToken, Groups = lNewIds });
                if (_technogymService.IsValidApiResponse(lUpdateResponse)) AddServiceLog("Groups <" + String.Join(", ", lDesiredGroupNames) + "> assigned to <" + aMember.FullName + ">");
                else AddServiceLogError("FacilityUserUpdateGroups failed for <" + aMember.FullName + ">: " + _technogymService.GetApiErrorMessage(lUpdateResponse));
            }
            catch (Exception ex)
            {
                AddServiceLogError("SyncMemberGroups <" + aMember.FullName + ">: " + ex.Message);
            }
        }
        #region Pictures
        /// <summary>
        /// Resizes the member image to 200 by 200, encodes it as JPEG and then Base64, and blocks
        /// on the API call through Result. It returns true only for a success status with data. A
        /// member without an image returns false and nothing is logged.
        /// </summary>
        private async Task<bool> UpdatePicture(Member aMember, Guid aFacilityUserId)
        {
            if (aMember.Image != null)
            {
                var lImage = ClubUtilities.ResizeImage(aMember.Image, new Size(200, 200), true);
                MemoryStream lMs = new MemoryStream();   
                lImage.Save(lMs, System.Drawing.Imaging.ImageFormat.Jpeg);
                string lImageString = Convert.ToBase64String(lMs.ToArray());
                Task<HttpAPIResponse<FacilityUserResponse>> resultAsync = _technogymService.FacilityUserUpdatePicture(aFacilityUserId, mTechnogymToken, lImageString);
                if (resultAsync != null && resultAsync.Result.IsSuccessStatusCode && resultAsync.Result.Data != null) 
                {
                    AddServiceLog("Photo updated for " + aMember.FullName);
                    return true;
                }
                else
                {
                    AddServiceLogError("UpdatePicture failed for: " + aMember.FullName);
                }
            }
            return false;
        }
        #endregion

        #region Language
        /// <summary>
        /// Maps local language codes to Technogym language ids. Keys ignore case.
        /// </summary>
        private static readonly Dictionary<string, short> mTechnogymLanguages = new(StringComparer.OrdinalIgnoreCase)
        {
            { "NL", 4 },
            { "FR", 5 },
            { "EN", 2 },
            { "DE", 3 }
        };

        /// <summary>
        /// Returns null for a blank or unmapped code. For example, " fr " is trimmed to "fr" and
        /// maps to 5.
        /// </summary>
        private static short? GetLanguageId(string aLanguageId)
        {
            if (string.IsNullOrWhiteSpace(aLanguageId)) return null;

            return mTechnogymLanguages.TryGetValue(aLanguageId.Trim(), out short lLanguageId)
                ? lLanguageId
                : null;
        }
        #endregion

        #region Sub string
        private bool IsValidEmail(string email)
        {
            return !string.IsNullOrWhiteSpace(email) && email.Contains("@") && email.Contains(".") && email.Length > 5;
        }

        /// <summary>
        /// Builds the membership description: the subscription description, then " #Group_Name" for
        /// each running non-cost grouped subscription, then optional option and club tags. For
        /// example, "Fitness" with group "Free Weights" becomes "Fitness #Free_Weights". Group tags
        /// are not deduplicated. Any exception stops the tagging, and the text built so far is
        /// returned.
        /// </summary>
        private string GetSubDescription(MemberSubscription aMemberSubscription)
        {
            String lResult = aMemberSubscription.Subscription.Description;
            // if client pays for a future membership, the groups of that start date are used
            DateTime lDateForGroups = (aMemberSubscription!.BeginDate.Date > DateTime.Today) ? aMemberSubscription!.BeginDate.Date : DateTime.Today;
            try
            {
                foreach (DLMember.STMEMBERPAYRow lRow in aMemberSubscription.Member.Subscriptions.GetData)
                {
                    if (lRow.sub_begin <= lDateForGroups) // only when available
                        if (lRow.Issub_endNull() || lRow.sub_end > lDateForGroups)
                            if (ConnectedUser.Subscriptions.FindSubscriptionById(lRow.sub_id).GroupId > 0 && ConnectedUser.Subscriptions.FindSubscriptionById(lRow.sub_id).SubscriptionType != SubType.Cost) lResult += " #" + ConnectedUser.SubscriptionGroups.FindById(ConnectedUser.Subscriptions.FindSubscriptionById(lRow.sub_id).GroupId).Description.Replace(" ", "_");
                }

                // Option tags are added only when the global parameter is "1". Spaces become
                // underscores.
                if (mClub.Parameters.GetParameterValue("interface_technogym_send_options", 0) == "1")
                {
                    foreach (MemberOption lMemberOption in aMemberSubscription.Options)
                    {
                        lResult += " #" + lMemberOption.Description.Replace(" ", "_");
                    }
                }

                // The club tag uses the subscription's owner club, with spaces removed, and is
                // added only for a positive owner id.
                if (mClub.Parameters.GetParameterValue("interface_technogym_send_club", 0) == "1") // use club of the subscription instead of club of the member
                    if (aMemberSubscription.OwnerId > 0)
                        lResult += " #" + ConnectedUser.Clubs.FindByClubId(aMemberSubscription.OwnerId).NameStripped.Replace(" ", "");
            }
            catch (Exception lError)
            {
                AddServiceLogError(lError.Message);
            }
            return lResult;
        }
        #endregion

        /// <summary>
        /// A duplicate is reported only when the result text equals "UserEMailAndDataMatchFound",
        /// ignoring case, and at least one matching user is listed.
        /// </summary>
        private bool IsDuplicateUserMatch(CreateFacilityUserFromThirdPartyResponse aResponse)
        {
            return aResponse?.Data != null
                && String.Equals(aResponse.Data.Result, "UserEMailAndDataMatchFound", StringComparison.OrdinalIgnoreCase)
                && aResponse.Data.MatchingUsers != null && aResponse.Data.MatchingUsers.Count > 0;
        }
    }
}
