/*
 * Reads and writes company rows of General.ATCOMPANY, each found by its db_key, through Dapper
 * calls on a SqlConnection that the caller supplies. Every SQL text is a private constant. Every
 * public method pairs one constant with parameters built by chaining AdapterParameters.Add, then
 * runs it as CommandType.Text with no transaction. Query results fill CompanyRecord by matching
 * column names to property names, so a renamed property or column stops that field from being
 * filled. The methods keep no shared state and need no call order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;
using System.Data;
using Dapper;

namespace Drabezo.TorveNo.DataLayer
{
	/// <summary>
	/// Holds one ATCOMPANY row. GetAll and GetByDB fill it, and Insert reads every property back
	/// out. The nullable value types let SQL NULL columns map without a cast error, and a null
	/// property is sent as NULL.
	/// </summary>
	public class CompanyRecord
	{
		/// <summary>
		/// Every lookup and update here finds a company by this key. UpdateNewDbKey is the only
		/// method that changes it on an existing row, and UpdateCompany never writes it.
		/// </summary>
		public string db_key { get; set; }

		public string company_name { get; set; }

		public string pc_name { get; set; }

		public DateTime? created_on { get; set; }

		public string created_by { get; set; }

		public string license_key { get; set; }

		public DateTime? license_end_date { get; set; }

		public int? active_members { get; set; }

		public int? total_members { get; set; }

		public string cp_version { get; set; }

		public string street { get; set; }

		public string city { get; set; }

		public string vat_nbr { get; set; }

		public string iban { get; set; }

		public string bic { get; set; }

		/// <summary>
		/// Read on its own by GetWanIp, and written by both Insert and UpdateCompany.
		/// </summary>
		public string wan_ip_address { get; set; }

		public DateTime? new_license_date { get; set; }

		public int? count_checkins { get; set; }

		public bool? upgrade { get; set; }

		public string backup_time { get; set; }

		public string backup_scheme { get; set; }

		public DateTime? last_backup { get; set; }

		public string backup_folder { get; set; }

		/// <summary>
		/// Read on its own by GetConnectionString. Insert writes it, but UpdateCompany leaves it as
		/// it is.
		/// </summary>
		public string connectionstring { get; set; }

		public string backup_mail { get; set; }

		public int? member_id { get; set; }

		public bool? app { get; set; }

		public string app_connection { get; set; }

		public string token { get; set; }

		public string app_shortcode { get; set; }

		public string db_server { get; set; }

		public string db_name { get; set; }

		public string db_user { get; set; }

		public string theme { get; set; }

		public string db_webplatform { get; set; }

		public string db_pwd { get; set; }
	}
	public static class DLCompanies
	{
		/// <summary>
		/// Selects every column of every company, ordered by company_name, so GetAll returns the
		/// list sorted by name.
		/// </summary>
		private const string GetAllSql = "SELECT        db_key, company_name, pc_name, created_on, created_by, license_key, license_end_date, active_members, total_members, cp_version, street, city, vat_nbr, iban, bic, wan_ip_address, new_license_date, count_checkins, \r\n                         upgrade, backup_time, backup_scheme, last_backup, backup_folder, connectionstring, backup_mail, member_id, app, app_connection, token, app_shortcode, db_server, db_name, db_user, theme, db_webplatform, \r\n                         db_pwd\r\nFROM            General.ATCOMPANY\r\nORDER BY company_name";

		/// <summary>
		/// The result is 0 when no row carries the key, and 1 or more when the key is in use.
		/// </summary>
		private const string CountDBKeySql = "SELECT        COUNT(*) AS Expr1\r\nFROM            general.atcompany\r\nWHERE        (db_key = @db_key)";

		/// <summary>
		/// Selects the same columns as GetAllSql in a different order, which is harmless because
		/// Dapper maps by name. It has no ORDER BY and no row limit.
		/// </summary>
		private const string GetByDBSql = "SELECT active_members, app, app_connection, app_shortcode, backup_folder, backup_mail, backup_scheme, backup_time, bic, city, company_name, connectionstring, count_checkins, cp_version, created_by, created_on, db_key, db_name, db_pwd, db_server, db_user, db_webplatform, iban, last_backup, license_end_date, license_key, member_id, new_license_date, pc_name, street, theme, token, total_members, upgrade, vat_nbr, wan_ip_address FROM General.ATCOMPANY WHERE (db_key = @db_key)";

		private const string GetConnectionStringSql = "SELECT connectionstring FROM general.ATCOMPANY\r\nwhere db_key = @db_key";

		private const string GetWanIpSql = "SELECT wan_ip_address FROM general.ATCOMPANY\r\nwhere db_key = @db_key";

		/// <summary>
		/// Changes only the key column of the row that has the old key, so all other columns keep
		/// their values.
		/// </summary>
		private const string UpdateNewDbKeySql = "UPDATE [General].[ATCOMPANY] SET [db_key] = @db_key WHERE (([db_key] = @Original_db_key))";

		/// <summary>
		/// Writes the name, PC, creation, license, member, version, address, bank, WAN IP and
		/// check-in columns. It leaves db_key, upgrade, the backup, app, token, theme and db_*
		/// columns, and connectionstring untouched.
		/// </summary>
		private const string UpdateCompanySql = "UPDATE [General].[ATCOMPANY] SET   [company_name] = @company_name, [pc_name] = @pc_name, [created_on] = @created_on, [created_by] = @created_by, [license_key] = @license_key, [license_end_date] = @license_end_date, [active_members] = @active_members, [total_members] = @total_members, [cp_version] = @cp_version, [street] = @street, [city] = @city, [vat_nbr] = @vat_nbr, [iban] = @iban, [bic] = @bic, [wan_ip_address] = @wan_ip_address, [new_license_date] = @new_license_date, [count_checkins] = @count_checkins, member_id = @member_id WHERE (([db_key] = @Original_db_key))";

		/// <summary>
		/// Writes all 36 columns, one for each CompanyRecord property, in the same order as the
		/// properties.
		/// </summary>
		private const string InsertSql = "INSERT INTO [General].[ATCOMPANY] ([db_key], [company_name], [pc_name], [created_on], [created_by], [license_key], [license_end_date], [active_members], [total_members], [cp_version], [street], [city], [vat_nbr], [iban], [bic], [wan_ip_address], [new_license_date], [count_checkins], [upgrade], [backup_time], [backup_scheme], [last_backup], [backup_folder], [connectionstring], [backup_mail], [member_id], [app], [app_connection], [token], [app_shortcode], [db_server], [db_name], [db_user], [theme], [db_webplatform], [db_pwd]) VALUES (@db_key, @company_name, @pc_name, @created_on, @created_by, @license_key, @license_end_date, @active_members, @total_members, @cp_version, @street, @city, @vat_nbr, @iban, @bic, @wan_ip_address, @new_license_date, @count_checkins, @upgrade, @backup_time, @backup_scheme, @last_backup, @backup_folder, @connectionstring, @backup_mail, @member_id, @app, @app_connection, @token, @app_shortcode, @db_server, @db_name, @db_user, @theme, @db_webplatform, @db_pwd)";

		/// <summary>
		/// Returns every company as a list that is read fully before it returns. An empty table
		/// gives an empty list, not null.
		/// </summary>
		public static List<CompanyRecord> GetAll(SqlConnection aConnection)
		{
			SqlConnection connection = aConnection;
			string getAllSql = GetAllSql;
			bool buffered = true;
			CommandType? commandType = CommandType.Text;
			return connection.Query<CompanyRecord>(getAllSql, null, null, buffered, null, commandType).ToList();
		}

		/// <summary>
		/// Returns how many rows carry db_key, and 0 when the scalar comes back null or DBNull.
		/// COUNT(*) yields a boxed int, which is why the direct (int) unboxing cast matches it. A
		/// null key throws before any query runs.
		/// </summary>
		public static int CountDBKey(SqlConnection aConnection, object db_key)
		{
			if (db_key == null)
			{
				throw new ArgumentNullException("db_key");
			}
			SqlConnection connection = aConnection;
			string countDBKeySql = CountDBKeySql;
			AdapterParameters adapterParameters = new AdapterParameters().Add("@db_key", SqlDbType.Variant, 1024, db_key);
			CommandType? commandType = CommandType.Text;
			object obj = connection.ExecuteScalar(countDBKeySql, adapterParameters, null, null, commandType);
			if (obj != null && !(obj is DBNull))
			{
				return (int)obj;
			}
			return 0;
		}

		/// <summary>
		/// Returns every row whose key equals db_key. An unknown key gives an empty list. The query
		/// sets no one-row limit, so the list length follows the table contents.
		/// </summary>
		public static List<CompanyRecord> GetByDB(SqlConnection aConnection, string db_key)
		{
			if (db_key == null)
			{
				throw new ArgumentNullException("db_key");
			}
			SqlConnection connection = aConnection;
			string getByDBSql = GetByDBSql;
			AdapterParameters adapterParameters = new AdapterParameters().Add("@db_key", SqlDbType.NVarChar, 50, db_key);
			bool buffered = true;
			CommandType? commandType = CommandType.Text;
			return connection.Query<CompanyRecord>(getByDBSql, adapterParameters, null, buffered, null, commandType).ToList();
		}

		/// <summary>
		/// Reads only the connectionstring column for one key. A missing row and a NULL column both
		/// come back as null, so the caller can't tell them apart from the result. If several rows
		/// matched, ExecuteScalar would take the first row's value.
		/// </summary>
		public static string GetConnectionString(SqlConnection aConnection, string db_key)
		{
			if (db_key == null)
			{
				throw new ArgumentNullException("db_key");
			}
			SqlConnection connection = aConnection;
			string getConnectionStringSql = GetConnectionStringSql;
			AdapterParameters adapterParameters = new AdapterParameters().Add("@db_key", SqlDbType.NVarChar, 50, db_key);
			CommandType? commandType = CommandType.Text;
			object obj = connection.ExecuteScalar(getConnectionStringSql, adapterParameters, null, null, commandType);
			if (obj != null && !(obj is DBNull))
			{
				return (string)obj;
			}
			return null;
		}

		/// <summary>
		/// Works like GetConnectionString but reads wan_ip_address. It returns null for an unknown
		/// key or a NULL address.
		/// </summary>
		public static string GetWanIp(SqlConnection aConnection, string db_key)
		{
			if (db_key == null)
			{
				throw new ArgumentNullException("db_key");
			}
			SqlConnection connection = aConnection;
			string getWanIpSql = GetWanIpSql;
			AdapterParameters adapterParameters = new AdapterParameters().Add("@db_key", SqlDbType.NVarChar, 50, db_key);
			CommandType? commandType = CommandType.Text;
			object obj = connection.ExecuteScalar(getWanIpSql, adapterParameters, null, null, commandType);
			if (obj != null && !(obj is DBNull))
			{
				return (string)obj;
			}
			return null;
		}

		/// <summary>
		/// Moves a company from Original_db_key to db_key and returns the affected row count. For
		/// example, with Original_db_key "A1" and db_key "B2", the A1 row now reads B2 and later
		/// lookups must use B2. The count is 0 when no row has the old key. Both keys must be
		/// non-null.
		/// </summary>
		public static int UpdateNewDbKey(SqlConnection aConnection, string db_key, string Original_db_key)
		{
			if (db_key == null)
			{
				throw new ArgumentNullException("db_key");
			}
			if (Original_db_key == null)
			{
				throw new ArgumentNullException("Original_db_key");
			}
			SqlConnection connection = aConnection;
			string updateNewDbKeySql = UpdateNewDbKeySql;
			AdapterParameters adapterParameters = (new AdapterParameters().Add("@db_key", SqlDbType.NVarChar, 50, db_key)).
				Add("@Original_db_key", SqlDbType.NVarChar, 50, Original_db_key);
			CommandType? commandType = CommandType.Text;
			return connection.Execute(updateNewDbKeySql, adapterParameters, null, null, commandType);
		}

		/// <summary>
		/// Overwrites the listed columns of the row found by Original_db_key with the arguments
		/// exactly as given. A null argument, such as street, stores NULL rather than keeping the
		/// old value. Only Original_db_key is checked for null. It returns the affected row count,
		/// which is 0 for an unknown key.
		/// </summary>
		public static int UpdateCompany(SqlConnection aConnection, string company_name, string pc_name, DateTime? created_on, string created_by, string license_key, DateTime? license_end_date, int? active_members, int? total_members, string cp_version, string street, string city, string vat_nbr, string iban, string bic, string wan_ip_address, DateTime? new_license_date, int? count_checkins, int? member_id, string Original_db_key)
		{
			if (Original_db_key == null)
			{
				throw new ArgumentNullException("Original_db_key");
			}
			SqlConnection connection = aConnection;
			string updateCompanySql = UpdateCompanySql;
			// Each name must match an @ placeholder in UpdateCompanySql, or SQL Server rejects the
			// command for an undeclared variable.
			AdapterParameters adapterParameters = ((((((((((((((((((new AdapterParameters().Add("@company_name", SqlDbType.NVarChar, 50, company_name)).
				Add("@pc_name", SqlDbType.NVarChar, 50, pc_name)).
				Add("@created_on", SqlDbType.DateTime, 8, created_on)).
				Add("@created_by", SqlDbType.NVarChar, 50, created_by)).
				Add("@license_key", SqlDbType.NVarChar, 50, license_key)).
				Add("@license_end_date", SqlDbType.DateTime, 8, license_end_date)).
				Add("@active_members", SqlDbType.Int, 4, active_members)).
				Add("@total_members", SqlDbType.Int, 4, total_members)).
				Add("@cp_version", SqlDbType.NVarChar, 10, cp_version)).
				Add("@street", SqlDbType.NVarChar, 50, street)).
				Add("@city", SqlDbType.NVarChar, 50, city)).
				Add("@vat_nbr", SqlDbType.NVarChar, 50, vat_nbr)).
				Add("@iban", SqlDbType.NVarChar, 20, iban)).
				Add("@bic", SqlDbType.NVarChar, 10, bic)).
				Add("@wan_ip_address", SqlDbType.NVarChar, 20, wan_ip_address)).
				Add("@new_license_date", SqlDbType.DateTime, 8, new_license_date)).
				Add("@count_checkins", SqlDbType.Int, 4, count_checkins)).
				Add("@member_id", SqlDbType.Int, 4, member_id)).
				Add("@Original_db_key", SqlDbType.NVarChar, 50, Original_db_key);
			CommandType? commandType = CommandType.Text;
			return connection.Execute(updateCompanySql, adapterParameters, null, null, commandType);
		}

		/// <summary>
		/// Adds one row built from every property of aRecord and returns the affected row count,
		/// which is 1 after a successful insert. aRecord itself is not null-checked, so a null
		/// record throws NullReferenceException at the first property read.
		/// </summary>
		public static int Insert(SqlConnection aConnection, CompanyRecord aRecord)
		{
			SqlConnection connection = aConnection;
			string insertSql = InsertSql;
			AdapterParameters adapterParameters = (((((((((((((((((((((((((((((((((((new AdapterParameters().Add("@db_key", SqlDbType.NVarChar, 0, aRecord.db_key)).
				Add("@company_name", SqlDbType.NVarChar, 0, aRecord.company_name)).
				Add("@pc_name", SqlDbType.NVarChar, 0, aRecord.pc_name)).
				Add("@created_on", SqlDbType.DateTime, 0, aRecord.created_on)).
				Add("@created_by", SqlDbType.NVarChar, 0, aRecord.created_by)).
				Add("@license_key", SqlDbType.NVarChar, 0, aRecord.license_key)).
				Add("@license_end_date", SqlDbType.DateTime, 0, aRecord.license_end_date)).
				Add("@active_members", SqlDbType.Int, 0, aRecord.active_members)).
				Add("@total_members", SqlDbType.Int, 0, aRecord.total_members)).
				Add("@cp_version", SqlDbType.NVarChar, 0, aRecord.cp_version)).
				Add("@street", SqlDbType.NVarChar, 0, aRecord.street)).
				Add("@city", SqlDbType.NVarChar, 0, aRecord.city)).
				Add("@vat_nbr", SqlDbType.NVarChar, 0, aRecord.vat_nbr)).
				Add("@iban", SqlDbType.NVarChar, 0, aRecord.iban)).
				Add("@bic", SqlDbType.NVarChar, 0, aRecord.bic)).
				Add("@wan_ip_address", SqlDbType.NVarChar, 0, aRecord.wan_ip_address)).
				Add("@new_license_date", SqlDbType.DateTime, 0, aRecord.new_license_date)).
				Add("@count_checkins", SqlDbType.Int, 0, aRecord.count_checkins)).
				Add("@upgrade", SqlDbType.Bit, 0, aRecord.upgrade)).
				Add("@backup_time", SqlDbType.NVarChar, 0, aRecord.backup_time)).
				Add("@backup_scheme", SqlDbType.NVarChar, 0, aRecord.backup_scheme)).
				Add("@last_backup", SqlDbType.DateTime, 0, aRecord.last_backup)).
				Add("@backup_folder", SqlDbType.NVarChar, 0, aRecord.backup_folder)).
				Add("@connectionstring", SqlDbType.NVarChar, 0, aRecord.connectionstring)).
				Add("@backup_mail", SqlDbType.NVarChar, 0, aRecord.backup_mail)).
				Add("@member_id", SqlDbType.Int, 0, aRecord.member_id)).
				Add("@app", SqlDbType.Bit, 0, aRecord.app)).
				Add("@app_connection", SqlDbType.NVarChar, 0, aRecord.app_connection)).
				Add("@token", SqlDbType.NVarChar, 0, aRecord.token)).
				Add("@app_shortcode", SqlDbType.NVarChar, 0, aRecord.app_shortcode)).
				Add("@db_server", SqlDbType.NVarChar, 0, aRecord.db_server)).
				Add("@db_name", SqlDbType.NVarChar, 0, aRecord.db_name)).
				Add("@db_user", SqlDbType.NVarChar, 0, aRecord.db_user)).
				Add("@theme", SqlDbType.NVarChar, 0, aRecord.theme)).
				Add("@db_webplatform", SqlDbType.NVarChar, 0, aRecord.db_webplatform)).
				Add("@db_pwd", SqlDbType.NVarChar, 0, aRecord.db_pwd);
			CommandType? commandType = CommandType.Text;
			return connection.Execute(insertSql, adapterParameters, null, null, commandType);
		}
	}
}
