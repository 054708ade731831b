/*
 * Checks the database connection by running a trivial server query. On any failure it logs the
 * error, shows ConnectionLostForm modally and returns false.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using ClubBarTender.My;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
	public class TestConnection
	{
      public TestConnection()
      {
      }
		internal static bool TestSqlConnection()
		{
			bool result;
			try
			{
				// The query result is discarded; success only means the round trip worked.
				string parm = "select @@SERVERNAME";
				var conn = MyProject.Application.ConnectedUser.GetConnection();
				try
				{
					using (var cmd = new Microsoft.Data.SqlClient.SqlCommand(parm, conn))
					{
						cmd.ExecuteScalar();
						result = true;
						return result;
					}
				}
				finally
				{
					// The connection is disposed whether the query succeeds or throws.
					if (conn != null)
					{
						((IDisposable)conn).Dispose();
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				MyProject.Application.AddDebugLog(ex);
				ConnectionLostForm connectionLostForm = new ConnectionLostForm();
				connectionLostForm.ShowDialog();
				connectionLostForm.Dispose();
				result = false;
				ProjectData.ClearProjectError();
			}
			return result;
		}
	}
}
