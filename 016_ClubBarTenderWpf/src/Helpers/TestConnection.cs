/*
 * Checks the signed-in user's database connection by running a trivial server-name query. On any
 * exception it logs the message, opens a connection-lost window and returns false; otherwise it
 * returns true.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Views;
using Microsoft.Data.SqlClient;
using System;
using System.Windows;

namespace Club_BarTender_Wpf.Helpers
{
    public static class TestConnection
    {
        public static bool TestSqlConnection()
        {
            App app = (App)Application.Current;
            try
            {
                string sqlstr = "SELECT @@SERVERNAME";
                using (SqlConnection con = app.ConnectedUser.GetConnection())
                {
                    using (var command = new SqlCommand(sqlstr, con))
                    {
                        // The scalar result is thrown away; only whether the round trip throws
                        // matters.
                        command.ExecuteScalar();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ((App)Application.Current).AddDebugLog(ex.Message, default(System.Drawing.Color), "TestSqlConnection");
                ConnectionLostFormUserControl connectionLostForm = new ConnectionLostFormUserControl();
                Window window = CustomPopupWindow.Create(connectionLostForm, true);
                connectionLostForm.Tag = window;
                // Show is non-modal, so false is returned while the connection-lost window is
                // still open.
                window.Show();
                return false;
            }
        }
    }
}
