/*
 * Read-only wrapper over one STSUBCONFIG row, giving its id, parent config id, description and
 * active flag, plus a translated description.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLSales;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class SubConfigItem : BusinessObject
    {
        private readonly STSUBCONFIGRow _row;

        public int Id { get { return _row.sub_config_id; } }

        public int ConfigId { get { return _row.config_id; } }

        public string Description { get { return _row.description; } }

        public string DescriptionTranslation(string langid)
        {
            string test = ConnectedUser.Translations.Translate(Id, TranslationType.SaleSubConfigItem, langid);
            // Uses the SaleSubConfigItem translation when it is not empty, and otherwise the
            // stored Description.
            return (test != string.Empty) ? test : Description;
        }
        
        public bool Active { get { return _row.active; } }

        public SubConfigItem(ConnectedUser aConnectedUser, STSUBCONFIGRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }
    }
}
