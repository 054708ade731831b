/*
 * Loads the sales config rows of one type into a table kept for the object's lifetime. Callers add
 * rows or mark them deleted in memory, and one Update call writes all pending changes. IsChanged
 * reports whether anything is pending between load and save.
 */
using static Drabezo.TorveNo.DataLayer.DLSales;
using System.Data;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    public class ConfigItemMaintenance : BusinessObject
    {
        private STCONFIGDataTable _data = new STCONFIGDataTable();
        public ConfigItemType ConfigType { get; private set; }
        
        public ConfigItemMaintenance(ConnectedUser aConnectedUser, ConfigItemType aConfigType)
        {
            ConnectedUser = aConnectedUser;
            ConfigType = aConfigType;
            using (var lAdapter = TableAdapters.SalesConfigTableAdapter)
            {
                lAdapter.FillByType(_data, (int)aConfigType);
            }
        }

        public STCONFIGDataTable GetData()
        {
            return _data;
        }

        public bool IsChanged
        {
            get
            {
                // GetChanges returns null when no row was added, changed or deleted, so a fresh
                // load reports false.
                var lChanges = _data.GetChanges();
                return lChanges != null && lChanges.Rows != null && lChanges.Rows.Count > 0;
            }
        }

        public bool HasSubItemsList => ConfigType != ConfigItemType.MethodOfExit;

        public STCONFIGRow AddNew(string aCreatedBy)
        {
            var lItem = _data.NewSTCONFIGRow();
            lItem.description = string.Empty;
            lItem.active = true;
            lItem.config_type = (int)ConfigType;
            // Null becomes empty, and the value is cut to at most 50 characters before it is
            // stored.
            lItem.created_by = Truncate(aCreatedBy ?? string.Empty, 50);
            lItem.created_on = ConnectedUser.Now;
            _data.Rows.Add(lItem);
            return lItem;
        }
        public bool Delete(int aConfigId)
        {
            var lItem = _data.FindByconfig_id(aConfigId);
            if (lItem == null) return false;
            // Marks the row deleted instead of removing it, so the next Update sends a delete to
            // the database; an unknown id returns false and changes nothing.
            lItem.Delete();
            return true;
        }

        public void Update()
        {
            using (var lAdapter = TableAdapters.SalesConfigTableAdapter)
            {
                lAdapter.Update(_data);
                // After the save, the connected user's two sales config lists are set to null,
                // dropping the values held from before it.
                ConnectedUser.SaleConfigItems = null;
                ConnectedUser.SaleSubConfigItems = null;
            }
        }
    }
}
