/*
 * Checks that the database answers a trivial query. On failure it logs the error, may force a gate
 * open, and shows a modal connection-lost dialog before returning false.
 */
using System;
using System.Net.NetworkInformation;

namespace ClubCheckIn
{
    public class TestConnection
    {

        /// <summary>
        /// If both flags are true, only gate IN opens, because the else-if skips OUT.
        /// </summary>
        internal static bool TestSqlConnection(bool aOpenGateIn = false, bool aOpenGateOut = false)
        {
            bool aValue;

            try
            {
                String aSql = "select @@SERVERNAME";
                using (var withBlock = My.MyProject.Application.ConnectedUser.GetConnection())
                using (var aCommand = new Microsoft.Data.SqlClient.SqlCommand(aSql, withBlock))
                {
                    // The scalar is ignored, so finishing without an exception is what counts as
                    // success.
                    object aResult = aCommand.ExecuteScalar();
                    aValue = true;
                }

            }
            catch (Exception ex)
            {
                My.MyProject.Forms.Main.AddLogError(ex.Message);
                // If no SQL connection, forced open gate IN
                if (aOpenGateIn)
                {
                    My.MyProject.Forms.Main.AddLog("No SQL connection: open gate IN forced");
                    My.MyProject.Forms.Main.OpenGateIn(false);
                }
                else if (aOpenGateOut)
                {
                    My.MyProject.Forms.Main.AddLog("No SQL connection: open gate OUT forced");
                    My.MyProject.Forms.Main.OpenGateOut();
                }

                ConnectionLostForm aConnectionLostForm = new ConnectionLostForm();
                // ShowDialog blocks, so false returns only after the dialog closes.
                aConnectionLostForm.ShowDialog();
                aValue = default;
            }

            return aValue;
        }
    }
}
