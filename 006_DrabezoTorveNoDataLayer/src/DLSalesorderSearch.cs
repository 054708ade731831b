using System;
using System.ComponentModel;
using System.Data;
using Microsoft.Data.SqlClient;

#pragma warning disable 1591

namespace Drabezo.TorveNo.DataLayer {
  /// <summary>
  /// Searches Pos.STSALESORDER with a where clause built by the caller; values the caller adds
  /// through the Add*Parameter methods go in as parameters. Each row carries the member's name as fullname.
  /// </summary>
  public class DLSalesorderSearch : Component {
    private const string cColumns = "salesorder_id, order_status_id, member_id, total_amount, owner_id, [Guid], order_date, invoiced_id, created_on, updated_on, created_by, last_status_change, invoiced_on, version, memo, email, reference, order_origin_id, status_changed_on, dbo.GETNAME(member_id) AS fullname";
    private const string cFrom = " FROM Pos.STSALESORDER ";

    private readonly SqlConnection mConnection;
    private readonly SqlCommand mCommand;

    public DLSalesorderSearch(SqlConnection aConnection)
    {
      mConnection = aConnection;
      mCommand = new SqlCommand { Connection = aConnection, CommandType = CommandType.Text, CommandTimeout = 90 };
    }

    public void AddCreatedOnParameter(DateTime aCreatedOn)
    {
      SetParameter("@created_on1", SqlDbType.Date, aCreatedOn.Date);
    }

    public void AddCreatedOnParameter2(DateTime aCreatedOn)
    {
      SetParameter("@created_on2", SqlDbType.Date, aCreatedOn.Date);
    }

    public void AddTotalAmountParameter(decimal aTotalAmount)
    {
      SetParameter("@totalamount", SqlDbType.Money, aTotalAmount);
    }

    private void SetParameter(string aName, SqlDbType aType, object aValue)
    {
      if (mCommand.Parameters.Contains(aName))
        mCommand.Parameters[aName].Value = aValue;
      else
        mCommand.Parameters.Add(new SqlParameter(aName, aType) { Value = aValue });
    }

    /// <summary>
    /// Fills the table with the orders matching aWhereClause (which starts with WHERE and may end
    /// with ORDER BY). A limit above 0 takes the first rows only; a page size above 0 returns page
    /// aPageNumber (from 1) of the ordered result. An empty aColumns selects every column.
    /// </summary>
    public virtual int FillByParms(string aWhereClause, ref DLPos.STSALESORDERDataTable aTable, int aLimit, string aColumns, int aPageSize, int aPageNumber)
    {
      string lColumns = string.IsNullOrWhiteSpace(aColumns) ? cColumns : aColumns;
      string lSql = "SELECT " + (aLimit > 0 && aPageSize <= 0 ? "TOP (" + aLimit + ") " : "") + lColumns + cFrom + aWhereClause;
      if (aPageSize > 0)
      {
        if (aWhereClause.IndexOf("ORDER BY", StringComparison.OrdinalIgnoreCase) < 0)
          lSql += " ORDER BY salesorder_id DESC";
        lSql += " OFFSET " + (Math.Max(aPageNumber, 1) - 1) * aPageSize + " ROWS FETCH NEXT " + aPageSize + " ROWS ONLY";
      }
      mCommand.CommandText = lSql;
      if (aTable == null)
        aTable = new DLPos.STSALESORDERDataTable();
      aTable.Clear();
      using (var lAdapter = new SqlDataAdapter(mCommand))
      {
        return lAdapter.Fill(aTable);
      }
    }

    public virtual int CountByParms(string aWhereClause)
    {
      mCommand.CommandText = "SELECT COUNT(*)" + cFrom + aWhereClause;
      bool lClose = mConnection.State != ConnectionState.Open;
      if (lClose)
        mConnection.Open();
      try
      {
        object lResult = mCommand.ExecuteScalar();
        return lResult == null || lResult == DBNull.Value ? 0 : Convert.ToInt32(lResult);
      }
      finally
      {
        if (lClose)
          mConnection.Close();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        mCommand.Dispose();
      base.Dispose(disposing);
    }
  }
}

#pragma warning restore 1591
