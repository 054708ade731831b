using System.ComponentModel;
using System.Data;
using Microsoft.Data.SqlClient;

#pragma warning disable 1591

namespace Drabezo.TorveNo.DataLayer {
  /// <summary>
  /// Searches Pos.STORDER with a where clause built by the caller, with the member's name as fullname.
  /// </summary>
  public class DLOrderSearch : Component {
    private const string cSelect = "SELECT order_id, member_id, total_amount, created_on, created_by, order_status, payment_id, payment_method, paid_on, memo, source, table_id, printed, owner_id, (SELECT TOP (1) m.name + ' ' + m.surname FROM Member.STMEMBER m WHERE m.member_id = Pos.STORDER.member_id) AS fullname, [Guid] FROM Pos.STORDER ";
    private readonly string mConnectionString;

    public DLOrderSearch(string aConnectionString)
    {
      mConnectionString = aConnectionString;
    }

    /// <summary>
    /// Fills the table with the orders matching aWhereClause (starting with WHERE, may end with
    /// ORDER BY); a limit above 0 takes the first rows only.
    /// </summary>
    public virtual int FillByParms(string aWhereClause, ref DLPos.STORDERDataTable aTable, int aLimit)
    {
      string lSql = cSelect + aWhereClause;
      if (aLimit > 0)
        lSql = "SELECT TOP (" + aLimit + ") " + lSql.Substring("SELECT ".Length);
      if (aTable == null)
        aTable = new DLPos.STORDERDataTable();
      aTable.Clear();
      using (var lConnection = new SqlConnection(mConnectionString))
      using (var lCommand = new SqlCommand(lSql, lConnection) { CommandType = CommandType.Text, CommandTimeout = 90 })
      using (var lAdapter = new SqlDataAdapter(lCommand))
      {
        return lAdapter.Fill(aTable);
      }
    }
  }
}

#pragma warning restore 1591
