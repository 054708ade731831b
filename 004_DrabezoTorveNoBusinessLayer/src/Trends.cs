/*
 * Two read models over data-layer rows. Trend copies member and check-in counts out of an STTRENDS
 * row when it is built, while TrendRevenue keeps its STTRENDREVENUE row and reads through to it,
 * also writing Amount back into that row.
 */
using System;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Trend : BusinessObject
    {
        /// <summary>
        /// Not filled from the row; it stays false until a caller sets it.
        /// </summary>
        public bool IsNew { get; set; }

        public int TotalMembers { get; }
        public int ActiveMembers { get; }
        public int ActiveMembersTurnCard { get; }
        public int NumberOfCheckins { get; }
        public int OwnerId { get; }
        public DateTime CreatedOn { get; }

        public int Joiners { get; }
        public int Leavers { get; }
        public int ReJoiners { get; }
        public int ExJoiners { get; }
        public int NewJoiners { get; }

        public Trend(ConnectedUser connectedUser, DataLayer.DLGeneral.STTRENDSRow row)
        {
            this.ConnectedUser = connectedUser;
            TotalMembers = row.total_members;
            ActiveMembers = row.active_members;
            ActiveMembersTurnCard = row.active_members_turncard;
            NumberOfCheckins = row.nbr_checkins;
            OwnerId = row.owner_id;
            CreatedOn = row.created_on;

            // The five movement columns may be null, and null becomes 0; a row with no leavers
            // value gives Leavers = 0. The counts above are read directly, so a null there would
            // throw.
            Joiners = row.IsjoinersNull() ? 0: row.joiners;
            Leavers = row.IsleaversNull() ? 0 : row.leavers;
            ReJoiners = row.IsrejoinersNull() ? 0 : row.rejoiners;
            ExJoiners = row.IsexjoinersNull() ? 0 : row.exjoiners;
            NewJoiners = row.IsnewjoinersNull() ? 0 : row.newjoiners;
        }
    }

    public class TrendRevenue : BusinessObject
    {
        /// <summary>
        /// Properties read this row on every access, so later changes to it show through. Saving it
        /// is left to whoever owns the table.
        /// </summary>
        private readonly DataLayer.DLGeneral.STTRENDREVENUERow mRow;

        public TrendRevenue(ConnectedUser aConnectedUser,DataLayer.DLGeneral.STTRENDREVENUERow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public DateTime CreatedOn 
        { 
            get { return mRow.created_on; }
        }

        public decimal Amount
        {
            get { return mRow.amount; }
            // Writes into the shared row only; nothing is saved here.
            set { mRow.amount = value; }
        }

        public int PayId
        {
            get { return mRow.pay_id; }
        }

        public int OwnerId
        {
            get { return mRow.owner_id; }
        }
    }
}
