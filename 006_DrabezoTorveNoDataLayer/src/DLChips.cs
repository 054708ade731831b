/*
 * Maps chip mifare_id strings to their sequence_no in General.STCHIP, maps back the other way, and
 * reads the largest sequence_no. Each method runs one scalar query on the caller's connection. A
 * missing row and a SQL NULL both become a null result. The two lookups use TOP 1 with no ORDER
 * BY, so when several rows share a key, the query does not fix which of them answers.
 */
using System;
using Microsoft.Data.SqlClient;
using Dapper;
using System.Data;


namespace Drabezo.TorveNo.DataLayer
{
	public static class DLChips
	{
	
		private const string GetSequenceNoByMifareIdSql = "SELECT TOP 1 sequence_no FROM General.STCHIP WHERE mifare_id = @mifare_id";
		
		private const string GetMifareBySeqNoSql = "SELECT TOP 1 mifare_id FROM General.STCHIP WHERE sequence_no = @sequence_no";
		
		private const string SelectMaxSequenceNoSql = "SELECT MAX(sequence_no) FROM General.STCHIP";
		

		public static int? GetSequenceNoByMifareId(SqlConnection aConnection, string mifare_id)
		{
			// A null mifare_id could never equal a stored value in the WHERE clause, so it is
			// refused here as an argument error before any database work.
			if (mifare_id == null) { throw new System.ArgumentNullException("mifare_id"); }
			string sql = DLChips.GetSequenceNoByMifareIdSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@mifare_id", SqlDbType.NVarChar, 50, mifare_id, 0, 0);
			var result = aConnection.ExecuteScalar(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
			
			if (result != null && !(result is DBNull))
			{
				// (int?) unboxes directly, so sequence_no must arrive as an int; a bigint or
				// decimal value would throw InvalidCastException.
				return (int?) result;
			}
			return null;

		}

		public static string GetMifareBySeqNo(SqlConnection aConnection, int sequence_no)
		{
			string sql = DLChips.GetMifareBySeqNoSql;
			AdapterParameters adapterParameters;
			
			adapterParameters = new AdapterParameters();
			adapterParameters = adapterParameters.Add("@sequence_no", SqlDbType.Int, 4, sequence_no, 0, 0);
			var result = aConnection.ExecuteScalar(sql, adapterParameters, default(IDbTransaction), default(int?), CommandType.Text);
			
			if (result != null && !(result is DBNull))
			{
				// Null is returned both when no chip has this sequence_no and when its mifare_id
				// is NULL, so the caller cannot tell these cases apart.
				return (string) result;
			}
			return null;

		}

		/// <summary>
		/// MAX over an empty table gives NULL, so this returns null rather than 0, and callers must
		/// handle that before using the value in arithmetic.
		/// </summary>
		public static int? SelectMaxSequenceNo(SqlConnection aConnection)
		{
			string sql = DLChips.SelectMaxSequenceNoSql;
			var result = aConnection.ExecuteScalar(sql, null, default(IDbTransaction), default(int?), CommandType.Text);
			
			if (result != null && !(result is DBNull))
			{
				return (int?) result;
			}
			return null;

		}
	}
}
