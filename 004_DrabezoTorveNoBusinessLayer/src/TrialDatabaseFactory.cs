using Microsoft.Data.SqlClient;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Provisions a *trial* club database: copy the template for the chosen language
	/// (emptydb_NL / emptydb_FR), create a fresh SQL login for it, grant that login
	/// db_owner in the copy and scrub the template's secrets.
	///
	/// When the template lives on a different server than the target, the copy
	/// source gets a server qualifier: "server.[emptydb_NL]".
	///
	/// SQL user and password are refused below 8 characters.
	/// </summary>
	public class TrialDatabaseFactory
	{
		private readonly ConnectedUser ConnectedUser;
		private readonly Action<string> Log;
		private const string DefaultTemplateServer = "templateserver01";

		private static readonly TimeSpan FirstWait = TimeSpan.FromSeconds(45);
		private static readonly TimeSpan RetryWait = TimeSpan.FromSeconds(15);
		private static readonly TimeSpan MaxWait = TimeSpan.FromMinutes(20);

		/// <summary>The only General.STPARAMETER names SetParameterAsync may write.</summary>
		public static readonly string[] WritableParameters = new string[] { "web_baseurl_core" };

		/// <param name="aConnectedUser">
		/// Supplies the per-server admin credentials, template server and pool
		/// parameters, and logs errors.
		/// </param>
		public TrialDatabaseFactory(ConnectedUser aConnectedUser, Action<string> aLog = null)
		{
			ConnectedUser = aConnectedUser;
			// A null logger becomes a no-op, so Log can be called without null checks.
			Log = aLog ?? (_ => { });
		}
		/// <summary>3 to 60 characters: a letter, then letters and digits, single hyphens between.</summary>
		public static bool IsValidHostName(string aName)
		{
			return !String.IsNullOrWhiteSpace(aName)
				&& aName.Length >= 3 && aName.Length <= 60
				&& Regex.IsMatch(aName, @"^[A-Za-z][A-Za-z0-9]*(-[A-Za-z0-9]+)*$");
		}
		/// <summary>
		/// 3 to 60 characters: a letter, then letters, digits, spaces, apostrophes,
		/// dots, underscores and hyphens; no leading or trailing whitespace.
		/// </summary>
		public static bool IsValidDatabaseName(string aName)
		{
			return !String.IsNullOrWhiteSpace(aName)
				&& aName.Length >= 3 && aName.Length <= 60
				&& Regex.IsMatch(aName, @"^[A-Za-z][A-Za-z0-9 '._-]*$")
				&& aName.Trim() == aName;
		}
		/// <summary>
		/// Turn a club name into a database name: accents stripped, only ASCII letters,
		/// digits, spaces, hyphens, dots and apostrophes kept, starting with a letter.
		/// Empty when nothing valid remains.
		/// </summary>
		public static string ToDatabaseName(string aClubName)
		{
			string lNormalized = (aClubName ?? String.Empty).Normalize(NormalizationForm.FormD);
			StringBuilder lBuilder = new StringBuilder();

			foreach (char lChar in lNormalized)
			{
				// FormD splits an accented letter into its base letter plus a combining mark;
				// dropping the mark turns "Café Ré-Union" into "Cafe Re-Union".
				if (CharUnicodeInfo.GetUnicodeCategory(lChar) == UnicodeCategory.NonSpacingMark)
					continue;

				// Char.IsLetterOrDigit also accepts non-ASCII letters such as "ß", but
				// IsValidDatabaseName only allows ASCII, so anything from 128 up is dropped here.
				if (lChar < 128 && Char.IsLetterOrDigit(lChar))
					lBuilder.Append(lChar);
				else if (lChar == ' ' || lChar == '-' || lChar == '.' || lChar == '\'')
					lBuilder.Append(lChar);
				else if (Char.IsWhiteSpace(lChar))
					lBuilder.Append(' ');
			}

			// Collapses runs of spaces and strips separators from both ends, so "  Club -- "
			// becomes "Club --" and then "Club".
			string lName = Regex.Replace(lBuilder.ToString(), " {2,}", " ").Trim(' ', '.', '-', '\'');
			// The name must start with a letter, so leading digits and punctuation are stripped
			// one character at a time: "123 Club" becomes "Club".
			while (lName.Length > 0 && !Char.IsLetter(lName[0]))
				lName = lName.Substring(1).TrimStart();

			// The cut at 60 can end on a space, so the result is trimmed again; it may then be
			// shorter than 60.
			if (lName.Length > 60)
				lName = lName.Substring(0, 60).Trim();

			// Names that are still invalid, such as the two-letter "Ab", come back empty rather
			// than partly cleaned.
			return IsValidDatabaseName(lName) ? lName : String.Empty;
		}
		/// <summary>
		/// First of aName, "aName 2" … "aName 50" that is a valid database name and
		/// does not exist yet on the server. Empty when none is free or on error.
		/// </summary>
		public async Task<string> ResolveFreeDatabaseNameAsync(string aName, string aServer,
			CancellationToken aCancel = default(CancellationToken))
		{
			try
			{
				using (SqlConnection lMaster = new SqlConnection(AdminConnectionString(aServer, "master")))
				{
					await lMaster.OpenAsync(aCancel);
					// A candidate is skipped, not shortened, when the suffix makes it invalid: a
					// 59-character name plus " 2" is 61 characters long.
					for (int lIndex = 1; lIndex <= 50; lIndex++)
					{
						string lCandidate = lIndex == 1 ? aName : aName + " " + lIndex.ToString();
						if (!IsValidDatabaseName(lCandidate))
							continue;

						using (SqlCommand lCommand = new SqlCommand("SELECT 1 FROM sys.databases WHERE name = @n", lMaster))
						{
							lCommand.Parameters.AddWithValue("@n", lCandidate);
							// No row means no database of that name exists, so the first such
							// candidate is returned.
							if (await lCommand.ExecuteScalarAsync(aCancel) == null)
								return lCandidate;
						}
					}
				}
			}
			catch (Exception lEx)
			{
				ConnectedUser.InsertLoggingError(lEx, "TrialDatabaseFactory.ResolveFreeDatabaseNameAsync");
			}
			// Also reached when all 50 candidates are taken or invalid, so callers cannot tell
			// that case from a connection error.
			return String.Empty;
		}
		/// <summary>
		/// ConnectionString with the admin account of the server, read from the
		/// parameters "&lt;server&gt;_user" and "&lt;server&gt;_pwd".
		/// </summary>
		private string AdminConnectionString(string aServer, string aCatalog)
		{
			// Only the first label of the server name keys the parameters:
			// "srv1.database.windows.net" reads "srv1_user" and "srv1_pwd".
			string lServerKey = aServer.Split('.')[0];
			SqlConnectionStringBuilder lBuilder = new SqlConnectionStringBuilder();
			lBuilder.DataSource = aServer.TrimEnd('\\');
			lBuilder.InitialCatalog = aCatalog;
			lBuilder.UserID = ConnectedUser.GetParameterValue(lServerKey + "_user", 0);
			lBuilder.Password = ConnectedUser.GetParameterValue(lServerKey + "_pwd", 0);
			lBuilder.PersistSecurityInfo = true;
			lBuilder.Encrypt = true;
			lBuilder.TrustServerCertificate = false;
			lBuilder.ConnectTimeout = 60;
			return lBuilder.ConnectionString;
		}
		/// <summary>
		/// Create, provision and WAIT — one call, for callers that block on the result.
		/// Other callers use the two phases below.
		/// </summary>
		public async Task<TrialProvisionResult> CreateAsync(
			string aDatabaseName, string aServer, string aSqlUser, string aSqlPassword,
			string aLanguage, CancellationToken aCancel = default(CancellationToken))
		{
			// On success StartCreateAsync leaves the phase at Creating, so only Failed stops here.
			TrialProvisionResult lCopy = await StartCreateAsync(aDatabaseName, aServer, aSqlUser,
				aSqlPassword, aLanguage, aCancel);
			if (lCopy.Phase == TrialProvisionPhase.Failed)
				return lCopy;

			try
			{
				lCopy.Phase = TrialProvisionPhase.Waiting;
				// Task.Delay inside the wait throws OperationCanceledException on cancellation,
				// which is caught below.
				if (!await WaitUntilOnlineAsync(aServer, aDatabaseName, aCancel))
					return Fail(lCopy, String.Format(
						"Database [{0}] did not come online within {1:0} minutes.",
						aDatabaseName, MaxWait.TotalMinutes));
			}
			catch (OperationCanceledException)
			{
				return Fail(lCopy, "Cancelled.");
			}

			// No seed is passed, so this path grants and scrubs but writes no club identity or
			// company profile.
			return await ProvisionAsync(aDatabaseName, aServer, aSqlUser, aSqlPassword, null, aCancel);
		}
		/// <summary>
		/// Phase 1: validate, connect, fire CREATE DATABASE … AS COPY OF and create the
		/// login. Returns as soon as the copy is started.
		/// Poll IsOnlineAsync and then ProvisionAsync.
		/// </summary>
		public async Task<TrialProvisionResult> StartCreateAsync(
			string aDatabaseName, string aServer, string aSqlUser, string aSqlPassword,
			string aLanguage, CancellationToken aCancel = default(CancellationToken))
		{
			TrialProvisionResult lResult = new TrialProvisionResult
			{
				DatabaseName = aDatabaseName,
				Server = aServer,
				Phase = TrialProvisionPhase.Failed
			};

			if (!IsValidDatabaseName(aDatabaseName))
				return Fail(lResult, "Refused database name [" + aDatabaseName + "]: letters, digits and single hyphens only.");
			if (aSqlUser.Length < 8 || aSqlPassword.Length < 8)
				return Fail(lResult, "SQL user and password must both be at least 8 characters.");

			// Any language other than "fr", including null, gets the NL template.
			string lTemplate = String.Equals(aLanguage, "fr", StringComparison.OrdinalIgnoreCase)
				? "emptydb_FR"
				: "emptydb_NL";

			string lCopySource = CopySource(aServer, lTemplate);
			string lPoolClause = PoolClause(aServer);

			try
			{
				using (SqlConnection lMaster = new SqlConnection(AdminConnectionString(aServer, "master")))
				{
					await lMaster.OpenAsync(aCancel);
					Log("Connected to " + aServer + " (master)");

					// Phase stays Creating from here on, so any later Fail is reported after the
					// copy may already have been started.
					lResult.Phase = TrialProvisionPhase.Creating;
					Log("Creating [" + aDatabaseName + "] AS COPY OF " + lCopySource
						+ (lPoolClause.Length > 0 ? " in pool" : ""));
					// The copy must be started before the login is created; if CREATE DATABASE
					// fails, the method returns before any login is created.
					if (!await ExecuteAsync("CREATE DATABASE [" + aDatabaseName + "]"
							+ " AS COPY OF " + lCopySource + lPoolClause, lMaster, aCancel))
						return Fail(lResult, "CREATE DATABASE failed - see the log above.");

					// Drops a login of the same name first so CREATE LOGIN sets this password;
					// when no such login exists the error is ignored.
					await ExecuteAsync("DROP LOGIN [" + aSqlUser.Replace("]", "]]") + "]", lMaster, aCancel, aMayFail: true);
					// "]" is doubled inside the bracketed identifier and "'" inside the string
					// literal, so each value stays within its own delimiters.
					if (!await ExecuteAsync("CREATE LOGIN [" + aSqlUser.Replace("]", "]]") + "] WITH PASSWORD='"
							+ aSqlPassword.Replace("'", "''") + "'", lMaster, aCancel))
						return Fail(lResult, "CREATE LOGIN failed.");
				}

				// Phase is still Creating: the copy runs on the server, and callers poll
				// IsOnlineAsync before calling ProvisionAsync.
				lResult.Message = "Copy started.";
				return lResult;
			}
			catch (OperationCanceledException)
			{
				return Fail(lResult, "Cancelled.");
			}
			catch (Exception lEx)
			{
				ConnectedUser.InsertLoggingError(lEx, "TrialDatabaseFactory.StartCreateAsync");
				return Fail(lResult, lEx.Message);
			}
		}
		/// <summary>
		/// True once a connection to the database can be opened. With aSqlUser/
		/// aSqlPassword the probe connects AS THAT USER and logs why it failed;
		/// otherwise it connects with the server's admin account.
		/// </summary>
		public async Task<bool> IsOnlineAsync(string aServer, string aDatabaseName,
			CancellationToken aCancel = default(CancellationToken), string aSqlUser = null,
			string aSqlPassword = null)
		{
			if (!IsValidDatabaseName(aDatabaseName))
				return false;

			// A blank user falls back to the admin account of the server.
			string lConnectionString = String.IsNullOrWhiteSpace(aSqlUser)
				? AdminConnectionString(aServer, aDatabaseName)
				: ClubConnectionString(aServer, aDatabaseName, aSqlUser, aSqlPassword);

			try
			{
				using (SqlConnection lTest = new SqlConnection(lConnectionString))
				{
					await lTest.OpenAsync(aCancel);
					return true;
				}
			}
			catch (OperationCanceledException)
			{
				// Cancellation is rethrown so it is not reported as "not online yet".
				throw;
			}
			catch (Exception lEx)
			{
				// Only probes made as the club user log their error; admin probes fail silently on
				// every retry.
				if (!String.IsNullOrWhiteSpace(aSqlUser))
					Log(lEx.Message);
				return false;
			}
		}
		/// <summary>ConnectionString for a club database, for probing the club user.</summary>
		public string ClubConnectionString(string aServer, string aCatalog, string aUser, string aPassword)
		{
			SqlConnectionStringBuilder lBuilder = new SqlConnectionStringBuilder();
			lBuilder.DataSource = aServer.TrimEnd('\\');
			lBuilder.InitialCatalog = aCatalog;
			lBuilder.UserID = aUser;
			lBuilder.Password = aPassword;
			lBuilder.MultipleActiveResultSets = true;
			lBuilder.PersistSecurityInfo = true;
			lBuilder.Encrypt = true;
			lBuilder.TrustServerCertificate = false;
			lBuilder.ConnectTimeout = 60;
			return lBuilder.ConnectionString;
		}
		/// <summary>
		/// Phase 2: once the database is online, fix it up — grant the login, scrub the
		/// template's secrets and, given a seed, write the club's identity.
		/// </summary>
		public async Task<TrialProvisionResult> ProvisionAsync(
			string aDatabaseName, string aServer, string aSqlUser, string aSqlPassword,
			ClubDatabaseSeed aSeed,
			CancellationToken aCancel = default(CancellationToken))
		{
			TrialProvisionResult lResult = new TrialProvisionResult
			{
				DatabaseName = aDatabaseName,
				Server = aServer,
				Phase = TrialProvisionPhase.Failed
			};

			if (!IsValidDatabaseName(aDatabaseName))
				return Fail(lResult, "Refused database name [" + aDatabaseName + "]: letters, digits and single hyphens only.");
			if (aSqlUser.Length < 8 || aSqlPassword.Length < 8)
				return Fail(lResult, "SQL user and password must both be at least 8 characters.");

			try
			{

				// Connects to the copy itself, because database users and role membership are
				// created per database.
				using (SqlConnection lDb = new SqlConnection(AdminConnectionString(aServer, aDatabaseName)))
				{
					await lDb.OpenAsync(aCancel);

					// IF NOT EXISTS lets ProvisionAsync be run again on the same database without
					// failing on an existing user.
					if (!await ExecuteAsync("IF NOT EXISTS (SELECT 1 FROM sys.database_principals WHERE name = '"
							+ Quote(aSqlUser) + "') CREATE USER [" + aSqlUser.Replace("]", "]]") + "] FOR LOGIN [" + aSqlUser.Replace("]", "]]")
							+ "] WITH DEFAULT_SCHEMA=[dbo]", lDb, aCancel))
						return Fail(lResult, "CREATE USER failed.");

					// A user name used here must already exist, so this depends on the CREATE USER
					// above succeeding.
					if (!await ExecuteAsync("EXEC sp_addrolemember 'db_owner', '" + Quote(aSqlUser) + "'", lDb, aCancel))
						return Fail(lResult, "Granting db_owner failed.");

					// Re-attach the cp_webmanager user to its login; where it is not
					// db_owner, deny it CONTROL on every schema owned by public.
					await ExecuteAsync(
						"IF NOT EXISTS (SELECT 1 FROM sys.database_principals WHERE name = 'cp_webmanager')\n" +
						"                    BEGIN\n" +
						"                        BEGIN TRY CREATE USER [cp_webmanager] FOR LOGIN [cp_webmanager]; END TRY BEGIN CATCH END CATCH;\n" +
						"                    END\n" +
						"                    ELSE\n" +
						"                    BEGIN\n" +
						"                        BEGIN TRY ALTER USER [cp_webmanager] WITH LOGIN = [cp_webmanager]; END TRY BEGIN CATCH END CATCH;\n" +
						"                    END;\n" +
						"                    IF EXISTS (SELECT 1 FROM sys.database_principals WHERE name = 'cp_webmanager') AND ISNULL(IS_ROLEMEMBER('db_owner', 'cp_webmanager'), 0) = 0\n" +
						"                    BEGIN\n" +
						"                        DECLARE @s nvarchar(max) = N'';\n" +
						"                        SELECT @s += N'DENY CONTROL ON SCHEMA::' + QUOTENAME(s.name) + N' TO [cp_webmanager]; '\n" +
						"                        FROM sys.schemas s JOIN sys.database_principals p ON p.principal_id = s.principal_id\n" +
						"                        WHERE p.name = 'public' AND NOT EXISTS (SELECT 1 FROM sys.database_permissions d WHERE d.class = 3 AND d.major_id = s.schema_id\n" +
						"                            AND d.grantee_principal_id = USER_ID('cp_webmanager') AND d.permission_name = 'CONTROL' AND d.state = 'D');\n" +
						"                        IF @s <> N'' EXEC (@s);\n" +
						"                    END", lDb, aCancel, aMayFail: true);

					// The template's own users do not belong in the copy.
					await ExecuteAsync(
						"IF EXISTS (SELECT 1 FROM sys.database_principals WHERE name = 'emptydbNLusr') DROP USER [emptydbNLusr]; " +
						"IF EXISTS (SELECT 1 FROM sys.database_principals WHERE name = 'emptydbFRusr') DROP USER [emptydbFRusr];",
						lDb, aCancel, aMayFail: true);

					// Grants are done; what follows only alters data and may fail without stopping
					// provisioning.
					lResult.Phase = TrialProvisionPhase.Configuring;

					// The template's web token, API keys, GUIDs and barcodes must not
					// carry over verbatim.
					await ExecuteAsync("UPDATE General.STPARAMETER SET value = LOWER(CONVERT(varchar(64), CRYPT_GEN_RANDOM(32), 2))" +
						" WHERE name = 'web_interface_token'", lDb, aCancel, aMayFail: true);
					// The token was replaced just above, so the API key carried over from it is
					// deactivated as well.
					await ExecuteAsync("UPDATE General.STAPIKEY SET active = 0" +
						" WHERE description = 'Migrated from web_interface_token'", lDb, aCancel, aMayFail: true);
					await ExecuteAsync("UPDATE member.stmember SET guid = NEWID()", lDb, aCancel, aMayFail: true);
					await ExecuteAsync("UPDATE employee.stemp SET guid = NEWID()", lDb, aCancel, aMayFail: true);
					// NEWID() converted to text, cut to its first 16 characters, gives every
					// employee a new barcode.
					await ExecuteAsync("UPDATE employee.stemp SET barcode = LEFT(NEWID(), 16)", lDb, aCancel, aMayFail: true);

					if (aSeed != null)
					{
						// Seeding uses the same admin connection, before it is closed.
						await SeedAsync(lDb, aSeed, aCancel);
					}
				}

				// The company profile is added after the admin connection is closed, and it
				// connects as the new login, so the db_owner grant above must already be in place.
				if (aSeed != null && !String.IsNullOrWhiteSpace(aSeed.CompanyName))
				{
					 // Runs synchronously and catches its own errors, so a missing company profile
					 // still ends in Ready.
					 AddCompanyProfile(aDatabaseName, aServer, aSqlUser, aSqlPassword, aSeed);
				}

				lResult.SqlUser = aSqlUser;
				lResult.SqlPassword = aSqlPassword;
				// Ready is set even if any of the aMayFail scrubbing or seeding statements failed.
				lResult.Phase = TrialProvisionPhase.Ready;
				lResult.Message = "Database ready.";
				Log("Database [" + aDatabaseName + "] ready on " + aServer);
				return lResult;
			}
			catch (OperationCanceledException)
			{
				return Fail(lResult, "Cancelled.");
			}
			catch (Exception lEx)
			{
				ConnectedUser.InsertLoggingError(lEx, "TrialDatabaseFactory.ProvisionAsync");
				return Fail(lResult, lEx.Message);
			}
		}
		/// <summary>
		/// Write the club's identity, outbox addresses and invoice texts. Each UPDATE
		/// is separate and may fail without stopping the others.
		/// </summary>
		private async Task SeedAsync(SqlConnection aDb, ClubDatabaseSeed aSeed, CancellationToken aCancel)
		{
			string lName = Quote(aSeed.ClubName);
			await ExecuteAsync("UPDATE General.stdbprofile SET name = '" + lName + "'", aDb, aCancel, aMayFail: true);
			await ExecuteAsync("UPDATE General.stdbprofile SET email_display_name = '" + lName + "'", aDb, aCancel, aMayFail: true);
			await ExecuteAsync("UPDATE General.stdbprofile SET email_address = '" + Quote(aSeed.EmailAddress) + "'", aDb, aCancel, aMayFail: true);
			await ExecuteAsync("UPDATE General.stdbprofile SET address = '" + Quote(aSeed.Address) + "'", aDb, aCancel, aMayFail: true);
			await ExecuteAsync("UPDATE General.stdbprofile SET city = '" + Quote(aSeed.City) + "'", aDb, aCancel, aMayFail: true);
			await ExecuteAsync("UPDATE General.stdbprofile SET zip = '" + Quote(aSeed.Zip) + "'", aDb, aCancel, aMayFail: true);
			// Convert.ToString turns a null id into an empty string, so the column gets '' rather
			// than NULL.
			await ExecuteAsync("UPDATE General.stdbprofile SET club_member_id = '" + Quote(Convert.ToString(aSeed.ClubMemberId)) + "'", aDb, aCancel, aMayFail: true);

			// Only the numeric part of the VAT number is written, and only when one is given.
			if (!String.IsNullOrWhiteSpace(aSeed.Vat))
				await ExecuteAsync("UPDATE General.stdbprofile SET vat = '" + Quote(ClubUtilities.GetNumericPart(aSeed.Vat)) + "'", aDb, aCancel, aMayFail: true);
			// Both outbox columns are written together, so a missing one is set to ''.
			if (!String.IsNullOrWhiteSpace(aSeed.OutboxRecipient) || !String.IsNullOrWhiteSpace(aSeed.OutboxSender))
				await ExecuteAsync("UPDATE planner.stoutbox SET recipient_address = '"
					+ Quote(aSeed.OutboxRecipient) + "', from_address = '" + Quote(aSeed.OutboxSender) + "'", aDb, aCancel, aMayFail: true);

			await ExecuteAsync("UPDATE POS.STINVOICERELATION SET invoice_header_text = '" + Quote(aSeed.InvoiceHeader) + "'", aDb, aCancel, aMayFail: true);
			await ExecuteAsync("UPDATE POS.STINVOICERELATION SET invoice_footer_text = '" + Quote(aSeed.InvoiceFooter) + "'", aDb, aCancel, aMayFail: true);
		}
		/// <summary>
		/// Add the club's company profile through the entities, connected as the new
		/// login, and link it to the first active club. Errors are logged, not thrown.
		/// </summary>
		private void AddCompanyProfile(string aDatabaseName, string aServer, string aSqlUser, string aSqlPassword, ClubDatabaseSeed aSeed)
		{
			try
			{
				ConnectedUser lUser = new ConnectedUser(ClubConnectionString(aServer, aDatabaseName, aSqlUser, aSqlPassword), "CREATE DB");
				CompanyProfile lProfile = lUser.CompanyProfiles.AddNew();
				lProfile.Description = aSeed.CompanyName;
				lProfile.CompanyNumber = aSeed.CompanyNumber;
				lProfile.Address = aSeed.CompanyAddress;
				lProfile.City = aSeed.CompanyCity;
				lProfile.Zip = aSeed.CompanyZip;
				lProfile.CountryCode = aSeed.CountryCode;
				lProfile.Email = aSeed.CompanyEmail;
				lProfile.IBAN = aSeed.IBAN;
				lProfile.BIC = aSeed.BIC;
				lProfile.Update("CREATE DB");

				// The profile is linked to the first active club only; other clubs in the copy
				// keep their own profile.
				lUser.Clubs.GetFirstActiveClub.CompanyProfile = lProfile;
				// The profile must be saved first so that the club update can refer to it.
				lUser.Clubs.GetFirstActiveClub.Update("");

				Log("Added new CompanyProfile: " + lProfile.Description);
			}
			catch (Exception lEx)
			{
				ConnectedUser.InsertLoggingError(lEx, "TrialDatabaseFactory.AddCompanyProfile");
				Log("WARNING: company profile not added: " + lEx.Message);
			}
		}
		/// <summary>Apostrophes doubled — the value goes into a string literal.</summary>
		private static string Quote(string aValue)
		{
			return (aValue ?? String.Empty).Replace("'", "''");
		}
		/// <summary>
		/// Write the club name and e-mail address into a provisioned trial database
		/// and stamp the licence key. Errors are logged and swallowed.
		/// </summary>
		public async Task ApplyProfileAsync(string aServer, string aDatabaseName, string aClubName, string aEmail,
			CancellationToken aCancel = default(CancellationToken))
		{
			try
			{
				using (SqlConnection lDb = new SqlConnection(AdminConnectionString(aServer, aDatabaseName)))
				{
					await lDb.OpenAsync(aCancel);
					// Apostrophes are doubled by hand here, the same escaping Quote applies.
					string lName = aClubName.Replace("'", "''");
					string lMail = aEmail.Replace("'", "''");
					await ExecuteAsync("UPDATE General.stdbprofile SET name = '" + lName + "'", lDb, aCancel, aMayFail: true);
					await ExecuteAsync("UPDATE General.stdbprofile SET email_display_name = '" + lName + "'", lDb, aCancel, aMayFail: true);
					await ExecuteAsync("UPDATE General.stdbprofile SET email_address = '" + lMail + "'", lDb, aCancel, aMayFail: true);
					await ExecuteAsync("UPDATE General.stdbprofile SET license_key = 'CLUBOVERRULE'", lDb, aCancel, aMayFail: true);
				}
			}
			catch (Exception lEx)
			{
				ConnectedUser.InsertLoggingError(lEx, "TrialDatabaseFactory.ApplyProfileAsync");
			}
		}
		/// <summary>
		/// Write one allow-listed value (see WritableParameters) into
		/// General.STPARAMETER of one database, connected as the club login.
		/// </summary>
		public async Task<bool> SetParameterAsync(string aDatabaseName, string aServer, string aSqlUser, string aSqlPassword,
			string aName, string aValue, CancellationToken aCancel = default(CancellationToken))
		{
			if (!IsValidDatabaseName(aDatabaseName))
			{
				Log("Refused [" + aDatabaseName + "]: not a valid database name.");
				return false;
			}
			// Names are matched case-insensitively, but aName is written to @n as given, so its
			// case must match the stored row.
			if (!Array.Exists(WritableParameters, delegate(string p) { return String.Equals(p, aName, StringComparison.OrdinalIgnoreCase); }))
			{
				Log("Refused parameter [" + aName + "]: not one this endpoint may write.");
				return false;
			}

			try
			{
				using (SqlConnection lDb = new SqlConnection(ClubConnectionString(aServer, aDatabaseName, aSqlUser, aSqlPassword)))
				{
					await lDb.OpenAsync(aCancel);
					// Both values go in as parameters, so no escaping is needed here.
					using (SqlCommand lCommand = new SqlCommand("UPDATE General.STPARAMETER SET value = @v WHERE name = @n", lDb))
					{
						lCommand.CommandTimeout = 300;
						lCommand.Parameters.AddWithValue("@v", aValue ?? String.Empty);
						lCommand.Parameters.AddWithValue("@n", aName);
						await lCommand.ExecuteNonQueryAsync(aCancel);
						// Returns true even when no row of that name exists, because the affected
						// row count is not checked.
						Log("Parameter " + aName + " = " + aValue + " on [" + aDatabaseName + "]");
						return true;
					}
				}
			}
			catch (Exception lEx)
			{
				ConnectedUser.InsertLoggingError(lEx, "TrialDatabaseFactory.SetParameterAsync");
				Log(lEx.Message);
				return false;
			}
		}
		/// <summary>
		/// Drop a trial database and its login. Invalid names and SQL errors
		/// return false.
		/// </summary>
		public async Task<bool> DropAsync(string aDatabaseName, string aServer, string aSqlUser,
			CancellationToken aCancel = default(CancellationToken))
		{
			if (!IsValidDatabaseName(aDatabaseName))
			{
				Log("Refused to drop [" + aDatabaseName + "]: not a valid database name.");
				return false;
			}

			try
			{
				using (SqlConnection lMaster = new SqlConnection(AdminConnectionString(aServer, "master")))
				{
					await lMaster.OpenAsync(aCancel);

					string lQuoted = "[" + aDatabaseName.Replace("]", "]]") + "]";
					// The existence check takes the raw name as @n; the DROP needs it as a
					// bracketed identifier with "]" doubled.
					await ExecuteAsync("IF EXISTS (SELECT 1 FROM sys.databases WHERE name = @n) DROP DATABASE " + lQuoted,
						lMaster, aCancel, aMayFail: true, aName: aDatabaseName);

					// The login name is put into the SQL as it stands, so it is only used when it
					// is letters and digits; any other name leaves its login in place.
					if (!String.IsNullOrWhiteSpace(aSqlUser) && Regex.IsMatch(aSqlUser, @"^[A-Za-z][A-Za-z0-9]*$"))
						await ExecuteAsync("IF EXISTS (SELECT 1 FROM sys.sql_logins WHERE name = '" + aSqlUser + "') DROP LOGIN [" + aSqlUser + "]",
							lMaster, aCancel, aMayFail: true);

					// Reached even when the DROP statements failed, because both run with
					// aMayFail; true only means master was reachable.
					Log("Dropped [" + aDatabaseName + "] and login [" + aSqlUser + "]");
					return true;
				}
			}
			catch (Exception lEx)
			{
				ConnectedUser.InsertLoggingError(lEx, "TrialDatabaseFactory.DropAsync");
				Log("Drop failed: " + lEx.Message);
				return false;
			}
		}
		/// <summary>
		/// The template as copy source; server-qualified when the template server
		/// (parameter "template_server") differs from the target server.
		/// </summary>
		private string CopySource(string aServer, string aTemplate)
		{
			string lTemplateServer = ConnectedUser.GetParameterValue("template_server", 0);
			if (String.IsNullOrWhiteSpace(lTemplateServer))
				lTemplateServer = DefaultTemplateServer;

			// Compares only the first label, so "templateserver01" matches
			// "templateserver01.database.windows.net" and the copy source stays unqualified.
			string lTargetServer = aServer.Split('.')[0];
			if (!lTemplateServer.Equals(lTargetServer, StringComparison.OrdinalIgnoreCase))
				return lTemplateServer + ".[" + aTemplate + "]";
			return "[" + aTemplate + "]";
		}
		/// <summary>Elastic pool clause when the parameter "&lt;server&gt;_pool" is set, else empty.</summary>
		private string PoolClause(string aServer)
		{
			string lPool = ConnectedUser.GetParameterValue(aServer.Split('.')[0] + "_pool", 0);
			if (!String.IsNullOrWhiteSpace(lPool))
				return " ( SERVICE_OBJECTIVE = ELASTIC_POOL ( name = " + lPool.Trim() + " ) )";
			return String.Empty;
		}
		/// <summary>Wait FirstWait, then probe every RetryWait until online or MaxWait passed.</summary>
		private async Task<bool> WaitUntilOnlineAsync(string aServer, string aDatabaseName, CancellationToken aCancel)
		{
			Log("Waiting for [" + aDatabaseName + "] to come online (Azure copies asynchronously)...");
			// The first probe only comes after FirstWait, because the copy is started on the
			// server and does not finish at once.
			await Task.Delay(FirstWait, aCancel);

			// The deadline counts from after FirstWait, so the whole wait can run to about 20
			// minutes 45 seconds plus probe time.
			DateTime lDeadline = DateTime.UtcNow.Add(MaxWait);
			int lAttempt = 0;
			// With a 15-second gap, at most about 80 probes fit in 20 minutes; each probe can
			// block up to its 60-second connect timeout, which lowers that count.
			while (DateTime.UtcNow < lDeadline)
			{
				lAttempt++;
				if (await IsOnlineAsync(aServer, aDatabaseName, aCancel))
				{
					Log(String.Format("[{0}] is online (attempt {1})", aDatabaseName, lAttempt));
					return true;
				}
				await Task.Delay(RetryWait, aCancel);
			}
			return false;
		}
		/// <summary>
		/// Run one statement; false on error, logged unless aMayFail. aName, when
		/// given, is passed as parameter @n.
		/// </summary>
		private async Task<bool> ExecuteAsync(string aSql, SqlConnection aConnection, CancellationToken aCancel,
			bool aMayFail = false, string aName = null)
		{
			try
			{
				using (SqlCommand lCommand = new SqlCommand(aSql, aConnection))
				{
					lCommand.CommandTimeout = 300;
					if (aName != null)
						lCommand.Parameters.AddWithValue("@n", aName);
					await lCommand.ExecuteNonQueryAsync(aCancel);
					return true;
				}
			}
			catch (OperationCanceledException)
			{
				// Cancellation is rethrown even for aMayFail statements, so a cancelled call never
				// reads as a tolerated failure.
				throw;
			}
			catch (Exception lEx)
			{
				if (!aMayFail)
				{
					// Only the first line is logged, and anything after "PASSWORD=" is masked:
					// "CREATE LOGIN [x] WITH PASSWORD='…'" is logged as "CREATE LOGIN [x] WITH
					// PASSWORD=***".
					string lStatement = aSql.Split('\n')[0];
					int lSecret = lStatement.IndexOf("PASSWORD=", StringComparison.OrdinalIgnoreCase);
					if (lSecret >= 0)
						lStatement = lStatement.Substring(0, lSecret) + "PASSWORD=***";
					Log("FAILED: " + lStatement + " -> " + lEx.Message);
				}
				return false;
			}
		}
		private TrialProvisionResult Fail(TrialProvisionResult aResult, string aMessage)
		{
			// Changes and returns the same result object, so fields set earlier, such as
			// DatabaseName, are kept.
			aResult.Phase = TrialProvisionPhase.Failed;
			aResult.Message = aMessage;
			Log(aMessage);
			return aResult;
		}
	}
}
