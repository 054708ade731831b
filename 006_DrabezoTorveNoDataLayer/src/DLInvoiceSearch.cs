using System;
using System.ComponentModel;
using System.Data;
using Microsoft.Data.SqlClient;

#pragma warning disable 1591

namespace Drabezo.TorveNo.DataLayer {
  // Invoice search over a WHERE clause built by the caller; its values come in as parameters.
  public class DLInvoiceSearch : Component {
    private const string cSelect = "SELECT * FROM Pos.STINVOICE ";

    protected readonly SqlCommand mCommand;

    public DLInvoiceSearch(SqlConnection aConnection)
    {
      ClearBeforeFill = true;
      mCommand = new SqlCommand { Connection = aConnection, CommandType = CommandType.Text, CommandTimeout = 90 };
    }

    public bool ClearBeforeFill { get; set; }

    public void AddCreatedOnParameter(DateTime aCreatedOn) => AddParameter("@created_on1", SqlDbType.DateTime, aCreatedOn.Date);

    public void AddCreatedOnParameter2(DateTime aCreatedOn) => AddParameter("@created_on2", SqlDbType.DateTime, aCreatedOn.Date);

    public void AddRemainderParameter(decimal aRemainder) => AddParameter("@remainder", SqlDbType.Money, aRemainder);

    public void AddAmountParameter(decimal aAmount) => AddParameter("@amount", SqlDbType.Money, aAmount);

    // aWhereClauseSqlPOS starts with WHERE.
    public virtual int FillByParms(string aWhereClauseSqlPOS, DLPos.STINVOICEDataTable dataTable, bool aDescending = false) {
      return Fill(cSelect + aWhereClauseSqlPOS + " ORDER BY invoice_id" + (aDescending ? " DESC" : ""), dataTable);
    }

    protected int Fill(string aSql, DataTable aDataTable)
    {
      mCommand.CommandText = aSql;
      if (ClearBeforeFill)
        aDataTable.Clear();
      using (SqlDataAdapter lAdapter = new SqlDataAdapter(mCommand))
        return lAdapter.Fill(aDataTable);
    }

    private void AddParameter(string aName, SqlDbType aType, object aValue)
    {
      if (mCommand.Parameters.Contains(aName))
        mCommand.Parameters[aName].Value = aValue;
      else
        mCommand.Parameters.Add(new SqlParameter(aName, aType) { Value = aValue });
    }

    protected override void Dispose(bool disposing)
    {
      // The connection belongs to the caller.
      if (disposing)
        mCommand.Dispose();
      base.Dispose(disposing);
    }
  }

  // Invoice line search: the caller's clause starts with AND and filters on the invoice's columns,
  // except unit_price, which is the line's own.
  public class DLInvoiceLineSearch : DLInvoiceSearch {
    public DLInvoiceLineSearch(SqlConnection aConnection) : base(aConnection)
    {
    }

    public virtual int FillByParms(string aWhereClauseSqlPOS, DLPos.STINVOICELINEDataTable dataTable, bool aDescending = false) {
      return Fill("SELECT * FROM Pos.STINVOICELINE WHERE invoice_id IN (SELECT invoice_id FROM Pos.STINVOICE WHERE 1 = 1" + aWhereClauseSqlPOS + ") ORDER BY invoice_id" + (aDescending ? " DESC" : ""), dataTable);
    }
  }
}

#pragma warning restore 1591
