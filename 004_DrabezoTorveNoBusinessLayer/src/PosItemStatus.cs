/*
 * Holds a status discount for one item and lowers a cost by either a fixed amount or a percentage.
 */
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;
namespace Drabezo.TorveNo.BusinessLayer
{
    public class PosItemStatus
    {
        public int ItemId { get; set; }
        public int StatusId { get; set; }
        public decimal? ReductionPerc { get; set; }
        public decimal? ReductionAmount { get; set; }
        public bool IsEmpty 
        { 
            get 
            { 
                return (ReductionPerc ?? 0) == 0 && (ReductionAmount ?? 0) == 0; 
            } 
        }

        /// <summary>
        /// A nonzero amount takes precedence over the percentage. Costs of zero or less pass
        /// through unchanged, and the result is never below zero. Example: cost 80 with 10 percent
        /// gives 80 - 8 = 72; cost 80 with amount 100 gives 0.
        /// </summary>
        public decimal Apply(decimal aCost)
        {
            if (aCost <= 0)
            {
                return aCost;
            }
            decimal myNewCost = aCost;
            if ((ReductionAmount ?? 0) != 0)
            {
                myNewCost = aCost - ReductionAmount.Value;
            }
            else if ((ReductionPerc ?? 0) != 0)
            {
                myNewCost = aCost - (aCost / 100 * ReductionPerc.Value);
            }
            return myNewCost < 0 ? 0 : myNewCost;
        }
    }
}
