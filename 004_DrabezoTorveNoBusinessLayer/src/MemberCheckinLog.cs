using System;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public partial class Member
    {
        /// <summary>
        /// Writes a check-in of the member at a check-in point into the visit log
        /// (Member.STMEMBERLOG): the message shown, the result, extra information such as the
        /// amount charged, and who registered it. A position (the spot booked in the room) is
        /// added to the information.
        /// </summary>
        public void InsertCheckin(string aMessage, CheckInResultType aResult, string aInfo, int aCheckInPointId, string aCheckInPointName, string aCreatedBy, string aPosition = "")
        {
            if (!string.IsNullOrEmpty(aPosition))
                aInfo = string.IsNullOrEmpty(aInfo) ? aPosition : aInfo + " " + aPosition;
            int lOwnerId = CheckInOwnerId > 0 ? CheckInOwnerId : OwnerId;
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (var lCommand = new SqlCommand(@"INSERT INTO Member.STMEMBERLOG
    (member_id, visit_date, checkin_message, checkin_status, checkin_info, checkin_point_id, checkin_point_name, created_by, owner_id)
VALUES (@member_id, @visit_date, @message, @status, @info, @point_id, @point_name, @created_by, @owner_id)", lConnection))
            {
                lCommand.Parameters.AddWithValue("@member_id", MemberId);
                lCommand.Parameters.AddWithValue("@visit_date", Now);
                lCommand.Parameters.AddWithValue("@message", Truncate(aMessage ?? string.Empty, 250));
                lCommand.Parameters.AddWithValue("@status", (int)aResult);
                lCommand.Parameters.AddWithValue("@info", Truncate(aInfo ?? string.Empty, 250));
                lCommand.Parameters.AddWithValue("@point_id", aCheckInPointId);
                lCommand.Parameters.AddWithValue("@point_name", Truncate(aCheckInPointName ?? string.Empty, 50));
                lCommand.Parameters.AddWithValue("@created_by", Truncate(aCreatedBy ?? string.Empty, 50));
                lCommand.Parameters.AddWithValue("@owner_id", lOwnerId);
                lCommand.ExecuteNonQuery();
            }
        }
    }
}
