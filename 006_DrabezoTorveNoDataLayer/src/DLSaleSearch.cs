/*
 * Loads Sales.STSale rows into a typed DLSales.STSALEDataTable through one SELECT command and one
 * adapter, each built on first use. The command is the base query followed by a where clause the
 * caller supplies. InitCommandCollection gives the command the connection passed to the
 * constructor. FillByParms attaches that command to the adapter, replaces its text, clears the
 * table if ClearBeforeFill is set, then fills it. The two AddCreatedOn methods attach date
 * parameters to the same command, and nothing in this class removes them, so they apply to every
 * later fill.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using Microsoft.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace Drabezo.TorveNo.DataLayer
{
	public class DLSaleSearch : Component
	{
		private SqlDataAdapter _adapter;
		/// <summary>
		/// Only the Connection setter writes this field, and that setter also rebinds each command
		/// to it; the getter does not read it.
		/// </summary>
		private SqlConnection _connection;
		private SqlCommand[] _commandCollection;
		private bool _clearBeforeFill;
		/// <summary>
		/// Connection passed to the constructor, returned by the Connection getter and given to the
		/// command when it is first built.
		/// </summary>
		private SqlConnection mConnection;
		
/// <summary>
///Represents the connection and commands used to retrieve and save data.
///</summary>
		[DebuggerNonUserCode()]
		public DLSaleSearch(SqlConnection aConnection)
		{ 
			// By default a fill leaves the table holding only the latest query's rows, not those
			// rows added to earlier ones.
			ClearBeforeFill = true;
			this.mConnection = aConnection;
		}
		
		[DebuggerNonUserCode()]
		private SqlDataAdapter Adapter
		{
			get
			{
				if ((_adapter == null))
				{
					this.InitAdapter();
				}
				return this._adapter;
			}
		}
		
		[DebuggerNonUserCode()]
		internal SqlConnection Connection
		{
			get
			{
				return this.mConnection;
			}
			set
			{
				this._connection = value;
				// Reading CommandCollection here builds the command array if it does not exist
				// yet, so the new connection reaches a freshly built command as well.
				for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1))
				{
					if ((this.CommandCollection[i] != null))
					{
						((SqlCommand)(this.CommandCollection[i])).Connection = this._connection;
					}
				}
			}
		}
		
		[DebuggerNonUserCode()]
		protected SqlCommand[] CommandCollection
		{
			get
			{
				if ((_commandCollection == null))
				{
					this.InitCommandCollection();
				}
				return this._commandCollection;
			}
		}
		
		[DebuggerNonUserCode()]
		public bool ClearBeforeFill
		{
			get
			{
				return this._clearBeforeFill;
			}
			set
			{
				this._clearBeforeFill = value;
			}
		}

		[DebuggerNonUserCode()]
		private void InitAdapter()
		{
			this._adapter = new SqlDataAdapter();
			System.Data.Common.DataTableMapping tableMapping = new System.Data.Common.DataTableMapping();
			// Maps the adapter's default source name "Table" to the table name Sales.STSale.
			tableMapping.SourceTable = "Table";
			tableMapping.DataSetTable = "Sales.STSale";
			this._adapter.TableMappings.Add(tableMapping);
		}
	
		private void InitCommandCollection()
		{
			this._commandCollection = new SqlCommand[1];
			this._commandCollection[0] = new SqlCommand();
			((SqlCommand)(this._commandCollection[0])).Connection = this.Connection;
			((SqlCommand)(this._commandCollection[0])).CommandText = "SELECT * FROM Sales.STSale ";
			((SqlCommand)(this._commandCollection[0])).CommandType = System.Data.CommandType.Text;
		}
	
		public virtual int FillByParms(string aWhereClauseSql, DLSales.STSALEDataTable dataTable)
		{
			// The text is rebuilt from the base query on every call, so where clauses do not pile
			// up; for example "WHERE created_on >= @created_on" gives "SELECT * FROM Sales.STSale
			// WHERE created_on >= @created_on".
			this.Adapter.SelectCommand = this.CommandCollection[0];
			((SqlCommand)(this._commandCollection[0])).CommandText = "SELECT * FROM Sales.STSale " + aWhereClauseSql;
			if ((this.ClearBeforeFill == true))
			{
				dataTable.Clear();
			}
			// Returns the number of rows the adapter added or refreshed.
			return this.Adapter.Fill(dataTable);
		}
	
		public void AddCreatedOnParameter(DateTime aCreatedOn)
		{
			// Binds the date to @created_on on command 0 as a DateTime input, for a where clause
			// that refers to that name.
			this.CommandCollection[0].Parameters.Add(new SqlParameter("@created_on", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "created_on", System.Data.DataRowVersion.Current, false, ((object)(aCreatedOn)), "", "", ""));
		}
	
		public void AddCreatedOnParameter2(DateTime aCreatedOn)
		{
			// Same as AddCreatedOnParameter but named @created_on2, so a where clause can use a
			// second date.
			this.CommandCollection[0].Parameters.Add(new SqlParameter("@created_on2", System.Data.SqlDbType.DateTime, 8, System.Data.ParameterDirection.Input, 0, 0, "created_on2", System.Data.DataRowVersion.Current, false, ((object)(aCreatedOn)), "", "", ""));
		}
	}
}
