/*
 * Reads and updates visit rows in Member.STMEMBERLOG through fixed SQL text, with one private
 * constant per public static method. Each method takes the caller's SqlConnection, binds named
 * parameters through AdapterParameters and hands the text to Dapper. Counts and lookups come back
 * through ExecuteScalar, updates through Execute, and CheckOut through a scalar its own batch
 * selects. The methods share no state and need no call order. The methods typed object or int?
 * return null whenever the scalar is null or DBNull.
 */
using System;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.DataLayer
{
	/// <summary>
	/// The class has no fields, only constant SQL strings and static methods, so calls share
	/// nothing but the connections passed in.
	/// </summary>
	public static class DLMemberCheckIns
	{
		#region CheckOut
		private const string CheckOutSql = "SET NOCOUNT ON;\r\nDECLARE @closed int;\r\nUPDATE Member.STMEMBERLOG\r\nSET check_out = @check_out\r\nWHERE member_id = @member_id AND check_out IS NULL AND CONVERT(date, visit_date) = CONVERT(date, @check_out);\r\nSET @closed = @@ROWCOUNT;\r\nIF @closed = 0 AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERLOG WHERE member_id = @member_id AND CONVERT(date, visit_date) = CONVERT(date, @check_out))\r\nBEGIN\r\n    UPDATE Member.STMEMBERLOG\r\n    SET check_out = @check_out\r\n    WHERE member_id = @member_id AND check_out IS NULL\r\n      AND visit_date >= DATEADD(hour, -12, @check_out) AND visit_date < CONVERT(date, @check_out);\r\n    SET @closed = @@ROWCOUNT;\r\nEND\r\nSELECT @closed;";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="check_out">check_out.</param>
		/// <param name="member_id">member_id.</param>
		/// <returns>An int</returns>
		public static int CheckOut(SqlConnection aConnection, DateTime check_out, int member_id)
		{
			int autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		String LvarQuery = CheckOutSql;
		// @check_out is the only time input: its date picks the visit day in both passes, and its
		// time sets the 12-hour look-back.
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@check_out", System.Data.SqlDbType.DateTime, 8, check_out, 0, 0)
				.Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0);
		// ExecuteScalar<int> reads the final SELECT @closed. The result is the number of rows
		// closed by whichever pass ran, or 0 when neither matched.
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar<int>(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		return autoReturnValue;
		}
		#endregion
		#region CountCheckInTodayUnique
		// One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it can seek on the
		// club's own rows instead of scanning those of every club. All clubs: the original statement.
		private const string CountCheckInTodayUniqueSql = "-- One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it can seek on the\r\n-- club's own rows instead of scanning those of every club. All clubs: the original statement.\r\nIF @owner_id = 0\r\nSELECT count(*) from\r\n(select member_id\r\nFROM Member.STMEMBERLOG\r\nWHERE \r\n CONVERT(date, visit_date) =CONVERT(date, @today)\r\nand (owner_id = @owner_id  or @owner_id = 0)\r\ngroup by member_id) as count_unique;\r\nELSE\r\nSELECT count(*) from\r\n(select member_id\r\nFROM Member.STMEMBERLOG\r\nWHERE \r\n CONVERT(date, visit_date) =CONVERT(date, @today)\r\nand (owner_id = @owner_id)\r\ngroup by member_id) as count_unique;";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="owner_id">owner_id.</param>
		/// <param name="today">today.</param>
		/// <returns>An object</returns>
		public static object CountCheckInTodayUnique(SqlConnection aConnection, int owner_id, DateTime today)
		{
			object autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		// The batch branches on @owner_id at run time: 0 counts over every owner, and any other
		// value counts only that owner's rows. Grouping by member_id and counting the groups means
		// a member who checked in three times that day counts once.
		String LvarQuery = CountCheckInTodayUniqueSql;
		// The time of day in @today is ignored: both sides go through CONVERT(date, ...), so any
		// moment of a day selects that whole day.
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@owner_id", System.Data.SqlDbType.Int, 4, owner_id, 0, 0)
				.Add("@today", System.Data.SqlDbType.DateTime, 8, today, 0, 0);
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		// A day with no visits still yields a row from COUNT(*), so the caller gets a boxed 0
		// rather than null.
		if ((autoReturnValue != null) && !(autoReturnValue is DBNull))
		{
			return autoReturnValue;
		}
		else
		{
			return null;
		}
		}
		#endregion
		#region CountMemberIdPayId
		private const string CountMemberIdPayIdSql = "SELECT    COUNT(distinct dbo.trunc(visit_date)) AS Expr1\r\nFROM       Member.STMEMBERLOG\r\nWHERE     (dbo.trunc(visit_date) BETWEEN @d1 AND @d2) \r\nAND (member_id = @member_id)\r\nAND (pay_sequence = @pay_sequence)\r\nand checkin_status in (0, 5, 10)";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="d1">d1.</param>
		/// <param name="d2">d2.</param>
		/// <param name="member_id">member_id.</param>
		/// <param name="pay_sequence">pay_sequence.</param>
		/// <returns>An object</returns>
		public static object CountMemberIdPayId(SqlConnection aConnection, DateTime d1, DateTime d2, int member_id, int? pay_sequence)
		{
			object autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		// Counts distinct days, not rows, on which the member checked in under this pay_sequence
		// with status 0, 5 or 10. BETWEEN includes both @d1 and @d2, and dbo.trunc is applied to
		// visit_date before the range test. Example: three rows on one day and one on the next
		// give 2.
		String LvarQuery = CountMemberIdPayIdSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@d1", System.Data.SqlDbType.DateTime, 0, d1, 0, 0)
				.Add("@d2", System.Data.SqlDbType.DateTime, 0, d2, 0, 0)
				.Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0)
				.Add("@pay_sequence", System.Data.SqlDbType.Int, 4, pay_sequence, 0, 0);
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		if ((autoReturnValue != null) && !(autoReturnValue is DBNull))
		{
			return autoReturnValue;
		}
		else
		{
			return null;
		}
		}
		#endregion
		#region CountReservationCheckIn
		private const string CountReservationCheckInSql = "SELECT count(*) \r\nFROM Member.STMEMBERLOG\r\nWHERE  visit_day = @date\r\nand reservation_id = @reservation_id\r\nand checkin_status = 0\r\nand booking_status = @booking_status";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="date">date.</param>
		/// <param name="reservation_id">reservation_id.</param>
		/// <param name="booking_status">booking_status.</param>
		/// <returns>An object</returns>
		public static object CountReservationCheckIn(SqlConnection aConnection, DateTime? date, int? reservation_id, string booking_status)
		{
			object autoReturnValue;
			// The null check throws ArgumentNullException before the connection is touched, so no
			// query is sent without a booking status.
			if (booking_status == null)
			{
				throw new ArgumentNullException("booking_status");
			}
		SqlConnection LvarConnection = aConnection;
		// Matches on the visit_day column rather than visit_date, and only rows with
		// checkin_status 0 for this reservation and booking status. Every matching row counts, so
		// duplicates raise the result.
		String LvarQuery = CountReservationCheckInSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@date", System.Data.SqlDbType.DateTime, 3, date, 0, 0)
				.Add("@reservation_id", System.Data.SqlDbType.Int, 4, reservation_id, 0, 0)
				.Add("@booking_status", System.Data.SqlDbType.NVarChar, 50, booking_status, 0, 0);
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		if ((autoReturnValue != null) && !(autoReturnValue is DBNull))
		{
			return autoReturnValue;
		}
		else
		{
			return null;
		}
		}
		#endregion
		#region CountUniqueCheckInsNotOut
		// dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.
		private const string CountUniqueCheckInsNotOutSql = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\n-- One club gets its own statement (and cached plan) without the OR on @owner_id = 0, so it can seek on the\r\n-- club's own rows instead of scanning those of every club. All clubs: the original statement.\r\nIF @owner_id = 0\r\nSELECT count(*) from\r\n(select member_id\r\nFROM Member.STMEMBERLOG\r\nWHERE \r\n CONVERT(date, visit_date) =CONVERT(date, @clubnow)\r\nand (owner_id = @owner_id  or @owner_id = 0) and check_out is null\r\ngroup by member_id) as count_unique;\r\nELSE\r\nSELECT count(*) from\r\n(select member_id\r\nFROM Member.STMEMBERLOG\r\nWHERE \r\n CONVERT(date, visit_date) =CONVERT(date, @clubnow)\r\nand (owner_id = @owner_id) and check_out is null\r\ngroup by member_id) as count_unique;";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="owner_id">owner_id.</param>
		/// <returns>An int?</returns>
		public static int? CountUniqueCheckInsNotOut(SqlConnection aConnection, int owner_id)
		{
			object autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		// Unlike the other day counts, the current day comes from dbo.datenow() inside the batch,
		// not from a caller parameter. Rows whose check_out is still null are visits not yet
		// closed, and each member counts once. Owner 0 again selects the all-owners branch.
		String LvarQuery = CountUniqueCheckInsNotOutSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@owner_id", System.Data.SqlDbType.Int, 4, owner_id, 0, 0);
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		// The (int) cast unboxes the COUNT(*) value, which SQL Server returns as int.
		if ((autoReturnValue != null) && !(autoReturnValue is DBNull))
		{
			return (int)autoReturnValue;
		}
		else
		{
			return null;
		}
		}
		#endregion
		#region CountVisits
		private const string CountVisitsSql = "SELECT count(*) from\r\n(select member_id\r\nFROM Member.STMEMBERLOG\r\nWHERE  visit_date >= @afrom\r\nand visit_date < @ato\r\nand owner_id = @owner_id \r\ngroup by member_id) as count_unique";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="afrom">afrom.</param>
		/// <param name="ato">ato.</param>
		/// <param name="owner_id">owner_id.</param>
		/// <returns>An int?</returns>
		public static int? CountVisits(SqlConnection aConnection, DateTime afrom, DateTime ato, int owner_id)
		{
			object autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		// The range is half-open, visit_date >= @afrom and < @ato, so midnight of one day to
		// midnight of the next covers exactly that day. Members are counted once each. Owner 0 has
		// no all-owners meaning here; it matches only rows whose owner_id is 0.
		String LvarQuery = CountVisitsSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@afrom", System.Data.SqlDbType.DateTime, 8, afrom, 0, 0)
				.Add("@ato", System.Data.SqlDbType.DateTime, 8, ato, 0, 0)
				.Add("@owner_id", System.Data.SqlDbType.Int, 4, owner_id, 0, 0);
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		if ((autoReturnValue != null) && !(autoReturnValue is DBNull))
		{
			return (int)autoReturnValue;
		}
		else
		{
			return null;
		}
		}
		#endregion
		#region GetLastVisitSuccessByLocationMemberId
		private const string GetLastVisitSuccessByLocationMemberIdSql = "select max(visit_date) from member.stmemberlog where (checkin_point_id = @checkin_point_id or @checkin_point_id =  0) and member_id = @member_id and (checkin_status = 0 or checkin_status = 5 or checkin_status = @status_remainder  or checkin_status = 13 or checkin_status = 28)";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="checkin_point_id">checkin_point_id.</param>
		/// <param name="member_id">member_id.</param>
		/// <param name="status_remainder">status_remainder.</param>
		/// <returns>An object</returns>
		public static object GetLastVisitSuccessByLocationMemberId(SqlConnection aConnection, int checkin_point_id, int member_id, int status_remainder)
		{
			object autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		// Finds the latest visit_date of the member whose status is 0, 5, 13, 28 or the caller's
		// status_remainder. A @checkin_point_id of 0 widens the search to every check-in point.
		String LvarQuery = GetLastVisitSuccessByLocationMemberIdSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@checkin_point_id", System.Data.SqlDbType.Int, 4, checkin_point_id, 0, 0)
				.Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0)
				.Add("@status_remainder", System.Data.SqlDbType.Int, 4, status_remainder, 0, 0);
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		// MAX over no matching rows yields NULL, which arrives as DBNull, so a member with no
		// successful visit gets null here.
		if ((autoReturnValue != null) && !(autoReturnValue is DBNull))
		{
			return autoReturnValue;
		}
		else
		{
			return null;
		}
		}
		#endregion
		#region IsCheckedInByCheckinClientIdInInterval
		private const string IsCheckedInByCheckinClientIdInIntervalSql = "SELECT        COUNT(*) AS checkedin\r\nFROM            Member.STMEMBERLOG\r\nWHERE        (member_id = @member_id) AND (CONVERT(date, visit_date) = @today) AND (checkin_point_id = @checkin_point_id or @checkin_point_id = 0) AND (owner_id = @owner_id or @owner_id = 0) AND (checkin_status IN (0, 5, 10, 13, 28)) AND \r\n                         (visit_date >= @datecheckfrom) AND (booking_status <> @notbookingstatus)";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="member_id">member_id.</param>
		/// <param name="today">today.</param>
		/// <param name="checkin_point_id">checkin_point_id.</param>
		/// <param name="owner_id">owner_id.</param>
		/// <param name="datecheckfrom">datecheckfrom.</param>
		/// <param name="notbookingstatus">notbookingstatus.</param>
		/// <returns>An object</returns>
		public static object IsCheckedInByCheckinClientIdInInterval(SqlConnection aConnection, int member_id, DateTime today, int checkin_point_id, int owner_id, DateTime datecheckfrom, string notbookingstatus)
		{
			object autoReturnValue;
			// notbookingstatus is required, and the check throws before any parameter is built.
			if (notbookingstatus == null)
			{
				throw new ArgumentNullException("notbookingstatus");
			}
		SqlConnection LvarConnection = aConnection;
		// SQL Server widens CONVERT(date, visit_date) to a datetime at midnight before comparing
		// it with @today. @today must therefore carry no time of day, or no row matches. A
		// @checkin_point_id or @owner_id of 0 drops that filter. visit_date >= @datecheckfrom
		// narrows the day to a later window. booking_status <> excludes one status and also drops
		// rows whose booking_status is NULL.
		String LvarQuery = IsCheckedInByCheckinClientIdInIntervalSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0)
				.Add("@today", System.Data.SqlDbType.DateTime, 1024, today, 0, 0)
				.Add("@checkin_point_id", System.Data.SqlDbType.Int, 4, checkin_point_id, 0, 0)
				.Add("@owner_id", System.Data.SqlDbType.Int, 4, owner_id, 0, 0)
				.Add("@datecheckfrom", System.Data.SqlDbType.DateTime, 8, datecheckfrom, 0, 0)
				.Add("@notbookingstatus", System.Data.SqlDbType.NVarChar, 50, notbookingstatus, 0, 0);
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		if ((autoReturnValue != null) && !(autoReturnValue is DBNull))
		{
			return autoReturnValue;
		}
		else
		{
			return null;
		}
		}
		#endregion
		#region IsCheckedInSuccess
		private const string IsCheckedInSuccessSql = "SELECT        COUNT(*) AS checkedin\r\nFROM            Member.STMEMBERLOG\r\nWHERE        (member_id = @member_id) AND (visit_day = @now) AND (check_out IS NULL) AND (checkin_status IN (0, 5, @status_with_remainder, 13, 28))";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="member_id">member_id.</param>
		/// <param name="now">now.</param>
		/// <param name="status_with_remainder">status_with_remainder.</param>
		/// <returns>An object</returns>
		public static object IsCheckedInSuccess(SqlConnection aConnection, int member_id, DateTime? now, int status_with_remainder)
		{
			object autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		// Counts today's open visits (check_out null) by the visit_day column. The statuses 0, 5,
		// 13 and 28 are fixed, and @status_with_remainder adds one more chosen by the caller. A
		// result above 0 means the member is still checked in.
		String LvarQuery = IsCheckedInSuccessSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0)
				.Add("@now", System.Data.SqlDbType.DateTime, 3, now, 0, 0)
				.Add("@status_with_remainder", System.Data.SqlDbType.Int, 0, status_with_remainder, 0, 0);
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		if ((autoReturnValue != null) && !(autoReturnValue is DBNull))
		{
			return autoReturnValue;
		}
		else
		{
			return null;
		}
		}
		#endregion
		#region IsCheckedOut
		private const string IsCheckedOutSql = "SELECT     COUNT(*) AS checkedin\r\nFROM         Member.STMEMBERLOG\r\nWHERE     (member_id = @member_id) \r\nAND  CONVERT(date, visit_date) =CONVERT(date, @now)\r\nAND (check_out IS NOT NULL)";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="member_id">member_id.</param>
		/// <param name="now">now.</param>
		/// <returns>An object</returns>
		public static object IsCheckedOut(SqlConnection aConnection, int member_id, DateTime now)
		{
			object autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		// Counts rows on the calendar date of @now that already have a check_out. Both sides are
		// converted to date, so the time of day in @now does not matter.
		String LvarQuery = IsCheckedOutSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0)
				.Add("@now", System.Data.SqlDbType.DateTime, 1024, now, 0, 0);
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		if ((autoReturnValue != null) && !(autoReturnValue is DBNull))
		{
			return autoReturnValue;
		}
		else
		{
			return null;
		}
		}
		#endregion
		#region IsVisitAlreadySubstracted
		private const string IsVisitAlreadySubstractedSql = "SELECT        COUNT(*) AS visitalreadyok\r\nFROM            Member.STMEMBERLOG\r\nWHERE        (member_id = @member_id) AND (CONVERT(date, visit_date) = CONVERT(date, @now)) AND (pay_sequence = @pay_sequence)";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="member_id">member_id.</param>
		/// <param name="now">now.</param>
		/// <param name="pay_sequence">pay_sequence.</param>
		/// <returns>An object</returns>
		public static object IsVisitAlreadySubstracted(SqlConnection aConnection, int member_id, DateTime now, int? pay_sequence)
		{
			object autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		// Counts the member's rows on the date of @now that carry this pay_sequence. A count above
		// 0 tells the caller a visit under that payment is already on record for the day.
		String LvarQuery = IsVisitAlreadySubstractedSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0)
				.Add("@now", System.Data.SqlDbType.DateTime, 1024, now, 0, 0)
				.Add("@pay_sequence", System.Data.SqlDbType.Int, 4, pay_sequence, 0, 0);
		autoReturnValue = Dapper.SqlMapper.ExecuteScalar(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		if ((autoReturnValue != null) && !(autoReturnValue is DBNull))
		{
			return autoReturnValue;
		}
		else
		{
			return null;
		}
		}
		#endregion
		#region UpdateNbrOfPersons
		// dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.
		private const string UpdateNbrOfPersonsSql = "-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.\r\nDECLARE @clubnow datetime = dbo.datenow();\r\nUPDATE Member.STMEMBERLOG\r\nset nbr_persons = @nbr_persons\r\nwhere member_id = @member_id\r\nand CONVERT(date, visit_date) = CONVERT(date, @clubnow)";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="nbr_persons">nbr_persons.</param>
		/// <param name="member_id">member_id.</param>
		/// <returns>An int</returns>
		public static int UpdateNbrOfPersons(SqlConnection aConnection, int? nbr_persons, int member_id)
		{
			int autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		// Updates every row the member has on the club's current date, not just the latest one.
		// Execute returns how many rows changed, and 0 means no visit today.
		String LvarQuery = UpdateNbrOfPersonsSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@nbr_persons", System.Data.SqlDbType.Int, 4, nbr_persons, 0, 0)
				.Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0);
		autoReturnValue = Dapper.SqlMapper.Execute(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		return autoReturnValue;
		}
		#endregion
		#region UpdateLastVisit
		private const string UpdateLastVisitSql = "UPDATE member.stmemberlog\r\nset visit_date = @visit_date, checkin_message=@checkin_message, checkin_status = @checkin_status, pay_sequence=@pay_sequence\r\nwhere member_id = @member_id\r\nand visit_date = (select max(visit_date) from member.stmemberlog\r\nwhere member_id = @member_id)";
		/// <summary>
		/// Executes the query on the specified connection.
		/// </summary>
		/// <param name="aConnection">a connection.</param>
		/// <param name="visit_date">visit_date.</param>
		/// <param name="checkin_message">checkin_message.</param>
		/// <param name="checkin_status">checkin_status.</param>
		/// <param name="pay_sequence">pay_sequence.</param>
		/// <param name="member_id">member_id.</param>
		/// <returns>An int</returns>
		public static int UpdateLastVisit(SqlConnection aConnection, DateTime visit_date, string checkin_message, int checkin_status, int? pay_sequence, int member_id)
		{
			int autoReturnValue;
		SqlConnection LvarConnection = aConnection;
		// The subquery picks the member's largest visit_date, and every row with that exact value
		// is rewritten, visit_date included. A member with no rows gives 0 from Execute.
		String LvarQuery = UpdateLastVisitSql;
		AdapterParameters LvarParameters = new AdapterParameters()
				.Add("@visit_date", System.Data.SqlDbType.DateTime, 8, visit_date, 0, 0)
				.Add("@checkin_message", System.Data.SqlDbType.NVarChar, 250, checkin_message, 0, 0)
				.Add("@checkin_status", System.Data.SqlDbType.Int, 4, checkin_status, 0, 0)
				.Add("@pay_sequence", System.Data.SqlDbType.Int, 4, pay_sequence, 0, 0)
				.Add("@member_id", System.Data.SqlDbType.Int, 4, member_id, 0, 0);
		autoReturnValue = Dapper.SqlMapper.Execute(LvarConnection, LvarQuery, LvarParameters, null, null, System.Data.CommandType.Text);
		return autoReturnValue;
		}
		#endregion
	}
}
