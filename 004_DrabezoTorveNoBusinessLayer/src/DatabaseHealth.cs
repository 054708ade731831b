using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Microsoft.Data.SqlClient;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace Drabezo.TorveNo.BusinessLayer
{
	/// <summary>
	/// Health checks over the current club database and its integrations.
	/// Read-only toward the database, except for RepairModule.
	/// </summary>
	public class DatabaseHealth : BusinessObject
	{
		public const string TemplateWebInterfaceToken = "<template-web-interface-token>";

		// Procedures and functions of the billing/retention backbone. Tuples:
		// (object name, upgrade script without .sql, required).
		private static readonly (string ObjectName, string Script, bool Required)[] Modules =
			{
				("dbo.datenow", null, true),
				("dbo.sp_update_trends", "Sp_update_trends", true),
				("dbo.sp_update_dashboard_months", "Sp_update_dashboard_months", true),
				("dbo.sp_update_retention", "sp_update_retention", true),
				("dbo.sp_set_retention", null, true),
				("dbo.f_active_member", "ActiveMember", true),
				("dbo.f_get_retention", "f_get_retention", true),
				("dbo.f_joiner_members", "f_joiner_members", true),
				("dbo.f_leaver_members", "f_leaver_members", true),
				("dbo.sp_send_message", "sp_send_message", true),
				("dbo.sp_setpaid_batch", "sp_setpaid_batch", true),
				("dbo.sp_set_enddate_turncards", null, true),
				("dbo.sp_clean_webshop", null, true),
				("dbo.sp_delete_memberpay", null, false),
				("dbo.sp_auto_extend_subscriptions", null, false),
				("dbo.sp_retention_score", "Sp_retention_score", false),
				("dbo.sp_index_maintenance", "sp_index_maintenance", false),
				("dbo.sp_invoice_reminders", "InvoiceReminders", false)
			};

		// A stored copy differs from the script only by its CREATE/ALTER
		// keyword, its procedure/function marker, case and whitespace.
		private static readonly System.Text.RegularExpressions.Regex ModuleKeyword =
			new System.Text.RegularExpressions.Regex(
				@"\b(CREATE\s+OR\s+ALTER|CREATE|ALTER)\s+(?=(PROCEDURE|PROC|FUNCTION)\b)",
				System.Text.RegularExpressions.RegexOptions.IgnoreCase);

		public DatabaseHealth(ConnectedUser aConnectedUser)
		{
			ConnectedUser = aConnectedUser;
		}

		/// <summary>
		/// Status of the backbone modules in the current database: present
		/// at all, and - when the stored copy can be compared with the
		/// packaged upgrade script - up to date.
		/// </summary>
		public List<HealthModule> GetModules()
		{
			List<HealthModule> ls = new List<HealthModule>();
			// One connection serves every module lookup. A failing lookup is caught per module, so
			// the remaining modules are still reported.
			using (SqlConnection conn = ConnectedUser.GetConnection())
			{
				foreach ((string ObjectName, string Script, bool Required) m in Modules)
				{
					HealthModule health = new HealthModule() { ObjectName = m.ObjectName, Script = m.Script, Required = m.Required };

					string definition = null;
					try
					{
						using (SqlCommand cmd = new SqlCommand("SELECT OBJECT_DEFINITION(OBJECT_ID(@name))", conn))
						{
							cmd.Parameters.AddWithValue("@name", m.ObjectName);
							definition = cmd.ExecuteScalar() as string;
						}
					}
					catch { }
					// OBJECT_DEFINITION returns NULL both for a missing object and when the
					// definition cannot be read, and a failed query is swallowed above. All three
					// cases count as not existing.
					health.Exists = (definition != null);

					// Outdated stays unset for modules with no script and for missing modules. The
					// modules check treats only Outdated == true as outdated, so unset and unknown
					// never raise a warning.
					if (health.Exists
						&& m.Script != null)
					{
						try
						{
							health.Outdated = !SameModule(definition, UpgradeFactory.GetSql("Upgrade.UpgradeScripts.Upg" + m.Script + ".sql"));
						}
						catch
						{
							health.Outdated = null;  // script not packaged: unknown
						}
					}

					ls.Add(health);
				}
				return ls;
			}
		}

		/// <summary>
		/// Redeploys one backbone module from its upgrade script. Only the
		/// modules with a script mapped in this class can be repaired.
		/// </summary>
		/// <returns>True when the script ran.</returns>
		public bool RepairModule(string aScript)
		{
			// The name must match a script mapped in Modules exactly, with the same case. Any
			// other name is refused, so this method cannot run arbitrary upgrade scripts, and a
			// module with a null script can never be repaired.
			if (String.IsNullOrEmpty(aScript)
				|| !Modules.Any(m => m.Script == aScript))
			{
				return false;
			}

			return new UpgradeFactory(ConnectedUser).RunSQLScript(aScript);
		}

		/// <summary>
		/// True when a stored procedure/function is still identical to its
		/// deployment script, ignoring the CREATE/ALTER keyword, case and
		/// whitespace.
		/// </summary>
		private static bool SameModule(string aStored, string aScript)
		{
			return String.Equals(NormalizeModule(aStored),
								 NormalizeModule(aScript),
								 StringComparison.OrdinalIgnoreCase);
		}

		private static string NormalizeModule(string aSql)
		{
			// A script read with its byte order mark would otherwise start with an extra character
			// and never match the stored definition.
			string sql = (aSql ?? String.Empty).TrimStart('\uFEFF');  // BOM of UTF-8 scripts

			// Only the first CREATE/ALTER before PROCEDURE, PROC or FUNCTION is removed, so a
			// stored "ALTER PROCEDURE" and a scripted "CREATE OR ALTER PROCEDURE" reduce to the
			// same text. Later occurrences inside the body stay and still count in the comparison.
			sql = ModuleKeyword.Replace(sql, String.Empty, 1);

			// All whitespace is removed, not collapsed, so line breaks and indentation never make
			// a module look outdated. Two bodies that differ only in where spaces fall also
			// compare equal.
			return System.Text.RegularExpressions.Regex.Replace(sql, @"\s+", String.Empty);
		}

		/// <summary>
		/// Runs every database check. A failing query yields an Error entry
		/// for that check instead of aborting the whole run.
		/// </summary>
		public List<HealthCheck> RunDatabaseChecks()
		{
			List<HealthCheck> ls = new List<HealthCheck>();

			// Billing/retention modules.
			Safe(ls, "modules", () =>
			{
				List<HealthModule> modules = GetModules();
				List<string> missingRequired = modules.Where(m => !m.Exists && m.Required).Select(m => m.ObjectName).ToList();
				List<string> missingOptional = modules.Where(m => !m.Exists && !m.Required).Select(m => m.ObjectName).ToList();
				List<string> outdated = modules.Where(m => m.Outdated == true).Select(m => m.ObjectName).ToList();

				// A missing required module makes the check an Error even when outdated or
				// optional gaps also exist. Optional gaps and outdated copies only warn.
				HealthStatus stModules =
					missingRequired.Count > 0 ? HealthStatus.Error :
					(outdated.Count > 0 || missingOptional.Count > 0) ?
						HealthStatus.Warning :
						HealthStatus.Ok;
				return new HealthCheck()
				{
					Key = "modules",
					Status = stModules,
					Count = missingRequired.Count + missingOptional.Count + outdated.Count,
					Detail = String.Join(", ",
						 missingRequired.Concat(missingOptional).Concat(outdated).Distinct())
				};
			});

			// Defaults built with getdate() instead of datenow().
			Safe(ls, "getdate_defaults", () =>
			{
				int iCount = Scalar("SELECT COUNT(*) FROM sys.default_constraints WHERE definition LIKE '%getdate()%'");
				return new HealthCheck()
				{
					Key = "getdate_defaults",
					Status = iCount > 0 ? HealthStatus.Warning : HealthStatus.Ok,
					Count = iCount
				};
			});

			// Errors logged in the last 24 hours.
			Safe(ls, "errors_24h", () =>
			{
				int iCount = Scalar("SELECT COUNT(*) FROM General.STLOGGING WHERE log_type = 1 AND logged_on >= @since", Now.AddDays(-1));
				return new HealthCheck()
				{
					Key = "errors_24h",
					Status = iCount == 0 ? HealthStatus.Ok : (iCount <= 50 ? HealthStatus.Warning : HealthStatus.Error),
					Count = iCount
				};
			});

			// Free space (percent) against the maximum database size.
			Safe(ls, "space", () =>
			{
				decimal dSize = ConnectedUser.Database.DatabaseSize;
				decimal dMax = ConnectedUser.Database.DatabaseMaxSize;
				// Without a known maximum, a percentage cannot be computed, and dividing by zero
				// would throw. The check is reported as Info with no count.
				if (dMax <= 0)
				{
					return new HealthCheck() { Key = "space", Status = HealthStatus.Info };
				}
				// For example, a size of 19 and a maximum of 20 gives (1/20)*100 = 5, so 5% free.
				// That is a Warning, because 5 is not below 5. A size over the maximum gives a
				// negative value, which is an Error.
				int iFree = (int)Math.Round((dMax - dSize) / dMax * 100);
				return new HealthCheck()
				{
					Key = "space",
					Status = iFree < 5 ? HealthStatus.Error : (iFree < 10 ? HealthStatus.Warning : HealthStatus.Ok),
					Count = iFree
				};
			});

			// The nightly chain: its last completed run.
			Safe(ls, "daily_jobs", () =>
			{
				return NightlyChainCheck();
			});

			// Scheduled jobs: failed last run, or executing for over an hour.
			Safe(ls, "database_jobs", () =>
			{
				List<Job> active = new Jobs(ConnectedUser).Where(j => j.Active).ToList();
				List<string> failed = active.Where(j => j.LastRunFailed).Select(j => j.Description).ToList();
				// A job counts as stuck when it has been executing for more than 60 minutes since
				// its start time. Count and Detail cover both failed and stuck jobs, and Detail
				// removes duplicate names.
				List<string> stuck = active.Where(j => j.Executing != null && Now.Subtract(j.Executing.Value).TotalMinutes > 60).Select(j => j.Description).ToList();

				return new HealthCheck()
				{
					Key = "database_jobs",
					Status = failed.Count > 0 ? HealthStatus.Error :
						(stuck.Count > 0 ? HealthStatus.Warning : HealthStatus.Ok),
					Count = failed.Count + stuck.Count,
					Detail = String.Join(", ", failed.Concat(stuck).Distinct())
				};
			});

			return ls;
		}

		/// <summary>
		/// Checks whether the nightly job set is enabled and ran no longer
		/// than one day ago.
		/// </summary>
		public HealthCheck NightlyChainCheck()
		{
			// A disabled chain is reported under its own key as a Warning, before the last run is
			// looked at.
			if (GetParameterValue("club_daily_jobs") == "0")
			{
				return new HealthCheck() { Key = "daily_jobs_off", Status = HealthStatus.Warning };
			}
			DateTime? last = LastNightlyRun();
			if (last == null)
			{
				return new HealthCheck() { Key = "daily_jobs", Status = HealthStatus.Error };
			}
			// Only dates are compared. A run yesterday gives 1 day and is Ok, and a run two days
			// ago gives 2 days and is an Error. A last-run date in the future gives a negative
			// value, which is still Ok.
			int iDaysAgo = (int)(ConnectedUser.Today - last.Value.Date).TotalDays;
			return new HealthCheck()
			{
				Key = "daily_jobs",
				Status = iDaysAgo <= 1 ? HealthStatus.Ok : HealthStatus.Error,
				When = last,
				Count = iDaysAgo
			};
		}

		/// <summary>
		/// The 'daily_jobs_last_run' parameter (dd/MM/yyyy).
		/// Returns null when the chain never ran.
		/// </summary>
		public DateTime? LastNightlyRun()
		{
			DateTime parsed;
			// A missing parameter becomes an empty string, which fails to parse. Any value in
			// another format also counts as never run.
			return DateTime.TryParseExact(GetParameterValue("daily_jobs_last_run") ?? String.Empty,
										  "dd/MM/yyyy",
										  CultureInfo.InvariantCulture,
										  DateTimeStyles.None,
										  out parsed) ?
				parsed : (DateTime?)null;
		}

		/// <summary>Log entries of log_type = 1 (errors) since the given date.</summary>
		public int CountErrorsSince(DateTime aSince)
		{
			return Scalar("SELECT COUNT(*) FROM General.STLOGGING WHERE log_type = 1 AND logged_on >= @since", aSince);
		}

		/// <summary>The 'daily_jobs_hour' parameter, empty when unset.</summary>
		public string NightlyHour
		{
			get {return GetParameterValue("daily_jobs_hour") as string ?? String.Empty;}
		}

		/// <summary>
		/// Runs the integration checks: token, mail, third-party services.
		/// Same error isolation as RunDatabaseChecks.
		/// </summary>
		public List<HealthCheck> RunIntegrationChecks()
		{
			List<HealthCheck> ls = new List<HealthCheck>();

			// Web-interface token.
			Safe(ls, "token", () =>
			{
				string token = (GetParameterValue("web_interface_token") as string) ?? String.Empty;
				// The empty and template cases each get their own key, so a caller can tell them
				// apart from an ordinary token check.
				if (token.Length == 0)
				{
					return new HealthCheck() { Key = "token_empty", Status = HealthStatus.Error };
				}
				if (token == TemplateWebInterfaceToken)
				{
					return new HealthCheck() { Key = "token_template", Status = HealthStatus.Error };
				}
				return new HealthCheck()
				{
					Key = "token",
					Status = token.Length < 20 ? HealthStatus.Warning : HealthStatus.Ok,
					Count = token.Length
				};
			});

			// Outgoing mail.
			Safe(ls, "mail", () =>
			{
				string from = (GetParameterValue("mail_from") as string) ?? String.Empty;
				// The Azure option takes precedence. When it is on, the SMTP host is not examined.
				if (GetParameterValue("mail_use_cp_azure") == "1")
				{
					return new HealthCheck() { Key = "mail_azure", Status = HealthStatus.Ok, Detail = from };
				}
				string host = (GetParameterValue("mail_host_out") as string) ?? String.Empty;
				if (host.Length > 0)
				{
					return new HealthCheck()
					{
						Key = "mail_smtp",
						Status = HealthStatus.Ok,
						Detail = host + ":" + GetParameterValue("mail_host_out_port") + " (" + from + ")"
					};
				}
				return new HealthCheck() { Key = "mail_none", Status = HealthStatus.Warning };
			});

			// Mollie: presence of the refresh token and the number of profiles.
			Safe(ls, "mollie", () =>
			{
				// The profile count is read even when nothing is linked, but it is reported only
				// when linked.
				bool linked = AnyParameterValue("mollie_refresh_token");
				int profiles = ParameterValueCount("mollie_profile_id");
				if (!linked)
				{
					return new HealthCheck() { Key = "mollie_none", Status = HealthStatus.Info };
				}
				return new HealthCheck() { Key = "mollie", Status = HealthStatus.Ok, Count = profiles };
			});

			// Codabox bank connections: credentials and last run.
			Safe(ls, "codabox", () =>
			{
				return CodaboxCheck();
			});

			// Ponto bank connections: access expiry and last sync per account.
			Safe(ls, "ponto", () =>
			{
				return PontoCheck();
			});

			// WhatsApp gateway.
			Safe(ls, "whatsapp", () =>
			{
				if (GetParameterValue("interface_whatsapp") != "1")
				{
					return new HealthCheck() { Key = "whatsapp_none", Status = HealthStatus.Info };
				}
				return new HealthCheck()
				{
					Key = "whatsapp",
					Status = HealthStatus.Ok,
					Detail = GetParameterValue("whatsapp_gateway_url") as string
				};
			});

			// SMS provider (key only).
			Safe(ls, "sms", () =>
			{
				if (!AnyParameterValue("SMS_API_KEY"))
				{
					return new HealthCheck() { Key = "sms_none", Status = HealthStatus.Info };
				}
				return new HealthCheck() { Key = "sms", Status = HealthStatus.Ok };
			});

			// Equipment interfaces: presence of the credentials/feeds they need.
			Safe(ls, "technogym", () =>
			{
				if (!AnyParameterValue("interface_technogym_key") && !AnyParameterValue("interface_technogym_url"))
				{
					// A null result is dropped by Safe, so interfaces that are not configured
					// leave no entry at all.
					return null;
				}
				return new HealthCheck() { Key = "technogym", Status = HealthStatus.Ok, Detail = GetParameterValue("interface_technogym_last_run") as string };
			});

			Safe(ls, "egym", () =>
			{
				if (!AnyParameterValue("interface_egym_api_key"))
				{
					return null;
				}
				return new HealthCheck() { Key = "egym", Status = HealthStatus.Ok };
			});

			Safe(ls, "milon", () =>
			{
				if (!AnyParameterValue("interface_milon_api_key"))
				{
					return null;
				}
				return new HealthCheck() { Key = "milon", Status = HealthStatus.Ok };
			});

			Safe(ls, "inbody", () =>
			{
				if (!AnyParameterValue("inbody_api_key"))
				{
					return null;
				}
				return new HealthCheck() { Key = "inbody", Status = HealthStatus.Ok };
			});

			// Access control (Unitouch).
			Safe(ls, "unitouch", () =>
			{
				if (GetParameterValue("interface_unitouch") != "1")
				{
					return null;
				}
				return new HealthCheck() { Key = "unitouch", Status = HealthStatus.Ok };
			});

			return ls;
		}

		private HealthCheck CodaboxCheck()
		{
			List<CodaboxInterface> all = new CodaboxInterfaces(ConnectedUser).Where(i => !i.IsDisabled).ToList();
			if (all.Count == 0)
			{
				return new HealthCheck() { Key = "codabox_none", Status = HealthStatus.Info };
			}
			List<string> attention = new List<string>();
			DateTime? last = null;
			foreach (CodaboxInterface i in all)
			{
				if (!i.HasCredentials)
				{
					attention.Add(i.Description + " {credentials}");
				}
				if (i.HasLastRunTimestamp)
				{
					if (last == null
						|| i.LastRunTimestamp > last.Value)
					{
						last = i.LastRunTimestamp;
					}
					// Any run older than three days needs attention. The newest run across all
					// interfaces is still reported in When, even if that run is stale.
					if (i.LastRunTimestamp < Now.AddDays(-3))
					{
						attention.Add(i.Description + " {since " + i.LastRunTimestamp.ToString("dd/MM/yyyy") + "}");
					}
				}
				else
				{
					attention.Add(i.Description + " {never}");
				}
			}
			return new HealthCheck()
			{
				Key = "codabox",
				Status = attention.Count == 0 ? HealthStatus.Ok : HealthStatus.Warning,
				Count = all.Count,
				When = last,
				Detail = String.Join(", ", attention)
			};
		}

		private HealthCheck PontoCheck()
		{
			List<Drabezo.TorveNo.BusinessLayer.Integrations.Ponto.PontoOrganisation> orgs =
				new Drabezo.TorveNo.BusinessLayer.Integrations.Ponto.PontoOrganisations(ConnectedUser).ToList();
			if (orgs.Count == 0)
			{
				return new HealthCheck() { Key = "ponto_none", Status = HealthStatus.Info };
			}
			HealthStatus status = HealthStatus.Ok;
			List<string> attention = new List<string>();
			int count = 0;
			DateTime? last = null;
			foreach (Drabezo.TorveNo.BusinessLayer.Integrations.Ponto.PontoOrganisation org in orgs)
			{
				foreach (Drabezo.TorveNo.BusinessLayer.Integrations.Ponto.PontoAccount acct
					in new Drabezo.TorveNo.BusinessLayer.Integrations.Ponto.PontoAccounts(ConnectedUser, org.OrganisationId))
				{
					count++;
					if (acct.HasExpirationDate)
					{
						// For Ponto, When holds the earliest expiry, not the latest sync, so it
						// shows the first access to lapse.
						if (last == null
							|| acct.ExpirationDate < last)
						{
							last = acct.ExpirationDate;
						}
						if (acct.ExpirationDate < Now)
						{
							// An expired account always forces Error. A near expiry or a stale
							// sync only raises Ok to Warning and never lowers an Error.
							status = HealthStatus.Error;
							attention.Add(acct.Description + " {expired " + acct.ExpirationDate.ToString("dd/MM/yyyy") + "}");
						}
						else if (acct.ExpirationDate < Now.AddDays(14))
						{
							if (status == HealthStatus.Ok)
							{
								status = HealthStatus.Warning;
							}
							attention.Add(acct.Description + " {expires " + acct.ExpirationDate.ToString("dd/MM/yyyy") + "}");
						}
					}
					if (acct.HasLastSyncTimestamp
						&& acct.LastSyncTimestamp < Now.AddDays(-3))
					{
						if (status == HealthStatus.Ok)
						{
							status = HealthStatus.Warning;
						}
						attention.Add(acct.Description + " {sync " + acct.LastSyncTimestamp.ToString("dd/MM/yyyy") + "}");
					}
				}
			}
			// Organisations without any accounts get Info rather than Ok, and the number of
			// organisations is reported in Count.
			if (count == 0)
			{
				return new HealthCheck() { Key = "ponto_noaccounts", Status = HealthStatus.Info, Count = orgs.Count };
			}
			return new HealthCheck() { Key = "ponto", Status = status, Count = count, When = last, Detail = String.Join(", ", attention) };
		}

		// One check failing must not hide the other results
		private static void Safe(List<HealthCheck> aChecks, string aKey, Func<HealthCheck> aCheck)
		{
			try
			{
				HealthCheck check = aCheck();
				if (check != null)
				{
					aChecks.Add(check);
				}
			}
			catch (Exception ex)
			{
				// The exception message becomes Detail under the check's base key, even when the
				// check would have used a more specific key such as token_empty.
				aChecks.Add(new HealthCheck() { Key = aKey, Status = HealthStatus.Error, Detail = ex.Message });
			}
		}

		// A scalar check over the current database; the 'since' date, when
		// needed, is bound as a parameter (never concatenated).
		private int Scalar(string aSql, DateTime? aSince = null)
		{
			using (SqlConnection conn = ConnectedUser.GetConnection())
			using (SqlCommand cmd = new SqlCommand(aSql, conn) { CommandTimeout = 120 })
			{
				if (aSince != null)
				{
					// The parameter is bound as SqlDbType.DateTime, which is narrower than
					// DateTime: dates before the year 1753 fail, and times are rounded to about 3
					// ms.
					cmd.Parameters.Add("@since", SqlDbType.DateTime).Value = aSince.Value;
				}
				return Convert.ToInt32(cmd.ExecuteScalar());
			}
		}

		// Whether any parameter row carries a non-empty value - a parameter
		// can sit in several rows.
		private bool AnyParameterValue(string aName)
		{
			return ParameterValueCount(aName) > 0;
		}

		private int ParameterValueCount(string aName)
		{
			STPARAMETERDataTable parameters = ConnectedUser.Parameters.GetData;
			// The shared parameter table is locked while its rows are counted, so the rows are
			// read under that lock. Deleted rows are skipped, because reading their values would
			// throw.
			lock (parameters)
			{
				// The name is matched without regard to case, and values made only of whitespace
				// count as empty.
				return parameters.Rows.Cast<DataRow>().Count(r => r.RowState != DataRowState.Deleted
															 && String.Equals(Convert.ToString(r["name"]), aName, StringComparison.OrdinalIgnoreCase)
															 && !r.IsNull("value")
															 && Convert.ToString(r["value"]).Trim().Length > 0);
			}
		}
	}
}
