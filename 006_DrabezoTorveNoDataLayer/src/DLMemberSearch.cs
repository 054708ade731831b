/*
 * Builds and runs ad hoc SELECT statements against MEMBER.STMEMBER, filling typed member tables,
 * returning lists of member IDs, or counting rows. A single lazily created SqlCommand in the
 * command collection is the adapter's select command, and it is bound to a lazily created
 * connection. Each fill method rewrites that command's CommandText with the caller's WHERE SQL,
 * plus optional extra columns, a TOP limit or paging, and then puts the stored template back. The
 * Add…Parameter methods attach named parameters to that same command, and they stay there across
 * fills, so callers add them before the fill whose WHERE text refers to them. CountByParms builds
 * its own command on the shared connection.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Data.SqlClient;
using System.Data.Common;
namespace Drabezo.TorveNo.DataLayer {
	public class DLMemberSearch : System.ComponentModel.Component {
		
		/// <summary>
		/// Backing field, read and written only through the synchronized _adapter property.
		/// </summary>
		private SqlDataAdapter __adapter;
		
		private SqlConnection _connection;
		
		private SqlCommand[] _commandCollection;

        private bool _clearBeforeFill;

        public List<string> OptionalColumnsList = new List<string>(new string[]{
        "STREET", "CITY", "NOTE"
            , "INFO_1", "INFO_2", "INFO_3", "INFO_4", "INFO_5", "INFO_6", "INFO_7", "INFO_8", "INFO_9", "INFO_10", "INFO_11", "INFO_12", "INFO_13", "INFO_14", "INFO_15", "INFO_16", "INFO_17", "INFO_18", "INFO_19", "INFO_20"
            , "INFO_21", "INFO_22", "INFO_23", "INFO_24", "INFO_25", "INFO_26", "INFO_27", "INFO_28", "INFO_29", "INFO_30"
            , "NOTE", "NATIONAL_ID", "FIN_ACCOUNT_NBR", "FIN_COMPANY", "FIN_VAT_NBR", "COMPANY_NAME", "CREATED_BY", "LAST_WEB_SESSION", "PASSWORD", "PARENT_MEMBER_ID", "TELEPHONE_NBR", "ZIP"
            , "LAST_APP_SESSION", "APP_OS_INFO", "SEPA_MANDATE_STATUS", "SEPA_MANDATE_CODE"
        });

		/// <summary>
		/// Kept by the constructor and used only when InitConnection first creates the connection.
		/// </summary>
		private string mConnectionString;

		private  SqlDataAdapter _adapter {
			// The Synchronized option makes each get and set take a lock on the instance.
			[MethodImpl(MethodImplOptions.Synchronized)]
			get {
				return this.__adapter;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set {
				this.__adapter = value;
			}
		}
		
		[DebuggerNonUserCode()]
		public DLMemberSearch(string aConnectionString) {
			// Defaults to true, so each fill empties the target table before loading rows.
			ClearBeforeFill = true;
			mConnectionString = aConnectionString;
		}

		[DebuggerNonUserCode()]
		private SqlDataAdapter Adapter {
			get {
				if ((this._adapter == null)) {
					this.InitAdapter();
				}
				return this._adapter;
			}
        }

		[DebuggerNonUserCode()]
		private void InitConnection() {
			// The connection is not opened here. Adapter.Fill opens a closed connection and closes
			// it again around each query, and CountByParms opens it itself.
			this._connection = new SqlConnection();
			this._connection.ConnectionString = mConnectionString;
		}

		[DebuggerNonUserCode()]
		internal SqlConnection Connection {
			get {
				if ((this._connection == null)) {
					this.InitConnection();
				}
				return this._connection;
			}
			// _connection is assigned before the adapter and command collection are touched. If
			// the collection does not exist yet, InitCommandCollection reads Connection and
			// already gets the new value. InitAdapter creates no insert, delete or update
			// commands, so in practice only the select command is rebound.
			set {
				this._connection = value;
				if ((this.Adapter.InsertCommand != null)) {
					this.Adapter.InsertCommand.Connection = value;
				}
				if ((this.Adapter.DeleteCommand != null)) {
					this.Adapter.DeleteCommand.Connection = value;
				}
				if ((this.Adapter.UpdateCommand != null)) {
					this.Adapter.UpdateCommand.Connection = value;
				}
				for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
					if ((this.CommandCollection[i] != null)) {
						((SqlCommand)(this.CommandCollection[i])).Connection = value;
					}
				}
			}
		}

		[DebuggerNonUserCode()]
		protected SqlCommand[] CommandCollection {
			get {
				if ((this._commandCollection == null)) {
					this.InitCommandCollection();
				}
				return this._commandCollection;
			}
		}

		[DebuggerNonUserCode()]
		public bool ClearBeforeFill {
			get {
				return this._clearBeforeFill;
			}
			set {
				this._clearBeforeFill = value;
			}
		}

		[DebuggerNonUserCode()]
		private void InitAdapter() {
			this._adapter = new SqlDataAdapter();
			DataTableMapping tableMapping = new DataTableMapping();
			tableMapping.SourceTable = "Table";
			// Maps the adapter's default result name "Table" to the DataSet table name.
			tableMapping.DataSetTable = "Member.STMEMBER";
			this._adapter.TableMappings.Add(tableMapping);
		}


		private void InitCommandCollection() {
			// Holds exactly one command, and index 0 serves every fill method as the shared select
			// command.
			this._commandCollection = new SqlCommand[1];
			this._commandCollection[0] = new SqlCommand();
			this._commandCollection[0].Connection = this.Connection;
			// The "#" after RETENTION_STATUS_ID marks where extra columns go. FillByParms and
			// FillByMemberIds replace it with ",cols" or delete it. MESSAGE and MESSAGE_TYPE are
			// constant columns. The trailing space lets WHERE text be appended directly.
			this._commandCollection[0].CommandText = @"SELECT BARCODE,BIRTHDAY,CREATED_ON,EMAIL_ADDRESS,LAST_VISIT,MALE,MEMBER_ID,MOBILE_NBR,NAME,SURNAME,CREDIT,OWNER,COUNT_VISITS,'' MESSAGE,0 MESSAGE_TYPE,STATUS_ID,BLOCK,POINTS,REMINDER,FIRST_SEPA,NEWSLETTER,ONLINE_STATUS,GUID,LAST_MODIFIED,PICTURE_HASH,RETENTION_STATUS_ID # FROM MEMBER.STMEMBER ";
			this._commandCollection[0].CommandType = System.Data.CommandType.Text;
		}

		/// <summary>
		/// aWhereClauseSql is appended as written, so it must carry its own WHERE keyword. Example:
		/// aLimit 50 with aColumns "ZIP" yields "SELECT TOP 50 BARCODE,…,RETENTION_STATUS_ID ,ZIP
		/// FROM MEMBER.STMEMBER " followed by the clause.
		/// </summary>
		public virtual int FillByParms(string aWhereClauseSql, ref DLMember.STMEMBERDataTable dataTable, int aLimit = 0, string aColumns = "", int PageSize = 0, int PageNumber = 1) {
            Adapter.SelectCommand = CommandCollection[0];
            // Saved so the finally block can restore the template, "#" placeholder included, for
            // the next call.
            string originalCommandText = _commandCollection[0].CommandText;
            string oldCommandText = _commandCollection[0].CommandText;
            if (aColumns.Length > 0) {
                oldCommandText = oldCommandText.Replace("#", "," + aColumns);
            } else {
                oldCommandText = oldCommandText.Replace("#", "");
            }
            // Substring(7) drops the seven characters "SELECT " so that "SELECT TOP n " can take
            // their place. The check reads the stored template, which is restored after every
            // call.
            if (aLimit > 0 && !_commandCollection[0].CommandText.StartsWith("SELECT TOP")) {
                _commandCollection[0].CommandText = "SELECT TOP " + aLimit.ToString() + " " + oldCommandText.Substring(7) + aWhereClauseSql;
            }
            else {
                _commandCollection[0].CommandText = oldCommandText + aWhereClauseSql;
            }
            // With PageSize 20 and PageNumber 3 this appends " OFFSET 20 *(3 - 1) ROWS FETCH NEXT
            // 20 ROWS ONLY", so the server skips 40 rows. SQL Server accepts OFFSET only after
            // ORDER BY and not together with TOP. When paging, aWhereClauseSql must end in an
            // ORDER BY and aLimit should be 0.
            if (PageSize > 0 && PageNumber > 0) {//PAGING
                _commandCollection[0].CommandText += string.Format(" OFFSET {0} *({1} - 1) ROWS", PageSize, PageNumber);
                _commandCollection[0].CommandText += string.Format(" FETCH NEXT {0} ROWS ONLY", PageSize);
            }
            if ((ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            // The 90-second timeout stays on the shared command after this call.
            _commandCollection[0].CommandTimeout = 90;

            int resCount;
            try {
                resCount = Adapter.Fill(dataTable);
            }
            finally {
                // Runs even when Fill throws, so a failed query does not leave a rewritten
                // statement behind for later fills.
                _commandCollection[0].CommandText = originalCommandText;
            }
            return resCount;
        }

        /// <summary>
        /// Replaces the whole statement with a MEMBER_ID-only query and returns the IDs in the
        /// order the server sends them. Each value is converted with Convert.ToInt32.
        /// </summary>
        public virtual List<int> FillKeysByParms(string aWhereClauseSql) {
            Adapter.SelectCommand = this.CommandCollection[0];
            var oldCommandText = CommandCollection[0].CommandText;
            _commandCollection[0].CommandText = "SELECT MEMBER_ID FROM MEMBER.STMEMBER " + aWhereClauseSql;
            _commandCollection[0].CommandTimeout = 90;
            DataTable dataTable = new DataTable();
            Adapter.Fill(dataTable);
            _commandCollection[0].CommandText = oldCommandText;
            List<int> keys = new List<int>(dataTable.Rows.Count);
            foreach (DataRow row in dataTable.Rows)
                keys.Add(Convert.ToInt32(row[0]));
            return keys;
        }

        /// <summary>
        /// Loads the listed members with the same optional extra columns as FillByParms. Any
        /// parameters added earlier stay on the command.
        /// </summary>
        public virtual int FillByMemberIds(string aMemberIdCsv, ref DLMember.STMEMBERDataTable dataTable, string aColumns = "") {
            Adapter.SelectCommand = CommandCollection[0];
            var oldCommandText = CommandCollection[0].CommandText;
            string newCommandText = oldCommandText;
            if (aColumns.Length > 0) {
                newCommandText = newCommandText.Replace("#", "," + aColumns);
            } else {
                newCommandText = newCommandText.Replace("#", "");
            }
            List<string> memberIds = new List<string>();
            // The CSV is split on commas and each trimmed piece is parsed as a long. For example,
            // "12, x,7" keeps 12 and 7 and silently drops "x". A null CSV is treated as empty.
            foreach (string part in (aMemberIdCsv ?? string.Empty).Split(',')) {
                long memberId;
                if (long.TryParse(part.Trim(), out memberId))
                    memberIds.Add(memberId.ToString());
            }
            // When nothing parses, "IN (NULL)" matches no rows, so the fill returns 0 instead of
            // sending an empty IN list, which is a syntax error.
            if (memberIds.Count == 0)
                memberIds.Add("NULL");
            // Only numbers formatted back from parsed longs reach the SQL text here.
            _commandCollection[0].CommandText = newCommandText + " WHERE MEMBER_ID IN (" + string.Join(",", memberIds) + ") ";
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            _commandCollection[0].CommandTimeout = 90;
            int resCount = Adapter.Fill(dataTable);
            _commandCollection[0].CommandText = oldCommandText;
            return resCount;
        }

        /// <summary>
        /// Fills a search table with only MEMBER_ID, MOBILE_NBR and EMAIL_ADDRESS, using the
        /// caller's WHERE text.
        /// </summary>
        public virtual int FillMemberIdByParms(string aWhereClauseSql, ref DLMember.STMEMBERSEARCHDataTable dataTable) {
            Adapter.SelectCommand = this.CommandCollection[0];
            string oldCommandText = _commandCollection[0].CommandText;
            string aReplaceSql = "SELECT MEMBER_ID, MOBILE_NBR, EMAIL_ADDRESS FROM MEMBER.STMEMBER ";

            _commandCollection[0].CommandText = aReplaceSql + aWhereClauseSql;
            if ((this.ClearBeforeFill == true)) {
                dataTable.Clear();
            }
            _commandCollection[0].CommandTimeout = 90;
            try {
                return this.Adapter.Fill(dataTable);
            }
            finally {
                _commandCollection[0].CommandText = oldCommandText;
            }
        }

        /// <summary>
        /// returns -1 on error
        /// </summary>
        public virtual int CountByParms(string aWhereClauseSql) {
            // Any exception, SQL or otherwise, ends in -1, so callers must tell -1 apart from a
            // real count of 0.
            try {
                if (string.IsNullOrWhiteSpace(aWhereClauseSql))
                    aWhereClauseSql = string.Empty;
                // A whitespace-only clause becomes empty, which counts every row in the table.
                using (var cmd = new SqlCommand("SELECT COUNT(*) FROM MEMBER.STMEMBER " + aWhereClauseSql, Connection)) {
                    // An already open connection is left open for its owner. Only a connection
                    // opened here is closed in the finally block.
                    bool openedHere = Connection.State != ConnectionState.Open;
                    if (openedHere)
                        Connection.Open();
                    try {
                        cmd.CommandTimeout = 60;
                        var oRes = cmd.ExecuteScalar();
                        // A null scalar is mapped to 0, and a DBNull would make Convert.ToInt32
                        // throw, which the catch turns into -1. Parameters added through the Add…
                        // methods do not apply here, because this is a separate command.
                        return oRes == null ? 0 : Convert.ToInt32(oRes);
                    }
                    finally {
                        if (openedHere)
                            Connection.Close();
                    }
                }
            }
            catch (SqlException) {
                return -1;
            }
            catch(Exception) {
                return -1;
            }
        }

        /// <summary>
        /// Removes an existing parameter with the same name first, so calling a setter again
        /// replaces its value instead of adding a duplicate, which the collection would reject.
        /// </summary>
        private void SetParameter(SqlParameter aParameter) {
            SqlParameterCollection parameters = this.CommandCollection[0].Parameters;
            if (parameters.Contains(aParameter.ParameterName))
                parameters.RemoveAt(aParameter.ParameterName);
            parameters.Add(aParameter);
        }

        public void AddCreditParameter(Decimal aCredit) {
            // Passed as Money with precision 8 and scale 8. Like every parameter here it stays on
            // the shared command for all later fills, whether or not their SQL refers to it.
            SetParameter(new SqlParameter("@credit", System.Data.SqlDbType.Money, 16, System.Data.ParameterDirection.Input, 8, 8, "credit", System.Data.DataRowVersion.Current, false, aCredit, "", "", ""));
		}

		public void AddRemainderParameter(Decimal aRemainder) {
            SetParameter(new SqlParameter("@remainder", System.Data.SqlDbType.Money, 16, System.Data.ParameterDirection.Input, 8, 8, "remainder", System.Data.DataRowVersion.Current, false, aRemainder, "", "", ""));
		}
        
		/// <summary>
		/// Unlike the sub_start and sub_end setters below, these date setters keep the time of day.
		/// </summary>
		public void AddLastVisitParameter(DateTime aLastVisit) {
            SetParameter(new SqlParameter("@last_visit", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "last_visit", System.Data.DataRowVersion.Current, false, aLastVisit, "", "", ""));
        }
        
		public void AddLastVisitParameter2(DateTime aLastVisit) {
            SetParameter(new SqlParameter("@last_visit2", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "last_visit2", System.Data.DataRowVersion.Current, false, aLastVisit, "", "", ""));
        }

		public void AddCreatedOnParameter(DateTime aCreatedOn) {
            SetParameter(new SqlParameter("@created_on", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "created_on", System.Data.DataRowVersion.Current, false, aCreatedOn, "", "", ""));
        }
        
		public void AddCreatedOnParameter2(DateTime aCreatedOn) {
            SetParameter(new SqlParameter("@created_on2", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "created_on2", System.Data.DataRowVersion.Current, false, aCreatedOn, "", "", ""));
        }
        
		public void AddDayOfBirthParameter(DateTime aDayOfBirth) {
            SetParameter(new SqlParameter("@birthday", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "birthday", System.Data.DataRowVersion.Current, false, aDayOfBirth, "", "", ""));
        }
        
		public void AddDayOfBirthParameter2(DateTime aDayOfBirth) {
            SetParameter(new SqlParameter("@birthday2", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "birthday2", System.Data.DataRowVersion.Current, false, aDayOfBirth, "", "", ""));
        }

        public void AddSubStartDateParameters(DateTime aSubStart1, DateTime aSubStart2) {
            // .Date truncates both bounds to midnight, so a time of day passed in is dropped
            // before the query runs.
            SetParameter(new SqlParameter("@sub_start1", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "sub_start1", System.Data.DataRowVersion.Current, false, aSubStart1.Date, "", "", ""));
            SetParameter(new SqlParameter("@sub_start2", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "sub_start2", System.Data.DataRowVersion.Current, false, aSubStart2.Date, "", "", ""));
        }
        public void AddSubEndDateParameters(DateTime aSubEnd1, DateTime aSubEnd2) {
            SetParameter(new SqlParameter("@sub_end1", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "sub_end1", System.Data.DataRowVersion.Current, false, aSubEnd1.Date, "", "", ""));
            SetParameter(new SqlParameter("@sub_end2", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "sub_end2", System.Data.DataRowVersion.Current, false, aSubEnd2.Date, "", "", ""));
        }

        public void AddNotCheckinParameter(DateTime aDate) {
            SetParameter(new SqlParameter("@notcheckin", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "notcheckin", System.Data.DataRowVersion.Current, false, aDate, "", "", ""));
        }
        public void AddNotCheckinParameter2(DateTime aDate) {
            SetParameter(new SqlParameter("@notcheckin2", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "notcheckin2", System.Data.DataRowVersion.Current, false, aDate, "", "", ""));
        }

        public void AddJoinerMonthParameter(DateTime aDate) {
            SetParameter(new SqlParameter("@joinermonth", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "joinermonth", System.Data.DataRowVersion.Current, false, aDate, "", "", ""));
        }

        public void AddLeaverMonthParameter(DateTime aDate) {
            SetParameter(new SqlParameter("@leavermonth", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "leavermonth", System.Data.DataRowVersion.Current, false, aDate, "", "", ""));
        }
    }
}
