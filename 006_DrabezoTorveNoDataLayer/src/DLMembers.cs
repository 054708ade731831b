using System;
using System.Data;
using Microsoft.Data.SqlClient;
using Dapper;
using System.Linq;

namespace Drabezo.TorveNo.DataLayer
{
	/// <summary>
	/// Implements methods to make access to database members more easy.
	/// </summary>
	public static class DLMembers
	{
		/// <summary>
		/// Gets number of members.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="owner_id">Parameter is used to query T-SQL with parameter @owner_id.</param>
		/// <returns>Value corresponding to the number of members of the owner or null if return value is null.</returns>
		public static object GetCount(SqlConnection aConnection, int owner_id)
		{
			// The count comes back as object rather than int. The caller converts it.
			return aConnection.ExecuteScalar<object>(GetCountSql, new AdapterParameters().Add("@owner_id", SqlDbType.Int, 4, owner_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// The count is limited to the given owner; there is no 0-means-all rule here, unlike
		/// SelectUsersOnlineTodaySql. COUNT(*) never returns null, so a missing owner gives 0.
		/// </summary>
		private const string GetCountSql = @"SELECT COUNT(*) FROM member.STMEMBER
where owner = @owner_id";

		/// <summary>
		/// Reads member&apos;s credit.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id. (> 0).</param>
		/// <returns>Value of type money corresponding to member&apos;s credit or null if return value is null.</returns>
		public static decimal? GetCredit(SqlConnection aConnection, int member_id)
		{
			return aConnection.ExecuteScalar<decimal?>(GetCreditSql, new AdapterParameters().Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// A member_id that does not exist and a stored null credit both give null, so the two
		/// cases cannot be told apart here.
		/// </summary>
		private const string GetCreditSql = @"SELECT credit FROM Member.STMEMBER WHERE (member_id = @member_id)";

		/// <summary>
		/// Gets max member id for mobile.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="mobile">Parameter is used to query T-SQL with parameter @mobile. (Maximum length = 50).</param>
		/// <returns>Value of type corresponding to member id or null if return value is null.</returns>
		public static int? GetMemberIdByMobile(SqlConnection aConnection, string mobile)
		{
			// The mobile value is passed through unchanged. A null parameter matches no row
			// through LIKE, so the result is null.
			return aConnection.ExecuteScalar<int?>(GetMemberIdByMobileSql, new AdapterParameters().Add("@mobile", SqlDbType.NVarChar, 50, mobile, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// The value is matched with LIKE, so % and _ in the mobile number act as wildcards.
		/// Without wildcards it behaves as an equality match. If several members match, the highest
		/// member_id is returned.
		/// </summary>
		private const string GetMemberIdByMobileSql = @"SELECT max(member_id) FROM Member.STMEMBER WHERE (mobile_nbr LIKE @mobile)";

		/// <summary>
		/// Gets next free member id from a range.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="max_member_id">Parameter is used to query T-SQL with parameter @max_member_id. (Maximum value = 2147483647).</param>
		/// <param name="min_member_id">Parameter is used to query T-SQL with parameter @min_member_id. (Maximum value = 2147483647).</param>
		/// <param name="owner_id">Parameter is used to query T-SQL with parameter @owner_id. (Maximum value = 2147483647).</param>
		/// <returns>Value of type corresponding to member id or null if return value is null.</returns>
		public static int? GetNextFreeMemberIdFromTo(SqlConnection aConnection, int max_member_id, int min_member_id, int owner_id)
		{
			// The parameters are added in the order max, min, owner. The query binds them by name,
			// so the order does not matter to SQL Server.
			return aConnection.ExecuteScalar<int?>(GetNextFreeMemberIdFromToSql, new AdapterParameters().Add("@max_member_id", SqlDbType.Int, 4, max_member_id, 0, 0).Add("@min_member_id", SqlDbType.Int, 4, min_member_id, 0, 0).Add("@owner_id", SqlDbType.Int, 4, owner_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// The result is the highest used id in [min, max) plus one, not the first gap in the
		/// range. For example, with ids 100, 101 and 105 in [100, 200), it returns 106. If the
		/// owner has no id in the range, MAX gives null, so the result is null rather than
		/// min_member_id, and the caller has to supply the start value. If the highest used id is
		/// max_member_id - 1, the result equals max_member_id, which lies outside the range.
		/// </summary>
		private const string GetNextFreeMemberIdFromToSql = @"SELECT MAX(member_id) + 1 FROM Member.STMEMBER where member_id < @max_member_id and member_id >= @min_member_id
and owner = @owner_id";

		/// <summary>
		/// Obtener la proxima id de cliente con un limite.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="max_member_id">Parameter is used to query T-SQL with parameter @max_member_id. (Maximum value = 2147483647).</param>
		/// <param name="owner_id">Parameter is used to query T-SQL with parameter @owner_id. (Maximum value = 2147483647).</param>
		/// <returns>Value of type corresponding to member id or null if return value is null.</returns>
		public static object GetNextMemberIdLimited(SqlConnection aConnection, int max_member_id, int owner_id)
		{
			// The result is returned as object. A null MAX comes back as null or as DBNull
			// depending on how the scalar is mapped, so the caller has to handle both before
			// converting.
			return aConnection.ExecuteScalar<object>(GetNextMemberIdLimitedSql, new AdapterParameters().Add("@max_member_id", SqlDbType.Int, 4, max_member_id, 0, 0).Add("@owner_id", SqlDbType.Int, 4, owner_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// This has no lower bound, so any id of the owner below max_member_id counts. For example,
		/// with ids 5 and 900 and a max of 1000, it returns 901. It returns null when the owner has
		/// no id below the limit.
		/// </summary>
		private const string GetNextMemberIdLimitedSql = @"SELECT MAX(member_id) + 1 FROM Member.STMEMBER where member_id < @max_member_id
and owner = @owner_id";

		/// <summary>
		/// Increments counter last visit.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="last_visit">Parameter is used to query T-SQL with parameter @last_visit.</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int IncrementCounterLastVisit(SqlConnection aConnection, DateTime last_visit, int member_id)
		{
			return aConnection.Execute(IncrementCounterLastVisitSql, new AdapterParameters().Add("@last_visit", SqlDbType.DateTime, 8, last_visit, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// The increment is done in SQL on the current column value, so two concurrent visits both
		/// count. If count_visits is null, the sum stays null and the counter never starts.
		/// </summary>
		private const string IncrementCounterLastVisitSql = @"UPDATE Member.STMEMBER
SET count_visits = count_visits + 1,
last_visit = @last_visit
WHERE (member_id = @member_id)";

		/// <summary>
		/// Subir points a un miembro.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="extra_points">Parameter is used to query T-SQL with parameter @extra_points.</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int RaisePoints(SqlConnection aConnection, int extra_points, int member_id)
		{
			return aConnection.Execute(RaisePointsSql, new AdapterParameters().Add("@extra_points", SqlDbType.Int, 4, extra_points, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// The points are added in SQL, so concurrent raises do not overwrite each other. A
		/// negative extra_points lowers the balance. A null points column stays null after the
		/// addition.
		/// </summary>
		private const string RaisePointsSql = @"UPDATE Member.STMEMBER
SET points=points  +  @extra_points
WHERE (member_id = @member_id)";

		/// <summary>
		/// Remove deleted parent member ids.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int RemoveDeletedParentMemberIds(SqlConnection aConnection, int? member_id)
		{
			// The parameter is a nullable int. With null, `parent_member_id = null` matches no row
			// under standard null handling, so nothing is changed.
			return aConnection.Execute(RemoveDeletedParentMemberIdsSql, new AdapterParameters().Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// Every child row whose parent_member_id points at the given member is detached. This has
		/// to run before or together with deleting that member, or children keep pointing at a
		/// missing id.
		/// </summary>
		private const string RemoveDeletedParentMemberIdsSql = @"UPDATE [Member].[STMEMBER] SET [parent_member_id] = null WHERE parent_member_id = @member_id";

		/// <summary>
		/// Selects first multi club member id.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <returns>Value of type corresponding to member id or null if return value is null.</returns>
		public static int? SelectFirstMultiClubMemberId(SqlConnection aConnection)
		{
			return aConnection.ExecuteScalar<int?>(SelectFirstMultiClubMemberIdSql, commandType: CommandType.Text);
		}

		/// <summary>
		/// The lowest member_id in the whole table, regardless of owner. It is null when the table
		/// is empty. This is the starting point for walking with SelectNextMultiClubMemberId.
		/// </summary>
		private const string SelectFirstMultiClubMemberIdSql = @"SELECT MIN(member_id)  FROM Member.STMEMBER";

		/// <summary>
		/// Selects member id by facebook id.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="fb_id">Parameter is used to query T-SQL with parameter @fb_id. (Maximum length = 20).</param>
		/// <returns>Value of type corresponding to member id or null if return value is null.</returns>
		public static int? SelectMemberIdByFacebookId(SqlConnection aConnection, string fb_id)
		{
			return aConnection.ExecuteScalar<int?>(SelectMemberIdByFacebookIdSql, new AdapterParameters().Add("@fb_id", SqlDbType.NVarChar, 20, fb_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// When several members carry the same fb_id, the highest member_id is returned. No match
		/// gives null.
		/// </summary>
		private const string SelectMemberIdByFacebookIdSql = @"SELECT max(member_id) FROM Member.STMEMBER WHERE (fb_id = @fb_id)";

		/// <summary>
		/// Selects max member id by nation id.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="national_id">Parameter is used to query T-SQL with parameter @national_id. (Maximum length = 20).</param>
		/// <returns>Value of type corresponding to member id or null if return value is null.</returns>
		public static int? SelectMemberIdByNationalId(SqlConnection aConnection, string national_id)
		{
			return aConnection.ExecuteScalar<int?>(SelectMemberIdByNationalIdSql, new AdapterParameters().Add("@national_id", SqlDbType.NVarChar, 20, national_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// When several members carry the same national_id, the highest member_id is returned. No
		/// match gives null.
		/// </summary>
		private const string SelectMemberIdByNationalIdSql = @"SELECT max(member_id) FROM Member.STMEMBER WHERE (national_id = @national_id)";

		/// <summary>
		/// Select nezt member id.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Value of type corresponding to member id or null if return value is null.</returns>
		public static int? SelectNextMultiClubMemberId(SqlConnection aConnection, int member_id)
		{
			return aConnection.ExecuteScalar<int?>(SelectNextMultiClubMemberIdSql, new AdapterParameters().Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// The next id strictly above member_id across all owners, so gaps in the numbering are
		/// skipped. It returns null past the last member, which ends a forward walk.
		/// </summary>
		private const string SelectNextMultiClubMemberIdSql = @"select min(member_id) from member.stmember where member_id > @member_id";

		/// <summary>
		/// Selects previous multi club member id.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Value of type corresponding to member id or null if return value is null.</returns>
		public static int? SelectPreviousMultiClubMemberId(SqlConnection aConnection, int member_id)
		{
			return aConnection.ExecuteScalar<int?>(SelectPreviousMultiClubMemberIdSql, new AdapterParameters().Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// The previous id strictly below member_id across all owners. It returns null before the
		/// first member.
		/// </summary>
		private const string SelectPreviousMultiClubMemberIdSql = @"select max(member_id) from member.stmember where member_id < @member_id";

		/// <summary>
		/// Selects users online today.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="now">Parameter is used to query T-SQL with parameter @now. (Minimum value = 01/01/1753 00:00:00).</param>
		/// <param name="owner_id">Parameter is used to query T-SQL with parameter @owner_id. (Maximum value = 2147483647).</param>
		/// <returns>Value corresponding to the number of members online today or null if return value is null.</returns>
		public static object SelectUsersOnlineToday(SqlConnection aConnection, DateTime now, int owner_id)
		{
			// The size given for @now is 1024 while every other DateTime parameter uses 8.
			// DateTime is a fixed-size type, so the size does not limit the value that is sent.
			return aConnection.ExecuteScalar<object>(SelectUsersOnlineTodaySql, new AdapterParameters().Add("@now", SqlDbType.DateTime, 1024, now, 0, 0).Add("@owner_id", SqlDbType.Int, 4, owner_id, 0, 0), commandType: CommandType.Text);
		}

		private const string SelectUsersOnlineTodaySql = @"select count(*) from member.stmember
where convert(date,last_web_session) = convert(date, @now)
and (@owner_id  = 0 or owner = @owner_id)";

		/// <summary>
		/// Update member app info.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="app_os_info">Parameter is used to query T-SQL with parameter @app_os_info. (Maximum length = 20).</param>
		/// <param name="last_app_session">Parameter is used to query T-SQL with parameter @last_app_session.</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateAppInfo(SqlConnection aConnection, string app_os_info, DateTime? last_app_session, int member_id)
		{
			// A null last_app_session clears the stored session time.
			return aConnection.Execute(UpdateAppInfoSql, new AdapterParameters().Add("@app_os_info", SqlDbType.NVarChar, 20, app_os_info, 0, 0).Add("@last_app_session", SqlDbType.DateTime, 8, last_app_session, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateAppInfoSql = @"UPDATE [Member].[STMEMBER] 
SET app_os_info =@app_os_info , last_app_session = @last_app_session 
WHERE [member_id] = @member_id";

		/// <summary>
		/// Update Bloqued.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="block">Parameter is used to query T-SQL with parameter @block. (Maximum value = 255).</param>
		/// <param name="block_message">Parameter is used to query T-SQL with parameter @block_message. (Maximum length = 250).</param>
		/// <param name="datenow">Parameter is used to query T-SQL with parameter @datenow. (Minimum value = 01/01/1753 00:00:00).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateBlocked(SqlConnection aConnection, bool block, string block_message, DateTime? datenow, int member_id)
		{
			return aConnection.Execute(UpdateBlockedSql, new AdapterParameters().Add("@block", SqlDbType.Bit, 1, block, 0, 0).Add("@block_message", SqlDbType.NVarChar, 250, block_message, 0, 0).Add("@datenow", SqlDbType.DateTime, 8, datenow, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// block and block_message are written together, so unblocking with a null message also
		/// clears the old text. last_modified is set from datenow, not from the server clock.
		/// </summary>
		private const string UpdateBlockedSql = @"UPDATE [Member].[STMEMBER] SET[block] = @block, block_message=@block_message, last_modified = @datenow WHERE [member_id] = @member_id";

		/// <summary>
		/// Update blocked until.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="blocked_until">Parameter is used to query T-SQL with parameter @blocked_until. (Minimum value = 01/01/1753 00:00:00).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateBlockedUntil(SqlConnection aConnection, DateTime? blocked_until, int member_id)
		{
			return aConnection.Execute(UpdateBlockedUntilSql, new AdapterParameters().Add("@blocked_until", SqlDbType.DateTime, 8, blocked_until, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// This only sets the end date of the reservation block. It does not touch the block flag
		/// set by UpdateBlocked. Null clears the end date.
		/// </summary>
		private const string UpdateBlockedUntilSql = @"UPDATE    Member.STMEMBER
SET              block_reservations_end = @blocked_until
WHERE     (member_id = @member_id)";

		/// <summary>
		/// Update company_info sepa.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="company_info">Parameter is used to query T-SQL with parameter @company_info. (Maximum length = 2147483647).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateCompanySepa(SqlConnection aConnection, string company_info, int member_id)
		{
			// Passing Int32.MaxValue as the size maps to nvarchar(max), so company_info has no
			// length limit on the client side.
			return aConnection.Execute(UpdateCompanySepaSql, new AdapterParameters().Add("@company_info", SqlDbType.NVarChar, Int32.MaxValue, company_info, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateCompanySepaSql = @"UPDATE       Member.STMEMBER
SET               company_info = @company_info
WHERE        (member_id = @member_id)";

		/// <summary>
		/// Update counter visits.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="count_visits">Parameter is used to query T-SQL with parameter @count_visits.</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateCountVisits(SqlConnection aConnection, int count_visits, int member_id)
		{
			// This overwrites the counter with an absolute value. A concurrent
			// IncrementCounterLastVisit that runs between the caller reading the counter and this
			// write is lost.
			return aConnection.Execute(UpdateCountVisitsSql, new AdapterParameters().Add("@count_visits", SqlDbType.Int, 4, count_visits, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateCountVisitsSql = @"UPDATE  Member.STMEMBER
SET count_visits = @count_visits 
where member_id = @member_id";

		/// <summary>
		/// Reads barcode.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="member_id">Lee barcode desde un cliente.</param>
		/// <returns>Value of type corresponding to barcode or null if return value is null.</returns>
		public static string GetBarcode(SqlConnection aConnection, int member_id)
		{
			// A missing member and a null barcode both give null.
			return aConnection.ExecuteScalar<string>(GetBarcodeSql, new AdapterParameters().Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string GetBarcodeSql = @"SELECT barcode FROM Member.STMEMBER WHERE member_id = @member_id";

		/// <summary>
		/// Update email.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="email_address">Parameter is used to query T-SQL with parameter @email_address. (Maximum length = 500).</param>
		/// <param name="datenow">Parameter is used to query T-SQL with parameter @datenow. (Minimum value = 01/01/1753 00:00:00). In data layers this is the date time now. </param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateEmail(SqlConnection aConnection, string email_address, DateTime? datenow, int member_id)
		{
			// datenow is written to last_modified as given. Passing null clears last_modified.
			return aConnection.Execute(UpdateEmailSql, new AdapterParameters().Add("@email_address", SqlDbType.NVarChar, 500, email_address, 0, 0).Add("@datenow", SqlDbType.DateTime, 8, datenow, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// Changing the address also clears email_validated, so any new address needs validating
		/// again. Writing the same address again clears it too.
		/// </summary>
		private const string UpdateEmailSql = @"UPDATE Member.STMEMBER
 SET email_address = @email_address , last_modified = @datenow, email_validated = null WHERE (member_id = @member_id)";

		/// <summary>
		/// Updates email validated.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="email_validated">Parameter is used to query T-SQL with parameter @email_validated. (Minimum value = 01/01/1753 00:00:00). </param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateEmailValidated(SqlConnection aConnection, DateTime? email_validated, int member_id)
		{
			return aConnection.Execute(UpdateEmailValidatedSql, new AdapterParameters().Add("@email_validated", SqlDbType.DateTime, 8, email_validated, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateEmailValidatedSql = @"UPDATE [Member].[STMEMBER] SET email_validated = @email_validated WHERE member_id = @member_id";

		/// <summary>
		/// Updates member&apos;s last visit.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="last_visit">Parameter is used to query T-SQL with parameter @last_visit.</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdatelastVisit(SqlConnection aConnection, DateTime last_visit, int member_id)
		{
			return aConnection.Execute(UpdatelastVisitSql, new AdapterParameters().Add("@last_visit", SqlDbType.DateTime, 8, last_visit, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdatelastVisitSql = @"UPDATE Member.STMEMBER
SET last_visit = @last_visit
WHERE (member_id = @member_id) ";

		/// <summary>
		/// Updates mobile validated.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="mobile_validated">Parameter is used to query T-SQL with parameter @mobile_validated. (Minimum value = 01/01/1753 00:00:00).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateMobileValidated(SqlConnection aConnection, DateTime? mobile_validated, int member_id)
		{
			return aConnection.Execute(UpdateMobileValidatedSql, new AdapterParameters().Add("@mobile_validated", SqlDbType.DateTime, 8, mobile_validated, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateMobileValidatedSql = @"UPDATE [Member].[STMEMBER] SET mobile_validated = @mobile_validated WHERE member_id = @member_id";

		/// <summary>
		/// Update Newsletter.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="newsletter">Parameter is used to query T-SQL with parameter @newsletter. (Maximum value = 255).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateNewsletter(SqlConnection aConnection, bool newsletter, int member_id)
		{
			// The value is sent as a bit, so true is stored as 1 and false as 0.
			return aConnection.Execute(UpdateNewsletterSql, new AdapterParameters().Add("@newsletter", SqlDbType.Bit, 1, newsletter, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateNewsletterSql = @"UPDATE [Member].[STMEMBER] SET [newsletter] = @newsletter WHERE (member_id = @member_id)";

		/// <summary>
		/// Update Online activated date.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="online_activated">Parameter is used to query T-SQL with parameter @online_activated. (Minimum value = 01/01/1753 00:00:00).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateOnlineActivated(SqlConnection aConnection, DateTime? online_activated, int member_id)
		{
			return aConnection.Execute(UpdateOnlineActivatedSql, new AdapterParameters().Add("@online_activated", SqlDbType.DateTime, 8, online_activated, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateOnlineActivatedSql = @"UPDATE [Member].[STMEMBER] SET   online_activated= @online_activated WHERE member_id = @member_id";

		/// <summary>
		/// Update Online status.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="online_status">Parameter is used to query T-SQL with parameter @online_status.</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateOnlineStatus(SqlConnection aConnection, int? online_status, int member_id)
		{
			// A null online_status clears the column.
			return aConnection.Execute(UpdateOnlineStatusSql, new AdapterParameters().Add("@online_status", SqlDbType.Int, 4, online_status, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateOnlineStatusSql = @"UPDATE [Member].[STMEMBER] SET   [online_status] = @online_status WHERE member_id = @member_id";

		/// <summary>
		/// Update Owner.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="owner_id">Parameter is used to query T-SQL with parameter @owner_id.</param>
		/// <param name="datenow">Parameter is used to query T-SQL with parameter @datenow. (Minimum value = 01/01/1753 00:00:00).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateOwner(SqlConnection aConnection, int owner_id, DateTime? datenow, int member_id)
		{
			// Moving a member to another owner changes which owner counts and id ranges include
			// it, such as GetCount and the next-free id queries.
			return aConnection.Execute(UpdateOwnerSql, new AdapterParameters().Add("@owner_id", SqlDbType.Int, 4, owner_id, 0, 0).Add("@datenow", SqlDbType.DateTime, 8, datenow, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateOwnerSql = @"UPDATE [Member].[STMEMBER] SET owner = @owner_id, last_modified = @datenow WHERE (member_id = @member_id)";

		/// <summary>
		/// Update Password.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="password">Parameter is used to query T-SQL with parameter @password. (Maximum length = 100).</param>
		/// <param name="salt">Parameter is used to query T-SQL with parameter @salt. (Maximum length = 100).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdatePassword(SqlConnection aConnection, string password, string salt, int member_id)
		{
			// Both values are nvarchar(100). Longer strings are cut off or rejected by the client
			// before they are sent.
			return aConnection.Execute(UpdatePasswordSql, new AdapterParameters().Add("@password", SqlDbType.NVarChar, 100, password, 0, 0).Add("@salt", SqlDbType.NVarChar, 100, salt, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// The password and salt are written in one statement so they always change together.
		/// Whatever form they arrive in is stored as given.
		/// </summary>
		private const string UpdatePasswordSql = @"UPDATE [Member].[STMEMBER] SET[password] = @password, salt =@salt WHERE [member_id] = @member_id";

		/// <summary>
		/// Update reminder.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="reminder">Parameter is used to query T-SQL with parameter @reminder.</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateReminder(SqlConnection aConnection, int reminder, int member_id)
		{
			return aConnection.Execute(UpdateReminderSql, new AdapterParameters().Add("@reminder", SqlDbType.Int, 4, reminder, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateReminderSql = @"UPDATE  Member.STMEMBER
SET reminder= @reminder
where member_id = @member_id";

		/// <summary>
		/// Update Retention Status Id.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="ret_statusid">Parameter is used to query T-SQL with parameter @ret_statusid.</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateRetentionStatusId(SqlConnection aConnection, int? ret_statusid, int member_id)
		{
			// A null ret_statusid clears the retention status.
			return aConnection.Execute(UpdateRetentionStatusIdSql, new AdapterParameters().Add("@ret_statusid", SqlDbType.Int, 4, ret_statusid, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateRetentionStatusIdSql = @"UPDATE [Member].[STMEMBER] SET   [retention_status_id] = @ret_statusid WHERE member_id = @member_id";

		/// <summary>
		/// Update sepa status.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="sepa_mandate_status">Parameter is used to query T-SQL with parameter @sepa_mandate_status.</param>
		/// <param name="sepa_mandate_code">Parameter is used to query T-SQL with parameter @sepa_mandate_code. (Maximum length = 20).</param>
		/// <param name="sepa_mandate_status_timestamp">Parameter is used to query T-SQL with parameter @sepa_mandate_status_timestamp. (Minimum value = 01/01/1753 00:00:00).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateSepaStatus(SqlConnection aConnection, int? sepa_mandate_status, string sepa_mandate_code, DateTime? sepa_mandate_status_timestamp, int member_id)
		{
			return aConnection.Execute(UpdateSepaStatusSql, new AdapterParameters().Add("@sepa_mandate_status", SqlDbType.Int, 4, sepa_mandate_status, 0, 0).Add("@sepa_mandate_code", SqlDbType.NVarChar, 20, sepa_mandate_code, 0, 0).Add("@sepa_mandate_status_timestamp", SqlDbType.DateTime, 8, sepa_mandate_status_timestamp, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// The mandate status, code and timestamp are replaced together. Nulls clear the
		/// corresponding columns.
		/// </summary>
		private const string UpdateSepaStatusSql = @"UPDATE [Member].[STMEMBER] 
SET  
[sepa_mandate_status] = @sepa_mandate_status,
[sepa_mandate_code] = @sepa_mandate_code, 
[sepa_mandate_status_timestamp] = @sepa_mandate_status_timestamp 
WHERE member_id = @member_id";

		/// <summary>
		/// Update Settings.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="settings">Parameter is used to query T-SQL with parameter @settings. (Maximum length = 100).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateSettings(SqlConnection aConnection, string settings, int member_id)
		{
			return aConnection.Execute(UpdateSettingsSql, new AdapterParameters().Add("@settings", SqlDbType.NVarChar, 100, settings, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateSettingsSql = @"UPDATE [Member].[STMEMBER] SET settings =@settings WHERE [member_id] = @member_id";

		/// <summary>
		/// Update telephone number.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="telephone_nbr">Parameter is used to query T-SQL with parameter @telephone_nbr. (Maximum length = 50).</param>
		/// <param name="datenow">Parameter is used to query T-SQL with parameter @datenow. (Minimum value = 01/01/1753 00:00:00). In data layers this is the date time now. </param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateTelephoneNbr(SqlConnection aConnection, string telephone_nbr, DateTime? datenow, int member_id)
		{
			return aConnection.Execute(UpdateTelephoneNbrSql, new AdapterParameters().Add("@telephone_nbr", SqlDbType.NVarChar, 50, telephone_nbr, 0, 0).Add("@datenow", SqlDbType.DateTime, 8, datenow, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateTelephoneNbrSql = @"UPDATE Member.STMEMBER
 SET telephone_nbr = @telephone_nbr, last_modified = @datenow WHERE (member_id = @member_id)";

		/// <summary>
		/// Update Terms Agreement.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="dateterms">Parameter is used to query T-SQL with parameter @dateterms. (Minimum value = 01/01/1753 00:00:00).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateTermsAgreement(SqlConnection aConnection, DateTime? dateterms, int member_id)
		{
			return aConnection.Execute(UpdateTermsAgreementSql, new AdapterParameters().Add("@dateterms", SqlDbType.DateTime, 8, dateterms, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateTermsAgreementSql = @"UPDATE  Member.STMEMBER
SET terms_agreement = @dateterms
where member_id = @member_id";

		/// <summary>
		/// Update TGS interface.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="tgs_interface_status">Parameter is used to query T-SQL with parameter @tgs_interface_status.</param>
		/// <param name="tgs_user_id">Parameter is used to query T-SQL with parameter @tgs_user_id. (Maximum length = 50).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateTGSInterface(SqlConnection aConnection, int? tgs_interface_status, string tgs_user_id, int member_id)
		{
			// Both TGS fields are overwritten together. Nulls clear them.
			return aConnection.Execute(UpdateTGSInterfaceSql, new AdapterParameters().Add("@tgs_interface_status", SqlDbType.Int, 4, tgs_interface_status, 0, 0).Add("@tgs_user_id", SqlDbType.NVarChar, 50, tgs_user_id, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateTGSInterfaceSql = @"UPDATE [Member].[STMEMBER] SET tgs_interface_status = @tgs_interface_status, tgs_user_id = @tgs_user_id WHERE (member_id = @member_id)";

		/// <summary>
		/// Update Web session.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateWebSession(SqlConnection aConnection, int member_id)
		{
			return aConnection.Execute(UpdateWebSessionSql, new AdapterParameters().Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		private const string UpdateWebSessionSql = @"-- dbo.datenow() instead of GETDATE(): Azure SQL runs in UTC, the data is club time. Once instead of per row.
DECLARE @clubnow datetime = dbo.datenow();
UPDATE [Member].[STMEMBER] SET [last_web_session] = @clubnow WHERE [member_id] = @member_id";

		/// <summary>
		/// Reads maximum member_id with specified barcode.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="barcode">Parameter is used to query T-SQL with parameter @barcode. (Maximum length = 50).</param>
		/// <returns>Value of type corresponding to member_id or null if return value is null.</returns>
		public static int? GetMemberIdByBarcode(SqlConnection aConnection, string barcode)
		{
			// A null barcode is rejected outright.
			if (barcode == null) throw new ArgumentNullException("barcode");
			// A barcode that is empty or only whitespace returns null here and never reaches the
			// query. Without this check it could match rows stored with an empty barcode. Only the
			// check trims; the untrimmed value is what gets sent.
			if (barcode.Trim().Length == 0)
				return null;
			return aConnection.ExecuteScalar<int?>(GetMemberIdByBarcodeSql, new AdapterParameters().Add("@barcode", SqlDbType.NVarChar, 50, barcode, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// If several members share a barcode, the highest member_id wins. No match gives null.
		/// </summary>
		private const string GetMemberIdByBarcodeSql = @"SELECT max(member_id) FROM Member.STMEMBER WHERE (barcode = @barcode)";

		/// <summary>
		/// Get member id by Barcode he checks all clubs
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="barcode">Parameter is used to query T-SQL with parameter @barcode. (Maximum length = 50).</param>
		/// <returns>Value of type corresponding to member_id or null if return value is null.</returns>
		public static int? GetMemberIdByBarcodeAll(SqlConnection aConnection, string barcode)
		{
			// The rules match GetMemberIdByBarcode. A null barcode throws, and a blank or
			// whitespace-only barcode returns null without touching the database.
			if (barcode == null) throw new ArgumentNullException("barcode");
			if (barcode.Trim().Length == 0)
				return null;
			return aConnection.ExecuteScalar<int?>(GetMemberIdByBarcodeAllSql, new AdapterParameters().Add("@barcode", SqlDbType.NVarChar, 50, barcode, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// Both halves of the UNION run the same query, so the outer max returns the same value as
		/// GetMemberIdByBarcodeSql. When no barcode matches, the result is null.
		/// </summary>
		private const string GetMemberIdByBarcodeAllSql = @"select max(a.b) as member_id from 
(SELECT max(member_id) b FROM Member.STMEMBER WHERE (barcode = @barcode)
union
SELECT max(member_id) b FROM Member.STMEMBER WHERE (barcode = @barcode))  a";

		/// <summary>
		/// Obtener la proxima id de usuario sin limite.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <returns>Value of type corresponding to member id or null if return value is null.</returns>
		public static int? GetNextFreeMemberId(SqlConnection aConnection)
		{
			// A null result means the table is empty. The caller must choose the first id in that
			// case.
			return aConnection.ExecuteScalar<int?>(GetNextFreeMemberIdSql, commandType: CommandType.Text);
		}

		/// <summary>
		/// This takes the highest id in the whole table across all owners, plus one. An empty table
		/// gives null, not 1. Two callers reading it before either inserts get the same id. In that
		/// case the second InsertMember fails only if member_id is unique in the table.
		/// </summary>
		private const string GetNextFreeMemberIdSql = @"SELECT MAX(member_id) + 1 FROM Member.STMEMBER";

		/// <summary>
		/// Get picture.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Value of type corresponding to foto cliente.</returns>
		public static byte[] GetPicture(SqlConnection aConnection, int member_id)
		{
			// Returns null when the member does not exist or has no picture. The whole value is
			// read into memory.
			return aConnection.ExecuteScalar<byte[]>(GetPictureSql, new AdapterParameters().Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// The picture is read separately because FillByMemberIdSql selects only picture_hash, not
		/// the picture itself.
		/// </summary>
		private const string GetPictureSql = @"SELECT picture FROM Member.STMEMBER WHERE (member_id = @member_id)";

		/// <summary>
		/// Fills member by member_id.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of loaded rows.</returns>
		public static int FillByMemberId(SqlConnection aConnection, DLMember.STMEMBERDataTable aTable, int member_id)
		{
			// The table is emptied first so the result holds only this member's row, even when no
			// row is found.
			aTable.Clear();
			using (var reader = aConnection.ExecuteReader(FillByMemberIdSql, new AdapterParameters().Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text))
			{
				// Load merges by primary key, if the table defines one. Clearing the table
				// beforehand keeps old rows from surviving.
				aTable.Load(reader);
				// Returns 0 when the member_id does not exist and 1 otherwise, as long as
				// member_id identifies a single row.
				return aTable.Rows.Count;
			}
		}

		/// <summary>
		/// The column list has to match the columns of DLMember.STMEMBERDataTable. Columns that the
		/// table does not define are added to it by Load.
		/// </summary>
		private const string FillByMemberIdSql = @"SELECT Guid, app_os_info, barcode, birthday, block, block_message, block_reservations_end, city, company_address, company_city, company_email, company_info, company_name, company_zip, count_visits, country_code, created_by, created_on, credit, email_address, email_validated, fb_id, fin_account_nbr, fin_company, fin_dom_nbr, fin_vat_nbr, first_sepa, info_1, info_10, info_11, info_12, info_13, info_14, info_15, info_16, info_17, info_18, info_19, info_2, info_20, info_21, info_22, info_23, info_24, info_25, info_26, info_27, info_28, info_29, info_3, info_30, info_4, info_5, info_6, info_7, info_8, info_9, interfaced_member_id, lang_id, last_app_session, last_modified, last_visit, last_web_session, length, male, member_id, message, message_end, message_type, mobile_nbr, mobile_validated, name, national_id, newsletter, note, online_activated, online_status, owner, parent_member_id, password, picture_hash, points, reminder, retention_status_id, salt, sepa_amendment, sepa_mandate_code, sepa_mandate_id, sepa_mandate_status, sepa_mandate_status_timestamp, sepa_signature, settings, sportmed_number, status_id, street, surname, telephone_nbr, terms_agreement, tgs_interface_status, tgs_user_id, webshop_id, zip FROM Member.STMEMBER WHERE (member_id = @member_id)";

		/// <summary>
		/// Insert Member.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <param name="name">Parameter is used to query T-SQL with parameter @name. (Maximum length = 50).</param>
		/// <param name="surname">Parameter is used to query T-SQL with parameter @surname. (Maximum length = 50).</param>
		/// <param name="street">Parameter is used to query T-SQL with parameter @street. (Maximum length = 50).</param>
		/// <param name="city">Parameter is used to query T-SQL with parameter @city. (Maximum length = 50).</param>
		/// <param name="zip">Parameter is used to query T-SQL with parameter @zip. (Maximum length = 50).</param>
		/// <param name="birthday">Parameter is used to query T-SQL with parameter @birthday. (Minimum value = 01/01/1753 00:00:00).</param>
		/// <param name="created_on">Parameter is used to query T-SQL with parameter @created_on. (Minimum value = 01/01/1753 00:00:00).</param>
		/// <param name="telephone_nbr">Parameter is used to query T-SQL with parameter @telephone_nbr. (Maximum length = 50).</param>
		/// <param name="mobile_nbr">Parameter is used to query T-SQL with parameter @mobile_nbr. (Maximum length = 50).</param>
		/// <param name="email_address">Parameter is used to query T-SQL with parameter @email_address. (Maximum length = 500).</param>
		/// <param name="note">Parameter is used to query T-SQL with parameter @note. (Maximum length = 2147483647).</param>
		/// <param name="barcode">Parameter is used to query T-SQL with parameter @barcode. (Maximum length = 50).</param>
		/// <param name="male">Parameter is used to query T-SQL with parameter @male.</param>
		/// <param name="last_visit">Parameter is used to query T-SQL with parameter @last_visit. (Minimum value = 01/01/1753 00:00:00).</param>
		/// <param name="credit">Parameter is used to query T-SQL with parameter @credit. (Minimum value = -922337203685477,5808; maximum value = 922337203685477,5807).</param>
		/// <param name="created_by">Parameter is used to query T-SQL with parameter @created_by. (Maximum length = 100).</param>
		/// <param name="block_reservations_end">Parameter is used to query T-SQL with parameter @block_reservations_end. (Minimum value = 01/01/1753 00:00:00).</param>
		/// <param name="count_visits">Parameter is used to query T-SQL with parameter @count_visits.</param>
		/// <param name="info_1">Parameter is used to query T-SQL with parameter @info_1. (Maximum length = 250).</param>
		/// <param name="info_2">Parameter is used to query T-SQL with parameter @info_2. (Maximum length = 250).</param>
		/// <param name="info_3">Parameter is used to query T-SQL with parameter @info_3. (Maximum length = 250).</param>
		/// <param name="info_4">Parameter is used to query T-SQL with parameter @info_4. (Maximum length = 250).</param>
		/// <param name="info_5">Parameter is used to query T-SQL with parameter @info_5. (Maximum length = 250).</param>
		/// <param name="status_id">Parameter is used to query T-SQL with parameter @status_id.</param>
		/// <param name="lang_id">Parameter is used to query T-SQL with parameter @lang_id. (Maximum length = 5).</param>
		/// <param name="points">Parameter is used to query T-SQL with parameter @points.</param>
		/// <param name="national_id">Parameter is used to query T-SQL with parameter @national_id. (Maximum length = 20).</param>
		/// <param name="owner">Parameter is used to query T-SQL with parameter @owner.</param>
		/// <param name="newsletter">Parameter is used to query T-SQL with parameter @newsletter. (Maximum value = 255).</param>
		/// <param name="parent_member_id">Parameter is used to query T-SQL with parameter @parent_member_id.</param>
		/// <param name="info_6">Parameter is used to query T-SQL with parameter @info_6. (Maximum length = 250).</param>
		/// <param name="info_7">Parameter is used to query T-SQL with parameter @info_7. (Maximum length = 250).</param>
		/// <param name="info_8">Parameter is used to query T-SQL with parameter @info_8. (Maximum length = 250).</param>
		/// <param name="info_9">Parameter is used to query T-SQL with parameter @info_9. (Maximum length = 250).</param>
		/// <param name="info_10">Parameter is used to query T-SQL with parameter @info_10. (Maximum length = 250).</param>
		/// <param name="sepa_amendment">Parameter is used to query T-SQL with parameter @sepa_amendment. (Maximum value = 255).</param>
		/// <param name="info_11">Parameter is used to query T-SQL with parameter @info_11. (Maximum length = 250).</param>
		/// <param name="info_12">Parameter is used to query T-SQL with parameter @info_12. (Maximum length = 250).</param>
		/// <param name="info_13">Parameter is used to query T-SQL with parameter @info_13. (Maximum length = 250).</param>
		/// <param name="info_14">Parameter is used to query T-SQL with parameter @info_14. (Maximum length = 250).</param>
		/// <param name="info_15">Parameter is used to query T-SQL with parameter @info_15. (Maximum length = 250).</param>
		/// <param name="info_16">Parameter is used to query T-SQL with parameter @info_16. (Maximum length = 250).</param>
		/// <param name="info_17">Parameter is used to query T-SQL with parameter @info_17. (Maximum length = 250).</param>
		/// <param name="info_18">Parameter is used to query T-SQL with parameter @info_18. (Maximum length = 250).</param>
		/// <param name="info_19">Parameter is used to query T-SQL with parameter @info_19. (Maximum length = 250).</param>
		/// <param name="info_20">Parameter is used to query T-SQL with parameter @info_20. (Maximum length = 250).</param>
		/// <param name="country_code">Parameter is used to query T-SQL with parameter @country_code. (Maximum length = 3).</param>
		/// <param name="retention_status_id">Parameter is used to query T-SQL with parameter @retention_status_id.</param>
		/// <param name="info_21">Parameter is used to query T-SQL with parameter @info_21. (Maximum length = 250).</param>
		/// <param name="info_22">Parameter is used to query T-SQL with parameter @info_22. (Maximum length = 250).</param>
		/// <param name="info_23">Parameter is used to query T-SQL with parameter @info_23. (Maximum length = 250).</param>
		/// <param name="info_24">Parameter is used to query T-SQL with parameter @info_24. (Maximum length = 250).</param>
		/// <param name="info_25">Parameter is used to query T-SQL with parameter @info_25. (Maximum length = 250).</param>
		/// <param name="info_26">Parameter is used to query T-SQL with parameter @info_26. (Maximum length = 250).</param>
		/// <param name="info_27">Parameter is used to query T-SQL with parameter @info_27. (Maximum length = 250).</param>
		/// <param name="info_28">Parameter is used to query T-SQL with parameter @info_28. (Maximum length = 250).</param>
		/// <param name="info_29">Parameter is used to query T-SQL with parameter @info_29. (Maximum length = 250).</param>
		/// <param name="info_30">Parameter is used to query T-SQL with parameter @info_30. (Maximum length = 250).</param>
		/// <returns>Number of affected rows.</returns>
		public static int InsertMember(SqlConnection aConnection, int member_id, string name, string surname, string street, string city, string zip, DateTime? birthday, DateTime created_on, string telephone_nbr, string mobile_nbr, string email_address, string note, string barcode, int male, DateTime last_visit, decimal credit, string created_by, DateTime? block_reservations_end, int count_visits, string info_1, string info_2, string info_3, string info_4, string info_5, int? status_id, string lang_id, int points, string national_id, int owner, bool newsletter, int? parent_member_id, string info_6, string info_7, string info_8, string info_9, string info_10, bool? sepa_amendment, string info_11, string info_12, string info_13, string info_14, string info_15, string info_16, string info_17, string info_18, string info_19, string info_20, string country_code, int? retention_status_id, string info_21, string info_22, string info_23, string info_24, string info_25, string info_26, string info_27, string info_28, string info_29, string info_30)
		{
			// Only barcode is checked for null. The other reference arguments pass through and are
			// stored as given.
			if (barcode == null) throw new ArgumentNullException("barcode");
			// The values are bound by parameter name, so their order in this chain does not
			// matter. Each name has to appear in InsertMemberSql. The string sizes set here decide
			// how long a value can be before it reaches the server.
			return aConnection.Execute(InsertMemberSql, new AdapterParameters().Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0).Add("@name", SqlDbType.NVarChar, 50, name, 0, 0).Add("@surname", SqlDbType.NVarChar, 50, surname, 0, 0).Add("@street", SqlDbType.NVarChar, 50, street, 0, 0).Add("@city", SqlDbType.NVarChar, 50, city, 0, 0).Add("@zip", SqlDbType.NVarChar, 50, zip, 0, 0).Add("@birthday", SqlDbType.DateTime, 8, birthday, 0, 0).Add("@created_on", SqlDbType.DateTime, 8, created_on, 0, 0).Add("@telephone_nbr", SqlDbType.NVarChar, 50, telephone_nbr, 0, 0).Add("@mobile_nbr", SqlDbType.NVarChar, 50, mobile_nbr, 0, 0).Add("@email_address", SqlDbType.NVarChar, 500, email_address, 0, 0).Add("@note", SqlDbType.NVarChar, Int32.MaxValue, note, 0, 0).Add("@barcode", SqlDbType.NVarChar, 50, barcode, 0, 0).Add("@male", SqlDbType.Int, 4, male, 0, 0).Add("@last_visit", SqlDbType.DateTime, 8, last_visit, 0, 0).Add("@credit", SqlDbType.Money, 8, credit, 0, 0).Add("@created_by", SqlDbType.NVarChar, 100, created_by, 0, 0).Add("@block_reservations_end", SqlDbType.DateTime, 8, block_reservations_end, 0, 0).Add("@count_visits", SqlDbType.Int, 4, count_visits, 0, 0).Add("@info_1", SqlDbType.NVarChar, 250, info_1, 0, 0).Add("@info_2", SqlDbType.NVarChar, 250, info_2, 0, 0).Add("@info_3", SqlDbType.NVarChar, 250, info_3, 0, 0).Add("@info_4", SqlDbType.NVarChar, 250, info_4, 0, 0).Add("@info_5", SqlDbType.NVarChar, 250, info_5, 0, 0).Add("@status_id", SqlDbType.Int, 4, status_id, 0, 0).Add("@lang_id", SqlDbType.NVarChar, 5, lang_id, 0, 0).Add("@points", SqlDbType.Int, 4, points, 0, 0).Add("@national_id", SqlDbType.NVarChar, 20, national_id, 0, 0).Add("@owner", SqlDbType.Int, 4, owner, 0, 0).Add("@newsletter", SqlDbType.Bit, 1, newsletter, 0, 0).Add("@parent_member_id", SqlDbType.Int, 4, parent_member_id, 0, 0).Add("@info_6", SqlDbType.NVarChar, 250, info_6, 0, 0).Add("@info_7", SqlDbType.NVarChar, 250, info_7, 0, 0).Add("@info_8", SqlDbType.NVarChar, 250, info_8, 0, 0).Add("@info_9", SqlDbType.NVarChar, 250, info_9, 0, 0).Add("@info_10", SqlDbType.NVarChar, 250, info_10, 0, 0).Add("@sepa_amendment", SqlDbType.Bit, 1, sepa_amendment, 0, 0).Add("@info_11", SqlDbType.NVarChar, 250, info_11, 0, 0).Add("@info_12", SqlDbType.NVarChar, 250, info_12, 0, 0).Add("@info_13", SqlDbType.NVarChar, 250, info_13, 0, 0).Add("@info_14", SqlDbType.NVarChar, 250, info_14, 0, 0).Add("@info_15", SqlDbType.NVarChar, 250, info_15, 0, 0).Add("@info_16", SqlDbType.NVarChar, 250, info_16, 0, 0).Add("@info_17", SqlDbType.NVarChar, 250, info_17, 0, 0).Add("@info_18", SqlDbType.NVarChar, 250, info_18, 0, 0).Add("@info_19", SqlDbType.NVarChar, 250, info_19, 0, 0).Add("@info_20", SqlDbType.NVarChar, 250, info_20, 0, 0).Add("@country_code", SqlDbType.NVarChar, 3, country_code, 0, 0).Add("@retention_status_id", SqlDbType.Int, 4, retention_status_id, 0, 0).Add("@info_21", SqlDbType.NVarChar, 250, info_21, 0, 0).Add("@info_22", SqlDbType.NVarChar, 250, info_22, 0, 0).Add("@info_23", SqlDbType.NVarChar, 250, info_23, 0, 0).Add("@info_24", SqlDbType.NVarChar, 250, info_24, 0, 0).Add("@info_25", SqlDbType.NVarChar, 250, info_25, 0, 0).Add("@info_26", SqlDbType.NVarChar, 250, info_26, 0, 0).Add("@info_27", SqlDbType.NVarChar, 250, info_27, 0, 0).Add("@info_28", SqlDbType.NVarChar, 250, info_28, 0, 0).Add("@info_29", SqlDbType.NVarChar, 250, info_29, 0, 0).Add("@info_30", SqlDbType.NVarChar, 250, info_30, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// member_id is supplied by the caller rather than generated, usually from one of the
		/// next-free-id queries. Columns not listed here, such as the web session, SEPA mandate and
		/// validation dates, get their defaults or null.
		/// </summary>
		private const string InsertMemberSql = @"INSERT INTO Member.STMEMBER
                         (member_id, name, surname, street, city, zip, birthday, created_on, telephone_nbr, mobile_nbr, email_address, note, barcode, male, last_visit, credit, created_by, block_reservations_end, count_visits, info_1, info_2, info_3, 
                         info_4, info_5, status_id, lang_id, points, national_id, owner, newsletter, parent_member_id, info_6, info_7, info_8, info_9, info_10, sepa_amendment, info_11, info_12, info_13, info_14, info_15, info_16, info_17, info_18, info_19,
                          info_20, country_code, retention_status_id,info_21, info_22, info_23, info_24, info_25, info_26, info_27, info_28, info_29,info_30)
VALUES        (@member_id,@name,@surname,@street,@city,@zip,@birthday,@created_on,@telephone_nbr,@mobile_nbr,@email_address,@note,@barcode,@male,@last_visit,@credit,@created_by,@block_reservations_end,@count_visits,@info_1,@info_2,@info_3,@info_4,@info_5,@status_id,@lang_id,@points,@national_id,@owner,@newsletter,@parent_member_id,@info_6,@info_7,@info_8,@info_9,@info_10,@sepa_amendment,@info_11,@info_12,@info_13,@info_14,@info_15,@info_16,@info_17,@info_18,@info_19,@info_20,@country_code,@retention_status_id,@info_21,@info_22,@info_23,@info_24,@info_25,@info_26,@info_27,@info_28,@info_29,@info_30)";

		/// <summary>
		/// Update the SEPA related fields in STMEMBER.
		/// </summary>
		/// <param name="aConnection">Instance of opened database connection (not null).</param>
		/// <param name="first_sepa">Parameter is used to query T-SQL with parameter @first_sepa. (Maximum value = 255).</param>
		/// <param name="sepa_mandate_id">Parameter is used to query T-SQL with parameter @sepa_mandate_id. (Maximum length = 35).</param>
		/// <param name="sepa_signature">Parameter is used to query T-SQL with parameter @sepa_signature. (Minimum value = 01/01/1753 00:00:00).</param>
		/// <param name="fin_account_nbr">Parameter is used to query T-SQL with parameter @fin_account_nbr. (Maximum length = 50).</param>
		/// <param name="fin_company">Parameter is used to query T-SQL with parameter @fin_company. (Maximum length = 50).</param>
		/// <param name="sepa_amendment">Parameter is used to query T-SQL with parameter @sepa_amendment. (Maximum value = 255).</param>
		/// <param name="sepa_mandate_status">Parameter is used to query T-SQL with parameter @sepa_mandate_status.</param>
		/// <param name="member_id">Parameter is used to query T-SQL with parameter @member_id.</param>
		/// <returns>Number of affected rows.</returns>
		public static int UpdateSepa(SqlConnection aConnection, bool first_sepa, string sepa_mandate_id, DateTime? sepa_signature, string fin_account_nbr, string fin_company, bool? sepa_amendment, int? sepa_mandate_status, int member_id)
		{
			// first_sepa is a non-nullable bool and is always written. sepa_amendment and
			// sepa_mandate_status are nullable and are stored as null when they are not given.
			return aConnection.Execute(UpdateSepaSql, new AdapterParameters().Add("@first_sepa", SqlDbType.Bit, 1, first_sepa, 0, 0).Add("@sepa_mandate_id", SqlDbType.NVarChar, 35, sepa_mandate_id, 0, 0).Add("@sepa_signature", SqlDbType.DateTime, 8, sepa_signature, 0, 0).Add("@fin_account_nbr", SqlDbType.NVarChar, 50, fin_account_nbr, 0, 0).Add("@fin_company", SqlDbType.NVarChar, 50, fin_company, 0, 0).Add("@sepa_amendment", SqlDbType.Bit, 1, sepa_amendment, 0, 0).Add("@sepa_mandate_status", SqlDbType.Int, 4, sepa_mandate_status, 0, 0).Add("@member_id", SqlDbType.Int, 4, member_id, 0, 0), commandType: CommandType.Text);
		}

		/// <summary>
		/// Every SEPA column listed here is overwritten. A null argument clears its column rather
		/// than leaving it unchanged, so the caller has to pass current values for fields it does
		/// not mean to change. sepa_mandate_code and sepa_mandate_status_timestamp are not touched
		/// here.
		/// </summary>
		private const string UpdateSepaSql = @"UPDATE       Member.STMEMBER
SET                first_sepa = @first_sepa, 
sepa_mandate_id = @sepa_mandate_id, 
sepa_signature = @sepa_signature, 
fin_account_nbr = @fin_account_nbr, 
fin_company = @fin_company,
sepa_amendment = @sepa_amendment,
sepa_mandate_status = @sepa_mandate_status
WHERE        (member_id = @member_id)";
	}
}
