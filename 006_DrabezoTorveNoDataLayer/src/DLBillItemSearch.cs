/*
 * Loads bill items, optionally merged with member credits, into a typed POS.STBILLITEMS table. The
 * caller first sets date or total parameters through the Add methods, which store them on the
 * single lazily built command. The caller then calls FillByParms with SQL filter fragments that
 * are appended to fixed SELECT texts. The command, its connection and the adapter are created on
 * first use from the stored connection string and shared by later fills, so parameters set once
 * stay on the command for subsequent calls.
 */
using System;
using System.ComponentModel;
using System.Data;
using Microsoft.Data.SqlClient;

#pragma warning disable 1591

namespace Drabezo.TorveNo.DataLayer
{
  public class DLBillItemSearch : Component
  {
    /// <summary>
    /// The WHERE 1 = 1 tail lets callers append conditions that each start with AND; an empty
    /// fragment returns every bill item.
    /// </summary>
    private const string cSelectBillItems = "SELECT a.bill_item_id, a.bill_id, a.created_on, a.created_by, a.amount, a.pay_id, a.book_date, dbo.getname(b.member_id) as full_name, a.invoice_id, a.note, a.revenue, a.owner_id, b.member_id, a.coupon_nbr FROM pos.stbillitems a INNER JOIN pos.stbill b ON a.bill_id = b.bill_id WHERE 1 = 1 ";
    /// <summary>
    /// Shapes credit rows to the same columns as the bill item query so both can be combined by
    /// UNION ALL; the id is negated, so credit 42 appears as bill_item_id -42, and missing bill,
    /// pay and book date values fall back to 0 or created_on.
    /// </summary>
    private const string cSelectCredit = "SELECT -a.credit_sequence_id as bill_item_id, isnull(a.bill_id, 0) as bill_id, a.created_on, a.created_by, a.amount, isnull(a.pay_id, 0) as pay_id, isnull(a.book_date, a.created_on) as book_date, dbo.getname(a.member_id) as full_name, null as invoice_id, a.note, cast(1 as bit) as revenue, a.owner_id, a.member_id, null as coupon_nbr FROM member.STMEMBERCREDIT a WHERE 1 = 1 ";

    private SqlDataAdapter _adapter;
    private SqlConnection _connection;
    private SqlCommand[] _commandCollection;
    private bool _clearBeforeFill;
    private readonly string mConnectionString;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public DLBillItemSearch(string aConnectionString)
    {
      ClearBeforeFill = true;
    mConnectionString = aConnectionString;
    }
        
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    private SqlDataAdapter Adapter {
      get {
        if ((_adapter == null)) {
          InitAdapter();
        }
        return _adapter;
      }
    }
        
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    private void InitConnection() {
      _connection = new SqlConnection();
      _connection.ConnectionString = mConnectionString;
    }
        
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal SqlConnection Connection {
      get {
        if ((_connection == null)) {
          InitConnection();
        }
        return _connection;
      }
      set {
        _connection = value;
        for (int i = 0; (i < CommandCollection.Length); i = (i + 1)) {
          if ((CommandCollection[i] != null)) {
            CommandCollection[i].Connection = value;
          }
        }
      }
    }
        
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    protected SqlCommand[] CommandCollection {
      get {
        if ((_commandCollection == null)) {
          InitCommandCollection();
        }
        return _commandCollection;
      }
    }
        
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool ClearBeforeFill {
      get {
        return _clearBeforeFill;
      }
      set {
        _clearBeforeFill = value;
      }
    }
        
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    private void InitAdapter() {
      _adapter = new SqlDataAdapter();
      var tableMapping = new global::System.Data.Common.DataTableMapping();
      
      tableMapping.SourceTable = "Table";
      tableMapping.DataSetTable = "POS.STBILLITEMS";
      _adapter.TableMappings.Add(tableMapping);
    }
        
    private void InitCommandCollection() {
      _commandCollection = new SqlCommand[1];
      _commandCollection[0] = new SqlCommand();
      _commandCollection[0].Connection = Connection;
            _commandCollection[0].CommandText = cSelectBillItems;
      _commandCollection[0].CommandType = global::System.Data.CommandType.Text;
    }
        
    /// <summary>
    /// Rebuilds the command text on every call from the constants, so earlier fragments never
    /// accumulate; a null credit filter drops the credit half, while an empty one includes all
    /// credits. The final ORDER BY sorts the combined result, and both fragments can use the same @
    /// parameters because they run in one command.
    /// </summary>
    public virtual int FillByParms(string aWhereBillItems, string aWhereCredit, DLPos.STBILLITEMSDataTable dataTable) {
      Adapter.SelectCommand = CommandCollection[0];
      string SQLString = cSelectBillItems + aWhereBillItems;
      if (aWhereCredit != null)
        SQLString = SQLString + " UNION ALL " + cSelectCredit + aWhereCredit;

      _commandCollection[0].CommandText = SQLString + " ORDER BY created_on";
      _commandCollection[0].CommandTimeout = 90;
      if ((ClearBeforeFill == true)) {
        dataTable.Clear();
      }
      // Fill opens the connection if it is closed and closes it again afterwards.
      int returnValue = Adapter.Fill(dataTable);
      return returnValue;
    }

    public void AddCreatedOnDateParameters(DateTime aCreatedOn1, DateTime aCreatedOn2)
    {
      // Only the date part is sent, so a value at 14:30 is passed as midnight of that day.
      AddParameter("@created_on1", SqlDbType.DateTime, aCreatedOn1.Date);
      AddParameter("@created_on2", SqlDbType.DateTime, aCreatedOn2.Date);
    }

    public void AddTotalParameter(decimal aTotal)
    {
      AddParameter("@total", SqlDbType.Money, aTotal);
    }

    /// <summary>
    /// Updating an existing parameter instead of adding another keeps one parameter per name when a
    /// search is repeated.
    /// </summary>
    private void AddParameter(string aName, SqlDbType aType, object aValue)
    {
      if (CommandCollection[0].Parameters.Contains(aName))
        CommandCollection[0].Parameters[aName].Value = aValue;
      else
        CommandCollection[0].Parameters.Add(new SqlParameter(aName, aType) { Value = aValue });
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        _adapter?.Dispose();

        _connection?.Dispose();

        if (_commandCollection != null)
          foreach (var c in _commandCollection)
            c?.Dispose();
      }

      base.Dispose(disposing);
    }
  }
}

#pragma warning restore 1591
