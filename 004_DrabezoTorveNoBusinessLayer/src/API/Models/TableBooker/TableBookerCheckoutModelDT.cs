/*
 * Holds the data for a table checkout: the layout and table ids, payment flags, contact fields and
 * a list of items. Each item pairs a POS item id with a parent id, a quantity and a list of info
 * sequence numbers. Neither list is initialised, so both start null.
 */
using System.Collections.Generic;


namespace Drabezo.TorveNo.BusinessLayer.API.Models.TableBooker
{
    public class TableBookerCheckoutModelDT
    {
        public int LayoutId { get; set; }
        public string TableGuid { get; set; }
        public bool PayLater { get; set; }
        public bool UseMemberCredit { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string MobileNo { get; set; }
        public string Email { get; set; }
        public List<TableBookerCheckoutItemModelDT> Items { get; set; }
    }

    public class TableBookerCheckoutItemModelDT
    {
        public int PosItemId { get; set; }
        public int ParentPosItemId { get; set; }
        public int Quantity { get; set; }
        public List<int> InfoSequenceNos { get; set; }
    }
}
