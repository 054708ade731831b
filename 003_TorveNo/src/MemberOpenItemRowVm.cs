/*
 * Holds one open item of a member: the table row together with its display values.
 */
using System;
using Drabezo.TorveNo.DataLayer;
using DL = Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    public class MemberOpenItemRowVm
    {
        public DLPos.STPOSTABLEITEMRow Row {get; set;}
        public DateTime CreatedOn { get; set; }
        public string Item { get; set; }
        public int Quantity { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Computed on every read rather than stored; for example, a quantity of 2 at 7.50 gives
        /// 15.00.
        /// </summary>
        public decimal Total { get { return Price * Quantity; } }
        public string CreatedBy {get; set;}
        public DateTime? ValidDate { get; set; }
    }
}
