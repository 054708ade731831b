/*
 * Loads bills into a typed POS.STBILL table or counts them, filtered by a SQL fragment supplied by
 * the caller. Date and total parameters set through the Add methods live on the one lazily built
 * command. FillByParms runs that command, and CountByParms copies its parameters onto a separate
 * count query, so both see the same values. The adapter, connection and command are created on
 * first use from the stored connection string and reused across calls.
 */
using System;
using System.ComponentModel;
using System.Data;
using Microsoft.Data.SqlClient;

#pragma warning disable 1591

namespace Drabezo.TorveNo.DataLayer {
  public class DLBillSearch : Component {
    private const string cColumns = "SELECT bill_id, amount, created_on, created_by, book_date, member_id, dbo.getname(member_id) as full_name, pos_point_id, invoice_id, revenue, reason, owner_id";
    private const string cFrom = " FROM POS.STBILL ";
    private const string cSelect = cColumns + cFrom;
    /// <summary>
    /// A correlated subquery that lists the distinct pay ids of the outer bill's items as one comma
    /// separated string, so items paid with 3, 3 and 7 yield two entries, 3 and 7; it is a column
    /// expression and must sit between the column list and FROM.
    /// </summary>
    private const string cPayIds = ", (SELECT STRING_AGG(CAST(x.pay_id AS varchar(11)), ',') FROM (SELECT DISTINCT i.pay_id FROM POS.STBILLITEMS i WHERE i.bill_id = POS.STBILL.bill_id) x) as pay_ids";

    private SqlDataAdapter _adapter;
    private SqlConnection _connection;
    private SqlCommand[] _commandCollection;
    private bool _clearBeforeFill;
    private readonly string mConnectionString;

    /// <summary>
    /// When true, FillByParms adds the pay_ids column to the query.
    /// </summary>
    public bool WithPayIds { get; set; }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public DLBillSearch(string aConnectionString)
    {
      ClearBeforeFill = true;
    mConnectionString = aConnectionString;
    }
        
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    private SqlDataAdapter Adapter {
      get {
        if ((this._adapter == null)) {
          this.InitAdapter();
        }
        return this._adapter;
      }
    }
        
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    private void InitConnection() {
      this._connection = new SqlConnection();
      this._connection.ConnectionString = mConnectionString;
    }
        
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal SqlConnection Connection {
      get {
        if ((this._connection == null)) {
          this.InitConnection();
        }
        return this._connection;
      }
      set {
        this._connection = value;
        for (int i = 0; (i < this.CommandCollection.Length); i = (i + 1)) {
          if ((this.CommandCollection[i] != null)) {
            this.CommandCollection[i].Connection = value;
          }
        }
      }
    }
        
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    protected SqlCommand[] CommandCollection {
      get {
        if ((this._commandCollection == null)) {
          this.InitCommandCollection();
        }
        return this._commandCollection;
      }
    }
        
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public bool ClearBeforeFill {
      get {
        return this._clearBeforeFill;
      }
      set {
        this._clearBeforeFill = value;
      }
    }
        
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    private void InitAdapter() {
      this._adapter = new SqlDataAdapter();
      global::System.Data.Common.DataTableMapping tableMapping = new global::System.Data.Common.DataTableMapping();
      tableMapping.SourceTable = "Table";
      tableMapping.DataSetTable = "POS.STBILL";
      this._adapter.TableMappings.Add(tableMapping);
    }
        
    private void InitCommandCollection() {
      this._commandCollection = new SqlCommand[1];
      this._commandCollection[0] = new SqlCommand();
      this._commandCollection[0].Connection = this.Connection;
            _commandCollection[0].CommandText = cSelect;
      this._commandCollection[0].CommandType = global::System.Data.CommandType.Text;
    }
        
    /// <summary>
    /// The fragment follows FROM directly, so it must carry its own WHERE keyword, and it must not
    /// contain ORDER BY since one is appended.
    /// </summary>
    public virtual int FillByParms(string aWhereClauseSqlPOS, DLPos.STBILLDataTable dataTable) {
      Adapter.SelectCommand = CommandCollection[0];
      _commandCollection[0].CommandText = (WithPayIds ? cColumns + cPayIds + cFrom : cSelect) + aWhereClauseSqlPOS + " ORDER BY created_on";
      _commandCollection[0].CommandTimeout = 90;
      if ((this.ClearBeforeFill == true)) {
        dataTable.Clear();
      }
      int returnValue = Adapter.Fill(dataTable);
      return returnValue;
    }

    public virtual int CountByParms(string aWhereClauseSqlPOS)
    {
      // Uses the same fragment as FillByParms but a fresh command, so the count never changes the
      // fill command's text.
      using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM POS.STBILL " + aWhereClauseSqlPOS, Connection))
      {
        cmd.CommandTimeout = 60;
        // Each parameter is copied into a new SqlParameter because one parameter object can belong
        // to only one command's collection at a time.
        foreach (SqlParameter p in CommandCollection[0].Parameters)
          cmd.Parameters.Add(new SqlParameter(p.ParameterName, p.SqlDbType) { Value = p.Value });
        // The connection is opened only if it was closed, and closed again only in that case,
        // leaving a caller's open connection as it was.
        bool closeConnection = Connection.State != ConnectionState.Open;
        if (closeConnection)
          Connection.Open();
        try
        {
          var result = cmd.ExecuteScalar();
          // A missing or NULL scalar counts as zero.
          return result == null || result == DBNull.Value ? 0 : Convert.ToInt32(result);
        }
        finally
        {
          if (closeConnection)
            Connection.Close();
        }        
      }
    }

    public void AddCreatedOnDateParameters(DateTime aCreatedOn1, DateTime aCreatedOn2)
    {
      AddDateParameter("@created_on1", aCreatedOn1);
      AddDateParameter("@created_on2", aCreatedOn2);
    }

    /// <summary>
    /// Sends only the date part and reuses an existing parameter of the same name, so repeated
    /// searches replace the value rather than add a duplicate.
    /// </summary>
    private void AddDateParameter(string aName, DateTime aValue)
    {
      if (CommandCollection[0].Parameters.Contains(aName))
      {
        CommandCollection[0].Parameters[aName].Value = aValue.Date;
        return;
      }

      CommandCollection[0].Parameters.Add(new SqlParameter(aName, SqlDbType.DateTime) { Value = aValue.Date });
    }

    public void AddTotalParameter(decimal aTotal)
    {
      if (CommandCollection[0].Parameters.Contains("@total"))
      {
        CommandCollection[0].Parameters["@total"].Value = aTotal;
        return;
      }

      CommandCollection[0].Parameters.Add(new SqlParameter("@total", SqlDbType.Money) { Value = aTotal });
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
