/*
 * Wraps one chart row, exposing its label as item_description and its count, which reads as 0 when
 * the column is null.
 */
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SalesLeadsAnalytic : BusinessObject
    {
        private readonly DLSales.STSALEANALYTICSRow mRow;
        public int Count => !mRow.IscountNull() ? mRow.count : 0;
        public string item_description => mRow.item_description;

        public SalesLeadsAnalytic(ConnectedUser aConnectedUser, DLSales.STSALEANALYTICSRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }
    }
}
