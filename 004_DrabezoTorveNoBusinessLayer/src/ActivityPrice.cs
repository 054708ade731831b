/*
 * Wraps one STSETPRICE row, a priced entry of a set with description, cost, order and active flag.
 * Setters change only the row; Update sends it through the set-price adapter, and Delete removes
 * it in the database by set_price_id.
 */
using Microsoft.Data.SqlClient;

using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ActivityPrice : BaseEntity, IEntity
    {
        private readonly STSETPRICERow mRow;


        public ActivityPrice(ConnectedUser aConnectedUser, STSETPRICERow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }


        public int Id => mRow.set_price_id;

        public string ActivityId => mRow.set_id;

        public override bool IsInUse() => false;

        public override string Description { 
            get => mRow.description; 
            // The description is cut to at most 200 characters.
            set => mRow.description = Truncate(value, 200); 
        }

        public decimal Cost { 
            // The value is rounded when read but stored unrounded when set, so reading back may
            // differ from what was assigned.
            get => ConnectedUser.RoundMoneyNoRule(mRow.cost); 
            set => mRow.cost = value; 
        }

        public override int SequenceNo {
            get => mRow.seq_no;
            set => mRow.seq_no = value;
        }

        public override bool Active
        {
            get => mRow.active;
            set => mRow.active = value;
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (STSETPRICETableAdapter lAdapter = TableAdapters.SetPriceTableAdapter)
            {
                lAdapter.Update(mRow);
                return new ReturnModel();
            }
        }

        public override bool Delete(string aEmployee = "")
        {
            using (STSETPRICETableAdapter lAdapter = TableAdapters.SetPriceTableAdapter)
            {
                lAdapter.Delete(mRow.set_price_id);
                return true;
            }
        }
    }
}
