/*
 * Builds the figures for a coach dashboard. It reads four totals over one short-lived connection,
 * then loads the member-scheme activity of the past month. Each activity row becomes a
 * NotifyActivityModel that carries its loaded Member and the raw row. Rows whose member cannot be
 * loaded with a BLException are left out. Each NotifyActivityModel keeps the connected user so it
 * can format its own elapsed time later.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class CoachDashboardModel
    {
        public CoachDashboardModel(ConnectedUser aConnectedUser)
        {
            // The connection is disposed once the four totals are read. The activity query below
            // uses its own table adapter, not this connection.
            using (var localConnection = aConnectedUser.GetConnection())
            {
                TotalExercises = DLExercises.GetTotalExerciseCount(localConnection).Value;
                TotalClubWorkout = (int)DLSchemes.GetTotalClubWorkoutCount(localConnection);
                NumberOfAssignedWorkoutToMember = (int)DLMemberSchemes.GetTotalWorkOutAssignedToMember(localConnection);
                NumberOfMemberWithWorkout = (int)DLMemberSchemes.GetTotalMemberWithWorkOut(localConnection);
            }

            // The adapter is disposed in the finally block, so it is released even if the query or
            // a member load throws something other than BLException.
            STMEMBERSCHEMETableAdapter lMemberSchemeAdapter = aConnectedUser.TableAdapters.MemberSchemeTableAdapter;
            try
            {
                // The cutoff is one calendar month before the user's Now. DateTime.AddMonths
                // clamps to the last day of the shorter month when the day does not exist there.
                STMEMBERSCHEMEDataTable lMemberSchemeDataTable = lMemberSchemeAdapter.GetMemberSchemeRecentActivitiesByDate(aConnectedUser.Now.AddMonths(-1));
                // The list is created before the null check, so after a successful query it is
                // empty rather than null when no rows come back.
                NotifyActivityModel = new List<NotifyActivityModel>();
                if (lMemberSchemeDataTable != null)
                {
                    foreach (STMEMBERSCHEMERow lMemberSchemeRow in lMemberSchemeDataTable)
                    {
                        Member lMember;
                        try
                        {
                            // Only BLException is caught here. Any other exception leaves the
                            // constructor and the dashboard is not built.
                            lMember = new Member(aConnectedUser, lMemberSchemeRow.member_id, false, 0);
                        }
                        catch (BLException)
                        {
                            //Skip members that cannot be loaded
                            continue;
                        }
                        // Message is the member's full name, and employee stays null, so
                        // HasEmployee is false and HasMember is true for every entry built here.
                        NotifyActivityModel.Add(new NotifyActivityModel(aConnectedUser)
                        {
                            CreatedOn = lMemberSchemeRow.created_on,
                            Data = lMemberSchemeRow,
                            member = lMember,
                            Message = lMember.FullName,
                            employee = null,
                            Description = lMemberSchemeRow.description,
                            CreatedBy = lMemberSchemeRow.created_by
                        });
                    }
                }
            }
            finally
            {
                lMemberSchemeAdapter?.Dispose();
            }
        }

        public int TotalExercises { get; set; }
        public int TotalClubWorkout { get; set; }
        public int NumberOfAssignedWorkoutToMember { get; set; }
        public int NumberOfMemberWithWorkout { get; set; }

        public List<NotifyActivityModel> NotifyActivityModel { get; set; }
    }

    public class NotifyActivityModel
    {
        private readonly ConnectedUser mConnectUser;

        /// <summary>
        /// The connected user is kept so TimesAgo can use its clock helper and culture after
        /// construction.
        /// </summary>
        public NotifyActivityModel(ConnectedUser aConnectUser)
        {
            mConnectUser = aConnectUser;
        }

        public string Message { get; set; }

        public string TimesAgo()
        {
            // Formats the age of CreatedOn in the connected user's culture, so the text depends on
            // when it is called, not when the model was built.
            return mConnectUser.TimeAgo(CreatedOn, mConnectUser.CultureId);
        }

        public DateTime CreatedOn { get; set; }

        public Member member { get; set; }

        public Employee employee { get; set; }

        public bool HasMember => member != null;

        public bool HasEmployee => employee != null;

        public bool HasData => Data != null;

        /// <summary>
        /// On the dashboard this holds the STMEMBERSCHEMERow that the entry was built from.
        /// </summary>
        public object Data { get; set; }

        public string Description { get; set; }

        public string CreatedBy { get; set; }
    }
}
