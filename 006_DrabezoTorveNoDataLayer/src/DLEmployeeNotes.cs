using System.Data;
using Dapper;
using Microsoft.Data.SqlClient;

/// <summary>
///This is the Data Layer, it is the only class that should be referenced by your application. This class is generated.
///</summary>

namespace Drabezo.TorveNo.DataLayer
{
	public static class DLEmployeeNotes
	{
		private const string DeleteNoteSql = "DELETE FROM [Employee].[STEMPNOTE] WHERE ([note_id] = @note_id)";
		
        /// <summary>
        /// Returns the number of notes deleted, which is 0 or 1 for one id.
        /// </summary>
        public static int DeleteNote(SqlConnection aConnection, int note_id)
		{
			
            return aConnection.Execute(DeleteNoteSql
                , new AdapterParameters()
                    .Add("@note_id", SqlDbType.Int, 4, note_id, 0, 0)
                );
		}
	}
}
