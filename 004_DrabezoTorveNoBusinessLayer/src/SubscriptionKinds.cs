/*
 * Reads and writes a per-subscription kind kept in an optional sub_kind column of Member.STSUB.
 * GetChosen loads every set kind into a dictionary keyed by sub_id, Get uses FromSwitch when a
 * subscription has none, and Set writes one value. Both SQL batches test for the column first, so
 * they run on a database without it.
 */
using System;
using System.Collections.Generic;

using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    // The kind behind the switch "counts as active member".
    // A database still without the column: each subscription counts as its switch says.

    public class SubscriptionKinds : BusinessObject
    {
        public SubscriptionKinds(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public static SubscriptionKind FromSwitch(bool aCountAsActiveMember)
        {
            return aCountAsActiveMember ? SubscriptionKind.Membership : SubscriptionKind.Other;
        }

        public Dictionary<int, SubscriptionKind> GetChosen()
        {
            Dictionary<int, SubscriptionKind> lReturn = new Dictionary<int, SubscriptionKind>();

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                // The SELECT sits inside EXEC so SQL Server only compiles it when the column
                // exists; written directly, the batch would fail to compile without sub_kind. Only
                // values 1 to 3 are read, so a null or any other value makes Get use the switch.
                using (SqlCommand lCommand = new SqlCommand("IF COL_LENGTH('Member.STSUB', 'sub_kind') IS NOT NULL " +
                                                            "EXEC('SELECT sub_id, sub_kind FROM Member.STSUB WHERE sub_kind IN (1, 2, 3)')", lConnection))
                {
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            lReturn[lReader.GetInt32(0)] = (SubscriptionKind)Convert.ToInt32(lReader.GetValue(1));
                        }
                    }
                }
            }

            return lReturn;
        }

        public SubscriptionKind Get(int aSubId, bool aCountAsActiveMember)
        {
            // Runs the whole GetChosen query on every call.
            return GetChosen().TryGetValue(aSubId, out SubscriptionKind lKind) ? lKind : FromSwitch(aCountAsActiveMember);
        }

        public void Set(int aSubId, SubscriptionKind aKind)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                // Without the column nothing is updated and no error is raised; the outer
                // parameters are passed on to sp_executesql for the same deferred compilation.
                using (SqlCommand lCommand = new SqlCommand("IF COL_LENGTH('Member.STSUB', 'sub_kind') IS NOT NULL " +
                                                            "EXEC sp_executesql N'UPDATE Member.STSUB SET sub_kind = @kind WHERE sub_id = @id', " +
                                                            "N'@kind tinyint, @id int', @kind = @kind, @id = @id", lConnection))
                {
                    // Sent as a byte to match the tinyint declared in the batch.
                    lCommand.Parameters.AddWithValue("@kind", (byte)aKind);
                    lCommand.Parameters.AddWithValue("@id", aSubId);
                    lCommand.ExecuteNonQuery();
                }
            }
        }
    }
}
