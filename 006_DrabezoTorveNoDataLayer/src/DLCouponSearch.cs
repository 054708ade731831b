/*
 * Loads coupons from POS.STCOUPON into a DLPos.STCOUPONDataTable, with each row carrying a
 * member_name looked up from Member.STMEMBER. The connection, adapter and single command are
 * created lazily. FillByParms rebuilds the command text from cSelect, the caller's clause and a
 * fixed ORDER BY on every call. The Add*Parameters helpers attach or update named parameters on
 * that same command for the clause to reference, and Dispose releases whatever of the adapter,
 * connection and command was created.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using Microsoft.Data.SqlClient;
using System.Runtime.CompilerServices;

namespace Drabezo.TorveNo.DataLayer
{
   	public class DLCouponSearch : Component
	{
      /// <summary>
      /// Builds the name as surname, a space, then name, trimmed. ISNULL stops a missing half from
      /// making the whole name NULL, so a member with only a surname gets just the surname, and a
      /// coupon with no matching member gets NULL. Because the text ends after FROM with the alias
      /// c, caller clauses can qualify columns as c.
      /// </summary>
      const string cSelect =
         "SELECT c.coupon_id, c.created_on, c.created_by, c.amount, c.remainder, c.note, " +
		   "c.expiry_date, c.coupon_nbr, c.order_id, c.owner_id, c.check_key, c.personal_msg, " +
		   "c.bill_id, c.member_id, " +
		   "(SELECT TOP 1 LTRIM(RTRIM(ISNULL(m.surname, '') + ' ' + ISNULL(m.name, ''))) " +
		   " FROM Member.STMEMBER m WHERE m.member_id = c.member_id) AS member_name " +
		   "FROM POS.STCOUPON c ";

		#region Private-Members-Members

		private SqlDataAdapter __adapter;
		private SqlConnection _connection;
		private SqlCommand[] _commandCollection;

		private bool _clearBeforeFill;

		readonly string mConnectionString = null;

		private SqlDataAdapter _adapter 
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			get { return __adapter;}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set {__adapter = value;}
		}
		#endregion

		#region Constructor

		[DebuggerNonUserCode()]
		public DLCouponSearch(string aConnectionString)
		{			ClearBeforeFill = true;
			mConnectionString = aConnectionString;  
		}

	#endregion 

	#region Adapter

	[DebuggerNonUserCode()]
	private SqlDataAdapter Adapter 
	{
		get
		{
			if ((_adapter == null))
			{
				InitAdapter();
			}
			return _adapter;
		}
	}

	#endregion  
	
	#region Connection

	[DebuggerNonUserCode()]
	private void InitConnection()
	{
		_connection = new SqlConnection();
		_connection.ConnectionString = mConnectionString;
	}

	[DebuggerNonUserCode()]
	internal SqlConnection Connection 
	{
		get
		{
			if ((_connection == null))
			{
				InitConnection();
			}
			return _connection;
		}
		set
		{
			// Only the prepared command is rebound here, since the adapter here never receives
			// insert, update or delete commands.
			_connection = value;
 			for (int i = 0; (i < CommandCollection.Length); i = (i + 1))
			{
				if ((CommandCollection[i] != null))
				{
					((SqlCommand)(CommandCollection[i])).Connection = value;
				}
			}
		}
	}
	#endregion

	#region Collections

	[DebuggerNonUserCode()]
	protected SqlCommand[] CommandCollection 
	{
		get
		{
			if ((_commandCollection == null))
			{
				InitCommandCollection();
			}
			return _commandCollection;
		}
	}
	#endregion

	#region Misc

	[DebuggerNonUserCode()]
	public bool ClearBeforeFill 
	{
		get{return _clearBeforeFill;}
		set {_clearBeforeFill = value;}
	}

	#endregion

	#region Init-Methods

	[DebuggerNonUserCode()]
	private void InitAdapter()
	{
		_adapter = new SqlDataAdapter();
		System.Data.Common.DataTableMapping tableMapping = new System.Data.Common.DataTableMapping();
		tableMapping.SourceTable = "Table";
         // The mapping routes the adapter's default "Table" result to the DataTable named
         // POS.STCOUPON.
         tableMapping.DataSetTable = "POS.STCOUPON";
		_adapter.TableMappings.Add(tableMapping);
	}
	private void InitCommandCollection() 
	{
		_commandCollection = new SqlCommand[1];
		_commandCollection[0] = new SqlCommand(); _commandCollection[0].Connection = Connection; _commandCollection[0].CommandText = cSelect;  _commandCollection[0].CommandType = System.Data.CommandType.Text;
	}
	#endregion

	#region Fill-Methods

	[DebuggerNonUserCode()]
	public virtual int FillByParms(string aWhereClauseSql, DLPos.STCOUPONDataTable dataTable)
	{
		Adapter.SelectCommand = CommandCollection[0];
		// The text is rebuilt from the constant each time, so clauses from earlier calls never
		// accumulate. The caller's clause must supply its own WHERE and must not add its own ORDER
		// BY.
		_commandCollection[0].CommandText = cSelect + aWhereClauseSql + " ORDER BY created_on";
		_commandCollection[0].CommandTimeout = 90;
		if ((ClearBeforeFill == true))
		{
			dataTable.Clear();
		}
		// Returns the number of rows Fill reports.
		return Adapter.Fill(dataTable);
	}

	#endregion

	#region MethodeSignatures

	/// <summary>Convenience: filter on creation date range (inclusive).</summary>
	public void AddCreatedOnDateParameters(System.DateTime aCreatedOn1, System.DateTime aCreatedOn2)
	{
		// Date drops the time of day, so both bounds are midnight; whether the last day is fully
		// included depends on the comparison the caller's clause uses.
		AddParameter("@created_on1", System.Data.SqlDbType.DateTime, aCreatedOn1.Date);
		AddParameter("@created_on2", System.Data.SqlDbType.DateTime, aCreatedOn2.Date);
	}

	/// <summary>Convenience: filter on amount range (inclusive).</summary>
	public void AddAmountParameters(decimal aAmount1, decimal aAmount2)
	{
		AddParameter("@amount1", System.Data.SqlDbType.Money, aAmount1);
		AddParameter("@amount2", System.Data.SqlDbType.Money, aAmount2);
	}

	/// <summary>Convenience: filter on remainder range (inclusive).</summary>
	public void AddRemainderParameters(decimal aRemainder1, decimal aRemainder2)
	{
		AddParameter("@remainder1", System.Data.SqlDbType.Money, aRemainder1);
		AddParameter("@remainder2", System.Data.SqlDbType.Money, aRemainder2);
	}

	/// <summary>Convenience: filter on coupon number range (inclusive).</summary>
	public void AddCouponNbrParameters(long aCouponNbr1, long aCouponNbr2)
	{
		AddParameter("@coupon_nbr1", System.Data.SqlDbType.BigInt, aCouponNbr1);
		AddParameter("@coupon_nbr2", System.Data.SqlDbType.BigInt, aCouponNbr2);
	}

	/// <summary>
	/// Reuses an existing parameter of the same name and updates its value, so a helper can be
	/// called again between fills without adding a duplicate. Parameters persist on the command
	/// across fills.
	/// </summary>
	private void AddParameter(string aName, System.Data.SqlDbType aType, object aValue)
	{
		if (CommandCollection[0].Parameters.Contains(aName))
		{
			CommandCollection[0].Parameters[aName].Value = aValue;
			return;
		}

		CommandCollection[0].Parameters.Add(new SqlParameter(aName, aType) { Value = aValue });
	}
	#endregion

	/// <summary>
	/// Members that were never created are still null, and the null-conditional calls skip them.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if(disposing)
		{
			_adapter?.Dispose();
			_connection?.Dispose();
			if (_commandCollection != null)
			{
				foreach (SqlCommand cmd in _commandCollection)
					cmd?.Dispose();
			}
		}
		base.Dispose(disposing);
	}
}
}
