/*
 * Loads sale rows through the sale table adapter (all sales, or those matching a referral id), or
 * takes a table the caller supplies, then wraps every row that is not marked deleted as a Sale in
 * the base collection. Items is rebuilt under the base Lock, and ToList hands out a copy taken
 * under that same lock.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer.Sales;

public class BLSales : BaseEnumerable<Sale>
{
    private readonly DLSales.STSALEDataTable _data;

    public DLSales.STSALEDataTable GetData
    {
        get { return _data; }
    }

    public BLSales(ConnectedUser aConnectedUser)
        : base(aConnectedUser)
    {
        using (var lTa = TableAdapters.SaleTableAdapter)
        {
            _data = lTa.GetData();
            this.BuildItems();
        }
    }

    public BLSales(ConnectedUser aConnectedUser, int aReferralId)
        : base(aConnectedUser)
    {
        using (var lTa = TableAdapters.SaleTableAdapter)
        {
            _data = lTa.GetDataByRefSaleId(aReferralId);
            this.BuildItems();
        }
    }

    public BLSales(ConnectedUser aConnectedUser, DLSales.STSALEDataTable aData)
        : base(aConnectedUser)
    {
        _data = aData;
        this.BuildItems();
    }

    /// <summary>
    /// Clears Items first, so calling it again after the table changes replaces the items rather
    /// than adding duplicates.
    /// </summary>
    private void BuildItems()
    {
        lock (Lock)
        {
            Items.Clear();
            foreach (DLSales.STSALERow lRow in _data.Rows)
            {
                // Reading columns of a Deleted DataRow throws in ADO.NET, so such rows are
                // skipped.
                if (lRow.RowState != DataRowState.Deleted)
                {
                    Items.Add(new Sale(this.ConnectedUser, lRow));
                }
            }
        }
    }

    public List<Sale> ToList   {
        // The copy is taken inside the lock, so callers can iterate it while BuildItems runs.
        get { lock (Lock) { return Items.ToList(); } }
    }
}
