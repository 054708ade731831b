using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Holds a SQL Server application lock on one workout for as long as its own connection stays
	/// open.
	/// </summary>
	internal sealed class SchemeExerciseGate : global::System.IDisposable
	{
		#region Fields

		private const int LockTimeoutMs = 15000;

		private Microsoft.Data.SqlClient.SqlConnection mConnection;
		private readonly string mResource;

		#endregion Fields

		private SchemeExerciseGate(Microsoft.Data.SqlClient.SqlConnection aConnection, string aResource)
		{
			mConnection = aConnection;
			mResource = aResource;
		}

		/// <summary>
		/// Obtain the exclusive write lock for a given workout. The returned gate
		/// releases itself in Dispose.
		/// </summary>
		/// <param name="aConnectedUser">The connected user.</param>
		/// <param name="aIsMemberScheme">True for member workouts, false for program templates.</param>
		/// <param name="aSchemeId">The workout identifier.</param>
		/// <returns>A gate, or null when the lock could not be taken.</returns>
		public static SchemeExerciseGate Enter(ConnectedUser aConnectedUser, bool aIsMemberScheme, int aSchemeId)
		{
			// Member workouts and program templates get separate prefixes, so equal ids in the two
			// kinds never block each other.
			string resource = (aIsMemberScheme ? "CPMSCHEME_" : "CPSCHEME_") + aSchemeId;

			Microsoft.Data.SqlClient.SqlConnection connection = null;
			try
			{
				connection = aConnectedUser.GetConnection();

				using (var command = new Microsoft.Data.SqlClient.SqlCommand("sp_getapplock", connection))
				{
					command.CommandType = global::System.Data.CommandType.StoredProcedure;
					// Set above the 15 second lock wait so the lock call times out on its own
					// first and reports that in its return code.
					command.CommandTimeout = 25;
					command.Parameters.AddWithValue("@Resource", resource);
					command.Parameters.AddWithValue("@LockMode", "Exclusive");
					// Session ownership ties the lock to this connection instead of a transaction,
					// so it lasts until released or the connection closes.
					command.Parameters.AddWithValue("@LockOwner", "Session");
					command.Parameters.AddWithValue("@LockTimeout", LockTimeoutMs);

					var rc = command.Parameters.Add("@rc", global::System.Data.SqlDbType.Int);
					rc.Direction = global::System.Data.ParameterDirection.ReturnValue;

					command.ExecuteNonQuery();

					// A missing return value is treated as -1, a failure; 0 and 1 both mean the
					// lock was granted.
					int code = (rc.Value is int) ? (int)rc.Value : -1;
					if (code < 0)
					{
						// Timeout or any other failure: proceed unprotected. The
						// caller stays fully functional; concurrency is best-effort.
						aConnectedUser.InsertLoggingError(
							string.Format("workout lock {0} not taken (rc {1}), save continues unlocked", resource, rc.Value),
							"SchemeExerciseGate.Enter");
						// Closing the connection here drops any session lock still held on it.
						connection.Dispose();
						return null;
					}

					return new SchemeExerciseGate(connection, resource);
				}
			}
			catch (global::System.Exception ex)
			{
				if (connection != null) try { connection.Dispose(); } catch { }
				aConnectedUser.InsertLoggingError("workout lock " + resource + ": " + ex.Message, "SchemeExerciseGate.Enter");
				return null;
			}
		}

		public void Dispose()
		{
			if (mConnection == null) return;
			try
			{
				using (var command = new Microsoft.Data.SqlClient.SqlCommand("sp_releaseapplock", mConnection))
				{
					command.CommandType = global::System.Data.CommandType.StoredProcedure;
					command.CommandTimeout = 10;
					command.Parameters.AddWithValue("@Resource", mResource);
					command.Parameters.AddWithValue("@LockOwner", "Session");
					command.ExecuteNonQuery();
				}
			}
			catch
			{
			}
			// Runs even when the release failed, and closing the connection frees a session lock
			// on its own.
			try { mConnection.Dispose(); } catch { }
			// Cleared so a second Dispose does nothing.
			mConnection = null;
		}
	}
}
