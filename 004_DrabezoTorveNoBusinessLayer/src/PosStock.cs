/*
 * Supplies the stock screen's translated title and subtitle and fills the stock item list for one
 * owner through the item table adapter.
 */
using static Drabezo.TorveNo.DataLayer.DLPos;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PosStock : BusinessObject, IScreenInfo
    {
        public PosStock(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public string ScreenTitle(string aLanguageId = null)
        {
            // Removes every '&' from the translated text and gives an empty string when the
            // translation is null.
            return (aLanguageId == null ? Translate("LBLSTOCK") : Translate("LBLSTOCK", aLanguageId))?.Replace("&", string.Empty) ?? string.Empty;
        }

        public string ScreenSubtitle(string aLanguageId = null)
        {
            return (aLanguageId == null ? Translate("lblAddEditStockArticles") : Translate("lblAddEditStockArticles", aLanguageId))?.Replace("&", string.Empty) ?? string.Empty;
        }


        public STPOSITEMDataTable GetStockList(int aOwnerId)
        {
            var stock = new STPOSITEMDataTable();
            using (var ta = TableAdapters.PosItemTableAdapter)
            {
                // Fills a new table on each call, so separate callers never share a result.
                ta.FillStockList(stock, aOwnerId);
                return stock;
            }
        }
    }
}
